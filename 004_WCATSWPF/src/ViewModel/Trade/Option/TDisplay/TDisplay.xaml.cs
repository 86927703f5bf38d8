/*
 * Supplies the data behind an option quote board: the columns shown for each option, the list of
 * underlyings that have options, and which underlying is selected. The static constructor of
 * TDisplayUtils groups commodities of type CATSBizBase.COM_TYPE_SO by underlying. On first load,
 * TDisplayComprehensiveViewModel passes each of those underlyings to AppendUnderlying, which
 * subscribes quote and bid/ask data and selects the first entry added. Each selection change then
 * rebuilds FSViewModel around the chosen quote. GetShowFields decides how many columns fit a given
 * width and spreads any spare width across them. normdist gives the normal density or an
 * approximate cumulative probability.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using static WCATSWPF.ViewModel.Trade.Option.TDisplay.TDisplayViewModel;

namespace WCATSWPF.ViewModel.Trade.Option.TDisplay
{
    /// <summary>
    /// One bindable column cell; ValueType says which quote field the column shows, and
    /// GetShowFields fills in the width, title text and brushes.
    /// </summary>
    public class TDisplayCell : BindableBase
    {
        private double _Width;
        private Brush _Background;
        private Brush _Foreground;
        private string _Text;
        public TDisplayValueEnum ValueType { get; set; }
        public double Width { get => _Width; set { UpdateProperty(ref _Width, value); } }
        public Brush Background { get => _Background; set { UpdateProperty(ref _Background, value); } }
        public Brush Foreground { get => _Foreground; set { UpdateProperty(ref _Foreground, value); } }
        public string Text { get => _Text; set { UpdateProperty(ref _Text, value); } }
        public TDisplayCell(TDisplayValueEnum valueType)
        {
            ValueType = valueType;
        }
    }
    /// <summary>
    /// Holds the underlyings that have options, the quote subscriptions for each, and the selected
    /// one; changing CurrentSelectedMD is what drives TDisplayVM and FSViewModel.
    /// </summary>
    public class TDisplayComprehensiveViewModel : FloatableViewModel
    {
        /// <summary>
        /// Keeps the quote and bid/ask subscriptions of one underlying together so DeleteUnderlying
        /// can release both.
        /// </summary>
        public class MDWrapper
        {
            public CommonMDViewModel MD { get; private set; }
            public BidAskBookViewModel BidAsk { get; private set; }
            public MDWrapper(CommonMDViewModel md, BidAskBookViewModel bidAsk)
            {
                MD = md;
                BidAsk = bidAsk;
            }
        }
        /// <summary>
        /// Its Underlying is set from the selection in the PropertyChanged handler, or to an empty
        /// string when nothing is selected.
        /// </summary>
        public TDisplayViewModel TDisplayVM { get; private set; } = new TDisplayViewModel();
        private MDWrapper _CurrentSelectedMD;
        public MDWrapper CurrentSelectedMD { get => _CurrentSelectedMD; set { UpdateProperty(ref _CurrentSelectedMD, value); } }
        private FSViewModel _fsviewmodel;
        public FSViewModel FSViewModel { get => _fsviewmodel; set { if (_fsviewmodel != value) { _fsviewmodel = value; OnPropertyChanged(nameof(FSViewModel)); } } }
        /// <summary>
        /// Both collections are exposed as IEnumerable but are ObservableCollection instances;
        /// AppendUnderlying and DeleteUnderlying cast them back to add and remove, keeping one
        /// symbol entry per wrapper entry.
        /// </summary>
        public IEnumerable<String> UnderlyingSymbols { get; private set; } = new ObservableCollection<String>();
        public IEnumerable<MDWrapper> UnderlyingMDs { get; private set; } = new ObservableCollection<MDWrapper>();
        public override int LayoutRegionCount => 3;
        /// <summary>
        /// Default size of the region that holds FSViewModel, 600 by 300; both can be rebound.
        /// </summary>
        private GridLength _FSWidth = new GridLength(600.0);
        public GridLength FSWidth { get => _FSWidth; set { UpdateProperty(ref _FSWidth, value); } }
        private GridLength _FSHeight = new GridLength(300.0);
        public GridLength FSHeight { get => _FSHeight; set { UpdateProperty(ref _FSHeight, value); } }

        public TDisplayComprehensiveViewModel() : base()
        {
            // Listening to its own change events lets any setter of CurrentSelectedMD trigger the
            // FSViewModel rebuild below.
            PropertyChanged += TDisplayComprehensiveViewModel_PropertyChanged;
            LayoutInvisible();
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            // Feeds every underlying found in the option map through AppendUnderlying, so its
            // duplicate and has-options checks still apply, and the first one added becomes
            // selected.
            TDisplayUtils.GetUnderlyings().ForEach(x => AppendUnderlying(x));
        }

        private void TDisplayComprehensiveViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CurrentSelectedMD))
            {
                // An empty string, not null, is passed when the selection is cleared.
                TDisplayVM.Underlying = CurrentSelectedMD != null ? CurrentSelectedMD.MD.SymbolFull : string.Empty;
                if (FSViewModel != null)
				{
                    // Clears the old view model's quote link before it is replaced, so that view
                    // model no longer holds the previous underlying's quote.
                    FSViewModel.Adapter.MDViewModel = null;
                }
                if (CurrentSelectedMD != null)
				{
                    // A new FSViewModel is built for each selection, not reused; its adapter is
                    // pointed at the selected quote only after it is assigned.
                    FSViewModel = new FSViewModel(new Common.StockInfo(CurrentSelectedMD.MD.SymbolFull));
                    FSViewModel.Adapter.MDViewModel = CurrentSelectedMD.MD;
                }
                else
				{
                    FSViewModel = null;
				}
            }
        }
        //////////////////////////////////////////////////////
        /// Public API
        /// <summary>
        /// 添加标的物
        /// </summary>
        /// <param name="symbol"></param>
        public void AppendUnderlying(string symbol)
        {
            // Ignores symbols already listed and symbols with no options in the map; otherwise it
            // subscribes quotes and bid/ask for the symbol and appends one entry to each
            // collection.
            if (((ObservableCollection<String>)UnderlyingSymbols).Contains(symbol))
            {
                return;
            }
            if (!TDisplayUtils.HasOptions(symbol))
            {
                return;
            }
            ((ObservableCollection<String>)UnderlyingSymbols).Add(symbol);
            ((ObservableCollection<MDWrapper>)UnderlyingMDs).Add(new MDWrapper(CATSQueryMDAdapter.SubCommonMD(symbol), CATSQueryMDAdapter.SubBidAsk(symbol)));
            // Only the first entry to be added selects itself, so later additions leave the
            // current selection alone; after all entries are deleted, the next one added is
            // selected again.
            if (((ObservableCollection<MDWrapper>)UnderlyingMDs).Count == 1)
            {
                CurrentSelectedMD = ((ObservableCollection<MDWrapper>)UnderlyingMDs)[0];
            }
        }
        /// <summary>
        /// 删除标的物
        /// </summary>
        /// <param name="symbol"></param>
        public void DeleteUnderlying(string symbol)
        {
            // Does nothing for a symbol that is not listed.
            if (!((ObservableCollection<String>)UnderlyingSymbols).Contains(symbol))
            {
                return;
            }
            ((ObservableCollection<String>)UnderlyingSymbols).Remove(symbol);
            // Matches on MD.SymbolFull, so the wrapper is found only if the subscribed quote
            // reports the same string that was passed in; if none matches, the symbol is removed
            // but no subscription is released.
            var w = UnderlyingMDs.FirstOrDefault(x => x.MD.SymbolFull == symbol);
            if (w != null)
            {
                CATSQueryMDAdapter.UnSubCommonMD(w.MD);
                CATSQueryMDAdapter.UnSubBidAsk(w.BidAsk);
                ((ObservableCollection<MDWrapper>)UnderlyingMDs).Remove(w);
            }
        }
    }
    /// <summary>
    /// 左右两边用的，左右两边是一一匹配，所以直接用一个类来代表一排
    /// </summary>
    public class TDisplayPairInfo : BindableBase
    {
        /// <summary>
        /// One row of the board: a call and a put that share the same expiry text and strike price;
        /// IsLastInMoneyCall is only stored here and is set by other code.
        /// </summary>
        private string _EndDate = string.Empty;
        private double _StrikePrice;
        private bool _IsLastInMoneyCall;
        private OptionTDisplayInfo _CallInfo;
        private OptionTDisplayInfo _PutInfo;
        public double StrikePrice { get => _StrikePrice; set { UpdateProperty(ref _StrikePrice, value); } }
        public OptionTDisplayInfo CallInfo { get => _CallInfo; set { UpdateProperty(ref _CallInfo, value); } }
        public OptionTDisplayInfo PutInfo { get => _PutInfo; set { UpdateProperty(ref _PutInfo, value); } }
        public string EndDate { get => _EndDate; set { UpdateProperty(ref _EndDate, value); } }
        public bool IsLastInMoneyCall
        {
            get => _IsLastInMoneyCall;
            set { UpdateProperty(ref _IsLastInMoneyCall, value); }
        }
        public TDisplayPairInfo(string endDate, double strikePrice)
        {
            EndDate = endDate;
            StrikePrice = strikePrice;
        }
    }
    public class TDisplayUtils
	{
		/// <summary>
		/// Per-field minimum widths for Chinese and for other locales, the column title per field,
		/// and the options grouped by underlying; all are filled once in the static constructor.
		/// </summary>
		private static Dictionary<TDisplayValueEnum, double> _DicDisplayMinWidths;
		private static Dictionary<TDisplayValueEnum, double> _EnDicDisplayMinWidths;
		private static Dictionary<TDisplayValueEnum, string> _DicDisplayEnumToText;
		private static Dictionary<string, List<Commodity>> _UnderlyingToOptionsDic;

		/// <summary>
		/// 这是获取用于展示查询的栏目最小宽度的，用于决定展示多少栏
		/// </summary>
		/// <param name="valueType"></param>
		/// <returns></returns>
		public static double GetEnumMinWidth(TDisplayValueEnum valueType)
		{
			// The locale picks the table; a field missing from it gets width 0.
			if (LocalizationHelper.Singleton.IsChs)
			{
				if (!_DicDisplayMinWidths.ContainsKey(valueType))
				{
					return 0;
				}
				return _DicDisplayMinWidths[valueType];
			}
			else
			{
				if (!_EnDicDisplayMinWidths.ContainsKey(valueType))
				{
					return 0;
				}
				return _EnDicDisplayMinWidths[valueType];
			}
		}

		/// <summary>
		/// 获取用于展示栏目所要展示的标题
		/// </summary>
		/// <param name="valueType"></param>
		/// <returns></returns>
		public static string GetEnumText(TDisplayValueEnum valueType)
		{
			// Returns the stored string as is; for most fields this is a Res_ key and for the
			// Greeks the plain name, and no lookup is done here.
			if (!_DicDisplayEnumToText.ContainsKey(valueType))
			{
				return string.Empty;
			}
			return _DicDisplayEnumToText[valueType];
		}

		/// <summary>
		/// 获取显示栏目的次序
		/// </summary>
		/// <returns></returns>
		public static List<TDisplayValueEnum> GetEnumShowSequence()
		{
			// A new list is built on each call, so GetShowFields can trim it without affecting
			// later calls.
			return new List<TDisplayValueEnum>()
			{
				TDisplayValueEnum.LastPrice, //最新价
				TDisplayValueEnum.ZDF,      //涨跌幅
				TDisplayValueEnum.Bid1Price,  //买一价
				TDisplayValueEnum.Ask1Price,  //卖一价
				TDisplayValueEnum.TotalVolume,  //总量
				TDisplayValueEnum.Volatility,   //波动率
				TDisplayValueEnum.OpenInterest, //未平仓
				TDisplayValueEnum.PremiumRate,//溢价率
				TDisplayValueEnum.TotalTurnover,//总金额
				TDisplayValueEnum.InTheMoneyValue,//内涵价值
				TDisplayValueEnum.InTheMoneyRate,//虚实度
				TDisplayValueEnum.TimeValue,//时间价值
				TDisplayValueEnum.Leverage,  //杠杆
				TDisplayValueEnum.ActualLeverage,//实际杠杆
				TDisplayValueEnum.Delta, //Delta
				TDisplayValueEnum.Gamma, //Gamma
				TDisplayValueEnum.Vega, //Vega
				TDisplayValueEnum.Theta, //Theta
				TDisplayValueEnum.Rho, //Rho
				TDisplayValueEnum.PrevSettlement,//昨结算价
				TDisplayValueEnum.Open,//今开盘价
				TDisplayValueEnum.High,//最高价
				TDisplayValueEnum.Low,//最低价
				TDisplayValueEnum.Settlement,//结算价
			};
		}

		/// <summary>
		/// 这是按照买卖盘展示的栏目
		/// </summary>
		/// <param name="width">期望展示的总宽度</param>
		/// <param name="first">第一个显示的栏目</param>
		/// <returns></returns>
		public static List<TDisplayCell> GetShowFields(double width, TDisplayValueEnum first)
		{
			var seq = GetEnumShowSequence();
			int id = seq.IndexOf(first);
			// Drops every field before first, so the board can begin mid-sequence; if first is not
			// in the list, IndexOf gives -1 and nothing is dropped.
			if (id > 0)
			{
				seq.RemoveRange(0, id);
			}
			//第一个必须是最新价
			if (seq.Count == 0 || seq[0] != TDisplayValueEnum.LastPrice)
			{
				// LastPrice is put back at the front, so asking to start at Settlement gives
				// LastPrice followed by Settlement.
				seq.Insert(0, TDisplayValueEnum.LastPrice);
			}


			List<TDisplayCell> ret = new List<TDisplayCell>();
			double sum = 0;
			double residual = width;
			// Fields are added in order until one no longer fits, and everything after it is
			// dropped even if a narrower later field would still fit; with a width below
			// LastPrice's minimum, the result is empty.
			foreach (var seq_item in seq)
			{
				double min_width = GetEnumMinWidth(seq_item);
				residual -= min_width;
				if (residual < 0)
				{
					break;
				}
				ret.Add(new TDisplayCell(seq_item)
				{
					Width = min_width,
					Text = GetEnumText(seq_item),
					Background = (SolidColorBrush)Application.Current.Resources["_bgbrush"],
					Foreground = (SolidColorBrush)Application.Current.Resources["_fgbrush"]
				});
				sum += min_width;
			}

			/*
			 * 每个栏目都是最小栏宽，然而这个总宽会小于实际TDisplayGridView中的宽度，这时候要将这个TDisplayGridView额外的宽度给加上
			 */
			double residual_width = width - sum;
			// Spare width goes out in steps of 5 per column, looping from the start until it is
			// used up; for example, width 200 in Chinese fits three 60-wide columns with 20 spare,
			// giving 70, 65, 65. The Count check stops an endless loop when nothing fit.
			while (residual_width > 0 && ret.Count > 0)
			{
				foreach(var t in ret)
				{
					if (residual_width > 5)
					{
						t.Width += 5;
						residual_width -= 5;
					}
					else
					{
						t.Width += residual_width;
						residual_width = 0;
						break;
					}
				}
			}
			return ret;
		}

		//////////////////////////////////////////////////////////////
		/// 静态构造函数
		/// 初始化一些栏
		/// 栏展示栏所对应的栏目的宽度
		static TDisplayUtils()
		{
			// Minimum widths used when the interface is Chinese; almost every field gets 60, and
			// TotalTurnover gets 80.
			_DicDisplayMinWidths = new Dictionary<TDisplayValueEnum, double>()
			{
				{TDisplayValueEnum.Unknown,0},
				{TDisplayValueEnum.LastPrice,60}, //最新价
				{TDisplayValueEnum.ZDF,60}, //涨跌幅
				{TDisplayValueEnum.Bid1Price,60},  //买一价
				{TDisplayValueEnum.Ask1Price,60},  //卖一价
				{TDisplayValueEnum.TotalVolume,60},  //总量
				{TDisplayValueEnum.Volatility,60},   //波动率
				{TDisplayValueEnum.OpenInterest,60}, //未平仓
				{TDisplayValueEnum.RiseSpeed,60}, //涨速
				{TDisplayValueEnum.TotalTurnover,80},//总金额
				{TDisplayValueEnum.InTheMoneyValue,60},//内涵价值
				{TDisplayValueEnum.InTheMoneyRate,60},//虚实度
				{TDisplayValueEnum.TheoryPrice,60},//理论价
				{TDisplayValueEnum.TimeValue,60},//时间价值
				{TDisplayValueEnum.Delta,60}, //Delta
				{TDisplayValueEnum.Gamma,60}, //Gamma
				{TDisplayValueEnum.Vega,60}, //Vega
				{TDisplayValueEnum.Theta,60}, //Theta
				{TDisplayValueEnum.Rho,60}, //Rho
				{TDisplayValueEnum.PrevSettlement,60},//昨结算价
				{TDisplayValueEnum.Open,60},//今开盘价
				{TDisplayValueEnum.High,60},//最高价
				{TDisplayValueEnum.Low,60},//最低价
				{TDisplayValueEnum.Settlement,60},//结算价
				{TDisplayValueEnum.Leverage,60},//杠杆
				{TDisplayValueEnum.ActualLeverage,60},//实际杠杆
				{TDisplayValueEnum.PremiumRate,60},//溢价率
			};
			// Minimum widths for other locales; several fields are wider here, so fewer columns
			// fit in the same width.
			_EnDicDisplayMinWidths = new Dictionary<TDisplayValueEnum, double>()
			{
				{TDisplayValueEnum.Unknown,0},
				{TDisplayValueEnum.LastPrice,60}, //最新价
				{TDisplayValueEnum.ZDF,100}, //涨跌幅
				{TDisplayValueEnum.Bid1Price,60},  //买一价
				{TDisplayValueEnum.Ask1Price,60},  //卖一价
				{TDisplayValueEnum.TotalVolume,60},  //总量
				{TDisplayValueEnum.Volatility,100},   //波动率
				{TDisplayValueEnum.OpenInterest,100}, //未平仓
				{TDisplayValueEnum.RiseSpeed,120}, //涨速
				{TDisplayValueEnum.TotalTurnover,80},//总金额
				{TDisplayValueEnum.InTheMoneyValue,100},//内涵价值
				{TDisplayValueEnum.InTheMoneyRate,110},//虚实度
				{TDisplayValueEnum.TheoryPrice,60},//理论价
				{TDisplayValueEnum.TimeValue,80},//时间价值
				{TDisplayValueEnum.Delta,60}, //Delta
				{TDisplayValueEnum.Gamma,60}, //Gamma
				{TDisplayValueEnum.Vega,60}, //Vega
				{TDisplayValueEnum.Theta,60}, //Theta
				{TDisplayValueEnum.Rho,60}, //Rho
				{TDisplayValueEnum.PrevSettlement,100},//昨结算价
				{TDisplayValueEnum.Open,60},//今开盘价
				{TDisplayValueEnum.High,60},//最高价
				{TDisplayValueEnum.Low,60},//最低价
				{TDisplayValueEnum.Settlement,80},//结算价
				{TDisplayValueEnum.Leverage,60},//杠杆
				{TDisplayValueEnum.ActualLeverage,100},//实际杠杆
				{TDisplayValueEnum.PremiumRate,90},//溢价率
			};
			// 展示屏/级联列表展示用的列标题
			_DicDisplayEnumToText = new Dictionary<TDisplayValueEnum, string>()
			{
				{TDisplayValueEnum.Unknown,""},
				{TDisplayValueEnum.LastPrice,"Res_Latest"}, //最新价
				{TDisplayValueEnum.ZDF,"Res_PriceMovement_ZhangDieFu"}, //涨跌幅
				{TDisplayValueEnum.Bid1Price,"Res_BidPrice"},  //买一价
				{TDisplayValueEnum.Ask1Price,"Res_AskPrice"},  //卖一价
				{TDisplayValueEnum.TotalVolume,"Res_Total_ZongLiang"},  //总量
				{TDisplayValueEnum.Volatility,"Res_ImpliedVolatility"},   //波动率，隐含波动率
				{TDisplayValueEnum.OpenInterest,"Res_OpenInterest"}, //未平仓
				{TDisplayValueEnum.RiseSpeed,"Res_SpeedUp"}, //涨速
				{TDisplayValueEnum.TotalTurnover,"Res_TotalAmount_ZongJinE"},//总金额
				{TDisplayValueEnum.InTheMoneyValue,"Res_IntrinsicValue"},//内涵价值
				{TDisplayValueEnum.InTheMoneyRate,"Res_VirtualAndRealDegree"},//虚实度
				{TDisplayValueEnum.TheoryPrice,"Res_TheoreticalPrice"},//理论价
				{TDisplayValueEnum.TimeValue,"Res_TimeValue"},//时间价值
				{TDisplayValueEnum.Delta,"Delta"}, //Delta
				{TDisplayValueEnum.Gamma,"Gamma"}, //Gamma
				{TDisplayValueEnum.Vega,"Vega"}, //Vega
				{TDisplayValueEnum.Theta,"Theta"}, //Theta
				{TDisplayValueEnum.Rho,"Rho"}, //Rho
				{TDisplayValueEnum.PrevSettlement,"Res_YesterdaySettlementPrice"},//昨结算价
				{TDisplayValueEnum.Open,"Res_TheOpeningQuotation"},//今开盘价
				{TDisplayValueEnum.High,"Res_High"},//最高价
				{TDisplayValueEnum.Low,"Res_Low"},//最低价
				{TDisplayValueEnum.Settlement,"Res_Settlement"},//结算价
				{TDisplayValueEnum.Leverage,"Res_Lever"},//杠杆
				{TDisplayValueEnum.ActualLeverage,"Res_ActualLeverage"},//实际杠杆
				{TDisplayValueEnum.PremiumRate,"Res_PremiumRate"},//溢价率
			};
			_UnderlyingToOptionsDic = new Dictionary<string, List<Commodity>>();
			// Groups the commodities of type COM_TYPE_SO by m_sUnderlying; this runs once, when
			// the type is first used, so the map is not rebuilt after that.
			foreach (var option in CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().Where(x =>
			{
				return x.m_strCommodityType == CATSBizBase.COM_TYPE_SO;
			}))
			{
				List<Commodity> optList = null;
				// Creates the list for an underlying the first time one of its options is seen.
				if (!_UnderlyingToOptionsDic.TryGetValue(option.m_sUnderlying, out optList))
				{
					optList = new List<Commodity>();
					_UnderlyingToOptionsDic[option.m_sUnderlying] = optList;
				}
				optList.Add(option);
			}
		}

		public static List<String> GetUnderlyings()
		{
			return _UnderlyingToOptionsDic.Keys.ToList();
		}

		/// <summary>
		/// Null, empty or unknown underlyings get a new empty list; known ones get the stored list
		/// itself, so a caller that changes it changes the shared map.
		/// </summary>
		public static List<Commodity> GetOptions(string underlying)
		{
			if (String.IsNullOrEmpty(underlying) || !_UnderlyingToOptionsDic.ContainsKey(underlying))
			{
				return new List<Commodity>();
			}
			return _UnderlyingToOptionsDic[underlying];
		}

		public static bool HasOptions(string underlying)
		{
			return !String.IsNullOrEmpty(underlying) && _UnderlyingToOptionsDic.ContainsKey(underlying);
		}

		/// <summary>
		/// With cumulative false, returns the normal density at x; otherwise returns an approximate
		/// probability that a normal value is at most x.
		/// </summary>
		public static double normdist(double x, double mean, double standard_dev, bool cumalative)
		{
			if (cumalative == false)
			{
				double exp_value;
				double val2;
				double x2;
				x2 = (x - mean) * (x - mean);
				exp_value = Math.Exp(-x2 / (2 * standard_dev * standard_dev));
				val2 = standard_dev * (Math.Sqrt(2 * Math.PI));
				return exp_value / val2;
			}
			else
			{
				double k;
				double res;
				// Standardises x so the rest works on the standard normal; for example, x 12 with
				// mean 10 and deviation 2 becomes 1.
				x = (x - mean) / standard_dev;
				if (x == 0.0)
				{
					// Exactly half of the distribution lies below the mean.
					return 0.5;
				}
				// A polynomial in k multiplied by the standard density gives the tail area beyond
				// |x|, which is the result as it stands for negative x.
				k = 1.0 / (1.0 + 0.2316419 * Math.Abs(x));
				res = k * (1.0 / Math.Sqrt(2 * Math.PI)) *
					Math.Exp(-0.5 * x * x) *
					(0.31938153 + k * (-0.356563782 + k * (1.781477937 + k * (-1.821255978 + k * 1.330274429))));

				// For x at or above the mean, the value below x is one minus that tail; for
				// standardised x = 1 this comes to about 0.841.
				if (x >= 0.0)
				{
					res = 1.0 - res;
				}
				return res;
			}
		}
    }
}
