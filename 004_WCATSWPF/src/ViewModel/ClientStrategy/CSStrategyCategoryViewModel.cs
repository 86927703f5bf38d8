/*
 * Lists strategy instances belonging to one client strategy instance ID, optionally only those
 * from the current script file. It keeps ViewCount in step with the filtered view through a weak
 * collection-change listener.
 */
using System;
using System.Windows;
using DordeRo;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.ClientStrategy
{
    /// <summary>
    /// 策略类型视图模型
    /// </summary>
    public class CSStrategyCategoryViewModel : UniversalStrategyViewModel, IWeakEventListener
    {
        #region 业务属性

        private bool _JustShowCurrentFileStrategys;
        /// <summary>
        /// 显示当前文件生成的策略
        /// </summary>
        public bool JustShowCurrentFileStrategys
        {
            get { return _JustShowCurrentFileStrategys; }
            set
            {
                if (_JustShowCurrentFileStrategys != value)
                {
                    _JustShowCurrentFileStrategys = value;
                    OnPropertyChanged("JustShowCurrentFileStrategys");
                    // The refresh runs as a task continuation after the delay, not inside the
                    // setter.
                    System.Threading.Tasks.Task.Delay(200).ContinueWith(x => { this.RefreshInstanceView(); });//加延时是为了配合FrameViewModelEx.Tabs_PropertyChanged()的延时
                }
            }
        }
        /// <summary>
        /// 策略文件名
        /// </summary>
        public string CSFileName { get; private set; }
        /// <summary>
        /// 策略类实例ID
        /// </summary>
        public string CSInstID { get; private set; }
        /// <summary>
        /// Updated on every change to InstanceView.
        /// </summary>
        private int _ViewCount;
        /// <summary>
        /// 显示数量
        /// </summary>
        public int ViewCount
        {
            get { return _ViewCount; }
            set
            {
                if (_ViewCount != value)
                {
                    _ViewCount = value;
                    OnPropertyChanged("ViewCount");
                }
            }
        }
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sourceChannel"></param>
        /// <param name="csInstID"></param>
        public CSStrategyCategoryViewModel(string sourceChannel,string csInstID,string csFileName)
            : base(sourceChannel, false, false)
        {
            // Both values are set before RefreshInstanceView, because InstanceFilter reads them.
            CSInstID = csInstID;
            CSFileName = csFileName;            
            this.RefreshInstanceView();            
            var instanceModelView = this.InstanceView;
            if (instanceModelView != null)
            {
                // A weak event listener lets the view be observed without it keeping this model
                // alive.
                System.Collections.Specialized.CollectionChangedEventManager.AddListener(instanceModelView, this);
            }
        }
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Returning true tells the event manager the event was handled.
            ViewCount = this.InstanceView.Count;
            return true;
        }

        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            // An empty CSInstID accepts any SourceGroup; otherwise the SourceGroup must equal it.
            // When narrowing, that same SourceGroup must also start with CSFileName plus "@", for
            // example "demo.py@x" for "demo.py".
            if (instance != null && (string.IsNullOrEmpty(this.CSInstID) || instance.SourceGroup == this.CSInstID))
            {
                if (!this.JustShowCurrentFileStrategys || instance.SourceGroup.IndexOf(this.CSFileName + "@") == 0)
                {
                    return base.InstanceFilter(instance);
                }
            }

            return false;
        }
    }
}
