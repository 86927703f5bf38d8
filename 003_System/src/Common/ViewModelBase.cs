/*
 * Gives serializable view models change notification: setters call OnPropertyChanging and
 * OnPropertyChanged, and the compiler fills in the caller's name when none is passed.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WCATSWPF.Common
{
    [Serializable]
    public abstract class ViewModelBase : INotifyPropertyChanged, INotifyPropertyChanging
    {
        protected ViewModelBase()
        {
        }

        /// <summary>
        /// The field attribute keeps subscribed handlers, often views, out of the serialized object
        /// graph.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate first keeps a handler removed between the check and the call
            // from causing a null invocation.
            var prop = this.PropertyChanged;
            if (prop != null)
            {
                prop(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises one event per name, in order; a null array throws before any event fires.
        /// </summary>
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
            {
                throw new ArgumentNullException(nameof(propertyNames));
            }
            foreach (var name in propertyNames)
            {
                this.OnPropertyChanged(name);
            }
        }

        /// <summary>
        /// Raises PropertyChanged with an empty name: every property of the object is to be read again.
        /// </summary>
        public void RaiseAllPropertyChanged()
        {
            this.OnPropertyChanged(string.Empty);
        }

        [field: NonSerialized]
        public event PropertyChangingEventHandler PropertyChanging;

        protected void OnPropertyChanging(string name)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(name));
        }
    }
}
