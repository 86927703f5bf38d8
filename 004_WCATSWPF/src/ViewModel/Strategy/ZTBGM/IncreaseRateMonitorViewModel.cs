/*
 * Drives the increase-rate monitor screen. Init loads the saved monitor rate and bands and builds
 * one IncreaseRateItemGroup per band. The start, stop and toggle commands subscribe or unsubscribe
 * through CATSIncreaseRateAdapter. IsCommanding is set while a request is pending and cleared in
 * its callback, and IsMonitoring changes only when the callback reports success. Init must run
 * before SaveRangeCommand, because RateGroups is empty until then.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    public class IncreaseRateMonitorViewModel : BindableBase
    {
        bool _IsMonitoring;
        public bool IsMonitoring
        {
            get { return _IsMonitoring; }
            set
            {
                if (_IsMonitoring != value)
                {
                    _IsMonitoring = value;
                    OnPropertyChanged("IsMonitoring");

                    // BeginInvoke posts the requery to the UI dispatcher, after which the commands
                    // re-check CanExecute against the new monitoring state.
                    App.Current.Dispatcher.BeginInvoke(() => { CommandManager.InvalidateRequerySuggested(); });
                }
            }
        }

        /// <summary>
        /// True from sending a subscribe or unsubscribe request until its callback runs. The three
        /// monitor commands check it in CanExecute to block a second request in the meantime.
        /// </summary>
        bool _IsCommanding;
        public bool IsCommanding
        {
            get { return _IsCommanding; }
            set
            {
                if (_IsCommanding != value)
                {
                    _IsCommanding = value;
                    OnPropertyChanged("IsCommanding");
                }
            }
        }

        public IncreaseRateMonitorParams MonitorParams { get; private set; } = new IncreaseRateMonitorParams();
        public ObservableCollection<IncreaseRateItemGroup> RateGroups { get; private set; } = new ObservableCollection<IncreaseRateItemGroup>();
        CollectionSynchronization ColSync { get; set; } = new CollectionSynchronization();


        ICommand _SwitchMonitorCommand;
        public ICommand SwitchMonitorCommand
        {
            get
            {
                if (_SwitchMonitorCommand == null)
                {
                    // Chooses unsubscribe or subscribe from IsMonitoring. A failed request only
                    // clears IsCommanding and leaves IsMonitoring as it was.
                    _SwitchMonitorCommand = new RelayCommand((param) =>
                    {
                        if (IsMonitoring)
                        {
                            IsCommanding = true;
                            CATSIncreaseRateAdapter.GetInstance().UnSubIncreaseRate((ret, msg) =>
                            {
                                IsCommanding = false;
                                if (ret)
                                {
                                    IsMonitoring = false;
                                }
                            });
                        }
                        else
                        {
                            // The monitor rate is stored as the default before subscribing, so it
                            // is kept even if the subscription fails.
                            this.MonitorParams.SaveMonRateToDefault();
                            IsCommanding = true;
                            CATSIncreaseRateAdapter.GetInstance().SubIncreaseRate(this.MonitorParams.MonRate, (ret, msg) =>
                            {
                                IsCommanding = false;
                                if (ret)
                                {
                                    IsMonitoring = true;
                                } 
                            });    
                        }
                    }, (param) =>
                    {
                        return !IsCommanding;
                    });
                }
                return _SwitchMonitorCommand;
            }
        }

        ICommand _StartMonitorCommand;
        public ICommand StartMonitorCommand
        {
            get
            {
                if (_StartMonitorCommand == null)
                {
                    // The same start path as the toggle command, enabled only when no request is
                    // pending and monitoring is off.
                    _StartMonitorCommand = new RelayCommand((param) =>
                    {
                        this.MonitorParams.SaveMonRateToDefault();
                        IsCommanding = true;
                        CATSIncreaseRateAdapter.GetInstance().SubIncreaseRate(this.MonitorParams.MonRate, (ret, msg) =>
                        {
                            IsCommanding = false;
                            if (ret)
                            {
                                IsMonitoring = true;
                            } 
                        }); 
                    }, (param) =>
                    {
                        return !IsCommanding && !IsMonitoring;
                    });
                }
                return _StartMonitorCommand;
            }
        }

        ICommand _StopMonitorCommand;
        public ICommand StopMonitorCommand
        {
            get
            {
                if (_StopMonitorCommand == null)
                {
                    // Enabled only while monitoring and idle. IsMonitoring becomes false only
                    // after a successful unsubscribe.
                    _StopMonitorCommand = new RelayCommand((param) =>
                    {
                        IsCommanding = true;
                        CATSIncreaseRateAdapter.GetInstance().UnSubIncreaseRate((ret, msg) =>
                        {
                            IsCommanding = false;
                            if (ret)
                            {
                                IsMonitoring = false;
                            }
                        });
                    }, (param) =>
                    {
                        return !IsCommanding && IsMonitoring;
                    });
                }
                return _StopMonitorCommand;
            }
        }

        ICommand _SaveRangeCommand;
        public ICommand SaveRangeCommand
        {
            get
            {
                if (_SaveRangeCommand == null)
                {
                    // Saves first, then gives each band to the group at the same index, and each
                    // UpdateRateRange fetches a new view. RateGroups needs at least as many
                    // entries as RateTuples, which Init ensures.
                    _SaveRangeCommand = new RelayCommand((param) =>
                    {
                        this.MonitorParams.SaveRangeToDefault();
                        for (int i = 0; i < this.MonitorParams.RateTuples.Count; i++)
                        {
                            this.RateGroups[i].UpdateRateRange(this.MonitorParams.RateTuples[i].MinRate, this.MonitorParams.RateTuples[i].MaxRate);
                        }
                    });
                }
                return _SaveRangeCommand;
            }
        }


        public IncreaseRateMonitorViewModel()
        {
             
        }
        /// <summary>
        /// Groups are built from RateTuples only after LoadDefaultRange fills it. Calling Init
        /// again appends more bands and groups instead of replacing them.
        /// </summary>
        public void Init()
        {
            this.MonitorParams.LoadDefaultMonRate();
            this.MonitorParams.LoadDefaultRange();
            foreach (var item in MonitorParams.RateTuples.Select(x => { return new IncreaseRateItemGroup(x.MinRate, x.MaxRate); }))
            {
                this.RateGroups.Add(item);
            }

        }
    }
}
