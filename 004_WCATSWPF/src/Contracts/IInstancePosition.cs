/*
 * Contract pairing a symbol string with an InstancePosition object, both readable and settable.
 */
using WCATSWPF.Model;

namespace WCATSWPF.Contracts
{
    /// <summary>
    /// 有持仓数据的策略示例
    /// </summary>
    public interface IInstancePosition
    {
        string Symbol { get; set; }
        InstancePosition InstancePosition { get; set; }
    }
}
