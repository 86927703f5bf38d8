/*
 * Lists gold ETFs with their expected earnings and starts arbitrage instances from them. The
 * constructor runs InitGoldETFList on a background task. That task selects matching commodity
 * codes, subscribes and initialises the expected-earnings adapter, and then fills ExpectEarnings
 * and builds GoldETFView on the UI dispatcher. Changing SelectedModel raises
 * SelectedGoldETFChanged with the item's full symbol. GoldETFArbCommand hands the clicked item to
 * the owning GoldETFViewModel on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.ETF;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GoldETFMonitorViewModel : CloseableViewModel
    {
        private ObservableCollection<GoldETFExpectEarningItemViewModel> _ExpectEarnings;
        public ObservableCollection<GoldETFExpectEarningItemViewModel> ExpectEarnings
        {
            get {
                return _ExpectEarnings;
            }
            set
            {
                UpdateProperty(ref _ExpectEarnings, value);
            }
        }

        private GoldETFExpectEarningItemViewModel _SelectedModel;
        public GoldETFExpectEarningItemViewModel SelectedModel
        {
            get { return _SelectedModel; }
            set
            {
                if (_SelectedModel != value)
                {
                    _SelectedModel = value;
                    OnPropertyChanged("SelectedModel");
                    // Clearing the selection raises the event with null.
                    SelectedGoldETFChanged?.Invoke(this.SelectedModel?.SymbolFull);
                }
            }
        }

        private SyncNeedListCollecitonView _GoldETFView;
        public SyncNeedListCollecitonView GoldETFView
        {
            get => _GoldETFView;
            set { UpdateProperty(ref _GoldETFView, value); }
        }
        private GoldETFViewModel GoldEtfVM { get; set; }

        public event Action<string> SelectedGoldETFChanged;

        private List<string> GoldETFSymbols { get; set; }
        /// <summary>
        /// Marker text that a commodity's extension string must contain for it to count as a gold
        /// ETF.
        /// </summary>
        readonly string GoldETFText;
        /// <summary>
        /// Codes in this list are left out even when they carry the marker.
        /// </summary>
        readonly List<string> NotShowGoldETFList;

        public GoldETFMonitorViewModel(GoldETFViewModel etfVM)
        {
            this.ExpectEarnings = new ObservableCollection<GoldETFExpectEarningItemViewModel>();

            GoldETFText = "GOLDETF:Y;";

            NotShowGoldETFList = [
                "159830.SZ",
                "159831.SZ",
                "159834.SZ",
                "518600.SH",
                "518680.SH",
                "518860.SH",
                "518890.SH",
            ];

            GoldEtfVM = etfVM;

            // The commodity query and adapter setup run off the UI thread; the bound collection is
            // touched only inside the later dispatcher call.
            Task.Factory.StartNew(() =>
            {
                InitGoldETFList();
            });
        }

        void InitGoldETFList()
        {
            // Keeps commodities of fund type with ETF subtype whose extension contains the marker
            // and whose code is not excluded, then sorts the codes.
            GoldETFSymbols = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity()
                .Where(x => x.m_strCommodityType == CATSBizBase.COM_TYPE_FUND && x.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_ETF && x.m_strExt.Contains(GoldETFText) && !NotShowGoldETFList.Contains(x.m_strCommodityCode)).Select(y => y.m_strCommodityCode).Order().ToList();

            // Subscription comes before Init with the symbol list, and both finish before
            // GetGoldETFExpectEarnings is read on the dispatcher.
            CATSGoldETFExpectEarningAdapter.SubETFExpectEaring();
            CATSGoldETFExpectEarningAdapter.Init(GoldETFSymbols);

            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // ExpectEarnings is changed only on the UI thread, which the bound view requires.
                ExpectEarnings.AddRange(CATSGoldETFExpectEarningAdapter.GetGoldETFExpectEarnings());

                GoldETFView = SyncNeedListCollecitonView.SafeCreateView(this.ExpectEarnings, new object());
                // Makes the first row current once the view exists.
                GoldETFView.MoveCurrentToPosition(0);
            }));
        }

        ICommand _GoldETFArbCommand;
        public ICommand GoldETFArbCommand
        {
            get => _GoldETFArbCommand ?? (_GoldETFArbCommand = new RelayCommand(new Action<object>(o =>
            {
                // Does nothing without an owning view model or when the parameter is not an
                // expected-earnings item.
                if (GoldEtfVM != null)
                {
                    GoldETFExpectEarningItemViewModel etfItem = o as GoldETFExpectEarningItemViewModel;
                    if (etfItem != null)
                    {
                        App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            GoldEtfVM.CreateArbInstance(etfItem);
                        }));
                    }
                }
            })));
        }
    }
}
