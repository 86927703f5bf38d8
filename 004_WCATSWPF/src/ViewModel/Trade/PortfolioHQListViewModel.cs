/*
 * Keeps a quote list in step with a stored portfolio, fetched by its ID, and lets the user add,
 * remove or re-edit its symbols. The constructor queries the portfolio through the adapter. If
 * none comes back, a local one is built from the default symbol list and saved. Assigning
 * MyPortfolio subscribes to its ComponentRefreshed event and starts a refresh. The refresh handler
 * drops symbols that have no commodity, rebuilds the quote list and sets
 * PortfolioComponentUpdated, which gates the add/remove command. Every change is saved, and then
 * each live instance for the same portfolio ID is refreshed through a static weak-reference list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Trade
{
    public class PortfolioHQListViewModel : HQListViewModel
    {
        #region My Portfolio

        private PortfolioViewModel _MyPortfolio;
        private ICommand _EditCommand;
        private bool _PortfolioComponentUpdated;

        /// <summary>
        /// Empty, so a default portfolio created by UploadDefaultMyPortfolio starts with no
        /// components.
        /// </summary>
        private string[] _DefaultSymbolList = new string[] { };
        private string _PortfolioID = string.Empty;
        private static readonly string _PortfolioType = PortfolioCommon.MultiStrategyAlgoID;
        /// <summary>
        /// Shared by all instances and keyed by portfolio ID. Weak references let UpdatePortfolio
        /// reach every live view of the same portfolio without keeping any of them alive.
        /// </summary>
        private static IList<Tuple<string, WeakReference<PortfolioHQListViewModel>>> _InstanceCacheList = new List<Tuple<string, WeakReference<PortfolioHQListViewModel>>>();

        public PortfolioHQListViewModel(string portfolioID)
            : base()
        {
            _PortfolioID = portfolioID;
            // The query result arrives through a callback. A null result leads to a default
            // portfolio being created and saved.
            FetchPortfolio();

            _InstanceCacheList.Add(new Tuple<string, WeakReference<PortfolioHQListViewModel>>(portfolioID, new WeakReference<PortfolioHQListViewModel>(this)));
        }

        public PortfolioViewModel MyPortfolio
        {
            get { return _MyPortfolio; }
            set
            {
                // This is a reference comparison, so assigning the same instance again neither
                // resubscribes nor refreshes.
                if (_MyPortfolio != value)
                {
                    if (_MyPortfolio != null)
                    {
                        // Detach from the old portfolio so that its refreshes no longer rebuild
                        // this list.
                        _MyPortfolio.ComponentRefreshed -= _MyPortfolio_ComponentRefreshed;
                    }
                    _MyPortfolio = value;
                    OnPropertyChanged("MyPortfolio");
                    if (_MyPortfolio != null)
                    {
                        // Cleared before the refresh so the add/remove command stays disabled
                        // until ComponentRefreshed has rebuilt the list.
                        PortfolioComponentUpdated = false;
                        _MyPortfolio.ComponentRefreshed += _MyPortfolio_ComponentRefreshed;
                        _MyPortfolio.RefreshCommand.Execute(null);
                    }
                    // Makes WPF re-run CanExecute, so bound buttons pick up the new portfolio
                    // state.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        public ICommand EditCommand
        {
            get
            {
                if (_EditCommand == null)
                {
                    _EditCommand = new RelayCommand((param) =>
                    {
                        // This is null when MyStockHQList is null, and the edit view model
                        // receives it as is.
                        var codeList = MyStockHQList?.Select(x => x.SymbolFull).ToList();
                        var vm = new SymbolListEditViewModel(codeList);
                        var win = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_Edit"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = App.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 500,
                            Height = 600,
                            Content = vm,
                        };
                        vm.RequestClose += (o, e) => { win.Close(); };
                        // The same symbol list replaces the portfolio components first and then
                        // the quote list. A single save covers all component changes.
                        vm.ConfirmEvent += (symbols) =>
                        {
                            ResetPortfolioComponent(symbols);
                            ResetSymbols(symbols);
                        };
                        // Blocks until the dialog is closed by RequestClose or by the user.
                        win.ShowDialog();

                    });
                }
                return _EditCommand;
            }
        }

        /// <summary>
        /// Invalid components are gathered first and removed afterwards, because the component
        /// collection must not change while it is being enumerated. The removal and save are posted
        /// to the UI dispatcher, so the quote-list rebuild below runs before they execute.
        /// </summary>
        private void _MyPortfolio_ComponentRefreshed(object sender, EventArgs e)
        {
            //Stock waiting list not install symbol, remove it from widget list.
            IList<IPortfolioComponet> invalideComponents = new List<IPortfolioComponet>();
            foreach (var item in MyPortfolio.Componets)
            {
                if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(item.Symbol) == null)
                {
                    invalideComponents.Add(item);
                }
            }
            if (invalideComponents.Count > 0)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var item in invalideComponents)
                    {
                        MyPortfolio.RemoveComponent(item);
                    }
                    MyPortfolio.SavePortfolio(null);
                }), null);
            }

            UpdateHQListWidthPortfolioComponents();

            PortfolioComponentUpdated = true;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Copies component symbols in portfolio order into the base list. With no portfolio, the
        /// list is cleared by passing an empty list.
        /// </summary>
        protected virtual void UpdateHQListWidthPortfolioComponents()
        {
            IList<string> symbolList = new List<string>();
            if (MyPortfolio != null)
            {
                foreach (var item in MyPortfolio.Componets)
                {
                    symbolList.Add(item.Symbol);
                }
            }
            UpdateHQList(symbolList);
        }

        public bool PortfolioComponentUpdated
        {
            get { return _PortfolioComponentUpdated; }
            private set
            {
                if (_PortfolioComponentUpdated != value)
                {
                    _PortfolioComponentUpdated = value;
                    OnPropertyChanged("PortfolioComponentUpdated");
                }
            }
        }


        /// <summary>
        /// Uses an exact, case-sensitive match. Returns false for a null or empty symbol, or when
        /// no portfolio or component collection exists.
        /// </summary>
        public bool IsInMyPortfolio(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return false;
            }
            if (MyPortfolio != null)
            {
                if (MyPortfolio.Componets != null)
                {
                    foreach (var item in MyPortfolio.Componets)
                    {
                        if (item.Symbol == symbol)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Name and ID are both the portfolio ID, and each default symbol gets a zeroed component.
        /// MyPortfolio is assigned only when the save reports success, so a failed save leaves it
        /// null.
        /// </summary>
        private void UploadDefaultMyPortfolio()
        {
            var portfolio = new PortfolioViewModel()
            {
                PortfolioType = _PortfolioType,
                PortfolioId = _PortfolioID,
                PortfolioName = _PortfolioID,
                ExtraParam = string.Empty,
                Remark = string.Empty,
                IsLocalPortfolio = true,
            };
            foreach (var item in _DefaultSymbolList)
            {
                portfolio.AddComponet(new PortfolioExtendComponetViewModel()
                {
                    Symbol = item,
                    Qty = "0",
                    Account = "",
                    AccountType = "",
                    TradeSide = "",
                    BuyPrice = "0",
                    SellPrice = "0",
                });
            }

            portfolio.SavePortfolio((ret, msg) =>
            {
                if (ret)
                {
                    MyPortfolio = portfolio;
                }
            });

        }

        private void FetchPortfolio()
        {
            CATSPortfolioListAdapter.QueryPortfolio(_PortfolioType, _PortfolioID, (portfolio) =>
            {
                MyPortfolio = portfolio;
                if (MyPortfolio == null)
                {
                    UploadDefaultMyPortfolio();
                }
            });
        }

        #endregion

        #region Add/Remove
        private ICommand _AddRemoveMyStockCommand;
        public ICommand AddRemoveMyStockCommand
        {
            get
            {
                if (_AddRemoveMyStockCommand == null)
                {
                    _AddRemoveMyStockCommand = new RelayCommand((param) =>
                    {
                        var symbol = param as string;
                        // justAdd is false here, so the command toggles: an existing symbol is
                        // removed and a missing one is added.
                        AddRemoveMyStock(symbol, false);
                    }, (param) =>
                    {
                        // Requires a loaded portfolio whose first component refresh has finished.
                        return MyPortfolio != null && PortfolioComponentUpdated;
                    });
                }
                return _AddRemoveMyStockCommand;
            }
        }

        public void AddRemoveMyStock(string symbol, bool justAdd)
        {
            // The portfolio and the quote list each decide add or remove by their own membership
            // test. A symbol present in only one of them is toggled differently in each.
            if (!string.IsNullOrEmpty(symbol))
            {
                AddOrRemovePortfolioComponent(symbol, justAdd);
                AddOrRemoveHQListItem(symbol, justAdd);
            }
        }

        public event EventHandler PortfolioChanged;

        /// <summary>
        /// Each symbol removes at most its first matching component. The break leaves the
        /// enumeration before it can continue over the changed collection. MyPortfolio must be
        /// non-null. Returns whether anything was removed.
        /// </summary>
        private bool RemovePortfolioComponentsInternal(IList<string> symbols)
        {
            if (symbols == null || symbols.Count == 0)
            {
                return false;
            }

            int counts = 0;
            foreach (var item in symbols)
            {
                foreach (var component in MyPortfolio.Componets)
                {
                    if (component.Symbol == item)
                    {
                        MyPortfolio.RemoveComponent(component);
                        counts++;
                        break;
                    }
                }
            }
            return counts > 0;
        }
        /// <summary>
        /// A symbol is added only if it is non-empty, not already a component and known to the
        /// market-data manager. Example: for ["A","A"] with A valid, the first A is added and the
        /// second is found existing, so counts is 1 and the result is true.
        /// </summary>
        private bool AppendPortfolioComponentsInternal(IList<string> symbols)
        {
            if (symbols == null || symbols.Count == 0)
            {
                return false;
            }

            int counts = 0;
            foreach (var symbol in symbols)
            {
                if (!string.IsNullOrEmpty(symbol))
                {
                    IPortfolioComponet component = MyPortfolio?.Componets?.FirstOrDefault(x => x.Symbol == symbol);
                    if (MyPortfolio != null && component == null && CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol) != null)
                    {
                        MyPortfolio?.AddComponet(new PortfolioExtendComponetViewModel()
                        {
                            Symbol = symbol,
                            Qty = "0",
                            Account = "",
                            AccountType = "",
                            TradeSide = "",
                            BuyPrice = "0",
                            SellPrice = "0",
                        });
                        counts++;
                    }
                }
            }
            return counts > 0;
        }
        /// <summary>
        /// Saves only when at least one component was actually added.
        /// </summary>
        private void AppendPortfolioComponents(IList<string> symbols)
        {
            if (AppendPortfolioComponentsInternal(symbols))
            {
                UpdatePortfolio();
            }
        }
        private void RemovePortfolioComponents(IList<string> symbols)
        {
            if (RemovePortfolioComponentsInternal(symbols))
            {
                UpdatePortfolio();
            }
        }

        /// <summary>
        /// Whatever result the save reports, its callback refreshes on the UI thread every live
        /// instance sharing this portfolio ID, this one included. PortfolioChanged fires right
        /// after the save starts, not after it completes.
        /// </summary>
        private void UpdatePortfolio()
        {
            MyPortfolio.SavePortfolio((ret, msg) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var instance in _InstanceCacheList)
                    {
                        if (instance.Item1 == _PortfolioID)
                        {
                            PortfolioHQListViewModel vm = null;
                            if (instance.Item2.TryGetTarget(out vm))
                            {
                                if (vm != null && vm.MyPortfolio != null)
                                {
                                    vm.MyPortfolio.RefreshCommand.Execute(null);
                                }
                            }
                        }
                    }
                }), null);
            });
            if (PortfolioChanged != null)
            {
                PortfolioChanged(this, new EventArgs());
            }
        }

        protected virtual void AddOrRemovePortfolioComponent(string symbol, bool justAdd)
        {
            // An existing symbol is removed unless justAdd is set. A missing one goes through the
            // append path, which can still skip it when no commodity exists.
            if (MyPortfolio.Componets.FirstOrDefault(x => x.Symbol == symbol) != null)
            {
                if (!justAdd)
                {
                    RemovePortfolioComponents(new List<string>() { symbol });
                }
            }
            else
            {
                AppendPortfolioComponents(new List<string>() { symbol });
            }
        }

        protected virtual void AddOrRemoveHQListItem(string symbol, bool justAdd)
        {
            // Membership is tested on SymbolFull, while the portfolio compares Symbol.
            if (MyStockHQList.FirstOrDefault(x => x.SymbolFull == symbol) != null)
            {
                if (!justAdd)
                {
                    RemoveSymbols(new List<string>() { symbol });
                }
            }
            else
            {
                AppendSymbols(new List<string>() { symbol });
            }
        }

        /// <summary>
        /// A null list is treated as empty, which removes every component. Example: components A,
        /// B, C and symbols B, D remove A and C and add D if it is a known commodity, with one
        /// save.
        /// </summary>
        protected virtual void ResetPortfolioComponent(IList<string> symbols)
        {
            if (symbols == null)
            {
                symbols = new List<string>();
            }
            var removeSymbols = MyPortfolio?.Componets?.Select(x => x.Symbol)?.ToList()?.Where(x => !symbols.Contains(x))?.ToList();
            var changedFlag1 = RemovePortfolioComponentsInternal(removeSymbols);
            var changedFlag2 = AppendPortfolioComponentsInternal(symbols);
            if (changedFlag1 || changedFlag2)
            {
                UpdatePortfolio();
            }
        }
        #endregion
    }
}
