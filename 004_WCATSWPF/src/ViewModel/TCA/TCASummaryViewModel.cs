/*
 * Drives the TCA summary screen, where the user picks grouping fields and a date or date range,
 * then queries slippage statistics into SummaryGrid. Each grouping slot in SelectedGroupFields is
 * a collection view of the candidates; its current item is the chosen field, which _FieldsMap
 * turns into the name sent in the request. QuerySlippageSummary validates the slots and dates,
 * sets IsQuerying, and calls the TCA manager asynchronously; the callback fills the grid on the UI
 * thread and clears IsQuerying. While IsQuerying is true the query command cannot execute. A
 * double-click on a summary row copies the dates and the row's grouping values into the detail
 * tab's view model, selects that tab and runs its query.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System.ComponentModel;

namespace WCATSWPF.ViewModel.TCA
{
    /// <summary>
    /// TCA绩效展示-View-model,有分组功能
    /// </summary>
    public class TCASummaryViewModel : CloseFloatableViewModel
    {
        #region Public Properties
        // 分组字段常量：CATS账户
        private static readonly string _GroupField_CatsAcct = "CATSACCT";

        // 分组字段常量：AlgoID
        private static readonly string _GroupField_AlgoID = "ALGOID";
        // 分组字段常量：交易账户类型
        private static readonly string _GroupField_AcctType = "ACCTTYPE";
        // 分组字段常量：交易账户
        private static readonly string _GroupField_Acct = "ACCT";

        // 分组字段常量 显示名称
        private static string _GroupFieldCn_CatsAcct => "Res_CATSAccount";
        private static string _GroupFieldCn_AlgoID => "Res_AlgorithmID";
        private static string _GroupFieldCn_AcctType => "Res_TradingAccountType";
        private static string _GroupFieldCn_Acct => "Res_TradingAccount";
        /// <summary>
        /// 所属的TabFrameVM
        /// </summary>
        public TCAFrameViewModel TabParentObject { get; set; }

        /// <summary>
        /// Backing fields for the date controls. _IsStartDayToEndDayChecked defaults to false, and
        /// nothing here keeps it opposite to IsSingleDayChecked; the query branches only on
        /// IsSingleDayChecked.
        /// </summary>
        private bool _IsStartDayToEndDayChecked;
        private DateTime _SingleDate;
        private DateTime _StartDate;
        private DateTime _EndDate;



        /// <summary>
        /// True means the query uses SingleDate for both ends of the range, false means StartDate
        /// to EndDate. The value is also copied to the detail view model on double-click.
        /// </summary>
        public bool IsSingleDayChecked
        {
            get => _IsSingleDayChecked;
            set
            {
                if (_IsSingleDayChecked != value)
                {
                    _IsSingleDayChecked = value;
                    OnPropertyChanged("IsSingleDayChecked");
                }
            }
        }


        public bool IsStartDayToEndDayChecked
        {
            get => _IsStartDayToEndDayChecked;
            set
            {
                if (_IsStartDayToEndDayChecked != value)
                {
                    _IsStartDayToEndDayChecked = value;
                    OnPropertyChanged("IsStartDayToEndDayChecked");
                }
            }
        }

        /// <summary>
        /// Like the other date properties, raises PropertyChanged only when the value changes. The
        /// query reads it only in single-day mode.
        /// </summary>
        public DateTime SingleDate
        {
            get => _SingleDate;
            set
            {
                if (_SingleDate != value)
                {
                    _SingleDate = value;
                    OnPropertyChanged("SingleDate");
                }
            }
        }

        public DateTime StartDate
        {
            get => _StartDate;
            set
            {
                if (_StartDate != value)
                {
                    _StartDate = value;
                    OnPropertyChanged("StartDate");
                }
            }
        }

        public DateTime EndDate
        {
            get => _EndDate;
            set
            {
                if (_EndDate != value)
                {
                    _EndDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }

        // 分组字段列表 因为要绑定到UI，种种原因使用了 ObservableCollection<ICollectionView>
        public ObservableCollection<ICollectionView> SelectedGroupFields { get; private set; } = new ObservableCollection<ICollectionView>();

        /// <summary>
        /// 分组候选字段列表
        /// </summary>
        public ObservableCollection<string> CandidateGroupFields { get; private set; } = new ObservableCollection<string>();

        /// <summary>
        /// Maps each display key, as stored in CandidateGroupFields, to the field name the TCA
        /// request and the result rows use. Any string added to CandidateGroupFields needs an entry
        /// here, because QuerySlippageSummary looks up selected items with the indexer.
        /// </summary>
        private Dictionary<string, string> _FieldsMap = new Dictionary<string, string>
            {
                {_GroupFieldCn_CatsAcct, _GroupField_CatsAcct },
                {_GroupFieldCn_AlgoID, _GroupField_AlgoID },
                {_GroupFieldCn_AcctType, _GroupField_AcctType },
                {_GroupFieldCn_Acct, _GroupField_Acct },
            };

        #endregion

        #region 构造函数

        /// <summary>
        /// construct instance
        /// </summary>
        public TCASummaryViewModel()
        {
            // By default both the single date and the end of the range are the current moment. The
            // range starts ten days earlier, which stays within the 31-day limit the query
            // enforces.
            SingleDate = EndDate = DateTime.Now;

            StartDate = DateTime.Now.AddDays(-10);

            // The order of these adds is the order in which each new grouping slot offers its
            // candidates.
            CandidateGroupFields.Add(_GroupFieldCn_CatsAcct);
            CandidateGroupFields.Add(_GroupFieldCn_AlgoID);
            CandidateGroupFields.Add(_GroupFieldCn_AcctType);
            CandidateGroupFields.Add(_GroupFieldCn_Acct);

            // Double-clicking a grid row opens the detail tab filtered by that row.
            SummaryGrid.DoubleClickedEvent += SummaryGrid_DoubleClickedEvent;

            // Keeps the add button's visibility in step with the number of slots.
            SelectedGroupFields.CollectionChanged += SelectedGroupFields_CollectionChanged;
        }

        #endregion

        /// <summary>
        /// 是否在查询统计信息
        /// </summary>
        private bool _IsQuerying = false;

        private void SelectedGroupFields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // There are four candidates, so the add button hides once four slots exist and shows
            // again when one is removed. It starts visible with zero slots.
            IsShowAddButton = SelectedGroupFields.Count < 4;
        }
        /// <summary>
        /// Expects obj to be a result row exposed as IDictionary&lt;string, object&gt;. If it is
        /// anything else, all four filters stay empty strings. If there is no parent frame, nothing
        /// happens.
        /// </summary>
        public void SummaryGrid_DoubleClickedEvent(object obj)
        {
            if (TabParentObject == null) return;
            // A row only has columns for the fields it was grouped by, so a missing key or a null
            // value leaves that filter as an empty string.
            var row = obj as IDictionary<string, object>;

            // 查找出当前Grid行的数据 组装给明细界面

            string catsAcct = "";
            string algoId = "";
            string acctType = "";
            string acct = "";

            if (row != null)
            {
                if (row.ContainsKey("CATSACCT"))
                {
                    catsAcct = row["CATSACCT"] != null ? row["CATSACCT"].ToString() : string.Empty;
                }

                if (row.ContainsKey("ALGOID"))
                {
                    algoId = row["ALGOID"] != null ? row["ALGOID"].ToString() : string.Empty;
                }
                if (row.ContainsKey("ACCT"))
                {
                    acct = row["ACCT"] != null ? row["ACCT"].ToString() : string.Empty;
                }
                if (row.ContainsKey("ACCTTYPE"))
                {
                    acctType = row["ACCTTYPE"] != null ? row["ACCTTYPE"].ToString() : string.Empty;
                }

            }

            // 寻找绩效详情页面Tab
            TabHeaderedContentViewModel tvm = TabParentObject.Tabs.FirstOrDefault(a => a.DisplayName.Equals("Res_PerformanceDetails")) as TabHeaderedContentViewModel;

            // 设置选中的Tab项
            if (tvm != null)
            {
                // The detail tab is located by matching its DisplayName to the resource key. If no
                // tab matches, the double-click has no effect.
                TabParentObject.SelectedTab = tvm;

                if (tvm.Content != null)
                {
                    // 设置明细wpf中的参数
                    var detailVM = tvm.Content as TCADetailViewModel;
                    if (detailVM != null)
                    {
                        // Copies the current values of the date controls, which may have changed
                        // since the displayed summary was queried, along with the row's grouping
                        // values.
                        detailVM.IsSingleDayChecked = IsSingleDayChecked;
                        detailVM.SingleDate = SingleDate;
                        detailVM.StartDate = StartDate;
                        detailVM.EndDate = EndDate;
                        detailVM.CatAcct = catsAcct;
                        detailVM.AlgoId = algoId;
                        detailVM.Acct = acct;
                        detailVM.AcctType = acctType;

                        // 给明细界面发送查询指令
                        detailVM.QuerySlippageDetailCommand.Execute(true);
                    }
                }
            }

        }

        /// <summary>
        /// Adds a new grouping slot whose list holds only candidates not yet chosen in other slots.
        /// For example, if slots already hold the CATS account and the algorithm ID, the new slot
        /// offers only the two account-related keys. Slots created earlier keep their full lists,
        /// so two slots can still end up with the same field; the query catches that case. When
        /// nothing is left, a reminder is shown instead.
        /// </summary>
        public ICommand AppendGroupFieldCommand
        {
            get
            {
                if (_AppendGroupFieldCommand == null)
                {
                    _AppendGroupFieldCommand = new RelayCommand(
                        param =>
                        {
                            // A slot counts as chosen only through its current item. A null or
                            // empty current item is ignored.
                            List<string> selectedFields = SelectedGroupFields
                                .Select(x => x.CurrentItem as string)
                                .Where(x => !string.IsNullOrEmpty(x))
                                .ToList();

                            List<string> candidates = CandidateGroupFields
                                .Where(x => !selectedFields.Contains(x))
                                .ToList();

                            if (candidates.Count > 0)
                            {
                                // Wrapping the list in a view lets the UI bind the slot's
                                // selection to the view's current item.
                                var cvs = new ListCollectionViewEx(candidates);
                                SelectedGroupFields.Add(cvs);
                            }
                            else
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AllGroupingTypesAreAlreadyAdded"),
                                    ResourcesHelper.GetResource("Res_Remind"), true);
                            }
                        }
                    );
                }
                return _AppendGroupFieldCommand;
            }
        }
        private ICommand _AppendGroupFieldCommand;



        /// <summary>
        /// The command parameter must be the slot's view itself. Anything else is ignored. Removing
        /// a slot raises CollectionChanged, which can make the add button visible again.
        /// </summary>
        public ICommand RemoveGroupFieldCommand
        {
            get
            {
                if (_RemoveGroupFieldCommand == null)
                {
                    _RemoveGroupFieldCommand = new RelayCommand(
                        param =>
                        {
                            var cvs = param as ICollectionView;
                            if (cvs == null)
                            {
                                return;
                            }

                            SelectedGroupFields.Remove(cvs);
                        }
                    );
                }
                return _RemoveGroupFieldCommand;
            }
        }
        private ICommand _RemoveGroupFieldCommand;
        public override int LayoutRegionCount
        {
            // One region holds the query conditions and the other holds the result list.
            get { return 2; }
            // 布局位置：(1) 查询条件  (2) 查询结果列表
        }

        public bool IsShowAddButton
        {
            get { return isShowAddButton; }
            set
            {
                if (isShowAddButton != value)
                {
                    isShowAddButton = value;
                    OnPropertyChanged("IsShowAddButton");
                }
            }
        }

        private bool isShowAddButton = true;

        /// <summary>
        /// 绩效展示列表的view-model
        /// </summary>
        public TCADataGridViewModel SummaryGrid { get; private set; } = new TCADataGridViewModel();
        /// <summary>
        /// 查询
        /// </summary>
        public bool IsQuerying
        {
            get { return _IsQuerying; }
            set
            {
                if (_IsQuerying != value)
                {
                    _IsQuerying = value;
                    OnPropertyChanged("IsQuerying");

                    // Forces WPF to re-evaluate CanExecute, so the query button disables or
                    // re-enables as soon as the flag flips, including when it is cleared from the
                    // async callback.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// from CheckBox(单日)
        /// </summary>
        bool _IsSingleDayChecked = true;

        /// <summary>
        /// 查询
        /// </summary>
        public ICommand QuerySlippageSummaryCommand
        {
            get
            {
                if (_QuerySlippageSummaryCommand == null)
                {
                    // The CanExecute check !IsQuerying stops a second request from starting while
                    // one is still pending.
                    _QuerySlippageSummaryCommand = new RelayCommand(
                        param =>
                        {
                            QuerySlippageSummary();
                        },
                        param => !IsQuerying
                    );
                }
                return _QuerySlippageSummaryCommand;
            }
        }
        private ICommand _QuerySlippageSummaryCommand;


        /// <summary>
        /// Validates the grouping slots, then the dates, and sends the request only if both pass.
        /// Each validation failure shows a reminder and returns with IsQuerying untouched.
        /// </summary>
        private void QuerySlippageSummary()
        {

            try
            {
                // 查询条件校验
                List<string> groupFields = new List<string>();
                {
                    // 请求参数：分组字段
                    // (1) 分组字段必须在 CATS账户、AlgoID、交易账户类型、交易账户 中选取
                    // (2) 不允许重复
                    // (3) 所选字段不允许有空值

                    groupFields.AddRange(
                        SelectedGroupFields
                        .Select(x => x.CurrentItem as string)
                        .Where(x => !string.IsNullOrEmpty(x))
                        .Select(x => _FieldsMap[x])//分组字段中文名  转换成TCA所需名字
                        .ToList()
                    );

                    // HashSet.Add returns false on a repeat. For example, two slots both set to
                    // the algorithm ID produce "ALGOID" twice, so the loop stops at the second one
                    // and the request is not sent.
                    bool theSameExisted = false;
                    var batch_set = new HashSet<string>();
                    foreach (var item in groupFields)
                    {
                        if (!batch_set.Add(item))
                        {
                            theSameExisted = true;
                            break;
                        }
                    }
                    if (theSameExisted)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSameGroupingTypeExistsPleaseSelectAgain"),
                                    ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                }
                // 请求参数：查询时间范围
                DateTime startTime;
                DateTime endTime;
                // In single-day mode both ends are the same day, so no order or length check is
                // needed.
                if (IsSingleDayChecked)
                {
                    startTime = SingleDate;
                    endTime = SingleDate;
                }
                else
                {
                    startTime = StartDate;
                    endTime = EndDate;
                    if (endTime < startTime)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheStartTimeCannotBeGreaterThanTheEndTime"),
                                    ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    // 查询时间范围区间长度最大31天，即开始时间离结束时间31天
                    if (startTime < endTime.AddDays(-31))
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_QueryIntervalCanTBeGreaterThan31Days"),
                                    ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                }
                // Set only after validation passes, so the command stays enabled when validation
                // fails.
                IsQuerying = true;
                // Dates are sent as integers built from their yyyyMMdd text, so the time of day is
                // dropped.
                TCAClientBizManager.BizInstance.GetCatsTcaManager().QuerySlippageSummary(TCAUtils.CatsAcct, TCAUtils.Role,
                    ExtensionMethods.ToInt(startTime.ToString("yyyyMMdd"), -1), ExtensionMethods.ToInt(endTime.ToString("yyyyMMdd"), -1),
                    groupFields, (CRetVal<CommonTcaFuncResp> cb) =>
                    {
                        // The callback can arrive off the UI thread. BeginInvoke moves the grid
                        // update and the IsQuerying reset to the dispatcher, because both are
                        // bound to the view.
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            if (cb.nRetCode == (int)CATSBizErrCode.CATSBIZ_OK)
                            {
                                // 填充表格
                                SummaryGrid.FillData(cb.retVal);
                            }
                            else
                            {
                                MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_FailedToQueryTCASummaryInformation")}({cb.nRetCode})：{cb.sErrorMsg}",
                                    ResourcesHelper.GetResource("Res_Remind"), true);
                            }
                            // Cleared on both success and failure, which re-enables the query
                            // command.
                            IsQuerying = false;
                        });
                    }
                );
            }
            catch (CATSBizException bizex)
            {
                // Only CATSBizException is caught here. Clearing IsQuerying makes the command
                // usable again after the synchronous call throws.
                WHelper.AppendEventLog(LogLevel.Error, "QuerySlippageSummary exception: " + bizex.Message);
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AbnormalQueryOfTCASummaryInformation") + bizex.Message,
                                    ResourcesHelper.GetResource("Res_Remind"), true);
                IsQuerying = false;
            }
        }

    }
}
