/*
 * One exported statistics row for a portfolio order: the base statistics plus a remark, a
 * portfolio id and a group status. The constructor leaves Stat null, so it must be assigned before
 * any writer reads it.
 */
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.PortfolioCSVClientTrade
{
    /// <summary>
    /// 执行统计数据格式，用于导出输出
    /// </summary>
    public class PortfolioExecStatisData
    {
        // 基础统计信息
        public CATSBizExecStatisDatas Stat { set; get; }

        // 委托备注
        public string Remark { set; get; }

        // 组合id
        public string PortfolioId { set; get; }

        // 统计数据状态
        public int Status { set; get; }

        public PortfolioExecStatisData()
        {
            Remark = string.Empty;
            PortfolioId = string.Empty;
            Status = 0;
        }
    }
}
