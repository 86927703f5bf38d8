using System;

namespace WCATSWPF.DataModel
{
    /// <summary>
    /// Append Log事件
    /// </summary>
    public class LogAppendEventArgs : EventArgs
    {
        private LogModel mLogInfo;
        private Boolean mshowAlert;
        /// <summary>
        /// log
        /// </summary>
        public LogModel LogInfo { get { return mLogInfo; } }

        /// <summary>
        /// show alert
        /// </summary>
        public Boolean ShowAlert { get { return mshowAlert; } }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="loginfo"></param>
        /// <param name="showAlert"></param>
        public LogAppendEventArgs(LogModel loginfo, Boolean showAlert)
        {
            // Both values are fixed at construction and exposed read-only, so a handler cannot
            // swap the log or the alert flag for other listeners.
            mLogInfo = loginfo;
            mshowAlert = showAlert;
        }
    }
}
