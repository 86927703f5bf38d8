/*
 * Sizes a trade for each account row as a fraction of the quantity that account already holds in
 * the symbol, and derives the position afterwards. No price or Assets value is used.
 * HundredPercent (0–100) and Percent (0–1) are kept equal through the PropertyChanged handler
 * registered in the constructor. Only that handler's Percent case rebuilds the rows.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoAccountPositionAdjustInfoByPositionPercent : AlgoAccountPositionAdjustInfo
    {
        /// <summary>
        /// NaN means no ratio entered; it fails the range test in BuildTargetInfo, so every
        /// TargetQty stays 0.
        /// </summary>
        private double _HundredPercent = double.NaN;
        /// <summary>
        ///  按仓位百分比 0-100的数值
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
        ///  按仓位百分比 0-1的数值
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
                }
            }
        }

        public AlgoAccountPositionAdjustInfoByPositionPercent()
            : base()
        {
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AlgoAccountPositionAdjustInfoByPositionPercent_PropertyChanged);
        }

        void AlgoAccountPositionAdjustInfoByPositionPercent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "HundredPercent":
                    {
                        // The sync is skipped only when both values are NaN, because a NaN
                        // assignment always passes the setter's != check and raises the event
                        // again. Once a real value is mirrored back, the setter sees it unchanged
                        // and stops the chain.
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
                        // The Percent setter only raises the event, so this is where each accepted
                        // Percent change, including one that comes from HundredPercent, rebuilds
                        // the rows.
                        BuildTargetInfo();
                        break;
                    }
                default:
                    break;
            }
        }

        public override void BuildTargetInfo()
        {
            foreach (var item in TargetInfos)
            {
                item.SymbolFull = SymbolFull;
                item.TradeSide = TradeSide;
                long currQty = 0;
                CATSBizTradeAcctPosition catsPos;
                // An account with no position gets current quantity 0, which also makes its
                // TargetQty 0.
                if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(item.AcctType, item.Acct, SymbolFull, out catsPos))
                {
                    currQty = catsPos.m_nCurrentQty;
                }
                item.CurrentQty = currQty;
                if (!double.IsNaN(Percent)&&Percent>0&& Percent <= 1)
                {
                    // Example: 1,000 held at Percent 0.3 gives 300 before RoundQty. A sell then
                    // leaves 700, and a buy reaches 1,300.
                    item.TargetQty = WHelper.RoundQty((long)(item.CurrentQty * Percent), SymbolFull);
                }
                else
                {
                    item.TargetQty = 0;
                }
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
