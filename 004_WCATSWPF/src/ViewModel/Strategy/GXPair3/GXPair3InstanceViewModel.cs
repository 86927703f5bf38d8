/*
 * Tracks one running instance of the paired margin-trading strategy for the UI. It holds the
 * strategy's parameters together with fill, net and P&L figures for the long and short legs. The
 * class listens to its own PropertyChanged and to its Param's, and uses them to recompute the
 * fill-progress arc and to pass InstanceID on to the statistics view model. That statistics view
 * model is created only when IsShowingStat is first turned on. Start and stop go to the GXPair3
 * adapter. Viewing or editing parameters opens a modal dialog that works on a copy of Param; when
 * editing, the copy is written back only when the dialog raises ChangeParamEvent.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Strategy.GXPair3;

/// <summary>
/// 两融配对
/// </summary>
public class GXPair3InstanceViewModel : StrategyInstanceViewModel, IStrategyInstanceWithExtra
{
    /// <summary>
    /// The constructor subscribes Param_PropertyChanged to the object it creates, and that
    /// subscription is what keeps the fill arc current when TargetQty changes.
    /// </summary>
    private GXPair3Param _Param;

    private int _FilledQtyLong;
    /// <summary>
    /// NaN marks that no average price exists yet; it stays NaN until a fill sets a value.
    /// </summary>
    private double _FilledAvgPriceLong = double.NaN;
    private double _FilledAmtLong;
    // 卖出
    private int _FilledQtyShort;
    private double _FilledAvgPriceShort = double.NaN;
    private double _FilledAmtShort;
    // 合计
    private int _NetFilledQty;
    private double _NetFilledAmt;
    // 盈亏
    private double _CurrentPnl;
    /// <summary>
    /// NaN until UpdateProfitRate computes a ratio from CurrentPnl and FilledAmtShort.
    /// </summary>
    private double _ProfitRate = double.NaN;



    public GXPair3Param Param
    {
        get => _Param;
        set
        {
            UpdateProperty(ref _Param, value, nameof(Param));
        }
    }



    private int _CancelCount;
    public int CancelCount
    {
        get => _CancelCount;
        set
        {
            if (_CancelCount != value)
            {
                _CancelCount = value;
                OnPropertyChanged(nameof(CancelCount));
            }
        }
    }

    private int _OrderCount;
    public int OrderCount
    {
        get => _OrderCount;
        set
        {
            if (_OrderCount != value)
            {
                _OrderCount = value;
                OnPropertyChanged(nameof(OrderCount));
            }
        }
    }

    private int _RejectCount;
    public int RejectCount
    {
        get => _RejectCount;
        set
        {
            if (_RejectCount != value)
            {
                _RejectCount = value;
                OnPropertyChanged(nameof(RejectCount));
            }
        }
    }

    private double _CancelPercent;
    public double CancelPercent
    {
        get => _CancelPercent;
        set
        {
            if (_CancelPercent != value)
            {
                _CancelPercent = value;
                OnPropertyChanged(nameof(CancelPercent));
            }
        }
    }

    private ArcProgressViewModel _ArcProgressViewModel;
    public ArcProgressViewModel ArcProgressViewModel
    {
        get => _ArcProgressViewModel;
        private set
        {
            if (_ArcProgressViewModel != value)
            {
                _ArcProgressViewModel = value;
                OnPropertyChanged(nameof(ArcProgressViewModel));
            }
        }
    }

    /// <summary>
    /// 构造
    /// </summary>
    public GXPair3InstanceViewModel() : base(StrategyType.GXPair3)
    {
        // The arc's Percent is driven only by UpdateFillPercent, which writes a fraction of the
        // combined target.
        ArcProgressViewModel = new(10, 18);
        Param = new();
        Param.PropertyChanged += new(Param_PropertyChanged);
        // Listening to its own PropertyChanged lets filled-amount and InstanceID updates start
        // follow-up work, wherever they are set from.
        PropertyChanged += GXPair3InstanceViewModel_PropertyChanged;
    }

    /// <summary>
    /// The refresh is triggered by the amount properties rather than the quantity ones, so a new
    /// fill percent appears when FilledAmtLong or FilledAmtShort changes. Both branches queue their
    /// work on the UI dispatcher instead of running it inline.
    /// </summary>
    private void GXPair3InstanceViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(FilledAmtLong) ||
            e.PropertyName == nameof(FilledAmtShort)
            )
        {
            // 在UI线程更新成交率（防止收盘后更新成交率导致的报错）
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                UpdateFillPercent();
            });
        }
        else if (e.PropertyName == nameof(InstanceID))
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // The statistics view model exists only after IsShowingStat has been set to true,
                // so an InstanceID that arrives earlier is given to it at creation instead.
                if (InstanceExtraViewModel != null)
                {
                    InstanceExtraViewModel.InstanceID = InstanceID;
                }
            });

        }
    }

    private void Param_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Param.TargetQty))
        {
            // 在UI线程更新成交率（防止收盘后更新成交率导致的报错）
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                UpdateFillPercent();
            });
        }
    }

    /// <summary>
    /// Fill percent is the combined long and short quantity over twice TargetQty, because each leg
    /// aims for TargetQty. For example, a TargetQty of 1000 with 300 long and 500 short filled
    /// gives 800 / 2000 = 0.4. A zero or negative target yields 0 instead of a division by zero.
    /// </summary>
    private void UpdateFillPercent()
    {
        if (Param.TargetQty > 0)
        {
            ArcProgressViewModel.Percent = (FilledQtyShort + FilledQtyLong) / (2.0 * Param.TargetQty);
        }
        else
        {
            ArcProgressViewModel.Percent = 0;
        }
    }

    /// <summary>
    /// Null until statistics are first shown; after that it is kept and reused for later toggles.
    /// </summary>
    private AlgoInstanceExtraViewModel _InstanceExtraViewModel;
    public AlgoInstanceExtraViewModel InstanceExtraViewModel
    {
        get => _InstanceExtraViewModel;
        private set
        {
            if (_InstanceExtraViewModel != value)
            {
                _InstanceExtraViewModel = value;
                OnPropertyChanged(nameof(InstanceExtraViewModel));
            }
        }
    }

    private bool _IsShowingStat;
    public bool IsShowingStat
    {
        get => _IsShowingStat;
        set
        {
            if (_IsShowingStat != value)
            {
                _IsShowingStat = value;
                // 已经是属性更新线程，无需使用：Application.Current.Dispatcher.BeginInvoke()
                OnPropertyChanged(nameof(IsShowingStat));

                // The view model is built once, with the symbol and InstanceID current at that
                // moment. Later InstanceID changes reach it through
                // GXPair3InstanceViewModel_PropertyChanged.
                if (_IsShowingStat && InstanceExtraViewModel == null)
                {
                    InstanceExtraViewModel = new(Param.SymbolFull, InstanceID, true, false, true);
                    InstanceExtraViewModel.AlgoOutputParam = null; // 使用PropertyChanged事件
                }
            }
        }
    }

    // 做多

    public int FilledQtyLong
    {
        get => _FilledQtyLong;
        set => UpdateProperty(ref _FilledQtyLong, value, nameof(FilledQtyLong));
    }

    public double FilledAvgPriceLong
    {
        get => _FilledAvgPriceLong;
        set => UpdateProperty(ref _FilledAvgPriceLong, value, nameof(FilledAvgPriceLong));
    }

    public double FilledAmtLong
    {
        get => _FilledAmtLong;
        set => UpdateProperty(ref _FilledAmtLong, value, nameof(FilledAmtLong));
    }

    // 卖出

    public int FilledQtyShort
    {
        get => _FilledQtyShort;
        set => UpdateProperty(ref _FilledQtyShort, value, nameof(FilledQtyShort));
    }

    public double FilledAvgPriceShort
    {
        get => _FilledAvgPriceShort;
        set => UpdateProperty(ref _FilledAvgPriceShort, value, nameof(FilledAvgPriceShort));
    }

    public double FilledAmtShort
    {
        get => _FilledAmtShort;
        set => UpdateProperty(ref _FilledAmtShort, value, nameof(FilledAmtShort));
    }

    // 合计

    public int NetFilledQty
    {
        get => _NetFilledQty;
        set => UpdateProperty(ref _NetFilledQty, value, nameof(NetFilledQty));
    }

    public double NetFilledAmt
    {
        get => _NetFilledAmt;
        set => UpdateProperty(ref _NetFilledAmt, value, nameof(NetFilledAmt));
    }

    // 盈亏

    public double CurrentPnl
    {
        get => _CurrentPnl;
        set => UpdateProperty(ref _CurrentPnl, value, nameof(CurrentPnl));
    }

    public double ProfitRate
    {
        get => _ProfitRate;
        set => UpdateProperty(ref _ProfitRate, value, nameof(ProfitRate));
    }

    public void UpdateProfitRate()
    {
        // The rate is P&L over the short leg's filled amount. For example, a CurrentPnl of 500 on
        // a FilledAmtShort of 100000 gives 0.005. A zero or NaN amount gives NaN.
        ProfitRate = FilledAmtShort != 0 && !double.IsNaN(FilledAmtShort) ? CurrentPnl / FilledAmtShort : double.NaN;
    }

    public override void DoStart(Action<bool, string> callback)
    {
        CATSAdapter.CATSGXPair3Adapter.DoStart(this, callback);
    }

    protected override void DoStop(Action<bool, string> callback)
    {
        CATSAdapter.CATSGXPair3Adapter.DoStop(this, callback);
    }

    /// <summary>
    /// Copying Param into a fresh dialog view model marked IsJustViewing means nothing done in the
    /// dialog reaches this instance. ShowDialog blocks until RequestClose closes the window.
    /// </summary>
    protected override void DoViewInstanceParam(object param)
    {
        GXPair3AddViewModel peggedAddVM = new()
        {
            IsJustViewing = true,
            IsForChangeParam = false,
        };

        Param.CopyTo(peggedAddVM.Param);

        DefaultWindow window = GXPair3Helpers.GetWindow(peggedAddVM);
        window.Title = ResourcesHelper.GetResource("Res_Check") + Common.Helpers.GetStrategyResource(StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi");

        peggedAddVM.RequestClose += (o, e) =>
        {
            window.Close();
        };
        window.ShowDialog();
    }

    protected override void DoChangeInstanceParam(object param)
    {
        // 上次的VM必须释放，否则影响CATSGXPair3Client的参数修改消息接收（GXPair3InstanceViewModel obj = commandParam as GXPair3InstanceViewModel;）
        if (Status == StrategyStatus.Ready)
        {
            GXPair3AddViewModel peggedAddVM = new GXPair3AddViewModel()
            {
                IsJustViewing = false,
                IsForChangeParam = true,
                IsCanChangeAccount = true,
            };

            Param.CopyTo(peggedAddVM.Param);

            var win = GXPair3Helpers.GetWindow(peggedAddVM);
            win.Title = ResourcesHelper.GetResource("Res_Amend") + Common.Helpers.GetStrategyResource(StrategyType) + ResourcesHelper.GetResource("Res_Example_ShiLi");

            peggedAddVM.ChangeParamEvent += (sender, e) =>
            {
                // Copying back goes through Param's setters and SetAccount methods, so change
                // notifications fire. A new TargetQty, for example, recomputes the fill arc
                // through Param_PropertyChanged.
                peggedAddVM.Param.CopyTo(Param);
            };

            peggedAddVM.RequestClose += (o, e) =>
            {
                win.Close();
            };
            win.ShowDialog();
        }
    }
}
