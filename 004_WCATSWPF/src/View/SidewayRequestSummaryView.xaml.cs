/*
 * Turns one flat-buffer request stat summary into a bindable snapshot: global totals, the time
 * window, and two per-account tables converted into SidewayMetricItemViewModel lists.
 * SidewayRequestSummaryView is the control that shows one SidewayRequestSummaryViewModel. It binds
 * its root element to that model and picks title and caption texts from the model's key. The
 * constructor matches the order, smart-order and algorithm-start keys; any other key keeps the
 * labels defined in XAML.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.View
{
    using CATSBizManager_CSharp;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using WCATSWPF.Common;

    /// <summary>
    /// Without a summary, values stay NaN and Time stays DateTime.MinValue until set.
    /// </summary>
    public class SidewayRequestStatSummaryViewModel : BindableBase
    {
        #region property
        private string _Key = string.Empty;
        private DateTime _Time = DateTime.MinValue;
        private double _TimeWindow = double.NaN;
        private double _TotalValue = double.NaN;
        private double _LatestValue = double.NaN;
        /// <summary>
        /// Left null by the parameterless constructor; the summary constructor always assigns a
        /// list, which may be empty.
        /// </summary>
        private IList<SidewayMetricItemViewModel> _Top10Count;
        private IList<SidewayMetricItemViewModel> _Top10Rps;
        public string Key
        {
            get { return _Key; }
            set
            {
                if (_Key != value)
                {
                    _Key = value;
                    OnPropertyChanged(nameof(Key));
                }
            }
        }

        public DateTime Time
        {
            get { return _Time; }
            set
            {
                if (_Time != value)
                {
                    _Time = value;
                    OnPropertyChanged(nameof(Time));
                }
            }
        }

        public double TimeWindow
        {
            get { return _TimeWindow; }
            set
            {
                if (_TimeWindow != value)
                {
                    _TimeWindow = value;
                    OnPropertyChanged(nameof(TimeWindow));
                }
            }
        }

        public double TotalValue
        {
            get { return _TotalValue; }
            set
            {
                if (_TotalValue != value)
                {
                    _TotalValue = value;
                    OnPropertyChanged(nameof(TotalValue));
                }
            }
        }

        public double LatestValue
        {
            get { return _LatestValue; }
            set
            {
                if (_LatestValue != value)
                {
                    _LatestValue = value;
                    OnPropertyChanged(nameof(LatestValue));
                }
            }
        }

        public IList<SidewayMetricItemViewModel> Top10Count
        {
            get { return _Top10Count; }
            set
            {
                if (_Top10Count != value)
                {
                    _Top10Count = value;
                    OnPropertyChanged(nameof(Top10Count));
                }
            }
        }

        public IList<SidewayMetricItemViewModel> Top10Rps
        {
            get { return _Top10Rps; }
            set
            {
                if (_Top10Rps != value)
                {
                    _Top10Rps = value;
                    OnPropertyChanged(nameof(Top10Rps));
                }
            }
        }
        #endregion
        public SidewayRequestStatSummaryViewModel()
        { }

        /// <summary>
        /// Copies every field once at construction; later changes to the message are not reflected.
        /// </summary>
        public SidewayRequestStatSummaryViewModel(protocol.FB_SidewayRequestStatSummary summary)
        {
            Key = summary.StatTypeId;
            // DateTime(long) treats Timestamp as a tick count of 100-nanosecond units, not as
            // seconds or milliseconds.
            Time = new DateTime(summary.Timestamp);
            TimeWindow = summary.TimeWindow;
            TotalValue = summary.TotalGlobalRequest;
            LatestValue = summary.PeriodGlobalRequest;
            // Value on the nullable table throws InvalidOperationException if the message carries
            // no table.
            Top10Count = ConvertMetricTable(summary.PeriodTopOrderCount.Value);
            Top10Rps = ConvertMetricTable(summary.PeriodTopOrderRps.Value);
        }

        /// <summary>
        /// Copies items in index order into new row models; a table with ItemsLength 0 yields an
        /// empty list.
        /// </summary>
        IList<SidewayMetricItemViewModel> ConvertMetricTable(protocol.FB_AccountMetricTable table)
        {
            List<SidewayMetricItemViewModel> list = new List<SidewayMetricItemViewModel>();
            for (int i = 0; i < table.ItemsLength; i++)
            {
                protocol.FB_AccountMetricItem item = table.Items(i).Value;
                SidewayMetricItemViewModel vm = new SidewayMetricItemViewModel();
                vm.CatsAcct = item.CatsAcct;
                vm.AcctType = item.AcctType;
                vm.Acct = item.Acct;
                vm.Value = item.Value;
                vm.ExtValue1 = item.ExtValue1;
                vm.ExtValue2 = item.ExtValue2;
                list.Add(vm);
            }
            return list;
        }

    }

    /// <summary>
    /// Interaction logic for SidewayRequestSummaryView.xaml
    /// </summary>
    public partial class SidewayRequestSummaryView : UserControl
    {
        /// <summary>
        /// Fixed at construction; Key here decides which labels the control shows.
        /// </summary>
        public SidewayRequestSummaryViewModel ViewModel { get; private set; }
        public SidewayRequestSummaryView(SidewayRequestSummaryViewModel vm)
        {
            InitializeComponent();
            this.ViewModel = vm;
            // Bound before the null check, so a null model leaves the control with a null
            // DataContext.
            _root.DataContext = ViewModel;
            // Only the three known keys set texts, and each branch assigns the title and both
            // caption strings as written.
            if (vm != null)
            {
                if (vm.Key == CatsFlatBuffersManager._StatOrderRequestSummaryPrimaryKey)
                {
                    _title.Text = "Res_EntrustedQuantityOrdersingleBatchorder";
                    _latesttext.Text = "Res_LatestCommissionQuantity";
                    _totaltext.Text = "Res_TotalNumberOfCommissionSoFar";
                }
                else if (vm.Key == CatsFlatBuffersManager._StatSmartOrderRequestSummaryPrimaryKey)
                {
                    _title.Text = "Res_CommissionQuantitySmartorder";
                    _latesttext.Text = "Res_LatestCommissionQuantity";
                    _totaltext.Text = "Res_TotalNumberOfCommissionSoFar";
                }
                else if (vm.Key == CatsFlatBuffersManager._StatStartAlgoRequestSummaryPrimaryKey)
                {
                    _title.Text = "Res_NumberOfAlgorithms";
                    _latesttext.Text = "Res_NumberOfLatestStartupAlgorithms";
                    _totaltext.Text = "Res_TotalNumberOfAlgorithmsSoFar";
                }
            }
        }
    }
}
