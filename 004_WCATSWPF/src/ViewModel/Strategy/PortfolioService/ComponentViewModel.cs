/*
 * Holds the display values for one component stock of a portfolio: full symbol, weight, market
 * value, industry and three price-change figures. Each setter routes through the base class's
 * UpdateProperty with the property's own name so that bound views are told of the change. Numeric
 * fields start at NaN and strings start empty, so an unset number is distinguishable from a
 * genuine zero.
 */
using CATSBizManager_CSharp;
using System.Windows;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 组合成分股详情
    /// </summary>
    public class ComponentViewModel : BaseViewModel
    {
        private string _SymbolFull = string.Empty;
        public string SymbolFull
        {
            get { return _SymbolFull; }
            // The name string passed to UpdateProperty must match the property name exactly, or a
            // binding on SymbolFull will not refresh.
            set { this.UpdateProperty(ref _SymbolFull, value, "SymbolFull"); }
        }

        /// <summary>
        /// 权重
        /// </summary>
        private double _Weight = double.NaN;
        /// <summary>
        /// NaN is the "not yet filled" marker here, not 0; a fresh component therefore shows no
        /// weight rather than a zero weight.
        /// </summary>
        public double Weight
        {
            get { return _Weight; }
            set { this.UpdateProperty(ref _Weight, value, "Weight"); }
        }

        /// <summary>
        /// 持仓市值
        /// </summary>
        private double _MarketValue = double.NaN;
        public double MarketValue
        {
            get { return _MarketValue; }
            set { this.UpdateProperty(ref _MarketValue, value, "MarketValue"); }
        }

        /// <summary>
        /// 行业
        /// </summary>
        private string _Industry = string.Empty;
        public string Industry
        {
            get { return _Industry; }
            set { this.UpdateProperty(ref _Industry, value, "Industry"); }
        }

        /// <summary>
        /// 当日涨跌幅
        /// </summary>
        private double _TodayRnf = double.NaN;
        /// <summary>
        /// All three price-change properties start at NaN, like the other numeric fields, until a
        /// value is assigned.
        /// </summary>
        public double TodayRnf
        {
            get { return _TodayRnf; }
            set { this.UpdateProperty(ref _TodayRnf, value, "TodayRnf"); }
        }

        /// <summary>
        /// 近1月涨跌幅
        /// </summary>
        private double _Last1MonthRnf = double.NaN;
        public double Last1MonthRnf
        {
            get { return _Last1MonthRnf; }
            set { this.UpdateProperty(ref _Last1MonthRnf, value, "Last1MonthRnf"); }
        }

        /// <summary>
        /// 近6月涨跌幅
        /// </summary>
        private double _Last6MonthRnf = double.NaN;
        public double Last6MonthRnf
        {
            get { return _Last6MonthRnf; }
            set { this.UpdateProperty(ref _Last6MonthRnf, value, "Last6MonthRnf"); }
        }
    }
}
