/*
 * Delivers tick-by-tick match details to MatchDetailReceiver objects, turning each
 * CATSBizMatchDetail into a MatchDetailViewModel and passing it to the receiver's Callback.
 * SubMatchDetail registers a receiver in the weak-reference list, replays the details the manager
 * already holds for its symbol, then subscribes that symbol with SubCallback as the push handler.
 * Changing a receiver's Symbol raises SymbolChanged, which moves the feed subscription and replays
 * the new symbol's details. SubCallback matches each pushed detail against every live receiver's
 * current symbol, prunes collected receivers, and unsubscribes the symbol when no live receiver
 * wants it.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.CATSAdapter
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 逐笔成交数据适配
    /// </summary>
    internal class CATSMatchDetailAdapter
    {
        /// <summary>
        /// Holds every receiver, keyed by the symbol it had when subscribed. Entries are weak
        /// references, so a view that is collected drops out without unsubscribing. Item1 is not
        /// updated when the symbol changes, so matching always reads target.Symbol instead. The
        /// feed thread reads it while the UI thread changes it, so it is changed and copied only
        /// under its own lock, and walked as a copy.
        /// </summary>
        private static readonly List<Tuple<string, WeakReference<MatchDetailReceiver>>> _ReceiverList
            = new List<Tuple<string, WeakReference<MatchDetailReceiver>>>();

        /// <summary>
        /// 成交性质转为Text描述
        /// </summary>
        private static string ConvertPropToText(int prop, string sSymbol)
        {
            // Maps the match property code to display text: 1 gives "B", 2 gives "S", 3 and any
            // code outside 1 to 11 give an empty string, and 4 to 11 return the Res_ strings below
            // unchanged.
            string strResult = string.Empty;
            switch (prop)
            {
                case 1:
                    strResult = "B";
                    break;
                case 2:
                    strResult = "S";
                    break;
                case 3:
                    strResult = "";
                    break;
                case 4:
                    strResult = "Res_OpenMore";
                    break;
                case 5:
                    strResult = "Res_ShortOpening";
                    break;
                case 6:
                    strResult = "Res_StrippedOfPartyMembershipAndExpelledFromPublicOffice";
                    break;
                case 7:
                    strResult = "Res_Duoping";
                    break;
                case 8:
                    strResult = "Res_ShortClosing";
                    break;
                case 9:
                    strResult = "Res_DoubleLevel";
                    break;
                case 10:
                    strResult = "Res_ChangeMore";
                    break;
                case 11:
                    strResult = "Res_AirExchange";
                    break;
                default:
                    strResult = string.Empty;
                    break;
            }
            return strResult;
        }

        /// <summary>
        /// Signature of MatchDetailReceiver.SymbolChanged; sender is the receiver whose symbol
        /// changed.
        /// </summary>
        public delegate void SymbolChangeHandler(object sender, SymbolEventArgs arg);

        /// <summary>
        /// 标的变更通知
        /// </summary>
        public class SymbolEventArgs : EventArgs
        {
            /// <summary>
            /// 旧的标的
            /// </summary>
            public string OldSymbol { get; set; }
            /// <summary>
            /// 新的标的
            /// </summary>
            public string NewSymbol { get; set; }
        }

        /// <summary>
        /// 明细接收器
        /// </summary>
        public class MatchDetailReceiver
        {
            private string _Symbol;
            public event SymbolChangeHandler SymbolChanged;

            /// <summary>
            /// 标的
            /// </summary>
            public string Symbol
            {
                get { return _Symbol; }
                set
                {
                    // Assigning the same symbol again raises nothing and so causes no
                    // resubscription; the old value is captured before the field is overwritten so
                    // handlers see both symbols.
                    if (_Symbol != value)
                    {
                        string oldSymbol = _Symbol;
                        _Symbol = value;
                        if (this.SymbolChanged != null)
                        {
                            this.SymbolChanged(this, new SymbolEventArgs() { OldSymbol = oldSymbol, NewSymbol = _Symbol });
                        }
                    }
                }
            }
            /// <summary>
            /// 回调
            /// </summary>
            public Action<MatchDetailViewModel> Callback { get; set; }
        }

        /// <summary>
        /// 订阅标的逐笔成交
        /// </summary>
        public static void SubMatchDetail(MatchDetailReceiver receiver)
        {
            if (receiver == null)
            {
                return;
            }
            // Order matters: adding the entry before subscribing means the first push already
            // finds this receiver, whereas SubCallback finding none would unsubscribe the symbol
            // again; the handler is attached next so later symbol changes are followed.
            lock (_ReceiverList)
            {
                _ReceiverList.Add(new Tuple<string, WeakReference<MatchDetailReceiver>>(receiver.Symbol, new WeakReference<MatchDetailReceiver>(receiver)));
            }
            // Calling this twice for one receiver adds a second entry and a second handler.
            receiver.SymbolChanged += receiver_SymbolChanged;
            DoExistingReceive(receiver);
            SubMatchDetail(receiver.Symbol);
        }

        /// <summary>
        /// 取消订阅标的逐笔成交
        /// </summary>
        public static void UnsubMatchDetail(MatchDetailReceiver receiver)
        {
            if (receiver == null)
            {
                return;
            }
            Tuple<string, WeakReference<MatchDetailReceiver>>[] receivers;
            lock (_ReceiverList)
            {
                // Walks a copy so other threads can change the list during the scan.
                receivers = _ReceiverList.ToArray();
            }
            foreach (Tuple<string, WeakReference<MatchDetailReceiver>> tuple in receivers)
            {
                MatchDetailReceiver target;
                if (tuple.Item2.TryGetTarget(out target) && target == receiver)
                {
                    // Unsubscribes the receiver's current symbol, not Item1, then removes only the
                    // first entry holding this receiver.
                    UnSubMatchDetail(receiver.Symbol);
                    lock (_ReceiverList)
                    {
                        _ReceiverList.Remove(tuple);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// 消息通知接收器标的变更
        /// </summary>
        private static void receiver_SymbolChanged(object sender, SymbolEventArgs e)
        {
            // Moves the feed subscription from the old symbol to the new one, replaying the new
            // symbol's cached details before subscribing it; empty or restricted symbols are
            // skipped by the private helpers.
            UnSubMatchDetail(e.OldSymbol);
            DoExistingReceive(sender as MatchDetailReceiver);
            SubMatchDetail(e.NewSymbol);
        }

        private static void DoExistingReceive(MatchDetailReceiver receiver)
        {
            // Passes each detail the manager already holds for the symbol through DoReceive, in
            // the order the list returns them.
            CATSBizManager.GetInstance().GetCatsMDManager()
                .GetMatchDetail(receiver.Symbol)
                .ForEach(x => DoReceive(receiver, x));
        }

        /// <summary>
        /// 回调函数
        /// </summary>
        private static void DoReceive(MatchDetailReceiver receiver, CATSBizMatchDetail detail)
        {
            // Without a Callback no view model is built.
            if (receiver.Callback == null)
            {
                return;
            }
            // Display volumes are divided by the symbol's volume unit and rounded: volume 1500
            // with VolUnit 100 shows 15; a price precision of 3 becomes the format "f3".
            ModelPankouFormat pankouFormat = new ModelPankouFormat().GetPankouFormat(detail.m_strSymbol);
            string pricePrecision = "f" + WHelper.GetPricePrecision(detail.m_strSymbol).ToString();
            // m_nTime is integer-divided by 1000 before conversion, so its last three digits are
            // dropped.
            MatchDetailViewModel newVM = new MatchDetailViewModel()
            {
                Time = WHelper.IntToDatetime(detail.m_nDate, detail.m_nTime / 1000),
                Price = new UIPrice(detail.m_dblPrice, WHelper.GetCommodityPreclosePrice(detail.m_strSymbol), pricePrecision),
                Qty = detail.m_nVolume,
                QtyDisplay = (int)Math.Round(detail.m_nVolume / (double)pankouFormat.VolUnit, 0),
                Increment = detail.m_nIncrePosition,
                IncrementDisplay = (int)Math.Round(detail.m_nIncrePosition / (double)pankouFormat.VolUnit, 0),
                Prop = detail.m_nProp,
                PropText = CATSMatchDetailAdapter.ConvertPropToText(detail.m_nProp, detail.m_strSymbol)
            };
            // The callback runs synchronously on the thread that called DoReceive: the subscribing
            // or symbol-changing thread for replays, the manager's push thread for live details.
            receiver.Callback(newVM);
        }

        /// <summary>
        /// 订阅回调函数
        /// </summary>
        private static void SubCallback(CATSBizMatchDetail detail)
        {

            //本次所有有效订阅
            var invalidReceivers = new List<object>();
            // Becomes true only for a live receiver whose current symbol matches; dead entries
            // never count.
            var hasReceiver = false;
            Tuple<string, WeakReference<MatchDetailReceiver>>[] receivers;
            lock (_ReceiverList)
            {
                receivers = _ReceiverList.ToArray();
            }
            foreach (var tuple in receivers)
            {
                MatchDetailReceiver target;
                if (tuple.Item2.TryGetTarget(out target))
                {
                    // Compares the receiver's current Symbol rather than Item1, so a receiver
                    // whose symbol changed gets details for its new symbol.
                    if (target.Symbol == detail.m_strSymbol)
                    {
                        hasReceiver = true;
                        DoReceive(target, detail);
                    }
                }
                else
                {
                    // Dead entries are only collected here and removed after the loop, under the
                    // lock.
                    invalidReceivers.Add(tuple);
                }
            }

            //清理失效订阅
            if (invalidReceivers.Count > 0)
            {
                lock (_ReceiverList)
                {
                    // Contains matches by Tuple equality, which compares the symbol string and the
                    // same WeakReference instance, so only the collected entries are removed.
                    _ReceiverList.RemoveAll(x => invalidReceivers.Contains(x));
                }
            }

            // A push for a symbol that no live receiver wants unsubscribes it, which also covers
            // receivers collected without a call to UnsubMatchDetail.
            if (hasReceiver == false)
            {
                //标的无订阅者了，取消订阅标的
                UnSubMatchDetail(detail.m_strSymbol);
            }
        }

        /// <summary>
        /// 订阅标的逐笔成交
        /// </summary>
        private static void SubMatchDetail(string symbol)
        {
            // Empty or restricted symbols never reach the manager; UnSubMatchDetail applies the
            // same check, so both directions skip the same symbols.
            if (string.IsNullOrEmpty(symbol) || MDRestriction.Singleton.IsRestricted(symbol))
            {
                return;
            }
            try
            {
                CATSBizManager.GetInstance().GetCatsMDManager().SubMatchDetail(symbol, SubCallback, y =>
                {
                    // Return code 0 is logged at debug level; any other code is also reported as
                    // an error in the pop-up center, as are exceptions below.
                    if (y.nRetCode == 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "SubMatchDetailSuccessed:{0}：{1}", symbol, y.sErrorMsg);
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "SubMatchDetailFailed:{0}:{1}", symbol, y.sErrorMsg);
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.ShowInPopCenter, string.Empty, "Transaction details subscription failed", "{0} Transaction details subscription failed:{1}", symbol, y.sErrorMsg);
                    }
                });
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ShowInPopCenter, string.Empty, "Transaction details subscription failed", "{0} Transaction details subscription failed:{1}", symbol, e.ErrorMsg);
            }
        }

        /// <summary>
        /// 取消订阅标的逐笔成交明细
        /// </summary>
        private static void UnSubMatchDetail(string symbol)
        {
            if (string.IsNullOrEmpty(symbol) || MDRestriction.Singleton.IsRestricted(symbol))
            {
                return;
            }
            try
            {
                // Mirrors SubMatchDetail: a nonzero return code or an exception is logged and
                // shown, never rethrown.
                CATSBizManager.GetInstance().GetCatsMDManager().UnSubMatchDetail(symbol, x =>
                {
                    if (x.nRetCode == 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "UnSubMatchDetailSuccessed:{0}：{1}", symbol, x.sErrorMsg);
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "UnSubMatchDetailFailed:{0}:{1}", symbol, x.sErrorMsg);
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.ShowInPopCenter, string.Empty, "Unsubscribing transaction details failed", "{0} Unsubscribing transaction details failed:{1}", symbol, x.sErrorMsg);
                    }
                });
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ShowInPopCenter, string.Empty, "Unsubscribing transaction details failed", "{0} Unsubscribing transaction details failed:{1}", symbol, e.ErrorMsg);
            }
        }
    }
}
