/*
 * Backs the dialog for adding a pledge-close whitelist entry: the account, the full symbol, and a
 * sell limit given either as a share count or as an amount. The bound properties raise change
 * notifications whenever the user's input changes their values. Running AddCommand logs the
 * account in under the stock-close account type, and shows an error and stops if that fails.
 * Otherwise it subscribes the account to order updates, clears the limit of the mode that was not
 * chosen and raises AddCompleted so a listener can read the filled-in values.
 */
using CATSBizManager_CSharp;
using CATSUpdateDll;
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    public class PledgeCloseWhiteListAddViewModel : CloseableViewModel
    {
        private string _Account = string.Empty;
        private string _SymbolFull = string.Empty;
        private int _MaxSellQty = 0;
        private int _MaxSellAmt = 0;
        private bool _IsAmt = false;
        /// <summary>
        /// Quantity mode is the default. IsAmt and IsQty are separate fields, and both are read
        /// when the command runs.
        /// </summary>
        private bool _IsQty = true;

        public string Account
        {
            get { return _Account; }
            set
            {
                // Notification fires only on an actual change, so setting the same value again
                // raises nothing.
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        public string SymbolFull
        {
            get { return _SymbolFull; }
            set
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    OnPropertyChanged("SymbolFull");
                }
            }
        }

        public int MaxSellQty
        {
            get { return _MaxSellQty; }
            set
            {
                if (_MaxSellQty != value)
                {
                    _MaxSellQty = value;
                    OnPropertyChanged("MaxSellQty");
                }
            }
        }

        public int MaxSellAmt
        {
            get { return _MaxSellAmt; }
            set
            {
                if (_MaxSellAmt != value)
                {
                    _MaxSellAmt = value;
                    OnPropertyChanged("MaxSellAmt");
                }
            }
        }

        public bool IsAmt
        {
            get { return _IsAmt; }
            set
            {
                if (_IsAmt != value)
                {
                    _IsAmt = value;
                    OnPropertyChanged("IsAmt");
                }
            }
        }

        public bool IsQty
        {
            get { return _IsQty; }
            set
            {
                if (_IsQty != value)
                {
                    _IsQty = value;
                    OnPropertyChanged("IsQty");
                }
            }
        }

        /// <summary>
        /// 添加白名单命令
        /// </summary>
        private ICommand _AddCommand;
        public ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    // The execute delegate is async, so the login runs without blocking the
                    // caller, and the remaining steps run only after the login result arrives.
                    _AddCommand = new RelayCommand(async (param) =>
                    {

                        //登录成功后订阅该账户的委托推送
                        CRetVal<CATSSubAcct> ret = await CATSAccountInfoAdapter.TradeAcctLogin(
                                    CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE, Account, "", "");
                        // A nonzero return code is a login failure; the message shows the returned
                        // error text, and no subscription is made and no event is raised.
                        if (ret.nRetCode != 0)
                        {
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_FundAccountLoginFailed")}：{ret.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
                            }));
                            return;
                        }
                        if (ret.nRetCode == 0)
                        {
                            ModelAccount newAcc = new ModelAccount
                            {
                                AcctType = CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE,
                                Account = Account
                            };

                            // The account model is built with the same close account type used for
                            // the login before the order-update subscription is created.
                            GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(newAcc);
                        }
                        // Only the chosen limit is kept. If both flags were true, both limits
                        // would be zeroed.
                        if (IsAmt)
                        {
                            MaxSellQty = 0;
                        }
                        if (IsQty)
                        {
                            MaxSellAmt = 0;
                        }
                        // Raised last, after the unused limit has been cleared, so handlers read a
                        // single nonzero limit in the normal case.
                        AddCompleted?.Invoke(this, new EventArgs());
                    },
                    (param) =>
                    {
                        // The button is enabled only when the account and symbol are not blank
                        // after trimming and the limit of the selected mode is positive.
                        if (!Account.TrimEnd().IsNullOrEmptyOrWhiteSpace() && !SymbolFull.TrimEnd().IsNullOrEmptyOrWhiteSpace()
                            && ((IsQty && MaxSellQty > 0) || (IsAmt && MaxSellAmt > 0)))
                        {
                            return true;
                        }
                        // In every other case the command stays disabled, including when the
                        // selected mode's limit is zero or negative.
                        return false;
                    });
                }
                return _AddCommand;
            }
        }

        /// <summary>
        /// 添加完成事件
        /// </summary>
        public event EventHandler AddCompleted;
    }
}
