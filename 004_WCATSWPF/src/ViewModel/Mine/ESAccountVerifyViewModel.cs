/*
 * Drives a dialog that submits a verification code for an account. The account type, account and
 * password come in through the constructor, the user types VerifyCode, and VerifyCommand sends all
 * four to the CATS account manager. IsVerfying is raised before the request and cleared on the UI
 * dispatcher when the callback returns or a CATSBizException is caught. The command stays disabled
 * while it is true. A zero return code sets VerifySuccessed and closes the view, while any other
 * result or caught exception ends up in ErrorMsg.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
namespace WCATSWPF.ViewModel.Mine {
    public class ESAccountVerifyViewModel : CloseableViewModel {
        private string _ErrorMsg;
        public string AcctType { get; set; } = string.Empty;
        public string Acct { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        private string _VerifyCode = string.Empty;
        public string VerifyCode {
            get { return _VerifyCode; }
            set {
                if (_VerifyCode != value) {
                    _VerifyCode = value;
                    OnPropertyChanged("VerifyCode");
                    // Forces WPF to re-query CanExecute, so the Verify command turns on as soon as
                    // a code is typed and off again when it is cleared.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        public string ErrorMsg {
            get { return _ErrorMsg; }
            set {
                if (_ErrorMsg != value) {
                    _ErrorMsg = value;
                    OnPropertyChanged("ErrorMsg");
                }
            }
        }
        private bool _VerifySuccessed;
        public bool VerifySuccessed {
            get { return _VerifySuccessed; }
            set { 
                if (_VerifySuccessed != value ) {
                    _VerifySuccessed = value;
                    OnPropertyChanged("VerifySuccessed");
                }
            }
        }

        public ESAccountVerifyViewModel(string acctType, string acct, string password) {
            AcctType = acctType;
            Acct = acct;
            Password = password;
        }

        private bool _IsVerfying;
        public bool IsVerfying {
            get { return _IsVerfying; }
            private set {
                if (_IsVerfying != value) {
                    _IsVerfying = value;
                    OnPropertyChanged("IsVerfying");
                    // Re-evaluates VerifyCommand's CanExecute, so the command is disabled while a
                    // request is pending and re-enabled once this drops back to false.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        #region Verify Command
        private ICommand _VerifyCommand;
        public ICommand VerifyCommand {
            get {
                return _VerifyCommand ?? (_VerifyCommand = new RelayCommand(param => { 
                    // A second guard besides CanExecute, because Execute can be called directly
                    // without CanExecute being consulted.
                    if (!IsVerfying) { 
                        // A null ErrorMsg stays null. Any earlier message is cleared before the
                        // new attempt, so a stale error is not shown during verification.
                        if (ErrorMsg != null) {
                            ErrorMsg = string.Empty;
                        }
                        DoVerify(AcctType, Acct, VerifyCode.Trim(), Password); 
                    } 
                }, param => {
                    // Checks the untrimmed code, so a whitespace-only entry enables the command
                    // and is sent as an empty string after Trim.
                    return !IsVerfying && !string.IsNullOrEmpty(VerifyCode); 
                }));
            }
        }

        private void DoVerify(string acctType, string acct, string verifyCode, string pwd) {
            // Set before the call, so the command stays disabled for the whole round trip until
            // one of the dispatcher callbacks below resets it.
            IsVerfying = true;
            SetVertificateCodeInfo param = new SetVertificateCodeInfo {
                acctType = acctType,
                acct = acct,
                vertificateCode = verifyCode,
                password = pwd,
                loginParam = string.Empty
            };
            try {
                CATSBizManager.GetInstance().GetCatsAcctManager().SetVertificateCode(param, 
                (ret) => {
                    // The result is marshalled onto the UI dispatcher because it updates bound
                    // properties and runs CloseCommand.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { 
                        IsVerfying = false;
                        if (ret.nRetCode == 0) {
                            // Set before CloseCommand runs, so VerifySuccessed already holds true
                            // when the view closes.
                            VerifySuccessed = true;
                            CloseCommand.Execute(null);
                        } else {
                            ErrorMsg = ret.sErrorMsg;
                        }
                    }));
                });
            } catch (CATSBizException e) {
                WHelper.AppendEventLog(LogLevel.Info, "set vertificatecode exception: " + e.ErrorMsg);
                // The reset also goes through BeginInvoke, so IsVerfying and ErrorMsg change on
                // the UI thread just as they do on the callback path.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { 
                    IsVerfying = false;
                    ErrorMsg = ResourcesHelper.GetResource("Res_ValidationException", WordsType.Message, null) + e.ErrorMsg;
                }));
                return;
            }
        }
        #endregion
    }
}
