/*
 * Submits a batch of collateral-transfer rows held in Items. RepayCommand first rejects the whole
 * batch if any row has a quantity of zero or less, then asks for confirmation. It builds one
 * AssureSecurityTransferRequestViewModel per row and posts each one to a rate-limited processor.
 * Each processed row may first have its stock account and seat replaced by a lookup, is then
 * submitted, and its TaskReturnValue is collected with the row attached. After all posted work
 * completes, a summary of successes and failures is shown, and the window closes only if nothing
 * failed; CancelCommand just closes it.
 */
namespace WCATSWPF.ViewModel.FinancingMargin;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common.Commands;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Utils;
using WCATSWPF.Helper;

public class AssureSecurityTransferRequestBatchViewModel : CloseableViewModel
{
    private readonly AssureSecurityTransferViewModel _assureSecurityTransferViewModel;

    public AssureSecurityTransferRequestBatchViewModel(AssureSecurityTransferViewModel assureSecurityTransferViewModel)
    {
        this._assureSecurityTransferViewModel = assureSecurityTransferViewModel;
    }


    #region 属性
    /// <summary>
    /// RepayCommand reads this backing list directly, so the rows must be in place before the
    /// command runs. Assigning a different list raises a change notification, but edits inside the
    /// list do not.
    /// </summary>
    protected List<AssureSecurityTransferRequestCsvBatchEntry> _Items = new List<AssureSecurityTransferRequestCsvBatchEntry>();
    public List<AssureSecurityTransferRequestCsvBatchEntry> Items
    {
        get
        {
            return _Items;
        }
        set
        {
            if (this._Items != value)
            {
                _Items = value;
                OnPropertyChanged(nameof(Items));
            }
        }
    }

    /// <summary>
    /// Shared progress indicator: RepayCommand resets it before processing, writes the percentage
    /// into its Text, and closes it on both the normal path and the error path.
    /// </summary>
    protected BusyViewModel _BusyViewModel = new BusyViewModel();
    public BusyViewModel BusyViewModel
    {
        get
        {
            return _BusyViewModel;
        }
        set
        {
            if (this._BusyViewModel != value)
            {
                _BusyViewModel = value;
                OnPropertyChanged(nameof(BusyViewModel));
            }
        }
    }
    #endregion

