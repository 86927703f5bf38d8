/*
 * Static extension and utility methods that the WPF trading client calls from many places. They
 * cover matching accounts across order, position and statistics models, and rounding and
 * ratio-splitting buy and sell quantities to lot sizes. They also subscribe and unsubscribe market
 * data for view models, hit-test and search the visual tree, and provide file, path, CSV, JSON and
 * list-view sorting helpers. The mutable static state is the singleton-window registry, the lazily
 * built disabled-key list and the PathService, AppConfig and SystemConfig properties. Initialize
 * must run before LoadConfig or SaveConfig, because both read PathService.AppConfigFileName;
 * Initialize itself optionally rewrites the executable's config file and then calls LoadConfig.
 */
using CATSBizManager_CSharp;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using WCATSCS.Utils.CSVFile;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Contracts;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;
using WCATSWPF.ViewModel.Trade;
using Res = System.ResourcesHelper;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.Common
{
    public static class Helpers
    {
        /// <summary>
        /// Maps a window type to the one instance registered through RegSingletonWindow. Entries
        /// leave the map when Dlg_Closed sees a registered window close, or when RegSingletonWindow
        /// is called with null.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Window> SingletonWindows = new ConcurrentDictionary<Type, Window>();

        /// <summary>
        /// Minimum quantity for symbols where IsKCBSymbol is true. GetBuyMinQty returns it in place
        /// of lot size times multiplier, and GetBuyRoundLotSizeQty turns any smaller quantity into
        /// 0.
        /// </summary>
        public const int KCBMinQty = 200;

        #region 扩展方法

        /// <summary>
        /// Two accounts match when both the account type and the account number are equal; a null
        /// on either side gives false rather than an exception. The overloads below apply the same
        /// rule across the account, order view-model, position and statistics types, which name
        /// these fields differently.
        /// </summary>
        public static bool EqualsAcct(this AssetBaseInfo acc, ModelAccount acc1)
        {
            if (acc == null || acc1 == null)
            {
                return false;
            }
            return acc.AccountType == acc1.AcctType && acc.Account == acc1.Account;
        }

        public static bool EqualsAcct(this AssetBaseInfo acc, BaseOrderViewModel acc1)
        {
            if (acc == null || acc1 == null)
            {
                return false;
            }
            return acc.AccountType == acc1.AcctType && acc.Account == acc1.Account;
        }

        public static bool EqualsAcct(this ModelAccount acc, BaseOrderViewModel acc1)
        {
            if (acc == null || acc1 == null)
            {
                return false;
            }
            return acc.AcctType == acc1.AcctType && acc.Account == acc1.Account;
        }

        public static bool EqualsAcct(this ModelAccount acc, OrderUpdateViewModel acc1)
        {
            if (acc == null || acc1 == null)
            {
                return false;
            }
            return acc.AcctType == acc1.AcctType && acc.Account == acc1.Acct;
        }
        public static bool EqualsAcct(this AssetBaseInfo acc, OrderUpdateViewModel acc1)
        {
            if (acc == null || acc1 == null)
            {
                return false;
            }
            return acc.AccountType == acc1.AcctType && acc.Account == acc1.Acct;
        }

        /// <summary>
        /// Delegates to the AssetBaseInfo overload with the arguments swapped, so both argument
        /// orders give the same answer.
        /// </summary>
        public static bool EqualsAcct(this ModelAccount acc, AssetBaseInfo acc1)
        {
            if (acc == null || acc1 == null)
            {
                return false;
            }
            return acc1.EqualsAcct(acc);
        }

        /// <summary>Both lists hold the same elements, deep-equal one by one in the same order.</summary>
        public static bool EqualsEx(this List<XElement> list, List<XElement> other)
        {
            // The count check comes first because Zip stops at the shorter list, so without it a
            // list would count as equal to a longer one that starts with it; two empty lists
            // compare equal.
            return list.Count == other.Count && list.Zip(other, (a, b) => XNode.DeepEquals(a, b)).All(x => x);
        }

        public static bool EqualsAcct(this ModelAccount acc, ModelAccount acc1)
        {
            if (acc == null || acc1 == null)
            {
                return false;
            }
            return acc.AcctType == acc1.AcctType && acc.Account == acc1.Account;
        }

        public static bool EqualsAcct(this ModelAccount acc, PMSPosition acc1)
        {
            if (acc == null || acc1 == null)
            {
                return false;
            }
            return acc.AcctType == acc1.sAcctType && acc.Account == acc1.sAcct;
        }

        public static bool EqualsAcct(this ModelAccount acc, CATSBizExecStatisDatas acc1)
        {
            if (acc == null || acc1 == null)
            {
                return false;
            }
            return acc.AcctType == acc1.m_strAcctType && acc.Account == acc1.m_strAcct;
        }

        public static bool EqualsAcct(this PMSPosition acc, ModelAccount acc1)
        {
            if (acc == null || acc1 == null)
            {
                return false;
            }
            return acc1.EqualsAcct(acc);
        }

        /// <summary>
        /// Maps a HideType argument to a Visibility: Hidden gives Visibility.Hidden, and Collapsed,
        /// null or any object that is not a HideType gives Visibility.Collapsed.
        /// </summary>
        public static Visibility GetHideType(this object parameter)
        {
            if (parameter is HideType)
            {
                return (HideType)parameter == HideType.Hidden ? Visibility.Hidden : Visibility.Collapsed;
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Returns an in-memory UTF-8 copy of the text, rewound to the start so it can be read at
        /// once. The writer is flushed but not disposed, because disposing it would also close the
        /// returned stream, which the caller owns. With Encoding.UTF8 the writer emits a byte-order
        /// mark first, and StreamReader detects it.
        /// </summary>
        public static Stream GetStringStream(this string text)
        {
            var seedStream = new MemoryStream();
            var seedWriter = new StreamWriter(seedStream, Encoding.UTF8);
            seedWriter.Write(text);
            seedWriter.Flush();
            seedStream.Position = 0;
            return seedStream;
        }

        public static StreamReader GetStringStreamReader(this string text)
        {
            // The reader owns the stream from GetStringStream, so disposing the reader releases
            // both.
            return new StreamReader(text.GetStringStream());
        }

        /// <summary>
        /// Computes the price the order would be sent at through WHelper.GetOrderPrice, from the
        /// order's symbol, price type, entered price and the symbol's tick size.
        /// </summary>
        public static double GetRoundPrice(this BaseOrderViewModel x)
        {
            return WHelper.GetOrderPrice(x.Symbol, x.PriceType, x.PriceValue, x.CurrentSymbolTickSize);
        }

        /// <summary>
        /// 市价的成交 挂单也是加上未成交 因为交易系统会把 没有开盘价的 标记为卖1价
        /// </summary>
        /// <param name="order"></param>
        /// <param name="acc"></param>
        /// <returns></returns>
        public static double GetBuyAmt(this OrderUpdateMng order, ModelAccount acc, string symbol)
        {
            // Locking the manager's SyncObject makes the onload amount and the exec statistics
            // come from one consistent state. The result is the onload amount plus the filled and
            // pending amounts for this account and symbol. For example, onload 5000, filled 3000
            // and pending 2000 give 10000; with no statistics entry only the onload amount counts.
            lock (order.SyncObject)
            {
                var onloadAmt = order.GetBuySideOnloadAmount(acc.AcctType, acc.Account, symbol);
                var tmp = order.GetBuySideExecStatisData(acc.AcctType, acc.Account, symbol, true);
                var instantAmt = tmp == null ? 0 : (tmp.m_dblFilledAmt + tmp.m_dblPendingAmt);
                return (onloadAmt + instantAmt);
            }
        }

        /// <summary>
        /// 买方金额计数包括 港股通
        /// </summary>
        /// <param name="order"></param>
        /// <param name="acc"></param>
        /// <param name="isBuy"></param>
        /// <returns></returns>
        public static double GetAmt(this OrderUpdateMng order, ModelAccount acc, bool isBuy)
        {
            // Same sum as GetBuyAmt, but the predicates match only the account, not a symbol. The
            // side is taken from IsBuyTradeSide on the trade side text: buy trades when isBuy is
            // true, every other side otherwise.
            lock (order.SyncObject)
            {
                var onloadAmt = order.GetOnloadAmount(isBuy, p => acc.EqualsAcct(p));
                var tmp = order.GetExecStatisData(p => acc.EqualsAcct(p) && (isBuy ? p.m_strTradeSide.IsBuyTradeSide() : !p.m_strTradeSide.IsBuyTradeSide()), true);
                var instantAmt = tmp == null ? 0 : (tmp.m_dblFilledAmt + tmp.m_dblPendingAmt);
                return (onloadAmt + instantAmt);
            }
        }

        /// <summary>
        /// Joins a fixed prefix, the id and the account from CATSAccountInfoAdapter with '@'
        /// separators. The account is read again on each call.
        /// </summary>
        public static string GetPortfolioId(this string id) => "CATSCLIENT@" + id + "@" + CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;

        /// <summary>
        /// Looks up the name from StrategyInstanceViewModel.GetStrategyName as a resource key,
        /// formatted with the FirstUpper and Phrase word options.
        /// </summary>
        public static string GetStrategyResource(this StrategyType type) => Res.GetResource(StrategyInstanceViewModel.GetStrategyName(type), WordsType.FirstUpper | WordsType.Phrase);

        /// <summary>
        /// 获取类或枚举的指定特性。
        /// </summary>
        /// <param name="element"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Attribute[] GetCustomAttributes(this MemberInfo element, Type type)
        {
            // Wraps Attribute.GetCustomAttributes, whose overload without an inherit flag also
            // searches attributes inherited by the member.
            return Attribute.GetCustomAttributes(element, type);
        }

        public static T[] GetAttributes<T>(this object value, bool isThrow = false) where T : Attribute
        {
            // For an enum value the attributes come from the enum field named by the value's
            // ToString, so each member can carry its own; for any other object they come from its
            // runtime type.
            var enumType = value.GetType();
            var attType = typeof(T);
            var att = (enumType.IsEnum ? enumType.GetField(value.ToString()).GetCustomAttributes(attType) : enumType.GetCustomAttributes(attType)).OfType<T>().ToArray();
            // An empty result is returned as is, unless isThrow is set; then the exception message
            // names the type that was searched.
            if (att.Length == 0)
            {
                if (isThrow)
                {
                    throw new Exception($"{Res.GetResource("Res_NoFeaturesFound", WordsType.Phrase | WordsType.Colon)}{enumType}");
                }
            }
            return att;
        }

        /// <summary>
        /// Returns the single attribute of type T, or null when there is none. More than one raises
        /// an exception naming the attribute type.
        /// </summary>
        public static T GetAttribute<T>(this object value, bool isThrow = true) where T : Attribute
        {
            var attType = typeof(T);
            var att = value.GetAttributes<T>();
            if (att.Length > 1)
            {
                throw new Exception($"{Res.GetResource("Res_MultipleFeaturesFound", WordsType.Phrase | WordsType.Colon)}{attType}");
            }
            return att.FirstOrDefault();
        }

        /// <summary>
        /// Hit-tests from the current mouse position over elem and returns "type&lt;TAB&gt;account"
        /// for the first FrameworkElement reached whose DataContext is a ModelAccount. The filter
        /// stops the walk at that element and skips every other element while still visiting its
        /// children. Returns an empty string when nothing matches.
        /// </summary>
        public static string PickDataContext(this UIElement elem)
        {
            Point ptMousePosition = Mouse.GetPosition(elem);

            StringBuilder sb = new StringBuilder();
            HitTestFilterCallback htFilter = new HitTestFilterCallback(item =>
            {
                if (!(item is FrameworkElement visual))
                {
                    return HitTestFilterBehavior.ContinueSkipSelf;
                }
                if (visual.DataContext is ModelAccount data)
                {
                    // The trailing space appended here is removed by TrimEndStr on return.
                    sb.Append($"{data.AcctType}\t{data.Account} ");
                    return HitTestFilterBehavior.Stop;
                }
                return HitTestFilterBehavior.ContinueSkipSelf;
            });

            // The result callback only keeps the test going; all output comes from the filter.
            HitTestResultCallback htResult = new HitTestResultCallback(result => HitTestResultBehavior.Continue);
            VisualTreeHelper.HitTest(elem, htFilter, htResult, new PointHitTestParameters(ptMousePosition));

            return sb.TrimEndStr();
        }

        /// <summary>
        /// Returns the text of every visible text element under the mouse inside elem, in the order
        /// the hit test reports them. Non-text elements are skipped themselves but their children
        /// are still searched, so nested text is reached.
        /// </summary>
        public static List<string> PickWord(this UIElement elem)
        {
            Point ptMousePosition = Mouse.GetPosition(elem);

            List<DependencyObject> list = new List<DependencyObject>();
            HitTestFilterCallback htFilter = new HitTestFilterCallback(item =>
            {
                if (WPFHelper.IsTextType(item))
                {
                    if (item is UIElement visual)
                    {
                        // https://docs.microsoft.com/zh-cn/windows/win32/winauto/hit-testing-for-hidden-elements
                        if (visual.Visibility != Visibility.Visible || visual.Opacity == 0)
                        {
                            // Hidden, collapsed or fully transparent text still takes part in hit
                            // testing, so it is skipped here to return only text the user can see.
                            return HitTestFilterBehavior.ContinueSkipSelf;
                        }
                    }
                    return HitTestFilterBehavior.Continue;
                }
                return HitTestFilterBehavior.ContinueSkipSelf;
            });

            HitTestResultCallback htResult = new HitTestResultCallback(result =>
            {
                list.Add(result.VisualHit);
                return HitTestResultBehavior.Continue;
            });
            VisualTreeHelper.HitTest(elem, htFilter, htResult, new PointHitTestParameters(ptMousePosition));

            List<string> result = new List<string>();
            // Null hits and elements whose GetVisualText is null or empty are left out.
            foreach (var p in list)
            {
                if (p is null)
                {
                    continue;
                }
                var text = p.GetVisualText();
                if (!string.IsNullOrEmpty(text))
                {
                    result.Add(text);
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes the directory and its contents permanently, without using the recycle bin; the
        /// VisualBasic file-system call shows a dialog only when an error occurs.
        /// </summary>
        public static void DeleteDirectory(string dir)
        {
            Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(dir, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.DeletePermanently);
        }

        /// <summary>
        /// Reads the whole file with FileShare.Read, so another process may hold it open for
        /// reading but not for writing. Without an encoding, Encoding.Default is used, which on
        /// .NET Framework is the system ANSI code page; a byte-order mark in the file still takes
        /// precedence.
        /// </summary>
        public static string ReadTextEx(string fileName, Encoding encoding = null)
        {
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var sr = new StreamReader(fs, encoding ?? Encoding.Default))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Writes UTF-8 unless another encoding is given. With append false an existing file is
        /// overwritten, and a missing file is created in either case.
        /// </summary>
        public static void WriteText(string fileName, string text, Encoding encoding = null, bool append = false)
        {
            using (var sw = new StreamWriter(fileName, append, encoding ?? Encoding.UTF8))
            {
                sw.Write(text);
            }
        }
        /// <summary>
        /// Parses a color string such as "#FF0000" or a named color into a brush; a converted brush
        /// that is not a SolidColorBrush becomes null through the as cast.
        /// </summary>
        public static SolidColorBrush ToSolidColorBrush(this string str) => new BrushConverter().ConvertFromString(str) as SolidColorBrush;

        //WithCancellation 取消任务 但是不取消本体
        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            // Races the task against a source that the token's callback completes. If the token is
            // already cancelled, Register runs the callback at once. Disposing the registration
            // when the using block ends keeps a later cancellation from touching the source. When
            // the task wins, awaiting it again returns its result or rethrows its exception.
            var cancellationCompletionSource = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(() => cancellationCompletionSource.TrySetResult(true)))
            {
                if (task != await Task.WhenAny(task, cancellationCompletionSource.Task))
                {
                    throw new OperationCanceledException(cancellationToken);
                }
            }
            return await task;
        }
        /// <summary>
        /// Waits for the task or the delay, whichever finishes first. On timeout it throws
        /// TimeoutException, using msg as the message when one is given; the task itself is not
        /// cancelled and keeps running.
        /// </summary>
        public static async Task<TResult> WithTimeout<TResult>(this Task<TResult> task, TimeSpan timeout, string msg = null)
        {
            if (task == await Task.WhenAny(task, Task.Delay(timeout)))
            {
                return await task;
            }

            if (string.IsNullOrEmpty(msg))
            {
                throw new TimeoutException();
            }

            throw new TimeoutException(msg);
        }
        /// <summary>
        /// Unlike the other overload, a timeout does not throw: cb runs once and the method then
        /// keeps awaiting the task, so the result still arrives whenever the task ends. For
        /// example, with a 5-second timeout and a task taking 8 seconds, cb runs at about 5 seconds
        /// and the result is returned at 8.
        /// </summary>
        public static async Task<TResult> WithTimeout<TResult>(this Task<TResult> task, TimeSpan timeout, Action cb)
        {
            if (task == await Task.WhenAny(task, Task.Delay(timeout)))
            {
                return await task;
            }

            if (cb != null)
            {
                cb();
            }
            return await task;
        }

        /// <summary>
        /// 连接序列中的序列元素，并在这些元素之间使用指定的多行分隔符。
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string CommbineToMultiLine<TSource>(this IEnumerable<TSource> source)
        {
            // Each element goes through ToString and null elements become empty lines; [1, 2, 3]
            // gives three lines with no trailing newline.
            return string.Join(Environment.NewLine, source);
        }

        /// <summary>
        /// Keeps the time of day and moves it to today's date, so any date at 09:30 becomes today
        /// at 09:30.
        /// </summary>
        public static DateTime ToTodayDateTime(this DateTime value) => DateTime.Today + value.TimeOfDay;

        /// <summary>
        /// Adds the span to today's midnight, so a span of a day or more lands on a later date.
        /// </summary>
        public static DateTime ToTodayDateTime(this TimeSpan value) => DateTime.Today + value;

        /// <summary>
        /// Rounds to whole seconds with Math.Round's default to-even rule: 1.6 s gives 2 s, and 2.5
        /// s also gives 2 s rather than 3.
        /// </summary>
        public static TimeSpan Round(this TimeSpan timeSpan) => TimeSpan.FromSeconds(Math.Round(timeSpan.TotalSeconds));

        /// <summary>
        /// 开一个文件管理器并选择指定的文件
        /// </summary>
        /// <param name="fullName"></param>
        public static void ExplorerSelectFile(string fullName)
        {
            // Explorer's /select switch opens the containing folder with the file highlighted; the
            // path is quoted so that spaces in it survive.
            Process.Start(ExplorerExe, $"/select,\"{fullName}\"");
        }

        /// <summary>
        /// 获取类或枚举的说明特性。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetCustomAttributeDescription(this object value)
        {
            // Uses the same lookup rule as GetAttributes, for DescriptionAttribute: an enum value
            // reads its own field, and any other object reads its type. No attribute gives null,
            // exactly one gives its text, and more than one throws.
            var enumType = value.GetType();
            var att = enumType.IsEnum ? enumType.GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute)).ToArray() : enumType.GetCustomAttributes(typeof(DescriptionAttribute)).ToArray();
            if (att.Length == 0)
            {
                return null;
            }
            else if (att.Length == 1)
            {
                return ((DescriptionAttribute)att[0]).Description;
            }
            throw new Exception($"Ambiguous attribute. Multiple custom attributes of the same type found: {att.Length} attributes found.");
        }

        /// <summary>
        /// Registers dlg as the open window of its static type T, so IsOpenWindow&lt;T&gt; can find
        /// it; passing null removes the entry. On first registration the Closed handler is attached
        /// to dlg. When an entry already exists, the handler is attached to the stored window and
        /// dlg replaces it in the map. Returns dlg so the call can be chained.
        /// </summary>
        public static T RegSingletonWindow<T>(this T dlg) where T : Window
        {
            var type = typeof(T);
            if (dlg is null)
            {
                SingletonWindows.TryRemove(type, out _);
            }
            else
            {
                SingletonWindows.AddOrUpdate(type, type =>
                {
                    dlg.Closed += Dlg_Closed;
                    return dlg;
                }, (type, window) =>
                {
                    if (window != null)
                    {
                        window.Closed += Dlg_Closed;
                    }
                    return dlg;
                });
            }
            return dlg;
        }

        public static bool IsOpenWindow<T>(bool activate = false) where T : Window
        {
            try
            {
                var type = typeof(T);
                // A window counts as open only while its entry exists. With activate set it is
                // also brought forward, and any exception during the check or activation is
                // reported as false.
                var result = SingletonWindows.TryGetValue(type, out var window) && window != null;
                if (result && activate)
                {
                    window.Activate();
                }
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// An entry counts as new when its Id is -1.
        /// </summary>
        internal static bool IsNew(this IDbEntry entry) => entry.Id == -1;

        #endregion

        #region 私有方法

        /// <summary>
        /// Removes the entry keyed by the closing window's runtime type, which matches the key
        /// RegSingletonWindow used whenever T was the window's own class.
        /// </summary>
        private static void Dlg_Closed(object sender, EventArgs e)
        {
            SingletonWindows.TryRemove(sender.GetType(), out _);
        }
        #endregion
        /// <summary>
        /// 如果没有文件夹就创建文件夹
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string TryCreateDir(this string fileName, bool isFile = true)
        {
            // For a file path only its directory is created; with isFile false the whole string is
            // treated as the directory, and Directory.CreateDirectory also creates any missing
            // parents. The input is returned unchanged so the call can sit inside an expression,
            // as GetRelativePath uses it.
            var dirName = isFile ? Path.GetDirectoryName(fileName) : fileName;
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }
            return fileName;
        }

        #region 脚本状态
        //已完成
        public static bool IsDbTrigger(this StrategyDbStatus state)
        {
            // Stopped, Submitted, Succeed and Failed count as triggered, and every other status
            // gives false. It differs from IsDbStopped only by also including Submitted.
            switch (state)
            {
                case StrategyDbStatus.Stopped:
                case StrategyDbStatus.Submitted:
                case StrategyDbStatus.Succeed:
                case StrategyDbStatus.Failed:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsDbStopped(this StrategyDbStatus state)
        {
            switch (state)
            {
                case StrategyDbStatus.Stopped:
                case StrategyDbStatus.Succeed:
                case StrategyDbStatus.Failed:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Integer status codes are cast to StrategyDbStatus; a code with no named member falls to
        /// the default branch and gives false.
        /// </summary>
        public static bool IsDbStopped(this int s)
        {
            return IsDbStopped((StrategyDbStatus)s);
        }

        public static bool IsDbTrigger(this int s)
        {
            return IsDbTrigger((StrategyDbStatus)s);
        }
        #endregion

        /// <summary>
        /// Turns a money amount into a buy quantity: amount over price, cut down to whole lots,
        /// then passed to the quantity overload for the KCB rule. Example with lot 100: amt 10000
        /// at price 12.5 gives 800 shares, which stays 800; at price 120 it gives 83, cut to 0,
        /// which throws or returns 0. An invalid amount or price throws only when isThrow is set,
        /// and an unknown symbol always returns 0.
        /// </summary>
        public static long GetBuyRoundLotSizeQty(this string symbol, double amt, double? price, bool isThrow = true)
        {
            if (!amt.IsNatural())
            {
                if (isThrow)
                {
                    throw new ArgumentException(nameof(amt), $"{amt}");
                }
                return 0;
            }
            // Null, NaN, infinite and negative prices are rejected before the amount is divided by
            // the price.
            if (price.IsNullNaNOrInfinityDouble() || price.Value < 0)
            {
                if (isThrow)
                {
                    throw new ArgumentException(nameof(price), $"{price}");
                }
                return 0;
            }
            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (commodity is null)
            {
                return 0;
            }
            var LotSize = (long)commodity.m_dblLotSize;
            // Integer division truncates twice, first to whole shares and then to whole lots.
            var qty = (long)(amt / price.Value) / LotSize * LotSize;
            if (qty <= 0)
            {
                if (isThrow)
                {
                    throw new Exception($"qty < {LotSize}");
                }
                return 0;
            }
            return GetBuyRoundLotSizeQty(symbol, qty);
        }

        /// <summary>
        /// Minimum buy quantity: 0 for an unknown symbol, KCBMinQty for KCB symbols, and otherwise
        /// lot size times multiplier, e.g. 100 × 1 = 100. A NaN or infinite product gives 0 instead
        /// of being cast to long.
        /// </summary>
        public static long GetBuyMinQty(this string symbol)
        {
            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (commodity is null)
            {
                return 0;
            }
            if (symbol.IsKCBSymbol())
            {
                return KCBMinQty;
            }
            var d = commodity.m_dblLotSize * commodity.m_dblMultiplier;
            if (d.IsNaNOrInfinityDouble())
            {
                return 0;
            }
            return (long)d;
        }

        /// <summary>
        /// Checks that qty is positive and at least one lot of a known commodity. With isThrow each
        /// failure throws, with messages prefixed by msg and a colon; without it failures return
        /// false. For example, with lot size 100, qty 50 fails with "msg:50 &lt; LotSize:100" and
        /// qty 100 passes. Only a lower bound is checked, not whether qty is a multiple of the lot.
        /// </summary>
        public static bool CheckMinLotSize(this string symbol, int qty, string msg = null, bool isThrow = true)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                msg += ":";
            }
            if (!qty.IsNatural())
            {
                if (isThrow)
                {
                    throw new Exception($"{msg}{qty}");
                }
                return false;
            }

            // CheckCommoditySymbol is called in throwing mode and IsCommodity in silent mode,
            // before the commodity is read below.
            if (isThrow)
            {
                symbol.CheckCommoditySymbol();
            }
            else if (!symbol.IsCommodity())
            {
                return false;
            }
            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (commodity.m_dblLotSize.IsNaNOrInfinityDouble())
            {
                if (isThrow)
                {
                    throw new Exception($"{msg}LotSize:{commodity.m_dblLotSize}");
                }
                return false;
            }
            if (qty < commodity.m_dblLotSize)
            {
                if (isThrow)
                {
                    throw new Exception($"{msg}{qty} < LotSize:{commodity.m_dblLotSize}");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Money needed for the minimum buy: GetBuyMinQty times the commodity's m_dblDownPrice, so
        /// 100 shares at 9.00 give 900. A zero minimum, including the one for an unknown symbol,
        /// returns 0 before the commodity is read.
        /// </summary>
        public static double GetMinAmt(this string symbol)
        {
            var minQty = symbol.GetBuyMinQty();
            if (minQty == 0)
            {
                return 0;
            }
            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            return minQty * commodity.m_dblDownPrice;
        }

        /// <summary>
        /// A KCB quantity below KCBMinQty becomes 0, and one at or above it is cut to whole lots;
        /// for example, with lot 100, 250 becomes 200. Quantities for other symbols are returned
        /// unchanged.
        /// </summary>
        public static long GetBuyRoundLotSizeQty(this string symbol, long qty)
        {
            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (commodity is null)
            {
                return 0;
            }
            var LotSize = (long)commodity.m_dblLotSize;
            if (symbol.IsKCBSymbol())
            {
                if (qty < KCBMinQty)
                {
                    return 0;
                }
                return qty / LotSize * LotSize;
            }
            return qty;
        }

        /// <summary>
        /// Scales a sell quantity by ratio and cuts it to whole lots. A non-positive qty throws, or
        /// in silent mode comes back unchanged, and a quantity below one lot is returned as is.
        /// Examples with lot 100: qty 1000 at ratio 0.45 gives 450 and then 400; qty 250 at ratio
        /// 0.3 gives 75, below a lot, so it becomes 100; qty 50 stays 50.
        /// </summary>
        public static long GetSellRoundLotSizeQty(this string symbol, long qty, double ratio, bool isThrow = true)
        {
            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (commodity is null)
            {
                return 0;
            }
            var LotSize = (long)commodity.m_dblLotSize;
            if (qty <= 0)
            {
                if (isThrow)
                {
                    throw new Exception($"[{nameof(qty)}={qty}] <= 0");
                }
                return qty;
            }
            if (qty < LotSize)
            {
                //零星股不会受配比影响
                return qty;
            }
            qty = (long)(qty * ratio) / LotSize * LotSize;
            if (qty < LotSize)
            {
                //保证零星股 不受影响
                return LotSize;
            }
            return qty;
        }

        /// <summary>
        /// Pairs one input ratio with the quantity assigned to it. GetSellRoundLotSizeQtys keeps
        /// these in input order so its results line up with ratioItems.
        /// </summary>
        public class RatioMapQty
        {
            public double ratio;
            public long qty;
        }

        //测试过 单个股票和多个股票可用 全卖出 以及 全买入 多个策略的配比权重
        public static long[] GetSellRoundLotSizeQtys(this string symbol, long qty, double[] ratioItems)
        {
            // Every ratio must be positive, finite and not NaN, or the method throws before any
            // quantity is assigned.
            foreach (var p in ratioItems)
            {
                if (!p.IsNatural())
                {
                    throw new Exception($"{nameof(ratioItems)}:{p}");
                }
            }
            var items = ratioItems.Select(p => new RatioMapQty { ratio = p }).ToArray();


            // Larger ratios are served first, and ties keep input order because OrderByDescending
            // is stable. Each step takes its ratio over the sum of the ratios still remaining,
            // applied through GetSellRoundLotSizeQty to what is left; the last step takes the
            // whole remainder, so the parts add up to qty. Example with qty 1000, lot 100 and
            // ratios [1, 2, 1]: ratio 2 gets 0.5 × 1000 = 500, the first 1 gets 0.5 × 500 = 250
            // cut to 200, and the last 1 gets 300.
            RatioMapQty[] items1 = items.Where(p => p.ratio > 0).OrderByDescending(p => p.ratio).ToArray();
            double ratioSum = 0;
            long cumulativeQty = 0;
            for (int i = 0; i < items1.Length; i++)
            {
                var q = items1[i];

                var ratio = q.ratio / items1.Skip(i).Sum(p => p.ratio);

                var qty1 = qty - cumulativeQty;
                if (i == items1.Length - 1)
                {
                    q.qty = qty1;
                }
                else
                {
                    q.qty = symbol.GetSellRoundLotSizeQty(qty1, ratio, false);
                }

                if (q.qty < 0)
                {
                    throw new Exception($"{nameof(q.qty)}:{q.qty} < 0");
                }

                cumulativeQty += q.qty;
            }
            // Parts are read back from items rather than items1, so they follow input order: the
            // example above returns [200, 500, 300].
            return items.Select(p => p.qty).ToArray();
        }

        private const string ExplorerExe = "explorer.exe";

        /// <summary>
        /// Win32 GetShortPathName returns the required buffer size in characters when the buffer is
        /// too small, the copied length on success, and 0 on failure with the error code kept for
        /// GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        static extern int GetShortPathName(
       [MarshalAs(UnmanagedType.LPTStr)]
         string lpszLongPath,
       [MarshalAs(UnmanagedType.LPTStr)]
          StringBuilder lpszShortPath,
       int cchBuffer);

        public static string ToShortPathName(string longName)
        {
            //Obtain short path length by providing null as short path buffer
            int bufSize = GetShortPathName(longName, null, 0);
            // The first call passes no buffer in order to learn the size needed; a result of 0
            // means failure, and the Win32 error code becomes the exception.
            if (bufSize == 0)
            {
                Int32 errorCode = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(errorCode);
            }
            // One character of capacity is added to the reported size; the second call is given
            // the full capacity and returns 0 only on failure.
            StringBuilder shortPath = new StringBuilder(bufSize + 1);

            if (GetShortPathName(longName, shortPath, shortPath.Capacity) == 0)
            {
                Int32 errorCode = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(errorCode);
            }
            return shortPath.ToString();
        }

        /// <summary>
        /// Set only by Initialize; LoadConfig and SaveConfig read the settings file name from it.
        /// </summary>
        public static PathService PathService { get; private set; }

        /// <summary>
        /// Startup entry point: creates the path service, rewrites the executable's config when
        /// WHelper.IsExistCefSharePath() is true, and then loads settings. A failed config rewrite
        /// is logged and startup continues; an exception escaping LoadConfig is ignored, leaving
        /// AppConfig and SystemConfig as they were.
        /// </summary>
        public static void Initialize(FileInfo fileInfo)
        {
            PathService = new PathService(fileInfo);
            if (WHelper.IsExistCefSharePath())
            {
                try
                {
                    UpgradeAppConfig(fileInfo);
                }
                catch (Exception e)
                {
                    WHelper.Log(Const.LogLevel.Error, e.Message);
                }
            }
            try
            {
                LoadConfig();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Edits the executable's .config XML in place. If a supportedRuntime element exists, its
        /// sku attribute is forced to the fixed value, and the runtime section is created if
        /// missing. The assembly-binding entries for the libraries in appendXml are then made to
        /// match that fragment exactly. The file is saved only when one of these steps changed
        /// something.
        /// </summary>
        private static void UpgradeAppConfig(FileInfo fileInfo)
        {
            var configuration = ConfigurationManager.OpenExeConfiguration(fileInfo.FullName);
            var xml = XDocument.Load(configuration.FilePath);
            var isModified = false;
            var supportedRuntimeElement = xml.XPathSelectElement("/configuration/startup/supportedRuntime");
            if (supportedRuntimeElement is object)
            {
                var skuAttribute = supportedRuntimeElement.Attribute("sku");

                const string sku = ".NETFramework,Version=v4.5.2";
                if (skuAttribute.Value != sku)
                {
                    skuAttribute.Value = sku;
                    isModified = true;
                }
            }

            var runtimeElement = xml.XPathSelectElement("/configuration/runtime");
            if (runtimeElement is null)
            {
                runtimeElement = new XElement("runtime");
                xml.Root.Add(runtimeElement);
            }
            // The binding elements live in the assembly-binding XML namespace, so both the XPath
            // query below (through prefix x) and the element lookup must be namespace-qualified;
            // an unqualified name would never match.
            XNamespace assemblyNamesSpace = XNamespace.Get("urn:schemas-microsoft-com:asm.v1");
            XmlNamespaceManager _nsmgr = new XmlNamespaceManager(new NameTable());
            _nsmgr.AddNamespace("x", assemblyNamesSpace.ToString());
            var assemblyBindingName = assemblyNamesSpace + "assemblyBinding";
            var assemblyBindingElement = runtimeElement.Element(assemblyBindingName);
            const string appendXml = "<assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\">\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"CefSharp\" publicKeyToken=\"40c4b6fc221f4138\" culture=\"neutral\" />\r\n        <codeBase version=\"87.1.132.0\" href=\"cef\\CefSharp.dll\" />\r\n      </dependentAssembly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"CefSharp.Core\" publicKeyToken=\"40c4b6fc221f4138\" culture=\"neutral\" />\r\n        <codeBase version=\"87.1.132.0\" href=\"cef\\CefSharp.Core.dll\" />\r\n      </dependentAssembly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"CefSharp.WinForms\" publicKeyToken=\"40c4b6fc221f4138\" culture=\"neutral\" />\r\n        <codeBase version=\"87.1.132.0\" href=\"cef\\CefSharp.WinForms.dll\" />\r\n      </dependentAssembly>\r\n     <dependentAssembly>\r\n        <assemblyIdentity name=\"CefSharp.Core.Runtime\" publicKeyToken=\"40c4b6fc221f4138\" culture=\"neutral\" />\r\n        <codeBase version=\"87.1.132.0\" href=\"cef\\CefSharp.Core.Runtime.dll\" />\r\n      </dependentAssembly>\r\n    </assemblyBinding>";
            var appendElementList = XDocument.Parse(appendXml).Root.Elements().ToList();
            if (assemblyBindingElement is null)
            {
                assemblyBindingElement = new XElement(assemblyBindingName);
                runtimeElement.Add(assemblyBindingElement);
            }
            else
            {
                // Collects the dependentAssembly parents of every identity whose name starts with
                // the library prefix, across all assemblyBinding sections, and compares them
                // element by element with the fragment: same order, same attributes, same
                // children.
                var tmp = xml.XPathSelectElements("/configuration/runtime/x:assemblyBinding/x:dependentAssembly/x:assemblyIdentity[starts-with(@name,'CefSharp')]", _nsmgr).Select(p => p.Parent).ToList();
                if (tmp.EqualsEx(appendElementList))
                {
                    if (isModified)
                    {
                        xml.Save(configuration.FilePath);
                    }
                    return;
                }
                else
                {
                    // Removes the outdated entries from wherever they sit; the fresh ones are then
                    // appended to the first assemblyBinding section under runtime.
                    tmp.Remove();
                }
            }

            foreach (var p in appendElementList)
            {
                assemblyBindingElement.Add(p);
            }
            xml.Save(configuration.FilePath);
        }

        /// <summary>
        /// AppConfig comes from ConfigHelper, and SystemConfig is deserialized from
        /// PathService.AppConfigFileName when that file exists. A read or parse error is swallowed;
        /// the finally block then supplies a default SystemConfig if none is set, and a later call
        /// whose read fails keeps the previous one. A default is written to disk only when the file
        /// is missing, so an unreadable file is not overwritten.
        /// </summary>
        public static void LoadConfig()
        {
            AppConfig = ConfigHelper.GetConfig<AppConfig>(false);
            try
            {
                if (File.Exists(PathService.AppConfigFileName))
                {
                    SystemConfig = PathService.AppConfigFileName.Deserialize<SystemConfig>();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (SystemConfig == null)
                {
                    SystemConfig = new SystemConfig();
                }
                if (!File.Exists(PathService.AppConfigFileName))
                {
                    SaveConfig();
                }
            }
        }

        public static SystemConfig SystemConfig { get; private set; }

        /// <summary>
        /// Needs both PathService and SystemConfig to be set, as Initialize followed by LoadConfig
        /// leaves them.
        /// </summary>
        public static void SaveConfig()
        {
            SystemConfig.SaveAs(PathService.AppConfigFileName);
        }

        /// <summary>
        /// Converts a WPF key to its Win32 virtual-key code and casts that to a char. For letters
        /// and top-row digits this gives the upper-case letter or the digit, so Key.A gives 'A';
        /// other keys give codes that are not the printed symbol.
        /// </summary>
        public static char ToChar(this Key key) => (char)KeyInterop.VirtualKeyFromKey(key);

        /// <summary>
        /// Always case-insensitive with ECMAScript semantics, and Multiline makes ^ and $ match at
        /// every line. ECMAScript may be combined only with IgnoreCase and Multiline, so adding any
        /// other option here would make the Regex constructor throw.
        /// </summary>
        public static Regex GetRegex(string pattern, bool isMultiline)
        {
            var op = RegexOptions.IgnoreCase | RegexOptions.ECMAScript;
            if (isMultiline)
            {
                op |= RegexOptions.Multiline;
            }
            return new Regex(pattern, op);
        }

        /// <summary>
        /// Defaults to multiline matching.
        /// </summary>
        public static Regex GetRegex(string pattern) => GetRegex(pattern, true);

        /// <summary>
        /// Sets a property from the text of a server column, converted to the property's type
        /// (a nullable type by its underlying type, an enum by name or number); empty text gives
        /// the type's default.
        /// </summary>
        public static void SetValueWithConvert(this PropertyInfo prop, object obj, string value)
        {
            // Nullable properties are converted by their underlying type, so an int? property
            // given "42" receives 42.
            Type type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
            object converted;
            if (type == typeof(string))
            {
                // Strings are assigned as given, so empty or null text stays as it is.
                converted = value;
            }
            else if (string.IsNullOrEmpty(value))
            {
                // Empty text gives the default of a non-nullable value type (0 for int, false for
                // bool) and null for every other type, including int?.
                converted = prop.PropertyType.IsValueType && Nullable.GetUnderlyingType(prop.PropertyType) == null ? Activator.CreateInstance(prop.PropertyType) : null;
            }
            else if (type.IsEnum)
            {
                // Enum.Parse accepts a member name or its numeric text; the name must match case,
                // and an unknown name throws.
                converted = Enum.Parse(type, value);
            }
            else
            {
                // Invariant culture keeps "1.5" meaning one and a half whatever the user's locale;
                // text that does not fit the type throws.
                converted = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            prop.SetValue(obj, converted);
        }

        /// <summary>
        /// Wraps the value in double quotes and doubles every quote inside it, the standard CSV
        /// escaping: a"b becomes "a""b".
        /// </summary>
        public static string EscapeCsvStr(string obj)
        {
            return string.Format("\"{0}\"", obj.Replace("\"", "\"\""));
        }

        /// <summary>
        /// Hit-tests at the mouse position relative to obj and returns the nearest visual ancestor
        /// of the hit element that is a TOutput, searching no higher than obj. The hit element
        /// itself is not considered, and FindParentEx throws when no ancestor matches.
        /// </summary>
        public static TOutput GetElemByHitTestSimple<TInput, TOutput>(this TInput obj) where TInput : Visual, IInputElement where TOutput : DependencyObject
        {
            var position = Mouse.GetPosition(obj);
            return GetElemByHitTestSimple<TInput, TOutput>(obj, position);
        }

        public static TOutput GetElemByHitTestSimple<TInput, TOutput>(this TInput obj, Point position) where TInput : Visual, IInputElement where TOutput : DependencyObject
        {
            var hitTestResult = VisualTreeHelper.HitTest(obj, position);
            return hitTestResult.VisualHit.FindParentEx<TOutput>(obj);
        }

        /// <summary>
        /// Same search with the target type given at run time instead of as a type parameter.
        /// </summary>
        public static DependencyObject GetElemByHitTestSimple<TInput>(this TInput obj, Type typeOutput) where TInput : Visual, IInputElement
        {
            var position = Mouse.GetPosition(obj);
            return GetElemByHitTestSimple(obj, typeOutput, position);
        }

        public static DependencyObject GetElemByHitTestSimple<TInput>(this TInput obj, Type typeOutput, Point position) where TInput : Visual, IInputElement
        {
            var hitTestResult = VisualTreeHelper.HitTest(obj, position);
            return hitTestResult.VisualHit.FindParentEx(typeOutput, obj);
        }

        /// <summary>
        /// Lazily yields obj and then each visual ancestor that is a T, nearest first, stopping
        /// before root; with root null the walk ends at the top of the tree. Unlike FindParentEx it
        /// includes obj itself and does not throw when nothing matches. Because this is an
        /// iterator, the null check runs only when enumeration starts.
        /// </summary>
        public static IEnumerable<T> EnumerateParent<T>(this DependencyObject obj, DependencyObject root = null) where T : DependencyObject
        {
            if (obj is null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            for (var parent = obj; parent is object && !Equals(parent, root); parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is T result)
                {
                    yield return result;
                }
            }
        }

        /// <summary>
        /// Climbs recursively from obj's parent until it finds an element of the given type.
        /// GetParent throws when the climb reaches the top of the tree or root first, so a miss
        /// ends in an exception, never null.
        /// </summary>
        public static DependencyObject FindParentEx(this DependencyObject obj, Type type, DependencyObject root = null)
        {
            var dObj = GetParent(obj, root);
            if (type.IsInstanceOfType(dObj))
            {
                return dObj;
            }
            return FindParentEx(dObj, type, root);
        }

        public static T FindParentEx<T>(this DependencyObject obj, DependencyObject root = null) where T : DependencyObject
        {
            var dObj = GetParent(obj, root);
            if (dObj is T elem)
            {
                return elem;
            }
            return FindParentEx<T>(dObj, root);
        }

        /// <summary>
        /// Checks obj itself before its ancestors.
        /// </summary>
        public static T FindSelfOrParentEx<T>(this DependencyObject obj, DependencyObject root = null) where T : DependencyObject
        {
            if (obj is T elem)
            {
                return elem;
            }
            return FindParentEx<T>(obj, root);
        }

        /// <summary>
        /// Shared step of the parent searches: reaching root counts the same as running off the
        /// tree, so root itself is never returned.
        /// </summary>
        private static DependencyObject GetParent(DependencyObject obj, DependencyObject root)
        {
            if (obj is null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            var parent = VisualTreeHelper.GetParent(obj);
            if (parent == null || Equals(parent, root))
            {
                throw new Exception(Res.GetResource("Res_ParentElementNotFoundInLogicalTree"));
            }
            return parent;
        }

        /// <summary>
        /// Climbs the visual parents until one is a FrameworkElement whose DataContext is a T, and
        /// returns that DataContext rather than the element. obj's own DataContext is not checked,
        /// and the climb throws when it reaches the top of the tree or root.
        /// </summary>
        public static T FindParentDataContextEx<T>(this DependencyObject obj, DependencyObject root = null) where T : class
        {
            if (obj is null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            var parent = VisualTreeHelper.GetParent(obj);
            if (parent == null || Equals(parent, root))
            {
                throw new Exception($"{Res.GetResource("Res_ParentElementNotFoundInLogicalTree", WordsType.Phrase | WordsType.Colon)}{typeof(T)}");
            }
            if ((parent as FrameworkElement)?.DataContext is T elem)
            {
                return elem;
            }
            return FindParentDataContextEx<T>(parent, root);
        }

        public static string Zh_Hans_Number => Res.GetResource("Res_ZeroOneTwoThreeFourFiveSixSevenEightNine");

        /// <summary>
        /// True for the top-row digit keys and the keypad digits; keypad operators and the decimal
        /// key are not included.
        /// </summary>
        public static bool IsNumberKey(this Key key) => key >= Key.D0 && key <= Key.D9 || (key >= Key.NumPad0 && key <= Key.NumPad9);

        private static ReadOnlyCollection<Key> _DisableKeys;

        /// <summary>
        /// Built on first use from every Key whose name contains "Oem", plus Key.Decimal.
        /// CompareExchange publishes only the first list stored, so callers racing on first use all
        /// get back that one instance.
        /// </summary>
        public static ReadOnlyCollection<Key> DisableKeys
        {
            get
            {
                if (_DisableKeys == null)
                {
                    var list = EnumHelper.GetEnumValues<Key>().Where(p => p.ToString().Contains("Oem")).ToList();
                    list.Add(Key.Decimal);
                    Interlocked.CompareExchange(ref _DisableKeys, new ReadOnlyCollection<Key>(list), null);
                }
                return _DisableKeys;
            }
        }

        /// <summary>
        /// Set by LoadConfig from ConfigHelper.
        /// </summary>
        public static AppConfig AppConfig { get; private set; }

        #region 序列化和反序列化

        /// <summary>
        /// Newtonsoft.Json with its default settings; the helpers below build on these two calls.
        /// </summary>
        internal static T JsonDeserializeObject<T>(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(data);
        }

        internal static string JsonSerializeObject<T>(this T obj)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Overwrites fileName with the UTF-8 JSON text.
        /// </summary>
        internal static void JsonSerializeObject<T>(this T obj, string fileName)
        {
            var text = obj.JsonSerializeObject();
            using (var sr = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                sr.Write(text);
            }
        }

        internal static T JsonDeserializeFile<T>(string fileName)
        {
            string text = null;
            // Reads the file as UTF-8; a byte-order mark for another encoding in the file takes
            // precedence.
            using (var sr = new StreamReader(fileName, Encoding.UTF8))
            {
                text = sr.ReadToEnd();
            }
            return JsonDeserializeObject<T>(text);
        }

        /// <summary>
        /// Copies by a JSON round trip, so only members the serializer writes and TDest can read
        /// survive; TDest may be a different type with compatible member names.
        /// </summary>
        internal static TDest CloneTo<T, TDest>(this T obj)
        {
            return JsonDeserializeObject<TDest>(obj.JsonSerializeObject());
        }
        #endregion

        /// <summary>
        /// Yields every descendant of type T in depth-first pre-order: a child, then its
        /// descendants, then the next child. filterFunc only decides what is yielded; the walk
        /// still enters the children of rejected elements.
        /// </summary>
        public static IEnumerable<T> GetChildrenEx<T>(this DependencyObject obj, Func<T, bool> filterFunc = null) where T : DependencyObject
        {
            return GetChildren(obj, filterFunc);
        }

        private static IEnumerable<T> GetChildren<T>(DependencyObject obj, Func<T, bool> filterFunc = null) where T : DependencyObject
        {
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(obj); i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is T result)
                {
                    if (filterFunc == null || filterFunc(result))
                    {
                        yield return result;
                    }
                }
                foreach (var p in GetChildren<T>(child, filterFunc))
                {
                    yield return p;
                }
            }
        }

        public static CsvEntryAttribute[] GetCsvEntries<T>()
        {
            var type = typeof(T);
            return GetCsvEntries(type);
        }

        /// <summary>
        /// Takes the first CsvEntryAttribute of each public instance property of all given types
        /// and orders the attributes by SortedKey; properties without one are left out. OrderBy is
        /// stable, so equal keys keep type order and then reflection order.
        /// </summary>
        public static CsvEntryAttribute[] GetCsvEntries(params Type[] types)
        {
            return types
                .SelectMany(
                    t => t.GetProperties(BindingFlags.Instance | BindingFlags.Public).Select(
                        p => new { t, p }))
                .Select(a => new { a, att = a.p.GetCustomAttributes<CsvEntryAttribute>().FirstOrDefault() })
                .Where(a => a.att != null)
                .OrderBy(a => a.att.SortedKey)
                .Select(a => a.att)
                .ToArray();
        }

        public static void ExportCsvTemplate(this Type t, bool isExplorerSelectFile = false)
        {
            ExportCsvTemplate(new Type[] { t }, isExplorerSelectFile);
        }

        /// <summary>
        /// GetRootCsvEntry runs first, so a first type without a class-level CsvEntryAttribute
        /// throws before any dialog opens. The save dialog suggests that attribute's name,
        /// optionally changed by funcName, and cancelling returns quietly. The file gets one header
        /// row: Name, or Name[Description] when a description exists. actionWriter may add rows
        /// before the writer is disposed.
        /// </summary>
        public static void ExportCsvTemplate(this Type[] t, bool isExplorerSelectFile = false, Func<string, string> funcName = null, Action<CSVWriter> actionWriter = null)
        {
            var rootAtt = t.First().GetRootCsvEntry();
            if (!DlgHelper.SaveCsvFileDialog(funcName == null ? rootAtt.Name : funcName(rootAtt.Name), out string fileName))
            {
                return;
            }
            var atts = GetCsvEntries(t);
            using (var csvWriter = new CSVWriter(fileName))
            {
                csvWriter.WriteLine(atts.Select(p => string.IsNullOrEmpty(p.Description) ? p.Name : $"{p.Name}[{p.Description}]"));
                actionWriter?.Invoke(csvWriter);
            }
            if (isExplorerSelectFile)
            {
                ExplorerSelectFile(fileName);
            }
        }

        /// <summary>
        /// Returns the class-level CsvEntryAttribute; a type without one throws.
        /// </summary>
        public static CsvEntryAttribute GetRootCsvEntry(this Type root)
        {
            var att = root.GetCustomAttributes<CsvEntryAttribute>().FirstOrDefault();
            if (att is null)
            {
                throw new Exception("no CsvEntryAttribute");
            }
            return att;
        }

        /// <summary>
        /// Falls back to ToString only when the lookup throws, as with more than one
        /// DescriptionAttribute; a missing attribute still gives null, not the ToString text.
        /// </summary>
        public static string GetCustomAttributeDescriptionEx<T>(this T v)
        {
            try
            {
                return v.GetCustomAttributeDescription();
            }
            catch (Exception)
            {
                return v.ToString();
            }
        }

        /// <summary>
        /// Always throws, with a message of the form name=value followed by a localized range label
        /// and the allowed values in brackets.
        /// </summary>
        public static void ThrowValues(string name, object v, object v1)
        {
            throw new Exception($"{name}={v}，{Res.GetResource("Res_ValueRange")}[{v1}]");
        }

        /// <summary>
        /// Removes every occurrence of any character in chars, so "a,b;c" with ",;" gives "abc". A
        /// change is logged as an event-log error naming the calling member, which CallerMemberName
        /// fills in. Null or empty input is returned as is, and an exception during the split
        /// returns the input unchanged.
        /// </summary>
        public static string RemoveChars(this string v, string chars, [CallerMemberName] string callName = null)
        {
            if (string.IsNullOrEmpty(v))
            {
                return v;
            }
            try
            {
                var v1 = String.Concat(v.Split(chars.ToCharArray()));
                if (v1 != v)
                {
                    WHelper.AppendEventLog(Const.LogLevel.Error, $"{callName} Combination parameters {v} Contains invalid characters[{chars}]");
                }
                return v1;
            }
            catch (Exception)
            {
                return v;
            }
        }

        /// <summary>
        /// Uses a new Random when none is given.
        /// </summary>
        public static T GetRandomItemEx<T>(this IEnumerable<T> buf, Random random = null)
        {
            return (random ?? new Random()).GetRandomItemEx(buf);
        }

        /// <summary>
        /// Every element has the same chance, since Next(0, n) returns an index from 0 to n - 1.
        /// The sequence is enumerated up to three times, by Any, Count and ElementAt.
        /// </summary>
        public static T GetRandomItemEx<T>(this Random random, IEnumerable<T> buf)
        {
            if (buf is null || !buf.Any())
            {
                throw new Exception(nameof(GetRandomItemEx) + Res.GetResource("Res_TheParameterCollectionIsEmpty", WordsType.FirstUpper));
            }
            return buf.ElementAt(random.Next(0, buf.Count()));
        }

        public static IList<T> GetRandomItems<T>(this IEnumerable<T> buf, Random random)
        {
            if (buf.Count() <= 1)
            {
                return new List<T>();
            }
            var list = new List<T>();
            foreach (var p in buf)
            {
                // Inserting each element at a random position among those already placed, from 0
                // through the current count, yields a random ordering of the elements.
                list.Insert(random.Next(0, list.Count + 1), p);
            }
            return list;
        }

        /// <summary>
        /// Returns the member name from a lambda such as x =&gt; x.Name. When the body is a
        /// conversion, as when a value-type member is returned as object, the member is taken from
        /// its operand; any other body throws. A field name beginning with the fixed prefix has
        /// that prefix removed.
        /// </summary>
        public static string GetPropertyNameFast(this LambdaExpression expression)
        {
            var memberExpression = expression.Body as MemberExpression;
            if (memberExpression is null)
            {
                memberExpression = ((UnaryExpression)expression.Body).Operand as MemberExpression;
                if (memberExpression is null)
                {
                    throw new ArgumentException("MemberExpression is expected in expression.Body", nameof(expression));
                }
            }
            var member = memberExpression.Member;
            const string prefix = "$VB$Local_";
            if (member.MemberType == MemberTypes.Field && member.Name is object && member.Name.StartsWith(prefix))
            {
                return member.Name.Substring(prefix.Length);
            }
            return member.Name;
        }

        /// <summary>
        /// Returns 32 hex digits with no hyphens or braces.
        /// </summary>
        public static string GetGuidn() => Guid.NewGuid().ToString("n");

        /// <summary>
        /// Keeps the directory and replaces the whole file name, extension included.
        /// </summary>
        public static FileInfo ChangeName(this FileInfo fileName, string name)
        {
            return new FileInfo(ChangeName(fileName.FullName, name));
        }

        /// <summary>
        /// Keeps the original extension: report.csv with name data gives data.csv in the same
        /// folder.
        /// </summary>
        public static string ChangeNameWithoutExtension(string fileName, string name)
        {
            return ChangeName(fileName, name + Path.GetExtension(fileName));
        }

        /// <summary>
        /// 获取一个文件名如果文件名存在则 在文件名后拼接数字下标从 0开始直到文件名文件不存在
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="changeNameDelegate"></param>
        /// <returns></returns>
        public static string ChangeNameWhenFileNotExists(this FileInfo fileInfo, ChangeNameIndexDelegate changeNameDelegate)
        {
            return ChangeNameWhenFileNotExists(fileInfo.FullName, changeNameDelegate);
        }

        /// <summary>
        /// 获取一个文件名如果文件名存在则 在文件名后拼接数字下标从 0开始直到文件名文件不存在
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="changeNameDelegate"></param>
        /// <returns></returns>
        public static string ChangeNameWhenFileNotExists(string fileName, ChangeNameIndexDelegate changeNameDelegate)
        {
            // Tries index 0, 1, 2 and so on until the built name does not exist. With
            // ChangeNameAddIndexWhenFileNotExists, report.csv gives report_0.csv, or report_1.csv
            // if report_0.csv exists. The original name is never returned as is, even when no file
            // has it.
            var index = 0;
            while (true)
            {
                var newFileName = ChangeName(fileName, changeNameDelegate(Path.GetFileNameWithoutExtension(fileName), Path.GetExtension(fileName), index));
                if (!File.Exists(newFileName))
                {
                    return newFileName;
                }
                index++;
            }
        }

        public static string ChangeNameAddIndexWhenFileNotExists(string fileName)
        {
            return ChangeNameWhenFileNotExists(fileName, (name, extension, index) => $"{name}_{index}{extension}");
        }

        /// <summary>
        /// 获取文件路径，根据目录名改变文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="changeNameDelegate"></param>
        /// <returns></returns>
        public static string ChangeName(string fileName, ChangeNameDelegate changeNameDelegate)
        {
            // The delegate receives the name without its extension and the extension with its dot,
            // and returns the complete new file name.
            return ChangeName(fileName, changeNameDelegate(Path.GetFileNameWithoutExtension(fileName), Path.GetExtension(fileName)));
        }

        /// <summary>
        /// For example, report.csv with suffix _bak gives report_bak.csv.
        /// </summary>
        public static string ChangeNameWithSuffix(string fileName, string suffix)
        {
            return ChangeName(fileName, (name, extension) => name + suffix + extension);
        }

        public delegate string ChangeNameDelegate(string name, string extension);
        public delegate string ChangeNameIndexDelegate(string name, string extension, int index);

        /// <summary>
        /// Path.Combine returns a rooted name as it is, so the original directory is kept only when
        /// name is relative.
        /// </summary>
        public static string ChangeName(string fileName, string name)
        {
            return Path.Combine(Path.GetDirectoryName(fileName), name);
        }

        /// <summary>
        /// Whitespace set the trim helpers use when no characters are given: carriage return, line
        /// feed, tab, form feed and space.
        /// </summary>
        public static readonly char[] EmptyStr = "\r\n\t\f ".ToCharArray();
        public static readonly char[] NewLineStr = "\r\n".ToCharArray();

        /// <summary>
        /// Null or empty trimChars fall back to EmptyStr.
        /// </summary>
        private static void InitTrimChars(ref char[] trimChars)
        {
            if (trimChars == null || trimChars.Length == 0)
            {
                trimChars = EmptyStr;
            }
        }

        /// <summary>
        /// Trims the builder in place and then returns its text, so the caller's StringBuilder is
        /// changed; null gives an empty string.
        /// </summary>
        public static string TrimEndStr(this StringBuilder sb, char[] trimChars = null)
        {
            if (sb is null)
            {
                return string.Empty;
            }
            InitTrimChars(ref trimChars);
            sb.TrimEnd(trimChars);
            return sb.ToString();
        }

        /// <summary>
        /// Unlike TrimEndStr, this leaves the builder untouched and trims only the returned string.
        /// </summary>
        public static string TrimStartStr(this StringBuilder sb)
        {
            if (sb is null)
            {
                return string.Empty;
            }
            return sb.ToString().TrimStart(EmptyStr);
        }

        /// <summary>
        /// Removes any trailing run of carriage returns and line feeds, in any order.
        /// </summary>
        public static string TrimNewLine(this StringBuilder buf) => buf.ToString().TrimEnd(Environment.NewLine.ToCharArray());

        /// <summary>
        /// Shortens the builder from the end while the last character is in the set, so "abc"
        /// followed by a space, CR and LF becomes "abc". It stops at the first character outside
        /// the set and returns the same builder for chaining.
        /// </summary>
        public static StringBuilder TrimEnd(this StringBuilder sb, char[] trimChars = null)
        {
            if (sb is null)
            {
                return sb;
            }
            InitTrimChars(ref trimChars);
            for (var i = sb.Length - 1; i >= 0; i--)
            {
                if (!trimChars.Contains(sb[i]))
                {
                    break;
                }
                sb.Length--;
            }
            return sb;
        }

        public static bool IsNullable(this Type type)
        {
            return type.IsGenericType
                   && type.GetGenericTypeDefinition()
                   == typeof(Nullable<>);
        }

        /// <summary>
        /// Returns T for Nullable&lt;T&gt; and null for any other type: int? gives int, and int
        /// gives null.
        /// </summary>
        public static Type GetNullableGenericType(this Type type)
        {
            return IsNullable(type) ? type.GetGenericArguments()[0] : null;
        }


        /// <summary>
        /// 表达式常量
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static System.Linq.Expressions.ConstantExpression ConstantExpression(this string str)
        {
            return System.Linq.Expressions.Expression.Constant(str);
        }

        /// <summary>
        /// Returns the lambda's expression tree as is, neither compiled nor reduced to its body.
        /// </summary>
        public static System.Linq.Expressions.Expression GetExp(Expression<Func<bool>> funcExpression)
        {
            return funcExpression;
        }

        /// <summary>
        /// 线程不安全 必须在主线程调用
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static async Task<double> GetClosePriceSum(string symbol, int referenceAverage, CancellationToken token)
        {
            WHelper.Log(Const.LogLevel.Info, $"{nameof(GetClosePriceSum)} Start:{symbol}");
            double referencePrice = 0;
            // Sums the close prices of the referenceAverage daily candles queried before today,
            // returning the sum rather than an average; closes 10, 11, 12, 13 and 14 give 60.
            // Cancellation is rethrown unchanged, while any other error is logged and resets the
            // sum to 0.
            try
            {
                var today = DateTime.Today;
                var candles = await CATSAwaitAdapter.QueryCandlesBeforeDaysTask(MDClientBizManager.BizInstance.GetCatsMDManager(), symbol, CCatsMDManager.PeriodType.Day, today, referenceAverage, token);
                token.ThrowIfCancellationRequested();
                foreach (var p in candles)
                {
                    referencePrice += p.ClosePrice;
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                WHelper.Log(Const.LogLevel.Error, e.Message);
                referencePrice = 0;
            }

            // A zero or negative sum, including one from an empty result or a logged error, ends
            // in an exception naming the symbol and the candle count.
            if (referencePrice <= 0)
            {
                throw new Exception($"{Res.GetResource("Res_CommodityCode", WordsType.Phrase)}{symbol}{Res.GetResource("Res_ExceptionUnableToGetTheLatest", WordsType.FirstUpper | WordsType.Phrase)}{referenceAverage}{Res.GetResource("Res_DailyMovingAverage", WordsType.FirstUpper | WordsType.Plural)}");
            }
            WHelper.Log(Const.LogLevel.Info, $"{nameof(GetClosePriceSum)}:{symbol},{referencePrice}");
            return referencePrice;
        }

        /// <summary>
        /// Subscribes to the symbol's market data and waits until the view model has a Jrkp value.
        /// If the value is already present, the subscription is released at once without waiting.
        /// Cancellation ends the wait the same way a refresh does, and ThrowIfCancellationRequested
        /// then turns it into OperationCanceledException.
        /// </summary>
        public static async Task<CommonMDViewModel> RegCommonMDViewModelOnce(string symbol, CancellationToken token)
        {
            //测试验证过 这里卡死 可以cancel 释放资源
            var comMd = CATSCommonMDAdapter.SubCommonMD(symbol);
            var tcs = new TaskCompletionSource<object>();
            EventHandler handler = null;
            // Completes the wait, releases the subscription and removes itself from the refresh
            // event; errors inside it are swallowed.
            handler = (sender, e) =>
            {
                try
                {
                    tcs.TrySetResult(null);
                    var vm = (CommonMDViewModel)sender;
                    CATSCommonMDAdapter.UnSubCommonMD(vm);
                    vm.UnRegisterWeakRefreshEvent(handler);
                }
                catch (Exception)
                {
                }
            };

            //这个放心 取消了不会唤醒
            token.Register(() =>
            {
                // Cancellation reuses the handler, so cleanup and the end of the wait go through
                // one path.
                handler.Invoke(comMd, default);
            });
            // The handler is registered before Jrkp is read, so a refresh arriving after the check
            // is not missed.
            comMd.RegisterWeakRefreshEvent(handler);
            if (comMd.Jrkp is null)
            {
                await tcs.Task;
            }
            else
            {
                CATSCommonMDAdapter.UnSubCommonMD(comMd);
            }
            // Reached after a refresh, after cancellation, or without waiting; it throws only when
            // the token has been cancelled.
            token.ThrowIfCancellationRequested();
            return comMd;
        }

        /// <summary>
        /// 正在弃用的方法
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static async Task<BasicMDViewModel> RegBasicMDViewModelOnce(string symbol, CancellationToken token)
        {
            // Same pattern as RegCommonMDViewModelOnce for the snapshot adapter, waiting on Zjcj
            // instead of Jrkp.
            var comMd = CATSMDSnapshotAdapter.SubCommonMD(symbol);
            var tcs = new TaskCompletionSource<object>();
            EventHandler handler = null;
            handler = (sender, e) =>
            {
                try
                {
                    tcs.TrySetResult(null);
                    var vm = (BasicMDViewModel)sender;
                    CATSMDSnapshotAdapter.UnSubCommonMD(vm);
                    vm.UnRegisterWeakRefreshEvent(handler);
                }
                catch (Exception)
                {
                }
            };
            token.Register(() =>
            {
                handler.Invoke(comMd, default);
            });
            comMd.RegisterWeakRefreshEvent(handler);
            if (comMd.Zjcj is null)
            {
                await tcs.Task;
            }
            else
            {
                CATSMDSnapshotAdapter.UnSubCommonMD(comMd);
            }
            token.ThrowIfCancellationRequested();
            return comMd;
        }

        /// <summary>
        /// 递归获取元素及DataContext
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="elem"></param>
        /// <returns></returns>
        public static Tuple<FrameworkElement, T> FindElementDataContext<T>(this UIElement elem) where T : class
        {
            T obj = null;
            //命中测试
            Point ptMousePosition = Mouse.GetPosition(elem);
            // The filter skips elements whose DataContext is not a T but still visits their
            // children, so only elements carrying a T reach the result callback.
            HitTestFilterCallback htFilter = new HitTestFilterCallback(p =>
            {
                if ((p as FrameworkElement)?.DataContext is T)
                {
                    return HitTestFilterBehavior.Continue;
                }
                return HitTestFilterBehavior.ContinueSkipSelf;
            });
            FrameworkElement element = null;
            // The first reported hit with a T DataContext ends the test and supplies both the
            // element and its data.
            HitTestResultCallback htResult = new HitTestResultCallback(result =>
            {
                var p = result.VisualHit as FrameworkElement;
                if (p?.DataContext is T t)
                {
                    obj = t;
                    element = p;
                    return HitTestResultBehavior.Stop;
                }
                return HitTestResultBehavior.Continue;
            });
            PointHitTestParameters hitParameter = new PointHitTestParameters(ptMousePosition);
            VisualTreeHelper.HitTest(elem, htFilter, htResult, hitParameter);

            // No match throws, with the type name as the message.
            if (element is null)
            {
                throw new Exception($"{typeof(T)}");
            }
            return Tuple.Create<FrameworkElement, T>(element, obj);
        }

        /// <summary>
        /// Removes obj.Handler the same way Subscript attached it: a direct registration when
        /// IsCallDirect is true, a weak refresh registration otherwise. Nothing happens without
        /// both a view model and a handler.
        /// </summary>
        public static void UnRegisterEvent(this IBasicMDViewModel obj)
        {
            var vm = obj.MDViewModel;
            if (vm != null && obj.Handler != null)
            {
                if (obj.IsCallDirect)
                {
                    vm.UnRegisterEvent(obj.Handler);
                }
                else
                {
                    vm.UnRegisterWeakRefreshEvent(obj.Handler);
                }
            }
        }

        /// <summary>
        /// Detaches the handler before releasing the snapshot subscription; MDViewModel itself
        /// stays set.
        /// </summary>
        public static void UnSubscript(this IBasicMDViewModel obj)
        {
            var vm = obj.MDViewModel;
            if (vm != null)
            {
                obj.UnRegisterEvent();
                CATSMDSnapshotAdapter.UnSubCommonMD(vm);
            }
        }

        //在必要时再调用 比如多次订阅 可以启动此js 更新其他非订阅的元素的样式
        //在这个方法中 last = MDViewModel 的值没变 
        public static void Subscript(this IBasicMDViewModel obj, string name, bool subMd = true)
        {
            //obj.MDViewModel 可能为null 比如 订阅合约描述 但是行情一直停滞 CATSMDSnapshotAdapter.SubCommonMD(result)会引起异常
            if (subMd && obj.MDViewModel?.SymbolFull == name)
            {
                // With subMd set and the view model already on this symbol, the call returns, so
                // the same name is not subscribed twice.
                return;
            }
            // An empty name changes nothing. With subMd false no subscription is made and the
            // handler is attached to whatever MDViewModel already holds, which is how Subscripts
            // wires each item after assigning its batch result.
            if (!string.IsNullOrEmpty(name))
            {
                if (subMd)
                {
                    obj.MDViewModel = CATSMDSnapshotAdapter.SubCommonMD(name);
                }
                if (obj.Handler != null)
                {
                    if (obj.IsCallDirect)
                    {
                        obj.MDViewModel?.RegisterEvent(obj.Handler);
                    }
                    else
                    {
                        obj.MDViewModel?.RegisterWeakRefreshEvent(obj.Handler);
                    }
                }
            }
        }

        /// <summary>
        /// 订阅 合约描述 并且订阅 -1 标识行情停滞
        /// </summary>
        /// <param name="obj"></param>
        public static void Subscript(this ISymbolMD obj, bool subMd = true)
        {
            // Uses the object's own Symbol as the name.
            Subscript(obj, obj.Symbol, subMd);
        }
        /// <summary>
        /// Subscribes the order book first and then the snapshot data for the same items.
        /// </summary>
        public static void Subscripts(this IEnumerable<BidAskBookMd> obj)
        {
            SubscriptsBidAskBookMd(obj);
            Subscripts((IEnumerable<ISymbolMD>)obj);
        }
        /// <summary>
        /// Materializes the sequence once, so the batch request and the pairing loop see the same
        /// items. The batch must return one book per symbol in request order; a count or symbol
        /// mismatch throws, and books assigned before a mismatch stay assigned.
        /// </summary>
        public static void SubscriptsBidAskBookMd(this IEnumerable<BidAskBookMd> obj)
        {
            var items = (obj as IList<BidAskBookMd> ?? obj.ToList());
            var list = CATSQueryMDAdapter.BatchSubBidAsk(items.Select(p => p.Symbol).ToList());
            if (items.Count != list.Count)
            {
                throw new Exception($"SubscriptsBidAskBookMd error:items:{items.Count} != BatchSub:{list.Count}");
            }
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var bidAskBook = list[i];
                if (item.Symbol != bidAskBook.SymbolFull)
                {
                    throw new Exception(item.Symbol + " != " + bidAskBook.SymbolFull);
                }
                item.BidAskBook = bidAskBook;
            }
        }
        /// <summary>
        /// Passes each item's BidAskBook to one batch call, null for items that never received one.
        /// </summary>
        public static void UnSubscriptsBidAskBookMd(this IEnumerable<BidAskBookMd> items)
        {
            CATSQueryMDAdapter.BatchUnSubBidAsk(items.Select(p => p.BidAskBook).ToList());
        }
        /// <summary>
        /// Releases the books first and then the snapshot data and handlers, the reverse of
        /// Subscripts.
        /// </summary>
        public static void UnSubscripts(this IEnumerable<BidAskBookMd> items)
        {
            items.UnSubscriptsBidAskBookMd();
            Helpers.UnSubscripts((IEnumerable<ISymbolMD>)items);
        }
        /// <summary>
        /// 本方法经过测试 会警示数据量
        /// </summary>
        /// <param name="obj"></param>
        public static void Subscripts(this IEnumerable<ISymbolMD> obj)
        {
            // Same batch-and-pair rule as SubscriptsBidAskBookMd. After each view model is
            // assigned, Subscript(false) only attaches the handler, since the subscription already
            // exists.
            var items = (obj as IList<ISymbolMD> ?? obj.ToList());
            var list = CATSMDSnapshotAdapter.BatchSubCommonMD(items.Select(p => p.Symbol).ToList());
            if (items.Count != list.Count)
            {
                throw new Exception($"BatchSubCommonMD error:items:{items.Count} != BatchSub:{list.Count}");
            }
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var md = list[i];
                if (item.Symbol != md.SymbolFull)
                {
                    throw new Exception(item.Symbol + " != " + md.SymbolFull);
                }
                item.MDViewModel = md;
                item.Subscript(false);
            }
        }

        /// <summary>
        /// Releases all snapshot subscriptions in one batch, then detaches each handler;
        /// MDViewModel stays set on the items.
        /// </summary>
        public static void UnSubscripts(this IEnumerable<ISymbolMD> items)
        {
            CATSMDSnapshotAdapter.BatchUnSubCommonMD(items.Select(p => p.MDViewModel).ToList());
            foreach (var p in items)
            {
                p.UnRegisterEvent();
            }
        }
        /// <summary>
        /// Splits the sequence into arrays of size elements in one lazy pass, so five items with
        /// size 2 give [a, b], [c, d], [e]. Being an iterator, it checks its arguments only when
        /// enumeration begins.
        /// </summary>
        public static IEnumerable<T[]> SliceEx<T>(this IEnumerable<T> source, int size)
        {
            #region [ Argument Check ]
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (size < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(size));
            }
            #endregion

            using (var iter = source.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    T[] buff = new T[size];
                    buff[0] = iter.Current;
                    int i = 1;
                    for (; i < size && iter.MoveNext(); i++)
                    {
                        buff[i] = iter.Current;
                    }
                    if (i < size)
                    {
                        // Only the final chunk can be short; it is trimmed so that no
                        // default-filled slots are returned.
                        Array.Resize(ref buff, i);
                    }
                    yield return buff;
                }
            }
        }
        /// <summary>
        /// Forces all chunks into one jagged array.
        /// </summary>
        public static T[][] Slice2DimensionEx<T>(this IEnumerable<T> source, int size)
        {
            return source.SliceEx<T>(size).ToArray<T[]>();
        }

        /// <summary>
        /// An empty array counts as finished. Otherwise the result is true only when every task
        /// ends within the time, and a faulted or cancelled task makes WaitAll throw
        /// AggregateException.
        /// </summary>
        public static bool Wait(this Task[] task, int milliseconds)
        {
            if (task.Length == 0)
            {
                return true;
            }
            return Task.WaitAll(task, milliseconds);
        }

        /// <summary>
        /// Turns a timeout into an exception carrying the order-server error text.
        /// </summary>
        public static void WaitCatsOrderServer(this Task[] task, int milliseconds)
        {
            if (!task.Wait(milliseconds))
            {
                throw new Exception(ConstParam.OrderServerError);
            }
        }

        /// <summary>
        /// Registers lockObject as the lock WPF bindings take when reading the collection, so it
        /// can be changed from other threads while that lock is held. The registration goes through
        /// Application.Current.TryInvoke, and a null collection is ignored.
        /// </summary>
        public static void EnableCollectionSynchronization<T>(this IEnumerable<T> collection, object lockObject)
        {
            if (collection is null)
            {
                return;
            }
            Application.Current.TryInvoke(() =>
            {
                BindingOperations.EnableCollectionSynchronization(collection, lockObject);
            });
        }

        /// <summary>
        /// Uses the collection itself as the lock object, so writers must lock on the collection.
        /// </summary>
        public static void EnableCollectionSynchronization<T>(this IEnumerable<T> collection)
        {
            collection.EnableCollectionSynchronization(collection);
        }

        /// <summary>
        /// True when there are no values, or when any value is null or
        /// DependencyProperty.UnsetValue, the placeholder WPF passes for a binding that has no
        /// value yet.
        /// </summary>
        public static bool IsDirtyMultiValues<T>(this IList<T> values)
        {
            return values == null || values.Count == 0 || values.Any(p => p is null || p.Equals(DependencyProperty.UnsetValue));
        }

        public static bool IsNaNOrInfinityDouble(this double v)
        {
            // True for NaN and for positive and negative infinity.
            return double.IsInfinity(v) || double.IsNaN(v) || double.IsNegativeInfinity(v) || double.IsPositiveInfinity(v);
        }

        public static double NaNOrInfinityDoubleTo0(this double v)
        {
            return v.IsNaNOrInfinityDouble() ? 0 : v;
        }

        public static bool IsNullNaNOrInfinityDouble(this double? v)
        {
            return v is null || v.Value.IsNaNOrInfinityDouble();
        }

        /// <summary>
        /// Natural here means strictly positive, so 0 is false. The double forms also reject NaN
        /// and infinities but accept fractions, so 0.5 counts as natural.
        /// </summary>
        public static bool IsNatural(this long v) => v > 0;

        public static bool IsNatural(this long? v) => v.HasValue && v > 0;

        public static bool IsNatural(this int v) => v > 0;

        public static bool IsNatural(this double v) => !v.IsNaNOrInfinityDouble() && v > 0;

        public static bool IsNatural(this double? v) => !v.IsNullNaNOrInfinityDouble() && v > 0;

        /// <summary>
        /// Rounds to two decimals with Math.Round's to-even rule, so 1.125 gives 1.12.
        /// </summary>
        public static double RoundPrice(this double v) => Math.Round(v, 2);

        /// <summary>
        /// Replaces every sort key inside one deferred refresh, so the view re-sorts only once when
        /// the using block ends. Each key is also a live-sorting property, so with isLiveSorting
        /// true rows move when those properties change.
        /// </summary>
        public static void Sort(this ListCollectionView view, bool isLiveSorting, params KeyValuePair<string, ListSortDirection>[] sorted)
        {
            using (view.DeferRefresh())
            {
                view.SortDescriptions.Clear();
                view.LiveSortingProperties.Clear();
                foreach (var p in sorted)
                {
                    view.SortDescriptions.Add(new SortDescription(p.Key, p.Value));
                    view.LiveSortingProperties.Add(p.Key);
                }
                view.IsLiveSorting = isLiveSorting;
            }
        }

        /// <summary>
        /// Returns the direction for a column given its previous direction, which is null when the
        /// column was not sorted before.
        /// </summary>
        public delegate ListSortDirection ChangeSortDirectionDelegate(string name, ListSortDirection? old);

        /// <summary>
        /// Live sorting defaults to on.
        /// </summary>
        public static void Sort(this ListCollectionView view, ChangeSortDirectionDelegate action, params string[] names)
        {
            view.Sort(action, true, names);
        }

        /// <summary>
        /// Passes each named column's previous direction to action; an action that flips the
        /// direction and starts null columns at Ascending toggles a column on each call. Columns
        /// not named are dropped from the sort, and duplicate property names among the existing
        /// descriptions make ToDictionary throw.
        /// </summary>
        public static void Sort(this ListCollectionView view, ChangeSortDirectionDelegate action, bool isLiveSorting, params string[] names)
        {
            using (view.DeferRefresh())
            {
                var list = view.SortDescriptions.ToDictionary(p => p.PropertyName, p => p);
                view.SortDescriptions.Clear();
                view.LiveSortingProperties.Clear();
                foreach (var p in names)
                {
                    ListSortDirection? direction = null;
                    if (list.TryGetValue(p, out var order))
                    {
                        direction = order.Direction;
                    }
                    view.SortDescriptions.Add(new SortDescription(p, action(p, direction)));
                    view.LiveSortingProperties.Add(p);
                }
                view.IsLiveSorting = isLiveSorting;
            }
        }

        public static void ClearSort(this ListCollectionView view)
        {
            using (view.DeferRefresh())
            {
                view.SortDescriptions.Clear();
                view.LiveSortingProperties.Clear();
            }
        }

        /// <summary>
        /// Adds data at the end, or at the front in reverse order since each item goes to index 0.
        /// It then trims to max from the opposite end: from the front when appending, from the back
        /// when prepending. Example: [1, 2, 3] with max 3 and 4 appended gives [2, 3, 4]. With
        /// stopWhenMaximum, nothing is added once Count already exceeds max; at exactly max the
        /// items are still added and then trimmed.
        /// </summary>
        public static void AddTo<T>(this Collection<T> items, IEnumerable<T> data, int? max = null, bool isAddEnd = true, bool stopWhenMaximum = false)
        {
            if (stopWhenMaximum)
            {
                if (max is null)
                {
                    throw new Exception($"{nameof(stopWhenMaximum)} && {nameof(max)} == null");
                }
                if (items.Count > max.Value)
                {
                    return;
                }
            }

            foreach (var p in data)
            {
                if (isAddEnd)
                {
                    items.Add(p);
                }
                else
                {
                    items.Insert(0, p);
                }
            }
            if (max is object)
            {
                while (items.Count > max)
                {
                    items.Remove(isAddEnd ? items.First() : items.Last());
                }
            }
        }

        public static void AddTo<T>(this Collection<T> items, T obj, int? max = null, bool isAddEnd = true, bool stopWhenMaximum = false)
        {
            // Wraps the single item so that both overloads share the same trimming rules.
            AddTo(items, Enumerable.Repeat(obj, 1), max, isAddEnd, stopWhenMaximum);
        }

        /// <summary>
        /// Runs the action on a new single-threaded-apartment thread, which clipboard, OLE and WPF
        /// UI objects require. Completion or the exception is reported through the returned task.
        /// The thread is a foreground thread, so it keeps the process alive until the action
        /// returns.
        /// </summary>
        public static Task StartSTATask(Action action)
        {
            var taskCompletionSource = new TaskCompletionSource<object>();
            var thread = new Thread(() =>
            {
                try
                {
                    action();
                    taskCompletionSource.SetResult(null);
                }
                catch (Exception exc)
                {
                    taskCompletionSource.SetException(exc);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return taskCompletionSource.Task;
        }

        public static Task<TResult> StartSTATask<TResult>(Func<TResult> function)
        {
            var taskCompletionSource = new TaskCompletionSource<TResult>();
            var thread = new Thread(() =>
            {
                try
                {
                    taskCompletionSource.SetResult(function());
                }
                catch (Exception exc)
                {
                    taskCompletionSource.SetException(exc);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Resolves name against dir to a full path and makes sure its directory exists: the parent
        /// directory when isFile is true, the path itself otherwise. For example, dir C:\data with
        /// ..\logs\a.txt gives C:\logs\a.txt and creates C:\logs.
        /// </summary>
        public static string GetRelativePath(string dir, string name, bool isFile)
        {
            return Path.GetFullPath(Path.Combine(dir, name)).TryCreateDir(isFile);
        }

        public static DirectoryInfo GetRelativeDirectoryInfo(string dir, string path)
        {
            return new DirectoryInfo(GetRelativePath(dir, path, false));
        }

        public static DirectoryInfo GetRelativeDirectoryInfo(this DirectoryInfo dirInfo, string path)
        {
            return GetRelativeDirectoryInfo(dirInfo.FullName, path);
        }

        public static string GetRelativeFile(this DirectoryInfo dir, string name)
        {
            return GetRelativePath(dir.FullName, name, true);
        }

        public static string GetRelativeFile(string dir, string name)
        {
            return GetRelativePath(dir, name, true);
        }

        /// <summary>
        /// Combines the drive root of dir with path, ignoring dir's folders, and creates the
        /// directory; dir D:\app\bin with path logs gives D:\logs.
        /// </summary>
        public static DirectoryInfo GetRelativeRootDirectoryInfo(string dir, string path)
        {
            var dirInfo = new DirectoryInfo(Path.Combine(Path.GetPathRoot(dir), path));
            dirInfo.Create();
            return dirInfo;
        }

        /// <summary>
        /// Equal references or two nulls match and a single null never matches; only two distinct
        /// non-null strings reach func.
        /// </summary>
        private static bool Equals(string p, string p1, Func<string, string, bool> func)
        {
            var r = false;
            if (p == p1)
            {
                r = true;
            }
            else if (p is null || p1 is null)
            {
                r = false;
            }
            else
            {
                r = func(p, p1);
            }
            return r;
        }

        /// <summary>
        /// Ordinal, culture-independent comparison ignoring case, so "abc" equals "ABC".
        /// </summary>
        public static bool EqualsByIgnoreCaseEx(this string p, string p1)
        {
            return Equals(p, p1, (pp, pp1) => string.Compare(pp, pp1, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Read by GetHideType to choose between Visibility.Hidden and Visibility.Collapsed.
        /// </summary>
        public enum HideType
        {
            Hidden = 0,
            Collapsed = 1,
        }
    }
}
