/*
 * Holds one credit compact flow entry for display: contract, security, money type, and the
 * occurred and post-change balance, amount, fee and interest. Every property setter stores the
 * value and raises PropertyChanged only on a real change. CompactType is the one value with a side
 * effect: changing it recomputes CompactTypeDesc, a localized label, through UpdateTypeDesc.
 */
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 融资融券的流水播报 
    /// </summary>
    public class CompactFlowViewModel : AssetBaseInfo
    {
        //关联主键
        private string _InitDate;
        public string InitDate
        {
            get { return _InitDate; }
            set
            {
                // String inequality compares values ordinally, so "1" and "1 " count as different
                // and notify.
                if (_InitDate != value)
                {
                    _InitDate = value;
                    OnPropertyChanged("InitDate");
                }
            }
        }

        private string _CompactId;
        public string CompactId
        {
            get { return _CompactId; }
            set
            {
                if (_CompactId != value)
                {
                    _CompactId = value;
                    OnPropertyChanged("CompactId");
                }
            }
        }

        private string _CompactType;//融资:合约类型 0 普通 1 专项; 融券:合约类型 1 为专项;
        public string CompactType
        {
            get { return _CompactType; }
            set
            {
                // UpdateTypeDesc runs before CompactType's own notification, so listeners of
                // CompactType already see the new description. A new entry whose CompactType is
                // never set, or is set to null, keeps a null description because this branch never
                // runs.
                if (_CompactType != value)
                {
                    _CompactType = value;
                    this.UpdateTypeDesc();
                    OnPropertyChanged("CompactType");
                }
            }
        }

        /// <summary>
        /// The public setter allows overriding the label, but the next change to CompactType
        /// overwrites it.
        /// </summary>
        private string _CompactTypeDesc;
        public string CompactTypeDesc
        {
            get { return _CompactTypeDesc; }
            set
            {
                if (_CompactTypeDesc != value)
                {
                    _CompactTypeDesc = value;
                    OnPropertyChanged("CompactTypeDesc");
                }
            }
        }

        #region filed
        //融资融券的资金帐户
        private string _FundAccount;
        public string FundAccount
        {
            get { return _FundAccount; }
            set
            {
                if (_FundAccount != value)
                {
                    _FundAccount = value;
                    OnPropertyChanged("FundAccount");
                }
            }
        }

        //币种
        //币种,1 RMB 2:HKD 3:USD
        private string _MoneyType;
        /// <summary>
        /// The currency is kept as its raw code string; no label is derived from it here.
        /// </summary>
        public string MoneyType
        {
            get { return _MoneyType; }
            set
            {
                if (_MoneyType != value)
                {
                    _MoneyType = value;
                    OnPropertyChanged("MoneyType");
                }
            }
        }

        //标的证券的市场
        private string _ExchangeType;
        public string ExchangeType
        {
            get { return _ExchangeType; }
            set
            {
                if (_ExchangeType != value)
                {
                    _ExchangeType = value;
                    OnPropertyChanged("ExchangeType");
                }
            }
        }

        //标的证券的代码
        private string _StockCode;
        public string StockCode
        {
            get { return _StockCode; }
            set
            {
                if (_StockCode != value)
                {
                    _StockCode = value;
                    OnPropertyChanged("StockCode");
                }
            }
        }

        //证券名称
        private string _StockName;
        public string StockName
        {
            get { return _StockName; }
            set
            {
                if (_StockName != value)
                {
                    _StockName = value;
                    OnPropertyChanged("StockName");
                }
            }
        }

        //合约类型 0 买券还券，1：卖券还券
        private string _BusinessFlag;
        /// <summary>
        /// Unlike CompactType, BusinessFlag gets no derived description; the raw code is shown as
        /// stored.
        /// </summary>
        public string BusinessFlag
        {
            get { return _BusinessFlag; }
            set
            {
                if (_BusinessFlag != value)
                {
                    _BusinessFlag = value;
                    OnPropertyChanged("BusinessFlag");
                }
            }
        }

        //发生金额
        private double _OccurBalance;
        /// <summary>
        /// Amounts are doubles compared exactly, so a computed 0.1 + 0.2 differs from 0.3 and
        /// raises a notification.
        /// </summary>
        public double OccurBalance
        {
            get { return _OccurBalance; }
            set
            {
                if (_OccurBalance != value)
                {
                    _OccurBalance = value;
                    OnPropertyChanged("OccurBalance");
                }
            }
        }

        //变更后金额
        private double _PostBalance;
        public double PostBalance
        {
            get { return _PostBalance; }
            set
            {
                if (_PostBalance != value)
                {
                    _PostBalance = value;
                    OnPropertyChanged("PostBalance");
                }
            }
        }

        //发生数量
        private int _OccurAmount;
        /// <summary>
        /// Quantities are ints and hold only whole amounts, unlike the double amounts beside them.
        /// </summary>
        public int OccurAmount
        {
            get { return _OccurAmount; }
            set
            {
                if (_OccurAmount != value)
                {
                    _OccurAmount = value;
                    OnPropertyChanged("OccurAmount");
                }
            }
        }

        //变更后数量
        private int _PostAmount;
        public int PostAmount
        {
            get { return _PostAmount; }
            set
            {
                if (_PostAmount != value)
                {
                    _PostAmount = value;
                    OnPropertyChanged("PostAmount");
                }
            }
        }

        //发生费用
        private double _OccurFare;
        public double OccurFare
        {
            get { return _OccurFare; }
            set
            {
                if (_OccurFare != value)
                {
                    _OccurFare = value;
                    OnPropertyChanged("OccurFare");
                }
            }
        }

        //变更后费用
        private double _PostFare;
        public double PostFare
        {
            get { return _PostFare; }
            set
            {
                if (_PostFare != value)
                {
                    _PostFare = value;
                    OnPropertyChanged("PostFare");
                }
            }
        }

        //发生用息
        private double _OccurInterest;
        public double OccurInterest
        {
            get { return _OccurInterest; }
            set
            {
                if (_OccurInterest != value)
                {
                    _OccurInterest = value;
                    OnPropertyChanged("OccurInterest");
                }
            }
        }

        //变更后用息
        private double _PostInterest;
        public double PostInterest
        {
            get { return _PostInterest; }
            set
            {
                if (_PostInterest != value)
                {
                    _PostInterest = value;
                    OnPropertyChanged("PostInterest");
                }
            }
        }

        //备注
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set
            {
                if (_Remark != value)
                {
                    _Remark = value;
                    OnPropertyChanged("Remark");
                }
            }
        }


        /// <summary>
        /// The time is kept as text, so its format is whatever the code filling this entry
        /// supplies.
        /// </summary>
        private string _CurrTime;
        public string CurrTime
        {
            get { return _CurrTime; }
            set
            {
                if (_CurrTime != value)
                {
                    _CurrTime = value;
                    OnPropertyChanged("CurrTime");
                }
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Maps the type code to a label. "0" and "1" each look up a resource key in
        /// WConst.AgreeMarginTypeDic and translate it. Any other code, including null or empty
        /// after an earlier value, falls back to Res_OtherLiabilities; for example, CompactType "2"
        /// shows the other-liabilities text.
        /// </summary>
        private void UpdateTypeDesc()
        {
            switch (CompactType)
            {
                case "1":
                case "0":
                    {
                        CompactTypeDesc = ResourcesHelper.GetResource(WCATSWPF.Const.WConst.AgreeMarginTypeDic[this.CompactType]); ;
                        break;
                    }
                default:
                    {
                        CompactTypeDesc = ResourcesHelper.GetResource("Res_OtherLiabilities");
                        break;
                    }
            }
        }

        #endregion
    }
}
