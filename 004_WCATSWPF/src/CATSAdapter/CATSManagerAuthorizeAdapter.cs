/*
 * Bridges the CATS trading manager and the WPF view models for a manager's product authorizations.
 * The query and update methods start an asynchronous manager call with a T_CatsBizNotify handler.
 * That handler checks nRetCode, logs the outcome and uses the application dispatcher to hand
 * results or a localized error to the caller's callback on the UI thread. CopyViewModelList and
 * CopyAuthorizeList convert between the SDK ProductAuthorizedAccount and AuthorizeItemViewModel,
 * mapping status "1" to true and back. A CATSBizException thrown while starting a call is logged
 * and reported through the same callback path, and a null callback is skipped everywhere.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 管理者授权帐号适配器
    /// </summary>
    public class CATSManagerAuthorizeAdapter
    {
        /// <summary>
        /// 拷贝产品授权集合
        /// </summary>
        /// <param name="authorizeList"></param>
        /// <returns></returns>
        public static IEnumerable<AuthorizeItemViewModel> CopyViewModelList(IEnumerable<CATSBizManager_CSharp.ProductAuthorizedAccount> authorizeList)
        {
            // A null source gives null rather than an empty sequence, so callers must check before
            // enumerating.
            if (authorizeList == null)
            {
                return null;
            }

            // Select is deferred, so every enumeration builds new view model instances. Callers
            // materialize it with ToList so each item is created once. Only a status of exactly
            // "1" becomes true; any other value, null included, becomes false.
            return authorizeList.Select(item => new AuthorizeItemViewModel()
            {
                Catsacct = item.sCatsacct,
                ManagerId = item.sManagerId,
                ProductId = item.sProductId,
                ProductName = item.sProductName,
                Account = item.sAcct,
                Accttype = item.sAccttype,
                ClientName = item.sClientName,
                ErrorCode = item.sErrorCode,
                ErrorMsg = item.sErrorMsg,
                Status = (item.sStatus == "1" ? true : false)
            });
        }

        /// <summary>
        /// 拷贝产品授权集合
        /// </summary>
        /// <param name="ins"></param>
        /// <returns></returns>
        public static IEnumerable<ProductAuthorizedAccount> CopyAuthorizeList(IEnumerable<AuthorizeItemViewModel> ins)
        {
            // As with CopyViewModelList, a null input gives null rather than an empty sequence.
            if (ins == null)
            {
                return null;
            }

            // ToList snapshots the input items, but the projection itself stays deferred until the
            // result is enumerated. ErrorCode and ErrorMsg are not copied back, and Status
            // true/false becomes "1"/"0".
            return ins.ToList().Select(x => new ProductAuthorizedAccount()
            {
                sCatsacct = x.Catsacct,
                sProductId = x.ProductId,
                sProductName = x.ProductName,
                sManagerId = x.ManagerId,
                sAcct = x.Account,
                sAccttype = x.Accttype,
                sClientName = x.ClientName,
                sStatus = x.Status ? "1" : "0"
            });
        }

        /// <summary>
        /// 加载产品授权信息
        /// </summary>
        /// <param name="managerID"></param>
        /// <param name="outs"></param>
        /// <param name="callback"></param>
        public static void LoadAuthorize(string managerID, ObservableCollection<AuthorizeItemViewModel> outs, Action<bool, string> callback)
        {
            // With no target collection the query is never sent and the callback is never invoked.
            if (outs == null)
            {
                return;
            }

            // The try only covers exceptions thrown while issuing the query; the notify handler
            // runs later, outside this try.
            try
            {
                // Results are applied through the application dispatcher so that outs and the
                // callback are touched on the UI thread.
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryProductAuthorizedAccount(
                    managerID,
                    new T_CatsBizNotify<List<ProductAuthorizedAccount>>(x =>
                    {
                        if (x.nRetCode == 0)
                        {
                            // BeginInvoke is asynchronous, so LoadAuthorize has already returned
                            // by the time outs changes.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WHelper.AppendEventLog(Const.LogLevel.Info, Const.LogShowType.ConsoleEvent, "CATSManagerAuthorizeAdapter", "Query product authorization information succeeded", "Query product authorization information succeeded");

                                List<ProductAuthorizedAccount> retVal = x.retVal;

                                // outs is cleared and refilled only on success; on a failed query
                                // it keeps its previous contents.
                                outs.Clear();
                                // The list is materialized first so the scan inside ForEach sees
                                // the whole result, not only the items added so far.
                                List<AuthorizeItemViewModel> list = CopyViewModelList(retVal).ToList();
                                // The current CATS account is read once and compared against every
                                // returned item.
                                string catsAccount = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
                                list.ForEach(item =>
                                {
                                    // Items owned by other CATS accounts are always added; only
                                    // items of the current account can be skipped.
                                    if (item.Catsacct == catsAccount)
                                    {
                                        // An item of the current account is dropped when another
                                        // non-empty CATS account holds the same ProductId.
                                        // Example: {A:P1, B:P1, A:P2}, where A is current, yields
                                        // B:P1 and A:P2.
                                        var item2 = list.FirstOrDefault(y => y.Catsacct != catsAccount && !string.IsNullOrEmpty(y.Catsacct) && y.ProductId == item.ProductId);
                                        if (item2 != null)
                                        {
                                            // Returning from the lambda only skips this item;
                                            // ForEach continues with the next one.
                                            return;
                                        }
                                    }

                                    outs.Add(item);
                                });

                                /* 过滤掉非主账户中已授权的资金账户
                                 */
                                IEnumerable<ModelAccount> subAccts = CATSAccountInfoAdapter.GetAccountListCopy();

                                // An item stays only if some account in the copied list has the
                                // same AcctType and Account. Example: with accounts {(0,"1001")},
                                // an item (0,"1002") that passed the step above is removed here.
                                outs.RemoveAll(y => subAccts.FirstOrDefault(z => z.AcctType == y.Accttype && z.Account == y.Account) == null);

                                // The callback fires after both filtering steps, so it sees the
                                // final contents of outs.
                                if (callback != null)
                                {
                                    callback(true, string.Empty);
                                }
                            }), null);
                        }
                        else
                        {
                            // The failure is logged on the notify thread before dispatching, and
                            // outs is left untouched.
                            WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSManagerAuthorizeAdapter", "Failed to query product authorization information", "Failed to query product authorization information:{0}", x.sErrorMsg);

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (callback != null)
                                {
                                    // The message is the localized prefix followed directly by the
                                    // server's error text.
                                    callback(false, $"{ResourcesHelper.GetResource("Res_FailedToQueryProductAuthorizationInformation_ChaXunChanPinShouQuanXinXiShiBai")}{x.sErrorMsg}");
                                }
                            }), null);
                        }
                    }), 0);
            }
            catch (CATSBizException e)
            {
                // Two entries are written: a debug line and an alert entry for the console.
                WHelper.AppendEventLog(Const.LogLevel.Debug, "Failed to query product authorization information![{0}]", e.ErrorMsg);
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSManagerAuthorizeAdapter", "Failed to query product authorization information", "Failed to query product authorization information:{0}", e.ErrorMsg);

                // The exception path also goes through the dispatcher, so the callback runs on the
                // UI thread on every path.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (callback != null)
                    {
                        callback(false, $"{ResourcesHelper.GetResource("Res_FailedToQueryProductAuthorizationInformation_ChaXunChanPinShouQuanXinXiShiBai")}{e.ErrorMsg}");
                    }
                }), null);
            }
        }

        /// <summary>
        /// 更新产品授权
        /// </summary>
        /// <param name="ins"></param>
        /// <param name="callback"></param>
        public static void UpdateAuthorize(IEnumerable<AuthorizeItemViewModel> ins, Action<bool, List<AuthorizeItemViewModel>, string> callback)
        {
            // Null or empty input returns without a call and without invoking the callback.
            // Count() enumerates the input once, and CopyAuthorizeList enumerates it again.
            if (ins == null || ins.Count() == 0)
            {
                return;
            }

            try
            {
                // The view models are converted to SDK objects before the call, with status
                // flattened to "1"/"0".
                List<ProductAuthorizedAccount> authorizeList = CopyAuthorizeList(ins).ToList();

                // The server answers with a list of ProductAuthorizedAccount, which is converted
                // back for the callback.
                CATSBizManager.GetInstance().GetCatsTrdManager().SetProductAuthorizedAccountStatus(
                    authorizeList,
                    new T_CatsBizNotify<List<ProductAuthorizedAccount>>(x =>
                    {
                        if (x.nRetCode == 0)
                        {
                            // Success is logged on the notify thread, before the UI work is
                            // queued.
                            WHelper.AppendEventLog(Const.LogLevel.Info, Const.LogShowType.ConsoleEvent, "CATSManagerAuthorizeAdapter", "Successfully set product authorization information", "Successfully set product authorization information");

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (callback != null)
                                {
                                    // The callback receives fresh view models built from the
                                    // server's response, not the instances that were passed in.
                                    callback(true, CopyViewModelList(x.retVal).ToList(), string.Empty);
                                }
                            }), null);

                        }
                        else
                        {
                            WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSManagerAuthorizeAdapter", "Failed to set product license information", "Failed to set product license information:{0}", x.sErrorMsg);

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (callback != null)
                                {
                                    // On failure the list argument is null, and only the message
                                    // carries the details.
                                    callback(false, null, $"{ResourcesHelper.GetResource("Res_FailedToSetProductLicenseInformation")}{x.sErrorMsg}");
                                }
                            }), null);
                        }
                    }), 0);
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, "Failed to set product license information![{0}]", e.ErrorMsg);
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSManagerAuthorizeAdapter", "Failed to set product license information", "Failed to set product license information:{0}", e.ErrorMsg);

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (callback != null)
                    {
                        callback(false, null, $"{ResourcesHelper.GetResource("Res_FailedToSetProductLicenseInformation")}{e.ErrorMsg}");
                    }
                }), null);
            }
        }

        /// <summary>
        /// 查询产品详细信息
        /// </summary>
        /// <param name="ins"></param>
        public static void QueryProductDetailInfo(IEnumerable<AuthorizeItemViewModel> ins, Action<bool, string> callback)
        {
            // Null or empty input returns silently, and the callback is not invoked.
            if (ins == null || ins.Count() == 0)
            {
                return;
            }

            try
            {
                // Grouping by ProductId gives one group per distinct product id, and each group
                // keeps its items. The handler captures viewSource, so the same groups are used to
                // assign results when the response arrives.
                CollectionViewSource viewSource = new CollectionViewSource();
                viewSource.Source = ins;
                viewSource.GroupDescriptions.Add(new PropertyGroupDescription("ProductId"));

                // If no groups are produced, no query is sent and the callback never fires.
                if (viewSource.View.Groups != null && viewSource.View.Groups.Count > 0)
                {
                    List<string> productIDList = new List<string>();
                    viewSource.View.Groups.ToList().ForEach(x =>
                    {
                        // Each group's Name is the ProductId value, cast to string.
                        productIDList.Add((string)((CollectionViewGroup)x).Name);
                    });

                    // A single query covers all distinct ids. Example: items for P1, P1 and P2
                    // send ["P1","P2"].
                    CATSBizManager.GetInstance().GetCatsTrdManager().QueryProductInfo(productIDList, string.Empty,
                        new T_CatsBizNotify<List<Product>>(ret =>
                        {
                            // The whole response, including the failure log, is handled on the
                            // dispatcher.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (ret.nRetCode == 0)
                                {
                                    var productList = ret.retVal;
                                    // A null or empty product list still reports success, and the
                                    // items keep their existing ProductInfo.
                                    if (productList != null && productList.Count > 0)
                                    {
                                        foreach (var product in productList)
                                        {
                                            // A product is matched to the group whose Name equals
                                            // its id; products with no matching group are ignored.
                                            var view = viewSource.View.Groups.FirstOrDefault(x => (string)((CollectionViewGroup)x).Name == product.sProductId) as CollectionViewGroup;
                                            if (view != null)
                                            {
                                                // Every item in the group gets its own ProductInfo
                                                // built from the same product.
                                                foreach (AuthorizeItemViewModel item in view.Items)
                                                {
                                                    item.ProductInfo = new ProductInfo(product);
                                                }
                                            }
                                        }
                                    }

                                    if (callback != null)
                                    {
                                        callback(true, string.Empty);
                                    }
                                }
                                else
                                {
                                    WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSManagerAuthorizeAdapter", "Failed to query product details", "Failed to query product details:{0}", ret.sErrorMsg);

                                    if (callback != null)
                                    {
                                        callback(false, $"{ResourcesHelper.GetResource("Res_FailedToQueryProductDetails_ChaXunChanPinXiangXiXinXiShiBai")}{ret.sErrorMsg}");
                                    }
                                }
                            }), null);
                        }), 0);
                }
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, "Failed to query product details![{0}]", e.ErrorMsg);
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSManagerAuthorizeAdapter", "Failed to query product details", "Failed to query product details:{0}", e.ErrorMsg);

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (callback != null)
                    {
                        callback(false, $"{ResourcesHelper.GetResource("Res_FailedToQueryProductDetails_ChaXunChanPinXiangXiXinXiShiBai")}{e.ErrorMsg}");
                    }
                }), null);
            }
        }

        /// <summary>
        /// 对字符串做特殊处理
        /// </summary>
        /// <param name="value"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private static string ConvertString(string value, char c)
        {
            // Only 'p' triggers conversion; any other char returns the value unchanged.
            if (c == 'p')
            {
                double dRet = 0;
                // Numeric text is scaled to a percentage, so "0.5" becomes "50%". Text that does
                // not parse, such as "50%", is returned as is.
                if (double.TryParse(value, out dRet))
                {
                    return (dRet * 100).ToString() + "%";
                }
                else
                {
                    return value;
                }
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// 查询产品风控指标
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="callback"></param>
        public static void QueryProductRule(string productID, Action<bool, IEnumerable<ProductRuleItemViewModel>, string> callback)
        {
            // A null or empty id returns without querying and without a callback.
            if (string.IsNullOrEmpty(productID))
            {
                return;
            }

            try
            {
                // The response is handled entirely on the dispatcher, so the view models are built
                // on the UI thread.
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryProductRule(productID, string.Empty,
                    new T_CatsBizNotify<List<ProductRule>>(ret =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (ret.nRetCode == 0)
                            {
                                var ruleList = ret.retVal;

                                IList<ProductRuleItemViewModel> outs = new List<ProductRuleItemViewModel>();

                                // Each rule becomes one view model whose RuleNameWithValues is
                                // RuleName with its placeholders filled from Param.
                                foreach (var rule in ruleList)
                                {
                                    var item = new ProductRuleItemViewModel()
                                    {
                                        ProductId = rule.sProductId,
                                        RuleId = rule.sRuleId,
                                        RuleName = rule.sRuleName,
                                        Param = rule.sParam,
                                        CurrentValue = rule.sCurrentVal
                                    };

                                    // Param holds parameter sets separated by ';', and each set
                                    // renders as one line of text.
                                    var paramList = item.Param.Split(';');
                                    if (paramList != null && paramList.Count() > 0)
                                    {
                                        // Lines are numbered only when there is more than one set,
                                        // as "(1)、", "(2)、" and so on.
                                        int i = 1;

                                        System.Text.StringBuilder sbText = new System.Text.StringBuilder();
                                        foreach (var text in paramList)
                                        {
                                            // A line break is placed between sets, never before
                                            // the first one.
                                            if (sbText.Length > 0)
                                            {
                                                sbText.AppendLine("");
                                            }

                                            if (paramList.Count() > 1)
                                            {
                                                sbText.Append("(" + i.ToString() + ")、");
                                                ++i;
                                            }

                                            string ruleName = item.RuleName;
                                            string paramValues = text;
                                            // If the rule name or the set is empty, the line is
                                            // the raw rule name.
                                            string result = ruleName;

                                            if (!string.IsNullOrEmpty(ruleName) && !string.IsNullOrEmpty(paramValues))
                                            {
                                                // Within a set, values are separated by ',' and
                                                // addressed by position.
                                                var ruleValues = paramValues.Split(',');
                                                if (ruleValues != null && ruleValues.Length > 0)
                                                {
                                                    // This matches placeholders such as {1d}, {2p}, {p}
                                                    // or {1pv}: optional digits, then 'd' or 'p', then
                                                    // optional 'v's, all in braces. A 'p' placeholder
                                                    // renders as a percentage, while 'd' keeps the value
                                                    // as text.
                                                    Regex r = new Regex(@"\{\d*(d|p)v*\}");
                                                    result = r.Replace(ruleName, m =>
                                                    {
                                                        // A placeholder containing both 'v' and 'p' also
                                                        // rewrites CurrentValue as a percentage. This
                                                        // happens on each such match, so "0.5" becomes "50%"
                                                        // first, and later passes leave it unchanged because
                                                        // "50%" does not parse.
                                                        if (m.Value.Contains('v') && m.Value.Contains('p'))
                                                        {
                                                            item.CurrentValue = ConvertString(item.CurrentValue, 'p');
                                                        }

                                                        // Only the first digit is read, so {12d} uses index
                                                        // 1. Indexes are 1-based: a template "limit {1p} of
                                                        // {2d}" with the set "0.3,100" gives "limit 30% of
                                                        // 100".
                                                        var mt = System.Text.RegularExpressions.Regex.Match(m.Value, @"\d");
                                                        if (mt.Success)
                                                        {
                                                            int mIndex = -1;
                                                            int.TryParse(mt.Value, out mIndex);
                                                            // An index of 0, or one past the number of values,
                                                            // falls through and leaves the placeholder text as
                                                            // it is.
                                                            if (mIndex > 0 && mIndex <= ruleValues.Length)
                                                            {
                                                                if (m.Value.Contains('p'))
                                                                {
                                                                    return ConvertString(ruleValues[mIndex - 1], 'p');
                                                                }
                                                                else
                                                                {
                                                                    return ConvertString(ruleValues[mIndex - 1], 'd');
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A placeholder without a digit takes the first
                                                            // value of the set.
                                                            if (m.Value.Contains('p'))
                                                            {
                                                                return ConvertString(ruleValues[0], 'p');
                                                            }
                                                            else
                                                            {
                                                                return ConvertString(ruleValues[0], 'd');
                                                            }
                                                        }

                                                        // An unmatched placeholder is kept verbatim in the
                                                        // rendered text.
                                                        return m.Value;
                                                    });
                                                }
                                            }

                                            sbText.Append(result);
                                        }

                                        // The lines for all sets are joined into one display
                                        // string.
                                        item.RuleNameWithValues = sbText.ToString();
                                    }
                                    else
                                    {
                                        item.RuleNameWithValues = item.RuleName;
                                    }

                                    outs.Add(item);
                                }

                                // Success passes every rule, in server order, to the callback.
                                if (callback != null)
                                {
                                    callback(true, outs, string.Empty);
                                }
                            }
                            else
                            {
                                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSManagerAuthorizeAdapter", "Failed to query product risk control index information", "Failed to query product risk control index information:{0}", ret.sErrorMsg);

                                if (callback != null)
                                {
                                    callback(false, null, $"{ResourcesHelper.GetResource("Res_FailedToQueryProductRiskControlIndexInformation_ChaXunChanPinFengKongZhiBiaoXinXiShiBai")}{ret.sErrorMsg}");
                                }
                            }
                        }), null);
                    }), 0);
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, "Failed to query product risk control index information![{0}]", e.ErrorMsg);
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSManagerAuthorizeAdapter", "Failed to query product risk control index information", "Failed to query product risk control index information:{0}", e.ErrorMsg);

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (callback != null)
                    {
                        callback(false, null, $"{ResourcesHelper.GetResource("Res_FailedToQueryProductRiskControlIndexInformation_ChaXunChanPinFengKongZhiBiaoXinXiShiBai")}{e.ErrorMsg}");
                    }
                }), null);
            }
        }

        /// <summary>
        /// 查询产品帐户
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="callback"></param>
        public static void QueryProductAccount(string productID, Action<bool, IEnumerable<ProductAccountViewModel>, string> callback)
        {
            // productID is passed through as is, without an empty check.
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryProductAccount(productID,
                    new T_CatsBizNotify<List<ProductAccount>>(ret =>
                    {
                        // Results are converted on the dispatcher before the callback runs.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (ret.nRetCode == 0)
                            {
                                var accountList = ret.retVal;
                                IList<ProductAccountViewModel> outs = new List<ProductAccountViewModel>();

                                // Each returned account maps one-to-one to a view model, with no
                                // filtering.
                                foreach (var account in accountList)
                                {
                                    var item = new ProductAccountViewModel()
                                    {
                                        ProductId = account.sProductId,
                                        ProductShortName = account.sProductShortName,
                                        Acct = account.sAcct,
                                        AcctType = account.sAcctType
                                    };

                                    outs.Add(item);
                                }

                                if (callback != null)
                                {
                                    callback(true, outs, string.Empty);
                                }
                            }
                            else
                            {
                                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSManagerAuthorizeAdapter", "Failed to query product account information", "Failed to query product account information:{0}", ret.sErrorMsg);

                                if (callback != null)
                                {
                                    // On failure the list argument is null, and the message
                                    // carries the localized prefix plus the server error.
                                    callback(false, null, $"{ResourcesHelper.GetResource("Res_FailedToQueryProductAccountInformation_ChaXunChanPinZhangHuXinXiShiBai")}{ret.sErrorMsg}");
                                }
                            }
                        }), null);
                    }), 0);
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, "Failed to query product account information![{0}]", e.ErrorMsg);
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEventAlert, "CATSManagerAuthorizeAdapter", "Failed to query product account information", "Failed to query product account information:{0}", e.ErrorMsg);

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (callback != null)
                    {
                        callback(false, null, $"{ResourcesHelper.GetResource("Res_FailedToQueryProductAccountInformation_ChaXunChanPinZhangHuXinXiShiBai")}{e.ErrorMsg}");
                    }
                }), null);
            }
        }
    }
}
