/*
 * Builds a chart view for one strategy instance. The constructor turns each pending/filled entry
 * into a "code name" line in SymbolFullList and selects the first. Selecting a symbol runs
 * CreateFSViewModel, which keeps the code before the first space. When that code differs from the
 * current one, it builds a new FSViewModel, attaches market data subscribed for that code and
 * creates a new order chart. InstanceID is pushed into whichever order chart exists, both when the
 * ID changes and when a chart is created.
 */
using System;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.GYT0;
using WCATSWPF.ViewModel.Strategy.QUADAVIK;

namespace WCATSWPF.ViewModel.Strategy
{
    public class GYT0InstanceExtraViewModel : CloseableViewModel
    {
        private FSViewModel _FSViewModel;
        public FSViewModel FSViewModel
        {
            get { return _FSViewModel; }
            set
            {
                if (_FSViewModel != value)
                {
                    _FSViewModel = value;
                    OnPropertyChanged(nameof(FSViewModel));
                }
            }
        }

        private GYT0FSTradeOrderChart _OrderChart;
        public GYT0FSTradeOrderChart OrderChart
        {
            get { return _OrderChart; }
            set
            {
                if (_OrderChart != value)
                {
                    _OrderChart = value;
                    OnPropertyChanged(nameof(OrderChart));
                }
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<string> _SymbolFullList = new System.Collections.ObjectModel.ObservableCollection<string>();
        public System.Collections.ObjectModel.ObservableCollection<string> SymbolFullList
        {
            get { return _SymbolFullList; }
            set
            {
                if (_SymbolFullList != value)
                {
                    _SymbolFullList = value;
                    OnPropertyChanged("SymbolFullList");
                }
            }
        }

        private string _SelectedSymbol;
        public string SelectedSymbol
        {
            get { return _SelectedSymbol; }
            set
            {
                if (_SelectedSymbol != value)
                {
                    _SelectedSymbol = value;
                    OnPropertyChanged("SelectedSymbol");
                    this.CreateFSViewModel(this.SelectedSymbol);
                }
            }
        }

        private string _InstanceID = string.Empty;
        public string InstanceID
        {
            get
            {
                return _InstanceID;
            }
            set
            {
                if (_InstanceID != value)
                {
                    _InstanceID = value;
                    OnPropertyChanged(nameof(InstanceID));
                    if (this.OrderChart != null)
                    {
                        this.OrderChart.InstanceID = _InstanceID;
                    }
                }
            }
        }

        /// <summary>
        /// Expects at least one entry in pendingAndFillInfos, because SymbolFullList[0] below
        /// throws on an empty list. Each entry is shown as its SymbolFull, a space, then the
        /// converter's name for it.
        /// </summary>
        public GYT0InstanceExtraViewModel(System.Collections.ObjectModel.ObservableCollection<GYT0PendingAndFilledInfoEx> pendingAndFillInfos, string instanceID)
        {
            WCATSWPF.Common.SymbolFullToSymbolNameConverter converter = new SymbolFullToSymbolNameConverter();
            foreach (var item in pendingAndFillInfos)
            {
                this.SymbolFullList.Add(item.SymbolFull + " " + converter.Convert(item.SymbolFull, null, null, null));
            }
            // Setting SelectedSymbol already builds the FSViewModel and chart while InstanceID is
            // still empty. The next line then copies the real ID into that chart. The explicit
            // call after it finds the same code and only redraws the chart.
            this.SelectedSymbol = this.SymbolFullList[0];
            this.InstanceID = instanceID;
            CreateFSViewModel(this.SelectedSymbol);
        }

        private void CreateFSViewModel(string selectedSymbol)
        {
            if (this.OrderChart != null)
                this.OrderChart.UpdateDrawing();

            if (!string.IsNullOrEmpty(selectedSymbol))
            {
                // Keeps only the code: a list entry "A B" becomes "A", which is what the
                // comparison and the market-data subscription use.
                selectedSymbol = selectedSymbol.Split(' ')[0];

                // A new view model and chart are built only when the code changes, so reselecting
                // the same symbol just redraws the existing chart.
                if (this.FSViewModel == null
                    || this.FSViewModel.Stock.CodeWidthMarket != selectedSymbol)
                {
                    if (!string.IsNullOrEmpty(selectedSymbol))
                    {
                        this.FSViewModel = new FSViewModel(new WCATSWPF.Common.StockInfo(selectedSymbol));

                        this.FSViewModel.Adapter.MDViewModel = CATSAdapter.CATSCommonMDAdapter.SubCommonMD(selectedSymbol);

                        // The chart is created after FSViewModel is assigned because
                        // CreateTradeOrderChart reads FSViewModel.Parameter.
                        this.OrderChart = this.CreateTradeOrderChart();
                        this.OrderChart.InstanceID = InstanceID;
                    }
                }
            }
        }

        /// <summary>
        /// Overridable factory for the order chart; it must run only after FSViewModel is set.
        /// </summary>
        protected virtual GYT0FSTradeOrderChart CreateTradeOrderChart()
        {
            return new GYT0FSTradeOrderChart(this.FSViewModel.Parameter);
        }

        private ICommand _InstanceIDCopyCommand;
        public ICommand InstanceIDCopyCommand
        {
            get
            {
                if (this._InstanceIDCopyCommand == null)
                {
                    // Created once, on first access. It copies InstanceID to the clipboard and
                    // shows a confirmation message with a timeout of 1000.
                    this._InstanceIDCopyCommand = new RelayCommand((param) =>
                    {
                       System.Windows.Forms.Clipboard.SetDataObject(this.InstanceID);
                        MessageBoxUtils.WPFMessageBox.ShowTimeout(null, this.InstanceID, ResourcesHelper.GetResource("Res_CopySucceeded"), 1000, true, false);
                    });
                }
                return _InstanceIDCopyCommand;
            }
        }
    }
}
