/*
 * Drives a bank-to-securities transfer dialog. The chosen direction text sets
 * IsBankToFundTransfer, which relabels the form. For transfers out it also refreshes the
 * withdrawable balance shown in FetchBalance. TransferCommand stays disabled until
 * IsInputCompleted passes and while IsTransforming is set. DoTransfer then checks the amount,
 * sends a BankTransferReqField asynchronously and handles the reply on the UI dispatcher. The
 * balance is refreshed again whenever the account view model raises AccountChanged, and
 * IsAllowedInput filters keystrokes for the amount box.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using static System.ResourcesHelper;
using WCATSWPF.ViewModel.Trade;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Mine
{
    public class BankTransferViewModel : CloseableViewModel
    {
        /// <summary>
        /// These are the two direction option strings. TransferDirectionText is compared only
        /// against _BankToFundText, so any other value, including _FundToBankText, counts as a
        /// transfer out.
        /// </summary>
        public static string _BankToFundText => "Res_BankToSecurities";
        public static string _FundToBankText => "Res_SecuritiesToBank";

        private string _TransferDirectionText;
        public string TransferDirectionText
        {
            get
            {
                return _TransferDirectionText;
            }
            set
            {
                if (_TransferDirectionText != value)
                {
                    _TransferDirectionText = value;
                    OnPropertyChanged("TransferDirectionText");
                    // The flag is derived from the selected text so the two stay in step. Its
                    // setter does the relabelling and the balance refresh, and that work runs only
                    // when the flag actually flips.
                    this.IsBankToFundTransfer = value == _BankToFundText;
                }
            }
        }

        private bool _IsBankToFundTransfer;
        public bool IsBankToFundTransfer
        {
            get
            {
                return _IsBankToFundTransfer;
            }
            set
            {
                if (_IsBankToFundTransfer != value)
                {
                    _IsBankToFundTransfer = value;
                    OnPropertyChanged("IsBankToFundTransfer");
                    if (value == true)
                    {
                        // A transfer in needs no balance display, so this branch only changes
                        // captions and never reads the account. That is why the constructor can
                        // set the direction before AccountComprehensiveInfo exists.
                        TransferAccountText = "Res_TransferInAccount";
                        TransferAmountText = "Res_TransferInAmount";
                        TransferCommitText = "Res_TransferIn";
                        BatchTransferCommitText = "批量转入";
                    }
                    else
                    {
                        TransferAccountText = "Res_TransferOutAccountNumber";
                        TransferAmountText = "Res_TransferOutAmount";
                        TransferCommitText = "Res_TransferOut";
                        BatchTransferCommitText = "批量转出";

                        // Credit accounts need a server query for the withdrawable amount, while
                        // other accounts read the locally held fund copy. The null-conditional
                        // access lets this branch run while no account is selected.
                        if (!string.IsNullOrWhiteSpace(AccountComprehensiveInfo?.CurrentAccount?.AcctType) && CATSBizBase.IsCreditAcct(AccountComprehensiveInfo?.CurrentAccount?.AcctType))
                        {
                            UpdateFetchCash();
                        }
                        else
                        {
                            var acctFundCopy = CATSBizManager.GetInstance().GetCatsAcctManager().GetTrdAcctFundCopy(AccountComprehensiveInfo?.CurrentAccount?.AcctType, AccountComprehensiveInfo?.CurrentAccount?.Account);
                            // Only the first fund copy entry is used, and with no entry the
                            // balance shows "0.00". For example, an m_dblFetchBalance of 1234.5
                            // formats with "N2" as "1,234.50" under a culture that groups
                            // thousands with commas.
                            var fundCopy = acctFundCopy?.FirstOrDefault();
                            FetchBalance = fundCopy != null ? fundCopy.m_dblFetchBalance.ToString("N2") : "0.00";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This supplies the selected account. It is assigned once in the constructor, and its
        /// AccountChanged event drives balance refreshes.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        private string _TransferAccountText;
        public string TransferAccountText
        {
            get
            {
                return _TransferAccountText;
            }
            set
            {
                if (_TransferAccountText != value)
                {
                    _TransferAccountText = value;
                    OnPropertyChanged("TransferAccountText");
                }
            }
        }

        private string _TransferAmountText;
        public string TransferAmountText
        {
            get
            {
                return _TransferAmountText;
            }
            set
            {
                if (_TransferAmountText != value)
                {
                    _TransferAmountText = value;
                    OnPropertyChanged("TransferAmountText");
                }
            }
        }

        private string _TransferCommitText;
        public string TransferCommitText
        {
            get
            {
                return _TransferCommitText;
            }
            set
            {
                if (_TransferCommitText != value)
                {
                    _TransferCommitText = value;
                    OnPropertyChanged("TransferCommitText");
                }
            }
        }

        private string _BatchTransferCommitText;

        public string BatchTransferCommitText
        {
            get { return _BatchTransferCommitText; }
            set
            {
                if (_BatchTransferCommitText != value)
                {
                    _BatchTransferCommitText = value;
                    OnPropertyChanged("BatchTransferCommitText");
                }
            }
        }


        /// <summary>
        /// The amount is kept exactly as typed. IsInputCompleted only checks that it is non-empty,
        /// and DoTransfer does the parsing.
        /// </summary>
        private string _TransferAmount;
        public string TransferAmount
        {
            get
            {
                return _TransferAmount;
            }
            set
            {
                if (_TransferAmount != value)
                {
                    _TransferAmount = value;
                    OnPropertyChanged("TransferAmount");
                }
            }
        }

        private string _FundPassword;
        public string FundPassword
        {
            get
            {
                return _FundPassword;
            }
            set
            {
                if (_FundPassword != value)
                {
                    _FundPassword = value;
                    OnPropertyChanged("FundPassword");
                }
            }
        }

        private string _BankPassword;
        public string BankPassword
        {
            get
            {
                return _BankPassword;
            }
            set
            {
                if (_BankPassword != value)
                {
                    _BankPassword = value;
                    OnPropertyChanged("BankPassword");
                }
            }
        }

        /// <summary>
        /// The command is created on first access and reused. Its can-execute test is
        /// IsInputCompleted, so the button follows the inputs and the in-flight flag.
        /// </summary>
        private ICommand _TransferCommand;
        public ICommand TransferCommand
        {
            get
            {
                if (_TransferCommand == null)
                {
                    _TransferCommand = new RelayCommand((param) =>
                    {
                        this.DoTransfer();
                    },
                    (param) =>
                    {
                        return this.IsInputCompleted();
                    });
                }
                return _TransferCommand;
            }
        }

        /// <summary>
        /// The flag is true from the moment a request is sent until its callback runs on the
        /// dispatcher or the call throws.
        /// </summary>
        private bool _IsTransforming;
        public bool IsTransforming
        {
            get
            {
                return _IsTransforming;
            }
            set
            {
                if (_IsTransforming != value)
                {
                    _IsTransforming = value;
                    OnPropertyChanged("IsTransforming");
                    // This makes WPF re-evaluate CanExecute at once, so TransferCommand is
                    // disabled or re-enabled without waiting for the next input event.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// This is the withdrawable balance shown for transfers out, held as already formatted
        /// text.
        /// </summary>
        private string _FetchBalance;
        public string FetchBalance
        {
            get
            {
                return _FetchBalance;
            }
            set
            {
                if (_FetchBalance != value)
                {
                    _FetchBalance = value;
                    OnPropertyChanged("FetchBalance");
                }
            }
        }

        private string _FetchCash = "正在获取...";
        public string FetchCash
        {
            get
            {
                return _FetchCash;
            }
            set
            {
                if (_FetchCash != value)
                {
                    _FetchCash = value;
                    OnPropertyChanged("FetchCash");
                }
            }
        }

        /// <summary>
        /// Queries the withdrawable balance for credit accounts asynchronously. It shows a
        /// placeholder first, then replaces it with the reply's fetchCash, formatted "N2", on the
        /// UI thread.
        /// </summary>
        public void UpdateFetchCash()
        {
            FetchBalance = "正在获取...";
            // CurrentAccount is dereferenced without a null check, so callers must invoke this
            // only while an account is selected.
            var account = AccountComprehensiveInfo.CurrentAccount;
            CATSBizManager.GetInstance().GetCatsAcctManager().ExactFundAllQry(account.AcctType, account.Account, "0", account.AcctType, (ret) =>
            {
                // The reply is applied through the dispatcher so property changes and message
                // boxes happen on the UI thread.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    // nRetCode of zero means success; a null retVal leaves the placeholder text in
                    // place.
                    if (ret.nRetCode == 0)
                    {
                        if (ret.retVal != null)
                        {
                            FetchBalance = ret?.retVal?.fetchCash.ToString("N2");
                        }
                    }
                    else
                    {
                        // On failure the placeholder text stays in FetchBalance. The error code
                        // and message are logged at Error level and shown to the user.
                        WHelper.AppendEventLog(Const.LogLevel.Error, $"ExactFundAllQry ret error code [{ret.nRetCode}] : {ret.sErrorMsg}");
                        MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}");
                    }
                });
            }, 0);
        }

        /// <summary>
        /// Starts in the bank-to-fund direction, which sets the transfer-in captions. It then
        /// creates the account view model and subscribes, so balance refreshes follow account
        /// selection.
        /// </summary>
        public BankTransferViewModel()
        {
            TransferDirectionText = _BankToFundText;
            AccountComprehensiveInfo = new NotQuickAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            if (!_IsBankToFundTransfer && CATSBizBase.IsCreditAcct(AccountComprehensiveInfo.CurrentAccount.AcctType))
            {
                UpdateFetchCash();
            }
        }

        /// <summary>
        /// Enables TransferCommand only when no request is in flight and an account is selected.
        /// The password for the direction must be filled in (bank password in, fund password out),
        /// and an amount must be entered. The amount's format is left to DoTransfer.
        /// </summary>
        private bool IsInputCompleted()
        {
            //判断是否正在转账中
            if (IsTransforming)
            {
                return false;
            }
            //判断账户是否存在
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                return false;
            }
            //判断银行密码是否填写完整
            if (IsBankToFundTransfer && String.IsNullOrEmpty(BankPassword))
            {
                return false;
            }
            //判断资金密码是否填写完整
            if (!IsBankToFundTransfer && String.IsNullOrEmpty(FundPassword))
            {
                return false;
            }
            //判断转账金额
            if (String.IsNullOrEmpty(TransferAmount))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Refreshes the balance for a newly selected account using the same credit-versus-copy
        /// rule as the direction setter. It ignores the event while no account is set. The
        /// fund-copy branch also runs when the direction is a transfer in.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
            {
                return;
            }

            if (!_IsBankToFundTransfer && CATSBizBase.IsCreditAcct(AccountComprehensiveInfo.CurrentAccount.AcctType))
            {
                UpdateFetchCash();
            }
            else
            {
                var acctFundCopy = CATSBizManager.GetInstance().GetCatsAcctManager().GetTrdAcctFundCopy(AccountComprehensiveInfo?.CurrentAccount?.AcctType, AccountComprehensiveInfo?.CurrentAccount?.Account);
                var fundCopy = acctFundCopy?.FirstOrDefault();
                FetchBalance = fundCopy != null ? fundCopy.m_dblFetchBalance.ToString("N2") : "0.00";
            }
        }

        /// <summary>
        /// Rejects amounts that are non-numeric or not greater than zero, with an error box, before
        /// anything is sent. For example, "0" and "-5" both pass IsInputCompleted, but both fail
        /// the "&gt; 0" check here.
        /// </summary>
        private void DoTransfer()
        {
            if (!TransferAmount.IsDouble())
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(Res_PleaseEnterAValid + "{0}" + Res_Amount, (IsBankToFundTransfer ? Res_TransferIn : Res_TransferOut)), Res_Remind, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (Double.Parse(TransferAmount) <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format("{0}" + Res_AmountMustBeGreaterThan + "0", (IsBankToFundTransfer ? Res_TransferIn : Res_TransferOut)), Res_Remind, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Only the password for the chosen direction is sent, and the other is blank.
            // Direction "1" means in and "2" means out, matching TransDirection on the transfer
            // entry model. The amount goes as the typed text.
            var req = new BankTransferReqField()
            {
                sAcctType = AccountComprehensiveInfo.CurrentAccount.AcctType,
                sAcct = AccountComprehensiveInfo.CurrentAccount.Account,
                sBankPwd = IsBankToFundTransfer ? BankPassword : string.Empty,
                sFundPwd = IsBankToFundTransfer ? string.Empty : FundPassword,
                sBanlance = TransferAmount,
                sTransDirection = IsBankToFundTransfer ? "1" : "2"
            };
            // This is set before the call so the command is disabled and a second click cannot
            // send a duplicate request.
            IsTransforming = true;
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().BankTransfer(req, (callback) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // The flag is cleared on either outcome. Success closes the dialog through
                        // CloseCommand, while failure keeps it open with the inputs intact for a
                        // retry.
                        IsTransforming = false;
                        if (callback.nRetCode == 0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(Res_CashIsTransferredSuccessfully, Res_Remind);
                            CloseCommand.Execute(null);
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(string.Format(Res_FundAllocationFailed + "{0}", callback.sErrorMsg), Res_Remind);
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                // Only exceptions thrown synchronously by BankTransfer reach this block. Failures
                // reported through the callback take the branch above.
                IsTransforming = false;
                WHelper.AppendEventLog(Const.LogLevel.Info, "Bank securities transfer failed:{0}", ex.Message);
                MessageBoxUtils.WPFMessageBox.Show(string.Format(Res_FundAllocationFailed + "{0}", ex.Message), Res_Remind);
            }
        }

        /// <summary>
        /// Cancels any input text that contains a character other than a digit, '.' or '-'. It then
        /// adjusts MaxLength based on the box's current text.
        /// </summary>
        public void IsAllowedInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9.-]+");   //正则表达式：不为数字时
            e.Handled = regex.IsMatch(e.Text);  //判断是否匹配正则表达式

            TextBox lastTxtBox = e.OriginalSource as TextBox;
            if (lastTxtBox != null && !string.IsNullOrWhiteSpace(lastTxtBox.Text))
            {
                // Only the last character of the current text decides which limit applies.
                string lastStr = lastTxtBox.Text.Substring(lastTxtBox.Text.Length - 1);
                if (lastStr != ".")
                {
                    if (!lastTxtBox.Text.Contains("."))
                    {
                        // With no decimal point yet, the box is capped at 15 characters.
                        lastTxtBox.MaxLength = 15;
                    }
                }
                else
                {
                    // When the text ends with a point, room is left for exactly two decimals. For
                    // example, "123." (length 4) sets MaxLength to 6, which allows "123.45". Once
                    // digits follow the point, this limit stays in force.
                    lastTxtBox.MaxLength = lastTxtBox.Text.Length + 2;
                }
            }
        }
    }
}
