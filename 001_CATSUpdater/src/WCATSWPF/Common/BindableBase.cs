/*
 * Base for view models: it raises PropertyChanged for a given property name, can check in debug
 * builds that such a name exists, and gives derived classes an OnDispose hook that Dispose calls.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;

namespace WCATSWPF.Common
{
    public abstract class BindableBase : INotifyPropertyChanged, IDisposable
    {
        public BindableBase()
        {
        }
        public virtual string DisplayName { get; set; }

        /// <summary>
        /// Marked Conditional on DEBUG, so calls to it are dropped from builds compiled without
        /// that symbol.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                // The getter returns false unless a derived class overrides it, so by default an
                // unknown name builds the message but throws no exception.
                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
            }
        }

        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        public void Dispose()
        {
            this.OnDispose();
        }

        protected virtual void OnDispose()
        {
        }
    }
}
