/*
 * Feeds market data for one symbol into the selling strategy. While an InstanceSession is
 * attached, each update with usable values becomes an MDataFrame posted to the owning Session,
 * unless the symbol is on the strategy's not-sell list. The instance also holds the symbol's
 * position and exposes its enabled quantity, along with a message and an index.
 */
using WCATSWPF.Contracts;
using WCATSWPF.DataModel;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackSellingNS
{
    public class Instance : BidAskBookMd, IInstancePosition
    {
        /// <summary>
        /// The InstancePosition is created with this instance in the constructor, so it exists from
        /// the start.
        /// </summary>
        public Instance() { _InstancePosition = new InstancePosition(this); }
        #region InstancePosition
        protected InstancePosition _InstancePosition;

        public InstancePosition InstancePosition
        {
            get { return _InstancePosition; }
            set
            {
                if (_InstancePosition != value)
                {
                    _InstancePosition = value;
                    OnPropertyChanged("InstancePosition");
                }
            }
        } 
        #endregion

        #region Index
        protected long _Index;

        public long Index
        {
            get { return _Index; }
            set
            {
                if (_Index != value)
                {
                    _Index = value;
                    OnPropertyChanged("Index");
                }
            }
        } 
        #endregion

        /// <summary>
        /// Read without a lock in OnNotifyMD. While it is null, market-data updates are ignored.
        /// </summary>
        private volatile InstanceSession _InstanceSession;

        public InstanceSession InstanceSession
        {
            get { return _InstanceSession; }
            set
            {
                if (_InstanceSession != value)
                {
                    _InstanceSession = value;
                    OnPropertyChanged("InstanceSession");
                }
            }
        }

        public override void OnNotifyMD(BasicMDViewModel md)
        {
            if (_InstanceSession == null)
            {
                return;
            }
            var a = md.Zjcj?.Value;
            var b = md.Cjjj?.Value;
            var c = md.ZDF?.Value;
            // Drops the update if any of the three values is null, NaN or infinite, so every
            // posted frame has a usable price, average and change.
            if (Common.Helpers.IsNullNaNOrInfinityDouble(a) || Common.Helpers.IsNullNaNOrInfinityDouble(b) || Common.Helpers.IsNullNaNOrInfinityDouble(c))
            {
                return;
            }
            var mDataFrame = new MDataFrame(Symbol);
            mDataFrame.Price = a.Value;
            mDataFrame.Average = b.Value;
            mDataFrame.ZDF = c.Value;
            mDataFrame.Tag = this;
            // The field is read again through ?. because it may have changed since the first
            // check.
            var session = _InstanceSession?.Session;
            if (session == null)
            {
                return;
            }
            if (session.AttackSelling.ComprehensiveStrategyViewModel.IsInNotSellList(Symbol))
            {
                // Logs only while the Processor is still running, so a finished session stops
                // logging. The frame is dropped in either case.
                if (session.Processor?.IsCompleted == false)
                {
                    CSUtils.Log(session.AsyncLog, Symbol, "在不卖列表");
                }
                return;
            }
            session.Post(mDataFrame);
        }

        #region Message
        protected string _Message;

        public string Message
        {
            get { return _Message; }
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        #endregion

        #region Position
        protected CATSBizManager_CSharp.CATSBizTradeAcctPosition _Position;

        public CATSBizManager_CSharp.CATSBizTradeAcctPosition Position
        {
            get { return _Position; }
            set
            {
                if (_Position != value)
                {
                    _Position = value;
                    OnPropertyChanged("Position");
                }
                // The EnabledQty change is raised on every assignment, even when the same position
                // object is set again, so a quantity updated inside it still reaches listeners.
                RaiseEnabledQtyChanged();
            }
        }

        /// <summary>
        /// Returns 0 when no position is set.
        /// </summary>
        public long EnabledQty
        {
            get
            {
                if (_Position != null)
                {
                    return _Position.m_nEnabledQty;
                }
                return 0L;
            }
        }

        public void RaiseEnabledQtyChanged()
        {
            OnPropertyChanged("EnabledQty");
        }
        #endregion
    }
}
