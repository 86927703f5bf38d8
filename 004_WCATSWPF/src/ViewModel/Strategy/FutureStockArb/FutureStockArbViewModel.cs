/*
 * Hosts the futures–spot arbitrage workspace as three tabs and opens two modal dialogs, one for
 * opening a new instance and one for basket management. The constructor calls
 * IFArbitrageHelper.Init, builds the tabs from generator delegates, selects the first tab and
 * hooks each tab's change notifications. When a tab's IsSelected flips, the layout of that tab's
 * content is hidden or restored. Whenever SelectedTab changes, the chosen tab's header is copied
 * into SelectedTabTitle so bindings can follow the active tab.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using WCATSWPF.Common;
using WCATSWPF.Helper;

#endregion

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbViewModel : FrameViewModelEx
    {
        #region Field
        private ICommand _addinstancecommand;
        private ICommand _PortfolioManagerCommand;
        private String _SelectedTabTitle;

        /// <summary>
        /// Resource keys used as the tab headers; these same strings end up in SelectedTabTitle
        /// when a tab is chosen.
        /// </summary>
        public static string _MonitorTabTitle => "Res_Basis";
        public static string _IterationTabTitle => "Res_Manage";
        public static string _InstanceTabTitle => "Res_Monitior";
        #endregion

        #region Property
        public ICommand AddInstanceCommand
        {
            get
            {
                if (_addinstancecommand == null)
                {
                    // Built on first read and then cached, so every binding receives the same
                    // command instance.
                    _addinstancecommand = new RelayCommand((o)
                       =>
                    {
                        DoAddInstance(o);
                    });
                }
                return _addinstancecommand;
            }
        }

        public ICommand PortfolioManagerCommand
        {
            get
            {
                if (_PortfolioManagerCommand == null)
                {
                    // Each run creates a fresh collection view model and window; ShowDialog blocks
                    // until the window closes, either by the user or by the view model raising
                    // RequestClose.
                    _PortfolioManagerCommand = new RelayCommand((param) =>
                    {
                        FutureStockArbPortfolioCollectionViewModel cvm = new FutureStockArbPortfolioCollectionViewModel();
                        Window v = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_BasketManagement"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 800,
                            Height = 670,
                            Content = cvm
                        };

                        // Wires the view model's close request to this window, so the view model
                        // can end the dialog without holding a reference to the window.
                        cvm.RequestClose += new EventHandler((o, e) => v.Close());
                        v.ShowDialog();
                    });
                }
                return _PortfolioManagerCommand;
            }
        }

        /// <summary>
        /// Opens the position-opening dialog modally, owned by and centred on the main window; the
        /// paramer argument is not read.
        /// </summary>
        private void DoAddInstance(Object paramer)
        {
            FutureStockArbOpenViewModel openViewModel = new FutureStockArbOpenViewModel(true);
            Window openWindow = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_FuturesSpotArbitrageToOpeningPosition"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 660,
                Height = 740,
                Content = openViewModel
            };

            // Same close wiring as the basket dialog, so the open view model can dismiss its own
            // window.
            openViewModel.RequestClose += new EventHandler((o, e) => openWindow.Close());
            openWindow.ShowDialog();
        }

        public String SelectedTabTitle
        {
            get
            {
                return _SelectedTabTitle;
            }
            set
            {
                // Raises a change only when the value really differs, so assigning the same title
                // again notifies nothing.
                if (_SelectedTabTitle != value)
                {
                    _SelectedTabTitle = value;
                    this.OnPropertyChanged("SelectedTabTitle");
                }
            }
        }

        /// <summary>
        /// Reports two layout regions to the FrameViewModelEx base.
        /// </summary>
        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }
        #endregion

        #region Constructor
        public FutureStockArbViewModel()
        {
            // Subscribed before SelectedTab is assigned below, so that assignment already fills
            // SelectedTabTitle if it raises a SelectedTab change.
            PropertyChanged += FutureStockArbViewModel_PropertyChanged;
            try
            {
                // A failure here is only logged and shown, and construction then continues, so the
                // tabs are still built.
                IFArbitrageHelper.Init();
            }
            catch(Exception ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventMsgBox, "", "", ex.Message);
            }
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = _MonitorTabTitle,
                Generator = () => new FutureStockArbBasisMonitorViewModel()
            });
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = _IterationTabTitle,
                Generator = () => new FutureStockArbIterationCollectionViewModel()
            });
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = _InstanceTabTitle,
                Generator = () => new FutureStockArbStrategyCategoryViewModel(),
            });

            // Makes the first tab, the basis monitor, active; with no tabs this would be null and
            // the title handler would set an empty string.
            SelectedTab = Tabs.FirstOrDefault();
            // Hooks each tab so that a selection change can hide or restore the layout of its
            // content.
            foreach (BaseViewModel tab in Tabs)
            {
                (tab as TabHeaderedContentViewModel).PropertyChanged += Tab_PropertyChanged;
            }

            // The frame starts with its own layout hidden.
            LayoutInvisible();
        }

        #endregion

        /// <summary>
        /// Reacts only to IsSelected changes and ignores a tab whose Content is still null.
        /// Example: moving from the monitor tab to the manage tab hides the monitor content's
        /// layout and restores the manage content's layout.
        /// </summary>
        private void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                TabHeaderedContentViewModel vm = sender as TabHeaderedContentViewModel;

                if (vm == null || vm.Content == null)
                    return;

                if (vm.Content is BaseViewModel)
                {
                    BaseViewModel content = vm.Content as BaseViewModel;
                    if (content != null)
                    {
                        if (vm.IsSelected == false)
                        {
                            content.LayoutInvisible();
                        }
                        else
                        {
                            content.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps SelectedTabTitle in step with SelectedTab. No selection, or a selection that is
        /// not a TabHeaderedContentViewModel, gives an empty string; a header that is not a string
        /// gives null through the as cast.
        /// </summary>
        private void FutureStockArbViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedTab")
            {
                if (SelectedTab != null)
                {
                    TabHeaderedContentViewModel vm = SelectedTab as TabHeaderedContentViewModel;
                    if (vm != null)
                    {
                        SelectedTabTitle = vm.Header as string;
                    }
                    else
                    {
                        SelectedTabTitle = string.Empty;
                    }
                }
                else
                {
                    SelectedTabTitle = string.Empty;
                }
            }
        }
    }
}
