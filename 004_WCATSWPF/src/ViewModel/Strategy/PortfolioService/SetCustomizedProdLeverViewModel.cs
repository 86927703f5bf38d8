/*
 * Edits the lever warning floor and cap of one client holding. The holding's ratios are shown
 * multiplied by 100 and are divided by 100 again when sent to SetCustomizedProdLever.
 * ModifyCommand checks that the floor is below the cap before submitting. On success
 * SetProdLeverSucceed is raised and the dialog closes itself through CloseCommand.
 */
using MessageBoxUtils;
using System;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class SetCustomizedProdLeverViewModel : CloseableViewModel
    {
        /// <summary>
        /// 标的信息
        /// </summary>
        public ClientHoldingViewModel SelectClientHoldingItem { get; set; } = new ClientHoldingViewModel();
        public SetCustomizedProdLeverViewModel(ClientHoldingViewModel item)
        {
            SelectClientHoldingItem = item;
            if (SelectClientHoldingItem != null)
            {
                // The stored ratios are scaled for display; for example, a floor of 0.8 is shown
                // as 80. When item is null both values stay at 0.
                LeverFloor = SelectClientHoldingItem.LeverFloor.Value * 100;
                LeverCap = SelectClientHoldingItem.LeverCap.Value * 100;
            }

        }
        /// <summary>
        /// Raised with a null sender and null arguments after a successful change, before the
        /// dialog closes.
        /// </summary>
        public EventHandler SetProdLeverSucceed;
        /// <summary>
        /// 当前指标预警值下限
        /// </summary>
        private double _LeverFloor;
        /// <summary>
        /// 当前指标预警值下限
        /// </summary>
        public double LeverFloor
        {
            get { return _LeverFloor; }
            set
            {
                UpdateProperty(ref _LeverFloor, value, "LeverFloor");
            }
        }

        /// <summary>
        /// 当前指标预警值上限
        /// </summary>
        private double _LeverCap;

        /// <summary>
        /// 当前指标预警值上限
        /// </summary>
        public double LeverCap
        {
            get { return _LeverCap; }
            set
            {
                UpdateProperty(ref _LeverCap, value, "LeverCap");
            }
        }
        private bool _IsExecuting = false;
        public bool IsExecuting
        {
            get { return _IsExecuting; }
            set
            {
                UpdateProperty(ref _IsExecuting, value, "IsExecuting");
            }
        }
        private ICommand _ModifyCommand;
        public ICommand ModifyCommand
        {
            get
            {
                if (_ModifyCommand == null)
                {
                    _ModifyCommand = new RelayCommand(
                        param => {
                            // The floor must be strictly lower than the cap. Equal values, such as
                            // 100 and 100, are rejected with a message and nothing is sent.
                            if (LeverFloor >= LeverCap)
                            {
                                WPFMessageBox.Show("预警值下限不能大于等于预警值上限", ResourcesHelper.GetResource("Res_Remind"));
                                return;
                            }
                            SetCustomizedProdLever();
                        },
                     param =>
                      {
                          // A NaN in either field keeps the command disabled, as does a request
                          // already in flight.
                          return !IsExecuting && !double.IsNaN(LeverFloor) && !double.IsNaN(LeverCap);
                      });
                }
                return _ModifyCommand;
            }
        }
        /// <summary>
        /// 自定义标的预警值修改
        /// </summary>
        public async void SetCustomizedProdLever()
        {
            IsExecuting = true;
            // The displayed percentages are scaled back; for example, 80 and 120 are sent as 0.8
            // and 1.2.
            var result = await CATSAdapter.CATSDLIAwaitAdapter.SetCustomizedProdLever(
                SelectClientHoldingItem.AcctType,
                SelectClientHoldingItem.Acct,
                SelectClientHoldingItem.ProdCode,
                SelectClientHoldingItem.ProdName,
                LeverFloor / 100,
               LeverCap / 100);
            IsExecuting = false;
            // Only code 0 counts as success. Any other code keeps the dialog open and shows the
            // code and error message.
            if (result.nRetCode == 0)
            {
                WPFMessageBox.Show("杠杆比例预警值上限/下限修改成功", ResourcesHelper.GetResource("Res_Remind"));
                SetProdLeverSucceed?.Invoke(null, null);
                CloseCommand.Execute(null);
            }
            else
            {
                string Msg = $"杠杆比例预警值上限/下限修改失败:[{result?.nRetCode}]{result?.sErrorMsg}";
                WPFMessageBox.Show(Msg, ResourcesHelper.GetResource("Res_Remind"));
            }

            // Re-queries commands on the UI dispatcher so ModifyCommand reflects IsExecuting being
            // cleared.
            await App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }));
        }

    }
}
