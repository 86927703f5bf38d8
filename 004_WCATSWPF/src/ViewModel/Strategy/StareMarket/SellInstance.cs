/*
 * Holds the state of one sell rule on a held stock position: the position, its parameters, its
 * database records and the groups it belongs to. Setting Position calls Helpers.Subscript with the
 * position's full symbol, and setting DbEntries rebuilds the tooltip from the triggered records.
 * UpdateCostPrice turns percentage settings into stop-profit and stop-loss prices from the
 * position's cost, and InitDbEntry creates a new Ready record for the current position. Most
 * properties raise change notifications only when the value actually changes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using WCATSWPF.Common;
using WCATSWPF.Contracts;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class SellInstance : InstanceBase
    {
        protected AccountStockPositionViewModel _Position;
        public AccountStockPositionViewModel Position
        {
            get => this._Position;
            set
            {
                if (this._Position != value)
                {
                    this._Position = value;
                    OnPropertyChanged("Position");
                    var code = value?.SymbolFull;
                    // Runs after the change notification; code is null when the position is
                    // cleared, and that null is still passed to Subscript.
                    Helpers.Subscript(this, code, true);
                }
            }
        }

        protected List<StareMarketInstanceDbSellEntry> _DbEntries;
        public List<StareMarketInstanceDbSellEntry> DbEntries
        {
            get
            {
                return this._DbEntries;
            }
            set
            {
                if (this._DbEntries != value)
                {
                    this._DbEntries = value;
                    OnPropertyChanged("DbEntries");
                    // The tooltip is recomputed only when a different list is assigned, not when
                    // entries inside the existing list change.
                    UpdateToolTip();
                }
            }
        }


        protected StareMarketInstanceDbSellEntry _DbEntry;
        public StareMarketInstanceDbSellEntry DbEntry
        {
            get
            {
                return this._DbEntry;
            }
            set
            {
                if (this._DbEntry != value)
                {
                    this._DbEntry = value;
                    OnPropertyChanged("DbEntry");

                }
            }
        }

        /// <summary>
        /// Initial and maximum count of 1 lets only one holder in at a time, serialising whatever
        /// work takes it.
        /// </summary>
        public readonly SemaphoreSlim TaskSemaphore = new SemaphoreSlim(1, 1);

        protected SellParam _Param;        
        /// <summary>
        /// Each instance gets its own ID from Helpers.GetGuidn at construction; the setter can
        /// replace it later.
        /// </summary>
        protected string _InstanceID = Helpers.GetGuidn();
        public SellInstance()
        {

        }

        /// <summary>
        /// Without Param it returns at once; each block below writes a Result only when its setting
        /// is checked, and then Position must already be set.
        /// </summary>
        internal void UpdateCostPrice()
        {
            if (this.Param == null)
            {
                return;
            }
            { 
                var m = this.Param.StopProfitParam.CostPrice;
                if (m.IsChecked)
                {
                    // Value is applied as a percentage above cost: a cost of 10 with Value 5 gives
                    // 10 × 1.05 = 10.5 before RoundPrice.
                    double price = Position.CostPrice.Value * (1 +  m.Value / 100);
                    price = Helpers.RoundPrice(price);
                    m.Result = price;
                }
            }
            {
                var m = this.Param.StopLossParam.CostPrice;
                if (m.IsChecked)
                {
                    // The same percentage below cost: a cost of 10 with Value 5 gives 10 × 0.95 =
                    // 9.5 before RoundPrice.
                    double price = Position.CostPrice.Value * (1 - m.Value / 100);
                    price = Helpers.RoundPrice(price);
                    m.Result = price;
                }
            }
        }

        public SellParam Param
        {
            get => this._Param;
            set
            {
                if (this._Param != value)
                {
                    this._Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }

        public string InstanceID
        {
            get => _InstanceID;
            set
            {
                if (_InstanceID != value)
                {
                    _InstanceID = value;
                    OnPropertyChanged("InstanceID");
                }
            }
        }
        /// <summary>
        /// A plain auto-property, so changes raise no notification.
        /// </summary>
        public double YesterdayLowestPrice { get; set; }

        internal void UpdateToolTip()
        {
            try
            {

                // Lists each entry whose StateProxy reports IsDbTrigger, one per line, using each
                // entry's string form; a null DbEntries makes Where throw, and the catch leaves
                // the previous tooltip in place.
                this.ToolTip = string.Join(Environment.NewLine, this.DbEntries.Where(p => p.StateProxy.IsDbTrigger()));
            }
            catch (Exception)
            {
            }
        }

        protected SymbolInstanceGroup _SymbolInstanceGroup;
        public SymbolInstanceGroup SymbolInstanceGroup
        {
            get => this._SymbolInstanceGroup;
            set
            {
                if (this._SymbolInstanceGroup != value)
                {
                    this._SymbolInstanceGroup = value;
                    OnPropertyChanged("SymbolInstanceGroup");
                }
            }
        }

        protected StepInstanceSession _StepInstanceSession;
        public StepInstanceSession StepInstanceSession
        {
            get => this._StepInstanceSession;
            set
            {
                if (this._StepInstanceSession != value)
                {
                    this._StepInstanceSession = value;
                    OnPropertyChanged("StepInstanceSession");
                }
            }
        }

        /// <summary>
        /// Requires Position to be set, since symbol, account and account type are copied from it;
        /// the new entry also becomes DbEntry, raising its change notification.
        /// </summary>
        public StareMarketInstanceDbSellEntry InitDbEntry()
        {
            var entry = new StareMarketInstanceDbSellEntry();
            entry.Init();
            entry.Symbol = Position.SymbolFull;
            entry.StateProxy = StrategyDbStatus.Ready;
            entry.Account = Position.Account;
            entry.AccountType = Position.AccountType;
            // The record gets a fresh ID of its own, separate from this instance's InstanceID.
            entry.InstanceId = Helpers.GetGuidn();
            DbEntry = entry;
            return entry;
        }

    }
}
