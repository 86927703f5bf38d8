/*
 * Binds the exported functions of catsapi.dll through P/Invoke and wraps the ones that move text,
 * so managed strings cross the boundary in a chosen byte encoding. String setters encode values as
 * UTF-8 or GB2312 (chosen by IsUTF8Encoding, or fixed in the GBK and UTF8 variants) into
 * zero-terminated byte arrays. Getters copy native bytes into managed arrays and then decode them
 * the same way. Logging helpers format their arguments without throwing, escape percent signs and
 * cap the length before passing one string to the native log functions. CATSAPI_InitSession
 * records the connection-callback delegates in the base class before passing them to native code,
 * so they stay referenced after the call returns.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CATSAPI_CSharp
{
    public class CATSAPI : CATSAPIBase
    {
        /// <summary>
        /// Selects the encoding for the unsuffixed string wrappers (SetParam, SetStrField,
        /// SetGroupParam, GetLastError, GetCStrField): true means UTF-8 and false means GB2312. It
        /// is read on each call, so changing it affects every later call on every handle. The GBK
        /// and UTF8 variants ignore it.
        /// </summary>
        public static bool IsUTF8Encoding = true; // 默认为 UTF-8
        /// <summary>
        /// Shared GB2312 encoder and decoder, used when IsUTF8Encoding is false and always by the
        /// GBK-suffixed wrappers.
        /// </summary>
        private static Encoding GB2312Encoding = Encoding.GetEncoding("gb2312");

#pragma warning disable 1591

        [DllImport("catsapi.dll", EntryPoint = "get_int_def")]
        public static extern int get_int_def(string sect, string name, int def_val);

        [DllImport("catsapi.dll", EntryPoint = "get_bool_def")]
        public static extern bool get_bool_def(string sect, string name, bool def_val);

        [DllImport("catsapi.dll", EntryPoint = "get_float_def")]
        public static extern float get_float_def(string sect, string name, float def_val);

        /// <summary>
        /// The native side writes the text into sb, limited by bufLen; the public get_string_def
        /// wrapper supplies a builder with a capacity of 512.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "get_string_def", CharSet = CharSet.Ansi)]
        private static extern int get_string_def_Internal(string sect, string name, string def_val, StringBuilder sb, uint bufLen);

        [DllImport("catsapi.dll", EntryPoint = "logdebug_internal")]
        private static extern void logdebug_internal(string fmt);

        [DllImport("catsapi.dll", EntryPoint = "logwarn_internal")]
        private static extern void logwarn_internal(string fmt);

        [DllImport("catsapi.dll", EntryPoint = "logerror_internal")]
        private static extern void logerror_internal(string fmt);

        [DllImport("catsapi.dll", EntryPoint = "loginfo_internal")]
        private static extern void loginfo_internal(string fmt);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Init")]
        public static extern int CATSAPI_Init(int debug_console);

        /// <summary>
        /// Public raw entry point; calling it directly skips CATSAPI_InitSession, so the delegates
        /// are not added to the base-class list.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_InitSession")]
        public static extern int CATSAPI_InitSession_Internal(ref IntPtr hHandle, int use_ssl, int start_conn,
            TS_Notify_t OnTrdReConnectedAfterUSerLogin, IntPtr arg_TrdRecon,
            TS_Notify_t OnTrdDisConnectedAfterUSerLogin, IntPtr arg_TrdDiscon,
            TS_Notify_t OnHqReConnectedAfterUSerLogin, IntPtr arg_HqRecon,
            TS_Notify_t OnHqDisConnectedAfterUSerLogin, IntPtr arg_HqDiscon);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_Fini")]
        public static extern int CATSAPI_Fini();

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_ExitSession")]
        public static extern int CATSAPI_ExitSession(IntPtr hHandle);

        /// <summary>
        /// The name is marshaled as an ANSI string, but the value goes as a byte array built by the
        /// caller, so the wrapper controls both its encoding and its zero terminator.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_SetParam", CharSet = CharSet.Ansi)]
        private static extern int CATSAPI_SetParam_Internal(IntPtr hHandle, string name, byte[] szValue);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_SetStrField", CharSet = CharSet.Ansi)]
        private static extern int CATSAPI_SetStrField_Internal(IntPtr hHandle, string name, byte[] szValue);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_SetGroupParam", CharSet = CharSet.Ansi)]
        private static extern int CATSAPI_SetGroupParam_Internal(IntPtr hHandle, byte[] szValue);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetNext")]
        public static extern int CATSAPI_GetNext(IntPtr hHandle);

        /// <summary>
        /// Two overloads of the same export: this one takes an unmanaged buffer owned by the
        /// caller, and the byte[] overload below is the one CATSAPI_GetLastError fills.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetLastError", CharSet = CharSet.Ansi)]
        private static extern int CATSAPI_GetLastError_Internal(IntPtr hHandle, IntPtr errorMsg, uint buffLen);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetLastError", CharSet = CharSet.Ansi)]
        private static extern int CATSAPI_GetLastError_Internal(IntPtr hHandle, byte[] buffer, uint buffLen);

        /// <summary>
        /// Takes an unmanaged buffer; the StringBuilder overload below lets the marshaler convert
        /// the ANSI text instead.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetCStrField", CharSet = CharSet.Ansi)]
        private static extern int CATSAPI_GetCStrField_Internal(IntPtr hHandle, string name, IntPtr szValue, uint buffLen);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetCStrField", CharSet = CharSet.Ansi)]
        private static extern int CATSAPI_GetCStrField_Internal(IntPtr hHandle, string name, StringBuilder buffer, uint buffLen);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetCStrFieldLen", CharSet = CharSet.Ansi)]
        private static extern int CATSAPI_GetCStrFieldLen(IntPtr hHandle, string name);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetCStrFieldPtr", CharSet = CharSet.Ansi)]
        private static extern IntPtr CATSAPI_GetCStrFieldPtr(IntPtr hHandle, string name);

        /// <summary>
        /// Returns a pointer to the field's bytes and their count in nLen; the GetCStrField
        /// wrappers copy exactly nLen bytes, so they do not rely on a terminator.
        /// </summary>
        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetCStrFieldPtr2", CharSet = CharSet.Ansi)]
        private static extern IntPtr CATSAPI_GetCStrFieldPtr2(IntPtr hHandle, string name, out Int64 nLen);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetIntField")]
        public static extern int CATSAPI_GetIntField(IntPtr hHandle, string name, ref int nValue);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetInt64Field")]
        public static extern int CATSAPI_GetInt64Field(IntPtr hHandle, string name, ref Int64 nValue);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetLongField")]
        public static extern int CATSAPI_GetLongField(IntPtr hHandle, string name, out Int64 lValue);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetFloatField")]
        public static extern int CATSAPI_GetFloatField(IntPtr hHandle, string name, ref double dValue);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetBuffer")]
        public static extern IntPtr CATSAPI_GetBuffer(IntPtr hHandle, ref int pBufLen);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_SetLastError")]
        public static extern int CATSAPI_SetLastError(IntPtr hHandle, int code, string szMsg);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_RsOpenByName")]
        public static extern int CATSAPI_RsOpenByName(IntPtr hHandle, string name);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetLocalIPAndMac")]
        public static extern IntPtr CATSAPI_GetLocalIPAndMac(IntPtr hHandle, ref int nBufLen);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetHDSerialNum")]
        public static extern IntPtr CATSAPI_GetHDSerialNum(IntPtr hHandle, ref int nBufLen);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetInternetIP")]
        public static extern IntPtr CATSAPI_GetInternetIP(IntPtr hHandle, ref int nBufLen);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_InitCatsAccount")]
        public static extern IntPtr CATSAPI_InitCatsAccount(IntPtr hHandle, string catsAcct, string catsToken);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_HasLatestCommoditys")]
        public static extern bool CATSAPI_HasLatestCommoditys(IntPtr hHandle, string mode, string exchange);

        [DllImport("catsapi.dll", EntryPoint = "CATSAPI_GetEncodingType")]
        public static extern int CATSAPI_GetEncodingType(IntPtr hHandle, ref int encodingType);
#pragma warning restore 1591

        /// <summary>
        /// Reads a string setting with a default through a 512-character StringBuilder. The native
        /// return code is passed back unchanged, and ret_val gets whatever text the builder holds
        /// afterwards.
        /// </summary>
        public static int get_string_def(string sect, string name, string def_val, out string ret_val)
		{
			StringBuilder sb = new StringBuilder("", 512);

			int iRet = get_string_def_Internal(sect, name, def_val, sb, 512);
			ret_val = sb.ToString();
			return iRet;
		}

		/// <summary>
		/// Turns fmt plus its args into one message so that format errors do not escape. A null or
		/// empty fmt gives an empty string. With no args, fmt is left untouched, so literal braces
		/// survive. A FormatException falls back to appending the args. Example: fmt "a {1}" with
		/// args {5} has no index 1, so string.Format throws and the result is "a {1} | args: [5]".
		/// </summary>
		static string SafeLogFormat(string fmt, object[] param)
		{
			if (string.IsNullOrEmpty(fmt))
				return "";

			// No args -> log the raw message; never throw
			if (param == null || param.Length == 0)
				return fmt;

			try
			{
				return string.Format(fmt, param); // if fmt is literal filename etc., format may fail
			}
			catch (FormatException)
			{
				// Fallback: append args safely (no format parsing)
				string s;
				// string.Join calls ToString on each arg, which can throw; such a failure is
				// replaced by a placeholder so that this fallback still returns a message.
				try
				{
					s = string.Join(", ", param);
				}
				catch
				{
					s = "<args ToString() failed>";
				}

				return fmt + " | args: [" + s + "]";
			}
		}
        /// <summary>
        /// Caps a message at 1024 UTF-16 chars; null and shorter strings are returned as they are.
        /// </summary>
        static string TruncateLog(string value)
        {
            if (value != null && value.Length > 1024)
            {
                int len = 1024;
                // If the cut would split a surrogate pair, the high half is dropped too, so no
                // lone surrogate is sent. Example: a 2000-char string whose pair sits at indices
                // 1023 and 1024 is cut to 1023 chars.
                if (char.IsHighSurrogate(value[len - 1]))
                {
                    len--;
                }
                value = value.Substring(0, len);
            }
            return value;
        }

        public static void logdebug(string fmt, params object[] param)
		{
			try
			{
                // The order matters. Formatting comes first so that a % inside an argument is
                // escaped too. Doubling % then lets a printf-style formatter on the native side
                // print it literally. Truncation comes last. The catch swallows everything,
                // including exceptions from string.Format that are not FormatException, such as an
                // argument's ToString throwing.
                logdebug_internal(TruncateLog(SafeLogFormat(fmt, param).Replace("%", "%%")));
			}
			catch
			{
				// never throw from logging path
			}
		}

		public static void logwarn(string fmt, params object[] param)
		{
			try
			{
                // Same pipeline as logdebug, sent to the native warning log.
                logwarn_internal(TruncateLog(SafeLogFormat(fmt, param).Replace("%", "%%")));
			}
			catch
			{
				// never throw from logging path
			}
		}

		public static void logerror(string fmt, params object[] param)
		{
			try
			{
				// Same pipeline as logdebug, sent to the native error log.
				logerror_internal(TruncateLog(SafeLogFormat(fmt, param).Replace("%", "%%")));
			}
			catch
			{
				// never throw from logging path
			}
		}

		public static void loginfo(string fmt, params object[] param)
		{
			try
			{
				// Same pipeline as logdebug, sent to the native info log.
				loginfo_internal(TruncateLog(SafeLogFormat(fmt, param).Replace("%", "%%")));
			}
			catch
			{
				// never throw from logging path
			}
		}

        public static int CATSAPI_InitSession(ref IntPtr hHandle, int use_ssl, int start_conn,
                               TS_Notify_t OnTrdReConnectedAfterUSerLogin, IntPtr arg_TrdRecon,
                               TS_Notify_t OnTrdDisConnectedAfterUSerLogin, IntPtr arg_TrdDiscon,
                               TS_Notify_t OnHqReConnectedAfterUSerLogin, IntPtr arg_HqRecon,
                               TS_Notify_t OnHqDisConnectedAfterUSerLogin, IntPtr arg_HqDiscon)
        {
            // Adds the four delegates to the base-class list before the native call, whatever its
            // result. This keeps them reachable while native code holds function pointers to them.
            CATSAPIBase.AddCallbackRef(OnTrdReConnectedAfterUSerLogin,
                OnTrdDisConnectedAfterUSerLogin,
                OnHqReConnectedAfterUSerLogin,
                OnHqDisConnectedAfterUSerLogin);

            // The delegates are marshaled to function pointers, and each arg_ pointer is passed
            // through unchanged next to its callback.
            return CATSAPI_InitSession_Internal(ref hHandle, use_ssl, start_conn,
                OnTrdReConnectedAfterUSerLogin, arg_TrdRecon,
                OnTrdDisConnectedAfterUSerLogin, arg_TrdDiscon,
                OnHqReConnectedAfterUSerLogin, arg_HqRecon,
                OnHqDisConnectedAfterUSerLogin, arg_HqDiscon);
        }

        public static int CATSAPI_SetParam(IntPtr hHandle, string name, string szValue)
        {
            byte[] valueBytes;
            Encoding encoding = IsUTF8Encoding ? Encoding.UTF8 : GB2312Encoding;

            // A null value becomes a single zero byte, that is, an empty C string, rather than a
            // null pointer.
            if (szValue == null)
            {
                valueBytes = new byte[1];
            }
            else
            {
                // The array size is the encoded length plus one byte for the terminator. Example:
                // "中" is 3 bytes in UTF-8, giving 4, and 2 bytes in GB2312, giving 3.
                int byteCount = encoding.GetByteCount(szValue);
                valueBytes = new byte[byteCount + 1];
                encoding.GetBytes(szValue, 0, szValue.Length, valueBytes, 0);
                // The new array is already zeroed; this write only makes the terminator explicit.
                valueBytes[byteCount] = 0;
            }

            return CATSAPI_SetParam_Internal(hHandle, name, valueBytes);
        }

        /// <summary>
        /// Like CATSAPI_SetParam, but always GB2312 whatever IsUTF8Encoding says.
        /// </summary>
        public static int CATSAPI_SetParamGBK(IntPtr hHandle, string name, string szValue)
        {
            byte[] valueBytes;

            if (szValue == null)
            {
                valueBytes = new byte[1];
            }
            else
            {
                int byteCount = GB2312Encoding.GetByteCount(szValue);
                valueBytes = new byte[byteCount + 1];
                GB2312Encoding.GetBytes(szValue, 0, szValue.Length, valueBytes, 0);
                valueBytes[byteCount] = 0;
            }

            return CATSAPI_SetParam_Internal(hHandle, name, valueBytes);
        }

        /// <summary>
        /// Like CATSAPI_SetParam, but always UTF-8.
        /// </summary>
        public static int CATSAPI_SetParamUTF8(IntPtr hHandle, string name, string szValue)
        {
            byte[] valueBytes;

            if (szValue == null)
            {
                valueBytes = new byte[1];
            }
            else
            {
                int byteCount = Encoding.UTF8.GetByteCount(szValue);
                valueBytes = new byte[byteCount + 1];
                Encoding.UTF8.GetBytes(szValue, 0, szValue.Length, valueBytes, 0);
                valueBytes[byteCount] = 0;
            }

            return CATSAPI_SetParam_Internal(hHandle, name, valueBytes);
        }

        /// <summary>
        /// Sets a string field of the request on the handle. The encoding and null handling match
        /// CATSAPI_SetParam.
        /// </summary>
        public static int CATSAPI_SetStrField(IntPtr hHandle, string name, string szValue)
        {
            byte[] valueBytes;
            Encoding encoding = IsUTF8Encoding ? Encoding.UTF8 : GB2312Encoding;

            if (szValue == null)
            {
                valueBytes = new byte[1];
            }
            else
            {
                int byteCount = encoding.GetByteCount(szValue);
                valueBytes = new byte[byteCount + 1];
                encoding.GetBytes(szValue, 0, szValue.Length, valueBytes, 0);
                valueBytes[byteCount] = 0;
            }

            return CATSAPI_SetStrField_Internal(hHandle, name, valueBytes);
        }

        /// <summary>
        /// Same null and encoding handling as CATSAPI_SetParam, but the native call takes only the
        /// encoded value, with no name.
        /// </summary>
        public static int CATSAPI_SetGroupParam(IntPtr hHandle, string szValue)
        {
            byte[] valueBytes;
            Encoding encoding = IsUTF8Encoding ? Encoding.UTF8 : GB2312Encoding;

            if (szValue == null)
            {
                valueBytes = new byte[1];
            }
            else
            {
                int byteCount = encoding.GetByteCount(szValue);
                valueBytes = new byte[byteCount + 1];
                encoding.GetBytes(szValue, 0, szValue.Length, valueBytes, 0);
                valueBytes[byteCount] = 0;
            }

            return CATSAPI_SetGroupParam_Internal(hHandle, valueBytes);
        }

        /// <summary>
        /// Fills a fresh 512-byte buffer, decodes the whole buffer and strips trailing zero chars.
        /// Example: native code writes "err" and a 0, and the rest is already 0, so "err\0\0..."
        /// trims to "err". The native return code is passed back.
        /// </summary>
        public static int CATSAPI_GetLastError(IntPtr hHandle, out string errorMsg)
        {
            byte[] valueBytes = new byte[512];
            int iRet = CATSAPI_GetLastError_Internal(hHandle, valueBytes, (uint)valueBytes.Length);
            if (IsUTF8Encoding)
            {
                errorMsg = Encoding.UTF8.GetString(valueBytes).TrimEnd('\0');
            }
            else
            {
                errorMsg = GB2312Encoding.GetString(valueBytes).TrimEnd('\0');
            }
            return iRet;
        }

        /// <summary>
        /// Same as CATSAPI_GetLastError, but always decoded as GB2312.
        /// </summary>
        public static int CATSAPI_GetLastErrorGBK(IntPtr hHandle, out string errorMsg)
        {
            byte[] valueBytes = new byte[512];
            int iRet = CATSAPI_GetLastError_Internal(hHandle, valueBytes, (uint)valueBytes.Length);
            errorMsg = GB2312Encoding.GetString(valueBytes).TrimEnd('\0');
            return iRet;
        }

        /// <summary>
        /// Gets the field's bytes and their length from native code, copies exactly that many into
        /// a managed array, then decodes them by IsUTF8Encoding. A length of zero or less gives an
        /// empty string. The method returns 0 on every path, so its return value carries no native
        /// status.
        /// </summary>
        public static int CATSAPI_GetCStrField(IntPtr hHandle, string name, out string value)
        {
            long iLen = 0;
            IntPtr pStr = CATSAPI_GetCStrFieldPtr2(hHandle, name, out iLen);
            if (iLen > 0)
            {
                byte[] bytes = new byte[iLen];
                // The bytes are copied out before decoding, so the resulting string no longer
                // depends on the native memory.
                Marshal.Copy(pStr, bytes, 0, (int)iLen);
                if (IsUTF8Encoding)
                {
                    value = Encoding.UTF8.GetString(bytes);
                }
                else
                {
                    value = GB2312Encoding.GetString(bytes);
                }
            }
            else
            {
                value = string.Empty;
            }
            return 0;
        }

        /// <summary>
        /// Same as CATSAPI_GetCStrField but always GB2312; value is overwritten on every path even
        /// though it is ref.
        /// </summary>
        public static int CATSAPI_GetCStrFieldGBK(IntPtr hHandle, string name, ref string value)
        {
            long iLen = 0;
            IntPtr pStr = CATSAPI_GetCStrFieldPtr2(hHandle, name, out iLen);
            if (iLen > 0)
            {
                byte[] bytes = new byte[iLen];
                Marshal.Copy(pStr, bytes, 0, (int)iLen);
                value = GB2312Encoding.GetString(bytes);
            }
            else
            {
                value = string.Empty;
            }
            return 0;
        }

        /// <summary>
        /// Same as CATSAPI_GetCStrField but always UTF-8.
        /// </summary>
        public static int CATSAPI_GetCStrFieldUTF8(IntPtr hHandle, string name, ref string value)
        {
            long iLen = 0;
            IntPtr pStr = CATSAPI_GetCStrFieldPtr2(hHandle, name, out iLen);
            if (iLen > 0)
            {
                byte[] bytes = new byte[iLen];
                Marshal.Copy(pStr, bytes, 0, (int)iLen);
                value = Encoding.UTF8.GetString(bytes);
            }
            else
            {
                value = string.Empty;
            }
            return 0;
        }
    }
}
