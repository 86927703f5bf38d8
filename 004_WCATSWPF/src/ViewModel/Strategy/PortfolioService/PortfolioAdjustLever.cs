/*
 * Drives a two-step screen for changing the leverage of a client's margin portfolio holding. When
 * the holding's UpdWeight is 1 the screen opens on a component-weight step. There, LoadProductDist
 * fills the component rows and subscribes market data, weight-type and selection changes request
 * recalculated weights, and NextstepCommand submits the weights with SetProdWeight while loading
 * credit limits. Otherwise it starts with LoadMarginCreditInfo, which chains into LoadLeverratio
 * to get the minimum ratio that gates AdjustLeverCommand. AdjustLeverCommand validates the target
 * ratio and generates a trade plan into _TradePlanSource, and ExecuteTransactionPlanCommand
 * confirms that plan using the plan id kept in vm.
 */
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

using Newtonsoft.Json;

using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

using MessageBoxUtils;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService;


public class PortfolioAdjustLever : BaseViewModel
{
    /// <summary>
    /// Lock for _ProductDistSource; the same object is passed to SafeCreateView for
    /// ProductDistInfoView, and every Clear/AddRange of the rows happens inside it.
    /// </summary>
    private readonly object _SyncProductDistObject = new object();
    private ObservableCollection<ProductDistViewModel> _ProductDistSource = new ObservableCollection<ProductDistViewModel>();

    /// <summary>
    /// Lock for _TradePlanSource, shared the same way with TradePlanInfoView; ExecuteTradePlanGen
    /// clears and refills the plan rows only inside it.
    /// </summary>
    private readonly object _SyncTradePlanObject = new object();
    private ObservableCollection<TradeDetailViewModel> _TradePlanSource = new ObservableCollection<TradeDetailViewModel>();

    /// <summary>
    /// Market-data subscriptions keyed by SymbolFull. SubMDs adds entries only for symbols not
    /// already present, and UnSubMDs unsubscribes and removes every entry, so each symbol holds at
    /// most one subscription here.
    /// </summary>
    private Dictionary<string, CommonMDViewModel> CommonMDs = new Dictionary<string, CommonMDViewModel>();

    /// <summary>
    /// True from the start of LoadMarginCreditInfo until LoadLeverratio finishes, or until the
    /// credit query fails; while it is set, AdjustLeverCommand cannot execute.
    /// </summary>
    private bool IsMarginCreditInfoQuerying;

    public SyncNeedListCollecitonView ProductDistInfoView { get; set; }

    public ItemsSelectionManager SelectionManager { get; set; }

    public SyncNeedListCollecitonView TradePlanInfoView { get; set; }

    public ClientMarginCreditInfoViewModel ClientMarginCreditInfo { get; set; } = new ClientMarginCreditInfoViewModel();


    #region 二期 COM-8212: 组合调整杠杆界面权重维护方式修改
    /// <summary>
    /// Lets the first SelectWeightType change, made by LoadProductDist when it reads the stored
    /// type, pass without a weight recalculation; that change only clears this flag. If the first
    /// value is "7", the setter returns before clearing it, so the next change is still treated as
    /// the first.
    /// </summary>
    private bool _FirstLoad
    {
        get;
        set;
    } = true;

    /// <summary>
    /// True while the weight step is editable. NextstepCommand clears it, SetProdWeight sets it
    /// back when validation or the request fails, and GoBackFirstStepCommand sets it again.
    /// </summary>
    private bool _IsCanUpWeight;
    public bool IsCanUpWeight
    {
        get => _IsCanUpWeight;
        set => this.UpdateProperty(ref _IsCanUpWeight, value);
    }

    private bool _IsShowBackBtn;
    public bool IsShowBackBtn
    {
        get => _IsShowBackBtn;
        set => this.UpdateProperty(ref _IsShowBackBtn, value);
    }

    private string _SelectWeightType;

