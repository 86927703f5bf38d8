/*
 * Holds the state of one VolT02 instance: a VolT02ParamEx parameter set, separate long and short
 * fill figures, order counters and two arc progress models. Each arc shows the filled fraction of
 * its side's target. When a fill amount changes on this object, or a target amount or quantity
 * changes on Param, the matching fraction is recomputed on the UI dispatcher. Turning
 * IsShowingStat on creates the extra statistics view model once, and InstanceID changes are passed
 * on to it. Start and stop go through CATSVolT02Adapter. Viewing and amending parameters open
 * modal windows that work on a VolT02AddViewModel holding a copy of Param.
 */
using System;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.VolT02
{
    public class VolT02InstanceViewModel : StrategyInstanceViewModel, IStrategyInstanceWithExtra
    {
        public VolT02InstanceViewModel() : base(StrategyType.VolT02)
        {
            // Both progress models are created before the handlers are attached, because
            // UpdateFillPercentLong and UpdateFillPercentShort write to them.
            ArcProgressViewModelLong = new ArcProgressViewModel(10, 18);
            ArcProgressViewModelShort = new ArcProgressViewModel(10, 18);

            Param = new VolT02ParamEx();
            // This subscription is made to the ParamEx object created here.
            Param.PropertyChanged += Param_PropertyChanged;
            this.PropertyChanged += VolT02InstanceViewModel_PropertyChanged;
        }

        private VolT02ParamEx _Param;
        /// <summary>
        /// `new` hides the base Param: code that holds this object as a StrategyInstanceViewModel
        /// reads the base member, not this typed one.
        /// </summary>
        public new VolT02ParamEx Param
        {
            get
            {
                return _Param;
            }
            set
            {
                this.UpdateProperty(ref _Param, value);
            }
        }
        /// <summary>
        /// Only FilledAmtLong and FilledAmtShort trigger a recompute here. A change to
        /// FilledQtyLong or FilledQtyShort alone causes none, even when the side's target is a
        /// quantity.
        /// </summary>
        private void VolT02InstanceViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case nameof(FilledAmtLong):
                    {
                        // The recompute is queued with BeginInvoke, so it runs later on the UI
                        // thread rather than inside the setter that raised the event.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateFillPercentLong();
                        }), null);
                    }
                    break;
                case nameof(FilledAmtShort):
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateFillPercentShort();
                        }), null);
                    }
                    break;
                case nameof(InstanceID):
                    {
                        // The inner action is only queued once the outer one runs, so the ID is
                        // copied after any dispatcher work already queued at that point. The null
                        // check is needed because the extra model exists only after IsShowingStat
                        // has been turned on.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (InstanceExtraViewModel != null)
                                {
                                    InstanceExtraViewModel.InstanceID = InstanceID;
                                }
                            }), null);
                        }), null);
                    }
                    break;
            }
        }

        /// <summary>
        /// A change to either kind of target, amount or quantity, recomputes its side. The amount
        /// target outranks the quantity target in the recompute.
        /// </summary>
        private void Param_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(VolT02Param.TargetAmtLong):
                case nameof(VolT02Param.TargetQtyLong):
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateFillPercentLong();
                        }), null);
                    }
                    break;
                case nameof(VolT02Param.TargetAmtShort):
                case nameof(VolT02Param.TargetQtyShort):
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateFillPercentShort();
                        }), null);
                    }
                    break;
            }
        }

        /// <summary>
        /// An amount target takes precedence. For example, TargetAmtLong 1,000,000 with
        /// FilledAmtLong 250,000 gives 0.25. With no amount target, TargetQtyLong 5,000 and
        /// FilledQtyLong 1,000 give 0.2. When neither target is above zero the result is 0, which
        /// also avoids a division by zero. Over-fill is not clamped, so the value can exceed 1.
        /// </summary>
        private void UpdateFillPercentLong()
        {
            if (Param.TargetAmtLong > 0)
            {
                ArcProgressViewModelLong.Percent = FilledAmtLong / Param.TargetAmtLong;
            }
            else if (Param.TargetQtyLong > 0)
            {
                // The cast to double is needed; dividing long by long would truncate 1,000/5,000
                // to 0.
                ArcProgressViewModelLong.Percent = (double)FilledQtyLong / Param.TargetQtyLong;
            }
            else
            {
                ArcProgressViewModelLong.Percent = 0;
            }
        }

        /// <summary>
        /// Same rules as UpdateFillPercentLong, applied to the short-side targets and fills.
        /// </summary>
        private void UpdateFillPercentShort()
        {
            if (Param.TargetAmtShort > 0)
            {
                ArcProgressViewModelShort.Percent = FilledAmtShort / Param.TargetAmtShort;
            }
            else if (Param.TargetQtyShort > 0)
            {
                ArcProgressViewModelShort.Percent = (double)FilledQtyShort / Param.TargetQtyShort;
            }
            else
            {
                ArcProgressViewModelShort.Percent = 0;
            }
        }

        private long _FilledQtyLong = 0;
        public long FilledQtyLong
        {
            get
            {
                return _FilledQtyLong;
            }
            set
            {
                this.UpdateProperty(ref _FilledQtyLong, value);
            }
        }

        /// <summary>
        /// Starts as NaN, unlike the amount fields which start at 0, and keeps that value until a
        /// price is assigned.
        /// </summary>
        private double _FilledAvgPriceLong = Double.NaN;
        public double FilledAvgPriceLong
        {
            get
            {
                return _FilledAvgPriceLong;
            }
            set
            {
                this.UpdateProperty(ref _FilledAvgPriceLong, value);
            }
        }

        private double _FilledAmtLong = 0;
        public double FilledAmtLong
        {
            get
            {
                return _FilledAmtLong;
            }
            set
            {
                this.UpdateProperty(ref _FilledAmtLong, value);
            }
        }

        private long _FilledQtyShort = 0;
        public long FilledQtyShort
        {
            get
            {
                return _FilledQtyShort;
            }
            set
            {
                this.UpdateProperty(ref _FilledQtyShort, value);
            }
        }

        private double _FilledAvgPriceShort = Double.NaN;
        public double FilledAvgPriceShort
        {
            get
            {
                return _FilledAvgPriceShort;
            }
            set
            {
                this.UpdateProperty(ref _FilledAvgPriceShort, value);
            }
        }

        private double _FilledAmtShort = 0;
        public double FilledAmtShort
        {
            get
            {
                return _FilledAmtShort;
            }
            set
            {
                this.UpdateProperty(ref _FilledAmtShort, value);
            }
        }

        private long _NetFilledQty = 0;
        public long NetFilledQty
        {
            get
            {
                return _NetFilledQty;
            }
            set
            {
                this.UpdateProperty(ref _NetFilledQty, value);
            }
        }

        private double _NetFilledAmt = 0;
        public double NetFilledAmt
        {
            get
            {
                return _NetFilledAmt;
            }
            set
            {
                this.UpdateProperty(ref _NetFilledAmt, value);
            }
        }

        private double _CurrentPnl = 0;
        public double CurrentPnl
        {
            get
            {
                return _CurrentPnl;
            }
            set
            {
                this.UpdateProperty(ref _CurrentPnl, value);
            }
        }

        /// <summary>
        /// Also starts as NaN rather than 0 until a value is assigned.
        /// </summary>
        private double _ProfitRate = Double.NaN;
        public double ProfitRate
        {
            get
            {
                return _ProfitRate;
            }
            set
            {
                this.UpdateProperty(ref _ProfitRate, value);
            }
        }

        private int _CancelCount = 0;
        public int CancelCount
        {
            get
            {
                return _CancelCount;
            }
            set
            {
                this.UpdateProperty(ref _CancelCount, value);
            }
        }

        private int _OrderCount = 0;
        public int OrderCount
        {
            get
            {
                return _OrderCount;
            }
            set
            {
                this.UpdateProperty(ref _OrderCount, value);
            }
        }

        private int _RejectCount = 0;
        public int RejectCount
        {
            get
            {
                return _RejectCount;
            }
            set
            {
                this.UpdateProperty(ref _RejectCount, value);
            }
        }

        private double _CancelPercent = 0;
        public double CancelPercent
        {
            get
            {
                return _CancelPercent;
            }
            set
            {
                this.UpdateProperty(ref _CancelPercent, value);
            }
        }

        private bool _IsLongAmtImport = false;
        public bool IsLongAmtImport
        {
            get => _IsLongAmtImport;
            set
            {
                this.UpdateProperty(ref _IsLongAmtImport, value);
            }
        }

        private bool _IsShortAmtImport = false;
        public bool IsShortAmtImport
        {
            get => _IsShortAmtImport;
            set
            {
                this.UpdateProperty(ref _IsShortAmtImport, value);
            }
        }

        /// <summary>
        /// The setter is private, and the shown code assigns it only in the constructor.
        /// </summary>
        private ArcProgressViewModel _ArcProgressViewModelLong;
        public ArcProgressViewModel ArcProgressViewModelLong
        {
            get
            {
                return _ArcProgressViewModelLong;
            }
            private set
            {
                this.UpdateProperty(ref _ArcProgressViewModelLong, value);
            }
        }

        private ArcProgressViewModel _ArcProgressViewModelShort;
        public ArcProgressViewModel ArcProgressViewModelShort
        {
            get
            {
                return _ArcProgressViewModelShort;
            }
            private set
            {
                this.UpdateProperty(ref _ArcProgressViewModelShort, value);
            }
        }

        private AlgoInstanceExtraViewModel _InstanceExtraViewModel = null;
        /// <summary>
        /// Stays null until IsShowingStat first turns true.
        /// </summary>
        public AlgoInstanceExtraViewModel InstanceExtraViewModel
        {
            get => _InstanceExtraViewModel;
            private set
            {
                if (_InstanceExtraViewModel != value)
                {
                    _InstanceExtraViewModel = value;
                    OnPropertyChanged("InstanceExtraViewModel");
                }
            }
        }

        /// <summary>
        /// The first time this turns true, it creates the extra model with the current InstanceID
        /// and sets its AlgoOutputParam to null. Turning it false keeps the model, so later toggles
        /// reuse it.
        /// </summary>
        private bool _IsShowingStat = false;
        public bool IsShowingStat
        {
            get => _IsShowingStat;
            set
            {
                if (_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged(nameof(IsShowingStat));

                    if (_IsShowingStat && InstanceExtraViewModel == null)
                    {
                        InstanceExtraViewModel = new AlgoInstanceExtraViewModel(string.Empty, InstanceID, false, false, true);
                        InstanceExtraViewModel.AlgoOutputParam = null;
                    }
                }
            }
        }

        /// <summary>
        /// The adapter receives this instance and reports back through callback with a success flag
        /// and a message.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSVolT02Adapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSVolT02Adapter.DoStop(this, callback);
        }

        /// <summary>
        /// Opens a read-only modal window. The dialog gets both white lists and a copy of Param
        /// through CopyTo, so nothing done in it is written back to this instance.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            VolT02AddViewModel addViewModel = new VolT02AddViewModel();
            addViewModel.IsJustViewing = true;
            addViewModel.IsForChangeParam = false;
            addViewModel.ConfirmWhiteList = true;

            addViewModel.SetLongWhiteList(Param.LongWhiteList);
            addViewModel.SetShortWhiteList(Param.ShortWhiteList);

            Param.CopyTo(addViewModel.Param);

            Window logWindow = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource(nameof(Res.Res_Check)) + Common.Helpers.GetStrategyResource(StrategyType) + ResourcesHelper.GetResource(nameof(Res.Res_Example_ShiLi)),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 920,
                Height = 750.0,
                Content = addViewModel
            };

            // Closing is left to the dialog's view model. ShowDialog blocks until RequestClose
            // fires or the user closes the window.
            addViewModel.RequestClose += (o, e) => logWindow.Close();

            logWindow.ShowDialog();
        }

        protected override void DoChangeInstanceParam(object param)
        {
            // Amending is only allowed in the Ready status; in any other status this method does
            // nothing.
            if (Status == StrategyStatus.Ready)
            {
                var addViewModel = new VolT02AddViewModel();
                addViewModel.IsJustViewing = false;
                addViewModel.IsForChangeParam = true;
                // Unlike the view-only dialog, this one is editable and also allows the accounts
                // to be changed.
                addViewModel.IsCanChangeAccount = true;
                addViewModel.ConfirmWhiteList = true;

                addViewModel.SetLongWhiteList(Param.LongWhiteList);
                addViewModel.SetShortWhiteList(Param.ShortWhiteList);

                Param.CopyTo(addViewModel.Param);

                var window = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource(nameof(Res.Res_Amend)) + Common.Helpers.GetStrategyResource(StrategyType) + ResourcesHelper.GetResource(nameof(Res.Res_Example_ShiLi)),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 920,
                    Height = 750.0,
                    Content = addViewModel
                };

                // Edits stay in the dialog's copy until ChangeParamEvent fires; only then are they
                // copied back into this instance's Param.
                addViewModel.ChangeParamEvent += (sender, e) =>
                {
                    addViewModel.Param.CopyTo(Param);
                };

                addViewModel.RequestClose += (o, e) => window.Close();

                window.ShowDialog();
            }
        }
    }
}
