/*
 * Small bindable items that back selection lists for the credit close-position screens: stock
 * accounts, compact types, order types, operate types, positions and account types. Each stores
 * raw codes and raises a property change only when a value really changes. Display text is derived
 * on read, mostly by looking the code up in a WConst map, and ToString returns that text so list
 * controls show it.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
	public class StockAccountViewModel : BindableBase
	{
		public string StockAccount
		{
			get
			{
				return _StockAccount;
			}
			set
			{
				if (_StockAccount != value)
				{
					_StockAccount = value;
					this.OnPropertyChanged("StockAccount");
				}
			}
		}

		public string MainFlag
		{
			get
			{
				return _MainFlag;
			}
			set
			{
				if (_MainFlag != value)
				{
					_MainFlag = value;
					this.OnPropertyChanged("MainFlag");
				}
			}
		}

		public string Exchange
		{
			get
			{
				return _Exchange;
			}
			set
			{
				if (_Exchange != value)
				{
					_Exchange = value;
					this.OnPropertyChanged("Exchange");
				}
			}
		}

		/// <summary>
		/// Joins account, mapped main flag and exchange with single spaces. Changing any of those
		/// three raises no notification for this combined property.
		/// </summary>
		public string StockAccountWithMainFlag
		{
			get
			{
				return StockAccount + " " + WConst.CreditAlgoCloseMainFlagMap[MainFlag] + " " + Exchange;
			}
		}

		public override string ToString()
		{
			return StockAccountWithMainFlag;
		}

		private string _StockAccount = string.Empty;
		private string _MainFlag = string.Empty;
		private string _Exchange = string.Empty;
	}

	public class CompactTypeViewModel : BindableBase
	{
		public string CompactType
		{
			get
			{
				return _CompactType;
			}
			set
			{
				if (_CompactType != value)
				{
					_CompactType = value;
					this.OnPropertyChanged("CompactType");
				}
			}
		}

		public string CompactTypeDesc
		{
			get
			{
				return WConst.CreditAlgoCloseCompactTypeMap[CompactType];
			}
		}

		public override string ToString()
		{
			return CompactTypeDesc;
		}

		private string _CompactType = string.Empty;
	}

	public class OrderTypeViewModel : BindableBase
	{
		public string OrderType
		{
			get
			{
				return _OrderType;
			}
			set
			{
				if (_OrderType != value)
				{
					_OrderType = value;
					this.OnPropertyChanged("OrderType");
				}
			}
		}

		public string OrderTypeDesc
		{
			get
			{
				return WConst.CreditAlgoCloseOrderTypeMap[OrderType];
			}
		}

		public override string ToString()
		{
			return OrderTypeDesc;
		}

		private string _OrderType = string.Empty;
	}

	public class OperateTypeViewModel : BindableBase
	{
		public string OperateType
		{
			get
			{
				return _OperateType;
			}
			set
			{
				if (_OperateType != value)
				{
					_OperateType = value;
					this.OnPropertyChanged("OperateType");
				}
			}
		}

		/// <summary>
		/// The three operate codes map to CBC, CS and CSC, the same side codes the add view model
		/// offers for the A5CreditAlgoClose page; any other code gives an empty string.
		/// </summary>
		public string Entrust_bs
		{
			get
			{
				switch (OperateType)
				{
					case "MQHQ":
						return "CBC";
					case "MQCK":
						return "CS";
					case "MQHK":
						return "CSC";
					default:
						return "";
				}
			}
		}
		/// <summary>
		/// Each of the three known operate codes gives "0" here and "7" in Entrust_type, and any
		/// other code gives an empty string in both.
		/// </summary>
		public string Entrust_prop
		{
			get
			{
				switch (OperateType)
				{
					case "MQHQ":
					case "MQCK":
					case "MQHK":
						return "0";
					default:
						return "";
				}
			}
		}
		public string Entrust_type
		{
			get
			{
				switch (OperateType)
				{
					case "MQHQ":
					case "MQCK":
					case "MQHK":
						return "7";
					default:
						return "";
				}
			}
		}

		/// <summary>
		/// Unlike the entrust properties, this looks the code up in a WConst map instead of using a
		/// switch with an empty default.
		/// </summary>
		public string OperateTypeDesc
		{
			get
			{
				return WConst.CreditAlgoCloseOperateTypeMap[OperateType];
			}
		}

		public override string ToString()
		{
			return OperateTypeDesc;
		}

		private string _OperateType = string.Empty;
	}

	public class PositionViewModel : BindableBase
	{
		public string FullSymbol
		{
			get
			{
				return _FullSymbol;
			}
			set
			{
				if (_FullSymbol != value)
				{
					_FullSymbol = value;
					this.OnPropertyChanged("FullSymbol");
				}
			}
		}

		public string EnabledQty
		{
			get
			{
				return _EnabledQty;
			}
			set
			{
				if (_EnabledQty != value)
				{
					_EnabledQty = value;
					this.OnPropertyChanged("EnabledQty");
				}
			}
		}

		public string Exchange
		{
			get
			{
				return _Exchange;
			}
			set
			{
				if (_Exchange != value)
				{
					_Exchange = value;
					this.OnPropertyChanged("Exchange");
				}
			}
		}

		/// <summary>
		/// Shows the symbol with its exchange removed, the commodity name and the enabled quantity,
		/// separated by two spaces.
		/// </summary>
		public string ItemDesc
		{
			get
			{
				return $"{WHelper.RipExchange(FullSymbol)}  {WHelper.GetCommodityName(FullSymbol)}  {EnabledQty}";
			}
		}

		public override string ToString()
		{
			return ItemDesc;
		}

		private string _FullSymbol = string.Empty;
		private string _EnabledQty = string.Empty;
		private string _Exchange = string.Empty;
		/// <summary>
		/// A public field, not a property, so updates raise no change notification; NaN marks "no
		/// price set yet".
		/// </summary>
		public double lastPrice = Double.NaN;
	}

	/// <summary>
	/// Derives from BaseViewModel, not BindableBase like the other items, and maps the code through
	/// WConst.AlgoCloseAccountTypeMap.
	/// </summary>
	public class AccountTypeViewModel : BaseViewModel
	{
		public string AccountType
		{
			get
			{
				return _AccountType;
			}
			set
			{
				if (_AccountType != value)
				{
					_AccountType = value;
					this.OnPropertyChanged("AccountType");
				}
			}
		}

		public string AccountTypeDesc
		{
			get
			{
				return WConst.AlgoCloseAccountTypeMap[AccountType];
			}
		}

		public override string ToString()
		{
			return AccountTypeDesc;
		}

		private string _AccountType = string.Empty;
	}
}
