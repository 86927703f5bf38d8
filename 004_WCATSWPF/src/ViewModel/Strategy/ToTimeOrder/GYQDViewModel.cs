/*
 * Lists the overnight orders returned by the trading manager in a lock-synchronised collection
 * view, and lets the user add, modify, delete and refresh them. The constructor wraps
 * InstanceCollection in that view and attaches a selection manager to the same lock.
 * OnLoad(object) starts the query, picks a default selection and restores the saved
 * account-grouping switch. Every change to InstanceCollection, whether the rebuild after a query
 * or the removal after a delete, is made while holding InstanceView.SyncObject. The add and
 * double-click commands open modal dialogs and query the list again when the dialog reports
 * success.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ToTimeOrder
{
    public class GYQDViewModel : BaseViewModel
    {
        private SyncNeedListCollecitonView instanceView;
        private GYQDInstanceViewModel _CurrentSelectedInstance;
        private bool _IsAccountGroup;

        /// <summary>
        /// The UI binds to this view rather than to InstanceCollection. Its SyncObject is the lock
        /// that every collection change in this class takes.
        /// </summary>
        public SyncNeedListCollecitonView InstanceView
        {
            get
            {
                return instanceView;
            }
            set
            {
                if (instanceView != value)
                {
                    instanceView = value;
                    OnPropertyChanged(nameof(InstanceView));
                }
            }
        }
        /// <summary>
        /// InstanceView is built over the collection held at construction time, so the list on
        /// screen only follows changes made to this instance in place (Clear, Add, Remove), not a
        /// newly assigned collection.
        /// </summary>
        private ObservableCollection<GYQDInstanceViewModel> instanceCollection = new ObservableCollection<GYQDInstanceViewModel>();

        public ObservableCollection<GYQDInstanceViewModel> InstanceCollection
        {
            get
            {
                return instanceCollection;
            }
            set
            {
                if (instanceCollection != value)
                {
                    instanceCollection = value;
                    OnPropertyChanged(nameof(InstanceCollection));
                }
            }
        }

        /// <summary>
        /// Tracks the multi-row selection over InstanceView. DeleteCommand reads both the selected
        /// items and SelectedCount from it.
        /// </summary>
        public ItemsSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// The single focused row. LeftDoubleClickCommand opens this order for modification.
        /// </summary>
        public GYQDInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged(nameof(CurrentSelectedInstance));
                }
            }
        }

        public GYQDViewModel()
        {
            // objLock is a static field, so its initialiser has already run before any constructor
            // body executes, and the lock passed here is never null.
            InstanceView = SyncNeedListCollecitonView.SafeCreateView(InstanceCollection, objLock);
            // The selection manager is given the view's SyncObject, so its reads and the
            // collection rebuilds serialise on one lock.
            SelectionManager = new ItemsSelectionManager(InstanceView, InstanceView.SyncObject);
            lock (InstanceView.SyncObject)
            {
                // DeferRefresh batches both live-shaping switches into a single refresh when the
                // using block ends.
                using (InstanceView.DeferRefresh())
                {
                    // With live sorting and filtering on, a row is re-sorted and re-filtered when
                    // its properties change, not only when it is added or removed.
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
                }
            }
            // Posted to the dispatcher, so EditCommand runs with the argument "0" after the
            // constructor has returned and the UI thread is free.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                SelectionManager.EditCommand.Execute("0");
            },null);
        }

        /// <summary>
        /// Makes the first row in view order the current selection, but only if nothing is selected
        /// yet; the loop body runs at most once. It assigns the field directly, so no
        /// PropertyChanged is raised. RefreshInstanceViewModels posts its rebuild through
        /// BeginInvoke, so when this runs the view may still hold earlier rows or be empty, and
        /// then nothing is selected.
        /// </summary>
        protected void OnLoad()
        {
            foreach (GYQDInstanceViewModel item in InstanceView)
            {
                if (_CurrentSelectedInstance != null)
                {
                    break;
                }
                _CurrentSelectedInstance = item;
                break;
            }
            // Only a stored "1" turns grouping on. Any other value, including the "" default for a
            // missing key, leaves IsAccountGroup as it is. Going through the property also writes
            // "1" back and schedules RefreshGroup.
            if (WHelper.GetConfigByKey(SettingConst.GUI_ToTimeOrder_GYQDCheck, "") == "1")
            {
                IsAccountGroup = true;
            }
        }

        public void RefreshInstanceViewModels()
        {
            // The four empty strings are passed as the query's filter arguments. When nRetCode is
            // not 0, the list is left unchanged.
            CATSBizManager.GetInstance().GetCatsTrdManager().QueryOvernightOrder("", "", "", "", (ret) =>
            {
                if (ret.nRetCode == 0)
                {
                    // The callback may arrive off the UI thread, so the collection is rebuilt on
                    // the dispatcher, where bound collections must be changed.
                    Application.Current.Dispatcher.BeginInvoke(()=> 
                    {
                        lock (InstanceView.SyncObject)
                        {
                            // The clear and the re-adds run under one lock, so a delete callback
                            // that removes rows under the same lock cannot interleave with the
                            // rebuild.
                            InstanceCollection.Clear();
                            // A null or empty result leaves the list empty, because Clear has
                            // already run.
                            if (ret.retVal != null && ret.retVal.Count > 0)
                            {
                                // Rows are inserted in ascending serial number order; for example,
                                // serials 7, 3, 5 are added as 3, 5, 7.
                                foreach (var order in ret.retVal.OrderBy(a => a.m_nSerialNo))
                                {
                                    InstanceCollection.Add(new GYQDInstanceViewModel()
                                    {
                                        M_sAcctId = order.m_sAcctId,
                                        M_dblPrice = order.m_dblPrice,
                                        M_nExcuteDays = order.m_nExcuteDays,
                                        M_nQty = order.m_nQty,
                                        M_nSerialNo = order.m_nSerialNo,
                                        M_nValidDays = order.m_nValidDays,
                                        M_sAcctType = order.m_sAcctType,
                                        M_sCreateDateTime = order.m_sCreateDateTime,
                                        M_sIsEnd = order.m_sIsEnd,
                                        M_sRemark = order.m_sRemark,
                                        M_sStatus = order.m_sStatus,
                                        M_sSymbol = order.m_sSymbol,
                                        M_sTradeSide = order.m_sTradeSide,
                                        M_sUpdateDateTime = order.m_sUpdateDateTime
                                    });
                                }
                            }
                        }

                    });
                }
            });
        }

        /// <summary>
        /// Copies the row field by field back into an OvernightOrder and sends it with
        /// SetOvernightOrder using operate type strOperateType ("1" by default). The local row is
        /// removed only when the callback reports nRetCode 0. A null order returns before any
        /// request is sent.
        /// </summary>
        private void DeleteGYQDInstanceViewModel(GYQDInstanceViewModel order, string strOperateType = "1")
        {
            if (order == null)
            {
                return;
            }
            var overnightOrder = new OvernightOrder()
            {
                m_sAcctId = order.M_sAcctId,
                m_dblPrice = order.M_dblPrice,
                m_nExcuteDays = order.M_nExcuteDays,
                m_nQty = order.M_nQty,
                m_nSerialNo = order.M_nSerialNo,
                m_nValidDays = order.M_nValidDays,
                m_sAcctType = order.M_sAcctType,
                m_sCreateDateTime = order.M_sCreateDateTime,
                m_sIsEnd = order.M_sIsEnd,
                m_sRemark = order.M_sRemark,
                m_sStatus = order.M_sStatus,
                m_sSymbol = order.M_sSymbol,
                m_sTradeSide = order.M_sTradeSide,
                m_sUpdateDateTime = order.M_sUpdateDateTime
            };
            // Resolved once before the call. Both the success and failure log messages use it as a
            // prefix.
            string strCaption = System.ResourcesHelper.GetResource("Res_Delete");
            CATSBizManager.GetInstance().GetCatsTrdManager().SetOvernightOrder(overnightOrder, strOperateType, (cb) =>
              {
                  if (cb.nRetCode == 0)
                  {
                      WHelper.AppendEventLog(LogLevel.Info, LogShowType.EventLog, "Overnight Order", "", strCaption + "Request sent successfully!");
                      lock (InstanceView.SyncObject)
                      {
                          // Remove returns false without error if this instance is no longer in
                          // the collection, for example after a refresh has replaced the rows with
                          // new instances.
                          InstanceCollection.Remove(order);
                      }
                  }
                  else
                  {
                      // cb.sErrorMsg is passed as the extra argument that goes with the {0}
                      // placeholder in the message text.
                      WHelper.AppendEventLog(LogLevel.Info, LogShowType.EventLog, "Overnight Order", "", strCaption + " Overnight delegation failed. Please try again later{0}", cb.sErrorMsg);
                  }
              },0);


        }
        /// <summary>
        /// Static, so every GYQDViewModel's view is created with this same lock object.
        /// </summary>
        private static object objLock = new object();
        /// <summary>
        /// The refresh is started first, then the default selection and grouping are restored, and
        /// the base load runs last.
        /// </summary>
        protected override void OnLoad(object param)
        {
            RefreshInstanceViewModels();
            OnLoad();
            base.OnLoad(param);
        }

        public bool IsAccountGroup
        {
            get
            {
                return _IsAccountGroup;
            }
            set
            {
                // Only a real change persists and regroups, so setting the same value again writes
                // nothing to configuration.
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged(nameof(IsAccountGroup));
                    // RefreshGroup runs about 50 ms later. The delay continues on a thread-pool
                    // thread, and BeginInvoke moves the work back to the UI thread because
                    // RefreshGroup changes the view. The configuration write below happens before
                    // that, synchronously.
                    Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            RefreshGroup();
                        }, null);
                    });
                    WHelper.ModifyConfiguration(SettingConst.GUI_ToTimeOrder_GYQDCheck, _IsAccountGroup ? "1": "0");
                }
            }
        }

        /// <summary>
        /// Rebuilds grouping from scratch. Both grouping lists are cleared first, and account
        /// grouping is added back only when IsAccountGroup is true, so turning the switch off
        /// leaves the view ungrouped.
        /// </summary>
        private void RefreshGroup()
        {
          if(InstanceView!=null)
            {
                lock (InstanceView.SyncObject)
                {
                    using (InstanceView.DeferRefresh())
                    {
                        // Live grouping moves a row to another group when its M_sAcctId changes,
                        // without a full refresh.
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();
                        if (IsAccountGroup)
                        {
                            // The live-grouping property and the group description name the same
                            // member, so grouping and live regrouping stay in step.
                            InstanceView.LiveGroupingProperties.Add(nameof(GYQDInstanceViewModel.M_sAcctId));
                            PropertyGroupDescription groupDescription = new PropertyGroupDescription(nameof(GYQDInstanceViewModel.M_sAcctId));
                            InstanceView.GroupDescriptions.Add(groupDescription);
                        }
                    }
                }
            }
        }
        private ICommand addInstanceCommand;
        public ICommand AddInstanceCommand
        {
            get
            {
                if (addInstanceCommand == null)
                {
                    // Created once on first access and reused afterwards. The dialog's view model
                    // is created with true, unlike the modify path, which passes false.
                    addInstanceCommand = new RelayCommand((p) =>
                    {
                        AddGYQDViewModel vm = new AddGYQDViewModel(true);
                        DefaultWindow window = new DefaultWindow()
                        {
                            Title = System.ResourcesHelper.GetResource("Res_AddGoodTillOrder"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 460,
                            Height = 364,
                            Content = vm
                        };
                        // Focus can only be set once the visual tree exists, so the element named
                        // "_symbol" is looked up on Loaded. If it is not found, nothing happens.
                        window.Loaded += (sender, arg) =>
                        {
                            var symbol = WPFHelper.FindElement<FrameworkElement>(window, "_symbol");
                            if (symbol != null)
                            {
                                symbol.Focus();
                            }
                        };
                        // The dialog's view model closes the window itself. The list is queried
                        // again only when it reports success.
                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                            if (vm.IsSuccess)
                            {
                                RefreshInstanceViewModels();
                            }
                        };
                        // Blocks until the window is closed through RequestClose or by the user.
                        window.ShowDialog();

                    });
                }
                return addInstanceCommand;
            }
        }
        private ICommand refreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (refreshCommand == null)
                {
                    refreshCommand = new RelayCommand((p) =>
                    {
                        RefreshInstanceViewModels();
                    });
                }
                return refreshCommand;
            }
        }
        private ICommand deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    // CanExecute below is true only while at least one row is selected.
                    deleteCommand = new RelayCommand((p) =>
                    {
                        var items = SelectionManager.GetSelectedItems<GYQDInstanceViewModel>();
                        if (items != null && items.Count > 0)
                        {
                            // The confirmation shows SelectedCount, while the loop below goes over
                            // the items returned by GetSelectedItems.
                            var ret = MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheSelected") + "{0}" + ResourcesHelper.GetResource("Res_Term"), SelectionManager.SelectedCount), System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (ret == MessageBoxResult.Yes)
                            {
                                foreach (var order in items)
                                {
                                    // Sends one SetOvernightOrder request per selected order. Each
                                    // row disappears on its own when its own callback succeeds.
                                    DeleteGYQDInstanceViewModel(order);
                                }
                            }
                            // This refresh is scheduled whenever rows were selected, whether or
                            // not the user confirmed. RefreshInstanceViewModels moves its
                            // collection changes to the dispatcher itself, so the rebuild happens
                            // on the UI thread even though this continuation runs on a pool
                            // thread.
                            Task.Delay(500).ContinueWith(a =>
                            {
                                RefreshInstanceViewModels();
                            });
                        }
                    }, (o) =>
                    {
                        return SelectionManager.SelectedCount > 0;
                    });
                }
                return deleteCommand;
            }
        }

        private ICommand _LeftDoubleClickCommand;
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    _LeftDoubleClickCommand = new RelayCommand((p) =>
                    {
                        if (CurrentSelectedInstance != null)
                        {
                            // A local snapshot, so the dialog set-up below keeps using this row
                            // even if the selection changes while it runs.
                            var selectInstance = CurrentSelectedInstance;
                            AddGYQDViewModel vm = new AddGYQDViewModel(false)
                            {
                                Price = selectInstance.M_dblPrice,
                                Amount = selectInstance.M_nQty,
                                Symbol = selectInstance.M_sSymbol,
                                TradeSide = selectInstance.M_sTradeSide
                            };
                            // The account is preset from the row, and the row is handed over as
                            // ModifyInstance so the dialog edits this existing order.
                            vm.AccountComprehensiveInfo.SetAccount(selectInstance.M_sAcctId, selectInstance.M_sAcctType);
                            vm.ModifyInstance = selectInstance;
                            DefaultWindow window = new DefaultWindow()
                            {
                                Title = System.ResourcesHelper.GetResource("Res_ModifyOvernightDelegation"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = 460,
                                Height = 364,
                                Content = vm
                            };
                            window.Loaded += (sender, arg) =>
                            {
                                // The element named "_account" is disabled on Loaded, so the
                                // account cannot be changed while modifying an order.
                                var symbol = WPFHelper.FindElement<FrameworkElement>(window, "_account");
                                if (symbol != null)
                                {
                                    symbol.IsEnabled = false;
                                }
                            };
                            vm.RequestClose += (o, e) =>
                            {
                                window.Close();
                                if (vm.IsSuccess)
                                {
                                    RefreshInstanceViewModels();
                                }
                            };
                            window.ShowDialog();
                        }
                    });
                }
                return _LeftDoubleClickCommand;
            }
        }
        public override int LayoutRegionCount => 2;
    }
}
