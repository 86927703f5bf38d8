/*
 * View model for one Pairs3 strategy instance. It holds the instance's Pairs3Params, order, cancel
 * and reject figures, and an AlgoInstanceExtraViewModel for statistics, created only when needed.
 * Start and stop go to CATSPairs3Adapter together with the caller's callback. The instance listens
 * to its own PropertyChanged, so a later InstanceID change is passed on the UI dispatcher to the
 * extra view model once that exists. Viewing the parameters opens a read-only Pairs3AddViewModel
 * in a modal window, filled with a copy of Param.
 */
using System;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.CATSAdapter;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using System.IO;
using WCATSWPF.ViewModel.Strategy.GXPair3;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.Pairs3
{
    public class Pairs3InstanceViewModel : StrategyInstanceViewModel, IStrategyInstanceWithExtra
    {
        /// <summary>
        /// Replaced as a whole through UpdateProperty; the constructor sets default parameters, so
        /// Param is non-null unless null is assigned.
        /// </summary>
        private Pairs3Params _Param;
        public Pairs3Params Param
        {
            get
            {
                return _Param;
            }
            set
            {
                UpdateProperty(ref _Param, value, () => Param);
            }
        }

        /// <summary>
        /// This class never writes these figures or computes CancelPercent from them; each property
        /// only holds and announces what is assigned to it.
        /// </summary>
        private int _CancelCount;
        public int CancelCount
        {
            get { return _CancelCount; }
            set { UpdateProperty(ref _CancelCount, value, () => CancelCount); }
        }

        private int _OrderCount;
        public int OrderCount
        {
            get { return _OrderCount; }
            set { UpdateProperty(ref _OrderCount, value, () => OrderCount); }
        }

        private int _RejectCount;
        public int RejectCount
        {
            get { return _RejectCount; }
            set { UpdateProperty(ref _RejectCount, value, () => RejectCount); }
        }

        private double _CancelPercent;
        public double CancelPercent
        {
            get { return _CancelPercent; }
            set { UpdateProperty(ref _CancelPercent, value, () => CancelPercent); }
        }

        private ArcProgressViewModel _ArcProgressViewModel;
        public ArcProgressViewModel ArcProgressViewModel
        {
            get { return _ArcProgressViewModel; }
            set { UpdateProperty(ref _ArcProgressViewModel, value, () => ArcProgressViewModel); }
        }

        /// <summary>
        /// The PropertyChanged subscription comes last, so the assignments made here raise no
        /// handler call.
        /// </summary>
        public Pairs3InstanceViewModel()
            : base(StrategyType.Pairs3)
        {
            this.ExecStatisData = new StrategyExecStatisDataViewModel();
            this.ArcProgressViewModel = new ArcProgressViewModel(10, 18);
            Param = new Pairs3Params();
            PropertyChanged += GXPair3InstanceViewModel_PropertyChanged;
        }


        /// <summary>
        /// Queued on the application dispatcher rather than run inline, so the copy happens on the
        /// UI thread after this notification returns. The null check runs at that point, so an
        /// extra view model created in the meantime still receives the new ID.
        /// </summary>
        private void GXPair3InstanceViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ExtensionMethods.GetPropertyName(this, t => t.InstanceID))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (this.InstanceExtraViewModel != null)
                    {
                        this.InstanceExtraViewModel.InstanceID = this.InstanceID;
                    }
                }));
            }
        }

        /// <summary>
        /// Created only through IsShowingStat; the private setter keeps that the single way it gets
        /// a value.
        /// </summary>
        private AlgoInstanceExtraViewModel _InstanceExtraViewModel = null;
        public AlgoInstanceExtraViewModel InstanceExtraViewModel
        {
            get => _InstanceExtraViewModel;
            private set
            {
                if (_InstanceExtraViewModel != value)
                {
                    _InstanceExtraViewModel = value;
                    OnPropertyChanged(() => InstanceExtraViewModel);
                }
            }
        }

        private bool _IsShowingStat = false;
        public bool IsShowingStat
        {
            get => _IsShowingStat;
            set
            {
                if (_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged(() => IsShowingStat);
                    // Created once, the first time statistics are shown. Hiding them keeps the
                    // object, and showing them again reuses it. A null Param or FileInfo passes a
                    // null symbol instead of throwing.
                    if (_IsShowingStat && InstanceExtraViewModel == null)
                    {
                        InstanceExtraViewModel = new AlgoInstanceExtraViewModel(this.Param?.FileInfo?.symbol, this.InstanceID, true, false, true);
                        InstanceExtraViewModel.AlgoOutputParam = null;
                    }
                }
            }
        }

        /// <summary>
        /// Start and stop both hand this instance and the callback to CATSPairs3Adapter; no state
        /// is changed here.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSPairs3Adapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSPairs3Adapter.DoStop(this, callback);
        }
        /// <summary>
        /// Nothing opens when Param is null.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            if (this.Param != null)
            {
                Pairs3AddViewModel viewmodel = new Pairs3AddViewModel();
                viewmodel.IsJustViewing = true;
                viewmodel.IsForChangeParam = false;
                // 注意这里得Copy才行，引用过去渲染好多地方显示不正确
                viewmodel.Pairs3ParamsItem.CopyFrom(this.Param);
                // CopyFrom leaves Pairs3ParamsItem unchanged when Param.FileInfo is null, and this
                // line then adds whatever FileInfo Pairs3ParamsItem already holds.
                viewmodel.FileSource.Add(viewmodel.Pairs3ParamsItem.FileInfo);

                // The window has a fixed size; ShowDialog blocks until RequestClose closes it.
                DefaultWindow win = Pairs3Helpers.GetUpdateWindow(viewmodel);
                win.Title = ResourcesHelper.GetResource("Res_Check") + Common.Helpers.GetStrategyResource(this.StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi");
                viewmodel.RequestClose += (o, e) =>
                {
                    win.Close();
                };

                win.ShowDialog();
            }
        }
    }
}
