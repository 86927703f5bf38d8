/*
 * Turns incoming market data into frames for this instance's buy session, and holds the instance's
 * position, index, session, order update and message as bindable properties. OnNotifyMD posts a
 * tagged MDataFrame to the session's processor only when a session is attached and all three read
 * values are finite. Each setter raises a change notice only when the value differs.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackBuyingNS
{
    public class Instance : BidAskBookMd, Contracts.IInstancePosition
    {
        protected Model.InstancePosition _InstancePosition;

        public Instance()
        {
            // The position is created with this instance passed in, so every instance starts with
            // its own position object rather than null.
            _InstancePosition = new InstancePosition(this);
        }

        /// <summary>
        /// 实例的仓位
        /// </summary>
        public Model.InstancePosition InstancePosition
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

        public override void OnNotifyMD(BasicMDViewModel md)
        {
            // With no attached session there is nowhere to post, so the market data is dropped.
            if (_BuySession == null) return;
            var price = md.Zjcj?.Value;
            var avg=md.Cjjj?.Value;
            var zdf = md.ZDF?.Value;
            // A single null, NaN or infinite value drops the whole update; for example, a finite
            // Zjcj with a NaN Cjjj posts nothing.
            if (Helpers.IsNullNaNOrInfinityDouble(price) ||
                Helpers.IsNullNaNOrInfinityDouble(avg) ||
                Helpers.IsNullNaNOrInfinityDouble(zdf)) return;
            var mframe = new MDataFrame(Symbol);
            mframe.Price = price.Value;
            mframe.Average = avg.Value;
            mframe.ZDF = zdf.Value;
            // Tagging the frame with this instance lets whatever handles it tell which instance it
            // came from.
            mframe.Tag = this;
            // The volatile field is read again here with ?., so if it became null after the first
            // check the post is skipped instead of throwing.
            _BuySession?.Session.Processor.Post(mframe);
        }


        /// <summary>
        /// 实例的Index
        /// </summary>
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



        /// <summary>
        /// 执行交易的Session
        /// </summary>
        private volatile BuySession _BuySession;
        public BuySession BuySession
        {
            get { return _BuySession; }
            set
            {
                if (_BuySession != value)
                {
                    _BuySession = value;
                    OnPropertyChanged("BuySession");
                }
            }
        }

        /// <summary>
        /// 订单更新
        /// </summary>
        protected OrderUpdateViewModel _OrderUpdate = new OrderUpdateViewModel();
        public OrderUpdateViewModel OrderUpdate
        {
            get { return _OrderUpdate; }
            set
            {
                if (_OrderUpdate != value)
                {
                    _OrderUpdate = value;
                    OnPropertyChanged("OrderUpdate");
                }
            }
        }

        /// <summary>
        /// 消息
        /// </summary>
        protected string _Message;

        public string Message
        {
            get { return _Message; }
            set
            {
                // Strings compare by value, so setting the same text again raises no change
                // notice.
                if (_Message != value)
                {
                    _Message = value;
                    OnPropertyChanged("Message");
                }
            }
        }
    }
}
