/*
 * A parameter model for the "more than" order subtype, with CsvEntry attributes mapping it to CSV
 * columns. It holds the symbol to monitor and a rise percentage. Whenever MoniterSymbolFull
 * changes, its own PropertyChanged handler looks up the symbol's market data and rebuilds the
 * UpAndDown text showing the limit-up and limit-down prices with their percentages against the
 * previous close.
 */
using WCATSCS.Utils.CSVFile;
using System.ComponentModel;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    [CsvEntry("Res_MoreThan")]
    public class UpOverParamViewModel : BaseViewModel
    {
        #region 定义
        private string moniterSymbolFull;

        [CsvEntry("Res_MonitoringCode")]
        public string MoniterSymbolFull
        {
            get { return moniterSymbolFull; }
            set
            {
                if (moniterSymbolFull != value)
                {
                    moniterSymbolFull = value;
                    OnPropertyChanged("MoniterSymbolFull");
                }
            }
        }
        /// <summary>
        /// 涨幅百分比
        /// </summary>
        private double upOverPercent;
        [CsvEntry("Res_MoreThan", "Res_Percentage_BaiFenBi", 1)]
        public double UpOverPrecent
        {
            get { return upOverPercent; }
            set
            {
                if (upOverPercent != value)
                {
                    upOverPercent = value;
                    OnPropertyChanged("UpOverPrecent");
                }
            }
        }

        /// <summary>
        /// Read-only text of the percentage with two decimals, for example 3.5 gives "3.50".
        /// </summary>
        public string MonitorDiffPriceValue
        {
            get
            {
                return UpOverPrecent.ToString("f2");
            }
        }

        private string upAndDown;
        /// <summary>
        /// 涨停价与跌停价信息
        /// </summary>
        public string UpAndDown
        {
            get { return upAndDown; }
            set
            {
                if (upAndDown != value)
                {
                    upAndDown = value;
                    OnPropertyChanged("UpAndDown");
                }
            }
        }

        #region 焦点管理器
        public Common.FocusManagerLogicBox FocusLogicBox { get; set; }

        #endregion
        #endregion
        #region 构造函数
        public UpOverParamViewModel()
            : base()
        {
            // Listening to its own notifications means any assignment of MoniterSymbolFull,
            // including one from the position double-click handler, refreshes UpAndDown.
            this.PropertyChanged += UpOverParamViewModel_PropertyChanged;
        }
        #endregion
        #region 事件
        /// <summary>
        /// Only changes to MoniterSymbolFull are handled; other properties are ignored.
        /// </summary>
        void UpOverParamViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MoniterSymbolFull")
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MoniterSymbolFull);
                // A missing commodity or a zero previous close clears the text, which also avoids
                // dividing by zero.
                if (commodity != null&& commodity.m_dblPrevClose!=0)
                {
                    // The percentages are relative to the previous close. Example: a close of
                    // 10.00 with a limit up of 11.00 and a limit down of 9.00 gives 0.1 and -0.1,
                    // which P2 formats as 10.00% and -10.00%.
                    var upPercent = commodity.m_dblUpPrice / commodity.m_dblPrevClose - 1;
                    var downPercent = commodity.m_dblDownPrice / commodity.m_dblPrevClose - 1;
                    UpAndDown = $"{System.ResourcesHelper.GetResource("Res_LimitUp")} {Helper.WHelper.GetPriceString(commodity.m_dblUpPrice, commodity)}({upPercent:P2})，{System.ResourcesHelper.GetResource("Res_LimitDown")} {Helper.WHelper.GetPriceString(commodity.m_dblDownPrice,commodity)}({downPercent:P2})";
                }
                else
                {
                    UpAndDown = string.Empty;
                }
            }
        }
        #endregion
    }
}
