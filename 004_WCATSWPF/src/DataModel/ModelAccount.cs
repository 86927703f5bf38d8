/*
 * Represents one trading sub-account as a bindable WPF item: its identity, login and authorization
 * flags, remark, product and teller fields, with each setter raising change notifications. Setters
 * chain derived state: IsLogined and IsAuthorized recompute IsAccountValide through IsValide,
 * Remark resets EditingRemark, and SPCashStatus recomputes IsSPCashAccount. Lazily built commands
 * drive the login panel, remark editing, risk settings, password change, logout and removal
 * through CATSAccountInfoAdapter and the CATSBizManager account manager. DoLogin picks a path by
 * account type, and its error branches lead through contact and verification dialogs to LoginDone.
 * A global setting event keeps the remark display flag current.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.DataModel
{
    /// <summary>
    /// The setters rely on OnPropertyChanged and UpdateProperty from the base type or its helpers.
    /// IsSelected and IsCurrentEditable near the end of the class serve the ISelectableItem
    /// contract. Most state here is read by bindings and by the command predicates, so a property
    /// that changes without a notification leaves the view stale until something else triggers a
    /// requery.
    /// </summary>
    public class ModelAccount : BindableBase, ISelectableItem
    {
        private string _Branch;   // 分行
        private bool _IsLogined;     // 是否已登录
        private bool _IsAuthorized;  // 是否已经授权给当前登录的顾问
        private bool _IsAccountValide;  // 是否账户有效
        private bool _IsSPCashAccount;  // [Ext field]是否是新股账户
        private string _Remark;      // 备注
        private string _EditingRemark;   // 正在编辑中的备注
        /// <summary>
        /// Starts as an empty string rather than null, so the whitespace and length checks in
        /// EnterCommand, LoginCommand and DoLogin see "no password" until the user types one.
        /// </summary>
        private string _password = string.Empty;  // 用于登陆，无其他特殊含义
        private string _ProductId = string.Empty;  // 产品代码
        private string _ProductName = string.Empty; // 产品名称
        private string _SPCashStatus = string.Empty;
        /// <summary>
        /// Defaults to true for every new instance, including clones, because Clone does not copy
        /// it.
        /// </summary>
        private bool _BindWithCatsAcct = true;

        /// <summary>
        /// Backs IsShowLogin, whose setter refuses to open the login panel for an account that is
        /// already logged in.
        /// </summary>
        private bool _IsShowLogin = false;
        private bool _IsA5OPRAcct = false;  // 是否是登录A5操作员账户
        private bool _IsZYA8StockAcct = false;  // 是否A8股票账户
        private bool _IsZYA80BStockAcct = false;  // 是否A80B股票账户
        private bool _ZYA8StockRelogin = false;     // 是否重新登录A8股票账户
        private bool _IsZYA8FutureAcct = false;       // 是否A8期货账户
        private bool _ZYA8FutureRelogin = false;     // 是否重新登录A8期货账户
        private string _TellerAccount;    // 账户登录时指定的操作员
        /// <summary>
        /// Suffix for the configuration key under which the ZYA8 future login stores its teller.
        /// For AcctType "F" and Account "88" the key is "F_88_FutureAcct", which keeps it apart
        /// from the plain "F_88" key that the other teller logins write.
        /// </summary>
        public const string FutureAcctKey = "FutureAcct";

        private bool _IsDisplayAcctRemark;
        /// <summary>
        /// Holds the exact delegate instance passed to GlobalEventCenter.RegisterSettingEvent, so
        /// the same handler object stays reachable through this field for as long as the account
        /// object lives.
        /// </summary>
        private EventHandler _SettingChangedHandler;

        public ModelAccount()
        {
            ConcurrentDictionary<string, string> systemParam = GlobalHelper.GetInstance().GlobalSystemParam;
            // The flag is true only when the system parameter exists and equals exactly "1". A
            // missing key gives false, and so does any other value such as "0", "true" or " 1".
            IsDisplayAcctRemark = systemParam.ContainsKey(SettingConst.Display_Acct_Remark) ? (systemParam[SettingConst.Display_Acct_Remark] == "1" ? true : false) : false;
            _SettingChangedHandler = new EventHandler(SettingChangedHandler);
            // Registration happens in every constructor call, including the one that Clone makes,
            // so each copy follows later setting changes on its own.
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
        }

        /// <summary>
        /// Runs on each global setting event and repeats the constructor's lookup against the
        /// current parameters, ignoring sender and args. UpdateProperty then notifies bindings of
        /// IsDisplayAcctRemark when the value flips.
        /// </summary>
        private void SettingChangedHandler(object sender, EventArgs args)
        {
            ConcurrentDictionary<string, string> systemParam = GlobalHelper.GetInstance().GlobalSystemParam;
            IsDisplayAcctRemark = systemParam.ContainsKey(SettingConst.Display_Acct_Remark) ? (systemParam[SettingConst.Display_Acct_Remark] == "1" ? true : false) : false;
        }

        /// <summary>
        /// Copies identity, branch, remark, login flag, product id and SPCash status into a new
        /// instance. Password, IsAuthorized, ProductName, TellerAccount and the A5OPR and ZYA8
        /// flags keep their defaults. The initializer runs through the setters in the order
        /// written. Remark therefore also fills EditingRemark, SPCashStatus recomputes
        /// IsSPCashAccount, and IsLogined recomputes IsAccountValide with Account and AcctType
        /// already set. The new object also registers its own setting handler in its constructor.
        /// </summary>
        public ModelAccount Clone()
        {
            return new ModelAccount
            {
                Account = this.Account,
                AccountName = this.AccountName,
                AcctType = this.AcctType,
                AcctTypeName = this.AcctTypeName,
                Branch = this.Branch,
                Remark = this.Remark,
                IsLogined = this.IsLogined,
                ProductId = this.ProductId,
                SPCashStatus = this.SPCashStatus
            };
        }

        /// <summary>
        /// 账号
        /// </summary>
        public string Account { get; set; }
        /// <summary>
        /// 账号 (the name the local API service reads it under)
        /// </summary>
        public string Acct => Account;
        /// <summary>
        /// Whether the account is a credit (margin) account.
        /// </summary>
        public bool isCreditAccount => CATSBizBase.IsCreditAcct(AcctType);
        /// <summary>
        /// 账户名称
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// 账号类型
        /// </summary>
        public string AcctType { get; set; }
        /// <summary>
        /// 账号类型名
        /// </summary>
        public string AcctTypeName { get; set; }
        /// <summary>
        /// 外围账号
        /// </summary>
        public string ExtAcct { get; set; }
        /// <summary>
        /// 账户的组名（常规业务，期货业务，期权业务、股转系统业务等，用于分组）
        /// </summary>
        public string GroupTypeName
        {
            // Checks the CATSBizBase type predicates in a fixed order and returns on the first
            // match, so stock and credit accounts share one group. Most results use the same
            // "Res_" form that this class passes to ResourcesHelper.GetResource elsewhere, while
            // "HTSSWAP" and "CSICR" are plain strings. A type that matches none of the predicates
            // gives an empty string.
            get
            {
                if (CATSBizBase.IsStockAcct(AcctType) || CATSBizBase.IsCreditAcct(AcctType))
                {
                    return "Res_StocksAccount";
                }
                else if (CATSBizBase.IsFutureAcct(AcctType))
                {
                    return "Res_FuturesAccount";
                }
                else if (CATSBizBase.IsOptionAcct(AcctType))
                {
                    return "Res_OptionsAccount";
                }
                else if (CATSBizBase.IsEQDAcct(AcctType) || CATSBizBase.IsEQDAcctSpecial(AcctType))
                {
                    return "Res_EqdAccount";
                }
                else if (CATSBizBase.IsSWAPAcct(AcctType))
                {
                    return "HTSSWAP";
                }
                else if (CATSBizBase.IsYLGESSAcct(AcctType))
                {
                    return "Res_YlgessAccount";
                }
                else if (CATSBizBase.IsCSICRAcct(AcctType))
                {
                    return "CSICR";
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// 账号对应的分行
        /// </summary>
        public string Branch
        {
            get { return _Branch; }
            set
            {
                // Assigns and notifies only when the value differs by string equality, so writing
                // the same branch again raises no PropertyChanged. Most of the hand-written
                // setters below follow this pattern.
                if (_Branch != value)
                {
                    _Branch = value;
                    OnPropertyChanged("Branch");
                }
            }
        }
        /// <summary>
        /// 登陆密码
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                // LoginCommand hands this value to DoLogin. EnterCommand and LoginCommand's
                // CanExecute check that it is non-blank before focus moves on or the Login button
                // enables.
                if (_password != value)
                {
                    _password = value;
                    OnPropertyChanged("Password");
                }
            }
        }
        // 是否已登录
        public bool IsLogined
        {
            get { return _IsLogined; }
            set
            {
                if (_IsLogined != value)
                {
                    _IsLogined = value;
                    OnPropertyChanged("IsLogined");

                    // Closing the login panel comes after _IsLogined is updated. IsShowLogin
                    // always accepts false, so the panel closes on success whatever its current
                    // state.
                    if (_IsLogined)
                    {
                        IsShowLogin = false;
                    }

                    // Validity is recomputed on both transitions. For a non-consultant user,
                    // changing IsLogined from false to true makes IsAccountValide true, and
                    // logging out makes it false again.
                    IsAccountValide = IsValide();
                }
            }
        }
        // 是否已经授权给当前登录的顾问
        public bool IsAuthorized
        {
            get { return _IsAuthorized; }
            set
            {
                if (_IsAuthorized != value)
                {
                    _IsAuthorized = value;
                    OnPropertyChanged("IsAuthorized");
                    // Changing authorization affects validity only when the current user is a
                    // consultant and this is not the consultant's own login account. In every
                    // other case IsValide ignores IsAuthorized.
                    IsAccountValide = IsValide();
                }
            }
        }
        // 账户是否已经验证
        public bool IsAccountValide
        {
            get { return _IsAccountValide; }
            set
            {
                // The setter is public, but in this class the value is only written from
                // IsValide's result. SetRiskCommand gates on it, and DoLogin uses it to collect
                // EQD accounts that are not yet valid.
                if (_IsAccountValide != value)
                {
                    _IsAccountValide = value;
                    OnPropertyChanged("IsAccountValide");
                }
            }
        }
        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProductId
        {
            get { return _ProductId; }
            set
            {
                if (_ProductId != value)
                {
                    _ProductId = value;
                    OnPropertyChanged("ProductId");
                }
            }
        }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            get { return _ProductName; }
            set
            {
                if (_ProductName != value)
                {
                    _ProductName = value;
                    OnPropertyChanged("ProductName");
                }
            }
        }

        /// <summary>
        /// 是否是新股账户状态
        /// 0：未开通，1：已开通
        /// </summary>
        public string SPCashStatus
        {
            get { return _SPCashStatus; }
            set
            {
                if (_SPCashStatus != value)
                {
                    _SPCashStatus = value;
                    OnPropertyChanged("SPCashStatus");

                    // Only the exact status "1" makes the account an SPCash account. Empty, "0" or
                    // any other text gives false, and the derived flag raises its own notification
                    // when it changes.
                    IsSPCashAccount = IsSPCash(_SPCashStatus);
                }
            }
        }
        /// <summary>
        /// 是否是新股账户
        /// </summary>
        public bool IsSPCashAccount
        {
            get { return _IsSPCashAccount; }
            set
            {
                if (_IsSPCashAccount != value)
                {
                    _IsSPCashAccount = value;
                    OnPropertyChanged("IsSPCashAccount");
                }
            }
        }
        /// <summary>
        /// 是否是直杰账户
        /// </summary>
        public bool BindWithCatsAcct
        {
            get { return _BindWithCatsAcct; }
            set
            {
                if (_BindWithCatsAcct != value)
                {
                    _BindWithCatsAcct = value;
                    OnPropertyChanged("BindWithCatsAcct");
                }
            }
        }
        /// <summary>
        /// 账户记录
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set
            {
                if (_Remark != value)
                {
                    _Remark = value;
                    OnPropertyChanged("Remark");

                    // Any change to Remark overwrites EditingRemark, so an unsaved edit is
                    // discarded whenever Remark changes. That includes the assignment made in a
                    // successful remark-update callback.
                    EditingRemark = value;
                }
            }
        }
        // 编辑中的备注
        public string EditingRemark
        {
            get { return _EditingRemark; }
            set
            {
                if (_EditingRemark != value)
                {
                    _EditingRemark = value;
                    OnPropertyChanged("EditingRemark");
                }
            }
        }
        //账户排序索引，用于账户排序
        public int SortIndex
        {
            // Computed from AcctType through WHelper on every read and never notified, so a sorted
            // view picks up a new AcctType only when it re-reads the property.
            get { return WHelper.GetAccountSortByType(AcctType); }
        }
        /// <summary>
        /// 用于显示绑定的账户
        /// </summary>
        public string Description
        {
            // Account "123" with AcctTypeName "Stock" gives "123  (Stock)", with two spaces before
            // the parenthesis.
            get { return string.Format("{0}  ({1})", this.Account, AcctTypeName); }
        }
        /// <summary>
        /// 用于显示绑定的账户（加上账号备注）
        /// </summary>
        public string DescriptionEx
        {
            get
            {
                // When the remark display is on, Remark "main" gives "123  (Stock-main)". A null
                // or whitespace-only remark falls back to the same text as Description, and with
                // the display off the remark never appears.
                if (IsDisplayAcctRemark)
                { //  账户类型 - 备注
                    if (string.IsNullOrWhiteSpace(Remark))
                    {
                        return string.Format("{0}  ({1})", this.Account, AcctTypeName);
                    }
                    else
                    {
                        return string.Format("{0}  ({1}-{2})", this.Account, AcctTypeName, Remark);
                    }
                }
                else
                {
                    return string.Format("{0}  ({1})", this.Account, AcctTypeName);
                }
            }
        }
        /// <summary>
        /// 账户类型的扩展，含场外账户的，返回 QFEQD OR QGFEQD，否则返回动态库里真实的账户类型
        /// </summary>
        public string AcctTypeEx
        {
            get
            {
                // Order matters: the QFEQD and QGFEQD checks win before the SWAP check. A SWAP
                // account is renamed only when its raw type is one of the two HTS constants below,
                // so "SZHTSSWAP" becomes "HTSSWAP" while any other SWAP type comes back unchanged.
                if (CATSBizBase.IsQFEQDAcct(AcctType))
                {
                    return "QFEQD";
                }
                if (CATSBizBase.IsQGFEQDAcct(AcctType))
                {
                    return "QGFEQD";
                }

                if (CATSBizBase.IsSWAPAcct(AcctType))
                {
                    // Both conditions must hold. A type equal to one of these constants but
                    // rejected by IsSWAPAcct still falls through and is returned as is.
                    if (AcctType == ACCTTYPE_SZHTSSWAP || AcctType == ACCTTYPE_SHHTSSWAP)
                    {
                        return "HTSSWAP";
                    }
                }

                return AcctType;
            }
        }
        /// <summary>
        /// 用于显示绑定的场外账户
        /// </summary>
        public string OTCDescriptionEx
        {
            // Same layout as Description but uses AcctTypeEx. An account "77" of type "SHHTSSWAP"
            // that passes IsSWAPAcct shows as "77  (HTSSWAP)".
            get { return string.Format("{0}  ({1})", this.Account, AcctTypeEx); }
        }
        /// <summary>
        /// Raw account type codes that AcctTypeEx maps to the shared "HTSSWAP" label.
        /// </summary>
        private const string ACCTTYPE_SZHTSSWAP = "SZHTSSWAP";
        private const string ACCTTYPE_SHHTSSWAP = "SHHTSSWAP";
        /// <summary>
        /// 是否显示登陆窗口
        /// </summary>
        public bool IsShowLogin
        {
            get { return _IsShowLogin; }
            set
            {
                if (_IsShowLogin != value)
                {
                    // Closing is always accepted, but opening is accepted only while not logged
                    // in. With IsLogined true, setting true is dropped without a notification and
                    // the field stays false, which is why ShowCommand's toggle cannot reopen the
                    // panel for a logged-in account.
                    if (!IsLogined || !value)//已登陆的账户无法打开登陆界面
                    {
                        _IsShowLogin = value;
                        OnPropertyChanged("IsShowLogin");
                    }
                }
            }
        }

        /// <summary>
        /// 是否是登录A5操作员账户
        /// </summary>
        public bool IsA5OPRAcct
        {
            get { return _IsA5OPRAcct; }
            set
            {
                if (_IsA5OPRAcct != value)
                {
                    _IsA5OPRAcct = value;
                    OnPropertyChanged("IsA5OPRAcct");
                }
            }
        }

        /// <summary>
        /// 是否A8股票账户
        /// </summary>
        public bool IsZYA8StockAcct
        {
            get { return _IsZYA8StockAcct; }
            set
            {
                // ShowCommand refreshes this from WHelper.IsZYA8StockAcct each time it toggles the
                // panel. While it is true, LoginCommand also requires a non-blank TellerAccount.
                this.UpdateProperty(ref _IsZYA8StockAcct, value, "IsZYA8StockAcct");
            }
        }

        /// <summary>
        /// 是否A80B股票账户
        /// </summary>
        public bool IsZYA80BStockAcct
        {
            get { return _IsZYA80BStockAcct; }
            set
            {
                // Set by ShowCommand together with the other type flags. DoLogin shares the ZYA8
                // stock path for this type, including the ZYA8StockRelogin suffix.
                this.UpdateProperty(ref _IsZYA80BStockAcct, value, "IsZYA80BStockAcct");
            }
        }

        /// <summary>
        /// 是否重新登录A8股票账户
        /// </summary>
        public bool ZYA8StockRelogin
        {
            get { return _ZYA8StockRelogin; }
            set
            {
                // When true, DoLogin sends the teller with "|relogin" appended, so teller "T01" is
                // sent as "T01|relogin". The teller saved to configuration afterwards is still
                // plain "T01".
                this.UpdateProperty(ref _ZYA8StockRelogin, value, "ZYA8StockRelogin");
            }
        }

        /// <summary>
        /// 是否A8期货账户
        /// </summary>
        public bool IsZYA8FutureAcct
        {
            get { return _IsZYA8FutureAcct; }
            set
            {
                // Set by ShowCommand from WHelper.IsZYA8FutureAcct. It also makes LoginCommand
                // require a teller.
                this.UpdateProperty(ref _IsZYA8FutureAcct, value, "IsZYA8FutureAcct");
            }
        }

        /// <summary>
        /// 是否重新登录A8期货账户
        /// </summary>
        public bool ZYA8FutureRelogin
        {
            get { return _ZYA8FutureRelogin; }
            set
            {
                // Works like ZYA8StockRelogin but for the future path: when true, the teller sent
                // to TradeAcctLogin gets the "|relogin" suffix.
                this.UpdateProperty(ref _ZYA8FutureRelogin, value, "ZYA8FutureRelogin");
            }
        }

        /// <summary>
        /// 账户登录指定操作员
        /// </summary>
        public string TellerAccount
        {
            get { return _TellerAccount; }
            set
            {
                // Used by the A5OPR and ZYA8 login paths in DoLogin. After a successful login it
                // is written to configuration under "AcctType_Account", or
                // "AcctType_Account_FutureAcct" for ZYA8 futures.
                if (_TellerAccount != value)
                {
                    _TellerAccount = value;
                    OnPropertyChanged("TellerAccount");
                }
            }
        }

        /// <summary>
        /// 账户是否能操作（登录、登出）
        /// </summary>
        public bool CanDoLogin
        {
            get
            {
                //+不是场内顾问
                //+是EQD账户
                var catsInfo = CATSAccountInfoAdapter.GetCATSAccountInfo();
                var isConsultant = catsInfo.IsConsultant;
                // True when the user is not a consultant, when the type is a special EQD type, or
                // when this is the consultant's own login account. A consultant looking at an
                // ordinary stock account that is not their own gets false. The adapter is queried
                // on every read, and several CanExecute predicates call this, so it runs at each
                // command requery.
                bool isCanDoLogin = (!isConsultant || (CATSBizBase.IsEQDAcctSpecial(AcctType))) || CATSAccountInfoAdapter.IsConsultantLoginAccount(AcctType, Account);
                return isCanDoLogin;
            }
        }

        /// <summary>
        /// 是否是顾问自己登录的账户
        /// </summary>
        public bool IsConsultantLoginAccount
        {
            get
            {
                // Asks the adapter on every read, with no caching. IsValide makes the same call
                // when it decides whether IsAuthorized counts.
                var ret = CATSAccountInfoAdapter.IsConsultantLoginAccount(AcctType, Account);
                return ret;
            }
        }

        #region 命令绑定

        private ICommand _ShowCommand;
        /// <summary>
        /// Each command below is created on first read and reused afterwards, so its lambdas
        /// capture this instance for the object's lifetime.
        /// </summary>
        public ICommand ShowCommand
        {
            get
            {
                if (_ShowCommand == null)
                {
                    _ShowCommand = new RelayCommand((param) =>
                    {
                        // Execute checks CanDoLogin again because the command can be invoked
                        // without the view consulting CanExecute first.
                        if (CanDoLogin)
                        {
                            // When the adapter already knows this account and type, the login
                            // panel is toggled and the type flags that shape the login form are
                            // refreshed. Otherwise the add-account dialog opens instead.
                            var ma = CATSAccountInfoAdapter.GetModelAccount(this.Account, AcctType);
                            if (ma != null)
                            {
                                // For a logged-in account this toggle can only close the panel,
                                // because the IsShowLogin setter ignores true while IsLogined is
                                // true.
                                IsShowLogin = !IsShowLogin;

                                IsA5OPRAcct = WHelper.IsA5OPRAcct(AcctType);
                                IsZYA8StockAcct = WHelper.IsZYA8StockAcct(AcctType);
                                IsZYA80BStockAcct = WHelper.IsZYA80BStockAcct(AcctType);
                                IsZYA8FutureAcct = WHelper.IsZYA8FutureAcct(AcctType);
                            }
                            else
                            {
                                var rtn = AccountLoginViewModel.ShowAddDialog(AcctType, Account);
                                if (rtn.LoginSuccessed)
                                {
                                    Branch = rtn.Branch;
                                    Remark = rtn.Remark;
                                    // Set last, after branch and remark have been copied from the
                                    // dialog result. Becoming true closes the login panel and
                                    // recomputes IsAccountValide.
                                    IsLogined = true;
                                }
                            }

                        }
                    },
                    (param) =>
                    {
                        return CanDoLogin;
                    });
                }

                return _ShowCommand;
            }
        }

        /// <summary>
        /// Toggled by EditCommand and cleared by ChangeRemarkCommand once a remark change has been
        /// handled.
        /// </summary>
        private bool _IsShowEdit;
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set
            {
                if (_IsShowEdit != value)
                {
                    _IsShowEdit = value;
                    OnPropertyChanged("IsShowEdit");
                }
            }
        }
        private ICommand _EnterCommand;
        public ICommand EnterCommand
        {
            get
            {
                if (_EnterCommand == null)
                {
                    _EnterCommand = new RelayCommand((param) =>
                    {
                        // With a non-blank password, Enter moves keyboard focus to the next
                        // element, for example from the password box to the teller box. A blank
                        // password leaves focus where it is. The command has no CanExecute, so it
                        // is always enabled.
                        if (!string.IsNullOrWhiteSpace(Password) && Password.Length > 0)
                        {
                            if (Keyboard.FocusedElement is UIElement uie)
                            {
                                uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            }
                        }
                    });
                }
                return _EnterCommand;
            }
        }

        private ICommand _EditCommand;
        public ICommand EditCommand
        {
            get
            {
                if (_EditCommand == null)
                {
                    _EditCommand = new RelayCommand((o) =>
                    {
                        // Each call flips the flag, so the same button opens and closes the edit
                        // panel. It is enabled only while CanDoLogin holds.
                        IsShowEdit = !IsShowEdit;
                    }, (param) =>
                    {
                        return CanDoLogin;
                    }
                    );
                }

                return _EditCommand;
            }
        }

        private ICommand _LoginCommand;
        public ICommand LoginCommand
        {
            get
            {
                if (_LoginCommand == null)
                {
                    _LoginCommand = new RelayCommand(
                        (param) =>
                        {
                            DoLogin(Password);
                        },
                        (param) =>
                        {
                            // Disabled while a login is in progress, when already logged in, or
                            // when the password is blank. IsDoLogining is what stops repeated
                            // clicks during the awaited login.
                            var isAccountValid = !IsDoLogining && !IsLogined && !string.IsNullOrWhiteSpace(Password) && Password.Length > 0;

                            // Types that log in with a teller also need a non-blank TellerAccount.
                            // For example, an A5OPR account with password "x" and an empty teller
                            // keeps the button disabled.
                            if (IsA5OPRAcct || IsZYA8StockAcct || IsZYA80BStockAcct || IsZYA8FutureAcct)
                            {
                                bool isTellerValid = !string.IsNullOrWhiteSpace(TellerAccount) && TellerAccount.Length > 0;
                                return isAccountValid && isTellerValid;
                            }

                            return isAccountValid;
                        }
                        );
                }

                return _LoginCommand;
            }
        }

        private ICommand _RemoveCommand;
        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    _RemoveCommand = new RelayCommand((o) =>
                    {
                        DoRemove(o);
                    }, (param) =>
                    {
                        // Only non-consultant users may remove accounts. DoRemove repeats the
                        // check before it asks for confirmation.
                        return !CATSAccountInfoAdapter.GetCATSAccountInfo().IsConsultant;
                    }
                    );
                }

                return _RemoveCommand;
            }
        }

        private ICommand _ChangeRemarkCommand;
        public ICommand ChangeRemarkCommand
        {
            get
            {
                if (_ChangeRemarkCommand == null)
                {
                    _ChangeRemarkCommand = new RelayCommand((o) =>
                    {
                        // The parameter must be a string that differs from the current remark. A
                        // non-string parameter or an unchanged remark skips the request and only
                        // closes the panel.
                        string remark = o as string;
                        if (remark != null && this.Remark != remark)
                        {
                            // This return also skips the IsShowEdit reset at the end, so the edit
                            // panel stays open when CanDoLogin is false.
                            if (!CanDoLogin)
                            {
                                return;
                            }
                            // The request sends the command parameter, and on success Remark is set
                            // to the same value. The panel closes right away and does not wait for
                            // the callback.
                            CATSAccountInfoAdapter.DoUpdateRemark(this, remark, (ret, msg) =>
                            {
                                if (ret)
                                {
                                    this.Remark = remark;
                                }
                                else
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_RemarkModificationFailed") + msg,
                                        ResourcesHelper.GetResource("Res_Remind"), true);
                                }
                            });
                        }

                        IsShowEdit = false;
                    }, (param) =>
                    {
                        return CanDoLogin;
                    }
                    );
                }

                return _ChangeRemarkCommand;
            }
        }

        private ICommand _CommiteEditRemark;
        public ICommand CommiteEditRemark
        {
            get
            {
                if (_CommiteEditRemark == null)
                {
                    _CommiteEditRemark = new RelayCommand((param) =>
                    {
                        // The parameter is expected to be the TextBox being edited. Any other
                        // parameter keeps whatever EditingRemark already holds, for example from a
                        // two-way binding.
                        string text = (param as TextBox)?.Text;
                        if (text != null)
                        {
                            EditingRemark = text;
                        }
                        // An unchanged remark sends no request. A changed one is reverted without
                        // a request when CanDoLogin is false or when the adapter does not know
                        // this account.
                        if (EditingRemark != Remark)
                        {
                            if (!CanDoLogin)
                            {
                                EditingRemark = Remark;
                                return;
                            }
                            var ma = CATSAccountInfoAdapter.GetModelAccount(this.Account, AcctType);
                            if (ma == null)
                            {
                                EditingRemark = Remark;
                                return;
                            }
                            // The callback reads EditingRemark when it runs. On success Remark
                            // takes that value, and the Remark setter copies it back into
                            // EditingRemark. On failure a message is shown and the edit is
                            // reverted to the stored remark.
                            CATSAccountInfoAdapter.DoUpdateRemark(this, EditingRemark, (ret, msg) =>
                            {
                                if (ret)
                                {
                                    this.Remark = EditingRemark;
                                }
                                else
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_RemarkModificationFailed") + msg,
                                        ResourcesHelper.GetResource("Res_Remind"), true);
                                    EditingRemark = Remark;
                                }
                            });
                        }
                    }
                    );
                }

                return _CommiteEditRemark;
            }
        }

        private ICommand _SetRiskCommand;
        public ICommand SetRiskCommand
        {
            get
            {
                if (_SetRiskCommand == null)
                {
                    _SetRiskCommand = new RelayCommand((param) =>
                    {
                        // Only a valid account gets the risk dialog, a fixed 570 by 600 modal
                        // window owned by the main window. ShowDialog blocks until the view model
                        // raises RequestClose, and an invalid account gets an explanatory message
                        // instead. With no CanExecute, the command is always enabled.
                        if (IsAccountValide)
                        {
                            AccountRiskSetViewModel vm = new AccountRiskSetViewModel(Account, AcctType);
                            DefaultWindow window = new DefaultWindow
                            {
                                Title = ResourcesHelper.GetResource("Res_QueryAndSetUpAccountRiskControl"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Content = vm,
                                Width = 570,
                                Height = 600
                            };

                            window.Loaded += (sender, arg) =>
                            {
                            };
                            vm.RequestClose += (a, b) => { window.Close(); };

                            window.ShowDialog();
                        }
                        else
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AccountHavenTLoggedInOrNotAuthorizedItIsNotAllowedToSetUpRisk"),
                                ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    }
                    );
                }

                return _SetRiskCommand;
            }
        }
        // 账户登出
        private ICommand _LoginoutCommand;
        public ICommand LoginoutCommand
        {
            get
            {
                if (_LoginoutCommand == null)
                {
                    _LoginoutCommand = new RelayCommand((param) =>
                    {
                        // Enabled only while logged in. DoUnlogin still checks CanDoLogin and asks
                        // for confirmation before it does anything.
                        DoUnlogin();
                    }, (param) =>
                    {
                        return IsLogined;
                    }
                    );
                }

                return _LoginoutCommand;
            }
        }

        private ICommand _ChangePwdCommand;
        public ICommand ChangePwdCommand
        {
            get
            {
                if (_ChangePwdCommand == null)
                {
                    _ChangePwdCommand = new RelayCommand((param) =>
                    {
                        // Enabled only for a logged-in account that CanDoLogin allows. It
                        // delegates to the static dialog helper with this instance.
                        ShowChangePwdDialog(this);
                    }, (param) =>
                    {
                        return this.IsLogined && CanDoLogin;
                    }
                    );
                }

                return _ChangePwdCommand;
            }
        }

        /// <summary>
        /// The method is static, so any account can be passed in. A null account returns at once,
        /// and a debug build only shows a message. Otherwise the stored sub-account password is
        /// fetched by ref from the account manager, and an empty result returns silently without
        /// opening the dialog. The dialog's view model receives that password together with the
        /// account type and number.
        /// </summary>
        public static void ShowChangePwdDialog(ModelAccount acct)
        {
            if (acct == null)
            {
                return;
            }
            var catsinfo = CATSAccountInfoAdapter.GetCATSAccountInfo();
            if (catsinfo.IsDebugVersion())
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheTestEnvironmentDoesNotSupportChangingPasswords"),
                    ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            string pwd = string.Empty;
            CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccPwd(catsinfo.CatsAccount, acct.AcctType, acct.Account, ref pwd);
            if (string.IsNullOrEmpty(pwd)) { return; }

            TradeAcctPasswodChangeViewModel vm = new TradeAcctPasswodChangeViewModel(acct.AcctType, acct.Account, pwd);
            var owner = Application.Current.MainWindow;
            DefaultWindow window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_ChangeTradeAccountPassword"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = vm,
                Width = 400,
                Height = 230,
            };

            // The owner is set only when a main window exists and is not this new window.
            // Otherwise the dialog opens unowned and is still centered by its startup location.
            if (owner != null && owner != window)
            { window.Owner = owner; }

            // Once the window loads, focus moves to the element named by SettingKey.TextOldPwd, if
            // one is found, so the user can type the old password at once.
            window.Loaded += (sender, arg) =>
            {
                FrameworkElement element = WPFHelper.FindElement<FrameworkElement>(window, SettingKey.TextOldPwd);
                if (element != null)
                {
                    element.Focus();
                }
            };
            vm.RequestClose += (a, b) => { window.Close(); };
            vm.ChangeEvent += (ret, msg) =>
            {
                if (ret)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PasswordIsChangedSuccessfully"),
                       ResourcesHelper.GetResource("Res_Remind"), true);

                    // The order is: close the dialog, log out without the confirmation prompt,
                    // then log in again with the new password. DoLogin is async void, so this
                    // handler returns before that login finishes. DoUnlogin(false) still applies
                    // its CanDoLogin and IsLogined checks and may show their messages.
                    vm.CloseCommand.Execute(null);
                    acct.DoUnlogin(false);
                    acct.DoLogin(vm.NewPwd);
                }
                else
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToChangePasswordPleaseTryAgainLaterErrorMessage", WordsType.Colon) + Environment.NewLine + msg,
                      ResourcesHelper.GetResource("Res_Remind"), true);
                }
            };

            window.ShowDialog();
        }

        /// <summary>
        /// Shared success step for the contact and verification flows. It marks the account logged
        /// in, reports the status to the account manager with an empty SPCash status, refreshes the
        /// adapter, raises the verified event, and writes an alert log entry plus a plain log
        /// entry.
        /// </summary>
        private void LoginDone()
        {
            IsLogined = true;
            CATSBizManager.GetInstance().GetCatsAcctManager().UpdateTradeAcctLoginStatus(AcctType, Account, true, string.Empty, null);

            CATSAccountInfoAdapter.Refresh();
            GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(this);
            WHelper.AppendEventLog(LogLevel.Info, LogShowType.AlertWindow, "", "Account verified successfully", "Verify account ({0}) success", new[] { Account });
            WHelper.AppendEventLog(LogLevel.Info, string.Format("verify {0} succ, remove row in report", Account));
        }
        #region 易盛账户

        /// <summary>
        /// Backs IsCurrentEditable and starts as true for every new instance.
        /// </summary>
        private bool isCurrentEditable = true;

        /// <summary>
        /// Return codes that DoLogin and DoESContact compare against to choose the next step: ask
        /// for a contact, open the verify-code dialog, or open the verification dialog. Any other
        /// non-zero code is shown as an error.
        /// </summary>
        private static readonly int NEED_CONTACT_ERROR_CODE = 201000099;
        private static readonly int NEED_VERIFYCODE_ERROR_CODE = 201006298;
        private static readonly int NEED_VERIFY_ERROR_CODE = 101000127;

        /// <summary>
        /// 易盛账号登陆咨询联系方式（发验证码到用户的联系方式）
        /// </summary>
        private void SendESLoginContact(string acctType, string acct, string contact, string password, Action<int, string> callback)
        {
            // Builds the contact request and passes the manager's return code and message to the
            // callback. A CATSBizException thrown by the call is logged and reported through the
            // same callback as code -1 with "[code]message". For example, ErrorCode 5 with
            // ErrorMsg "busy" gives (-1, "[5]busy").
            var req = new ESLoginAcctContactReq()
            {
                acctType = acctType,
                acct = acct,
                contact = contact,
                password = password
            };
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().ESAcctLoginContact(req, ret =>
                {
                    callback?.Invoke(ret.nRetCode, ret.sErrorMsg);
                });
            }
            catch (CATSBizManager_CSharp.CATSBizException e)
            {
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, $"ESAcctLoginContact exception : [{e.ErrorCode}]{e.ErrorMsg}");
                callback?.Invoke(-1, $"[{e.ErrorCode}]{e.ErrorMsg}");
            }
        }

        /// <summary>
        /// Guard against overlapping queries: the timer keeps ticking every 500 ms, but a new query
        /// starts only after the previous one has cleared this flag.
        /// </summary>
        private bool IsVertificateQuerying { get; set; } = false;

        /// <summary>
        /// 账户登陆验证
        /// </summary>
        private void DoESVerify(string password)
        {
            // Shows a modal verification dialog for this account and password. Only after
            // ShowDialog returns does the method stop the polling timer and, if the view model
            // reports VerifySuccessed, finish through LoginDone. For accounts that are not
            // CYMEREL, nothing in this method sets VerifySuccessed, so that outcome comes from the
            // view model alone.
            var vm = new ESAccountVerifyViewModel(AcctType, Account, password);
            DefaultWindow window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_AccountVerification"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Content = vm,
                Width = 280,
                Height = 240
            };

            // Focuses the element named by SettingKey.TextInput once the window loads, if one is
            // found.
            window.Loaded += (sender, arg) =>
            {
                FrameworkElement element = WPFHelper.FindElement<FrameworkElement>(window, SettingKey.TextInput);
                if (element != null)
                {
                    element.Focus();
                }
            };
            vm.RequestClose += (a, b) => { window.Close(); };

            //check if verified
            DispatcherTimer timer = null;
            // Only CYMEREL accounts poll for verification. For these, every 500 ms the query runs
            // in the background while the dialog is open. When it returns 0, the dialog is marked
            // verified and closed.
            if (WHelper.IsCYMERELAcct(AcctType))
            {
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(500);
                timer.Tick += async (sender, e) =>
                {
                    // The tick handler only starts the local async void function, so the tick
                    // returns immediately and the dispatcher is not held while the query is
                    // awaited.
                    async void DoAction()
                    {
                        //Debouncing
                        if (IsVertificateQuerying)
                        {
                            return;
                        }
                        IsVertificateQuerying = true;

                        var loginRetVal = await CATSAwaitAdapter.TradeLoginVertificateQueryForCYMEREL(AcctType, Account, password, String.Empty);

                        int nRetCode = loginRetVal.nRetCode;
                        if (nRetCode == 0)
                        {
                            // A successful query marks the dialog verified and closes it through
                            // the dispatcher. The flag is cleared inside that callback, so no
                            // further query starts before the close is processed.
                            Application.Current.TryBeginInvoke(() =>
                            {
                                vm.VerifySuccessed = true;
                                vm.CloseCommand.Execute(null);
                                IsVertificateQuerying = false;
                            });
                        }
                        else
                        {
                            IsVertificateQuerying = false;
                        }
                    }

                    DoAction();
                };
                timer.Start();
            }

            window.ShowDialog();

            // Stopping the timer after the dialog closes ends the polling. The timer is null for
            // account types that do not poll.
            if (timer != null)
            {
                timer.Stop();
            }

            if (vm.VerifySuccessed)
            {
                LoginDone();
            }
        }
        /// <summary>
        /// 账户联系方式(手机/邮箱)询问
        /// </summary>
        private void DoESContact(List<string> contacts, string password)
        {

            // The contact list comes from the login error message split on ';', so "a;b" offers
            // "a" and "b" to pick from. The method returns when the pick dialog closes, while the
            // request itself runs from the SelectEvent handler.
            var vm = new ItemPickViewModel(contacts, ResourcesHelper.GetResource("Res_ContactInformation"));
            vm.SelectEvent += contact =>
            {
                // Posting to the dispatcher defers the request and the wait window until the
                // current SelectEvent call has returned.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    //正在处理请求...
                    DefaultWindow waitwindow = new DefaultWindow
                    {
                        ContentTemplate = Application.Current.Resources["_requestdialog"] as DataTemplate,
                        ShowInTaskbar = false,
                        Icon = null,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Width = 256,
                        Height = 96,
                        Padding = new Thickness(0)
                    };
                    // Hiding the close button leaves the wait window to be closed only by the
                    // request callback below.
                    ExtensionWindowProperty.SetHasCloseBtn(waitwindow, false);

                    //API Call
                    SendESLoginContact(AcctType, Account, contact as string, password, (code, errmsg) =>
                    {
                        // Posting the close means it runs after waitwindow.ShowDialog has started.
                        // This holds even when SendESLoginContact calls back synchronously from
                        // its exception path, because the queued close is then processed inside
                        // the dialog's message loop.
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            waitwindow.Close();

                            // Code 0 completes the login. The verify-code result opens the
                            // verification dialog with the same password, and any other code shows
                            // the returned message.
                            if (code == 0)
                            {
                                LoginDone();
                            }
                            else if (code == NEED_VERIFYCODE_ERROR_CODE)
                            {
                                DoESVerify(password);
                            }
                            else
                            {
                                WPFMessageBox.Show(errmsg, ResourcesHelper.GetResource("Res_Remind"), true);
                            }
                        });
                    });

                    waitwindow.ShowDialog();
                });
            };
            Window window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_PleaseSelectContactInformation"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Padding = new Thickness(0, 0, 0, 0),
                Width = 380,
                Height = 300,
                Content = vm
            };
            vm.RequestClose += (o, e) => { window.Close(); };

            window.ShowDialog();
        }
        #endregion
        /// <summary>
        /// Read by DescriptionEx to decide whether the remark is appended. It is written only from
        /// the system parameter, in the constructor and the setting handler.
        /// </summary>
        public bool IsDisplayAcctRemark
        {
            get { return _IsDisplayAcctRemark; }
            set
            {
                this.UpdateProperty(ref _IsDisplayAcctRemark, value, "IsDisplayAcctRemark");
            }
        }

        private bool _IsDoLogining; // 是否正在处理登录过程，避免连续点登录
        /// <summary>
        /// True from just before an awaited login call until it returns. LoginCommand's CanExecute
        /// reads it to block repeated clicks.
        /// </summary>
        public bool IsDoLogining
        {
            get { return _IsDoLogining; }
            set
            {
                if (_IsDoLogining != value)
                {
                    _IsDoLogining = value;
                    OnPropertyChanged("IsDoLogining");
                    // The command requery is posted to the dispatcher, so LoginCommand
                    // re-evaluates and the button becomes enabled again once the flag goes back to
                    // false.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }

        /// <summary>
        /// Declared async void, so callers such as LoginCommand and the password-change handler do
        /// not wait for it. Nothing happens unless the password is non-blank and CanDoLogin holds.
        /// EQD types go either to a direct login or to the multi-account EQD dialog. A5OPR and ZYA8
        /// types log in with a teller string, and every other type goes through DoAccountLogin with
        /// its error-code branches.
        /// </summary>
        private async void DoLogin(string password)
        {
            if (!string.IsNullOrWhiteSpace(password) && password.Length > 0 && CanDoLogin)
            {
                //易盛
                if (CATSBizBase.IsEQDAcct(AcctType) || CATSBizBase.IsEQDAcctSpecial(AcctType))
                {
                    // A plain EQD type collects the other EQD accounts that are not yet valid and
                    // passes true to the dialog. A special EQD type starts with an empty list and
                    // passes false.
                    bool hasUnverifyEQDAccts = true;
                    var eqdAccts = new List<ModelAccount>();
                    if (CATSBizBase.IsEQDAcct(AcctType))
                    {
                        // The filter leaves out this account by matching both type and number, so
                        // the Insert below does not list it twice.
                        eqdAccts = CATSAccountInfoAdapter.GetAccountListCopy()
                            .Where(x => !x.IsAccountValide && CATSBizBase.IsEQDAcct(x.AcctType) && !(x.AcctType == AcctType && x.Account == this.Account))
                            .ToList();
                    }
                    else
                    {
                        eqdAccts = new List<ModelAccount>();
                        hasUnverifyEQDAccts = false;
                    }
                    // QFEQD and QGFEQD types whose login type is not the normal one log in
                    // directly with an empty extra string and skip the EQD dialog. The return
                    // after it ends the method on both success and failure.
                    if (CATSBizBase.IsQFEQDAcct(AcctType) || CATSBizBase.IsQGFEQDAcct(AcctType))
                    {
                        if (!WHelper.IsNormalQFEQDLoginType(AcctType, this.Account))
                        {
                            IsDoLogining = true;
                            CRetVal<CATSSubAcct> ret = await CATSAccountInfoAdapter.TradeAcctLogin(AcctType, this.Account, password, "");
                            IsDoLogining = false;
                            if (ret.nRetCode == 0)
                            {
                                // The success and failure follow-ups are posted to the dispatcher
                                // and awaited, so the UI updates and message boxes run there.
                                await Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    IsLogined = true;
                                    GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(this);
                                    CATSAccountInfoAdapter.Refresh();
                                });
                            }
                            else
                            {
                                await Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.SpaceAfter | WordsType.Colon) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                                });
                            }
                            return;
                        }
                    }
                    // This account goes first in the list given to the EQD login dialog.
                    eqdAccts.Insert(0, this);//放在第一个
                    //通过userID过滤,如果eqdAccts里面的超过1个并且传递的这个账号有userID
                    string userID = WHelper.GetConfigByKey(AcctType + "_" + Account, string.Empty);
                    if (!string.IsNullOrEmpty(userID))
                    {
                        // Removes accounts whose saved id is non-empty and different from this
                        // one's. With this account on "U1", A on "U1", B on "U2" and C with no id,
                        // the list keeps this account, A and C. When this account has no saved id,
                        // nothing is removed.
                        eqdAccts.RemoveAll(x =>
                        {
                            string id = WHelper.GetConfigByKey(x.AcctType + "_" + x.Account, string.Empty);
                            return !string.IsNullOrEmpty(id) && (id != userID);
                        });
                    }

                    // The window size depends on the UI language: width 320 for Chinese and 400
                    // otherwise, height 300 for English and 280 otherwise.
                    var vm = new EQDUserLoginViewModel(eqdAccts, password, hasUnverifyEQDAccts);
                    DefaultWindow window = new DefaultWindow
                    {
                        Title = ResourcesHelper.GetResource("Res_EqdLanding"),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Content = vm,
                        Width = LocalizationHelper.Singleton.IsZh? 320:400,
                        Height = LocalizationHelper.Singleton.IsEn? 300:280,
                    };

                    window.Loaded += (sender, arg) =>
                    {
                        FrameworkElement element = WPFHelper.FindElement<FrameworkElement>(window, SettingKey.TextInput);
                        if (element != null)
                        {
                            element.Focus();
                        }
                    };
                    vm.RequestClose += (a, b) => { window.Close(); };
                    window.ShowDialog();
                }
                else
                {
                    if (WHelper.IsA5OPRAcct(AcctType))
                    {
                        IsDoLogining = true;
                        // The teller travels in the extra parameter string. TellerAccount "T01"
                        // gives "UserID=T01|UserForceLogin=1".
                        CRetVal<CATSSubAcct> ret = await CATSAccountInfoAdapter.TradeAcctLogin(AcctType, Account, password, ("UserID=" + TellerAccount + "|UserForceLogin=1"));
                        IsDoLogining = false;
                        if (ret.nRetCode == 0)
                        {
                            await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                IsLogined = true;
                                GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(this);
                                CATSAccountInfoAdapter.Refresh();

                                // After a successful login the teller is saved under
                                // "AcctType_Account", for example "X_123" to "T01", through
                                // WHelper.ModifyConfiguration.
                                var dic = new Dictionary<string, string>
                                {
                                    [AcctType + "_" + Account] = TellerAccount
                                };
                                WHelper.ModifyConfiguration(dic);
                            });
                        }
                        else
                        {
                            await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.SpaceAfter | WordsType.Colon) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                            });
                        }
                    }
                    else if (WHelper.IsZYA8StockAcct(AcctType) || WHelper.IsZYA80BStockAcct(AcctType))
                    {
                        IsDoLogining = true;
                        // The A80B stock type shares this path. With ZYA8StockRelogin set, teller
                        // "T01" is sent as "T01|relogin", while the plain "T01" is what gets saved
                        // on success.
                        string teller = ZYA8StockRelogin ? (TellerAccount + "|relogin") : TellerAccount;
                        CRetVal<CATSSubAcct> ret = await CATSAccountInfoAdapter.TradeAcctLogin(AcctType, Account, password, teller);
                        IsDoLogining = false;
                        if (ret.nRetCode == 0)
                        {
                            await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                IsLogined = true;
                                GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(this);
                                CATSAccountInfoAdapter.Refresh();
                                var dic = new Dictionary<string, string>
                                {
                                    [AcctType + "_" + Account] = TellerAccount
                                };
                                WHelper.ModifyConfiguration(dic);
                            });
                        }
                        else
                        {
                            await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.SpaceAfter | WordsType.Colon) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                            });
                        }
                    }
                    else if (WHelper.IsZYA8FutureAcct(AcctType))
                    {
                        IsDoLogining = true;
                        // Same relogin rule as the stock path, but driven by ZYA8FutureRelogin.
                        // The saved key carries the FutureAcctKey suffix.
                        string teller = ZYA8FutureRelogin ? (TellerAccount + "|relogin") : TellerAccount;
                        CRetVal<CATSSubAcct> ret = await CATSAccountInfoAdapter.TradeAcctLogin(AcctType, Account, password, teller);
                        IsDoLogining = false;
                        if (ret.nRetCode == 0)
                        {
                            await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                IsLogined = true;
                                GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(this);
                                CATSAccountInfoAdapter.Refresh();
                                //需要保存登录时选的操作员（因为char_account对应了两个逻辑账户：直连期货账户、A8期货账户）
                                var dic = new Dictionary<string, string>
                                {
                                    [AcctType + "_" + Account + "_" + FutureAcctKey] = TellerAccount
                                };
                                WHelper.ModifyConfiguration(dic);
                            });
                        }
                        else
                        {
                            await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.SpaceAfter | WordsType.Colon) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                            });
                        }
                    }
                    else //非A5OPR操作员账户的情况 可重试登录（用于免密码登录超时的情况）
                    {
                        if (WHelper.IsCYMERELAcct(AcctType))
                        {
                            // CYMEREL accounts must confirm the risk disclosure before logging in.
                            // If the window is closed without ConfirmEvent, the method returns and
                            // no login request is sent.
                            String strUrl = "https://www.bank.example/html/disclaimer_CATS.htm?lang=zh_CN";

                            // The disclosure page is shown in a WebBrowser inside a
                            // ContentViewModel with a cancel button. The confirm flag is set only
                            // by ConfirmEvent.
                            var debecontent = new ContentViewModel(new System.Windows.Controls.WebBrowser { Source = new System.Uri(strUrl) });
                            debecontent.IsEnabled = true;
                            debecontent.HasCancelBtn = true;

                            bool confirm = false;
                            var window2 = new Window
                            {
                                Title = ResourcesHelper.GetResource("Res_RiskDisclosure"),
                                Content = debecontent,
                                ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate2"] as DataTemplate,
                                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                Padding = new Thickness(0, 0, 0, 8),
                                Width = 800,
                                Height = 600
                            };
                            debecontent.RequestClose += (a, b) => { window2.Close(); };
                            debecontent.ConfirmEvent += (a, b) => { confirm = true; };
                            // The disclosure window is a plain Window without an owner, centered
                            // on the screen, and the method blocks here until it closes.
                            window2.ShowDialog();

                            if (!confirm)
                            {
                                return;
                            }
                        }

                        // The busy flag is raised before the request and cleared first thing in
                        // the callback, so Login becomes available again whatever the result is. A
                        // zero code takes no action in this callback.
                        IsDoLogining = true;
                        CATSAccountInfoAdapter.DoAccountLogin(this, password, (retCode, msg) =>
                        {
                            IsDoLogining = false;
                            if (retCode != 0)
                            {
                                //需要联系方式验证
                                if (retCode == NEED_CONTACT_ERROR_CODE)
                                {
                                    // The need-verify marker is saved before the contact dialog
                                    // opens. The contact choices come from the error message split
                                    // on ';'.
                                    WHelper.SaveESAccountNeedVerifyInfo(AcctType, Account, true);
                                    //需要verify
                                    DoESContact(msg.Split(';').ToList(), password);
                                }
                                //需要凭证验证
                                else if (retCode == NEED_VERIFY_ERROR_CODE)
                                {
                                    // The need-verify marker is saved the same way, then the
                                    // verification dialog opens with the password just entered.
                                    WHelper.SaveESAccountNeedVerifyInfo(AcctType, Account, true);
                                    //api被清除了后，需要重新登录
                                    DoESVerify(password);
                                }
                                else
                                {
                                    // Any other failure shows the account type name and code, the
                                    // account number and the returned message on separate lines.
                                    // For example, "Stock(S)" account "123" with message
                                    // "timeout".
                                    var show = $"{ResourcesHelper.GetResource("Res_Verification", WordsType.SpaceAfter)}{ AcctTypeName}({AcctType}){ResourcesHelper.GetResource("Res_Account", WordsType.SpaceAfter)}{Account}{ResourcesHelper.GetResource("Res_FailedPleaseTryAgainLaterErrorMessage", WordsType.SpaceBefore | WordsType.Colon)}\r\n{msg}";
                                    WPFMessageBox.Show( show, ResourcesHelper.GetResource("Res_Remind"), true);
                                }
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Consultants cannot remove accounts, so this check repeats RemoveCommand's CanExecute.
        /// The confirmation defaults to Yes, and only Yes calls the adapter's remove.
        /// </summary>
        private void DoRemove(object param)
        {
            if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsConsultant)
            {
                return;
            }
            MessageBoxResult ret = WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmToRemoveAccount") + this.Account + ResourcesHelper.GetResource("Res_IsThatRight_Ma"),
                   ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true);
            if (ret == MessageBoxResult.Yes)
            {
                CATSAccountInfoAdapter.DoRemoveAccount(this);
            }
        }

        /// <summary>
        /// Checks run in order: CanDoLogin first, then IsLogined, and each failed check shows its
        /// own message. confirmCheck false skips the Yes/No prompt, as the password-change flow
        /// does. On Yes, the stored sub-account password is cleared first, then the logged-out
        /// status is sent with the current SPCashStatus. This method does not set IsLogined itself.
        /// </summary>
        private void DoUnlogin(bool confirmCheck = true)
        {
            if (!CanDoLogin)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_InvestmentAdvisoryUserCannotLogOutOfTradingAccount"), ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            else if (!IsLogined)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NotLoggedInAccountYetNoNeecdToLogOut"), ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }

            MessageBoxResult ret = MessageBoxResult.Yes;
            if (confirmCheck)
            {
                ret = WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheAccountWillNotBeDeletedAfterLoggingOutYouCanEnterThePassword"),
               ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true);
            }

            if (ret == MessageBoxResult.Yes)
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().ClearSubAccPwd(CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, AcctType, Account);
                //登出账户
                int ret1 = CATSBizManager.GetInstance().GetCatsAcctManager().UpdateTradeAcctLoginStatus(AcctType, Account, false, SPCashStatus, null);
                // Only a zero result refreshes the adapter and raises the unlogined event. A
                // non-zero result returns without a message.
                if (ret1 == 0)
                {
                    CATSAccountInfoAdapter.Refresh();
                    GlobalHelper.GetInstance().RaiseAccountUnloginedEvent(this);
                }
            }
        }
        #endregion
        /// <summary>
        /// 账户是否有效
        /// </summary>
        private bool IsValide()
        {
            // A consultant viewing an account that is not their own login account gets validity
            // from either login or authorization. Everyone else gets it from login alone. For
            // example, a consultant with IsLogined false and IsAuthorized true is valid, while a
            // non-consultant in the same state is not.
            bool isConsultant = CATSAccountInfoAdapter.GetCATSAccountInfo().IsConsultant;
            bool isConsultantLoginAccount = CATSAccountInfoAdapter.IsConsultantLoginAccount(AcctType, Account);
            return (isConsultant && !isConsultantLoginAccount) ? (IsLogined || IsAuthorized) : IsLogined;
        }
        /// <summary>
        /// 判断该账户是否新股账户
        /// </summary>
        private bool IsSPCash(string spcashStatus)
        {
            // Only the exact string "1" counts, so null, empty and "0" give false.
            return spcashStatus == "1";
        }

        #region ISelectableItem implement

        private bool isSelected;

        /// <summary>
        /// ISelectableItem selection flag. It notifies only on a real change and has no effect on
        /// login or validity.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// ISelectableItem editability flag, starting as true. Nothing else in this class reads it.
        /// </summary>
        public bool IsCurrentEditable
        {
            get => isCurrentEditable;
            set
            {
                if(isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged(nameof(IsCurrentEditable));
                }
            }
        }

        #endregion

        private string _PartyName = string.Empty;

        /// <summary>
        /// Unlike the other UpdateProperty calls in this class, this one passes no property name.
        /// </summary>
        public string PartyName {
            get => _PartyName;
            set => this.UpdateProperty(ref _PartyName, value);
        }
    }
}
