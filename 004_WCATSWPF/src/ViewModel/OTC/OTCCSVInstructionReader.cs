/*
 * Turns a comma-separated file of OTC algorithmic order instructions into a list of
 * OTCClientInstruction objects, or shows an error box and returns null. ReadCSVInstructionFile
 * drops blank rows and checks that every row has 11 or 12 columns. It then validates each row
 * against account data, order fields and the algo whitelist built by UpdateAlgoList, and parses
 * the algo-specific time and rate columns through ConvertTime into an order parameter string.
 * Errors are gathered across all rows and reported together, so the file is accepted only when
 * every row passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSCS.Utils;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// Holds no state; its only public entry point is the static ReadCSVInstructionFile.
    /// </summary>
    public class OTCCSVInstructionReader
    {
        /// <summary>
        /// Returns the parsed instructions on success and null on any failure, after showing the
        /// exception message in a message box; callers must check for null rather than catch.
        /// Column layout by index: 0 account type, 1 account, 2 symbol, 3 trade side, 4 order type,
        /// 5 quantity, 6 price, 7 algo type. In 12-column rows a sub-contract ID sits at 8, and the
        /// algo time and rate columns follow.
        /// </summary>
        public static IEnumerable<OTCClientInstruction> ReadCSVInstructionFile(string filePath)
        {
            try
            {
                // The using block disposes the reader on every exit, including the exceptions
                // thrown inside it, before the catch below shows the message.
                using (CSVReader csvReader = new CSVReader(filePath, ','))
                {
                    List<string[]> originalDataRows = csvReader.Lines().ToList();
                    // Zero lines covers only an empty file. A file holding nothing but blank lines
                    // passes here and ends with an empty dataRows, which returns an empty list
                    // rather than an error.
                    if (originalDataRows.Count == 0)
                    {
                        throw new Exception($"没有读取到指令，请检查导入的文件");
                    }
                    // A row is dropped when it has no cells, or a single cell that is empty after
                    // trimming, such as a blank line between instructions. Row numbers in every
                    // later message come from dataRows.IndexOf(row) + 1, so they count only kept
                    // rows and skip dropped blank lines.
                    List<string[]> dataRows = originalDataRows.Where(x => x.Length > 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();
                    List<string> rowsMessage = new List<string>();

                    // Checks the shape of every row before any field is read, so the fixed indexes
                    // used below, up to row[10] or row[11], stay in range. All bad rows are listed
                    // in one message.
                    foreach (var row in dataRows)
                    {
                        if (row.Length != 11 && row.Length != 12)
                        {
                            rowsMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行{Properties.Resources.Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe}{11.ToString()}或者12列");
                        }
                    }

                    if (rowsMessage.Count > 0)
                    {
                        throw new Exception($"{Properties.Resources.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n{string.Join("\r\n", rowsMessage)}");
                    }

                    List<string> businessMessage = new List<string>();
                    List<OTCClientInstruction> results = new List<OTCClientInstruction>();
                    // Each row goes through one chain of checks, and only the first failing check
                    // is reported for that row. A failing row is never added to results.
                    foreach (var row in dataRows)
                    {
                        OTCClientInstruction instruction = new OTCClientInstruction();
                        // Every instruction built here has type 'O' and an empty ClientId until
                        // the whole file has passed.
                        instruction.InstructionType = 'O';
                        instruction.ClientId = string.Empty;
                        instruction.AcctType = row[0].Trim();
                        instruction.Acct = row[1].Trim();
                        instruction.Symbol = row[2].Trim();
                        instruction.Tradeside = row[3].Trim();
                        instruction.OrderType = row[4].Trim();
                        // Qty and Price pass -1 as the fallback value. The Qty <= 0 check rejects
                        // a fallback quantity, but a fallback price is rejected only when
                        // OrderType is "0".
                        instruction.Qty = row[5].Trim().ToInt(-1);
                        instruction.Price = row[6].Trim().ToDouble(-1);
                        instruction.AlgoType = row[7].Trim();
                        // In 12-column rows column 8 is the sub-contract ID. In 11-column rows
                        // column 8 is the first algo column, and the sub-contract parameter is
                        // stored as an empty string.
                        instruction.SubContractID = row.Length == 12 ? row[8].Trim() : "";

                        if (instruction.AcctType.IsNullOrEmptyOrWhiteSpace())
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error acct type cannot be empty :{instruction.AcctType}");
                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：账户类型不能为空");
                        }
                        else if (instruction.Acct.IsNullOrEmptyOrWhiteSpace())
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error account cannot be empty :{instruction.Acct}");
                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：账户不能为空");
                        }
                        else if (CATSAccountInfoAdapter.GetModelAccount(instruction.Acct, instruction.AcctType) == null)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error account does not exist :{instruction.Acct}");
                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：账户不存在");
                        }
                        else if (!CATSAccountInfoAdapter.IsAccountValide(instruction.Acct, instruction.AcctType))
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error account not logged in: {instruction.Acct}");
                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：账户未登录");
                        }
                        else if (!CATSBizBase.IsFixEQDAcct(instruction.AcctType) && !CATSBizBase.IsGFixEQDAcct(instruction.AcctType))
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error account type must be EDQ account: {instruction.AcctType}");
                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：账号类型不是EQD账户");
                        }
                        else if (instruction.Qty <= 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error qty : {instruction.Qty}");
                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：数量必须大于0");
                        }
                        else if (instruction.Price <= 0 && instruction.OrderType == "0")
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error price : {instruction.Price}");
                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：订单类型为限价单时，价格必须大于0");
                        }
                        else if (!UpdateAlgoList(instruction))
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error : {instruction.Acct}");
                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：证券代码、价格类型、算法类型不匹配");
                        }
                        else
                        {
                            // Every accepted instruction carries at least the algo ID and
                            // sub-contract entries. ConvertDicToString turns this dictionary into
                            // OrderParam once the row has passed every check.
                            Dictionary<string, string> param = new Dictionary<string, string>();
                            param[OTCAlgoTradeHelper.OrderParamKey_AlgoID] = instruction.AlgoType;
                            param[OTCAlgoTradeHelper.OrderParamKey_SubContract] = instruction.SubContractID;

                            // DMA, MOO and MOC read no columns after the fixed ones, so any extra
                            // cells in those rows are ignored and no time parameters are added.
                            if (param[OTCAlgoTradeHelper.OrderParamKey_AlgoID] != OTCAlgoTradeHelper.AlgoID_DMA
                                && param[OTCAlgoTradeHelper.OrderParamKey_AlgoID] != OTCAlgoTradeHelper.AlgoID_MOO
                                && param[OTCAlgoTradeHelper.OrderParamKey_AlgoID] != OTCAlgoTradeHelper.AlgoID_MOC)
                            {
                                // offset points at the first algo column: 8 in an 11-column row,
                                // and 9 when the sub-contract column shifts everything right. For
                                // an 11-column row, the start time is row[8], the end time row[9]
                                // and the algo-specific value row[10].
                                int offset = row.Length == 11 ? 8 : 9;
                                // Every timed algo other than QMOC needs both a start and an end
                                // time. QMOC reads only a start time, in the else branch.
                                if (param[OTCAlgoTradeHelper.OrderParamKey_AlgoID] != OTCAlgoTradeHelper.AlgoID_QMOC)
                                {
                                    // ConvertTime returns DateTime.MinValue when a cell cannot be
                                    // parsed, and that value is the failure signal checked next.
                                    DateTime nstartTime = ConvertTime(row[offset].Trim());
                                    DateTime nendTime = ConvertTime(row[offset + 1].Trim());

                                    if (nstartTime == DateTime.MinValue)
                                    {
                                        businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：开始时间数据类型错误");
                                        // continue skips the duplicate check and leaves the row
                                        // out of results. The recorded message still makes the
                                        // whole file fail at the end.
                                        continue;
                                    }
                                    if (nendTime == DateTime.MinValue)
                                    {
                                        businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：结束时间数据类型错误");
                                        continue;
                                    }
                                    // Equal times are also rejected: a start of 09:30:00 with an
                                    // end of 09:30:00 fails, while 09:30:00 to 10:00:00 passes.
                                    if (nstartTime >= nendTime)
                                    {
                                        businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：开始时间不能大于等于结束时间");
                                        continue;
                                    }
                                    // The instruction keeps local HH:mm:ss strings, while the
                                    // order parameters get the same moments converted to UTC in
                                    // OTCAlgoTradeHelper.UTCTimeFormat.
                                    instruction.StartTime = nstartTime.ToString("HH:mm:ss");
                                    instruction.EndTime = nendTime.ToString("HH:mm:ss");

                                    param[OTCAlgoTradeHelper.OrderParamKey_BeginTime] = WHelper.LocalTime2UtcTime(nstartTime).ToString(OTCAlgoTradeHelper.UTCTimeFormat);
                                    param[OTCAlgoTradeHelper.OrderParamKey_EndTime] = WHelper.LocalTime2UtcTime(nendTime).ToString(OTCAlgoTradeHelper.UTCTimeFormat);

                                    // POV, SmartPOV and KFPOVCore take a participation rate from
                                    // row[offset + 2]. It must parse as a double and be at least
                                    // 0, so 0 is accepted.
                                    if (param[OTCAlgoTradeHelper.OrderParamKey_AlgoID] == OTCAlgoTradeHelper.AlgoID_POV
                                        || param[OTCAlgoTradeHelper.OrderParamKey_AlgoID] == OTCAlgoTradeHelper.AlgoID_SmartPOV
                                        || param[OTCAlgoTradeHelper.OrderParamKey_AlgoID] == OTCAlgoTradeHelper.AlgoID_KFPOVCore)
                                    {
                                        if (!row[offset + 2].Trim().IsDouble())
                                        {
                                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error participateRate : {row[offset + 2].Trim()}");
                                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：跟量比例数据类型错误");
                                            continue;
                                        }
                                        else if (row[offset + 2].Trim().ToDouble(-1) < 0)
                                        {
                                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error participateRate : {row[offset + 2].Trim()}");
                                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：跟量比例必须大于等于0");
                                            continue;
                                        }

                                        // The parameter keeps the trimmed text as written, while
                                        // FollowUpRatio is converted separately with ToInt and a
                                        // -1 fallback.
                                        param[OTCAlgoTradeHelper.OrderParamKey_ParticipateRate] = row[offset + 2].Trim();
                                        instruction.FollowUpRatio = row[offset + 2].Trim().ToInt(-1);
                                    }
                                    else if (param[OTCAlgoTradeHelper.OrderParamKey_AlgoID] == OTCAlgoTradeHelper.AlgoID_Iceberg)
                                    {
                                        if (!row[offset + 2].Trim().IsLong())
                                        {
                                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error qtyExposed : {row[offset + 2].Trim()}");
                                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：暴露在外数量数据类型错误");
                                            continue;
                                        }
                                        else if (row[offset + 2].Trim().ToLong(-1) < 0)
                                        {
                                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error qtyExposed : {row[offset + 2].Trim()}");
                                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：暴露在外数量必须大于等于0");
                                            continue;
                                        }

                                        param[OTCAlgoTradeHelper.OrderParamKey_QtyExposed] = row[offset + 2].Trim();
                                        instruction.ExposedQuantity = row[offset + 2].Trim().ToInt(-1);
                                    }
                                    else if (param[OTCAlgoTradeHelper.OrderParamKey_AlgoID] == OTCAlgoTradeHelper.AlgoID_HXTWAP
                                        || param[OTCAlgoTradeHelper.OrderParamKey_AlgoID] == OTCAlgoTradeHelper.AlgoID_HXVWAP)
                                    {
                                        if (!row[offset + 2].Trim().IsLong())
                                        {
                                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error maxPartRate : {row[offset + 2].Trim()}");
                                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：最大量比数据类型错误");
                                            continue;
                                        }
                                        else if (row[offset + 2].Trim().ToLong(-1) < 0)
                                        {
                                            WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error qtyExposed : {row[offset + 2].Trim()}");
                                            businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：最大量比必须大于等于0");
                                            continue;
                                        }

                                        param[OTCAlgoTradeHelper.OrderParamKey_MaxPartRate] = row[offset + 2].Trim();
                                        instruction.MaximumParticipateRate = row[offset + 2].Trim().ToInt(-1);
                                    }
                                }
                                else
                                {
                                    // For QMOC only row[offset] is read, as the begin time.
                                    // EndTime is not assigned and no end-time parameter is added.
                                    DateTime qmocTime = ConvertTime(row[offset].Trim());
                                    if (qmocTime == DateTime.MinValue)
                                    {
                                        businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：开始日期数据类型错误");
                                        continue;
                                    }

                                    param[OTCAlgoTradeHelper.OrderParamKey_BeginTime] = WHelper.LocalTime2UtcTime(qmocTime).ToString(OTCAlgoTradeHelper.UTCTimeFormat);
                                    instruction.StartTime = qmocTime.ToString("HH:mm:ss");
                                }
                            }

                            // The duplicate key is account type, account, symbol, trade side and
                            // algo type. Price, quantity and times are not compared, so two rows
                            // that differ only in quantity clash. The later row is the one
                            // reported, and only when the earlier one was accepted into results.
                            if (results.Where(p => p.AcctType == instruction.AcctType && p.Acct == instruction.Acct && p.Symbol == instruction.Symbol && p.Tradeside == instruction.Tradeside && p.AlgoType == instruction.AlgoType).Count() > 0)
                            {
                                WHelper.AppendEventLog(LogLevel.Info, $"read OTC csv instruction error data duplication");
                                businessMessage.Add($"{Properties.Resources.Res_TheFirst}{dataRows.IndexOf(row) + 1}行：账户、证券代码、交易方向、算法类型重复");
                            }
                            else
                            {
                                instruction.OrderParam = OTCAlgoTradeHelper.ConvertDicToString(param);
                                results.Add(instruction);
                            }
                        }
                    }
                    // Acceptance is all or nothing: any business error discards every valid
                    // instruction and reports all messages in one exception.
                    if (businessMessage.Count > 0)
                    {
                        throw new Exception($"{Properties.Resources.Res_WrongDataFormatTheDetailsAreAsFollows}\r\n{string.Join("\r\n", businessMessage)}");
                    }

                    // ClientId is set only after all checks pass. For example, a file named
                    // batch01.csv gives the ClientId batch01 to every instruction.
                    results.ForEach(x => x.ClientId = System.IO.Path.GetFileNameWithoutExtension(filePath));
                    return results;
                }
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ex.Message, Properties.Resources.Res_Remind);
            }
            return null;
        }

        /// <summary>
        /// Tries WHelper.ToDateTime first and falls back to the exact HH:mm:ss format.
        /// DateTime.MinValue from both attempts means the text is not a time.
        /// </summary>
        private static DateTime ConvertTime(string time)
        {
            DateTime result = WHelper.ToDateTime(time, null);
            if(result == DateTime.MinValue)
            {
                result = time.ToDateTime("HH:mm:ss", DateTime.MinValue);
            }
            return result;
        }

        /// <summary>
        /// Builds the algo IDs allowed for this instruction and reports whether AlgoType is among
        /// them by exact string match. The base whitelist depends on the symbol: futures, China
        /// exchange, or any other exchange. In each branch, account types accepted by IsQFEQDAcct
        /// or IsQGFEQDAcct narrow the list to its intersection with the EQD quick whitelist, and
        /// OrderType "1" narrows it to the market-price whitelist.
        /// </summary>
        private static bool UpdateAlgoList(OTCClientInstruction instruction)
        {
            List<string> algoIDs = new List<string>();
            // The futures test comes first, so a future symbol never reaches the exchange checks.
            if (WHelper.IsFutureSymbol(instruction.Symbol))
            {
                algoIDs = OTCServiceUtils.GetFutureAlgoWhiteList();
                if (CATSBizBase.IsQFEQDAcct(instruction.AcctType) || CATSBizBase.IsQGFEQDAcct(instruction.AcctType))
                {
                    algoIDs = OTCServiceUtils.GetIntersection(algoIDs, OTCServiceUtils.GetEQDQuickAlgoWhiteList());
                }
                if (instruction.OrderType == "1")
                {
                    algoIDs = OTCServiceUtils.GetIntersection(algoIDs, OTCServiceUtils.GetMarketPriceOrderAlgoWhiteList());
                }
            }
            else if (WHelper.IsChinaExchange(instruction.Symbol.ExtractExchange()))
            {
                algoIDs = OTCServiceUtils.GetChinaExchangeAlgoWhiteList();
                if (CATSBizBase.IsQFEQDAcct(instruction.AcctType) || CATSBizBase.IsQGFEQDAcct(instruction.AcctType))
                {
                    algoIDs = OTCServiceUtils.GetIntersection(algoIDs, OTCServiceUtils.GetEQDQuickAlgoWhiteList());
                }
                if (instruction.OrderType == "1")
                {
                    algoIDs = OTCServiceUtils.GetIntersection(algoIDs, OTCServiceUtils.GetMarketPriceOrderAlgoWhiteList());
                }
                // GGT symbols lose any algo on the GGT blacklist, applied after both
                // intersections.
                if (WHelper.IsGGTSymbol(instruction.Symbol))
                {
                    algoIDs.RemoveAll(item => OTCServiceUtils.GetGGTAlgoBlackList().Contains(item));
                }

                // External algos are appended after all narrowing, so on China exchanges they pass
                // regardless of account type, order type or the GGT blacklist.
                algoIDs.AddRange(OTCServiceUtils.GetExternalAlgoList());
            }
            else
            {
                algoIDs = OTCServiceUtils.GetOverseaExchangeAlgoWhiteList();
                if (CATSBizBase.IsQFEQDAcct(instruction.AcctType) || CATSBizBase.IsQGFEQDAcct(instruction.AcctType))
                {
                    algoIDs = OTCServiceUtils.GetIntersection(algoIDs, OTCServiceUtils.GetEQDQuickAlgoWhiteList());
                }
                if (instruction.OrderType == "1")
                {
                    algoIDs = OTCServiceUtils.GetIntersection(algoIDs, OTCServiceUtils.GetMarketPriceOrderAlgoWhiteList());
                }
            }
            // An empty list, for example when an intersection shares nothing, makes every algo
            // type fail.
            return algoIDs.Where(p => p == instruction.AlgoType).FirstOrDefault() != null;
        }
    }
}
