/*
 * Provides a test window whose view model searches the commodity index for stock entries, shows
 * them in a synchronized collection view with selection support, and sends buy orders for the
 * selected entries. TestView makes a new TestViewModel its DataContext. SearchCommand fills
 * Searches from the Search text, SelectAllCommand and SelectionManager track which entries are
 * chosen, and BuyCommand turns each chosen entry into one order per valid account, using Qty.
 * Other commands call the local strategy database helper, or combine a close-price sum for one
 * fixed contract with its live snapshot price.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CATSBizManager_CSharp;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.StareMarket.Test;

namespace WCATSWPF.ViewModel.Strategy.StareMarket.Test
{
    /// <summary>
    /// TestView.xaml 的交互逻辑
    /// </summary>
    public partial class TestView : Window
    {
        public TestView()
        {
            InitializeComponent();
            // Sets DataContext through the ViewModel setter, so bindings in the XAML resolve
            // against this new TestViewModel.
            ViewModel = new();
        }

        /// <summary>
        /// Casts DataContext on each read, so a DataContext of another type makes this getter throw
        /// InvalidCastException.
        /// </summary>
        public TestViewModel ViewModel { get => ((TestViewModel)DataContext); set => DataContext = value; }
    }
    public class TestViewModel : Common.ViewModelBase
    {

        #region Search
        public string Search
        {
            get => _Search; set
            {
                if (_Search != value)
                {
                    _Search = value;
                    OnPropertyChanged("Search");
                }
            }
        }
        /// <summary>
        /// Created once in the constructor over the collection that exists then; SelectionManager
        /// works through this view.
        /// </summary>
        public SyncNeedListCollecitonView View { get; set; }
        /// <summary>
        /// Starting search text, so the first SearchCommand run searches for "6000" unless the user
        /// changes it.
        /// </summary>
        protected string _Search = "6000";

        /// <summary>
        /// Lock object shared by View and SelectionManager, so both use the same lock when the
        /// collection is accessed.
        /// </summary>
        private readonly object ViewLock = new();

        #endregion Search

        #region Searches
        protected ObservableCollection<View.CommodityEntry> _Searches = new();
        #endregion Searches

        #region Qty
        protected double _Qty = 1000;
        public double Qty
        {
            get => _Qty;
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    OnPropertyChanged("Qty");
                }
            }
        }
        #endregion Qty


        /// <summary>
        /// Started when the view model is created; BuyCommand measures its run time as the
        /// difference between two readings of this watch.
        /// </summary>
        Stopwatch sw = Stopwatch.StartNew();
        public TestViewModel()
        {
            // The view is created over _Searches itself, so the Clear and AddRange calls in
            // SearchCommand show up in it and in SelectionManager.
            View = SyncNeedListCollecitonView.SafeCreateView(_Searches, ViewLock);
            SelectionManager = new(View, ViewLock)
            {
                IsEditingIteration = true 
            };
        }

        public ItemsSelectionManager SelectionManager { get; set; }
        public ObservableCollection<View.CommodityEntry> Searches
        {
            get => _Searches; set
            {
                if (_Searches != value)
                {
                    _Searches = value;
                    OnPropertyChanged("Searches");
                }
            }
        }


        #region SearchCommand
        private System.Windows.Input.ICommand _SearchCommand;
        public System.Windows.Input.ICommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    _SearchCommand = new Common.RelayCommand((object param) =>
                    {
                        try
                        {
                            // Keeps only results whose type is CATSBizBase.COM_TYPE_STOCK and
                            // whose subtype is "10", and wraps each one in a CommodityEntry.
                            var li = Helper.CommodityIndexer.GetInstance()
                                .Search(Search)
                                .Where(p => p.m_strCommodityType == CATSBizBase.COM_TYPE_STOCK && p.m_strCommoditySubType == "10")
                                .Select(p => new View.CommodityEntry(p));

                            // Clears before adding, so each search replaces the previous results;
                            // the filtering and wrapping run while AddRange enumerates li.
                            Searches.Clear();
                            Searches.AddRange(li);
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.ShowError(ex);
                        }
                    },
                    (object param) =>
                    {
                        return true;
                    });
                }
                return _SearchCommand;
            }
        }
        #endregion

        #region DecryptionCommand
        private System.Windows.Input.ICommand _DecryptionCommand;
        public System.Windows.Input.ICommand DecryptionCommand
        {
            get
            {
                if (_DecryptionCommand == null)
                {
                    _DecryptionCommand = new Common.RelayCommand((object param) =>
                    {
                        try
                        {
                            // Any exception from the database helper is shown in an error box
                            // instead of leaving the command.
                            LocalStrategyDbHelper.Singleton.Decryption();
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.ShowError(ex);
                        }
                    },
                    (object param) =>
                    {
                        return true;
                    });
                }
                return _DecryptionCommand;
            }
        }
        #endregion

        #region 五个
        #region Average5DaysCommand
        private Common.Commands.AsyncCommand<object> _Average5DaysCommand;
        public System.Windows.Input.ICommand Average5DaysCommand
        {
            get
            {
                if (_Average5DaysCommand == null)
                {
                    _Average5DaysCommand = new Common.Commands.AsyncCommand<object>(async (object param) =>
                    {
                        try
                        {
                            // The contract is fixed here, so the command ignores the selection and
                            // its parameter.
                            string contractId = "688139.SH";
                            var h = await Common.Helpers.GetClosePriceSum(contractId, 4, System.Threading.CancellationToken.None);
                            // Subscribes to the market snapshot; Zjcj stays null until a price
                            // arrives, which is why the loop below polls it.
                            var s = CATSMDSnapshotAdapter.SubCommonMD(contractId);
                            // This waits asynchronously without blocking the thread that resumes
                            // after the await, and never exits while Zjcj stays null.
                            while (s.Zjcj == null)
                            {
                                await System.Threading.Tasks.Task.Delay(1000);
                            }

                            // Adds the live price to the sum fetched for count 4 and divides by 5:
                            // a sum of 40 and a Zjcj of 10.5 give 10.1.
                            var v = (h + s.Zjcj.Value) / 5;

                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.ShowError(ex);
                        }
                    },
                          (object param) =>
                          {
                              return true;
                          });
                }
                return _Average5DaysCommand;
            }
        }
        #endregion
        #endregion


        #region DeleteDecryptionCommand
        private System.Windows.Input.ICommand _DeleteDecryptionCommand;
        public System.Windows.Input.ICommand DeleteDecryptionCommand
        {
            get
            {
                if (_DeleteDecryptionCommand == null)
                {
                    _DeleteDecryptionCommand = new Common.RelayCommand((object param) =>
                    {
                        try
                        {
                            LocalStrategyDbHelper.Singleton.DeleteDecryption();
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.ShowError(ex);
                        }
                    },
                    (object param) =>
                    {
                        return true;
                    });
                }
                return _DeleteDecryptionCommand;
            }
        }
        #endregion


        #region BuyCommand
        private Common.Commands.AsyncCommand<object> _BuyCommand;
        public System.Windows.Input.ICommand BuyCommand
        {
            get
            {
                if (_BuyCommand == null)
                {
                    _BuyCommand = new Common.Commands.AsyncCommand<object>(async (object param) =>
                    {
                        try
                        {
                            // Reads the entries currently selected through SelectionManager.
                            var selects = SelectionManager.GetSelectedItemsEx<View.CommodityEntry>();
                            if (selects.Count == 0)
                            {
                                // With nothing selected, this throws an exception whose message is
                                // "0", and the catch below shows it in an error box.
                                throw new Exception($"{selects.Count}");
                            }
                            // Asks the user to confirm with a localized message built around the
                            // number of selected entries; No ends the command before any order is
                            // built.
                            if (!MessageBoxUtils.WPFMessageBox.YesNo($"{ResourcesHelper.GetResource("Res_BuyInBulk", WordsType.Tran_TextAlign)}{selects.Count}{ResourcesHelper.GetResource("Res_Stocks", WordsType.Tran_TextAlign_horizon)}"))
                            {
                                return;
                            }

                            var startElapsed = sw.Elapsed;
                            CancellationTokenSource cts = new();
                            List<Trade.OrderParamViewModel> oes = new();
                            // Copies the account list and keeps only the accounts that
                            // CATSAccountInfoAdapter.IsAccountValide accepts.
                            var accounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(p => CATSAccountInfoAdapter.IsAccountValide(p.Account, p.AcctType)).ToList();
                            CATSAdapter.CATSAssetAdapter.Singleton.UnSubMainlandStockAssets();
                            foreach (var item1 in selects)
                            {
                                foreach (var account in accounts)
                                {
                                    var oe = new Trade.OrderParamViewModel();
                                    oe.AcctType = account.AcctType;
                                    oe.Account = account.Account;
                                    oe.Symbol = item1.Commodity.m_strCommodityCode;
                                    oe.TradeSide = "1";
                                    // Uses the commodity's m_dblUpPrice as the order price.
                                    oe.PriceValue = item1.Commodity.m_dblUpPrice;
                                    oe.AmountValue = Qty;
                                    oe.PriceType = "0";
                                    oe.OrderParam = string.Empty;
                                    oes.Add(oe);
                                }
                            }

                            // Awaits the slice tasks one after another, so the elapsed time shown
                            // below covers all of them; a failing task ends the loop through the
                            // catch.
                            foreach (var task in CATSOrderBatchBySingleOrderAdapter.SubBatchSliceOrderTask(oes, 3000, ""))
                            {
                                await task;
                            }

                            // The shared stopwatch keeps running, so subtracting the start reading
                            // gives this run's duration, shown rounded in a message box.
                            var elapsed = sw.Elapsed - startElapsed;
                            System.Windows.MessageBox.Show($"{Common.Helpers.Round(elapsed)}");
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.ShowError(ex);
                        }
                    },
                          (object param) =>
                          {
                              return true;
                          });
                }
                return _BuyCommand;
            }
        }
        #endregion


        #region SelectAllCommand
        private System.Windows.Input.ICommand _SelectAllCommand;
        public System.Windows.Input.ICommand SelectAllCommand
        {
            get
            {
                if (_SelectAllCommand == null)
                {
                    _SelectAllCommand = new Common.RelayCommand((object param) =>
                    {
                        try
                        {
                            // Marks every entry that the selection manager's view yields as
                            // selected by setting IsSelected on the entry itself.
                            foreach (View.CommodityEntry item in SelectionManager.ItemsView.OfType<View.CommodityEntry>())
                            {
                                item.IsSelected = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.ShowError(ex);
                        }
                    },
                    (object param) =>
                    {
                        return true;
                    });
                }
                return _SelectAllCommand;
            }
        }
        #endregion
    }

}
