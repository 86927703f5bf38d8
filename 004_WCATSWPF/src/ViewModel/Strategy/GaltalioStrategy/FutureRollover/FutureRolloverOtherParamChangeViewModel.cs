/*
 * A dialog view model that edits three open parameters of a running rollover instance. The
 * constructor copies TriggerBasis, TLTimes and SingleOrderCount from the instance's OtherParam
 * into its own fields. UpdateCommand is enabled only when at least one field differs from the
 * instance. When run, it sends all three values to CATSGaltalioZQAdapter and closes the dialog.
 * With a null instance or null OtherParam, the fields keep their defaults and the command stays
 * disabled.
 */
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.FutureRollover
{
    public class FutureRolloverOtherParamChangeViewModel : CloseableViewModel
    {
        /// <summary>
        /// The instance whose OtherParam seeds the fields and is passed to the adapter on update.
        /// </summary>
        private FutureRolloverInstanceViewModel ToUpdateInstance { get; set; }

        private double _TriggerBasis;
        public double TriggerBasis
        {
            get { return _TriggerBasis; }
            set
            {
                if (_TriggerBasis != value)
                {
                    _TriggerBasis = value;
                    OnPropertyChanged("TriggerBasis");
                }
            }
        }

        private int _TLTimes;
        public int TLTimes
        {
            get { return _TLTimes; }
            set
            {
                if (_TLTimes != value)
                {
                    _TLTimes = value;
                    OnPropertyChanged("TLTimes");
                }
            }
        }

        private int _SingleOrderCount;
        public int SingleOrderCount
        {
            get { return _SingleOrderCount; }
            set
            {
                if (_SingleOrderCount != value)
                {
                    _SingleOrderCount = value;
                    OnPropertyChanged("SingleOrderCount");
                }
            }
        }

        private ICommand _UpdateCommand;
        public ICommand UpdateCommand
        {
            get
            {
                if (_UpdateCommand == null)
                {
                    _UpdateCommand = new RelayCommand(o =>
                    {
                        //保存参数
                        CATSGaltalioZQAdapter.UpdateInstanceOpenParam(TriggerBasis, TLTimes, SingleOrderCount, ToUpdateInstance);
                        CloseCommand.Execute(null);
                    }, o =>
                    {
                        return IsParamChanged();
                    });
                }
                return _UpdateCommand;
            }
        }

        /// <summary>
        /// Compares each field with the instance's current value. For example, an instance
        /// TriggerBasis of 5 and a typed 6 returns true. Doubles are compared exactly, so 5.0
        /// against 5.0 counts as unchanged.
        /// </summary>
        private bool IsParamChanged()
        {
            if (ToUpdateInstance == null || ToUpdateInstance.OtherParam == null)
                return false;

            return ToUpdateInstance.OtherParam.TriggerBasis != TriggerBasis
                || ToUpdateInstance.OtherParam.TLTimes != TLTimes
                || ToUpdateInstance.OtherParam.SingleOrderCount != SingleOrderCount;
        }

        public FutureRolloverOtherParamChangeViewModel(FutureRolloverInstanceViewModel toUpdateInstance)
        {
            ToUpdateInstance = toUpdateInstance;
            // Without an instance or its OtherParam, the fields stay at 0, and IsParamChanged
            // keeps UpdateCommand disabled.
            if (ToUpdateInstance != null && ToUpdateInstance.OtherParam != null)
            {
                TriggerBasis = ToUpdateInstance.OtherParam.TriggerBasis;
                TLTimes = ToUpdateInstance.OtherParam.TLTimes;
                SingleOrderCount = ToUpdateInstance.OtherParam.SingleOrderCount;
            }
        }
    }
}
