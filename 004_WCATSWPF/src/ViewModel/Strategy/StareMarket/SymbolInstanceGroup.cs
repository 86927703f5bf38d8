/*
 * Groups one symbol's sell instances with its market data and a four-day close-price sum. It
 * computes a five-day average whose fifth value is the latest price. Start subscribes market data
 * for Symbol, and Dispose unsubscribes it. UpdateSum4Days fetches the sum with the session's
 * cancellation token. The average is read as a nullable property for display, or through
 * GetDownAverage5Days, which throws with a message naming the missing input.
 */
namespace WCATSWPF.ViewModel.Strategy.StareMarket;

#region System
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
#endregion
#region WindowsBase
using System.Windows.Threading;
#endregion
#region PaaSLib
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Analysis;
#endregion

public class SymbolInstanceGroup : ViewModelBase, WCATSWPF.Contracts.ISymbolMD, WCATSWPF.Contracts.IBasicMDViewModel, IDisposable
{
    #region dispose

    private bool disposed;

    #endregion

    #region Symbol

    public string Symbol { get; set; }

    #endregion

    #region IsCallDirect

    public bool IsCallDirect { get; set; }

    #endregion

    #region MDViewModel

    protected BasicMDViewModel _MDViewModel;

    public BasicMDViewModel MDViewModel
    {
        get => _MDViewModel;
        set
        {
            if (_MDViewModel != value)
            {
                _MDViewModel = value;

                OnPropertyChanged(nameof(MDViewModel));
            }
        }
    }

    #endregion

    #region Items

    public List<SellInstance> Items { get; internal set; } = new();

    #endregion

    #region Handler

    public EventHandler Handler { get; set; }

    #endregion

    public SymbolInstanceGroup()
    {
    }

    OneClickSellingViewModel oneClickSellingViewModel;

    OneClickSellingSessionData session;

    /// <summary>
    /// Constructor used with a session, which UpdateSum4Days needs for its token; the parameterless
    /// constructor leaves session null.
    /// </summary>
    public SymbolInstanceGroup(OneClickSellingViewModel oneClickSellingViewModel, OneClickSellingSessionData session)
    {
        this.oneClickSellingViewModel = oneClickSellingViewModel;
        this.session = session;
    }


    internal void Start(CancellationToken token)
    {
        // Subscribes market data for Symbol; the result is what Dispose later unsubscribes.
        MDViewModel = CATSMDSnapshotAdapter.SubCommonMD(Symbol);
    }

    public void Dispose()
    {
        // Dispose of the managed and unmanaged resources
        Dispose(true);

        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
            return;

        // If disposing is true, dispose all managed resources
        if (disposing)
        {
            // Dispose of the managed resources
            var q = MDViewModel;
            if (q != null)
            {
                CATSMDSnapshotAdapter.UnSubCommonMD(q);
            }
        }

        disposed = true;
    }

    ~SymbolInstanceGroup()
    {
        // Finalizer calls Dispose(false)
        Dispose(false);
    }


    #region Sum4Days

    protected double? _Sum4Days;

    public double? Sum4Days
    {
        get => _Sum4Days;
        set
        {
            if (_Sum4Days != value)
            {
                SetSum4Days(value);
            }
        }
    }

    private void SetSum4Days(double? value)
    {
        _Sum4Days = value;

        RaiseSum4DaysChanged();
    }

    private void RaiseSum4DaysChanged()
    {
        OnPropertyChanged(nameof(Sum4Days));
    }

    internal async Task UpdateSum4Days()
    {
        // Fetches the sum of 4 closing prices, cancellable through the session's token.
        var closePriceSum = await Common.Helpers.GetClosePriceSum(Symbol, 4, session.cts.Token);
        Sum4Days = closePriceSum;
    }

    #endregion


    #region DownAverage5Days 获取前4个交易日的收盘价的平均值，再取当前即时价为第5天价格求5日平均值，此为5日下跌均线。     

    /// <summary>
    /// Returns the five-day average with the latest price as the fifth day, or null when the 4-day
    /// sum or the price is not usable.
    /// </summary>
    public double? DownAverage5Days => GetPrice(false) is double price ? (Sum4Days.Value + price) / (4 + 1) : null;

    /// <summary>
    /// DownAverage5Days has no setter, so callers must raise this when the price or Sum4Days
    /// changes.
    /// </summary>
    public void RaiseDownAverage5DaysChanged()
    {
        OnPropertyChanged(nameof(DownAverage5Days));
    }

    public struct AverageEntry
    {
        internal double Average;
        internal double Price;
    }

    /// <summary>
    /// Throwing variant: e.g. Sum4Days 40 and price 11 give Average 51 / 5 = 10.2, with Price 11.
    /// </summary>
    internal AverageEntry GetDownAverage5Days()
    {
        var Price = GetPrice(true).Value;
        return new()
        {
            Average = (Sum4Days.Value + Price) / (4 + 1),
            Price = Price
        };
    }

    private double? GetPrice(bool isThrow)
    {
        // Sum4Days must be a finite number before the price is read at all.
        if (Sum4Days.IsNullNaNOrInfinityDouble())
        {
            if (isThrow)
            {
                throw new Exception($"{ResourcesHelper.CannotGet}{Symbol}，{ResourcesHelper.AverageOfTheFirst4Days}");
            }
            return null;
        }
        var Price = MDViewModel?.Zjcj?.Value;
        // A missing MDViewModel or Zjcj, or a price that fails IsNatural, counts as unusable.
        if (!Price.IsNatural())
        {
            if (isThrow)
            {
                throw new Exception($"{ResourcesHelper.CannotGet}{Symbol}，{ResourcesHelper.LatestPrice}");
            }
            return null;
        }
        return Price;
    }
    #endregion


}
