/*
 * Dialog view model listing running ETF arbitrage instances with a show checkbox each, plus a
 * three-state select-all box. Ticking select-all pushes true or false to every row, and the
 * source-updated command recomputes select-all from the rows. A guard flag keeps that recompute
 * from pushing its result back onto the rows. Confirm raises ConfirmEvent so the owner can read
 * Items, then closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFInstanceShowSettingViewModel : CloseableViewModel
    {
        private ICommand _ConfirmCommand;
        public event EventHandler ConfirmEvent;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        // Subscribers are called before the dialog closes, so they can still read
                        // the Items selections.
                        ConfirmEvent?.Invoke(this, new EventArgs());
                        CloseCommand.Execute(null);
                    });
                return _ConfirmCommand;
            }
        }

        private bool? _IsAllSelected = false;

        public bool? IsAllSelected
        {
            get { return _IsAllSelected; }
            set
            {
                if (_IsAllSelected != value)
                {
                    _IsAllSelected = value;
                    OnPropertyChanged("IsAllSelected");
                    // A null value, the mixed state, changes no rows, and the guard flag stops a
                    // value computed from the rows from overwriting them.
                    if (!_FromSourceUpdated && _IsAllSelected.HasValue)
                    {
                        if (_IsAllSelected.Value)
                        {
                            foreach (var item in Items)
                            {
                                 item.NeedToShow=true;
                            }
                        }
                        else if (!_IsAllSelected.Value)
                        {
                            foreach (var item in Items)
                            {
                                item.NeedToShow = false;
                            }
                        }
                    }
                }
            }
        }
        private bool _FromSourceUpdated;
        private ICommand _SourceUpdatedCommand;
        public ICommand SourceUpdatedCommand
        {
            get
            {
                if(_SourceUpdatedCommand == null) _SourceUpdatedCommand = new RelayCommand(o =>
                {
                    UpdateIsAllSelected();
                });
                return _SourceUpdatedCommand;
            }
        }

        private void UpdateIsAllSelected()
        {
            // Setting the flag around the assignment lets IsAllSelected update the header checkbox
            // without changing the rows.
            _FromSourceUpdated = true;
            IsAllSelected = CheckState(Items);
            _FromSourceUpdated = false;
        }
        /// <summary>
        /// An empty list returns false because the zero test runs first. With 3 rows and 1 ticked
        /// it returns null, the mixed state, and with all 3 ticked it returns true.
        /// </summary>
        private bool? CheckState(System.Collections.IList items)
        {
            int selected = 0;
            foreach (var item in items)
            {
                // Throws if the list holds anything other than ETFInstanceShowSettingItem.
                var sItem = ((ETFInstanceShowSettingItem)item);
                if (sItem.NeedToShow) selected++;
            }
            if (selected == 0) return false;
            if (selected == items.Count) return true;
            return null;
        }
        public List<ETFInstanceShowSettingItem> Items { get; set; }

        public ETFInstanceShowSettingViewModel()
        {
            Init();
            // Without this the select-all box would start unticked even when every row starts
            // ticked.
            UpdateIsAllSelected(); // needed even at init time
        }
        private void Init()
        {
            SyncNeedListCollecitonView collecitonView = StrategyViewModelFactory.GetInstance().CreateStrategyTypeInstancesView(StrategyType.ETFArbitrage);
            // Keeps only instances that are executing, have a valid account and were not created
            // locally. Each row starts ticked according to the instance's IsForceToShow.
            Items = (from ETFInstanceViewModel etfInstance in collecitonView.Cast<ETFInstanceViewModel>()
                     where CATSAccountInfoAdapter.IsAccountValide(etfInstance.Account, etfInstance.AccountType)
                    && etfInstance.Status == StrategyStatus.Executing &&
                     !etfInstance.IsLocalCreatedInstance
                     select new ETFInstanceShowSettingItem(etfInstance.ETFSubType) {NeedToShow=etfInstance.IsForceToShow, InstanceID = etfInstance.InstanceID,SymbolFull= etfInstance.SymbolFull,StartTime=etfInstance.StartTime}).ToList();
        }
    }
}
