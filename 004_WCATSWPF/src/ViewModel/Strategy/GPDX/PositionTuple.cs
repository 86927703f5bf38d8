/*
 * A bindable pair of strings whose setters notify only on an actual change. ToString returns
 * Item1, so a control that displays the object as text shows only Item1.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace WCATSWPF.ViewModel.Strategy.GPDX
{
    public class PositionTuple:BaseViewModel
    {
        string _Item1;
        string _Item2;
        public string Item1
        {
            set
            {
                if (_Item1 != value)
                {
                    _Item1 = value;
                    OnPropertyChanged("Item1");
                }
            }
            get
            {
                return _Item1;
            }
        }
        public string Item2
        {
            set
            {
                if (_Item2 != value)
                {
                    _Item2 = value;
                    OnPropertyChanged("Item2");
                }
            }
            get
            {
                return _Item2;
            }
        }
        public PositionTuple(string item1, string item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        /// <summary>
        /// A null Item1 makes ToString return null.
        /// </summary>
        public override string ToString()
        {
            return Item1;
        }
    }
}
