/*
 * Extends the GYT0 automatic profit-and-loss CSV export view model with a bindable export time for
 * grid trading strategies.
 */
using System;
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.GridTrade
{
    /// <summary>
    /// 网格交易策略自动导出交易盈亏CSV ViewModel
    /// 继承GYT0策略的自动导出功能，并添加导出时间
    /// </summary>
    public class GridTradeAutoExportPnlCsvViewModel : GYT0AutoExportDTradePnlCsvViewModel
    {
        /// <summary>
        /// Defaults to the moment the view model is created; the setter notifies only when the
        /// value actually changes.
        /// </summary>
        private DateTime _ExportTime = DateTime.Now;

        /// <summary>
        /// 导出时间
        /// </summary>
        public DateTime ExportTime
        {
            get { return _ExportTime; }
            set
            {
                if (_ExportTime != value)
                {
                    _ExportTime = value;
                    OnPropertyChanged("ExportTime");
                }
            }
        }
    }
}
