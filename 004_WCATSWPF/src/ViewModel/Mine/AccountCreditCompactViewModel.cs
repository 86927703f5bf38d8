/*
 * Holds one credit contract row as bindable properties and opens the dialogs that act on that
 * contract. Setting Compact_type, Compact_status, Expire_status or Compact_source also recomputes
 * a matching description property, using lookup tables in WConst and resource strings. The
 * commands are created on first read and call methods that prefill request view models from the
 * contract's amounts and the inherited Account and AccountType, then show them as modal windows
 * owned by the main window. Extend confirms with the user, awaits an account login step, then
 * submits an extension request whose result is handled on the UI dispatcher. Compact_source should
 * be set after AccountType, because one of its descriptions reads AccountType at the moment
 * Compact_source changes.
 */
using System;
using CATSBizManager_CSharp;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.FinancingMargin;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// Account, AccountType and OnPropertyChanged are not declared here, so they are inherited.
    /// Every repayment and extension method passes Account and AccountType into the request it
    /// builds.
    /// </summary>
    public class AccountCreditCompactViewModel : AssetBaseInfo, IDoubleClickItem
    {
        private int _Open_date;
        /// <summary>
        /// 合约编码
        /// </summary>
        private string _Compact_id;
        /// <summary>
        /// 客户编码
        /// </summary>
        private string _Client_id;
        /// <summary>
        /// 资金账号
        /// </summary>
        private string _Fund_account;
        /// <summary>
        /// 币种
        /// </summary>
        private string _Money_type;
        /// <summary>
        /// 市场代码
        /// </summary>
        private string _Exchange_type;
        /// <summary>
        /// 股东代码
        /// </summary>
        private string _Stock_account;
        /// <summary>
        /// 证券代码
        /// </summary>
        private string _Stock_code;
        /// <summary>
        /// 融资比例
        /// </summary>
        private double _Crdt_ratio;
        /// <summary>
        /// 委托编号
        /// </summary>
        private int _Entrust_no;
        /// <summary>
        /// 委托价格
        /// </summary>
        private double _Entrust_price;
        /// <summary>
        /// 委托数量
        /// </summary>
        private double _Entrust_amount;
        /// <summary>
        /// 成交数量
        /// </summary>
        private double _Business_amount;
        /// <summary>
        /// 成交金额
        /// </summary>
        private double _Business_balance;
        /// <summary>
        /// 发生费用
        /// </summary>
        private double _Business_fare;
        /// <summary>
        /// 合约类型
        /// </summary>
        private string _Compact_type;
        /// <summary>
        /// Display text for _Compact_type. UpdateTypeDesc rewrites it each time Compact_type
        /// changes.
        /// </summary>
        private string _Compact_type_Desc;
        /// <summary>
        /// 合约状态
        /// </summary>
        private string _Compact_status;
        /// <summary>
        /// Display text for _Compact_status. UpdateStatusDesc rewrites it whenever Compact_status
        /// changes, and it holds the raw code when no mapping exists.
        /// </summary>
        private string _Compact_status_Desc;
        /// <summary>
        /// 实时合约金额
        /// </summary>
        private double _Real_compact_balance;
        /// <summary>
        /// 实时合约数量
        /// </summary>
        private double _Real_compact_amount;
        /// <summary>
        /// 实时合约费用
        /// </summary>
        private double _Real_compact_fare;
        /// <summary>
        /// 实时合约息费
        /// </summary>
        private double _Real_compact_interest;
        /// <summary>
        /// 已还利息
        /// </summary>
        private double _Repaid_interest;
        private double _Repaid_amount;
        private double _Repaid_balance;
        /// <summary>
        /// 合约息费
        /// </summary>
        private double _Compact_interest;
        /// <summary>
        /// 已用担保物权利金
        /// </summary>
        private double _Used_bail_balance;
        /// <summary>
        /// 息费年利率
        /// </summary>
        private double _Year_rate;
        /// <summary>
        /// 合约期限
        /// </summary>
        private int _Ret_end_date;
        /// <summary>
        /// 清算日期
        /// </summary>
        private int _Date_clear;
        /// <summary>
        /// 展期状态
        /// </summary>
        private string _Compact_Postpone_Status;

        /// <summary>
        /// 开仓日期
        /// </summary>
        public int Open_date
        {
            get => _Open_date;
            set
            {
                // The value is compared before it is assigned, so writing an unchanged value
                // raises no PropertyChanged. Every setter in this class uses the same guard, so
                // writing the same value again stays silent.
                if (_Open_date != value)
                {
                    _Open_date = value;
                    OnPropertyChanged(nameof(Open_date));
                }
            }
        }
        /// <summary>
        /// 合约编码
        /// </summary>
        public string Compact_id
        {
            get => _Compact_id;
            set
            {
                if (_Compact_id != value)
                {
                    _Compact_id = value;
                    OnPropertyChanged(nameof(Compact_id));
                }
            }
        }
        /// <summary>
        /// 客户编码
        /// </summary>
        public string Client_id
        {
            get => _Client_id;
            set
            {
                if (_Client_id != value)
                {
                    _Client_id = value;
                    OnPropertyChanged(nameof(Client_id));
                }
            }
        }
        /// <summary>
        /// 资金账号
        /// </summary>
        public string Fund_account
        {
            get => _Fund_account;
            set
            {
                if (_Fund_account != value)
                {
                    _Fund_account = value;
                    OnPropertyChanged(nameof(Fund_account));
                }
            }
        }
        /// <summary>
        /// 币种
        /// </summary>
        public string Money_type
        {
            get => _Money_type;
            set
            {
                if (_Money_type != value)
                {
                    _Money_type = value;
                    OnPropertyChanged(nameof(Money_type));
                }
            }
        }
        /// <summary>
        /// 市场代码
        /// </summary>
        public string Exchange_type
        {
            get => _Exchange_type;
            set
            {
                if (_Exchange_type != value)
                {
                    _Exchange_type = value;
                    OnPropertyChanged(nameof(Exchange_type));
                }
            }
        }
        /// <summary>
        /// 股东代码
        /// </summary>
        public string Stock_account
        {
            get => _Stock_account;
            set
            {
                if (_Stock_account != value)
                {
                    _Stock_account = value;
                    OnPropertyChanged(nameof(Stock_account));
                }
            }
        }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string Stock_code
        {
            get => _Stock_code;
            set
            {
                if (_Stock_code != value)
                {
                    _Stock_code = value;
                    OnPropertyChanged(nameof(Stock_code));
                }
            }
        }
        /// <summary>
        /// 融资比例
        /// </summary>
        public double Crdt_ratio
        {
            get => _Crdt_ratio;
            set
            {
                // For double properties such as this one, != treats NaN as unequal to itself, so
                // assigning NaN again still raises a notification.
                if (_Crdt_ratio != value)
                {
                    _Crdt_ratio = value;
                    OnPropertyChanged(nameof(Crdt_ratio));
                }
            }
        }
        /// <summary>
        /// 委托编号
        /// </summary>
        public int Entrust_no
        {
            get => _Entrust_no;
            set
            {
                if (_Entrust_no != value)
                {
                    _Entrust_no = value;
                    OnPropertyChanged(nameof(Entrust_no));
                }
            }
        }
        /// <summary>
        /// 委托价格
        /// </summary>
        public double Entrust_price
        {
            get => _Entrust_price;
            set
            {
                if (_Entrust_price != value)
                {
                    _Entrust_price = value;
                    OnPropertyChanged(nameof(Entrust_price));
                }
            }
        }
        /// <summary>
        /// 委托数量
        /// </summary>
        public double Entrust_amount
        {
            get => _Entrust_amount;
            set
            {
                if (_Entrust_amount != value)
                {
                    _Entrust_amount = value;
                    OnPropertyChanged(nameof(Entrust_amount));
                }
            }
        }
        /// <summary>
        /// 成交数量
        /// </summary>
        public double Business_amount
        {
            get => _Business_amount;
            set
            {
                if (_Business_amount != value)
                {
                    _Business_amount = value;
                    OnPropertyChanged(nameof(Business_amount));
                }
            }
        }
        /// <summary>
        /// 成交金额
        /// </summary>
        public double Business_balance
        {
            get => _Business_balance;
            set
            {
                if (_Business_balance != value)
                {
                    _Business_balance = value;
                    OnPropertyChanged(nameof(Business_balance));
                }
            }
        }
        /// <summary>
        /// 发生费用
        /// </summary>
        public double Business_fare
        {
            get => _Business_fare;
            set
            {
                if (_Business_fare != value)
                {
                    _Business_fare = value;
                    OnPropertyChanged(nameof(Business_fare));
                }
            }
        }
        /// <summary>
        /// 合约类型
        /// </summary>
        public string Compact_type
        {
            get => _Compact_type;
            set
            {
                if (_Compact_type != value)
                {
                    _Compact_type = value;
                    // This runs before OnPropertyChanged for Compact_type. The Compact_type_Desc
                    // notification therefore fires first, and a listener that reacts to
                    // Compact_type already sees the new description.
                    UpdateTypeDesc();
                    OnPropertyChanged(nameof(Compact_type));
                }
            }
        }
        /// <summary>
        /// This property is publicly settable, but any value written here is replaced the next time
        /// Compact_type changes.
        /// </summary>
        public string Compact_type_Desc
        {
            get => _Compact_type_Desc;
            set
            {
                if (_Compact_type_Desc != value)
                {
                    _Compact_type_Desc = value;
                    OnPropertyChanged(nameof(Compact_type_Desc));
                }
            }
        }
        /// <summary>
        /// 合约状态
        /// </summary>
        public string Compact_status
        {
            get => _Compact_status;
            set
            {
                if (_Compact_status != value)
                {
                    _Compact_status = value;
                    // The order matches Compact_type: the description is refreshed and announced
                    // before Compact_status itself.
                    UpdateStatusDesc();
                    OnPropertyChanged(nameof(Compact_status));
                }
            }
        }
        public string Compact_status_Desc
        {
            get => _Compact_status_Desc;
            set
            {
                if (_Compact_status_Desc != value)
                {
                    _Compact_status_Desc = value;
                    OnPropertyChanged(nameof(Compact_status_Desc));
                }
            }
        }

        /// <summary>
        /// 实时合约金额
        /// </summary>
        public double Real_compact_balance
        {
            get => _Real_compact_balance;
            set
            {
                if (_Real_compact_balance != value)
                {
                    _Real_compact_balance = value;
                    OnPropertyChanged(nameof(Real_compact_balance));
                }
            }
        }
        /// <summary>
        /// 实时合约数量
        /// </summary>
        public double Real_compact_amount
        {
            get => _Real_compact_amount;
            set
            {
                if (_Real_compact_amount != value)
                {
                    _Real_compact_amount = value;
                    OnPropertyChanged(nameof(Real_compact_amount));
                }
            }
        }
        /// <summary>
        /// 实时合约费用
        /// </summary>
        public double Real_compact_fare
        {
            get => _Real_compact_fare;
            set
            {
                if (_Real_compact_fare != value)
                {
                    _Real_compact_fare = value;
                    OnPropertyChanged(nameof(Real_compact_fare));
                }
            }
        }
        /// <summary>
        /// 实时合约息费
        /// </summary>
        public double Real_compact_interest
        {
            get => _Real_compact_interest;
            set
            {
                if (_Real_compact_interest != value)
                {
                    _Real_compact_interest = value;
                    OnPropertyChanged(nameof(Real_compact_interest));
                }
            }
        }
        /// <summary>
        /// 已还利息
        /// </summary>
        public double Repaid_interest
        {
            get => _Repaid_interest;
            set
            {
                if (_Repaid_interest != value)
                {
                    _Repaid_interest = value;
                    OnPropertyChanged(nameof(Repaid_interest));
                }
            }
        }
        /// <summary>
        /// 已还数量
        /// </summary>
        public double Repaid_amount
        {
            get => _Repaid_amount;
            set
            {
                if (_Repaid_amount != value)
                {
                    _Repaid_amount = value;
                    OnPropertyChanged(nameof(Repaid_amount));
                }
            }
        }
        public double Repaid_balance
        {
            get => _Repaid_balance;
            set
            {
                if (_Repaid_balance != value)
                {
                    _Repaid_balance = value;
                    OnPropertyChanged(nameof(Repaid_balance));
                }
            }
        }
        /// <summary>
        /// 合约息费
        /// </summary>
        public double Compact_interest
        {
            get => _Compact_interest;
            set
            {
                if (_Compact_interest != value)
                {
                    _Compact_interest = value;
                    OnPropertyChanged(nameof(Compact_interest));
                }
            }
        }
        /// <summary>
        /// 已用担保物权利金
        /// </summary>
        public double Used_bail_balance
        {
            get => _Used_bail_balance;
            set
            {
                if (_Used_bail_balance != value)
                {
                    _Used_bail_balance = value;
                    OnPropertyChanged(nameof(Used_bail_balance));
                }
            }
        }
        /// <summary>
        /// 息费年利率
        /// </summary>
        public double Year_rate
        {
            get => _Year_rate;
            set
            {
                if (_Year_rate != value)
                {
                    _Year_rate = value;
                    OnPropertyChanged(nameof(Year_rate));
                }
            }
        }
        /// <summary>
        /// 合约期限
        /// </summary>
        public int Ret_end_date
        {
            get => _Ret_end_date;
            set
            {
                if (_Ret_end_date != value)
                {
                    _Ret_end_date = value;
                    OnPropertyChanged(nameof(Ret_end_date));
                }
            }
        }
        /// <summary>
        /// 清算日期
        /// </summary>
        public int Date_clear
        {
            get => _Date_clear;
            set
            {
                if (_Date_clear != value)
                {
                    _Date_clear = value;
                    OnPropertyChanged(nameof(Date_clear));
                }
            }
        }
        /// <summary>
        /// 展期状态
        /// </summary>
        public string Compact_Postpone_Status
        {
            get => _Compact_Postpone_Status;
            set
            {
                if (_Compact_Postpone_Status != value)
                {
                    _Compact_Postpone_Status = value;
                    OnPropertyChanged(nameof(Compact_Postpone_Status));
                }
            }
        }

        /// <summary>
        /// 当前的产品代码
        /// </summary>
        public string FullSymbol
        {
            // The value is built on each read and never announced through PropertyChanged. For
            // example, Stock_code "123456" with Exchange_type "XX" gives "123456.XX". A code that
            // already holds a dot, or an empty Exchange_type, returns Stock_code unchanged, and an
            // empty or null Stock_code gives an empty string.
            get
            {
                if (string.IsNullOrEmpty(Stock_code)) return string.Empty;
                //外围交易所匹配到的合约代码是已经带后缀的
                if (!Stock_code.Contains(".") && !string.IsNullOrEmpty(Exchange_type)) return $"{Stock_code}.{Exchange_type}";
                else return Stock_code;
            }
        }

        private void UpdateStatusDesc()
        {

            // A status code found in AccountAgreeMarginStatusDic is mapped to a resource key, and
            // that key is resolved to text. A code not in the table is shown as it is, so an
            // unknown status still displays something.
            Compact_status_Desc = WConst.AccountAgreeMarginStatusDic.ContainsKey(Compact_status) ? ResourcesHelper.GetResource(WConst.AccountAgreeMarginStatusDic[Compact_status]) : Compact_status;
        }
        private void UpdateTypeDesc()
        {
            // Only "0" and "1" are looked up in AgreeMarginTypeDic. Every other value shows the
            // Res_OtherLiabilities text, including "2", and also null, since a null string falls
            // to default in a switch.
            switch (Compact_type)
            {
                case "1":
                case "0":
                    Compact_type_Desc = ResourcesHelper.GetResource(WConst.AgreeMarginTypeDic[Compact_type]);
                    break;
                default:
                    Compact_type_Desc = ResourcesHelper.GetResource("Res_OtherLiabilities");
                    break;
            }
        }

        public ICommand DoubleClickCommand
        {
            get
            {
                // The command is created on first read and cached, so every binding gets the same
                // instance; the command parameter is ignored. InterestClickCommand and
                // ExtendCommand follow the same lazy pattern.
                if (_DoubleClickCommand == null)
                {
                    _DoubleClickCommand = new Common.RelayCommand(param => RepayCompace());
                }
                return _DoubleClickCommand;
            }
        }

        public ICommand InterestClickCommand
        {
            get
            {
                if (_InterestClickCommand == null)
                {
                    _InterestClickCommand = new Common.RelayCommand(param => InterestContent());
                }
                return _InterestClickCommand;
            }
        }

        public ICommand ContractInterestClickCommand
        {
            get
            {
                if (_ContractInterestClickCommand == null)
                {
                    _ContractInterestClickCommand = new Common.RelayCommand(param => { });
                }
                return _ContractInterestClickCommand;
            }
        }

        /// <summary>
        /// Backing fields for the lazily created commands above. Each stays null until its property
        /// is first read.
        /// </summary>
        private ICommand _DoubleClickCommand;
        private ICommand _InterestClickCommand;
        private ICommand _ContractInterestClickCommand;

        /// <summary>
        /// Opens a modal repayment dialog that matches the contract type. Type "1" leads to share
        /// repayment, type "0" to cash repayment, and any other type does nothing. ShowDialog
        /// blocks this call until the dialog closes.
        /// </summary>
        public void RepayCompace()
        {
            if (Compact_type == "1")// 融券
            {
                var vm = new DirectStockRepayReqViewModel(true);
                vm.Req.Symbol = FullSymbol;
                vm.Req.CompactId = Compact_id;
                // The cast truncates toward zero, so a Real_compact_amount of 150.7 requests a
                // quantity of 150.
                vm.Req.Qty = (int)Real_compact_amount;
                vm.Req.SetAccount(Account, AccountType);

                // CashgroupProp is chosen from Compact_source. For accounts that
                // WHelper.IsSELREVEXCreditAcct accepts, the source code is copied unchanged. For
                // normal credit accounts, "0" becomes "1" and "1" becomes "2". In every other case
                // the request keeps whatever CashgroupProp it already had.
                if (WHelper.IsSELREVEXCreditAcct(AccountType))
                {
                    vm.Req.CashgroupProp = this.Compact_source;
                }
                else if (WHelper.IsNormalCreditAcct(AccountType))
                {
                    if (this.Compact_source == "0")
                        vm.Req.CashgroupProp = "1";
                    if (this.Compact_source == "1")
                        vm.Req.CashgroupProp = "2";
                }

                // The label follows the final CashgroupProp: "1" gives general and "2" gives
                // special. The stored value is the resource key itself, not looked-up text. For
                // example, a normal credit account with Compact_source "1" gets CashgroupProp "2"
                // and the Res_SpecialBusinessPosition key.
                if (vm.Req.CashgroupProp == "1")
                    vm.SelelctedCashGroupCn = "Res_GeneralBusinessPosition";
                else if (vm.Req.CashgroupProp == "2")
                    vm.SelelctedCashGroupCn = "Res_SpecialBusinessPosition";

                DefaultWindow window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_SharesRepayment"),
                    Content = vm,
                    Width = 400.0,
                    Height = 400.0,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                    Owner = Application.Current.MainWindow
                };
                // This is subscribed before ShowDialog because ShowDialog blocks. The view model
                // raises RequestClose to dismiss its own modal window.
                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                window.ShowDialog();
            }
            else if (Compact_type == "0")// 融资
            {
                CashRepaymentReqViewModel vm = new CashRepaymentReqViewModel(true);

                vm.Req.CompactId = this.Compact_id;
                // Preselects per-contract repayment, tied to this contract through Req.CompactId.
                vm.SelectedPayType = CashRepaymentReqViewModel._PayType_EachCompact;
                vm.Req.SetAccount(Account, AccountType);
                vm.Req.Symbol = FullSymbol;
                vm.RZCompactBalance = Real_compact_balance;
                vm.RZCompactFare = Real_compact_fare;
                vm.RZCompactInterest = Real_compact_interest;
                // The amount due is principal plus fee plus interest, for example 10000 + 5 + 12.5
                // = 10017.5. The same figure is copied into the request's OccurBalance.
                vm.TotalNeedPayBalance = Real_compact_balance + Real_compact_fare + Real_compact_interest;
                vm.Req.OccurBalance = vm.TotalNeedPayBalance;

                DefaultWindow window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_DirectRepayment"),
                    Content = vm,
                    Width = 760.0,
                    Height = 350.0,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                    Owner = Application.Current.MainWindow
                };
                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the modal interest repayment dialog for this contract. Contracts of type "2" owe
        /// principal plus interest and get an empty RePayTypeProp. All other types owe interest
        /// only and get RePayTypeProp "0".
        /// </summary>
        public void InterestContent()
        {
            var vm = new CashInterestRepaymentReqViewModel(true);
            vm.CompactId = this.Compact_id;
            vm.Req.CompactId = this.Compact_id;
            vm.SelectedPayType = CashInterestRepaymentReqViewModel._PayType_EachCompact;
            vm.Req.SetAccount(Account, AccountType);

            if (Compact_type == "2")//是其他负债合约
            {
                vm.Req.RePayTypeProp = string.Empty;
                vm.InterestType = ResourcesHelper.GetResource("Res_OtherLiabilities");
                // For example, Real_compact_balance 500 and Real_compact_interest 20 give 520; for
                // any other type only the 20 is due.
                vm.TotalNeedPayBalance = Real_compact_balance + Real_compact_interest;
            }
            else
            {
                vm.Req.RePayTypeProp = "0";
                vm.InterestType = ResourcesHelper.GetResource("Res_ContractInterest");
                vm.TotalNeedPayBalance = Real_compact_interest;
            }
            vm.Req.OccurBalance = vm.TotalNeedPayBalance;
            vm.IsEnabled = false;

            // This can override the earlier SelectedPayType based on the request's PayType. Null
            // or "0" gives the designated-contract key, "2" gives the sequential key, and any
            // other value keeps _PayType_EachCompact.
            if (vm.Req.PayType == "0" || vm.Req.PayType == null)
            {
                vm.SelectedPayType = "Res_DesignatedContractRepayment";
            }
            else if (vm.Req.PayType == "2")
            {
                vm.SelectedPayType = "Res_SequentialRepayment";
            }

            // The title is chosen by comparing the resolved InterestType text with the
            // Res_OtherLiabilities text, which matches for type "2" contracts.
            DefaultWindow window = new DefaultWindow
            {
                Title = vm.InterestType.Equals(ResourcesHelper.GetResource("Res_OtherLiabilities"))
                                ? ResourcesHelper.GetResource("Res_OtherLiabilities")
                                : ResourcesHelper.GetResource("Res_CashInterestRepayment"),
                Content = vm,
                Width = 760.0,
                Height = 300.0,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                Owner = Application.Current.MainWindow
            };
            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Follows the same flow as InterestContent, but for the dialog that sells securities to
        /// repay interest. It sets SelectPayTypeIndex to 1 instead of a pay-type key, and leaves
        /// RePayTypeProp and IsEnabled untouched.
        /// </summary>
        public void ContractInterestContent()
        {
            var vm = new SellingSecuritiesToRepayInterestReqViewModel(true);
            vm.Req.CompactId = this.Compact_id;
            vm.SelectPayTypeIndex = 1;
            vm.Req.SetAccount(Account, AccountType);

            if (Compact_type == "2")//是其他负债合约
            {
                vm.InterestType = ResourcesHelper.GetResource("Res_OtherLiabilities");
                // As in InterestContent, type "2" owes Real_compact_balance +
                // Real_compact_interest, and other types owe only the interest.
                vm.TotalNeedPayBalance = Real_compact_balance + Real_compact_interest;
            }
            else
            {
                vm.InterestType = ResourcesHelper.GetResource("Res_ContractInterest");
                vm.TotalNeedPayBalance = Real_compact_interest;
            }
            vm.Req.OccurBalance = vm.TotalNeedPayBalance;

            DefaultWindow window = new DefaultWindow
            {
                Title = vm.InterestType.Equals(ResourcesHelper.GetResource("Res_OtherLiabilities"))
                                ? ResourcesHelper.GetResource("Res_OtherLiabilities")
                                : ResourcesHelper.GetResource("Res_SellingSecuritiesToRepayInterest"),
                Content = vm,
                Width = 760.0,
                Height = 300.0,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                Owner = Application.Current.MainWindow
            };
            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        private ICommand _ExtendCommand;
        public ICommand ExtendCommand
        {
            get
            {
                if (_ExtendCommand == null)
                {
                    // Extend returns to the command at its first await, so the command finishes
                    // before the extension request is sent.
                    _ExtendCommand = new Common.RelayCommand(param => Extend());
                }
                return _ExtendCommand;
            }
        }

        /// <summary>
        /// Asks for confirmation naming the contract id; declining does nothing. It then awaits
        /// AutoTranslateFastAcctToHSAndLogin for AccountType and Account. Only on return code 0
        /// does it call CompactApplyReg with the two strings from retVal, the Compact_id and "1". A
        /// non-zero code from either step is logged at Error level and shown in a message box.
        /// </summary>
        public async void Extend()
        {
            if (MessageBoxUtils.WPFMessageBox.YesNo($"是否对合约{this.Compact_id}展期？"))
            {
                CRetVal<Tuple<string, string>> ret = await WCATSWPF.ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(AccountType, Account);
                if (ret.nRetCode == 0)
                {
                    CATSBizManager.GetInstance().GetCatsTrdManager().CompactApplyReg(ret.retVal.Item1, ret.retVal.Item2, Compact_id, "1",
                    cRet =>
                    {
                        // The CompactApplyReg result is handled through
                        // Application.Current.Dispatcher.BeginInvoke, so its message boxes and log
                        // entries are made on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            if (cRet.nRetCode == 0)
                                MessageBoxUtils.WPFMessageBox.Show($"合约{this.Compact_id}展期提交成功", ResourcesHelper.GetResource("Res_Remind"));
                            else
                            {
                                WHelper.AppendEventLog(LogLevel.Error, $"CompactApplyReg ret error code [{cRet.nRetCode}] : {cRet.sErrorMsg}");
                                MessageBoxUtils.WPFMessageBox.Show($"[{cRet.nRetCode}] {cRet.sErrorMsg}", true);
                            }
                        }));
                    });
                }
                else
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"CompactApplyReg ret error code [{ret.nRetCode}] : {ret.sErrorMsg}");
                    MessageBoxUtils.WPFMessageBox.Show($"[{ret.nRetCode}] {ret.sErrorMsg}", true);
                }
            }
        }

        private string _Expire_status = string.Empty;
        /// <summary>
        /// 到期状态
        /// </summary>
        public string Expire_status
        {
            get
            {
                return _Expire_status;
            }
            set
            {
                if (_Expire_status != value)
                {
                    _Expire_status = value;
                    // Expire_Desc is refreshed before Expire_status is announced, as with the
                    // other code and description pairs.
                    UpdateExpireDesc();
                    OnPropertyChanged(nameof(Expire_status));
                }
            }
        }

        private string _Expire_Desc = string.Empty;
        /// <summary>
        /// 到期状态描述
        /// </summary>
        public string Expire_Desc
        {
            get
            {
                return _Expire_Desc;
            }
            set
            {
                if (_Expire_Desc != value)
                {
                    _Expire_Desc = value;
                    OnPropertyChanged(nameof(Expire_Desc));
                }
            }
        }
        private void UpdateExpireDesc()
        {
            // Only a known key updates Expire_Desc. An unknown status leaves the previous
            // description in place, so moving from a mapped key to an unmapped one keeps the old
            // text. Unlike the type and status descriptions, the dictionary value is used
            // directly, without a resource lookup.
            if (WConst.ExpireTypeDic.ContainsKey(Expire_status))
            {
                Expire_Desc = WConst.ExpireTypeDic[Expire_status];
            }
        }


        private string _Compact_source = string.Empty;
        /// <summary>
        /// 头寸来源
        /// </summary>
        public string Compact_source
        {
            get
            {
                return _Compact_source;
            }
            set
            {
                if (_Compact_source != value)
                {
                    _Compact_source = value;
                    // Both descriptions are recomputed before Compact_source is announced.
                    // UpdateCompactSourceDesc1 reads AccountType at this moment, so AccountType
                    // must be assigned first, or that description reflects the earlier account
                    // type.
                    UpdateCompactSourceDesc();
                    UpdateCompactSourceDesc1();
                    OnPropertyChanged(nameof(Compact_source));
                }
            }
        }

        private string _Compact_source_desc = string.Empty;
        public string Compact_source_desc
        {
            get
            {
                return _Compact_source_desc;
            }
            set
            {
                if (_Compact_source_desc != value)
                {
                    _Compact_source_desc = value;
                    OnPropertyChanged(nameof(Compact_source_desc));
                }
            }
        }

        private void UpdateCompactSourceDesc()
        {
            // This is a direct lookup in CompactSourceDic; a missing key leaves
            // Compact_source_desc unchanged.
            if (WConst.CompactSourceDic.ContainsKey(Compact_source))
            {
                Compact_source_desc = WConst.CompactSourceDic[Compact_source];
            }
        }

        private string _Compact_source_desc1 = string.Empty;
        public string Compact_source_desc1
        {
            get
            {
                return _Compact_source_desc1;
            }
            set
            {
                if (_Compact_source_desc1 != value)
                {
                    _Compact_source_desc1 = value;
                    OnPropertyChanged(nameof(Compact_source_desc1));
                }
            }
        }

        /// <summary>
        /// For accounts that IsSELREVEXCreditAcct accepts, the source code is shifted down by one
        /// before the lookup: "1" becomes "0", "2" becomes "1", and other codes pass through. For
        /// example, source "2" on such an account shows CompactSourceDic["1"], while on another
        /// account type it shows CompactSourceDic["2"]. An unmapped key leaves Compact_source_desc1
        /// as it was.
        /// </summary>
        private void UpdateCompactSourceDesc1()
        {
            string key = Compact_source;
            if (WHelper.IsSELREVEXCreditAcct(AccountType))
            {
                if (key == "1") key = "0";
                else if (key == "2") key = "1";
            }
            if (WConst.CompactSourceDic.ContainsKey(key))
            {
                Compact_source_desc1 = WConst.CompactSourceDic[key];
            }
        }

        private string _ExtAcct = string.Empty;
        /// <summary>
        /// A plain bindable value; nothing in this class reads it.
        /// </summary>
        public string ExtAcct
        {
            get
            {
                return _ExtAcct;
            }
            set
            {
                if (_ExtAcct != value)
                {
                    _ExtAcct = value;
                    OnPropertyChanged(nameof(ExtAcct));
                }
            }
        }

    }
}
