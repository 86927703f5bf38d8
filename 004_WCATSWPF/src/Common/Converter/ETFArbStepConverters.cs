/*
 * WPF binding converters that turn a bound value into a Visibility, an image path, a resource key
 * or localized text. One hides an element when its value is null, zero, blank or a numeric string
 * equal to zero. Several look up the step strings "start", "pause" and "continue" in a static
 * readonly dictionary, which is their only shared state, and return either a pack URI image path
 * or text resolved through ResourcesHelper.GetResource. The last maps a futures code string to a
 * resource key. ConvertBack throws in every class, so these fit only one-way bindings.
 */
namespace WCATSWPF.Common.Converter
{
    /// <summary>
    /// Returns Hidden rather than Collapsed, so a hidden element still keeps its layout space.
    /// </summary>
    public class EmptyOrZeroToInVisibleConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return System.Windows.Visibility.Hidden;
            }

            // The checks match only these exact boxed types, so a boxed decimal 0m or a short 0
            // falls through to Visible.
            if (value is double)
            {
                double dValue = (double)value;
                // The comparison is exact: -0.0 counts as zero and hides, while NaN or 0.0000001
                // stays visible.
                if (dValue == 0.0)
                    return System.Windows.Visibility.Hidden;
            }
            else if (value is int)
            {
                int iValue = (int)value;
                if (iValue == 0)
                    return System.Windows.Visibility.Hidden;
            }
            else if (value is float)
            {
                float fValue = (float)value;
                if (fValue == 0.0f)
                    return System.Windows.Visibility.Hidden;
            }
            else if (value is long)
            {
                long lValue = (long)value;
                if (lValue == 0L)
                    return System.Windows.Visibility.Hidden;
            }
            else if (value is string)
            {
                string strValue = value.ToString();
                // Catches null, empty and whitespace-only text such as "  " before any parse is
                // tried.
                if (string.IsNullOrWhiteSpace(strValue))
                {
                    return System.Windows.Visibility.Hidden;
                }

                double dStrValue;
                // TryParse uses the current thread culture, not the culture argument. "0.00"
                // parses to 0.0 and hides, while "abc" fails to parse and stays visible.
                if (double.TryParse(strValue, out dStrValue) && dStrValue == 0.0)
                    return System.Windows.Visibility.Hidden;
            }

            // Every non-zero number, non-numeric string and unlisted type ends up here.
            return System.Windows.Visibility.Visible;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws whenever a binding tries to write back, so bindings using this converter must
            // be one-way.
            throw new System.NotImplementedException(nameof(EmptyOrZeroToInVisibleConverter));
        }
    }

    public class ETFArbStepToImgTextConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Keys are matched with the default case-sensitive comparer, so "Start" finds no entry.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> _StepImgTextMap = new()
        {
             {"start" , "/WCATSWPF;component/Image/start.png"},
             {"pause" , "/WCATSWPF;component/Image/stop1.png"},
             {"continue" , "/WCATSWPF;component/Image/continue.png"}
        };

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a string, such as an enum, becomes null here and is returned
            // unchanged below.
            var enumString = value as string;
            if (!string.IsNullOrEmpty(enumString))
            {
                if (_StepImgTextMap.ContainsKey(enumString))
                {
                    return _StepImgTextMap[enumString];
                }
            }

            // An unknown step passes through as the raw value, not as an image path.
            return value;
        }


        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException("ETFArbActionTextConverter");
        }
    }

    public class ETFArbStepToJustPauseResumeImgTextConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// "start" and "pause" both map to the same image, so only "continue" shows a different
        /// one.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> _StepImgTextMap = new()
        {
             {"start" , "/WCATSWPF;component/Image/stop1.png"},
             {"pause" , "/WCATSWPF;component/Image/stop1.png"},
             {"continue" , "/WCATSWPF;component/Image/continue.png"}
        };

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var enumString = value as string;
            if (!string.IsNullOrEmpty(enumString))
            {
                if (_StepImgTextMap.ContainsKey(enumString))
                {
                    // For example, "start" returns the same stop1.png path as "pause".
                    return _StepImgTextMap[enumString];
                }
            }

            return value;
        }


        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException(nameof(ETFArbStepToJustPauseResumeImgTextConverter));
        }
    }


    public class ETFArbStepToJustPauseResumeTextConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// "start" and "pause" share the "Res_Pause" key, so the text changes only when the step is
        /// "continue".
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> _StepTextMap = new()
        {
             {"start" , "Res_Pause"},
             {"pause" , "Res_Pause"},
             {"continue" , "Res_Continue"}
        };

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var enumString = value as string;
            if (!string.IsNullOrEmpty(enumString))
            {
                if (_StepTextMap.ContainsKey(enumString))
                {
                    // The mapped key is resolved to display text through ResourcesHelper, with
                    // null as its second argument.
                    return System.ResourcesHelper.GetResource(_StepTextMap[enumString], null);
                }
            }

            // An unmatched or non-string value is handed to the one-argument GetResource overload.
            // What comes back is decided by that helper.
            return System.ResourcesHelper.GetResource(value);

        }


        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException(nameof(ETFArbStepToJustPauseResumeTextConverter));
        }



    }
    public class ETFArbStepToJustStartImgTextConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Every known step maps to the same start image, so the picture stays fixed for all three
        /// steps.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> _StepImgTextMap = new()
        {
             {"start" , "/WCATSWPF;component/Image/start.png"},
             {"pause" , "/WCATSWPF;component/Image/start.png"},
             {"continue" , "/WCATSWPF;component/Image/start.png"}
        };

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var enumString = value as string;
            if (!string.IsNullOrEmpty(enumString))
            {
                if (_StepImgTextMap.ContainsKey(enumString))
                {
                    return _StepImgTextMap[enumString];
                }
            }

            // Unknown steps still pass through unchanged, so the image differs only for values
            // outside the map.
            return value;
        }


        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException(nameof(ETFArbStepToJustStartImgTextConverter));
        }
    }


    public class ETFArbStepToJustStartTextConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// All three steps resolve to "Res_Start", so the text reads the same for every known step.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> _StepTextMap = new()
        {
             {"start" , "Res_Start"},
             {"pause" , "Res_Start"},
             {"continue" , "Res_Start"}
        };

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var enumString = value as string;
            if (!string.IsNullOrEmpty(enumString))
            {
                if (_StepTextMap.ContainsKey(enumString))
                {
                    return System.ResourcesHelper.GetResource(_StepTextMap[enumString], null);
                }
            }

            return System.ResourcesHelper.GetResource(value);

        }


        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException(nameof(ETFArbStepToJustStartTextConverter));
        }

    }



    public class ETFArbStepToTextConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Each step has its own key, so start, pause and continue each show different text.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> _StepTextMap = new()
        {
             {"start" , "Res_Start"},
             {"pause" , "Res_Pause"},
             {"continue" , "Res_Continue"}
        };

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var enumString = value as string;
            if (!string.IsNullOrEmpty(enumString))
            {
                if (_StepTextMap.ContainsKey(enumString))
                {
                    return System.ResourcesHelper.GetResource(_StepTextMap[enumString], null);
                }
            }

            // As in the other text converters, unmatched values go through the one-argument
            // GetResource overload.
            return System.ResourcesHelper.GetResource(value);
        
        }


        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException("ETFArbActionTextConverter");
        }
    }


    public class FutureCommodityTypeConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// These properties return resource key names, not resolved text, and Convert returns them
        /// unchanged.
        /// </summary>
        public static string FUTURE_TYPE_IF
        {
            get
            {
                return "Res_StockIndexFutures";
            }
        }

        public static string FUTURE_TYPE_CF
        {
            get
            {
                return "Res_CommodityFutures";
            }
        }

        public static string FUTURE_TYPE_TF
        {
            get
            {
                return "Res_TreasuryBondFutures";
            }
        }

        public static string FUTURE_TYPE_OTHER
        {
            get
            {
                return "Res_OtherFutures";
            }
        }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strValue = value as string;
            // The code must match the string exactly. "05" gives "Res_StockIndexFutures", while
            // "5", an int 5 or null all fall through to the other-futures key.
            if (strValue == "05")
            {
                return FUTURE_TYPE_IF;
            }

            if (strValue == "06")
            {
                return FUTURE_TYPE_CF;
            }

            if (strValue == "07")
            {
                return FUTURE_TYPE_TF;
            }

            // Any code other than "05", "06" and "07" lands here, including values that are not
            // strings.
            return FUTURE_TYPE_OTHER;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Has no reverse mapping from a key back to a code, so any write-back throws.
            throw new System.NotImplementedException();
        }
    }
}
