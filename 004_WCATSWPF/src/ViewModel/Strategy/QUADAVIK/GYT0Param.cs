/*
 * Holds the editable settings of one strategy instance as bindable properties, each setter raising
 * a change notification only when the value differs. The buy side has a primary value and an
 * optional second value. While IsCheckedBuyTradeSide2 is on, setting either one rewrites the other
 * through SyncBuyTradeSide2 or SyncBuyTradeSide, with _Syncing keeping the two from feeding back
 * into each other, and each such change recomputes IsShowInterestRate. CopyTo pushes most of these
 * settings into another instance, copying three white-list collections into fresh lists while
 * holding SyncWhiteList.
 */
using System;
using System.Collections.Generic;

using System;
using System.Collections.Generic;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.QUADAVIK;

public class GYT0Param : BindableBase
{
	/// <summary>
	/// Starts the window at the moment of creation and ends it at 14:50 today, so an instance
	/// created at 15:10 gets an EndTime twenty minutes before its StartTime.
	/// </summary>
	public GYT0Param()
	{
		StartTime = DateTime.Now;
		EndTime = DateTime.Today + new TimeSpan(14, 50, 0);
	}
	private DateTime _StartTime;
	public DateTime StartTime
	{
		get
		{
			return _StartTime;
		}
		set
		{
			this.UpdateProperty(ref _StartTime, value, nameof(StartTime));
		}
	}
	private DateTime _EndTime;
	public DateTime EndTime
	{
		get
		{
			return _EndTime;
		}
		set
		{
			this.UpdateProperty(ref _EndTime, value, nameof(EndTime));
		}
	}
	/// <summary>
	/// Defaults to "1". "A" is the value that turns on IsShowInterestRate and the one the pairing
	/// logic tests against.
	/// </summary>
	private string _BuyTradeSide = "1";
	public string BuyTradeSide
	{
		get
		{
			return _BuyTradeSide;
		}
		set
		{
			if (_BuyTradeSide != value)
			{
				_BuyTradeSide = value;
				OnPropertyChanged(nameof(BuyTradeSide));
				// While the second side is enabled, a change here rewrites BuyTradeSide2 to match.
				// The !_Syncing test skips this when the change came from SyncBuyTradeSide itself.
				if (IsCheckedBuyTradeSide2 && !_Syncing)
				{
					SyncBuyTradeSide2();
				}
				UpdateIsShowInterestRate();
			}
		}
	}

	/// <summary>
	/// Set only inside a Sync method's try block, so a property-changed handler that writes the
	/// other buy side in response does not start a second sync. The finally clears it even if a
	/// handler throws.
	/// </summary>
	private bool _Syncing = false;
	private bool _IsShowInterestRate = false;
	public bool IsShowInterestRate
	{
		get
		{
			return _IsShowInterestRate;
		}
		set
		{
			if (_IsShowInterestRate != value)
			{
				_IsShowInterestRate = value;
				OnPropertyChanged(nameof(IsShowInterestRate));
			}
		}
	}

	private string _SellTradeSide = "2";
	public string SellTradeSide
	{
		get
		{
			return _SellTradeSide;
		}
		set
		{
			if (_SellTradeSide != value)
			{
				_SellTradeSide = value;
				OnPropertyChanged(nameof(SellTradeSide));
			}
		}
	}

	/// <summary>
	/// Turning this on derives BuyTradeSide2 from BuyTradeSide at once. Turning it off leaves
	/// BuyTradeSide2 unchanged, but IsShowInterestRate then ignores it.
	/// </summary>
	private bool _IsCheckedBuyTradeSide2 = false;
	public bool IsCheckedBuyTradeSide2
	{
		get
		{
			return _IsCheckedBuyTradeSide2;
		}
		set
		{
			if (_IsCheckedBuyTradeSide2 != value)
			{
				_IsCheckedBuyTradeSide2 = value;
				OnPropertyChanged(nameof(IsCheckedBuyTradeSide2));
				if (value)
				{
					SyncBuyTradeSide2();
				}
				UpdateIsShowInterestRate();
			}
		}
	}

