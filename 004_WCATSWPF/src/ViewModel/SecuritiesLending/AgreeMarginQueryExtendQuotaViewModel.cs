/*
 * Queries the extension quota for one agreement-margin contract and exposes the returned rows for
 * display. The constructor first wraps the observable collection in a lock-guarded view, then
 * starts an asynchronous query. The query uses the account type, fund account, contract number,
 * stock code and exchange type of the passed compact model. On success the collection is refilled
 * in place; on failure an error is logged and a message box is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMarginQueryExtendQuotaViewModel : CloseableViewModel
    {
        /// <summary>
        /// Passed to SafeCreateView together with the collection, so the view and this object share
        /// the same lock instance.
        /// </summary>
        public object ViewLock { get; private set; } = new object();
        //转换成线程安全的视图展示类
        private SyncNeedListCollecitonView collectionView;
        public SyncNeedListCollecitonView CollctionView
        {
            get => collectionView;
            set
            {
                if (collectionView != value)
                {
                    collectionView = value;
                    OnPropertyChanged(nameof(CollctionView));
                }
            }
        }
        private ObservableCollection<AgreeMarginExtendQuotaViewModel> _ExtendQuotaRspDataSource = new();
        public ObservableCollection<AgreeMarginExtendQuotaViewModel> ExtendQuotaRspDataSource
        {
            get => _ExtendQuotaRspDataSource;
            set
            {
                if (_ExtendQuotaRspDataSource != value)
                {
                    _ExtendQuotaRspDataSource = value;
                    OnPropertyChanged(nameof(ExtendQuotaRspDataSource));
                }
            }
        }

        public AgreeMarginQueryExtendQuotaViewModel(AgreeMarginCompactViewModel ForwardMod)
        {
            // The view is built over the backing field, so it observes only this collection
            // instance; assigning a new one through the setter would not re-create the view.
            CollctionView = SyncNeedListCollecitonView.SafeCreateView(_ExtendQuotaRspDataSource, ViewLock);
            // A null model skips the query and leaves the list empty.
            if (ForwardMod != null)
            {
                this.QueryExtendQuota(ForwardMod);
            }
        }
        /// <summary>
        /// async void: the constructor does not wait on this, so the instance is returned before
        /// any rows arrive.
        /// </summary>
        private async void QueryExtendQuota(AgreeMarginCompactViewModel ForwardMod)
        {
            // 调用 Adapter 方法
            var result = await CATSAwaitAdapter.QueryAgreeMarginExtendQuota(ForwardMod.AcctType, ForwardMod.FundAccount, ForwardMod.CompactNo, ForwardMod.StockCode, ForwardMod.ExchangeType);
            if (result != null && result.nRetCode == 0)
            {
                // Clear then AddRange refills the same collection instance, so the view keeps
                // observing it.
                this.ExtendQuotaRspDataSource.Clear();
                this.ExtendQuotaRspDataSource.AddRange(result?.retVal);
            }
            else
            {
                // Reached when the result is null or nRetCode is non-zero; with a null result the
                // code and message interpolate as empty text.
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0019 message query error : {result?.nRetCode}-{result?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($"展期配额查询失败:[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

    }

}
