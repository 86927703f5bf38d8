/*
 * Holds one alert rule: the notify key it applies to, how values are compared (value type plus
 * compare pattern) and the threshold string they are compared against, each raising
 * OnPropertyChanged on change so it can be edited through bindings. The alert manager finds a rule
 * by Key and uses ValueType with CompareType to pick its comparison function.
 */
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Other
{
    public class ClientAlertSettingItem : BaseViewModel
    {
        private string _Key = string.Empty;
        /// <summary>
        /// Must equal the sKey of incoming notify items for the rule to apply; the manager uses the
        /// first rule with a matching Key.
        /// </summary>
        public string Key { get
            {
                return _Key;
            }
            set
            {
                if(_Key != value)
                {
                    _Key = value;
                    OnPropertyChanged("Key");
                }
            }
        }

        private string _Description = string.Empty;
        public string Description { 
            get
            {
                return _Description;
            }
            set
            {
                if (_Description != value)
                {
                    _Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        private ClientAlertThresholdValueType _ValueType;
        public ClientAlertThresholdValueType ValueType { get
            {
                return _ValueType;
            }
            set
            {
                if (_ValueType != value)
                {
                    _ValueType = value;
                    OnPropertyChanged("ValueType");
                }
            }
        }

        private ClientAlertComparePattern _CompareType;
        public ClientAlertComparePattern CompareType
        {
            get
            {
                return _CompareType;
            }
            set
            {
                if (_CompareType != value)
                {
                    _CompareType = value;
                    OnPropertyChanged("CompareType");
                }
            }
        }

        /// <summary>
        /// Kept as a string and converted only by the comparison function: for numeric rules "30"
        /// is compared as a number, for text rules it is compared or searched literally, and an
        /// empty threshold with contains matches every value.
        /// </summary>
        private string _ThresholdValueString = string.Empty;
        public string ThresholdValueString
        {
            get
            {
                return _ThresholdValueString;
            }
            set
            {
                if (_ThresholdValueString != value)
                {
                    _ThresholdValueString = value;
                    OnPropertyChanged("ThresholdValueString");
                }
            }
        }

        /// <summary>
        /// Description and threshold are not set here and stay empty until assigned, as the manager
        /// does with object initializers.
        /// </summary>
        public ClientAlertSettingItem(string key, ClientAlertThresholdValueType valueType, ClientAlertComparePattern comparePattern)
        {
            Key = key;
            ValueType = valueType;
            CompareType = comparePattern;
        }
    }
}
