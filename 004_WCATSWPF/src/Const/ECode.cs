namespace WCATSWPF.Const
{
    /// <summary>
    /// The result code (nRetCode) of the business layer's calls: 0 is success, anything else a failure.
    /// </summary>
    public enum ECode
    {
        Success = 0,
        Failed = -1
    }
}
