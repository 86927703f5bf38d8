/*
 * Turns trading, market-data, account, credit-lending and strategy records into one flat text form
 * in which every field is separated by the control character U+0002, and reads the table form of
 * that text back. Most builders emit a table: the column count, the row count, the column names,
 * then each row's values in header order, all joined into a single separator-delimited sequence.
 * Row boundaries are not marked, so a reader recovers rows only by counting off one column-count
 * of fields at a time. ParseTD is that reader, and GetGridDataTD is the generic writer whose
 * output it round-trips. The class keeps no state, and a few builders write bare field lists or
 * leave out the names block instead of the table shape.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.LendEntrust;

namespace WCATSWPF.DataService
{
    /// <summary>
    /// Static conversion helpers sharing one private separator. For n columns and r rows the table
    /// layout is n, r, the n names, then n×r values, which is 2 + n + n·r fields in all; two
    /// columns and three rows give 2 + 2 + 6 = 10 fields. In the examples below, | stands for the
    /// separator character.
    /// </summary>
    public class TransportData
    {
        /// <summary>
        /// Supplies the one field separator: a one-character string holding U+0002. ParseTD splits
        /// on it and every builder joins with it, so changing it changes the format for writers and
        /// reader at once. Values are not escaped, so any field that itself contains this character
        /// would add an extra field for the reader and move every later value over by one.
        /// </summary>
        private static string GetSepString()
        {
            return '\u0002'.ToString();
        }
        /// <summary>
        /// Reads a table produced by the builders into its column names and its rows. It returns
        /// null for a null or empty string, for fewer than three fields, for a column count below
        /// 1, for a negative row count, or when there are too few fields to hold the names. The
        /// declared row count is only checked to be non-negative. The rows actually returned are
        /// the complete groups of `columns` fields that follow the names.
        /// </summary>
        public static Tuple<List<string>, List<List<string>>> ParseTD(string td)
        {
            // An empty string is what most builders return for no data, so that case also ends as
            // null.
            if (!string.IsNullOrEmpty(td))
            {
                // Splitting on the single separator character turns header, names and data into
                // one flat array. A string with no separator becomes a one-element array, which is
                // too short to be a table.
                string[] items = td.Split(GetSepString().ToCharArray());

                // -1 means "not read". Both counts stay -1 unless the array has at least three
                // entries, and the checks below then reject the input.
                int columns = -1;
                int rows = -1;
                List<string> columnNames = new List<string>();
                List<List<string>> datas = new List<List<string>>();
                // A bare header such as "2|0" has only two items and is rejected. Even a table
                // with no rows therefore needs at least one column name after the counts.
                if (items.Length > 2)
                {
                    // The first two fields are the declared column count and row count, read
                    // through ToInt with -1 as the given default.
                    columns = items[0].ToInt(-1);
                    rows = items[1].ToInt(-1);
                }
                // The names take items 2 through 1 + columns. With columns = 3 they are items 2, 3
                // and 4, so at least five items are needed. A count that is larger than the data
                // rejects the whole string.
                if (columns > 0 && rows >= 0 && items.Length >= 2 + columns)
                {
                    // Copies the names in order, so the returned names list has exactly `columns`
                    // entries.
                    for (int i = 2; i < 2 + columns; i++)
                    {
                        columnNames.Add(items[i]);
                    }
                }

                // Rows are read only when the names were read, which also guarantees that columns
                // is positive. Without that, a step of zero in the loop below would never advance.
                if (columnNames.Count > 0)
                {
                    // Data starts just after the names, at index 2 + columns, and is read in steps
                    // of `columns`. The condition i + columns <= items.Length keeps only complete
                    // rows. For "2|1|A|B|x|y" there are 6 items: the first row starts at 4, and 4
                    // + 2 <= 6 gives [x, y]. The next start, 6, fails 8 <= 6. A stray seventh
                    // field "z" would also stop the loop, and z would be dropped.
                    for (int i = 2 + columns; i + columns <= items.Length; i += columns)
                    {
                        // Each row is a new list of exactly `columns` strings copied in order, so
                        // every inner list matches the length of the names list.
                        List<string> row = new List<string>();
                        for (int j = 0; j < columns; j++)
                        {
                            row.Add(items[i + j]);
                        }
                        datas.Add(row);
                    }
                }

                // Having at least one name is the only success condition. A valid table with zero
                // data rows returns its names together with an empty row list, not null.
                if (columnNames.Count > 0)
                {
                    return new Tuple<List<string>, List<List<string>>>(columnNames, datas);
                }
            }
            // null stands both for empty input and for every rejected header, so a caller cannot
            // tell the two apart.
            return null;
        }

        /// <summary>
        /// Wraps one record in a one-element list so it gets the same layout as the list overload,
        /// with a row count of 1. The columns argument is passed on unchanged.
        /// </summary>
        public static string GetMarketDataTD(CATSBizMarketData md, string columns)
        {
            return GetMarketDataTD(new List<CATSBizMarketData>() { md }, columns);
        }
        /// <summary>
        /// Writes market-data records as the literal count "72", the record count, and then each
        /// record's fields. Unlike the other table builders, no block of column names sits between
        /// the counts and the data. Each record gives 32 scalar fields plus the elements of four
        /// arrays (bid prices, ask prices, bid volumes, ask volumes). The arrays are joined inline
        /// with the same separator, so the number of fields per record depends on their lengths. A
        /// null or empty list gives an empty string.
        /// </summary>
        public static string GetMarketDataTD(List<CATSBizMarketData> mds, string columns)
        {
            // Returns early, so the "72" header is never written for an empty list.
            if (mds == null || mds.Count == 0)
            {
                return string.Empty;
            }
            // Only the m_dblAccer value is formatted with this culture. The other numbers in the
            // row use the default ToString, which follows the current thread culture.
            var culture = CultureInfo.CreateSpecificCulture("en-US");

            // Each record becomes one separator-joined string. The arrays are flattened by nested
            // joins with the same separator, so once joined nothing separates a record's arrays
            // from its scalars. The order of entries in this array is the only thing that says
            // which value is which.
            List<string> datas = (from md in mds
                                  select String.Join(GetSepString(),
                                      new[] { md.m_strSymbol,md.m_strDate,md.m_strTime,md.m_nStopMark.ToString(),
                                     md.m_ncjbs.ToString(),
                                    md.m_strFutureCode,md.m_strstkName,md.m_dblLastPrice.ToString(),md.m_dblOpenPrice.ToString(),
                                    md.m_dblHighPrice.ToString(),md.m_dblLowPrice.ToString(),md.m_dblPrevClosePrice.ToString(),
                                    md.m_dblClosePrice.ToString(),md.m_dblHighLimited.ToString(),md.m_dblLowLimited.ToString(),
                                    md.m_dblSettlement.ToString(),md.m_dblPrevSettlement.ToString(),String.Join(GetSepString(), md.m_dblBidPrice),
                                    string.Join(GetSepString(), md.m_dblAskPrice),md.m_dblTurnover.ToString(),
                                    md.m_dblPeRatio1.ToString(),md.m_dblPeRatio2.ToString(),md.m_dblPrevDelta.ToString(),md.m_dblCurDelta.ToString(),
                                    md.m_nOpenInterest.ToString(),md.m_nPrevOpenInterest.ToString(),
                                    md.m_nVolume.ToString(),md.m_nCurVol.ToString(),string.Join(GetSepString(),md.m_nBidVol),string.Join(GetSepString(),md.m_nAskVol),
                                    md.m_dblIOPV.ToString(), md.m_dblYieldToMaturity.ToString(),

                                    md.m_dblAccer.ToString(culture),md.m_dblWeightedAvgBidPrice.ToString(),
                                    md.m_dblWeightedAvgAskPrice.ToString() ,md.m_nStatus.ToString()}
                                )).ToList();
            // The first field is the literal "72" rather than a count taken from the data. The
            // second field is the number of records.
            List<string> td = new List<string>()
            {
                "72",datas.Count.ToString()
            };
            // Records follow the two counts directly, with nothing between them.
            td.AddRange(datas);
            // For one record the output is "72|1|" followed by that record's fields, symbol first
            // and status last.
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Flattens one snapshot into six fields with no counts or names: symbol, last price,
        /// previous close, volume, turnover and time. A null snapshot gives an empty string, and
        /// the numbers use default ToString formatting.
        /// </summary>
        public static string GetMarketDataSnapshotTD(CATSBizMarketDataSnapshot md, string columns)
        {
            if (md == null)
            {
                return string.Empty;
            }
            // A reader must know this fixed order of six, since nothing in the output names the
            // fields.
            return string.Join(GetSepString(), new[] { md.m_strSymbol,md.m_dblLastPrice.ToString(),md.m_dblPreClosePrice.ToString(),
                                    md.m_nVolume.ToString(),md.m_dblTurnover.ToString(),md.m_strTime});
        }

        /// <summary>
        /// Builds a 36-column table of trading-account fund records, one row per fund in list
        /// order. Header names and values are matched only by position, so the two lists below must
        /// keep the same order and length.
        /// </summary>
        public static string GetTradeAcctFundTD(IList<CATSBizTradeAcctFund> funds)
        {
            // A null or empty list gives an empty string, not a zero-row table. ParseTD maps that
            // to null.
            if (funds == null || funds.Count == 0)
            {
                return string.Empty;
            }
            // The order of these names must match the order of the values below one for one.
            // Inserting a name without its value, or a value without its name, would shift every
            // later column for the reader, which counts off rows by the header count.
            var columnHeaders = new List<string>()
            {
                "CurrentBalance",
                "EnabledBalance",
                "MoneyType",
                "FundAcct",
                "BeginBalance",
                "FetchBalance",
                "FrozenBalance",
                "UnfrozenBalance",
                "Deposit",
                "Withdraw",
                "FrozenMargin",
                "FrozenCash",
                "CurrMargin",
                "CloseProfit",
                "PositionProfit",
                "PreBalance",
                "PreMargin",
                "PreDeposit",
                "PreCredit",
                "PreMortgage",
                "Mortgage",
                "Credit",
                "FrozenCommission",
                "Commission",
                "DynamicEquity",
                "OptionCloseProfile",
                "EnableBailBalance",
                "UsedBailBalance",
                "UsedPurBalance",
                "EnablePurBalace",
                "NetBuyAmount",
                "WithdrawnRate",
                "FilledRate",
                "RejectedRate",
                "ClearAmt",
                "AdjustAmt"
            };
            // en-US formatting keeps doubles in the en-US form, so a balance of 1234.5 is written
            // "1234.5" rather than the comma form that some machine cultures produce.
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Each fund becomes one separator-joined string of its 36 values. After the final join
            // the row boundaries disappear, and only the count of 36 marks them. The two string
            // fields go through plain ToString.
            var datas = (from fund in funds
                         select String.Join(GetSepString(), new[] {
                            fund.m_dblCurrentBalance.ToString(culture),
                            fund.m_dblEnabledBalance.ToString(culture),
                            fund.m_strMoneyType.ToString(),
                            fund.m_strFundAcct.ToString(),
                            fund.m_dblBeginBalance.ToString(culture),
                            fund.m_dblFetchBalance.ToString(culture),
                            fund.m_dblFrozenBalance.ToString(culture),
                            fund.m_dblUnfrozenBalace.ToString(culture),
                            fund.m_dblDeposit.ToString(culture),
                            fund.m_dblWithdraw.ToString(culture),
                            fund.m_dblFrozenMargin.ToString(culture),
                            fund.m_dblFrozenCash.ToString(culture),
                            fund.m_dblCurrMargin.ToString(culture),
                            fund.m_dblCloseProfit.ToString(culture),
                            fund.m_dblPositionProfit.ToString(culture),
                            fund.m_dblPreBalance.ToString(culture),
                            fund.m_dblPreMargin.ToString(culture),
                            fund.m_dblPreDeposit.ToString(culture),
                            fund.m_dblPreCredit.ToString(culture),
                            fund.m_dblPreMortgage.ToString(culture),
                            fund.m_dblMortgage.ToString(culture),
                            fund.m_dblCredit.ToString(culture),
                            fund.m_dblFrozenCommission.ToString(culture),
                            fund.m_dblCommission.ToString(culture),
                            fund.m_dblDynamicEquity.ToString(culture),
                            fund.m_dblOptionCloseProfile.ToString(culture),
                            fund.m_dblEnableBailBalance.ToString(culture),
                            fund.m_dblUsedBailBalance.ToString(culture),
                            fund.m_dblUsedPurBalance.ToString(culture),
                            fund.m_dblEnablePurBalace.ToString(culture),
                            fund.m_dblNetBuyAmount.ToString(culture),
                            fund.m_dblWithdrawnRate.ToString(culture) ,
                            fund.m_dblFilledRate.ToString(culture)  ,
                            fund.m_dblRejectedRate.ToString(culture),
                            fund.m_dblClearAmt.ToString(culture),
                            fund.m_dblAdjustAmt.ToString(culture)
                    })).ToList();
            // The header pair is the column count, taken from the names list, and the row count.
            // With two funds it reads "36|2".
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            // Names must come before rows, because the reader treats the fields right after the
            // counts as names.
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            // For one fund the result is "36|1|CurrentBalance|…|AdjustAmt|" followed by that
            // fund's 36 values: 2 + 36 + 36 = 74 fields.
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 34-column table of credit-account fund records, one row per record in list
        /// order. A null or empty list gives an empty string. One column, Assure_asset, is computed
        /// here rather than read from the record.
        /// </summary>
        public static string GetCreditAcctFundTD(List<CATSBizCreditAcctFund> funds)
        {
            if (funds == null || funds.Count == 0)
            {
                return string.Empty;
            }
            // Names pair with the values below by position, so Assure_asset must stay the fifth
            // entry in both lists.
            var columnHeaders = new List<string>()
            {
                "FundAcct",
                "AcctType",
                "Fund_asset",
                "Market_value",
                "Assure_asset",
                "Total_debit",
                "Fetch_balance",
                "Per_assurescale_value",
                "Enable_bail_balance",
                "Used_bail_balance",
                "Assure_enbuy_balance",
                "Fin_enbuy_balance",
                "Slo_enrepaid_balance",
                "Fin_enrepaid_balance",
                "Fin_max_quota"                 ,
                "Fin_enable_quota"              ,
                "Fin_used_quota"                ,
                "Fin_used_bail"                 ,
                "Fin_compact_balance"           ,
                "Fin_compact_fare"              ,
                "Fin_compact_interest"          ,
                "Fin_market_value"              ,
                "Fin_income"                    ,
                "Slo_max_quota"                 ,
                "Slo_enable_quota"              ,
                "Slo_used_quota"                ,
                "Slo_used_bail"                 ,
                "Slo_compact_balance"           ,
                "Slo_compact_fare"              ,
                "Slo_compact_interest"          ,
                "Slo_market_value"              ,
                "Slo_income"                    ,
                "Other_fare"                    ,
                "Underly_market_value"          ,
            };
            // Doubles are formatted in the en-US form, whatever the machine's own culture is.
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Assure_asset is Fund_asset plus Market_value, rounded to two decimals with "F2":
            // 1500 and 2500.5 give "4000.50". The other doubles use the general format and carry
            // as many decimals as they need. The account and account-type strings are copied as
            // they are.
            var datas = (from fund in funds
                         select String.Join(GetSepString(), new[] {
                            fund.m_strFundAcct,
                            fund.m_strAcctType,
                            fund.m_dblFund_asset.ToString(culture),
                            fund.m_dblMarket_value.ToString(culture),
                            (fund.m_dblFund_asset+fund.m_dblMarket_value).ToString("F2",culture),
                            fund.m_dblTotal_debit.ToString(culture),
                            fund.m_dblFetch_balance.ToString(culture),
                            fund.m_dblPer_assurescale_value.ToString(culture),
                            fund.m_dblEnable_bail_balance.ToString(culture),
                            fund.m_dblUsed_bail_balance.ToString(culture),
                            fund.m_dblAssure_enbuy_balance.ToString(culture),
                            fund.m_dblFin_enbuy_balance.ToString(culture),
                            fund.m_dblSlo_enrepaid_balance.ToString(culture),
                            fund.m_dblFin_enrepaid_balance.ToString(culture),
                            fund.m_dblFin_max_quota.ToString(culture)                 ,
                            fund.m_dblFin_enable_quota.ToString(culture)              ,
                            fund.m_dblFin_used_quota.ToString(culture)                ,
                            fund.m_dblFin_used_bail.ToString(culture)                 ,
                            fund.m_dblFin_compact_balance.ToString(culture)           ,
                            fund.m_dblFin_compact_fare.ToString(culture)              ,
                            fund.m_dblFin_compact_interest.ToString(culture)          ,
                            fund.m_dblFin_market_value.ToString(culture)              ,
                            fund.m_dblFin_income.ToString(culture)                    ,
                            fund.m_dblSlo_max_quota.ToString(culture)                 ,
                            fund.m_dblSlo_enable_quota.ToString(culture)              ,
                            fund.m_dblSlo_used_quota.ToString(culture)                ,
                            fund.m_dblSlo_used_bail.ToString(culture)                 ,
                            fund.m_dblSlo_compact_balance.ToString(culture)           ,
                            fund.m_dblSlo_compact_fare.ToString(culture)              ,
                            fund.m_dblSlo_compact_interest.ToString(culture)          ,
                            fund.m_dblSlo_market_value.ToString(culture)              ,
                            fund.m_dblSlo_income.ToString(culture)                    ,
                            fund.m_dblOther_fare.ToString(culture)                    ,
                            fund.m_dblUnderly_market_value.ToString(culture)          ,
                    })).ToList();
            // The header count here is 34, which matches the 34 values written per record.
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 47-column table of trading-account positions, one row per position. Columns
        /// cover quantities and prices, direction and hedge flag, open/close volumes and amounts,
        /// six cache quantities with _C and _S suffixes, average and income figures, and the ETF
        /// purchase/redeem and yesterday-frozen quantities. A null or empty list gives an empty
        /// string.
        /// </summary>
        public static string GetTradeAcctPositionTD(IList<CATSBizTradeAcctPosition> positions)
        {
            if (positions == null || positions.Count == 0)
            {
                return string.Empty;
            }
            // The name order is what readers rely on. Each name's value sits at the same index in
            // the value array below.
            var columnHeaders = new List<string>()
            {
                "Symbol",
                "CurrentQty",
                "EnabledQty",
                "CostPrice",
                "LastPrice",
                "MarketValue",
                "IncomeBalance",
                "FrozenQty",
                "UnfrozenQty",
                "BeginQty",
                "RealBuyQty",
                "RealSellQty",
                "StockName",
                "Direction",
                "PositionDate",
                "HedgeFlag",
                "LongFrozen",
                "ShortFrozen",
                "UseMargin",
                "PositionCost",
                "CloseProfit",

                "YdPosition",
                "OpenVolume",
                "OpenAmount",
                "CloseVolume",
                "CloseAmount",
                "TodayPosition",
                "CloseProfitByDate",
                "CloseProfitByTrade",
                "CurrentQtyCache_C",
                "EnabledQtyCache_C",
                "TodayPositionCache_C",
                "CurrentQtyCache_S",
                "EnabledQtyCache_S",
                "TodayPositionCache_S",
                "HoldQty",
                "RealOpenQty",
                "RealDropQty",
                "EntrustDropQty",
                "OpenAvgPrice",
                "BuyAvgQty",
                "AvgIncomeBalance",
                "ExerciseIncome",
                "DutyUsedBail",
                "PurchaseableQtyForEtf",
                "RedeemableQtyOfEtf",
                "YdFrozenQty",

            };
            // Doubles use en-US formatting. Most integer quantities use plain ToString, and the
            // last three are formatted with this culture as well.
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // String fields such as the symbol, stock name, direction and position date are copied
            // as stored. Each position becomes one joined string of 47 values.
            var datas = (from pos in positions
                         select String.Join(GetSepString(), new[] {
                            pos.m_strSymbol,
                            pos.m_nCurrentQty.ToString(),
                            pos.m_nEnabledQty.ToString(),
                            pos.m_dblCostPrice.ToString(culture),
                            pos.m_dblLastPrice.ToString(culture),
                            pos.m_dblMarketValue.ToString(culture),
                            pos.m_dblIncomeBalance.ToString(culture),
                            pos.m_nFrozenQty.ToString(),
                            pos.m_nUnfrozenQty.ToString(),
                            pos.m_nBeginQty.ToString(),
                            pos.m_nRealBuyQty.ToString(),
                            pos.m_nRealSellQty.ToString(),
                            pos.m_strStockName,
                            pos.m_strDirection,
                            pos.m_strPositionDate,
                            pos.m_strHedgeFlag,
                            pos.m_nLongFrozen.ToString(),
                            pos.m_nShortFrozen.ToString(),
                            pos.m_dblUseMargin.ToString(culture),
                            pos.m_dblPositionCost.ToString(culture),
                            pos.m_dblCloseProfit.ToString(culture),
                            pos.m_nYdPosition.ToString(),
                            pos.m_nOpenVolume.ToString(),
                            pos.m_dblOpenAmount.ToString(culture),
                            pos.m_nCloseVolume.ToString(),
                            pos.m_dblCloseAmount.ToString(culture),
                            pos.m_nTodayPosition.ToString(),
                            pos.m_dblCloseProfitByDate.ToString(culture) ,
                            pos.m_dblCloseProfitByTrade.ToString(culture),
                            pos.m_nCurrentQtyCache_C.ToString() ,
                            pos.m_nEnabledQtyCache_C.ToString() ,
                            pos.m_nTodayPositionCache_C.ToString(),
                            pos.m_nCurrentQtyCache_S.ToString() ,
                            pos.m_nEnabledQtyCache_S.ToString(),
                            pos.m_nTodayPositionCache_S.ToString(),
                            pos.m_dblHoldQty.ToString(culture) ,
                            pos.m_dblRealOpenQty.ToString(culture) ,
                            pos.m_dblRealDropQty.ToString(culture) ,
                            pos.m_dblEntrustDropQty.ToString(culture),
                            pos.m_dblOpenAvgPrice.ToString(culture) ,
                            pos.m_dblBuyAvgQty.ToString(culture)           ,
                            pos.m_dblAvgIncomeBalance.ToString(culture)    ,
                            pos.m_dblExerciseIncome.ToString(culture)      ,
                            pos.m_dblDutyUsedBail.ToString(culture),
                            pos.m_nPurchaseableQtyForEtf.ToString(culture)      ,
                            pos.m_nRedeemableQtyofEtf.ToString(culture)    ,
                            pos.m_nYdFrozenQty.ToString(culture)
                    })).ToList();
            // The header is "47|n", followed by the 47 names and then the n rows.
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }


        /// <summary>
        /// Builds a 34-column fund table for PMS trading accounts. Its columns are the first 34
        /// columns of the trading-account fund table, in the same order, without ClearAmt and
        /// AdjustAmt. A reader that looks columns up by name can therefore handle both. A null or
        /// empty list gives an empty string.
        /// </summary>
        public static string GetPMSTradeAcctFundTD(IList<CATSBizPMSTradeAcctFund> funds)
        {
            if (funds == null || funds.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "CurrentBalance",
                "EnabledBalance",
                "MoneyType",
                "FundAcct",
                "BeginBalance",
                "FetchBalance",
                "FrozenBalance",
                "UnfrozenBalance",
                "Deposit",
                "Withdraw",
                "FrozenMargin",
                "FrozenCash",
                "CurrMargin",
                "CloseProfit",
                "PositionProfit",
                "PreBalance",
                "PreMargin",
                "PreDeposit",
                "PreCredit",
                "PreMortgage",
                "Mortgage",
                "Credit",
                "FrozenCommission",
                "Commission",
                "DynamicEquity",
                "OptionCloseProfile",
                "EnableBailBalance",
                "UsedBailBalance",
                "UsedPurBalance",
                "EnablePurBalace",
                "NetBuyAmount",
                "WithdrawnRate",
                "FilledRate",
                "RejectedRate",

            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Values follow the header one for one. Doubles use en-US, and the two string fields
            // go through ToString.
            var datas = (from fund in funds
                         select String.Join(GetSepString(), new[] {
                            fund.m_dblCurrentBalance.ToString(culture),
                            fund.m_dblEnabledBalance.ToString(culture),
                            fund.m_strMoneyType.ToString(),
                            fund.m_strFundAcct.ToString(),
                            fund.m_dblBeginBalance.ToString(culture),
                            fund.m_dblFetchBalance.ToString(culture),
                            fund.m_dblFrozenBalance.ToString(culture),
                            fund.m_dblUnfrozenBalace.ToString(culture),
                            fund.m_dblDeposit.ToString(culture),
                            fund.m_dblWithdraw.ToString(culture),
                            fund.m_dblFrozenMargin.ToString(culture),
                            fund.m_dblFrozenCash.ToString(culture),
                            fund.m_dblCurrMargin.ToString(culture),
                            fund.m_dblCloseProfit.ToString(culture),
                            fund.m_dblPositionProfit.ToString(culture),
                            fund.m_dblPreBalance.ToString(culture),
                            fund.m_dblPreMargin.ToString(culture),
                            fund.m_dblPreDeposit.ToString(culture),
                            fund.m_dblPreCredit.ToString(culture),
                            fund.m_dblPreMortgage.ToString(culture),
                            fund.m_dblMortgage.ToString(culture),
                            fund.m_dblCredit.ToString(culture),
                            fund.m_dblFrozenCommission.ToString(culture),
                            fund.m_dblCommission.ToString(culture),
                            fund.m_dblDynamicEquity.ToString(culture),
                            fund.m_dblOptionCloseProfile.ToString(culture),
                            fund.m_dblEnableBailBalance.ToString(culture),
                            fund.m_dblUsedBailBalance.ToString(culture),
                            fund.m_dblUsedPurBalance.ToString(culture),
                            fund.m_dblEnablePurBalace.ToString(culture),
                            fund.m_dblNetBuyAmount.ToString(culture),
                            fund.m_dblWithdrawnRate.ToString(culture),
                            fund.m_dblFilledRate.ToString(culture),
                            fund.m_dblRejectedRate.ToString(culture)
                    })).ToList();
            // Both counts come from the actual lists, so they stay correct as long as names and
            // values keep the same length.
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 38-column position table for PMS accounts. It is the trading-account position
        /// table without the six cache columns and without the two ETF columns and YdFrozenQty. A
        /// null or empty list gives an empty string.
        /// </summary>
        public static string GetPMSTradeAcctPositionTD(IList<CATSBizPMSTradeAcctPosition> positions)
        {
            if (positions == null || positions.Count == 0)
            {
                return string.Empty;
            }
            // Names match the value array below by index, and the order of the shared columns is
            // the same as in the trading-account position table.
            var columnHeaders = new List<string>()
            {
                "Symbol",
                "CurrentQty",
                "EnabledQty",
                "CostPrice",
                "LastPrice",
                "MarketValue",
                "IncomeBalance",
                "FrozenQty",
                "UnfrozenQty",
                "BeginQty",
                "RealBuyQty",
                "RealSellQty",
                "StockName",
                "Direction",
                "PositionDate",
                "HedgeFlag",
                "LongFrozen",
                "ShortFrozen",
                "UseMargin",
                "PositionCost",
                "CloseProfit",

                "YdPosition",
                "OpenVolume",
                "OpenAmount",
                "CloseVolume",
                "CloseAmount",
                "TodayPosition",
                "CloseProfitByDate",
                "CloseProfitByTrade",
                "HoldQty",
                "RealOpenQty",
                "RealDropQty",
                "EntrustDropQty",
                "OpenAvgPrice",
                "BuyAvgQty",
                "AvgIncomeBalance",
                "ExerciseIncome",
                "DutyUsedBail",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Each position becomes one joined string of 38 values, in header order.
            var datas = (from pos in positions
                         select String.Join(GetSepString(), new[] {
                            pos.m_strSymbol,
                            pos.m_nCurrentQty.ToString(),
                            pos.m_nEnabledQty.ToString(),
                            pos.m_dblCostPrice.ToString(culture),
                            pos.m_dblLastPrice.ToString(culture),
                            pos.m_dblMarketValue.ToString(culture),
                            pos.m_dblIncomeBalance.ToString(culture),
                            pos.m_nFrozenQty.ToString(),
                            pos.m_nUnfrozenQty.ToString(),
                            pos.m_nBeginQty.ToString(),
                            pos.m_nRealBuyQty.ToString(),
                            pos.m_nRealSellQty.ToString(),
                            pos.m_strStockName,
                            pos.m_strDirection,
                            pos.m_strPositionDate,
                            pos.m_strHedgeFlag,
                            pos.m_nLongFrozen.ToString(),
                            pos.m_nShortFrozen.ToString(),
                            pos.m_dblUseMargin.ToString(culture),
                            pos.m_dblPositionCost.ToString(culture),
                            pos.m_dblCloseProfit.ToString(culture),
                            pos.m_nYdPosition.ToString(),
                            pos.m_nOpenVolume.ToString(),
                            pos.m_dblOpenAmount.ToString(culture),
                            pos.m_nCloseVolume.ToString(),
                            pos.m_dblCloseAmount.ToString(),
                            pos.m_nTodayPosition.ToString(),
                            pos.m_dblCloseProfitByDate.ToString(culture) ,
                            pos.m_dblCloseProfitByTrade.ToString(culture),
                            pos.m_dblHoldQty.ToString(culture)           ,
                            pos.m_dblRealOpenQty.ToString(culture)       ,
                            pos.m_dblRealDropQty.ToString(culture)       ,
                            pos.m_dblEntrustDropQty.ToString(culture)    ,
                            pos.m_dblOpenAvgPrice.ToString(culture)      ,
                            pos.m_dblBuyAvgQty.ToString(culture)         ,
                            pos.m_dblAvgIncomeBalance.ToString(culture)  ,
                            pos.m_dblExerciseIncome.ToString(culture)    ,
                            pos.m_dblDutyUsedBail.ToString(culture)
                    })).ToList();
            // The header is "38|n", followed by the names and then the rows.
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }


        /// <summary>
        /// Builds an 18-column table of futures position details, one row per detail in list order.
        /// A null or empty list gives an empty string.
        /// </summary>
        public static string GetFuturePosDetailTD(IList<FuturePositonDetail> details)
        {
            if (details == null || details.Count == 0)
            {
                return string.Empty;
            }
            // The 18 names here pair by index with the 18 values in the query below.
            var columnHeaders = new List<string>()
            {
                "TradeNo"
                ,"Symbol"
                ,"HedgeFlag"
                ,"Direction"
                ,"OpenDate"
                ,"Volume"
                ,"OpenPrice"
                ,"TradingDay"
                ,"TradeType"
                ,"CombInstrumentID"
                ,"CloseProfitByDate"
                ,"CloseProfitByTrade"
                ,"PositionProfitByDate"
                ,"PositionProfitByTrade"
                ,"Margin"
                ,"LastSettlementPrice"
                ,"CloseVolume"
                ,"CloseAmount"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Identifiers, dates and flags are copied as stored strings. The volumes use plain
            // ToString, and prices, profits, margin and amounts are en-US formatted.
            var datas = (from detail in details
                         select String.Join(GetSepString(), new[] {
                        detail.m_sTradeNo, detail.m_sSymbol, detail.m_sHedgeFlag, detail.m_sDirection, detail.m_sOpenDate,
                        detail.m_nVolume.ToString(), detail.m_dblOpenPrice.ToString(culture), detail.m_sTradingDay,
                        detail.m_sTradeType, detail.m_sCombInstrumentID,
                        detail.m_dblCloseProfitByDate.ToString(culture), detail.m_dblCloseProfitByTrade.ToString(culture),
                        detail.m_dblPositionProfitByDate.ToString(culture), detail.m_dblPositionProfitByTrade.ToString(culture),
                        detail.m_dblMargin.ToString(culture),
                        detail.m_dblLastSettlementPrice.ToString(culture),detail.m_nCloseVolume.ToString(), detail.m_dblCloseAmount.ToString(culture)
                        })).ToList();
            // Counts come from the header list and the row list. For three details the header is
            // "18|3".
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        public static string GetOrderUpdateSourceID(CATSBizOrderUpdate orderUpdate)
        {
            // IndexOf finds the first occurrence, so "a@@b@@c" gives "b@@c".
            var sepIndex = orderUpdate.m_strCorrId.IndexOf("@@");
            if (sepIndex > -1)
            {
                // Adding 2 skips both '@' characters. Substring at the very end of the string
                // returns "" rather than failing.
                return orderUpdate.m_strCorrId.Substring(sepIndex + 2);
            }
            // With no "@@" the column is written as an empty field, not left out, so the row keeps
            // its full width.
            return string.Empty;
        }

        /// <summary>
        /// Builds a 22-column table of order updates, one row per update. Twenty-one columns copy
        /// fields from the update, and Sourceid is derived from the correlation id. A null or empty
        /// list gives an empty string.
        /// </summary>
        public static string GetOrderUpdateTD(IList<CATSBizOrderUpdate> orders)
        {
            if (orders == null || orders.Count == 0)
            {
                return string.Empty;
            }
            // Names match the value array by position. Sourceid is second to last, just before
            // ClOrderNo.
            var columnHeaders = new List<string>()
            {
                "AcctType",
                "Acct",
                "CatsAcct",//使用catsAcct
                "Symbol",
                "OrderQty",
                "OrderPrice",
                "TradeSide",
                "OrderType",
                "OrderParam",
                "OrderNo",
                "CorrType",
                "CorrId",
                "FilledQty",
                "AvgPrice",
                "CancelQty",
                "Status",
                "OrderTime",
                "OrderDate",
                "LastTime",
                "Text",
                "Sourceid",
                "ClOrderNo",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Quantities and the status code use plain ToString, and prices use en-US. The
            // correlation id is written twice in effect: whole under CorrId, and as its suffix
            // after "@@" under Sourceid.
            var datas = (from ord in orders
                         select String.Join(GetSepString(), new[] {
                            ord.strAcctType ,
                            ord.strAcct     ,
                            ord.m_strCatsAcct,
                            ord.m_strSymbol ,
                            ord.m_nOrderQty.ToString() ,
                            ord.m_dblOrderPrice.ToString(culture),
                            ord.m_strTradeSide,
                            ord.m_strOrderType,
                            ord.m_strOrderParam,
                            ord.m_strOrderNo   ,
                            ord.m_strCorrType  ,
                            ord.m_strCorrId    ,
                            ord.m_nFilledQty.ToString(),
                            ord.m_dblAvgPrice.ToString(culture),
                            ord.m_nCancelQty.ToString(),
                            ord.m_nStatus.ToString()   ,
                            ord.m_strOrderTime ,
                            ord.m_strOrderDate ,
                            ord.m_strLastTime  ,
                            ord.m_strText,
                            GetOrderUpdateSourceID(ord),
                            ord.m_strClOrderNo
                    })).ToList();
            // The header is "22|n", followed by the names and then the rows.
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 10-column table of trade updates, one row per trade. Column names here start
        /// with a lower-case letter, unlike most other tables in this class. A null or empty list
        /// gives an empty string.
        /// </summary>
        public static string GetTradeUpdateTD(IList<TradeUpdate> trades)
        {
            if (trades == null || trades.Count == 0)
            {
                return string.Empty;
            }
            // The ten names pair by position with the ten values below.
            var columnHeaders = new List<string>()
            {
                "acctType",
                "acct",
                "symbol",
                "tradeSide",
                "orderNo",
                "tradeNo",
                "quantity",
                "price",
                "time",
                "tradeType"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Quantity uses plain ToString and price uses en-US. Account, symbol, side, order and
            // trade numbers, time and type are copied as strings.
            var datas = (from trade in trades
                         select String.Join(GetSepString(), new[] {
                            trade.acctType,
                            trade.acct,
                            trade.symbol,
                            trade.tradeSide,
                            trade.orderNo,
                            trade.tradeNo,
                            trade.quantity.ToString() ,
                            trade.price.ToString(culture),
                            trade.time,
                            trade.tradeType
                    })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Flattens one cancel notice into nine fields with no counts or names: account type,
        /// account, m_strCatsAcct, order number, original order number, status, order time, order
        /// date and text. A null update gives an empty string.
        /// </summary>
        public static string GetCancelOrderNoticeTD(CATSBizOrderUpdate orderUpdate)
        {
            if (orderUpdate == null)
            {
                return string.Empty;
            }
            // A reader must know this fixed order of nine, since nothing in the output names the
            // fields. Only the status is converted, with plain ToString.
            return string.Join(GetSepString(), new[]{
                orderUpdate.strAcctType,
                orderUpdate.strAcct,
                orderUpdate.m_strCatsAcct,
                orderUpdate.m_strOrderNo,
                orderUpdate.m_strOriginalOrderNo,
                orderUpdate.m_nStatus.ToString(),
                orderUpdate.m_strOrderTime,
                orderUpdate.m_strOrderDate,
                orderUpdate.m_strText
            });
        }

        /// <summary>
        /// Generic writer for a grid that is already in table form. It writes the name count, the
        /// row count, the names, and then each row joined with the separator. It is the counterpart
        /// of ParseTD: names [A, B] and rows [[x, y]] give "2|1|A|B|x|y", which ParseTD turns back
        /// into the same names and one row. Each row is expected to hold exactly as many values as
        /// there are names, because the reader splits rows by that count.
        /// </summary>
        public static string GetGridDataTD(List<string> columnNames, List<List<string>> datas)
        {
            // Only null lists are rejected, and empty lists still produce a header. Two names and
            // no rows give "2|0|A|B", which parses as a table with no rows. No names at all give
            // "0|0", which ParseTD returns as null.
            if (datas == null || columnNames == null)
            {
                return string.Empty;
            }

            // Each row list is joined on its own, so a row of three values adds three fields to
            // the final string.
            var items = (from row in datas
                         select String.Join(GetSepString(), row)
                         ).ToList();
            // The row count is the number of row lists, whatever their lengths are.
            List<string> td = new List<string>()
            {
                columnNames.Count.ToString(),items.Count.ToString()
            };
            td.AddRange(columnNames);
            td.AddRange(items);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds an 11-column table of minute bars, one row per bar. Date and time are written as
        /// their integer values. A null or empty list gives an empty string.
        /// </summary>
        public static string GetMinuteBarTD(List<CATSBizMemBar> bars)
        {
            if (bars == null || bars.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Date",
                "Time",
                "OpenPrice",
                "ClosePrice",
                "HighPrice",
                "LowPrice",
                "PreClosePrice",
                "Volume",
                "TurnOver",
                "AllVolume",
                "AllTurnOver"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Date, time and both volume fields use plain ToString. Prices and turnovers use
            // en-US.
            var datas = (from bar in bars
                         select String.Join(GetSepString(), new[] {
                            bar.m_nDate.ToString(),
                            bar.m_nTime.ToString(),
                            bar.m_dblOpenPrice.ToString(culture),
                            bar.m_dblClosePrice.ToString(culture),
                            bar.m_dblHighPrice.ToString(culture),
                            bar.m_dblLowPrice.ToString(culture),
                            bar.m_dblPreClosePrice.ToString(culture),
                            bar.m_nVolume.ToString() ,
                            bar.m_dblTurnOver.ToString(culture),
                            bar.m_nAllVolume.ToString(),
                            bar.m_dblAllTurnOver.ToString(culture)
                    })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 10-column table of extended minute bars: Symbol first, then the plain bar
        /// columns from Date through TurnOver, without AllVolume and AllTurnOver. A null or empty
        /// list gives an empty string.
        /// </summary>
        public static string GetMinuteBarExTD(List<CATSBizMemBarEx> bars)
        {
            if (bars == null || bars.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Symbol",
                "Date",
                "Time",
                "OpenPrice",
                "ClosePrice",
                "HighPrice",
                "LowPrice",
                "PreClosePrice",
                "Volume",
                "TurnOver",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Values follow the header with the symbol first. Integers use plain ToString and
            // doubles use en-US.
            var datas = (from bar in bars
                         select String.Join(GetSepString(), new[] {
                            bar.m_strSymbol,
                            bar.m_nDate.ToString(),
                            bar.m_nTime.ToString(),
                            bar.m_dblOpenPrice.ToString(culture),
                            bar.m_dblClosePrice.ToString(culture),
                            bar.m_dblHighPrice.ToString(culture),
                            bar.m_dblLowPrice.ToString(culture),
                            bar.m_dblPreClosePrice.ToString(culture),
                            bar.m_nVolume.ToString() ,
                            bar.m_dblTurnOver.ToString(culture),
                    })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }


        /// <summary>
        /// Builds a 10-column candle table, one row per candle. Unlike the bar tables, date and
        /// time share one DateTimeAt column. A null or empty list gives an empty string.
        /// </summary>
        public static string GetCandlesTD(List<CATSBizCandle> candles)
        {
            if (candles == null || candles.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Symbol",
                "DateTimeAt",
                "OpenPrice",
                "ClosePrice",
                "HighPrice",
                "LowPrice",
                "LastClosePrice",
                "PreClosePrice",
                "Volume",
                "TurnOver",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // "yyyyMMdd HHmmss" writes eight date digits, a space and six 24-hour time digits, so
            // a 2:05:09 PM timestamp ends in "140509". Prices and turnover use en-US, and volume
            // uses plain ToString.
            var datas = (from candle in candles
                         select String.Join(GetSepString(), new[] {
                            candle.Symbol,
                            candle.DateTimeAt.ToString("yyyyMMdd HHmmss") ,
                            candle.OpenPrice.ToString(culture),
                            candle.ClosePrice.ToString(culture),
                            candle.HighPrice.ToString(culture),
                            candle.LowPrice.ToString(culture),
                            candle.LastClosePrice.ToString(culture),
                            candle.PreClosePrice.ToString(culture),
                            candle.Volume.ToString() ,
                            candle.TurnOver.ToString(culture),
                    })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a commodity table with up to 22 columns. With fields null every column is
        /// written. Otherwise only columns whose header name appears in fields are written, matched
        /// exactly and case-sensitively, and in the header's own order rather than the order of
        /// fields. Fields {"Exchange", "CommodityCode"} give "2|n|CommodityCode|Exchange", and each
        /// row holds the code and then the exchange. Names in fields that match no header are
        /// ignored. A null or empty commodity list gives an empty string.
        /// </summary>
        public static string GetCommodityTD(IList<Commodity> commoditys, string[] fields = null)
        {
            if (commoditys == null || commoditys.Count == 0)
            {
                return string.Empty;
            }
            // The value selection below refers to these names by index 0 through 21. Reordering or
            // inserting a name here changes which value each index selects.
            var columnHeaders = new List<string>()
            {
                "CommodityCode",//0
                "CommodityName",//1
                "CommoditySpell",//2
                "CommodityType",//3
                "CommoditySubType",//4
                "Exchange",
                "CirculationVol",
                "PrevClose",
                "UpPrice",
                "DownPrice",
                "Status",
                "Multiplier",
                "TickSize",
                "LotSize",
                "CallOrPut",
                "ContractID",
                "EndDate",
                "StartDate",
                "StrikePrice",
                "Underlying",
                "Currency",
                "TotalVol"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Each position tests the header name at the same index. Excluded positions become
            // null, and the Where at the end drops them, so a row keeps only the selected values
            // in header order.
            var datas = (from comm in commoditys
                         select String.Join(GetSepString(),
                            (new[] {
                            (fields == null || fields.Contains(columnHeaders[0]))?comm.m_strCommodityCode:null,
                            (fields == null || fields.Contains(columnHeaders[1]))?comm.m_strCommodityName:null,
                            (fields == null || fields.Contains(columnHeaders[2]))?comm.m_strCommoditySpell:null,
                            (fields == null || fields.Contains(columnHeaders[3]))?comm.m_strCommodityType:null,
                            (fields == null || fields.Contains(columnHeaders[4]))?comm.m_strCommoditySubType:null,

                            (fields == null || fields.Contains(columnHeaders[5]))?comm.m_strExchange:null,
                            (fields == null || fields.Contains(columnHeaders[6]))? comm.m_nCirculationVol.ToString():null,
                            (fields == null || fields.Contains(columnHeaders[7]))? comm.m_dblPrevClose.ToString(culture):null,
                            (fields == null || fields.Contains(columnHeaders[8]))?comm.m_dblUpPrice.ToString(culture):null,
                            (fields == null || fields.Contains(columnHeaders[9]))?comm.m_dblDownPrice.ToString(culture):null,
                            (fields == null || fields.Contains(columnHeaders[10]))? comm.m_strStatus:null,
                            (fields == null || fields.Contains(columnHeaders[11]))? comm.m_dblMultiplier.ToString(culture):null,
                            (fields == null || fields.Contains(columnHeaders[12]))? comm.m_dblTickSize.ToString(culture):null,
                            (fields == null || fields.Contains(columnHeaders[13]))? comm.m_dblLotSize.ToString(culture):null,
                            (fields == null || fields.Contains(columnHeaders[14]))?comm.m_sCallOrPut:null,
                            (fields == null || fields.Contains(columnHeaders[15]))?comm.m_sContractID:null,
                            (fields == null || fields.Contains(columnHeaders[16]))?comm.m_sEndDate:null,
                            (fields == null || fields.Contains(columnHeaders[17]))?comm.m_sStartDate:null,
                            (fields == null || fields.Contains(columnHeaders[18]))?comm.m_dblStrikePrice.ToString(culture):null,
                            (fields == null || fields.Contains(columnHeaders[19]))?comm.m_sUnderlying:null,
                            (fields == null || fields.Contains(columnHeaders[20]))?comm.m_sCurrency:null,
                            (fields == null || fields.Contains(columnHeaders[21]))? comm.m_sTotalVol:null,
                            }.Where(x=>x!=null))
                    )).ToList();

            // The header is filtered only after the rows are built, because the value selection
            // reads columnHeaders by index; filtering first would shift those indexes. An empty
            // fields array lets nothing through, which gives a column count of 0.
            columnHeaders = columnHeaders.Where((x) => fields == null || fields.Contains(x)).ToList();

            // The column count is taken after filtering, so it equals the number of selected
            // columns.
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a two-column event table, EventType and Description, with at most one row. Unlike
        /// most builders it never returns an empty string: a null event still gives the header and
        /// zero rows, "2|0|EventType|Description".
        /// </summary>
        public static string GetEventTD(DataServiceEvent ev)
        {
            // These two names are written even when there is no event, so a reader always sees the
            // same columns.
            var columnNames = new List<string>()
            {
                "EventType","Description"
            };
            // items stays null when there is no event. Both the row count and the append step
            // below test for that.
            string[] items = null;
            if (ev != null)
            {
                string d = string.Empty;
                // Each of the five listed event types maps to a localized text fetched by resource
                // key. Any other type leaves the description empty.
                switch (ev.EventType)
                {
                    case DataServiceEventType.CommodityUpdate:
                        d = ResourcesHelper.GetResource("Res_UpdateOfCommodityCodeTable", null);
                        break;
                    case DataServiceEventType.HQDisconnected: d = ResourcesHelper.GetResource("Res_QuotationServerConnectionInterrupted", null); break;
                    case DataServiceEventType.HQReconnected: d = ResourcesHelper.GetResource("Res_MarketServerConnectionRecovery", null); break;
                    case DataServiceEventType.TradeDisconnected: d = ResourcesHelper.GetResource("Res_TransactionServerConnectionInterrupted", null); break;
                    case DataServiceEventType.TradeReconnected: d = ResourcesHelper.GetResource("Res_TransactionServerConnectionRecovery", null); break;
                }
                // The single row holds the enum member name, such as "HQDisconnected", followed by
                // the description.
                items = new[] { String.Join(GetSepString(), new[] { ev.EventType.ToString(), d }) };
            }
            // The row count is "1" when there is an event and "0" otherwise.
            List<string> td = new List<string>()
            {
                columnNames.Count.ToString(),items!=null?items.Length.ToString():"0"
            };
            td.AddRange(columnNames);
            // Names have already been appended, so a null event still produces a table that
            // parses.
            if (items != null)
            {
                td.AddRange(items);
            }
            // An HQReconnected event gives "2|1|EventType|Description|HQReconnected|" followed by
            // its localized text.
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Writes a dictionary as "key=value" items joined by the separator, with no counts or
        /// names. {a: 1, b: 2} becomes "a=1|b=2". Items appear in the dictionary's enumeration
        /// order. A null or empty dictionary gives an empty string.
        /// </summary>
        public static string GetDictionaryTD(Dictionary<string, string> dic)
        {
            if (dic == null || dic.Count == 0)
            {
                return string.Empty;
            }
            // Key and value are joined with a single '='. Neither part is escaped, so a key or
            // value that contains '=' stays as it is.
            var values = (from pair in dic
                          select pair.Key + "=" + pair.Value).ToList();

            // Unlike the tables, this output has no header, so ParseTD cannot read it. A reader
            // has to split on the separator and then on '='.
            return string.Join(GetSepString(), values);
        }

        /// <summary>
        /// Produces the value to send for one client-strategy argument, based on its declared type.
        /// A null argument gives an empty string.
        /// </summary>
        private static string GetCSArgumentTransportValue(ViewModel.ClientStrategy.CSArgument arg)
        {
            if (arg == null)
            {
                return string.Empty;
            }
            else if (arg.ValueType == ViewModel.ClientStrategy.CSArgument._ValueType_String)
            {
                // String-typed values are passed through WHelper.ToHexString with UTF-8 encoding.
                return WHelper.ToHexString(arg.Value, Encoding.UTF8);
            }
            else if (arg.ValueType == ViewModel.ClientStrategy.CSArgument._ValueType_List)
            {
                // List-typed values are split on commas, each item is converted as a string value
                // would be, and the results are rejoined with commas. The commas between items are
                // therefore kept as they were. "a,b" becomes the converted "a", a comma, and the
                // converted "b".
                var items = arg.Value.Split(',');
                if (items.Length > 0)
                {
                    return String.Join(",", items.Select(x => WHelper.ToHexString(x, Encoding.UTF8)));
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                // Any other type is sent exactly as stored, with no conversion.
                return arg.Value;
            }
        }

        /// <summary>
        /// Builds a two-column table of name/value pairs, one row per client-strategy argument.
        /// Names are written as given, and values go through GetCSArgumentTransportValue. A null or
        /// empty list gives an empty string.
        /// </summary>
        public static string GetClientStrategyArgsTD(List<ViewModel.ClientStrategy.CSArgument> args)
        {
            if (args == null || args.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "name",
                "value",

            };
            // Each row holds exactly the name and the converted value, which matches the header
            // count of 2.
            var datas = (from arg in args
                         select String.Join(GetSepString(), new[] {
                            arg.Name,
                            GetCSArgumentTransportValue(arg)
                    })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a one-column table of live instance ids. Two instances give "1|2|instid|id1|id2".
        /// A null or empty list gives an empty string.
        /// </summary>
        public static string GetBTLiveInstanceTD(List<BTLiveInstance> insts)
        {
            if (insts == null || insts.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "instid",
            };
            // With a single column each row is just the id, so joining a row adds no separator
            // inside it.
            var datas = (from inst in insts
                         select String.Join(GetSepString(), new[] {
                            inst.InstID,
                    })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds an 18-column table of strategy execution results, one row per result. The first
        /// three columns come from the result itself and the next fourteen from its ExecStatis
        /// record. The last column comes from StrategyInstanceID, under the name AlgoInstanceId. A
        /// null or empty list gives an empty string.
        /// </summary>
        public static string GetStrategyStatsTD(IList<UniversalResultItem> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            // The names pair with the values below by index, so AlgoInstanceId must stay last in
            // both lists.
            var columnHeaders = new List<string>()
            {
                "SourceGroup",
                "SourceID",
                "Status",
                "AcctType",
                "Acct",
                "Symbol",
                "TradeSide",
                "TargetQty",
                "OrderQty",
                "FilledQty",
                "CancelQty",
                "RejectQty",
                "OrderCnt",
                "OrderPrice",
                "AvgPrice",
                "LastOrderStatus",
                "LastError",
                "AlgoInstanceId",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Status is cast to int, so the row carries the enum's numeric value rather than its
            // name. Quantities and counts use plain ToString, and prices use en-US.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                             result.SourceGroup,
                             result.SourceID,
                             ((int)result.Status).ToString(),
                             result.ExecStatis.m_strAcctType,
                             result.ExecStatis.m_strAcct     ,
                             result.ExecStatis.m_strSymbol ,
                             result.ExecStatis.m_strTradeSide,

                             result.ExecStatis.m_nTargetQty.ToString() ,
                             result.ExecStatis.m_nOrderQty.ToString() ,
                             result.ExecStatis.m_nFilledQty.ToString(),
                             result.ExecStatis.m_nCancelQty.ToString(),
                             result.ExecStatis.m_nRejectQty.ToString(),

                             result.ExecStatis.m_nOrderCnt.ToString()   ,
                             result.ExecStatis.m_dblOrderPrice.ToString(culture),
                             result.ExecStatis.m_dblAvgPrice.ToString(culture),
                             result.ExecStatis.m_nLastOrderStatus.ToString()   ,
                             result.ExecStatis.m_strLastError ,
                             result.StrategyInstanceID ,
                    })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a four-column table of account, account type, full symbol and quantity, one row
        /// per entry. The quantity is formatted with en-US. A null or empty list gives an empty
        /// string.
        /// </summary>
        public static string GetCreditEnsloSecuQty(List<AccountCreditEnsloSecuQtyViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Account",
                "AccountType",
                "SymbolFull",
                "Qty",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Values follow the header order; the account and symbol strings are copied as they
            // are.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                             result.Account,
                             result.AccountType,
                             result.SymbolFull,
                             result.Qty.ToString(culture),

                    })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }
        /// <summary>
        /// Builds a 31-column table of credit contracts, one row per contract. Header names and
        /// view-model properties are paired by position: the Stock_code column is filled from
        /// FullSymbol, and Compact_Source from Compact_source. A null or empty list gives an empty
        /// string.
        /// </summary>
        public static string GetCreditCompact(List<AccountCreditCompactViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Account",
                "AccountType",
                "Open_date",
                "Compact_id",
                "Client_id",
                "Fund_account",
                "Money_type",
                "Stock_account",
                "Stock_code",
                "Crdt_ratio",
                "Entrust_no",
                "Entrust_price",
                "Entrust_amount",
                "Business_amount" ,
                "Business_balance" ,
                "Business_fare",
                "Compact_type" ,
                "Compact_status",
                "Real_compact_balance",
                "Real_compact_amount",
                "Real_compact_fare",
                "Real_compact_interest",
                "Repaid_interest" ,
                "Repaid_amount",
                "Repaid_balance" ,
                "Compact_interest",
                "Used_bail_balance",
                "Year_rate",
                "Ret_end_date",
                "Date_clear" ,
                "Compact_Source",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Dates and the entrust number use plain ToString. Ratios, prices, amounts, fees,
            // interest and rates use en-US. Ids, types and statuses are copied as strings.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                             result.Account,
                             result.AccountType,
                             result.Open_date.ToString() ,
                             result.Compact_id ,
                             result.Client_id ,
                             result.Fund_account,
                             result.Money_type,
                             result.Stock_account,
                             result.FullSymbol,
                             result.Crdt_ratio.ToString(culture),
                             result.Entrust_no.ToString(),
                             result.Entrust_price.ToString(culture),
                             result.Entrust_amount.ToString(culture),
                             result.Business_amount.ToString(culture),
                             result.Business_balance.ToString(culture),
                             result.Business_fare.ToString(culture),
                             result.Compact_type ,
                             result.Compact_status,
                             result.Real_compact_balance.ToString(culture),
                             result.Real_compact_amount.ToString(culture),
                             result.Real_compact_fare.ToString(culture),
                             result.Real_compact_interest.ToString(culture),
                             result.Repaid_interest.ToString(culture),
                             result.Repaid_amount.ToString(culture),
                             result.Repaid_balance.ToString(culture),
                             result.Compact_interest.ToString(culture),
                             result.Used_bail_balance.ToString(culture),
                             result.Year_rate.ToString(culture),
                             result.Ret_end_date.ToString(),
                             result.Date_clear.ToString(),
                             result.Compact_source,
                    })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 10-column table of margin targets, one row per target, with Fin and Slo ratios,
        /// float ratios and statuses. A null or empty list gives an empty string.
        /// </summary>
        public static string GetCreditMarginTarget(List<MarginTargetViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "AccountType",
                "Account",
                "Symbol",
                "Name",
                "FinRatio",
                "FinFloatRatio",
                "FinStatus",
                "SloRatio",
                "SloFloatRatio",
                "SloStatus",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Ratios use en-US. The SloFloatRatio column is filled from the field spelled
            // m_dlbSloFloatRatio.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                             result.AccountType,
                             result.Account,
                             result.m_sSymbol,
                             result.m_sStockName,
                             result.m_dblFinRatio.ToString(culture),
                             result.m_dblFinFloatRatio.ToString(culture),
                             result.m_sFinStatus,
                             result.m_dblSloRatio.ToString(culture),
                             result.m_dlbSloFloatRatio.ToString(culture),
                             result.m_sSloStatus,
                  })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds an 11-column table of contract voucher entries. The view model's upper-case
        /// fields map to these names by position: BUSI_CODE to AgreeMode, CHG_QTY to TotalQty,
        /// SL_DAYS to Period, MAX_SL_DAYS to MaxPeriod and FareWay to Discount. A null or empty
        /// list gives an empty string.
        /// </summary>
        public static string GetCreditAgreeMarginSecu(List<WCATSWPF.ViewModel.SecuritiesLending.ContractVoucherInputViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "AccountType",
                "Account",
                "Symbol",
                "Name",
                "AgreeMode",
                "TotalQty",
                "Exchange",
                "Period",
                "MaxPeriod",
                "Discount",
                "Remark"
            };
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            // Every value is copied as the view model holds it; no number formatting is applied
            // here.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                             result.ACCOUNT_TYPE,
                             result.ACCOUNT,
                             result.SECU_CODE,
                             result.SECU_NAME,
                             result.BUSI_CODE,
                             result.CHG_QTY,
                             result.MARKET,
                             result.SL_DAYS,
                             result.MAX_SL_DAYS,
                             result.FareWay,
                             result.REMARK,
                  })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 25-column contract table. View-model properties map to header names by
        /// position: TrdDate to BeginDate, CompactType to CreditType, ExIndex to PostponeTimes,
        /// BusiCode to Type and CompactNo to AllotNo. A null or empty list gives an empty string.
        /// </summary>
        public static string GetAppBCompact(List<WCATSWPF.ViewModel.SecuritiesLending.AgreeMarginCompactViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "StartDate",
                "BeginDate",
                "CreditType",
                "StockCode",
                "ConfirmPrice",
                "ConfirmAmount",
                "ConfirmBalance",
                "CompactTerm",
                "Status",
                "ExQty",
                "PostponeFlag",
                "PostponeTimes",
                "EndDate",
                "PromiseFare",
                "FareRatio",
                "SubFareRatio",
                "FineRatio",
                "FineFare1",
                "Type",
                "FundAccount",
                "Exchange",
                "AllotNo",
                "OriAllotNo",
                "LastAllotNo",
                "LeftQty"
            };
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            // The Exchange column writes an ExchangeType of "2" as "0" and passes any other value
            // through unchanged. All other fields are copied as they are.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                             result.StartDate,
                             result.TrdDate,
                             result.CompactType,
                             result.StockCode,
                             result.Price,
                             result.Qty,
                             result.Amount,
                             result.Term,
                             result.CompactStatus,
                             result.ExQty,
                             result.ExFlag,
                             result.ExIndex,
                             result.EndDate,
                             result.IntFee,
                             result.FeeRate ,
                             result.PreRate ,
                             result.PostFee2,
                             result.PostFee1,
                             result.BusiCode,
                             result.FundAccount,
                             result.ExchangeType=="2"?"0":result.ExchangeType,
                             result.CompactNo,
                             result.OrigCompactNo,
                             result.LastCompactNo,
                             result.LeftQty
                  })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 14-column table of per-security quantities: code, name and exchange, then
        /// maturity, overdue, pending, returned, closed, frozen, extended, available and transfer
        /// figures. A null or empty list gives an empty string.
        /// </summary>
        public static string GetAgreeMarginMonitorInfo(List<WCATSWPF.ViewModel.SecuritiesLending.ExpireManageInputViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Symbol",
                "Name",
                "Exchange",
                "MaturityQty",
                "OverdueQty",
                "Pending",
                "ReturnedQty",
                "ClosedQty",
                "FrozenQty",
                "ExtendedQty",
                "AvailableQty",
                "KjAvlQty",
                "TransQty",
                "KjCanTransQty"
            };
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            // As in the contract table, a MARKET of "2" is written as "0" in the Exchange column.
            // The other values are copied unchanged.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                             result.SECU_CODE,
                             result.SECU_NAME,
                             result.MARKET=="2"?"0":result.MARKET,
                             result.MATURITY_AMT,
                             result.OVERDUE_AMT,
                             result.PENDING,
                             result.RETURNED_AMT,
                             result.CLOSED_AMT,
                             result.FROZEN_AMT,
                             result.EXTENED_AMT,
                             result.AVAILABLE_QTY,
                             result.KJ_AVL_QTY,
                             result.TRANS_AMT,
                             result.KJ_CAN_TRANS_QTY,
                  })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a seven-column table of assure targets: symbol, stock name, ratio, status, fair
        /// price, fair-price flag and stock group name. A null or empty list gives an empty string.
        /// </summary>
        public static string GetAssureTargetInfo(List<WCATSWPF.ViewModel.Trade.AssureTargetViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Symbol",
                "StockName",
                "AssureRatio",
                "AssureStatus",
                "FairPrice",
                "FairPriceFlag",
                "StockGroupName",
            };
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            // The ratio and the fair price are en-US formatted. The rest are strings copied as
            // stored.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                             result.m_sSymbol,
                             result.m_sStockName,
                             result.m_dblAssureRatio.ToString(culture),
                             result.m_sAssureStatus,
                             result.m_fair_price.ToString(culture),
                             result.m_fair_price_flag,
                             result.m_stockgroup_name
                  })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 26-column table of order status entries, one row per entry. The OrderTime
        /// column is put together here from CurrDate and CurrTime. All other values are copied,
        /// except that ExchangeType "2" is written as "0". A null or empty list gives an empty
        /// string.
        /// </summary>
        public static string GetAppBBasketOrderStatus(List<WCATSWPF.ViewModel.SecuritiesLending.AgreeMarginEntrustViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "AccountType",
                "Account",
                "OrderTime",
                "AppType",
                "BusiCode",
                "ApplyDate",
                "ApplyDateType",
                "BidMode",
                "Symbol",
                "SecuPrice",
                "OrderAmt",
                "OrderQty",
                "TerminalDays",
                "ProcFlag",
                "SureQty",
                "SureAmt",
                "Fee",
                "FareRate",
                "SubFareRate",
                "FineRate",
                "SecuAcc",
                "Exchange",
                "IsWithdraw",
                "IsWithDrawn",
                "OrderId",
                "RetMsg"
            };
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            // This String.Join call takes the values as separate arguments rather than an array.
            // CurrTime is read as a number t in HHmmssfff form: hours = t / 10000000, minutes = t
            // % 10000000 / 100000, seconds = t % 100000 / 1000, each padded to two digits, with
            // milliseconds dropped. "93015250" gives 9, 30 and 15, so OrderTime is CurrDate + "
            // 09:30:15". TrimEnd removes trailing spaces first. int.Parse throws on an empty or
            // non-numeric value, which stops the whole call.
            var datas = (from result in results
                         select String.Join(GetSepString(),
                             result.AcctType,
                             result.FundAccount,
                             $"{result.CurrDate} {(int.Parse(result.CurrTime.TrimEnd()) / 10000000).ToString("00")}:{(int.Parse(result.CurrTime.TrimEnd()) % 10000000 / 100000).ToString("00")}:{(int.Parse(result.CurrTime.TrimEnd()) % 100000 / 1000).ToString("00")}",
                             result.AppType,
                             result.BusiCode,
                             result.AppDate,
                             result.AppDateType,
                             result.BidFlag,
                             result.StockCode,
                             result.Price,
                             result.Amount,
                             result.OrderQty,
                             result.Term,
                             result.ProcFlag,
                             result.ConfirmQty,
                             result.ConfirmAmount,
                             result.AppFee ,
                             result.FeeRate,
                             result.PreRate ,
                             result.PostRate,
                             result.StockAccount,
                             result.ExchangeType=="2"?"0":result.ExchangeType,
                            result.AppType,
                            result.AppStatus,
                            result.AppNo,
                            result.RetMsg
                            )).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 24-column table of unfinished contracts, one row per contract. The header names
        /// are the view model's own property names, in the same order. A null or empty list gives
        /// an empty string.
        /// </summary>
        public static string GetCreditUnfinishedContract(List<WCATSWPF.ViewModel.FinancingMargin.AgreeMarginConfirmRspViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "BeginDate",
                "CreditType",
                "StockCode",
                "ConfirmPrice",
                "ConfirmAmount",
                "ConfirmBalance",
                "CompactTerm",
                "Status",
                "PostponeFlag",
                "PostponeTimes",
                "EndDate",
                "PromiseFare",
                "FareRatio",
                "SubFareRatio",
                "FineRatio",
                "FineFare1",
                "Type",
                "FrozenAmount",
                "FrozenBalance",
                "FundAccount",
                "Exchange",
                "AllotNo",
                "OriAllotNo",
                "OrderStatus"
            };
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            // Prices, amounts, balances, ratios, fares and PostponeTimes are en-US formatted.
            // Exchange is copied without the "2" to "0" rewrite used by the contract and monitor
            // tables.
            var datas = (from result in results
                         select String.Join(GetSepString(),
                             result.BeginDate,
                             result.CreditType,
                             result.StockCode ,
                             result.ConfirmPrice.ToString(culture),
                             result.ConfirmAmount.ToString(culture),
                             result.ConfirmBalance.ToString(culture),
                             result.CompactTerm,
                             result.Status,
                             result.PostponeFlag,
                             result.PostponeTimes.ToString(culture),
                             result.EndDate,
                             result.PromiseFare.ToString(culture),
                             result.FareRatio.ToString(culture),
                             result.SubFareRatio.ToString(culture),
                             result.FineRatio.ToString(culture),
                             result.FineFare1.ToString(culture),
                             result.Type,
                             result.FrozenAmount.ToString(culture),
                             result.FrozenBalance.ToString(culture),
                             result.FundAccount,
                             result.Exchange,
                             result.AllotNo,
                             result.OriAllotNo,
                             result.OrderStatus
                            )).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 13-column table of ETF info, one row per ETF. The component lists are not
        /// written here; GetETFComponentsTD writes them. A null or empty list gives an empty
        /// string.
        /// </summary>
        public static string GetETFInfoTD(List<ETFInfo> infos)
        {
            if (infos == null || infos.Count== 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "FundId_jy",
                "FundId_ss",
                "TradingDay",
                "CashComponent",
                "NAVPerCU",
                "NAV",
                "EstimateCashComponent",
                "MaxCashRation",
                "MaxCreation",
                "MaxRedemption",
                "Publish",
                "CreationRedemptionUnit",
                "CreationRedemption",
            };
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            // Decimal figures are formatted with en-US, and so are the three integer fields at the
            // end.
            var datas = (from x in infos
                         select String.Join(GetSepString(),
                x.m_sFundId_jy,
                x.m_sFundId_ss,
                x.m_sTradingDay,
                x.m_dblCashComponent.ToString(culture),
                x.m_dblNAVPerCU.ToString(culture),
                x.m_dblNAV.ToString(culture),
                x.m_dblEstimateCashComponent.ToString(culture),
                x.m_dblMaxCashRation.ToString(culture),
                x.m_dblMaxCreation.ToString(culture),
                x.m_dblMaxRedemption.ToString(culture),
                x.m_nPublish.ToString(culture),
                x.m_nCreationRedemptionUnit.ToString(culture),
                x.m_nCreationRedemption.ToString(culture)
                )).ToList();

            // The header is "13|n", followed by the names and then the rows.
            List<string> td = new List<string>() { columnHeaders.Count.ToString(), datas.Count.ToString() };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a seven-column table of the components of all the given ETFs, one row per
        /// component rather than per ETF. Components come grouped by ETF in list order, and each
        /// row's FundId_jy links it back to its fund. Only the ETF list is checked for emptiness,
        /// so ETFs without components give a header with a row count of 0.
        /// </summary>
        public static string GetETFComponentsTD(List<ETFInfo> infos)
        {
            if (infos == null || infos.Count == 0)
            {
                return string.Empty;
            }
            // Collects the components of all ETFs into one list, so one table can hold them all.
            List<ETFComponent> components = new List<ETFComponent>();
            // Appends each ETF's m_vComponents in turn, keeping both the ETF order and each ETF's
            // own component order.
            infos.ForEach(x =>
            {
                components.AddRange(x.m_vComponents);
            });

            var columnHeaders = new List<string>()
            {
                "FundId_jy",
                "StockId",
                "StockName",
                "Quantity",
                "CashSubstitute",
                "CashSubstituteRatio",
                "CashSubstituteAmt",
            };
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            // Quantity and the cash-substitute figures use en-US. The fund and stock ids, the
            // stock name and the cash-substitute flag are copied as stored.
            var datas = (from x in components
                         select String.Join(GetSepString(),
                x.m_sFundId_jy,
                x.m_sStockId,
                x.m_sStockName,
                x.m_nQuantity.ToString(culture),
                x.m_sCashSubstitute,
                x.m_dblCashSubstituteRatio.ToString(culture),
                x.m_dblCashSubstituteAmt.ToString(culture)
                )).ToList();

            // The row count is the total number of components across all ETFs. Two ETFs with 3 and
            // 5 components give "7|8".
            List<string> td = new List<string>() { columnHeaders.Count.ToString(), datas.Count.ToString() };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Writes one record's pricing rates as a one-row, ten-column table:
        /// "10|1|AccountType|…|BidFlag" followed by ten values. A null record gives an empty
        /// string.
        /// </summary>
        public static string GetTPricingStrategy(ViewModel.SecuritiesLending.ContractVoucherInputViewModel result)
        {
            if (result == null)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "AccountType",
                "Account",
                "FareRate",
                "SubFareRate",
                "FineRate",
                "DiscountRate",
                "ForwardRate",
                "ForwardSubFareRate",
                "ForwardFineRate",
                "BidFlag",
            };
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            // A one-entry row list keeps the same table layout as the list-based builders. The
            // values map by position: SL_RATE to FareRate, SUB_FEE_RATE to SubFareRate,
            // PENALTY_RATE to FineRate, DisRate to DiscountRate, ZqRate to ForwardRate, ZqPreRate
            // to ForwardSubFareRate and ZqPostRate to ForwardFineRate.
            var datas = new List<string>();
            datas.Add(
                String.Join(GetSepString(), new[] {
                             result.ACCOUNT_TYPE,
                             result.ACCOUNT,
                             result.SL_RATE,
                             result.SUB_FEE_RATE,
                             result.PENALTY_RATE,
                             result.DisRate,
                             result.ZqRate,
                             result.ZqPreRate,
                             result.ZqPostRate,
                             result.BID_FLAG,
                  }));
            // Row count is always 1 here, because exactly one row was added above.
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        //期权组合类型查询
        public static string GetOptionCombinationTypesTD(List<OptionCombinationType> types)
        {
            // Builds a 17-column table of option combination types, one row per type. A null or
            // empty list gives an empty string.
            if (types == null || types.Count == 0)
            {
                return string.Empty;
            }
            // The names pair with the values below by index, first leg before second.
            var columnHeaders = new List<string>()
            {
                "Exchange",
                "OptionCombinationCode",
                "OptionCombinationName",
                "EndDateSameFlag",
                "UnderlySameFlag",
                "UnitSameFlag",
                "ComponentCount",
                "FirstOptionType",
                "FirstOptionHoldType",
                "FirstExepriceNum",
                "FirstPerOptionAmount",
                "SecondOptionType",
                "SecondOptionHoldType",
                "SecondExepriceNum",
                "SecondPerOptionAmount",
                "NearSplitDays",
                "Remark"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Component count, exercise-price numbers, per-option amounts and split days are en-US
            // formatted. Codes, names, flags and types are copied as they are.
            var datas = (from type in types
                         select String.Join(GetSepString(), new[] {
                             type.exchange,
                             type.optionCombinationCode,
                             type.optionCombinationName,
                             type.endDateSameFlag,
                             type.underlySameFlag,
                             type.unitSameFlag,
                             type.componentCount.ToString(culture),
                             type.firstOptionType,
                             type.firstOptionHoldType,
                             type.firstExepriceNum.ToString(culture),
                             type.firstPerOptionAmount.ToString(culture),
                             type.secondOptionType,
                             type.secondOptionHoldType,
                             type.secondExepriceNum.ToString(culture),
                             type.secondPerOptionAmount.ToString(culture),
                             type.nearSplitDays.ToString(culture),
                             type.remark
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 19-column table of option combination positions. Each row holds the combination
        /// code, name and id; the current, enable, merge and split amounts; each leg's code, type,
        /// name, hold type and amount; and the combination bail balance. A null or empty list gives
        /// an empty string.
        /// </summary>
        public static string GetOptionCombinationPositionsTD(List<OptionCombinationPosition> positions)
        {
            if (positions == null || positions.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "OptionCombinationCode",
                "OptionCombinationName",
                "OptionCombinationID",
                "CurrentAmount",
                "EnableAmount",
                "RealMergAmount",
                "RealSplitAmount",
                "EntrustSplitAmount",
                "FirstOptionCode",
                "FirstOptionType",
                "FirstOptionName",
                "FirstOptionHoldType",
                "FirstOptionAmount",
                "SecondOptionCode",
                "SecondOptionType",
                "SecondOptionName",
                "SecondOptionHoldType",
                "SecondOptionAmount",
                "CombBailBalance"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Values follow the header order, first leg before second. Numeric amounts use en-US.
            var datas = (from pos in positions
                         select String.Join(GetSepString(), new[] {
                             pos.optionCombinationCode,pos.optionCombinationName,pos.optionCombinationID,
                             pos.currentAmount.ToString(culture),pos.enableAmount.ToString(culture),
                             pos.realMergAmount.ToString(culture),pos.realSplitAmount.ToString(culture),pos.entrustSplitAmount.ToString(culture),
                             pos.firstOptionCode,
                             pos.firstOptionType,pos.firstOptionName,pos.firstOptionHoldType,pos.firstOptionAmount.ToString(culture),
                             pos.secondOptionCode,
                             pos.secondOptionType,pos.secondOptionName,pos.secondOptionHoldType,pos.secondOptionAmount.ToString(culture),
                             pos.combBailBalance.ToString(culture)
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds an 18-column table of option combination order updates, one row per update. A
        /// null or empty list gives an empty string.
        /// </summary>
        public static string GetOptionCombinationOrderUpdatesTD(List<OptionCombinationOrderUpdate> orderUpdates)
        {
            if (orderUpdates == null || orderUpdates.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "OrderNo",
                "OptionCombinationCode",
                "OptionCombinationName",
                "OptionCombinationID",
                "FirstOptionCode",
                "FirstOptionName",
                "FirstOptionHoldType",
                "FirstOptionAmount",
                "SecondOptionCode",
                "SecondOptionName",
                "SecondOptionHoldType",
                "SecondOptionAmount",
                "OptionCombinationBS",
                "OrderQty",
                "Status",
                "OrderTime",
                "OrderDate",
                "FilledQty"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Each leg gives its code, name, hold type and amount. The buy/sell field, order
            // quantity, status, times and filled quantity follow. Numeric fields use en-US.
            var datas = (from orderUpdate in orderUpdates
                         select String.Join(GetSepString(), new[] {
                             orderUpdate.orderNo,orderUpdate.optionCombinationCode,orderUpdate.optionCombinationName,orderUpdate.optionCombinationID,
                             orderUpdate.firstOptionCode,orderUpdate.firstOptionName,orderUpdate.firstOptionHoldType,orderUpdate.firstOptionAmount.ToString(culture),
                             orderUpdate.secondOptionCode,orderUpdate.secondOptionName,orderUpdate.secondOptionHoldType,orderUpdate.secondOptionAmount.ToString(culture),
                             orderUpdate.optionCombinationBS,orderUpdate.orderQty.ToString(culture),orderUpdate.status.ToString(culture),
                             orderUpdate.orderTime,orderUpdate.orderDate,orderUpdate.filledQty.ToString(culture)
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 14-column table of exercise order updates for option combinations, with each
        /// leg's code, name, type and amount. A null or empty list gives an empty string.
        /// </summary>
        public static string GetOptionCombinationExerciseOrderUpdatesTD(List<ExerciseOptionCombinationOrderUpdate> orderUpdates)
        {
            if (orderUpdates == null || orderUpdates.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "OrderNo",
                "FirstOptionCode",
                "FirstOptionName",
                "FirstOptionType",
                "FirstOptionAmount",
                "SecondOptionCode",
                "SecondOptionName",
                "SecondOptionType",
                "SecondOptionAmount",
                "OrderQty",
                "Status",
                "OrderTime",
                "OrderDate",
                "FilledQty"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Values follow the header order. Amounts, quantities and status use en-US.
            var datas = (from orderUpdate in orderUpdates
                         select String.Join(GetSepString(), new[] {
                             orderUpdate.orderNo,orderUpdate.firstOptionCode,orderUpdate.firstOptionName,orderUpdate.firstOptionType,orderUpdate.firstOptionAmount.ToString(culture),
                             orderUpdate.secondOptionCode,orderUpdate.secondOptionName,orderUpdate.secondOptionType,orderUpdate.secondOptionAmount.ToString(culture),
                             orderUpdate.orderQty.ToString(culture),orderUpdate.status.ToString(culture),
                             orderUpdate.orderTime,orderUpdate.orderDate,orderUpdate.filledQty.ToString(culture)
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }
        /// <summary>
        /// Writes one record's AppNo as a one-column, one-row table, "1|1|ApplyNo|" followed by the
        /// number. A null record gives an empty string.
        /// </summary>
        public static string GetApplyNo(ViewModel.SecuritiesLending.ContractVoucherInputViewModel result)
        {
            if (result == null)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "ApplyNo",
            };
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            // One row is added, so the row count below is always 1.
            var datas = new List<string>();
            datas.Add(
                String.Join(GetSepString(), new[] {
                             result.AppNo,
                  }));
            List<string> td = new List<string>()
                            {
                                columnHeaders.Count.ToString(),datas.Count.ToString()
                            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 22-column table of lending entrust records, one row per record. A null or empty
        /// list gives an empty string.
        /// </summary>
        public static string GetBusiLendEntrustData(List<LendingEntrustDefViewModel> items)
        {
            if (items == null || items.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "AcctType",
                "Acct",
                "InitDate",
                "CurrTime",
                "EntrustNo",
                "OrigEntrustNo",
                "Symbol",
                "ShdcCirculateType",
                "StockProperty",
                "RefbusiCode",
                "RefTerm",
                "RefentrustStatus",
                "FilledQty",
                "OrderQty",
                "CancelQty",
                "CbpconferId",
                "OppoSeatNo",
                "OppoStockAccount",
                "OrigRefbusiCode",
                "PreendDate",
                "PreendReason",
                "StockAccount"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Dates, time, term and quantities are formatted with en-US. Entrust numbers, codes,
            // statuses and accounts are copied as strings.
            var datas = (from pos in items
                         select String.Join(GetSepString(), new[] {
                    pos.AcctType,
                    pos.Acct,
                    pos.InitDate.ToString(culture),
                    pos.CurrTime.ToString(culture),
                    pos.EntrustNo,
                    pos.OrigEntrustNo,
                    pos.Symbol,
                    pos.ShdcCirculateType,
                    pos.StockProperty,
                    pos.RefbusiCode,
                    pos.RefTerm.ToString(culture),
                    pos.RefentrustStatus,
                    pos.FilledQty.ToString(culture),
                    pos.OrderQty.ToString(culture),
                    pos.CancelQty.ToString(culture),
                    pos.CbpconferId,
                    pos.OppoSeatNo,
                    pos.OppoStockAccount,
                    pos.OrigRefbusiCode,
                    pos.PreendDate.ToString(culture),
                    pos.PreendReason,
                    pos.StockAccount
                            })).ToList();
            List<string> td = new List<string>()
                            {
                                columnHeaders.Count.ToString(),datas.Count.ToString()
                            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds the history version of the lending entrust table: the same columns as
        /// GetBusiLendEntrustData without ShdcCirculateType and StockProperty, giving 20 columns. A
        /// null or empty list gives an empty string.
        /// </summary>
        public static string GetBusiHisLendEntrustData(List<LendingEntrustDefViewModel> items)
        {
            if (items == null || items.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                    "AcctType",
                    "Acct",
                    "InitDate",
                    "CurrTime",
                    "EntrustNo",
                    "OrigEntrustNo",
                    "Symbol",
                    "RefbusiCode",
                    "RefTerm",
                    "RefentrustStatus",
                    "FilledQty",
                    "OrderQty",
                    "CancelQty",
                    "CbpconferId",
                    "OppoSeatNo",
                    "OppoStockAccount",
                    "OrigRefbusiCode",
                    "PreendDate",
                    "PreendReason",
                    "StockAccount"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Values follow the header. Dropping the two columns from both lists keeps names and
            // values aligned.
            var datas = (from pos in items
                         select String.Join(GetSepString(), new[] {
                    pos.AcctType,
                    pos.Acct,
                    pos.InitDate.ToString(culture),
                    pos.CurrTime.ToString(culture),
                    pos.EntrustNo,
                    pos.OrigEntrustNo,
                    pos.Symbol,
                    pos.RefbusiCode,
                    pos.RefTerm.ToString(culture),
                    pos.RefentrustStatus,
                    pos.FilledQty.ToString(culture),
                    pos.OrderQty.ToString(culture),
                    pos.CancelQty.ToString(culture),
                    pos.CbpconferId,
                    pos.OppoSeatNo,
                    pos.OppoStockAccount,
                    pos.OrigRefbusiCode,
                    pos.PreendDate.ToString(culture),
                    pos.PreendReason,
                    pos.StockAccount
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds an 11-column table of extension quotas per contract, one row per item. A null or
        /// empty list gives an empty string.
        /// </summary>
        public static string GetAgreeMarginExtendQuota(List<WCATSWPF.ViewModel.SecuritiesLending.AgreeMarginExtendQuotaViewModel> items)
        {
            if (items == null || items.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "AccountType",
                "Account",
                "CompactNo",
                "ExchangeType",
                "ExchangeName",
                "CompactEndDate",
                "StockCode",
                "StockName",
                "ExtendReferQty",
                "ExtendReferTerm",
                "ExtendSumQty"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Only CompactEndDate is formatted, with en-US. AccType fills the AccountType column,
            // and the remaining values are copied as they are.
            var datas = (from pos in items
                         select String.Join(GetSepString(), new[] {
                    pos.AccType,
                    pos.Account,
                    pos.CompactNo,
                    pos.ExchangeType,
                    pos.ExchangeName,
                    pos.CompactEndDate.ToString(culture),
                    pos.StockCode,
                    pos.StockName,
                    pos.ExtendReferQty,
                    pos.ExtendReferTerm,
                    pos.ExtendSumQty
                            })).ToList();
            List<string> td = new List<string>()
                            {
                                columnHeaders.Count.ToString(),datas.Count.ToString()
                            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }
        /// <summary>
        /// Builds a 12-column table of cash info per security, one row per result. A null or empty
        /// list gives an empty string.
        /// </summary>
        public static string GetAgreeMarginCashInfo(List<WCATSWPF.ViewModel.SecuritiesLending.CashinfoQueryViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "AccountType",
                "Account",
                "Symbol",
                "StockName",
                "Exchange",
                "LeftQty",
                "AvailableQty",
                "FrozenQty",
                "RealSellQty",
                "RealBuyQty",
                "BeginAvailableQty",
                "BeginSellQty"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // StockCode fills Symbol and ExchangeType fills Exchange. The quantities use plain
            // ToString.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                    result.AcctType,
                    result.Account,
                    result.StockCode,
                    result.StockName,
                    result.ExchangeType,
                    result.LeftQty.ToString(),
                    result.AvailableQty.ToString(),
                    result.FrozenQty.ToString(),
                    result.RealSellQty.ToString(),
                    result.RealBuyQty.ToString(),
                    result.BeginAvailableQty.ToString(),
                    result.BeginSellQty.ToString()
                            })).ToList();
            List<string> td = new List<string>()
                            {
                                columnHeaders.Count.ToString(),datas.Count.ToString()
                            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a three-column table of return results, one row per CRetVal: return code, value
        /// and error message. A null or empty list gives an empty string.
        /// </summary>
        public static string GetSpecialStockTransferMsg(List<CRetVal<string>> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "nRetCode",
                "retVal",
                "sErrorMsg",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // The code uses plain ToString. The value and the message are copied as they are.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                    result.nRetCode.ToString(),
                    result.retVal,
                    result.sErrorMsg,
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }
        /// <summary>
        /// Builds a one-column Symbol table from a list of strings, one row per string. "a" and "b"
        /// give "1|2|Symbol|a|b". A null or empty list gives an empty string.
        /// </summary>
        public static string GetCreditJysJzdGfxgp(List<string> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Symbol",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                    result,
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }
        /// <summary>
        /// Builds an eight-column table of OTC pool entries, one row per result. A null or empty
        /// list gives an empty string.
        /// </summary>
        public static string GetOTCSecurPoolInfo(List<WCATSWPF.ViewModel.OTC.OTCGetQuotaSummaryListItemViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Symbol",
                "Name",
                "Exchange",
                "AvailableCount",
                "LoanRate",
                "AssetType",
                "ShortNameSpell",
                "TradeDate",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // SymbolShortName fills Name. AvailableCount and the LoanRate value use plain
            // ToString, and the other fields are copied.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                    result.Symbol,
                    result.SymbolShortName,
                    result.Exchange,
                    result.AvailableCount.ToString(),
                    result.LoanRate.Value.ToString(),
                    result.AssetType,
                    result.ShortNameSpell,
                    result.TradeDate,
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a seven-column white-list table. SymbolShortName fills Name and RoundLotSize
        /// fills LotSize. A null or empty list gives an empty string.
        /// </summary>
        public static string GetOTCWhiteListSwapOrdInfo(List<WCATSWPF.ViewModel.OTC.OTCGetWhiteListSwapOrdItemViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Symbol",
                "Name",
                "Exchange",
                "AssetType",
                "CcyCode",
                "TickSize",
                "LotSize",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // TickSize and RoundLotSize use plain ToString. The symbol, exchange, asset type and
            // currency code are copied.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                    result.Symbol,
                    result.SymbolShortName,
                    result.Exchange,
                    result.AssetType,
                    result.CcyCode,
                    result.TickSize.ToString(),
                    result.RoundLotSize.ToString(),
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a nine-column table of quota orders, one row per result. A null or empty list
        /// gives an empty string.
        /// </summary>
        public static string GetOTCQuotaOrderListInfo(List<WCATSWPF.ViewModel.OTC.OTCGetQuotaOrderListItemViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "ContractId",
                "Symbol",
                "Name",
                "Exchange",
                "DealCount",
                "OrderCount",
                "OrderStatus",
                "RequestDate",
                "TradeDate",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // SymbolShortName fills Name. The deal and order counts use plain ToString.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                    result.ContractId,
                    result.Symbol,
                    result.SymbolShortName,
                    result.Exchange,
                    result.DealCount.ToString(),
                    result.OrderCount.ToString(),
                    result.OrderStatus,
                    result.RequestDate,
                    result.TradeDate
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Wraps one order id as a one-column, one-row table: "1|1|OrderId|" followed by the id.
        /// </summary>
        public static string GetOrderId(string result)
        {
            // Only null is rejected. An empty id still gives a row that holds an empty field.
            if (result == null)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "OrderId",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Exactly one row is added, so the row count is 1.
            var datas = new List<string>();
            datas.Add(
                String.Join(GetSepString(), new[] {
                    result,
                            }));
            List<string> td = new List<string>()
                            {
                                columnHeaders.Count.ToString(),datas.Count.ToString()
                            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a six-column black-list table with symbol, name, exchange, asset type, control
        /// level and trade type. A null or empty list gives an empty string.
        /// </summary>
        public static string GetEqdBlackListFastInfo(List<WCATSWPF.ViewModel.OTC.EqdBlacklistFastItemViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Symbol",
                "Name",
                "Exchange",
                "AssetType",
                "ControlLevel",
                "TradeType",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // SymbolName fills the Name column, and all values are copied as strings.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                    result.Symbol,
                    result.SymbolName,
                    result.Exchange,
                    result.AssetType,
                    result.ControlLevel,
                    result.TradeType
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds an 11-column table of quota locate entries, one row per result. A null or empty
        /// list gives an empty string.
        /// </summary>
        public static string GetQuotaLocateListInfo(List<WCATSWPF.ViewModel.OTC.OTCGetQuotaLocateListItemViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "ContractId",
                "Symbol",
                "Exchange",
                "AssetType",
                "AvailableCount",
                "CurrentCount",
                "LocateCount",
                "TradeDate",
                "LoanRate",
                "LS",
                "Remark",
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // The counts and the loan rate use plain ToString. The remaining fields are copied.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                    result.ContractId,
                    result.Symbol,
                    result.Exchange,
                    result.AssetType,
                    result.AvailableCount.ToString(),
                    result.CurrentCount.ToString(),
                    result.LocateCount.ToString(),
                    result.TradeDate,
                    result.LoanRate.ToString(),
                    result.LS,
                    result.Remark
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds an eight-column table of quota adjustments, one row per result. A null or empty
        /// list gives an empty string.
        /// </summary>
        public static string GetGetEqdQuotaAdjustListInfo(List<WCATSWPF.ViewModel.OTC.EqdQuotaAdjustItemViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "ContractId",
                "Symbol",
                "Exchange",
                "AssetType",
                "OccurDate",
                "OccurTime",
                "OrderId",
                "DealCount"

            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Only DealCount is converted, with plain ToString. The ids, dates and times are
            // copied.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                    result.ContractId,
                    result.Symbol,
                    result.Exchange,
                    result.AssetType,
                    result.OccurDate,
                    result.OccurTime,
                    result.OrderId,
                    result.DealCount.ToString()
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a 21-column table of recall orders, one row per result. A null or empty list
        /// gives an empty string.
        /// </summary>
        public static string GetEqdNodelayRecallOrderInfo(List<WCATSWPF.ViewModel.OTC.EqdNodelayRecallOrderItemViewModel> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "ContractId",
                "Exchange",
                "AssetType",
                "SecurityCode",
                "TradeType",
                "OrderDate",
                "OrderId",
                "OrderTime",
                "PriceType",
                "OrderCount",
                "OrderPrice",
                "DealCount",
                "DealAmount",
                "AvgPrice",
                "ReckoningAmt",
                "CancelCount",
                "FailCount",
                "OrderStatus",
                "Trader",
                "FinishFlag",
                "ConnectFlag"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // Counts, prices and amounts use plain ToString. Ids, dates, types, statuses and flags
            // are copied.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                             result.ContractId,
                             result.Exchange,
                             result.AssetType,
                             result.SecurityCode,
                             result.TradeType,
                             result.OrderDate,
                             result.OrderId,
                             result.OrderTime,
                             result.PriceType,
                             result.OrderCount.ToString(),
                             result.OrderPrice.ToString(),
                             result.DealCount.ToString(),
                             result.DealAmount.ToString(),
                             result.AvgPrice.ToString(),
                             result.ReckoningAmt.ToString(),
                             result.CancelCount.ToString(),
                             result.FailCount.ToString(),
                             result.OrderStatus,
                             result.Trader,
                             result.FinishFlag,
                             result.ConnectFlag
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }

        /// <summary>
        /// Builds a two-column table of exchange and quantity, one row per item. A null or empty
        /// list gives an empty string.
        /// </summary>
        public static string GetNewSharesEquityQtyInfo(List<CATSBizManager_CSharp.NewSharesEquityQtyItem> results)
        {
            if (results == null || results.Count == 0)
            {
                return string.Empty;
            }
            var columnHeaders = new List<string>()
            {
                "Exchange",
                "Qty"
            };
            var culture = CultureInfo.CreateSpecificCulture("en-US");
            // The quantity uses plain ToString, and the exchange is copied as given.
            var datas = (from result in results
                         select String.Join(GetSepString(), new[] {
                    result.exchange,
                    result.qty.ToString(),
                            })).ToList();
            List<string> td = new List<string>()
            {
                columnHeaders.Count.ToString(),datas.Count.ToString()
            };
            td.AddRange(columnHeaders);
            td.AddRange(datas);
            return string.Join(GetSepString(), td);
        }
    }

}
