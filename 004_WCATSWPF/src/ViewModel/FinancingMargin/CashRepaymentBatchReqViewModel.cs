/*
 * Lets the user review a list of margin-financing contracts and submit cash repayments for them,
 * either one request per contract or merged requests of up to twenty contracts. The constructor
 * totals the rows' repayment amounts into OccurBalance, which both enables RepayCommand and caps
 * how much the merged path sends. RepayCommand validates the rows, asks for confirmation, posts
 * requests through a TaskSpeedLimitProcessor and waits for all of them. It then reports counts and
 * error messages, and closes the window through CloseCommand when nothing failed. ShowView hosts
 * the view model in a modal window that closes when RequestClose is raised, and a separate CSV
 * entry class describes repayment rows with localized column names and a required-field check.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS;
using WCATSCS.Utils;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Helper;
using WCATSWPF.Utils;


namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// Each CsvEntry attribute names, by resource key, the display title of the entry set or of one
    /// column.
    /// </summary>
    [CsvEntry(displayNameKey = "Res_SharesRepayment")]
    public class CashInterestRepaymentCsvBatchReqEntry : BindableBase
    {
        protected string _Account;
        [CsvEntry(displayNameKey = "Res_Account")]
        public string Account
        {
            get { return _Account; }
            set { if (_Account != value) { _Account = value; OnPropertyChanged("Account"); } }
        }

        protected string _AcctType;
        [CsvEntry(displayNameKey = "Res_AccountType")]
        public string AcctType
        {
            get { return _AcctType; }
            set { if (_AcctType != value) { _AcctType = value; OnPropertyChanged("AcctType"); } }
        }

        protected string _FullSymbol = default(string);
        [CsvEntry(displayNameKey = "Res_StockCode_ZhengQuanDaiMa")]
        public string FullSymbol
        {
            get { return _FullSymbol; }
            set { if (_FullSymbol != value) { _FullSymbol = value; OnPropertyChanged("FullSymbol"); } }
        }

        protected string _compactId = default(string);
        [CsvEntry(displayNameKey = "Res_ContractNo")]
        public string CompactId
        {
            get { return _compactId; }
            set { if (_compactId != value) { _compactId = value; OnPropertyChanged("CompactId"); } }
        }

        protected double _rzcompactBalance = default(double);
        [CsvEntry(displayNameKey = "Res_MarginFinancingAmount")]
        public double RZCompactBalance
        {
            get { return _rzcompactBalance; }
            set { if (_rzcompactBalance != value) { _rzcompactBalance = value; OnPropertyChanged("RZCompactBalance"); } }
        }

        protected double _rzCompactFare = default(double);
        [CsvEntry(displayNameKey = "Res_HandlingFee_RongZiFeiYong")]
        public double RZCompactFare
        {
            get { return _rzCompactFare; }
            set { if (_rzCompactFare != value) { _rzCompactFare = value; OnPropertyChanged("RZCompactFare"); } }
        }

        protected double _rzCompactInterest = default(double);
        [CsvEntry(displayNameKey = "Res_Interest")]
        public double RZCompactInterest
        {
            get { return _rzCompactInterest; }
            set { if (_rzCompactInterest != value) { _rzCompactInterest = value; OnPropertyChanged("RZCompactInterest"); } }
        }

        protected double _occurBalance = default(double);
        [CsvEntry(displayNameKey = "Res_RepaymentAmount")]
        public double OccurBalance
        {
            get { return _occurBalance; }
            set { if (_occurBalance != value) { _occurBalance = value; OnPropertyChanged("OccurBalance"); } }
        }
        protected double _repaidInterest = default(double);
        [CsvEntry(displayNameKey = "Res_InterestPaid")]
        public double RepaidInterest
        {
            get { return _repaidInterest; }
            set { if (_repaidInterest != value) { _repaidInterest = value; OnPropertyChanged("RepaidInterest"); } }
        }
        protected double compactInterest;
        [CsvEntry(displayNameKey = "Res_Compact_Interest")]
        public double CompactInterest
        {
            get { return compactInterest; }
            set { if (compactInterest != value) { compactInterest = value; OnPropertyChanged("CompactInterest"); } }
        }
        protected double totalNeedPayBalance;

        [CsvEntry(displayNameKey = "Res_AmoutIsNeededToRepay")]
        public double TotalNeedPayBalance
        {
            get { return totalNeedPayBalance; }
            set { if (totalNeedPayBalance != value) { totalNeedPayBalance = value; OnPropertyChanged("TotalNeedPayBalance"); } }
        }
        public int Row { get; set; }
        /// <summary>
        /// Validates only the two account fields, throwing an Exception whose message is the
        /// localized resource text; null and empty strings both fail, while every numeric column
        /// may be left at zero.
        /// </summary>
        public void Check()
        {
            if (string.IsNullOrEmpty(Account))
            {
                throw new Exception(ResourcesHelper.GetResource("Res_AccountCannotBeEmpty"));
            }
            if (string.IsNullOrEmpty(AcctType))
            {
                throw new Exception(ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty_ZhangHuLeiXingBuNengWeiKong"));
            }
        }
    }
    /// <summary>
    /// Rows are held as CashRepaymentReq objects; the summed OccurBalance is computed once in the
    /// constructor, so later edits to a row's amount do not change the total.
    /// </summary>
    public class CashRepaymentBatchReqViewModel : CloseableViewModel
    {
        public BusyViewModel BusyViewModel { get { return _BusyViewModel; } set { if (_BusyViewModel != value) { _BusyViewModel = value; OnPropertyChanged("BusyViewModel"); } } }
        protected BusyViewModel _BusyViewModel = new BusyViewModel();//忙碌中的状态提示
        public bool IsPopup { get; private set; }//是否弹出窗口(通过直接下单的批量还款 弹出的窗口为true 不弹出为false)
        bool _IsSubmitting = false;
        public bool IsSubmitting
        {
            get { return _IsSubmitting; }
            set
            {
                if (_IsSubmitting != value)
                {
                    _IsSubmitting = value;
                    OnPropertyChanged("IsSubmitting");
                    // Posting InvalidateRequerySuggested through the application dispatcher makes
                    // WPF re-query CanExecute of bound commands on the UI thread, so buttons
                    // refresh after the flag changes even when the setter runs elsewhere.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }
        /// <summary>
        /// Total the user may repay; it starts as the sum of the rows and serves as the upper limit
        /// in the merged path of RepayCommand.
        /// </summary>
        double _OccurBalance = 0;
        public double OccurBalance
        {
            get { return _OccurBalance; }
            set { if (_OccurBalance != value) { _OccurBalance = value; OnPropertyChanged("OccurBalance"); } }
        }
        /// <summary>
        /// Maximum number of contracts merged into one request; it is also the chunk size used to
        /// count batches for the progress text.
        /// </summary>
        private int _ReqPerCount = 20;
        ICommand _RepayCommand;
        public ICommand RepayCommand
        {
            get
            {
                if (_RepayCommand == null)
                {
                    // Any exception thrown in this body, including the validation errors below, is
                    // caught at the end, which closes the busy indicator and shows the message.
                    _RepayCommand = new AsyncCommand<object>(async (param) =>
                    {
                        try
                        {
                            // Rejects the whole submission if any row has a zero or negative
                            // amount; e.g. rows C1 with 0 and C2 with -5 produce the localized
                            // message, then "0", a line break and "C1,C2".
                            var ns = Items.Where(p => p.OccurBalance <= 0).ToList();
                            if (ns.Count > 0)
                            {
                                throw new Exception(ResourcesHelper.GetResource("Res_TheRepaymentAmountMustBeGreaterThan", WordsType.xmlFormatCodeRaw) + "0" + Environment.NewLine + string.Join(",", ns.Select(p => p.CompactId)));
                            }
                            //A5增加全部现金还款和部分现金还款两种类型，需要A5做特殊处理 不能多批同时还款
                            if (Items.Count > 0 && WHelper.IsA5CreditAcct(Items.FirstOrDefault().AcctType))
                            {
                                // The first row's account type decides whether this check runs; a
                                // list holding both CompactSource "0" and "1" rows is refused,
                                // while lists with only one of the two values, or neither, pass.
                                var num1 = Items.Where(p => p.CompactSource == "0").Count();
                                if (num1 > 0)
                                {
                                    var num2 = Items.Where(p => p.CompactSource == "1").Count();
                                    if (num2 > 0)
                                        throw new Exception(ResourcesHelper.GetResource("Res_BatchSimultaneousReturnOfRegularAndSpecialContractsIsCurrentlyNotSupported"));
                                }
                            }
                            // Any answer but Yes returns before anything is sent or the busy
                            // indicator is shown.
                            if (MessageBoxResult.Yes != MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmToSubmitCashRepayment"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question)) return;
                            _BusyViewModel.Reset(null);
                            int index = 0;

                            // Snapshot of the current total, decremented as merged batches are
                            // posted.
                            var balance = OccurBalance;
                            var items = new List<CashRepaymentReq>();
                            // Works on a copy because the merged path removes sent rows with
                            // RemoveRange; the bound Items list itself keeps its rows.
                            CashRepaymentReq[] itemsArray = new CashRepaymentReq[Items.Count];
                            Items.CopyTo(itemsArray);
                            items = itemsArray.ToList();
                            // The first row's account type selects the path for every row.
                            var acctType = items[0].AcctType;
                            // SELREVEX accounts get one request per contract, sent as is. The balance
                            // cap does not apply on this path.
                            if (WHelper.IsSELREVEXCreditAcct(acctType))
                            {
                                #region 逐笔现金还款逻辑
                                List<TaskReturnValue<CashRepaymentReq>> listResult = new List<TaskReturnValue<CashRepaymentReq>>();
                                // Each posted tuple carries the request to send, the row to report
                                // back on failure, and its position for progress; on this path the
                                // first two are the same object.
                                var tasks = new TaskSpeedLimitProcessor<Tuple<CashRepaymentReq, CashRepaymentReq, int>>(async (task, obj) =>
                                {
                                    var req = obj.Item1;
                                    var origin = obj.Item2;
                                    var reqIndex = obj.Item3;
                                    var result = await FinancingSecuritiesRequestManage.DirectRepaymentReturnTask(req);
                                    result.Obj = origin;
                                    // Progress is position over row count, e.g. the fifth of eight
                                    // rows gives (4 + 1) / 8 and shows about 62.5%.
                                    _BusyViewModel.Text = $"{(((double)reqIndex + 1) / items.Count):P1}";
                                    listResult.Add(result);
                                });

                                // Null rows are not posted and do not advance the index.
                                foreach (var req in items)
                                {
                                    if (req != null)
                                    {
                                        tasks.Post(Tuple.Create(req, req, index));
                                        index++;
                                    }
                                }
                                // The rest of the handler waits here so that listResult holds
                                // every posted result before it is counted.
                                await tasks.WaitComplete(-1);
                                _BusyViewModel.Close();
                                var msgBuilder = new StringBuilder();

                                var listErr = listResult.Where(p => !p.IsSuccess).ToList();
                                // Counts rows: e.g. 10 rows with 3 failures report 7 submitted and
                                // 3 failed, followed by each failure message on its own line.
                                msgBuilder.AppendLine($"成功提交{items.Count - listErr.Count} 条，失败：{listErr.Count} 条");
                                msgBuilder.AppendLine();
                                foreach (var err in listErr)
                                {
                                    msgBuilder.AppendLine($"{err.Msg}");
                                }
                                MessageBoxUtils.WPFMessageBox.Show($"{msgBuilder}", ResourcesHelper.GetResource("Res_Remind"),showError:true);
                                // The window closes only when every request succeeded; otherwise
                                // only the failed rows stay on screen for another try.
                                if (listErr.Count == 0)
                                {
                                    CloseCommand.Execute(null);
                                }
                                else
                                {
                                    // result.Obj holds the original row, so the new list reuses
                                    // the same row objects, and assigning a new list raises the
                                    // Items change.
                                    Items = listErr.Select(p => p.Obj).ToList();
                                }
                                #endregion
                            }
                            else
                            {
                                #region 一般账户逻辑
                                // Ceiling of rows over batch size: 45 rows give 2 plus 1, so 3
                                // batches, while 40 rows give exactly 2.
                                int reqCount = (Items.Count % _ReqPerCount) == 0 ? (Items.Count / _ReqPerCount) : (Items.Count / _ReqPerCount) + 1;//需求数（按20个分组）
                                // An empty list would give 0; raising it to 1 keeps the progress
                                // divisor nonzero.
                                if (reqCount == 0)
                                {
                                    reqCount += 1;
                                }
                                List<TaskReturnValue<CashRepaymentReq>> listResult = new List<TaskReturnValue<CashRepaymentReq>>();
                                var tasks = new TaskSpeedLimitProcessor<Tuple<CashRepaymentReq, CashRepaymentReq, int>>(async (task, obj) =>
                                {
                                    var req = obj.Item1;
                                    var origin = obj.Item2;
                                    var reqIndex = obj.Item3;
                                    // GetBatchCashRepayment does not copy CashgroupProp, so for A5
                                    // accounts it is taken from the first entry of the working
                                    // list before sending.
                                    if (WHelper.IsA5CreditAcct(acctType))
                                    {
                                        req.CashgroupProp = items[0].CashgroupProp;
                                    }
                                    var result = await FinancingSecuritiesRequestManage.DirectRepaymentReturnTask(req);
                                    result.Obj = origin;
                                    // Progress here is batch position over batch count, e.g. the
                                    // second of three batches shows about 66.7%.
                                    _BusyViewModel.Text = $"{(((double)reqIndex + 1) / reqCount):P1}";
                                    listResult.Add(result);
                                });

                                // Each pass merges the first twenty remaining rows, or all of them
                                // when twenty or fewer remain, into one request with pay type "1",
                                // caps it by the remaining balance, posts it and drops those rows
                                // from the working list.
                                do
                                {
                                    //生成批量当前取出的计划委托
                                    var req = GetBatchCashRepayment(items.Count > _ReqPerCount ? items.Take(_ReqPerCount).ToList() : items, "1");

                                    // Once the limit is used up, later batches are never posted
                                    // and are not counted as sent.
                                    if (balance <= 0)
                                    {
                                        break;
                                    }
                                    else if (req.OccurBalance > balance)
                                    {
                                        //请求金额大于已有金额时，已有金额为剩余金额
                                        req.OccurBalance = balance;
                                    }
                                    // E.g. a balance of 1000 with batches of 800 and 500: the
                                    // first goes out whole, leaving 200; the second is cut to 200,
                                    // leaving 0; a third would hit the break above.
                                    balance -= req.OccurBalance;

                                    if (req != null)
                                    {
                                        tasks.Post(Tuple.Create(req, req, index));
                                        index++;
                                    }
                                    // Twenty or fewer rows left means this batch was the last one,
                                    // so the loop ends here rather than at the while test.
                                    if (items.Count > _ReqPerCount)
                                    {
                                        items.RemoveRange(0, _ReqPerCount);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                } while (items.Count() > 0);

                                await tasks.WaitComplete(-1);
                                _BusyViewModel.Close();
                                var msgBuilder = new StringBuilder();

                                var listErr = listResult.Where(p => !p.IsSuccess).ToList();
                                // Successes are the posted batches minus failures. Batches skipped
                                // because the limit ran out are not counted.
                                msgBuilder.AppendLine($"成功提交{index - listErr.Count} 批，失败：{listErr.Count} 批");
                                #endregion
                                msgBuilder.AppendLine();
                                foreach (var err in listErr)
                                {
                                    msgBuilder.AppendLine($"{err.Msg}");
                                }
                                MessageBoxUtils.WPFMessageBox.Show($"{msgBuilder}", ResourcesHelper.GetResource("Res_Remind"), showError: true);
                                // Unlike the per-contract path, a failure here leaves Items
                                // untouched, so the full original list stays on screen.
                                if (listErr.Count == 0)
                                {
                                    CloseCommand.Execute(null);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Also reached by the validation exceptions thrown before the busy
                            // indicator was reset; Close is called either way.
                            _BusyViewModel.Close();
                            MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
                        }
                    }, (param) =>
                    {
                        // The command is enabled only while the total is positive.
                        return OccurBalance > 0;
                    });
                } return _RepayCommand;
            }
        }


        /// <summary>
        /// 通过当前列表得到一个请求
        /// </summary>
        /// <param name="compacts"></param>
        /// <returns></returns>
        private CashRepaymentReq GetBatchCashRepayment(List<CashRepaymentReq> compacts, string payType)
        {
            // Returns null for a missing list or for more than twenty contracts; the loop above
            // passes at most twenty.
            if ((compacts == null || compacts.Count() > _ReqPerCount)) return null;
            CashRepaymentReq req = new CashRepaymentReq();
            // Sums the amounts and joins the contract ids. The account, type, repay-type and
            // money-type fields are overwritten on each pass, so the last contract's values win;
            // e.g. contracts A with 100 and B with 50 give CompactIdStr "A,B" and OccurBalance
            // 150.
            compacts.ForEach(x =>
            {
                req.CompactIdStr = req.CompactIdStr + x.CompactId + ",";
                req.OccurBalance += x.OccurBalance;
                req.Acct = x.Acct;
                req.AcctType = x.AcctType;

                req.PayType = payType;
                req.RePayTypeProp = x.RePayTypeProp;
                req.MoneyType = x.MoneyType;
            });
            // Removes the trailing comma left by the loop; an empty list yields an empty string
            // and a zero amount.
            req.CompactIdStr = req.CompactIdStr.TrimEnd(new char[] { ',' });
            return req;
        }

        ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    // Closes through CloseCommand and discards any exception; the command is
                    // always enabled.
                    _CancelCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            CloseCommand.Execute(null);
                        }
                        catch (Exception) { }
                    }, (param) =>
                    {
                        return true;
                    });
                } return _CancelCommand;
            }
        }
        /// <summary>
        /// The setter compares references, so only assigning a new list raises the change; adding
        /// or removing rows in place does not.
        /// </summary>
        protected List<CashRepaymentReq> _Items = new List<CashRepaymentReq>();
        public List<CashRepaymentReq> Items
        {
            get { return _Items; }
            set { if (_Items != value) { _Items = value; OnPropertyChanged("Items"); } }
        }
        bool _IsSELREVEXAcct = false;
        public bool IsSELREVEXAcct
        {
            get { return _IsSELREVEXAcct; }
            set { this.UpdateProperty(ref _IsSELREVEXAcct, value); }
        }
        /// <summary>
        /// isPopup is only stored in IsPopup; the SELREVEX flag and the starting total are both
        /// derived from the rows passed in.
        /// </summary>
        public CashRepaymentBatchReqViewModel(List<CashRepaymentReq> items, bool isPopup = false)
        {
            IsPopup = isPopup;
            Items = items;
            double totalNeedPayBalance = 0;
            if (Items != null)
            {
                // Only the first item decides the SELREVEX flag, so the list is assumed to hold one
                // account type.
                if (WHelper.IsSELREVEXCreditAcct(Items[0]?.AcctType))
                {
                    IsSELREVEXAcct = true;
                }
            }
            // OccurBalance starts as the sum of all row amounts; e.g. rows of 100, 200 and 0 give
            // 300, which enables RepayCommand and caps the merged path.
            items.ForEach(x =>
            {
                totalNeedPayBalance += x.OccurBalance;
            });
            OccurBalance = totalNeedPayBalance;
        }
        /// <summary>
        /// Opens a modal, non-resizable window of the given width and a fixed height of 560,
        /// centred on the main window; ShowDialog returns only once the window is closed.
        /// </summary>
        public static void ShowView(CashRepaymentBatchReqViewModel vm, int width, string title)
        {
            var window = new DefaultWindow
            {
                Title = title,
                Content = vm,
                Width = width,
                Height = 560,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                Owner = Application.Current.MainWindow
            };
            // Subscribing to RequestClose lets the view model close its own window, which ends
            // ShowDialog.
            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }
    }

    public class CashRepaymentBatchCsvReqViewModel : CashRepaymentBatchReqViewModel
    {
        /// <summary>
        /// Passes only the rows to the base constructor, so IsPopup stays false.
        /// </summary>
        public CashRepaymentBatchCsvReqViewModel(List<CashRepaymentReq> items) : base(items) { }
    }
}
