/*
 * Defines bindable result records for mock back-tests. The base type carries symbol, quantity and
 * P&L. The detail type adds date, time, user quantity, rates, balance, previous close, filled
 * count and win rate. Every setter goes through UpdateProperty from BindableBase.
 */
using System.Diagnostics.CodeAnalysis;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GYT0;
public class GYT0MockBackTestResultInfo : BindableBase
{
    private string _symbol;
    public string Symbol { get => _symbol; set => UpdateProperty(ref _symbol, value); }
    private long _qty;
    public long Qty { get => _qty; set => UpdateProperty(ref _qty, value); }
    private double _pnl;
    public double Pnl { get => _pnl; set => UpdateProperty(ref _pnl, value); }
}
/// <summary>
/// Adds per-minute detail to the base result; the minute CSV export reads Date, Time, Symbol,
/// UserQty, Qty and Pnl.
/// </summary>
public class GYT0MockBackTestResultInfoDetail : GYT0MockBackTestResultInfo
{
    /// <summary>
    /// Date and Time are plain longs and are written to CSV as integer text.
    /// </summary>
    private long _date;
    public long Date { get => _date; set => UpdateProperty(ref _date, value); }
    private long _time;
    public long Time { get => _time; set => UpdateProperty(ref _time, value); }
    private long _userQty;
    public long UserQty { get => _userQty; set => UpdateProperty(ref _userQty, value); }
    /// <summary>
    /// Rate fields start as NaN rather than 0, so an unset rate can be told apart from a real zero
    /// rate.
    /// </summary>
    private double _pnlRate = double.NaN;
    public double PnlRate { get => _pnlRate; set => UpdateProperty(ref _pnlRate, value); }
    private double _qtyUsedRate = double.NaN;
    public double QtyUsedRate { get => _qtyUsedRate; set => UpdateProperty(ref _qtyUsedRate, value); }

    private double _userBalance;
    public double UserBalance { get => _userBalance; set => UpdateProperty(ref _userBalance, value); }

    private double _prevClosePrice;
    public double PrevClosePrice { get => _prevClosePrice; set => UpdateProperty(ref _prevClosePrice, value); }

    private long _filledCount;
    public long FilledCount { get => _filledCount; set => UpdateProperty(ref _filledCount, value); }
    private double _winRate = double.NaN;
    public double WinRate { get => _winRate; set => UpdateProperty(ref _winRate, value); }


}
