/*
 * Extends the inherited instruction model with an instance identifier and a remaining-seconds
 * count. Each is kept in a private field, and its setter calls the inherited OnPropertyChanged
 * with the property's name only when the new value differs from the stored one.
 */
namespace WCATSWPF.DataService
{
        public class ToBeConfirmInstructionViewModel : ViewModel.Strategy.UniversalStrategyAPI.UniversalInstruction
        {
                #region public 属性 
                /// <summary>
                /// Starts as an empty string rather than null, so reads before any assignment
                /// return "".
                /// </summary>
                private string _InstanceID=string.Empty;
                public string InstanceID
                {
                        get { return _InstanceID; }
                        set
                        {
                                if (_InstanceID != value)
                                {
                                        _InstanceID = value;
                                        OnPropertyChanged(nameof(InstanceID));
                                }
                        }
                }

                private int _RemainSeconds;
                public int RemainSeconds
                {
                        get { return _RemainSeconds; }
                        set
                        {
                                // Assigning the count it already holds, such as 30 over 30, raises
                                // no notification.
                                if (_RemainSeconds != value)
                                {
                                        _RemainSeconds = value;
                                        OnPropertyChanged(nameof(RemainSeconds));
                                }
                        }
                }
                #endregion
        }

}
