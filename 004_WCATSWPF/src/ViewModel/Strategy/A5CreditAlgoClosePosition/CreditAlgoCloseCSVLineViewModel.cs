/*
 * Holds one imported CSV line for a credit algorithmic position close, with every field kept as
 * the raw text read from the file. Each field is checked against the WConst maps, the market-data
 * commodity lookup and the algorithm registry, and GetErrorDescription turns a failed check into
 * the message shown for that field. The trading account is logged in asynchronously, and the
 * Preview command stays disabled until LoginResult is SUCCESS; preview then turns the line into an
 * algorithm parameter view model inside a modal window. The second class lists fund accounts in a
 * thread-synchronized view, marks the confirmed selection as deleted and raises DeleteComplteted.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
    public class CreditAlgoCloseCSVLineViewModel : BaseViewModel
    {
        #region Error Message
        /// <summary>
        /// Being static readonly, this text is resolved once when the type is first used, while the
        /// expression-bodied properties below call ResourcesHelper again on every read.
        /// </summary>
        private static readonly string _TradeSideEmptyError = ResourcesHelper.GetResource("Res_TradingDirectionCannotBeEmpty") + " ";
        private static string _AccountError => ResourcesHelper.GetResource("Res_AccountException");
        private static string _OperateTypeError => ResourcesHelper.GetResource("Res_OperateTypeException");
        private static string _OrderTypeError => ResourcesHelper.GetResource("Res_OrderTypeException");
        private static string _OrderTypeError1 => ResourcesHelper.GetResource("Res_EntrustmentCategoryError");
        private static string _CompactTypeError => ResourcesHelper.GetResource("Res_CompactTypeException");
        private static string _CompactTypeError1 => ResourcesHelper.GetResource("Res_ContractCategoryError");
        private static string _CompactIdError => ResourcesHelper.GetResource("Res_CompactIdException");
        private static string _StockAccountError => ResourcesHelper.GetResource("Res_SecuAcctException");
        private static string _AlgoIDEmptyError => "Res_AlgorithmNameCannotBeEmpty";
        private static string _AlgoIDNotExistError => "Res_TheNameOfTheAlgorithmIsWrongTheAlgorithmDoesNotExist";
        private static string _AlgoIDNotAuthError => "Res_TheAlgorithmIsNotAuthorized";
        private static string _SymbolEmptyError { get => "Res_StockCodeCannotBeEmpty"; }
        private static string _SymbolNotExistError { get => "Res_TheStockCodeDoesNotExist"; }
        private static string _TradeSideError { get => "Res_WrongDirection"; }
        private static string _TargetQtyError { get => "Res_QuantityCannotBeEmptyOrLessThan0"; }
        #endregion
        #region String Field
        private string _AccountType = string.Empty;
        private string _Account = string.Empty;
        private string _OperateType = string.Empty;
        private string _CompactType = string.Empty;
        private string _SymbolFull = string.Empty;
        private string _StockAccount = string.Empty;
        private string _OrderType = string.Empty;
        private string _CompactId = string.Empty;
        private string _TargetQty = string.Empty;
        private string _AlgoID = string.Empty;
        private string _Param = string.Empty;
        private string _AccountDesc = string.Empty;
        #endregion
        #region Property
        /// <summary>
        /// Each field property below raises PropertyChanged only when the new value differs from
        /// the stored one, so assigning the same text twice notifies bindings once.
        /// </summary>
        public string AccountType { 
            get => _AccountType; 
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
            get => _Account; 
            set 
            {
                if (_Account != value)
                {
                    _Account = value; 
                    OnPropertyChanged(nameof(Account));
                }
            }
        }
        public string OperateType {
            get => _OperateType; 
            set 
            {
                if (_OperateType != value)
                {
                    _OperateType = value; 
                    OnPropertyChanged(nameof(OperateType));
                }
            }
        }
        public string CompactType { 
            get => _CompactType;
            set 
            { 
                if (_CompactType != value)
                {
                    _CompactType = value; 
                    OnPropertyChanged(nameof(CompactType));
                }
            }
        }
        public string SymbolFull {
            get => _SymbolFull; 
            set 
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value; 
                    OnPropertyChanged(nameof(SymbolFull));
                }
            }
        }
        public string StockAccount {
            get => _StockAccount; 
            set 
            {
                if (_StockAccount != value)
                {
                    _StockAccount = value; 
                    OnPropertyChanged(nameof(StockAccount));
                }
            }
        }

        public string OrderType {
            get => _OrderType; 
            set
            {
                if (_OrderType != value)
        { 
                    _OrderType = value; 
                    OnPropertyChanged(nameof(OrderType));
                }
            }
        }
        public string CompactId {
            get => _CompactId; 
            set 
            {
                if (_CompactId != value)
                {
                    _CompactId = value; 
                    OnPropertyChanged(nameof(CompactId));
                }
            }
        }
        public string TargetQty { 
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
            get => _AlgoID; 
            set 
            {
                if (_AlgoID != value)
                {
                    _AlgoID = value; 
                    OnPropertyChanged(nameof(AlgoID));
                }
            }
        }
        public string Param {
            get => _Param;
            set 
            { 
                if (_Param != value)
                {
                    _Param = value; 
                    OnPropertyChanged(nameof(Param));
                }
            } 
        }
        private AccountLoginResultType _LoginResult = AccountLoginResultType.INITSTATUS;
        /// <summary>
        /// Besides notifying bindings, a changed value raises LoginResultChanged, which is how the
        /// handler added in DoAccountLogin learns the outcome; assigning the current value again
        /// raises nothing.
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
        /// Read from the application resources when the row is constructed, so Application.Current
        /// must exist and be reachable at that point.
        /// </summary>
        private object _AccountBackground = System.Windows.Application.Current.Resources["_downbrush"];
        public object AccountBackground {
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
        public ICommand PreviewCommand {
            get 
            {
                if (_PreviewCommand == null)
                {
                    // Created once on first read. The can-execute delegate below enables preview
                    // only after a successful account login, whether or not the other fields pass
                    // their checks.
                    _PreviewCommand = new RelayCommand(param =>
                    {
                        // The trade side sent to the preview is derived from OperateType; an
                        // unmapped operate type gives an empty side.
                        Dictionary<string, string> priceArgs = new Dictionary<string, string>() {
                        { "account",Account},
                        { "accountType",AccountType},
                        { "symbolFull",SymbolFull},
                        { "targetQty",TargetQty.ToString()},
                        { "tradeSide",GetTradeSideFromOperateType(OperateType)}
                        };
                        // ConvertToAlgoParam returns null when any field check fails, and that
                        // null is what the preview model then receives.
                        var algoParams = ConvertToAlgoParam();
                        CreditAlgoCloseAddViewModel model = new CreditAlgoCloseAddViewModel(priceArgs, algoParams, "A5CreditAlgoClose");
                        model.CanBaseParamChange = false;
                        var window = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_AlgorithmTransactionPreview"),
                            ShowInTaskbar = false,
                            ResizeMode = System.Windows.ResizeMode.NoResize,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsZh?460:500,
                            Height = 580,
                            Content = model
                        };
                        // The preview model closes its host window through RequestClose; without
                        // this handler the modal dialog would stay open after the model asks to
                        // close.
                        model.RequestClose += (sender, e) =>
                        {
                            window.Close();
                        };
                        // ShowDialog blocks the command until the window is closed.
                        window.ShowDialog();
                    }, param =>
                    {
                        return LoginResult == AccountLoginResultType.SUCCESS;
                    });
                }
                return _PreviewCommand;
            }
        }

        /// <summary>
        /// Maps the three operate codes to trade-side codes, for example "MQCK" gives "CS" and
        /// "MQHK" gives "CSC"; any other value, including empty, returns an empty string.
        /// </summary>
        private string GetTradeSideFromOperateType(string operateType)
        {
            string tradeSide = string.Empty;
            if (operateType == "MQHQ")
            {
                tradeSide = "CBC";
            }
            else if (operateType == "MQCK")
            {
                tradeSide = "CS";
            }
            else if (operateType == "MQHK")
            {
                tradeSide = "CSC";
            }
            return tradeSide;
        }
        #endregion
        #region Event
        public event EventHandler LoginResultChanged;
        /// <summary>
        /// The handler is attached before the await, so it runs when LoginResult is assigned below;
        /// success clears the status text and the highlight, failure shows the error brush and
        /// text. Because the setter fires only on a change, a repeat call that ends in the same
        /// result does not run the handler again.
        /// </summary>
        public async void DoAccountLogin(string operatorNo, string operatorPasswd)
        {
            AccountDesc = ResourcesHelper.GetResource("Res_Logging");
            LoginResultChanged += (o, e) =>
            {
                if (LoginResult == AccountLoginResultType.SUCCESS)
                {
                    AccountBackground = new System.Windows.Media.BrushConverter().ConvertFromString("Transparent");
                    AccountDesc = null;
                }
                else
                {
                    AccountBackground = System.Windows.Application.Current.Resources["_upbrush"] as System.Windows.Media.Brush;
                    AccountDesc = ResourcesHelper.GetResource("Res_AccountLoginFailed");
                }
            };

            // The option string passes the operator number as UserID together with
            // UserForceLogin=1, in pipe-separated key=value form.
            string optionalighStr = $"UserID={operatorNo}|UserForceLogin=1";
            var ret = await CATSAccountInfoAdapter.TradeAcctLoginEx(AccountType, Account, operatorPasswd, optionalighStr);
            // A return code of 0 counts as success; every other code is treated as a failed login.
            if (ret.nRetCode == 0)
            {
                LoginResult = AccountLoginResultType.SUCCESS;
            }
            else
            {
                LoginResult = AccountLoginResultType.FALIED;
            }
        }
        #endregion
        #region Method
        /// <summary>
        /// OperateType is valid only when it is a key of the operate-type map; every other check
        /// branches on whether it is "MQCK".
        /// </summary>
        private bool IsOperateTypeValid()
        {
            return WConst.CreditAlgoCloseOperateTypeMap.ContainsKey(OperateType);
        }
        /// <summary>
        /// For "MQCK" the contract type must be left empty; for every other operate type it must be
        /// a key of the compact-type map.
        /// </summary>
        private bool IsCompactTypeValid()
        {
            if (OperateType == "MQCK")
                return CompactType == string.Empty;
            return WConst.CreditAlgoCloseCompactTypeMap.ContainsKey(CompactType);
        }
        /// <summary>
        /// A symbol is valid when the market-data manager returns a commodity for it.
        /// </summary>
        private bool IsSymbolValide()
        {
            return CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) != null;
        }
        /// <summary>
        /// Reversed relative to the other MQCK rules: a stock account is required for "MQCK" and
        /// must be empty for every other operate type.
        /// </summary>
        private bool IsStockAccountValid()
        {
            if (OperateType == "MQCK")
                return StockAccount != string.Empty;
            return StockAccount == string.Empty;
        }
        /// <summary>
        /// Same pattern as the contract type: empty for "MQCK", otherwise a key of the order-type
        /// map.
        /// </summary>
        private bool IsOrderTypeValid()
        {
            if (OperateType == "MQCK")
                return OrderType == string.Empty;
            return WConst.CreditAlgoCloseOrderTypeMap.ContainsKey(OrderType);
        }
        /// <summary>
        /// True only for a non-empty string made entirely of digit characters, so "123" passes
        /// while "", "-1", "1.5" and "12a" fail; no sign, separator or whitespace is allowed.
        /// </summary>
        public bool isNumberic(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            foreach (char c in str)
            {
                if (!char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Contract IDs must be empty for "MQCK" and for order type "SXGH"; otherwise they form a
        /// comma-separated list of 1 to 50 all-digit IDs. For example "101,102" passes, while
        /// "101,,102" fails on the empty element. An empty CompactId splits into one empty string
        /// and also fails.
        /// </summary>
        private bool IsCompactIdValid()
        {
            if (OperateType == "MQCK")
                return CompactId == string.Empty;
            if (OrderType == "SXGH")
                return CompactId == string.Empty;
            string[] tmp = CompactId.Split(',');
            if (tmp == null || tmp.Length == 0 || tmp.Length > 50)
            {
                return false;
            }
            foreach (string s in tmp)
            {
                if (!isNumberic(s))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The quantity must parse as a long and be zero or more, so "0" is accepted while "-5",
        /// "1.5" and values outside the long range are rejected.
        /// </summary>
        public bool IsTargetQtyValide()
        {
            return !(string.IsNullOrEmpty(TargetQty) || !long.TryParse(TargetQty, out var qty) || qty < 0);
        }

        /// <summary>
        /// The algorithm must be visible, enabled and have an owner containing the fixed text.
        /// Because &amp;&amp; short-circuits, the info query and its AlgoInfo access run only after
        /// both earlier checks pass.
        /// </summary>
        private bool IsAlgoIDValide()
        {
            return AlgoHelper.GetInstance().IsAlgoVisible(AlgoID) && AlgoHelper.GetInstance().IsAlgoEnabled(AlgoID) && AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID).AlgoInfo.sOwner.Contains("证券金融");
        }

        /// <summary>
        /// Every Param check and ConvertToAlgoParam parse the text through this one method, with
        /// ';' and '=' as the separators, so they all read the same keys.
        /// </summary>
        public static Dictionary<string, string> DoDictionary(string paramValueString)
        {
            return WHelper.StringToDic(paramValueString, ";", "=");
        }

        /// <summary>
        /// Returns null when there is nothing to compare. Otherwise it returns the Param keys that
        /// match none of the algorithm's parameter names, with duplicates dropped by Except. For
        /// example, defined {price, qty} against keys price, foo and hedgeFlag gives [foo].
        /// </summary>
        private List<string> CheckUndefinedParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            if (paramList == null || string.IsNullOrEmpty(paramValueString))
            {
                return null;
            }
            var paramDic = DoDictionary(paramValueString);
            var definedParam = paramList.Select(x => x.ParamName).ToList();
            var undefinedParam = paramDic.Keys.ToList().Except(definedParam).ToList();
            // hedgeFlag is tolerated even though it is not in the algorithm's parameter list.
            undefinedParam.Remove("hedgeFlag");
            return undefinedParam;
        }

        /// <summary>
        /// Keys that match no defined parameter are skipped here, because CheckUndefinedParam
        /// reports those. A known key is collected only when its parameter rejects the text value.
        /// </summary>
        private Dictionary<string, string> GetInvalidAlgoParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            if (paramList == null || string.IsNullOrEmpty(paramValueString))
            {
                return null;
            }
            Dictionary<string, string> dict = DoDictionary(paramValueString);
            Dictionary<string, string> invalidParam = new Dictionary<string, string>();
            foreach (var item in dict)
            {
                var param = paramList.FirstOrDefault(x => x.ParamName == item.Key);
                if (param != null && !param.IsStringValueValide(item.Value))
                {
                    invalidParam[item.Key] = item.Value;
                }
            }
            return invalidParam;
        }

        /// <summary>
        /// An unknown algorithm fails. An empty Param passes, because both helpers return null for
        /// an empty string and null counts as no problem.
        /// </summary>
        private bool IsParamValide()
        {
            var algoInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID);
            if (algoInfo != null)
            {
                var algoParamList = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(algoInfo.Key).ToList());
                var undefinedParams = CheckUndefinedParam(algoParamList, Param);
                if (undefinedParams != null && undefinedParams.Count > 0)
                {
                    return false;
                }
                var invalidParams = GetInvalidAlgoParam(algoParamList, Param);
                if (invalidParams != null && invalidParams.Count > 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion
        #region Interface
        /// <summary>
        /// Fields with no case here, such as Account, return false; the account state is reported
        /// only by GetErrorDescription, from LoginResult.
        /// </summary>
        public bool IsFieldValide(CreditAlgoCloseCSVLineFields field)
        {
            switch (field)
            {
                case CreditAlgoCloseCSVLineFields.OperateType:
                    return IsOperateTypeValid();
                case CreditAlgoCloseCSVLineFields.CompactType:
                    return IsCompactTypeValid();
                case CreditAlgoCloseCSVLineFields.SymbolFull:
                    return IsSymbolValide();
                case CreditAlgoCloseCSVLineFields.StockAccount:
                    return IsStockAccountValid();
                case CreditAlgoCloseCSVLineFields.OrderType:
                    return IsOrderTypeValid();
                case CreditAlgoCloseCSVLineFields.CompactId:
                    return IsCompactIdValid();
                case CreditAlgoCloseCSVLineFields.TargetQty:
                    return IsTargetQtyValide();
                case CreditAlgoCloseCSVLineFields.AlgoID:
                    return IsAlgoIDValide();
                case CreditAlgoCloseCSVLineFields.Param:
                    return IsParamValide();
                default:
                    return false;
            }
        }
        /// <summary>
        /// Runs the nine field checks in order and stops at the first failure; the account login is
        /// not part of this result.
        /// </summary>
        public bool IsValide()
        {
            return IsOperateTypeValid() &&
                IsCompactTypeValid() &&
                IsSymbolValide() &&
                IsStockAccountValid() &&
                IsOrderTypeValid() &&
                IsCompactIdValid() &&
                IsTargetQtyValide() &&
                IsAlgoIDValide() &&
                IsParamValide();
        }
        /// <summary>
        /// Returns null unless the whole line is valid. Otherwise it selects the algorithm in a new
        /// view model and copies each Param value onto the input parameter with the same name; keys
        /// with no matching input are ignored.
        /// </summary>
        public AlgoParamViewModel ConvertToAlgoParam()
        {
            if (IsValide())
            {
                Dictionary<string, string> dict = DoDictionary(Param);
                AlgoParamViewModel vm = new AlgoParamViewModel(null);
                vm.SelectAlgoByID(AlgoID, false);

                foreach (var input in dict)
                {
                    var item = vm.InputParam.FirstOrDefault(x => x.ParamName == input.Key);
                    if (item != null)
                    {
                        item.StringValue = input.Value;
                    }
                }
                return vm;
            }
            return null;
        }

        /// <summary>
        /// Returns the message for the first failing rule of the given field, or an empty string
        /// when the field passes or has no case.
        /// </summary>
        public string GetErrorDescription(CreditAlgoCloseCSVLineFields field)
        {
            switch (field)
            {
                case CreditAlgoCloseCSVLineFields.Account:
                    if (LoginResult != AccountLoginResultType.SUCCESS)
                    {
                        return _AccountError;
                    }
                    break;
                case CreditAlgoCloseCSVLineFields.OperateType:
                    if (string.IsNullOrEmpty(OperateType))
                    {
                        return _OperateTypeError;
                    }
                    if (!WConst.CreditAlgoCloseOperateTypeMap.ContainsKey(OperateType))
                    {
                        return _OperateTypeError;
                    }
                    break;
                // A missing or unknown type for non-MQCK lines and a type that is present on an
                // MQCK line get different messages.
                case CreditAlgoCloseCSVLineFields.CompactType:
                    if (!(OperateType == "MQCK"))
                    {
                        if (string.IsNullOrEmpty(CompactType))
                        {
                            return _CompactTypeError;
                        }
                        if (!WConst.CreditAlgoCloseCompactTypeMap.ContainsKey(CompactType))
                        {
                            return _CompactTypeError;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(CompactType))
                        {
                            return _CompactTypeError1;
                        }
                    }
                    break;
                case CreditAlgoCloseCSVLineFields.SymbolFull:
                    if (string.IsNullOrEmpty(SymbolFull))
                    {
                        return _SymbolEmptyError;
                    }
                    if (!IsSymbolValide())
                    {
                        return _SymbolNotExistError;
                    }
                    break;
                case CreditAlgoCloseCSVLineFields.StockAccount:
                    if (!IsStockAccountValid())
                    {
                        return _StockAccountError;
                    }
                    break;
                case CreditAlgoCloseCSVLineFields.OrderType:
                    if (!(OperateType=="MQCK"))
                    {
                        if (string.IsNullOrEmpty(OrderType))
                        {
                            return _OrderTypeError;
                        }
                    
                        if (!WConst.CreditAlgoCloseOrderTypeMap.ContainsKey(OrderType))
                        {
                            return _OrderTypeError;
                        }

                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(OrderType))
                        {
                            return _OrderTypeError1;
                        }

                    }
                    break;
                // MQCK lines produce no contract-ID message. For "SXGH" an empty ID passes through
                // IsCompactIdValid, while any non-empty ID fails it.
                case CreditAlgoCloseCSVLineFields.CompactId:
                    if (!(OperateType == "MQCK"))
                    {
                        if (string.IsNullOrEmpty(CompactId) && OrderType != "SXGH")
                        {
                            return _CompactIdError;
                        }                        
                        if (!IsCompactIdValid())
                        {
                            return _CompactIdError;
                        }
                    }
                    break;
                case CreditAlgoCloseCSVLineFields.TargetQty:
                    if (!IsTargetQtyValide())
                    {
                        return _TargetQtyError;
                    }
                    break;
                // Reports the most specific problem first: empty, then unknown to the registry,
                // then failing the visibility, enabled or owner check.
                case CreditAlgoCloseCSVLineFields.AlgoID:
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
                // Repeats the steps of IsParamValide but names the offending entries, for example
                // undefined keys foo and bar give the resource text followed by "foo,bar", and bad
                // values are listed as key=value pairs.
                case CreditAlgoCloseCSVLineFields.Param:
                    if (string.IsNullOrEmpty(AlgoID))
                    {
                        return _AlgoIDEmptyError;
                    }
                    var algoInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID);
                    if (algoInfo == null)
                    {
                        return _AlgoIDNotExistError;
                    }
                    var algoParamList = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(algoInfo.Key).ToList());
                    var undefinedParams = CheckUndefinedParam(algoParamList, Param);
                    if (undefinedParams != null && undefinedParams.Count > 0)
                    {
                        return string.Format(ResourcesHelper.GetResource("Res_TheFollowingParameterNamesAreIncorrect") + "{0}", string.Join(",", undefinedParams));
                    }
                    var invalidParams = GetInvalidAlgoParam(algoParamList, Param);
                    if (invalidParams != null && invalidParams.Count > 0)
                    {
                        return string.Format(ResourcesHelper.GetResource("Res_TheFollowingParameterValuesAreNotValidValues") + "{0}", string.Join(",", invalidParams.Select(x=>x.Key+"="+x.Value)));
                    }
                    break;
                default:
                    break;
            }
            return string.Empty;
        }
        #endregion
    }

    /// <summary>
    /// Lets the user mark selected fund accounts as deleted; the owner of the collection reacts to
    /// DeleteComplteted.
    /// </summary>
    public class DeleteFundAccountViewModel : CloseableViewModel
    {
        private SyncNeedListCollecitonView _FundAccountListView;
        public SyncNeedListCollecitonView FundAccountListView
        {
            get => _FundAccountListView;
            set
            {
                if (_FundAccountListView != value)
                {
                    _FundAccountListView = value;
                    OnPropertyChanged(nameof(FundAccountListView));
                }
            }
        }
        private object _AccountsSync;
        private ObservableCollection<AccountInfoViewModel> _Accounts;

        #region 构造
        public DeleteFundAccountViewModel(ObservableCollection<AccountInfoViewModel> accounts)
        {
            _AccountsSync = new CollectionSynchronization();
            _Accounts = new ObservableCollection<AccountInfoViewModel>();
            // Replaces the empty collection created on the line above, so the view and the
            // IsDelete flags work on the caller's own collection.
            this._Accounts = accounts;
            this.FundAccountListView = AccountInfoView.CreateAccountInfoView(_Accounts, _AccountsSync);
            // Registers the lock object so the bound collection can be changed from threads other
            // than the UI thread.
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(_Accounts, _AccountsSync);
            (FundAccountListView as AccountInfoView)?.InitSelectionManager();
        }
        #endregion


        public event EventHandler DeleteComplteted;
        #region command
        private ICommand _DeleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                if (_DeleteCommand == null)
                {
                    // Acts only after a Yes confirmation. Selected accounts are flagged with
                    // IsDelete rather than removed, and the event is raised only when at least one
                    // account was selected. There is no can-execute delegate, so the command is
                    // always enabled.
                    _DeleteCommand = new RelayCommand(param =>
                    {
                        var confirmResult = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmDeleteAccount"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.YesNo, true);
                        if (confirmResult != System.Windows.MessageBoxResult.Yes)
                            return;
                        var selectedList = ((FundAccountListView as AccountInfoView).SelectionManager.GetSelectedItems<AccountInfoViewModel>()).ToList();
                        if (selectedList != null && selectedList.Count > 0)
                        {
                            foreach (AccountInfoViewModel item in selectedList)
                            {
                                item.IsDelete = true;
                            }
                            DeleteComplteted?.Invoke(this, new EventArgs());
                        }
                    });
                }
                return _DeleteCommand;
            }
        }
        #endregion
    }
}