	private string _BuyTradeSide2 = "A";
	public string BuyTradeSide2
	{
		get
		{
			return _BuyTradeSide2;
		}
		set
		{
			if (_BuyTradeSide2 != value)
			{
				_BuyTradeSide2 = value;
				OnPropertyChanged(nameof(BuyTradeSide2));
				if (IsCheckedBuyTradeSide2 && !_Syncing)
				{
					SyncBuyTradeSide();
				}
				UpdateIsShowInterestRate();
			}
		}
	}

	/// <summary>
	/// Writes the backing field, not the BuyTradeSide2 setter, so the setter's own sync is skipped
	/// and the notification is raised by hand. Example: BuyTradeSide "A" gives BuyTradeSide2 "1",
	/// and BuyTradeSide "1" or "2" gives BuyTradeSide2 "A". After a sync exactly one of the pair is
	/// "A", so IsShowInterestRate ends up true.
	/// </summary>
	private void SyncBuyTradeSide2()
	{
		if (_Syncing)
		{
			return;
		}

		_Syncing = true;
		try
		{
			var other = (_BuyTradeSide == "A") ? "1" : "A";
			if (_BuyTradeSide2 != other)
			{
				_BuyTradeSide2 = other;
				OnPropertyChanged(nameof(BuyTradeSide2));
			}

			UpdateIsShowInterestRate();

		}
		finally
		{
			_Syncing = false;
		}
	}

	/// <summary>
	/// Mirror of SyncBuyTradeSide2 in the other direction: BuyTradeSide2 "A" sets BuyTradeSide to
	/// "1", and any other value sets it to "A".
	/// </summary>
	private void SyncBuyTradeSide()
	{
		if (_Syncing)
		{
			return;
		}

		_Syncing = true;
		try
		{
			var other = (_BuyTradeSide2 == "A") ? "1" : "A";
			if (_BuyTradeSide != other)
			{
				_BuyTradeSide = other;
				OnPropertyChanged(nameof(BuyTradeSide));
			}
			UpdateIsShowInterestRate();
		}
		finally
		{
			_Syncing = false;
		}
	}

	/// <summary>
	/// Goes through the IsShowInterestRate setter, so a notification is raised only when the result
	/// flips. BuyTradeSide2 counts only while the second side is enabled: BuyTradeSide "1" with
	/// BuyTradeSide2 "A" gives false when unchecked and true when checked.
	/// </summary>
	private void UpdateIsShowInterestRate()
	{
		IsShowInterestRate = _BuyTradeSide == "A" || (IsCheckedBuyTradeSide2 && _BuyTradeSide2 == "A");
	}

	private string _Remark = string.Empty;
	public string Remark
	{
		get
		{
			return _Remark;
		}
		set
		{
			if (_Remark != value)
			{
				_Remark = value;
				OnPropertyChanged(nameof(Remark));
			}
		}
	}

	private string _ExtraParam = string.Empty;
	public string ExtraParam
	{
		get
		{
			return _ExtraParam;
		}
		set
		{
			if (_ExtraParam != value)
			{
				_ExtraParam = value;
				OnPropertyChanged(nameof(ExtraParam));
			}
		}
	}

	private double _SummitAmountAlimit = 0.2;
	public double SummitAmountAlimit
	{
		get
		{
			return _SummitAmountAlimit;
		}
		set
		{
			if (_SummitAmountAlimit != value)
			{
				_SummitAmountAlimit = value;
				OnPropertyChanged(nameof(SummitAmountAlimit));
			}
		}
	}

	/// <summary>
	/// Starts at 200 * 1000 = 200,000, the same figure as Cash and as SubOrderMaxAmount (20 *
	/// 10000).
	/// </summary>
	private double _CaptialAmount = 200 * 1000;
	public double CaptialAmount
	{
		get
		{
			return _CaptialAmount;
		}
		set
		{
			if (_CaptialAmount != value)
			{
				_CaptialAmount = value;
				OnPropertyChanged(nameof(CaptialAmount));
			}
		}
	}

	private double _SubOrderMinAmount = 1 * 10000;
	public double SubOrderMinAmount
	{
		get
		{
			return _SubOrderMinAmount;
		}
		set
		{
			if (_SubOrderMinAmount != value)
			{
				_SubOrderMinAmount = value;
				OnPropertyChanged(nameof(SubOrderMinAmount));
			}
		}
	}

