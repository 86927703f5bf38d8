/*
 * Backs a buy or sell order dialog for an ETF, and setting Symbol drives most of it. The class's
 * own PropertyChanged handler looks the symbol up, subscribes to its market data, and copies
 * exchange, tick size and lot size. It fills PriceValue from the latest price or, when there is
 * none yet, waits through a one-shot market-data handler. Setting Market re-enters the same
 * handler and rebuilds PriceTypeList. The quantity list ends with a settings entry that opens a
 * modal editor. Confirm raises ConfirmEvent and closes.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using System.Windows;
using System.Windows.Data;
using WCATSWPF.ViewModel.Trade;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class ETFBuyOrSellViewModel : CloseableViewModel
    {
        #region properties

        /// <summary>
        /// Virtual so a subclass can supply its own quantity source; both the list load and the
        /// settings dialog call it, each getting a new instance.
        /// </summary>
        protected virtual FrequentCountViewModel CreateFrequentCountVM()
        {
            return new FrequentCountViewModel();
        }

        /// <summary>
        /// Key used both as the settings entry's Item1 and for the dialog title lookup.
        /// CurrentChanged recognises the settings entry by comparing Item1 with this value.
        /// </summary>
        private static string _SettingCountText
        {
            get { return "Res_SetCommonQuantity"; }
        }


        /// <summary>
        /// The defaults 100 and 0.01 apply until a known symbol is set, and are restored when the
        /// symbol is unknown or empty.
        /// </summary>
        private double _CurrentSymbolLotSize = 100;

        public double CurrentSymbolLotSize
        {
            get
            {
                return _CurrentSymbolLotSize;
            }
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }

        private double currentSymbolTickSize = 0.01;

        public double CurrentSymbolTickSize
        {
            get
            {
                return currentSymbolTickSize;
            }
            set
            {
                if (currentSymbolTickSize != value)
                {
                    currentSymbolTickSize = value;
                    OnPropertyChanged("CurrentSymbolTickSize");
                }
            }
        }


        private string etfAccount;

        public string ETFAccount
        {
            get
            {
                return etfAccount;
            }
            set
            {
                if (etfAccount != value)
                {
                    etfAccount = value;
                    OnPropertyChanged("ETFAccount");
                }
            }
        }

        private string symbol;

        public string Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
                if (symbol != value)
                {
                    symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }
        /// <summary>
        /// Getter only, so the collection instance never changes and the default view and
        /// CurrentChanged handler attached in the constructor stay valid across reloads.
        /// </summary>
        private ObservableCollection<Trade.FrequentlyUsedCountItem> _FrequentlyUsedCountList = new ObservableCollection<Trade.FrequentlyUsedCountItem>();
        public ObservableCollection<Trade.FrequentlyUsedCountItem> FrequentlyUsedCountList
        {
            get
            {
                return _FrequentlyUsedCountList;
            }
        }

        private long amount;

        public long Amount
        {
            get
            {
                return amount;
            }
            set
            {
                if (amount != value)
                {
                    amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }

        private double priceValue;

        public double PriceValue
        {
            get
            {
                return priceValue;
            }
            set
            {
                if (priceValue != value)
                {
                    priceValue = value;
                    OnPropertyChanged("PriceValue");
                }
            }
        }

        private string priceType;


        /// <summary>
        /// The property and the name it raises are both spelled PricreType, so bindings must use
        /// that spelling.
        /// </summary>
        public string PricreType
        {
            get
            {
                return priceType;
            }
            set
            {
                if (priceType != value)
                {
                    priceType = value;
                    OnPropertyChanged("PricreType");
                }
            }
        }

        private IEnumerable<string> _PriceTypeList;

        public IEnumerable<string> PriceTypeList
        {
            get { return _PriceTypeList; }
            private set
            {
                if (_PriceTypeList != value)
                {
                    _PriceTypeList = value;
                    OnPropertyChanged(nameof(PriceTypeList));
                }
            }
        }

        /// <summary>
        /// Chooses by the Market property, and the only caller passes this.Market, so the two
        /// agree. Example: Market "SH" gives {"0","U","R"}. Any market other than SZ or SH,
        /// including empty, gives null, which leaves PriceTypeList null.
        /// </summary>
        protected IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> items = null;
            if (this.Market == "SZ")
            {
                items = new List<string> { "0", "Q", "S", "T", "U", "V" };
            }
            else if (Market == "SH")
            {
                items = new List<string> { "0", "U", "R" };
            }
            else
            {
                items = null;
            }


            return items;
        }

        private string market;

        public string Market
        {
            get { return market; }
            set
            {
                if (market != value)
                {
                    market = value;
                    OnPropertyChanged(nameof(Market));
                }
            }
        }

        private bool isBuy;

        public bool IsBuy
        {
            get
            {
                return isBuy;
            }
            set
            {
                if (isBuy != value)
                {
                    isBuy = value;
                    OnPropertyChanged("IsBuy");
                }
            }
        }

        private CommonMDViewModel _MarketData;
        public CommonMDViewModel MarketData
        {
            get { return _MarketData; }
            private set
            {
                if (_MarketData != value)
                {
                    _MarketData = value;
                    OnPropertyChanged("MarketData");
                }
            }
        }

        /// <summary>
        /// Kept in a field so the same delegate instance passed to RegisterWeakRefreshEvent can
        /// later be passed to UnRegisterWeakRefreshEvent.
        /// </summary>
        private EventHandler _MarketDataUpdatedHandler;
        #endregion

        #region Ctor

        public ETFBuyOrSellViewModel(bool isBuy)
        {
            this.IsBuy = isBuy;

            // Subscribing to its own PropertyChanged is what makes the Symbol and Market setters
            // trigger the lookup and the list rebuild.
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ETFBuyOrSellViewModel_PropertyChanged);
           
            // Loaded before the default view is taken, so the view starts over the stored
            // quantities plus the settings entry.
            UpdateFrequentlyUsedCountList();
            _MarketDataUpdatedHandler = new EventHandler(MarketData_Updated);
            // Position -1 means no item is current, so the user's first pick, including the
            // settings entry, raises CurrentChanged.
            CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).MoveCurrentToPosition(-1);
            CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).CurrentChanged += (o, e) =>
            {
             Trade.FrequentlyUsedCountItem item = (o as ICollectionView).CurrentItem as Trade.FrequentlyUsedCountItem;
             // Only the settings entry opens the editor; this handler does nothing for other
             // entries.
             if (item != null && item.Item1 == ETFBuyOrSellViewModel._SettingCountText)
             {
                  FrequentCountViewModel vm = CreateFrequentCountVM();
                  DefaultWindow window = new DefaultWindow();
                  window.Title = ResourcesHelper.GetResource(ETFBuyOrSellViewModel._SettingCountText, null);
                  window.ShowInTaskbar = false;
                  window.ResizeMode = ResizeMode.NoResize;
                  window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                  window.Owner = Application.Current.MainWindow;
                  window.Content = vm;
                  window.Width = 220;
                  window.Height = 250;
                  // The editor closes through RequestClose: the window closes first, and the list
                  // is reloaded only when the editor reports HasSaved.
                  vm.RequestClose += new EventHandler((a, b) =>
                  {
                    window.Close();
                    if (vm.HasSaved)
                    {
                        UpdateFrequentlyUsedCountList();
                    }
                  });
                  // ShowDialog blocks until the window closes, so any reload triggered by
                  // RequestClose has run by the time it returns.
                  window.ShowDialog();
             }
            };
        }
        #endregion

        #region Method

        /// <summary>
        /// Rebuilds in place with Clear and Add instead of replacing the collection, so bound views
        /// stay attached. Each call reads Items from a new FrequentCountViewModel and appends the
        /// settings entry last, with an empty second value.
        /// </summary>
        private void UpdateFrequentlyUsedCountList()
        {
            _FrequentlyUsedCountList.Clear();
            foreach (var frequentlyUsedCount in CreateFrequentCountVM().Items)
            {
                _FrequentlyUsedCountList.Add(frequentlyUsedCount);
            }
            _FrequentlyUsedCountList.Add(new Trade.FrequentlyUsedCountItem(_SettingCountText, ""));

        }

        /// <summary>
        /// One-shot handler: it unsubscribes after its first update that has a latest price, or
        /// when the symbol no longer matches. A symbol change in the meantime leaves the price as NaN.
        /// </summary>
        private void MarketData_Updated(object sender, EventArgs e)
        {
            var md = (sender as CommonMDViewModel);
            // An update for a symbol other than the current one skips the price and goes straight
            // to unsubscribing, leaving PriceValue untouched.
            if (this.Symbol == md.SymbolFull)
            {
                // Without a latest price on this update, stay subscribed and wait for the next one.
                if (md.Zjcj == null)
                {
                    return;
                }
                PriceValue = md.Zjcj.Value;
            }
            md.UnRegisterWeakRefreshEvent(_MarketDataUpdatedHandler);
        }

        #endregion

        #region Event

        /// <summary>
        /// Re-entrant: setting Market inside the Symbol branch raises PropertyChanged again. That
        /// nested call runs this method for Market and rebuilds PriceTypeList before the tick and
        /// lot sizes are set.
        /// </summary>
        private void ETFBuyOrSellViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Symbol"))
            {
                // A null or empty Symbol skips the lookup and takes the reset branch below.
                Commodity inst = !String.IsNullOrEmpty(Symbol) ?
                    CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol) : null;
                if (inst != null)
                {
                    // 行情
                    MarketData = CATSCommonMDAdapter.SubCommonMD(Symbol);
                    // Raises a change, and so rebuilds PriceTypeList, only when the exchange
                    // differs from the current Market.
                    Market = inst.m_strExchange;
                    CurrentSymbolTickSize = inst.m_dblTickSize;
                    CurrentSymbolLotSize = inst.m_dblLotSize;
                    // 当前合约最新价
                    if (MarketData.Zjcj != null)
                    {
                        PriceValue = MarketData.Zjcj.Value;
                    }
                    else
                    {
                        // NaN marks that no price is known yet; the registered handler replaces it
                        // on the first update that carries a latest price.
                        PriceValue = double.NaN;
                        MarketData.RegisterWeakRefreshEvent(_MarketDataUpdatedHandler);
                    }
                }
                else
                {
                    // For an unknown symbol PriceValue keeps its previous value, and setting
                    // Market to empty yields a null PriceTypeList if Market was not already empty.
                    Market = String.Empty;
                    MarketData = null;
                    CurrentSymbolTickSize = 0.01;
                    CurrentSymbolLotSize = 100;
                }
            }
            if (e.PropertyName.Equals(nameof(Market)))
            {
                PriceTypeList = GetPriceTypeList(this.Market);
            }
        }
        #endregion

        #region Command

        /// <summary>
        /// A real event, so outside code can only add or remove handlers.
        /// </summary>
        public event EventHandler ConfirmEvent;

        private ICommand _ConfirmCommand;

        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(p =>
                    {
                       
                        // Raised before closing so handlers can read Symbol, Amount, PriceValue
                        // and PricreType while the dialog is still open.
                        ConfirmEvent?.Invoke(this, new EventArgs());
                        this.CloseCommand.Execute("");
                        return;
                    });
                }
                return _ConfirmCommand;
            }
        }

        private ICommand _CancelCommand;

        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new RelayCommand(p =>
                    {
                        
                        // Closes without raising ConfirmEvent, so nothing outside learns of the
                        // entered values.
                        this.CloseCommand.Execute("");
                    });
                }
                return _CancelCommand;
            }
        }
        #endregion
    }

}
