/*
 * Drives one GPDX strategy instance in the WPF client. It holds the instance's parameters,
 * statistics and live figures, and routes start, stop, pause, resume and parameter edits to
 * CATSGPDXAdapter. A PropertyChanged handler set up in the constructor reacts to a new SymbolFull
 * by moving the CommonMD market-data subscription, and each market-data refresh recalculates Pnl
 * and AvgPrice. Changes to AvgPrice, the spread thresholds or Status are pushed as benchmark
 * prices into the statistics view model, which IsShowingStat creates the first time it is shown.
 * Parameter dialogs are modal windows whose view models copy values from InputParam and, on
 * confirmation, either write them back (Ready) or send them to the adapter (Executing).
 */
using CATSUpdateDll;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Security.Claims;
using System.Security.Policy;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using DordeRo;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.View;
using System.Windows.Input;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Strategy.GPDX
{
    public class GPDXInstanceViewModel : StrategyInstanceViewModel, IStrategyInstanceWithExtra, IPausableStrategyViewModel
    {
        #region 展示型属性

        private UIPrice _Pnl;
        /// <summary>
        /// Each accepted new value reruns CheckPnl, so the near-stop alert is evaluated every time
        /// CalculatePnl publishes a figure.
        /// </summary>
        public UIPrice Pnl
        {
            get { return _Pnl; }
            set
            {
                if (_Pnl != value)
                {
                    _Pnl = value;
                    OnPropertyChanged("Pnl");
                    CheckPnl();
                }
            }
        }

        /// <summary>
        /// Starts as NaN and is not assigned anywhere in this class; while the instance is
        /// Executing, its changes are forwarded to the statistics view model as a benchmark price.
        /// </summary>
        private double _CurrentBuySpreadThreshold = double.NaN;
        public double CurrentBuySpreadThreshold
        {
            get { return _CurrentBuySpreadThreshold; }
            set
            {
                if (_CurrentBuySpreadThreshold != value)
                {
                    _CurrentBuySpreadThreshold = value;
                    OnPropertyChanged("CurrentBuySpreadThreshold");
                }
            }
        }

        private double _CurrentSellSpreadThreshold = double.NaN;
        public double CurrentSellSpreadThreshold
        {
            get { return _CurrentSellSpreadThreshold; }
            set
            {
                if (_CurrentSellSpreadThreshold != value)
                {
                    _CurrentSellSpreadThreshold = value;
                    OnPropertyChanged("CurrentSellSpreadThreshold");
                }
            }
        }

        private double _AvgPrice = double.NaN;
        /// <summary>
        /// Refreshed from CommonMD.Cjjj on every market-data update, and NaN when CommonMD or Cjjj
        /// is null.
        /// </summary>
        public double AvgPrice
        {
            get { return _AvgPrice; }
            set
            {
                if (_AvgPrice != value)
                {
                    _AvgPrice = value;
                    OnPropertyChanged("AvgPrice");
                }
            }
        }

        #endregion

        #region 策略参数属性

        private GPDXParam _InputParam;
        public GPDXParam InputParam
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

        private GPDXInstanceStatisDataViewModel _InstanceStatisData;

        public GPDXInstanceStatisDataViewModel InstanceStatisData
        {
            get { return _InstanceStatisData; }
            set
            {
                if (_InstanceStatisData != value)
                {
                    _InstanceStatisData = value;
                    OnPropertyChanged("InstanceStatisData");
                }
            }
        }

        #endregion

        private BasicMDViewModel _CommonMD;
        public BasicMDViewModel CommonMD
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
        private bool _IsShowingStat = false;
        public bool IsShowingStat
        {
            get { return _IsShowingStat; }
            set
            {
                if (_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged("IsShowingStat");
                    // The statistics view model is created only on the first show and kept
                    // afterwards, so hiding and showing again reuses it. Benchmark prices are
                    // seeded here because the constructor's forwarding runs only on later changes.
                    // Outside Executing, NaN values and an empty format leave the benchmark blank.
                    if (_IsShowingStat && InstanceExtraViewModel == null)
                    {
                        InstanceExtraViewModel = new GPDXInstanceExtraViewModel(SymbolFull, InstanceID, true, false, true);
                        InstanceExtraViewModel.AlgoOutputParam = null;
                        if (Status == StrategyStatus.Executing)
                        {
                            (InstanceExtraViewModel as GPDXInstanceExtraViewModel).SetBenchmarkPrice(AvgPrice, CurrentBuySpreadThreshold, CurrentSellSpreadThreshold, InputParam.GetPriceFormatString());
                        }
                        else
                        {
                            (InstanceExtraViewModel as GPDXInstanceExtraViewModel).SetBenchmarkPrice(double.NaN, double.NaN, double.NaN, string.Empty);
                        }
                    }
                }
            }
        }
        private AlgoInstanceExtraViewModel _InstanceExtraViewModel;
        /// <summary>
        /// The setter is private, so only IsShowingStat creates this; the constructor's handlers
        /// check it for null before forwarding InstanceID and benchmark prices.
        /// </summary>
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

        /// <summary>
        /// Shows the parameters in a read-only modal dialog. No ChangeParamEvent handler is
        /// attached, so nothing the dialog holds is written back.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            GPDXAddViewModel vm = new GPDXAddViewModel();
            vm.SetAccount(Account, AccountType);
            vm.SymbolFull = SymbolFull;

            InputParam.CopyTo(vm.ParamViewModel);
            // CopyTo carries the StopClosePnl amount but not the yes/no switch, so the switch is
            // derived here: any nonzero amount means the stop is on.
            vm.ParamViewModel.IsStopClosePnl = !(InputParam.StopClosePnl == 0);

            vm.IsJustViewing = true;
            vm.IsForChangeParam = false; //GPDX暂时无参数须变更后生效

            Window wnd = new DefaultWindow
            {
                Title = Res.Res_ViewParameters,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 400,
                Height = 650,
                Content = vm,
            };

            vm.RequestClose += delegate { wnd.Close(); };
            // ShowDialog blocks this method until the window closes, either through RequestClose
            // or by the user.
            wnd.ShowDialog();
        }

        bool _IsPaused = false;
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

        ICommand _pauseresumecommand = null;
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    // The command is created once on first access and then cached. CanExecute
                    // requires that no other operation is running and that the instance is
                    // Executing. Execute checks Status again because it can change between the two
                    // checks, then uses IsPaused to choose between resume and pause.
                    _pauseresumecommand = new RelayCommand(
                        delegate (object param)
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
                        param => !this.IsOperating && CanPauseResume(param)
                        );
                }

                return _pauseresumecommand;
            }
        }

        /// <summary>
        /// Uses one of two editing paths, chosen by status. When Ready, the stored parameters,
        /// account and symbol are edited locally before the run. When Executing, the new values go
        /// to the running instance through DoUpdateGPDX, and InputParam is not touched. Any other
        /// status does nothing, which matches CanChangeParam.
        /// </summary>
        protected override void DoChangeInstanceParam(object param)
        {
            if (Status == StrategyStatus.Ready)
            {
                GPDXAddViewModel vm = new GPDXAddViewModel();
                vm.SetAccount(Account, AccountType);
                vm.SymbolFull = SymbolFull;

                InputParam.CopyTo(vm.ParamViewModel);
                vm.ParamViewModel.IsStopClosePnl = !(InputParam.StopClosePnl == 0);

                vm.IsForChangeParam = true;
                vm.IsJustViewing = false;
                // Always true here, because this branch is reached only when Status is Ready.
                vm.IsForChangeBeforeRun = Status == StrategyStatus.Ready;

                Window wnd = new DefaultWindow
                {
                    Title = Res.Res_Amend + Helpers.GetStrategyResource(StrategyType.GPDX) + Res.Res_Parameters,
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 400,
                    Height = 650,
                    Content = vm,
                };

                vm.RequestClose += delegate { wnd.Close(); };
                // On confirmation the dialog's account, symbol and parameters become the
                // instance's own. If no current account is selected, both Account and AccountType
                // become empty strings. Assigning SymbolFull fires the constructor's handler,
                // which moves the market-data subscription to the new symbol.
                vm.ChangeParamEvent += delegate
                {
                    Account = vm.AccountComprehensiveInfo.CurrentAccount != null ? vm.AccountComprehensiveInfo.CurrentAccount.Account : string.Empty;
                    AccountType = vm.AccountComprehensiveInfo.CurrentAccount != null ? vm.AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty;
                    SymbolFull = vm.SymbolFull;
                    vm.ParamViewModel.CopyTo(InputParam);
                };
                wnd.ShowDialog();
            }
            else if (Status == StrategyStatus.Executing)
            {
                //Executing状态调整参数调用批量调整参数命令
                GPDXParamUpdateViewModel vm = new GPDXParamUpdateViewModel();
                vm.ParamViewModel.CopyFromParam(InputParam);
                vm.ParamViewModel.IsStopClosePnl = !(InputParam.StopClosePnl == 0);

                Window wnd = new DefaultWindow
                {
                    Title = Res.Res_Amend + Helpers.GetStrategyResource(StrategyType.GPDX) + Res.Res_Parameters,
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 360,
                    Height = 400,
                    Content = vm,
                };

                vm.RequestClose += delegate { wnd.Close(); };
                vm.ChangeParamEvent += delegate
                {
                    // A separate GPDXParamToUpdate object carries the edited values to the
                    // adapter; this handler leaves InputParam as it was.
                    GPDXParamToUpdate param = new GPDXParamToUpdate();
                    vm.ParamViewModel.CopyTo(param);
                    CATSGPDXAdapter.DoUpdateGPDX(this, param);
                };
                wnd.ShowDialog();
            }
        }

        protected override bool CanChangeParam(object param)
        {
            return Status == StrategyStatus.Ready || Status == StrategyStatus.Executing;
        }

        public GPDXInstanceViewModel()
            : base(StrategyType.GPDX)
        {
            // One delegate instance is created and kept, so the same object is passed to both
            // RegisterWeakRefreshEvent and UnRegisterWeakRefreshEvent.
            _MDViewModelUpdatedHandler = new EventHandler(MDViewModel_Updated);

            InstanceStatisData = new GPDXInstanceStatisDataViewModel();
            // The average prices start as NaN rather than zero, so no price is shown before real
            // figures arrive.
            InstanceStatisData.BuyAvgPrice = new UIPrice(double.NaN);
            InstanceStatisData.SellAvgPrice = new UIPrice(double.NaN);
            InputParam = new GPDXParam();
            // Every reaction is queued on the UI dispatcher with BeginInvoke. It therefore runs
            // later on the UI thread and reads property values as they are at that moment, not as
            // they were when the notification was raised.
            PropertyChanged += (sender, arg) =>
            {
                if (arg.PropertyName == "InstanceID")
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (InstanceExtraViewModel != null)
                        {
                            InstanceExtraViewModel.InstanceID = InstanceID;
                        }
                    }));
                }
                else if (arg.PropertyName == "SymbolFull")
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Resubscribes only when the symbol actually differs. The old quote's
                        // refresh handler is removed and its subscription released before the new
                        // one is taken, so the instance is never attached to two quote objects at
                        // once.
                        if (CommonMD == null || CommonMD.SymbolFull != SymbolFull)
                        {
                            if (CommonMD != null)
                            {
                                CommonMD.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                                CATSMDSnapshotAdapter.UnSubCommonMD(CommonMD);
                            }
                            CommonMD = CATSMDSnapshotAdapter.SubCommonMD(SymbolFull);
                            CommonMD.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                        }
                    }));
                }
                else if (arg.PropertyName == "AvgPrice" || arg.PropertyName == "CurrentBuySpreadThreshold"
                || arg.PropertyName == "CurrentSellSpreadThreshold" || arg.PropertyName == "Status")
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Status is included among the triggers so that stopping the instance
                        // clears the benchmark to NaN and starting it fills the benchmark with the
                        // current values.
                        if (InstanceExtraViewModel != null)
                        {
                            if (Status == StrategyStatus.Executing)
                            {
                                (InstanceExtraViewModel as GPDXInstanceExtraViewModel).SetBenchmarkPrice(AvgPrice, CurrentBuySpreadThreshold, CurrentSellSpreadThreshold, InputParam.GetPriceFormatString());
                            }
                            else
                            {
                                (InstanceExtraViewModel as GPDXInstanceExtraViewModel).SetBenchmarkPrice(double.NaN, double.NaN, double.NaN, string.Empty);
                            }
                        }
                    }));
                }
            };
        }

        private EventHandler _MDViewModelUpdatedHandler;
        /// <summary>
        /// Runs on each market-data refresh. Pnl is recomputed first, then AvgPrice is taken from
        /// Cjjj.
        /// </summary>
        private void MDViewModel_Updated(object sender, EventArgs e)
        {
            CalculatePnl();
            AvgPrice = CommonMD != null && CommonMD.Cjjj != null ? CommonMD.Cjjj.Value : double.NaN;
        }

        /// <summary>
        /// Marks both sides to CommonMD.Zjcj. The buy side is quantity × price minus the buy amount
        /// grossed up by BuyCostRate; the sell side is the sell amount net of SellCostRate minus
        /// quantity × price. A side with zero quantity adds nothing. Example: BuyQty 1000,
        /// BuyAmount 10000, BuyCostRate 0.001, SellQty 500, SellAmount 5300, SellCostRate 0.002 and
        /// Zjcj 10.5 give 10500 − 10010 = 490, plus 5289.4 − 5250 = 39.4, so Pnl is 529.40. Without
        /// a usable price, the previous Pnl stays.
        /// </summary>
        public void CalculatePnl()
        {
            if (InstanceStatisData != null && CommonMD != null && CommonMD.Zjcj != null && !CommonMD.Zjcj.IsNaN)
            {
                double pnl = 0;
                if (InstanceStatisData.BuyQty > 0)
                {
                    pnl += InstanceStatisData.BuyQty * CommonMD.Zjcj.Value - InstanceStatisData.BuyAmount * (1 + InputParam.BuyCostRate);
                }
                if (InstanceStatisData.SellQty > 0)
                {
                    pnl += InstanceStatisData.SellAmount * (1 - InputParam.SellCostRate) - InstanceStatisData.SellQty * CommonMD.Zjcj.Value;
                }
                Pnl = new UIPrice(pnl, 0, "n2");
            }
        }

        private void CheckPnl()
        {
            // Raises a local alert once the loss passes 90% of the StopClosePnl amount; the sign
            // of StopClosePnl is ignored. Example: with StopClosePnl 1000, a Pnl of −950 gives
            // (1000 − 950) / 1000 = 0.05 < 0.1, so the alert fires; −800 gives 0.2, and no alert
            // fires. A zero StopClosePnl skips the check before any division. The alert repeats on
            // every Pnl change while the condition holds.
            if (Pnl != null && !Pnl.IsNaN && InputParam != null && InputParam.StopClosePnl != 0
                && (Math.Abs(InputParam.StopClosePnl) + Pnl.Value) / Math.Abs(InputParam.StopClosePnl) < 0.1)
            {
                SymbolFullToSymbolNameConverter mdConverter = new SymbolFullToSymbolNameConverter();
                // Turns the full symbol into its display name for the alert text.
                string symbolname = mdConverter.Convert(SymbolFull, null, null, null) as string;
                ClientAlertManager.Singleton.AppendLocalAlert($"{Res.Res_Underlying}{symbolname}（{SymbolFull}）{Res.Res_TheCurrentProfitAndLossAreClose}StopClosePnl", "");
            }
        }

        public override void DoStart(Action<bool, string> callback)
        {
            // Start and stop go straight to the adapter, which receives the caller's callback
            // unchanged.
            CATSGPDXAdapter.DoStartGPDX(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSGPDXAdapter.DoStopGPDX(this, callback);
        }

        #region 暂停恢复，这两个方法不加状态判断，command中加入此判断
        public bool CanPauseResume(object param)
        {
            // Serves as the pause/resume command's CanExecute: only the Executing status allows
            // either action.
            if (Status == StrategyStatus.Executing)
            {
                return true;
            }
            return false;
        }

        private void DoPause()
        {
            // There is no status check here; PauseResumeCommand checks Status before calling this.
            CATSGPDXAdapter.DoPauseGPDX(this);
        }

        private void DoResume()
        {
            CATSGPDXAdapter.DoResumeGPDX(this);
        }
        #endregion
    }
}
