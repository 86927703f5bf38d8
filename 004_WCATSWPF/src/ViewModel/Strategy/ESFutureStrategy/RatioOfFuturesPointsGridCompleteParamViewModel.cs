/*
 * Holds the basic, grid and trade parameter objects of a ratio-of-futures-points grid strategy,
 * together with step navigation and add commands, and implements IStrategyAddViewModel. The
 * constructor creates three fresh parameter objects and shows the basic page through CurrentParam.
 * It loads no times and reselects no remembered accounts. The step commands pick the target page
 * from the command parameter, and AddCommand closes the dialog when AddStrategy reports success.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class RatioOfFuturesPointsGridCompleteParamViewModel : CloseableViewModel, IStrategyAddViewModel
    {
        /// <summary>
        /// The three page objects are created in the constructor; each setter raises
        /// PropertyChanged only for a different reference.
        /// </summary>
        private RatioOfFuturesPointsParamViewModel _BasicParam;
        public RatioOfFuturesPointsParamViewModel BasicParam
        {
            get { return _BasicParam; }
            set
            {
                if (_BasicParam != value)
                {
                    _BasicParam = value;
                    OnPropertyChanged("BasicParam");
                }
            }
        }

        private RatioOfFuturesPointsGridParam _GridParam;
        public RatioOfFuturesPointsGridParam GridParam
        {
            get { return _GridParam; }
            set
            {
                if (_GridParam != value)
                {
                    _GridParam = value;
                    OnPropertyChanged("GridParam");
                }
            }
        }

        private RatioOfFuturesPointsGridTradeParam _TradeParam;
        public RatioOfFuturesPointsGridTradeParam TradeParam
        {
            get { return _TradeParam; }
            set
            {
                if (_TradeParam != value)
                {
                    _TradeParam = value;
                    OnPropertyChanged("TradeParam");
                }
            }
        }

        /// <summary>
        /// Unlike the grid add wizard, this setter only stores and announces the page; it leaves
        /// IsFirstStep and IsLastStep untouched, so those change only through their own setters.
        /// </summary>
        private object _CurrentParam;
        public object CurrentParam
        {
            get
            {
                return _CurrentParam;
            }
            set
            {
                if (_CurrentParam != value)
                {
                    _CurrentParam = value;
                    OnPropertyChanged("CurrentParam");
                }
            }
        }

        /// <summary>
        /// Changing either step flag also asks WPF to re-query command enablement, because the Next
        /// and Prev commands read these flags.
        /// </summary>
        private bool _IsFirstStep = true;
        public bool IsFirstStep
        {
            get { return _IsFirstStep; }
            set
            {
                if (_IsFirstStep != value)
                {
                    _IsFirstStep = value;
                    OnPropertyChanged("IsFirstStep");
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private bool _IsLastStep = true;
        public bool IsLastStep
        {
            get
            {
                return _IsLastStep;
            }
            set
            {
                if (_IsLastStep != value)
                {
                    _IsLastStep = value;
                    OnPropertyChanged("IsLastStep");
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Only stored and announced; assigning the current value raises nothing.
        /// </summary>
        private bool _IsJustViewing;
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        private System.Windows.Input.ICommand _NextStepCommand;
        public System.Windows.Input.ICommand NextStepCommand
        {
            get
            {
                if (_NextStepCommand == null)
                {
                    // The target is chosen from the command parameter's type, not from
                    // CurrentParam, so the view must pass the page object. A basic page leads to
                    // GridParam, a grid page to TradeParam, and any other value does nothing.
                    _NextStepCommand = new RelayCommand(param =>
                    {
                        if (param is RatioOfFuturesPointsParamViewModel)
                        {
                            this.CurrentParam = GridParam;
                        }
                        else if (param is RatioOfFuturesPointsGridParam)
                        {
                            this.CurrentParam = TradeParam;
                        }
                    }, param =>
                    {
                        return !this.IsLastStep;
                    });
                }
                return _NextStepCommand;
            }
        }

        private System.Windows.Input.ICommand _PrevStepCommand;
        public System.Windows.Input.ICommand PrevStepCommand
        {
            get
            {
                if (_PrevStepCommand == null)
                {
                    // Also decided from the parameter: a grid page leads back to BasicParam, and a
                    // parameter matching neither type leaves CurrentParam unchanged.
                    _PrevStepCommand = new RelayCommand(param =>
                    {
                        if (param is RatioOfFuturesPointsTradeParamViewModel)
                        {
                            this.CurrentParam = GridParam;
                        }
                        else if (param is RatioOfFuturesPointsGridParam)
                        {
                            this.CurrentParam = BasicParam;
                        }
                    }, param =>
                    {
                        return !IsFirstStep;
                    });
                }
                return _PrevStepCommand;
            }
        }

        private System.Windows.Input.ICommand _addcommand;
        public System.Windows.Input.ICommand AddCommand
        {
            get
            {
                if (_addcommand == null)
                {
                    // Exactly the string "true" requests a start; the dialog closes only when
                    // AddStrategy returns true.
                    _addcommand = new RelayCommand(o =>
                    {
                        if (AddStrategy((string)o == "true"))
                        {
                            CloseCommand.Execute("");
                        }
                    }, o =>
                    {
                        return IsInputCompleted();
                    });
                }
                return _addcommand;
            }

        }

        /// <summary>
        /// Only the three objects are created and the basic page is shown.
        /// </summary>
        public RatioOfFuturesPointsGridCompleteParamViewModel()
        {
            this.BasicParam = new RatioOfFuturesPointsParamViewModel();
            this.GridParam = new RatioOfFuturesPointsGridParam();
            this.TradeParam = new RatioOfFuturesPointsGridTradeParam();
            this.CurrentParam = BasicParam;
        }

        private bool IsInputCompleted()
        {
            return false;
        }

        public StrategyInstanceViewModel CreateInstance()
        {
            return null;
        }

        public event Action<StrategyInstanceViewModel> AddInstanceEvent = null;

        protected bool AddStrategy(bool start)
        {
            return true;
        }
    }
}
