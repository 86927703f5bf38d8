/*
 * Represents one submitted basket-versus-index-future arbitrage instance. It owns plain parameter
 * objects for the future leg, the basket leg and the other settings, along with observable
 * progress values such as fill amounts and the trigger basis. Start, stop, pause and resume each
 * pass this instance directly to CATSBasketFuturesArbAdapter. The add view model fills the
 * parameters and sets IsBeginAtOnce before running OperationCommand. Two commands open modal
 * dialogs: one edits the opening parameters while the instance is paused, and the other shows all
 * of its parameters.
 */
using System;
using System.Windows.Input;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSWPF.Common;
using System.Windows;
using WCATSWPF.CATSAdapter;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb
{
    public class BasketFuturesIndexArbInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        /// <summary>
        /// Backing fields for the bound properties below; each setter raises PropertyChanged only
        /// when the value actually changes.
        /// </summary>
        bool _CurrentPriceDiffValid = false;
        UIPrice _CurrentPriceDiff = null;
        UIPrice _TriggerBasis = null;
        int _ExecutedTLItems;
        double _FutureFillAmount = 0.0;
        double _StockFillAmount = 0.0;
        double _NetFillAmount = 0.0;
        bool _IsBeginAtOnce = false;
        bool _IsPaused = false;

        /// <summary>
        /// Private setters mean only this class assigns these objects, which it does in the
        /// constructor; the add view model fills them through the helper copy methods.
        /// </summary>
        public FutureStockArbFutureParam EmptyFutureParam { get; private set; }
		public FutureStockArbBasketParam LongFutureParam { get; private set; }
        public FutureStockArbZQOtherParam OtherParam { get; private set; }

        public bool CurrentPriceDiffValid
        {
            get { return _CurrentPriceDiffValid; }
            set { if (_CurrentPriceDiffValid != value) { _CurrentPriceDiffValid = value; OnPropertyChanged("CurrentPriceDiffValid"); } }
        }

        public UIPrice CurrentPriceDiff
        {
            get { return _CurrentPriceDiff; }
            set { if (_CurrentPriceDiff != value) { _CurrentPriceDiff = value; OnPropertyChanged("CurrentPriceDiff"); } }
        }

        public UIPrice TriggerBasis
        {
            get { return _TriggerBasis; }
            set { if (_TriggerBasis != value) { _TriggerBasis = value; OnPropertyChanged("TriggerBasis"); } }
        }

        public int ExecutedTLItems
        {
            get { return _ExecutedTLItems; }
            set { if (_ExecutedTLItems != value) { _ExecutedTLItems = value; OnPropertyChanged("ExecutedTLItems"); } }
        }

        public double FutureFillAmount
        {
            get { return _FutureFillAmount; }
            set { if (_FutureFillAmount != value) { _FutureFillAmount = value; OnPropertyChanged("FutureFillAmount"); } }
        }

        public double StockFillAmount
        {
            get { return _StockFillAmount; }
            set { if (_StockFillAmount != value) { _StockFillAmount = value; OnPropertyChanged("StockFillAmount"); } }
        }

        public double NetFillAmount
        {
            get { return _NetFillAmount; }
            set { if (_NetFillAmount != value) { _NetFillAmount = value; OnPropertyChanged("NetFillAmount"); } }
        }

        /// <summary>
        /// Set by the add view model from its start argument before OperationCommand runs.
        /// </summary>
        public bool IsBeginAtOnce
        {
            get { return _IsBeginAtOnce; }
            set { if (_IsBeginAtOnce != value) { _IsBeginAtOnce = value; OnPropertyChanged("IsBeginAtOnce"); } }
        }

        /// <summary>
        /// This class only reads it: UpdateParamCommand is enabled by it, and PauseResumeCommand
        /// uses it to choose resume over pause.
        /// </summary>
        public bool IsPaused
        {
            get { return _IsPaused; }
            set { if (_IsPaused != value) { _IsPaused = value; OnPropertyChanged("IsPaused"); } }
        }


        private ICommand _pauseresumecommand = null;
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                    _pauseresumecommand = new RelayCommand(
                        delegate(object param)
                        {
                            // Execution checks Status again, so a click after the instance leaves
                            // Executing does nothing; the command only calls the adapter and does
                            // not change IsPaused itself.
                            if (Status == StrategyStatus.Executing)
                            {
                                if (IsPaused)
                                    DoResume();
                                else
                                    DoPause();
                            }
                        },
                        delegate(object param)
                        {
                            // Disabled while an operation is in progress or whenever Status is not
                            // Executing.
                            return !IsOperating && CanPauseResume(param);
                        }
                    );
                return _pauseresumecommand;
            }
        }

        private ICommand _UpdateParamCommand = null;

        public ICommand UpdateParamCommand
        {
            get
            {
                if (_UpdateParamCommand == null)
                    _UpdateParamCommand = new RelayCommand(delegate(object param)
                    {
                          // Opens a 280×200 modal dialog owned by the main window; the dialog's
                          // view model closes the window through RequestClose, and ShowDialog
                          // blocks until then.
                          BasketFuturesIndexArbOtherParamChangeViewModel viewModel = new BasketFuturesIndexArbOtherParamChangeViewModel(this);
                        Window window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_ModifyBasketIndexArbitrageParameters"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = 280,
                            Height = 200,
                            Content = viewModel
                        };
                        viewModel.RequestClose += new EventHandler(delegate(object sender, EventArgs e)
                        {
                            window.Close();
                        });
                        window.ShowDialog();
                    }, 
                    delegate(object param)
                    {
                        // Editing the opening parameters is offered only while the instance is
                        // paused.
                        return IsPaused;
                    });

                return _UpdateParamCommand;
            } 
        }

        private ICommand _ViewInstanceParamCommand = null;

        public ICommand ViewInstanceParamCommand
        {
            get
            {
                if (_ViewInstanceParamCommand == null)
                {
                    _ViewInstanceParamCommand = new RelayCommand(delegate(object param) 
                    {
                        // New editor view models are filled from this instance's params with the
                        // same helper copy methods the add view model uses, and the dialog binds
                        // to those rather than to the instance's own objects.
                        BasketFuturesIndexArbFutureParamViewModel emptyFutruesParam = new BasketFuturesIndexArbFutureParamViewModel();
                        BasketFuturesIndexArbSpotParamViewModel longFuturesParam = new BasketFuturesIndexArbSpotParamViewModel();
                        BasketFuturesIndexArbOtherParamViewModel otherParam = new BasketFuturesIndexArbOtherParamViewModel();

                        //指数合约
                        FutureStockArbParamHelper.CopyFutureParam(this.EmptyFutureParam, emptyFutruesParam);

                        FutureStockArbParamHelper.CopyBasketParam(this.LongFutureParam, longFuturesParam);

                        FutureStockArbParamHelper.CopyZQOtherParam(this.OtherParam, otherParam);

                        ContentViewModel contentVM = new ContentViewModel(new BasketFutruresIndexArbViewInstanceParamViewModel(emptyFutruesParam, longFuturesParam, otherParam));
                        // The width is 640 when IsZh is true and 760 otherwise.
                        Window window = new DefaultWindow
                        {
                            //"查看参数"
                            Title = ResourcesHelper.GetResource("Res_Check") + ResourcesHelper.GetResource("Res_Parameters"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsZh?640:760,
                            Height = 740,
                            Content = contentVM,
                            ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate"] as DataTemplate
                        };

                        contentVM.RequestClose += new EventHandler(delegate(object sender, EventArgs e)
                        {
                            window.Close();
                        });

                        window.ShowDialog();
                    });
                }

                return _ViewInstanceParamCommand;
            }
        }

        public BasketFuturesIndexArbInstanceViewModel()
            : base(StrategyType.GaltalioArbitrage)
        {
            // UseforType 3 matches the value the add view model sets on its editor params.
            this.EmptyFutureParam = new FutureStockArbFutureParam() { UseforType = 3 };
			this.LongFutureParam = new FutureStockArbBasketParam() { UseforType = 3 };
            this.OtherParam = new FutureStockArbZQOtherParam();
        }

        /// <summary>
        /// PauseResumeCommand applies this same test again at execution time.
        /// </summary>
        public bool CanPauseResume(object param)
        {
            if (Status == StrategyStatus.Executing)
                return true;
            return false;
        }

        void DoPause()
        {
            CATSBasketFuturesArbAdapter.PauseInstance(this);
        }

        void DoResume()
        {
            CATSBasketFuturesArbAdapter.ResumeInstance(this);
        }

        /// <summary>
        /// Start and stop pass the caller's callback to the adapter unchanged, so the adapter
        /// reports success or failure through it.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSBasketFuturesArbAdapter.StartInstance(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSBasketFuturesArbAdapter.StopInstance(this, callback);
        }
    }
}
