/*
 * Loads and holds the per-day filled quantities of a GYBB strategy for one account and symbol, for
 * display in a history window. The constructor wraps the row collection in a view tied to a shared
 * lock, then starts the server query without waiting. When the reply arrives, the rows are
 * replaced with GYBBHisFilledQtyDetailEx records that add symbol, name and account to each date
 * and quantity.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.ObjectModel;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.GYBB;
/// <summary>
/// 查看执行记录
/// </summary>
public class GYBBHisRecordViewModel : CloseableViewModel
{
    /// <summary>
    /// Static, so every history view created here synchronises on the same lock object.
    /// </summary>
    public static readonly object ViewLock = new();
    /// <summary>
    /// Also static, so the clear and refill of rows is serialised across all instances.
    /// </summary>
    private static readonly object QueryHisFilledQtyDetailLock = new();
    private SyncNeedListCollecitonView collectionView;
    public SyncNeedListCollecitonView CollctionView { get => collectionView; set { if (collectionView != value) { collectionView = value; OnPropertyChanged(nameof(CollctionView)); } } }
    public ObservableCollection<GYBBHisFilledQtyDetailEx> GYBBHisFilledQtyDetailExRspDataSource { get => _GYBBHisFilledQtyDetailExRspDataSource; set { if (_GYBBHisFilledQtyDetailExRspDataSource != value) { _GYBBHisFilledQtyDetailExRspDataSource = value; OnPropertyChanged(nameof(GYBBHisFilledQtyDetailExRspDataSource)); } } }
    private ObservableCollection<GYBBHisFilledQtyDetailEx> _GYBBHisFilledQtyDetailExRspDataSource = new();

    #region 构造函数
    public GYBBHisRecordViewModel(string acctType, string acct, string symbol, string type, int beginDate, int endDate, string status)
    {
        // The view is created before the query starts, so it is in place when the rows arrive.
        CollctionView = SyncNeedListCollecitonView.SafeCreateView(_GYBBHisFilledQtyDetailExRspDataSource, ViewLock);
        GYBBQueryHisFilledQtyDetail(acctType, acct, symbol, type, beginDate, endDate, status);
    }
    /// <summary>
    /// async void: the constructor returns at once, and a failure is reported only by log entry and
    /// message box.
    /// </summary>
    private async void GYBBQueryHisFilledQtyDetail(string acctType, string acct, string symbol, string type, int beginDate, int endDate, string status)
    {
        var ret = await CATSAwaitAdapter.GYBBQueryHisFilledQtyDetail(acctType, acct, symbol, type, beginDate, endDate, status);
        if (ret != null && ret.nRetCode == (int)ErrorCode.ECODE_SUCCESS)
        {
            lock (QueryHisFilledQtyDetailLock)
            {
                // Old rows are cleared first, so the list shows only this reply; an empty reply
                // leaves it empty.
                GYBBHisFilledQtyDetailExRspDataSource.Clear();
                ret?.retVal.ForEach(p =>
                {
                    var gybbHisFilledQtyDetailEx = new GYBBHisFilledQtyDetailEx();
                    gybbHisFilledQtyDetailEx.Symbol = symbol;
                    gybbHisFilledQtyDetailEx.AcctType = acctType;
                    gybbHisFilledQtyDetailEx.Acct = acct;
                    // Symbol, account and name come from the request, so they are the same on
                    // every row.
                    gybbHisFilledQtyDetailEx.SymbolName = WHelper.GetCommodityName(symbol);
                    gybbHisFilledQtyDetailEx.date = p.date;
                    gybbHisFilledQtyDetailEx.filledQty = p.filledQty;
                    GYBBHisFilledQtyDetailExRspDataSource.Add(gybbHisFilledQtyDetailEx);
                });
            }
        }
        else
        {
            Helper.WHelper.AppendEventLog(LogLevel.Error, $"GYBBQueryHisFilledQty Fail:{ret?.nRetCode}-{ret?.sErrorMsg}");
            MessageBoxUtils.WPFMessageBox.Show($"Query Fail:{ret?.nRetCode}-{ret?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"));
        }
    }
    #endregion
}
/// <summary>
/// Adds the request details to each row; these properties start null until filled.
/// </summary>
public class GYBBHisFilledQtyDetailEx : GYBBHisFilledQtyDetail
{
    /// <summary>
    /// 代码
    /// </summary>
    public string Symbol { get; set; } = default!;
    /// <summary>
    /// 名称
    /// </summary>
    public string SymbolName { get; set; } = default!;
    /// <summary>
    /// 账户
    /// </summary>
    public string Acct { get; set; } = default!;
    /// <summary>
    /// 账户类型
    /// </summary>
    public string AcctType { get; set; } = default!;
}
