/*
 * Generic holder of an observable item collection and a lock object; items must implement
 * IInstancePosition.
 */
using System.Collections.ObjectModel;

namespace WCATSWPF.Contracts
{
    public interface IInstances<T> where T : IInstancePosition
    {
        object InstancesLock { get; }

        ObservableCollection<T> Items { get; set; }
    }
}
