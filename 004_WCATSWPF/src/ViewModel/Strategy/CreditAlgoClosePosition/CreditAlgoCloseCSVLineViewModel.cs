/*
 * Represents one row of a CSV import for credit close-position algo orders. Each column is kept as
 * a raw string, so nothing is parsed until a check runs. Fields can be checked one at a time
 * (IsFieldValide) or all together (IsValide), and GetErrorDescription explains why a field fails.
 * An OperateType of "MQCK" changes what CompactType, StockAccount, OrderType and CompactId must
 * hold. DoAccountLogin sets LoginResult, which updates the row's background and description
 * through LoginResultChanged and gates PreviewCommand. PreviewCommand passes the row's fields and
 * ConvertToAlgoParam's output into a modal preview dialog.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using System.Windows;
using System.Windows.Media;
using System;
using WCATSWPF.ViewModel.Strategy.Algo;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Const;
using System.Windows.Input;
using WCATSWPF.Helper;
namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    /// <summary>
    /// Every setter below raises PropertyChanged only when the new value differs from the stored
    /// one, so assigning the same text again causes no binding refresh.
    /// </summary>
    public class CreditAlgoCloseCSVLineViewModel : BaseViewModel
    {
        #region 账户类型  acctType
        private string _AccountType = string.Empty;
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
        #endregion

        #region 账户 account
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
        #endregion

        #region 方向 operateType []
        /// <summary>
        /// Several other checks read this value: "MQCK" rows need an empty CompactType, OrderType
        /// and CompactId but a non-empty StockAccount. GetTradeSideFromOperateType also maps it to
        /// the preview's trade side.
        /// </summary>
        private string _OperateType = string.Empty;
        public string OperateType
        {
            get { return _OperateType; }
            set
            {
                if (_OperateType != value)
                {
                    _OperateType = value;
                    OnPropertyChanged("OperateType");
                }
            }
        }
        #endregion

        #region 合约类型 compactType
        private string _CompactType = string.Empty;
        public string CompactType
        {
            get { return _CompactType; }
            set
            {
                if (_CompactType != value)
                {
                    _CompactType = value;
                    OnPropertyChanged("CompactType");
                }
            }
        }
        #endregion

        #region 股票代码 secuCode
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
        #endregion

        #region 证券账户secuAcct
        private string _StockAccount = string.Empty;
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
        #endregion

        #region 委托类型 orderType
        private string _OrderType = string.Empty;
        public string OrderType
        {
            get { return _OrderType; }
            set
            {
                if (_OrderType != value)
                {
                    _OrderType = value;
                    OnPropertyChanged("OrderType");
                }
            }
        }
        #endregion

        #region 合约ID compactID
        private string _CompactId = string.Empty;
        public string CompactId
        {
            get { return _CompactId; }
            set
            {
                if (_CompactId != value)
                {
                    _CompactId = value;
                    OnPropertyChanged("CompactId");
                }
            }
        }
        #endregion

        #region 数量 targetQty
        /// <summary>
        /// Kept as text so that a bad CSV cell can still be shown; IsTargetQtyValide is the only
        /// place it is parsed.
        /// </summary>
        private string _TargetQty = string.Empty;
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
        #endregion

        #region 算法ID algoID
        private string _AlgoID = string.Empty;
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
        #endregion

        #region 算法参数 algoParams
        /// <summary>
        /// Holds name=value pairs separated by ';', which DoDictionary turns into a dictionary for
        /// the parameter checks and ConvertToAlgoParam.
        /// </summary>
        private string _Param = string.Empty;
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
        #endregion

        #region 账户登录状态
        /// <summary>
        /// Starts at INITSTATUS, so the first SUCCESS or FALIED written by DoAccountLogin always
        /// counts as a change and raises LoginResultChanged.
        /// </summary>
        private AccountLoginResultType _LoginResult = AccountLoginResultType.INITSTATUS;
        public AccountLoginResultType LoginResult
        {
            get { return _LoginResult; }
            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged("LoginResult");
                    // Raised only when the value really changes and only after PropertyChanged.
                    // Writing the same result twice therefore does not run the login handler
                    // again.
                    if (LoginResultChanged != null)
                    {
                        LoginResultChanged(this, new EventArgs());
                    }
                }
            }
        }
        #endregion

        #region 账户描述文字说明 AccountDesc
        /// <summary>
        /// Set to a logging message while login runs, cleared to null on success, and set to a
        /// failure message otherwise.
        /// </summary>
        private string _AccountDesc;
        public string AccountDesc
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
        #endregion

        #region 账户背景颜色 AccountBackground，登录成功为透明色，失败为 红涨色（唯一标识：_upbrush ）
        /// <summary>
        /// Read from the application resources when the row is created, so a running Application
        /// with this resource key is needed at construction. The login handler later replaces it.
        /// </summary>
        private object _AccountBackground = Application.Current.Resources["_downbrush"];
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
        #endregion




        #region 测试预览 PreviewCommand
        ICommand _PreviewCommand;
        public ICommand PreviewCommand
        {
            get
            {
                // Created on first access and cached, so the CanExecute delegate and the dialog
                // logic are built only once per row.
                if (_PreviewCommand == null)
                {
                    _PreviewCommand = new RelayCommand((param) =>
                    {
                        // The base values go in under fixed keys, and tradeSide is derived from
                        // OperateType (for example "MQHQ" becomes "C"). ConvertToAlgoParam
                        // supplies the algo parameters and returns null when the row fails
                        // IsValide.
                        CreditAlgoCloseAddViewModel addAlgoViewModel = new CreditAlgoCloseAddViewModel(
                            new Dictionary<string, string> { { "account", this.Account },
                                { "accountType",  this.AccountType },
                                { "symbolFull", this.SymbolFull},
                                { "targetQty", this.TargetQty.ToString()},
                                { "tradeSide", GetTradeSideFromOperateType(this.OperateType) } },
                            this.ConvertToAlgoParam(), "CreditAlgoClose");

                        //不允许换合约
                        addAlgoViewModel.CanBaseParamChange = false;
                        // The width is 460 when the UI language is Chinese and 500 otherwise.
                        // Making the main window the owner lets CenterOwner place the dialog over
                        // it.
                        Window PreviewWindow = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_AlgorithmTransactionPreview"),//"算法交易预览", 
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsZh ? 460 : 500,
                            Height = 580,
                            Content = addAlgoViewModel,
                        };
                        // Lets the view model close its own host window, for example after it
                        // confirms or cancels.
                        addAlgoViewModel.RequestClose += (sender, e) =>
                        {
                            PreviewWindow.Close();
                        };

                        // Modal: the command does not return until the preview window is closed.
                        PreviewWindow.ShowDialog();
                    },
                    (param) =>
                    {
                        // The preview is available only after a successful account login, whatever
                        // the other fields hold.
                        return this.LoginResult == AccountLoginResultType.SUCCESS;
                    });
                }

                return _PreviewCommand;
            }
        }

        #endregion

        #region error message
        /// <summary>
        /// Each getter looks up the resource again on every access, so the message follows the
        /// current resource language.
        /// </summary>
        private static string _AccountError
        {
            get { return ResourcesHelper.GetResource("Res_AccountException"); }
        }//"账户为空或格式有误"

        private static string _OperateTypeError
        {
            get { return ResourcesHelper.GetResource("Res_OperateTypeException"); }
        }//"方向为空或格式有误";

        private static string _OrderTypeError
        {
            get { return ResourcesHelper.GetResource("Res_OrderTypeException"); }
        }//"委托类型为空或格式有误";

        private static string _CompactTypeError
        {
            get { return ResourcesHelper.GetResource("Res_CompactTypeException"); }
        }//"合约类型为空或格式有误";

        private static string _CompactIdError
        {
            get { return ResourcesHelper.GetResource("Res_CompactIdException"); }
        }//"合约ID为空或格式有误";

        private static string _StockAccountError
        {
            get { return ResourcesHelper.GetResource("Res_SecuAcctException"); }
        }//"证券账户为空或格式有误";

        /// <summary>
        /// These getters return their text exactly as written, without calling ResourcesHelper.
        /// </summary>
        private static string _AlgoIDEmptyError
        {
            get { return "Res_AlgorithmNameCannotBeEmpty"; }
        }//"算法名称不能为空";

        private static string _AlgoIDNotExistError
        {
            get { return "Res_TheNameOfTheAlgorithmIsWrongTheAlgorithmDoesNotExist"; }
        }//"算法名称有误，算法不存在";

        private static string _AlgoIDNotAuthError
        {
            get { return "Res_TheAlgorithmIsNotAuthorized"; }
        }//"算法没有授权";

        private static string _SymbolEmptyError
        {
            get { return "Res_StockCodeCannotBeEmpty"; }
        }//"股票代码不能为空";

        private static string _SymbolNotExistError
        {
            get { return "Res_TheStockCodeDoesNotExist"; }
        }//"股票代码不存在";

        private static string _TradeSideError
        {
            get { return "Res_WrongDirection"; }
        }//"方向错误";

        private static string _TargetQtyError
        {
            get { return "Res_QuantityCannotBeEmptyOrLessThan0"; }
        }//"数量不能为空或小于0";

        /// <summary>
        /// Unlike the getters above, this is resolved once when the type is initialised and ends
        /// with a trailing space.
        /// </summary>
        private static readonly string _TradeSideEmptyError = ResourcesHelper.GetResource("Res_TradingDirectionCannotBeEmpty") + " ";
        #endregion

        #region IsValide
        /// <summary>
        /// Dispatches to the per-field check. Fields without a case here, such as Account, fall
        /// through to false; login state is tracked separately through LoginResult.
        /// </summary>
        public bool IsFieldValide(CreditAlgoCloseCSVLineFields field)
        {
            switch (field)
            {
                case CreditAlgoCloseCSVLineFields.OperateType:
                    return this.IsOperateTypeValid();
                case CreditAlgoCloseCSVLineFields.CompactType:
                    return this.IsCompactTypeValid();
                case CreditAlgoCloseCSVLineFields.SymbolFull:
                    return this.IsSymbolValide();
                case CreditAlgoCloseCSVLineFields.StockAccount:
                    return this.IsStockAccountValid();
                case CreditAlgoCloseCSVLineFields.OrderType:
                    return this.IsOrderTypeValid();
                case CreditAlgoCloseCSVLineFields.CompactId:
                    return this.IsCompactIdValid();
                case CreditAlgoCloseCSVLineFields.TargetQty:
                    return this.IsTargetQtyValide();
                case CreditAlgoCloseCSVLineFields.AlgoID:
                    return this.IsAlgoIDValide();
                case CreditAlgoCloseCSVLineFields.Param:
                    return this.IsParamValide();
                default:
                    return false;
            }
        }
        /// <summary>
        /// The checks run in this order and stop at the first failure, so later lookups (symbol,
        /// algo info, parameter list) are skipped once an earlier field is bad. Account login is
        /// not part of this result.
        /// </summary>
        public bool IsValide()
        {
            return this.IsOperateTypeValid()
                   && this.IsCompactTypeValid()
                   && this.IsSymbolValide()
                   && this.IsStockAccountValid()
                   && this.IsOrderTypeValid()
                   && this.IsCompactIdValid()
                   && this.IsTargetQtyValide()
                   && this.IsAlgoIDValide()
                   && this.IsParamValide();
        }
        #endregion

        #region 锁定账户
        public event EventHandler LoginResultChanged;
        /// <summary>
        /// async void: callers cannot await it and see the outcome only through LoginResult and
        /// LoginResultChanged.
        /// </summary>
        public async void DoAccountLogin()
        {
            this.AccountDesc = ResourcesHelper.GetResource("Res_Logging");
            // Subscribed before the await so that the handler is already attached when LoginResult
            // is written below. Each call adds another handler to the event.
            this.LoginResultChanged += (o, e) =>
            {
                if (this.LoginResult == AccountLoginResultType.SUCCESS)
                {
                    // BrushConverter turns the name "Transparent" into a brush, clearing the
                    // failure highlight.
                    AccountBackground = new BrushConverter().ConvertFromString("Transparent");
                    AccountDesc = null;
                }
                else
                {
                    // The as-cast yields null if the resource is not a Brush.
                    AccountBackground = Application.Current.Resources["_upbrush"] as Brush;
                    // "锁定失败";
                    AccountDesc = ResourcesHelper.GetResource("Res_AccountLoginFailed"); 
                }
            };
            string pwd = string.Empty;

            // Logs in with the credit close account type constant and this row's account, passing
            // an empty password and an empty final argument.
            var ret = await CATSAccountInfoAdapter.TradeAcctLogin(CATSBizManager_CSharp.CATSBizBase.ACCT_TYPE_HS_CREDIT_CLOSE,
                   this.Account, pwd, "");
            // Only a return code of 0 counts as success; any other code, positive or negative,
            // marks the login as FALIED.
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

        #region 信用平仓CSV文件条目是否合法
        /// <summary>
        /// 方向
        /// </summary>
        /// <returns></returns>
        private bool IsOperateTypeValid()
        {
            // Empty text or any value that is not a key of the operate-type map fails.
            return WConst.CreditAlgoCloseOperateTypeMap.ContainsKey(this.OperateType);
        }

        /// <summary>
        /// 合约类型
        /// </summary>
        /// <returns></returns>
        private bool IsCompactTypeValid()
        {
            // For "MQCK" rows the contract type must be left blank. Every other operate type must
            // use a key from the compact-type map.
            if (this.OperateType == "MQCK")
            {
                return this.CompactType == string.Empty;
            }
            return WConst.CreditAlgoCloseCompactTypeMap.ContainsKey(this.CompactType);
        }

        /// <summary>
        /// 股票代码是否存在
        /// </summary>
        /// <returns></returns>
        private bool IsSymbolValide()
        {
            // Passes only if the market data manager knows the full symbol; no format check is
            // made on the text itself.
            var catsCommodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.SymbolFull);
            return (catsCommodity != null);
        }

        /// <summary>
        /// 证券账户
        /// </summary>
        /// <returns></returns>
        private bool IsStockAccountValid()
        {
            // This rule is inverted between kinds of rows: an "MQCK" row must carry a securities
            // account, and any other row must leave it blank.
            if (this.OperateType == "MQCK")
            {
                return this.StockAccount != string.Empty;
            }
            return this.StockAccount == string.Empty;
        }

        /// <summary>
        /// 委托类型
        /// </summary>
        /// <returns></returns>
        private bool IsOrderTypeValid()
        {
            // For "MQCK" rows OrderType must be blank; otherwise it must be a key of the
            // order-type map.
            if (this.OperateType == "MQCK")
            {
                return this.OrderType == string.Empty;
            }
            return WConst.CreditAlgoCloseOrderTypeMap.ContainsKey(this.OrderType);
        }

        /// <summary>
        /// Null or empty text returns false. char.IsDigit also accepts non-ASCII decimal digits,
        /// and a sign, space or decimal point fails, so "007" passes while "-7" and "7.0" do not.
        /// </summary>
        public bool isNumberic(string str)
        {
            if (string.IsNullOrEmpty(str))
            { return false; }

            foreach (var c in str)
            {
                if (!char.IsDigit(c))
                { return false; }
            }
            return true;
        }

        /// <summary>
        /// 合约ID
        /// </summary>
        /// <returns></returns>
        private bool IsCompactIdValid()
        {
            // A blank contract ID is required both for "MQCK" rows and for rows whose OrderType is
            // "SXGH".
            if (this.OperateType == "MQCK")
            {
                return this.CompactId == string.Empty;
            }

            if(this.OrderType == "SXGH")
            {
                return this.CompactId == string.Empty;
            }

            // Split never returns null or an empty array: an empty CompactId yields one empty
            // entry, which isNumberic rejects. For example, "101,202" gives two numeric IDs and
            // passes, while "101,,202" fails on the empty middle entry.
            string[] ids = this.CompactId.Split(',');
            // At most 50 comma-separated IDs are accepted; 51 or more fail before any ID is
            // inspected.
            if(ids == null || ids.Length == 0 || ids.Length > 50)
            { return false; }
            foreach (var id in ids)
            {
                if (!this.isNumberic(id))
                { return false; }
            }
            return true;
        }

        /// <summary>
        /// 委托数量是否合法
        /// </summary>
        /// <returns></returns>
        public bool IsTargetQtyValide()
        {
            long compactId;
            // Must parse as a long and be non-negative. "0" passes, while "-1", "1.5", an empty
            // cell and a value beyond long's range all fail.
            if (string.IsNullOrEmpty(this.TargetQty) || !long.TryParse(this.TargetQty, out compactId) || compactId < 0)
            { return false; }
            return true;
        }

        /// <summary>
        /// 算法是否可用
        /// </summary>
        /// <returns></returns>
        private bool IsAlgoIDValide()
        {
            // All three must hold, and the && order means the algo info is read only after the
            // algo is known to be visible and enabled. The last test requires the algo owner to
            // contain the fixed text shown.
            return AlgoHelper.GetInstance().IsAlgoVisible(AlgoID) &&
                AlgoHelper.GetInstance().IsAlgoEnabled(AlgoID) &&
                AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID).AlgoInfo.sOwner.Contains("证券金融");
        }
        #endregion

        #region 算法参数是否合法
        /// <summary>
        /// Shared by the parameter checks and ConvertToAlgoParam so they parse Param the same way,
        /// passing ';' and '=' as the separators.
        /// </summary>
        public static Dictionary<string, string> DoDictionary(string paramValueString)
        {
            return WCATSWPF.Helper.WHelper.StringToDic(paramValueString, ";", "=");
        }
        /// <summary>
        /// 检查paramValueString中参数名称是否存在
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="paramValueString"></param>
        /// <returns></returns>
        private List<string> CheckUndefinedParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            // A null result means nothing was checked; callers treat it the same as an empty list,
            // so an empty Param never reports undefined names.
            if (paramList == null || string.IsNullOrEmpty(paramValueString))
            {
                return null;
            }

            //用户输入
            Dictionary<string, string> paramValueDic = DoDictionary(paramValueString);

            var paramNameArray = paramList.Select(x => x.ParamName).ToList();

            // Except yields distinct keys using the default case-sensitive string comparison. For
            // example, "Speed=1" does not match a defined "speed" and is reported.
            var undefines = paramValueDic.Keys.ToList().Except(paramNameArray).ToList();
            //hedgeFlag是用户不需要设置的参数
            undefines.Remove("hedgeFlag");
            return undefines;
        }


        /// <summary>
        /// 检查paramValueString中非法参数
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="paramValueString"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetInvalidAlgoParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            if (paramList == null || string.IsNullOrEmpty(paramValueString))
            {
                return null;
            }

            //用户输入
            Dictionary<string, string> paramValueDic = DoDictionary(paramValueString);

            var invalidKVs = new Dictionary<string, string>();

            foreach (var kv in paramValueDic)
            {
                // Names that are not defined are skipped here, because CheckUndefinedParam reports
                // them; only known parameters have their values tested.
                var baseAlgoParam = paramList.FirstOrDefault(x => x.ParamName == kv.Key);
                if (baseAlgoParam != null)
                {
                    if (!baseAlgoParam.IsStringValueValide(kv.Value))
                    {
                        invalidKVs[kv.Key] = kv.Value;
                    }
                }
            }
            return invalidKVs;
        }

        /// <summary>
        /// 算法参数是否合法
        /// </summary>
        /// <returns></returns>
        private bool IsParamValide()
        {
            // An AlgoID with no algo info makes the parameters invalid regardless of Param. With
            // known algo info, an empty Param passes, because both helpers return null.
            var algoInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(AlgoID);
            if (algoInfo != null)
            {
                //可以允许的算法参数集合
                ObservableCollection<BaseAlgoParam> paramList = new ObservableCollection<BaseAlgoParam>(
                    AlgoHelper.GetInstance().LoadBaseParam(algoInfo.Key, false).ToList());

                // Undefined names are tested before values, so a row with both problems fails at
                // this step.
                IList<string> undefinedParamNames = this.CheckUndefinedParam(paramList, this.Param);
                if (undefinedParamNames != null && undefinedParamNames.Count > 0)
                {
                    return false;
                }


                Dictionary<string, string> invalidParams = this.GetInvalidAlgoParam(paramList, this.Param);
                if (invalidParams != null && invalidParams.Count > 0)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        #endregion

        #region 根据操作类型获取交易方向

        /// <summary>
        /// Maps the three known operate types to trade-side codes. Any other value, including
        /// empty, yields an empty string.
        /// </summary>
        private string GetTradeSideFromOperateType(string operateType)
        {
            string tradeType = string.Empty;
            if (operateType == "MQHQ")
            { tradeType = "C"; } // Type of action: "MQHQ"(融券还券), "MQCK"(卖出偿还),  MQHK（融券划款）
            else if (operateType == "MQCK")
            { tradeType = "2"; }
            else if (operateType == "MQHK")
            { tradeType = "D"; }
            return tradeType;
        }
        #endregion


        /// <summary>
        /// 把一行纯字符串转换为算法
        /// </summary>
        /// <returns></returns>
        public AlgoParamViewModel ConvertToAlgoParam()
        {
            // Returns null for a row that fails IsValide, so callers such as PreviewCommand
            // receive no parameters for invalid rows.
            if (this.IsValide())
            {
                Dictionary<string, string> paramValueDic = DoDictionary(Param);
                AlgoParamViewModel algoParam = new AlgoParamViewModel(null);
                // After the algo is selected, InputParam holds its parameters, and each CSV pair
                // below is matched to one of them by exact name.
                algoParam.SelectAlgoByID(this.AlgoID, false);
                foreach (var input in paramValueDic)
                {
                    BaseAlgoParam algoBaseParam = algoParam.InputParam.FirstOrDefault(x => x.ParamName == input.Key);

                    // Pairs whose name has no matching parameter, such as hedgeFlag, are ignored
                    // instead of raising an error.
                    if (algoBaseParam != null)
                    {
                        algoBaseParam.StringValue = input.Value;
                    }
                }
                return algoParam;
            }
            else
            {
                return null;
            }
        }

        #region 根据上下文获取相关字段错误原因描述
        /// <summary>
        /// Returns an empty string when the chosen field has no problem; otherwise returns one
        /// message, choosing the earliest failing condition within that field's case.
        /// </summary>
        public string GetErrorDescription(CreditAlgoCloseCSVLineFields field)
        {
            switch (field)
            {
                case CreditAlgoCloseCSVLineFields.Account:
                    // The Account column is judged only by the login outcome, so it shows an error
                    // while the login is still pending as well as after a failed login.
                    if (this.LoginResult != AccountLoginResultType.SUCCESS)
                    {
                        return _AccountError;
                    }
                    break;
                case CreditAlgoCloseCSVLineFields.OperateType:
                    if (string.IsNullOrEmpty(this.OperateType))
                    {
                        return _OperateTypeError;
                    }
                    if (!WConst.CreditAlgoCloseOperateTypeMap.ContainsKey(this.OperateType))
                    {
                        return _OperateTypeError;
                    }

                    break;
                case CreditAlgoCloseCSVLineFields.CompactType:

                    // No message is produced for "MQCK" rows here, even though their rule differs;
                    // other rows report both a blank cell and an unmapped value with the same
                    // text.
                    if (this.OperateType != "MQCK")
                    {
                        if (string.IsNullOrEmpty(this.CompactType))
                        {
                            return _CompactTypeError;
                        }
                        if (!WConst.CreditAlgoCloseCompactTypeMap.ContainsKey(this.CompactType))
                        {
                            return _CompactTypeError;
                        }
                    }
                    break;
                case CreditAlgoCloseCSVLineFields.SymbolFull:
                    // A blank symbol gets its own message, so the market data lookup is reached
                    // only for non-empty text.
                    if (string.IsNullOrEmpty(this.SymbolFull))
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
                    if (this.OperateType != "MQCK")
                    {
                        if (string.IsNullOrEmpty(this.OrderType))
                        {
                            return _OrderTypeError;
                        }
                        if (!WConst.CreditAlgoCloseOrderTypeMap.ContainsKey(this.OrderType))
                        {
                            return _OrderTypeError;
                        }
                    }
                    break;
                case CreditAlgoCloseCSVLineFields.CompactId:
                    // MQCK rows get no contract ID message; for other rows, except SXGH orders, an
                    // empty ID is reported before the format check.
                    if (this.OperateType != "MQCK")
                    {
                        if (string.IsNullOrEmpty(this.CompactId) && this.OrderType != "SXGH")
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
                case CreditAlgoCloseCSVLineFields.AlgoID:
                    if (string.IsNullOrEmpty(this.AlgoID))
                    {
                        return _AlgoIDEmptyError;
                    }
                    // The checks go from existence to authorisation: a missing ID, then unknown
                    // algo info, then the visibility, enabled and owner checks in IsAlgoIDValide.
                    if (AlgoHelper.GetInstance().QueryAlgoInfoByID(this.AlgoID) == null)
                    {
                        return _AlgoIDNotExistError;
                    }
                    if (!IsAlgoIDValide())
                    {
                        return _AlgoIDNotAuthError;
                    }
                    break;

                case CreditAlgoCloseCSVLineFields.Param:
                    // Parameters cannot be judged without an algo, so a missing or unknown AlgoID
                    // is reported here with the same messages as the AlgoID field.
                    if (string.IsNullOrEmpty(this.AlgoID))
                    {
                        return _AlgoIDEmptyError;
                    }
                    var algoInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(this.AlgoID);
                    if (algoInfo == null)
                    { return _AlgoIDNotExistError; }

                    //可以允许的算法参数集合
                    ObservableCollection<BaseAlgoParam> paramList = new ObservableCollection<BaseAlgoParam>(
                        AlgoHelper.GetInstance().LoadBaseParam(algoInfo.Key, false).ToList());

                    IList<string> undefinedParamNames = this.CheckUndefinedParam(paramList, this.Param);
                    if (undefinedParamNames != null && undefinedParamNames.Count > 0)
                    {
                        // Lists every undefined name after the localized prefix. For example,
                        // Param "speed=3;foo=1" with only speed defined produces the prefix
                        // followed by "foo".
                        return string.Format(ResourcesHelper.GetResource("Res_TheFollowingParameterNamesAreIncorrect") + "{0}",
                            string.Join(",", undefinedParamNames));
                    }

                    Dictionary<string, string> invalidParams = this.GetInvalidAlgoParam(paramList, this.Param);
                    if (invalidParams != null && invalidParams.Count > 0)
                    {
                        // Each bad pair is shown as name=value, joined with commas, for example
                        // "speed=abc" when that value fails the parameter's own string check.
                        return string.Format(ResourcesHelper.GetResource("Res_TheFollowingParameterValuesAreNotValidValues") + "{0}",
                            string.Join(",", invalidParams.Select(x => x.Key + "=" + x.Value)));
                    }

                    break;
            }
            return string.Empty;
        }
        #endregion
    }
}
