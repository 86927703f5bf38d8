/*
 * Drives the Gold ETF strategy instance's auto-arbitrage controls, its close and float behaviour
 * and two list filters. The constructor creates the auto-instance settings, subscribes the
 * instance to its own property-change, closing and float events, hides every layout region and
 * builds both order lists on the UI dispatcher. The start and pause commands each ask for
 * confirmation and then call CATSGoldETFAdapter asynchronously. Each result is posted back to the
 * dispatcher, which recomputes CanParamChange and reports a failure in a message box. IsOperating
 * and AutoInstStopped together decide which command is enabled. The remaining methods filter the
 * run-log view by level and the YLGESS position view by the selected tab.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public partial class GoldETFInstanceViewModel : StrategyInstanceViewModel, DordeRo.ICloseable, DordeRo.IFloatable
    {
        /// <summary>
        /// Besides wiring events, the constructor prepares the layout flags and order lists that
        /// OnLoad and Init rely on later.
        /// </summary>
        public GoldETFInstanceViewModel() : base(StrategyType.GoldETF)
        {
            this.AutoInst = new GoldETFAutoInstanceViewModel();
            // Status changes recompute NeedToShow and a replaced RunLogsView gets the level filter
            // applied again; both are handled in
            // GoldETFPremiumDiscountInstanceViewModel_PropertyChanged.
            this.PropertyChanged += GoldETFPremiumDiscountInstanceViewModel_PropertyChanged; // 监听自身变化

            // 添加关闭事件
            this.RequestClosing += GoldETFPremiumDiscountInstanceViewModel_RequestClosing;
            this.FloatRequest += GoldETFPremiumDiscountInstanceViewModel_FloatRequest;

            // 界面局部区域默认可见
            this._LayoutRegionVisibleCollection = new ObservableCollection<bool>();
            // LayoutRegionCount is 2, so two flags are added. LayoutInvisible then sets both to
            // false, and RecoverLayoutVisible (run from OnLoad) shows them again one per timer
            // tick.
            for (int i = 0; i < this.LayoutRegionCount; ++i)
            {
                this._LayoutRegionVisibleCollection.Add(true);
            }
            // 回补1次
            this.LayoutInvisible();
            // Invoke is synchronous, so both order lists exist before the constructor returns, and
            // they are created on the UI thread.
            Application.Current.Dispatcher.Invoke(
                new Action(
                () =>
                {
                    GWOrderCollection = new GWGoldETFOrderListViewModel(null)
                    {
                        CheckedOrderText = EnhanceOrderUpdateCollectionViewModel._OrderAllText
                    };
                    YLGESSOrderCollection = new YLGESSGoldETFOrderListViewModel(null)
                    {
                        CheckedOrderText = EnhanceOrderUpdateCollectionViewModel._OrderAllText
                    };
                })
            );
            // A single delegate instance is kept so that UpdateGWMarketData can unregister exactly
            // what FillGWTradeWidgetPriceValue registered on MDViewModel.
            _MarketDataUpdatedHandler = new EventHandler(MarketData_Updated);
        }

        private static readonly string _AutoArbHeaderName = "自动申赎-未启动";

        private bool _AutoInstStopped = true;
        /// <summary>
        /// Starts as true, meaning the auto-instance is not running. A real change recomputes
        /// CanParamChange because CanOperate depends on this flag.
        /// </summary>
        public bool AutoInstStopped
        {
            get
            {
                return _AutoInstStopped;
            }
            set
            {
                if (_AutoInstStopped != value)
                {
                    _AutoInstStopped = value;
                    OnPropertyChanged("AutoInstStopped");
                    // Example: with IsOperating false, a change from true to false makes
                    // CanOperate false, so CanParamChange becomes false.
                    this.CanParamChange = CanOperate();                 
                }
            }
        }

        private string _AutoArbRunningMsg = "未启动";
        public string AutoArbRunningMsg
        {
            get
            {
                return _AutoArbRunningMsg;
            }
            set
            {
                this.UpdateProperty(ref _AutoArbRunningMsg, value, "AutoArbRunningMsg");
            }
        }

        private string _AutoArbHeaderTitle = _AutoArbHeaderName;
        public string AutoArbHeaderTitle
        {
            get
            {
                return _AutoArbHeaderTitle;
            }
            set
            {
                this.UpdateProperty(ref _AutoArbHeaderTitle, value, "AutoArbHeaderTitle");
            }
        }

        private bool _CanParamChange = true;
        /// <summary>
        /// A plain flag with change notification. It is recomputed from CanOperate whenever
        /// AutoInstStopped changes, just before a start request, and when either adapter callback
        /// arrives.
        /// </summary>
        public bool CanParamChange
        {
            get
            {
                return _CanParamChange;
            }
            set
            {
                if (_CanParamChange != value)
                {
                    _CanParamChange = value;
                    OnPropertyChanged("CanParamChange");
                }
            }
        }

        private bool _IsJustShowImportantRunLog;
        /// <summary>
        /// Turning this on or off rebuilds the run-log view filter immediately through
        /// UpdateRunlogViewFilter.
        /// </summary>
        public bool IsJustShowImportantRunLog
        {
            get
            {
                return _IsJustShowImportantRunLog;
            }
            set
            {
                if (this._IsJustShowImportantRunLog != value)
                {
                    this._IsJustShowImportantRunLog = value;
                    OnPropertyChanged("IsJustShowImportantRunLog");
                    UpdateRunlogViewFilter();
                }
            }
        }

        ICommand _StartAutoArbitrageCommand;
        /// <summary>
        /// Built lazily once. It can run only when CanOperate and CheckValid both hold, so the
        /// auto-instance must be stopped, no operation may be in progress and the settings must be
        /// complete.
        /// </summary>
        public ICommand StartAutoArbitrageCommand
        {
            get
            {
                if (this._StartAutoArbitrageCommand == null)
                {
                    this._StartAutoArbitrageCommand = new RelayCommand((param) =>
                    {
                        if (AutoInst == null)
                        {
                            return;
                        }
                        MessageBoxResult result = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DoYouWantToActivateAutomaticRedemption"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, true);
                        if (result != MessageBoxResult.OK)
                        {
                            return;
                        }
                        // CanParamChange is refreshed before the asynchronous call, so bound
                        // parameter inputs reflect the current operating state while the request
                        // is in flight.
                        this.CanParamChange = CanOperate();
                        CATSAdapter.CATSGoldETFAdapter.StartAutoArbitrage(this,
                            (bool ret, string msg) =>
                            {
                                // The callback is posted to the dispatcher so the property change
                                // and the message box run on the UI thread, whatever thread the
                                // adapter invokes it from.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.CanParamChange = CanOperate();
                                    if (ret == false)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show("自动申赎启动失败：" + msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                    }
                                }));                             
                            });
                    }, (o) => { return this.CanOperate() && this.CheckValid(); });
                }
                return this._StartAutoArbitrageCommand;
            }
        }

        ICommand _PasueAutoArbitrageCommand;
         /// <summary>
         /// This command's can-execute rule needs AutoInstStopped to be false, while Start needs it
         /// to be true. The two commands are therefore never enabled together.
         /// </summary>
         public ICommand PasueAutoArbitrageCommand
        {
            get
            {
                if (this._PasueAutoArbitrageCommand == null)
                {
                    this._PasueAutoArbitrageCommand = new RelayCommand((param) =>
                    {
                        if (AutoInst == null)
                        {
                            return;
                        }
                        MessageBoxResult result = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DoYouWantToPauseAutomaticRedemption"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, true);
                        if (result != MessageBoxResult.OK)
                        {
                            return;
                        }
                        // Unlike Start, CanParamChange is not refreshed before this call; it is
                        // recomputed only inside the callback.
                        CATSAdapter.CATSGoldETFAdapter.StopAutoArbitrage(this,
                            (bool ret, string msg) =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.CanParamChange = CanOperate();
                                    if (ret == false)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show("自动申赎暂停失败：" + msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                    }
                                }));
                            });
                    },
                    (o) => {
                        return !this.IsOperating && !this.AutoInstStopped;
                    });
                }
                return this._PasueAutoArbitrageCommand;
            }
        }

        /// <summary>
        /// Returns true only when no operation is in progress and the auto-instance is stopped. It
        /// serves as Start's enable rule and as the source of CanParamChange.
        /// </summary>
        private bool CanOperate()
        {
            return !this.IsOperating && this.AutoInstStopped;
        }

        #region ClosableViewModel
        private ICommand _closeCommand;
        /// <summary>
        /// The command raises RequestClosing first, where the constructor's handler asks for
        /// confirmation and stops the instance. It then raises RequestClose, to which a floating
        /// window subscribes in order to close itself.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (this._closeCommand == null)
                {
                    this._closeCommand = new RelayCommand((param) =>
                    {
                        PrevRequestClose();
                        OnRequestClose();
                    });
                }
                return this._closeCommand;
            }
        }

        public event EventHandler RequestClose;

        public event EventHandler RequestClosing;

        public virtual void PrevRequestClose()
        {
            if (RequestClosing != null)
            {
                this.RequestClosing(this, EventArgs.Empty);
            }
        }

        public virtual void OnRequestClose()
        {
            // The delegate is copied to a local before the null check, so a subscriber removed
            // between the check and the call cannot cause a null invocation.
            EventHandler handler = this.RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion
      
        #region IUnfloutable
        private ICommand _FloatCommand;
        public ICommand FloatCommand
        {
            get
            {
                if (this._FloatCommand == null)
                {
                    // The command parameter is passed on as the float source. A parameter that is
                    // not a string becomes null through the as cast.
                    this._FloatCommand = new RelayCommand((o) =>
                    {
                        string source = o as string;
                        OnRequestFloat(source);
                    });
                }
                return this._FloatCommand;
            }
        }

        public virtual void OnRequestFloat(string source)
        {
            DordeRo.FloatEventHandler handler = this.FloatRequest;
            if (handler != null)
            {
                handler(this, new DordeRo.FloatEventArgs() { Source = source });
            }
        }

        /// <summary>
        /// The constructor subscribes GoldETFPremiumDiscountInstanceViewModel_FloatRequest here,
        /// and that handler opens the floating window.
        /// </summary>
        public event DordeRo.FloatEventHandler FloatRequest;

        private ICommand _UnfloatCommand;
        public ICommand UnfloatCommand
        {
            get
            {
                if (this._UnfloatCommand == null)
                {
                    this._UnfloatCommand = new RelayCommand((o) =>
                    {
                        OnRequestUnfloat();
                    });
                }
                return this._UnfloatCommand;
            }
        }

        public virtual void OnRequestUnfloat()
        {
            EventHandler handler = this.UnfloatRequest;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each floating window subscribes to this event and closes itself when it fires.
        /// </summary>
        public event EventHandler UnfloatRequest;
        #endregion

        /// <summary>
        /// 开启策略
        /// </summary>
        /// <param name="callback"></param>
        public override void DoStart(Action<bool, string> callback)
        {
            // Starting is fully delegated to the adapter, and the callback is passed through
            // unchanged.
            WCATSWPF.CATSAdapter.CATSGoldETFAdapter.DoStart(this, callback);
        }

        /// <summary>
        /// 停止策略
        /// </summary>
        /// <param name="callback"></param>
        protected override void DoStop(Action<bool, string> callback)
        {
            // The quote and bid/ask subscriptions made in UpdateGWMarketData are released before
            // the adapter is asked to stop the instance.
            CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(this.MDViewModel);
            CATSAdapter.CATSCommonMDAdapter.UnSubBidAsk(this.BBViewModel);
            WCATSWPF.CATSAdapter.CATSGoldETFAdapter.DoStop(this, callback);
        }

        /// <summary>
        /// Returns false when AutoInst is null. Otherwise both account selectors and their current
        /// accounts must be set, and all four limits must be strictly positive. For example,
        /// ArbitrageCnt = 0 keeps the Start command disabled.
        /// </summary>
        private bool CheckValid()
        {
            // 账户均需填写
            // 套利比例填写
            GoldETFAutoInstanceViewModel config = this.AutoInst;
            if (config == null)
            {
                return false;
            }
            bool ret = (config.GWAccount != null
                      && config.YLGESSAccount != null
                      && config.GWAccount.CurrentAccount != null
                      && config.YLGESSAccount.CurrentAccount != null
                      && config.MaxNetBuyGoldLimit > 0
                      && config.ArbitrageCnt > 0
                      && config.MaxAutoCancelCnt > 0
                      && config.AutoCancelSecond > 0
                      );
            return ret;
        }

        /// <summary>
        /// Holds the view's SyncObject and uses DeferRefresh, so the filter changes cause one
        /// refresh when the using block ends. With the flag on, live filtering on "Level"
        /// re-evaluates entries whose level changes later. With the flag off, live filtering and
        /// the watched properties are cleared and the filter is removed, so every entry shows.
        /// </summary>
        private void UpdateRunlogViewFilter()
        {
            if (RunLogsView == null)
            {
                return;
            }
            lock (RunLogsView.SyncObject)
            {
                using (RunLogsView.DeferRefresh())
                {
                    RunLogsView.IsLiveFiltering = IsJustShowImportantRunLog;
                    RunLogsView.LiveFilteringProperties.Clear();
                    if (IsJustShowImportantRunLog)
                    {
                        RunLogsView.LiveFilteringProperties.Add("Level");
                        RunLogsView.Filter = delegate (object item)
                        {
                            // An item that is not a StrategyRunLogViewModel is hidden while the
                            // filter is active.
                            StrategyRunLogViewModel runlog = item as StrategyRunLogViewModel;
                            bool bRemain = false;
                            if (runlog != null)
                            {
                                // 只保留重要日志
                                if (runlog.Level == 3)
                                {
                                    bRemain = true;
                                }
                            }
                            return bRemain;
                        };
                    }
                    else
                    {
                        RunLogsView.Filter = null;
                    }
                }
            }
           
        }
       
        /// <summary>
        /// NeedToShow is true for every status except Stopped. The filter update is posted to the
        /// dispatcher, so it runs on the UI thread after the property change finishes.
        /// </summary>
        private void GoldETFPremiumDiscountInstanceViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Status")
            {
                this.NeedToShow = this.Status != StrategyStatus.Stopped;
            }
            else if (e.PropertyName == "RunLogsView")
            {
                Application.Current.Dispatcher.BeginInvoke(
                delegate ()
                {
                    UpdateRunlogViewFilter();
                });
            }
        }

        // 分发合约
        private void SetWidgetSymbol()
        {
            // Does nothing when the GW widget group does not exist yet or SymbolFull is blank.
            // Every GW widget that has an order gets the symbol, but among the YLGESS widgets only
            // the physical-redemption widget does.
            if (this.GWTradeComprehensive == null || SymbolFull.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            foreach (var widget in this.GWTradeComprehensive.Widgets)
            {
                if (widget.Order != null)
                {
                    widget.Order.Symbol = this.SymbolFull;
                }
            }

            foreach (var widget in this.YLGESSTradeComprehensive.Widgets)
            {
                if (widget is YLGESSPhysicalRedemptionTradeWidgetViewModel)
                {
                    if (widget.Order != null)
                    {
                        widget.Order.Symbol = this.SymbolFull;
                    }
                }
            }
        }

        /// <summary>
        /// Only selected tab indices YLGESSPositionKuCunIndex (1) and YLGESSPositionIndex (2)
        /// install a filter; on any other tab the current filter is left as it is. Tab 1 uses
        /// exchange code "SGE00" and tab 2 uses "SGE02".
        /// </summary>
        protected void UpdateYLGESSPositionFilter()
        {
            if (this.TabYLGESSSelectedIndex == GoldETFInstanceViewModel.YLGESSPositionKuCunIndex || this.TabYLGESSSelectedIndex == GoldETFInstanceViewModel.YLGESSPositionIndex)
            {
                if (YLGESSAccount != null && YLGESSAccount.CurrentAccountPositionView != null)
                {
                    string exchange = "SGE00";
                    if (this.TabYLGESSSelectedIndex == GoldETFInstanceViewModel.YLGESSPositionIndex)
                    {
                        exchange = "SGE02";
                    }
                    // The delegate captures the exchange code, but it reads the selected tab and
                    // the current account each time it runs, so a row is judged against their
                    // values at that moment.
                    YLGESSAccount.CurrentAccountPositionView.Filter = delegate (object item)
                    {
                        bool retvalue = false;
                        WCATSWPF.ViewModel.Mine.AccountYLGESSPositionViewModel wrapper = item as WCATSWPF.ViewModel.Mine.AccountYLGESSPositionViewModel;
                        if (wrapper != null 
                        && CATSBizManager_CSharp.CATSBizBase.IsYLGESSAcct(wrapper.AccountType)
                        && YLGESSAccount.CurrentAccount != null 
                        && wrapper.Account == YLGESSAccount.CurrentAccount.Account)
                        {
                            // 黄金ETF持仓的合约号需要特殊处理
                            string symbolFull = wrapper.SymbolFull;
                            // Rows with this symbol are decided by their quantity fields instead
                            // of the exchange check below. Example: on tab 2, a row whose only
                            // non-zero field is todayPosition = 5 is shown, while a row with every
                            // listed field at zero is hidden.
                            if (symbolFull == "Ag(T+D).SGE")
                            {
                                // 库存异常
                                if (this.TabYLGESSSelectedIndex == GoldETFInstanceViewModel.YLGESSPositionKuCunIndex)
                                {
                                    return wrapper.currentQty > 0
                                        || wrapper.enabledQty > 0
                                        || wrapper.beginQty > 0
                                        || wrapper.costPrice > 0
                                        || wrapper.lastPrice > 0
                                        || wrapper.realBuyQty > 0
                                        || wrapper.realSellQty > 0                                       
                                        || wrapper.frozenQty > 0                                       
                                        || wrapper.unfrozenQty > 0                                       
                                        || wrapper.incomeBalance > 0;                                      
                                }
                                // 持仓
                                if(this.TabYLGESSSelectedIndex == GoldETFInstanceViewModel.YLGESSPositionIndex)
                                {
                                    return wrapper.ydPosition > 0                                            
                                            ||  wrapper.longFrozen > 0
                                            ||  wrapper.shortFrozen > 0
                                            ||  wrapper.useMargin > 0
                                            ||  wrapper.positionCost > 0
                                            ||  wrapper.todayPosition > 0
                                            ||  wrapper.closeProfit > 0
                                            ||  wrapper.openVolume > 0
                                            ||  wrapper.openAmount > 0
                                            ||  wrapper.closeVolume > 0
                                            ||  wrapper.closeAmount > 0
                                            ||  wrapper.closeProfitByDate > 0
					                        ||  wrapper.closeProfitByTrade > 0                                      
                                        ;
                                }
                            }
                            // 实时行情缓存命中即证明合约存在
                            CATSBizManager_CSharp.Commodity com = !string.IsNullOrEmpty(symbolFull)?
                                             CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbolFull)
                                             : null;
                            // A row is kept only if the market-data manager knows its symbol and
                            // reports the chosen exchange. An empty symbol skips the lookup and is
                            // hidden.
                            if (com != null && com.m_strExchange == exchange)
                            {
                                retvalue = true;
                            }
                        }
                        return retvalue;
                    };
                }
            }
        }
    }
}
