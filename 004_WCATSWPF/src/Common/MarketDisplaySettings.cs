/*
 * Single shared object that says whether market update times are shown. The value is read from
 * BasicSettingViewModel the first time it is read, and a change notice is raised only when a set
 * changes the value. Because the constructor is private, code must use Instance.
 */
namespace WCATSWPF.Common {
public class MarketDisplaySettings : BindableBase {
    bool _isDisplayMarketUpdateTime;
    bool _initialized;

    private MarketDisplaySettings() {

    }

    public bool IsDisplayMarketUpdateTime {
        get {
            if (!_initialized) {
                _initialized = true;
                _isDisplayMarketUpdateTime = WCATSWPF.ViewModel.BasicSettingViewModel.GetDisplayTheMarketUpdateTime();
            }
            return _isDisplayMarketUpdateTime;
        }
        set {
            // Marking it initialized first means a set before any read is never overwritten by the
            // later load. That early set compares against the default false, not the stored
            // setting.
            _initialized = true;
            if (_isDisplayMarketUpdateTime != value) {
                _isDisplayMarketUpdateTime = value;
                OnPropertyChanged(nameof(IsDisplayMarketUpdateTime));
            }
        }
    }

    public static MarketDisplaySettings Instance { get; } = new MarketDisplaySettings();
}
}
