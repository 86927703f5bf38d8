/*
 * Keeps a parsed copy of each of the base class's three string parameters Param1, Param2 and
 * Param3. The constructor subscribes to the object's own PropertyChanged event, so each change to
 * a base Param reparses it into the matching Ex property, which then raises its own notification.
 * Text that does not parse gives null.
 */
using System;
using System.Globalization;

namespace WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy
{
    public class APBType2ParamEx : APBType2Param
    {
        private APBType2SubParam _Param1Ex;
        private APBType2SubParam _Param2Ex;
        private APBType2SubParam _Param3Ex;

        public APBType2SubParam Param1Ex
        {
            get { return _Param1Ex; }
            // The setters compare by reference, so a freshly parsed object always notifies, even
            // when its values match the old one.
            set { if (_Param1Ex != value) { _Param1Ex = value; OnPropertyChanged("Param1Ex"); } }
        }

        public APBType2SubParam Param2Ex
        {
            get { return _Param2Ex; }
            set { if (_Param2Ex != value) { _Param2Ex = value; OnPropertyChanged("Param2Ex"); } }
        }

        public APBType2SubParam Param3Ex
        {
            get { return _Param3Ex; }
            set { if (_Param3Ex != value) { _Param3Ex = value; OnPropertyChanged("Param3Ex"); } }
        }

        public APBType2ParamEx()
        {
            this.PropertyChanged += APBType2ParamEx_PropertyChanged;
        }

        private void APBType2ParamEx_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Param1")
            {
                this.Param1Ex = ConvertToSubParam(this.Param1);
            }
            else if (e.PropertyName == "Param2")
            {
                this.Param2Ex = ConvertToSubParam(this.Param2);
            }
            else if (e.PropertyName == "Param3")
            {
                this.Param3Ex = ConvertToSubParam(this.Param3);
            }
        }

        private APBType2SubParam ConvertToSubParam(string param)
        {
            // Null or empty input clears the matching Ex property.
            if (string.IsNullOrEmpty(param)) return null;
            string[]? arr = param.Split(':');
            // For example, "60:30:0" gives Time 09:31:00 (09:30:00 plus 60 seconds), Inverval 30
            // and the unlimited-times resource text.
            if (arr != null && 3 == arr.Length && arr[0].IsInt() && arr[1].IsInt() && arr[2].IsInt())
            {
                return new APBType2SubParam()
                {
                    Time = DateTime.ParseExact("093000", "HHmmss", CultureInfo.InvariantCulture).AddSeconds(arr[0].ToInt(-1)),
                    Inverval = arr[1].ToInt(-1),
                    CountText = (arr[2] == "0") ? System.ResourcesHelper.GetResource("Res_UnlimitedTimes", null) : arr[2],
                };
            }
            // Anything other than exactly three integer parts also yields null.
            return null;
        }
    }
}