	private double _SubOrderMaxAmount = 20 * 10000;
	public double SubOrderMaxAmount
	{
		get
		{
			return _SubOrderMaxAmount;
		}
		set
		{
			if (_SubOrderMaxAmount != value)
			{
				_SubOrderMaxAmount = value;
				OnPropertyChanged(nameof(SubOrderMaxAmount));
			}
		}
	}

	private long _OvernightExp = 0;
	public long OvernightExp
	{
		get
		{
			return _OvernightExp;
		}
		set
		{
			if (_OvernightExp != value)
			{
				_OvernightExp = value;
				OnPropertyChanged(nameof(OvernightExp));
			}
		}
	}

	private double _Cash = 200 * 1000;
	public double Cash
	{
		get
		{
			return _Cash;
		}
		set
		{
			if (_Cash != value)
			{
				_Cash = value;
				OnPropertyChanged(nameof(Cash));
			}
		}
	}

	private string _Trade_List = string.Empty;
	public string Trade_List
	{
		get
		{
			return _Trade_List;
		}
		set
		{
			if (_Trade_List != value)
			{
				_Trade_List = value;
				OnPropertyChanged(nameof(Trade_List));
			}
		}
	}

	private string _Market = string.Empty;
	public string Market
	{
		get
		{
			return _Market;
		}
		set
		{
			if (_Market != value)
			{
				_Market = value;
				OnPropertyChanged(nameof(Market));
			}
		}
	}

	private string _Ticker = string.Empty;
	public string Ticker
	{
		get
		{
			return _Ticker;
		}
		set
		{
			if (_Ticker != value)
			{
				_Ticker = value;
				OnPropertyChanged(nameof(Ticker));
			}
		}
	}

	private string _Side_Buy = string.Empty;
	public string Side_Buy
	{
		get
		{
			return _Side_Buy;
		}
		set
		{
			if (_Side_Buy != value)
			{
				_Side_Buy = value;
				OnPropertyChanged(nameof(Side_Buy));
			}
		}
	}

	private string _Side_Sell = string.Empty;
	public string Side_Sell
	{
		get
		{
			return _Side_Sell;
		}
		set
		{
			if (_Side_Sell != value)
			{
				_Side_Sell = value;
				OnPropertyChanged(nameof(Side_Sell));
			}
		}
	}

	private bool _IsCheckedImportWhiteList = false;
	public bool IsCheckedImportWhiteList
	{
		get
		{
			return _IsCheckedImportWhiteList;
		}
		set
		{
			if (_IsCheckedImportWhiteList != value)
			{
				_IsCheckedImportWhiteList = value;
				OnPropertyChanged(nameof(IsCheckedImportWhiteList));
			}
		}
	}

	/// <summary>
	/// Assigning a new list raises a notification, but adding or removing items in the existing
	/// list does not, since List&lt;T&gt; has no change events.
	/// </summary>
	private List<GYT0ImportWhiteListItem> _ImportWhiteList = new List<GYT0ImportWhiteListItem>();
	public List<GYT0ImportWhiteListItem> ImportWhiteList
	{
		get
		{
			return _ImportWhiteList;
		}
		set
		{
			if (_ImportWhiteList != value)
			{
				_ImportWhiteList = value;
				OnPropertyChanged(nameof(ImportWhiteList));
			}
		}
	}

	// 确保同名白名单内的数据一致时的同步锁
	public object SyncWhiteList = new object();

	private List<GYT0ImportWhiteListItem> _CustomWhiteList = new List<GYT0ImportWhiteListItem>();
	public List<GYT0ImportWhiteListItem> CustomWhiteList
	{
		get
		{
			return _CustomWhiteList;
		}
		set
		{
			if (_CustomWhiteList != value)
			{
				_CustomWhiteList = value;
				OnPropertyChanged(nameof(CustomWhiteList));
			}
		}
	}

	private List<GYT0ImportWhiteListItem> _FailWhiteList = new List<GYT0ImportWhiteListItem>();
	public List<GYT0ImportWhiteListItem> FailWhiteList
	{
		get
		{
			return _FailWhiteList;
		}
		set
		{
			if (_FailWhiteList != value)
			{
				_FailWhiteList = value;
				OnPropertyChanged(nameof(FailWhiteList));
			}
		}
	}

