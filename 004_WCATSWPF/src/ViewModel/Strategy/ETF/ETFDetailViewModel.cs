/*
 * Backs a detail window for one ETF symbol. The constructor creates an ETFInfoViewModel and asks
 * it to query, and its callback copies fund id, trading day, the two cash amounts (as two-decimal
 * strings) and the component list into a shared order item. Switching tabs builds the list view
 * models lazily: the first visit to tab 1 or tab 2 creates the matching list view model from that
 * shared item and the symbol. Tab 0 builds nothing.
 */
using CATSBizManager_CSharp;
using System;
using System.Runtime.Serialization.Json;
using System.Text.Json;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFDetailViewModel : CloseableViewModel
    {

        public ETFInfoViewModel ETFInfo { get; private set; }

        /// <summary>
        /// 历史下单分笔明细数据对象
        /// </summary>
        public ETFHisDetailedListViewModel ETFHisDetailedListInfo
        {

            get => _ETFHisDetailedListInfo; set
            {
                UpdateProperty<ETFHisDetailedListViewModel>(ref _ETFHisDetailedListInfo, value);
            }
        }

        /// <summary>
        /// 下单明细数据对象
        /// </summary>
        public ETFDetailedListViewModel ETFDetailedListInfo
        {
            get => _ETFDetailedListInfo; set
            {
                UpdateProperty<ETFDetailedListViewModel>(ref _ETFDetailedListInfo, value);

            }
        }

        private ETFHisDetailedListViewModel _ETFHisDetailedListInfo;
        private ETFDetailedListViewModel _ETFDetailedListInfo;

        /// <summary>
        /// Filled by the query callback in the constructor, then handed to each list view model
        /// when its tab is first opened.
        /// </summary>
        private ETFHisOrderItem _Item = new ETFHisOrderItem();
        private String _EtfSymbol = String.Empty;

        public int TabSelectedIndex
        {
            get => _TabSelectedIndex;
            set
            {
                // Only a real change does work; the null checks below mean each list view model is
                // created at most once, and later visits to the same tab reuse it.
                if (_TabSelectedIndex != value)
                {
                    _TabSelectedIndex = value;

                    //历史下单详细数据
                    if (value == 2 && ETFHisDetailedListInfo == null)
                    {
                        ETFHisDetailedListInfo = new ETFHisDetailedListViewModel(_Item, _EtfSymbol);
                    }
                    //下单详细数据
                    if (value == 1 && ETFDetailedListInfo == null)
                    {
                        ETFDetailedListInfo = new ETFDetailedListViewModel(_Item, _EtfSymbol,false);
                    }
                    // Raised after any lazy creation, so the selected tab and its newly assigned
                    // content are announced together.
                    OnPropertyChanged(nameof(TabSelectedIndex));
                }
            }
        }
            private int _TabSelectedIndex;
       

        public ETFDetailViewModel(String etfSymbol)
        {
            _EtfSymbol = etfSymbol;

            ETFInfo = new ETFInfoViewModel(etfSymbol);
            // Formatting with "0.00" keeps two decimals, e.g. a cash component of 1234.5 becomes
            // "1234.50" and 7 becomes "7.00".
            ETFInfo.QueryInfo(o =>
            {
                _Item.symbol = o.FundId_ss;
                _Item.date = o.TradingDay;
                _Item.esticash = o.EstimateCashComponent.ToString("0.00");
                _Item.cashdif = o.CashComponent.ToString("0.00");
                _Item.components = o.Components;
            });

        }

    }
}
