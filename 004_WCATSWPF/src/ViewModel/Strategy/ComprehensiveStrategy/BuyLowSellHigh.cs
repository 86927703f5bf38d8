/*
 * Ties one buy engine and one sell engine to a single category of the comprehensive strategy, and
 * shares one async log, one optional-stock list, one order-update manager and one category
 * position between them, all taken from or built for the parent ComprehensiveStrategyViewModel.
 * The constructor creates the log, the stock list and the order manager before either engine, and
 * sets the category position last. It then subscribes both engines to one handler that clears the
 * log once neither engine is automatic. Position pushes reach the stock list through
 * UpdateCategory, and Dispose releases both engines.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.BuyNS;
using WCATSWPF.ViewModel.Strategy.StareMarket;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class BuyLowSellHigh : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Fixed for the object's lifetime; it picks which order-update manager and which category
        /// position the parent hands out.
        /// </summary>
        public readonly CategoryEnum category;

        private bool disposed = false;//监测是否被Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes every call after the first a no-op. The two engines are released
        /// only when disposing is true, which means a call through Dispose(), not through the
        /// finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;
            if (disposing)
            {
                _Buy.Dispose();
                _Sell.Dispose();
            }
            disposed = true;
        }

        /// <summary>
        /// Passes false, so finalization only sets the flag and leaves the engines untouched.
        /// </summary>
        ~BuyLowSellHigh()
        {
            Dispose(false);
        }

        public FocusManagerLogicBox FocusLogicBox { get; set; } = new FocusManagerLogicBox();

        private ComprehensiveStrategyViewModel comprehensiveStrategyViewModel;
        public ComprehensiveStrategyViewModel ComprehensiveStrategyViewModel => comprehensiveStrategyViewModel;

        public OrderUpdateMng OrderUpdateMng { get; private set; }


        /// <summary>
        /// Holds both engines so that subscribing and the all-idle test can treat buy and sell
        /// alike.
        /// </summary>
        private BuyLowSellHighBase[] AutoOrders;

        public BuyLowSellHigh(ComprehensiveStrategyViewModel comprehensiveStrategyViewModel, CategoryEnum category)
        {
            this.comprehensiveStrategyViewModel = comprehensiveStrategyViewModel;
            this.category = category;

            _AsyncLog = new AsyncLog(comprehensiveStrategyViewModel.CancellationTokenSource.Token);

            _OptionalStock = new OptionalStock(this);

            // The same manager is passed to GetCategoryPosition at the end of the constructor, so
            // the position and both engines read one manager.
            OrderUpdateMng = comprehensiveStrategyViewModel.GetOrderUpdateMng(category, false);

            _Buy = new AutoOrder(this);
            _Sell = new BuyLowSellHighNS.SellNS.AutoOrder(this);

            AutoOrders = new BuyLowSellHighBase[] { _Buy, _Sell };

            foreach (var item in AutoOrders)
            {
                // Both engines share this one handler despite its name, so a change on either side
                // triggers the idle check.
                item.IsAutoChangingEvent += _Buy_IsAutoChangingEvent;
            }

            TestHelper.InitBuyLowSellHigh(this);
            _CategoryPosition = comprehensiveStrategyViewModel.GetCategoryPosition(category, OrderUpdateMng);
        }

        /// <summary>
        /// Ignores its arguments and re-reads both flags. For example, if buy turns off while sell
        /// is still automatic, the log is kept; once sell also turns off, the log is cleared.
        /// </summary>
        private void _Buy_IsAutoChangingEvent(BuyLowSellHighBase obj, bool oldValue, bool newValue)
        {
            if (AutoOrders.All(p => !p.IsAuto))
            {
                AsyncLog.Clear();
            }
        }

        /// <summary>
        /// Like the other properties here, raises PropertyChanged only when a different reference
        /// is assigned.
        /// </summary>
        protected CategoryPosition _CategoryPosition;
        public CategoryPosition CategoryPosition
        {
            get { return _CategoryPosition; }
            set
            {
                if (_CategoryPosition != value)
                {
                    _CategoryPosition = value;
                    OnPropertyChanged(nameof(CategoryPosition));
                }
            }
        }

        protected Param _Param = new Param();

        protected AsyncLog _AsyncLog;
        public AsyncLog AsyncLog
        {
            get { return _AsyncLog; }
            set
            {
                if (_AsyncLog != value)
                {
                    _AsyncLog = value;
                    OnPropertyChanged(nameof(AsyncLog));
                }
            }
        }

        protected AutoOrder _Buy;
        public AutoOrder Buy
        {
            get { return _Buy; }
            set
            {
                if (_Buy != value)
                {
                    _Buy = value;
                    OnPropertyChanged(nameof(Buy));
                }
            }
        }

        protected BuyLowSellHighNS.SellNS.AutoOrder _Sell;
        public BuyLowSellHighNS.SellNS.AutoOrder Sell
        {
            get { return _Sell; }
            set
            {
                if (_Sell != value)
                {
                    _Sell = value;
                    OnPropertyChanged(nameof(Sell));
                }
            }
        }

        protected OptionalStock _OptionalStock;
        public OptionalStock OptionalStock
        {
            get { return _OptionalStock; }
            set
            {
                if (_OptionalStock != value)
                {
                    _OptionalStock = value;
                    OnPropertyChanged(nameof(OptionalStock));
                }
            }
        }

        public Param Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        /// <summary>
        /// The caller passes only the positions whose portfolio id matches this category, and they
        /// are forwarded to the stock list.
        /// </summary>
        internal void UpdateCategory(IEnumerable<PMSPosition> items)
        {
            OptionalStock.UpdatePosition(items);
        }

        /// <summary>
        /// True only when neither engine is automatic. This is the same test the log-clearing
        /// handler applies.
        /// </summary>
        public bool IsIdel()
        {
            return !Buy.IsAuto && !Sell.IsAuto;
        }
    }
}
