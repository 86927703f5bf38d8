/*
 * Holds one imported CSV line for an algorithmic order (account, algorithm, symbol, side, target,
 * parameter string) so it can be shown, validated and opened in a preview order window. The
 * private per-field checks have three callers: IsValide runs them all in order, IsFieldValide runs
 * one, and GetErrorDescription turns one failed field into a resource key or a message.
 * DoDictionary parses the parameter string each time it is needed. Both the checks against the
 * algorithm's parameter list and ConvertToAlgoParam, which builds the parameter model for the
 * preview, use it. TargetType is fixed at construction and decides whether TargetQty is read as an
 * amount or a quantity.
 */
using PaaSLib;
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoCSVLineViewModel
        : BaseViewModel
    {

        #region member

        /// <summary>
        /// Set only by the constructor. When it is Amt, TargetQty is checked and parsed as a double
        /// amount; for any other value it is checked and parsed as a long quantity.
        /// </summary>
        public AlgoCSVImportTargetType TargetType { get; private set; }

        private string _AcctType;
        public string AcctType { set { if (_AcctType != value) { _AcctType = value; OnPropertyChanged("AcctType"); } } get { return _AcctType; } }
        private string _Account;
        public string Account { set { if (_Account != value) { _Account = value; OnPropertyChanged("Account"); } } get { return _Account; } }
        private string _AlgoID;
        public string AlgoID { set { if (_AlgoID != value) { _AlgoID = value; OnPropertyChanged("AlgoID"); } } get { return _AlgoID; } }

        private string mSymbolFull = string.Empty;
        /// <summary>
        /// Unlike the other setters, SymbolFull and TradeSide raise PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public string SymbolFull { get { return mSymbolFull; } set { mSymbolFull = value; OnPropertyChanged("SymbolFull"); } }
        private string mTradeSide;
        public string TradeSide { get { return mTradeSide; } set { mTradeSide = value; OnPropertyChanged("TradeSide"); } }
        private string _TargetQty;
        public string TargetQty { set { if (_TargetQty != value) { _TargetQty = value; OnPropertyChanged("TargetQty"); } } get { return _TargetQty; } }
        private string _Param;
        public string Param { set { if (_Param != value) { _Param = value; OnPropertyChanged("Param"); } } get { return _Param; } }

        private string _UnitText;
        public string UnitText { set { if (_UnitText != value) { _UnitText = value; OnPropertyChanged("UnitText"); } } get { return _UnitText; } }

        private bool _IsHasError;
        public bool IsHasError { set { if (_IsHasError != value) { _IsHasError = value; OnPropertyChanged("IsHasError"); } } get { return _IsHasError; } }

        #endregion

        public AlgoCSVLineViewModel(AlgoCSVImportTargetType type)
        {
            this.TargetType = type;
        }

        private ICommand _PreviewCommand;
        /// <summary>
        /// Created on first read and then cached, so every binding shares one command. Its
        /// CanExecute is IsValide, so the preview can only run while the whole line passes
        /// validation.
        /// </summary>
        public ICommand PreviewCommand
        {
            get
            {
                if (_PreviewCommand == null)
                {
                    _PreviewCommand = new RelayCommand(
                        param =>
                        {
                            // 打开模拟下单窗体，去执行下单操作
                            // 由于每个算法参数都不一样，要在模拟下单窗体支持这些算法的参数填写，难度比较大，简单一点的方式，采用已经存在的方式，先做算法选择，其他参数略过
                            AlgoAddViewModelEx algoData = new AlgoAddViewModelEx(string.Empty);
                            algoData.SetAccount(this.Account, this.AcctType);
                            algoData.SymbolFull = this.SymbolFull;
                            // SymbolType is read after SymbolFull is assigned, so this branch
                            // depends on that order. For future and option symbol types, any side
                            // that WHelper.IsBuyTradeSide accepts becomes "1" and every other side
                            // becomes "2". Other symbol types keep the raw CSV value.
                            if ((algoData.SymbolType == (int)SymbolTypeEnum.FutureType)||(algoData.SymbolType == (int)SymbolTypeEnum.OptionType))
                            {
                                // 可转债和期权合约处理买卖方向特殊性
                                if (WHelper.IsBuyTradeSide(this.TradeSide))
                                {
                                    algoData.TradeSide = "1";
                                }
                                else
                                {
                                    algoData.TradeSide = "2";
                                }
                            }
                            else
                            {
                                // 其他合约
                                algoData.TradeSide = this.TradeSide;
                            }
                            // The open/close name comes from the raw CSV side, not from the
                            // normalised value set above.
                            algoData.CheckedOpenCloseName = AlgoAddViewModelEx.GetOpenCloseNameByTradeSide(this.TradeSide);
                            // hedgeFlag is copied from the parameter string when present.
                            // CheckUndefinedParam lets this key through even when the algorithm
                            // does not define it.
                            var tmpTargetDic = DoDictionary(this.Param);
                            if ((tmpTargetDic != null) && tmpTargetDic.ContainsKey("hedgeFlag"))
                            {
                                algoData.CheckedHedgeFlag = tmpTargetDic["hedgeFlag"];
                            }
                            // Parse is used rather than TryParse. IsTargetQtyValide, reached
                            // through CanExecute, has already tried the same numeric type for the
                            // current TargetType.
                            if (this.TargetType == AlgoCSVImportTargetType.Amt)
                            {
                                algoData.TargetAmt = double.Parse(this.TargetQty);
                                algoData.IsCurrentTargetAmt = true;
                            }
                            else
                            {
                                algoData.TargetQty = long.Parse(this.TargetQty);
                            }
                            algoData.IsManipulationEnable = false;
                            // ConvertToAlgoParam reruns IsValide and fills the algorithm's input
                            // parameters from Param. ShowOptionalParam is then turned on so the
                            // preview shows the optional parameters for editing.
                            algoData.AlgoParam = this.ConvertToAlgoParam();
                            algoData.AlgoParam.ShowOptionalParam = true; // 为了能够修改参数
                            var tmpSymbolExchangeCode = WHelper.ExtractExchange(algoData.SymbolFull);
                            algoData.SetStockAcct(tmpSymbolExchangeCode, algoData.StockAcct);
                            // A modal window centred on the main window hosts the view model as
                            // its content. The width is 1200 when the UI language is Chinese and
                            // 1240 otherwise.
                            Window ownerWindow = new DefaultWindow
                            {
                                Title = ResourcesHelper.GetResource("Res_AlgorithmTransactionPreview"),// 算法交易预览
                                ShowInTaskbar = false,
                                ResizeMode = System.Windows.ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = LocalizationHelper.Singleton.IsZh ? 1200 : 1240,
                                Height = 680,
                                Content = algoData
                            };
                            // RequestClose from the view model closes the window, which ends the
                            // blocking ShowDialog call.
                            algoData.RequestClose += (sender, e) => { ownerWindow.Close(); };
                            ownerWindow.ShowDialog();
                        }, param =>
                        {
                            // 校验算法参数
                            return this.IsValide();
                        });
                }
                return _PreviewCommand;
            }
        }

        /// <summary>
        /// Runs the field checks in a fixed order and stops at the first failure. An empty Param
        /// passes, but an AlgoID that QueryAlgoInfoByID cannot find also fails the parameter check.
        /// </summary>
        public bool IsValide()
        {
            if (!CATSAccountInfoAdapter.IsAccountValide(this.Account, this.AcctType))
            {
                return false;
            }
            if (!IsAlgoIDValide())
            {
                return false;
            }
            if (!this.IsSymbolValide())
            {
                return false;
            }
            if (!this.IsTradeSideValide())
            {
                return false;
            }
            if (!this.IsParamValide())
            {
                return false;
            }
            if (!this.IsTargetQtyValide())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Single-field form of IsValide, for marking one cell at a time. A field value outside the
        /// six handled cases returns false.
        /// </summary>
        public bool IsFieldValide(AlgoCSVLineFields field)
        {
            switch (field)
            {
                case AlgoCSVLineFields.Account:
                    return CATSAccountInfoAdapter.IsAccountValide(this.Account, this.AcctType);
                case AlgoCSVLineFields.AlgoID:
                    return this.IsAlgoIDValide();
                case AlgoCSVLineFields.Symbol:
                    return this.IsSymbolValide();
                case AlgoCSVLineFields.TradeSide:
                    return this.IsTradeSideValide();
                case AlgoCSVLineFields.Param:
                    return this.IsParamValide();
                case AlgoCSVLineFields.TargetQty:
                    return this.IsTargetQtyValide();
            }
            return false;
        }

        #region 校验逻辑

        /// <summary>
        /// Most of these hold resource keys, not text, and GetErrorDescription returns them as
        /// keys. _TradeSideEmptyError instead resolves its text once, when the type is first
        /// initialised, and ends with a space.
        /// </summary>
        private static string _AccountError = "Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized"; // 帐户不存在，或未登录，或未被授权
        private static string _AlgoIDEmptyError = "Res_AlgorithmNameCannotBeEmpty"; // 算法名称不能为空
        private static string _AlgoIDNotExistError = "Res_TheNameOfTheAlgorithmIsWrongTheAlgorithmDoesNotExist"; // 算法名字错误，算法不存在
        private static string _AlgoIDNotAuthError = "Res_TheAlgorithmIsNotAuthorized"; // 算法未被授权
        private static readonly string _TradeSideEmptyError = ResourcesHelper.GetResource("Res_TradingDirectionCannotBeEmpty") + " "; // "交易方向不能为空";
        private static string _SymbolEmptyError = "Res_StockCodeCannotBeEmpty"; // "标的代码不能为空";
        private static string _SymbolNotExistError = "Res_TheStockCodeDoesNotExist"; // 股票代码不存在
        private static string _TradeSideError = "Res_WrongDirection"; // 方向错误
        private static string _TargetQtyError = "Res_QuantityCannotBeEmptyOrLessThan0"; // 数量不能为空或小于0

        #endregion

        /// <summary>
        /// Returns null when IsValide fails. Otherwise it selects the algorithm by AlgoID and
        /// applies the account-type settings through AlgoHelper. It then copies each Param value
        /// onto the input parameter with the same name; names with no matching input parameter,
        /// such as hedgeFlag, are skipped without notice.
        /// </summary>
        public AlgoParamViewModel ConvertToAlgoParam()
        {
            if (IsValide())
            {
                var paramValueDic = DoDictionary(this.Param);
                AlgoParamViewModel ret = new AlgoParamViewModel(null);
                ret.SelectAlgoByID(this.AlgoID, false);
                AlgoHelper.SetAlgoParamByAcctType(this.AcctType, ret);
                foreach (var item in paramValueDic)
                {
                    var tmpParamItem = ret.InputParam.FirstOrDefault((x) => { return x.ParamName == item.Key; });
                    if (tmpParamItem != null)
                    {
                        tmpParamItem.StringValue = item.Value;
                    }
                }
                // Removal runs after the values are copied, so any CSV values given for the
                // removed parameters are dropped along with them.
                RemoveCSIHiddenParamsForCSVImport(ret);
                return ret;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Acts only on algorithms that AlgoHelper.IsCSIAlgo recognises, and only when TradeSide is
        /// exactly "1" or "2". In that case it takes the parameters named 114 and 5700 out of
        /// InputParam.
        /// </summary>
        private void RemoveCSIHiddenParamsForCSVImport(AlgoParamViewModel algoParam)
        {
            if (algoParam == null || algoParam.InputParam == null)
            {
                return;
            }

            if (!AlgoHelper.IsCSIAlgo(algoParam.AlgoId))
            {
                return;
            }

            var tradeSide = this.TradeSide;
            if (tradeSide == "1" || tradeSide == "2")
            {
                // The matches are copied with ToList first, because removing items from InputParam
                // while enumerating a Where query over it would throw.
                var tmpRemoveList = algoParam.InputParam
                    .Where(p => p.ParamName == "114" ||
                                p.ParamName == "5700")
                    .ToList();
                foreach (var item in tmpRemoveList)
                {
                    algoParam.InputParam.Remove(item);
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the field passes; otherwise it returns the first problem
        /// found for that field. The checks in each case run from the most basic to the most
        /// specific. The results mix resource keys with already resolved text.
        /// </summary>
        public string GetErrorDescription(AlgoCSVLineFields field)
        {
            switch (field)
            {
                case AlgoCSVLineFields.Account:
                    {
                        if (!CATSAccountInfoAdapter.IsAccountValide(this.Account, this.AcctType))
                        {
                            return _AccountError;
                        }
                    }
                    break;
                case AlgoCSVLineFields.AlgoID:
                    {
                        if (string.IsNullOrEmpty(this.AlgoID))
                        {
                            return _AlgoIDEmptyError;
                        }
                        else 
                        {
                            // Existence is checked before visibility and enablement, so an unknown
                            // name reports not-exist rather than not-authorised.
                            if (AlgoHelper.GetInstance().QueryAlgoInfoByID(this.AlgoID) == null)
                            {
                                return _AlgoIDNotExistError;
                            }
                            if (!this.IsAlgoIDValide())
                            {
                                return _AlgoIDNotAuthError;
                            }
                        }
                    }
                    break;
                case AlgoCSVLineFields.Symbol:
                    {
                        if (string.IsNullOrEmpty(this.SymbolFull))
                        {
                            return _SymbolEmptyError;
                        }
                        else
                        {
                            if (!this.IsSymbolValide())
                            {
                                return _SymbolNotExistError;
                            }
                        }
                    }
                    break;
                case AlgoCSVLineFields.TradeSide:
                    {
                        if (string.IsNullOrEmpty(this.TradeSide))
                        {
                            return _TradeSideEmptyError;
                        }
                        else if (!this.IsTradeSideValide())
                        {
                            return _TradeSideError;
                        }
                    }
                    break;
                case AlgoCSVLineFields.Param:
                    {
                        // Parameters can only be checked against a known algorithm, so an empty or
                        // unknown AlgoID is reported here as an algorithm error.
                        if (string.IsNullOrEmpty(this.AlgoID))
                        {
                            return _AlgoIDEmptyError;
                        }
                        // 检查参数是否存在
                        var tmpAlgoInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(this.AlgoID);
                        if (tmpAlgoInfo == null)
                        {
                            return _AlgoIDNotExistError;
                        }
                        var tmpAlgoParamList = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(tmpAlgoInfo.Key, false).ToList());
                        // Unknown parameter names are reported before bad values, appended after
                        // the resolved message text. Example: keys a, z and hedgeFlag against
                        // defined parameters a and b report only z.
                        var tmpUndefList = this.CheckUndefinedParam(tmpAlgoParamList, this.Param);
                        if ((tmpUndefList != null) && tmpUndefList.Count > 0)
                        {
                            return $"{ResourcesHelper.GetResource("Res_TheFollowingParameterNamesAreIncorrect", WordsType.IsLang)}{string.Join(",", tmpUndefList)}";
                        }
                        // Each invalid pair is listed as name=value, with commas between pairs.
                        var tmpInvalidDic = this.GetInvalidAlgoParam(tmpAlgoParamList, this.Param);
                        if ((tmpInvalidDic != null) && tmpInvalidDic.Count > 0)
                        {
                            return $"{ResourcesHelper.GetResource("Res_TheFollowingParameterValuesAreNotValidValues", WordsType.IsLang)}{string.Join(",", tmpInvalidDic.Select(x => { return x.Key + "=" + x.Value; }))}";
                        }
                    }
                    break;
                case AlgoCSVLineFields.TargetQty:
                    {
                        if (!this.IsTargetQtyValide())
                        {
                            return _TargetQtyError;
                        }
                    }
                    break;
            }
            return string.Empty;
        }

        private bool IsAlgoIDValide()
        {
            // An algorithm counts as valid only when AlgoHelper reports it as both visible and
            // enabled.
            return AlgoHelper.GetInstance().IsAlgoVisible(this.AlgoID) && AlgoHelper.GetInstance().IsAlgoEnabled(this.AlgoID);
        }
        private bool IsSymbolValide()
        {
            // A symbol is valid when the market-data manager returns a commodity for the full
            // symbol text.
            return (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.SymbolFull) != null);
        }
        private bool IsTradeSideValide()
        {
            if (string.IsNullOrEmpty(this.TradeSide))
            {
                return false;
            }

            // For account types that IsCSICRAcct accepts, only the side codes "1" and "2" are
            // allowed. For other accounts, any non-empty side passes.
            if (CATSBizBase.IsCSICRAcct(this.AcctType))
            {
                return (this.TradeSide == "1" || this.TradeSide == "2");
            }

            return true;
        }
        public static Dictionary<string, string> DoDictionary(string paramValueString)
        {
            // Shared parser for the parameter string, called with ';' and '=' as its separators.
            // The preview uses it to read hedgeFlag, and the parameter checks use it too.
            return paramValueString.StringToDic(";", "=");
        }

        /// <summary>
        /// 检查合法性波，未检测最大或最小值、范围值
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="paramValueString"></param>
        /// <returns></returns>
        private List<string> CheckUndefinedParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            // Returns null for a missing parameter list or an empty Param, which callers treat as
            // nothing undefined. Except yields each key that is not a parameter name, once each,
            // and hedgeFlag and stockAcct are then removed so they are never reported. Example:
            // keys a, hedgeFlag and z against defined a and b give hedgeFlag and z, then just z.
            if ((paramList == null) || string.IsNullOrEmpty(paramValueString))
            {
                return null;
            }
            var paramValueDic = DoDictionary(paramValueString);
            List<string> tmpParamNameList = paramList.Select(x => { return x.ParamName; }).ToList();
            var tmpList = paramValueDic.Keys.ToList().Except(tmpParamNameList).ToList();
            tmpList.Remove("hedgeFlag"); // 为了兼容旧版本，太极、恒生、宽睿CSV算法只有委托方式，没有实际HedgeFlag
            tmpList.Remove("stockAcct"); // 为了兼容旧版本，太极、恒生、宽睿CSV算法只有委托方式，没有实际HedgeFlag
            return tmpList;
        }
        private Dictionary<string, string> GetInvalidAlgoParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            if ((paramList == null) || string.IsNullOrEmpty(paramValueString))
            {
                return null;
            }
            // Only names the algorithm defines are checked, each value through that parameter's
            // IsStringValueValide; undefined names are left to CheckUndefinedParam. An empty
            // result means every defined value passed.
            var paramValueDic = DoDictionary(paramValueString);
            Dictionary<string, string>  ret = new Dictionary<string, string>();
            foreach (var item in paramValueDic)
            {
                var tmpParamItem = paramList.FirstOrDefault((x) => { return x.ParamName == item.Key; });
                if ((tmpParamItem != null) && !tmpParamItem.IsStringValueValide(item.Value))
                {
                    // 参数值不符合约束条件
                    ret[item.Key] = item.Value;
                }
            }
            return ret;
        }

        private bool IsParamValide()
        {
            // Runs the same two checks as the Param case of GetErrorDescription but returns a flag
            // instead of a message. The parameter list is loaded from AlgoHelper on every call. A
            // null result from either helper, as happens with an empty Param, counts as passing.
            var tmpAlgoInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(this.AlgoID);
            if (tmpAlgoInfo != null)
            {
                var tmpAlgoParamList = new ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(tmpAlgoInfo.Key, false).ToList());
                var tmpUndefList = this.CheckUndefinedParam(tmpAlgoParamList, this.Param);
                if ((tmpUndefList != null) && tmpUndefList.Count > 0)
                {
                    return false;
                }
                var tmpInvalidDic = this.GetInvalidAlgoParam(tmpAlgoParamList, this.Param);
                if ((tmpInvalidDic != null) && tmpInvalidDic.Count > 0)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool IsTargetQtyValide()
        {
            // Zero is accepted and negatives are rejected; empty or unparsable text fails.
            // Example: "100.5" passes on an Amt line but fails on a quantity line, because
            // long.TryParse rejects the decimal point.
            if (!string.IsNullOrEmpty(this.TargetQty))
            {
                if (this.TargetType == AlgoCSVImportTargetType.Amt)
                {
                    double tmpAmt;
                    if (double.TryParse(this.TargetQty, out tmpAmt))
                    {
                        return (tmpAmt >= 0);
                    }
                }
                else
                {
                    long tmpQty;
                    if (long.TryParse(this.TargetQty, out tmpQty))
                    {
                        return (tmpQty >= 0);
                    }
                }
            }
            return false;
        }
    }
}
