/*
 * Backs a login prompt that has one persisted checkbox and one command. IsPromptChecked is stored
 * in the configuration under GUI_CYMERELLogin_PromptCheck as "1" or "0", and NavigateToURLCommand
 * opens a fixed web address through the shell.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Other
{
    public class CYMERELLoginPromptViewModel : CloseableViewModel
    {
        private bool _IsPromptChecked;
        public bool IsPromptChecked
        {
            get
            {
                return _IsPromptChecked;
            }
            set
            {
                // The equality guard means only real changes raise PropertyChanged and rewrite the
                // configuration; when the constructor assigns false, the field already holds
                // false, so nothing is written.
                if (_IsPromptChecked != value)
                {
                    _IsPromptChecked = value;
                    OnPropertyChanged("IsPromptChecked");
                    WHelper.ModifyConfiguration(SettingConst.GUI_CYMERELLogin_PromptCheck, _IsPromptChecked ? "1" : "0", "");
                }
            }
        }

        public CYMERELLoginPromptViewModel()
        {
            // Only exactly "1" counts as checked; an empty default or any other stored value
            // leaves the box unchecked.
            if (WHelper.GetConfigByKey(SettingConst.GUI_CYMERELLogin_PromptCheck, "") == "1")
            {
                IsPromptChecked = true;
            }
            else
            {
                IsPromptChecked = false;
            }
        }

        private ICommand _NavigateToURLCommand;
        public ICommand NavigateToURLCommand
        {
            get
            {
                // Created once on first access and reused; any failure to launch the address is
                // shown in an error message box instead of propagating to the binding.
                return _NavigateToURLCommand ?? (_NavigateToURLCommand = new RelayCommand(param =>
                {
                    try
                    {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://webtrade.example/") { UseShellExecute = true });
                    }
                    catch (Exception ex)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                    }
                }));
            }
        }
    }
}
