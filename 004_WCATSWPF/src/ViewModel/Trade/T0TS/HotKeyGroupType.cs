using System.ComponentModel;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    //自定义热键的分组类型
    public enum HotKeyGroupType
    {
        /// <summary>
        /// "基本"
        /// </summary>
        [Description("Res_Basic")]
        None,
        /// <summary>
        /// "买入交易指令"
        /// </summary>
        [Description("Res_BuyOrder")]
        Buying,
        /// <summary>
        /// "卖出交易指令"
        /// </summary>
        [Description("Res_SellOrder")]
        Selling,
    }
}
