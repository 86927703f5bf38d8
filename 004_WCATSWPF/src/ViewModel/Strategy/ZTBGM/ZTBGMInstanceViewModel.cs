/*
 * Holds the live state of one instance of the Buy_RiseLimit strategy for binding: order and fill
 * figures, market-data view models, an arc progress view model and a ZTBGMParam. Start and stop go
 * to CATSZTBGMAdapter along with the caller's callback. Before starting, DoStart asks the user to
 * confirm if another executing instance already trades the same SymbolFull. Viewing and changing
 * parameters both open a modal DefaultWindow over a new ZTBGMAddViewModel that gets a copy of this
 * instance's symbol, account and Param. Only the change path copies edits back, through
 * ChangeParamEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    /// <summary>
    /// 一打停策略具体实例的视图模型类
    /// </summary>
    public class ZTBGMInstanceViewModel : StrategyInstanceViewModel, IStrategyInstanceMD
    {        
        /// <summary>
        /// Fixes the base strategy type to Buy_RiseLimit, the same type that DoStart queries for
        /// duplicates and that the dialog titles use.
        /// </summary>
        public ZTBGMInstanceViewModel()
            : base(StrategyType.Buy_RiseLimit)
        {
            // The arc progress view model is created once here, and its setter is private, so code
            // outside this class cannot replace it.
            this.ArcProgressViewModel = new ArcProgressViewModel(10, 18);
        }

        #region 属性

        /// <summary>
        /// Like every property here, the setter raises PropertyChanged only when the new value
        /// differs by !=, so assigning an equal value is silent.
        /// </summary>
        private UICjl _OrderQty = new UICjl(0, 100);
        /// <summary>
        /// 委托数量
        /// </summary>
        public UICjl OrderQty
        {
            get { return _OrderQty; }
            set
            {
                if (_OrderQty != value)
                {
                    _OrderQty = value;
                    OnPropertyChanged("OrderQty");
                }
            }
        }

        private long _FilledQty;
        /// <summary>
        /// 成交数量
        /// </summary>
        public long FilledQty
        {
            get { return _FilledQty; }
            set
            {
                if (_FilledQty != value)
                {
                    _FilledQty = value;
                    OnPropertyChanged("FilledQty");
                }
            }
        }


        private double _FilledAmount;
        /// <summary>
        /// 成交金额
        /// </summary>
        public double FilledAmount
        {
            get { return _FilledAmount; }
            set
            {
                if (_FilledAmount != value)
                {
                    _FilledAmount = value;
                    OnPropertyChanged("FilledAmount");
                }
            }
        }
        

        /// <summary>
        /// Starts as NaN, so before any fill the average price has no value rather than showing
        /// zero.
        /// </summary>
        private UIPrice _AvgFilledPrice = new UIPrice(Double.NaN);
        /// <summary>
        /// 成交均价
        /// </summary>
        public UIPrice AvgFilledPrice
        {
            get { return _AvgFilledPrice; }
            set
            {
                if (_AvgFilledPrice != value)
                {
                    _AvgFilledPrice = value;
                    OnPropertyChanged("AvgFilledPrice");
                }
            }
        }
        

        private long _PendingQty;
        /// <summary>
        /// 未完成数量
        /// </summary>
        public long PendingQty
        {
            get { return _PendingQty; }
            set
            {
                if (_PendingQty != value)
                {
                    _PendingQty = value;
                    OnPropertyChanged("PendingQty");
                }
            }
        }
        

        private long _CanceledQty;
        /// <summary>
        /// 预约未报数量
        /// </summary>
        public long CanceledQty
        {
            get { return _CanceledQty; }
            set
            {
                if (_CanceledQty != value)
                {
                    _CanceledQty = value;
                    OnPropertyChanged("CanceledQty");
                }
            }
        }        

        /// <summary>
        /// The private setter means only this class assigns it, which happens once in the
        /// constructor.
        /// </summary>
        private ArcProgressViewModel _ArcProgressViewModel;
        /// <summary>
        /// 圆弧百分比视图模型
        /// </summary>
        public ArcProgressViewModel ArcProgressViewModel
        {
            get { return _ArcProgressViewModel; }
            private set
            {
                if (_ArcProgressViewModel != value)
                {
                    _ArcProgressViewModel = value;
                    OnPropertyChanged("ArcProgressViewModel");
                }
            }
        }

        #region 信息属性

        /// <summary>
        /// This class never assigns CommonMD or BidAsk itself, so both stay null until a caller
        /// sets them.
        /// </summary>
        private CommonMDViewModel _CommonMD;
        /// <summary>
        /// 公共字段（代码、今开...)视图模型
        /// </summary>
        public CommonMDViewModel CommonMD
        {
            get { return _CommonMD; }
            set
            {
                if (_CommonMD != value)
                {
                    _CommonMD = value;
                    OnPropertyChanged("CommonMD");
                }
            }
        }

        private BidAskBookViewModel _BidAsk;
        /// <summary>
        /// 委买卖视图模型
        /// </summary>
        public BidAskBookViewModel BidAsk
        {
            get { return _BidAsk; }
            set
            {
                if (_BidAsk != value)
                {
                    _BidAsk = value;
                    OnPropertyChanged("BidAsk");
                }
            }
        }
        #endregion

        /// <summary>
        /// 参数设置
        /// </summary>
        public ZTBGMParam Param { get; set; } = new ZTBGMParam();

        #endregion

        #region 方法
        /// <summary>
        /// 进行初始化参数和监控项
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            //[策略列表中已经存在相同标的的策略是否要继续启动的交互窗口
            SyncNeedListCollecitonView svmCollectionView = StrategyViewModelFactory.GetInstance().CreateStrategyTypeInstancesView(StrategyType.Buy_RiseLimit);
            // Locking the view's SyncObject keeps the instance list from changing while it is
            // scanned; the confirmation box below is shown while the lock is still held.
            lock (svmCollectionView.SyncObject)
            {
                // Only instances whose Status is Executing count, so a stopped instance on the
                // same symbol does not trigger the question.
                if (svmCollectionView.Cast<StrategyInstanceViewModel>().Any(x => (x.SymbolFull == this.SymbolFull && x.Status == StrategyStatus.Executing)))
                {
                    // Any answer other than Yes, including closing the box, counts as declining.
                    if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSameTargetPolicyIsAlreadyRunningAreYouSureYouWantToStartNew"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        // Declining removes this instance from the factory and returns without
                        // calling the adapter or the callback.
                        StrategyViewModelFactory.GetInstance().RemoveStrategy(this);
                        return;
                    }
                }
            }
            // Reached when no executing duplicate exists or the user answered Yes; the adapter
            // reports the outcome through callback.
            CATSZTBGMAdapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            // Stopping asks for no confirmation and goes straight to the adapter.
            CATSZTBGMAdapter.DoStop(this, callback);
        }

        protected override void DoViewInstanceParam(object param)
        {
            ZTBGMAddViewModel vm = new ZTBGMAddViewModel();
            // The dialog is flagged IsJustViewing and no write-back handler is attached, so
            // nothing done in it reaches this instance.
            vm.IsJustViewing = true;
            vm.SymbolFull = this.SymbolFull;
            vm.AccountComprehensiveInfo.SetAccount(this.Account, this.AccountType);
            // CopyTo assigns value by value into the dialog's own ZTBGMParam, so the dialog works
            // on a separate object from this.Param.
            this.Param.CopyTo(vm.Param);

            Window window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Check") + Helpers.GetStrategyResource(StrategyType.Buy_RiseLimit) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 380,
                Height = 330,
                Content = vm
            };

            // The view model's RequestClose closes the window, which ends the ShowDialog call
            // below.
            vm.RequestClose += delegate (object o, EventArgs e)
            {
                window.Close();
            };

            // Blocks until the window closes; the window is owned by the main window and centred
            // over it.
            window.ShowDialog();
        }

        protected override void DoChangeInstanceParam(object param)
        {
            ZTBGMAddViewModel vm = new ZTBGMAddViewModel();
            // IsForChangeParam puts the same add dialog into edit mode instead of view mode.
            vm.IsForChangeParam = true;
            vm.SymbolFull = this.SymbolFull;
            vm.AccountComprehensiveInfo.SetAccount(this.Account, this.AccountType);
            this.Param.CopyTo(vm.Param);

            Window window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Amend") + Helpers.GetStrategyResource(StrategyType.Buy_RiseLimit) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 380,
                Height = 330,
                Content = vm
            };

            // Write-back happens only when the dialog raises ChangeParamEvent; closing without it
            // leaves symbol, account and Param untouched.
            vm.ChangeParamEvent += delegate (object sender, EventArgs e)
            {
                this.SymbolFull = vm.SymbolFull;
                // With no current account selected, Account and AccountType both become empty
                // strings.
                this.Account = vm.AccountComprehensiveInfo.CurrentAccount != null ? vm.AccountComprehensiveInfo.CurrentAccount.Account : string.Empty;
                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount != null ? vm.AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty;
                // Copying into the existing Param keeps the object that bindings already hold and
                // raises PropertyChanged for each value that changed.
                vm.Param.CopyTo(this.Param);
            };

            vm.RequestClose += delegate (object o, EventArgs e)
            {
                window.Close();
            };

            window.ShowDialog();
        }
        #endregion
    }
}
