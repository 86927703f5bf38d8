/*
 * Represents one running instance of the ETF-versus-index-futures arbitrage strategy. It holds its
 * own copies of the futures-leg, ETF-leg and other parameters, plus change-notifying status fields
 * such as the current price difference, trigger basis, executed count, fill amounts and the paused
 * flag. Start, stop, pause and resume are passed to CATSETFIndexFuturesArbitirageAdapter along
 * with this instance. Pause and resume are offered only while the status is Executing, and editing
 * parameters only while IsPaused is true. Viewing the parameters copies them into new panel view
 * models and shows those rather than the instance's own objects.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage
{
    /// <summary>
    /// GaltalioETF指数域期货套利策略ViewModel类
    /// </summary>
    public class ETFIndexFuturesArbitrageInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {

        private bool _CurrentPriceDiffValid = false;
        /// <summary>
        /// 当前价差是否有效
        /// </summary>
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
        /// Starts as NaN, so the display shows no value until a real price difference is assigned.
        /// </summary>
        private UIPrice _CurrentPriceDiff = new UIPrice(double.NaN);
        /// <summary>
        /// 当前价差
        /// </summary>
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
        /// Starts as NaN until a trigger basis is assigned.
        /// </summary>
        private UIPrice _TriggerBasis = new UIPrice(double.NaN);
        /// <summary>
        /// 触发价差
        /// </summary>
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

        private int _ExecutedTLItems = 0;
        /// <summary>
        /// 执行的TL项个数
        /// </summary>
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


        /// <summary>
        /// The three fill amounts are only stored and change-notified here; this class does not
        /// compute them.
        /// </summary>
        private double _FutureFillAmount = 0;
        public double FutureFillAmount
        {
            get
            {
                return _FutureFillAmount;
            }
            set
            {
                if (_FutureFillAmount != value)
                {
                    _FutureFillAmount = value;
                    OnPropertyChanged("FutureFillAmount");
                }
            }
        }

        private double _StockFillAmount = 0;
        public double StockFillAmount
        {
            get
            {
                return _StockFillAmount;
            }
            set
            {
                if (_StockFillAmount != value)
                {
                    _StockFillAmount = value;
                    OnPropertyChanged("StockFillAmount");
                }
            }
        }

        private double _NetFillAmount = 0;
        public double NetFillAmount
        {
            get
            {
                return _NetFillAmount;
            }
            set
            {
                if (_NetFillAmount != value)
                {
                    _NetFillAmount = value;
                    OnPropertyChanged("NetFillAmount");
                }
            }
        }

        /// <summary>
        /// The add dialog sets this flag before executing OperationCommand, to choose between
        /// starting at once and only creating the instance.
        /// </summary>
        private bool _IsBeginAtOnce = false;
        /// <summary>
        /// 是否立刻开始套利
        /// </summary>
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
        /// This class reads IsPaused but never sets it; DoPause and DoResume only call the adapter.
        /// </summary>
        private bool _IsPaused = false;
        /// <summary>
        /// 是否已经暂停
        /// </summary>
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
        /// GaltalioETF空头期货参数
        /// </summary>
        public FutureStockArbFutureParam EmptyFutureParam { get; private set; }

        /// <summary>
        /// GaltalioETF指数期货套利长头ETF的参数
        /// </summary>
        public FutureStockArbETFParam LongFutureParam { get; private set; }

        /// <summary>
        /// GaltalioETF指数期货套利其他参数
        /// </summary>
        public FutureStockArbZQOtherParam OtherParam { get; private set; }

        #region 暂停/恢复

        private ICommand _pauseresumecommand = null;

        /// <summary>
        /// 更新暂停/恢复的命令
        /// </summary>
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    // Re-checks for Executing when run, then toggles based on IsPaused. The
                    // command is enabled only when no operation is in progress and the status is
                    // Executing.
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
                    },
                        param =>
                        {
                            return IsOperating == false && CanPauseResume(param);
                        }
                        );
                }
                return _pauseresumecommand;
            }
        }

        /// <summary>
        /// 是否可暂停续跑的方法【仅在已启动状态下可用】
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool CanPauseResume(object param)
        {
            // The parameter is ignored; only the status decides.
            if (Status == StrategyStatus.Executing)
            {
                return true;
            }
            return false;
        }

        private void DoPause()
        {
            CATSETFIndexFuturesArbitirageAdapter.PauseInstance(this);
        }

        private void DoResume()
        {
            CATSETFIndexFuturesArbitirageAdapter.ResumeInstance(this);
        }

        #endregion

        private ICommand _UpdateParamCommand;
        /// <summary>
        /// 修改策略参数
        /// </summary>
        public ICommand UpdateParamCommand
        {
            get
            {
                if (_UpdateParamCommand == null)
                {
                    _UpdateParamCommand = new RelayCommand(
                        param =>
                        {
                            // Opens a 280×200 modal dialog owned by the main window, which closes
                            // when its content raises RequestClose. The command is enabled only
                            // while IsPaused is true.
                            ETFIndexFuturesArbitrageOtherParamChangeViewModel content = new ETFIndexFuturesArbitrageOtherParamChangeViewModel(this);
                            Window window = new DefaultWindow()
                            {
                                Title = ResourcesHelper.GetResource("Res_ModifyIntertemporalArbitrageParameters"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = 280,
                                Height = 200,
                                Content = content
                            };
                            content.RequestClose += (sender, e) =>
                            {
                                window.Close();
                            };
                            window.ShowDialog();
                        },
                        param =>
                        {
                            return this.IsPaused;
                        }
                        );
                }
                return _UpdateParamCommand;
            }
        }

        private ICommand _ViewInstanceParamCommand;
        /// <summary>
        /// 查看策略实例参数命令
        /// </summary>
        public ICommand ViewInstanceParamCommand
        {
            get
            {
                if (_ViewInstanceParamCommand == null)
                {
                    _ViewInstanceParamCommand = new RelayCommand(
                        param =>
                        {
                            // Fresh panel view models receive copies of the parameters, so the
                            // dialog works on those objects rather than on the properties this
                            // instance holds.
                            ETFIndexFuturesFutureParamViewModel tmpEmptyFutureParam = new ETFIndexFuturesFutureParamViewModel();
                            ETFIndexFuturesArbSpotParamViewModel tmpLongFutureParam = new ETFIndexFuturesArbSpotParamViewModel();
                            ETFIndexFuturesArbOtherParamViewModel tmpOtherParam = new ETFIndexFuturesArbOtherParamViewModel();
                            FutureStockArbParamHelper.CopyFutureParam(EmptyFutureParam, tmpEmptyFutureParam);
                            FutureStockArbParamHelper.CopyETFParam(LongFutureParam, tmpLongFutureParam);
                            FutureStockArbParamHelper.CopyZQOtherParam(OtherParam, tmpOtherParam);
                            ContentViewModel content = new ContentViewModel(new ETFIndexFuturesArbViewInstanceParamViewModel(tmpEmptyFutureParam, tmpLongFutureParam, tmpOtherParam));
                            // Opens a modal dialog that is 640 wide under Chinese localisation and
                            // 760 otherwise, rendered through the _ContentViewModelDataTemplate
                            // resource.
                            Window window = new DefaultWindow()
                            {
                                Title = ResourcesHelper.GetResource("Res_Check")+ ResourcesHelper.GetResource("Res_Parameters"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = LocalizationHelper.Singleton.IsZh?640:760,
                                Height = 740,
                                Content = content,
                                ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate"] as DataTemplate
                            };
                            content.RequestClose += (sender, e) =>
                            {
                                window.Close();
                            };
                            window.ShowDialog();
                        }
                        );
                }
                return _ViewInstanceParamCommand;
            }
        }

        /// <summary>
        /// Starts with empty parameter objects; the add dialog fills them through the
        /// FutureStockArbParamHelper copy methods.
        /// </summary>
        public ETFIndexFuturesArbitrageInstanceViewModel() : base(StrategyType.GaltalioArbitrage)
        {
            EmptyFutureParam = new FutureStockArbFutureParam();
            LongFutureParam = new FutureStockArbETFParam();
            OtherParam = new FutureStockArbZQOtherParam();
        }

        /// <summary>
        /// 启动实例
        /// </summary>
        /// <param name="callback"></param>
        public override void DoStart(Action<bool, string> callback)
        {
            // Passes the callback straight to the adapter, which reports success and a message
            // back through it.
            CATSETFIndexFuturesArbitirageAdapter.StartInstance(this, callback);
        }

        /// <summary>
        /// 停止实例
        /// </summary>
        /// <param name="callback"></param>
        protected override void DoStop(Action<bool, string> callback)
        {
            // Passes the callback straight to the adapter, which reports the stop result back
            // through it.
            CATSETFIndexFuturesArbitirageAdapter.StopInstance(this, callback);
        }

    }
}
