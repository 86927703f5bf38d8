/*
 * Holds one backtest history row as eight string properties for a view to bind to. Each setter
 * stores the value and raises OnPropertyChanged with the property's name only when the new string
 * differs from the stored one, so assigning the same value again notifies nothing. All fields
 * start null, and nothing here parses or validates them.
 */
namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    /// <summary>
    /// 回测历史中的一行：一次本地或云端回测（BTInstanceMetaInfo.txt 的字段及其结果文件状态）
    /// </summary>
    public class LocalTickTestHistoryItemViewModel : BaseViewModel
    {
        private string _startTime;        //提交时间
        private string _executeType;        //执行方式：local / cloud
        private string _fileName;        //策略文件名
        private string _status;        //状态
        private string _taskId;        //云端任务ID，本地回测为空
        private string _podName;        //云端Pod名
        private string _filePath;        //本地回测目录
        private string _resutMsg;        //前端日志及策略评价是否存在

        public string StartTime
        {
            get { return _startTime; }
            set
            {
                // The != test is ordinal string equality, so a change of letter case counts as a
                // change, and so does null to empty.
                if (_startTime != value)
                {
                    _startTime = value;
                    // The name is a string literal, not nameof, so renaming the property without
                    // editing this string leaves bindings to it without updates.
                    OnPropertyChanged("StartTime");
                }
            }
        }

        public string ExecuteType
        {
            get { return _executeType; }
            set
            {
                if (_executeType != value)
                {
                    _executeType = value;
                    OnPropertyChanged("ExecuteType");
                }
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    OnPropertyChanged("FileName");
                }
            }
        }

        public string Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public string TaskId
        {
            get { return _taskId; }
            set
            {
                if (_taskId != value)
                {
                    _taskId = value;
                    OnPropertyChanged("TaskId");
                }
            }
        }

        public string PodName
        {
            get { return _podName; }
            set
            {
                if (_podName != value)
                {
                    _podName = value;
                    OnPropertyChanged("PodName");
                }
            }
        }

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    OnPropertyChanged("FilePath");
                }
            }
        }

        /// <summary>
        /// The property keeps the spelling ResutMsg, and XAML bindings must use exactly that name.
        /// </summary>
        public string ResutMsg
        {
            get { return _resutMsg; }
            set
            {
                if (_resutMsg != value)
                {
                    _resutMsg = value;
                    // This literal must match the property's own spelling; a corrected spelling
                    // here alone would stop change notifications for it.
                    OnPropertyChanged("ResutMsg");
                }
            }
        }
    }
}
