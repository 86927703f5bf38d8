/*
 * Edits a per-symbol buy quantity risk list held in the base group's RiskItems. Add and Edit each
 * open a modal dialog whose content is an AddBuyQuantityRiskViewModel. When that view model raises
 * ConfirmEvent, its SymbolFull and Quantity are merged into RiskItems: an entry with the same key
 * is updated, otherwise a new one is appended. Remove deletes the item passed as the command
 * parameter, and SetRiskItems rebuilds the whole list from a risk string parsed by the base class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountBuyQuantityRisk : AccountRiskGroup
    {
        public AccountBuyQuantityRisk() : base(AccountRiskConsts._BuyQuantityRisk)
        {
        }

        private ICommand _addcommand;

        /// <summary>
        /// The command is created on first read and cached, so every binding gets the same
        /// instance; its parameter is ignored.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (_addcommand == null)
                {
                    _addcommand = new RelayCommand((o) =>
                    {
                        AddBuyQuantityRiskViewModel addVm = new AddBuyQuantityRiskViewModel();
                        // The dialog is owned by and centered on the main window, hidden from the
                        // taskbar and not resizable; its title is the localized
                        // Res_AddSubjectMatter text followed by a space.
                        DefaultWindow addWindow = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_AddSubjectMatter", null) + " ",
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Content = addVm,
                            Width = 360,
                            Height = 240,
                        };
                        // Once the window has loaded, focus moves to the element named _symbol so
                        // a new entry starts at the symbol field; if no such element is found
                        // nothing happens.
                        addWindow.Loaded += (sender, arg) =>
                        {
                            var elem = WPFHelper.FindElement<FrameworkElement>(addWindow, "_symbol");
                            if (elem != null)
                            {
                                elem.Focus();
                            }
                        };
                        // The view model closes its own window through RequestClose, so it never
                        // needs a reference to the window.
                        addVm.RequestClose += (a,                         b) => { addWindow.Close(); };
                        addVm.ConfirmEvent += (a,                         b) =>
                        {
                            // Merging by SymbolFull keeps keys unique: if key A already holds 100
                            // and the user confirms A with 500, that item's Value becomes 500 and
                            // no second A entry is added.
                            var riskItem = RiskItems.FirstOrDefault(x => x.Key == addVm.SymbolFull);
                            if (riskItem == null)
                            {
                                RiskItems.Add(new AccountRiskItem(addVm.SymbolFull) { Value = addVm.Quantity });
                            }
                            else
                            {
                                riskItem.Value = addVm.Quantity;
                            }
                        };
                        // ShowDialog blocks this command until the window closes; any merge
                        // happens from ConfirmEvent while the dialog is open.
                        addWindow.ShowDialog();
                    });
                }

                return _addcommand;
            }
        }

        private ICommand _RemoveCommand;

        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    // Only an AccountRiskItem parameter is removed; a null parameter or one of any
                    // other type is ignored.
                    _RemoveCommand = new RelayCommand(param =>
                    {
                        AccountRiskItem riskItem = param as AccountRiskItem;
                        if (riskItem != null)
                        {
                            RiskItems.Remove(riskItem);
                        }
                    });
                }

                return _RemoveCommand;
            }
        }

        private ICommand _EditCommand;

        public ICommand EditCommand
        {
            get
            {
                if (_EditCommand == null)
                {
                    // Edit reuses the add dialog pre-filled with the chosen item; a null or
                    // non-AccountRiskItem parameter does nothing.
                    _EditCommand = new RelayCommand(param =>
                    {
                        AccountRiskItem riskItem = param as AccountRiskItem;
                        if (riskItem != null)
                        {
                            AddBuyQuantityRiskViewModel addVm = new AddBuyQuantityRiskViewModel();
                            DefaultWindow addWindow = new DefaultWindow()
                            {
                                Title = ResourcesHelper.GetResource("Res_AddSubjectMatter", null) + " ",
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Content = addVm,
                                Width = 360,
                                Height = 240,
                            };

                            // Focus goes to _quantity instead of _symbol because the symbol is
                            // already filled in.
                            addWindow.Loaded += (sender, arg) =>
                            {
                                var elem = WPFHelper.FindElement<FrameworkElement>(addWindow, "_quantity");
                                if (elem != null)
                                {
                                    elem.Focus();
                                }
                            };
                            addVm.RequestClose += (a, b) => { addWindow.Close(); };
                            addVm.ConfirmEvent += (a, b) =>
                            {
                                // The merge uses the dialog's current SymbolFull, so if the user
                                // changes the symbol, the value is stored under the new key and
                                // the original item keeps its old value.
                                var riskItem2 = RiskItems.FirstOrDefault(x => x.Key == addVm.SymbolFull);
                                if (riskItem2 == null)
                                {
                                    RiskItems.Add(new AccountRiskItem(addVm.SymbolFull) { Value = addVm.Quantity });
                                }
                                else
                                {
                                    riskItem2.Value = addVm.Quantity;
                                }
                            };

                            // The view model is filled after the handlers are attached and before
                            // ShowDialog, so the dialog opens showing the item's current key and
                            // value.
                            addVm.SymbolFull = riskItem.Key;
                            addVm.Quantity = riskItem.Value;
                            addWindow.ShowDialog();
                        }
                    });
                }

                return _EditCommand;
            }
        }

        /// <summary>
        /// Replaces every item: the list is cleared first, then each key/value pair from
        /// RiskStringDoDictionary becomes a new AccountRiskItem, in the order the parsed result
        /// enumerates them.
        /// </summary>
        public override void SetRiskItems(string riskString)
        {
            this.RiskItems.Clear();
            var itemsList = AccountRiskGroup.RiskStringDoDictionary(riskString);
            foreach (var item in itemsList)
            {
                this.RiskItems.Add(new AccountRiskItem(item.Key) {Value = item.Value});
            }

        }
    }
}
