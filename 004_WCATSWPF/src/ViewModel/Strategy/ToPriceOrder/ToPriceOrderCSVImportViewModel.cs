/*
 * Imports a CSV file of price-triggered order definitions for one strategy subtype and submits or
 * starts them in bulk; a static command also writes the unfilled remainder of running instances
 * back out as CSV rows. Setting FileName, directly or through SwitchFile's dialog, runs LoadFile.
 * LoadFile checks column counts, parses every row with the layout chosen by Obj.StrategeSubType,
 * and either publishes the whole list in Items or puts one combined message in ErrorMsg. Do will
 * not run while ErrorMsg is non-empty; otherwise it awaits each item in order and then closes the
 * window. The export path (GetLines and AddParam) writes the leading columns in the same order the
 * import reads them, so a layout change must be made on both sides.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    /// <summary>
    /// Holds the import state for one strategy category: the chosen path, the last load error and
    /// the parsed rows. The CloseCommand inherited from CloseableViewModel is executed by Do once
    /// every row has been submitted, and it is also run on each row's parameter view model after
    /// parsing.
    /// </summary>
    public class ToPriceOrderCSVImportViewModel : CloseableViewModel
    {
        private string _FileName;
        public string FileName
        {
            get { return _FileName; }
            set
            {
                // The store, the notification and the reload happen only when the path actually
                // changes. Assigning the same path again does not re-read the file, so
                // LoadFileCommand is how an edited file gets reloaded.
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged("FileName");
                    // LoadFile runs synchronously inside the setter and reads Obj.StrategeSubType,
                    // so Obj must already be set when FileName is assigned. The constructor takes
                    // care of that.
                    LoadFile();
                }
            }
        }

        private string _ErrorMsg;
        /// <summary>
        /// Empty after a successful load and set to the exception message after a failed one. Do
        /// treats any non-empty value as a reason to refuse submission. Its initial null passes the
        /// same string.IsNullOrEmpty test as an empty string.
        /// </summary>
        public string ErrorMsg
        {
            get { return _ErrorMsg; }
            set
            {
                if (_ErrorMsg != value)
                {
                    _ErrorMsg = value;
                    OnPropertyChanged("ErrorMsg");
                }
            }
        }

        protected List<ToPriceOrderAddViewModel> _Items;
        /// <summary>
        /// Replaced only when a load parses every row without error and yields at least one row. A
        /// failed load leaves the previous list in place while ErrorMsg describes the failure. The
        /// setter compares references, and each load builds a new list, so every successful load
        /// raises the change notification.
        /// </summary>
        public List<ToPriceOrderAddViewModel> Items
        {
            get { return _Items; }
            set
            {
                if (_Items != value)
                {
                    _Items = value;
                    OnPropertyChanged("Items");
                }
            }
        }

        /// <summary>
        /// Parses the current file into ToPriceOrderAddViewModel rows for Obj.StrategeSubType.
        /// Every failure is funnelled to the outer catch: a missing file, a bad column count, the
        /// aggregated per-row report, an empty result or a missing dictionary entry. That catch
        /// logs the message and stores it in ErrorMsg, so no exception leaves this method to the
        /// setter or the command that called it.
        /// </summary>
        private void LoadFile()
        {
            try
            {
                // Clearing the message first means a successful reload removes a stale error from
                // an earlier attempt, which in turn re-enables Do.
                ErrorMsg = string.Empty;

                // A null, empty or non-existent path fails before the reader is opened. The
                // message is the resource text followed by the path.
                if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName))
                    throw new Exception(Res.Res_FileDoesNotExist + FileName);

                var items = new List<ToPriceOrderAddViewModel>();
                // The reader is built with ',' as the field separator and '"' as the quote
                // character. The using block disposes it on normal exit and when any of the
                // exceptions below are thrown inside it.
                using (var csv = new CSVReader(FileName, ',', '"', true))
                {
                    // Rows with no fields are dropped, and so are rows whose single field is empty
                    // or whitespace after Trim, so trailing blank lines do not become parse
                    // errors. A row such as ",," has three empty fields and is kept. ToList
                    // materialises the rows so they can be indexed and walked twice, once by the
                    // column check and once by parsing.
                    var lines = csv.Lines().Where(x => x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();

                    // The four target-profit and target-loss subtypes check column counts inline
                    // and accept an optional tail of four replace-order columns. Every other
                    // subtype goes to the else branch, which uses a different column check and has
                    // no replace-order columns.
                    if (Obj.StrategeSubType == DJXDStrategeSubType.ZZZY ||
                        Obj.StrategeSubType == DJXDStrategeSubType.XQZY ||
                        Obj.StrategeSubType == DJXDStrategeSubType.DZZS ||
                        Obj.StrategeSubType == DJXDStrategeSubType.ZZZS)
                    {
                        #region
                        // defs is used only to append the expected column descriptions to the
                        // column-count error, so the user sees which columns the file should
                        // contain.
                        CsvEntryAttribute[] defs = Helpers.GetCsvEntries(new Type[] { typeof(ToPriceOrderAddViewModel), StrategeSubType2ModelTypeDic[Obj.StrategeSubType] });
                        var min = 0;
                        var max = 0;
                        // min is the column count without the optional replace-order tail, and max
                        // is the count with it. ZZZY, DZZS and ZZZS rows need 10 fields: account
                        // type, account, monitored symbol, monitor type, monitor value, trade
                        // symbol, side, amount, price type and price. XQZY adds a diff type and a
                        // diff value, which gives 12 and 16.
                        if (Obj.StrategeSubType == DJXDStrategeSubType.ZZZY ||
                            Obj.StrategeSubType == DJXDStrategeSubType.DZZS ||
                            Obj.StrategeSubType == DJXDStrategeSubType.ZZZS)
                        {
                            min = 10;
                            max = 14;
                        }
                        else if (Obj.StrategeSubType == DJXDStrategeSubType.XQZY)
                        {
                            min = 12;
                            max = 16;
                        }
                        //检查 数据的列数是否匹配
                        var ErrorLines = new List<string>();
                        for (var i = 0; i < lines.Count; i++)
                        {
                            var lineItems = lines[i];
                            // A row fails when it is shorter than max and not exactly min. For
                            // ZZZY (10/14), 10 fields pass, 11 to 13 fail and 14 pass. Rows longer
                            // than 14 also pass, and only the first 14 fields are read. The break
                            // stops at the first bad row, so at most one message is produced, and
                            // it carries no row number.
                            if (lineItems.Length != min && lineItems.Length < max)
                            {
                                ErrorLines.Add($"{Res.Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe}{max}{Res.Res_ColumnDataTheFirstRowIsHeader}");
                                break;
                            }
                        }

                        if (ErrorLines.Count > 0)
                        {
                            // The appended column list has the form "[first]  [second]  ...",
                            // using each entry's Description when it is present and its Name
                            // otherwise, joined by two spaces.
                            throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" +
                                $"{string.Join("\r\n", ErrorLines)}\r\n" +
                                $"\r\n{string.Join("  ", defs.Select(p => "[" + (p.Description ?? p.Name) + "]"))}");
                        }
                        #endregion

                        // ZZZY layout: 0 account type, 1 account, 2 monitored symbol, 3 monitor
                        // type 0 to 4, 4 monitor value, 5 trade symbol, 6 side, 7 amount, 8 price
                        // type, 9 price or price difference. Optional columns 10 to 13 hold the
                        // replace price type, the replace price or difference, the auto-cancel
                        // seconds and the maximum replace count.
                        if (Obj.StrategeSubType == DJXDStrategeSubType.ZZZY)
                        {
                            // One message is collected per failing row and the loop moves on to
                            // the next row. The user therefore sees every bad row of the file at
                            // once rather than only the first.
                            var errlines = new List<string>();
                            for (var i = 0; i < lines.Count; i++)
                            {
                                var item = lines[i];
                                // Row is 1-based over the rows that survived the blank-row filter,
                                // so removed blank lines are not counted.
                                var row = i + 1;
                                try
                                {
                                    // A new add view model is created per row in Add mode. If its
                                    // ParamViewModel is not of the expected type, the cast throws
                                    // InvalidCastException, which fails this row like any parse
                                    // error.
                                    var line = new ToPriceOrderAddViewModel(Obj.StrategeSubType, OprationTypeEnum.Add);
                                    var param = (ToTargetProfitRiseParamViewModel)line.ParamViewModel;
                                    var jj = 0;
                                    line.Row = row;
                                    line.AcctType = item[jj++].Trim();
                                    line.Acct = item[jj++].Trim();
                                    // The account must pass CATSAccountInfoAdapter.IsAccountValide
                                    // for its type before SetAccount runs. Otherwise the row fails
                                    // with the account in the message and no further columns are
                                    // read.
                                    if(!CATSAccountInfoAdapter.IsAccountValide(line.Acct, line.AcctType))
                                    {
                                        throw new Exception($"{Res.Res_Account}{line.Acct}{Res.Res_NotLoggedIn}");
                                    }
                                    line.SetAccount(line.Acct, line.AcctType);
                                    // The finally executes the parameter view model's CloseCommand
                                    // whether parsing succeeds or throws. items.Add comes after
                                    // the finally, so a failed row is closed but never added.
                                    try
                                    {
                                        param.MoniterSymbolFull = item[jj++].Trim();
                                        // Convert.ToInt32 on the trimmed text throws
                                        // FormatException for empty or non-numeric text and
                                        // OverflowException for values outside the int range.
                                        // Either one fails the row through the catch below.
                                        param.MonitorType = Convert.ToInt32(item[jj++].Trim());
                                        // All five monitor-price flags are cleared before the
                                        // switch. The switch then sets only the flag that matches
                                        // MonitorType, whatever defaults the new parameter view
                                        // model started with.
                                        param.IsSpecifiedPrice = false;
                                        param.IsOpenPrice = false;
                                        param.IsLastClosePrice = false;
                                        param.IsUpChargeAbsolute = false;
                                        param.IsUpChargePercent = false;
                                        // Every valid case consumes column 4, so the trade columns
                                        // start at index 5. Types 0, 3 and 4 parse it as a double;
                                        // types 1 and 2 skip it with jj++, and GetLines writes an
                                        // empty string there for them. Type 0 stores the value as
                                        // MonitorPrice, and types 3 and 4 both store it in
                                        // UpOverPrecent. Values outside 0 to 4 go to
                                        // Helpers.ThrowValues together with the resource text
                                        // listing the allowed values.
                                        switch (param.MonitorType)
                                        {
                                            case 0:
                                                param.IsSpecifiedPrice = true;
                                                param.MonitorPrice = Convert.ToDouble(item[jj++].Trim());
                                                break;
                                            case 1:
                                                param.IsOpenPrice = true;
                                                jj++;
                                                break;
                                            case 2:
                                                param.IsLastClosePrice = true;
                                                jj++;
                                                break;
                                            case 3:
                                                param.IsUpChargeAbsolute = true;
                                                param.UpOverPrecent = Convert.ToDouble(item[jj++].Trim());
                                                break;
                                            case 4:
                                                param.IsUpChargePercent = true;
                                                param.UpOverPrecent = Convert.ToDouble(item[jj++].Trim());
                                                break;
                                            default:
                                                Helpers.ThrowValues(Res.Res_MonitoringPriceType, param.MonitorType, Res.Res_SpecifiedPrice0CurrentOffer1YesterdayPrice2AboveCostPriceYuan3);
                                                break;
                                        }
                                        // From here on the columns are the trade order itself:
                                        // symbol, side, amount, price type and price.
                                        line.Symbol = item[jj++].Trim();
                                        // CheckTradeSide checks the side code against the set
                                        // allowed for this account type and returns it unchanged.
                                        // This is why AcctType must be assigned before this line.
                                        line.TradeSide = CheckTradeSide(line.AcctType, item[jj++].Trim());
                                        line.TradeAmount = Convert.ToInt32(item[jj++].Trim());
                                        // TradePriceType is assigned before
                                        // TradePriceTextBoxVisible is read, and that property
                                        // decides what the next column means. When it is true the
                                        // text is kept unparsed as TradePrice; otherwise the text
                                        // must parse as a double and is stored as
                                        // TradePriceDiffValue.
                                        line.TradePriceType = CheckTradePriceType(item[jj++].Trim());
                                        if (line.TradePriceTextBoxVisible)
                                        {
                                            line.TradePrice = item[jj++].Trim();
                                        }
                                        else
                                        {
                                            line.TradePriceDiffValue = Convert.ToDouble(item[jj++].Trim());
                                        }
                                        // The replace-order columns are read only for rows with at
                                        // least 14 fields. A 10-field row leaves the replace
                                        // settings at whatever the new line view model already
                                        // holds.
                                        if (item.Length >= 14)
                                        {
                                            // The replace price type passes through the same check
                                            // as the trade price type. ReplacePriceTextBoxVisible
                                            // then decides whether column 11 is kept as text or
                                            // parsed as a difference.
                                            line.ReplacePriceType = CheckTradePriceType(item[jj++].Trim());
                                            if (line.ReplacePriceTextBoxVisible)
                                            {
                                                line.ReplacePrice = item[jj++].Trim();
                                            }
                                            else
                                            {
                                                line.ReplacePriceDiffValue = Convert.ToDouble(item[jj++].Trim());
                                            }

                                            // These two columns are read through the ToInt
                                            // extension with -1 passed in, rather than
                                            // Convert.ToInt32 as used for the other integer
                                            // columns.
                                            line.AutoCancelSec = item[jj++].Trim().ToInt(-1);
                                            line.ReplaceMaxCount = item[jj++].Trim().ToInt(-1);
                                        }
                                        // TrySetInstance runs only after every column has been
                                        // assigned. It is still inside both try blocks, so a
                                        // failure here fails the row and still closes the
                                        // parameter view model.
                                        line.TrySetInstance();
                                    }
                                    finally
                                    {
                                        param.CloseCommand.Execute(null);
                                    }
                                    items.Add(line);
                                }
                                catch (Exception err)
                                {
                                    // The message uses row + 1, one more than Row. The first data
                                    // row (i = 0, Row = 1) is reported as line[2].
                                    errlines.Add($"line[{(row + 1)}] {Res.Res_Error_ChuCuo}{err.Message}");
                                }
                            }
                            // Any row error discards the whole list. Rows parsed successfully are
                            // not published, and Items keeps its previous value.
                            if (errlines.Count > 0)
                            {
                                throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" + string.Join("\r\n", errlines));
                            }
                            // With no row errors, an empty list can only mean that no rows
                            // survived the blank-row filter.
                            if (items.Count == 0)
                            {
                                throw new Exception(Res.Res_CSVHasNoData);
                            }
                            Items = items;
                        }
                        else if (Obj.StrategeSubType == DJXDStrategeSubType.XQZY)
                        {
                            // XQZY layout: 0 account type, 1 account, 2 monitored symbol, 3
                            // monitor type 0 to 4, 4 monitor value, 5 diff type 1 or 2, 6 diff
                            // value, 7 trade symbol, 8 side, 9 amount, 10 price type, 11 price or
                            // difference. Optional columns 12 to 15 hold the replace-order
                            // settings.
                            var errlines = new List<string>();
                            for (var i = 0; i < lines.Count; i++)
                            {
                                var item = lines[i];
                                var row = i + 1;
                                try
                                {
                                    var line = new ToPriceOrderAddViewModel(Obj.StrategeSubType, OprationTypeEnum.Add);
                                    var param = (ToTargetProfitHighStopParamViewModel)line.ParamViewModel;
                                    var j = 0;
                                    line.Row = row;
                                    line.AcctType = item[j++].Trim();
                                    line.Acct = item[j++].Trim();
                                    if(!CATSAccountInfoAdapter.IsAccountValide(line.Acct, line.AcctType))
                                    {
                                        throw new Exception($"{Res.Res_Account}{line.Acct}{Res.Res_NotLoggedIn}");
                                    }
                                    line.SetAccount(line.Acct, line.AcctType);
                                    try
                                    {
                                        param.MoniterSymbolFull = item[j++].Trim();
                                        param.MonitorType = Convert.ToInt32(item[j++].Trim());
                                        param.IsSpecifiedPrice = false;
                                        param.IsOpenPrice = false;
                                        param.IsLastClosePrice = false;
                                        param.IsUpChargeAbsolute = false;
                                        param.IsUpChargePercent = false;
                                        // This is the same five-way switch as ZZZY, except that
                                        // types 3 and 4 store column 4 in MonitorPriceDiffValue.
                                        // Types 1 and 2 still skip the column so that column 5 is
                                        // the diff type.
                                        switch (param.MonitorType)
                                        {
                                            case 0:
                                                param.IsSpecifiedPrice = true;
                                                param.MonitorPrice = Convert.ToDouble(item[j++].Trim());
                                                break;
                                            case 1:
                                                param.IsOpenPrice = true;
                                                j++;
                                                break;
                                            case 2:
                                                param.IsLastClosePrice = true;
                                                j++;
                                                break;
                                            case 3:
                                                param.IsUpChargeAbsolute = true;
                                                param.MonitorPriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                                break;
                                            case 4:
                                                param.IsUpChargePercent = true;
                                                param.MonitorPriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                                break;
                                            default:
                                                Helpers.ThrowValues(Res.Res_MonitoringPriceType, param.MonitorType, Res.Res_SpecifiedPrice0CurrentOffer1YesterdayPrice2AboveCostPriceYuan3);
                                                break;
                                        }
                                        // CheckMonitorPrice2DiffType accepts only 1 or 2, and its
                                        // int result is stored as text. MonitorDiffPriceType is
                                        // read right after that assignment: column 6 goes to
                                        // UpOverAbsolute when it reads as PRICE_DIFF_TYPE_ABS and
                                        // to UpOverPrecent otherwise.
                                        param.MonitorPrice2DiffType = CheckMonitorPrice2DiffType(Convert.ToInt32(item[j++].Trim())).ToString();
                                        if (param.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                                        {
                                            param.UpOverAbsolute = Convert.ToDouble(item[j++].Trim());
                                        }
                                        else
                                        {
                                            param.UpOverPrecent = Convert.ToDouble(item[j++].Trim());
                                        }

                                        line.Symbol = item[j++].Trim();
                                        line.TradeSide = CheckTradeSide(line.AcctType, item[j++].Trim());
                                        line.TradeAmount = Convert.ToInt32(item[j++].Trim());
                                        line.TradePriceType = CheckTradePriceType(item[j++].Trim());
                                        if (line.TradePriceTextBoxVisible)
                                        {
                                            line.TradePrice = item[j++].Trim();
                                        }
                                        else
                                        {
                                            line.TradePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                        }
                                        // With 16 or more fields, columns 12 to 15 hold the
                                        // replace price type, the replace price or difference, the
                                        // auto-cancel seconds and the maximum replace count, read
                                        // in the same order as for ZZZY.
                                        if (item.Length >= 16)
                                        {
                                            line.ReplacePriceType = CheckTradePriceType(item[j++].Trim());
                                            if (line.ReplacePriceTextBoxVisible)
                                            {
                                                line.ReplacePrice = item[j++].Trim();
                                            }
                                            else
                                            {
                                                line.ReplacePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                            }

                                            line.AutoCancelSec = item[j++].Trim().ToInt(-1);
                                            line.ReplaceMaxCount = item[j++].Trim().ToInt(-1);
                                        }
                                        line.TrySetInstance();
                                    }
                                    finally
                                    {
                                        param.CloseCommand.Execute(null);
                                    }
                                    items.Add(line);
                                }
                                catch (Exception err)
                                {
                                    errlines.Add($"line[{(row + 1)}] {Res.Res_Error_ChuCuo}{err.Message}");
                                }
                            }
                            if (errlines.Count > 0)
                            {
                                throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" + string.Join("\r\n", errlines));
                            }
                            if (items.Count == 0)
                            {
                                throw new Exception(Res.Res_CSVHasNoData);
                            }
                            Items = items;
                        }
                        else if (Obj.StrategeSubType == DJXDStrategeSubType.ZZZS)
                        {
                            // ZZZS has the 10/14 layout, but its monitor type in column 3 takes
                            // only two values. 0 reads column 4 as an absolute difference into
                            // UpOverAbsolution, and 1 reads it as a percentage into UpOverPrecent.
                            // Any other value goes to Helpers.ThrowValues with the trigger-type
                            // resource text.
                            var errlines = new List<string>();
                            for (var i = 0; i < lines.Count; i++)
                            {
                                var item = lines[i];
                                var row = i + 1;
                                try
                                {
                                    var line = new ToPriceOrderAddViewModel(Obj.StrategeSubType, OprationTypeEnum.Add);
                                    var param = (ToTargetLossHighPointParamViewModel)line.ParamViewModel;
                                    var j = 0;
                                    line.Row = row;
                                    line.AcctType = item[j++].Trim();
                                    line.Acct = item[j++].Trim();
                                    if(!CATSAccountInfoAdapter.IsAccountValide(line.Acct, line.AcctType))
                                    {
                                        throw new Exception($"{Res.Res_Account}{line.Acct}{Res.Res_NotLoggedIn}");
                                    }
                                    line.SetAccount(line.Acct, line.AcctType);
                                    try
                                    {
                                        param.MoniterSymbolFull = item[j++].Trim();
                                        param.MonitorType = Convert.ToInt32(item[j++].Trim());
                                        // Both difference flags are cleared first, so only the
                                        // branch taken below leaves one of them set.
                                        param.IsMonitorDiffTypeAbsolute = false;
                                        param.IsMonitorDiffTypePercent = false;
                                        if (param.MonitorType == 0)
                                        {
                                            param.IsMonitorDiffTypeAbsolute = true;
                                            param.UpOverAbsolution = Convert.ToDouble(item[j++].Trim());
                                        }
                                        else if (param.MonitorType == 1)
                                        {
                                            param.IsMonitorDiffTypePercent = true;
                                            param.UpOverPrecent = Convert.ToDouble(item[j++].Trim());
                                        }
                                        else
                                        {
                                            Helpers.ThrowValues(Res.Res_TriggerType, param.MonitorType, Res.Res_MonitoringAmount0MonitoringQuantity1);
                                        }

                                        line.Symbol = item[j++].Trim();
                                        line.TradeSide = CheckTradeSide(line.AcctType, item[j++].Trim());
                                        line.TradeAmount = Convert.ToInt32(item[j++].Trim());
                                        line.TradePriceType = CheckTradePriceType(item[j++].Trim());
                                        if (line.TradePriceTextBoxVisible)
                                        {
                                            line.TradePrice = item[j++].Trim();
                                        }
                                        else
                                        {
                                            line.TradePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                        }
                                        // As for ZZZY, the replace-order tail in columns 10 to 13
                                        // is read only when the row has at least 14 fields.
                                        if (item.Length >= 14)
                                        {
                                            line.ReplacePriceType = CheckTradePriceType(item[j++].Trim());
                                            if (line.ReplacePriceTextBoxVisible)
                                            {
                                                line.ReplacePrice = item[j++].Trim();
                                            }
                                            else
                                            {
                                                line.ReplacePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                            }

                                            line.AutoCancelSec = item[j++].Trim().ToInt(-1);
                                            line.ReplaceMaxCount = item[j++].Trim().ToInt(-1);
                                        }
                                        line.TrySetInstance();
                                    }
                                    finally
                                    {
                                        param.CloseCommand.Execute(null);
                                    }
                                    items.Add(line);
                                }
                                catch (Exception err)
                                {
                                    errlines.Add($"line[{(row + 1)}] {Res.Res_Error_ChuCuo}{err.Message}");
                                }
                            }
                            if (errlines.Count > 0)
                            {
                                throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" + string.Join("\r\n", errlines));
                            }
                            if (items.Count == 0)
                            {
                                throw new Exception(Res.Res_CSVHasNoData);
                            }
                            Items = items;
                        }
                        else if (Obj.StrategeSubType == DJXDStrategeSubType.DZZS)
                        {
                            // DZZS uses exactly the ZZZY column layout and monitor-type codes 0 to
                            // 4. Type 0 stores MonitorPrice, types 3 and 4 store UpOverPrecent,
                            // and types 1 and 2 skip column 4.
                            var errlines = new List<string>();
                            for (var i = 0; i < lines.Count; i++)
                            {
                                var item = lines[i];
                                var row = i + 1;
                                try
                                {
                                    var line = new ToPriceOrderAddViewModel(Obj.StrategeSubType, OprationTypeEnum.Add);
                                    var param = (ToTargetLossDropParamViewModel)line.ParamViewModel;
                                    var j = 0;
                                    line.Row = row;
                                    line.AcctType = item[j++].Trim();
                                    line.Acct = item[j++].Trim();
                                    if(!CATSAccountInfoAdapter.IsAccountValide(line.Acct, line.AcctType))
                                    {
                                        throw new Exception($"{Res.Res_Account}{line.Acct}{Res.Res_NotLoggedIn}");
                                    }
                                    line.SetAccount(line.Acct, line.AcctType);
                                    try
                                    {
                                        param.MoniterSymbolFull = item[j++].Trim();
                                        param.MonitorType = Convert.ToInt32(item[j++].Trim());
                                        param.IsSpecifiedPrice = false;
                                        param.IsOpenPrice = false;
                                        param.IsLastClosePrice = false;
                                        param.IsUpChargeAbsolute = false;
                                        param.IsUpChargePercent = false;
                                        switch (param.MonitorType)
                                        {
                                            case 0:
                                                param.IsSpecifiedPrice = true;
                                                param.MonitorPrice = Convert.ToDouble(item[j++].Trim());
                                                break;
                                            case 1:
                                                param.IsOpenPrice = true;
                                                j++;
                                                break;
                                            case 2:
                                                param.IsLastClosePrice = true;
                                                j++;
                                                break;
                                            case 3:
                                                param.IsUpChargeAbsolute = true;
                                                param.UpOverPrecent = Convert.ToDouble(item[j++].Trim());
                                                break;
                                            case 4:
                                                param.IsUpChargePercent = true;
                                                param.UpOverPrecent = Convert.ToDouble(item[j++].Trim());
                                                break;
                                            default:
                                                Helpers.ThrowValues(Res.Res_MonitoringPriceType, param.MonitorType, Res.Res_SpecifiedPrice0CurrentOffer1YesterdayPrice2AboveCostPriceYuan3);
                                                break;
                                        }

                                        line.Symbol = item[j++].Trim();
                                        line.TradeSide = CheckTradeSide(line.AcctType, item[j++].Trim());
                                        line.TradeAmount = Convert.ToInt32(item[j++].Trim());
                                        line.TradePriceType = CheckTradePriceType(item[j++].Trim());
                                        if (line.TradePriceTextBoxVisible)
                                        {
                                            line.TradePrice = item[j++].Trim();
                                        }
                                        else
                                        {
                                            line.TradePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                        }
                                        if (item.Length >= 14)
                                        {
                                            line.ReplacePriceType = CheckTradePriceType(item[j++].Trim());
                                            if (line.ReplacePriceTextBoxVisible)
                                            {
                                                line.ReplacePrice = item[j++].Trim();
                                            }
                                            else
                                            {
                                                line.ReplacePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                            }

                                            line.AutoCancelSec = item[j++].Trim().ToInt(-1);
                                            line.ReplaceMaxCount = item[j++].Trim().ToInt(-1);
                                        }
                                        line.TrySetInstance();
                                    }
                                    finally
                                    {
                                        param.CloseCommand.Execute(null);
                                    }
                                    items.Add(line);
                                }
                                catch (Exception err)
                                {
                                    errlines.Add($"line[{(row + 1)}] {Res.Res_Error_ChuCuo}{err.Message}");
                                }
                            }
                            if (errlines.Count > 0)
                            {
                                throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" + string.Join("\r\n", errlines));
                            }
                            if (items.Count == 0)
                            {
                                throw new Exception(Res.Res_CSVHasNoData);
                            }
                            Items = items;
                        }
                    }
                    else
                    {
                        #region
                        // The two percentage-crossing subtypes and the four trend subtypes have
                        // their counts checked by this class's CheckCsvColumns. All others, DLXD
                        // included, go to Checks.CheckCsvColumns with the add view model type as
                        // well. A subtype with no StrategeSubType2ModelTypeDic entry throws
                        // KeyNotFoundException here, which the outer catch turns into ErrorMsg.
                        if (Obj.StrategeSubType == DJXDStrategeSubType.SZTP ||
                            Obj.StrategeSubType == DJXDStrategeSubType.XDTP ||
                            Obj.StrategeSubType == DJXDStrategeSubType.SZQS ||
                            Obj.StrategeSubType == DJXDStrategeSubType.XDQS ||
                            Obj.StrategeSubType == DJXDStrategeSubType.CGHL ||
                            Obj.StrategeSubType == DJXDStrategeSubType.CDFT)
                        {
                            CheckCsvColumns(lines, Obj.StrategeSubType, new[] { StrategeSubType2ModelTypeDic[Obj.StrategeSubType] });
                        }
                        else
                        {
                            Checks.CheckCsvColumns(lines, new[] { typeof(ToPriceOrderAddViewModel), StrategeSubType2ModelTypeDic[Obj.StrategeSubType] });
                        }
                        #endregion

                        // Each case parses the rows with its own layout. A subtype without a case
                        // reaches default, which leaves Items and ErrorMsg unchanged.
                        switch (Obj.StrategeSubType)
                        {
                            #region
                            case DJXDStrategeSubType.SZTP:
                                #region
                                {
                                    // SZTP takes 9 or 10 columns: 0 account type, 1 account, 2
                                    // monitored symbol, 3 rise percentage, 4 trade symbol, 5 side,
                                    // 6 amount, 7 price type, 8 price or difference, and
                                    // optionally 9 the hedge flag.
                                    var errlines = new List<string>();
                                    for (var i = 0; i < lines.Count; i++)
                                    {
                                        var item = lines[i];
                                        var row = i + 1;
                                        try
                                        {
                                            var line = new ToPriceOrderAddViewModel(Obj.StrategeSubType, OprationTypeEnum.Add);
                                            var param = (UpOverParamViewModel)line.ParamViewModel;
                                            var j = 0;
                                            line.Row = row;
                                            line.AcctType = item[j++].Trim();
                                            line.Acct = item[j++].Trim();
                                            if(!CATSAccountInfoAdapter.IsAccountValide(line.Acct, line.AcctType))
                                            {
                                                throw new Exception($"{Res.Res_Account}{line.Acct}{Res.Res_NotLoggedIn}");
                                            }
                                            line.SetAccount(line.Acct, line.AcctType);

                                            param.MoniterSymbolFull = item[j++].Trim();
                                            param.UpOverPrecent = Convert.ToDouble(item[j++].Trim());

                                            line.Symbol = item[j++].Trim();
                                            line.TradeSide = CheckTradeSide(line.AcctType, item[j++].Trim());
                                            // The lot size is looked up for the trade symbol and
                                            // account type and assigned before TradeAmount, so it
                                            // is already set when the amount is assigned on the
                                            // next line.
                                            line.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(line.Symbol, line.AcctType);
                                            line.TradeAmount = Convert.ToInt32(item[j++].Trim());
                                            line.TradePriceType = CheckTradePriceType(item[j++].Trim());
                                            if (line.TradePriceTextBoxVisible)
                                            {
                                                line.TradePrice = item[j++].Trim();
                                            }
                                            else
                                            {
                                                line.TradePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                            }

                                            // The hedge flag is read only for futures accounts on
                                            // 10-field rows. After the price column j is 9, the
                                            // last index, so item[j] is read without advancing. On
                                            // a non-futures account the tenth field is ignored.
                                            if (CATSBizBase.IsFutureAcct(line.AcctType) && item.Length == 10)
                                            {
                                                line.CheckedHedgeFlag = CheckHedgeFlag(item[j].Trim());
                                            }
                                            line.TrySetInstance();
                                            items.Add(line);
                                        }
                                        catch (Exception err)
                                        {
                                            errlines.Add($"line[{(row + 1)}] {Res.Res_Error_ChuCuo}{err.Message}");
                                        }
                                    }
                                    if (errlines.Count > 0)
                                    {
                                        throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" + string.Join("\r\n", errlines));
                                    }
                                    if (items.Count == 0)
                                    {
                                        throw new Exception(Res.Res_CSVHasNoData);
                                    }
                                    Items = items;
                                }
                                #endregion
                                break;
                            #endregion
                            #region
                            case DJXDStrategeSubType.XDTP:
                                #region
                                {
                                    // XDTP uses the SZTP layout, with column 3 stored as
                                    // DownOverPrecent on a DownOverParamViewModel. It accepts the
                                    // same optional hedge flag at index 9.
                                    var errlines = new List<string>();
                                    for (var i = 0; i < lines.Count; i++)
                                    {
                                        var item = lines[i];
                                        var row = i + 1;
                                        try
                                        {
                                            var line = new ToPriceOrderAddViewModel(Obj.StrategeSubType, OprationTypeEnum.Add);
                                            var param = (DownOverParamViewModel)line.ParamViewModel;
                                            var j = 0;
                                            line.Row = row;
                                            line.AcctType = item[j++].Trim();
                                            line.Acct = item[j++].Trim();
                                            if(!CATSAccountInfoAdapter.IsAccountValide(line.Acct, line.AcctType))
                                            {
                                                throw new Exception($"{Res.Res_Account}{line.Acct}{Res.Res_NotLoggedIn}");
                                            }
                                            line.SetAccount(line.Acct, line.AcctType);

                                            param.MoniterSymbolFull = item[j++].Trim();
                                            param.DownOverPrecent = Convert.ToDouble(item[j++].Trim());

                                            line.Symbol = item[j++].Trim();
                                            line.TradeSide = CheckTradeSide(line.AcctType, item[j++].Trim());
                                            line.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(line.Symbol, line.AcctType);
                                            line.TradeAmount = Convert.ToInt32(item[j++].Trim());
                                            line.TradePriceType = CheckTradePriceType(item[j++].Trim());
                                            if (line.TradePriceTextBoxVisible)
                                            {
                                                line.TradePrice = item[j++].Trim();
                                            }
                                            else
                                            {
                                                line.TradePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                            }

                                            if (CATSBizBase.IsFutureAcct(line.AcctType) && item.Length == 10)
                                            {
                                                line.CheckedHedgeFlag = CheckHedgeFlag(item[j].Trim());
                                            }
                                            line.TrySetInstance();
                                            items.Add(line);
                                        }
                                        catch (Exception err)
                                        {
                                            errlines.Add($"line[{(row + 1)}] {Res.Res_Error_ChuCuo}{err.Message}");
                                        }
                                    }
                                    if (errlines.Count > 0)
                                    {
                                        throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" + string.Join("\r\n", errlines));
                                    }
                                    if (items.Count == 0)
                                    {
                                        throw new Exception(Res.Res_CSVHasNoData);
                                    }
                                    Items = items;
                                }
                                #endregion
                                break;
                            #endregion
                            #region 上涨趋势
                            case DJXDStrategeSubType.SZQS:
                                #region
                                {
                                    // SZQS takes 12 or 13 columns: 0 account type, 1 account, 2
                                    // monitored symbol, 3 diff type 1 or 2, 4 diff value, 5
                                    // monitor price type 1 to 3, 6 monitor price, 7 trade symbol,
                                    // 8 side, 9 amount, 10 price type, 11 price or difference, and
                                    // optionally 12 the hedge flag.
                                    var errlines = new List<string>();
                                    for (var i = 0; i < lines.Count; i++)
                                    {
                                        var item = lines[i];
                                        var row = i + 1;
                                        try
                                        {
                                            var line = new ToPriceOrderAddViewModel(Obj.StrategeSubType, OprationTypeEnum.Add);
                                            var param = (RasingTrendParamViewModel)line.ParamViewModel;
                                            var j = 0;
                                            line.Row = row;
                                            line.AcctType = item[j++].Trim();
                                            line.Acct = item[j++].Trim();
                                            if(!CATSAccountInfoAdapter.IsAccountValide(line.Acct, line.AcctType))
                                            {
                                                throw new Exception($"{Res.Res_Account}{line.Acct}{Res.Res_NotLoggedIn}");
                                            }
                                            line.SetAccount(line.Acct, line.AcctType);
                                            try
                                            {
                                                param.MoniterSymbolFull = item[j++].Trim();
                                                param.MonitorPrice2DiffType = CheckMonitorPrice2DiffType(Convert.ToInt32(item[j++].Trim())).ToString();
                                                // The diff type is assigned first because this test
                                                // reads MonitorDiffPriceType to choose where column
                                                // 4 goes: UpOverAbsolute for PRICE_DIFF_TYPE_ABS and
                                                // UpOverPrecent otherwise.
                                                if (param.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                                                {
                                                    param.UpOverAbsolute = Convert.ToDouble(item[j++].Trim());
                                                }
                                                else
                                                {
                                                    param.UpOverPrecent = Convert.ToDouble(item[j++].Trim());
                                                }
                                                // CheckMonitorPriceType accepts 1 to 3, and its
                                                // result is stored as text and compared with "1".
                                                // Only type 1 parses column 6 into MonitorPrice. For
                                                // types 2 and 3 the column is skipped but must still
                                                // exist, and GetLines writes an empty string there.
                                                param.MonitorPriceType = CheckMonitorPriceType(Convert.ToInt32(item[j++].Trim())).ToString();
                                                if (param.MonitorPriceType == "1")
                                                {
                                                    param.MonitorPrice = Convert.ToDouble(item[j++].Trim());
                                                }
                                                else
                                                {
                                                    j++;
                                                }

                                                line.Symbol = item[j++].Trim();
                                                line.TradeSide = CheckTradeSide(line.AcctType, item[j++].Trim());
                                                line.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(line.Symbol, line.AcctType);
                                                line.TradeAmount = Convert.ToInt32(item[j++].Trim());
                                                line.TradePriceType = CheckTradePriceType(item[j++].Trim());
                                                if (line.TradePriceTextBoxVisible)
                                                {
                                                    line.TradePrice = item[j++].Trim();
                                                }
                                                else
                                                {
                                                    line.TradePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                                }

                                                // For futures accounts with 13 fields, j is 12 after
                                                // the price column, and that last field is read as
                                                // the hedge flag.
                                                if (CATSBizBase.IsFutureAcct(line.AcctType) && item.Length == 13)
                                                {
                                                    line.CheckedHedgeFlag = CheckHedgeFlag(item[j].Trim());
                                                }
                                                line.TrySetInstance();
                                            }
                                            finally
                                            {
                                                param.CloseCommand.Execute(null);
                                            }
                                            items.Add(line);
                                        }
                                        catch (Exception err)
                                        {
                                            errlines.Add($"line[{(row + 1)}] {Res.Res_Error_ChuCuo}{err.Message}");
                                        }
                                    }
                                    if (errlines.Count > 0)
                                    {
                                        throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" + string.Join("\r\n", errlines));
                                    }
                                    if (items.Count == 0)
                                    {
                                        throw new Exception(Res.Res_CSVHasNoData);
                                    }
                                    Items = items;
                                }
                                #endregion
                                break;
                            #endregion
                            #region 下跌趋势
                            case DJXDStrategeSubType.XDQS:
                                #region
                                {
                                    // XDQS uses the SZQS 12/13-column layout unchanged, parsed
                                    // into a FallTrendParamViewModel.
                                    var errlines = new List<string>();
                                    for (var i = 0; i < lines.Count; i++)
                                    {
                                        var item = lines[i];
                                        var row = i + 1;
                                        try
                                        {
                                            var line = new ToPriceOrderAddViewModel(Obj.StrategeSubType, OprationTypeEnum.Add);
                                            var param = (FallTrendParamViewModel)line.ParamViewModel;
                                            var j = 0;
                                            line.Row = row;
                                            line.AcctType = item[j++].Trim();
                                            line.Acct = item[j++].Trim();
                                            if(!CATSAccountInfoAdapter.IsAccountValide(line.Acct, line.AcctType))
                                            {
                                                throw new Exception($"{Res.Res_Account}{line.Acct}{Res.Res_NotLoggedIn}");
                                            }
                                            line.SetAccount(line.Acct, line.AcctType);
                                            try
                                            {
                                                param.MoniterSymbolFull = item[j++].Trim();
                                                param.MonitorPrice2DiffType = CheckMonitorPrice2DiffType(Convert.ToInt32(item[j++].Trim())).ToString();
                                                if (param.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                                                {
                                                    param.UpOverAbsolute = Convert.ToDouble(item[j++].Trim());
                                                }
                                                else
                                                {
                                                    param.UpOverPrecent = Convert.ToDouble(item[j++].Trim());
                                                }

                                                param.MonitorPriceType = CheckMonitorPriceType(Convert.ToInt32(item[j++].Trim())).ToString();
                                                if (param.MonitorPriceType == "1")
                                                {
                                                    param.MonitorPrice = Convert.ToDouble(item[j++].Trim());
                                                }
                                                else
                                                {
                                                    j++;
                                                }

                                                line.Symbol = item[j++].Trim();
                                                line.TradeSide = CheckTradeSide(line.AcctType, item[j++].Trim());
                                                line.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(line.Symbol, line.AcctType);
                                                line.TradeAmount = Convert.ToInt32(item[j++].Trim());
                                                line.TradePriceType = CheckTradePriceType(item[j++].Trim());
                                                if (line.TradePriceTextBoxVisible)
                                                {
                                                    line.TradePrice = item[j++].Trim();
                                                }
                                                else
                                                {
                                                    line.TradePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                                }

                                                if (CATSBizBase.IsFutureAcct(line.AcctType) && item.Length == 13)
                                                {
                                                    line.CheckedHedgeFlag = CheckHedgeFlag(item[j].Trim());
                                                }
                                                line.TrySetInstance();
                                            }
                                            finally
                                            {
                                                param.CloseCommand.Execute(null);
                                            }
                                            items.Add(line);
                                        }
                                        catch (Exception err)
                                        {
                                            errlines.Add($"line[{(row + 1)}] {Res.Res_Error_ChuCuo}{err.Message}");
                                        }
                                    }
                                    if (errlines.Count > 0)
                                    {
                                        throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" + string.Join("\r\n", errlines));
                                    }
                                    if (items.Count == 0)
                                    {
                                        throw new Exception(Res.Res_CSVHasNoData);
                                    }
                                    Items = items;
                                }
                                #endregion
                                break;
                            #endregion
                            #region
                            case DJXDStrategeSubType.CGHL:
                                #region
                                {
                                    // CGHL uses the SZQS 12/13-column layout unchanged, parsed
                                    // into a FallDownParamViewModel.
                                    var errlines = new List<string>();
                                    for (var i = 0; i < lines.Count; i++)
                                    {
                                        var item = lines[i];
                                        var row = i + 1;
                                        try
                                        {
                                            var line = new ToPriceOrderAddViewModel(Obj.StrategeSubType, OprationTypeEnum.Add);
                                            var param = (FallDownParamViewModel)line.ParamViewModel;
                                            var j = 0;
                                            line.Row = row;
                                            line.AcctType = item[j++].Trim();
                                            line.Acct = item[j++].Trim();
                                            if(!CATSAccountInfoAdapter.IsAccountValide(line.Acct, line.AcctType))
                                            {
                                                throw new Exception($"{Res.Res_Account}{line.Acct}{Res.Res_NotLoggedIn}");
                                            }
                                            line.SetAccount(line.Acct, line.AcctType);
                                            try
                                            {
                                                param.MoniterSymbolFull = item[j++].Trim();
                                                param.MonitorPrice2DiffType = CheckMonitorPrice2DiffType(Convert.ToInt32(item[j++].Trim())).ToString();
                                                if (param.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                                                {
                                                    param.UpOverAbsolute = Convert.ToDouble(item[j++].Trim());
                                                }
                                                else
                                                {
                                                    param.UpOverPrecent = Convert.ToDouble(item[j++].Trim());
                                                }

                                                param.MonitorPriceType = CheckMonitorPriceType(Convert.ToInt32(item[j++].Trim())).ToString();
                                                if (param.MonitorPriceType == "1")
                                                {
                                                    param.MonitorPrice = Convert.ToDouble(item[j++].Trim());
                                                }
                                                else
                                                {
                                                    j++;
                                                }

                                                line.Symbol = item[j++].Trim();
                                                line.TradeSide = CheckTradeSide(line.AcctType, item[j++].Trim());
                                                line.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(line.Symbol, line.AcctType);
                                                line.TradeAmount = Convert.ToInt32(item[j++].Trim());
                                                line.TradePriceType = CheckTradePriceType(item[j++].Trim());
                                                if (line.TradePriceTextBoxVisible)
                                                {
                                                    line.TradePrice = item[j++].Trim();
                                                }
                                                else
                                                {
                                                    line.TradePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                                }

                                                if (CATSBizBase.IsFutureAcct(line.AcctType) && item.Length == 13)
                                                {
                                                    line.CheckedHedgeFlag = CheckHedgeFlag(item[j].Trim());
                                                }
                                                line.TrySetInstance();
                                            }
                                            finally
                                            {
                                                param.CloseCommand.Execute(null);
                                            }
                                            items.Add(line);
                                        }
                                        catch (Exception err)
                                        {
                                            errlines.Add($"line[{(row + 1)}] {Res.Res_Error_ChuCuo}{err.Message}");
                                        }
                                    }
                                    if (errlines.Count > 0)
                                    {
                                        throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" + string.Join("\r\n", errlines));
                                    }
                                    if (items.Count == 0)
                                    {
                                        throw new Exception(Res.Res_CSVHasNoData);
                                    }
                                    Items = items;
                                }
                                #endregion
                                break;
                            #endregion
                            #region 触底反弹
                            case DJXDStrategeSubType.CDFT:
                                #region
                                {
                                    // CDFT uses the SZQS 12/13-column layout unchanged, parsed
                                    // into a BounceBackParamViewModel.
                                    var errlines = new List<string>();
                                    for (var i = 0; i < lines.Count; i++)
                                    {
                                        var item = lines[i];
                                        var row = i + 1;
                                        try
                                        {
                                            var line = new ToPriceOrderAddViewModel(Obj.StrategeSubType, OprationTypeEnum.Add);
                                            var param = (BounceBackParamViewModel)line.ParamViewModel;
                                            var j = 0;
                                            line.Row = row;
                                            line.AcctType = item[j++].Trim();
                                            line.Acct = item[j++].Trim();
                                            if(!CATSAccountInfoAdapter.IsAccountValide(line.Acct, line.AcctType))
                                            {
                                                throw new Exception($"{Res.Res_Account}{line.Acct}{Res.Res_NotLoggedIn}");
                                            }
                                            line.SetAccount(line.Acct, line.AcctType);
                                            try
                                            {
                                                param.MoniterSymbolFull = item[j++].Trim();
                                                param.MonitorPrice2DiffType = CheckMonitorPrice2DiffType(Convert.ToInt32(item[j++].Trim())).ToString();
                                                if (param.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                                                {
                                                    param.UpOverAbsolute = Convert.ToDouble(item[j++].Trim());
                                                }
                                                else
                                                {
                                                    param.UpOverPrecent = Convert.ToDouble(item[j++].Trim());
                                                }

                                                param.MonitorPriceType = CheckMonitorPriceType(Convert.ToInt32(item[j++].Trim())).ToString();
                                                if (param.MonitorPriceType == "1")
                                                {
                                                    param.MonitorPrice = Convert.ToDouble(item[j++].Trim());
                                                }
                                                else
                                                {
                                                    j++;
                                                }

                                                line.Symbol = item[j++].Trim();
                                                line.TradeSide = CheckTradeSide(line.AcctType, item[j++].Trim());
                                                line.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(line.Symbol, line.AcctType);
                                                line.TradeAmount = Convert.ToInt32(item[j++].Trim());
                                                line.TradePriceType = CheckTradePriceType(item[j++].Trim());
                                                if (line.TradePriceTextBoxVisible)
                                                {
                                                    line.TradePrice = item[j++].Trim();
                                                }
                                                else
                                                {
                                                    line.TradePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                                }

                                                if (CATSBizBase.IsFutureAcct(line.AcctType) && item.Length == 13)
                                                {
                                                    line.CheckedHedgeFlag = CheckHedgeFlag(item[j].Trim());
                                                }
                                                line.TrySetInstance();

                                            }
                                            finally
                                            {
                                                param.CloseCommand.Execute(null);
                                            }
                                            items.Add(line);
                                        }
                                        catch (Exception err)
                                        {
                                            errlines.Add($"line[{(row + 1)}] {Res.Res_Error_ChuCuo}{err.Message}");
                                        }
                                    }
                                    if (errlines.Count > 0)
                                    {
                                        throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" + string.Join("\r\n", errlines));
                                    }
                                    if (items.Count == 0)
                                    {
                                        throw new Exception(Res.Res_CSVHasNoData);
                                    }
                                    Items = items;
                                }
                                #endregion
                                break;
                            #endregion
                            #region
                            case DJXDStrategeSubType.DLXD:
                                #region
                                {
                                    // DLXD columns are counted by Checks.CheckCsvColumns. Layout:
                                    // 0 account type, 1 account, 2 monitored symbol, 3 monitor
                                    // type, 4 monitor value, 5 trade symbol, 6 side, 7 amount, 8
                                    // price type, 9 price or difference. There are no
                                    // replace-order or hedge columns.
                                    var errlines = new List<string>();
                                    for (var i = 0; i < lines.Count; i++)
                                    {
                                        var item = lines[i];
                                        var row = i + 1;
                                        try
                                        {
                                            var line = new ToPriceOrderAddViewModel(Obj.StrategeSubType, OprationTypeEnum.Add);
                                            var param = (EstimatedTotalAmountExceededParamViewModel)line.ParamViewModel;
                                            var j = 0;
                                            line.Row = row;
                                            line.AcctType = item[j++].Trim();
                                            line.Acct = item[j++].Trim();
                                            if(!CATSAccountInfoAdapter.IsAccountValide(line.Acct, line.AcctType))
                                            {
                                                throw new Exception($"{Res.Res_Account}{line.Acct}{Res.Res_NotLoggedIn}");
                                            }
                                            line.SetAccount(line.Acct, line.AcctType);
                                            try
                                            {
                                                param.MoniterSymbolFull = item[j++].Trim();
                                                param.MonitorType = Convert.ToInt32(item[j++].Trim());
                                                param.IsMonitorAmt = false;
                                                param.IsMonitorNumber = false;
                                                // Type 0 parses column 4 as a double into
                                                // MonitorAmt, and type 1 parses it as an int into
                                                // MonitorNumber. Any other value goes to
                                                // Helpers.ThrowValues with the list of allowed
                                                // values.
                                                if (param.MonitorType == 0)
                                                {
                                                    param.IsMonitorAmt = true;
                                                    param.MonitorAmt = Convert.ToDouble(item[j++].Trim());
                                                }
                                                else if (param.MonitorType == 1)
                                                {
                                                    param.IsMonitorNumber = true;
                                                    param.MonitorNumber = Convert.ToInt32(item[j++].Trim());
                                                }
                                                else
                                                {
                                                    Helpers.ThrowValues(Res.Res_MonitoringType, param.MonitorType, Res.Res_MonitoringAmount0MonitoringQuantity1);
                                                }

                                                line.Symbol = item[j++].Trim();
                                                line.TradeSide = CheckTradeSide(line.AcctType, item[j++].Trim());
                                                line.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(line.Symbol, line.AcctType);
                                                line.TradeAmount = Convert.ToInt32(item[j++].Trim());
                                                line.TradePriceType = CheckTradePriceType(item[j++].Trim());
                                                if (line.TradePriceTextBoxVisible)
                                                {
                                                    line.TradePrice = item[j++].Trim();
                                                }
                                                else
                                                {
                                                    line.TradePriceDiffValue = Convert.ToDouble(item[j++].Trim());
                                                }
                                                line.TrySetInstance();
                                            }
                                            finally
                                            {
                                                param.CloseCommand.Execute(null);
                                            }
                                            items.Add(line);
                                        }
                                        catch (Exception err)
                                        {
                                            errlines.Add($"line[{(row + 1)}] {Res.Res_Error_ChuCuo}{err.Message}");
                                        }
                                    }
                                    if (errlines.Count > 0)
                                    {
                                        throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" + string.Join("\r\n", errlines));
                                    }
                                    if (items.Count == 0)
                                    {
                                        throw new Exception(Res.Res_CSVHasNoData);
                                    }
                                    Items = items;
                                }
                                #endregion
                                break;
                            #endregion
                            // Subtypes with no case here produce no rows and no error, so the
                            // previous Items stays bound.
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // The error is both logged and exposed through ErrorMsg. Nothing is rethrown, so
                // the binding or command that triggered the load never sees the exception.
                WHelper.AppendEventLog(LogLevel.Error, err.Message);
                ErrorMsg = err.Message;
            }
        }

        /// <summary>
        /// Checks each row against exact field counts for the subtype. SZTP and XDTP accept 9 or 10
        /// fields; SZQS, XDQS, CGHL and CDFT accept 12 or 13; any other subtype passes every row.
        /// The first mismatch stops the loop. The thrown message then lists the expected columns
        /// taken from the CsvEntryAttribute entries of the given types.
        /// </summary>
        public static void CheckCsvColumns(List<string[]> lines, DJXDStrategeSubType strategeType, params Type[] types)
        {
            CsvEntryAttribute[] defs = Helpers.GetCsvEntries(types);
            var ErrorLines = new List<string>();
            for (var i = 0; i < lines.Count; i++)
            {
                var item = lines[i];
                if (strategeType == DJXDStrategeSubType.SZTP || strategeType == DJXDStrategeSubType.XDTP)
                {
                    // These are exact counts: an 11-field SZTP row is rejected even though only
                    // the first 10 fields would be read.
                    if (item.Length != 9 && item.Length != 10)
                    {
                        ErrorLines.Add($"{Res.Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe}9或10{Res.Res_ColumnDataTheFirstRowIsHeader}");
                        break;
                    }
                }
                else if (strategeType == DJXDStrategeSubType.SZQS ||
                    strategeType == DJXDStrategeSubType.XDQS ||
                    strategeType == DJXDStrategeSubType.CGHL ||
                    strategeType == DJXDStrategeSubType.CDFT)
                {
                    if (item.Length != 13 && item.Length != 12)
                    {
                        ErrorLines.Add($"{Res.Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe}12或13{Res.Res_ColumnDataTheFirstRowIsHeader}");
                        break;
                    }
                }
            }

            if (ErrorLines.Count > 0)
            {
                throw new Exception($"{Res.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n" +
                    $"{string.Join("\r\n", ErrorLines)}\r\n" +
                    $"\r\n{string.Join("  ", defs.Select(p => "[" + (p.Description ?? p.Name) + "]"))}");
            }
        }

        /// <summary>
        /// Accepts only 1 or 2 as the diff-type code, passes any other value to
        /// Helpers.ThrowValues, and returns the value unchanged for the caller to store as text.
        /// </summary>
        private int CheckMonitorPrice2DiffType(int v)
        {
            if (v != 1 && v != 2)
                Helpers.ThrowValues(Res.Res_KeepRising, v, Res.Res_AbsoluteValue1OffsetScale2);
            return v;
        }

        private string CheckTradePriceType(string v)
        {
            // Null, empty, or absent from ToPriceOrerType.OptionPriceTypeList is rejected. The
            // comparison is an exact string match, which is why callers trim first. The hint text
            // is a resource lookup keyed by the code list, with an empty string used when the
            // lookup returns null.
            if (string.IsNullOrEmpty(v) || !ToPriceOrerType.OptionPriceTypeList.Contains(v))
                Helpers.ThrowValues(Res.Res_PriceType, v, ResourcesHelper.GetResource("1|2|3|4|5|8|9|10|11|12|13|14|15|16|17|18", null) ?? "");
            return v;
        }

        /// <summary>
        /// Validates a side code against the set allowed for the account type and returns it
        /// unchanged. The comparisons are case-sensitive exact matches, so lower-case codes are
        /// rejected.
        /// </summary>
        private string CheckTradeSide(string acctype, string v)
        {
            if (CATSBizBase.IsFutureAcct(acctype))
            {
                // GW and ZYA8 futures accounts accept the six codes FA, FB, FC, FD, FG and FH.
                if (CATSBizBase.IsGWFutureAcct(acctype) || CATSBizBase.IsZYA8FutureAcct(acctype))
                {
                    if (v != "FA" &&
                        v != "FB" &&
                        v != "FC" &&
                        v != "FD" &&
                        v != "FG" &&
                        v != "FH")
                    {
                        Helpers.ThrowValues(Res.Res_BuySellDirection, v, "开仓买入:FA，开仓卖出:FB，平仓买入:FC，平仓卖出:FD，平今买入:FG，平今卖出:FH");
                    }
                }
                else
                {
                    // Other futures accounts accept the same six codes plus FO and FP.
                    if (v != "FA" &&
                        v != "FB" &&
                        v != "FC" &&
                        v != "FD" &&
                        v != "FG" &&
                        v != "FH" &&
                        v != "FO" &&
                        v != "FP")
                    {
                        Helpers.ThrowValues(Res.Res_BuySellDirection, v, "开仓买入:FA，开仓卖出:FB，平仓买入:FC，平仓卖出:FD，平今买入:FG，平今卖出:FH，自动买入:FO，自动卖出:FP");
                    }
                }
            }
            else
            {
                // Non-futures accounts accept only "1", "2" and "A".
                if (v != "1" &&
                    v != "2" &&
                    v != "A")
                {
                    Helpers.ThrowValues(Res.Res_BuySellDirection, v, Res.Res_Buy1Sell2RzmrA_MaiRuMaiChuRzmr);
                }
            }
            return v;
        }

        private string CheckHedgeFlag(string v)
        {
            // The hedge flag must be exactly "1", "2" or "3". Other values, including blanks, go
            // to Helpers.ThrowValues.
            if (v != "1" && v != "2" && v != "3")
            {
                Helpers.ThrowValues("套保标志", v, "投机:1,套利:2,套保:3");
            }
            return v;
        }

        private int CheckMonitorPriceType(int monitorPriceType)
        {
            // Monitor price type must lie in the inclusive range 1 to 3. Callers convert the
            // result to text, and only "1" makes them read an explicit monitor price.
            if (monitorPriceType < 1 || monitorPriceType > 3)
            {
                Helpers.ThrowValues(Res.Res_MonitoringPrice, monitorPriceType, Res.Res_DesignatedPrice1TodayOpeningPrice2YesterdayClosingPrice3);
            }
            return monitorPriceType;
        }

        /// <summary>
        /// Static field, so the command is created on the first get of the static property and then
        /// shared by every instance.
        /// </summary>
        private static ICommand _ExportToPriceOrderInstanceCommand;
        /// <summary>
        /// 导出未成交部分的模板
        /// </summary>
        public static ICommand ExportToPriceOrderInstanceCommand
        {
            get
            {
                if (_ExportToPriceOrderInstanceCommand == null)
                {
                    _ExportToPriceOrderInstanceCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            // The parameter must be a SyncNeedListCollecitonView. Anything else,
                            // or an empty view, returns without writing or showing a message.
                            var ContainerItems = param as SyncNeedListCollecitonView;
                            if (ContainerItems == null || ContainerItems.Count == 0)
                                return;

                            var itemsList = ContainerItems.Cast<ToPriceOrderInstanceViewModel>();
                            // Every row is written under the column definitions of the first
                            // item's InstanceType. A type missing from
                            // StrategeSubType2ModelTypeDic throws KeyNotFoundException, which the
                            // catch shows in a message box.
                            var itemFirst = itemsList.First();
                            // The parameter view model type comes first and the add view model
                            // type second. The third argument appends the no-deal resource text in
                            // parentheses to the string it receives.
                            Helpers.ExportCsvTemplate(new[] { StrategeSubType2ModelTypeDic[itemFirst.InstanceType], typeof(ToPriceOrderAddViewModel) }
                                , true
                                , p => p + "(" + Res.Res_NoDeal + ")"
                                , writer =>
                                {
                                    // The lock covers the filtering and the writing. Write is a
                                    // lazy iterator, so GetViewInstanceParam and GetLines for each
                                    // row also run while the lock is held.
                                    lock (ContainerItems.SyncObject)
                                    {
                                        // Only instances whose TradeAmount differs from
                                        // FinalAmount are exported. Each cell is written with
                                        // ToString, and null cells stay null through ?.
                                        foreach (var item in Write(itemsList.Where(p => p.InputParam.TradeAmount != p.InputParam.FinalAmount).ToList()))
                                            writer.WriteLine(item.Select(x => x?.ToString()), false);
                                    }
                                });
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
                        }
                    }, param => { return true; });
                }
                return _ExportToPriceOrderInstanceCommand;
            }
        }

        /// <summary>
        /// Lazy iterator that yields one object[] per instance. The parameter view model obtained
        /// from GetViewInstanceParam is closed in the finally whether or not GetLines throws. An
        /// exception from GetLines propagates out of the enumeration into the export command. The
        /// as cast skips the close when the parameter view model is not a CloseableViewModel.
        /// </summary>
        private static IEnumerable<object[]> Write(List<ToPriceOrderInstanceViewModel> items)
        {
            foreach (var p in items)
            {
                var vm = p.GetViewInstanceParam();
                List<object> res;
                try
                {
                    res = GetLines(p, vm);
                }
                finally
                {
                    (vm.ParamViewModel as CloseableViewModel)?.CloseCommand.Execute(null);
                }
                yield return res.ToArray();
            }
        }

        /// <summary>
        /// Maps each of the eleven subtypes to its parameter view model type. LoadFile uses it to
        /// obtain column definitions for the count checks, and the export command uses it to build
        /// the template header. A subtype missing from this map fails both paths with
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<DJXDStrategeSubType, Type> StrategeSubType2ModelTypeDic = new Dictionary<DJXDStrategeSubType, Type>()
        {
            { DJXDStrategeSubType.SZTP, typeof(UpOverParamViewModel) },
            { DJXDStrategeSubType.XDTP, typeof(DownOverParamViewModel) },
            { DJXDStrategeSubType.SZQS, typeof(RasingTrendParamViewModel) },
            { DJXDStrategeSubType.XDQS, typeof(FallTrendParamViewModel) },
            { DJXDStrategeSubType.CGHL, typeof(FallDownParamViewModel) },
            { DJXDStrategeSubType.CDFT, typeof(BounceBackParamViewModel)},
            { DJXDStrategeSubType.DLXD, typeof(EstimatedTotalAmountExceededParamViewModel) },
            { DJXDStrategeSubType.ZZZY, typeof(ToTargetProfitRiseParamViewModel) },
            { DJXDStrategeSubType.XQZY, typeof(ToTargetProfitHighStopParamViewModel) },
            { DJXDStrategeSubType.DZZS, typeof(ToTargetLossDropParamViewModel) },
            { DJXDStrategeSubType.ZZZS, typeof(ToTargetLossHighPointParamViewModel) }
        };

        /// <summary>
        /// Builds the strategy-specific monitor columns for one instance and hands them to
        /// AddParam, which surrounds them with the account and trade columns. An InstanceType with
        /// no case leaves the list empty, so an empty row is yielded.
        /// </summary>
        private static List<object> GetLines(ToPriceOrderInstanceViewModel item, ToPriceOrderAddViewModel line)
        {
            var lines = new List<object>();
            switch (item.InstanceType)
            {
                case DJXDStrategeSubType.SZTP:
                    {
                        var param = (UpOverParamViewModel)line.ParamViewModel;

                        // Monitored symbol and rise percentage, matching import columns 2 and 3 of
                        // the SZTP layout.
                        AddParam(item, line, lines, new object[] { param.MoniterSymbolFull, param.UpOverPrecent });
                    }
                    break;
                case DJXDStrategeSubType.XDTP:
                    {
                        var param = (DownOverParamViewModel)line.ParamViewModel;
                        AddParam(item, line, lines, new object[] { param.MoniterSymbolFull, param.DownOverPrecent });
                    }
                    break;
                case DJXDStrategeSubType.SZQS:
                    {
                        var param = (RasingTrendParamViewModel)line.ParamViewModel;
                        // Monitored symbol, diff type and diff value, then the monitor price type
                        // and either the price or an empty placeholder. This keeps the column
                        // count equal to import columns 2 to 6. The diff value is chosen by
                        // MonitorDiffPriceType exactly as LoadFile routes it.
                        var list = new List<object>();
                        list.Add(param.MoniterSymbolFull);
                        list.Add(param.MonitorPrice2DiffType);
                        if (param.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                        {
                            list.Add(param.UpOverAbsolute);
                        }
                        else
                        {
                            list.Add(param.UpOverPrecent);
                        }

                        list.Add(param.MonitorPriceType);
                        if (param.MonitorPriceType == "1")
                        {
                            list.Add(param.MonitorPrice);
                        }
                        else
                        {
                            list.Add(string.Empty);
                        }

                        AddParam(item, line, lines, list.ToArray());
                    }
                    break;
                case DJXDStrategeSubType.XDQS:
                    {
                        var param = (FallTrendParamViewModel)line.ParamViewModel;
                        var list = new List<object>();
                        list.Add(param.MoniterSymbolFull);
                        list.Add(param.MonitorPrice2DiffType);
                        if (param.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                        {
                            list.Add(param.UpOverAbsolute);
                        }
                        else
                        {
                            list.Add(param.UpOverPrecent);
                        }
                        list.Add(param.MonitorPriceType);
                        if (param.MonitorPriceType == "1")
                        {
                            list.Add(param.MonitorPrice);
                        }
                        else
                        {
                            list.Add(string.Empty);
                        }

                        AddParam(item, line, lines, list.ToArray());
                    }
                    break;
                case DJXDStrategeSubType.CGHL:
                    {
                        var param = (FallDownParamViewModel)line.ParamViewModel;
                        var list = new List<object>();
                        list.Add(param.MoniterSymbolFull);
                        list.Add(param.MonitorPrice2DiffType);
                        if (param.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                        {
                            list.Add(param.UpOverAbsolute);
                        }
                        else
                        {
                            list.Add(param.UpOverPrecent);
                        }
                        list.Add(param.MonitorPriceType);
                        if (param.MonitorPriceType == "1")
                        {
                            list.Add(param.MonitorPrice);
                        }
                        else
                        {
                            list.Add(string.Empty);
                        }

                        AddParam(item, line, lines, list.ToArray());
                    }
                    break;
                case DJXDStrategeSubType.CDFT:
                    {
                        var param = (BounceBackParamViewModel)line.ParamViewModel;
                        var list = new List<object>();
                        list.Add(param.MoniterSymbolFull);
                        list.Add(param.MonitorPrice2DiffType);
                        if (param.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                        {
                            list.Add(param.UpOverAbsolute);
                        }
                        else
                        {
                            list.Add(param.UpOverPrecent);
                        }
                        list.Add(param.MonitorPriceType);
                        if (param.MonitorPriceType == "1")
                        {
                            list.Add(param.MonitorPrice);
                        }
                        else
                        {
                            list.Add(string.Empty);
                        }

                        AddParam(item, line, lines, list.ToArray());
                    }
                    break;
                case DJXDStrategeSubType.DLXD:
                    {
                        var param = (EstimatedTotalAmountExceededParamViewModel)line.ParamViewModel;
                        var list = new List<object>();
                        list.Add(param.MoniterSymbolFull);
                        // The flags are written back as code 0 with MonitorAmt or code 1 with
                        // MonitorNumber. With neither flag set the exception propagates out of
                        // Write, and its text quotes MonitorPriceType.
                        if (param.IsMonitorAmt)
                        {
                            list.Add(0);
                            list.Add(param.MonitorAmt);
                        }
                        else if (param.IsMonitorNumber)
                        {
                            list.Add(1);
                            list.Add(param.MonitorNumber);
                        }
                        else
                        {
                            throw new Exception($"MonitorPriceType = {param.MonitorPriceType} exception！");
                        }

                        AddParam(item, line, lines, list.ToArray());
                    }
                    break;
                case DJXDStrategeSubType.ZZZY:
                    {
                        var param = (ToTargetProfitRiseParamViewModel)line.ParamViewModel;
                        var list = new List<object>();
                        list.Add(param.MoniterSymbolFull);
                        // The flags are turned back into codes 0 to 4, checked in the order
                        // specified, open, last close, absolute, percent. Codes 1 and 2 get an
                        // empty placeholder in the value column. Codes 3 and 4 write
                        // UpOverPrecent, the property LoadFile fills for them.
                        if (param.IsSpecifiedPrice)
                        {
                            list.Add(0);
                            list.Add(param.MonitorPrice);
                        }
                        else if (param.IsOpenPrice)
                        {
                            list.Add(1);
                            list.Add(string.Empty);
                        }
                        else if (param.IsLastClosePrice)
                        {
                            list.Add(2);
                            list.Add(string.Empty);
                        }
                        else if (param.IsUpChargeAbsolute)
                        {
                            list.Add(3);
                            list.Add(param.UpOverPrecent);
                        }
                        else if (param.IsUpChargePercent)
                        {
                            list.Add(4);
                            list.Add(param.UpOverPrecent);
                        }
                        else
                        {
                            throw new Exception($"MonitorPriceType = {param.MonitorPriceType} exception！");
                        }

                        AddParam(item, line, lines, list.ToArray());
                    }
                    break;
                case DJXDStrategeSubType.XQZY:
                    {
                        var param = (ToTargetProfitHighStopParamViewModel)line.ParamViewModel;
                        var list = new List<object>();
                        list.Add(param.MoniterSymbolFull);
                        // Same codes as ZZZY, but codes 3 and 4 write MonitorPriceDiffValue. The
                        // diff type and diff value follow, matching XQZY import columns 5 and 6.
                        if (param.IsSpecifiedPrice)
                        {
                            list.Add(0);
                            list.Add(param.MonitorPrice);
                        }
                        else if (param.IsOpenPrice)
                        {
                            list.Add(1);
                            list.Add(string.Empty);
                        }
                        else if (param.IsLastClosePrice)
                        {
                            list.Add(2);
                            list.Add(string.Empty);
                        }
                        else if (param.IsUpChargeAbsolute)
                        {
                            list.Add(3);
                            list.Add(param.MonitorPriceDiffValue);
                        }
                        else if (param.IsUpChargePercent)
                        {
                            list.Add(4);
                            list.Add(param.MonitorPriceDiffValue);
                        }
                        else
                        {
                            throw new Exception($"MonitorPriceType = {param.MonitorPriceType} exception！");
                        }
                        list.Add(param.MonitorPrice2DiffType);
                        if (param.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                        {
                            list.Add(param.UpOverAbsolute);
                        }
                        else
                        {
                            list.Add(param.UpOverPrecent);
                        }

                        AddParam(item, line, lines, list.ToArray());
                    }
                    break;
                case DJXDStrategeSubType.ZZZS:
                    {
                        var param = (ToTargetLossHighPointParamViewModel)line.ParamViewModel;
                        var list = new List<object>();
                        list.Add(param.MoniterSymbolFull);
                        // Writes code 0 with UpOverAbsolution or code 1 with UpOverPrecent, the
                        // reverse of the ZZZS import. If neither flag is set, only the symbol is
                        // added.
                        if (param.IsMonitorDiffTypeAbsolute)
                        {
                            list.Add(0);
                            list.Add(param.UpOverAbsolution);
                        }
                        else if (param.IsMonitorDiffTypePercent)
                        {
                            list.Add(1);
                            list.Add(param.UpOverPrecent);
                        }

                        AddParam(item, line, lines, list.ToArray());
                    }
                    break;
                case DJXDStrategeSubType.DZZS:
                    {
                        var param = (ToTargetLossDropParamViewModel)line.ParamViewModel;
                        var list = new List<object>();
                        list.Add(param.MoniterSymbolFull);
                        // Same encoding as ZZZY: code 0 with MonitorPrice, 1 and 2 with an empty
                        // placeholder, 3 and 4 with UpOverPrecent.
                        if (param.IsSpecifiedPrice)
                        {
                            list.Add(0);
                            list.Add(param.MonitorPrice);
                        }
                        else if (param.IsOpenPrice)
                        {
                            list.Add(1);
                            list.Add(string.Empty);
                        }
                        else if (param.IsLastClosePrice)
                        {
                            list.Add(2);
                            list.Add(string.Empty);
                        }
                        else if (param.IsUpChargeAbsolute)
                        {
                            list.Add(3);
                            list.Add(param.UpOverPrecent);
                        }
                        else if (param.IsUpChargePercent)
                        {
                            list.Add(4);
                            list.Add(param.UpOverPrecent);
                        }
                        else
                        {
                            throw new Exception($"MonitorPriceType = {param.MonitorPriceType} exception！");
                        }

                        AddParam(item, line, lines, list.ToArray());
                    }
                    break;
            }
            return lines;
        }

        /// <summary>
        /// Appends account type and account, then the monitor columns, then symbol, side, remaining
        /// amount, price type and either the price text or the difference. The hedge flag follows
        /// only when IsNeedHedgeFlag is true. No replace-order columns are written, so exported
        /// target-profit and target-loss files have the short layout that LoadFile accepts as min.
        /// </summary>
        private static void AddParam(ToPriceOrderInstanceViewModel item, ToPriceOrderAddViewModel line, List<object> buf, object[] items)
        {
            buf.AddRange(new object[] { item.AccountType, item.Account });
            buf.AddRange(items);
            // Subtracts the filled amount from the ordered amount, and with integral operands the
            // +99, /100 and *100 steps round the remainder up to a multiple of 100. For example,
            // 1000 ordered and 350 filled gives 749 / 100 = 7, so 700. A remainder of exactly 600
            // gives 699 / 100 = 6, so it stays 600.
            var remainAmount = (int)((line.TradeAmount - (long)item.InputParam.FinalAmount + 99) / 100 * 100);
            // The side comes from GetTradeSide rather than the raw TradeSide property, and the
            // amount written is the rounded remainder, not the original order size.
            buf.AddRange(new object[] { line.Symbol, line.GetTradeSide(), remainAmount, line.TradePriceType });
            if (line.TradePriceTextBoxVisible)
            {
                buf.Add(line.TradePrice);
            }
            else
            {
                buf.Add(line.TradePriceDiffValue);
            }

            if (line.IsNeedHedgeFlag)
            {
                buf.Add(line.CheckedHedgeFlag);
            }
        }

        private ICommand _OpenFileCommand;
        /// <summary>
        /// Opens the selected CSV in the shell's associated application. It can execute only while
        /// FileName is non-empty.
        /// </summary>
        public ICommand OpenFileCommand
        {
            get
            {
                if (_OpenFileCommand == null)
                {
                    _OpenFileCommand = new RelayCommand(o =>
                    {
                        if (!string.IsNullOrEmpty(FileName))
                        {
                            try
                            {
                                // UseShellExecute lets the operating system choose the program for
                                // the file's extension. Failures, such as having no associated
                                // application, are shown in an error message box instead of
                                // propagating.
                                Process.Start(new ProcessStartInfo(FileName) { UseShellExecute = true });
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ex.Message, Res.Res_AbnormalInformation, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }, o => { return !string.IsNullOrEmpty(FileName); });
                }
                return _OpenFileCommand;
            }
        }

        private ICommand _LoadFileCommand;
        /// <summary>
        /// Re-reads the current file on demand. This is needed because the FileName setter skips
        /// LoadFile when the same path is assigned again.
        /// </summary>
        public ICommand LoadFileCommand
        {
            get
            {
                if (_LoadFileCommand == null)
                {
                    _LoadFileCommand = new RelayCommand(o =>
                    {
                        LoadFile();
                    }, o => { return !string.IsNullOrEmpty(FileName); });
                }
                return _LoadFileCommand;
            }
        }

        private ICommand _SwitchFileCommand;
        /// <summary>
        /// Runs SwitchFile from the view and ignores its boolean result.
        /// </summary>
        public ICommand SwitchFileCommand
        {
            get
            {
                if (_SwitchFileCommand == null)
                {
                    _SwitchFileCommand = new RelayCommand(param =>
                    {
                        SwitchFile();
                    });
                }
                return _SwitchFileCommand;
            }
        }

        /// <summary>
        /// Shows the CSV open dialog and returns its result. FileName is assigned only when the
        /// dialog reports success, so cancelling leaves the path, Items and ErrorMsg as they were.
        /// Choosing a different path triggers LoadFile through the setter; choosing the same path
        /// does not.
        /// </summary>
        public bool SwitchFile()
        {
            string fileName = string.Empty;
            bool result = DlgHelper.OpenCsvFileDialog(out fileName);
            if (result)
            {
                FileName = fileName;
            }

            return result;
        }

        private ICommand _Addcommand;
        /// <summary>
        /// Submits every parsed row without starting it by calling Do(false). CanExecute is always
        /// true, so the ErrorMsg check inside Do is the only guard.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (_Addcommand == null)
                {
                    _Addcommand = new AsyncCommand<object>(async (o) =>
                    {
                        await Do(false);
                    }, (o) => { return true; });
                }

                return _Addcommand;
            }
        }

        /// <summary>
        /// The isStart flag is passed to each item's Do. Items are processed one at a time in file
        /// order. If one throws, the earlier items remain submitted, the later ones are not
        /// processed, the window stays open and the message is shown.
        /// </summary>
        private async Task Do(bool isStart)
        {
            try
            {
                // A load error blocks submission entirely, so a partially valid file can never be
                // submitted.
                if (!string.IsNullOrEmpty(ErrorMsg))
                    throw new Exception(ErrorMsg);

                foreach (ToPriceOrderAddViewModel item in Items)
                {
                    await item.Do(isStart);
                }

                // The dialog closes only after every item has completed without an exception.
                this.CloseCommand.Execute("");
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
            }
        }

        private ICommand _StartAllCommand;
        /// <summary>
        /// Like AddCommand, but calls Do(true) so that each row's Do receives the start flag.
        /// </summary>
        public ICommand StartAllCommand
        {
            get
            {
                if (_StartAllCommand == null)
                {
                    _StartAllCommand = new AsyncCommand<object>(async (o) =>
                    {
                        await Do(true);
                    }, (o) => { return true; });
                }

                return _StartAllCommand;
            }
        }


        /// <summary>
        /// Stores the strategy category. Obj.StrategeSubType selects every parsing branch in
        /// LoadFile, so this must happen before FileName is first assigned.
        /// </summary>
        public ToPriceOrderCSVImportViewModel(ToPriceOrderStrategyCategoryCore obj)
        {
            this.Obj = obj;
        }

        /// <summary>
        /// Set only by the constructor in this class. The private setter keeps the subtype fixed
        /// for the lifetime of the dialog.
        /// </summary>
        public ToPriceOrderStrategyCategoryCore Obj { get; private set; }
    }
}
