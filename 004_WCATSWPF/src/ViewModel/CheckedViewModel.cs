/*
 * A generic bindable pair made of a checked flag and a value of any type, with change notification
 * for both.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class CheckedViewModel<T> : ViewModelBase
    {
        protected bool _IsChecked;
        protected T _Value;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }
        /// <summary>
        /// 值
        /// </summary>
        public T Value
        {
            get { return _Value; }
            set
            {
                // Unlike IsChecked, the value is not compared first, so every assignment raises a
                // notification, including one that sets the same value again.
                _Value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }

}
