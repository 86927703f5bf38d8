/*
 * Sizes a trade for each account row as a share of that row's own Assets, priced at the symbol's
 * last price times its contract multiplier, and derives the position each account would hold
 * afterwards. HundredPercent (0–100) and Percent (0–1) mirror each other through the
 * PropertyChanged handler registered in the constructor. Percent changes and market-data updates
 * (OnMDUpdate) both end in BuildTargetInfo, which rewrites every row in TargetInfos.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoAccountPositionAdjustInfoByAssetPercent : AlgoAccountPositionAdjustInfo
    {
        /// <summary>
        /// Starts as NaN, meaning no ratio entered; NaN fails the range test in BuildTargetInfo, so
        /// each TargetQty stays 0 until a value is set.
        /// </summary>
        private double _HundredPercent = double.NaN;
        /// <summary>
        /// 按资金百分比 0-100的数值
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
        private double _Percent = double.NaN;
        /// <summary>
        /// 按资金百分比 0-1的数值
        /// </summary>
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

                    BuildTargetInfo();
                }
            }
        }

        public AlgoAccountPositionAdjustInfoByAssetPercent()
            : base()
        {
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AlgoAccountPositionAdjustInfoByAssetPercent_PropertyChanged);
        }

        void AlgoAccountPositionAdjustInfoByAssetPercent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "HundredPercent":
                    {
                        // Skips the sync only when both are NaN. NaN != NaN, so assigning NaN to a
                        // NaN field still passes the setter check and raises the event. Entering
                        // 50 sets Percent to 0.5, whose event sets HundredPercent to 50.0; that
                        // equals the stored value, so the chain stops.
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

        public override void OnMDUpdate()
        {
            BuildTargetInfo();
        }

        public override void BuildTargetInfo()
        {
            // The price is read once per rebuild and shared by all rows; a price of 0 or less
            // makes every TargetQty 0.
            double lastPrice = WHelper.GetCommodityLastPrice((SymbolFull));
            foreach (var item in TargetInfos)
            {
                item.SymbolFull = SymbolFull;
                item.TradeSide = TradeSide;
                long currQty = 0;
                CATSBizTradeAcctPosition catsPos;
                // If no position is found, the current quantity is taken as 0.
                if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(item.AcctType, item.Acct, SymbolFull, out catsPos))
                {
                    currQty = catsPos.m_nCurrentQty;
                }
                item.CurrentQty = currQty;
                if (!double.IsNaN(Percent) && Percent>0 && Percent<=1 && lastPrice>0)
                {
                    // Example: Assets 1,000,000, Percent 0.2, price 10, multiplier 1 gives 200,000
                    // / 10 = 20,000 before RoundQty; the cast to long drops any fraction first.
                    item.TargetQty = WHelper.RoundQty((long)(item.Assets * Percent / (lastPrice * CATSBizBase.GetCommodityMultiplier(SymbolFull, item.AcctType))), SymbolFull);
                }
                else
                {
                    item.TargetQty = 0;
                }
                // A buy adds the trade to the current holding, any other side subtracts it: 5,000
                // held plus 20,000 gives 25,000, or −15,000 on a sell.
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
