/*
 * Extends the base order form model with an order number string that starts empty and notifies on
 * change.
 */
namespace WCATSWPF.ViewModel.Trade
{
	public class BaseOrderViewModelEx : BaseOrderViewModel
	{
		private string _OrderNo = string.Empty;
		public string OrderNo
		{
			get
			{
				return _OrderNo;
			}
			set
			{
				if (_OrderNo != value)
				{
					_OrderNo = value;
					OnPropertyChanged(nameof(OrderNo));
				}
			}
		}
	}
}
