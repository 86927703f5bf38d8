/*
 * Drives a reduce-position screen in stages. The constructor takes the account, account type and
 * virtual account from a holding and binds two lock-guarded views. Loading queries the client's
 * assets into the asset list, marking every row "D". Participating sends each row with a positive
 * Amount as comma-joined strings to build a trade plan, then fills the plan list and subscribes
 * market data for its symbols. Executing submits the plan id with JSON algorithm parameters and,
 * when limit prices are on, per-row task ids and prices, then raises ExcuteCompleted on success.
 * Going back unsubscribes market data and clears ConfirmPortfolio.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using System.Windows.Threading;
using WCATSWPF.Const;
using System.Threading.Tasks;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class PortfolioReduceStockViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so one lock is shared by every instance; it is passed with the asset collection
        /// to SafeCreateView and is taken around every Clear and AddRange of that collection.
        /// </summary>
        private static readonly object _SyncClientAssetLock = new object();
        private ObservableCollection<ClientAssetViewModel> _ClientAssetSource = new ObservableCollection<ClientAssetViewModel>();
        private SyncNeedListCollecitonView _ClientAssetView;
        public SyncNeedListCollecitonView ClientAssetView
        {
            get { return _ClientAssetView; }
            set { this.UpdateProperty(ref _ClientAssetView, value, nameof(ClientAssetView)); }
        }

        public SyncNeedListCollecitonView TradePlanInfoView { get; set; }

        private bool _IsAssetQuering = false;
        public bool IsAssetQuering { get { return _IsAssetQuering; } set { this.UpdateProperty(ref _IsAssetQuering, value, nameof(IsAssetQuering)); } }

        /// <summary>
        /// Set only from the constructor's model; when the model is null they stay empty and are
        /// passed as empty strings to the asset and plan queries.
        /// </summary>
        private string _Acct { get; set; } = string.Empty;  
        private string _AcctType { get; set; } = string.Empty;
        private string _VacId { get; set; } = string.Empty;
        private ObservableCollection<TradeDetailViewModel> _TradePlanSource = new ObservableCollection<TradeDetailViewModel>();
        private readonly object _SyncTradePlanObject = new object();

        /// <summary>
        /// Sent as the last argument of ExecuteTxnPlanConfirm whether or not limit prices are used.
        /// </summary>
        private string _SelectAggressiveLevel = "1";
        public string SelectAggressiveLevel
        {
            get => _SelectAggressiveLevel;
            set => this.UpdateProperty(ref _SelectAggressiveLevel, value, nameof(SelectAggressiveLevel));
        }

        private Dictionary<string, string> _DicAggressiveLevel = EAggressiveLevel.FilterggressiveLevelDic(false, "2", "1", "3");
        public Dictionary<string, string> DicAggressiveLevel
        {
            get => _DicAggressiveLevel;
            set => this.UpdateProperty(ref _DicAggressiveLevel, value, nameof(DicAggressiveLevel));
        }
        /// <summary>
        /// Changing the algorithm resets MinAmount, MinAvailableQty and LeaveQty to NaN, so
        /// ExecetePlan leaves them out of the JSON until they are set again.
        /// </summary>
        protected string _AlgoType;
        public string AlgoType
        {
            get => _AlgoType;
            set
            {
                if (_AlgoType != value)
                {
                    _AlgoType = value;
                    OnPropertyChanged(nameof(AlgoType));
                    MinAmount = double.NaN;
                    MinAvailableQty = double.NaN;
                    LeaveQty = double.NaN;
                }
            }
        }
        /// <summary>
        /// NaN means unset: ExecetePlan copies this into AlgoParamVo only when it is not NaN.
        /// </summary>
        private double _MinAmount = double.NaN;
        public double MinAmount
        {
            get => _MinAmount;
            set => this.UpdateProperty(ref _MinAmount, value, nameof(MinAmount));
        }

        private double _MinAvailableQty = double.NaN;
        public double MinAvailableQty
        {
            get => _MinAvailableQty;
            set => this.UpdateProperty(ref _MinAvailableQty, value, nameof(MinAvailableQty));
        }

        private double _LeaveQty = double.NaN;
        public double LeaveQty
        {
            get => _LeaveQty;
            set => this.UpdateProperty(ref _LeaveQty, value, nameof(LeaveQty));
        }


        /// <summary>
        /// Queries the account captured in the constructor.
        /// </summary>
        protected override void OnLoad(object param)
        {
            LoadClientAsset(_AcctType, _Acct, _VacId);
        }

        /// <summary>
        /// The query runs on a pool thread and builds view models into a local list; the
        /// continuation then uses the UI dispatcher to swap them into _ClientAssetSource. Being
        /// async void, callers cannot await it, and progress is visible only through
        /// IsAssetQuering.
        /// </summary>
        public async void LoadClientAsset(string acctType, string acct, string vacId)
        {
            IsAssetQuering = true;
            // Declared outside the lambda because the task assigns it and the continuation reads
            // it.
            CRetVal<List<ClientAssetItem>> ret = new CRetVal<List<ClientAssetItem>>();
            var clientAssetSource = new List<ClientAssetViewModel>();
            await Task.Run(async () =>
            {
                ret = await CATSDLIAwaitAdapter.QueryClientAsset(acctType, acct, vacId);
                // Cleared as soon as the reply arrives, before rows are copied and before the UI
                // list is refilled.
                IsAssetQuering = false;
                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var d in ret.retVal)
                        {
                            if (d != null)
                            {
                                ClientAssetViewModel e = new ClientAssetViewModel();
                                PortfolioServiceUtils.CopyClientAsset(e, d);
                                // Every loaded row gets direction "D", which ExecuteTradePlan
                                // later joins into its directions string.
                                e.TxnDrcType = "D";
                                clientAssetSource.Add(e);
                            }
                        }   
                    }
                }
                return;
            }).ContinueWith(x =>
            {
                // The continuation runs whether the task finished or faulted; the list change is
                // made synchronously on the UI thread under the shared lock.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    //更新持仓信息
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncClientAssetLock)
                            {
                                // The list is cleared first, and rows are kept only if the
                                // requested vacId equals this instance's _VacId, so a result for
                                // another virtual account leaves the list empty.
                                _ClientAssetSource.Clear();
                                //当前虚拟账户是否与查询的一致
                                if (_VacId == vacId)
                                {
                                    _ClientAssetSource.AddRange(clientAssetSource);
                                }
                            }
                        }
                    }
                    else
                    {
                        lock (_SyncClientAssetLock)
                        {
                            _ClientAssetSource.Clear();
                        }
                        // On a non-zero code the list is emptied and the code and message are
                        // logged at Debug level; no message box is shown.
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz QueryClientAsset CB:{ret.nRetCode}_{ret.sErrorMsg}");
                    }
                });
            });
            // Makes WPF re-check CanExecute, so ParticipatePortfolioCommand can enable once rows
            // with a positive Amount exist.
            await Application.Current.Dispatcher.BeginInvoke(new System.Action(() => { CommandManager.InvalidateRequerySuggested(); }));
        }

        private bool _IsSetEntrustPrice;
        public bool IsSetEntrustPrice
        {
            get { return _IsSetEntrustPrice; }
            set { this.UpdateProperty(ref _IsSetEntrustPrice, value, nameof(IsSetEntrustPrice)); }
        }
        private string _SelectedEntrustPriceText;
        public string SelectedEntrustPriceText
        {
            get => _SelectedEntrustPriceText;
            set
            {
                if (_SelectedEntrustPriceText != value)
                {
                    _SelectedEntrustPriceText = value;
                    // Only "1" turns IsSetEntrustPrice on; null, blank and every other value, "0"
                    // included, turn it off.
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
        /// Receives each plan copied by ExecuteTradePlan; ExecetePlan submits its VacId and PlanId
        /// rather than this view model's _VacId.
        /// </summary>
        public TradePlanViewModel vm { get; private set; } = new TradePlanViewModel();

        /// <summary>
        /// Market-data view models keyed by full symbol; SubMDs adds only missing symbols and
        /// UnSubMDs releases and removes all of them.
        /// </summary>
        private Dictionary<string, CommonMDViewModel> CommonMDs = new Dictionary<string, CommonMDViewModel>();

        public PortfolioReduceStockViewModel(ClientHoldingViewModel model)
        {
            if (model != null)
            {
                _Acct = model.Acct;
                _AcctType = model.AcctType;
                _VacId = model.VacId;
            }
            // Each view is created with the same lock object that later guards changes to its
            // collection.
            this.ClientAssetView = SyncNeedListCollecitonView.SafeCreateView(_ClientAssetSource, _SyncClientAssetLock);
            this.TradePlanInfoView = SyncNeedListCollecitonView.SafeCreateView(_TradePlanSource, _SyncTradePlanObject);
        }

        private bool _ConfirmPortfolio;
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

        private ICommand? _ParticipatePortfolioCommand;
        public ICommand? ParticipatePortfolioCommand
        {
            get
            {
                if (_ParticipatePortfolioCommand == null)
                {
                    // Enabled only while neither query is running and at least one asset row has
                    // Amount above zero, the same filter ExecuteTradePlan uses for its request.
                    _ParticipatePortfolioCommand = new RelayCommand(param => ExecuteTradePlan(), param =>
                    {
                        return !IsAssetQuering && !IsTrandePlanQuerying && _ClientAssetSource != null && _ClientAssetSource.Count > 0 && _ClientAssetSource.Where(a => a.Amount > 0).ToList().Count != 0;
                    });
                }
                return _ParticipatePortfolioCommand;
            }
        }

        private bool _IsTrandePlanQuerying = false;
        public bool IsTrandePlanQuerying { get { return _IsTrandePlanQuerying; } set { this.UpdateProperty(ref _IsTrandePlanQuerying, value, nameof(IsTrandePlanQuerying)); } }

        /// <summary>
        /// Each positive-Amount row adds one entry to all five strings, so the i-th item of each
        /// list belongs to one stock; e.g. two rows with codes A and B and amounts 100 and 200 give
        /// "A,B" and "100,200" once the trailing commas are trimmed.
        /// </summary>
        private async void ExecuteTradePlan()
        {
            // Old subscriptions are dropped first so symbols from a previous plan are not kept.
            this.UnSubMDs();
            IsTrandePlanQuerying = true;
            string stockcodes = string.Empty;
            string stocknames = string.Empty;
            string exchangetypes = string.Empty;
            string amounts = string.Empty;
            string directions = string.Empty;
            foreach (var md in _ClientAssetSource)
            {
                if (md.Amount > 0)
                {
                    stockcodes += $"{md.StockCode},";
                    stocknames += $"{md.StockName},";
                    exchangetypes += $"{md.ExchangeType},";
                    amounts += $"{md.Amount},";
                    directions += $"{md.TxnDrcType},";
                }
            }
            var ret = await CATSDLIAwaitAdapter.QueryPlanGenLongCustomTrade(_AcctType, _Acct, _VacId, stockcodes.TrimEnd(','), stocknames.TrimEnd(','), exchangetypes.TrimEnd(','), amounts.TrimEnd(','), directions.TrimEnd(','));
            IsTrandePlanQuerying = false;
            //更新自定义组合获取方案数据
            if (ret?.nRetCode == 0)
            {
                if (ret?.retVal != null)
                {
                    // Set as soon as a result list exists, even if every item is null and the plan
                    // list ends up empty.
                    ConfirmPortfolio = true;
                    //添加方案
                    var tradePlanResult = new List<TradeDetailViewModel>();
                    foreach (var item in ret.retVal)
                    {
                        if (item != null)
                        {
                            // Every item is copied into the same vm and its details are appended
                            // immediately; after the loop vm holds what the last item set.
                            PortfolioServiceUtils.CopyTradePlan(vm, item);
                            tradePlanResult.AddRange(vm.Detail);
                        }
                    }
                    lock (_SyncTradePlanObject)
                    {
                        _TradePlanSource.Clear();
                        _TradePlanSource.AddRange(tradePlanResult);
                        // Subscribing inside the lock attaches MDViewModel to exactly the rows
                        // just added.
                        this.SubMDs();
                    }
                }
            }
            else
            {
                lock (_SyncTradePlanObject)
                {
                    // On failure the plan list is emptied and the message box is shown while the
                    // lock is still held.
                    ConfirmPortfolio = false;
                    _TradePlanSource.Clear();
                    MessageBoxUtils.WPFMessageBox.Show($"自定义减仓方案生成失败:[{ret?.nRetCode}]{ret?.sErrorMsg}",
                        ResourcesHelper.GetResource("Res_Remind", null), true);
                }
            }
            await Application.Current.Dispatcher.BeginInvoke(new System.Action(() => { CommandManager.InvalidateRequerySuggested(); }));
        }

        public void UnSubMDs()
        {
            //先退订所有的行情
            if (CommonMDs.Keys.ToList().Count > 0)
            {
                // Keys are copied to a list first, because removing from a Dictionary while
                // enumerating its live Keys collection throws.
                foreach (var key in CommonMDs.Keys.ToList())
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
                //"订阅行情的列表";
                CATSQueryMDAdapter.BatchSubCommonMD(_TradePlanSource.Where(x => !CommonMDs.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList()).ForEach(x => CommonMDs[x.SymbolFull] = x);
                foreach (var md in _TradePlanSource)
                {
                    // Every plan row's SymbolFull must be in CommonMDs at this point, since the
                    // Dictionary indexer throws KeyNotFoundException for a missing key.
                    md.MDViewModel = CommonMDs[md.SymbolFull];
                }
            }
        }


        private ICommand? _BackPortfolioCommand;
        public ICommand? BackPortfolioCommand
        {
            get
            {
                if (_BackPortfolioCommand == null)
                {
                    // Releases market data and returns to the asset stage; the plan list is left
                    // as it is until the next generation replaces it.
                    _BackPortfolioCommand = new RelayCommand(param =>
                    {
                        this.UnSubMDs();
                        ConfirmPortfolio = false;
                    });
                }
                return _BackPortfolioCommand;
            }
        }

        private ICommand? _ExecuteTransactionPlanCommand;
        public ICommand? ExecuteTransactionPlanCommand
        {
            get
            {
                if (_ExecuteTransactionPlanCommand == null)
                {
                    // CanExecute allows "0" outright, or "1" when the plan has rows, none with
                    // IsLimitPricesValid false and none with IsZero set; any other text, null
                    // included, disables the command.
                    _ExecuteTransactionPlanCommand = new RelayCommand(param =>
                    {
                        // For ZJSniper6 a text of "0" is refused with a message, so that algorithm
                        // runs only with limit prices on.
                        if (AlgoType == EDDAlgoType.ZJSniper6)
                        {
                            //要是ZJSniper6 限制材料价格
                            if (SelectedEntrustPriceText == "0")
                            {
                                MessageBoxUtils.WPFMessageBox.Show("ZJSniper6算法必须设置算法委托上/下限价格，请选择是", true);
                                return;
                            }
                        }
                        this.ExecetePlan();
                    }, param => !IsExecuting && ((SelectedEntrustPriceText == "1" && _TradePlanSource.Count > 0 && _TradePlanSource.FirstOrDefault(a => a.IsLimitPricesValid == false) == null && _TradePlanSource.FirstOrDefault(a => a.IsZero) == null) || SelectedEntrustPriceText == "0"));
                }
                return _ExecuteTransactionPlanCommand;
            }
        }

        /// <summary>
        /// Raised only after a submission returns code 0 with a non-null result.
        /// </summary>
        public EventHandler ExcuteCompleted;

        private bool _IsExecuting = false;
        public bool IsExecuting { get { return _IsExecuting; } set { this.UpdateProperty(ref _IsExecuting, value, nameof(IsExecuting)); } }

        public async void ExecetePlan()
        {
            string LimitPricesAmount = string.Empty;
            string LimitPrices = string.Empty;
            AlgoParamVo algoParamVo=new AlgoParamVo();
            algoParamVo.algoType= AlgoType;
            if (!double.IsNaN(MinAmount))
            {
                algoParamVo.minAmount=MinAmount.ToString();
            }
            if (!double.IsNaN(MinAvailableQty))
            {
                // The "0" format rounds to a whole number, e.g. 150.6 becomes "151"; MinAmount
                // uses the default ToString.
                algoParamVo.minAvailableQty=MinAvailableQty.ToString("0");
            }
            if (!double.IsNaN(LeaveQty))
            {
                algoParamVo.leaveQty=LeaveQty.ToString("0");
            }
            JsonSerializerSettings setting = new JsonSerializerSettings();
            // Fields that are still null are left out of the JSON.
            setting.NullValueHandling = NullValueHandling.Ignore;
            setting.StringEscapeHandling = StringEscapeHandling.Default;
            string algoParam = JsonConvert.SerializeObject(algoParamVo, Formatting.None, setting);
            // The two strings are parallel: the i-th task id pairs with the i-th price, which is
            // written with three decimals; e.g. TaskId 7 at 10.5 adds "7," and "10.500,". The
            // trailing comma is not trimmed here.
            foreach (var item in _TradePlanSource)
            {
                LimitPricesAmount += $"{item.TaskId},";
                LimitPrices += $"{item.LimitPrices.ToString("0.000")},";
            }
            IsExecuting = true;
            CRetVal<string> ret;
            // Task ids and prices are sent only when IsSetEntrustPrice is on; otherwise empty
            // strings go instead, although both lists were built either way.
            if (this.IsSetEntrustPrice)
            {
                ret = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(_AcctType, _Acct, vm.VacId,
                vm.PlanId, algoParam, LimitPrices, LimitPricesAmount, SelectAggressiveLevel);
            }
            else
            {
                ret = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(_AcctType, _Acct, vm.VacId,
                vm.PlanId, algoParam, string.Empty, string.Empty, SelectAggressiveLevel);
            }
            IsExecuting = false;
            // Success needs both a zero code and a non-null result string.
            if (ret?.nRetCode == 0 && ret?.retVal != null)
            {
                MessageBoxUtils.WPFMessageBox.Show($"自定义减仓方案发起成功{ret?.retVal}",
                ResourcesHelper.GetResource("Res_Remind", null), true);
                ExcuteCompleted?.Invoke(this, new EventArgs());
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"自定义减仓方案发起失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind", null), true);
            }
            // Re-checks CanExecute now that IsExecuting is false again.
            await Application.Current.Dispatcher.BeginInvoke(new System.Action(() => { CommandManager.InvalidateRequerySuggested(); }));
        }
    }
}
