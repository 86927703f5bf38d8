/*
 * Config-tagged settings for position balance control: a checkable numeric parameter that defaults
 * to 2, and a control type. Both setters raise change notification only when the value differs.
 * Check enforces the allowed range.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    [Config("PositionBalanceControlConfig")]
    public class PositionBalanceControlConfig : ViewModelBase
    {
        protected CheckedDoubleParam _Param = new CheckedDoubleParam() { Value = 2 };
        public CheckedDoubleParam Param
        {
            get
            {
                return _Param;
            }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }
        protected PositionBalanceControlType _Type;
        public PositionBalanceControlType Type
        {
            get { return _Type; }
            set
            {
                if (_Type != value)
                {
                    _Type = value;
                    this.OnPropertyChanged("Type");
                }
            }
        }
        public void Check()
        {
            // The range test runs only when the parameter is checked. With the check on, 2 and 4
            // pass, while 1.9, 4.5 or NaN throw. An unchecked value of any size is accepted.
            if (this.Param.IsChecked && !(this.Param.Value >= 2 && this.Param.Value <= 4))
                throw new Exception(ResourcesHelper.GetResource("Res_PositionBalanceControlValueRange24"));
        }
    }
}
