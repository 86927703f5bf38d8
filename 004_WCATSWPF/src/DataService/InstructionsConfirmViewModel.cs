/*
 * Backs a dialog that lists pending instructions for confirmation, grouped by InstanceID. It
 * mirrors a caller-owned collection of ZMQService.InstructionEntity into its own Instructions
 * list, follows adds, removes and other changes, and closes itself through CloseCommand once the
 * list is empty. Confirm and Cancel only raise events and leave the handling to subscribers. The
 * confirm-order checkbox starts from the DataServiceRIndexs value and writes changes back through
 * SetIsUserConfirmOrder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using static WCATSWPF.DataService.ZMQService;

namespace WCATSWPF.DataService
{
    public class InstructionsConfirmViewModel : CloseableViewModel
    {
        public event EventHandler ConfirmEvent;
        public event EventHandler CancelEvent;
        public ObservableCollection<ToBeConfirmInstructionViewModel> Instructions { get; private set; }
        private ICommand _ConfirmCommand;
        private ICommand _CancelCommand;
        private bool _CanCancelUserConfirmOrder = true;
        private bool _IsUserConfirmOrder;
        private CollectionSynchronization InstructionsSync { get; set; } = new CollectionSynchronization();
        public InstructionsConfirmViewModel(ObservableCollection<ZMQService.InstructionEntity> entitys)
        {
            this.Instructions = new ObservableCollection<ToBeConfirmInstructionViewModel>();
            // Enabled before the first Add, so every item added later by the change handler goes
            // into a collection already registered for synchronization.
            this.InstructionsSync.DoEnableCollectionSynchronization(Instructions);
            //分组显示指令
            CollectionViewSource.GetDefaultView(this.Instructions).GroupDescriptions.Add(new PropertyGroupDescription("InstanceID"));
            this.CanCancelUserConfirmOrder = !DataServiceRIndexs.GetInstance().IsMustUserConfirmOrder;
            // Goes through the property setter. The field starts false, so a shared value of true
            // calls SetIsUserConfirmOrder(true), which finds the same value in DataServiceRIndexs
            // and does nothing more.
            this.IsUserConfirmOrder = DataServiceRIndexs.GetInstance().IsUserConfirmOrder;
            // 刷新数据
            entitys.CollectionChanged += Entitys_CollectionChanged;
            // Subscribed before the initial copy, so the list starts as a full copy of entitys and
            // then tracks it.
            this.ResetOrders(entitys);
        }
        /// <summary>
        /// Rebuilds from scratch; a null source leaves the current list untouched.
        /// </summary>
        private void ResetOrders(ObservableCollection<ZMQService.InstructionEntity> entitys)
        {
            if (entitys == null) return;
            Instructions.Clear();
            foreach (var item in entitys)
            {
                Instructions.Add(item.Instruction);
            }
        }
        /// <summary>
        /// Adds and removes are mirrored item by item, skipping entities without an Instruction.
        /// Every other action, such as replace, move or reset, rebuilds the whole list from the
        /// sender.
        /// </summary>
        private void Entitys_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    foreach (var item in e.NewItems)
                    {
                        ZMQService.InstructionEntity entity = item as ZMQService.InstructionEntity;
                        if (entity != null && entity.Instruction != null)
                        {
                            Instructions.Add(entity.Instruction);
                        }
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    ZMQService.InstructionEntity entity = item as ZMQService.InstructionEntity;
                    if (entity != null && entity.Instruction != null)
                    {
                        Instructions.Remove(entity.Instruction);
                    }
                }
            }
            else
            {
                this.ResetOrders(sender as ObservableCollection<ZMQService.InstructionEntity>);
            }

            //如果没有了，关闭窗口
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (Instructions.Count == 0)
                {
                    CloseCommand.Execute(null);
                }
            });
        }
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // Both commands are created on first access and reused; with no subscriber
                    // they do nothing.
                    _ConfirmCommand = new RelayCommand(o => ConfirmEvent?.Invoke(this, new EventArgs()));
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
                    _CancelCommand = new RelayCommand(o => CancelEvent?.Invoke(this, new EventArgs()));
                }
                return _CancelCommand;
            }
        }
        public bool CanCancelUserConfirmOrder
        {
            set
            {
                if (this._CanCancelUserConfirmOrder != value)
                {
                    this._CanCancelUserConfirmOrder = value;
                    OnPropertyChanged("CanCancelUserConfirmOrder");
                }
            }
            get { return this._CanCancelUserConfirmOrder; }
        }
        public bool IsUserConfirmOrder
        {
            get { return this._IsUserConfirmOrder; }
            // Pushes to DataServiceRIndexs only on a real change. That call is ignored while
            // confirmation is mandatory, in which case this value can differ from the shared one.
            set
            {
                if (this._IsUserConfirmOrder != value)
                {
                    this._IsUserConfirmOrder = value;
                    OnPropertyChanged("IsUserConfirmOrder");
                    DataServiceRIndexs.GetInstance().SetIsUserConfirmOrder(value);
                }
            }
        }
    }
}
