/*
 * Holds the working state of one buy task: the instance, its rules keyed by string, the trigger
 * and position-balance counters, the item list and a one-slot semaphore.
 * InitPositionBalanceControlType adds the items that count as triggered to TriggerCount.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WCATSWPF.Common;
using WCATSWPF.Contracts;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class BuyInstanceTask : IBasicMDViewModel
    {
        public BuyInstance Instance;
        public Dictionary<string, CostDilutionRule> dicRules;
        public int TriggerCount;
        public int PositionBalanceCount;
        public bool IsCallDirect
        {
            get; set;
        }
        public List<BuyInstance> Items {get;set;}
        public EventHandler Handler { get; set; }
        public BasicMDViewModel MDViewModel { get; set; }
        /// <summary>
        /// Initial and maximum count of 1 makes this a mutex, so every Wait must be paired with one
        /// Release.
        /// </summary>
        public readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);
        public void InitPositionBalanceControlType()
        {
            // This adds to the current value instead of resetting it. Calling it twice counts the
            // same triggered items twice.
            TriggerCount += this.Items.Where(p => Helpers.IsDbTrigger(p.State)).Count();
        }
    }
}
