using System;
using System.Windows.Ink;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    /// <summary>
    /// 风险看板类型
    /// </summary>
    public enum OptionHedgeType
    {
        /// <summary>
        /// 账号对冲
        /// </summary>
        AllAccountHedge = 0,
        /// <summary>
        /// 组合对冲
        /// </summary>
        GroupHedge = 1
    }

    /// <summary>
    /// 敞口类型
    /// </summary>
    public enum OptionHedgeCashDeltaType
    {
        /// <summary>
        /// 持仓的敞口
        /// </summary>
        PositionCashDelta = 0,
        /// <summary>
        /// 已对冲的敞口
        /// </summary>
        HedgedCashDelta = 1,
        /// <summary>
        /// 指定的敞口
        /// </summary>
        SpecifiedCashDelta = 2,
        /// <summary>
        /// 小计的敞口
        /// </summary>
        Summary = 3,
        /// <summary>
        /// 单个组合的敞口 (a group row whose show flag goes down to its children, as Summary's does)
        /// </summary>
        IndividualGroup = 4
    }

    /// <summary>
    /// 风险看板层级
    /// </summary>
    public enum InstanceLevel
    {
        /// <summary>
        /// 第0级，最顶层（所有账户的对冲）
        /// </summary>
        Level0 = 0,
        /// <summary>
        /// 第1级，中间层，账户或组合级
        /// </summary>
        Level1 = 1,
        /// <summary>
        /// 第2级，最底层，实例本体
        /// </summary>
        Level2 = 2
    }

    /// <summary>
    /// None = 0 marks an invalid path, which is also the default value.
    /// </summary>
    public enum PathType
    {
        /// <summary>
        /// 非法
        /// </summary>
        None = 0,
        /// <summary>
        /// 层级头
        /// </summary>
        Level0Header = 1,
        /// <summary>
        /// 额外行
        /// </summary>
        Line = 2,
        /// <summary>
        /// 第0层
        /// </summary>
        Level0 = 3,
        /// <summary>
        /// 第1层
        /// </summary>
        Level1 = 4,
    }

    /// <summary>
    /// 期权对冲风险引擎实例子类型
    /// </summary>
    public enum HedgeInstanceSubType
    {
        /// <summary>
        /// 单一对冲实例
        /// </summary>
        Single = 0,
        /// <summary>
        /// 总览（指定或全部）账户实例
        /// </summary>
        Summary = 1
    }
}
