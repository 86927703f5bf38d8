using System;
using System.Windows.Input;
using DordeRo;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// View model that can close and that can be detached into, or returned from, a floating
    /// window.
    /// </summary>
    public class CloseFloatableViewModel : BaseViewModel, ICloseable, IFloatable
    {
        private ICommand _FloatCommand;

        public ICommand FloatCommand
        {
            get
            {
                if (_FloatCommand == null)
                {
                    _FloatCommand = new RelayCommand(o =>
                    {
                        // The parameter is used only if it is a string; anything else passes a
                        // null Source.
                        var viewModel = o as string;
                        this.OnRequestFloat(viewModel);
                    });
                }

                return _FloatCommand;
            }
        }

        /// <summary>
        /// Raises FloatRequest with the source string. Subclasses overriding this must raise the
        /// event themselves.
        /// </summary>
        public virtual void OnRequestFloat(string source)
        {
            FloatEventHandler handler = FloatRequest;
            if (handler != null)
            {
                handler(this, new FloatEventArgs() { Source = source });
            }
        }

        public event FloatEventHandler FloatRequest;

        private ICommand _UnfloatCommand;

        public ICommand UnfloatCommand
        {
            get
            {
                if (_UnfloatCommand == null)
                {
                    _UnfloatCommand = new RelayCommand(o =>
                    {
                        this.OnRequestUnfloat();
                    });
                }

                return _UnfloatCommand;
            }
        }

        /// <summary>
        /// Raises UnfloatRequest; it carries no data.
        /// </summary>
        public virtual void OnRequestUnfloat()
        {
            EventHandler handler = UnfloatRequest;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler UnfloatRequest;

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
                    // Same two-phase close as CloseableViewModel: RequestClosing first, then
                    // RequestClose.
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
            // Copied to a local before the null check for the same reason as in the close event.
            EventHandler handler = this.RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
