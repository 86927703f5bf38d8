/*
 * Keeps one shared quote view model and one order-book view model per symbol, and counts how many
 * callers hold each kind. The first subscription of either kind creates both view models together
 * and asks the channel for the symbol's feed. Unsubscribing lowers the count for that kind, and
 * once both counts are zero both view models are dropped and the channel unsubscribes. Feed
 * messages arrive through OnUpdate, which fills the matching quote view model and then the
 * matching book view model and posts NotifyUpdate to the WPF dispatcher. One lock object guards
 * all four dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.ViewModel;
using CATSBizManager_CSharp;
using System.Windows;
using WCATSWPF.Helper;
using WCATSWPF.Common;
using System.Windows.Threading;

namespace WCATSWPF.CATSAdapter {
    class MDContainer {
        /// <summary>
        /// May be null. Every channel call checks for null first, so the container still tracks
        /// view models and counts without a channel.
        /// </summary>
        public IMDChannel Channel { get; set; }

        /// <summary>
        /// Monitor locks are reentrant on the same thread, so the unsubscribe methods can call
        /// UnSubIfNecessary while already holding this lock without deadlocking.
        /// </summary>
        private object _Mutext = new object();

        public MDContainer(IMDChannel channel) {
            this.Channel = channel;
        }

        /// <summary>
        /// Leaves Channel null until it is assigned. Symbols subscribed before then get view models
        /// but no SubMD call, and nothing here subscribes them again later.
        /// </summary>
        public MDContainer() { }


        /// <summary>
        /// Per-kind holder counts. Entries are set back to 0 rather than removed, so a later
        /// subscription counts up again from 0.
        /// </summary>
        private readonly IDictionary<string, int> _CommonMDReferenceCount = new Dictionary<string, int>();
        private readonly IDictionary<string, int> _BidAskReferenceCount = new Dictionary<string, int>();
        /// <summary>
        /// The two view-model maps always hold the same keys, because Sub adds to both and
        /// UnSubIfNecessary removes from both.
        /// </summary>
        private readonly IDictionary<string, CommonMDViewModel> _CommonMDViewModelMap = new Dictionary<string, CommonMDViewModel>();
        private readonly IDictionary<string, BidAskBookViewModel> _BidAskBookViewModelMap = new Dictionary<string, BidAskBookViewModel>();

        /// <summary>
        /// Type 1 counts a quote holder; any other value counts a book holder. needSubData is true
        /// only when the symbol is in neither map yet. For example, SubCommonMD("X") creates both
        /// view models and returns true, then SubBidAsk("X") only raises the book count to 1 and
        /// returns false, so the feed is requested once.
        /// </summary>
        private object Sub(string symbolFull, int type, out bool needSubData) {
            lock (_Mutext) {
                needSubData = false;
                if (!_CommonMDViewModelMap.ContainsKey(symbolFull)) {
                    _CommonMDViewModelMap[symbolFull] = new CommonMDViewModel(symbolFull);
                    _BidAskBookViewModelMap[symbolFull] = new BidAskBookViewModel(symbolFull);
                    needSubData = true;
                }
                if (type == 1) {
                    if (_CommonMDReferenceCount.ContainsKey(symbolFull)) {
                        _CommonMDReferenceCount[symbolFull] += 1;
                    } else {
                        _CommonMDReferenceCount[symbolFull] = 1;
                    }
                    return _CommonMDViewModelMap[symbolFull];
                } else {
                    if (_BidAskReferenceCount.ContainsKey(symbolFull)) {
                        _BidAskReferenceCount[symbolFull] += 1;
                    } else {
                        _BidAskReferenceCount[symbolFull] = 1;
                    }
                    return _BidAskBookViewModelMap[symbolFull];
                }
            }
        }

        /// <summary>
        /// Removes both view models only when neither kind has a positive count, whether the entry
        /// is missing or zero. A true result tells the caller to unsubscribe the feed. A later Sub
        /// for the same symbol builds fresh instances, so any old references held elsewhere stop
        /// receiving updates.
        /// </summary>
        private bool UnSubIfNecessary(string symbolFull) {
            lock (_Mutext){
                if ((!_CommonMDReferenceCount.ContainsKey(symbolFull) || _CommonMDReferenceCount[symbolFull] == 0) &&
                    (!_BidAskReferenceCount.ContainsKey(symbolFull) || _BidAskReferenceCount[symbolFull] == 0)) {
                    _CommonMDViewModelMap.Remove(symbolFull);
                    _BidAskBookViewModelMap.Remove(symbolFull);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Every caller for a symbol gets the same instance. The channel is asked only on first
        /// creation, and only when the new view model is not restricted. Sub releases the lock
        /// before the channel call.
        /// </summary>
        public CommonMDViewModel SubCommonMD(string symbolFull) {
            bool isNew;
            var vm = (CommonMDViewModel) Sub(symbolFull, 1, out isNew);
            if (isNew && !vm.IsRestricted && Channel!=null) {
                Channel.SubMD(symbolFull);
            }
            return vm;
        }
        
        /// <summary>
        /// Uses the same SubMD feed as quotes, because a single feed message fills both view-model
        /// kinds.
        /// </summary>
        public BidAskBookViewModel SubBidAsk(string symbolFull) {
            bool isNew;
            var vm = (BidAskBookViewModel)Sub(symbolFull, 2, out isNew);
            if (isNew && !vm.IsRestricted && Channel!=null) {
                Channel.SubMD(symbolFull);
            }
            return vm;
        }

        /// <summary>
        /// Returns view models in input order. A repeated symbol is counted once per occurrence but
        /// sent to the channel only once. For example, ["A","A","B"] with nothing held gives A a
        /// count of 2 and B a count of 1, and a single BatchSubMD(["A","B"]) call. A null or empty
        /// list returns an empty list and never touches the channel.
        /// </summary>
        public List<CommonMDViewModel> BatchSubCommonMD(IList<string> symbols) {
            var ret = new List<CommonMDViewModel>();
            if (symbols == null || symbols.Count == 0) return ret;
            var realSubs = new List<string>();
            foreach(var symbol in symbols) {
                bool isNew;
                var vm = (CommonMDViewModel)Sub(symbol, 1, out isNew);
                ret.Add(vm);
                if (isNew && !vm.IsRestricted) realSubs.Add(symbol);
            }

            if(Channel != null && realSubs.Count > 0) {
                Channel.BatchSubMD(realSubs);
            }
            return ret;
        }

        /// <summary>
        /// Same flow as BatchSubCommonMD, but it raises the book counts and returns book view
        /// models.
        /// </summary>
        public List<BidAskBookViewModel> BatchSubBidAsk(IList<string> symbols) {
            var ret = new List<BidAskBookViewModel>();
            if (symbols == null || symbols.Count == 0) return ret;
            var realSubs = new List<string>();
            foreach (var symbol in symbols) {
                bool isNew;
                var vm = (BidAskBookViewModel)Sub(symbol, 2, out isNew);
                ret.Add(vm);
                if (isNew && !vm.IsRestricted) realSubs.Add(symbol);
            }

            if (Channel != null && realSubs.Count > 0) {
                Channel.BatchSubMD(realSubs);
            }
            return ret;
        }

        /// <summary>
        /// A null view model is ignored, and anything else is routed through the batch path.
        /// </summary>
        public void UnSubCommonMD(CommonMDViewModel vm) {
            if (vm == null) return;
            BatchUnSubCommonMD(new List<CommonMDViewModel>() { vm });
        }

        /// <summary>
        /// Finds each view model's symbol by reference equality, scanning the map. A view model
        /// that is no longer in the map is skipped. Counts stop at zero rather than going negative.
        /// Unlike the subscribe side, the channel unsubscribe happens while the lock is still held.
        /// </summary>
        public void BatchUnSubCommonMD(IList<CommonMDViewModel> mds) {
            lock(_Mutext){
                if (mds == null || mds.Count==0)return;
                var notUsedMD = new List<string>();
                foreach (var md in mds) {
                    foreach (var pair in _CommonMDViewModelMap) {
                        if (pair.Value == md) {
                            // Example: a count of 2 becomes 1 and nothing is removed. A count of 1
                            // becomes 0, and removal then depends on the book count also being
                            // zero.
                            _CommonMDReferenceCount[pair.Key] = _CommonMDReferenceCount[pair.Key] == 0 ? 0 : _CommonMDReferenceCount[pair.Key] - 1;
                            // Restricted view models skip removal and channel unsubscription,
                            // matching the subscribe side, which never sends restricted symbols to
                            // the channel.
                            if (!pair.Value.IsRestricted && UnSubIfNecessary(pair.Key))
                                notUsedMD.Add(pair.Key);
                            // UnSubIfNecessary may just have removed this key from the map being
                            // enumerated. Breaking at once keeps the enumerator from advancing
                            // over a modified dictionary.
                            break;
                        }
                    }
                }
                if (Channel != null && notUsedMD.Count > 0)
                    Channel.BatchUnsubMD(notUsedMD);
            }
        }

        public void UnSubBidAsk(BidAskBookViewModel vm) {
            if (vm == null) return;
            BatchUnSubBidAsk(new List<BidAskBookViewModel>() { vm });
        }

        /// <summary>
        /// Mirror of BatchUnSubCommonMD for book view models. Removal still requires the quote
        /// count to be zero as well.
        /// </summary>
        public void BatchUnSubBidAsk(IList<BidAskBookViewModel> vms) {
            lock(_Mutext)
              {
                if (vms == null || vms.Count==0)return;
                var notUsedMD = new List<string>();
                foreach (var md in vms) {
                    foreach (var pair in _BidAskBookViewModelMap) {
                        if (pair.Value == md) {
                            _BidAskReferenceCount[pair.Key] = _BidAskReferenceCount[pair.Key] == 0 ? 0 : _BidAskReferenceCount[pair.Key] - 1;
                            if (!pair.Value.IsRestricted && UnSubIfNecessary(pair.Key))
                                notUsedMD.Add(pair.Key);
                            // Leaves the loop right after a possible removal so the modified
                            // dictionary is not enumerated further.
                            break;
                        }
                    }
                }
                if (Channel != null && notUsedMD.Count > 0)
                    Channel.BatchUnsubMD(notUsedMD);
            }
          }


        /// <summary>
        /// Does nothing unless the symbol has a quote view model. All fields are written under the
        /// lock on the calling thread, and only the change notification is moved to the UI thread.
        /// </summary>
        private void UpdateCommonMD(CATSBizMarketData md) {
            lock (_Mutext) {
                foreach (var pair in _CommonMDViewModelMap) {
                    if (pair.Key == md.m_strSymbol) {
                        var vm = pair.Value;
                        try {
                            // A time string that is not in integer format gives 0.
                            vm.Time = int.Parse(md.m_strTime);
                        } catch (FormatException) {
                            vm.Time = 0;
                        }
                        var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(md.m_strSymbol);
                        var preDismutation = CATSBizBase.GetCommodityMultiplier(commodity, "");
                        bool isBzz = commodity != null && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS;
                        bool isBzzSh = isBzz && commodity.m_strExchange == "SH";
                        var cjslMultiplier = CATSBizBase.GetCommodityLotSize(commodity, "");
                        // Builds a numeric format string from the commodity's precision. For
                        // example, a precision of 3 gives "f3".
                        var priceDecimal = string.Format("f{0}", WHelper.GetPricePrecision(commodity));
                        // Writes a debug log entry only for asset types other than "1" and "2".
                        if (md.m_strAssetType !="1" && md.m_strAssetType != "2")
                        WHelper.AppendEventLog(Const.LogLevel.Debug, $"MDContainer.cs md.m_dblChg:{md.m_dblChg}, md.m_strSymbol:{md.m_strSymbol}, md.m_dblChgPct:{md.m_dblChgPct}");
                        
                        // The reference price for comparisons is the previous settlement for the
                        // listed commodity types, and the previous close for all others.
                        var lastClosePrice = commodity!=null && (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_IF || commodity.m_strCommodityType == CATSBizBase.COM_TYPE_CF || commodity.m_strCommodityType == CATSBizBase.COM_TYPE_TF ||
                            commodity.m_strCommodityType == CATSBizBase.COM_TYPE_SO || commodity.m_strCommodityType == "09" ||  commodity.m_strCommodityType == "0O") 
                            ? md.m_dblPrevSettlement : md.m_dblPrevClosePrice;
                        // Always displays the previous close, even when the reference price is the
                        // settlement.
                        vm.Zrsp = new UIPrice(md.m_dblPrevClosePrice, lastClosePrice, priceDecimal);

                        // A zero price from the feed means no data. It becomes NaN and displays as
                        // "--".
                        vm.Jrkp = md.m_dblOpenPrice != 0d? new UIPrice(md.m_dblOpenPrice, lastClosePrice, priceDecimal) : new UIPrice(double.NaN){NAString = "--"};

                        vm.Zgcj = md.m_dblHighPrice != 0d? new UIPrice(md.m_dblHighPrice, lastClosePrice, priceDecimal) : new UIPrice(double.NaN) {NAString = "--"};

                        vm.Zdcj = md.m_dblLowPrice != 0d? new UIPrice(md.m_dblLowPrice, lastClosePrice, priceDecimal) :new UIPrice(double.NaN){NAString = "--"};

                        vm.Zjcj = md.m_dblLastPrice != 0d? new UIPrice(md.m_dblLastPrice, lastClosePrice, priceDecimal) :  new UIPrice(double.NaN){NAString = "--"} ;

                        // Example: last 10.50 against reference 10.00 gives 0.50. If either value
                        // is zero, "--" is shown instead.
                        vm.ZD = md.m_dblLastPrice == 0d || lastClosePrice == 0d
                            ? new UIPrice(double.NaN) { NAString = "--" }
                            : new UIPrice(md.m_dblLastPrice - lastClosePrice, 0, priceDecimal);

                        // Example: (10.50 - 10.00) / 10.00 = 0.05, rounded to 4 places and shown
                        // with "p2" as 5.00%.
                        var zdf = md.m_dblLastPrice != 0d && lastClosePrice != 0d? Math.Round((md.m_dblLastPrice - lastClosePrice) / lastClosePrice , 4) : double.NaN;
                        vm.ZDF = new UIPrice(zdf, 0, "p2") {NAString = "--"};

                        // Shanghai bond volume is multiplied by 10 and paired with 10. For
                        // example, 300 becomes 3000. KCB and Shanghai index volumes are divided by
                        // 100. All other volumes pass through with the lot size.
                        vm.Cjsl = new UICjl((isBzzSh? md.m_nVolume * 10 : ((WHelper.IsKCBSymbol(md.m_strSymbol) || WHelper.IsSHIndexSymbol(md.m_strSymbol))?(md.m_nVolume / 100d) : md.m_nVolume)), isBzz?10 : cjslMultiplier);

                        vm.Cjje = new UICjl(md.m_dblTurnover, cjslMultiplier);

                        // Index commodities and the GZNHG bond subtype never show an average trade
                        // price.
                        if (commodity != null && (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_INDEX || (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG))) {
                                vm.Cjjj = new UIPrice(double.NaN) { NAString = "--" };
                        } else {
                            // Example: turnover 1,000,000 over volume 10,000 with multiplier 1
                            // gives 100. Zero volume shows "--", which avoids dividing by zero.
                            vm.Cjjj = md.m_nVolume == 0? new UIPrice(double.NaN) { NAString = "--" } : new UIPrice(md.m_dblTurnover / ((isBzzSh? md.m_nVolume * 10 : md.m_nVolume) * preDismutation) ,lastClosePrice, priceDecimal);
                        }

                        vm.ZTJ = md.m_dblHighLimited != 0d? new UIPrice(md.m_dblHighLimited, lastClosePrice, priceDecimal) : new UIPrice(double.NaN){NAString = "--"};

                        vm.DTJ = md.m_dblLowLimited != 0d? new UIPrice(md.m_dblLowLimited, lastClosePrice, priceDecimal) : new UIPrice(double.NaN){NAString = "--"};


                        // Share-based figures are filled only for stocks and funds. Every other
                        // type has them cleared in the else branch below.
                        if (commodity!=null && ((commodity.m_strCommodityType == CATSBizBase.COM_TYPE_STOCK) || commodity.m_strCommodityType == CATSBizBase.COM_TYPE_FUND)) {
                            if (commodity.m_nCirculationVol != 0) {
                                // Market value is circulating volume times the last price, falling
                                // back to the reference price when last is zero. A "--" string on
                                // the commodity forces "--".
                                vm.CirculationMarketValue = commodity.m_sCirculationVol == "--" ? new UICjl(double.NaN, cjslMultiplier) { NAString = "--" } : (md.m_dblLastPrice == 0 ? new UICjl(commodity.m_nCirculationVol * lastClosePrice, cjslMultiplier) : new UICjl(commodity.m_nCirculationVol * md.m_dblLastPrice, cjslMultiplier));
                                vm.CirculationVol = commodity.m_sCirculationVol == "--" ? new UICjl(double.NaN, 1) { NAString = "--" } : new UICjl(commodity.m_nCirculationVol, 1);
                                // Example: volume 5,000 over 1,000,000 circulating shares gives
                                // 0.005, shown as 0.50%.
                                vm.HSL = commodity.m_sCirculationVol == "--" ? new UIPrice(double.NaN) { NAString = "--" } : new UIPrice(md.m_nVolume / (double)commodity.m_nCirculationVol, md.m_nVolume / (double)commodity.m_nCirculationVol, "p2");

                            } else {
                                vm.CirculationVol = new UICjl(double.NaN, 1) { NAString = "--" };
                                vm.CirculationMarketValue = new UICjl(double.NaN, cjslMultiplier) { NAString = "--" };
                                vm.HSL = new UIPrice(double.NaN);
                            }

                            // The total-volume string must be non-empty, not "0" and parse as a
                            // double before it is used.
                            if (!string.IsNullOrEmpty(commodity.m_sTotalVol) && commodity.m_sTotalVol != "0" && commodity.m_sTotalVol.IsDouble()) {
                                var totalVol = commodity.m_sTotalVol.ToDouble(-1);
                                vm.TotalVol = new UICjl(totalVol, 1);
                                vm.TotalMarketValue = md.m_dblLastPrice == 0d? new UICjl(totalVol * lastClosePrice, cjslMultiplier) : new UICjl(totalVol * md.m_dblLastPrice, cjslMultiplier);
                            } else {
                                vm.TotalVol = new UICjl(double.NaN, 1) {NAString = "--"};
                                vm.TotalMarketValue = new UICjl(double.NaN,cjslMultiplier) { NAString = "--" };
                            }

                            // For BJ, a failed lookup shows "--", while a successful lookup with
                            // an empty value keeps the previous ZSSSL.
                            if (commodity.m_strExchange == "BJ") {
                                string strZSSSL;
                                if (WHelper.GetBJZSSSL(commodity.m_strExt, out strZSSSL))
                                {
                                    if (!(String.IsNullOrEmpty(strZSSSL)))
                                    {
                                        vm.ZSSSL = new UICjl(strZSSSL.ToDouble(-1), 1);
                                    }
                                }
                                else
                                {
                                    vm.ZSSSL = new UICjl(double.NaN, 1) { NAString = "--" };
                                }
                            }
                        } else {
                            vm.CirculationVol = new UICjl(double.NaN, 1) {NAString = "--"};
                            vm.TotalVol = new UICjl(double.NaN, 1) { NAString = "--" };
                            vm.CirculationMarketValue = new UICjl(double.NaN, cjslMultiplier) { NAString = "--" };
                            vm.TotalMarketValue = new UICjl(double.NaN,cjslMultiplier) { NAString = "--" };
                            vm.HSL = new UIPrice(double.NaN);
                        }

                        vm.SYL = commodity!=null && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_STOCK? new UIPrice(md.m_dblPeRatio1) : new UIPrice(double.NaN);

                        // Example: (11.00 - 9.50) / 10.00 = 0.15, shown as 15.00%. A zero high or
                        // low shows "--".
                        vm.PriceZDRange = md.m_dblHighPrice == 0d || md.m_dblLowPrice == 0d? new UIPrice(double.NaN){NAString = "--"} : new UIPrice((md.m_dblHighPrice - md.m_dblLowPrice)/lastClosePrice, 0, "p2");

                        // Depends on Zjcj and Cjjj having been set earlier in this method, so this
                        // step must stay after them.
                        if (!vm.Zjcj.IsNaN && !vm.Cjjj.IsNaN) {
                            vm.CurrentPriceOffset = new UIPrice(vm.Zjcj.Value - vm.Cjjj.Value, 0);
                        } else {
                            vm.CurrentPriceOffset = new UIPrice(Double.NaN);
                        }

                        // Keeps running extremes in the view model across updates. For example,
                        // offsets 0.2, -0.1 and 0.3 leave max 0.3 and min -0.1. A null max means
                        // no update has set them yet, and the first valid offset seeds both.
                        if (!vm.CurrentPriceOffset.IsNaN) {
                            if (vm.MaxPriceOffset == null) {
                                vm.MaxPriceOffset = new UIPrice(vm.CurrentPriceOffset.Value, 0);
                                vm.MinPriceOffset = new UIPrice(vm.CurrentPriceOffset.Value, 0);
                            } else {
                                if (vm.MaxPriceOffset.IsNaN) {
                                    vm.MaxPriceOffset = new UIPrice(vm.CurrentPriceOffset.Value, 0);
                                } else {
                                    vm.MaxPriceOffset = new UIPrice(Math.Max(vm.CurrentPriceOffset.Value, vm.MaxPriceOffset.Value), 0);
                                }

                                if (vm.MinPriceOffset.IsNaN) {
                                    vm.MinPriceOffset = new UIPrice(vm.CurrentPriceOffset.Value, 0);
                                } else {
                                    vm.MinPriceOffset = new UIPrice(Math.Min(vm.CurrentPriceOffset.Value, vm.MinPriceOffset.Value), 0);
                                }
                            }
                        } else {
                            // A NaN offset leaves earlier extremes alone and only sets NaN
                            // placeholders if none exist yet.
                            if (vm.MaxPriceOffset == null) {
                                vm.MaxPriceOffset = new UIPrice(double.NaN);
                                vm.MinPriceOffset = new UIPrice(double.NaN);
                            }
                        }

                        vm.SettlementPrice = md.m_dblSettlement == 0d? new UIPrice(double.NaN) : new UIPrice(md.m_dblSettlement, lastClosePrice, priceDecimal);

                        // Uses the previous settlement as its own reference price.
                        vm.PrevSettlementPrice = md.m_dblPrevSettlement == 0d? new UIPrice(double.NaN) : new UIPrice(md.m_dblPrevSettlement, md.m_dblPrevSettlement, priceDecimal);

                        vm.OpenInterest = new UICjl(md.m_nOpenInterest, cjslMultiplier);

                        vm.PrevOpenInterest = new UICjl(md.m_nPrevOpenInterest, cjslMultiplier);

                        // Example: open interest 1,200 against 1,000 the previous day gives +200.
                        vm.OpenInterestOffset = new UICjl(md.m_nOpenInterest - md.m_nPrevOpenInterest,cjslMultiplier);

                        vm.ZS = new UIPrice(md.m_dblAccer, 0, "p2");

                        vm.WeightedAvgBidPrice = md.m_dblWeightedAvgBidPrice == 0d? new UIPrice(Double.NaN) : new UIPrice(md.m_dblWeightedAvgBidPrice, lastClosePrice);

                        vm.WeightedAvgAskPrice = md.m_dblWeightedAvgAskPrice == 0d? new UIPrice(Double.NaN) :  new UIPrice(md.m_dblWeightedAvgAskPrice, lastClosePrice);

                        vm.IOPV = md.m_dblIOPV == 0d? new UIPrice(Double.NaN) : new UIPrice(md.m_dblIOPV, lastClosePrice, priceDecimal);

                        // The stop checks read only the first book level, so the feed arrays must
                        // have at least one element.
                        vm.IsStop = IsStop(md);

                        vm.IsUpStop = IsUpStop(md);

                        vm.IsDownStop = IsDownStop(md);

                        // Marks the view model as holding real feed data.
                        vm.IsDummyMD = false;

                        // When there is no WPF application, the method returns without notifying,
                        // but the fields above are already updated.
                        var ret = Application.Current;
                        if (ret == null)
                            return;
                        
                        // BeginInvoke queues NotifyUpdate on the UI thread and returns
                        // immediately, so the notification runs after the lock is released.
                        ret.Dispatcher.BeginInvoke(() => { vm.NotifyUpdate(); });
                        // Symbols are unique keys, so the scan stops at the first match.
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Does nothing unless the symbol has a book view model. Here only the IF type uses the
        /// previous settlement as reference, a narrower set than in UpdateCommonMD.
        /// </summary>
        private void UpdateBidAskBook(CATSBizMarketData md) {
            lock (_Mutext)
            {
                foreach (var pair in _BidAskBookViewModelMap) {
                    if (pair.Key == md.m_strSymbol) {
                        var priceDecimal = string.Format("f{0}", WHelper.GetPricePrecision(md.m_strSymbol));
                        var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(md.m_strSymbol);
                        var cjslMultiplier = CATSBizBase.GetCommodityLotSize(commodity, "");
                        var preDismutation = CATSBizBase.GetCommodityMultiplier(commodity, "");

                        var vm = pair.Value;
                        vm.MarketUpdateTime = md.m_strTime;
                        var totalAsk = 0d;
                        var totalBid = 0d;
                        var lastClosePrice = commodity != null && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_IF? md.m_dblPrevSettlement : md.m_dblPrevClosePrice;
                        // Fills only as many rows as both the view model and the feed provide.
                        // Extra view-model rows keep their old values.
                        var count = Math.Min(vm.BidBookItems.Count, md.m_dblBidPrice.Length);
                        bool isBzz = commodity!=null && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS;
                        bool isBzzSh = isBzz && commodity.m_strExchange == "SH";
                        for (var i = 0; i < count; ++i) {
                            var item = vm.BidBookItems[i];
                            item.Price = md.m_dblBidPrice[i] == 0 ? new UIPrice(double.NaN) { NAString = "--" } : new UIPrice(md.m_dblBidPrice[i], lastClosePrice, priceDecimal);
                            var vol = new UICjl(isBzzSh? md.m_nBidVol[i] * 10 : md.m_nBidVol[i], isBzz ? 10 : cjslMultiplier);
                            // Shows the change from the previous update. For example, 500 before
                            // and 800 now gives 300. The first fill shows 0.
                            if (vm.BidBookItems[i].Count == null) {
                                vm.BidBookItems[i].ChangeCountToPreview = new UICjl(0, isBzz ? 10 : cjslMultiplier);
                            } else {
                                vm.BidBookItems[i].ChangeCountToPreview = new UICjl(vol.Value - vm.BidBookItems[i].Count.Value, isBzz ? 10 : cjslMultiplier);
                            }                                

                            vm.BidBookItems[i].Count = vol;
                              
                            // Adds price times volume times multiplier for each level. For
                            // example, 10.0×100 + 9.9×200 with multiplier 1 gives 2980. Zero-price
                            // levels add nothing.
                            totalBid += md.m_dblBidPrice[i] * (isBzzSh ? md.m_nBidVol[i] * 10 : md.m_nBidVol[i]) * preDismutation;
                        }

                        // Repeats the same steps for the ask side, reusing count.
                        count = Math.Min(vm.AskBookItems.Count, md.m_dblAskPrice.Length);
                        for (var i = 0; i < count; ++i) {
                            var item = vm.AskBookItems[i];
                            item.Price = md.m_dblAskPrice[i] == 0 ? new UIPrice(double.NaN) { NAString = "--" } : new UIPrice(md.m_dblAskPrice[i], lastClosePrice, priceDecimal);
                            var vol = new UICjl(isBzzSh? md.m_nAskVol[i] * 10 : md.m_nAskVol[i], isBzz ? 10 : cjslMultiplier);
                            if (vm.AskBookItems[i].Count == null) {
                                vm.AskBookItems[i].ChangeCountToPreview = new UICjl(0, isBzz ? 10 : cjslMultiplier);
                            } else {
                                vm.AskBookItems[i].ChangeCountToPreview = new UICjl(vol.Value - vm.AskBookItems[i].Count.Value, isBzz ? 10 : cjslMultiplier);
                            }

                            vm.AskBookItems[i].Count = vol;
                            totalAsk += md.m_dblAskPrice[i] * (isBzzSh ? md.m_nAskVol[i] * 10 : md.m_nAskVol[i]) * preDismutation;
                        }

                        vm.TotalBidCjje = new UICjl(totalBid, cjslMultiplier);
                        vm.TotalAskCjje = new UICjl(totalAsk, cjslMultiplier);
                        vm.IsDummyMD = false;

                        var ret = Application.Current;
                        if (ret == null)
                            return;
                        
                        ret.Dispatcher.BeginInvoke(() => { vm.NotifyUpdate(); });
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// One feed message updates both view-model kinds. Each method takes the lock separately,
        /// and each does nothing for a symbol it doesn't hold.
        /// </summary>
        public void OnUpdate(CATSBizMarketData data) {
            UpdateCommonMD(data);
            UpdateBidAskBook(data);
        }

        /// <summary>
        /// True when the best bid price, best bid volume, best ask price and best ask volume are
        /// all zero.
        /// </summary>
        private bool IsStop(CATSBizMarketData data) {
            return data.m_dblBidPrice[0] == 0d && data.m_nBidVol[0] == 0 && data.m_dblAskPrice[0] == 0d && data.m_nAskVol[0] == 0;
        }

        /// <summary>
        /// Exact equality between the best bid and the upper limit price.
        /// </summary>
        private bool IsUpStop(CATSBizMarketData data) {
            return data.m_dblBidPrice[0] == data.m_dblHighLimited;
        }
        /// <summary>
        /// Exact equality between the best ask and the lower limit price.
        /// </summary>
        private bool IsDownStop(CATSBizMarketData data) {
            return data.m_dblAskPrice[0] == data.m_dblLowLimited;
        }

        /// <summary>
        /// Returns a copy taken under the lock. It includes symbols held only through book
        /// subscriptions, because Sub creates both view models together.
        /// </summary>
        public List<string> GetSymbols() {
            lock (_Mutext) {
                return _CommonMDViewModelMap.Keys.ToList();
            }
        }

        /// <summary>
        /// Returns a copy of the quote view models taken under the lock, so callers can enumerate
        /// it while updates continue.
        /// </summary>
        public List<CommonMDViewModel> GetMDs() {
            lock(_Mutext){
            return _CommonMDViewModelMap.Values.ToList();
            }
        }



    }
}
