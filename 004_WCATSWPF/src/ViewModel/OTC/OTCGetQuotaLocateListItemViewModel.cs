
/*
 * Represents one locate-quota row with counts, a loan rate, a trade date and identifiers. The
 * AssetType, LS and Exchange setters translate their codes into companion text properties through
 * OTCServiceUtils maps, falling back to the code itself when the map has no entry, and raise
 * OnPropertyChanged for the code only after the text is set. The remaining backed properties go
 * through UpdateProperty.
 */
namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetQuotaLocateListItemViewModel : BaseViewModel
    {
        public string AcctType { get; set; } = string.Empty;

        public string Acct { get; set; } = string.Empty;

        /// <summary>
        /// AvailableCount, LocateCount and CurrentCount are separate ints with no arithmetic link
        /// in this class; each is set on its own.
        /// </summary>
        private int _AvailableCount;

        public int AvailableCount
        {
            get => _AvailableCount;
            set => UpdateProperty(ref _AvailableCount, value);
        }

        private double _LoanRate;

        public double LoanRate
        {
            get => _LoanRate;
            set => UpdateProperty(ref _LoanRate, value);
        }

        /// <summary>
        /// Starts null, unlike the string.Empty start in sibling rows, so the first assignment of
        /// "" still passes the inequality check and runs the lookup, setting AssetTypeText from the
        /// map or to "".
        /// </summary>
        private string _AssetType;

        public string AssetType
        {
            get => _AssetType;
            set
            {
                if (_AssetType != value)
                {
                    _AssetType = value;
                    if (OTCServiceUtils.AssetTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        AssetTypeText = OTCServiceUtils.AssetTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        AssetTypeText = value;
                    }
                    OnPropertyChanged(nameof(AssetType));
                }
            }
        }

        public string AssetTypeText { get; set; } = string.Empty;

        /// <summary>
        /// Also starts null. Its display text goes to ExtraFalgText, not an LS-named property,
        /// through LSToNameUIKeyMap.
        /// </summary>
        private string _LS;

        public string LS
        {
            get => _LS;
            set
            {
                if (_LS != value)
                {
                    _LS = value;
                    // Example: a value found in LSToNameUIKeyMap gives ExtraFalgText the mapped
                    // entry; any other value, such as "Z", is copied as-is.
                    if (OTCServiceUtils.LSToNameUIKeyMap.ContainsKey(value))
                    {
                        ExtraFalgText = OTCServiceUtils.LSToNameUIKeyMap[value];
                    }
                    else
                    {
                        ExtraFalgText = value;
                    }
                    OnPropertyChanged(nameof(LS));
                }
            }
        }

        /// <summary>
        /// Written only by the LS setter.
        /// </summary>
        public string ExtraFalgText { get; set; } = string.Empty;

        private string _TradeDate = string.Empty;

        public string TradeDate
        {
            get => _TradeDate;
            set => UpdateProperty(ref _TradeDate, value);
        }

        private int _LocateCount;

        public int LocateCount
        {
            get => _LocateCount;
            set => UpdateProperty(ref _LocateCount, value);
        }

        private string _ContractId;

        public string ContractId
        {
            get => _ContractId;
            set => UpdateProperty(ref _ContractId, value);
        }

        /// <summary>
        /// Starts as string.Empty, so unlike AssetType and LS, assigning "" to a fresh row changes
        /// nothing and ExchangeText stays empty.
        /// </summary>
        private string _Exchange = string.Empty;
        public string Exchange
        {
            get => _Exchange;
            set
            {
                if (_Exchange != value)
                {
                    _Exchange = value;
                    if (OTCServiceUtils.MarketTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        ExchangeText = OTCServiceUtils.MarketTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        ExchangeText = value;
                    }
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }

        public string ExchangeText { get; set; } = string.Empty;

        private string _Remark;

        public string Remark
        {
            get => _Remark;
            set => UpdateProperty(ref _Remark, value);
        }

        private string _Symbol = string.Empty;

        public string Symbol
        {
            get => _Symbol;
            set => UpdateProperty(ref _Symbol, value);
        }

        private int _CurrentCount;

        public int CurrentCount
        {
            get => _CurrentCount;
            set => UpdateProperty(ref _CurrentCount, value);
        }
    }
}
