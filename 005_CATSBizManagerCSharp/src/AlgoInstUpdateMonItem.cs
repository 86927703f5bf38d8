using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 算法实例更新监控项 (用于 SubAlgoInstUpdateMon)
    /// </summary>
    public class AlgoInstUpdateMonItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AlgoInstUpdateMonItem()
        {
            // Params starts as an empty dictionary so entries can be added right after
            // construction; the setter can still replace it with null.
            Params = new Dictionary<string, string>();
        }
        /// <summary>
        /// 算法标识
        /// </summary>
        public string AlgoId { get; set; }
        /// <summary>
        /// 算法实例标识
        /// </summary>
        public string AlgoInstanceId { get; set; }
        /// <summary>
        /// CATS账户
        /// </summary>
        public string CatsAcct { get; set; }
        /// <summary>
        /// CATS Token
        /// </summary>
        public string CatsToken { get; set; }
        /// <summary>
        /// 是否已经停止
        /// </summary>
        public bool Stopped { get; set; }
        /// <summary>
        /// 启动时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        ///  停止时间
        /// </summary>
        public DateTime StopTime { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public Dictionary<string, string> Params { get; set; }

    }
}
