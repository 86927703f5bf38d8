using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.SP;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// One row of the minimum order quantities by price: from InitPrice to FinalPrice an order
    /// takes at least MinQty. The server reads a row as "InitPrice-FinalPrice-MinQty".
    /// </summary>
    public class SPPriceRangeParam : BaseViewModel
    {
        private double _InitPrice;
        public double InitPrice
        {
            get => _InitPrice;
            set => UpdateProperty(ref _InitPrice, value);
        }

        private double _FinalPrice;
        public double FinalPrice
        {
            get => _FinalPrice;
            set => UpdateProperty(ref _FinalPrice, value);
        }

        private long _MinQty;
        public long MinQty
        {
            get => _MinQty;
            set => UpdateProperty(ref _MinQty, value);
        }
    }

    /// <summary>
    /// Parameters of a scan order (SPMR buy, SPMC sell) or of a follow order (ZDGPMR, ZDGPMC): the
    /// book level scanned, the ratio of its volume taken, the interval between tranches, the limit
    /// price (NaN: none) and the seconds before an unfilled order is cancelled. The defaults are
    /// the ones the universal instruction screen names for these keys.
    /// </summary>
    public class SPParam : BaseViewModel
    {
        /// <summary>
        /// The ranges that apply when none is saved for a type: every price from 0 to 10000 takes
        /// at least 100.
        /// </summary>
        public static readonly string DefaultPriceRangeVolsString = "0-10000-100";

        private const string _PriceRangeVolsKeyPrefix = "Strategy.SP.PriceRangeLowestVols.";

        public SPParamType ParamType { get; private set; }

        public SPParam(SPParamType type)
        {
            ParamType = type;
        }

        private double _SPLimitPrice = double.NaN;
        public double SPLimitPrice
        {
            get => _SPLimitPrice;
            set
            {
                // NaN never equals itself, so it is compared by IsNaN to raise no repeated change.
                if (_SPLimitPrice != value && !(double.IsNaN(_SPLimitPrice) && double.IsNaN(value)))
                {
                    _SPLimitPrice = value;
                    OnPropertyChanged(nameof(SPLimitPrice));
                }
            }
        }

        private int _SPPKValue = 1;
        public int SPPKValue
        {
            get => _SPPKValue;
            set => UpdateProperty(ref _SPPKValue, value);
        }

        private double _SPBL = 0.5;
        public double SPBL
        {
            get => _SPBL;
            set => UpdateProperty(ref _SPBL, value);
        }

        private int _SPPL = 5;
        public int SPPL
        {
            get => _SPPL;
            set => UpdateProperty(ref _SPPL, value);
        }

        private int _AutoCancelSec = 5;
        public int AutoCancelSec
        {
            get => _AutoCancelSec;
            set => UpdateProperty(ref _AutoCancelSec, value);
        }

        private string _PriceRangeVolsString;
        /// <summary>
        /// The ranges of this instance as the server reads them; empty means the saved default of
        /// ParamType.
        /// </summary>
        public string PriceRangeVolsString
        {
            get => _PriceRangeVolsString;
            set => UpdateProperty(ref _PriceRangeVolsString, value);
        }

        public void CopyTo(SPParam target)
        {
            if (target == null)
            {
                return;
            }
            target.SPLimitPrice = SPLimitPrice;
            target.SPPKValue = SPPKValue;
            target.SPBL = SPBL;
            target.SPPL = SPPL;
            target.AutoCancelSec = AutoCancelSec;
            target.PriceRangeVolsString = PriceRangeVolsString;
        }

        public static SPPriceRangeParam GetDefaultPriceRange()
        {
            return ParsePriceRangeVols(DefaultPriceRangeVolsString)[0];
        }

        /// <summary>
        /// Rows are separated by ',' and the three numbers of a row by '-', e.g.
        /// "0-10-100,10-10000-200". A row that is not three numbers is skipped.
        /// </summary>
        public static SPPriceRangeParam[] ParsePriceRangeVols(string text)
        {
            var list = new List<SPPriceRangeParam>();
            if (string.IsNullOrWhiteSpace(text))
            {
                return list.ToArray();
            }
            foreach (var row in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = row.Split('-');
                if (parts.Length == 3
                    && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double init)
                    && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double final)
                    && long.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out long qty))
                {
                    list.Add(new SPPriceRangeParam { InitPrice = init, FinalPrice = final, MinQty = qty });
                }
            }
            return list.ToArray();
        }

        public static string GetPriceRangeParamString(IEnumerable<SPPriceRangeParam> ranges)
        {
            if (ranges == null)
            {
                return string.Empty;
            }
            return string.Join(",", ranges.Select(x => string.Format(CultureInfo.InvariantCulture, "{0}-{1}-{2}", x.InitPrice, x.FinalPrice, x.MinQty)));
        }

        /// <summary>
        /// The saved ranges of a type, from the system parameters; none saved gives the default.
        /// </summary>
        public static SPPriceRangeParam[] LoadDefaultPriceRangeVols(SPParamType type)
        {
            GlobalHelper.GetInstance().GlobalSystemParam.TryGetValue(_PriceRangeVolsKeyPrefix + type, out string text);
            return ParsePriceRangeVols(string.IsNullOrEmpty(text) ? DefaultPriceRangeVolsString : text);
        }

        public static SPPriceRangeParam[] GetPriceRangeVols(SPParamType type)
        {
            return LoadDefaultPriceRangeVols(type);
        }

        public static void SaveToDefaultPriceRangleVols(IEnumerable<SPPriceRangeParam> ranges, SPParamType type)
        {
            var list = WHelper.AddToSaveSystemParamValueField(null, _PriceRangeVolsKeyPrefix + type, GetPriceRangeParamString(ranges));
            WHelper.SaveSystemParamValueField(list);
        }

        public static void ShowPriceRangeVolsSetDialog(SPParamType type)
        {
            var vm = new SPPriceRangeLowestVolsSettingViewModel(type);
            Window window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_ParameterSetting"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 420.0,
                Height = 360.0,
                Content = vm
            };
            vm.RequestClose += delegate
            {
                window.Close();
            };
            window.ShowDialog();
        }
    }

    /// <summary>
    /// The scan or follow order parameters as an add screen edits them: beside SPParam it holds
    /// the symbol's tick and lot size, the limit prices offered and the book level the scan depth
    /// points at.
    /// </summary>
    public class SPParamViewModel : SPParam
    {
        public FocusManagerLogicBox FocusLogicBox { get; private set; }

        public SPParamViewModel(SPParamType type, FocusManagerLogicBox focusLogicBox) : base(type)
        {
            FocusLogicBox = focusLogicBox;
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(SPPKValue))
                {
                    SelectCurrentSPPKBootItem();
                }
            };
        }

        /// <summary>
        /// Buy types scan the ask side, sell types the bid side.
        /// </summary>
        public bool IsBuy => ParamType == SPParamType.SPMR || ParamType == SPParamType.ZDGPMR;

        private double _CurrentSymbolTickSize = 0.01;
        public double CurrentSymbolTickSize
        {
            get => _CurrentSymbolTickSize;
            set => UpdateProperty(ref _CurrentSymbolTickSize, value);
        }

        private double _CurrentSymbolLotSize = 100;
        public double CurrentSymbolLotSize
        {
            get => _CurrentSymbolLotSize;
            set => UpdateProperty(ref _CurrentSymbolLotSize, value);
        }

        private IList<PriceTuple> _SPLimitePriceSelectList;
        public IList<PriceTuple> SPLimitePriceSelectList
        {
            get => _SPLimitePriceSelectList;
            set => UpdateProperty(ref _SPLimitePriceSelectList, value);
        }

        private BidAskBookViewModel _BidAsk;
        public BidAskBookViewModel BidAsk
        {
            get => _BidAsk;
            set => UpdateProperty(ref _BidAsk, value);
        }

        private BidAskBookItem _SPPKBookItem;
        public BidAskBookItem SPPKBookItem
        {
            get => _SPPKBookItem;
            set => UpdateProperty(ref _SPPKBookItem, value);
        }

        /// <summary>
        /// SPPKValue is a 1-based book level: 3 picks index 2. A level outside the book, or no
        /// book, clears the selection.
        /// </summary>
        public void SelectCurrentSPPKBootItem()
        {
            var items = BidAsk == null ? null : (IsBuy ? BidAsk.AskBookItems : BidAsk.BidBookItems);
            if (items != null && items.Count >= SPPKValue && SPPKValue > 0)
            {
                SPPKBookItem = items[SPPKValue - 1];
                return;
            }
            SPPKBookItem = null;
        }
    }
}
