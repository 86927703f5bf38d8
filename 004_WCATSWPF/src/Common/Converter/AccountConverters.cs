/*
 * These converters turn account data into display text for bindings. One appends an account's
 * remark, looked up in the account list, to the account number. Another maps account type codes to
 * localized names and can cut a substring from the name, as set by the binding parameter.
 * AccountTypeToGroupConverter classifies an account number into a group code, and its static
 * GetGroupName maps that code to a resource key, so the two work as a pair: Convert first, then
 * GetGroupName on the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.Common.Converter {
    public class AccountGroupToGroupResNameConverter : AccountGroupToGroupNameConverter {

        /// <summary>
        /// Whatever the base converter produces is passed through GetResource, so the base result
        /// acts as a resource key.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return base.Convert(value, targetType, parameter, culture).GetResource();
        }
    }

    /// <summary>
    /// Returns the value unchanged when it is not a string, is empty, has no matching account, or
    /// has an empty remark.
    /// </summary>
    public class AccountToWithRemarkConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string account = value as string;

            if(!string.IsNullOrEmpty(account)) {
                // The list is searched on every conversion, and the first entry whose Account
                // matches wins.
                var par = CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => x.Account == account);
                if(par != null && !string.IsNullOrEmpty(par.Remark)) {
                    // Example: account "1001" with remark "main" renders as "1001（main）", using
                    // full-width parentheses.
                    return string.Format("{0}（{1}）", par.Account, par.Remark);
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotImplementedException("AccountToWithRemarkConverter");
        }
    }

    /// <summary>
    /// With a parameter of the form "start:length", the converter returns that slice of the
    /// resolved type name; with no parameter, it returns the whole name through GetResource; empty
    /// input gives string.Empty.
    /// </summary>
    public class AccountTypeNameSubstringConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string accountType = value as string;
            string sParameter = parameter as string;
            if(!string.IsNullOrEmpty(accountType)) {
                if(!string.IsNullOrEmpty(sParameter)) {
                    List<DictionaryItem> listDict = new List<DictionaryItem>();
                    CATSBizManager.GetInstance().GetCatsAcctManager().GetDictionary("ACCTTYPE", listDict);
                    // Three simulation codes map to fixed resource keys instead of the ACCTTYPE
                    // dictionary.
                    if(accountType == "SA") {
                        accountType = "Res_FuturesDemo".GetResource();
                    }
                    else if(accountType == "S0") {
                        accountType = "Res_SimulatedStock".GetResource();
                    }
                    else if(accountType == "S0B") {
                        accountType = "Res_SimulationOptions".GetResource();
                    }
                    else {
                        // An unknown type code with no matching dictionary entry keeps the raw
                        // code.
                        accountType = listDict.FirstOrDefault(y => y.m_sKey == accountType)?.m_sValue ?? accountType;
                    }

                    // Example: a resolved name "ABCDE" with parameter "1:10" takes Substring(1,
                    // Math.Min(10, 5 - 1)) = "BCDE", because the length is clamped to what remains
                    // after start.
                    var array = sParameter.Split(':');
                    if(array != null && array.Count() == 2) {
                        // A start that is negative or beyond the name's length throws
                        // ArgumentOutOfRangeException, which is swallowed so the call falls
                        // through to string.Empty; a parameter without exactly one colon also
                        // returns string.Empty.
                        try {
                            return accountType.Substring(int.Parse(array[0]), Math.Min(int.Parse(array[1]), accountType.Length - int.Parse(array[0]))).GetResource();
                        }
                        catch(ArgumentOutOfRangeException) {
                            // Ignore exception
                        }
                    }
                }
                else {
                    return accountType.GetResource();
                }
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotImplementedException("SubstringConverter");
        }
    }

    public class AccountTypeToGroupConverter : IValueConverter {
        public static readonly string _AccountType_Stock = "1";
        public static readonly string _AccountType_Credit = "2";
        public static readonly string _AccountType_Future = "3";
        public static readonly string _AccountType_Option = "4";
        public static readonly string _AccountType_Other = "5";

        /// <summary>
        /// Maps a group code from Convert to its resource key; any code other than "1" to "4",
        /// including null, gives "Res_OtherAccounts".
        /// </summary>
        public static string GetGroupName(string type) {
            if(type == _AccountType_Stock) {
                return "Res_StocksAccount";
            }
            else if(type == _AccountType_Credit) {
                return "Res_CreditAccount";
            }
            else if(type == _AccountType_Future) {
                return "Res_FuturesAccount";
            }
            else if(type == _AccountType_Option) {
                return "Res_OptionsAccount";
            }
            else {
                return "Res_OtherAccounts";
            }
        }


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string account = value as string;
            if(!string.IsNullOrEmpty(account)) {
                // The checks run in the order stock, credit, future, option, so an account that
                // matches more than one test takes the first group; null or empty input also ends
                // up as "5".
                if(CATSBizBase.IsStockAcct(account))
                    return _AccountType_Stock;
                else if(CATSBizBase.IsCreditAcct(account))
                    return _AccountType_Credit;
                else if(CATSBizBase.IsFutureAcct(account))
                    return _AccountType_Future;
                else if(CATSBizBase.IsOptionAcct(account))
                    return _AccountType_Option;
                else
                    return _AccountType_Other;
            }

            return _AccountType_Other;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
