
/*
 * Holds one trade-quota instruction row: request and instruction identifiers, date, time and a
 * status code. The InstructStatus setter, on a real change, sets InstructStatusText from
 * InstructStatusToNameUIKeyMap or to the code itself, then raises OnPropertyChanged for
 * InstructStatus; the other properties go through UpdateProperty.
 */
namespace WCATSWPF.ViewModel.OTC;

public class OTCPutTradeQuotaInstructItemViewModel : BaseViewModel
{
    private string _RequestId = string.Empty;

    public string RequestId
    {
        get => _RequestId;
        set => UpdateProperty(ref _RequestId, value);
    }

    private string _InstructTime;

    public string InstructTime
    {
        get => _InstructTime;
        set => UpdateProperty(ref _InstructTime, value);
    }

    private string _InstructId;

    public string InstructId
    {
        get => _InstructId;
        set => UpdateProperty(ref _InstructId, value);
    }

    private string _InstructDate;

    public string InstructDate
    {
        get => _InstructDate;
        set => UpdateProperty(ref _InstructDate, value);
    }

    /// <summary>
    /// Starts null, so the first assignment of any string, including "", differs and fills
    /// InstructStatusText; an unmapped code such as "9" is shown as "9".
    /// </summary>
    private string _InstructStatus;

    public string InstructStatus
    {
        get => _InstructStatus;
        set
        {
            if (_InstructStatus != value)
            {
                _InstructStatus = value;
                if (OTCServiceUtils.InstructStatusToNameUIKeyMap.ContainsKey(value))
                {
                    InstructStatusText = OTCServiceUtils.InstructStatusToNameUIKeyMap[value];
                }
                else
                {
                    InstructStatusText = value;
                }
                OnPropertyChanged(nameof(InstructStatus));
            }
        }
    }

    public string InstructStatusText { get; set; } = string.Empty;
}
