/*
 * Parameter model for sell strategies. SellParam holds a StopProfitParam and a StopLossParam, both
 * derived from ProfitParamBase, and each condition is a TriggerCheckedParam. The ProfitParamBase
 * constructor names its conditions with the runtime class name plus the property name. As a
 * result, the same condition gets distinct names in the two sets, for example
 * "StopProfitParam.CostPrice" versus "StopLossParam.CostPrice". GetParams flattens all five
 * conditions into one array for code that handles them together. The choice lists QtyKinds and
 * CommissionPriceTypes are marked XmlIgnore and ScriptIgnore, while the chosen values QtyKind and
 * CommissionPrice carry no such mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class SellParam : ViewModelBase
    {
        protected StopProfitParam _StopProfitParam = new StopProfitParam();
        public StopProfitParam StopProfitParam
        {
            get
            {
                return _StopProfitParam;
            }
            set
            {
                if (_StopProfitParam != value)
                {
                    _StopProfitParam = value;
                    OnPropertyChanged(nameof(StopProfitParam));
                }
            }
        }

        protected StopLossParam _StopLossParam = new StopLossParam();
        public StopLossParam StopLossParam
        {
            get
            {
                return _StopLossParam;
            }
            set
            {
                if (_StopLossParam != value)
                {
                    _StopLossParam = value;
                    OnPropertyChanged(nameof(StopLossParam));
                }
            }
        }

        /// <summary>
        /// Order is fixed: the StopProfitParam conditions CostPrice, YesterdayLowestPrice and
        /// SellByDownAverageTwice, then the StopLossParam conditions CostPrice and
        /// YesterdayLowestPrice. The array is rebuilt on each call from the current properties, so
        /// a replaced condition object shows up the next time it is called.
        /// </summary>
        public TriggerCheckedParam[] GetParams()
        {
            return new TriggerCheckedParam[]
            {
                StopProfitParam.CostPrice,
                StopProfitParam.YesterdayLowestPrice,
                StopProfitParam.SellByDownAverageTwice,
                StopLossParam.CostPrice,
                StopLossParam.YesterdayLowestPrice
            };
        }
    }

    /// <summary>
    /// Adds a Name, a trigger flag and a nullable Result to CheckedDoubleParam, and notifies only
    /// on actual change.
    /// </summary>
    public class TriggerCheckedParam : CheckedDoubleParam
    {
        protected string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        protected bool _IsTrigger;
        public bool IsTrigger
        {
            get
            {
                return _IsTrigger;
            }
            set
            {
                if (_IsTrigger != value)
                {
                    _IsTrigger = value;
                    OnPropertyChanged(nameof(IsTrigger));
                }
            }
        }

        /// <summary>
        /// Result starts null and, unlike Name and IsTrigger, is marked ScriptIgnore.
        /// </summary>
        protected double? _Result;
        [ScriptIgnore]
        public double? Result
        {
            get
            {
                return _Result;
            }
            set
            {
                if (_Result != value)
                {
                    _Result = value;
                    OnPropertyChanged(nameof(Result));
                }
            }
        }
    }

    public class ProfitParamBase : ViewModelBase
    {
        protected TriggerCheckedParam _YesterdayLowestPrice = new TriggerCheckedParam();
        public TriggerCheckedParam YesterdayLowestPrice
        {
            get
            {
                return _YesterdayLowestPrice;
            }
            set
            {
                if (_YesterdayLowestPrice != value)
                {
                    _YesterdayLowestPrice = value;
                    OnPropertyChanged(nameof(YesterdayLowestPrice));
                }
            }
        }

        protected TriggerCheckedParam _CostPrice = new TriggerCheckedParam();
        public TriggerCheckedParam CostPrice
        {
            get
            {
                return _CostPrice;
            }
            set
            {
                if (_CostPrice != value)
                {
                    _CostPrice = value;
                    OnPropertyChanged(nameof(CostPrice));
                }
            }
        }

        /// <summary>
        /// Default 10 is the largest entry of QtyKinds.
        /// </summary>
        protected int _QtyKind = 10;
        public int QtyKind
        {
            get
            {
                return _QtyKind;
            }
            set
            {
                if (_QtyKind != value)
                {
                    _QtyKind = value;
                    OnPropertyChanged(nameof(QtyKind));
                }
            }
        }
        [XmlIgnore]
        [ScriptIgnore]
        public List<int> QtyKinds
        {
            get
            {
                return _QtyKinds;
            }
        }

        protected CommissionPriceType _CommissionPrice;
        public CommissionPriceType CommissionPrice
        {
            get
            {
                return _CommissionPrice;
            }
            set
            {
                if (_CommissionPrice != value)
                {
                    _CommissionPrice = value;
                    OnPropertyChanged(nameof(CommissionPrice));
                }
            }
        }

        protected double _PriceOffset;
        public double PriceOffset
        {
            get
            {
                return _PriceOffset;
            }
            set
            {
                if (_PriceOffset != value)
                {
                    _PriceOffset = value;
                    OnPropertyChanged(nameof(PriceOffset));
                }
            }
        }

        [XmlIgnore]
        [ScriptIgnore]
        public CommissionPriceType[] CommissionPriceTypes
        {
            get
            {
                return _CommissionPriceTypes;
            }
        }
        /// <summary>
        /// Enumerable.Range(1, 10) yields 1 through 10, and each instance gets its own list.
        /// </summary>
        protected List<int> _QtyKinds = Enumerable.Range(1, 10).ToList();
        protected CommissionPriceType[] _CommissionPriceTypes = EnumHelper.GetValues<CommissionPriceType>();
        /// <summary>
        /// Field initializers have already created both conditions before this runs. GetType()
        /// returns the derived class, so inside a StopLossParam this produces
        /// "StopLossParam.CostPrice".
        /// </summary>
        public ProfitParamBase()
        {
            var type = GetType().Name;
            YesterdayLowestPrice.Name = type + ".YesterdayLowestPrice";
            CostPrice.Name = type + ".CostPrice";
        }
    }
    public class StopProfitParam : ProfitParamBase
    {
        protected TriggerCheckedParam _SellByDownAverageTwice = new TriggerCheckedParam();
        public TriggerCheckedParam SellByDownAverageTwice
        {
            get
            {
                return _SellByDownAverageTwice;
            }
            set
            {
                if (_SellByDownAverageTwice != value)
                {
                    _SellByDownAverageTwice = value;
                    OnPropertyChanged(nameof(SellByDownAverageTwice));
                }
            }
        }
        /// <summary>
        /// The base constructor has already named the two shared conditions; this names the third,
        /// which only StopProfitParam has.
        /// </summary>
        public StopProfitParam()
        {
            SellByDownAverageTwice.Name = GetType().Name + ".SellByDownAverageTwice";
        }
    }
    /// <summary>
    /// Its only difference from ProfitParamBase is the type name, which gives its conditions the
    /// StopLossParam prefix.
    /// </summary>
    public class StopLossParam : ProfitParamBase
    {
    }
}
