/*
 * Shows the deal records of one split instruction in a dialog. The constructor wraps a private
 * collection in a synchronized view for binding and stores the chosen instruction as the query.
 * The caller then awaits OTCGetSplitDealList, which fetches on the thread pool and builds one row
 * view model per record. It then swaps the rows into the collection on the UI thread, under a lock
 * that every instance of the class shares. IsQuerying stays raised from the start of the fetch
 * until the last queued UI step.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using WCATSWPF;
using System.Threading.Tasks;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 拆单成交流水查询VM
    /// </summary>
    class OTCSplitDealListViewModel : CloseableViewModel
    {
        #region 列表资源

        /// <summary>
        /// 显示列表
        /// </summary>
        public SyncNeedListCollecitonView SplitDealListView { get; set; }

        // 同步对象
        private static readonly object _SyncSplitDealListLock = new object();

        // 数据源
        private ObservableCollectionPlus<OTCGetSplitDealListItemViewModel> _SplitDealListSource = new ObservableCollectionPlus<OTCGetSplitDealListItemViewModel>();

        // 选择类
        public ItemsSelectionManager SelectionManager { get; set; }

        #endregion

        #region 搜索条件
        /// <summary>
        /// 请求数据
        /// </summary>
        private OTCGetSplitInstrListItemViewModel _Req;

        /// <summary>
        /// 请求数据
        /// </summary>
        public OTCGetSplitInstrListItemViewModel Req
        {
            get
            {
                return _Req;
            }

            set
            {
                if (_Req != value)
                {
                    _Req = value;
                    this.OnPropertyChanged("Req");
                }
            }
        }

        /// <summary>
        /// 是否正在查询
        /// </summary>
        private bool _IsQuerying = false;

        /// <summary>
        /// 是否正在查询
        /// </summary>
        public bool IsQuerying
        {
            set
            {
                UpdateProperty(ref _IsQuerying, value, nameof(IsQuerying));
            }

            get
            {
                return _IsQuerying;
            }
        }

        #endregion

        #region 构造&模板重写


        /// <summary>
        /// Req must be set before OTCGetSplitDealList runs, because that method reads Req.SplitId
        /// with no null check; a null selectItem leaves Req null.
        /// </summary>
        public OTCSplitDealListViewModel(OTCGetSplitInstrListItemViewModel selectItem)
        {
            // 设置列表实例
            SplitDealListView = SyncNeedListCollecitonView.SafeCreateView(this._SplitDealListSource, _SyncSplitDealListLock);

            if (selectItem != null)
            {
                this.Req = selectItem;
            }
        }
        #endregion

        #region 辅助接口

        /// <summary>
        /// Awaiting this method returns only after the rows are in the list: the continuation
        /// updates the collection through a synchronous Dispatcher.Invoke, and the await covers
        /// that continuation. OTCSplitInstructViewModel relies on this to open the dialog already
        /// filled.
        /// </summary>
        public async Task OTCGetSplitDealList()
        {
            // An id that IsDoubleNotNaN rejects ends the call before IsQuerying is set or any
            // request is sent.
            string sSplitId = this.Req.SplitId.ToString();

            // 验证有效性
            if (!sSplitId.IsDoubleNotNaN())
            {
                return;
            }

            IsQuerying = true;
            CRetVal<List<OTCGetSplitDealListItem>> ret = new CRetVal<List<OTCGetSplitDealListItem>>();
            // Rows are collected into this local list on the background thread, so the bound
            // collection itself is changed only in the UI-thread continuation.
            List<OTCGetSplitDealListItemViewModel> SplitDealList = new List<OTCGetSplitDealListItemViewModel>();
            await Task.Run(async () => 
            {
                ret = await CATSAwaitAdapter.OTCGetSplitDealList(Req.AcctType, Req.Acct, sSplitId);
                // A non-zero code leaves the local list empty, and null entries in a successful
                // result are skipped.
                if(ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var t in ret.retVal)
                        {
                            if (t != null)
                            {
                                OTCGetSplitDealListItemViewModel oItem = new OTCGetSplitDealListItemViewModel();
                                OTCServiceUtils.CopyOTCGetSplitDealList(oItem, t);
                                SplitDealList.Add(oItem);
                            }
                        }
                    }
                }
            }).ContinueWith(x =>
            {
                // ContinueWith runs whether or not the fetch threw, so x.IsFaulted is checked
                // before ret is trusted; Invoke holds the continuation until the UI update has
                // finished.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if(!x.IsFaulted && ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncSplitDealListLock)
                            {
                                // Clear and InsertRange happen inside one lock, so any reader
                                // holding the same lock sees either the old rows or the new ones.
                                _SplitDealListSource.Clear();
                                _SplitDealListSource.InsertRange(SplitDealList); 
                            }
                            return;
                        }
                    }
                    // A non-zero return code, a null result or a failed task empties the list rather
                    // than keeping earlier rows, then logs the code and message or the exception.
                    lock (_SyncSplitDealListLock)
                    {
                        _SplitDealListSource.Clear();
                    }
                    WHelper.AppendEventLog(LogLevel.Debug, x.IsFaulted
                        ? $"Biz OTCGetSplitDealList failed:{x.Exception?.GetBaseException().Message}"
                        : $"Biz OTCGetSplitDealList failed:{ret.nRetCode}_{ret.sErrorMsg}");
                });
            });

            // This is queued after the list update. It clears the busy flag and makes WPF re-query
            // CanExecute, so controls bound to IsQuerying come back.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() => { IsQuerying = false; CommandManager.InvalidateRequerySuggested(); }));
        }

        #endregion
    }
}
