/*
 * Represents one calendar spread strategy instance, holding plain parameter objects for the short
 * leg, the long leg and the other settings. It also carries bound status values such as the
 * current price difference and trigger basis. Start, stop, pause and resume each hand this object
 * to CATSCalendarSpreadArbitrageAdapter, with the start and stop callbacks passed through
 * unchanged. Pause and resume are offered only while Status is Executing, and the parameter-change
 * dialog only while IsPaused is true. The view-parameters command copies the instance's values
 * into new UI parameter view models for a modal dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage
{
    public class CalendarSpreadArbitrageInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        /// <summary>
        /// Backing fields for the bound properties below; each setter raises PropertyChanged only
        /// when the new value differs from the stored one.
        /// </summary>
        bool _CurrentPriceDiffValid;
        UIPrice _CurrentPriceDiff;
        UIPrice _TriggerBasis;
        int _ExecutedTLItems;
        bool _IsBeginAtOnce;
        bool _IsPaused;

        #region "Init方法"

        private ICommand _pauseresumecommand;
        private ICommand _UpdateParamCommand;
        private ICommand _ViewInstanceParamCommand;

        /// <summary>
        /// Plain parameter objects filled through FutureStockArbParamHelper; the setters are
        /// private, so the objects are created once in the constructor and only their contents
        /// change afterwards.
        /// </summary>
        public FutureStockArb.FutureStockArbFutureParam EmptyFutureParam { get; private set; }
        public FutureStockArb.FutureStockArbFutureParam LongFutureParam { get; private set; }
        public FutureStockArb.FutureStockArbZQOtherParam OtherParam { get; private set; }
        public bool CurrentPriceDiffValid { 
            get{ return _CurrentPriceDiffValid; } 
            set{
                if (_CurrentPriceDiffValid != value)
                {
                    _CurrentPriceDiffValid = value;
                    OnPropertyChanged("CurrentPriceDiffValid");
                }
            }
        }
        public UIPrice CurrentPriceDiff
        {
            get { return _CurrentPriceDiff; }
            set
            {
                if (_CurrentPriceDiff != value)
                {
                    _CurrentPriceDiff = value;
                    OnPropertyChanged("CurrentPriceDiff");
                }
            }
        }

        public UIPrice TriggerBasis
        {
            get { return _TriggerBasis; }
            set
            {
                if (_TriggerBasis != value)
                {
                    _TriggerBasis = value;
                    OnPropertyChanged("TriggerBasis");
                }
            }
        }

        public int ExecutedTLItems
        {
            get { return _ExecutedTLItems; }
            set
            {
                if (_ExecutedTLItems != value)
                {
                    _ExecutedTLItems = value;
                    OnPropertyChanged("ExecutedTLItems");
                }
            }
        }
        /// <summary>
        /// Set by CalendarSpreadArbitrageAddViewModel before it runs OperationCommand; this class
        /// itself never reads it.
        /// </summary>
        public bool IsBeginAtOnce
        {
            get { return _IsBeginAtOnce; }
            set
            {
                if (_IsBeginAtOnce != value)
                {
                    _IsBeginAtOnce = value;
                    OnPropertyChanged("IsBeginAtOnce");
                }
            }
        }
        //new add for pause sutff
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
        /// Chooses resume or pause by IsPaused. CanExecute needs both that no operation is running
        /// and that Status is Executing, and the execute body checks Status again. This command
        /// reads IsPaused but never sets it.
        /// </summary>
        public ICommand PauseResumeCommand
        {
            get
            {
                if (this._pauseresumecommand == null)
                {
                    this._pauseresumecommand = new RelayCommand(
                        param => //does work
                        {
                            if (Status == StrategyStatus.Executing)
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
                            if (IsOperating == false && CanPauseResume(param) == true)
                                return true;
                            else
                                return false;
                        }
                    );
                }
                return this._pauseresumecommand;
            }
        }

        /// <summary>
        /// Opens a modal dialog built on this instance for changing its parameters; CanExecute
        /// returns IsPaused, so the command is enabled only while the instance is paused.
        /// </summary>
        public ICommand UpdateParamCommand
        {
            get
            {
                if (this._UpdateParamCommand == null)
                {
                    this._UpdateParamCommand = new RelayCommand(
                        param => //does work
                        {
                            CalendarSpreadArbitrageOtherParamChangeViewModel vm = new CalendarSpreadArbitrageOtherParamChangeViewModel(this);
                            Window win = new DefaultWindow
                            {
                                Title = Res.Res_ModifyIntertemporalArbitrageParameters,
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = 280,
                                Height = 200,
                                Content = vm
                            };
                            vm.RequestClose += (sender, e) => { win.Close(); };
                            win.ShowDialog();
                        },
                        param =>
                        {
                            return IsPaused;
                        }
                    );
                }
                return this._UpdateParamCommand;
            }
        }

        /// <summary>
        /// Builds fresh UI view models of the same types the add window uses and fills them with
        /// FutureStockArbParamHelper plus the leg volumes, order counts, close-today flags and
        /// first-leg-failure option. These are shown in a modal window that is 640 wide when
        /// LocalizationHelper reports IsZh and 760 otherwise.
        /// </summary>
        public ICommand ViewInstanceParamCommand
        {
            get
            {
                if (this._ViewInstanceParamCommand == null)
                {
                    this._ViewInstanceParamCommand = new RelayCommand(
                        param => //does work
                        {
                            
                            CalendarSpreadArbEmptyParamViewModel emptyParam = new CalendarSpreadArbEmptyParamViewModel();
                            CalendarSpreadArbLongParamViewModel longParam = new CalendarSpreadArbLongParamViewModel();
                            CalendarSpreadArbitrageOtherParamViewModel otherParam = new CalendarSpreadArbitrageOtherParamViewModel();
                            Strategy.FutureStockArb.FutureStockArbParamHelper.CopyFutureParam(EmptyFutureParam, emptyParam);
                            Strategy.FutureStockArb.FutureStockArbParamHelper.CopyFutureParam(LongFutureParam, longParam);
                            Strategy.FutureStockArb.FutureStockArbParamHelper.CopyZQOtherParam(OtherParam, otherParam);
                            emptyParam.ShortContractVol = EmptyFutureParam.ShortContractVol;
                            emptyParam.ShortContractOrderNum = EmptyFutureParam.ShortContractOrderNum;
                            emptyParam.CloseToday = EmptyFutureParam.CloseToday;
                            longParam.LongContractVol = LongFutureParam.LongContractVol;
                            longParam.LongContractOrderNum = LongFutureParam.LongContractOrderNum;
                            longParam.CloseToday = LongFutureParam.CloseToday;
                            otherParam.ContinueIfFirstLegOrderFailed = OtherParam.ContinueIfFirstLegOrderFailed;
                            CalendarSpreadViewInstanceParamViewModel vm = new CalendarSpreadViewInstanceParamViewModel(emptyParam, longParam, otherParam);
                            ContentViewModel vmContent = new ContentViewModel(vm);
                            Window win = new DefaultWindow
                            {
                                Title = Res.Res_Check + Res.Res_Parameters,
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = LocalizationHelper.Singleton.IsZh ? 640 : 760,
                                Height = 740,
                                Content = vmContent,
                                ContentTemplate = (Application.Current.Resources["_ContentViewModelDataTemplate"] as DataTemplate)
                            };
                            // The content wrapper, not the inner view model, raises the close
                            // request that shuts the window.
                            vmContent.RequestClose += (sender, e) => { win.Close(); };
                            win.ShowDialog();
                        }
                    );
                }
                return this._ViewInstanceParamCommand;
            }
        }

        /// <summary>
        /// Passes StrategyType.GaltalioArbitrage to the base and gives both legs the same
        /// UseforType value the add window assigns; OtherParam gets no UseforType here.
        /// </summary>
        public CalendarSpreadArbitrageInstanceViewModel()
            : base(WCATSWPF.ViewModel.StrategyType.GaltalioArbitrage)
        {
            EmptyFutureParam = new Strategy.FutureStockArb.FutureStockArbFutureParam();
            EmptyFutureParam.UseforType = 3;
            LongFutureParam = new Strategy.FutureStockArb.FutureStockArbFutureParam();
            LongFutureParam.UseforType = 3;
            OtherParam = new Strategy.FutureStockArb.FutureStockArbZQOtherParam();
        }

        /// <summary>
        /// The parameter is ignored; only Status decides.
        /// </summary>
        public bool CanPauseResume(object param)
        {
            if (Status == StrategyStatus.Executing)
                return true;
            return false;
        }

        //new for pause
        private void DoPause()
        {
            // Pause and resume call the adapter with no callback, unlike start and stop.
            CATSCalendarSpreadArbitrageAdapter.PauseInstance(this);

        }

        private void DoResume()
        {
            CATSCalendarSpreadArbitrageAdapter.ResumeInstance(this);
        }


        #endregion

        /// <summary>
        /// Start and stop forward the caller's Action&lt;bool,string&gt; callback to the adapter
        /// unchanged; DoStart is public while DoStop stays protected.
        /// </summary>
        public override void DoStart(Action<bool,string> callback)
        {
            CATSCalendarSpreadArbitrageAdapter.StartInstance(this,callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSCalendarSpreadArbitrageAdapter.StopInstance(this,callback);
        }
    }
}
