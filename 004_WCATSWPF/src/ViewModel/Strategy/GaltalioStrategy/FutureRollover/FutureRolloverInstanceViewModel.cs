/*
 * Represents one futures rollover strategy instance. The Add screen fills its near, far and other
 * parameters by copying values in, then runs the inherited OperationCommand. IsBeginAtOnce tells
 * that command whether to start immediately. Start, stop, pause and resume are all handed to
 * CATSGaltalioZQAdapter with this instance as the argument. While an instance is paused, its open
 * parameters can be edited in a modal dialog. A copy of all its parameters can be opened read-only
 * in another modal dialog.
 */
using CATSUpdateDll;
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.FutureRollover
{
    /// <summary>
    /// Implements IPausableStrategyViewModel through PauseResumeCommand and CanPauseResume.
    /// </summary>
    public class FutureRolloverInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        public FutureStockArbFutureParam NearFutureParam { get; private set; }
        public FutureStockArbFutureParam FarFutureParam { get; private set; }
        public FutureStockArbZQOtherParam OtherParam { get; private set; }

        private bool _CurrentPriceDiffValid;
        public bool CurrentPriceDiffValid
        {
            get { return _CurrentPriceDiffValid; }
            set
            {
                if (_CurrentPriceDiffValid != value)
                {
                    _CurrentPriceDiffValid = value;
                    OnPropertyChanged("CurrentPriceDiffValid");
                }
            }
        }

        private UIPrice _CurrentPriceDiff;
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

        private UIPrice _TriggerBasis;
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

        private int _ExecutedTLItems;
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
        /// Set by the Add screen's DoZQ from the command parameter before OperationCommand runs.
        /// </summary>
        private bool _IsBeginAtOnce;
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

        /// <summary>
        /// Read by PauseResumeCommand to choose between pausing and resuming, and it gates
        /// UpdateParamCommand. Nothing in this class writes it.
        /// </summary>
        private bool _IsPaused;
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

        private ICommand _pauseresumecommand;
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    // Acts only while Status is Executing. A press in any other status does
                    // nothing even if the command was enabled.
                    _pauseresumecommand = new RelayCommand(param =>
                    {
                        if (Status == StrategyStatus.Executing)
                        {
                            if (IsPaused)
                            {
                                DoResume();
                            }
                            else
                            {
                                DoPause();
                            }
                        }
                    }, param =>
                    {
                        // Disabled while an operation is in progress and whenever the instance is
                        // not executing.
                        return (IsOperating == false && CanPauseResume(param));
                    });
                }
                return _pauseresumecommand;
            }
        }

        private ICommand _UpdateParamCommand;
        public ICommand UpdateParamCommand
        {
            get
            {
                if (_UpdateParamCommand == null)
                {
                    // Opens a modal editor for TriggerBasis, TLTimes and SingleOrderCount, seeded
                    // from this instance's OtherParam. It can only run while IsPaused is true.
                    _UpdateParamCommand = new RelayCommand(param =>
                    {
                        FutureRolloverOtherParamChangeViewModel vm = new FutureRolloverOtherParamChangeViewModel(this);
                        Window updateParamView = new DefaultWindow
                        {
                            Title = System.ResourcesHelper.GetResource("Res_ModificationOfExtensionParameters"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                Owner = Application.Current.MainWindow,
                                Width = 280,
                                Height = 200,
                                Content = vm,
                        };
                        vm.RequestClose += (sender, e) => updateParamView.Close();
                        updateParamView.ShowDialog();
                    }, param =>
                    {
                        return IsPaused;
                    });
                }
                return _UpdateParamCommand;
            }
        }

        private ICommand _ViewInstanceParamCommand;
        public ICommand ViewInstanceParamCommand
        {
            get
            {
                if (_ViewInstanceParamCommand == null)
                {
                    _ViewInstanceParamCommand = new RelayCommand(param =>
                    {
                        // Copies go into the rollover subclasses, so the viewer cannot alter the
                        // live parameters and gets the subclass choice lists.
                        FutureStockArbFutureParam copyNearFutureParam = new FutureRolloverNearFutureParamViewModel();
                        FutureStockArbFutureParam copyFarFutureParam = new FutureRolloverFarFutureParamViewModel();
                        FutureStockArbZQOtherParam copyOtherParam = new FutureRolloverOtherParamViewModel();
                        FutureStockArbParamHelper.CopyFutureParam(NearFutureParam, copyNearFutureParam);
                        FutureStockArbParamHelper.CopyFutureParam(FarFutureParam, copyFarFutureParam);
                        FutureStockArbParamHelper.CopyZQOtherParam(OtherParam, copyOtherParam);

                        ContentViewModel vm = new ContentViewModel(new FutureRolloverViewInstanceParamViewModel(copyNearFutureParam, copyFarFutureParam, copyOtherParam));
                        Window viewParamView = new DefaultWindow
                        {
                            Title = System.ResourcesHelper.GetResource("Res_Check", WordsType.SuffixSpace) + System.ResourcesHelper.GetResource("Res_Parameters"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                Owner = Application.Current.MainWindow,
                                Width = System.LocalizationHelper.Singleton.IsZh? 640: 760,
                                Height = 720,
                                Content = vm,
                                //filed in the contents
                                ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate"] as DataTemplate,
                        };
                        vm.RequestClose += (sender, e) => viewParamView.Close();
                        viewParamView.ShowDialog();

                    });
                }
                return _ViewInstanceParamCommand;
            }
        }

        public FutureRolloverInstanceViewModel() : base(StrategyType.GaltalioArbitrage)
        {
            // The instance legs are plain FutureStockArbFutureParam objects, not the
            // trade-side-restricted subclasses. UseforType 3 matches the value the Add screen
            // sets.
            NearFutureParam = new FutureStockArbFutureParam { UseforType = 3 };
            FarFutureParam = new FutureStockArbFutureParam { UseforType = 3 };
            OtherParam = new FutureStockArbZQOtherParam();
        }

        /// <summary>
        /// Also serves as the CanExecute half of PauseResumeCommand, together with IsOperating.
        /// </summary>
        public bool CanPauseResume(object param)
        {
            return Status == StrategyStatus.Executing;
        }

        private void DoPause()
        {
            CATSGaltalioZQAdapter.PauseInstance(this);
        }

        private void DoResume()
        {
            CATSGaltalioZQAdapter.ResumeInstance(this);
        }

        /// <summary>
        /// Start and stop report their outcome through the callback, which receives a success flag
        /// and a message from the adapter.
        /// </summary>
        public override void DoStart(Action<bool, String> callback)
        {
            CATSGaltalioZQAdapter.StartInstance(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSGaltalioZQAdapter.StopInstance(this, callback);
        }
    }
}
