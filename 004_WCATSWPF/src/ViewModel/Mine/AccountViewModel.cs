/*
 * Backs the account screen. It loads the CATS account info and trading accounts from
 * CATSAccountInfoAdapter and shows them as a sorted, grouped collection view for binding. It also
 * opens the modal dialogs for adding accounts, changing the password, security verification and
 * fund transfers. The constructor builds the view and selects a starting group. Each AccountFilter
 * edit records its time and enables a short DispatcherTimer, which later posts UpdateAccountList
 * to rebuild the view with a text filter. TradeAccounts and AccountGroups raise change
 * notifications only when a different reference is assigned, and account validity changes reach
 * bindings through a counter property.
 */
using CATSBizManager_CSharp;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using ResourcesHelper = System.ResourcesHelper;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// Implements IIconViewModel through IconSource and AccentIconSource; everything else is
    /// exposed as change-notifying properties for the view.
    /// </summary>
    public class AccountViewModel : BaseViewModel, IIconViewModel
    {
        /// <summary>
        /// Initial value of ShowTransferMenuItem, so the transfer menu item starts shown.
        /// </summary>
        bool _ShowTransferMenuItem = true;
        /// <summary>
        /// Time of the most recent AccountFilter edit, which the filter timer reads. It starts at
        /// MinValue, but only the AccountFilter setter starts the timer, and that setter writes
        /// this field first.
        /// </summary>
        DateTime _LatestAccountFilterTime = DateTime.MinValue;
        /// <summary>
        /// Guards creating and toggling _AccountFilterTimer so that only one filter timer is ever
        /// created.
        /// </summary>
        object _TimerLock = new object();
        // The text of a key, as the screen's titles and messages ask for it.
        private static string T(string resourceName, WordsType type = WordsType.None) => ResourcesHelper.GetResource(resourceName, type);
        /// <summary>
        /// Order matters here: CatsInfo must be loaded before HasSetSafeLogin and the visibility
        /// flags read it, and AccountGroups must exist before InitAccountGroupSelection picks a
        /// group.
        /// </summary>
        public AccountViewModel()
        {
            DisplayName = ResourcesHelper.GetResource("Res_MyAccount");

            // Fetched once and kept for the life of this view model.
            CatsInfo = CATSAccountInfoAdapter.GetCATSAccountInfo();


            IsSubAcctLogining = CATSAccountInfoAdapter.IsSubAcctLogining;

            // While a sub-account login is still in progress, a one-second DispatcherTimer polls
            // the adapter flag. It stops itself the first time the flag reads false, so
            // IsSubAcctLogining drops to false without the view having to ask.
            if (IsSubAcctLogining)
            {
                var timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(1000);
                timer.Tick += (sender, arg) =>
                {
                    IsSubAcctLogining = CATSAccountInfoAdapter.IsSubAcctLogining;
                    if (!IsSubAcctLogining)
                    {
                        timer.IsEnabled = false;
                        timer.Stop();
                    }
                };
                timer.Start();
            }

            HasSetSafeLogin = CatsInfo.IsSafeLogin;

            // Keeps HasSetSafeLogin in step when the login type changes later; changes to any
            // other CatsInfo property are ignored.
            CatsInfo.PropertyChanged += (sender, arg) =>
            {
                if (arg.PropertyName == "LoginType")
                {
                    HasSetSafeLogin = CatsInfo.IsSafeLogin;
                }
            };

            // Wraps the adapter's account list read-only: this view model cannot add or remove
            // accounts, yet it still sees the adapter's own changes to that list.
            TradeAccounts = new ReadOnlyObservableCollection<ModelAccount>(CATSAccountInfoAdapter.GetAccountList());

            IEnumerable<ModelAccount> sourceData;
            // A manager sees only the accounts that also appear in the consultant need-login list,
            // matched on both account number and account type. For example, account "1001" of type
            // "S" stays only if some entry has acct "1001" and acctType "S". The copy is a new
            // collection, so later changes to the adapter list do not reach it.
            if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager)
            {
                sourceData = new ObservableCollection<ModelAccount>(CATSAccountInfoAdapter.GetAccountList()).RemoveAll(
                    x => !CATSAccountInfoAdapter.GetConsultantNeedLoginAccounts().Exists(o => o.acct == x.Account && o.acctType == x.AcctType));
            }
            else
            {
                sourceData = TradeAccounts;
            }

            // GetDefaultView returns the shared default view of that collection, so this sorting
            // and grouping apply wherever the same collection is bound. Accounts sort by
            // SortIndex, then by Account for ties, and are grouped by GroupTypeName.
            var view = CollectionViewSource.GetDefaultView(sourceData);
            view.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));
            view.GroupDescriptions.Add(new PropertyGroupDescription("GroupTypeName"));
            // AccountGroups holds the view's live group collection, not the accounts themselves,
            // so the screen binds to one entry per group.
            AccountGroups = view.Groups;

            InitAccountGroupSelection();

            RegisterAccountPropertyChanged();

            // Adding and deleting accounts are offered only when CatsInfo reports a debug version;
            // both flags always take the same value.
            IsAddAccountVisible = CatsInfo.IsDebugVersion();
            IsDeleteAccountVisible = IsAddAccountVisible;
        }
        /// <summary>
        /// Selects the first group, in sorted order, that contains at least one account not yet
        /// logged in. If every account is logged in, it falls back to the first group, and with no
        /// groups it does nothing. For example, with group A fully logged in and group B holding
        /// one account not logged in, B becomes current.
        /// </summary>
        void InitAccountGroupSelection()
        {
            if (this.AccountGroups != null && this.AccountGroups.Count() > 0)
            {
                bool ret = false;
                foreach (var item in this.AccountGroups)
                {
                    if (item is CollectionViewGroup group)
                    {
                        if (group.Items.Cast<ModelAccount>().FirstOrDefault(x => !x.IsLogined) != null)
                        {
                            // The current item is set on the default view over the group
                            // collection, not on the account view.
                            CollectionViewSource.GetDefaultView(AccountGroups).MoveCurrentTo(item);
                            ret = true;
                            break;
                        }
                    }
                }
                if (!ret)
                {
                    CollectionViewSource.GetDefaultView(AccountGroups).MoveCurrentToPosition(0);
                }
            }
        }

        /// <summary>
        /// Debounces filter edits. Passing true creates and starts the timer on first use, or
        /// re-enables the existing timer; passing false disables it. Once created, the timer object
        /// is kept and only toggled, and false before creation does nothing.
        /// </summary>
        void OperateAccountFilterTimer(bool bEnable)
        {

            lock (_TimerLock)
            {
                if (_AccountFilterTimer == null)
                {
                    if (bEnable)
                    {
                        _AccountFilterTimer = new DispatcherTimer();
                        // While enabled, the timer ticks every 20 ms on the dispatcher.
                        _AccountFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _AccountFilterTimer.Tick += (sender, arg) =>
                        {
                            // The tick acts once the Milliseconds part of the time since the last
                            // edit reaches 100, or on the next tick after the filter is emptied.
                            // It then queues the rebuild and turns itself off until the next edit.
                            if ((DateTime.Now - _LatestAccountFilterTime).Milliseconds >= 100 || string.IsNullOrEmpty(this.AccountFilter))
                            {
                                // The rebuild is queued on the application dispatcher rather than
                                // run inside the tick handler.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    UpdateAccountList();
                                }));
                                // The timer now exists, so this call takes the else branch and
                                // only sets IsEnabled to false.
                                OperateAccountFilterTimer(false);
                            }

                        };
                        _AccountFilterTimer.Start();
                    }
                }
                else
                {
                    _AccountFilterTimer.IsEnabled = bEnable;
                }

            }
        }

        /// <summary>
        /// Rebuilds the account view with sorting, grouping and the current text filter, then
        /// reselects a starting group. It returns early when TradeAccounts is null or no default
        /// view is available.
        /// </summary>
        void UpdateAccountList()
        {
            if (TradeAccounts == null) return;
            IEnumerable<ModelAccount> sourceData;
            // Applies the same manager restriction as the constructor. For a manager, each call
            // builds a fresh filtered copy, so each rebuild gets its own new view.
            if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager)
            {
                sourceData = new ObservableCollection<ModelAccount>(CATSAccountInfoAdapter.GetAccountList()).RemoveAll(
                    x => !CATSAccountInfoAdapter.GetConsultantNeedLoginAccounts().Exists(o => o.acct == x.Account && o.acctType == x.AcctType));
            }
            else
            {
                sourceData = TradeAccounts;
            }

            var view = CollectionViewSource.GetDefaultView(sourceData);
            if (view == null) return;

            // Clearing first matters for a non-manager, whose rebuilds reuse the same default view
            // over TradeAccounts; without it, sort and group descriptions would pile up with every
            // rebuild.
            view.SortDescriptions.Clear();
            view.GroupDescriptions.Clear();

            view.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));
            view.GroupDescriptions.Add(new PropertyGroupDescription("GroupTypeName"));
            // Keeps an item when AccountFilter appears anywhere in Account or AcctType, ignoring
            // case. For example, filter "ab" keeps Account "XAB01". An empty filter keeps every
            // account, because IndexOf of an empty string returns 0.
            view.Filter = childItem =>
            {
                var account = childItem as ModelAccount;

                return null != account && (account.Account.IndexOf(AccountFilter, StringComparison.OrdinalIgnoreCase) >= 0 || account.AcctType.IndexOf(AccountFilter, StringComparison.OrdinalIgnoreCase) >= 0);
            };

            // The setter raises a change notification only when the group collection reference
            // differs from the current one.
            AccountGroups = view.Groups;
            InitAccountGroupSelection();
        }
        /// <summary>
        /// Subscribes to every account held in TradeAccounts at call time. When an account's
        /// IsAccountValide changes, DummyAccountValidTrigger is incremented so that anything bound
        /// to the counter is told to refresh. These handlers are never removed.
        /// </summary>
        void RegisterAccountPropertyChanged()
        {
            foreach (var item in TradeAccounts)
            {
                item.PropertyChanged += (sender, arg) =>
                {
                    if (arg.PropertyName == "IsAccountValide")
                    {

                        // The increment is queued on the application dispatcher instead of running
                        // on the thread that raised the event.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            DummyAccountValidTrigger++;
                        }));
                    }
                };
            }


        }
        #region Property
        /// <summary>
        /// Pack URI of the normal icon required by IIconViewModel.
        /// </summary>
        public string IconSource
        {
            get
            {
                return "/WCATSWPF;component/Image/accounticon.png";
            }
        }

        /// <summary>
        /// Pack URI of the accent variant of the same icon.
        /// </summary>
        public string AccentIconSource
        {
            get
            {
                return "/WCATSWPF;component/Image/accounticonaccent.png";
            }
        }
        /// <summary>
        /// Created on first access and cached in _AddStockAccountCommand; it opens the add-account
        /// dialog for stock accounts. The three add commands below follow the same pattern, each
        /// with its own account type.
        /// </summary>
        public ICommand AddStockAccountCommand
        {
            get
            {
                if (_AddStockAccountCommand == null)
                {
                    _AddStockAccountCommand = new RelayCommand(o =>
                    {
                        AccountLoginViewModel.ShowAddDialog(Const.AccountType.Stock);
                    });
                }
                return _AddStockAccountCommand;
            }
        }

        public ICommand AddCreditAccountCommand
        {
            get
            {
                if (_AddCreditAccountCommand == null)
                {
                    _AddCreditAccountCommand = new RelayCommand(o =>
                    {
                        AccountLoginViewModel.ShowAddDialog(Const.AccountType.Credit);
                    });
                }
                return _AddCreditAccountCommand;
            }
        }


        public ICommand AddFutureAccountCommand
        {
            get
            {
                if (_AddFutureAccountCommand == null)
                {
                    _AddFutureAccountCommand = new RelayCommand(o =>
                    {
                        AccountLoginViewModel.ShowAddDialog(Const.AccountType.Futures);
                    });
                }
                return _AddFutureAccountCommand;
            }
        }

        public ICommand AddOptionsAccountCommand
        {
            get
            {
                if (_AddOptionsAccountCommand == null)
                {
                    _AddOptionsAccountCommand = new RelayCommand(o =>
                    {
                        AccountLoginViewModel.ShowAddDialog(Const.AccountType.Options);
                    });
                }
                return _AddOptionsAccountCommand;
            }
        }


        /// <summary>
        /// Caches for the four add-account commands; each stays null until its getter first runs.
        /// </summary>
        ICommand _AddStockAccountCommand;

        ICommand _AddCreditAccountCommand;

        ICommand _AddFutureAccountCommand;

        ICommand _AddOptionsAccountCommand;


        /// <summary>
        /// Cached like the add commands; it opens the dialog through the static
        /// ShowChangePwdDialog.
        /// </summary>
        public ICommand ChangeCatsPwdCommand
        {
            get
            {
                if (_ChangeCatsPwdCommand == null)
                {
                    _ChangeCatsPwdCommand = new RelayCommand(param =>
                    {
                        ShowChangePwdDialog();
                    });
                }
                return _ChangeCatsPwdCommand;
            }
        }
        /// <summary>
        /// Shows a modal 400×240 password-change window seeded with the CATS password held by
        /// GlobalHelper, and blocks until that window closes. Because it is static, it needs no
        /// AccountViewModel instance.
        /// </summary>
        public static void ShowChangePwdDialog()
        {
            var vm = new CATSPasswodChangeViewModel(GlobalHelper.GetInstance().CatsPassword);
            Window mainWindow = Application.Current.MainWindow;
            DefaultWindow win = new DefaultWindow
            {
                Title = T("Res_ChangeCatsAccountPassword"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = vm,
                Width = 400,
                Height = 240
            };
            // The owner is set only when a main window exists and is not the new window itself, so
            // that CenterOwner has a window to center on.
            if (null != mainWindow && mainWindow != win)
            {
                win.Owner = mainWindow;
            }

            // Focus moves to the element named "_oldpwd" once the window has loaded and its visual
            // tree exists; if no such element is found, focus is left alone.
            win.Loaded += (sender, arg) =>
            {
                var initFocusElement = WPFHelper.FindElement<FrameworkElement>(win, "_oldpwd");
                if (initFocusElement != null)
                {
                    initFocusElement.Focus();
                }
            };
            // The view model's RequestClose is the only hook in this method that closes the window
            // from code.
            vm.RequestClose += (a, b) =>
            {
                win.Close();
            };
            // On success, shows a confirmation and then runs the view model's CloseCommand. On
            // failure, shows the localized error text with the server message on a new line, and
            // the window stays open for another try.
            vm.ChangeEvent += (ret, msg) =>
            {
                if (ret)
                {
                    MessageBoxUtils.WPFMessageBox.Show(T("Res_PasswordIsChangedSuccessfully"), T("Res_Remind"));
                    vm.CloseCommand.Execute(null);
                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show(T("Res_FailedToChangePasswordPleaseTryAgainLaterErrorMessage", WordsType.TradeServerError) + Environment.NewLine + msg, T("Res_Remind"));

                }
            };

            win.ShowDialog();
        }

        ICommand _ChangeCatsPwdCommand;

        /// <summary>
        /// Starts from CatsInfo.IsSafeLogin and is refreshed by the constructor's LoginType
        /// handler; the private setter raises a notification only on a real change.
        /// </summary>
        public bool HasSetSafeLogin
        {
            get { return _HasSetSafeLogin; }
            private set
            {
                if (_HasSetSafeLogin != value)
                {
                    _HasSetSafeLogin = value;
                    OnPropertyChanged("HasSetSafeLogin");
                }
            }
        }

        /// <summary>
        /// Opens the security-verification settings dialog modally over the main window, with the
        /// title resource chosen by vm.HasSetSecondCheckInfo. Its can-execute check always returns
        /// true.
        /// </summary>
        public ICommand SafeLoginCommand
        {
            get
            {
                if (_SafeLoginCommand == null)
                {
                    _SafeLoginCommand = new RelayCommand(param =>
                    {
                        SecondCheckInfoSettingViewModel vm = new SecondCheckInfoSettingViewModel();

                        DefaultWindow win = new DefaultWindow
                        {
                            Title = vm.HasSetSecondCheckInfo ? T("Res_ModifySecurityVerification") : T("Res_SetUpSecurityAuthentication"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Content = vm,
                            Width = 520,
                            Height = 360
                        };

                        vm.RequestClose += (a, b) =>
                        {
                            win.Close();
                        };

                        win.ShowDialog();


                    }, param =>
                   {
                       return true;
                   });
                }
                return _SafeLoginCommand;
            }
        }

        /// <summary>
        /// Opens the bank transfer dialog modally over the main window, and the model's
        /// RequestClose closes it. QuickTransfer, BankQuickTransfer and NodeFundTransfer below
        /// repeat this pattern with their own model, title and size.
        /// </summary>
        public ICommand BankTransferCommand
        {
            get
            {
                if (_BankTransferCommand == null)
                {
                    _BankTransferCommand = new RelayCommand((param) =>
                    {
                        BankTransferViewModel model = new BankTransferViewModel();

                        Window view = new DefaultWindow
                        {
                            Title = T("Res_BankTransfer"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 380,
                            Height = 350,
                            Content = model
                        };

                        model.RequestClose += (o, e) =>
                        {
                            view.Close();
                        };

                        view.ShowDialog();
                    });
                }
                return _BankTransferCommand;
            }
        }

        public ICommand QuickTransferCommand
        {
            get
            {
                if (_QuickTransferCommand == null)
                {
                    _QuickTransferCommand = new RelayCommand((param) =>
                    {
                        TransferBetweenQuickTradeAccountViewModel model = new TransferBetweenQuickTradeAccountViewModel();

                        Window view = new DefaultWindow
                        {
                            Title = T("Res_QuickTradeFundTransfer"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 360,
                            Height = 360,
                            Content = model
                        };

                        model.RequestClose += (o, e) =>
                        {
                            view.Close();
                        };

                        view.ShowDialog();
                    });
                }
                return _QuickTransferCommand;
            }
        }


        /// <summary>
        /// Unlike the others, this dialog's size depends on the UI language: 380×390 when English,
        /// otherwise 360×370.
        /// </summary>
        public ICommand BankQuickTransferCommand
        {
            get
            {
                if (_BankQuickTransferCommand == null)
                {
                    _BankQuickTransferCommand = new RelayCommand((param) =>
                    {
                        BankTransferWithQuickAccountViewModel model = new BankTransferWithQuickAccountViewModel();

                        Window view = new DefaultWindow
                        {
                            Title = T("Res_FastTradingMutualTransferOfBankFunds"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsEn ? 380 : 360,
                            Height = LocalizationHelper.Singleton.IsEn ? 390 : 370,
                            Content = model
                        };

                        model.RequestClose += (o, e) =>
                        {
                            view.Close();
                        };

                        view.ShowDialog();
                    });
                }
                return _BankQuickTransferCommand;
            }
        }

        public ICommand NodeFundTransferCommand
        {
            get
            {
                if (_NodeFundTransferCommand == null)
                {
                    _NodeFundTransferCommand = new RelayCommand((param) =>
                    {
                        InterNodeFundTransferViewModel model = new InterNodeFundTransferViewModel();

                        Window view = new DefaultWindow
                        {
                            Title = T("Res_NodeFundTransfer"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 360,
                            Height = 360,
                            Content = model
                        };

                        model.RequestClose += (o, e) =>
                        {
                            view.Close();
                        };

                        view.ShowDialog();
                    });
                }
                return _NodeFundTransferCommand;
            }
        }

        /// <summary>
        /// Opens the resizable 800×495 batch import dialog, where the model's CanExcute decides
        /// whether it may close. RequestClosing closes the window only while CanExcute is true. Any
        /// close attempt made while CanExcute is false, such as the title-bar button, asks a Yes/No
        /// question first. The two batch commands below repeat this.
        /// </summary>
        public ICommand BatchBankTransferCommand
        {
            get
            {
                if (_BatchBankTransferCommand == null)
                {
                    _BatchBankTransferCommand = new RelayCommand((param) =>
                    {
                        ImportBankTransferViewModel model = new ImportBankTransferViewModel();

                        Window view = new DefaultWindow
                        {
                            Title = T("Res_BatchBankSecuritiesTransfer"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 800,
                            Height = 495,
                            Content = model
                        };

                        // When CanExcute is false, a close request from the model is simply
                        // ignored.
                        model.RequestClosing += (o, e) =>
                        {
                            if (model.CanExcute)
                            {
                                view.Close();
                            }
                        };
                        // A close that begins while CanExcute is true, including the one from
                        // RequestClosing, passes without a prompt.
                        view.Closing += (sender, arg) =>
                        {
                            if (!model.CanExcute)
                            {
                                // The window may close while CanExcute is false only if the user
                                // answers Yes; any other answer cancels the close.
                                if (MessageBoxUtils.WPFMessageBox.Show("批量资金调拨正在处理中，确定要关闭？", T("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                                {
                                    arg.Cancel = true;
                                }
                            }
                        };
                        view.ShowDialog();
                    });
                }
                return _BatchBankTransferCommand;
            }
        }

        public ICommand BatchQuickTransferCommand
        {
            get
            {
                if (_BatchQuickTransferCommand == null)
                {
                    _BatchQuickTransferCommand = new RelayCommand((param) =>
                    {
                        ImportTransferBetweenQuickTradeAccountViewModel model = new ImportTransferBetweenQuickTradeAccountViewModel();

                        Window view = new DefaultWindow
                        {
                            Title = T("Res_BatchFundTransfer"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 800,
                            Height = 495,
                            Content = model
                        };

                        model.RequestClosing += (o, e) =>
                        {
                            if (model.CanExcute)
                            {
                                view.Close();
                            }
                        };
                        view.Closing += (sender, arg) =>
                        {
                            if (!model.CanExcute)
                            {
                                if (MessageBoxUtils.WPFMessageBox.Show("批量资金调拨正在处理中，确定要关闭？", T("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                                {
                                    arg.Cancel = true;
                                }
                            }
                        };
                        view.ShowDialog();
                    });
                }
                return _BatchQuickTransferCommand;
            }
        }

        public ICommand BatchBankQuickTransferCommand
        {
            get
            {
                if (_BatchBankQuickTransferCommand == null)
                {
                    _BatchBankQuickTransferCommand = new RelayCommand((param) =>
                    {
                        ImportBankTransferWithQuickAccountViewModel model = new ImportBankTransferWithQuickAccountViewModel();

                        Window view = new DefaultWindow
                        {
                            Title = T("Res_BatchBankSecuritiesTransferForFastTransactions"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 800,
                            Height = 495,
                            Content = model
                        };

                        model.RequestClosing += (o, e) =>
                        {
                            if (model.CanExcute)
                            {
                                view.Close();
                            }
                        };
                        view.Closing += (sender, arg) =>
                        {
                            if (!model.CanExcute)
                            {
                                if (MessageBoxUtils.WPFMessageBox.Show("批量资金调拨正在处理中，确定要关闭？", T("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                                {
                                    arg.Cancel = true;
                                }
                            }
                        };
                        view.ShowDialog();
                    });
                }
                return _BatchBankQuickTransferCommand;
            }
        }




        /// <summary>
        /// Set from the debug check in the constructor; the setter raises a notification only on a
        /// real change.
        /// </summary>
        public bool IsAddAccountVisible
        {
            get { return _IsAddAccountVisible; }
            set
            {
                if (_IsAddAccountVisible != value)
                {
                    _IsAddAccountVisible = value;
                    OnPropertyChanged("IsAddAccountVisible");
                }

            }
        }

        public bool IsDeleteAccountVisible
        {
            get { return _IsDeleteAccountVisible; }
            set
            {
                if (_IsDeleteAccountVisible != value)
                {
                    _IsDeleteAccountVisible = value;
                    OnPropertyChanged("IsDeleteAccountVisible");
                }
            }
        }

        /// <summary>
        /// Kept current by the constructor's polling timer; the setter raises a notification only
        /// when the value actually changes.
        /// </summary>
        public bool IsSubAcctLogining
        {
            get { return _IsSubAcctLogining; }
            set
            {
                if (_IsSubAcctLogining != value)
                {
                    _IsSubAcctLogining = value;
                    OnPropertyChanged("IsSubAcctLogining");
                }
            }
        }

        public bool ShowTransferMenuItem
        {
            get
            {
                return _ShowTransferMenuItem;
            }
            set
            {
                this.UpdateProperty(ref _ShowTransferMenuItem, value, "ShowTransferMenuItem");
            }
        }

        /// <summary>
        /// Each real change records the edit time and enables the debounce timer, so the rebuild
        /// waits for the timer's check against this latest time. Assigning the same value does
        /// nothing.
        /// </summary>
        public string AccountFilter
        {
            get { return _AccountFilter; }
            set
            {
                if (_AccountFilter != value)
                {
                    _AccountFilter = value;
                    OnPropertyChanged("AccountFilter");
                    _LatestAccountFilterTime = DateTime.Now;
                    OperateAccountFilterTimer(true);
                }
            }
        }

        bool _HasSetSafeLogin;
        ICommand _SafeLoginCommand;

        bool _IsAddAccountVisible;
        bool _IsDeleteAccountVisible;

        ICommand _BankTransferCommand;
        ICommand _QuickTransferCommand;
        ICommand _BankQuickTransferCommand;
        ICommand _NodeFundTransferCommand;

        ICommand _BatchBankTransferCommand;
        ICommand _BatchQuickTransferCommand;
        ICommand _BatchBankQuickTransferCommand;

        bool _IsSubAcctLogining;

        string _AccountFilter;

        /// <summary>
        /// Created on the first filter edit and reused after that; only OperateAccountFilterTimer
        /// touches it.
        /// </summary>
        DispatcherTimer _AccountFilterTimer;


        #endregion

        #region common property
        /// <summary>
        /// Loaded once in the constructor; nothing in this class replaces it afterwards.
        /// </summary>
        public CATSAccountInfoViewModel CatsInfo { get; private set; }
        /// <summary>
        /// Holds either the read-only wrapper from the constructor or the list built by kow, and
        /// notifies only when a different reference is assigned.
        /// </summary>
        public IEnumerable<ModelAccount> TradeAccounts
        {
            get
            {
                return _TradeAccounts;
            }
            private set
            {
                if (object.ReferenceEquals(_TradeAccounts, value) == false)
                {
                    _TradeAccounts = value;
                    this.OnPropertyChanged("TradeAccounts");
                }
            }
        }

        /// <summary>
        /// The counter's value has no meaning of its own; each increment exists only to raise a
        /// change notification after some account's IsAccountValide changes.
        /// </summary>
        public int DummyAccountValidTrigger
        {
            get { return _DummyAccountValidTrigger; }
            set
            {
                if (_DummyAccountValidTrigger != value)
                {
                    _DummyAccountValidTrigger = value;
                    OnPropertyChanged("DummyAccountValidTrigger");
                }
            }
        }

        /// <summary>
        /// The current view's live group collection, replaced by the constructor, UpdateAccountList
        /// and kow.
        /// </summary>
        public IEnumerable<object> AccountGroups
        {
            get { return _AccountGroups; }
            private set
            {
                if (ReferenceEquals(_AccountGroups, value) == false)
                {
                    _AccountGroups = value;
                    OnPropertyChanged("AccountGroups");
                }
            }
        }
        IEnumerable<ModelAccount> _TradeAccounts;
        int _DummyAccountValidTrigger;

        IEnumerable<object> _AccountGroups;

        /// <summary>
        /// Takes a success flag, a set of product accounts and a message. On success with a result,
        /// it replaces TradeAccounts with the built list and rebuilds the grouped view; on success
        /// with a null result, it changes nothing. On failure, it shows the message in a reminder
        /// box.
        /// </summary>
        void kow(bool ret, IEnumerable<ProductAccountViewModel> result, string msg)
        {
            if (ret == true)
            {
                if (result == null)
                {
                    return;
                }

                List<ModelAccount> accounts = new List<ModelAccount>();

                List<DictionaryItem> types = new List<DictionaryItem>();

                // Loads the ACCTTYPE dictionary into types, which names the account type of any
                // account the adapter does not already know.
                CATSBizManager.GetInstance().GetCatsAcctManager().GetDictionary("ACCTTYPE", types);

                foreach (var item in result)
                {
                    // An account the adapter already holds is reused, keeping its login state, and
                    // only gets its product name set. An unknown one is created as not logged in,
                    // with AcctTypeName left null when no dictionary key matches.
                    var ac = CATSAccountInfoAdapter.GetModelAccount(item.Acct, item.AcctType);
                    if (ac != null)
                    {
                        accounts.Add(ac);
                        ac.ProductName = item.ProductShortName;
                    }
                    else
                    {
                        ModelAccount model = new ModelAccount
                        {
                            Account = item.Acct,
                            AcctType = item.AcctType,
                            AcctTypeName = (from t in types where t.m_sKey == item.AcctType select t.m_sValue).FirstOrDefault(),
                            IsLogined = false,
                            ProductId = item.ProductId,
                            ProductName = item.ProductShortName
                        };


                        accounts.Add(model);
                    }
                }

                // The new TradeAccounts is a plain List, which raises no collection-change events,
                // so its default view is given sorting and grouping here.
                TradeAccounts = accounts;

                var view = CollectionViewSource.GetDefaultView(TradeAccounts);
                view.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
                view.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));
                view.GroupDescriptions.Add(new PropertyGroupDescription("GroupTypeName"));
                AccountGroups = view.Groups;
                // Unlike InitAccountGroupSelection, this selects the first group outright instead
                // of searching for one with an account not logged in.
                CollectionViewSource.GetDefaultView(AccountGroups).MoveCurrentToPosition(0);

                // Hooks validity changes for the accounts in the new list.
                RegisterAccountPropertyChanged();
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show(msg, T("Res_Remind"));
            }
        }
        #endregion
    }



}
