/*
 * Holds one contract's party information as a bindable row: identifiers and product classes as
 * strings, three UIPrice amounts, an integer risk credit and two flags. Every property here goes
 * through UpdateProperty. String fields start as string.Empty except _PdSubClass and _Dept, which
 * start null, and the UIPrice fields start from OTCServiceUtils.DefRnfValue.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.OTC;

public class OTCGetPartyInfoDataItemViewModel : BaseViewModel
{
    private string _ContractId = string.Empty;

    public string ContractId
    {
        get => _ContractId;
        set => UpdateProperty(ref _ContractId, value);
    }

    private string _ProductClass = string.Empty;

    public string ProductClass
    {
        get => _ProductClass;
        set => UpdateProperty(ref _ProductClass, value);
    }

    private string _ProductSubClass = string.Empty;

    public string ProductSubClass
    {
        get => _ProductSubClass;
        set => UpdateProperty(ref _ProductSubClass, value);
    }

    private string _CurrencyCode = string.Empty;

    public string CurrencyCode
    {
        get => _CurrencyCode;
        set => UpdateProperty(ref _CurrencyCode, value);
    }

    private UIPrice _YesMarketValue = OTCServiceUtils.DefRnfValue;

    public UIPrice YesMarketValue
    {
        get => _YesMarketValue;
        set => UpdateProperty(ref _YesMarketValue, value);
    }

    private UIPrice _YesterdayPnl = OTCServiceUtils.DefRnfValue;

    public UIPrice YesterdayPnl
    {
        get => _YesterdayPnl;
        set => UpdateProperty(ref _YesterdayPnl, value);
    }

    private UIPrice _DownPayment = OTCServiceUtils.DefRnfValue;

    public UIPrice DownPayment
    {
        get => _DownPayment;
        set => UpdateProperty(ref _DownPayment, value);
    }

    private int _RiskCredit = 0;

    public int RiskCredit
    {
        get => _RiskCredit;
        set => UpdateProperty(ref _RiskCredit, value);
    }

    /// <summary>
    /// A plain bool starting false, unlike the nullable IsDeposit below.
    /// </summary>
    private bool _IsTrade;

    public bool IsTrade
    {
        get => _IsTrade;
        set => UpdateProperty(ref _IsTrade, value);
    }

    /// <summary>
    /// Nullable, so it has a third state, null, which is also its starting value and is distinct
    /// from an explicit false; code reading it must handle null as well as true and false.
    /// </summary>
    private bool? _IsDeposit;

    public bool? IsDeposit
    {
        get => _IsDeposit;
        set => UpdateProperty(ref _IsDeposit, value);
    }

    private string _ContractType = string.Empty;

    public string ContractType
    {
        get => _ContractType;
        set => UpdateProperty(ref _ContractType, value);
    }

    private string _TradeNode = string.Empty;

    public string TradeNode
    {
        get => _TradeNode;
        set => UpdateProperty(ref _TradeNode, value);
    }

    /// <summary>
    /// Independent of ProductSubClass above: the two are separate fields and setting one does not
    /// touch the other.
    /// </summary>
    private string _PdSubClass;

    public string PdSubClass
    {
        get => _PdSubClass;
        set => UpdateProperty(ref _PdSubClass, value);
    }

    private string _Dept;

    public string Dept
    {
        get => _Dept;
        set => UpdateProperty(ref _Dept, value);
    }
}
