/*
 * Drives the modal dialog for adding a trading account. The user picks an account type and enters
 * account and password, then the login command hands this view model to
 * CATSAccountInfoAdapter.DoAddAccount. The type list comes from the ACCTTYPE dictionary of the
 * CATS account manager, filtered by the requested AccountType. Its default collection view carries
 * the selection that IsInputCompleted checks. The static ShowAddDialog methods build the view
 * model, show it with ShowDialog and return it once the window closes, so callers can read
 * LoginSuccessed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountLoginViewModel : CloseableViewModel
    {
        #region Properties

        /// <summary>
        /// Pairs of dictionary key and display value, set in the constructor and not replaced
        /// afterwards. Because the source stays the same, its shared default view keeps the
        /// selected type.
        /// </summary>
        public IEnumerable<KeyValuePair<String, String>> AcctTypeList { get; private set; }
        private string _Account;
        public String Account
        {
            get { return _Account; }
            set
            {
                if (_Account == value)
                {
                    return;
                }
                _Account = value;
                OnPropertyChanged("Account");
            }
        }

        private string _Password;
        public String Password
        {
            get { return _Password; }
            set
            {
                if (_Password == value)
                {
                    return;
                }
                _Password = value;
                OnPropertyChanged("Password");
            }
        }

        private string _Branch;
        public String Branch
        {
            get { return _Branch; }
            set
            {
                if (_Branch == value)
                {
                    return;
                }
                _Branch = value;
                OnPropertyChanged("Branch");
            }
        }

        private string _Remark;
        public String Remark
        {
            get { return _Remark; }
            set
            {
                if (_Remark == value)
                {
                    return;
                }
                _Remark = value;
                OnPropertyChanged("Remark");
            }
        }

        /// <summary>
        /// Starts true. The constructor that receives a fixed account sets it false.
        /// </summary>
        private bool _IsAccountEditable = true;
        public bool IsAccountEditable
        {
            get { return _IsAccountEditable; }
            set
            {
                if (_IsAccountEditable == value)
                    return;
                _IsAccountEditable = value;
                OnPropertyChanged("IsAccountEditable");
            }
        }

        private ICommand _LoginCommand;
        public ICommand LoginCommand
        {
            get
            {
                if (_LoginCommand == null)
                {
                    // Created lazily, once. Both delegates receive the command parameter, expected
                    // to be the dialog's PasswordBox, and the CanExecute side also copies its
                    // password into Password.
                    _LoginCommand = new RelayCommand(
                        (o) => { DoLogin((System.Windows.Controls.PasswordBox)o); },
                        (o) => { return IsInputCompleted((System.Windows.Controls.PasswordBox)o); }
                    );
                }
                return _LoginCommand;
            }
        }
        private bool _LoginSuccessed;
        public bool LoginSuccessed
        {
            get { return _LoginSuccessed; }
            set
            {
                if (_LoginSuccessed != value)
                {
                    _LoginSuccessed = value;
                    OnPropertyChanged("LoginSuccessed");
                    // The base CloseCommand runs on every change of the value, whether to true or
                    // false.
                    CloseCommand.Execute(null);
                }
            }
        }

        private bool _IsLogining;
        public bool IsLogining
        {
            get { return _IsLogining; }
            set
            {
                if (_IsLogining != value)
                {
                    _IsLogining = value;
                    OnPropertyChanged("IsLogining");
                    // Makes WPF re-query CanExecute, so LoginCommand re-evaluates
                    // IsInputCompleted, which refuses while IsLogining is true.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        #endregion

        public AccountLoginViewModel(AccountType type)
        {
            AcctTypeList = GetAcctTypeList(type); 
            // Moving to -1 clears any selection, so the user must pick a type before
            // IsInputCompleted allows login.
            CollectionViewSource.GetDefaultView(AcctTypeList).MoveCurrentToPosition(-1);
        }

        public AccountLoginViewModel(String acctType, String account) : this(Helper.WHelper.ConvertAccountTypeToEnum(acctType))
        {
            Account = account;
            // If no key equals acctType, v is the default pair. That pair is not in the list, so
            // the view is left with no current item and login stays disabled.
            var v = AcctTypeList.FirstOrDefault(x => x.Key == acctType);
            CollectionViewSource.GetDefaultView(AcctTypeList).MoveCurrentTo(v);
            // 账户是只读的, 不可修改, 没办法
            IsAccountEditable = false;
        }

        private IEnumerable<KeyValuePair<String, String>> GetAcctTypeList(AccountType type)
        {
            List<DictionaryItem> acctTypeList = new List<DictionaryItem>();
            // Fills acctTypeList with every ACCTTYPE entry. The switch then keeps only keys
            // accepted by the CATSBizBase check for the requested type.
            CATSBizManager.GetInstance().GetCatsAcctManager().GetDictionary("ACCTTYPE", acctTypeList);
            switch (type)
            {
                case AccountType.Stock:
                    // The Where and Select run lazily over acctTypeList each time the result is
                    // enumerated.
                    return acctTypeList.Where(o => CATSBizBase.IsStockAcct(o.m_sKey)).Select(o => new KeyValuePair<string, string>(o.m_sKey, o.m_sValue));
                case AccountType.Credit:
                    return acctTypeList.Where(o => CATSBizBase.IsCreditAcct(o.m_sKey)).Select(o => new KeyValuePair<string, string>(o.m_sKey, o.m_sValue));
                case AccountType.Futures:
                    return acctTypeList.Where(o => CATSBizBase.IsFutureAcct(o.m_sKey)).Select(o => new KeyValuePair<string, string>(o.m_sKey, o.m_sValue));
                case AccountType.Options:
                    return acctTypeList.Where(o => CATSBizBase.IsOptionAcct(o.m_sKey)).Select(o => new KeyValuePair<string, string>(o.m_sKey, o.m_sValue));
            }
            // Any other AccountType value gives null.
            return null;
        }

        private bool IsInputCompleted(Object param)
        {
            var pb = param as System.Windows.Controls.PasswordBox;
            if (pb != null)
            {
                // PasswordBox.Password is not bindable in WPF, so the password is pulled from the
                // control each time CanExecute is queried.
                this.Password = pb.Password;
            }
            // Login is allowed only when no login is running, a type is selected (position above
            // -1), and both account and password are non-blank.
            if (!IsLogining && // 防止多次点击
                CollectionViewSource.GetDefaultView(AcctTypeList).CurrentPosition > -1
                && !String.IsNullOrWhiteSpace(Account)
                && !String.IsNullOrWhiteSpace(Password) && Password.Length > 0)
            {
                return true;
            }

            return false;
        }

        private void DoLogin(Object param)
        {
            var pb = param as System.Windows.Controls.PasswordBox;
            if (pb != null)
            {
                this.Password = pb.Password;
            }
            // The adapter receives this view model and a callback, and any message it reports is
            // shown in a box titled with the Res_Remind text.
            CATSAccountInfoAdapter.DoAddAccount(this, msg =>
            {
                MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind", null), true);
            });
        }

        #region create

        private static void ShowLoginViewModel(AccountLoginViewModel vm, String title)
        {
            // Returns without showing anything for a null vm.
            if (vm == null)
            {
                return;
            }
            var window = new DefaultWindow();
            window.Title = title;
            window.Content = vm;
            window.ShowInTaskbar = false;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Owner plus CenterOwner centers the fixed 398 by 370 dialog over the main window.
            window.Owner = Application.Current.MainWindow;
            window.Width = 398;
            window.Height = 370;
            window.ResizeMode = ResizeMode.NoResize;
            // The Enter-to-Tab registrations are made just before showing and undone in Closed, so
            // they last only while this dialog is open.
            WPFHelper.RegisterTextBoxEnterToTab();
            WPFHelper.RegisterPasswordBoxEnterToTab();
            // Closing is driven from the view model: its RequestClose event closes the window.
            vm.RequestClose += new EventHandler((o, e) => { window.Close(); });
            window.Closed += new EventHandler((o, e) => { WPFHelper.UnRegisterTextBoxEnterToTab(); WPFHelper.UnRegisterPasswordBoxEnterToTab(); });
            // Blocks until the window closes, so the ShowAddDialog methods return a view model
            // whose dialog has finished.
            window.ShowDialog();
        }

        public static AccountLoginViewModel ShowAddDialog(String acctType, String account)
        {
            var vm = new AccountLoginViewModel(acctType, account);
            // The title is the Res_AddAccount text followed by the fixed account.
            ShowLoginViewModel(vm, ResourcesHelper.GetResource("Res_AddAccount", null) + account);
            return vm;
        }

        public static AccountLoginViewModel ShowAddDialog(AccountType type)
        {
            // An AccountType outside the four cases leaves the title suffix empty.
            var realTitle = "";
            switch (type)
            {
                case AccountType.Stock:
                    realTitle = ResourcesHelper.GetResource("Res_StocksAccount", null);
                    break;
                case AccountType.Credit:
                    realTitle = ResourcesHelper.GetResource("Res_CreditAccount", null);
                    break;
                case AccountType.Futures:
                    realTitle = ResourcesHelper.GetResource("Res_FuturesAccount", null);
                    break;
                case AccountType.Options:
                    realTitle = ResourcesHelper.GetResource("Res_OptionsAccount", null);
                    break;
                default:
                    break;
            }
            var vm = new AccountLoginViewModel(type);
            ShowLoginViewModel(vm, ResourcesHelper.GetResource("Res_Add", null) + realTitle);
            return vm;
        }

        #endregion
    }
}
