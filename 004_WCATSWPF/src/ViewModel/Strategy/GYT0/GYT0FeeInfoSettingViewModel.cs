/*
 * Edits the fee rates of one strategy type in a closeable dialog. The constructor starts an
 * asynchronous load that queries the rates for that type and copies them into FeeInfos, or shows a
 * failure message when nothing comes back. SaveCommand sends FeeInfos back with the same type. On
 * success it raises SaveEvent, shows a confirmation and closes the dialog; otherwise it shows a
 * failure message.
 */
using MessageBoxUtils;
using System;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    public class GYT0FeeInfoSettingViewModel : CloseableViewModel
    {
        /// <summary>
        /// FocusManager
        /// </summary>
        public FocusManagerLogicBox FocusLogicBox { get; set; }

        public StrategyType Type { get; private set; }
        public GYT0FeeInfoViewModel FeeInfos { get; private set; } = new GYT0FeeInfoViewModel();

        public GYT0FeeInfoSettingViewModel(StrategyType type)
        {
            Type = type;
            this.FocusLogicBox = new FocusManagerLogicBox();
            // Load is not awaited, so FeeInfos keeps its default values until the query finishes,
            // after the constructor has returned.
            Load();
        }
        private async void Load()
        {
            var infos = await GYT0Utils.QueryFeeInfos(Type);
            // Values are copied into the existing FeeInfos rather than replacing it, because the
            // property raises no change notification and bindings keep pointing at the same
            // object.
            if (infos != null) infos.CopyTo(FeeInfos);
            else System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ObtainETFFeeParametersFailed"), ResourcesHelper.GetResource("Res_Remind"), true);
            });
        }

        public event EventHandler SaveEvent;
        ICommand saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand(async o =>
                    {
                        var isSucc = await GYT0Utils.SaveFeeInfos(FeeInfos, Type);
                        if (isSucc)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                // Listeners get SaveEvent before the confirmation box appears and
                                // before the dialog closes.
                                this.SaveEvent?.Invoke(this, new EventArgs());
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParameterIsSetUpSuccessfully"), ResourcesHelper.GetResource("Res_Remind"), true);
                                CloseCommand.Execute(null);
                            });
                        }
                        else
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParameterSetUpFailed"), ResourcesHelper.GetResource("Res_Remind"), true);
                            });
                        }
                    });
                }
                return saveCommand;
            }
        }
    }
}
