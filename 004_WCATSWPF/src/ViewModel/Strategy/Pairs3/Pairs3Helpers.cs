/*
 * Shared helpers for the Pairs3 screens: two window factories, a time formatter that turns compact
 * HHmm or HHmmss strings into colon-separated text, and tables that map stored parameter codes to
 * display labels.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using WCATSWPF.Common;
using System.Globalization;

namespace WCATSWPF.ViewModel.Strategy.Pairs3
{
    public static class Pairs3Helpers
    {
        /// <summary>
        /// Both factories build a 1050×620 window centred over the main window, with no taskbar
        /// entry and the view model as Content. GetWindow can be resized; GetUpdateWindow cannot.
        /// </summary>
        public static DefaultWindow GetWindow(object vm)
        {
            return new DefaultWindow { ShowInTaskbar = false, ResizeMode = ResizeMode.CanResizeWithGrip, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner=Application.Current.MainWindow, Width = 1050, Height = 620, Content = vm };
        }
        public static DefaultWindow GetUpdateWindow(object vm)
        {
            return new DefaultWindow { ShowInTaskbar = false, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow, Width = 1050, Height = 620, Content = vm };
        }
        /// <summary>
        /// Null or empty input gives an empty string. Up to 4 characters are padded and read as
        /// HHmm, so "930" becomes "0930" and then "09:30". Up to 6 characters are read as HHmmss,
        /// so "93000" becomes "09:30:00". Longer strings come back unchanged, and so does input
        /// that fails to parse: "2560" has hour 25 and is returned as "2560".
        /// </summary>
        public static string FormatIntegerTime(string time)
        {
            if (string.IsNullOrEmpty(time))
            {
                return string.Empty;
            }

            try
            {
                if (time.Length <= 4)
                {
                    // 转换为HHmm
                    DateTime t = DateTime.ParseExact(time.PadLeft(4, '0'), "HHmm", CultureInfo.InvariantCulture);
                    return t.ToString("HH:mm");
                }
                else if (time.Length <= 6)
                {
                    // 转换为HHmmss
                    DateTime t = DateTime.ParseExact(time.PadLeft(6, '0'), "HHmmss", CultureInfo.InvariantCulture);
                    return t.ToString("HH:mm:ss");
                }
            }
            catch (FormatException)
            {
                // 解析失败
                return time;
            }

            return time;
        }

        /// <summary>
        /// The keys are the code strings stored in Pairs3Params (TradingStyle, IWouldPriceTypeInt,
        /// IWouldPriceFloatTypeInt, algoType); the values are the labels shown for them.
        /// </summary>
        public static Dictionary<string, string> TradingStyledic { get; set; } = new Dictionary<string, string>()
        {
            { "0","紧" },{ "1","正常" },{ "2","宽" },{ "3","更宽" },{ "4","无限制" },
        };

        /// <summary>
        /// The labels are looked up once, when the static initializers run, not on each lookup.
        /// </summary>
        public static Dictionary<string, string> BooleanDic { get; set; } = new Dictionary<string, string>()
        {
            { "true",ResourcesHelper.GetResource("Res_Yes") },{ "false",ResourcesHelper.GetResource("Res_No") },
        };

        public static Dictionary<string, string> IWouldPriceTypeIntDic { get; set; } = new Dictionary<string, string>()
        {
            { "0","绝对价" },{ "1","对手方最优报价" },{ "2","本方最优报价" },{ "3","最新价" },{ "4","昨收价" },{ "5","到达价" },{ "6","市场均价" },{ "7","IOPV" },{ "8","买卖中间价" },
        };

        public static Dictionary<string, string> IWouldPriceFloatTypeIntDic { get; set; } = new Dictionary<string, string>()
        {
            { "1","最小价格变动单位" },{ "2","基点" },
        };

        /// <summary>
        /// Pairs3Params.algoType reads this table to fill algoTypeText; only codes "1" to "5" are
        /// present.
        /// </summary>
        public static Dictionary<string, string> algoTypeDic { get; set; } = new Dictionary<string, string>()
        {
            { "1","TWAP" },{ "2","VWAP" },{ "3","SmartTWAP" },{ "4","SmartVWAP" },{ "5","VolumeInline" },
        };
    }
}
