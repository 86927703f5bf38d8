/*
 * Dialog for naming and saving the parameters of one calendar-spread instance as a template.
 * SaveTemplateCommand is enabled only while TemplateName is not blank. It calls
 * CalendarSpreadTemplateHelper.Instance.SaveTemplate with that name and Instance. If that returns
 * true, it shows a success message and closes the dialog; otherwise it shows a failure message and
 * stays open.
 */
using System.Windows.Input;
using System.Windows;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage
{
    public class CalendarSpreadTemplateSaveViewModel : CloseableViewModel
    {
        public CalendarSpreadArbitrageInstanceViewModel Instance
        {
            get;
            set;
        }

        private string templateName;
        public string TemplateName
        {
            get { return templateName; }
            set
            {
                if (templateName != value)
                {
                    templateName = value;
                    OnPropertyChanged("TemplateName");
                }

            }
        }

        public ICommand SaveTemplateCommand
        {
            get
            {
                if (_saveTempalteCommand == null)
                {
                    _saveTempalteCommand = new RelayCommand(param =>
                    {
                        // Instance is passed on as given; if it is null, SaveTemplate throws on
                        // its first field access.
                        if (CalendarSpreadTemplateHelper.Instance.SaveTemplate(TemplateName, Instance))
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SaveLayoutSucessfully"), true);
                            this.OnRequestClose();
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SaveLayoutFailed"), true);
                        }
                    }, o => IsInputCompleted());
                }
                return _saveTempalteCommand;
            }
        }
        private ICommand _saveTempalteCommand;


        private string selectedTemplateName;
        public string SelectedTemplateName
        {
            get { return selectedTemplateName; }
            set
            {
                if (selectedTemplateName != value)
                {
                    selectedTemplateName = value;
                    OnPropertyChanged("SelectedTemplateName");
                }
            }
        }


        /// <summary>
        /// Guards the save command. SaveTemplate also rejects blank names, so the two checks agree
        /// and the command's false branch is reached only through SaveTemplate's own check.
        /// </summary>
        private bool IsInputCompleted()
        {
            return !TemplateName.IsNullOrEmptyOrWhiteSpace();
        }

        public CalendarSpreadTemplateSaveViewModel(CalendarSpreadArbitrageInstanceViewModel instacne)
        {
            Instance = instacne;
        }
    }
}
