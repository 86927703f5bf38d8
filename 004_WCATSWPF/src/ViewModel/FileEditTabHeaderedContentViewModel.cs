/*
 * Marks a file-editing tab as modified by adding an asterisk to its displayed name. On removal it
 * asks whether to save unsaved changes. The save itself goes through SaveContent, which does
 * nothing here and is meant to be overridden.
 */
using MessageBoxUtils;
using System.Windows;

namespace WCATSWPF.ViewModel
{
    public class FileEditTabHeaderedContentViewModel : ClosableTabHeaderedContentViewModel
    {
        private bool _IsModified;
        public bool IsModified
        {
            get
            {
                return _IsModified;
            }
            set
            {
                if (_IsModified != value)
                {
                    _IsModified = value;
                    this.OnPropertyChanged("IsModified");
                    // The asterisk is applied only when Header is a string; other header types
                    // leave DisplayName unchanged. Example: header "a.txt" shows "a.txt*" while
                    // modified and "a.txt" again once cleared.
                    if (this.Header is string)
                    {
                        if (IsModified)
                        {
                            this.DisplayName = (string)this.Header + "*";
                        }
                        else
                        {
                            this.DisplayName = (string)this.Header;
                        }

                        this.OnPropertyChanged("DisplayName");
                    }
                }
            }
        }

        public FileEditTabHeaderedContentViewModel()
        {
        }

        /// <summary>
        /// Removal goes ahead whenever the base check allows it, whether the user answers Yes or
        /// No; Yes only adds a save before returning true. When the base returns false, the prompt
        /// is skipped entirely.
        /// </summary>
        public override bool PrevRemoveConfirm()
        {
            if (base.PrevRemoveConfirm())
            {
                if (this.IsModified)
                {
                    if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DoYouWantToSaveChangesToTheContentsOfTheFile"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                    {
                        this.SaveContent(this.Content);
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Save content when the file has been modified as prev operation has be confirmed
        /// </summary>
        /// <param name="content"></param>
        public virtual void SaveContent(object content)
        {

        }
    }
}
