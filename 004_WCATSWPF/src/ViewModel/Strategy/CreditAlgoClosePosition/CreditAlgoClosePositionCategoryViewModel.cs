/*
 * Drives a screen for closing securities-finance positions with algorithm instances: an operator
 * logs in first, then picks a fund account that is logged in as a credit close account and queried
 * for stock accounts, asset, positions and compacts. The queries refill collections that WPF views
 * read through lock-synchronized bindings. The operate type, order type, symbol, compact type and
 * checked compacts then set the target quantity and decide whether an order may be submitted.
 * Submitting starts one algorithm instance, or up to one per batch of fifty checked compacts, each
 * followed by a commit of account, compact ids and cash group. The algorithm instance list is
 * filtered, grouped, exportable to CSV, and added fund accounts are kept in the current user's
 * registry.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    /// <summary>
    /// 融资融券卖券账户算法类型视图模型
    /// </summary>
    public partial class CreditAlgoClosePositionCategoryViewModel : StrategyCategoryViewModel
    {
        ///////////////////
        // 融资融券卖券账户图表类型
        private enum Tabindex
        {
            /// <summary>
            /// TabSelectedIndex holds these values as plain ints: choosing an operate type moves to
            /// SecuCompact, AssetCompact or Position, double-clicking an instance moves to
            /// SubOrder, and the refresh command picks which query to run by comparing against
            /// them.
            /// </summary>
            Asset = 0,
            Position = 1,
            AssetCompact = 2,
            SecuCompact = 3,
            SubOrder = 4,
        }

        /// <summary>
        /// Root grid passed to OnLoad; the login, add and delete dialogs search it for the element
        /// named _fundaccount to move focus there, so it stays null until the screen has loaded.
        /// </summary>
        private Grid _root;
        /// <summary>
        /// Lock object shared with the fund account view binding; every add to or removal from
        /// _Accounts, from dialog callbacks or registry loading, happens under it.
        /// </summary>
        private object _AccountsSync;
        /// <summary>
        /// Fund accounts the operator has added, restored from the registry after operator login
        /// and written back whenever the add or delete dialog finishes; the add command skips an
        /// account whose FundAccount is already listed.
        /// </summary>
        private ObservableCollection<AccountInfoViewModel> _Accounts;
        /// <summary>
        /// Trading accounts already logged in by double-clicking an instance, matched on both
        /// account and account type, so each pair is logged in and subscribed for sub-order updates
        /// only after its first successful login.
        /// </summary>
        private List<WCATSWPF.DataModel.ModelAccount> _LoginedTrdAccount = new List<WCATSWPF.DataModel.ModelAccount>();

        /// <summary>
        /// Wires the three query-filled collections to their WPF views before Init and before
        /// operator login, so the tabs are bound to empty lists that later queries clear and fill
        /// in place rather than replace.
        /// </summary>
        public CreditAlgoClosePositionCategoryViewModel()
            : base(StrategyType.Alog)
        {
            // 初始化

            CreditPositionView = WCATSWPF.ViewModel.Mine.AccountStockPositionView.CreatePositionView(QueryStockPositions, QueryStockPositionsSyncObject);
            // Lets WPF read the collection under QueryStockPositionsSyncObject, the same lock the
            // position query and reset code take when they clear and refill it.
            BindingOperations.EnableCollectionSynchronization(QueryStockPositions, QueryStockPositionsSyncObject);

            CreditAssetCompactsView = WCATSWPF.ViewModel.Mine.AccountCreditCompactView.CreateCompactView(QueryCreditAssetCompacts, QueryCreditAssetCompactsSyncObject);
            BindingOperations.EnableCollectionSynchronization(QueryCreditAssetCompacts, QueryCreditAssetCompactsSyncObject);

            // Only an AccountCreditCompactView has a selection manager; its SelectionChanged
            // recomputes TargetQty from the owed amounts of the checked asset compacts and
            // revalidates the order.
            if (CreditAssetCompactsView is WCATSWPF.ViewModel.Mine.AccountCreditCompactView compactView1)
            {
                compactView1.InitSelectionManager();
                compactView1.SelectionManager.SelectionChanged += AssetCompactsSelectionManager_SelectionChanged;
            }
            // Compacts are grouped by Expire_Desc, the same in both compact tabs.
            CreditAssetCompactsView.GroupDescriptions.Add(new PropertyGroupDescription("Expire_Desc"));
            CreditAssetCompactsView.LiveFilteringProperties.Add("Compact_Source");
            // Asset compacts are filtered only by the source of the chosen compact type; the
            // filter reads view-model state rather than the item, so the SelectedCompactType and
            // SelectedSymbol setters refresh the view themselves.
            CreditAssetCompactsView.Filter = item =>
            {
                var compact = item as WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel;
                return CompactSourceFilter(compact.Compact_source);
            };

            // Securities compacts get the same kind of view, lock and grouping, but their
            // selection handler sums compact amounts instead of converting owed money into shares.
            CreditSecuCompactsView = WCATSWPF.ViewModel.Mine.AccountCreditCompactView.CreateCompactView(QueryCreditSecuCompacts, QueryCreditSecuCompactsSyncObject);
            BindingOperations.EnableCollectionSynchronization(QueryCreditSecuCompacts, QueryCreditSecuCompactsSyncObject);
            if (CreditSecuCompactsView is WCATSWPF.ViewModel.Mine.AccountCreditCompactView compactView2)
            {
                compactView2.InitSelectionManager();
                compactView2.SelectionManager.SelectionChanged += SecuCompactsSelectionManager_SelectionChanged;
            }
            CreditSecuCompactsView.GroupDescriptions.Add(new PropertyGroupDescription("Expire_Desc"));
            CreditSecuCompactsView.LiveFilteringProperties.Add("FullSymbol");
            // A securities compact is shown only if it matches both the picked symbol and the
            // picked compact type's source; with neither picked, every compact passes.
            CreditSecuCompactsView.Filter = item =>
            {
                var compact = item as WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel;
                return CompactSymbolFilter(compact.FullSymbol) && CompactSourceFilter(compact.Compact_source);
            };

            // Init must run before OperatorLogin because the login callback and the fund account
            // handlers use the collections, views and AlgoParam that Init creates.
            Init();

            // 先让操作员登录
            OperatorLogin();
        }

        /// <summary>
        /// Creates what the screen works on before the operator logs in: the fund accounts and
        /// their view (choosing one logs it in), the account the close-out runs on, the lists the
        /// queries fill, the operate and order types, the securities-finance close-out algorithms
        /// with their view, and the selection of the instance list.
        /// </summary>
        private void Init()
        {
            // The account list view is built over _Accounts with _AccountsSync, and
            // FundAccountLogin is called only from its CurrentChanged handler, so picking an entry
            // in this view is what logs a fund account in.
            _AccountsSync = new object();
            _Accounts = new ObservableCollection<AccountInfoViewModel>();
            FundAccountListView = AccountInfoView.CreateAccountInfoView(_Accounts, _AccountsSync);
            FundAccountListView.CurrentChanged += FundAccountListView_CurrentChanged;

            // Starts as an empty account; DoFundAccountLogin fills in its type and number, and
            // every later query and commit reads them from here.
            ClosePositionAccount = new WCATSWPF.DataModel.ModelAccount();
            Fund = new WCATSWPF.ViewModel.Mine.AccountCreditFundViewModel();
            StockAccountList = new ObservableCollection<StockAccountViewModel>();
            PositionList = new ObservableCollection<PositionViewModel>();
            CreditSecuCompactList = new ObservableCollection<PositionViewModel>();
            // Both pick lists are built from the keys of the WConst maps, so the codes the
            // handlers compare against (MQHQ, MQHK, MQCK, ZDGH, SXGH) arrive as those keys.
            OperateTypeList = new ObservableCollection<OperateTypeViewModel>(WConst.CreditAlgoCloseOperateTypeMap.Keys.Select(x => new OperateTypeViewModel { OperateType = x }));
            OrderTypeList = new ObservableCollection<OrderTypeViewModel>(WConst.CreditAlgoCloseOrderTypeMap.Keys.Select(x => new OrderTypeViewModel { OrderType = x }));

            // Assigning through the AlgoParam property rather than the field subscribes the
            // input-parameter and selection handlers that adjust times and revalidate the order.
            AlgoParam = new AlgoParamViewModel(new ClosePositionAlgoTradeHelper(ClosePositionAlgoTradeHelper.BuildAlgoTypes(), ClosePositionAlgoTradeHelper.BuildAlgoInfos()));
            // Default view over the algorithm list; reset code moves its current item to -1 so it
            // agrees with a cleared AlgoParam.SelectedAlgoItem.
            AlgoView = CollectionViewSource.GetDefaultView(AlgoParam.AlgoInfoSource);

            // InstanceView comes from the base class; when it is null at this point no instance
            // selection manager is created.
            if (InstanceView != null)
            {
                SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
            }
        }

        protected override void OnLoad(object param)
        {
            // The load parameter is expected to be the root Grid; any other object leaves _root
            // null.
            _root = param as Grid;
            base.OnLoad(param);
        }

        /// <summary>
        /// With no symbol picked every securities compact passes; otherwise only compacts whose
        /// full symbol equals the picked one.
        /// </summary>
        protected bool CompactSymbolFilter(string fullSymbol)
        {
            if (SelectedSymbol == null)
            {
                return true;
            }

            return SelectedSymbol.FullSymbol == fullSymbol;
        }

        /// <summary>
        /// Maps the picked compact type to a compact source through
        /// WConst.CreditAlgoCloseCompactType2Soucre and keeps only compacts from that source; with
        /// no type picked, or a type that is not a key of the map, every compact passes.
        /// </summary>
        protected bool CompactSourceFilter(string compactSource)
        {
            bool ret = true;

            if (SelectedCompactType == null)
            {
                return ret;
            }

            if (WConst.CreditAlgoCloseCompactType2Soucre.ContainsKey(SelectedCompactType.CompactType))
            {
                ret = WConst.CreditAlgoCloseCompactType2Soucre[SelectedCompactType.CompactType] == compactSource;
            }

            return ret;
        }

        /// <summary>
        /// Target quantity for securities compacts is the plain sum of each checked compact's
        /// Real_compact_amount; it is zeroed first so an empty selection gives 0.
        /// </summary>
        private void SecuCompactsSelectionManager_SelectionChanged()
        {
            TargetQty = 0;
            var selectedCompactView = (CreditSecuCompactsView as WCATSWPF.ViewModel.Mine.AccountCreditCompactView)
                                          .SelectionManager
                                          .GetSelectedItems<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>()
                                          .ToList();
            if (selectedCompactView != null && selectedCompactView.Count > 0)
            {
                foreach (var secuCompact in selectedCompactView)
                {
                    // For example, checked compacts with amounts 300 and 500 give a TargetQty of
                    // 800; each add goes through the setter, which revalidates the order.
                    TargetQty += Convert.ToInt32(secuCompact.Real_compact_amount);
                }
            }

            OrderParamIsValid = CheckOrderParamIsValid();
        }

        /// <summary>
        /// Asset compacts owe money rather than shares, so the checked set is converted into a
        /// share count by ConvertSelectedAssetCompactsQty before validity is rechecked.
        /// </summary>
        private void AssetCompactsSelectionManager_SelectionChanged()
        {
            TargetQty = ConvertSelectedAssetCompactsQty((CreditAssetCompactsView as WCATSWPF.ViewModel.Mine.AccountCreditCompactView)
                                          .SelectionManager
                                          .GetSelectedItems<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>().ToList());

            OrderParamIsValid = CheckOrderParamIsValid();
        }

        /// <summary>
        /// Turns money owed on asset compacts into shares to sell: the sum of balance, fare and
        /// interest is divided by the picked symbol's last price from PositionList, cut to whole
        /// hundreds, raised by one more hundred and capped at the position's enabled quantity. It
        /// returns 0 for an empty list, and when no symbol is picked, no position matches, or the
        /// last price is not above zero.
        /// </summary>
        private int ConvertSelectedAssetCompactsQty(List<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel> selectedCompactView)
        {
            int retQty = 0;
            double totalOwingQty_New = 0;
            double lastPrice = 0.0;
            int enableQty = 0;
            if (selectedCompactView != null && selectedCompactView.Count > 0)
            {
                foreach (var assetCompacts in selectedCompactView)
                {
                    //应还合约数量 + 费用 + 罚息
                    totalOwingQty_New += assetCompacts.Real_compact_balance + assetCompacts.Real_compact_fare + assetCompacts.Real_compact_interest;
                }

                // 可平仓股数取客户当前每只股票的持仓最新可平仓股数
                lock (QueryStockPositionsSyncObject)
                {
                    // PositionList is cleared and filled under QueryStockPositionsSyncObject by
                    // the position query, so the lookup takes the same lock.
                    if (PositionList != null && SelectedSymbol != null)
                    {
                        var position = PositionList.FirstOrDefault(x => x.FullSymbol == SelectedSymbol.FullSymbol);
                        if (position != null)
                        {
                            enableQty = position.EnabledQty.ToInt(-1);
                            lastPrice = position.lastPrice;
                        }
                    }
                }

                // Example: 10,050 owed at a last price of 10.0 gives 1005 shares, 1005 / 100 is
                // 10, plus one is 11, so 1,100; with 800 enabled the result is capped to 800. An
                // exact 10,000 owed also gives 1,100, since a hundred is added in every case.
                if (lastPrice > 0)
                {
                    //应还合约数量  除 目前合约价
                    retQty= ((int)(totalOwingQty_New / lastPrice) / 100 + 1) * 100;

                    //超出可平仓股数 改成可平仓股数 
                    if (retQty > enableQty)
                    {
                        retQty = enableQty;
                    }
                }
                else
                {
                    retQty = 0;
                }

            }

            return retQty;
        }

        #region 账户查询

        /// <summary>
        /// Logs in whichever fund account becomes current in the account list: the first pick logs
        /// in directly, a pick with a different FundAccount logs the old one out and the new one
        /// in, and picking the same account again does nothing.
        /// </summary>
        private void FundAccountListView_CurrentChanged(object sender, EventArgs e)
        {
            // The delete command moves the view to -1 before removing accounts, and this early
            // return keeps that move from logging anything in or out.
            if (FundAccountListView.CurrentPosition == -1)
            {
                return;
            }

            var newAccount = (AccountInfoViewModel)FundAccountListView.CurrentItem;

            // 第一次加载
            if (SelectedFundAccount == null)
            {
                SelectedFundAccount = newAccount;

                if (SelectedFundAccount != null)
                {
                    FundAccountLogin();
                }
            }
            else if (newAccount != null && newAccount.FundAccount != SelectedFundAccount.FundAccount)
            {
                // Unlogging clears SelectedFundAccount through ResetDisplayParam, which is why it
                // is set again right after.
                FundAccountUnLogin();

                SelectedFundAccount = newAccount;
                FundAccountLogin();
            }
        }

        /// <summary>
        /// Bound to the account selector's enabled state; FundAccountLogin turns it off and each
        /// credit query sets it from IsFundAccountEnable as it ends, so it comes back on only when
        /// no query is still running.
        /// </summary>
        private bool _SelectFundAccountIsEnable = true;
        /// <summary>
        /// 选择账户当前用户是否对账户下拉框拥有操作权限
        /// </summary>
        public bool SelectFundAccountIsEnable
        {
            get { return _SelectFundAccountIsEnable; }
            set
            {
                if (_SelectFundAccountIsEnable != value)
                {
                    _SelectFundAccountIsEnable = value;
                    OnPropertyChanged("SelectFundAccountIsEnable");
                }
            }
        }

        /// <summary>
        /// True only when the asset, position and compact queries have all finished; each of them
        /// calls this as it ends, so the selector reenables after the last of the three.
        /// </summary>
        private bool IsFundAccountEnable()
        {
            return !IsQueryingAsset && !IsQueryingPosition && !IsQueryingCompact;
        }

        #endregion

        protected override void OnInstanceSelectionChanged()
        {
            if (_StrategyInstanceTabControl != null)
            {
                var tabItem = _StrategyInstanceTabControl.SelectedItem;
            }
        }

        /// <summary>
        /// Re-runs InstanceFilter over the instance list after a status or message filter change,
        /// under the view's own lock.
        /// </summary>
        private void UpdateFilter()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    InstanceView.Refresh();
                }
            }
        }

        public override int LayoutRegionCount
        {
            get
            {
                return 3;
            }
        }

        
        /// <summary>
        /// Default view over the algorithm choices, created in Init; reset code clears its current
        /// item.
        /// </summary>
        public System.ComponentModel.ICollectionView AlgoView { get; set; }
        /// <summary>
        /// Created in Init, and only when the base InstanceView already exists at that point.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            // The lookup is given an empty default and anything other than "0" turns grouping on,
            // so a missing setting groups by account.
            if (WHelper.GetConfigByKey(SettingConst.GUI_Algo_AccountGroup_Check, "") != "0")
            {
                IsAccountGroup = true;
            }
        }

        /// <summary>
        /// Backing field; the setter regroups and saves the choice, so changes should go through
        /// IsAccountGroup.
        /// </summary>
        bool _IsAccountGroup = false;
        /// <summary>
        /// 是否按账户分组
        /// </summary>
        public bool IsAccountGroup
        {
            get { return _IsAccountGroup; }
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged("IsAccountGroup");

                    // Regrouping is posted to the dispatcher after a 50 ms delay instead of
                    // running inside the setter; RefreshGroup then takes the view lock and
                    // rebuilds grouping on the UI thread.
                    Task.Delay(50).ContinueWith(x =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    RefreshGroup();
                                }));
                            });

                    // Saved as "1" or "0", the value OnFirstLoad reads back on the next first
                    // load.
                    WHelper.ModifyConfiguration(WCATSWPF.Const.SettingConst.GUI_Algo_AccountGroup_Check, _IsAccountGroup ? "1" : "0", "");
                }
            }
        }

        /// <summary>
        /// 更改分组
        /// </summary>
        private void RefreshGroup()
        {
            // 按照 账户 分组
            
            if (InstanceView != null)
            {
                // Regroups the instance list by AcctDesc when IsAccountGroup is on and removes all
                // grouping when it is off.
                lock (InstanceView.SyncObject)
                {
                    // DeferRefresh folds the clears and adds into one refresh when the block ends;
                    // live grouping on AcctDesc moves an instance to another group when its
                    // AcctDesc changes, without a manual refresh.
                    using (InstanceView.DeferRefresh())
                    {
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();

                        if (IsAccountGroup)
                        {
                            InstanceView.LiveGroupingProperties.Add("AcctDesc");
                            PropertyGroupDescription propertyGroupDescription = new PropertyGroupDescription("AcctDesc");
                            InstanceView.GroupDescriptions.Add(propertyGroupDescription);
                        }
                        
                    }
                }
            }
        }
        #region 导出CSV
        ICommand _ExportStaticDatasCommand;
        /// <summary>
        /// 导出当天的算法统计信息
        /// </summary>
        public ICommand ExportStaticDatasCommand
        {
            get
            {
                if (_ExportStaticDatasCommand == null)
                {
                    // Any exception thrown while exporting is shown in a message box with its text
                    // instead of escaping the command.
                    _ExportStaticDatasCommand = new Common.RelayCommand(param =>
                            {
                                try
                                {
                                    ExportStaticDatasToCSV();
                                }
                                catch (Exception ex)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExportExecutionStatisticsException", WordsType.ResCommon, null) + ex.Message, ResourcesHelper.GetResource("Res_Remind", null), true);
                                    return;
                                }
                            });
                }

                return _ExportStaticDatasCommand;
            }
        }

        /// <summary>
        /// 导出当天选择的算法策略统计信息
        /// </summary>
        private void ExportStaticDatasToCSV()
        {
            // Asks for a target CSV file, writes one header row and one row per instance that has
            // execution statistics, then offers to open the file with its default program.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.DefaultExt = "*.csv";
            saveFileDialog.AddExtension = true;
            saveFileDialog.Filter = "csv files|*.csv";
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.Title = ResourcesHelper.GetResource("Res_ExportAllExecutionStatistics", null);
            // The default name joins the close-position label, the statistics label and today's
            // short date with slashes turned into underscores; a culture whose date separator is
            // not a slash keeps its own separator.
            saveFileDialog.FileName = string.Format("{0}_" + ResourcesHelper.GetResource("Res_PerformStatistics", null) + "_{1}", ResourcesHelper.GetResource("Res_CreditAlgoClosePosition", null), DateTime.Now.Date.ToShortDateString().Replace('/', '_'));

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (saveFileDialog.FileName != null)
                {
                    // The writer is disposed at the end of this block, before the open prompt, so
                    // the file is complete when the user chooses to open it.
                    using (CSVWriter writer = new CSVWriter(saveFileDialog.FileName, ',', '"'))
                    {
                        //写Head
                        writer.WriteLine(new string[]
                        {
                            ResourcesHelper.GetResource("Res_Account"),
                            ResourcesHelper.GetResource("Res_Code"),//Symbol_Full
                            ResourcesHelper.GetResource("Res_Name"),//Symbol_Name
                            ResourcesHelper.GetResource("Res_Trade"),
                            ResourcesHelper.GetResource("Res_Algo"),
                            ResourcesHelper.GetResource("Res_TargetVolumeAmount"),
                            ResourcesHelper.GetResource("Res_Volume"),//CumQty
                            ResourcesHelper.GetResource("Res_CompletionRatio"),//Progress
                            ResourcesHelper.GetResource("Res_ExecutionAmount"),//Turnover
                            ResourcesHelper.GetResource("Res_AvgPrice"),//TradingAvgPrice
                            ResourcesHelper.GetResource("Res_CancellationRate"),//Cancelation_Rate
                            ResourcesHelper.GetResource("Res_OrderQuantity_WeiTuoLiang"),//All_Order_Qty
                            ResourcesHelper.GetResource("Res_NoOfOrderCancellation"),//Cancelation_Qty
                            ResourcesHelper.GetResource("Res_NoOfOrderRejection"),//Reject_Order_Qty
                            ResourcesHelper.GetResource("Res_NoOfOrders"),//All_Order_Num
                            ResourcesHelper.GetResource("Res_CancellationTimes"),//Cancelation_Num
                            ResourcesHelper.GetResource("Res_RejectionTimes"),//Reject_Order_Num
                            ResourcesHelper.GetResource("Res_RecentNews"),//Algo_Status
                            ResourcesHelper.GetResource("Res_PerformanceInformation")//Algo_Message
                        }, false);

                        // The instance list is copied under its lock and written outside it, so
                        // rows come from a snapshot in the view's current order and filter.
                        List<AlgoInstanceViewModel> all = null;
                        lock (InstanceView.SyncObject)
                        {
                            all = InstanceView.Cast<AlgoInstanceViewModel>().ToList();
                        }

                        WCATSWPF.Common.SymbolFullToSymbolNameConverter instrumentConvert = new Common.SymbolFullToSymbolNameConverter();
                        Common.StrategyStatusToTextConverter strategyStatusConver = new Common.StrategyStatusToTextConverter();
                        foreach (var algo in all)
                        {
                            // Instances without ExecStatisData are left out rather than written
                            // with empty columns.
                            if (algo.ExecStatisData == null)
                            {
                                continue;
                            }

                            // Nineteen fields in the same order as the header. The target column
                            // shows TargetAmt with two decimals when it is above zero, else
                            // TargetQty; ratios use the p2 format, so 0.256 is written as a
                            // percentage with two decimals; output parameters are joined as
                            // name:value pairs separated by a vertical bar.
                            writer.WriteLine(
                                    new string[] 
                                        {
                                            algo.Account,//Account
                                            algo.SymbolFull,//代码
                                            instrumentConvert.Convert(algo.SymbolFull, null, null, null) as string,//名称
                                            ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(algo.ExecStatisData.Tradeside, algo.AccountType)),
                                            algo.AlgoParam.SelectedAlgoItem.NameEn,
                                            algo.TargetAmt > 0 ? algo.TargetAmt.ToString("f2") : algo.TargetQty.ToString(),
                                            algo.ExecStatisData.FilledQty.ToString(),//已成交量
                                            algo.ArcProgressViewModel.Percent.ToString("p2"), //完成率
                                            algo.ExecStatisData.FillAmount.ToString("f2"), //成交额
                                            algo.ExecStatisData.AvgFilledPrice.ToString(),//成交均价
                                            algo.ExecStatisData.CancelPercent.ToString("p2") ,//撤单比率
                                            algo.ExecStatisData.OrderQty.ToString(), //总委托量

                                            algo.ExecStatisData.CancelQty.ToString(), //撤单量全部
                                            algo.ExecStatisData.RejectQty.ToString(), //拒绝量全部
                                            algo.ExecStatisData.OrderCount.ToString(), //总委托笔数

                                            algo.ExecStatisData.CancelCount.ToString(), //撤单次数
                                            algo.ExecStatisData.RejectCount.ToString(), //拒绝次数
                                            strategyStatusConver.Convert(algo.Status, null, null, null) as string,//最新消息：运行、停止并完成、停止并剩余
                                            algo.AlgoOutputParam != null ? string.Join("|", algo.AlgoOutputParam.Select(x => x.ParamName + ":" + x.StringValue)) : string.Empty //算法绩效信息：拼接各个算法不同的绩效数据
                                    }, false);

                        }
                    }

                    // The file is opened through the shell so Windows chooses the program; any
                    // failure to start it is ignored and nothing more is shown.
                    if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), ResourcesHelper.GetResource("Res_Inquiry_XunWen"), System.Windows.MessageBoxButton.YesNo, true, false) == MessageBoxResult.Yes)
                    {
                        try
                        {
                            ProcessStartInfo startInfo = new ProcessStartInfo()
                            {
                                FileName = saveFileDialog.FileName,
                                UseShellExecute = true
                            };

                            Process myProcess = new Process();
                            myProcess.StartInfo = startInfo;
                            myProcess.Start();
                        }
                        catch (Exception) 
                        {
                        }
                    }
                }
            }
        }
        #endregion

        #region 双击算法名称

        ICommand _LeftDoubleClickCommand;
        //双击算法名称  登录对应交易账户并展示子单信息
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    // For an instance on a credit close account, logs its trading account in with
                    // an empty dynamic password and subscribes its sub-order updates, once per
                    // account and type; then it shows statistics for the current instance and
                    // switches to the sub-order tab.
                    _LeftDoubleClickCommand = new Common.RelayCommand(async param =>
                            {
                                AlgoInstanceViewModel instance = param as AlgoInstanceViewModel;
                                if (instance != null && CATSBizBase.IsHsCreditCloseAcct(instance.AccountType))
                                {
                                    WCATSWPF.DataModel.ModelAccount modelAcct = new WCATSWPF.DataModel.ModelAccount() { Account = instance.Account, AcctType = instance.AccountType };
                                    // Login is skipped when this account and type pair is already
                                    // in _LoginedTrdAccount.
                                    if (_LoginedTrdAccount.Find(x => x.Account == modelAcct.Account && x.AcctType == modelAcct.AcctType) == null)
                                    {
                                        string dynPassword = "";
                                        var ret = await WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.TradeAcctLogin(modelAcct.AcctType, modelAcct.Account, dynPassword, "");
                                        if (ret.nRetCode == 0)
                                        {
                                            _LoginedTrdAccount.Add(modelAcct);
                                            // Only a successful login, return code 0, is
                                            // remembered, so a failed one is tried again on the
                                            // next double-click.
                                            WCATSWPF.Helper.GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(modelAcct);
                                        }
                                    }
                                }

                                // These steps run for any parameter, even a non-instance or after
                                // a failed login, and act on CurrentSelectedInstance rather than
                                // on the clicked item.
                                if (CurrentSelectedInstance != null)
                                {
                                    CurrentSelectedInstance.IsShowingStat = true;
                                    if (CurrentSelectedInstance.InstanceExtraViewModel != null)
                                    {
                                        CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = "Res_Suborder";
                                    }
                                }
                                TabSelectedIndex = (int)Tabindex.SubOrder;
                            });
                }

                return _LeftDoubleClickCommand; 

            }
        }
        /// <summary>
        /// 当前选中的算法实例对象
        /// </summary>
        AlgoInstanceViewModel _CurrentSelectedInstance;
        public AlgoInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                    // Selecting an instance turns on its statistics display; clearing the
                    // selection leaves the previous instance as it was.
                    if (_CurrentSelectedInstance != null && !_CurrentSelectedInstance.IsShowingStat)
                    {
                        _CurrentSelectedInstance.IsShowingStat = true;
                    }
                }
            }
        }

        /// <summary>
        /// Makes an algorithm instance current only if the instance view contains it; null or
        /// non-algorithm instances return before the base call, while an algorithm instance outside
        /// the view still reaches base.SwitchToInstance.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }

            var algoInstance = instance as WCATSWPF.ViewModel.Strategy.Algo.AlgoInstanceViewModel;

            if (algoInstance == null)
            {
                return;
            }
            if (InstanceView.Cast<AlgoInstanceViewModel>().Contains(algoInstance))
            {
                CurrentSelectedInstance = algoInstance;
            }

            base.SwitchToInstance(instance);
        }

        #endregion

        /// <summary>
        /// Shows nothing until the operator has logged in, and afterwards only instances on credit
        /// close accounts; a null status or message filter means that filter is not applied.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if(!OperatorIsLogined)
            {
                return false;
            }

            if (CATSBizBase.IsHsCreditCloseAcct(instance.AccountType))
            {
                // WrapStatus codes 0 to 3 are the ones WrapStatusFilterSourceUpdatedCommand
                // collects; instances on credit close accounts are cast to AlgoInstanceViewModel
                // to read them.
                if (WrapStatusFilter != null && !WrapStatusFilter.Contains(((AlgoInstanceViewModel)instance).WrapStatus))
                {
                    return false;
                }

                if (MessageLevelFilter != null && !MessageLevelFilter.Contains(((AlgoInstanceViewModel)instance).MsgLevel))
                {
                    return false;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        #region 界面相关
        /// <summary>
        /// 登录进度
        /// </summary>
        bool _LoginInprogress = false;
        /// <summary>
        /// Set back to false at the end of DoFundAccountLogin whatever the login result.
        /// </summary>
        public bool LoginInprogress
        {
            get { return _LoginInprogress; }
            set
            {
                if (_LoginInprogress != value)
                {
                    _LoginInprogress = value;
                    OnPropertyChanged("LoginInprogress");
                }
            }
        }

        /// <summary>
        /// 当前资金账户信息
        /// </summary>
        AccountInfoViewModel _AccountInfo;
        /// <summary>
        /// Details of the logged-in fund account, created on the first account info query and
        /// refilled in place by later ones; ResetDisplayParam sets it back to null.
        /// </summary>
        public AccountInfoViewModel AccountInfo
        {
            get
            {
                return _AccountInfo;
            }
            set
            {
                if (_AccountInfo != value)
                {
                    _AccountInfo = value;
                    OnPropertyChanged("AccountInfo");
                }
            }
        }

        /// <summary>
        /// 选择的资金账户
        /// </summary>
        AccountInfoViewModel _SelectedFundAccount;
        /// <summary>
        /// The fund account whose login is current; null makes the next pick in the account list
        /// count as a first load.
        /// </summary>
        public AccountInfoViewModel SelectedFundAccount
        {
            get
            {
                return _SelectedFundAccount;
            }
            set
            {
                if (_SelectedFundAccount != value)
                {
                    _SelectedFundAccount = value;
                    OnPropertyChanged("SelectedFundAccount");
                }
            }
        }
        SyncNeedListCollecitonView _FundAccountListView;
        /// <summary>
        /// View over _Accounts; its CurrentChanged handler drives fund account login and logout.
        /// </summary>
        public SyncNeedListCollecitonView FundAccountListView
        {
            get
            {
                return _FundAccountListView;
            }
            set
            {
                if (_FundAccountListView != value)
                {
                    _FundAccountListView = value;
                    OnPropertyChanged("FundAccountListView");
                }
            }

        }

        /// <summary>
        /// 操作员是否已经登录成功
        /// </summary>
        bool _OperatorIsLogined = false;
        /// <summary>
        /// Gate for the account and import commands and for InstanceFilter; set true by the
        /// operator login callback and again when a fund account login succeeds.
        /// </summary>
        public bool OperatorIsLogined
        {
            get { return _OperatorIsLogined; }
            set
            {
                if (_OperatorIsLogined != value)
                {
                    _OperatorIsLogined = value;
                    OnPropertyChanged("OperatorIsLogined");
                }

            }
        }

        /// <summary>
        /// Shows the modal operator login window. On a successful result it starts sub-order
        /// updates, records the operator number, reloads the saved fund accounts, configures and
        /// refreshes the instance view, closes the window and focuses the fund account box.
        /// </summary>
        private async void OperatorLogin()
        {
            // Awaiting a short delay returns control to the caller first, so the constructor
            // finishes before the modal window opens.
            await Task.Delay(1);

            OperatorLoginViewModel vm = new OperatorLoginViewModel();
            vm.LoginResultChanged += (o, e) =>
            {
                if (vm.LoginResult == 0)
                {
                    // 账户订阅成功。则认为 操作员登录成功

                    WCATSWPF.CATSAdapter.CATSOrderUpdateExAdapter.DoSubOrderUpdate();
                    OperatorNo = vm.OperatorNo;
                    OperatorIsLogined = true;
                    // Saved fund accounts are loaded only once an operator has logged in, so
                    // before that the account list stays empty.
                    LoadLoginedFundAccount();

                    // 配置算法实例视图
                    base.ConfigInstanceView();

                    // 界面显示刷新
                    lock (InstanceView.SyncObject)
                    {
                        // InstanceFilter hides every instance while OperatorIsLogined is false, so
                        // the view is refreshed after the flag has been set.
                        InstanceView.Refresh();
                    }

                    // 关闭窗口
                    vm.CloseCommand.Execute(null);

                    // 焦点移动到资金账户上
                    FrameworkElement element = Common.WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                    if (element != null)
                    {
                        element.Focus();
                    }

                }
            };

            // Owned by the main window and shown with ShowDialog at the end, so this method stays
            // suspended until the window closes.
            DefaultWindow window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_OperatorLogin"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Content = vm,
                Width = 230,
                Height = 218
            };

            // Focus goes to the operator box when no operator number is filled in, otherwise
            // straight to the password box.
            window.Loaded += (sender, arg) =>
            {
                //判断操作员账户是否为空
                if (string.IsNullOrEmpty(vm.OperatorNo))
                {
                    //焦点移动到 Operator 上
                    FrameworkElement element = Common.WPFHelper.FindElement<FrameworkElement>(window, "_user");
                    if (element != null)
                    {
                        element.Focus();
                    }
                }
                else
                {
                    //焦点移动到 密码 上
                    FrameworkElement element = Common.WPFHelper.FindElement<FrameworkElement>(window, "_password");
                    if (element != null)
                    {
                        element.Focus();
                    }
                }
            };

            // Closing through the view model closes the window and returns focus to the fund
            // account box, whether or not login succeeded.
            vm.RequestClose += (a, b) =>
            {
                window.Close();

                // 焦点移动到资金账户上
                FrameworkElement element = Common.WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                if (element != null)
                {
                    element.Focus();
                }
            };
            window.ShowDialog();
        }

        /// <summary>
        /// 股票账户
        /// </summary>
        WCATSWPF.DataModel.ModelAccount ClosePositionAccount { get; set; }

        /// <summary>
        /// 资金账户是否已经登录成功
        /// </summary>
        bool _FundAccountIsLogined = false;
        /// <summary>
        /// Set true as soon as a login attempt starts, and back to false when the login fails or
        /// the account is unlogged.
        /// </summary>
        public bool FundAccountIsLogined
        {
            get { return _FundAccountIsLogined; }
            set
            {

                if (_FundAccountIsLogined != value)
                {
                    _FundAccountIsLogined = value;
                    OnPropertyChanged("FundAccountIsLogined");
                }
            }
        }

        string _operatorNo = string.Empty;
        // 操作员账户
        public string OperatorNo
        {
            get { return _operatorNo; }
            set
            {
                if (_operatorNo != value)
                {
                    _operatorNo = value;
                    OnPropertyChanged("OperatorNo");
                }
            }
        }
        /// <summary>
        /// Logs the selected fund account in as a credit close account and, on success, runs the
        /// account info, asset and compact queries, then the position query one second later. Old
        /// data is cleared first, and a failed login is reported in a message box.
        /// </summary>
        private async void DoFundAccountLogin()
        {
            if (SelectedFundAccount == null)
            {
                return;
            }

            // Stock accounts, positions, compacts and fund data of the previous account are
            // cleared before the new login so none of them stays on screen.
            ResetAssetPositionCompact();

            // 账户登录成功
            FundAccountIsLogined = true;
            // 设置当前平仓账户
            ClosePositionAccount.AcctType = CATSBizBase.ACCT_TYPE_HS_CREDIT_CLOSE;
            // The close-position account is the chosen fund account with the credit close account
            // type; every later query and commit reads it from here.
            ClosePositionAccount.Account = SelectedFundAccount.FundAccount;

            string dynPassword = string.Empty;
            // Logged in with an empty dynamic password and an empty last argument.
            var ret = await WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.TradeAcctLogin(ClosePositionAccount.AcctType, ClosePositionAccount.Account, dynPassword, "");
            if (ret.nRetCode == 0)
            {
                // 账户登录成功
                ClosePositionAccount.IsLogined = true;
                OperatorIsLogined = true;

                FundAccountInfoQuery();//账户查询一次 才可以查持仓

                // Asset and compact queries are started without waiting for each other; each
                // guards itself with its own IsQuerying flag.
                QueryCreditAsset();
                QueryCreditCompacts();

                // 查询持仓(没有分页不知道是否查询到所有持仓)
                await Task.Delay(1000);
                QueryCreditPosition();
            }
            else
            {
                // A failed login rolls back both login flags set above, so the account shows as
                // not logged in.
                FundAccountIsLogined = false;
                ClosePositionAccount.IsLogined = false;

                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FundAccountLoginFailed") + "：" + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind", null), true);
                }));
            }

            LoginInprogress = false;
        }

        /// <summary>
        /// Shows the not-logged-in message and then opens the operator login window again; the
        /// account and import commands and FundAccountLogin use it when no operator is logged in.
        /// </summary>
        private void CheckOperatorIsLogined()
        {
            //如果操作员账户未登录 则提示
            if (!OperatorIsLogined)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst"), ResourcesHelper.GetResource("Res_Remind", null), true);
                OperatorLogin();
            }

        }
        /// <summary>
        /// 添加交易账户命令
        /// </summary>
        ICommand _AddFundAccountCommand;
        public ICommand AddFundAccountCommand
        {
            get
            {
                if (_AddFundAccountCommand == null)
                {
                    // Opens the fund account login window; after a successful login the account's
                    // details are queried, the account is added to the list and saved, and the
                    // window closes.
                    _AddFundAccountCommand = new Common.RelayCommand(param =>
                        {
                            //如果操作员账户 没有登录，则先登录到 操作员账户，才登录到 交易员账户
                            if (OperatorIsLogined)
                            {
                                AddCreditFundAccountViewModel vm = new AddCreditFundAccountViewModel();
                                vm.CreditFundAccountLoginResultChanged += async (o, e) =>
                                        {
                                            if (vm.LoginResult == 0)
                                            {
                                                // 查询账户
                                                var ret = await WCATSWPF.CATSAdapter.CATSAwaitAdapter.QueryAccountInfo(CATSBizBase.ACCT_TYPE_HS_CREDIT_CLOSE, vm.FundAccount);

                                                // Only a successful query adds the account; after a
                                                // failed one the error is shown and the window still
                                                // closes.
                                                if (ret.nRetCode == 0)
                                                {
                                                    // 更新子账户
                                                    AccountInfoViewModel accountInfo = new AccountInfoViewModel();

                                                    accountInfo.BranchNo = ret.retVal.branchNo;
                                                    accountInfo.BranchName = ret.retVal.branchName;
                                                    accountInfo.ClientName = ret.retVal.clientName;
                                                    accountInfo.ClientStatus = ret.retVal.clientStatus;
                                                    accountInfo.FullName = ret.retVal.fullName;
                                                    accountInfo.FundAccount = ret.retVal.fundAccount;

                                                    lock (_AccountsSync)
                                                    {
                                                        // Accounts are matched by FundAccount, so logging
                                                        // the same account in twice does not add a second
                                                        // entry; the list is saved even when nothing was
                                                        // added.
                                                        if (_Accounts.FirstOrDefault(x => x.FundAccount == accountInfo.FundAccount) == null)
                                                        {
                                                            _Accounts.Add(accountInfo);
                                                        }

                                                        SaveLoginedFundAccount();
                                                    }
                                                }
                                                else
                                                {
                                                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.ResCommon, null) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind", null), true);
                                                    }));
                                                }

                                                // 关闭窗口
                                                vm.CloseCommand.Execute(null);

                                                // 焦点移动到资金账户上
                                                FrameworkElement element = Common.WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                                                if (element != null)
                                                {
                                                    element.Focus();
                                                }
                                            }
                                        };

                                DefaultWindow window = new DefaultWindow()
                                {
                                    Title = ResourcesHelper.GetResource("Res_FundAccountLogin"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Content = vm,
                                    Width = 220,
                                    Height = 210
                                };

                                window.Loaded += (sender, arg) =>
                                {
                                    if (string.IsNullOrEmpty(vm.FundAccount))
                                    {
                                        FrameworkElement element = Common.WPFHelper.FindElement<FrameworkElement>(window, "_fundaccount");
                                        if (element != null)
                                        {
                                            element.Focus();
                                        }
                                    }
                                };

                                vm.RequestClose += (a, b) =>
                                        {
                                            window.Close();

                                            // 焦点移动到资金账户上
                                            FrameworkElement element = Common.WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                                            if (element != null)
                                            {
                                                element.Focus();
                                            }
                                        };
                                window.ShowDialog();

                            }
                            else
                            {
                                CheckOperatorIsLogined();
                            }
                        });
                }

                return _AddFundAccountCommand;
            }
        }

        /// <summary>
        /// 删除账户指令
        /// </summary>
        ICommand _DeleteFundAccountCommand;
        public ICommand DeleteFundAccountCommand
        {
            get
            {
                if (_DeleteFundAccountCommand == null)
                {
                    // Opens the delete window over the same _Accounts collection; entries whose
                    // IsDelete is set are removed when DeleteComplteted fires.
                    _DeleteFundAccountCommand = new Common.RelayCommand(param =>
                          {
                              //验证 操作员account  是否已经登录
                              if (OperatorIsLogined)
                              {
                                  DeleteFundAccountViewModel vm = new DeleteFundAccountViewModel(_Accounts);
                                  DefaultWindow window = new DefaultWindow()
                                  {
                                      Title = ResourcesHelper.GetResource("Res_DeleteFundAccount"),
                                      ShowInTaskbar = false,
                                      ResizeMode = ResizeMode.NoResize,
                                      WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                      Owner = Application.Current.MainWindow,
                                      Content = vm,
                                      Width = 550,
                                      Height = 600
                                  };

                                  // Every step runs under _AccountsSync so the logout check, the
                                  // removal and the save see one consistent list.
                                  vm.DeleteComplteted += (o, e) =>
                                  {
                                      // 执行删除 
                                      lock (_AccountsSync)
                                      {
                                          // The view's current position is moved to -1 first; the
                                          // CurrentChanged handler ignores -1, so this move logs
                                          // nothing in or out.
                                          FundAccountListView.MoveCurrentToPosition(-1);

                                          // If the logged-in account is among those marked for
                                          // deletion it is logged out, which also clears the
                                          // displayed data and selections.
                                          if (SelectedFundAccount != null && _Accounts.FirstOrDefault(x => x.FundAccount == SelectedFundAccount.FundAccount && x.IsDelete) != null)
                                          {
                                              // 删除当前登录选中的账户
                                              FundAccountUnLogin();
                                          }

                                          _Accounts.RemoveAll(x => x.IsDelete);

                                          // The registry copy is rewritten from the accounts that
                                          // remain.
                                          SaveLoginedFundAccount();
                                      }
                                  };

                                  vm.RequestClose += (a, b) =>
                                          {
                                              window.Close();

                                              // 焦点移动到资金账户上
                                              FrameworkElement element = Common.WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                                              if (element != null)
                                              {
                                                  element.Focus();
                                              }
                                          };
                                  window.ShowDialog();
                              }
                              else
                              {
                                  CheckOperatorIsLogined();
                              }
                          });
                }

                return _DeleteFundAccountCommand;
            }
        }

        /// <summary>
        /// 操作员已登录则登录资金账户，否则提示操作员登录
        /// </summary>
        private void FundAccountLogin()
        {
            if (OperatorIsLogined)
            {
                // The account selector stays disabled until the credit queries started by a
                // successful login have finished.
                SelectFundAccountIsEnable = false;
                DoFundAccountLogin();
            }
            else
            {
                CheckOperatorIsLogined();
            }
        }
        /// <summary>
        /// 退出资金账户的登录
        /// </summary>
        private void FundAccountUnLogin()
        {
            // Unlogging only changes local state: it clears the flag, the queried data and the
            // selections, including SelectedFundAccount.
            FundAccountIsLogined = false;
            ResetDisplayParam();
        }

        //算法上保存已经登录的账户
        const string regKey = "Software\\WCATSWPF\\CreditAlgoClosePosition";  
        /// <summary>
        /// Value name, under the HKEY_CURRENT_USER key regKey, that holds the saved fund accounts.
        /// </summary>
        const string loginedFundAccountKey = "loginedFundAccount";

        /// <summary>
        /// Writes the whole account list to the registry, creating the key when it does not exist
        /// yet.
        /// </summary>
        private void SaveLoginedFundAccount()
        {
            Microsoft.Win32.RegistryKey rk = null;

            using (rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey, true))
            {
                if (rk == null)
                {
                    rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regKey);
                }
                rk.SetValue(loginedFundAccountKey, ParseLoginedAccountToString());
            }
        }

        /// <summary>
        /// Reads the saved accounts back after operator login; if the key is missing nothing is
        /// loaded.
        /// </summary>
        private void LoadLoginedFundAccount()
        {
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey))
            {
                if (rk != null)
                {
                    ParseLoginedAccountToViewModel(rk.GetValue(loginedFundAccountKey).ToString());
                }
            }
        }

        /// <summary>
        /// Parses entries of the form account,fullname,branch separated by semicolons. Only pieces
        /// that split into exactly three fields are added, so the empty piece after a final
        /// semicolon, and an entry whose name holds a comma, are skipped; branch number, client
        /// name and status are not stored and stay unset.
        /// </summary>
        private void ParseLoginedAccountToViewModel(string regValue)
        {
            if (regValue != null && regValue.Length > 0)
            {
                var accounts = regValue.Split(';');
                if (accounts != null && accounts.Length > 0)
                {
                    foreach (var account in accounts)
                    {
                        var info = account.Split(',');
                        if (info.Length == 3)
                        {
                            AccountInfoViewModel model = new AccountInfoViewModel()
                            {
                                FundAccount = info[0],
                                FullName = info[1],
                                BranchName = info[2]
                            };
                            lock (_AccountsSync)
                            {
                                _Accounts.Add(model);
                            }
                        }
                    }
                }
            }
        }

        private string ParseLoginedAccountToString()
        {
            string ret = string.Empty;
            foreach (var account in _Accounts)
            {
                // Each account adds "FundAccount,FullName,BranchName;", so two accounts give
                // "A1,N1,B1;A2,N2,B2;", the format ParseLoginedAccountToViewModel reads.
                ret += account.FundAccount + "," + account.FullName + "," + account.BranchName + ";";
            }

            if (ret.Length > 0)
            {
                ret.TrimEnd(';');
            }

            return ret;
        }

        #endregion 账户查询
        #region Tab页

        SyncNeedListCollecitonView _CreditPositionView;
        /// <summary>
        /// Grid view over QueryStockPositions built in the constructor; the refresh command also
        /// uses its Dispatcher to requery command states.
        /// </summary>
        public SyncNeedListCollecitonView CreditPositionView
        {
            get { return _CreditPositionView; }
            set
            {
                if (_CreditPositionView != value)
                {
                    _CreditPositionView = value;
                    OnPropertyChanged("CreditPositionView");
                }
            }
        }

        SyncNeedListCollecitonView _CreditAssetCompactsView;
        /// <summary>
        /// View over the asset compacts, compact type "0"; its checked items set TargetQty and are
        /// the compacts committed for MQHK.
        /// </summary>
        public SyncNeedListCollecitonView CreditAssetCompactsView
        {
            get { return _CreditAssetCompactsView; }
            set
            {
                if (_CreditAssetCompactsView != value)
                {
                    _CreditAssetCompactsView = value;
                    OnPropertyChanged("CreditAssetCompactsView");
                }
            }
        }

        SyncNeedListCollecitonView _CreditSecuCompactsView;
        /// <summary>
        /// View over the securities compacts, compact type "1"; its checked items set TargetQty and
        /// are the compacts committed for MQHQ.
        /// </summary>
        public SyncNeedListCollecitonView CreditSecuCompactsView
        {
            get { return _CreditSecuCompactsView; }
            set
            {
                if (_CreditSecuCompactsView != value)
                {
                    _CreditSecuCompactsView = value;
                    OnPropertyChanged("CreditSecuCompactsView");
                }
            }
        }

        protected WCATSWPF.ViewModel.Mine.AccountCreditFundViewModel _AccountCreditFund = null;
        /// <summary>
        /// Credit fund data shown on the asset tab; the asset query resets it under
        /// QueryAssetSyncObject and copies new values into the same object.
        /// </summary>
        public WCATSWPF.ViewModel.Mine.AccountCreditFundViewModel Fund
        {
            get { return _AccountCreditFund; }
            set
            {
                if (_AccountCreditFund != value)
                {
                    _AccountCreditFund = value;
                    OnPropertyChanged("Fund");
                }
            }
        }

        /// <summary>
        /// Distinct symbols of the securities compacts, offered for MQHQ; rebuilt when MQHQ is
        /// picked and after each compact query while MQHQ is picked.
        /// </summary>
        ObservableCollection<PositionViewModel> _CreditSecuCompactList;
        /// <summary>
        /// 融券合约涉及的证券列表
        /// </summary>
        public ObservableCollection<PositionViewModel> CreditSecuCompactList
        {
            get { return _CreditSecuCompactList; }
            set
            {
                if (_CreditSecuCompactList != value)
                {
                    _CreditSecuCompactList = value;
                    OnPropertyChanged("CreditSecuCompactList");
                }
            }
        }

        /// <summary>
        /// One lock for both the position grid list and PositionList, which are cleared and filled
        /// together.
        /// </summary>
        private object QueryStockPositionsSyncObject { get; set; } = new object();
        private ObservableCollection<WCATSWPF.ViewModel.Mine.AccountStockPositionViewModel> QueryStockPositions { get; set; } = new ObservableCollection<WCATSWPF.ViewModel.Mine.AccountStockPositionViewModel>();
        private object QueryCreditAssetCompactsSyncObject { get; set; } = new object();
        private ObservableCollection<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel> QueryCreditAssetCompacts { get; set; } = new ObservableCollection<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>();
        private object QueryCreditSecuCompactsSyncObject { get; set; } = new object();
        private ObservableCollection<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel> QueryCreditSecuCompacts { get; set; } = new ObservableCollection<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>();
        /// <summary>
        /// QueryStockAccountSyncObject guards StockAccountList, and QueryAssetSyncObject guards
        /// resetting Fund.
        /// </summary>
        private object QueryStockAccountSyncObject { get; set; } = new object();
        private object QueryAssetSyncObject { get; set; } = new object();
        /// <summary>
        /// Fetches the account's details and stock accounts: the list is emptied first, AccountInfo
        /// is filled in place, and each stock account is added under its lock. A failed query
        /// leaves the list empty and shows the error.
        /// </summary>
        private async void FundAccountInfoQuery()
        {
            if (StockAccountList == null)
            {
                return;
            }

            lock (QueryStockAccountSyncObject)
            {
                StockAccountList.Clear();
            }

            // Reads ClosePositionAccount, so it must run after DoFundAccountLogin has set the
            // account type and number.
            var accountInfo = await WCATSWPF.CATSAdapter.CATSAwaitAdapter.QueryAccountInfo(ClosePositionAccount.AcctType, ClosePositionAccount.Account);

            if (accountInfo.nRetCode == 0)
            {

                if (AccountInfo == null)
                {
                    AccountInfo = new AccountInfoViewModel();
                }

                AccountInfo.BranchNo = accountInfo.retVal.branchNo;
                AccountInfo.BranchName = accountInfo.retVal.branchName;
                AccountInfo.ClientName = accountInfo.retVal.clientName;
                AccountInfo.ClientStatus = accountInfo.retVal.clientStatus;
                AccountInfo.FullName = accountInfo.retVal.fullName;
                AccountInfo.FundAccount = accountInfo.retVal.fundAccount;

                // A result without stock accounts leaves the list empty, which keeps MQCK from
                // validating.
                if (accountInfo.retVal.stockAccounts != null && accountInfo.retVal.stockAccounts.Count > 0)
                {
                    foreach (var stockAccount in accountInfo.retVal.stockAccounts)
                    {
                        var account = new StockAccountViewModel();
                        account.StockAccount = stockAccount.stockAcct;
                        account.MainFlag = stockAccount.mainFlag;
                        account.Exchange = stockAccount.exchange;

                        lock (QueryStockAccountSyncObject)
                        {
                            StockAccountList.Add(account);
                        }
                    }
                }
            }
            else
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.ResCommon, null) + accountInfo.sErrorMsg, ResourcesHelper.GetResource("Res_Remind", null), true);
                }));
            }
            
        }

        /// <summary>
        /// Queries credit close positions and, on the UI thread, rebuilds two lists from each row:
        /// a PositionViewModel in PositionList for the symbol picker and the share cap, and an
        /// AccountStockPositionViewModel for the position grid. A call made while one is running
        /// returns at once.
        /// </summary>
        private async void QueryCreditPosition()
        {
            if (ClosePositionAccount == null || string.IsNullOrWhiteSpace(ClosePositionAccount.Account))
            {
                return;
            }

            if (IsQueryingPosition)
            {
                return;
            }

            IsQueryingPosition = true;
            var ret = await WCATSWPF.CATSAdapter.CATSCreditClosePositionAdapter.QueryPosition(CATSBizBase.ACCT_TYPE_HS_CREDIT_CLOSE, ClosePositionAccount.Account, "");

            // Awaiting the dispatcher operation means IsQueryingPosition is cleared only after
            // both lists have been rebuilt.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (QueryStockPositionsSyncObject)
                {
                    // Both lists are cleared even when the query fails, so a failed refresh shows
                    // no positions.
                    PositionList.Clear();
                    QueryStockPositions.Clear();
                }

                if (ret.nRetCode == 0 && ret.retVal.Count > 0)
                {
                    foreach (var item in ret.retVal)
                    {
                        // 创建 合约持仓信息 implements StockName HoldingProfit RnF 字段
                        PositionViewModel position = new PositionViewModel();

                        WCATSWPF.ViewModel.Mine.AccountStockPositionViewModel stockPosition = new WCATSWPF.ViewModel.Mine.AccountStockPositionViewModel();

                        position.FullSymbol = item.symbol;//合约代码
                        // EnabledQty is kept as text on the picker item and parsed back with ToInt
                        // when a symbol is chosen for MQCK or shares are capped.
                        position.EnabledQty = item.enabledQty.ToString();
                        position.Exchange = WCATSWPF.Helper.WHelper.GetCommodityExchange(item.symbol);

                        double prevClosePrice = WCATSWPF.Helper.WHelper.GetPrevClosePrice(item.symbol);//昨收价

                        stockPosition.SymbolFull = item.symbol;
                        stockPosition.SymbolName = item.stockName;

                        stockPosition.BeginQty = item.beginQty;
                        stockPosition.CurrentQty = item.currentQty;
                        stockPosition.EnabledQty = item.enabledQty;
                        stockPosition.FrozenQty = item.frozenQty;
                        stockPosition.RealBuyQty = item.realBuyQty;
                        stockPosition.RealSellQty = item.realSellQty;

                        // Price precision sets the formats: a precision of 2 gives "f2" for prices
                        // and "n2" for market value and profit.
                        int precision = WHelper.GetPricePrecision(item.symbol);
                        string precisionFormat = "f" + precision.ToString();

                        stockPosition.PrevClosePrice = new WCATSWPF.Common.UIPrice(prevClosePrice, prevClosePrice, precisionFormat);
                        // A zero cost or last price is shown as NaN instead of 0.
                        stockPosition.CostPrice = (item.costPrice == 0 ? new WCATSWPF.Common.UIPrice(double.NaN) : new WCATSWPF.Common.UIPrice(item.costPrice, item.costPrice, precisionFormat));
                        stockPosition.LastPrice = (item.lastPrice == 0 ? new WCATSWPF.Common.UIPrice(double.NaN) : new WCATSWPF.Common.UIPrice(item.lastPrice, prevClosePrice, precisionFormat));
                        // Change and change rate need both prices. Example: last 10.5 and previous
                        // close 10 give a change of 0.5 and a rate of 0.05, rounded to four places
                        // and shown with p2 as a percentage.
                        stockPosition.ZD = (item.lastPrice != 0 && prevClosePrice != 0) ? new WCATSWPF.Common.UIPrice(item.lastPrice - prevClosePrice, 0, precisionFormat) : new WCATSWPF.Common.UIPrice(double.NaN);
                        double rnf = (item.lastPrice != 0 && prevClosePrice != 0) ? Math.Round(((item.lastPrice - prevClosePrice) / prevClosePrice), 4) : double.NaN;
                        stockPosition.RnF = new WCATSWPF.Common.UIPrice(rnf, 0, "p2");
                        stockPosition.MarketValue = new WCATSWPF.Common.UIPrice((double)(item.marketValue), (double)(item.marketValue), "n" + precision.ToString());
                        stockPosition.Pnl = new WCATSWPF.Common.UIPrice((double)(item.incomeBalance), 0, "n" + precision.ToString());
                        // Profit rate is taken against cost: last 10.5 and cost 8.4 give (10.5 -
                        // 8.4) / 8.4 = 0.25.
                        double profitRate = ((item.lastPrice != 0 && item.costPrice != 0) ? ((item.lastPrice - item.costPrice) / item.costPrice) : double.NaN);
                        stockPosition.ProfitRate = new WCATSWPF.Common.UIPrice(profitRate, 0, "p2");

                        // PositionList keeps the last price from the grid item so
                        // ConvertSelectedAssetCompactsQty can turn owed money into shares; a price
                        // that is not above zero yields 0 shares there.
                        position.lastPrice = stockPosition.LastPrice.Value;

                        lock (QueryStockPositionsSyncObject)
                        {
                            PositionList.Add(position);
                            QueryStockPositions.Add(stockPosition);
                        }
                    }
                }

                // Asks WPF to requery command states after the lists change.
                CommandManager.InvalidateRequerySuggested();
            }));

            IsQueryingPosition = false;

            SelectFundAccountIsEnable = IsFundAccountEnable();
        }

        /// <summary>
        /// Queries the credit asset and copies the result into Fund on the UI thread; Fund is reset
        /// first, so a failed query shows empty fund data.
        /// </summary>
        private async void QueryCreditAsset()
        {
            if (ClosePositionAccount == null || string.IsNullOrWhiteSpace(ClosePositionAccount.Account))
            {
                return;
            }

            if (IsQueryingAsset)
            {
                return;
            }
            
            IsQueryingAsset = true;
            var ret = await WCATSWPF.CATSAdapter.CATSCreditClosePositionAdapter.QueryCreditAsset(CATSBizBase.ACCT_TYPE_HS_CREDIT_CLOSE, ClosePositionAccount.Account, "0");

            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (QueryAssetSyncObject)
                {
                    Fund.Reset();
                }

                if (ret.nRetCode == 0)
                {
                    WCATSWPF.ViewModel.Mine.AssetUtils.CopyCreditFundEx(Fund, ret.retVal);
                }

                CommandManager.InvalidateRequerySuggested();
            }));

            IsQueryingAsset = false;

            SelectFundAccountIsEnable = IsFundAccountEnable();
        }

        /// <summary>
        /// Queries all compacts once and splits them by Compact_type: "0" goes to the asset compact
        /// list and "1" to the securities compact list, and other types are dropped. While MQHQ is
        /// picked, the symbol list is rebuilt from the new securities compacts.
        /// </summary>
        private async void QueryCreditCompacts()
        {
            if (ClosePositionAccount == null || string.IsNullOrWhiteSpace(ClosePositionAccount.Account))
            {
                return;
            }

            if (IsQueryingCompact)
            {
                return;
            }

            IsQueryingCompact = true;
            var compacts = await WCATSWPF.CATSAdapter.CATSCreditCompactAdapter.Query2(CATSBizBase.ACCT_TYPE_HS_CREDIT_CLOSE, ClosePositionAccount.Account);

            // A failed query gives null and leaves the lists as they are.
            if (compacts != null)
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (QueryCreditAssetCompactsSyncObject)
                {
                    QueryCreditAssetCompacts.Clear();
                    // Both lists are cleared and refilled in place under their own locks, so the
                    // bound views keep the same source collections.
                    QueryCreditAssetCompacts.AddRange(compacts.Where(x => x.Compact_type == "0").ToList());
                }

                lock (QueryCreditSecuCompactsSyncObject)
                {
                    QueryCreditSecuCompacts.Clear();
                    QueryCreditSecuCompacts.AddRange(compacts.Where(x => x.Compact_type == "1").ToList());
                }

                // This rebuild and the one in SelectedOperateTypeChanged cover both orders:
                // picking MQHQ while this query runs skips the rebuild there, and this step does
                // it when the results arrive.
                if (SelectedOperateType != null && SelectedOperateType.OperateType == "MQHQ")
                {
                    List<string> fullSymbols = new List<string>();

                    lock (QueryCreditSecuCompactsSyncObject)
                    {
                        fullSymbols = QueryCreditSecuCompacts.Select(x => x.FullSymbol).Distinct().ToList();
                    }

                    CreditSecuCompactList.Clear();
                    foreach (var symbol in fullSymbols)
                    {
                        var compactSymbol = new PositionViewModel() { FullSymbol = symbol };

                        CreditSecuCompactList.Add(compactSymbol);
                    }
                }

                CommandManager.InvalidateRequerySuggested();
            }));

            IsQueryingCompact = false;

            SelectFundAccountIsEnable = IsFundAccountEnable();
        }

        /// <summary>
        /// Re-entry guards for the three credit queries; the refresh command is disabled while any
        /// is set, and the account selector reenables only when all are clear.
        /// </summary>
        private bool IsQueryingAsset { get; set; }
        private bool IsQueryingPosition { get; set; }
        private bool IsQueryingCompact { get; set; }

        ICommand _RefreshCurrentPageCommand;
        public ICommand RefreshCurrentPageCommand
        {
            get
            {
                if (_RefreshCurrentPageCommand == null)
                {
                    // Reruns only the query behind the current tab, at most once every two seconds
                    // per tab; both compact tabs share one timer and one query.
                    _RefreshCurrentPageCommand = new Common.RelayCommand(param =>
                                                                         {
                                                                             if (TabSelectedIndex == (int)Tabindex.Asset)
                                                                             {
                                                                                 // Example: a refresh at 10:00:00 runs the asset
                                                                                 // query, another at 10:00:01 is ignored, and one at
                                                                                 // 10:00:02 or later runs again; DateTime.MinValue
                                                                                 // lets the first refresh run at once.
                                                                                 if (_LatestRefreshAssetTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshAssetTime).TotalSeconds >= 2)
                                                                                 {
                                                                                     QueryCreditAsset();
                                                                                     _LatestRefreshAssetTime = DateTime.Now;
                                                                                 }
                                                                             }
                                                                             else if (TabSelectedIndex == (int)Tabindex.Position)
                                                                             {
                                                                                 if (_LatestRefreshPositionTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshPositionTime).TotalSeconds >= 2)
                                                                                 {
                                                                                     QueryCreditPosition();
                                                                                     _LatestRefreshPositionTime = DateTime.Now;
                                                                                     // An extra requery of command states is posted to
                                                                                     // the position grid's dispatcher after the query
                                                                                     // starts.
                                                                                     CreditPositionView.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
                                                                                 }
                                                                             }
                                                                             else if (TabSelectedIndex == (int)Tabindex.AssetCompact || TabSelectedIndex == (int)Tabindex.SecuCompact)
                                                                             {
                                                                                 if (_LatestRefreshCompactTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshCompactTime).TotalSeconds >= 2)
                                                                                 {
                                                                                     QueryCreditCompacts();
                                                                                     _LatestRefreshCompactTime = DateTime.Now;
                                                                                 }
                                                                             }

                                                                         }, param =>
                                                                         {
                                                                             // CanExecute is false while any of the three queries
                                                                             // is running.
                                                                             return (!IsQueryingAsset && !IsQueryingPosition && !IsQueryingCompact);
                                                                         });
                }

                return _RefreshCurrentPageCommand;
            }
        }

        /// <summary>
        /// The screen starts on the asset tab.
        /// </summary>
        int _TabSelectedIndex = (int)Tabindex.Asset;
        public int TabSelectedIndex
        {
            get
            {
                return _TabSelectedIndex;
            }
            set { this.UpdateProperty(ref _TabSelectedIndex, value); }
        }

        ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    // Needs a logged-in operator; otherwise the operator login prompt opens
                    // instead.
                    _ImportCSVCommand = new Common.RelayCommand(o =>
                          {
                              if (OperatorIsLogined)
                              {
                                  // Any parameter that is not an import target type falls back to
                                  // the quantity target.
                                  DoImportCSVFile(o is CreditAlgoCloseCSVImportTargetType ? (CreditAlgoCloseCSVImportTargetType)o : CreditAlgoCloseCSVImportTargetType.Qty);
                              }
                              else
                              {
                                  CheckOperatorIsLogined();
                              }
                          });
                }

                return _ImportCSVCommand;
            }
        }

        /// <summary>
        /// Configuration key under which the last imported CSV file name is saved when the import
        /// window closes.
        /// </summary>
        private static readonly string _FileFileConfigKey = "_CreditAlgoCloseCSVFileName_";
        /// <summary>
        /// Picks a CSV file and opens the batch import window for the given target type; cancelling
        /// the file dialog does nothing.
        /// </summary>
        private void DoImportCSVFile(CreditAlgoCloseCSVImportTargetType targetType)
        {
            string inputFile = string.Empty;

            // inputFile is always empty at this point, so the file dialog is shown on every
            // import.
            if (string.IsNullOrEmpty(inputFile))
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();

                dlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                dlg.FilterIndex = 1;
                dlg.Multiselect = false;
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    inputFile = dlg.FileName;
                }
            }

            if (!string.IsNullOrEmpty(inputFile))
            {
                CreditAlgoCloseCSVImportViewModel vm = new CreditAlgoCloseCSVImportViewModel(targetType);
                vm.FileName = inputFile;

                // The window width depends on the UI language: 660 when it is Chinese and 780
                // otherwise.
                DefaultWindow window = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_BatchImportTheTwoFinancialAlgorithmsToClosePositions"),
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsZh ? 660 : 780,
                    Height = 600,
                    Content = vm,
                    ResizeMode = ResizeMode.NoResize,
                };

                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };

                // The file name is saved when the window closes, however it was closed.
                window.Closed += (o, e) =>
                {
                    WHelper.ModifyConfiguration(_FileFileConfigKey, vm.FileName);
                };

                window.ShowDialog();
            }
        }
        #endregion

        /// <summary>
        /// Resource keys used both as filter item texts and to map checked items back to status
        /// codes.
        /// </summary>
        private static string _WrapStatusReadyText { get { return "Res_BeReady"; } }
        private static string _WrapStatusExecutingText { get { return "Res_InOperation"; } }
        private static string _WrapStatusStopAndFinishText { get { return "Res_StopTargetVolumeComplete"; } }
        private static string _WrapStatusStopAndRemainText { get { return "Res_StopTargetRemaining"; } }
        /// <summary>
        /// Created on first use with all four items unchecked, so no status filter applies at
        /// start.
        /// </summary>
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem>()
                                        {
                                            new AlgoFilterItem(false, _WrapStatusReadyText),
                                            new AlgoFilterItem(false, _WrapStatusExecutingText),
                                            new AlgoFilterItem(false, _WrapStatusStopAndFinishText),
                                            new AlgoFilterItem(false, _WrapStatusStopAndRemainText)
                                        };
                }

                return _WrapStatusFilterItems;
            }
        }
        IList<AlgoFilterItem> _WrapStatusFilterItems;
        bool _HasSetWrapStatusFilter;
        public bool HasSetWrapStatusFilter
        {
            get
            {
                return _HasSetWrapStatusFilter;
            }
            set
            {
                if (_HasSetWrapStatusFilter != value)
                {
                    _HasSetWrapStatusFilter = value;
                    OnPropertyChanged("HasSetWrapStatusFilter");
                }
            }
        }
        ICommand _WrapStatusFilterSourceUpdatedCommand;
        /// <summary>
        /// Checked status codes, or null when none are checked; InstanceFilter skips the status
        /// check when it is null.
        /// </summary>
        List<int> WrapStatusFilter { get; set; }
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Maps each checked item to a code: Res_BeReady to 0, Res_InOperation to 1,
                    // Res_StopTargetVolumeComplete to 2, Res_StopTargetRemaining to 3. Example:
                    // checking the last two items gives a filter of 2 and 3.
                    _WrapStatusFilterSourceUpdatedCommand = new Common.RelayCommand(o =>
                                                                                    {
                                                                                        List<int> newFilter = new List<int>();

                                                                                        foreach (var item in WrapStatusFilterItems)
                                                                                        {
                                                                                            if ((string)item.FilterProperty == _WrapStatusReadyText)
                                                                                            {
                                                                                                if (item.IsChecked)
                                                                                                {
                                                                                                    newFilter.Add(0);
                                                                                                }
                                                                                            }
                                                                                            else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                                                                                            {
                                                                                                if (item.IsChecked)
                                                                                                {
                                                                                                    newFilter.Add(1);
                                                                                                }
                                                                                            }
                                                                                            else if ((string)item.FilterProperty == _WrapStatusStopAndFinishText)
                                                                                            {
                                                                                                if (item.IsChecked)
                                                                                                {
                                                                                                    newFilter.Add(2);
                                                                                                }
                                                                                            }
                                                                                            else if ((string)item.FilterProperty == _WrapStatusStopAndRemainText)
                                                                                            {
                                                                                                if (item.IsChecked)
                                                                                                {
                                                                                                    newFilter.Add(3);
                                                                                                }
                                                                                            }
                                                                                        }

                                                                                        // Unchecking every item removes the filter instead
                                                                                        // of hiding every instance.
                                                                                        if (newFilter.Count == 0)
                                                                                        {
                                                                                            WrapStatusFilter = null;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            WrapStatusFilter = newFilter;
                                                                                        }

                                                                                        HasSetWrapStatusFilter = (WrapStatusFilter != null);

                                                                                        // The refresh is posted to the dispatcher after a 50
                                                                                        // ms delay rather than run inside the command.
                                                                                        Task.Delay(50).ContinueWith(x =>
                                                                                                {
                                                                                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                                                    {
                                                                                                        UpdateFilter();
                                                                                                    }));
                                                                                                });
                                                                                    });
                }

                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }

        private static string _MessageNormalText { get { return "Res_GeneralNews"; } }
        private static string _MessageWarnText { get { return "Res_WarningMessage"; } }
        /// <summary>
        /// Two items, both unchecked at first.
        /// </summary>
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem>()
                                          {
                                              new AlgoFilterItem(false, _MessageNormalText),
                                              new AlgoFilterItem(false, _MessageWarnText)
                                          };
                }

                return _MessageFilterItems;
            }
        }
        IList<AlgoFilterItem> _MessageFilterItems;
        bool _HasSetMessageFilter;
        public bool HasSetMessageFilter
        {
            get
            {
                return _HasSetMessageFilter;
            }
            set
            {
                if (_HasSetMessageFilter != value)
                {
                    _HasSetMessageFilter = value;
                    OnPropertyChanged("HasSetMessageFilter");
                }
            }
        }
        ICommand _MessageLevelFilterSourceUpdatedCommand;
        /// <summary>
        /// Checked message levels, or null when none are checked.
        /// </summary>
        List<WCATSWPF.Const.MessageLevel> MessageLevelFilter { get; set; }
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    _MessageLevelFilterSourceUpdatedCommand = new Common.RelayCommand(o =>
                                                                                      {
                                                                                          List<WCATSWPF.Const.MessageLevel> newFilter = new List<WCATSWPF.Const.MessageLevel>();

                                                                                          foreach (var item in MessageFilterItems)
                                                                                          {
                                                                                              if ((string)item.FilterProperty == _MessageNormalText)
                                                                                              {
                                                                                                  if (item.IsChecked)
                                                                                                  {
                                                                                                      newFilter.Add(WCATSWPF.Const.MessageLevel.Normal);
                                                                                                  }
                                                                                              }
                                                                                              else if ((string)item.FilterProperty == _MessageWarnText)
                                                                                              {
                                                                                                  if (item.IsChecked)
                                                                                                  {
                                                                                                      newFilter.Add(WCATSWPF.Const.MessageLevel.Warn);
                                                                                                  }
                                                                                              }
                                                                                          }

                                                                                          // As with the status filter, an empty choice means
                                                                                          // no filter, and HasSetMessageFilter tells the view
                                                                                          // whether one is active.
                                                                                          if (newFilter.Count == 0)
                                                                                          {
                                                                                              MessageLevelFilter = null;
                                                                                          }
                                                                                          else
                                                                                          {
                                                                                              MessageLevelFilter = newFilter;
                                                                                          }

                                                                                          HasSetMessageFilter = (MessageLevelFilter != null);

                                                                                          Task.Delay(50).ContinueWith(x =>
                                                                                                  {
                                                                                                      Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                                                      {
                                                                                                          UpdateFilter();
                                                                                                      }));
                                                                                                  });
                                                                                      });
                }

                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }
        #region Common
        ObservableCollection<OperateTypeViewModel> _OperateTypeList;
        public ObservableCollection<OperateTypeViewModel> OperateTypeList
        {
            get
            {
                return _OperateTypeList;
            }
            set
            {
                if (_OperateTypeList != value)
                {
                    _OperateTypeList = value;
                    OnPropertyChanged("OperateTypeList");
                    // A new list revalidates the order parameters.
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }
        OperateTypeViewModel _SelectedOperateType;
        /// <summary>
        /// Changing the operate type resets the other choices and switches tab before validity is
        /// rechecked.
        /// </summary>
        public OperateTypeViewModel SelectedOperateType
        {
            get
            {
                return _SelectedOperateType;
            }
            set
            {
                if (_SelectedOperateType != value)
                {
                    _SelectedOperateType = value;
                    OnPropertyChanged("SelectedOperateType");
                    SelectedOperateTypeChanged();
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }
        /// <summary>
        /// Resets the choices and sets the compact types and tab for the new operate type: MQHQ
        /// offers PTRQ and ZXRQ and the securities compact tab, MQHK offers PTRZ and ZXRZ and the
        /// asset compact tab, and MQCK fixes the compact type to HYBH, clears the order type and
        /// opens the position tab.
        /// </summary>
        void SelectedOperateTypeChanged()
        {
            // false keeps the operate type; a full reset here would set SelectedOperateType back
            // to null and run this handler again.
            ResetSelectedParam(false);

            if (SelectedOperateType == null)
            {
                return;
            }

            // The symbol list is emptied before the new compact types are set.
            if (SelectedOperateType.OperateType == "MQHQ")
            {
                CreditSecuCompactList.Clear();
                CompactTypeList = new ObservableCollection<CompactTypeViewModel>()
                                {
                                    new CompactTypeViewModel() {CompactType = "PTRQ"}, 
                                    new CompactTypeViewModel() {CompactType = "ZXRQ"},
                                };

                // While a compact query is running its results are not in yet; QueryCreditCompacts
                // rebuilds the list itself when it finishes.
                if (!IsQueryingCompact)
                {
                    List<string> fullSymbols = new List<string>();

                    lock (QueryCreditSecuCompactsSyncObject)
                    {
                        fullSymbols = QueryCreditSecuCompacts.Select(x => x.FullSymbol).Distinct().ToList();
                    }

                    foreach (var symbol in fullSymbols)
                    {
                        var compactSymbol = new PositionViewModel() { FullSymbol = symbol };

                        CreditSecuCompactList.Add(compactSymbol);
                    }
                }

                TabSelectedIndex = (int)Tabindex.SecuCompact;
            }
            else if (SelectedOperateType.OperateType == "MQHK")
            {
                CompactTypeList = new ObservableCollection<CompactTypeViewModel>()
                                {
                                    new CompactTypeViewModel() {CompactType = "PTRZ"}, 
                                    new CompactTypeViewModel() {CompactType = "ZXRZ"}, 
                                };

                TabSelectedIndex = (int)Tabindex.AssetCompact;
            }
            else if (SelectedOperateType.OperateType == "MQCK")
            {
                CompactTypeList = new ObservableCollection<CompactTypeViewModel>()
                                {
                                    new CompactTypeViewModel() {CompactType = "HYBH"}, 
                                };

                // MQCK has only one compact type, so it is selected for the user.
                SelectedCompactType = CompactTypeList.First();

                // MQCK takes no order type; CheckOrderParamIsValid and the execute command test
                // for MQCK before they read SelectedOrderType.
                SelectedOrderType = null;
                TabSelectedIndex = (int)Tabindex.Position;
            }
        }

        OrderTypeViewModel _SelectedOrderType;
        /// <summary>
        /// Changing the order type updates which compacts are editable, then revalidates.
        /// </summary>
        public OrderTypeViewModel SelectedOrderType
        {
            get
            {
                return _SelectedOrderType;
            }
            set
            {
                if (_SelectedOrderType != value)
                {
                    _SelectedOrderType = value;
                    OnPropertyChanged("SelectedOrderType");
                    SelectedOrderTypeChanged();
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        ObservableCollection<OrderTypeViewModel> _OrderTypeList;
        public ObservableCollection<OrderTypeViewModel> OrderTypeList
        {
            get
            {
                return _OrderTypeList;
            }
            set
            {
                if (_OrderTypeList != value)
                {
                    _OrderTypeList = value;
                    OnPropertyChanged("OrderTypeList");
                }
            }
        }
        /// <summary>
        /// Sets which compacts may be edited: for ZDGH under MQHQ only the picked symbol's
        /// securities compacts are editable, under MQHK every asset compact is editable once a
        /// symbol is picked, and SXGH makes every compact non-editable and unchecks it. Nothing
        /// changes while the order or operate type is null.
        /// </summary>
        void SelectedOrderTypeChanged()
        {
            if (SelectedOrderType == null || SelectedOperateType == null)
            {
                return;
            }

            if (SelectedOrderType.OrderType == "ZDGH")
            {
                if (SelectedOperateType.OperateType == "MQHQ")
                {
                    if (SelectedSymbol != null && SelectedSymbol.FullSymbol.Length > 0)
                    {
                        lock (QueryCreditSecuCompactsSyncObject)
                        {
                            // Each pass works on a list copied under the lock, first marking the
                            // picked symbol's compacts editable, then every other compact not
                            // editable.
                            QueryCreditSecuCompacts.ToList().Where(x => x.FullSymbol == SelectedSymbol.FullSymbol).ToList().ForEach(x => x.IsCurrentEditable = true);
                            QueryCreditSecuCompacts.ToList().Where(x => x.FullSymbol != SelectedSymbol.FullSymbol).ToList().ForEach(x => x.IsCurrentEditable = false);
                        }
                    }
                }
                else if (SelectedOperateType.OperateType == "MQHK")
                {
                    if (SelectedSymbol != null && SelectedSymbol.FullSymbol.Length > 0)
                    {
                        lock (QueryCreditSecuCompactsSyncObject)
                        {
                            QueryCreditAssetCompacts.ToList().ForEach(x => x.IsCurrentEditable = true);
                        }
                    }
                }
            }
            else if (SelectedOrderType.OrderType == "SXGH")
            {
                // SXGH commits no compact ids, so the checks that the ZDGH path reads are dropped
                // along with the edit flags.
                lock (QueryCreditSecuCompactsSyncObject)
                {
                    QueryCreditSecuCompacts.ToList().ForEach(x =>
                    {
                        x.IsCurrentEditable = false;
                        x.IsSelected = false;
                    });
                }

                lock (QueryCreditSecuCompactsSyncObject)
                {
                    QueryCreditAssetCompacts.ToList().ForEach(x =>
                    {
                        x.IsCurrentEditable = false;
                        x.IsSelected = false;
                    });
                }
            }
        }

        ObservableCollection<CompactTypeViewModel> _CompactTypeList;
        public ObservableCollection<CompactTypeViewModel> CompactTypeList
        {
            get
            {
                return _CompactTypeList;
            }
            set
            {
                if (_CompactTypeList != value)
                {
                    _CompactTypeList = value;
                    OnPropertyChanged("CompactTypeList");
                }
            }
        }

        PositionViewModel _SelectedSymbol;
        public PositionViewModel SelectedSymbol
        {
            get
            {
                return _SelectedSymbol;
            }
            set
            {
                if (_SelectedSymbol != value)
                {
                    _SelectedSymbol = value;
                    OnPropertyChanged("SelectedSymbol");
                    // The order matters. The symbol handler may set TargetQty and the stock
                    // account, and then the editable compacts are updated before the quantity is
                    // recomputed from the asset compact selection outside MQCK.
                    SelectedSymbolChanged();
                    SelectedOrderTypeChanged();

                    //重新计算数量
                    if (SelectedOperateType == null || SelectedOperateType.OperateType != "MQCK")
                    {
                        AssetCompactsSelectionManager_SelectionChanged();
                    }

                    OrderParamIsValid = CheckOrderParamIsValid();

                    // Both views are refreshed under their locks because CompactSymbolFilter reads
                    // SelectedSymbol rather than the items.
                    lock (QueryCreditSecuCompactsSyncObject)
                    {
                        CreditSecuCompactsView.Refresh();
                    }

                    lock (QueryCreditAssetCompactsSyncObject)
                    {
                        CreditAssetCompactsView.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// For MQCK, fills TargetQty with the symbol's enabled quantity and picks a stock account
        /// on the symbol's exchange, preferring one whose MainFlag is "1" and falling back to any
        /// on that exchange. Other operate types leave TargetQty to the compact selection.
        /// </summary>
        void SelectedSymbolChanged()
        {
            if (SelectedSymbol == null)
            {
                return;
            }

            if (SelectedOperateType == null)
            {
                return;
            }

            if (SelectedOperateType.OperateType == "MQCK")
            {
                // For example, an EnabledQty of "1200" makes TargetQty 1200, replacing any earlier
                // quantity.
                TargetQty = SelectedSymbol.EnabledQty.ToInt(-1);
            }

            //设置默认证券账户
            if (StockAccountList == null)
            {
                return;
            }

            if (SelectedOperateType != null && SelectedOperateType.OperateType == "MQCK")
            {
                SelectedStockAccount = StockAccountList.FirstOrDefault(x => x.Exchange == SelectedSymbol.Exchange && x.MainFlag == "1");
                if (SelectedStockAccount == null)
                {
                    SelectedStockAccount = StockAccountList.FirstOrDefault(x => x.Exchange == SelectedSymbol.Exchange);
                }
            }
        }

        ObservableCollection<PositionViewModel> _PositionList;
        public ObservableCollection<PositionViewModel> PositionList
        {
            get
            {
                return _PositionList;
            }
            set
            {
                if (_PositionList != value)
                {
                    _PositionList = value;
                    OnPropertyChanged("PositionList");
                }
            }
        }
        CompactTypeViewModel _SelectedCompactType;
        /// <summary>
        /// The compact type drives CompactSourceFilter, so both compact views are refreshed under
        /// their locks before revalidating.
        /// </summary>
        public CompactTypeViewModel SelectedCompactType
        {
            get
            {
                return _SelectedCompactType;
            }
            set
            {
                if (_SelectedCompactType != value)
                {
                    _SelectedCompactType = value;
                    OnPropertyChanged("SelectedCompactType");

                    lock (QueryCreditSecuCompactsSyncObject)
                    {
                        CreditSecuCompactsView.Refresh();
                    }

                    lock (QueryCreditAssetCompactsSyncObject)
                    {
                        CreditAssetCompactsView.Refresh();
                    }

                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        StockAccountViewModel _SelectedStockAccount;
        /// <summary>
        /// Only MQCK requires a stock account; it is sent as stockAccount when the single algorithm
        /// commits.
        /// </summary>
        public StockAccountViewModel SelectedStockAccount
        {
            get
            {
                return _SelectedStockAccount;
            }
            set
            {
                if (_SelectedStockAccount != value)
                {
                    _SelectedStockAccount = value;
                    OnPropertyChanged("SelectedStockAccount");

                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        ObservableCollection<StockAccountViewModel> _StockAccountList;
        public ObservableCollection<StockAccountViewModel> StockAccountList
        {
            get
            {
                return _StockAccountList;
            }
            set
            {
                if (_StockAccountList != value)
                {
                    _StockAccountList = value;
                    OnPropertyChanged("StockAccountList");
                }
            }
        }
        #endregion

        #region 算法
        /// <summary>
        /// 下单参数被修改
        /// </summary>
        AlgoParamViewModel _AlgoParam;
        /// <summary>
        /// Moves the PropertyChanged and SelectionChanged handlers from the old parameter model to
        /// the new one, so only the current model drives these handlers.
        /// </summary>
        public AlgoParamViewModel AlgoParam
        {
            get
            {
                return _AlgoParam;
            }
            set
            {
                if (_AlgoParam != value)
                {
                    if (_AlgoParam != null)
                    {
                        _AlgoParam.PropertyChanged -= _AlgoParam_PropertyChanged;
                        _AlgoParam.SelectionChanged -= _AlgoParam_SelectionChanged;
                    }

                    _AlgoParam = value;
                    OnPropertyChanged("AlgoParam");

                    if (_AlgoParam != null)
                    {
                        _AlgoParam.PropertyChanged += _AlgoParam_PropertyChanged;
                        _AlgoParam.SelectionChanged += _AlgoParam_SelectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// When the algorithm's input parameters change, moves any start or begin time that has
        /// already passed up to now, then sets the end time for symbols that IsHKSymbol accepts.
        /// </summary>
        private void _AlgoParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InputParam")
            {
                if (e.PropertyName == "InputParam")
                {
                    var avm = sender as AlgoParamViewModel;
                    if (avm != null && avm.InputParam != null)
                    {
                        foreach (var item in avm.InputParam)
                        {
                            if (item.ParamName == "startTime" || item.ParamName == "beginTime")
                            {
                                try
                                {
                                    if (item is DateTimeHMAlgoParam || item is DateTimeHMSAlgoParam)
                                    {
                                        // Time pickers compare the full value with now, so a start
                                        // time earlier than the current moment becomes the current
                                        // moment.
                                        if ((DateTime)item.Value <= DateTime.Now)
                                        {
                                            item.Value = DateTime.Now;
                                        }
                                    }
                                    else if (item is IntegerAlgoParam)
                                    {
                                        // Integer times use HHmmss. Example: at 10:05:30 the
                                        // current value is 100530, so a start of 93000 is raised
                                        // to 100530 while 110000 stays.
                                        long newTime = Int64.Parse(DateTime.Now.ToString("HHmmss"));

                                        if ((long)item.Value < newTime)
                                        {
                                            item.Value = newTime;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A value of an unexpected type makes the cast throw; the
                                    // error is logged and the loop goes on with the next
                                    // parameter.
                                    WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                                }
                            }
                        }
                    }
                }

                if (IsHKSymbol(SelectedSymbol?.FullSymbol))
                {
                    InitEndTime();
                }
            }
        }

        /// <summary>
        /// True for symbols that WHelper.IsGGSymbol or WHelper.IsGGTSymbol accepts.
        /// </summary>
        bool IsHKSymbol(string symbol)
        {
            return WHelper.IsGGSymbol(symbol) || WHelper.IsGGTSymbol(symbol);
        }

        /// <summary>
        /// Sets the first endTime parameter to 16:00:00 for symbols IsHKSymbol accepts and 14:55:00
        /// otherwise, as a time for picker parameters and as the text "160000" or "145500" for
        /// integer ones.
        /// </summary>
        void InitEndTime()
        {
            if (AlgoParam.InputParam != null)
            {
                foreach (var item in AlgoParam.InputParam)
                {
                    if (item.ParamName == "endTime")
                    {
                        try
                        {
                            if (item is DateTimeHMAlgoParam || item is DateTimeHMSAlgoParam)
                            {
                                item.Value = WHelper.ToDateTime(IsHKSymbol(SelectedSymbol?.FullSymbol) ? "160000" : "145500");
                            }
                            else if (item is IntegerAlgoParam)
                            {
                                item.Value = IsHKSymbol(SelectedSymbol?.FullSymbol) ? "160000" : "145500";
                            }
                            // Only the first endTime parameter is handled, whether setting it
                            // worked or failed.
                            break;
                        }
                        catch (Exception ex)
                        {
                            WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picking another algorithm revalidates, since AlgoId is part of the check.
        /// </summary>
        private void _AlgoParam_SelectionChanged(object sender, EventArgs e)
        {
            OrderParamIsValid = CheckOrderParamIsValid();
        }

        bool _OrderParamIsValid = false;
        /// <summary>
        /// Result of CheckOrderParamIsValid, recomputed when one of its inputs changes through a
        /// setter or a selection handler.
        /// </summary>
        public bool OrderParamIsValid
        {
            get
            {
                return _OrderParamIsValid;
            }
            set
            {
                if (_OrderParamIsValid != value)
                {
                    _OrderParamIsValid = value;
                    OnPropertyChanged("OrderParamIsValid");
                }
            }
        }

        ICommand _ResetCommand;
        public ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                {
                    _ResetCommand = new Common.RelayCommand(param =>
                    {
                        // Full reset, which also clears the operate type.
                        ResetSelectedParam(true);
                    });
                }

                return _ResetCommand;
            }
        }

        /// <summary>
        /// Clears the symbol, compact type, stock account, order type, quantity, compact checks and
        /// algorithm choice on the UI thread, and the operate type too when resetOperateType is
        /// true.
        /// </summary>
        void ResetSelectedParam(bool resetOperateType = true)
        {
            // Dispatcher.Invoke runs synchronously, so callers such as the algorithm start
            // callbacks see the cleared state once it returns.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Each of these goes through its setter, so views refresh and validity is
                // rechecked along the way.
                SelectedCompactType = null;
                SelectedSymbol = null;
                SelectedStockAccount = null;
                SelectedOrderType = null;
                TargetQty = 0;

                // Edit flags and checks are cleared on copies of both compact lists, each taken
                // under its lock.
                lock (QueryCreditSecuCompactsSyncObject)
                {
                    QueryCreditSecuCompacts.ToList().ForEach(x =>
                    {
                        x.IsCurrentEditable = false;
                        x.IsSelected = false;
                    });
                }

                lock (QueryCreditAssetCompactsSyncObject)
                {
                    QueryCreditAssetCompacts.ToList().ForEach(x =>
                    {
                        x.IsCurrentEditable = false;
                        x.IsSelected = false;
                    });
                }

                // IsSubmitting is cleared here, so each reset after starting an algorithm also
                // ends the submitting state.
                IsSubmitting = false;
                if (resetOperateType)
                {
                    SelectedOperateType = null;
                }       
                // Both the algorithm list's current item and AlgoParam's selection are cleared so
                // the view and the parameter model agree.
                AlgoView.MoveCurrentToPosition(-1);
                AlgoParam.SelectedAlgoItem = null;
            }));
        }

        /// <summary>
        /// Used on logout: clears the queried data and every choice, including the fund account and
        /// AccountInfo; clearing a set operate type also runs ResetSelectedParam through its
        /// handler.
        /// </summary>
        void ResetDisplayParam()
        {
            ResetAssetPositionCompact();

            SelectedCompactType = null;
            SelectedFundAccount = null;
            AccountInfo = null;
            SelectedSymbol = null;
            SelectedOperateType = null;
            AlgoView.MoveCurrentToPosition(-1);
            AlgoParam.SelectedAlgoItem = null;
        }

        /// <summary>
        /// Empties every list the credit queries fill, each under its own lock, and resets Fund.
        /// </summary>
        void ResetAssetPositionCompact()
        {
            lock (QueryStockAccountSyncObject)
            {
                StockAccountList.Clear();
            }

            lock (QueryStockPositionsSyncObject)
            {
                PositionList.Clear();
                QueryStockPositions.Clear();
            }

            lock (QueryCreditAssetCompactsSyncObject)
            {
                QueryCreditAssetCompacts.Clear();
            }

            lock (QueryCreditSecuCompactsSyncObject)
            {
                QueryCreditSecuCompacts.Clear();
            }

            lock (QueryAssetSyncObject)
            {
                Fund.Reset();
            }
        }

        /// <summary>
        /// Time of the last refresh per tab group; DateTime.MinValue lets the first refresh run at
        /// once.
        /// </summary>
        DateTime _LatestRefreshAssetTime = DateTime.MinValue;
        DateTime _LatestRefreshPositionTime = DateTime.MinValue;
        DateTime _LatestRefreshCompactTime = DateTime.MinValue;

        bool _IsSubmitting;
        /// <summary>
        /// Set when the execute command starts an algorithm and cleared by ResetSelectedParam.
        /// </summary>
        public bool IsSubmitting
        {
            get { return _IsSubmitting; }
            set
            {
                if (_IsSubmitting != value)
                {
                    _IsSubmitting = value;
                    OnPropertyChanged("IsSubmitting");
                }
            }
        }

        /// <summary>
        /// Backing field; the setter revalidates, so quantity changes go through TargetQty.
        /// </summary>
        int _TargetQty;
        /// <summary>
        ///  目标平仓的合约数量
        /// </summary>
        public int TargetQty
        {
            get { return _TargetQty; }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged("TargetQty");
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        /// <summary>
        /// Most compacts sent in one batch; StartBatchAlgoClosePosition starts one algorithm per
        /// group of this many.
        /// </summary>
        int _maxCptCnt = 50;

        /// <summary>
        /// Joins the checked asset compact ids with commas, for example "C1,C2"; SXGH returns an
        /// empty string. SelectedOrderType is read first, so it must not be null.
        /// </summary>
        string GetSelectedAssetCompactId()
        {
            string selectedCompactId = string.Empty;

            if (SelectedOrderType.OrderType == "SXGH")
            {
                return selectedCompactId;
            }

            var selectedCompactView = (CreditAssetCompactsView as WCATSWPF.ViewModel.Mine.AccountCreditCompactView)
                                          .SelectionManager
                                          .GetSelectedItems<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>()
                                          .ToList();
            if (selectedCompactView != null && selectedCompactView.Count > 0)
            {
                foreach (var assetCompact in selectedCompactView)
                {
                    selectedCompactId += assetCompact.Compact_id + ",";
                }
            }
            // Trimming the trailing comma leaves an empty string when nothing is checked.
            selectedCompactId = selectedCompactId.TrimEnd(',');

            return selectedCompactId;
        }

        /// <summary>
        /// Same as GetSelectedAssetCompactId, but over the securities compact view.
        /// </summary>
        string GetSelectedSecuCompactId()
        {
            string selectedCompactId = string.Empty;

            if (SelectedOrderType.OrderType == "SXGH")
            {
                return selectedCompactId;
            }

            var selectedCompactView = (CreditSecuCompactsView as WCATSWPF.ViewModel.Mine.AccountCreditCompactView)
                                          .SelectionManager
                                          .GetSelectedItems<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>()
                                          .ToList();
            if (selectedCompactView != null && selectedCompactView.Count > 0)
            {
                foreach (var secuCompact in selectedCompactView)
                {
                    selectedCompactId += secuCompact.Compact_id + ",";
                }
            }
            selectedCompactId = selectedCompactId.TrimEnd(',');

            return selectedCompactId;
        }
        /// <summary>
        /// Validity for the execute command: every operate type needs an account object, compact
        /// type, symbol, positive TargetQty and an algorithm id; MQCK also needs a stock account;
        /// MQHQ and MQHK also need an order type and, under any order type other than SXGH, at
        /// least one checked compact in the matching view. No operate type gives false.
        /// </summary>
        bool CheckOrderParamIsValid()
        {
            bool ret = false;

            if (SelectedOperateType != null)
            {
                //检查账户
                ret = (ClosePositionAccount != null)
                      //检查合约类型
                      && SelectedCompactType != null
                      //检查合约代码
                      && SelectedSymbol != null
                      //检查数出平仓数量 不必要
                      && TargetQty > 0
                      //检查算法参数
                      && AlgoParam != null && AlgoParam.AlgoId.Length > 0;

                //MQCK: 一、选择证券账户  二数量会同步可平仓股数 没有同步也没有界面限制输入
                if (SelectedOperateType.OperateType == "MQCK")
                {
                    // MQCK returns here, before the order type is looked at.
                    ret = ret
                          //检查证券账户
                          && SelectedStockAccount != null;
                    return ret;
                }

                //MQHQ: 一、选证券  二同一证券上选未归还小于应还数量且大于0的合约 三 指定归还数量为空会同步应还数量，自动归还默认会有应还数量，都没有限制输入
                //MQHK: 一、选资产  二同一证券上选未归还小于应还数量且大于0的合约 三 指定归还数量为空会同步应还数量，自动归还默认会有应还数量，都没有限制输入

                //MQHQ MQHK
                if (SelectedOrderType == null)
                {
                    return false;
                }

                //检查归还合约
                if (SelectedOrderType.OrderType == "SXGH")
                {
                    // SXGH needs no checked compacts.
                    return ret;
                }

                // For other order types MQHQ needs a checked securities compact and MQHK a checked
                // asset compact; when one is checked the base result stands.
                if (SelectedOperateType.OperateType == "MQHQ")
                {
                    var selectedCompactView = (CreditSecuCompactsView as WCATSWPF.ViewModel.Mine.AccountCreditCompactView)
                                  .SelectionManager
                                  .GetSelectedItems<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>()
                                  .ToList();
                    if (selectedCompactView != null && selectedCompactView.Count > 0)
                    {
                        ret = ret;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (SelectedOperateType.OperateType == "MQHK")
                {
                    var selectedCompactView = (CreditAssetCompactsView as WCATSWPF.ViewModel.Mine.AccountCreditCompactView)
                                .SelectionManager
                                .GetSelectedItems<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>()
                                .ToList();
                    if (selectedCompactView != null && selectedCompactView.Count > 0)
                    {
                        ret = ret;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// Starts one algorithm per batch of up to _maxCptCnt checked compacts, sharing TargetQty
        /// across batches, and commits each batch's compact ids after its instance starts. Batches
        /// run one after another: each waits for its start callback before the next begins.
        /// </summary>
        void StartBatchAlgoClosePosition()
        {
            // A local copy of TargetQty is used up batch by batch; the property itself is not
            // changed here.
            int targetQty = TargetQty;
            int selectCompactCount = 0;
            List<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel> selectedCompactView = new List<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>();

            if (SelectedOperateType.OperateType == "MQHQ")
            {
                selectedCompactView = (CreditSecuCompactsView as WCATSWPF.ViewModel.Mine.AccountCreditCompactView)
                                .SelectionManager
                                .GetSelectedItems<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>()
                                .ToList();
            }
            else if (SelectedOperateType.OperateType == "MQHK")
            {
                selectedCompactView = (CreditAssetCompactsView as WCATSWPF.ViewModel.Mine.AccountCreditCompactView)
                                .SelectionManager
                                .GetSelectedItems<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>().ToList();
            }
            if (selectedCompactView != null)
            {
                selectCompactCount = selectedCompactView.Count();
            }

            int compactLoopCount = 0;//计算有多少批合约平仓

            // With no checked compacts nothing starts and the selection is not reset.
            if (selectCompactCount == 0)
            {
                return;
            }

            // Batch count is the selection size divided by 50, rounded up: 120 compacts give 2
            // with 20 left over, so 3 batches, while exactly 100 give 2.
            compactLoopCount = ((selectCompactCount % _maxCptCnt) > 0) ? (selectCompactCount / _maxCptCnt + 1) : (selectCompactCount / _maxCptCnt);

            for (int i = 0; i < compactLoopCount; ++i)
            {
                AutoResetEvent autoEvent = new AutoResetEvent(false);
                int qty = 0;
                // Every batch holds 50 compacts except the last, which takes the rest: 120
                // compacts give 50, 50 and 20.
                int cptLen = ((selectCompactCount - (i * _maxCptCnt)) >= _maxCptCnt) ? _maxCptCnt : (selectCompactCount - (i * _maxCptCnt));
                string compactId = string.Empty;
                List<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel> selectCompactList = new List<WCATSWPF.ViewModel.Mine.AccountCreditCompactViewModel>();

                for (int j = 0; j < cptLen; ++j)
                {
                    compactId += selectedCompactView[j + i * _maxCptCnt].Compact_id + ",";
                    selectCompactList.Add(selectedCompactView[j + i * _maxCptCnt]);
                }

                // Each batch's quantity comes from its own compacts: owed money converted to
                // shares for MQHK, summed compact amounts for MQHQ.
                if (SelectedOperateType.OperateType == "MQHK")
                {
                    qty = ConvertSelectedAssetCompactsQty(selectCompactList);
                }
                else if(SelectedOperateType.OperateType == "MQHQ")
                {
                    selectCompactList.ForEach(x =>
                    {
                        qty += Convert.ToInt32(x.Real_compact_amount);
                    });
                }

                // The batches share the local target. Example: a target of 1000 with batch
                // quantities 600, 600 and 300 sends 600, then 400 (capped, target now 0), then 0,
                // which ends the loop. With a single batch the whole target is sent, whatever its
                // compacts add up to.
                if (qty > targetQty)
                {
                    qty = targetQty;
                    targetQty = 0;
                }
                else
                {
                    if (compactLoopCount == 1)
                    {
                        qty = targetQty;
                    }
                    targetQty -= qty;
                }

                //如果目标数量 小于最小单位 会变到0  所以不启动算法 
                if (qty <= 0)
                {
                    break;
                }

                compactId = compactId.TrimEnd(',');
                // The add view model gets account, account type, symbol, this batch's quantity and
                // the operate type's Entrust_bs as trade side, plus the shared AlgoParam and the
                // CreditAlgoClose type.
                CreditAlgoCloseAddViewModel vm = new CreditAlgoCloseAddViewModel(new Dictionary<string, string>() 
                                                                                    { 
                                                                                        { "account", ClosePositionAccount.Account }, 
                                                                                        { "accountType", ClosePositionAccount.AcctType }, 
                                                                                        { "symbolFull", SelectedSymbol.FullSymbol }, 
                                                                                        { "targetQty", qty.ToString()  }, 
                                                                                        { "tradeSide", SelectedOperateType.Entrust_bs } //标识结算 内容 
                                                                                    }, AlgoParam, "CreditAlgoClose");//标识算法类型 
                if (vm != null)
                {
                    // The StartAlgo callback receives success and the new instance id; on success
                    // this batch's compact ids and cash group are committed, otherwise the id text
                    // is shown as the error.
                    vm.StartAlgo(new Action<bool, string>((ret, instanceId) =>
                    {
                        if (ret && instanceId.Length > 0)
                        {
                            //交易账户 “交易账户”-对应的接口acct上送客户账户 
                            //账户类型 “账户类型”- 对应的接口acctType 默认值160：代表融资融券平仓账户 
                            //算法id “算法类型” algoId 客户可以自定义 
                            //算法实例id “算法类型” algoInstanceId 客户可以自定义 
                            //股东账户 “股东账户”-对应的接口stockAccount上送客户证券账户 
                            //合约编号用艼分割“合约编号”-对应的接口compactIdStr 客户自行选择 
                            //现金组属性"cashgroupProp用艼区分合约类型

                            CATSBizManager_CSharp.CommitAlgoInstanceParamReq reqCommit = new CATSBizManager_CSharp.CommitAlgoInstanceParamReq();
                            reqCommit.acct = ClosePositionAccount.Account;//交易账户 
                            reqCommit.acctType = ClosePositionAccount.AcctType;// 融资融券平仓
                            reqCommit.algoId = AlgoParam.AlgoId;//算法类型
                            reqCommit.algoInstanceId = instanceId;//算法实例
                            reqCommit.stockAccount = "";
                            // Only this batch's ids are committed, comma separated.
                            reqCommit.compactIdStr = compactId;
                            reqCommit.cashgroupProp = "";
                            // cashgroupProp stays empty unless the compact type is a key of
                            // CreditAlgoCloseCompactType2Soucre; the value then comes from
                            // CreditAlgoCloseCompactType2Cashgroup.
                            if (WConst.CreditAlgoCloseCompactType2Soucre.ContainsKey(SelectedCompactType.CompactType))
                            {
                                reqCommit.cashgroupProp = WConst.CreditAlgoCloseCompactType2Cashgroup[SelectedCompactType.CompactType];
                            }

                            // Commit failures are shown on the UI thread; a successful commit
                            // shows nothing.
                            WCATSWPF.CATSAdapter.CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(reqCommit, (retCommit, retmsg) =>
                            {
                                if (!retCommit)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + retmsg, ResourcesHelper.GetResource("Res_Remind", null), true);
                                    }));

                                }
                                
                            });

                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + instanceId, ResourcesHelper.GetResource("Res_Remind", null), true);
                            }));
                        }
                    
                    // Set after either outcome, so a failed start does not keep later batches from
                    // being tried.
                    autoEvent.Set();
                }), false, "");

                    // Blocks the calling thread until this batch's start callback has run.
                    autoEvent.WaitOne();
                }
            }
            // Resets after the loop, including the operate type; a loop that ended early on a zero
            // quantity also resets here.
            ResetSelectedParam();
        }

        /// <summary>
        /// Starts one algorithm for the whole TargetQty. On success it commits the account,
        /// instance id and, for MQCK, the chosen stock account and the HYBH compact id string from
        /// WConst; other operate types send an empty stock account and compact ids. The choices are
        /// reset after either result.
        /// </summary>
        void StartSingleAlgoClosePosition()
        {
            CreditAlgoCloseAddViewModel vm = new CreditAlgoCloseAddViewModel(new Dictionary<string, string>() 
                    { 
                        { "account", ClosePositionAccount.Account }, 
                        { "accountType", ClosePositionAccount.AcctType }, 
                        { "symbolFull", SelectedSymbol.FullSymbol }, 
                        { "targetQty", TargetQty.ToString() }, 
                        { "tradeSide", SelectedOperateType.Entrust_bs } //标识结算 内容 
                    }, AlgoParam, "CreditAlgoClose");//标识算法类型 
            
            if (vm != null)
            {
                vm.StartAlgo(new Action<bool, string>((ret, instanceId) =>
                {
                    if (ret && instanceId.Length > 0)
                    {
                        //交易账户 “交易账户”-对应的接口acct上送客户账户 
                        //账户类型 “账户类型”- 对应的接口acctType 默认值160：代表融资融券平仓账户 
                        //算法id “算法类型” algoId 客户可以自定义 
                        //算法实例id “算法类型” algoInstanceId 客户可以自定义 
                        //股东账户 “股东账户”-对应的接口stockAccount上送客户证券账户 
                        //合约编号用艼分割“合约编号”-对应的接口compactIdStr 客户自行选择 
                        //现金组属性"cashgroupProp用艼区分合约类型

                        CATSBizManager_CSharp.CommitAlgoInstanceParamReq reqCommit = new CATSBizManager_CSharp.CommitAlgoInstanceParamReq();
                        reqCommit.acct = ClosePositionAccount.Account;

                        reqCommit.acctType = ClosePositionAccount.AcctType;
                        reqCommit.algoId = AlgoParam.AlgoId;
                        reqCommit.algoInstanceId = instanceId;
                        reqCommit.stockAccount = "";
                        reqCommit.compactIdStr = "";
                        reqCommit.cashgroupProp = "";
                        // Only MQCK sends a stock account; validity requires one for MQCK before
                        // the command starts.
                        if (SelectedOperateType.OperateType == "MQCK")
                        {
                            reqCommit.stockAccount = SelectedStockAccount.StockAccount;
                            reqCommit.compactIdStr = WConst.CreditAlgoCloseCompactTypeMap["HYBH"];
                        }

                        if (WConst.CreditAlgoCloseCompactType2Soucre.ContainsKey(SelectedCompactType.CompactType))
                        {
                            reqCommit.cashgroupProp = WConst.CreditAlgoCloseCompactType2Cashgroup[SelectedCompactType.CompactType];
                        }

                        WCATSWPF.CATSAdapter.CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(reqCommit, (retCommit, retmsg) =>
                        {
                            if (!retCommit)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + retmsg, ResourcesHelper.GetResource("Res_Remind", null), true);
                                }));
                            }
                        });

                        // The reset follows the commit request without waiting for its reply.
                        ResetSelectedParam();
                    }
                    else
                    {
                        ResetSelectedParam();

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + instanceId, ResourcesHelper.GetResource("Res_Remind", null), true);
                        }));
                    }
                }), false, "");
            }
        }

        ICommand _ExecuteCommand;
        public ICommand ExecuteCommand
        {
            get
            {
                if (_ExecuteCommand == null)
                {
                    // Runs validity again, asks the server whether the client applied for payoff,
                    // asks the user to confirm, then starts the batch path for ZDGH outside MQCK
                    // and the single path otherwise.
                    _ExecuteCommand = new Common.RelayCommand(async param =>
                    {
                        if (!CheckOrderParamIsValid())
                        {
                            return;
                        }

                        //检查借出人是否申请提前偿还
                        var retCheckPayoff = await WCATSWPF.CATSAdapter.CATSCreditClosePositionAdapter.CheckDrdtPayoff(ClosePositionAccount.Account);
                        // Only retVal is read; a false value stops the start with a message.
                        if (retCheckPayoff.retVal == false)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheClientDidNotApplyForALiquidationOrder"), true);
                            return;
                        }

                        //询问是否真的确认启动算法
                        if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmStartAlgorithm"), ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.YesNo, true, false) != MessageBoxResult.Yes)
                        {
                            return;
                        }

                        IsSubmitting = true;

                        // The MQCK test comes first, so the null order type of MQCK is never read;
                        // outside MQCK, validity has already required an order type.
                        if (SelectedOperateType.OperateType != "MQCK" && SelectedOrderType.OrderType == "ZDGH") //自动归还
                        {
                            StartBatchAlgoClosePosition();
                        }
                        else
                        {
                            StartSingleAlgoClosePosition();
                        }
                    });
                }

                return _ExecuteCommand;
            }
        }

        #endregion 算法
    }
}
