/*
 * Wraps a synchronized list as a collection view that also raises property-changed events, and
 * holds three selection managers, one each for agree, oppose and abstain choices. Instances are
 * created through the static factory, which enables cross-thread collection synchronization on the
 * list with the given lock object before it builds the view. InitSelectionManager must be called
 * before the managers are used, since they start out null.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WCATSWPF.ViewModel.Trade.Fjy
{
    /// <summary>
    /// 表示表决信息列表集合视图
    /// </summary>
    public class VoteInfoView : SyncNeedListCollecitonView, INotifyPropertyChanged
    {
        /// <summary>
        /// Keeps the event's backing delegate out of serialization, so subscribers are not
        /// serialized with the view.
        /// </summary>
        [field: NonSerializedAttribute()]
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler propertyChangedEvent = PropertyChanged;
            if (propertyChangedEvent != null)
            {
                propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Raises one event per name, in the order given, and a null array throws instead of being
        /// ignored.
        /// </summary>
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null) throw new System.ArgumentNullException("propertyNames");

            foreach (var propertyName in propertyNames)
            {
                this.OnPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// 使用指定的列表初始化 VoteInfoView 类的新实例
        /// </summary>
        protected VoteInfoView(IList list, object syncObject) : base(list, syncObject)
        {
        }
        /// <summary>
        /// Null until InitSelectionManager runs; the setter raises a change only when a different
        /// instance is assigned, so bindings pick up a replaced manager.
        /// </summary>
        protected ItemsSelectionManager _SelectionManagerAgree;
        /// <summary>
        /// 获取或设置同意表决项的选择管理器
        /// </summary>
        public ItemsSelectionManager SelectionManagerAgree
        {
            get { return _SelectionManagerAgree; }
            set
            {
                if (_SelectionManagerAgree != value)
                {
                    _SelectionManagerAgree = value;
                    OnPropertyChanged(nameof(SelectionManagerAgree));
                }
            }
        }

        protected ItemsSelectionManager _SelectionManagerOppsite;
        /// <summary>
        /// 获取或设置反对表决项的选择管理器
        /// </summary>
        public ItemsSelectionManager SelectionManagerOppsite
        {
            get { return _SelectionManagerOppsite; }
            set
            {
                if (_SelectionManagerOppsite != value)
                {
                    _SelectionManagerOppsite = value;
                    OnPropertyChanged(nameof(SelectionManagerOppsite));
                }
            }
        }

        protected ItemsSelectionManager _SelectionManagerAbstain;
        /// <summary>
        /// 获取或设置弃权表决项的选择管理器
        /// </summary>
        public ItemsSelectionManager SelectionManagerAbstain
        {
            get { return _SelectionManagerAbstain; }
            set
            {
                if (_SelectionManagerAbstain != value)
                {
                    _SelectionManagerAbstain = value;
                    OnPropertyChanged(nameof(SelectionManagerAbstain));
                }
            }
        }

        /// <summary>
        /// 创建表决信息集合视图
        /// </summary>
        public static VoteInfoView CreateVoteInfoView(System.Collections.IList list, object syncObject)
        {
            // Synchronization is enabled before the view exists, so the list and the view share
            // the same lock object from the start.
            EnableEnableCollectionSynchronization(list, syncObject);
            return new VoteInfoView(list, syncObject);
        }

        /// <summary>
        /// 初始化集合选择管理器
        /// </summary>
        public void InitSelectionManager()
        {
            // All three managers track this same view and share its lock object, and calling this
            // again replaces them with new instances and raises a change for each.
            SelectionManagerAgree = new ItemsSelectionManager(this, this.SyncObject);
            SelectionManagerOppsite = new ItemsSelectionManager(this, this.SyncObject);
            SelectionManagerAbstain = new ItemsSelectionManager(this, this.SyncObject);
        }
    }
}
