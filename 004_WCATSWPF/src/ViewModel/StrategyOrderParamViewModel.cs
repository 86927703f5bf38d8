/*
 * Adapts a StrategyOrderParam for editing. Price-type codes are shown as display names, and
 * fractional offsets are shown multiplied by 100; edits are written back to the model. A subclass
 * fills the code-to-name dictionary by overriding InitPriceTypeDic, which DoInit calls from the
 * constructor, and two collection views are built over the names. Assigning OrderParam moves the
 * PropertyChanged subscription to the new object and seeds the display values through InitParam.
 * Syncing then runs both ways and stops because every setter compares before writing: displaying
 * 50 writes 0.5 to the model, the model echo yields 50 again, and nothing more changes.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class StrategyOrderParamViewModel : BindableBase
    {
        /// <summary>
        /// Handlers read OrderParam without a null check. They are reached only through the
        /// subscription, which exists only while OrderParam is non-null.
        /// </summary>
        private StrategyOrderParam? _OrderParam;
        public StrategyOrderParam? OrderParam
        {
            get { return _OrderParam; }
            set
            {
                if (this._OrderParam != value)
                {
                    // Detaching the old object stops its later changes from overwriting this
                    // view's display values.
                    if (this._OrderParam != null)
                    {
                        this._OrderParam.PropertyChanged -= OrderParam_PropertyChanged;
                    }
                    this._OrderParam = value;
                    // Notification and subscription happen before InitParam. InitParam's setters
                    // can write back into the new model: a PriceType code missing from the
                    // dictionary shows as an empty name, and if the display changes to empty, the
                    // model's PriceType is cleared.
                    OnPropertyChanged("OrderParam");
                    if (this._OrderParam != null)
                    {
                        this._OrderParam.PropertyChanged += OrderParam_PropertyChanged;
                    }

                    if (this._OrderParam != null)
                    {
                        InitParam(this._OrderParam);
                    }
                }
            }
        }


        private string _CurrentPriceTypeCn = string.Empty;
        /// <summary>
        /// The two views are exposed separately so the primary and replacement selectors can each
        /// have their own current item.
        /// </summary>
        public ICollectionView PriceTypeCnView { get; private set; }

        public ICollectionView ReplacePriceTypeCnView { get; private set; }

        /// <summary>
        /// The display value is the percentage, 100 times the model's fraction.
        /// </summary>
        private double _HundredPriceOffsetPercent;
        /// <summary>
        /// 首选价格偏离百分比
        /// </summary>
        public double HundredPriceOffsetPercent
        {
            get { return _HundredPriceOffsetPercent; }
            set
            {
                if (_HundredPriceOffsetPercent != value)
                {
                    _HundredPriceOffsetPercent = value;
                    OnPropertyChanged("HundredPriceOffsetPercent");
                    if (this.OrderParam != null)
                    {
                        if (!double.IsNaN(value))
                        {
                            // For example, 1.5 entered here stores 0.015. A NaN entry stores 0
                            // instead.
                            OrderParam.PriceOffsetPercent = value / 100; 
                        }
                        else
                        {
                            OrderParam.PriceOffsetPercent = 0;
                        }
                    }
                }
            }
        }


        private double _HundredReplacePriceOffsetPercent;
        /// <summary>
        /// Same scaling as HundredPriceOffsetPercent, applied to the replacement offset.
        /// </summary>
        public double HundredReplacePriceOffsetPercent
        {
            get { return _HundredReplacePriceOffsetPercent; }
            set
            {
                if (_HundredReplacePriceOffsetPercent != value)
                {
                    _HundredReplacePriceOffsetPercent = value;
                    OnPropertyChanged("HundredReplacePriceOffsetPercent");
                    if (this.OrderParam != null)
                    {
                        if (!double.IsNaN(value))
                        {
                            OrderParam.ReplacePriceOffsetPercent = value / 100; 
                        }
                        else
                        {
                            OrderParam.ReplacePriceOffsetPercent = 0;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 首选价格类型
        /// </summary>
        public string CurrentPriceTypeCn
        {
            get { return _CurrentPriceTypeCn; }
            set
            {
                if (_CurrentPriceTypeCn != value)
                {
                    _CurrentPriceTypeCn = value;
                    OnPropertyChanged("CurrentPriceTypeCn");
                    if (this.OrderParam != null)
                    {
                        // The display name is turned back into a code by reverse lookup. A name
                        // not in the dictionary stores an empty code.
                        this.OrderParam.PriceType = CnToPriceType(this.CurrentPriceTypeCn);
                    }
                }
            }
        }


        private string _CurrentReplacePriceTypeCn = string.Empty;
        /// <summary>
        /// 追单参考价
        /// </summary>
        public string CurrentReplacePriceTypeCn
        {
            get { return _CurrentReplacePriceTypeCn; }
            set 
            {
                if (_CurrentReplacePriceTypeCn != value)
                {
                    _CurrentReplacePriceTypeCn = value;
                    OnPropertyChanged("CurrentReplacePriceTypeCn");
                    if (this.OrderParam != null)
                    {
                        OrderParam.ReplacePriceType = CnToPriceType(CurrentReplacePriceTypeCn);
                    }
                }
            }
        }

        /// <summary>
        /// Keys are price-type codes and values are display names. It stays empty unless a subclass
        /// overrides InitPriceTypeDic.
        /// </summary>
        private Dictionary<string, string> _PriceTypeToCnDic = new Dictionary<string, string>();

        /// <summary>
        /// DoInit is virtual and runs before any subclass constructor body, so overrides must not
        /// depend on fields that constructor sets.
        /// </summary>
        public StrategyOrderParamViewModel()
        {
            this.DoInit();
        }

        protected virtual void DoInit()
        {
            InitPriceTypeDic(this._PriceTypeToCnDic);

            // Each view gets its own list copy of the names, built once; later dictionary changes
            // do not reach the views.
            this.PriceTypeCnView = new ListCollectionViewEx(this._PriceTypeToCnDic.Values.ToList());
            this.ReplacePriceTypeCnView = new ListCollectionViewEx(this._PriceTypeToCnDic.Values.ToList());
        }

        /// <summary>
        /// Intentionally empty in the base class, which leaves both name lists empty.
        /// </summary>
        protected virtual void InitPriceTypeDic(Dictionary<string, string> dic)
        {
            
        }

        /// <summary>
        /// An empty or unknown code maps to an empty name.
        /// </summary>
        private string PriceTypeToCn(string priceType)
        {
            if (!string.IsNullOrEmpty(priceType) && this._PriceTypeToCnDic.ContainsKey(priceType))
            {
                return this._PriceTypeToCnDic[priceType];
            }
            return string.Empty;
        }
        /// <summary>
        /// Linear search over the dictionary. If several codes share a name, the first one
        /// enumerated wins, and no match returns an empty string.
        /// </summary>
        private string CnToPriceType(string priceTypeCn)
        {
            foreach (var pair in this._PriceTypeToCnDic)
            {
                if (pair.Value == priceTypeCn)
                {
                    return pair.Key;
                }
            }
            return string.Empty;
        }

        private void OrderParam_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            OnParamPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Only these four property names are mirrored; other model changes are ignored. A model
        /// percentage that becomes NaN is skipped, so the display keeps its last value.
        /// </summary>
        protected virtual void OnParamPropertyChanged(string propertyName)
        {
            if (propertyName == "PriceType")
            {
                this.CurrentPriceTypeCn = PriceTypeToCn(this.OrderParam.PriceType);
            }
            else if (propertyName == "ReplacePriceType")
            {
                this.CurrentReplacePriceTypeCn = PriceTypeToCn(this.OrderParam.ReplacePriceType);
            }
            else if (propertyName == "PriceOffsetPercent")
            {
                if (!double.IsNaN(this.OrderParam.PriceOffsetPercent))
                {
                    this.HundredPriceOffsetPercent = this.OrderParam.PriceOffsetPercent * 100;
                }
            }
            else if(propertyName == "ReplacePriceOffsetPercent")
            {
                if (!double.IsNaN(this.OrderParam.ReplacePriceOffsetPercent))
                {
                    this.HundredReplacePriceOffsetPercent = this.OrderParam.ReplacePriceOffsetPercent * 100;
                }
            }
        }

        /// <summary>
        /// Sets all four display values from the model, using 0 when a percentage is NaN. Setting
        /// the display to 0 writes 0 to the model only if the displayed value was not already 0.
        /// </summary>
        protected virtual void InitParam( StrategyOrderParam param)
        {
            if (param == null)
            {
                return;
            }
            this.CurrentPriceTypeCn = PriceTypeToCn(param.PriceType);
            this.CurrentReplacePriceTypeCn = PriceTypeToCn(param.ReplacePriceType);
            if (!double.IsNaN(param.PriceOffsetPercent))
            {
                this.HundredPriceOffsetPercent = param.PriceOffsetPercent * 100;
            }
            else
            {
                this.HundredPriceOffsetPercent = 0;
            }

            if (!double.IsNaN(param.ReplacePriceOffsetPercent))
            {
                this.HundredReplacePriceOffsetPercent = param.ReplacePriceOffsetPercent * 100;
            }
            else
            {
                this.HundredReplacePriceOffsetPercent = 0;
            }
        }
    }
}
