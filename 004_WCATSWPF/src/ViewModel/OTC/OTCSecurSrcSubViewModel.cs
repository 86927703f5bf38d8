/*
 * Drives an OTC securities-borrowing management screen: when it first loads, and whenever the
 * selected account changes, it looks up a user ID for the account, learns whether the account may
 * trade and whether it may use the CSF swap features, and then creates the child view models the
 * screen binds to. Permission and whitelist replies are cached in the static dictionaries of
 * OTCServiceUtils, keyed by user ID plus account code, so a later load for the same account skips
 * the remote query. Each remote query runs on a worker task, and its results are written back on
 * the UI thread through the dispatcher before the awaiting caller resumes. The child view models'
 * SubmitSuccessed events all refresh the order inquiry child. The rest of the file holds a base
 * class that turns CurrentAccount changes into a virtual hook, and plain reply and request models
 * whose fields are mostly strings defaulting to empty.
 */
using CATSBizManager_CSharp;
using DynamicData;
using Google.FlatBuffers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.EQD;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// OTC二级-申券管理
    /// </summary>
    public class OTCSecurSrcSubViewModel : OTCServiceBaseViewModel
    {
        #region 字段

        /// <summary>
        /// Created in the constructor and never replaced by this class; its CurrentAccount is the
        /// account handed to every child view model, and its AccountChanged event triggers the
        /// reload in AccountComprehensiveInfo_AccountChanged.
        /// </summary>
        private EQDAccountComprehensiveInfoViewModel _AccountComprehensiveInfo;

        /// <summary>
        /// Stays null until a load finds an account with trade permission; after that it is reused,
        /// so its SubmitSuccessed handler is attached once.
        /// </summary>
        private OTCSecurPoolInquiryViewModel _SecurPoolInquiryVm;

        private OTCSubSecurOrderInquiryViewModel _SubSecurOrderInquiryVm;

        /// <summary>
        /// Like the pool inquiry child, created only for permitted accounts; its successful submit
        /// refreshes SubSecurOrderInquiryVm.
        /// </summary>
        private OTCSubSecurOrderSubmitViewModel _SubSecurOrderSubmitVm;

        /// <summary>
        /// Created only when IsCsfSwapU is true at load time, so it can stay null for accounts
        /// without the CSF swap right.
        /// </summary>
        private OTCSecurityIntentApplyViewModel _SecurityIntentApplyVm;

        /// <summary>
        /// Created lazily, either when the quota tab is selected or during an account change with
        /// permission; OnFirstLoad does not create it.
        /// </summary>
        private OTCQuotaLocateInquiryViewModel _QuotaLocateInquiryVm;

        /// <summary>
        /// Taken from the cached party info's IsTrade flag; set to false when the account has no
        /// user ID mapping, a blank user ID, or no matching party entry.
        /// </summary>
        private bool _IsHasPermission;
        //CSF是否可以申券申踏
        private bool _IsCsfSwapU;
        /// <summary>
        /// Static, so one lock is shared by every instance of this view model and guards the write
        /// into the shared whitelist dictionary.
        /// </summary>
        private static readonly object _SyncWhiteListInquiryLock = new object();

        #endregion 字段
        /// <summary>
        /// 可申券  Or 额度申请Tab索引
        /// </summary>
        public static int PoolInquiryIndex = 0;
        /// <summary>
        /// 可申券  Or 额度申请Tab索引
        /// </summary>

        public static int QuotaLocateInquiryIndex = 1;

        /// <summary>
        /// 申券申踏 OR 意向额度申请Tab索引
        /// </summary>
        public static int SecurIntentApplyIndex = 0;


        #region 属性

        /// <summary>
        /// 查询布局控件数量
        /// </summary>
        public override int LayoutRegionCount => 3;

        /// <summary>
        /// 组合账户信息选择数据
        /// </summary>
        public EQDAccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            set { UpdateProperty(ref _AccountComprehensiveInfo, value); }
        }

        /// <summary>
        /// GC券池查询
        /// </summary>
        public OTCSecurPoolInquiryViewModel SecurPoolInquiryVm
        {
            get { return _SecurPoolInquiryVm; }
            set { UpdateProperty(ref _SecurPoolInquiryVm, value); }
        }

        /// <summary>
        /// GC申券申踏 row.IS_PTH=="Y" 可申踏
        /// </summary>
        public OTCSubSecurOrderInquiryViewModel SubSecurOrderInquiryVm
        {
            get { return _SubSecurOrderInquiryVm; }
            set { UpdateProperty(ref _SubSecurOrderInquiryVm, value); }
        }

        /// <summary>
        /// 申券申踏 row.IS_PTH=="Y" 可申踏
        /// </summary>
        public OTCSubSecurOrderSubmitViewModel SubSecurOrderSubmitVm
        {
            get { return _SubSecurOrderSubmitVm; }
            set { UpdateProperty(ref _SubSecurOrderSubmitVm, value); }
        }


        /// <summary>
        /// 意向额度申请查询 
        /// </summary>
        public OTCSecurityIntentApplyViewModel SecurityIntentApplyVm
        {
            get { return _SecurityIntentApplyVm; }
            set { UpdateProperty(ref _SecurityIntentApplyVm, value); }
        }

        /// <summary>
        /// 额度定位查询
        /// </summary>
        public OTCQuotaLocateInquiryViewModel QuotaLocateInquiryVm
        {
            get { return _QuotaLocateInquiryVm; }
            set { UpdateProperty(ref _QuotaLocateInquiryVm, value); }
        }

        /// <summary>
        /// true:具有OTC交易权限  false：无OTC交易权限
        /// </summary>
        public bool IsHasPermission
        {
            get { return _IsHasPermission; }
            set { UpdateProperty(ref _IsHasPermission, value); }
        }

        /// <summary>
        /// CSF是否可以申券申踏
        /// </summary>
        public bool IsCsfSwapU
        {
            get { return _IsCsfSwapU; }
            set { UpdateProperty(ref _IsCsfSwapU, value); }
        }

        /// <summary>
        /// Starts at 0, the pool inquiry tab; only index 1 (QuotaLocateInquiryIndex) triggers extra
        /// work in the setter.
        /// </summary>
        int _TabSelectedIndex;
        /// <summary>
        /// 查询Tab选择切换
        /// </summary>
        public int TabSelectedIndex
        {
            get { return _TabSelectedIndex; }
            set
            {
                // Assigning the current value again does nothing and raises no notification.
                if (_TabSelectedIndex != value)
                {
                    _TabSelectedIndex = value;
                    // Compared against the public static field, so changing
                    // QuotaLocateInquiryIndex changes which tab triggers the quota setup for every
                    // instance.
                    if (value == QuotaLocateInquiryIndex)
                    {
                        if (QuotaLocateInquiryVm == null)
                        {
                            // Built on first selection of the quota tab because the first-load
                            // path does not create this child.
                            QuotaLocateInquiryVm = new OTCQuotaLocateInquiryViewModel();
                        }
                        // Refreshed on every switch to this tab, so the quota child follows the
                        // account even when it already existed; a null CurrentAccount is passed on
                        // as null.
                        QuotaLocateInquiryVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
                    }
                    // Raised after the quota child is prepared, so a binding reacting to the tab
                    // change already finds the child and its account set.
                    this.OnPropertyChanged("TabSelectedIndex");
                }
            }
        }

        /// <summary>
        /// Only stored and notified; nothing in this class reads it.
        /// </summary>
        int _TabBelowSelectedIndex;
        /// <summary>
        /// 申踏下方Tab选择切换
        /// </summary>
        public int TabBelowSelectedIndex
        {
            get { return _TabBelowSelectedIndex; }
            set
            {
                if (_TabBelowSelectedIndex != value)
                {
                    _TabBelowSelectedIndex = value;
                    // Raised only when the value actually changes, matching the guard above.
                    this.OnPropertyChanged("TabBelowSelectedIndex");

                }
            }
        }

        /// <summary>
        /// 请求忙碌状态
        /// </summary>
        public BusyViewModel BusyViewModel
        {
            get { return this._BusyViewModel; }
            set { this.UpdateProperty(ref this._BusyViewModel, value); }
        }

        /// <summary>
        /// One instance is kept for the view model's lifetime; the whitelist load calls Reset and
        /// sets its text before the request and Close after it.
        /// </summary>
        private BusyViewModel _BusyViewModel = new BusyViewModel();

        /// <summary>
        /// 是否可操作（查询、提交），加载白名单期间为 false。
        /// </summary>
        public bool IsCanOperation
        {
            get { return this._IsCanOperation; }
            set { this.UpdateProperty(ref this._IsCanOperation, value); }
        }
        /// <summary>
        /// Starts true so the screen is usable before any load; it is set to false only around an
        /// awaited whitelist request and set back to true once that request completes.
        /// </summary>
        private bool _IsCanOperation = true;



        /// <summary>
        /// Set to true at the start of LoadPartyInfoInquiry and cleared in each branch of its
        /// UI-thread continuation.
        /// </summary>
        bool _IsQuering;

        /// <summary>
        /// 是否正在请求交易权限信息
        /// </summary>
        public bool IsQuering
        {
            get { return _IsQuering; }
            set { UpdateProperty(ref _IsQuering, value); }
        }

        #endregion 属性

        /// <summary>
        /// The account selector is created here rather than lazily because both load paths and the
        /// tab setter dereference it without a null check.
        /// </summary>
        public OTCSecurSrcSubViewModel()
        {
            AccountComprehensiveInfo = new EQDAccountComprehensiveInfoViewModel();
            // From here on every account change re-runs the permission and whitelist logic in the
            // handler below.
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        }

        /// <summary>
        /// Resolves permission for the account selected at load time, then builds the child view
        /// models and loads the whitelist if needed; it returns early only when no user ID mapping
        /// exists.
        /// </summary>
        protected override async void OnFirstLoad(object param)
        {
            // Cleared first so it becomes true only if the permission lookup below finds the CSF
            // swap right.
            IsCsfSwapU = false;
            //根据当前权限账户，查询账户是否有跨境互换交易权限
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                var acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                var acct = AccountComprehensiveInfo.CurrentAccount.Account;
                // The user ID map is keyed by account type, an underscore and account code, for
                // example type "2" and account "A100" give "2_A100".
                var key = acctType+"_"+acct;
                string userId;
                if (WHelper.EQDAcctToUserIdMaps.TryGetValue(key, out userId) == true)
                {
                    if (!string.IsNullOrWhiteSpace(userId))
                    {
                        // The party cache key is user ID plus account code with no separator, for
                        // example "U1" and "A100" give "U1A100"; a miss triggers the remote query,
                        // whose awaited task ends only after the UI-thread continuation has set
                        // IsHasPermission and IsCsfSwapU.
                        if (!OTCServiceUtils._DicPartyInfo.ContainsKey(userId + acct))
                        {
                            //查询账户有权限信息
                            await LoadPartyInfoInquiry();
                        }
                        else
                        {
                            // Cache hit: permission and the CSF flag are read from the stored
                            // entry without any remote call.
                            IsHasPermission = OTCServiceUtils._DicPartyInfo[userId + acct].IsTrade;
                            IsCsfSwapU = OTCServiceUtils.IsCsfSwapU(OTCServiceUtils._DicPartyInfo[userId + acct]);
                        }
                    }
                    else
                    {
                        // A mapping exists but holds a blank user ID; permission is denied and,
                        // since IsHasPermission is false, the setup block below is skipped.
                        IsHasPermission = false;
                    }
                }
                else
                {
                    IsHasPermission = false;
                    // Without a mapping nothing else is attempted, including the whitelist load.
                    return;
                }
                // Child view models and the whitelist are set up only for accounts with trade
                // permission.
                if (IsHasPermission)
                {
                    if (SecurPoolInquiryVm == null)
                    {
                        SecurPoolInquiryVm = new OTCSecurPoolInquiryViewModel();
                        // Here the account is assigned only when the child is first created; on
                        // later first loads an existing child keeps whatever account it already
                        // had.
                        SecurPoolInquiryVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
                        // A successful submit from the pool inquiry re-runs the order inquiry
                        // refresh; the null-conditional covers the case where that child does not
                        // exist yet.
                        SecurPoolInquiryVm.SubmitSuccessed += (object o, EventArgs e) =>
                        {
                            SubSecurOrderInquiryVm?.RefreshCommand.Execute(null);
                        };
                    }

                    if (SubSecurOrderInquiryVm == null)
                    {
                        SubSecurOrderInquiryVm = new OTCSubSecurOrderInquiryViewModel();
                        SubSecurOrderInquiryVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
                    }

                    if (SubSecurOrderSubmitVm == null)
                    {
                        SubSecurOrderSubmitVm = new OTCSubSecurOrderSubmitViewModel();
                        SubSecurOrderSubmitVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
                        SubSecurOrderSubmitVm.SubmitSuccessed += (object o, EventArgs e) =>
                        {
                            SubSecurOrderInquiryVm?.RefreshCommand.Execute(null);
                        };
                    }

                    // The whitelist cache uses the same user ID plus account key as the party
                    // cache; only a miss causes a remote load.
                    if (!OTCServiceUtils._DicWhiteListSwapOrd.ContainsKey(userId + acct))
                    {
                        // Operations are blocked and the busy overlay shows the whitelist loading
                        // text while the request is awaited.
                        IsCanOperation = false;
                        _BusyViewModel.Reset();
                        _BusyViewModel.Text = ResourcesHelper.GetResource("Res_LoadWhitelist");
                        //查询账户下是否有查询白名单
                        await LoadWhiteListInfo();

                        // Restored after the awaited load finishes, whether or not the load stored
                        // any data.
                        IsCanOperation = true;
                        _BusyViewModel.Close();

                    }

                    // The intent apply child is only for accounts whose party info allows CSF
                    // swap.
                    if (IsCsfSwapU)
                    {
                        if (SecurityIntentApplyVm == null)
                        {
                            SecurityIntentApplyVm = new OTCSecurityIntentApplyViewModel();
                            SecurityIntentApplyVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
                            SecurityIntentApplyVm.SubmitSuccessed += (object o, EventArgs e) =>
                            {
                                SubSecurOrderInquiryVm?.RefreshCommand.Execute(null);
                            };
                        }
                    }



                }
            }
        }


        /// <summary>
        /// 查询账户是否有交易权限
        /// </summary>
        public async Task LoadPartyInfoInquiry()
        {
            // Initialised here so the continuation below always has an object to read, even if the
            // worker body never reaches the assignment.
            var ret = new CRetVal<List<OTCGetPartyInfoItem>>();
            //接收接口返回数据
            List<OTCGetPartyInfoItemViewModel> PartyInfo = new List<OTCGetPartyInfoItemViewModel>();

            // Cleared in every branch of the UI continuation below, including the failure path.
            IsQuering = true;

            // The remote call runs on a worker task; ret and PartyInfo are captured locals that
            // the worker fills and the continuation later reads on the UI thread.
            await Task.Run(async () =>
            {
                // Queried by the current account's type and code as they are at the moment the
                // worker starts.
                ret = await CATSAwaitAdapter.OTCGetPartyInfo(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account);
                // Only a return code of 0 with a non-null list is converted; any other reply
                // leaves PartyInfo empty and is handled as a failure in the continuation.
                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var item in ret.retVal)
                        {
                            // Null entries in the reply list are skipped rather than copied.
                            if (item != null)
                            {
                                var vm = new OTCGetPartyInfoItemViewModel();
                                // Copies the raw reply item into the view model form, whose Data
                                // list is what the continuation iterates.
                                OTCServiceUtils.CopyOTCGetPartyInfo(vm, item);
                                PartyInfo.Add(vm);
                            }
                        }
                    }
                }
            }).ContinueWith(x =>
            {
                // ContinueWith runs after the worker finishes, also when it faulted;
                // Dispatcher.Invoke blocks until the UI-thread work completes, so awaiting this
                // method waits for the cache and flags to be updated.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            foreach (var item in PartyInfo)
                            {
                                foreach (var data in item.Data)
                                {
                                    // Keyed by user ID plus contract ID, so an account whose code
                                    // equals a returned contract ID is found later under the same
                                    // key shape; a repeated key overwrites the earlier entry.
                                    OTCServiceUtils._DicPartyInfo[item.UserId + data.ContractId] = data;
                                }
                            }
                            // The account is read again here, when the continuation runs, not when
                            // the query started.
                            var acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                            var acct = AccountComprehensiveInfo.CurrentAccount.Account;
                            var key = acctType + "_" + acct;
                            string userId;
                            if (WHelper.EQDAcctToUserIdMaps.TryGetValue(key, out userId) == true)
                            {
                                if (!string.IsNullOrWhiteSpace(userId))
                                {
                                    // Permission requires that the reply contained a contract
                                    // matching this account; otherwise all flags are cleared.
                                    if (OTCServiceUtils._DicPartyInfo.ContainsKey(userId + acct))
                                    {
                                        IsHasPermission = OTCServiceUtils._DicPartyInfo[userId + acct].IsTrade;
                                        IsQuering = false;
                                        IsCsfSwapU = OTCServiceUtils.IsCsfSwapU(OTCServiceUtils._DicPartyInfo[userId + acct]);
                                    }
                                    else
                                    {
                                        IsHasPermission = false;
                                        IsQuering = false;
                                        IsCsfSwapU = false;
                                    }
                                }
                                else
                                {
                                    IsHasPermission = false;
                                    IsQuering = false;
                                    IsCsfSwapU = false;
                                }
                                // Both success branches return here, so the failure log below is
                                // written only when the return code is not 0 or the reply list is
                                // null.
                                return;
                            }
                            else
                            {
                                IsHasPermission = false;
                                IsQuering = false;
                                IsCsfSwapU = false;
                            }
                            return;
                        }
                    }
                    // Failure path: all three flags are reset so the screen shows no permission
                    // and no query in progress.
                    IsHasPermission = false;
                    IsQuering = false;
                    IsCsfSwapU = false;
                    //查询失败
                    WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz OTCSecurSrcSubViewModel OTCGetPartyInfo failed:{ret.nRetCode}_{ret.sErrorMsg}");
                });
            });
        }


        /// <summary>
        /// 账户改变事件
        /// </summary>
        private async void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            // Same permission logic as OnFirstLoad, but every existing child is re-pointed at the
            // new account and the quota child is also created.
            IsCsfSwapU = false;
            if (this.AccountComprehensiveInfo.CurrentAccount != null)
            {
                //根据当前权限账户，查询账户是否有跨境互换交易权限
                var acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                var acct = AccountComprehensiveInfo.CurrentAccount.Account;
                // Same key form as elsewhere: account type, underscore, account code.
                var key = acctType + "_" + acct;
                string userId;
                if (WHelper.EQDAcctToUserIdMaps.TryGetValue(key, out userId) == true)
                {
                    if (!string.IsNullOrWhiteSpace(userId))
                    {
                        // Cache miss for user ID plus account code; the awaited query has updated
                        // IsHasPermission and IsCsfSwapU by the time this line is passed.
                        if (!OTCServiceUtils._DicPartyInfo.ContainsKey(userId + acct))
                        {
                            //查询账户有权限信息
                            await LoadPartyInfoInquiry();
                        }
                        else
                        {
                            IsHasPermission = OTCServiceUtils._DicPartyInfo[userId + acct].IsTrade;
                            IsCsfSwapU = OTCServiceUtils.IsCsfSwapU(OTCServiceUtils._DicPartyInfo[userId + acct]);
                        }
                    }
                    else
                    {
                        // A blank user ID denies permission while continuing, so the children keep
                        // their previous account because the setup block is skipped.
                        IsHasPermission = false;
                    }
                }
                else
                {
                    IsHasPermission = false;
                    // Without a user ID mapping the handler stops here; children built for an
                    // earlier account are left unchanged.
                    return;
                }
                if (IsHasPermission)
                {
                    if (SecurPoolInquiryVm == null)
                    {
                        SecurPoolInquiryVm = new OTCSecurPoolInquiryViewModel();
                        SecurPoolInquiryVm.SubmitSuccessed += (object o, EventArgs b) =>
                        {
                            SubSecurOrderInquiryVm?.RefreshCommand.Execute(null);
                        };
                    }
                    // Assigned outside the null check, so an existing child follows each account
                    // change, unlike in OnFirstLoad.
                    SecurPoolInquiryVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;


                    if (SubSecurOrderInquiryVm == null)
                    {
                        SubSecurOrderInquiryVm = new OTCSubSecurOrderInquiryViewModel();
                    }
                    // Re-pointed on every change so the order inquiry shows the newly selected
                    // account.
                    SubSecurOrderInquiryVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;

                    if (SubSecurOrderSubmitVm == null)
                    {
                        SubSecurOrderSubmitVm = new OTCSubSecurOrderSubmitViewModel();
                        SubSecurOrderSubmitVm.SubmitSuccessed += (object o, EventArgs b) =>
                        {
                            SubSecurOrderInquiryVm?.RefreshCommand.Execute(null);
                        };
                    }
                    // The submit child is re-pointed too, so the next submit is for the new
                    // account.
                    SubSecurOrderSubmitVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;


                    // Created here as well as in the tab setter, so the quota child exists after
                    // any account change with permission.
                    if (QuotaLocateInquiryVm == null)
                    {
                        QuotaLocateInquiryVm = new OTCQuotaLocateInquiryViewModel();
                    }
                    QuotaLocateInquiryVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;

                    if (!string.IsNullOrWhiteSpace(userId))
                    {
                        // Whitelist reload only when nothing is cached for this user ID and
                        // account; a cached empty list also counts as present.
                        if (!OTCServiceUtils._DicWhiteListSwapOrd.ContainsKey(userId + acct))
                        {
                            IsCanOperation = false;
                            _BusyViewModel.Reset();
                            _BusyViewModel.Text = ResourcesHelper.GetResource("Res_LoadWhitelist");
                            //查询账户下是否有查询白名单
                            await LoadWhiteListInfo();

                            IsCanOperation = true;
                            _BusyViewModel.Close();

                        }
                    }

                    // The intent apply child is created or re-pointed only when the new account
                    // has the CSF swap right.
                    if (IsCsfSwapU)
                    {

                        if (SecurityIntentApplyVm == null)
                        {
                            SecurityIntentApplyVm = new OTCSecurityIntentApplyViewModel();
                            SecurityIntentApplyVm.SubmitSuccessed += (object o, EventArgs b) =>
                            {
                                SubSecurOrderInquiryVm?.RefreshCommand.Execute(null);
                            };
                        }
                        SecurityIntentApplyVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
                    }
                }
            }
            else
            {
                // With no account selected, permission is cleared; IsCsfSwapU was already reset at
                // the top.
                IsHasPermission = false;
            }
        }


        /// <summary>
        /// 有权限账户下查询白名单,OTCGetWhiteListSwapOrd
        /// </summary>
        private async Task LoadWhiteListInfo()
        {
            // Returns without touching the cache when there is no selected account.
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
            {
                return;
            }

            var ret = new CRetVal<List<OTCGetWhiteListSwapOrdItem>>();
            //接收接口返回数据
            List<OTCGetWhiteListSwapOrdItemViewModel> WhiteList = new List<OTCGetWhiteListSwapOrdItemViewModel>();

            // Type and code are captured once here, so the request and the cache key refer to the
            // same account even if the selection changes meanwhile.
            var acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            var acct = AccountComprehensiveInfo.CurrentAccount.Account;

            var key = acctType + "_" + acct;
            string userId;
            // No mapping means no request and no cache entry, so a later load tries again.
            if (WHelper.EQDAcctToUserIdMaps.TryGetValue(key, out userId) == false)
            {
                return;
            }

            // As in LoadPartyInfoInquiry, the worker fills captured locals and the continuation
            // applies them on the UI thread.
            await Task.Run(async () =>
            {
                // Fetches the whitelist entries for this account type and code.
                ret = await CATSAwaitAdapter.OTCGetWhiteListSwapOrd(acctType, acct);
                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var item in ret.retVal)
                        {
                            if (item != null)
                            {
                                var vm = new OTCGetWhiteListSwapOrdItemViewModel();
                                OTCServiceUtils.CopyOTCGetWhiteListSwapOrd(vm, item);
                                WhiteList.Add(vm);
                            }
                        }
                    }
                }
            }).ContinueWith(x =>
            {
                // Runs on the UI thread after the worker, even when the worker faulted, and the
                // awaiting caller resumes only after it finishes.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            //当前查询有序化，所以此处采用加锁方式
                            lock (_SyncWhiteListInquiryLock)
                            {
                                // With a blank user ID nothing is stored, even after a successful
                                // reply.
                                if (!string.IsNullOrWhiteSpace(userId))
                                {
                                    // Replaces any earlier list; an empty reply is stored too,
                                    // which marks the account as loaded and prevents further
                                    // reloads.
                                    OTCServiceUtils._DicWhiteListSwapOrd[userId + acct] = WhiteList;
                                }
                            }
                            // Skips the failure log after a successful reply.
                            return;
                        }
                    }
                    //查询失败
                    WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz OTCSecurSrcSubViewModel OTCGetWhiteListSwapOrd failed:{ret.nRetCode}_{ret.sErrorMsg}");
                });
            });
        }
    }



    /// <summary>
    /// OTC二级额度查询-基类
    /// </summary>
    public class OTCServiceBaseViewModel : BaseViewModel
    {

        /// <summary>
        /// Backing field for CurrentAccount; only changed through the property so the hook runs.
        /// </summary>
        private ModelAccount _CurrentAccount;
        private bool _IsEqdSuperAcct;

        /// <summary>
        /// 当前账户属性，用于主动变更当前账户时
        /// </summary>
        public ModelAccount CurrentAccount
        {
            get => this._CurrentAccount;
            set
            {
                // Compared by reference, so assigning the same instance does nothing, while a
                // different instance with equal content still counts as a change.
                if (!object.ReferenceEquals(this._CurrentAccount, value))
                {
                    this._CurrentAccount = value;
                    this.OnPropertyChanged("CurrentAccount");
                    // Called after the property notification, so an override sees the new value
                    // already stored and announced.
                    this.OnCurrentAccountChanged();
                }
            }
        }

        /// <summary>
        /// 是否为权益汇总账户
        /// </summary>
        public bool IsEqdSuperAcct
        {
            get { return _IsEqdSuperAcct; }
            set { UpdateProperty(ref _IsEqdSuperAcct, value); }
        }

        /// <summary>
        /// 改变账户后调用
        /// </summary>
        protected virtual void OnCurrentAccountChanged()
        {

        }

    }

    /// <summary>
    /// 48066.子券表查询列表返回model
    /// </summary>
    public class OTCGetSplitInstrListItem
    {
        /// <summary>
        /// 账户代码
        /// </summary>
        public string ACCT { get; set; } = string.Empty;

        /// <summary>
        /// 账户类型
        /// </summary>
        public string ACCTTYPE { get; set; } = string.Empty;

        /// <summary>
        /// 总记录数
        /// </summary>
        public string DATAROWS { get; set; } = string.Empty;

        /// <summary>
        /// 申券ID
        /// </summary>
        public string SPLIT_ID { get; set; } = string.Empty;

        /// <summary>
        /// 合约ID
        /// </summary>
        public string CONTRACT_ID { get; set; } = string.Empty;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string I_CODE { get; set; } = string.Empty;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string I_NAME { get; set; } = string.Empty;

        /// <summary>
        /// 1：港股通 2:二级市场
        /// </summary>
        public string M_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 1.股票 2.基金 3.债券 4.ETO 5.最优交割品.
        /// </summary>
        public string A_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 1：买入u 2卖出u 3买入c 4 卖出c
        /// </summary>
        public string TRADE_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 申券申踏价格
        /// </summary>
        public string SPLIT_PRICE { get; set; } = string.Empty;

        /// <summary>
        /// 申券申踏数量
        /// </summary>
        public string SPLIT_COUNT { get; set; } = string.Empty;

        /// <summary>
        /// 申券申踏操作员
        /// </summary>
        public string USER_ID { get; set; } = string.Empty;

        /// <summary>
        /// 0：开仓成功1：平仓成功3平仓部分成功
        /// </summary>
        public string DEAL_STATUS { get; set; } = string.Empty;

        /// <summary>
        /// 0:申券申踏成功2申券申踏部分成功9:申券申踏失败
        /// </summary>
        public string SPLIT_STATUS { get; set; } = string.Empty;

        /// <summary>
        /// 1:申券 2:申踏
        /// </summary>
        public string SPLIT_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 合约乘数
        /// </summary>
        public string MULTIPLIER { get; set; } = string.Empty;

        /// <summary>
        /// PB 标志
        /// </summary>
        public string PB_FLAG { get; set; } = string.Empty;

        /// <summary>
        /// 申券申踏金额
        /// </summary>
        public string DEAL_AMOUNT { get; set; } = string.Empty;

        /// <summary>
        /// 申券申踏请求日期
        /// </summary>
        public string ORDER_DATE { get; set; } = string.Empty;
    }
    /// <summary>
    /// 48061.意向额度单据查询返回model
    /// </summary>
    public class OTCGetSwapOrderItem
    {
        /// <summary>
        /// 合约ID
        /// </summary>
        public string CONTRACT_ID { get; set; } = string.Empty;

        /// <summary>
        /// 市场来源
        /// </summary>
        public string MARKET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 资产类型
        /// </summary>
        public string ASSET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string INST_CODE { get; set; } = string.Empty;

        /// <summary>
        /// 交易类型
        /// </summary>
        public string TRADE_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 申报日期
        /// </summary>
        public string ORDER_DATE { get; set; } = string.Empty;

        /// <summary>
        /// 申报号
        /// </summary>
        public string ORDER_ID { get; set; } = string.Empty;

        /// <summary>
        /// 申报时间
        /// </summary>
        public string ORDER_TIME { get; set; } = string.Empty;

        /// <summary>
        /// 价格类型
        /// </summary>
        public string PRICE_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 申报数量
        /// </summary>
        public string ORDER_COUNT { get; set; } = string.Empty;

        /// <summary>
        /// 申报价格
        /// </summary>
        public string ORDER_PRICE { get; set; } = string.Empty;

        /// <summary>
        /// 累计成交数量
        /// </summary>
        public string TOTAL_DEAL_COUNT { get; set; } = string.Empty;

        /// <summary>
        /// 完成比例
        /// </summary>
        public string DEAL_PCT { get; set; } = string.Empty;

        /// <summary>
        /// 干净价
        /// </summary>
        public string CLEAN_PRICE { get; set; } = string.Empty;

        /// <summary>
        /// Like the other fields of this reply model, kept as the raw string and defaulting to
        /// empty instead of null.
        /// </summary>
        public string FULL_PRICE { get; set; } = string.Empty;

        /// <summary>
        /// 证券简称
        /// </summary>
        public string SHORTNAME { get; set; } = string.Empty;

        /// <summary>
        /// 操作员ID
        /// </summary>
        public string OPERATOR { get; set; } = string.Empty;

        /// <summary>
        /// 委托状态
        /// </summary>
        public string ORDER_STATUS { get; set; } = string.Empty;

        /// <summary>
        /// 币种
        /// </summary>
        public string CCY_CODE { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string REMARK { get; set; } = string.Empty;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ERROR_INFO { get; set; } = string.Empty;

        /// <summary>
        /// 申报金额
        /// </summary>
        public string DEAL_AMOUNT { get; set; } = string.Empty;
    }
    /// <summary>
    /// 48062_意向额度汇总信息返回model
    /// </summary>
    public class OTCGetQuotaSummaryListItem
    {
        /// <summary>
        /// 账户代码
        /// </summary>
        public string ACCT { get; set; } = string.Empty;

        /// <summary>
        /// 账户类型
        /// </summary>
        public string ACCTTYPE { get; set; } = string.Empty;

        /// <summary>
        /// 资产类型
        /// </summary>
        public string ASSET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string INST_CODE { get; set; } = string.Empty;

        /// <summary>
        /// 超额部分借券费率
        /// </summary>
        public string LOAN_RATE { get; set; } = string.Empty;

        /// <summary>
        /// 证券市场来源
        /// </summary>
        public string MARKET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 实时可用数量
        /// </summary>
        public string RT_AVA_COUNT { get; set; } = string.Empty;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string SECURITY_NAME { get; set; } = string.Empty;

        /// <summary>
        /// 证券简拼
        /// </summary>
        public string SHORTNAMEPY { get; set; } = string.Empty;

        /// <summary>
        /// 交易日期
        /// </summary>
        public string TRADE_DATE { get; set; } = string.Empty;

        
    }
    /// <summary>
    /// 48063_意向额度单据汇总信息返回model
    /// </summary>
    public class OTCGetQuotaOrderListItem
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string ACCTTYPE { get; set; } = string.Empty;

        /// <summary>
        /// 合约ID
        /// </summary>
        public string CONTRACT_ID { get; set; } = string.Empty;

        /// <summary>
        /// 成交数量
        /// </summary>
        public string DEAL_COUNT { get; set; } = string.Empty;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string INST_CODE { get; set; } = string.Empty;

        /// <summary>
        /// 证券市场来源
        /// </summary>
        public string MARKET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 申报数量
        /// </summary>
        public string ORDER_COUNT { get; set; } = string.Empty;

        /// <summary>
        /// 指令状态
        /// </summary>
        public string ORDER_STATUS { get; set; } = string.Empty;

        /// <summary>
        /// 申报日期
        /// </summary>
        public string REQ_DATE { get; set; } = string.Empty;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string SECURITY_NAME { get; set; } = string.Empty;

        /// <summary>
        /// 交易日期
        /// </summary>
        public string TRADE_DATE { get; set; } = string.Empty;

        /// <summary>
        /// 定位类型
        /// </summary>
        public string QUOTA_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 申报号
        /// </summary>
        public string ORDER_ID { get; set; } = string.Empty;

        /// <summary>
        /// 借券费率
        /// </summary>
        public string LOAN_RATE { get; set; } = string.Empty;
    }
    /// <summary>
    /// 48064意向额度申请 --请求返回model
    /// </summary>
    public class OTCPutQuotaSetOrderItem
    {
        /// <summary>
        /// 申报号
        /// </summary>
        public string ORDER_ID { get; set; } = string.Empty;

        /// <summary>
        /// 指令状态
        /// </summary>
        public string ORDER_STATUS { get; set; } = string.Empty;

        /// <summary>
        /// 请求编号
        /// </summary>
        public string REQ_ID { get; set; } = string.Empty;

        /// <summary>
        /// 系统号
        /// </summary>
        public string SYS_ID { get; set; } = string.Empty;

        /// <summary>
        /// 系统ID
        /// </summary>
        public string USER_ID { get; set; } = string.Empty;
    }

    /// <summary>
    /// 48067意向申请 --请求返回model
    /// </summary>
    public class OTCPutIntentQuotaApplyItem
    {
        /// <summary>
        /// 请求编号
        /// </summary>
        public string REQ_ID { get; set; } = string.Empty;

        /// <summary>
        /// 系统号
        /// </summary>
        public string SYS_ID { get; set; } = string.Empty;

        /// <summary>
        /// 系统ID
        /// </summary>
        public string USER_ID { get; set; } = string.Empty;
    }

    /// <summary>
    /// 48067意向申请 --请求定位信息[LOCATE_LIST]model
    /// </summary>
    public class OTCPutIntentQuotaApplyReqLocateListItem
    {
        /// <summary>
        /// The only non-string member of this request item; it defaults to 0 when not set.
        /// </summary>
        public long ORDER_COUNT { get; set; }

        /// <summary>
        /// 证券代码
        /// </summary>
        public string INST_CODE { get; set; } = string.Empty;

        /// <summary>
        /// 市场类型
        /// </summary>
        public string MARKET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 资产类型
        /// </summary>
        public string ASSET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string REMARK { get; set; } = string.Empty;

    }

    /// <summary>
    /// OTC-48059查询GC 持仓.返回model
    /// </summary>
    public class OTCGetSwapPositionItem
    {
        /// <summary>
        /// Leaves every column at its empty-string default.
        /// </summary>
        public OTCGetSwapPositionItem() { }

        /// <summary>
        /// An item holding the one column of the detail item (the property of that column name).
        /// </summary>
        public OTCGetSwapPositionItem(OTCGetSwapDetailItem detailItem)
        {
            // Looks up a public property whose name equals ColName and sets it to ColValue; for
            // example ColName "INST_CODE" fills only INST_CODE and leaves the rest empty. An
            // unknown name is skipped through the null-conditional, while a null name makes
            // GetProperty throw.
            GetType().GetProperty(detailItem.ColName)?.SetValue(this, detailItem.ColValue);
        }

        /// <summary>
        /// Filled either by direct assignment or by the column-name constructor above, like every
        /// other column here.
        /// </summary>
        public string ASSET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 持仓均价
        /// </summary>
        public string AVG_COST { get; set; } = string.Empty;

        /// <summary>
        /// 币种
        /// </summary>
        public string CCY_CODE { get; set; } = string.Empty;

        /// <summary>
        /// 合约ID
        /// </summary>
        public string CONTRACT_ID { get; set; } = string.Empty;

        /// <summary>
        /// 总记录数
        /// </summary>
        public string DATAROWS { get; set; } = string.Empty;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string INST_CODE { get; set; } = string.Empty;

        /// <summary>
        /// P:regular_T2;Tplus_2:UBR;H:UBR
        /// </summary>
        public string IS_PTH { get; set; } = string.Empty;

        /// <summary>
        /// 最近收盘日
        /// </summary>
        public string LAST_CLOSE_DATE { get; set; } = string.Empty;

        /// <summary> 
        ///  LS：Long/Short
        /// </summary>
        public string LS { get; set; } = string.Empty;

        /// <summary>
        /// 证券市场来源
        /// </summary>
        public string MARKET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 累计盈亏
        /// </summary>
        public string REALIZED_PNL { get; set; } = string.Empty;

        /// <summary>
        /// 实时可用
        /// </summary>
        public string RT_AVA_COUNT { get; set; } = string.Empty;

        /// <summary>
        /// 实时成交子单买入
        /// </summary>
        public string RT_BUY_DEAL_COUNT { get; set; } = string.Empty;

        /// <summary>
        /// 实时成本
        /// </summary>
        public string RT_COST { get; set; } = string.Empty;

        /// <summary>
        /// 实时数量
        /// </summary>
        public string RT_COUNT { get; set; } = string.Empty;

        /// <summary>
        /// 实时申报子单买入
        /// </summary>
        public string RT_ORDER_FRE_COUNT { get; set; } = string.Empty;

        /// <summary>
        /// 实时成交子单卖出
        /// </summary>
        public string RT_SELL_DEAL_COUNT { get; set; } = string.Empty;

        /// <summary>
        /// 证券简称
        /// </summary>
        public string SHORTNAME { get; set; } = string.Empty;

    }

    /// <summary>
    /// OTC-48060查询GC 白名单-回报数据model
    /// </summary>
    public class OTCGetWhiteListOptionItem
    {
        /// <summary>
        /// 证券代码
        /// </summary>
        public string I_CODE { get; set; } = string.Empty;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string I_NAME { get; set; } = string.Empty;

        /// <summary>
        /// 币种
        /// </summary>
        public string CCY_CODE { get; set; } = string.Empty;

        /// <summary>
        /// 万德代码
        /// </summary>
        public string WIND_CODE { get; set; } = string.Empty;

        /// <summary>
        /// 简拼
        /// </summary>
        public string SPELL { get; set; } = string.Empty;

        /// <summary>
        /// 市场类型
        /// </summary>
        public string MARKET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 账簿
        /// </summary>
        public string BOOK { get; set; } = string.Empty;

        /// <summary>
        /// 资产类型
        /// </summary>
        public string ASSET_TYPE { get; set; } = string.Empty;
    }

    /// <summary>
    /// OTC-48053查询 GC 白名单
    /// </summary>
    public class OTCGetWhiteListSwapItem
    {
        /// <summary>
        /// 证券代码
        /// </summary>
        public string INST_CODE { get; set; } = string.Empty;

        /// <summary>
        /// 证券简称
        /// </summary>
        public string SHORTNAME { get; set; } = string.Empty;

        /// <summary>
        /// 市场类型
        /// </summary>
        public string MARKET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// 资产类型
        /// </summary>
        public string ASSET_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// P:regular_T2;Tplus_2:UBR;H:UBR
        /// </summary>
        public string IS_PTH { get; set; } = string.Empty;

        /// <summary>
        /// 买入金额费率
        /// </summary>
        public string BUY_AMT_FEE_RATE { get; set; } = string.Empty;

        /// <summary>
        /// 买券还券的费率
        /// </summary>
        public string BUY_COVER_AMT_FEE_RATE { get; set; } = string.Empty;

        /// <summary>
        /// 卖出的费率
        /// </summary>
        public string SELL_AMT_FEE_RATE { get; set; } = string.Empty;

        /// <summary>
        /// 卖空卖出的费率
        /// </summary>
        public string SHORT_SELL_AMT_FEE_RATE { get; set; } = string.Empty;

        /// <summary>
        /// 多头阶段初始保证金比例
        /// </summary>
        public string MARGIN_RATIO_L_I { get; set; } = string.Empty;

        /// <summary>
        /// 空头初始保证金比例
        /// </summary>
        public string MARGIN_RATIO_S_I { get; set; } = string.Empty;

        /// <summary>
        /// 多头维持保证金比例
        /// </summary>
        public string MARGIN_RATIO_L_M { get; set; } = string.Empty;

        /// <summary>
        /// 空头维持保证金比例
        /// </summary>
        public string MARGIN_RATIO_S_M { get; set; } = string.Empty;

        /// <summary>
        /// 买入数量费率
        /// </summary>
        public string BUY_QTY_FEE_RATE { get; set; } = string.Empty;

        /// <summary>
        /// 买券还券的费率
        /// </summary>
        public string BUY_COVER_QTY_FEE_RATE { get; set; } = string.Empty;

        /// <summary>
        /// 卖出的费率
        /// </summary>
        public string SELL_QTY_FEE_RATE { get; set; } = string.Empty;

        /// <summary>
        /// 卖空卖出的费率
        /// </summary>
        public string SHORT_SELL_QTY_FEE_RATE { get; set; } = string.Empty;

        /// <summary>
        /// 多头初始保证金折算比
        /// </summary>
        public string DISCOUNT_RATIO_L_P { get; set; } = string.Empty;

        /// <summary>
        /// 空头初始保证金折算比
        /// </summary>
        public string DISCOUNT_RATIO_S_P { get; set; } = string.Empty;

        /// <summary>
        /// 多头维持保证金折算比
        /// </summary>
        public string DISCOUNT_RATIO_L_L { get; set; } = string.Empty;

        /// <summary>
        /// 空头维持保证金折算比
        /// </summary>
        public string DISCOUNT_RATIO_S_L { get; set; } = string.Empty;

        /// <summary>
        /// 万分比分母
        /// </summary>
        public string DENOMINATOR { get; set; } = string.Empty;

        /// <summary>
        /// "CNY"
        /// </summary>
        public string CCY_CODE { get; set; } = string.Empty;

        /// <summary>
        /// "ZQJT"
        /// </summary>
        public string SPELL { get; set; } = string.Empty;

        /// <summary>
        /// 最小变动价位
        /// </summary>
        public string TICK_SIZE { get; set; } = string.Empty;

        /// <summary>
        /// 最小买入单位
        /// </summary>
        public string ROUND_LOT_SIZE { get; set; } = string.Empty;

        /// <summary>
        /// 是否需追保 1N/2Y
        /// </summary>
        public string IS_MARGIN_FLAG { get; set; } = string.Empty;

        /// <summary>
        /// 策略乘数 "1.0000"
        /// </summary>
        public string MULTIPLIER { get; set; } = string.Empty;

        /// <summary>
        /// 多头自动平仓触发数量
        /// </summary>
        public string QUANTITY_L { get; set; } = string.Empty;

        /// <summary>
        /// 空头自动平仓触发数量
        /// </summary>
        public string QUANTITY_S { get; set; } = string.Empty;
    }

}
