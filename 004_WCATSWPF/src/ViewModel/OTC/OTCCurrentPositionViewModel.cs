/*
 * Shows the current swap positions of the chosen account through CurrentSwapPositionView, loading
 * them when the account changes, when the view becomes selected and when RefreshCommand runs.
 * LoadCurrentSwapPosition runs the query on a background task and converts each non-null item
 * there. It then swaps the results into the source collection on the UI dispatcher while holding a
 * lock shared by all instances. The _LoadVersion counter keeps an older, slower load from
 * overwriting a newer one, and a failed query empties the list and reports the error code and
 * message.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCCurrentPositionViewModel : OTCServiceBaseViewModel
    {
        #region Field
        public SyncNeedListCollecitonView CurrentSwapPositionView { get; set; }
        /// <summary>
        /// Static lock handed to SafeCreateView together with the source; every Clear and AddRange
        /// below holds it.
        /// </summary>
        private static readonly object _SyncCurrentSwapPositionLock = new object();
        ObservableCollection<OTCGetSwapPositionItemViewModel> _CurrentSwapPositionSource = new ObservableCollection<OTCGetSwapPositionItemViewModel>();
        private ICommand _RefreshCommand;
        /// <summary>
        /// Raised by each load and compared in the continuation, so results of a load superseded by
        /// a later one are discarded.
        /// </summary>
        private int _LoadVersion;
        #endregion

        #region Ctor
        public OTCCurrentPositionViewModel()
            : base()
        {
            CurrentSwapPositionView = SyncNeedListCollecitonView.SafeCreateView(_CurrentSwapPositionSource, _SyncCurrentSwapPositionLock);
        }
        #endregion
        #region Logic Event
        protected override void OnCurrentAccountChanged()
        {
            if (CurrentAccount != null)
            {
                LoadCurrentSwapPosition();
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
                    // Refresh cannot run while a query is marked in progress, and it does nothing
                    // without a chosen account.
                    _RefreshCommand = new RelayCommand(
                        o =>
                        {
                            if (CurrentAccount != null)
                            {
                                LoadCurrentSwapPosition();
                            }
                        },
                        o => !IsQuerying
                    );
                }
                return _RefreshCommand;
            }
        }
        private bool _IsQuerying;
        public bool IsQuerying
        {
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
                    // Becoming selected reloads positions for the current account; deselecting or
                    // repeating the same value does not.
                    if (_IsSelected)
                    {
                        OnCurrentAccountChanged();
                    }
                }
            }
        }

        #endregion

        #region Private Methods
        private async void LoadCurrentSwapPosition()
        {
            // The version is taken before IsQuerying is set, so even a load whose results are
            // later discarded has claimed its number. For example, if loads 3 and 4 overlap, only
            // load 4 may update the list.
            int version = System.Threading.Interlocked.Increment(ref _LoadVersion);
            IsQuerying = true;
            CRetVal<List<OTCGetSwapPositionItem>> ret = new CRetVal<List<OTCGetSwapPositionItem>>();
            List<OTCGetSwapPositionItemViewModel> CurrentSwapPosition = new List<OTCGetSwapPositionItemViewModel>();
            await Task.Run(async () =>
            {
                ret = await CATSAdapter.CATSAwaitAdapter.OTCGetSwapPosition(CurrentAccount.AcctType, CurrentAccount.Account);
                IsQuerying = false;
                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (OTCGetSwapPositionItem item in ret.retVal)
                        {
                            // Null items are skipped, and the view models are built off the UI
                            // thread.
                            if (item != null)
                            {
                                OTCGetSwapPositionItemViewModel vmModel = new OTCGetSwapPositionItemViewModel();
                                OTCServiceUtils.CopyOTCGetSwapPosition(vmModel, item);
                                CurrentSwapPosition.Add(vmModel);
                            }
                        }
                    }
                }
            }).ContinueWith(x =>
            {
                // The continuation runs whether the task completed or faulted, and
                // Dispatcher.Invoke applies the update on the UI thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (version != System.Threading.Volatile.Read(ref _LoadVersion))
                    {
                        return;
                    }
                    IsQuerying = false;
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            // Clear and AddRange run under one lock, so code that takes the same
                            // lock never sees a half-replaced list.
                            lock (_SyncCurrentSwapPositionLock)
                            {
                                _CurrentSwapPositionSource.Clear();
                                _CurrentSwapPositionSource.AddRange(CurrentSwapPosition);
                            }
                            return;
                        }
                    }

                    // A non-zero code or missing list empties the positions before the error is
                    // shown and logged, so no earlier result stays visible.
                    lock (_SyncCurrentSwapPositionLock)
                    {
                        _CurrentSwapPositionSource.Clear();
                    }
                    WPFMessageBox.Show($"当前合约持仓查询失败:{ret.nRetCode}_{ret.sErrorMsg}", Properties.Resources.Res_Remind);
                    WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCCurrentPositionViewModel OTCGetSwapPosition failed:{ret.nRetCode}_{ret.sErrorMsg}");
                }));
            });
        }
        #endregion

    }
}
