namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// Column names of the OTC query criteria, spelled as the other OTC requests write them.
    /// </summary>
    public static class OTCConst
    {
        public const string CONTRACT_ID = "CONTRACT_ID";
        public const string SYMBOL = "SYMBOL";
        public const string EXCHANGE = "EXCHANGE";
        public const string PAGE_SIZE = "PAGE_SIZE";
        public const string PAGE_NUM = "PAGE_NUM";
    }
}
