/*
 * Keeps a strategy instance's run-log grid scrolled to its newest row. RunlogAddingCommand
 * receives the DataGrid from the view. A half-second DispatcherTimer, started in the constructor,
 * calls TryScrollLogToLast on each tick. The instance's PropertyChanged forces an immediate scroll
 * when auto-scroll is switched on. The Instance setter moves that subscription from the old
 * instance to the new one.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Tracing;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.ETF;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.View.Strategy;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GoldETFLogFloatViewModel : BaseViewModel
    {
        GoldETFInstanceViewModel _Instance;
        public GoldETFInstanceViewModel Instance
        {
            get { return _Instance; }
            set
            {
                if (_Instance != value)
                {
                    // Unhooking the old instance first stops it from calling back into this view
                    // model after it has been replaced.
                    if (_Instance != null)
                    {
                        Instance.PropertyChanged -= Instance_PropertyChanged;
                    }

                    _Instance = value;
                    OnPropertyChanged("Instance");

                    if (_Instance != null)
                    {
                        Instance.PropertyChanged += Instance_PropertyChanged;
                    }
                }
            }
        }
        ICommand _RunlogAddingCommand;
        public DataGrid _LogDataGrid { get; set; }
        public ICommand RunlogAddingCommand
        {
            // The command parameter is stored as the grid; a parameter that is not a DataGrid
            // stores null, which turns scrolling off.
            get => _RunlogAddingCommand ?? (_RunlogAddingCommand = new RelayCommand(new Action<object>(param => _LogDataGrid = param as DataGrid)));
        }
        /// <summary>
        /// Grid row count at the last scroll, used to skip ticks that brought no new rows.
        /// </summary>
        long LatestScrollItemsCount { get; set; }
        public void TryScrollLogToLast(bool force = false)
        {
            if (Instance != null)
            {
                if (!this.Instance.IsRunLogAutoScrollToLast)
                    return;

                // The DataContext check skips a grid that is no longer bound to this view model.
                if (this._LogDataGrid != null && this.Instance.RunLogsView != null && this == _LogDataGrid.DataContext)
                {
                    var logCount = this._LogDataGrid.Items.Count;
                    // Example: if the last scroll happened at 12 rows and the grid still has 12,
                    // the tick returns. At 13 rows, or with force set, it selects the latest log
                    // and scrolls to row index 12.
                    if (logCount <= 0 || (!force && LatestScrollItemsCount == logCount))
                        return;

                    {
                        this.Instance.SelectedRunLogItem = this.Instance.LatestRunLog;
                        LatestScrollItemsCount = logCount;
                        _LogDataGrid.ScrollIntoView(_LogDataGrid.Items[logCount - 1]);
                    }
                }
            }
        }

        DispatcherTimer _PNLRefreshTimer;

        private void StartRefreshPNLTimer()
        {
            // The timer is created once; later calls only re-enable it.
            if (_PNLRefreshTimer == null)
            {
                _PNLRefreshTimer = new DispatcherTimer();
                _PNLRefreshTimer.Tick += _IPNLRefreshTimer_Tick;
                _PNLRefreshTimer.Interval = TimeSpan.FromSeconds(0.5);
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
                // Stopping only disables the timer, so StartRefreshPNLTimer can resume it without
                // creating another.
                _PNLRefreshTimer.IsEnabled = false;
            }
        }

        private void _IPNLRefreshTimer_Tick(object sender, EventArgs e)
        {
            TryScrollLogToLast();
        }

        public GoldETFLogFloatViewModel(GoldETFInstanceViewModel inst)
        {
            Instance = inst;
            StartRefreshPNLTimer();
        }

        private void Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Forcing the scroll makes the grid jump to the end even when no rows arrived since
            // the last scroll.
            if (e.PropertyName == "IsRunLogAutoScrollToLast" && this.Instance.IsRunLogAutoScrollToLast)
            {
                this.TryScrollLogToLast(true);
            }
        }
    }
}
