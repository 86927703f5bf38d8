/*
 * Builds the relationship grid for one credit account. The shared logged-in account list is
 * filtered down to credit accounts that SecuritiesLendingHelper has fund info for, and each
 * account change or refresh sends an NC0013 query through CATSAwaitAdapter. Each reply row is
 * turned into display strings according to its rate mode, then merged into one row per CompanyID
 * in RspDataSource, which CollctionView shows under ViewLock. IsQueryNc013 marks a query in flight
 * and disables RefreshCommand, and a request counter makes older replies drop out.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 约券关系管理         CreditCouponRelationUW
    /// </summary>
    public class AgreeMaginTargetSourceRelationshipManagement : BaseViewModel
    {
        /// <summary>
        /// Order is created before the first refresh because RequestNC0013Data reads Order.Symbol;
        /// with Order still null the query would send an empty symbol.
        /// </summary>
        public AgreeMaginTargetSourceRelationshipManagement()
        {
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            // The filter and the selection change run under the view's own SyncObject when the
            // view is a SyncNeedListCollecitonView. Any other view type falls back to a private
            // object that guards only this instance.
            _SyncLoginAcctObject =  (AccountComprehensiveInfo.LoginedAccountsView as SyncNeedListCollecitonView)?.SyncObject ?? new object();
            lock (_SyncLoginAcctObject)
            {
                // DeferRefresh delays re-filtering until the using block ends, so the view is
                // filtered once rather than on each change.
                using (AccountComprehensiveInfo.LoginedAccountsView.DeferRefresh())
                {
                    AccountComprehensiveInfo.LoginedAccountsView.Filter += item =>
                    {
                        var actModel = item as DataModel.ModelAccount;
                        if (actModel == null)
                        {
                            return false;
                        }
                        // An account stays visible only if IsCreditAcct accepts its AcctType and
                        // SecuritiesLendingHelper returns fund info for it. Items that are not a
                        // ModelAccount are hidden.
                        return CATSBizBase.IsCreditAcct(actModel.AcctType) && SecuritiesLendingHelper.GetFundAcctInfo(actModel.AcctType, actModel.Account) != null;
                    };
                }
                AccountComprehensiveInfo.LoginedAccountsView.MoveCurrentToPosition(0);
            }
            // When credit accounts become available, the filter runs again, because fund info that
            // was missing during construction can now let more accounts through.
            SecuritiesLendingHelper.CreditAcctAvaliabled += AccountLoginChanged;

            // The grid view wraps _RspDataSource with ViewLock, the same lock RequestNC0013Data
            // holds while it clears and refills the collection.
            CollctionView = SyncNeedListCollecitonView.SafeCreateView(_RspDataSource, ViewLock);

            Order = new OrderViewModel();
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                RefreshCommand.Execute(null);
            }
        }

        #region 属性
        /// <summary>
        /// 账户
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get { return _AccountComprehensiveInfo; } set { if (_AccountComprehensiveInfo != value) { _AccountComprehensiveInfo = value; OnPropertyChanged("AccountComprehensiveInfo"); } } }

        /// <summary>
        /// CollctionView
        /// </summary>
        public SyncNeedListCollecitonView CollctionView { get { return _CollctionView; } set { if (_CollctionView != value) { _CollctionView = value; OnPropertyChanged("CollctionView"); } } }

        /// <summary>
        /// NC0013约券直接交易对手查询  list
        /// </summary>
        public ObservableCollection<AgreeMarginDirectTradingPartersViewModel> RspDataSource { get { return _RspDataSource; } set { if (_RspDataSource != value) { _RspDataSource = value; OnPropertyChanged("RspDataSource"); } } }
        public OrderViewModel Order { get { return _order; } private set { if (_order != value) { _order = value; OnPropertyChanged("Order"); } } }
        /// <summary>
        /// 刷新
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // Execute does nothing when there is no current account. CanExecute is false
                    // while IsQueryNc013 is true, so a bound refresh button is disabled during a
                    // query.
                    _RefreshCommand = new RelayCommand(o =>
                    {
                        if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
                        {
                            RequestNC0013Data(AccountComprehensiveInfo.CurrentAccount);
                        }
                    },
                    o =>
                    {
                        return !IsQueryNc013;
                    });
                }
                return _RefreshCommand;
            }
        }

        /// <summary>
        /// 是否有权限
        /// </summary>
        public bool IsHasTargerPermission { get { return _IsHasTargerPermission; } set { if (_IsHasTargerPermission != value) { _IsHasTargerPermission = value; OnPropertyChanged(nameof(IsHasTargerPermission)); } } }

        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        private SyncNeedListCollecitonView _CollctionView;
        private OrderViewModel _order;
        private ICommand _RefreshCommand;
        private bool _IsHasTargerPermission;
        private bool _IsQueryNc013;
        /// <summary>
        /// Incremented once per RequestNC0013Data call; a reply counts only if this still equals
        /// the number its own call took.
        /// </summary>
        private int _Nc0013RequestVersion;
        private ObservableCollection<AgreeMarginDirectTradingPartersViewModel> _RspDataSource = new ObservableCollection<AgreeMarginDirectTradingPartersViewModel>();
        private object _SyncLoginAcctObject = new object();
        /// <summary>
        /// Static, so every instance of this view model shares one lock.
        /// </summary>
        private static readonly object ViewLock = new object();
        #endregion

        #region 方法
        /// <summary>
        /// 登录账户加载完成
        /// </summary>
        private void AccountLoginChanged(object sender, EventArgs e)
        {
            lock (_SyncLoginAcctObject)
            {
                AccountComprehensiveInfo.LoginedAccountsView.Refresh();
            }
        }

        /// <summary>
        /// 账户切换触发请求
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            // Cleared first so the permission does not carry over from the previous account; only
            // a reply that has rows sets it again.
            IsHasTargerPermission=false;
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                RefreshCommand.Execute(null);
            }
        }

        /// <summary>
        /// 是否查询
        /// </summary>
        public bool IsQueryNc013
        {
            get { return _IsQueryNc013; }
            set
            {
                if (_IsQueryNc013 != value)
                {
                    _IsQueryNc013 = value;
                    OnPropertyChanged(nameof(IsQueryNc013));
                }
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Accountmod"></param>
        public async void RequestNC0013Data(DataModel.ModelAccount Accountmod)
        {
            IsQueryNc013 = true;
            // Example: two calls take 1 and then 2 before either reply arrives. When reply 1 comes
            // back the counter is 2, so that call returns at once; only reply 2 clears the busy
            // flag and fills the grid.
            int requestVersion = ++_Nc0013RequestVersion;
            // A null or blank Order.Symbol is sent as an empty string; a null account sends null
            // for both type and account.
            CATSBizManager_CSharp.CRetVal<System.Collections.Generic.List<AgreeMarginDirectTradingPartersViewModel>> retval = await CATSAwaitAdapter.QueryAgreeMarginDirectTradingParters(Accountmod?.AcctType, Accountmod?.Account, string.IsNullOrWhiteSpace(Order?.Symbol) ? "" : Order?.Symbol);
            // A reply to a query that a newer one has replaced is ignored, so only the latest
            // query updates the grid and the busy flag.
            if (requestVersion != _Nc0013RequestVersion)
            {
                return;
            }
            IsQueryNc013 = false;
            // Success needs a non-null reply with nRetCode 0; anything else, including a null
            // reply, takes the error branch.
            if (retval != null && retval.nRetCode == 0)
            {
                    // The clear and refill run under ViewLock, the lock the collection view uses.
                    lock (ViewLock)
                    {
                        RspDataSource.Clear();
                        var RetListModels = new System.Collections.Generic.List<AgreeMarginDirectTradingPartersViewModel>();
                        if (retval != null)
                        {
                            // A successful reply with an empty or null list leaves the grid empty
                            // and leaves IsHasTargerPermission as it was.
                            if (retval.retVal?.Count > 0)
                            {
                            IsHasTargerPermission = true;
                            retval.retVal.ForEach(p =>
                                {
                                    // RateMode chooses which column set a row fills. "1" and "2"
                                    // fill the NonMarket fields and "3" and "4" fill the Market
                                    // fields; "1" and "3" carry FixedRate, while "2" and "4" carry
                                    // DiffRate. Any other mode fills none of them, but the row is
                                    // still added and grouped.
                                    switch (p.RateMode)
                                    {
                                        case "1":
                                            p.NonMarketRateMode =ERateModeType.GetText(p.RateMode);
                                            // Rates get two decimals and a percent sign: a
                                            // FixedRate that converts to 3.5 shows as "3.50%".
                                            p.NonMarketFixedRate = ExtensionMethods.ToDouble(p.FixedRate, 0).ToString("0.00") + "%";
                                            p.NonMarketIfHasTax = EIfHasTaxType.GetText(p.IfHasTax);
                                            break;
                                        case "2":
                                            p.NonMarketRateMode =ERateModeType.GetText(p.RateMode);
                                            p.NonMarketDiffRate = ExtensionMethods.ToDouble(p.DiffRate, 0).ToString("0.00") + "%";
                                            p.NonMarketIfHasTax = EIfHasTaxType.GetText(p.IfHasTax);
                                            break;
                                        case "3":
                                            p.MarketRateMode =ERateModeType.GetText(p.RateMode);
                                            p.MarketFixedRate = ExtensionMethods.ToDouble(p.FixedRate, 0).ToString("0.00") + "%";
                                            p.MarketIfHasTax = EIfHasTaxType.GetText(p.IfHasTax);
                                            break;
                                        case "4":
                                            p.MarketRateMode =ERateModeType.GetText(p.RateMode);
                                            p.MarketDiffRate = ExtensionMethods.ToDouble(p.DiffRate, 0).ToString("0.00") + "%";
                                            p.MarketIfHasTax = EIfHasTaxType.GetText(p.IfHasTax);
                                            break;
                                    }                                   
                                    RetListModels.Add(p);
                                });
                                if (RetListModels.Count > 0)
                                {
                                    // Grouping by CompanyID gives one grid row per company, which
                                    // can hold both non-market and market terms. Example: company
                                    // A with one mode "1" row and one mode "4" row becomes a
                                    // single row with both NonMarketFixedRate and MarketDiffRate
                                    // set.
                                    var CombinList = RetListModels.GroupBy(a => a.CompanyID);
                                    if (CombinList != null && CombinList.Count() > 0)
                                    {
                                        foreach (var ELocdata in CombinList)
                                        {
                                            AgreeMarginDirectTradingPartersViewModel model = new AgreeMarginDirectTradingPartersViewModel();
                                            // Within a group, each later row overwrites CompanyID,
                                            // CompanyName and every field it has a non-blank value
                                            // for. Blank values never erase what an earlier row
                                            // set, and two rows with the same mode end with the
                                            // later row's values.
                                            foreach (var p in ELocdata)
                                            {
                                                model.CompanyID = p.CompanyID;
                                                model.CompanyName = p.CompanyName;
                                                if (!string.IsNullOrWhiteSpace(p.NonMarketRateMode))
                                                {
                                                    model.NonMarketRateMode = p.NonMarketRateMode;
                                                }
                                                if (!string.IsNullOrWhiteSpace(p.MarketRateMode))
                                                {
                                                    model.MarketRateMode = p.MarketRateMode;
                                                }
                                                if (!string.IsNullOrWhiteSpace(p.NonMarketFixedRate))
                                                {
                                                    model.NonMarketFixedRate = p.NonMarketFixedRate;
                                                }
                                                if (!string.IsNullOrWhiteSpace(p.MarketFixedRate))
                                                {
                                                    model.MarketFixedRate = p.MarketFixedRate;
                                                }
                                                if (!string.IsNullOrWhiteSpace(p.NonMarketDiffRate))
                                                {
                                                    model.NonMarketDiffRate = p.NonMarketDiffRate;
                                                }
                                                if (!string.IsNullOrWhiteSpace(p.MarketDiffRate))
                                                {
                                                    model.MarketDiffRate = p.MarketDiffRate;
                                                }
                                                if (!string.IsNullOrWhiteSpace(p.NonMarketIfHasTax))
                                                {
                                                    model.NonMarketIfHasTax = p.NonMarketIfHasTax;
                                                }
                                                if (!string.IsNullOrWhiteSpace(p.MarketIfHasTax))
                                                {
                                                    model.MarketIfHasTax = p.MarketIfHasTax;
                                                }
                                            }
                                            RspDataSource.Add(model);
                                        }
                                    }
                                }
                            }
                        }
                }
            }
            else
            {
                // On failure the permission flag is cleared, the code and message are logged as a
                // warning, and a message box shows them. The grid keeps its previous rows because
                // nothing clears it on this path.
                IsHasTargerPermission = false;
                WHelper.AppendEventLog(Const.LogLevel.Warn, $"NewZZSvc_NC0013 message query error : {retval?.nRetCode}-{retval?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($"约券关系管理查询失败:[{retval?.nRetCode}]{retval?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"));
            }
            // Makes WPF re-query CanExecute so the refresh button enables again now that
            // IsQueryNc013 is false. A superseded reply returned earlier and leaves this step to
            // the newer call.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            });
        }
        #endregion
    }
}
