/*
 * Keeps one shared margin-target list per account type and account, which GetMng hands out from a
 * static dictionary under a static lock. Refresh asks CATSCreditMarginTargetAdapter for every
 * target of the account and keeps the full result in _qtys. While holding QuerySyncObject, it
 * fills MarginTargets with all entries or with only those whose m_sSymbol equals Symbol.
 * CreateView exposes MarginTargets for binding with that same lock object. ReadDataFromCache
 * refilters from _qtys without running a new query.
 */
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Mine;

/// <summary>
/// 账户标的证券实时信息
/// </summary>
public class AccountCreditMarginTargetMng : Common.BindableBase
{
    private static object _Mutext = new();
    private static Dictionary<string, AccountCreditMarginTargetMng> _MngDic = new();

    /// <summary>
    /// A second call for the same account returns the existing instance and replaces its Symbol.
    /// The most recent symbol therefore decides the filter that the next Refresh or
    /// ReadDataFromCache applies, for every holder of that instance.
    /// </summary>
    public static AccountCreditMarginTargetMng GetMng(string acctType, string acct,string symbol)
    {
        lock (_Mutext)
        {
            string dicKey = GetDicKey(acctType, acct);
            if (_MngDic.ContainsKey(dicKey))
            {
                _MngDic[dicKey].Symbol = symbol;
                return _MngDic[dicKey];
            }

            var mng = new AccountCreditMarginTargetMng(acctType, acct);
            mng.Symbol = symbol;
            _MngDic[dicKey] = mng;
            return mng;
        }
    }

    /// <summary>
    /// The key is the two strings joined with nothing between them, so "A" and "001" give "A001".
    /// </summary>
    private static string GetDicKey(string acctType, string acct)
    {
        return acctType + acct;
    }

    public string AcctType { get; set; } = string.Empty;
    public string Acct { get; set; } = string.Empty;
    public string Symbol { get; set; } = string.Empty;
    private List<ViewModel.Trade.MarginTargetViewModel> _qtys = new();

    /// <summary>
    /// 证券账户标的证券列表
    /// </summary>
    private ObservableCollection<ViewModel.Trade.MarginTargetViewModel> MarginTargets { get; set; } = new();
    private object QuerySyncObject { get; set; } = new object();

    private AccountCreditMarginTargetMng(string acctType = "", string acct = "")
    {
        AcctType = acctType;
        Acct = acct;
    }

    /// <summary>
    /// Collection synchronization with QuerySyncObject is registered only when the calling thread's
    /// dispatcher is the application's dispatcher.
    /// </summary>
    public SyncNeedListCollecitonView CreateView()
    {
        if (System.Windows.Threading.Dispatcher.CurrentDispatcher == System.Windows.Application.Current.Dispatcher)
        {
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(MarginTargets, QuerySyncObject);
        }
        return SyncNeedListCollecitonView.SafeCreateView(MarginTargets, QuerySyncObject);
    }

    public bool HasData { get; private set; }

    private bool _IsQuerying;

    public bool IsQuerying
    {
        get => _IsQuerying;
        set
        {
            if (_IsQuerying != value)
            {
                _IsQuerying = value;
                OnPropertyChanged(nameof(IsQuerying));
            }
        }
    }

    /// <summary>
    /// 更新标的信息
    /// </summary>
    public async void Refresh()
    {
        // IsQuerying stays true until finally runs. That keeps RefreshCommand's can-execute false
        // and stops overlapping refreshes started through the command.
        IsQuerying = true;
        try
        {
        // An empty symbol asks for every target. Any exception from the query is swallowed by the
        // empty catch, which leaves HasData and both lists unchanged.
        var ret = await CATSAdapter.CATSCreditMarginTargetAdapter.Query(AcctType, Acct, string.Empty);
        lock (QuerySyncObject)
        {
            _qtys.Clear();
            _qtys.AddRange(ret);
            MarginTargets.Clear();
            MarginTargets.AddRange(string.IsNullOrWhiteSpace(Symbol) ? ret : ret.FindAll(a => a.m_sSymbol == Symbol));
        }

        HasData = true;
        }
        catch (Exception)
        {
        }
        finally
        {
            IsQuerying = false;
        }
        // Posted to the application dispatcher so WPF re-queries can-execute after IsQuerying
        // turns false. A bound refresh control can then become enabled again without waiting for
        // other input.
        await App.Current.Dispatcher.BeginInvoke(() => System.Windows.Input.CommandManager.InvalidateRequerySuggested());
    }

    public async void Refresh(string symbol)
    {
        await CATSAdapter.CATSCreditMarginTargetAdapter.Query(AcctType, Acct, symbol);
    }

    private Common.RelayCommand? _RefreshCommand;

    public System.Windows.Input.ICommand RefreshCommand
    {
        get
        {
            if (_RefreshCommand == null)
            {
                _RefreshCommand = new Common.RelayCommand(param =>
                {
                    Refresh();
                }, param =>
                {
                    return !IsQuerying;
                });
            }
            return _RefreshCommand;
        }
    }

    public void ReadDataFromCache()
    {
        MarginTargets.Clear();
        // Uses the same exact m_sSymbol filter as Refresh, and a blank or whitespace Symbol keeps
        // every cached entry.
        MarginTargets.AddRange(string.IsNullOrWhiteSpace(Symbol) ? _qtys : _qtys.FindAll(a => a.m_sSymbol == Symbol));
    }
}
