/*
 * Backs a dialog that loads and saves the default parameters for portfolio-extend orders. It works
 * with either the ordinary set or, when IsForReplace is set, a parallel set whose configuration
 * keys carry the "Resume." prefix. The constructor builds a PortfolioExtendParamViewModel and
 * seeds its hedge flag, UseSpCash flag and strategy index from the global system parameter
 * dictionary. Setting the index switches the strategy type, and the PropertyChanged handler then
 * fills the composite or algo sub-model from stored values the first time that type is chosen.
 * Saving writes the selected type's fields plus three shared fields through WHelper, then raises
 * ConfirmEvent on the dispatcher and closes the dialog.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// 保存组合扩展下单默认参数的View Model
    /// </summary>
    public class PortfolioExtendParamSaveViewModel : CloseableViewModel
    {
        #region Public Events
        /// <summary>
        /// Raised only after a valid save. It is queued through the dispatcher, so handlers run
        /// after the save command and CloseCommand have returned.
        /// </summary>
        public event EventHandler ConfirmEvent;
        #endregion Public Events

        #region Fields

        private ICommand _SaveCommand;
        private ICommand _CancelCommand;
        /// <summary>
        /// Initial value of the confirm-button text, which stays "Res_Save" unless ConfirmText is
        /// set.
        /// </summary>
        private string _ConfirmText = "Res_Save";
        /// <summary>
        /// Set the first time the composite type is selected. Stored defaults are then loaded only
        /// once, and switching away and back keeps the user's edits.
        /// </summary>
        private bool IsCompositeInititalized = false;
        /// <summary>
        /// Same one-time guard for the algo sub-model.
        /// </summary>
        private bool IsAlgoInitialized = false;

        #endregion

        #region Public Properties

        /// <summary>
        /// 保存命令
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_SaveCommand == null)
                {
                    // Execute checks IsValid again, so a direct call while the parameters are
                    // invalid saves nothing and leaves the dialog open. The CanExecute delegate
                    // below uses the same test to disable the button.
                    _SaveCommand = new RelayCommand(param =>
                    {
                        if (IsValid)
                        {
                            Save();
                            if (ConfirmEvent != null)
                            {
                                // BeginInvoke queues the call instead of running it inline. This
                                // needs Application.Current to exist when the command executes.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    ConfirmEvent(this, new EventArgs());
                                }));
                            }
                            
                            // The dialog closes after saving whether or not anyone listens to
                            // ConfirmEvent.
                            CloseCommand.Execute(null);
                        }
                    },
                      (param) => this.IsValid);
                }
                return _SaveCommand;
            }
        }


        /// <summary>
        /// 取消命令
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    // Cancel closes without writing anything, and its CanExecute is always true.
                    _CancelCommand = new RelayCommand(param =>
                    {
                        CloseCommand.Execute(null);
                     },
                    (param) => true);
                }

                return _CancelCommand;
            }
        }

        /// <summary>
        /// 确认按钮文本
        /// </summary>
        public string ConfirmText
        {
            get
            {
                return _ConfirmText;
            }
            set
            {
                if (_ConfirmText != value)
                {
                    _ConfirmText = value;
                    OnPropertyChanged("ConfirmText");
                }
            }
        }

        /// <summary>
        /// 参数视图模型
        /// </summary>
        public PortfolioExtendParamViewModel ParamViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否需要追单标志
        /// </summary>
        public bool IsForReplace
        {
            get;
            private set;
        }
        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// The flag is passed unchanged to PortfolioExtendParamViewModel, where "ZJ" restricts the
        /// algo list.
        /// </summary>
        public PortfolioExtendParamSaveViewModel(bool bForReplace, string flag = "")
            : base()
        {
            this.IsForReplace = bForReplace;
            this.ParamViewModel = new PortfolioExtendParamViewModel(flag);
            // The subscription must come before the index is seeded. Otherwise the
            // SelectedStrategyType change caused by that assignment would not load the sub-model
            // defaults.
            this.ParamViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ParamViewModel_PropertyChanged);

            // The hedge flag is read with an empty default when no value is stored.
            this.ParamViewModel.CheckedHedgeFlag = LoadDefaultCheckedHedgeFlag(this.IsForReplace);
            this.ParamViewModel.UseSpCash = LoadDefaultUseSpcash(this.IsForReplace);
            // The stored value is an index into StrategyTypeList, defaulting to "0", which selects
            // the composite type. An empty or non-integer value is ignored by the setter, leaving
            // no type selected.
            this.ParamViewModel.SelectedStrategyIndex = LoadDefaultSelectedStrategyIndex(this.IsForReplace);
        }

        /// <summary>
        /// The title key depends only on IsForReplace, so the replace and non-replace dialogs
        /// differ in title.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (this.IsForReplace)
                {
                    return "Res_OrderParameters2";
                }
                return "Res_OrderParameters1";
            }

            set
            {
                base.DisplayName = value;
            }
        }
        #endregion Constructors

        #region Implements
        /// <summary>
        /// Only the sub-model of the selected type is written. With no type selected, nothing is
        /// saved. The replace variant writes under the "Resume."-prefixed keys, so the two default
        /// sets stay apart.
        /// </summary>
        public void Save()
        {
            if (this.ParamViewModel.SelectedStrategyType == PortfolioExtendParamViewModel._CompositeTrade)
            {
                this.SaveCompositeParam(this.IsForReplace ? _strResumeKeyMask : "");
            }
            else if (this.ParamViewModel.SelectedStrategyType == PortfolioExtendParamViewModel._AlgoTrade)
            {
                this.SaveAlgoParam(this.IsForReplace ? _strResumeKeyMask : "");
            }
        }

        /// <summary>
        /// Reacts only to SelectedStrategyType changes. The sub-model it fills has already been
        /// created by that property's setter before the notification is raised.
        /// </summary>
        private void ParamViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedStrategyType")
            {
                if (this.ParamViewModel.SelectedStrategyType == PortfolioExtendParamViewModel._CompositeTrade && !this.IsCompositeInititalized)
                {
                    this.IsCompositeInititalized = true;
                    LoadDefaultCompositeParam(this.ParamViewModel.CompositeParam, this.IsForReplace);
                }
                else if (this.ParamViewModel.SelectedStrategyType == PortfolioExtendParamViewModel._AlgoTrade && !this.IsAlgoInitialized)
                {
                    this.IsAlgoInitialized = true;
                    LoadDefaultAlgoParam(this.ParamViewModel.AlgoParam, this.IsForReplace);
                }
            }
        }

        /// <summary>
        /// Returns the stored string for the key, or defaultValue when the global dictionary has no
        /// such key.
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            ConcurrentDictionary<string, string> _GlobalParam = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!_GlobalParam.ContainsKey(key))
            {
                return defaultValue;
            }

            return _GlobalParam[key];
        }

        /// <summary>
        /// The mask goes between the fixed prefix and the key. For example, ("wSpinTimes",
        /// "Resume.") gives
        /// "WCATSCS.GUI.Strategy.Strategy.HYPortfolioOrder.HYPortfolioOrderSpecificAccountPopUp.Resume.wSpinTimes",
        /// while an empty mask gives the same text without "Resume.".
        /// </summary>
        private static string GetConfKey(string key, string strKeyMask = "")
        {
            return "WCATSCS.GUI.Strategy.Strategy.HYPortfolioOrder.HYPortfolioOrderSpecificAccountPopUp." + strKeyMask + key;
        }

        /// <summary>
        /// Public and static, so it can fill any composite sub-model from the stored defaults. A
        /// null param is ignored.
        /// </summary>
        public static void LoadDefaultCompositeParam(PortfolioExtendCompositeParamViewModel param, bool isForReplace)
        {
            if (param == null)
            {
                return;
            }

            string strKeyMask = isForReplace ? _strResumeKeyMask : "";
            // Missing keys fall back to fixed defaults: interval "60", times "1", auto-cancel "3",
            // max replace "5", price types "Res_Customize" and offsets "0".
            param.ExecuteGapSeconds = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wSpinInterval", strKeyMask), "60");
            param.ExecuteTimes = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wSpinTimes", strKeyMask), "1");

            param.AutoCancelSec = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wTextBoxAutoCancelSec", strKeyMask), "3");
            param.NumReplace = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wTextBoxNumMaxReplace", strKeyMask), "5");

            param.BuyPriceTypeCn = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wComboBoxSimpleBuyType", strKeyMask), "Res_Customize");
            param.BuyPriceOffset = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wTextBoxBuyOffset", strKeyMask), "0");

            param.SellPriceTypeCn = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wComboBoxSimpleSellType", strKeyMask), "Res_Customize");
            param.SellPriceOffset = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wTextBoxSellOffset", strKeyMask), "0");

            param.BuyReplacePriceTypeCn = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wComboBoxSimpleReplaceBuyType", strKeyMask), "Res_Customize");
            param.BuyReplacePriceOffset = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wTextBoxReplaceBuyOffset", strKeyMask), "0");

            param.SellReplacePriceTypeCn = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wComboBoxSimpleReplaceSellType", strKeyMask), "Res_Customize");
            param.SellReplacePriceOffset = PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wTextBoxReplaceSellOffset", strKeyMask), "0");

            // Check boxes are stored as "1" or "0", matching what SaveCompositeParam writes. A
            // stored value that is not an integer makes int.Parse throw.
            param.NotBuyOnLLAndSellOnHL = int.Parse(PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wCheckBoxNotBuyOnLLAndSellOnHL", strKeyMask), "0")) == 1;
            // These two flags are set to true here regardless of any stored value.
            param.NotSellOnLLAndBuyOnHL = true;
            param.TruncateOrderPrice = true;
            param.AllowExceedTargetQty = int.Parse(PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wCheckBoxAllowExceedTargetQty", strKeyMask), "0")) == 1;

            param.IsManualCancelReplace = int.Parse(PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wCheckBoxIsManualCancelReplace", strKeyMask), "0")) == 1;
        }

        /// <summary>
        /// Selects the stored algo, or the empty id when none is stored. It then overwrites each
        /// input parameter that has a stored value under its StdName; parameters without one keep
        /// the values set by SelectAlgoByID.
        /// </summary>
        public static void LoadDefaultAlgoParam(AlgoParamViewModel param, bool isForReplace)
        {
            if (param == null)
            {
                return;
            }
            string strKeyMask = isForReplace ? _strResumeKeyMask : "";
            param.SelectAlgoByID(PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wAlgoSelector", strKeyMask), ""), false);
            // InputParam can be null, for example when no algo was selected, in which case only
            // the selection is applied.
            if (param.InputParam != null)
            {
                foreach (var d in param.InputParam)
                {
                    if (GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(GetConfKey(d.StdName, strKeyMask)))
                    {
                        d.StringValue = GlobalHelper.GetInstance().GlobalSystemParam[GetConfKey(d.StdName, strKeyMask)];
                    }
                }
            }
        }

        /// <summary>
        /// Returned as a string so that SelectedStrategyIndex can reject empty or non-integer
        /// values itself.
        /// </summary>
        public static string LoadDefaultSelectedStrategyIndex(bool isForReplace)
        {
            var strKeyMask = isForReplace ? _strResumeKeyMask : "";
            return GetParam(GetConfKey("wComboBoxSimpleStrategeType", strKeyMask), "0");
        }

        public static string LoadDefaultCheckedHedgeFlag(bool isForReplace)
        {
            var strKeyMask = isForReplace ? _strResumeKeyMask : "";
            return GetParam(GetConfKey("wCheckBoxHedgeFlag", strKeyMask), "");
        }

        /// <summary>
        /// Any stored value other than "0" gives true. A missing key yields the empty default,
        /// which is not "0", so the result is also true.
        /// </summary>
        public static bool LoadDefaultUseSpcash(bool isForReplace)
        {
            var strKeyMask = isForReplace ? _strResumeKeyMask : "";
            return GetParam(GetConfKey("wCheckBoxUseSpcash", strKeyMask), "") != "0";
        }

        /// <summary>
        /// Does the same as the static LoadDefaultAlgoParam, but on this dialog's own AlgoParam and
        /// with the key mask passed directly.
        /// </summary>
        private void LoadDefaultAlgoParam(string strKeyMask="")
        {
            if (this.ParamViewModel != null && this.ParamViewModel.AlgoParam != null)
            {
                var param = this.ParamViewModel.AlgoParam;
                param.SelectAlgoByID(PortfolioExtendParamSaveViewModel.GetParam(GetConfKey("wAlgoSelector", strKeyMask), ""), false);
                if (param.InputParam != null)
                {
                    foreach (var d in param.InputParam)
                    {
                        if (GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(GetConfKey(d.StdName, strKeyMask)))
                        {
                            d.StringValue = GlobalHelper.GetInstance().GlobalSystemParam[GetConfKey(d.StdName, strKeyMask)];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects every composite field into one list of key/value entries, with booleans written
        /// as "1" or "0", and persists the list with a single SaveSystemParamValueField call.
        /// </summary>
        private void SaveCompositeParam(string strKeyMask="")
        {
            if (this.ParamViewModel != null && this.ParamViewModel.CompositeParam != null)
            {
                var param = this.ParamViewModel.CompositeParam;
                List<SystemParamValueField> list = new List<SystemParamValueField>();
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wTextBoxAutoCancelSec", strKeyMask), param.AutoCancelSec);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wTextBoxNumMaxReplace", strKeyMask), param.NumReplace);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wComboBoxSimpleBuyType", strKeyMask), param.BuyPriceTypeCn);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wComboBoxSimpleSellType", strKeyMask), param.SellPriceTypeCn);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wComboBoxSimpleReplaceBuyType", strKeyMask), param.BuyReplacePriceTypeCn);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wComboBoxSimpleReplaceSellType", strKeyMask), param.SellReplacePriceTypeCn);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wTextBoxBuyOffset", strKeyMask), param.BuyPriceOffset);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wTextBoxSellOffset", strKeyMask), param.SellPriceOffset);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wTextBoxReplaceBuyOffset", strKeyMask), param.BuyReplacePriceOffset);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wTextBoxReplaceSellOffset", strKeyMask), param.SellReplacePriceOffset);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wCheckBoxNotBuyOnLLAndSellOnHL", strKeyMask), param.NotBuyOnLLAndSellOnHL ? "1" : "0");
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wCheckBoxNotBuyOnHLAndSellOnLL", strKeyMask), param.NotSellOnLLAndBuyOnHL ? "1" : "0");
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wCheckBoxTruncateOrderPrice", strKeyMask), param.TruncateOrderPrice ? "1" : "0");
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wCheckBoxAllowExceedTargetQty", strKeyMask), param.AllowExceedTargetQty ? "1" : "0");
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wCheckBoxIsManualCancelReplace", strKeyMask), param.IsManualCancelReplace ? "1" : "0");
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wSpinTimes", strKeyMask), param.ExecuteTimes);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wSpinInterval", strKeyMask), param.ExecuteGapSeconds);

                // The strategy index, hedge flag and UseSpCash are written by both save paths, so
                // the next dialog opens on the same type with the same shared settings.
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wComboBoxSimpleStrategeType", strKeyMask), this.ParamViewModel.SelectedStrategyIndex);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wCheckBoxHedgeFlag", strKeyMask), this.ParamViewModel.CheckedHedgeFlag);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wCheckBoxUseSpcash", strKeyMask), this.ParamViewModel.UseSpCash ? "1" : "0");
                
                WHelper.SaveSystemParamValueField(list);
            }
        }

        /// <summary>
        /// Stores the selected algo id and every input parameter under its StdName, the same keys
        /// LoadDefaultAlgoParam reads back.
        /// </summary>
        private void SaveAlgoParam(string strKeyMask="")
        {
            if (this.ParamViewModel != null && this.ParamViewModel.AlgoParam != null)
            {
                List<SystemParamValueField> list = new List<SystemParamValueField>();
                var param = this.ParamViewModel.AlgoParam;

                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wAlgoSelector", strKeyMask), param.AlgoId);
                #region 算法参数
                if (param.InputParam != null)
                {
                    foreach (var d in param.InputParam)
                    {
                        WHelper.AddToSaveSystemParamValueField(list, GetConfKey(d.StdName, strKeyMask), d.StringValue);
                    }
                }
                #endregion

                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wComboBoxSimpleStrategeType", strKeyMask), this.ParamViewModel.SelectedStrategyIndex);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wCheckBoxHedgeFlag", strKeyMask), this.ParamViewModel.CheckedHedgeFlag);
                WHelper.AddToSaveSystemParamValueField(list, GetConfKey("wCheckBoxUseSpcash", strKeyMask), this.ParamViewModel.UseSpCash ? "1" : "0");
                WHelper.SaveSystemParamValueField(list);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Delegates to the parameter view model, so it is false until a type is selected and its
        /// sub-model reports valid.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                return ParamViewModel.IsValid;
            }
        }
        #endregion Methods
        /// <summary>
        /// Static readonly, so it is already set when the static load methods build keys before any
        /// instance exists.
        /// </summary>
        private static readonly string _strResumeKeyMask = "Resume.";
    }
}
