/*
 * Drives one grid strategy instance in the UI: start and stop, the shared add dialog opened in
 * view, change or live-update mode, and pause or resume. Start, stop, pause, resume and live
 * updates are all handed to CATSGYBBAdapter along with this view model. Each dialog gets a fresh
 * GYBBAddViewModel, filled from Param by CopyTo and from the account by SetAccount. It is shown
 * modally in a DefaultWindow owned by the main window and closed from the view model's
 * RequestClose event. Status decides which actions are allowed: changes only in Ready, live
 * updates and pause/resume only in Executing.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;


namespace WCATSWPF.ViewModel.Strategy.GYBB
{
    public class GYBBInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        private GYBBParam _Param;
        public GYBBParam Param
        {
            get { return _Param; }
            set { this.UpdateProperty(ref _Param, value); }
        }


        public GYBBInstanceViewModel(StrategyType type) : base(type)
        {
            init();
        }

        /// <summary>
        /// Every instance gets a default GYBBParam, so Param is non-null before any dialog or
        /// adapter call reads it.
        /// </summary>
        private void init()
        {
            Param = new GYBBParam();
        }

       

        public override void DoStart(Action<bool, string> callback)
        {
            CATSGYBBAdapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSGYBBAdapter.DoStop(this, callback);
        }

        protected override void DoViewInstanceParam(object param)
        {
            // View-only mode: IsJustViewing is set and nothing subscribes to ChangeParamEvent, so
            // edits made in this window never reach the instance's Param.
            GYBBAddViewModel addVM = new GYBBAddViewModel();
            addVM.IsJustViewing = true;
            addVM.IsForChangeParam = false;
            Param.CopyTo(addVM.Param);
            addVM.AccountComprehensiveInfo.SetAccount(Account, AccountType);
            addVM.SymbolFull = SymbolFull;
            // Width is 500 for English and 450 otherwise; the change and update dialogs repeat the
            // same window settings.
            var window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Check") + WCATSWPF.Common.Helpers.GetStrategyResource(this.StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = LocalizationHelper.Singleton.IsEn ? 500 : 450,
                Height = 530,
                Content = addVM,
            };
            addVM.RequestClose += (o, e) =>
            {
                window.Close();
            };
            // ShowDialog blocks until RequestClose closes the window, so the method returns only
            // after the dialog is finished.
            window.ShowDialog();
        }

        protected override void DoChangeInstanceParam(object param)
        {
            // Only a Ready instance can be changed; in any other status the call does nothing, so
            // IsForChangeBeforeRun is always true here.
            if (Status == StrategyStatus.Ready)
            {
                GYBBAddViewModel vm = new GYBBAddViewModel();
                vm.IsJustViewing = false;
                vm.IsForChangeParam = true;
                vm.IsForChangeBeforeRun = Status == StrategyStatus.Ready;
                Param.CopyTo(vm.Param);
                vm.AccountComprehensiveInfo.SetAccount(Account, AccountType);
                vm.SymbolFull = SymbolFull;
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Amend") + WCATSWPF.Common.Helpers.GetStrategyResource(this.StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsEn ? 500 : 450,
                    Height = 530,
                    Content = vm,
                };
                // On confirm, the edited parameters and the selected account are copied back into
                // this instance; a missing account or account type becomes an empty string rather
                // than null.
                vm.ChangeParamEvent += (sender, e) =>
                {
                    vm.Param.CopyTo(Param);
                    Account = vm.AccountComprehensiveInfo?.CurrentAccount?.Account ?? string.Empty;
                    AccountType = vm.AccountComprehensiveInfo?.CurrentAccount?.AcctType ?? string.Empty;
                };
                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                window.ShowDialog();
            }
        }

        protected override void DoUpdateInstance(object param)
        {

            // Live update of an executing instance; vm.Param.IsForChangeParam is also flagged on
            // the parameter object itself.
            if (Status == StrategyStatus.Executing)
            {
                GYBBAddViewModel vm = new GYBBAddViewModel();
                vm.IsJustViewing = false;
                vm.IsForChangeParam = true;
                Param.CopyTo(vm.Param);
                vm.Param.IsForChangeParam = true;
                vm.AccountComprehensiveInfo.SetAccount(Account, AccountType);
                vm.SymbolFull = SymbolFull;
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Amend") + WCATSWPF.Common.Helpers.GetStrategyResource(this.StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsEn ? 500 : 450,
                    Height = 530,
                    Content = vm,
                };
                vm.ChangeParamEvent += (sender, e) =>
                {
                    // Dates are compared to the day through yyyyMMdd strings; if either date or
                    // TargetQty changed, the whole update is dropped without sending anything or
                    // telling the user.
                    if (vm.Param.BeginDate.ToString("yyyyMMdd") != Param.BeginDate.ToString("yyyyMMdd") || vm.Param.EndDate.ToString("yyyyMMdd") != Param.EndDate.ToString("yyyyMMdd") || vm.Param.TargetQty != Param.TargetQty)
                        return;
                    // Only these five fields are checked, and a request goes out only when at
                    // least one differs: changing just Speed from 2 to 3 sends one, while
                    // confirming with no change sends none.
                    if (vm.Param.UpLimitPrice != Param.UpLimitPrice || vm.Param.GridHigh != Param.GridHigh || vm.Param.GridLow != Param.GridLow || vm.Param.GridNum != Param.GridNum || vm.Param.Speed != Param.Speed)
                    {
                        Dictionary<string, string> dic = CATSGYBBAdapter.ParamToDic(vm.Param, true);
                        // After ParamToDic builds the rest of the request, the type entry is set
                        // to updateParams before DoUpdate.
                        dic["type"] = "updateParams";
                        CATSGYBBAdapter.DoUpdate(this, dic, (ret, msg) =>
                        {
                            if (!ret)
                            {
                                // The failure message is posted to the application dispatcher with
                                // BeginInvoke, so the message box runs on the UI thread whichever
                                // thread invokes the callback.
                                Application.Current.Dispatcher.BeginInvoke(new Action(()=> { WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true); }));
                            }
                        });
                    }
                };
                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Returns false whatever the param or status.
        /// </summary>
        protected override bool CanUpdateInstance(object param)
        {
            return false;
        }

        #region 暂停/继续

        private bool _IsPaused;
        public bool IsPaused
        {
            get => _IsPaused;
            set
            {
                if (_IsPaused != value)
                {
                    _IsPaused = value;
                    OnPropertyChanged(nameof(IsPaused));
                }
            }
        }

        private ICommand _pauseresumecommand;
        public ICommand PauseResumeCommand
        {
            get
            {
                // The command is created once and cached. It acts only while Executing, calling
                // DoResume when IsPaused is true and DoPause otherwise; nothing in this class
                // assigns IsPaused, so the toggle follows its last assigned value.
                return _pauseresumecommand = _pauseresumecommand ??
                new RelayCommand(param =>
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
                    // Enabled only when no operation is in progress and the instance is Executing.
                    return !IsOperating && CanPauseResume(param);
                });
            }
        }

        public bool CanPauseResume(object param)
        {
            // 只允许在Tradeable状态下执行暂停、继续操作
            if (Status == StrategyStatus.Executing)
            {
                return true;
            }
            return false;
        }

        private void DoPause() => CATSGYBBAdapter.DoPause(this);
        private void DoResume() => CATSGYBBAdapter.DoResume(this);


        #endregion
    }
}
