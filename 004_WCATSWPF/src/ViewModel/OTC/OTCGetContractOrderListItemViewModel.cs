/*
 * Represents one contract order row in a selectable list, carrying raw codes alongside their
 * display text. The Exchange, TradeType, AssetType, PriceType and OrderStatus setters look the new
 * code up in a matching OTCServiceUtils map and store the result in a companion Text property,
 * showing the code itself when the map has no entry. The other backed properties go through
 * UpdateProperty, and IsSelected and IsCurrentEditable let a list mark and lock individual rows.
 */
using WCATSWPF.Common.Interfaces;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetContractOrderListItemViewModel : BaseViewModel, ISelectableItem
    {
        private bool _IsSelected;

        public bool IsSelected
        {
            get => _IsSelected;
            set => UpdateProperty(ref _IsSelected, value);
        }

        /// <summary>
        /// Rows start editable; the setter compares before assigning, so setting the current value
        /// again makes no OnPropertyChanged call.
        /// </summary>
        private bool isCurrentEditable = true;

        public bool IsCurrentEditable
        {
            get => isCurrentEditable;
            set
            {
                if (isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged(nameof(IsCurrentEditable));
                }
            }
        }

        public string AcctType { get; set; } = string.Empty;

        public string Acct { get; set; } = string.Empty;

        private string _Symbol = string.Empty;

        public string Symbol
        {
            get => _Symbol;
            set => UpdateProperty(ref _Symbol, value);
        }

        /// <summary>
        /// Unlike _Symbol, this starts null until the first assignment, as does _OrderId below.
        /// </summary>
        private string _SymbolName;

        public string SymbolName
        {
            get => _SymbolName;
            set => UpdateProperty(ref _SymbolName, value);
        }

        private string _OrderId;

        public string OrderId
        {
            get => _OrderId;
            set => UpdateProperty(ref _OrderId, value);
        }

        /// <summary>
        /// Starts as string.Empty, matching ExchangeText, so assigning "" on a fresh row fails the
        /// inequality test and leaves both untouched.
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
                    // The text is assigned before OnPropertyChanged(nameof(Exchange)), so code
                    // reacting to that call already reads the text for the new code. Example: a
                    // code present in MarketTypeToNameUIKeyMap yields its mapped entry; an
                    // unmapped code such as "X" leaves ExchangeText as "X".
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

        /// <summary>
        /// Written by the Exchange setter whenever Exchange changes, so a value assigned here
        /// directly is replaced at the next Exchange change.
        /// </summary>
        public string ExchangeText { get; set; } = string.Empty;


        private string _TradeType = string.Empty;

        public string TradeType
        {
            get => _TradeType;
            set
            {
                if (_TradeType != value)
                {
                    _TradeType = value;
                    // Same lookup as Exchange but against TradeTypeToNameUIKeyMap; a repeated
                    // value skips the lookup entirely, so TradeTypeText keeps whatever it last
                    // held.
                    if (OTCServiceUtils.TradeTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        TradeTypeText = OTCServiceUtils.TradeTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        TradeTypeText = value;
                    }
                    OnPropertyChanged(nameof(TradeType));
                }
            }
        }

        public string TradeTypeText { get; set; } = string.Empty;

        private string _AssetType = string.Empty;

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

        private string _PriceType = string.Empty;

        public string PriceType
        {
            get => _PriceType;
            set
            {
                if (_PriceType != value)
                {
                    _PriceType = value;
                    // PriceType codes absent from PriceTypeToNameUIKeyMap fall through and are
                    // shown verbatim in PriceTypeText.
                    if (OTCServiceUtils.PriceTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        PriceTypeText = OTCServiceUtils.PriceTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        PriceTypeText = value;
                    }
                    OnPropertyChanged(nameof(PriceType));
                }
            }
        }

        public string PriceTypeText { get; set; } = string.Empty;

        private string _OrderStatus = string.Empty;

        public string OrderStatus
        {
            get => _OrderStatus;
            set
            {
                if (_OrderStatus != value)
                {
                    _OrderStatus = value;
                    // OrderStatusText follows the same rule: the mapped entry when
                    // OrderStatusToNameUIKeyMap contains the code, the code itself otherwise.
                    if (OTCServiceUtils.OrderStatusToNameUIKeyMap.ContainsKey(value))
                    {
                        OrderStatusText = OTCServiceUtils.OrderStatusToNameUIKeyMap[value];
                    }
                    else
                    {
                        OrderStatusText = value;
                    }
                    OnPropertyChanged(nameof(OrderStatus));
                }
            }
        }

        public string OrderStatusText { get; set; } = string.Empty;

        private int _OrdCount;

        public int OrdCount
        {
            get => _OrdCount;
            set => UpdateProperty(ref _OrdCount, value);
        }

        /// <summary>
        /// Starts from OTCServiceUtils.DefRnfValue instead of the type's default, like the other
        /// UIPrice fields in these rows.
        /// </summary>
        private UIPrice _OrderAmount = OTCServiceUtils.DefRnfValue;

        public UIPrice OrderAmount
        {
            get => _OrderAmount;
            set => UpdateProperty(ref _OrderAmount, value);
        }

        private int _Deacount;

        public int Deacount
        {
            get => _Deacount;
            set => UpdateProperty(ref _Deacount, value);
        }

        private string _ContractID;

        public string ContractID
        {
            get => _ContractID;
            set => UpdateProperty(ref _ContractID, value);
        }
    }
}
