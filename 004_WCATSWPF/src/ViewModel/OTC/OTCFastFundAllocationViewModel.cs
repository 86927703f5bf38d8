/*
 * Lets the user move funds between the Shenzhen and Shanghai sides of one selected account. Two
 * kinds of account are handled: SWAP accounts read balances from a subscribed SWAP asset
 * collection, and QFEQD/QGFEQD accounts query cash balances per account. A filter on the account
 * source view fills the local account list and an account-to-type map. Selecting an account in
 * AccountView runs CurrentAcctChanged, which resets the form and loads both sides. The direction
 * commands copy the paying side's available amount into FundAv. FundAv and OccurBalance re-check
 * the over-limit warning, which gates the two transfer commands.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// State comes in per-side groups: SzAcct, SzAcctType, CurrentSZHTSSWAPFund and SZFundViewModel
    /// for Shenzhen, plus the matching Sh/SH members for Shanghai. A side with no data is cleared
    /// by emptying its strings and replacing its view models with fresh instances.
    /// </summary>
    public class OTCFastFundAllocationViewModel : OTCServiceBaseViewModel
    {
        #region const
        // 账户类型常量
        private const string ACCTTYPE_SZHTSSWAP = "SZHTSSWAP";
        private const string ACCTTYPE_SHHTSSWAP = "SHHTSSWAP";
        /// <summary>
        /// The QFEQD and QGFEQD type strings are compared only when an invalid account is handled,
        /// to tell which side's fields to clear. Valid accounts of these kinds are recognised
        /// through CATSBizBase checks instead.
        /// </summary>
        private const string ACCTTYPE_SZQFEQD = "SZQFEQD";
        private const string ACCTTYPE_SHQFEQD = "SHQFEQD";
        private const string ACCTTYPE_SZQGFEQD = "SZQGFEQD";
        private const string ACCTTYPE_SHQGFEQD = "SHQGFEQD";
        #endregion

        #region bind view
        /// <summary>
        /// Localized labels for the two sides, initialized once for the type. DialOutText is
        /// compared against them by value to decide which side pays, and the direction commands
        /// assign exactly these strings.
        /// </summary>
        static string  _ShangHai=ResourcesHelper.GetResource("Res_Shanghai", null), _ShenZhen= ResourcesHelper.GetResource("Res_Shenzhen", null);
        private CollectionView _AccountView;
        /// <summary>
        /// Sorted view over _Accounts that the UI binds to; its CurrentChanged event is what drives
        /// account selection and loading.
        /// </summary>
        public CollectionView AccountView
        {
            get { return _AccountView; }
            set
            {
                if (_AccountView == value) return;
                _AccountView = value;
                OnPropertyChanged(nameof(AccountView));
            }
        }

        private string _SelectedAccount = string.Empty;
        /// <summary>
        /// Account number of the current selection, or empty when nothing is selected. It keys
        /// _DicAccount lookups, and the async balance query compares against it to drop replies for
        /// an account the user has left.
        /// </summary>
        public string SelectedAccount
        {
            get { return _SelectedAccount; }
            set { if (_SelectedAccount != value) { _SelectedAccount = value;OnPropertyChanged(nameof(SelectedAccount)); } }
        }

        private ViewModel.Mine.AccountSWAPFundViewModel _CurrentSZHTSSWAPFund=new ViewModel.Mine.AccountSWAPFundViewModel();
        /// <summary>
        /// SWAP fund snapshot for the Shenzhen side. It starts as an empty instance and becomes
        /// null when CurrentAcctChanged finds no matching valid asset, which disables
        /// TransferCommand.
        /// </summary>
        public ViewModel.Mine.AccountSWAPFundViewModel CurrentSZHTSSWAPFund
        {
            get { return _CurrentSZHTSSWAPFund; }
            set
            {
                if (_CurrentSZHTSSWAPFund == value) return;
                _CurrentSZHTSSWAPFund = value;
                OnPropertyChanged(nameof(CurrentSZHTSSWAPFund));
            }
        }

        private ViewModel.Mine.AccountSWAPFundViewModel _CurrentSHHTSSWAPFund = new ViewModel.Mine.AccountSWAPFundViewModel();
        public ViewModel.Mine.AccountSWAPFundViewModel CurrentSHHTSSWAPFund
        {
            get { return _CurrentSHHTSSWAPFund; }
            set
            {
                if (_CurrentSHHTSSWAPFund == value) return;
                _CurrentSHHTSSWAPFund = value;
                OnPropertyChanged(nameof(CurrentSHHTSSWAPFund));
            }
        }

        private OTCGetCashBalFastItemViewModel _SZFundViewModel = new OTCGetCashBalFastItemViewModel();
        /// <summary>
        /// Cash-balance item for the Shenzhen side of a QFEQD/QGFEQD account, replaced by a fresh
        /// empty instance whenever that side is cleared; FundAv reads its transable and fetchable
        /// amounts.
        /// </summary>
        public OTCGetCashBalFastItemViewModel SZFundViewModel
        {
            get { return _SZFundViewModel; }
            set
            {
                UpdateProperty(ref _SZFundViewModel, value);
            }
        }
        
        private OTCGetCashBalFastItemViewModel _SHFundViewModel = new OTCGetCashBalFastItemViewModel();
        public OTCGetCashBalFastItemViewModel SHFundViewModel
        {
            get { return _SHFundViewModel; }
            set
            {
                UpdateProperty(ref _SHFundViewModel, value);
            }
        }
        #endregion

        #region private
        /// <summary>
        /// Live SWAP asset collection obtained from the adapter subscription; AssetSubed and
        /// CurrentAcctChanged search it by account type and account number.
        /// </summary>
        public AccountSWAPAssetCollection SWAPAssets
        {
            get;
            private set;
        }

        /// <summary>
        /// Source view of accounts whose filter is AccountFilter, so evaluating the filter both
        /// decides visibility and keeps _Accounts and _DicAccount up to date.
        /// </summary>
        public ICollectionView AccountsSouceView
        {
            get;private set;
        }
        #endregion

        #region 

        // 添加锁对象
        private object SZFundMutex = new object();
        /// <summary>
        /// Separate locks for the Shenzhen and Shanghai SWAP fund fields, taken around their
        /// read-then-assign steps in AssetSubed and CurrentAcctChanged, so each side is locked on
        /// its own.
        /// </summary>
        private object SHFundMutex = new object();
        private EventHandler AssetSubedHandler;
        /// <summary>
        /// Guards _Accounts; the same object is given to the view and to WPF collection
        /// synchronization, so WPF takes this lock when it reads the collection while it changes.
        /// </summary>
        private object _AccountMutex = new object();
        private ObservableCollection<ModelAccount> _Accounts = new ObservableCollection<ModelAccount>();
        /// <summary>
        /// Maps an account number to the QFEQD/QGFEQD account types recorded for it, such as one
        /// Shenzhen and one Shanghai type. Only AccountFilter's QFEQD branch adds entries, so a key
        /// here marks the account as non-SWAP for ResetCommand and RefreshFundCommand.
        /// </summary>
        private Dictionary<string, List<string>> _DicAccount = new Dictionary<string, List<string>>();
        #endregion

        #region nonkeypad
        private string _SzAcct = string.Empty;
        private string _PromptText = string.Empty;
        /// <summary>
        /// Wiring order: the asset subscription comes first, while SelectedAccount is still empty,
        /// so early pushes are ignored by AssetSubed. The sorted view and collection
        /// synchronization are set up before the source filter is attached, and setting the filter
        /// makes the source view evaluate AccountFilter, which fills _Accounts.
        /// </summary>
        public OTCFastFundAllocationViewModel()
        {
            // Subscribing returns the shared collection that later lookups search; the handler
            // registered next reacts to its pushes for the selected account.
            SWAPAssets = CATSAssetAdapter.Singleton.SubSWAPAssets();
            AssetSubedHandler = new EventHandler(AssetSubed);
            CATSAssetAdapter.Singleton.RegisterAssetSubed(AssetSubedHandler);
            AccountView = SyncNeedListCollecitonView.SafeCreateView(this._Accounts, this._AccountMutex);
            // Accounts sort by SortIndex first, and ties on SortIndex are ordered by account
            // number.
            this.AccountView.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
            this.AccountView.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));
            BindingOperations.EnableCollectionSynchronization(this._Accounts, this._AccountMutex);
            // The adapter supplies the account source; _Accounts receives entries only through the
            // filter attached on the next line.
            AccountsSouceView = CATSAccountInfoAdapter.CreateValideAccountView();
            AccountsSouceView.Filter = item => this.AccountFilter(item as ModelAccount);
            AccountView.CurrentChanged += AccountView_CurrentChanged;
        }
        /// <summary>
        /// Handles SWAP asset pushes. The sender must be a non-empty list of key/value pairs, but
        /// its contents are not read. When the selected account has a valid Shenzhen or Shanghai
        /// SWAP asset, a null fund field is filled with it and that side's account and type are
        /// set. A field that already holds an instance is kept, so only the account fields change.
        /// </summary>
        private void AssetSubed(object sender, EventArgs arg)
        {
            if (sender == null)
                return;
            if (SWAPAssets == null)
                return;
            if (SelectedAccount.IsNullOrEmptyOrWhiteSpace())
                return;

            List<KeyValuePair<string, string>> resultCashPositionUpdate = sender as List<KeyValuePair<string, string>>;
            if (resultCashPositionUpdate != null && resultCashPositionUpdate.Count() > 0)
            {
                // Matches on type and account and re-checks validity with the adapter; with no
                // match the Shenzhen side is left exactly as it was.
                var curAcctSZ = SWAPAssets.FirstOrDefault(x => x.AccountType == ACCTTYPE_SZHTSSWAP && x.Account == SelectedAccount && CATSAccountInfoAdapter.IsAccountValide(SelectedAccount, ACCTTYPE_SZHTSSWAP));
                if (curAcctSZ != null)
                {
                    lock (SZFundMutex)
                    {
                        if (CurrentSZHTSSWAPFund == null)
                        {
                            CurrentSZHTSSWAPFund = curAcctSZ;
                        }
                        if (CurrentSZHTSSWAPFund != null)
                        {
                            SzAcct = CurrentSZHTSSWAPFund.Account;
                            SzAcctType = ACCTTYPE_SZHTSSWAP;
                        }
                        else
                        {
                            SzAcct = string.Empty;
                            SzAcctType = string.Empty;
                        }
                    }
                }


                // Same steps for the Shanghai side, under its own lock.
                var curAcctSH = SWAPAssets.FirstOrDefault(x => x.AccountType == ACCTTYPE_SHHTSSWAP && x.Account == SelectedAccount && CATSAccountInfoAdapter.IsAccountValide(SelectedAccount, ACCTTYPE_SHHTSSWAP));
                if (curAcctSH != null)
                {
                    lock (SHFundMutex)
                    {
                        if (CurrentSHHTSSWAPFund == null)
                        {
                            CurrentSHHTSSWAPFund = curAcctSH;
                        }
                        if (CurrentSHHTSSWAPFund != null)
                        {
                            ShAcct = CurrentSHHTSSWAPFund.Account;
                            ShAcctType = ACCTTYPE_SHHTSSWAP;
                        }
                        else
                        {
                            ShAcct = string.Empty;
                            ShAcctType = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shenzhen-side account number sent in transfer requests. It is also one of the two fields
        /// that SelectExtra's setter requires to be non-empty before it recomputes FundAv.
        /// </summary>
        public string SzAcct
        {
            get { return _SzAcct; }
            set { if (_SzAcct != value) { _SzAcct = value; OnPropertyChanged(nameof(SzAcct)); } }
        }


        /// <summary>
        /// Result message of the last transfer, cleared when each submission starts and by
        /// ResetCommand.
        /// </summary>
        public string PromptText
        {
            get { return _PromptText; }
            set { UpdateProperty(ref _PromptText, value); }
        }

        private string _ShAcct = string.Empty;
        /// <summary>
        /// Shanghai-side account number sent in transfer requests; SelectExtra's setter also
        /// requires it to be filled.
        /// </summary>
        public string ShAcct
        {
            get { return _ShAcct; }
            set { UpdateProperty(ref _ShAcct, value); }
        }
        private string _SzAcctType = string.Empty;
        /// <summary>
        /// Type sent with SzAcct. For QFEQD/QGFEQD accounts it is the Shenzhen type taken from
        /// _DicAccount, and QFEQDTransferCommand uses it with SzAcct to look up the user id
        /// whichever way funds move.
        /// </summary>
        public string SzAcctType
        {
            get { return _SzAcctType; }
            set { UpdateProperty(ref _SzAcctType, value); }
        }
        private bool _IsDisplayWarnText;
        /// <summary>
        /// Set only by the OccurBalance and FundAv setters; while true, both transfer commands are
        /// disabled.
        /// </summary>
        public bool IsDisplayWarnText
        {
            get { return _IsDisplayWarnText; }
            set { UpdateProperty(ref _IsDisplayWarnText, value); }
        }
        /// <summary>
        /// Default warning text shown with IsDisplayWarnText; nothing in this class changes it.
        /// </summary>
        private string _WarnText = "调拨金额需小于最大可调拨金额";
        public string WarnText
        {
            get { return _WarnText; }
            set { UpdateProperty(ref _WarnText, value); }
        }
        private string _ShAcctType = string.Empty;
        /// <summary>
        /// Shanghai-side type; SelectExtra's setter uses it to choose between SWAP fund amounts and
        /// cash-item amounts.
        /// </summary>
        public string ShAcctType
        {
            get { return _ShAcctType; }
            set { UpdateProperty(ref _ShAcctType, value); }
        }
        private bool _IsSwapAcct = false;
        /// <summary>
        /// Reflects whether the selected account's type is SWAP; it is set on selection and not
        /// read back in this class.
        /// </summary>
        public bool IsSwapAcct
        {
            get { return _IsSwapAcct; }
            set { UpdateProperty(ref _IsSwapAcct, value); }
        }
        /// <summary>
        /// Runs when the selection in AccountView moves. A SWAP account keeps its previous side
        /// fields and lets CurrentAcctChanged re-derive them. Any other account first clears both
        /// sides' accounts, types and cash items, so the last account's values do not show while
        /// its query runs. With no current item, everything is reset, including both SWAP fund
        /// fields, which become empty instances.
        /// </summary>
        private void AccountView_CurrentChanged(object sender, EventArgs e)
        {
            CollectionView view = sender as CollectionView;
            if (view != null && view.CurrentItem != null)
            {
                ModelAccount modelAccount = view.CurrentItem as ModelAccount;
                if (modelAccount != null)
                {
                    if (CATSBizBase.IsSWAPAcct(modelAccount.AcctType))
                    {
                        IsSwapAcct = true;
                        // SelectedAccount is set before CurrentAcctChanged runs because
                        // ResetCommand picks SelectExtra by looking SelectedAccount up in
                        // _DicAccount, and the async query compares against it when its reply
                        // returns.
                        SelectedAccount = modelAccount.Account;
                        CurrentAcctChanged(modelAccount);
                    }
                    else
                    {
                        ShAcct = string.Empty;
                        ShAcctType = string.Empty;
                        SzAcct = string.Empty;
                        SzAcctType = string.Empty;
                        SHFundViewModel = new OTCGetCashBalFastItemViewModel();
                        SZFundViewModel = new OTCGetCashBalFastItemViewModel();
                        IsSwapAcct = false;
                        SelectedAccount = modelAccount.Account;
                        CurrentAcctChanged(modelAccount);
                    }
                }
                else
                {
                    // A current item that is not a ModelAccount only clears the selection; the
                    // side fields keep their values.
                    SelectedAccount = string.Empty;
                }
            }
            else
            {
                SelectedAccount = string.Empty;

                ShAcct = string.Empty;
                ShAcctType = string.Empty;
                CurrentSHHTSSWAPFund = new ViewModel.Mine.AccountSWAPFundViewModel();
                SHFundViewModel = new OTCGetCashBalFastItemViewModel();
                SzAcct = string.Empty;
                SzAcctType = string.Empty;
                CurrentSZHTSSWAPFund = new ViewModel.Mine.AccountSWAPFundViewModel();
                SZFundViewModel = new OTCGetCashBalFastItemViewModel();
            }
        }
        /// <summary>
        /// Resets the form through ResetCommand, then loads both sides. For a SWAP account, each
        /// side's fund is looked up again only when the field is null or holds another account, so
        /// repeated calls for the same account keep the existing instance. The account fields are
        /// then set or cleared depending on whether a fund exists. Non-SWAP accounts go through
        /// OTCGetCashBalFast, and a null curAcct only resets the form.
        /// </summary>
        private void CurrentAcctChanged(ModelAccount curAcct)
        {
            ResetCommand.Execute(null);
            if (curAcct != null)
            {
                if (CATSBizBase.IsSWAPAcct(curAcct.AcctType))
                {
                    if (SWAPAssets != null)
                    {
                        lock (SZFundMutex)
                        {
                            // Example: switching from account A to B finds
                            // CurrentSZHTSSWAPFund.Account equal to A, so the code searches again
                            // for a valid SZHTSSWAP asset of B. If there is none, the field
                            // becomes null and SzAcct and SzAcctType are cleared.
                            if (CurrentSZHTSSWAPFund == null || (CurrentSZHTSSWAPFund != null && CurrentSZHTSSWAPFund.Account != curAcct.Account))
                            {
                                CurrentSZHTSSWAPFund = SWAPAssets.FirstOrDefault(x => x.AccountType == ACCTTYPE_SZHTSSWAP && x.Account == curAcct.Account && CATSAccountInfoAdapter.IsAccountValide(curAcct.Account, ACCTTYPE_SZHTSSWAP));
                            }
                            if (CurrentSZHTSSWAPFund != null)
                            {
                                SzAcct = curAcct.Account;
                                SzAcctType = ACCTTYPE_SZHTSSWAP;
                            }
                            else
                            {
                                SzAcct = string.Empty;
                                SzAcctType = string.Empty;
                            }
                        }
                        lock (SHFundMutex)
                        {
                            if (CurrentSHHTSSWAPFund == null || (CurrentSHHTSSWAPFund != null && CurrentSHHTSSWAPFund.Account != curAcct.Account))
                            {
                                CurrentSHHTSSWAPFund = SWAPAssets.FirstOrDefault(x => x.AccountType == ACCTTYPE_SHHTSSWAP && x.Account == curAcct.Account && CATSAccountInfoAdapter.IsAccountValide(curAcct.Account, ACCTTYPE_SHHTSSWAP));
                            }
                            if (CurrentSHHTSSWAPFund != null)
                            {
                                ShAcct = curAcct.Account;
                                ShAcctType = ACCTTYPE_SHHTSSWAP;
                            }
                            else
                            {
                                ShAcct = string.Empty;
                                ShAcctType = string.Empty;
                            }
                        }
                    }
                }
                else
                {
                    OTCGetCashBalFast(curAcct.AcctType, curAcct.Account);
                }
            }
        }

        private bool _IsQuering = false;
        /// <summary>
        /// True while a cash-balance query waits on the service. It blocks RefreshFundCommand,
        /// ResetCommand and both transfer commands.
        /// </summary>
        public bool IsQuering
        {
            get { return _IsQuering; }
            set { UpdateProperty(ref _IsQuering, value); }
        }
        /// <summary>
        /// Queries the cash balances of a QFEQD/QGFEQD account and assigns each returned item to a
        /// side by its branch trade node. It needs a user id mapped from the "acctType_account"
        /// key, the account in _DicAccount, and party info stored under userId + account. A missing
        /// mapping or a blank id clears both sides' types and cash items. A missing _DicAccount
        /// entry or missing party info makes the call do nothing.
        /// </summary>
        private async void OTCGetCashBalFast(string acctType, string account)
        {
            // Example key: type SZQFEQD with account 123 gives "SZQFEQD_123", the same format
            // AccountFilter and OTCGetPartyInfo use.
            string _ = $"{acctType}_{account}";
            if (!WHelper.EQDAcctToUserIdMaps.TryGetValue(_, out string userId))
            {
                SzAcctType = string.Empty;
                SzAcct = SelectedAccount;
                SZFundViewModel = new OTCGetCashBalFastItemViewModel();
                ShAcctType = string.Empty;
                ShAcct = string.Empty;
                SHFundViewModel = new OTCGetCashBalFastItemViewModel();
                return;
            }

            if (!string.IsNullOrWhiteSpace(userId))
            {
                // Until the account is recorded and its party info has arrived, no query is made
                // and nothing changes; a later AccountFilter pass for the selected account or
                // RefreshFundCommand calls this again.
                if (_DicAccount.ContainsKey(account) && OTCServiceUtils._DicPartyInfo.ContainsKey(userId + account))
                {
                    CRetVal<List<OTCGetCashBalFastItem>> ret = new CRetVal<List<OTCGetCashBalFastItem>>();
                    List<OTCGetCashBalFastItemViewModel> CashBalFastInfo = new List<OTCGetCashBalFastItemViewModel>() ;
                    // The service call and the copy into view models run on a thread-pool thread.
                    // ret and CashBalFastInfo are captured locals, so the continuation reads the
                    // results once the task has finished.
                    await Task.Run(async () =>
                    {
                        IsQuering = true;
                        // The trade node passed to the service comes from the stored party info;
                        // IsQuering is raised and lowered around the call on the worker thread.
                        ret = await CATSAwaitAdapter.OTCGetCashBalFast(acctType, account, OTCServiceUtils._DicPartyInfo[userId + account].TradeNode);
                        IsQuering = false;
                        if (ret?.nRetCode == 0)
                        {
                            if (ret?.retVal != null)
                            {
                                foreach (OTCGetCashBalFastItem item in ret.retVal)
                                {
                                    if (item != null)
                                    {
                                        OTCGetCashBalFastItemViewModel cashBalFastItemViewModel = new OTCGetCashBalFastItemViewModel();
                                        OTCServiceUtils.CopyOTCGetCashBalFast(cashBalFastItemViewModel, item);
                                        CashBalFastInfo.Add(cashBalFastItemViewModel);
                                    }
                                }
                            }
                        }
                    }).ContinueWith(new Action<Task>(
                            (Task x) =>
                            {
                                // Results are applied on the UI thread and dropped when the user
                                // has selected another account since the query began, so a slow
                                // reply cannot fill another account's sides.
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    if (SelectedAccount != account) return;
                                    if (ret?.nRetCode == 0 && ret?.retVal != null)
                                    {
                                        // Each item goes to the side whose code appears in its
                                        // BranchTradeNode, with SZ checked before SH. That side's
                                        // type is the first type in _DicAccount for the account
                                        // that contains the same code. An item with neither code
                                        // clears both sides, but a later SZ or SH item in the same
                                        // list can fill them again.
                                        foreach (OTCGetCashBalFastItemViewModel item in CashBalFastInfo)
                                        {
                                            if (item.BranchTradeNode.Contains("SZ"))
                                            {
                                                if (_DicAccount[SelectedAccount].Find(a => a.Contains("SZ")) != null)
                                                {
                                                    SzAcctType = _DicAccount[SelectedAccount].Find(a => a.Contains("SZ"));
                                                    SzAcct = SelectedAccount;
                                                    SZFundViewModel = item;
                                                    // FundAv is refreshed only when this side is the
                                                    // paying one. SelectExtra chooses the amount: "L"
                                                    // uses TransableLongAmount, "S" uses
                                                    // TransableShortAmount and "LS" uses
                                                    // FetchableAmount.
                                                    if (this.DialOutText == _ShenZhen)
                                                    {
                                                        if (this.SelectExtra == "L")
                                                        {
                                                            if (this.SZFundViewModel != null)
                                                            {
                                                                this.FundAv = this.SZFundViewModel.TransableLongAmount.Value;
                                                            }
                                                        }
                                                        else if (this.SelectExtra == "S")
                                                        {
                                                            if (this.SZFundViewModel != null)
                                                            {
                                                                this.FundAv = this.SZFundViewModel.TransableShortAmount.Value;
                                                            }
                                                        }
                                                        else if (this.SelectExtra == "LS")
                                                        {
                                                            if (this.SZFundViewModel != null)
                                                            {
                                                                this.FundAv = this.SZFundViewModel.FetchableAmount.Value;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // The branch node says SZ but no Shenzhen type is
                                                    // recorded for the account, so the Shenzhen side is
                                                    // cleared instead of filled.
                                                    SzAcctType = string.Empty;
                                                    SzAcct = string.Empty;
                                                    SZFundViewModel = new OTCGetCashBalFastItemViewModel();
                                                }
                                            }
                                            else if (item.BranchTradeNode.Contains("SH"))
                                            {
                                                // Same handling for the Shanghai side, keyed on SH
                                                // in both the branch node and the recorded types.
                                                if (_DicAccount[SelectedAccount].Find(a => a.Contains("SH")) != null)
                                                {
                                                    ShAcctType = _DicAccount[SelectedAccount].Find(a => a.Contains("SH"));
                                                    ShAcct = SelectedAccount;
                                                    SHFundViewModel = item;
                                                    if (this.DialOutText == _ShangHai)
                                                    {
                                                        if (this.SelectExtra == "L")
                                                        {
                                                            if (this.SHFundViewModel != null)
                                                            {
                                                                this.FundAv = this.SHFundViewModel.TransableLongAmount.Value;
                                                            }
                                                        }
                                                        else if (this.SelectExtra == "S")
                                                        {
                                                            if (this.SHFundViewModel != null)
                                                            {
                                                                this.FundAv = this.SHFundViewModel.TransableShortAmount.Value;
                                                            }
                                                        }
                                                        else if (this.SelectExtra == "LS")
                                                        {
                                                            if (this.SHFundViewModel != null)
                                                            {
                                                                this.FundAv = this.SHFundViewModel.FetchableAmount.Value;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    ShAcctType = string.Empty;
                                                    ShAcct = string.Empty;
                                                    SHFundViewModel = new OTCGetCashBalFastItemViewModel();
                                                }
                                            }
                                            else
                                            {
                                                SzAcctType = string.Empty;
                                                SzAcct = SelectedAccount;
                                                SZFundViewModel = new OTCGetCashBalFastItemViewModel();
                                                ShAcctType = string.Empty;
                                                ShAcct = string.Empty;
                                                SHFundViewModel = new OTCGetCashBalFastItemViewModel();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A nonzero code or a missing list leaves both sides as
                                        // they were and is only logged.
                                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCFastFundAllocationViewModel OTCGetCashBalFast failed:{ret?.nRetCode}_{ret?.sErrorMsg}");
                                    }
                                });
                            }));

                    // This runs after the awaited continuation has applied the reply. Command
                    // states are then re-queried, since IsQuering and the side fields feed their
                    // CanExecute checks.
                    await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                CommandManager.InvalidateRequerySuggested();// 刷新CanExcuteCommand
                            });
                }
            }
            else
            {
                // A mapping that exists but holds a blank user id clears both sides in the same
                // way as a missing mapping.
                SzAcctType = string.Empty;
                SzAcct = SelectedAccount;
                SZFundViewModel = new OTCGetCashBalFastItemViewModel();
                ShAcctType = string.Empty;
                ShAcct = string.Empty;
                SHFundViewModel = new OTCGetCashBalFastItemViewModel();
            }
        }

        /// <summary>
        /// Clears the Shenzhen SWAP side when its account turns invalid, leaving an empty fund
        /// instance rather than null.
        /// </summary>
        private void ResetCurrentSZAcctChanged()
        {
            CurrentSZHTSSWAPFund = new AccountSWAPFundViewModel();
            SzAcct = string.Empty;
            SzAcctType = string.Empty;
        }

        /// <summary>
        /// Shanghai counterpart, used when a SHHTSSWAP account turns invalid.
        /// </summary>
        private void ResetCurrentSHAcctChanged()
        {
            CurrentSHHTSSWAPFund = new AccountSWAPFundViewModel();
            ShAcct = string.Empty;
            ShAcctType = string.Empty;
        }


        // 添加一个获取PartyInfo的方法
        private async void OTCGetPartyInfo(string acctType, string acct)
        {
            // Fetches party info for one account and copies each item into a view model. Every
            // data entry whose ContractId equals acct is stored under userId + acct, so with
            // several matches the last one wins. Storing happens only when the "acctType_acct" key
            // maps to a non-blank user id. Storing does not start a balance query; the next
            // CurrentAcctChanged or RefreshFundCommand reads the stored TradeNode.
            List<OTCGetPartyInfoItemViewModel> PartyInfo = new List<OTCGetPartyInfoItemViewModel>();

            var future1 = await CATSAwaitAdapter.OTCGetPartyInfo(acctType, acct);
            if (future1 != null && future1.nRetCode == 0 && future1.retVal != null)
            {
                foreach (OTCGetPartyInfoItem items in future1.retVal)
                {
                    if (items != null)
                    {
                        OTCGetPartyInfoItemViewModel item = new OTCGetPartyInfoItemViewModel();
                        OTCServiceUtils.CopyOTCGetPartyInfo(item, items);
                        PartyInfo.Add(item);
                    }
                }
                // The user id is looked up only after the reply arrives, so a mapping that is
                // missing at that point discards the whole reply.
                string _ = $"{acctType}_{acct}";
                if (!WHelper.EQDAcctToUserIdMaps.TryGetValue(_, out string userId))
                {
                    return;
                }
                PartyInfo.ForEach(a =>
                {
                    a.Data.ForEach(b =>
                    {
                        if (b.ContractId == acct)
                        {
                            if (!string.IsNullOrWhiteSpace(userId))
                            {
                                OTCServiceUtils._DicPartyInfo[userId + acct] = b;
                            }
                        }
                    });
                });
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCFastFundAllocationViewModel OTCGetPartyInfo failed:{future1?.nRetCode}_{future1?.sErrorMsg}");
            }
        }
        /// <summary>
        /// Filter predicate for AccountsSouceView that also maintains state. It admits only valid
        /// SWAP, QFEQD and QGFEQD accounts and adds each admitted account number to _Accounts once.
        /// An invalid account of these kinds resets the form and clears the matching side. It is
        /// removed from _Accounts and _DicAccount only when the adapter reports no valid type left
        /// for the number. The account argument is dereferenced without a null check.
        /// </summary>
        private bool AccountFilter(ModelAccount account)
        {
            if (CATSBizBase.IsSWAPAcct(account.AcctType))
            {
                if (account.IsAccountValide)
                {
                    lock (_AccountMutex)
                    {
                        // One account number can appear under several types, but _Accounts keeps
                        // one entry per number, so the first admitted ModelAccount is the one
                        // listed.
                        if (!_Accounts.Any(x => x.Account == account.Account))
                        {
                            _Accounts.Add(account);
                        }
                    }
                    // When the selected account passes the filter again, CurrentAcctChanged
                    // reloads its sides and also resets the form.
                    if (SelectedAccount == account.Account)
                    {
                        CurrentAcctChanged(account);
                    }
                    return true;
                }
                else
                {
                    // The form is reset for any invalid account, including one that is not
                    // selected.
                    this.ResetCommand.Execute(null);
                    if (_Accounts.Any(x => x.Account == account.Account))
                    {
                        if (account.AcctType == ACCTTYPE_SHHTSSWAP)
                        {
                            this.ResetCurrentSHAcctChanged();
                        }
                        else if (account.AcctType == ACCTTYPE_SZHTSSWAP)
                        {
                            this.ResetCurrentSZAcctChanged();
                        }
                    }
                    // IsAccountValideByAccount checks the account number across types. A number
                    // with another valid type keeps its entry, and only this type's side is
                    // cleared.
                    if (!CATSAccountInfoAdapter.IsAccountValideByAccount(account.Account))
                    {
                        lock (_AccountMutex)
                        {
                            _Accounts.RemoveAll(x => x.Account == account.Account);
                            _DicAccount.Remove(account.Account);
                        }
                    }
                    return false;
                }

            }
            else if (CATSBizBase.IsQFEQDAcct(account.AcctType) || CATSBizBase.IsQGFEQDAcct(account.AcctType))
            {
                if (account.IsAccountValide)
                {
                    lock (_AccountMutex)
                    {
                        if (!_Accounts.Any(x => x.Account == account.Account))
                        {
                            _Accounts.Add(account);
                        }
                        
                        // For an account with a user-id mapping, a type not yet recorded is added
                        // to _DicAccount. For a non-blank user id, OTCGetPartyInfo is then called,
                        // subject to a _DicPartyInfo check. An already recorded type does nothing,
                        // so repeated filter passes do not fetch again.
                        string _ = $"{account.AcctType}_{account.Account}";
                        if (WHelper.EQDAcctToUserIdMaps.TryGetValue(_, out string userId))
                        {
                            if (_DicAccount.ContainsKey(account.Account))
                            {
                                if (_DicAccount[account.Account].Find(a => a == account.AcctType) == null)
                                {
                                    _DicAccount[account.Account].Add(account.AcctType);
                                    if (!string.IsNullOrWhiteSpace(userId))
                                    {
                                        if (!OTCServiceUtils._DicPartyInfo.ContainsKey(($"{userId}{account}")))
                                        {
                                            OTCGetPartyInfo(account.AcctType, account.Account);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                List<string> _string = new List<string>();
                                _string.Add(account.AcctType);
                                _DicAccount[account.Account] = _string;
                                if (!string.IsNullOrWhiteSpace(userId))
                                {
                                    if (!OTCServiceUtils._DicPartyInfo.ContainsKey(($"{userId}{account}")))
                                    {
                                        OTCGetPartyInfo(account.AcctType, account.Account);
                                    }
                                }
                            }
                        }
                    }
                    // Same reload as the SWAP branch. For this kind of account it reaches
                    // OTCGetCashBalFast, which can now find the account in _DicAccount.
                    if (SelectedAccount == account.Account)
                    {
                        CurrentAcctChanged(account);
                    }
                    return true;
                }
                else
                {
                    this.ResetCommand.Execute(null);
                    if (_Accounts.Any(x => x.Account == account.Account))
                    {
                        // The SZ or SH prefix of the invalid type picks the side. The type is
                        // removed from the account's _DicAccount list, and that side's fields are
                        // cleared only when the account is the selected one.
                        if (account.AcctType == ACCTTYPE_SZQGFEQD || account.AcctType == ACCTTYPE_SZQFEQD)
                        {
                            if (_DicAccount.ContainsKey(account.Account))
                            {
                                _DicAccount[account.Account].Remove(account.AcctType);
                            }
                            if (SelectedAccount == account.Account)
                            {
                                SzAcctType = string.Empty;
                                SzAcct = string.Empty;
                                SZFundViewModel = new OTCGetCashBalFastItemViewModel();
                            }
                        }
                        else if (account.AcctType == ACCTTYPE_SHQFEQD || account.AcctType == ACCTTYPE_SHQGFEQD)
                        {
                            if (_DicAccount.ContainsKey(account.Account))
                            {
                                _DicAccount[account.Account].Remove(account.AcctType);
                            }
                            if (SelectedAccount == account.Account)
                            {
                                ShAcctType = string.Empty;
                                ShAcct = string.Empty;
                                SHFundViewModel = new OTCGetCashBalFastItemViewModel();
                            }
                        }
                    }
                    if (!CATSAccountInfoAdapter.IsAccountValideByAccount(account.Account))
                    {
                        lock (_AccountMutex)
                        {
                            _Accounts.RemoveAll(x => x.Account == account.Account);
                            _DicAccount.Remove(account.Account);
                        }
                    }
                    return false;
                }
            }
            // Accounts of any other type are filtered out without changing any state.
            return false;
        }
        #endregion

        #region FilterGrid attri
        /// <summary>
        /// Options offered for SelectExtra as built by OTCServiceUtils. In this class SWAP accounts
        /// use "1" and "2", while QFEQD/QGFEQD accounts use "L", "S" and "LS".
        /// </summary>
        public Dictionary<string, string> _ExtraList = OTCServiceUtils.EExtraFalg.FilteExtraFalgDic(false, "1", "2");
        public Dictionary<string, string> ExtraList
        {
            get { return _ExtraList; }
            set { UpdateProperty(ref _ExtraList, value); }
        }

        /// <summary>
        /// Selected fund kind, "1" by default and after a reset of a SWAP account; ResetCommand
        /// sets "S" for accounts recorded in _DicAccount.
        /// </summary>
        private string _SelectExtra = "1";
        public string SelectExtra
        {
            get { return _SelectExtra; }
            // On a change, FundAv is recomputed from the paying side named by DialOutText, but
            // only when both ShAcct and SzAcct are filled; with one side empty, FundAv keeps its
            // old value. ShAcctType decides between SWAP fund amounts and cash-item amounts.
            set
            {
                if (_SelectExtra != value)
                {
                    _SelectExtra = value;
                    if (!string.IsNullOrWhiteSpace(ShAcct) && !string.IsNullOrWhiteSpace(SzAcct))
                    {
                        if (CATSBizBase.IsSWAPAcct(ShAcctType))
                        {
                            if (this.DialOutText == _ShenZhen)
                            {
                                // Example: with Shenzhen paying, value "1" gives FundAv =
                                // CurrentSZHTSSWAPFund.MFundAvl, and any other value gives
                                // EFundAvl.
                                if (value == "1")//动用资金 Occurbalance
                                {
                                    if (CurrentSZHTSSWAPFund != null)
                                    {
                                        this.FundAv = this.CurrentSZHTSSWAPFund.MFundAvl.Value;
                                    }
                                }
                                else
                                {
                                    if (CurrentSZHTSSWAPFund != null)
                                    {
                                        this.FundAv= this.CurrentSZHTSSWAPFund.EFundAvl.Value;
                                    }
                                }
                            }
                            else if (this.DialOutText == _ShangHai)
                            {
                                if (value == "1")//动用资金 Occurbalance
                                {
                                    if (CurrentSHHTSSWAPFund != null)
                                    {
                                        this.FundAv = this.CurrentSHHTSSWAPFund.MFundAvl.Value;
                                    }
                                }
                                else
                                {
                                    if (CurrentSHHTSSWAPFund != null)
                                    {
                                        this.FundAv = this.CurrentSHHTSSWAPFund.EFundAvl.Value;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (this.DialOutText == _ShenZhen)
                            {
                                // The field already holds the new value here, so this.SelectExtra
                                // equals value. A SWAP code such as "1" matches none of L, S or LS
                                // and leaves FundAv unchanged.
                                if (this.SelectExtra == "L")
                                {
                                    if (this.SZFundViewModel != null)
                                    {
                                        this.FundAv = this.SZFundViewModel.TransableLongAmount.Value;
                                    }
                                }
                                else if (this.SelectExtra == "S")
                                {
                                    if (this.SZFundViewModel != null)
                                    {
                                        this.FundAv = this.SZFundViewModel.TransableShortAmount.Value;
                                    }
                                }
                                else if (this.SelectExtra == "LS")
                                {
                                    if (this.SZFundViewModel != null)
                                    {
                                        this.FundAv = this.SZFundViewModel.FetchableAmount.Value;
                                    }
                                }
                            }
                            else if (this.DialOutText == _ShangHai)
                            {
                                if (this.SelectExtra == "L")
                                {
                                    if (this.SHFundViewModel != null)
                                    {
                                        this.FundAv = this.SHFundViewModel.TransableLongAmount.Value;
                                    }
                                }
                                else if (this.SelectExtra == "S")
                                {
                                    if (this.SHFundViewModel != null)
                                    {
                                        this.FundAv = this.SHFundViewModel.TransableShortAmount.Value;
                                    }
                                }
                                else if (this.SelectExtra == "LS")
                                {
                                    if (this.SHFundViewModel != null)
                                    {
                                        this.FundAv = this.SHFundViewModel.FetchableAmount.Value;
                                    }
                                }
                            }
                        }
                    }
                    OnPropertyChanged(nameof(SelectExtra));
                }
            }
        }
        #endregion

        /// <summary>
        /// Amount to transfer; NaN means nothing is entered, which disables both transfer commands.
        /// </summary>
        private double _OccurBalance = double.NaN;
        public double  OccurBalance
        {
            get { return _OccurBalance; }
            // Turns the warning on when the amount exceeds FundAv. Example: with FundAv 1000, an
            // amount of 1200 warns and 1000 does not, since an equal amount is allowed. NaN on
            // either side clears the warning. FundAv's setter runs the same check from the other
            // side, so whichever value changes last decides.
            set
            {
                if (_OccurBalance != value)
                {
                    _OccurBalance = value;
                    if (!double.IsNaN(value) && !double.IsNaN(FundAv))
                    {
                        if (value > FundAv)
                        {
                            IsDisplayWarnText = true;
                        }
                        else
                        {
                            IsDisplayWarnText = false;
                        }
                    }
                    else
                    {
                        IsDisplayWarnText = false;
                    }
                    OnPropertyChanged(nameof(OccurBalance));
                }
            }
        }
        #region bool
        /// <summary>
        /// Private and raises no change notification, so command states refresh only when
        /// CommandManager re-queries. It is true from sending a transfer until about one second
        /// after the reply.
        /// </summary>
        private bool IsSubmitting { get; set; }
        private bool _IsSubmitSuccess;
        /// <summary>
        /// True only after a transfer reply with return code 0; cleared when each submission starts
        /// and by ResetCommand.
        /// </summary>
        public bool IsSubmitSuccess
        {
            get { return _IsSubmitSuccess; }
            set { UpdateProperty(ref _IsSubmitSuccess, value); }
        }
        #endregion

        #region command
        private ICommand _TransferCommand;
        public ICommand TransferCommand
        {
            get
            {
                if (_TransferCommand == null)
                {
                    // Sends a SWAP fund transfer between the two nodes. The paying side goes into
                    // acct/acctType and the receiving side into acctSecond/acctTypeSecond.
                    // DialOutText decides the order: Shenzhen paying puts SzAcct first, and any
                    // other value puts ShAcct first. extraParam carries SelectExtra, which
                    // CanExecute limits to "1" or "2".
                    _TransferCommand = new RelayCommand(async (param) =>
                    {
                        IsSubmitSuccess = false;
                        PromptText = string.Empty;
                        FundTransferBetweenNodesReqField req = new FundTransferBetweenNodesReqField
                        {
                            
                        };
                        if (this.DialOutText == _ShenZhen)
                        {
                            req.acctType = SzAcctType;
                            req.acct = SzAcct;
                            req.acctTypeSecond = ShAcctType;
                            req.acctSecond = ShAcct;
                        }
                        else
                        {
                            req.acctType = ShAcctType;
                            req.acct = ShAcct;
                            req.acctTypeSecond = SzAcctType;
                            req.acctSecond = SzAcct;
                        }
                        req.direction = "1";//"0":转出;"1":转入
                        req.moneyType = "";
                        // The amount is sent as the invariant-culture string form of the double, so
                        // its decimal separator does not depend on the current culture.
                        req.occurBalance = this.OccurBalance.ToString(CultureInfo.InvariantCulture);
                        req.extraParam = this.SelectExtra;
                        req.fundPassword = String.Empty;
                        IsSubmitting = true;
                        CRetVal<string> ret = await CATSAwaitAdapter.FundTransferBetweenNodes(req);
                        // After the reply, IsSubmitting stays true for another second before it
                        // clears, keeping CanExecute false for both transfer commands during that
                        // time.
                        if (IsSubmitting)
                        {
                            await Task.Delay(1000)
                                .ContinueWith(new Action<Task>(x =>
                                {
                                    IsSubmitting = false;
                                }));
                        }
                        // A nonzero return code shows the code and the service message in
                        // PromptText; zero marks success.
                        if (ret.nRetCode != 0)
                        {
                            PromptText = $"资金调拨失败:{ret.nRetCode}_{ret.sErrorMsg}";
                        }
                        else
                        {
                            IsSubmitSuccess = true;
                            PromptText = $"资金调拨成功";
                        }
                        ret.sErrorMsg = "";
                        // Re-querying commands lets the UI pick up the changed submission state.
                        await Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            CommandManager.InvalidateRequerySuggested();// 刷新CanExcuteCommand
                        });
                    },
                    (param) =>
                    {
                        // Enabled when both SWAP fund fields are non-null, no warning shows,
                        // nothing is being submitted or queried, an amount is entered, SelectExtra
                        // is a SWAP code and both direction labels are set. Only SzTransferCommand
                        // and ShTransferCommand set those labels, so one of them must have run
                        // since the last reset.
                        return CurrentSZHTSSWAPFund != null
                                && CurrentSHHTSSWAPFund != null
                                && !this.IsDisplayWarnText
                                && !this.IsSubmitting
                                && !this.IsQuering
                                && !double.IsNaN(this.OccurBalance)
                                && (this.SelectExtra == "1" || this.SelectExtra == "2")
                                && !string.IsNullOrWhiteSpace(this.DialInText)
                                && !string.IsNullOrWhiteSpace(this.DialOutText);
                    });
                }
                return _TransferCommand;
            }
        }

        private ICommand _RefreshFundCommand;
        public ICommand RefreshFundCommand
        {
            get
            {
                if (_RefreshFundCommand == null)
                {
                    // Re-queries balances for the selected account using the first type recorded
                    // for it in _DicAccount. OTCGetCashBalFast's user-id lookup is keyed by that
                    // type. Accounts absent from _DicAccount, such as SWAP accounts, get no query.
                    _RefreshFundCommand = new RelayCommand((param) =>
                    {
                        if (_DicAccount.ContainsKey(this.SelectedAccount))
                        {
                            string acctType = _DicAccount[this.SelectedAccount][0];
                            this.OTCGetCashBalFast(acctType, this.SelectedAccount);
                        }
                    },
                    (param) =>
                    {
                        return !IsQuering;
                    });
                }
                return _RefreshFundCommand;
            }
        }

        private ICommand _QFEQDTransferCommand;
        public ICommand QFEQDTransferCommand
        {
            get
            {
                if (_QFEQDTransferCommand == null)
                {
                    // Sends a QFEQD/QGFEQD cash transfer between branch trade nodes. The user id
                    // is looked up with the Shenzhen-side account and type whatever the direction.
                    // When there is no mapping, the command returns without a message. Trade node
                    // and product subclass come from stored party info, or stay empty when none is
                    // stored. Source and target branch nodes follow DialOutText in the same way as
                    // TransferCommand.
                    _QFEQDTransferCommand = new RelayCommand(async (param) =>
                    {
                        IsSubmitSuccess = false;
                        PromptText = string.Empty;
                        string acct = this.SzAcct;
                        string acctType = this.SzAcctType;
                        string _ = $"{acctType}_{acct}";
                        if (!WHelper.EQDAcctToUserIdMaps.TryGetValue(_, out string userId))
                        {
                            return;
                        }
                        string tradeNode = string.Empty;
                        string pdSubClass = string.Empty;

                        if (OTCServiceUtils._DicPartyInfo.ContainsKey($"{userId}{acct}"))
                        {
                            tradeNode = OTCServiceUtils._DicPartyInfo[$"{userId}{acct}"].TradeNode;
                            pdSubClass = OTCServiceUtils._DicPartyInfo[$"{userId}{acct}"].PdSubClass;
                        }
                        string branchTradeNodeSource = string.Empty;
                        string branchTradeNodeTaget = string.Empty;

                        double occurBalance = this.OccurBalance;
                        string extraParam = this.SelectExtra;
                        if (this.DialOutText == _ShenZhen)
                        {
                            branchTradeNodeSource = SZFundViewModel.BranchTradeNode;
                            branchTradeNodeTaget = SHFundViewModel.BranchTradeNode;
                        }
                        else
                        {
                            branchTradeNodeSource = SHFundViewModel.BranchTradeNode;
                            branchTradeNodeTaget = SZFundViewModel.BranchTradeNode;
                        }
                        IsSubmitting = true;
                        // The amount is passed here as a double, whereas TransferCommand sends it
                        // as a string.
                        CRetVal<string> ret = await CATSAwaitAdapter.OTCPutTransferCashBalFast(acctType, acct, tradeNode, pdSubClass, branchTradeNodeSource, branchTradeNodeTaget, occurBalance, extraParam);
                        if (IsSubmitting)
                        {
                            await Task.Delay(1000)
                                .ContinueWith(new Action<Task>(x =>
                                {
                                    IsSubmitting = false;
                                }));
                        }
                        if (ret.nRetCode != 0)
                        {
                            PromptText = $"资金调拨失败:{ret.nRetCode}_{ret.sErrorMsg}";
                            WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCPutTransferCashBalFast failed:{ret.nRetCode}_{ret.sErrorMsg}");
                        }
                        else
                        {
                            IsSubmitSuccess = true;
                            PromptText = $"资金调拨成功";
                            // On success the balances are queried again with the same type and
                            // account, so the available amounts reflect the transfer.
                            OTCGetCashBalFast(acctType, acct);
                        }
                        ret.sErrorMsg = "";
                        await Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            CommandManager.InvalidateRequerySuggested();// 刷新CanExcuteCommand
                        });
                    },
                    (param) =>
                    {
                        // Same gating as TransferCommand, except that it checks the two cash items
                        // instead of the SWAP funds and requires SelectExtra to be L, S or LS.
                        return SZFundViewModel != null
                                && SHFundViewModel != null
                                && !this.IsDisplayWarnText
                                && !this.IsQuering
                                && !this.IsSubmitting
                                && !double.IsNaN(this.OccurBalance)
                                && !string.IsNullOrWhiteSpace(this.DialInText)
                                && !string.IsNullOrWhiteSpace(this.DialOutText)
                                && (this.SelectExtra == "L" || this.SelectExtra == "S" || this.SelectExtra == "LS");
                    });
                }
                return _QFEQDTransferCommand;
            }
        }

        private string dialinText = string.Empty;
        /// <summary>
        /// Label of the receiving side; only the direction commands set it, and ResetCommand clears
        /// it.
        /// </summary>
        public string DialInText
        {
            get { return dialinText; }
            set
            {
                UpdateProperty(ref dialinText, value);
            }
        }
        private string dialoutText = string.Empty;
        /// <summary>
        /// Label of the paying side, compared against _ShenZhen and _ShangHai to pick the source.
        /// Any other value, including empty, counts as Shanghai paying in both transfer commands,
        /// but matches neither side when FundAv is updated.
        /// </summary>
        public string DialOutText
        {
            get { return dialoutText; }
            set
            {
                UpdateProperty(ref dialoutText, value);
            }
        }
        private double _FundAv = double.NaN;
        /// <summary>
        /// Maximum amount available from the paying side for the current SelectExtra; NaN after a
        /// reset.
        /// </summary>
        public double FundAv
        {
            get { return _FundAv; }
            // Mirrors OccurBalance's check: the warning turns on when the new limit is below the
            // entered amount, for example a limit of 500 with an amount of 800. A NaN limit clears
            // the warning.
            set
            {
                if (_FundAv != value)
                {
                    _FundAv = value;
                    if (!double.IsNaN(value) && !double.IsNaN(OccurBalance))
                    {
                        if (value < OccurBalance)
                        {
                            IsDisplayWarnText = true;
                        }
                        else
                        {
                            IsDisplayWarnText = false;
                        }
                    }
                    else
                    {
                        IsDisplayWarnText = false;
                    }
                    OnPropertyChanged(nameof(FundAv));
                }
            }
        }
        private ICommand _ResetCommand;
        public ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                {
                    // Clears the amount, limit, direction and prompt, then picks the default fund
                    // kind: "S" when SelectedAccount is in _DicAccount, otherwise the SWAP default
                    // "1". OccurBalance is set to NaN before FundAv, so the warning ends up off.
                    _ResetCommand = new RelayCommand((param) =>
                    {
                        OccurBalance = double.NaN;
                        FundAv = double.NaN;
                        DialInText = string.Empty;
                        DialOutText = string.Empty;
                        PromptText = string.Empty;
                        if (_DicAccount.ContainsKey(SelectedAccount))
                        {
                            SelectExtra = "S";
                        }
                        else
                        {
                            SelectExtra = "1";
                        }
                        IsSubmitSuccess = false;
                    },
                    (param) =>
                    {
                        // CurrentAcctChanged and AccountFilter also call Execute directly, without
                        // calling CanExecute first.
                        return !IsSubmitting && !IsQuering;
                    });
                }
                return _ResetCommand;
            }
        }

        private ICommand _ShTransferCommand;
        public ICommand ShTransferCommand
        {
            get
            {
                if (_ShTransferCommand == null)
                {
                    // Makes Shanghai the paying side and Shenzhen the receiving side, then loads
                    // FundAv from the Shanghai side. SzAcctType decides the source: a SWAP type
                    // uses CurrentSHHTSSWAPFund, MFundAvl for "1" and EFundAvl otherwise. Any
                    // other type uses SHFundViewModel's amount for L, S or LS. Unlike
                    // SelectExtra's setter, it does not require both account fields to be filled.
                    _ShTransferCommand = new RelayCommand((param) =>
                    {
                        DialOutText = _ShangHai;
                        DialInText = _ShenZhen;
                        if (CATSBizBase.IsSWAPAcct(SzAcctType))
                        {
                            if (SelectExtra == "1")
                            {
                                if (CurrentSHHTSSWAPFund != null)
                                {
                                    FundAv = CurrentSHHTSSWAPFund.MFundAvl.Value;
                                }
                            }
                            else
                            {
                                if (CurrentSHHTSSWAPFund != null)
                                {
                                    FundAv= CurrentSHHTSSWAPFund.EFundAvl.Value;
                                }
                            }
                        }
                        else
                        {
                            if (this.SelectExtra == "L")
                            {
                                if (this.SHFundViewModel != null)
                                {
                                    FundAv = this.SHFundViewModel.TransableLongAmount.Value;
                                }
                            }
                            else if (this.SelectExtra == "S")
                            {
                                if (this.SHFundViewModel != null)
                                {
                                    FundAv = this.SHFundViewModel.TransableShortAmount.Value;
                                }
                            }
                            else if (this.SelectExtra == "LS")
                            {
                                if (this.SHFundViewModel != null)
                                {
                                    FundAv = this.SHFundViewModel.FetchableAmount.Value;
                                }
                            }
                        }
                    },
                    (param) =>
                    {
                        // Allowed while a balance query runs; a reply that arrives later updates
                        // FundAv if the chosen side is the paying one.
                        return !IsSubmitting;
                    });
                }
                return _ShTransferCommand;
            }
        }
        private ICommand _SzTransferCommand;
        public ICommand SzTransferCommand
        {
            get
            {
                if (_SzTransferCommand == null)
                {
                    // Mirror of ShTransferCommand with Shenzhen paying: FundAv comes from
                    // CurrentSZHTSSWAPFund or SZFundViewModel, chosen by SzAcctType and
                    // SelectExtra in the same way.
                    _SzTransferCommand = new RelayCommand((param) =>
                    {
                        DialOutText = _ShenZhen;
                        DialInText = _ShangHai;
                        if (CATSBizBase.IsSWAPAcct(SzAcctType))
                        {
                            if (SelectExtra == "1")
                            {
                                if (CurrentSZHTSSWAPFund != null)
                                {
                                    FundAv = CurrentSZHTSSWAPFund.MFundAvl.Value;
                                }
                            }
                            else
                            {
                                if (CurrentSZHTSSWAPFund != null)
                                {
                                    FundAv= CurrentSZHTSSWAPFund.EFundAvl.Value;
                                }
                            }
                        }
                        else
                        {
                            // Example: a QFEQD account with SelectExtra "S" and a
                            // TransableShortAmount of 2000 sets FundAv to 2000, so entering 2500
                            // then turns the warning on.
                            if (this.SelectExtra == "L")
                            {
                                if (this.SZFundViewModel != null)
                                {
                                    FundAv = this.SZFundViewModel.TransableLongAmount.Value;
                                }
                            }
                            else if (this.SelectExtra == "S")
                            {
                                if (this.SZFundViewModel != null)
                                {
                                    FundAv = this.SZFundViewModel.TransableShortAmount.Value;
                                }
                            }
                            else if (this.SelectExtra == "LS")
                            {
                                if (this.SZFundViewModel != null)
                                {
                                    FundAv = this.SZFundViewModel.FetchableAmount.Value;
                                }
                            }
                        }
                    },
                    (param) =>
                    {
                        return !IsSubmitting;
                    });
                }
                return _SzTransferCommand;
            }
        }
        #endregion
    }
}
