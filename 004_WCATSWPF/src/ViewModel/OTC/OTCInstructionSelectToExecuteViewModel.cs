/*
 * Dialog model that lists client instructions with checkboxes and keeps a count of the ticked
 * ones. On confirmation it hands the list to the ExecuteOrders subscribers and closes. The execute
 * command is enabled only while the count is above zero, and the count is recomputed whenever a
 * checkbox binding reports a source update.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade.ClientTrade;
using System.Windows;
namespace WCATSWPF.ViewModel.OTC
{
    public class OTCInstructionSelectToExecuteViewModel : CloseableViewModel
    {
        IList<OTCClientInstruction> _OrderList;
        public IList<OTCClientInstruction> OrderList
        {
            get { return _OrderList; }
            set
            {
                if (_OrderList != value)
                {
                    _OrderList = value;
                    OnPropertyChanged("OrderList");
                }
            }
        }
        private int _SelectedCount;
        public int SelectedCount
        {
            get { return _SelectedCount; }
            set
            {
                if (_SelectedCount != value)
                {
                    _SelectedCount = value;
                    OnPropertyChanged("SelectedCount");
                }
            }
        }
        private ICommand _SelectCheckBoxSourceUpdatedCommand;
        public ICommand SelectCheckBoxSourceUpdatedCommand
        {
            get
            {
                if (_SelectCheckBoxSourceUpdatedCommand == null)
                {
                    _SelectCheckBoxSourceUpdatedCommand = new RelayCommand(param =>
                    {
                        // Recounted from scratch on every checkbox change rather than moved by
                        // one, so the count cannot drift from the checkboxes.
                        SelectedCount = CalculateSelectedCount();
                    });
                }
                return _SelectCheckBoxSourceUpdatedCommand;
            }
        }

        public event Action<IList<OTCClientInstruction>> ExecuteOrders;

        private ICommand _ExecuteSelectedOrders;
        public ICommand ExecuteSelectedOrders
        {
            get
            {
                if (_ExecuteSelectedOrders == null)
                {
                    _ExecuteSelectedOrders = new RelayCommand(param =>
                    {
                        // Nothing happens unless the user confirms. After OK the whole OrderList,
                        // ticked or not, goes to the subscribers when it is non-empty. The dialog
                        // then closes even when no one is subscribed.
                        if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureToExecuteTheInstruction", null), ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.OKCancel, true, false) == MessageBoxResult.OK)
                        {
                            if(OrderList != null && OrderList.Count() > 0)
                            {
                                if(ExecuteOrders != null)
                                {
                                    ExecuteOrders(OrderList);
                                }
                            }

                            CloseCommand.Execute(null);
                        }
                    }, param =>
                    {
                        // Disabled while no instruction is ticked.
                        return SelectedCount > 0;
                    });
                }
                return _ExecuteSelectedOrders;
            }
        }
        private bool _CanFileClear = true;
        public bool CanFileClear
        {
            get
            {
                return _CanFileClear;
            }
            private set
            {
                if (_CanFileClear != value)
                {
                    _CanFileClear = value;
                    OnPropertyChanged("CanFileClear");
                }
            }
        }

        /// <summary>
        /// SelectedCount starts at the list size, so every instruction counts as ticked until the
        /// first checkbox update; a null list throws here.
        /// </summary>
        public OTCInstructionSelectToExecuteViewModel(IList<OTCClientInstruction> orderList)
        {
            OrderList = orderList;
            SelectedCount = OrderList.Count;
        }

        private int CalculateSelectedCount()
        {
            int iSelectedCount = 0;
            if (OrderList != null && OrderList.Count() > 0)
            {
                foreach (OTCClientInstruction otcCInstruction in OrderList)
                {
                    // Each instruction must implement IClientInstructionWrapper, or this cast
                    // throws InvalidCastException.
                    if (((IClientInstructionWrapper)otcCInstruction).IsSelected)
                    {
                        iSelectedCount++;
                    }
                }
            }

            return iSelectedCount;
        }
        /// <summary>
        /// CanFileClear only ever moves from true to false. InvalidateRequerySuggested makes bound
        /// commands check again whether they can run.
        /// </summary>
        public void DisableFileClear()
        {
            CanFileClear = false;
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
