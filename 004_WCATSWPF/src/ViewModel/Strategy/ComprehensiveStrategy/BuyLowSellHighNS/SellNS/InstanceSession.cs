/*
 * Keeps the sell-side results for one instance within a session, so a view can list them while
 * worker threads add to them. Results holds the newest entry first and is guarded by ResultsLock.
 * The same lock is registered for WPF collection synchronization, so bound views read under it.
 * OrderQty is a running total of quantity ordered for the instance. The nested Result describes
 * one triggered order or one error message and formats itself for display.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.View;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.SellNS
{
    public class InstanceSession : ViewModelBase
    {
        private Instance instance;
        private Session session;

        public Session Session { get => session; }

        /// <summary>
        /// This lock is shared with Session.GetOrder and GetQty, which take it while updating
        /// OrderQty. Insert takes it while changing Results.
        /// </summary>
        public readonly object ResultsLock = new object();
        public ObservableCollectionEx<Result> Results
        {
            get; private set;
        } = new ObservableCollectionEx<Result>();
        public List<Result> SubmitedResults
        {
            get; private set;
        } = new List<Result>();
        public InstanceSession(Session session, Instance instance)
        {
            this.session = session;
            this.instance = instance;
            // Registering the lock lets bound WPF views enumerate Results safely while Insert adds
            // items from a non-UI thread.
            Helpers.EnableCollectionSynchronization(this.Results, ResultsLock);
        }

        public void InsertError(string error)
        {
            // Null or empty text adds nothing, so callers can pass an optional message straight
            // through.
            if (!string.IsNullOrEmpty(error))
            {
                Insert(new Result() { Error = error });
            }
        }
        /// <summary>
        /// Session.GetOrder adds each order's quantity here under ResultsLock when it builds the
        /// order, before the order is submitted.
        /// </summary>
        protected int _OrderQty;

        public int OrderQty
        {
            get => _OrderQty;
            set
            {
                if (_OrderQty != value)
                {
                    _OrderQty = value;
                    OnPropertyChanged(nameof(OrderQty));
                }
            }
        }

        public void Insert(Result result)
        {
            try
            {
                lock (ResultsLock)
                {
                    // Inserting at index 0 keeps the newest result at the top of the list.
                    this.Results.Insert(0, result);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Holds one order outcome: the trigger type, price, quantity, message, the built order,
        /// its instance and the server reply. When no order was built, it holds only Error.
        /// </summary>
        public class Result : ViewModelBase
        {
            protected TriggerType _Type;
            public TriggerType Type
            {
                get => _Type;
                set
                {
                    if (_Type != value)
                    {
                        _Type = value;
                        OnPropertyChanged(nameof(Type));
                    }
                }
            }
            protected string _Error;
            public string Error
            {
                get => _Error;
                set
                {
                    if (_Error != value)
                    {
                        _Error = value;
                        OnPropertyChanged(nameof(Error));
                    }
                }
            }
            protected double _Price;
            public double Price
            {
                get => _Price;
                set
                {
                    if (_Price != value)
                    {
                        _Price = value;
                        OnPropertyChanged(nameof(Price));
                    }
                }
            }
            protected int _Qty;
            public int Qty
            {
                get => _Qty;
                set
                {
                    if (_Qty != value)
                    {
                        _Qty = value;
                        OnPropertyChanged(nameof(Qty));
                    }
                }
            }

            /// <summary>
            /// Amt is computed on each read, for example Price 10.5 × Qty 200 gives 2100. The Price
            /// and Qty setters raise only their own names, so no change notice is raised for Amt.
            /// </summary>
            public double Amt
            {
                get => Price * Qty;
            }

            /// <summary>
            /// Session.Sub sets this only when the batch reply count matches the number of orders.
            /// Otherwise it stays null.
            /// </summary>
            public Common.ServerResult ServerResult
            {
                get; internal set;
            }


            protected string _Msg;
            public string Msg
            {
                get => _Msg;
                set
                {
                    if (_Msg != value)
                    {
                        _Msg = value;
                        OnPropertyChanged(nameof(Msg));
                    }
                }
            }

            public OrderParamViewModel Order
            {
                get; internal set;
            }
            public Instance Instance
            {
                get; internal set;
            }
            /// <summary>
            /// Msg is added first with a trailing comma, if present. If Error is set, only the
            /// error follows. Otherwise the line gives the trigger description, price, quantity and
            /// amount with two decimals, for example "…,Price:10.50,Qty:200.00,Amt:2100.00,". The
            /// server reply follows when one was attached.
            /// </summary>
            public override string ToString()
            {
                string ret = "";
                if (!string.IsNullOrEmpty(Msg)) ret += Msg + ",";
                if (string.IsNullOrEmpty(Error))
                {
                    var msg = $"{Helpers.GetCustomAttributeDescriptionEx(Type).GetResource()},Price:{Price:f2},Qty:{Qty:f2},Amt:{Amt:f2},"
                            ;
                    if (ServerResult == null)
                        return ret + msg;
                    return ret + msg + $"{ServerResult}";
                }
                else
                    return ret + Error;

            }
        }
    }
}