    #region 命令
    ICommand _RepayCommand;
    public ICommand RepayCommand
    {
        get
        {
            if (_RepayCommand == null)
            {
                // Created once on first read and cached, so every binding gets the same command
                // instance; the can-execute predicate always returns true.
                _RepayCommand = new WCATSWPF.Common.Commands.AsyncCommand<object>(async (object param) =>
                {
                    try
                    {
                        // Validation runs before confirmation, so a batch with any quantity at or
                        // below zero is rejected whole and nothing is submitted.
                        var errItems = _Items.Where(p => p.EntrustAmount <= 0).ToList();
                        if (errItems.Count > 0)
                        {
                            // The message is the resource text followed by the digit 0, a line
                            // break and the offending symbols joined by commas; for example, rows
                            // AAA (-5) and BBB (0) give "...0" and then "AAA,BBB". The catch below
                            // shows it.
                            throw new Exception(ResourcesHelper.GetResource("Res_TheTransferQuantityOfCollateralMustBeGreaterThan", WordsType.Sentence) + 0 + Environment.NewLine
                                + string.Join(",", errItems.Select(p => p.Symbol)));
                        }


                        // Any answer other than Yes ends the command before the busy indicator is
                        // touched, so there is nothing to close.
                        if (MessageBoxResult.Yes != MessageBoxUtils.WPFMessageBox.Show(
                                       ResourcesHelper.GetResource("Res_ConfirmToSubmitCollateralTransfer")
                                       , ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question))
                        {
                            return;
                        }


                        BusyViewModel.Reset();
                        var retList = new List<TaskReturnValue<AssureSecurityTransferRequestCsvBatchEntry>>();
                        // Each posted tuple carries the request, its source row and the row index;
                        // the index only drives the progress text.
                        TaskSpeedLimitProcessor<Tuple<AssureSecurityTransferRequestViewModel, AssureSecurityTransferRequestCsvBatchEntry, int>> processorAsync =
                     new TaskSpeedLimitProcessor<Tuple<AssureSecurityTransferRequestViewModel, AssureSecurityTransferRequestCsvBatchEntry, int>>(async (task, obj) =>
                     {
                         var p = obj.Item1;
                         var item = obj.Item2;
                         var i = obj.Item3;
                         // For A5 credit accounts, the stock account and seat number are replaced
                         // by a lookup before submission. If the lookup returns a non-zero code, a
                         // failed result is recorded for the row and the row is not submitted.
                         if (WHelper.IsA5CreditAcct(p.AccountType))
                         {
                             //当账户类型为A5，则先根据股东人账户查询真正对应的普通账户，两融账户没有普通账户。
                             CATSBizManager_CSharp.CRetVal<CATSBizManager_CSharp.StockSeatInfo> retVal2 = await CATSAwaitAdapter.GetStockSeatInfo(p.StockAccountType, p.StockAccount, p.Symbol);
                             if (retVal2.nRetCode != 0)
                             {
                                 retList.Add(new TaskReturnValue<AssureSecurityTransferRequestCsvBatchEntry>()
                                 {
                                     IsSuccess = false,
                                     Msg = "GetStockSeatInfo failed: " + retVal2.nRetCode + ", " + retVal2.sErrorMsg,
                                     Obj = item
                                 });
                                 // Progress comes from the row's index, not from a count of
                                 // finished rows: index 2 of 8 rows gives 3/8 = 0.375, which
                                 // format P1 shows as about 37.5 %.
                                 this.BusyViewModel.Text = $"{((i + 1.00) / _Items.Count):P1}";
                                 return;
                             }
                             p.StockAccount = retVal2.retVal.stockAcct;
                             p.SeatNo = retVal2.retVal.seatNo;
                         }
                         // The returned result gets the source row attached, so the summary can
                         // report the row's symbol on failure.
                         var retVal1 = await FinancingSecuritiesRequestManage.AssureSecurityTransferTask(p);

                         retVal1.Obj = item;
                         this.BusyViewModel.Text = $"{((i + 1.00) / _Items.Count):P1}";
                         retList.Add(retVal1);
                     }, 1000, 5); //CATS限流
                        // Builds one request per row from the row's fields. EntrustBs is the
                        // TransferType's numeric value as text, which is the form EntrustBSText
                        // decodes for "1" and "2".
                        for (int i = 0; i < _Items.Count; i++)
                        {
                            var item = _Items[i];
                            var p = new AssureSecurityTransferRequestViewModel
                            {
                                Symbol = item.Symbol,
                                EntrustAmount = item.EntrustAmount,
                                EntrustBs = ((int)item.TransferType).ToString()
                            };

                            p.StockAccount = item.StockAccount;
                            p.StockAccountType = item.StockAccountType;
                            p.Account = item.Account;
                            p.AccountType = item.AcctType;

                            processorAsync.Post(Tuple.Create(p, item, i));
                        }
                        // Waits for the posted work before retList is read, so the summary counts
                        // the results of every finished row.
                        await processorAsync.WaitComplete(-1);

                        this.BusyViewModel.Close();
                        var sb = new StringBuilder();
                        var errList = retList.Where(p => !p.IsSuccess).ToList();
                        // The success count is total results minus failures; for example, 10
                        // results with 2 failures report 8 succeeded and 2 failed.
                        sb.AppendLine($"{ResourcesHelper.GetResource("Res_SubmittedSuccessfully", WordsType.SentenceWithSpace)}{retList.Count - errList.Count} {ResourcesHelper.GetResource("Res_Failed_TiaoShiBai", WordsType.SentenceWithSpace)}{errList.Count} {ResourcesHelper.GetResource("Res_Item_Tiao")}");
                        sb.AppendLine();
                        // Each failure line pairs the row's symbol with the message from the
                        // lookup or from the submission.
                        foreach (var item in errList)
                        {
                            sb.AppendLine($"{item.Obj.Symbol}：{item.Msg}");
                        }
                        MessageBoxUtils.WPFMessageBox.Show(sb.ToString(), ResourcesHelper.GetResource("Res_Remind"));
                        // If anything failed, the window stays open after the summary.
                        if (errList.Count == 0)
                        {
                            this.CloseCommand.Execute(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception, including the quantity check above, closes the busy
                        // indicator and shows only the exception message.
                        BusyViewModel.Close();
                        MessageBoxUtils.WPFMessageBox.Show((ex.Message));
                    }
                }, (object param) => true);
            }
            return _RepayCommand;
        }
    }
    ICommand _CancelCommand;
    public ICommand CancelCommand
    {
        get
        {
            if (_CancelCommand == null)
            {
                // Cancel only closes the view; any exception raised while closing is ignored.
                _CancelCommand = new RelayCommand(param =>
                {
                    try
                    {
                        this.CloseCommand.Execute(null);
                    }
                    catch (Exception)
                    {
                    }
                }, param => true);
            }
            return _CancelCommand;
        }
    }
    #endregion
}
