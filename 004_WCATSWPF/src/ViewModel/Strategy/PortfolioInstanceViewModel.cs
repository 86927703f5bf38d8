/*
 * Holds the display state of one portfolio (compose-type) strategy instance for WPF binding. Its
 * properties raise change notifications, and a handler registered in the constructor turns some of
 * those changes into derived display values. FilledQty and TargetQty drive the arc progress,
 * Status drives WrapStatus, and Message drives MsgLevel. Each derived value is set on the
 * application dispatcher. ReplaceCommand opens a modal replace dialog for the portfolio, and
 * stopping is passed to CATSHYPortfolioAdapter.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Design;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy
{
    public class PortfolioInstanceViewModel : StrategyInstanceViewModel 
    {
        /// <summary>
        /// Passes StrategyType.Trade_Compose to the base class. The arc progress model is created
        /// here, before the handler can write its Percent.
        /// </summary>
        public PortfolioInstanceViewModel() : base(StrategyType.Trade_Compose)
        {           
            ArcProgressViewModel = new ArcProgressViewModel(10, 18);

            // The handler listens to this object's own notifications, including the inherited
            // Status and Message, so each derived value follows its source.
            this.PropertyChanged += (sender, arg) =>
            {
                if (arg.PropertyName == nameof(FilledQty) || arg.PropertyName == nameof(TargetQty))
                {
                    // BeginInvoke queues the work and returns at once. The lambda reads TargetQty
                    // and FilledQty when it runs, not when the notification fired, so several
                    // quick changes may all apply the latest values.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>  
                    {
                        double per = 0;
                        // Avoids dividing by zero: with no target the percent stays 0. The cast to
                        // double keeps the division from being integer division, so FilledQty 250
                        // and TargetQty 1000 give 0.25 rather than 0.
                        if (this.TargetQty!=0)
                        {
                            per = this.FilledQty / (double)this.TargetQty;
                           
                        }
                        this.ArcProgressViewModel.Percent = per;
                    });
                }
            
                if (arg.PropertyName == nameof(Status))
                {                    
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        WrapStatus = CheckWrapStatus();
                     });
                }      

                if (arg.PropertyName == nameof(Message))
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                    {   
                        // A new converter is created on each Message change and called with null
                        // target type, parameter and culture. The unboxing cast requires it to
                        // return a MessageLevel value.
                        WCATSWPF.Common.Converter.StrategyMessageToIndicatorConverter converter = new WCATSWPF.Common.Converter.StrategyMessageToIndicatorConverter();

                        MsgLevel =(MessageLevel)converter.Convert(this.Message, null, null, null);
                    });
                }
            };
        }      

     
        private string _PortfolioID;
        public string PortfolioID
        {
            get { return _PortfolioID; }
            set
            {
                if (_PortfolioID != value)
                {
                    _PortfolioID = value;
                    OnPropertyChanged(nameof(PortfolioID));
                }
            }
        }

        private int _PortfolioComponentNum;
        public int PortfolioComponentNum
        {
            get { return _PortfolioComponentNum; }
            set
            {
                if (_PortfolioComponentNum != value)
                {
                    _PortfolioComponentNum = value;
                    OnPropertyChanged(nameof(PortfolioComponentNum));
                }
            }
        }

        private int _CompleteComponentNum;
        public int CompleteComponentNum
        {
            get { return _CompleteComponentNum; }
            set
            {
                if (_CompleteComponentNum != value)
                {
                    _CompleteComponentNum = value;
                    OnPropertyChanged(nameof(CompleteComponentNum));
                }
            }
        }
    
        private int _TargetQty;
        /// <summary>
        /// Like the other setters here, it notifies only on a real change. Assigning the same
        /// TargetQty again does not trigger a progress recalculation.
        /// </summary>
        public int TargetQty
        {
            get { return _TargetQty; }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged(nameof(TargetQty));
                }
            }
        }

        private int _filledqty;
        public int FilledQty
        {
            get { return _filledqty; }
            set
            {
                if (_filledqty != value)
                {
                    _filledqty = value;
                    OnPropertyChanged(nameof(FilledQty));
                }
            }
        }

        private double _FilledAmount ;
        public double FilledAmount
        {
            get { return _FilledAmount; }
            set
            {
                // Uses exact double comparison, so any difference in the value raises a
                // notification.
                if (_FilledAmount != value)
                {
                    _FilledAmount = value;
                    OnPropertyChanged(nameof(FilledAmount));
                }
            }
        }

        private ArcProgressViewModel _ArcProgressViewModel;
        public ArcProgressViewModel ArcProgressViewModel
        {
            get
            {
                return _ArcProgressViewModel;
            }

            // The setter is private, and only the constructor assigns it, so bindings keep the
            // same progress object.
            private set
            {
                if (_ArcProgressViewModel != value)
                {
                    _ArcProgressViewModel = value;
                    OnPropertyChanged(nameof(ArcProgressViewModel));
                }
            }
        }


        private int _WrapStatus ;
        public int WrapStatus
        {
            get { return _WrapStatus; }
            set
            {
                if (_WrapStatus != value)
                {
                    _WrapStatus = value;
                    OnPropertyChanged(nameof(WrapStatus));
                }
            }
        }

        private MessageLevel _MsgLevel;
        public MessageLevel MsgLevel
        {
            get => this._MsgLevel;
            // Written only by the Message handler, which makes MsgLevel a read-only value derived
            // from Message.
            private set
            {
                if (this._MsgLevel != value)
                {
                    this._MsgLevel = value;
                    this.OnPropertyChanged(nameof(MsgLevel));
                }
            }
        }

      
         
        private ICommand _ReplaceCommand;
        public ICommand ReplaceCommand
        {
            get { 
                // Creates the command lazily on first read, then returns the same instance on
                // every later read.
                if (this._ReplaceCommand == null)
                {
                    this._ReplaceCommand = new RelayCommand((param) =>
                    { 
                        // The dialog view model gets this instance and a copy of PortfolioID taken
                        // when the command runs.
                        var vm = new PortfolioReplaceViewModel(this);
                        vm.PortfolioID = this.PortfolioID;
                        Window window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_CombinedWithdrawalAndCompensation"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = 450,
                            Height = 330,
                            Content = vm
                            
                            
                        };   
                        
                        // The dialog's RequestClose closes the window. ShowDialog blocks until
                        // then, keeping the dialog modal over the main window.
                        vm.RequestClose += (o, e) => window.Close();
                        window.ShowDialog();
                    });
                }
                return this._ReplaceCommand; }
        }
        /// <summary>
        /// Maps Status to an integer: Ready gives 0, Running gives 1, Stopped gives 2, and any
        /// other status also gives 0, the same as Ready.
        /// </summary>
        private int CheckWrapStatus()
        {
            
            if (this.Status == StrategyStatus.Ready)
            {
                // 就绪
                return 0;
            }
            else if (this.Status == StrategyStatus.Running)
            {
                return 1;
            }
            else if (this.Status == StrategyStatus.Stopped)
            {
                return 2;
            }

            return 0;
        }

        
        protected override void DoStop(Action<bool, string> callback)
        {
            // Hands this instance and the caller's callback unchanged to the adapter, which
            // reports the stop result as a bool and a string.
            CATSHYPortfolioAdapter.DoStop(this,callback);

        }

        /// <summary>
        /// Created eagerly with the argument false, so Parameter is not null before a caller
        /// replaces it. UpdateProperty handles the change notification.
        /// </summary>
        private PortfolioOrderParameterViewModelEx _Parameter =new PortfolioOrderParameterViewModelEx(false);
      

        public PortfolioOrderParameterViewModelEx Parameter
        {
            get => _Parameter;
            set => UpdateProperty(ref _Parameter, value);
        }
    }
}
