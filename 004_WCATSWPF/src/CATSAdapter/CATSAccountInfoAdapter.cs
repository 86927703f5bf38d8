/*
 * Keeps one process-wide, static cache of trading sub-accounts in an ObservableCollection that WPF
 * views bind to, and wraps the CATS account manager's callback-based operations for those
 * accounts. The first public read loads the accounts through CheckInit. After that, Refresh merges
 * the manager's current sub-account list into the same collection instances, keyed by (Account,
 * AcctType). Login, contract fetch and operator check calls are turned into tasks through
 * TaskCompletionSource, and a CATSBizException is turned into a result with nRetCode -1. Batch
 * login builds a login parameter for each account type from config, logs in each distinct account
 * once and checks EQD contracts, then starts a background party-info fetch whose end is announced
 * by GetEqdPbTradeSucceed. Add, remove, remark and password operations post their outcomes to the
 * UI dispatcher.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.OTC;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// All members are static, so the account cache, the lock objects and the consultant list are
    /// shared by every caller in the process.
    /// </summary>
    public class CATSAccountInfoAdapter
    {
        public static bool IsSubAcctLogining { get; set; } = false;

        /// <summary>
        /// Supplies the lock that LoadAccounts holds while it edits _accounts. Once
        /// DoEnableCollectionSynchronization has run, WPF collection synchronization is registered
        /// with this same object, so views can keep reading the collection while it is changed off
        /// the UI thread.
        /// </summary>
        private static CollectionSynchronization _AccountsSync = new CollectionSynchronization();
        /// <summary>
        /// Set by the first CheckInit call and never reset here, so the automatic initial load runs
        /// at most once per process.
        /// </summary>
        private static bool _isInited = false;

        /// <summary>
        /// The one shared instance: GetAccountList returns it directly and both view factories bind
        /// to it. LoadAccounts only adds, updates and removes items and never replaces the
        /// collection, so those bindings keep seeing the changes.
        /// </summary>
        private static ObservableCollection<ModelAccount> _accounts = new ObservableCollection<ModelAccount>();

        /// <summary>
        /// Replaced on every load with the manager's "ACCTTYPE" dictionary. Keys are account type
        /// codes; m_sValue becomes AcctTypeName, and m_sRemark is what GetAcctTypeRemark returns.
        /// </summary>
        private static Dictionary<string, CATSBizManager_CSharp.DictionaryItem> _acctTypeInfos = new Dictionary<string, CATSBizManager_CSharp.DictionaryItem>();
        /// <summary>
        /// Guards first-time init and the public reads of _accounts. Refresh takes it before
        /// LoadAccounts takes the collection sync lock, so the lock order is _mutex first, then the
        /// sync lock.
        /// </summary>
        private static object _mutex = new object();
        /// <summary>
        /// Set to true on the UI thread only after GetEqdPbTradeSucceed has been raised, and never
        /// set back to false in this class.
        /// </summary>
        public static bool IsGetEqdPbTradeSucceed { get; set; } = false;
        /// <summary>
        /// Raised with a null sender and empty EventArgs on the UI dispatcher when a GetpartyInfo
        /// run finishes.
        /// </summary>
        public static event EventHandler GetEqdPbTradeSucceed;

        /// <summary>
        /// One-shot flag: the first DoEnableCollectionSynchronization call clears it, so later
        /// calls do nothing.
        /// </summary>
        private static bool _NeedDoEnableCollectionSynchronization = true;
        /// <summary>
        /// Registers _accounts with the sync helper so bound views can share the collection lock.
        /// The flag is cleared before the registration call, so the registration is tried at most
        /// once, even if it fails.
        /// </summary>
        public static void DoEnableCollectionSynchronization()
        {
            if (_NeedDoEnableCollectionSynchronization)
            {
                _NeedDoEnableCollectionSynchronization = false;
                _AccountsSync.DoEnableCollectionSynchronization(_accounts);
            }
        }

        /// <summary>
        /// Merges the manager's sub-account list into _accounts. New (acct, acctType) pairs are
        /// added, existing entries are updated in place so ModelAccount references held elsewhere
        /// stay valid, and entries the manager no longer lists are removed. Callers here hold
        /// _mutex; this method takes the collection sync lock itself.
        /// </summary>
        private static void LoadAccounts()
        {
            if (_accounts == null)
            {
                return;
            }

            // from now on, the collection is locked by lock until the leave of function
            lock (_AccountsSync.GetCollectionSyncLock())
            {
                // Read inside the lock, just before the sub-account list, so the type names used
                // for new entries come from the same load.
                _acctTypeInfos = CATSBizManager.GetInstance().GetCatsAcctManager().GetDictionary("ACCTTYPE");

                List<CATSSubAcct> subAcctList = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList();

                foreach (CATSSubAcct sub in subAcctList)
                {
                    // The match needs both account number and type, because the same account
                    // number can exist under different types. Each sub-account costs a linear scan
                    // of _accounts.
                    var x = _accounts.FirstOrDefault(y => y.Account == sub.acct && y.AcctType == sub.acctType);

                    if (x == null)
                    {
                        DictionaryItem item;

                        // A sub-account whose type is missing from the ACCTTYPE dictionary, or
                        // maps to null, is never added, so it cannot be found by GetModelAccount
                        // or shown in the views.
                        if (_acctTypeInfos.TryGetValue(sub.acctType, out item) && item != null)
                        {
                            x = new ModelAccount()
                            {
                                Account = sub.acct,
                                AccountName = sub.m_strName,
                                AcctType = sub.acctType,
                                AcctTypeName = item.m_sValue,
                                Branch = sub.m_strBranchName,
                                Remark = sub.m_sRemark,
                                IsLogined = sub.m_bLoginFlag,
                                ProductId = sub.m_strProdctId,
                                SPCashStatus = sub.m_spcashStatus,
                                BindWithCatsAcct = sub.m_bBindWithCatsAcct
                            };
                            _accounts.Add(x);
                        }
                    }
                    else
                    {
                        // For an existing entry only Branch, Remark, IsLogined, ProductId and
                        // SPCashStatus are refreshed. AccountName, AcctTypeName and
                        // BindWithCatsAcct keep the values they had when the entry was created.
                        x.Branch = sub.m_strBranchName;
                        x.Remark = sub.m_sRemark;
                        // This overwrites any IsLogined value set locally, such as in
                        // DoAccountLogin or GetpartyInfo, with the manager's login flag on every
                        // refresh.
                        x.IsLogined = sub.m_bLoginFlag;
                        x.ProductId = sub.m_strProdctId;
                        x.SPCashStatus = sub.m_spcashStatus;
                    }
                }

                // Drops entries whose pair is no longer in the list. Example: the collection holds
                // (A,T1) and (B,T2) and the manager now returns only (A,T1); B is removed and A is
                // kept.
                _accounts.RemoveAll(x => !subAcctList.Exists(o => o.acct == x.Account && o.acctType == x.AcctType));
            }
        }

        /// <summary>
        /// Bumped on every CATS relogin notice. GetCATSAccountInfo compares it with the version of
        /// its cached view model to decide whether to rebuild.
        /// </summary>
        private static int _CatsLoginVersion = 0;
        public static void NotifyCatsAccountRelogin()
        {
            // Interlocked keeps concurrent notices from losing increments; GetCATSAccountInfo
            // reads the counter with Volatile.Read to match.
            Interlocked.Increment(ref _CatsLoginVersion);
        }

        private static CATSAccountInfoViewModel _CatsAccountInfoVM = null;
        /// <summary>
        /// Starts at -1 while the counter starts at 0, so the first call always builds the view
        /// model.
        /// </summary>
        private static int _CatsAccountInfoVMVersion = -1;
        /// <summary>
        /// Returns the cached view model while no relogin has been noted since it was built;
        /// otherwise it rebuilds from the manager's CATS account. When the manager returns null the
        /// result is null and the old cache and version stay as they were. There is no lock, so
        /// concurrent callers may each rebuild.
        /// </summary>
        public static CATSAccountInfoViewModel GetCATSAccountInfo()
        {
            // The version is read before the account is fetched. A relogin noted while the model
            // is being built therefore leaves a stale version stored, and the next call rebuilds
            // again instead of hiding the change.
            var version = Volatile.Read(ref _CatsLoginVersion);

            if (_CatsAccountInfoVM != null && _CatsAccountInfoVMVersion == version)
            {
                return _CatsAccountInfoVM;
            }

            CATSAcct acctInfo = CATSBizManager.GetInstance().GetCatsAcctManager().GetCatsAcct();

            if (acctInfo != null)
            {
                _CatsAccountInfoVM = new CATSAccountInfoViewModel()
                {
                    CatsAccount = acctInfo.m_sCatsAcct,
                    Version = acctInfo.m_sVersion,
                    ClientName = acctInfo.m_sClientName,
                    ClientType = acctInfo.m_sClientType,
                    IDType = acctInfo.m_sCertType,
                    IDNumber = acctInfo.m_sCertNo,
                    ManagerID = acctInfo.m_sManagerId,
                    LoginType = acctInfo.m_sLoginType,
                    SafeLoginQuestion = acctInfo.m_sQuestion,
                    ServiceLine = acctInfo.m_sServiceLine,
                    BranchManager = acctInfo.m_sBranchManager,
                    OrgOrPerson = acctInfo.m_sOrgOrPerson,
                    ServiceStation = acctInfo.m_sServiceStation,
                    LastLoginTime = StringToDateTime(acctInfo.m_sLastLoginTime),
                    LoginTimes = acctInfo.m_dLoginTimes,
                    Remind = acctInfo.m_sRemind,
                    LastLoginHdSerialNo = acctInfo.m_sLastLoginHdSerialNo,
                    LastLoginInternetIPAddr = acctInfo.m_sLastLoginInternetIPAddr,
                    LastLoginIPAddr = acctInfo.m_sLastLoginIPAddr,
                    LastLoginPhyAddr = acctInfo.m_sLastLoginPhyAddr,
                    MustModifyPassword = acctInfo.m_bMustModifyPassword,
                    ServerTime = StringToDateTime(acctInfo.m_sServerTime),
                    LocalTime = StringToDateTime(acctInfo.m_sLocalTime),
                };
                // Records the version read at entry, not the current one, for the reason given
                // above.
                _CatsAccountInfoVMVersion = version;
                return _CatsAccountInfoVM;
            }

            return null;
        }
        /// <summary>
        /// Parses a 17-digit timestamp: four-digit year, then month, day, hour, minute, second and
        /// three-digit milliseconds, using the invariant culture. A null, empty or badly formatted
        /// string returns DateTime.MinValue, so a missing time and an unparsable one look the same
        /// to callers.
        /// </summary>
        private static DateTime StringToDateTime(string time)
        {
            try
            {
                if (!String.IsNullOrEmpty(time))
                    return DateTime.ParseExact(time, "yyyyMMddHHmmssfff", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns true only on the call that did the first load. Refresh uses this to avoid
        /// loading twice on its first call. Every caller here holds _mutex, which keeps the check
        /// and the set of _isInited together.
        /// </summary>
        private static bool CheckInit()
        {
            if (!_isInited)
            {
                _isInited = true;

                LoadAccounts();

                return true;
            }

            return false;
        }
// Ignore CA1416 Warnings for this file
#pragma warning disable CA1416
        private static async void GetpartyInfo(List<ModelAccount> AcctInfo)
        {

            // The whole query loop runs on the thread pool. DoBatchAccountLogin calls this async
            // void method without awaiting it, so that caller never sees when it finishes or how
            // it fails; the only completion signal is GetEqdPbTradeSucceed.
            await Task.Run(async () => {

                foreach (ModelAccount x in AcctInfo)
                {
                    string acctType = x.AcctType;
                    string acct = x.Account;

                    //判断是否是场外账户
                    if (!CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(acctType) && !CATSBizManager_CSharp.CATSBizBase.IsEQDAcctSpecial(acctType))
                    {
                        continue;
                    }

                    // QFEQD and QGFEQD accounts are queried only when WHelper reports the normal
                    // QFEQD login type for them.
                    if (CATSBizManager_CSharp.CATSBizBase.IsQFEQDAcct(acctType) || CATSBizManager_CSharp.CATSBizBase.IsQGFEQDAcct(acctType))
                    {
                        if (!WHelper.IsNormalQFEQDLoginType(acctType, acct))
                        {
                            continue;
                        }
                    }


                    // Same "acctType_acct" key shape that DoBatchAccountLogin writes into
                    // EQDAcctToUserIdMaps. For example, type "T" and account "123" give "T_123".
                    var tupleEQDAcct = acctType + "_" + acct;

                    // The skip list is read again for every account and split on comma, semicolon
                    // or bar, so "u1;u2|u3" gives u1, u2 and u3. An account whose mapped user id
                    // is in that list gets no party query.
                    var skipIdList = AcctParamHelper.GetInstance().GetParam(Const.SettingConst.Other_EQD_UserIdNotFetchContract, "", "");
                    var delimiters = new[] { ',', ';', '|' };
                    var skipIds = WHelper.ParseStringByDelimiters(skipIdList, delimiters);
                    if (skipIds != null && skipIds.Count > 0 && WHelper.EQDAcctToUserIdMaps.TryGetValue(tupleEQDAcct, out string skipUserId)
                        && skipIds.Contains(skipUserId))
                    {
                        continue;
                    }

                    //执行查询
                    try
                    {
                        // WithTimeout throws TimeoutException after five seconds, and the catch
                        // below logs it. Other accounts in the loop are still processed.
                        var result = await CATSAwaitAdapter.OTCGetPartyInfo(acctType, acct).WithTimeout(TimeSpan.FromSeconds(5), ResourcesHelper.GetResource("Res_GetMovingAverageTimeout"));
                        if (result != null && result.nRetCode == 0)
                        {
                            if (result?.retVal != null)
                            {
                                // Each party item is copied into a view model, and each contract
                                // in it is cached under its user id and contract id, including
                                // contracts of accounts other than x.
                                foreach (var item in result.retVal)
                                {
                                    if (item != null)
                                    {
                                        OTCGetPartyInfoItemViewModel partyInfo = new OTCGetPartyInfoItemViewModel();
                                        OTCServiceUtils.CopyOTCGetPartyInfo(partyInfo, item);

                                        foreach (var dataItem in partyInfo.Data)
                                        {
                                            //缓存用户信息
                                            OTCServiceUtils.AddCachePartInfo(partyInfo.UserId, dataItem.ContractId, dataItem);

                                            // A contract that matches this account and has the
                                            // SwapPBALLContract subclass adds x to the shared
                                            // EqdPbSignAccts collection, which the second pass
                                            // below reads.
                                            if (dataItem.PdSubClass == OTCServiceUtils.SwapPBALLContract && dataItem.ContractId == x.Account)
                                            {
                                                OTCServiceUtils.EqdPbSignAccts.Add(x);
                                            }

                                            // PartyName comes from whichever party item holds a
                                            // contract equal to this account. If several do, the
                                            // last one processed wins.
                                            if (dataItem.ContractId == acct)
                                            {
                                                x.PartyName = item.PARTY_NAME;
                                            }
                                        }
                                    }
                                }

                                //检查合约信息是否获取完毕，后台发现特殊获取合约列表接口返回结构名字过长，暂时写死
                                string userId;
                                // The sub-contract list is fetched only for a user id that is
                                // mapped, not blank and not already cached, so accounts of the
                                // same user trigger at most one successful fetch.
                                var tupleEQDAcct2 = acctType + "_" + acct;

                                if (WHelper.EQDAcctToUserIdMaps.TryGetValue(tupleEQDAcct2, out userId)
                                    && !userId.IsNullOrEmptyOrWhiteSpace() && !OTCServiceUtils.IsExistSubContractInfoCache(userId))
                                {
                                    var tr = await CATSAwaitAdapter.OTCGetUserSubContractList(acctType, acct);
                                    if (tr != null && tr.nRetCode == 0)
                                    {
                                        OTCServiceUtils.AddUserSubContractInfoCache(userId, tr.retVal);
                                    }
                                    else
                                    {
                                        // A failed fetch is only logged. The cache stays empty, so
                                        // a later run will try again.
                                        WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz OTCGetUserSubContractList failed:{tr.nRetCode}_{tr.sErrorMsg}");
                                    }
                                }
                                // A successful party query skips the failure log below.
                                continue;
                            }
                        }

                        // Reached when the result is null or its code is non-zero.
                        WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz OTCTradeQuotaInstructViewModel OTCGetPartyInfo failed:{result.nRetCode}_{result.sErrorMsg}");
                    }
                    catch (TimeoutException)
                    {
                        // The result object is built only to format the log text; nothing reads it
                        // afterwards.
                        var tr = new CRetVal<List<OTCGetPartyInfoItem>>()
                        {
                            nRetCode = -1,
                            sErrorMsg = "time out",
                            retVal = new List<OTCGetPartyInfoItem>() { },
                        };
                        WHelper.AppendEventLog(Const.LogLevel.Error, "Biz OTCGetPartyInfo " + tr.sErrorMsg);
                    }
                    catch (CATSBizException ex)
                    {
                        var tr = new CRetVal<List<OTCGetPartyInfoItem>>()
                        {
                            nRetCode = -1,
                            sErrorMsg = ex.ToString(),
                            retVal = new List<OTCGetPartyInfoItem>() { },
                        };
                        WHelper.AppendEventLog(Const.LogLevel.Error, "Biz OTCGetPartyInfo " + tr.sErrorMsg);
                    }
                }

                // Walks all of OTCServiceUtils.EqdPbSignAccts, not only the accounts passed in
                // this time.
                foreach (var x in OTCServiceUtils.EqdPbSignAccts)
                {
                    string userid;
                    var tupleEQD = x.AcctType + "_" + x.Account;
                    if (WHelper.EQDAcctToUserIdMaps.TryGetValue(tupleEQD, out userid))
                    {
                        // PB sign info is fetched once per user id. The account is marked not
                        // logged in when that info is already cached or a new fetch returns at
                        // least one row. A failed or empty fetch leaves IsLogined unchanged.
                        if (!OTCServiceUtils.ExistCachePBSignInfo(userid))
                        {
                            var result = await CATSAwaitAdapter.OTCGetEqdPbSignTrade(x.AcctType, x.Account);
                            if (result != null && result.nRetCode == 0 && result.retVal.Count > 0)
                            {
                                OTCServiceUtils.AddCachePBSignInfo(userid, result.retVal);
                                x.IsLogined = false;
                            }
                        }
                        else
                        {
                            x.IsLogined = false;
                        }
                    }

                }
            }
            );

            // Runs after the background work has finished. The handlers run before the flag is
            // set, so a handler that reads IsGetEqdPbTradeSucceed still sees false.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                GetEqdPbTradeSucceed?.Invoke(null, new EventArgs());
                IsGetEqdPbTradeSucceed = true;
            }));
        }
#pragma warning restore CA1416
        /// <summary>
        /// Each call loads exactly once: the first call loads through CheckInit, and later calls
        /// load directly.
        /// </summary>
        public static void Refresh()
        {
            lock (_mutex)
            {
                if (!CheckInit())
                {
                    LoadAccounts();
                }
            }
        }

        /// <summary>
        /// Get unlogined accounts.
        /// </summary>
        /// <returns></returns>
        public static IList<ModelAccount> GetUnloginedAccounts()
        {
            lock (_mutex)
            {
                CheckInit();

                // A snapshot list: later additions and removals in _accounts do not change it, but
                // its items are the same ModelAccount objects, so changes to their properties are
                // visible through it.
                return new List<ModelAccount>(_accounts.Where(x => x.IsLogined == false));
            }
        }

        public static IEnumerable<ModelAccount> GetAccountListCopy()
        {
            lock (_mutex)
            {
                CheckInit();

                // The copy is taken under _mutex. It can still interleave with a LoadAccounts call
                // made outside Refresh, because LoadAccounts takes only the collection sync lock.
                return _accounts.ToList();
            }
        }

        public static ObservableCollection<ModelAccount> GetAccountList()
        {
            lock (_mutex)
            {
                CheckInit();

                // Returns the live shared collection. The lock covers only the init, so the caller
                // reads the collection, and sees later LoadAccounts changes, outside _mutex.
                return _accounts;
            }
        }

        public static bool IsAccountValide(string account, string acctType)
        {
            lock (_mutex)
            {
                CheckInit();

                // Requires a match on both account and type, and the account's IsAccountValide
                // must also be true.
                var x = _accounts.FirstOrDefault(x => x.Account == account && x.AcctType == acctType && x.IsAccountValide);

                return (x != null);
            }
        }
        public static bool IsAccountValideByAccount(string account)
        {
            lock (_mutex)
            {
                CheckInit();

                // Matches on the account number under any type and is true if any such entry is
                // valid.
                var x = _accounts.FirstOrDefault(x => x.Account == account && x.IsAccountValide);

                return (x != null);
            }
        }

        public static ModelAccount GetModelAccount(string account, string acctType)
        {
            lock (_mutex)
            {
                CheckInit();

                // Null when the pair is not loaded, for example when its type is missing from the
                // ACCTTYPE dictionary.
                return _accounts.FirstOrDefault(x => x.Account == account && x.AcctType == acctType);
            }
        }

        public static string GetAcctTypeRemark(string acctType)
        {
            lock (_mutex)
            {
                CheckInit();

                // Returns empty for a null or empty type, for a type not in the dictionary, and
                // for an item with a null remark.
                if (string.IsNullOrEmpty(acctType))
                    return string.Empty;

                CATSBizManager_CSharp.DictionaryItem item;

                if (!_acctTypeInfos.TryGetValue(acctType, out item))
                    return string.Empty;

                return item.m_sRemark ?? string.Empty;
            }
        }

        /// <summary>
        /// Builds a CollectionViewSource over the live _accounts that shows accounts that are valid
        /// and bound to the CATS account. Only the init is done under _mutex; the view itself is
        /// built outside the lock.
        /// </summary>
        public static CollectionViewSource CreateValideAccountViewSource()
        {
            lock (_mutex)
            {
                CheckInit();
            }

            CollectionViewSource accountsViewSource = new CollectionViewSource();

            accountsViewSource.Source = _accounts;
            accountsViewSource.IsLiveFilteringRequested = true;
            // Only IsAccountValide is filtered live. A change to BindWithCatsAcct alone does not
            // re-run the filter, and LoadAccounts never updates that property on existing entries
            // anyway.
            accountsViewSource.LiveFilteringProperties.Add("IsAccountValide");
            accountsViewSource.Filter += delegate (object o, FilterEventArgs e)
            {
                ModelAccount account = e.Item as ModelAccount;

                // Same rule as the ListCollectionView factory below: an item passes only when both
                // flags are true.
                e.Accepted = (account.IsAccountValide && account.BindWithCatsAcct);
            };

            return accountsViewSource;
        }
        /// <summary>
        /// Does the same job as CreateValideAccountViewSource but returns a ListCollectionView. It
        /// is created through SafeCreateView with the shared sync object instead of by setting
        /// Source directly.
        /// </summary>
        public static ListCollectionView CreateValideAccountView()
        {
            lock (_mutex)
            {
                CheckInit();
            }

            var accountsView = SyncNeedListCollecitonView.SafeCreateView(_accounts, _AccountsSync);

            accountsView.IsLiveFiltering = true;
            accountsView.LiveFilteringProperties.Add("IsAccountValide");
            accountsView.Filter = (item) =>
            {
                ModelAccount account = item as ModelAccount;
                // Every item in _accounts is a ModelAccount, so the `as` cast gives a non-null
                // value here.
                return account.IsAccountValide && account.BindWithCatsAcct;
            };

            return accountsView;
        }

        /// <summary>
        /// Returns a task that completes when the manager's callback arrives. A CATSBizException
        /// thrown while the request is being sent becomes a result with nRetCode -1 instead of a
        /// faulted task. The password is trimmed, and a null password throws at Trim before any
        /// request is sent. A null loginParam is sent as an empty string, and the source IP and
        /// physical address are always empty.
        /// </summary>
        public static Task<CRetVal<CATSSubAcct>> TradeAcctLogin(string acctType, string acct, string password, string loginParam = "")
        {
            var tcs = new TaskCompletionSource<CRetVal<CATSSubAcct>>();

            TradeAcctLoginReqField req = new TradeAcctLoginReqField()
            {
                acct = acct,
                acctType = acctType,
                password = password.Trim(),
                loginParam = loginParam == null ? "" : loginParam,
                srcIpAddr = "",
                srcPhyAddr = "",
            };

            try
            {
                // For CEP-node accounts the normal login and the CEP login are both started, and
                // they must both finish before the caller's task completes.
                if (WHelper.IsCepNodeLogin(req.acctType, req.acct))
                {
                    var tcsNormal = new TaskCompletionSource<CRetVal<CATSSubAcct>>();
                    var tcsCEP = new TaskCompletionSource<CRetVal<CATSSubAcct>>();

                    CATSBizManager.GetInstance().GetCatsAcctManager().TradeAcctLogin(req, new T_CatsBizNotify<CATSSubAcct>((ret) =>
                    {
                        // TrySetResult keeps a second callback for the same request from throwing.
                        tcsNormal.TrySetResult(ret);
                    }));

                    CATSBizManager.GetInstance().GetCatsAcctManager().TradeAcctLoginCEP(req, new T_CatsBizNotify<CATSSubAcct>((ret) =>
                    {
                        tcsCEP.TrySetResult(ret);
                    }));

                    // The combining task is not observed by anyone. If either callback never
                    // arrives, tcs is never completed and the caller's await never ends.
                    _ = Task.Run(async () =>
                    {
                        var normalTask = tcsNormal.Task;
                        var cepTask = tcsCEP.Task;

                        await Task.WhenAll(normalTask, cepTask);

                        var resultNormal = await normalTask;
                        var resultCEP = await cepTask;

                        // 只有两个结果都成功，才算真正完成登录
                        if (resultNormal.nRetCode == 0 && resultCEP.nRetCode == 0)
                        {
                            // The login status is recorded in the manager only when both logins
                            // succeed, and the caller receives the normal login's result.
                            CATSBizManager.GetInstance().GetCatsAcctManager().UpdateTradeAcctLoginStatus(resultNormal.retVal.acctType, resultNormal.retVal.acct, true, resultNormal.retVal.m_spcashStatus, resultNormal.retVal.m_listStockAcct, resultNormal.retVal.m_strBranchNameEx);

                            tcs.TrySetResult(resultNormal);
                        }
                        else
                        {
                            // Builds one line per failed side. For example, if the normal login
                            // succeeds and CEP fails with "x", the message is "CEP login failed:
                            // x" plus a newline, with code -1. retVal carries the request's type
                            // and account so callers can tell which account failed.
                            var sb = new System.Text.StringBuilder();
                            if (resultNormal.nRetCode != 0)
                                sb.AppendLine($"APAMA login failed: {resultNormal.sErrorMsg}");
                            if (resultCEP.nRetCode != 0)
                                sb.AppendLine($"CEP login failed: {resultCEP.sErrorMsg}");

                            var ret = new CRetVal<CATSSubAcct>
                            {
                                nRetCode = -1,
                                sErrorMsg = sb.ToString(),
                                retVal = new CATSSubAcct
                                {
                                    acctType = req.acctType,
                                    acct = req.acct
                                }
                            };

                            tcs.TrySetResult(ret);
                        }
                    });
                }
                else
                {
                    CATSBizManager.GetInstance().GetCatsAcctManager().TradeAcctLogin(req, new T_CatsBizNotify<CATSSubAcct>((ret) =>
                    {
                        if (ret.nRetCode == 0)
                        {
                            // The status is updated before the task completes, so an awaiting
                            // caller that then runs Refresh sees IsLogined as true.
                            CATSBizManager.GetInstance().GetCatsAcctManager().UpdateTradeAcctLoginStatus(ret.retVal.acctType, ret.retVal.acct, true, ret.retVal.m_spcashStatus, ret.retVal.m_listStockAcct, ret.retVal.m_strBranchNameEx);
                        }
                        tcs.TrySetResult(ret);
                    }));
                }
                
            }
            catch (CATSBizException ex)
            {
                // This failure result has a null retVal; callers should read only nRetCode and
                // sErrorMsg on failure.
                var ret = new CRetVal<CATSSubAcct>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                };
                WHelper.AppendEventLog(Const.LogLevel.Error, "Biz TradeAcctLogin " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Sends the same kind of login request but reads the callback as a list of stock accounts.
        /// Unlike TradeAcctLogin it has no CEP handling and makes no status update.
        /// </summary>
        public static Task<CRetVal<List<CATSStockAcct>>> TradeAcctLoginEx(string acctType, string acct, string password, string loginParam = "")
        {
            var tcs = new TaskCompletionSource<CRetVal<List<CATSStockAcct>>>();

            TradeAcctLoginReqField req = new TradeAcctLoginReqField()
            {
                acct = acct,
                acctType = acctType,
                password = password.Trim(),
                loginParam = loginParam == null ? "" : loginParam,
                srcIpAddr = "",
                srcPhyAddr = "",
            };

            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().TradeAcctLogin(req, new T_CatsBizNotify<List<CATSStockAcct>>((ret) =>
                {
                    // The identity translation only changes the result's type so it matches tcs.
                    tcs.TrySetResult(ret.TranslateRetVal<List<CATSStockAcct>, List<CATSStockAcct>>(x => x));
                }));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<CATSStockAcct>>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                };
                WHelper.AppendEventLog(Const.LogLevel.Error, "Biz TradeAcctLoginEx " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Logs in one account from the UI. Domestic futures accounts send the CTP system info as
        /// the login parameter. The callback runs on the UI thread with the return code and, only
        /// on failure, the error message. Because this is async void, callers cannot await it.
        /// </summary>
        public static async void DoAccountLogin(ModelAccount account, string password, Action<int, string> callback = null)
        {
            string param = string.Empty;

            if (CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(account.AcctType) && !WHelper.IsOverseaFutureAcct(account.AcctType))
            {
                param = WHelper.GetCTPBase64SystemInfo();
            }

            var ret = await TradeAcctLogin(account.AcctType, account.Account, password, param);

            if (ret.nRetCode == 0)
            {
                // Refresh right after this copies the manager's login flag back over this value,
                // and TradeAcctLogin has already set that flag to true on success.
                account.IsLogined = true;
                Refresh();

                GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(account);
            }

            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                callback?.Invoke(ret.nRetCode, ret.nRetCode != 0 ? ret.sErrorMsg : string.Empty);
            }));
        }

        /// <summary>
        /// Wraps EQDFetchContractList the same way as the login wrappers: the callback result
        /// completes the task, and a thrown CATSBizException becomes code -1.
        /// </summary>
        public static Task<CRetVal<List<EQDContract>>> FetchEQDContractList(string acctType, string contractID)
        {
            var tcs = new TaskCompletionSource<CRetVal<List<EQDContract>>>();

            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().EQDFetchContractList(acctType, contractID, new T_CatsBizNotify<List<EQDContract>>((ret) =>
                {
                    tcs.TrySetResult(ret.TranslateRetVal<List<EQDContract>, List<EQDContract>>(x => x));
                }));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<EQDContract>>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                };
                WHelper.AppendEventLog(Const.LogLevel.Error, "Biz EQDFetchContractList " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Looks up the per-account login data in config and hands it to the main overload. Keys
        /// are "acctType_acct" for user ids, the same with "_userToken" for EQD tokens, and with
        /// "_FutureAcct" for the ZYA8 futures operator number. A missing entry comes back as an
        /// empty string, which the main overload records as a failure.
        /// </summary>
        public static async Task<Dictionary<Tuple<string, string>, string>> DoBatchAccountLogin(List<Tuple<string, string, string>> acctInfos)
        {
            if (acctInfos == null || acctInfos.Count == 0)
            {
                return new Dictionary<Tuple<string, string>, string>();
            }

            Dictionary<Tuple<string, string>, string> eqdAcctToUserIDDic = new Dictionary<Tuple<string, string>, string>();
            Dictionary<Tuple<string, string>, string> eqdAcctToUserTokenDic = new Dictionary<Tuple<string, string>, string>();
            Dictionary<Tuple<string, string>, string> a5AcctToUserIDDic = new Dictionary<Tuple<string, string>, string>();
            Dictionary<Tuple<string, string>, string> zya8AcctToUserIDDic = new Dictionary<Tuple<string, string>, string>();
            Dictionary<Tuple<string, string>, string> zya8FutureAcctToUserIDDic = new Dictionary<Tuple<string, string>, string>();

            foreach (var acctInfo in acctInfos)
            {
                string acctType = acctInfo.Item1;
                string acct = acctInfo.Item2;

                if (CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(acctType) || CATSBizManager_CSharp.CATSBizBase.IsEQDAcctSpecial(acctType))
                {
                    string userID = WHelper.GetConfigByKey(acctType + "_" + acct, "");
                    eqdAcctToUserIDDic[Tuple.Create(acctType, acct)] = userID;

                    // Tokens are gathered only for user ids that are not flagged for SMS login.
                    // Such accounts are skipped by the main overload anyway, so they need no
                    // token.
                    if (WHelper.GetConfigByKey("SMSEQDLogin_" + userID, "") != "1")
                    {
                        string userTokenEncrypted = WHelper.GetConfigByKey(acctType + "_" + acct + "_userToken", "");

                        if (!userTokenEncrypted.IsNullOrEmptyOrWhiteSpace())
                        {
                            // The stored token is DES-decrypted with the EQD key and IV before
                            // use. A blank stored value gives an empty token.
                            eqdAcctToUserTokenDic[Tuple.Create(acctType, acct)] = WHelper.DESDecrypt(userTokenEncrypted, Const.WConst.GetEQDDesKey(), Const.WConst.GetEQDDesIv());
                        }
                        else
                        {
                            eqdAcctToUserTokenDic[Tuple.Create(acctType, acct)] = string.Empty;
                        }
                    }
                }
                else if (CATSBizManager_CSharp.CATSBizBase.IsA5OPRAcct(acctType))
                {
                    string userID = WHelper.GetConfigByKey(acctType + "_" + acct, "");
                    a5AcctToUserIDDic[Tuple.Create(acctType, acct)] = userID;
                }
                else if (WHelper.IsZYA8StockAcct(acctType) || WHelper.IsZYA80BStockAcct(acctType))
                {
                    string userID = WHelper.GetConfigByKey(acctType + "_" + acct, "");
                    zya8AcctToUserIDDic[Tuple.Create(acctType, acct)] = userID;
                }
                else if (WHelper.IsZYA8FutureAcct(acctType))
                {
                    string operatorNo = WHelper.GetConfigByKey(acctType + "_" + acct + "_FutureAcct", "");
                    zya8FutureAcctToUserIDDic[Tuple.Create(acctType, acct)] = operatorNo;
                }
            }

            return await DoBatchAccountLogin(acctInfos, eqdAcctToUserIDDic, eqdAcctToUserTokenDic, a5AcctToUserIDDic, zya8AcctToUserIDDic, zya8FutureAcctToUserIDDic);
        }

        /// <summary>
        /// Logs in the accounts one at a time, in list order, and returns a map from (type,
        /// account) to error text for each failure. Accounts skipped for SMS login are not in the
        /// map. The dictionaries default to null, but each is read with ContainsKey, so a caller
        /// that passes accounts of a type must also pass that type's dictionary or the call throws
        /// there.
        /// </summary>
        public static async Task<Dictionary<Tuple<string, string>, string>> DoBatchAccountLogin(List<Tuple<string, string, string>> acctInfos,
            Dictionary<Tuple<string, string>, string> eqdAcctToUserIDDic = null, Dictionary<Tuple<string, string>, string> eqdAcctToUserTokenDic = null,
            Dictionary<Tuple<string, string>, string> a5AcctToUserIDDic = null, Dictionary<Tuple<string, string>, string> zya8AcctToUserIDDic = null,
            Dictionary<Tuple<string, string>, string> zya8FutureAcctToUserIDDic = null)
        {
            if (acctInfos == null || acctInfos.Count == 0)
            {
                return new Dictionary<Tuple<string, string>, string>();
            }

            // Machine details are fetched lazily, at most once per call, and only when the first
            // EQD account needs them.
            string pcName = string.Empty;
            string cpuSerialNo = string.Empty;
            string hdSerialNum = string.Empty;
            string hasInitPCInfo = string.Empty;

            // Collects the EQD accounts confirmed as logged in; they are passed to GetpartyInfo at
            // the end.
            var EqdAccts = new List<ModelAccount>();

            // Tuple uses value equality, so this set drops repeated (type, account) pairs and also
            // sibling contracts already logged in through another account.
            ISet<Tuple<string, string>> hasHandledAccts = new HashSet<Tuple<string, string>>();
            Dictionary<Tuple<string, string>, string> loginFailedAccts = new Dictionary<Tuple<string, string>, string>();

            foreach (var acctInfo in acctInfos)
            {
                string acctType = acctInfo.Item1;
                string acct = acctInfo.Item2;
                string pwd = acctInfo.Item3;
                string loginParam = string.Empty;
                string qfeqdLoginParam = string.Empty;

                var tupleAcct = new Tuple<string, string>(acctType, acct);

                // A repeated pair later in the list is ignored, along with its password.
                if (!hasHandledAccts.Contains(tupleAcct))
                {
                    hasHandledAccts.Add(tupleAcct);

                    string userID = string.Empty;
                    string eqdUserToken = string.Empty;

                    // Domestic futures: ZYA8 futures accounts send their operator number, and all
                    // other such accounts send the CTP system info.
                    if (CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(acctType) && !WHelper.IsOverseaFutureAcct(acctType))
                    {
                        if (WHelper.IsZYA8FutureAcct(acctType))
                        {
                            var tupleFutureAcct = new Tuple<string, string>(acctType, acct);
                            if (zya8FutureAcctToUserIDDic.ContainsKey(tupleFutureAcct))
                            {
                                userID = zya8FutureAcctToUserIDDic[tupleFutureAcct];
                            }
                            else
                            {
                                userID = string.Empty;
                            }

                            if (string.IsNullOrEmpty(userID))
                            {
                                string errMsg = "has no operator param,igorne";
                                WHelper.AppendEventLog(Const.LogLevel.Error, $"DoBatchAccountLogin : ZYA8FutureAcct {acct}[{acctType}] {errMsg}");
                                loginFailedAccts[tupleAcct] = errMsg;
                                continue;
                            }

                            loginParam = userID;
                        }
                        else
                        {
                            loginParam = WHelper.GetCTPBase64SystemInfo();
                        }
                    }
                    else
                    {
                        // EQD path: EQD or EQD-special types, except QFEQD and QGFEQD types that
                        // are not the normal QFEQD login type. Those fall through to the checks
                        // below, and an account matching none of them logs in with an empty
                        // loginParam.
                        if ((CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(acctType) || CATSBizManager_CSharp.CATSBizBase.IsEQDAcctSpecial(acctType))
                            && (!(CATSBizManager_CSharp.CATSBizBase.IsQFEQDAcct(acctType) || CATSBizManager_CSharp.CATSBizBase.IsQGFEQDAcct(acctType)) || WHelper.IsNormalQFEQDLoginType(acctType, acct)))
                        {
                            var tupleEQDAcct = new Tuple<string, string>(acctType, acct);
                            if (eqdAcctToUserIDDic.ContainsKey(tupleEQDAcct))
                            {
                                userID = eqdAcctToUserIDDic[tupleEQDAcct];
                            }
                            else
                            {
                                userID = string.Empty;
                            }

                            //如果是短信登录的场外账户,暂时不登录,让用户手工登录,这段控制代码只针对批量登录
                            if (WHelper.GetConfigByKey("SMSEQDLogin_" + userID, "") == "1")
                            {
                                continue;
                            }

                            if (eqdAcctToUserTokenDic.ContainsKey(tupleEQDAcct))
                            {
                                eqdUserToken = eqdAcctToUserTokenDic[tupleEQDAcct];
                            }
                            else
                            {
                                eqdUserToken = string.Empty;
                            }

                            if (string.IsNullOrEmpty(userID))
                            {
                                string errMsg = "has no userid param,igorne";
                                WHelper.AppendEventLog(Const.LogLevel.Error, $"DoBatchAccountLogin : EQD acct {acct}[{acctType}] {errMsg}");
                                loginFailedAccts[tupleAcct] = errMsg;
                                continue;
                            }

                            // hasInitPCInfo is set after the first pass, so even if a helper
                            // returns an empty string, it is not asked again during this call.
                            if (string.IsNullOrEmpty(hasInitPCInfo))
                            {
                                if (string.IsNullOrEmpty(pcName))
                                {
                                    pcName = WHelper.GetPCName();
                                }
                                if (string.IsNullOrEmpty(cpuSerialNo))
                                {
                                    cpuSerialNo = WHelper.GetCPUSerialNo();
                                }
                                if (string.IsNullOrEmpty(hdSerialNum))
                                {
                                    hdSerialNum = WHelper.GetHDSerialNum();
                                }
                                hasInitPCInfo = "1";
                            }

                            // Example: user "u1", PC "P", CPU "C", disk "H" and token "k" give
                            // "u1|P|C|H|k"; without a token the result is "u1|P|C|H".
                            if (!eqdUserToken.IsNullOrEmptyOrWhiteSpace())
                            {
                                loginParam = $"{userID}|{pcName}|{cpuSerialNo}|{hdSerialNum}|{eqdUserToken}";
                            }
                            else
                            {
                                loginParam = $"{userID}|{pcName}|{cpuSerialNo}|{hdSerialNum}";
                            }

                            if (WHelper.IsNormalQFEQDLoginType(acctType, acct))
                            {
                                // For the normal QFEQD login type the same string gets a prefix,
                                // for example "QEQDLogin;u1|P|C|H", and that value is sent instead
                                // of loginParam.
                                qfeqdLoginParam = "QEQDLogin;" + loginParam;
                            }
                        }

                        else if (CATSBizManager_CSharp.CATSBizBase.IsA5OPRAcct(acctType))
                        {
                            var tupleA5OPRAcct = new Tuple<string, string>(acctType, acct);
                            if (a5AcctToUserIDDic.ContainsKey(tupleA5OPRAcct))
                            {
                                userID = a5AcctToUserIDDic[tupleA5OPRAcct];
                            }
                            else
                            {
                                userID = string.Empty;
                            }

                            if (string.IsNullOrEmpty(userID))
                            {
                                string errMsg = "has no userid param,igorne";
                                WHelper.AppendEventLog(Const.LogLevel.Error, $"DoBatchAccountLogin : A5OPR acct {acct}[{acctType}] {errMsg}");
                                loginFailedAccts[tupleAcct] = errMsg;
                                continue;
                            }

                            // For example, user id "u1" gives "UserID=u1|UserForceLogin=1".
                            loginParam = $"UserID={userID}|UserForceLogin=1";
                        }
                        else if (WHelper.IsZYA8StockAcct(acctType))
                        {
                            var tupleZYA8Acct = new Tuple<string, string>(acctType, acct);

                            if (zya8AcctToUserIDDic.ContainsKey(tupleZYA8Acct))
                            {
                                userID = zya8AcctToUserIDDic[tupleZYA8Acct];
                            }
                            else
                            {
                                userID = string.Empty;
                            }

                            if (string.IsNullOrEmpty(userID))
                            {
                                string errMsg = "has no operator param,igorne";
                                WHelper.AppendEventLog(Const.LogLevel.Error, $"DoBatchAccountLogin : ZYA8StockAcct {acct}[{acctType}] {errMsg}");
                                loginFailedAccts[tupleAcct] = errMsg;
                                continue;
                            }

                            loginParam = userID;
                        }
                        else if (WHelper.IsZYA80BStockAcct(acctType))
                        {
                            var tupleZYA8Acct = new Tuple<string, string>(acctType, acct);

                            if (zya8AcctToUserIDDic.ContainsKey(tupleZYA8Acct))
                            {
                                userID = zya8AcctToUserIDDic[tupleZYA8Acct];
                            }
                            else
                            {
                                userID = string.Empty;
                            }

                            if (string.IsNullOrEmpty(userID))
                            {
                                string errMsg = "has no operator param,igorne";
                                WHelper.AppendEventLog(Const.LogLevel.Error, $"DoBatchAccountLogin : ZYA80BStockAcct {acct}[{acctType}] {errMsg}");
                                loginFailedAccts[tupleAcct] = errMsg;
                                continue;
                            }

                            loginParam = userID;
                        }
                    }

                    // This uses the same IsNormalQFEQDLoginType test as above, so qfeqdLoginParam
                    // is sent exactly when it was built.
                    CRetVal<CATSSubAcct> ret = await TradeAcctLogin(acctType, acct, pwd, WHelper.IsNormalQFEQDLoginType(acctType, acct) ? qfeqdLoginParam : loginParam);

                    if (ret.nRetCode == 0)
                    {
                        // Only IsEQDAcct types go through the contract check. EQD-special types
                        // that succeed take the generic branch below, so they are not added to
                        // EqdAccts and no user id mapping is written for them.
                        if (CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(acctType))
                        {
                            // 检查是否读写合约
                            bool readonlyCheckByUserId = false;
                            // Uses the same skip list as GetpartyInfo. If the user id is listed,
                            // contracts are not fetched and the login is accepted as it stands, at
                            // the branch further down.
                            var readonlyUserIdList = AcctParamHelper.GetInstance().GetParam(Const.SettingConst.Other_EQD_UserIdNotFetchContract, "", "");
                            var delimiters = new[] { ',', ';', '|' };
                            var readonlyCheckIds = WHelper.ParseStringByDelimiters(readonlyUserIdList, delimiters);
                            if (readonlyCheckIds != null && readonlyCheckIds.Count > 0 && readonlyCheckIds.Contains(userID))
                            {
                                readonlyCheckByUserId = true;
                            }

                            if (!readonlyCheckByUserId)
                            {
                                CRetVal<List<EQDContract>> eqdRet = await FetchEQDContractList(acctType, acct);
                                if (eqdRet.nRetCode == 0) // 进入查询合约列表 
                                {
                                    List<string> validAcctList = eqdRet.retVal.Select(y => y.contractID).ToList();

                                    // The login succeeded but the account is not among the user's
                                    // contracts. The manager's status is set back to false and the
                                    // pair is recorded as failed; sibling contracts are still
                                    // handled below.
                                    if (!validAcctList.Contains(acct)) // 当前账户不属于当前Userid 交易账户
                                    {
                                        CATSBizManager.GetInstance().GetCatsAcctManager().UpdateTradeAcctLoginStatus(acctType, acct, false);

                                        string ret2 = "not belong to userid " + userID;
                                        WHelper.AppendEventLog(Const.LogLevel.Error, "DoBatchAccountLogin : eqd acct " + acct + " " + ret2);
                                        loginFailedAccts[tupleAcct] = ret2;
                                    }
                                    else
                                    {
                                        // Refresh comes before the lookup so the entry shows the
                                        // login flag the manager now holds. Only entries that read
                                        // as logged in are collected and announced.
                                        Refresh();
                                        ModelAccount x = GetModelAccount(acct, acctType);
                                        if (x != null && x.IsLogined)
                                        {
                                            EqdAccts.Add(x);
                                            GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(x);
                                        }

                                        // Records the user id for this account so GetpartyInfo and
                                        // the skip-list checks can find it.
                                        WHelper.EQDAcctToUserIdMaps.AddOrUpdate(acctType + "_" + acct, userID, (key, oldValue) => userID);
                                    }

                                    // Siblings are the user's other contracts that also appear in
                                    // acctInfos under the same type. For example, with (T,A),
                                    // (T,B) and (T,C) in the list and contracts [A,B] for A, B is
                                    // logged in here with A's password and login parameter. When
                                    // the loop later reaches (T,B) it is skipped, and C is handled
                                    // in its own turn.
                                    List<string> otherAccts = validAcctList.Where(id => id != acct && acctInfos.FirstOrDefault(sub => sub.Item1 == acctType && sub.Item2 == id) != null).ToList(); // 当前Userid账户除登录账户外 还有其他账户
                                    foreach (string contractID in otherAccts)
                                    {
                                        var tupleEQDAcct = new Tuple<string, string>(acctType, contractID);
                                        if (!hasHandledAccts.Contains(tupleEQDAcct))
                                        {
                                            hasHandledAccts.Add(tupleEQDAcct);

                                            // The QFEQD test here looks at the outer account, not
                                            // at contractID, so siblings reuse the parameter form
                                            // chosen for that account.
                                            var ret2 = await TradeAcctLogin(acctType, contractID, pwd, WHelper.IsNormalQFEQDLoginType(acctType, acct) ? qfeqdLoginParam : loginParam);
                                            if (ret2.nRetCode == 0)
                                            {
                                                Refresh();

                                                ModelAccount x = GetModelAccount(contractID, acctType);
                                                if (x != null && x.IsLogined)
                                                {
                                                    EqdAccts.Add(x);
                                                    GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(x);
                                                }

                                                WHelper.EQDAcctToUserIdMaps.AddOrUpdate(acctType + "_" + contractID, userID, (key, oldValue) => userID);
                                            }
                                            else
                                            {
                                                loginFailedAccts[tupleEQDAcct] = ret2.sErrorMsg;
                                            }
                                        }
                                    }
                                    // Skips the failure handling below, which applies only when
                                    // the contract fetch itself failed.
                                    continue;
                                }

                                // A failed contract fetch undoes the successful login in the
                                // manager and records the fetch error as this account's failure.
                                CATSBizManager.GetInstance().GetCatsAcctManager().UpdateTradeAcctLoginStatus(acctType, acct, false); // 状态回退为false
                                loginFailedAccts[tupleAcct] = eqdRet.sErrorMsg;
                            }
                            else
                            {
                                Refresh();
                                ModelAccount x = GetModelAccount(acct, acctType);
                                if (x != null && x.IsLogined)
                                {
                                    EqdAccts.Add(x);
                                    GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(x);
                                }

                                WHelper.EQDAcctToUserIdMaps.AddOrUpdate(acctType + "_" + acct, userID, (key, oldValue) => userID);
                            }
                        }
                        else
                        {
                            // Non-EQD accounts that log in successfully are only refreshed and
                            // announced; they take no part in the party-info fetch.
                            Refresh();
                            ModelAccount x = GetModelAccount(acct, acctType);

                            if (x != null && x.IsLogined)
                            {
                                GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(x);
                            }
                        }
                    }
                    else
                    {
                        loginFailedAccts[tupleAcct] = ret.sErrorMsg;
                    }
                }
            }
            

            // Started without waiting, so the returned map does not depend on the party-info
            // outcome. It also runs when EqdAccts is empty and still raises GetEqdPbTradeSucceed.
            GetpartyInfo(EqdAccts); // 获取登录账户的共陪信息

            return loginFailedAccts;
        }

        /// <summary>
        /// Adds a sub-account bound to the CATS account, using the account type that is currently
        /// selected in the view over AcctTypeList, so that list must have a current item.
        /// IsLogining is true while the request runs and is cleared on every outcome. errorHandler,
        /// when given, receives a localized message on the UI thread.
        /// </summary>
        public static void DoAddAccount(AccountLoginViewModel account, Action<string> errorHandler = null)
        {
            try
            {
                account.IsLogining = true;

                var acctType = ((KeyValuePair<string, string>)CollectionViewSource.GetDefaultView(account.AcctTypeList).CurrentItem).Key;

                // As the real add-acct-info succeed event is received asynchoronously, we should check the sub acct does not exist at first.
                if (CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Any(x => x.acctType == acctType && x.acct == account.Account))
                {
                    account.IsLogining = false;
                    WHelper.AppendEventLog(Const.LogLevel.Warn, Const.LogShowType.AlertLabel | Const.LogShowType.NotifyErrorLog, "AccountLoginViewModel", "Account added", "This account ({0}) Already bound to cats account!", account.Account);

                    if (errorHandler != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            errorHandler($"{ResourcesHelper.GetResource("Res_ThisAccount")}({account.Account}){ResourcesHelper.GetResource("Res_AlreadyBoundToCatsAccount", WordsType.Lowercase)}");
                        }));
                    }
                    return;
                }
                // mainFlag true asks for the sub-account to be bound to the CATS account, which
                // matches the BindWithCatsAcct filter used by the account views.
                CatsAddSubAccReqField req = new CatsAddSubAccReqField()
                {
                    acctId = account.Account,
                    acctType = acctType,
                    branchName = account.Branch,
                    pwd = account.Password,
                    remark = account.Remark,
                    mainFlag = true // bind with cats acct
                };
                CATSBizManager.GetInstance().GetCatsAcctManager().CatsAddSubAcct(req, new T_CatsBizNotify<AddSubAcctRespField>((x) =>
                {
                    // The whole outcome is handled on the UI thread, so the IsLogining and
                    // LoginSuccessed changes happen there.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (x.nRetCode == 0)
                        {
                            WHelper.AppendEventLog(Const.LogLevel.Debug, "Add sub acct biz completed! RetCode[{0}] ErrorMsg[{1}] bizid[{2}]", x.nRetCode, x.sErrorMsg, x.nId);
                            WHelper.AppendEventLog(Const.LogLevel.Debug, "add sub account({0}) succ", x.retVal.subAcct);
                            WHelper.AppendEventLog(Const.LogLevel.Info, Const.LogShowType.AlertLabel | Const.LogShowType.NotifyErrorLog, "", "Account added successfully", "Account ({0}) Added successfully", account.Account);
                            // Refresh runs before the event so the added account can be found in
                            // _accounts. The event argument is null if the new account's type is
                            // missing from the ACCTTYPE dictionary.
                            Refresh();

                            GlobalHelper.GetInstance().RaiseAccountAddedEvent(GetModelAccount(account.Account, acctType));

                            account.LoginSuccessed = true;
                        }
                        else
                        {
                            WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.AlertLabel | Const.LogShowType.NotifyErrorLog, "", "Account addition failed", "Add trading account ({0}) Failed. Please try again later. error message:" + Environment.NewLine + "{1}", account.Account, x.sErrorMsg);

                            if (errorHandler != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    errorHandler($"{ResourcesHelper.GetResource("Res_AddTradingAccount")}({account.Account}){ResourcesHelper.GetResource("Res_FailedPleaseTryAgainLaterErrorMessage", WordsType.LeadingSpace)}" + Environment.NewLine + $"{x.sErrorMsg}");
                                }));
                            }
                        }
                        account.IsLogining = false;
                    }));
                }));
            }
            catch (CATSBizException ex)
            {
                account.IsLogining = false;
                WHelper.AppendEventLog(Const.LogLevel.Error, "add subacct failed![{0}]", ex.ErrorMsg);
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.AlertLabel | Const.LogShowType.NotifyErrorLog, "", "Account addition failed", "Add trading account ({0}) Failed. Please try again later. error message:" + Environment.NewLine + "{1}", account.Account, ex.ErrorMsg);

                if (errorHandler != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        errorHandler($"{ResourcesHelper.GetResource("Res_AddTradingAccount")}({account.Account}){ResourcesHelper.GetResource("Res_FailedPleaseTryAgainLaterErrorMessage", WordsType.LeadingSpace)}" + Environment.NewLine + $"{ex.ErrorMsg}");
                    }));
                }
            }
        }

        /// <summary>
        /// Asks the manager to delete the sub-account. The local entry is not removed directly:
        /// after a successful callback, Refresh drops it through LoadAccounts' RemoveAll. The
        /// removed event then passes the caller's object.
        /// </summary>
        public static void DoRemoveAccount(ModelAccount account)
        {
            CatsDelSubAccReqField req = new CatsDelSubAccReqField()
            {
                acctId = account.Account,
                acctType = account.AcctType,
            };
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().CatsDelSubAcct(req, new T_CatsBizNotify<int>((x) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "Del sub acct biz completed! RetCode[{0}] ErrorMsg[{1}] bizid[{2}]", x.nRetCode, x.sErrorMsg, x.nId);
                        if (x.nRetCode != 0)
                        {
                            WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.AlertLabel | Const.LogShowType.NotifyErrorLog, "", "Account deletion failed", "Delete account ({0}) There was an error when. Please try again later:" + Environment.NewLine + "{1}", account.Account, x.sErrorMsg);
                            return;
                        }
                        Refresh();

                        GlobalHelper.GetInstance().RaiseAccountRemovedEvent(account);
                        WHelper.AppendEventLog(Const.LogLevel.Info, Const.LogShowType.AlertLabel | Const.LogShowType.CheckAccountTreeview, "", "Account deleted successfully", "Account deleted successfully");
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "remove trade account succ");
                    }));
                }));
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, "Trade account({0}) remove failed![{1}]", account.Account, ex.ErrorMsg);
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.AlertLabel | Const.LogShowType.NotifyErrorLog, "", "Account deletion failed", "Delete account ({0}) There was an error when. Please try again later:" + Environment.NewLine + "{1}", account.Account, ex.ErrorMsg);
            }
        }

        public static void DoUpdateRemark(ModelAccount account, string newRemark, Action<bool, string> callback = null)
        {
            // This call is not wrapped in a try block, so a CATSBizException thrown while sending
            // reaches the caller. The local Remark is not changed here; the next Refresh copies
            // the manager's value.
            CATSBizManager.GetInstance().GetCatsAcctManager().UpdateSubAcctInfo(account.AcctType, account.Account, newRemark, new T_CatsBizNotify<int>((x) =>
            {
                if (x.nRetCode == 0)
                {
                    WHelper.AppendEventLog(Const.LogLevel.Debug, "update sub account remark({0}) succ,account:{1},accounttype:{2}", newRemark, account.Account, account.AcctType);
                    WHelper.AppendEventLog(Const.LogLevel.Info, Const.LogShowType.AlertLabel | Const.LogShowType.NotifyErrorLog, "", "Modification succeeded", "Account notes modified successfully");
                }
                else
                {
                    WHelper.AppendEventLog(Const.LogLevel.Debug, "update sub account remark({0}) failed,account:{1},accounttype:{2}", newRemark, account.Account, account.AcctType);
                    WHelper.AppendEventLog(Const.LogLevel.Info, Const.LogShowType.AlertLabel | Const.LogShowType.NotifyErrorLog, "", "Modification failed", "Account notes modification failed:\r\n" + x.sErrorMsg);
                }

                // The result is logged on the callback's own thread, and only the caller's
                // callback is posted to the UI thread.
                if (callback != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        callback(x.nRetCode == 0, x.sErrorMsg);
                    }));
                }
            }));
        }

        /// <summary>
        /// Changes the CATS login password. On success the new password is also stored through
        /// GlobalHelper. The callback runs on the UI thread with a success flag and the error text,
        /// which is empty on success.
        /// </summary>
        public static void ChangeCatsPassword(string oldPwd, string newPwd, Action<bool, string> callback = null)
        {
            CATSUpdatePwdReqField req = new CATSUpdatePwdReqField()
            {
                newPwd = newPwd,
                oldPwd = oldPwd,
            };
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().UpdateCatsPwd(req, new T_CatsBizNotify<int>((x) =>
                {
                    WHelper.AppendEventLog(Const.LogLevel.Debug, "Update cats password biz completed! RetCode[{0}] ErrorMsg[{1}] bizid[{2}]", x.nRetCode, x.sErrorMsg, x.nId);
                    if (x.nRetCode == 0)
                    {
                        GlobalHelper.GetInstance().SetCatsPasswor(req.newPwd);
                        WHelper.AppendEventLog(Const.LogLevel.Info, Const.LogShowType.AlertLabel | Const.LogShowType.NotifyErrorLog, "Change password", "Password changed successfully", "Password changed successfully");
                        WHelper.AppendEventLog(Const.LogLevel.Info, "change password succ");

                        if (callback != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                callback(true, string.Empty);
                            }));
                        }
                    }
                    else
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.AlertLabel | Const.LogShowType.NotifyErrorLog, "Change password", "Failed to change password", "Failed to change password. Please try again later:" + Environment.NewLine + "{0}", x.sErrorMsg);
                        WHelper.AppendEventLog(Const.LogLevel.Error, "fail to change password:{0}", x.sErrorMsg);

                        if (callback != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                callback(false, x.sErrorMsg);
                            }));
                        }
                    }
                }));
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, "Update cats password failed![{0}]", ex.ErrorMsg);
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.AlertLabel | Const.LogShowType.NotifyErrorLog, "Change password", "Failed to change password", "Failed to change password. Please try again later. Error message:" + Environment.NewLine + "{0}", ex.ErrorMsg);

                if (callback != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        callback(false, ex.ErrorMsg);
                    }));
                }
            }
        }

        /// <summary>
        /// Replaced as a whole after each successful query and left unchanged when a query fails.
        /// </summary>
        private static List<ConsultantLoginAccount> ConsultantNeedLoginAccounts = new List<ConsultantLoginAccount>();


        public static async Task<CRetVal<int>> QueryConsultantLoginAccounts()
        {
            CRetVal<int> ret = new CRetVal<int>();

            var qret = await CATSAwaitAdapter.QueryConsultantLoginAccounts();
            // Only the return code is copied into the result: its retVal stays at its default and
            // the query's error message is dropped.
            if ((ret.nRetCode = qret.nRetCode) == 0)
            {
                ConsultantNeedLoginAccounts = qret.retVal;
            }

            return ret;
        }

        public static List<ConsultantLoginAccount> GetConsultantNeedLoginAccounts()
        {
            // Returns the current list itself, not a copy.
            return ConsultantNeedLoginAccounts;
        }

        public static bool IsConsultantLoginAccount(string acctType, string acct)
        {
            // Linear search on both type and account; false until a successful
            // QueryConsultantLoginAccounts has filled the list.
            return ConsultantNeedLoginAccounts.Find(x => x.acctType == acctType && x.acct == acct) != null;
        }

        /// <summary>
        /// Checks operator credentials through SvrUserInfoCheck and returns the result as a task.
        /// branchNo defaults to an empty string, and a thrown CATSBizException becomes code -1 as
        /// in the other wrappers.
        /// </summary>
        public static Task<CRetVal<int>> OperatorLogin(string operatorNo, string opPassword, string branchNo = "")
        {
            var tcs = new TaskCompletionSource<CRetVal<int>>();

            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().SvrUserInfoCheck(operatorNo, opPassword, branchNo, new T_CatsBizNotify<int>(
                    (ret) =>
                    {
                        tcs.TrySetResult(ret.TranslateRetVal<int, int>(x => x));
                    }));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<int>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                };
                WHelper.AppendEventLog(Const.LogLevel.Error, "Biz OperatorLogin " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }
    }
}
