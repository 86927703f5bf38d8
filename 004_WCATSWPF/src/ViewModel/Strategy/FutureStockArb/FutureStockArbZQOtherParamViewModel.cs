/*
 * Bindable ZQ other-parameter model that adds the live spread display and the choice lists for the
 * hedge flag and the order sequence. The constructor fills HedgeFlags with three fixed strings and
 * takes OrderSequenceList from a virtual method. FutureStockArbZQViewModel uses the first entry of
 * each list as a default when loading leaves the value empty. Its timer writes CurrentBasis and
 * CurrentBasisTitle once a second.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbZQOtherParamViewModel : FutureStockArbZQOtherParam
    {
        #region Field
        /// <summary>
        /// Initial resource key for the spread caption; the timer switches between this key and a
        /// longer caption, depending on whether both legs have market data.
        /// </summary>
        private string _CurrentBasisTitle = "Res_CurrentSpread";

        private UIPrice _CurrentBasis;
        public IEnumerable<String> _OrderSequenceList;
        public IEnumerable<String> _HedgeFlags;
        #endregion

        #region Property
        public string CurrentBasisTitle
        {
            get
            {
                return _CurrentBasisTitle;
            }
            set
            {
                if (_CurrentBasisTitle != value)
                {
                    _CurrentBasisTitle = value;
                    OnPropertyChanged(nameof(CurrentBasisTitle));
                }
            }
        }

        public UIPrice CurrentBasis
        {
            get
            {
                return _CurrentBasis;
            }
            set
            {
                if (_CurrentBasis != value)
                {
                    _CurrentBasis = value;
                    OnPropertyChanged(nameof(CurrentBasis));
                }
            }
        }

        public IEnumerable<String> OrderSequenceList
        {
            get { return _OrderSequenceList; }
            private set
            {
                if (_OrderSequenceList != value)
                {
                    _OrderSequenceList = value;
                    this.OnPropertyChanged(nameof(OrderSequenceList));
                }
            }
        }

        public IEnumerable<String> HedgeFlags
        {
            get
            {
                return _HedgeFlags;
            }
            set
            {
                if (_HedgeFlags != value)
                {
                    _HedgeFlags = value;
                    OnPropertyChanged(nameof(HedgeFlags));
                }
            }
        }
        #endregion

        #region Constructor
        public FutureStockArbZQOtherParamViewModel()
        {
            // The first entry, "1", becomes the default HedgeFlag when none is loaded.
            this.HedgeFlags = new List<string>() { "1", "2", "3" };

            // 这个列表要通过子类中的方法获取
            OrderSequenceList = GetOrderSequenceList();
        }
        #endregion

        #region Method
        /// <summary>
        /// Runs from the constructor, so an override executes before the overriding class's own
        /// constructor body and must not rely on fields set there. The first returned entry,
        /// "true", becomes the default OrderSequence.
        /// </summary>
        protected virtual IEnumerable<String> GetOrderSequenceList()
        {
            return new List<string>() { "true", "false" };
        }
        #endregion
    }
}
