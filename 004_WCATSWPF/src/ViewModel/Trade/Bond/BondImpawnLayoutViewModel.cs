/*
 * Drives the bond pledge layout. Its two widgets place "BII" and "BIO" orders, and its order list
 * is filtered to those two trade sides. Pledge details come from a BondImpawneMngEx shared per
 * account and are exposed through a collection view; moving the current row in that view sends the
 * row's symbol to the center component. While tab index 1 is selected, a 10-second DispatcherTimer
 * keeps refreshing the manager, and leaving that tab stops it. An account change rebuilds the
 * manager and view, then re-applies the timer state for the current tab.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using System.Collections.ObjectModel;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using WCATSWPF.View;
using System.Windows.Threading;
using System.Windows.Input;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade.Bond
{
    public class BondImpawnLayoutViewModel:TradeStockLayoutComprehensiveViewModel
    {
        private BondImpawneMngEx _BondImpawnMng;
        public BondImpawneMngEx BondImpawnMng { get => _BondImpawnMng; set => this.UpdateProperty(ref _BondImpawnMng, value); }

        private SyncNeedListCollecitonView impawnDeatilView;
        public SyncNeedListCollecitonView ImpawnDeatilView
        {
            get => impawnDeatilView;
            set
            {
                if (impawnDeatilView != value)
                {
                    impawnDeatilView = value;
                    OnPropertyChanged("ImpawnDeatilView");
                }
            }
        }
        public BondImpawnLayoutViewModel() {
            _Layout_IsLeftSideVisible = false;
            Layout_LeftColumnWidth = new GridLength(0);
            // InitBondImpawnMng must run first because OnSelectedTabItemChanged dereferences
            // BondImpawnMng. With the index still at its default 0, that call only reaches
            // OperateRefreshTimer(false), which does nothing before a timer exists.
            InitBondImpawnMng();
            OnSelectedTabItemChanged();
        }

        private void InitBondImpawnMng()
        {
           
            // AccountComprehensiveInfo or its account may be null here. The null-conditional chain
            // then passes null parts, GetMng concatenates them into the key, and Refresh on such a
            // manager returns at once because of its empty-value checks.
            BondImpawnMng = BondImpawneMngEx.GetMng(AccountComprehensiveInfo?.CurrentAccount?.AcctType, AccountComprehensiveInfo?.CurrentAccount?.Account);
            ImpawnDeatilView = BondImpawnMng.CreateView();
            // WeakEventManager holds this layout only weakly, so the view's CurrentChanged
            // subscription does not keep the layout alive; each rebuild subscribes to the newly
            // created view.
            WeakEventManager<ListCollectionView, EventArgs>.AddHandler(ImpawnDeatilView, "CurrentChanged", OnImpawnDeatilViewCurrentChanged);
        }

        protected void OnImpawnDeatilViewCurrentChanged(object sender, EventArgs e)
        {
            var view = sender as ListCollectionView;
            if (view != null)
            {
                // Rows are SecuImpawnAmtQryItem; a null current item or any other type is ignored
                // and no symbol is sent.
                var qryItem = view.CurrentItem as CATSBizManager_CSharp.SecuImpawnAmtQryItem;
                if(qryItem!=null)
                {
                    NotifyCenterComponentSymolChanged(qryItem.symbol);
                }
            }
        }
        private int _SelectedTabItemIndex;
        public int SelectedTabItemIndex
        {
            get => _SelectedTabItemIndex;
            set
            {
                if (_SelectedTabItemIndex != value)
                {
                    _SelectedTabItemIndex = value;
                    OnPropertyChanged("SelectedTabItemIndex");
                }
            }
        }

        private object _TimerLock = new object();
        private DispatcherTimer _BondImpawnMngRefreshTimer;
        /// <summary>
        /// The timer is created and started only on the first enable, with a 10000 ms interval.
        /// Later calls just flip IsEnabled, and a disable before creation does nothing. The Tick
        /// lambda reads BondImpawnMng when it fires, so after an account switch it refreshes the
        /// new manager.
        /// </summary>
        private void OperateRefreshTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_BondImpawnMngRefreshTimer == null)
                {
                    if (bEnable)
                    {
                        _BondImpawnMngRefreshTimer = new DispatcherTimer();
                        _BondImpawnMngRefreshTimer.Interval = TimeSpan.FromMilliseconds(10000);
                        _BondImpawnMngRefreshTimer.Tick += ((object sender, EventArgs arg) =>
                        {
                            BondImpawnMng.Refresh();
                        });
                        _BondImpawnMngRefreshTimer.Start();
                    }
                }
                else
                {
                    _BondImpawnMngRefreshTimer.IsEnabled = bEnable;
                }
            }
        }

        private void OnSelectedTabItemChanged()
        {
            // On index 1 the list is filled once if the manager has no data yet, and then periodic
            // refresh starts; any other index stops the timer.
            if (SelectedTabItemIndex == 1)
            {
                if (!BondImpawnMng.HasData)
                {
                    BondImpawnMng.Refresh();
                }
                OperateRefreshTimer(true);
            }
            else
            {
                OperateRefreshTimer(false);
            }
        }

        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new StockAccountComprehensiveInfoViewModel();
        }

        protected override void InitWidgets()
        {
            if (Widgets == null)
            {
                var list = new ObservableCollection<TradeWidgetBaseViewModel>();
                // The two trade sides here are the same ones FilterEx keeps in the order list.
                list.Add(new ImpawnTradeWidgetViewModel("BII")
                {
                    IsAllowCodeInput = true
                });
                list.Add(new ImpawnTradeWidgetViewModel("BIO")
                {
                    IsAllowCodeInput = true
                });
                Widgets = list;
            }
        }

        /// <summary>
        /// Overridden with an empty body, so no portfolio quote list setup runs for this layout.
        /// </summary>
        protected override void InitPortfolioHQList()
        {
            
        }

        protected override void OnFiristLoad()
        {
            base.OnFiristLoad();
            // Subscribed after base.OnFiristLoad; AccountComprehensiveInfo is dereferenced here
            // without a null check.
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            InitBondImpawnMng();
            OnSelectedTabItemChanged();
        }

        private bool FilterEx(OrderUpdateViewModel order)
        {
            return (order.TradeSide == "BII" || order.TradeSide == "BIO");
        }

        public override OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            return new OnlineSpecificAccountTradeOrderListViewModel(FilterEx);
        }

        private RelayCommand _SelectChangeCommand;
        public ICommand SelectChangeCommand
        {
            get
            {
                // The command parameter is ignored. The command reads SelectedTabItemIndex, so the
                // binding must have updated the index before the command executes.
                if (_SelectChangeCommand == null)
                {
                    _SelectChangeCommand = new RelayCommand((param) =>
                    {
                        OnSelectedTabItemChanged();
                    });
                }
                return _SelectChangeCommand;
            }
        }
    }
}
