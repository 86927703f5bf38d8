/*
 * Holds one time point's fund figures from a backtest row; UIPnl wraps Pnl in a UIPrice built with
 * the "n2" format.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class FundData
    {
        public DateTime Date { get; set; }
        public double Pnl { get; set; }
        public double EndingCash { get; set; }
        public double DynamicEquity { get; set; }
        public UIPrice UIPnl { get { return new UIPrice(Pnl, 0, "n2"); } }
    }
}
