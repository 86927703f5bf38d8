/*
 * Wraps a fixed list of margin confirmation rows for display and raises an event when the user
 * confirms the extension. The constructor copies the list into an observable collection, records
 * its count, and builds a collection view with a private lock object. It then registers that same
 * lock with WPF so that bindings and other threads take one shared lock when they touch the rows.
 * The view model does not act on confirmation itself: a subscriber to ExtensionConfirmed does.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.FinancingMargin;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AgreeExtensionConfirmViewModel : CloseableViewModel
    {
        private SyncNeedListCollecitonView _AgreeExtensionConfirmCollectionView;
        public SyncNeedListCollecitonView AgreeExtensionConfirmCollectionView
        {
            get { return _AgreeExtensionConfirmCollectionView; }
            set
            {
                if (_AgreeExtensionConfirmCollectionView != value)
                {
                    _AgreeExtensionConfirmCollectionView = value;
                    OnPropertyChanged("AgreeExtensionConfirmCollectionView");
                }
            }
        }

        private int _MarginCount;
        public int MarginCount
        {
            get { return _MarginCount; }
            set
            {
                if (_MarginCount != value)
                {
                    _MarginCount = value;
                    OnPropertyChanged("MarginCount");
                }
            }
        }

        /// <summary>
        /// Filled once in the constructor from the caller's list. This class never adds or removes
        /// rows, so MarginCount stays equal to Count.
        /// </summary>
        ObservableCollection<AgreeMarginConfirmRspViewModel> _Margins;

        /// <summary>
        /// The one lock shared by the collection view and WPF's collection synchronization. Code
        /// that changes _Margins from another thread must take this lock too.
        /// </summary>
        object _MarginsSync = new object();

        public AgreeExtensionConfirmViewModel(List<AgreeMarginConfirmRspViewModel> margins)
        {
            _Margins = new ObservableCollection<AgreeMarginConfirmRspViewModel>(margins);
            MarginCount = _Margins.Count;
            AgreeExtensionConfirmCollectionView = SyncNeedListCollecitonView.SafeCreateView(_Margins, _MarginsSync);
            BindingOperations.EnableCollectionSynchronization(_Margins, _MarginsSync);//手机屏幕旋转时可能导致Bindings.Engine.Items已经"Detached"崩溃；
        }

        private ICommand _ConfirmExtensionCommand;
        public ICommand ConfirmExtensionCommand
        {
            get
            {
                if (_ConfirmExtensionCommand == null)
                {
                    // Created on first access and reused after that. There is no can-execute
                    // check, so the command is always enabled. It raises ExtensionConfirmed with
                    // this view model as the sender, and does nothing if there are no subscribers.
                    _ConfirmExtensionCommand = new RelayCommand(param => ExtensionConfirmed?.Invoke(this, new EventArgs()));
                }
                return _ConfirmExtensionCommand;
            }
        }

        public event EventHandler ExtensionConfirmed;

    }
}
