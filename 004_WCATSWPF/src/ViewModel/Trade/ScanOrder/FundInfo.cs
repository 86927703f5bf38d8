/*
 * Plain data holder for one fund row that AssetRW.WriteRecord(int, FundInfo) writes; no property
 * is validated or derived here. That method sums ClearAmt and AdjustAmt into a single column and
 * joins FundLastTime and PositionLastTime with "|".
 */
namespace WCATSWPF.ViewModel.Trade.ScanOrder
{
    public class FundInfo
    {
        public string AcctType    // 账户类型
        {
            get;
            set;
        }

        public string Acct
        {
            get;
            set;
        }

        public string FundAcct
        {
            get;
            set;
        }

        public string Currency
        {
            get;
            set;
        }

        public double CurrentBalance
        {
            get;
            set;
        }

        public double EnabledBalance
        {
            get;
            set;
        }

        public double CurrMargin
        {
            get;
            set;
        }

        public double FrozenMargin
        {
            get;
            set;
        }
        public string FundLastTime
        {
            get;
            set;
        }

        public string PositionLastTime
        {
            get;
            set;
        }

        /// <summary>
        /// Never written alone: AssetRW adds AdjustAmt to it and formats the sum with two decimals.
        /// </summary>
        public double ClearAmt
        {
            get;
            set;
        }

        public double AdjustAmt
        {
            get;
            set;
        }
    }
}
