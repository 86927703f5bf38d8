/*
 * Lets the user edit the rise-rate ranges of an IncreaseRateMonitorViewModel on a working copy.
 * The constructor copies each MinRate/MaxRate pair into RateTuples. SaveCommand writes the edited
 * values back by index, asks the monitor to save them, and closes the dialog.
 */
using System.Collections.ObjectModel;
using CATSBizManager_CSharp;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    public class IncreateRateRangeSettingViewModel : CloseableViewModel
    {
        public ObservableCollection<IncreaseRateTuple> RateTuples { get; private set; } = new ObservableCollection<IncreaseRateTuple>();
        private System.Windows.Input.ICommand _SaveCommand;
        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                if (_SaveCommand == null)
                {
                    _SaveCommand = new RelayCommand(param =>
                    {
                        if (Monitor != null)
                        {
                            // Index i addresses the matching monitor entry because RateTuples was
                            // filled one-for-one from Monitor.MonitorParams.RateTuples in the
                            // constructor. With a null monitor nothing is written and the dialog
                            // stays open.
                            for (int i = 0; i < RateTuples.Count; i++)
                            {
                                Monitor.MonitorParams.RateTuples[i].MinRate = RateTuples[i].MinRate;
                                Monitor.MonitorParams.RateTuples[i].MaxRate = RateTuples[i].MaxRate;
                            }
                            Monitor.SaveRangeCommand.Execute(null);
                            CloseCommand.Execute(null);
                        }
                    });
                }

                return _SaveCommand;
            }
        }

        private IncreaseRateMonitorViewModel Monitor { get; set; } 

        public IncreateRateRangeSettingViewModel(IncreaseRateMonitorViewModel monitor)
        {
            Monitor = monitor;
            if(Monitor != null)
            {
                foreach (var rateTuple in Monitor.MonitorParams.RateTuples)
                {
                    // New tuples are built from the values, so edits in the dialog change only
                    // these objects until SaveCommand copies them back.
                    RateTuples.Add(new IncreaseRateTuple(rateTuple.MinRate, rateTuple.MaxRate));
                }
            }
            
        }
    }

   
}
