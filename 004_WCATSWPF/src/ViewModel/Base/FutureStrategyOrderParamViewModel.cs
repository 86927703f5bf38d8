/*
 * Keeps SelectedHedgeFlag and the HedgeFlag of the future order parameters in sync in both
 * directions. Setting the selection writes into the parameters, and a HedgeFlag change on the
 * parameters updates the selection. Both setters skip equal values, so the round trip stops after
 * one pass. DoInit fills the choices through InitHedgeFlagList, which subclasses override because
 * it adds nothing by default, and then wraps them in HedgeFlagView.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Base
{
    public class FutureStrategyOrderParamViewModel : StrategyOrderParamViewModel
    {
        public ICollectionView HedgeFlagView { get; private set; }

        private List<string> _HedgeFlagList = new List<string>();
        private string _SelectedHedgeFlag = string.Empty;
        public string SelectedHedgeFlag
        {
            get => _SelectedHedgeFlag;
            set
            {
                if (_SelectedHedgeFlag != value)
                {
                    _SelectedHedgeFlag = value;
                    OnPropertyChanged(nameof(SelectedHedgeFlag));
                    // If OrderParam is not a FutureStrategyOrderParam, only the selection changes.
                    var param = OrderParam as FutureStrategyOrderParam;
                    if (param != null)
                    {
                        param.HedgeFlag = SelectedHedgeFlag;
                    }
                }
            }
        }

        public FutureStrategyOrderParamViewModel()
        { }

        protected virtual void InitHedgeFlagList(List<string> list)
        { }

        protected override void DoInit()
        {
            // Base initialisation runs first, then the list is filled, and only then is the view
            // created over it.
            base.DoInit();
            InitHedgeFlagList(_HedgeFlagList);
            HedgeFlagView = new ListCollectionViewEx(_HedgeFlagList);
        }

        protected override void OnParamPropertyChanged(string propertyName)
        {
            // HedgeFlag changes are not passed to the base handler, and they are dropped when
            // OrderParam is not a FutureStrategyOrderParam.
            if (propertyName == nameof(FutureStrategyOrderParam.HedgeFlag))
            {
                var realParam = OrderParam as FutureStrategyOrderParam;
                if (realParam != null)
                {
                    SelectedHedgeFlag = realParam.HedgeFlag;
                    return;
                }
            }
            else
            {
                base.OnParamPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// The base runs first, then the selection is loaded from a future parameter object.
        /// </summary>
        protected override void InitParam(StrategyOrderParam param)
        {
            base.InitParam(param);
            if (param is FutureStrategyOrderParam realParam)
            {
                SelectedHedgeFlag = realParam.HedgeFlag;
            }
        }
    }
}
