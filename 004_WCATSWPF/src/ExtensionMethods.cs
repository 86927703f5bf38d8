using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace WCATSWPF
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Returns the items that matched, in collection order, so callers can see what was taken
        /// out. A matching value that occurs twice is listed twice, and each Remove call takes out
        /// one equal item, so every occurrence goes.
        /// </summary>
        public static IList<T> RemoveAll<T>(this IList<T> coll, Func<T, bool> condition)
        {
            // The matches are copied into a new list first because removing from coll while Where
            // still enumerates it would change the collection during enumeration; List<T> throws
            // InvalidOperationException in that case.
            var itemsToRemove = new List<T>(coll.Where(condition));
            foreach (var itemToRemove in itemsToRemove)
            {
                coll.Remove(itemToRemove);
            }
            return itemsToRemove;
        }

        /// <summary>
        /// Appends each item to the end in enumeration order. A null addItems is a no-op, but col1
        /// itself must not be null.
        /// </summary>
        public static void AddRange<T>(this IList<T> col1, IEnumerable<T> addItems)
        {
            if (addItems == null)
            {
                return;
            }
            foreach (var column in addItems)
            {
                col1.Add(column);
            }
        }

        /// <summary>
        /// Returns def when the key is absent instead of letting the indexer throw
        /// KeyNotFoundException. A present key whose value is null still returns null, not def.
        /// </summary>
        public static V SafeGet<K, V>(this IDictionary<K, V> dic, K key, V def)
        {
            if (!dic.ContainsKey(key))
            {
                return def;
            }
            else
            {
                return dic[key];
            }
        }

        /// <summary>
        /// Counts the digits after the decimal point in the value's default string form, and NaN
        /// gives 0. For example 3.125 prints as "3.125": the point sits at index 1, so the result
        /// is 5 - 1 - 1 = 3.
        /// </summary>
        public static int GetPrecision(this double value)
        {
            if (double.IsNaN(value))
            {
                return 0;
            }
            var str = value.ToString();
            // Very small or very large numbers print in exponent form, such as 1E-05. In that case
            // the exponent's absolute value is the result, so 1E-05 gives 5.
            if (str.IndexOf('E') >= 0 || str.IndexOf('e') >= 0)
            {
                var strs = str.Split(new char[] { 'E', 'e' });
                if (strs.Length != 2)
                {
                    return 0;
                }
                // int.Parse accepts the sign, so "-05" becomes -5 before Math.Abs turns it into 5;
                // 1E+20 likewise gives 20.
                return Math.Abs(int.Parse(strs[1], System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                var index = str.IndexOf('.');
                // A whole number such as 42 prints with no point and yields 0.
                if (index < 0)
                {
                    return 0;
                }
                else
                {
                    return str.Length - index - 1;
                }
            }
        }

        /// <summary>
        /// NaN becomes an empty string so it displays as nothing; other values use the current
        /// culture's default format.
        /// </summary>
        public static string ToStringNaNEmpty(this double value)
        {
            if (double.IsNaN(value))
            {
                return string.Empty;
            }
            return value.ToString();
        }

        /// <summary>
        /// 转换到字符串 时分秒格式
        /// </summary>
        public static string ToWTimeString(this DateTime date)
        {
            // HH is the 24-hour clock, so 3 PM prints as 15:00:00.
            return date.ToString("HH:mm:ss");
        }

        /// <summary>
        /// 转换到字符串 年月日格式
        /// </summary>
        public static string ToWDateString(this DateTime date)
        {
            return date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 转换到字符串 年月日 时分秒格式
        /// </summary>
        public static string ToWDateTimeString(this DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// The text of a resource key (for example "Res_Remind") in the current language.
        /// </summary>
        public static string GetExtensionById(string id)
        {
            return ResourcesHelper.GetResource(id);
        }

        // The account-type tests of CATSBizBase in the extension form the screens call them in.
        public static bool IsStockAcct(this string acctType) => CATSBizManager_CSharp.CATSBizBase.IsStockAcct(acctType);
        public static bool IsCreditAcct(this string acctType) => CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(acctType);
        public static bool IsFutureAcct(this string acctType) => CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(acctType);
        public static bool IsOptionAcct(this string acctType) => CATSBizManager_CSharp.CATSBizBase.IsOptionAcct(acctType);
        public static bool IsEQDAcct(this string acctType) => CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(acctType);
        public static bool IsYLGESSAcct(this string acctType) => CATSBizManager_CSharp.CATSBizBase.IsYLGESSAcct(acctType);
        public static bool IsA5OPR0Acct(this string acctType) => CATSBizManager_CSharp.CATSBizBase.IsA5OPR0Acct(acctType);

        /// <summary>
        /// 空或只包含空白
        /// </summary>
        public static bool IsEmpty(this string str)
        {
            // Null does not count as empty here: null returns false, while "" and "   " return
            // true after Trim.
            return (str != null && str.Trim() == string.Empty);
        }

        /// <summary>
        /// 为null或空字符串
        /// </summary>
        public static bool IsNullOrEmptyOrWhiteSpace(this string str)
        {
            // Covers null, "" and whitespace-only text; unlike IsEmpty, null returns true.
            return (string.IsNullOrEmpty(str) || string.IsNullOrWhiteSpace(str));
        }

        /// <summary>
        /// 判断是否是Double数字格式
        /// </summary>
        public static bool IsDoubleNotNaN(this string str)
        {
            double val = 0;
            // TryParse accepts the current culture's NaN symbol, so that text parses but the
            // second test rejects it; the infinity symbols still pass.
            return double.TryParse(str, out val) && !double.IsNaN(val);

        }

        /// <summary>
        /// 判断是否是bool格式
        /// </summary>
        public static bool IsBoolean(this string str)
        {
            bool val = false;
            return bool.TryParse(str, out val);
        }

        /// <summary>
        /// 判断是否是DataTime格式
        /// </summary>
        public static bool IsDateTime(this string str, string fmt)
        {
            DateTime val = DateTime.MinValue;
            // The text must match fmt exactly under the invariant culture, with no extra
            // whitespace allowed. A null str or fmt yields false.
            return DateTime.TryParseExact(str, fmt, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out val);

        }

        /// <summary>
        /// 转换到bool值
        /// </summary>
        public static bool ToBooleanFromIntStr(this string str)
        {
            // Only "1" after trimming gives true; "0", "true" or anything else gives false. A null
            // string throws NullReferenceException from Trim.
            return str.Trim() == "1";
        }

        /// <summary>
        /// 转换到int值
        /// </summary>
        public static int ToInt(this string str, int defaultValue = -1)
        {
            int val = 0;
            // TryParse uses the current culture. Null or unparsable text returns defaultValue, so
            // with the default of -1 a failed parse and the text "-1" give the same result.
            if (str == null || !int.TryParse(str, out val))
            {
                val = defaultValue;
            }
            return val;
        }

        /// <summary>
        /// 转换到long值
        /// </summary>
        public static long ToLong(this string str, long defaultValue = -1)
        {
            long val = 0;
            if (str == null || !long.TryParse(str, out val))
            {
                val = defaultValue;
            }
            return val;
        }

        /// <summary>
        /// 转换到double值
        /// </summary>
        public static double ToDouble(this string str, double defaultValue = -1)
        {
            double val = 0;
            // Same fallback as ToInt. The double parse also accepts thousands separators and
            // exponents such as "1e3" under the current culture.
            if (str == null || !double.TryParse(str, out val))
            {
                val = defaultValue;
            }
            return val;
        }

        /// <summary>
        /// 转换到decimal值
        /// </summary>
        public static decimal ToDecimal(this string str, decimal defaultValue = -1)
        {
            decimal val = decimal.Zero;
            if (str == null || !decimal.TryParse(str, out val))
            {
                val = defaultValue;
            }
            return val;
        }

        /// <summary>
        /// 转换到bool值
        /// </summary>
        public static bool ToBoolean(this string str, bool defaultValue = false)
        {
            bool val = false;
            // bool.TryParse accepts only "True" or "False" in any letter case, with optional
            // surrounding whitespace. "1" falls back to defaultValue, unlike ToBooleanFromIntStr.
            if (str == null || !bool.TryParse(str, out val))
            {
                val = defaultValue;
            }
            return val;
        }

        /// <summary>
        /// 转换到DateTime: a time of day or a date/time as WHelper.ToDateTime reads it
        /// </summary>
        public static DateTime ToDateTime(this string str)
        {
            return WCATSWPF.Helper.WHelper.ToDateTime(str);
        }

        /// <summary>
        /// 转换到DateTime: the exact format; a value not in it throws
        /// </summary>
        public static DateTime ToDateTime(this string str, string fmt)
        {
            // The invariant culture keeps month names and separators independent of the user's
            // regional settings.
            return DateTime.ParseExact(str, fmt, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 转换到DateTime
        /// </summary>
        public static DateTime ToDateTime(this string str, string fmt, DateTime def)
        {
            DateTime val = def;
            // On failure TryParseExact overwrites val with DateTime.MinValue, which is why def is
            // returned explicitly rather than val.
            if (str != null && DateTime.TryParseExact(str, fmt, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out val))
            {
                return val;
            }
            return def;
        }

        /// <summary>
        /// 转换到int格式的字符串
        /// </summary>
        public static string ToIntString(this bool val)
        {
            // Inverse of ToBooleanFromIntStr: true writes "1" and false writes "0".
            return val ? "1" : "0";
        }

        /// <summary>
        /// Empties the queue by dequeuing until TryDequeue reports it is empty; the empty do-while
        /// body discards each item. Items that other threads enqueue while the loop runs may be
        /// removed too. A null queue is ignored.
        /// </summary>
        public static void Clear<T>(this ConcurrentQueue<T> queue)
        {
            if (queue == null)
            {
                return;
            }
            do
            {
            }
            while (queue.TryDequeue(out _));
        }

        public static bool GetBool(this string text)
        {
            if (bool.TryParse(text, out bool result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 bool:" + text);
            }
        }

        public static bool IsBool(this string text)
        {
            return bool.TryParse(text, out _);
        }

        public static byte GetByte(this string text)
        {
            if (byte.TryParse(text, out byte result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 byte:" + text);
            }
        }

        public static bool IsByte(this string text)
        {
            return byte.TryParse(text, out _);
        }

        public static sbyte GetSbyte(this string text)
        {
            if (sbyte.TryParse(text, out sbyte result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 sbyte:" + text);
            }
        }

        public static bool IsSbyte(this string text)
        {
            return sbyte.TryParse(text, out _);
        }

        /// <summary>
        /// char.TryParse succeeds only for text of exactly one character, so "ab" or "" throws
        /// here.
        /// </summary>
        public static char GetChar(this string text)
        {
            if (char.TryParse(text, out char result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 char:" + text);
            }
        }

        public static bool IsChar(this string text)
        {
            return char.TryParse(text, out _);
        }

        public static decimal GetDecimal(this string text)
        {
            if (decimal.TryParse(text, out decimal result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 decimal:" + text);
            }
        }

        public static bool IsDecimal(this string text)
        {
            return decimal.TryParse(text, out _);
        }

        public static double GetDouble(this string text)
        {
            if (double.TryParse(text, out double result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 double:" + text);
            }
        }

        /// <summary>
        /// Unlike IsDoubleNotNaN, text holding the NaN symbol counts as a double here.
        /// </summary>
        public static bool IsDouble(this string text)
        {
            return double.TryParse(text, out _);
        }

        public static float GetFloat(this string text)
        {
            if (float.TryParse(text, out float result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 float:" + text);
            }
        }

        public static bool IsFloat(this string text)
        {
            return float.TryParse(text, out _);
        }

        public static int GetInt(this string text)
        {
            if (int.TryParse(text, out int result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 int:" + text);
            }
        }

        public static bool IsInt(this string text)
        {
            return int.TryParse(text, out _);
        }

        /// <summary>
        /// Negative text such as "-1" fails for the unsigned types byte, ushort, uint and ulong, so
        /// their Get methods throw on it.
        /// </summary>
        public static uint GetUint(this string text)
        {
            if (uint.TryParse(text, out uint result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 uint:" + text);
            }
        }

        public static bool IsUint(this string text)
        {
            return uint.TryParse(text, out _);
        }

        public static long GetLong(this string text)
        {
            if (long.TryParse(text, out long result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 long:" + text);
            }
        }

        public static bool IsLong(this string text)
        {
            return long.TryParse(text, out _);
        }

        public static ulong GetUlong(this string text)
        {
            if (ulong.TryParse(text, out ulong result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 ulong:" + text);
            }
        }

        public static bool IsUlong(this string text)
        {
            return ulong.TryParse(text, out _);
        }

        public static short GetShort(this string text)
        {
            if (short.TryParse(text, out short result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 short:" + text);
            }
        }

        public static bool IsShort(this string text)
        {
            return short.TryParse(text, out _);
        }

        public static ushort GetUshort(this string text)
        {
            if (ushort.TryParse(text, out ushort result))
            {
                return result;
            }
            else
            {
                throw new Exception("无法转换到类型 ushort:" + text);
            }
        }

        public static bool IsUshort(this string text)
        {
            return ushort.TryParse(text, out _);
        }

        /// <summary>
        /// The name of the property an expression such as t => t.InstanceID reads; obj only gives
        /// the type.
        /// </summary>
        public static string GetPropertyName<T, TProp>(this T obj, Expression<Func<T, TProp>> propertyExpression)
        {
            // The cast assumes the body is a direct member access. t => t.A.B yields "B", and a
            // body that is a method call or any other expression throws InvalidCastException.
            return ((MemberExpression)propertyExpression.Body).Member.Name;
        }
    }
}
