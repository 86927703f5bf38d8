/*
 * Keeps a run-log DataGrid scrolled to its newest row for an ETF instance's floating log view. The
 * grid arrives as the parameter of RunlogAddingCommand, and a 500 ms DispatcherTimer started in
 * the constructor polls TryScrollLogToLast. Turning the instance's auto-scroll flag on forces an
 * immediate scroll through the PropertyChanged handler.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFLogFloatViewModel : BaseViewModel
    {
        ETFInstanceViewModel _Instance;
        public ETFInstanceViewModel Instance
        {
            get { return _Instance; }
            set
            {
                // The old instance is unsubscribed before the swap, so handlers never stack and
                // only the current instance's changes arrive.
                if (_Instance != value)
                {
                    if (_Instance != null)
                    {
                        Instance.PropertyChanged -= Instance_PropertyChanged;
                    }
                    _Instance = value;
                    OnPropertyChanged(nameof(Instance));
                    if (_Instance != null)
                    {
                        Instance.PropertyChanged += Instance_PropertyChanged;
                    }
                }
            }
        }

        public DataGrid _LogDataGrid { get; set; }

        ICommand _RunlogAddingCommand;

        public ICommand RunlogAddingCommand
        {
            get
            {
                if (_RunlogAddingCommand == null)
                {
                    _RunlogAddingCommand = new RelayCommand(param =>
                    {
                        // A parameter that is not a DataGrid sets the field to null, which stops
                        // scrolling until a grid is passed again.
                        _LogDataGrid = param as DataGrid;
                    });
                }
                return _RunlogAddingCommand;
            }
        }

        /// <summary>
        /// Row count at the last scroll, so timer ticks with no new rows do nothing.
        /// </summary>
        long LatestScrollItemsCount { get; set; }

        public void TryScrollLogToLast(bool force = false)
        {
            // Scrolls only when the grid is bound to this view model.
            if (Instance != null && Instance.IsRunLogAutoScrollToLast && _LogDataGrid != null && Instance.RunLogsView != null &&
                this == _LogDataGrid.DataContext)
            {
                var count = _LogDataGrid.Items.Count;
                // With 10 rows, a remembered count of 10 skips the scroll unless forced; at 11
                // rows it scrolls and stores 11.
                if (count > 0 && (force || LatestScrollItemsCount != count))
                {
                    Instance.SelectedRunLogItem = Instance.LatestRunLog;
                    LatestScrollItemsCount = count;
                    _LogDataGrid.ScrollIntoView(_LogDataGrid.Items[count - 1]);
                }
            }
        }

        DispatcherTimer _PNLRefreshTimer;

        void StartRefreshPNLTimer()
        {
            // Later calls reuse the existing timer and only re-enable it.
            if (_PNLRefreshTimer == null)
            {
                _PNLRefreshTimer = new DispatcherTimer();
                _PNLRefreshTimer.Tick += _IPNLRefreshTimer_Tick;
                _PNLRefreshTimer.Interval = TimeSpan.FromMilliseconds(500);
                _PNLRefreshTimer.IsEnabled = true;
                _PNLRefreshTimer.Start();
            }
            else
            {
                _PNLRefreshTimer.IsEnabled = true;
            }
        }

        public void StopRefreshPNLTimer()
        {
            if (_PNLRefreshTimer != null)
            {
                // Disabling keeps the timer, so StartRefreshPNLTimer can resume it.
                _PNLRefreshTimer.IsEnabled = false;
            }
        }

        private void _IPNLRefreshTimer_Tick(object sender, EventArgs e)
        {
            TryScrollLogToLast();
        }

        public ETFLogFloatViewModel(ETFInstanceViewModel inst)
        {
            Instance = inst;
            StartRefreshPNLTimer();
        }

        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ETFInstanceViewModel.IsRunLogAutoScrollToLast))
            {
                // Forced, because the row count may be unchanged since the last scroll.
                if (Instance.IsRunLogAutoScrollToLast)
                {
                    TryScrollLogToLast(true);
                }
            }
        }
    }
}
