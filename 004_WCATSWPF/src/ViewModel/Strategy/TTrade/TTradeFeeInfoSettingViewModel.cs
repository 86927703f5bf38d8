/*
 * Backs the fee rate dialog. On creation it queries the current TTrade fee settings and copies
 * them into FeeInfos for editing, and SaveCommand submits them. A successful save raises
 * SaveEvent, shows a confirmation and closes the dialog; a failed query or save only shows a
 * message.
 */
using WCATSWPF.Common;
using System;
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.TTrade
{
    /// <summary>
    /// 设置收费信息界面ViewModel
    /// </summary>
    public class TTradeFeeInfoSettingViewModel : CloseableViewModel
    {
        public FocusManagerLogicBox FocusLogicBox
        {
            get;
            set;
        }

        /// <summary>
        /// 策略参数
        /// </summary>
        public TTradeFeeInfoViewModel FeeInfos
        {
            get;
            private set;
        } = new TTradeFeeInfoViewModel();

        public TTradeFeeInfoSettingViewModel()
        {
            FocusLogicBox = new FocusManagerLogicBox();
            Load();
        }

        /// <summary>
        /// Runs as async void from the constructor, so the dialog can appear before the values
        /// arrive. Results are copied into the existing FeeInfos object, keeping the same bound
        /// instance. A null result shows the failure message on the UI thread.
        /// </summary>
        private async void Load()
        {
            var vm = await TTradeUtils.QueryFeeInfos();
            if (vm != null)
            {
                vm.CopyTo(this.FeeInfos);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ObtainETFFeeParametersFailed"), ResourcesHelper.GetResource("Res_Remind"), true);
                }));
            }
        }

        /// <summary>
        /// 保存事件
        /// </summary>
        public event System.EventHandler SaveEvent;

        private ICommand saveCommand;
        /// <summary>
        /// 保存
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    // SaveEvent is raised before the message box and the close, so listeners
                    // refresh their instances first. On failure the dialog stays open so the user
                    // can try again.
                    saveCommand = new RelayCommand(
                            async o =>
                            {
                                if (await TTradeUtils.SaveFeeInfos(FeeInfos))
                                {
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        SaveEvent?.Invoke(this, new EventArgs());
                                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParameterIsSetUpSuccessfully"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        CloseCommand.Execute(null);
                                    }));
                                }
                                else
                                {
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                     {
                                         MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParameterSetUpFailed"), ResourcesHelper.GetResource("Res_Remind"), true);
                                     }));
                                }
                            }
                        );
                }

                return saveCommand;
            }
        }
    }
}
