/*
 * Represents one futures-against-stock arbitrage row for binding: accounts, symbols, quantities,
 * market values, profit figures, status and basis text, each raising change notification. Setting
 * Status, and also HasPosition, recomputes CanClose, CanForceClose and CanRollover from three
 * static status sets. The close, force-close and rollover commands use those flags as their
 * enabled test before handing this row's ArbitrageId to static handlers on
 * FutureStockArbIterationCollectionViewModel. Expanding the row through IsShowingDetail builds its
 * detail list once. The static CalcOpenMarketValue and CalcAvgOpenBasis turn detail rows into
 * opening market values and open iterations into an average opening basis; the group attached
 * property runs the latter every second.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using System.Collections.Concurrent;
using System.Windows.Threading;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    /// <summary>
    /// 期现的ViewModel
    /// </summary>
    public class FutureStockArbIterationViewModel : BindableBase, ISelectableItem
    {
        /// <summary>
        /// Fields start at their defaults, so Status is 0 and all three action flags are false. The
        /// Status setter skips unchanged values, so assigning 0 to a fresh instance leaves the
        /// flags false even if 0 is in one of the status sets.
        /// </summary>
        public FutureStockArbIterationViewModel()
        {

        }

        //允许手工平仓条件
        static HashSet<int> _AllowCloseStatus = new HashSet<int> { IFArbitrageHelper.STATUS_OPEN_OK, IFArbitrageHelper.STATUS_ADJUST_OK };
        //允许强平条件
        static HashSet<int> _AllowForceCloseStatus = new HashSet<int> { IFArbitrageHelper.STATUS_OPEN_OK, IFArbitrageHelper.STATUS_ADJUST_OK, IFArbitrageHelper.STATUS_OPEN_FAILED, IFArbitrageHelper.STATUS_ADJUST_FAILED, IFArbitrageHelper.STATUS_CLOSE_FAILED };
        //允许展期条件
        static HashSet<int> _AllowRolloverStatus = new HashSet<int> { IFArbitrageHelper.STATUS_OPEN_OK, IFArbitrageHelper.STATUS_ADJUST_OK, };

        #region 属性定义
        /// <summary>
        /// Identifies the row to every action: close, force close, rollover, position adjust,
        /// detail loading and the clipboard copy all read it.
        /// </summary>
        private string _ArbitrageId;
        public string ArbitrageId
        {
            get { return _ArbitrageId; }
            set
            {
                if (_ArbitrageId != value)
                {
                    _ArbitrageId = value;
                    OnPropertyChanged("ArbitrageId");
                }
            }
        }

        private string _FutureAcctType;
        public string FutureAcctType
        {
            get { return _FutureAcctType; }
            set
            {
                if (_FutureAcctType != value)
                {
                    _FutureAcctType = value;
                    OnPropertyChanged("FutureAcctType");
                }
            }
        }

        private string _FutureAcct;
        public string FutureAcct
        {
            get { return _FutureAcct; }
            set
            {
                if (_FutureAcct != value)
                {
                    _FutureAcct = value;
                    OnPropertyChanged("FutureAcct");
                }
            }
        }

        private string _FutureSymbol;
        public string FutureSymbol
        {
            get { return _FutureSymbol; }
            set
            {
                if (_FutureSymbol != value)
                {
                    _FutureSymbol = value;
                    OnPropertyChanged("FutureSymbol");
                }
            }
        }

        /// <summary>
        /// Summed as the lot count that divides the basis in CalcAvgOpenBasis. A zero total over
        /// the open iterations makes that result NaN.
        /// </summary>
        private int _FutureQty;
        public int FutureQty
        {
            get { return _FutureQty; }
            set
            {
                if (_FutureQty != value)
                {
                    _FutureQty = value;
                    OnPropertyChanged("FutureQty");
                }
            }
        }

        private UIPrice _FutureMarketValue;
        public UIPrice FutureMarketValue
        {
            get { return _FutureMarketValue; }
            set
            {
                if (_FutureMarketValue != value)
                {
                    _FutureMarketValue = value;
                    OnPropertyChanged("FutureMarketValue");
                }
            }
        }

        private bool _HasPosition;
        public bool HasPosition
        {
            get { return _HasPosition; }
            set
            {
                // Unlike the other setters, this recomputes CanForceClose on every assignment,
                // changed or not. While a position is held, force close is therefore allowed
                // whatever the status.
                UpdateProperty(ref _HasPosition, value, nameof(HasPosition));
                CanForceClose = _AllowForceCloseStatus.Contains(_Status) || HasPosition;
            }
        }

        private string _StockAcctType;
        public string StockAcctType
        {
            get { return _StockAcctType; }
            set
            {
                if (_StockAcctType != value)
                {
                    _StockAcctType = value;
                    OnPropertyChanged("StockAcctType");
                }
            }
        }

        private string _StockAcct;
        public string StockAcct
        {
            get { return _StockAcct; }
            set
            {
                if (_StockAcct != value)
                {
                    _StockAcct = value;
                    OnPropertyChanged("StockAcct");
                }
            }
        }

        //交易类别
        private bool _BasketOrETF;
        public bool BasketOrETF
        {
            get { return _BasketOrETF; }
            set
            {
                if (_BasketOrETF != value)
                {
                    _BasketOrETF = value;
                    OnPropertyChanged("BasketOrETF");
                }
            }
        }

        //篮子名称
        private string _BasketName;
        public string BasketName
        {
            get { return _BasketName; }
            set
            {
                if (_BasketName != value)
                {
                    _BasketName = value;
                    OnPropertyChanged("BasketName");
                }
            }
        }

        private UIPrice _StockMarketValue;
        public UIPrice StockMarketValue
        {
            get { return _StockMarketValue; }
            set
            {
                if (_StockMarketValue != value)
                {
                    _StockMarketValue = value;
                    OnPropertyChanged("StockMarketValue");
                }
            }
        }

        private UIPrice _UnrealizedPnl;
        public UIPrice UnrealizedPnl
        {
            get { return _UnrealizedPnl; }
            set
            {
                if (_UnrealizedPnl != value)
                {
                    _UnrealizedPnl = value;
                    OnPropertyChanged("UnrealizedPnl");
                }
            }
        }

        private UIPrice _RealizedPnl;
        public UIPrice RealizedPnl
        {
            get { return _RealizedPnl; }
            set
            {
                if (_RealizedPnl != value)
                {
                    _RealizedPnl = value;
                    OnPropertyChanged("RealizedPnl");
                }
            }
        }

        private UIPrice _Pnl;
        public UIPrice Pnl

        {
            get { return _Pnl; }
            set
            {
                if (_Pnl != value)
                {
                    _Pnl = value;
                    OnPropertyChanged("Pnl");
                }
            }
        }

        //状态
        private int _Status;
        public int Status
        {
            get { return _Status; }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                    // Each status change rederives all three flags. CanClose and CanRollover need
                    // STATUS_OPEN_OK or STATUS_ADJUST_OK. CanForceClose also accepts
                    // STATUS_OPEN_FAILED, STATUS_ADJUST_FAILED and STATUS_CLOSE_FAILED, or any
                    // status while HasPosition is true.
                    CanClose = _AllowCloseStatus.Contains(_Status);
                    CanForceClose = _AllowForceCloseStatus.Contains(_Status) || HasPosition;
                    CanRollover = _AllowRolloverStatus.Contains(_Status);
                }
            }
        }

        //状态描述
        private string _Message;
        public string Message
        {
            get { return _Message; }
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        //开仓时间
        private DateTime _OpenTime;
        public DateTime OpenTime
        {
            get { return _OpenTime; }
            set
            {
                if (_OpenTime != value)
                {
                    _OpenTime = value;
                    OnPropertyChanged("OpenTime");
                }
            }
        }

        //开仓套利的实例
        private string _OpenInstanceID;
        public string OpenInstanceID
        {
            get { return _OpenInstanceID; }
            set
            {
                if (_OpenInstanceID != value)
                {
                    _OpenInstanceID = value;
                    OnPropertyChanged("OpenInstanceID");
                }
            }
        }

        private string _TrackingSymbol;
        public string TrackingSymbol
        {
            get { return _TrackingSymbol; }
            set
            {
                if (_TrackingSymbol != value)
                {
                    _TrackingSymbol = value;
                    OnPropertyChanged("TrackingSymbol");
                }
            }
        }

        //开仓基差触发
        private string _OpenTriggerBasis;
        public string OpenTriggerBasis
        {
            get { return _OpenTriggerBasis; }
            set
            {
                if (_OpenTriggerBasis != value)
                {
                    _OpenTriggerBasis = value;
                    OnPropertyChanged("OpenTriggerBasis");
                }
            }
        }

        //开仓基差
        private string _OpenBasis;
        public string OpenBasis
        {
            get { return _OpenBasis; }
            set
            {
                if (_OpenBasis != value)
                {
                    _OpenBasis = value;
                    OnPropertyChanged("OpenBasis");
                }
            }
        }

        //平仓基差触发
        private string _CloseTriggerBasis;
        public string CloseTriggerBasis
        {
            get { return _CloseTriggerBasis; }
            set
            {
                if (_CloseTriggerBasis != value)
                {
                    _CloseTriggerBasis = value;
                    OnPropertyChanged("CloseTriggerBasis");
                }
            }
        }

        //平仓基差
        private string _CloseBasis;
        public string CloseBasis
        {
            get { return _CloseBasis; }
            set
            {
                if (_CloseBasis != value)
                {
                    _CloseBasis = value;
                    OnPropertyChanged("CloseBasis");
                }
            }
        }

        /// <summary>
        /// Defaults to NaN. An open iteration whose value was never set therefore turns the Sum in
        /// CalcAvgOpenBasis, and with it the group's average basis, into NaN.
        /// </summary>
        double _StockOpenMarketValue = double.NaN; //数据不应该变化，但写进去了方便计算
        /// <summary>
        /// 开仓股票市值
        /// </summary>
        public double StockOpenMarketValue
        {
            get { return _StockOpenMarketValue; }
            set { UpdateProperty(ref _StockOpenMarketValue, value, nameof(StockOpenMarketValue)); }
        }

        /// <summary>
        /// Same NaN default as the stock value. CalcAvgOpenBasis sums it as is, while the stock
        /// total is divided by the multiplier.
        /// </summary>
        double _FutureOpenMarketValue = double.NaN; //数据不应该变化，但写进去了方便计算
        /// <summary>
        /// 开仓期货市值
        /// </summary>
        public double FutureOpenMarketValue
        {
            get { return _FutureOpenMarketValue; }
            set { UpdateProperty(ref _FutureOpenMarketValue, value, nameof(FutureOpenMarketValue)); }
        }

        private string _GroupKey;
        public string GroupKey //用于分组的
        {
            get { return _GroupKey; }
            set
            {
                if (_GroupKey != value)
                {
                    _GroupKey = value;
                    OnPropertyChanged("GroupKey");
                }
            }
        }

        private bool _IsShowingDetail = false;

        public bool IsShowingDetail //是否展示细节
        {
            get { return _IsShowingDetail; }
            set
            {
                if (_IsShowingDetail != value)
                {
                    _IsShowingDetail = value;
                    OnPropertyChanged("IsShowingDetail");
                    // The detail list is created the first time the row is expanded and kept when
                    // it collapses, so later expansions reuse it. ArbitrageId is passed to the
                    // creation and needs to be set before the first expansion.
                    if (_IsShowingDetail && DetailView == null) //是否加载子节点内容
                    {
                        DetailView = CATSArbIterationAdapter.GetInstance().CreateIterationDetailListView(ArbitrageId);
                    }
                }
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        private bool _IsCurrentEditable = true;
        public bool IsCurrentEditable
        {
            get { return _IsCurrentEditable; }
            set
            {
                if (_IsCurrentEditable != value)
                {
                    _IsCurrentEditable = value;  
                    OnPropertyChanged("IsCurrentEditable");
                }
            }
        }

        /// <summary>
        /// Null until the row is first expanded.
        /// </summary>
        private SyncNeedListCollecitonView _DetailView;
        // 子节点
        public SyncNeedListCollecitonView DetailView
        {
            get { return _DetailView; }
            set
            {
                if (_DetailView != value)
                {
                    _DetailView = value;
                    OnPropertyChanged("DetailView");
                }
            }
        }

        //是否允许手工平仓
        private bool _CanClose;
        public bool CanClose
        {
            get { return _CanClose; }
            set
            {
                if (_CanClose != value)
                {
                    _CanClose = value;
                    OnPropertyChanged("CanClose");
                }
            }
        }

        //是否允许强平
        private bool _CanForceClose;
        public bool CanForceClose
        {
            get { return _CanForceClose; }
            set
            {
                if (_CanForceClose != value)
                {
                    _CanForceClose = value;
                    OnPropertyChanged("CanForceClose");
                }
            }
        }

        //是否允许展期
        private bool _CanRollover;
        public bool CanRollover
        {
            get { return _CanRollover; }
            set
            {
                if (_CanRollover != value)
                {
                    _CanRollover = value;
                    OnPropertyChanged("CanRollover");
                }
            }
        }

        /// <summary>
        /// Compares calendar dates as yyyyMMdd strings in local time, so the time of day is
        /// ignored. A default OpenTime (year 1) never matches today and so never blocks closing.
        /// </summary>
        public bool IsTodayOpen()
        {
            return (OpenTime.ToString("yyyyMMdd") == DateTime.Now.ToString("yyyyMMdd"));
        }

        /// <summary>
        /// Each row action wraps its single ArbitrageId in a one-element list for the shared
        /// handlers. Only close also passes BasketOrETF.
        /// </summary>
        void DoCloseArbitrage(object paramer)
        {
            FutureStockArbIterationCollectionViewModel.DoCloseArbitrage(FutureSymbol, new List<string>() { ArbitrageId },BasketOrETF);
        }

        void DoForceCloseArbitrage(object paramer)
        {
            FutureStockArbIterationCollectionViewModel.DoForceCloseArbitrage(FutureSymbol, new List<string>() { ArbitrageId });
        }

        void DoZQArbitrage(object paramer)
        {
            FutureStockArbIterationCollectionViewModel.DoZQArbitrage(FutureSymbol, new List<string>() { ArbitrageId });
        }

        private ICommand _CloseArbitrageCommand;

        public ICommand CloseArbitrageCommand
        {
            get
            {
                if (_CloseArbitrageCommand == null)
                {
                    // Created lazily, once per instance. Executing it refuses to close a position
                    // opened today and shows a localized reminder instead. Whether the command is
                    // enabled at all comes from CanClose.
                    _CloseArbitrageCommand = new RelayCommand((o) => 
                    {
                        if (IsTodayOpen())
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ClosedPositionsAreNotAllowedForContractsOpenedOnTheSameDay"), ResourcesHelper.GetResource("Res_Remind"), true);                           
                            return;
                        }
                        DoCloseArbitrage(o);
                    }, (o) => { return CanClose; });
                }

                return _CloseArbitrageCommand;
            }
        }

        private ICommand _ForeceCloseArbitrageCommand;

        public ICommand ForeceCloseArbitrageCommand
        {
            get
            {
                if (_ForeceCloseArbitrageCommand == null)
                {
                    // Same same-day refusal as the close command, but enabled by CanForceClose,
                    // which also covers failed states and held positions.
                    _ForeceCloseArbitrageCommand = new RelayCommand((o) => 
                    {
                        if (IsTodayOpen())
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ClosedPositionsAreNotAllowedForContractsOpenedOnTheSameDay"), ResourcesHelper.GetResource("Res_Remind"), true);                       
                            return;                                           
                        }
                        DoForceCloseArbitrage(o);
                    }, (o) => { return CanForceClose; });
                }

                return _ForeceCloseArbitrageCommand;
            }
        }

        private ICommand _RolloverArbitrageCommand;

        public ICommand RolloverArbitrageCommand
        {
            get
            {
                if (_RolloverArbitrageCommand == null)
                {
                    // Rollover has no same-day check and is gated only by CanRollover.
                    _RolloverArbitrageCommand = new RelayCommand((o) => { DoZQArbitrage(o); }, (o) => { return CanRollover; });
                }

                return _RolloverArbitrageCommand;
            }
        }

        private ICommand _AdjustPositionCommand;

        public ICommand AdjustPositionCommand
        {
            get
            {
                if (_AdjustPositionCommand == null)
                {
                    _AdjustPositionCommand = new RelayCommand((o) => 
                    {
                        // Builds a fresh adjust view model from this row's id and both accounts
                        // for every invocation. It opens in a fixed-size 600 × 500 modal window
                        // centred on and owned by the main window.
                        FutureStockArbPositionAdjustViewModel viewModel = new FutureStockArbPositionAdjustViewModel(ArbitrageId, FutureAcct, FutureAcctType, StockAcct, StockAcctType);
                        Window window = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_AdjustPosition"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 600,
                            Height = 500,
                            Content = viewModel,
                        };
                        // The view model closes its own window through RequestClose; ShowDialog
                        // blocks this command until that happens or the user closes it.
                        viewModel.RequestClose += delegate (object o, EventArgs e)
                        {
                            window.Close();
                        };
                        window.ShowDialog();             
                    });
                }

                return _AdjustPositionCommand;
            }
        }

        private ICommand _DoubleClickItemCommand;

        public ICommand DoubleClickItemCommand
        {
            get
            {
                if (_DoubleClickItemCommand == null)
                {
                    _DoubleClickItemCommand = new RelayCommand((o) => 
                    {
                        // Blank or whitespace ids do nothing. Otherwise the id goes to the
                        // clipboard and a confirmation appears that closes itself after 1000 ms.
                        if (!string.IsNullOrWhiteSpace(ArbitrageId))
                        {
                            Clipboard.SetDataObject(ArbitrageId);
                            WPFMessageBox.ShowTimeout(null, CurrentContent: ArbitrageId, Title: ResourcesHelper.GetResource("Res_CopySucceeded"),ms:1000);
                        }                        
                    });
                }
                return _DoubleClickItemCommand;
            }
        }

        #endregion

        #region 基差/差价计算

        //股票买方市值  期货卖方市值
        public static Tuple<double, double> CalcOpenMarketValue(List<FutureStockArbIterationDetailViewModel> details)
        {
            // Item1 is the stock buy value and Item2 the futures sell value; null or empty input
            // returns (0, 0). For example, a futures row selling 2 at 4000 and a stock row buying
            // 1000 at 12.5 give (12500, 8000). No contract multiplier is applied to either side.
            double stockBuyMarketValue = 0;
            double futureSellMarketValue = 0;
            if (details != null && details.Count > 0)
            {
                details.ForEach(x => 
                {
                    // 买入方市值 = 均价*买入量
                    // 卖出方市值 = 均价*卖出量
                    if (CATSBizBase.IsFutureAcct(x.AcctType))
                    {
                        // A null or NaN average counts as 0, so a row without fills adds nothing
                        // instead of poisoning the sum.
                        double avgPrice = (x.SellAvgPrice != null && !x.SellAvgPrice.IsNaN) ? x.SellAvgPrice.Value : 0;
                        futureSellMarketValue += avgPrice * x.SellQty;
                    }
                    else
                    {
                        // Stock rows contribute only their buys and futures rows only their sells.
                        // Sells on stock accounts and buys on futures accounts do not enter the
                        // result.
                        double avgPrice = (x.BuyAvgPrice != null && !x.BuyAvgPrice.IsNaN) ? x.BuyAvgPrice.Value : 0;
                        stockBuyMarketValue += avgPrice * x.BuyQty;
                    }
                });

            }
            return new Tuple<double, double>(stockBuyMarketValue, futureSellMarketValue);
        }

        //计算平均建仓基差,=(期货开仓市值合计－股票开仓市值合计/乘数) / 期货总手数
        public static double CalcAvgOpenBasis(List<FutureStockArbIterationViewModel> iterations)
        {
            // Null or empty input gives NaN.
            if (iterations == null || iterations.Count == 0)
            {
                return double.NaN;
            }
            //开仓状态的才统计
            iterations = iterations.Where(x => x.Status == IFArbitrageHelper.STATUS_OPEN_OK).ToList();
            // When no iteration is left after the status filter, the result is again NaN.
            if (iterations == null || iterations.Count == 0)
            {
                return double.NaN;
            }

            // For example, two open iterations with future values of 4000 each (8000 in total),
            // stock values summing to 2,376,000, 2 lots in all and multiplier 300 give (8000 −
            // 2,376,000 / 300) / 2 = (8000 − 7920) / 2 = 40.
            double dblStockAmount = iterations.Sum(x => x.StockOpenMarketValue);
            double dblFutureAmount = iterations.Sum(x => x.FutureOpenMarketValue);
            double allQty = iterations.Sum(x => x.FutureQty);

            //多个合约相加相除会出问题, 需要保证他们相同合约且合约乘数都一样
            double multiplier = WHelper.GetCommodityMultiplier(iterations[0].FutureSymbol);

            // The multiplier comes only from the first open iteration's symbol. A zero multiplier
            // or a zero lot total returns NaN instead of an infinite or undefined quotient.
            if (allQty == 0 || multiplier == 0) return double.NaN;
            return (dblFutureAmount - dblStockAmount / multiplier) / allQty;
        }
        #endregion
    }

    /// <summary>
    /// Extends the base open parameters with one bindable string choosing how the basis is taken;
    /// its setter raises a change only when the value differs.
    /// </summary>
    public class FutureStockArbOpenBasketOtherParam : FutureStockArbOpenOtherParam
    {
        private string _BasisCalculateWay;
        /// <summary>
        /// 基差取值方式
        /// </summary>
        public string BasisCalculateWay
        {
            get { return _BasisCalculateWay; }
            set
            {
                if (_BasisCalculateWay != value)
                {
                    _BasisCalculateWay = value;
                    OnPropertyChanged(nameof(BasisCalculateWay));
                }
            }
        }
    }
}
