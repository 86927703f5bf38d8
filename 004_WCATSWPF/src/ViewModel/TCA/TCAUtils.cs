/*
 * Turns generic TCA query results (column list plus rows of strings) into UI rows and typed
 * models, using display configuration kept in static state. StoreUIConfig must be called first: it
 * fills _TypeMap (config type, then key, then value) and ColunmDefinitionDic (column name to
 * parsed ColumnDefinition). BuildDynamicRespRows then formats cells from ColunmDefinitionDic, and
 * the header and summary lookups read _TypeMap. The Build* methods map each row to a model purely
 * by column position.
 */
using CATSBizManager_CSharp;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Dynamic;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.TCA
{
    public class TCAUtils
    {
        public static int Role = 2;
        public static String CatsAcct = String.Empty;
        /// <summary>
        /// Keyed by the config type in row column 0, then by the key in column 1, holding the raw
        /// value from column 2.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> _TypeMap = new Dictionary<string, Dictionary<string, string>>();
        public static readonly string _ConfigType_ColumnDisplayName = "COLUMN_DEFINITION";
        public static readonly string _ConfigType_SummaryPerformance = "SUMMARY_PERFORMANCE";
        public static readonly string _ConfigType_SummaryTrade = "SUMMARY_TRADE";

        /// <summary>
        /// Each result row becomes an ExpandoObject keyed by column name, so bindings can use the
        /// column names as members. Without a definition or format, the raw string is stored. With
        /// a format, an empty cell is skipped and its member is never created.
        /// </summary>
        public static ObservableCollection<object> BuildDynamicRespRows(CATSBizManager_CSharp.CommonTcaFuncResp tcaResp)
        {
            ObservableCollection<object> rows = new ObservableCollection<object>();
            if (tcaResp == null || tcaResp.tableResult.Count == 0)
                return rows;

            foreach (var row in tcaResp.tableResult)
            {
                dynamic expandoRow = new ExpandoObject();
                var expandoDict = expandoRow as IDictionary<string, object>;
                for (int i = 0; i < tcaResp.tableColumns.Count; i++)
                {
                    if (!ColunmDefinitionDic.ContainsKey(tcaResp.tableColumns[i].name) || String.IsNullOrWhiteSpace(ColunmDefinitionDic[tcaResp.tableColumns[i].name].display_format))
                        expandoDict[tcaResp.tableColumns[i].name] = row[i];
                    else if (!String.IsNullOrWhiteSpace(row[i]))
                    {
                        try
                        {
                            switch (ColunmDefinitionDic[tcaResp.tableColumns[i].name].display_type)
                            {
                                case "number":
                                    // Rounds through the format and parses back to a number, e.g.
                                    // "3.14159" with format "0.00" yields the double 3.14.
                                    expandoDict[tcaResp.tableColumns[i].name] = Convert.ToDouble(Convert.ToDouble(row[i]).ToString(ColunmDefinitionDic[tcaResp.tableColumns[i].name].display_format));
                                    break;
                                case "time"://e.g. 093031
                                    // The value is passed through PadTime to six characters,
                                    // parsed as HHmmss and reformatted, e.g. "093031" with
                                    // "HH:mm:ss" gives "09:30:31".
                                    expandoDict[tcaResp.tableColumns[i].name] = DateTime.ParseExact(WHelper.PadTime(row[i], 6), "HHmmss", System.Globalization.CultureInfo.CurrentCulture).ToString(ColunmDefinitionDic[tcaResp.tableColumns[i].name].display_format);
                                    break;
                                case "percent":
                                    // Scales before formatting, e.g. "0.1234" with "0.00" gives
                                    // 12.34.
                                    expandoDict[tcaResp.tableColumns[i].name] = Convert.ToDouble((Convert.ToDouble(row[i]) * 100).ToString(ColunmDefinitionDic[tcaResp.tableColumns[i].name].display_format));
                                    break;
                                default:
                                    // Any other display type stores the formatted text, not a
                                    // number.
                                    expandoDict[tcaResp.tableColumns[i].name] = Convert.ToDouble(row[i]).ToString(ColunmDefinitionDic[tcaResp.tableColumns[i].name].display_format);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A cell that fails to parse is logged and kept as its raw string, so
                            // one bad value does not drop the row.
                            WHelper.AppendEventLog(Const.LogLevel.Error, ex.Message);
                            expandoDict[tcaResp.tableColumns[i].name] = row[i];
                        }
                    }
                }
                rows.Add(expandoRow);
            }

            return rows;
        }

        /// <summary>
        /// Accepts only responses with exactly three columns (type, key, value); anything else is
        /// ignored.
        /// </summary>
        public static void StoreUIConfig(CommonTcaFuncResp config)
        {
            if (config == null || config.tableColumns == null || config.tableColumns.Count != 3 || config.tableResult == null)
                return;

            config.tableResult.ForEach(x =>
            {
                if (!_TypeMap.ContainsKey(x[0]))
                    _TypeMap[x[0]] = new Dictionary<string, string>();
                // A repeated type and key overwrites the earlier value here.
                _TypeMap[x[0]][x[1]] = x[2];

                if (x[0].Equals(_ConfigType_ColumnDisplayName))
                {
                    ColumnDefinition column = JsonConvert.DeserializeObject<ColumnDefinition>(x[2]);//{"display_name":"时间","display_type":"time","display_format":"HH:mm:ss"}
                    // ColunmDefinitionDic keeps the first definition for a column, while _TypeMap
                    // holds the latest value.
                    if (!ColunmDefinitionDic.ContainsKey(x[1]))
                        ColunmDefinitionDic.Add(x[1], column);
                }
            });
        }

        public static ColumnDefinition GetColumnDefinition(string columnHeader)
        {
            // Returns null until column configuration has been stored, even if the header is
            // known.
            if (String.IsNullOrEmpty(columnHeader) || !_TypeMap.ContainsKey(_ConfigType_ColumnDisplayName))
                return null;
            else if (ColunmDefinitionDic.ContainsKey(columnHeader))
                return ColunmDefinitionDic[columnHeader];
            else
                return null;
        }

        /// <summary>
        /// Returns empty when no column configuration is stored, the stored value string when the
        /// key is present, and otherwise the header itself.
        /// </summary>
        public static string GetColumnHeaderCn(string columnHeader)
        {
            if (String.IsNullOrEmpty(columnHeader) || !_TypeMap.ContainsKey(_ConfigType_ColumnDisplayName))
                return String.Empty;

            Dictionary<string, string> columnMap = _TypeMap[_ConfigType_ColumnDisplayName];
            if (columnMap.ContainsKey(columnHeader))
                return columnMap[columnHeader];

            return columnHeader;
        }

        /// <summary>
        /// Convert config to UI item
        /// Tuple :'Item1'-[config key] 'Item2'-[config value]
        /// </summary>
        /// <param name="typeKey"></param>
        /// <returns></returns>
        private static IList<Tuple<string, string>> GetUITypeItems(string typeKey)
        {
            if (!_TypeMap.ContainsKey(typeKey))
                return new List<Tuple<string, string>>();

            return _TypeMap[typeKey].Select(x => { return new Tuple<string, string>(x.Key, x.Value); }).ToList();
        }


        public class FieldDefinition
        {
            public String field_name { get; set; } = String.Empty;
            public String field_column { get; set; } = String.Empty;
            public String field_type { get; set; } = String.Empty;
            public String field_format { get; set; } = String.Empty;
        }

        public class ColumnDefinition
        {
            public String display_name { get; set; } = String.Empty;
            public String display_type { get; set; } = String.Empty;
            public String display_format { get; set; } = String.Empty;
        }
        private static Dictionary<string, ColumnDefinition> ColunmDefinitionDic = new Dictionary<string, ColumnDefinition>();

        /// <summary>
        /// Each key's second underscore-separated segment becomes the field name, e.g. "a_b_c"
        /// gives "b". A key without '_' throws, and two keys sharing that segment throw on Add.
        /// </summary>
        private static Dictionary<string, FieldDefinition> GetSummaryItems(string type)
        {
            IList<Tuple<string, string>> items = GetUITypeItems(type);
            Dictionary<string, FieldDefinition> fields = new Dictionary<string, FieldDefinition>();
            foreach (var item in items)
            {
                string field_name = item.Item1.Split('_')[1];
                FieldDefinition field_object = JsonConvert.DeserializeObject<FieldDefinition>(item.Item2);
                fields.Add(field_name, field_object);
            }
            return fields;
        }
        public static Dictionary<string, FieldDefinition> GetSummaryPerformanceItems()
        {
            return TCAUtils.GetSummaryItems(_ConfigType_SummaryPerformance);
        }

        public static Dictionary<string, FieldDefinition> GetSummaryTradeItems()
        {
            return TCAUtils.GetSummaryItems(_ConfigType_SummaryTrade);
        }

        public static List<TCAMin1Candle> BuildMin1Candle(CATSBizManager_CSharp.CommonTcaFuncResp tcaResp)
        {
            if (tcaResp == null || tcaResp.tableResult.Count == 0)
                return new List<TCAMin1Candle>();
            // Positional mapping: columns 0 to 11 are day, symbol, exchange, time, bid/ask price
            // and volume, then the open, high, low and close prices.
            return tcaResp.tableResult.Select(x => new TCAMin1Candle
            {
                Day = x[0],
                Symbol = x[1],
                Exchange = x[2],
                Time = x[3].ToInt(),
                Bid1 = x[4].ToDouble(),
                Ask1 = x[5].ToDouble(),
                BidVolume1 = x[6].ToLong(),
                AskVolume1 = x[7].ToLong(),
                OpenPrice = x[8].ToDouble(),
                HighPrice = x[9].ToDouble(),
                LowPrice = x[10].ToDouble(),
                ClosePrice = x[11].ToDouble()
            }).ToList();
        }

        public static List<TCAMin1CandleEx> BuildMin1CandleEx(CATSBizManager_CSharp.CommonTcaFuncResp tcaResp)
        {
            if (tcaResp == null || tcaResp.tableResult.Count == 0)
                return new List<TCAMin1CandleEx>();
            return tcaResp.tableResult.Select(x => new TCAMin1CandleEx
            {
                Day = x[0],
                Symbol = x[1],
                Exchange = x[2],
                Time = x[3].ToInt(),
                CandleVolume = x[4].ToLong(),
                CandleTurnover = x[5].ToDouble(),
                CandelVWAP = x[6].ToDouble(),
                CandleTWAP = x[7].ToDouble()
            }).ToList();
        }

        public static List<TCAOrder> BuildOrder(CommonTcaFuncResp tcaResp)
        {
            if (tcaResp == null || tcaResp.tableResult.Count == 0)
                return new List<TCAOrder>();
            // Columns 1 to 3 are not read.
            return tcaResp.tableResult.Select(x =>
            {
                var order = new TCAOrder
                {
                    Day = x[0],
                    Symbol = x[4],
                    OrderQty = x[5].ToLong(),
                    OrderPrice = x[6].ToDouble(),
                    TradeSide = x[7],
                    FilledQty = x[8].ToLong(),
                    AvgPrice = x[9].ToDouble(),
                    CancelQty = x[10].ToLong(),
                    Status = x[11].ToInt(),
                    OrderTime = x[12].ToInt(),
                    EndTime = x[13].ToInt()
                };
                // Integer division drops the last two digits, e.g. OrderTime 93031 gives Time 930.
                order.Time = order.OrderTime / 100;
                return order;
            }).ToList();
        }

        public static List<TCAEOSTradeModel> BuildEOSTrade(CommonTcaFuncResp tcaResp)
        {
            if (tcaResp == null || tcaResp.tableResult.Count == 0)
                return new List<TCAEOSTradeModel>();
            // Columns 0 to 9 map in order to the fields below.
            return tcaResp.tableResult.Select(x => new TCAEOSTradeModel
            {
                Symbol = x[0],
                TradeSide = x[1],
                OrderNo = x[2],
                TradeNo = x[3],
                Quantity = x[4].ToLong(),
                Price = x[5].ToDouble(),
                Time = x[6].ToInt(),
                TradeType = x[7],
                Date = x[8],
                Node = x[9]
            }).ToList();
        }
    }
}
