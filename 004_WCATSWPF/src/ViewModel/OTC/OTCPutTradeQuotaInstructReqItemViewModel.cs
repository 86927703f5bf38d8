/*
 * Represents one editable, selectable trade-quota instruction request row. The Exchange and
 * TradeType setters translate their codes through OTCServiceUtils maps into ExchangeText and
 * TradeTypeText, falling back to the raw code, and raise OnPropertyChanged for the code
 * afterwards. IsSelected, IsCurrentEditable and the request fields go through UpdateProperty,
 * while IsHasPermission is a plain auto-property.
 */
using WCATSWPF.Common.Interfaces;

namespace WCATSWPF.ViewModel.OTC;

public class OTCPutTradeQuotaInstructReqItemViewModel : BaseViewModel, ISelectableItem
{
    private bool _IsSelected;

    public bool IsSelected
    {
        get => _IsSelected;
        set => UpdateProperty(ref _IsSelected, value);
    }

    /// <summary>
    /// Defaults to true; being an auto-property, setting it raises no change notification of its
    /// own.
    /// </summary>
    public bool IsHasPermission { get; set; } = true;

    /// <summary>
    /// Starts true, so a new row is editable until a caller sets it false.
    /// </summary>
    private bool _IsCurrentEditable = true;

    public bool IsCurrentEditable
    {
        get => _IsCurrentEditable;
        set => UpdateProperty(ref _IsCurrentEditable, value);
    }

    private string _AcctType = string.Empty;

    public string AcctType
    {
        get => _AcctType;
        set => UpdateProperty(ref _AcctType, value);
    }

    private string _RequestDate = string.Empty;

    public string RequestDate
    {
        get => _RequestDate;
        set => UpdateProperty(ref _RequestDate, value);
    }

    private string _RequestId = string.Empty;

    public string RequestId
    {
        get => _RequestId;
        set => UpdateProperty(ref _RequestId, value);
    }

    private string _SystemId = string.Empty;

    public string SystemId
    {
        get => _SystemId;
        set => UpdateProperty(ref _SystemId, value);
    }

    private string _ContractId = string.Empty;

    public string ContractId
    {
        get => _ContractId;
        set => UpdateProperty(ref _ContractId, value);
    }

    private string _Symbol = string.Empty;

    public string Symbol
    {
        get => _Symbol;
        set => UpdateProperty(ref _Symbol, value);
    }

    /// <summary>
    /// Starts string.Empty, as does ExchangeText, so assigning "" to a fresh row does nothing.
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

    private string _TradeType = string.Empty;

    public string TradeType
    {
        get => _TradeType;
        set
        {
            if (_TradeType != value)
            {
                _TradeType = value;
                // Example: a trade-type code found in TradeTypeToNameUIKeyMap gives its mapped
                // entry; an unmapped one is copied into TradeTypeText unchanged.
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

    /// <summary>
    /// Typed as double, so a fractional count is stored as given.
    /// </summary>
    private double _InstructCount;

    public double InstructCount
    {
        get => _InstructCount;
        set => UpdateProperty(ref _InstructCount, value);
    }

    private string _Remark = string.Empty;

    public string Remark
    {
        get => _Remark;
        set => UpdateProperty(ref _Remark, value);
    }

    /// <summary>
    /// HandleMsg and Remark start as string.Empty rather than null.
    /// </summary>
    private string _HandleMsg = string.Empty;

    public string HandleMsg
    {
        get => _HandleMsg;
        set => UpdateProperty(ref _HandleMsg, value);
    }
}
