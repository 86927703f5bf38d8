/*
 * Loads the upstream order records for the account type, account and application number given at
 * construction, using CATSAwaitAdapter.QueryDirectTradingUpstreamOrdersQry. It fills in a status
 * text and a rate text on each TargetUpstreamOrderInfo and exposes the records through
 * RspDataSource and a collection view over it. OnLoad starts the asynchronous query. A successful
 * response replaces the rows, while a null or failed one shows a message box and keeps them.
 */
using System;
using System.Collections.ObjectModel;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 双边协商划出展期上游请求
    /// </summary>
    public class AgreeMarginTargetUpstreamOrderViewModel : CloseableViewModel
    {
        public AgreeMarginTargetUpstreamOrderViewModel(string acctType, string acct, string appNo)
        {
            // The view wraps the _RspDataSource field as it is now, so the rows must be refreshed
            // in place through Clear and Add rather than by assigning a new collection.
            CollctionView = SyncNeedListCollecitonView.SafeCreateView(_RspDataSource, new object());
            AppNo = appNo;
            AcctType = acctType;
            Acct = acct;

        }

        protected override void OnLoad(object param)
        {
            // This call is fire-and-forget: OnLoad returns before the response arrives, and the
            // caller cannot observe the query's exceptions.
            QueryDirectTradingUpstreamOrdersQry();
        }


        #region 属性
        private string AppNo { get; set; }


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

        ObservableCollection<TargetUpstreamOrderInfo> _RspDataSource = new ObservableCollection<TargetUpstreamOrderInfo>();
        public ObservableCollection<TargetUpstreamOrderInfo> RspDataSource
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






        #region 函数

        /// <summary>
        /// 划出方上游指令查询
        /// </summary>
        protected async void QueryDirectTradingUpstreamOrdersQry()
        {

            var response = await CATSAwaitAdapter.QueryDirectTradingUpstreamOrdersQry(acctType: AcctType,
                                                                                       acct: Acct, appNo: AppNo);

            // Only a non-null response with nRetCode 0 clears the old rows. A null retVal on
            // success leaves the list empty.
            if (response != null && response.nRetCode == 0)
            {
                RspDataSource.Clear();

                response?.retVal?.ForEach(p =>
                {
                    p.OrderStatusText = TargetUpstreamOrderInfo.GetTypeText(p.OrderStatus);
                    // The rate is shown as it was received, with two decimals and a percent sign,
                    // and is not multiplied by 100. For example, "3.5" becomes "3.50%".
                    p.RateText = p.Rate.ToDouble().ToString("0.00") + "%";
                    RspDataSource.Add(p);
                });
            }
            else
            {
                // When the response itself is null, both parts are empty and the text reads
                // "查询失败:[]".
                MessageBoxUtils.WPFMessageBox.Show($"查询失败:[{response?.nRetCode}]{response?.sErrorMsg}", ResourcesHelper.GetResource(ResourcesHelper.ResKey.Res_Remind));
            }

        }

        #endregion


    }

    /// <summary>
    /// 上游指令实体
    /// </summary>
    public class TargetUpstreamOrderInfo
    {

        /// <summary>
        /// 合约上游指令请求完成状态
        /// </summary>
        //待成交
        public const string Waitingdeal = "1";

        //已成交
        public const string Haddeal = "2";

        //失败
        public const string Fail = "3";



        public string AppNo { get; set; }


        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; }

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; }


        /// <summary>
        /// 分配数量
        /// </summary>
        public string AllocateQty { get; set; }

        /// <summary>
        /// 期限（天）
        /// </summary>
        public string Term { get; set; }

        /// <summary>
        /// 年（按自然天数）
        /// </summary>
        public string Rate { get; set; }

        /// <summary>
        /// 年（按自然天数）
        /// </summary>
        public string RateText { get; set; }

        /// <summary>
        /// 业务确认书号
        /// </summary>
        public string CbpconferId { get; set; }


        /// <summary>
        /// 指令完成状态
        /// </summary>
        public string OrderStatus { get; set; }
        public string OrderStatusText { get; set; }


        /// <summary>
        /// Maps the completion codes "1", "2" and "3" to their labels. Any other value, including
        /// null, is returned as it is.
        /// </summary>
        public static string GetTypeText(string type)
        {
            switch (type)
            {
                case Waitingdeal: return "待成交";
                case Haddeal: return "已成交";
                case Fail: return "失败";
                default: return type;
            }
        }
    }



}
