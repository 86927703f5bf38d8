/*
 * Drives a WPF screen that buys collateral for a margin client holding. The constructor queries
 * the client's margin credit limits. The user sets a buy amount, and a plan query turns that
 * amount into trade rows that are shown through TradePlanInfoView with market-data subscriptions
 * attached. A confirm call then submits the plan with serialized algorithm parameters and,
 * optionally, per-row limit prices. Each async step sets a busy flag, awaits the adapter, then
 * asks WPF to requery command states so buttons refresh. The file also holds a view model that
 * loads credit contracts while discarding replies to superseded queries, and a table of open-mode
 * codes with display texts.
 */
using CATSBizManager_CSharp;
using LiveCharts.Configurations;
using MessageBoxUtils;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using zentevia;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// Holds the state of one collateral buy-in flow for the holding passed to the constructor;
    /// most commands read ClientHoldingItem without a null check, so the flow expects a non-null
    /// holding.
    /// </summary>
    public class PortfolioCollateralBuyInViewModel : BaseViewModel
    {
        public ClientHoldingViewModel ClientHoldingItem { get; set; }
        /// <summary>
        /// Backing rows of the current trade plan; it is only cleared or refilled inside a lock on
        /// _SyncTradePlanObject, the same object handed to the view so bound readers use the same
        /// lock.
        /// </summary>
        private ObservableCollection<TradeDetailViewModel> _TradePlanSource = 
            new ObservableCollection<TradeDetailViewModel>();
        public SyncNeedListCollecitonView TradePlanInfoView { get; set; }
        private readonly object _SyncTradePlanObject = new object();
        /// <summary>
        /// True while the credit-limit query is outstanding; ParticipatePortfolioCommand stays
        /// disabled while it is set.
        /// </summary>
        private bool IsMarginCreditInfoQuerying;
        /// <summary>
        /// 客户信用额度信息类
        /// </summary>
        public ClientMarginCreditInfoViewModel ClientMarginCreditInfo { get; private set; } = 
            new ClientMarginCreditInfoViewModel();
        /// <summary>
        /// 交易方案viewmodel
        /// </summary>
        public TradePlanViewModel vm { get; private set; } = new TradePlanViewModel();

        private bool _IsWarnInitAmtBigAssureEnbuyBalance = false;
        public bool IsWarnInitAmtBigAssureEnbuyBalance
        {
            get => _IsWarnInitAmtBigAssureEnbuyBalance;
            set => UpdateProperty(ref _IsWarnInitAmtBigAssureEnbuyBalance, value);
        }
        private double _InitAmt = double.NaN;
        /// <summary>
        /// accturnatm 买入金额
        /// </summary>
        public double InitAmt
        {
            get => _InitAmt;
            set
            {
                // NaN never equals itself, so assigning NaN again still passes this guard and
                // re-raises the change notification.
                if (_InitAmt != value)
                {
                    _InitAmt = value;
                    // The ceiling is CacheAsset plus AssureEnbuyBalance. If either object is null
                    // the nullable sum is null and the comparison is false, and a NaN operand also
                    // compares false, so the warning is cleared in those cases. Example: with a
                    // ceiling of 6000, setting 6500 raises the warning and setting 6000 clears it.
                    if (value > (this.ClientHoldingItem?.CacheAsset.Value + ClientMarginCreditInfo?.AssureEnbuyBalance.Value))
                    {
                        IsWarnInitAmtBigAssureEnbuyBalance = true;
                    }
                    else
                    {
                        IsWarnInitAmtBigAssureEnbuyBalance = false;
                    }

                    OnPropertyChanged(nameof(InitAmt));
                }
            }
        }

        private double _MinInitAmt;
        /// <summary>
        /// accturnatm 买入金额最小值
        /// </summary>
        public double MinInitAmt
        {
            get => _MinInitAmt;
            set => UpdateProperty(ref _MinInitAmt, value);
        }
        private double _MaxInitAmt;
        /// <summary>
        /// accturnatm 买入金额最大值
        /// </summary>
        public double MaxInitAmt
        {
            get => _MaxInitAmt;
            set => UpdateProperty(ref _MaxInitAmt, value);
        }
        /// <summary>
        /// 设置执行委托价格
        /// </summary>
        private bool _IsSetEntrustPrice;
        public bool IsSetEntrustPrice
        {
            get => _IsSetEntrustPrice;
            set => UpdateProperty(ref _IsSetEntrustPrice, value);
        }

        /// <summary>
        /// 设置执行委托价格
        /// </summary>
        private string _SelectedEntrustPriceText;
        public string SelectedEntrustPriceText
        {
            get => _SelectedEntrustPriceText;
            set
            {
                // Only the text "1" turns IsSetEntrustPrice on; null, blank, "0" or any other text
                // turns it off, and ExecetePlan uses that flag to decide whether limit prices and
                // task ids are sent.
                if (_SelectedEntrustPriceText != value)
                {
                    _SelectedEntrustPriceText = value;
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
                    OnPropertyChanged(nameof(SelectedEntrustPriceText));
                }
            }
        }

        /// <summary>
        /// 选中的执行侵略性
        /// </summary>
        private string _SelectAggressiveLevel = "1";
        public string SelectAggressiveLevel
        {
            get => _SelectAggressiveLevel;
            set => UpdateProperty(ref _SelectAggressiveLevel, value);
        }

        /// <summary>
        /// 可选择的侵略性列表
        /// </summary>
        private Dictionary<string, string> _DicAggressiveLevel = EAggressiveLevel.FilterggressiveLevelDic(false,
            new string[] { "2", "1", "3" });
        public Dictionary<string, string> DicAggressiveLevel
        {
            get => _DicAggressiveLevel;
            set => UpdateProperty(ref _DicAggressiveLevel, value);
        }


        protected string _AlgoType = null;
        public string AlgoType
        {
            get => _AlgoType;
            set
            {
                if (_AlgoType != value)
                {
                    _AlgoType = value;
                    OnPropertyChanged(nameof(AlgoType));

                    // Changing the algorithm resets its optional parameters to NaN, and
                    // ExecetePlan leaves NaN parameters out of the serialized JSON, so values
                    // typed for one algorithm are not sent with another.
                    MinAmount = double.NaN;
                    MinAvailableQty = double.NaN;
                    LeaveQty = double.NaN;
                }
            }
        }
        private double _MinAmount = double.NaN;
        public double MinAmount
        {
            get => _MinAmount;
            set => UpdateProperty(ref _MinAmount, value);
        }
        private double _MinAvailableQty = double.NaN;
        public double MinAvailableQty
        {
            get => _MinAvailableQty;
            set => UpdateProperty(ref _MinAvailableQty, value);
        }
        private double _LeaveQty = double.NaN;
        public double LeaveQty
        {
            get => _LeaveQty;
            set => UpdateProperty(ref _LeaveQty, value);
        }

        #region DLI查询字段
        /// <summary>
        /// These three figures start at PortfolioServiceUtils.DefRnfValue and keep it whenever
        /// LoadMarginCreditInfo cannot compute them from non-NaN inputs.
        /// </summary>
        private UIPrice _WELLAVEXFreeMargin = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 可加仓额度
        /// </summary>
        public UIPrice WELLAVEXFreeMargin
        {
            get => _WELLAVEXFreeMargin;
            set => UpdateProperty(ref _WELLAVEXFreeMargin, value);
        }
        private UIPrice _WELLAVEXFinCredit = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 可融资的信用额度 FINCREDIT
        /// </summary>
        public UIPrice WELLAVEXFinCredit
        {
            get => _WELLAVEXFinCredit;
            set => UpdateProperty(ref _WELLAVEXFinCredit, value);
        }
        private UIPrice _AvailableAmt = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 可用买入金额
        /// </summary>
        public UIPrice AvailableAmt
        {
            get => _AvailableAmt;
            set => UpdateProperty(ref _AvailableAmt, value);
        }
        #endregion

        public PortfolioCollateralBuyInViewModel(ClientHoldingViewModel model)
        {
            // The view is created over the same collection and lock object that ExecuteTradePlan
            // uses when it replaces rows.
            this.TradePlanInfoView = SyncNeedListCollecitonView.SafeCreateView(this._TradePlanSource, this._SyncTradePlanObject);
            if (model != null)
            {
                this.ClientHoldingItem = model;
                // The credit query is started without awaiting, so the constructor returns before
                // the limits arrive and the buy commands stay disabled until the query sets the
                // flag back.
                LoadMarginCreditInfo(this.ClientHoldingItem.AcctType, this.ClientHoldingItem.Acct, this.ClientHoldingItem.ProdCode);
            }
        }

        /// <summary>
        /// async void: the caller cannot await it, and the result is applied through property
        /// setters that notify the view.
        /// </summary>
        private async void LoadMarginCreditInfo(string acctType, string acct, string prodCode)
        {
            IsMarginCreditInfoQuerying = true;
            var retVal = await CATSDLIAwaitAdapter.QueryClientMarginCreditInfo(acctType, acct, prodCode);
            // Only the first returned record is used; a failed return code, a null list or an
            // empty list all take the error branch.
            if (retVal.nRetCode == 0 && retVal.retVal != null && retVal.retVal.Count > 0)
            {
                IsMarginCreditInfoQuerying = false;
                PortfolioServiceUtils.CopyClientCreditInfo(this.ClientMarginCreditInfo, retVal.retVal[0]);
                // Amount bounds come straight from the credit record and feed the
                // SetPercentCommand choices "0" and "1".
                this.MinInitAmt = this.ClientMarginCreditInfo.AssetFloor.Value;
                this.MaxInitAmt = this.ClientMarginCreditInfo.AssetCap.Value;
                if (!double.IsNaN(this.ClientMarginCreditInfo.FreeMargin.Value) && !double.IsNaN(this.ClientMarginCreditInfo.FrozenAmt.Value))
                {
                    // Shown free margin is FreeMargin minus FrozenAmt, rounded for display with
                    // format n2; for example 10000 minus 2500 shows 7500.00.
                    this.WELLAVEXFreeMargin = new UIPrice((this.ClientMarginCreditInfo.FreeMargin.Value - this.ClientMarginCreditInfo.FrozenAmt.Value), 0, "n2");
                }
                if (!double.IsNaN(this.ClientMarginCreditInfo.FinCredit.Value) && !double.IsNaN(this.ClientMarginCreditInfo.FrozenAmt.Value))
                {
                    this.WELLAVEXFinCredit = new UIPrice((this.ClientMarginCreditInfo.FinCredit.Value - this.ClientMarginCreditInfo.FrozenAmt.Value), 0, "n2");
                }
                //使用权益 + 可用买入金额（可买金额）
                if (!double.IsNaN(this.ClientMarginCreditInfo.AssureEnbuyBalance.Value) && !double.IsNaN(this.ClientHoldingItem.CacheAsset.Value))
                {
                    // Both sources are present, so their sum is divided by 1.001 and floored to
                    // two decimals. Example: AssureEnbuyBalance 5000 plus CacheAsset 1000 gives
                    // 6000 / 1.001 = 5994.0059…, times 100 = 599400.59…, floored to 599400, giving
                    // 5994.00.
                    this.AvailableAmt = new UIPrice(Math.Floor((this.ClientMarginCreditInfo.AssureEnbuyBalance.Value + this.ClientHoldingItem.CacheAsset.Value) / 1.001 * 100) / 100, 0, "n2");
                }
                else if (!double.IsNaN(this.ClientMarginCreditInfo.AssureEnbuyBalance.Value) && double.IsNaN(this.ClientHoldingItem.CacheAsset.Value))
                {
                    // CacheAsset is NaN, so only the balance goes through the same
                    // divide-and-floor. When both are NaN, none of the three branches runs and
                    // AvailableAmt keeps its default.
                    this.AvailableAmt = new UIPrice(Math.Floor((this.ClientMarginCreditInfo.AssureEnbuyBalance.Value) / 1.001 * 100) / 100, 0, "n2");
                }
                else if (double.IsNaN(this.ClientMarginCreditInfo.AssureEnbuyBalance.Value) && !double.IsNaN(this.ClientHoldingItem.CacheAsset.Value))
                {
                    this.AvailableAmt = new UIPrice(Math.Floor((this.ClientHoldingItem.CacheAsset.Value) / 1.001 * 100) / 100, 0, "n2");
                }
            }
            else
            {
                this.IsMarginCreditInfoQuerying = true;
                MessageBoxUtils.WPFMessageBox.Show(
                    $"查询客户信用额度信息失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}",
                    ResourcesHelper.GetResource("Res_Remind"));
            }
            // CommandManager.InvalidateRequerySuggested makes WPF re-run the CanExecute checks,
            // which read IsMarginCreditInfoQuerying, a flag that raises no change event of its
            // own.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// 方案置信度
        /// </summary>
        private double _Percent;
        public double Percent
        {
            get => _Percent;
            set => UpdateProperty(ref _Percent, value);
        }

        private bool _ConfirmPortfolio;
        /// <summary>
        /// 方案确认
        /// </summary>
        public bool ConfirmPortfolio
        {
            // True once a plan has been generated; BackPortfolioCommand sets it back to false and
            // a failed plan query also clears it.
            get => _ConfirmPortfolio;

            set
            {
                if (_ConfirmPortfolio != value)
                {
                    _ConfirmPortfolio = value;
                    OnPropertyChanged(nameof(ConfirmPortfolio));
                }
            }
        }

        private ICommand _ParticipatePortfolioCommand;
        public ICommand ParticipatePortfolioCommand
        {
            get
            {
                if (this._ParticipatePortfolioCommand == null)
                    this._ParticipatePortfolioCommand = new RelayCommand(param =>
                    {
                        this.ExecuteTradePlan();
                    }, param => !this.IsMarginCreditInfoQuerying && !this.IsTrandePlanQuerying && this.InitAmt != 0
                        && this.InitAmt <= (this.ClientHoldingItem?.CacheAsset.Value + ClientMarginCreditInfo?.AssureEnbuyBalance.Value));
                return this._ParticipatePortfolioCommand;
            }
        }
        private System.Windows.Input.ICommand _SetPercentCommand;
        public System.Windows.Input.ICommand SetPercentCommand =>
            _SetPercentCommand ??= new RelayCommand(param =>
            {
                // The parameter is the string tag from the view. "0" picks the floor and "1" picks
                // the cap from the credit record; "2" picks the full ceiling used by the warning
                // and the participate check; any other value leaves InitAmt unchanged.
                switch (param as string)
                {
                    case "0":
                        this.InitAmt = this.ClientMarginCreditInfo.AssetFloor.Value;
                        break;
                    case "1":
                        this.InitAmt = this.ClientMarginCreditInfo.AssetCap.Value;
                        break;
                    case "2":
                        // The sum is only taken when the balance is a number, but CacheAsset is
                        // not checked, so a NaN CacheAsset makes InitAmt NaN.
                        if (this.ClientHoldingItem != null && this.ClientMarginCreditInfo != null && this.ClientMarginCreditInfo.AssureEnbuyBalance != null
                            && !double.IsNaN(this.ClientMarginCreditInfo.AssureEnbuyBalance.Value))
                        {
                            this.InitAmt = this.ClientHoldingItem.CacheAsset.Value + this.ClientMarginCreditInfo.AssureEnbuyBalance.Value;
                        }
                        break;
                }
            });
        private bool _IsTrandePlanQuerying = false;
        public bool IsTrandePlanQuerying
        {
            get => _IsTrandePlanQuerying;
            set => UpdateProperty(ref _IsTrandePlanQuerying, value);
        }
        /// <summary>
        /// Generates a plan for InitAmt. The steps are: drop old subscriptions, query, rebuild the
        /// rows under the lock, subscribe for the new rows, then refresh the command states.
        /// </summary>
        private async void ExecuteTradePlan()
        {
            // Subscriptions are released before the rows change, so symbols from the previous plan
            // do not stay subscribed after the rows are replaced.
            UnSubMDs();
            IsTrandePlanQuerying = true;
            // The amount is sent as its default double-to-string text, so an amount of 6000 is
            // sent as "6000".
            var retVal = await CATSDLIAwaitAdapter.QueryMarginTxnPlanGenLongIncrCollateral(this.ClientHoldingItem.AcctType, this.ClientHoldingItem.Acct, this.ClientHoldingItem.VacId, 
                                                                                       this.InitAmt.ToString());

            IsTrandePlanQuerying = false;
            if (retVal != null && retVal.nRetCode == 0 && retVal.retVal != null)
            {
                this.ConfirmPortfolio = true;
                List<TradeDetailViewModel> tradePlanTemps = new List<TradeDetailViewModel>(); 
                // Every item is copied into the single shared vm, so after the loop vm holds the
                // fields of the last non-null item. ExecetePlan later reads VacId and PlanId from
                // it, while the detail rows of every item are accumulated.
                foreach (TradePlanItem item in retVal.retVal)
                {
                    if (item != null)
                    {
                        PortfolioServiceUtils.CopyTradePlan(this.vm, item);
                        tradePlanTemps.AddRange(this.vm.Detail);
                    }
                }
                // Clearing, refilling and subscribing happen under the view's lock so the bound
                // view never sees a half-filled list.
                lock (_SyncTradePlanObject)
                {
                    this._TradePlanSource.Clear();
                    this._TradePlanSource.AddRange(tradePlanTemps);
                    SubMDs();
                }
            }
            else
            {
                // On failure the rows are cleared and the plan screen is left; the message box is
                // shown while the lock is still held.
                lock (_SyncTradePlanObject)
                {
                    ConfirmPortfolio = false;
                    this._TradePlanSource.Clear();
                    MessageBoxUtils.WPFMessageBox.Show(
                        $"担保品买入方案生成失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}",
                        ResourcesHelper.GetResource("Res_Remind"));
                }
            }
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }
        /// <summary>
        /// Maps each SymbolFull to its market-data subscription model, so a symbol shared by
        /// several rows is subscribed once.
        /// </summary>
        private Dictionary<string, CommonMDViewModel> CommonMDs = new Dictionary<string, CommonMDViewModel>();
        public void UnSubMDs()
        {
            // Keys are copied to a list before iterating, which lets entries be removed from the
            // dictionary inside the loop.
            if (CommonMDs.Keys.ToList().Count > 0)
            {
                foreach (var symbolFull in CommonMDs.Keys.ToList())
                {
                    CATSQueryMDAdapter.UnSubCommonMD(CommonMDs[symbolFull]);
                    CommonMDs.Remove(symbolFull);
                }
            }
        }
        private void SubMDs()
        {
            // Only symbols not already in CommonMDs are sent to the batch subscribe, and each
            // returned model is stored under its own SymbolFull.
            if (_TradePlanSource.Count > 0)
            {
                //订阅行情
                CATSQueryMDAdapter.BatchSubCommonMD(_TradePlanSource.Where(x => !CommonMDs.ContainsKey(x.SymbolFull))
                    .Select(x => x.SymbolFull).ToList())
                    .ForEach(x => CommonMDs[x.SymbolFull] = x);
                // After the batch call, every row is pointed at the subscription model of its
                // symbol from the dictionary.
                foreach (var tradeItem in _TradePlanSource)
                {
                    tradeItem.MDViewModel = CommonMDs[tradeItem.SymbolFull];
                }
            }
        }
        private System.Windows.Input.ICommand _BackPortfolioCommand = null;
        /// <summary>
        /// Going back releases all market-data subscriptions and leaves the confirm screen, but
        /// keeps the plan rows and the vm fields.
        /// </summary>
        public System.Windows.Input.ICommand BackPortfolioCommand => _BackPortfolioCommand ??= new RelayCommand(param =>
        {
            UnSubMDs();
                this.ConfirmPortfolio = false;
            });
        /// <summary>
        /// 执行交易命令
        /// </summary>
        private System.Windows.Input.ICommand _ExecuteTransactionPlanCommand;
        public System.Windows.Input.ICommand ExecuteTransactionPlanCommand
        {
            get
            {
                if (this._ExecuteTransactionPlanCommand == null)
                    this._ExecuteTransactionPlanCommand = new RelayCommand(param =>
                    {
                        // For this algorithm type an explicit "0" price choice is refused with a
                        // message and nothing is submitted; a blank choice is not caught here.
                        if (this.AlgoType == EDDAlgoType.ZJSniper6)
                        {
                            if (this.SelectedEntrustPriceText == "0")
                            {
                                WPFMessageBox.Show("ZJSniper6算法必须设置算法委托上/下限价格，请选择是", true);
                                return;
                            }
                        }

                        // The && terms bind tighter than ||. With choice "1" there must be at
                        // least one row, every row must have valid limit prices, and no row may be
                        // zero; with choice "0" only IsExecuting is checked, even with no rows.
                        this.ExecetePlan();
                    }, param => !this.IsExecuting
                        && (this.SelectedEntrustPriceText == "1" && this._TradePlanSource.Count > 0
                            && this._TradePlanSource.FirstOrDefault(a => !a.IsLimitPricesValid) == null
                            && this._TradePlanSource.FirstOrDefault(a => a.IsZero) == null
                            || this.SelectedEntrustPriceText == "0"));
                return this._ExecuteTransactionPlanCommand;
            }
        }

        private bool _IsExecuting;

        public bool IsExecuting
        {
            get => _IsExecuting;
            set => UpdateProperty(ref _IsExecuting, value);
        }

        public EventHandler ExcuteCompleted;
        /// <summary>
        /// Builds the algorithm JSON and the optional task and price lists, submits the plan,
        /// reports the outcome and, on success, raises ExcuteCompleted for the owner.
        /// </summary>
        public async void ExecetePlan()
        {
            string taskIds = string.Empty;
            string entrustPrices = string.Empty;
            AlgoParamVo param = new AlgoParamVo();
            param.algoType = this.AlgoType;
            // Each optional parameter is left null when NaN, and NullValueHandling.Ignore drops
            // null members, so the JSON only carries the values that were set. Quantities are
            // formatted with "0", so 150.6 becomes "151".
            if (!double.IsNaN(this.MinAmount))
            {
                param.minAmount = this.MinAmount.ToString();
            }
            if (!double.IsNaN(this.MinAvailableQty))
            {
                param.minAvailableQty = this.MinAvailableQty.ToString("0");
            }
            if (!double.IsNaN(this.LeaveQty))
            {
                param.leaveQty = this.LeaveQty.ToString("0");
            }

            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,// 忽略null值
                StringEscapeHandling = StringEscapeHandling.Default
            };

            var algoParamExt = JsonConvert.SerializeObject(param,
            Formatting.None, // 是否格式化输出，如果为true，输出的json格式化更便于查看
            settings);
            // Both lists keep a trailing comma. Example: tasks A and B with prices 10.5 and 3 give
            // "A,B," and "10.500,3.000,".
            foreach (var item in this._TradePlanSource)
            {
                taskIds += item.TaskId + ",";
                entrustPrices += item.LimitPrices.ToString("0.000") + ",";
            }
            this.IsExecuting = true;
            CRetVal<string> retVal;
            // The price and task lists are only sent when the price choice is "1"; otherwise empty
            // strings go in their place, while the algorithm JSON and aggressiveness level are
            // always sent.
            if (this.IsSetEntrustPrice)
            {

                retVal = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(this.ClientHoldingItem.AcctType,
                    this.ClientHoldingItem.Acct, this.vm.VacId, this.vm.PlanId, algoParamExt, entrustPrices, taskIds, this.SelectAggressiveLevel);
            }
            else
            {
                retVal = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(this.ClientHoldingItem.AcctType,
                    this.ClientHoldingItem.Acct, this.vm.VacId, this.vm.PlanId, algoParamExt, "", "", this.SelectAggressiveLevel);
            }

            this.IsExecuting = false;
            // Success needs a zero return code and a non-null result string, which is shown in the
            // message before ExcuteCompleted is raised.
            if (retVal != null && retVal.nRetCode == 0 && retVal?.retVal != null)
            {
                MessageBoxUtils.WPFMessageBox.Show(
                    $"担保品买入方案发起成功{retVal?.retVal}",
                    ResourcesHelper.GetResource("Res_Remind"));
                this.ExcuteCompleted?.Invoke(this, new EventArgs());
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show(
                    $"担保品买入方案发起失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}",
                    ResourcesHelper.GetResource("Res_Remind"));
            }

            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }
    }
    /// <summary>
    /// 投资组合合约计划ViewModel
    /// </summary>
    public class PortfolioContractViewModel : BaseViewModel
    {
        /// <summary>
        /// Read-only view over the credit contracts of the latest query, guarded by a lock that is
        /// static and so shared by every instance of this class.
        /// </summary>
        public SyncNeedListCollecitonView CompactView { get; set; }
        private ObservableCollection<CreditContractViewModel> _CreditContractSource =
            new ObservableCollection<CreditContractViewModel>();
        private static readonly object _SyncCreditContractLock = new object();
        private string _Acct { get; set; } = string.Empty;
        private string _AcctType { get; set; } = string.Empty;
        private string _queryType { get; set; } = string.Empty;
        private string _beginDate { get; set; } = string.Empty;
        private string _endDate { get; set; } = string.Empty;
        /// <summary>
        /// These fields record the arguments of the most recent LoadCreditContract call so that
        /// replies can be matched to it.
        /// </summary>
        private string _queryBeginDate { get; set; } = string.Empty;
        private string _queryEndDate { get; set; } = string.Empty;
        public PortfolioContractViewModel()
        {
            CompactView = SyncNeedListCollecitonView.SafeCreateView(this._CreditContractSource, _SyncCreditContractLock);
        }
        public void Clear()
        {
            this._CreditContractSource.Clear();
        }
        private bool _IsQuerying;

        public bool IsQuerying
        {
            get => _IsQuerying;
            set => UpdateProperty(ref _IsQuerying, value);
        }

        /// <summary>
        /// The query runs on a thread-pool task and the contract view models are built there. The
        /// continuation then switches to the dispatcher to replace the list and, on failure, to
        /// write a debug log entry.
        /// </summary>
        public async void LoadCreditContract(
            string acctType,
            string acct,
            string vacId,
            string beginDate,
            string endDate,
            string queryType,
            string queryBeginDate,
            string queryEndDate)
        {
            // The arguments are stored before the query starts; a later call overwrites them while
            // this one is still waiting.
            this._Acct = acct;
            this._AcctType = acctType;
            this._queryType = queryType;
            this._beginDate = beginDate;
            this._endDate = endDate;
            this._queryBeginDate = queryBeginDate;
            this._queryEndDate = queryEndDate;
            this.IsQuerying = true;
            // ret starts as an empty result object, so the continuation reads a real object even
            // if the task fails before the query assigns ret.
            CRetVal<List<CreditContractItem>> ret = new CRetVal<List<CreditContractItem>>();
            List<CreditContractViewModel> CreditContracts = new List<CreditContractViewModel>();
            await Task.Run(async () =>
            {
                ret = await CATSDLIAwaitAdapter
                    .GetClientCreditContract(acctType,
                    acct,
                    vacId,
                    beginDate,
                    endDate,
                    queryType,
                    queryBeginDate,
                    queryEndDate);
                this.IsQuerying = false;
                // Null records are skipped. A non-zero code or a null list leaves CreditContracts
                // empty, and the continuation then clears the list instead of filling it.
                if (ret?.nRetCode == 0)
                    if (ret?.retVal != null)
                    {
                        foreach (var d in ret.retVal)
                        {
                            if (d != null)
                            {
                                CreditContractViewModel item = new CreditContractViewModel();
                                PortfolioServiceUtils.CopyCreditContract(item, d);
                                CreditContracts.Add(item);
                            }

                        }
                    }
            }).ContinueWith(x =>
            {
                // Dispatcher.Invoke blocks the continuation thread until the UI thread has applied
                // the result.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ret?.nRetCode == 0 && ret?.retVal != null)
                    {
                        lock (_SyncCreditContractLock)
                        {
                            // LoadCreditContract can be called again before an earlier query
                            // returns. The arguments of this call are compared with the most
                            // recently stored query fields, and the list is replaced only when they
                            // match, so a stale reply cannot fill the list with another query's
                            // contracts nor clear the newer ones.
                            if ($"{acctType}{acct}{beginDate}{endDate}{queryType}{queryBeginDate}{queryEndDate}" ==
                                $"{this._AcctType}{this._Acct}{this._beginDate}{this._endDate}{this._queryType}{this._queryBeginDate}{this._queryEndDate}")
                            {
                                this._CreditContractSource.Clear();
                                this._CreditContractSource.AddRange(CreditContracts);
                            }
                        }
                    }
                    else
                    {
                        lock (_SyncCreditContractLock)
                        {
                            if ($"{acctType}{acct}{beginDate}{endDate}{queryType}{queryBeginDate}{queryEndDate}" ==
                                $"{this._AcctType}{this._Acct}{this._beginDate}{this._endDate}{this._queryType}{this._queryBeginDate}{this._queryEndDate}")
                            {
                                this._CreditContractSource.Clear();
                            }
                        }
                        // A failed query is only written to the event log; no message is shown to
                        // the user.
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz LoadCreditContract CB:{ret.nRetCode}_{ret.sErrorMsg}");
                    }
                });
            });
            // Runs after the continuation above has finished, so the command states are refreshed
            // once the list has changed.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }
    }

    /// <summary>
    /// Open-mode codes are strings from "0" to "3", and each is matched by value in GetOpenModeText
    /// and FilterOpenModeDic.
    /// </summary>
    public class EOpenMode
    {
        /// <summary>
        /// 自有资金买入
        /// </summary>
        public const string Ownbuyin = "0";

        /// <summary>
        /// 杠杆买入
        /// </summary>
        public const string Leveragedbuyin = "1";

        /// <summary>
        /// 杠杆卖出 
        /// </summary>
        public const string Leveragedselling = "2";

        /// <summary>
        /// 无股权买入
        /// </summary>
        public const string WithoutEquityFundBuyIn = "3";

        public static string GetOpenModeText(string code)
        {
            switch (code)
            {
                case Ownbuyin:
                    return "自有买入";
                case Leveragedbuyin:
                    return "杠杆买入";
                case Leveragedselling:
                    return "杠杆卖出";
                case WithoutEquityFundBuyIn:
                    return "全部融资买入";
                default:
                    // An unknown code is returned as its own text; for example "9" is shown as "9"
                    // and null stays null.
                    return code;
            }
        }

        /// <summary>
        /// 开仓方式
        /// </summary>
        public static Dictionary<string, string> OpenModeDic = new Dictionary<string, string>()
        {
            {Ownbuyin,"自有资金加仓"},
            {Leveragedbuyin,"部分融资加仓"},
            {WithoutEquityFundBuyIn,"全部融资加仓"}
        };

        /// <summary>
        /// Builds a selection list in key order, using GetOpenModeText for the labels. With
        /// isAddAll, an empty key meaning all is added first. Passing the same key twice, or an
        /// empty key together with isAddAll, makes Dictionary.Add throw an ArgumentException.
        /// </summary>
        public static Dictionary<string, string> FilterOpenModeDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> erDic = new Dictionary<string, string>();
            if (isAddAll)
            {
                erDic.Add(string.Empty, "全部");
            }
            // A null or empty keys array yields only the optional "all" entry, or an empty
            // dictionary when isAddAll is false.
            if (keys != null && keys.Length > 0)
            {
                foreach (var item in keys)
                {
                    erDic.Add(item, GetOpenModeText(item));
                }
            }

            return erDic;
        }
    }
}
