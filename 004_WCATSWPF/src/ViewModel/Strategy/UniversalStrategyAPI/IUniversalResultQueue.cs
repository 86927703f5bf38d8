/*
 * A result queue contract: enqueue a batch and get an int back, or dequeue either all results as a
 * list or one item.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// 通用算法结果队列基类
    /// </summary>
    public interface IUniversalResultQueue
    {
        int EnqueueResult(IEnumerable<UniversalResultItem> results);

        List<UniversalResultItem> DequeueAllResult();

        UniversalResultItem DequeueResult();
    }
}
