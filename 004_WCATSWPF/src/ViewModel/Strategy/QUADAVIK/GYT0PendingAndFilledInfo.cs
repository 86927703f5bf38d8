/*
 * Bindable row holding one symbol's long and short pending and filled quantities, filled amounts
 * and average prices, plus net figures and closed profit. Each setter stores the value and raises
 * a notification only when it differs. Nothing in the class derives one figure from another.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.QUADAVIK;

// 表格中某个单个标的的信息
public class GYT0PendingAndFilledInfo : BindableBase
{
	private string _SymbolFull = string.Empty;
	public string SymbolFull
	{
		get
		{
			return _SymbolFull;
		}
		set
		{
			if (_SymbolFull != value)
			{
				_SymbolFull = value;
				OnPropertyChanged(nameof(SymbolFull));
			}
		}
	}

	/// <summary>
	/// The long and short sides each have the same four fields: average filled price, pending
	/// quantity, filled quantity and filled amount, all starting at zero.
	/// </summary>
	private double _LongAvgFilledPrice = 0.0;
	public double LongAvgFilledPrice
	{
		get
		{
			return _LongAvgFilledPrice;
		}
		set
		{
			if (_LongAvgFilledPrice != value)
			{
				_LongAvgFilledPrice = value;
				OnPropertyChanged(nameof(LongAvgFilledPrice));
			}
		}
	}

	private int _LongPendingQty = 0;

	public int LongPendingQty
	{
		get
		{
			return _LongPendingQty;
		}
		set
		{
			if (_LongPendingQty != value)
			{
				_LongPendingQty = value;
				OnPropertyChanged(nameof(LongPendingQty));
			}
		}
	}

	private int _LongFilledQty = 0;
	public int LongFilledQty
	{
		get
		{
			return _LongFilledQty;
		}

		set
		{
			if (_LongFilledQty != value)
			{
				_LongFilledQty = value;
				OnPropertyChanged(nameof(LongFilledQty));
			}
		}
	}

	private double _LongFilledAmount = 0.0;
	public double LongFilledAmount
	{
		get
		{
			return _LongFilledAmount;
		}
		set
		{
			if (_LongFilledAmount != value)
			{
				_LongFilledAmount = value;
				OnPropertyChanged(nameof(LongFilledAmount));
			}
		}
	}

	private double _ShortAvgFilledPrice = 0.0;
	public double ShortAvgFilledPrice
	{
		get
		{
			return _ShortAvgFilledPrice;
		}
		set
		{
			if (_ShortAvgFilledPrice != value)
			{
				_ShortAvgFilledPrice = value;
				OnPropertyChanged(nameof(ShortAvgFilledPrice));
			}
		}
	}

	private int _ShortPendingQty = 0;
	public int ShortPendingQty
	{
		get
		{
			return _ShortPendingQty;
		}
		set
		{
			if (_ShortPendingQty != value)
			{
				_ShortPendingQty = value;
				OnPropertyChanged(nameof(ShortPendingQty));
			}
		}
	}

	private int _ShortFilledQty = 0;
	public int ShortFilledQty
	{
		get
		{
			return _ShortFilledQty;
		}
		set
		{
			if (_ShortFilledQty != value)
			{
				_ShortFilledQty = value;
				OnPropertyChanged(nameof(ShortFilledQty));
			}
		}
	}

	private double _ShortFilledAmount = 0.0;

	public double ShortFilledAmount
	{
		get
		{
			return _ShortFilledAmount;
		}
		set
		{
			if (_ShortFilledAmount != value)
			{
				_ShortFilledAmount = value;
				OnPropertyChanged(nameof(ShortFilledAmount));
			}
		}
	}

	/// <summary>
	/// NetFilledQty and NetPendingQty are stored as given, not computed here from the long and
	/// short fields. Keeping them in step with those fields rests with whoever sets them.
	/// </summary>
	private int _NetFilledQty = 0;
	public int NetFilledQty
	{
		get
		{
			return _NetFilledQty;
		}
		set
		{
			if (_NetFilledQty != value)
			{
				_NetFilledQty = value;
				OnPropertyChanged(nameof(NetFilledQty));
			}
		}
	}

	private int _NetPendingQty = 0;

	public int NetPendingQty
	{
		get
		{
			return _NetPendingQty;
		}
		set
		{
			if (_NetPendingQty != value)
			{
				_NetPendingQty = value;
				OnPropertyChanged(nameof(NetPendingQty));
			}
		}
	}

	/// <summary>
	/// Compared with != like the other doubles, so setting the same number again raises nothing.
	/// </summary>
	private double _CloseProfit = 0.0;

	public double CloseProfit
	{
		get
		{
			return _CloseProfit;
		}
		set
		{
			if (_CloseProfit != value)
			{
				_CloseProfit = value;
				OnPropertyChanged(nameof(CloseProfit));
			}
		}
	}
}
