/*
 * Keeps one history flow manager per account in a lock-guarded static dictionary, so several
 * accounts can be queried at once. GetMng also stamps the date range and symbol onto the manager
 * it returns. Search passes those criteria to the history adapter, then replaces the bound list's
 * contents under QuerySyncObject. CreateView wraps that list for binding, IsQuerying is true while
 * a search runs, and after each search CommandManager re-evaluates command availability.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 融资融券历史合约流水管理器
    /// 方便多个账户同时查询
    /// </summary>
    public class CreditHisCompactFlowMng : BindableBase
    {
        private static object _Mutext = new object();
        private static Dictionary<string, CreditHisCompactFlowMng> _MngDic = new Dictionary<string, CreditHisCompactFlowMng>();

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// The key ignores dates and symbol, so one manager serves every history query for an
        /// account.
        /// </summary>
        public static CreditHisCompactFlowMng GetMng(string acctType, string acct, DateTime startDate, DateTime endDate, string symbol)
        {
            lock (_Mutext)
            {
                var key = GetDicKey(acctType, acct);
                if (_MngDic.ContainsKey(key))
                {
                    // The criteria on a cached manager are overwritten in place. Every holder of
                    // that manager sees the newest range and symbol, and the next Search from any
                    // of them uses them.
                    _MngDic[key].StartDate = startDate;
                    _MngDic[key].EndDate = endDate;
                    _MngDic[key].Symbol = symbol;
                    return _MngDic[key];
                }
                else
                {
                    var val = new CreditHisCompactFlowMng(acctType, acct) { StartDate = startDate, EndDate = endDate, Symbol = symbol };
                    _MngDic[key] = val;
                    return val;
                }
            }
        }
        private static string GetDicKey(string acctType, string acct)
        {
            return acctType + acct;
        }

        /// <summary>
        /// 账户类型
        /// </summary>
        public string AcctType { get; set; } = string.Empty;
        /// <summary>
        /// 账户
        /// </summary>
        public string Acct { get; set; } = string.Empty;
        public string Symbol { get; set; } = string.Empty;

        List<CompactHisFlowViewModel> _compacts = new List<CompactHisFlowViewModel>();
        private ObservableCollectionPlus<CompactHisFlowViewModel> HisFlowCompacts { get; set; } = new ObservableCollectionPlus<CompactHisFlowViewModel>();
        private object QuerySyncObject { get; set; } = new object();

        #region 构造
        private CreditHisCompactFlowMng(string acctType = "", string acct = "")
        {
            this.AcctType = acctType;
            this.Acct = acct;
        }

        #endregion


        public SyncNeedListCollecitonView CreateView()
        {
            // Collection synchronization is set up only from the UI dispatcher; views then lock
            // QuerySyncObject when reading the list.
            if (Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
            {
                BindingOperations.EnableCollectionSynchronization(this.HisFlowCompacts, this.QuerySyncObject);
            }
            return SyncNeedListCollecitonView.SafeCreateView(this.HisFlowCompacts, this.QuerySyncObject);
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
        public async void Search()
        {
            IsQuerying = true;
            // The criteria are read when the call starts, so changing them through GetMng while
            // this query runs does not affect its result.
            var result = await WCATSWPF.CATSAdapter.CATSCreditHisCompactFlowAdapter.Query(AcctType, Acct, StartDate, EndDate, Symbol);
            lock (QuerySyncObject)
            {
                // _compacts and HisFlowCompacts are refilled together inside the lock, so both
                // hold the same rows afterwards.
                _compacts.Clear();
                if (result != null)
                {
                    _compacts.AddRange(result);
                }
                this.HisFlowCompacts.Clear();
                // A null or empty result leaves the bound list empty.
                if (result != null && result.Count > 0)
                {
                    this.HisFlowCompacts.InsertRange(result);
                }
            }
            this.IsQuerying = false;
            // A command requery is forced on the UI dispatcher, so every command's CanExecute is
            // re-evaluated now that IsQuerying is false.
            await Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }
    }
}
