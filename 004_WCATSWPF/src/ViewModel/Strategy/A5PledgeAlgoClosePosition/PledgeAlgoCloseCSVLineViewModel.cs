/*
 * Holds one imported row of a pledge-security algorithmic close batch as bindable string
 * properties, checks each cell against the market-data commodity lookup, the algorithm registry
 * and that algorithm's parameter definitions, and builds the error text shown for each cell.
 * DoAccountLogin logs the row's account in asynchronously, and its outcome drives LoginResult, the
 * account cell's background and description, and whether PreviewCommand can run. PreviewCommand
 * turns the row into an AlgoParamViewModel through ConvertToAlgoParam and opens it in a modal
 * preview window with the base order fields locked. Parameters arrive as one string of name=value
 * pairs, which the validators and the converter all split through DoDictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    /// <summary>
    /// 质押券算法平仓行情
    /// </summary>
    public class PledgeAlgoCloseCSVLineViewModel : BaseViewModel
    {
        /// <summary>
        /// Text fields start as an empty string rather than null, so IsStockAccountValid, which
        /// only rejects string.Empty, treats an unset stock account as invalid.
        /// </summary>
        private string _AccountType = string.Empty;
        private string _Account = string.Empty;
        private string _SymbolFull = string.Empty;
        private string _StockAccount = string.Empty;
        private string _TargetQty = string.Empty;
        private string _AlgoID = string.Empty;
        private string _Param = string.Empty;
        /// <summary>
        /// Starting at INITSTATUS keeps PreviewCommand disabled, and makes GetErrorDescription
        /// report the account error, until a login succeeds.
        /// </summary>
        private AccountLoginResultType _LoginResult = AccountLoginResultType.INITSTATUS;
        private string _AccountDesc;
        /// <summary>
        /// Reading Application.Current.Resources in a field initializer means the row can only be
        /// created while a WPF application with the "_downbrush" resource is running.
        /// </summary>
        private object _AccountBackground = (System.Windows.Media.Brush)System.Windows.Application.Current.Resources["_downbrush"];
        private ICommand _PreviewCommand;

        public string AccountType
        {
            get { return _AccountType; }
            set
            {
                if (_AccountType != value)
                {
                    _AccountType = value;
                    OnPropertyChanged("AccountType");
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

        public string StockAccount
        {
            get { return _StockAccount; }
            set
            {
                if (_StockAccount != value)
                {
                    _StockAccount = value;
                    OnPropertyChanged("StockAccount");
                }
            }

        }

        public string TargetQty
        {
            get { return _TargetQty; }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged("TargetQty");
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
                    OnPropertyChanged("AlgoID");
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
                    OnPropertyChanged("Param");
                }
            }

        }
        /// <summary>
        /// LoginResultChanged is raised after the property notification and only when the value
        /// really changes, so assigning the same result again fires nothing.
        /// </summary>
        public AccountLoginResultType LoginResult
        {
            get => _LoginResult;

            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged(nameof(LoginResult));
                    LoginResultChanged?.Invoke(this, new EventArgs());
                }
            }
        }
        public event EventHandler LoginResultChanged;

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
        /// <summary>
        /// Shows the logging-in text, subscribes the recolouring handler, then awaits the
        /// trade-account login; a return code of 0 sets SUCCESS and any other code sets FALIED, and
        /// that change runs the handler. Being async void, callers cannot await its completion.
        /// </summary>
        public async void DoAccountLogin(string operatorNo, string operatorPasswd)
        {
            this.AccountDesc = ResourcesHelper.GetResource("Res_Logging");
            // The handler is attached before the await so that the LoginResult change made after
            // the login call is seen.
            LoginResultChanged += (o, e)=> 
            {
                if (LoginResult == AccountLoginResultType.SUCCESS)
                {
                    // On success the cell drops its highlight (transparent background) and its
                    // message (null description).
                    this.AccountBackground = new System.Windows.Media.BrushConverter().ConvertFromString("Transparent");
                    this.AccountDesc = null;
                }
                else
                {
                    this.AccountBackground = System.Windows.Application.Current.Resources["_upbrush"];
                    this.AccountDesc = ResourcesHelper.GetResource("Res_AccountLoginFailed");
                }
            };

            // Login extras are pipe-separated key=value pairs; with operator "op1" this gives
            // "UserID=op1|UserForceLogin=1".
            string extra = @"UserID=" + operatorNo + @"|UserForceLogin=1";
            var loginRes = await CATSAdapter.CATSAccountInfoAdapter.TradeAcctLogin(AccountType, Account, operatorPasswd, extra);
            if (loginRes.nRetCode == 0)
                LoginResult = AccountLoginResultType.SUCCESS;
            else
                LoginResult = AccountLoginResultType.FALIED;
        }
        public object AccountBackground
        {
            get { return _AccountBackground; }
            set
            {
                if (_AccountBackground != value)
                {
                    _AccountBackground = value;
                    OnPropertyChanged("AccountBackground");
                }
            }
        }

        public ICommand PreviewCommand
        {
            get
            {
                if (_PreviewCommand == null)
                {
                    // Built once on first read; the second lambda is the CanExecute check, so the
                    // command is enabled only after a successful login.
                    _PreviewCommand = new RelayCommand(param =>
                    {
                        // tradeSide is fixed at "2", the same value PledgeCloseSmartOrderViewModel
                        // checks before attaching its pledge-sell order parameter;
                        // ConvertToAlgoParam returns null when the row fails IsValide.
                        var addViewModel = new CreditAlgoCloseAddViewModel(new Dictionary<string, string>()
                        {
                            ["account"] = Account,
                            ["accountType"] = AccountType,
                            ["symbolFull"] = SymbolFull,
                            ["targetQty"] = TargetQty,
                            ["tradeSide"] = "2"
                        }, ConvertToAlgoParam(), "A5PledgeAlgoClose");
                        // Locks the imported account, symbol and quantity so the preview can only
                        // adjust algorithm parameters.
                        addViewModel.CanBaseParamChange = false;
                        // Width is 460 for the Chinese interface and 500 otherwise, with the
                        // height fixed at 580.
                        System.Windows.Window window = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_AlgorithmTransactionPreview"),
                            ShowInTaskbar = false,
                            ResizeMode = System.Windows.ResizeMode.NoResize,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsZh ? 460 : 500,
                            Height = 580,
                            Content = addViewModel
                        };
                        // The dialog closes when the preview view model raises RequestClose;
                        // ShowDialog blocks this command until then.
                        addViewModel.RequestClose += (sender, e) => window.Close();
                        window.ShowDialog();
                    }, param => LoginResult == AccountLoginResultType.SUCCESS);
                }
                return _PreviewCommand;
            }
        }

        /// <summary>
        /// Expression-bodied, so the message is looked up again on every read.
        /// </summary>
        private static string _AccountTypeError => ResourcesHelper.GetResource("Res_AccountTypeException");

        private static string _AccountError => ResourcesHelper.GetResource("Res_AccountException");

        private static string _StockAccountError => ResourcesHelper.GetResource("Res_SecuAcctException");

        private static readonly string _AlgoIDEmptyError = "Res_AlgorithmNameCannotBeEmpty";
        private static readonly string _AlgoIDNotExistError = "Res_TheNameOfTheAlgorithmIsWrongTheAlgorithmDoesNotExist";
        private static readonly string _AlgoIDNotAuthError = "Res_TheAlgorithmIsNotAuthorized";

        private static readonly string _SymbolEmptyError = "Res_StockCodeCannotBeEmpty";
        private static readonly string _SymbolNotExistError = "Res_TheStockCodeDoesNotExist";

        private static readonly string _TradeSideError = "Res_WrongDirection";
        private static readonly string _TargetQtyError = "Res_QuantityCannotBeEmptyOrLessThan0";

        private static readonly string _TradeSideEmptyError = ResourcesHelper.GetResource("Res_TradingDirectionCannotBeEmpty") + ' ';

        /// <summary>
        /// Maps a column to its validator; any column without a case here, such as Account, returns
        /// false.
        /// </summary>
        public bool IsFieldValide(PledgeAlgoCloseCSVLineFields field)
        {
            switch (field)
            {
                case PledgeAlgoCloseCSVLineFields.AccountType:
                    return IsAccountTypeValide();
                case PledgeAlgoCloseCSVLineFields.SymbolFull:
                    return IsSymbolValide();
                case PledgeAlgoCloseCSVLineFields.StockAccount:
                    return IsStockAccountValid();
                case PledgeAlgoCloseCSVLineFields.TargetQty:
                    return IsTargetQtyValide();
                case PledgeAlgoCloseCSVLineFields.AlgoID:
                    return IsAlgoIDValide();
                case PledgeAlgoCloseCSVLineFields.Param:
                    return IsParamValide();
                default:
                    return false;
            }
        }


        /// <summary>
        /// Row-level check used by ConvertToAlgoParam; it covers symbol, stock account, quantity,
        /// algorithm and parameters, and short-circuits at the first failure, so later registry
        /// lookups are skipped.
        /// </summary>
        public bool IsValide()
        {
            return  IsSymbolValide() &&  IsStockAccountValid()  &&  IsTargetQtyValide() && IsAlgoIDValide() && IsParamValide();
        }

        /// <summary>
        /// Builds a fresh AlgoParamViewModel, selects the algorithm by ID, then copies each parsed
        /// pair onto the input parameter of the same name. For Param "a=1;hedgeFlag=0", a is set if
        /// the algorithm defines it, and hedgeFlag is set only if a parameter with that name
        /// exists.
        /// </summary>
        public AlgoParamViewModel ConvertToAlgoParam()
        {
            if (IsValide())
            {
                var dic = DoDictionary(Param);
                AlgoParamViewModel viewModel = new AlgoParamViewModel(null);
                viewModel.SelectAlgoByID(AlgoID, false);
                foreach (KeyValuePair<string, string> kvp in dic)
                {
                    var param = viewModel.InputParam.FirstOrDefault(x => x.ParamName == kvp.Key);
                    if (param != null) param.StringValue = kvp.Value;
                }
                return viewModel;
            }
            return null;
        }

        /// <summary>
        /// Returns String.Empty when the cell passes. Within a column the checks run from empty, to
        /// unknown, to invalid, so only the first problem is reported.
        /// </summary>
        public string GetErrorDescription(PledgeAlgoCloseCSVLineFields field)
        {
            switch (field)
            {
                case PledgeAlgoCloseCSVLineFields.AccountType:
                    // An empty or unknown AccountType reports the account type error.
                    if (String.IsNullOrEmpty(AccountType))
                        return _AccountTypeError;
                    if (!IsAccountTypeValide())
                        return _AccountTypeError;
                    break;
                case PledgeAlgoCloseCSVLineFields.Account:
                    if (LoginResult != AccountLoginResultType.SUCCESS)
                        return _AccountError;
                    break;
                case PledgeAlgoCloseCSVLineFields.SymbolFull:
                    if (String.IsNullOrEmpty(SymbolFull))
                        return _SymbolEmptyError;
                    if (!IsSymbolValide())
                        return _SymbolNotExistError;
                    break;
                case PledgeAlgoCloseCSVLineFields.StockAccount:
                    if (!IsStockAccountValid())
                        return _StockAccountError;
                    break;
                case PledgeAlgoCloseCSVLineFields.TargetQty:
                    if (!IsTargetQtyValide())
                        return _TargetQtyError;
                    break;
                case PledgeAlgoCloseCSVLineFields.AlgoID:
                    if (String.IsNullOrEmpty(AlgoID))
                        return _AlgoIDEmptyError;
                    // Existence is checked before IsAlgoIDValide, so an unknown ID gets the
                    // not-exist message and the authorization message covers only known algorithms
                    // that are hidden, disabled or lack the required owner text.
                    if (AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID) == null)
                        return _AlgoIDNotExistError;
                    if (!IsAlgoIDValide())
                        return _AlgoIDNotAuthError;
                    break;
                // The Param cell repeats the AlgoID checks because its definitions come from that
                // algorithm. Undefined names are reported before bad values: with only y defined,
                // "x=1;y=abc" lists just "x" even if "abc" is not a valid y.
                case PledgeAlgoCloseCSVLineFields.Param:
                    if (String.IsNullOrEmpty(AlgoID))
                        return _AlgoIDEmptyError;
                    var algoInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID);
                    if (algoInfo == null)
                        return _AlgoIDNotExistError;
                    var paramList = new System.Collections.ObjectModel.ObservableCollection<DataModel.Strategy.BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(algoInfo.Key, false).ToList());
                    var undefineParams = CheckUndefinedParam(paramList, this.Param);
                    if (undefineParams != null && undefineParams.Count > 0)
                    {
                        return string.Format(ResourcesHelper.GetResource("Res_TheFollowingParameterNamesAreIncorrect", WordsType.SIMPLE_CHINESE) + "{0}", String.Join(",", undefineParams));
                    }

                    var invalideParams = GetInvalidAlgoParam(paramList, this.Param);
                    if (invalideParams != null && invalideParams.Count > 0)
                    {
                        return string.Format(ResourcesHelper.GetResource("Res_TheFollowingParameterValuesAreNotValidValues", WordsType.SIMPLE_CHINESE) + "{0}", String.Join(",", invalideParams.Select(x => x.Key + "=" + x.Value)));
                    }
                    break;
            }
            return String.Empty;
        }

        private bool IsAccountTypeValide()
        {
            // The account type is valid only when it is a key of WConst.AlgoCloseAccountTypeMap.
            return WConst.AlgoCloseAccountTypeMap.ContainsKey(AccountType);
        }

        private bool IsSymbolValide()
        {
            // A symbol counts as existing when the market-data manager returns a commodity for the
            // full symbol.
            return CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) != null;
        }
        private bool IsStockAccountValid()
        {
            return StockAccount != string.Empty;
        }

        /// <summary>
        /// The quantity must parse as a whole Int64 that is zero or more, so "0" and "100" pass
        /// while "", "-1" and "1.5" fail.
        /// </summary>
        public bool IsTargetQtyValide()
        {
            long targetQty;
            return !String.IsNullOrEmpty(TargetQty) && Int64.TryParse(TargetQty, out targetQty) && targetQty >= 0;
        }

        private bool IsAlgoIDValide()
        {
            // All three must hold in order: the algorithm is visible, it is enabled, and its owner
            // string contains the fixed owner text.
            return AlgoHelper.GetInstance().IsAlgoVisible(AlgoID) && AlgoHelper.GetInstance().IsAlgoEnabled(AlgoID) && AlgoHelper.GetInstance().QueryAlgoInfoByID(this.AlgoID).AlgoInfo.sOwner.Contains("证券金融");
        }

        /// <summary>
        /// Parses the parameter string through WHelper.StringToDic, passing ";" as the pair
        /// separator and "=" as the name/value separator.
        /// </summary>
        public static Dictionary<string, string> DoDictionary(string paramValueString)
        {
            return Helper.WHelper.StringToDic(paramValueString, ";", "=");
        }

        /// <summary>
        /// Returns null when there is nothing to compare. Otherwise it returns the names in the
        /// string that the algorithm does not define; for defined {a, b} and "a=1;c=2;hedgeFlag=0"
        /// the result is ["c"], because hedgeFlag is always left out.
        /// </summary>
        private List<string> CheckUndefinedParam(System.Collections.Generic.IList<DataModel.Strategy.BaseAlgoParam> paramList, string paramValueString)
        {
            if (paramList == null || String.IsNullOrEmpty(paramValueString))
            {
                return null;
            }

            var res = DoDictionary(paramValueString);

            List<String> paramNames = paramList.Select(x => x.ParamName).ToList();
            List<String> keys = res.Keys.ToList();
            List<String> differentKeys = keys.Except(paramNames).ToList();
            differentKeys.Remove("hedgeFlag"); // 不进行校验
            return differentKeys;
        }

        /// <summary>
        /// Collects the pairs whose defined parameter rejects the value; names the algorithm lacks
        /// are skipped here because CheckUndefinedParam reports them. An empty string gives null
        /// rather than an empty dictionary.
        /// </summary>
        private Dictionary<string, string> GetInvalidAlgoParam(System.Collections.Generic.IList<DataModel.Strategy.BaseAlgoParam> paramList, string paramValueString)
        {
            if (paramList == null || String.IsNullOrEmpty(paramValueString))
            {
                return null;
            }

            var res = DoDictionary(paramValueString);
            Dictionary<string, string> invalideParam = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kvp in res)
            {
                var param = paramList.FirstOrDefault(x => x.ParamName == kvp.Key);
                if (param != null && !param.IsStringValueValide(kvp.Value))
                {
                    invalideParam[kvp.Key] = kvp.Value;
                }
            }
            return invalideParam;
        }

        /// <summary>
        /// False when the algorithm is unknown. An empty Param passes, because both helpers then
        /// return null and neither count test is reached.
        /// </summary>
        private bool IsParamValide()
        {
            var algoInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID);
            if (algoInfo != null)
            {
                var paramList = new System.Collections.ObjectModel.ObservableCollection<DataModel.Strategy.BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(algoInfo.Key, false).ToList());
                var undefineParams = CheckUndefinedParam(paramList, this.Param);
                if (undefineParams != null && undefineParams.Count > 0)
                {
                    return false;
                }

                var invalideParams = GetInvalidAlgoParam(paramList, this.Param);
                if (invalideParams!=null && invalideParams.Count > 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }


    }
}
