/*
 * Holds one historical credit compact flow entry; CreditHisCompactFlowMng.Search fills its list
 * with these from the history query. The shape mirrors CompactFlowViewModel but has no MoneyType
 * or CurrTime. Each setter raises PropertyChanged only when the value changes, and setting
 * CompactType also refreshes the localized CompactTypeDesc through UpdateTypeDesc.
 */
using WCATSCS.Utils.CSVFile;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 融资融券的流水播报 
    /// </summary>
    public class CompactHisFlowViewModel : AssetBaseInfo
    {
        //关联主键
        private string _InitDate;
        public string InitDate
        {
            get { return _InitDate; }
            set
            {
                // Equality is ordinal on the string value, so setting the same date text again
                // raises nothing.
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
                if (_CompactType != value)
                {
                    // The description is rebuilt before CompactType is announced, so a binding
                    // reacting to CompactType already reads the new label. If CompactType is never
                    // set, CompactTypeDesc stays null.
                    _CompactType = value;
                    this.UpdateTypeDesc();
                    OnPropertyChanged("CompactType");
                }
            }
        }

        /// <summary>
        /// The label is writable, but it is replaced whenever CompactType changes.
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
        /// Stored as the raw code, with no derived label.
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
        /// Exact double comparison decides whether to notify; any difference, however small, counts
        /// as a change.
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
        /// The quantity fields are ints, so they hold only whole amounts.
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
        #endregion

        #region methods

        /// <summary>
        /// Codes "0" and "1" go through WConst.AgreeMarginTypeDic to a resource key and then to
        /// localized text. Every other value, such as "5" or null, gets the Res_OtherLiabilities
        /// text.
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
