/*
 * Holds price difference bands per market and board, each with begin and end prices, a difference
 * and a count, plus a collection that groups them.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;

namespace CATSBizManager_CSharp
{
    public class PriceDiff
    {
        public string market { get; set; }

        public string board { get; set; }

        public double beginPrice { get; set; }

        public double endPrice { get; set; }

        public double priceDiff { get; set; }

        public int priceDiffNum { get; set; }

        public PriceDiff DeepClone()
        {
            // A shallow copy is enough, because every field is a string or a number, so the clone
            // shares nothing mutable.
            return (PriceDiff)MemberwiseClone();
        }
    }

    public class PriceDiffCollection
    {
        public ConcurrentDictionary<double, PriceDiff> Items;
        public ImmutableArray<double> BeginPrices;
        public int MaxDecimalPlaces;
    }
}
