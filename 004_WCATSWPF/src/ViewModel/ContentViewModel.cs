/*
 * Wraps any content object in a closable view model with a confirm action. Executing
 * ConfirmCommand raises ConfirmEvent for any subscribers and then closes the view through
 * CloseCommand. IsEnabled, IsConfirmed and HasCancelBtn are notifying flags for the view to bind,
 * and the confirm command reads none of them.
 */
using System;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class ContentViewModel: CloseableViewModel
    {
        public ContentViewModel(object content)
        {
            this.Content = content;
        }

        private object _Content;
        public object Content
        {
            get
            {
                return _Content;
            }
            set
            {
                if(_Content!=value)
                {
                    _Content = value;
                    this.OnPropertyChanged("Content");
                }
            }
        }

        private bool _IsEnabled;
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    this.OnPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Starts true, unlike the two other flags, which start false.
        /// </summary>
        private bool _IsConfirmed = true;
        public bool IsConfirmed
        {
            get
            {
                return _IsConfirmed;
            }
            set
            {
                if(_IsConfirmed!=value)
                {
                    _IsConfirmed = value;
                    this.OnPropertyChanged("IsConfirmed");
                }
            }
        }

        private bool _HasCancelBtn =false;
        public bool HasCancelBtn
        {
            get
            {
                return _HasCancelBtn;
            }
            set
            {
                // Passes the backing field by ref to UpdateProperty together with the property
                // name, instead of comparing and notifying inline as the other setters do.
                this.UpdateProperty(ref _HasCancelBtn, value, "HasCancelBtn");
            }
        }

        private ICommand _ConfirmCommand = null;
        public ICommand ConfirmCommand
        {
            get
            {
                if(_ConfirmCommand==null)
                {
                    _ConfirmCommand = new RelayCommand((object param) =>
                    {
                        // Subscribers run synchronously before the close, so they still see the
                        // view model open. The close happens even when there are no subscribers.
                        if(ConfirmEvent!=null)
                        {
                            ConfirmEvent(this, new EventArgs());
                        }

                        CloseCommand.Execute(null);
                    });
                }

                return _ConfirmCommand;
            }
        }

        public event EventHandler ConfirmEvent;
    }
}
