/*
 * Moves each account row toward a goal holding worth a share of that row's Assets, instead of
 * trading a fixed share. The goal quantity is Assets × Percent / (last price × contract
 * multiplier). The trade is the gap between the goal and the current position, taken only in the
 * direction of TradeSide. HundredPercent and Percent mirror each other through the PropertyChanged
 * handler. Only a Percent change rebuilds the rows.
 */
using CATSBizManager_CSharp;
using System;
using System.Linq;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoAccountPositionAdjustInfoToPositionPercent : AlgoAccountPositionAdjustInfo
    {
        /// <summary>
        /// 目标仓位百分比
        /// </summary>
        public double HundredPercent
        {
            get
            {
                return _HundredPercent;
            }
            set
            {
                if (_HundredPercent != value)
                {
                    _HundredPercent = value;
                    OnPropertyChanged("HundredPercent");
                }
            }
        }
        public double Percent
        {
            get
            {
                return _Percent;
            }
            set
            {
                if (_Percent != value)
                {
                    _Percent = value;
                    OnPropertyChanged("Percent");
                }
            }
        }
        /// <summary>
        /// Both start as NaN, meaning no goal entered, so every TargetQty is 0 until a value is
        /// set.
        /// </summary>
        private double _HundredPercent = double.NaN;
        private double _Percent = double.NaN;

        public AlgoAccountPositionAdjustInfoToPositionPercent()
        {
            PropertyChanged += AlgoAccountPositionAdjustInfoToPositionPercent_PropertyChanged;
        }

        private void AlgoAccountPositionAdjustInfoToPositionPercent_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "HundredPercent":
                    {
                        // The sync is skipped only when both are NaN, since NaN never equals
                        // itself and would pass every setter check. Otherwise the mirrored value
                        // comes back equal and the chain ends.
                        if (!double.IsNaN(Percent) || !double.IsNaN(HundredPercent))
                        {
                            Percent = HundredPercent / 100.00;
                        }
                        break;
                    }
                case "Percent":
                    {
                        if (!double.IsNaN(HundredPercent) || !double.IsNaN(Percent))
                        {
                            HundredPercent = Percent * 100.00;
                        }
                        BuildTargetInfo();
                        break;
                    }
                default:
                    break;
            }
        }

        public override void BuildTargetInfo()
        {
            // A single price serves all rows; a price of 0 or less makes every TargetQty 0.
            double lastPrice = WHelper.GetCommodityLastPrice((SymbolFull));
            foreach (var item in TargetInfos)
            {
                item.SymbolFull = SymbolFull;
                item.TradeSide = TradeSide;
                long currQty = 0;
                CATSBizTradeAcctPosition catsPos;
                if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(item.AcctType, item.Acct, SymbolFull, out catsPos))
                {
                    currQty = catsPos.m_nCurrentQty;
                }
                item.CurrentQty = currQty;
                if (!double.IsNaN(Percent) && Percent > 0 && Percent <= 1 && lastPrice > 0)
                {
                    // Goal holding. Example: Assets 1,000,000 × 0.5 / (price 20 × multiplier 100)
                    // = 250, with the cast truncating any fraction.
                    var toPositionQty = (long)(item.Assets * Percent / (lastPrice * CATSBizBase.GetCommodityMultiplier(SymbolFull, item.AcctType)));
                    // The direction comes from the view model's TradeSide. Math.Max(0, …) drops a
                    // gap that would need the opposite side: a buy with 100 held gives 150, while
                    // a sell with 100 held gives max(0, 100 − 250) = 0, so nothing is sold.
                    if (WHelper.IsBuyTradeSide(TradeSide))
                    {
                        item.TargetQty = WHelper.RoundQty(Math.Max(0, toPositionQty - currQty), SymbolFull);
                    }
                    else
                    {
                        item.TargetQty = WHelper.RoundQty(Math.Max(0, currQty - toPositionQty), SymbolFull);
                    }
                }
                else
                {
                    item.TargetQty = 0;
                }
                // TargetQty is already the gap, so this lands on the goal for the chosen side
                // before rounding, e.g. 100 + 150 = 250.
                if (WHelper.IsBuyTradeSide(item.TradeSide))
                {
                    item.TargetPositionQty = item.CurrentQty + item.TargetQty;
                }
                else
                {
                    item.TargetPositionQty = item.CurrentQty - item.TargetQty;
                }
            }
        }
    }
}
