/*
 * Backs the pair-trading entry form. The constructor builds a PairTrading3ParamsEx for the long or
 * short side and restores the account and trade side saved in static fields by the last successful
 * add. It also wires Param's change events to handlers that copy Param's values into this view
 * model's display text properties, whose setters then update SellFirst, Relative and Mode. When a
 * strategy is added, CreateInstance writes the view model's own fields back onto Param and copies
 * Param into a new PairTrading3InstanceViewModel. The change-parameter command instead raises
 * ChangeParamEvent and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using static CATSBizManager_CSharp.CATSBizManager;

namespace WCATSWPF.ViewModel.Strategy.PairTrading3
{
    public class PairTrading3UpdateViewModel : StrategyAddViewModel
    {

        /// <summary>
        /// These fields are static, so the saved account, account type and trade side are shared by
        /// every instance of this form in the process. They are written only after base.AddStrategy
        /// succeeds.
        /// </summary>
        private static string _LastestAccount = string.Empty;
        private static string _LastestAccountType = string.Empty;
        private static string _LastestTradeSide = string.Empty;

        #region 字符串和尾号属性
        /// <summary>
        /// Selection values for the display properties. SellFirstSelectedText is compared with
        /// _SellFirstText to set the SellFirst flag, while _Price and _AmtByAmt are the starting
        /// values of PriceRatioText and ModeText.
        /// </summary>
        public static string _SellFirstText = "true";
        public static string _BuyFirstText = "false";
        public static string _Price = "1";
        public static string _PriceRatio = "2";
        public static string _AmtByAmt = "1";
        public static string _ProgressByProgress = "2";
        #endregion


        /// <summary>
        /// isLongTrade picks the Param variant and is kept so that CreateInstance builds an
        /// instance for the same side.
        /// </summary>
        public PairTrading3UpdateViewModel(bool isLongTrade)
        {
            Param = new PairTrading3ParamsEx(isLongTrade);
            _IsLongTrader = isLongTrade;

            //记忆有效账号,VA-TRADEINFO
            if (!string.IsNullOrEmpty(_LastestAccount)
                && !string.IsNullOrEmpty(_LastestAccount)
                && Param.AccountComprehensiveInfo.IsAccountExist(_LastestAccount, _LastestAccountType))
            {
                // The saved account is applied only if it still exists for the saved account type.
                // Otherwise Param keeps the account it chose itself.
                Param.AccountComprehensiveInfo.SetAccount(_LastestAccount, _LastestAccountType); // VA-TRADEINFO
            }
            //选择上一次用户选择的交易方向
            if (!string.IsNullOrEmpty(_LastestTradeSide))
                Param.TradeSide = _LastestTradeSide;
            //如果之前没有账户和交易方向的记忆信息默认选中买开
            else if (Param.TradeSideList.Contains("1"))
                Param.TradeSide = "1";

            // The account handler is attached only after the saved account is set, so restoring it
            // here does not refresh UnitText.
            if (Param.AccountComprehensiveInfo != null)
                Param.AccountComprehensiveInfo.AccountChanged += new EventHandler(AccountComprehensiveInfo_AccountChanged);

            // The symbol handler is attached only when Param already has a symbol at construction.
            // With an empty symbol, later symbol changes do not refresh UnitText through this
            // path.
            if (!string.IsNullOrWhiteSpace(Param.SymbolFull))
                Param.SymbolChanged += new EventHandler(SymbolChanged);

            // These three handlers keep the display texts in step with Param. For example, a
            // change to Param.Mode raises ModeChanged, which sets ModeText, whose setter then sets
            // Mode.
            Param.SellFirstChanged += new EventHandler(SellFirstChanged);
            Param.ModeChanged += new EventHandler(ModeChanged);
            Param.RelativeChanged += new EventHandler(RelativeChanged);

            //赋值默认值
            SellFirst = SellFirstSelectedText == _SellFirstText ? true : false;
            // With the field defaults, SellFirstSelectedText starts as _SellFirstText, so
            // SellFirst begins true. Relative and Mode both begin as "1", taken from
            // PriceRatioText and ModeText.
            Relative = PriceRatioText;
            Mode = ModeText;

            StartTime = DateTime.Now;
            // The end time is today at 17:00 whatever the current time; the start time is the
            // moment the form is built.
            EndTime = DateTime.Today + new TimeSpan(17, 0, 0);//17 00 00                      
        }

        /// <summary>
        /// The one parameter object for the form. CreateInstance overwrites several of its fields
        /// before copying it out.
        /// </summary>
        private PairTrading3ParamsEx _Param;
        public PairTrading3ParamsEx Param
        {
            get
            { return _Param; }
            set
            { UpdateProperty(ref _Param, value); }
        }
        private double _Offset;
        public double Offset
        {
            get
            { return _Offset; }
            set
            { UpdateProperty(ref _Offset, value); }
        }
        private bool _SellFirst;
        public bool SellFirst
        {
            get
            { return _SellFirst; }
            set
            { UpdateProperty(ref _SellFirst, value); }
        }
        private string _Relative;
        public string Relative
        {
            get
            { return _Relative; }
            set
            { UpdateProperty(ref _Relative, value); }
        }
        private string _Mode;
        public string Mode
        {
            get
            { return _Mode; }
            set
            {                
                UpdateProperty(ref _Mode, value);
            }
        }
        private double _Ratio;
        public double Ratio
        {
            get
            { return _Ratio; }
            set
            { UpdateProperty(ref _Ratio, value); }
        }
        protected AlgoType _AlgoType;
        public AlgoType AlgoType
        {
            get
            { return _AlgoType; }
            set
            { UpdateProperty(ref _AlgoType, value); }
        }
        private double _Exposure;
        public double Exposure
        {
            get
            { return _Exposure; }
            set
            { UpdateProperty(ref _Exposure, value); }
        }
        private DateTime _StartTime;
        public DateTime StartTime
        {
            get
            { return _StartTime; }
            set
            { UpdateProperty(ref _StartTime, value); }
        }
        private DateTime _EndTime;
        public DateTime EndTime
        {
            get
            { return _EndTime; }
            set
            { UpdateProperty(ref _EndTime, value); }
        }

        #region 当前选中的配对交易方向 (显示)

        /// <summary>
        /// When the value differs, the setter stores the text, sets SellFirst to true only on an
        /// exact match with _SellFirstText, then raises the notification. Any other string,
        /// including _BuyFirstText, gives false.
        /// </summary>
        private string _SellFirstSelectedText = _SellFirstText;
        public string SellFirstSelectedText
        {
            get
            { return _SellFirstSelectedText; }
            set
            {
                if (_SellFirstSelectedText != value)
                {
                    _SellFirstSelectedText = value;
                    SellFirst = (value == _SellFirstText) ? true : false;

                    OnPropertyChanged("SellFirstSelectedText");
                }
            }
        }
        #endregion

        #region 当前选中的配对交易百分比 (显示)

        private string _PriceRatioText = _Price;
        public string PriceRatioText
        {
            get
            { return _PriceRatioText; }
            set
            {
                // The inequality check stops repeated notifications. The new text is copied into
                // Relative before PropertyChanged is raised.
                if (_PriceRatioText != value)
                {                    
                    _PriceRatioText = value;
                    Relative = value;
                    OnPropertyChanged("PriceRatioText");
                }
            }
        }
        #endregion

        #region 当前选中的配对交易模式 (显示)

        private string _ModeText = _AmtByAmt;
        public string ModeText
        {
            get
            { return _ModeText; }
            set
            {
                // Same pattern as PriceRatioText: a changed value is copied into this view model's
                // Mode, not into Param.Mode.
                if (_ModeText != value)
                {                    
                    _ModeText = value;                                       
                    Mode = value;
                    OnPropertyChanged("ModeText");
                }
            }
        }
        #endregion

       
        #region 切换 目标数量 / 目标金额
        private ICommand _SwitchTargetTypeCommand;
        public ICommand SwitchTargetTypeCommand
        {
            get
            {
                if (_SwitchTargetTypeCommand == null)
                {
                    // Created on first use and cached. Each run flips Param.IsCurrentTargetAmt
                    // between target amount and target quantity, and does nothing while Param is
                    // null.
                    _SwitchTargetTypeCommand = new RelayCommand(param =>
                    {
                        if (Param != null)
                            Param.IsCurrentTargetAmt = !Param.IsCurrentTargetAmt;
                    });
                }
                return _SwitchTargetTypeCommand;
            }
        }
        #endregion

        #region IsJustViewing
        private bool _IsJustViewing = false;
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }
        #endregion

        #region IsForChangeParam
        private bool _IsForChangeParam = false;
        public bool IsForChangeParam
        {
            get { return _IsForChangeParam; }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }
        #endregion
        
        /// <summary>
        /// 是否可以切换账户
        /// </summary>
        private bool _IsCanChangeAccount = true;
        /// <summary>
        /// Defaults to true, and no code in this class changes it.
        /// </summary>
        public bool IsCanChangeAccount
        {
            get
            { return _IsCanChangeAccount; }
            set
            {
                UpdateProperty(ref _IsCanChangeAccount, value);
            }
        }

        #region 修改策略参数

        /// <summary>
        /// 改变参数事件
        /// </summary>
        public event EventHandler ChangeParamEvent;

        private ICommand _ChangeParamCommand;
        public ICommand ChangeParamCommand
        {
            get
            {
                if (this._ChangeParamCommand == null)
                {
                    // Can run only while PrevCheckInputValide returns true, the same check that
                    // gates AddInstanceCommand.
                    this._ChangeParamCommand = new RelayCommand(
                       param => this.ChangeParam(),
                       param => this.PrevCheckInputValide()
                       );
                }
                return this._ChangeParamCommand;
            }
        }

        private void ChangeParam()
        {
            // Subscribers are told before CloseCommand executes, so they can still read this view
            // model's values.
            ChangeParamEvent?.Invoke(this, new EventArgs());

            this.CloseCommand.Execute(null);
        }
        #endregion

        protected override bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
        {
            // The saved values change only when the base add reports success, so a failed add
            // keeps the previous values for the next form.
            if (base.AddStrategy(start, out outInstance))
            {
                //设置上一次交易使用的账户信息，VA-TRADEINFO
                _LastestAccount = Param.Acct;
                _LastestAccountType = Param.AccountType;
                //设置上一次交易的交易方向
                _LastestTradeSide = Param.TradeSide;
                return true;
            }
            return false;
        }

        #region 添加操作

        private ICommand _addInstancecommand;
        public ICommand AddInstanceCommand
        {
            get
            {
                if (this._addInstancecommand == null)
                {
                    this._addInstancecommand = new RelayCommand(
                        param => OnAddInstanceClick(param),
                        param => this.PrevCheckInputValide()
                        );
                }
                return this._addInstancecommand;
            }
        }
        private bool _IsLongTrader { get; set; }

        private string _PairId { get; set; } = string.Empty;

        /// <summary>
        /// Only the string "true" as the command parameter means start; null or any other string
        /// adds without starting. A non-string parameter throws an InvalidCastException, which the
        /// catch shows in a message box.
        /// </summary>
        private void OnAddInstanceClick(Object o)
        {
            try
            {
                // A new GUID is made on each click, and CreateInstance stamps it onto
                // Param.PairId.
                _PairId = Guid.NewGuid().ToString();
                StrategyInstanceViewModel instance;
                this.AddStrategy((string)o == "true" ? true : false, out instance);

                //为了避免二次打开界面，对上一次添加成功的参数可能会被删除的情况
                //理论上讲这样可以避免
                CloseCommand.Execute("");
            }
            catch (Exception exp)
            {
                // An exception before CloseCommand means CloseCommand is skipped; the message is
                // shown instead.
                MessageBoxUtils.WPFMessageBox.Show(exp.Message, true);
            }

        }
        #endregion

        #region CreateInstance

        public override StrategyInstanceViewModel CreateInstance()
        {
            // The view model's own fields are written onto the shared Param first, then
            // Param.CopyTo moves everything into the new instance's own Param. The instance is
            // built with the same long/short flag as this form.
            PairTrading3InstanceViewModel vm = new PairTrading3InstanceViewModel(_IsLongTrader);

            Param.PairId = _PairId;
            Param.Offset = Offset;
            Param.SellFirst = SellFirst;
            Param.Relative = Relative;
            Param.Mode = Mode;
            Param.Ratio = Ratio;
            Param.AlgoType = AlgoType;
            Param.Exposure = Exposure;
            Param.StartTime = StartTime;
            Param.EndTime = EndTime;
            Param.CopyTo(vm.Param);
            return vm;
        }

        #endregion

        #region GetInputCode

        /// <summary>
        /// Always returns 0. InitCodeToMsgDic below returns an empty map, so no input code has a
        /// message here.
        /// </summary>
        public override int GetInputCode()
        {
            return 0;
        }
        #endregion

        #region InitCodeToMsgDic
        protected override Dictionary<int, string> InitCodeToMsgDic()
        {
            return new Dictionary<int, string>();
        }
        #endregion

        #region 账户改变时，修改数量的描述
        string _UnitText = string.Empty;
        public string UnitText
        {
            get { return _UnitText; }
            set
            {
                UpdateProperty(ref _UnitText, value);
            }
        }
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            UnitTextChanged();
        }

        private void SymbolChanged(object sender, EventArgs e)
        {
            UnitTextChanged();
        }
        #endregion

        /// <summary>
        /// Updates only for a non-English interface and only when both the symbol and the account
        /// type are non-blank. It wraps the helper's unit text in parentheses; otherwise UnitText
        /// is left as it was.
        /// </summary>
        private void UnitTextChanged()
        {
            if (!System.LocalizationHelper.Singleton.IsEn)
            {
                if (!Param.SymbolFull.IsNullOrEmptyOrWhiteSpace() && !Param.AccountType.IsNullOrEmptyOrWhiteSpace())
                {
                    UnitText = string.Format("({0})", WHelper.GetQtyUnitText(Param.SymbolFull, Param.AccountType));
                }
            }
        }

        /// <summary>
        /// Param.SellFirstStatus设置为SelectedText
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SellFirstChanged(object sender, EventArgs e)
        {
            // A null Param or a null SellFirst leaves the display text unchanged. True maps to
            // _SellFirstText and false to _BuyFirstText, and the setter then updates SellFirst.
            if (Param != null)
            {
                if (Param.SellFirst != null)
                {
                    if (Param.SellFirst.Value)
                    {
                        SellFirstSelectedText = _SellFirstText;
                    }
                    else
                    {
                        SellFirstSelectedText = _BuyFirstText;
                    }
                }
            }
        }

        private void ModeChanged(object sender, EventArgs e)
        {
            if (Param != null)
            {
                // Copies Param.Mode into ModeText. The setter ignores equal values and sets this
                // view model's Mode rather than Param.Mode.
                ModeText = Param.Mode;
            }
        }

        private void RelativeChanged(object sender, EventArgs e)
        {
            if (Param != null)
            {
                // Same copying for the relative setting: Param.Relative goes into PriceRatioText,
                // and from there into Relative.
                PriceRatioText = Param.Relative;
            }
        }

    }
}
