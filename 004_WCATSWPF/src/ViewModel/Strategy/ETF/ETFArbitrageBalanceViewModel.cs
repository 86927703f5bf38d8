/*
 * Keeps a per-symbol list of arbitrage positions for one algo instance and fills it from
 * asynchronous position updates. The constructor creates the collection, enables cross-thread
 * synchronization on it and registers with the callback handler singleton; SubExtendedAlgoInstance
 * then subscribes to updates for InstanceID. Each update merges rows by symbol under the
 * collection's lock. A row's weight is the matching component quantity in ETFInfo, and assigning
 * ETFInfo recomputes every row's weight.
 */
using CATSBizManager_CSharp;
using System.Collections.ObjectModel;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using static CATSBizManager_CSharp.CATSBizManager;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFArbitrageBalanceViewModel : BindableBase, IETFArbPositionHandler
    {
        #region Dependency Variables

        private ObservableCollection<ETFArbPositionItem> _ArbPositions;
        public ObservableCollection<ETFArbPositionItem> ArbPositions
        {
            get { return _ArbPositions; }
            private set
            {
                if (_ArbPositions != value)
                {
                    _ArbPositions = value;
                    OnPropertyChanged(nameof(ArbPositions));
                }
            }
        }

        private ETFArbPositionItem modelFirstRow;
        public ETFArbPositionItem ModelFirstRow
        {
            get { return modelFirstRow; }
            set
            {
                if (modelFirstRow != value)
                {
                    modelFirstRow = value;
                    OnPropertyChanged(nameof(ModelFirstRow));
                }
            }
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Latch that lets SubExtendedAlgoInstance run its subscription path at most once. It is
        /// set before the InstanceID check, so a call made while InstanceID is empty uses up the
        /// attempt and later calls return early.
        /// </summary>
        private bool HasDoSub { get; set; }
        private CollectionSynchronization PositionsSync { get; set; }

        public string InstanceID { get; set; }

        #endregion

        #region Public Dependency Variables

        private ETFInfoViewModel _ETFInfo;
        public ETFInfoViewModel ETFInfo
        {
            get { return _ETFInfo; }
            set
            {
                if(_ETFInfo != value)
                {
                    _ETFInfo = value;
                    OnPropertyChanged(nameof(ETFInfo));
                    // Setting ETFInfo to null leaves the existing weights as they were.
                    if (_ETFInfo != null)
                        RefreshWeights();
                }
            }
        }

        #endregion

        public ETFArbitrageBalanceViewModel(string instanceID)
        {
            InstanceID = instanceID;

            ArbPositions = new ObservableCollection<ETFArbPositionItem>();
            PositionsSync = new CollectionSynchronization();
            // Synchronization is enabled before this object registers for callbacks;
            // HandETFArbPosition and RefreshWeights both take the lock returned by this same
            // object when they change rows.
            PositionsSync.DoEnableCollectionSynchronization(ArbPositions);

            CATSAsyncCallbackHandler.Singleton.RegisterETFArbPosHandler(this);
        }

        #region Algo InstanceID Handler

        public bool IsMatchHandler(string instanceID)
        {
            // A null or empty InstanceID matches no instance ID, not even an empty one.
            return (!string.IsNullOrEmpty(this.InstanceID)) && (this.InstanceID == instanceID);
        }

        public void HandETFArbPosition(ETFArbitragePosition pos)
        {
            lock (this.PositionsSync.GetCollectionSyncLock())
            {
                // Rows are matched to incoming items by symbol: a match is overwritten in place
                // and a new symbol is appended. Rows are never removed, so a symbol missing from
                // this update keeps its last values. If one update lists a symbol twice, the first
                // creates the row and the second overwrites it, so the last wins.
                pos.v_Positions.ForEach(positionItem =>
                {
                    ETFArbPositionItem modeItem = this.ArbPositions.FirstOrDefault(y => y.SymbolFull == positionItem.sSymbol);

                    if (modeItem is null)
                    {
                        modeItem = new ETFArbPositionItem();

                        modeItem.SymbolFull = positionItem.sSymbol;
                        modeItem.AdjustQty = positionItem.nAdjustQty;
                        modeItem.BuyQty = positionItem.nBuyQty;
                        modeItem.SellQty = positionItem.nSellQty;
                        modeItem.EnableQty = positionItem.nEnableQty;
                        // NaN when ETFInfo is not yet set or lists no component with this symbol;
                        // RefreshWeights fills it in once ETFInfo is assigned.
                        modeItem.Weight = GetSymbolWeight(positionItem.sSymbol);

                        this.ArbPositions.Add(modeItem);
                    }
                    else
                    {
                        modeItem.SymbolFull = positionItem.sSymbol;
                        modeItem.AdjustQty = positionItem.nAdjustQty;
                        modeItem.BuyQty = positionItem.nBuyQty;
                        modeItem.SellQty = positionItem.nSellQty;
                        modeItem.EnableQty = positionItem.nEnableQty;
                        modeItem.Weight = GetSymbolWeight(positionItem.sSymbol);

                    }
                });
            }
        }

        private void RefreshWeights()
        {
            if (ETFInfo is null)
                return;

            lock (this.PositionsSync.GetCollectionSyncLock())
            {
                foreach ( var item in ArbPositions )
                {
                    item.Weight = GetSymbolWeight(item.SymbolFull);
                }

            }
        }

        #endregion

        #region Algo ExtendedAlgoInstance

        public void SubExtendedAlgoInstance()
        {
            if (this.HasDoSub)
                return;
            this.HasDoSub = true;

            if (string.IsNullOrEmpty(this.InstanceID)) return;

            // Subscribes to position updates for this instance through the shared callback
            // handler; a failure reply is only written to the debug event log with its message and
            // return value.
            CATSBizManager.GetInstance().GetCatsTrdManager().SubETFArbitragePositionUpdate(
                InstanceID,
                CATSAsyncCallbackHandler.BizSubETFArbPosCallback,
                y => Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, y.sErrorMsg, y.retVal),
                0);
        }


        private double GetSymbolWeight(string symbolFull)
        {
            if(ETFInfo != null)
            {
                var component = ETFInfo.Components.FirstOrDefault(x => x.SymbolFull == symbolFull);

                // The first component with the same symbol supplies its Quantity as the weight;
                // for example, a component quantity of 300 gives a weight of 300.0.
                return component == null ? double.NaN : component.Quantity;
            }

            return double.NaN;
        }

        #endregion
    }
}
