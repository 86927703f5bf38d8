/*
 * Builds a linked pair of strategy instances, a long leg and a short leg, from one dialog. Each
 * leg keeps its own account, symbol, trade side and target in a PairTrading3ParamsEx. Offset,
 * sell-first order, price relation, mode, ratio, algorithm, exposure and time window are edited
 * once on the view model and copied into whichever leg is being built. AddInstanceCommand
 * validates both legs, draws a fresh pair id, then adds the long leg and the short leg in turn,
 * flipping a flag that CreateInstance reads to choose the leg. Accounts and trade sides from the
 * last successful add are kept in static fields and preloaded into the next dialog of this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows.Input;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using MessageBoxUtils;
using System.Resources;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.PairTrading3
{
    public class PairTrading3AddViewModel : StrategyAddViewModel
    {
        #region 绑定属性
        /// <summary>
        /// Per-leg parameters; CreateInstance overwrites their shared fields (offset, mode, times
        /// and so on) from this view model before copying them into the new instance.
        /// </summary>
        private PairTrading3ParamsEx _ParamLong;
        private PairTrading3ParamsEx _ParamShort;
        private double _Offset;

        /// <summary>
        /// Bound through SellFirstSelectedText, whose default "true" text makes a new dialog start
        /// with SellFirst set to true.
        /// </summary>
        private bool _SellFirst;
        public static string _SellFirstText = "true";
        public static string _BuyFirstText = "false";
        private string _SellFirstSelectedText = _SellFirstText;

        /// <summary>
        /// Fed from PriceRatioText, which starts at _Price, so Relative is "1" unless the user
        /// picks the other option.
        /// </summary>
        private string _Relative;    //价差 or 价比
        public static string _Price = "1";
        public static string _PriceRatio = "2";
        private string _PriceRatioText = _Price;

        /// <summary>
        /// Fed from ModeText, which starts at _AmtByAmt, so Mode is "1" on a new dialog.
        /// </summary>
        private string _Mode;    //目标数量模式: 按金额 or 按进度
        public static string _AmtByAmt = "1";
        public static string _ProgressByProgress = "2";
        private string _ModeText = _AmtByAmt;

        private double _Ratio;   //入市比值


        protected AlgoType _AlgoType;
        /// <summary>
        /// Starts at 20; IsComplateInput refuses to add the pair when this is exactly 0.
        /// </summary>
        private double _Exposure = 20;
        private DateTime _StartTime;
        private DateTime _EndTime;
        private bool _IsCanChangeAccount = true;


        private bool _IsJustViewing;
        private bool _IsForChangeParam;

        /// <summary>
        /// 构建一对组的时用到的Id
        /// </summary>
        private string _PairId { get; set; } = string.Empty;
        /// <summary>
        /// Holds the quantity unit in parentheses, rebuilt by UnitTextChanged when a leg's account
        /// or symbol changes.
        /// </summary>
        private string _UnitText = string.Empty;

        /// <summary>
        /// Static, so these six values are shared by every dialog of this type for the life of the
        /// process. AddStrategy fills them after each successful add and the constructor reads them
        /// back, e.g. a pair added with long account A restores A in the next dialog if that
        /// account still exists.
        /// </summary>
        private static string _LastestAccountLong = string.Empty;
        private static string _LastestAccountTypeLong = string.Empty;
        private static string _LastestTradeSideLong = string.Empty;
        private static string _LastestAccountShort = string.Empty;
        private static string _LastestAccountTypeShort = string.Empty;
        private static string _LastestTradeSideShort = string.Empty;
        #endregion

        #region 绑定属性
        public PairTrading3ParamsEx ParamLong
        {
            get
            {
                return this._ParamLong;
            }
            set
            {
                this.UpdateProperty(ref this._ParamLong, value, "ParamLong");
            }
        }

        public PairTrading3ParamsEx ParamShort
        {
            get
            {
                return this._ParamShort;
            }
            set
            {
                this.UpdateProperty(ref this._ParamShort, value, "ParamShort");
            }
        }

        public double Offset
        {
            get
            {
                return this._Offset;
            }
            set
            {
                this.UpdateProperty(ref this._Offset, value, "Offset");
            }
        }

        public bool SellFirst
        {
            get
            {
                return this._SellFirst;
            }
            set
            {
                this.UpdateProperty(ref this._SellFirst, value, "SellFirst");
            }
        }

        public string Relative
        {
            get
            {
                return this._Relative;
            }
            set
            {
                this.UpdateProperty(ref this._Relative, value, "Relative");
            }
        }

        public string Mode
        {
            get
            {
                return this._Mode;
            }
            set
            {
                this.UpdateProperty(ref this._Mode, value, "Mode");
            }
        }


        public double Ratio
        {
            get
            {
                return this._Ratio;
            }
            set
            {
                this.UpdateProperty(ref this._Ratio, value, "Ratio");
            }
        }

        public AlgoType AlgoType
        {
            get
            {
                return this._AlgoType;
            }
            set
            {
                this.UpdateProperty(ref this._AlgoType, value, "AlgoType");
            }
        }

        /// <summary>
        /// 暴露敞口
        /// </summary>
        public double Exposure
        {
            get
            {
                return this._Exposure;
            }
            set
            {
                this.UpdateProperty(ref this._Exposure, value, "Exposure");
            }
        }

        public DateTime StartTime
        {
            get
            {
                return this._StartTime;
            }
            set
            {
                this.UpdateProperty(ref this._StartTime, value, "StartTime");
            }
        }

        public DateTime EndTime
        {
            get
            {
                return this._EndTime;
            }
            set
            {
                this.UpdateProperty(ref this._EndTime, value, "EndTime");
            }
        }

        public string SellFirstSelectedText
        {
            get
            {
                return _SellFirstSelectedText;
            }
            set
            {
                if (_SellFirstSelectedText != value)
                {
                    _SellFirstSelectedText = value;
                    // Only the exact text "true" gives SellFirst = true; any other value, null
                    // included, gives false.
                    SellFirst = (value == _SellFirstText) ? true : false;
                    OnPropertyChanged("SellFirstSelectedText");
                }
            }
        }

        public string PriceRatioText
        {
            get
            {
                return this._PriceRatioText;
            }
            set
            {
                if (_PriceRatioText != value)
                {
                    _PriceRatioText = value;
                    // The selected text is passed straight through as the Relative value, so the
                    // text and Relative always hold the same string.
                    Relative = value;
                    OnPropertyChanged("PriceRatioText");
                }
            }
        }

        public string ModeText
        {
            get
            {
                return this._ModeText;
            }
            set
            {
                if (_ModeText != value)
                {
                    _ModeText = value;
                    // Same pass-through as PriceRatioText: the chosen text becomes the Mode value
                    // unchanged.
                    Mode = value;
                    OnPropertyChanged("ModeText");
                }
            }
        }

        public bool IsJustViewing
        {
            get
            {
                return _IsJustViewing;
            }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        public bool IsForChangeParam
        {
            get
            {
                return _IsForChangeParam;
            }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }

        public bool IsCanChangeAccount
        {
            get { return _IsCanChangeAccount; }
            set
            {
                if (_IsCanChangeAccount != value)
                {
                    _IsCanChangeAccount = value;
                    OnPropertyChanged("IsCanChangeAccount");
                }
            }
        }


        /// <summary>
        /// Raised by ChangeParamCommand for the parameter-change flow; subscribers run
        /// synchronously before the dialog is closed.
        /// </summary>
        public event EventHandler ChangeParamEvent;

        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // Created once on first access and cached, so the same command object is
                    // returned to every binding.
                    _ChangeParamCommand = new RelayCommand((param) =>
                    {
                        ChangeParamEvent?.Invoke(this, new EventArgs());
                        this.CloseCommand.Execute(null);
                    },
                   (param) =>
                   {
                       // Enabled only while PrevCheckInputValide returns true; AddInstanceCommand
                       // uses the same gate.
                       return PrevCheckInputValide();
                   });
                }
                return _ChangeParamCommand;
            }
        }
        private ICommand _ChangeParamCommand;

        /// <summary>
        /// 创建多头策略时，置为true，否则为false
        /// </summary>
        private bool _IsLongTrader { set; get; }
        public ICommand AddInstanceCommand
        {
            get
            {
                if (_addInstancecommand == null)
                {
                    _addInstancecommand = new RelayCommand((o) =>
                    {
                        if (!IsComplateInput())
                        {
                            return;
                        }
                        try
                        {
                            // One GUID per click, shared by both legs through CreateInstance,
                            // which is what lets the category view group the two legs under one
                            // Param.PairId.
                            _PairId = Guid.NewGuid().ToString();
                            // Two passes: pass 0 builds the long leg, pass 1 the short leg.
                            for (int i = 0; i < 2; i++)
                            {
                                if (i == 0)
                                {
                                    // CreateInstance reads this flag to pick ParamLong or
                                    // ParamShort, so it has to be set before that leg is added.
                                    this._IsLongTrader = true;
                                }
                                else
                                {
                                    this._IsLongTrader = false;
                                }

                                // The command parameter "true" starts the legs at once; any other
                                // value, including null, does not. If the long leg is not added,
                                // the short leg is not attempted and the dialog stays open.
                                if (!AddStrategy(((string)o) == "true" ? true : false, out StrategyInstanceViewModel instanceViewModel) && i == 0)
                                {
                                    return;
                                }
                            }
                            // Closing is reached once the loop finishes, after the long leg was
                            // added.
                            this.CloseCommand.Execute("");
                        }
                        catch (Exception ex)
                        {
                            // Any exception from validation-free building or adding is shown as a
                            // message box instead of leaving the command.
                            WPFMessageBox.Show(ex.Message,true);
                        }
                    }, (o) =>
                          {
                              return PrevCheckInputValide();
                          });
                }
                return _addInstancecommand;
            }
        }
        private ICommand _addInstancecommand;

        protected override bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
        {
            // The remembered accounts are updated only when the base add reports success.
            if (base.AddStrategy(start, out outInstance))
            {
                // Both legs are stored on every success, so after the long leg is added the short
                // leg's current choices are remembered too.
                _LastestAccountLong = this.ParamLong.Acct;
                _LastestAccountTypeLong = this.ParamLong.AccountType;
                _LastestTradeSideLong = this.ParamLong.TradeSide;

                _LastestAccountShort = this.ParamShort.Acct;
                _LastestAccountTypeShort = this.ParamShort.AccountType;
                _LastestTradeSideShort = this.ParamShort.TradeSide;

                return true;
            }
            return false;
        }
        #endregion

        #region 构造函数
        public PairTrading3AddViewModel()
        {
            // The isLongTrade argument tells each parameter object which side it represents.
            ParamLong = new PairTrading3ParamsEx(isLongTrade: true);
            ParamShort = new PairTrading3ParamsEx(isLongTrade: false);

            #region Param from lastest config
            // The remembered long account is restored only if both its id and type are non-empty
            // and the account still exists.
            if (!string.IsNullOrEmpty(_LastestAccountLong)
                && !string.IsNullOrEmpty(_LastestAccountTypeLong)
                && ParamLong.AccountComprehensiveInfo.IsAccountExist(_LastestAccountLong, _LastestAccountTypeLong))
            {
                ParamLong.AccountComprehensiveInfo.SetAccount(_LastestAccountLong, _LastestAccountTypeLong);
            }
            // A remembered trade side wins; otherwise "1" is chosen only when the side list offers
            // it, else the default of PairTrading3ParamsEx stays.
            if (!String.IsNullOrEmpty(_LastestTradeSideLong))
            {
                ParamLong.TradeSide = _LastestTradeSideLong;
            }
            else if(ParamLong.TradeSideList.Contains("1"))
            {
                ParamLong.TradeSide = "1";
            }
            // Account changes on either leg refresh the unit text shown next to quantities.
            if (this.ParamLong.AccountComprehensiveInfo != null)
            {
                this.ParamLong.AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            }
            // The symbol handler is attached only if a symbol is already present at this point.
            if (!string.IsNullOrWhiteSpace(ParamLong.SymbolFull))
            {
                ParamLong.SymbolChanged += SymbolChanged;
            }

            // Pushes the default selector texts into the backing properties, since the text
            // setters only act on a change and the defaults never trigger them.
            SellFirst = (SellFirstSelectedText == _SellFirstText) ? true : false;
            Relative = PriceRatioText;
            Mode = ModeText;

            #region PairTrading3ParamsEx for ShortData

            if (!string.IsNullOrEmpty(_LastestAccountShort)
                           && !string.IsNullOrEmpty(_LastestAccountTypeShort)
                           && ParamShort.AccountComprehensiveInfo.IsAccountExist(_LastestAccountShort, _LastestAccountTypeShort))
            {
                ParamShort.AccountComprehensiveInfo.SetAccount(_LastestAccountShort, _LastestAccountTypeShort);
            }
            // Mirror of the long-leg restore, with "2" as the fallback side for the short leg.
            if (!String.IsNullOrEmpty(_LastestTradeSideShort))
            {
                ParamShort.TradeSide = _LastestTradeSideShort;
            }
            else if (ParamShort.TradeSideList.Contains("2"))
            {
                ParamShort.TradeSide = "2";
            }
            if (this.ParamShort.AccountComprehensiveInfo != null)
            {
                this.ParamShort.AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            }
            if (!string.IsNullOrWhiteSpace(ParamShort.SymbolFull))
            {
                ParamShort.SymbolChanged += SymbolChanged;
            }
            // Gives the short leg the same defaults; CreateInstance later overwrites them with the
            // dialog's current values anyway.
            ParamShort.SellFirst = (SellFirstSelectedText == _SellFirstText) ? true : false;
            ParamShort.Relative = PriceRatioText;
            ParamShort.Mode = ModeText;

            #endregion

            #endregion

            // Start defaults to the moment the dialog opens.
            StartTime = DateTime.Now;
            // End defaults to 14:55:00 today; for a dialog opened at 09:30 that gives 09:30 to
            // 14:55, and one opened after 14:55 gets an end earlier than its start.
            EndTime = DateTime.Today + new TimeSpan(hours: 14, minutes: 55, seconds: 0);
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            this.UnitTextChanged();
        }
        private void SymbolChanged(object sender, EventArgs e)
        {
            this.UnitTextChanged();
        }

        public string UnitText
        {
            get
            {
                return _UnitText;
            }
            set
            {
                this.UpdateProperty(ref _UnitText, value, "UnitText");
            }
        }

		/// <summary>
		/// Recomputes the unit text from each leg that has both a symbol and an account type.
		/// </summary>
		private void UnitTextChanged()
		{
			// Nothing changes when the English localization is active, so UnitText keeps its last
			// value.
			if (!LocalizationHelper.Singleton.IsEn)
			{
                if (!string.IsNullOrWhiteSpace(ParamLong.SymbolFull) && !String.IsNullOrWhiteSpace(ParamLong.AccountType))
                {
                    UnitText = $"({WHelper.GetQtyUnitText(ParamLong.SymbolFull,ParamLong.AccountType)})";
                }
                if (!string.IsNullOrWhiteSpace(ParamShort.SymbolFull) && !String.IsNullOrWhiteSpace(ParamShort.AccountType))
                {
                    // Evaluated after the long leg, so when both legs qualify the short leg's unit
                    // is the one shown.
                    UnitText = $"({WHelper.GetQtyUnitText(ParamShort.SymbolFull, ParamShort.AccountType)})";
                }
            }
		}

        #endregion

        /// <summary>
        /// Builds one instance for the leg chosen by _IsLongTrader, passing the flag to the
        /// instance constructor as well.
        /// </summary>
        public override StrategyInstanceViewModel CreateInstance()
        {
            PairTrading3InstanceViewModel instance = new PairTrading3InstanceViewModel(_IsLongTrader);

            if (_IsLongTrader)
            {
                #region 开多头单元
                // The shared dialog values must be written into the leg's parameters before
                // CopyTo, or the instance would receive stale values.
                this.ParamLong.PairId = this._PairId;
                this.ParamLong.Offset = this.Offset;
                this.ParamLong.SellFirst = this.SellFirst;
                this.ParamLong.Relative = this.Relative;
                this.ParamLong.Mode = this.Mode;
                this.ParamLong.Ratio = this.Ratio;

                this.ParamLong.AlgoType = this.AlgoType;
                this.ParamLong.Exposure = this.Exposure;
                this.ParamLong.StartTime = this.StartTime;
                this.ParamLong.EndTime = this.EndTime;

                // The leg's parameters, now including the pair id, are copied into the instance;
                // account and account type are then set on the instance itself.
                this.ParamLong.CopyTo(instance.Param);
                instance.Account = ParamLong.Acct;
                instance.AccountType = ParamLong.AccountType;

                #endregion
            }
            else
            {
                #region 开空头单元
                this.ParamShort.PairId = this._PairId;
                this.ParamShort.Offset = this.Offset;
                this.ParamShort.SellFirst = this.SellFirst;
                this.ParamShort.Relative = this.Relative;
                this.ParamShort.Mode = this.Mode;
                this.ParamShort.Ratio = this.Ratio;

                this.ParamShort.AlgoType = this.AlgoType;
                this.ParamShort.Exposure = this.Exposure;
                this.ParamShort.StartTime = this.StartTime;
                this.ParamShort.EndTime = this.EndTime;

                this.ParamShort.CopyTo(instance.Param);
                instance.Account = ParamShort.Acct;
                instance.AccountType = ParamShort.AccountType;
                #endregion
            }

            return instance;
        }

        /// <summary>
        /// Checks run in a fixed order: long account, long symbol, long target, then the same three
        /// for the short leg, then exposure. The first failure shows one dialog and returns false,
        /// so later fields are not checked.
        /// </summary>
        private bool IsComplateInput()
        {
            if (!CATSAccountInfoAdapter.IsAccountValide(ParamLong.Acct, ParamLong.AccountType))
            {
                WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_PleaseSelectLongTradingAccount"),
                               System.ResourcesHelper.GetResource("Res_Remind"),
                               isDialog: true);
                return false;
            }
            if (string.IsNullOrWhiteSpace(this.ParamLong.SymbolFull))
            {
                WPFMessageBox.Show("多头账户的证券代码不能为空",
                                System.ResourcesHelper.GetResource("Res_Remind"),
                                isDialog: true);
                return false;
            }
            // IsCurrentTargetAmt decides which target must be non-zero: the amount when true, the
            // quantity when false.
            if (this.ParamLong.IsCurrentTargetAmt && this.ParamLong.TargetAmt == 0)
            {
                WPFMessageBox.Show("多头账户的目标金额不能为0",
                                System.ResourcesHelper.GetResource("Res_Remind"),
                                isDialog: true);
                return false;
            }
            if (!this.ParamLong.IsCurrentTargetAmt && this.ParamLong.TargetQty == 0)
            {
                WPFMessageBox.Show("多头账户的目标量不能为0",
                                System.ResourcesHelper.GetResource("Res_Remind"),
                                isDialog: true);
                return false;
            }
            if (!CATSAccountInfoAdapter.IsAccountValide(ParamShort.Acct, ParamShort.AccountType))
            {
                WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_PleaseSelectShortTradingAccount"),
                              System.ResourcesHelper.GetResource("Res_Remind"),
                              isDialog: true);
                return false;
            }
            if (string.IsNullOrWhiteSpace(this.ParamShort.SymbolFull))
            {
                WPFMessageBox.Show("空头账户的证券代码不能为空",
                                System.ResourcesHelper.GetResource("Res_Remind"),
                                isDialog: true);
                return false;
            }
            if (this.ParamShort.IsCurrentTargetAmt && this.ParamShort.TargetAmt == 0)
            {
                WPFMessageBox.Show("空头账户的目标金额不能为0",
                                System.ResourcesHelper.GetResource("Res_Remind"),
                                isDialog: true);
                return false;
            }
            if (!this.ParamShort.IsCurrentTargetAmt && this.ParamShort.TargetQty == 0)
            {
                WPFMessageBox.Show("空头账户的目标量不能为0",
                                System.ResourcesHelper.GetResource("Res_Remind"),
                                isDialog: true);
                return false;
            }
            // Exposure is shared by both legs, so it is checked once after the per-leg checks.
            if (this.Exposure == 0)
            {
                WPFMessageBox.Show("暴露敞口必须大于0",
                                System.ResourcesHelper.GetResource("Res_Remind"),
                                isDialog: true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns 0 with an empty message map; this dialog reports its input problems from
        /// IsComplateInput rather than through codes.
        /// </summary>
        public override int GetInputCode()
        {
            return 0;
        }

        protected override Dictionary<int, string> InitCodeToMsgDic()
        {
            return new Dictionary<int, string>();
        }
    }
}
