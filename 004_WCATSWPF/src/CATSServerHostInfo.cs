/*
 * Holds one server host's connection details for display: quote and trade addresses, ports,
 * round-trip times and a description, all kept as strings. Each setter stores the new value and
 * calls the base view model's OnPropertyChanged with the property's name. When the value is
 * unchanged, the setter does nothing, so repeated identical assignments raise no notification.
 * Nothing is parsed or validated, so ports and times are kept exactly as given, null included.
 */
namespace WCATSWPF
{
    public class CATSServerHostInfo : ViewModel.BaseViewModel
    {
        private string _HqRoundtripTime;

        public string HqRoundtripTime
        {
            get
            {
                return _HqRoundtripTime;
            }
            set
            {
                // String != compares contents, so assigning "1.2 ms" over an equal "1.2 ms" skips
                // both the store and the notification.
                if (_HqRoundtripTime != value)
                {
                    _HqRoundtripTime = value;
                    // The literal must match the property name exactly, or the notification goes
                    // out under a name that no binding uses.
                    OnPropertyChanged("HqRoundtripTime");
                }
            }
        }

        public string _TradeRoundtripTime;

        public string TradeRoundtripTime
        {
            get
            {
                return _TradeRoundtripTime;
            }
            set
            {
                if (_TradeRoundtripTime != value)
                {
                    _TradeRoundtripTime = value;
                    OnPropertyChanged("TradeRoundtripTime");
                }
            }
        }

        private string _TradeServer;

        public string TradeServer
        {
            get
            {
                return _TradeServer;
            }
            set
            {
                if (_TradeServer != value)
                {
                    _TradeServer = value;
                    OnPropertyChanged("TradeServer");
                }
            }
        }

        private string _TradePort;

        public string TradePort
        {
            get
            {
                return _TradePort;
            }
            set
            {
                // The port is text, so "8080" and " 8080" count as different values and each
                // assignment between them notifies.
                if (_TradePort != value)
                {
                    _TradePort = value;
                    OnPropertyChanged("TradePort");
                }
            }
        }

        private string _HQServer;

        public string HQServer
        {
            get
            {
                return _HQServer;
            }
            set
            {
                if (_HQServer != value)
                {
                    _HQServer = value;
                    OnPropertyChanged("HQServer");
                }
            }
        }

        private string _HQPort;

        public string HQPort
        {
            get
            {
                return _HQPort;
            }
            set
            {
                if (_HQPort != value)
                {
                    _HQPort = value;
                    OnPropertyChanged("HQPort");
                }
            }
        }

        private string _Desc;

        public string Desc
        {
            get
            {
                return _Desc;
            }
            set
            {
                if (_Desc != value)
                {
                    _Desc = value;
                    OnPropertyChanged("Desc");
                }
            }
        }
    }
}
