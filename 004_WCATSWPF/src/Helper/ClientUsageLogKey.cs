/*
 * Central list of the item codes that usage logging stores verbatim in the ITEMCODE column.
 * ClientUsageLogDetail.UploadLog treats Detail_CandlesDownload specially: it removes all rows with
 * that code and sends one summed row in their place.
 */
namespace WCATSWPF.Helper
{
    /// <summary>
    /// The keys are static readonly rather than const. Code in other assemblies therefore reads the
    /// value at run time instead of a copy fixed when it was built.
    /// </summary>
    public class ClientUsageLogKey
    {
        /// <summary>
        /// 回测程序单条策略参数使用，非常规
        /// </summary>
        public static readonly string Statis_BackTestExec = "Main.BackTest.Exec";

        /// <summary>
        /// 回测程序单条策略参数使用，实盘
        /// </summary>
        public static readonly string Statis_BackTestExecLive = "Main.BackTest.ExecLive";

        /// <summary>
        /// 调试程序单条策略参数使用，非常规
        /// </summary>
        public static readonly string Statis_BackTestDebugExec = "Main.BackTest.DebugExec";

        /// <summary>
        /// 调试程序单条策略参数使用，实盘
        /// </summary>
        public static readonly string Statis_BackTestDebugExecLive = "Main.BackTest.DebugExecLive";

        /// <summary>
        /// 客户端程序单条策略参数使用，非常规
        /// </summary>
        public static readonly string Statis_ClientStrategyExec = "Main.ClientStrategy.Exec";

        /// <summary>
        /// 客户端调试程序单条策略参数使用，非常规
        /// </summary>
        public static readonly string Statis_ClientStrategyDebugExec = "Main.ClientStrategy.DebugExec";

        /// <summary>
        /// 下载行情详细信息
        /// </summary>
        public static readonly string Detail_CandlesDownload = "Main.BackTest.CandlesDownload";

        /// <summary>
        /// 回测程序多条策略参数使用，非常规
        /// </summary>
        public static readonly string Statis_BackTestV2Exec = "Main.BackTestV2.Exec";

        /// <summary>
        /// 回测程序多条策略参数使用，客户端云计算模式
        /// </summary>
        public static readonly string Statis_BackTestV2ExecCloud = "Main.BackTestV2.Exec.Cloud";

        /// <summary>
        /// 回测程序多条策略参数使用，实盘
        /// </summary>
        public static readonly string Statis_BackTestV2ExecLive = "Main.BackTestV2.ExecLive";

        /// <summary>
        /// 调试程序多条策略参数使用，非常规
        /// </summary>
        public static readonly string Statis_BackTestV2DebugExec = "Main.BackTestV2.DebugExec";

        /// <summary>
        /// 调试程序多条策略参数使用，实盘
        /// </summary>
        public static readonly string Statis_BackTestV2DebugExecLive = "Main.BackTestV2.DebugExecLive";

        /// <summary>
        /// Like every key here, these strings are stored exactly as written. Rows already in the
        /// local store keep their old string if a key is renamed, so they upload under the old
        /// code.
        /// </summary>
        public static readonly string Detail_OrderStatis = "Order.Statis";
        public static readonly string Detail_StrategyStatis = "Strategy.Statis";
        public static readonly string Detail_DummyStatis = "Dummy.Statis";
        public static readonly string Detail_ClientOrderRC = "Scan.RC";

        /// <summary>
        /// 策略评级
        /// </summary>
        public static readonly string Detail_ClientStrategyRC = "Strategy.RC";

        /// <summary>
        /// 当前交易策略加载的次数 脚本打开文件的统计
        /// </summary>
        public static readonly string Detail_ClientStrategyOpenFile = "Strategy.FileRW";

        /// <summary>
        /// AppendLog accepts any string as an item code and never checks it against this list, so a
        /// mistyped key is stored and sent as typed.
        /// </summary>
        public static readonly string Detail_PaymentOrderRC = "PaymentScan.RC";

        /// <summary>
        /// The meaning of this code's paramEx slots is set by the caller that logs it; the logger
        /// only splits the text into six comma slots.
        /// </summary>
        public static readonly string TS_Pnl = "TS.Pnl";

        /// <summary>
        /// 下载融资融券数据
        /// </summary>
        public static readonly string Statis_MarginFinancingDownload = "Main.MarginFinancing.Download";

        /// <summary>
        /// 投资图谱 申请配额
        /// </summary>
        public static readonly string Statis_WELLAVEXStockIncre = "WELLAVEX.StockIncre";

        /// <summary>
        /// 投资图谱 退还配额
        /// </summary>
        public static readonly string Statis_WELLAVEXReduceStock = "WELLAVEX.ReduceStock";

        /// <summary>
        /// OTC使用人数
        /// </summary>
        public static readonly string Statis_OTCUsage = "OTC.Usage";

        /// <summary>
        /// 信用风险评级
        /// </summary>
        public static readonly string Credit_Risk_Grade = "Credit.Risk.Confirm";
    }
}
