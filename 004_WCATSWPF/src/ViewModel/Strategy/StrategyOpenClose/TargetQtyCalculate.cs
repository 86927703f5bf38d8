/*
 * Computes per-symbol order quantities for one account from a share of its enabled balance. The
 * constructor picks a stock, future or option account view model by account type. Calculate splits
 * the scaled balance across symbols by weight through CalculateAmount and subscribes market data.
 * It then polls every 100 ms until each snapshot has a previous-close value, and turns each amount
 * into a lot-rounded quantity from price and contract multiplier. The quantities, or null on any
 * failure, reach the caller through the callback, either at once or later from the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.Future;
using WCATSWPF.ViewModel.Trade.Option;
using WCATSWPF.ViewModel.Analysis;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    public class TargetQtyCalculate
    {
        private IEnumerable<string> Symbols { get; set; }
        /// <summary>
        /// Optional weights matched to symbols by position; null means equal weights.
        /// </summary>
        private IEnumerable<double> Weights { get; set; }

        private string AcctType { get; set; }

        private string Account { get; set; }

        /// <summary>
        /// Left null for account types other than stock, credit, future and option, which makes
        /// Calculate report null.
        /// </summary>
        private AccountComprehensiveInfoViewModel AccountInfo { get; set; }

        public TargetQtyCalculate(IEnumerable<string> symbolList, string acctType, string account, IEnumerable<double> weights = null)
        {
            this.Symbols = symbolList;
            this.AcctType = acctType;
            this.Account = account;
            this.Weights = weights;
            if (CATSBizBase.IsStockAcct(this.AcctType) || CATSBizBase.IsCreditAcct(this.AcctType))
            {
                this.AccountInfo = new StockAccountComprehensiveInfoViewModel();
            }
            else if (CATSBizBase.IsFutureAcct(this.AcctType))
            {
                this.AccountInfo = new FutureAccountComprehensiveInfoViewModel();
            }
            else if (CATSBizBase.IsOptionAcct(this.AcctType))
            {
                this.AccountInfo = new OptionAccountComprehensiveInfoViewModel();
            }
            if (this.AccountInfo != null)
            {
                this.AccountInfo.SetAccount(this.Account, this.AcctType);
            }
        }

        public void Calculate(double percent, Action<Dictionary<string, int>> callback)
        {
            if (this.Symbols != null && this.Symbols.Count() > 0 && 
                this.AccountInfo != null && this.AccountInfo.CurrentAccountFund != null)
            {
                // The enabled balance is scaled by percent exactly as given; a NaN or non-positive
                // product ends in a null callback.
                double enableBalance = this.AccountInfo.CurrentAccountFund.EnabledBalance * percent;
                if (!double.IsNaN(enableBalance) && enableBalance > 0)
                {
                    Dictionary<string, double> seqList = this.CalculateAmount(enableBalance, this.Symbols.ToList(), this.Weights?.ToList());
                    if (seqList != null)
                    {
                        // Market data subscriptions may fill in later, so the timer waits until
                        // every snapshot has its previous close before sizing. If one is still
                        // missing after about 10 s (e.g. a restricted or unknown symbol), the
                        // wait ends and null is reported.
                        List<BasicMDViewModel> mds = CATSMDSnapshotAdapter.BatchSubCommonMD(this.Symbols.ToList()).ToList();
                        var symbolMdMap = new Dictionary<string, BasicMDViewModel>();
                        // Snapshots are indexed by symbol so each amount can find its price once
                        // all have arrived.
                        mds.ForEach(x => symbolMdMap[x.SymbolFull] = x);
                        DispatcherTimer timer = new DispatcherTimer();
                        timer.Interval = TimeSpan.FromMilliseconds(100);
                        int ticks = 0;
                        timer.Tick += (o, e) =>
                        {
                            // The timeout check runs before the completion check, so once more
                            // than 100 ticks pass with data still missing, null is reported
                            // instead of quantities.
                            if (mds.Count > 0 && ++ticks > 100)
                            {
                                timer.Stop();
                                callback?.Invoke(null);
                                return;
                            }
                            if (mds.Count == 0)
                            {
                                timer.Stop();
                                Dictionary<string, int> dict = new Dictionary<string, int>();
                                foreach (var seq in seqList)
                                {
                                    var symbol = seq.Key;
                                    var amount = seq.Value;
                                    var md = symbolMdMap[symbol];
                                    // Cjjj is used when present and not NaN, otherwise Zrsp; with
                                    // neither, the symbol gets quantity 0.
                                    double price = (md.Cjjj != null && !md.Cjjj.IsNaN) ? md.Cjjj.Value :
                                                    ((md.Zrsp != null && !md.Zrsp.IsNaN) ? md.Zrsp.Value : double.NaN);
                                    if (double.IsNaN(price))
                                    {
                                        dict[symbol] = 0;
                                    }
                                    else
                                    {
                                        //期货期权最后价格可能为零值或空值
                                        if (price == 0D)
                                        {
                                            // A zero price is replaced by
                                            // GetCommodityPreclosePrice; if that is also zero, the
                                            // quantity is 0.
                                            price = WHelper.GetCommodityPreclosePrice(symbol);
                                        }
                                        if (price != 0D)
                                        {
                                            // For example, amount 50000, price 12.3 and multiplier
                                            // 1 give 4065 after truncation, and a lot size of 100
                                            // lowers it to 4000.
                                            double multiplier = CATSBizBase.GetCommodityMultiplier(symbol, this.AcctType);
                                            //得到数量
                                            int qty = (int)(amount / (price * multiplier));
                                            //对数量向一手的倍数方向取整
                                            qty = qty - qty % (int)CATSBizBase.GetCommodityLotSize(symbol, this.AcctType);
                                            dict[symbol] = qty;
                                        }
                                        else
                                        {
                                            dict[symbol] = 0;
                                        }
                                    }
                                }
                                callback?.Invoke(dict);
                            }
                            // mds keeps only snapshots still lacking Zrsp and is filtered at the
                            // end of each tick, so the first tick always sees the full list and
                            // completion comes on the tick after the filter finds none missing.
                            mds = mds.Where(x => x.Zrsp == null).ToList();
                        };
                        timer.Start();
                        // Returning here hands the result to the timer; only paths that start no
                        // timer fall through to the immediate null.
                        return;
                    }
                }
            }
            callback?.Invoke(null);
        }

        private Dictionary<string, double> CalculateAmount(double enableBalance, List<string> symbols, List<double> weights)
        {
            // Splits enableBalance in proportion to weights; for example, 90000 over three symbols
            // with the default weight of 100 each gives 30000 apiece, and weights 1 and 3 on 80000
            // give 20000 and 60000.
            if (double.IsNaN(enableBalance) || enableBalance <= 0 || symbols == null)
            {
                return null;
            }
            if (weights == null)
            {
                weights = new List<double>();
                foreach (var item in symbols)
                {
                    weights.Add(100);
                }
            }
            // A weight count different from the symbol count, or weights summing to zero, yields
            // null.
            if (weights.Count != symbols.Count)
            {
                return null;
            }
            double totalWeight = weights.Sum();
            if (totalWeight == 0)
            {
                return null;
            }
            var dict = new Dictionary<string, double>();
            for (int i = 0; i < symbols.Count; ++i)
            {
                // A repeated symbol keeps only its last share, although its weight is counted once
                // per occurrence in the total.
                dict[symbols[i]] = (weights[i] / totalWeight) * enableBalance;
            }
            return dict;
        }
    }
}
