/*
 * Represents one futures market-making strategy instance: the account, the symbol, a
 * FutureMarketMakeParam copy of the inputs, and position counters for display. Viewing and
 * amending both open a modal dialog over a fresh FutureMarketMakeAddViewModel filled from this
 * instance. Amending is possible only while the status is Ready, and the dialog's ChangeParamEvent
 * writes the edited values back. Start and stop are passed to CATSFutureMarketMakeAdapter with the
 * caller's callback, and the statistics view model is created the first time statistics are shown.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.FutureMarketMake
{
    public class FutureMarketMakeInstanceViewModel : StrategyInstanceViewModel, IStrategyInstanceWithExtra
    {
        #region 属性
        /// <summary>
        /// Edits from the amend dialog are copied into the existing object, so this property's own
        /// change notice does not fire for them; only the inner properties notify.
        /// </summary>
        private FutureMarketMakeParam _InputParam;
        public FutureMarketMakeParam InputParam
        {
            get { return _InputParam; }
            set
            {
                if (_InputParam != value)
                {
                    _InputParam = value;
                    OnPropertyChanged("InputParam");
                }
            }
        }


        private int _NetPosition;
        /// <summary>
        /// Each position setter raises a change notice only on a real change, so repeated updates
        /// with the same count cause no refresh.
        /// </summary>
        public int NetPosition
        {
            get { return _NetPosition; }
            set
            {
                if (_NetPosition != value)
                {
                    _NetPosition = value;
                    OnPropertyChanged("NetPosition");
                }
            }
        }

        private int _LongPosition;
        public int LongPosition
        {
            get { return _LongPosition; }
            set
            {
                if (_LongPosition != value)
                {
                    _LongPosition = value;
                    OnPropertyChanged("LongPosition");
                }
            }
        }

        private int _ShortPosition;
        public int ShortPosition
        {
            get { return _ShortPosition; }
            set
            {
                if (_ShortPosition != value)
                {
                    _ShortPosition = value;
                    OnPropertyChanged("ShortPosition");
                }
            }
        }

        /// <summary>
        /// Order matters: SymbolFull is set first and loads the contract's tick size and format,
        /// then CopyTo overwrites them with the stored parameters, so the dialog shows what the
        /// instance actually uses.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            FutureMarketMakeAddViewModel vm = new FutureMarketMakeAddViewModel();
            vm.SetAccount(this.Account, this.AccountType);
            vm.SymbolFull = this.SymbolFull;

            this.InputParam.CopyTo(vm.ParamViewModel);

            // Both flags are set so the dialog is in viewing mode rather than amend mode.
            vm.IsJustViewing = true;
            vm.IsForChangeParam = false;
            DefaultWindow dlgViewTwapInstance = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_ViewParameters"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 480,
                Height = 460,
                Content = vm
            };
            // The dialog closes when the view model requests it; ShowDialog blocks until then.
            vm.RequestClose += new EventHandler((o, e) => { dlgViewTwapInstance.Close(); });
            dlgViewTwapInstance.ShowDialog();
        }

        /// <summary>
        /// Enables the amend command in both Ready and Executing, so in Executing
        /// DoChangeInstanceParam only shows the not-supported message.
        /// </summary>
        protected override bool CanChangeParam(object param)
        {
            //待启动状态才能修改
            return (this.Status == StrategyStatus.Ready || this.Status == StrategyStatus.Executing);
        }

        //展示准备状态下才能修改（暂定
        protected override void DoChangeInstanceParam(object param)
        {
            if (this.Status == StrategyStatus.Ready)
            {
                FutureMarketMakeAddViewModel vm = new FutureMarketMakeAddViewModel();
                vm.SetAccount(this.Account, this.AccountType);
                vm.SymbolFull = this.SymbolFull;

                this.InputParam.CopyTo(vm.ParamViewModel);

                vm.IsForChangeParam = true;
                vm.IsJustViewing = false;
                // Always true in this branch, since the status was just checked as Ready.
                vm.IsForChangeBeforeRun = (this.Status == StrategyStatus.Ready);
                DefaultWindow dlgChangeFutureMarketMakeInstanceViewModel = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Amend") + WCATSWPF.Common.Helpers.GetStrategyResource(StrategyType.FutureMarketMake) + ResourcesHelper.GetResource("Res_Parameters"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = System.Windows.Application.Current.MainWindow,
                    Width = 480,
                    Height = 460,
                    Content = vm
                };
                vm.RequestClose += new EventHandler((sender, e) => { dlgChangeFutureMarketMakeInstanceViewModel.Close(); });
                // Runs only after the dialog's validation has passed. Account and type fall back
                // to empty strings when no account is selected, and the parameters are copied into
                // the existing InputParam object.
                vm.ChangeParamEvent += (sender, e) =>
                {
                    this.Account = vm.AccountComprehensiveInfo.CurrentAccount != null ? vm.AccountComprehensiveInfo.CurrentAccount.Account : string.Empty;
                    this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount != null ? vm.AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty;
                    this.SymbolFull = vm.SymbolFull;
                    vm.ParamViewModel.CopyTo(this.InputParam);
                };
                dlgChangeFutureMarketMakeInstanceViewModel.ShowDialog();
            }
            else if (this.Status == StrategyStatus.Executing)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DonTSupportParameterModificationFunction"), ResourcesHelper.GetResource("Res_Remind"));
            }
        }

        #endregion

        #region 额外数据，如图表展示

        /// <summary>
        /// Created lazily by IsShowingStat and then kept; the setter is private.
        /// </summary>
        private AlgoInstanceExtraViewModel _InstanceExtraViewModel;
        public AlgoInstanceExtraViewModel InstanceExtraViewModel
        {
            get { return _InstanceExtraViewModel; }
            private set
            {
                if (_InstanceExtraViewModel != value)
                {
                    _InstanceExtraViewModel = value;
                    OnPropertyChanged("InstanceExtraViewModel");
                }
            }
        }
        private bool _IsShowingStat;
        public bool IsShowingStat
        {
            get { return _IsShowingStat; }
            set
            {
                if (_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged("IsShowingStat");

                    // Built from the current SymbolFull and InstanceID the first time statistics
                    // are shown. Hiding and reshowing reuses it, so a later symbol change does not
                    // rebuild it.
                    if (_IsShowingStat && (InstanceExtraViewModel == null))
                    {
                        InstanceExtraViewModel = new AlgoInstanceExtraViewModel(SymbolFull, InstanceID);
                    }
                }
            }
        }
        #endregion

        #region 构造

        public FutureMarketMakeInstanceViewModel()
            : base(StrategyType.FutureMarketMake)
        {
            InputParam = new FutureMarketMakeParam();
        }


        #endregion

        #region 执行控制

        /// <summary>
        /// Start and stop both delegate to the adapter, passing this instance and the caller's
        /// callback.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSFutureMarketMakeAdapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSFutureMarketMakeAdapter.DoStop(this, callback);
        }


        #endregion

    }
}
