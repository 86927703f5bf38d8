using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace WCATSWPF.Common
{
    /// <summary>
    /// BindableBase class, can be inherited from bindable base to simplify code that implements the INotifyPropertyChanged
    /// interface.
    /// After Dispose function is called, it is suggested the following methods do not use.
    /// </summary>
    public abstract class BindableBase: INotifyPropertyChanged, IDisposable
    {
        public BindableBase()
        {
        }
		
        /// <summary>
        /// Host DisplayName for using some controls,such as ComboBox,ListBox,TabControl,etc.
        /// </summary>
        public virtual string DisplayName { get; set; }

        /// <summary>
        /// Only compiled into DEBUG builds, so release callers pay nothing; the lookup goes through
        /// TypeDescriptor, so custom type descriptors count as valid names.
        /// </summary>
        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public void VerifyPropertyName(string propertyName)
        {
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                var msg = "Invalid property name: " + propertyName;
                // ThrowOnInvalidPropertyName is false unless a subclass overrides it, so a bad
                // name is silently ignored by default.
                if (ThrowOnInvalidPropertyName)
                {
                    throw new Exception(msg);
                }
            }
        }
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }
        /// <summary>
        /// Property change event, binding this attribute so that if a property is modified, the interface changes accordingly when this event is raised.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the delegate first means a handler that unsubscribes between the null check
            // and the call cannot cause a null reference.
            var prop = this.PropertyChanged;
            if (prop != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                prop(this, e);
            }
        }
        /// <summary>
        /// Sets the property to trigger PropertyChanged.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void OnPropertyChangedEx([CallerMemberName]string propertyName = "")
        {
            var prop = this.PropertyChanged;
            if (prop != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                prop(this, e);
            }
        }
        /// <summary>
        /// Updates the property value and triggers the PropertyChanged trigger.
        /// </summary>
        /// <typeparam name="T">The property value type.</typeparam>
        /// <param name="propertyValue">Properties object.</param>
        /// <param name="newValue">The new value after the change.</param>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected void UpdateProperty<T>(ref T propertyValue, T newValue, [CallerMemberName]string propertyName = "")
        {
            // Object.Equals handles null on either side and boxes value types, so setting an equal
            // value raises no notification.
            if (Object.Equals(propertyValue, newValue))
            {
                return;
            }
            // The field is assigned before the event so handlers that read the property see the
            // new value.
            propertyValue = newValue;
            this.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// UpdateProperty with the property named by an expression, as in () => Name.
        /// </summary>
        protected void UpdateProperty<T>(ref T propertyValue, T newValue, Expression<Func<T>> propertyExpression)
        {
            UpdateProperty(ref propertyValue, newValue, ((MemberExpression)propertyExpression.Body).Member.Name);
        }

        /// <summary>
        /// OnPropertyChanged for the property named by an expression, as in () => Name.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed;

        /// <summary>
        /// Only records disposal; a second call does nothing. Subclasses overriding this should
        /// call the base so the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }
    }
}
