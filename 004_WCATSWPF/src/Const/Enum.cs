namespace WCATSWPF.Const
{
	#region 现货/交易类
	/// <summary>
	/// 日志显示类型，可以指定日志信息显示在日志窗口还是消息窗口
	/// </summary>
	public enum LogShowType
	{
		/// <summary>
		/// Each base member is its own bit (1, 2, 4, 8), so a value can name several targets at
		/// once.
		/// </summary>
		DebugWindow = 1,
		EventWindow = 2,
		MsgBox = 4,
		AlertWindow = 8,
		/// <summary>
		/// Combined members are sums of the bits: 3 = Debug + Event, 11 = 1 + 2 + 8 adds Alert, 7 =
		/// 1 + 2 + 4 adds MsgBox. Test targets with HasFlag or a bitwise AND, not equality.
		/// </summary>
		ConsoleEvent = 3,
		ConsoleEventAlert = 11,
		ConsoleEventMsgBox = 7,
		/// <summary>
		/// Other names the callers give the same targets: the event (message) window, the alert
		/// window, the message box, and the two consoles together.
		/// </summary>
		EventLog = EventWindow,
		NotifyErrorLog = EventWindow,
		Trade = EventWindow,
		ResultArea = EventWindow,
		AlertLabel = AlertWindow,
		Notice = AlertWindow,
		ShowInPopCenter = AlertWindow,
		OutMsgWindow = AlertWindow,
		MsgInBoth = ConsoleEvent,
		MsgAndWindow = EventWindow | AlertWindow,
		MsgAndBox = EventWindow | MsgBox,
		CSharpAndLocalAlert = DebugWindow | AlertWindow,
		/// <summary>The account tree is checked again after the message (added, deleted accounts).</summary>
		CheckAccountTreeview = 16
	}

	/// <summary>
	/// 消息级别
	/// </summary>
	public enum MessageLevel
    {
        /// <summary>
        /// The numbers rise with severity, so a level can be compared against a threshold.
        /// </summary>
        Normal = 0,
        Warn = 1,
        Error = 2
    }

    /// <summary>
    /// 订单状态
    /// </summary>
    public enum OrderStatus
    {
        /// <summary>
        /// Values 0 to 8 are states of the order itself. 100 is the pending state before
        /// acceptance. The 200 range covers cancel and replace requests. New members must keep the
        /// numbers already used, because they are stored and compared as numbers.
        /// </summary>
        New = 0,
        PartialFilled = 1,
        Filled = 2,
        PartialCanceled = 3,
        Canceled = 4,
        Reject = 5,
        NotAccepted = 6,
        Replaced = 7,
        DoneForDay =8,
        /// <summary>
        /// PendingNew sits apart at 100, so a range test on 0 to 8 does not include it.
        /// </summary>
        PendingNew = 100,
        /// <summary>
        /// The cancel and replace states run from 201 to 206. Keep new request states inside this
        /// block.
        /// </summary>
        PendingCancel = 201,
        CancelReject = 202,
        CancelFilled = 203,
        PendingReplace = 204,
        ReplaceReject = 205,
        ReplaceDone=206,
        /// <summary>
        /// Rejected is another name of Reject; Completed is the part-filled order whose rest was
        /// cancelled (PartialCanceled), which may only repeat itself, as Filled and Canceled do.
        /// </summary>
        Rejected = Reject,
        /// <summary>
        /// The names the client-trade statistics count by: Sent an order on the exchange (New),
        /// Submitting one not yet accepted (PendingNew), Fail a rejected one, Aborted one cancelled
        /// after part of it filled.
        /// </summary>
        Sent = New,
        Submitting = PendingNew,
        Fail = Reject,
        Aborted = PartialCanceled,
        Completed = PartialCanceled
    }

    /// <summary>
    /// 订单类型
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// The numbers are fixed and may be stored or sent. Add new kinds at the end rather than
        /// renumbering.
        /// </summary>
        ZDJ = 0,
        SJ = 1,
        DJ = 2,
        GJ = 3,
        ZXJ = 4,
        SP=5
    }
    /// <summary>
    /// 交易时段
    /// </summary>
    public enum TradingSession
    {
        Day=0,
        Night=1
    }
    /// <summary>
    /// 行情价格类型
    /// </summary>
    public enum OrderTypePK
    {
        /// <summary>
        /// 昨收
        /// </summary>
        ORDERTYPE_PRE_CLOSE = 1,
        /// <summary>
        /// 开盘
        /// </summary>
        ORDERTYPE_OPEN = 2,
        /// <summary>
        /// 最高
        /// </summary>
        ORDERTYPE_HIGH = 3,
        /// <summary>
        /// 最低
        /// </summary>
        ORDERTYPE_LOW = 4,
        /// <summary>
        /// 涨停
        /// </summary>
        ORDERTYPE_HIGH_LIMIT = 5,
        /// <summary>
        /// 跌停
        /// </summary>
        ORDERTYPE_LOW_LIMIT = 6,
        /// <summary>
        /// 最新价
        /// </summary>
        ORDERTYPE_LAST = 7,
        /// <summary>
        /// 卖1价
        /// </summary>
        ORDERTYPE_ASK_1 = 8,
        /// <summary>
        /// 卖2价
        /// </summary>
        ORDERTYPE_ASK_2 = 9,
        /// <summary>
        /// 卖3价
        /// </summary>
        ORDERTYPE_ASK_3 = 10,
        /// <summary>
        /// 卖4价
        /// </summary>
        ORDERTYPE_ASK_4 = 11,
        /// <summary>
        /// 卖5价
        /// </summary>
        ORDERTYPE_ASK_5 = 12,
        /// <summary>
        /// 买1价
        /// </summary>
        ORDERTYPE_BID_1 = 13,
        /// <summary>
        /// 买2价
        /// </summary>
        ORDERTYPE_BID_2 = 14,
        /// <summary>
        /// 买3价
        /// </summary>
        ORDERTYPE_BID_3 = 15,
        /// <summary>
        /// 买4价
        /// </summary>
        ORDERTYPE_BID_4 = 16,
        /// <summary>
        /// 买5价
        /// </summary>
        ORDERTYPE_BID_5 = 17,
        /// <summary>
        /// 市价
        /// </summary>
        ORDERTYPE_MARKET = 18,
        /// <summary>
        /// 自家限价，对方市价
        /// </summary>
        ORDERTYPE_AGGRESIVE_LIMIT = 19,
        /// <summary>
        /// 对方限价，自家市价
        /// </summary>
        ORDERTYPE_PASSIVE_LIMIT = 20
    }
    #endregion

    #region 其他类型
    /// <summary>
    /// 运行日志级别
    /// </summary>
    public enum RunLogLevel
    {
        /// <summary>
        /// The order runs from least to most severe, so "level &gt;= Warn" keeps Warn and Error.
        /// </summary>
        Debug = 0,
        Infor = 1,
        Warn = 2,
        Error = 3
    }

	/// <summary>
	/// 声音播放控制参数
	/// </summary>
	public enum SoundType
	{
		/// <summary>
		/// These are bit flags and are combined with bitwise OR. For example, ASYNC | FILENAME is
		/// 0x00020001.
		/// </summary>
		SND_ASYNC = 0x0001, //异步播放
		SND_NODEFAULT = 0x0002, //不使用默认声音
		SND_FILENAME = 0x00020000 //这个标志表示pszSound指向一个声音文件名
	}

	/// <summary>
	/// 期权开平仓
	/// </summary>
	public enum OptionOperateMode
	{
		/// <summary>
		/// Default (0) means no open or close operation was chosen.
		/// </summary>
		Default = 0,
		Pack = 1,  //开仓  
		UnPack = 2, //平仓
		NormalToCovered = 3,//备兑转开
		CoveredToNormal = 4//备兑转平
	}


	#endregion

    /// <summary>
    /// Result of a strategy add screen's input check (GetInputCode): 0 passes, any other code
    /// names the first missing input, whose message InitCodeToMsgDic gives.
    /// </summary>
    public enum StrategyInputCode
    {
        success = 0,
        no_select_account = 1,
        no_select_symbol = 2,
        no_select_begin_time = 3,
        no_select_end_time = 4,
        no_input_speed = 5
    }

    /// <summary>
    /// Result codes of the common CATS service requests (nRetCode and the answers' Retcode).
    /// </summary>
    public enum ECATSCommonErrorCode
    {
        E_CATSCOMMON_SUCCESS = 0,
        E_CATSCOMMON_ERROR = -1
    }
}
