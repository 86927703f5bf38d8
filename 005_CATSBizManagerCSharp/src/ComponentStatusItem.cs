using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 组件状态项
    /// </summary>
    public class ComponentStatusItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ComponentStatusItem()
        {
            // Params starts as an empty dictionary so callers can add entries without a null
            // check; assigning null through the setter is still possible.
            Params = new Dictionary<string, string>();
        }
        /// <summary>
        /// 来源
        /// 如：交易引擎编号或组件名称
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// 类型
        /// Server - 服务端的交易引擎
        /// Gateway - 交易网关
        /// Executor - 执行管理器
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 组件名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public long Status { get; set; }
        /// <summary>
        /// 附带参数
        /// </summary>
        public Dictionary<string, string> Params { get; set; }
        /// <summary>
        /// 返回一个唯一键
        /// </summary>
        public string Key { get { return string.Format("{0}_{1}_{2}", Source, Type, Name); } }
    }
}
