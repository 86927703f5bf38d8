/*
 * Holds, as bindable properties, the same fields the pack view model fills into a
 * PackOrUnPackOptionCombinationReq: account, combination code and ID, both legs' option code and
 * hold type, quantity and mode code.
 */
using System.Reactive;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class PackOrUnPackOptionCombinationReqViewModel:WCATSWPF.Common.BindableBase
    {
        private string acctType;
        private string acct;
        private string optionCombinationCode;
        private string optionCombinationID;
        private string firstOptionCode;
        private string firstOptionHoldType;
        private string secondOptionCode;
        private string secondOptionHoldType;
        private int orderQty;
        /// <summary>
        /// In the pack view model the matching request field carries a mode code such as "OCM" or
        /// "OCS", chosen from the account type and the operate mode.
        /// </summary>
        private string optionCombinationBS;

        /// <summary>
        /// Every setter passes its value and a nameof-derived name to UpdateProperty, so the name
        /// given stays in step if a property is renamed.
        /// </summary>
        public string AcctType
        {
            get { return acctType; }
            set { this.UpdateProperty(ref acctType, value, nameof(AcctType)); }
        }
        public string Acct
        {
            get { return acct; }
            set { this.UpdateProperty(ref acct, value, nameof(Acct)); }
        }
        public string OptionCombinationCode
        {
            get { return optionCombinationCode; }
            set { this.UpdateProperty(ref optionCombinationCode, value, nameof(OptionCombinationCode)); }
        }
        public string OptionCombinationID
        {
            get { return optionCombinationID; }
            set { this.UpdateProperty(ref optionCombinationID, value, nameof(OptionCombinationID)); }
        }
        public string FirstOptionCode
        {
            get { return firstOptionCode; }
            set { this.UpdateProperty(ref firstOptionCode, value, nameof(FirstOptionCode)); }
        }
        public string FirstOptionHoldType
        {
            get { return firstOptionHoldType; }
            set { this.UpdateProperty(ref firstOptionHoldType, value, nameof(FirstOptionHoldType)); }
        }
        public string SecondOptionCode
        {
            get { return secondOptionCode; }
            set { this.UpdateProperty(ref secondOptionCode, value, nameof(SecondOptionCode)); }
        }
        public string SecondOptionHoldType 
        {
            get { return secondOptionHoldType; }
            set { this.UpdateProperty(ref secondOptionHoldType, value, nameof(SecondOptionHoldType)); }
        }
        public int OrderQty 
        {
            get { return orderQty; }
            set { this.UpdateProperty(ref orderQty, value, nameof(OrderQty)); }
        }
        public string OptionCombinationBS {
            get { return optionCombinationBS; }
            set { this.UpdateProperty(ref optionCombinationBS, value, nameof(OptionCombinationBS)); }
        }
        /// <summary>
        /// All string properties start as null and OrderQty as 0 until set.
        /// </summary>
        public PackOrUnPackOptionCombinationReqViewModel()
        {

        }
    }
}
