/*
 * Carries one product's performance history for a chart. ProdCode, Index, Period and UpdTime
 * describe the series, and a nested PerfsViewModel holds the x labels and two y series as string
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Timers;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.PortfolioService;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class HistoryViewModel
        : BaseViewModel
    {
        private string _ProdCode = string.Empty;
        private string _Index = string.Empty;
        private string _Period;
        /// <summary>
        /// Created eagerly so a fresh instance has non-null Perfs whose lists can be filled without
        /// a null check. Assigning a new PerfsViewModel swaps all three series at once.
        /// </summary>
        private PerfsViewModel _Perfs = new PerfsViewModel();
        private string _UpdTime;

        public string ProdCode
        {
            get => _ProdCode;
            set
            {
                UpdateProperty(ref _ProdCode, value);
            }
        }
        public string Index
        {
            get => _Index;
            set
            {
                UpdateProperty(ref _Index, value);
            }
        }
        public string Period
        {
            get => _Period;
            set
            {
                UpdateProperty(ref _Period, value);
            }
        }
        public string UpdTime
        {
            get => _UpdTime;
            set
            {
                UpdateProperty(ref _UpdTime, value);
            }
        }
        public PerfsViewModel Perfs
        {
            get => _Perfs;
            set
            {
                UpdateProperty(ref _Perfs, value);
            }
        }
    }
    public class PerfsViewModel
        : BaseViewModel
    {
        /// <summary>
        /// List&lt;string&gt; raises no collection-change notifications, so appending to X, Y1 or
        /// Y2 in place goes unseen by bindings. Assigning a new list through the setter is what
        /// passes through UpdateProperty.
        /// </summary>
        private List<string> _X = new List<string>();
        private List<string> _Y1 = new List<string>();
        private List<string> _Y2 = new List<string>();

        public List<string> X
        {
            get => _X;
            set
            {
                UpdateProperty(ref _X, value);
            }
        }
        public List<string> Y1
        {
            get => _Y1; 
            set
            {
                UpdateProperty(ref _Y1, value);
            }
        }
        public List<string> Y2
        {
            get => _Y2;
            set
            {
                UpdateProperty(ref _Y2, value);
            }
        }
    }
}
