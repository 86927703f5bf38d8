/*
 * Builds and submits a plan to close a margin holding. PortfolioItemViewModel is a plain bindable
 * record of portfolio fields. PortfolioPlanClose, when built with a holding, asks
 * CATSDLIAwaitAdapter for a long-close trade plan for that account and copies it into a
 * TradePlanViewModel. It then fills a lock-guarded collection exposed through a synchronized view
 * and subscribes market data for each symbol. The user picks the algorithm, its optional limits,
 * the aggressive level and whether to send limit prices. ExecetePlan serializes those choices,
 * joins the plan's task ids and prices and submits them against the PlanId from plan generation,
 * so generation must succeed first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using System.Windows.Input;
using System.Windows;
using WCATSWPF.Common;
using CATSBizManager_CSharp;

using WCATSWPF.CATSAdapter;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Xaml;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock;
using System.Dynamic;
using System.Reactive;
using System.Linq.Expressions;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// Bindable holder of portfolio descriptive text and numeric cap/floor limits. Strings start
    /// empty, doubles start as NaN, and each setter raises PropertyChanged only when the stored
    /// value differs.
    /// </summary>
    public class PortfolioItemViewModel : BaseViewModel
    {
        #region Ws Property
        private string _PortfolioCode = string.Empty;
        public string PortfolioCode
        {
            get { return _PortfolioCode; }
            set
            {
                if (_PortfolioCode != value)
                {
                    _PortfolioCode = value;
                    this.OnPropertyChanged("PortfolioCode");
                }
            }
        }

        private string _PortfolioName = string.Empty;
        public string PortfolioName
        {
            get { return _PortfolioName; }
            set
            {
                if (_PortfolioName != value)
                {
                    _PortfolioName = value;
                    this.OnPropertyChanged("PortfolioName");
                }
            }
        }

        private string _PortfolioType = string.Empty;
        public string PortfolioType
        {
            get { return _PortfolioType; }
            set
            {
                if (_PortfolioType != value)
                {
                    _PortfolioType = value;
                    this.OnPropertyChanged("PortfolioType");
                }
            }
        }

        private string _PortfolioDesc = string.Empty;
        public string PortfolioDesc
        {
            get { return _PortfolioDesc; }
            set
            {
                if (_PortfolioDesc != value)
                {
                    _PortfolioDesc = value;
                    this.OnPropertyChanged("PortfolioDesc");
                }
            }
        }

        private double _LeverCap = double.NaN;
        public double LeverCap
        {
            get { return _LeverCap; }
            set
            {
                // Because NaN never equals NaN, assigning NaN to a property that already holds NaN
                // still passes this test and raises PropertyChanged again; the other double
                // setters behave the same way.
                if (_LeverCap != value)
                {
                    _LeverCap = value;
                    this.OnPropertyChanged("LeverCap");
                }
            }
        }

        private double _LeverFloor = double.NaN;
        public double LeverFloor
        {
            get { return _LeverFloor; }
            set
            {
                if (_LeverFloor != value)
                {
                    _LeverFloor = value;
                    this.OnPropertyChanged("LeverFloor");
                }
            }
        }

        private double _AssetCap = double.NaN;

        public double AssetCap
        {
            get { return _AssetCap; }
            set
            {
                if (_AssetCap != value)
                {
                    _AssetCap = value;
                    this.OnPropertyChanged("AssetCap");
                }
            }
        }

        private double _AssetFloor = double.NaN;
        public double AssetFloor
        {
            get { return _AssetFloor; }
            set
            {
                if (_AssetFloor != value)
                {
                    _AssetFloor = value;
                    this.OnPropertyChanged("AssetFloor");
                }
            }
        }


        private string _InvestObj = string.Empty;
        public string InvestObj
        {
            get { return _InvestObj; }
            set
            {
                if (_InvestObj != value)
                {
                    _InvestObj = value;
                    this.OnPropertyChanged("InvestObj");
                }
            }
        }

        private string _InvestType = string.Empty;
        public string InvestType
        {
            get { return _InvestType; }
            set
            {
                if (_InvestType != value)
                {
                    _InvestType = value;
                    this.OnPropertyChanged("InvestType");
                }
            }
        }

        private long _EstablishTime = 0;
        public long EstablishTime
        {
            get { return _EstablishTime; }
            set
            {
                if (_EstablishTime != value)
                {
                    _EstablishTime = value;
                    this.OnPropertyChanged("EstablishTime");
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// View model of the close-plan dialog. It holds the generated plan rows, the algorithm
    /// parameters and two busy flags, and the busy flags drive whether
    /// ExecuteTransactionPlanCommand is enabled.
    /// </summary>
    public class PortfolioPlanClose : CloseableViewModel
    {
        #region MinAmount/Min Available Quantity/Leave Quantity

        private bool _IsSetEntrustPrice;
        private string _SelectedEntrustPriceText;
        public bool IsSetEntrustPrice
        {
            get { return _IsSetEntrustPrice; }
            set { UpdateProperty(ref _IsSetEntrustPrice, value, nameof(IsSetEntrustPrice)); }
        }

        /// <summary>
        /// Text form of the entrust-price choice: "1" turns IsSetEntrustPrice on, while null,
        /// whitespace, "0" or any other text turns it off. The command's can-execute accepts only
        /// "1" or "0".
        /// </summary>
        public string SelectedEntrustPriceText
        {
            get
            {
                return _SelectedEntrustPriceText;
            }
            set
            {
                if (_SelectedEntrustPriceText != value)
                {
                    _SelectedEntrustPriceText = value;
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        this.IsSetEntrustPrice = false;
                    }
                    else if (value == "1")
                    {
                        this.IsSetEntrustPrice = true;
                    }
                    else
                        this.IsSetEntrustPrice = false;
                    this.OnPropertyChanged("SelectedEntrustPriceText");
                }
            }
        }

        /// <summary>
        /// Starts at "1" and is passed unchanged as the last argument of ExecuteTxnPlanConfirm.
        /// </summary>
        private string _SelectAggressiveLevel = "1";
        public string SelectAggressiveLevel
        {
            get { return _SelectAggressiveLevel; }
            set { UpdateProperty(ref _SelectAggressiveLevel, value, nameof(SelectAggressiveLevel)); }
        }

        private Dictionary<string, string> _DicAggressiveLevel = EAggressiveLevel.FilterggressiveLevelDic(false,  "2", "1" ,"3");
        public Dictionary<string, string> DicAggressiveLevel
        {
            get { return _DicAggressiveLevel; }
            set { UpdateProperty(ref _DicAggressiveLevel, value, nameof(DicAggressiveLevel)); }
        }

        protected string _AlgoType;
        public string AlgoType
        {
            get { return _AlgoType; }
            set
            {
                // Switching the algorithm clears the three optional limits back to NaN, so values
                // typed for one algorithm are never sent with another.
                if (_AlgoType != value)
                {
                    _AlgoType = value;
                    this.OnPropertyChanged("AlgoType");
                    this.MinAmount = double.NaN;
                    this.MinAvailableQty = double.NaN;
                    this.LeaveQty = double.NaN;
                }
            }
        }

        /// <summary>
        /// NaN means not set. ExecetePlan leaves a NaN limit out of the algorithm JSON, and
        /// MinAvailableQty and LeaveQty are sent as whole numbers.
        /// </summary>
        private double _MinAmount = double.NaN;
        public double MinAmount
        {
            get { return _MinAmount; }
            set { UpdateProperty(ref _MinAmount, value, nameof(MinAmount)); }
        }

        private double _MinAvailableQty = double.NaN;
        public double MinAvailableQty
        {
            get { return _MinAvailableQty; }
            set { UpdateProperty(ref _MinAvailableQty, value, nameof(MinAvailableQty)); }
        }

        private double _LeaveQty = double.NaN;
        public double LeaveQty
        {
            get { return _LeaveQty; }
            set { UpdateProperty(ref _LeaveQty, value, nameof(LeaveQty)); }
        }

        #endregion


        /// <summary>
        /// Plan rows. They are modified only while holding _SyncTradePlanObject, the same lock the
        /// synchronized TradePlanInfoView is created with.
        /// </summary>
        private ObservableCollection<TradeDetailViewModel> _TradePlanSource = new ObservableCollection<TradeDetailViewModel>();
        public SyncNeedListCollecitonView TradePlanInfoView { get; set; }

        public ClientHoldingViewModel ClientHoldingSelectItem { get; set; } = new ClientHoldingViewModel();
        /// <summary>
        /// Receives the copied plan. ExecetePlan reads its PlanId, and its Detail rows fill
        /// _TradePlanSource.
        /// </summary>
        private TradePlanViewModel vm { get; set; } = new TradePlanViewModel();
        private readonly object _SyncTradePlanObject = new object();

        public PortfolioPlanClose(ClientHoldingViewModel ItemModel)
        {
            // The view is created before any plan request so the grid can bind even when no
            // holding is given.
            this.TradePlanInfoView = SyncNeedListCollecitonView.SafeCreateView(_TradePlanSource, _SyncTradePlanObject);
            if (ItemModel != null)
            {
                ClientHoldingSelectItem = ItemModel;
                // The async void call returns at its first await, so the constructor finishes
                // before the plan arrives.
                ExecuteTradePlanGen(ItemModel);
            }
        }

        private bool _IsTrandePlanExecuting = false;
        public bool IsTrandePlanExecuting
        {
            get => _IsTrandePlanExecuting;
            set => this.UpdateProperty(ref _IsTrandePlanExecuting, value, nameof(IsTrandePlanExecuting));
        }


        /// <summary>
        /// Requests the long-close plan for the holding's account type, account and VacId. It
        /// counts as success only when the result is non-null, nRetCode is 0 and retVal is
        /// non-null. On success it copies the plan, replaces the rows and subscribes market data.
        /// On either failure path it empties the rows and shows the return code and error message.
        /// </summary>
        private async void ExecuteTradePlanGen(ClientHoldingViewModel Item)
        {
            this.IsTrandePlanExecuting = true;
            var ret = await CATSDLIAwaitAdapter.QueryMarginTxnPlanGenLongClose(Item.AcctType, Item.Acct, Item.VacId);
            if (ret != null && ret.nRetCode == 0)
            {
                if (ret?.retVal != null)
                {
                    // Clearing the flag here is what lets the command's can-execute pass once the
                    // rows are loaded.
                    this.IsTrandePlanExecuting = false;
                    PortfolioServiceUtils.CopyTradePlan(vm, ret?.retVal);
                    // Clear, add and subscribe run under one lock so readers of the synchronized
                    // view never see a half-filled list or rows without an MDViewModel.
                    lock (_SyncTradePlanObject)
                    {
                        _TradePlanSource.Clear();
                        _TradePlanSource.AddRange(vm.Detail);
                        this.SubMDs();
                    }
                }
                else
                {
                    lock (_SyncTradePlanObject)
                    {
                        this.IsTrandePlanExecuting = true;
                        _TradePlanSource.Clear();
                        MessageBoxUtils.WPFMessageBox.Show($"卖出交易方案生成失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                }
            }
            else
            {
                lock (_SyncTradePlanObject)
                {
                    this.IsTrandePlanExecuting = true;
                    _TradePlanSource.Clear();
                    MessageBoxUtils.WPFMessageBox.Show($"卖出交易方案生成失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }

            // CommandManager does not notice that the busy flag changed, so the command's
            // can-execute is re-queried on the UI dispatcher after the request completes.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));

        }

        private bool _IsExecuting = false;
        public EventHandler ExecetePlanSucceed;
        public bool IsExecuting
        {
            get => _IsExecuting;
            set => this.UpdateProperty(ref _IsExecuting, value, nameof(IsExecuting));
        }
        /// <summary>
        /// Submits the plan. It serializes the algorithm choice to JSON and builds comma-separated
        /// task id and limit price lists in row order, so position n of each list belongs to the
        /// same row. It calls ExecuteTxnPlanConfirm, closes the dialog on return code 0 and then
        /// raises ExecetePlanSucceed with null sender and null arguments.
        /// </summary>
        public async void ExecetePlan()
        {
            string taskids = string.Empty;
            string limitprices = string.Empty;
            AlgoParamVo algoParamVo = new AlgoParamVo();
            algoParamVo.algoType = AlgoType;

            // A NaN limit leaves its field null, and NullValueHandling.Ignore drops null fields
            // from the JSON. For example, MinAmount 5000 becomes "5000", and MinAvailableQty
            // 1234.6 becomes "1235" under the "0" format.
            if (!double.IsNaN(this.MinAmount))
                algoParamVo.minAmount = this.MinAmount.ToString();

            if (!double.IsNaN(this.MinAvailableQty))
                algoParamVo.minAvailableQty = this.MinAvailableQty.ToString("0");

            if (!double.IsNaN(this.LeaveQty))
                algoParamVo.leaveQty = this.LeaveQty.ToString("0");

            var settings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                StringEscapeHandling = StringEscapeHandling.Default
            };

            var algoparamjson = JsonConvert.SerializeObject(algoParamVo, Formatting.None, settings);

            // Each entry ends with a comma, including the last. For example, two rows with task
            // ids 11 and 12 and prices 1.5 and 2 give "11,12," and "1.500,2.000,".
            foreach (var a in _TradePlanSource)
            {
                taskids += $"{a.TaskId},";
                limitprices += $"{a.LimitPrices:0.000},";
            }
            this.IsExecuting = true;
            CRetVal<string?>? ret;
            // Limit prices and task ids are sent only when the entrust price is switched on.
            // Otherwise both lists go out as empty strings.
            if (this.IsSetEntrustPrice)
            {
                ret = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(ClientHoldingSelectItem.AcctType, ClientHoldingSelectItem.Acct, ClientHoldingSelectItem.VacId, vm.PlanId, algoparamjson, limitprices, taskids, this.SelectAggressiveLevel);
            }
            else
            {
                ret = await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(ClientHoldingSelectItem.AcctType, ClientHoldingSelectItem.Acct, ClientHoldingSelectItem.VacId, vm.PlanId, algoparamjson, "", "", this.SelectAggressiveLevel);
            }
            this.IsExecuting = false;

            if (ret != null && ret.nRetCode == 0)
            {
                // The dialog is closed before the success message is shown and before listeners of
                // ExecetePlanSucceed run.
                this.CloseCommand.Execute(null);
                MessageBoxUtils.WPFMessageBox.Show("卖出杠杆指数执行成功" + ret?.retVal, ResourcesHelper.GetResource("Res_Remind"), true);
                ExecetePlanSucceed?.Invoke(null, null);
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"卖出杠杆指数执行失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }

            // Re-queries can-execute now that IsExecuting has changed back.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        private ICommand _ExecuteTransactionPlanCommand;
        /// <summary>执行交易方案
        /// </summary>
        public ICommand ExecuteTransactionPlanCommand
        {
            get
            {
                if (_ExecuteTransactionPlanCommand == null)
                {
                    _ExecuteTransactionPlanCommand = new RelayCommand(
                        param =>
                    {
                        // The ZJSniper6 algorithm needs the entrust-price limits, so choosing "0"
                        // with it shows a message and submits nothing.
                        if (AlgoType == EDDAlgoType.ZJSniper6 && SelectedEntrustPriceText == "0")
                        {
                            MessageBoxUtils.WPFMessageBox.Show("ZJSniper6算法必须设置算法委托上/下限价格，请选择是", true);
                            return;
                        }
                        ExecetePlan();
                    },
                        param =>
                    {
                        // Enabled only when neither a plan request nor a submit is running, and
                        // one of two cases holds. With "1", the plan must have rows, every row's
                        // limit prices must be valid and no row may be IsZero. With "0", the row
                        // checks are skipped. Null or any other text disables the command.
                        return !this.IsTrandePlanExecuting && !this.IsExecuting
                                            && ("1".Equals(this.SelectedEntrustPriceText)
                                                   && (this._TradePlanSource.Count > 0
                                                          && this._TradePlanSource.FirstOrDefault(a => !a.IsLimitPricesValid) == null
                                                          && this._TradePlanSource.FirstOrDefault(a => a.IsZero) == null
                                                       )
                                               || ("0".Equals(this.SelectedEntrustPriceText)));
                    }

                        );
                }
                return _ExecuteTransactionPlanCommand;
            }
        }

        /// <summary>
        /// Market-data models keyed by SymbolFull, so each symbol is subscribed once and shared by
        /// every row that uses it.
        /// </summary>
        private Dictionary<string, CommonMDViewModel> CommonMDs = new Dictionary<string, CommonMDViewModel>();

        #region MarketData
        /// <summary>
        /// Iterates over a copy of the keys so entries can be removed inside the loop. Each model
        /// is unsubscribed and dropped, leaving the dictionary empty. SubMDs never calls this.
        /// </summary>
        public void UnSubMDs()
        {
            if (this.CommonMDs.Keys.ToList().Count > 0)
            {
                foreach (var t in this.CommonMDs.Keys.ToList())
                {
                    CATSQueryMDAdapter.UnSubCommonMD(CommonMDs[t]);
                    this.CommonMDs.Remove(t);
                }
            }
        }
        private void SubMDs()
        {
            if (this._TradePlanSource.Count > 0)
            {
                // Batch-subscribes only symbols that are not yet in CommonMDs and stores each
                // returned model under its SymbolFull.
                CATSQueryMDAdapter.BatchSubCommonMD(this._TradePlanSource.Where(x => !CommonMDs.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList()).ForEach(x => { CommonMDs[x.SymbolFull] = x; });
                foreach (var d1 in this._TradePlanSource)
                {
                    // The indexer throws KeyNotFoundException for a row whose symbol got no model
                    // from the batch subscription.
                    d1.MDViewModel = CommonMDs[d1.SymbolFull];
                }
            }
        }

        #endregion
    }
}
