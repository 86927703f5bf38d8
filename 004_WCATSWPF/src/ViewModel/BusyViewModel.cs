/*
 * Holds a busy flag and a progress text for binding, together with a counter that identifies each
 * busy period. Reset turns busy on and hands out a BusyToken stamped with a new counter value.
 * That token closes the model only if no later Reset has replaced its value, so an older operation
 * cannot clear a newer one's busy state.
 */
using System.ComponentModel;

namespace WCATSWPF.ViewModel
{
    public class BusyViewModel : INotifyPropertyChanged
    {
        protected bool _IsBusy;
        protected string _Text;
        readonly object Lock = new object();
        long token;

        [field: System.NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises one notification per name in order; a null array throws instead of being ignored.
        /// </summary>
        protected void RaisePropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
            {
                throw new System.ArgumentNullException("propertyNames");
            }

            foreach (string item in propertyNames)
            {
                this.RaisePropertyChanged(item);
            }
        }


        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    this.RaisePropertyChanged(nameof(IsBusy));
                }
            }
        }
        public string Text
        {
            get { return _Text; }
            set
            {
                if (_Text != value)
                {
                    _Text = value;
                    this.RaisePropertyChanged(nameof(Text));
                }
            }
        }

        public long Token
        {
            get { return token; }
        }

        /// <summary>
        /// A null or empty text is replaced with the localized processing message. Text, IsBusy and
        /// the counter increment are all done under the lock, so two concurrent Resets hand out
        /// distinct token values in the same order as their text updates.
        /// </summary>
        public BusyToken Reset(string text = null)
        {
            if (string.IsNullOrEmpty(text))
            {
                text = System.ResourcesHelper.GetResource("Res_Processing");
            }

            lock (Lock)
            {
                this.Text = text;
                this.IsBusy = true;
                return new BusyToken(this, System.Threading.Interlocked.Increment(ref token));
            }
        }

        /// <summary>
        /// Clears the state without checking any token; BusyToken.Close performs the token
        /// comparison before calling this.
        /// </summary>
        public void Close()
        {
            this.Text = null;
            this.IsBusy = false;
        }
    }
}
