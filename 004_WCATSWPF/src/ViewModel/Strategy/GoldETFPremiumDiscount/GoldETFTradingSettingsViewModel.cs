/*
 * View model for a gold-ETF strategy settings dialog that edits two gold spot codes and a list of
 * trading units (account, account type, unit). Both are persisted under WHelper configuration
 * keys. The constructor loads the stored values, and ConfirmCommand writes them back, raises
 * ConfirmEvent and closes the dialog. New units are added through a child dialog, and an account
 * already in the list is rejected. Selected units are removed through UnitsItemsSelectionManager,
 * which asks for confirmation and hands the chosen items back to this class. UnitsItems is static,
 * so every instance of this view model shares the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GoldETFTradingSettingsViewModel : CloseableViewModel
    {

        #region property

        private string _GoldSpotCode1;

        public string GoldSpotCode1
        {
            get => _GoldSpotCode1;
            set
            {
                if (_GoldSpotCode1 != value)
                {
                    _GoldSpotCode1 = value;
                    OnPropertyChanged(nameof(GoldSpotCode1));
                }
            }
        }


        private string _GoldSpotCode2;
        public string GoldSpotCode2
        {
            get => _GoldSpotCode2;
            set
            {
                if (_GoldSpotCode2 != value)
                {
                    _GoldSpotCode2 = value;
                    OnPropertyChanged(nameof(GoldSpotCode2));
                }
            }
        }

        #endregion property

        /// <summary>
        /// Raised after both configuration values are saved and before the dialog closes.
        /// </summary>
        public event System.EventHandler ConfirmEvent;

        #region 确认按钮

        private ICommand? _ConfirmCommand;

        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        // Stored as "code1,code2". The constructor reads it back by splitting on
                        // commas.
                        WHelper.ModifyConfiguration("GoldSpotCodes", GoldSpotCode1 + "," + GoldSpotCode2);
                        // Saves the unit list in the line format that StringToCollection parses in
                        // the constructor.
                        WHelper.ModifyConfiguration("YLGESSTradingUnitsItems", CollectionToString());
                        ConfirmEvent?.Invoke(this, new System.EventArgs());
                        // Closing comes last, so ConfirmEvent handlers run after both values have
                        // been written.
                        CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand;
            }
        }
        #endregion
        private ICommand? _AddYLGESSMarketingUnitCommand;

        public ICommand AddYLGESSMarketingUnitCommand
        {
            get
            {
                if (_AddYLGESSMarketingUnitCommand == null)
                {
                    // Opens a modal child window; ShowDialog blocks until the child requests
                    // close, and the unit is added from the child's ConfirmEvent.
                    _AddYLGESSMarketingUnitCommand = new RelayCommand(param =>
                    {
                        var vm = new YLGESSMarketingAddViewModel();
                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_SetUpYanlianTradingUnit"),
                            ShowInTaskbar = false,
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            Width = 300,
                            Height = 240,
                            Content = vm,
                            Topmost = true,
                            Owner = null
                        };
                        vm.ConfirmEvent += (o, e) =>
                        {
                            // The account match ignores case, so an account differing only in
                            // letter case counts as a duplicate and nothing is added.
                            if (UnitsItems.Any(x => x.Account.Equals(vm.YLGESSAccount.CurrentAccount?.Account, StringComparison.OrdinalIgnoreCase)))
                            {
                                MessageBoxUtils.WPFMessageBox.Show($"账号{vm.YLGESSAccount.CurrentAccount?.Account}已存在，不可重复添加！", ResourcesHelper.GetResource("Res_Remind"));
                                return;
                            }
                            // Account and type come from the child's currently selected account
                            // and are null when none is selected.
                            UnitsItems.Add(new SetUpTradingUnitsItem
                            {
                                Account = vm.YLGESSAccount.CurrentAccount?.Account,
                                AccountType = vm.YLGESSAccount.CurrentAccount?.AcctType,
                                TradingUnit = vm.TradingUnits
                            });
                        };
                        vm.RequestClose += (o, e) => window.Close();
                        window.ShowDialog();
                    });
                }
                return _AddYLGESSMarketingUnitCommand;
            }
        }


        #region Propert

        /// <summary>
        /// Static and shared by all instances, so a new dialog sees edits made through an earlier
        /// one. The constructor clears and reloads this list whenever a stored value is present.
        /// </summary>
        public static ObservableCollectionPlus<SetUpTradingUnitsItem> UnitsItems { get; set; } = new();

        private bool _HasChange;
        public bool HasChange
        {
            get => _HasChange;
            // Invalidating requery makes WPF re-evaluate CanExecute on bound commands once the
            // flag flips.
            protected set
            {
                if (_HasChange != value)
                {
                    _HasChange = value;
                    OnPropertyChanged(nameof(HasChange));
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        #endregion Propert

        #region 构造函数

        public GoldETFTradingSettingsViewModel()
        {
            var goldSpotCodes = WHelper.GetConfigByKey("GoldSpotCodes");
            if (!goldSpotCodes.IsNullOrEmptyOrWhiteSpace())
            {
                // A stored value without a comma leaves the second code empty.
                var spotCodes = goldSpotCodes.Split(',');
                GoldSpotCode1 = spotCodes[0];
                if (spotCodes.Length > 1) GoldSpotCode2 = spotCodes[1];
            }

            // Only a non-blank stored value replaces UnitsItems; a blank one leaves the shared
            // list as it was.
            var tradingUnits = WHelper.GetConfigByKey("YLGESSTradingUnitsItems");
            if (!tradingUnits.IsNullOrEmptyOrWhiteSpace())
                StringToCollection(tradingUnits);

            // The collection view and the selection manager receive the same lock object, so both
            // synchronize on one object.
            object syncLock = new object();
            SelectionManager = new UnitsItemsSelectionManager(SyncNeedListCollecitonView.SafeCreateView(UnitsItems, syncLock), syncLock);
            SelectionManager.RemoveEvent += SelectionManager_RemoveEvent;

        }

        /// <summary>
        /// Writes one line per unit, joined with Environment.NewLine, with fields as "account,type,
        /// unit". An empty list is stored as an empty string, which the constructor then skips on
        /// the next load.
        /// </summary>
        private string CollectionToString()
        {
            if (UnitsItems.Count != 0)
                return string.Join(Environment.NewLine, UnitsItems.Select(item => $"{item.Account},{item.AccountType}, {item.TradingUnit}"));
            else return string.Empty;
        }

        /// <summary>
        /// Each non-empty line is expected to hold at least three comma-separated fields, and
        /// fields past the third are ignored. Every field is trimmed, which drops the space
        /// CollectionToString writes before the unit. For example, "A1,T1, 100" becomes Account A1,
        /// AccountType T1 and TradingUnit 100.
        /// </summary>
        private void StringToCollection(string input)
        {
            if (!input.IsNullOrEmptyOrWhiteSpace())
            {
                UnitsItems.Clear();
                var items = input.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in items)
                {
                    var parts = item.Split(',');
                    UnitsItems.Add(new SetUpTradingUnitsItem
                    {
                        Account = parts[0].Trim(),
                        AccountType = parts[1].Trim(),
                        TradingUnit = parts[2].Trim()
                    });
                }
            }
        }

        #endregion

        /// <summary>
        /// One row of the trading-unit list. IsSelected is the flag the selection manager works
        /// from, and IsCurrentEditable starts true.
        /// </summary>
        public class SetUpTradingUnitsItem : BindableBase, ISelectableItem
        {
            private bool isSelected;
            public bool IsSelected
            {
                get=> isSelected;
                set
                {
                    if (isSelected != value)
                    {
                        isSelected = value;
                        OnPropertyChanged(nameof(IsSelected));
                    }
                }
            }

            private bool isCurrentEditable = true;
            public bool IsCurrentEditable
            {
                get => isCurrentEditable;
                set
                {
                    if (isCurrentEditable != value)
                    {
                        isCurrentEditable = value;
                        OnPropertyChanged(nameof(IsCurrentEditable));
                    }
                }
            }

            private string? _Account;
            public string? Account
            {
                get => _Account;
                set
                {
                    if (_Account != value)
                    {
                        _Account = value;
                        OnPropertyChanged(nameof(Account));
                    }
                }
            }

            private string? _AccountType;
            public string? AccountType
            {
                get => _AccountType;
                set
                {
                    if (_AccountType != value)
                    {
                        _AccountType = value;
                        OnPropertyChanged(nameof(AccountType));
                    }
                }
            }

            private string? _TradingUnit;

            public string? TradingUnit
            {
                get => _TradingUnit;
                set
                {
                    if (_TradingUnit != value)
                    {
                        _TradingUnit = value;
                        OnPropertyChanged(nameof(TradingUnit));
                    }
                }
            }
        }

        public UnitsItemsSelectionManager SelectionManager { set; get; }

        /// <summary>
        /// Removes the confirmed items from the shared list in one batch and marks the dialog as
        /// changed; a null or empty selection does nothing.
        /// </summary>
        private void SelectionManager_RemoveEvent(IList<SetUpTradingUnitsItem> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            UnitsItems.BatchRemove(x => items.Contains(x));
            HasChange = true;
        }

        /// <summary>
        /// Adds a confirmed delete-selected command on top of ItemsSelectionManager. It removes
        /// nothing itself and passes the selected items to RemoveEvent.
        /// </summary>
        public class UnitsItemsSelectionManager : ItemsSelectionManager
        {
            public UnitsItemsSelectionManager(CollectionView itemsView, object syncLock) : base(itemsView, syncLock)
            {
            }

            public event Action<IList<SetUpTradingUnitsItem>>? RemoveEvent;

            private ICommand? _RemoveSelectedCommand;

            public ICommand RemoveSelectedCommand
            {
                get
                {
                    if (_RemoveSelectedCommand == null)
                    {
                        _RemoveSelectedCommand = new RelayCommand(o =>
                        {
                            // Does nothing outside editing mode; after a confirmed removal it
                            // leaves editing mode.
                            if (!IsEditingIteration)
                            {
                                return;
                            }
                            // The prompt shows SelectedCount. Answering No leaves both the list
                            // and editing mode untouched.
                            var messageBoxResult = MessageBoxUtils.WPFMessageBox.Show(
                            string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheSelected", WordsType.SpaceAfter) + "{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.SpaceBefore | WordsType.SpaceAfter), SelectedCount),
                            ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (messageBoxResult == MessageBoxResult.Yes)
                            {
                                RemoveEvent?.Invoke(GetSelectedItems<SetUpTradingUnitsItem>());
                                IsEditingIteration = false;
                            }
                        });
                    }
                    return _RemoveSelectedCommand;
                }
            }
        }
    }
}
