/*
 * Implements the WPF view model for adding to a client's long margin portfolio. The constructor
 * starts loading the client's margin credit info, which sets the bounds for the initial amount and
 * lever. ApplyOpenMode then picks a path. In mode "1", InitAmt and InitLever drive TotalInitAmt.
 * In the other modes, the account's assets and product distribution are loaded into
 * ClientAssetView and edited per stock. ParticipatePortfolioCommand runs ExecuteTradePlan, which
 * fetches a plan, fills TradePlanInfoView and subscribes market data for its symbols.
 * ExecuteTransactionPlanCommand then runs ExecetePlan to confirm that plan. The async void loaders
 * set the querying flags that the commands' CanExecute checks.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using System;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class PortfolioStockPositionIncreaseViewModel:BaseViewModel
    {
        /// <summary>
        /// Detail rows of the generated trade plan, exposed through TradePlanInfoView; rebuilt
        /// under _SyncTradePlanObject in ExecuteTradePlan and read by SubMDs and ExecetePlan.
        /// </summary>
        private readonly ObservableCollection<TradeDetailViewModel> _TradePlanSource = new ObservableCollection<TradeDetailViewModel>();
        public ClientHoldingViewModel ClientHoldingItem { get; set; }
        /// <summary>
        /// Rows shown in ClientAssetView; LoadProductDist fills it from _Assets, and in the
        /// per-stock mode the rows with Amount &gt; 0 become the stock list sent for plan
        /// generation.
        /// </summary>
        private ObservableCollection<ClientAssetViewModel> _ClientAssetSource = new ObservableCollection<ClientAssetViewModel>();
        /// <summary>
        /// Lock passed to the trade plan view and taken whenever _TradePlanSource is cleared and
        /// refilled.
        /// </summary>
        private readonly object _SyncTradePlanObject = new object();
        /// <summary>
        /// Account identifiers copied from the holding in the constructor; they stay empty when the
        /// constructor gets null, and then ApplyOpenMode does not reload assets because
        /// ClientHoldingItem is also null.
        /// </summary>
        private string _AcctType { get; set; } = string.Empty;
        private string _Acct { get; set; } = string.Empty;
        private string _VacId { get; set; } = string.Empty;
        //产品代码
        private string _ProdCode { get; set; } = string.Empty;
        /// <summary>
        /// 客户信用额度信息
        /// </summary>
        public ClientMarginCreditInfoViewModel ClientMarginCreditInfo { get; private set; } = new ClientMarginCreditInfoViewModel();
        /// <summary>
        /// 证券账户资产
        /// </summary>
        private List<ClientAssetViewModel> _Assets = new List<ClientAssetViewModel>();
        private object _SyncProductDistObject = new object();
        private ObservableCollection<ProductDistViewModel> _ProductDistSource = new ObservableCollection<ProductDistViewModel>();
        /// <summary>
        /// View over _TradePlanSource, created in the constructor before the null check so it
        /// exists even without a holding.
        /// </summary>
        public SyncNeedListCollecitonView TradePlanInfoView { get; set; }
        private SyncNeedListCollecitonView _ClientAssetView;
        public SyncNeedListCollecitonView ClientAssetView
        {
            get => _ClientAssetView;
            set => this.UpdateProperty(ref _ClientAssetView, value);
        }
        /// <summary>
        /// Set by the InitAmt setter when the new amount exceeds the client's AssureEnbuyBalance.
        /// </summary>
        private bool _IsWarnInitAmtBigAssureEnbuyBalance = false;
        public bool IsWarnInitAmtBigAssureEnbuyBalance
        {
            get => _IsWarnInitAmtBigAssureEnbuyBalance;
            set => this.UpdateProperty(ref _IsWarnInitAmtBigAssureEnbuyBalance, value);
        }
        private string _SelectAggressiveLevel = "1";
        public string SelectAggressiveLevel
        {
            get => _SelectAggressiveLevel;
            set => this.UpdateProperty(ref _SelectAggressiveLevel, value);
        }
        /// <summary>
        /// Built from EAggressiveLevel filtered to the keys "2", "1" and "3"; SelectAggressiveLevel
        /// holds the chosen key, default "1", and is passed unchanged to ExecuteTxnPlanConfirm.
        /// </summary>
        private Dictionary<string, string> _DicAggressiveLevel = EAggressiveLevel.FilterggressiveLevelDic(false,
            "2", "1", "3");

        public Dictionary<string, string> DicAggressiveLevel
        {
            get => _DicAggressiveLevel;
            set => this.UpdateProperty(ref _DicAggressiveLevel, value);
        }

        protected string _AlgoType;

        /// <summary>
        /// Changing the algorithm resets MinAmount, MinAvailableQty and LeaveQty to NaN, so
        /// ExecetePlan leaves them out of the parameter JSON until they are entered again for the
        /// new algorithm.
        /// </summary>
        public string AlgoType
        {
            get => _AlgoType;
            set
            {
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

        /// <summary>
        /// NaN means "not set" here and in the next two fields; ExecetePlan skips any of them that
        /// is NaN.
        /// </summary>
        private double _MinAmount = double.NaN;

        public double MinAmount
        {
            get => _MinAmount;
            set => this.UpdateProperty(ref _MinAmount, value);
        }

        private double _MinAvailableQty = double.NaN;

        public double MinAvailableQty
        {
            get => _MinAvailableQty;
            set => this.UpdateProperty(ref _MinAvailableQty, value);
        }

        private double _LeaveQty = double.NaN;

        public double LeaveQty
        {
            get => _LeaveQty;
            set => this.UpdateProperty(ref _LeaveQty, value);
        }

        private double _InitAmt = double.NaN;
        /// <summary>
        /// Amount the client puts up, in mode "1" scaled by the lever percent to give TotalInitAmt.
        /// Example: InitAmt 100000 with InitLever 150 gives 100000 + 1.5 * 100000 = 250000. While
        /// InitLever is still NaN the total is NaN too.
        /// </summary>
        public double InitAmt
        {
            get => _InitAmt;
            set
            {
                if (_InitAmt != value)
                {
                    _InitAmt = value;
                    if (ApplyOpenMode == "1")
                    {
                        TotalInitAmt = InitAmt + (InitLever / 100) * InitAmt;
                    }
                    else
                    {
                        // In the other modes the lever is forced to 0, which re-enters the
                        // InitLever setter, and the total is just the amount.
                        InitLever = 0;
                        TotalInitAmt = InitAmt;
                    }

                    //如果初始保证金大于客户融券可用资金
                    if (value > ClientMarginCreditInfo?.AssureEnbuyBalance.Value)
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
        /// <summary>
        /// Bounds filled from AssetFloor and AssetCap once LoadMarginCreditInfo succeeds.
        /// </summary>
        private double _MinInitAmt = double.NaN;
        public double MinInitAmt
        {
            get => _MinInitAmt;
            set => this.UpdateProperty(ref _MinInitAmt, value);
        }
        private double _MaxInitAmt = double.NaN;
        public double MaxInitAmt
        {
            get => _MaxInitAmt;
            set => this.UpdateProperty(ref _MaxInitAmt, value);
        }
        private bool _IsWarn = false;
        public bool IsWarn
        {
            get => _IsWarn;
            set => this.UpdateProperty(ref _IsWarn, value);
        }

        private double _avgLeverInit = 200;
        public double AvgLeverInit
        {
            get => _avgLeverInit;
            set => this.UpdateProperty(ref _avgLeverInit, value);
        }
        private double _BigLeverInit = 1000;
        public double BigLeverInit
        {
            get => _BigLeverInit;
            set => this.UpdateProperty(ref _BigLeverInit, value);
        }
        private double _InitLever = double.NaN;
        /// <summary>
        /// Lever held as a percent (ratio times 100), so 150 means a ratio of 1.5; ExecuteTradePlan
        /// divides by 100 before sending it.
        /// </summary>
        public double InitLever
        {
            get => _InitLever;
            set
            {
                if (_InitLever != value)
                {
                    _InitLever = value;
                    // Outside mode "1", assigning 0 re-enters this setter once; the inner call
                    // sees 0 and sets the total to InitAmt, and the next assignment of 0 equals
                    // the stored value, which ends the recursion.
                    if (ApplyOpenMode == "1")
                    {
                        TotalInitAmt = InitAmt + (InitLever / 100) * InitAmt;
                    }
                    else
                    {
                        InitLever = 0;
                        TotalInitAmt = InitAmt;
                    }
                    // The warning threshold is tested against the incoming value, not the stored
                    // one. For example, 130 sets IsWarn and 125 clears it.
                    if (value > 125)
                    {
                        IsWarn = true;
                    }
                    else
                    {
                        IsWarn = false;
                    }
                    OnPropertyChanged(nameof(InitLever));
                }
            }
        }
        /// <summary>
        /// Percent bounds from LeverFloor and LeverCap times 100, set by LoadMarginCreditInfo.
        /// </summary>
        private double _MinInitLever = double.NaN;
        public double MinInitLever
        {
            get => _MinInitLever;
            set => this.UpdateProperty(ref _MinInitLever, value);
        }
        private double _MaxInitLever = double.NaN;
        public double MaxInitLever
        {
            get => _MaxInitLever;
            set => this.UpdateProperty(ref _MaxInitLever, value);
        }
        private string _VacName = string.Empty;
        public string VacName
        {
            get => _VacName;
            set
            {
                if (_VacName != value)
                {
                    _VacName = value;
                    OnPropertyChanged(nameof(VacName));
                }
            }
        }
        private bool _IsSetEntrustPrice = false;
        /// <summary>
        /// 是否设置委托价格范围(是否有涨跌停价格)
        /// </summary>
        public bool IsSetEntrustPrice
        {
            get => _IsSetEntrustPrice;
            set => this.UpdateProperty(ref _IsSetEntrustPrice, value);
        }
        /// <summary>
        /// 是否设置委托价格范围，"1"是，"0"否
        /// </summary>
        private string _SelectedEntrustPriceText;
        /// <summary>
        /// Only the text "1" turns IsSetEntrustPrice on; null, blank, "0" or any other text turns
        /// it off.
        /// </summary>
        public string SelectedEntrustPriceText
        {
            get => _SelectedEntrustPriceText;
            set
            {
                if (_SelectedEntrustPriceText != value)
                {
                    _SelectedEntrustPriceText = value;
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
        /// <summary>
        /// Starts at PortfolioServiceUtils.DefRnfValue and is replaced once the credit info arrives
        /// with FreeMargin and FrozenAmt both not NaN.
        /// </summary>
        private WCATSWPF.Common.UIPrice _WELLAVEXFreeMargin = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 综合授信额度-可用融资额度
        /// </summary>
        public WCATSWPF.Common.UIPrice WELLAVEXFreeMargin
        {
            get => _WELLAVEXFreeMargin;
            set => this.UpdateProperty(ref _WELLAVEXFreeMargin, value);
        }
        /// <summary>
        /// Same starting value; replaced when FinCredit and FrozenAmt are both not NaN.
        /// </summary>
        private WCATSWPF.Common.UIPrice _WELLAVEXFinCredit = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// WELLAVEX-可用资金额度
        /// </summary>
        public WCATSWPF.Common.UIPrice WELLAVEXFinCredit
        {
            get => _WELLAVEXFinCredit;
            set => this.UpdateProperty(ref _WELLAVEXFinCredit, value);
        }
        


        /// <summary>
        /// Plan header shared across plan items. CopyTradePlan writes each returned item into this
        /// one object, so after a multi-item result it holds the last item's VacId and PlanId,
        /// which ExecetePlan uses.
        /// </summary>
        public TradePlanViewModel vm { get; private set; } = new TradePlanViewModel();


        /// <summary>
        /// MarginCreditInfo 是否在加载中
        /// </summary>
        private bool IsMarginCreditInfoQuerying = false;
        /// <summary>
        /// 资产加载
        /// </summary>
        private bool _IsAssetQuering = false;
        private Dictionary<string, string> _DicOpenMode = new Dictionary<string, string>();
        private double _Percent = double.NaN;
        private bool _ConfirmPortfolio = false;
        private ICommand _ParticipatePortfolioCommand;
        private ICommand _SetPercentCommand;
        /// <summary>
        /// Market-data subscriptions keyed by SymbolFull, kept so UnSubMDs can release each one and
        /// SubMDs can skip symbols already subscribed.
        /// </summary>
        private Dictionary<string, CommonMDViewModel> CommonMDs = new Dictionary<string, CommonMDViewModel>();
        /// <summary>
        /// Raised after ExecetePlan gets a successful confirmation.
        /// </summary>
        public EventHandler ExcuteCompleted;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="model"></param>
        public PortfolioStockPositionIncreaseViewModel(ClientHoldingViewModel model)
        {
            // Created before the null check so the plan grid can bind even when no holding is
            // given.
            TradePlanInfoView = SyncNeedListCollecitonView.SafeCreateView(_TradePlanSource, _SyncTradePlanObject);

            if (model != null)
            {
                _Acct = model.Acct;
                _AcctType = model.AcctType;
                _VacId = model.VacId;
                _ProdCode = model.ProdCode;

                ClientHoldingItem = model;

                // Only open modes "1" and "3" are offered.
                DicOpenMode = EIncreOpenMode.FilterOIncreOpenModeDic(false, "1", "3");

                // Fire-and-forget: the constructor returns before the credit info arrives. The
                // querying flag is set before the first await, so the commands are already
                // disabled when the constructor ends.
                LoadMarginCreditInfo(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.ProdCode);
            }
            // The asset view uses a static lock, so every instance of this class shares it.
            ClientAssetView = SyncNeedListCollecitonView.SafeCreateView(_ClientAssetSource, _SyncClientAssetLock);
        }
        /// <summary>
        /// 加载多头融资客户信用额度信息 
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="prodCode"></param>
        private async void LoadMarginCreditInfo(string acctType, string acct, string prodCode)
        {
            IsMarginCreditInfoQuerying = true;

            var result = await CATSDLIAwaitAdapter.QueryClientMarginCreditInfo(acctType, acct, prodCode);
            // Success needs a zero return code and at least one record; an empty list counts as
            // failure.
            if (result.nRetCode == 0 && result.retVal != null && result.retVal.Any())
            {
                // The flag is cleared only on success, so after a failure the participate command
                // stays disabled.
                IsMarginCreditInfoQuerying = false;

                // Only the first returned record is copied.
                PortfolioServiceUtils.CopyClientCreditInfo(ClientMarginCreditInfo, result.retVal[0]);

                // These bounds feed the amount and lever inputs and the "0"-"4" shortcuts of
                // SetPercentCommand.
                MinInitAmt = ClientMarginCreditInfo.AssetFloor.Value;
                MaxInitAmt = ClientMarginCreditInfo.AssetCap.Value;

                // Example: a LeverFloor ratio of 0.5 is shown as 50.
                MinInitLever = ClientMarginCreditInfo.LeverFloor.Value * 100;//杠杆率参数从ratio转为%显示
                MaxInitLever = ClientMarginCreditInfo.LeverCap.Value * 100;//杠杆率参数从ratio转为%显示

                if (!double.IsNaN(ClientMarginCreditInfo.FreeMargin.Value) && !double.IsNaN(ClientMarginCreditInfo.FrozenAmt.Value))
                {
                    // Available amount net of frozen funds, for example 500000 - 120000 = 380000,
                    // formatted with "n2".
                    WELLAVEXFreeMargin = new UIPrice(ClientMarginCreditInfo.FreeMargin.Value - ClientMarginCreditInfo.FrozenAmt.Value, 0, "n2");
                }
                if (!double.IsNaN(ClientMarginCreditInfo.FinCredit.Value) && !double.IsNaN(ClientMarginCreditInfo.FrozenAmt.Value))
                {
                    WELLAVEXFinCredit= new UIPrice(ClientMarginCreditInfo.FinCredit.Value - ClientMarginCreditInfo.FrozenAmt.Value, 0, "n2");
                }
            }
            else
            {
                IsMarginCreditInfoQuerying = true;
                MessageBoxUtils.WPFMessageBox.Show($"查询客户信用额度信息失败:[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"));
            }
            // Requery runs on the UI dispatcher so CanExecute is re-evaluated after the flags
            // change.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            })); //刷新菜单状态
        }
        private static readonly object _SyncClientAssetLock = new object();
        public bool IsAssetQuering 
        { 
            get => _IsAssetQuering;
            set => this.UpdateProperty(ref _IsAssetQuering, value); 
        }

        /// <summary>
        /// 加载证券账户资产
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="vacId"></param>
        public async void LoadClientAsset(string acctType, string acct, string vacId)
        {
            IsAssetQuering = true;
            // _Assets is cleared before the await, so a later LoadProductDist only ever sees this
            // query's results.
            _Assets.Clear();

            var result = await CATSDLIAwaitAdapter.QueryClientAsset(acctType, acct, vacId);
            IsAssetQuering = false;
            // On success, null entries are skipped and each asset row is tagged with TxnDrcType
            // "A".
            if (result != null && result.nRetCode == 0 && result?.retVal != null)
            {
                foreach (var item in result.retVal)
                {
                    if (item != null)
                    {
                        ClientAssetViewModel ca = new ClientAssetViewModel();
                        PortfolioServiceUtils.CopyClientAsset(ca, item);
                        ca.TxnDrcType = "A";
                        _Assets.Add(ca);
                    }
                }
                // Uses the fields captured in the constructor, with _ProdCode, rather than this
                // method's vacId parameter.
                LoadProductDist(_AcctType, _Acct, _ProdCode);
            }
            else
            {
                // On failure the grid is emptied and the return code is only logged at debug
                // level; no product distribution is queried.
                _ClientAssetSource.Clear();
                WHelper.AppendEventLog(LogLevel.Debug, $"Biz QueryClientAsset CB:{result?.nRetCode}_{result?.sErrorMsg}");
            }
        }
        /// <summary>
        /// 查询对应账户下的产品分布，生成证券账户资产列表。
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="prodCode"></param>
        private async void LoadProductDist(string acctType, string acct, string prodCode)
        {
            var result = await CATSDLIAwaitAdapter.QueryMarginProductDist(acctType, acct, prodCode);
            if (result.nRetCode == 0 && result.retVal != null)
            {
                List<ProductDistViewModel> proDists = new List<ProductDistViewModel>();

                if (result.retVal != null && result.retVal.Count > 0)
                {
                    foreach (var item in result.retVal)
                    {
                        if (item != null)
                        {
                            ProductDistViewModel vm = new ProductDistViewModel();
                            PortfolioServiceUtils.CopyProductDist(vm, item);
                            proDists.Add(vm);
                        }
                    }
                    //有多产品结构
                    if (proDists.Count > _Assets.Count)
                    {
                        _ClientAssetSource.Clear();
                        foreach (var item in proDists)
                        {
                            // Matches an existing asset by StockCode equal to the product's
                            // ScrCode; a match is reused as is.
                            ClientAssetViewModel exits = _Assets.Find(a => a.StockCode == item.ScrCode);
                            if (exits != null)
                            {
                                _ClientAssetSource.Add(exits);
                            }
                            else
                            {
                                ClientAssetViewModel vm = new ClientAssetViewModel();
                                vm.StockCode = item.ScrCode;
                                vm.StockName = item.ScrName;
                                vm.CurrentAmount = new UIPrice(0, 0, "N2");
                                vm.EnableAmount = new UIPrice(0, 0, "N2");
                                // A placeholder takes the first asset's direction, or "A" when
                                // there are no assets, and its exchange is extracted from
                                // SymbolFull.
                                vm.TxnDrcType = _Assets.Count > 0 ? _Assets[0].TxnDrcType : "A";
                                vm.FinCurrentAmount = new UIPrice(0, 0, "N2");
                                vm.LastPrice = new UIPrice(0, 0, "N2");
                                vm.CostPrice = new UIPrice(0, 0, "N2");
                                vm.MarketValue = new UIPrice(0, 0, "N2");
                                vm.CostBalance = new UIPrice(0, 0, "N2");
                                vm.ExchangeType = WHelper.ExtractExchange(item.SymbolFull);
                                _ClientAssetSource.Add(vm);
                            }

                        }
                    }
                    else //单产品结构
                    {
                        _ClientAssetSource.Clear();
                        _ClientAssetSource.AddRange(_Assets);
                    }
                }
                else
                {
                    // An empty distribution also falls back to the loaded assets.
                    _ClientAssetSource.Clear();
                    _ClientAssetSource.AddRange(_Assets);
                }
            }
            else
            {
                // On failure only a debug log is written, and _ClientAssetSource keeps whatever it
                // held before.
                WHelper.AppendEventLog(LogLevel.Debug, $"Biz LoadProductDist failed:{acctType}_{acct}_{prodCode}_{result.nRetCode}_{result.sErrorMsg}");
            }
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            })); //刷新菜单状态
        }
        /// <summary>
        /// 组合加仓
        /// </summary>
        public Dictionary<string, string> DicOpenMode
        {
            get => _DicOpenMode;
            set => this.UpdateProperty(ref _DicOpenMode, value);
        }
        /// <summary>
        /// 股票加仓比例
        /// </summary>
        /// <returns></returns>
        public double Percent
        {
            get => _Percent;
            set => this.UpdateProperty(ref _Percent, value);
        }
        /// <summary>
        /// 生成方案后确认
        /// </summary>
        public bool ConfirmPortfolio
        {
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
        /// <summary>
        /// 参与组合
        /// </summary>
        /// <returns></returns>
        public ICommand ParticipatePortfolioCommand
        {
            get
            {
                if (_ParticipatePortfolioCommand == null)
                {
                    // Execution only calls ExecuteTradePlan; all gating happens in CanExecute
                    // below.
                    _ParticipatePortfolioCommand = new RelayCommand(param =>
                    {
                        ExecuteTradePlan(); ;
                    }, param =>
                    {
                        if (ApplyOpenMode == "1")
                        {
                            // Mode "1" needs loading finished, nonzero amount and lever,
                            // TotalInitAmt strictly below AssetCap, and InitAmt within
                            // AssureEnbuyBalance. NaN passes the != 0 tests but fails the < and <=
                            // tests. Example: cap 1000000, InitAmt 300000 and lever 200 give a
                            // total of 900000, which is enabled.
                            return !IsMarginCreditInfoQuerying && !IsTrandePlanQuerying && InitAmt != 0 && InitLever != 0 && TotalInitAmt < ClientMarginCreditInfo.AssetCap.Value && InitAmt <= ClientMarginCreditInfo?.AssureEnbuyBalance.Value;
                        }
                        // Other modes need the asset load finished and at least one grid row with
                        // Amount > 0.
                        return !IsMarginCreditInfoQuerying && !IsTrandePlanQuerying && !IsAssetQuering && _ClientAssetSource != null && _ClientAssetSource.Count > 0 && _ClientAssetSource.Where(a => a.Amount > 0).ToList().Count != 0;
                    });
                }
                return _ParticipatePortfolioCommand;
            }
        }
        /// <summary>
        /// 按比例自动
        /// </summary>
        /// <returns></returns>
        public ICommand SetPercentCommand
        {
            get
            {
                if (_SetPercentCommand == null)
                {
                    // The command parameter must be a string: "0" and "1" set the amount to the
                    // floor or cap; "2", "3" and "4" set the lever from LeverInit, LeverFloor or
                    // LeverCap times 100. Any other value does nothing.
                    _SetPercentCommand = new RelayCommand(param =>
                    {
                        var p = param as string;
                        if (p == "0")
                        {
                            InitAmt = ClientMarginCreditInfo.AssetFloor.Value;
                        }
                        else if (p == "1")
                        {
                            InitAmt = ClientMarginCreditInfo.AssetCap.Value;
                        }
                        else if (p == "2")
                        {
                            InitLever = ClientMarginCreditInfo.LeverInit.Value * 100;//换算
                        }
                        else if (p == "3")
                        {
                            InitLever = ClientMarginCreditInfo.LeverFloor.Value * 100;//换算
                        }
                        else if (p == "4")
                        {
                            InitLever = ClientMarginCreditInfo.LeverCap.Value * 100;//换算
                        }
                    });
                }
                return _SetPercentCommand;
            }
        }

        private double _PositionPercent = double.NaN;
        /// <summary>
        /// 仓位增加比例
        /// </summary>
        public double PositionPercent
        {
            // Mirrors into InitLever, so the lever setter's mode rules and warnings also apply
            // here.
            get => _PositionPercent;
            set
            {
                if (_PositionPercent != value)
                {
                    _PositionPercent = value;
                    InitLever = value;
                    OnPropertyChanged(nameof(PositionPercent));
                }
            }
        }
        private string _ApplyOpenMode;
        public string ApplyOpenMode
        {
            get => _ApplyOpenMode;
            // Switching to "1" recomputes the total from the current amount and lever. Any other
            // mode zeroes the lever and PositionPercent, sets the total to InitAmt and reloads the
            // account assets for per-stock entry.
            set
            {
                if (_ApplyOpenMode != value)
                {
                    _ApplyOpenMode = value;
                    if (value == "1")
                    {
                        TotalInitAmt = InitAmt + (InitLever / 100.0) * InitAmt;
                    }
                    else
                    {
                        InitLever = 0;
                        TotalInitAmt = InitAmt;
                        // InitLever is already 0 here, so forwarding through PositionPercent
                        // leaves it unchanged.
                        PositionPercent = 0;
                        if (ClientHoldingItem != null)
                        {
                            LoadClientAsset(_AcctType, _Acct, _VacId);
                        }
                    }
                    OnPropertyChanged(nameof(ApplyOpenMode));
                }
            }
        }
        /// <summary>
        /// Recomputed on every TotalInitAmt change as TotalInitAmt times FinWeight, for example
        /// 250000 * 0.6 = 150000.
        /// </summary>
        private UIPrice _TotalMarginInitAmt = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融资部分资金 = 投入资金 * 融资权重
        /// </summary>
        public UIPrice TotalMarginInitAmt
        {
            get => _TotalMarginInitAmt;

            set => this.UpdateProperty(ref _TotalMarginInitAmt, value);
        }
        private double _TotalInitAmt = double.NaN;
        public bool IsWarnTotalInitAmtBigAssetCap
        {
            get => _IsWarnTotalInitAmtBigAssetCap;
            set => this.UpdateProperty(ref _IsWarnTotalInitAmtBigAssetCap, value);
        }
        private bool _IsWarnTotalInitAmtBigAssetCap = false;
        /// <summary>
        ///投入资金 = 保证金+保证金* 杠杆率
        /// </summary>
        public double TotalInitAmt
        {
            get => _TotalInitAmt;
            set
            {
                if (_TotalInitAmt != value)
                {
                    _TotalInitAmt = value;
                    TotalMarginInitAmt = new UIPrice(value * ClientMarginCreditInfo.FinWeight.Value, 0, "n2");
                    if (value > ClientMarginCreditInfo.AssetCap.Value)
                    {
                        IsWarnTotalInitAmtBigAssetCap = true;
                    }
                    else
                    {
                        IsWarnTotalInitAmtBigAssetCap = false;
                    }
                    OnPropertyChanged(nameof(TotalInitAmt));
                }
            }
        }
        private bool _IsTrandePlanQuerying = false;
        public bool IsTrandePlanQuerying
        {
            get => _IsTrandePlanQuerying;
            set => this.UpdateProperty(ref _IsTrandePlanQuerying, value);
        }
        /// <summary>
        /// 执行交易计划
        /// </summary>
        private async void ExecuteTradePlan()
        {
            // Releases previous subscriptions first, so symbols from an older plan are not kept
            // subscribed.
            UnSubMDs();

            IsTrandePlanQuerying = true;
            CRetVal<List<TradePlanItem>> result;
            // Per-stock mode sends five comma-joined lists in the same row order, so the nth entry
            // of each list describes the same stock. Two rows give, for example, "A1,B2" for the
            // codes and "100,200" for the amounts.
            if (ApplyOpenMode == "3")
            {
                
                string stocksymbols = string.Empty;
                string stocknames = string.Empty;
                string exchanges = string.Empty;
                string amount = string.Empty;
                string txnDirs = string.Empty;

                foreach (var i in _ClientAssetSource)
                {
                    if (i.Amount > 0)
                    {
                        stocksymbols += i.StockCode + ",";
                        stocknames = stocknames + i.StockName + ",";
                        exchanges = exchanges + i.ExchangeType + ",";
                        amount = amount + $"{i.Amount}" + ",";
                        txnDirs = txnDirs + i.TxnDrcType + ",";
                    }
                }
                result = await CATSDLIAwaitAdapter.QueryPlanGenLongCustomTrade(_AcctType, _Acct,_VacId, stocksymbols.TrimEnd(','), stocknames.TrimEnd(','), exchanges.TrimEnd(','), amount.TrimEnd(','), txnDirs.TrimEnd(','));
            }
            else
            {
                // The other modes send the amount and the lever turned back into a ratio, for
                // example 150 becomes "1.5", formatted with the current culture.
                result = await CATSDLIAwaitAdapter.QueryMarginTxnPlanGenLongIncrCredit(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.VacId, InitAmt.ToString(), (InitLever / 100.0).ToString(), ApplyOpenMode);
            }
            IsTrandePlanQuerying = false;

            if (result != null && result.nRetCode == 0 && result?.retVal != null)
            {
                ConfirmPortfolio = true;
                List<TradeDetailViewModel> trade = new List<TradeDetailViewModel>();
                foreach (var item in result.retVal)
                {
                    if (item != null)
                    {
                        // Each non-null item overwrites vm and contributes its Detail rows to the
                        // new list.
                        PortfolioServiceUtils.CopyTradePlan(vm, item);
                        trade.AddRange(vm.Detail);
                    }
                }
                // The source is swapped under its lock, and the subscriptions are made in the same
                // locked step so each row gets its MDViewModel.
                lock (_SyncTradePlanObject)
                {
                    _TradePlanSource.Clear();
                    _TradePlanSource.AddRange(trade);
                    SubMDs();
                }
            }
            else
            {
                lock (_SyncTradePlanObject)
                {
                    // On failure the plan rows are cleared and the generation screen stays active.
                    ConfirmPortfolio = false;
                    _TradePlanSource.Clear();
                    MessageBoxUtils.WPFMessageBox.Show($"多头组合融资加仓方案生成失败:[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"));
                }
            }
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            })); //刷新菜单状态
        }

        public void UnSubMDs()
        {
            // Iterates over a copy of the keys because removing from a Dictionary while
            // enumerating its live keys would throw.
            if (CommonMDs.Keys.ToList().Count > 0)
            {
                foreach (string i in CommonMDs.Keys.ToList())
                {
                    CATSQueryMDAdapter.UnSubCommonMD(CommonMDs[i]);
                    CommonMDs.Remove(i);
                }
            }

        }
        /// <summary>
        /// 订阅交易方案中股票的行情
        /// </summary>
        private void SubMDs()
        {
            // Subscribes in one batch only the symbols not yet in CommonMDs and stores each
            // returned model by its SymbolFull. Then every row is linked to its model, which needs
            // the batch to have returned each requested symbol or the indexer throws
            // KeyNotFoundException.
            if (_TradePlanSource.Count > 0)
            {
                CATSQueryMDAdapter.BatchSubCommonMD(_TradePlanSource.Where(x => !CommonMDs.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList())//通过行情接口批量订阅方案股票
                     .ForEach(x => CommonMDs[x.SymbolFull] = x);

                foreach (TradeDetailViewModel i in _TradePlanSource)
                {
                    i.MDViewModel = CommonMDs[i.SymbolFull];
                }
            }
            

        }

        private ICommand _BackPortfolioCommand;
        /// <summary>
        /// 返回
        /// </summary>
        public ICommand BackPortfolioCommand
        {
            get
            {
                if (_BackPortfolioCommand == null)
                {
                    // Back releases the subscriptions and leaves confirmation mode; the plan rows
                    // themselves are kept.
                    _BackPortfolioCommand = new RelayCommand(param =>
                    {
                        UnSubMDs();

                        ConfirmPortfolio = false;
                    });
                }
                return _BackPortfolioCommand;
            }
        }
        private ICommand _ExecuteTransactionPlanCommand;
        /// <summary>
        /// 发起执行方案
        /// </summary>
        public ICommand ExecuteTransactionPlanCommand
        {
            get
            {
                if (_ExecuteTransactionPlanCommand == null)
                {
                    _ExecuteTransactionPlanCommand = new RelayCommand(param =>
                    {
                        // ZJSniper6 cannot run without price limits, so choosing "0" is stopped
                        // with a message before anything is sent.
                        if (AlgoType == EDDAlgoType.ZJSniper6 && SelectedEntrustPriceText == "0")
                        {
                            MessageBoxUtils.WPFMessageBox.Show("ZJSniper6算法必须设置算法委托上/下限价格，请选择是", true);
                            return;
                        }
                        ExecetePlan();
                    }, param =>
                    {
                        // Enabled when not executing and either "0" is chosen, or "1" is chosen
                        // with a non-empty plan where every row has valid limit prices and no row
                        // is zero. Null text leaves it disabled.
                        return !IsExecuting && ((SelectedEntrustPriceText == "1" && _TradePlanSource.Count > 0 && _TradePlanSource.FirstOrDefault(a => a.IsLimitPricesValid == false) == null && _TradePlanSource.FirstOrDefault(a => a.IsZero == true) == null) || SelectedEntrustPriceText == "0");
                    });
                }
                return _ExecuteTransactionPlanCommand;
            }
        }
        private bool _IsExecuting;
        public bool IsExecuting
        {
            set => this.UpdateProperty(ref _IsExecuting, value);
            get => _IsExecuting;
        }
        /// <summary>
        /// 发起执行方案
        /// </summary>
        public async void ExecetePlan()
        {
            string taskld = string.Empty;
            string priceLimits = string.Empty;

            AlgoParamVo vo = new AlgoParamVo();
            vo.algoType = AlgoType;
            if (!double.IsNaN(MinAmount))
            {
                vo.minAmount = MinAmount.ToString();
            }
            if (!double.IsNaN(MinAvailableQty))
            {
                // The "0" format rounds to a whole number, for example 1234.6 becomes "1235";
                // LeaveQty below is formatted the same way.
                vo.minAvailableQty = MinAvailableQty.ToString("0");
            }
            if (!double.IsNaN(LeaveQty))
            {
                vo.leaveQty = LeaveQty.ToString("0");
            }

            JsonSerializerSettings settings = new JsonSerializerSettings();
            // Fields left null, such as parameters skipped because they were NaN, are omitted from
            // the JSON.
            settings.NullValueHandling = NullValueHandling.Ignore;
            settings.StringEscapeHandling = StringEscapeHandling.Default;

            var param = JsonConvert.SerializeObject(vo, Formatting.None, settings);

            // Each task id and limit price is followed by a comma, with no trim, and prices carry
            // three decimals: two rows give, for example, "t1,t2," and "10.500,9.800,".
            foreach (var item in _TradePlanSource)
            {
                taskld += item.TaskId + ",";
                priceLimits += item.LimitPrices.ToString("0.000") + ",";
            }
            IsExecuting = true;
            CRetVal<string> feedback;
            // Task ids and limit prices are sent only when entrust price limits are on; otherwise
            // both go as empty strings.
            if (IsSetEntrustPrice)
            {
                feedback = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, vm.VacId, vm.PlanId, param, priceLimits, taskld, SelectAggressiveLevel);
            }
            else
            {
                feedback = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, vm.VacId, vm.PlanId, param, "", "", SelectAggressiveLevel);
            }
            IsExecuting = false;
            // Success needs a zero code and a non-null result string, which is appended to the
            // message before ExcuteCompleted is raised.
            if (feedback != null && feedback.nRetCode == 0 && feedback != null && feedback.retVal != null)
            {
                MessageBoxUtils.WPFMessageBox.Show("多头组合融资加仓方案发起成功" + feedback?.retVal, ResourcesHelper.GetResource("Res_Remind"));
                this.ExcuteCompleted?.Invoke(this, new EventArgs());
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"多头组合融资加仓方案发起失败:[{feedback?.nRetCode}]{feedback?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"));
            }
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }
    }

}
