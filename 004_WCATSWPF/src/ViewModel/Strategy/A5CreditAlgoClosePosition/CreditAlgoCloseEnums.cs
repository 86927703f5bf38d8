/*
 * Account login outcome, with an initial state valued 2, and whether an import target is quantity
 * or amount.
 */
namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
    /// <summary>
    /// 账号登录结果
    /// </summary>
    public enum AccountLoginResultType
    {
        SUCCESS = 0,
        FALIED = 1,
        INITSTATUS = 2
    }

    /// <summary>
    /// 导入目标类型
    /// </summary>
    public enum CreditAlgoCloseCSVImportTargetType
    {
        Qty = 0,
        Amt = 1
    }
}
