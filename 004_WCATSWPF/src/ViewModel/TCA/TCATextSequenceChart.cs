/*
 * Bindable state for a text sequence chart: a size and a Drawing, each raising PropertyChanged
 * only when the value changes. Size compares by value. Drawing compares by reference, so changing
 * a Drawing in place and assigning the same instance again raises no notification.
 */
using System.Windows;
using System.Windows.Media;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.TCA
{
    public class TCATextSequenceChart : BindableBase, IChart
    {
        private Size _chartsize;
        private Drawing _TextSequenceDraw;

        public Size ChartSize
        {
            get { return _chartsize; }
            set
            {
                if (_chartsize != value)
                {
                    _chartsize = value;

                    OnPropertyChanged("ChartSize");
                }
            }
        }
        public Drawing TextSequenceDraw
        {
            get { return _TextSequenceDraw; }
            set
            {
                if (_TextSequenceDraw != value)
                {
                    _TextSequenceDraw = value;
                    OnPropertyChanged("TextSequenceDraw");
                }
            }
        }
    }
}
