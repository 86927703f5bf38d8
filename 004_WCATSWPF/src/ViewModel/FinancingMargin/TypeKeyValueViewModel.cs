/*
 * Pairs the value submitted with a request with the text shown for it on the page. Both properties
 * raise change notifications only on real changes.
 */
using System.Windows;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class TypeKeyValueViewModel : BaseViewModel
    {
        private string _value;
        /// <summary>
        /// 提交请求的key
        /// </summary>
        public string Value
        {
            get => _value;
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }
        private string _Description;
        /// <summary>
        /// 页面显示的值
        /// </summary>
        public string Description
        {
            get => _Description;
            set
            {
                if (_Description != value)
                {
                    _Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Values are set through the properties, so a null argument raises no notification because
        /// it equals the field's starting null.
        /// </summary>
        public TypeKeyValueViewModel(string value, string desc)
        {
            Value = value;
            Description = desc;
        }
    }
}
