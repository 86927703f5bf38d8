/*
 * View model for moving funds between a normal account and a quick trade account, in either
 * direction. The direction text drives IsNormaToQuickTransfer, which in turn picks the label
 * resource keys and the direction code sent in the request. The constructor sets the direction,
 * creates the account info view model and queries the available balance, and it queries again each
 * time the account changes. TransferCommand is enabled only when the input is complete and no
 * transfer is running. DoTransfer validates the amount, sends an asynchronous request, and handles
 * the reply on the UI dispatcher.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using MessageBoxUtils;
using System.Windows;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 两融资金划转
    /// </summary>
    public class TransferBetweenQuickTradeAccountViewModel : CloseableViewModel
    {
        /// <summary>
        /// Holds a resource key, either _NormalToQuickText or _QuickToNormalText, not display text.
        /// </summary>
        private string _TransferDirectionText;
        //资金划转类型文字
        public static string _NormalToQuickText
        {
            get { return "Res_TransferToFastTrade"; }
        }

        public static string _QuickToNormalText
        {
            get { return "Res_TransferOutFastTrade"; }
        }

        //资金划转类型
        public string TransferDirectionText
        {
            get { return _TransferDirectionText; }
            set
            {
                if (_TransferDirectionText != value)
                {
                    _TransferDirectionText = value;
                    OnPropertyChanged("TransferDirectionText");

                    // Every change of direction goes through here. Any value other than the
                    // normal-to-quick key counts as the quick-to-normal direction.
                    IsNormaToQuickTransfer = value == _NormalToQuickText;
                }
            }
        }

        private bool _IsNormaToQuickTransfer;
        //是否普通到两融
        public bool IsNormaToQuickTransfer
        {
            get { return _IsNormaToQuickTransfer; }
            set
            {
                if (_IsNormaToQuickTransfer != value)
                {
                    _IsNormaToQuickTransfer = value;
                    OnPropertyChanged("IsNormaToQuickTransfer");

                    // The three label properties hold resource keys, not resolved strings. The
                    // account key is the same for both directions, and only the amount and button
                    // keys change.
                    if (value)
                    {
                        TransferAccountText = "Res_AccountNo";
                        TransferAmountText = "Res_TransferInAmount";
                        TransferCommitText = "Res_TransferIn";
                    }
                    else
                    {
                        TransferAccountText = "Res_AccountNo";
                        TransferAmountText = "Res_TransferOutAmount";
                        TransferCommitText = "Res_TransferOut";
                    }
                }
            }
        }

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        private string _TransferAccountText;
        //转出账户信息
        public string TransferAccountText
        {
            get { return _TransferAccountText; }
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
        //划转金额信息
        public string TransferAmountText
        {
            get { return _TransferAmountText; }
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
        //划转提交
        public string TransferCommitText
        {
            get { return _TransferCommitText; }
            set
            {
                if (_TransferCommitText != value)
                {
                    _TransferCommitText = value;
                    OnPropertyChanged("TransferCommitText");
                }
            }
        }

        private string _TransferAmount;
        //划转金额
        public string TransferAmount
        {
            get { return _TransferAmount; }
            set
            {
                if (_TransferAmount != value)
                {
                    _TransferAmount = value;
                    OnPropertyChanged("TransferAmount");
                }
            }
        }

        private string _Password;
        //资金密码
        public string Password
        {
            get { return _Password; }
            set
            {
                if (_Password != value)
                {
                    _Password = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        private bool _IsTransforming;
        //是否正在划转中
        public bool IsTransforming
        {
            get { return _IsTransforming; }
            set
            {
                if (_IsTransforming != value)
                {
                    _IsTransforming = value;
                    OnPropertyChanged("IsTransforming");

                    // Makes WPF query CanExecute again, so TransferCommand is disabled while a
                    // transfer runs and enabled again when it ends.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        private ICommand _TransferCommand;
        //划转命令
        public ICommand TransferCommand
        {
            get
            {
                if (_TransferCommand == null)
                {
                    _TransferCommand = new RelayCommand(param => DoTransfer(), param => IsInputCompleted());
                }
                return _TransferCommand;
            }
        }

        /// <summary>
        /// Serves as the can-execute check. It only checks that the fields are present. Whether the
        /// amount is numeric and positive is checked later, in DoTransfer.
        /// </summary>
        private bool IsInputCompleted()
        {
            if (IsTransforming)
            {
                return false;
            }

            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(Password))
            {
                return false;
            }

            if (string.IsNullOrEmpty(TransferAmount))
            {
                return false;
            }
            return true;
        }

        private void DoTransfer()
        {
            // The error message puts the localized "transfer in" or "transfer out" word into the
            // {0} slot, chosen by the current direction.
            if (!TransferAmount.IsDouble())
            {
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_PleaseEnterAValid", WordsType.Space) + "{0}" + ResourcesHelper.GetResource("Res_Amount", WordsType.Space),
                    IsNormaToQuickTransfer ? ResourcesHelper.GetResource("Res_TransferIn") : ResourcesHelper.GetResource("Res_TransferOut")), ResourcesHelper.GetResource("Res_Remind"),
                    MessageBoxButton.OK, MessageBoxImage.Error);//请输入有效的{0}金额
                return;
            }

            // Zero and negative amounts are rejected. For example, "-5" passes IsDouble but stops
            // here.
            if (double.Parse(TransferAmount) <= 0)
            {
                WPFMessageBox.Show(string.Format("{0}" + ResourcesHelper.GetResource("Res_AmountMustBeGreaterThan") + "0",
                    IsNormaToQuickTransfer ? ResourcesHelper.GetResource("Res_TransferIn") : ResourcesHelper.GetResource("Res_TransferOut")), ResourcesHelper.GetResource("Res_Remind"),
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);//{0}金额必须大于0
                return;
            }

            QuickTrdFundTransferReqField reqData = new QuickTrdFundTransferReqField();
            reqData.acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            reqData.acct = AccountComprehensiveInfo.CurrentAccount.Account;
            reqData.fundPassword = Password;
            // The amount is sent as the raw text the user typed, not as the parsed double.
            reqData.occurBalance = TransferAmount;
            // "0" means normal to quick and "1" means quick to normal.
            reqData.transDirection = IsNormaToQuickTransfer ? "0" : "1";

            // Set before the call so that a second click cannot submit again while the reply is
            // pending.
            IsTransforming = true;
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QuickTrdFundTransfer(reqData, callback =>
                {
                    // The reply is marshalled onto the UI dispatcher because it changes bound
                    // properties and shows message boxes.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsTransforming = false;

                        if (callback.nRetCode == 0)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_CashIsTransferredSuccessfully"),
                                ResourcesHelper.GetResource("Res_Remind"), true);//资金划转成功
                            // On success, the view closes through the base class's close command.
                            // On failure it stays open so the user can retry.
                            CloseCommand.Execute(null);
                        }
                        else
                        {
                            WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FundAllocationFailed", WordsType.Space | WordsType.Colon) + "{0}", callback.sErrorMsg),
                                ResourcesHelper.GetResource("Res_Remind"), true);//资金划转失败:
                        }
                    }));
                });
            }
            catch (Exception ex)
            {
                // This path covers only exceptions thrown while the request is being issued.
                // Errors that come back in the reply are handled in the callback.
                IsTransforming = false;
                WHelper.AppendEventLog(LogLevel.Info, "Fund allocation failed:{0}", ex.Message);
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FundAllocationFailed", WordsType.Space | WordsType.Colon) + "{0}", ex.Message),
                        ResourcesHelper.GetResource("Res_Remind"), true);//资金划转失败:
            }
        }

        /// <summary>
        /// Starts as NaN so the view shows "--" until a balance query succeeds.
        /// </summary>
        UIPrice _AvailableFund = new UIPrice(double.NaN) { NAString = "--" };
        // 可用资金
        public UIPrice AvailableFund
        {
            get { return _AvailableFund; }
            set { UpdateProperty(ref _AvailableFund, value); }
        }

        public TransferBetweenQuickTradeAccountViewModel()
        {
            // Must run first, because it is what sets IsNormaToQuickTransfer and the label keys.
            TransferDirectionText = _NormalToQuickText;
            // Must be created before QueryTransferAmount runs, because the query reads its
            // CurrentAccount.
            AccountComprehensiveInfo = new QuickAccountComprehensiveInfoViewModel();

            QueryTransferAmount();
            //切换账号时, 重新查询可转账金额
            AccountComprehensiveInfo.AccountChanged += (o, e) =>
            {
                QueryTransferAmount();
            };
        }

        /// <summary>
        /// A handler for preview text input. It blocks any typed text that contains a character
        /// other than a digit, '.' or '-'. It also adjusts MaxLength from the text already in the
        /// box.
        /// </summary>
        public void IsAllowedInput(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex(@"[^0-9.-]+");
            e.Handled = regex.IsMatch(e.Text);

            var text = (e.OriginalSource as TextBox);
            if (text != null && !string.IsNullOrWhiteSpace(text.Text))
            {
                // With no decimal point yet, the limit is 15 characters.
                if (text.Text.Substring(text.Text.Length - 1) != ".")
                {
                    if (!text.Text.Contains("."))
                    {
                        text.MaxLength = 15;
                    }
                }
                else
                {
                    // When the text ends with '.', two more characters are allowed. For example,
                    // "12." has length 3, so MaxLength becomes 5 and "12.34" is the longest input.
                    // The limit stays in place while the dot remains.
                    text.MaxLength = text.Text.Length + 2;
                }
            }
        }

        /// <summary>
        /// Both flags are only reliable when every call runs on the same thread. The constructor
        /// and the AccountChanged handler start this method without awaiting it.
        /// </summary>
        bool _IsLoading { get; set; }  // 是否正在加载
        bool _QueryPending;  // A query was asked for while another was running
        // 查询可取资金
        async Task QueryTransferAmount()
        {
            // With no account selected, nothing is queried and AvailableFund keeps its current
            // value.
            if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
            {
                // A query started while another is running is remembered and run again once the
                // running one finishes, so the balance follows the latest account.
                if (_IsLoading) { _QueryPending = true; return; }  // 现在不让多线程调用, 查询完后再次查询
                _IsLoading = true;
                try
                {
                    string acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                    string acctNo = AccountComprehensiveInfo.CurrentAccount.Account;
                    CRetVal<List<SYTAVOAvailableFunds>> dataRsp = await CATSAdapter.CATSAwaitAdapter.QueryTransferAmount(acctType, acctNo);
                    if (dataRsp != null && dataRsp.retVal != null && dataRsp.retVal.Count > 0)
                    {
                        // The first entry with an empty ExtAcct supplies the balance and ends the
                        // loop. Each entry with a non-empty ExtAcct before it resets the value to
                        // "--". If no entry matches, the result is "--".
                        foreach (var item in dataRsp.retVal)
                        {
                            if (item.ExtAcct == string.Empty) //主账户资金
                            {
                                // Balance is shown with the "n2" format, which means two decimal
                                // places.
                                AvailableFund = new UIPrice(item.EnabledBalance.ToDouble(-1), 0, "n2");
                                break;
                            }
                            else
                            {
                                AvailableFund = new UIPrice(double.NaN) { NAString = "--" };
                            }
                        }
                    }
                    else
                    {
                        AvailableFund = new UIPrice(double.NaN) { NAString = "--" };
                    }
                }
                finally
                {
                    // The flag is cleared before the rerun starts, so the rerun is not itself
                    // marked as pending. Several requests made during one query lead to only one
                    // rerun.
                    _IsLoading = false;
                    if (_QueryPending)
                    {
                        _QueryPending = false;
                        QueryTransferAmount();
                    }
                }
            }
        }
    }
}
