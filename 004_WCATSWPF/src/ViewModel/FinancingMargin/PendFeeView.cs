/*
 * Wraps a list in a synchronized collection view for the pending-interest screen. It adds an
 * optional selection manager and a display text for the target action. Instances come only from
 * CreatePendFeeView, which enables collection synchronization for the list and its lock before
 * building the view. SelectionManager starts null, so InitSelectionManager must run before it is
 * used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 待还息查询视图
    /// </summary>
    public class PendFeeView : SyncNeedListCollecitonView, INotifyPropertyChanged
    {
        protected ItemsSelectionManager _SelectionManager = null;
        protected string _targetDesc = string.Empty;
        public static string CashInterstTarget = "CashInterest";//现金还息
        public static string SellSecuritiesTarget = "SellSecurities";//卖券还息
        
        protected PendFeeView(IList list, Object syncObject)
            :base(list, syncObject)
        {
        }

        public static PendFeeView CreatePendFeeView(IList list, object syncObject)
        {
             // Synchronization is enabled first, so the view is created over a list already
             // registered with its lock.
             EnableEnableCollectionSynchronization(list, syncObject);
            return new PendFeeView(list, syncObject);
        }

        #region 属性

        /// <summary>
        /// 默认选择管理器：管理 ICollectionView 中的Selected
        /// </summary>
        public ItemsSelectionManager SelectionManager
        {
            get
            {
                return _SelectionManager;
            }
            set
            {
                if (_SelectionManager != value)
                {
                    _SelectionManager = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("SelectionManager"));
                }
            }
        }
        /// <summary>
        /// 目标的描述：用于界面展示
        /// </summary>
        public string TargetDesc
        {
            get
            {
                return _targetDesc;
            }
            set
            {
                if (_targetDesc != value)
                {
                    _targetDesc = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("TargetDesc"));
                }
            }
        }

        #endregion



        public void InitSelectionManager()
        {
            // The manager receives this view and its SyncObject, which is the same lock passed at
            // creation.
            this.SelectionManager = new ItemsSelectionManager(this, this.SyncObject);
        }
    }
}
