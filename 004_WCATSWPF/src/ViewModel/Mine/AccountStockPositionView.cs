/*
 * Provides a synchronized collection view over position rows with two display flags and a row
 * double-click command. CreatePositionView enables collection synchronization on the list and its
 * lock before constructing the view, whose constructor is protected. The constructor computes
 * IsShowingExtAcct and IsSupportStockAcct from BasicSettingViewModel and recomputes both whenever
 * GlobalEventCenter raises a settings event. Double-clicking a DataGrid row holding a stock or
 * credit position sends a DoubleClickEntry through Messenger under DoubleClickToken.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using WCATSWPF.Common;
using WCATSWPF.Common.Mvvm;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// Message payload carrying the clicked row's view model and the view it came from, so a
    /// receiver can tell which list was clicked.
    /// </summary>
    public class DoubleClickEntry
    {
        public object Item { get; set; }

        public AccountStockPositionView View { get; set; }
    }

    public class AccountStockPositionView: SyncNeedListCollecitonView
    {
        /// <summary>
        /// A fresh Guid on each run; senders and receivers must both use this field rather than any
        /// stored value.
        /// </summary>
        public static readonly Guid DoubleClickToken = Guid.NewGuid();

        protected ItemsSelectionManager _SelectionManager;
        public ItemsSelectionManager SelectionManager
        {
            get { return _SelectionManager; }
            set
            {
                if (_SelectionManager != value)
                {
                    _SelectionManager = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SelectionManager"));
                }
            }
        }

        protected AccountStockPositionView(IList list, object syncObject) : base(list, syncObject)
        {
            // Both conditions must hold: the sub-account choice setting must be on and
            // IsDebugVersion must be true; either being false hides the column.
            this.IsShowingExtAcct = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() &&
                WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();

            this.IsSupportStockAcct = BasicSettingViewModel.IsTradeSupportStockAcct();

            // Kept in a field so the registered delegate lives as long as the view does.
            _SettingChangedHandler = SettingChangedHandler;
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
        }

        private void SettingChangedHandler(object sender, EventArgs args)
        {
            this.IsSupportStockAcct = BasicSettingViewModel.IsTradeSupportStockAcct();
            this.IsShowingExtAcct = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() &&
                WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
        }

        private bool _IsSupportStockAcct;
        public bool IsSupportStockAcct
        {
            get { return _IsSupportStockAcct; }
            set
            {
                if (_IsSupportStockAcct != value)
                {
                    _IsSupportStockAcct = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsSupportStockAcct"));
                }
            }
        }

        public static AccountStockPositionView CreatePositionView(IList list, object syncObject)
        {
            // Registers the list with syncObject before the view is constructed and starts reading
            // the list.
            SyncNeedListCollecitonView.EnableEnableCollectionSynchronization(list, syncObject);
            return new AccountStockPositionView(list, syncObject);
        }

        private bool _IsShowingExtAcct;
        public bool IsShowingExtAcct
        {
            get { return _IsShowingExtAcct; }
            set
            {
                if (_IsShowingExtAcct != value)
                {
                    _IsShowingExtAcct = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsShowingExtAcct"));
                }
            }
        }

        private ICommand _DoubleClickCommand;
        public ICommand DoubleClickCommand
        {
            get
            {
                if (_DoubleClickCommand == null)
                {
                    _DoubleClickCommand = new RelayCommand(param =>
                    {
                        // Any exception from the hit test, the cast or a missing row is swallowed,
                        // so a double-click off a row does nothing.
                        try
                        {
                            // Finds the DataGridRow under the pointer in the grid passed as the
                            // command parameter.
                            FrameworkElement elem = Helpers.GetElemByHitTestSimple<DataGrid, DataGridRow>(param as DataGrid);
                            AccountStockPositionViewModel item = elem.DataContext as AccountStockPositionViewModel;
                            AccountCreditPositionViewModel citem = elem.DataContext as AccountCreditPositionViewModel;
                            // Rows of any other type are ignored; if both casts succeed, the stock
                            // view model is the one sent.
                            if (item != null || citem != null)
                            {
                                var ee = new DoubleClickEntry
                                {
                                    View = this,
                                    Item = item ?? (object)citem
                                };
                                Messenger.Default.Send(ee, DoubleClickToken);
                            }
                        }
                        catch (Exception) { }
                    });
                }
                return _DoubleClickCommand;
            }
        }

        public void InitSelectionManager()
        {
            // Passes the view's own SyncObject so selection tracking uses the same lock as the
            // collection.
            SelectionManager = new ItemsSelectionManager(this, SyncObject);
        }

        private EventHandler _SettingChangedHandler;
    }
}
