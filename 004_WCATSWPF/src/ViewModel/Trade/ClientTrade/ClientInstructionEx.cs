namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    /// <summary>
    /// ClientInstruction文件升级标记类
    /// </summary>
    public class ClientInstructionEx: ClientInstruction
    {
        /// <summary>
        /// 预留字段
        /// </summary>
        public string ReserveData1
        {
            // Only marks the extended instruction record. The three text fields hold the reserve
            // and file-version values.
            get;
            set;
        }
        /// <summary>
        /// 预留字段
        /// </summary>
        public string ReserveData2
        {
            get;
            set;
        }
        /// <summary>
        /// 文件版本
        /// </summary>
        public string FileVersion
        {
            get;
            set;
        }
    }
}
