/*
 * Represents one pair-trading strategy instance: it holds the parameters, order counters and
 * progress display, and delegates start and stop to CATSPairTrading3Adapter. Viewing or changing
 * parameters opens a modal update dialog filled from a copy of Param, and only the change path
 * writes edited values back. Statistics use an extra view model that is created the first time
 * IsShowingStat turns on. A PropertyChanged hook keeps that view model's InstanceID in step with
 * this instance's.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using static WCATSWPF.Common.EnumHelper;

namespace WCATSWPF.ViewModel.Strategy.PairTrading3
{
    public class PairTrading3InstanceViewModel : StrategyInstanceViewModel, IStrategyInstanceWithExtra
    {
        /// <summary>
        /// Defaults to true. The constructor's argument goes only into Param and never sets this
        /// flag.
        /// </summary>
        bool _IsLongTrader = true;
        public bool IsLongTrader
        {
            get { return _IsLongTrader; }
            set { this.UpdateProperty(ref _IsLongTrader, value); }
        }

        PairTrading3ParamsEx _Param;
        public PairTrading3ParamsEx Param
        {
            get { return _Param; }
            set { this.UpdateProperty(ref _Param, value); }
        }

        int _CancelCount;

        public int CancelCount
        { get { return _CancelCount; } set { this.UpdateProperty(ref _CancelCount, value); } }

        int _OrderCount;

        public int OrderCount
        { get { return _OrderCount; } set { this.UpdateProperty(ref _OrderCount, value); } }

        int _RejectCount;

        public int RejectCount
        { get { return _RejectCount; } set { this.UpdateProperty(ref _RejectCount, value); } }

        double _CancelPercent;

        public double CancelPercent
        {
            get { return _CancelPercent; }
            set { this.UpdateProperty(ref _CancelPercent, value); }
        }

        private ArcProgressViewModel _ArcProgressViewModel;

        public ArcProgressViewModel ArcProgressViewModel
        {
            get { return _ArcProgressViewModel; }
            set { this.UpdateProperty(ref _ArcProgressViewModel, value); }
        }
        /// <summary>
        /// Unlike the parameterless constructor, this one does not assign ExecStatisData.
        /// </summary>
        public PairTrading3InstanceViewModel(bool isLongTrader) : base(StrategyType.PairTrading3)
        {
            this.ArcProgressViewModel = new ArcProgressViewModel(10, 18);
            Param = new PairTrading3ParamsEx(isLongTrader);

            PropertyChanged += GXPair3InstanceViewModel_PropertyChanged;
        }

        public PairTrading3InstanceViewModel() : base(StrategyType.PairTrading3)
        {
            ExecStatisData = new StrategyExecStatisDataViewModel();
            this.ArcProgressViewModel = new ArcProgressViewModel(10, 18);
            Param = new PairTrading3ParamsEx(IsLongTrader);
            PropertyChanged += GXPair3InstanceViewModel_PropertyChanged;
        }

        private void GXPair3InstanceViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The update is posted to the UI dispatcher and reads InstanceID when it runs, so it
            // uses the latest value. It does nothing if no statistics view model exists yet.
            if (e.PropertyName == "InstanceID")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (InstanceExtraViewModel != null)
                    {
                        InstanceExtraViewModel.InstanceID = InstanceID;
                    }
                }));
            }
        }

        #region 额外参数

        private AlgoInstanceExtraViewModel _InstanceExtraViewModel;
        public AlgoInstanceExtraViewModel InstanceExtraViewModel
        {
            get { return _InstanceExtraViewModel; }
            private set
            {
                if (!ReferenceEquals(_InstanceExtraViewModel, value))
                {
                    _InstanceExtraViewModel = value;
                    OnPropertyChanged("InstanceExtraViewModel");
                }
            }
        }

        private bool _IsShowingStat;
        public bool IsShowingStat
        {
            get { return _IsShowingStat; }
            set
            {
                if (_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged("IsShowingStat");

                    // The statistics view model is created on the first switch to true and kept
                    // afterwards, so turning the flag off does not discard it. It receives the
                    // symbol string as it is at that moment, so a later change to Param.SymbolFull
                    // does not reach it.
                    if (_IsShowingStat)
                    {
                        if (InstanceExtraViewModel == null)
                        {
                            InstanceExtraViewModel = new AlgoInstanceExtraViewModel(Param.SymbolFull, InstanceID, true, false, true);
                            InstanceExtraViewModel.AlgoOutputParam = null;
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Start and stop both pass this instance and the caller's callback straight to the
        /// adapter.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSPairTrading3Adapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSPairTrading3Adapter.DoStop(this, callback);
        }

        /// <summary>
        /// Opens a view-only dialog on a copy of Param, so nothing done in the dialog reaches this
        /// instance. The width is cut to 450 after the helper sets 500, and ShowDialog blocks until
        /// RequestClose closes the window.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            if (Param != null)
            {
                bool isBuyTradeSide = false; //默认多头
                // Any side that WHelper does not treat as a buy leaves the flag false.
                if (WHelper.IsBuyTradeSide(Param.TradeSide))
                {
                    isBuyTradeSide = true;
                }

                PairTrading3UpdateViewModel vm = new PairTrading3UpdateViewModel(isBuyTradeSide)
                {
                    IsJustViewing = true,
                    IsForChangeParam = false
                };

                Param.CopyTo(vm.Param);

                var window = PairTrading3Helpers.GetUpdateWindow(vm);
                window.Title = ResourcesHelper.GetResource("Res_Check") + WCATSWPF.Common.Helpers.GetStrategyResource(this.StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi");
                window.Width = 450;
                window.Height = 750;
                vm.RequestClose += (o, e) => window.Close();
                window.ShowDialog();
            }
        }


        protected override void DoChangeInstanceParam(object param)
        {
            // Parameters can be edited only while the instance is Ready; in any other status the
            // call does nothing.
            if (Status == StrategyStatus.Ready)
            {
                if (Param != null)
                {
                    bool isBuyTradeSide = false; //默认多头
                    // Only the exact string "1" counts as a buy here. Anything else, including
                    // text with spaces, leaves the flag false.
                    if (Param.TradeSide == "1")
                    {
                        isBuyTradeSide = true;
                    }

                    PairTrading3UpdateViewModel vm = new PairTrading3UpdateViewModel(isBuyTradeSide)
                    {
                        IsJustViewing = false,
                        IsForChangeParam = true,
                        IsCanChangeAccount = false
                    };

                    Param.CopyTo(vm.Param);

                    var window = PairTrading3Helpers.GetUpdateWindow(vm);
                    window.Title = ResourcesHelper.GetResource("Res_Amend") + WCATSWPF.Common.Helpers.GetStrategyResource(this.StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi");

                    // The dialog edits its own copy, and the values are written back into the live
                    // Param only when it raises ChangeParamEvent. Closing without that event
                    // leaves Param unchanged.
                    vm.ChangeParamEvent += (sender, e) =>
                    {
                        vm.Param.CopyTo(Param);
                    };

                    vm.RequestClose += (o, e) => window.Close();

                    window.ShowDialog();
                }

            }
        }

    }
}
