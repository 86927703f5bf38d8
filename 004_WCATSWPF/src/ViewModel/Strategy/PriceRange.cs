
/*
 * Plain data holder for one price band: a start price, an end price, a minimum quantity and a
 * string key for its parameter.
 */
using System.Windows.Controls;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WHelper = WCATSWPF.Helper.WHelper;

namespace WCATSWPF.ViewModel.Strategy
{
    public class PriceRange
    {
        public double InitPrice
        {
            get; set;
        }

        public double FinalPrice
        {
            get; set;
        }

        public int MinQty
        {
            get; set;
        }

        public string PriceParamRangeKey
        {
            get; set;
        }
    }
}
