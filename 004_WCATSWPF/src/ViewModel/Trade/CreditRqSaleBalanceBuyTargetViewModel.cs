/*
 * Loads the assure targets of the current account into an observable list, refreshes them when the
 * account changes, and writes the symbol of the chosen target into the order. getInstance keeps
 * one shared instance; the constructor subscribes to AccountChanged, builds a locked collection
 * view over the list and starts the first query. Each query runs asynchronously, and its reply is
 * applied on the UI dispatcher only if no newer query has started since, so a slow reply cannot
 * overwrite a fresher list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using Microsoft.Win32;

namespace WCATSWPF.ViewModel.Trade
{
    class CreditRqSaleBalanceBuyTargetViewModel : BaseViewModel
    {
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo = null;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return this._AccountComprehensiveInfo; }
            set { if (this._AccountComprehensiveInfo != value) { this._AccountComprehensiveInfo = value; this.OnPropertyChanged("AccountComprehensiveInfo"); } }
        }

        private ObservableCollection<CreditRqSaleBalanceBuyTargetItemViewModel> _TargetQueryResponseData = new ObservableCollection<CreditRqSaleBalanceBuyTargetItemViewModel>();
        public ObservableCollection<CreditRqSaleBalanceBuyTargetItemViewModel> TargetQueryResponseData
        {
            get { return this._TargetQueryResponseData; }
            set { if (this._TargetQueryResponseData != value) { this._TargetQueryResponseData = value; this.OnPropertyChanged("TargetQueryResponseData"); } }
        }

        /// <summary>
        /// Lock object handed to the collection view so the view and the list share one
        /// synchronisation object.
        /// </summary>
        public Object ViewLock { get; private set; } = new object();

        /// <summary>
        /// Counts the queries issued; a reply is applied only if its captured number still equals
        /// this value.
        /// </summary>
        private int _TargetQuerySeq = 0;

        private SyncNeedListCollecitonView _TargetListView;
        public SyncNeedListCollecitonView TargetListView
        {
            get { return this._TargetListView; }
            set { if (this._TargetListView != value) { this._TargetListView = value; this.OnPropertyChanged("TargetListView"); } }
        }

        private CreditRqSaleBalanceBuyTargetItemViewModel _SelectedTarget;
        public CreditRqSaleBalanceBuyTargetItemViewModel SelectedTarget
        {
            get
            {
                return _SelectedTarget;
            }
            set
            {
                if (this._SelectedTarget != value)
                {
                    this._SelectedTarget = value;
                    // Clearing the selection sets the order symbol to null, since the
                    // null-conditional yields null when no target is selected.
                    this.order.Symbol= _SelectedTarget?.Symbol;
                    this.OnPropertyChanged("SelectedTarget");
                }
            }
        }

        private OrderViewModel order;
        public static CreditRqSaleBalanceBuyTargetViewModel instance;
        public static CreditRqSaleBalanceBuyTargetViewModel getInstance(AccountComprehensiveInfoViewModel accountComprehensiveInfo, OrderViewModel order)
        {
            // The first call creates the instance; every later call returns it and ignores the
            // account info and order it is given.
            if (instance == null)
            {
                instance = new CreditRqSaleBalanceBuyTargetViewModel(accountComprehensiveInfo, order);
            }

            return instance;
        }

        public CreditRqSaleBalanceBuyTargetViewModel(AccountComprehensiveInfoViewModel accountComprehensiveInfo, OrderViewModel order)
        {
            this.AccountComprehensiveInfo = accountComprehensiveInfo;
            this.order = order;
            // Init list collections
            this.TargetListView = SyncNeedListCollecitonView.SafeCreateView(_TargetQueryResponseData, ViewLock);

            // Register events
            this._AccountComprehensiveInfo.AccountChanged += _AccountComprehensiveInfo_AccountChanged;
            this._AccountComprehensiveInfo.PropertyChanged += _AccountComprehensiveInfo_PropertyChanged;

            // Runs the first query at once so the list is filled without waiting for an account
            // change.
            updateTargetList();
        }

        private void _AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            updateTargetList();
        }

        private void _AccountComprehensiveInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        public void updateTargetList()
        {
            // With no current account nothing happens, and the list keeps whatever rows it had.
            if (this.AccountComprehensiveInfo.CurrentAccount != null)
            {

                // The list is emptied before the reply arrives, so it stays empty while the query
                // is in flight.
                this._TargetQueryResponseData.Clear();
                var account = this.AccountComprehensiveInfo.CurrentAccount;
                var seq = ++this._TargetQuerySeq;
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryAssureTarget(account.AcctType, account.Account, "",
                    new T_CatsBizNotify<List<AssureTarget>>(ret => { Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        // Example: the account changes twice quickly, so seq 1 and seq 2 are
                        // issued; when reply 1 arrives the field is already 2, so it is dropped
                        // and only reply 2 fills the list.
                        if (seq != this._TargetQuerySeq)
                            return;
                        // When nRetCode is 0, an empty or null result just leaves the list empty. Any
                        // other value is logged and shown to the user.
                        if (ret.nRetCode == 0)
                        {
                            if (ret.retVal != null && ret.retVal.Count > 0)
                            {
                                
                                foreach (var target in ret.retVal)
                                {
                                    var targetVM = new CreditRqSaleBalanceBuyTargetItemViewModel(target);
                                    // Only targets whose SloSellbuyStatus is "1" are added; all
                                    // others are skipped.
                                    if (targetVM.SloSellbuyStatus == "1")
                                        _TargetQueryResponseData.Add(targetVM);
                                }
                            }
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"QueryAssureTarget ret error code [{ret.nRetCode}] : {ret.sErrorMsg}");
                            MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", true);
                        }
                        }));
                    }), 0);
            }
        }
    }
}
