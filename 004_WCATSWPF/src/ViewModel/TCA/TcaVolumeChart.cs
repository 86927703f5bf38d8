/*
 * Holds the state a TCA volume chart binds to: its size and the Drawing that renders it. Both
 * setters raise property change notifications only when the value actually changes, so redundant
 * assignments do not trigger a redraw.
 */
using System.Windows;
using System.Windows.Media;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.TCA
{
    public class TCAVolumeChart : BindableBase, IChart
    {
        private Size _chartsize;
        public Size ChartSize
        {
            get => _chartsize;
            set
            {
                if (_chartsize != value)
                {
                    _chartsize = value;
                    OnPropertyChanged(nameof(ChartSize));
                }
            }
        }

        private Drawing _VolumeDraw;
        public Drawing VolumeDraw
        {
            get => _VolumeDraw;
            set
            {
                if (_VolumeDraw != value)
                {
                    _VolumeDraw = value;
                    OnPropertyChanged(nameof(VolumeDraw));
                }
            }
        }
    }
}
