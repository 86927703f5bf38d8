/*
 * Turns two commands into events. FloatCommand raises FloatRequest with its command parameter as
 * the source, and UnfloatCommand raises UnfloatRequest. FrameViewModel listens to these events to
 * move a view model between its docked list and a window of its own.
 */
using MessageBoxUtils;
using System;
using System.Windows;
using System.Windows.Input;
using DordeRo;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class FloatableViewModel:BaseViewModel, IFloatable
    {
        #region Float member&event in Window mode
        private ICommand _FloatCommand;
        public ICommand FloatCommand
        {
            get
            {
                if (_FloatCommand == null)
                {
                    _FloatCommand = new RelayCommand((o) =>
                    {
                        // A parameter that is not a string becomes a null source.
                        string source = o as string;
                        this.OnRequestFloat(source);
                    });
                }

                return _FloatCommand;
            }
        }

        public virtual void OnRequestFloat(string source)
        {
            // The event is copied to a local before the null check, so a handler removed between
            // the check and the call cannot lead to invoking null.
            FloatEventHandler freq = this.FloatRequest;
            if (freq != null)
                freq(this, new FloatEventArgs() { Source = source});
        }

        public event FloatEventHandler FloatRequest;

        private ICommand _UnfloatCommand;
        public ICommand UnfloatCommand
        {
            get
            {
                if (_UnfloatCommand == null)
                {
                    _UnfloatCommand = new RelayCommand((o) =>
                    {
                        this.OnRequestUnfloat();
                    });
                }

                return _UnfloatCommand;
            }
        }

        public virtual void OnRequestUnfloat()
        {
            // Uses the same local copy before the null check as OnRequestFloat.
            EventHandler ureq = this.UnfloatRequest;
            if (ureq != null)
                ureq(this, System.EventArgs.Empty);
        }

        public event EventHandler UnfloatRequest;
        #endregion
    }
}
