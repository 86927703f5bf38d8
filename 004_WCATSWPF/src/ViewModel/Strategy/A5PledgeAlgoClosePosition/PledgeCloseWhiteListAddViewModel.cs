/*
 * Backs a form for adding a pledge-close whitelist entry: account type, account, symbol, and a
 * limit given either as a share count or as an amount. AddCommand first logs into the trade
 * account with the operator number and password. If the login fails, it shows the error message
 * and stops. If it succeeds, it subscribes order updates for that account, zeroes the limit of the
 * mode that was not chosen, and raises AddCompleted so the owner can act on the filled-in fields.
 * The account-type list is built in the constructor from A5OPR0 types.
 */
using System.Collections.Generic;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using System;
using System.Windows;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    public class PledgeCloseWhiteListAddViewModel : CloseableViewModel
    {
        private string _Account = string.Empty;
        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        private string _SymbolFull = string.Empty;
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

        private int _MaxSellQty;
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

        private int _MaxSellAmt;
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

        private bool _IsAmt;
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

        /// <summary>
        /// Quantity mode is the default, since IsAmt starts false.
        /// </summary>
        private bool _IsQty = true;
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
        /// Sent as UserID in the login parameters; the password goes to the login call as a
        /// separate argument.
        /// </summary>
        public string OperatorNo { get; set; } = string.Empty;
        public string OperatorPasswd { get; set; } = string.Empty;
        private List<PledgeCloseAcctTypeItems> _PledgeCloseAcctTypes;
        public List<PledgeCloseAcctTypeItems> PledgeCloseAcctTypes
        {
            get { return _PledgeCloseAcctTypes; }
            set
            {
                if (_PledgeCloseAcctTypes != value)
                {
                    _PledgeCloseAcctTypes = value;
                    OnPropertyChanged("PledgeCloseAcctTypes");
                }
            }
        }

        private string _SelectedPledgeCloseAcctType;
        public string SelectedPledgeCloseAcctType
        {
            get { return _SelectedPledgeCloseAcctType; }
            set
            {
                if (_SelectedPledgeCloseAcctType != value)
                {
                    _SelectedPledgeCloseAcctType = value;
                    OnPropertyChanged("SelectedPledgeCloseAcctType");
                }
            }
        }

        private ICommand _AddCommand;
        public ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    _AddCommand = new RelayCommand(
                        async (param) =>
                        {
                            // 创建策略下单登入参数
                            string loginParams = $"UserID={OperatorNo}|UserForceLogin=1";
                            
                            var ret = await CATSAccountInfoAdapter.TradeAcctLogin(SelectedPledgeCloseAcctType, Account, OperatorPasswd, loginParams);
                            if (ret.nRetCode != 0)
                            {
                                // The message box is shown through the application's dispatcher,
                                // and the command then returns without changing any limit or
                                // raising AddCompleted.
                                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FundAccountLoginFailed") + "：" + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                                }));
                                return;
                            }

                            //登入成功 只更新当前账户
                            if (ret.nRetCode == 0)
                            {
                                ModelAccount account = new ModelAccount() { AcctType = SelectedPledgeCloseAcctType, Account = Account };
                                // Builds a ModelAccount from the selected type and account and
                                // hands it to the credit-close order subscription.
                                GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(account);
                            }

                            // Only one limit is kept: amount mode clears the quantity and quantity
                            // mode clears the amount. If both flags are set, both limits end at
                            // zero.
                            if (IsAmt)
                                MaxSellQty = 0;
                            if (IsQty)
                                MaxSellAmt = 0;

                            // Raised only after a successful login, with the fields still holding
                            // the entry for the listener to read.
                            AddCompleted?.Invoke(this, new EventArgs());
                        },
                        (param) =>
                        {
                            // Add needs an account, a symbol, and a positive limit for the chosen
                            // mode. The account type is not checked here.
                            return !Account.TrimEnd().IsNullOrEmptyOrWhiteSpace()
                            && !SymbolFull.TrimEnd().IsNullOrEmptyOrWhiteSpace()
                            && ((IsQty && MaxSellQty > 0) || (IsAmt && MaxSellAmt > 0));
                        });
                }
                return _AddCommand;
            }
        }
        //当提交一个添加白名单的请求，就该把添加行为通知到外面
        public event EventHandler AddCompleted;

        public PledgeCloseWhiteListAddViewModel()
        {
            GetPledgeCloseAcctTypes();
        }
        /// <summary>
        /// Rebuilds the list on each call and keeps only A5OPR0 account types. Each entry shows its
        /// key followed by the description in brackets, so key X with description Y becomes X[Y].
        /// </summary>
        public void GetPledgeCloseAcctTypes()
        {
            PledgeCloseAcctTypes = new List<PledgeCloseAcctTypeItems>();
            foreach (var item in WHelper.GetAccountTypeDic().Where(x => CATSBizBase.IsA5OPR0Acct(x.Key)))
                PledgeCloseAcctTypes.Add(new PledgeCloseAcctTypeItems { accttype = item.Key, accttypeDesc = item.Key + "[" + item.Value + "]" });

        }
    }
}
