/*
 * Caches pledge detail query results per account type and account pair, one instance per pair,
 * created on demand by GetMng under a static lock and kept in a static dictionary. Refresh queries
 * CATSSecuImpawnAmtAdapter, replaces the observable collection's contents under QuerySyncObject,
 * then sets HasData and clears IsQuerying. CreateView wraps that same collection and lock in a
 * view for binding. RefreshCommand lets the UI start Refresh while no query is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Bond
{
    public class BondImpawneMngEx : BindableBase
    {
        private static object _Mutext = new object();
        /// <summary>
        /// Entries are added but never removed, so each manager lives for the rest of the process.
        /// </summary>
        private static Dictionary<string, BondImpawneMngEx> _MngDic = new Dictionary<string, BondImpawneMngEx>();

        public static BondImpawneMngEx GetMng(string acctType, string acct)
        {
            lock (_Mutext)
            {
                var dicKey = GetDicKey(acctType, acct);
                if (_MngDic.ContainsKey(dicKey))
                    return _MngDic[dicKey];

                var bondImpawneMngEx = new BondImpawneMngEx(acctType, acct);
                _MngDic[dicKey] = bondImpawneMngEx;

                return bondImpawneMngEx;
            }
        }

        private static string GetDicKey(string acctType, string acct)
        {
            // Plain concatenation: acctType "1" and acct "888" give the key "1888", and two null
            // parts give an empty key.
            return acctType + acct;
        }

        public string AcctType { get; set; } = string.Empty;
        public string Acct { get; set; } = string.Empty;
        private ObservableCollection<CATSBizManager_CSharp.SecuImpawnAmtQryItem> BondImpawnStockDetailQtys { get; set; } = new ObservableCollection<CATSBizManager_CSharp.SecuImpawnAmtQryItem>();
        private object QuerySyncObject { get; set; } = new object();

        private BondImpawneMngEx(string acctType = "", string acct = "")
        {
            AcctType = acctType;
            Acct = acct;
        }

        public SyncNeedListCollecitonView CreateView()
        {
            // The synchronization is registered only when this runs on the application's
            // dispatcher thread. It makes WPF take QuerySyncObject when reading the collection,
            // the same lock Refresh holds while rewriting it.
            if (Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
            {
                BindingOperations.EnableCollectionSynchronization(BondImpawnStockDetailQtys, QuerySyncObject);

            }
            return BondImpawnStockDetailView.CreateAccountPledgeDetailView(BondImpawnStockDetailQtys, QuerySyncObject);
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
                    OnPropertyChanged("IsQuerying");
                }
            }
        }
        /// <summary>
        /// async void: the caller gets control back at the first await. The summary account, or an
        /// empty type or account, returns early without touching IsQuerying or HasData.
        /// </summary>
        async public void Refresh()
        {
            if (Acct == CATSAssetAdapter._AccountSummaryString)
                return;
            if (string.IsNullOrEmpty(AcctType) || string.IsNullOrEmpty(Acct))
                return;
            IsQuerying = true;
            var accountPledgeDetailQtys = await CATSSecuImpawnAmtAdapter.Query(AcctType, Acct, string.Empty);

            lock (QuerySyncObject)
            {
                // Clear and AddRange run under the lock shared with the view, so bindings never
                // read a half-filled list.
                BondImpawnStockDetailQtys.Clear();
                BondImpawnStockDetailQtys.AddRange(accountPledgeDetailQtys);
            }

            HasData = true;
            // Clearing IsQuerying makes the RefreshCommand predicate true again, and the requery
            // posted below prompts WPF to re-evaluate it.
            IsQuerying = false;

            // 查询结束之后，刷新全局命令 
            await Application.Current.Dispatcher.BeginInvoke(() => { CommandManager.InvalidateRequerySuggested(); });
        }

        async public void Refresh(string symbol)
        {
            var accountPledgeDetailQtys = await CATSSecuImpawnAmtAdapter.Query(AcctType, Acct, symbol);
        }

        private RelayCommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(
                        (param) =>
                        {
                            // Refresh returns silently for the summary account, but the command
                            // shows a reminder box first.
                            if (Acct == CATSAssetAdapter._AccountSummaryString)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectSpecificAccountTheSummaryAccountDoesNotSupportThis"), ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }
                            Refresh();
                        },

                        (param) => { return !IsQuerying; });
                }
                return _RefreshCommand;
            }
        }
    }
}
