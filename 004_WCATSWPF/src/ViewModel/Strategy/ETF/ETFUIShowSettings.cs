/*
 * Holds the ETF arbitrage screen's display and trading options as bindable properties, and loads
 * them from two stores and writes them back. Load reads string values from the local configuration
 * through WHelper.GetConfigByKey and reads several numeric limits from the shared
 * GlobalSystemParam dictionary through GetParam. It turns each string into a bool, int or double,
 * each with its own default. Save writes the local values as one dictionary of strings, then sends
 * the numeric limits as system parameter fields in a second call. Four Pre snapshots taken during
 * Load let Save raise an ETFHelper change event only for values that changed, so Load should run
 * before Save on the same instance.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    /// <summary>
    /// Within this class, the stores are read in the constructor, in Load and in the public static
    /// getters, and written only in Save. The static getters read the stores on their own, so other
    /// code can fetch a single setting without an instance.
    /// </summary>
    public class ETFUIShowSettings : BindableBase
    {
        /// <summary>
        /// The three IOPV flags start true, so every IOPV column shows when the hidden-columns
        /// setting lists nothing.
        /// </summary>
        private bool _IsShowIOPV = true;
        private bool _IsShowBuyIOPV = true;
        private bool _IsShowSellIOPV = true;
        /// <summary>
        /// Starts false and is set only when its token is present, which is the reverse of the IOPV
        /// flags.
        /// </summary>
        private bool _IsShowFourDecimalPlaces;
        /// <summary>
        /// The tokens below are matched exactly and case-sensitively against the comma-separated
        /// hidden-columns value, so a stray space such as "iopv, buyiopv" leaves " buyiopv"
        /// unmatched.
        /// </summary>
        private static readonly string _IOPVColumnKey = "iopv";
        private static readonly string _BuyIOPVColumnKey = "buyiopv";
        private static readonly string _SellIOPVColumnKey = "selliopv";
        private static readonly string _FourDecimalPlacesKey = "fourdecimalplaces";
        private bool _DisableKeyboardSprites;
        private bool _IsBuyInNeedConfirm;
        private bool _IsSetMaxSingleVolForOrderETF;
        private bool _IsSetBuyEvaluateRate;
        private bool _IsPriceLimitPercent;
        private bool _IsSendContinueIfPartFilled;
        private bool _IsAddDynamicCashDiffToPNL;
        private double _BuyEvaluateRate;
        private bool _IsSetPriceOffsetValue;

        /// <summary>
        /// ShowSubRealMD depends only on whether the key exists in the global system parameters,
        /// whatever its value is. Within this class it is set only here and is never saved.
        /// </summary>
        public ETFUIShowSettings()
        {
            ShowSubRealMD = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey("ALGO.ETFArbitrage.ShowSubRealMD");
        }

        public bool DisableKeyboardSprites
        {
            get { return _DisableKeyboardSprites; }
            set { UpdateProperty(ref _DisableKeyboardSprites, value, "DisableKeyboardSprites"); }
        }

        public bool IsBuyInNeedConfirm
        {
            get { return _IsBuyInNeedConfirm; }
            set { UpdateProperty(ref _IsBuyInNeedConfirm, value, "IsBuyInNeedConfirm"); }
        }

        /// <summary>
        /// The backing field defaults to 80, and Load replaces it with the system parameter value
        /// or its "80" fallback.
        /// </summary>
        public double RedemptionLimitPercent
        {
            get { return _RedemptionLimitPercent; }
            set { UpdateProperty(ref _RedemptionLimitPercent, value, "RedemptionLimitPercent"); }
        }

        public bool IsSetMaxSingleVolForOrderETF
        {
            get { return _IsSetMaxSingleVolForOrderETF; }
            set { UpdateProperty(ref _IsSetMaxSingleVolForOrderETF, value, "IsSetMaxSingleVolForOrderETF"); }
        }
        public bool IsSetBuyEvaluateRate
        {
            get { return _IsSetBuyEvaluateRate; }
            set { UpdateProperty(ref _IsSetBuyEvaluateRate, value, "IsSetBuyEvaluateRate"); }
        }
        public bool IsPriceLimitPercent
        {
            get { return _IsPriceLimitPercent; }
            set { UpdateProperty(ref _IsPriceLimitPercent, value, "IsPriceLimitPercent"); }
        }
        public double PriceLimitPercent
        {
            get { return _PriceLimitPercent; }
            set { UpdateProperty(ref _PriceLimitPercent, value, "PriceLimitPercent"); }
        }
        public double PriceLimitTickSize
        {
            get { return _PriceLimitTickSize; }
            set { UpdateProperty(ref _PriceLimitTickSize, value, "PriceLimitTickSize"); }
        }
        public bool IsSendContinueIfPartFilled
        {
            get { return _IsSendContinueIfPartFilled; }
            set { UpdateProperty(ref _IsSendContinueIfPartFilled, value, "IsSendContinueIfPartFilled"); }
        }
        public bool IsAddDynamicCashDiffToPNL
        {
            get { return _IsAddDynamicCashDiffToPNL; }
            set { UpdateProperty(ref _IsAddDynamicCashDiffToPNL, value, "IsAddDynamicCashDiffToPNL"); }
        }
        
        #region 大额限制

        /// <summary>
        /// ETF大额折溢价单笔、单次申赎最大值
        /// </summary>
        public double MaxSingleVolForOrderETF
        {
            get { return _MaxSingleVolForOrderETF; }
            set { UpdateProperty(ref _MaxSingleVolForOrderETF, value, "MaxSingleVolForOrderETF"); }
        }
        public double MaxSplitOrderCnt
        {
            get { return _MaxSplitOrderCnt; }
            set { UpdateProperty(ref _MaxSplitOrderCnt, value, "MaxSplitOrderCnt"); }
        }

        /// <summary>
        /// 评估利润百分比
        /// </summary>
        public double BuyEvaluateRate
        {
            get { return _BuyEvaluateRate; }
            set { UpdateProperty(ref _BuyEvaluateRate, value, "BuyEvaluateRate"); }
        }
        /// <summary>
        /// ETF卖出板块时间间隔
        /// </summary>
        public int IntervalBetweenBuyingOrSellingSectors
        {
            get { return _IntervalBetweenBuyingOrSellingSectors; }
            set { UpdateProperty(ref _IntervalBetweenBuyingOrSellingSectors, value, "IntervalBetweenBuyingOrSellingSectors"); }
        }

        /// <summary>
        /// 是否按照券商利润设置限价
        /// </summary>
        public bool IsSetPriceOffsetValue
        {
            get { return _IsSetPriceOffsetValue; }
            set { UpdateProperty(ref _IsSetPriceOffsetValue, value, "IsSetPriceOffsetValue"); }
        }

        #endregion

        /// <summary>
        /// 限制/软限制 
        /// </summary>
        private double _RedemptionLimitPercent = 80;
        /// <summary>
        /// 价格限制
        /// </summary>
        private double _PriceLimitPercent = 2;
        /// <summary>
        /// 价格限制Tick数
        /// </summary>
        private double _PriceLimitTickSize = 10;
        /// <summary>
        /// ETF大额折溢价单笔、单次申赎最大值
        /// </summary>
        private double _MaxSingleVolForOrderETF = _DefaultMaxSingleVol;
        /// <summary>
        /// These fields copy the static defaults below. Static fields are initialized before any
        /// instance exists, so the fields start at 500000 and 30 even though they are declared
        /// later.
        /// </summary>
        private double _MaxSplitOrderCnt = _DefaultSplitOrderCnt;
        /// <summary>
        /// Public static defaults shared by the field initializers, the static getters' fallbacks
        /// and Save's NaN/Infinity fallback.
        /// </summary>
        public static double _DefaultMaxSingleVol = 500000;
        public static double _DefaultSplitOrderCnt = 30;

        /// <summary>
        /// Snapshot taken in Load. Save compares the current interval with it to decide whether to
        /// raise BuySellETFSectorIntervalChangeEvent.
        /// </summary>
        private int _PreIntervalBetweenBuyingOrSellingSectors = 500;
        private int _IntervalBetweenBuyingOrSellingSectors = 500;

        /// <summary>
        /// Turns the comma-separated hidden-columns setting into the four display flags. For
        /// example, "iopv,fourdecimalplaces" gives IsShowIOPV false, IsShowBuyIOPV and
        /// IsShowSellIOPV true, and IsShowFourDecimalPlaces true.
        /// </summary>
        private void LoadHideColumns()
        {
            string monitorHide = WHelper.GetConfigByKey(SettingConst.GUI_ETF_MonitorColumnsHide);
            // A missing setting is treated as empty. "".Split(',') yields one empty element that
            // matches no token, so all IOPV columns show and four decimal places stay off.
            if (monitorHide == null) monitorHide = string.Empty;
            string[] parts = monitorHide.Split(',');
            IsShowIOPV = !parts.Contains(_IOPVColumnKey);
            IsShowBuyIOPV = !parts.Contains(_BuyIOPVColumnKey);
            IsShowSellIOPV = !parts.Contains(_SellIOPVColumnKey);
            IsShowFourDecimalPlaces = parts.Contains(_FourDecimalPlacesKey);
        }

        /// <summary>
        /// Inverse of LoadHideColumns: it lists each hidden IOPV column and adds the four-decimal
        /// token only when that option is on.
        /// </summary>
        private void SaveHideColumns()
        {
            List<string> myList = new List<string>();
            if (!IsShowIOPV)
                myList.Add(_IOPVColumnKey);
            if (!IsShowBuyIOPV)
                myList.Add(_BuyIOPVColumnKey);
            if (!IsShowSellIOPV)
                myList.Add(_SellIOPVColumnKey);
            if (IsShowFourDecimalPlaces)
                myList.Add(_FourDecimalPlacesKey);
            // When all columns are visible and four decimal places are off, the list is empty and
            // an empty string is written. LoadHideColumns reads that back as the defaults.
            WHelper.ModifyConfiguration(SettingConst.GUI_ETF_MonitorColumnsHide, string.Join(",", myList));
        }

        /// <summary>
        /// These IsShow setters raise PropertyChanged only when the value actually changes, so
        /// LoadHideColumns assigning an unchanged value triggers no UI update.
        /// </summary>
        public bool IsShowIOPV
        {
            get { return _IsShowIOPV; }
            set
            {
                if (_IsShowIOPV != value)
                {
                    _IsShowIOPV = value;
                    OnPropertyChanged("IsShowIOPV");
                }
            }
        }

        public bool IsShowBuyIOPV
        {
            get { return _IsShowBuyIOPV; }
            set
            {
                if (_IsShowBuyIOPV != value)
                {
                    _IsShowBuyIOPV = value;
                    OnPropertyChanged("IsShowBuyIOPV");
                }
            }
        }

        public bool IsShowSellIOPV
        {
            get { return _IsShowSellIOPV; }
            set
            {
                if (_IsShowSellIOPV != value)
                {
                    _IsShowSellIOPV = value;
                    OnPropertyChanged("IsShowSellIOPV");
                }
            }
        }

        public bool IsShowFourDecimalPlaces
        {
            get { return _IsShowFourDecimalPlaces; }
            set
            {
                if (_IsShowFourDecimalPlaces != value)
                {
                    _IsShowFourDecimalPlaces = value;
                    OnPropertyChanged("IsShowFourDecimalPlaces");
                }
            }
        }

        /// <summary>
        /// These two strings are the values SelectedDockSide holds. The config file stores only the
        /// "right" token or an empty string.
        /// </summary>
        public static string _DockLeft { get { return "Res_StopOnTheLeft"; } }
        public static string _DockRight { get { return "Res_StopOnTheRight"; } }
        private static readonly string _MonitorDockRightKey = "right";

        private string _SelectedDockSide;
        /// <summary>
        /// Holds _DockLeft or _DockRight. Any other value is saved as left because SaveDockSide
        /// checks only for _DockRight.
        /// </summary>
        public string SelectedDockSide
        {
            get { return _SelectedDockSide; }
            set
            {
                if (_SelectedDockSide != value)
                {
                    _SelectedDockSide = value;
                    OnPropertyChanged("SelectedDockSide");
                }
            }
        }

        private void LoadDockSide()
        {
            // Only the exact stored token "right" selects the right side. A missing, empty or
            // different value falls back to left.
            SelectedDockSide = WHelper.GetConfigByKey(SettingConst.GUI_ETF_MonitorDock) == _MonitorDockRightKey ? _DockRight : _DockLeft;
        }

        private void SaveDockSide()
        {
            // Left is saved as an empty string rather than its own token, which LoadDockSide reads
            // back as left.
            WHelper.ModifyConfiguration(SettingConst.GUI_ETF_MonitorDock, SelectedDockSide == _DockRight ? _MonitorDockRightKey : "");
        }
        #region 购买方式 
        /// <summary>
        /// Defaults to true, which matches the PreIsCalcPnlUseFee default, so an instance that is
        /// never loaded raises no fee event on Save unless the user turns this off.
        /// </summary>
        private bool _IsCalcPnlUseFee = true;

        public bool IsCalcPnlUseFee
        {
            get { return _IsCalcPnlUseFee; }
            set
            {
                if (_IsCalcPnlUseFee != value)
                {
                    _IsCalcPnlUseFee = value;
                    OnPropertyChanged("IsCalcPnlUseFee");
                }
            }
        }

        /// <summary>
        /// Kept as text for binding. It is validated only on Load by GetDegreeOfConfidence, and
        /// Save writes whatever string is present.
        /// </summary>
        private string _DegreeOfConfidence = "0.5";

        public string DegreeOfConfidence
        {
            get { return _DegreeOfConfidence; }
            set
            {
                if (_DegreeOfConfidence != value)
                {
                    _DegreeOfConfidence = value;
                    OnPropertyChanged("DegreeOfConfidence");
                }
            }
        }

        /// <summary>
        /// Discount-side parameters. GetETFPriceType overwrites the two price types only when their
        /// config keys are non-blank, and Save writes them back.
        /// </summary>
        private ETFArbParamViewModel _ArbParam = new(Enum_ETFFlag.Discount);

        public ETFArbParamViewModel ArbParam
        {
            get { return _ArbParam; }
            set
            {
                if (_ArbParam != value)
                {
                    _ArbParam = value;
                    OnPropertyChanged("ArbParam");
                }
            }
        }

        /// <summary>
        /// Premium-side counterpart of ArbParam, loaded and saved through the premium price-type
        /// keys.
        /// </summary>
        private ETFArbParamViewModel _yArbParam = new(Enum_ETFFlag.Premium);

        public ETFArbParamViewModel YArbParam
        {
            get => _yArbParam;
            set
            {
                if (_yArbParam != value)
                {
                    _yArbParam = value;
                    OnPropertyChanged("YArbParam");
                }
            }
        }

        private bool _IsCheckRedeemETF;

        public bool IsCheckRedeemETF
        {
            get { return _IsCheckRedeemETF; }
            set { UpdateProperty(ref _IsCheckRedeemETF, value, "IsCheckRedeemETF"); }
        }

        private bool _IsCheckCreateETF;

        public bool IsCheckCreateETF
        {
            get { return _IsCheckCreateETF; }
            set { UpdateProperty(ref _IsCheckCreateETF, value, "IsCheckCreateETF"); }
        }

        private bool _IsCheckPlaceUpStopStocks;

        public bool IsCheckPlaceUpStopStocks
        {
            get { return _IsCheckPlaceUpStopStocks; }
            set { UpdateProperty(ref _IsCheckPlaceUpStopStocks, value, "IsCheckPlaceUpStopStocks"); }
        }
        private bool _IsSTStocksCashReplace;
        public bool IsSTStocksCashReplace
        {
            get { return _IsSTStocksCashReplace; }
            set { UpdateProperty(ref _IsSTStocksCashReplace, value, "IsSTStocksCashReplace"); }
        }
        /// <summary>
        /// Loaded by GetSubRealMD and changed by Checkcommand after the user confirms the dialog.
        /// </summary>
        private bool _SubRealMD;
        public bool SubRealMD
        {
            get { return _SubRealMD; }
            set { UpdateProperty(ref _SubRealMD, value, "SubRealMD"); }
        }
        private bool _ShowSubRealMD;
        public bool ShowSubRealMD
        {
            get { return _ShowSubRealMD; }
            set { UpdateProperty(ref _ShowSubRealMD, value, "ShowSubRealMD"); }
        }
        /// <summary>
        /// Snapshot of ShowFloatPNLChk taken in Load. It defaults to false if Load never ran.
        /// </summary>
        private bool PreShowFloatPNLChk;
        private bool _ShowFloatPNLChk;
        public bool ShowFloatPNLChk
        {
            get { return _ShowFloatPNLChk; }
            set { UpdateProperty(ref _ShowFloatPNLChk, value, "ShowFloatPNLChk"); }
        }
        /// <summary>
        /// Snapshot of SHCreationRedemptionLimitUseCJL taken in Load, used by Save to decide on the
        /// change event.
        /// </summary>
        private bool PreSHCreationRedemptionLimitUseCJL;
        private bool _SHCreationRedemptionLimitUseCJL;
        public bool SHCreationRedemptionLimitUseCJL
        {
            get { return _SHCreationRedemptionLimitUseCJL; }
            set { UpdateProperty(ref _SHCreationRedemptionLimitUseCJL, value, "SHCreationRedemptionLimitUseCJL"); }
        }

        /// <summary>
        /// The four tick offsets default to 0. A blank config key also leaves them at 0 on Load.
        /// </summary>
        private int _DiscountETFTicks = 0;
        /// <summary>
        /// 折价 申购ETF  -n档
        /// </summary>
        public int DiscountETFTicks
        {
            get { return _DiscountETFTicks; }
            set { UpdateProperty(ref _DiscountETFTicks, value, "DiscountETFTicks"); }
        }

        private int _DiscountStockTicks = 0;

        /// <summary>
        /// 折价 赎回ETF  +n档
        /// </summary>
        public int DiscountStockTicks
        {
            get { return _DiscountStockTicks; }
            set { UpdateProperty(ref _DiscountStockTicks, value, "DiscountStockTicks"); }
        }

        private int _PremiumETFTicks = 0;
        /// <summary>
        /// 溢价 赎回ETF  +n档
        /// </summary>
        public int PremiumETFTicks
        {
            get { return _PremiumETFTicks; }
            set { UpdateProperty(ref _PremiumETFTicks, value, "PremiumETFTicks"); }
        }

        private int _PremiumStockTicks = 0;
        /// <summary>
        /// 溢价 卖出成分股  -n档
        /// </summary>
        public int PremiumStockTicks
        {
            get { return _PremiumStockTicks; }
            set
            {
                UpdateProperty(ref _PremiumStockTicks, value, "PremiumStockTicks");
            }
        }

        /// <summary>
        /// Fills every property from the stores. Instance loaders such as GetETFAutoPlace keep the
        /// current value when a key is blank, so reloading an instance does not reset those fields.
        /// Value-returning getters always assign their own fallback.
        /// </summary>
        public void Load()
        {
            LoadHideColumns();
            LoadDockSide();
            // The chained assignment gives the property and its snapshot the same value, so Save
            // fires the fee event only after a real user change.
            IsCalcPnlUseFee = PreIsCalcPnlUseFee = GetIsCalcPnlUseFee();
            // The validated double is converted back to text, so a stored "0.80" shows as "0.8"
            // and an out-of-range "1.5" shows as "0.5".
            DegreeOfConfidence = GetDegreeOfConfidence().ToString();
            GetETFPriceType();
            GetETFAutoPlace();
            GetETFplaceUpStopStocks();
            GetSTStockCashReplace();
            GetSubRealMD();
            // Same chained pattern as the fee flag, so PreShowFloatPNLChk and
            // PreSHCreationRedemptionLimitUseCJL equal the loaded values.
            ShowFloatPNLChk = PreShowFloatPNLChk = GetShowFloatPNLChk();
            SHCreationRedemptionLimitUseCJL = PreSHCreationRedemptionLimitUseCJL = GetSHCreationRedemptionLimitUseCJL();

            RedemptionLimitPercent = GetRedemptionLimitPercent();
            // The snapshot receives the property value after the setter runs. A missing or
            // non-positive config value makes both 500.
            _PreIntervalBetweenBuyingOrSellingSectors = IntervalBetweenBuyingOrSellingSectors = GetIntervalBetweenBuyingOrSellingSectors();

            GetIsBuyInNeedConfirm();
            // The enable flags and their numeric limits come from different stores: flags from the
            // local config and limits through GetParam from the system parameters.
            IsSetMaxSingleVolForOrderETF = IsMaxSingleVolForOrderETF();
            IsSendContinueIfPartFilled = GetSendContinueIfPartFilled();
            MaxSingleVolForOrderETF = GetMaxSingleVolForOrderETF();
            IsPriceLimitPercent = IsSetPriceLimitPercent();
            PriceLimitPercent = GetPriceLimitPercent();
            PriceLimitTickSize = GetPriceLimitTickSize();
            IsSetBuyEvaluateRate = IsBuyEvaluateRate();
            BuyEvaluateRate = GetBuyEvaluateRate();
            MaxSplitOrderCnt = GetMaxSplitOrderCnt();
            IsAddDynamicCashDiffToPNL = GetAddDynamicCashDiffToPNL();
            IsSetPriceOffsetValue = GetIsSetPriceOffsetValue();

            DiscountETFTicks = GetDiscountETFTicksValue();
            DiscountStockTicks = GetDiscountStockTicksValue();
            PremiumETFTicks = GetPremiumETFTicksValue();
            PremiumStockTicks=GetPremiumStockTicksValue();
        }

        /// <summary>
        /// Writes local settings first, then raises change events, then saves system parameters.
        /// The Pre snapshots are not refreshed here, so a second Save without Load raises an event
        /// again while a value still differs from its snapshot.
        /// </summary>
        public void Save()
        {
            SaveHideColumns();
            SaveDockSide();

            // Booleans are stored as "1" or "0" and tick counts as plain integers. This matches
            // the loaders, which treat anything other than "0" as true.
            WHelper.ModifyConfiguration(new Dictionary<string, string>
            {
                [SettingConst.GUI_ETF_CalcPnlUseFee] = IsCalcPnlUseFee ? "1" : "0",
                [SettingConst.GUI_ETF_DegreeOfConfidence] = DegreeOfConfidence.ToString(),
                [SettingConst.GUI_ETF_DiscountPriceTypeETF] = ArbParam.PriceType_ETF,
                [SettingConst.GUI_ETF_DiscountPriceTypeStock] = ArbParam.PriceType_Stock,
                [SettingConst.GUI_ETF_PremiumPriceTypeETF] = YArbParam.PriceType_ETF,
                [SettingConst.GUI_ETF_PremiumPriceTypeStock] = YArbParam.PriceType_Stock,
                [SettingConst.GUI_ETF_AutoPlaceETFPurchase] = (IsCheckCreateETF ? "1" : "0"),
                [SettingConst.GUI_ETF_AutoPlaceETFRedeem] = (IsCheckRedeemETF ? "1" : "0"),
                [SettingConst.GUI_ETF_PlaceUpStopStocks] = (IsCheckPlaceUpStopStocks ? "1" : "0"),
                [SettingConst.GUI_ETF_STStockCashReplace] = (IsSTStocksCashReplace ? "1" : "0"),
                [SettingConst.GUI_ETF_SubRealMD] = (SubRealMD ? "1" : "0"),
                [SettingConst.GUI_ETF_DisableKeyboardSprites] = DisableKeyboardSprites ? "1" : "0",
                [SettingConst.GUI_ETF_ShowFloatPNLChk] = (ShowFloatPNLChk ? "1" : "0"),
                [SettingConst.GUI_ETF_SHCreationRedemptionLimitUseCJL] = (SHCreationRedemptionLimitUseCJL ? "1" : "0"),
                [SettingConst.GUI_ETF_SZBuyInConfirm] = IsBuyInNeedConfirm ? "1" : "0",

                [SettingConst.ETF_IntervalBetweenBuyingOrSellingSectors] = IntervalBetweenBuyingOrSellingSectors.ToString(),
                [SettingConst.GUI_ETF_IsSetMaxSingleVol] = IsSetMaxSingleVolForOrderETF ? "1" : "0",
                [SettingConst.GUI_ETF_SendContinueIfPartFilled] = IsSendContinueIfPartFilled ? "1" : "0",
                [SettingConst.GUI_ETF_IsSetPriceLimitPercent] = IsPriceLimitPercent ? "1" : "0",
                [SettingConst.GUI_ETF_IsBuyEvaluateRate] = IsSetBuyEvaluateRate ? "1" : "0",
                [SettingConst.GUI_ETF_AddDynamicCashDiffToPNL] = IsAddDynamicCashDiffToPNL?"1":"0",
                [SettingConst.GUI_ETF_IsSetPriceOffsetValue] = IsSetPriceOffsetValue ? "1" : "0",

                [SettingConst.GUI_ETF_DiscountETFTicks]=DiscountETFTicks.ToString(),
                [SettingConst.GUI_ETF_DiscountStockTicks]=DiscountStockTicks.ToString(),
                [SettingConst.GUI_ETF_PremiumETFTicks]=PremiumETFTicks.ToString(),
                [SettingConst.GUI_ETF_PremiumStockTicks]=PremiumStockTicks.ToString(),

            });
            // Each ETFHelper event fires only when the value differs from the snapshot Load took.
            // For example, loading a fee flag of true and saving false raises
            // CalcPnlUseFeeChangeEvent(false).
            if (IsCalcPnlUseFee != PreIsCalcPnlUseFee)
            {
                ETFHelper.GetInstance().CalcPnlUseFeeChangeEvent(IsCalcPnlUseFee);
            }
            if (ShowFloatPNLChk != PreShowFloatPNLChk)
            {
                ETFHelper.GetInstance().ShowPNLChkChangeEvent(ShowFloatPNLChk);
            }
            if (SHCreationRedemptionLimitUseCJL != PreSHCreationRedemptionLimitUseCJL)
            {
                ETFHelper.GetInstance().SHCreationRedemptionLimitUseCJLChangeEvent(SHCreationRedemptionLimitUseCJL);
            }
            if (IntervalBetweenBuyingOrSellingSectors != _PreIntervalBetweenBuyingOrSellingSectors)
            {
                ETFHelper.GetInstance().BuySellETFSectorIntervalChangeEvent(IntervalBetweenBuyingOrSellingSectors);
            }

            // Collects the numeric limits as system parameter fields and saves them in one call at
            // the end.
            List<SystemParamValueField> lt = new();
            // A NaN or infinite limit is replaced with "80"; otherwise two decimals are written,
            // so 80 is stored as "80.00".
            WHelper.AddToSaveSystemParamValueField(lt, SettingConst.ETF_SZ_RedemptionLimit, RedemptionLimitPercent.IsNaNOrInfinityDouble() ? "80" : RedemptionLimitPercent.ToString("0.00"));
            // A NaN or infinite volume falls back to _DefaultMaxSingleVol written without
            // formatting; otherwise it is written as "0.00", so 500000 becomes "500000.00".
            WHelper.AddToSaveSystemParamValueField(lt, SettingConst.GUI_ETF_MaxSingleVol, MaxSingleVolForOrderETF.IsNaNOrInfinityDouble() ? _DefaultMaxSingleVol.ToString() : MaxSingleVolForOrderETF.ToString("0.00"));
            // Written with two decimals, so 2 becomes "2.00".
            WHelper.AddToSaveSystemParamValueField(lt, SettingConst.GUI_ETF_PriceLimitPercent, PriceLimitPercent.ToString("0.00"));
            // These three use ToString() with no format, so 10 is written as "10".
            WHelper.AddToSaveSystemParamValueField(lt, SettingConst.GUI_ETF_PriceLimitTickSize, PriceLimitTickSize.ToString());
            WHelper.AddToSaveSystemParamValueField(lt, SettingConst.GUI_ETF_BuyEvaluateRate, BuyEvaluateRate.ToString());
            WHelper.AddToSaveSystemParamValueField(lt, SettingConst.GUI_ETF_MaxSplitOrderCnt, MaxSplitOrderCnt.ToString());
            WHelper.SaveSystemParamValueField(lt);
        }

        /// <summary>
        /// Snapshot for IsCalcPnlUseFee, set in Load. Its default of true means that if Save runs
        /// without Load while the flag is false, the event fires.
        /// </summary>
        private bool PreIsCalcPnlUseFee = true;

        /// <summary>
        /// Each price type is overwritten only when its config value is non-blank. Otherwise the
        /// ETFArbParamViewModel keeps whatever it was built with.
        /// </summary>
        public void GetETFPriceType()
        {
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountPriceTypeETF)))
            {
                ArbParam.PriceType_ETF = WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountPriceTypeETF);
            }
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountPriceTypeStock)))
            {
                ArbParam.PriceType_Stock = WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountPriceTypeStock);
            }
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumPriceTypeETF)))
            {
                YArbParam.PriceType_ETF = WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumPriceTypeETF);
            }
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumPriceTypeStock)))
            {
                YArbParam.PriceType_Stock = WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumPriceTypeStock);
            }
        }

        /// <summary>
        /// Any non-blank value other than exactly "0" counts as checked, for example "1" or "yes".
        /// A blank key leaves the checkbox unchanged.
        /// </summary>
        public void GetETFAutoPlace()
        {
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_AutoPlaceETFPurchase)))
            {
                IsCheckCreateETF = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_AutoPlaceETFPurchase) == "0");
            }
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_AutoPlaceETFRedeem)))
            {
                IsCheckRedeemETF = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_AutoPlaceETFRedeem) == "0");
            }
        }

        /// <summary>
        /// Same pattern as GetETFAutoPlace: a blank value leaves the property alone, and any value
        /// other than "0" sets it.
        /// </summary>
        public void GetETFplaceUpStopStocks()
        {
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_PlaceUpStopStocks)))
            {
                IsCheckPlaceUpStopStocks = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_PlaceUpStopStocks) == "0");
            }
        }

        /// <summary>
        /// Follows the same blank-keeps and non-"0"-sets rule for the cash-replacement flag.
        /// </summary>
        public void GetSTStockCashReplace()
        {
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_STStockCashReplace)))
            {
                IsSTStocksCashReplace = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_STStockCashReplace) == "0");
            }
        }

        /// <summary>
        /// Also loads DisableKeyboardSprites, so both flags use the keeps-current-on-blank rule.
        /// </summary>
        public void GetSubRealMD()
        {
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_SubRealMD)))
            {
                SubRealMD = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_SubRealMD) == "0");
            }
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_DisableKeyboardSprites)))
            {
                DisableKeyboardSprites = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_DisableKeyboardSprites) == "0");
            }
        }

        /// <summary>
        /// Reads the system parameter, falling back to "80" when the key is absent, which gives 80.
        /// </summary>
        public static double GetRedemptionLimitPercent()
        {
            return GetParam(SettingConst.ETF_SZ_RedemptionLimit, "80").ToDouble();
        }

        /// <summary>
        /// Falls back to the text of _DefaultMaxSingleVol, so a missing key yields 500000.
        /// </summary>
        public static double GetMaxSingleVolForOrderETF()
        {
            return GetParam(SettingConst.GUI_ETF_MaxSingleVol, _DefaultMaxSingleVol.ToString()).ToDouble();
        }
        /// <summary>
        /// Falls back to the text of _DefaultSplitOrderCnt, so a missing key yields 30.
        /// </summary>
        public static double GetMaxSplitOrderCnt()
        {
            return GetParam(SettingConst.GUI_ETF_MaxSplitOrderCnt, _DefaultSplitOrderCnt.ToString()).ToDouble();
        }
        /// <summary>
        /// Falls back to "0", so a missing key yields 0.
        /// </summary>
        public static double GetBuyEvaluateRate()
        {
            return GetParam(SettingConst.GUI_ETF_BuyEvaluateRate, "0").ToDouble();
        }
        /// <summary>
        /// Missing keys yield 2 here and 10 in GetPriceLimitTickSize, which match the field
        /// defaults.
        /// </summary>
        public static double GetPriceLimitPercent()
        {
            return GetParam(SettingConst.GUI_ETF_PriceLimitPercent, "2").ToDouble();
        }
        public static double GetPriceLimitTickSize()
        {
            return GetParam(SettingConst.GUI_ETF_PriceLimitTickSize, "10").ToDouble();
        }
        /// <summary>
        /// Reads the local config instead of the system parameters. Any result that is not
        /// positive, such as "0" or "-1", becomes 500.
        /// </summary>
        public static int GetIntervalBetweenBuyingOrSellingSectors()
        {
            var v = WHelper.GetConfigByKey(SettingConst.ETF_IntervalBetweenBuyingOrSellingSectors).ToInt();
            if (v>0)
                return v;

            return 500;
        }
        /// <summary>
        /// Instance loader for the buy-in confirmation flag: a blank value keeps the current value
        /// and anything other than "0" turns it on.
        /// </summary>
        public void GetIsBuyInNeedConfirm()
        {
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_SZBuyInConfirm)))
            {
                IsBuyInNeedConfirm = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_SZBuyInConfirm) == "0");
            }
        }

        /// <summary>
        /// Static flag readers below return false for a blank or missing key and true for any other
        /// value except "0".
        /// </summary>
        public static bool IsMaxSingleVolForOrderETF()
        {
            bool flag = false;
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_IsSetMaxSingleVol)))
            {
                flag = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_IsSetMaxSingleVol) == "0");
            }
            return flag;
        }
        public static bool IsBuyEvaluateRate()
        {
            bool flag = false;
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_IsBuyEvaluateRate)))
            {
                flag = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_IsBuyEvaluateRate) == "0");
            }
            return flag;
        }
        public static bool GetAddDynamicCashDiffToPNL()
        {
            bool flag = false;
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_AddDynamicCashDiffToPNL)))
            {
                flag = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_AddDynamicCashDiffToPNL) == "0");
            }
            return flag;
        }
        public static bool GetIsSetPriceOffsetValue()
        {
            bool flag = false;
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_IsSetPriceOffsetValue)))
            {
                flag = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_IsSetPriceOffsetValue) == "0");
            }
            return flag;
        }
        public static bool IsSetPriceLimitPercent()
        {
            bool flag = false;
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_IsSetPriceLimitPercent)))
            {
                flag = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_IsSetPriceLimitPercent) == "0");
            }
            return flag;
        }
        public static bool GetSendContinueIfPartFilled()
        {
            bool flag = false;
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_SendContinueIfPartFilled)))
            {
                flag = !(WHelper.GetConfigByKey(SettingConst.GUI_ETF_SendContinueIfPartFilled) == "0");
            }
            return flag;
        }

        /// <summary>
        /// Returns the stored string when the key exists and defaultValue otherwise. A key present
        /// with an empty value returns that empty value, not the default.
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            ConcurrentDictionary<string, string> m_globalSystemParam = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!m_globalSystemParam.ContainsKey(key))
            {
                return defaultValue;
            }
            return m_globalSystemParam[key];
        }
        /// <summary>
        /// Anything other than exactly "0", including a missing key, counts as true, so fees are
        /// used by default.
        /// </summary>
        public static bool GetIsCalcPnlUseFee()
        {
            return (WHelper.GetConfigByKey(SettingConst.GUI_ETF_CalcPnlUseFee) != "0");
        }

        /// <summary>
        /// True only when the SubRealMD key is non-blank and this key is exactly "1". A SubRealMD
        /// value of "0" still passes the first check because only blankness is tested.
        /// </summary>
        public static bool GetShowFloatPNLChk()
        {
            //暂时控制 浮动盈亏订阅 与 ShowFloatPNLChk 全绑定
            return (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_SubRealMD)) && WHelper.GetConfigByKey(SettingConst.GUI_ETF_ShowFloatPNLChk) == "1");
        }

        /// <summary>
        /// Returns 0.5 for a blank, non-numeric or out-of-range value. For example, "0.8" gives
        /// 0.8, while "1.2" or "-0.1" gives 0.5.
        /// </summary>
        public static double GetDegreeOfConfidence()
        {
            string str = WHelper.GetConfigByKey(SettingConst.GUI_ETF_DegreeOfConfidence);
            if (!string.IsNullOrEmpty(str) && str.IsDouble())
            {
                double v = str.ToDouble(-1);
                if (v < 0 || v > 1)
                {
                    v = 0.5;
                }
                return v;
            }

            return 0.5;
        }
        /// <summary>
        /// Only the exact value "1" counts as true here, unlike the non-"0" rule used by most other
        /// flags.
        /// </summary>
        public static bool GetSHCreationRedemptionLimitUseCJL()
        {
            return (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_SHCreationRedemptionLimitUseCJL)) && WHelper.GetConfigByKey(SettingConst.GUI_ETF_SHCreationRedemptionLimitUseCJL) == "1");
        }
        
        /// <summary>
        /// The four tick readers return 0 for a blank key and otherwise whatever ToInt makes of the
        /// stored text.
        /// </summary>
        public static int GetDiscountETFTicksValue()
        {
            int outputValue = 0;
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountETFTicks)))
            {
                outputValue=WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountETFTicks).ToInt();
            }
            return outputValue;
        }
        public static int GetDiscountStockTicksValue()
        {
            int outputValue = 0;
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountStockTicks)))
            {
                outputValue = WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountStockTicks).ToInt();
            }
            return outputValue;
        }
        public static int GetPremiumETFTicksValue()
        {
            int outputValue = 0;
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumETFTicks)))
            {
                outputValue = WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumETFTicks).ToInt();
            }
            return outputValue;
        }
        public static int GetPremiumStockTicksValue()
        {
            int outputValue = 0;
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumStockTicks)))
            {
                outputValue = WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumStockTicks).ToInt();
            }
            return outputValue;
        }
        /// <summary>
        /// Created lazily on first access and then reused, so bindings share one RelayCommand.
        /// </summary>
        private ICommand _checkcommand;

        public ICommand Checkcommand
        {
            get
            {
                if (_checkcommand == null)
                {
                    // param is unboxed directly to bool, so the command parameter must be a boxed
                    // bool. A null parameter throws NullReferenceException and any other type
                    // throws InvalidCastException.
                    _checkcommand = new RelayCommand(param =>
                    {
                        if ((bool)param == true)
                        {
                            // On checking, the user must confirm a Yes/No question titled from the
                            // "Res_Remind" resource. Yes keeps SubRealMD on and No sets it back to
                            // false.
                            if (MessageBoxUtils.WPFMessageBox.Show("打开ETF套利交易界面将会订阅成分股行情，客户端行情订阅数量默认不超过200个，如果超额，将会订阅不了其他标的的行情，从而会影响ETF套利交易。如有需要，请提前申请调整，确认已经调整过？", System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                SubRealMD = true;
                            }
                            else
                            {
                                SubRealMD = false;
                            }
                        }
                        // A false parameter skips the dialog and leaves SubRealMD as the binding
                        // set it.
                        return;
                    });
                }
                return _checkcommand;
            }
        }
        #endregion
    }
}
