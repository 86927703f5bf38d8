/*
 * Runs a two-step dialog for joining a portfolio product. The user first reviews or reweights the
 * product's components, then enters an amount and leverage on the leveraged-buy or own-capital
 * tab, requests a trade plan and confirms it. OnFirstLoad awaits the client credit query, whose
 * limits feed the amount setters, warning flags and command checks, before loading components.
 * GetCalculationWeight previews weights and SetProdWeight submits them.
 * ParticipatePortfolioCommand leads to ExecuteTradePlan, and ExecuteTransactionPlanCommand to
 * ExecetePlan. Both lists share the CommonMDs subscriptions, which UnSubMDs releases before
 * reloads, and server calls end by requerying command states.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// Inherits CloseableViewModel, whose CloseCommand is executed by ExecetePlan to dismiss the
    /// view once a trade plan has been launched successfully.
    /// </summary>
    public class ParticipatePortfolioViewModel : CloseableViewModel
    {
        /// <summary>
        /// The static code texts are not readonly, so an assignment to any of them changes the
        /// value seen by every instance of this view model.
        /// </summary>
        public static string _NoText = "0";
        public static string _YesText = "1";

        public static string _ForwardNoText = "0";
        public static string _ForwardYesText = "1";

        /// <summary>
        /// Created in the constructor over _ProductDistSource together with _SyncProductDistObject,
        /// so the grid can read the collection while LoadProductDist replaces its content under the
        /// same lock. It stays null when the constructor receives a null model.
        /// </summary>
        private SyncNeedListCollecitonView _ProductDistInfoView;

        /// <summary>
        /// 产品成分信息的视图
        /// </summary>
        public SyncNeedListCollecitonView ProductDistInfoView
        {
            get { return _ProductDistInfoView; }
            set { this.UpdateProperty(ref _ProductDistInfoView, value); }
        }

        /// <summary>
        /// 产品成分信息集合的数据源
        /// </summary>
        private object _SyncProductDistObject = new object();
        /// <summary>
        /// Holds one row per product component. LoadProductDist replaces its content as a whole,
        /// and the weight methods find rows in it by ScrCode, taking the first match if a code
        /// repeats.
        /// </summary>
        private ObservableCollection<ProductDistViewModel> _ProductDistSource = new ObservableCollection<ProductDistViewModel>();

        /// <summary>
        /// 列表选择器
        /// </summary>
        public ItemsSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// Replaced by the constructor with the model passed in. Its AcctType, Acct and ProdCode
        /// are passed to every server call this view model makes.
        /// </summary>
        private ProductViewModel _ProductItem = new ProductViewModel();

        /// <summary>
        /// 具体产品
        /// </summary>
        public ProductViewModel ProductItem
        {
            get
            {
                return _ProductItem;
            }
            set
            {
                this.UpdateProperty(ref _ProductItem, value);
            }
        }

        /// <summary>
        /// 交易方案信息集合的数据源的视图
        /// </summary>
        public SyncNeedListCollecitonView TradePlanInfoView { get; set; }

        /// <summary>
        /// 交易方案信息集合的数据源
        /// </summary>
        private ObservableCollection<TradeDetailViewModel> _TradePlanSource = new ObservableCollection<TradeDetailViewModel>();
        /// <summary>
        /// Lock object shared with TradePlanInfoView. ExecuteTradePlan clears and refills
        /// _TradePlanSource only while holding it.
        /// </summary>
        private readonly object _SyncTradePlanObject = new object();

        /// <summary>
        /// 品种变量名
        /// </summary>
        private string _VacName;
        /// <summary>
        /// 回购展期标志
        /// </summary>
        private string _SelectExtendFlagText;

        /// <summary>
        /// Raised by the InitAmt setter when the amount exceeds the client's AssureEnbuyBalance,
        /// which LoadMarginCreditInfo has already rounded down.
        /// </summary>
        private bool _IsWarnInitAmtBigAssureEnbuyBalance;
        /// <summary>
        /// 是否预警初始投资金额大于可用余额
        /// </summary>
        public bool IsWarnInitAmtBigAssureEnbuyBalance
        {
            get { return _IsWarnInitAmtBigAssureEnbuyBalance; }
            set { this.UpdateProperty(ref _IsWarnInitAmtBigAssureEnbuyBalance, value); }
        }

        private bool _IsWarnOwnInitAmtBigAssureEnbuyBalance;
        /// <summary>
        /// 是否预警自有资金申购初始投资金额大于可用余额
        /// </summary>
        public bool IsWarnOwnInitAmtBigAssureEnbuyBalance
        {
            get { return _IsWarnOwnInitAmtBigAssureEnbuyBalance; }
            set { this.UpdateProperty(ref _IsWarnOwnInitAmtBigAssureEnbuyBalance, value); }
        }

        /// <summary>
        /// NaN marks an amount the user has not entered yet; the leveraged-buy CanExecute check
        /// rejects a NaN InitAmt. Because NaN never equals NaN, assigning NaN again still passes
        /// the change guard below and reruns the recalculation.
        /// </summary>
        private double _InitAmt = double.NaN;
        /// <summary>
        /// Entry point for the leveraged initial amount; each real change recomputes TotalInitAmt
        /// and the balance warning before notifying.
        /// </summary>
        public double InitAmt
        {
            get
            {
                return _InitAmt;
            }
            set
            {
                if (_InitAmt != value)
                {
                    _InitAmt = value;
                    // In mode "1" the leverage is a percentage added on top of the amount, so
                    // TotalInitAmt = InitAmt × (1 + InitLever / 100). Example: InitAmt 100000 with
                    // InitLever 150 gives 100000 + 1.5 × 100000 = 250000.
                    if (ApplyOpenMode == "1")
                    {
                        TotalInitAmt = InitAmt + (InitLever / 100) * InitAmt;
                    }
                    else
                    {
                        // Setting InitLever to 0 runs the InitLever setter, which also takes its
                        // non-"1" branch and assigns TotalInitAmt = InitAmt; the InitLever guard
                        // stops the call from repeating once the value is 0.
                        InitLever = 0;
                        TotalInitAmt = InitAmt;
                    }

                    // If ClientMarginCreditInfo were null, the lifted comparison with null yields
                    // false and the warning is cleared; a NaN on either side also clears it.
                    if (value > ClientMarginCreditInfo?.AssureEnbuyBalance.Value)
                    {
                        IsWarnInitAmtBigAssureEnbuyBalance = true;
                    }
                    else
                    {
                        IsWarnInitAmtBigAssureEnbuyBalance = false;
                    }
                    OnPropertyChanged("InitAmt");
                }
            }
        }

        private double _OwnInitAmt = double.NaN;
        public double OwnInitAmt
        {
            get
            {
                return _OwnInitAmt;
            }
            set
            {
                if (_OwnInitAmt != value)
                {
                    // The own-capital amount has no leverage, so its total equals the amount
                    // itself; OwnTotalInitAmt then derives its margin amount from it.
                    _OwnInitAmt = value;
                    OwnTotalInitAmt = OwnInitAmt;
                    // Same rule as the leveraged amount: a warning only when the amount is
                    // strictly above the rounded AssureEnbuyBalance, e.g. 9990.00 does not warn
                    // against a balance of 9990.00, while 9990.01 does.
                    if (value > ClientMarginCreditInfo?.AssureEnbuyBalance.Value)
                    {
                        IsWarnOwnInitAmtBigAssureEnbuyBalance = true;
                    }
                    else
                    {
                        IsWarnOwnInitAmtBigAssureEnbuyBalance = false;
                    }
                    OnPropertyChanged("OwnInitAmt");
                }
            }
        }

        /// <summary>
        /// Filled from ClientMarginCreditInfo.AssetFloor and AssetCap by LoadMarginCreditInfo; the
        /// class itself does not clamp InitAmt to this range.
        /// </summary>
        private double _MinInitAmt;
        public double MinInitAmt
        {
            get
            {
                return _MinInitAmt;
            }
            set
            {
                this.UpdateProperty(ref _MinInitAmt, value);
            }
        }
        private double _MaxInitAmt;
        public double MaxInitAmt
        {
            get
            {
                return _MaxInitAmt;
            }
            set
            {
                this.UpdateProperty(ref _MaxInitAmt, value);
            }
        }

        /// <summary>
        /// Set by the InitLever setter whenever the leverage passed in is above 125.
        /// </summary>
        private bool _IsWarn;
        public bool IsWarn
        {
            get { return _IsWarn; }
            set { this.UpdateProperty(ref _IsWarn, value); }
        }

        /// <summary>
        /// 参考平均杠杆
        /// </summary>
        private double _avgLeverInit;
        /// <summary>
        /// LoadMarginCreditInfo sets the fixed values 200 and 1000 here after a successful query;
        /// they are not derived from the credit data.
        /// </summary>
        public double AvgLeverInit
        {
            get
            {
                return _avgLeverInit;
            }
            set
            {
                this.UpdateProperty(ref _avgLeverInit, value);
            }
        }

        /// <summary>
        /// 最大杠杆上限
        /// </summary>
        private double _BigLeverInit;
        public double BigLeverInit
        {
            get
            {
                return _BigLeverInit;
            }
            set
            {
                this.UpdateProperty(ref _BigLeverInit, value);
            }
        }
        /// <summary>
        /// Leverage in percent units: ExecuteTradePlan sends InitLever / 100, so 150 is sent as
        /// 1.5. SetPercentCommand and PositionPercent also write through this setter.
        /// </summary>
        private double _InitLever;
        public double InitLever
        {
            get
            {
                return _InitLever;
            }
            set
            {
                if (_InitLever != value)
                {
                    _InitLever = value;
                    // Same total formula as in the InitAmt setter, so changing either input keeps
                    // TotalInitAmt consistent with both.
                    if (ApplyOpenMode == "1")
                    {
                        TotalInitAmt = InitAmt + (InitLever / 100) * InitAmt;
                    }
                    else
                    {
                        // Outside mode "1" the leverage is forced back to 0; the nested call sets
                        // _InitLever to 0 first, so its own guard ends the recursion.
                        InitLever = 0;
                        TotalInitAmt = InitAmt;
                    }

                    // Strict comparison: 125 clears IsWarn and 126 sets it. The test uses the
                    // value passed to this call.
                    if (value > 125)
                    {
                        IsWarn = true;
                    }
                    else
                    {
                        IsWarn = false;
                    }
                    OnPropertyChanged("InitLever");

                }
            }
        }
        /// <summary>
        /// Percent limits derived in LoadMarginCreditInfo from the credit data's LeverFloor and
        /// LeverCap multiplied by 100, e.g. 0.5 becomes 50.
        /// </summary>
        private double _MinInitLever;
        public double MinInitLever
        {
            get
            {
                return _MinInitLever;
            }
            set
            {
                this.UpdateProperty(ref _MinInitLever, value);
            }
        }
        private double _MaxInitLever;
        public double MaxInitLever
        {
            get
            {
                return _MaxInitLever;
            }
            set
            {
                this.UpdateProperty(ref _MaxInitLever, value);
            }
        }

        /// <summary>
        /// 预警值下限
        /// </summary>
        private double _LeverFloor = double.NaN;
        public double LeverFloor
        {
            get
            {
                return _LeverFloor;
            }
            set
            {
                this.UpdateProperty(ref _LeverFloor, value);
            }
        }

        /// <summary>
        /// 预警值上限
        /// </summary>
        private double _LeverCap = double.NaN;
        public double LeverCap
        {
            get
            {
                return _LeverCap;
            }
            set
            {
                this.UpdateProperty(ref _LeverCap, value);
            }
        }

        public string VacName
        {
            get { return _VacName; }
            set
            {
                // Defaults in the constructor to the product name, or to an empty string when that
                // name is null, and is passed to the plan-generation calls.
                if (_VacName != value)
                {
                    _VacName = value;
                    OnPropertyChanged("VacName");
                }
            }
        }

        /// <summary>
        /// Backing field for SelectedText below; placed here apart from its property.
        /// </summary>
        private string _SelectedText;
        public string SelectExtendFlagText
        {
            get { return _SelectExtendFlagText; }
            set { this.UpdateProperty(ref _SelectExtendFlagText, value); }
        }



        /// <summary>
        /// Auto-extension choice used on the leveraged-buy tab; ParticipatePortfolioCommand rejects
        /// a null or blank value there, and ExecuteTradePlan passes it to the leveraged plan
        /// queries.
        /// </summary>
        public string SelectedText
        {
            get { return _SelectedText; }
            set
            {
                if (_SelectedText != value)
                {
                    _SelectedText = value;
                    // SelectedText and SelectedAutoForwardText both write SelectExtendFlagText, so
                    // it reflects whichever of the two changed last.
                    SelectExtendFlagText = EExtendFlag.GetExtendFlagText(value);
                    OnPropertyChanged("SelectedText");
                }
            }
        }

        private string _SelectedAutoForwardText;

        /// <summary>
        /// Auto-extension choice used on the own-capital tab; it is validated and sent to the plan
        /// query only when that tab is selected.
        /// </summary>
        public string SelectedAutoForwardText
        {
            get { return _SelectedAutoForwardText; }
            set
            {
                if (_SelectedAutoForwardText != value)
                {
                    _SelectedAutoForwardText = value;
                    SelectExtendFlagText = EExtendFlag.GetExtendFlagText(value);
                    OnPropertyChanged("SelectedAutoForwardText");
                }
            }
        }

        /// <summary>
        /// Defaults to "1" and is sent unchanged as the last argument of ExecuteTxnPlanConfirm.
        /// </summary>
        private string _SelectAggressiveLevel = "1";
        public string SelectAggressiveLevel
        {
            get { return _SelectAggressiveLevel; }
            set { this.UpdateProperty(ref _SelectAggressiveLevel, value); }
        }

        /// <summary>
        /// True until the first non-"7" weight type has been applied; that first application skips
        /// the weight recalculation, so loading the product's stored weight type does not
        /// immediately request new weights.
        /// </summary>
        private bool _FirstLoad { get; set; } = true;

        private string _SelectWeightType;
        /// <summary>
        /// Weight-type switch. Type "7" shows the weight column for manual editing, type "6"
        /// selects every component and recalculates them all, and other types recalculate only the
        /// selected components.
        /// </summary>
        public string SelectWeightType
        {
            get { return _SelectWeightType; }
            set
            {
                if (_SelectWeightType != value)
                {
                    _SelectWeightType = value;
                    OnPropertyChanged("SelectWeightType");
                    // The dispatcher is taken from the thread running the setter, and the handling
                    // runs about 100 ms later on it rather than inside the setter.
                    // SelectWeightType is read at that moment, so after several quick changes each
                    // delayed callback sees the latest value.
                    System.Windows.Threading.Dispatcher uiDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                    Task.Delay(100).ContinueWith((x) =>
                    {
                        uiDispatcher.BeginInvoke(new Action(() =>
                        {
                            // Reset first so that only type "6" leaves the operate column hidden.
                            OperateColumnVisible = true;
                            if (SelectWeightType == "7")
                            {
                                WeightColumnVisible = true;
                            }
                            else
                            {
                                if (SelectWeightType == "6")
                                {
                                    OperateColumnVisible = false;
                                    // Type "6" works on all components: the selection manager and
                                    // every row's IsSelected are set to true before the
                                    // recalculation.
                                    SelectionManager.IsAllSelected = true;
                                    _ProductDistSource.ToList().ForEach(a =>
                                    {
                                        a.IsSelected = true;
                                    });
                                }
                                WeightColumnVisible = false;
                                // The first pass only clears _FirstLoad; from then on each non-"7"
                                // change triggers GetCalculationWeight.
                                if (!_FirstLoad)
                                {
                                    var selectItems = SelectionManager.GetSelectedItems<ProductDistViewModel>();
                                    // Non-"6" types need at least one selected component; with
                                    // none the user is told and nothing is sent.
                                    if (selectItems.Count == 0 && SelectWeightType != "6")
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show("请至少选择一条成分信息进行权重更新", ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    string scrCodeTxt = string.Empty;
                                    // The component list is the selected ScrCodes joined by
                                    // semicolons with the trailing one trimmed, e.g. "A;B"; type
                                    // "6" sends an empty string so the server weighs all
                                    // components.
                                    if (SelectWeightType != "6")
                                    {
                                        foreach (ProductDistViewModel weightItem in selectItems)
                                        {
                                            scrCodeTxt += weightItem.ScrCode + ";";
                                        }
                                    }
                                    GetCalculationWeight(this.ProductItem.AcctType, this.ProductItem.Acct, this.ProductItem.ProdCode, SelectWeightType, scrCodeTxt.TrimEnd(';'));
                                }
                                else
                                {
                                    _FirstLoad = false;
                                }
                            }
                        }));
                    });
                }
            }
        }

        private bool _WeightColumnVisible;
        public bool WeightColumnVisible
        {
            get
            {
                return _WeightColumnVisible;
            }
            set
            {
                this.UpdateProperty(ref _WeightColumnVisible, value);
            }
        }
        private bool _OperateColumnVisible = true;
        public bool OperateColumnVisible
        {
            get
            {
                return _OperateColumnVisible;
            }
            set
            {
                this.UpdateProperty(ref _OperateColumnVisible, value);
            }
        }
        /// <summary>
        /// Width of the weight column. WeightWidth is kept 30 smaller, so the initial 150 matches
        /// the initial WeightWidth of 120.
        /// </summary>
        private DataGridLength _WeightColumnWidth = 150;
        public DataGridLength WeightColumnWidth
        {
            get
            {
                return _WeightColumnWidth;
            }
            set
            {
                if (_WeightColumnWidth != value)
                {
                    _WeightColumnWidth = value;
                    OnPropertyChanged("WeightColumnWidth");
                    // Recomputed only when the width changes.
                    WeightWidth = _WeightColumnWidth.Value - 30;
                }
            }
        }
        private double _WeightWidth = 120;
        public double WeightWidth
        {
            get
            {
                return _WeightWidth;
            }
            set
            {
                this.UpdateProperty(ref _WeightWidth, value);
            }
        }

        private Dictionary<string, string> _DicAggressiveLevel = EAggressiveLevel.FilterggressiveLevelDic(false, "2", "1", "3");
        public Dictionary<string, string> DicAggressiveLevel
        {
            get { return _DicAggressiveLevel; }
            set { this.UpdateProperty(ref _DicAggressiveLevel, value); }
        }

        /// <summary>
        /// Derived from SelectedEntrustPriceText; ExecetePlan checks it to decide whether task IDs
        /// and limit prices are sent.
        /// </summary>
        private bool _IsSetEntrustPrice;
        public bool IsSetEntrustPrice
        {
            get { return _IsSetEntrustPrice; }
            set { this.UpdateProperty(ref _IsSetEntrustPrice, value); }
        }

        private string _SelectedEntrustPriceText;
        public string SelectedEntrustPriceText
        {
            get { return _SelectedEntrustPriceText; }
            set
            {
                if (_SelectedEntrustPriceText != value)
                {
                    _SelectedEntrustPriceText = value;
                    // Only "1" enables the entrust price; null, blank or any other code disables
                    // it.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        IsSetEntrustPrice = false;
                    }
                    else
                    {
                        if (value == "1")
                        {
                            IsSetEntrustPrice = true;
                        }
                        else
                        {
                            IsSetEntrustPrice = false;
                        }
                    }
                    OnPropertyChanged("SelectedEntrustPriceText");
                }
            }
        }
        /// <summary>
        /// Start at PortfolioServiceUtils.DefRnfValue and are replaced by LoadMarginCreditInfo only
        /// when both operands of each difference are numbers.
        /// </summary>
        private UIPrice _WELLAVEXFreeMargin = PortfolioServiceUtils.DefRnfValue;
        public UIPrice WELLAVEXFreeMargin
        {
            get { return _WELLAVEXFreeMargin; }
            set { this.UpdateProperty(ref _WELLAVEXFreeMargin, value); }
        }
        private UIPrice _WELLAVEXFinCredit = PortfolioServiceUtils.DefRnfValue;
        public UIPrice WELLAVEXFinCredit
        {
            get { return _WELLAVEXFinCredit; }
            set { this.UpdateProperty(ref _WELLAVEXFinCredit, value); }
        }

        /// <summary>
        /// Changing the algorithm resets its optional parameters to NaN; ExecetePlan leaves NaN
        /// parameters out of the request.
        /// </summary>
        protected string _AlgoType;
        public string AlgoType
        {
            get
            {
                return _AlgoType;
            }
            set
            {
                if (_AlgoType != value)
                {
                    _AlgoType = value;
                    OnPropertyChanged("AlgoType");
                    MinAmount = double.NaN;
                    MinAvailableQty = double.NaN;
                    LeaveQty = double.NaN;
                }
            }
        }
        /// <summary>
        /// Marks the weight-editing step. The constructor sets it when the product's UpdWeight is
        /// 1, and OnFirstLoad then loads the components. NextstepCommand clears it, SetProdWeight
        /// sets it back on validation failure and clears it on success, and GoBackFirstStepCommand
        /// sets it again.
        /// </summary>
        private bool _IsCanUpWeight;
        public bool IsCanUpWeight
        {
            get { return _IsCanUpWeight; }
            set { this.UpdateProperty(ref _IsCanUpWeight, value); }
        }

        private bool _IsShowBackBtn;
        public bool IsShowBackBtn
        {
            get { return _IsShowBackBtn; }
            set { this.UpdateProperty(ref _IsShowBackBtn, value); }
        }

        /// <summary>
        /// 客户信用额度信息对象
        /// </summary>
        public ClientMarginCreditInfoViewModel ClientMarginCreditInfo { get; private set; } = new ClientMarginCreditInfoViewModel();
        /// <summary>
        /// 是否正在查询客户信用额度信息
        /// </summary>
        private bool IsMarginCreditInfoQuerying = false;
        /// <summary>
        /// Shows the busy text while a weight call is pending; GetCalculationWeight and
        /// SetProdWeight reset it before their await and close it after.
        /// </summary>
        private BusyViewModel _BusyViewModel = new BusyViewModel();
        public BusyViewModel BusyViewModel
        {
            get
            {
                return _BusyViewModel;
            }
            set
            {
                this.UpdateProperty(ref _BusyViewModel, value);
            }
        }
        /// <summary>
        /// True only for the duration of a weight calculation or weight-setting call.
        /// </summary>
        private bool _IsWeightSetting;
        public bool IsWeightSetting
        {
            get
            {
                return _IsWeightSetting;
            }
            set
            {
                this.UpdateProperty(ref _IsWeightSetting, value);
            }
        }

        /// <summary>
        /// Manual recalculation with the same checks and component-list format as the delayed
        /// SelectWeightType handler.
        /// </summary>
        private ICommand _UpdateWeightCommand;
        public ICommand UpdateWeightCommand
        {
            get
            {
                if (_UpdateWeightCommand == null)
                {
                    _UpdateWeightCommand = new RelayCommand((param) =>
                    {
                        var selectItems = SelectionManager.GetSelectedItems<ProductDistViewModel>();
                        // Type "6" may run with no selection because its request covers every
                        // component.
                        if (selectItems.Count == 0 && SelectWeightType != "6")
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请至少选择一条成分信息进行权重更新", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        string scrCodeTxt = string.Empty;
                        if (SelectWeightType != "6")
                        {
                            foreach (ProductDistViewModel weightItem in selectItems)
                            {
                                scrCodeTxt += weightItem.ScrCode + ";";
                            }
                        }
                        GetCalculationWeight(this.ProductItem.AcctType, this.ProductItem.Acct, this.ProductItem.ProdCode, SelectWeightType, scrCodeTxt.TrimEnd(';'));
                    });
                }
                return _UpdateWeightCommand;
            }
        }
        /// <summary>
        /// Requests server-side weights and writes them into the component rows. The call runs as
        /// async void, so callers do not wait for it, and failures surface only as a message box.
        /// </summary>
        private async void GetCalculationWeight(string acctType, string acct, string prodCode, string weightType, string components)
        {
            IsWeightSetting = true;
            _BusyViewModel.Reset();
            _BusyViewModel.Text = "权重修改中...";
            var retVal = await CATSDLIAwaitAdapter.GetCalculationWeight(acctType, acct, prodCode, weightType, components);
            IsWeightSetting = false;
            _BusyViewModel.Close();
            // A result counts as success only when the return code is 0 and the payload is not
            // null.
            if (retVal.nRetCode == 0 && retVal.retVal != null)
            {
                foreach (var retItem in retVal.retVal)
                {
                    // Each returned item is copied into a fresh
                    // ProductProdCalculationWeightViewModel so its ComponentWeight list can be
                    // walked with view-model types.
                    ProductProdCalculationWeightViewModel prodWeightCalcItem = new ProductProdCalculationWeightViewModel();
                    PortfolioServiceUtils.CopyProductProdCalculationWeight(prodWeightCalcItem, retItem);
                    if (prodWeightCalcItem.ComponentWeight != null && prodWeightCalcItem.ComponentWeight.Count > 0)
                    {
                        foreach (var weightItem in prodWeightCalcItem.ComponentWeight)
                        {
                            // Rows are matched by ScrCode; a returned code with no matching row is
                            // ignored.
                            ProductDistViewModel updateWeight = _ProductDistSource.ToList().Find(a => a.ScrCode == weightItem.ScrCode);
                            // With type "6" every matching row takes its weight. Weight is stored
                            // as a fraction with "p2" formatting and WeightPercentage as percent,
                            // e.g. 0.25 becomes 25.
                            if (SelectWeightType == "6")
                            {
                                if (updateWeight != null)
                                {
                                    updateWeight.Weight = new UIPrice(weightItem.Weight, 0, "p2");
                                    updateWeight.WeightPercentage = weightItem.Weight * 100;
                                }
                            }
                            else
                            {
                                // For other types only selected rows receive the returned weight;
                                // a row that is returned but not selected has its weight zeroed
                                // instead.
                                var isSelect = SelectionManager.GetSelectedItems<ProductDistViewModel>().ToList().Find(a => a.ScrCode == weightItem.ScrCode);
                                if (isSelect != null)
                                {
                                    isSelect.Weight = new UIPrice(weightItem.Weight, 0, "p2");
                                    isSelect.WeightPercentage = weightItem.Weight * 100;
                                }
                                else
                                {
                                    if (updateWeight != null)
                                    {
                                        updateWeight.Weight = new UIPrice(0, 0, "p2");
                                        updateWeight.WeightPercentage = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"计算产品组合成分权重信息失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }
            // Commands are asked to requery on the application dispatcher once the busy flags have
            // changed, so the buttons' enabled state follows.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        /// <summary>
        /// Validates and submits the component weights. Every component is sent, with unselected
        /// ones as "0", and the weights must add up to exactly 1 after rounding each to four
        /// decimals.
        /// </summary>
        private async void SetProdWeight(string acctType, string acct, string prodCode, string weightType)
        {
            var selectItems = SelectionManager.GetSelectedItems<ProductDistViewModel>();
            // At least one component must be selected; IsCanUpWeight is restored first so the user
            // stays on the weighting step.
            if (selectItems.Count == 0)
            {
                IsCanUpWeight = true;
                MessageBoxUtils.WPFMessageBox.Show("请至少选择一条成分信息进行权重更新", ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            List<ComponentWeightItem> _ProductDistList = new List<ComponentWeightItem>();
            foreach (var item in _ProductDistSource)
            {
                ComponentWeightItem itemWeight = new ComponentWeightItem();
                itemWeight.scrCode = item.ScrCode;
                itemWeight.scrName = item.ScrName;
                // The empty check covers every component, selected or not, so a NaN weight on any
                // row blocks the submission.
                if (double.IsNaN(item.Weight.Value))
                {
                    MessageBoxUtils.WPFMessageBox.Show($"成分信息{item.ScrCode}的权重不能为空", ResourcesHelper.GetResource("Res_Remind"), true);
                    IsCanUpWeight = true;
                    return;
                }
                var _item = selectItems.ToList().Find(a => a.ScrCode == item.ScrCode);
                if (_item != null)
                {
                    // Type "7" takes the weight the user typed as a percentage and sends it as a
                    // fraction, e.g. 40 becomes 0.4; other types send the Weight value as it
                    // stands.
                    if (SelectWeightType == "7")
                        itemWeight.weight = (_item.WeightPercentage / 100).ToString();
                    else
                        itemWeight.weight = _item.Weight.Value.ToString();
                }
                else
                {
                    itemWeight.weight = "0";
                }
                _ProductDistList.Add(itemWeight);
            }
            decimal totalWeights = default(decimal);
            _ProductDistList.ForEach(a =>
            {
                // Each weight is rounded to four places, midpoints away from zero, before summing,
                // so the comparison below is exact: 0.5 and 0.5 pass, while 0.33333, 0.33333 and
                // 0.33334 round to 0.3333 each, sum to 0.9999 and are rejected.
                totalWeights = totalWeights + Math.Round(a.weight.ToDecimal(-1), 4, MidpointRounding.AwayFromZero);
            });

            if (totalWeights != 1)
            {
                IsCanUpWeight = true;
                MessageBoxUtils.WPFMessageBox.Show("选中的成分信息的权重相加必须等于100%", ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            // The list is serialized compactly with null members left out and passed as the weight
            // payload of SetProdWeight.
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.NullValueHandling = NullValueHandling.Ignore;
            setting.StringEscapeHandling = StringEscapeHandling.Default;
            string jsonStr = JsonConvert.SerializeObject(_ProductDistList, Formatting.None, setting);
            IsWeightSetting = true;
            // IsCanUpWeight is set back to true before the call and cleared only on success, so a
            // failed submission leaves the weighting step active.
            IsCanUpWeight = true;
            _BusyViewModel.Reset();
            _BusyViewModel.Text = "权重设置中...";
            var retVal = await CATSDLIAwaitAdapter.SetProdWeight(acctType, acct, prodCode, weightType, jsonStr);
            IsWeightSetting = false;
            _BusyViewModel.Close();
            if (retVal.nRetCode == 0 && retVal.retVal != null)
            {
                IsCanUpWeight = false;
                foreach (var retItem in retVal.retVal)
                {
                    ProductProdCalculationWeightViewModel prodWeightCalcItem = new ProductProdCalculationWeightViewModel();
                    PortfolioServiceUtils.CopyProductProdCalculationWeight(prodWeightCalcItem, retItem);
                    if (prodWeightCalcItem.ComponentWeight != null && prodWeightCalcItem.ComponentWeight.Count > 0)
                    {
                        foreach (var weightItem in prodWeightCalcItem.ComponentWeight)
                        {
                            // On success only the selected rows receive the returned weights, and
                            // their WeightPercentage is not updated.
                            var updateWeight = SelectionManager.GetSelectedItems<ProductDistViewModel>().ToList().Find(a => a.ScrCode == weightItem.ScrCode);
                            if (updateWeight != null)
                            {
                                updateWeight.Weight = new UIPrice(weightItem.Weight, 0, "p2");
                            }
                        }
                    }
                }
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"设置产品组合成分权重信息失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }


        private Dictionary<string, string> _DicOpenMode;

        public Dictionary<string, string> DicOpenMode
        {
            get { return _DicOpenMode; }
            set { this.UpdateProperty(ref _DicOpenMode, value); }
        }

        /// <summary>
        /// Values of TabSelectedIndex: 0 is the leveraged-buy tab and 1 the own-capital tab. The
        /// participate command, its CanExecute check and ExecuteTradePlan branch on them.
        /// </summary>
        public const int LeveragedBuyInIndex = 0;
        public const int OwnCapitalPurchaseIndex = 1;

        private int _TabSelectedIndex;
        public int TabSelectedIndex
        {
            get { return _TabSelectedIndex; }
            set { this.UpdateProperty(ref _TabSelectedIndex, value); }
        }

        private double _Percent;
        public double Percent
        {
            get { return _Percent; }
            set { this.UpdateProperty(ref _Percent, value); }
        }

        /// <summary>
        /// Set to true once a trade plan has been generated; BackPortfolioCommand and
        /// plan-generation failures set it back to false.
        /// </summary>
        private bool _ConfirmPortfolio;
        public bool ConfirmPortfolio
        {
            get { return _ConfirmPortfolio; }
            set
            {
                if (_ConfirmPortfolio != value)
                {
                    _ConfirmPortfolio = value;
                    OnPropertyChanged("ConfirmPortfolio");
                }
            }
        }

        private ICommand _ParticipatePortfolioCommand;

        /// <summary>
        /// 申请/赎回
        /// </summary>
        public ICommand ParticipatePortfolioCommand
        {
            get
            {
                if (_ParticipatePortfolioCommand == null)
                {
                    _ParticipatePortfolioCommand = new RelayCommand((param) =>
                    {
                        // The auto-extension choice checked depends on the tab: SelectedText for
                        // leveraged buy, SelectedAutoForwardText for own capital.
                        if (TabSelectedIndex == LeveragedBuyInIndex)
                        {
                            if (string.IsNullOrWhiteSpace(SelectedText))
                            {
                                MessageBoxUtils.WPFMessageBox.Show("请选择是否自动申请展期", ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(SelectedAutoForwardText))
                            {
                                MessageBoxUtils.WPFMessageBox.Show("请选择是否自动申请展期", ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }
                        }

                        // The warning bounds must be entered together; with exactly one of them
                        // set the user is asked for the other.
                        if (!double.IsNaN(LeverFloor) && double.IsNaN(LeverCap))
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请输入杠杆比例预警值上限", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        if (double.IsNaN(LeverFloor) && !double.IsNaN(LeverCap))
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请输入杠杆比例预警值下限", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        if (!double.IsNaN(LeverFloor) && !double.IsNaN(LeverCap))
                        {
                            // Equal bounds are rejected as well, e.g. 80 and 80.
                            if (LeverFloor >= LeverCap)
                            {
                                MessageBoxUtils.WPFMessageBox.Show("预警值下限不能大于等于预警值上限", ResourcesHelper.GetResource("Res_Remind"), true);
                                return;

                            }
                            // Bounds are entered in percent and sent as fractions, e.g. 80 and 120
                            // become 0.8 and 1.2. SetCustomizedProdLever then continues to
                            // ExecuteTradePlan.
                            SetCustomizedProdLever(this.ProductItem.AcctType, this.ProductItem.Acct, this.ProductItem.ProdCode, this.ProductItem.ProdName, LeverFloor / 100, LeverCap / 100);
                        }
                        else
                        {
                            ExecuteTradePlan();
                        }
                    }, (param) =>
                    {
                        if (TabSelectedIndex == LeveragedBuyInIndex)
                        {
                            if (ApplyOpenMode == "1")
                            {
                                // Mode "1" needs an entered amount, a non-zero leverage, a total
                                // strictly below AssetCap, and an amount within the rounded
                                // balance. Example: AssetCap 1000000, InitAmt 400000 and InitLever
                                // 150 give a total of exactly 1000000, so the command stays
                                // disabled.
                                if (!IsMarginCreditInfoQuerying && !IsTrandePlanQuerying && !double.IsNaN(InitAmt) && InitLever != 0 && TotalInitAmt < ClientMarginCreditInfo.AssetCap.Value
                                && InitAmt <= ClientMarginCreditInfo?.AssureEnbuyBalance.Value
                                )
                                {
                                    return true;
                                }
                                return false;
                            }
                            else
                            {
                                // Other open modes only need a planned amount, which TargetAmt
                                // holds as NaN until entered.
                                return !IsMarginCreditInfoQuerying && !IsTrandePlanQuerying && !double.IsNaN(TargetAmt);
                            }
                        }
                        else
                        {
                            // NaN passes the != 0 test, but NaN <= balance is false, so an empty
                            // own-capital amount keeps the command disabled.
                            if (!IsMarginCreditInfoQuerying && !IsTrandePlanQuerying && OwnInitAmt != 0
                                && OwnInitAmt <= ClientMarginCreditInfo?.AssureEnbuyBalance.Value
                                )
                            {
                                return true;
                            }
                            return false;
                        }
                    });
                }
                return _ParticipatePortfolioCommand;
            }
        }

        private ICommand _NextstepCommand;

        /// <summary>
        /// 下一步
        /// </summary>
        public ICommand NextstepCommand
        {
            get
            {
                if (_NextstepCommand == null)
                {
                    _NextstepCommand = new RelayCommand((param) =>
                    {
                        // Leaving the weighting step clears IsCanUpWeight and releases component
                        // market data before the weights are submitted; SetProdWeight restores the
                        // flag if the submission is rejected.
                        IsCanUpWeight = false;
                        UnSubMDs();
                        SetProdWeight(this.ProductItem.AcctType, this.ProductItem.Acct, this.ProductItem.ProdCode, SelectWeightType);
                    });
                }
                return _NextstepCommand;
            }
        }
        private ICommand _GoBackFirstStepCommand;

        /// <summary>
        /// 回到初始界面
        /// </summary>
        public ICommand GoBackFirstStepCommand
        {
            get
            {
                if (_GoBackFirstStepCommand == null)
                {
                    _GoBackFirstStepCommand = new RelayCommand((param) =>
                    {
                        // Returning to the weighting step resubscribes component market data;
                        // symbols already in CommonMDs are not requested again.
                        IsCanUpWeight = true;
                        SubMDs();
                    });
                }
                return _GoBackFirstStepCommand;
            }
        }

        private ICommand _SetPercentCommand;

        /// <summary>
        /// 设置比例或数量
        /// </summary>
        public ICommand SetPercentCommand
        {
            get
            {
                if (_SetPercentCommand == null)
                {
                    _SetPercentCommand = new RelayCommand((param) =>
                    {
                        // Param codes: "0" and "1" put the client's AssetFloor or AssetCap into
                        // InitAmt in mode "1" or TargetAmt otherwise; "2" to "4" turn LeverInit,
                        // LeverFloor or LeverCap into percent, e.g. 1.5 becomes 150; "5" and "6"
                        // set OwnInitAmt. Any other value, or a non-string param, does nothing.
                        switch (param as string)
                        {
                            case "0":
                                if (ApplyOpenMode == "1")
                                {
                                    InitAmt = ClientMarginCreditInfo.AssetFloor.Value;
                                }
                                else
                                {
                                    TargetAmt = ClientMarginCreditInfo.AssetFloor.Value;
                                }
                                break;
                            case "1":
                                if (ApplyOpenMode == "1")
                                {
                                    InitAmt = ClientMarginCreditInfo.AssetCap.Value;
                                }
                                else
                                {
                                    TargetAmt = ClientMarginCreditInfo.AssetCap.Value;
                                }
                                break;
                            case "2":
                                InitLever = ClientMarginCreditInfo.LeverInit.Value * 100;
                                break;
                            case "3":
                                InitLever = ClientMarginCreditInfo.LeverFloor.Value * 100;
                                break;
                            case "4":
                                InitLever = ClientMarginCreditInfo.LeverCap.Value * 100;
                                break;
                            case "5":
                                OwnInitAmt = ClientMarginCreditInfo.AssetFloor.Value;
                                break;
                            case "6":
                                OwnInitAmt = ClientMarginCreditInfo.AssetCap.Value;
                                break;
                        }
                    });
                }
                return _SetPercentCommand;
            }
        }

        private double _PositionPercent;

        /// <summary>
        /// 仓位比例
        /// </summary>
        public double PositionPercent
        {
            get { return _PositionPercent; }
            set
            {
                if (_PositionPercent != value)
                {
                    _PositionPercent = value;
                    // The position percentage is passed straight to InitLever, so all leverage
                    // rules and totals apply to it.
                    InitLever = value;
                    OnPropertyChanged("PositionPercent");
                }
            }
        }

        private string _ApplyOpenMode;

        /// <summary>
        /// 申请开仓运作方式
        /// 1、融资
        /// 2、自有资金
        /// </summary>
        public string ApplyOpenMode
        {
            get { return _ApplyOpenMode; }
            set
            {
                if (_ApplyOpenMode != value)
                {
                    // The field is assigned before the dependent setters run, so the InitLever
                    // setter called below already sees the new mode and takes its non-"1" branch.
                    _ApplyOpenMode = value;
                    if (value == "1")
                    {
                        TotalInitAmt = InitAmt + (InitLever / 100) * InitAmt;
                    }
                    else
                    {
                        // Outside mode "1" the leverage setter first sets TotalInitAmt from
                        // InitAmt; the next line overrides it with TargetAmt, so the order of
                        // these two assignments decides the final total.
                        InitLever = 0;
                        TotalInitAmt = TargetAmt;
                        PositionPercent = 0;
                    }
                    OnPropertyChanged("ApplyOpenMode");
                }
            }
        }

        private UIPrice _TotalMarginInitAmt = PortfolioServiceUtils.DefRnfValue;

        /// <summary>
        /// 合格保证金发生额
        /// </summary>
        public UIPrice TotalMarginInitAmt
        {
            get { return _TotalMarginInitAmt; }
            set { this.UpdateProperty(ref _TotalMarginInitAmt, value); }
        }

        private UIPrice _OwnTotalMarginInitAmt = PortfolioServiceUtils.DefRnfValue;

        /// <summary>
        /// 自有资金-合格保证金发生额
        /// </summary>
        public UIPrice OwnTotalMarginInitAmt
        {
            get { return _OwnTotalMarginInitAmt; }
            set { this.UpdateProperty(ref _OwnTotalMarginInitAmt, value); }
        }

        private bool _IsWarnTotalInitAmtBigAssetCap;
        /// <summary>
        /// 是否预警总开仓证券金额大于客户可申请的交易规模上限
        /// </summary>
        public bool IsWarnTotalInitAmtBigAssetCap
        {
            get
            {
                return _IsWarnTotalInitAmtBigAssetCap;
            }
            set
            {
                this.UpdateProperty(ref _IsWarnTotalInitAmtBigAssetCap, value);
            }
        }

        /// <summary>
        /// 计划投资金额
        /// </summary>

        private double _TargetAmt = double.NaN;

        /// <summary>
        /// Planned amount for open modes other than "1"; each change becomes TotalInitAmt directly,
        /// without leverage.
        /// </summary>
        public double TargetAmt
        {
            get { return _TargetAmt; }
            set
            {
                if (_TargetAmt != value)
                {
                    _TargetAmt = value;
                    TotalInitAmt = TargetAmt;
                    OnPropertyChanged("TargetAmt");
                }
            }
        }

        private double _TotalInitAmt = double.NaN;

        public double TotalInitAmt
        {
            get { return _TotalInitAmt; }
            set
            {
                if (_TotalInitAmt != value)
                {
                    // Example of the margin formula: a total of 250000 with FinWeight 0.5 gives
                    // 125000.00, formatted "n2".
                    _TotalInitAmt = value;
                    // 合格保证金发生额=初始投资金额合计*折保证金率
                    TotalMarginInitAmt = new UIPrice(value * ClientMarginCreditInfo.FinWeight.Value, 0, "n2");
                    // Warns only above AssetCap. A total equal to the cap raises no warning but
                    // still keeps the participate command disabled, which requires a total
                    // strictly below the cap.
                    if (value > ClientMarginCreditInfo.AssetCap.Value)
                    {
                        IsWarnTotalInitAmtBigAssetCap = true;
                    }
                    else
                    {
                        IsWarnTotalInitAmtBigAssetCap = false;
                    }
                    OnPropertyChanged("TotalInitAmt");
                }
            }
        }

        private double _OwnTotalInitAmt = double.NaN;

        public double OwnTotalInitAmt
        {
            get { return _OwnTotalInitAmt; }
            set
            {
                if (_OwnTotalInitAmt != value)
                {
                    _OwnTotalInitAmt = value;
                    // 合格保证金发生额=初始投资金额合计*折保证金率
                    OwnTotalMarginInitAmt = new UIPrice(value * ClientMarginCreditInfo.FinWeight.Value, 0, "n2");
                    OnPropertyChanged("OwnTotalInitAmt");
                }
            }
        }

        /// <summary>
        /// A single plan object reused for every returned plan item; each copy overwrites it, so
        /// the VacId and PlanId sent by ExecetePlan come from the last item copied.
        /// </summary>
        public TradePlanViewModel vm { get; private set; } = new TradePlanViewModel();

        /// <summary>
        /// Optional algorithm parameters; NaN means not set, and the AlgoType setter resets all
        /// three to NaN.
        /// </summary>
        private double _MinAmount = double.NaN;

        public double MinAmount
        {
            get
            {
                return _MinAmount;
            }
            set
            {
                this.UpdateProperty(ref _MinAmount, value);
            }
        }

        private double _MinAvailableQty = double.NaN;
        public double MinAvailableQty
        {
            get
            {
                return _MinAvailableQty;
            }
            set
            {
                this.UpdateProperty(ref _MinAvailableQty, value);
            }
        }
        private double _LeaveQty = double.NaN;
        public double LeaveQty
        {
            get
            {
                return _LeaveQty;
            }
            set
            {
                this.UpdateProperty(ref _LeaveQty, value);
            }
        }

        /// <summary>
        /// 是否正在查询交易方案
        /// </summary>
        private bool _IsTrandePlanQuerying;
        /// <summary>
        /// Read by the participate CanExecute check; SetCustomizedProdLever sets it and
        /// ExecuteTradePlan clears it after the plan query returns.
        /// </summary>
        public bool IsTrandePlanQuerying
        {
            get
            {
                return _IsTrandePlanQuerying;
            }
            set
            {
                this.UpdateProperty(ref _IsTrandePlanQuerying, value);
            }
        }

        /// <summary>
        /// Saves the customized leverage warning bounds and then generates the trade plan whatever
        /// the result; a failed save is only written to the event log at debug level.
        /// </summary>
        private async void SetCustomizedProdLever(string acctType, string acct, string prodCode, string prodName, double leverFloor, double leverCap)
        {
            IsTrandePlanQuerying = true;
            var retBig = await CATSDLIAwaitAdapter.SetCustomizedProdLever(acctType, acct, prodCode, prodName, leverFloor, leverCap);
            IsMarginCreditInfoQuerying = false;
            if (retBig.nRetCode == 0)
            {
                ExecuteTradePlan();
            }
            else
            {
                IsTrandePlanQuerying = false;
                WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz SetCustomizedProdLever failed:{retBig.nRetCode}_{retBig.sErrorMsg}");
                ExecuteTradePlan();
            }
        }

        /// <summary>
        /// 参与品种的话，需要产生交易方案，杠杆指数系统基于当前持仓、客户配置额度等因素生成交易方案
        /// </summary>
        private async void ExecuteTradePlan()
        {
            // Every market-data subscription, including the component ones, is released before the
            // plan rows replace them.
            UnSubMDs();
            CRetVal<List<TradePlanItem>> retBig = null;
            // Leveraged tab in mode "1" requests a margin plan with InitAmt and leverage as a
            // fraction; leveraged tab in other modes requests an unfunded plan with TargetAmt; the
            // own-capital tab requests a margin plan with mode "0", leverage "0" and OwnInitAmt.
            if (TabSelectedIndex == LeveragedBuyInIndex)
            {
                if (ApplyOpenMode == "1")
                {
                    retBig = await CATSDLIAwaitAdapter.QueryMarginTxnPlanGenLongOpen(this.ProductItem.AcctType, this.ProductItem.Acct, this.ProductItem.ProdCode, ApplyOpenMode, this.ProductItem.OpenDir, InitAmt.ToString(), (InitLever / 100).ToString(), VacName, SelectedText);
                }
                else
                {
                    retBig = await CATSDLIAwaitAdapter.QueryPlanGenLongUnfundedOpen(this.ProductItem.AcctType, this.ProductItem.Acct, this.ProductItem.ProdCode, ApplyOpenMode, this.ProductItem.OpenDir, TargetAmt.ToString(), VacName, SelectedText);
                }
            }
            else
            {
                retBig = await CATSDLIAwaitAdapter.QueryMarginTxnPlanGenLongOpen(this.ProductItem.AcctType, this.ProductItem.Acct, this.ProductItem.ProdCode, "0", this.ProductItem.OpenDir, OwnInitAmt.ToString(), "0", VacName, SelectedAutoForwardText);
            }

            IsTrandePlanQuerying = false;
            if (retBig != null && retBig.nRetCode == 0)
            {
                if (retBig?.retVal != null)
                {
                    // The details of all returned plans are collected into one list, and the rows
                    // are replaced under the trade-plan lock before their symbols are subscribed.
                    ConfirmPortfolio = true;
                    List<TradeDetailViewModel> tradeDetailViewModels = new List<TradeDetailViewModel>();
                    foreach (var item in retBig.retVal)
                    {
                        if (item != null)
                        {
                            PortfolioServiceUtils.CopyTradePlan(vm, item);
                            tradeDetailViewModels.AddRange(vm.Detail);
                        }
                    }
                    lock (_SyncTradePlanObject)
                    {
                        _TradePlanSource.Clear();
                        _TradePlanSource.AddRange(tradeDetailViewModels);
                        TradePlanSubMDs();
                    }
                }
                else
                {
                    // A success code with no payload is handled like a failure: the plan list is
                    // emptied and the confirmation step is left.
                    lock (_SyncTradePlanObject)
                    {
                        ConfirmPortfolio = false;
                        _TradePlanSource.Clear();
                        MessageBoxUtils.WPFMessageBox.Show($"开仓交易方案生成失败:[{retBig?.nRetCode}]{retBig?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                }
            }
            else
            {
                lock (_SyncTradePlanObject)
                {
                    ConfirmPortfolio = false;
                    _TradePlanSource.Clear();
                    MessageBoxUtils.WPFMessageBox.Show($"开仓交易方案生成失败:[{retBig?.nRetCode}]{retBig?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        /// <summary>
        /// 已订阅的行情数据
        /// </summary>
        private Dictionary<string, CommonMDViewModel> CommonMDs = new Dictionary<string, CommonMDViewModel>();
        public void UnSubMDs()
        {
            if (CommonMDs.Keys.ToList().Count > 0)
            {
                // Iterates a copy of the keys so entries can be removed inside the loop.
                foreach (var item in CommonMDs.Keys.ToList())
                {
                    CATSQueryMDAdapter.UnSubCommonMD(CommonMDs[item]);
                    CommonMDs.Remove(item);
                }
            }
        }
        private void TradePlanSubMDs()
        {
            if (_TradePlanSource.Count > 0)
            {
                // Only symbols not yet in CommonMDs are requested. The loop below relies on
                // BatchSubCommonMD returning an entry for every requested symbol, as the
                // dictionary indexer throws for a missing key; repeated symbols just overwrite the
                // same entry.
                CATSQueryMDAdapter.BatchSubCommonMD(_TradePlanSource.Where(x => !CommonMDs.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList()).ForEach(x =>
                {
                    CommonMDs[x.SymbolFull] = x;
                });
                foreach (var x in _TradePlanSource)
                {
                    x.MDViewModel = CommonMDs[x.SymbolFull];
                }
            }
        }
        private void SubMDs()
        {
            if (_ProductDistSource.Count > 0)
            {
                // Same pattern as TradePlanSubMDs, applied to the component rows.
                CATSQueryMDAdapter.BatchSubCommonMD(_ProductDistSource.Where(x => !CommonMDs.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList()).ForEach(x =>
                {
                    CommonMDs[x.SymbolFull] = x;
                });
                foreach (var x in _ProductDistSource)
                {
                    x.MDViewModel = CommonMDs[x.SymbolFull];
                }
            }
        }

        private ICommand _BackPortfolioCommand;
        /// <summary>
        /// 返回修改参与
        /// </summary>
        public ICommand BackPortfolioCommand
        {
            get
            {
                if (_BackPortfolioCommand == null)
                {
                    _BackPortfolioCommand = new RelayCommand((param) =>
                    {
                        // Returns to the input step; subscriptions are released but the generated
                        // plan rows stay in _TradePlanSource.
                        UnSubMDs();
                        ConfirmPortfolio = false;
                    });
                }
                return _BackPortfolioCommand;
            }
        }

        private ICommand _ExecuteTransactionPlanCommand;
        /// <summary>
        /// 执行交易方案
        /// </summary>
        public ICommand ExecuteTransactionPlanCommand
        {
            get
            {
                if (_ExecuteTransactionPlanCommand == null)
                {
                    _ExecuteTransactionPlanCommand = new RelayCommand((param) =>
                    {
                        // That algorithm type requires entrust limit prices, so choosing "0" for
                        // them is refused.
                        if (AlgoType == EDDAlgoType.ZJSniper6 && SelectedEntrustPriceText == "0")
                        {
                            MessageBoxUtils.WPFMessageBox.Show("ZJSniper6算法必须设置算法委托上/下限价格，请选择是", true);
                            return;
                        }
                        ExecetePlan();
                    }, (param) =>
                    {
                        // && binds tighter than ||, so when not executing the command is enabled
                        // either for "0", or for "1" with a non-empty plan whose rows all have
                        // valid limit prices and none is zero; any other value disables it.
                        return !IsExecuting && (SelectedEntrustPriceText == "1" && _TradePlanSource.Count > 0 && _TradePlanSource.FirstOrDefault(a => !a.IsLimitPricesValid) == null && _TradePlanSource.FirstOrDefault(a => a.IsZero) == null || SelectedEntrustPriceText == "0");
                    });
                }
                return _ExecuteTransactionPlanCommand;
            }
        }

        private bool _IsExecuting;
        /// <summary>
        /// 执行交易方案等待机制
        /// </summary>
        public bool IsExecuting
        {
            get { return _IsExecuting; }
            set { this.UpdateProperty(ref _IsExecuting, value); }
        }

        /// <summary>
        /// 执行成功回调
        /// </summary>
        public EventHandler ExcuteCompleted;

        /// <summary>
        /// Sends the confirmed trade plan for execution with the algorithm parameters as JSON, and
        /// when entrust prices are set, comma-separated task IDs and limit prices.
        /// </summary>
        public async void ExecetePlan()
        {
            // TaskId1,TaskId2
            string forwardList = string.Empty;
            // LimitPrices1,LimitPrices2
            string costList = string.Empty;

            AlgoParamVo algoParam = new AlgoParamVo();
            algoParam.algoType = AlgoType;
            if (!double.IsNaN(MinAmount))
            {
                algoParam.minAmount = MinAmount.ToString();
            }
            if (!double.IsNaN(MinAvailableQty))
            {
                // Quantities are formatted with no decimals, so 12.6 becomes "13".
                algoParam.minAvailableQty = MinAvailableQty.ToString("0");
            }
            if (!double.IsNaN(LeaveQty))
            {
                algoParam.leaveQty = LeaveQty.ToString("0");
            }
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.NullValueHandling = NullValueHandling.Ignore;
            setting.StringEscapeHandling = StringEscapeHandling.Default;
            string jsonStr = JsonConvert.SerializeObject(algoParam, Formatting.None, setting);

            // Both lists keep a trailing comma, e.g. "T1,T2," and "10.500,9.800,"; limit prices
            // always carry three decimals.
            foreach (var _item in _TradePlanSource)
            {
                forwardList += _item.TaskId + ",";
                costList += _item.LimitPrices.ToString("0.000") + ",";
            }
            // IsExecuting disables the execute command for the whole duration of the await.
            IsExecuting = true;
            CRetVal<string> retVal;
            if (IsSetEntrustPrice)
            {
                retVal = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(this.ProductItem.AcctType, this.ProductItem.Acct, vm.VacId, vm.PlanId, jsonStr, costList, forwardList, SelectAggressiveLevel);
            }
            else
            {
                retVal = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(this.ProductItem.AcctType, this.ProductItem.Acct, vm.VacId, vm.PlanId, jsonStr, "", "", SelectAggressiveLevel);
            }
            IsExecuting = false;

            if (retVal != null && retVal.nRetCode == 0 && retVal != null && retVal.retVal != null)
            {
                // On success the view is closed before the confirmation message, which includes
                // the string returned by the server.
                CloseCommand.Execute(null);
                MessageBoxUtils.WPFMessageBox.Show("交易方案已发起，请投资者至【我的杠杆指数】-【交易方案】查看" + (retVal != null ? retVal.retVal : null), ResourcesHelper.GetResource("Res_Remind"), true);
                ExcuteCompleted?.Invoke(this, new EventArgs());
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"交易方案发起失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        /// <summary>
        /// The credit query is awaited first so the limits exist before components load; the
        /// component list is loaded only when the product allows weight updates.
        /// </summary>
        protected override async void OnFirstLoad(object param)
        {
            if (this.ProductItem != null)
            {
                await LoadMarginCreditInfo(this.ProductItem.AcctType, this.ProductItem.Acct, this.ProductItem.ProdCode);
                if (IsCanUpWeight)
                {
                    LoadProductDist(this.ProductItem.AcctType, this.ProductItem.Acct, this.ProductItem.ProdCode);
                }
            }
        }

        private async void LoadProductDist(string acctType, string acct, string prodCode)
        {
            // Releases existing subscriptions before the component rows are replaced.
            UnSubMDs();
            var retVal = await CATSDLIAwaitAdapter.QueryMarginProductDist(acctType, acct, prodCode);
            if (retVal.nRetCode == 0 && retVal.retVal != null)
            {
                List<ProductDistViewModel> _dties = new List<ProductDistViewModel>();
                if (retVal.retVal != null && retVal.retVal.Count > 0)
                {
                    // 权重定义方式
                    //1-自定义 
                    //2-等权定义
                    //3-市值权重
                    // 自定义 匹配到等权定义
                    if (retVal.retVal[0].weightType == "1" || retVal.retVal[0].weightType == "2")
                    {
                        // Stored types "1" and "2" both open the dialog as type "6"; any other
                        // type is parsed as a number and reformatted without decimals, e.g. "3.0"
                        // becomes "3". The SelectWeightType handler runs about 100 ms later and
                        // skips recalculation on this first non-"7" assignment.
                        SelectWeightType = "6";
                    }
                    else
                    {
                        SelectWeightType = retVal.retVal[0].weightType.ToDouble(-1).ToString("0");
                    }

                    foreach (var item in retVal.retVal)
                    {
                        if (item != null)
                        {
                            ProductDistViewModel radio = new ProductDistViewModel();
                            PortfolioServiceUtils.CopyProductDist(radio, item);
                            // Every loaded component starts selected.
                            radio.IsSelected = true;
                            _dties.Add(radio);
                        }
                    }
                }
                lock (_SyncProductDistObject)
                {
                    _ProductDistSource.Clear();
                    _ProductDistSource.AddRange(_dties);
                    SubMDs();
                }
            }
            else
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz LoadProductDist failed:{acctType}_{acct}_{prodCode}_{retVal.nRetCode}_{retVal.sErrorMsg}");
            }
        }
        /// <summary>
        /// Returns a Task, unlike the other loaders, so OnFirstLoad can wait for the credit limits.
        /// </summary>
        private async Task LoadMarginCreditInfo(string acctType, string acct, string prodCode)
        {
            IsMarginCreditInfoQuerying = true;
            var retVal = await CATSDLIAwaitAdapter.QueryClientMarginCreditInfo(acctType, acct, prodCode);
            if (retVal.nRetCode == 0 && retVal.retVal != null && retVal.retVal.Count > 0)
            {
                IsMarginCreditInfoQuerying = false;
                // The client's credit data is read from the first element of the result only. An
                // empty list is handled as a failure by the check above.
                PortfolioServiceUtils.CopyClientCreditInfo(ClientMarginCreditInfo, retVal.retVal[0]);
                MinInitAmt = ClientMarginCreditInfo.AssetFloor.Value;
                MaxInitAmt = ClientMarginCreditInfo.AssetCap.Value;
                // The balance is divided by 1.001 and floored to cents: 10010 becomes 10000.00,
                // and 10000 gives 9990.00999…, which floors to 9990.00. The amount warnings and
                // CanExecute checks compare against this reduced value.
                ClientMarginCreditInfo.AssureEnbuyBalance = new UIPrice(Math.Floor(ClientMarginCreditInfo.AssureEnbuyBalance.Value / 1.001 * 100) / 100, 0, "n2");
                // Leverage limits are converted from fractions to percent, e.g. 2.5 becomes 250.
                MinInitLever = ClientMarginCreditInfo.LeverFloor.Value * 100;
                MaxInitLever = ClientMarginCreditInfo.LeverCap.Value * 100;
                AvgLeverInit = 200;
                BigLeverInit = 1000;
                // 可使用余额（可用保证金-冻结余额）
                if (!double.IsNaN(ClientMarginCreditInfo.FreeMargin.Value) && !double.IsNaN(ClientMarginCreditInfo.FrozenAmt.Value))
                {
                    // Example: FreeMargin 50000 and FrozenAmt 2000 give 48000.00.
                    WELLAVEXFreeMargin = new UIPrice(ClientMarginCreditInfo.FreeMargin.Value - ClientMarginCreditInfo.FrozenAmt.Value, 0, "n2");
                }
                // 可使用余额（可用融资规模-冻结余额）
                if (!double.IsNaN(ClientMarginCreditInfo.FinCredit.Value) && !double.IsNaN(ClientMarginCreditInfo.FrozenAmt.Value))
                {
                    WELLAVEXFinCredit = new UIPrice(ClientMarginCreditInfo.FinCredit.Value - ClientMarginCreditInfo.FrozenAmt.Value, 0, "n2");
                }
            }
            else
            {
                // A failed query leaves the querying flag set, keeping the participate command
                // disabled for this dialog.
                IsMarginCreditInfoQuerying = true;
                MessageBoxUtils.WPFMessageBox.Show($"查询客户信用额度信息失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }
        public ParticipatePortfolioViewModel(ProductViewModel model)
        {
            // The trade-plan view is created even when no model is passed, while the component
            // view and selection manager are created only for a non-null model.
            TradePlanInfoView = SyncNeedListCollecitonView.SafeCreateView(_TradePlanSource, _SyncTradePlanObject);
            if (model != null)
            {
                // Weight editing is enabled only when UpdWeight is numeric and parses to exactly
                // 1.
                if (model.UpdWeight.IsDoubleNotNaN() && int.Parse(model.UpdWeight, NumberStyles.Any) == 1)
                {
                    IsCanUpWeight = true;
                    IsShowBackBtn = true;
                }
                this.ProductItem = model;
                VacName = this.ProductItem.ProdName ?? "";
                // The open-mode choices depend on the product's open direction: "0" offers one
                // filtered set and any other value another.
                if (this.ProductItem.OpenDir == "0")
                {
                    DicOpenMode = EOpenMode.FilterOpenModeDic(false, "3", "1");
                }
                else
                {
                    DicOpenMode = EOpenMode.FilterOpenModeDic(false, "2");
                }
                ProductDistInfoView = SyncNeedListCollecitonView.SafeCreateView(_ProductDistSource, _SyncProductDistObject);
                SelectionManager = new ItemsSelectionManager(ProductDistInfoView, new object());
                SelectionManager.EditCommand.Execute("0");
                // Everything is selected before SelectionChanged is subscribed, so this initial
                // selection does not trigger a weight calculation.
                SelectionManager.IsAllSelected = true;
                SelectionManager.SelectionChanged += SelectionManager_SelectionChanged;
            }
        }

        /// <summary>
        /// Recalculates weights as soon as the selection changes, but only for types other than "6"
        /// and "7" and only when something is selected; an empty selection is ignored without a
        /// message.
        /// </summary>
        private void SelectionManager_SelectionChanged()
        {
            var selectItems = SelectionManager.GetSelectedItems<ProductDistViewModel>();
            if (SelectWeightType != "6" && SelectWeightType != "7")
            {
                if (selectItems.Count > 0)
                {
                    string scrCodeTxt = string.Empty;
                    foreach (ProductDistViewModel weightItem in selectItems)
                    {
                        scrCodeTxt += weightItem.ScrCode + ";";
                    }
                    GetCalculationWeight(this.ProductItem.AcctType, this.ProductItem.Acct, this.ProductItem.ProdCode, SelectWeightType, scrCodeTxt.TrimEnd(';'));
                }
            }
        }
    }

}
