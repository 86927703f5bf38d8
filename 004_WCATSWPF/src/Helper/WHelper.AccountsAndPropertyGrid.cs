/*
 * Helpers for order and account screens: they classify trade-side codes and account types, pad and
 * round display values, look up sub-accounts from the CATSBizManager singleton, and use reflection
 * to turn public properties into "Name:value" text and back. The property-grid part edits a
 * property's metadata through TypeDescriptor. It reads the current attributes, appends or rewrites
 * some, wraps the type's current descriptor in WCustomTypeDescriptor with the overridden property,
 * and registers a WTypeDescriptionProvider for the type. Later TypeDescriptor reads, including the
 * Get methods at the end, then see the change, and FormatPropertiesByCustomedAttribute selects
 * properties through that path. The methods share no fields; state lives in the account manager
 * and in the TypeDescriptor provider registry.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Data;
using WCATSWPF.Const;
using System.Text;
using System.Reflection;
using System.IO;
using WCATSWPF.DataModel;
using System.Drawing.Drawing2D;
using System.Windows.Input;
using System.Collections;
using System.Data.SqlTypes;

namespace WCATSWPF.Helper
{
    public static partial class WHelper
    {
        /// <summary>
        ///是否開倉
        /// </summary>
        /// <param name="tradeSide">tradeside</param>
        /// <returns></returns>
        public static bool IsOpenTradeSide(string tradeSide)
        {
            // Maps each trade-side code to a bool by exact, case-sensitive comparison, testing the
            // codes in order and returning on the first match. Codes not listed, including null
            // and the empty string, fall through to true, so "C" gives false but "XYZ" gives true.
            if (tradeSide == "1")
                return true;
            if (tradeSide == "2")
                return true;
            if (tradeSide == "A")
                return true;
            if (tradeSide == "B")
                return true;
            if (tradeSide == "C")
                return false;
            if (tradeSide == "D")
                return false;
            if (tradeSide == "D1")
                return false;
            if (tradeSide == "E")
                return false;
            if (tradeSide == "F")
                return true;
            if (tradeSide == "G")
                return false;
            if (tradeSide == "FA")
                return true;
            if (tradeSide == "FB")
                return true;
            if (tradeSide == "FD")
                return false;
            if (tradeSide == "FC")
                return false;
            if (tradeSide == "FF")
                return false;
            if (tradeSide == "FE")
                return false;
            if (tradeSide == "FH")
                return false;
            if (tradeSide == "FG")
                return false;
            if (tradeSide == "FJ")
                return false;
            if (tradeSide == "FI")
                return false;
            if (tradeSide == "FL")
                return false;
            if (tradeSide == "FK")
                return false;
            if (tradeSide == "FN")
                return false;
            if (tradeSide == "FM")
                return false;
            if (tradeSide == "FO")
                return true;
            if (tradeSide == "FP")
                return true;
            if (tradeSide == "H")
                return true;
            if (tradeSide == "I")
                return false;
            if (tradeSide == "J")
                return false;
            if (tradeSide == "K")
                return false;
            if (tradeSide == "OA")
                return true;
            if (tradeSide == "OB")
                return false;
            if (tradeSide == "E30")
                return true;
            if (tradeSide == "E40")
                return false;
            if (tradeSide == "ASC")
                return false;
            if (tradeSide == "ASR")
                return false;
            // Default for every unlisted code; a new code that must give false needs its own
            // branch above.
            return true;
        }

        /// <summary>
        /// get open close by accountType
        /// </summary>
        /// <param name="tradeSide"></param>
        /// <param name="accType"></param>
        /// <returns></returns>
        public static string GetOpenClose(string tradeSide, string accType)
        {
            // The account type string is converted to the enum first. Only Futures and Options map
            // the trade side through GetFutureOCFromTradeside; any other type returns the input
            // code unchanged.
            AccountType oAccountType = WHelper.ConvertAccountTypeToEnum(accType);
            switch (oAccountType)
            {
                case Const.AccountType.Futures:
                case Const.AccountType.Options:
                    return WHelper.GetFutureOCFromTradeside(tradeSide);
                default:
                    return tradeSide;
            }
        }

        public static string GetOpenCloseName(string tradeSide, string accType)
        {
            // Every call is logged at Info level with both inputs, before any lookup.
            AppendEventLog(LogLevel.Info, "GetOpenCloseName, tradeSide=" + tradeSide + ", accType=" + accType);
            AccountType oAccountType = WHelper.ConvertAccountTypeToEnum(accType);
            switch (oAccountType)
            {
                case Const.AccountType.Futures:
                case Const.AccountType.Options:

                    string oc = WHelper.GetFutureOCFromTradeside(tradeSide);
                    return ResourcesHelper.GetResource(WHelper.FutureOCToUIKey(oc));
                // Ylgess accounts get no label for codes "1" and "2"; their other codes take the
                // same mapping and resource lookup as Futures and Options.
                case Const.AccountType.Ylgess:
                    if (tradeSide == "1" || tradeSide == "2")
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return ResourcesHelper.GetResource(WHelper.FutureOCToUIKey(WHelper.GetFutureOCFromTradeside(tradeSide)));
                    }
                // Account types without a case always yield an empty label.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Left-pads with '0' to at least six characters, one Insert at a time; "123" becomes
        /// "000123", and a string of six or more characters is returned as is.
        /// </summary>
        public static string PadSymbol(this string symbol)
        {
            StringBuilder oStringBuilder = new StringBuilder(symbol);

            int nCount = 6;

            while (oStringBuilder.Length < nCount)
            {
                oStringBuilder.Insert(0, '0');
            }

            return oStringBuilder.ToString();
        }

        /// <summary>
        /// Same zero left-padding as PadSymbol, but with a width chosen by the caller and six by
        /// default; "930" becomes "000930". A null time throws on the Length check.
        /// </summary>
        public static string PadTime(this string time, int dstLength = 6)
        {
            if (time.Length >= dstLength)
            {
                return time;
            }
            while (time.Length < dstLength)
            {
                time = "0" + time;
            }
            return time;
        }

        public static long GetLastInputTime()
        {
            LASTINPUTINFO _LASTINPUTINFO = new LASTINPUTINFO();
            // cbSize must hold the structure size before the Win32 GetLastInputInfo call fills the
            // structure.
            _LASTINPUTINFO.cbSize = Marshal.SizeOf(_LASTINPUTINFO);
            if (GetLastInputInfo(ref _LASTINPUTINFO))
            {
                // Milliseconds since the last keyboard or mouse input: the current tick count
                // minus the tick recorded at that input. A failed call returns 0, which reads the
                // same as input just now.
                return Environment.TickCount - _LASTINPUTINFO.dwTime;
            }
            else
            {
                return 0;
            }
        }

        public static IDictionary<string, string> GetAccountTypeDic()
        {
            List<CATSBizManager_CSharp.DictionaryItem> acctTypeList = new List<CATSBizManager_CSharp.DictionaryItem>();
            // The account manager fills the list with the items of the "ACCTTYPE" dictionary.
            CATSBizManager.GetInstance().GetCatsAcctManager().GetDictionary("ACCTTYPE", acctTypeList);

            IDictionary<string, string> dic = new Dictionary<string, string>();
            acctTypeList.ForEach(item =>
            {
                // Indexer assignment lets a repeated key overwrite the earlier value instead of
                // throwing, so the last item with a key wins.
                dic[item.m_sKey] = item.m_sValue;
            });

            return dic;

        }

        public static double RoundPrice(double price, int precision)
        {
            // Scales by 10^precision, rounds to a whole number and scales back: 3.14159 with
            // precision 2 gives 314.159, then 314, then 3.14. Math.Round without a mode uses
            // banker's rounding, so 2.5 with precision 0 gives 2.
            double mPricePrecision = Math.Pow(10, precision);
            return Math.Round(price * mPricePrecision, 0) / mPricePrecision;
        }

        public static string ProcessQueueQtyText(int qty)
        {
            // This exact value shows as a dash and zero as an empty cell; every other quantity is
            // divided by 100 and shown as a whole number.
            if (qty == -99999999)
            {
                return "-";
            }
            else if (qty == 0)
            {
                return string.Empty;
            }
            // The "{0:0}" format rounds to no decimals: 1234 becomes 12.34 and shows "12", and 49
            // becomes 0.49 and shows "0".
            double temp = qty / 100.00d;
            return String.Format("{0:0}", temp);
        }

        public static void PlaySoundSpecific(string SoundName)
        {
            // An empty name plays nothing, and any exception from the call is swallowed, so a
            // sound failure never reaches the caller.
            try
            {
                if (SoundName != "")
                    PlaySound(SoundName, 0, 0x00020000 | 0x0001); // SND_FILENAME | SND_ASYNC
            }
            catch
            {

            }
        }

        public static int GetAccountSortByType(string type)
        {
            // Unmapped account types keep 100, so they sort after the six known types, which rank
            // 1 to 6 from Stock to CSICR.
            int sort = 100;

            switch (ConvertAccountTypeToEnum(type))
            {
                case Const.AccountType.Stock:
                    sort = 1;
                    break;
                case Const.AccountType.Credit:
                    sort = 2;
                    break;
                case Const.AccountType.Futures:
                    sort = 3;
                    break;
                case Const.AccountType.Options:
                    sort = 4;
                    break;
                case Const.AccountType.Ylgess:
                    sort = 5;
                    break;
                case Const.AccountType.CSICR:
                    sort = 6;
                    break;
            }

            return sort;
        }


        public static bool IsAccountLoggedIn(string acctType, string acct)
        {
            // The account counts as logged in when at least one sub-account with this exact type
            // and account number has its login flag set. The list is fetched from the manager on
            // each call.
            CATSSubAcct account = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => x.acctType == acctType && x.acct == acct && x.m_bLoginFlag == true).FirstOrDefault();

            return account != null;
        }

        public static string GetAccountRemark(string acctType, string acct)
        {

            // Takes the first sub-account with this type and number, whatever its login state; no
            // match gives an empty remark.
            CATSSubAcct account = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => x.acctType == acctType && x.acct == acct).FirstOrDefault();

            if (account == null)
                return string.Empty;

            return account.m_sRemark;
        }

        public static List<ModelStockAccount> GetStockAccts(string acctType, string acct)
        {
            CATSSubAcct account = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => x.acctType == acctType && x.acct == acct).FirstOrDefault();

            // Returns an empty list, never null, when no sub-account matches. Otherwise it holds
            // one model per stock account, copying exchange, account and main flag in list order.
            List<ModelStockAccount> stockAccounts = new List<ModelStockAccount>();

            if (account != null)
            {
                account.m_listStockAcct.ForEach(x =>
                {
                    stockAccounts.Add(new ModelStockAccount() { Exchange = x.m_strExchange, StockAcct = x.m_strStockAcct, MainFlag = x.m_strMainFlag });
                });
            }

            return stockAccounts;
        }

        public static string FormatProperties<T>(T t)
        {
            // Builds "Name:value" pairs joined by commas from the public instance properties, the
            // format StringToIntance parses. A null t or a type without public properties gives an
            // empty string.
            string toString = string.Empty;
            if (t == null) return toString;

            System.Reflection.PropertyInfo[] infos = t.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (infos.Length == 0) return toString;

            foreach (PropertyInfo pInfo in infos)
            {
                string name = pInfo.Name;
                if (!pInfo.CanRead) continue;
                // The getter runs for every readable property, even for those the type filter
                // below then skips.
                object value = pInfo.GetValue(t, null);
                // Only value types and types whose name starts with "String" are written. An
                // object with Qty=5 and Code="A" gives "Qty:5,Code:A", in the order reflection
                // returns the properties.
                if (pInfo.PropertyType.IsValueType || pInfo.PropertyType.Name.StartsWith("String"))
                {
                    toString += string.Format("{0}:{1},", name, value);
                }
            }
            // Drops the trailing comma left by the last pair.
            if (toString.Length > 0) toString = toString.Remove(toString.Length - 1, 1);
            return toString;
        }

        public static bool SymbolIsOpenMarket(CATSBizMarketData marketdata)
        {
            // True only when the ask and bid price arrays together sum to exactly zero, as when
            // every entry is 0; any other total gives false.
            if (marketdata.m_dblAskPrice.ToList().Sum() + marketdata.m_dblBidPrice.ToList().Sum() == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static string FormatPropertiesByCustomedAttribute<T2>(object t, Expression<System.Func<T2, object>> exprCustomedAttribute)
        {
            string toString = string.Empty;
            // name2 is the attribute member named by the lambda body, and type2 is the lambda's
            // parameter type, which is the attribute class to look for.
            string name2 = GetPropertyName(exprCustomedAttribute);
            Type type2 = exprCustomedAttribute.Parameters[0].Type;
            if (t == null) return toString;


            System.Reflection.PropertyInfo[] infos = t.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (infos.Length == 0) return toString;

            foreach (PropertyInfo pInfo in infos)
            {
                string name = pInfo.Name;
                if (!pInfo.CanRead) continue;
                object value = pInfo.GetValue(t, null);

                // Reads the flag through TypeDescriptor, so attributes added at run time by
                // CustomPropertySpecificAttribute count as well as declared ones.
                object customValue = GetCustomPropertySpecificAttributeValue(t.GetType(), name, type2, name2);
                // A property is written only when the attribute exists and its member is true. A
                // missing attribute counts as false, while a member that isn't a bool makes the
                // cast throw out of this method.
                if (customValue != null ? (bool)customValue : false)
                {
                    if (pInfo.PropertyType.IsValueType || pInfo.PropertyType.Name.StartsWith("String"))
                    {
                        toString += string.Format("{0}:{1},", name, value);
                    }
                }
            }
            if (toString.Length > 0) toString = toString.Remove(toString.Length - 1, 1);
            return toString;
        }

        public static void StringToIntance<T>(T t, string strInstance)
        {
            string toString = string.Empty;
            if (t == null) return;

            System.Reflection.PropertyInfo[] infos = t.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (infos.Length == 0) return;

            // A null or empty string leaves the instance untouched.
            if (string.IsNullOrEmpty(strInstance)) return;
            // The input format is "Name:value,Name:value", as FormatProperties produces. A value
            // must not contain a comma or colon, since only the text between the first and second
            // colon is kept.
            string[] arrPropertys = strInstance.Split(',');
            foreach (string pName in arrPropertys)
            {
                try
                {
                    string propertyname = pName.Split(':')[0];
                    // An entry without a colon throws here; the catch skips that entry and the
                    // remaining entries are still applied.
                    string strValue = pName.Split(':')[1];

                    foreach (PropertyInfo pInfo in infos)
                    {
                        string name = pInfo.Name;
                        if (propertyname == pInfo.Name)
                        {
                            if (pInfo.CanWrite)
                            {
                                // The conversion is chosen by substring of the lower-cased full
                                // type name: "int" uses int.Parse, "string" uses the raw text, and
                                // "bool" uses bool.Parse, which accepts the "True"/"False" that
                                // FormatProperties writes. Read-only properties and other types
                                // stay unchanged, and a parse failure skips the entry.
                                if (pInfo.PropertyType.FullName.ToLower().Contains("int"))
                                    pInfo.SetValue(t, int.Parse(strValue), null);
                                if (pInfo.PropertyType.FullName.ToLower().Contains("string"))
                                    pInfo.SetValue(t, strValue, null);
                                if (pInfo.PropertyType.FullName.ToLower().Contains("bool"))
                                    pInfo.SetValue(t, bool.Parse(strValue), null);
                            }
                        }
                    }
                }
                catch
                {
                    continue;
                }
            }
        }

        public static String DumpDictionary(Dictionary<String, String> dic)
        {
            // Each pair becomes "key=value", and the pairs are joined by commas; an empty
            // dictionary gives an empty string.
            return String.Join(",", dic.Select(pair => String.Format("{0}={1}", pair.Key, pair.Value)).ToArray());
        }

        public static String DumpObjectSimple(Object o)
        {
            StringBuilder buf = new StringBuilder();
            Type c = o.GetType();
            // GetFields and GetProperties without flags return public members only, fields first
            // and then properties, each written as "Name=value, " with the trailing separator
            // kept. A null o throws at GetType.
            FieldInfo[] fields = c.GetFields();
            if (fields.Length > 0)
            {
                foreach (FieldInfo field in fields)
                {
                    buf.Append(field.Name).Append("=").Append(field.GetValue(o)).Append(", ");
                }
            }

            PropertyInfo[] properties = c.GetProperties();
            if (properties.Length > 0)
            {
                foreach (PropertyInfo property in properties)
                {
                    buf.Append(property.Name).Append("=").Append(property.GetValue(o, null)).Append(", ");
                }
            }
            return buf.ToString();
        }

        public static void RemoveDicAll<K, V>(this IDictionary<K, V> dict, Func<K, V, bool> match)
        {
            // Keys are copied to an array first, so removing entries does not break the
            // enumeration. The predicate gets each key with its current value, and each key it
            // matches is removed.
            foreach (K key in dict.Keys.ToArray().Where(key => match(key, dict[key])))
            {
                dict.Remove(key);
            }
        }
        public static string SerializerObject(object o)
        {
            using (var ms = new MemoryStream())
            {
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
        public static T DeSerializerObject<T>(string xml)
        {
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                T t = default(T);
                return t;
            }
        }

        public static System.Drawing.Bitmap ConvertBitmapSize(System.Drawing.Bitmap bmp, int iWidth, int iHeight)
        {
            System.Drawing.Bitmap bitmapResult = null;
            try
            {
                System.Drawing.Bitmap newBmp = bmp;
                System.Drawing.Image smallImage = newBmp;
                System.Drawing.Imaging.ImageFormat format = smallImage.RawFormat;
                // The new bitmap has exactly the requested size, so the image is stretched without
                // keeping its aspect ratio.
                bitmapResult = new System.Drawing.Bitmap(iWidth, iHeight);

                System.Drawing.Graphics gp = System.Drawing.Graphics.FromImage(bitmapResult);
                // High-quality bicubic interpolation is set before drawing so the scaled copy is
                // smoothed.
                gp.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                gp.DrawImage(smallImage, 0, 0, iWidth, iHeight);//将原始图片画在指定大小的画布上
                // The bitmap passed in is disposed here, so the caller must not use it after this
                // call.
                smallImage.Dispose();
            }
            catch
            {
                // Any failure, such as a zero or negative size, gives null instead of an
                // exception.
                return null;
            }

            return bitmapResult;
        }

        /// <summary>
        /// Custom Property property grid attribute decription, Title, ..
        /// </summary>
        public static void CustomPropertyAttributes<T>(Expression<System.Func<T, object>> expr, string Category = "", string DisplayName = "", bool Browsable = true, bool ReadOnly = false, string Description = "")
        {
            // Resolves the property named by the lambda, with its owner type taken from the lambda
            // parameter. TypeDescriptor supplies the current descriptor, including any earlier
            // run-time overrides.
            string name = GetPropertyName<T>(expr); ;
            Type type = expr.Parameters[0].Type;
            if (type == null) return;

            try
            {
                PropertyDescriptor prpty = TypeDescriptor.GetProperties(type)[name];
                if (prpty == null) return;

                int iAttributeSetCount = 0;
                Attribute[] properties = prpty.Attributes.Cast<Attribute>().ToArray();

                // Each of the five grid attributes the property lacks is appended with the passed
                // value, so every one exists before the rewrite loop below.
                if (!properties.Any(item => item is DisplayNameAttribute))
                {
                    Attribute[] destinationArray = new Attribute[properties.Length + 1];
                    properties.CopyTo(destinationArray, 0);
                    destinationArray[properties.Length] = new DisplayNameAttribute(DisplayName);
                    properties = destinationArray;
                }

                if (!properties.Any(item => item is BrowsableAttribute))
                {
                    Attribute[] destinationArray = new Attribute[properties.Length + 1];
                    properties.CopyTo(destinationArray, 0);
                    destinationArray[properties.Length] = new BrowsableAttribute(Browsable);
                    properties = destinationArray;
                }

                if (!properties.Any(item => item is DescriptionAttribute))
                {
                    Attribute[] destinationArray = new Attribute[properties.Length + 1];
                    properties.CopyTo(destinationArray, 0);
                    destinationArray[properties.Length] = new DescriptionAttribute(Description);
                    properties = destinationArray;
                }

                if (!properties.Any(item => item is ReadOnlyAttribute))
                {
                    Attribute[] destinationArray = new Attribute[properties.Length + 1];
                    properties.CopyTo(destinationArray, 0);
                    destinationArray[properties.Length] = new ReadOnlyAttribute(ReadOnly);
                    properties = destinationArray;
                }

                if (!properties.Any(item => item is CategoryAttribute))
                {
                    Attribute[] destinationArray = new Attribute[properties.Length + 1];
                    properties.CopyTo(destinationArray, 0);
                    destinationArray[properties.Length] = new CategoryAttribute(Category);
                    properties = destinationArray;
                }



                // Existing attribute instances are rewritten in place through their private
                // fields. Description, DisplayName and Category keep their current text when the
                // argument is empty; Browsable and ReadOnly are always set to the arguments.
                foreach (Attribute att in properties)
                {
                    if (att is DescriptionAttribute)
                    {
                        iAttributeSetCount++;

                        DescriptionAttribute attribute = att as DescriptionAttribute;
                        attribute.GetType().GetField("description", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(attribute, Description != "" ? Description : attribute.Description);
                    }
                    if (att is BrowsableAttribute)
                    {
                        iAttributeSetCount++;

                        BrowsableAttribute attribute = att as BrowsableAttribute;
                        attribute.GetType().GetField("browsable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(attribute, Browsable);
                    }
                    if (att is ReadOnlyAttribute)
                    {
                        iAttributeSetCount++;

                        ReadOnlyAttribute attribute = att as ReadOnlyAttribute;
                        attribute.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(attribute, ReadOnly);
                    }
                    if (att is DisplayNameAttribute)
                    {
                        iAttributeSetCount++;

                        DisplayNameAttribute attribute = att as DisplayNameAttribute;
                        attribute.GetType().GetField("_displayName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(attribute, DisplayName != "" ? DisplayName : attribute.DisplayName);
                    }
                    if (att is CategoryAttribute)
                    {
                        iAttributeSetCount++;

                        CategoryAttribute attribute = att as CategoryAttribute;
                        attribute.GetType().GetField("categoryValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(attribute, Category != "" ? Category : attribute.Category);
                    }

                    // The count reaches five once all five kinds have been handled, which ends the
                    // scan early.
                    if (iAttributeSetCount == 5)
                        break;
                }

                // Wraps the type's current descriptor, overrides this one property with the new
                // attribute set and registers a provider for the type, so later TypeDescriptor
                // reads, such as a property grid's, see the change. Each call adds another
                // provider over the previous one.
                WCustomTypeDescriptor customTypeDescriptor = new WCustomTypeDescriptor(TypeDescriptor.GetProvider(type).GetTypeDescriptor(type));
                customTypeDescriptor.OverrideProperty(TypeDescriptor.CreateProperty(type, prpty, properties));

                TypeDescriptor.AddProvider(new WTypeDescriptionProvider(customTypeDescriptor), type);


            }
            catch (Exception ex)
            {
                // Failures, including a private field name that isn't found, are logged with the
                // stack trace and otherwise ignored.
                AppendEventLog(LogLevel.Error, "set  propertygridcontrol selectobject error:" + ex.StackTrace);
            }
        }


        /// <summary>
        /// Attention! Only two tier Attribute can be added property to custom property, the valuetype like string ,int(two tier Type include :System.String,System.Int32,ChangeProperty)
        /// </summary>
        public static void CustomPropertySpecificAttribute<T1, T2>(Expression<System.Func<T1, object>> expr, Expression<System.Func<T2, T2>> expr2, object attValue, Expression<System.Func<T2, object>> expr3)
        {
            // T1 selects the owner type and the property; T2 is the attribute class, taken from
            // the body type of the identity lambda expr2.
            string name = GetPropertyName<T1>(expr);
            Type type = expr.Parameters[0].Type;
            if (type == null) return;

            Type attType = expr2.Body.Type;
            if (attType == null) return;


            string attName = GetPropertyName<T2>(expr3);

            try
            {
                PropertyDescriptor prpty = TypeDescriptor.GetProperties(type)[name];
                if (prpty == null) return;

                Attribute[] properties = prpty.Attributes.Cast<Attribute>().ToArray();

                // The attribute is added only when none of the same full type name is present, and
                // its constructor gets attValue as the single argument. An existing attribute
                // keeps its value, so a second call with a different attValue changes nothing.
                if (!properties.Any(item => item.GetType().FullName.Equals(attType.FullName)))
                {
                    Attribute[] destinationArray = new Attribute[properties.Length + 1];
                    properties.CopyTo(destinationArray, 0);
                    Attribute att = (Attribute)Activator.CreateInstance(attType, new object[] { attValue });

                    destinationArray[properties.Length] = att;

                    properties = destinationArray;
                }

                // Registers the override as in CustomPropertyAttributes; this happens even when no
                // attribute was added.
                WCustomTypeDescriptor customTypeDescriptor = new WCustomTypeDescriptor(TypeDescriptor.GetProvider(type).GetTypeDescriptor(type));
                customTypeDescriptor.OverrideProperty(TypeDescriptor.CreateProperty(type, prpty, properties));

                TypeDescriptor.AddProvider(new WTypeDescriptionProvider(customTypeDescriptor), type);
            }
            catch (Exception ex)
            {
                AppendEventLog(LogLevel.Error, "set  CustomPropertySpecificAttribute error:" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Works like CustomPropertySpecificAttribute, except that attValue supplies the whole
        /// constructor argument list, so attributes with several constructor parameters can be
        /// created.
        /// </summary>
        public static void CustomPropertySpecificAttributeMultiple<T1, T2>(Expression<System.Func<T1, object>> expr, Expression<System.Func<T2, T2>> expr2, params object[] attValue)
        {
            string name = GetPropertyName<T1>(expr);
            Type type = expr.Parameters[0].Type;
            if (type == null) return;

            Type attType = expr2.Body.Type;
            if (attType == null) return;

            try
            {
                PropertyDescriptor prpty = TypeDescriptor.GetProperties(type)[name];
                if (prpty == null) return;

                Attribute[] properties = prpty.Attributes.Cast<Attribute>().ToArray();

                if (!properties.Any(item => item.GetType().FullName.Equals(attType.FullName)))
                {
                    Attribute[] destinationArray = new Attribute[properties.Length + 1];
                    properties.CopyTo(destinationArray, 0);
                    // Activator picks the constructor that matches the types of the values in
                    // attValue; if none matches, it throws and the catch logs the error.
                    Attribute att = (Attribute)Activator.CreateInstance(attType, attValue);

                    destinationArray[properties.Length] = att;

                    properties = destinationArray;
                }

                WCustomTypeDescriptor customTypeDescriptor = new WCustomTypeDescriptor(TypeDescriptor.GetProvider(type).GetTypeDescriptor(type));
                customTypeDescriptor.OverrideProperty(TypeDescriptor.CreateProperty(type, prpty, properties));

                TypeDescriptor.AddProvider(new WTypeDescriptionProvider(customTypeDescriptor), type);
            }
            catch (Exception ex)
            {
                AppendEventLog(LogLevel.Error, "set  CustomPropertySpecificAttribute error:" + ex.StackTrace);
            }
        }

        public static object GetCustomPropertySpecificAttributeValue<T1, T2>(Expression<System.Func<T1, object>> expr, Expression<System.Func<T2, T2>> expr2, Expression<System.Func<T2, object>> expr3)
        {
            // Reads, through TypeDescriptor, the public property named by expr3 from the first
            // attribute of type T2 on the selected property.
            string name = GetPropertyName<T1>(expr);
            Type type = expr.Parameters[0].Type;
            if (type == null) return null;

            Type attType = expr2.Body.Type;
            if (attType == null) return null;


            string attName = GetPropertyName<T2>(expr3);

            try
            {
                PropertyDescriptor prpty = TypeDescriptor.GetProperties(type)[name];
                object myValue = null;

                if (prpty == null) return null;

                Attribute[] properties = prpty.Attributes.Cast<Attribute>().ToArray();

                if (properties.Any(item => item.GetType().FullName.Equals(attType.FullName)))
                {
                    Attribute att = properties.Where(item => item.GetType().FullName.Equals(attType.FullName)).FirstOrDefault();
                    myValue = att.GetType().GetProperty(attName).GetValue(att);
                }

                // Null means the property or the attribute was not found, or the member's value is
                // null.
                return myValue;
            }
            catch (Exception ex)
            {
                AppendEventLog(LogLevel.Error, "set  GetCustomPropertySpecificAttributeValue error:" + ex.StackTrace);

                return null;
            }
        }

        public static object GetCustomPropertySpecificAttributeValue(Type tSource, string PropertyName, Type tAttribute, string attNameToString)
        {
            // Type-based form used by FormatPropertiesByCustomedAttribute: tAttribute is matched
            // by full name, and attNameToString names the public member to read. A null type
            // returns null.
            if (tSource == null) return null;
            if (tAttribute == null) return null;

            try
            {
                PropertyDescriptor prpty = TypeDescriptor.GetProperties(tSource)[PropertyName];
                object myValue = null;

                if (prpty == null) return null;

                Attribute[] properties = prpty.Attributes.Cast<Attribute>().ToArray();

                if (properties.Any(item => item.GetType().FullName.Equals(tAttribute.FullName)))
                {
                    Attribute att = properties.Where(item => item.GetType().FullName.Equals(tAttribute.FullName)).FirstOrDefault();
                    // A member name the attribute lacks makes GetProperty return null and this
                    // call throw; the catch logs it and returns null.
                    myValue = att.GetType().GetProperty(attNameToString).GetValue(att);
                }

                return myValue;
            }
            catch (Exception ex)
            {
                AppendEventLog(LogLevel.Error, "set  GetCustomPropertySpecificAttributeValue error:" + ex.StackTrace);

                return null;
            }
        }
    }
}
