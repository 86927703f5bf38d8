/*
 * View model of the comprehensive strategy page. It owns the future panel, the stock account
 * selector and the current ComprehensiveStrategyViewModel, and it rebuilds that model when the
 * chosen account changes. PMS position pushes from the trade manager are split by portfolio id and
 * handed to the BuyLowSellHigh and InvestmentVarieties models. The handler is subscribed at
 * startup, re-subscribed when the page enters a frame and dropped when it leaves. Replacing or
 * clearing the strategy model through its setter disposes the previous one via Stop. Removing the
 * page while any automatic task runs asks the user first.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.Future;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class ComprehensiveCategoryStrategyViewModel : StrategyCategoryViewModel, IFrameViewModelObserver
    {
        protected Future _Future;

        private ModelAccount _CurrentAccount;

        protected TradeFutureLayoutComprehensiveViewModel _TradeFutureLayoutComprehensiveViewModel = new TradeFutureLayoutComprehensiveViewModel();
        protected ComprehensiveStrategyViewModel _ComprehensiveStrategyViewModel;
        protected AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;

        public override int LayoutRegionCount => 2;

        public ComprehensiveCategoryStrategyViewModel()
            : base(StrategyType.ComprehensiveStrategy)
        {
            CATSOrderUpdateExAdapter.DoSubOrderUpdate();

            _Future = new Future(this);

            this._AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel();

            _AccountComprehensiveInfo.AccountChanged += _AccountComprehensiveInfo_AccountChanged;
            // Runs once at construction while _CurrentAccount is still null, so an account that is
            // already selected builds the model without a confirmation prompt.
            OnAccountChanged();
            InitCategory();
        }

        /// <summary>
        /// This method is async void and cannot be awaited, so any exception is caught and logged
        /// here rather than lost. The handler is subscribed before the categories initialise, one
        /// at a time in enum order, so pushes that arrive during initialisation are still handled.
        /// </summary>
        private async void InitCategory()
        {
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager()._PMSPositionUpdateEvent += ComprehensiveCategoryStrategyViewModel__PMSPositionUpdateEvent;
                foreach (var item in EnumHelper.GetEnumValues<CategoryEnum>())
                    await CSUtils.InitCategory(item);
            }
            catch (Exception ex)
            {
                WHelper.Log(LogLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// The null-conditional access means pushes are dropped while no strategy model exists.
        /// Every pushed position is written to the event log whether or not it matched a category.
        /// </summary>
        private void ComprehensiveCategoryStrategyViewModel__PMSPositionUpdateEvent(System.Collections.Generic.List<PMSPosition> poss)
        {
            UpdateBuyLowSellHigh(poss, CategoryEnum.Category_GPDX, ComprehensiveStrategyViewModel?.BuyLowSellHigh);
            UpdateBuyLowSellHigh(poss, CategoryEnum.Category_TZPZ, ComprehensiveStrategyViewModel?.InvestmentVarieties);
            foreach (var item in poss)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"PMSPosition publish : {item.sPortfolioId} {item.sCatsAcct} {item.sAcctType} {item.sAcct} {item.sSymbol}");
            }
        }

        /// <summary>
        /// Where is lazy, so Any and UpdateCategory each enumerate the filter separately. For
        /// example, a push that mixes GPDX and TZPZ positions sends each target only its own
        /// portfolio's rows, and a target with no matching rows gets no call.
        /// </summary>
        private static void UpdateBuyLowSellHigh(System.Collections.Generic.List<PMSPosition> poss, CategoryEnum type, BuyLowSellHigh obj)
        {
            if (obj == null)
            {
                return;
            }
            var portfolioId = CSUtils.GetPortfolioId(type);
            var d = poss.Where(p => p.sPortfolioId == portfolioId);
            if (d.Any())
            {
                obj.UpdateCategory(d);
            }
        }

        public Future Future
        {
            get { return _Future; }
            set
            {
                if (_Future != value)
                {
                    _Future = value;
                    OnPropertyChanged(nameof(Future));
                }
            }
        }

        public TradeFutureLayoutComprehensiveViewModel TradeFutureLayoutComprehensiveViewModel
        {
            get { return _TradeFutureLayoutComprehensiveViewModel; }
            set
            {
                if (_TradeFutureLayoutComprehensiveViewModel != value)
                {
                    _TradeFutureLayoutComprehensiveViewModel = value;
                    OnPropertyChanged(nameof(TradeFutureLayoutComprehensiveViewModel));
                }
            }
        }

        public FrameworkElement View { get; set; }

        public Window Window { get; private set; }

        protected override void OnLoad(object param)
        {
            base.OnLoad(param);
            View = param as FrameworkElement;
            // When the load parameter is not a FrameworkElement, both View and Window end up null.
            Window = View == null ? null : Window.GetWindow(View);
            ComprehensiveStrategyViewModel?.RaiseIsThinModeEnableChanged();
        }

        void _AccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
        {
            OnAccountChanged();
        }

        /// <summary>
        /// There are four cases. With no account, the model is cleared. With an unchanged account,
        /// nothing happens. On the first selection, the model is built without asking. On any other
        /// switch, the user must confirm. If the user declines, the selector is set back to the
        /// previous account later through the dispatcher, after the current change handling
        /// returns.
        /// </summary>
        private void OnAccountChanged()
        {
            // Runs on every account change, before any of the branches below.
            Future?.TryInitOrderUpdateMng();

            if (_AccountComprehensiveInfo.CurrentAccount == null)
            {
                ComprehensiveStrategyViewModel = null;
                _CurrentAccount = null;
            }
            else if (_CurrentAccount != _AccountComprehensiveInfo.CurrentAccount)
            {
                if (_CurrentAccount == null || MessageBoxUtils.WPFMessageBox.YesNo(ResourcesHelper.GetResource("Res_SwitchAccountWillTerminateAllCurrentTasks", null)))
                {
                    _CurrentAccount = _AccountComprehensiveInfo.CurrentAccount;
                    // Disposes the old model before the setter installs the replacement for the
                    // new account.
                    Stop();
                    ComprehensiveStrategyViewModel = new ComprehensiveStrategyViewModel(this, _AccountComprehensiveInfo.CurrentAccount);
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvokeEx(() => _AccountComprehensiveInfo.SetAccount(_CurrentAccount.Account, _CurrentAccount.AcctType));
                }
            }
        }



        /// <summary>
        /// Removing the handler before adding it keeps a single subscription, even though
        /// InitCategory or an earlier add has already subscribed it.
        /// </summary>
        public void AddedToFrame()
        {
            CATSBizManager.GetInstance().GetCatsTrdManager()._PMSPositionUpdateEvent -= ComprehensiveCategoryStrategyViewModel__PMSPositionUpdateEvent;
            CATSBizManager.GetInstance().GetCatsTrdManager()._PMSPositionUpdateEvent += ComprehensiveCategoryStrategyViewModel__PMSPositionUpdateEvent;
        }

        public void RemovedFromeFrame()
        {
            CATSBizManager.GetInstance().GetCatsTrdManager()._PMSPositionUpdateEvent -= ComprehensiveCategoryStrategyViewModel__PMSPositionUpdateEvent;
        }

        /// <summary>
        /// Returns false to veto the removal. It returns true when there is no model, when no buy,
        /// sell, attack-buy or attack-sell task is automatic, or after the user agrees to stop. In
        /// that last case a fresh model is built for the current account.
        /// </summary>
        public bool PrevRemoveConfirm()
        {
            if (ComprehensiveStrategyViewModel != null)
            {
                // 获取程序化页面的任务状态列表
                if (new bool[]{
                      ComprehensiveStrategyViewModel.BuyLowSellHigh.Buy.IsAuto,
                      ComprehensiveStrategyViewModel.BuyLowSellHigh.Sell.IsAuto,
                      ComprehensiveStrategyViewModel.AttackBuying.IsAutoBuy,
                      ComprehensiveStrategyViewModel.AttackSelling.IsAuto
                      }.Any(p => p))
                {
                    // The prompt text asks whether to stop the running tasks.
                    if (WPFMessageBox.YesNo("有任务正在运行，是否停止？"))
                    {
                        Stop();
                        ComprehensiveStrategyViewModel = new ComprehensiveStrategyViewModel(this, _AccountComprehensiveInfo.CurrentAccount);
                    }
                    else
                        return false;

                }
            }
            return true;
        }
        /// <summary>
        /// Stop runs before the new value is stored, so the outgoing model is disposed before the
        /// change notification reaches the views.
        /// </summary>
        public ComprehensiveStrategyViewModel ComprehensiveStrategyViewModel
        {
            get { return _ComprehensiveStrategyViewModel; }
            set
            {
                if (_ComprehensiveStrategyViewModel != value)
                {
                    Stop();
                    _ComprehensiveStrategyViewModel = value;
                    OnPropertyChanged(nameof(ComprehensiveStrategyViewModel));
                }
            }
        }

        /// <summary>
        /// Only disposes the current model. The field keeps its reference until the setter replaces
        /// it.
        /// </summary>
        private void Stop()
        {
            if (_ComprehensiveStrategyViewModel != null)
            {
                _ComprehensiveStrategyViewModel.Dispose();
            }
        }

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo => _AccountComprehensiveInfo;
    }
}
