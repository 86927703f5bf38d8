/*
 * Extends the strategy extra settings with two display-only values, a localized caption and the
 * current basis price. Each raises a change notification when replaced, so the panel can show them
 * beside the saved settings.
 */
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.View;
using WCATSWPF.View.Trade;
using WCATSWPF.View.Strategy;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy;
using System.Speech;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    /// <summary>
    /// BDS 策略显示参数的界面额外参数（不能参与序列化）。
    /// </summary>
    public class BDSOtherParamEx : BDSOtherParam
    {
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
                    OnPropertyChanged("CurrentBasisTitle");
                }
            }
        }
        /// <summary>
        /// The caption is looked up from the resources once, when the object is created, so it
        /// changes afterwards only if the property is set again.
        /// </summary>
        private string _CurrentBasisTitle = ResourcesHelper.GetResource("Res_CurrentBasis");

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
                    OnPropertyChanged("CurrentBasis");
                }
            }
        }
        /// <summary>
        /// Stays null until a caller assigns a price, so views must tolerate an empty basis.
        /// </summary>
        private UIPrice _CurrentBasis;
    }

}
