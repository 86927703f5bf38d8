/*
 * Holds bindable chart state for two PnL ratio series, one per period and one running total,
 * plotted against shared time labels. All setters go through UpdateProperty, and nothing here
 * fills the values, so the caller supplies the labels, series, axis step, formatter and
 * visibility.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using Microsoft.Win32;
using LiveCharts;
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class PortfolioClientPnlRatioViewModel : BaseViewModel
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
        private ChartValues<double> _YPnlRatioValues = new ChartValues<double>();

        public ChartValues<double> YPnlRatioValues
        {
            get { return _YPnlRatioValues; }
            set { UpdateProperty(ref _YPnlRatioValues, value); }
        }

        private ChartValues<double> _YTotalPnlRatioValues = new ChartValues<double>();

        public ChartValues<double> YTotalPnlRatioValues
        {
            get { return _YTotalPnlRatioValues; }
            set { UpdateProperty(ref _YTotalPnlRatioValues, value); }
        }

        /// <summary>
        /// Stays null until the caller assigns a formatter.
        /// </summary>
        private Func<double, string> _axisPercentage;

        public Func<double, string> AxisPercentage
        {
            get { return _axisPercentage; }
            set { UpdateProperty(ref _axisPercentage, value); }
        }
    }
}
