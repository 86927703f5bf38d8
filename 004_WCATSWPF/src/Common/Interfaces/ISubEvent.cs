/*
 * Pairs hooking up event handlers with removing them again, so an object can attach and detach its
 * subscriptions.
 */
namespace WCATSWPF.Common.Interfaces
{
    /// <summary>
    /// 订阅处理接口
    /// </summary>
    public interface ISubEvent
    {
        void AddEvent();
        void RemoveEvent();
    }
}
