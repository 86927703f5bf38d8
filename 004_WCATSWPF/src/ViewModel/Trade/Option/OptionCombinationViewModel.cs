/*
 * Lists the option combination strategies available to the current account and opens modal dialogs
 * that pack positions into a combination or split a combination apart. The constructor subscribes
 * to account changes. Both Init and each account change run OnAccountChanged, which makes sure an
 * order-update manager exists for the account key and then re-queries the strategy list. The query
 * filters by Exchange and by the overridable CombinationTypeFilter, and it keeps the previous
 * selection when that code is still present. A successful pack refreshes the current key's
 * order-update manager after a one-second delay. Derived classes can override the filter, the
 * success hooks and the window-showing methods.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionCombinationViewModel : BaseViewModel
    {
        #region <- 变量属性 ->

        /// <summary>
        /// Backing list of strategies already filtered by exchange and by CombinationTypeFilter.
        /// QueryOptionCombinationTypes always replaces it with a new list rather than editing it.
        /// </summary>
        private List<OptionCombinationTypeViewModel> optionCombinationTypes;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }
        public List<OptionCombinationTypeViewModel> OptionCombinationTypes
        {
            get { return optionCombinationTypes; }
            set
            {
                UpdateProperty(ref optionCombinationTypes, value);
            }
        }
        /// <summary>
        /// Strategy used by ShowPackWindow. It is set or cleared by QueryOptionCombinationTypes,
        /// which tries to keep the same OptionCombinationCode across re-queries.
        /// </summary>
        private OptionCombinationTypeViewModel selectedOptionCombinationType;
        public OptionCombinationTypeViewModel SelectedOptionCombinationType
        {
            get { return selectedOptionCombinationType; }
            set
            {
                UpdateProperty(ref selectedOptionCombinationType, value);
            }
        }

        private ICommand _RefreshOrderUpdateCommand;
        public ICommand RefreshOrderUpdateCommand
        {
            get
            {
                if (_RefreshOrderUpdateCommand == null)
                {
                    // Refreshes only the manager that belongs to the current account key. If
                    // OnAccountChanged has not yet created one for that key, the command does
                    // nothing.
                    _RefreshOrderUpdateCommand = new RelayCommand((param) =>
                    {
                        if (OrderUpdateMngDic.ContainsKey(CurrentKey))
                        {
                            OrderUpdateMngDic[CurrentKey].Refresh();
                        }
                    });
                }
                return _RefreshOrderUpdateCommand;
            }
        }

        private ICommand _PackCommand;//组合
        public ICommand PackCommand
        {
            get
            {
                if (_PackCommand == null)
                {
                    _PackCommand = new RelayCommand((param) =>
                    {
                        // The base pack dialog ignores any position argument and needs only the
                        // account and the selected strategy.
                        ShowPackWindow(null);
                    });
                }
                return _PackCommand;
            }
        }

        private ICommand _UnPackCommand;//拆分
        public ICommand UnPackCommand
        {
            get
            {
                if (_UnPackCommand == null)
                {
                    _UnPackCommand = new RelayCommand((param) =>
                    {
                        // The command parameter is read as a CollectionView, and its current item
                        // becomes the combination position to split.
                        CollectionView list = param as CollectionView;
                        ShowUnPackWindow(list.CurrentItem as OptionCombinationPositionViewModel);
                    });
                }
                return _UnPackCommand;
            }
        }

        /// <summary>
        /// Managers are keyed by CurrentKey ("acctType_acct"). Entries are added once and never
        /// removed, so switching back to an earlier account reuses its existing manager.
        /// </summary>
        protected Dictionary<string, OptionCombinationOrderUpdateMng> OrderUpdateMngDic { get; private set; } = new Dictionary<string, OptionCombinationOrderUpdateMng>();
        /// <summary>
        /// An empty Exchange turns off exchange filtering, so strategies from every exchange are
        /// listed.
        /// </summary>
        public string Exchange { get; set; } = string.Empty;

        #endregion

        #region <- 事件相关 ->
        public OptionCombinationViewModel(string exchange)
        {
            Exchange = exchange;
            // The account selector is created here, so AccountComprehensiveInfo is never null for
            // the properties that read CurrentAccount.
            AccountComprehensiveInfo = new OptionAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        }

        /// <summary>
        /// This is async void, so callers cannot await it. The strategy list fills in after the
        /// query completes.
        /// </summary>
        public async void Init()
        {
            await OnAccountChanged();
        }

        private async void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            await OnAccountChanged();
        }

        /// <summary>
        /// Hook for derived classes to narrow the strategy list. The base version accepts every
        /// type.
        /// </summary>
        protected virtual bool CombinationTypeFilter(OptionCombinationTypeViewModel ocType) { return true; }

        protected virtual async Task OnAccountChanged()
        {
            // With no current account, CurrentKey is "_" and a manager is still created with empty
            // account type and account.
            if (!OrderUpdateMngDic.TryGetValue(CurrentKey, out OptionCombinationOrderUpdateMng om))
            {
                om = new OptionCombinationOrderUpdateMng(CurrentAcctType, CurrentAcct);
                OrderUpdateMngDic[CurrentKey] = om;
            }
            await QueryOptionCombinationTypes();
        }

        #endregion

        #region <- public方法 ->
        /// <summary>
        /// With an account selected, this fetches the strategies, filters them and restores the
        /// selection by code. Without an account, or when the query fails, it leaves an empty list.
        /// </summary>
        protected async Task QueryOptionCombinationTypes()
        {
            if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
            {
                CRetVal<List<OptionCombinationTypeViewModel>> ret = await CATSAwaitAdapter.QueryOptionCombinationTypesVM(CurrentAcctType, CurrentAcct);
                if (ret.nRetCode == 0)
                {
                    // The previous code is captured before OptionCombinationTypes is replaced, so
                    // the old choice can be found again in the new list.
                    string selectedOCCode = SelectedOptionCombinationType != null ? SelectedOptionCombinationType.OptionCombinationCode : string.Empty;
                    // Example: with Exchange "A", a type whose Exchange is "B" is dropped before
                    // CombinationTypeFilter is even asked.
                    OptionCombinationTypes = ret.retVal.Where(x => (string.IsNullOrEmpty(Exchange) || x.Exchange == Exchange) && CombinationTypeFilter(x)).ToList();
                    if (!string.IsNullOrEmpty(selectedOCCode))
                    {
                        // The match is by OptionCombinationCode only. The matching instance from
                        // the new list becomes the selection.
                        OptionCombinationTypeViewModel ocType = OptionCombinationTypes.FirstOrDefault(x => x.OptionCombinationCode == selectedOCCode);
                        if (ocType != null)
                        {
                            SelectedOptionCombinationType = ocType;
                        }
                        else
                        {
                            SelectedOptionCombinationType = null;
                        }
                    }
                    // When no earlier choice survives, the first type is selected so the pack
                    // command has a strategy to use. When the list is empty, nothing is selected.
                    if (SelectedOptionCombinationType == null && OptionCombinationTypes.Count > 0)
                    {
                        SelectedOptionCombinationType = OptionCombinationTypes[0];
                    }
                }
                else
                {
                    // On a nonzero return code the list is emptied and the error text is shown on
                    // the UI dispatcher. SelectedOptionCombinationType is left unchanged.
                    OptionCombinationTypes = new List<OptionCombinationTypeViewModel>();
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ErrorInRequestPolicyList") + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"));
                    }));
                }
            }
            else
            {
                // With no account the list is emptied, but the current selection is not cleared.
                OptionCombinationTypes = new List<OptionCombinationTypeViewModel>();
            }
        }

        /// <summary>
        /// Example: account type "X" and account "123" give "X_123". With no account selected, the
        /// key is "_".
        /// </summary>
        public string CurrentKey { get { return $"{CurrentAcctType}_{CurrentAcct}"; } }

        public string CurrentAcctType { get { return AccountComprehensiveInfo.CurrentAccount == null ? string.Empty : AccountComprehensiveInfo.CurrentAccount.AcctType; } }

        public string CurrentAcct { get { return AccountComprehensiveInfo.CurrentAccount == null ? string.Empty : AccountComprehensiveInfo.CurrentAccount.Account; } }

        /// <summary>
        /// Waits 1000 ms on a continuation, then marshals back to the UI dispatcher to run
        /// RefreshOrderUpdateCommand. The completed dialog's view model is not used in the base
        /// version.
        /// </summary>
        protected virtual void OnPackSuccess(PackOptionCombinationViewModel packVM)
        {
            Task.Delay(1000).ContinueWith(x =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RefreshOrderUpdateCommand.Execute(null);
                }));
            });
        }

        protected virtual void ShowPackWindow(AccountOptionPositionViewModel pos)
        {
            // Both an account and a strategy are required. Each missing one produces a reminder
            // box and an early return before any window is built.
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectOptionsTradingAccount"), ResourcesHelper.GetResource("Res_Remind"));
                return;
            }
            if (SelectedOptionCombinationType == null)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectStrategyFirst"), ResourcesHelper.GetResource("Res_Remind"));
                return;
            }
            PackOptionCombinationViewModel vm = new PackOptionCombinationViewModel(CurrentAcctType, CurrentAcct, SelectedOptionCombinationType, OptionOperateMode.Pack);
            DefaultWindow window = new DefaultWindow()
            {
                Title = SelectedOptionCombinationType.OptionCombinationName,
                Content = vm,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.NoResize,
                Width = 650,
                Height = 220
            };
            // The dialog closes only when its view model raises RequestClose.
            vm.RequestClose += (o, s) =>
            {
                window.Close();
            };

            vm.PackSuccessEvent += (o, e) =>
            {
                OnPackSuccess(o as PackOptionCombinationViewModel);
            };
            // ShowDialog blocks this method until the dialog is closed. Success callbacks may run
            // while it is open.
            window.ShowDialog();
        }
        /// <summary>
        /// Empty hook that derived classes can override. The base split dialog triggers no refresh.
        /// </summary>
        protected virtual void OnUnPackSuccess(UnPackOptionCombinationViewModel packVM)
        {
        }
        protected virtual void ShowUnPackWindow(OptionCombinationPositionViewModel cp)
        {
            // The selected position is passed straight to the split view model, with no null check
            // here.
            UnPackOptionCombinationViewModel vm = new UnPackOptionCombinationViewModel(cp);
            DefaultWindow window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_OptionPortfolioSplit"),
                Content = vm,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.NoResize,
                Width = 300,
                Height = 220
            };
            vm.RequestClose += (o, s) =>
            {
                window.Close();
            };

            vm.UnPackSuccessEvent += (o, e) =>
            {
                OnUnPackSuccess(o as UnPackOptionCombinationViewModel);
            };
            window.ShowDialog();
        }
        /// <summary>
        /// Alternative split flow that reuses the pack view model in UnPack mode. It silently does
        /// nothing when the position is null or when no listed strategy matches both its code and
        /// its exchange.
        /// </summary>
        protected void ShowUnPackWindow2(OptionCombinationPositionViewModel cp)
        {
            if (cp == null) return;
            // Searches only OptionCombinationTypes, which is already filtered, so a position whose
            // type was filtered out cannot be split through this path.
            OptionCombinationTypeViewModel oc = OptionCombinationTypes.FirstOrDefault(x => x.OptionCombinationCode == cp.OptionCombinationCode && x.Exchange == cp.Exchange);
            if (oc == null) return;

            PackOptionCombinationViewModel vm = new PackOptionCombinationViewModel(oc, cp, OptionOperateMode.UnPack);
            DefaultWindow window = new DefaultWindow()
            {
                Title = $"{oc.OptionCombinationName}",
                Content = vm,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.NoResize,
                Width = 620,
                Height = 180
            };
            vm.RequestClose += (o, s) =>
            {
                window.Close();
            };

            // Success goes through OnPackSuccess, so this split path also schedules the delayed
            // order-update refresh.
            vm.PackSuccessEvent += (o, e) =>
            {
                OnPackSuccess(o as PackOptionCombinationViewModel);
            };
            window.ShowDialog();
        }

        #endregion

        #region <- 相关常量 ->

        /// <summary>
        /// Protected combination codes shared with derived classes.
        /// </summary>
        protected static readonly string _OptionCombinationCodeToCovered = "ZBD";
        protected static readonly string _OptionCombinationCodeToNormal = "ZXJ";

        #endregion
    }
}
