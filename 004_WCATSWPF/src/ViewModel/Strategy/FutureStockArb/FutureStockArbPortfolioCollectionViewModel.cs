/*
 * Lists the "IFArbitrage" portfolios held by CATSPortfolioListAdapter and lets the user add, edit,
 * remove and refresh them. The constructor registers a refresh handler with the adapter and wraps
 * the adapter's collection in a collection view. Changes are not made to the local list; the
 * adapter is asked to refresh after an add or remove, and an edited portfolio runs its own
 * RefreshCommand. Selecting a portfolio also runs its RefreshCommand, and the refresh handler
 * moves to the first entry when nothing is selected. Add and edit open a modal dialog backed by
 * FutureStockArbPortfolioAddViewModel.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbPortfolioCollectionViewModel : CloseableViewModel
    {
        /// <summary>
        /// Holds the collection returned by the adapter; this view model does not change it
        /// directly and only wraps it in PortfolioView.
        /// </summary>
        private ObservableCollection<PortfolioViewModel> PortfolioList
        {
            get;set;
        }

        private SyncNeedListCollecitonView _PortfolioView;
        public SyncNeedListCollecitonView PortfolioView
        {
            get
            {
                return _PortfolioView;
            }
            private set
            {
                if (_PortfolioView != value)
                {
                    _PortfolioView = value;
                    this.OnPropertyChanged("PortfolioView");
                }
            }
        }

        private PortfolioViewModel _CurrentSelectedPortfolio;
        public PortfolioViewModel CurrentSelectedPortfolio
        {
            get
            {
                return _CurrentSelectedPortfolio;
            }
            set
            {
                if(_CurrentSelectedPortfolio != value)
                {
                    _CurrentSelectedPortfolio = value;
                    this.OnPropertyChanged("CurrentSelectedPortfolio");
                    // Each change of selection reloads the newly selected portfolio through its
                    // RefreshCommand; clearing the selection runs nothing.
                    if (_CurrentSelectedPortfolio != null)
                        _CurrentSelectedPortfolio.RefreshCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Set to "IFArbitrage" by the constructor and used as the filter in each RefreshPortfolios
        /// call here, except after a removal, which refreshes by the removed portfolio's own type.
        /// </summary>
        public string PortfolioType { get; set; }

        public FutureStockArbPortfolioCollectionViewModel()
        {
            this.PortfolioType = "IFArbitrage";

            if (_PortfolioRefreshedHandler == null)
            {
                // Stored in a field before registering, so the delegate given to
                // RegisterWeakRefreshEvent stays reachable from this view model.
                _PortfolioRefreshedHandler = this.PortfolioRefreshedHandler;
                CATSPortfolioListAdapter.RegisterWeakRefreshEvent(_PortfolioRefreshedHandler);
            }
            this.LoadPortfolios();
        }

        #region LoadRefresh

        private void LoadPortfolios()
        {
            // Takes the adapter's collection for this portfolio type, and the view is built over
            // it.
            this.PortfolioList = CATSPortfolioListAdapter.RefreshPortfolios(this.PortfolioType,null);
            this.PortfolioView = SyncNeedListCollecitonView.SafeCreateView(this.PortfolioList, new object());
        }

        private EventHandler _PortfolioRefreshedHandler;
        private void PortfolioRefreshedHandler(object sender, EventArgs arg)
        {
            // On each refresh, if nothing is selected and the view holds at least one item, the
            // first item becomes current; an existing selection is kept.
            if (this.CurrentSelectedPortfolio == null && this.PortfolioView.Cast<PortfolioViewModel>().Count() > 0)
            {
                this.PortfolioView.MoveCurrentToPosition(0);
            }
        }

        #endregion LoadRefresh

        #region AddNewPortfolio

        private ICommand _AddPortfolioCommand;
        public ICommand AddPortfolioCommand
        {
            get
            {
                if (_AddPortfolioCommand == null)
                {
                    // Opens the new-basket dialog as an 800x600 modal window. The dialog closes
                    // itself through RequestClose, and a successful upload asks the adapter to
                    // refresh this type's list.
                    _AddPortfolioCommand = new RelayCommand(param =>
                    {
                        var detailVm = new FutureStockArbPortfolioAddViewModel();
                        DefaultWindow window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_BasketAdd"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanMinimize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 800,
                            Height = 600,
                            Content = detailVm
                        };
                        detailVm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        detailVm.PortfolioUploadedEvent += (o, e) =>
                        {
                            CATSPortfolioListAdapter.RefreshPortfolios(this.PortfolioType,null);
                        };

                        window.ShowDialog();
                    });
                }
                return _AddPortfolioCommand;
            }
        }

        private ICommand _RefreshPortfolioListCommand;
        public ICommand RefreshPortfolioListCommand
        {
            get
            {
                if (_RefreshPortfolioListCommand == null)
                {
                    // Reloads the list for this portfolio type on demand.
                    _RefreshPortfolioListCommand = new RelayCommand(param =>
                    {
                        CATSPortfolioListAdapter.RefreshPortfolios(this.PortfolioType,null);
                    });
                }

                return _RefreshPortfolioListCommand;
            }
        }

        private ICommand _RemovePortfolioCommand;
        public ICommand RemovePortfolioCommand
        { 
            get
            {
                if (_RemovePortfolioCommand == null)
                {
                    _RemovePortfolioCommand = new RelayCommand(param =>
                    {
                        // The parameter must be a PortfolioViewModel, and anything else is
                        // ignored. A Yes/No prompt names the portfolio id, and only Yes removes
                        // it. The removal callback refreshes the list without looking at its
                        // result.
                        PortfolioViewModel portfolio = param as PortfolioViewModel;
                        if (portfolio != null)
                        {
                            if (MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheCombination")}[{portfolio.PortfolioId}]{ResourcesHelper.GetResource("Res_DoYou", WordsType.Question)}", ResourcesHelper.GetResource("Res_Remind"),
                                MessageBoxButton.YesNo, MessageBoxImage.Question, AutoTheme: true) == MessageBoxResult.Yes)
                            {
                                CATSPortfolioListAdapter.RemovePortfolio(portfolio, ret1 =>
                                {
                                    CATSPortfolioListAdapter.RefreshPortfolios(portfolio.PortfolioType,null);
                                });
                            }
                        }
                    });
                }
                return _RemovePortfolioCommand;
            }
        }

        private ICommand _EditPortfolioCommand;
        public ICommand EditPortfolioCommand
        {
            get
            {
                if (_EditPortfolioCommand == null)
                {
                    _EditPortfolioCommand = new RelayCommand(param =>
                    {
                        PortfolioViewModel portfolio = param as PortfolioViewModel;
                        if (portfolio != null)
                        {
                            // The dialog edits a copy of the header (see the edit constructor of
                            // FutureStockArbPortfolioAddViewModel); the listed portfolio reloads
                            // itself through RefreshCommand only after a successful upload.
                            var detailVm = new FutureStockArbPortfolioAddViewModel(portfolio);
                            DefaultWindow window = new DefaultWindow
                            {
                                Title = ResourcesHelper.GetResource("Res_BasketEditor"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.CanMinimize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = System.Windows.Application.Current.MainWindow,
                                Padding = new Thickness(0, 0, 0, 0),
                                Width = 800,
                                Height = 600,
                                Content = detailVm
                            };
                            detailVm.RequestClose += (o, e) =>
                            {
                                window.Close();
                            };
                            detailVm.PortfolioUploadedEvent += (o, e) =>
                            {
                                portfolio.RefreshCommand.Execute(null);
                            };
                            window.ShowDialog();
                        }
                    });
                }

                return _EditPortfolioCommand;
            }
        }

        #endregion AddNewPortfolio
    }
}
