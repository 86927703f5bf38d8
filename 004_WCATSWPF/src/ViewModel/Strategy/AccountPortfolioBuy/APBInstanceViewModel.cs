/*
 * Represents one account-portfolio-buy strategy instance: its account, trade side, parameter set
 * and parameter file path, plus the statistics shown for it. Viewing and changing parameters both
 * open a modal APBAddViewModel dialog filled from a copy of Param, so nothing reaches the instance
 * unless the change dialog raises ChangeParamEvent. Starting and stopping are passed to
 * CATSAPBAdapter together with this instance and the completion callback.
 */
using System;

using DordeRo;

using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy
{
    public class APBInstanceViewModel : StrategyInstanceViewModel
    {
        /// <summary>
        /// Created empty in the constructor; the change dialog copies into this object rather than
        /// replacing it, so bindings to it stay valid.
        /// </summary>
        private APBParam _Param;
        public APBParam Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        private string _ParamFileName = string.Empty;
        public string ParamFileName
        {
            get { return _ParamFileName; }
            set
            {
                if (_ParamFileName != value)
                {
                    _ParamFileName = value;
                    OnPropertyChanged(nameof(ParamFileName));
                }
            }
        }

        private APBInstanceStatisDataViewModel _InstanceStatisData;
        public APBInstanceStatisDataViewModel InstanceStatisData
        {
            get { return _InstanceStatisData; }
            set
            {
                if (_InstanceStatisData != value)
                {
                    _InstanceStatisData = value;
                    OnPropertyChanged(nameof(InstanceStatisData));
                }
            }
        }

        public APBInstanceViewModel() : base(StrategyType.AccountPortfolioBuy)
        {
            Param = new APBParam();
            InstanceStatisData = new APBInstanceStatisDataViewModel();
        }

        // 查看参数
        protected override void DoViewInstanceParam(object param)
        {
            // The dialog gets a copy of Param, so anything edited while viewing is discarded when
            // the window closes.
            APBAddViewModel addViewModel = new APBAddViewModel();
            addViewModel.SetAccount(Account, AccountType);
            addViewModel.TradeSide = TradeSide;
            addViewModel.FileName = ParamFileName;

            APBParam param2 = new APBParam();
            Param.CopyTo(param2);
            addViewModel.Param = param2;

            addViewModel.IsJustViewing = true;
            addViewModel.IsForChangeParam = false;

            // Modal window owned by and centred on the main window; the view model's RequestClose
            // event closes it.
            var theWindow = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_ViewParameters"),
                ShowInTaskbar = false,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 800,
                Height = 650,
                Content = addViewModel
            };

            addViewModel.RequestClose +=
                (o, e) =>
                {
                    theWindow.Close();
                };

            theWindow.ShowDialog();
        }

        // 修改参数
        protected override void DoChangeInstanceParam(object param)
        {
            //非已就绪的不允许更改参数
            if (!(Status == StrategyStatus.Ready))
            {
                return;
            }

            // Same setup as the view dialog but in change mode; working on a copy lets the user
            // cancel without touching this instance.
            APBAddViewModel addViewModel = new APBAddViewModel();
            addViewModel.SetAccount(Account, AccountType);
            addViewModel.TradeSide = TradeSide;
            addViewModel.FileName = ParamFileName;

            APBParam param2 = new APBParam();
            Param.CopyTo(param2);
            addViewModel.Param = param2;
            addViewModel.IsJustViewing = false;
            addViewModel.IsForChangeParam = true;
            addViewModel.IsForChangeBeforeRun = Status == StrategyStatus.Ready;

            var theWindow = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_ViewParameters"),
                ShowInTaskbar = false,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 800,
                Height = 650,
                Content = addViewModel
            };

            addViewModel.RequestClose +=
                (o, e) =>
                {
                    theWindow.Close();
                };
            // Runs when the user confirms the change. The account fields fall back to empty
            // strings when no account is selected, and the edited Param is copied into the
            // existing Param object.
            addViewModel.ChangeParamEvent += (sender, arg) =>
            {
                Account = addViewModel.AccountComprehensiveInfo.CurrentAccount != null ? addViewModel.AccountComprehensiveInfo.CurrentAccount.Account : string.Empty;
                AccountType = addViewModel.AccountComprehensiveInfo.CurrentAccount != null ? addViewModel.AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty;
                TradeSide = addViewModel.TradeSide;
                addViewModel.Param.CopyTo(Param);
            };

            theWindow.ShowDialog();
        }

        public override void DoStart(Action<bool, string> callback)
        {
            // The callback is passed on here, as in DoStop.
            CATSAPBAdapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            // Stopping is passed to the adapter with the caller's callback, in the same way as
            // DoStart.
            CATSAPBAdapter.DoStop(this, callback);
        }
    }
}
