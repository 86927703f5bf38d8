/*
 * Bindable one-click selling settings whose setters raise change notification only when the value
 * really changes. Time is always kept as today at the chosen time of day. CheckTime refuses a
 * trigger time that is not later than now.
 */
namespace WCATSWPF.ViewModel.Strategy.StareMarket;

#region System
using Google.FlatBuffers;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Text.Json;
#endregion
#region WindowsBase
using System.Windows;
#endregion
#region PresentationCore
#endregion
#region PresentationFramework
using System.Windows.Controls;
#endregion
#region PaaSLib
using WCATSWPF;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel.Strategy.ETF;
using WCATSWPF.ViewModel.Trade;
#endregion

public class OneClickSellingParam : ViewModelBase
{
    #region IsAutoSell

    protected bool _IsAutoSell;

    public bool IsAutoSell
    {
        get => _IsAutoSell;
        set
        {
            if (_IsAutoSell != value)
            {
                _IsAutoSell = value;

                OnPropertyChanged(nameof(IsAutoSell));
            }
        }
    }

    #endregion

    #region IsDownAverage5Days

    protected bool _IsDownAverage5Days;

    public bool IsDownAverage5Days
    {
        get => _IsDownAverage5Days;
        set
        {
            if (_IsDownAverage5Days != value)
            {
                _IsDownAverage5Days = value;

                OnPropertyChanged(nameof(IsDownAverage5Days));
            }
        }
    }

    #endregion

    #region Time

    /// <summary>
    /// Initialized to construction time, so until set it holds that moment's time of day.
    /// </summary>
    protected DateTime _Time = DateTime.Now;

    public DateTime Time
    {
        // Stored and returned as today at the chosen time of day, so a date picked earlier still
        // compares against today.
        get => _Time.ToTodayDateTime();
        set
        {
            var v2 = value.ToTodayDateTime();
            if (_Time != v2)
            {
                _Time = v2;

                OnPropertyChanged(nameof(Time));
            }
        }
    }

    #endregion

    #region ReductionRatio

    /// <summary>
    /// Starts at 100.
    /// </summary>
    protected double _ReductionRatio = 100;

    public double ReductionRatio
    {
        get => _ReductionRatio;
        set
        {
            if (_ReductionRatio != value)
            {
                _ReductionRatio = value;

                OnPropertyChanged(nameof(ReductionRatio));
            }
        }
    }

    #endregion

    #region CommissionPriceType

    protected CommissionPriceType _CommissionPriceType;

    public CommissionPriceType CommissionPriceType
    {
        get => _CommissionPriceType;
        set
        {
            if (_CommissionPriceType != value)
            {
                _CommissionPriceType = value;

                OnPropertyChanged(nameof(CommissionPriceType));
            }
        }
    }

    #endregion

    #region PriceOffset

    protected double _PriceOffset;

    public double PriceOffset
    {
        get => _PriceOffset;
        set
        {
            if (_PriceOffset != value)
            {
                _PriceOffset = value;

                OnPropertyChanged(nameof(PriceOffset));
            }
        }
    }

    #endregion


    internal void Check()
    {
       
    }

    /// <summary>
    /// Time of day only matters here, since the getter moves Time to today.
    /// </summary>
    internal void CheckTime()
    {
        // E.g. at 10:00, a Time of 09:30 or exactly 10:00 throws, while 10:00:01 passes.
        if (Time <= DateTime.Now)
        {
            // The message shows the rounded time of day followed by the unable-to-start text.
            throw new Exception($"{ResourcesHelper.HasTimedOut} {Time.TimeOfDay.Round()} ，{ResourcesHelper.UnableToStart}");
        }
    }
}
