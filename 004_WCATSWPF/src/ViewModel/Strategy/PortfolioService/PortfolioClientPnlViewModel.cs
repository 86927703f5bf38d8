/*
 * Holds bindable chart state for two PnL series, one per period and one running total, plotted
 * against shared time labels and bounded by MinValues and MaxValues. All setters go through
 * UpdateProperty, and nothing here computes values or bounds, so the caller supplies all of them.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using Microsoft.Win32;
using LiveCharts;
using System.Collections.Concurrent;
using System.Linq.Expressions;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class PortfolioClientPnlViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts at 1, so every label is a separator until the caller sets a larger step.
        /// </summary>
        private int _SeparatorXStep = 1;

        public int SeparatorXStep
        {
            get { return _SeparatorXStep; }
            set { UpdateProperty(ref _SeparatorXStep, value); }
        }

        private bool _ShowChart = false;

        public bool ShowChart
        {
            get { return _ShowChart; }
            set { UpdateProperty(ref _ShowChart, value); }
        }

        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        private string[] _XTimeLabels = new string[0];

        public string[] XTimeLabels
        {
            get { return _XTimeLabels; }
            set { UpdateProperty(ref _XTimeLabels, value); }
        }

        /// <summary>
        /// The two series start as separate empty collections; labels and values are set
        /// independently, so the caller keeps their lengths aligned.
        /// </summary>
        private ChartValues<double> _YPnlValues = new ChartValues<double>();

        public ChartValues<double> YPnlValues
        {
            get { return _YPnlValues; }
            set { UpdateProperty(ref _YPnlValues, value); }
        }

        private ChartValues<double> _YTotalPnlValues = new ChartValues<double>();

        public ChartValues<double> YTotalPnlValues
        {
            get { return _YTotalPnlValues; }
            set { UpdateProperty(ref _YTotalPnlValues, value); }
        }
        /// <summary>
        /// Both bounds stay 0 until set and are not derived from the series, so they must be
        /// updated whenever the values change.
        /// </summary>
        private double _MinValues;

        public double MinValues
        {
            get { return _MinValues; }
            set { UpdateProperty(ref _MinValues, value); }
        }


        private double _MaxValues;

        public double MaxValues
        {
            get { return _MaxValues; }
            set { UpdateProperty(ref _MaxValues, value); }
        }
    }
}
