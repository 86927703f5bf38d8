/*
 * Import target kind and order status for the trade service. Values 0 to 5 match OrderStatus, but
 * 6 here is NewAndPartialFilled where OrderStatus has NotAccepted.
 */
namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    /// <summary>
    /// 导入目标类型
    /// </summary>
    public enum TradeSvcImportTargetType
    {
        Qty = 0,
        Amt = 1
    }

    /// <summary>
    /// 订单状态
    /// </summary>
    public enum TradeSvcOrderStatus
    {
        New = 0,
        PartialFilled = 1,
        Filled = 2,
        PartialCanceled = 3,
        Canceled = 4,
        Reject = 5,
        NewAndPartialFilled = 6
    }
}
