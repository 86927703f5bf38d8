/*
 * Runs the transfer dialog for quick-trading logins. Choosing a direction text sets
 * IsBankToFundTransfer, which relabels the form. TransferCommand sends a
 * QuickTrdFundTransferReqField once IsInputCompleted passes. DoTransfer checks the amount, sets
 * IsTransforming to block repeat submits, and handles the asynchronous reply on the UI dispatcher,
 * closing the dialog on success. Unlike BankTransferViewModel, it shows no withdrawable balance,
 * does not react to account changes, and requires the fund password in both directions.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 快速交易用户登录的账户划拨
    /// </summary>
    public class BankTransferWithQuickAccountViewModel : CloseableViewModel
    {
        /// <summary>
        /// These are the direction option strings. Only _BankToFundText selects a transfer in, and
        /// any other text means a transfer out.
        /// </summary>
        public static string _BankToFundText => "Res_BankToFastTransaction";
        public static string _FundToBankText => "Res_FastTransactionToBank";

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
                    // The flag is derived from the selected text. Its setter relabels the form
                    // only when the value actually flips.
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
                    // Here the direction changes captions only. There is no batch caption and no
                    // balance refresh as in the non-quick dialog.
                    if (value == true)
                    {
                        TransferAccountText = "Res_TransferInAccount";
                        TransferAmountText = "Res_TransferInAmount";
                        TransferCommitText = "Res_TransferIn";
                    }
                    else
                    {
                        TransferAccountText = "Res_TransferOutAccountNumber";
                        TransferAmountText = "Res_TransferOutAmount";
                        TransferCommitText = "Res_TransferOut";
                    }
                }
            }
        }

        /// <summary>
        /// This is the quick-account source of the selected account, assigned once in the
        /// constructor.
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

        /// <summary>
        /// The amount is kept as typed and is parsed only in DoTransfer.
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

        private ICommand _TransferCommand;
        public ICommand TransferCommand
        {
            get
            {
                if (_TransferCommand == null)
                {
                    // The command is created on first access and reused, with IsInputCompleted as
                    // its can-execute test.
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
        /// The flag is true while a request is in flight. The command stays disabled until the
        /// callback or an exception clears it.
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
                    // This makes WPF re-query CanExecute at once, so the button state follows the
                    // in-flight flag immediately.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Sets the direction first, which fills the transfer-in captions without touching the
        /// account. It then creates the quick account view model. Nothing subscribes to its account
        /// changes.
        /// </summary>
        public BankTransferWithQuickAccountViewModel()
        {
            TransferDirectionText = _BankToFundText;
            AccountComprehensiveInfo = new QuickAccountComprehensiveInfoViewModel();
        }

        /// <summary>
        /// The fund password is required in every direction. The bank password is required in
        /// addition for bank-to-fund. Amount format is not checked here, so "abc" enables the
        /// button and DoTransfer then rejects it.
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
            if (String.IsNullOrEmpty(FundPassword))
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

        private void DoTransfer()
        {
            if (!TransferAmount.IsDouble())
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.Res_PleaseEnterAValid + "{0}" + ResourcesHelper.Res_Amount, (IsBankToFundTransfer ? ResourcesHelper.Res_TransferIn : ResourcesHelper.Res_TransferOut)), ResourcesHelper.Res_Remind, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Zero and negative amounts stop here. For example, "-5" passes the input filter and
            // IsDouble but fails this check.
            if (Double.Parse(TransferAmount) <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format("{0}" + ResourcesHelper.Res_AmountMustBeGreaterThan + "0", (IsBankToFundTransfer ? ResourcesHelper.Res_TransferIn : ResourcesHelper.Res_TransferOut)), ResourcesHelper.Res_Remind, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The request always carries the fund password. The bank password is sent only for
            // bank-to-fund. Direction "1" is in and "2" is out, and the amount goes as the typed
            // text.
            QuickTrdFundTransferReqField req = new QuickTrdFundTransferReqField();
            req.acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            req.acct = AccountComprehensiveInfo.CurrentAccount.Account;
            req.transDirection = IsBankToFundTransfer ? "1" : "2";
            req.fundPassword = FundPassword;
            req.bankPassword = IsBankToFundTransfer ? BankPassword : string.Empty;
            req.occurBalance = TransferAmount;
            // This is set before the call so a second click cannot submit a duplicate while the
            // first is pending.
            IsTransforming = true;
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QuickTrdFundTransferAllInOne(req, (cb) =>
                {
                    // The callback result is applied through the dispatcher so property changes
                    // and dialogs happen on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // The flag is cleared on either outcome. Success closes the dialog, while
                        // failure keeps it open with the inputs for a retry.
                        IsTransforming = false;
                        if (cb.nRetCode == 0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.Res_CashIsTransferredSuccessfully, ResourcesHelper.Res_Remind);
                            CloseCommand.Execute(null);
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.Res_FundAllocationFailed + "{0}", cb.sErrorMsg), ResourcesHelper.Res_Remind);
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                // Only exceptions thrown synchronously by QuickTrdFundTransferAllInOne land here.
                // The shown message uses a different resource key from the callback failure
                // branch.
                IsTransforming = false;
                WHelper.AppendEventLog(Const.LogLevel.Info, "Fund allocation failed:{0}", ex.Message);
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.Res_FundAllocationFailed_ZiJinDiaoBoShiBai + "{0}", ex.Message), ResourcesHelper.Res_Remind);
            }
        }

        /// <summary>
        /// Cancels any input text containing a character other than a digit, '.' or '-'. It then
        /// sets MaxLength from the box's current text.
        /// </summary>
        public void IsAllowedInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9.-]+");   //正则表达式：不为数字时
            e.Handled = regex.IsMatch(e.Text);  //判断是否匹配正则表达式

            TextBox lastTxtBox = e.OriginalSource as TextBox;
            if (lastTxtBox != null && !string.IsNullOrWhiteSpace(lastTxtBox.Text))
            {
                string lastStr = lastTxtBox.Text.Substring(lastTxtBox.Text.Length - 1);
                if (lastStr != ".")
                {
                    if (!lastTxtBox.Text.Contains("."))
                    {
                        // Without a decimal point, the amount box is capped at 15 characters.
                        lastTxtBox.MaxLength = 15;
                    }
                }
                else
                {
                    // A trailing point leaves room for two decimals. For example, "50." (length 3)
                    // gives MaxLength 5, which allows "50.25".
                    lastTxtBox.MaxLength = lastTxtBox.Text.Length + 2;
                }
            }
        }
    }
}
