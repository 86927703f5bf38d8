/*
 * Bindable string pair for a quick-order slot; its setters notify only on an actual change, and
 * ToString returns Item1, the value text, rather than the label in Item2.
 */
namespace WCATSWPF.ViewModel.Trade
{
	public class FrequentlyUsedCountItem : BaseViewModel
	{
		private string _Item1;
		public string Item1
		{
			get { return _Item1; }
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
			get { return _Item2; }
			set
			{
				if (_Item2 != value)
				{
					_Item2 = value;
					OnPropertyChanged("Item2");
				}
			}
		}

		public FrequentlyUsedCountItem(string item1, string item2)
		{
			Item1 = item1;
			Item2 = item2;
		}
        public override string ToString()
        {
            return Item1;
        }
    }
}
