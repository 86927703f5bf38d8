/*
 * A checkable entry in an algorithm filter list that pairs a checked flag with an arbitrary filter
 * value. Each setter raises PropertyChanged only when the value changes, and FilterProperty is
 * compared by reference.
 */
namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoFilterItem
        : BaseViewModel
    {
        private bool _IsChecked;
        public bool IsChecked { set { if (_IsChecked != value) { _IsChecked = value; OnPropertyChanged("IsChecked"); } } get { return _IsChecked; } }
        private object _FilterProperty;
        public object FilterProperty { set { if (_FilterProperty != value) { _FilterProperty = value; OnPropertyChanged("FilterProperty"); } } get { return _FilterProperty; } }

        public AlgoFilterItem()
        {
            
        }
        public AlgoFilterItem(bool isChecked, object property)
        {
            this.IsChecked = isChecked;
            this.FilterProperty = property;
        }
    }
}