	/// <summary>
	/// CopyTo does not copy this list, so a target instance keeps its own.
	/// </summary>
	private List<GYT0ImportWhiteListItem> _RealWhiteList = new List<GYT0ImportWhiteListItem>();
	public List<GYT0ImportWhiteListItem> RealWhiteList
	{
		get
		{
			return _RealWhiteList;
		}
		set
		{
			if (_RealWhiteList != value)
			{
				_RealWhiteList = value;
				OnPropertyChanged(nameof(RealWhiteList));
			}
		}
	}

	private string _ExtAcct = string.Empty;
	public string ExtAcct
	{
		get
		{
			return _ExtAcct;
		}
		set
		{
			if (_ExtAcct != value)
			{
				_ExtAcct = value;
				OnPropertyChanged(nameof(ExtAcct));
			}
		}
	}

	private string _IntradayFinancingRate = "--";
	public string IntradayFinancingRate
	{
		get
		{
			return _IntradayFinancingRate;
		}
		set
		{
			if (_IntradayFinancingRate != value)
			{
				_IntradayFinancingRate = value;
				OnPropertyChanged(nameof(IntradayFinancingRate));
			}
		}
	}

	private string _OvernightFinancingRate = "--";
	public string OvernightFinancingRate
	{
		get
		{
			return _OvernightFinancingRate;
		}
		set
		{
			if (_OvernightFinancingRate != value)
			{
				_OvernightFinancingRate = value;
				OnPropertyChanged(nameof(OvernightFinancingRate));
			}
		}
	}

	private string _PenaltyRate = "--";

	public string PenaltyRate
	{
		get
		{
			return _PenaltyRate;
		}
		set
		{
			if (_PenaltyRate != value)
			{
				_PenaltyRate = value;
				OnPropertyChanged(nameof(PenaltyRate));
			}
		}
	}

	/// <summary>
	/// A null target is ignored. Values go through the target's setters, so the target raises its
	/// own notifications and runs its own buy-side syncing. BuyTradeSide is set before
	/// IsCheckedBuyTradeSide2 and BuyTradeSide2, so a source pair that is already synced arrives
	/// unchanged. OvernightExp, Cash, Trade_List, Market, Ticker, Side_Buy, Side_Sell and
	/// RealWhiteList are not copied.
	/// </summary>
	public void CopyTo(GYT0Param param)
	{
		if (param == null)
		{
			return;
		}

		// 把与界面相关的修改同时到local param中

		param.StartTime = StartTime;
		param.EndTime = EndTime;

		param.BuyTradeSide = BuyTradeSide;
		param.SellTradeSide = SellTradeSide;
		param.IsCheckedBuyTradeSide2 = IsCheckedBuyTradeSide2;
		param.BuyTradeSide2 = BuyTradeSide2;
		param.Remark = Remark;
		param.ExtraParam = ExtraParam;

		param.SummitAmountAlimit = SummitAmountAlimit;
		param.CaptialAmount = CaptialAmount;
		param.SubOrderMinAmount = SubOrderMinAmount;
		param.SubOrderMaxAmount = SubOrderMaxAmount;

		param.IsCheckedImportWhiteList = IsCheckedImportWhiteList;

		// Copying inside the lock takes a snapshot of the three lists. The target gets new List
		// objects, so later adds or removes on the source lists do not reach it, though the item
		// objects themselves are shared.
		lock (SyncWhiteList)
		{
			param.CustomWhiteList = new List<GYT0ImportWhiteListItem>(CustomWhiteList);
			param.FailWhiteList = new List<GYT0ImportWhiteListItem>(FailWhiteList);
			param.ImportWhiteList = new List<GYT0ImportWhiteListItem>(ImportWhiteList);
		}

		param.ExtAcct = ExtAcct;

		// Recomputes the flag on the target even when none of the buy-side setters saw a change
		// and so never called it.
		param.UpdateIsShowInterestRate();

		param.IntradayFinancingRate = IntradayFinancingRate;
		param.OvernightFinancingRate = OvernightFinancingRate;
		param.PenaltyRate = PenaltyRate;
	}
}
