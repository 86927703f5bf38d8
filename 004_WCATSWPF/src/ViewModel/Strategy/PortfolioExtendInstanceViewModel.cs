/*
 * View model for one running portfolio strategy instance. It holds bindable counters for component
 * counts and for target and filled quantities and amounts, split by buy or sell and by stock or
 * future. Assigning FacadeStatus recomputes IsPaused, refreshes command states and raises
 * FacadeStatusChanged. PauseResumeCommand then either pauses through CATSHYExtendPortfolioAdapter
 * or runs a two-step resume: the first execution opens a modal dialog held in ResumingVM, and a
 * later execution while ResumingVM is set validates its parameters and submits them. The
 * constructor listens to the instance's own PropertyChanged to recompute arc progress and buy/sell
 * component counts on the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy
{
    public class PortfolioExtendInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        private bool _IsExpanded = false;
        private string _PortfolioID = String.Empty;
        private int _PortfolioComponentNum = 0;
        private int _CompleteComponentNum = 0;
        private int _TargetQty = 0;
        private int _filledqty = 0;
        private double _FilledAmount = 0;
        private double _EstimateTargetAmount = 0;
        private string _FacadeStatus = String.Empty;
        private int _BuyTargetQty = 0;
        private int _Buyfilledqty = 0;
        private double _BuyFilledAmount = 0;
        private int _StockBuyTargetQty = 0;
        private int _StockBuyfilledqty = 0;
        private double _StockBuyFilledAmount = 0;
        private int _FutureBuyTargetQty = 0;
        private int _FutureBuyfilledqty = 0;
        private double _FutureBuyFilledAmount = 0;
        private int _SellTargetQty = 0;
        private int _Sellfilledqty = 0;
        private double _SellFilledAmount = 0;
        private int _StockSellTargetQty = 0;
        private int _StockSellfilledqty = 0;
        private double _StockSellFilledAmount = 0;
        private int _FutureSellTargetQty = 0;
        private int _FutureSellfilledqty = 0;
        private double _FutureSellFilledAmount = 0;
        /// <summary>
        /// Stays at the default DateTime value, year 1, until OrderTime is assigned.
        /// </summary>
        private DateTime _OrderTime = new DateTime();

        /// <summary>
        /// BuyComponentNum and SellComponentNum are recomputed by the constructor's handler
        /// whenever ExecStatisDataView changes; the two complete counts are only ever set from
        /// outside this class.
        /// </summary>
        private int _SellCompleteComponentNum = 0;
        private int _BuyCompleteComponentNum = 0;
        private int _SellComponentNum = 0;
        private int _BuyComponentNum = 0;
        /// <summary>
        /// Each bindable property here has the same setter: it compares the new value with the
        /// backing field and raises PropertyChanged only on a real change, so assigning an equal
        /// value triggers no binding update and no run of the constructor's handler.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _IsExpanded;
            }
            set
            {
                if(_IsExpanded != value)
                {
                    _IsExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }


        public string PortfolioID
        {
            get
            {
                return _PortfolioID;
            }
            set
            {
                if(_PortfolioID != value)
                {
                    _PortfolioID = value;
                    OnPropertyChanged("PortfolioID");
                }
            }
        }


        public int PortfolioComponentNum
        {
            get
            {
                return _PortfolioComponentNum;
            }
            set
            {
                if(_PortfolioComponentNum != value)
                {
                    _PortfolioComponentNum = value;
                    OnPropertyChanged("PortfolioComponentNum");
                }
            }
        }

        public int CompleteComponentNum
        {
            get
            {
                return _CompleteComponentNum;
            }
            set
            {
                if(_CompleteComponentNum != value)
                {
                    _CompleteComponentNum = value;
                    OnPropertyChanged("CompleteComponentNum");
                }
            }
        }

        /// <summary>
        /// A change to TargetQty or FilledQty makes the constructor's handler recompute
        /// ArcProgressViewModel.Percent as FilledQty divided by TargetQty.
        /// </summary>
        public int TargetQty
        {
            get
            {
                return _TargetQty;
            }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged("TargetQty");
                }
            }
        }

        public int FilledQty
        {
            get
            {
                return _filledqty;
            }
            set
            {
                if(_filledqty != value)
                {
                    _filledqty = value;
                    OnPropertyChanged("FilledQty");
                }
            }
        }

        /// <summary>
        /// Doubles are compared exactly, so any difference in the amount, however small, raises a
        /// notification.
        /// </summary>
        public double FilledAmount
        {
            get
            {
                return _FilledAmount;
            }
            set
            {
                if(_FilledAmount != value)
                {
                    _FilledAmount = value;
                    OnPropertyChanged("FilledAmount");
                }
            }
        }

        public double EstimateTargetAmount
        {
            get
            {
                return _EstimateTargetAmount;
            }
            set
            {
                if(_EstimateTargetAmount != value)
                {
                    _EstimateTargetAmount = value;
                    OnPropertyChanged("EstimateTargetAmount");
                }
            }
        }


        /// <summary>
        /// The buy and sell groups below, each split into stock and future, are plain stored
        /// values; this class does not derive any of them from the others or from the totals above.
        /// </summary>
        public int BuyTargetQty
        {
            get
            {
                return _BuyTargetQty;
            }
            set
            {
                if (_BuyTargetQty != value)
                {
                    _BuyTargetQty = value;
                    OnPropertyChanged("BuyTargetQty");
                }
            }
        }
        public int BuyFilledQty
        {
            get
            {
                return _Buyfilledqty;
            }
            set
            {
                if (_Buyfilledqty != value)
                {
                    _Buyfilledqty = value;
                    OnPropertyChanged("BuyFilledQty");
                }
            }
        }
        public double BuyFilledAmount
        {
            get
            {
                return _BuyFilledAmount;
            }
            set
            {
                if (_BuyFilledAmount != value)
                {
                    _BuyFilledAmount = value;
                    OnPropertyChanged("BuyFilledAmount");
                }
            }
        }

        public int StockBuyTargetQty
        {
            get
            {
                return _StockBuyTargetQty;
            }
            set
            {
                if (_StockBuyTargetQty != value)
                {
                    _StockBuyTargetQty = value;
                    OnPropertyChanged("StockBuyTargetQty");
                }
            }
        }
        public int StockBuyFilledQty
        {
            get
            {
                return _StockBuyfilledqty;
            }
            set
            {
                if (_StockBuyfilledqty != value)
                {
                    _StockBuyfilledqty = value;
                    OnPropertyChanged("StockBuyFilledQty");
                }
            }
        }
        public double StockBuyFilledAmount
        {
            get
            {
                return _StockBuyFilledAmount;
            }
            set
            {
                if (_StockBuyFilledAmount != value)
                {
                    _StockBuyFilledAmount = value;
                    OnPropertyChanged("StockBuyFilledAmount");
                }
            }
        }

        public int FutureBuyTargetQty
        {
            get
            {
                return _FutureBuyTargetQty;
            }
            set
            {
                if (_FutureBuyTargetQty != value)
                {
                    _FutureBuyTargetQty = value;
                    OnPropertyChanged("FutureBuyTargetQty");
                }
            }
        }
        public int FutureBuyFilledQty
        {
            get
            {
                return _FutureBuyfilledqty;
            }
            set
            {
                if (_FutureBuyfilledqty != value)
                {
                    _FutureBuyfilledqty = value;
                    OnPropertyChanged("FutureBuyFilledQty");
                }
            }
        }
        public double FutureBuyFilledAmount
        {
            get
            {
                return _FutureBuyFilledAmount;
            }
            set
            {
                if (_FutureBuyFilledAmount != value)
                {
                    _FutureBuyFilledAmount = value;
                    OnPropertyChanged("FutureBuyFilledAmount");
                }
            }
        }

        public int SellTargetQty
        {
            get
            {
                return _SellTargetQty;
            }
            set
            {
                if (_SellTargetQty != value)
                {
                    _SellTargetQty = value;
                    OnPropertyChanged("SellTargetQty");
                }
            }
        }
        public int SellFilledQty
        {
            get
            {
                return _Sellfilledqty;
            }
            set
            {
                if (_Sellfilledqty != value)
                {
                    _Sellfilledqty = value;
                    OnPropertyChanged("SellFilledQty");
                }
            }
        }
        public double SellFilledAmount
        {
            get
            {
                return _SellFilledAmount;
            }
            set
            {
                if (_SellFilledAmount != value)
                {
                    _SellFilledAmount = value;
                    OnPropertyChanged("SellFilledAmount");
                }
            }
        }

        public int StockSellTargetQty
        {
            get
            {
                return _StockSellTargetQty;
            }
            set
            {
                if (_StockSellTargetQty != value)
                {
                    _StockSellTargetQty = value;
                    OnPropertyChanged("StockSellTargetQty");
                }
            }
        }
        public int StockSellFilledQty
        {
            get
            {
                return _StockSellfilledqty;
            }
            set
            {
                if (_StockSellfilledqty != value)
                {
                    _StockSellfilledqty = value;
                    OnPropertyChanged("StockSellFilledQty");
                }
            }
        }
        public double StockSellFilledAmount
        {
            get
            {
                return _StockSellFilledAmount;
            }
            set
            {
                if (_StockSellFilledAmount != value)
                {
                    _StockSellFilledAmount = value;
                    OnPropertyChanged("StockSellFilledAmount");
                }
            }
        }

        public int FutureSellTargetQty
        {
            get
            {
                return _FutureSellTargetQty;
            }
            set
            {
                if (_FutureSellTargetQty != value)
                {
                    _FutureSellTargetQty = value;
                    OnPropertyChanged("FutureSellTargetQty");
                }
            }
        }
        public int FutureSellFilledQty
        {
            get
            {
                return _FutureSellfilledqty;
            }
            set
            {
                if (_FutureSellfilledqty != value)
                {
                    _FutureSellfilledqty = value;
                    OnPropertyChanged("FutureSellFilledQty");
                }
            }
        }
        public double FutureSellFilledAmount
        {
            get
            {
                return _FutureSellFilledAmount;
            }
            set
            {
                if (_FutureSellFilledAmount != value)
                {
                    _FutureSellFilledAmount = value;
                    OnPropertyChanged("FutureSellFilledAmount");
                }
            }
        }

        public DateTime OrderTime
        {
            get { return _OrderTime; }
            set
            {
                if (_OrderTime != value)
                {
                    _OrderTime = value;
                    OnPropertyChanged("OrderTime");
                }
            }
        }

        public int SellCompleteComponentNum
        {
            get
            {
                return _SellCompleteComponentNum;
            }
            set
            {
                if (_SellCompleteComponentNum != value)
                {
                    _SellCompleteComponentNum = value;
                    OnPropertyChanged("SellCompleteComponentNum");
                }
            }
        }

        public int BuyCompleteComponentNum
        {
            get
            {
                return _BuyCompleteComponentNum;
            }
            set
            {
                if (_BuyCompleteComponentNum != value)
                {
                    _BuyCompleteComponentNum = value;
                    OnPropertyChanged("BuyCompleteComponentNum");
                }
            }
        }

        public int SellComponentNum
        {
            get
            {
                return _SellComponentNum;
            }
            set
            {
                if (_SellComponentNum != value)
                {
                    _SellComponentNum = value;
                    OnPropertyChanged("SellComponentNum");
                }
            }
        }

        public int BuyComponentNum
        {
            get
            {
                return _BuyComponentNum;
            }
            set
            {
                if (_BuyComponentNum != value)
                {
                    _BuyComponentNum = value;
                    OnPropertyChanged("BuyComponentNum");
                }
            }
        }

        /// <summary>
        /// Plain auto-properties with no change notification, so bindings only see the value
        /// present when they first read it.
        /// </summary>
        public string SubAlgoID { get; set; }
        public string WrapperID { get; set; }

        /// <summary>
        /// Raised by the FacadeStatus setter after IsPaused has been updated, so handlers already
        /// see the new pause state.
        /// </summary>
        public event EventHandler FacadeStatusChanged;

        /// <summary>
        /// The setter order matters: the status is stored and announced, then IsPaused is derived
        /// from it, then InvalidateRequerySuggested makes WPF re-query CanExecute so
        /// PauseResumeCommand reflects the new IsPaused and status, and only then is
        /// FacadeStatusChanged raised.
        /// </summary>
        public string FacadeStatus
        {
            get { return _FacadeStatus; }
            set
            {
                if (_FacadeStatus != value)
                {
                    _FacadeStatus = value;
                    OnPropertyChanged("FacadeStatus");
                    IsPaused = IsPausedStatus(_FacadeStatus);
                    CommandManager.InvalidateRequerySuggested();
                    if (FacadeStatusChanged != null)
                        FacadeStatusChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Only "1" counts as running; "2" to "5", any other text, the empty string and null all
        /// fall through to paused. Until FacadeStatus is first assigned a different value, IsPaused
        /// keeps its default of false even though the initial empty status would map to paused.
        /// </summary>
        private bool IsPausedStatus(string facadeStatus)
        {
            switch (facadeStatus)
            {
                case "1": 
                    return false;
                case "2": 
                    return true;
                case "3": 
                    return true; 
                case "4": 
                    return true;
                case "5": 
                    return true;
                default: 
                    return true;
            } 
        }

        /// <summary>
        /// PauseResumeCommand reads this flag to choose between resume and pause; it is normally
        /// set from the FacadeStatus setter but is also publicly settable.
        /// </summary>
        public bool IsPaused
        {
            get { return _IsPaused; }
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
        /// Created lazily on the first read of PauseResumeCommand and then reused for the life of
        /// this instance.
        /// </summary>
        private ICommand _pauseresumecommand;

        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    // The execute delegate repeats CanPauseResume so a direct Execute call still
                    // obeys the same rules; the CanExecute delegate adds the inherited IsOperating
                    // flag so the button is disabled while another operation runs.
                    _pauseresumecommand = new RelayCommand(
                    (param) =>
                    {
                        if (CanPauseResume(param))
                        {
                            if (IsPaused)
                                DoResume();
                            else
                                DoPause();
                        }
                    },
                    (param) => !IsOperating && CanPauseResume(param));
                }
                return _pauseresumecommand;
            }
        }

        /// <summary>
        /// Returns true only while Status is Strategy_Running and FacadeStatus is "1" or "3"; the
        /// param argument is ignored. With "1", IsPaused is false, so pausing is allowed. With "3",
        /// IsPaused is true, so it is allowed when no resume dialog is open, which lets one be
        /// opened, or when the open dialog's ResumeParam is valid, which lets it be submitted.
        /// Example: status "3", dialog open and ResumeParam.IsValid false gives false, and the
        /// command is disabled. Statuses "2", "4" and "5" always give false.
        /// </summary>
        public bool CanPauseResume(object param)
        {
            if (Status == StrategyStatus.Strategy_Running)
            {
                if (this.FacadeStatus == "1" || this.FacadeStatus == "3")
                    return !IsPaused || ResumingVM == null || ResumingVM.ResumeParam.IsValid;
            }

            return false;
        }

        private bool _IsPaused;

        /// <summary>
        /// Non-null only while the resume dialog opened by DoResume exists; both close handlers set
        /// it back to null, and its presence decides whether the next DoResume opens a dialog or
        /// submits one.
        /// </summary>
        private PortfolioExtendResumeViewModel _ResumingVM;
        public PortfolioExtendResumeViewModel ResumingVM
        {
            get
            {
                return _ResumingVM;
            }
            set
            {
                if(_ResumingVM != value)
                {
                    _ResumingVM = value;
                    OnPropertyChanged("ResumingVM");
                }
            }
        }

        /// <summary>
        /// Static, so one command object is shared by every instance; it is created on first
        /// access.
        /// </summary>
        private static ICommand _ViewPortfolioCommand;

        public static ICommand ViewPortfolioCommand
        {
            get
            {
                if (_ViewPortfolioCommand == null)
                {
                    _ViewPortfolioCommand = new RelayCommand((param) =>
                    {
                        // The command parameter must be a non-empty portfolio ID string; any other
                        // parameter, including null, does nothing.
                        string portfolioID = param as string;
                        if (!String.IsNullOrEmpty(portfolioID))
                        {
                            PortfolioOrderCollection portfolioVM = new PortfolioOrderCollection(
                                PortfolioCommon.MultiStrategyAlgoID,
                                portfolioID);

                            // A modal window owned by and centred on the main window, with fixed
                            // size and no taskbar entry; its title is built from three resource
                            // strings.
                            Window win = new DefaultWindow()
                            {
                                Title = ResourcesHelper.GetResource("Res_Add") + WCATSWPF.Common.Helpers.GetStrategyResource(StrategyType.MultiStrategyTrade_Compose) +
                                        ResourcesHelper.GetResource("Res_Example_ShiLi"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = 660,
                                Height = 658,
                                Content = portfolioVM
                            };

                            // The view model closes its window by raising RequestClose; the
                            // handler captures win for that purpose.
                            portfolioVM.RequestClose += delegate
                            {
                                win.Close();
                            };

                            // ShowDialog blocks the caller until the window closes.
                            win.ShowDialog();
                        }

                    });
                }
                return _ViewPortfolioCommand;
            }
        }

        /// <summary>
        /// Opens the same resume view model type as DoResume, but with true as the second argument
        /// where DoResume passes false, and does not store it in ResumingVM, so it never affects
        /// CanPauseResume.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            PortfolioExtendResumeViewModel view = new PortfolioExtendResumeViewModel(this, true);
            Window win = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_ViewRunningParameters"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 925,
                Height = 740,
                Content = view
            };
            view.RequestClose += delegate
            {
                win.Close();
            };
            win.ShowDialog();
        }


        /// <summary>
        /// The adapter's callback is marshalled to the UI dispatcher with BeginInvoke before any
        /// message box is shown. A failure shows msg, while success shows nothing here.
        /// </summary>
        private void DoPause()
        {
            CATSHYExtendPortfolioAdapter.DoPause(this, (Ret, msg) =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (!Ret)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                });
            });
        }

        /// <summary>
        /// Checks the composite-trade settings before a resume. Any other SelectedStrategyType
        /// passes without checks. Each failed check shows its own message box and returns false.
        /// int.Parse throws on text that is not an integer. DoResume calls this method only after
        /// ResumeParam.IsValid is true.
        /// </summary>
        private bool CheckExtendParamInputComplete(PortfolioExtendOrderParameterViewModel parameter)
        {
            if (parameter.Param.SelectedStrategyType == PortfolioExtendParamViewModel._CompositeTrade)
            {
                if (int.Parse(parameter.NumCopies) <= 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OrderLotSizeShouldBeGreaterThan0"), true);
                    return false;
                }

                // The execute gap must cover every attempt's auto-cancel time. Example:
                // AutoCancelSec 10 and NumReplace 2 need at least 10 × 3 = 30 seconds, so an
                // ExecuteGapSeconds of 25 is rejected and 30 passes.
                if (int.Parse(parameter.Param.CompositeParam.ExecuteGapSeconds) <
                    int.Parse(parameter.Param.CompositeParam.AutoCancelSec) * (int.Parse(parameter.Param.CompositeParam.NumReplace) + 1))
                {
                    MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_SingleRoundSingleInterval") + "（{0}）" + ResourcesHelper.GetResource("Res_ItShouldBeTheMaximumNumberOfWithdrawalAndCompensation") +
                        "（{1}）+1 * " + ResourcesHelper.GetResource("Res_TimeOfAutomaticCancellation") + "({2})",
                        parameter.Param.CompositeParam.ExecuteGapSeconds, parameter.Param.CompositeParam.NumReplace, parameter.Param.CompositeParam.AutoCancelSec), true);
                    return false;
                }

                return true;
            }
            return true;
        }


        /// <summary>
        /// The first call, made while ResumingVM is null, creates the resume view model and blocks
        /// in a modal dialog. A call made while ResumingVM is set, for example through the same
        /// command from inside that dialog, validates and submits the parameters instead of opening
        /// a second dialog.
        /// </summary>
        private void DoResume()
        {
            if (ResumingVM == null)
            {
                ResumingVM = new PortfolioExtendResumeViewModel(this, false);
                Window win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_ResumeExecutionRePlanTheResidualParameters"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 925,
                    Height = 720,
                    Content = ResumingVM
                };
                // RequestClosing clears ResumingVM without closing the window itself, and the
                // requery makes CanPauseResume re-evaluate against the null value.
                ResumingVM.RequestClosing += delegate
                {
                    ResumingVM = null;
                    CommandManager.InvalidateRequerySuggested();
                };
                // RequestClose closes the window and then clears ResumingVM in the same way, so a
                // later resume starts a new dialog.
                ResumingVM.RequestClose += delegate
                {
                    win.Close();
                    ResumingVM = null;
                    CommandManager.InvalidateRequerySuggested();
                };
                win.ShowDialog();
            }
            else
            {
                // With invalid parameters nothing happens and the dialog stays open;
                // CheckExtendParamInputComplete shows its own message when it rejects the input.
                if (ResumingVM.ResumeParam.IsValid)
                {
                    if (CheckExtendParamInputComplete(ResumingVM.ResumeParam))
                    {
                        // The resume request takes no callback, and the dialog is asked to close
                        // through CloseCommand right after the request is issued, whatever the
                        // result.
                        CATSHYExtendPortfolioAdapter.DoResume(this, ResumingVM.ResumeParam);
                        ResumingVM.CloseCommand.Execute(null);
                    }


                }
            }
        }

        /// <summary>
        /// Stopping is handed to the adapter together with the callback supplied by the base class.
        /// </summary>
        protected override void DoStop(Action<bool, String> callback)
        {
            CATSHYExtendPortfolioAdapter.DoStop(this, callback);
        }

        private ArcProgressViewModel _ArcProgressViewModel;

        /// <summary>
        /// The setter is private and is called only in the constructor, so the constructor's
        /// handler can update Percent on this one object.
        /// </summary>
        public ArcProgressViewModel ArcProgressViewModel
        {
            get => _ArcProgressViewModel;
            private set
            {
                //Check that we're not already in the desired state before 
                //deciding to update also triggers property change.
                if (!ReferenceEquals(_ArcProgressViewModel, value))
                {
                    _ArcProgressViewModel = value;
                    OnPropertyChanged(nameof(ArcProgressViewModel));
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection at the end of the constructor; nothing else in this class
        /// adds to it.
        /// </summary>
        public ObservableCollection<object> Notifications { get; set; }

        /// <summary>
        /// Fixes the strategy type for the base class and creates the progress arc before
        /// subscribing, so the handler always finds ArcProgressViewModel set.
        /// </summary>
        public PortfolioExtendInstanceViewModel() : base(StrategyType.MultiStrategyTrade_Compose)
        {
            this.ArcProgressViewModel = new ArcProgressViewModel(10, 18);
            // The handler runs for every property change on this object, including changes raised
            // by the base class such as ExecStatisDataView.
            this.PropertyChanged += (sender, arg) =>
            {
                if (arg.PropertyName == "FilledQty" || arg.PropertyName == "TargetQty")
                {
                    // BeginInvoke defers the work to the UI thread, and the values are read when
                    // it runs, not when the change was raised. Example: FilledQty 250 and
                    // TargetQty 1000 give 0.25. A TargetQty of 0 leaves the percent at 0 rather
                    // than dividing by zero.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        double val = 0;
                        if (this.TargetQty != 0)
                        {
                            val = (double)this.FilledQty / this.TargetQty;
                        }

                        this.ArcProgressViewModel.Percent = val;
                    });
                }
                else if (arg.PropertyName == "ExecStatisDataView")
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (this.ExecStatisDataView != null)
                        {
                            // The source collection is read under its SyncObject lock. Items whose
                            // Tradeside IsBuyTradeSide accepts count as buy and all the rest count
                            // as sell, so the two counts add up to the collection size. Example:
                            // five rows with three buys give 3 and 2.
                            lock (ExecStatisDataView.SyncObject)
                            {
                                var src = this.ExecStatisDataView.SourceCollection as IList<StrategyExecStatisDataViewModel>;
                                this.BuyComponentNum = src.Where((item) => WCATSWPF.Helper.WHelper.IsBuyTradeSide(item.Tradeside)).ToList().Count;
                                this.SellComponentNum = src.Where((item) => ! WCATSWPF.Helper.WHelper.IsBuyTradeSide(item.Tradeside)).ToList().Count;
                            }
                        }
                       
                    });
                }
            };

            Notifications = new ObservableCollection<object>();
        }

        private bool _IsShowingStat = false;
        /// <summary>
        /// A plain notifying flag that nothing else in this class reads or sets.
        /// </summary>
        public bool IsShowingStat
        {
            get
            {
                return _IsShowingStat;
            }
            set
            {
                if(_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged("IsShowingStat");
                }
            }
        }
    }
}
