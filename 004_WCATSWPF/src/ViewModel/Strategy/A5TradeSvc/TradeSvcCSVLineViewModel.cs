/*
 * Holds one imported CSV row for an algorithmic trade-service order: the account, symbol, side,
 * target quantity or amount, algorithm ID and packed parameter string, each exposed as a bindable
 * property. ImportType decides whether TargetQty is read as a whole-number quantity or a decimal
 * amount. Validation runs in layers: local parsing, market-data symbol lookup, whitelist checks
 * through CATSTradeSvcRccAdapter, algorithm metadata from AlgoHelper, and a final risk check built
 * from the parsed parameters. DoAccountLogin must set LoginResult to SUCCESS before PreviewCommand
 * can run; the command then converts the row into an AlgoParamViewModel and shows it in a modal
 * preview window.
 */
using CATSBizManager_CSharp;
using CefSharp;
using DynamicData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PaaSLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Net.Mime;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.View;
using WCATSWPF.View.Strategy;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition;
using Window = System.Windows.Window;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    public class TradeSvcCSVLineViewModel : BaseViewModel
    {
        /// <summary>
        /// Evaluated once when the type is initialised, so this text keeps the language active at
        /// that moment, unlike the resource-backed properties further down, which look up the
        /// resource on every read.
        /// </summary>
        private static readonly string _TradeSideEmptyError = $"{ResourcesHelper.GetResource("Res_TradingDirectionCannotBeEmpty")} ";
        private static string _TargetAmtError = $"目标金额不能为空或者小于0";

        /// <summary>
        /// Chooses how TargetQty is parsed and checked: Qty needs a non-negative long, Amt needs a
        /// non-negative double that is turned into a quantity before the risk check.
        /// </summary>
        private TradeSvcImportTargetType _ImportType;
        public TradeSvcImportTargetType ImportType
        {
            get => _ImportType;
            set => UpdateProperty(ref _ImportType, value);
        }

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
        /// The import type is fixed when the row is created; no other line of this class changes
        /// it.
        /// </summary>
        public TradeSvcCSVLineViewModel(TradeSvcImportTargetType type)
        {
            ImportType = type;
        }

        public string AccountType
        {
            get { return _AccountType; }
            set
            {
                if (_AccountType != value)
                {
                    _AccountType = value;
                    OnPropertyChanged(nameof(AccountType));
                }
            }
        }

        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged(nameof(Account));
                }
            }
        }

        public string AccountName
        {
            get { return _AccountName; }
            set
            {
                if (_AccountName != value)
                {
                    _AccountName = value;
                    OnPropertyChanged(nameof(AccountName));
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
                    OnPropertyChanged(nameof(SymbolFull));
                }
            }
        }

        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged(nameof(TradeSide));
                }
            }
        }

        public string StockAccount
        {
            get { return _StockAccount; }
            set
            {
                if (_StockAccount != value)
                {
                    _StockAccount = value;
                    OnPropertyChanged(nameof(StockAccount));
                }
            }
        }

        public string TargetQty
        {
            get => _TargetQty;
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged(nameof(TargetQty));
                }
            }
        }

        public string AlgoID
        {
            get { return _AlgoID; }
            set
            {
                if (_AlgoID != value)
                {
                    _AlgoID = value;
                    OnPropertyChanged(nameof(AlgoID));
                }
            }
        }

        public string Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        /// <summary>
        /// Starts as INITSTATUS, so a new row counts as not logged in for both PreviewCommand and
        /// the Account error text until DoAccountLogin finishes.
        /// </summary>
        private AccountLoginResultType _LoginResult = AccountLoginResultType.INITSTATUS;
        public AccountLoginResultType LoginResult
        {
            get => _LoginResult;
            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged(nameof(LoginResult));
                    // Raised only when the value actually changes, after the property
                    // notification; setting the same result twice runs no handlers.
                    LoginResultChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        //显示结果状态
        private string _AccountDesc;
        /// <summary>
        /// Set to the whitelist or login message on failure and back to null after a successful
        /// login, so an empty description means nothing to report.
        /// </summary>
        public string AccountDesc
        {
            get => _AccountDesc;
            set
            {
                if (_AccountDesc != value)
                {
                    _AccountDesc = value;
                    OnPropertyChanged(nameof(AccountDesc));
                }
            }
        }


        //显示背景颜色
        private object _AccountBackground = (Brush)Application.Current.Resources["_downbrush"];
        public object AccountBackground
        {
            get => _AccountBackground;
            set
            {
                if (_AccountBackground != value)
                {
                    _AccountBackground = value;
                    OnPropertyChanged(nameof(AccountBackground));
                }
            }
        }

        private ICommand _PreviewCommand;
        public ICommand PreviewCommand
        {
            get
            {
                if (_PreviewCommand == null)
                {
                    // Built on first access and then reused, so every binding to PreviewCommand
                    // shares one command instance.
                    _PreviewCommand = new RelayCommand((param) =>
                        {                           
                            // Carries the row's base order fields under the keys the preview view
                            // model expects; TargetQty goes through unchanged, so in Amt mode the
                            // preview receives the amount text.
                            var dict = new Dictionary<string, string>()
                            {
                                { "account",Account},
                                {"accountType",AccountType },
                                {"symbolFull",SymbolFull },
                                {"targetQty",TargetQty.ToString()},
                                {"tradeSide",TradeSide }
                            };

                            // ConvertToAlgoParam returns null for an invalid row, but CanExecute
                            // below already requires IsValide, so under normal command routing the
                            // preview gets a filled parameter set.
                            CreditAlgoCloseAddViewModel vm = new CreditAlgoCloseAddViewModel(dict, ConvertToAlgoParam(), "A5TradeSvc");
                            // Locks the base order fields so the preview cannot change the
                            // account, symbol, side or quantity taken from the CSV row.
                            vm.CanBaseParamChange = false;
                            var window = new DefaultWindow()
                            {
                                Title = ResourcesHelper.GetResource("Res_AlgorithmTransactionPreview"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = LocalizationHelper.Singleton.IsZh ? 460 : 500,
                                Height = 580,
                                Content = vm
                            };

                            // The preview view model closes its own window through RequestClose;
                            // without this handler its close request would leave the dialog open.
                            vm.RequestClose += delegate
                            {
                                window.Close();
                            };
                            // Modal call: the command does not return until the preview window has
                            // closed.
                            window.ShowDialog();

                        },
                        (param) => 
                        {
                            // Needs a successful account login and a fully valid row; IsValide
                            // reaches market data, the whitelist and the risk check, so this runs
                            // each time WPF requeries the command.
                            return LoginResult == AccountLoginResultType.SUCCESS && IsValide();
                        });
                }

                return _PreviewCommand;
            }
        }

        public event EventHandler LoginResultChanged;

        /// <summary>
        /// Declared async void, so callers cannot await it; the result reaches the UI only through
        /// LoginResult, LoginResultChanged, AccountDesc and AccountBackground.
        /// </summary>
        public async void DoAccountLogin(string operatorNo, string operatorPasswd)
        {
            // Runs the whitelist check with an empty trade side before any login attempt; on
            // failure the row is marked red, no login happens and LoginResult keeps its previous
            // value.
            if (CATSTradeSvcRccAdapter.GetInstance().CheckItemValid(AccountType, Account, AccountName, SymbolFull, "") != (int) WhiteListCheckResult.Success) //白名单检验报错
            {
                AccountBackground = (Brush)Application.Current.Resources["_upbrush"];
                AccountDesc = ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "," + ResourcesHelper.GetResource("Res_TheAccountOrTargetDoesNotExist");
            }
            else
            {
                AccountDesc = ResourcesHelper.GetResource("Res_Logging");

                // Attached before the login call so it is already in place when LoginResult is
                // assigned below; on success it clears the red marking and the message, on failure
                // it shows the login-failed text.
                LoginResultChanged += (o,e)=>
                {                    
                    if (LoginResult == AccountLoginResultType.SUCCESS)
                    {
                        AccountBackground = new BrushConverter().ConvertFromString("Transparent");
                        AccountDesc = null;
                    }
                    else
                    {
                        AccountBackground = (Brush)Application.Current.Resources["_upbrush"];
                        AccountDesc = ResourcesHelper.GetResource("Res_AccountLoginFailed");
                    }
                };
                // Extra login options as one pipe-separated string of key=value pairs, carrying
                // the operator's ID and the force-login flag.
                var pass = "UserID=" + operatorNo + "|UserForceLogin=1";
                CRetVal<CATSSubAcct> result = await CATSAccountInfoAdapter.TradeAcctLogin(AccountType, Account, operatorPasswd, pass);
                // A return code of 0 counts as success; any other code, negative or positive,
                // marks the login as failed.
                if (result.nRetCode == 0)
                {
                    LoginResult = AccountLoginResultType.SUCCESS;
                }
                else
                {
                    LoginResult = AccountLoginResultType.FALIED;
                }
            }

        }

        /// <summary>
        /// Answers for one column whether it is valid, without producing a message;
        /// GetErrorDescription gives the matching text.
        /// </summary>
        public bool IsFieldValide(TradeSvcCSVLineFields field)
        {
            switch (field)
            {
                case TradeSvcCSVLineFields.AccountType:
                    return IsAccountTypeValide();
                case TradeSvcCSVLineFields.SymbolFull:
                    string symbolErr;
                    return IsSymbolValide(out symbolErr);
                case TradeSvcCSVLineFields.StockAccount:
                    return IsStockAccountValid();
                case TradeSvcCSVLineFields.TargetQty:
                    return IsTargetQtyValide();
                case TradeSvcCSVLineFields.TradeSide:
                    string tradeSideErr;
                    return IsTradeSideValide(out tradeSideErr);
                case TradeSvcCSVLineFields.AlgoID:
                    return IsAlgoIDValide();
                case TradeSvcCSVLineFields.Param:
                    return IsParamValide();
                // Fields without a case here, such as Account, always report invalid through this
                // method.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Row-level check used by PreviewCommand and ConvertToAlgoParam. The &amp;&amp; chain
        /// stops at the first failure, so the costly parameter and risk check only runs once the
        /// symbol, stock account, side, target and algorithm have passed. AccountType and login
        /// state are not part of it.
        /// </summary>
        public bool IsValide()
        {
            string symbolErr;
            string tradeSideErr;
            return IsSymbolValide(out symbolErr)
                && IsStockAccountValid()
                && IsTradeSideValide(out tradeSideErr)
                && IsTargetQtyValide()
                && IsAlgoIDValide()
                && IsParamValide();
        }

        /// <summary>
        /// 将CSV行转换成算法参数
        /// </summary>
        public AlgoParamViewModel ConvertToAlgoParam()
        {
            // Returns null for an invalid row instead of a half-filled parameter set.
            if (IsValide())
            {
                Dictionary<string, string> paramDict = DoDictionary(Param);
                AlgoParamViewModel result = new AlgoParamViewModel(null);
                // Loads the input parameter definitions of the chosen algorithm into
                // result.InputParam, which the loop below then fills.
                result.SelectAlgoByID(AlgoID, false);
                foreach (var input in paramDict)
                {
                    // Keys with no matching parameter definition, such as hedgeFlag, are skipped
                    // here without an error.
                    BaseAlgoParam modelParam = result.InputParam.FirstOrDefault(x => x.ParamName == input.Key);
                    if (modelParam != null)
                    {
                        // Values are assigned as raw strings; IsParamValide has already checked
                        // them with IsStringValueValide.
                        modelParam.StringValue = input.Value;
                    }
                }

                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取错误提示
        /// </summary>
        public string GetErrorDescription(TradeSvcCSVLineFields field)
        {
            // Returns the first problem found for the given column, or string.Empty when the
            // column passes. The Param branch repeats the steps of IsParamValide but returns a
            // message at each step, so a change to one of the two needs the same change in the
            // other.
            switch (field)
            {
                case TradeSvcCSVLineFields.AccountType:
                    
                    // An empty account type and an unrecognised one give the same message.
                    if (string.IsNullOrEmpty(AccountType))
                    {
                        return _AccountTypeError;
                    }
                    else if (!IsAccountTypeValide())
                    {
                        return _AccountTypeError;
                    }
                    break;
                case TradeSvcCSVLineFields.Account:
                    // The Account column is judged only by login state, so it shows an error until
                    // DoAccountLogin succeeds, including while the login is still running.
                    if (LoginResult != AccountLoginResultType.SUCCESS)
                    {
                        return _AccountError;
                    }
                    break;
                case TradeSvcCSVLineFields.SymbolFull:
                    if (string.IsNullOrEmpty(SymbolFull))
                    {
                        return _SymbolEmptyError;
                    }
                    else
                    {
                        string symbolErr = "";
                        if (!IsSymbolValide(out symbolErr))
                        {
                            return symbolErr;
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
                    // The message depends on the import type: the quantity text in Qty mode, the
                    // hard-coded amount text in Amt mode.
                    if (!IsTargetQtyValide())
                    {
                        if (ImportType == TradeSvcImportTargetType.Qty) //20250305 策略端支持导入金额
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
                    if (string.IsNullOrEmpty(TradeSide))
                    {
                        return _TradeSideEmptyError;
                    }
                    else
                    {
                        string sideErr = "";
                        if (!IsTradeSideValide(out sideErr))
                        {
                            return sideErr;
                        }
                    }
                    break;
                case TradeSvcCSVLineFields.AlgoID:
                    if (string.IsNullOrEmpty(AlgoID))
                    {
                        return _AlgoIDEmptyError;
                    }
                    else if (AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID) == null)
                    {
                        return _AlgoIDNotExistError;
                    }
                    else if (!IsAlgoIDValide())
                    {
                        return _AlgoIDNotAuthError;
                    }
                    break;
                case TradeSvcCSVLineFields.Param:
                    // Parameters can only be checked against a known algorithm, so a missing or
                    // unknown algorithm ID is reported on this column as well.
                    if (string.IsNullOrEmpty(AlgoID))
                    {
                        return _AlgoIDEmptyError;
                    }
                    else
                    {
                        var algo = AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID);
                        if (algo == null)
                        {
                            return _AlgoIDNotExistError;
                        }

                        // Loads the algorithm's base parameter definitions, which are the
                        // reference for both the name check and the value check below.
                        ObservableCollection<BaseAlgoParam> paramList = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance()
                            .LoadBaseParam(algo.Key, false).ToList());
                        // Names are checked before values; a name the algorithm does not define is
                        // reported even if its value would be acceptable.
                        var controlErrorParam = CheckUndefinedParam(paramList, Param);
                        if (controlErrorParam != null && controlErrorParam.Count > 0)
                        {
                            return string.Format(ResourcesHelper.GetResource("Res_TheFollowingParameterNamesAreIncorrect", WordsType.EXTEND) + "{0}", string.Join(",", controlErrorParam));
                        }
                        else
                        {
                            // Only values of known names are checked; the message lists each bad
                            // pair as name=value joined by commas.
                            var controlErrorParamValue = GetInvalidAlgoParam(paramList, Param);
                            if (controlErrorParamValue != null && controlErrorParamValue.Count > 0)
                            {
                                return string.Format(ResourcesHelper.GetResource("Res_TheFollowingParameterValuesAreNotValidValues", WordsType.EXTEND) + "{0}",
                                       string.Join(",", controlErrorParamValue.Select(x => x.Key + "=" + x.Value)));
                            }
                            else
                            {
                                //检验人工交易下单的行情类参数
                                string symbolErr;
                                string tradeSideErr;
                                // The risk check needs a valid symbol and side; if either fails,
                                // this step is skipped and the Param column shows no error, since
                                // those columns report their own problems.
                                if (IsSymbolValide(out symbolErr)
                                    && IsTradeSideValide(out tradeSideErr))
                                {
                                    Dictionary<string, string> paramDict = DoDictionary(Param);
                                    // Missing keys become empty strings, except the limit-up/down
                                    // flag, which defaults to "false".
                                    var price = paramDict.SafeGet("limitPrice", "");
                                    var start = paramDict.SafeGet("beginDate", "");
                                    var stop = paramDict.SafeGet("endDate", "");
                                    var deadLine = paramDict.SafeGet("endTime", "");
                                    var priceStart = "";
                                    var isDownOrUpStopStockNotTrade = paramDict.SafeGet("isDownOrUpStopStockNotTrade", "false").ToBoolean();

                                    //20250214启新增参数，兼容旧参数
                                    bool? isDownStopNotSellOrUpStopNotBuy = null;
                                    // Stays null when the key is absent, so the risk check can
                                    // tell a missing flag from an explicit false.
                                    if(paramDict.ContainsKey("isDownStopNotSellOrUpStopNotBuy"))
                                    {
                                        isDownStopNotSellOrUpStopNotBuy = paramDict.SafeGet("isDownStopNotSellOrUpStopNotBuy", "false").ToBoolean();
                                    }


                                    // beginTime takes precedence; startTime is used only when
                                    // beginTime is absent, and with neither the begin time stays
                                    // empty.
                                    if (paramDict.ContainsKey("beginTime"))
                                    {
                                        priceStart = paramDict["beginTime"];
                                    }
                                    else if (paramDict.ContainsKey("startTime"))
                                    {
                                        priceStart = paramDict["startTime"];
                                    }

                                    //算法交易从csv文件导入目标金额，校验时需要将金额转换成数量校验
                                    double orderQty = TargetQty.ToLong(-1);
                                    if (ImportType == TradeSvcImportTargetType.Amt)
                                    {
                                        //按照目标金额
                                        double mul = CATSBizManager_CSharp.CATSBizBase.GetCommodityMultiplier(SymbolFull, "");
                                        double price2 = WHelper.GetCommodityLastPrice(SymbolFull);
                                        if (price2 > 0 && mul != 0)
                                        {
                                            // Amount divided by last price and contract
                                            // multiplier, e.g. 100000 / 10 / 100 gives a quantity
                                            // of 100. Without a positive price or with a
                                            // multiplier of 0, the long-based value from above is
                                            // kept.
                                            orderQty = TargetQty.ToDouble(-1) / price2 / mul;
                                        }
                                    }

                                    // Always sent as a new algorithm order: isAlgo true,
                                    // isAlgoUpdate false and no instance ID.
                                    TradeSvcCheckItem item = new TradeSvcCheckItem()
                                    {
                                        acctType = AccountType,
                                        acct = Account,
                                        acctName = AccountName,
                                        symbol = SymbolFull,
                                        tradeSide = TradeSide,
                                        limitPrice = price,
                                        orderQty = orderQty,
                                        algoBeginDate = start,
                                        algoEndDate = stop,
                                        algoBeginTime = priceStart,
                                        algoEndTime = deadLine,
                                        isDownOrUpStopStockNotTrade = isDownOrUpStopStockNotTrade,
                                        isAlgo = true,
                                        isAlgoUpdate = false,
                                        instanceId = "",
                                        isDownStopNotSellOrUpStopNotBuy = isDownStopNotSellOrUpStopNotBuy
                                    };

                                    // Any result other than Success is turned into a message by
                                    // the adapter from that same code.
                                    int result = CATSTradeSvcRccAdapter.GetInstance().CheckTradeSvcRcc(item);
                                    if (result != (int) WhiteListCheckResult.Success)
                                    {
                                        return CATSTradeSvcRccAdapter.GetInstance().GetErrMsg(result);
                                    }
                                }

                            }
                        }
                    }
                    break;
            }

            // Reached for every column that passed, and for fields with no case in the switch.
            return string.Empty;
        }

        /// <summary>
        /// Looked up on every read, so these messages follow the current language resources.
        /// </summary>
        private static string _AccountTypeError
        {
            get { return ResourcesHelper.GetResource("Res_AccountTypeException"); }
        }

        private static string _AccountError
        {
            get { return ResourcesHelper.GetResource("Res_AccountException"); }
        }

        private static string _StockAccountError
        {
            get { return ResourcesHelper.GetResource("Res_SecuAcctException"); }
        }

        /// <summary>
        /// These properties return the resource key text itself without a ResourcesHelper lookup.
        /// </summary>
        private static string _AlgoIDEmptyError
        {
            get { return "Res_AlgorithmNameCannotBeEmpty"; }
        }
        private static string _AlgoIDNotExistError
        {
            get { return "Res_TheNameOfTheAlgorithmIsWrongTheAlgorithmDoesNotExist"; }
        }
        private static string _AlgoIDNotAuthError
        {
            get { return "Res_TheAlgorithmIsNotAuthorized"; }
        }

        private static string _SymbolEmptyError
        {
            get { return "Res_StockCodeCannotBeEmpty"; }
        }

        private static string _SymbolNotExistError
        {
            get { return "Res_TheStockCodeDoesNotExist"; }
        }

        private static string _TradeSideError
        {
            get { return "Res_WrongDirection"; }
        }

        private static string _TargetQtyError
        {
            get { return "Res_QuantityCannotBeEmptyOrLessThan0"; }
        }

        /// <summary>
        /// 检验账户类型是否合法
        /// </summary>
        private bool IsAccountTypeValide()
        {
            // The account type is valid only if CATSBizBase accepts it as an A5 OPR0 account type.
            return CATSBizBase.IsA5OPR0Acct(AccountType);
        }

        /// <summary>
        /// 检验标的是否合法
        /// </summary>
        private bool IsSymbolValide(out string err)
        {
            err = "";
            // A symbol unknown to the market-data manager fails here before the whitelist is
            // asked, giving a more precise message.
            if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) == null)
            {
                err =  _SymbolNotExistError; //后端里没有对标的强校验 所以补充一下校验 是否有该标的且在白名单内
                return false;
            }

            // Whitelist check for account and symbol with an empty trade side, so the side is not
            // part of this check.
            if (CATSTradeSvcRccAdapter.GetInstance().CheckItemValid(AccountType, Account, AccountName, SymbolFull, "") != (int) WhiteListCheckResult.Success) //白名单校验不通过
            {
                err = ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "," + ResourcesHelper.GetResource("Res_TheAccountOrTargetDoesNotExist");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检验交易方向是否合法
        /// </summary>
        private bool IsTradeSideValide( out string err)
        {
            err = "";
            // An empty side gets the general wrong-direction key here, while GetErrorDescription
            // shows its own empty-side message first.
            if (string.IsNullOrEmpty(TradeSide))
            {
                err = _TradeSideError;
                return false;
            }

            // Checked again with the actual side, so a symbol allowed in the whitelist can still
            // be refused for this direction.
            if (CATSTradeSvcRccAdapter.GetInstance().CheckItemValid(AccountType, Account, AccountName, SymbolFull, TradeSide) != (int) WhiteListCheckResult.Success) //白名单校验不通过
            {
                err = ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "," + ResourcesHelper.GetResource("Res_ThisTradingDirectionIsNotAllowedToPlaceAnOrder");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检验证券账号是否合法
        /// </summary>
        /// <returns></returns>
        private bool IsStockAccountValid()
        {
            // Only checks for presence; the content of the stock account is not validated.
            return StockAccount != string.Empty;
        }

        /// <summary>
        /// 检验目标数量或者目标金额是否合法
        /// </summary>
        public bool IsTargetQtyValide()
        {
            // An empty target is invalid in both modes. Qty mode accepts "0" and "100" but rejects
            // "100.5" and "-1". Amt mode also accepts decimals such as "1500.75", but not negative
            // values.
            if (!string.IsNullOrEmpty(TargetQty))
            {
                if (ImportType == TradeSvcImportTargetType.Qty) //按照目标数量
                {
                    long amount;
                    if (long.TryParse(TargetQty, out amount))
                    {
                        return amount >= 0;
                    }
                }
                else //按照目标金额
                {
                    double amount;
                    if (double.TryParse(TargetQty, out amount))
                    {
                        return amount >= 0;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// 检验算法是否合法
        /// </summary>
        /// <returns></returns>
        private bool IsAlgoIDValide()
        {
            // All three must hold: the algorithm is visible, enabled, and its owner text contains
            // the fixed text in this line. The lookup is only dereferenced after the first two
            // checks pass.
            return AlgoHelper.GetInstance().IsAlgoVisible(AlgoID) && AlgoHelper.GetInstance().IsAlgoEnabled(AlgoID) && AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID).AlgoInfo.sOwner.Contains("证券金融");
        }
       
        
        public static Dictionary<string, string> DoDictionary(string paramValueString)
        {
            // Splits the packed Param text into a dictionary with ';' and '=' as separators, e.g.
            // "limitPrice=10.5;endTime=14:55:00" is meant to give the keys limitPrice and endTime.
            return WHelper.StringToDic(paramValueString, ";", "=");
        }

        /// <summary>
        /// 对应模型
        /// 检查excel是否存在未定义或者多余的参数
        /// </summary>
        private List<string> CheckUndefinedParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            // Returns null for an empty Param or no definitions; callers treat null like an empty
            // list, so a row without parameters passes this check.
            if (paramList == null || string.IsNullOrEmpty(paramValueString))
            {
                return null;
            }

            Dictionary<string, string> paramDict = DoDictionary(paramValueString);

            List<string> paramNameList = paramList.Select(x => x.ParamName).ToList();
            List<string> dictNameList = paramDict.Keys.ToList();
            // Keeps the names given in the CSV that the algorithm does not define, e.g.
            // definitions limitPrice and endTime with "limitPrice=1;foo=2;hedgeFlag=0" leave foo
            // and hedgeFlag, and hedgeFlag is then removed as always allowed.
            var diffParam = dictNameList.Except(paramNameList).ToList();

            //排除hedgeFlag定义
            diffParam.Remove("hedgeFlag");

            return diffParam;
        }

        /// <summary>
        /// 对应模型
        /// 检查对当前算法中，有算法参数的合规性
        /// </summary>
        /// <returns>返回错误的参数名字</returns>
        private Dictionary<string, string> GetInvalidAlgoParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            // Null for an empty Param or no definitions, which callers also treat as no invalid
            // values.
            if (paramList == null || string.IsNullOrEmpty(paramValueString))
            {
                return null;
            }

            Dictionary<string, string> paramDict = DoDictionary(paramValueString);

            var result = new Dictionary<string, string>();
            foreach (var input in paramDict)
            {
                BaseAlgoParam param = paramList.FirstOrDefault(x => x.ParamName == input.Key);
                // Unknown names are ignored here because CheckUndefinedParam reports them; each
                // bad value is stored under its name, so a repeated key keeps the last value.
                if (param != null && !param.IsStringValueValide(input.Value))
                {
                    result[input.Key] = input.Value;
                }
            }

            return result;
        }

        private bool IsParamValide()
        {
            // An algorithm ID that is empty or unknown makes the whole parameter check fail.
            var algo = AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID);
            if (algo != null)
            {
                ObservableCollection<BaseAlgoParam> paramList = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance()
                    .LoadBaseParam(algo.Key, false).ToList());
                var controlErrorParam = CheckUndefinedParam(paramList, Param);
                if (controlErrorParam != null && controlErrorParam.Count > 0)
                {
                    return false;
                }
                else
                {
                    var controlErrorParamValue = GetInvalidAlgoParam(paramList, Param);
                    if (controlErrorParamValue != null && controlErrorParamValue.Count > 0)
                    {
                        return false;
                    }
                    else
                    {
                        //检验人工交易下单的行情类参数
                        string symbolErr;
                        string tradeSideErr;
                        // The risk check only runs when the symbol and side pass; otherwise this
                        // method can still return true, and IsValide rejects the row through its
                        // own symbol and side checks.
                        if (IsSymbolValide(out symbolErr)
                            && IsTradeSideValide(out tradeSideErr))
                        {
                            Dictionary<string, string> paramDict = DoDictionary(Param);
                            var price = paramDict.SafeGet("limitPrice", "");
                            var start = paramDict.SafeGet("beginDate", "");
                            var stop = paramDict.SafeGet("endDate", "");
                            var deadLine = paramDict.SafeGet("endTime", "");
                            var priceStart = "";
                            var isDownOrUpStopStockNotTrade = paramDict.SafeGet("isDownOrUpStopStockNotTrade", "false").ToBoolean();

                            //20250214启新增参数，兼容旧参数
                            bool? isDownStopNotSellOrUpStopNotBuy = null;
                            if (paramDict.ContainsKey("isDownStopNotSellOrUpStopNotBuy"))
                            {
                                isDownStopNotSellOrUpStopNotBuy = paramDict.SafeGet("isDownStopNotSellOrUpStopNotBuy", "false").ToBoolean();
                            }

                            if (paramDict.ContainsKey("beginTime"))
                            {
                                priceStart = paramDict["beginTime"];
                            }
                            else if (paramDict.ContainsKey("startTime"))
                            {
                                priceStart = paramDict["startTime"];
                            }

                            //算法交易从csv文件导入目标金额，校验时需要将金额转换成数量校验
                            double orderQty = TargetQty.ToLong(-1);
                            if (ImportType == TradeSvcImportTargetType.Amt)
                            {
                                //按照目标金额
                                double mul = CATSBizManager_CSharp.CATSBizBase.GetCommodityMultiplier(SymbolFull, "");
                                double price2 = WHelper.GetCommodityLastPrice(SymbolFull);
                                if (price2 > 0 && mul != 0)
                                {
                                    orderQty = TargetQty.ToDouble(-1) / price2 / mul;
                                }
                            }

                            TradeSvcCheckItem item = new TradeSvcCheckItem()
                            {
                                acctType = AccountType,
                                acct = Account,
                                acctName = AccountName,
                                symbol = SymbolFull,
                                tradeSide = TradeSide,
                                limitPrice = price,
                                orderQty = orderQty,
                                algoBeginDate = start,
                                algoEndDate = stop,
                                algoBeginTime = priceStart,
                                algoEndTime = deadLine,
                                isDownOrUpStopStockNotTrade = isDownOrUpStopStockNotTrade,
                                isAlgo = true,
                                isAlgoUpdate = false,
                                instanceId = "",
                                isDownStopNotSellOrUpStopNotBuy = isDownStopNotSellOrUpStopNotBuy
                            };

                            int result = CATSTradeSvcRccAdapter.GetInstance().CheckTradeSvcRcc(item);
                            if (result != (int) WhiteListCheckResult.Success)
                            {
                                return false;
                            }
                        }

                    }
                }

                // Reached when the name check, the value check and, if it ran, the risk check all
                // passed.
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
