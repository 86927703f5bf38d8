/*
 * Holds the rebalance flow for one client holding: a trade plan is generated first, then confirmed
 * for execution. AdjustLeverCommand runs ExecuteTradePlanGen, which asks the adapter for a long
 * rebalance plan, copies each returned plan into the shared vm object and refills _TradePlanSource
 * under _SyncTradePlanObject; TradePlanInfoView shows that list. ExecuteTransactionPlanCommand
 * then runs ExecetePlan, which turns the algorithm settings into JSON, joins the rows' task ids
 * and limit prices, and submits them with vm.PlanId, so generation has to succeed before
 * execution. ConfirmPortfolio is set true by a successful generation and set back to false by a
 * failed generation or by BackPortfolioCommand.
 */
using CATSBizManager_CSharp;
using DynamicData;
using MessageBoxUtils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class RebalanceViewModel : BaseViewModel
    {
        /// <summary>
        /// Created in the constructor over _TradePlanSource and _SyncTradePlanObject, so every
        /// change to the source list is made while holding that same lock.
        /// </summary>
        public SyncNeedListCollecitonView TradePlanInfoView { get; set; }
        /// <summary>
        /// 持仓客户纬度数据
        /// </summary>
        public ClientHoldingViewModel ClientHoldingItem
        {
            get
            {
                return _ClientHoldingItem;
            }
            set
            {
                UpdateProperty(ref _ClientHoldingItem, value, "ClientHoldingItem");
            }
        }

        private bool _ConfirmPortfolio = false;

        /// <summary>
        /// 确认组合生成
        /// </summary>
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
        /// <summary>
        /// 交易方案详细信息锁
        /// </summary>
        private readonly object _SyncTradePlanObject = new object();

        /// <summary>
        /// 交易方案详细信息
        /// </summary>
        private ObservableCollection<TradeDetailViewModel> _TradePlanSource = new ObservableCollection<TradeDetailViewModel>();
        private ClientHoldingViewModel _ClientHoldingItem = new ClientHoldingViewModel();
        private bool _IsSetEntrustPrice=false;
        /// <summary>
        /// True 设置执行价格  False 无需设置
        /// </summary>
        public bool IsSetEntrustPrice
        {
            get { return _IsSetEntrustPrice; }
            set
            {
                UpdateProperty(ref _IsSetEntrustPrice, value, "IsSetEntrustPrice");

            }
        }
        private string _SelectedEntrustPriceText;
        /// <summary>
        /// 选择的是否设置执行价格
        /// </summary>
        public string SelectedEntrustPriceText
        {
            get
            {
                return _SelectedEntrustPriceText;
            }
            set
            {
                // An update is made only when the text actually changes. IsSetEntrustPrice is
                // updated before the text's own change notification is raised: "1" sets it true,
                // while null, whitespace or any other text such as "0" sets it false.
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
                    OnPropertyChanged("SelectedEntrustPriceText");
                }
            }
        }

        /// <summary>
        /// 交易方案是否执行中
        /// </summary>
        private bool _IsTrandePlanExecuting = false;

        public bool IsTrandePlanExecuting
        {
            get { return _IsTrandePlanExecuting; }

            set
            {
                UpdateProperty(ref _IsTrandePlanExecuting, value, "IsTrandePlanExecuting");
            }
        }

        /// <summary>
        /// Sent as the last argument of ExecuteTxnPlanConfirm on both execution paths.
        /// </summary>
        private string _SelectAggressiveLevel = "1";

        /// <summary>
        /// 当前选中的滑点等级
        /// </summary>
        public string SelectAggressiveLevel
        {
            get { return _SelectAggressiveLevel; }
            set
            {
                UpdateProperty(ref _SelectAggressiveLevel, value, "SelectAggressiveLevel");
            }

        }
        /// <summary>
        /// Filled by EAggressiveLevel.FilterggressiveLevelDic with the key list "2", "1", "3"; the
        /// default selection "1" is one of these keys.
        /// </summary>
        private Dictionary<string, string> _DicAggressiveLevel = EAggressiveLevel.FilterggressiveLevelDic(false, new string[] { "2", "1", "3" });

        /// <summary>
        /// 滑点等级
        /// </summary>
        public Dictionary<string, string> DicAggressiveLevel
        {
            get { return _DicAggressiveLevel; }
            set
            {
                UpdateProperty(ref _DicAggressiveLevel, value, "DicAggressiveLevel");
            }

        }
        protected string _AlgoType;
        /// <summary>
        /// ZJSniper6-6Levels算法 ZJ2-ZJ6算法最少按金额或最少按可交易数量 只传一个参数
        /// </summary>
        public string AlgoType
        {
            get
            {
                return _AlgoType;
            }
            set
            {
                // Every change of algorithm sets the three parameter values back to NaN.
                // ExecetePlan treats NaN as not entered, so values left over from the previous
                // algorithm are never sent.
                if (_AlgoType != value)
                {
                    _AlgoType = value;
                    OnPropertyChanged("AlgoType");
                    MinAmount = double.NaN;//不管是哪种算法都先置空
                    MinAvailableQty = double.NaN;
                    LeaveQty = double.NaN;
                }
            }
        }
        /// <summary>
        /// NaN means the user has not entered a value; the same rule holds for MinAvailableQty and
        /// LeaveQty below.
        /// </summary>
        private double _MinAmount = double.NaN;
        /// <summary>
        /// 最少按金额
        /// </summary>
        public double MinAmount
        {
            get { return _MinAmount; }
            set { UpdateProperty(ref _MinAmount, value, "MinAmount"); }
        }
        private double _MinAvailableQty = double.NaN;
        /// <summary>
        /// 最少按可交易数量
        /// </summary>
        public double MinAvailableQty
        {
            get { return _MinAvailableQty; }
            set { UpdateProperty(ref _MinAvailableQty, value, "MinAvailableQty"); }
        }
        private double _LeaveQty = double.NaN;
        /// <summary>
        /// 保留证券数
        /// </summary>
        public double LeaveQty
        {
            get { return _LeaveQty; }
            set { UpdateProperty(ref _LeaveQty, value, "LeaveQty"); }
        }
        /// <summary>
        /// One instance is kept for the life of this view model. Plan generation writes into it
        /// through CopyTradePlan, and ExecetePlan later reads its PlanId.
        /// </summary>
        TradePlanViewModel vm = new TradePlanViewModel();
        public RebalanceViewModel(ClientHoldingViewModel ItemModel)
        {
            TradePlanInfoView = SyncNeedListCollecitonView.SafeCreateView(_TradePlanSource, _SyncTradePlanObject);
            if (ItemModel != null)
                ClientHoldingItem = ItemModel;
        }
        /// <summary>
        /// 执行交易方案生成
        /// </summary>
        private async void ExecuteTradePlanGen()
        {
            // While this flag is true, the CanExecute of AdjustLeverCommand returns false, so a
            // second generation can't start while one is in flight.
            IsTrandePlanExecuting = true;
            var retVal = await
                CATSDLIAwaitAdapter.TxnPlanGenLongRebalance(
                    ClientHoldingItem.AcctType, ClientHoldingItem.Acct,
                    ClientHoldingItem.ProdCode, ClientHoldingItem.VacId);
            IsTrandePlanExecuting = false;
            // A result counts as success only when it is non-null, its code is 0 and its plan list
            // is non-null. Null entries in the list are skipped.
            if (retVal != null && retVal.nRetCode == 0 && retVal.retVal != null)
            {
                ConfirmPortfolio = true;

                foreach (var plan in retVal.retVal)
                {
                    if (plan != null)
                    {
                        PortfolioServiceUtils.CopyTradePlan(vm, plan);
                    }
                }
                // Clear and AddRange run under the same lock the collection view uses, so the view
                // never sees a half-refilled list.
                lock (_SyncTradePlanObject)
                {
                    _TradePlanSource.Clear();
                    _TradePlanSource.AddRange(vm.Detail);
                }

            }
            else
            {
                // On failure the plan rows are emptied and ConfirmPortfolio goes back to false.
                // When retVal is null, the code and error text in the message are blank.
                lock (_SyncTradePlanObject)
                {
                    ConfirmPortfolio = false;
                    _TradePlanSource.Clear();
                    string Msg = $"再平衡方案生成失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}";
                    MessageBoxUtils.WPFMessageBox.Show(Msg, ResourcesHelper.GetResource("Res_Remind"));
                }
            }

            // Commands are re-queried on the UI dispatcher, so buttons pick up the new
            // IsTrandePlanExecuting and plan contents without waiting for the next input event.
            await App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        private ICommand _BackPortfolioCommand;
        public ICommand BackPortfolioCommand
        {
            get
            {
                if (_BackPortfolioCommand == null)
                {
                    _BackPortfolioCommand = new RelayCommand(
                        param => {
                            ConfirmPortfolio = false;
                        });
                }
                return _BackPortfolioCommand;
            }
        }

        private ICommand _AdjustLeverCommand;
        public ICommand AdjustLeverCommand
        {
            get
            {
                if (_AdjustLeverCommand == null)
                {
                    _AdjustLeverCommand = new RelayCommand(
                        param => {
                           ExecuteTradePlanGen();
                        },
                        param =>
                        {
                            return !IsTrandePlanExecuting;
                        });
                }
                return _AdjustLeverCommand;
            }
        }
        private ICommand _ExecuteTransactionPlanCommand;
        
        /// <summary>
        /// 一键完成指令绑定
        /// </summary>
        public ICommand ExecuteTransactionPlanCommand
        {
            get
            {
                if (_ExecuteTransactionPlanCommand == null)
                {
                    _ExecuteTransactionPlanCommand = new RelayCommand(
                        param => {
                            // With the ZJSniper6 algorithm, choosing "0" (no entrust price) is
                            // rejected with a message and nothing is submitted.
                            if (AlgoType == EDDAlgoType.ZJSniper6 && SelectedEntrustPriceText == "0")
                            {
                                MessageBoxUtils.WPFMessageBox.Show("ZJSniper6算法必须设置算法委托上/下限价格，请选择是", true);
                            }
                            else
                            {
                                ExecetePlan();
                            }

                        },
                        param =>
                        {
                            // Enabled when no execution is running and either the text is "0", or
                            // the text is "1" and the plan has at least one row, every row has
                            // valid limit prices and no row is flagged IsZero. A null or other
                            // text leaves the command disabled.
                            return !IsExecuting && ((SelectedEntrustPriceText == "1" && _TradePlanSource.Count > 0 && _TradePlanSource.FirstOrDefault(a => !a.IsLimitPricesValid) == null && _TradePlanSource.FirstOrDefault(a => a.IsZero) == null) || SelectedEntrustPriceText == "0");
                        });
                }
                return _ExecuteTransactionPlanCommand;
            }
        }
        private bool _IsExecuting = false;
        public bool IsExecuting
        {
            get { return _IsExecuting; }
            set
            {
                UpdateProperty(ref _IsExecuting, value, "IsExecuting");
            }
        }
        /// <summary>
        /// Raised with a null sender and null arguments, only after a successful execution.
        /// </summary>
        public EventHandler ExecetePlanSucceed;
        /// <summary>
        /// 执行交易
        /// </summary>
        public async void ExecetePlan()
        {
            // Both strings are built as comma-terminated lists in plan-row order; for example,
            // tasks A and B with limit prices 10.5 and 3 give "A,B," and "10.500,3.000,".
            string TaskId = string.Empty; string LimitPrice = string.Empty;
            AlgoParamVo algoParamVo = new AlgoParamVo();
            algoParamVo.algoType = AlgoType;
            //转换json时把空节点过滤掉
            if (!double.IsNaN(MinAmount))
                algoParamVo.minAmount = MinAmount.ToString();
            if (!double.IsNaN(MinAvailableQty))
                algoParamVo.minAvailableQty = MinAvailableQty.ToString("0");
            if (!double.IsNaN(LeaveQty))
                algoParamVo.leaveQty = LeaveQty.ToString("0");
            // With NullValueHandling.Ignore, any field left null because its value was NaN is
            // dropped from the JSON.
            var setting = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, StringEscapeHandling = StringEscapeHandling.Default };
            string algoParam = JsonConvert.SerializeObject(algoParamVo, Newtonsoft.Json.Formatting.None, setting);
            foreach (var d in _TradePlanSource)
            {
                TaskId += d.TaskId + ",";
                LimitPrice += d.LimitPrices.ToString("0.000") + ",";
            }
            IsExecuting = true;
            CRetVal<string> retVal;
            // Without an entrust price, empty strings are sent for both the limit prices and the
            // task ids, even though both lists were built above.
            if (IsSetEntrustPrice)
            {
                retVal =
                    await
                        CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(
                            ClientHoldingItem.AcctType, ClientHoldingItem.Acct,
                            ClientHoldingItem.VacId, vm.PlanId, algoParam, LimitPrice, TaskId, SelectAggressiveLevel);
            }
            else
            {
                retVal =
                 await
                     CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(
                         ClientHoldingItem.AcctType, ClientHoldingItem.Acct,
                         ClientHoldingItem.VacId, vm.PlanId, algoParam, "", "", SelectAggressiveLevel);
            }

            IsExecuting = false;
            // Success requires a non-null result with code 0; the returned text is appended to the
            // success message before ExecetePlanSucceed is raised.
            if (retVal != null && retVal.nRetCode == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show("交易方案执行成功" + retVal?.retVal, ResourcesHelper.GetResource("Res_Remind"));
                ExecetePlanSucceed?.Invoke(null, null);
            }
            else
            {
                string Msg = $"交易方案执行失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}";
                MessageBoxUtils.WPFMessageBox.Show(Msg, ResourcesHelper.GetResource("Res_Remind"));
            }
            // Re-queries the commands so ExecuteTransactionPlanCommand is re-enabled now that
            // IsExecuting is false.
            await App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }
    }
}
