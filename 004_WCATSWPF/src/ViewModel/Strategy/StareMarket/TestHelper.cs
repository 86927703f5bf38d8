/*
 * Static helpers that act on whatever view model is bound beneath a given UI element. On a machine
 * whose name matches IsPc, they fill strategy parameter objects with fixed or random values;
 * elsewhere those objects are left alone. Other helpers log in with a preset account or push a
 * hand-entered price into a buy or sell instance as synthetic market data, usually through a modal
 * DoubleTestWindow or MdTestWindow. ShowAutomaticTagging builds a tab-title path and tags the CJK
 * text on a window. Shared state is the isLogin toggle used by Unlogin and the regexCn pattern
 * used by IsMatchCnText and the tagging filter.
 */
using CATSBizManager_CSharp;
using PaaSLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy;
using WCATSWPF.ViewModel.Strategy.StareMarket.ScreenWordPickingNS;
using WCATSWPF.ViewModel.Strategy.StareMarket.Test;
using AttackBuyingNS = WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackBuyingNS;
using AttackSellingNS = WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.AttackSellingNS;
using BasketBuyingNS = WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BasketBuyingNS;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// 窗口辅助器
    /// </summary>
    public static class TestHelper
    {
        private static ComprehensiveStrategyViewModel? _cs;

        /// <summary>
        /// 对象初始化
        /// </summary>
        public static void InitStareBuyMarketViewModel(StareMarketBuyParam obj)
        {
            var random = new Random(Guid.NewGuid().GetHashCode());

            // The values below are written straight into obj.Param, so whatever is bound to that
            // object sees them.
            var param = obj.Param;

            // Only the symbol and the single-order asset proportion are set, both to fixed values;
            // nothing here is random.
            param.Symbol = "600016.SH";
            param.ProportionOfSingleNoteAssets = 0.01;
        }

        /// <summary>
        /// 超过指定时间自动关闭程序
        /// </summary>
        public static void TryOver()
        {
            // Compares the local time of day against 15:00. For example, 15:00:01 throws and
            // 14:59:59 returns; exactly 15:00:00.000 also returns because the test is strict.
            if (DateTime.Now.TimeOfDay > TimeSpan.FromHours(15))
            {
                throw new Exception("over!");
            }
        }

        /// <summary>
        /// 是否是开发测试电脑
        /// </summary>
        public static bool IsPc => new string[] { "dev-pc.example" }.Contains(Environment.MachineName);

        /// <summary>
        /// UI测试
        /// </summary>
        public static void UiTest(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Looks for a StepBase bound under the window and reschedules it. Returns true once a step
        /// is found; returns false if none is found or anything throws.
        /// </summary>
        private static bool TryAddAutoSellT1(Window window)
        {
            try
            {
                // FindElementDataContext returns a pair: Item1 is the element and Item2 is its
                // data context. Only the data context is used here.
                var step = window.FindElementDataContext<StepBase>().Item2;

                if (step != null)
                {
                    // Moves the step five seconds ahead, so a step handled at 10:00:00 gets
                    // 10:00:05.
                    step.Time = DateTime.Now.AddSeconds(5);

                    // The splash text is the localized Description of the step type plus the new
                    // time, shown for 1500 ms.
                    DlgHelper.ShowSplashTimeOut($"{step.Type.GetCustomAttributeDescriptionEx().GetResource()}:{step.Time}", 1500, true, true);

                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static void ShowAutomaticTagging(Window? elem, bool isShowUi, bool isSkipScroll)
        {
            // When the dialog is wanted, any open AutomaticTaggingView is closed first so only the
            // new one remains; a failed close is ignored.
            if (isShowUi)
            {
                try
                {
                    WPFHelper.CloseAppWindow<AutomaticTaggingView>();
                }
                catch (Exception)
                {
                }
            }

            // tree collects breadcrumb titles that are later passed to Init together with the
            // tagged texts.
            var tree = new List<string>();

            try
            {
                var win = Application.Current.MainWindow;

                win.TryInvoke(() =>
                {
                    var p = Mouse.GetPosition(win);

                    // Walks the TabControls above whatever is under the mouse and concatenates
                    // every text in each selected tab. isCnNeed is false here, so non-CJK text is
                    // kept too. If nothing is hit, HitTest returns null, the resulting exception
                    // is swallowed below, and tree keeps what it already has.
                    foreach (var tc in VisualTreeHelper.HitTest(win, p).VisualHit.EnumerateParent<TabControl>(null).Select(p => p).ToArray())
                    {
                        var selected = tc.GetSelectedGeneratorItem<TabItem>();

                        if (selected != null)
                        {
                            var titles = GetChildrenText(selected, false);

                            if (titles.Count > 0)
                            {
                                tree.Add(string.Concat(titles));
                            }
                        }
                    }

                    // When the element is a separate window, its title goes to the front of the
                    // path.
                    if (win != elem)
                    {
                        tree.Insert(0, elem.Title);
                    }
                });
            }
            catch (Exception)
            {
            }

            try
            {
                // Reads the private static _Singleton field through reflection, so Singleton is
                // only read when the field already holds an instance. If the field is absent,
                // GetField returns null and the catch absorbs the failure.
                if (typeof(MainWindowViewModel).GetField("_Singleton", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.GetField).GetValue(null) != null)
                {
                    tree.Add(MainWindowViewModel.Singleton.CurrentContentTitle);

                    // Appends the current content title and then flips the whole list. For
                    // example, [winTitle, tabA, tabB] becomes [content, tabB, tabA, winTitle].
                    // Without a singleton the list keeps its collected order.
                    tree.Reverse();
                }
            }
            catch (Exception)
            {
            }

            // hs lives across all filter callbacks, so each distinct text is tagged at most once
            // per call.
            var hs = new HashSet<string>();

            // The filter returns true to tag a text block. A text equal to the account's client
            // name is made invisible and skipped. Otherwise only the first occurrence of a text
            // containing CJK is accepted.
            var tabtexts = AutomaticTaggingAdorner.AutomaticTagging(elem, true, isSkipScroll, (tb, text) =>
            {
                try
                {
                    //过滤账户号以及对应account name
                    if (CATSAccountInfoAdapter.GetCATSAccountInfo().ClientName == text)
                    {
                        tb.Opacity = 0;
                        return false;
                    }
                }
                catch (Exception)
                {
                }

                // For example, "买入" seen twice is tagged only the first time, and "ABC" is never
                // tagged.
                if (!hs.Contains(text) && regexCn.IsMatch(text))
                {
                    hs.Add(text);
                    return true;
                }
                else
                {
                    return false;
                }
            }, (p, s) =>
            {
                //突出文本在当前行的右边而不是左边
                try
                {
                    // This first block returns true unless something throws before the return, so
                    // the DataGrid block below runs only after such a failure.
                    var tabitem = p.AdornedElement.FindParentEx<TabItem>(null);

                    p.TypeDirect = AutomaticTaggingAdorner.LocationType.R;
                    p.InvalidateVisual();

                    return true;
                }
                catch (Exception)
                {
                }

                try
                {
                    var dg = p.AdornedElement.FindParentEx<DataGrid>(null);

                    if (dg != null)
                    {
                        // Auto-sizes the first column of the enclosing grid.
                        dg.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
                    }

                    var head = p.AdornedElement.FindParentEx<DataGridColumnHeader>(null);
                    // If no header parent exists, head is null and VisualTreeHelper.GetParent
                    // throws; the catch then falls through to the final return. Every path of this
                    // callback returns true.
                    var panel = VisualTreeHelper.GetParent(head) as Panel;
                    // Only the first header in its panel is switched to right-side placement.
                    if (panel != null && panel.Children.IndexOf(head) == 0)
                    {
                        p.TypeDirect = AutomaticTaggingAdorner.LocationType.R;
                        p.InvalidateVisual();
                    }

                    return true;
                }
                catch (Exception)
                {
                }

                return true;
            });

            if (isShowUi)
            {
                // The non-modal dialog receives the element, the tagged texts and the path.
                var dlg = new AutomaticTaggingView();

                dlg.ViewModel.Init(elem, tabtexts, tree);

                dlg.Show();
            }
            else
            {
                // Without UI, the same Init runs on a detached view model, whose result is saved
                // and reported in a splash.
                var vm = new AutomaticTaggingViewModel();

                vm.Init(elem, tabtexts, tree);

                if (string.IsNullOrEmpty(vm.Param.Name))
                {
                    // When Init left no name, the ToString of the first descendant that has a
                    // DataContext is used.
                    foreach (var item in elem.GetChildrenEx<FrameworkElement>(null))
                    {
                        if (item.DataContext != null)
                        {
                            vm.Param.Name = item.DataContext.ToString();
                            break;
                        }
                    }
                }

                var str = vm.Save(false);

                DlgHelper.ShowSplashTimeOut(str, 1500, true, true);
            }
        }

        /// <summary>
        /// 获取孙级中的文本
        /// </summary>
        public static List<string> GetChildrenText(this DependencyObject obj, bool isCnNeed = true)
        {
            // Returns the visual text of every text-type FrameworkElement below obj, in the order
            // GetChildrenEx yields them. By default only texts containing CJK are kept.
            var res = new List<string>();

            // ToList takes a snapshot of the descendants before any text is read.
            foreach (var item in obj.GetChildrenEx<FrameworkElement>(null).ToList())
            {
                if (item.IsTextType())
                {
                    var text = item.GetVisualText();

                    // Equivalent to !isCnNeed || text.IsMatchCnText().
                    if (!isCnNeed || (isCnNeed && text.IsMatchCnText()))
                    {
                        res.Add(text);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// 文本是否包含中文
        /// </summary>
        public static bool IsMatchCnText(this string text)
        {
            // Null or empty text gives false. Otherwise any CJK run anywhere counts, so "abc中" is
            // true and "abc" is false.
            return !string.IsNullOrEmpty(text) && regexCn.IsMatch(text);
        }

        /// <summary>
        /// Finds a LoginViewModel under the element and sets a preset account. Returns true
        /// whenever the view model is found, even when the auto-submit branch is skipped.
        /// </summary>
        private static bool TryLogin(UIElement elem)
        {
            try
            {
                var login = elem.FindElementDataContext<LoginViewModel>().Item2;
                if (login != null)
                {
                    login.Account = "100001";

                    // Credentials are filled and submitted only when the updater section is not
                    // the production one.
                    if (!UpdaterLauncher.IsProduceUpdateSection(UpdaterLauncher.GetUpdaterSection()))
                    {
                        // The adapter's non-public instance ViewModel property is read through
                        // reflection. Password and SecurityCode are set on that object, and
                        // SecurityCode is copied from SecurityCodeCorrect.
                        var viewModel = login.Adapter.GetType().GetProperty("ViewModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(login.Adapter, null) as LoginViewModel;

                        viewModel.Password = "<password>";
                        viewModel.SecurityCode = viewModel.SecurityCodeCorrect;

                        // The operator command runs only when CanOperate accepts the filled
                        // fields.
                        if (viewModel.CanOperate())
                        {
                            login.Adapter.OperatorCommand.Execute(null);
                        }
                    }

                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Sets a second preset account and runs the adapter's quick-input command instead of
        /// filling fields directly.
        /// </summary>
        private static bool TryLogin2(UIElement elem)
        {
            try
            {
                var login = elem.FindElementDataContext<LoginViewModel>().Item2;
                if (login != null)
                {
                    login.Account = "100002";

                    login.Adapter.QuickInputLoginInfor.Execute(null);

                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool TrySellInstancePrice(UIElement elem)
        {
            try
            {
                var p1 = elem.FindElementDataContext<SellInstance>();

                if (p1.Item2 is { } instan)
                {
                    // The owning SellViewModel is found by climbing from the bound element to the
                    // nearest StareMarketCategoryViewModel.
                    var vm = p1.Item1.FindParentDataContextEx<StareMarketCategoryViewModel>(null)?.SellViewModel;

                    if (vm == null) { return false; }

                    // Flattens every session entry's Instances and picks the first entry whose
                    // instance is == the one found. Item1 is the parent entry and Item2 is the
                    // instance.
                    var tuple = vm.Session?.Instances.SelectMany((p) => p.Instances, (p, p1) => new { p, p1 }).Where(a => a.p1 == instan)
                        .Select(a => Tuple.Create(a.p, a.p1)).FirstOrDefault();

                    if (tuple == null) { return false; }

                    var dlg = new DoubleTestWindow();

                    dlg.Title = "Res_LatestPrice";
                    dlg.Loaded += (a, b) =>
                    {
                        try
                        {
                            // Prefills the dialog with the cost price. A null CostPrice makes
                            // .Value throw, the catch absorbs it, and the field keeps its default.
                            dlg.ViewModel.Value = instan.Position.CostPrice!.Value;
                        }
                        catch (Exception)
                        {
                        }
                    };

                    // ShowDialog returns bool?, and true.Equals(null) is false, so only an
                    // explicit OK continues.
                    if (true.Equals(dlg.ShowDialog()))
                    {
                        var random = new Random(Guid.NewGuid().GetHashCode());

                        // Feeds the parent entry a synthetic quote whose Zjcj and Cjjj both equal
                        // the entered value; for example, 10.5 gives 10.5 and 10.5.
                        tuple.Item1.OnHandle(new BasicMDViewModel(tuple.Item2.Position.SymbolFull)
                        {
                            Zjcj = new UIPrice(dlg.ViewModel.Value),
                            Cjjj = new UIPrice(dlg.ViewModel.Value),
                        }, EventArgs.Empty);

                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Does nothing off the IsPc machine. Random.Next excludes its upper bound, so
        /// BuyUpperLimit falls in 10..19 and BuyTotal in 100..199.
        /// </summary>
        internal static void InitParam(BasketBuyingNS.Param obj)
        {
            if (!IsPc)
            {
                return;
            }

            // Seeding from a new GUID keeps instances created in the same tick from producing
            // identical sequences.
            var random = new Random(Guid.NewGuid().GetHashCode());

            obj.PriceType = EnumHelper.GetEnumValues<BasketBuyingPriceType>().GetRandomItemEx(random);
            obj.BuyUpperLimit = random.Next(10, 20);
            obj.BuyTotal = random.Next(100, 200);
            obj.IncreaseUpperLimit = 10;
            obj.IncreaseLowerLimit = -10;
        }

        private static bool TryBuyInstance(UIElement elem)
        {
            try
            {
                var p1 = elem.FindElementDataContext<BuyInstance>();

                var item = p1.Item2;

                // Only instances not in the Ready state are handled, and a child is replaced by
                // its Parent when one exists.
                if (item != null && item.State != StrategyDbStatus.Ready)
                {
                    item = item.Parent ?? item;

                    // Closes every open DoubleTestWindow first, so only the new dialog remains;
                    // each failed close is ignored.
                    foreach (var win in Application.Current.Windows.OfType<DoubleTestWindow>().ToList())
                    {
                        try
                        {
                            win.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }

                    var dlg = new DoubleTestWindow();

                    dlg.Loaded += (a, b) =>
                    {
                        try
                        {
                            // If no session instance matches the InstanceId, First throws, the
                            // catch absorbs it, and the dialog opens without a prefilled value.
                            var inst = ViewModelLocator.StareMarket.BuyViewModel.Session.Instances.First(p => p.Instance.InstanceId == item.InstanceId);

                            var val = item.MDViewModel.Zjcj.Value;

                            // As a side effect of opening the dialog, a missing Average is set to
                            // the latest price.
                            if (!item.Average.HasValue)
                            {
                                item.Average = val;
                            }

                            dlg.ViewModel.Value = val;
                        }
                        catch (Exception)
                        {
                        }
                    };

                    if (true.Equals(dlg.ShowDialog()))
                    {
                        var price = dlg.ViewModel.Value;

                        // The lookup repeats after the dialog; if the instance is gone, First
                        // throws and the method returns false.
                        var inst = ViewModelLocator.StareMarket.BuyViewModel.Session.Instances.First(p => p.Instance.InstanceId == item.InstanceId);

                        var md = inst.Instance.MDViewModel;

                        // Uses the globally located BuyViewModel and its session, not a view model
                        // found from the element.
                        ViewModelLocator.StareMarket.BuyViewModel.OnMarket(ViewModelLocator.StareMarket.BuyViewModel.Session, inst, md, price);

                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static void TrySellTwoInstance(UIElement elem)
        {
            try
            {
                var p1 = elem.FindElementDataContext<SellInstance>();

                if (p1.Item2 is { } instan)
                {
                    var vm = p1.Item1.FindParentDataContextEx<StareMarketCategoryViewModel>(null)?.SellViewModel;

                    if (vm == null) { return; }

                    var tuple = vm.Session?.Instances.SelectMany((p) => p.Instances, (p, p1) => new { p, p1 }).Where(a => a.p1 == instan)
                        .Select(a => Tuple.Create(a.p, a.p1)).FirstOrDefault();

                    if (tuple == null) { return; }

                    var dlg = new DoubleTestWindow();

                    dlg.Title = "Res_TheStockPriceCrossesTheIntradayMovingAverageTwice";
                    dlg.Loaded += (a, b) =>
                    {
                        try
                        {
                            dlg.ViewModel.Value = instan.Position.CostPrice!.Value;
                        }
                        catch (Exception)
                        {
                        }
                    };

                    if (true.Equals(dlg.ShowDialog()))
                    {
                        var random = new Random(Guid.NewGuid().GetHashCode());

                        // Same lookup as TrySellInstancePrice, but Cjjj is the entered value plus
                        // 5; for example, 10 gives Zjcj 10 and Cjjj 15. Nothing reports success.
                        tuple.Item1.OnHandle(new BasicMDViewModel(tuple.Item2.Position.SymbolFull)
                        {
                            Zjcj = new UIPrice(dlg.ViewModel.Value),
                            Cjjj = new UIPrice(dlg.ViewModel.Value + 5),
                        }, EventArgs.Empty);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts true, so the first Unlogin call logs accounts in and the next one logs them out,
        /// alternating on later calls.
        /// </summary>
        private static bool isLogin = true;

        private static void Unlogin()
        {
            try
            {
                // Both branches loop over the accounts GetUnloginedAccounts returns. A failure on
                // one account is swallowed and the loop continues.
                foreach (var item in CATSAccountInfoAdapter.GetUnloginedAccounts())
                {
                    try
                    {
                        if (isLogin)
                        {
                            CATSAccountInfoAdapter.DoAccountLogin(item, "1", (retCode, msg) =>
                            {
                            });
                        }
                        else
                        {
                            // Clears the sub-account password and marks the account logged out.
                            // Refresh and the unlogin event fire only when the update returns 0.
                            CATSBizManager.GetInstance().GetCatsAcctManager().ClearSubAccPwd(CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, item.AcctType, item.Account);

                            if (CATSBizManager.GetInstance().GetCatsAcctManager().UpdateTradeAcctLoginStatus(item.AcctType, item.Account, false, item.SPCashStatus, null, "") == 0)
                            {
                                CATSAccountInfoAdapter.Refresh();
                                GlobalHelper.GetInstance().RaiseAccountUnloginedEvent(item);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // The flag flips only if enumerating the accounts did not throw.
                isLogin = !isLogin;
            }
            catch (Exception)
            {
            }
        }

        private static bool TryBuyLowSellHighInstance(UIElement elem)
        {
            try
            {
                var p1 = elem.FindElementDataContext<WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.Instance>();

                var instance = p1.Item2;

                if (instance != null)
                {
                    // Num starts at 1, and it is the number of synthetic quotes to send.
                    var dlg = new MdTestWindow();

                    dlg.Title = "Zjcj/Cjjj";

                    var vm = dlg.ViewModel;

                    vm.Num = 1;

                    dlg.Loaded += (a, b) =>
                    {
                        // Zjcj and Cjjj are prefilled in separate try blocks, so a failure on one
                        // still lets the other load.
                        try
                        {
                            vm.Value = instance.MDViewModel.Zjcj.Value;
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            vm.Cjjj = instance.MDViewModel.Cjjj.Value;
                        }
                        catch (Exception)
                        {
                        }
                    };

                    if (true.Equals(dlg.ShowDialog()))
                    {
                        // Sends the quotes on a thread-pool task one second apart, and returns
                        // true without waiting. For example, Num 3 sends three quotes over about
                        // three seconds. Num is read on every iteration.
                        Task.Run(() =>
                        {
                            for (int i = 0; i < vm.Num; i++)
                            {
                                instance.OnNotifyMD(new BasicMDViewModel(instance.MDViewModel.SymbolFull)
                                {
                                    Zjcj = new UIPrice(vm.Value),
                                    Cjjj = new UIPrice(vm.Cjjj),
                                });

                                Thread.Sleep(1000);
                            }
                        });

                        return true;
                    }


                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Leaves obj unchanged.
        /// </summary>
        internal static void InitAddParameterSettingViewModel(AddParameterSettingViewModel obj)
        {
        }

        /// <summary>
        /// Leaves obj unchanged.
        /// </summary>
        internal static void InitBuyLowSellHigh(BuyLowSellHigh obj)
        {
        }

        /// <summary>
        /// 买卖一体化，攻击性买入对象初始化
        /// </summary>
        internal static void InitParam1(AttackBuyingNS.Param param)
        {
            if (!IsPc)
            {
                return;
            }

            var random = new Random(Guid.NewGuid().GetHashCode());

            var values = EnumHelper.GetEnumValues<AttackPriceType>();

            var value = values.GetRandomItemEx(random);

            param.PriceType = value;
            param.UpThreshold = 10;
            // An integer 0..4 plus a fraction in [0,1), so 3 and 0.42 give 3.42. The other ranges
            // are 6..11 for CommissionInterval, -10..10 for PriceGoesDown and 6..10 for
            // PurchaseAmount.
            param.MaximumCallback = random.Next(0, 5) + random.NextDouble();
            param.CommissionInterval = random.Next(6, 12);
            param.PriceGoesDown = random.Next(-10, 11);
            param.PurchaseAmount = random.Next(6, 11);
            param.SingleAmount = 1;
        }

        /// <summary>
        /// 买卖一体化，攻击性卖出对象初始化
        /// </summary>
        internal static void InitParam2(AttackSellingNS.Param param)
        {
            if (!IsPc)
            {
                return;
            }

            var random = new Random(Guid.NewGuid().GetHashCode());

            var values = EnumHelper.GetEnumValues<AttackSellingNS.AttackPriceType>();

            var value = values.GetRandomItemEx(random);

            param.PriceType = value;
            // SellingRatio falls in 40..59, UpThreshold and MaximumCallback in [0,1),
            // CommissionInterval in 2..5 and PriceGoesDown in 0..9; the single transaction
            // quantity is fixed at 0.5.
            param.SellingRatio = random.Next(40, 60);
            param.UpThreshold = random.NextDouble();
            param.MaximumCallback = random.NextDouble();
            param.CommissionInterval = random.Next(2, 6);
            param.PriceGoesDown = random.Next(0, 10);
            param.SingleTransactionQty = 0.5;
        }

        /// <summary>
        /// Matches one or more characters from the CJK Unicode blocks, each optionally followed by
        /// one whitespace character, so "买 入" counts as a single run.
        /// </summary>
        private static Regex regexCn = WCATSWPF.Common.Helpers.GetRegex(@"((?:[\p{IsEnclosedCJKLettersandMonths}\p{IsCJKCompatibility}\p{IsCJKUnifiedIdeographsExtensionA}\p{IsCJKUnifiedIdeographs}\p{IsCJKCompatibilityIdeographs}\p{IsCJKCompatibilityForms}]\s?)+)");
    }
}
