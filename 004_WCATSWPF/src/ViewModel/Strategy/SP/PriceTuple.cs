/*
 * Holds a pair of strings as a bindable view model, raising a change notification only when a
 * setter receives a different value; the constructor sets both values through those same setters.
 */
namespace WCATSWPF.ViewModel.Strategy.SP
{
    public class PriceTuple : BaseViewModel
    {
        private string _Item1;

        public string Item1
        {
            get => _Item1;
            set
            {
                if (_Item1 != value)
                {
                    _Item1 = value;
                    OnPropertyChanged("Item1");
                }
            }
        }

        private string _Item2;

        public string Item2
        {
            get => _Item2;
            set
            {
                if (_Item2 != value)
                {
                    _Item2 = value;
                    OnPropertyChanged("Item2");
                }
            }
        }

        public PriceTuple(string item1, string item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        /// <summary>
        /// Returns only Item1, so a list or combo box that shows these objects as text displays the
        /// first string and never Item2.
        /// </summary>
        public override string ToString()
        {
            return Item1;
        }
    }
}
