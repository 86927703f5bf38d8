/*
 * Monitors request statistics for three summary panels (order, smart order, and algorithm start),
 * each identified by a stat key. StartMonitor marks every panel with SubStatus 1 and subscribes
 * each key through the flat-buffers manager. Each subscription's result callback sets that panel
 * to SubStatus 2 when nRetCode is 0, or to 0 with the returned error message otherwise. Incoming
 * summaries are handed to the UI thread, which updates the panel with the matching key or appends
 * a new panel for an unknown key. SidewayMetricItemViewModel is the bindable row for one account
 * in a metric table.
 */
using CATSBizManager_CSharp;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Common;

namespace WCATSWPF.View
{
    /// <summary>
    /// Numeric fields start as NaN, so a value never set is distinguishable from a real zero; text
    /// fields start empty.
    /// </summary>
    public class SidewayMetricItemViewModel : BindableBase
    {
        private string _CatsAcct = string.Empty;
        private string _AcctType = string.Empty;
        private string _Acct = string.Empty;
        private double _Value = double.NaN;
        private double _ExtValue1 = double.NaN;
        private double _ExtValue2 = double.NaN;
        public string CatsAcct
        {
            get { return _CatsAcct; }
            set
            {
                if (_CatsAcct != value)
                {
                    _CatsAcct = value;
                    OnPropertyChanged(nameof(CatsAcct));
                }
            }
        }
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged(nameof(AcctType));
                }
            }
        }
        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged(nameof(Acct));
                }
            }
        }
        public double Value
        {
            get { return _Value; }
            set
            {
                // NaN != NaN is true, so assigning NaN over NaN still stores it and raises a
                // notification.
                if (_Value != value)
                {
                    _Value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }
        public double ExtValue1
        {
            get { return _ExtValue1; }
            set
            {
                if (_ExtValue1 != value)
                {
                    _ExtValue1 = value;
                    OnPropertyChanged(nameof(ExtValue1));
                }
            }
        }
        public double ExtValue2
        {
            get { return _ExtValue2; }
            set
            {
                if (_ExtValue2 != value)
                {
                    _ExtValue2 = value;
                    OnPropertyChanged(nameof(ExtValue2));
                }
            }
        }


    }


    public class SidewayMonitorViewModel : BindableBase
    {
        /// <summary>
        /// Sub looks up these three panels by key and dereferences the result, so they must stay in
        /// this collection.
        /// </summary>
        public ObservableCollection<SidewayRequestSummaryView> RequestSummarys { get; set; } = new ObservableCollection<SidewayRequestSummaryView>();

        public SidewayMonitorViewModel()
        {
            RequestSummarys.Add(new SidewayRequestSummaryView(new SidewayRequestSummaryViewModel(CatsFlatBuffersManager._StatOrderRequestSummaryPrimaryKey)));
            RequestSummarys.Add(new SidewayRequestSummaryView(new SidewayRequestSummaryViewModel(CatsFlatBuffersManager._StatSmartOrderRequestSummaryPrimaryKey)));
            RequestSummarys.Add(new SidewayRequestSummaryView(new SidewayRequestSummaryViewModel(CatsFlatBuffersManager._StatStartAlgoRequestSummaryPrimaryKey)));

        }

        /// <summary>
        /// Work is queued to the UI dispatcher with BeginInvoke, so the collection and panel
        /// properties change only on the UI thread and the caller is not blocked.
        /// </summary>
        void RequestSummaryCallback(protocol.FB_SidewayRequestStatSummary summary)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // Matches on StatTypeId; a summary with a key not yet shown gets a fresh panel at
                // the end of the list.
                var viewModel = RequestSummarys.FirstOrDefault(x => x.ViewModel.Key == summary.StatTypeId);
                if (viewModel != null)
                {
                    viewModel.ViewModel.Update(summary);
                }
                else
                {
                    var vm = new SidewayRequestSummaryViewModel(summary.StatTypeId);
                    vm.Update(summary);
                    RequestSummarys.Add(new SidewayRequestSummaryView(vm));
                }

            });
        }


        public void StartMonitor()
        {
            // Each call issues all three subscriptions again.
            Sub();
        }



        void Sub()
        {

            // All three panels show SubStatus 1 before any request is sent; the result callbacks
            // later overwrite it.
            RequestSummarys.FirstOrDefault(x => x.ViewModel.Key == CatsFlatBuffersManager._StatOrderRequestSummaryPrimaryKey).ViewModel.SubStatus = 1;
            RequestSummarys.FirstOrDefault(x => x.ViewModel.Key == CatsFlatBuffersManager._StatSmartOrderRequestSummaryPrimaryKey).ViewModel.SubStatus = 1;
            RequestSummarys.FirstOrDefault(x => x.ViewModel.Key == CatsFlatBuffersManager._StatStartAlgoRequestSummaryPrimaryKey).ViewModel.SubStatus = 1;

            // RequestSummaryCallback receives the data stream; the lambda receives only the
            // subscribe result and updates that one panel on the UI thread.
            CATSBizManager.GetInstance().GetFlatBuffersManager().SubRequestSummary(CatsFlatBuffersManager._StatOrderRequestSummaryPrimaryKey, RequestSummaryCallback, (ret) =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    var viewModel = RequestSummarys.FirstOrDefault(x => x.ViewModel.Key == CatsFlatBuffersManager._StatOrderRequestSummaryPrimaryKey).ViewModel;
                    // A return code of 0 gives status 2 and clears the message. Any other code
                    // gives status 0 and shows sErrorMsg, so a code of 5 leaves the panel at 0
                    // with the server's text.
                    viewModel.SubStatus = ret.nRetCode == 0 ? 2 : 0;
                    viewModel.SubErrorMsg = ret.nRetCode == 0 ? string.Empty : ret.sErrorMsg;
                });
            });


            CATSBizManager.GetInstance().GetFlatBuffersManager().SubRequestSummary(CatsFlatBuffersManager._StatSmartOrderRequestSummaryPrimaryKey, RequestSummaryCallback, (ret) =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    var viewModel = RequestSummarys.FirstOrDefault(x => x.ViewModel.Key == CatsFlatBuffersManager._StatSmartOrderRequestSummaryPrimaryKey).ViewModel;
                    viewModel.SubStatus = ret.nRetCode == 0 ? 2 : 0;
                    viewModel.SubErrorMsg = ret.nRetCode == 0 ? string.Empty : ret.sErrorMsg;
                });
            });

            CATSBizManager.GetInstance().GetFlatBuffersManager().SubRequestSummary(CatsFlatBuffersManager._StatStartAlgoRequestSummaryPrimaryKey, RequestSummaryCallback, (ret) =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    var viewModel = RequestSummarys.FirstOrDefault(x => x.ViewModel.Key == CatsFlatBuffersManager._StatStartAlgoRequestSummaryPrimaryKey).ViewModel;
                    viewModel.SubStatus = ret.nRetCode == 0 ? 2 : 0;
                    viewModel.SubErrorMsg = ret.nRetCode == 0 ? string.Empty : ret.sErrorMsg;
                });
            });




        }

    }
}
