using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using System.Text;
using CATSBizManager_CSharp;

namespace WCATSWPF.Helper;

/// <summary>
/// Symbol, time and small value helpers the screens call on WHelper: a full symbol is the code with
/// its exchange after the last dot (600000.SH).
/// </summary>
public static partial class WHelper
{
    public static string ExtractExchange(this string symbol)
    {
        return CATSBizBase.ExtractExchange(symbol);
    }

    /// <summary>The code without its exchange: 600000.SH gives 600000; a code without a dot stays.</summary>
    public static string RipExchange(this string symbolFull)
    {
        if (string.IsNullOrEmpty(symbolFull))
        {
            return string.Empty;
        }
        int pos = symbolFull.LastIndexOf('.');
        return pos >= 0 ? symbolFull.Substring(0, pos) : symbolFull;
    }

    /// <summary>
    /// The code with the exchange its number belongs to (6, 5, 7, 900, 10, 11, 13: SH; 0, 2, 3, 12,
    /// 15, 16, 18: SZ; 4, 8, 92: BJ). A symbol that has an exchange stays as it is. With
    /// searchCommodities the code table decides first when it holds the code on exactly one of
    /// those exchanges. A code whose exchange cannot be told throws ArgumentException, or stays as
    /// it is when throwIfUnknown is false.
    /// </summary>
    public static string AppendExchange(this string symbol, bool throwIfUnknown = true, bool searchCommodities = false)
    {
        if (string.IsNullOrEmpty(symbol) || symbol.Contains("."))
        {
            return symbol;
        }
        if (searchCommodities)
        {
            string found = null;
            foreach (string exchange in new[] { "SH", "SZ", "BJ" })
            {
                if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol + "." + exchange) != null)
                {
                    if (found != null)
                    {
                        found = null;
                        break;
                    }
                    found = symbol + "." + exchange;
                }
            }
            if (found != null)
            {
                return found;
            }
        }
        string market = null;
        if (symbol.Length == 6)
        {
            string two = symbol.Substring(0, 2);
            switch (symbol[0])
            {
                case '6':
                case '5':
                case '7':
                    market = "SH";
                    break;
                case '9':
                    market = two == "92" ? "BJ" : "SH";
                    break;
                case '1':
                    market = (two == "10" || two == "11" || two == "13") ? "SH" : (two == "12" || two == "15" || two == "16" || two == "18") ? "SZ" : null;
                    break;
                case '0':
                case '2':
                case '3':
                    market = "SZ";
                    break;
                case '4':
                case '8':
                    market = "BJ";
                    break;
            }
        }
        if (market == null)
        {
            if (throwIfUnknown)
            {
                throw new ArgumentException("the exchange of " + symbol + " is unknown", nameof(symbol));
            }
            return symbol;
        }
        return symbol + "." + market;
    }

    private static bool CodeStartsWith(string symbolFull, string exchange, params string[] prefixes)
    {
        if (string.IsNullOrEmpty(symbolFull) || ExtractExchange(symbolFull) != exchange)
        {
            return false;
        }
        string code = RipExchange(symbolFull);
        foreach (string prefix in prefixes)
        {
            if (code.StartsWith(prefix, StringComparison.Ordinal))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>STAR market (科创板) shares: 688/689 on SH.</summary>
    public static bool IsKCBSymbol(this string symbolFull)
    {
        return CodeStartsWith(symbolFull, "SH", "688", "689");
    }

    /// <summary>ChiNext (创业板) shares: 300/301 on SZ.</summary>
    public static bool IsCYBSymbol(string symbolFull)
    {
        return CodeStartsWith(symbolFull, "SZ", "300", "301");
    }

    /// <summary>Beijing exchange symbols.</summary>
    public static bool IsBJSymbol(string symbolFull)
    {
        return !string.IsNullOrEmpty(symbolFull) && ExtractExchange(symbolFull) == "BJ";
    }

    /// <summary>SH main board shares (600, 601, 603, 605); the STAR market is not among them.</summary>
    public static bool IsSHStockSymbol(string symbolFull)
    {
        return CodeStartsWith(symbolFull, "SH", "600", "601", "603", "605");
    }

    /// <summary>SH funds (5xxxxx).</summary>
    public static bool IsSHFundSymbol(string symbolFull)
    {
        return CodeStartsWith(symbolFull, "SH", "5");
    }

    public static bool IsSHStockOrFundSymbol(string symbolFull)
    {
        return IsSHStockSymbol(symbolFull) || IsSHFundSymbol(symbolFull);
    }

    /// <summary>SH indexes (000xxx on SH).</summary>
    public static bool IsSHIndexSymbol(string symbolFull)
    {
        return CodeStartsWith(symbolFull, "SH", "000");
    }

    /// <summary>yyyyMMdd as an int to its date; 0 or a malformed value gives DateTime.MinValue.</summary>
    public static DateTime IntToDate(int date)
    {
        return IntToDatetime(date, 0);
    }

    /// <summary>yyyyMMdd and HHmmss as ints to their time; a malformed value gives DateTime.MinValue.</summary>
    public static DateTime IntToDatetime(int date, int time)
    {
        DateTime value;
        return DateTime.TryParseExact(date.ToString("D8") + time.ToString("D6"), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out value)
            ? value : DateTime.MinValue;
    }

    /// <summary>A time of day given as HHmmssfff (93015123 is 09:30:15.123) on today's date; a malformed value gives DateTime.MinValue.</summary>
    public static DateTime IntMsToDateTime(int timeMs)
    {
        int hour = timeMs / 10000000, minute = timeMs / 100000 % 100, second = timeMs / 1000 % 100, ms = timeMs % 1000;
        if (timeMs < 0 || hour > 23 || minute > 59 || second > 59)
        {
            return DateTime.MinValue;
        }
        return DateTime.Today.Add(new TimeSpan(0, hour, minute, second, ms));
    }

    /// <summary>
    /// A server time of day ("930" HHmm, "93000" HHmmss, "93000500" HHmmssfff, or a text date/time)
    /// on a "yyyyMMdd" date, today when date is empty. DateTime.MinValue when either does not parse.
    /// </summary>
    public static DateTime ToDateTime(string time, string date = null)
    {
        var inv = System.Globalization.CultureInfo.InvariantCulture;
        var none = System.Globalization.DateTimeStyles.None;
        if (string.IsNullOrWhiteSpace(time))
        {
            return DateTime.MinValue;
        }
        time = time.Trim();
        DateTime day = DateTime.Today;
        if (!string.IsNullOrWhiteSpace(date) && !DateTime.TryParseExact(date.Trim(), "yyyyMMdd", inv, none, out day))
        {
            return DateTime.MinValue;
        }
        if (time.All(char.IsDigit))
        {
            string fmt = time.Length <= 4 ? "HHmm" : time.Length <= 6 ? "HHmmss" : "HHmmssfff";
            return DateTime.TryParseExact(time.PadLeft(fmt.Length, '0'), fmt, inv, none, out var t) ? day.Date + t.TimeOfDay : DateTime.MinValue;
        }
        if (DateTime.TryParse(time, inv, none, out var dt))
        {
            return string.IsNullOrWhiteSpace(date) ? dt : day.Date + dt.TimeOfDay;
        }
        return DateTime.MinValue;
    }

    /// <summary>ToDateTime in the extension form the order and strategy-parameter readers use.</summary>
    public static DateTime ToDateTimeNew(this string time, string date = null)
    {
        return ToDateTime(time, date);
    }

    /// <summary>
    /// The time of an EQD trade: the FIX-style "yyyyMMdd-HH:mm:ss[.fff]" the EQD channel sends, else
    /// what ToDateTime reads.
    /// </summary>
    public static DateTime ToTradeDateTimeNew(this string time)
    {
        if (!string.IsNullOrWhiteSpace(time) && DateTime.TryParseExact(time.Trim(), new[] { "yyyyMMdd-HH:mm:ss.fff", "yyyyMMdd-HH:mm:ss" },
                System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var dt))
        {
            return dt;
        }
        return ToDateTime(time);
    }

    public static DateTime LocalTime2UtcTime(this DateTime localTime)
    {
        return DateTime.SpecifyKind(localTime, DateTimeKind.Local).ToUniversalTime();
    }

    /// <summary>The MD5 of the bytes as 32 lower-case hex digits.</summary>
    public static string GetMD5Hash(byte[] data)
    {
        using (var md5 = MD5.Create())
        {
            var sb = new StringBuilder();
            foreach (byte b in md5.ComputeHash(data))
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    public static string GenerateGuid()
    {
        return Guid.NewGuid().ToString("N");
    }

    public static string GetPCName()
    {
        return Environment.MachineName;
    }

    /// <summary>The value of the key, or the empty string when the dictionary is null or has no such key.</summary>
    public static string SafeGetValueFromDic(IDictionary<string, string> dic, string key)
    {
        string value;
        return dic != null && key != null && dic.TryGetValue(key, out value) ? value : string.Empty;
    }

    public static string SafeGetValueFromConcurrentDic(this ConcurrentDictionary<string, string> dic, string key)
    {
        return SafeGetValueFromDic(dic, key);
    }
}
