/*
 * Pairs a stock account with a seat number, both strings.
 */
namespace CATSBizManager_CSharp
{
    public class StockSeatInfo
    {
        public string stockAcct;

        public string seatNo;
    }
}
