/*
 * Plain data holder for one position row that AssetRW.WriteRecord(int, PositionInfo) writes in
 * column order. The three quantities and CostPrice are written with ToString, and no property is
 * validated here.
 */
namespace WCATSWPF.ViewModel.Trade.ScanOrder
{
    public class PositionInfo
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

        public string Symbol
        {
            get;
            set;
        }

        public long CurrentQty
        {
            get;
            set;
        }

        public long EnabledQty
        {
            get;
            set;
        }

        public double CostPrice
        {
            get;
            set;
        }

        public string Direction
        {
            get;
            set;
        }

        public string HedgeFlag
        {
            get;
            set;
        }

        public long YdPosition
        {
            get;
            set;
        }

        /// <summary>
        /// The only value AssetRW writes with a fixed format, two decimals; for example, 1234.567
        /// becomes "1234.57".
        /// </summary>
        public double MarketValue
        {
            get;
            set;
        }

        public string Currency
        {
            get;
            set;
        }
    }
}
