/*
 * Backs a login dialog for the cloud service used by Python backtesting. LoginCommand checks that
 * a user name and password were entered, calls AICloudManager.login with the inner-network flag
 * and, on a non-null result, sets LoginResult to 0. That change raises LoginResultChanged for
 * whoever owns the dialog. OnLoad focuses the user name box and may preselect the inner network
 * from the trade server address.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DordeRo.Controls;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class PythonBackTestLoginViewModel : CloseableViewModel
    {
        /// <summary>
        /// -1 means no successful login yet; this code only ever sets 0.
        /// </summary>
        private int _LoginResult = -1;
        private string userName;
        private string password;
        /// <summary>
        /// The two network flags are separate fields, so setting one never clears the other.
        /// </summary>
        private bool isOuterNet = true;
        private bool isInnerNet;
        private ICommand _LoginCommand;
        public int LoginResult
        {
            get
            {
                return _LoginResult;
            }
            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged(nameof(LoginResult));
                    // Raised after PropertyChanged and only when the value actually changes, so a
                    // second successful login raises no new event.
                    if (LoginResultChanged != null)
                    {
                        LoginResultChanged(this, new EventArgs());
                    }
                }
            }
        }
        public event EventHandler LoginResultChanged;

        public string UserName
        {
            get { return userName; }
            set
            {
                if (userName != value)
                {
                    userName = value;
                    OnPropertyChanged(nameof(UserName));
                }
            }
        }
        public string Password
        {
            get { return password; }
            set
            {
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }
        public bool IsOuterNet 
        {
            get { return isOuterNet; }
            set
            {
                if (isOuterNet != value)
                {
                    isOuterNet = value;
                    OnPropertyChanged(nameof(IsOuterNet));
                }
            }
        }


        public bool IsInnerNet
        {
            get { return isInnerNet; }
            set
            {
                if (isInnerNet != value)
                {
                    isInnerNet = value;
                    OnPropertyChanged(nameof(IsInnerNet));
                }
            }
        }




        public ICommand LoginCommand
        {
            get
            {
                if (_LoginCommand == null)
                {
                    _LoginCommand = new RelayCommand(param =>
                    {
                        // Blank or whitespace-only input stops here with a reminder, before any
                        // network call.
                        if (string.IsNullOrWhiteSpace(UserName))
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请输入用户名", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        if (string.IsNullOrWhiteSpace(Password))
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请输入密码", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        // A null result leaves LoginResult unchanged, and this code shows no
                        // message for it.
                        PaaSLib.PaaSClient userInfo = AICloudManager.login(UserName, Password,IsInnerNet);
                        if (userInfo != null)
                        {
                            LoginResult = 0;
                            return;
                        }
                    });
                }
                return _LoginCommand;
            }
        }


        protected override void OnLoad(object param)
        {
            // Finds the element named tx_UserName beneath the view passed in as param and gives it
            // keyboard focus.
            Keyboard.Focus(WPFHelper.FindElement<FrameworkElement>(param as FrameworkElement, "tx_UserName") as WatermarkTextBox);
            // Can only turn IsInnerNet on, and IsOuterNet keeps its value; the flag is read later
            // by LoginCommand.
            if (GlobalHelper.GetInstance().TradeServerAddr.StartsWith("10.27"))
            {
                IsInnerNet = true;
            }
        }




    }
}
