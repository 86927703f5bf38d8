/*
 * A bindable name/value pair for one user parameter: each setter stores a changed value and raises
 * change notification, then shows a reminder box if the new value is blank.
 */
using MessageBoxUtils;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class LocalTickUserParamViewModel:BaseViewModel
    {
        string _name;

        public string name
        {
            get { return _name; }
            set
            {
                // The blank check runs after the value is stored and announced, so an empty or
                // whitespace entry is still kept; the warning only informs, and the return merely
                // ends the setter.
                if (_name != value)
                {
                    _name = value;

                    OnPropertyChanged("name");

                    if (string.IsNullOrWhiteSpace(name))
                    {
                        WPFMessageBox.Show("参数名不能为空!",ResourcesHelper.GetResource("Res_Remind"));
                        return;
                    }
                }
            }
        }
        string _value;

        public string value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;

                    OnPropertyChanged("value");

                    if (string.IsNullOrWhiteSpace(value))
                    {
                        WPFMessageBox.Show("参数值不能为空!", ResourcesHelper.GetResource("Res_Remind"));
                        return;
                    }
                }
            }
        }
    }
}
