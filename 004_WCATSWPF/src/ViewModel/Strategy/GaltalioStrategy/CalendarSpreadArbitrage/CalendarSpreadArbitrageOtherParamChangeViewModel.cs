/*
 * Dialog state for editing three opening parameters of a running calendar-spread instance:
 * TriggerBasis, TLTimes and SingleOrderCount. The constructor copies the instance's current
 * OtherParam values into the editable properties. UpdateCommand stays disabled until at least one
 * edited value differs from the instance. It then passes the three values and the instance to
 * CATSCalendarSpreadArbitrageAdapter.UpdateInstanceOpenParam and closes the dialog.
 */
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage
{
    /// <summary>
    /// 日历价差战法的策略变更平衡点ViewModel
    /// </summary>
    public class CalendarSpreadArbitrageOtherParamChangeViewModel : CloseableViewModel
    {
        /// <summary>
        /// The instance being edited. It may be null; then nothing is copied in and IsParamChanged
        /// keeps the update command disabled.
        /// </summary>
        private CalendarSpreadArbitrageInstanceViewModel ToUpdateInstance { get; set; }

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

        /// <summary>
        /// 获取或设置快速开仓的次数
        /// </summary>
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

        /// <summary>
        /// 获取或设置单次操作股票数量
        /// </summary>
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

        /// <summary>
        /// 获取更新命令
        /// </summary>
        private ICommand _UpdateCommand;
        public ICommand UpdateCommand
        {
            get
            {
                if (_UpdateCommand == null)
                {
                    // The values are sent first and the dialog closes only afterwards. If the
                    // adapter call throws, CloseCommand is never reached and the dialog stays open
                    // with the edits intact.
                    _UpdateCommand = new RelayCommand(o =>
                    {
                        CATSCalendarSpreadArbitrageAdapter.UpdateInstanceOpenParam(
                            TriggerBasis, 
                            TLTimes, 
                            SingleOrderCount, 
                            ToUpdateInstance);
                        CloseCommand.Execute(null);
                    },
                    o => IsParamChanged());
                }
                return _UpdateCommand;
            }
        }

        /// <summary>
        /// Compares the edited values with the instance's OtherParam each time CanExecute is
        /// queried. Example: the instance has TLTimes 3 and the dialog has 4, so the command is
        /// enabled; setting it back to 3 disables it again. TriggerBasis uses exact double
        /// inequality, so any difference at all counts as a change.
        /// </summary>
        private bool IsParamChanged()
        {
            if (ToUpdateInstance == null || ToUpdateInstance.OtherParam == null) return false;
            return
                ToUpdateInstance.OtherParam.TriggerBasis != TriggerBasis
                || ToUpdateInstance.OtherParam.TLTimes != TLTimes
                || ToUpdateInstance.OtherParam.SingleOrderCount != SingleOrderCount;
        }

        public CalendarSpreadArbitrageOtherParamChangeViewModel(CalendarSpreadArbitrageInstanceViewModel toUpdateInstance)
        {
            ToUpdateInstance = toUpdateInstance;
            // The copy goes through the property setters, so PropertyChanged fires for each value.
            // If the instance or its OtherParam is null, all three values stay at 0.
            if (ToUpdateInstance != null && ToUpdateInstance.OtherParam != null)
            {
                TriggerBasis = ToUpdateInstance.OtherParam.TriggerBasis;
                TLTimes = ToUpdateInstance.OtherParam.TLTimes;
                SingleOrderCount = ToUpdateInstance.OtherParam.SingleOrderCount;
            }
        }
    }
}
