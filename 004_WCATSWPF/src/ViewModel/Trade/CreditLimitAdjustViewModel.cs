/*
 * Backs a WPF page for adjusting the quotas of a credit trading account. When the selected account
 * changes, its type and number are first resolved through EnsureAccountTranslated and cached, and
 * all later queries and applications use that resolved pair. From a credit asset record and a fund
 * query it fills the balance, current maximum, used and upper-bound figures, then reloads the list
 * of past applications. ApplyCommand checks the new amounts, asks for confirmation and submits
 * them, while CancelComand withdraws a pending application. Accounts that pass
 * WHelper.IsA5CreditAcct also need a passing appropriateness evaluation, held in a static cache
 * shared by every instance, and the user confirms a risk-grade prompt once per session.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade
{
    public class CreditLimitAdjustViewModel : BaseViewModel
    {
        /// <summary>
        /// Rows of the application history. The collection view is built from this first instance,
        /// so the code clears and refills it rather than assigning a new one.
        /// </summary>
        private ObservableCollection<CreditQuotaApplyEx> _RspDataSource = new ObservableCollection<CreditQuotaApplyEx>();

        /// <summary>
        /// Holds the account selector; the setter is private because the constructor alone creates
        /// it and hooks its AccountChanged event.
        /// </summary>
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged(nameof(AccountComprehensiveInfo));
                }
            }
        }

        /// <summary>
        /// View over the application history rows, created in the constructor from the same
        /// collection instance that RspDataSource returns.
        /// </summary>
        private SyncNeedListCollecitonView collctionView;
        public SyncNeedListCollecitonView CollctionView
        {
            get => collctionView;
            set
            {
                if (collctionView != value)
                {
                    collctionView = value;
                    OnPropertyChanged(nameof(CollctionView));
                }
            }
        }

        public ObservableCollection<CreditQuotaApplyEx> RspDataSource
        {
            get => _RspDataSource;
            set
            {
                if (_RspDataSource != value)
                {
                    _RspDataSource = value;
                    OnPropertyChanged(nameof(RspDataSource));
                }
            }
        }

        /// <summary>
        /// Starts true; nothing in this class sets it again.
        /// </summary>
        private bool _IsShowRefreshBtn = true;
        public bool IsShowRefreshBtn
        {
            get => _IsShowRefreshBtn;
            set { this.UpdateProperty(ref _IsShowRefreshBtn, value); }
        }

        /// <summary>
        /// Account balance used as the base for both upper bounds. For an A5 account it is the fund
        /// query's asset balance plus the credit record's net asset; otherwise it is the asset
        /// balance plus assure asset minus total debit, e.g. 50000 + 200000 - 80000 = 170000.
        /// </summary>
        private double total_balance;
        public double Total_balance
        {
            get => total_balance;
            set
            {
                if (total_balance != value)
                {
                    total_balance = value;
                    OnPropertyChanged(nameof(Total_balance));
                }
            }
        }

        /// <summary>
        /// Current maximum taken from the credit record; it is submitted unchanged when its
        /// checkbox is not ticked.
        /// </summary>
        private double fin_max_quota;
        public double Fin_max_quota
        {
            get => fin_max_quota;
            set
            {
                if (fin_max_quota != value)
                {
                    fin_max_quota = value;
                    OnPropertyChanged(nameof(Fin_max_quota));
                }
            }
        }

        private double slo_max_quota;
        public double Slo_max_quota
        {
            get => slo_max_quota;
            set
            {
                if (slo_max_quota != value)
                {
                    slo_max_quota = value;
                    OnPropertyChanged(nameof(Slo_max_quota));
                }
            }
        }

        /// <summary>
        /// Upper bound for a new amount: twice Total_balance rounded down to a multiple of 10000,
        /// e.g. 123456 * 2 = 246912, giving 240000. The bound on the other side is always set to
        /// this same value.
        /// </summary>
        private double fin_used_quota_up;
        public double Fin_used_quota_up
        {
            get => fin_used_quota_up;
            set
            {
                if (fin_used_quota_up != value)
                {
                    fin_used_quota_up = value;
                    OnPropertyChanged(nameof(Fin_used_quota_up));
                }
            }
        }

        private double slo_sued_quota_up;
        public double Slo_used_quota_up
        {
            get => slo_sued_quota_up;
            set
            {
                if (slo_sued_quota_up != value)
                {
                    slo_sued_quota_up = value;
                    OnPropertyChanged(nameof(Slo_used_quota_up));
                }
            }
        }

        /// <summary>
        /// Current used amount rounded up to the next multiple of 10000 (15000 becomes 20000); a
        /// used amount of exactly 0 is shown as 0.01 instead.
        /// </summary>
        private double fin_used_quota;
        public double Fin_used_quota
        {
            get => fin_used_quota;
            set
            {
                if (fin_used_quota != value)
                {
                    fin_used_quota = value;
                    OnPropertyChanged(nameof(Fin_used_quota));
                }
            }
        }

        private double slo_use_quota;
        public double Slo_used_quota
        {
            get => slo_use_quota;
            set
            {
                if (slo_use_quota != value)
                {
                    slo_use_quota = value;
                    OnPropertyChanged(nameof(Slo_used_quota));
                }
            }
        }

        /// <summary>
        /// Amount typed by the user. It is only checked and sent when IsCheckFinUsedQuota is true.
        /// </summary>
        private double new_fin_used_quota;
        public double New_Fin_used_quota
        {
            get => new_fin_used_quota;
            set
            {
                if (new_fin_used_quota != value)
                {
                    new_fin_used_quota = value;
                    OnPropertyChanged(nameof(New_Fin_used_quota));
                }
            }
        }

        /// <summary>
        /// Chooses whether the typed amount or Fin_max_quota is submitted; together with
        /// IsCheckSloUsedQuota it also enables ApplyCommand.
        /// </summary>
        private bool ischeckFinusequota;
        public bool IsCheckFinUsedQuota
        {
            get => ischeckFinusequota;
            set
            {
                if (ischeckFinusequota != value)
                {
                    ischeckFinusequota = value;
                    OnPropertyChanged(nameof(IsCheckFinUsedQuota));
                }
            }

        }

        /// <summary>
        /// Typed amount for the second quota; it follows the same rules as New_Fin_used_quota,
        /// checked against Slo_used_quota_up.
        /// </summary>
        private double new_slo_used_quota;
        public double New_Slo_use_quota
        {
            get => new_slo_used_quota;
            set
            {
                if (new_slo_used_quota != value)
                {
                    new_slo_used_quota = value;
                    OnPropertyChanged(nameof(New_Slo_use_quota));
                }
            }
        }

        /// <summary>
        /// Chooses whether New_Slo_use_quota or Slo_max_quota is submitted.
        /// </summary>
        private bool ischeckslousedquote;
        public bool IsCheckSloUsedQuota
        {
            get => ischeckslousedquote;
            set
            {
                if (ischeckslousedquote != value)
                {
                    ischeckslousedquote = value;
                    OnPropertyChanged(nameof(IsCheckSloUsedQuota));
                }
            }

        }

  

        /// <summary>
        /// Builds the history view and the account selector, limits the selector to credit
        /// accounts, subscribes to account changes and loads data at once if an account is already
        /// selected.
        /// </summary>
        public CreditLimitAdjustViewModel()
        {
            CollctionView = SyncNeedListCollecitonView.SafeCreateView(_RspDataSource, new object());
            // 创建信用账户综合信息
            AccountComprehensiveInfo  = new CreditAccountComprehensiveInfoViewModel();
            //设置过滤器，只选择两融账户以及A5账户
            AccountComprehensiveInfo.LoginedAccountsView.Filter = item =>
            {
                // Keeps an account only if it is valid and is either a credit account or an A5
                // credit account; every other account is hidden from the selector.
                ModelAccount t = item as ModelAccount;
                return t.IsAccountValide && (CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(t.AcctType) || WCATSWPF.Helper.WHelper.IsA5CreditAcct(t.AcctType));
            };
            // Subscribed before the initial load so that a later switch goes through the handler,
            // which clears the cached resolved account first.
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
            {
                OnAccountChanged();
            }
        }

        /// <summary>
        /// Runs on every account switch. The resolved-account cache must be cleared first, because
        /// EnsureAccountTranslated returns at once while _isTranslatedAccountReady is still true
        /// and would keep the previous account's values.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            // 清除翻译后账户的缓存，确保使用新账户时重新翻译
            ClearTranslatedAccountCache();
            // Disables applying until the new account's evaluation has finished;
            // GetCustomerAppropriatenessEval sets it again.
            IsCanApply = false;
            //当前账户切换之后
            if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
            {
                OnAccountChanged();
            }
            else //清空当前页面的数据
            {
                // With no account selected, every figure and checkbox is reset so no data from the
                // previous account stays on screen.
                ClearCurrentPageData();
            }

        }



        /// <summary>
        /// Busy flag for the asset queries. While it is true, UpdateCommand cannot run.
        /// </summary>
        private bool _IsUpdating = false;
        public bool IsUpdating
        {
            get { return _IsUpdating; }
            set { this.UpdateProperty(ref _IsUpdating, value); }
        }

        /// <summary>
        /// Set by the history query; true only while some row has applyStatus "1", the rows that
        /// CancelComand can withdraw.
        /// </summary>
        private bool _IsCanCancelApply = false;

        public bool IsCanCancelApply
        {
            get { return _IsCanCancelApply; }
            set { this.UpdateProperty(ref _IsCanCancelApply, value); }
        }

        // 已翻译的账户缓存
        private string _cachedTranslatedAcctType;
        /// <summary>
        /// Resolved account number; it pairs with _cachedTranslatedAcctType, and both are cleared
        /// together.
        /// </summary>
        private string _cachedTranslatedAcct;
        /// <summary>
        /// True only after EnsureAccountTranslated has stored a pair. GetTranslatedAccount returns
        /// nothing until then, so ApplyCommand refuses to run.
        /// </summary>
        private bool _isTranslatedAccountReady = false;
        // 用于处理账户切换时的竞态条件
        private System.Threading.CancellationTokenSource _accountChangedCts;
        /// <summary>
        /// Loads the figures for the current account: resolves the account, reads its credit asset
        /// record, awaits a fund query for the balance, then sets the maximum and used figures and
        /// reloads the history. A second call made while one is pending cancels the first through
        /// the token source, and the checks after each await then make the older call return
        /// quietly.
        /// </summary>
        private async void OnAccountChanged()
        {
            // 取消上一次未完成的账户切换操作
            _accountChangedCts?.Cancel();
            // A fresh source per call; only the latest call's token stays uncancelled.
            _accountChangedCts = new System.Threading.CancellationTokenSource();
            var cancellationToken = _accountChangedCts.Token;

            try
            {
                // Both values must be present. An account with an empty type or number loads
                // nothing and leaves the page as it is.
                var acctType = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
                var acct = AccountComprehensiveInfo?.CurrentAccount?.Account;
                if (acctType.IsNullOrEmptyOrWhiteSpace() || acct.IsNullOrEmptyOrWhiteSpace())
                {
                    return;
                }

                // 获取或创建翻译后的账户
                await EnsureAccountTranslated(acctType, acct);

                // 检查是否已被取消
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Null when resolving failed or was dropped because the account changed meanwhile;
                // IsUpdating is reset so the update command is enabled again.
                var translatedAcct = GetTranslatedAccount();

                if (translatedAcct == null)
                {
                    IsUpdating = false;
                    return;
                }

                // 使用翻译后的账户进行查询
                var (translatedAcctType, translatedAcctClient) = translatedAcct.Value;
                // The branch is chosen on the original account type, while the queries use the
                // resolved pair. This branch asks the server for the credit asset record; the
                // other branch reads a local copy.
                if (WHelper.IsSELREVEXCreditAcct(acctType))
                {
                    IsUpdating = true;
                    // Any nonzero return code or missing record ends the load with the figures
                    // left as they were.
                    var retv = await CATSCreditClosePositionAdapter.QueryCreditAsset(translatedAcctType, translatedAcctClient, "0");
                    if (retv.nRetCode != 0)
                    {
                        IsUpdating = false;
                        return;
                    }
                    if (retv.retVal is null)
                    {
                        IsUpdating = false;
                        return;
                    }
                    // Adjusts the credit record's values in place before any of its fields is
                    // read.
                    AssetUtils.AdjustCreditFundInvalideValue(retv.retVal);
                    // For an A5 account the fund query uses the resolved type with its last
                    // character replaced by "0"; every other account uses the stock account type
                    // constant.
                    var acctTypeAssetQry = WHelper.IsA5CreditAcct(translatedAcctType) ? ((translatedAcctType)[..^1] + "0") : CATSBizManager_CSharp.CATSBizBase.ACCT_TYPE_STOCK;
                    // Turns the callback-based fund query into something awaitable, so that the
                    // maximum and used figures are set only after the balance has been handled.
                    var tcs= new System.Threading.Tasks.TaskCompletionSource<bool>();
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().ExactFundAllQry(translatedAcctType, translatedAcctClient, "0", acctTypeAssetQry,
                    new T_CatsBizNotify<CATSBizManager_CSharp.ExactFundAllQryRsp>(ret =>
                    {
                        // The callback may arrive off the UI thread; Invoke runs the property
                        // updates and the message box on the dispatcher thread.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            IsUpdating = false;

                            if (ret.nRetCode == 0 && ret.retVal != null)
                            {
                                var assetBalance = ret.retVal.assetBalance;
                                // Combines the fund query's asset balance with the credit record
                                // captured from the earlier await, so both query results feed this
                                // one value.
                                Total_balance = WHelper.IsA5CreditAcct(translatedAcctType) ? assetBalance + retv.retVal.m_dblNet_asset : assetBalance + retv.retVal.m_dblAssure_asset - retv.retVal.m_dblTotal_debit;
                                Fin_used_quota_up = Math.Floor((Total_balance * 2 / 10000)) * 10000;
                                Slo_used_quota_up = Fin_used_quota_up;
                            }
                            else
                            {
                                WHelper.AppendEventLog(LogLevel.Error, $"ExactFundAllQry ret error code [{ret.nRetCode}] : {ret.sErrorMsg}");
                                MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", true);
                            }
                            // Completed after either branch, so the awaiting code goes on even
                            // when the fund query failed.
                            tcs.SetResult(true);
                        });
                    }),0);
                    // Checked again after this wait, because the user may have switched account
                    // while the fund query ran.
                    await tcs.Task;

                    // 再次检查是否已被取消
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Maximum and used figures come from the same credit record as the balance, so
                    // the page shows one consistent snapshot.
                    Fin_max_quota = retv.retVal.m_dblFin_max_quota;
                    Slo_max_quota = retv.retVal.m_dblSlo_max_quota;
                    // Rounds up to a multiple of 10000, e.g. 1 becomes 10000; 0 is shown as 0.01
                    // rather than 0.
                    Fin_used_quota = retv.retVal.m_dblFin_used_quota == 0 ? 0.01 : Math.Ceiling(retv.retVal.m_dblFin_used_quota / 10000) * 10000;
                    Slo_used_quota = retv.retVal.m_dblSlo_used_quota == 0 ? 0.01 : Math.Ceiling(retv.retVal.m_dblSlo_used_quota / 10000) * 10000;
                    // Reloads the application history for the current account once the figures are
                    // in place.
                    this.RefreshComand.Execute(null);
                    // Makes WPF re-query CanExecute so buttons that depend on IsUpdating refresh
                    // without waiting for user input.
                    await Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                    return;
                }
                else
                {
                    // A local copy of the credit record, so no await is needed here; if none
                    // exists the load stops without changing anything.
                    var retv = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().GetCreditAcctCopy(translatedAcctType, translatedAcctClient);
                    if (retv is null)
                    {
                        return;
                    }
                    AssetUtils.AdjustCreditFundInvalideValue(retv);
                    var acctTypeAssetQry = WHelper.IsA5CreditAcct(translatedAcctType) ? ((translatedAcctType)[..^1] + "0") : CATSBizManager_CSharp.CATSBizBase.ACCT_TYPE_STOCK;
                    var tcs= new System.Threading.Tasks.TaskCompletionSource<bool>();
                    CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().ExactFundAllQry(translatedAcctType, translatedAcctClient, "0", acctTypeAssetQry, 
                    new T_CatsBizNotify<CATSBizManager_CSharp.ExactFundAllQryRsp>(ret =>
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (ret.nRetCode == 0 && ret.retVal != null)
                            {
                                var assetBalance = ret.retVal.assetBalance;
                                Total_balance = WHelper.IsA5CreditAcct(translatedAcctType) ? assetBalance + retv.m_dblNet_asset : assetBalance + retv.m_dblAssure_asset - retv.m_dblTotal_debit;
                                Fin_used_quota_up = Math.Floor((Total_balance * 2 / 10000)) * 10000;
                                Slo_used_quota_up = Fin_used_quota_up;
                            }
                            else
                            {
                                WHelper.AppendEventLog(LogLevel.Error, $"ExactFundAllQry ret error code [{ret.nRetCode}] : {ret.sErrorMsg}");
                                MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", true);
                            }
                            tcs.SetResult(true);
                        });
                    }),0);
                    // Same wait and cancellation check as in the other branch; the figures below
                    // are set only for the account that is still selected.
                    await tcs.Task;

                    // 再次检查是否已被取消
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    Fin_max_quota = retv.m_dblFin_max_quota;
                    Slo_max_quota = retv.m_dblSlo_max_quota;
                    Fin_used_quota = retv.m_dblFin_used_quota == 0 ? 0.01 : Math.Ceiling(retv.m_dblFin_used_quota / 10000) * 10000;
                    Slo_used_quota = retv.m_dblSlo_used_quota == 0 ? 0.01 : Math.Ceiling(retv.m_dblSlo_used_quota / 10000) * 10000;
                }


                // Reached only from the non-server branch; the server branch reloads the history
                // before it returns.
                this.RefreshComand.Execute(null);
            }
            catch (OperationCanceledException)
            {
                // 被取消，正常情况，不需要处理
            }
        }

        /// <summary>
        /// Stays false for accounts that are not A5. For A5 accounts it is true only after the
        /// appropriateness evaluation returned code 0.
        /// </summary>
        private bool _IsCanApply = false;
        /// <summary>
        /// 是否能申请额度调整（A5账户判断是否满足评估要求）
        /// </summary>
        public bool IsCanApply
        {
            get { return _IsCanApply; }
            set { this.UpdateProperty(ref _IsCanApply, value); }
        }

        // 缓存：存储账户类型+账户号对应的风险评估信息 Key: "acctType_acct"
        private static readonly Dictionary<string, EvalCacheInfo> _evalCache = new Dictionary<string, EvalCacheInfo>();
        /// <summary>
        /// Guards _evalCache. The cache is static, so several instances of this view model can read
        /// and write it at once.
        /// </summary>
        private static readonly object _evalCacheLock = new object();

        // 记录本次会话中已提示过的账户（避免同一账户重复弹窗）
        private static readonly HashSet<string> _promptedAccounts = new HashSet<string>();
        /// <summary>
        /// Guards _promptedAccounts. Keys stay there for the rest of the process, so each account
        /// is prompted at most once per session.
        /// </summary>
        private static readonly object _promptLock = new object();

        /// <summary>
        /// 获取账户的风险评估信息（带缓存），并据此设置是否可申请
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户号</param>
        private async System.Threading.Tasks.Task GetCustomerAppropriatenessEval(string acctType, string acct)
        {
            // For accounts that are not A5 it always clears the flag without querying.
            if (!WHelper.IsA5CreditAcct(acctType))
            {
                this.IsCanApply = false;
                return;
            }
            // 构造缓存Key
            string accountKey = GetAccountKey(acctType, acct);

            // 先查询缓存
            lock (_evalCacheLock)
            {
                // A cached result is reused for the life of the process, failed ones included, so
                // a failed evaluation is not asked for again.
                if (_evalCache.TryGetValue(accountKey, out var cachedInfo))
                {
                    this.IsCanApply = cachedInfo.IsPass;
                    return;
                }
            }

            // 缓存未命中，调用接口查询
            var ret = await CATSAwaitAdapter.GetCustomerAppropriatenessEval(acctType, acct);

            // 构建风险评估信息对象
            bool isPass = ret != null && ret.nRetCode == 0; //是否评估过
            // A missing response or missing data gives a grade of 99, which is not below 15, so
            // ApplyCommand shows no risk prompt for it.
            int riskGrade = ret != null && ret.retVal != null ? ret.retVal.riskGrade : 99;// 风险等级

            // 写入缓存
            lock (_evalCacheLock)
            {
                // Written with the indexer, so a concurrent call for the same key simply
                // overwrites with its own result.
                _evalCache[accountKey] = new EvalCacheInfo
                {
                    IsPass = isPass,
                    RiskGrade = riskGrade
                };
            }
            // Set after the cache write, so any later reader under the lock sees the same pass
            // result.
            this.IsCanApply = isPass;
        }

        /// <summary>
        /// 异步获取并设置已翻译的账户，缓存翻译后的账户，避免重复翻译和登录
        /// </summary>
        private async System.Threading.Tasks.Task EnsureAccountTranslated(string acctType, string acct)
        {
            // 如果已经翻译过了，直接返回
            if (_isTranslatedAccountReady)
            {
                // Once one pair is cached, later calls do nothing until
                // ClearTranslatedAccountCache runs, even if the arguments differ.
                return;
            }


            try
            {
                // 翻译后的账户
                if (WHelper.IsSELREVEXCreditAcct(acctType))
                {
                    // Resolves the account and logs it in for this account kind; the result
                    // carries the new type in Item1 and the new number in Item2.
                    var translatedAcctRes = await ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                    // If the selection changed while waiting, the result belongs to an older
                    // account and is dropped without being cached.
                    if (AccountComprehensiveInfo?.CurrentAccount?.AcctType != acctType || AccountComprehensiveInfo?.CurrentAccount?.Account != acct)
                    {
                        return;
                    }
                    // Only a code 0 with a value is accepted; anything else is logged and leaves
                    // the cache not ready.
                    if (translatedAcctRes != null && translatedAcctRes.nRetCode == 0 && (translatedAcctRes?.retVal) != null)
                    {
                        _cachedTranslatedAcctType = translatedAcctRes.retVal.Item1;
                        _cachedTranslatedAcct = translatedAcctRes.retVal.Item2;
                    }
                    else
                    {
                        var errorMsg = translatedAcctRes == null ? "ret is null" : $"[{translatedAcctRes.nRetCode}] {translatedAcctRes.sErrorMsg}";
                        WHelper.AppendEventLog(LogLevel.Error, "EnsureAccountTranslated failed: " + errorMsg);
                        _isTranslatedAccountReady = false;
                        return;
                    }
                }
                else
                {
                    // Other account kinds use the original pair unchanged.
                    _cachedTranslatedAcctType = acctType;
                    _cachedTranslatedAcct = acct;
                }

                // Marked ready before the evaluation, so callers get the pair even if the
                // evaluation then throws.
                _isTranslatedAccountReady = true;

                // 赋值“是否可申请额度调整”
                if (WHelper.IsA5CreditAcct(_cachedTranslatedAcctType))
                {
                    // Cleared first so applying is blocked while the evaluation is pending.
                    this.IsCanApply = false;
                    await this.GetCustomerAppropriatenessEval(_cachedTranslatedAcctType, _cachedTranslatedAcct);
   
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "EnsureAccountTranslated exception: " + ex.Message);
                _isTranslatedAccountReady = false;
            }
        }

        /// <summary>
        /// 获取缓存的翻译后账户（如果已准备好）
        /// </summary>
        private (string acctType, string acct)? GetTranslatedAccount()
        {
            // Needs both the ready flag and a non-empty type; the account number itself is not
            // checked.
            if (_isTranslatedAccountReady && !string.IsNullOrEmpty(_cachedTranslatedAcctType))
            {
                return (_cachedTranslatedAcctType, _cachedTranslatedAcct);
            }
            return null;
        }

        /// <summary>
        /// 清除翻译后账户的缓存
        /// </summary>
        private void ClearTranslatedAccountCache()
        {
            // Resetting the flag is what forces the next EnsureAccountTranslated call to resolve
            // again.
            _isTranslatedAccountReady = false;
            _cachedTranslatedAcctType = null;
            _cachedTranslatedAcct = null;
        }

        private static string GetAccountKey(string acctType, string acct)
        {
            // Key used for both static sets, e.g. type "T" and number "123" give "T_123"; it is
            // always built from the resolved pair.
            return acctType + "_" + acct; // 拼接类型和账户号，确保唯一性
        }

        /// <summary>
        /// Run by UpdateCommand. It loads the same figures as OnAccountChanged but uses no
        /// cancellation token, does not wait for the fund query and does not reload the history.
        /// The maximum and used figures are therefore set as soon as the query is sent, and the
        /// balance and upper bounds follow when its callback runs.
        /// </summary>
        private async void UpdateSELREVEXData()
        {
            var acctType = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            var acct = AccountComprehensiveInfo?.CurrentAccount?.Account;
            if (string.IsNullOrWhiteSpace(acctType) || string.IsNullOrWhiteSpace(acct))
            {
                return;
            }

            // 获取或创建翻译后的账户
            await EnsureAccountTranslated(acctType, acct);

            var translatedAcct = GetTranslatedAccount();
            if (translatedAcct == null)
            {
                return;
            }

            // 使用翻译后的账户进行查询
            var (translatedAcctType, translatedAcctClient) = translatedAcct.Value;
            // Same choice as on account change: this branch queries the server for the credit
            // record, the other reads a local copy.
            if (WHelper.IsSELREVEXCreditAcct(acctType))
            {
                IsUpdating = true;
                var retv = await CATSCreditClosePositionAdapter.QueryCreditAsset(translatedAcctType, translatedAcctClient, "0");
                if (retv.nRetCode != 0)
                {
                    IsUpdating = false;
                    return;
                }

                if (retv.retVal is null)
                {
                    IsUpdating = false;
                    return;
                }
                AssetUtils.AdjustCreditFundInvalideValue(retv.retVal);
                var acctTypeAssetQry = WHelper.IsA5CreditAcct(translatedAcctType) ? ((translatedAcctType)[..^1] + "0") : CATSBizManager_CSharp.CATSBizBase.ACCT_TYPE_STOCK; ;
                // The callback runs later on the dispatcher; it is what clears IsUpdating again
                // after a successful asset read.
                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().ExactFundAllQry(translatedAcctType, translatedAcctClient, "0", acctTypeAssetQry,
                new T_CatsBizNotify<CATSBizManager_CSharp.ExactFundAllQryRsp>(ret =>
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        IsUpdating = false;
                        CommandManager.InvalidateRequerySuggested();
                        // When ret.nRetCode is 0 but retVal is null, nothing changes and no message is
                        // shown.
                        if (ret.nRetCode == 0)
                        {
                            if (ret.retVal != null)
                            {
                                var assetBalance = ret.retVal.assetBalance;
                                Total_balance = WHelper.IsA5CreditAcct(translatedAcctType) ? assetBalance + retv.retVal.m_dblNet_asset : assetBalance + retv.retVal.m_dblAssure_asset - retv.retVal.m_dblTotal_debit;
                                Fin_used_quota_up = Math.Floor((Total_balance * 2 / 10000)) * 10000;
                                Slo_used_quota_up = Fin_used_quota_up;
                            }
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"ExactFundAllQry ret error code [{ret.nRetCode}] : {ret.sErrorMsg}");
                            MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", true);
                        }
                    });
                }),0);

                // Uses the credit record directly, so these figures appear before the
                // balance-derived ones.
                Fin_max_quota = retv.retVal.m_dblFin_max_quota;
                Slo_max_quota = retv.retVal.m_dblSlo_max_quota;
                Fin_used_quota = retv.retVal.m_dblFin_used_quota == 0 ? 0.01 : Math.Ceiling(retv.retVal.m_dblFin_used_quota / 10000) * 10000;
                Slo_used_quota = retv.retVal.m_dblSlo_used_quota == 0 ? 0.01 : Math.Ceiling(retv.retVal.m_dblSlo_used_quota / 10000) * 10000;
            }
            else
            {
                // Marked busy here as well, so UpdateCommand stays disabled until the fund query
                // callback resets it.
                IsUpdating = true;
                var retv = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().GetCreditAcctCopy(translatedAcctType, translatedAcctClient);
                if (retv is null)
                {
                    IsUpdating = false;
                    return;
                }
                AssetUtils.AdjustCreditFundInvalideValue(retv);
                var acctTypeAssetQry = WHelper.IsA5CreditAcct(translatedAcctType) ? ((translatedAcctType)[..^1] + "0") : CATSBizManager_CSharp.CATSBizBase.ACCT_TYPE_STOCK; ;
                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().ExactFundAllQry(translatedAcctType, translatedAcctClient, "0", acctTypeAssetQry,
                new T_CatsBizNotify<CATSBizManager_CSharp.ExactFundAllQryRsp>(ret =>
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        IsUpdating = false;
                        CommandManager.InvalidateRequerySuggested();
                        if (ret.nRetCode == 0)
                        {
                            if (ret.retVal != null)
                            {
                                var assetBalance = ret.retVal.assetBalance;
                                Total_balance = WHelper.IsA5CreditAcct(translatedAcctType) ? assetBalance + retv.m_dblNet_asset : assetBalance + retv.m_dblAssure_asset - retv.m_dblTotal_debit;
                                Fin_used_quota_up = Math.Floor((Total_balance * 2 / 10000)) * 10000;
                                Slo_used_quota_up = Fin_used_quota_up;
                            }
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"ExactFundAllQry ret error code [{ret.nRetCode}] : {ret.sErrorMsg}");
                            MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", true);
                        }
                    });
                }),0);

                // Same rounding as elsewhere: a used amount of 0 is shown as 0.01, other values
                // are rounded up to a multiple of 10000.
                Fin_max_quota = retv.m_dblFin_max_quota;
                Slo_max_quota = retv.m_dblSlo_max_quota;
                Fin_used_quota = retv.m_dblFin_used_quota == 0 ? 0.01 : Math.Ceiling(retv.m_dblFin_used_quota / 10000) * 10000;
                Slo_used_quota = retv.m_dblSlo_used_quota == 0 ? 0.01 : Math.Ceiling(retv.m_dblSlo_used_quota / 10000) * 10000;
            }
        }

        /// <summary>
        /// True only while the submission is awaited; ApplyCommand cannot run meanwhile.
        /// </summary>
        private bool IsApplying { get; set; }
        /// <summary>
        /// Checks the two requested amounts, asks for confirmation and submits them with
        /// Total_balance for the given, already resolved, account. Any failed check shows a message
        /// and returns before anything is sent.
        /// </summary>
        private async void CreditQuotaApply(string acctType, string acct)
        {


            // Each amount is either the checked typed value or the current maximum, so both are
            // always filled before submission.
            double fin_quota = 0;
            double slo_quota = 0;
            if (IsCheckFinUsedQuota)
            {
                // A typed amount above the upper bound is refused, e.g. 250000 against a bound of
                // 240000.
                if (New_Fin_used_quota > Fin_used_quota_up)
                {
                    MessageBoxUtils.WPFMessageBox.Show("新申请的融资额度不能大于申请融资额度上限", ResourcesHelper.GetResource("Res_Remind", null), true);
                    return;
                }

                // Accepts positive multiples of 10000 and the single value 1: 30000 and 1 pass,
                // while 25000 and 0 are refused.
                if (New_Fin_used_quota % 10000 != 0 || New_Fin_used_quota == 0)
                {
                    if (New_Fin_used_quota != 1)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FinancingWrongTips", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                        return;
                    }
                }
                fin_quota = New_Fin_used_quota;
            }
            else
            {
                // Unchecked means the current maximum is submitted unchanged.
                fin_quota = Fin_max_quota;
            }
            //再判断融券申请
            if (IsCheckSloUsedQuota)
            {
                // Same upper-bound check as the first amount, against Slo_used_quota_up.
                if (Slo_used_quota_up < New_Slo_use_quota)
                {
                    MessageBoxUtils.WPFMessageBox.Show("新申请的融券额度不能大于申请融券额度上限", ResourcesHelper.GetResource("Res_Remind", null), true);
                    return;
                }

                // Same rule: a positive multiple of 10000 or exactly 1.
                if (New_Slo_use_quota % 10000 != 0 || New_Slo_use_quota == 0)
                {
                    if (New_Slo_use_quota != 1)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SloWrongTips", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                        return;
                    }
                }
                slo_quota = New_Slo_use_quota;
            }
            else
            {
                slo_quota = Slo_max_quota;
            }

            //确认申请
            if (ComfirmApply(fin_quota, slo_quota))
            {
                // Set around the await so ApplyCommand's CanExecute reports false while the
                // request is in flight.
                IsApplying = true;
                // Submits both amounts and Total_balance as shown on the page; the other arguments
                // are fixed literals.
                var retv = await CATSAwaitAdapter.CreditQuotaApply(acctType, acct, "", fin_quota, slo_quota, Total_balance, "1", "");
                IsApplying = false;
                // On success the returned value is shown as the application number and the history
                // is reloaded so the new application appears.
                if (retv != null && retv.nRetCode == 0)
                {
                    string applyNo = retv?.retVal;
                    MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_ApplySuccess", null)}:{applyNo}", ResourcesHelper.GetResource("Res_Remind", null), true);
                    RefreshComand.Execute(null);
                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_ApplyFail", null)}:[{retv?.nRetCode}]{retv?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind", null), true);
                }

                // Re-queries CanExecute so the apply button becomes enabled again now that
                // IsApplying is false.
                await Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });


            }
        }


        /// <summary>
        /// Shows both amounts and a confirmation text in one dialog; returns true only when OK is
        /// pressed, and any other result cancels the submission.
        /// </summary>
        private bool ComfirmApply(double finApplyQuota, double sloApplyQuota)
        {

            StringBuilder sb = new StringBuilder();
            sb.Append($"{ResourcesHelper.GetResource("Res_Newlyappliedfinancingquota", null)}：{finApplyQuota}");
            sb.Append("\r\n");
            sb.Append($"{ResourcesHelper.GetResource("Res_Newapplicationfortheamountofsecurities", null)}：{sloApplyQuota}");
            sb.Append("\r\n");
            sb.Append(ResourcesHelper.GetResource("Res_AdjustmentofcreditlimitAffirmApply", null));
            // The OK/Cancel result alone decides the return value.
            if (MessageBoxUtils.WPFMessageBox.Show(sb.ToString() ?? "", ResourcesHelper.GetResource("Res_Adjustmentofcreditlimit", null), MessageBoxButton.OKCancel, true) != MessageBoxResult.OK)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Busy flag for the history query, true until its result comes back.
        /// </summary>
        private bool isquerying;
        public bool IsQuerying
        {
            get { return isquerying; }
            set
            {
                if (isquerying != value)
                {
                    isquerying = value;
                    OnPropertyChanged(nameof(IsQuerying));
                }
            }
        }

        /// <summary>
        /// Loads the application history for the given account and rebuilds the rows. Callers pass
        /// the selected account's original type and number, not the resolved pair.
        /// </summary>
        private async void CreditQuotaApplyQuery(string acctType, string acct)
        {
            IsQuerying = true;
            // The currency is chosen as for a cancel: empty for A5 accounts, else the current fund's.
            var currency = WHelper.IsA5CreditAcct(acctType) ? String.Empty : AccountComprehensiveInfo.CurrentAccountFund?.Currency;
            var rsp = await CATSAwaitAdapter.CreditQuotaApplyQuery(acctType, acct, currency);
            // Cleared only after the reply arrives, so old rows stay visible during the query and
            // are dropped even if it fails.
            RspDataSource.Clear();
            IsQuerying = false;
            if (rsp != null && rsp.nRetCode == 0)
            {
                // Each reply item is copied into a row object with display texts for its type and
                // status.
                rsp.retVal?.ForEach(p =>
                {
                    CreditQuotaApplyEx cs = new CreditQuotaApplyEx();
                    cs.applyType = p.applyType;
                    cs.finApplyQuota = p.finApplyQuota;
                    cs.sloApplyQuota = p.sloApplyQuota;
                    cs.totalApplyQuota = p.totalApplyQuota;
                    cs.finAuditQuota = p.finAuditQuota;
                    cs.sloAuditQuota = p.sloAuditQuota;
                    cs.totalAuditQuota = p.totalAuditQuota;
                    cs.applyStatus = p.applyStatus;
                    cs.validDate = p.validDate;
                    cs.remark = p.remark;
                    cs.applyTypeText = CreditQuotaApplyEx.GetapplyTypeText(p.applyType);
                    cs.applyStatusText = CreditQuotaApplyEx.GetApplyStatusText(p.applyStatus);
                    this.RspDataSource.Add(cs);//添加进界面显示
                });
                // Cancelling is possible only if some returned item has status "1"; an empty or
                // missing list gives false.
                this.IsCanCancelApply = rsp.retVal?.Find(x => x.applyStatus == "1") != null;
            }
            else
            {
                // A failed query also disables cancelling, since the list is now empty.
                this.IsCanCancelApply = false;
                MessageBoxUtils.WPFMessageBox.Show($"查询失败:[{rsp?.nRetCode}]{rsp?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind", null), true);
            }
        }




        /// <summary>
        /// 清除当前页面数据
        /// </summary>
        private void ClearCurrentPageData()
        {
            // Resets figures, typed amounts and checkboxes; the account selector itself is left
            // alone.
            RspDataSource.Clear();
            Total_balance = 0;
            Fin_max_quota = 0;
            Fin_used_quota_up = 0;
            Fin_used_quota = 0;
            IsCheckFinUsedQuota = false;
            New_Fin_used_quota = 0;
            Slo_max_quota = 0;
            Slo_used_quota_up = 0;
            Slo_used_quota = 0;
            IsCheckSloUsedQuota = false;
            New_Slo_use_quota = 0;
        }

        /// <summary>
        /// 刷新命令
        /// </summary>
        private ICommand _refreshCommand;
        /// <summary>
        /// Created lazily once and reused; it reloads the history only when an account is selected,
        /// so it can be executed freely after loads, applications and cancellations.
        /// </summary>
        public ICommand RefreshComand
        {
            get
            {
                if (_refreshCommand == null)
                {
                    _refreshCommand = new RelayCommand(o =>
                    {
                        if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
                        {
                            this.CreditQuotaApplyQuery(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account);
                        }
                    });
                }
                return _refreshCommand;
            }
        }

        /// <summary>
        /// True while the cancel request is awaited.
        /// </summary>
        private bool _IsCanceling;
        public bool IsCanceling
        {
            get { return _IsCanceling; }
            set { this.UpdateProperty(ref _IsCanceling, value); }
        }

        /// <summary>
        /// 撤销命令
        /// </summary>
        private ICommand _CancelComand;
        /// <summary>
        /// Asks the user to confirm, then withdraws the selected account's pending application and
        /// reloads the history on success. It uses the original type and number, not the resolved
        /// pair.
        /// </summary>
        public ICommand CancelComand
        {
            get
            {
                if (_CancelComand == null)
                {
                    _CancelComand = new RelayCommand(async o =>
                    {
                        if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
                        {
                            var acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                            var acct = AccountComprehensiveInfo.CurrentAccount.Account;
                            // A5 accounts send an empty currency; the others send the current
                            // fund's currency, which may be null.
                            var currency = WHelper.IsA5CreditAcct(acctType) ? String.Empty : AccountComprehensiveInfo.CurrentAccountFund?.Currency;
                            if (MessageBoxUtils.WPFMessageBox.Show($"是否对资金账户（{acctType}-{acct}）执行额度申请撤销？", ResourcesHelper.GetResource("Res_Inquiry_XunWen", null), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes)
                            {
                                return;
                            }
                            IsCanceling = true;
                            var ret = await CATSAwaitAdapter.CreditQuotaApplyCancel(acctType, acct, currency);
                            IsCanceling = false;
                            // A nonzero code is logged and shown; the history is reloaded only
                            // when the cancel succeeded.
                            if (ret.nRetCode != 0)
                            {
                                WHelper.AppendEventLog(LogLevel.Error, $"CreditQuotaApplyCancel ret error code [{ret.nRetCode}] : {ret.sErrorMsg}");
                                MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", true);
                            }
                            else
                            {
                                MessageBoxUtils.WPFMessageBox.Show("额度申请撤销成功", ResourcesHelper.GetResource("Res_Remind", null), true);
                                RefreshComand.Execute(null);
                            }
                            await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                CommandManager.InvalidateRequerySuggested();
                            });
                        }
                    });
                }
                return _CancelComand;
            }
        }

        /// <summary>
        /// Submits an adjustment for the resolved account. It can run only when at least one quota
        /// checkbox is ticked and no submission is in flight.
        /// </summary>
        private ICommand _applycommand;
        public ICommand ApplyCommand
        {
            get
            {
                if (_applycommand == null)
                    _applycommand = new RelayCommand((o) =>
                {
                    if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
                    {
                        var acctType = this.AccountComprehensiveInfo.CurrentAccount.AcctType;
                        var acct = this.AccountComprehensiveInfo.CurrentAccount.Account;
                        // Without a resolved pair nothing is submitted and the user is asked to
                        // retry later.
                        var translatedAcctTuple = GetTranslatedAccount();
                        
                        if (!translatedAcctTuple.HasValue)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("账户信息未准备好，请稍后重试",true);
                            return;
                        }
                        var (translatedAcctType, translatedAcctClient) = translatedAcctTuple.Value;

                        // The evaluation check and risk prompt apply only to A5 accounts; any
                        // other account goes straight to the submission.
                        if (WHelper.IsA5CreditAcct(translatedAcctType))
                        {
                            string accountKey = GetAccountKey(translatedAcctType, translatedAcctClient);
                            // A missing or failed evaluation blocks the submission. The message
                            // uses the cache key, i.e. the resolved type and number.
                            if (IsCanApply == false)
                            {
                                MessageBoxUtils.WPFMessageBox.Show("账户[" + accountKey + "]风险等级查询失败",true);
                                return;
                            }
                            // Looked up under the lock, but the key is added only after the user
                            // confirms, so a cancelled prompt is shown again next time.
                            bool needPrompt = false;
                            lock (_promptLock)
                            {
                                if (!_promptedAccounts.Contains(accountKey))
                                {
                                    needPrompt = true;
                                }
                            }

                            // 本次会话未提示过，执行相关操作
                            if (needPrompt)
                            {
                                // Stays 99 when the cache has no entry, which skips the prompt
                                // below.
                                int riskGrade = 99; // 默认无风险等级
                                string riskGradeText = string.Empty;
                                lock (_evalCacheLock)
                                {
                                    if (_evalCache.TryGetValue(accountKey, out var cachedInfo))
                                    {
                                        riskGrade = cachedInfo.RiskGrade;
                                        // A grade missing from WConst.RiskGradeMap yields empty
                                        // text in the prompt instead of an error.
                                        riskGradeText = WConst.RiskGradeMap.ContainsKey(cachedInfo.RiskGrade) ? WConst.RiskGradeMap[cachedInfo.RiskGrade] : string.Empty;
                                    }
                                }

                                // 弹出提示（点击确定则打点）
                                if (riskGrade < 15)
                                {
                                    // Shown only for grades below 15. Cancelling the dialog stops
                                    // the submission; OK records the key so this account is not
                                    // prompted again in this session.
                                    var result = MessageBoxUtils.WPFMessageBox.Show(
                                        string.Format(ResourcesHelper.GetResource("Res_RiskGradeTips", null), riskGradeText),
                                        ResourcesHelper.GetResource("Res_Remind", null),
                                        MessageBoxButton.OKCancel,true);
                                    if (result != MessageBoxResult.OK)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        lock (_promptLock)
                                        {
                                            _promptedAccounts.Add(accountKey);
                                        }

                                        // 点击确定，上传行为日志
                                        var clickObj = "CreditLimit"; //页面名称 credit:额度调整
                                        // The usage log records the original type and number, not
                                        // the resolved pair, and is uploaded at once.
                                        ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Credit_Risk_Grade, acctType, acct,
                                            $",,{clickObj},,,");
                                        ClientUsageLogDetail.GetInstance().UploadLog();
                                    }
                                }
                            }
                        }

                       
                        // Reached for A5 accounts that pass the checks and for every other
                        // account; the resolved pair is what gets submitted.
                        CreditQuotaApply(translatedAcctType, translatedAcctClient);
                    }
                },
                (o) =>
                {
                    // Re-evaluated when WPF re-queries, which is why the code calls
                    // InvalidateRequerySuggested after IsApplying changes.
                    return (IsCheckSloUsedQuota || IsCheckFinUsedQuota) && this.IsApplying == false;
                });
                return _applycommand;
            }
        }

        /// <summary>
        /// 账户风险评估缓存对象（是否评估通过+风险等级数值）
        /// </summary>
        private class EvalCacheInfo
        {
            /// <summary>
            /// 是否评估通过
            /// </summary>
            public bool IsPass { get; set; }
            /// <summary>
            /// 风险等级数值
            /// </summary>
            public int RiskGrade { get; set; }
        }

        /// <summary>
        /// Reloads the asset figures through UpdateSELREVEXData for the current account, without
        /// reloading the history.
        /// </summary>
        private ICommand _UpdateCommand;
        public ICommand UpdateCommand
        {
            get
            {
                if (_UpdateCommand == null)
                    _UpdateCommand = new RelayCommand((o) =>
                    {
                        UpdateSELREVEXData();
                    },
                    (o) =>
                    {
                        // Disabled while IsUpdating is true; the asset query callbacks reset it
                        // and re-query CanExecute.
                        return this.IsUpdating == false;
                    });
                return _UpdateCommand;
            }
        }


        /// <summary>
        /// 撤销申请
        /// </summary>
        private ICommand _RevocationApplyCommand;
        /// <summary>
        /// Created once on first access and reused afterwards.
        /// </summary>
        public ICommand RevocationApplyCommand
        {
            get
            {
                if (_RevocationApplyCommand == null)
                    _RevocationApplyCommand = new RelayCommand((o) =>
                    {

                    });
                return _RevocationApplyCommand;
            }
        }
    }
}
