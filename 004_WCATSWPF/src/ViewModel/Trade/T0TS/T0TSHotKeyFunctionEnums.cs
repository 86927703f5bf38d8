namespace WCATSWPF.ViewModel.Trade.T0TS
{
    /// <summary>
    /// Decides which object a hotkey acts on; the values are fixed at 0 to 2.
    /// </summary>
    public enum T0TSHotKeyFunctionScope
    {
        Global = 0,//热键操作的对象是软件的全局设置。不依赖于具体到某个窗口或具体到某个股票。
        AllWindow = 1,//热键操作是针对所有的交易指令窗口
        TradeWindow = 2, //热键操作针对具体的某个交易指令窗口
    }

    /// <summary>
    /// Values are implicit, so inserting a member renumbers every later one and changes the meaning
    /// of stored hotkey bindings.
    /// </summary>
    public enum T0TSHotKeyFunctionType
    {
        //针对具体某个交易窗口的操作

        /// <summary>
        /// 买入按钮
        /// </summary>
        Buy,
        /// <summary>
        /// 卖出按钮
        /// </summary>
        Sell,
        /// <summary>
        /// 清仓
        /// </summary>
        PositionClose,
        /// <summary>
        /// 融资买入：针对具体交易窗口，该窗口的TradeSide变为1421
        /// </summary>
        Rzmr,//融资买入
        /// <summary>
        /// 融卷卖出：针对具体交易窗口，该窗口的TradeSide变为1471
        /// </summary>
        Rqmc,//融劵卖出

        /// <summary>
        /// 卖券还款与 券商的TradeSide没有对应关系，所以暂时无用。
        /// </summary>
        Mqhk,
        /// <summary>
        /// 买券还券与 券商的TradeSide没有对应关系，所以暂时无用。
        /// </summary>
        Mqhq,
        /// <summary>
        /// 价格增加一个刻度
        /// </summary>
        PriceUp,//价格增加一个刻度
        /// <summary>
        /// 价格减少一个刻度
        /// </summary>
        PriceDown,//价格减少一个刻度
        /// <summary>
        /// 股量增加一手。
        /// </summary>
        AmountUp,
        /// <summary>
        /// 股量减少一手。
        /// </summary>
        AmountDown,
        


        //针对全局的操作

        /// <summary>
        /// 创建一个新的空白交易指令窗口
        /// </summary>
        CreateTradeWindow,
        /// <summary>
        /// 恢复所有的界面,全局生效。
        /// </summary>
        RestoreAllWindows,
        /// <summary>
        /// 最后一次委托。
        /// </summary>
        CancelLastInCurrentWindow,


        //针对交易窗口的操作

        B1,
        /// <summary>
        /// B1 to B10 and S1 to S10 follow in sequence, one buy and one sell slot per number.
        /// </summary>
        B2,
        B3,
        B4,
        B5,
        B6,
        B7,
        B8,
        B9,
        B10,
        S1,
        S2,
        S3,
        S4,
        S5,
        S6,
        S7,
        S8,
        S9,
        S10,

        /// <summary>
        /// Position size and price shortcuts for the current trade window.
        /// </summary>
        PriceLimit,
        FullPosition,
        HalfPosition,
        ProportionalPositions,

        /// <summary>
        /// Focuses the matching input field.
        /// </summary>
        InputSymbol,

        InputPrice,

        InputQty,
        
    }
}
