/*
 * Holds the editable settings of one estimated-total-amount monitor. It keeps three forms of the
 * price-difference type in step: a string code, a resource-key text and an enum. Setting the code
 * picks the text, setting the text pushes the enum, and reading the enum re-derives it from the
 * text, so the text is the form that decides. Two flags choose between amount and quantity
 * monitoring. While either flag is on, MonitorPriceType reports a fixed code from the flags
 * instead of its stored field. Each setter raises a change event only when the value actually
 * differs.
 */
using System;
using System.Collections.Generic;
using WCATSCS.Utils.CSVFile;
using System.ComponentModel;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    [CsvEntry("Res_TheEstimatedTotalAmountExceeds")]
    public class EstimatedTotalAmountExceededParamViewModel : CloseableViewModel
    {
        public EstimatedTotalAmountExceededParamViewModel()
            : base()
        {
            PropertyChanged += RasingTrendParamViewModel_PropertyChanged;
            this.RequestClosing += RasingTrendParamViewModel_RequestClosing;
        }

        void RasingTrendParamViewModel_RequestClosing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Starts true, so a fresh instance reads MonitorPriceType as "11" until this flag is
        /// cleared.
        /// </summary>
        private bool isMonitorAmt = true;
        private string moniterSymbolFull;

        [CsvEntry("Res_MonitoringCode")]
        public string MoniterSymbolFull
        {
            get
            {
                return moniterSymbolFull;
            }
            set
            {
                if (moniterSymbolFull != value)
                {
                    moniterSymbolFull = value;
                    OnPropertyChanged("MoniterSymbolFull");
                }
            }
        }

        public Common.FocusManagerLogicBox FocusLogicBox { get; set; }

        public List<string> PriceDiffTypeList
        {
            get
            {
                return ToPriceOrerType.OptionPriceDiffTypeList;
            }
        }

        /// <summary>
        /// Independent of IsMonitorNumber: nothing here clears one flag when the other is set, so
        /// both can be true at once.
        /// </summary>
        [CsvEntry("Res_MonitoringType", "Res_MonitoringAmount0MonitoringQuantity1", 1)]
        public bool IsMonitorAmt
        {
            get
            {
                return isMonitorAmt;
            }
            set
            {
                if (isMonitorAmt != value)
                {
                    isMonitorAmt = value;
                    OnPropertyChanged("IsMonitorAmt");
                }
            }
        }

        private bool isMonitorNumber;
        public bool IsMonitorNumber
        {
            get
            {
                return isMonitorNumber;
            }
            set
            {
                if (isMonitorNumber != value)
                {
                    isMonitorNumber = value;
                    OnPropertyChanged("IsMonitorNumber");
                }
            }
        }

        private double upOverPercent;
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
        /// Read-only two-decimal text of UpOverPrecent; for example 1.5 gives "1.50" and 0 gives
        /// "0.00".
        /// </summary>
        public string MonitorDiffPriceValue
        {
            get
            {
                return UpOverPrecent.ToString("f2");
            }
        }
        /// <summary>
        /// Written both by the setter and by every read of the getter below.
        /// </summary>
        private TradePriceDiffTypeEnum monitorDiffPriceType;
        public TradePriceDiffTypeEnum MonitorDiffPriceType
        {
            get
            {
                // The getter overwrites the backing field from MonitorDiffPriceTypeText on every
                // read, so a value assigned through the setter is lost on the next get. While the
                // text is still null it reads as offset scale.
                monitorDiffPriceType = "Res_AbsoluteValue".Equals(MonitorDiffPriceTypeText) ? TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS : TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO;
                return monitorDiffPriceType;
            }
            set
            {
                if (monitorDiffPriceType != value)
                {
                    monitorDiffPriceType = value;
                    OnPropertyChanged("MonitorDiffPriceType");
                }
            }
        }

        private string monitorPrice2DiffType;
        public string MonitorPrice2DiffType
        {
            get
            {
                // When the field is empty, the code is derived from the enum's integer value and
                // cached. Read before MonitorDiffPriceTypeText is set, it is the offset scale code.
                if (string.IsNullOrWhiteSpace(monitorPrice2DiffType))
                {
                    monitorPrice2DiffType = ((int)MonitorDiffPriceType).ToString();
                }
                return monitorPrice2DiffType;
            }
            // Only the code "1" selects the absolute-value text, and any other code such as "0" or
            // "2" selects offset scale. The text setter then assigns the enum. For "1" the events
            // fire in this order: MonitorDiffPriceTypeText, then MonitorDiffPriceType if it
            // changed, and last MonitorPrice2DiffType.
            set
            {
                if (monitorPrice2DiffType != value)
                {
                    monitorPrice2DiffType = value;
                    // Equals is called on the new value, so a null code that passes the inequality
                    // guard throws here.
                    if (monitorPrice2DiffType.Equals("1"))
                        MonitorDiffPriceTypeText = "Res_AbsoluteValue";
                    else
                        MonitorDiffPriceTypeText = "Res_OffsetScale";
                    OnPropertyChanged("MonitorPrice2DiffType");
                }
            }
        }

        private string monitorDiffPriceTypeText;
        public string MonitorDiffPriceTypeText
        {
            get { return monitorDiffPriceTypeText; }
            set
            {
                if (monitorDiffPriceTypeText != value)
                {
                    monitorDiffPriceTypeText = value;
                    OnPropertyChanged("MonitorDiffPriceTypeText");
                    // Only the exact absolute-value key maps to ABS, and every other text maps to
                    // RATIO. A null text that passes the guard throws at Equals.
                    MonitorDiffPriceType = monitorDiffPriceTypeText.Equals("Res_AbsoluteValue") ? TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS : TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO;
                }
            }
        }

        private double monitorAmt;
        [CsvEntry("Res_MonitoringTypeValue", "Res_MonitoringType0MonitoringAmount10000MonitoringType1Monitoring", 1)]
        public double MonitorAmt
        {
            get
            {
                return monitorAmt;
            }
            set
            {
                if (monitorAmt != value)
                {
                    monitorAmt = value;
                    OnPropertyChanged("MonitorAmt");
                }
            }
        }

        private int monitorNumber;
        public int MonitorNumber
        {
            get
            {
                return monitorNumber;
            }
            set
            {
                if (monitorNumber != value)
                {
                    monitorNumber = value;
                    OnPropertyChanged("MonitorNumber");
                }
            }
        }

        private string monitorPriceType;
        public string MonitorPriceType
        {
            // The flags take precedence over the stored value. IsMonitorAmt is checked first, so
            // with both flags true the result is "11". The field set below is returned only while
            // both flags are false, and it is null until assigned.
            get
            {
                if (IsMonitorAmt)
                {
                    return 11.ToString();
                }
                else if (IsMonitorNumber)
                {
                    return 10.ToString();
                }
                return monitorPriceType;
            }
            set
            {
                if (monitorPriceType != value)
                {
                    monitorPriceType = value;
                    OnPropertyChanged("MonitorPriceType");
                }
            }
        }

        private string upAndDown;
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

        public int MonitorType { get; set; }


        private void RasingTrendParamViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
