/*
 * Holds one price sample with its running average and change value, stamped with local creation
 * time, and derives the relative gap between price and average in both directions.
 */
using System;

namespace WCATSWPF.DataModel;

public class MDataFrame
{
    private string symbol;

    public MDataFrame(string symbol)
    {
        this.symbol = symbol;
    }

    public DateTime CreateTime { get; set; } = DateTime.Now;
    public double Price;
    public double Average;
    public double ZDF;

    /// <summary>
    /// Divides by Price: Price 10 and Average 11 give 0.1, while PriceAverageDeviation divides by
    /// Average and gives about -0.0909.
    /// </summary>
    public double AveragePriceDeviation
    {
        get => (this.Average - this.Price) / this.Price;
    }
    public double PriceAverageDeviation
    {
        get => (this.Price - this.Average) / this.Average;
    }

    public override string ToString()
    {
        return $"Price:{this.Price},Average:{Average},ZDF:{ZDF},CreateTime:{CreateTime}";
    }

    public object Tag { get; set; }
}
