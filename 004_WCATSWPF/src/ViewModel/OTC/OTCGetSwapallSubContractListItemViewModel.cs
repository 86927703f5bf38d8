/*
 * Holds one swap sub-contract row: account, contract id, and the default, compound, contract type
 * and basket flags. Setting ContractID also builds SubContractText, adding a suffix from the
 * Res_Default resource when DefaultFlag is "1" at that moment. For the suffix to appear,
 * DefaultFlag has to be assigned before ContractID.
 */
using System;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetSwapallSubContractListItemViewModel : BaseViewModel
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public String AcctType { get; set; } = string.Empty;

        /// <summary>
        /// 交易账户
        /// </summary>
        public String Acct { get; set; } = string.Empty;
        //子合约编码
        private String _ContractID = string.Empty;
        /// <summary>
        /// 子合约显示文本
        /// </summary>
        public String SubContractText { get; set; } = string.Empty;
        public String ContractID
        {
            get
            {
                return _ContractID;
            }
            set
            {
                if (_ContractID != value)
                {
                    _ContractID = value;
                    // Example: with DefaultFlag "1" and ContractID set to "C1", the text becomes
                    // "C1(" plus the Res_Default text plus ")". If DefaultFlag is set to "1" only
                    // afterwards, the text stays "C1" until ContractID changes to a different
                    // value.
                    if (this.DefaultFlag == "1")
                    {
                        SubContractText = value + "(" + System.ResourcesHelper.GetResource("Res_Default") + ")";
                    }
                    else
                    {
                        SubContractText = value;
                    }
                    OnPropertyChanged("ContractID");
                }
            }
        }


        //缺省子合约标志
        private String _DefaultFlag;
        public String DefaultFlag
        {
            get { return _DefaultFlag; }
            set { this.UpdateProperty(ref _DefaultFlag, value, "DefaultFlag"); }
        }

        //是否复合子合约  0:否 1:是
        private String _CompoFlag;
        public String CompoFlag
        {
            get { return _CompoFlag; }
            set { this.UpdateProperty(ref _CompoFlag, value, "CompoFlag"); }
        }

        //合约类型
        private String _ContractType;
        public String ContractType
        {
            get { return _ContractType; }
            set { this.UpdateProperty(ref _ContractType, value, "ContractType"); }
        }

        //是否货币篮子  0:否 1:是
        private String _BasketFlag;
        public String BasketFlag
        {
            get { return _BasketFlag; }
            set { this.UpdateProperty(ref _BasketFlag, value, "BasketFlag"); }
        }
    }
}
