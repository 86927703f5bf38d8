/*
 * Represents one row of the pending-interest query result, for display and for starting a
 * repayment. The response constructor copies every field of a QueryCreditPendfareRspItem into
 * backing fields, and each property then raises PropertyChanged only on a real change. Stock_name
 * and Money_type are computed on each read, and IsCurrentEditable combines a flag with the
 * outstanding amount. CashInterstContent and SellSecuritiesContent each build a repayment request
 * view model prefilled from this row. They show it in a modal window that closes when the view
 * model raises RequestClose.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using System.Windows.Input;
using DordeRo;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 待还息查询
    /// </summary>
    public class PendFeeQueryRspListViewModel : BaseViewModel, ISelectableItem
    {
        /// <summary>
        /// 利息时间
        /// </summary>
        private string init_date = string.Empty;
        /// <summary>
        /// 待还息ID
        /// </summary>
        private string pendfare_id =  string.Empty;
        /// <summary>
        /// 分支机构
        /// </summary>
        private string branch_no =  string.Empty;
        /// <summary>
        /// 交易市场
        /// </summary>
        private string exchange_type =  string.Empty;
        /// <summary>
        /// 股票代码
        /// </summary>
        private string stock_code = string.Empty;

        /// <summary>
        /// 股票名称
        /// </summary>

        public string Stock_name
        {
            // The name is looked up from the stock code on every read and never stored. This
            // property has no setter and raises no change event of its own.
            get
            {
                return WHelper.GetCommodityName(this.stock_code);
            }
        }
        /// <summary>
        /// 客户代码
        /// </summary>
        private string client_id = string.Empty;

        /// <summary>
        /// 股东账户
        /// </summary>
        private string stock_account = string.Empty;
        /// <summary>
        /// 股票类型
        /// </summary>
        private string stock_type = string.Empty;
        /// <summary>
        /// 资金账号
        /// </summary>
        private string fund_account = string.Empty;
        /// <summary>
        /// 合约编号
        /// </summary>
        private string compact_id = string.Empty;
        /// <summary>
        /// 待还息类型
        /// </summary>
        private string pendfare_type =  string.Empty;
        /// <summary>
        /// 货币类型
        /// </summary>
        private string money_type =  string.Empty;
        /// <summary>
        /// 资金组
        /// </summary>
        private string cashgroup_no =  string.Empty;
        /// <summary>
        /// 总待息金额
        /// </summary>
        private string total_pend_fare =  string.Empty;
        /// <summary>
        /// 待还息金额
        /// </summary>
        private string pend_fare =  string.Empty;

        /// <summary>
        /// The parameterless constructor leaves every field at string.Empty.
        /// </summary>
        public PendFeeQueryRspListViewModel()
        {

        }
        /// <summary>
        /// Assigns the response fields to backing fields directly, so no PropertyChanged is raised
        /// for these initial values. rsp must not be null, or the first member access throws
        /// NullReferenceException. Null strings in rsp are stored as null and replace the empty
        /// defaults.
        /// </summary>
        public PendFeeQueryRspListViewModel(QueryCreditPendfareRspItem rsp)
        {
            this.init_date = rsp.init_date;
            this.pendfare_id = rsp.pendfare_id;
            this.branch_no = rsp.branch_no;
            this.exchange_type = rsp.exchange_type;
            this.stock_code = rsp.stock_code;
            this.client_id = rsp.client_id;
            this.stock_account = rsp.stock_account;
            this.stock_type = rsp.stock_type;
            this.fund_account = rsp.fund_account;
            this.compact_id = rsp.compact_id;
            this.pendfare_type = rsp.pendfare_type;
            this.money_type = rsp.money_type;
            this.cashgroup_no = rsp.cashgroup_no;
            this.total_pend_fare = rsp.total_pend_fare;
            this.pend_fare = rsp.pend_fare;
        }
        public string Init_date
        {
            get { return init_date; }
            set
            {
                if (init_date != value)
                {
                    init_date = value;
                    this.OnPropertyChanged("Init_date");
                }
            }
        }

        public string Pendfare_id
        {
            get { return pendfare_id; }
            set
            {
                if (pendfare_id != value)
                {
                    pendfare_id = value;
                    this.OnPropertyChanged("Pendfare_id");
                }
            }
        }

        /// <summary>
        /// Branch_no and Stock_type have private setters, so outside code can only read them. Their
        /// values come from the response constructor.
        /// </summary>
        public string Branch_no
        {
            get { return branch_no; }
            private set
            {
                if (branch_no != value)
                {
                    branch_no = value;
                    this.OnPropertyChanged("Branch_no");
                }
            }
        }

        public string Exchange_type
        {
            get { return exchange_type; }
            set
            {
                if (exchange_type != value)
                {
                    exchange_type = value;
                    this.OnPropertyChanged("Exchange_type");
                }
            }
        }

        public string Stock_code
        {
            get { return stock_code; }
            set
            {
                if (stock_code != value)
                {
                    stock_code = value;
                    this.OnPropertyChanged("Stock_code");
                }
            }
        }

        public string Client_id
        {
            get { return client_id; }
            set
            {
                if (client_id != value)
                {
                    client_id = value;
                    this.OnPropertyChanged("Client_id");
                }
            }
        }

        public string Stock_account
        {
            get { return stock_account; }
            set
            {
                if (stock_account != value)
                {
                    stock_account = value;
                    this.OnPropertyChanged("Stock_account");
                }
            }
        }

        public string Stock_type
        {
            get { return stock_type; }
            private set
            {
                if (stock_type != value)
                {
                    stock_type = value;
                    this.OnPropertyChanged("Stock_type");
                }
            }
        }

        public string Fund_account
        {
            get { return fund_account; }
            set
            {
                if (fund_account != value)
                {
                    fund_account = value;
                    this.OnPropertyChanged("Fund_account");
                }
            }
        }

        public string Compact_id
        {
            get { return compact_id; }
            set
            {
                if (compact_id != value)
                {
                    compact_id = value;
                    this.OnPropertyChanged("Compact_id");
                }
            }
        }

        public string Pendfare_type
        {
            get { return pendfare_type; }
            set
            {
                if (pendfare_type != value)
                {
                    pendfare_type = value;
                    this.OnPropertyChanged("Pendfare_type");
                }
            }
        }

        public string Money_type
        {
            get 
            {
                // The getter maps the stored code to a currency label: "1" gives 美元, "2" gives 港元,
                // and anything else, including empty or null, gives 人民币. Set this property with
                // the raw code, not the label. Assigning 美元 stores the text 美元, which the getter
                // then reads as 人民币.
                if (money_type == "1")
                    return "美元";
                else if (money_type == "2")
                    return "港元";
                return "人民币"; 
            }
            set
            {
                if (money_type != value)
                {
                    money_type = value;
                    this.OnPropertyChanged("Money_type");
                }
            }
        }

        public string Cashgroup_no
        {
            get { return cashgroup_no; }
            set
            {
                if (cashgroup_no != value)
                {
                    cashgroup_no = value;
                    this.OnPropertyChanged("Cashgroup_no");
                }
            }
        }

        /// <summary>
        /// Both amounts are kept as text. The repayment methods below convert Pend_fare to a double
        /// when they need a number.
        /// </summary>
        public string Total_pend_fare
        {
            get { return total_pend_fare; }
            set
            {
                if (total_pend_fare != value)
                {
                    total_pend_fare = value;
                    this.OnPropertyChanged("Total_pend_fare");
                }
            }
        }

        public string Pend_fare
        {
            get { return pend_fare; }
            set
            {
                if (pend_fare != value)
                {
                    pend_fare = value;
                    this.OnPropertyChanged("Pend_fare");
                }
            }
        }
        private bool isSelected = false;
        /// <summary>
        /// Selection state required by ISelectableItem. It starts false and notifies only on
        /// change.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }
        private bool isCurrentEditable = true;
        public bool IsCurrentEditable
        {
            // With the flag true, a Pend_fare of "85.2" makes the row editable and "0" does not.
            // With the flag false the row is locked whatever the amount.
            get
            {
                //当前记录可编辑 且 待付款>0时才能够被编辑
                return this.isCurrentEditable && (Pend_fare.ToDouble(-1) > 0);
            }

            set
            {
                // The setter notifies only when the flag itself changes. The getter's result can
                // still differ from the flag because of the amount test.
                if (isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    this.OnPropertyChanged("IsCurrentEditable");
                }
            }
        }

        #region 命令

        private ICommand _CashInterstClickCommand;
        private ICommand _SellSecuritiesClickCommand;

        /// <summary>
        /// 现金还息ICommand
        /// </summary>
        public ICommand CashInterstClickCommand
        {
            get
            {
                if (_CashInterstClickCommand == null)
                {
                    _CashInterstClickCommand = new RelayCommand(param => { }
                   );
                }

                return _CashInterstClickCommand;
            }
        }
        /// <summary>
        /// 卖券还息ICommand
        /// </summary>
        public ICommand SellSecuritiesClickCommand
        {
            get
            {
                if (_SellSecuritiesClickCommand == null)
                {
                    _SellSecuritiesClickCommand = new RelayCommand(param => { }
                   );
                }

                return _SellSecuritiesClickCommand;
            }
        }
        #endregion
        /// <summary>
        /// 现金还息
        /// </summary>
        public void CashInterstContent()
        {
            //待还息可编辑
            CashInterestRepaymentReqViewModel cashInterestRepaymentReqViewModel = new CashInterestRepaymentReqViewModel(true);

            // The compact id goes to both the dialog view model and its request, so the shown
            // value and the submitted request start out equal.
            cashInterestRepaymentReqViewModel.CompactId = this.Compact_id;
            cashInterestRepaymentReqViewModel.Req.CompactId = this.Compact_id;


            // PendfareIdStr is cleared, so the request carries no pending-item ids.
            cashInterestRepaymentReqViewModel.Req.PendfareIdStr = "";
            cashInterestRepaymentReqViewModel.SelectedPayType = CashInterestRepaymentReqViewModel._PayType_EachCompact;
            cashInterestRepaymentReqViewModel.InterestType = ResourcesHelper.GetResource("Res_ToBeDeducted", null);
            cashInterestRepaymentReqViewModel.TotalNeedPayBalance = Convert.ToDouble(this.Pend_fare);
            cashInterestRepaymentReqViewModel.Req.OccurBalance = Convert.ToDouble(this.Pend_fare);

            // The request's account is set to this row's fund account, and the request keeps its
            // existing account type.
            cashInterestRepaymentReqViewModel.Req.SetAccount(this.Fund_account, cashInterestRepaymentReqViewModel.Req.AcctType);
            //禁用下拉菜单
            cashInterestRepaymentReqViewModel.IsEnabled = false;
            cashInterestRepaymentReqViewModel.IsCompactIdReadonly = true;

            // This check runs after SetAccount and re-picks the pay type from Req.PayType. "1"
            // keeps each-compact, "0" switches to balance, and any other value leaves the
            // each-compact choice made above.
            if (cashInterestRepaymentReqViewModel.Req.PayType == "1")
            {
                cashInterestRepaymentReqViewModel.SelectedPayType = CashInterestRepaymentReqViewModel._PayType_EachCompact;
            }
            else if (cashInterestRepaymentReqViewModel.Req.PayType == "0")
            {
                cashInterestRepaymentReqViewModel.SelectedPayType = CashInterestRepaymentReqViewModel._PayType_Balance;
            }
            cashInterestRepaymentReqViewModel.Req.RePayTypeProp = "1";


            // The window is modal, owned by the main window and centered on it, with a fixed size
            // of 760 by 300.
            DefaultWindow defaultWindow = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_ToBeDeducted", null),
                Content = cashInterestRepaymentReqViewModel,
                Width = 760,
                Height = 300,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,

                Owner = Application.Current.MainWindow

            };
            // RequestClose is how the view model closes this window. The handler must be attached
            // before ShowDialog, because ShowDialog blocks until the window closes.
            cashInterestRepaymentReqViewModel.RequestClose += (o, e) =>
            {
                defaultWindow.Close();
            };
            // Control returns here only after the dialog has closed.
            defaultWindow.ShowDialog();

        }
        /// <summary>
        /// 卖券还息
        /// </summary>
        public void SellSecuritiesContent()
        {
            //待还息可编辑
            SellingSecuritiesToRepayInterestReqViewModel sellingSecuritiesToRepayInterestReqViewModel = new SellingSecuritiesToRepayInterestReqViewModel(true);

            // Unlike the cash path, only the request gets the compact id here. The dialog's
            // controls are not disabled or made read-only, and RePayTypeProp is not set.
            sellingSecuritiesToRepayInterestReqViewModel.Req.CompactId = this.Compact_id;
            sellingSecuritiesToRepayInterestReqViewModel.SelectedPayType = SellingSecuritiesToRepayInterestReqViewModel._PayType_EachCompact;
            sellingSecuritiesToRepayInterestReqViewModel.InterestType = ResourcesHelper.GetResource("Res_ToBeDeducted", null);
          
            sellingSecuritiesToRepayInterestReqViewModel.Req.SetAccount(this.Fund_account, sellingSecuritiesToRepayInterestReqViewModel.Req.AcctType);
   
            // The same amount rule applies as in the cash path: Pend_fare sets both totals, and
            // non-numeric text throws before the dialog opens.
            sellingSecuritiesToRepayInterestReqViewModel.TotalNeedPayBalance = Convert.ToDouble(this.Pend_fare);
            sellingSecuritiesToRepayInterestReqViewModel.Req.OccurBalance = Convert.ToDouble(this.Pend_fare);
            
            
            // The pay type is re-picked from Req.PayType after SetAccount, using the constants
            // declared on CashInterestRepaymentReqViewModel. Any other value keeps each-compact.
            if (sellingSecuritiesToRepayInterestReqViewModel.Req.PayType == "1")
            {
                sellingSecuritiesToRepayInterestReqViewModel.SelectedPayType = CashInterestRepaymentReqViewModel._PayType_EachCompact;
            }
            else if (sellingSecuritiesToRepayInterestReqViewModel.Req.PayType == "0")
            {
                sellingSecuritiesToRepayInterestReqViewModel.SelectedPayType = CashInterestRepaymentReqViewModel._PayType_Balance;
            }
            
            // The window is set up the same way as in the cash path and carries the same title
            // resource.
            DefaultWindow defaultWindow = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_ToBeDeducted", null),
                Content = sellingSecuritiesToRepayInterestReqViewModel,
                Width = 760,
                Height = 300,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                Owner = Application.Current.MainWindow

            };
            sellingSecuritiesToRepayInterestReqViewModel.RequestClose += (o, e) =>
            {
                defaultWindow.Close();
            };
            defaultWindow.ShowDialog();

        }

    }
}
