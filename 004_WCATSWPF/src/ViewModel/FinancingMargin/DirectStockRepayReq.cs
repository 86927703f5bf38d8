/*
 * Holds the bindable fields of one direct stock repayment request: account type, account, symbol,
 * quantity, contract id, cash group and lock flag. Each setter raises PropertyChanged only when
 * the value actually changes, so assigning the same value again is silent. SetAccount updates the
 * account and its type together and then raises AccountChanged once. Listeners therefore react to
 * a complete account pair rather than to each field separately.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel.FinancingMargin;
#nullable enable

public class DirectStockRepayReq : BindableBase
{
    private string _AcctType = string.Empty;
    public string AcctType
    {
        get { return _AcctType; }
        set
        {
            if (_AcctType != value)
            {
                _AcctType = value;
                OnPropertyChanged("AcctType");
            }
        }
    }

    private string _Acct = string.Empty;
    public string Acct
    {
        get { return _Acct; }
        set
        {
            if (_Acct != value)
            {
                _Acct = value;
                OnPropertyChanged("Acct");
            }
        }
    }


    private string _Symbol = string.Empty;
    public string Symbol
    {
        get { return _Symbol; }
        set
        {
            if (_Symbol != value)
            {
                _Symbol = value;
                OnPropertyChanged("Symbol");
            }
        }
    }

    /// <summary>
    /// A quantity of zero marks an unfilled request; the view models reject quantities of zero or
    /// less before submitting.
    /// </summary>
    private int _Qty = 0;
    public int Qty
    {
        get { return _Qty; }
        set
        {
            if (_Qty != value)
            {
                _Qty = value;
                OnPropertyChanged("Qty");
            }
        }
    }

    private string _CompactId = string.Empty;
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

    private string _CashgroupProp = String.Empty;

    public string CashgroupProp//1 一般证券 2特殊证券
    {
        get { return _CashgroupProp; }
        set
        {
            if (_CashgroupProp != value)
            {
                _CashgroupProp = value;
                OnPropertyChanged("CashgroupProp");
            }
        }
    }

    /// <summary>
    /// Null means the lock choice is unset; the single-request view model creates its request with
    /// true.
    /// </summary>
    private bool? _NeedLock = null;

    public bool? NeedLock
    {
        get
        {
            return _NeedLock;
        }
        set
        {
            if (_NeedLock != value)
            {
                _NeedLock = value;
                OnPropertyChanged("NeedLock");
            }
        }
    }

    public event EventHandler? AccountChanged;

    /// <summary>
    /// Both property setters raise their own PropertyChanged before AccountChanged fires, so
    /// AccountChanged handlers already see the new pair.
    /// </summary>
    public void SetAccount(string account, string acctType)
    {
        // A change in either value counts; for example, the same account with a different type
        // still raises AccountChanged.
        if (Acct != account || AcctType != acctType)
        {
            Acct = account;
            AcctType = acctType;
            AccountChanged?.Invoke(this, new EventArgs());
        }
    }
}
