/*
 * Adds the same two notifying properties to the inherited order model: an instance identifier and
 * a remaining-seconds count. Each is kept in a private field and passed by name to
 * OnPropertyChanged only after its value actually changes.
 */
namespace WCATSWPF.DataService
{
        public class ToBeConfirmOrderViewModel : ViewModel.Trade.BaseOrderViewModel
        {
                #region public 属性 
                private string _InstanceID=string.Empty;
                public string InstanceID
                {
                        get { return _InstanceID; }
                        set
                        {
                                // String != compares by value, so assigning an equal string leaves
                                // the field unchanged and raises nothing.
                                if (_InstanceID != value)
                                {
                                        _InstanceID = value;
                                        OnPropertyChanged(nameof(InstanceID));
                                }
                        }
                }

                /// <summary>
                /// Holds 0 until assigned, and the setter has no range check, so a negative count
                /// is stored as given.
                /// </summary>
                private int _RemainSeconds;
                public int RemainSeconds
                {
                        get { return _RemainSeconds; }
                        set
                        {
                                if (_RemainSeconds != value)
                                {
                                        _RemainSeconds = value;
                                        OnPropertyChanged(nameof (RemainSeconds));
                                }
                        }
                }
                #endregion
        }

}
