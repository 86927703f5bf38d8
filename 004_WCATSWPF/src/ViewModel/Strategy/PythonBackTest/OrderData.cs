/*
 * Turns one order record, logged as dictionary-style text with single-quoted keys, into display
 * fields. The constructor stores the trading date and frequency, ConstructOrder flattens the text
 * into OrderMap, and ConstructDeriveInfo then reads typed values through SelectFieldValue to fill
 * the public properties: formatted times, a status resource key, side, absolute amounts,
 * commission and a formatted price. Parsing errors are swallowed, so a malformed record yields
 * defaults rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class OrderData
    {
        public DateTime Date { get; set; }

        public string CommitTime { get; set; }

        public string FilledTime { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// Keys keep their single quotes because the split text keeps them, so lookups must match
        /// exactly, e.g. 'status' with its quotes.
        /// </summary>
        public static readonly string StatusKey = "'status'";
        public static readonly string CreateKey = "'created'";
        public static readonly string LimitReachKey = "'limit_reached'";
        public static readonly string StopKey = "'stop'";
        public static readonly string AmountKey = "'amount'";
        public static readonly string StopReachKey = "'stop_reached'";
        public static readonly string CommissionKey = "'commission'";
        public static readonly string ReasonKey = "'reason'";
        public static readonly string limitKey = "'limit'";
        public static readonly string EquityKey = "'sid'";
        public static readonly string DTKey = "'dt'";
        public static readonly string IDKey = "'id'";
        public static readonly string FilledKey = "'filled'";

        public string OrderPrice { get; set; }

        public string TradeSide { get; set; }

        public string SymbolFull { get; set; }

        public string OrderID { get; set; }

        public double Amount { get; set; }

        public double FilledAmount { get; set; }

        public string FilledPrice { get; set; }

        public string FilledMoneyAmount { get; set; }

        public double Commission { get; set; }


        /// <summary>
        /// tick and minute choose the time format and whether timestamps are converted from UTC;
        /// any other value is formatted as daily data.
        /// </summary>
        private string Frequency { get; set; }


        private  IDictionary<string, string> OrderMap = new Dictionary<string, string>();



        public OrderData(string orderStr, DateTime date, string frequency)
        {
            Date = date;
            Frequency = frequency;

            ConstructOrder(orderStr);
            ConstructDeriveInfo();
        }

        private void ConstructOrder(string orderStr)
        {
            OrderMap.Clear();
            
            if (!string.IsNullOrEmpty(orderStr))
            {
                try
                {

                    //增加 Future()种类日志的处理
                    string EquityValue = string.Empty;
                    string CreateValue = string.Empty;
                    string DTValue = string.Empty;
                    string tmpstr = orderStr;
                    // Equity(...) text may contain commas and colons that would break the split
                    // below, so the whole match is saved and replaced with the bare word. A failed
                    // Match returns an empty Value, which is what triggers the Future(...)
                    // attempt.
                    var equityPat = @"Equity\(.+?\)";
                    System.Text.RegularExpressions.Regex sidRegex = new System.Text.RegularExpressions.Regex(equityPat);
                    System.Text.RegularExpressions.Match matcher = sidRegex.Match(tmpstr);
                    if (matcher != null)
                    {
                        EquityValue = matcher.Value;

                        tmpstr = sidRegex.Replace(tmpstr, @"Equity");
                    }
                    if (string.IsNullOrEmpty(EquityValue))
                    {
                        equityPat = @"Future\(.+?\)";
                        sidRegex = new System.Text.RegularExpressions.Regex(equityPat);
                        matcher = sidRegex.Match(tmpstr);
                        if (matcher != null)
                        {
                            EquityValue = matcher.Value;

                            tmpstr = sidRegex.Replace(tmpstr, @"Future");
                        }
                    }

                    // Timestamp(...) text contains colons, so it is lifted out the same way;
                    // Substring skips the key, the colon and one whitespace character, e.g.
                    // 'created': Timestamp(x) leaves Timestamp(x). When the field is absent, the
                    // empty match makes Substring throw and the catch leaves OrderMap empty.
                    var timepat = CreateKey + @":\sTimestamp\([^\)]+\)";
                    System.Text.RegularExpressions.Regex timeRegex = new System.Text.RegularExpressions.Regex(timepat);
                    var matcher2 = timeRegex.Match(tmpstr);
                    if (matcher2 != null)
                    {
                        CreateValue = matcher2.Value.Substring(CreateKey.Length + 2);

                        tmpstr = timeRegex.Replace(tmpstr, CreateKey + @": Timestamp");
                    }

                    var dtpat = DTKey + @":\sTimestamp\([^\)]+\)";
                    System.Text.RegularExpressions.Regex dtRegex = new System.Text.RegularExpressions.Regex(dtpat);
                    var matcher3 = dtRegex.Match(tmpstr);
                    if (matcher3 != null)
                    {
                        DTValue = matcher3.Value.Substring(DTKey.Length + 2);
                        tmpstr = dtRegex.Replace(tmpstr, DTKey + @": Timestamp");
                    }


                    // Each comma piece is split at colons and only the first two parts are kept,
                    // so anything after a second colon in a piece is dropped; a piece with no
                    // colon throws and stops filling the map, leaving the entries added so far.
                    var keyValues = tmpstr.Split(',').Select(x => x.Split(':')).ToList();
                    keyValues.ForEach(x =>
                    {
                        OrderMap[x[0].Trim()] = x[1].Trim();
                    });
                    // Written after the split so the captured originals replace the placeholder
                    // values the split stored.
                    OrderMap[EquityKey] = EquityValue;
                    OrderMap[CreateKey] = CreateValue;
                    OrderMap[DTKey] = DTValue;
                }
                catch (Exception)
                {

                }
            }
        }


        /// <summary>
        /// Omits the date part when dt falls on Date's calendar day, e.g. with tick frequency a
        /// same-day time shows as HH:mm:ss and an earlier one as yyyy-MM-dd HH:mm:ss; for daily
        /// data a same-day time shows as --.
        /// </summary>
        private string GetTimeString(DateTime dt)
        {
            bool isToday = (dt.Year == Date.Year && dt.Month == Date.Month && dt.Day == Date.Day);

            if (Frequency == "tick")
            {
                return isToday ? dt.ToString("HH:mm:ss") : dt.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else if (Frequency == "minute")
            {
                return isToday ? dt.ToString("HH:mm") : dt.ToString("yyyy-MM-dd HH:mm");
            }
            else
            {
                return isToday ? "--" : dt.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// Maps status codes 0 to 4 to resource keys; any other value, including null, is passed
        /// through unchanged.
        /// </summary>
        private string StatusToUIKey(string status)
        {
            switch (status)
            {
                case "0":
                    return "Res_PlaceOrder";

                case "1":
                    return "Res_Deal";

                case "2":
                    return "Res_CancelledOrder";

                case "3":
                    return "Res_Rejection";

                case "4":
                    return "Res_List";

                default:return status;
            }
        }

        private void ConstructDeriveInfo()
        {
            var status = GetStatus();

            CommitTime = GetTimeString(GetCommitTime());
            FilledTime = status == "1" ? GetTimeString(GetFilledTime()) : "--";
            Status = StatusToUIKey(status);
            var price = GetPrice();
            //去掉标的的及类型标识Equity()
            SymbolFull = GetSymbol();
            OrderID = GetOrderID();
            var amount = GetAmount();
            // The sign of amount encodes the side: e.g. -200 gives Amount 200 and TradeSide 2,
            // while any positive amount gives 1; zero, including an unparsable or missing amount,
            // also yields 2.
            Amount = Math.Abs(amount);
            TradeSide = amount > 0 ? "1" : "2";
            FilledAmount = Math.Abs(GetFilledAmount());
            Commission = GetCommission();
            FilledPrice = "--";
            FilledMoneyAmount = "--";

            // Price precision comes from the commodity in the default CATSBizManager's market
            // data; with no symbol the commodity is null and GetPricePrecision decides the digits.
            var cmm = !string.IsNullOrEmpty(SymbolFull) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) : null;
            string fmt = "f" + WCATSWPF.Helper.WHelper.GetPricePrecision(cmm);
            // None stands for a missing limit price, shown as market price; a numeric limit is
            // formatted with the fixed-point precision, e.g. precision 2 makes 10.5 read 10.50.
            // Any other text leaves OrderPrice null.
            if (price == "None")
            {
                //市价单
                OrderPrice = ResourcesHelper.GetResource("Res_MarketPrice");// "市价";
            }
            else if (price.IsDouble())
            {
                //限价和带价
                OrderPrice = double.Parse(price).ToString(fmt);
            }
        }

        /// <summary>
        /// Returns default(T) when the key is missing, the selector is null or it throws: null for
        /// strings, 0 for doubles, DateTime.MinValue for times.
        /// </summary>
        private T SelectFieldValue<T>(string key, Func<string, T> selector)
        {
            if (OrderMap.ContainsKey(key) && selector != null)
            {
                try
                {
                    return selector(OrderMap[key]);
                }
                catch (Exception)
                {
                    
                }
            }
            return default(T);
        }

        private string GetStatus()
        {
            return SelectFieldValue(StatusKey, x => { return x; });
        }

        /// <summary>
        /// Tick timestamps are used as parsed; for other frequencies they are taken as UTC and
        /// converted to local time.
        /// </summary>
        private DateTime GetCommitTime()
        {
            if (Frequency == "tick")
            {
                return SelectFieldValue(CreateKey, x => { return ParseUtils.ParseTimestamp(x); });
            }
            else
            {
                return SelectFieldValue(CreateKey, x => { return TimeZoneInfo.ConvertTimeFromUtc(ParseUtils.ParseTimestamp(x), TimeZoneInfo.Local); });
            }
        }

        private DateTime GetFilledTime()
        {
            if (Frequency == "tick")
            {
                return SelectFieldValue(DTKey, x => { return ParseUtils.ParseTimestamp(x); });
            }
            else
            {
                return SelectFieldValue(DTKey, x => { return TimeZoneInfo.ConvertTimeFromUtc(ParseUtils.ParseTimestamp(x), TimeZoneInfo.Local); });
            }
        }

        private string GetPrice()
        {
            return SelectFieldValue(limitKey, x => { return x; });
        }

        private string GetSymbol()
        {
            return SelectFieldValue(EquityKey, x => { return ParseUtils.ParseEquity_Symbol(x); });
        }

        private string GetOrderID()
        {
            return SelectFieldValue(IDKey, x => { return ParseUtils.ExtractSingleQuote(x); });
        }

        private double GetAmount()
        {
            // Non-numeric text gives 0 instead of an exception; the same rule holds for filled
            // amount and commission.
            return SelectFieldValue(AmountKey, x => { return x.IsDouble() ? double.Parse(x) : 0; });
        }

        private double GetFilledAmount()
        {
            return SelectFieldValue(FilledKey, x => { return x.IsDouble() ? double.Parse(x) : 0; });
        }

        private double GetCommission()
        {
            return SelectFieldValue(CommissionKey, x => { return x.IsDouble() ? double.Parse(x) : 0; });
        }
    }
}
