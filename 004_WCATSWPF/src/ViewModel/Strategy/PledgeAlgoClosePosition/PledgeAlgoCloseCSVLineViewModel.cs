/*
 * Holds one imported order row of text fields (account type, account, symbol, stock account,
 * target quantity, algorithm ID and a key=value parameter string), checks them, and turns them
 * into an algorithm preview. Field checks consult the market-data manager for the symbol and
 * AlgoHelper for the algorithm and its parameter definitions. IsFieldValide and
 * GetErrorDescription give a per-field result and message, and IsValide gates ConvertToAlgoParam.
 * DoAccountLogin must run first: it sets LoginResult, which drives the row's background and status
 * text, and the preview command stays disabled until the login has succeeded.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    public class PledgeAlgoCloseCSVLineViewModel : BaseViewModel
    {
        #region Field and Property

        private string _AccountType = string.Empty; public string AccountType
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

        private string _Account = string.Empty; public string Account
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

        private string _SymbolFull = string.Empty; public string SymbolFull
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

        private string _StockAccount = string.Empty; public string StockAccount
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

        private string _TargetQty = string.Empty; public string TargetQty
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

        private string _AlgoID = string.Empty; public string AlgoID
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

        private string _Param = string.Empty; public string Param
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
        /// Starts at INITSTATUS so the first real login result always differs from it and raises
        /// the change event below.
        /// </summary>
        private AccountLoginResultType _LoginResult = AccountLoginResultType.INITSTATUS; public AccountLoginResultType LoginResult
        {
            get { return _LoginResult; }
            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged("LoginResult");
                    // Raised after the property notification, and only when the value actually
                    // changes, so a second identical result (for example two failed logins in a
                    // row) does not re-run the handlers added in DoAccountLogin.
                    if (LoginResultChanged != null)
                        LoginResultChanged(this, new EventArgs());
                }
            }
        }

        private string _AccountDesc; public string AccountDesc
        {
            get { return _AccountDesc; }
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
        /// Read from the application resources when the object is constructed, so a running
        /// Application with a "_downbrush" resource is needed; DoAccountLogin later replaces it
        /// with transparent or "_upbrush".
        /// </summary>
        private object _AccountBackground = Application.Current.Resources["_downbrush"]; public object AccountBackground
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

        private ICommand _PreviewCommand;
        public ICommand PreviewCommand
        {
            get
            {
                if (_PreviewCommand == null)
                {
                    // Created on first access and cached, so the binding always sees the same
                    // command instance and its CanExecute keeps tracking LoginResult.
                    _PreviewCommand = new RelayCommand(
                        (param) =>
                        {
                            // The base order values are handed over as strings with tradeSide
                            // fixed to "2". ConvertToAlgoParam returns null when the row fails
                            // IsValide, so the preview model can receive no algorithm parameters.
                            CreditAlgoCloseAddViewModel vm = new CreditAlgoCloseAddViewModel(
                                new Dictionary<string,string>() { 
                                    { "account", Account }, 
                                    { "accountType", AccountType },
                                    { "symbolFull", SymbolFull },
                                    { "targetQty", TargetQty.ToString() }, 
                                    { "tradeSide", "2" } }, 
                                ConvertToAlgoParam(), "PledgeAlgoClose");
                            // Locks the base values so the preview cannot edit account, symbol or
                            // quantity taken from the row.
                            vm.CanBaseParamChange = false;
                            Window win = new DefaultWindow();
                            win.Title = ResourcesHelper.GetResource("Res_AlgorithmTransactionPreview");
                            win.ShowInTaskbar = false;
                            win.ResizeMode = ResizeMode.NoResize;
                            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            win.Owner = App.Current.MainWindow;
                            // The width depends on whether the Chinese UI is active: 460 in that
                            // case, 500 otherwise. The height stays at 580 either way.
                            win.Width = LocalizationHelper.Singleton.IsZh ? 460 : 500; win.Height = 580;
                            win.Content = vm;
                            // The view model signals close through RequestClose, and the modal
                            // window is closed from here because the view model holds no reference
                            // to it.
                            vm.RequestClose += (sender, e) => { win.Close(); };
                            win.ShowDialog();
                        },
                        (param) =>
                        {
                            // The preview is only available after this row's account has logged in
                            // successfully.
                            return LoginResult == AccountLoginResultType.SUCCESS;
                        });
                }
                return _PreviewCommand;
            }
        }
        #endregion

        #region Error Msg
        /// <summary>
        /// These message properties are re-read on every access. The three resource-backed ones
        /// follow the current language at call time.
        /// </summary>
        static string _AccountTypeError { get { return ResourcesHelper.GetResource("Res_AccountTypeException"); } }
        static string _AccountError { get { return ResourcesHelper.GetResource("Res_AccountException"); } }
        static string _StockAccountError { get { return ResourcesHelper.GetResource("Res_SecuAcctException"); } }
        static string _AlgoIDEmptyError { get { return "Res_AlgorithmNameCannotBeEmpty"; } }
        static string _AlgoIDNotExistError { get { return "Res_TheNameOfTheAlgorithmIsWrongTheAlgorithmDoesNotExist"; } }
        static string _AlgoIDNotAuthError { get { return "Res_TheAlgorithmIsNotAuthorized"; } }
        static string _SymbolEmptyError { get { return "Res_StockCodeCannotBeEmpty"; } }
        static string _SymbolNotExistError { get { return "Res_TheStockCodeDoesNotExist"; } }
        /// <summary>
        /// Unlike its neighbours, this is computed once at type initialisation, so its text is
        /// fixed by the resource lookup at that moment.
        /// </summary>
        static readonly string _TradeSideEmptyError = ResourcesHelper.GetResource("Res_TradingDirectionCannotBeEmpty") + " ";
        static string _TradeSideError { get { return "Res_WrongDirection"; } }
        static string _TargetQtyError { get { return "Res_QuantityCannotBeEmptyOrLessThan0"; } }
        #endregion

        #region Method Public
        /// <summary>
        /// Maps one column to its check. A field with no case here, such as Account, falls through
        /// to false.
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
            }
            return false;
        }

        /// <summary>
        /// The row counts as valid only if symbol, stock account, quantity, algorithm and
        /// parameters all pass. The &amp;&amp; chain stops at the first failure, so later lookups
        /// are skipped.
        /// </summary>
        public bool IsValide()
        {
            return IsSymbolValide()
                && IsStockAccountValid()
                && IsTargetQtyValide()
                && IsAlgoIDValide()
                && IsParamValide();
        }

        /// <summary>
        /// Returns null for an invalid row. Otherwise it builds a parameter model for AlgoID and
        /// copies each parsed value onto the input parameter whose ParamName matches its key. Keys
        /// with no matching parameter, such as hedgeFlag, are dropped without error.
        /// </summary>
        public AlgoParamViewModel ConvertToAlgoParam()
        {
            if (IsValide())
            {
                Dictionary<string, string> paramDic = DoDictionary(Param);
                AlgoParamViewModel algoParam = new AlgoParamViewModel();
                algoParam.SelectAlgoByID(AlgoID, false);
                foreach (var item in paramDic)
                {
                    BaseAlgoParam param = algoParam.InputParam.FirstOrDefault(x => x.ParamName == item.Key);
                    if (param != null)
                        param.StringValue = item.Value;
                }
                return algoParam;
            }
            return null;
        }

        /// <summary>
        /// Returns the first message that applies to the column, or an empty string when there is
        /// nothing to report. Within a column the checks run from general to specific, for example
        /// empty, then unknown, then not authorised.
        /// </summary>
        public string GetErrorDescription(PledgeAlgoCloseCSVLineFields field)
        {
            switch (field)
            {
                case PledgeAlgoCloseCSVLineFields.AccountType:
                    if (string.IsNullOrEmpty(AccountType))
                        return _AccountTypeError;
                    else if (!IsAccountTypeValide())
                        return _AccountTypeError;
                    break;
                case PledgeAlgoCloseCSVLineFields.Account:
                    // The account column is judged only by the login outcome, so it reports an
                    // error until DoAccountLogin has succeeded, including while the status is
                    // still INITSTATUS.
                    if (LoginResult != AccountLoginResultType.SUCCESS)
                        return _AccountError;
                    break;
                case PledgeAlgoCloseCSVLineFields.SymbolFull:
                    if (string.IsNullOrEmpty(SymbolFull))
                        return _SymbolEmptyError;
                    else if (!IsSymbolValide())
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
                    if (string.IsNullOrEmpty(AlgoID))
                        return _AlgoIDEmptyError;
                    else if (AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID) == null)
                        return _AlgoIDNotExistError;
                    else if (!IsAlgoIDValide())
                        return _AlgoIDNotAuthError;
                    break;
                case PledgeAlgoCloseCSVLineFields.Param:
                    if (string.IsNullOrEmpty(AlgoID))
                        return _AlgoIDEmptyError;
                    var algos = AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID);
                    if (algos == null)
                        return _AlgoIDNotExistError;
                    var allParams = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(algos.Key, false).ToList());
                    var undefinedParam = CheckUndefinedParam(allParams, Param);
                    if (undefinedParam != null && undefinedParam.Count() > 0)
                    {
                        // Unknown names are reported before bad values. For example, with
                        // parameters A and B defined and Param "A=1;X=2", the message is the
                        // localized prefix followed by "X".
                        return string.Format(ResourcesHelper.GetResource("Res_TheFollowingParameterNamesAreIncorrect", WordsType.AllLetterMustBeCapitalized) + "{0}", string.Join(",", undefinedParam));
                    }
                    var invalidParams = GetInvalidAlgoParam(allParams, Param);
                    if (invalidParams != null && invalidParams.Count() > 0)
                    {
                        // Bad values are listed as key=value pairs joined by commas, for example
                        // "A=abc,B=-1" when both fail IsStringValueValide.
                        return string.Format(ResourcesHelper.GetResource("Res_TheFollowingParameterValuesAreNotValidValues", WordsType.AllLetterMustBeCapitalized) + "{0}", string.Join(",", invalidParams.Select(x => x.Key + "=" + x.Value)));
                    }
                    break;
            }
            return string.Empty;
        }
        /// <summary>
        /// Shows a logging-in text, subscribes the UI update to LoginResultChanged, then awaits the
        /// login and sets LoginResult. That setter fires the handler, so the subscription has to be
        /// in place before the await completes.
        /// </summary>
        public async void DoAccountLogin()
        {
            AccountDesc = ResourcesHelper.GetResource("Res_Logging");
            // On success the highlight is cleared and the description removed. On failure the row
            // turns "_upbrush" with a failure text.
            LoginResultChanged += (o, e) =>
            {
                if (LoginResult == AccountLoginResultType.SUCCESS)
                {
                    AccountBackground = (new BrushConverter()).ConvertFromString("Transparent");
                    AccountDesc = null;
                }
                else
                {
                    AccountBackground = (Application.Current.Resources["_upbrush"]) as System.Windows.Media.Brush;
                    AccountDesc = ResourcesHelper.GetResource("Res_AccountLoginFailed");
                }
            };
            string pwd = "";

            // Logs in with an empty password and an empty last argument. Only ECODE_SUCCESS counts
            // as success; every other return code maps to FALIED.
            CRetVal<CATSSubAcct> loginRes =await   CATSAccountInfoAdapter.TradeAcctLogin(AccountType, Account, pwd, "");
            if (loginRes.nRetCode == (int)ErrorCode.ECODE_SUCCESS)
                LoginResult = AccountLoginResultType.SUCCESS;
            else
                LoginResult = AccountLoginResultType.FALIED;
        }

        public event EventHandler LoginResultChanged;
        #endregion

        #region Method Private
        /// <summary>
        /// The account type must be a key of AlgoCloseAccountTypeMap, compared exactly as stored.
        /// </summary>
        private bool IsAccountTypeValide()
        {
            return WConst.AlgoCloseAccountTypeMap.ContainsKey(AccountType);
        }

        /// <summary>
        /// The symbol passes if the market-data manager can resolve SymbolFull to a commodity.
        /// </summary>
        private bool IsSymbolValide()
        {
            return CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) != null;
        }


        /// <summary>
        /// Any non-empty text passes; no format check is done.
        /// </summary>
        private bool IsStockAccountValid()
        {
            return StockAccount != string.Empty;
        }

        /// <summary>
        /// Requires text that parses as a 64-bit integer at or above zero. "0" and "100" pass,
        /// while "-5", "1.5", "abc", an empty string and values beyond long's range fail.
        /// </summary>
        public bool IsTargetQtyValide()
        {
            long qty = 0;
            if (!string.IsNullOrEmpty(TargetQty) && long.TryParse(TargetQty, out qty) && qty >= 0)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// An algorithm passes only if it is visible, enabled and its owner text contains the fixed
        /// marker shown. The third call assumes QueryAlgoInfoByID returns an entry.
        /// </summary>
        private bool IsAlgoIDValide()
        {
            return AlgoHelper.GetInstance().IsAlgoVisible(AlgoID) && AlgoHelper.GetInstance().IsAlgoEnabled(AlgoID)
                    && AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID).AlgoInfo.sOwner.Contains("证券金融");
        }

        /// <summary>
        /// Splits the parameter string by handing WHelper.StringToDic ";" as the pair separator and
        /// "=" as the key/value separator.
        /// </summary>
        public static Dictionary<string, string> DoDictionary(string paramValueString)
        {
            return WHelper.StringToDic(paramValueString, ";", "=");
        }

        private List<string> CheckUndefinedParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            // With no definitions or an empty string there is nothing to check, so null is
            // returned. Callers treat null as no undefined names.
            if (paramList == null || string.IsNullOrEmpty(paramValueString)) return null;
            var paramDic = DoDictionary(paramValueString);
            var nameList = paramList.Select(x => x.ParamName).ToList();
            // Except also collapses repeated keys, so each unknown name appears once. For example,
            // definitions {A, B} and keys {A, X, hedgeFlag} give [X, hedgeFlag].
            var list = paramDic.Keys.ToList().Except(nameList).ToList();
            // hedgeFlag is accepted even though it is not among the algorithm's defined
            // parameters, so it is never reported as unknown.
            list.Remove("hedgeFlag");
            return list;
        }

        /// <summary>
        /// Only keys that match a defined parameter are value-checked. Unknown keys are ignored
        /// here because CheckUndefinedParam reports them.
        /// </summary>
        private Dictionary<string, string> GetInvalidAlgoParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            if (paramList == null || string.IsNullOrEmpty(paramValueString)) return null;
            var paramDic = DoDictionary(paramValueString);
            Dictionary<string, string> list = new Dictionary<string, string>();
            foreach (var item in paramDic)
            {
                var param = paramList.FirstOrDefault(x => x.ParamName == item.Key);
                if (param != null && !param.IsStringValueValide(item.Value))
                {
                    // The indexer keeps the last value if a key repeats, so a failing pair is
                    // listed once.
                    list[item.Key] = item.Value;
                }
            }
            return list;
        }

        /// <summary>
        /// 参数是否符合当前算法需求
        /// </summary>
        private bool IsParamValide()
        {
            // A missing algorithm fails the parameter check. An empty Param passes, because both
            // helpers return null for it.
            var algoInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID);
            if (algoInfo != null)
            {
                // The definitions are reloaded from AlgoHelper on every call, so each validation
                // sees the current parameter set for the algorithm.
                var allParams = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(algoInfo.Key, false).ToList());
                var undefinedParam = CheckUndefinedParam(allParams, Param);
                if (undefinedParam != null && undefinedParam.Count() > 0)
                {
                    return false;
                }
                var invalidParams = GetInvalidAlgoParam(allParams, Param);
                if (invalidParams != null && invalidParams.Count() > 0)
                {
                    return false;
                }
                return true;
            }
            else return false;
        }
        #endregion
    }
}
