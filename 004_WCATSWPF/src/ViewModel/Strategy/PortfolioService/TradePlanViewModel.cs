/*
 * Groups a trade plan's identity (plan Id and type, virtual account, product code and operation
 * time) with the list of TradeDetailViewModel lines that make it up. Every property goes through
 * UpdateProperty, and there is no logic beyond storage.
 */
using System.Collections.Generic;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class TradePlanViewModel : BaseViewModel
    {
        /// <summary>
        /// 计划Id
        /// </summary>
        private string _PlanId = string.Empty;
        public string PlanId
        {
            get { return _PlanId; }
            set
            {
                UpdateProperty(ref _PlanId, value);
            }
        }

        /// <summary>
        /// 计划类型
        /// </summary>
        private string _PlanType = string.Empty;
        public string PlanType
        {
            get { return _PlanType; }
            set
            {
                UpdateProperty(ref _PlanType, value);
            }
        }

        /// <summary>
        /// _VacId has no initializer, so VacId is null until set, while the other strings start
        /// empty.
        /// </summary>
        private string _VacId;
        public string VacId
        {
            get { return _VacId; }
            set
            {
                UpdateProperty(ref _VacId, value);
            }
        }

        private string _ProdCode = string.Empty;
        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProdCode
        {
            get { return _ProdCode; }
            set
            {
                UpdateProperty(ref _ProdCode, value);
            }
        }

        private string _OpTime = string.Empty;
        /// <summary>
        /// 操作时间
        /// </summary>
        public string OpTime
        {
            get { return _OpTime; }
            set
            {
                UpdateProperty(ref _OpTime, value);
            }
        }

        /// <summary>
        /// Assigning a new list notifies through UpdateProperty, but adding or removing lines in
        /// the existing List&lt;T&gt; raises nothing.
        /// </summary>
        private List<TradeDetailViewModel> _Detail = new();
        /// <summary>
        /// 详情
        /// </summary>
        public List<TradeDetailViewModel> Detail
        {
            get { return _Detail; }
            set
            {
                UpdateProperty(ref _Detail, value);
            }
        }

    }
}
