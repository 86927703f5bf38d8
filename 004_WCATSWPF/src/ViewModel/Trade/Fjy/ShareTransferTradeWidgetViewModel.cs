/*
 * Drives a share-transfer form: the user picks a direction, enters a symbol and a quantity, and
 * the transfer command validates them, sends one request through the awaitable CATS adapter and
 * reports the outcome. The direction flag decides both the direction code and which of the two
 * quantity fields is sent. While a request is in flight, IsSubmitting disables the command through
 * its can-execute check. It is cleared about a second after the result message is queued. The
 * reset command clears the symbol and both quantities.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.Fjy
{

    public class ShareTransferTradeWidgetViewModel : FjyTradeWidgetViewModel
    {

        public ShareTransferTradeWidgetViewModel()
        {
            this.DisplayName = ResourcesHelper.GetResource("Res_ShareTransfer");

        }

        /// <summary>
        /// Defaults to the transfer-in direction, and this flag alone decides the direction in
        /// TransferCommand.
        /// </summary>
        private bool _IsTransferTo = true;
        public bool IsTransferTo
        {
            get => _IsTransferTo;
            set
            {
                if (_IsTransferTo != value)
                {
                    _IsTransferTo = value;
                    OnPropertyChanged(nameof(IsTransferTo));
                }
            }
        }

        /// <summary>
        /// Not read by TransferCommand, which decides the direction from IsTransferTo alone.
        /// </summary>
        private bool _IsTransferOut = false;
        public bool IsTransferOut
        {
            get => _IsTransferOut;
            set
            {
                if (_IsTransferOut != value)
                {
                    _IsTransferOut = value;
                    OnPropertyChanged(nameof(IsTransferOut));
                }
            }
        }

        /// <summary>
        /// Sent only when IsTransferTo is true and must be above zero, so a value of 0 or less
        /// stops the command with a reminder.
        /// </summary>
        private double _QuantityTransferredIn = 0;
        public double QuantityTransferredIn
        {
            get => _QuantityTransferredIn;
            set
            {
                if (_QuantityTransferredIn != value)
                {
                    _QuantityTransferredIn = value;
                    OnPropertyChanged(nameof(QuantityTransferredIn));
                }
            }
        }


        private double _QuantityTransferredOut = 0;
        public double QuantityTransferredOut
        {
            get => _QuantityTransferredOut;
            set
            {
                if (_QuantityTransferredOut != value)
                {
                    _QuantityTransferredOut = value;
                    OnPropertyChanged(nameof(QuantityTransferredOut));
                }
            }
        }


        private ICommand _ResetCommand;
        public ICommand ResetCommand
        {
            get
            {
                // Created on first read and cached, so bindings always get the same command
                // instance.
                return _ResetCommand
                ?? (_ResetCommand = new RelayCommand(param =>
                {
                    Reset();
                }));
            }
        }

        /// <summary>
        /// Only the symbol and the two quantities go back to their defaults; the direction and
        /// IsTransferredSuccess stay as they are.
        /// </summary>
        private void Reset()
        {
            Order.Symbol = string.Empty;
            QuantityTransferredIn = 0;
            QuantityTransferredOut = 0;
        }


        /// <summary>
        /// Set to true after a zero return code, and nothing in this class sets it back to false,
        /// Reset included.
        /// </summary>
        private bool _IsTransferredSuccess = false;
        public bool IsTransferredSuccess
        {
            get => _IsTransferredSuccess;
            set
            {
                if (_IsTransferredSuccess != value)
                {
                    _IsTransferredSuccess = value;
                    OnPropertyChanged(nameof(IsTransferredSuccess));
                }
            }
        }

        private bool _IsSubmitting = false;
        public bool IsSubmitting
        {
            get => _IsSubmitting;
            set
            {
                if (_IsSubmitting != value)
                {
                    _IsSubmitting = value;

                    OnPropertyChanged(nameof(IsSubmitting));

                    // Queued on the UI dispatcher because the setter can run off the UI thread,
                    // since the command clears it from a Task continuation. Requerying makes WPF
                    // re-evaluate TransferCommand's !IsSubmitting check, so the button enables or
                    // disables.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }


        private ICommand _TransferCommand;
        public ICommand TransferCommand
        {
            get
            {
                return _TransferCommand
                ?? (_TransferCommand = new RelayCommand(async param =>
                {
                    // With no current account the command does nothing and shows no message.
                    if (base.AccountComprehensiveInfo.CurrentAccount != null)
                    {
                        string fundPwd = String.Empty;

                        // Fetches the stored fund password for the selected sub-account through
                        // the out parameter, and the returned value goes into the request as is.
                        CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccFundPwd(
                            CATSBizManager.GetInstance().GetCatsAcct(),
                            AccountComprehensiveInfo.CurrentAccount.AcctType,
                            AccountComprehensiveInfo.CurrentAccount.Account,
                            out fundPwd);

                        string msg = String.Empty;
                        // The direction code is "0" for transfer-in and "1" for transfer-out, and
                        // the quantity for that direction is sent as text; for example,
                        // IsTransferTo = false with QuantityTransferredOut = 500 sends "1" and
                        // "500".
                        var req = new ShareTransferFieldReq
                        {
                            acct = AccountComprehensiveInfo.CurrentAccount.Account,
                            acctType = AccountComprehensiveInfo.CurrentAccount.AcctType,
                            password = fundPwd,
                            symbol = Order.Symbol,
                            transDirection = IsTransferTo ? "0" : "1",
                            qty = IsTransferTo ? QuantityTransferredIn.ToString() : QuantityTransferredOut.ToString(),
                        };
                        // These checks run after the request is built but before IsSubmitting is
                        // set, so rejected input leaves the command enabled.
                        if (Order.Symbol.IsNullOrEmptyOrWhiteSpace())
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_StockCodeCannotBeEmpty"), ResourcesHelper.GetResource("Res_Remind"));
                            return;
                        }
                        if (IsTransferTo && QuantityTransferredIn <= 0)
                        {
                            WPFMessageBox.Show("转入数量必须大于0", ResourcesHelper.GetResource("Res_Remind"));
                            return;
                        }
                        if (!IsTransferTo && QuantityTransferredOut <= 0)
                        {
                            WPFMessageBox.Show("转出数量必须大于0", ResourcesHelper.GetResource("Res_Remind"));
                            return;
                        }
                        IsSubmitting = true;
                        // The awaited call returns a code and an error text, and a non-zero code
                        // is shown with its text; for example, code 12 with text x becomes the
                        // error prefix followed by ":12_x".
                        CRetVal<string> retVal = await CATSAdapter.CATSAwaitAdapter.ShareTransfer(req);
                        if (retVal.nRetCode != 0)
                        {
                            msg = $"{Ui.Res_ShareTransferError}:{retVal.nRetCode}_{retVal.sErrorMsg}";
                        }
                        else
                        {
                            IsTransferredSuccess = true;
                            msg = Ui.Res_ShareTransferCompletedSuccessfully;
                        }
                        // The prompt is shown through the dispatcher so it runs on the UI thread,
                        // whatever thread the await resumed on.
                        await Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            ShowPropmtMsg(msg);
                        });

                        if(IsSubmitting)
                        {
                            // Waits about a second, then clears IsSubmitting on the UI thread, so
                            // the command stays disabled briefly after the result appears.
                            await Task.Delay(1000).ContinueWith(x => 
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                IsSubmitting = false;
                            }));
                        }
                    }
                }, param => !IsSubmitting));
            }
        }


    }
}
