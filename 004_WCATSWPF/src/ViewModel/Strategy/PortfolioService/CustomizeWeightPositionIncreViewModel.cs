/*
 * Backs a view that adds to a client's margin-financed long portfolio using custom component
 * weights, first by generating a trade plan and then by confirming it for execution. Construction
 * starts two queries without awaiting them: one fills credit figures such as available amount and
 * free margin, the other fills the component rows the user weights. ParticipatePortfolioCommand
 * checks that the weights total 100% and requests a plan, whose rows replace _TradePlanSource and
 * set ConfirmPortfolio. ExecuteTransactionPlanCommand then submits that plan with the VacId and
 * PlanId held in vm. Both row sets share one market-data subscription map keyed by SymbolFull, and
 * command availability is re-queried on the dispatcher after each async call.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class CustomizeWeightPositionIncreViewModel : BaseViewModel
    {
        public ClientHoldingViewModel ClientHoldingItem { get; set; }

        /// <summary>
        /// Rows of the generated trade plan. They are replaced only inside a lock on
        /// _SyncTradePlanObject, the same object handed to SafeCreateView for TradePlanInfoView.
        /// ExecetePlan reads their TaskId and LimitPrices.
        /// </summary>
        private ObservableCollection<TradeDetailViewModel> _TradePlanSource = new ObservableCollection<TradeDetailViewModel>();

        private readonly object _SyncTradePlanObject = new object();
        public SyncNeedListCollecitonView TradePlanInfoView { get; set; }
        /// <summary>
        /// 积极度
        /// </summary>
        private string _SelectAggressiveLevel = "1";
        /// <summary>
        /// Sent unchanged as the last argument of ExecuteTxnPlanConfirm. It defaults to "1".
        /// </summary>
        public string SelectAggressiveLevel
        {
            get
            {
                return _SelectAggressiveLevel;
            }
            set
            {
                UpdateProperty(ref _SelectAggressiveLevel, value);
            }
        }

        /// <summary>
        /// 积极度数据源
        /// </summary>
        private Dictionary<string, string> _DicAggressiveLevel = EAggressiveLevel.FilterggressiveLevelDic(false, "2", "1", "3");
        public Dictionary<string, string> DicAggressiveLevel
        {
            get
            {
                return _DicAggressiveLevel;
            }
            set
            {
                UpdateProperty(ref _DicAggressiveLevel, value);
            }
        }


        protected string _AlgoType;
        public string AlgoType
        {
            get
            {
                return _AlgoType;
            }
            set
            {
                // Changing the algorithm resets the three optional parameters to NaN. ExecetePlan
                // leaves NaN values out of the serialized algorithm parameters, so settings made
                // for one algorithm are not carried over to another.
                if (_AlgoType != value)
                {
                    _AlgoType = value;
                    OnPropertyChanged(nameof(AlgoType));
                    MinAmount = Double.NaN;
                    MinAvailableQty = Double.NaN;
                    LeaveQty = Double.NaN;
                }
            }
        }

        private double _MinAmount = Double.NaN;
        public double MinAmount
        {
            get
            {
                return _MinAmount;
            }
            set
            {
                UpdateProperty(ref _MinAmount, value);
            }
        }

        private double _MinAvailableQty = Double.NaN;
        public double MinAvailableQty
        {
            get
            {
                return _MinAvailableQty;
            }
            set
            {
                UpdateProperty(ref _MinAvailableQty, value);
            }
        }

        private double _LeaveQty = Double.NaN;
        public double LeaveQty
        {
            get
            {
                return _LeaveQty;
            }
            set
            {
                UpdateProperty(ref _LeaveQty, value);
            }
        }


        /// <summary>
        /// Copied from the credit query's AssetFloor and AssetCap. Until that query succeeds they
        /// stay at 0.
        /// </summary>
        private double _MinInitAmt;

        public double MinInitAmt
        {
            get { return _MinInitAmt; }
            set { UpdateProperty(ref _MinInitAmt, value); }
        }
        private double _MaxInitAmt;

        public double MaxInitAmt
        {
            get { return _MaxInitAmt; }
            set { UpdateProperty(ref _MaxInitAmt, value); }
        }

        /// <summary>
        /// 是否设置了委托价格?（委托价格是用于ZJSniper（MDSniper）系列算法）
        /// </summary>
        public bool IsSetEntrustPrice
        {
            get { return _IsSetEntrustPrice; }
            set { UpdateProperty(ref _IsSetEntrustPrice, value); }
        }
        private bool _IsSetEntrustPrice;

        /// <summary>
        /// 选择的委托价格设置
        /// </summary>
        public string SelectedEntrustPriceText
        {
            get { return _SelectedEntrustPriceText; }
            set
            {
                // IsSetEntrustPrice is derived here, before the change notice is raised.
                // ExecetePlan uses it to decide whether task ids and limit prices are sent or
                // replaced by empty strings.
                if (_SelectedEntrustPriceText != value)
                {
                    _SelectedEntrustPriceText = value;

                    //按下面规则设置IsSetEntrustPrice属性:
                    //如果传入值为null,或者完全空串，则该属性值为false
                    //如果传入值为 '1' ，则该属性值为true.
                    //否则（传入值为 '0'）, 则该属性值为false
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        IsSetEntrustPrice = false;
                    }
                    else if (value == "1")
                    {
                        IsSetEntrustPrice = true;
                    }
                    else
                    {
                        IsSetEntrustPrice = false;
                    }

                    OnPropertyChanged(nameof(SelectedEntrustPriceText));
                }
            }
        }
        private string _SelectedEntrustPriceText;

        /// <summary>
        /// Holds free margin and financing credit, each minus the frozen amount. They keep
        /// PortfolioServiceUtils.DefRnfValue unless both operands come back as numbers.
        /// </summary>
        public UIPrice WELLAVEXFreeMargin
        {
            get { return _WELLAVEXFreeMargin; }
            set
            {
                UpdateProperty(ref _WELLAVEXFreeMargin, value);
            }
        }
        public UIPrice WELLAVEXFinCredit
        {
            get { return _WELLAVEXFinCredit; }
            set
            {
                UpdateProperty(ref _WELLAVEXFinCredit, value);
            }
        }
        #region 自定义权重成分证券列数

        private DataGridLength _WeightColumnWidth = 150;
        public DataGridLength WeightColumnWidth
        {
            get
            {
                return _WeightColumnWidth;
            }
            set
            {
                // Keeps WeightWidth 30 less than the column's numeric value. For example, the
                // default column of 150 gives the default WeightWidth of 120, and widening the
                // column to 200 gives 170.
                if (_WeightColumnWidth != value)
                {
                    _WeightColumnWidth = value;
                    OnPropertyChanged(nameof(WeightColumnWidth));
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
                UpdateProperty(ref _WeightWidth, value);
            }
        }

        #endregion
        /// <summary>
        /// Filled from the first item of the credit query. After that query, its AssureEnbuyBalance
        /// holds the value already divided by 1.001 and floored to cents.
        /// </summary>
        public ClientMarginCreditInfoViewModel ClientMarginCreditInfo { get; private set; } = new ClientMarginCreditInfoViewModel();

        /// <summary>
        /// A plain flag that raises no change notice. ParticipatePortfolioCommand only re-evaluates
        /// it through the InvalidateRequerySuggested call at the end of LoadMarginCreditInfo.
        /// </summary>
        private bool IsMarginCreditInfoQuerying { get; set; } = false;

        /// <summary>
        /// Component rows the user weights. They are appended by LoadProductDist, and
        /// ExecuteTradePlan turns them into the weight list. A non-empty collection is required
        /// before a plan can be requested.
        /// </summary>
        object _SyncProductDistObject = new object();
        private ObservableCollection<ProductDistViewModel> _ProductDistSource = new ObservableCollection<ProductDistViewModel>();
        public SyncNeedListCollecitonView ProductDistInfoView { get; set; }

        public CustomizeWeightPositionIncreViewModel(ClientHoldingViewModel model)
        {
            // The product view is created after the loads are started. Both loads await their
            // query before they touch _ProductDistSource.
            TradePlanInfoView = SyncNeedListCollecitonView.SafeCreateView(_TradePlanSource, _SyncTradePlanObject);
            if (model != null)
            {
                ClientHoldingItem = model;
                // Both loads are async void and are not awaited, so the constructor returns before
                // any credit or component data arrives. Without a model, neither query runs and
                // ClientHoldingItem stays null.
                LoadMarginCreditInfo(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.ProdCode);
                LoadProductDist(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.ProdCode);
            }
            ProductDistInfoView = SyncNeedListCollecitonView.SafeCreateView(_ProductDistSource, _SyncProductDistObject);
        }

        public bool ConfirmPortfolio
        {
            get { return _ConfirmPortfolio; }
            // Set to true once a plan is generated. BackPortfolioCommand and every failed
            // generation set it back to false.
            set { UpdateProperty(ref _ConfirmPortfolio, value); }
        }
        private bool _ConfirmPortfolio = false;

        private System.Windows.Input.ICommand _ParticipatePortfolioCommand;

        public System.Windows.Input.ICommand ParticipatePortfolioCommand
        {
            get
            {
                if (_ParticipatePortfolioCommand == null)
                {
                    // What can-execute requires depends on ApplyOpenMode. Mode "0" needs Amount,
                    // mode "1" needs both Amount and MarginAmount, and mode "3" needs
                    // MarginAmount; any other mode needs neither. Every mode also requires that no
                    // plan or credit query is running and that at least one component row is
                    // loaded.
                    _ParticipatePortfolioCommand = new RelayCommand(param => ExecuteTradePlan(), (param) => (ApplyOpenMode == "0") ? (!double.IsNaN(Amount) && !IsTrandePlanQuerying && !IsMarginCreditInfoQuerying && _ProductDistSource.Count > 0) : (ApplyOpenMode == "1") ? (!double.IsNaN(Amount) && !double.IsNaN(MarginAmount) && !IsTrandePlanQuerying && !IsMarginCreditInfoQuerying && _ProductDistSource.Count > 0) : (ApplyOpenMode == "3") ? (!double.IsNaN(MarginAmount) && !IsTrandePlanQuerying && !IsMarginCreditInfoQuerying && _ProductDistSource.Count > 0) : (!IsTrandePlanQuerying && !IsMarginCreditInfoQuerying && _ProductDistSource.Count > 0));
                }
                return _ParticipatePortfolioCommand;
            }
        }
        public UIPrice AvailableAmt
        {
            get { return _AvailableAmt; }
            set { UpdateProperty(ref _AvailableAmt, value); }
        }
        private UIPrice _WELLAVEXFreeMargin = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _WELLAVEXFinCredit = PortfolioServiceUtils.DefRnfValue;
        private UIPrice _AvailableAmt = PortfolioServiceUtils.DefRnfValue;

        /// <summary>
        /// The values "0", "1" and "3" decide which of Amount and MarginAmount are sent. The value
        /// is also passed to GenCustomizedWeightLong.
        /// </summary>
        public string ApplyOpenMode
        {
            get { return _ApplyOpenMode; }
            set { UpdateProperty(ref _ApplyOpenMode, value); }
        }

        private string _ApplyOpenMode;

        public UIPrice TotalMarginInitAmt
        {
            get { return _TotalMarginInitAmt; }
            set { UpdateProperty(ref _TotalMarginInitAmt, value); }
        }

        private UIPrice _TotalMarginInitAmt = PortfolioServiceUtils.DefRnfValue;

        /// <summary>
        /// Starts as NaN, which keeps ParticipatePortfolioCommand disabled in modes "0" and "1"
        /// until a value is entered.
        /// </summary>
        public double Amount
        {
            get { return _Amount; }
            set { UpdateProperty(ref _Amount, value); }
        }
        private double _Amount = Double.NaN;

        /// <summary>
        /// 最大保证金占用
        /// </summary>
        public double MarginAmount
        {
            get { return _MarginAmount; }
            set { UpdateProperty(ref _MarginAmount, value); }
        }
        /// <summary>
        /// Starts as NaN, which keeps ParticipatePortfolioCommand disabled in modes "1" and "3"
        /// until a value is entered.
        /// </summary>
        private double _MarginAmount = Double.NaN;

        public bool IsTrandePlanQuerying
        {
            get { return _IsTrandePlanQuerying; }
            set { UpdateProperty(ref _IsTrandePlanQuerying, value); }
        }
        private bool _IsTrandePlanQuerying = false;

        /// <summary>
        /// One instance is reused for every plan generation. ExecetePlan sends its VacId and
        /// PlanId, so it must hold the result of ExecuteTradePlan before execution.
        /// </summary>
        public TradePlanViewModel vm { get; private set; } = new TradePlanViewModel();

        private async void LoadMarginCreditInfo(string acctType, string acct, string prodCode)
        {
            IsMarginCreditInfoQuerying = true;
            CATSBizManager_CSharp.CRetVal<List<ClientMarginCreditInfoItem>> rtn = await CATSDLIAwaitAdapter.QueryClientMarginCreditInfo(acctType, acct, prodCode);
            IsMarginCreditInfoQuerying = false;
            // On success, only a non-empty list updates the figures. If both AssureEnbuyBalance
            // and CacheAsset are NaN, AvailableAmt keeps its previous value.
            if (rtn.nRetCode == 0 && rtn.retVal != null && rtn.retVal.Count > 0)
            {
                // Only the first returned credit item is used.
                PortfolioServiceUtils.CopyClientCreditInfo(ClientMarginCreditInfo, rtn.retVal[0]);
                MinInitAmt = ClientMarginCreditInfo.AssetFloor.Value;
                MaxInitAmt = ClientMarginCreditInfo.AssetCap.Value;
                if (!Double.IsNaN(ClientMarginCreditInfo.FreeMargin.Value) && !Double.IsNaN(ClientMarginCreditInfo.FrozenAmt.Value))
                {
                    WELLAVEXFreeMargin = new UIPrice(ClientMarginCreditInfo.FreeMargin.Value - ClientMarginCreditInfo.FrozenAmt.Value);
                }
                if (!Double.IsNaN(ClientMarginCreditInfo.FinCredit.Value) && !Double.IsNaN(ClientMarginCreditInfo.FrozenAmt.Value))
                {
                    WELLAVEXFinCredit = new UIPrice(ClientMarginCreditInfo.FinCredit.Value - ClientMarginCreditInfo.FrozenAmt.Value);
                }
                if (!Double.IsNaN(ClientMarginCreditInfo.AssureEnbuyBalance.Value) && !Double.IsNaN(ClientHoldingItem.CacheAsset.Value))
                {
                    // The sum is divided by 1.001 and floored to cents. For example, 5000 plus
                    // 5000 gives 10000 / 1.001 = 9990.00999, which becomes 999000.999 after
                    // multiplying by 100, floors to 999000, and so yields 9990.00. A NaN side is
                    // left out by the branches below.
                    AvailableAmt = new UIPrice(Math.Floor((ClientMarginCreditInfo.AssureEnbuyBalance.Value + ClientHoldingItem.CacheAsset.Value) / 1.001 * 100) / 100);
                }
                else if (!Double.IsNaN(ClientMarginCreditInfo.AssureEnbuyBalance.Value) && Double.IsNaN(ClientHoldingItem.CacheAsset.Value))
                {
                    AvailableAmt = new UIPrice(Math.Floor((ClientMarginCreditInfo.AssureEnbuyBalance.Value) / 1.001 * 100) / 100);
                }
                else if (Double.IsNaN(ClientMarginCreditInfo.AssureEnbuyBalance.Value) && !Double.IsNaN(ClientHoldingItem.CacheAsset.Value))
                {
                    AvailableAmt = new UIPrice(Math.Floor((ClientHoldingItem.CacheAsset.Value) / 1.001 * 100) / 100);
                }
                // This runs after AvailableAmt is computed, so AvailableAmt uses the raw balance.
                // Moving it earlier would divide by 1.001 twice. A NaN balance stays NaN.
                ClientMarginCreditInfo.AssureEnbuyBalance = new UIPrice(Math.Floor((ClientMarginCreditInfo.AssureEnbuyBalance.Value) / 1.001 * 100) / 100);
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"查询客户信用额度信息失败:[{rtn?.nRetCode}]{rtn?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind", null), true);
            }
            // Needed because IsMarginCreditInfoQuerying raises no notice. Without it,
            // ParticipatePortfolioCommand could stay disabled after the query ends.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {

                CommandManager.InvalidateRequerySuggested();
            });

        }

        private async void LoadProductDist(string acctType, string acct, string prodCode)
        {
            CATSBizManager_CSharp.CRetVal<List<ProductDistItem>> rtn = await CATSDLIAwaitAdapter.QueryMarginProductDist(acctType, acct, prodCode);
            // A successful but empty result clears the rows. A non-empty result is appended to
            // whatever is already there. Null items are skipped.
            if (rtn.nRetCode == 0 && rtn.retVal != null)
            {
                List<ProductDistViewModel> product = new List<ProductDistViewModel>();
                if (rtn.retVal != null && rtn.retVal.Count > 0)
                {
                    foreach (var item in rtn.retVal)
                    {
                        if (item != null)
                        {
                            ProductDistViewModel vm = new ProductDistViewModel();
                            PortfolioServiceUtils.CopyProductDist(vm, item);
                            product.Add(vm);
                        }
                    }
                    _ProductDistSource.AddRange(product);

                    // Subscribes market data for the new component symbols and attaches each row's
                    // MDViewModel.
                    SubMDs();
                }
                else
                {
                    _ProductDistSource.Clear();
                }
            }
            else
            {
                // A failed query is only logged at debug level and no message is shown. The rows
                // stay unchanged, and the command stays disabled while there are none.
                WHelper.AppendEventLog(LogLevel.Debug, $"Biz LoadProductDist failed:{acctType}_{acct}_{prodCode}_{rtn.nRetCode}_{rtn.sErrorMsg}");
            }
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // Re-evaluates ParticipatePortfolioCommand, whose guard reads
                // _ProductDistSource.Count.
                CommandManager.InvalidateRequerySuggested();

            });
        }

        /// <summary>
        /// One subscription per SymbolFull is shared by trade-plan rows and component rows, so rows
        /// with the same symbol get the same MDViewModel.
        /// </summary>
        private Dictionary<string, CommonMDViewModel> CommonMDs = new Dictionary<string, CommonMDViewModel>();
        public void UnSubMDs()
        {
            if (CommonMDs.Keys.ToList().Count > 0)
            {
                // Iterates over a copy of the keys, because removing entries while enumerating the
                // dictionary's own key collection would throw. After this runs, the map is empty.
                foreach (string key in CommonMDs.Keys.ToList())
                {

                    CATSQueryMDAdapter.UnSubCommonMD(CommonMDs[key]);
                    CommonMDs.Remove(key);
                }
            }
        }
        private void SubMDs()
        {
            if (_TradePlanSource.Count > 0)
            {
                // Only symbols not already in CommonMDs are subscribed. Each returned view model
                // is stored under its SymbolFull, and every row then takes its entry from the map.
                CATSQueryMDAdapter.BatchSubCommonMD(_TradePlanSource.Where(x => !CommonMDs.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList()).ForEach(x =>
                {
                    CommonMDs[x.SymbolFull] = x;
                });

                foreach (TradeDetailViewModel tradePlanDetail in _TradePlanSource)
                {
                    tradePlanDetail.MDViewModel = CommonMDs[tradePlanDetail.SymbolFull];
                }
            }
            if (_ProductDistSource.Count > 0)
            {
                // The same steps are applied to component rows. Symbols already subscribed for the
                // trade plan are reused rather than subscribed again.
                CATSQueryMDAdapter.BatchSubCommonMD(_ProductDistSource.Where(x => !CommonMDs.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList()).ForEach(x =>
                {
                    CommonMDs[x.SymbolFull] = x;
                });
                foreach (ProductDistViewModel productDist in _ProductDistSource)
                {
                    productDist.MDViewModel = CommonMDs[productDist.SymbolFull];
                }
            }
        }
        private System.Windows.Input.ICommand _BackPortfolioCommand;
        public System.Windows.Input.ICommand BackPortfolioCommand
        {
            get
            {
                if (_BackPortfolioCommand == null)
                {
                    _BackPortfolioCommand = new RelayCommand(
                  param =>
                  {
                      // Dropping all subscriptions and clearing ConfirmPortfolio returns the view
                      // to the weighting step. The current trade-plan rows are kept as they are.
                      UnSubMDs();
                      ConfirmPortfolio = false;
                  });
                }
                return _BackPortfolioCommand;
            }
        }
        private System.Windows.Input.ICommand _ExecuteTransactionPlanCommand;
        public System.Windows.Input.ICommand ExecuteTransactionPlanCommand
        {
            get
            {
                if (_ExecuteTransactionPlanCommand == null)
                {
                    _ExecuteTransactionPlanCommand = new RelayCommand(param => {

                        // When ZJSniper6 is chosen with entrust price "0", the user is told and
                        // nothing is submitted. Can-execute alone would allow this case.
                        if (AlgoType == EDDAlgoType.ZJSniper6
                                 && SelectedEntrustPriceText == "0")
                        {
                            //ZJSniper6算法必须设置算法委托上/下限价格
                            MessageBoxUtils.WPFMessageBox.Show("ZJSniper6算法必须设置算法委托上/下限价格，请选择是", true);
                            return;
                        }
                        // Can-execute blocks double submission while IsExecuting is set. With
                        // entrust price "1", it also needs at least one plan row, every row's
                        // limit prices valid and no row flagged IsZero. Entrust price "0" skips
                        // those row checks. Any other value disables the command.
                        ExecetePlan();
                    }, (param) => !IsExecuting && ((SelectedEntrustPriceText == "1" && _TradePlanSource.Count > 0 && _TradePlanSource.FirstOrDefault(a => a.IsLimitPricesValid == false) == null && _TradePlanSource.FirstOrDefault(a => a.IsZero == true) == null) || SelectedEntrustPriceText == "0"));

                }
                return _ExecuteTransactionPlanCommand;
            }
        }
        private bool _IsExecuting = false;

        public bool IsExecuting
        {
            get { return _IsExecuting; }
            set { UpdateProperty(ref _IsExecuting, value); }
        }
        /// <summary>
        /// Raised only after a successful submission, with this view model as the sender.
        /// </summary>
        public EventHandler ExcuteCompleted;
        public async void ExecetePlan()
        {
            string taskids = string.Empty;
            string limitPrices = string.Empty;
            AlgoParamVo para = new AlgoParamVo();
            para.algoType = AlgoType;
            // NaN values leave the fields null, and NullValueHandling.Ignore then drops them from
            // the JSON. minAmount keeps default formatting, while the quantities are rounded to
            // whole numbers by the "0" format.
            if (!double.IsNaN(MinAmount))
            {
                para.minAmount = MinAmount.ToString();
            }
            if (!double.IsNaN(MinAvailableQty))
            {
                para.minAvailableQty = MinAvailableQty.ToString("0");
            }
            if (!double.IsNaN(LeaveQty))
            {
                para.leaveQty = LeaveQty.ToString("0");
            }
            JsonSerializerSettings jsettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, StringEscapeHandling = StringEscapeHandling.Default };
            string strrProdPara = Newtonsoft.Json.JsonConvert.SerializeObject(para, Formatting.None, jsettings);

            foreach (TradeDetailViewModel order in _TradePlanSource)
            {
                // Both lists keep plan-row order and end with a trailing comma. For example, tasks
                // 11 and 12 with limits 10.5 and 9.25 give "11," + "12," and "10.500," + "9.250,".
                taskids += order.TaskId + ",";
                limitPrices += order.LimitPrices.ToString("0.000") + ",";
            }
            // Set before the await and cleared after it, so ExecuteTransactionPlanCommand stays
            // disabled while the request is in flight.
            IsExecuting = true;
         
            CATSBizManager_CSharp.CRetVal<string> rtn;
            if (IsSetEntrustPrice)
            {
               rtn = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(ClientHoldingItem.AcctType, ClientHoldingItem.Acct,
                                                   vm.VacId,
                                                   vm.PlanId,
                                                   strrProdPara,
                                                   limitPrices,
                                                   taskids,
                                                   SelectAggressiveLevel);
            }
            else
            {
                // Without entrust prices, both the limit-price list and the task-id list go out as
                // empty strings.
                rtn = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(ClientHoldingItem.AcctType, ClientHoldingItem.Acct,
                                                                 vm.VacId,
                                                                 vm.PlanId,
                                                                 strrProdPara,
                                                                 "",
                                                                 "",
                                                                 SelectAggressiveLevel);
            }

            IsExecuting = false;
            // Success needs a non-null result with code 0 and a non-null return value. Anything
            // else shows the error code and message.
            if (rtn!=null&&rtn.nRetCode == 0 && rtn?.retVal!=null)
            {
                MessageBoxUtils.WPFMessageBox.Show($"多头组合融资加仓方案发起成功{rtn?.retVal}", ResourcesHelper.GetResource("Res_Remind", null), true);
                ExcuteCompleted?.Invoke(this,new EventArgs());
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"多头组合融资加仓方案发起失败:[{rtn?.nRetCode}]{rtn?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind", null), true);
            }
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        private async void ExecuteTradePlan()
        {
            // All market-data subscriptions are dropped first. Each exit path below calls SubMDs
            // again: failed weight check, generated plan, empty result and failed call.
            UnSubMDs();
            #region 参数校验
            double quoteAmount = 0;  //融资买入全权委托金额
            double marginAmount = 0; //融资最大占用保证金总金额
            // An amount that the mode does not use is sent as "0" rather than as NaN. Mode "1"
            // sends both amounts.
            if (ApplyOpenMode == "0" || ApplyOpenMode == "1")
            {
                quoteAmount = Amount;
            }
            if (ApplyOpenMode == "3" || ApplyOpenMode == "1")
            {
                marginAmount = MarginAmount;
            }
            #endregion
            #region 自定义权重成分设置
            List<ComponentWeightItem> list = new List<ComponentWeightItem>();
            foreach (var member in _ProductDistSource)
            {
                ComponentWeightItem weightitem = new ComponentWeightItem
                {
                    scrCode = member.ScrCode,
                    scrName = member.ScrName,
                    weight = (member.WeightPercentage / 100d).ToString()
                };
                list.Add(weightitem);
            }
            decimal totalWeights = 0;
            // Each weight string is parsed back to decimal and rounded to four places away from
            // zero before summing, so the check compares exact decimals. For example, 50 and 50
            // sum to exactly 1 and pass, while three weights that each round to 0.3333 sum to
            // 0.9999 and are rejected.
            list.ForEach(a => { totalWeights = totalWeights + Math.Round(a.weight.ToDecimal(-1), 4, MidpointRounding.AwayFromZero); });
            if (totalWeights != 1)
            {
                MessageBoxUtils.WPFMessageBox.Show("成分信息的权重相加必须等于100%", ResourcesHelper.GetResource("Res_Remind", null), true);
                // Restores the subscriptions dropped at the start, because the rows are unchanged.
                SubMDs();
                return;
            }
            JsonSerializerSettings jsettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            string customStkWeightStr = Newtonsoft.Json.JsonConvert.SerializeObject(list, Formatting.None, jsettings);
            #endregion
            // Disables ParticipatePortfolioCommand for the duration of the request.
            IsTrandePlanQuerying = true;
            CATSBizManager_CSharp.CRetVal<List<TradePlanItem>> rtn = await CATSDLIAwaitAdapter.GenCustomizedWeightLong(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.VacId, quoteAmount.ToString(), marginAmount.ToString(), ApplyOpenMode, customStkWeightStr);
            IsTrandePlanQuerying = false;
            if (rtn != null && rtn.nRetCode == 0)
            {
                if (rtn?.retVal != null)
                {
                    ConfirmPortfolio = true;
                    List<TradeDetailViewModel> list1 = new List<TradeDetailViewModel>();
                    foreach (TradePlanItem item in rtn.retVal)
                    {
                        if (item != null)
                        {
                            // Each non-null item is copied into the shared vm and its Detail rows
                            // are collected. Afterwards vm holds the VacId and PlanId that
                            // ExecetePlan submits.
                            PortfolioServiceUtils.CopyTradePlan(vm, item);
                            list1.AddRange(vm.Detail);
                        }
                    }
                    lock (_SyncTradePlanObject)
                    {
                        // The old plan rows are replaced as a whole inside the lock, and the new
                        // rows are then bound to market data.
                        _TradePlanSource.Clear();
                        _TradePlanSource.AddRange(list1);

                        SubMDs();
                    }
                }
                else
                {
                    // A success code with a null result is handled the same way as a failure. The
                    // plan is cleared, ConfirmPortfolio is reset and the error is shown.
                    lock (_SyncTradePlanObject)
                    {
                        ConfirmPortfolio = false;
                        _TradePlanSource.Clear();
                        SubMDs();
                        MessageBoxUtils.WPFMessageBox.Show($"多头组合融资加仓方案生成失败:[{rtn?.nRetCode}]{rtn?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind", null), true);

                    }
                }
            }
            else
            {
                lock (_SyncTradePlanObject)
                {
                    ConfirmPortfolio = false;
                    _TradePlanSource.Clear();
                    SubMDs();
                    MessageBoxUtils.WPFMessageBox.Show($"多头组合融资加仓方案生成失败:[{rtn?.nRetCode}]{rtn?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind", null), true);

                }
            }

            // Re-queries all commands, because ConfirmPortfolio, the plan rows and the querying
            // flag have all changed.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }
    }
}
