/*
 * Holds the state and commands for one futures-stock arbitrage strategy instance in the WPF
 * client, in one of the kinds given by FutureStockArbInstanceType. The constructor fixes the kind,
 * which decides which parameter objects PairParam and OtherParam hold, and each of the three
 * parameter setters stamps its object with a number derived from that kind. Pause, resume, start
 * and stop are handed to CATSFSArbInstanceAdapter together with this instance, while the amend and
 * view commands open modal dialogs owned by the main window. Property setters raise change
 * notifications only when the stored value differs from the new one.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    /// <summary>
    /// Status, IsOperating and OnPropertyChanged are used here without being declared in this
    /// class, so they come from StrategyInstanceViewModel.
    /// </summary>
    public class FutureStockArbInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        /// <summary>
        /// Read by the three parameter setters each time they stamp UseforType. Assigning a new
        /// value later neither rebuilds PairParam and OtherParam nor restamps the objects already
        /// held.
        /// </summary>
        public FutureStockArbInstanceType InstanceType { get; set; }

        /// <summary>
        /// Builds the parameter objects that match the kind. Every kind gets a
        /// FutureStockArbFutureParam for the future leg, and the kind then chooses how the pair and
        /// other parameters are built.
        /// </summary>
        public FutureStockArbInstanceViewModel(FutureStockArbInstanceType type) : base(StrategyType.FutureStockArbitrage)
        {
            // Must come before the FutureParam assignment below, because that setter reads
            // InstanceType to compute UseforType.
            this.InstanceType = type;

            this.FutureParam = new FutureStockArbFutureParam();

            // For this kind, changing IsBasket from its default false to true runs
            // OnIsBasketChanged through the setter, which builds the basket-shaped parameters.
            if (InstanceType == FutureStockArbInstanceType.KC)
            {
                this.IsBasket = true;
            }
            else if (InstanceType == FutureStockArbInstanceType.PC)
            {
                // False is already the field's default, so the setter sees no change and does
                // nothing. The parameters for this kind come only from the explicit call at the
                // end of the constructor.
                this.IsBasket = false;
            }
            else if (InstanceType == FutureStockArbInstanceType.FPC)
            {
                // Same as the branch above. Nothing is built here, and the explicit call below
                // supplies the ETF-shaped parameters.
                this.IsBasket = false;
            }
            else if (InstanceType == FutureStockArbInstanceType.ZQ)
            {
                // This kind uses a second future parameter as its pair and the ZQ-specific other
                // parameter. IsBasket stays false, and OnIsBasketChanged skips this kind, so these
                // objects are not replaced afterwards.
                this.PairParam = new FutureStockArbFutureParam();
                this.OtherParam = new FutureStockArbZQOtherParam();
            }

            // Needed for the kinds whose IsBasket keeps its default value. Without it, PairParam
            // and OtherParam would stay null for them. For the basket kind this runs a second time
            // and swaps in fresh basket objects of the same types.
            OnIsBasketChanged();
        }

        /// <summary>
        /// Keeps PairParam and OtherParam in step with IsBasket. Basket mode gets basket parameters
        /// and the open-basket other parameters, and any other mode gets ETF parameters and the
        /// plain open other parameters. Each call creates new objects, so values held in the
        /// previous ones are dropped. The ZQ kind is left untouched.
        /// </summary>
        private void OnIsBasketChanged()
        {
            if (InstanceType != FutureStockArbInstanceType.ZQ)
            {
                if (_IsBasket) 
                {
                    this.PairParam = new FutureStockArbBasketParam();
                    this.OtherParam = new FutureStockArbOpenBasketOtherParam();
                }
                else
                {
                    this.PairParam = new FutureStockArbETFParam();
                    this.OtherParam = new FutureStockArbOpenOtherParam();
                }
            }            
        }

        /// <summary>
        /// Maps the kind to the number stored in each parameter's UseforType: KC gives 0, PC gives
        /// 1, FPC gives 2 and ZQ gives 3.
        /// </summary>
        private int ConvertInstanceTypeToUserforType(FutureStockArbInstanceType type)
        {
            switch(type)
            {
                case FutureStockArbInstanceType.KC: return 0;
                case FutureStockArbInstanceType.PC: return 1;
                case FutureStockArbInstanceType.FPC: return 2;
                case FutureStockArbInstanceType.ZQ: return 3;
                // Any value outside the four listed kinds maps to 0, the same number as KC.
                default: return 0;
            }
        }

        #region Calculated

        /// <summary>
        /// This class never computes the values in this region. It only stores them and notifies
        /// bindings when they change.
        /// </summary>
        private bool _CurrentPriceDiffValid;
        public bool CurrentPriceDiffValid
        {
            get
            {
                return _CurrentPriceDiffValid;
            }
            set
            {
                if (_CurrentPriceDiffValid != value)
                {
                    _CurrentPriceDiffValid = value;

                    OnPropertyChanged("CurrentPriceDiffValid");
                }
            }
        }

        /// <summary>
        /// Compared with != before storing, so assigning a value that compares equal raises no
        /// notification.
        /// </summary>
        private UIPrice _CurrentPriceDiff;
        public UIPrice CurrentPriceDiff
        {
            get
            {
                return _CurrentPriceDiff;
            }
            set
            {
                if (_CurrentPriceDiff != value)
                {
                    _CurrentPriceDiff = value;

                    OnPropertyChanged("CurrentPriceDiff");
                }
            }
        }

        /// <summary>
        /// Same store-and-notify pattern as CurrentPriceDiff. The value is only written from
        /// outside this class.
        /// </summary>
        private UIPrice _TriggerBasis;
        public UIPrice TriggerBasis
        {
            get
            {
                return _TriggerBasis;
            }
            set
            {
                if (_TriggerBasis != value)
                {
                    _TriggerBasis = value;

                    OnPropertyChanged("TriggerBasis");
                }
            }
        }

        #endregion

        #region Parameters

        /// <summary>
        /// The setter stamps UseforType on the new object from the current InstanceType. A null
        /// value is accepted and stored without stamping.
        /// </summary>
        private FutureStockArbFutureParam _FutureParam;
        public FutureStockArbFutureParam FutureParam
        {
            get { return _FutureParam; }
            set
            {
                if (_FutureParam != value)
                {
                    _FutureParam = value;

                    if (_FutureParam != null)
                    {
                        _FutureParam.UseforType = ConvertInstanceTypeToUserforType(InstanceType);                        
                    }

                    OnPropertyChanged("FutureParam");
                }
            }
        }

        /// <summary>
        /// Declared with the base parameter type. Depending on the kind and IsBasket, it holds a
        /// basket, ETF or future parameter object, and the view command casts it back to that type.
        /// </summary>
        private FutureStockArbParam _PairParam;
        public FutureStockArbParam PairParam
        {
            get { return _PairParam; }
            set
            {
                if (_PairParam != value)
                {
                    _PairParam = value;

                    if (_PairParam != null)
                    {
                        _PairParam.UseforType = ConvertInstanceTypeToUserforType(InstanceType);
                    }

                    OnPropertyChanged("PairParam");
                }
            }
        }

        /// <summary>
        /// For ZQ it holds a FutureStockArbZQOtherParam, which the compiler requires to derive from
        /// FutureStockArbOpenOtherParam. For basket mode it holds the open-basket variant.
        /// </summary>
        private FutureStockArbOpenOtherParam _OtherParam;
        public FutureStockArbOpenOtherParam OtherParam
        {
            get { return _OtherParam; }
            set
            {
                if (_OtherParam != value)
                {
                    _OtherParam = value;

                    if (_OtherParam != null)
                    {
                        _OtherParam.UseforType = ConvertInstanceTypeToUserforType(InstanceType);
                    }

                    OnPropertyChanged("OtherParam");
                }
            }
        }

        #endregion

        #region Executed Summary

        /// <summary>
        /// Stored and notified only. No code in this class changes it apart from this setter.
        /// </summary>
        private int _ExecutedTLItems;
        public int ExecutedTLItems
        {
            get
            {
                return _ExecutedTLItems;
            }
            set
            {
                if (_ExecutedTLItems != value)
                {
                    _ExecutedTLItems = value;

                    OnPropertyChanged("ExecutedTLItems");
                }
            }
        }
        #endregion

        /// <summary>
        /// Switching this value rebuilds PairParam and OtherParam through OnIsBasketChanged, except
        /// for the ZQ kind.
        /// </summary>
        private bool _IsBasket;
        public bool IsBasket
        {
            get
            {
                return _IsBasket;
            }
            set
            {
                if (_IsBasket != value)
                {
                    _IsBasket = value;

                    OnPropertyChanged("IsBasket");

                    // Runs after the IsBasket notification, so bindings first see the new flag
                    // with the old parameter objects. The PairParam and OtherParam notifications
                    // raised by their setters follow.
                    OnIsBasketChanged();
                }
            }
        }

        /// <summary>
        /// Stored and notified only. This class does not read it anywhere else.
        /// </summary>
        private bool _IsBeginAtOnce;
        public bool IsBeginAtOnce
        {
            get
            {
                return _IsBeginAtOnce;
            }
            set
            {
                if (_IsBeginAtOnce != value)
                {
                    _IsBeginAtOnce = value;

                    OnPropertyChanged("IsBeginAtOnce");
                }
            }
        }

        /// <summary>
        /// DoPause and DoResume do not write this flag. It changes only through this setter, so the
        /// toggle in PauseResumeCommand follows whatever last assigned it.
        /// </summary>
        private bool _IsPaused;
        public bool IsPaused
        {
            get
            {
                return _IsPaused;
            }
            set
            {
                if (_IsPaused != value)
                {
                    _IsPaused = value;

                    OnPropertyChanged("IsPaused");
                }
            }
        }

        /// <summary>
        /// Created on first access and cached, so every binding shares one command object.
        /// </summary>
        private ICommand _pauseresumecommand;
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    _pauseresumecommand = new RelayCommand(
                        param =>
                        {
                            // Status is checked again at execution time, because the state may
                            // change between the can-execute query and the click. Once running,
                            // the command resumes when IsPaused is true and pauses otherwise.
                            if (Status == StrategyStatus.Running)
                            {
                                if (IsPaused == true)
                                {
                                    DoResume();
                                }
                                else
                                {
                                    DoPause();
                                }
                            }
                        },
                        param =>
                        {
                            // The command is enabled only while no other operation is in progress
                            // (IsOperating false) and Status is Running.
                            return !IsOperating && CanPauseResume(param);
                        }
                    );
                }

                return _pauseresumecommand;
            }
        }

        /// <summary>
        /// Lazily built amend command. Its can-execute predicate returns IsPaused, so parameters
        /// can only be amended while the instance is paused.
        /// </summary>
        private ICommand _UpdateParamCommand;
        public ICommand UpdateParamCommand
        {
            get
            {
                if (_UpdateParamCommand == null)
                {
                    _UpdateParamCommand = new RelayCommand(
                        param =>
                        {
                            // The amend dialog gets this instance itself, not a copy.
                            var openViewModel = new FutureStockArbOpenOtherParamChangeViewModel(this);
                            // The title is built from three localized resources, with the strategy
                            // name between them. The dialog has a fixed size of 240 by 180, is
                            // centred on the main window, which owns it, and does not appear in
                            // the taskbar.
                            var window = new DefaultWindow
                            {
                                Title = 
                                    System.ResourcesHelper.GetResource("Res_Amend") + 
                                    Helpers.GetStrategyResource(StrategyType.FutureStockArbitrage) + 
                                    System.ResourcesHelper.GetResource("Res_Parameters"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = 240,
                                Height = 180,
                                Content = openViewModel
                            };

                            // Closing the window is left to the view model. Raising its
                            // RequestClose event is what closes the dialog.
                            openViewModel.RequestClose += (sender, e) =>
                            {
                                window.Close();
                            };

                            // Modal: the command does not return until the dialog closes.
                            window.ShowDialog();
                        },
                        param => IsPaused
                    );
                }

                return _UpdateParamCommand;
            }
        }

        /// <summary>
        /// Opens a read-only style dialog for the current parameters. It builds newly created
        /// view-model objects, fills them with the helper copy methods, and hands those objects to
        /// the dialog instead of this instance's own parameter objects.
        /// </summary>
        private ICommand _ViewInstanceParamCommand;
        public ICommand ViewInstanceParamCommand
        {
            get
            {
                if (_ViewInstanceParamCommand == null)
                {
                    _ViewInstanceParamCommand = new RelayCommand(
                        param =>
                        {
                            FutureStockArbFutureParam futureparam = null;
                            FutureStockArbParam pairparam = null;
                            FutureStockArbOpenOtherParam otherparam = null;

                            // The future leg is copied the same way for every kind. Each branch
                            // below then fills pairparam and otherparam and chooses the dialog
                            // view model.
                            futureparam = new FutureStockArbFutureParamViewModel();
                            FutureStockArbParamHelper.CopyFutureParam(this.FutureParam, futureparam as FutureStockArbFutureParamViewModel);

                            // The casts in this branch and the next depend on OnIsBasketChanged
                            // having built PairParam and OtherParam as basket or ETF types
                            // matching IsBasket.
                            if (InstanceType == FutureStockArbInstanceType.KC)
                            {
                                ContentViewModel openViewModel = null;

                                if (IsBasket)
                                {
                                    // Keeps entries whose AbovePrefix equals the first two
                                    // characters of the future symbol, and in basket mode only
                                    // non-ETF entries. For example, a symbol "AB1234" keeps
                                    // entries with prefix "AB". The length test runs first, so
                                    // Substring is never reached for symbols of two characters or
                                    // fewer, and those symbols produce an empty list.
                                    pairparam = new FutureStockArbBasketParamViewModel 
                                    {
                                        ETFIndexInfoList = IFArbitrageHelper.ETFIndexInfos.Where(x => this.FutureParam.Symbol.Length > 2 && !x.IsETF && (x.AbovePrefix == this.FutureParam.Symbol.Substring(0, 2))).ToList(),
                                        SelectedETFIndexInfo = null,
                                    };
                                    // Moves the default collection view of the list to its first
                                    // item, so views bound to the list start with that item
                                    // current. An empty list is skipped, because there is no
                                    // position 0 to move to.
                                    if ((pairparam as FutureStockArbBasketParamViewModel).ETFIndexInfoList.Count > 0) CollectionViewSource.GetDefaultView((pairparam as FutureStockArbBasketParamViewModel).ETFIndexInfoList).MoveCurrentToPosition(0);

                                    // The copy runs after the list has been built and
                                    // SelectedETFIndexInfo has been cleared, so whatever the copy
                                    // writes into the new object is applied last.
                                    FutureStockArbParamHelper.CopyBasketParam(this.PairParam as FutureStockArbBasketParam, pairparam as FutureStockArbBasketParam);

                                    otherparam = new FutureStockArbOpenBasketOtherParamViewModel();

                                    FutureStockArbParamHelper.CopyBasketOtherParam(this.OtherParam as FutureStockArbOpenBasketOtherParam, otherparam as FutureStockArbOpenBasketOtherParam);
                                }
                                else
                                {
                                    // The ETF branch uses the same prefix match as the basket
                                    // branch but keeps only entries flagged IsETF.
                                    pairparam = new FutureStockArbETFParamViewModel 
                                    {
                                        ETFIndexInfoList = IFArbitrageHelper.ETFIndexInfos.Where(x => this.FutureParam.Symbol.Length > 2 && x.IsETF && (x.AbovePrefix == this.FutureParam.Symbol.Substring(0, 2))).ToList(),
                                        SelectedETFIndexInfo = null,
                                    };
                                    if ((pairparam as FutureStockArbETFParamViewModel).ETFIndexInfoList.Count > 0) CollectionViewSource.GetDefaultView((pairparam as FutureStockArbETFParamViewModel).ETFIndexInfoList).MoveCurrentToPosition(0);

                                    FutureStockArbParamHelper.CopyETFParam(this.PairParam as FutureStockArbETFParam, pairparam as FutureStockArbETFParam);

                                    otherparam = new FutureStockArbOpenOtherParamViewModel();

                                    FutureStockArbParamHelper.CopyOtherParam(this.OtherParam, otherparam);
                                }

                                // The KC kind shows the open-parameter view, wrapped in a
                                // ContentViewModel that is displayed through the shared
                                // _ContentViewModelDataTemplate application resource.
                                openViewModel = new ContentViewModel(new FutureStockArbViewOpenParamViewModel(futureparam, pairparam, otherparam));
                                // This dialog is larger (640 by 855) than the ones for the other
                                // kinds, and its title also includes the strategy name resource.
                                var window = new DefaultWindow
                                {
                                    Title =
                                        System.ResourcesHelper.GetResource("Res_Check") +
                                        Helpers.GetStrategyResource(StrategyType.FutureStockArbitrage) +
                                        System.ResourcesHelper.GetResource("Res_Parameters"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Width = 640,
                                    Height = 855,
                                    Content = openViewModel,
                                    ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate"] as DataTemplate
                                };
                                // As in the amend dialog, the view model closes the window through
                                // RequestClose, and ShowDialog blocks until then.
                                openViewModel.RequestClose += (sender, e) =>
                                {
                                    window.Close();
                                };
                                window.ShowDialog();

                            }
                            else if (InstanceType == FutureStockArbInstanceType.PC)
                            {
                                ContentViewModel openViewModel = null;
                                
                                // Same construction as the KC branch, but the result is shown in
                                // the close-parameter view with a smaller window.
                                if (IsBasket)
                                {
                                    pairparam = new FutureStockArbBasketParamViewModel
                                    {
                                        ETFIndexInfoList = IFArbitrageHelper.ETFIndexInfos.Where(x => this.FutureParam.Symbol.Length > 2 && !x.IsETF && (x.AbovePrefix == this.FutureParam.Symbol.Substring(0, 2))).ToList(),
                                        SelectedETFIndexInfo = null,
                                    };
                                    if ((pairparam as FutureStockArbBasketParamViewModel).ETFIndexInfoList.Count > 0) CollectionViewSource.GetDefaultView((pairparam as FutureStockArbBasketParamViewModel).ETFIndexInfoList).MoveCurrentToPosition(0);

                                    FutureStockArbParamHelper.CopyBasketParam(this.PairParam as FutureStockArbBasketParam, pairparam as FutureStockArbBasketParam);

                                    otherparam = new FutureStockArbOpenBasketOtherParamViewModel();

                                    FutureStockArbParamHelper.CopyBasketOtherParam(this.OtherParam as FutureStockArbOpenBasketOtherParam, otherparam as FutureStockArbOpenBasketOtherParam);
                                }
                                else
                                {
                                    // Unlike the KC ETF branch, this filter has no IsETF
                                    // condition, so every entry with the matching two-character
                                    // prefix is listed, ETF or not.
                                    pairparam = new FutureStockArbETFParamViewModel
                                    {
                                        ETFIndexInfoList = IFArbitrageHelper.ETFIndexInfos.Where(x => this.FutureParam.Symbol.Length > 2 && x.AbovePrefix == this.FutureParam.Symbol.Substring(0, 2)).ToList(),
                                        SelectedETFIndexInfo = null,
                                    };
                                    if ((pairparam as FutureStockArbETFParamViewModel).ETFIndexInfoList.Count > 0) CollectionViewSource.GetDefaultView((pairparam as FutureStockArbETFParamViewModel).ETFIndexInfoList).MoveCurrentToPosition(0);

                                    FutureStockArbParamHelper.CopyETFParam(this.PairParam as FutureStockArbETFParam, pairparam as FutureStockArbETFParam);

                                    otherparam = new FutureStockArbOpenOtherParamViewModel();

                                    FutureStockArbParamHelper.CopyOtherParam(this.OtherParam, otherparam);
                                }

                                // The PC kind uses the close-parameter view, and its title is
                                // built from only the check and parameters resources.
                                openViewModel = new ContentViewModel(new FutureStockArbViewCloseParamViewModel(futureparam, pairparam, otherparam));
                                var window = new DefaultWindow
                                {
                                    Title =
                                        System.ResourcesHelper.GetResource("Res_Check") +
                                        System.ResourcesHelper.GetResource("Res_Parameters"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Width = 480,
                                    Height = 600,
                                    Content = openViewModel,
                                    ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate"] as DataTemplate
                                };
                                openViewModel.RequestClose += (sender, e) =>
                                {
                                    window.Close();
                                };
                                window.ShowDialog();

                            }
                            else if (InstanceType == FutureStockArbInstanceType.FPC)
                            {
                                ContentViewModel openViewModel = null;

                                // The FPC kind always builds ETF-shaped copies regardless of
                                // IsBasket, and no index list is built or selected.
                                pairparam = new FutureStockArbETFParamViewModel();

                                FutureStockArbParamHelper.CopyETFParam(this.PairParam as FutureStockArbETFParam, pairparam as FutureStockArbETFParam);

                                otherparam = new FutureStockArbOpenOtherParamViewModel();

                                FutureStockArbParamHelper.CopyOtherParam(this.OtherParam, otherparam);

                                // Shown in the force-close view, in a dialog of the same size as
                                // the PC one.
                                openViewModel = new ContentViewModel(new FutureStockArbViewForceCloseParamViewModel(futureparam, pairparam, otherparam));
                                var window = new DefaultWindow
                                {
                                    Title =
                                        System.ResourcesHelper.GetResource("Res_Check") +
                                        System.ResourcesHelper.GetResource("Res_Parameters"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Width = 480,
                                    Height = 600,
                                    Content = openViewModel,
                                    ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate"] as DataTemplate
                                };
                                openViewModel.RequestClose += (sender, e) =>
                                {
                                    window.Close();
                                };
                                window.ShowDialog();

                            }
                            else if (InstanceType == FutureStockArbInstanceType.ZQ)
                            {
                                // For ZQ, PairParam was created as a future parameter in the
                                // constructor, so it is copied with the future-parameter helper.
                                pairparam = new FutureStockArbFutureParamViewModel();

                                FutureStockArbParamHelper.CopyFutureParam(this.PairParam as FutureStockArbFutureParam, pairparam as FutureStockArbFutureParam);

                                otherparam = new FutureStockArbZQOtherParamViewModel();

                                FutureStockArbParamHelper.CopyZQOtherParam(this.OtherParam as FutureStockArbZQOtherParam, otherparam as FutureStockArbZQOtherParam);

                                // The target and rolled-over quantities are read only when this
                                // object is actually a FutureStockArbZQInstanceViewModel.
                                // Otherwise both dialog fields are set to 0.
                                var thisZQ = this as FutureStockArbZQInstanceViewModel;

                                ContentViewModel openViewModel = new ContentViewModel(new FutureStockArbViewZQParamViewModel(futureparam, pairparam, otherparam) 
                                { 
                                    TargetQty = thisZQ != null ? thisZQ.TargetQty: 0,
                                    RolloveredQty = thisZQ != null ? thisZQ.RolloveredQty : 0 
                                });
                                var window = new DefaultWindow
                                {
                                    Title =
                                        System.ResourcesHelper.GetResource("Res_Check") +
                                        System.ResourcesHelper.GetResource("Res_Parameters"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Width = 480,
                                    Height = 600,
                                    Content = openViewModel,
                                    ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate"] as DataTemplate
                                };
                                openViewModel.RequestClose += (sender, e) =>
                                {
                                    window.Close();
                                };
                                // Modal like the other branches. A kind that matches none of the
                                // four branches builds the future copy and opens no dialog.
                                window.ShowDialog();

                            }
                        }
                    );
                }

                return _ViewInstanceParamCommand;
            }
        }

        /// <summary>
        /// True only while Status is Running. The param argument is ignored, and the pause/resume
        /// command's can-execute predicate and execute handler both depend on this rule.
        /// </summary>
        public bool CanPauseResume(object param)
        {
            if (Status == StrategyStatus.Running)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Pausing is delegated to the adapter with this instance. No local state, including
        /// IsPaused, is changed here.
        /// </summary>
        private void DoPause()
        {
            CATSFSArbInstanceAdapter.PauseInstance(this);
        }

        /// <summary>
        /// Resuming is delegated to the adapter in the same way. IsPaused is left for others to
        /// update.
        /// </summary>
        private void DoResume()
        {
            CATSFSArbInstanceAdapter.ResumeInstance(this);
        }

        /// <summary>
        /// Starting is handed to the adapter together with the caller's callback, which receives a
        /// bool and a string.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSFSArbInstanceAdapter.StartInstance(this, callback);
        }

        /// <summary>
        /// Stopping mirrors DoStart: the adapter receives this instance and the caller's callback.
        /// </summary>
        protected override void DoStop(Action<bool, string> callback)
        {
            CATSFSArbInstanceAdapter.StopInstance(this, callback);
        }
    }
}
