/*
 * Backs a cross-market confirmation prompt whose checkbox mirrors a stored setting. The
 * constructor treats only "1" as checked, and every real change of IsPromptChecked writes "1" or
 * "0" back at once. ConfirmCommand sets IsConfirm and closes; closing any other way leaves
 * IsConfirm false.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFCrossMarketPromptViewModel : CloseableViewModel
    {
        public bool IsConfirm { get; private set; }

        private System.Windows.Input.ICommand _ConfirmCommand = null;
        public System.Windows.Input.ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        IsConfirm = true;
                        CloseCommand.Execute(null);
                    }, param =>
                    {
                        return true;
                    });
                }
                return _ConfirmCommand;
            }
        }

        public ETFCrossMarketPromptViewModel()
        {
            if (WCATSWPF.Helper.WHelper.GetConfigByKey(WCATSWPF.Const.SettingConst.GUI_ETFCrossMarket_PromptCheck) == "1")
            {
                // Assigning true goes through the setter and writes "1" back again, while false
                // equals the field default and writes nothing.
                IsPromptChecked = true;
            }
            else
            {
                IsPromptChecked = false;
            }
        }

        private bool _IsPromptChecked = false;
        public bool IsPromptChecked
        {
            get
            {
                return _IsPromptChecked;
            }
            set
            {
                if (_IsPromptChecked != value)
                {
                    _IsPromptChecked = value;
                    OnPropertyChanged("IsPromptChecked");
                    WCATSWPF.Helper.WHelper.ModifyConfiguration(WCATSWPF.Const.SettingConst.GUI_ETFCrossMarket_PromptCheck, _IsPromptChecked ? "1" : "0");
                }
            }
        }
    }
}
