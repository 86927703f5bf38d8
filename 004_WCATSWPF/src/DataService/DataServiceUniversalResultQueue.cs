/*
 * Restricts the universal result queue to strategy instances whose SourceChannel is the client
 * service channel.
 */
using System.Collections.Concurrent;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using static WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI.UniversalUtils;

namespace WCATSWPF.DataService
{
    public class DataServiceUniversalResultQueue : UniversalResultQueue
    {
        protected override bool Filter(ViewModel.StrategyInstanceViewModel instance)
        {
            return instance.SourceChannel == _ClientServiceChannel;
        }
    }
}