    public string SelectWeightType
    {
        get => _SelectWeightType;
        set
        {
            if (_SelectWeightType != value)
            {
                _SelectWeightType = value;
                OnPropertyChanged(nameof(SelectWeightType));
                // The setting thread's dispatcher is captured now, because the continuation after
                // Task.Delay may run on a thread-pool thread and has to post the UI changes back
                // to it.
                var currentDispatcher = Dispatcher.CurrentDispatcher;
                // After a 100 ms delay the columns are switched. "7" shows the weight column and
                // stops without recalculating. "6" hides the operate column and selects every row.
                // All values other than "7" hide the weight column and, once past the first load,
                // request recalculated weights.
                Task.Delay(100).ContinueWith((x) =>
                {
                    currentDispatcher.BeginInvoke(new Action(() =>
                    {
                        OperateColumnVisible = true;
                        if (SelectWeightType == "7")
                        {
                            WeightColumnVisible = true;
                            return;
                        }
                        else if (SelectWeightType == "6")
                        {
                            OperateColumnVisible = false;
                            SelectionManager.IsAllSelected = true;
                            _ProductDistSource.ToList().ForEach(a => a.IsSelected = true);
                        }
                        WeightColumnVisible = false;

                        if (!_FirstLoad)
                        {
                            var selectedprodDist = SelectionManager.GetSelectedItems<ProductDistViewModel>();
                            // Type "6" needs no selection because it recalculates with an empty
                            // component list; for other types an empty selection only shows a
                            // warning.
                            if (selectedprodDist.Count == 0 && SelectWeightType != "6")
                            {
                                WPFMessageBox.Show("请至少选择一条成分信息进行权重更新", ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }

                            // Selected ScrCodes are joined with ';' and the trailing separator is
                            // trimmed, e.g. rows A and B give "A;B"; for type "6" the string stays
                            // empty.
                            string scrCodes = string.Empty;
                            if (SelectWeightType != "6")
                            {
                                foreach (var item in selectedprodDist)
                                {
                                    scrCodes += item.ScrCode + ";";
                                }
                            }
                            GetCalculationWeight(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.ProdCode, SelectWeightType, scrCodes.TrimEnd(';'));
                        }
                        else
                        {
                            _FirstLoad = false;
                        }
                    }));
                });
            }
        }
    }

    private bool _OperateColumnVisible = true;
    public bool OperateColumnVisible
    {
        get => _OperateColumnVisible;
        set => this.UpdateProperty(ref _OperateColumnVisible, value);
    }

    private DataGridLength _WeightColumnWidth = new DataGridLength(150);
    public DataGridLength WeightColumnWidth
    {
        get => _WeightColumnWidth;
        set
        {
            // WeightWidth follows the column width minus 30, so the default width of 150 gives the
            // initial 120.
            if (_WeightColumnWidth != value)
            {
                _WeightColumnWidth = value;
                this.OnPropertyChanged(nameof(this.WeightColumnWidth));
                WeightWidth = _WeightColumnWidth.Value - 30;
            }
        }
    }

    private bool _WeightColumnVisible;
    public bool WeightColumnVisible
    {
        get => _WeightColumnVisible;
        set => this.UpdateProperty(ref _WeightColumnVisible, value);
    }

    private double _WeightWidth = 120;
    public double WeightWidth
    {
        get => _WeightWidth;
        set => this.UpdateProperty(ref _WeightWidth, value);
    }

    private ClientHoldingViewModel _ClientHoldingItem = new ClientHoldingViewModel();
    public ClientHoldingViewModel ClientHoldingItem
    {
        get => _ClientHoldingItem;
        set => this.UpdateProperty(ref _ClientHoldingItem, value);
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
                this.OnPropertyChanged(nameof(ConfirmPortfolio));
            }
        }
    }

    private bool _IsSetEntrustPrice;
    public bool IsSetEntrustPrice
    {
        get => _IsSetEntrustPrice;
        set => this.UpdateProperty(ref _IsSetEntrustPrice, value);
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
                // Only the text "1" turns explicit entrust prices on; null, blank or any other
                // text turns them off. This decides whether ExecetePlan sends limit prices and
                // task ids.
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

                this.OnPropertyChanged(nameof(this.SelectedEntrustPriceText));
            }
        }
    }

    private double _LeverFloor;
    /// <summary>
    /// Holds a percentage: LoadMarginCreditInfo multiplies the server fraction by 100, e.g. 0.5
    /// becomes 50; LeverCap works the same way.
    /// </summary>
    public double LeverFloor
    {
        get => _LeverFloor;
        set
        {
            this.UpdateProperty(ref _LeverFloor, value);
        }
    }

    private double _LeverCap;
    public double LeverCap
    {
        get => _LeverCap;
        set
        {
            this.UpdateProperty(ref _LeverCap, value);
        }
    }


    /// <summary>
    /// Shows PortfolioServiceUtils.DefRnfValue until LoadMarginCreditInfo can compute free margin
    /// minus frozen amount.
    /// </summary>
    private UIPrice _WELLAVEXFreeMargin = PortfolioServiceUtils.DefRnfValue;
    public UIPrice WELLAVEXFreeMargin
    {
        get => _WELLAVEXFreeMargin;
        set
        {
            this.UpdateProperty(ref _WELLAVEXFreeMargin, value);
        }
    }

    private UIPrice _WELLAVEXFinCredit = PortfolioServiceUtils.DefRnfValue;
    public UIPrice WELLAVEXFinCredit
    {
        get => _WELLAVEXFinCredit;
        set
        {
            this.UpdateProperty(ref _WELLAVEXFinCredit, value);
        }
    }

    #endregion


    /// <summary>
    /// UpdWeight decides the first step. A numeric value equal to 1 opens the editable weight step
    /// and loads the components; any other value, numeric or not, goes straight to the credit and
    /// ratio queries.
    /// </summary>
    public PortfolioAdjustLever(ClientHoldingViewModel ItemModel)
    {
        TradePlanInfoView = SyncNeedListCollecitonView.SafeCreateView(_TradePlanSource, _SyncTradePlanObject);

        if (ItemModel != null)
        {
            this.ClientHoldingItem = ItemModel;

            if (ItemModel.UpdWeight.IsDoubleNotNaN())
            {
                if (int.Parse(ItemModel.UpdWeight, NumberStyles.Any) == 1)
                {
                    IsCanUpWeight = true;
                    IsShowBackBtn = true;
                    LoadProductDist(ItemModel.AcctType, ItemModel.Acct, ItemModel.ProdCode);
                }
                else
                {
                    LoadMarginCreditInfo(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.ProdCode);
                }
            }
            else
            {
                LoadMarginCreditInfo(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.ProdCode);
            }
        }
        TradePlanInfoView = SyncNeedListCollecitonView.SafeCreateView(_TradePlanSource, _SyncTradePlanObject);

        // SelectionChanged is attached only after IsAllSelected is set, so the initial select-all
        // does not trigger a weight recalculation.
        ProductDistInfoView = SyncNeedListCollecitonView.SafeCreateView(_ProductDistSource, _SyncProductDistObject);
        SelectionManager = new ItemsSelectionManager(ProductDistInfoView, new object());
        SelectionManager.EditCommand.Execute("0");
        SelectionManager.IsAllSelected = true;
        SelectionManager.SelectionChanged += new Action(this.SelectionManager_SelectionChanged);
    }
    
    /// <summary>
    /// Recalculates weights whenever the selection changes, but only for weight types other than
    /// "6" and "7" and only when at least one row is selected; an empty selection is ignored
    /// without a warning.
    /// </summary>
    private void SelectionManager_SelectionChanged()
    {
        var selectedItems = SelectionManager.GetSelectedItems<ProductDistViewModel>();

        if (SelectWeightType != "6" && SelectWeightType != "7" && selectedItems.Count > 0)
        {
            string scrCodes = string.Empty;
            foreach (var item in selectedItems)
            {
                scrCodes += item.ScrCode + ";";
            }
            GetCalculationWeight(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.ProdCode, SelectWeightType, scrCodes.TrimEnd(';'));
        }

    }

    /// <summary>
    /// Runs the first of two chained queries. On success it copies only the first returned record,
    /// converts the lever floor and cap to percentages, derives the displayed amounts, then starts
    /// LoadLeverratio, which clears IsMarginCreditInfoQuerying. On failure it clears the flag
    /// itself and reports the return code.
    /// </summary>
    private async void LoadMarginCreditInfo(string acctType, string acct, string prodCode)
    {
        IsMarginCreditInfoQuerying = true;

        var result = await CATSDLIAwaitAdapter.QueryClientMarginCreditInfo(acctType, acct, prodCode);

        if (result.nRetCode == 0 && result.retVal != null && result.retVal.Count > 0)
        {
            PortfolioServiceUtils.CopyClientCreditInfo(ClientMarginCreditInfo, result.retVal[0]);
            LeverFloor = ClientMarginCreditInfo.LeverFloor.Value * 100;
            LeverCap = ClientMarginCreditInfo.LeverCap.Value * 100;

            // Both amounts subtract the frozen amount, e.g. free margin 1,000,000 with 200,000
            // frozen shows 800,000.00; if either value is NaN, the previous display value is kept.
            if (!double.IsNaN(ClientMarginCreditInfo.FreeMargin.Value) && !double.IsNaN(ClientMarginCreditInfo.FrozenAmt.Value))
            {
                WELLAVEXFreeMargin = new UIPrice(ClientMarginCreditInfo.FreeMargin.Value - ClientMarginCreditInfo.FrozenAmt.Value, 0, "n2");
            }

            if (!double.IsNaN(ClientMarginCreditInfo.FinCredit.Value) && !double.IsNaN(ClientMarginCreditInfo.FrozenAmt.Value))
            {
                WELLAVEXFinCredit = new UIPrice(ClientMarginCreditInfo.FinCredit.Value - ClientMarginCreditInfo.FrozenAmt.Value, 0, "n2");
            }

            LoadLeverratio(acctType, acct, prodCode);
        }
        else
        {
            IsMarginCreditInfoQuerying = false;

            WPFMessageBox.Show($"查询客户信用额度信息失败:[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);

            // Re-evaluates command CanExecute so AdjustLeverCommand notices that
            // IsMarginCreditInfoQuerying was cleared.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();//刷新命令的CanExecute
            }));
        }
    }

    /// <summary>
    /// Minimum lever ratio from LoadLeverratio, kept as a fraction and shown with the "p2" format;
    /// distinct from LeverRatio, the user's target in percent.
    /// </summary>
    private UIPrice _LerverRatio = PortfolioServiceUtils.DefRnfValue;
    public UIPrice LerverRatio
    {
        get => _LerverRatio;
        set
        {
            this.UpdateProperty(ref _LerverRatio, value);
        }
    }

    /// <summary>
    /// Clears IsMarginCreditInfoQuerying whether or not the ratio query succeeds, then refreshes
    /// CanExecute so AdjustLeverCommand is re-checked against the new LerverRatio.
    /// </summary>
    private async void LoadLeverratio(string acctType, string acct, string prodCode)
    {
        var result = await CATSDLIAwaitAdapter.QueryMarginProductProdLeverratio(acctType, acct, prodCode);

        IsMarginCreditInfoQuerying = false;

        // A successful query with a null result leaves LerverRatio unchanged and shows no message.
        if (result.nRetCode == 0 && result.retVal != null)
        {
            var retItem = result.retVal;

            if (retItem != null)
            {
                LerverRatio = new UIPrice(retItem.lerverRatio.ToDouble(-1), 0, "p2");
            }
        }
        else
        {
            WPFMessageBox.Show($"查询产品组合最低杠杆率失败:[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
        }

        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();//刷新命令的CanExecute
        }));
    }

    private bool _IsTrandePlanExecuting;
    public bool IsTrandePlanExecuting
    {
        get => _IsTrandePlanExecuting;
        set => this.UpdateProperty(ref _IsTrandePlanExecuting, value);
    }

    /// <summary>
    /// Target ratio entered by the user, in percent (e.g. 90 for 0.9); ExecuteTradePlanGen divides
    /// it by 100 before sending.
    /// </summary>
    private double _LeverRatio;
    public double LeverRatio
    {
        get => _LeverRatio;
        set => this.UpdateProperty(ref _LeverRatio, value);
    }

    private string _SelectAggressiveLevel = "1";
    public string SelectAggressiveLevel
    {
        get => _SelectAggressiveLevel;
        set
        {
            this.UpdateProperty(ref _SelectAggressiveLevel, value);
        }
    }

    private Dictionary<string, string> _DicAggressiveLevel = EAggressiveLevel.FilterggressiveLevelDic(false, "2", "1", "3");
    public Dictionary<string, string> DicAggressiveLevel
    {
        get => _DicAggressiveLevel;
        set => this.UpdateProperty(ref _DicAggressiveLevel, value);
    }

    /// <summary>
    /// Changing the algorithm resets MinAmount, MinAvailableQty and LeaveQty to NaN, and
    /// ExecetePlan skips NaN values, so values entered for the previous algorithm are not sent.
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
                this.OnPropertyChanged(nameof(this.AlgoType));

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

    /// <summary>
    /// Trade plan from the last successful ExecuteTradePlanGen; its Detail fills the plan rows and
    /// its PlanId is what ExecetePlan confirms.
    /// </summary>
    private TradePlanViewModel vm = new TradePlanViewModel();

    /// <summary>
    /// Sends the lever-up query when the target fraction exceeds the holding's current ratio, and
    /// the lever-down query otherwise. For example, current 0.8 and target 90 give 0.9 &gt; 0.8, so
    /// lever-up is sent with "0.9". On success ConfirmPortfolio is set and the rows are replaced;
    /// on failure the rows are cleared and ConfirmPortfolio reset.
    /// </summary>
    private async void ExecuteTradePlanGen()
    {
        IsTrandePlanExecuting = true;

        var result = LeverRatio / 100 > ClientHoldingItem.LeverRatio.Value ?
            await CATSDLIAwaitAdapter.QueryMarginTxnPlanGenLongLeverUp(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.VacId, (LeverRatio / 100d).ToString())
            : await CATSDLIAwaitAdapter.QueryMarginTxnPlanGenLongLeverDown(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.VacId, (LeverRatio / 100d).ToString());

        IsTrandePlanExecuting = false;

        if (result != null && result.nRetCode == 0 && result?.retVal != null)
        {
            ConfirmPortfolio = true;

            // Each non-null returned item is copied into the same vm; vm.Detail after the loop is
            // what replaces the plan rows.
            foreach (var item in result.retVal)
            {
                if (item != null)
                {
                    PortfolioServiceUtils.CopyTradePlan(vm, item);
                }
            }

            lock (_SyncTradePlanObject)
            {
                _TradePlanSource.Clear();
                _TradePlanSource.AddRange(vm.Detail);
            }
        }
        else
        {
            lock (_SyncTradePlanObject)
            {
                ConfirmPortfolio = false;
                _TradePlanSource.Clear();
                WPFMessageBox.Show($"调整杠杆交易方案生成失败:[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();//刷新命令的CanExecute
        }));

    }

    #region 组合权重
    private async void LoadProductDist(string acctType, string acct, string prodCode)
    {
        UnSubMDs();

        var result = await CATSDLIAwaitAdapter.QueryMarginProductDist(acctType, acct, prodCode);

        if (result.nRetCode == 0 && result.retVal != null)
        {
            if (result.retVal.Count > 0 && (result.retVal[0].weightType == "1" || result.retVal[0].weightType == "2"))
            {
                SelectWeightType = "6";
            }
            else if (result.retVal.Count > 0)
            {
                SelectWeightType = result.retVal[0].weightType.ToDouble(-1).ToString("0");
            }
            var list = new List<ProductDistViewModel>();
            if (result.retVal != null && result.retVal.Count > 0)//更新成分
            {
                foreach (var retval in result.retVal)
                {
                    if (retval != null)
                    {
                        var temp = new ProductDistViewModel();
                        PortfolioServiceUtils.CopyProductDist(temp, retval);
                        // Every loaded row starts selected, matching the select-all set in the
                        // constructor.
                        temp.IsSelected = true;
                        list.Add(temp);
                    }
                }
            }

            lock (_SyncProductDistObject)
            {
                _ProductDistSource.Clear();
                _ProductDistSource.AddRange(list);
                SubMDs();
            }
        }
        else
        {
            WHelper.AppendEventLog(LogLevel.Debug, $"Biz LoadProductDist failed:{acctType}_{acct}_{prodCode}_{result.nRetCode}_{result.sErrorMsg}");
        }
    }

    /// <summary>
    /// Iterates over a copy of the keys so entries can be removed inside the loop; afterwards
    /// CommonMDs is empty.
    /// </summary>
    public void UnSubMDs()
    {
        if (CommonMDs.Keys.ToList().Count > 0)
        {
            foreach (var item in CommonMDs.Keys.ToList())
            {
                CATSQueryMDAdapter.UnSubCommonMD(CommonMDs[item]);
                CommonMDs.Remove(item);
            }
        }
    }

    /// <summary>
    /// Batch-subscribes only symbols not yet in CommonMDs, stores the returned models by
    /// SymbolFull, then points every row at its model; the indexer requires the batch call to have
    /// returned a model for each requested symbol.
    /// </summary>
    private void SubMDs()
    {
        if (_ProductDistSource.Count > 0)
        {
            CATSQueryMDAdapter.BatchSubCommonMD(_ProductDistSource.Where(x => !CommonMDs.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList()).ForEach(x =>
                {
                    CommonMDs[x.SymbolFull] = x;
                }
            );

            foreach (var item in _ProductDistSource)
            {
                item.MDViewModel = CommonMDs[item.SymbolFull];
            }
        }
    }

    private ICommand _GoBackFirstStepCommand;
    public ICommand GoBackFirstStepCommand
    {
        get
        {
            if (_GoBackFirstStepCommand == null)
            {
                // Returns to the weight step: re-enables editing and resubscribes the rows' market
                // data that NextstepCommand dropped.
                _GoBackFirstStepCommand = new RelayCommand(
                    param =>
                    {
                        IsCanUpWeight = true;
                        this.SubMDs();
                    });
            }
            return _GoBackFirstStepCommand;
        }
    }

    private ICommand _NextstepCommand;
    public ICommand NextstepCommand
    {
        get
        {
            if (_NextstepCommand == null)
            {
                // Leaves the weight step. SetProdWeight and LoadMarginCreditInfo are async void
                // and are started one after the other without waiting. As a result the credit
                // queries run even when SetProdWeight rejects the weights and turns editing back
                // on.
                _NextstepCommand = new RelayCommand(
                    param =>
                    {
                        IsCanUpWeight = false;
                        this.UnSubMDs();

                        // 权重设置请求
                        SetProdWeight(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.ProdCode, SelectWeightType);

                        //授信信息请求
                        LoadMarginCreditInfo(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.ProdCode);
                    });
            }
            return _NextstepCommand;
        }
    }

    private ICommand _UpdateWeightCommand;
    public ICommand UpdateWeightCommand
    {
        get
        {
            if (_UpdateWeightCommand == null)
            {
                // Makes the same request as the weight-type setter, but on demand and regardless
                // of _FirstLoad; type "6" sends an empty component list.
                _UpdateWeightCommand = new RelayCommand(
                    param =>
                    {
                        var selectItems = SelectionManager.GetSelectedItems<ProductDistViewModel>();
                        if (selectItems.Count == 0 && SelectWeightType != "6")
                        {
                            WPFMessageBox.Show("请至少选择一条成分信息进行权重更新", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        string scrCodes = string.Empty;
                        if (SelectWeightType != "6")
                        {
                            foreach (var item in selectItems)
                            {
                                scrCodes += item.ScrCode + ";";
                            }
                        }
                        GetCalculationWeight(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.ProdCode, SelectWeightType, scrCodes.TrimEnd(';'));
                    });
            }
            return _UpdateWeightCommand;
        }
    }

    private BusyViewModel _BusyViewModel = new BusyViewModel();
    public BusyViewModel BusyViewModel
    {
        get => _BusyViewModel;
        set => this.UpdateProperty(ref _BusyViewModel, value);
    }

    private bool _IsWeightSetting;
    public bool IsWeightSetting
    {
        get => _IsWeightSetting;
        set
        {
            this.UpdateProperty(ref _IsWeightSetting, value);
        }
    }

    /// <summary>
    /// 计算产品权重
    /// </summary>
    private async void GetCalculationWeight(string acctType, string acct, string prodCode, string weightType, string components)
    {
        // Shows the busy overlay during the request. Each returned component weight is matched to
        // a row by ScrCode. For type "6" any matching row is updated; otherwise a selected row
        // takes the new weight and an unselected one is set to 0. A weight of 0.25 becomes a "p2"
        // UIPrice and WeightPercentage 25; rows absent from the response keep their values.
        IsWeightSetting = true;
        _BusyViewModel.Reset();
        _BusyViewModel.Text = "权重修改中...";
        // 权重修订请求
        var result = await CATSDLIAwaitAdapter.GetCalculationWeight(acctType, acct, prodCode, weightType, components);

        IsWeightSetting = false;
        _BusyViewModel.Close();

        if (result.nRetCode == 0 && result.retVal != null)
        {
            foreach (var retVal in result.retVal)
            {
                var retItem = new ProductProdCalculationWeightViewModel();

                PortfolioServiceUtils.CopyProductProdCalculationWeight(retItem, retVal);

                if (retItem.ComponentWeight != null && retItem.ComponentWeight.Count > 0)
                {
                    foreach (var weightItem in retItem.ComponentWeight)
                    {
                        ProductDistViewModel temp = this._ProductDistSource.ToList().Find(a => a.ScrCode == weightItem.ScrCode);
                        if (SelectWeightType == "6")
                        {
                            if (temp != null)
                            {
                                temp.Weight = new UIPrice(weightItem.Weight, 0, "p2");
                                temp.WeightPercentage = weightItem.Weight * 100;
                            }
                        }
                        else
                        {
                            ProductDistViewModel selectedWeight = this.SelectionManager.GetSelectedItems<ProductDistViewModel>().ToList().Find(a => a.ScrCode == weightItem.ScrCode);
                            if (selectedWeight != null)
                            {
                                selectedWeight.Weight = new UIPrice(weightItem.Weight, 0, "p2");
                                selectedWeight.WeightPercentage = weightItem.Weight * 100;
                            }
                            else if (temp != null)
                            {
                                temp.Weight = new UIPrice(0, 0, "p2");
                                temp.WeightPercentage = 0;
                            }
                        }
                    }
                }
            }
                
        }
        else
        {
            WPFMessageBox.Show($"计算产品组合成分权重信息失败:[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
        }

        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();//刷新命令的CanExecute
        }));
    }

    /// <summary>
    /// 设置产品权重
    /// </summary>
    private async void SetProdWeight(string acctType, string acct, string prodCode, string weightType)
    {
        // Needs at least one selected row, but sends an entry for every row. Selected rows carry
        // their weight (WeightPercentage / 100 for type "7", Weight.Value otherwise) and
        // unselected rows carry "0". Any row with a NaN Weight, selected or not, stops the
        // request.
        var selectItems = this.SelectionManager.GetSelectedItems<ProductDistViewModel>();
        if (selectItems.Count == 0)
        {
            IsCanUpWeight = true;
            WPFMessageBox.Show("请至少选择一条成分信息进行权重更新", ResourcesHelper.GetResource("Res_Remind"), true);
            return;
        }
        List<ComponentWeightItem> componentWeights = new List<ComponentWeightItem>();
        foreach (var item in _ProductDistSource)
        {
            ComponentWeightItem weitem = new();
            weitem.scrCode = item.ScrCode;
            weitem.scrName = item.ScrName;
            if (double.IsNaN(item.Weight.Value))
            {
                WPFMessageBox.Show($"成分信息{item.ScrCode}的权重不能为空", ResourcesHelper.GetResource("Res_Remind"), true);
                IsCanUpWeight = true;
                return;
            }

            var temp = selectItems.ToList().Find(a => a.ScrCode == item.ScrCode);
            if (temp != null)
            {
                if (SelectWeightType == "7")
                {
                    weitem.weight = (temp.WeightPercentage / 100).ToString();
                }
                else
                {
                    weitem.weight = temp.Weight.Value.ToString();
                }
            }
            else
            {
                weitem.weight = "0";
            }
            componentWeights.Add(weitem);
        }

        // Each weight is rounded to 4 decimals away from zero before summing, and the sum must
        // equal exactly 1. For example, 33.33%, 33.33% and 33.34% give 0.3333 + 0.3333 + 0.3334 =
        // 1.0000 and pass, while three times 33.33% gives 0.9999 and is rejected.
        decimal totalWeights = 0;
        componentWeights.ForEach((a) => { totalWeights += Math.Round(a.weight.ToDecimal(-1), 4, MidpointRounding.AwayFromZero); });

        if (totalWeights != 1)
        {
            IsCanUpWeight = true;
            WPFMessageBox.Show($"选中的成分信息的权重相加必须等于100%", ResourcesHelper.GetResource("Res_Remind"), true);
            return;
        }

        JsonSerializerSettings jsonSetting = new JsonSerializerSettings();
        jsonSetting.NullValueHandling = NullValueHandling.Ignore;
        jsonSetting.StringEscapeHandling = StringEscapeHandling.Default;

        string components = JsonConvert.SerializeObject(componentWeights, Formatting.None, jsonSetting);

        // Editing stays enabled while the request runs and is turned off only on success, so a
        // failed request leaves the user on the weight step.
        IsWeightSetting = true;
        IsCanUpWeight = true;
        _BusyViewModel.Reset();
        _BusyViewModel.Text = "权重设置中...";
        // 权重设置请求
        var result = await CATSDLIAwaitAdapter.SetProdWeight(acctType, acct, prodCode, weightType, components);

        IsWeightSetting = false;
        _BusyViewModel.Close();

        if (result.nRetCode == 0 && result.retVal != null)
        {
            IsCanUpWeight = false;
            foreach (var retVal in result.retVal)
            {
                var retItem = new ProductProdCalculationWeightViewModel();

                PortfolioServiceUtils.CopyProductProdCalculationWeight(retItem, retVal);

                if (retItem.ComponentWeight != null && retItem.ComponentWeight.Count > 0)
                {
                    foreach (var weightItem in retItem.ComponentWeight)
                    {
                        // Only selected rows take the confirmed weights, and WeightPercentage is
                        // not updated here, unlike in GetCalculationWeight.
                        ProductDistViewModel selectedWeight = this.SelectionManager.GetSelectedItems<ProductDistViewModel>().ToList().Find(a => a.ScrCode == weightItem.ScrCode);
                        if (selectedWeight != null)
                        {
                            selectedWeight.Weight = new UIPrice(weightItem.Weight, 0, "p2");
                        }
                    }
                }
            }
        }
        else
        {
            WPFMessageBox.Show($"设置产品组合成分权重信息失败:[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
        }

        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();//刷新命令的CanExecute
        }));
    }
    #endregion

    private ICommand _BackPortfolioCommand;
    public ICommand BackPortfolioCommand
    {
        get
        {
            if (_BackPortfolioCommand == null)
            {
                _BackPortfolioCommand = new RelayCommand(
                    param =>
                    {
                        // Clearing ConfirmPortfolio is its only effect; the plan rows and vm stay
                        // until the next ExecuteTradePlanGen.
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
                    param =>
                    {
                        // CanExecute requires both credit queries finished, no plan generation
                        // running, a known minimum ratio and a target above it in percent; e.g.
                        // LerverRatio 0.3 needs LeverRatio above 30.
                        if (!IsInputValid())
                        {
                            return;
                        }

                        ExecuteTradePlanGen();
                    },
                    param => !IsMarginCreditInfoQuerying
                        && !IsTrandePlanExecuting
                        && !double.IsNaN(LerverRatio.Value)
                        && LeverRatio > LerverRatio.Value * 100);
            }
            return _AdjustLeverCommand;
        }
    }

    /// <summary>
    /// All values are in percent. With a current ratio above 10, a target is refused if it equals
    /// the current ratio or lies strictly within 10 points of it: current 35 allows only 25 or
    /// below and 45 or above. At 10 or below, only an unchanged ratio and raises of less than 10
    /// points are refused, so any lower target passes these first checks.
    /// </summary>
    private bool IsInputValid()
    {
        double currentLeverRatio = ClientHoldingItem.LeverRatio.Value * 100;
        double lastMinLeverRatio = ClientHoldingItem.LeverRatio.Value * 100 - 10;
        double lastMaxLeverRatio = ClientHoldingItem.LeverRatio.Value * 100 + 10;

        //当前杠杆比例大于10%
        if (currentLeverRatio > 10)
        {
            if (LeverRatio > lastMinLeverRatio && LeverRatio < currentLeverRatio)
            {
                WPFMessageBox.Show("调整杠杆比例不符合要求,需为当前杠杆比例±10%,且不可超过上下限值", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (LeverRatio > currentLeverRatio && LeverRatio < lastMaxLeverRatio)
            {
                WPFMessageBox.Show("调整杠杆比例不符合要求,需为当前杠杆比例±10%,且不可超过上下限值", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (LeverRatio == currentLeverRatio)
            {
                WPFMessageBox.Show("调整杠杆比例不符合要求,需为当前杠杆比例±10%,且不可超过上下限值", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
        }
        else
        {

            if (LeverRatio > currentLeverRatio && LeverRatio < lastMaxLeverRatio)
            {
                WPFMessageBox.Show("调整杠杆比例不符合要求,需为当前杠杆比例±10%,且不可超过上下限值", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (LeverRatio == currentLeverRatio)
            {
                WPFMessageBox.Show("调整杠杆比例不符合要求,需为当前杠杆比例±10%,且不可超过上下限值", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

        }

        // A final check refuses a lowering of less than 10 points whenever current + 10 exceeds
        // MaxLever in percent. This adds a restriction only for current ratios of 10 or below,
        // since above 10 that range is already refused.
        if (lastMaxLeverRatio > ClientMarginCreditInfo.MaxLever.Value * 100 && LeverRatio > lastMinLeverRatio && LeverRatio < currentLeverRatio)
        {
            WPFMessageBox.Show("调整杠杆比例不符合要求,需为当前杠杆比例±10%,且不可超过上下限值", ResourcesHelper.GetResource("Res_Remind"), true);
            return false;
        }
        return true;
    }

    private ICommand _SetPercentCommand;
    public ICommand SetPercentCommand
    {
        get
        {
            if (_SetPercentCommand == null)
            {
                // Fills the target with the holding's LeverInit as a percentage, e.g. 0.6 gives
                // 60.
                _SetPercentCommand = new RelayCommand(
                    param => { LeverRatio = ClientHoldingItem.LeverInit.Value * 100; });
            }
            return _SetPercentCommand;
        }
    }

    private ICommand _ExecuteTransactionPlanCommand;
    public ICommand ExecuteTransactionPlanCommand
    {
        get
        {
            if (_ExecuteTransactionPlanCommand == null)
            {
                // CanExecute: no execution may be running, and entrust prices must be either off
                // ("0") or on ("1"). When on, the plan needs at least one row, every row's limit
                // prices must be valid and no row may be flagged IsZero. Since && binds tighter
                // than ||, these row checks apply only to the "1" case.
                _ExecuteTransactionPlanCommand = new RelayCommand(
                    param =>
                    {
                        // ZJSniper6 needs limit prices, so choosing "0" for entrust prices is
                        // refused before any request.
                        if (AlgoType == EDDAlgoType.ZJSniper6 && SelectedEntrustPriceText == "0")
                        {
                            WPFMessageBox.Show("ZJSniper6算法必须设置算法委托上/下限价格，请选择是", true);
                            return;
                        }

                        this.ExecetePlan();

                    },
                    param => !IsExecuting && (SelectedEntrustPriceText == "1" && _TradePlanSource.Count > 0
                        && _TradePlanSource.FirstOrDefault(a => !a.IsLimitPricesValid) == null
                        && _TradePlanSource.FirstOrDefault(a => a.IsZero) == null
                     || SelectedEntrustPriceText == "0"));
            }
            return _ExecuteTransactionPlanCommand;
        }
    }

    private bool _IsExecuting;
    public bool IsExecuting
    {
        get => _IsExecuting;
        set => this.UpdateProperty(ref _IsExecuting, value);
    }

    /// <summary>
    /// Raised with a null sender and null arguments after a successful plan execution.
    /// </summary>
    public EventHandler ExecetePlanSucceed;

    /// <summary>
    /// Joins every plan row's TaskId and LimitPrices with a trailing comma, e.g. two rows give
    /// "11,12," and "10.500,8.250,". These lists are sent only when IsSetEntrustPrice is on;
    /// otherwise empty strings go with the same plan id, algorithm JSON and aggressive level.
    /// </summary>
    public async void ExecetePlan()
    {
        var taskIds = string.Empty;
        var prices = string.Empty;

        foreach (var item in _TradePlanSource)
        {
            taskIds += item.TaskId + ",";
            prices += item.LimitPrices.ToString("0.000") + ",";
        }
        var paramVo = new AlgoParamVo();
        paramVo.algoType = this.AlgoType.ToString();

        if (!double.IsNaN(MinAmount))
        {
            paramVo.minAmount = MinAmount.ToString();
        }

        if (!double.IsNaN(MinAvailableQty))
        {
            paramVo.minAvailableQty = MinAvailableQty.ToString("0");
        }

        if (!double.IsNaN(LeaveQty))
        {
            paramVo.leaveQty = LeaveQty.ToString("0");
        }

        // Ignoring nulls keeps any parameter not assigned above out of the JSON, as long as its
        // default is null.
        JsonSerializerSettings jsonSetting = new JsonSerializerSettings();
        jsonSetting.NullValueHandling = NullValueHandling.Ignore;
        jsonSetting.StringEscapeHandling = StringEscapeHandling.Default;

        string jsonString = JsonConvert.SerializeObject(paramVo, Formatting.None, jsonSetting);

        IsExecuting = true;

        var result = IsSetEntrustPrice ? await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(ClientHoldingItem.AcctType, ClientHoldingItem.Acct,ClientHoldingItem.VacId,vm.PlanId, jsonString,prices,taskIds, SelectAggressiveLevel)
            : await CATSDLIAwaitAdapter.ExecuteTxnPlanConfirm(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.VacId, vm.PlanId, jsonString, "", "", SelectAggressiveLevel);

        IsExecuting = false;

        // On success the returned value is appended to the message and ExecetePlanSucceed is
        // raised; a failure only shows the code and error text.
        if (result != null && result.nRetCode == 0)
        {
            WPFMessageBox.Show($"交易方案执行成功" + result?.retVal, ResourcesHelper.GetResource("Res_Remind"), true);

            this.ExecetePlanSucceed?.Invoke(null, null);

        }
        else
        {
            WPFMessageBox.Show($"交易方案执行失败:[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
        }

        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();//刷新命令的CanExecute
        }));
    }
}
