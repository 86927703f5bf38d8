/*
 * Loads the upstream contract records for the account type, account and contract number given at
 * construction, using CATSAwaitAdapter.QueryDirectTradingUpStreamCompactQry, and exposes them
 * through RspDataSource and a collection view built over it. The load starts from OnLoad. Before
 * each returned TargetUpstreamCompactInfo is added, it gets readable status and source-type texts
 * from the static lookups on that class. A null or failed response shows a message box and keeps
 * the rows already shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 双边协商划出展期复合请求
    /// </summary>
    public class AgreeMarginTargetUpstreamCompactViewModel : CloseableViewModel
    {
        /// <summary>
        /// The three keys are stored once here and are the only inputs of the query.
        /// </summary>
        public AgreeMarginTargetUpstreamCompactViewModel(string acctType, string acct, string compactNo)
        {
            // The view is built over the _RspDataSource field as it is now. Replacing
            // RspDataSource later through its setter would leave this view on the old collection.
            // The query therefore clears and refills the existing collection instead of swapping
            // it.
            CollctionView = SyncNeedListCollecitonView.SafeCreateView(_RspDataSource, new object());
            CompactNo = compactNo;
            AcctType = acctType;
            Acct = acct;
        }

        protected override void OnLoad(object param)
        {
            // The query is async void, so OnLoad returns at once and the rows appear when the
            // response arrives. No caller can await it or catch its exceptions.
            QueryDirectTradingUpstreamOrdersQry();
        }

        protected async void QueryDirectTradingUpstreamOrdersQry()
        {
            var response = await CATSAwaitAdapter.QueryDirectTradingUpStreamCompactQry(acctType: AcctType,
                                                                                   acct: Acct, compactNo: CompactNo);

            // Success means a non-null response with nRetCode 0. Old rows are cleared only then,
            // so a failed refresh keeps what was already displayed.
            if (response != null && response.nRetCode == 0)
            {
                RspDataSource.Clear();

                // A null retVal with code 0 leaves the list empty. Both texts are filled in before
                // each entry is added, so a row never reaches the collection with its status text
                // unset.
                response?.retVal?.ForEach(p =>
                {
                    p.ExStatusText = TargetUpstreamCompactInfo.GetStatusText(p.ExStatus);
                    p.SourceTypeText = TargetUpstreamCompactInfo.GetSourceTypeText(p.SourceType);
                    RspDataSource.Add(p);
                });
            }
            else
            {
                // With a null response both the code and the message print as empty, giving
                // "查询失败:[]".
                MessageBoxUtils.WPFMessageBox.Show($"查询失败:[{response?.nRetCode}]{response?.sErrorMsg}", ResourcesHelper.GetResource(ResourcesHelper.ResKey.Res_Remind));
            }
        }




        #region 属性
        private string CompactNo { get; set; }


        private SyncNeedListCollecitonView collctionView;
        public SyncNeedListCollecitonView CollctionView
        {
            get
            {
                return collctionView;
            }
            set
            {
                if (collctionView != value)
                {
                    collctionView = value;
                    OnPropertyChanged("CollctionView");
                }
            }
        }

        ObservableCollection<TargetUpstreamCompactInfo> _RspDataSource = new ObservableCollection<TargetUpstreamCompactInfo>();
        public ObservableCollection<TargetUpstreamCompactInfo> RspDataSource
        {
            get
            {
                return _RspDataSource;
            }
            set
            {
                if (_RspDataSource != value)
                {
                    _RspDataSource = value;
                    OnPropertyChanged("RspDataSource");
                }
            }
        }
        private string AcctType { get; set; } = string.Empty;
        private string Acct { get; set; } = string.Empty;


        #endregion

    }

    /// <summary>
    /// 合约展期上游指令实体
    /// </summary>
    public class TargetUpstreamCompactInfo
    {
        /// <summary>
        /// 合约上游合约展期申请状态
        /// </summary>
        //未申请
        public const string NoApply = "0";
        //待上游处理
        public const string WaitUpStreamHandle = "1";
        //上游已展期
        public const string UpStreamHadForward = "2";

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; }

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; }

        public string CsfCompactNo { get; set; }

        /// <summary>
        /// 对方出借人合约编号
        /// </summary>
        public string OppCsfCompactNo { get; set; }


        public string LeftQty { get; set; }

        /// <summary>
        /// 期限（天）
        /// </summary>
        public string Term { get; set; }


        /// <summary>
        /// 合约起始日期
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// 合约到期日期
        /// </summary>
        public string EndDate { get; set; }

        /// <summary>
        /// 来源类型
        /// </summary>
        public string SourceType { get; set; }
        public string SourceTypeText { get; set; }

        /// <summary>
        /// 对方客户名称
        /// </summary>
        public string ClientName { get; set; }

        /// <summary>
        /// 证券公司
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// 对方分配数量
        /// </summary>
        public string AllocateQty { get; set; }

        /// <summary>
        /// 本方分配数量
        /// </summary>
        public string SrcAssignQty { get; set; }


        /// <summary>
        /// 展期数量
        /// </summary>
        public string ExQty { get; set; }

        /// <summary>
        /// 展期期间
        /// </summary>
        public string ExIndex { get; set; }

        /// <summary>
        /// 展期截止日期
        /// </summary>
        public string ExCloseDate { get; set; }

        /// <summary>
        /// 上游状态
        /// </summary>
        public string ExStatus { get; set; }
        public string ExStatusText { get; set; }






        /// <summary>
        /// Maps the three status codes to their labels, for example "2" → "上游已展期". Any other value,
        /// including null, is returned unchanged, so an unknown code still shows its raw text.
        /// </summary>
        public static string GetStatusText(string status)
        {
            switch (status)
            {
                case NoApply: return "未申请";
                case WaitUpStreamHandle: return "待上游处理";
                case UpStreamHadForward: return "上游已展期";
                default: return status;
            }
        }


        /// <summary>
        /// Uses the same pattern for the lender source types "1" to "4". Any other value passes
        /// through as it is.
        /// </summary>
        public static string GetSourceTypeText(string type)
        {

            switch (type)
            {
                case "1": return "自营出借人";
                case "2": return "内部出借人";
                case "3": return "独立出借人";
                case "4": return "外部出借人";
                default: return type;
            }
        }




    }


}
