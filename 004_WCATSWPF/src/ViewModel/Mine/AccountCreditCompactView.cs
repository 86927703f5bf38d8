/*
 * A synchronized collection view over credit compacts, created through CreateCompactView by
 * AccountCreditCompactMngEx and AccountCreditAssetViewModel. It carries a selection manager
 * created on demand, a bindable target description and an IsShowingExtAcct flag.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using WCATSWPF.CATSAdapter;
    using WCATSWPF.Common;

    public class AccountCreditCompactView : SyncNeedListCollecitonView, INotifyPropertyChanged
    {
        protected AccountCreditCompactView(IList list, object syncObject) : base(list, syncObject)
        {
            // Read once here, so later changes to the setting or account info do not reach an
            // existing view.
            this.IsShowingExtAcct = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
        }

        /// <summary>
        /// Synchronization is enabled on the list with the given lock before the view is created
        /// over it.
        /// </summary>
        public static AccountCreditCompactView CreateCompactView(IList list, object syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);
            AccountCreditCompactView view = new AccountCreditCompactView(list, syncObject);
            return view;
        }

        protected ItemsSelectionManager _SelectionManager;

        public ItemsSelectionManager SelectionManager
        {
            get { return this._SelectionManager; }
            set
            {
                if (this._SelectionManager != value)
                {
                    this._SelectionManager = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("SelectionManager"));
                }
            }
        }

        public bool IsShowingExtAcct { get; set; }

        public void InitSelectionManager()
        {
            // Until this is called SelectionManager is null; the manager shares this view's
            // SyncObject.
            this.SelectionManager = new ItemsSelectionManager(this, this.SyncObject);
        }

        protected string _targetDesc = String.Empty;

        /// <summary>
        /// PropertyChanged is raised only when the new string differs; the initial value is an
        /// empty string.
        /// </summary>
        public string TargetDesc
        {
            get { return this._targetDesc; }
            set
            {
                if (this._targetDesc != value)
                {
                    this._targetDesc = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("TargetDesc"));
                }
            }
        }
    }
}
