/*
 * Holds the parameters of a two-legged strategy: a long leg and a short leg, each with its own
 * account, trade-side choices, account-info view model and white list. Account changes flow in a
 * loop that stops itself. The account-info view model raises AccountChanged, the handler calls
 * SetAccountLong or SetAccountShort, and those raise AccountLongChanged or AccountShortChanged
 * only when the value really differs. The handlers for those events then push the account back
 * into the info view model and rebuild the description and trade-side list. CopyTo transfers
 * accounts, sides, white lists, targets and algo input values to another instance through the same
 * setters, so the target's events fire. A nested subclass limits selectable accounts to valid
 * stock or credit accounts, and VolT0WhiteItem holds a per-symbol target.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using DynamicData;

using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Trade;
using System.Linq;

namespace WCATSWPF.ViewModel.Strategy.VolT02
{
    /// <summary>
    /// VolT0模式集中度的参数VM
    /// </summary>
    public class VolT02ParamEx : VolT02Param
    {
        private AlgoParamViewModel? _AlgoParam;

        /// <summary>
        /// 算法参数类
        /// </summary>
        public AlgoParamViewModel? AlgoParam
        {
            get => _AlgoParam;
            set => this.UpdateProperty(ref _AlgoParam, value);
        }

        /// <summary>
        /// 多頭账户VM
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfoLong { get; private set; }

        /// <summary>
        /// 空頭账户VM
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfoShort { get; private set; }

        private IEnumerable<string>? _TradeSideListLong;
        /// <summary>
        /// 多頭方向列表
        /// </summary>
        public IEnumerable<string>? TradeSideListLong
        {
            get => _TradeSideListLong;
            set => this.UpdateProperty(ref _TradeSideListLong, value);
        }

        private IEnumerable<string>? _TradeSideListShort;
        /// <summary>
        /// 空頭方向列表
        /// </summary>
        public IEnumerable<string>? TradeSideListShort
        {
            get => _TradeSideListShort;
            set => this.UpdateProperty(ref _TradeSideListShort, value);
        }

        private IEnumerable<string>? _TradeStyleList;
        /// <summary>
        /// 多頭交易方式列表
        /// </summary>
        public IEnumerable<string>? TradeStyleList
        {
            get => _TradeStyleList;
            set => this.UpdateProperty(ref _TradeStyleList, value);
        }

        #region 金額與比例變更 解決 UI與業務邏輯執行時的同步有誤
        private bool _IsCurrentTargetAmt = false;
        /// <summary>
        /// 當前是不是按金額控制倉位
        /// </summary>
        public bool IsCurrentTargetAmt
        {
            get => _IsCurrentTargetAmt;
            set => this.UpdateProperty(ref _IsCurrentTargetAmt, value);
        }

        private bool _IsLongAmtImport = false;
        /// <summary>
        /// 當前多頭是否按照金額制輸入
        /// </summary>
        public bool IsLongAmtImport
        {
            get => _IsLongAmtImport;
            set => this.UpdateProperty(ref _IsLongAmtImport, value);
        }

        private bool _IsShortAmtImport = false;
        /// <summary>
        /// 當前空頭是否按照金額制輸入
        /// </summary>
        public bool IsShortAmtImport
        {
            get => _IsShortAmtImport;
            set => this.UpdateProperty(ref _IsShortAmtImport, value);
        }
        #endregion 金額與比例變更 解決 UI與業務邏輯執行時的同步有誤

        /// <summary>
        /// 多頭白名單
        /// </summary>
        public List<VolT0WhiteItem> LongWhiteList { get; set; } = new List<VolT0WhiteItem>();

        /// <summary>
        /// 空頭白名單
        /// </summary>
        public List<VolT0WhiteItem> ShortWhiteList { get; set; } = new List<VolT0WhiteItem>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public VolT02ParamEx()
        {
            // The algo selector starts with no algo selected. Its SelectionChanged handler is
            // attached at the end of the constructor, after the accounts are set.
            this.AlgoParam = new AlgoParamViewModel(new VolT02AlgoHelper(VolT02AlgoHelper.BuildAlgoTypes(), VolT02AlgoHelper.BuildAlgoInfos()), null, true)
            {
                SelectedAlgoItem = null,
            };
            // Both legs start with the full three-entry side lists. The account-changed handlers
            // below may narrow them to a single entry.
            this.TradeSideListLong = new List<string>
            {
                "1",
                "A",
                "C",
            };
            this.TradeSideListShort = new List<string>
            {
                "2",
                "B",
                "D",
            };

            // These handlers must be attached before the SetAccount calls below, so that the
            // initial account already updates the info view model, the description and the side
            // lists.
            this.AccountLongChanged += new EventHandler(VolT0ParamEx_AccountLongChanged);
            this.AccountShortChanged += new EventHandler(VolT0ParamEx_AccountShortChanged);

            this.AccountComprehensiveInfoLong = new VolT02AccountComprehensiveInfoViewModel();
            this.AccountComprehensiveInfoShort = new VolT02AccountComprehensiveInfoViewModel();
            AccountComprehensiveInfoLong.AccountChanged += new EventHandler(AccountComprehensiveInfoLong_AccountChanged);
            AccountComprehensiveInfoShort.AccountChanged += new EventHandler(AccountComprehensiveInfoShort_AccountChanged);

            //设置账户
            SetAccountLong(AccountComprehensiveInfoLong.CurrentAccount?.AcctType ?? "", AccountComprehensiveInfoLong.CurrentAccount?.Account ?? "");
            SetAccountShort(AccountComprehensiveInfoShort.CurrentAccount?.AcctType ?? "", AccountComprehensiveInfoShort.CurrentAccount?.Account ?? "");

            this.AlgoParam.SelectionChanged += new EventHandler(AlgoParam_SelectionChanged);
        }

        void AlgoParam_SelectionChanged(object sender, EventArgs e)
        {
            SetAlgoParam();
        }

        /// <summary>
        /// 获取账户说明
        /// </summary>
        /// <param name="acct"></param>
        /// <returns></returns>
        private string GetAccountDesc(string acctType, string acct)
        {
            // Builds text such as "123  [X]  " followed by the account remark. When the account
            // lookup finds nothing, the trailing remark is left out.
            ModelAccount? account = CATSAccountInfoAdapter.GetModelAccount(acct, acctType);
            if (account != null)
            {
                return acct + "  [" + acctType + "]  " + account.Remark;
            }
            else
            {
                return acct + "  [" + acctType + "]  ";
            }
        }

        /// <summary>
        /// 设置多头账户 并触发账户改变事件
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        public void SetAccountLong(string acctType, string acct)
        {
            // The change check is what ends the sync loop. Pushing the same account back from the
            // info view model raises no second event.
            if (AcctTypeLong != acctType || AcctLong != acct)
            {
                AcctTypeLong = acctType;
                AcctLong = acct;
                AccountLongChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// 设置空头账户 并触发账户改变事件
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        public void SetAccountShort(string acctType, string acct)
        {
            if (AcctTypeShort != acctType || AcctShort != acct)
            {
                AcctTypeShort = acctType;
                AcctShort = acct;
                AccountShortChanged?.Invoke(this, new EventArgs());
            }
        }


        void VolT0ParamEx_AccountShortChanged(object sender, EventArgs e)
        {
            // Keeps the info view model aligned when the account was set from code. When the
            // change came from that same view model, the call repeats a value it already holds.
            AccountComprehensiveInfoShort.SetAccount(AcctShort, AcctTypeShort);
            AcctShortDesc = GetAccountDesc(AcctTypeShort, AcctShort);

            // A stock account limits the short leg to the single side "2". Any other type, such as
            // a credit account, allows all three short sides.
            if (CATSBizBase.IsStockAcct(AcctTypeShort))
            {
                TradeSideListShort = new List<string>
                {
                    "2",
                };
            }
            else
            {
                TradeSideListShort = new List<string>
                {
                    "2",
                    "B",
                    "D",
                };
            }
        }

        void VolT0ParamEx_AccountLongChanged(object sender, EventArgs e)
        {
            AccountComprehensiveInfoLong.SetAccount(AcctLong, AcctTypeLong);
            AcctLongDesc = GetAccountDesc(AcctTypeLong, AcctLong);

            // Mirrors the short-leg rule: a stock account allows only side "1", and any other
            // account type allows all three long sides.
            if (CATSBizBase.IsStockAcct(AcctTypeLong))
            {
                TradeSideListLong = new List<string>
                {
                    "1",
                };
            }
            else
            {
                TradeSideListLong = new List<string>
                {
                    "1",
                    "A",
                    "C",
                };
            }
        }

        void AccountComprehensiveInfoShort_AccountChanged(object sender, EventArgs e)
        {
            // A selection with a blank type or account is ignored, so clearing the picker leaves
            // the leg's current account unchanged.
            if (AccountComprehensiveInfoShort.CurrentAccount != null &&
                !AccountComprehensiveInfoShort.CurrentAccount.AcctType.IsNullOrEmptyOrWhiteSpace() &&
                !AccountComprehensiveInfoShort.CurrentAccount.Account.IsNullOrEmptyOrWhiteSpace())
            {
                SetAccountShort(AccountComprehensiveInfoShort.CurrentAccount?.AcctType ?? "", AccountComprehensiveInfoShort.CurrentAccount?.Account ?? "");
            }
        }

        void AccountComprehensiveInfoLong_AccountChanged(object sender, EventArgs e)
        {
            if (AccountComprehensiveInfoLong.CurrentAccount != null &&
                !AccountComprehensiveInfoLong.CurrentAccount.AcctType.IsNullOrEmptyOrWhiteSpace() &&
                !AccountComprehensiveInfoLong.CurrentAccount.Account.IsNullOrEmptyOrWhiteSpace())
            {
                SetAccountLong(AccountComprehensiveInfoLong.CurrentAccount?.AcctType ?? "", AccountComprehensiveInfoLong.CurrentAccount?.Account ?? "");
            }
        }



        protected override void SetAlgoParam()
        {
        }



        public void CopyTo(VolT02ParamEx param)
        {
            if (param == null) return;

            // Accounts are set before the sides, so the target's side lists are rebuilt before
            // TradeSideLong and TradeSideShort are assigned.
            param.SetAccountLong(AcctTypeLong, AcctLong);
            param.SetAccountShort(AcctTypeShort, AcctShort);
            param.TradeSideLong = TradeSideLong;
            param.TradeSideShort = TradeSideShort;

            // The target's white lists end up holding the same item objects as this instance,
            // because VolT0WhiteItem is a class and only the references are added. Editing an item
            // after the copy affects both.
            param.LongWhiteList.Clear();
            param.LongWhiteList.AddRange(LongWhiteList);

            param.ShortWhiteList.Clear();
            param.ShortWhiteList.AddRange(ShortWhiteList);

            param.MaxNetAmt = MaxNetAmt;

            param.IsLongAmtImport = IsLongAmtImport;
            param.IsShortAmtImport = IsShortAmtImport;
            param.IsCurrentTargetAmt = IsCurrentTargetAmt;

            param.TargetAmtLong = TargetAmtLong;
            param.TargetQtyLong = TargetQtyLong;

            param.TargetAmtShort = TargetAmtShort;
            param.TargetQtyShort = TargetQtyShort;

            // Algo values are copied only when both instances have an algo selector and this one
            // has input parameters.
            if (param.AlgoParam != null && this.AlgoParam != null && this.AlgoParam.InputParam != null)
            {
                // The same algo is selected on the target first, so its input list matches. Values
                // are then matched by parameter name, and target parameters with no match keep
                // their own values.
                param.AlgoParam.SelectAlgoByID(AlgoParam.AlgoId);
                if (param.AlgoParam.InputParam != null)
                {
                    foreach (var paramItem in param.AlgoParam.InputParam)
                    {
                        BaseAlgoParam? item = AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == paramItem.ParamName);
                        if (item != null)
                        {
                            paramItem.StringValue = item.StringValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 账户过滤
        /// 过滤到沪A深A账户、融资融券账户
        /// </summary>
        private class VolT02AccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
        {
            protected override bool AccountFilter(ModelAccount account)
            {
                // An account is offered only if it is valid and is either a stock or a credit
                // account.
                return account.IsAccountValide && (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType));
            }
        }

        /// <summary>
        /// 多头账户改变事件
        /// </summary>
        public event EventHandler AccountLongChanged;

        /// <summary>
        /// 空头账户改变事件
        /// </summary>
        public event EventHandler AccountShortChanged;
    }

    /// <summary>
    /// VolT0白名单
    /// </summary>
    public class VolT0WhiteItem : BindableBase
    {
        /// <summary>
        /// Starts as an empty string, so bindings and comparisons never see null before a symbol is
        /// set.
        /// </summary>
        private string _SymbolFull = string.Empty;
        /// <summary>
        /// 合约
        /// </summary>
        public string SymbolFull
        {
            get { return _SymbolFull; }
            set { UpdateProperty(ref _SymbolFull, value); }
        }

        /// <summary>
        /// Each item carries both an integer quantity target and a floating-point amount target,
        /// plus this flag stored next to them.
        /// </summary>
        private bool _IsQty;
        /// <summary>
        /// 是否按数量
        /// </summary>
        public bool IsQty
        {
            get { return _IsQty; }
            set { UpdateProperty(ref _IsQty, value); }
        }

        private int _TargetQty;
        /// <summary>
        /// 目标数量
        /// </summary>
        public int TargetQty
        {
            get { return _TargetQty; }
            set { UpdateProperty(ref _TargetQty, value); }
        }

        private double _TargetAmt;
        /// <summary>
        /// 目标金额
        /// </summary>
        public double TargetAmt
        {
            get { return _TargetAmt; }
            set { UpdateProperty(ref _TargetAmt, value); }
        }
    }
}
