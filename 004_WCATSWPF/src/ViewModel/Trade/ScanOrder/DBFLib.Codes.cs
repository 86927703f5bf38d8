namespace WCATSWPF.ViewModel.Trade.ScanOrder
{
    public partial class DBFLib
    {
        /// <summary>
        /// Return codes of the dbf_lib calls: 0 is success, any other value an error.
        /// </summary>
        public static class DBFAccessErrorCode
        {
            public const int None = 0;
        }
    }

    /// <summary>
    /// Access flags of DBF_Open as the writers combine them (Read | Update opens for reading and writing).
    /// </summary>
    public enum DBFAccess
    {
        Read = DBFLib.OPEN_MODE_READ_ONLY,
        Update = DBFLib.OPEN_MODE_READ_WRITE
    }
}
