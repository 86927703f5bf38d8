/*
 * Holds one account's cash-balance row as a bindable object: account type and number, two
 * trade-node strings and three UIPrice amounts. The amount fields start from
 * OTCServiceUtils.DefRnfValue rather than the type's default, while the two node strings start
 * null until first assigned.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetCashBalFastItemViewModel : BindableBase
    {
        /// <summary>
        /// AcctType and Acct are plain auto-properties, so they are assigned without going through
        /// UpdateProperty like the fields below.
        /// </summary>
        public string AcctType { get; set; } = string.Empty;

        public string Acct { get; set; } = string.Empty;

        private UIPrice _TransableLongAmount = OTCServiceUtils.DefRnfValue;

        public UIPrice TransableLongAmount
        {
            get => _TransableLongAmount;
            set => UpdateProperty(ref _TransableLongAmount, value);
        }

        private string _TradeNode;

        public string TradeNode
        {
            get => _TradeNode;
            set => UpdateProperty(ref _TradeNode, value);
        }

        private string _BranchTradeNode;

        public string BranchTradeNode
        {
            get => _BranchTradeNode;
            set => UpdateProperty(ref _BranchTradeNode, value);
        }

        private UIPrice _TransableShortAmount = OTCServiceUtils.DefRnfValue;

        public UIPrice TransableShortAmount
        {
            get => _TransableShortAmount;
            set => UpdateProperty(ref _TransableShortAmount, value);
        }

        private UIPrice _FetchableAmount = OTCServiceUtils.DefRnfValue;

        public UIPrice FetchableAmount
        {
            get => _FetchableAmount;
            set => UpdateProperty(ref _FetchableAmount, value);
        }
    }
}
