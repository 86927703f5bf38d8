/*
 * Two WPF view models hold display state, one for a portfolio product and one for a transaction
 * plan. Each property raises a change notification through BaseViewModel. Most ProductViewModel
 * properties hand their backing field to UpdateProperty. OpenDir, InvSubType and WeightType
 * instead compare by hand and refresh a companion text property from an enum helper before
 * announcing the change. TransactionPlanViewModel stores its numbers as doubles that start at NaN,
 * and every setter compares by hand. Neither class loads data itself: callers assign the
 * properties and observers react through the notifications.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// Product fields hold raw codes (OpenDir, InvSubType, WeightType) and the readable text
    /// derived from them. The text properties are plain auto-properties, so they change only as a
    /// side effect of setting their code.
    /// </summary>
    public class ProductViewModel : BaseViewModel
    {
        /// <summary>
        /// AcctType
        /// </summary>
        private string _AcctType = string.Empty;
        public string AcctType
        {
            get => _AcctType;
            // The backing field is passed by ref so that UpdateProperty can assign it directly.
            // The other simple string properties in this class follow the same pattern.
            set { UpdateProperty(ref _AcctType, value); }
        }
        /// <summary>
        /// Acct
        /// </summary>
        private string _Acct = string.Empty;
        public string Acct
        {
            get => _Acct;
            set { UpdateProperty(ref _Acct, value); }
        }
        /// <summary>
        /// ProdCode
        /// </summary>
        private string _ProdCode = string.Empty;
        public string ProdCode
        {
            get => _ProdCode;
            set { UpdateProperty(ref _ProdCode, value); }
        }
        /// <summary>
        /// ProdCode2
        /// </summary>
        private string _ProdCode2 = string.Empty;
        public string ProdCode2
        {
            get => _ProdCode2;
            set { UpdateProperty(ref _ProdCode2, value); }
        }
        /// <summary>
        /// ProdName
        /// </summary>
        private string _ProdName = string.Empty;
        public string ProdName
        {
            get => _ProdName;
            set { UpdateProperty(ref _ProdName, value); }
        }
        /// <summary>
        /// OpenDir
        /// </summary>
        private string _OpenDir = string.Empty;
        public string OpenDir
        {
            get => _OpenDir;
            set
            {
                // An identical value returns early, so OpenDirText is recomputed only on a real
                // change. Because the field starts empty, assigning an empty string first does
                // nothing and leaves OpenDirText empty without calling GetOpenDirText.
                if (_OpenDir != value)
                {
                    _OpenDir = value;
                    // The text is set before the notification, so a handler reacting to OpenDir
                    // already reads the matching OpenDirText. No notification is raised for
                    // OpenDirText itself.
                    OpenDirText = EOpenDir.GetOpenDirText(value);
                    OnPropertyChanged(nameof(OpenDir));
                }
            }
        }

        /// <summary>
        /// OpenDirText
        /// </summary>
        public string OpenDirText { get; set; } = string.Empty;
        /// <summary>
        /// ProdDesc
        /// </summary>
        private string _ProdDesc = string.Empty;
        public string ProdDesc
        {
            get => _ProdDesc;
            set { UpdateProperty(ref _ProdDesc, value); }
        }

        /// <summary>
        /// LeverCap 杠杆上限
        /// </summary>
        private UIPrice _LeverCap = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 杠杆上限
        /// </summary>
        public UIPrice LeverCap
        {
            // The lever and asset bounds, InterestRate, Avg20Amt and Returns all start from
            // PortfolioServiceUtils.DefRnfValue rather than null.
            get => _LeverCap;
            set { UpdateProperty(ref _LeverCap, value); }
        }
        /// <summary>
        /// LeverFloor 杠杆下限
        /// </summary>
        private UIPrice _LeverFloor = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 杠杆下限
        /// </summary>
        public UIPrice LeverFloor
        {
            get => _LeverFloor;
            set { UpdateProperty(ref _LeverFloor, value); }
        }
        /// <summary>
        /// AssetFloor 资产回撤下限
        /// </summary>
        private UIPrice _AssetFloor = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 资产回撤下限
        /// </summary>
        public UIPrice AssetFloor
        {
            get => _AssetFloor;
            set { UpdateProperty(ref _AssetFloor, value); }
        }
        /// <summary>
        /// AssetCap 资产回撤上限
        /// </summary>
        private UIPrice _AssetCap = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 资产回撤上限
        /// </summary>
        public UIPrice AssetCap
        {
            get => _AssetCap;
            set { UpdateProperty(ref _AssetCap, value); }
        }
        /// <summary>
        /// InterestRate 年化利率
        /// </summary>
        private UIPrice _InterestRate = PortfolioServiceUtils.DefRnfValue;
        public UIPrice InterestRate
        {
            get => _InterestRate;
            set { UpdateProperty(ref _InterestRate, value); }
        }
        /// <summary>
        /// InvObj
        /// </summary>
        private string _InvObj = string.Empty;
        public string InvObj
        {
            get => _InvObj;
            set { UpdateProperty(ref _InvObj, value); }
        }
        /// <summary>
        /// InvType
        /// </summary>
        private string _InvType = string.Empty;
        public string InvType
        {
            get => _InvType;
            set
            {
                if (_InvType != value)
                {
                    // Setting only InvType leaves InvTypeText untouched. The text follows the last
                    // InvSubType, so both must be assigned for the displayed text to match a new
                    // type.
                    _InvType = value;
                    // 更新写在了InvSubType的更新方法里
                    OnPropertyChanged(nameof(InvType));
                }
            }
        }

        public string InvTypeText { get; set; } = string.Empty;
        /// <summary>
        /// InvSubType
        /// </summary>
        private string _invSubType;
        public string InvSubType
        {
            get => _invSubType;
            set
            {
                // _invSubType starts as null, not empty. The first assignment of any string, even
                // an empty one, passes this check and computes InvTypeText, while assigning null
                // first does nothing.
                if (_invSubType != value)
                {
                    _invSubType = value;
                    // The type text is mapped from the sub-type code by EInvType.GetInvTypeText,
                    // not from InvType.
                    InvTypeText = EInvType.GetInvTypeText(value);
                    OnPropertyChanged(nameof(InvSubType));
                }
            }
        }

        /// <summary>
        /// OpTime
        /// </summary>
        private string _OpTime = string.Empty;
        public string OpTime
        {
            get => _OpTime;
            set { UpdateProperty(ref _OpTime, value); }
        }
        /// <summary>
        /// ProdBasis
        /// </summary>
        private string _ProdBasis;
        /// <summary>
        /// ProdBasis, ProdBasisCode, ProdBasis2 and ProdBasis2Code start as null rather than empty,
        /// so a reader must handle null until they are assigned.
        /// </summary>
        public string ProdBasis
        {
            get => _ProdBasis;
            set { UpdateProperty(ref _ProdBasis, value); }
        }
        /// <summary>
        /// ProdBasisCode
        /// </summary>
        private string _ProdBasisCode;
        public string ProdBasisCode
        {
            get => _ProdBasisCode;
            set { UpdateProperty(ref _ProdBasisCode, value); }
        }
        /// <summary>
        /// WeightType
        /// </summary>
        private string _WeightType;
        public string WeightType
        {
            get => _WeightType;
            set
            {
                // The same null-start rule as InvSubType applies: WeightTypeText stays empty until
                // a non-null code arrives, which EWeightType.GetEWeightTypeText then maps.
                if (_WeightType != value)
                {
                    _WeightType = value;
                    // WeightTypeText is assigned ahead of the WeightType notification and
                    // announces nothing on its own.
                    WeightTypeText = EWeightType.GetEWeightTypeText(value);
                    OnPropertyChanged(nameof(WeightType));
                }
            }
        }

        public string WeightTypeText { get; set; } = string.Empty;

        /// <summary>
        /// ProdBasis2 prodBasis2
        /// </summary>
        private string _prodBasis2;
        public string ProdBasis2
        {
            get => _prodBasis2;
            set { UpdateProperty(ref _prodBasis2, value); }
        }

        /// <summary>
        /// ProdBasis2Code prodBasis2Code
        /// </summary>
        private string _prodBasis2Code;
        public string ProdBasis2Code
        {
            get => _prodBasis2Code;
            set { UpdateProperty(ref _prodBasis2Code, value); }
        }

        /// <summary>
        /// Avg20Amt
        /// </summary>
        private UIPrice _Avg20Amt = PortfolioServiceUtils.DefRnfValue;
        public UIPrice Avg20Amt
        {
            get => _Avg20Amt;
            set { UpdateProperty(ref _Avg20Amt, value); }
        }

        /// <summary>
        /// Returns
        /// </summary>
        private UIPrice _Returns = PortfolioServiceUtils.DefRnfValue;
        public UIPrice Returns
        {
            get => _Returns;
            set { UpdateProperty(ref _Returns, value); }
        }

        /// <summary>
        /// 更新权重（默认0不变）
        /// </summary>
        private string _UpdWeight = string.Empty;
        /// <summary>
        /// This value is stored as a string, whereas updWeight in SetProdByCustomerReq and
        /// UpdProdByCustomerReq is a double, so copying between them needs a conversion.
        /// </summary>
        public string UpdWeight
        {
            get => _UpdWeight;
            set { UpdateProperty(ref _UpdWeight, value); }
        }
    }

    /// <summary>
    /// Plan text fields start empty and numeric fields start at double.NaN. Every setter compares
    /// with != and raises PropertyChanged under its own property name only.
    /// </summary>
    public class TransactionPlanViewModel : BaseViewModel
    {
        private string _PortfolioName = string.Empty;
        public string PortfolioName
        {
            get => _PortfolioName;
            set
            {
                // String != is an ordinal comparison, so assigning the same text again raises no
                // notification; changing only letter case does notify.
                if (_PortfolioName != value)
                {
                    _PortfolioName = value;
                    OnPropertyChanged(nameof(PortfolioName));
                }
            }
        }
        private string _TransactionPlanType = string.Empty;
        public string TransactionPlanType
        {
            get => _TransactionPlanType;
            set
            {
                if (_TransactionPlanType != value)
                {
                    _TransactionPlanType = value;
                    OnPropertyChanged(nameof(TransactionPlanType));
                }
            }
        }
        private string _SymbolFull = string.Empty;
        public string SymbolFull
        {
            get => _SymbolFull;
            set
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    OnPropertyChanged(nameof(SymbolFull));
                }
            }
        }
        private string _TradeType = string.Empty;
        public string TradeType
        {
            get => _TradeType;
            set
            {
                if (_TradeType != value)
                {
                    _TradeType = value;
                    OnPropertyChanged(nameof(TradeType));
                }
            }
        }
        private string _AlgoId = string.Empty;
        public string AlgoId
        {
            get => _AlgoId;
            set
            {
                if (_AlgoId != value)
                {
                    _AlgoId = value;
                    OnPropertyChanged(nameof(AlgoId));
                }
            }
        }
        /// <summary>
        /// The ratio starts as NaN rather than 0, so an unassigned plan cannot be mistaken for one
        /// that is zero percent complete.
        /// </summary>
        private double _CompleteRatio = double.NaN;
        public double CompleteRatio
        {
            get => _CompleteRatio;
            set
            {
                // NaN never equals itself. With field NaN and value NaN, NaN != NaN is true, so
                // the field is rewritten and CompleteRatio is announced again. With field 0.12 and
                // value 0.12, the setter returns without notifying.
                if (_CompleteRatio != value)
                {
                    _CompleteRatio = value;
                    OnPropertyChanged(nameof(CompleteRatio));
                }
            }
        }
        private double _TargetAmount = double.NaN;
        public double TargetAmount
        {
            get => _TargetAmount;
            set
            {
                // As with CompleteRatio, assigning NaN always notifies, while any other value
                // equal to the stored one is ignored.
                if (_TargetAmount != value)
                {
                    _TargetAmount = value;
                    OnPropertyChanged(nameof(TargetAmount));
                }
            }
        }
        private double _TradeAmount = double.NaN;
        public double TradeAmount
        {
            get => _TradeAmount;
            set
            {
                // TradeAmount is independent of TargetAmount and CompleteRatio; none of these
                // setters derives one value from another.
                if (_TradeAmount != value)
                {
                    _TradeAmount = value;
                    OnPropertyChanged(nameof(TradeAmount));
                }
            }
        }
        private double _TradeAvgPrice = double.NaN;
        public double TradeAvgPrice
        {
            get => _TradeAvgPrice;
            set
            {
                // TradeAvgPrice is stored as given and is not computed from TradeAmount here, so
                // callers keep the two consistent.
                if (_TradeAvgPrice != value)
                {
                    _TradeAvgPrice = value;
                    OnPropertyChanged(nameof(TradeAvgPrice));
                }
            }
        }
    }
}
