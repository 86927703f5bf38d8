/*
 * Converts trading codes bound in WPF views into display values: order-cancel captions, up/down
 * brushes, user-type names, commodity type and subtype keys, credit direction and fee labels, and
 * a visibility flag for futures closing sides. Each converter stands alone and matches the
 * incoming string against switch branches, if-chains or dictionaries that are built once and only
 * read afterwards. Some resolve localized text at once through ResourcesHelper.GetResource, the
 * commodity converters hand back resource keys, and the fee converter returns literal Chinese
 * labels. Brushes come from Application.Current.Resources, which must hold those keys before
 * binding. Every ConvertBack throws NotImplementedException, so bindings must be one-way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using WCATSWPF.Helper;

namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// 撤单一键菜单(全部撤单或撤单委托)描述
    /// </summary>
    public class CancelSingleOrderMenuDescConvert : IMultiValueConverter
    {
        /// <summary>
        /// Builds the cancel-menu caption from a five-value multibinding: values[0] is the trade
        /// side, [1] the entrust price, [2] the scale and [3] the entrust number, and any other
        /// count yields null. With an order number, price 10.50 and scale 100, the result is the
        /// cancel-order text, then ':', the limit-price text, the side text and finally
        /// '10.50/100'.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Names position 3, the entrust-number slot; whether it is blank decides between the
            // cancel-all caption and the single-order caption.
            const int allOrderCancelIndex = 3;

            if (values == null || values.Length != 5)
                return null;
            // System.Convert.ToString turns a null binding value into an empty string, so the
            // concatenations below never receive null.
            string tradeSide = System.Convert.ToString(values[0]);
            string entrustPrice = System.Convert.ToString(values[1]);
            string scale = System.Convert.ToString(values[2]);
            string entrustNo = System.Convert.ToString(values[allOrderCancelIndex]);

            // Joins the limit-price label with the side label resolved through
            // WHelper.TradesideToUIKey. It is built before the blank check but is only used in the
            // single-order branch.
            string strPrice = ResourcesHelper.GetResource("Res_LimitPrice") + ResourcesHelper.GetResource(WHelper.TradesideToUIKey(tradeSide));
            // A blank order number, as judged by IsNullOrEmptyOrWhiteSpace, returns the
            // cancel-all-above caption instead of the per-order text.
            if (entrustNo.IsNullOrEmptyOrWhiteSpace())
                return ResourcesHelper.GetResource("Res_AllAboveCancel");
            return ResourcesHelper.GetResource("Res_CancelOrder") + ":" + strPrice + entrustPrice + "/" + scale;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("PledgeCloseAccountTypeConvert");
        } 
    }

    #region 涨跌家数字体颜色

    internal class CjlChangeCountBrushConverter : IValueConverter
    {
        /// <summary>
        /// Greater than comparison picks _upbrush and smaller picks _downbrush. Equal values, or
        /// NaN on either side, fall back to _equalbrush.
        /// </summary>
        private Brush GetBrush(double value, double comparison)
        {
            if (!double.IsNaN(value) && !double.IsNaN(comparison))
            {
                if (value > comparison)
                {
                    return (Brush)Application.Current.Resources["_upbrush"];
                }
                else if (value == comparison)
                {
                    return (Brush)Application.Current.Resources["_equalbrush"];
                }
                else if (value < comparison)
                {
                    return (Brush)Application.Current.Resources["_downbrush"];
                }
            }
            return (Brush)Application.Current.Resources["_equalbrush"];
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            UICjl detail = value as UICjl;

            if (detail == null)
            {
                return null;
            }
            // Hand count is compared against zero: 5 gives the up brush, -3 the down brush and 0
            // the equal brush. A value that is not a UICjl yields null before any brush is looked
            // up.
            return GetBrush(detail.HandCount, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("CjlChangeCountBrushConverter");
        }
    }
    #endregion

    #region 用户类型转换器

    /// <summary>
    /// 用户类型转换器
    /// </summary>
    internal class ClientTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is a direct cast, so a non-string value throws InvalidCastException. Null falls
            // through to the default branch, as does any unlisted code such as "5".
            var str = (string) value;
            switch (str)
            {
                    case "0":

                        return ResourcesHelper.GetResource("Res_NormalUser");
                    case "1":
                        return ResourcesHelper.GetResource("Res_SystemUser");
                    case "2":
                        return ResourcesHelper.GetResource("Res_RiskManager");
                    case "3":
                        return ResourcesHelper.GetResource("Res_Administrator");
                    case "4":
                        return ResourcesHelper.GetResource("Res_InvestmentConsultant");
                    case "6":
                        return ResourcesHelper.GetResource("Res_Examiner");
                    case "7":
                        return ResourcesHelper.GetResource("Res_InvestmentCommander");
                    default:
                        return ResourcesHelper.GetResource("Res_UnknownType");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    #endregion

    #region 品种子类型到中文转化
    public class CommditySubTypeConverter : IValueConverter
    {
        /// <summary>
        /// Unlike the properties below, this is a readonly field holding the literal ETF rather
        /// than a Res_ key.
        /// </summary>
        public static readonly string COM_SUBTYPE_ETF = "ETF";

        public static string COM_SUBTYPE_PGZF
        {
            get { return "Res_RightsIssue"; }
        }
        public static string COM_SUBTYPE_KZZ
        {
            get { return "Res_ConvertibleBonds"; }
        }
        public static string COM_SUBTYPE_BZQ
        {
            get { return "Res_StandardCoupon"; }
        }
        public static string COM_SUBTYPE_GZ
        {
            get { return "Res_TB"; }
        }


        public static string COM_SUBTYPE_HBJJ
        {
            get { return "Res_MonetaryFund"; }
        }
        public static string COM_SUBTYPE_GZETF
        {
            get { return "Res_NationalDebtETF"; }
        }

        public static string COM_SUBTYPE_OTHER
        {
            get { return "Res_Other"; }
        }

        /// <summary>
        /// Returns resource keys rather than translated text, except code "21", which returns the
        /// literal ETF. Anything unmatched, including null or a non-string, maps to the Res_Other
        /// key.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = value as string;
            if (result == "91")  //配股
            {
                return COM_SUBTYPE_PGZF;
            }
            else if (result == "31") //可转债
            {
                return COM_SUBTYPE_KZZ;
            }
            else if (result == "32") //标准券
            {
                return COM_SUBTYPE_BZQ;
            }
            else if (result == "33") //国债
            {
                return COM_SUBTYPE_GZ;
            }
            else if (result == "21")  //ETF
            {
                return COM_SUBTYPE_ETF;
            }
            else if (result == "22")  //基金
            {
                return COM_SUBTYPE_HBJJ;
            }
            else if (result == "23")  //基金
            {
                return COM_SUBTYPE_GZETF;
            }
            else //剩下的类型归类为其他
            {
                return COM_SUBTYPE_OTHER;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    #endregion

    #region 品种类型到中文转化
    public class CommodityTypeConverter : IValueConverter
    {
        /// <summary>
        /// Each of these properties returns a fixed resource-key string.
        /// </summary>
        public static string _Top_GroupType_Stock
        {
            get { return "Res_Stocks"; }
        }
        public static string _Top_GroupType_Fund
        {
            get { return "Res_Fund_JiJin"; }
        }
        public static string _Top_GroupType_Bonds
        {
            get { return "Res_Bond"; }
        }
        public static string _Top_GroupType_Future
        {
            get { return "Res_Futures"; }
        }
        public static string _Top_GroupType_Option
        {
            get { return "Res_Options"; }
        }
        public static string _Top_GroupType_Other
        {
            get { return "Res_Other"; }
        }

        /// <summary>
        /// Virtual, so a subclass can remap codes. It returns resource keys, not resolved text.
        /// Codes "05", "06" and "07" all map to the futures key, and any other value, including
        /// null, maps to Res_Other.
        /// </summary>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = value as string;
            if (result == "01")
            {
                return _Top_GroupType_Stock;
            }
            else if (result == "02")
            {
                return _Top_GroupType_Fund;
            }
            else if (result == "03")
            {
                return _Top_GroupType_Bonds;
            }
            else if (result == "05" || result == "06" || result == "07")
            {
                return _Top_GroupType_Future;
            }
            else if (result == "08")
            {
                return _Top_GroupType_Option;
            }
            else
            {
                return _Top_GroupType_Other;
            }           
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    #endregion

    #region 信用交易委托方向类型
    public class CreditDirectionConverter : IValueConverter
    {
        /// <summary>
        /// Codes "1" to "3" map to resource keys. Anything else, including null, becomes an empty
        /// key before ResourcesHelper.GetResource is called.
        /// </summary>
        private static string GetCreditDirection(string str)
        {
            switch (str)
            {
                case "1":
                    return "Res_Clean";
                case "2":
                    return "Res_Many";
                case "3":
                    return "Res_Empty";
                default:
                    return "";
            }
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ResourcesHelper.GetResource(GetCreditDirection(value as string));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    #endregion

    #region 信用交易待办费用类型
    public class CreditPendfareTypeConverter : IValueConverter
    {
        /// <summary>
        /// Maps fee type codes to Chinese labels, which are returned as they stand rather than
        /// looked up through resources.
        /// </summary>
        private static Dictionary<string, string> FareTypeList = new Dictionary<string, string>
        {
            {"0","合约管理费"},
            {"1","额度占用费"},
            {"2","签约费"},
            {"3","专项融券费用"},
            {"4","专项融券违约金"},
            {"5","专项融券补偿金"},
            {"6","专项融资费用"},
            {"7","专项融资违约金"},
            {"A","红利补偿金"},
            {"B","配股补偿金"},
            {"C","融券利息"},
            {"D","权证补偿金"},
            {"E","配债补偿金"},
            {"F","红股现金补偿金"},
            {"H","增发补偿金"},
            {"I","信用透支金"},
            {"J","融资合约利息结息金额"},
            {"K","合约来源转换清偿费用"},
            {"L","融资合约来源转换清偿利息"},
            {"M","融资转其他负债金额"},
            {"N","融券合约利息结息金额"},
            {"O","融资合约罚息结息金额"},
            {"P","融券合约罚息结息金额"},
            {"Q","融券合约来源转换清偿利息"},
            {"R","融资融券前台费用"},
            {"S","投顾服务费"},
            {"T","存托服务费"},
        };
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value as string;
            if(!string.IsNullOrEmpty(str)&&FareTypeList.ContainsKey(str))
            {
                return FareTypeList[str];
            }
            // Unknown or empty codes return the original bound value unchanged, so a non-string
            // value also passes through untouched.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    #endregion
    
    #region Dalpha期货多开平今转化器

    public class GaltalioFutureKQCloseTodayConverter : IValueConverter
    {
        /// <summary>
        /// This is an instance field, so each converter instance builds its own map; Convert only
        /// checks whether a key is present.
        /// </summary>
        private Dictionary<string, string> _TradeSideConvertMap = new Dictionary<string, string>
        {
            {"FD","Res_ShortClosing"},
            {"FC","Res_Duoping"},
            {"FB","Res_ShortOpening"},
            {"FA","Res_OpenMore"},
        };
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value as string;
            if (!string.IsNullOrEmpty(str) && _TradeSideConvertMap.ContainsKey(str))
            {
                // Of the four mapped codes, only FD and FC show the element. FA, FB, null, empty
                // and unmapped values all collapse it.
                if (str.Equals("FD") || str.Equals("FC"))
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    #endregion
}
