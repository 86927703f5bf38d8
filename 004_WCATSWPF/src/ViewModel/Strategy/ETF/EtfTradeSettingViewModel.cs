/*
 * Edits ETF fee settings held in FeeInfos. The constructor starts an asynchronous load from
 * ETFUtils.QueryFeeInfos and shows a failure message if nothing comes back. SaveCommand passes
 * FeeInfos to ETFUtils.SaveFeeInfos. On success it reports and closes; on failure it reports and
 * stays open. CancelCommand closes without saving.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class EtfTradeSettingViewModel : CloseableViewModel
    {
        /// <summary>
        /// This instance is never replaced after construction. Loaded values are passed into it
        /// with CopyTo, because the property raises no change notification and a swapped instance
        /// would not reach existing bindings.
        /// </summary>
        public ETFFeeInfos FeeInfos { get; private set; } = new ETFFeeInfos();
        public EtfTradeSettingViewModel()
        {
            FocusLogicBox = new FocusManagerLogicBox();

            // async void: the constructor returns before loading ends, so FeeInfos holds its
            // defaults until then.
            Load();
        }

        private async void Load()
        {
            var feeInfos = await ETFUtils.QueryFeeInfos();
            if (feeInfos != null)
            {
                feeInfos.CopyTo(FeeInfos);
            }
            else
            {
                // Invoke shows the message on the UI thread whichever thread resumes after the
                // await.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ObtainETFFeeParametersFailed"),
                        ResourcesHelper.GetResource("Res_Remind"));

                });
            }
        }

        private System.Windows.Input.ICommand saveCommand;
        /// <summary>
        /// 保存
        /// </summary>
        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand(async o =>
                    {
                        if (await ETFUtils.SaveFeeInfos(FeeInfos))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParameterSavedSuccessfully"),
                                    ResourcesHelper.GetResource("Res_Remind"));

                                // Closing happens only on a successful save, after the message
                                // call returns, within the same UI-thread call.
                                OnRequestClose();
                            });
                        }
                        else
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParameterSaveFailed"),
                                    ResourcesHelper.GetResource("Res_Remind"));

                            });
                        }
                    });
                }
                return saveCommand;
            }
        }

        private System.Windows.Input.ICommand cancelCommand;
        /// <summary>
        /// 取消
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    // Closes without saving; edits remain only in this FeeInfos instance.
                    cancelCommand = new RelayCommand(o => OnRequestClose());
                }
                return cancelCommand;
            }
        }

        public FocusManagerLogicBox FocusLogicBox { get; set; }
    }
}
