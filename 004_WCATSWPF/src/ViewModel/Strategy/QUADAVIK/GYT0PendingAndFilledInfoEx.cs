/*
 * Extends the per-symbol row with participation size and market value, quantity used, profit
 * rates, position figures and fees. Doubles that have no value yet start as double.NaN rather than
 * zero, so an unset figure can be told apart from a real zero. The fee, close and position fields
 * start at zero, and the two fee objects start as empty T0TSFee instances. Some setters delegate
 * to UpdateProperty; the rest compare with != and notify themselves.
 */
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade.T0TS;

namespace WCATSWPF.ViewModel.Strategy.QUADAVIK;

// 界面上面表格中某个标的的信息
public class GYT0PendingAndFilledInfoEx : GYT0PendingAndFilledInfo
{
	private long _ParticipateQty = 0; // 标的的标准拆单数量
	private double _ParticipateMarketValue = double.NaN; // 标的的市值
	private double _RealParticipateMarketValue = double.NaN;
	private long _QtyUsed = 0;
	private double _QtyUsedRate = double.NaN;  // 取PendingVal中的一个较大的值，所以不是精确值

	private double _ProfitRate = double.NaN;  // 包括费用
	private double _RealProfitRate = double.NaN; // 不包括费用

	/// <summary>
	/// Unlike the rate and market-value fields, these start at 0 and not NaN, so before any update
	/// they read as a real zero.
	/// </summary>
	private double _PositionProfit = 0;
	private double _PositionMarketValue = 0;

	public long ParticipateQty
	{
		get
		{
			return _ParticipateQty;
		}
		set
		{
			if (_ParticipateQty != value)
			{
				_ParticipateQty = value;
				OnPropertyChanged(nameof(ParticipateQty));
			}
		}
	}

	public double ParticipateMarketValue
	{
		get
		{
			return _ParticipateMarketValue;
		}

		set
		{
			this.UpdateProperty(ref _ParticipateMarketValue, value, nameof(ParticipateMarketValue));
		}
	}

	public double RealParticipateMarketValue
	{
		get
		{
			return this._RealParticipateMarketValue;
		}

		set
		{
			this.UpdateProperty(ref _RealParticipateMarketValue, value, nameof(RealParticipateMarketValue));
		}
	}

	public long QtyUsed
	{
		get
		{
			return this._QtyUsed;
		}
		set
		{
			this.UpdateProperty(ref _QtyUsed, value, nameof(QtyUsed));
		}
	}

	public double QtyUsedRate
	{
		get
		{
			return this._QtyUsedRate;
		}
		set
		{
			this.UpdateProperty(ref _QtyUsedRate, value, nameof(QtyUsedRate));
		}
	}

	public double ProfitRate
	{
		get
		{
			return this._ProfitRate;
		}
		set
		{
			this.UpdateProperty(ref _ProfitRate, value, nameof(ProfitRate));
		}
	}

	public double RealProfitRate
	{
		get
		{
			return this._RealProfitRate;
		}
		set
		{
			this.UpdateProperty(ref _RealProfitRate, value, nameof(RealProfitRate));
		}
	}

	public double PositionProfit
	{
		get
		{
			return _PositionProfit;
		}
		set
		{
			if (_PositionProfit != value)
			{
				_PositionProfit = value;
				OnPropertyChanged(nameof(PositionProfit));
			}
		}
	}

	public double PositionMarketValue
	{
		get
		{
			return _PositionMarketValue;
		}
		set
		{
			if (_PositionMarketValue != value)
			{
				_PositionMarketValue = value;
				OnPropertyChanged(nameof(PositionMarketValue));
			}
		}
	}

	/// <summary>
	/// Only assigning a different T0TSFee object passes through this setter. Changes made inside
	/// the existing object raise no BuyFee notification from this class, and the same holds for
	/// SellFee.
	/// </summary>
	private T0TSFee _BuyFee = new T0TSFee();
	public T0TSFee BuyFee
	{
		get
		{
			return _BuyFee;
		}

		set
		{
			if (_BuyFee != value)
			{
				_BuyFee = value;
				OnPropertyChanged(nameof(BuyFee));
			}
		}
	}

	private T0TSFee _SellFee = new T0TSFee();
	public T0TSFee SellFee
	{
		get
		{
			return _SellFee;
		}

		set
		{
			if (_SellFee != value)
			{
				_SellFee = value;
				OnPropertyChanged(nameof(SellFee));
			}
		}
	}

	/// <summary>
	/// CloseFee, UnCloseFeeOfNetSide and EstimateUnCloseFeeOfCloseSide are separate stored figures.
	/// Nothing here adds them together or subtracts them from a profit.
	/// </summary>
	private double _CloseFee = 0.0;
	public double CloseFee
	{
		get
		{
			return _CloseFee;
		}

		set
		{
			if (_CloseFee != value)
			{
				_CloseFee = value;
				OnPropertyChanged(nameof(CloseFee));
			}
		}
	}

	private double _UnCloseFeeOfNetSide = 0.0;
	public double UnCloseFeeOfNetSide // 按照净额平仓数量，要根据board_lot折合的费用
	{
		get
		{
			return _UnCloseFeeOfNetSide;
		}

		set
		{
			if (_UnCloseFeeOfNetSide != value)
			{
				_UnCloseFeeOfNetSide = value;
				OnPropertyChanged(nameof(UnCloseFeeOfNetSide));
			}
		}
	}

	private double _EstimateUnCloseFeeOfCloseSide = 0.0;
	public double EstimateUnCloseFeeOfCloseSide // 推算的最大值，实际未平的费用可能小于这个值
	{
		get
		{
			return _EstimateUnCloseFeeOfCloseSide;
		}

		set
		{
			if (_EstimateUnCloseFeeOfCloseSide != value)
			{
				_EstimateUnCloseFeeOfCloseSide = value;
				OnPropertyChanged(nameof(EstimateUnCloseFeeOfCloseSide));
			}
		}
	}

	/// <summary>
	/// The ExcludeFee profits sit beside CloseProfit from the base class and PositionProfit, and
	/// each one is stored independently. How they relate to the fee fields is left to whoever fills
	/// them.
	/// </summary>
	private double _CloseProfitExcludeFee = 0.0;
	public double CloseProfitExcludeFee
	{
		get
		{
			return _CloseProfitExcludeFee;
		}
		set
		{
			if (_CloseProfitExcludeFee != value)
			{
				_CloseProfitExcludeFee = value;
				OnPropertyChanged(nameof(CloseProfitExcludeFee));
			}
		}
	}

	private double _PositionProfitExcludeFee = 0.0;
	public double PositionProfitExcludeFee
	{
		get
		{
			return _PositionProfitExcludeFee;
		}
		set
		{
			if (_PositionProfitExcludeFee != value)
			{
				_PositionProfitExcludeFee = value;
				OnPropertyChanged(nameof(PositionProfitExcludeFee));
			}
		}
	}
}
