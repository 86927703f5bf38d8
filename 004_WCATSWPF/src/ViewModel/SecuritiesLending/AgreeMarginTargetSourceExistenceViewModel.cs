/*
 * Runs a securities-lending screen for credit accounts. It lists borrowing contracts, stages
 * selected ones for batch extension (forward) or return, submits them one by one, and lists and
 * cancels the resulting apply orders. Work starts when the current account changes or the view
 * first loads: this runs the NC0013 qualification query, and a positive answer sets
 * IsHasPermission, reloads contracts through RequestNC0009Data, and makes a second qualification
 * query that decides which trade types the order query offers. DelayExistenceData and
 * BindReturnData copy qualifying selected rows from ExistenceRspDataSource into ForwardDataSource
 * and ReturnDataSource, whose submit commands call the adapter per row and write each outcome back
 * onto that row. The order list is reloaded by RequestNC0007Data after filter changes, imports and
 * cancellations, and each query ends by asking WPF to re-evaluate command CanExecute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SELDETIA.ViewModel.SecuritiesLending;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using System.Text;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// Uses OnPropertyChanged, UpdateProperty and the OnFirstLoad hook from BaseViewModel. The
    /// hand-written setters here raise change notification and run their side effects, such as
    /// queries or recalculation, only when the new value differs from the stored one, so assigning
    /// the same value again does nothing.
    /// </summary>
    public class AgreeMarginTargetSourceExistenceViewModel : BaseViewModel
    {
        /// <summary>
        /// 判断是否有转融券二代的归还借入合约权限
        /// </summary>
        private bool ishasPermission = false;

        /// <summary>
        /// 纳交所信用借入合约展期（目标-主账户）权限
        /// </summary>
        private bool isHasExistenceAutoForwardPermit = false;

        /// <summary>
        /// 登录账户视图的同步对象
        /// </summary>
        private object _SyncLoginAcctObject = new object();

        /// <summary>
        /// Order matters here. The filter is attached inside DeferRefresh, so the account view is
        /// recomputed once when the block ends. MoveCurrentToPosition(0) then runs on the filtered
        /// view, so the first credit account left by the filter becomes current. Both steps run
        /// under the view's sync object, the same lock AccountLoginChanged takes.
        /// </summary>
        public AgreeMarginTargetSourceExistenceViewModel()
        {
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            // When the account view is not a SyncNeedListCollecitonView, this falls back to a new
            // private object, and the lock then only orders this instance's own access to the
            // view.
            _SyncLoginAcctObject = (AccountComprehensiveInfo.LoginedAccountsView as SyncNeedListCollecitonView)?.SyncObject ?? new object();


            lock (_SyncLoginAcctObject)
            {
                using (AccountComprehensiveInfo.LoginedAccountsView.DeferRefresh())
                {
                    //仅限信用账户
                    AccountComprehensiveInfo.LoginedAccountsView.Filter += (item) =>
                    {
                        var mod = item as DataModel.ModelAccount;
                        if (mod == null)
                            return false;
                        // An account is kept only if its type is a credit type and
                        // SecuritiesLendingHelper returns fund-account info for it. A credit
                        // account without that info stays hidden until a later refresh finds the
                        // info.
                        return CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(mod.AcctType) && SecuritiesLendingHelper.GetFundAcctInfo(mod.AcctType, mod.Account) != null;
                    };
                }

                AccountComprehensiveInfo.LoginedAccountsView.MoveCurrentToPosition(0);
            }
     

            // The filter depends on SecuritiesLendingHelper state that the view cannot observe, so
            // AccountLoginChanged re-runs it whenever the helper reports credit accounts becoming
            // available. AccountChanged drives the permission query for each newly selected
            // account.
            SecuritiesLendingHelper.CreditAcctAvaliabled += new EventHandler(AccountLoginChanged);
            AccountComprehensiveInfo.AccountChanged += new EventHandler(AccountComprehensiveInfo_AccountChanged);
            // QueryOrder and QueryEntrustOrder carry the symbol filters read by RequestNC0009Data
            // and RequestNC0007Data. RequestNC0009Data reads QueryOrder.Symbol directly, so both
            // objects are created here before any query can run.
            QueryOrder = new OrderViewModel();
            QueryEntrustOrder = new OrderViewModel();

            // The view must be assigned through CollctionEntrustView before the selection manager
            // is built, because the manager is handed the backing field collectionEntrustView,
            // which is only set by that setter. The same order holds for CollctionView and
            // SelectionCouponsManager below.
            CollctionEntrustView = SyncNeedListCollecitonView.SafeCreateView(_EntrustRspDataSource,
                new object());
            EntrustOrderSelectionManager = new ItemsSelectionManager(
                collectionEntrustView,
                new object());
            EntrustOrderSelectionManager.EditCommand.Execute("0");

            CollctionView = SyncNeedListCollecitonView.SafeCreateView(_ExistenceRspDataSource,
                new object());
            SelectionCouponsManager = new ItemsSelectionManager(
                collectionView,
                new object());
            SelectionCouponsManager.EditCommand.Execute("0");

            // The two staging views wrap ForwardDataSource and ReturnDataSource. They get no
            // selection manager, because rows there are removed one at a time by
            // DeleteForwardDataCommand and DeletedReturnDataCommand, with the row passed as the
            // command parameter.
            ForwardCollctionView = SyncNeedListCollecitonView.SafeCreateView(_DelayDataSource,
                new object());

            ReturnCollctionView = SyncNeedListCollecitonView.SafeCreateView(_ReturnDataSource,
                new object());

        }

        /// <summary>
        /// Re-runs the credit-account filter under the lock the constructor used, so a refresh does
        /// not interleave with other code locking the logged-in account view.
        /// </summary>
        private void AccountLoginChanged(object sender, EventArgs e)
        {
            lock (_SyncLoginAcctObject)
            {
                AccountComprehensiveInfo.LoginedAccountsView.Refresh();
            }
        }

        /// <summary>
        /// Permission is reset to false before the query, so the previous account's permission is
        /// not shown while NC0013 is pending. If the new current account is null, no query runs and
        /// the screen stays without permission.
        /// </summary>
        void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            IsHasPermission = false;
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                //查询权限
                RequestNC0013Data(AccountComprehensiveInfo.CurrentAccount);
            }

        }


        /// <summary>
        /// Sets _IsFirstLoad before anything else, so from now on any change to SelectTradeTypeItem
        /// starts an order query; before this, such changes only update the property. With no
        /// current account it returns without querying permission.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            _IsFirstLoad = true;
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                return;

            //查询权限
            RequestNC0013Data(AccountComprehensiveInfo.CurrentAccount);
        }

        /// <summary>
        /// 是否有目标券源权限
        /// </summary>
        public bool IsHasPermission
        {
            get
            {
                return ishasPermission;
            }
            set
            {
                if (ishasPermission != value)
                {
                    ishasPermission = value;
                    OnPropertyChanged("IsHasPermission");
                }
            }
        }


        #region 我的目标券源(转出)部分
        /// <summary>
        ///  表格数据对应的视图容器
        /// </summary>
        public ItemsSelectionManager EntrustOrderSelectionManager { get; set; }

        #region 已勾选委托证券切换按钮
        /// <summary>
        /// Starts at the cancelable-only key, so the first order query sends order flag "C".
        /// RequestNC0007Data sends "A" only when this field equals _OrderAllText.
        /// </summary>
        private string _CheckedEntrustOrderText = _OrderCancelableText;
        /// <summary>
        /// Both static properties return resource keys rather than display text.
        /// CheckedEntrustOrderText and RequestNC0007Data compare against them as strings.
        /// </summary>
        public static string _OrderCancelableText
        {
            get
            {
                return "Res_Cancel_KeChe";
            }
        }
        public static string _OrderAllText
        {
            get
            {
                return "Res_All";
            }
        }
        public string CheckedEntrustOrderText
        {
            get
            {
                return _CheckedEntrustOrderText;
            }
            // Null or empty values are ignored, so the field always keeps a usable key. After
            // notifying, the refresh waits 100 ms on a thread-pool continuation and is then posted
            // to the dispatcher captured at assignment time, so the order query starts on the
            // thread that made the change. Each change schedules its own refresh, so quick toggles
            // query more than once.
            set
            {
                if (_CheckedEntrustOrderText != value)
                {
                    if (string.IsNullOrEmpty(value))
                        return;
                    _CheckedEntrustOrderText = value;
                    OnPropertyChanged("CheckedEntrustOrderText");
                    var curDispatcher = Dispatcher.CurrentDispatcher;
                    Task.Delay(100).ContinueWith(x =>
                    {
                        curDispatcher.BeginInvoke(() =>
                        {
                            _RefreshEntrustDataCommand.Execute(null);
                        });
                    });

                }
            }
        }
        #endregion

        /// <summary>
        /// 平台信用账户管理
        /// </summary>
        AccountComprehensiveInfoViewModel _AccountComprehensiveInfo = null;
        /// <summary>
        /// 平台信用账户管理
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            set
            {
                // Replacing this object does not move the filter, the AccountChanged subscription
                // or the sync object set up in the constructor; those stay attached to the
                // instance created there.
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        } /// <summary>
          /// 刷新全部合约
          /// </summary>
        ICommand _RefreshCommand = null;
        /// <summary>
        /// 刷新全部合约
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // Reloads contracts for the chosen expiry range. With no current account it
                    // returns silently, unlike RefreshExitAllCommand, which warns.
                    // RequestNC0013Data also executes this command after a positive permission
                    // answer.
                    _RefreshCommand = new RelayCommand(o =>
                    {
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                            return;

                        RequestNC0009Data();

                    });
                }
                return _RefreshCommand;
            }
        }
        /// <summary>
        /// 表格数据对应的视图容器
        /// </summary>
        SyncNeedListCollecitonView collectionView = null;
        /// <summary>
        /// 表格数据对应的视图容器
        /// </summary>
        public SyncNeedListCollecitonView CollctionView
        {
            get
            {
                return collectionView;
            }
            set
            {
                if (collectionView != value)
                {
                    collectionView = value;
                    OnPropertyChanged("CollctionView");
                }
            }
        }

        /// <summary>
        /// 表格数据对应的视图容器
        /// </summary>
        SyncNeedListCollecitonView collectionEntrustView = null;
        /// <summary>
        /// 表格数据对应的视图容器
        /// </summary>
        public SyncNeedListCollecitonView CollctionEntrustView
        {
            get
            {
                return collectionEntrustView;
            }
            set
            {
                if (collectionEntrustView != value)
                {
                    collectionEntrustView = value;
                    OnPropertyChanged("CollctionEntrustView");
                }
            }
        }

        /// <summary>
        /// Basket item rows. Within this class this collection, like ExistenceBasketRspDataSource,
        /// is only cleared, by RequestNC0009Data.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ContractVoucherInputViewModel> _ExistenceBasketItemRspDataSource = new System.Collections.ObjectModel.ObservableCollection<ContractVoucherInputViewModel>();

        public System.Collections.ObjectModel.ObservableCollection<ContractVoucherInputViewModel> ExistenceBasketItemRspDataSource
        {
            get
            {
                return _ExistenceBasketItemRspDataSource;
            }
            set
            {
                if (_ExistenceBasketItemRspDataSource != value)
                {
                    _ExistenceBasketItemRspDataSource = value;
                    this.OnPropertyChanged("ExistenceBasketItemRspDataSource");
                }
            }
        }

        /// <summary>
        /// 借入合约部分的数据集合
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel> _ExistenceRspDataSource = new System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel>();

        /// <summary>
        /// 借入合约部分的数据集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel> ExistenceRspDataSource
        {
            get
            {
                return _ExistenceRspDataSource;
            }
            set
            {
                if (_ExistenceRspDataSource != value)
                {
                    _ExistenceRspDataSource = value;
                    this.OnPropertyChanged("ExistenceRspDataSource");
                }
            }
        }

        /// <summary>
        /// 篮子合约部分的数据集合
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel> _ExistenceBasketRspDataSource = new System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel>();

        /// <summary>
        /// 篮子合约部分的数据集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel> ExistenceBasketRspDataSource
        {
            get
            {
                return _ExistenceBasketRspDataSource;
            }
            set
            {
                if (_ExistenceBasketRspDataSource != value)
                {
                    _ExistenceBasketRspDataSource = value;
                    this.OnPropertyChanged("ExistenceBasketRspDataSource");
                }
            }
        }

        /// <summary>
        /// 证券选择器
        /// </summary>
        public ItemsSelectionManager SelectionCouponsManager
        {
            get;
            private set;
        }

        /// <summary>
        /// Both range bounds start at the current moment, so the first contract query covers a
        /// single day until the user changes them.
        /// </summary>
        private System.DateTime _Bgn_Close_Date = DateTime.Now;
        public System.DateTime Bgn_Close_Date
        {
            get
            {
                return _Bgn_Close_Date;
            }
            set
            {
                // The new value is stored even when it breaks the range; the message only warns.
                // Comparing yyyyMMdd strings works because fixed-width digits sort in date order:
                // a string with a later year is greater whatever its month and day.
                this.UpdateProperty(ref _Bgn_Close_Date, value, "Bgn_Close_Date");
                if (string.Compare(Bgn_Close_Date.ToString("yyyyMMdd"), End_Close_Date.ToString("yyyyMMdd")) > 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show("合约到期日起必须小于合约到期日止", ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
        }

        private System.DateTime _End_Close_Date = DateTime.Now;
        public System.DateTime End_Close_Date
        {
            get
            {
                return _End_Close_Date;
            }
            set
            {
                // Runs the same check as Bgn_Close_Date, after storing, so it compares the new end
                // bound. The format drops the time of day, so two bounds on the same calendar day
                // pass.
                this.UpdateProperty(ref _End_Close_Date, value, "End_Close_Date");
                if (string.Compare(Bgn_Close_Date.ToString("yyyyMMdd"), End_Close_Date.ToString("yyyyMMdd")) > 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show("合约到期日起必须小于合约到期日止", ResourcesHelper.GetResource("Res_Remind"), true);

                }
            }
        }



        #endregion
        #region 批量展期、归还部分



        #region 展期、归还DataSource

        /// <summary>
        /// Rows staged for extension. DelayExistenceData fills it, ChangedPostponeDays recalculates
        /// it, and SubmitForwardDataCommand sends it row by row.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel> _DelayDataSource = new System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel>();

        public System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel> ForwardDataSource
        {
            get
            {
                return this._DelayDataSource;
            }
            set
            {
                if (this._DelayDataSource != value)
                {
                    this._DelayDataSource = value;
                    this.OnPropertyChanged("ForwardDataSource");
                }
            }
        }

        SyncNeedListCollecitonView forwardcollectionView = null;
        /// <summary>
        /// 表格数据对应的视图容器
        /// </summary>
        public SyncNeedListCollecitonView ForwardCollctionView
        {
            get
            {
                return forwardcollectionView;
            }
            set
            {
                if (forwardcollectionView != value)
                {
                    forwardcollectionView = value;
                    OnPropertyChanged("ForwardCollctionView");
                }
            }
        }

        /// <summary>
        /// Rows staged for return. BindReturnData fills it and SubmitReturnDataCommand sends it row
        /// by row.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel> _ReturnDataSource = new System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel>();
        public System.Collections.ObjectModel.ObservableCollection<AgreeMarginCompactViewModel> ReturnDataSource
        {
            get
            {
                return this._ReturnDataSource;
            }
            set
            {
                if (this._ReturnDataSource != value)
                {
                    this._ReturnDataSource = value;
                    this.OnPropertyChanged("ReturnDataSource");
                }
            }
        }

        SyncNeedListCollecitonView returncollectionView = null;
        /// <summary>
        /// 表格数据对应的视图容器
        /// </summary>
        public SyncNeedListCollecitonView ReturnCollctionView
        {
            get
            {
                return returncollectionView;
            }
            set
            {
                if (returncollectionView != value)
                {
                    returncollectionView = value;
                    OnPropertyChanged("ReturnCollctionView");
                }
            }
        }

        #endregion

        #region 转出方展期部分

        ICommand _ForwardCommand = null;
        /// <summary>
        /// 展期合约
        /// </summary>
        public ICommand ForwardCommand
        {
            get
            {
                if (_ForwardCommand == null)
                {
                    // Only stages the selected contracts for extension; nothing is sent until
                    // SubmitForwardDataCommand.
                    _ForwardCommand = new RelayCommand((o) =>
                    {
                        DelayExistenceData();
                    });
                }
                return _ForwardCommand;
            }
        }

        ICommand _ReturnCommand = null;
        /// <summary>
        /// 归还合约
        /// </summary>
        public ICommand ReturnCommand
        {
            get
            {
                if (_ReturnCommand == null)
                {
                    // Only stages the selected contracts for return; nothing is sent until
                    // SubmitReturnDataCommand.
                    _ReturnCommand = new RelayCommand((o) =>
                    {
                        BindReturnData();
                    });
                }
                return _ReturnCommand;
            }
        }

        bool _IsDelayDay = false;
        public bool IsForwardDay
        {
            get
            {
                return _IsDelayDay;
            }
            // Turning the day mode on switches the date mode off, and turning it off clears
            // ForwardDay. Recalculation runs when this mode turns on, or when both modes end up
            // off, so rows fall back to their suggested days. The nested IsForwardTo = false does
            // not recalculate again, because _IsDelayDay is already true when that setter checks
            // !IsForwardDay. Clearing ForwardDay also skips recalculation, because the day mode is
            // then off.
            set
            {
                if (_IsDelayDay != value)
                {
                    _IsDelayDay = value;
                    if (IsForwardDay)
                        IsForwardTo = false;
                    if (!IsForwardDay)
                        ForwardDay = string.Empty;
                    if (IsForwardDay && ForwardDataSource != null && ForwardDataSource.Count > 0)
                        ChangedPostponeDays();
                    if (!IsForwardDay && !IsForwardTo && ForwardDataSource != null && ForwardDataSource.Count > 0)
                        ChangedPostponeDays();
                    OnPropertyChanged("IsForwardDay");
                }
            }
        }

        private string _DelayDay = string.Empty;

        public string ForwardDay
        {
            get
            {
                return _DelayDay;
            }
            set
            {
                // Each change recalculates every staged row while the day mode is on. Text that is
                // not a non-zero integer makes ChangedPostponeDays fall back to each row's
                // suggested days rather than fail.
                if (_DelayDay != value)
                {
                    _DelayDay = value;
                    OnPropertyChanged("ForwardDay");
                    if (IsForwardDay && ForwardDataSource != null && ForwardDataSource.Count > 0)
                        ChangedPostponeDays();
                }
            }
        }

        DateTime _ForwardDate = DateTime.Now;


        public DateTime ForwardDate
        {
            get
            {
                return _ForwardDate;
            }
            set
            {
                // UpdateProperty stores the date first, so ChangedPostponeDays reads the new
                // value. Recalculation happens only in the target-date mode.
                this.UpdateProperty(ref _ForwardDate, value, "ForwardDate");
                if (IsForwardTo && ForwardDataSource != null && ForwardDataSource.Count > 0)
                {
                    ChangedPostponeDays();
                }
            }
        }

        bool _IsDelayTo = false;
        public bool IsForwardTo
        {
            get
            {
                return _IsDelayTo;
            }
            set
            {
                // Mirrors IsForwardDay: turning the date mode on switches the day mode off and
                // recalculates. Turning it off recalculates only when the day mode is also off, so
                // rows return to their suggested days.
                if (_IsDelayTo != value)
                {
                    _IsDelayTo = value;
                    if (IsForwardTo)
                        IsForwardDay = false;

                    if (IsForwardTo && ForwardDataSource != null && ForwardDataSource.Count > 0)
                        ChangedPostponeDays();

                    if (!IsForwardDay && !IsForwardTo && ForwardDataSource != null && ForwardDataSource.Count > 0)
                        ChangedPostponeDays();
                    OnPropertyChanged("IsForwardTo");
                }
            }
        }

        /// <summary>
        /// 是否已经首次加载
        /// </summary>
        bool _IsFirstLoad { get; set; }

        /// <summary>
        /// 修改展期天数
        /// </summary>
        private void ChangedPostponeDays()
        {
            // Per row, the target-date mode wins, then a valid ForwardDay count, then the row's
            // SuggestedPostponeDays, and otherwise 0. In the date mode the count runs from the
            // later of today and the row's EndDate up to ForwardDate, with both reduced to whole
            // days by yyyyMMdd round trips. With EndDate 10 days ahead and ForwardDate 30 days
            // ahead a row gets 20; with EndDate already past it gets 30. A ForwardDate before the
            // start day gives a negative count.
            foreach (AgreeMarginCompactViewModel d in ForwardDataSource)
            {
                int days = 0;

                if (IsForwardTo)
                {
                    // The string comparison treats an expired contract as starting from today
                    // instead of from its old end date. A row with EndDate equal to today takes
                    // the else branch, which gives the same result.
                    if (string.Compare(d.EndDate, System.DateTime.Now.ToString("yyyyMMdd")) < 0)
                    {
                        days = (System.DateTime.ParseExact(ForwardDate.ToString("yyyyMMdd"), "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture) - System.DateTime.ParseExact(System.DateTime.Now.ToString("yyyyMMdd"), "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture)).Days;
                    }
                    else
                    {
                        days = (System.DateTime.ParseExact(ForwardDate.ToString("yyyyMMdd"), "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture) - System.DateTime.ParseExact(d?.EndDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture)).Days;
                    }
                }
                else if (IsForwardDay && !string.IsNullOrWhiteSpace(ForwardDay) && SecuritiesLendingHelper.IsIntergerNonZero(ForwardDay))
                {
                    days = int.Parse(ForwardDay);
                }
                else if (!string.IsNullOrWhiteSpace(d.SuggestedPostponeDays) && SecuritiesLendingHelper.IsIntergerNonZero(d.SuggestedPostponeDays))
                {
                    days = int.Parse(d.SuggestedPostponeDays);
                }

                // PostponeDays is overwritten for each staged row on every recalculation, so
                // per-row edits are replaced whenever a mode, ForwardDay or ForwardDate changes.
                d.PostponeDays = days.ToString();
            }
        }
        #endregion

        #region 委托查询

        /// <summary>
        /// 上一次选择的业务类型
        /// </summary>
        private string _SelectTradeTypeItem = null;
        /// <summary>
        /// 选择的业务类型
        /// </summary>
        public string SelectTradeTypeItem
        {
            get
            {
                return _SelectTradeTypeItem;
            }
            // An order query runs only after OnFirstLoad has set _IsFirstLoad. Without a current
            // account it warns and skips the query, but the new value is already stored and
            // notified.
            set
            {
                if (_SelectTradeTypeItem != value)
                {
                    _SelectTradeTypeItem = value;
                    OnPropertyChanged("SelectTradeTypeItem");
                    if (_IsFirstLoad)//防止切换账户引起再次委托查询
                    {
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行委托合约查询", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        RefreshEntrustDataCommand.Execute(null);
                    }


                }
            }
        }

        private ICommand _RefreshEntrustDataCommand = null;/// <summary>
                                                           /// 刷新委托订单
                                                           /// </summary>
        public ICommand RefreshEntrustDataCommand
        {
            get
            {
                if (_RefreshEntrustDataCommand == null)
                {
                    // Reloads the order list through RequestNC0007Data using the current trade
                    // type, order filter and symbol. Unlike SelectTradeTypeItem, it does no
                    // account check.
                    _RefreshEntrustDataCommand = new RelayCommand((o) =>
                    {
                        RequestNC0007Data();

                    });
                }
                return _RefreshEntrustDataCommand;
            }
        }
        /// <summary>
        /// 业务类型字典列表
        /// </summary>
        Dictionary<string, string> _TradeTypeList = ETradeType.FilterETradeTypeDic(false, "4", "3");
        /// <summary>
        /// 业务类型字典列表
        /// </summary>
        public Dictionary<string, string> TradeTypeList
        {
            get
            {
                return _TradeTypeList;
            }
            set
            {
                if (_TradeTypeList != value)
                {
                    _TradeTypeList = value;
                    this.OnPropertyChanged("TradeTypeList");
                }
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<AgreeMarginEntrustViewModel> _EntrustRspDataSource = new System.Collections.ObjectModel.ObservableCollection<AgreeMarginEntrustViewModel>();
        /// <summary>
        /// 委托部分的数据集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<AgreeMarginEntrustViewModel> EntrustRspDataSource
        {
            get
            {
                return _EntrustRspDataSource;
            }
            set
            {
                if (_EntrustRspDataSource != value)
                {
                    _EntrustRspDataSource = value;
                    this.OnPropertyChanged("EntrustRspDataSource");
                }
            }
        }

        /// <summary>
        /// 报单交易时的订单对象
        /// </summary>
        OrderViewModel _QueryEntrustOrder = null;
        /// <summary>
        /// 报单交易时的订单对象
        /// </summary>
        public OrderViewModel QueryEntrustOrder
        {
            get
            {
                return _QueryEntrustOrder;
            }
            set
            {
                if (_QueryEntrustOrder != value)
                {
                    _QueryEntrustOrder = value;
                    OnPropertyChanged("QueryEntrustOrder");
                }
            }
        }

        /// <summary>
        /// 报单交易时的订单对象
        /// </summary>
        OrderViewModel _QueryOrder = null;
        /// <summary>
        /// 报单交易时的订单对象
        /// </summary>
        public OrderViewModel QueryOrder
        {
            get
            {
                return _QueryOrder;
            }
            // Only this class can replace QueryOrder. Its Symbol narrows the contract query in
            // RequestNC0009Data.
            private set
            {
                if (_QueryOrder != value)
                {
                    _QueryOrder= value;
                    OnPropertyChanged("QueryOrder");
                }
            }
        }

        #endregion

        #region 请求合约查询 第一步

        /// <summary>
        /// 是否正在查询借入合约
        /// </summary>
        private bool isNc0009Querying = false;
        /// <summary>
        /// 是否正在查询借入合约
        /// </summary>
        public bool IsNc0009Querying
        {
            get
            {
                return isNc0009Querying;
            }
            set
            {
                if (isNc0009Querying != value)
                {
                    isNc0009Querying = value;
                    OnPropertyChanged("IsNc0009Querying");
                }
            }
        }


        /// <summary>
        /// 借入合约数据的同步锁
        /// </summary>
        private static readonly object RequestNC0009Lock = new object();

        /// <summary>
        /// Matches five codes exactly and case-sensitively. A null model or null BusiCode returns
        /// false, so such rows are dropped from the contract grid.
        /// </summary>
        private bool IsContainBusiCode(AgreeMarginCompactViewModel model)
        {
            // 合约业务代码，仅当取值为：110B(外部信用标准合约)、111B(外部信用大宗合约)、11ZB(外部信用企债合约)、112B(外部信用上金所合约、11QB(外部信用柜台市场合约)时，需要进行展期、归还操作

            var busiCode = model?.BusiCode;
            if (busiCode == "110B" || busiCode == "111B" || busiCode == "11ZB" || busiCode == "112B" || busiCode == "11QB")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// With isQueryAll, empty begin and end dates are sent, so the date range is dropped;
        /// otherwise both bounds go out as yyyyMMdd. IsNc0009Querying is true only around the
        /// awaited adapter call, so a bound busy indicator covers the request but not the rebuild
        /// of the lists.
        /// </summary>
        private async void RequestNC0009Data(bool isQueryAll = false)
        {
            var acct_type = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            var fund_account = AccountComprehensiveInfo?.CurrentAccount?.Account;

            var begin_date = isQueryAll ? "" : Bgn_Close_Date.ToString("yyyyMMdd");
            var end_date = isQueryAll ? "" : End_Close_Date.ToString("yyyyMMdd");
            var qry_flag = "A";
            var exchange_type = "0";
            var market_no = "1";
            var symbol_type = "1";

            var stock_code = string.Empty;
            var exchange = string.Empty;
            // A symbol switches qry_flag from "A" to "1" and is split: the code without its
            // exchange goes into stock_code, and exchange is "2" for an SZ suffix and "1" for any
            // other suffix. A symbol with suffix SH therefore sends "1", and so does one with an
            // unrecognised suffix.
            if (!string.IsNullOrWhiteSpace(QueryOrder.Symbol))
            {
                qry_flag = "1";
                stock_code = QueryOrder.Symbol.RipExchange();
                exchange = QueryOrder.Symbol.ExtractExchange() == "SZ" ? "2" : "1";
            }

            IsNc0009Querying = true;
            var ret_res = await CATSAwaitAdapter.QueryCreditAgreeMarginCompactNew
                (acct_type, fund_account, "", "", "", "", begin_date, end_date, qry_flag,
                "", "", "", "", "", "", exchange_type,exchange,//目标交易所
                stock_code, "", market_no, "", symbol_type, "");
            IsNc0009Querying = false;
            // On success every staging and contract collection is cleared before the refill, so
            // extension and return rows staged from the previous result are discarded. On failure
            // all old rows stay, and the error is logged and shown.
            if (ret_res != null && ret_res.nRetCode == 0)
            {
                // The lock is static, so every instance of this view model rebuilds its
                // collections one at a time.
                lock (RequestNC0009Lock)
                {
                    ForwardDataSource.Clear();//委托展期
                    ReturnDataSource.Clear();//委托归还
                    ExistenceBasketItemRspDataSource.Clear();
                    ExistenceRspDataSource.Clear();
                    ExistenceBasketRspDataSource.Clear();
                    var listExistenceAll = ret_res.retVal;
                    if (listExistenceAll != null && listExistenceAll.Count > 0)
                    {
                        foreach (var item in listExistenceAll)
                        {
                            // 合约业务代码，仅当取值为：110B(外部信用标准合约)、111B(外部信用大宗合约)、11ZB(外部信用企债合约)、112B(外部信用上金所合约、11QB(外部信用柜台市场合约)时，需要进行展期、归还操作
                            if (IsContainBusiCode(item))
                            {
                                // Only contracts accepted by IsContainBusiCode reach
                                // ExistenceRspDataSource; every other row in the response is
                                // dropped.
                                ExistenceRspDataSource.Add(item);
                            }
                        }
                    }

                }
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0010 message query error :{ret_res?.nRetCode}-{ret_res?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($"借入合约查询失败:[{ret_res?.nRetCode}]{ret_res?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }

            // Posts CommandManager.InvalidateRequerySuggested to the application dispatcher, so
            // commands whose CanExecute depends on counts or busy flags are re-checked after the
            // lists change.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }



        #endregion 请求合约查询

        #region 展期

        /// <summary>
        /// The list is cleared before both modes are reset, so those resets find no rows and skip
        /// recalculation. Only selected rows with ExFlag "0" or "4" are staged. Each gets an empty
        /// HandleMsg, a ForwardQty of LeftQty minus ExQty, and its suggested days as PostponeDays.
        /// With no selection it warns; with no qualifying row it warns after staging nothing.
        /// </summary>
        public void DelayExistenceData()
        {
            ForwardDataSource.Clear();
            IsForwardTo = false;
            IsForwardDay = false;
            if (SelectionCouponsManager.SelectedCount == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show("请至少选择一条个券数据进行展期操作", ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            var varList = SelectionCouponsManager.GetSelectedItems<AgreeMarginCompactViewModel>();
            if (varList == null || varList.Count == 0)
            {
                return;
            }
            foreach (var d in varList)
            {
                if (d.ExFlag == "0" || d.ExFlag == "4")
                {
                    d.HandleMsg = "";
                    // Both quantities must pass IsDoubleNotNaN. Each is converted to double, then
                    // rounded to int before subtracting, so LeftQty "1000" and ExQty "300" give
                    // ForwardQty "700". If either check fails, the row keeps its earlier
                    // ForwardQty.
                    if (d.ExQty.IsDoubleNotNaN() && d.LeftQty.IsDoubleNotNaN())
                        d.ForwardQty = (System.Convert.ToInt32(System.Convert.ToDouble(d.LeftQty)) - System.Convert.ToInt32(System.Convert.ToDouble(d.ExQty))).ToString();
                    d.PostponeDays = d.SuggestedPostponeDays;
                    ForwardDataSource.Add(d);
                }
            }
            if (ForwardDataSource == null || ForwardDataSource.Count == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show("选择的数据不符合做展期操作", ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
        }


        /// <summary>
        /// Sends staged rows strictly one after another, awaiting each adapter call and counting
        /// failures and successes. The list is copied first, so rows removed during the run are
        /// still sent and the loop is not disturbed. HandleMsg on each row receives its outcome.
        /// Afterwards the mode flags and ForwardDay are reset; when a mode was on and rows remain,
        /// turning it off makes ChangedPostponeDays restore each row's suggested days.
        /// </summary>
        private async void SyncRequestNC0004Data(IList<AgreeMarginCompactViewModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                IsDataForwarding = true;
                var items = listmods.ToList();
                var failcount = 0;
                var successcount = 0;

                // Task.Run moves the loop off the UI thread, so the awaited calls and the
                // HandleMsg writes happen on thread-pool threads. The summary message is shown
                // only after every row has been sent.
                await Task.Run(async () =>
                {
                    foreach (var item in items)
                    {
                        var rpsdata = await RequestNC0004Data(item);
                        if (rpsdata.Item1 != 0)
                        {
                            failcount++;
                            item.HandleMsg = $"错误码:{rpsdata.Item1},错误信息:{rpsdata.Item2}";
                        }
                        else
                        {
                            successcount++;
                            item.HandleMsg = rpsdata.Item2;
                        }
                    }
                });
                IsDataForwarding = false;
                MessageBoxUtils.WPFMessageBox.Show($"{"提交结果: "}[失败= {failcount} 条],[成功= {successcount} 条].", ResourcesHelper.GetResource("Res_Remind"), true);
                IsForwardDay = false;
                IsForwardTo = false;
                ForwardDay = string.Empty;
                await Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }

        /// <summary>
        /// Builds one extension request from a row. PostponeDays goes through ToInt with default 0.
        /// The three rates are parsed only when they hold numbers, else 0. ForwardQty is used only
        /// when it is a non-zero integer, else 0. The result is -1 with a fixed text when the
        /// adapter returns null, 0 with the new application number on success, and otherwise the
        /// adapter's code and message, which is also logged.
        /// </summary>
        private async Task<Tuple<int, string>> RequestNC0004Data(AgreeMarginCompactViewModel mod)
        {
            var acct_type = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            var fund_account = AccountComprehensiveInfo?.CurrentAccount?.Account;
            var en_post_days = mod.PostponeDays.ToInt(0);//展期天数
            // Sent as the fixed value "0" for every row.
            string ex_flag = "0"; //用来记录合约的检验情况  0：正常  1：不符合长期限借券要求（未上线会返回错误）  2：违反跨月约束的年化利率要求
            double fee_rate = 0;
            if (mod.FeeRate.IsDoubleNotNaN())
            {
                fee_rate = double.Parse(mod.FeeRate);
            }

            double pre_rate = 0;
            if (mod.PreRate.IsDoubleNotNaN())
            {
                pre_rate = double.Parse(mod.PreRate);
            }

            double post_rate = 0;
            if (mod.PostRate.IsDoubleNotNaN())
            {
                post_rate = double.Parse(mod.PostRate);
            }

            var app_no = mod?.CompactNo;

            int qty = 0;//展期数量
            if (!string.IsNullOrWhiteSpace(mod?.ForwardQty))
            {
                if (SecuritiesLendingHelper.IsIntergerNonZero(mod?.ForwardQty))
                {
                    qty = int.Parse(mod.ForwardQty);
                }
            }

            var ret_res = await CATSAwaitAdapter.DoCreditAgreeMarginForward(acct_type, fund_account, en_post_days,
                fee_rate, pre_rate, post_rate, app_no, qty, ex_flag);

            if (ret_res == null)
                return new Tuple<int, string>(-1, "展期失败");
            if (ret_res.nRetCode == 0)
            {
                return new Tuple<int, string>(ret_res.nRetCode, "提交成功,展期委托编号:" + ret_res?.retVal?.AppNo);
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0004 message query error :{ret_res.nRetCode}-{ret_res?.sErrorMsg}");
                return new Tuple<int, string>(ret_res.nRetCode, ret_res?.sErrorMsg);
            }
        }


        #endregion 展期

        #region 归还
        /// <summary>
        /// Stages only selected rows whose ExQty is below LeftQty, with ReturnQty set to the
        /// difference. LeftQty 500 and ExQty 200 give 300, while a row with ExQty 500 is skipped,
        /// as is a row whose quantities fail the numeric check. Unlike DelayExistenceData, it
        /// ignores ExFlag and leaves the extension modes alone.
        /// </summary>
        public void BindReturnData()
        {
            ReturnDataSource.Clear();
            if (SelectionCouponsManager.SelectedCount == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show("请至少选择一条个券数据进行归还操作", ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            var varList = SelectionCouponsManager.GetSelectedItems<AgreeMarginCompactViewModel>();
            if (varList == null || varList.Count == 0)
            {
                return;
            }
            foreach (var d in varList)
            {
                if (d.ExQty.IsDoubleNotNaN() && d.LeftQty.IsDoubleNotNaN() && double.Parse(d.ExQty) < double.Parse(d.LeftQty))
                {
                    d.ReturnMsg = "";
                    d.ReturnQty = (System.Convert.ToInt32(System.Convert.ToDouble(d.LeftQty)) - System.Convert.ToInt32(System.Convert.ToDouble(d.ExQty))).ToString();
                    ReturnDataSource.Add(d);
                }
            }
            if (ReturnDataSource == null || ReturnDataSource.Count == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show("选择的数据不符合做归还操作", ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
        }

        /// <summary>
        /// Follows the same sequential pattern as SyncRequestNC0004Data, working on a copied list.
        /// ReturnMsg receives each outcome, and IsDataReturning blocks deletion and disables
        /// re-submission. No settings are reset afterwards.
        /// </summary>
        private async void SyncRequestNC0005Data(IList<AgreeMarginCompactViewModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                IsDataReturning = true;
                var items = listmods.ToList();
                var failcount = 0;
                var successcount = 0;
                await Task.Run(async () =>
                {
                    foreach (var item in items)
                    {
                        var rpsdata = await RequestNC0005Data(item);
                        if (rpsdata.Item1 != 0)
                        {
                            failcount++;
                            item.ReturnMsg = $"错误码:{rpsdata.Item1},错误信息:{rpsdata.Item2}";
                        }
                        else
                        {
                            successcount++;
                            item.ReturnMsg = rpsdata.Item2;
                        }
                    }
                });
                IsDataReturning = false;
                MessageBoxUtils.WPFMessageBox.Show($"{"提交结果: "}[失败= {failcount} 条],[成功= {successcount} 条].", ResourcesHelper.GetResource("Res_Remind"), true);
                await Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }

        /// <summary>
        /// ReturnQty goes to int.Parse once it passes the numeric check; otherwise 0 is sent. The
        /// result follows RequestNC0004Data: -1 when the adapter returns null, 0 with the
        /// application number on success, otherwise the adapter's code and message.
        /// </summary>
        private async Task<Tuple<int, string>> RequestNC0005Data(AgreeMarginCompactViewModel mod)
        {
            var acct_type = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            var fund_account = AccountComprehensiveInfo?.CurrentAccount?.Account;
            var app_no = mod?.CompactNo;
            int qty = 0;//归还数量
            if (mod.ReturnQty.IsDoubleNotNaN())
            {
                qty = int.Parse(mod.ReturnQty);
            }

            var ret_res = await CATSAwaitAdapter.DoCreditAgreeMarginReturn(acct_type, fund_account, app_no, qty);
            if (ret_res == null)
                return new Tuple<int, string>(-1, "归还操作失败");
            if (ret_res != null && ret_res.nRetCode == 0)
            {
                return new Tuple<int, string>(ret_res.nRetCode, "提交成功,归还委托编号为:" + ret_res?.retVal?.AppNo);
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0005 message query error : " + ret_res?.sErrorMsg);
                return new Tuple<int, string>(ret_res.nRetCode, ret_res?.sErrorMsg);
            }
        }






        #endregion 归还

        /// <summary>
        /// 是否刷新数据
        /// </summary>
        private bool isRequest007Querying = false;
        /// <summary>
        /// 是否刷新数据
        /// </summary>
        public bool IsRequest007Querying
        {
            get
            {
                return isRequest007Querying;
            }
            set
            {
                if (isRequest007Querying != value)
                {
                    isRequest007Querying = value;
                    OnPropertyChanged("IsRequest007Querying");
                }
            }
        }

        /// <summary>
        /// A static lock like RequestNC0009Lock, shared by all instances while they rebuild the
        /// order list.
        /// </summary>
        private static readonly object RequestNC0007Lock = new object();
        /// <summary>
        /// Queries apply orders with every date range empty. Trade types "3" and "4" are also sent
        /// as the apply status; any other type, null included, sends an empty status. Unlike
        /// RequestNC0009Data, stock_code keeps the full symbol including its exchange part, and the
        /// exchange is "1" for SH and "2" for any other non-empty symbol.
        /// </summary>
        private async void RequestNC0007Data()
        {
            var fund_account = AccountComprehensiveInfo?.CurrentAccount?.Account;
            var acct_type = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            string begin_date = "", end_date = "";

            var qry_flag = string.IsNullOrWhiteSpace(QueryEntrustOrder?.Symbol) ? "A" : "1";
            var list_stkcode = "";
            string apply_status;
            string sType = SelectTradeTypeItem;

            switch (sType)
            {
                case "3":
                    apply_status = "3";
                    break;
                case "4":
                    apply_status = "4";
                    break;
                default:
                    apply_status = string.Empty;
                    break;
            }

            var order = _CheckedEntrustOrderText != _OrderAllText ? "C" : "A";
            var exchange_type = "1";
            var exchange = string.IsNullOrWhiteSpace(QueryEntrustOrder?.Symbol) ? "" : QueryEntrustOrder?.Symbol?.ExtractExchange() == "SH" ? "1" : "2";//目标交易所（1=上交所/2=深交所，qry_flag为1时必填）
            var stock_code = QueryEntrustOrder?.Symbol;//目标证券代码，qry_flag为1时必填)
            var exchange_ref = ""; //约券交易所，（上交所 =1，深交所=2)
            var remark = "";  //委托备注

            var trade_type = sType;
            var app_date_end = "";
            var app_date_start = "";
            var direct_code = "";//访问代码
            IsRequest007Querying = true;
            var ret_res = await CATSAwaitAdapter.QueryCreditAgreeMarginApplyOrderNew
                (acct_type, fund_account, begin_date, end_date, list_stkcode, qry_flag, "", "", "", apply_status,
                order, "", exchange_type, exchange, stock_code, exchange_ref, remark, trade_type, "", direct_code, app_date_start, app_date_end);
            IsRequest007Querying = false;
            // On success the list is cleared and refilled in response order; on failure it keeps
            // its old rows and the error is logged and shown.
            if (ret_res != null && ret_res.nRetCode == 0)
            {
                lock (RequestNC0007Lock)
                {
                    EntrustRspDataSource.Clear();
                    if (ret_res.retVal != null && ret_res.retVal.Count > 0)
                    {
                        (ret_res.retVal).ForEach((AgreeMarginEntrustViewModel a) => {
                            // CurrTime is read as one integer: hours above 10^7, then minutes,
                            // then seconds, then three trailing digits that are dropped. 93015000
                            // gives 93015000 / 10000000 = 9, 3015000 / 100000 = 30 and 15000 /
                            // 1000 = 15, shown after CurrDate as 09:30:15. A CurrTime that is not
                            // an integer makes int.Parse throw.
                            a.CurrTimeFormat = $"{a.CurrDate} {(int.Parse(a.CurrTime.TrimEnd()) / 10000000).ToString("00")}:{(int.Parse(a.CurrTime.TrimEnd()) % 10000000 / 100000).ToString("00")}:{(int.Parse(a.CurrTime.TrimEnd()) % 100000 / 1000).ToString("00")}";
                        }
                        );
                        (ret_res.retVal).ForEach((AgreeMarginEntrustViewModel p) => EntrustRspDataSource.Add(p)
                        );
                    
                    }
                }
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0007 message query error : " + ret_res?.sErrorMsg);
                MessageBoxUtils.WPFMessageBox.Show($"委托查询失败:{ret_res?.nRetCode}-{ret_res?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }

            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        #endregion

        #region    20220602新版转融券合约展期相关
        /// <summary>
        /// 纳交所信用借入合约展期（目标-主账户）权限，),根据权限决定是否显示目标证券展期。
        /// </summary>
        public bool IsHasExistenceAutoForwardPermit
        {
            get
            {
                return isHasExistenceAutoForwardPermit;
            }
            set
            {
                if (isHasExistenceAutoForwardPermit != value)
                {
                    isHasExistenceAutoForwardPermit = value;
                    OnPropertyChanged("IsHasExistenceAutoForwardPermit");
                }
            }
        }


        ICommand _RefreshExitAllCommand = null;
        /// <summary>
        /// 刷新全部合约
        /// </summary>
        public ICommand RefreshExitAllCommand
        {
            get
            {
                if (_RefreshExitAllCommand == null)
                {
                    // Unlike RefreshCommand, it warns when no account is selected. It queries with
                    // isQueryAll, so the date range is ignored, while a symbol in QueryOrder still
                    // narrows the result.
                    _RefreshExitAllCommand = new RelayCommand(o =>
                    {
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行借入合约查询", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        RequestNC0009Data(true);

                    });
                }
                return _RefreshExitAllCommand;
            }
        }

        public ICommand _ImportForwordDataCommand = null;
        public ICommand ImportForwardDataCommand
        {
            get
            {
                if (_ImportForwordDataCommand == null)
                {
                    // Needs a current account. The dialog gets AccountComprehensiveInfo, and its
                    // closing also reloads the order list.
                    _ImportForwordDataCommand = new RelayCommand((o) =>
                    {
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行展期数据导入操作", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        ImportForwordData();
                    });
                }
                return _ImportForwordDataCommand;
            }
        }
        /// <summary>
        /// 是否正在展期操作
        /// </summary>
        private bool _IsDataForwarding = false;
        /// <summary>
        /// 是否正在展期操作
        /// </summary>
        public bool IsDataForwarding
        {
            get
            {
                return _IsDataForwarding;
            }
            set
            {
                if (_IsDataForwarding != value)
                {
                    _IsDataForwarding = value;
                    OnPropertyChanged("IsDataForwarding");
                }
            }
        }
        ICommand _DeleteForwardDataCommand = null;
        /// <summary>
        /// 删除展期操作列
        /// </summary>
        public ICommand DeleteForwardDataCommand
        {
            get
            {
                if (_DeleteForwardDataCommand == null)
                {
                    // The row to remove arrives as the command parameter, and any other parameter
                    // type is ignored. Removal is refused while extensions are being submitted.
                    _DeleteForwardDataCommand = new RelayCommand((p) =>
                    {
                        var item = p as AgreeMarginCompactViewModel;
                        if (IsDataForwarding)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("展期操作中，请勿删除数据", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        if (item != null)
                            ForwardDataSource.Remove(item);
                    });
                }
                return _DeleteForwardDataCommand;
            }
        }

        /// <summary>
        /// 是否正在归还操作
        /// </summary>
        private bool _IsDataReturning = false;
        /// <summary>
        /// 是否正在归还操作
        /// </summary>
        public bool IsDataReturning
        {
            get
            {
                return _IsDataReturning;
            }
            set
            {
                if (_IsDataReturning != value)
                {
                    _IsDataReturning = value;
                    OnPropertyChanged("IsDataReturning");
                }
            }
        }

        ICommand _DeleteReturnDataCommand = null;
        /// <summary>
        /// 删除归还操作列
        /// </summary>
        public ICommand DeletedReturnDataCommand
        {
            get
            {
                if (_DeleteReturnDataCommand == null)
                {
                    // Same as DeleteForwardDataCommand, but for staged returns, refused while
                    // IsDataReturning is set.
                    _DeleteReturnDataCommand = new RelayCommand((p) =>
                    {
                        var item = p as AgreeMarginCompactViewModel;
                        if (IsDataReturning)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("归还请求中，请勿删除数据", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        if (item != null)
                            ReturnDataSource.Remove(item);
                    });
                }
                return _DeleteReturnDataCommand;
            }
        }

        ICommand _ClearForwardDataCommand = null;
        public ICommand ClearForwardDataCommand
        {
            get
            {
                if (_ClearForwardDataCommand == null)
                {
                    // Clears only after the user answers Yes. CanExecute keeps the command
                    // disabled while nothing is staged. A running submission does not block
                    // clearing, because it works on its own copy of the rows.
                    _ClearForwardDataCommand = new RelayCommand((p) =>
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show($"是否清空展期的数据？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes)
                            return;
                        ForwardDataSource.Clear();
                    }, (p) =>
                    {
                        return ForwardDataSource != null && ForwardDataSource.Count() > 0;
                    });
                }
                return _ClearForwardDataCommand;
            }
        }

        ICommand _ClearGiveBackDataCommand = null;
        public ICommand ClearReturnDataCommand
        {
            get
            {
                if (_ClearGiveBackDataCommand == null)
                {
                    // Same as ClearForwardDataCommand, for the return list.
                    _ClearGiveBackDataCommand = new RelayCommand((p) =>
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show($"是否清空归还的数据？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes)
                            return;
                        ReturnDataSource.Clear();
                    }, (p) =>
                    {
                        return ReturnDataSource != null && ReturnDataSource.Count() > 0;
                    });
                }
                return _ClearGiveBackDataCommand;
            }
        }

        ICommand _SubmitReturnDataCommand = null;
        public ICommand SubmitReturnDataCommand
        {
            get
            {
                if (_SubmitReturnDataCommand == null)
                {
                    // CanExecute needs staged rows and no running return submission, so a second
                    // submission stays disabled while SyncRequestNC0005Data runs.
                    _SubmitReturnDataCommand = new RelayCommand((p) =>
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show($"是否归还选择的数据？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes)
                            return;
                        SyncRequestNC0005Data(this.ReturnDataSource);
                    }, (p) =>
                    {
                        return ReturnDataSource != null && ReturnDataSource.Count() > 0 && !IsDataReturning;
                    });
                }
                return _SubmitReturnDataCommand;
            }
        }

        ICommand _SubmitDelayDataCommand = null;
        public ICommand SubmitForwardDataCommand
        {
            get
            {
                if (_SubmitDelayDataCommand == null)
                {
                    // Counts staged rows whose PostponeDays text differs from
                    // SuggestedPostponeDays, and the confirmation names that count. If ForwardDay
                    // changed 2 of 5 rows, the message mentions 2. The comparison is by string, so
                    // "30" and "030" count as different. Submission starts only after the user
                    // answers Yes.
                    _SubmitDelayDataCommand = new RelayCommand((p) =>
                    {
                        var listnotsame = ForwardDataSource?.Where(a => a.PostponeDays != a.SuggestedPostponeDays)?.ToList();
                        string a = "";
                        if (listnotsame?.Count > 0)
                        {
                            a = $"因转融券合约展期规则，为使上下游合约到期日对齐，目标券源约券合约展期期限建议采用“建议展期期限”。当前提交信息中存在 {listnotsame?.Count} 笔展期委托展期期限不为“建议展期期限”。请确认是否提交?";
                        }
                        else
                        {
                            a = $"因转融券合约展期规则，为使上下游合约到期日对齐，目标券源约券合约展期期限建议采用“建议展期期限”。当前提交信息中不存在展期委托展期期限不为“建议展期期限”。请确认是否提交?";
                        }
                        if (MessageBoxUtils.WPFMessageBox.Show(a, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes)
                            return;
                        SyncRequestNC0004Data(this.ForwardDataSource);
                    }, (p) =>
                    {
                        return ForwardDataSource != null && ForwardDataSource.Count() > 0 && !IsDataForwarding;
                    });
                }
                return _SubmitDelayDataCommand;
            }
        }

        public ICommand _ImportReturnDataCommand = null;
        public ICommand ImportReturnDataCommand
        {
            get
            {
                if (_ImportReturnDataCommand == null)
                {
                    // Same account check as ImportForwardDataCommand, then opens the return import
                    // dialog.
                    _ImportReturnDataCommand = new RelayCommand((o) =>
                    {
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行归还数据导入操作", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        ImportReturnData();
                    });
                }
                return _ImportReturnDataCommand;
            }
        }

        ICommand _CancelOrderCommand = null;
        /// <summary>
        /// 撤单委托
        /// </summary>
        public ICommand CancelOrderCommand
        {
            get
            {
                if (_CancelOrderCommand == null)
                {
                    // After confirmation, cancels every selected order through
                    // SyncRequestNC0006Data. CanExecute depends only on there being a selection in
                    // the order grid.
                    _CancelOrderCommand = new RelayCommand((o) =>
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureToCancelTheOrder")), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes)
                            return;
                        IList<AgreeMarginEntrustViewModel> listmods = this.EntrustOrderSelectionManager.GetSelectedItems<AgreeMarginEntrustViewModel>();
                        this.SyncRequestNC0006Data(listmods);
                    }, o =>
                    {
                        if (EntrustOrderSelectionManager.SelectedCount > 0)
                        {
                            return true;
                        }
                        return false;
                    }
                    );
                }
                return _CancelOrderCommand;
            }
        }

        ICommand _CheckCommand = null;
        public ICommand CheckCommand
        {
            get
            {
                if (_CheckCommand == null)
                {
                    // For a contract row passed as parameter, opens a modal 800x494 window with
                    // upstream contract details, built from the row's account type, fund account
                    // and contract number. Any other parameter does nothing. The window closes
                    // when the detail view model raises RequestClose.
                    _CheckCommand = new RelayCommand((p) =>
                    {
                        if (p is AgreeMarginCompactViewModel agreeMarginCompactViewModel)
                        {
                            var viewModel = new AgreeMarginTargetUpstreamCompactViewModel(agreeMarginCompactViewModel.AcctType, agreeMarginCompactViewModel.FundAccount, agreeMarginCompactViewModel.CompactNo);
                            var window = new DefaultWindow
                            {
                                Title = "上游转融券合约明细",
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Padding = new Thickness(0, 0, 0, 0),
                                Width = 800,
                                Height = 494,
                                Content = viewModel
                            };
                            viewModel.RequestClose += (o, e) =>
                            {
                                window.Close();
                            };
                            window.ShowDialog();
                        }
                    });
                }
                return _CheckCommand;
            }
        }

        /// <summary>
        /// Shows the import dialog modally over the main window. When the dialog raises
        /// RequestClosing, the window closes and the order list is reloaded; the staging lists here
        /// are left unchanged.
        /// </summary>
        public void ImportForwordData()
        {
            ImportDelayDataViewModel viewModel = new ImportDelayDataViewModel(AccountComprehensiveInfo, true);
            var window = new DefaultWindow()
            {
                Title = "展期数据导入",
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Padding = new Thickness(0, 0, 0, 0),
                Width = 800,
                Height = 495,
                Content = viewModel
            };
            viewModel.RequestClosing += (o, e) =>
            {
                window.Close();
                this._RefreshEntrustDataCommand.Execute(null);
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Same flow as ImportForwordData, using ImportGiveBackViewModel for return data.
        /// </summary>
        public void ImportReturnData()
        {
            ImportGiveBackViewModel viewModel = new ImportGiveBackViewModel(AccountComprehensiveInfo, true);
            var window = new DefaultWindow()
            {
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Title = "归还数据导入",
                Padding = new Thickness(0, 0, 0, 0),
                Width = 800,
                Height = 495,
                Content = viewModel
            };
            viewModel.RequestClosing += (o, e) =>
            {
                window.Close();
                this._RefreshEntrustDataCommand.Execute(null);
            };
            window.ShowDialog();
        }


        /// <summary>
        /// Shows a wait window, cancels orders one by one off the UI thread, and appends each
        /// failure text followed by a line break. The summary gives both counts and then the
        /// failure texts, and the order list is reloaded whenever at least one order was sent. A
        /// null or empty list does nothing, not even a refresh.
        /// </summary>
        private async void SyncRequestNC0006Data(IList<AgreeMarginEntrustViewModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                int failcount = 0;
                int successcount = 0;
                var waitWindow = SecuritiesLendingHelper.ShowWaitWindow();
                await Task.Run(async () =>
                {
                    foreach (var item in listmods)
                    {
                        var rpsdata = await RequestNC0006Data(item);
                        if (rpsdata.Item1 != 0)
                        {
                            failcount++;
                            sb.Append(rpsdata.Item2);
                            sb.Append("\r\n");
                        }
                        else
                        {
                            successcount++;
                        }
                    }
                });
                waitWindow.Close();
                MessageBoxUtils.WPFMessageBox.Show($"{"委托撤单结果: "}[失败= {failcount} 条],[成功= {successcount} 条].\r\n\r\n{(failcount > 0 ? "失败结果如下:\r\n\r\n" + sb.ToString() : string.Empty)}", ResourcesHelper.GetResource("Res_Remind"), true);
                this._RefreshEntrustDataCommand.Execute(null);


            }
        }

        /// <summary>
        /// Returns 0 with a fixed success text, -1 when the adapter returns null, and otherwise the
        /// adapter's code and message, which is also logged.
        /// </summary>
        private async Task<System.Tuple<int, string>> RequestNC0006Data(AgreeMarginEntrustViewModel mod)
        {
            var fund_account = AccountComprehensiveInfo?.CurrentAccount?.Account;
            var acct_type = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            var app_no = mod?.AppNo;

            var ret_res = await CATSAwaitAdapter.DoAgreeMarginCancelApplyOrder(acct_type, fund_account, app_no);

            if (ret_res == null)
                return new System.Tuple<int, string>(-1, "委托撤单失败");
            if ((ret_res != null) && (ret_res.nRetCode == 0))
            {
                return new System.Tuple<int, string>(0, "委托撤单成功");
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0006 message query error : {ret_res?.nRetCode}-{ret_res?.sErrorMsg}");
                return new System.Tuple<int, string>(ret_res.nRetCode, ret_res?.sErrorMsg);
            }


        }

        /// <summary>
        /// 请求NC0013合约权限
        /// </summary>
        public async void RequestNC0013Data(WCATSWPF.DataModel.ModelAccount Accountmod)
        {
            // Only DirectQualification "1" grants permission; it then reloads contracts and checks
            // the auto-extend qualification. A successful answer with any other value leaves
            // IsHasPermission as it was, which after an account switch is the false set by
            // AccountComprehensiveInfo_AccountChanged. A failed query sets it false and shows the
            // error.
            var ret_res = await CATSAwaitAdapter.QueryAgreeMarginQualification(Accountmod?.AcctType, Accountmod?.Account);
            if (ret_res != null && ret_res.nRetCode == 0)
            {
                lock (Nc0014Lock)
                {
                    if (ret_res?.retVal?.DirectQualification == "1")
                    {
                        IsHasPermission = true;
                        RefreshCommand.Execute(null);
                        // Makes a second call to QueryAgreeMarginQualification for the same
                        // account, without awaiting it, to set the auto-extend permit and the
                        // trade-type list.
                        QueryAgreeMarginQualification(Accountmod);
                    }
                }
            }
            else
            {
                IsHasPermission = false;
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0013 message query error : {ret_res?.nRetCode}-{ret_res?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($"信用账户目标券源权限查询失败:" + $"[{ret_res?.nRetCode}]{ret_res?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }

            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }
        /// <summary>
        /// Static lock shared by all instances; it only guards the synchronous part of a positive
        /// NC0013 answer.
        /// </summary>
        private static readonly object Nc0014Lock = new object();
        /// <summary>
        /// Without the auto-extend qualification, the trade-type list loses "6" and "4" is
        /// selected. That starts an order query when the value changes and the view has already
        /// loaded. With the qualification, "6" is added and the selected type is kept. A failed
        /// query clears the permit and leaves the list unchanged.
        /// </summary>
        private async void QueryAgreeMarginQualification(WCATSWPF.DataModel.ModelAccount CurrentAccount)
        {
            if (CurrentAccount == null)
            {
                return;
            }

            var ret_res = await CATSAwaitAdapter.QueryAgreeMarginQualification(CurrentAccount.AcctType, CurrentAccount.Account);
            if (ret_res != null && ret_res.nRetCode == 0)
            {
                if (ret_res?.retVal?.AutoExtendQualification == "1")
                {
                    IsHasExistenceAutoForwardPermit = true;
                    TradeTypeList = ETradeType.FilterETradeTypeDic(false, "4", "3", "6");

                }
                else
                {
                    IsHasExistenceAutoForwardPermit = false;
                    TradeTypeList = ETradeType.FilterETradeTypeDic(false, "4", "3");
                    SelectTradeTypeItem = "4";
                }
            }
            else
            {
                IsHasExistenceAutoForwardPermit = false;
            }
        }



        #endregion
    }
}
