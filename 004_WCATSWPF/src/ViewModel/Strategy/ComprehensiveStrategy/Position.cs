/*
 * Position view model for the strategy's stock account. It holds a persisted not-sell list of
 * symbols, commands that edit that list, and a FastSell helper. The list is kept twice:
 * _NotSellList is the observable collection for the UI, and NotSellListDic is a concurrent lookup
 * with the symbol as both key and value. AddList and Save update these under a lock on the
 * dictionary. Every edit command changes both stores, saves the symbols into Setting through
 * ConfigHelper, and raises NotSellList changed even when it fails. Asset updates from the account
 * refresh FastSell's enabled quantity.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.PositionNs;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class Position : ViewModelBase
    {
        /// <summary>
        /// Persisted settings object, loaded and saved through ConfigHelper under this config name.
        /// </summary>
        [Config("ComprehensivePositionSetting")]
        public class ComprehensivePositionSetting
        {
            public List<string> NotSellSymbols
            {
                get => _NotSellSymbols;
                set
                {
                    if (_NotSellSymbols != value)
                    {
                        _NotSellSymbols = value;
                    }
                }
            }
            protected List<string> _NotSellSymbols = new List<string>();
        }

        /// <summary>
        /// Loaded in the constructor. Save replaces NotSellSymbols with a copy of the current list
        /// and writes the whole object back.
        /// </summary>
        public ComprehensivePositionSetting Setting { get; private set; }

        protected SelectionContainer _SelectionContainer;
        public SelectionContainer SelectionContainer
        {
            get => _SelectionContainer;
            set
            {
                if (_SelectionContainer != value)
                {
                    _SelectionContainer = value;
                    OnPropertyChanged("SelectionContainer");
                }
            }
        }

        /// <summary>
        /// A double-click on a position only fills the FastSell symbol. Nothing is sent until the
        /// sell command runs.
        /// </summary>
        internal void OnDoubleClick(string symbolFull)
        {
            FastSell.Symbol = symbolFull;
        }

        public readonly object ViewLock = new object();

        /// <summary>
        /// Mirrors _NotSellList for fast membership tests. AddList relies on it to reject
        /// duplicates, so both stores must change together.
        /// </summary>
        public readonly ConcurrentDictionary<string, string> NotSellListDic = new ConcurrentDictionary<string, string>();

        protected ObservableCollection<string> _NotSellList = new ObservableCollection<string>();
        public ObservableCollection<string> NotSellList
        {
            get => _NotSellList;
            set
            {
                if (_NotSellList != value)
                {
                    _NotSellList = value;
                    RaiseNotSellListChanged();
                }
            }
        }

        private void RaiseNotSellListChanged()
        {
            OnPropertyChanged("NotSellList");
        }
        
        private ICommand _RemoveNotSellListCommand;
        public ICommand RemoveNotSellListCommand
        {
            get
            {
                if (_RemoveNotSellListCommand == null)
                {
                    _RemoveNotSellListCommand = new RelayCommand(
                        param =>
                        {
                            try
                            {
                                // param is expected to be a non-generic IList, such as a list's
                                // selected items. It is copied with ToList before removing, so the
                                // loop does not enumerate a list that may change as items leave
                                // the bound collection. A param of another type throws and is
                                // shown by the catch.
                                var items = ((System.Collections.IList)param).OfType<string>().ToList();
                                foreach (var item in items)
                                {
                                    _NotSellList.Remove(item);
                                    NotSellListDic.TryRemove(item, out _);
                                }
                                // Saved once after the whole batch, not once per item.
                                Save();
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.ShowError(ex);
                            }
                            finally
                            {
                                RaiseNotSellListChanged();
                            }
                        },
                        param =>
                        {
                            return true;
                        });
                }
                return _RemoveNotSellListCommand;
            }
        }

        private ICommand _AddToNotSellListCommand;
        public ICommand AddToNotSellListCommand
        {
            get
            {
                if (_AddToNotSellListCommand == null)
                {
                    _AddToNotSellListCommand = new RelayCommand(
                        param =>
                        {
                            try
                            {
                                // Only AccountStockPositionViewModel items in the selection are
                                // used, and only their SymbolFull is stored.
                                var items = ((System.Collections.IList)param).OfType<AccountStockPositionViewModel>().ToList();
                                AddList(items.Select(p => p.SymbolFull));
                                Save();
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.ShowError(ex);
                            }
                            finally
                            {
                                RaiseNotSellListChanged();
                            }
                        },
                        param =>
                        {
                            return true;
                        });
                }
                return _AddToNotSellListCommand;
            }
        }

        private ICommand _AllSellCommand;
        public ICommand AllSellCommand
        {
            get
            {
                if (_AllSellCommand == null)
                {
                    _AllSellCommand = new RelayCommand(
                        param =>
                        {
                            try
                            {
                                // Empties both stores and persists the empty list, so afterwards
                                // no symbol is excluded.
                                _NotSellList.Clear();
                                NotSellListDic.Clear();
                                Save();
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.ShowError(ex);
                            }
                            finally
                            {
                                RaiseNotSellListChanged();
                            }
                        },
                        param =>
                        {
                            return true;
                        });
                }
                return _AllSellCommand;
            }
        }

        private ICommand _AllNotSellCommand;
        public ICommand AllNotSellCommand
        {
            get
            {
                if (_AllNotSellCommand == null)
                {
                    _AllNotSellCommand = new RelayCommand(
                        param =>
                        {
                            try
                            {
                                // Takes every position currently in the filtered PositionView.
                                // Symbols already in the list are skipped by AddList.
                                var items = PositionView.OfType<AccountStockPositionViewModel>().Select(p => p.SymbolFull).ToList();
                                AddList(items);
                                Save();
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.ShowError(ex);
                            }
                            finally
                            {
                                RaiseNotSellListChanged();
                            }
                        },
                        param =>
                        {
                            return true;
                        });
                }
                return _AllNotSellCommand;
            }
        }


        /// <summary>
        /// Adds each symbol not already in the dictionary to both stores. For example, with list
        /// [A] and items [A, B, B], only B is added, and only once.
        /// </summary>
        private void AddList(IEnumerable<string> items)
        {
            // The lock makes the contains-check and the two adds one step, and it orders them
            // against Save. The concurrent dictionary alone would not keep the list and the
            // dictionary in step.
            lock (NotSellListDic)
            {
                foreach (var item in items)
                {
                    if (!NotSellListDic.ContainsKey(item))
                    {
                        _NotSellList.Add(item);
                        NotSellListDic.TryAdd(item, item);
                    }
                }
            }
        }
        private void Save()
        {
            lock (NotSellListDic)
            {
                // ToList copies the symbols, so the saved Setting does not share the observable
                // collection.
                Setting.NotSellSymbols = _NotSellList.Select(p => p).ToList();
                ConfigHelper.SaveConfig(Setting);
            }
        }

        private ComprehensiveStrategyViewModel comprehensiveStrategyViewModel;
        public ComprehensiveStrategyViewModel ComprehensiveStrategyViewModel => comprehensiveStrategyViewModel;
        protected SyncNeedListCollecitonView _PositionView;
        public SyncNeedListCollecitonView PositionView
        {
            get => _PositionView;
            set
            {
                if (_PositionView != value)
                {
                    _PositionView = value;
                    OnPropertyChanged("PositionView");
                }
            }
        }

        protected FastSell _FastSell;
        public FastSell FastSell
        {
            get => _FastSell;
            set
            {
                if (_FastSell != value)
                {
                    _FastSell = value;
                    OnPropertyChanged("FastSell");
                }
            }
        }

        /// <summary>
        /// Order matters here. Setting is loaded before AddList reads its symbols. FastSell is
        /// created before the asset event is subscribed and UpdatePosition runs, because the
        /// handler calls FastSell.UpdateEnabledQty.
        /// </summary>
        public Position(ComprehensiveStrategyViewModel comprehensiveStrategyViewModel)
        {
            this.comprehensiveStrategyViewModel = comprehensiveStrategyViewModel;
            Setting = ConfigHelper.GetConfig<ComprehensivePositionSetting>();
            AddList(Setting.NotSellSymbols);
            var acc = ComprehensiveStrategyViewModel.AccountSymbol.Account;
            PositionView = CATSAssetAdapter.Singleton.CreatePositionView(acc.Account, acc.AcctType, p =>
            {
                // Keeps only stock positions whose account matches the strategy account. Other
                // view model types are rejected.
                if(p is not AccountStockPositionViewModel position)
                {
                    return false;
                }
                return Helpers.EqualsAcct(position, acc);
            });
            // Assigned through the field, so no FastSell property-changed notification is raised
            // during construction.
            _FastSell = new PositionNs.FastSell(this);
            comprehensiveStrategyViewModel.AccountSymbol.AssetUpdateEvent += AccountSymbol_AssetUpdateEvent;
            // Runs the handler once so FastSell's enabled quantity is set before the first asset
            // update arrives.
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            AccountSymbol_AssetUpdateEvent(comprehensiveStrategyViewModel.AccountSymbol);
        }

        /// <summary>
        /// The AccountSymbol argument is ignored. Any asset update simply makes FastSell recompute
        /// its enabled quantity.
        /// </summary>
        private void AccountSymbol_AssetUpdateEvent(AccountSymbol obj)
        {
            FastSell.UpdateEnabledQty();
        }
    }
}
