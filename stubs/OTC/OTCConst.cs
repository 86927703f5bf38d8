// Stands in for OTC.OTCConst of the OTC library (not served): the field names of an OTC query,
// spelled as the other OTC requests of the terminal write them.
namespace OTC
{
    public static class OTCConst
    {
        public const string CONTRACT_ID = "CONTRACT_ID";
        public const string SYMBOL = "SYMBOL";
        public const string EXCHANGE = "EXCHANGE";
        public const string PAGE_SIZE = "PAGE_SIZE";
        public const string PAGE_NUM = "PAGE_NUM";
    }
}
