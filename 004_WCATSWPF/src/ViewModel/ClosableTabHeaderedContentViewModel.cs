/*
 * A tab view model that can be closed and that passes frame lifecycle notifications on to its
 * content. Its close command raises RequestClosing and then RequestClose. The frame observer calls
 * are forwarded to Content only when Content implements IFrameViewModelObserver.
 */
using DordeRo;

using System;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class ClosableTabHeaderedContentViewModel : TabHeaderedContentViewModel, ICloseable, IFrameViewModelObserver
    {
        private ICommand _closeCommand;

        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(param =>
                    {
                        // RequestClosing is raised before RequestClose, so handlers can prepare
                        // for the close before it is carried out.
                        PrevRequestClose();
                        OnRequestClose();
                    });
                }
                return _closeCommand;
            }
        }

        public event EventHandler RequestClose;

        public event EventHandler RequestClosing;

        public virtual void PrevRequestClose()
        {
            RequestClosing?.Invoke(this, EventArgs.Empty);
        }
        public virtual void OnRequestClose()
        {
            this.RequestClose?.Invoke(this, EventArgs.Empty);
        }

        public virtual void AddedToFrame()
        {
            if (this.Content != null)
            {
                var obs = this.Content as IFrameViewModelObserver;
                if (obs != null)
                {
                    obs.AddedToFrame();
                }
            }
        }

        public virtual void RemovedFromeFrame()
        {
            if (this.Content != null)
            {
                var obs = this.Content as IFrameViewModelObserver;
                if (obs != null)
                {
                    obs.RemovedFromeFrame();
                }
            }
        }

        /// <summary>
        /// Defers the removal decision to the content. A null content, or content that does not
        /// observe the frame, returns true, so removal is allowed by default.
        /// </summary>
        public virtual bool PrevRemoveConfirm()
        {
            if (this.Content != null)
            {
                var obs = this.Content as IFrameViewModelObserver;
                if (obs != null)
                {
                    return obs.PrevRemoveConfirm();
                }
            }
            return true;
        }
    }

}
