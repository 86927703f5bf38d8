/*
 * Wraps one trading account for the comprehensive strategy view and keeps its asset, position and
 * order-parameter data in one place. The constructor subscribes to the stock or credit asset feed,
 * depending on the account type, and registers for asset updates. It then raises AssetUpdateEvent
 * once. Later updates are passed to App.Current.TryBeginInvoke and raise the event under the
 * adapter's collection lock. Initialize and InitOrders create TimerEx instances that copy
 * filled-execution statistics into buy and sell PositionCore objects. Dispose undoes the
 * registration, disposes every collected timer and drops the same asset subscription the
 * constructor made.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

using static WCATSWPF.ViewModel.Mine.BasePositionViewModel;
using WCATSWPF.Contracts;
using WCATSWPF.Const;
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public partial class AccountSymbol : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Set by the first Dispose call, so later calls do nothing, including a finalizer run
        /// after Dispose.
        /// </summary>
        private bool disposed;
        private EventHandler _AssetUpdateHandler;
        /// <summary>
        /// Holds every timer created by Initialize and InitOrders, so that Dispose can release all
        /// of them.
        /// </summary>
        private readonly List<TimerEx> Timers = [];
        ComprehensiveStrategyViewModel comprehensiveStrategyViewModel;

        protected AccountStockAssetViewModel _AccountStockAsset;
        protected AccountCreditAssetViewModel _AccountCreditAsset;

        protected double _ProfitAndLossOfTheDay;
        protected double _ProfitAndLossOfTheDayFuture;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                // The unsubscribe choice below uses the same IsCreditAcct test as the constructor,
                // so each instance releases exactly the feed it subscribed to.
                CATSAssetAdapter.Singleton.UnRegisterAssetUpdate(_AssetUpdateHandler);
                foreach (var item in Timers)
                {
                    item.Dispose();
                }
                if (!CATSBizBase.IsCreditAcct(Account.AcctType))
                {
                    CATSAssetAdapter.Singleton.UnSubMainlandStockAssets();
                }
                else
                {
                    CATSAssetAdapter.Singleton.UnSubMainlandCreditAssets();
                }
            }
            disposed = true;
        }

        ~AccountSymbol()
        {
            // With false, the finalizer only sets disposed; it does not touch the adapter
            // singleton or the timers.
            Dispose(false);
        }

        public AccountSymbol(ModelAccount account, ComprehensiveStrategyViewModel comprehensiveStrategyViewModel)
        {
            Account = account;
            this.comprehensiveStrategyViewModel = comprehensiveStrategyViewModel;
            if (CATSBizBase.IsCreditAcct(account.AcctType))
            {
              var r=  CATSAssetAdapter.Singleton.SubMainlandCreditAssets();
                
                // EqualsAcct picks this account's entry from the subscribed list; if nothing
                // matches, AccountCreditAsset stays null.
                _AccountCreditAsset = r.FirstOrDefault(p => p.EqualsAcct(account));
            }
            else
            {
                var r=   CATSAssetAdapter.Singleton.SubMainlandStockAssets();
                _AccountStockAsset = r.FirstOrDefault(p => p.EqualsAcct(account));
                // Depends on the stock asset list holding an entry for this account;
                // FirstOrDefault gives null otherwise and no view is built.
                StockPositionView = _AccountStockAsset?.CreatePositionView();
            }
          
            // The delegate is kept in a field so Dispose can pass the same instance to
            // UnRegisterAssetUpdate.
            _AssetUpdateHandler = new EventHandler(AssetUpdateHandler);

            CATSAssetAdapter.Singleton.RegisterAssetUpdate(_AssetUpdateHandler);
            OnAssetUpdate();
        }

        internal void Initialize(OrderUpdateMng mng)
        {
            // The interval is the configured timeout in seconds turned into milliseconds; for
            // example, UpdateCategoryPositionTimeoutSec = 5 gives 5000.
            var timer = new TimerEx((int)TimeSpan.FromSeconds(comprehensiveStrategyViewModel.Setting.UpdateCategoryPositionTimeoutSec).TotalMilliseconds, () =>
            {
                InitPosition(mng, p => p.m_strTradeSide.IsBuyTradeSide(), _InstancePosition.Buy);
                InitPosition(mng, p => !p.m_strTradeSide.IsBuyTradeSide(), _InstancePosition.Sell);
                // Cal runs after both sides are filled, so it sees the latest buy and sell figures
                // together.
                _InstancePosition.Cal();
            });
            Timers.Add(timer);
        }

        /// <summary>
        /// Copies filled amount, quantity and average price from the first matching execution
        /// statistic. When GetExecStatisData returns null, pos keeps its earlier values.
        /// </summary>
        private void InitPosition(OrderUpdateMng mng, Predicate<CATSBizExecStatisDatasEx> predicate, PositionCore pos)
        {
            var execData = mng.GetExecStatisData(predicate, true);
            if (execData != null)
            {
                pos.Amt = execData.m_dblFilledAmt;
                pos.Qty = execData.m_nFilledQty;
                pos.AvgPrice = execData.m_dblAvgPrice;
            }
        }

        /// <summary>
        /// isBuy selects the sides: null refreshes both, true only buy, false only sell. The timer
        /// is added to Timers for disposal and also returned to the caller.
        /// </summary>
        public TimerEx InitOrders<T>(OrderUpdateMng mng, IInstances<T> instances, bool? isBuy = default) where T : IInstancePosition
        {
            var timer = new TimerEx((int)TimeSpan.FromSeconds(comprehensiveStrategyViewModel.Setting.UpdateCategoryPositionTimeoutSec).TotalMilliseconds, () =>
          {
              List<T> list;
              lock (instances.InstancesLock)
              {
                  // Takes a snapshot under InstancesLock, the lock CSUtils.Initialize registers
                  // for the collection, so the loop below queries mng without holding the lock.
                  list = instances.Items.ToList();
              }
              foreach (var instance in list)
              {
                  if (!isBuy.HasValue || (bool)isBuy)
                  {
                      // The predicate also matches the instance's symbol, so each instance
                      // receives only its own fills.
                      InitPosition(mng, p => p.m_strTradeSide.IsBuyTradeSide() && p.m_strSymbol == instance.Symbol, instance.InstancePosition.Buy);
                  }
                  if (!isBuy.HasValue || !(bool)isBuy)
                  {
                      InitPosition(mng, p => !p.m_strTradeSide.IsBuyTradeSide() && p.m_strSymbol == instance.Symbol, instance.InstancePosition.Sell);
                  }
                  instance.InstancePosition.Cal();
              }
          });
            Timers.Add(timer);
            return timer;
        }

        protected InstancePosition _InstancePosition = new();
        public InstancePosition InstancePosition
        {
            get => _InstancePosition;
            set
            {
                if (_InstancePosition != value)
                {
                    _InstancePosition = value;
                    OnPropertyChanged("InstancePosition");
                }
            }
        }

        public PMSPosition GetPMSPosition(CategoryEnum category, string symbol)
        {
            // Uses this account's type and number with the category's portfolio id.
            return CSUtils.GetPMSPosition(category, Account.AcctType, Account.Account, symbol);
        }

        public OrderParamViewModel GetOrderParamViewModel(CategoryEnum type)
        {
            OrderParamViewModel param = GetOrderParamViewModel();
            // Adds the portfolio id of the category on top of the shared account defaults.
            param.PortfolioId = CSUtils.GetPortfolioId(type);
            return param;
        }

        private OrderParamViewModel GetOrderParamViewModel()
        {
            // CorrType "ComprehensiveStrategy" is the tag that CSUtils.GetOrderUpdateMng filters
            // on, so orders built here are the ones those managers track.
            return new OrderParamViewModel()
            {
                AcctType = Account.AcctType,
                Account = Account.Account,
                OrderParam = String.Empty,
                CorrType = "ComprehensiveStrategy",
                IsAutoCancel = true,
                AutoCancelSec = comprehensiveStrategyViewModel.Setting.AutoCancelSec
            };
        }

        public SyncNeedListCollecitonView StockPositionView { get; private set; }

        public AccountStockAssetViewModel AccountStockAsset
        {
            get { return _AccountStockAsset; }
            set
            {
                if (_AccountStockAsset != value)
                {
                    _AccountStockAsset = value;
                    OnPropertyChanged("AccountStockAsset");
                }
            }
        }

        public AccountCreditAssetViewModel AccountCreditAsset
        {
            get { return _AccountCreditAsset; }
            set
            {
                if (_AccountCreditAsset != value)
                {
                    _AccountCreditAsset = value;
                    OnPropertyChanged("AccountCreditAsset");
                }
            }
        }

        public double ProfitAndLossOfTheDay
        {
            get { return _ProfitAndLossOfTheDay; }
            set
            {
                if (_ProfitAndLossOfTheDay != value)
                {
                    _ProfitAndLossOfTheDay = value;
                    OnPropertyChanged("ProfitAndLossOfTheDay");
                }
            }
        }

        public double ProfitAndLossOfTheDayFuture
        {
            get { return _ProfitAndLossOfTheDayFuture; }
            set
            {
                if (_ProfitAndLossOfTheDayFuture != value)
                {
                    _ProfitAndLossOfTheDayFuture = value;
                    OnPropertyChanged("ProfitAndLossOfTheDayFuture");
                }
            }
        }

        private void AssetUpdateHandler(object sender, EventArgs arg)
        {
            // The update is not handled on the thread that raised it; OnAssetUpdate is passed to
            // App.Current.TryBeginInvoke instead.
            App.Current.TryBeginInvoke(OnAssetUpdate);
        }

        public event Action<AccountSymbol> AssetUpdateEvent;
        private void OnAssetUpdate()
        {
            try
            {
                // Subscribers run while holding the adapter's asset collection lock, so they read
                // the asset lists in a consistent state. Any exception they throw is caught and
                // discarded here.
                lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
                {
                    AssetUpdateEvent?.Invoke(this);
                }
            }
            catch (Exception)
            {
            }
        }

        protected ModelAccount _Account;
        public ModelAccount Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        protected BasePositionViewModel _Position;
        public BasePositionViewModel Position
        {
            get { return _Position; }
            set
            {
                if (_Position != value)
                {
                    _Position = value;
                    OnPropertyChanged("Position");
                }
            }
        }

        private ICommand _OneClickClearanceCommand;
        public ICommand OneClickClearanceCommand
        {
            get
            {
                if (_OneClickClearanceCommand == null)
                {
                    _OneClickClearanceCommand = new RelayCommand((param) =>
                    {
                    }, (param) => true);
                }
                return _OneClickClearanceCommand;
            }
        }

        public CATSBizTradeAcctPosition GetPositon(string symbol)
        {
            var mng = CATSBizManager.GetInstance().GetCatsAcctManager();
            // Returns whatever GetAcctPositonCopy places in the out parameter for this account and
            // symbol.
            mng.GetAcctPositonCopy(_Account.AcctType, _Account.Account, symbol, out var pos);
            return pos;
        }
    }
}
