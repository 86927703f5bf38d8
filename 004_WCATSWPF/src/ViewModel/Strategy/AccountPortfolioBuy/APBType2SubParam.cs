/*
 * Holds one parsed entry: a start time, an integer Inverval and count display text.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy
{
    public class APBType2SubParam
    {
        public DateTime Time { get; set; }
        public int Inverval { get; set; }
        public string CountText { get; set; }
    }
}
