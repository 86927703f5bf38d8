/*
 * Keeps one lending-entrust manager per account type and account, loading entrust records through
 * CATSAwaitAdapter and exposing them filtered by the current Symbol. GetMng creates or reuses a
 * manager from a static dictionary and overwrites its Symbol; CreateView wraps the filtered
 * collection for the UI. Refresh queries, converts each RefBusiLendEntrust into a
 * LendingEntrustDefViewModel kept in _qtys, then rebuilds LendEntrusts under QuerySyncObject.
 * ReadDataFromCache reapplies the Symbol filter to _qtys without querying, and IsQuerying gates
 * RefreshCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using CATSBizManager_CSharp;

using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade.LendEntrust;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountStockLendEntrustMng : BindableBase
    {
        public string AcctType { get; set; } = string.Empty;

        public string Acct { get; set; } = string.Empty;

        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// Unfiltered results of the last completed query; both Refresh and ReadDataFromCache
        /// filter from this list into LendEntrusts.
        /// </summary>
        private List<LendingEntrustDefViewModel> _qtys = [];
        /// <summary>
        /// Filtered collection that views from CreateView read; it is rebuilt by clearing and
        /// re-adding, never edited item by item.
        /// </summary>
        private ObservableCollection<LendingEntrustDefViewModel> LendEntrusts { get; set; } = [];

        /// <summary>
        /// Lock shared with the collection views so UI enumeration and the refill in Refresh do not
        /// overlap.
        /// </summary>
        private object QuerySyncObject { get; set; } = new object();

        /// <summary>
        /// Serialises access to the static _MngDic for every GetMng call.
        /// </summary>
        private static object _Mutext = new object();

        /// <summary>
        /// Holds one manager per key for the process lifetime; nothing in this class removes an
        /// entry.
        /// </summary>
        private static Dictionary<string, AccountStockLendEntrustMng> _MngDic = [];

        public static AccountStockLendEntrustMng GetMng(string acctType, string acct, string symbol)
        {
            var dicKey = GetDicKey(acctType, acct);
            lock (_Mutext)
            {
                // The Symbol argument is applied on both paths, so the last caller's symbol wins
                // for every holder of the shared instance until Refresh or ReadDataFromCache
                // re-filters.
                if (!_MngDic.ContainsKey(dicKey))
                {
                    var mng = new AccountStockLendEntrustMng(acctType, acct);
                    mng.Symbol = symbol;
                    _MngDic[dicKey] = mng;
                    return mng;
                }

                _MngDic[dicKey].Symbol = symbol;
                return _MngDic[dicKey];
            }
        }

        private static string GetDicKey(string acctType, string acct)
        {
            // Keys are plain concatenation with no separator, so ("1","23") and ("12","3") both
            // give "123" and map to the same manager.
            return acctType + acct;
        }

        private AccountStockLendEntrustMng(string acctType = "", string acct = "")
        {
            AcctType = acctType;
            Acct = acct;
        }

        public SyncNeedListCollecitonView CreateView()
        {
            // Synchronization is registered only when called on the application's UI thread;
            // either way the same QuerySyncObject is handed to SafeCreateView.
            if (Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
            {
                BindingOperations.EnableCollectionSynchronization(LendEntrusts, QuerySyncObject);
            }
            return SyncNeedListCollecitonView.SafeCreateView(LendEntrusts, QuerySyncObject);
        }

        public bool HasData { get; private set; }


        private bool _IsQuerying;
        public bool IsQuerying
        {
            get { return _IsQuerying; }
            set
            {
                if (_IsQuerying != value)
                {
                    _IsQuerying = value;
                    OnPropertyChanged("IsQuerying");
                }
            }
        }

        /// <summary>
        /// async void: callers cannot await completion, and an exception from the query is not
        /// returned to the caller. If the query throws, IsQuerying is reset so RefreshCommand is
        /// enabled again.
        /// </summary>
        public async void Refresh()
        {
            // Setting this first makes RefreshCommand's CanExecute false, so once WPF requeries,
            // further clicks cannot start overlapping queries.
            IsQuerying = true;
            CRetVal<List<RefBusiLendEntrust>> qrlendEntrusts;
            try
            {
                // Only AcctType and Acct vary between managers; every other argument is fixed for
                // every query made here.
                qrlendEntrusts = await WCATSWPF.CATSAdapter.CATSAwaitAdapter.RefBusiLendEntrustQuery(AcctType, Acct, "0", "0", "", "", "", 0, "", "");
            }
            catch (Exception)
            {
                IsQuerying = false;
                // The requery is sent to the UI dispatcher so it runs on that thread whichever
                // thread this continuation resumes on.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
                return;
            }
            // Clearing and refilling inside the lock keeps a synchronized view from enumerating a
            // half-built list; a failed query returned earlier and leaves previous data in place.
            lock (QuerySyncObject)
            {
                _qtys.Clear();
                // A null result or an empty retVal leaves both lists empty, yet HasData still
                // becomes true below.
                if (qrlendEntrusts is not null && qrlendEntrusts.retVal.Count > 0)
                {
                    foreach (RefBusiLendEntrust item in qrlendEntrusts.retVal)
                    {
                        LendingEntrustDefViewModel vm = new LendingEntrustDefViewModel();
                        LendingEntrustUtils.CopyLendingEntrustData(vm, item);
                        _qtys.Add(vm);
                    }
                }

                LendEntrusts.Clear();
                // A blank or whitespace Symbol shows every entry; otherwise only entries whose
                // Symbol equals it under == are kept.
                LendEntrusts.AddRange(string.IsNullOrWhiteSpace(Symbol)
                    ? _qtys
                    : _qtys.FindAll(a => a.Symbol == Symbol));
            }
            // HasData is set only after a query completes without throwing and is never reset to
            // false here.
            HasData = true;
            IsQuerying = false;

            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        public async void Refresh(string symbol)
        {
            _ = await WCATSWPF.CATSAdapter.CATSAwaitAdapter.RefBusiLendEntrustQuery(AcctType, Acct,  "0", "0", "", "", "", 0, "", "");
        }

        private RelayCommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // Created lazily once; CanExecute reads IsQuerying, which WPF re-evaluates
                    // only on requery, which is why Refresh calls InvalidateRequerySuggested on
                    // both exit paths.
                    _RefreshCommand = new RelayCommand(param =>
                    {
                        Refresh();
                    }, param => !IsQuerying);
                }
                return _RefreshCommand;
            }
        }

        public void ReadDataFromCache()
        {
            // Reuses the last query's results, for example after GetMng switched Symbol, without
            // contacting the adapter.
            LendEntrusts.Clear();
            LendEntrusts.AddRange(string.IsNullOrWhiteSpace(Symbol)
                ? _qtys
                : _qtys.FindAll(a => a.Symbol == Symbol));
        }
    }
}
