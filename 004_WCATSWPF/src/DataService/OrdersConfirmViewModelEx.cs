/*
 * Mirrors a shared collection of order entities into one flat list of orders awaiting user
 * confirmation, and closes itself once that list is empty. The constructor fills Orders under the
 * caller's lock and subscribes to the source collection. After that, additions and removals update
 * Orders item by item, while any other change rebuilds it. Confirm, Cancel and the posted
 * emptiness check each unsubscribe from the source before raising their event or closing, so the
 * view stops tracking it. Changes to the user-confirm flag are written back to the shared
 * DataServiceRIndexs instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using static WCATSWPF.DataService.ZMQService;

namespace WCATSWPF.DataService;

public class OrdersConfirmViewModelEx : CloseableViewModel
{
    private ICommand _ConfirmCommand;

    private ICommand _CancelCommand;

    private bool _IsUserConfirmOrder;

    /// <summary>
    /// Starts as true, but the constructor overwrites it from the shared IsMustUserConfirmOrder
    /// setting.
    /// </summary>
    private bool _CanCancelUserConfirmOrder = true;

    private ObservableCollection<OrderEntity> _Entitys;

    public ICommand ConfirmCommand
    {
        get
        {
            if (_ConfirmCommand == null)
            {
                _ConfirmCommand = new RelayCommand(delegate
                {
                    DetachEntitys();
                    this.ConfirmEvent?.Invoke(this, new EventArgs());
                });
            }

            return _ConfirmCommand;
        }
    }

    public ICommand CancelCommand
    {
        get
        {
            if (_CancelCommand == null)
            {
                _CancelCommand = new RelayCommand(delegate
                {
                    DetachEntitys();
                    this.CancelEvent?.Invoke(this, new EventArgs());
                });
            }

            return _CancelCommand;
        }
    }

    public bool CanCancelUserConfirmOrder
    {
        get { return _CanCancelUserConfirmOrder; }
        set
        {
            if (_CanCancelUserConfirmOrder != value)
            {
                _CanCancelUserConfirmOrder = value;
                OnPropertyChanged("CanCancelUserConfirmOrder");
            }
        }
    }

    public bool IsUserConfirmOrder
    {
        get { return _IsUserConfirmOrder; }
        set
        {
            if (_IsUserConfirmOrder != value)
            {
                _IsUserConfirmOrder = value;
                OnPropertyChanged("IsUserConfirmOrder");
                // Only real changes reach the shared instance, so the constructor copying the flag
                // from that instance writes back the value it just read.
                DataServiceRIndexs.GetInstance().SetIsUserConfirmOrder(value);
            }
        }
    }

    public event EventHandler ConfirmEvent;

    public event EventHandler CancelEvent;

    public ObservableCollection<ToBeConfirmOrderViewModel> Orders { get; private set; }

    private CollectionSynchronization OrdersSync { get; set; } = new CollectionSynchronization();

    public OrdersConfirmViewModelEx(ObservableCollection<OrderEntity> entitys, object syncLock)
    {
        Orders = new ObservableCollection<ToBeConfirmOrderViewModel>();
        OrdersSync.DoEnableCollectionSynchronization(Orders);
        // The default view that bindings use groups the orders by their InstanceID property.
        CollectionViewSource.GetDefaultView(Orders).GroupDescriptions.Add(new PropertyGroupDescription("InstanceID"));
        // Cancelling is allowed only when user confirmation is not mandatory.
        CanCancelUserConfirmOrder = !DataServiceRIndexs.GetInstance().IsMustUserConfirmOrder;
        IsUserConfirmOrder = DataServiceRIndexs.GetInstance().IsUserConfirmOrder;
        entitys.CollectionChanged += Entitys_CollectionChanged;
        _Entitys = entitys;
        // With a null syncLock, the lock is taken on a new object that no other code holds, so the
        // initial fill never waits.
        lock (syncLock ?? new object())
        {
            ResetOrders(entitys);
        }
    }

    /// <summary>
    /// Safe to call repeatedly. A null _Entitys marks the view as detached, and the posted check in
    /// the change handler reads that mark.
    /// </summary>
    private void DetachEntitys()
    {
        if (_Entitys != null)
        {
            _Entitys.CollectionChanged -= Entitys_CollectionChanged;
            _Entitys = null;
        }
    }

    private void ResetOrders(ObservableCollection<OrderEntity> entitys)
    {
        if (entitys == null)
        {
            return;
        }

        // Clearing first makes a rebuild replace the list instead of appending to it. For example,
        // two entities with 3 and 1 orders give exactly 4 items.
        Orders.Clear();
        foreach (OrderEntity entity in entitys)
        {
            entity.Orders.ForEach(delegate(ToBeConfirmOrderViewModel x) { Orders.Add(x); });
        }
    }

    private void Entitys_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                foreach (object item in e.NewItems)
                {
                    // Items that are not OrderEntity, and entities with no orders, add nothing.
                    if (item is OrderEntity orderEntity && orderEntity.Orders.Count > 0)
                    {
                        orderEntity.Orders.ForEach(delegate(ToBeConfirmOrderViewModel x) { Orders.Add(x); });
                    }
                }
            }
        }
        else if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            foreach (object oldItem in e.OldItems)
            {
                if (oldItem is OrderEntity orderEntity && orderEntity.Orders.Count > 0)
                {
                    // Orders are removed by equality, and an order that is not present is ignored
                    // by Remove.
                    orderEntity.Orders.ForEach(delegate(ToBeConfirmOrderViewModel x) { Orders.Remove(x); });
                }
            }
        }
        else
        {
            // Replace, Move and Reset rebuild the list from the sender. If the sender is not an
            // ObservableCollection<OrderEntity>, ResetOrders gets null and leaves Orders
            // unchanged.
            ResetOrders(sender as ObservableCollection<OrderEntity>);
        }

        // The emptiness check is posted to the UI dispatcher so that the close runs on the UI
        // thread, even when the source collection changes on another thread. A check posted
        // before the handler was detached closes nothing.
        Application.Current.Dispatcher.BeginInvoke((Action)delegate
        {
            // For example, removing the last entity, which held two orders, drops Count to 0, so
            // the view detaches and closes.
            if (_Entitys != null && Orders.Count == 0)
            {
                DetachEntitys();
                CloseCommand.Execute(null);
            }
        });
    }
}
