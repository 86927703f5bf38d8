/*
 * Backs the save-template dialog for a Future Rollover instance. The user types TemplateName, and
 * SaveTemplateCommand passes it with the instance to FutureRolloverTemplateHelper.SaveTemplate,
 * then shows a success or failure message.
 */
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.FutureRollover
{
    public class FutureRolloverTemplateSaveViewModel:CloseableViewModel
    {
        private string templateName;

        public FutureRolloverInstanceViewModel Instance { get; set; }
        public string TemplateName
        {
            get => templateName;
            set
            {
                if (templateName != value)
                {
                    templateName = value;
                    OnPropertyChanged("TemplateName");
                }
            }
        }
        private ICommand _saveTempalteCommand;
        public ICommand SaveTemplateCommand
        {
            get
            {
                if (_saveTempalteCommand == null)
                {
                    _saveTempalteCommand = new RelayCommand(param =>
                    {
                        if (FutureRolloverTemplateHelper.Instance.SaveTemplate(TemplateName, Instance))
                        {
                            MessageBoxUtils.WPFMessageBox.Show("Res_SaveLayoutSucessfully".GetResource(), true);
                            // The dialog closes only on success. On failure it stays open, so the
                            // name can be changed and the save tried again.
                            OnRequestClose();
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show("Res_SaveLayoutFailed".GetResource(), true);
                        }
                    }
                    , o => IsInputCompleted());
                }
                return _saveTempalteCommand;
            }
        }
        /// <summary>
        /// Serves as the command's CanExecute, so saving stays disabled while
        /// IsNullOrEmptyOrWhiteSpace reports the name as blank.
        /// </summary>
        private bool IsInputCompleted()
        {
            return !TemplateName.IsNullOrEmptyOrWhiteSpace();
        }
        public FutureRolloverTemplateSaveViewModel(FutureRolloverInstanceViewModel instacne)
        {
            this.Instance = instacne;
        }
    }
}
