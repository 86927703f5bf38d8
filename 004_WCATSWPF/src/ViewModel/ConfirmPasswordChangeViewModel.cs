/*
 * Drives a password-reset form. Two bound text fields feed a submit command that validates them
 * and then asks the adapter to reset the password for the account and flow id given at
 * construction. Setting NewPassword recomputes PwdStrengthText, so Validate only has to check
 * whether that message is empty. A result with code 0 shows a success message and closes the view
 * through CloseCommand. Any other result shows the returned error message and leaves the form
 * open.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using System.Text.RegularExpressions;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel
{
    public class ConfirmPasswordChangeViewModel : CloseableViewModel
    {
        private string _NewPassword = string.Empty;
        /// <summary>
        /// Each change re-runs CheckPwdStrength, so PwdStrengthText holds the rule message while
        /// the password is weak and an empty string once it passes.
        /// </summary>
        public string NewPassword
        {
            get
            {
                return _NewPassword;
            }
            set
            {
                if (_NewPassword != value)
                {
                    _NewPassword = value;
                    this.OnPropertyChanged("NewPassword");
                    this.PwdStrengthText = CheckPwdStrength(this._NewPassword);
                }
            }
        }

        private string _ConfirmPassword = string.Empty;
        public string ConfirmPassword
        {
            get
            {
                return _ConfirmPassword;
            }
            set
            {
                if (_ConfirmPassword != value)
                {
                    _ConfirmPassword = value;
                    this.OnPropertyChanged("ConfirmPassword");
                }
            }
        }

        private string _CatsAcct = string.Empty;
        public string CatsAcct
        {
            get
            {
                return _CatsAcct;
            }
            set
            {
                if (_CatsAcct != value)
                {
                    _CatsAcct = value;
                    this.OnPropertyChanged("CatsAcct");
                }
            }
        }

        private string _PwdFlowId = string.Empty;
        public string PwdFlowId
        {
            get
            {
                return _PwdFlowId;
            }
            set
            {
                if (_PwdFlowId != value)
                {
                    _PwdFlowId = value;
                    this.OnPropertyChanged("PwdFlowId");
                }
            }
        }

        /// <summary>
        /// Starts null rather than holding the rule message, but Validate rejects an empty
        /// NewPassword before it reads this field.
        /// </summary>
        private string _PwdStrengthText;
        public string PwdStrengthText
        {
            get
            {
                return _PwdStrengthText;
            }
            set
            {
                if (_PwdStrengthText != value)
                {
                    _PwdStrengthText = value;
                    this.OnPropertyChanged("PwdStrengthText");
                }
            }
        }

        /// <summary>
        /// Account and flow id are set once here and passed unchanged to ResetCATSPassword on
        /// submit.
        /// </summary>
        public ConfirmPasswordChangeViewModel(string catsAcct, string pwdFlowId)
        {
            this.CatsAcct = catsAcct;
            this.PwdFlowId = pwdFlowId;
        }

        private ICommand _SubmitCommand;

        public ICommand SubmitCommand
        {
            get
            {
                // Built lazily on first read, so later reads return the same command instance.
                if (_SubmitCommand == null)
                {
                    _SubmitCommand = new RelayCommand(async (param) =>
                    {
                        // Validate shows its own message for each failed check except the strength
                        // check, which returns false silently and leaves the message to
                        // PwdStrengthText.
                        if (Validate())
                        {
                            CRetVal<int> ret = await CATSAwaitAdapter.ResetCATSPassword(CatsAcct, NewPassword, PwdFlowId);
                            // Success needs a non-null result whose code is 0; any other code
                            // takes the error branch.
                            if (ret != null && ret.nRetCode == 0)
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PasswordResetSuccessful"), ResourcesHelper.GetResource("Res_Remind"), true);
                                this.CloseCommand.Execute(this);
                            }
                            else
                            {
                                WPFMessageBox.Show((ret.sErrorMsg), ResourcesHelper.GetResource("Res_Remind"), true);
                            }
                        }
                        else
                        {
                            // After a failed validation, focus moves to the next element in tab
                            // order, if the focused element is a UIElement.
                            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
                            if (elementWithFocus != null)
                            {
                                elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            }
                        }
                    });
                }

                return _SubmitCommand;
            }
        }

        /// <summary>
        /// Runs four checks in order and stops at the first failure: empty new password, empty
        /// confirmation, mismatch, then weak strength. Example: "Abcdefg1" in both fields passes
        /// all four. "abcdefg1" passes the first three but fails on strength because it has no
        /// capital letter.
        /// </summary>
        public bool Validate()
        {
            if (NewPassword.IsNullOrEmptyOrWhiteSpace())
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NewPasswordCannotBeEmpty"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (ConfirmPassword.IsNullOrEmptyOrWhiteSpace())
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmPasswordCannotBeEmpty"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (NewPassword != ConfirmPassword)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmPasswordAndNewPasswordAreNotSame"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (!this.PwdStrengthText.IsNullOrEmptyOrWhiteSpace())
                return false;
            return true;
        }

        /// <summary>
        /// Returns the same resource message for every failed rule, and an empty string when the
        /// password has at least 8 characters with an uppercase letter, a lowercase letter and a
        /// digit. Example: "Passw0rd" is 8 long and contains P, a and 0, so it returns empty.
        /// "Pass1" fails at the length check. The character classes cover ASCII ranges only, so
        /// accented letters do not count.
        /// </summary>
        protected string CheckPwdStrength(string pwd)
        {
            string defaultMsg = ResourcesHelper.GetResource("Res_TheLengthOfThePasswordShouldNotBeLessThan8DigitsAndAtLeast");
            if (string.IsNullOrEmpty(pwd))
                return defaultMsg;
            if (pwd.Length < 8)
                return defaultMsg;
            Regex reg1 = new Regex("[A-Z]");
            if (!reg1.IsMatch(pwd))
                return defaultMsg;
            Regex reg2 = new Regex("[a-z]");
            if (!reg2.IsMatch(pwd))
                return defaultMsg;
            Regex reg3 = new Regex("[0-9]");
            if (!reg3.IsMatch(pwd))
                return defaultMsg;
            return string.Empty;
        }
    }
}
