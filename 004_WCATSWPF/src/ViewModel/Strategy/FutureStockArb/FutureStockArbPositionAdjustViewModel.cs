/*
 * Collects manual position adjustments for one arbitrage instance and submits them to the trade
 * manager as a single portfolio adjustment. Rows enter VirtualOrderList through the add dialog
 * opened by ShowAddOrderCommand or through a CSV file picked by ImportCSVCommand, and
 * RemoveOrderCommand takes them out. The instance's future and stock account/type pairs are fixed
 * in the constructor and limit what the dialog offers and what the import accepts. AdjustCommand
 * turns every row into one adjustment entry, sends them under ArbitrageId, and closes the view
 * once the callback arrives. Collection changes re-query command state, so Adjust is enabled only
 * while rows exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbPositionAdjustViewModel : CloseableViewModel
    {
        private string _ArbitrageId;
        private ObservableCollection<OrderViewModel> _VirtualOrderList;
        private ICommand _RemoveOrderCommand;
        private ICommand _ShowAddOrderCommand;
        private ICommand _AdjustCommand;
        private ICommand _ImportCSVCommand;

        public string ArbitrageId
        {
            get { return _ArbitrageId; }
            set
            {
                if (_ArbitrageId != value)
                {
                    _ArbitrageId = value;
                    OnPropertyChanged("ArbitrageId");
                }
            }
        }

        /// <summary>
        /// Item1 is the account and Item2 the account type; ImportCSV checks every row against both
        /// values.
        /// </summary>
        private Tuple<string, string> FutureAccount { get; set; }

        private Tuple<string, string> StockAccount { get; set; }

        public ObservableCollection<OrderViewModel> VirtualOrderList
        {
            get { return _VirtualOrderList; }
            set
            {
                if (_VirtualOrderList != value)
                {
                    _VirtualOrderList = value;
                    OnPropertyChanged("VirtualOrderList");
                }
            }
        }

        public ICommand RemoveOrderCommand
        {
            get
            {
                if (_RemoveOrderCommand == null)
                    _RemoveOrderCommand = new RelayCommand(
                        param =>
                        {
                            // A parameter that isn't an OrderViewModel is ignored.
                            OrderViewModel order = param as OrderViewModel;
                            if (order != null) VirtualOrderList.Remove(order);
                        });
                return _RemoveOrderCommand;
            }
        }

        public ICommand ShowAddOrderCommand
        {
            get
            {
                if (_ShowAddOrderCommand == null)
                    _ShowAddOrderCommand = new RelayCommand(
                        param =>
                        {
                            // The dialog receives the future pair first and then the stock pair,
                            // each as account followed by type.
                            FutureStockArbAddVirtualOrderViewModel vm = new FutureStockArbAddVirtualOrderViewModel(FutureAccount.Item1, FutureAccount.Item2, StockAccount.Item1, StockAccount.Item2);
                            Window wd = new DefaultWindow
                            {
                                Title = ResourcesHelper.GetResource("Res_AddPositionMarkToBeAdjusted"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Padding = new Thickness(0, 0, 0, 0),
                                Width = 400,
                                Height = 300,
                                Content = vm
                            };
                            // Both handlers are attached before ShowDialog, which blocks until the
                            // window closes, so they stay active for the whole dialog.
                            vm.RequestClose += (o, e) => { wd.Close(); };
                            vm.AddOrderEvent += order =>
                            {
                                if (order != null && order.IsValide)
                                {
                                    // Duplicates are detected by symbol alone, whatever the
                                    // account. A second row for a symbol already listed is refused
                                    // with a message, and the list is left unchanged.
                                    OrderViewModel currentOrder =
                                        VirtualOrderList.FirstOrDefault(x => x.Symbol == order.Symbol);
                                    if (currentOrder != null)
                                    {
                                        WPFMessageBox.Show(
                                            ResourcesHelper.GetResource("Res_TheSubjectAlreadyExistsInTheListPleaseDoNotAddItAgain"),
                                            ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }

                                    VirtualOrderList.Add(order);
                                }
                            };
                            wd.ShowDialog();
                        });
                return _ShowAddOrderCommand;
            }
        }

        public ICommand AdjustCommand
        {
            get
            {
                // The command is built once and cached. Its CanExecute (Count > 0) is re-evaluated
                // when the collection handler calls InvalidateRequerySuggested.
                if (_AdjustCommand == null)
                    _AdjustCommand = new RelayCommand(
                        param =>
                        {
                            // With no rows nothing is sent to the server; the else branch only
                            // closes the view.
                            if (VirtualOrderList.Count > 0)
                            {
                                PMSPortfolioAdjustment adjust = new PMSPortfolioAdjustment();
                                adjust.sPortfolioId = ArbitrageId;
                                // ToList iterates a snapshot of the rows; each row becomes one
                                // PMSPortfolioAdjustment entry and is logged.
                                VirtualOrderList.ToList().ForEach(order =>
                                {
                                    PMSPortfolioAdjustmentInfo info = new PMSPortfolioAdjustmentInfo();
                                    info.sAcctType = order.AcctType;
                                    info.sAcct = order.Account;
                                    info.sSymbol = order.Symbol;
                                    info.sSide = order.TradeSide;
                                    // The cast truncates the amount toward zero, so an amount of
                                    // 100.7 is sent as 100.
                                    info.nQty = (int)order.AmountValue;
                                    info.dblPrice = order.PriceValue;
                                    adjust.adjustments.Add(info);
                                    WHelper.AppendEventLog(LogLevel.Info, LogShowType.ConsoleEvent, "to add PMSPortfolioAdjustment adjustment:account:{0},acctype:{1},symbol:{2},side:{3},qty:{4},price:{5}", order.Account, order.AcctType,order.Symbol,order.TradeSide,order.AmountValue,order.PriceValue);
                                });
                                WHelper.AppendEventLog(LogLevel.Info,
                                    "start to AdjustPMSPositionByManualOrder potfolioid:{0} ", ArbitrageId);
                                // The outcome arrives only through the T_CatsBizNotify callback,
                                // not through a return value.
                                CATSBizManager.GetInstance().GetCatsTrdManager().AdjustPMSPositionByManualOrder(adjust,
                                    new T_CatsBizNotify<string>(
                                        (CRetVal<string> cb) =>
                                        {
                                            // BeginInvoke queues the result handling on the UI
                                            // dispatcher, so the message box and CloseCommand run
                                            // on the UI thread whichever thread raised the
                                            // callback.
                                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                // A return code of 0 counts as success; any other
                                                // code logs sErrorMsg and shows it to the user.
                                                if (cb.nRetCode == 0)
                                                {
                                                    WHelper.AppendEventLog(LogLevel.Info,
                                                        " AdjustPMSPositionByManualOrder potfolioid:{0} successed! ",
                                                        ArbitrageId);
                                                }
                                                else
                                                {
                                                    WHelper.AppendEventLog(LogLevel.Info,
                                                        " AdjustPMSPositionByManualOrder potfolioid:{0} failed! error:{1}",
                                                        ArbitrageId, cb.sErrorMsg);
                                                    WPFMessageBox.Show(
                                                        string.Format(ResourcesHelper.GetResource("Res_AddFailed") + "{0}!",
                                                            cb.sErrorMsg), ResourcesHelper.GetResource("Res_Remind"),
                                                        true);
                                                }
                                                // The view closes after success and after failure
                                                // alike, so rows from a failed adjustment must be
                                                // entered again.
                                                CloseCommand.Execute(null);
                                            }));
                                        }), 0);
                            }
                            else
                            {
                                CloseCommand.Execute(null);
                            }
                        }, param => { return VirtualOrderList.Count > 0; });
                return _AdjustCommand;
            }
        }

        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                    _ImportCSVCommand = new RelayCommand(
                        param =>
                        {
                            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
                            dialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                            // FilterIndex is 1-based, so the CSV filter is preselected, and
                            // Multiselect off limits the pick to one file.
                            dialog.FilterIndex = 1;
                            dialog.Multiselect = false;
                            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                            if (result == System.Windows.Forms.DialogResult.OK)
                            {
                                ImportCSV(dialog.FileName);
                            }
                        });
                return _ImportCSVCommand;
            }
        }

        public FutureStockArbPositionAdjustViewModel(string arbitrageId, string futureAccount,string futureAcctType, string stockAccount,string stockAcctType)
        {
            ArbitrageId = arbitrageId;
            FutureAccount = new Tuple<string, string>(futureAccount, futureAcctType);
            StockAccount = new Tuple<string, string>(stockAccount, stockAcctType);
            VirtualOrderList = new ObservableCollection<OrderViewModel>();
            // The handler is attached to this particular list instance so that every add or remove
            // re-evaluates command availability.
            VirtualOrderList.CollectionChanged += VirtualOrderList_CollectionChanged;
        }

        void VirtualOrderList_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Asks WPF to re-query CanExecute on all commands, which enables or disables Adjust as
            // rows are added or removed.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// The import is all or nothing. Rows are validated into a scratch list, and
        /// VirtualOrderList receives them only if no row produced an error. Every error, including
        /// any exception from the reader, ends in one message box.
        /// </summary>
        protected virtual void ImportCSV(string fileName)
        {
            try
            {
                using (CSVReader reader = new CSVReader(fileName, ',', '\"'))
                {
                    List<OrderViewModel> ordersList = new List<OrderViewModel>();
                    // Drops rows with no fields and rows whose only field is blank, so trailing
                    // empty lines don't trip the column check.
                    List<string[]> lines =
                        reader.Lines()
                            .Where(x => x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();
                    List<string> check = new List<string>();
                    for (int i = 0; i < lines.Count; i++)
                    {
                        // Every row must have exactly six fields: account, type, symbol, amount,
                        // price and side. The first bad row records a single message and stops the
                        // scan, and the throw below aborts before any row is examined.
                        if (lines[i].Length != 6)
                        {
                            check.Add(ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe") + 6 +
                                      ResourcesHelper.GetResource("Res_ColumnData"));
                            break;
                        }
                    }

                    if (check.Count > 0)
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + "\r\n{0}",
                            string.Join("\r\n", check)));

                    // For each row, only the first failing check is reported; the checks after it
                    // are skipped.
                    foreach (string[] str in lines)
                    {
                        string[] tokens = str;
                        // A row is skipped without any error if its symbol is already in
                        // VirtualOrderList, or if an earlier accepted row has the same account,
                        // type and symbol. Rejected rows never enter ordersList, so a repeat of a
                        // rejected row is checked and reported again.
                        if (VirtualOrderList.FirstOrDefault(x => x.Symbol == tokens[2].Trim()) == null &&
                            ordersList.FirstOrDefault(x => x.Account == tokens[0].Trim() &&
                                                x.AcctType == tokens[1].Trim() &&
                                                x.Symbol == tokens[2].Trim()) == null)
                        {
                            OrderViewModel order = new OrderViewModel
                            {
                                Account = tokens[0].Trim(),
                                AcctType = tokens[1].Trim(),
                                Symbol = tokens[2].Trim(),
                                AmountValue = tokens[3].Trim().ToDouble(-1),
                                PriceValue = tokens[4].Trim().ToDouble(-1),
                                TradeSide = tokens[5].Trim()
                            };
                            
                            // Row numbers come from lines.IndexOf(tokens)+1. This is the 1-based
                            // position among the kept lines, matched by array reference, so blank
                            // lines dropped earlier aren't counted.
                            if (order.Account != FutureAccount.Item1 && order.Account != StockAccount.Item1)
                            {
                                    check.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") +
                                        "{0}行导入的账户有误，只能导入该条策略实例对应的期货或现货账户",
                                        lines.IndexOf(tokens) + 1));
                            }else if (!(order.Account == FutureAccount.Item1 && order.AcctType == FutureAccount.Item2) &&
                                      !(order.Account == StockAccount.Item1 && order.AcctType == StockAccount.Item2))
                            {
                                // The account must match its own type. For example, a row that has
                                // the future account with the stock account's type fails here.
                                check.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") +
                                    "{0}行导入的账户类型有误，只能导入该条策略实例对应的期货或现货账户类型", lines.IndexOf(tokens) + 1));

                            }
                            else if (order.AmountValue <= 0)
                            {
                                check.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行" +
                                                        ResourcesHelper.GetResource("Res_QuantityMustBeGreaterThat0"),
                                    lines.IndexOf(tokens) + 1));
                            }
                            else if (order.PriceValue <= 0)
                            {
                                check.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行" +
                                                        ResourcesHelper.GetResource("Res_PriceMustBeGreaterThan0"),
                                    lines.IndexOf(tokens) + 1));
                            }
                            else if (order.Symbol.IsNullOrEmptyOrWhiteSpace())
                            {
                                check.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行" +
                                                        ResourcesHelper.GetResource("Res_CodeCannotBeEmpty"), lines.IndexOf(tokens) + 1));
                            }
                            else if (order.TradeSide.IsNullOrEmptyOrWhiteSpace())
                            {
                                check.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行" +
                                                        ResourcesHelper.GetResource("Res_TradingDirectionCannotBeEmpty"),
                                    lines.IndexOf(tokens) + 1));
                            }
                            else
                            {
                                // The market-data lookup runs only after every plain field check
                                // has passed.
                                Commodity commodity = CATSBizManager.GetInstance()
                                    .GetCatsMDManager()
                                    .GetCommodity(order.Symbol);
                                if (commodity == null)
                                {
                                    check.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行" +
                                                            ResourcesHelper.GetResource("Res_IncorrectValueEnteredInCode"), lines.IndexOf(tokens) + 1));
                                }else if (order.AcctType == StockAccount.Item2 && order.TradeSide != "1" && order.TradeSide != "2")
                                {
                                    // Side codes depend on the account type: the stock type allows
                                    // "1" or "2", and the future type allows "FA", "FB", "FC" or
                                    // "FD". If both accounts share a type, the stock rule is
                                    // tested first, so a row with side "FA" fails.
                                    check.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行" +
                                                            ResourcesHelper.GetResource("Res_WrongDirection"),
                                        lines.IndexOf(tokens) + 1));
                                }
                                else if (order.AcctType == FutureAccount.Item2 && order.TradeSide != "FA" && order.TradeSide != "FB"
                                         && order.TradeSide != "FC" && order.TradeSide != "FD")
                                {
                                    check.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行" +
                                                            ResourcesHelper.GetResource("Res_WrongDirection"),
                                        lines.IndexOf(tokens) + 1));
                                }
                                else
                                {
                                    // Only a row that passes every check reaches ordersList.
                                    ordersList.Add(order);
                                }
                            }
                        }
                    }

                    if (check.Count > 0)
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + "\r\n{0}",
                            string.Join("\r\n", check)));

                    VirtualOrderList.AddRange(ordersList);
                }
            }
            catch (Exception ex)
            {
                // The message carries the whole list of row errors gathered in check.
                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }
    }
}
