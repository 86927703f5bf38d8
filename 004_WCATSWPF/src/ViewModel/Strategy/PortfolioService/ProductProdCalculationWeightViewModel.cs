/*
 * Describes a product's calculated weighting: its code, a weight type with a readable text, and a
 * list of component securities, each with a code, name and weight. Both types derive from
 * BindableBase and use UpdateProperty. The exception is WeightType, which maps its code to text
 * before raising its own event.
 */
using System.Collections.Generic;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class ProductProdCalculationWeightViewModel : BindableBase
    {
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

        private string _WeightType;
        /// <summary>
        /// 权重类型
        /// </summary>
        public string WeightType
        {
            get { return _WeightType; }
            set
            {
                if (_WeightType != value)
                {
                    _WeightType = value;

                    // A code found in EDDWeightType.WeightTypeDic is shown as its mapped text; any
                    // other code, for example an unmapped "X", is shown as "X" itself.
                    if (EDDWeightType.WeightTypeDic.ContainsKey(value))
                    {
                        WeightTypeText = EDDWeightType.WeightTypeDic[value];
                    }
                    else
                    {
                        WeightTypeText = value;
                    }

                    OnPropertyChanged("WeightType");
                }
            }
        }
        public string WeightTypeText { get; set; } = string.Empty;

        /// <summary>
        /// Replacing the whole list goes through UpdateProperty, but List&lt;T&gt; raises no events
        /// when items are added or removed, so in-place edits do not reach bindings.
        /// </summary>
        private List<ComponentWeightViewModel> _ComponentWeight = new();
        /// <summary>
        /// 成分权重
        /// </summary>
        public List<ComponentWeightViewModel> ComponentWeight
        {
            get { return _ComponentWeight; }
            set
            {
                UpdateProperty(ref _ComponentWeight, value);
            }
        }
    }

    public class ComponentWeightViewModel : BindableBase
    {
        private string _scrCode = string.Empty;
        public string ScrCode
        {
            get { return _scrCode; }
            set
            {
                UpdateProperty(ref _scrCode, value);
            }
        }

        /// <summary>
        /// ScrName starts null, unlike ScrCode, which starts empty.
        /// </summary>
        private string? _scrName;
        public string ScrName
        {
            get { return _scrName; }
            set
            {
                UpdateProperty(ref _scrName, value);
            }
        }

        private double _weight;
        public double Weight
        {
            get { return _weight; }
            set
            {
                UpdateProperty(ref _weight, value);
            }
        }
    }
}
