/*
 * Converts a raw string history record into its bindable view model and provides the shared "--"
 * placeholder price used for any missing value.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public  class ETFHisOrderUtils
    {
        public static void CopyClientETFHisOrderItem(ETFHisOrderViewModel vm, ETFHisOrderItem item)
        {
            vm.Symbol = item.symbol;
            vm.Date = item.date;
            // Only a string that parses to a real number replaces the default, so empty or
            // non-numeric text keeps the "--" placeholder already in the view model.
            if (item.esticash.IsDoubleNotNaN())
            {
                vm.Esticash = new Common.UIPrice(double.Parse(item.esticash), 0, "n2");
            }
            if (item.cashdif.IsDoubleNotNaN())
            {
                vm.Cashdif = new Common.UIPrice(double.Parse(item.cashdif), 0, "n2");
            }
            if (item.cashBalance.IsDoubleNotNaN())
            {
                vm.CashBalance = new Common.UIPrice(double.Parse(item.cashBalance), 0, "n2");
            }
            // The exchange is derived from the symbol text, so an empty symbol gives whatever
            // ExtractExchange returns for empty input.
            vm.Exchange = Helper.WHelper.ExtractExchange(item.symbol);
        }

        /// <summary>
        /// NaN value with the display text "--". This one static instance is the starting value of
        /// every price field in ETFHisOrderViewModel.
        /// </summary>
        public static readonly UIPrice DefRnfValue = new UIPrice(double.NaN) { NAString = "--" };
    }
}
