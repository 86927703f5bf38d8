/*
 * Groups the instruments whose increase rate falls within one band between MinRate and MaxRate.
 * UpdateRateRange stores the band, gets a filtered view from CATSIncreaseRateAdapter and builds a
 * percent title. Six commands start a strategy instance for the view's current item through
 * ZTBGMCategoryViewModel.StartInstanceByDefaultParam. They differ only in the ZTBGMParam flag
 * (fill, bid-1 volume or minimum single-match volume) and in the last argument: true for the
 * hotkey commands, false for the others. Each command is created on the first read of its property
 * and reused afterwards.
 */
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    public class IncreaseRateItemGroup : BindableBase
    {
        /// <summary>
        /// Both bounds start as NaN until the constructor sets them. Because NaN never equals
        /// itself, assigning NaN again still raises PropertyChanged.
        /// </summary>
        double _MinRate = double.NaN;
        double _MaxRate = double.NaN;
        public double MinRate
        {
            get { return _MinRate; }
            set
            {
                if (_MinRate != value)
                {
                    _MinRate = value;
                    OnPropertyChanged("MinRate");
                }
            }
        }

        public double MaxRate
        {
            get { return _MaxRate; }
            set
            {
                if (_MaxRate != value)
                {
                    _MaxRate = value;
                    OnPropertyChanged("MaxRate");
                }
            }
        }

        /// <summary>
        /// The commands read CurrentItem from whichever view is set when they run, and each
        /// UpdateRateRange call replaces it with a new adapter view.
        /// </summary>
        SyncNeedListCollecitonView _View;
        public SyncNeedListCollecitonView View
        {
            get { return _View; }
            set
            {
                if (_View != value)
                {
                    _View = value;
                    OnPropertyChanged("View");
                }
            }
        }

        string _Title = string.Empty;
        public string Title
        {
            get { return _Title; }
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    OnPropertyChanged("Title");
                }
            }
        }
        /// <summary>
        /// Builds the view and title at once, so a new group is ready for binding.
        /// </summary>
        public IncreaseRateItemGroup(double minRate, double maxRate)
        {
            UpdateRateRange(minRate, maxRate);
        }

        ICommand _HotkeyStartFillInstanceCommand;
        public ICommand HotkeyStartFillInstanceCommand
        {
            get
            {
                if (_HotkeyStartFillInstanceCommand == null)
                {
                    // Does nothing when there is no current item or it is not an
                    // IncreaseRateItemViewModel. Otherwise it starts an instance with the fill
                    // flag and true.
                    _HotkeyStartFillInstanceCommand = new RelayCommand((param) =>
                    {
                        var  item = View.CurrentItem as IncreaseRateItemViewModel;
                        if (item == null)
                        {
                          return;
                        }
                        ZTBGMCategoryViewModel.StartInstanceByDefaultParam(item.Symbol, ZTBGMParam._FillFlag, true);
                    });
                }
                return _HotkeyStartFillInstanceCommand;
            }
        }


        ICommand _HotkeyStartBid1VolumeInstanceCommand;
        public ICommand HotkeyStartBid1VolumeInstanceCommand
        {
            get
            {
                if (_HotkeyStartBid1VolumeInstanceCommand == null)
                {
                    // Works like the fill hotkey command, but with the bid-1 volume flag.
                    _HotkeyStartBid1VolumeInstanceCommand = new RelayCommand((param) =>
                    {
                        var item = View.CurrentItem as IncreaseRateItemViewModel;
                        if (item == null)
                        {
                            return;
                        }
                        ZTBGMCategoryViewModel.StartInstanceByDefaultParam(item.Symbol, ZTBGMParam._Bid1VolumeFlag, true);
                    });
                }
                return _HotkeyStartBid1VolumeInstanceCommand;
            }
        }

        ICommand _HotkeyStartSingleFillInstanceCommand;
        public ICommand HotkeyStartSingleFillInstanceCommand
        {
            get
            {
                if (_HotkeyStartSingleFillInstanceCommand == null)
                {
                    // Works like the fill hotkey command, but with the minimum single-match volume
                    // flag.
                    _HotkeyStartSingleFillInstanceCommand = new RelayCommand((param) =>
                    {
                        var item = View.CurrentItem as IncreaseRateItemViewModel;
                        if (item == null)
                        {
                            return;
                        }
                        ZTBGMCategoryViewModel.StartInstanceByDefaultParam(item.Symbol, ZTBGMParam._MinSingleMatchVolumeFlag, true);
                    });
                }
                return _HotkeyStartSingleFillInstanceCommand;
            }
        }

        ICommand _StartFillInstanceCommand;
        public ICommand StartFillInstanceCommand
        {
            get
            {
                if (_StartFillInstanceCommand == null)
                {
                    // The non-hotkey version: same fill flag, with false as the last argument.
                    _StartFillInstanceCommand = new RelayCommand((param) =>
                    {
                        var item = View.CurrentItem as IncreaseRateItemViewModel;
                        if (item == null)
                        {
                            return;
                        }
                        ZTBGMCategoryViewModel.StartInstanceByDefaultParam(item.Symbol, ZTBGMParam._FillFlag,false);
                    });
                }
                return _StartFillInstanceCommand;
            }
        }


        ICommand _StartBid1VolumeInstanceCommand;
        public ICommand StartBid1VolumeInstanceCommand
        {
            get
            {
                if (_StartBid1VolumeInstanceCommand == null)
                {
                    // The non-hotkey version of the bid-1 volume command, passing false.
                    _StartBid1VolumeInstanceCommand = new RelayCommand((param) =>
                    {
                        var item = View.CurrentItem as IncreaseRateItemViewModel;
                        if (item == null)
                        {
                            return;
                        }
                        ZTBGMCategoryViewModel.StartInstanceByDefaultParam(item.Symbol, ZTBGMParam._Bid1VolumeFlag,false);
                    });
                }
                return _StartBid1VolumeInstanceCommand;
            }
        }

        ICommand _StartSingleFillInstanceCommand;
        public ICommand StartSingleFillInstanceCommand
        {
            get
            {
                if (_StartSingleFillInstanceCommand == null)
                {
                    // The non-hotkey version of the single-match command, passing false.
                    _StartSingleFillInstanceCommand = new RelayCommand((param) =>
                    {
                        var item = View.CurrentItem as IncreaseRateItemViewModel;
                        if (item == null)
                        {
                            return;
                        }
                        ZTBGMCategoryViewModel.StartInstanceByDefaultParam(item.Symbol, ZTBGMParam._MinSingleMatchVolumeFlag,false);
                    });
                }
                return _StartSingleFillInstanceCommand;
            }
        }
        /// <summary>
        /// Both bounds are set before the view is fetched, and the title is built last from the
        /// stored values with the p2 format. For example, 0.09 and 0.1 become 9.00% and 10.00%
        /// joined by a dash, with the sign's spacing taken from the current culture.
        /// </summary>
        public void UpdateRateRange(double minRate, double maxRate)
        {
            MinRate = minRate;
            MaxRate = maxRate;
            View = CATSIncreaseRateAdapter.GetInstance().CreateRateView(minRate, maxRate);
            Title = MinRate.ToString("p2") + "-" + MaxRate.ToString("p2");
        }
    }
}
