/*
 * Holds the time-axis drawing for a back-test chart and rebuilds it from Parameter.Times whenever
 * ChartSize changes, by listening to its own PropertyChanged event.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;


namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class TimeSequenceChart : Common.BindableBase, IChart
    {
        private Size _chartsize;
        public Size ChartSize
        {
            get
            {
                return _chartsize;
            }
            set
            {
                if (_chartsize != value)
                {
                    _chartsize = value;
                    OnPropertyChanged(nameof(ChartSize));
                }
            }
        }

        private Drawing _TimeSequence;
        public Drawing TimeSequence
        {
            get
            {
                return _TimeSequence;
            }
            set
            {
                if (!ReferenceEquals(_TimeSequence, value))
                {
                    _TimeSequence = value;
                    OnPropertyChanged(nameof(TimeSequence));
                }
            }
        }

        /// <summary>
        /// Private and read on every rebuild, so the times drawn are always those of the parameter
        /// object given at construction.
        /// </summary>
        private ResultParameter Parameter { get; set; }
        public TimeSequenceChart(ResultParameter parameter)
        {
            this.Parameter = parameter;
            // Listening to its own notifications ties the rebuild to the ChartSize setter, which
            // fires only on a real change. Setting the same size again, or changing
            // Parameter.Times, leaves TimeSequence as it was.
            this.PropertyChanged += TimeSequenceChart_PropertyChanged;
        }

        private void TimeSequenceChart_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ChartSize))
            {
                TimeSequence = GraphicUtils.HoriztontalTimeList(Parameter.Times, ChartSize);
            }
        }
    }
}
