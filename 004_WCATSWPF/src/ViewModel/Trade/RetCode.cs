namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// Return code of a server reply (CRetVal.nRetCode): 0 is success, anything else an error.
    /// </summary>
    public enum RetCode
    {
        RetCodeOK = 0,
    }
}
