namespace WCATSWPF.Const
{
    /// <summary>
    /// 颜色类型
    /// </summary>
    public enum ColorType
    {
        /// <summary>
        /// 蒙灰
        /// </summary>
        BackGround = 0,
        /// <summary>
        /// 白色
        /// </summary>
        ReportKey = 1,
        /// <summary>
        /// 灰白
        /// </summary>
        PlainText = 2,
        /// <summary>
        /// 最高亮的白色
        /// </summary>
        HighlightText = 3,
        /// <summary>
        /// 红色
        /// </summary>
        Asend = 4,
        /// <summary>
        /// 绿色
        /// </summary>
        Decend = 5,
        /// <summary>
        /// 数量 61f;
        /// </summary>
        Quantity = 6,
        /// <summary>
        /// 提示灰
        /// </summary>
        ReportRemark = 7,
        /// <summary>
        /// 金额（稍亮于提示灰）
        /// </summary> 
        Amount = 8,
        /// <summary>
        /// 较暗的提示灰
        /// </summary>
        ReportCompleted = 9,
        /// <summary>
        /// 证券买
        /// </summary>
        TradeSideBuy = 10,
        /// <summary>
        /// 证券卖
        /// </summary>
        TradeSideSell = 11,
        /// <summary>
        /// 高亮区（暗灰）
        /// </summary>
        HighlightBackGround = 12,
        /// <summary>
        /// 稍深的蒙灰
        /// </summary>
        BackGroundEven = 13,
        /// <summary>
        /// 分界蒙灰
        /// </summary>
        HorzLine = 14,
        /// <summary>
        /// 焦点行背景色-聚焦行
        /// </summary>
        FocusedRowBackground = 15,
        /// <summary>
        /// (焦点行背景色2-侧导航选中)
        /// </summary>
        FocusedRowBackground2 = 16,
        /// <summary>
        /// (焦点行字色-侧导航选中)
        /// </summary>
        FocusedRowForeColor = 17,
        /// <summary>
        /// 融资买入
        /// </summary>
        TradeSideRZMR = 18,
        /// <summary>
        /// 融券卖出
        /// </summary>
        TradeSideRQMC = 19,
        /// <summary>
        /// 买卖方向背景色
        /// </summary>
        TradeSideBuyBackGround = 20,
        /// <summary>
        /// Background colours for the sell side and the two credit trade sides, matching
        /// TradeSideBuyBackGround.
        /// </summary>
        TradeSideSellBackGround = 21,
        TradeSideRZMRBackGround = 22,
        /// <summary>
        /// Values are explicit and ordered, so new colours go at the end.
        /// </summary>
        TradeSideRQMCBackGround = 23,
        // 已中止
        StoppedAlgoBackground = 24,
    }
}
