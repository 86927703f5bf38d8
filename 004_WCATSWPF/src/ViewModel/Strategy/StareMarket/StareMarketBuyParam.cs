/*
 * Edits the parameters of a buy strategy that sizes a purchase from the assets of the selected
 * mainland stock accounts and splits it across cost-dilution rules. StareMarketBuyParam wraps one
 * ParamEntry, keeps one CostDilutionEntry per CostDilutionType, and watches an account asset
 * collection through a filtered view and a selection manager. Changes to the entry's properties,
 * to the account selection or to a rule all lead into UpdateProportion. That method rewrites rule
 * trigger spreads when needed and then calls WriteParam, which copies the selected accounts into
 * the entry and splits the pre-purchase amount across the rules. Reads of the asset collection
 * take CATSAssetAdapter's collection lock, and Dispose drops the subscriptions and handlers set up
 * by the constructor and Reg.
 */
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Contracts;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class StareMarketBuyParam : ViewModelBase, IDisposable, IBasicMDViewModel
    {
        /// <summary>
        /// Set once Dispose(bool) has run, so any later call returns at once and nothing is
        /// unregistered twice.
        /// </summary>
        private bool disposed = false;

        public bool IsCallDirect { get; set; }

        public EventHandler Handler { get; set; }

        /// <summary>
        /// Releases the subscriptions, then suppresses finalization because nothing is left for the
        /// finalizer to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path undoes what the constructor and Reg set up: the ParamEntry
        /// handler, the symbol subscription made through Helpers.Subscript, the asset update
        /// handler and the mainland stock asset subscription. When called from the finalizer it
        /// only marks the object disposed, because other managed objects may already have been
        /// finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                UnReg();
                Helpers.UnSubscript(this);
                CATSAssetAdapter.Singleton.UnRegisterAssetUpdate(AssetUpdateHandler);
                CATSAssetAdapter.Singleton.UnSubMainlandStockAssets();
            }
            disposed = true;
        }

        /// <summary>
        /// Finalizer fallback; it touches no managed state and only sets the disposed flag through
        /// Dispose(false).
        /// </summary>
        ~StareMarketBuyParam()
        {
            Dispose(false);
        }

        #region Common

        /// <summary>
        /// Pairs a reference average kind with its numeric value; the constructor builds one per
        /// ReferenceAverageType, and ParamEntry.ReferenceAverage points at one of them.
        /// </summary>
        public class ReferenceAverage : ViewModelBase
        {
            protected ReferenceAverageType _Type;

            protected double _Value;

            public ReferenceAverageType Type
            {
                get
                {
                    return _Type;
                }
                set
                {
                    if (_Type != value)
                    {
                        _Type = value;
                        OnPropertyChanged(nameof(Type));
                    }
                }
            }

            public double Value
            {
                get
                {
                    return _Value;
                }
                set
                {
                    if (_Value != value)
                    {
                        _Value = value;
                        OnPropertyChanged(nameof(Value));
                    }
                }
            }
        }

        /// <summary>
        /// The parameter set that import reads, export writes as JSON and Check validates; its
        /// PropertyChanged events drive the recalculations in the outer class.
        /// </summary>
        public class ParamEntry : ViewModelBase
        {
            protected string _Symbol;

            protected CostDilutionEntry _CostDilutionEntry;

            protected double _TriggerSpread;

            protected double _PriceOffset;

            protected double _ProportionOfSingleNoteAssets;

            protected ReferenceAverage _ReferenceAverage;

            public string Symbol
            {
                get
                {
                    return _Symbol;
                }
                set
                {
                    if (_Symbol != value)
                    {
                        // Symbol is the only property here that also raises a changing
                        // notification before the value is replaced.
                        OnPropertyChanging("Symbol");
                        _Symbol = value;
                        OnPropertyChanged(nameof(Symbol));
                    }
                }
            }

            /// <summary>
            /// Set by the outer constructor to one of its CostDilutionEntries; Check and UpdateId
            /// read its Rules without a null check.
            /// </summary>
            public CostDilutionEntry CostDilutionEntry
            {
                get
                {
                    return _CostDilutionEntry;
                }
                set
                {
                    if (_CostDilutionEntry != value)
                    {
                        _CostDilutionEntry = value;
                        OnPropertyChanged(nameof(CostDilutionEntry));
                    }
                }
            }

            /// <summary>
            /// A percent value; UpdateProportion derives every rule's trigger spread from it.
            /// </summary>
            public double TriggerSpread
            {
                get
                {
                    return _TriggerSpread;
                }
                set
                {
                    if (_TriggerSpread != value)
                    {
                        _TriggerSpread = value;
                        OnPropertyChanged(nameof(TriggerSpread));
                    }
                }
            }

            public double PriceOffset
            {
                get
                {
                    return _PriceOffset;
                }
                set
                {
                    if (_PriceOffset != value)
                    {
                        _PriceOffset = value;
                        OnPropertyChanged(nameof(PriceOffset));
                    }
                }
            }

            /// <summary>
            /// Percentage of the account assets to commit, valid in (0, 100] per Check; a change
            /// makes the outer class recompute PrePurchaseAmount from the selected accounts' total.
            /// </summary>
            public double ProportionOfSingleNoteAssets
            {
                get
                {
                    return _ProportionOfSingleNoteAssets;
                }
                set
                {
                    if (_ProportionOfSingleNoteAssets != value)
                    {
                        SetProportionOfSingleNoteAssets(value);
                    }
                }
            }

            private void SetProportionOfSingleNoteAssets(double value)
            {
                _ProportionOfSingleNoteAssets = value;
                RaiseProportionOfSingleNoteAssetsChanged();
            }

            private void RaiseProportionOfSingleNoteAssetsChanged()
            {
                OnPropertyChanged(nameof(ProportionOfSingleNoteAssets));
            }

            public ReferenceAverage ReferenceAverage
            {
                get
                {
                    return _ReferenceAverage;
                }
                set
                {
                    if (_ReferenceAverage != value)
                    {
                        _ReferenceAverage = value;
                        OnPropertyChanged(nameof(ReferenceAverage));
                    }
                }
            }

            /// <summary>
            /// Snapshot of the selected accounts, rewritten by WriteParam; ReadParam and the outer
            /// constructor use it to restore the account selection.
            /// </summary>
            protected List<AccountEntry> _Assets = new();

            public List<AccountEntry> Assets
            {
                get
                {
                    return _Assets;
                }
                set
                {
                    if (_Assets != value)
                    {
                        _Assets = value;
                        OnPropertyChanged(nameof(Assets));
                    }
                }
            }

            protected double _PrePurchaseAmount;

            public double PrePurchaseAmount
            {
                get
                {
                    return _PrePurchaseAmount;
                }
                set
                {
                    // The incoming value is normalised by Helpers.NaNOrInfinityDoubleTo0 before
                    // the comparison, so both the stored amount and the change check use the
                    // normalised value.
                    double val = Helpers.NaNOrInfinityDoubleTo0(value);
                    if (_PrePurchaseAmount != val)
                    {
                        _PrePurchaseAmount = val;
                        OnPropertyChanged(nameof(PrePurchaseAmount));
                    }
                }
            }

            public double Average { get; set; }

            /// <summary>
            /// Relies on CostDilutionEntry being set; a null entry throws here.
            /// </summary>
            internal void UpdateId()
            {
                foreach (var rule in CostDilutionEntry.Rules)
                {
                    rule.UpdateInstanceID();
                }
            }

            /// <summary>
            /// Validates in a fixed order and throws on the first failure with a resource message,
            /// so callers see one problem at a time. For the proportion, 0 or 100.5 fail and 100
            /// passes.
            /// </summary>
            internal void Check()
            {
                WCATSWPF.Helper.WHelper.CheckCommoditySymbol(Symbol);
                if (ProportionOfSingleNoteAssets <= 0 || ProportionOfSingleNoteAssets > 100)
                {
                    throw new Exception(WCATSWPF.Resources.Res_ValueRangeOfSingleAssetProportion0100);
                }
                if (CostDilutionEntry.Rules.Any((p) => p.PositionProportion < 0))
                {
                    throw new Exception(WCATSWPF.Resources.Res_PositionProportionCannotBeNegative);
                }
                if (PrePurchaseAmount <= 0)
                {
                    throw new Exception(WCATSWPF.Resources.Res_PrePurchaseAmountMustBe0);
                }
                // A fixed-price reference average must pass Helpers.IsNatural; the other reference
                // types skip this check.
                if (ReferenceAverage.Type == ReferenceAverageType.FixedPrice && !Helpers.IsNatural(ReferenceAverage.Value))
                {
                    throw new Exception(WCATSWPF.Resources.Res_FixedPriceMustBe0);
                }
                // The trigger spread matters only when rules dilute cost, so NoDilution accepts a
                // zero or negative spread.
                if (CostDilutionEntry.Type != CostDilutionType.NoDilution && TriggerSpread <= 0)
                {
                    throw new Exception(WCATSWPF.Resources.Res_TriggerPriceDifferenceMustBe0);
                }
                // Every saved account must still be valid in CATSAccountInfoAdapter; the message
                // names the account and its type.
                foreach (var asset in Assets)
                {
                    if (!CATSAccountInfoAdapter.IsAccountValide(asset.Account, asset.AccountType))
                    {
                        throw new Exception($"{WCATSWPF.Resources.Res_AccountNo}{asset.Account}({asset.AccountType}){WCATSWPF.Resources.Res_NotLoggedInOrNotAuthorized}");
                    }
                }
            }
        }

        /// <summary>
        /// Sums of fund figures over every account in the filtered view; UpdateAsset builds a new
        /// one on each refresh.
        /// </summary>
        public class TotalAsset : ViewModelBase
        {
            protected double _AccountAsset;

            protected double _CurrentBalance;

            protected double _EnabledBalance;

            protected double _AvailableAmount;

            public double AccountAsset
            {
                get
                {
                    return _AccountAsset;
                }
                set
                {
                    if (_AccountAsset != value)
                    {
                        _AccountAsset = value;
                        OnPropertyChanged(nameof(AccountAsset));
                    }
                }
            }

            public double CurrentBalance
            {
                get
                {
                    return _CurrentBalance;
                }
                set
                {
                    if (_CurrentBalance != value)
                    {
                        _CurrentBalance = value;
                        OnPropertyChanged(nameof(CurrentBalance));
                    }
                }
            }

            public double EnabledBalance
            {
                get
                {
                    return _EnabledBalance;
                }
                set
                {
                    if (_EnabledBalance != value)
                    {
                        _EnabledBalance = value;
                        OnPropertyChanged(nameof(EnabledBalance));
                    }
                }
            }

            public double AvailableAmount
            {
                get
                {
                    return _AvailableAmount;
                }
                set
                {
                    if (_AvailableAmount != value)
                    {
                        _AvailableAmount = value;
                        OnPropertyChanged(nameof(AvailableAmount));
                    }
                }
            }
        }

        #endregion

        #region Command

        private ICommand _ImportCommand;

        public ICommand ImportCommand
        {
            get
            {
                if (_ImportCommand == null)
                {
                    // Loads a JSON list of ParamEntry, asks for confirmation with the item count,
                    // and then uses only the first item. An empty list makes First throw, and the
                    // catch shows that as an error.
                    _ImportCommand = new RelayCommand((param) =>//Execute
                    {
                        try
                        {
                            if (!DlgHelper.OpenFileDialog("json files|*.json", out string file))
                            {
                                return;
                            }
                            var entries = Helpers.JsonDeserializeFile<List<ParamEntry>>(file);
                            if (!WPFMessageBox.YesNo(WCATSWPF.Resources.Res_Import_ShiFouDaoRu + entries.Count + WCATSWPF.Resources.Res_Term))
                            {
                                return;
                            }

                            var item = entries.First();

                            // The handler is detached from the old entry before Param is replaced
                            // and attached to the new one afterwards; Reg also runs Update, so
                            // PrePurchaseAmount and the rule spreads are recomputed for the
                            // imported values.
                            UnReg();

                            Param = item;

                            Reg();
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex);
                        }
                    }, (param) => true);
                }
                return _ImportCommand;
            }
        }

        private ICommand _ExportCommand;

        public ICommand ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    _ExportCommand = new RelayCommand((param) =>//Execute
                    {
                        try
                        {
                            if (!WPFMessageBox.YesNo(WCATSWPF.Resources.Res_ExportConfiguration))
                            {
                                return;
                            }
                            if (!DlgHelper.SaveFileDialog("json files|*.json", out string file))
                            {
                                return;
                            }
                            // The entry is wrapped in a one-element array so the file has the same
                            // list shape that ImportCommand deserialises.
                            Helpers.JsonSerializeObject(new[] { Param }, file);
                            Helpers.ExplorerSelectFile(file);
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex);
                        }
                    }, (param) => true);
                }
                return _ExportCommand;
            }
        }

        private ICommand _EditCommand;

        public ICommand EditCommand
        {
            get
            {
                if (_EditCommand == null)
                {
                    _EditCommand = new RelayCommand((param) =>//Execute
                    {
                        try
                        {
                            // Any parameter that is not a CostDilutionEntry sets EditEntry to
                            // null.
                            EditEntry = param as CostDilutionEntry;
                            return;
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex);
                        }
                    }, (param) => true);
                }
                return _EditCommand;
            }
        }

        #endregion

        #region Property

        protected CostDilutionEntry _EditEntry;

        public CostDilutionEntry EditEntry
        {
            get
            {
                return _EditEntry;
            }
            set
            {
                if (_EditEntry != value)
                {
                    _EditEntry = value;
                    OnPropertyChanged(nameof(EditEntry));
                }
            }
        }

        /// <summary>
        /// The Param setter always raises its notification, even for the same instance, unlike the
        /// other setters here.
        /// </summary>
        protected ParamEntry _Param;

        public ParamEntry Param
        {
            get
            {
                return _Param;
            }
            set
            {
                _Param = value;
                OnPropertyChanged(nameof(Param));
            }
        }

        /// <summary>
        /// One entry per CostDilutionType, built in the constructor; Param.CostDilutionEntry refers
        /// to one of them, and WriteParam and UpdateProportion walk all of them.
        /// </summary>
        protected List<CostDilutionEntry> _CostDilutionEntries;

        public List<CostDilutionEntry> CostDilutionEntries
        {
            get
            {
                return _CostDilutionEntries;
            }
            set
            {
                if (_CostDilutionEntries != value)
                {
                    _CostDilutionEntries = value;
                    OnPropertyChanged(nameof(CostDilutionEntries));
                }
            }
        }

        protected ReferenceAverage[] _ReferenceAverages;

        public ReferenceAverage[] ReferenceAverages
        {
            get
            {
                return _ReferenceAverages;
            }
            set
            {
                if (_ReferenceAverages != value)
                {
                    _ReferenceAverages = value;
                    OnPropertyChanged(nameof(ReferenceAverages));
                }
            }
        }

        /// <summary>
        /// Re-entrancy flag shared by OnParamPropertyChanged and Update. Each of them sets
        /// PrePurchaseAmount or ProportionOfSingleNoteAssets from the other, and each set raises
        /// PropertyChanged again. While the flag is set, the nested call returns without
        /// recalculating, so the two properties do not keep updating each other.
        /// </summary>
        private bool isRec;

        /// <summary>
        /// Routes each ParamEntry property change to the matching recalculation. Exceptions are
        /// swallowed, so a failed recalculation does not escape the property setter that raised the
        /// event.
        /// </summary>
        private void OnParamPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is ParamEntry entry))
            {
                return;
            }
            try
            {
                switch (e.PropertyName)
                {
                    case nameof(entry.ReferenceAverage):
                    case nameof(entry.Symbol):
                    case nameof(entry.CostDilutionEntry):
                    case nameof(entry.TriggerSpread):
                        // These changes go through Update, which does nothing unless BusyViewModel
                        // exists and the symbol is not empty.
                        Update(entry, e.PropertyName);
                        break;
                    case nameof(entry.ProportionOfSingleNoteAssets):
                        if (!isRec)
                        {
                            try
                            {
                                isRec = true;
                                var total = GetTotal();
                                // Converts the percentage to an amount over the selected accounts'
                                // total; a total of 200000 at a proportion of 10 gives 20000.
                                entry.PrePurchaseAmount = total * entry.ProportionOfSingleNoteAssets / 100;
                                UpdateProportion(entry, e.PropertyName);
                            }
                            finally
                            {
                                isRec = false;
                            }
                        }
                        break;
                    case nameof(Param.PrePurchaseAmount):
                        if (!isRec)
                        {
                            try
                            {
                                isRec = true;
                                // The inverse of the branch above: an amount of 20000 over a total
                                // of 200000 gives 20000 * 100 / 200000 = 10 percent. The amount is
                                // read from Param, not from the sender.
                                entry.ProportionOfSingleNoteAssets = Param.PrePurchaseAmount * 100.0 / GetTotal();
                                UpdateProportion(entry, e.PropertyName);
                            }
                            finally
                            {
                                isRec = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sums AccountAsset over the selected accounts only, enumerated under the adapter's
        /// collection lock like the other readers here; unlike UpdateAsset, unselected accounts do
        /// not count.
        /// </summary>
        private double GetTotal()
        {
            double total;
            lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
            {
                total = SelectionManager.GetSelectedItems<AccountStockAssetViewModel>().Sum((p) => p.Fund.AccountAsset);
            }
            return total;
        }

        /// <summary>
        /// Shows the busy indicator around the recalculation and closes it in finally on every
        /// path. A cancellation returns silently, and any other error is shown as a reminder
        /// message.
        /// </summary>
        public void Update(ParamEntry obj, string name)
        {
            if (this.BusyViewModel == null || string.IsNullOrEmpty(obj?.Symbol))
            {
                return;
            }
            try
            {
                this.BusyViewModel.Reset();
                UpdateProportion(obj, name);
                UpdateAsset();
                return;
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ex.Message, WCATSWPF.Resources.Res_Remind);
            }
            finally
            {
                this.BusyViewModel.Close();
            }
        }

        /// <summary>
        /// 更新止损比例
        /// </summary>
        private void UpdateProportion(ParamEntry obj, string name)
        {
            // Trigger spreads are rewritten only on a full recalculation, where name is null or
            // empty, or when TriggerSpread itself changed; other names go straight to WriteParam.
            if (string.IsNullOrEmpty(name) || name == nameof(ParamEntry.TriggerSpread))
            {
                foreach (var entry in CostDilutionEntries)
                {
                    var spread = 0.0;
                    switch (entry.Type)
                    {
                        // NoDilution sets every rule's spread to 0 and skips the loop below.
                        case CostDilutionType.NoDilution:
                            foreach (var rule in entry.Rules)
                            {
                                rule.TriggerSpread = 0;
                            }
                            continue;

                        case CostDilutionType.Level3CostDilution:

                            // With the default TriggerSpread of 4, the step is 4 * 4 / 100 / 9 ≈
                            // 0.017778, so rules 0, 1 and 2 get about 4, 2.2222 and 0.4444.
                            spread = obj.TriggerSpread * 4 / 100 / (1 + 2 * 2 * 2); //止损点差
                            break;

                        case CostDilutionType.Level5CostDilution:
                            // With TriggerSpread 4, the step is 4 * 6 / 100 / 25 = 0.0096, so
                            // rules 0 to 4 get 4, 3.04, 2.08, 1.12 and 0.16.
                            spread = obj.TriggerSpread * 6 / 100 / 25; //止损点差
                            break;
                    }
                    // Each rule's spread is the base spread minus i steps, worked as a fraction
                    // and turned back into percent. Rule 0 always gets the full TriggerSpread, and
                    // a type not named in the switch keeps a step of 0, so all of its rules get
                    // TriggerSpread.
                    for (int i = 0; i < entry.Rules.Count; i++)
                    {
                        entry.Rules[i].TriggerSpread = (obj.TriggerSpread / 100 - i * spread) * 100;
                    }
                }
            }
            // Runs for every name, so the account snapshot and the rule amounts are refreshed
            // after each change.
            WriteParam();
        }

        #endregion

        #region Multi Account

        /// <summary>
        /// Filtered view over the subscribed asset collection that hides the account summary row;
        /// UpdateAsset totals what it shows.
        /// </summary>
        protected SyncNeedListCollecitonView _View;

        public SyncNeedListCollecitonView View
        {
            get
            {
                return _View;
            }
            set
            {
                if (_View != value)
                {
                    _View = value;
                    OnPropertyChanged(nameof(View));
                }
            }
        }

        protected ItemsSelectionManager _SelectionManager;

        public ItemsSelectionManager SelectionManager
        {
            get
            {
                return _SelectionManager;
            }
            set
            {
                if (_SelectionManager != value)
                {
                    _SelectionManager = value;
                    OnPropertyChanged(nameof(SelectionManager));
                }
            }
        }

        /// <summary>
        /// The subscribed asset collection; the subscription taken in the constructor is released
        /// in Dispose.
        /// </summary>
        private AccountStockAssetCollection assets;
        /// <summary>
        /// Kept in a field so that Dispose can unregister the same delegate instance.
        /// </summary>
        private EventHandler AssetUpdateHandler;
        private BuyViewModel buyViewModel;

        /// <summary>
        /// Update(ParamEntry, string) does nothing while this is null.
        /// </summary>
        public BusyViewModel BusyViewModel { get; internal set; } = new BusyViewModel();

        /// <summary>
        /// UpdateAsset replaces this object rather than changing it.
        /// </summary>
        protected TotalAsset _Total = new();
        protected BasicMDViewModel _MDViewModel;

        /// <summary>
        /// The order below matters. The view and selection manager must exist before the selection
        /// is restored and UpdateAsset runs, and the cost dilution entries must exist before
        /// Param.CostDilutionEntry is set. Init must set its defaults before Reg attaches
        /// OnParamPropertyChanged, so those defaults cause no recalculation until Reg calls Update
        /// once.
        /// </summary>
        public StareMarketBuyParam(ParamEntry entry)
        {
            // A null entry means a new strategy: a fresh ParamEntry is used, and Init fills in
            // defaults later.
            _Param = entry ?? new ParamEntry();

            // One ReferenceAverage per enum value. The saved one is reused so the entry still
            // points into this array; each of the others takes its enum value's number as Value,
            // except FixedPrice, which starts at 0.
            _ReferenceAverages = WCATSWPF.Common.EnumHelper.GetValues<ReferenceAverageType>().Select((p) =>
            {
                if (entry?.ReferenceAverage?.Type == p)
                {
                    return entry.ReferenceAverage;
                }
                return new ReferenceAverage()
                {
                    Type = p,
                    Value = (int)(p == ReferenceAverageType.FixedPrice ? 0 : p),
                };
            }).ToArray();

            assets = CATSAssetAdapter.Singleton.SubMainlandStockAssets();

            this.View = SyncNeedListCollecitonView.SafeCreateView(assets, CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock);

            this.View.Filter = (s) =>
            {
                var item = s as AccountStockAssetViewModel;
                if (item == null || item.Account == CATSAssetAdapter._AccountSummaryString)
                {
                    return false;
                }
                return true;
            };

            SelectionManager = new ExceptAccountSummarySelectionManager(this.View, CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock);
            // Any change of the account selection recomputes PrePurchaseAmount and the rules
            // through Update().
            SelectionManager.SelectionChanged += new Action(Update);
            SelectionManager.IsEditingIteration = true;

            // With a saved entry, accounts that are selected but absent from its Assets are
            // deselected, matching on both account and account type. Accounts in Assets that are
            // not selected are not selected here.
            if (entry != null)
            {
                lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
                {
                    foreach (var item in SelectionManager.GetSelectedItems<AccountStockAssetViewModel>())
                    {
                        if (entry.Assets.All(p => p.Account != item.Account || p.AccountType != item.AccountType))
                        {
                            item.IsSelected = false;
                        }
                    }
                }
            }

            // The handler does not run UpdateAsset inline; it queues it through
            // Application.Current.TryBeginInvoke.
            AssetUpdateHandler = (a, b) =>
            {
                Application.Current.TryBeginInvoke(() =>
                {
                    UpdateAsset();
                });
            };
            // The first total and the handler registration both happen under the lock that guards
            // the asset collection.
            lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
            {
                UpdateAsset();
                CATSAssetAdapter.Singleton.RegisterAssetUpdate(AssetUpdateHandler);
            }

            _CostDilutionEntries = new();
            CostDilutionEntry findEntry = null;
            foreach (var item in WCATSWPF.Common.EnumHelper.GetValues<CostDilutionType>())
            {
                CostDilutionEntry tempEntry;
                // The saved dilution type is deep-copied through XML serialisation, so rule edits
                // change the copy and not the passed entry's original, and the copied rules are
                // re-attached to the copy with AddEvent. Every other type gets a new default
                // entry.
                if (entry != null && item == entry.CostDilutionEntry.Type)
                {
                    tempEntry = XmlSerializerHelper.CloneByXmlSerializer(entry.CostDilutionEntry);
                    foreach (var rule in tempEntry.Rules)
                    {
                        rule.AddEvent(tempEntry);
                    }
                    findEntry = tempEntry;
                }
                else
                {
                    tempEntry = new CostDilutionEntry(item);
                }

                // Every entry, copied or new, gets this object as its Parent.
                tempEntry.Parent = this;

                _CostDilutionEntries.Add(tempEntry);
            }

            // The saved type's copy is chosen; without one, the entry for the last
            // CostDilutionType becomes the default.
            _Param.CostDilutionEntry = findEntry ?? _CostDilutionEntries.LastOrDefault();

            if (entry == null)
            {
                Init();
            }

            // Reg attaches the recalculation handler and runs one full Update.
            Reg();

            // Separate from Reg and UnReg: this handler renews the symbol subscription whenever
            // Symbol changes and stays attached to the initial entry; its errors are ignored.
            _Param.PropertyChanged += (sender, e) =>
            {
                if (!(sender is ParamEntry entry))
                {
                    return;
                }
                try
                {
                    if (e.PropertyName == nameof(entry.Symbol))
                    {
                        Helpers.Subscript(this, entry.Symbol);
                    }
                }
                catch (Exception)
                {
                }
            };

            // Subscribes the starting symbol, which is null for a new entry.
            Helpers.Subscript(this, _Param.Symbol);
        }

        /// <summary>
        /// Defaults for a new strategy: a spread of 4, an offset of 1 and the first
        /// ReferenceAverageType.
        /// </summary>
        private void Init()
        {
            _Param.TriggerSpread = 4;
            _Param.PriceOffset = 1;
            _Param.ReferenceAverage = _ReferenceAverages[0];
        }

        /// <summary>
        /// Builds a new, empty parameter set and keeps the BuyViewModel exposed through the
        /// BuyViewModel property.
        /// </summary>
        public StareMarketBuyParam(BuyViewModel buyViewModel) : this((ParamEntry)null)
        {
            this.buyViewModel = buyViewModel;
        }

        /// <summary>
        /// Rebuilds the totals from every account the filtered view shows, selected or not. Total
        /// is replaced with a new object, so a notification is always raised.
        /// </summary>
        private void UpdateAsset()
        {
            lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
            {
                var total = new TotalAsset();
                // Refresh reapplies the filter before the view is enumerated.
                this.View.Refresh();
                foreach (var item in this.View.OfType<AccountStockAssetViewModel>())
                {
                    total.AccountAsset += item.Fund.AccountAsset;
                    total.CurrentBalance += item.Fund.CurrentBalance;
                    total.EnabledBalance += item.Fund.EnabledBalance;

                    total.AvailableAmount += GetAvailableAmount(item);
                }
                Total = total;
            }
        }

        /// <summary>
        /// A per-account share: an EnabledBalance of 50000 at a proportion of 10 gives 5000.
        /// </summary>
        public double GetAvailableAmount(AccountStockAssetViewModel item)
        {
            // The available amount is EnabledBalance times the proportion. The proportion is a
            // percentage, so it is divided by 100.
            return item.Fund.EnabledBalance * _Param.ProportionOfSingleNoteAssets / 100;
        }

        public TotalAsset Total
        {
            get
            {
                return _Total;
            }
            set
            {
                if (_Total != value)
                {
                    _Total = value;
                    OnPropertyChanged(nameof(Total));
                }
            }
        }

        /// <summary>
        /// Full recalculation used by Reg and by selection changes. It sets PrePurchaseAmount from
        /// the selected total and the current proportion, then rewrites every rule spread by
        /// passing a null name. isRec is set first, so OnParamPropertyChanged ignores the
        /// PrePurchaseAmount change this raises.
        /// </summary>
        public void Update()
        {
            if (isRec)
            {
                return;
            }
            try
            {
                isRec = true;
                var entry = _Param;
                var total = GetTotal();
                entry.PrePurchaseAmount = total * entry.ProportionOfSingleNoteAssets / 100.0;
                UpdateProportion(entry, null);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                isRec = false;
            }
        }

        /// <summary>
        /// Removes only OnParamPropertyChanged; the symbol handler added in the constructor stays
        /// attached.
        /// </summary>
        public void UnReg()
        {
            _Param.PropertyChanged -= OnParamPropertyChanged;
        }

        public void Reg()
        {
            // Removing first keeps a single attachment, so calling Reg twice does not make each
            // change run twice.
            UnReg();
            _Param.PropertyChanged += OnParamPropertyChanged;
            Update();
        }

        /// <summary>
        /// 修改规则时调用
        /// </summary>
        /// <param name="item"></param>
        public void OnCostDilutionRule(CostDilutionRule item)
        {
            // A rule change triggers a full recalculation that ignores which rule changed, and any
            // error is dropped.
            try
            {
                UpdateProportion(Param, null);
                return;
            }
            catch (Exception)
            {
                return;
            }
        }

        #endregion

        public BuyViewModel BuyViewModel { get => buyViewModel; }

        public BasicMDViewModel MDViewModel
        {
            get
            {
                return _MDViewModel;
            }
            set
            {
                if (_MDViewModel != value)
                {
                    _MDViewModel = value;
                    OnPropertyChanged(nameof(MDViewModel));
                }
            }
        }

        /// <summary>
        /// Validates the entry first, then requires at least one selected account; the first
        /// failure is thrown.
        /// </summary>
        public void Check()
        {
            _Param.Check();
            if (SelectionManager.SelectedCount == 0)
            {
                throw new Exception(WCATSWPF.Resources.Res_SelectAtLeastOneAccount);
            }
        }

        /// <summary>
        /// 写到参数
        /// </summary>
        public void WriteParam()
        {
            // The lock is held across both steps, so the account snapshot and the rule amounts
            // come from one consistent read of the collection.
            lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
            {
                // Snapshots each selected account together with its current AccountAsset.
                var items = SelectionManager.GetSelectedItems<AccountStockAssetViewModel>().Select((p) => new AccountEntry()
                {
                    Account = p.Account,
                    AccountType = p.AccountType,
                    AccountAsset = p.Fund.AccountAsset,
                });
                _Param.Assets = items.ToList();

                var preAmount = Param.PrePurchaseAmount;

                foreach (var entry in CostDilutionEntries)
                {
                    for (int i = 0; i < entry.Rules.Count; i++)
                    {
                        var rule = entry.Rules[i];
                        // Splits the amount in proportion to each rule's PositionProportion within
                        // its entry; for 20000 with proportions 1, 2 and 2, the rules get 4000,
                        // 8000 and 8000. Every entry is recomputed, not only the chosen one.
                        var value = preAmount * rule.PositionProportion / entry.Rules.Sum((p) => p.PositionProportion);
                        rule.PrePurchaseAmount = value;
                    }
                }
            }
        }

        /// <summary>
        /// Restores the selection from Param.Assets: everything is deselected, then each saved
        /// account found by account and type is selected. Saved accounts missing from the view are
        /// collected and reported in one exception after the lock is released.
        /// </summary>
        public void ReadParam()
        {
            if (_Param.Assets != null)
            {
                var uncheckList = new List<AccountEntry>();
                // This takes the selection manager's ViewLock, not the adapter's collection lock
                // used elsewhere in this class.
                lock (SelectionManager.ViewLock)
                {
                    var entries = SelectionManager.ItemsView.OfType<AccountStockAssetViewModel>();
                    foreach (var entry in entries)
                    {
                        entry.IsSelected = false;
                    }
                    foreach (var item in _Param.Assets)
                    {
                        var findItem = entries.FirstOrDefault((p) => p.Account == item.Account && p.AccountType == item.AccountType);
                        if (findItem == null)
                        {
                            uncheckList.Add(item);
                        }
                        else
                        {
                            findItem.IsSelected = true;
                        }
                    }
                }

                if (uncheckList.Count > 0)
                {
                    throw new Exception(WCATSWPF.Resources.Res_AccountNotLoggedIn + Environment.NewLine + string.Join(Environment.NewLine, uncheckList));
                }
            }
        }
    }

    /// <summary>
    /// One account in the saved parameters, with its asset snapshot and fields for a status, a
    /// message and an id.
    /// </summary>
    public class AccountEntry : ViewModelBase
    {
        private string _Account = string.Empty;

        public string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged(nameof(Account));
                }
            }
        }

        private string _AccountType = string.Empty;

        public string AccountType
        {
            get
            {
                return _AccountType;
            }
            set
            {
                if (_AccountType != value)
                {
                    _AccountType = value;
                    OnPropertyChanged(nameof(AccountType));
                }
            }
        }

        protected double _AccountAsset;

        public double AccountAsset
        {
            get
            {
                return _AccountAsset;
            }
            set
            {
                if (_AccountAsset != value)
                {
                    _AccountAsset = value;
                    OnPropertyChanged(nameof(AccountAsset));
                }
            }
        }

        protected string _Message;

        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    OnPropertyChanged(nameof(Message));
                }
            }
        }

        protected StrategyDbStatus _State = StrategyDbStatus.Ready;

        public StrategyDbStatus State
        {
            get
            {
                return _State;
            }
            set
            {
                if (_State != value)
                {
                    _State = value;
                    OnPropertyChanged(nameof(State));
                }
            }
        }

        protected string _Id;

        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    OnPropertyChanged(nameof(Id));
                }
            }
        }

        /// <summary>
        /// An empty Id counts as failure and shows Message; otherwise the text reports success with
        /// the Id. For Account A, AccountType T, an empty Id and Message x, the result is the
        /// failure text followed by "Account:A,AccountType:T：x".
        /// </summary>
        internal string GetMessage()
        {
            if (string.IsNullOrEmpty(Id))
            {
                return WCATSWPF.Resources.Res_Failed + ToString() + "：" + Message;
            }
            return WCATSWPF.Resources.Res_Success + ToString() + "：" + Id;
        }

        /// <summary>
        /// GetMessage and the error list in ReadParam use this text.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(Account)}:{Account}," +
                $"{nameof(AccountType)}:{AccountType}";
        }
    }
}
