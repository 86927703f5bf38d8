/*
 * Shows the swap orders of the current account through SwapOrderInquiryView, reloading them when
 * the account changes, when the view is selected and when RefreshCommand runs. LoadSwapOrder
 * queries on a background task and builds item view models there. It then replaces the source
 * collection on the UI dispatcher under a static lock. A version counter lets only the newest of
 * overlapping loads touch the collection, and a failed query clears the list and shows an error.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCCurrentEntrustOrderViewModel : OTCServiceBaseViewModel
    {
        #region Field
        public SyncNeedListCollecitonView SwapOrderInquiryView { get; set; }
        /// <summary>
        /// Static, so all instances share this lock. It is passed to SafeCreateView and held around
        /// every change to the source below.
        /// </summary>
        private static readonly object _SyncSwapOrderInquiryLock = new object();
        ObservableCollectionPlus<OTCGetSwapOrderItemViewModel> _SwapOrderInquirySource = new ObservableCollectionPlus<OTCGetSwapOrderItemViewModel>();
        private ICommand _RefreshCommand;
        /// <summary>
        /// Incremented at the start of every load. A finished load whose number no longer matches
        /// has been overtaken and leaves the collection alone.
        /// </summary>
        private int _LoadVersion;
        #endregion

        #region Ctor
        public OTCCurrentEntrustOrderViewModel()
            : base()
        {
            SwapOrderInquiryView = SyncNeedListCollecitonView.SafeCreateView(_SwapOrderInquirySource, _SyncSwapOrderInquiryLock);
        }
        #endregion
        #region Logic Event
        protected override void OnCurrentAccountChanged()
        {
            if (CurrentAccount != null)
            {
                LoadSwapOrder();
            }
        }
        #endregion
        #region Public Properties
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // Refresh is disabled while IsQuerying is true and does nothing when no
                    // account is chosen.
                    _RefreshCommand = new RelayCommand(
                        o =>
                        {
                            if (CurrentAccount != null)
                            {
                                LoadSwapOrder();
                            }
                        },
                        o => !IsQuerying
                    );
                }
                return _RefreshCommand;
            }
        }
        private bool _IsQuerying;
        public bool IsQuerying { 
            get { return _IsQuerying; }
            set { this.UpdateProperty(ref _IsQuerying, value); }
        }

        private bool _IsSelected;
        /// <summary>
        /// 外部设置选中状态
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                    // Only a change to true reloads, so selecting the view again after leaving it
                    // shows fresh orders. Setting the same value does nothing.
                    if (_IsSelected)
                    {
                        OnCurrentAccountChanged();
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        private async void LoadSwapOrder()
        {
            IsQuerying = true;
            // Example: two quick refreshes get versions 1 and 2. If the first answers last, its
            // continuation sees 2 and returns without touching the list.
            int version = Interlocked.Increment(ref _LoadVersion);
            CRetVal<List<OTCGetSwapOrderItem>> ret = new CRetVal<List<OTCGetSwapOrderItem>>();
            List<OTCGetSwapOrderItemViewModel> SwapOrder = new List<OTCGetSwapOrderItemViewModel>();
            await Task.Run(async () =>
            {
                ret = await CATSAdapter.CATSAwaitAdapter.OTCGetSwapOrder(CurrentAccount.AcctType, CurrentAccount.Account, "");
                IsQuerying = false;
                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        // Null items are skipped. Conversion into view models happens on the
                        // background thread, so the UI thread only swaps the finished list in.
                        foreach (OTCGetSwapOrderItem item in ret.retVal)
                        {
                            if (item != null)
                            {
                                OTCGetSwapOrderItemViewModel vmModel = new OTCGetSwapOrderItemViewModel();
                                OTCServiceUtils.CopyOTCGetSwapOrder(vmModel, item);
                                SwapOrder.Add(vmModel);
                            }
                        }
                    }
                }
            }).ContinueWith(x =>
            {
                // The continuation runs whether the task completed or faulted, and
                // Dispatcher.Invoke moves the collection update onto the UI thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (version != Volatile.Read(ref _LoadVersion))
                    {
                        return;
                    }
                    IsQuerying = false;
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncSwapOrderInquiryLock)
                            {
                                _SwapOrderInquirySource.Clear();
                                _SwapOrderInquirySource.InsertRange(SwapOrder);
                            }

                            // Success returns here. Reaching the code below means a non-zero code
                            // or no result list.
                            return;
                        }
                    }


                    // On failure the old orders are cleared, so the grid does not keep showing an
                    // earlier result next to the error.
                    lock (_SyncSwapOrderInquiryLock)
                    {
                        _SwapOrderInquirySource.Clear();
                    }
                    WPFMessageBox.Show($"当日委托指令查询失败:{ret.nRetCode}_{ret.sErrorMsg}", Properties.Resources.Res_Remind);
                    WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCCurrentEntrustOrderViewModel OTCGetSwapOrder failed:{ret.nRetCode}_{ret.sErrorMsg}");
                }));
            });
        }

        #endregion
    }
}
