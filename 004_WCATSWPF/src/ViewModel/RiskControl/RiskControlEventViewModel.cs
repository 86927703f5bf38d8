/*
 * Wraps one risk-control event in a bindable object: the constructor copies the event's code,
 * account type, account, parameter key and value, current value and message into properties that
 * raise OnPropertyChanged when they change. Time is the local time the wrapper was built, not a
 * value read from the event.
 */
using CATSBizManager_CSharp;
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.RiskControl
{
    //风控触发事件ViewModel
    public class RiskControlEventViewModel : BindableBase
    {
        /// <summary>
        /// Starts at DateTime.MinValue, but the constructor always overwrites it with DateTime.Now.
        /// </summary>
        private DateTime _Time = DateTime.MinValue;
        /// <summary>
        /// String fields start empty, and the setters skip both the assignment and the notification
        /// when the new value equals the stored one by ordinal string equality.
        /// </summary>
        private string _EventCode = string.Empty;
        private string _AcctType = string.Empty;
        private string _Acct = string.Empty;
        private string _ParamKey = string.Empty;
        private string _ParamValue = string.Empty;
        private string _CurrentValue = string.Empty;
        private string _EventMsg = string.Empty;

        public DateTime Time
        {
            get
            {
                return _Time;
            }
            set
            {
                if (_Time != value)
                {
                    _Time = value;
                    OnPropertyChanged("Time");
                }
            }
        }

        public string EventCode
        {
            get
            {
                return _EventCode;
            }
            set
            {
                if(_EventCode != value)
                {
                    _EventCode = value;
                    OnPropertyChanged("EventCode");
                }
            }
        }

        public string AcctType
        {
            get
            {
                return _AcctType;
            }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        public string Acct
        {
            get
            {
                return _Acct;
            }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        public string ParamKey
        {
            get
            {
                return _ParamKey;
            }
            set
            {
                if (_ParamKey != value)
                {
                    _ParamKey = value;
                    OnPropertyChanged("ParamKey");
                }
            }
        }

        public string ParamValue
        {
            get
            {
                return _ParamValue;
            }
            set
            {
                if (_ParamValue != value)
                {
                    _ParamValue = value;
                    OnPropertyChanged("ParamValue");
                }
            }
        }

        public string CurrentValue
        {
            get
            {
                return _CurrentValue;
            }
            set
            {
                if (_CurrentValue != value)
                {
                    _CurrentValue = value;
                    OnPropertyChanged("CurrentValue");
                }
            }
        }

        public string EventMsg
        {
            get
            {
                return _EventMsg;
            }
            set
            {
                if (_EventMsg != value)
                {
                    _EventMsg = value;
                    OnPropertyChanged("EventMsg");
                }
            }
        }

        /// <summary>
        /// rcEvent is dereferenced directly, so it must not be null. Each copy goes through its
        /// setter: an empty source string leaves the empty default with no notification, while null
        /// replaces the empty default and does notify.
        /// </summary>
        public RiskControlEventViewModel(RiskControlEvent rcEvent)
        {
            // Stamped at construction, so events wrapped in the same batch can differ by the time
            // taken to build each one.
            Time = DateTime.Now;
            EventCode = rcEvent.eventCode;
            AcctType = rcEvent.acctType;
            Acct = rcEvent.acct;
            ParamKey = rcEvent.paramKey;
            ParamValue = rcEvent.paramValue;
            CurrentValue = rcEvent.currentValue;
            EventMsg = rcEvent.eventMsg;
        }
    }
}
