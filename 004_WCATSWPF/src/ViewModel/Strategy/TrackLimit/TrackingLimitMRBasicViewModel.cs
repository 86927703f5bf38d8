/*
 * Holds the bindable parameters of an MR-style tracking-limit instance: symbol, account, account
 * type, strategy type, mark volume and a target. The target is either an amount or a volume, and
 * SwitchTargetTypeCommand toggles IsCurrentTargetAmt between the two. Tick size and lot size start
 * at defaults until they are set. The flag properties expose resource keys or "--" instead of
 * display text. CopyTo moves a subset of these values from one instance to another.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
	public class TrackingLimitMRBasicViewModel : BaseViewModel
	{
		/// <summary>
		/// Defaults to 0.01 until a symbol-specific tick size is set.
		/// </summary>
		private double _CurrentSymbolTickSize = 0.01;
		public double CurrentSymbolTickSize
		{
			get
			{
				return _CurrentSymbolTickSize;
			}
			set
			{
				if (_CurrentSymbolTickSize != value)
				{
					_CurrentSymbolTickSize = value;
					OnPropertyChanged("CurrentSymbolTickSize");
				}
			}
		}

		/// <summary>
		/// Defaults to 100 until a symbol-specific lot size is set.
		/// </summary>
		private double _CurrentSymbolLotSize = 100;
		public double CurrentSymbolLotSize
		{
			get
			{
				return _CurrentSymbolLotSize;
			}
			set
			{
				if (_CurrentSymbolLotSize != value)
				{
					_CurrentSymbolLotSize = value;
					OnPropertyChanged("CurrentSymbolLotSize");
				}
			}
		}

		public FocusManagerLogicBox FocusLogicBox { get; set; }

		private string symbol;
		public string Symbol
		{
			get { return symbol; }
			set
			{
				if (symbol != value)
				{
					symbol = value;
					OnPropertyChanged("Symbol");
				}
			}
		}

		private string acctType;
		public string AcctType
		{
			get { return acctType; }
			set
			{
				if (acctType != value)
				{
					acctType = value;
					OnPropertyChanged("AcctType");
				}
			}
		}

		private string account;
		public string Account
		{
			get { return account; }
			set
			{
				if (account != value)
				{
					account = value;
					OnPropertyChanged("Account");
				}
			}
		}

		private string strategyType;
		public string StrategyType
		{
			get { return strategyType; }
			set
			{
				if (strategyType != value)
				{
					strategyType = value;
					OnPropertyChanged("StrategyType");
				}
			}
		}

		private double markVol;
		public double MarkVol
		{
			get
			{
				return markVol;
			}
			set
			{
				if (markVol != value)
				{
					markVol = value;
					OnPropertyChanged("MarkVol");
				}
			}
		}

		private double targetAmt;
		public double TargetAmt
		{
			get
			{
				return targetAmt;
			}
			set
			{
				if (targetAmt != value)
				{
					targetAmt = value;
					OnPropertyChanged("TargetAmt");
				}
			}
		}

		private double targetVol;
		public double TargetVol
		{
			get
			{
				return targetVol;
			}
			set
			{
				if (targetVol != value)
				{
					targetVol = value;
					OnPropertyChanged("TargetVol");
				}
			}
		}

		/// <summary>
		/// True means TargetAmt is the active target, and false means TargetVol is. It starts on
		/// amount.
		/// </summary>
		private bool _IsCurrentTargetAmt = true;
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
					OnPropertyChanged("IsCurrentTargetAmt");
				}
			}
		}

		private System.Windows.Input.ICommand _SwitchTargetTypeCommand;
		public System.Windows.Input.ICommand SwitchTargetTypeCommand
		{
			get
			{
				if (_SwitchTargetTypeCommand == null)
				{
					// Flips between the amount target and the volume target. CanExecute always
					// returns true.
					_SwitchTargetTypeCommand = new RelayCommand(param =>
					{
						IsCurrentTargetAmt = !IsCurrentTargetAmt;
					},
						param => true);
				}
				return _SwitchTargetTypeCommand;
			}
		}

		private AlertOrOrderFlag alertOrOrderFlag;
		public AlertOrOrderFlag AlertOrOrderFlag
		{
			get
			{
				return alertOrOrderFlag;
			}
			set
			{
				if (alertOrOrderFlag != value)
				{
					alertOrOrderFlag = value;
					OnPropertyChanged("AlertOrOrderFlag");
				}
			}
		}

		private string alertOrOrderFlagText;
		public string AlertOrOrderFlagText
		{
			get
			{
				// The value is recomputed on every read and is a resource key, not display text.
				// Alert maps to Res_Alert, and every other flag value maps to Res_PlaceOrder.
				alertOrOrderFlagText = AlertOrOrderFlag == AlertOrOrderFlag.Alert ? "Res_Alert" : "Res_PlaceOrder";
				return alertOrOrderFlagText;
			}
		}

		private bool _IsValid = false;
		public bool IsValid
		{
			get
			{
				return _IsValid;
			}
			set
			{
				if (_IsValid != value)
				{
					_IsValid = value;
					OnPropertyChanged("IsValid");
				}
			}
		}

		private bool _IsNeedToShow = true;
		public bool IsNeedToShow
		{
			get
			{
				return _IsNeedToShow;
			}
			set
			{
				if (_IsNeedToShow != value)
				{
					_IsNeedToShow = value;
					OnPropertyChanged("IsNeedToShow");
				}
			}
		}

		private string orderFlag;
		public string OrderFlag
		{
			get
			{
				return orderFlag;
			}
			set
			{
				if (orderFlag != value)
				{
					orderFlag = value;
					OnPropertyChanged("OrderFlag");
					// OrderFlagText is derived from OrderFlag, so its change is raised as well.
					OnPropertyChanged("OrderFlagText");
				}
			}
		}

		private string alertFlag;
		public string AlertFlag
		{
			get
			{
				return alertFlag;
			}
			set
			{
				if (alertFlag != value)
				{
					alertFlag = value;
					OnPropertyChanged("AlertFlag");
				}
			}
		}

		public string OrderFlagText
		{
			get
			{
				// A null, empty or whitespace OrderFlag gives "--". Exactly "0" gives Res_NoOrder,
				// and any other value, such as "1", gives Res_OrderPlaced.
				if (!OrderFlag.IsNullOrEmptyOrWhiteSpace())
				{
					return OrderFlag == "0" ? "Res_NoOrder" : "Res_OrderPlaced";
				}
				else
				{
					return "--";
				}
			}
		}

		private string bid1PriceString;
		public string Bid1PriceString
		{
			get
			{
				return bid1PriceString;
			}
			set
			{
				if (bid1PriceString != value)
				{
					bid1PriceString = value;
					OnPropertyChanged("Bid1PriceString");
				}
			}
		}

		private int bid1Vol;
		public int Bid1Vol
		{
			get
			{
				return bid1Vol;
			}
			set
			{
				if (bid1Vol != value)
				{
					bid1Vol = value;
					OnPropertyChanged("Bid1Vol");
				}
			}
		}

		/// <summary>
		/// This uses only its two arguments, not the instance it is called on. If either argument
		/// is null, nothing happens. Tick size, lot size, FocusLogicBox, OrderFlag, AlertFlag,
		/// Bid1PriceString and Bid1Vol are not copied.
		/// </summary>
		public void CopyTo(TrackingLimitMRBasicViewModel source, TrackingLimitMRBasicViewModel target)
		{
			if (target != null && source != null)
			{
				// A null Account, AcctType or StrategyType on the source keeps the target's
				// existing value, but Symbol is copied even when it is null.
				target.Account = source.Account == null ? target.Account : source.Account;
				target.AcctType = source.AcctType == null ? target.AcctType : source.AcctType;
				target.AlertOrOrderFlag = source.AlertOrOrderFlag;
				target.IsNeedToShow = source.IsNeedToShow;
				target.IsValid = source.IsValid;
				target.MarkVol = source.MarkVol;
				target.StrategyType = source.StrategyType == null ? target.strategyType : source.strategyType;
				target.Symbol = source.Symbol;
				// Only the active target kind is copied, Amt or Vol per the source flag, and the
				// target takes the source's IsCurrentTargetAmt.
				target.IsCurrentTargetAmt = source.IsCurrentTargetAmt;
				// For example, if the source has IsCurrentTargetAmt false and TargetVol 500, the
				// target gets TargetVol 500 and keeps its previous TargetAmt.
				if (source.IsCurrentTargetAmt)
				{
					target.TargetAmt = source.TargetAmt;
				}
				else
				{
					target.TargetVol = source.TargetVol;
				}
			}
		}
	}
}
