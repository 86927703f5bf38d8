/*
 * Holds one running volatility T0 strategy instance for the UI: its parameters, its long and short
 * fill figures, its order counters, its profit rate and an arc gauge showing fill progress.
 * Changes to the fill amounts, and to TargetAmt or TargetQty in Param, queue a recalculation of
 * the gauge percent on the application dispatcher. The statistics panel model is created on first
 * display, and later InstanceID changes are forwarded to it. Start and stop go to
 * CATSVolT0Adapter. The view and change dialogs work on a copy of Param, and only the change
 * dialog writes values back, through CopyTo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Strategy.VolT0
{
    public class VolT0InstanceViewModel : StrategyInstanceViewModel, IStrategyInstanceWithExtra
    {
        /// <summary>
        /// The constructor subscribes to this object's PropertyChanged; the change dialog updates
        /// it in place through CopyTo rather than assigning a new instance, so that subscription
        /// stays attached.
        /// </summary>
        private VolT0Param _Param;
        public VolT0Param Param
        {
            get { return _Param; }
            set { this.UpdateProperty(ref _Param, value); }
        }

        /// <summary>
        /// Fill figures are kept separately for the long and short sides; the net values and the
        /// P&amp;L are only stored here, never computed from the side figures in this class.
        /// </summary>
        private int _FilledQtyLong;
        private double _FilledAmtLong;
        private int _FilledQtyShort;
        private double _FilledAmtShort;
        private int _NetFilledQty;
        private double _NetFilledAmt;
        private double _CurrentPnl;
        private int _CancelCount;
        private int _OrderCount;
        private int _RejectCount;
        private double _CancelPercent;
        
        public int CancelCount
        {
            get { return _CancelCount; }
            set
            {
                if (_CancelCount != value)
                {
                    _CancelCount = value;
                    OnPropertyChanged("CancelCount");
                }
            }
        }

        public int OrderCount
        {
            get { return _OrderCount; }
            set
            {
                if (_OrderCount != value)
                {
                    _OrderCount = value;
                    OnPropertyChanged("OrderCount");
                }
            }
        }

        public int RejectCount
        {
            get { return _RejectCount; }
            set
            {
                if (_RejectCount != value)
                {
                    _RejectCount = value;
                    OnPropertyChanged("RejectCount");
                }
            }
        }

        public double CancelPercent
        {
            get { return _CancelPercent; }
            set
            {
                if (_CancelPercent != value)
                {
                    _CancelPercent = value;
                    OnPropertyChanged("CancelPercent");
                }
            }
        }

        private ArcProgressViewModel _ArcProgressViewModel;
        public ArcProgressViewModel ArcProgressViewModel
        {
            get
            {
                return _ArcProgressViewModel;
            }
            private set
            {
                if (_ArcProgressViewModel != value)
                {
                    _ArcProgressViewModel = value;
                    OnPropertyChanged("ArcProgressViewModel");
                }
            }
        }
        
        public VolT0InstanceViewModel()
            : base(StrategyType.VolT0)
        {
            // Param is created before it is subscribed to, and the gauge exists before any handler
            // can call UpdateFillPercent.
            ArcProgressViewModel = new ArcProgressViewModel(10, 18);
            Param = new VolT0Param();
            Param.PropertyChanged += Param_PropertyChanged;
            // Listening to its own PropertyChanged lets fill setters and the InstanceID setter
            // trigger follow-up work without code in each setter.
            PropertyChanged += new PropertyChangedEventHandler(VolT0InstanceViewModel_PropertyChanged);
        }
        /// <summary>
        /// The average prices start as NaN rather than zero, so an average that has not been set is
        /// not shown as a real price of 0.
        /// </summary>
        private double _FilledAvgPriceLong = double.NaN;

        void VolT0InstanceViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the two amount names trigger a recount; a change to FilledQtyLong or
            // FilledQtyShort alone does not, so in quantity mode the gauge picks up new quantities
            // on the next amount or target change.
            if (e.PropertyName == "FilledAmtLong" || e.PropertyName == "FilledAmtShort")
            {
                // BeginInvoke queues the recount on the UI thread and returns at once, so it runs
                // after the current setter has finished.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateFillPercent();
                }));
            }
            else if (e.PropertyName == "InstanceID")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Before the statistics panel is first shown there is nothing to update; the
                    // panel then reads InstanceID when it is created.
                    if (InstanceExtraViewModel != null)
                    {
                        InstanceExtraViewModel.InstanceID = InstanceID;
                    }
                }));
            }
        }

        void Param_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TargetAmt" || e.PropertyName == "TargetQty")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateFillPercent();
                }));
            }
        }

        /// <summary>
        /// Sets the gauge to the share of the two-sided target that has been filled, with TargetAmt
        /// taking precedence over TargetQty whenever it is positive. Both targets are per side, so
        /// the denominator doubles them. With neither target positive the gauge shows 0.
        /// </summary>
        void UpdateFillPercent()
        {
            if (Param.TargetAmt > 0)
            {
                // Example: TargetAmt 1,000,000 with 300,000 filled long and 200,000 short gives
                // 500,000 / 2,000,000 = 0.25.
                ArcProgressViewModel.Percent = (FilledAmtShort + FilledAmtLong) / (Param.TargetAmt * 2);
            }
            else if (Param.TargetQty > 0)
            {
                // The cast forces floating-point division; 500 filled shares against TargetQty
                // 1000 give 500 / 2000.0 = 0.25, where integer division would give 0.
                ArcProgressViewModel.Percent = (FilledQtyShort + FilledQtyLong) / (double)(Param.TargetQty * 2);
            }
            else
            {
                ArcProgressViewModel.Percent = 0;
            }
        }

        private AlgoInstanceExtraViewModel _InstanceExtraViewModel;
        public AlgoInstanceExtraViewModel InstanceExtraViewModel
        {
            get { return _InstanceExtraViewModel; }
            private set
            {
                if (_InstanceExtraViewModel != value)
                {
                    _InstanceExtraViewModel = value;
                    OnPropertyChanged("InstanceExtraViewModel");
                }
            }
        }

        private bool _IsShowingStat = false;
        public bool IsShowingStat
        {
            get { return _IsShowingStat; }
            set
            {
                if (_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged("IsShowingStat");
                    // The panel model is built only on the first switch to true; hiding it again
                    // keeps the same instance for the next display.
                    if (_IsShowingStat && InstanceExtraViewModel == null)
                    {
                        InstanceExtraViewModel = new AlgoInstanceExtraViewModel(this.Param.SymbolFull, InstanceID, true, false, true);
                        InstanceExtraViewModel.AlgoOutputParam = null;
                    }
                }
            }
        }

        public int FilledQtyLong
        {
            get { return _FilledQtyLong; }
            set { this.UpdateProperty(ref _FilledQtyLong, value); }
        }

        public double FilledAvgPriceLong
        {
            get { return this._FilledAvgPriceLong; }
            set { this.UpdateProperty(ref this._FilledAvgPriceLong, value); }
        }
        public double FilledAmtLong
        {
            get { return _FilledAmtLong; }
            set { this.UpdateProperty(ref _FilledAmtLong, value); }
        }

        public int FilledQtyShort
        {
            get { return _FilledQtyShort; }
            set { this.UpdateProperty(ref _FilledQtyShort, value); }
        }

        double _FilledAvgPriceShort = double.NaN;
        public double FilledAvgPriceShort
        {
            get { return this._FilledAvgPriceShort; }
            set { this.UpdateProperty(ref this._FilledAvgPriceShort, value); }
        }

        public double FilledAmtShort
        {
            get { return _FilledAmtShort; }
            set { this.UpdateProperty(ref _FilledAmtShort, value); }
        }

        public int NetFilledQty
        {
            get { return _NetFilledQty; }
            set { this.UpdateProperty(ref _NetFilledQty, value); }
        }

        public double NetFilledAmt
        {
            get { return _NetFilledAmt; }
            set { this.UpdateProperty(ref _NetFilledAmt, value); }
        }

        public double CurrentPnl
        {
            get { return _CurrentPnl; }
            set { this.UpdateProperty(ref _CurrentPnl, value); }
        }

        private double _ProfitRate = double.NaN;
        public double ProfitRate
        {
            get { return _ProfitRate; }
            set { this.UpdateProperty(ref _ProfitRate, value); }
        }

        /// <summary>
        /// Profit rate is P&amp;L divided by the short-side filled amount; for example, P&amp;L 500
        /// on 100,000 filled short gives 0.005. A zero or NaN short amount yields NaN instead of
        /// dividing.
        /// </summary>
        public void UpdateProfitRate()
        {
            if (this.FilledAmtShort != 0 && !double.IsNaN(this.FilledAmtShort))
            {
                this.ProfitRate = this.CurrentPnl / this.FilledAmtShort;
            }
            else
            {
                this.ProfitRate = double.NaN;
            }
        }
#region Do the operation function on this Item

        /// <summary>
        /// Start and stop are handled by the adapter, which reports success and a message through
        /// the callback.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSVolT0Adapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSVolT0Adapter.DoStop(this, callback);
        }

        protected override void DoViewInstanceParam(object param)
        {
            // A read-only dialog; the values are copied into the dialog's own parameter object, so
            // nothing shown there can change the live Param.
            VolT0AddViewModel addVM = new VolT0AddViewModel("");
            addVM.IsJustViewing = true;
            addVM.IsForChangeParam = false;
            this.Param.CopyTo(addVM.Param);
            // The dialog's amount or quantity mode is picked from the copied values: a positive
            // TargetAmt selects amount mode.
            addVM.IsCurrentTargetAmt = addVM.Param.TargetAmt > 0;
            Window win = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Check") + Helpers.GetStrategyResource(this.StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 500, //解决现有参数较多显示不全问题，强制把窗口尺寸调大。
                Height = LocalizationHelper.Singleton.IsEn ? 710 : 700,
                Content = addVM
            };
            addVM.RequestClose += (o, e) => win.Close();
            // ShowDialog blocks until RequestClose closes the window.
            win.ShowDialog();
        }

        protected override void DoChangeInstanceParam(object param)
        {
            // Parameters can be changed only while the instance is Ready; in any other state the
            // call returns without showing anything.
            if (this.Status != StrategyStatus.Ready)
            {
                return;
            }
            VolT0AddViewModel changeVM = new VolT0AddViewModel("");
            changeVM.IsJustViewing = false;
            changeVM.IsForChangeParam = true;
            changeVM.IsCanChangeAccount = true;
            this.Param.CopyTo(changeVM.Param);
            changeVM.IsCurrentTargetAmt = changeVM.Param.TargetAmt > 0;
            Window win = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Amend") + Helpers.GetStrategyResource(this.StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 550, //增大变更窗口宽度
                Height = LocalizationHelper.Singleton.IsEn ? 710 : 700,
                Content = changeVM
            };
            // Runs when the dialog confirms a change. Copying into the existing Param raises its
            // property events, which in turn queue a gauge recount.
            changeVM.ChangeParamEvent += (sender, e) =>
            {
                changeVM.Param.CopyTo(Param);
                // Only the target for the chosen mode is kept and the other is zeroed. Otherwise a
                // leftover positive TargetAmt would override a new TargetQty in UpdateFillPercent.
                if (changeVM.IsCurrentTargetAmt)
                {
                    Param.TargetQty = 0;
                }
                else
                {
                    Param.TargetAmt = 0;
                }
            };
            changeVM.RequestClose += (o, e) => win.Close();
            win.ShowDialog();
        }
#endregion
    }
}
