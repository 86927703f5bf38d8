/*
 * Holds one row of an imported trade-service CSV as bindable properties, checks each field and the
 * whole row, and opens an algorithm order preview for a row that passes. The checks call shared
 * singletons: the market-data commodity lookup, the whitelist and risk-control adapter, and the
 * algorithm catalogue. Account login runs through DoAccountLogin. Its result lands in LoginResult,
 * which raises LoginResultChanged and updates AccountBackground and AccountDesc for the view.
 * ImportType decides whether TargetQty is parsed as a whole quantity or as an amount, and the risk
 * check turns an amount into a quantity using the last price and the multiplier.
 */
using CATSBizManager_CSharp;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    public class TradeSvcCSVLineViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once through the constructor. It decides how TargetQty is parsed and validated,
        /// which error text GetErrorDescription returns for it, and whether the risk check divides
        /// the amount by price and multiplier.
        /// </summary>
        private TradeSvcImportTargetType _ImportType;
        private string _AccountType = string.Empty;
        private string _Account = string.Empty;
        private string _AccountName = string.Empty;
        private string _SymbolFull = string.Empty;
        private string _TradeSide = string.Empty;
        private string _StockAccount = string.Empty;
        private string _TargetQty = string.Empty;
        private string _AlgoID = string.Empty;
        private string _Param = string.Empty;
        /// <summary>
        /// Starts at INITSTATUS, so the preview command stays disabled until a login has set
        /// SUCCESS.
        /// </summary>
        private CreditAlgoClosePosition.AccountLoginResultType _LoginResult = CreditAlgoClosePosition.AccountLoginResultType.INITSTATUS;


        private string _AccountDesc;

        /// <summary>
        /// Read from the running application's resources when the object is built, so
        /// Application.Current and the "_downbrush" entry must already exist. DoAccountLogin swaps
        /// it for "_upbrush" on failure and for a transparent brush on success.
        /// </summary>
        private object _AccountBackground = (Brush)Application.Current.Resources["_downbrush"];

        private ICommand _PreviewCommand;

        public TradeSvcCSVLineViewModel(TradeSvcImportTargetType type)
        {
            // Goes through the property, so UpdateProperty on the base class handles the
            // assignment and any change notice.
            this.ImportType = type;
        }

        #region 属性

        /// <summary>
        /// 目标类型
        /// </summary>
        public TradeSvcImportTargetType ImportType
        {
            get { return _ImportType; }
            set
            {
                base.UpdateProperty(ref _ImportType, value);
            }
        }

        /// <summary>
        /// 账户类型
        /// </summary>
        public string AccountType
        {
            get { return _AccountType; }
            set
            {
                // Each of these setters assigns and raises PropertyChanged only when the value
                // really changes, so setting the same text twice doesn't notify the view again.
                if (_AccountType != value)
                {
                    _AccountType = value;
                    OnPropertyChanged("AccountType");
                }
            }
        }

        /// <summary>
        /// 账户
        /// </summary>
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

        /// <summary>
        /// 账户姓名，如果选择了账户就更新Account和AccountName这两个字段
        /// </summary>
        public string AccountName
        {
            get { return _AccountName; }
            set
            {
                if (_AccountName != value)
                {
                    _AccountName = value;
                    OnPropertyChanged("AccountName");
                }
            }
        }

        /// <summary>
        /// 目标代码
        /// </summary>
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

        /// <summary>
        /// 交易方向
        /// </summary>
        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }

        /// <summary>
        /// 证券账户
        /// </summary>
        public string StockAccount
        {
            get
            {
                return _StockAccount;
            }
            set
            {
                if (_StockAccount != value)
                {
                    _StockAccount = value;
                    OnPropertyChanged("StockAccount");
                }
            }
        }

        /// <summary>
        /// 目标数量或者金额
        /// </summary>
        public string TargetQty
        {
            get
            {
                return _TargetQty;
            }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged("TargetQty");
                }
            }
        }

        /// <summary>
        /// 算法ID
        /// </summary>
        public string AlgoID
        {
            get
            {
                return _AlgoID;
            }
            set
            {
                if (_AlgoID != value)
                {
                    _AlgoID = value;
                    OnPropertyChanged("AlgoID");
                }
            }
        }

        /// <summary>
        /// 算法参数
        /// </summary>
        public string Param
        {
            get
            {
                return _Param;
            }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }

        /// <summary>
        /// 登录状态
        /// </summary>
        public CreditAlgoClosePosition.AccountLoginResultType LoginResult
        {
            get
            {
                return _LoginResult;
            }
            set
            {
                // The guard also controls LoginResultChanged. Setting the value it already holds
                // raises neither PropertyChanged nor the event, so handlers that map the result to
                // colours and text won't run.
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged("LoginResult");
                    // PropertyChanged is raised first, so bindings already see the new LoginResult
                    // when the handlers added by DoAccountLogin run.
                    if (LoginResultChanged != null)
                    {
                        LoginResultChanged(this, new System.EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// 错误描述
        /// </summary>
        public string AccountDesc
        {
            get
            {
                return _AccountDesc;
            }
            set
            {
                if (_AccountDesc != value)
                {
                    _AccountDesc = value;
                    OnPropertyChanged("AccountDesc");
                }
            }
        }

        /// <summary>
        /// 背景颜色
        /// </summary>
        public object AccountBackground
        {
            get
            {
                return _AccountBackground;
            }
            set
            {
                if (_AccountBackground != value)
                {
                    _AccountBackground = value;
                    OnPropertyChanged("AccountBackground");
                }
            }
        }

        /// <summary>
        /// 预览命令
        /// </summary>
        public ICommand PreviewCommand
        {
            get
            {
                // Built lazily on first read and then reused, so every binding shares one
                // RelayCommand instance.
                if (_PreviewCommand == null)
                {
                    _PreviewCommand = new RelayCommand((param) =>
                    {
                        // These five keys are the base values the preview view model receives.
                        // TargetQty is passed as the raw text, whether it holds a quantity or an
                        // amount.
                        Dictionary<string, string> dic = new Dictionary<string, string>() {
                            { "account",Account},
                            { "accountType",AccountType},
                            { "symbolFull" ,SymbolFull},
                            { "targetQty",TargetQty.ToString()},
                            { "tradeSide",TradeSide}
                        };
                        // ConvertToAlgoParam runs IsValide again and returns null if the row has
                        // become invalid since the command was enabled. "TradeSvc" is passed as
                        // the source tag.
                        CreditAlgoClosePosition.CreditAlgoCloseAddViewModel ca = new CreditAlgoClosePosition.CreditAlgoCloseAddViewModel(dic, this.ConvertToAlgoParam(), "TradeSvc");
                        // Stops the base values copied from the CSV row from being edited in the
                        // preview.
                        ca.CanBaseParamChange = false;
                        Window wd = new DefaultWindow()
                        {
                            Title = "Res_AlgorithmTransactionPreview".GetResource(),//算法交易预览
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsZh ? 460 : 500,
                            Height = 580,
                            Content = ca
                        };

                        // The window is closed only through the view model's RequestClose, which
                        // has to be hooked before ShowDialog because ShowDialog blocks until the
                        // window closes.
                        ca.RequestClose += (object sender, System.EventArgs e) =>
                        {
                            wd.Close();
                        };
                        wd.ShowDialog();

                    }, (param) =>
                    {
                        // The command can run only when the account has logged in successfully and
                        // IsValide passes for the whole row. Any failing field keeps the button
                        // disabled.
                        return this.LoginResult == CreditAlgoClosePosition.AccountLoginResultType.SUCCESS && this.IsValide();
                    });
                }
                return _PreviewCommand;
            }

        }
        #endregion

        #region 错误信息

        /// <summary>
        /// As a static readonly field, it is resolved once when the type is first used, so it keeps
        /// the language active at that moment. The expression-bodied members below are resolved on
        /// every read.
        /// </summary>
        private readonly static string _TradeSideEmptyError = "Res_TradingDirectionCannotBeEmpty".GetResource() + " ";

        /// <summary>
        /// Expression-bodied, so the resource lookup runs again each time the text is read.
        /// </summary>
        private static string _AccountTypeError => "Res_AccountTypeException".GetResource();
        private static string _AccountError => "Res_AccountException".GetResource();
        private static string _StockAccountError => "Res_SecuAcctException".GetResource();

        private static string _AlgoIDEmptyError => "Res_AlgorithmNameCannotBeEmpty";
        private static string _AlgoIDNotExistError => "Res_TheNameOfTheAlgorithmIsWrongTheAlgorithmDoesNotExist";//算法ID错误，该算法不存在
        private static string _AlgoIDNotAuthError => "Res_TheAlgorithmIsNotAuthorized";


        private static string _SymbolEmptyError => "Res_StockCodeCannotBeEmpty";
        private static string _SymbolNotExistError => "Res_TheStockCodeDoesNotExist";//证券代码不存在

        private static string _TradeSideError => "Res_WrongDirection";//交易方向错误

        private static string _TargetQtyError => "Res_QuantityCannotBeEmptyOrLessThan0";//"目标数量不能为空或者小于等于0";

        /// <summary>
        /// GetErrorDescription returns this in place of the quantity message when ImportType is not
        /// Qty.
        /// </summary>
        private static string _TargetAmtError = "目标金额不能为空或者小于0";
        #endregion

        #region 内部方法

        /// <summary>
        /// 判断某个字段是否是合法的
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public bool IsFieldValide(TradeSvcCSVLineFields field)
        {
            // The out message from the symbol and trade-side checks is discarded here. Only the
            // boolean matters.
            string err;
            switch (field)
            {
                case TradeSvcCSVLineFields.AccountType:
                    return IsAccountTypeValide();
                case TradeSvcCSVLineFields.Account:
                    // Account has no check of its own here, so this case falls through to the
                    // final return false. Its state is reported through LoginResult in
                    // GetErrorDescription.
                    break;
                case TradeSvcCSVLineFields.SymbolFull:
                    return IsSymbolValide(out err);
                case TradeSvcCSVLineFields.StockAccount:
                    return IsStockAccountValid();
                case TradeSvcCSVLineFields.TargetQty:
                    return IsTargetQtyValide();
                case TradeSvcCSVLineFields.TradeSide:
                    return IsTradeSideValide(out err);
                case TradeSvcCSVLineFields.AlgoID:
                    return IsAlgoIDValide();
                case TradeSvcCSVLineFields.Param:
                    return IsParamValide();
                default:
                    break;
            }
            // Reached for Account and for any field value not listed, so both count as invalid.
            return false;
        }

        /// <summary>
        /// 判断整行数据是否合法
        /// </summary>
        /// <returns></returns>
        public bool IsValide()
        {
            string err;
            // The checks short-circuit from left to right. The cheap symbol lookup and the
            // whitelist check run before the parameter check, which may call the risk-control
            // adapter. Login state is checked separately by the preview command.
            return
                IsSymbolValide(out err) &&
                IsStockAccountValid() &&
                IsTradeSideValide(out err) &&
                IsTargetQtyValide() &&
                IsAlgoIDValide() &&
                IsParamValide();
        }

        /// <summary>
        /// 转换成AlgoParam
        /// </summary>
        /// <returns></returns>
        public AlgoParamViewModel ConvertToAlgoParam()
        {
            if (this.IsValide())
            {
                // Param is split into key/value pairs with ';' between pairs and '=' inside each
                // pair, for example "limitPrice=10;endTime=1500" gives two entries.
                var algoParamDictionary = DoDictionary(this.Param);
                AlgoParamViewModel model = new AlgoParamViewModel();
                // Loads the selected algorithm's input parameter definitions into InputParam, so
                // the values below can be matched to them by name.
                model.SelectAlgoByID(this.AlgoID);

                foreach (var kvp in algoParamDictionary)
                {
                    //查找匹配的参数
                    var match = model.InputParam.FirstOrDefault(x => x.ParamName == kvp.Key);
                    // Keys with no defined parameter of that name, such as hedgeFlag, are skipped
                    // without error.
                    if (match != null)
                    {

                        match.StringValue = kvp.Value;//升级时已经帮用户处理了两者格式不兼容问题, StringValue已经兼容了文本框中的输入格式
                    }
                }
                return model;
            }
            // Callers get null for an invalid row, including the preview command if the row
            // changed after it was enabled.
            return null;
        }

        /// <summary>
        /// 获取字段的错误提示
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public string GetErrorDescription(TradeSvcCSVLineFields field)
        {
            // Returns the message for the first failing check in each case, or string.Empty when
            // the field passes. The order of checks inside each case decides which message wins.
            switch (field)
            {
                case TradeSvcCSVLineFields.AccountType:
                    // Both branches give the same text. An empty type and an unknown type are not
                    // told apart.
                    if (string.IsNullOrEmpty(this.AccountType))
                    {
                        return _AccountTypeError;
                    }
                    else if (!IsAccountTypeValide())
                    {
                        return _AccountTypeError;
                    }

                    break;
                case TradeSvcCSVLineFields.Account:
                    // Any state other than SUCCESS counts as an account error, including
                    // INITSTATUS before a login is tried.
                    if (this.LoginResult != CreditAlgoClosePosition.AccountLoginResultType.SUCCESS)
                    {
                        return _AccountError;
                    }
                    break;
                case TradeSvcCSVLineFields.SymbolFull:
                    {
                        if (string.IsNullOrEmpty(this.SymbolFull))
                        {
                            return _SymbolEmptyError;
                        }

                        string err = "";
                        // err holds either the "symbol does not exist" text or the combined
                        // whitelist failure text set by IsSymbolValide.
                        if (!IsSymbolValide(out err))
                        {
                            return err;
                        }
                    }
                    break;
                case TradeSvcCSVLineFields.StockAccount:
                    if (!IsStockAccountValid())
                    {
                        return _StockAccountError;
                    }
                    break;
                case TradeSvcCSVLineFields.TargetQty:
                    if (!IsTargetQtyValide())
                    {
                        // Picks the message by ImportType, because Qty mode needs a whole number
                        // and the other mode accepts a decimal amount.
                        if (this.ImportType == TradeSvcImportTargetType.Qty)
                        {
                            return _TargetQtyError;
                        }
                        else
                        {
                            return _TargetAmtError;
                        }

                    }
                    break;
                case TradeSvcCSVLineFields.TradeSide:
                    if (string.IsNullOrEmpty(this.TradeSide))
                    {
                        // An empty side is caught here with its own message. IsTradeSideValide
                        // would otherwise report it with the generic wrong-direction text.
                        return _TradeSideEmptyError;
                    }
                    else
                    {
                        string error = "";
                        if (!IsTradeSideValide(out error))
                        {
                            return error;
                        }
                    }

                    break;
                case TradeSvcCSVLineFields.AlgoID:
                    if (string.IsNullOrEmpty(this.AlgoID))
                    {
                        return _AlgoIDEmptyError;
                    }
                    // The existence check must come before IsAlgoIDValide, which reads AlgoInfo
                    // from this same lookup result. It also keeps "does not exist" apart from "not
                    // authorized".
                    if (AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID) == null)
                    {
                        return _AlgoIDNotExistError;
                    }
                    if (!this.IsAlgoIDValide())
                    {
                        return _AlgoIDNotAuthError;
                    }
                    break;
                // This case repeats the steps of IsParamValide in the same order but returns text
                // instead of a boolean. Change both together, or a row could be disabled with no
                // message, or get a message while still counting as valid.
                case TradeSvcCSVLineFields.Param:
                    if (string.IsNullOrEmpty(this.AlgoID))
                    {
                        return _AlgoIDEmptyError;
                    }
                    var algoModel = AlgoHelper.GetInstance().QueryAlgoInfoByID(this.AlgoID);

                    if (algoModel == null)
                    {
                        return _AlgoIDNotExistError;
                    }
                    var baseParam = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(algoModel.Key).ToList());
                    // Returns null when Param is empty, so an empty parameter string passes both
                    // the name and value checks.
                    var CheckParam = CheckUndefinedParam(baseParam, this.Param);
                    if (CheckParam != null && CheckParam.Count > 0)
                    {
                        //以下参数不正确：{0}
                        return string.Format("Res_TheFollowingParameterNamesAreIncorrect".GetResource(WordsType.Colon | WordsType.FirstCharUpper) + "{0}", string.Join(",", CheckParam));
                    }

                    var CheckParam2 = GetInvalidAlgoParam(baseParam, this.Param);
                    if (CheckParam2 != null && CheckParam2.Count > 0)
                    {
                        //以下参数不是有效的值：{0}
                        return string.Format("Res_TheFollowingParameterValuesAreNotValidValues".GetResource(WordsType.Colon | WordsType.FirstCharUpper) + "{0}", string.Join(",", CheckParam2.Select(x => x.Key + "=" + x.Value)));
                    }

                    string err2;
                    // The risk pre-check runs only when symbol and trade side pass. Otherwise
                    // their own cells report the error and this case returns string.Empty.
                    if (IsSymbolValide(out err2) && IsTradeSideValide(out err2))
                    {
                        //执行算法预处理
                        var prms = DoDictionary(this.Param);

                        var limitPrice = prms.SafeGet("limitPrice", "");
                        var beginDate = prms.SafeGet("beginDate", "");
                        var endDate = prms.SafeGet("endDate", "");
                        var endTime = prms.SafeGet("endTime", "");
                        string beginTime = "";
                        var isDownOrUpStopStockNotTrade = prms.SafeGet("isDownOrUpStopStockNotTrade", "false").ToBoolean();
                        bool? isDownStopNotSellOrUpStopNotBuy = null;
                        // This stays null when the key is missing, so the risk check can tell an
                        // absent flag from an explicit false.
                        if (prms.ContainsKey("isDownStopNotSellOrUpStopNotBuy"))
                        {
                            isDownStopNotSellOrUpStopNotBuy = prms.SafeGet("isDownStopNotSellOrUpStopNotBuy", "false").ToBoolean();
                        }
                        // "beginTime" takes priority. "startTime" is used only when "beginTime" is
                        // absent, and with neither key the begin time stays empty.
                        if (prms.ContainsKey("beginTime"))
                        {
                            beginTime = prms["beginTime"];
                        }
                        else if (prms.ContainsKey("startTime"))
                        {
                            beginTime = prms["startTime"];
                        }
                        // Passes -1 as the fallback argument. In Qty mode the parsed quantity is
                        // sent as is.
                        double orderQty = TargetQty.ToLong(-1);
                        if (this.ImportType == TradeSvcImportTargetType.Amt)
                        {
                            var multi = CATSBizBase.GetCommodityMultiplier(SymbolFull);
                            var lastPrice = WHelper.GetCommodityLastPrice(SymbolFull);
                            if (lastPrice > 0 && multi != 0)
                            {
                                // Amount mode turns money into a quantity. For example, an amount
                                // of 100000 at a last price of 10 with a multiplier of 100 gives
                                // 100000 / 10 / 100 = 100. Without a positive price or with a zero
                                // multiplier, the value from ToLong is kept.
                                orderQty = TargetQty.ToDouble(-1) / lastPrice / multi;
                            }

                        }

                        var item = new TradeSvcCheckItem
                        {
                            acctType = AccountType,
                            acct = Account,
                            acctName = AccountName,
                            symbol = SymbolFull,
                            tradeSide = TradeSide,
                            limitPrice = limitPrice,
                            orderQty = orderQty,
                            algoBeginDate = beginDate,
                            algoEndDate = endDate,
                            algoBeginTime = beginTime,
                            algoEndTime = endTime,
                            isDownOrUpStopStockNotTrade = isDownOrUpStopStockNotTrade,
                            isAlgo = true,
                            isAlgoUpdate = false,
                            instanceId = "",
                            isDownStopNotSellOrUpStopNotBuy = isDownStopNotSellOrUpStopNotBuy
                        };

                        int ret = CATSTradeSvcRccAdapter.GetInstance().CheckTradeSvcRcc(item);
                        if (ret != (int)WhiteListCheckResult.Success)
                        {
                            // The adapter turns its own return code into the text shown to the
                            // user.
                            return CATSTradeSvcRccAdapter.GetInstance().GetErrMsg(ret);
                        }
                    }
                    break;
                default:
                    break;
            }
            return string.Empty;
        }

        public event System.EventHandler LoginResultChanged;

        /// <summary>
        /// async void, so callers cannot await it or catch its exceptions. The result arrives only
        /// through LoginResult and LoginResultChanged.
        /// </summary>
        public async void DoAccountLogin()
        {
            // The whitelist check runs with an empty trade side, so it covers only the account and
            // symbol pair. On failure, no login is tried and LoginResult keeps its earlier value.
            int ret = CATSTradeSvcRccAdapter.GetInstance().CheckItemValid(AccountType, Account, AccountName, SymbolFull, "");
            if (ret != (int)WhiteListCheckResult.Success)
            {
                AccountBackground = (Brush)Application.Current.Resources["_upbrush"];
                AccountDesc = "Res_WhitelistCheckFailed".GetResource() + "," + "Res_TheAccountOrTargetDoesNotExist".GetResource();

                return;
            }
            AccountDesc = "Res_Logging".GetResource();

            // A new handler is added on each call that gets past the whitelist check. It must be
            // in place before LoginResult is set below, because the setter raises the event
            // synchronously.
            LoginResultChanged += (object o, System.EventArgs e) =>
            {
                if (LoginResult == CreditAlgoClosePosition.AccountLoginResultType.SUCCESS)
                {
                    AccountBackground = new BrushConverter().ConvertFromString("Transparent");
                    // Clearing the description removes the "logging in" text once login succeeds.
                    AccountDesc = null;
                }
                else
                {
                    AccountBackground = (Brush)Application.Current.Resources["_upbrush"];
                    AccountDesc = "Res_AccountLoginFailed".GetResource();
                }
            };

            // The login is sent with an empty secret key.
            string scretKey = "";
            var tradeAcctReq = await CATSAccountInfoAdapter.TradeAcctLogin(AccountType, Account, scretKey);
            if (tradeAcctReq.nRetCode == (int)ErrorCode.ECODE_SUCCESS)
            {
                // This assignment fires LoginResultChanged, but only if the value differs from the
                // current one.
                LoginResult = CreditAlgoClosePosition.AccountLoginResultType.SUCCESS;
            }
            else
            {
                LoginResult = CreditAlgoClosePosition.AccountLoginResultType.FALIED;
            }


        }

        private bool IsAccountTypeValide()
        {
            // Valid only when the text is a key of the account-type map. The lookup uses the
            // dictionary's own comparer.
            return Const.WConst.AlgoCloseAccountTypeMap.ContainsKey(this.AccountType);
        }

        private bool IsSymbolValide(out string err)
        {
            err = "";
            // A symbol unknown to market data fails before any whitelist call, and gives its own
            // "does not exist" message.
            if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.SymbolFull) == null)
            {
                err = _SymbolNotExistError;
                return false;
            }
            // The trade side is passed empty, so this checks only the account and symbol pair.
            // IsTradeSideValide repeats the call with the side filled in.
            int ret = CATSTradeSvcRccAdapter.GetInstance().CheckItemValid(AccountType, Account, AccountName, SymbolFull, "");
            if (ret != (int)WhiteListCheckResult.Success)
            {
                err = "Res_WhitelistCheckFailed".GetResource() + "," + "Res_TheAccountOrTargetDoesNotExist".GetResource();
                return false;
            }
            return true;
        }

        private bool IsTradeSideValide(out string err)
        {
            err = "";
            if (string.IsNullOrEmpty(this.TradeSide))
            {
                err = _TradeSideError;
                return false;
            }
            // The same whitelist check as the symbol step, now with the side included, so a pair
            // that is allowed can still be refused for one direction.
            int ret = CATSTradeSvcRccAdapter.GetInstance().CheckItemValid(AccountType, Account, AccountName, SymbolFull, TradeSide);
            if (ret != (int)WhiteListCheckResult.Success)
            {
                err = "Res_WhitelistCheckFailed".GetResource() + "," + "Res_ThisTradingDirectionIsNotAllowedToPlaceAnOrder".GetResource();
                return false;
            }
            return true;
        }

        private bool IsStockAccountValid()
        {
            // Only an exactly empty string fails. Any other value, whitespace included, passes.
            return StockAccount != string.Empty;
        }
        /// <summary>
        /// Empty text fails. In Qty mode the text must parse as a long, so "12.5" fails; in the
        /// other mode it must parse as a double, so "12.5" passes. Zero is accepted in both modes
        /// and negative values fail.
        /// </summary>
        public bool IsTargetQtyValide()
        {
            if (!string.IsNullOrEmpty(TargetQty))
            {
                if (ImportType == TradeSvcImportTargetType.Qty)
                {
                    long result;
                    if (long.TryParse(TargetQty, out result))
                    {
                        return result >= 0;
                    }
                }
                else
                {
                    double result;
                    if (double.TryParse(TargetQty, out result))
                    {
                        return result >= 0;
                    }

                }
            }
            return false;
        }

        private bool IsAlgoIDValide()
        {
            //可见，并可用 并且是证券金融的
            return AlgoHelper.GetInstance().IsAlgoVisible(AlgoID) && AlgoHelper.GetInstance().IsAlgoEnabled(AlgoID) && AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID).AlgoInfo.sOwner.Contains("证券金融");
        }

        /// <summary>
        /// Public and static, so ConvertToAlgoParam, both parameter checks and the risk pre-check
        /// all split Param the same way.
        /// </summary>
        public static Dictionary<string, string> DoDictionary(string paramValueString)
        {
            return paramValueString.StringToDic(";", "=");
        }

        private List<string> CheckUndefinedParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            if (paramList == null || string.IsNullOrEmpty(paramValueString))
            {
                return null;
            }
            var paramDictionary = DoDictionary(paramValueString);
            var paramDefList = paramList.Select(x => x.ParamName).ToList();
            // Lists keys in Param that no defined parameter has. For example, Param
            // "a=1;b=2;hedgeFlag=1" with only "a" defined gives [b, hedgeFlag] before the next
            // line.
            var resultList = paramDictionary.Keys.ToList().Except(paramDefList).ToList();
            // hedgeFlag is always allowed even though the algorithm does not define it, so it
            // never shows up as an undefined name.
            resultList.Remove("hedgeFlag");
            return resultList;
        }
        private Dictionary<string, string> GetInvalidAlgoParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            if (paramList == null || string.IsNullOrEmpty(paramValueString))
            {
                return null;
            }
            var paramDictionary = DoDictionary(paramValueString);

            Dictionary<string, string> invalidParamDic = new Dictionary<string, string>();
            foreach (var kvp in paramDictionary)
            {
                // Only defined names are value-checked. Unknown names are left to
                // CheckUndefinedParam, so one key never appears in both lists.
                var match = paramList.FirstOrDefault(x => x.ParamName == kvp.Key);
                if (match != null && !match.IsStringValueValide(kvp.Value))
                {
                    // An empty result means every defined value passed. Callers treat empty and
                    // null alike.
                    invalidParamDic[kvp.Key] = kvp.Value;
                }
            }
            return invalidParamDic;
        }

        private bool IsParamValide()
        {
            var algoModel = AlgoHelper.GetInstance().QueryAlgoInfoByID(this.AlgoID);

            // An algorithm ID missing from the catalogue makes the row invalid. An empty ID ends
            // up here too unless the lookup finds an entry for it.
            if (algoModel != null)
            {
                var baseParam = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(algoModel.Key).ToList());
                var CheckParam = CheckUndefinedParam(baseParam, this.Param);
                if (CheckParam != null && CheckParam.Count > 0)
                {
                    return false;
                }
                var CheckParam2 = GetInvalidAlgoParam(baseParam, this.Param);
                if (CheckParam2 != null && CheckParam2.Count > 0)
                {
                    return false;
                }

                string err2;
                // When symbol or side fails, this skips the risk check and returns true. IsValide
                // still fails on those checks, because it tests them before this method.
                if (IsSymbolValide(out err2) && IsTradeSideValide(out err2))
                {
                    //执行算法预处理
                    var prms = DoDictionary(this.Param);

                    var limitPrice = prms.SafeGet("limitPrice", "");
                    var beginDate = prms.SafeGet("beginDate", "");
                    var endDate = prms.SafeGet("endDate", "");
                    var endTime = prms.SafeGet("endTime", "");
                    string beginTime = "";
                    bool isDownOrUpStopStockNotTrade = prms.SafeGet("isDownOrUpStopStockNotTrade", "false").ToBoolean();
                    bool? isDownStopNotSellOrUpStopNotBuy = null;
                    if (prms.ContainsKey("isDownStopNotSellOrUpStopNotBuy"))
                    {
                        isDownStopNotSellOrUpStopNotBuy = prms.SafeGet("isDownStopNotSellOrUpStopNotBuy", "false").ToBoolean();
                    }
                    if (prms.ContainsKey("beginTime"))
                    {
                        beginTime = prms["beginTime"];
                    }
                    else if (prms.ContainsKey("startTime"))
                    {
                        beginTime = prms["startTime"];
                    }
                    // Builds the same quantity as GetErrorDescription, including the
                    // amount-to-quantity division, so both paths send identical requests to the
                    // risk check.
                    double orderQty = TargetQty.ToLong(-1);
                    if (this.ImportType == TradeSvcImportTargetType.Amt)
                    {
                        var multi = CATSBizBase.GetCommodityMultiplier(SymbolFull);
                        var lastPrice = WHelper.GetCommodityLastPrice(SymbolFull);
                        if (lastPrice > 0 && multi != 0)
                        {
                            orderQty = TargetQty.ToDouble(-1) / lastPrice / multi;
                        }

                    }

                    var item = new TradeSvcCheckItem
                    {
                        acctType = AccountType,
                        acct = Account,
                        acctName = AccountName,
                        symbol = SymbolFull,
                        tradeSide = TradeSide,
                        limitPrice = limitPrice,
                        orderQty = orderQty,
                        algoBeginDate = beginDate,
                        algoEndDate = endDate,
                        algoBeginTime = beginTime,
                        algoEndTime = endTime,
                        isDownOrUpStopStockNotTrade = isDownOrUpStopStockNotTrade,
                        isAlgo = true,
                        isAlgoUpdate = false,
                        instanceId = "",
                        isDownStopNotSellOrUpStopNotBuy = isDownStopNotSellOrUpStopNotBuy
                    };

                    int ret = CATSTradeSvcRccAdapter.GetInstance().CheckTradeSvcRcc(item);
                    if (ret != (int)WhiteListCheckResult.Success)
                    {
                        return false;
                    }
                }
                // Reached when the parameters are well formed and the risk check passed, or was
                // skipped because symbol or side failed.
                return true;
            }
            return false;
        }

        #endregion

    }
}
