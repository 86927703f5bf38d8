using System;
using System.Windows.Input;
using DordeRo;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// An object that can be closed.  This implements the ICloseable interface to
    /// support closing of the associated view.
    /// </summary>
    public class CloseableViewModel : BaseViewModel, ICloseable
    {
        /// <summary>
        /// Created lazily and reused, so bindings see one command instance.
        /// </summary>
        private ICommand _closeCommand;

        /// <summary>
        /// The command to close the associated view.
        /// </summary>
        /// <remarks>
        /// This is called by the associated view in response to the conditions 
        /// that cause it to close.  This command is not intended to be used directly
        /// by a ViewModel.  To close a ViewModel, you should raise the RequestClose
        /// event or use the OnRequestClose() method.
        /// </remarks>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    // The two events fire in a fixed order: RequestClosing, then RequestClose.
                    _closeCommand = new RelayCommand(param =>
                    {
                        this.PrevRequestClose();
                        this.OnRequestClose();
                    });
                }

                return _closeCommand;
            }
        }

        /// <summary>
        /// Event to raise when this item is ready between closing.
        /// </summary>     
        public event EventHandler RequestClose;

        /// <summary>
        /// Event to raise when this item is ready between closing.
        /// </summary>     
        public event EventHandler RequestClosing;

        /// <summary>
        /// Invokes the <see cref="RequestClosing"/> event.
        /// </summary>
        public virtual void PrevRequestClose()
        {
            if (this.RequestClosing != null)
            {
                this.RequestClosing(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Invokes the <see cref="RequestClose"/> event.
        /// </summary>
        public virtual void OnRequestClose()
        {
            // Copied to a local so a handler that unsubscribes during the check cannot null the
            // call.
            EventHandler handler = this.RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
