/*
 * Holds the inputs for one credit close-position algorithm order: account, symbol, trade side, a
 * target quantity or amount, and a set of algorithm parameters. The constructor seeds these from a
 * string dictionary and a source parameter view model, and it picks the allowed trade sides from
 * the text of the calling page. UpdateCreditCloseInstanceCommand raises UpdateInstanceParamEvent
 * and then closes the view. StartAlgo can run a trade-service pre-check through
 * CATSTradeSvcRccAdapter first. It then builds an AlgoInstanceViewModel from the current values
 * and starts it, and results reach the caller through the callback.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{

	public class CreditAlgoCloseAddViewModel : CloseableViewModel
	{

		#region 属性
		private string _Account = string.Empty;
		public string Account
		{
			get
			{
				return _Account;
			}
			set
			{
				_Account = value;
				this.OnPropertyChanged("Account");
			}
		}

		private string _AccountType = string.Empty;
		public string AccountType
		{
			get
			{
				return _AccountType;
			}
			set
			{
				_AccountType = value;
				this.OnPropertyChanged("AccountType");
			}
		}

		private string _SymbolFull = string.Empty;
		public string SymbolFull
		{
			get
			{
				return _SymbolFull;
			}
			set
			{
				_SymbolFull = value;
				this.OnPropertyChanged("SymbolFull");
			}
		}

		private string _TradeSide = string.Empty;
		public string TradeSide
		{
			get
			{
				return _TradeSide;
			}
			set
			{
				_TradeSide = value;
				this.OnPropertyChanged("TradeSide");
			}
		}

		/// <summary>
		/// Plain pass-through values with no change notification; StartAlgo copies both onto the
		/// algorithm instance.
		/// </summary>
		public string SourceChannel { get; set; } = string.Empty;
		public string SourceID { get; set; } = string.Empty;

		/// <summary>
		/// Only the constructor assigns this list, so it stays null when the page text matches none
		/// of the known names.
		/// </summary>
		private IEnumerable<string> _TradeSideList;
		public IEnumerable<string> TradeSideList
		{
			get
			{
				return _TradeSideList;
			}
			private set
			{
				if (_TradeSideList != value)
				{
					_TradeSideList = value;
					this.OnPropertyChanged("TradeSideList");
				}
			}
		}

		/// <summary>
		/// TargetQty and TargetAmt are alternatives; StartAlgo uses TargetQty whenever it is above
		/// zero and falls back to TargetAmt otherwise.
		/// </summary>
		private long _TargetQty = 0;
		public long TargetQty
		{
			get
			{
				return _TargetQty;
			}
			set
			{
				_TargetQty = value;
				this.OnPropertyChanged("TargetQty");
			}
		}

		private double _TargetAmt = 0;
		public double TargetAmt
		{
			get
			{
				return _TargetAmt;
			}
			set
			{
				if (_TargetAmt != value)
				{
					_TargetAmt = value;
					this.OnPropertyChanged("TargetAmt");
				}
			}
		}

		private AlgoParamViewModel _AlgoParam;
		public AlgoParamViewModel AlgoParam
		{
			get
			{
				return _AlgoParam;
			}
			set
			{
				_AlgoParam = value;
				this.OnPropertyChanged("AlgoParam");
			}
		}

		private bool _CanBaseParamChange;
		public bool CanBaseParamChange
		{
			get
			{
				return _CanBaseParamChange;
			}
			set
			{
				_CanBaseParamChange = value;
				this.OnPropertyChanged("CanBaseParamChange");
			}
		}

		private bool _IsUpdateInstanceParam;
		public bool IsUpdateInstanceParam
		{
			get
			{
				return _IsUpdateInstanceParam;
			}
			set
			{
				_IsUpdateInstanceParam = value;
				this.OnPropertyChanged("IsUpdateInstanceParam");
			}
		}

		private bool _IsManipulationEnable;

		public bool IsManipulationEnable
		{
			get
			{
				return _IsManipulationEnable;
			}
			set
			{
				if (_IsManipulationEnable != value)
				{
					_IsManipulationEnable = value;
					this.OnPropertyChanged("IsManipulationEnable");
				}
			}
		}

		/// <summary>
		/// Selects which target the command's CanExecute checks: the amount when true, the quantity
		/// when false.
		/// </summary>
		private bool _IsCurrentTargetAmt;
		public bool IsCurrentTargetAmt
		{
			get
			{
				return _IsCurrentTargetAmt;
			}
			set
			{
				if (_IsCurrentTargetAmt != value)
				{
					_IsCurrentTargetAmt = value;
					this.OnPropertyChanged("IsCurrentTargetAmt");
				}
			}
		}

		/// <summary>
		/// Raised by UpdateCreditCloseInstanceCommand before the view closes, so subscribers can
		/// still read this view model's values.
		/// </summary>
		public event EventHandler UpdateInstanceParamEvent;

		private ICommand _UpdateCreditCloseInstanceCommand;
		public ICommand UpdateCreditCloseInstanceCommand
		{
			get
			{
				if (_UpdateCreditCloseInstanceCommand == null)
				{
					// Created on first access and reused after that. Example: with
					// IsCurrentTargetAmt true and TargetAmt 0, the command is disabled even when
					// TargetQty is 100.
					_UpdateCreditCloseInstanceCommand = new RelayCommand(
						param =>
						{
							if (UpdateInstanceParamEvent != null)
							{
								UpdateInstanceParamEvent(this, new EventArgs());
							}
							CloseCommand.Execute(null);
						},
						param => (IsCurrentTargetAmt ? (TargetAmt > 0) : (TargetQty > 0)) && AlgoParam.IsValid
					);
				}

				return _UpdateCreditCloseInstanceCommand;
			}
		}
		#endregion 属性

		#region 构造


		/// <summary>
		/// The dictionary must contain the account, accountType, symbolFull and tradeSide keys,
		/// because the Dictionary indexer throws KeyNotFoundException for a missing key.
		/// </summary>
		public CreditAlgoCloseAddViewModel(Dictionary<string, string> param, AlgoParamViewModel algoParam, object viewPage = null)
		{
			if (viewPage != null)
			{
				// The page is matched by its ToString text, so any object whose string form equals
				// one of these names selects that side list.
				if (viewPage.ToString() == "A5CreditAlgoClose")
				{
					this.TradeSideList = new List<string>() { "CBC", "CS", "CSC" };
				}
				else if (viewPage.ToString() == "A5TradeSvc" || viewPage.ToString() == "TradeSvc")
				{
					this.TradeSideList = new List<string>() { "1", "2" };
				}
				else if (viewPage.ToString() == "A5PledgeAlgoClose" || viewPage.ToString() == "PledgeAlgoClose")
				{
					this.TradeSideList = new List<string>() { "2" };
				}
			}
			else
			{
				// With no page given, the default list is C, 2 and D.
				this.TradeSideList = new List<string>() { "C", "2", "D" };
			}
			this.Account = param["account"];
			this.AccountType = param["accountType"];
			this.SymbolFull = param["symbolFull"];
			// targetQty takes precedence, and targetAmt is read only when targetQty is absent.
			// Reading targetAmt also switches the view to amount mode.
			if (param.ContainsKey("targetQty"))
			{
				this.TargetQty = (param["targetQty"].ToLong(-1L));
			}
			else if (param.ContainsKey("targetAmt"))
			{
				this.TargetAmt = (param["targetAmt"].ToDouble(-1));
				this.IsCurrentTargetAmt = true;
			}
			// An explicit IsCurrentTargetAmt entry overrides the flag set above. Example:
			// targetAmt plus IsCurrentTargetAmt "false" leaves the amount stored while the command
			// checks TargetQty.
			if (param.ContainsKey("IsCurrentTargetAmt"))
			{
				this.IsCurrentTargetAmt = (param["IsCurrentTargetAmt"].ToBoolean(false));
			}
			this.TradeSide = param["tradeSide"];
			// A new parameter object is used, so the source's InputParam collection is not
			// modified. Entries are added as each item's Copy() result, not as the source items
			// themselves.
			this.AlgoParam = new AlgoParamViewModel();
			if (algoParam != null)
			{
				this.AlgoParam.SelectAlgoByID(algoParam.AlgoId);
				if (algoParam.InputParam != null && this.AlgoParam.InputParam != null)
				{
					// Whatever InputParam holds after SelectAlgoByID is replaced. The
					// A5OPRIpawnSell marker is added first with value "1" whenever the key is
					// present, and the key's own value is not read.
					this.AlgoParam.InputParam.Clear();
					if (param.ContainsKey("A5OPRIpawnSell"))
					{
						this.AlgoParam.InputParam.Add(new DataModel.Strategy.StringAlgoParameter() { ParamName = "A5OPRIpawnSell", StringValue = "1" });
					}
					this.AlgoParam.InputParam.AddRange(algoParam.InputParam.Select(x => x.Copy()).ToList());
				}
			}

		}

		#endregion 构造

		#region 方法
		/// <summary>
		/// With chkRcc false the pre-check is skipped entirely; the other string arguments are
		/// applied only when non-empty.
		/// </summary>
		public void StartAlgo(Action<bool, string> callback = null, bool chkRcc = false, string acctName = "", string stockAccount = "", string extOrderParam = "")
		{
			if (chkRcc)
			{
				// Each lookup takes the first parameter with that name; a missing parameter yields
				// null through the dynamic null-conditional access.
				string limitPrice = (this.AlgoParam.InputParam.Where(x => x.ParamName == "limitPrice").FirstOrDefault() as dynamic)?.StringValue;
				string dBeginDate = (this.AlgoParam.InputParam.Where(x => x.ParamName == "beginDate").FirstOrDefault() as dynamic)?.StringValue;
				string dEndDate = (this.AlgoParam.InputParam.Where(x => x.ParamName == "endDate").FirstOrDefault() as dynamic)?.StringValue;
				string dBeginTime = "";
				// beginTime is preferred, startTime is the fallback, and the value stays empty
				// when neither exists.
				if ((this.AlgoParam.InputParam.Where(x => x.ParamName == "beginTime").FirstOrDefault() as dynamic) != null)
				{
					dBeginTime = (this.AlgoParam.InputParam.Where(x => x.ParamName == "beginTime").FirstOrDefault() as dynamic)?.StringValue;
				}
				else if ((this.AlgoParam.InputParam.Where(x => x.ParamName == "startTime").FirstOrDefault() as dynamic) != null)
				{
					dBeginTime = (this.AlgoParam.InputParam.Where(x => x.ParamName == "startTime").FirstOrDefault() as dynamic)?.StringValue;
				}
				string dEndTime = (this.AlgoParam.InputParam.Where(x => x.ParamName == "endTime").FirstOrDefault() as dynamic)?.StringValue;
				// An absent flag defaults to true here, while the next flag stays null when
				// absent, so the check item can tell "not supplied" apart from false.
				bool isDownOrUpStopStockNotTrade = true;
				if ((this.AlgoParam.InputParam.Where(x => x.ParamName == "isDownOrUpStopStockNotTrade").FirstOrDefault() as dynamic) != null)
				{
					isDownOrUpStopStockNotTrade = this.AlgoParam.InputParam.Where(x => x.ParamName == "isDownOrUpStopStockNotTrade").FirstOrDefault().StringValue.ToBoolean(false);
				}
				bool? isDownStopNotSellOrUpStopNotBuy = null;
				if ((this.AlgoParam.InputParam.Where(x => x.ParamName == "isDownStopNotSellOrUpStopNotBuy").FirstOrDefault() as dynamic) != null)
				{
					isDownStopNotSellOrUpStopNotBuy = this.AlgoParam.InputParam.Where(x => x.ParamName == "isDownStopNotSellOrUpStopNotBuy").FirstOrDefault().StringValue.ToBoolean(false);
				}

				// Order quantity for the check comes from TargetQty, or is derived from the
				// amount. Example: TargetAmt 100000, last price 10, multiplier 100 gives 100000 /
				// 10 / 100 = 100. It stays 0 when the price is not positive or the multiplier is
				// 0, which avoids dividing by zero.
				double OrderQty = 0;
				if (TargetQty > 0)
				{
					OrderQty = TargetQty;
				}
				else
				{
					double multiplier = CATSBizBase.GetCommodityMultiplier(SymbolFull);
					var lastPrice = WHelper.GetCommodityLastPrice(SymbolFull);
					if (lastPrice > 0 && multiplier != 0)
					{
						OrderQty = (double)TargetAmt / lastPrice / multiplier;
					}
				}
				TradeSvcCheckItem evt = new TradeSvcCheckItem()
				{
					acctType = AccountType,
					acct = Account,
					acctName = acctName,
					symbol = SymbolFull,
					tradeSide = TradeSide,
					limitPrice = limitPrice,
					orderQty = OrderQty,
					algoBeginDate = dBeginDate,
					algoEndDate = dEndDate,
					algoBeginTime = dBeginTime,
					algoEndTime = dEndTime,
					isDownOrUpStopStockNotTrade = isDownOrUpStopStockNotTrade,
					isAlgo = true,
					isAlgoUpdate = false,
					instanceId = "",
					isDownStopNotSellOrUpStopNotBuy = isDownStopNotSellOrUpStopNotBuy
				};
				// A non-zero result aborts before any instance is created, and the callback
				// receives false with the adapter's message for that code.
				int checkRtn = CATSTradeSvcRccAdapter.GetInstance().CheckTradeSvcRcc(evt);
				if (checkRtn != 0)
				{
					callback?.Invoke(false, CATSTradeSvcRccAdapter.GetInstance().GetErrMsg(checkRtn));
					return;
				}
			}
			AlgoInstanceViewModel algoInstance = new AlgoInstanceViewModel();
			algoInstance.Account = this.Account;
			algoInstance.AccountType = this.AccountType;
			algoInstance.SymbolFull = this.SymbolFull;
			algoInstance.TradeSide = this.TradeSide;
			algoInstance.SourceChannel = this.SourceChannel;
			algoInstance.SourceID = this.SourceID;
			// Exactly one target is copied, with the same quantity-first rule as the pre-check.
			if (TargetQty > 0)
			{
				algoInstance.TargetQty = TargetQty;
			}
			else
			{
				algoInstance.TargetAmt = TargetAmt;
			}

			// The instance receives a reference to this view model's AlgoParam object, not a
			// separate object.
			algoInstance.AlgoParam = this.AlgoParam;
			if (!string.IsNullOrEmpty(stockAccount))
			{
				algoInstance.StockAcct = stockAccount;
			}
			if (!string.IsNullOrEmpty(extOrderParam))
			{
				algoInstance.ExtOrderParam = extOrderParam;
			}

			// Start success or failure is reported through the same callback used for a failed
			// pre-check.
			algoInstance.DoStart(callback);
		}
		#endregion 方法
	}
}
