/*
 * Backs a settings screen. On construction it reads each option from the shared system-parameter
 * dictionary and the local configuration store, and for two export folders also from the current
 * user's registry, then exposes them as bindable properties. Font and theme take effect at once
 * through their setters. The other options stay in memory until Save checks the numeric
 * thresholds, writes values back to system parameters and local configuration, and restarts the
 * export workers whose settings changed. Export enable flags, folders and intervals are also
 * copied into lock-guarded static fields, which static getters serve to callers that hold no
 * instance.
 */
using CATSBizManager_CSharp;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Utils;
using WCATSWPF.View;
using DordeRo;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// The hand-written setters raise OnPropertyChanged only when the new value differs from the
    /// stored one, so assigning the same value again raises no notification and, for font and
    /// theme, repeats none of the configuration writes.
    /// </summary>
    public class BasicSettingViewModel : BindableBase
    {

        /// <summary>
        /// Codes for the default fill price as stored under Trade_DefaultFillPrice. The first code,
        /// "1", is also the value TradeDefaultFillPrice returns when that key is absent from the
        /// system parameters.
        /// </summary>
        public static readonly string _DefaultFillPrice_Zjcj = "1";
        public static readonly string _DefaultFillPrice_Ztjg = "2";
        public static readonly string _DefaultFillPrice_Dtjg = "3";
        /// <summary>
        /// Maps each fill-price code to a resource key for display. FillPriceToCn looks codes up
        /// here and returns any code it does not find unchanged.
        /// </summary>
        private static readonly Dictionary<string, string> _FillPriceMap = new Dictionary<string, string> {
            { _DefaultFillPrice_Zjcj, "Res_CurrentPrice" },
            { _DefaultFillPrice_Ztjg, "Res_UpLimitPrice" },
            { _DefaultFillPrice_Dtjg, "Res_DownLimitPrice" },
        };

        private string _IconSource = "/WCATSWPF;component/Image/tradesetting.png";
        public string IconSource
        {
            get => _IconSource;
            set
            {
                if (_IconSource != value)
                {
                    _IconSource = value;
                    OnPropertyChanged("IconSource");
                }
            }
        }

        /// <summary>
        /// These properties return resource keys, not display text. SelectedFont, SelectedTheme and
        /// the export status properties hold one of these keys, and the setters and the
        /// Is...Enabled properties compare against them by plain string equality, so a value
        /// outside these keys matches none of the branches.
        /// </summary>
        public static string _FontClassic => "Res_Clarity";
        public static string _FontModern => "Res_Smooth";
        public static string _AutoExportEnable => "Res_Enable_QiYong";
        public static string _AutoExportDisable => "Res_Close";

        public static string _DarkTheme => "Res_Dark";
        public static string _LightTheme => "Res_Light";

        /// <summary>
        /// Language and font captured by the constructor so that Cancel can restore them. The theme
        /// has no such snapshot, so a theme change made on this screen remains in effect after
        /// Cancel.
        /// </summary>
        private System.Globalization.CultureInfo _lastLang = null;
        private string _lastFont = null;

        private string _SelectedTheme = null;
        /// <summary>
        /// Applied at once, not on Save. The setter writes "1" for the dark key or "2" for the
        /// light key to local configuration, and UpdateTheme then reads that same key back, so the
        /// write must come first. A value that matches neither key leaves the stored index as it
        /// was and simply reapplies the theme it names. Only local configuration is written; system
        /// parameters are not touched.
        /// </summary>
        public string SelectedTheme
        {
            get => _SelectedTheme;
            set
            {
                if (_SelectedTheme != value)
                {
                    _SelectedTheme = value;
                    if (_SelectedTheme == _DarkTheme)
                    {
                        WHelper.ModifyConfiguration(SettingConst.GUI_Theme_Index, "1");
                    }
                    else if (_SelectedTheme == _LightTheme)
                    {
                        WHelper.ModifyConfiguration(SettingConst.GUI_Theme_Index, "2");
                    }
                    UpdateTheme();
                    OnPropertyChanged("SelectedTheme");
                }
            }
        }

        public string _SelectedFont = null;
        /// <summary>
        /// Also applied at once. The index is written to local configuration and added to a
        /// system-parameter list that is flushed immediately; UpdateWindowFontFamily then reads the
        /// configuration back to swap the window font resource. If the value matches neither font
        /// key, no index is written and an empty list is flushed. Cancel assigns the captured font
        /// through this setter, so an earlier change is written back the same way.
        /// </summary>
        public string SelectedFont
        {
            get => _SelectedFont;
            set
            {
                if (_SelectedFont != value)
                {
                    _SelectedFont = value;
                    var systemParamValueFields = new List<SystemParamValueField>();
                    if (_SelectedFont == _FontClassic)
                    {
                        WHelper.ModifyConfiguration(SettingConst.GUI_Font_Index, "1");
                        WHelper.AddToSaveSystemParamValueField(systemParamValueFields, SettingConst.GUI_Font_Index, "1");
                    }
                    else if (_SelectedFont == _FontModern)
                    {
                        WHelper.ModifyConfiguration(SettingConst.GUI_Font_Index, "2");
                        WHelper.AddToSaveSystemParamValueField(systemParamValueFields, SettingConst.GUI_Font_Index, "2");
                    }
                    WHelper.SaveSystemParamValueField(systemParamValueFields);
                    UpdateWindowFontFamily();
                    OnPropertyChanged("SelectedFont");
                }
            }
        }

        /// <summary>
        /// Stored values for GUI_CommodityLoadingMode. GetCommodityLoadingMode accepts only the
        /// first two, so a stored "2" is read back as the simple mode, "1".
        /// </summary>
        public const string CommodityLoadingMode_Full = "0";
        public const string CommodityLoadingMode_Simple = "1";
        public const string CommodityLoadingMode_Other = "2";
        protected string _CommodityLoadingMode;
        public string CommodityLoadingMode
        {
            get => _CommodityLoadingMode;
            set
            {
                if (_CommodityLoadingMode != value)
                {
                    _CommodityLoadingMode = value;
                    OnPropertyChanged(nameof(CommodityLoadingMode));
                }
            }
        }

        private string _SelectedAutoExportStatus = string.Empty;
        public string SelectedAutoExportStatus
        {
            get => _SelectedAutoExportStatus;
            set
            {
                if (_SelectedAutoExportStatus != value)
                {
                    _SelectedAutoExportStatus = value;
                    OnPropertyChanged("SelectedAutoExportStatus");
                }
            }
        }

        /// <summary>
        /// Recomputed on each read from the selected status key. These derived flags, not the raw
        /// keys, drive SaveSettingParam and are what SyncAutoExportExParam copies into the static
        /// snapshot.
        /// </summary>
        public bool IsAutoExportEnabled => SelectedAutoExportStatus == _AutoExportEnable;

        /// <summary>
        /// Minutes between CSV exports. LoadAutoExportParam replaces it with the stored value, or
        /// with 1 when the stored text is not an integer.
        /// </summary>
        private int _AutoExportIntervalMin = 1;

        public int AutoExportIntervalMin
        {
            get => _AutoExportIntervalMin;
            set
            {
                if (_AutoExportIntervalMin != value)
                {
                    _AutoExportIntervalMin = value;
                    OnPropertyChanged("AutoExportIntervalMin");
                }
            }
        }

        private string _AutoExportDirectory = string.Empty;

        public string AutoExportDirectory
        {
            get => _AutoExportDirectory;
            set
            {
                if (_AutoExportDirectory != value)
                {
                    _AutoExportDirectory = value;
                    OnPropertyChanged("AutoExportDirectory");
                }
            }
        }

        /// <summary>
        /// Relative default folders, used when no folder is found elsewhere. SaveSettingParam
        /// writes nothing to configuration for a directory that equals its default.
        /// </summary>
        private readonly string _DefaultAutoExportCSVDir = ".\\Export";
        private readonly string _DefaultAutoExportDBFDir = ".\\DBFExport";
        private readonly string _DefaultAutoExportInstructionDir = ".\\InstructionExport";

        /// <summary>
        /// Registry subkeys under HKEY_CURRENT_USER. They are read only when local configuration
        /// has no CSV or DBF directory. The instruction directory has no registry fallback.
        /// </summary>
        private readonly string _CSVRegKey = "Software\\WCATSWPF\\SettingCSVExport";
        private readonly string _DBFRegKey = "Software\\WCATSWPF\\SettingDBFExport";

        /// <summary>
        /// Each name serves both as a local configuration key and as the registry value name for
        /// the matching export directory.
        /// </summary>
        private readonly string _AutoExportCSVDirKey = "autoExportCSVDir";

        private readonly string _AutoExportDBFDirKey = "autoExportDBFDir";
        private readonly string _AutoExporInstructionDirKey = "autoExportInstructionDir";
        private string _SelectedAutoInstructionExportStatus = string.Empty;
        public string SelectedAutoInstructionExportStatus
        {
            get => _SelectedAutoInstructionExportStatus;
            set
            {
                if (_SelectedAutoInstructionExportStatus != value)
                {
                    _SelectedAutoInstructionExportStatus = value;
                    OnPropertyChanged("SelectedAutoInstructionExportStatus");
                }
            }
        }

        public bool IsAutoInstructionExportEnabled => SelectedAutoInstructionExportStatus == _AutoExportEnable;

        private int _AutoInstructionExportIntervalMin = 1;

        public int AutoInstructionExportIntervalMin
        {
            get => _AutoInstructionExportIntervalMin;
            set
            {
                if (_AutoInstructionExportIntervalMin != value)
                {
                    _AutoInstructionExportIntervalMin = value;
                    OnPropertyChanged("AutoInstructionExportIntervalMin");
                }
            }
        }

        private string _AutoInstructionExportDirectory = string.Empty;

        public string AutoInstructionExportDirectory
        {
            get => _AutoInstructionExportDirectory;
            set
            {
                if (_AutoInstructionExportDirectory != value)
                {
                    _AutoInstructionExportDirectory = value;
                    OnPropertyChanged("AutoInstructionExportDirectory");
                }
            }
        }

        private string _DBFSelectedAutoExportStatus = string.Empty;
        public string DBFSelectedAutoExportStatus
        {
            get => _DBFSelectedAutoExportStatus;
            set
            {
                if (_DBFSelectedAutoExportStatus != value)
                {
                    _DBFSelectedAutoExportStatus = value;
                    OnPropertyChanged("DBFSelectedAutoExportStatus");
                }
            }
        }

        public bool IsDBFAutoExportEnabled => DBFSelectedAutoExportStatus == _AutoExportEnable;


        //选中所有信用账户相关字段输出
        private bool _DBFSelectedOutputAllCreditFundFieldStatus;
        /// <summary>
        /// Changed only by the check and uncheck commands after the user confirms. It is saved only
        /// while DBF export is enabled, because SaveSettingParam compares and writes it inside the
        /// enabled branch.
        /// </summary>
        public bool DBFSelectedOutputAllCreditFundFieldStatus
        {
            get => _DBFSelectedOutputAllCreditFundFieldStatus;
            set
            {
                if (_DBFSelectedOutputAllCreditFundFieldStatus != value)
                {
                    _DBFSelectedOutputAllCreditFundFieldStatus = value;
                    OnPropertyChanged("DBFSelectedOutputAllCreditFundFieldStatus");
                }
            }
        }

        //选中所有交易账户相关字段输出         
        private bool _DBFSelectedOutputAllEqdFieldStatus;
        /// <summary>
        /// The EQD counterpart of the credit-field flag. It is set by the EQD check and uncheck
        /// commands and saved under the same enabled-only rule.
        /// </summary>
        public bool DBFSelectedOutputAllEqdFieldStatus
        {
            get => _DBFSelectedOutputAllEqdFieldStatus;
            set => UpdateProperty(ref _DBFSelectedOutputAllEqdFieldStatus, value);
        }

        //EQD输出可用余额数据
        private bool _IsOutPutEQDAvaAmount;
        /// <summary>
        /// Loaded from EQD_IsSupportExpotAvaAmount, where only "1" counts as true and a missing key
        /// reads as false. It is saved on every call to SaveSettingParam.
        /// </summary>
        public bool IsOutPutEQDAvaAmount
        {
            get => _IsOutPutEQDAvaAmount;
            set => UpdateProperty(ref _IsOutPutEQDAvaAmount, value);
        }

        private bool _IsSupportStockAcct;

        /// <summary>
        /// 支持股票账户
        /// </summary>
        public bool IsSupportStockAcct
        {
            get => _IsSupportStockAcct;
            set => UpdateProperty(ref _IsSupportStockAcct, value);
        }

        /// <summary>
        /// LoadDBFAutoExportParam overwrites this during construction. The fallback is 1000 when
        /// the key is missing or its text is not an integer. The unit is milliseconds, while the
        /// CSV and instruction intervals are in minutes.
        /// </summary>
        private int _DBFAutoExportIntervalMillisecond = 1;

        public int DBFAutoExportIntervalMillisecond
        {
            get => _DBFAutoExportIntervalMillisecond;
            set
            {
                if (_DBFAutoExportIntervalMillisecond != value)
                {
                    _DBFAutoExportIntervalMillisecond = value;
                    OnPropertyChanged("DBFAutoExportIntervalMillisecond");
                }
            }
        }

        private string _DBFAutoExportDirectory = string.Empty;

        public string DBFAutoExportDirectory
        {
            get => _DBFAutoExportDirectory;
            set
            {
                if (_DBFAutoExportDirectory != value)
                {
                    _DBFAutoExportDirectory = value;
                    OnPropertyChanged("DBFAutoExportDirectory");
                }
            }
        }

        /// <summary>
        /// Starts as true, and its reader also defaults to "1", so a missing key means confirmation
        /// before trading is on.
        /// </summary>
        private bool _IsConfirmBeforeTrade = true;

        public bool IsConfirmBeforeTrade
        {
            get => _IsConfirmBeforeTrade;
            set
            {
                if (_IsConfirmBeforeTrade != value)
                {
                    _IsConfirmBeforeTrade = value;
                    OnPropertyChanged("IsConfirmBeforeTrade");
                }
            }
        }

        private bool _IsConfirmBeforeOrderCancel = true;

        public bool IsConfirmBeforeOrderCancel
        {
            get => _IsConfirmBeforeOrderCancel;
            set
            {
                if (_IsConfirmBeforeOrderCancel != value)
                {
                    _IsConfirmBeforeOrderCancel = value;
                    OnPropertyChanged("IsConfirmBeforeOrderCancel");
                }
            }
        }

        private bool _IsTradePanelTabTradeSide;
        public bool IsTradePanelTabTradeSide
        {
            get => _IsTradePanelTabTradeSide;
            set
            {
                if (_IsTradePanelTabTradeSide != value)
                {
                    _IsTradePanelTabTradeSide = value;
                    OnPropertyChanged("IsTradePanelTabTradeSide");
                }
            }
        }

        /// <summary>
        /// Trade limits come in pairs: a flag that turns the limit on and a text field that holds
        /// the threshold. The threshold stays a string so the user can type freely; Save checks it
        /// as an integer (quantity) or a number (amount) only while the flag is set.
        /// </summary>
        private bool _IsTradeAmountLimite;

        public bool IsTradeAmountLimite
        {
            get => _IsTradeAmountLimite;
            set
            {
                if (_IsTradeAmountLimite != value)
                {
                    _IsTradeAmountLimite = value;
                    OnPropertyChanged("IsTradeAmountLimite");
                }
            }
        }

        private string _TradeLimiteAmount = string.Empty;

        public string TradeLimiteAmount
        {
            get => _TradeLimiteAmount;
            set
            {
                if (_TradeLimiteAmount != value)
                {
                    _TradeLimiteAmount = value;
                    OnPropertyChanged("TradeLimiteAmount");
                }
            }
        }

        private bool _IsTradeQuantityLimite;
        public bool IsTradeQuantityLimite
        {
            get => _IsTradeQuantityLimite;
            set
            {
                if (_IsTradeQuantityLimite != value)
                {
                    _IsTradeQuantityLimite = value;
                    OnPropertyChanged("IsTradeQuantityLimite");
                }
            }
        }

        private string _TradeLimiteQuantity = string.Empty;

        public string TradeLimiteQuantity
        {
            get => _TradeLimiteQuantity;
            set
            {
                if (_TradeLimiteQuantity != value)
                {
                    _TradeLimiteQuantity = value;
                    OnPropertyChanged("TradeLimiteQuantity");
                }
            }
        }

        /// <summary>
        /// Confirmation thresholds use the same flag-plus-text pattern. Save checks the quantity as
        /// an integer and the amount as a number, and warns only when the matching flag is on.
        /// </summary>
        private bool _IsConfirmMaxQuantityBeforeTrade;
        public bool IsConfirmMaxQuantityBeforeTrade
        {
            get => _IsConfirmMaxQuantityBeforeTrade;
            set
            {
                if (_IsConfirmMaxQuantityBeforeTrade != value)
                {
                    _IsConfirmMaxQuantityBeforeTrade = value;
                    OnPropertyChanged("IsConfirmMaxQuantityBeforeTrade");
                }
            }
        }

        private string _ConfirmBeforeTradeMaxQuantity = string.Empty;

        public string ConfirmBeforeTradeMaxQuantity
        {
            get => _ConfirmBeforeTradeMaxQuantity;
            set
            {
                if (_ConfirmBeforeTradeMaxQuantity != value)
                {
                    _ConfirmBeforeTradeMaxQuantity = value;
                    OnPropertyChanged("ConfirmBeforeTradeMaxQuantity");
                }
            }
        }

        private bool _IsConfirmMaxAmountBeforeTrade;
        public bool IsConfirmMaxAmountBeforeTrade
        {
            get => _IsConfirmMaxAmountBeforeTrade;
            set
            {
                if (_IsConfirmMaxAmountBeforeTrade != value)
                {
                    _IsConfirmMaxAmountBeforeTrade = value;
                    OnPropertyChanged("IsConfirmMaxAmountBeforeTrade");
                }
            }
        }

        private string _ConfirmBeforeTradeMaxAmount = string.Empty;

        public string ConfirmBeforeTradeMaxAmount
        {
            get => _ConfirmBeforeTradeMaxAmount;
            set
            {
                if (_ConfirmBeforeTradeMaxAmount != value)
                {
                    _ConfirmBeforeTradeMaxAmount = value;
                    OnPropertyChanged("ConfirmBeforeTradeMaxAmount");
                }
            }
        }

        /// <summary>
        /// 下单数量废单阈值是否设置
        /// </summary>
        private bool _IsRejectMaxQuantityBeforeTrade;
        public bool IsRejectMaxQuantityBeforeTrade
        {
            get => _IsRejectMaxQuantityBeforeTrade;
            set
            {
                if (_IsRejectMaxQuantityBeforeTrade != value)
                {
                    _IsRejectMaxQuantityBeforeTrade = value;
                    OnPropertyChanged("IsRejectMaxQuantityBeforeTrade");
                }
            }
        }

        /// <summary>
        /// 下单数量废单阈值设置
        /// </summary>
        private string _RejectBeforeTradeMaxQuantity = string.Empty;

        public string RejectBeforeTradeMaxQuantity
        {
            get => _RejectBeforeTradeMaxQuantity;
            set
            {
                if (_RejectBeforeTradeMaxQuantity != value)
                {
                    _RejectBeforeTradeMaxQuantity = value;
                    OnPropertyChanged("RejectBeforeTradeMaxQuantity");
                }
            }
        }

        /// <summary>
        /// 下单废单金额阈值是否设置
        /// </summary>
        private bool _IsRejectMaxAmountBeforeTrade;
        /// <summary>
        /// Reject thresholds work the same way. All threshold texts are saved as typed, including
        /// when the user answers Yes to Save's warning that a value is invalid.
        /// </summary>
        public bool IsRejectMaxAmountBeforeTrade
        {
            get => _IsRejectMaxAmountBeforeTrade;
            set
            {
                if (_IsRejectMaxAmountBeforeTrade != value)
                {
                    _IsRejectMaxAmountBeforeTrade = value;
                    OnPropertyChanged("IsRejectMaxAmountBeforeTrade");
                }
            }
        }

        private string _RejectBeforeTradeMaxAmount = string.Empty;

        public string RejectBeforeTradeMaxAmount
        {
            get => _RejectBeforeTradeMaxAmount;
            set
            {
                if (_RejectBeforeTradeMaxAmount != value)
                {
                    _RejectBeforeTradeMaxAmount = value;
                    OnPropertyChanged("RejectBeforeTradeMaxAmount");
                }
            }
        }

        /// <summary>
        /// The fill-price codes offered to the view, filled by the constructor in the order "1",
        /// "2", "3". FillPriceToCn turns each into a resource key for display.
        /// </summary>
        public List<string> FillPriceList { get; set; }

        private string _DefaultFillPrice = string.Empty;

        public string DefaultFillPrice
        {
            get => _DefaultFillPrice;
            set
            {
                if (_DefaultFillPrice != value)
                {
                    _DefaultFillPrice = value;
                    OnPropertyChanged("DefaultFillPrice");
                }
            }
        }

        public bool IsCYMEREL { get; set; }
        private bool _IsBusyLogDisable;
        public bool IsBusyLogDisable
        {
            get => _IsBusyLogDisable;
            set
            {
                if (_IsBusyLogDisable != value)
                {
                    _IsBusyLogDisable = value;
                    OnPropertyChanged("IsBusyLogDisable");
                }
            }
        }
        /// <summary>
        /// Set once in the constructor from the account information and never saved.
        /// </summary>
        public bool IsIsManager { get; set; }
        private bool _IsDisplayAcctDetails;
        public bool IsDisplayAcctDetails
        {
            get => _IsDisplayAcctDetails;
            set => UpdateProperty(ref _IsDisplayAcctDetails, value);
        }
        private bool _IsClosedLogScroll;
        public bool IsClosedLogScroll
        {
            get => _IsClosedLogScroll;
            set => UpdateProperty(ref _IsClosedLogScroll, value);
        }
        /// <summary>
        /// Order-count warning percentage, starting at 60. The reader raises any stored value below
        /// 60 to 60. Save rejects the value when Helpers.IsNaNOrInfinityDouble reports it, but does
        /// not clamp it.
        /// </summary>
        private double _WarnOrderCountPercent = 60;
        public double WarnOrderCountPercent
        {
            get => _WarnOrderCountPercent;
            set => UpdateProperty(ref _WarnOrderCountPercent, value);
        }

        private bool _IsDisplayAcctRemark;
        public bool IsDisplayAcctRemark
        {
            get => _IsDisplayAcctRemark;
            set => UpdateProperty(ref _IsDisplayAcctRemark, value);
        }
        private bool _IsNotShowOrderInfo;
        public bool IsNotShowOrderInfo
        {
            get => _IsNotShowOrderInfo;
            set => UpdateProperty(ref _IsNotShowOrderInfo, value);
        }

        private bool _IsOrderUpdatePlaySound;
        public bool IsOrderUpdatePlaySound
        {
            get => _IsOrderUpdatePlaySound;
            set
            {
                if (_IsOrderUpdatePlaySound != value)
                {
                    _IsOrderUpdatePlaySound = value;
                    OnPropertyChanged("IsOrderUpdatePlaySound");
                }
            }
        }
        private bool _IsVoiceBroadcastCompleteStatus;
        /// <summary>
        /// 成交播报状态
        /// </summary>
        public bool IsVoiceBroadcastCompleteStatus
        {
            get => _IsVoiceBroadcastCompleteStatus;
            set
            {
                if (_IsVoiceBroadcastCompleteStatus != value)
                {
                    _IsVoiceBroadcastCompleteStatus = value;
                    OnPropertyChanged("IsVoiceBroadcastCompleteStatus");
                }
            }
        }

        private bool _IsShowOptIdFilter;
        /// <summary>
        /// 显示交易下标下拉框
        /// </summary>
        public bool IsShowOptIdFilter
        {
            get => _IsShowOptIdFilter;
            set
            {
                if (_IsShowOptIdFilter != value)
                {
                    _IsShowOptIdFilter = value;
                    OnPropertyChanged("IsShowOptIdFilter");
                }
            }
        }

        /// <summary>
        /// Market checkboxes for commodity loading. Each one maps to its own GUI_CommodityLoading
        /// key and to one entry in GetCommodityCustomerParams. The combined niche flag has no box
        /// of its own: LoadCommodityCustomCheck spreads it across the five regional boxes.
        /// </summary>
        private bool _IsBondChk;
        public bool IsBondChk
        {
            get => _IsBondChk;
            set
            {
                if (_IsBondChk != value)
                {
                    _IsBondChk = value;
                    OnPropertyChanged("IsBondChk");
                }
            }
        }
        private bool _IsOverseaFutureChk;
        public bool IsOverseaFutureChk
        {
            get => _IsOverseaFutureChk;
            set
            {
                if (_IsOverseaFutureChk != value)
                {
                    _IsOverseaFutureChk = value;
                    OnPropertyChanged("IsOverseaFutureChk");
                }
            }
        }
        private bool _IsHKStockChk;
        public bool IsHKStockChk
        {
            get => _IsHKStockChk;
            set
            {
                if (_IsHKStockChk != value)
                {
                    _IsHKStockChk = value;
                    OnPropertyChanged("IsHKStockChk");
                }
            }
        }
        private bool _IsUSStockChk;
        public bool IsUSStockChk
        {
            get => _IsUSStockChk;
            set
            {
                if (_IsUSStockChk != value)
                {
                    _IsUSStockChk = value;
                    OnPropertyChanged("IsUSStockChk");
                }
            }
        }
        private bool _IsOverseaOptionChk;
        public bool IsOverseaOptionChk
        {
            get => _IsOverseaOptionChk;
            set
            {
                if (_IsOverseaOptionChk != value)
                {
                    _IsOverseaOptionChk = value;
                    OnPropertyChanged("IsOverseaOptionChk");
                }
            }
        }
        private bool _IsJapanKoreaChk;
        public bool IsJapanKoreaChk
        {
            get => _IsJapanKoreaChk;
            set
            {
                if (_IsJapanKoreaChk != value)
                {
                    _IsJapanKoreaChk = value;
                    OnPropertyChanged("IsJapanKoreaChk");
                }
            }
        }
        private bool _IsSoutheastAsiaChk;
        public bool IsSoutheastAsiaChk
        {
            get => _IsSoutheastAsiaChk;
            set
            {
                if (_IsSoutheastAsiaChk != value)
                {
                    _IsSoutheastAsiaChk = value;
                    OnPropertyChanged("IsSoutheastAsiaChk");
                }
            }
        }
        private bool _IsAustraliaChk;
        public bool IsAustraliaChk
        {
            get => _IsAustraliaChk;
            set
            {
                if (_IsAustraliaChk != value)
                {
                    _IsAustraliaChk = value;
                    OnPropertyChanged("IsAustraliaChk");
                }
            }
        }
        private bool _IsEuropeChk;
        public bool IsEuropeChk
        {
            get => _IsEuropeChk;
            set
            {
                if (_IsEuropeChk != value)
                {
                    _IsEuropeChk = value;
                    OnPropertyChanged("IsEuropeChk");
                }
            }
        }
        private bool _IsNicheOtherChk;
        public bool IsNicheOtherChk
        {
            get => _IsNicheOtherChk;
            set
            {
                if (_IsNicheOtherChk != value)
                {
                    _IsNicheOtherChk = value;
                    OnPropertyChanged("IsNicheOtherChk");
                }
            }
        }
        private bool _IsCanChooseASubAccount;
        /// <summary>
        /// 下单时允许切换子账户
        /// </summary>
        public bool IsCanChooseASubAccount
        {
            get => _IsCanChooseASubAccount;
            set
            {
                if (_IsCanChooseASubAccount != value)
                {
                    _IsCanChooseASubAccount = value;
                    OnPropertyChanged("IsCanChooseASubAccount");
                }
            }
        }


        private bool _IsMultiVarietyArbitrageSecondaryConfirm;
        /// <summary>
        /// 组合策略多账户是否二次弹确认框
        /// </summary>
        public bool IsMultiVarietyArbitrageSecondaryConfirm
        {
            get => _IsMultiVarietyArbitrageSecondaryConfirm;
            set
            {
                if (_IsMultiVarietyArbitrageSecondaryConfirm != value)
                {
                    _IsMultiVarietyArbitrageSecondaryConfirm = value;
                    OnPropertyChanged("IsMultiVarietyArbitrageSecondaryConfirm");
                }
            }
        }

        private bool _IsDisplayAlgorithmParametersInMultipleColumns;
        /// <summary>
        /// 当算法参数超过多少时, 以多列的形式进行展示
        /// </summary>
        public bool IsDisplayAlgorithmParametersInMultipleColumns
        {
            get => _IsDisplayAlgorithmParametersInMultipleColumns;
            set
            {
                if (_IsDisplayAlgorithmParametersInMultipleColumns != value)
                {
                    _IsDisplayAlgorithmParametersInMultipleColumns = value;
                    OnPropertyChanged("IsDisplayAlgorithmParametersInMultipleColumns");
                }
            }
        }
        /// <summary>
        /// Has no backing field: it reads and writes the shared MarketDisplaySettings instance. The
        /// constructor's assignment and every toggle therefore change that shared state at once,
        /// before Save runs, and Cancel does not undo them.
        /// </summary>
        public bool IsDisplayTheMarketUpdateTime
        {
            get
            {
                return MarketDisplaySettings.Instance.IsDisplayMarketUpdateTime;
            }
            set
            {
                if (MarketDisplaySettings.Instance.IsDisplayMarketUpdateTime != value)
                {
                    MarketDisplaySettings.Instance.IsDisplayMarketUpdateTime = value;
                    OnPropertyChanged("IsDisplayTheMarketUpdateTime");
                }
            }
        }

        /// <summary>
        /// These visibility flags are computed on every read by scanning the sub-account types.
        /// FirstOrDefault(...) != null is true when any type matches. The Hong Kong and US checks
        /// use the same predicate, so they always give the same answer.
        /// </summary>
        public bool IsShowHKStockChk => WHelper.GetSubAcctTypes()
                                               .FirstOrDefault(x => CATSBizBase.IsEQDAcct(x) || CATSBizBase.IsCSICRAcct(x)) != null;
        public bool IsShowUSStockChk => WHelper.GetSubAcctTypes()
                                               .FirstOrDefault(x => CATSBizBase.IsEQDAcct(x) || CATSBizBase.IsCSICRAcct(x)) != null;
        public bool IsShowOverseaFutureChk => WHelper.GetSubAcctTypes()
                                                   .FirstOrDefault(x => WHelper.IsOverseaFutureAcct(x) || CATSBizBase.IsEQDAcct(x)) != null;
        public bool IsShowOverseaOptionChk => WHelper.GetSubAcctTypes()
                                                   .FirstOrDefault(x => WHelper.IsOverseaFutureAcct(x) || CATSBizBase.IsGFixEQDAcct(x)) != null;
        public bool IsShowNicheMarketChk => WHelper.GetSubAcctTypes()
                                                   .FirstOrDefault(x => CATSBizBase.IsGFixEQDAcct(x) || CATSBizBase.IsCSICRAcct(x)) != null;

        /// <summary>
        /// True only when the account information reports a debug version. It controls whether the
        /// sub-account option is offered.
        /// </summary>
        public bool IsShowYouCanChooseASubAccountWhenPlacingAnOrder => CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();

        /// <summary>
        /// The getter reads local configuration on every call. When the key is missing or blank, it
        /// stores "False" there, so merely reading the property creates the entry. Stored text is
        /// converted with ToBoolean. The setter writes bool.ToString(), which is "True" or "False",
        /// and changes configuration at once rather than waiting for Save.
        /// </summary>
        private bool _IsWindowPositionMemoryFeatureEnable;
        /// <summary>
        /// 窗口位置记忆功能：Default:false
        /// </summary>
        public bool IsWindowPositionMemoryFeatureEnable
        {
            get
            {
                //配置项是否存在
                var key = SettingConst.GUI_Feature_WindowPositionMemory;
                var isExistCfg = WHelper.GetConfigByKey(key);
                if (!string.IsNullOrWhiteSpace(isExistCfg))
                {
                    _IsWindowPositionMemoryFeatureEnable = isExistCfg.ToBoolean();
                }
                else
                {
                    _IsWindowPositionMemoryFeatureEnable = false;
                    WHelper.ModifyConfiguration(key, _IsWindowPositionMemoryFeatureEnable.ToString());
                }
                return _IsWindowPositionMemoryFeatureEnable;
            }
            set
            {
                if (_IsWindowPositionMemoryFeatureEnable != value)
                {
                    _IsWindowPositionMemoryFeatureEnable = value;
                    WHelper.ModifyConfiguration(SettingConst.GUI_Feature_WindowPositionMemory, _IsWindowPositionMemoryFeatureEnable.ToString());
                    OnPropertyChanged("IsWindowPositionMemoryFeatureEnable");
                }
            }
        }

        /// <summary>
        /// Becomes true only when Save finishes writing. Nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool isOk = false;

        /// <summary>
        /// Order matters. The font setting is copied from system parameters into configuration
        /// before GetFontIndex reads it. Every Load... call runs before SyncAutoExportExParam, so
        /// the static snapshot receives the loaded values and not the field defaults.
        /// </summary>
        public BasicSettingViewModel()
        {

            // 系统管理员账户
            IsIsManager = CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager;

            //系统参数向配置文件同步
            SyncFontSettingToConfig();

            // The backing fields are set directly, bypassing the setters, so construction neither
            // rewrites configuration nor reapplies the font or theme. Any index other than "2"
            // selects the classic font, including a missing key, which GetFontIndex reports as
            // "1".
            if (GetFontIndex() == "2")
            {
                _SelectedFont = _FontModern;
            }
            else
            {
                _SelectedFont = _FontClassic;
            }
            _lastFont = _SelectedFont;

            // The theme follows the same rule: only "2" means light, and every other index, a
            // missing one included, means dark.
            if (GetThemeIndex() == "2")
            {
                _SelectedTheme = _LightTheme;
            }
            else
            {
                _SelectedTheme = _DarkTheme;
            }

            // 自动导出设置
            LoadAutoExportParam();

            // DBF自动导出设置
            LoadDBFAutoExportParam();

            // 指令自动导出设置
            LoadAutoInstructionExportParam();


            LoadTradeLimitParam();

            LoadConfirmMaxTradeCheckParam();

            LoadRejectMaxTradeCheckParam();

            LoadCommodityCustomCheck();

            IsConfirmBeforeTrade = ConfirmBeforeTrade();

            IsConfirmBeforeOrderCancel = ConfirmBeforeTradeCancel();

            IsTradePanelTabTradeSide = TradePanelTabTradeSide();

            DefaultFillPrice = TradeDefaultFillPrice();

            FillPriceList = new List<string>() {
                _DefaultFillPrice_Zjcj,
                _DefaultFillPrice_Ztjg,
                _DefaultFillPrice_Dtjg,
            };

            IsBusyLogDisable = BusyLogDisable();

            CommodityLoadingMode = GetCommodityLoadingMode();

            IsOrderUpdatePlaySound = OrderUpdatePlaySound();

            IsVoiceBroadcastCompleteStatus = GetIsVoiceBroadcastCompleteStatus();

            IsShowOptIdFilter = GetShowOptIdFilter();

            // Captured near the end of construction so that Cancel can restore the language that
            // was active when the screen opened.
            _lastLang = LocalizationHelper.Singleton.Lang;

            // Publishes the freshly loaded export settings to the static snapshot, so the static
            // getters reflect the stored configuration once any instance has been built.
            SyncAutoExportExParam();

            IsDisplayAcctDetails = DisplayAcctDetails();

            IsClosedLogScroll = ClosedLogScroll();

            IsDisplayAcctRemark = DisplayAcctRemark();

            IsNotShowOrderInfo = NotShowOrderInfo();

            WarnOrderCountPercent = GetWarnOrderCountPercent();

            IsCanChooseASubAccount = GetChooseASubAccountWhenPlacingAnOrderCheck();

            IsSupportStockAcct = IsTradeSupportStockAcct();

            // Only "1" turns the option on. A missing key returns the empty default, which
            // compares unequal to "1" and so gives false.
            var eQDIsSupportExpotAvaAmount = GetParam(SettingConst.EQD_IsSupportExpotAvaAmount, String.Empty);

            IsOutPutEQDAvaAmount = eQDIsSupportExpotAvaAmount == "1" ? true : false;

            IsMultiVarietyArbitrageSecondaryConfirm = GetMultiVarietyArbitrageSecondaryConfirmCheck();

            IsDisplayAlgorithmParametersInMultipleColumns = GetDisplayAlgorithmParametersInMultipleColumns();

            // Runs through the property setter and so writes straight into the shared
            // MarketDisplaySettings instance.
            IsDisplayTheMarketUpdateTime = GetDisplayTheMarketUpdateTime();
        }

        /// <summary>
        /// Copies the instance's export settings into the static ...Ex fields. Each group is copied
        /// under its own lock, so a reader of one group never sees its enable flag, directory and
        /// interval half updated. The enable flags come from the derived Is...Enabled properties.
        /// The method runs in the constructor and after a successful Save, so unsaved edits never
        /// reach the snapshot.
        /// </summary>
        private void SyncAutoExportExParam()
        {
            lock (_SyncCSVAutoExportParam)
            {
                _IsAutoExportEnabledEx = IsAutoExportEnabled;
                _AutoExportDirectoryEx = AutoExportDirectory;
                _AutoExportIntervalMinEx = AutoExportIntervalMin;
            }
            lock (_SyncDBFAutoExportParam)
            {
                _IsDBFAutoExportEnabledEx = IsDBFAutoExportEnabled;
                _DBFAutoExportDirectoryEx = DBFAutoExportDirectory;
                _DBFAutoExportIntervalMillisecondEx = DBFAutoExportIntervalMillisecond;


                _DBFSelectedOutputAllCreditFundFieldStatusEx = DBFSelectedOutputAllCreditFundFieldStatus;
                _DBFSelectedOutputAllEqdFundFieldStatusEx = DBFSelectedOutputAllEqdFieldStatus;
            }
            lock (_SyncCSVAutoExportInstructionParam)
            {
                _IsAutoExportInstructionEnabledEx = IsAutoInstructionExportEnabled;
                _AutoExportInstructionDirectoryEx = AutoInstructionExportDirectory;
                _AutoExportInstructionIntervalMinEx = AutoInstructionExportIntervalMin;
            }
        }

        /// <summary>
        /// Restores the language and font captured at construction. The font is assigned through
        /// its setter, so a changed font is written back to configuration and system parameters and
        /// reapplied. Other edits are never persisted because nothing here saves them. The theme
        /// change and the market-update-time option were applied when set and stay in effect.
        /// </summary>
        internal void Cancel()
        {
            LocalizationHelper.Singleton.Lang = this._lastLang;
            SelectedFont = _lastFont;
        }

        /// <summary>
        /// Returns the resource key for a known code and the input unchanged otherwise. For
        /// example, "2" gives "Res_UpLimitPrice", while "9", an empty string or null come back
        /// exactly as passed in.
        /// </summary>
        public static string FillPriceToCn(string fillPrice)
        {
            if (!String.IsNullOrEmpty(fillPrice)
                && _FillPriceMap.ContainsKey(fillPrice))
            {
                return _FillPriceMap[fillPrice];
            }
            return fillPrice;
        }

        /// <summary>
        /// Each static getter reads one snapshot field under its group's lock. Until some instance
        /// runs SyncAutoExportExParam, they return the initial field values: disabled, an empty
        /// directory, and an interval of 1 minute (1000 for DBF).
        /// </summary>
        public static bool GetIsAutoExportEnabled()
        {
            lock (_SyncCSVAutoExportParam)
            {
                return _IsAutoExportEnabledEx;
            }
        }

        public static bool GetIsAutoExportInstructionEnabled()
        {
            lock (_SyncCSVAutoExportInstructionParam)
            {
                return _IsAutoExportInstructionEnabledEx;
            }
        }

        public static string GetAutoExportDirectory()
        {
            lock (_SyncCSVAutoExportParam)
            {
                return _AutoExportDirectoryEx;
            }
        }

        public static string GetAutoExportInstructionDirectory()
        {
            lock (_SyncCSVAutoExportInstructionParam)
            {
                return _AutoExportInstructionDirectoryEx;
            }
        }

        public static int GetAutoExportIntervalMin()
        {
            lock (_SyncCSVAutoExportParam)
            {
                return _AutoExportIntervalMinEx;
            }
        }


        public static int GetAutoExportInstructionIntervalMin()
        {
            lock (_SyncCSVAutoExportInstructionParam)
            {
                return _AutoExportInstructionIntervalMinEx;
            }
        }

        public static bool GetIsDBFAutoExportEnabled()
        {
            lock (_SyncDBFAutoExportParam)
            {
                return _IsDBFAutoExportEnabledEx;
            }
        }

        public static string GetDBFAutoExportDirectory()
        {
            lock (_SyncDBFAutoExportParam)
            {
                return _DBFAutoExportDirectoryEx;
            }
        }

        /// <summary>
        /// The DBF interval is in milliseconds, unlike the minute-based CSV and instruction
        /// intervals.
        /// </summary>
        public static int GetDBFAutoExportInterval()
        {
            lock (_SyncDBFAutoExportParam)
            {
                return _DBFAutoExportIntervalMillisecondEx;
            }
        }

        public static bool GetDBFSelectedOutputAllCreditFundFieldStatus()
        {
            lock (_SyncDBFAutoExportParam)
            {
                return _DBFSelectedOutputAllCreditFundFieldStatusEx;
            }
        }


        public static bool GetDBFSelectedOutputAllEqdFundFieldStatus()
        {
            lock (_SyncDBFAutoExportParam)
            {
                return _DBFSelectedOutputAllEqdFundFieldStatusEx;
            }
        }

        #region editIndex

        /// <summary>
        /// Reads local configuration and treats null or empty as "1". Any other text is returned as
        /// stored, and callers test only for "2", so an unexpected index behaves like "1".
        /// </summary>
        private static string GetFontIndex()
        {
            string index = WHelper.GetConfigByKey(SettingConst.GUI_Font_Index);
            if (string.IsNullOrEmpty(index))
            {
                return "1";
            }
            return index;
        }

        private static string GetThemeIndex()
        {
            string index = WHelper.GetConfigByKey(SettingConst.GUI_Theme_Index);
            if (string.IsNullOrEmpty(index))
            {
                return "1";
            }
            return index;
        }
        #endregion
        #region GetGlobalParam
        /// <summary>
        /// Looks the key up in the shared system-parameter dictionary and returns defaultValue only
        /// when the key is absent. A key that exists with an empty value returns that empty value,
        /// not the default.
        /// </summary>
        private static string GetParam(string key,
            string defaultValue = "")
        {
            ConcurrentDictionary<string, string> param = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!param.ContainsKey(key))
            {
                return defaultValue;
            }
            return param[key];
        }
        /// <summary>
        /// Reports only whether the key is present and ignores its value. The loaders use it to
        /// tell a stored setting apart from a default.
        /// </summary>
        private static bool ExistParam(string key)
        {
            ConcurrentDictionary<string, string> param = GlobalHelper.GetInstance().GlobalSystemParam;
            return param.ContainsKey(key);
        }
        #endregion

        #region MarkIsSetExportParamInSystem
        /// <summary>
        /// True when the system parameters hold an export directory of that kind. The CSV and DBF
        /// checks feed the loaders' fallback and the UseReg marker written on save.
        /// </summary>
        private static bool IsSetExportParamCSVInSystem()
        {
            return ExistParam(SettingConst.AutoTask_Export_Directory);
        }
        private static bool IsSetExportParamDBFInSystem()
        {
            return ExistParam(SettingConst.AutoTask_DBFExport_Directory);
        }

        private static bool IsSetExportInstructionParamCSVInSystem()
        {
            return ExistParam(SettingConst.AutoTask_InstructionExport_Directory);
        }
        #endregion

        #region SyncFontSettingToConfig
        /// <summary>
        /// Copies the font index from system parameters into local configuration, using "1" when
        /// the parameter is absent. After this call, GetFontIndex reflects the system-parameter
        /// value.
        /// </summary>
        public static void SyncFontSettingToConfig()
        {
            var index = GetParam(SettingConst.GUI_Font_Index, "1");

            WHelper.ModifyConfiguration(SettingConst.GUI_Font_Index, index);
        }
        #endregion
        #region UpdateWindowFontFamily
        /// <summary>
        /// Points the _WindowFontFamily application resource at _WindowFontFamily2 when the index
        /// is "2" and at _WindowFontFamily1 otherwise. It must be called after the index has been
        /// written to configuration.
        /// </summary>
        public static void UpdateWindowFontFamily()
        {
            if (GetFontIndex() == "2")
            {
                Application.Current.Resources["_WindowFontFamily"] = Application.Current.Resources["_WindowFontFamily2"];
            }
            else
            {
                Application.Current.Resources["_WindowFontFamily"] = Application.Current.Resources["_WindowFontFamily1"];
            }
        }
        #endregion
        #region UpdateTheme
        /// <summary>
        /// Runs the light or dark command of ThemeManager.Current, based on the configured index,
        /// passing a null parameter.
        /// </summary>
        public static void UpdateTheme()
        {
            if (GetThemeIndex() == "2")
            {
                ThemeManager.Current.LightThemeCommand.Execute(null);
            }
            else
            {
                ThemeManager.Current.DarkThemeCommand.Execute(null);
            }
        }
        #endregion

        /// <summary>
        /// These readers share one rule: they return true only when the stored text is exactly "1".
        /// The second argument matters only when the key is absent. The two confirmation readers
        /// therefore default to on, and the others default to off.
        /// </summary>
        public static bool ConfirmBeforeTradeCancel()
        {
            return GetParam(SettingConst.GUI_ConfirmBeforeOrderCancel_Check,
                "1") == "1";
        }
        public static bool ConfirmBeforeTrade()
        {
            return GetParam(SettingConst.GUI_ConfirmBeforeTrade_Check,
                "1") == "1";
        }
        public static bool TradePanelTabTradeSide()
        {
            return GetParam(SettingConst.GUI_TradePanelTabTradeSide_Check,
                "0") == "1";
        }

        /// <summary>
        /// Limit flags default to off. The matching threshold getters return the raw text, which is
        /// empty when the key is absent; Save decides whether that text is valid.
        /// </summary>
        public static bool TradeQuantityLimite()
        {
            return GetParam(SettingConst.Trade_QuantityLimit_EnableStatus,
                "0") == "1";
        }

        public static string GetTradeLimiteQuantity()
        {
            return GetParam(SettingConst.Trade_QuantityLimit_Quantity);
        }

        public static bool TradeAmountLimite()
        {
            return GetParam(SettingConst.Trade_AmountLimit_EnableStatus,
                "0") == "1";
        }

        public static string GetTradeLimiteAmount()
        {
            return GetParam(SettingConst.Trade_AmountLimit_Amount);
        }

        /// <summary>
        /// Returns "1" when the key is absent. Any stored text is returned as is, even a code not
        /// found in _FillPriceMap.
        /// </summary>
        public static string TradeDefaultFillPrice()
        {
            return GetParam(SettingConst.Trade_DefaultFillPrice,
                _DefaultFillPrice_Zjcj);
        }

        /// <summary>
        /// No default is passed, so a missing key returns an empty string, which compares unequal
        /// to "1"; these options therefore default to off.
        /// </summary>
        public static bool BusyLogDisable()
        {
            return GetParam(SettingConst.BusyLog_Output_Disable) == "1";
        }

        public static bool DisplayAcctDetails()
        {
            return GetParam(SettingConst.Display_Acct_Details) == "1";
        }
        public static bool DisplayAcctRemark()
        {
            return GetParam(SettingConst.Display_Acct_Remark) == "1";
        }
        public static bool NotShowOrderInfo()
        {
            return GetParam(SettingConst.Not_Show_Order_Info) == "1";
        }

        public static bool ClosedLogScroll()
        {
            return GetParam(SettingConst.Closed_Log_Scroll) == "1";
        }
        public static bool IsTradeSupportStockAcct()
        {
            return GetParam(SettingConst.Trade_IsSupportStockAcct) == "1";
        }
        public static double GetWarnOrderCountPercent()
        {
            double percent = GetParam(SettingConst.Trade_WarnCount_Percent, "60").ToDouble(-1);
            if (percent < 60)
            {
                percent = 60;
            }
            return percent;
        }
        public static bool ConfirmMaxQuantityBeforeTradeCheck()
        {
            return GetParam(SettingConst.Trade_ConfirmMaxQuantityBeforeTrade_EnableStatus,
                "0") == "1";
        }

        public static string GetConfirmBeforeTradeMaxQuantity()
        {
            return GetParam(SettingConst.Trade_ConfirmMaxQuantityBeforeTrade_Quantity);
        }

        public static bool ConfirmMaxAmountBeforeTradeCheck()
        {
            return GetParam(SettingConst.Trade_ConfirmMaxAmountBeforeTrade_EnableStatus,
                "0") == "1";
        }

        public static string GetConfirmBeforeTradeMaxAmount()
        {
            return GetParam(SettingConst.Trade_ConfirmMaxAmountBeforeTrade_Amount);
        }

        public static bool RejectMaxQuantityBeforeTradeCheck()
        {
            return GetParam(SettingConst.Trade_RejectMaxQuantityBeforeTrade_EnableStatus,
                "0") == "1";
        }

        public static string GetRejectBeforeTradeMaxQuantity()
        {
            return GetParam(SettingConst.Trade_RejectMaxQuantityBeforeTrade_Quantity);
        }

        public static bool RejectMaxAmountBeforeTradeCheck()
        {
            return GetParam(SettingConst.Trade_RejectMaxAmountBeforeTrade_EnableStatus,
                "0") == "1";
        }

        public static string GetRejectBeforeTradeMaxAmount()
        {
            return GetParam(SettingConst.Trade_RejectMaxAmountBeforeTrade_Amount);
        }

        /// <summary>
        /// Accepts only "0" and "1". An absent key, "2" or any other text yields "1", so
        /// CommodityLoadingMode_Other never comes back from this reader.
        /// </summary>
        public static string GetCommodityLoadingMode()
        {
            string mode = GetParam(SettingConst.GUI_CommodityLoadingMode,
                CommodityLoadingMode_Simple);
            if (mode != CommodityLoadingMode_Full && mode != CommodityLoadingMode_Simple)
            {
                mode = CommodityLoadingMode_Simple;
            }
            return mode;
        }

        public static bool OrderUpdatePlaySound()
        {
            return GetParam(SettingConst.GUI_OrderUpdatePlaySound, "") == "1";
        }

        public static bool GetShowOptIdFilter()
        {
            return GetParam(SettingConst.GUI_OrderUpdate_ShowOptIdFilter, "0") == "1";
        }

        public static bool GetIsVoiceBroadcastCompleteStatus()
        {
            return GetParam(SettingConst.GUI_IsVoiceBroadcastCompleteStatus, "") == "1";
        }

        public static bool GetCommodityLoadBondCheck()
        {
            return GetParam(SettingConst.GUI_CommodityLoadingIsBondChk,
                "0") == "1";
        }
        public static bool GetCommodityOverseaFutureCheck()
        {
            return GetParam(SettingConst.GUI_CommodityLoadingIsOverseaFutureChk,
                "0") == "1";
        }
        public static bool GetCommodityHKStockCheck()
        {
            return GetParam(SettingConst.GUI_CommodityLoadingIsHKStockChk,
                "0") == "1";
        }
        public static bool GetCommodityUSStockCheck()
        {
            return GetParam(SettingConst.GUI_CommodityLoadingIsUSStockChk,
                "0") == "1";
        }
        public static bool GetCommodityOverseaOptionCheck()
        {
            return GetParam(SettingConst.GUI_CommodityLoadingIsOverseaOptionChk,
                "0") == "1";
        }
        /// <summary>
        /// 小众市场
        /// </summary>
        /// <returns></returns>
        public static bool GetCommodityNicheMarketCheck()
        {
            return GetParam(SettingConst.GUI_CommodityLoadingIsNicheMarketChk, "0") == "1";
        }
        /// <summary>
        /// 日韩市场
        /// </summary>
        /// <returns></returns>
        public static bool GetCommodityJapanKoreaCheck()
        {
            return GetParam(SettingConst.GUI_CommodityLoadingIsJapanKoreaChk, "0") == "1";
        }
        /// <summary>
        /// 东南亚市场
        /// </summary>
        /// <returns></returns>
        public static bool GetCommoditySoutheastAsiaCheck()
        {
            return GetParam(SettingConst.GUI_CommodityLoadingIsSoutheastAsiaChk, "0") == "1";
        }
        /// <summary>
        /// 澳洲市场
        /// </summary>
        /// <returns></returns>
        public static bool GetCommodityAustraliaCheck()
        {
            return GetParam(SettingConst.GUI_CommodityLoadingIsAustraliaChk, "0") == "1";
        }
        /// <summary>
        /// 欧洲市场
        /// </summary>
        /// <returns></returns>
        public static bool GetCommodityEuropeCheck()
        {
            return GetParam(SettingConst.GUI_CommodityLoadingIsEuropeChk, "0") == "1";
        }
        /// <summary>
        /// 其他市场
        /// </summary>
        /// <returns></returns>
        public static bool GetCommodityNicheOtherCheck()
        {
            return GetParam(SettingConst.GUI_CommodityLoadingIsNicheOtherChk, "0") == "1";
        }
        /// <summary>
        /// 下单时允许切换子账户
        /// </summary>
        /// <returns></returns>
        public static bool GetChooseASubAccountWhenPlacingAnOrderCheck()
        {
            return GetParam(SettingConst.GUI_Trade_ChooseASubAccountWhenPlacingAnOrder_Check, "0") == "1";
        }

        /// <summary>
        /// 组合策略多账户是否二次弹确认框
        /// </summary>
        /// <returns></returns>
        public static bool GetMultiVarietyArbitrageSecondaryConfirmCheck()
        {
            return GetParam(SettingConst.GUI_Strategy_MultiVarietyArbitrageSecondaryConfirm_Check, "0") == "1";
        }

        /// <summary>
        /// 当算法参数超过多少时, 以多列的形式进行展示，默认False
        /// </summary>
        /// <returns></returns>
        public static bool GetDisplayAlgorithmParametersInMultipleColumns()
        {
            return GetParam(SettingConst.GUI_Strategy_DisplayAlgorithmParametersInMultipleColumns_Check, "0") == "1";
        }

        /// <summary>
        /// 是否展示行情最后更新时间, 默认False
        /// </summary>
        /// <returns></returns>
        public static bool GetDisplayTheMarketUpdateTime()
        {
            return GetParam(SettingConst.GUI_Strategy_DisplayTheMarketUpdateTime_Check, "0") == "1";
        }

        /// <summary>
        /// Builds one CommodityParam filter for each enabled market, in a fixed order, reading the
        /// system parameters rather than an instance's unsaved checkboxes. For example, with only
        /// the bond and Hong Kong keys set to "1", the list holds two entries, the bond entry
        /// first. With no market enabled it returns an empty list.
        /// </summary>
        public static List<CommodityParam> GetCommodityCustomerParams()
        {
            List<CommodityParam> list = new List<CommodityParam>();
            if (GetCommodityLoadBondCheck())
            {
                list.Add(new CommodityParam()
                {
                    commodityType = "03",
                    commoditySubType = "",
                    exchange = "SZ,SH",
                    flag = "11"
                });
            }
            if (GetCommodityOverseaFutureCheck())
            {
                list.Add(new CommodityParam()
                {
                    commodityType = "06",
                    commoditySubType = "",
                    exchange = "CZCE,DCE,GFEX,INE,SHFE,CFFEX",
                    flag = "00"
                });
            }
            if (GetCommodityHKStockCheck())
            {
                list.Add(new CommodityParam()
                {
                    commodityType = "01,02,04",
                    commoditySubType = "",
                    exchange = "HK",
                    flag = "11"
                });
            }
            if (GetCommodityUSStockCheck())
            {
                list.Add(new CommodityParam()
                {
                    commodityType = "01",
                    commoditySubType = "",
                    exchange = "US",
                    flag = "11"
                });
            }
            if (GetCommodityOverseaOptionCheck())
            {
                list.Add(new CommodityParam()
                {
                    commodityType = "0O",
                    commoditySubType = "",
                    exchange = "CZCE,DCE,GFEX,INE,SHFE,CFFEX,SH,SZ",
                    flag = "00"
                });
            }
            if (GetCommodityJapanKoreaCheck())
            {
                list.Add(new CommodityParam()
                {
                    commodityType = "01,04",
                    commoditySubType = "",
                    exchange = "T,KO,KS",
                    flag = "11"
                });
            }
            if (GetCommoditySoutheastAsiaCheck())
            {
                list.Add(new CommodityParam()
                {
                    commodityType = "01,04",
                    commoditySubType = "",
                    exchange = "HM,SI",
                    flag = "11"
                });
            }
            if (GetCommodityAustraliaCheck())
            {
                list.Add(new CommodityParam()
                {
                    commodityType = "01,04",
                    commoditySubType = "",
                    exchange = "AX",
                    flag = "11"
                });
            }
            if (GetCommodityEuropeCheck())
            {
                list.Add(new CommodityParam()
                {
                    commodityType = "01,04",
                    commoditySubType = "",
                    exchange = "PA,L,AS,S,CO,DE,TO",
                    flag = "11"
                });
            }
            // The combined niche flag adds one broad entry only when none of the five regional
            // keys has been stored. SaveSettingParam writes all five keys on every save. Once they
            // are present in the system parameters, this branch no longer applies and the regional
            // entries above take its place.
            if (GetCommodityNicheMarketCheck()
                && !ExistParam(SettingConst.GUI_CommodityLoadingIsJapanKoreaChk) //兼容最初解决方案-小众市场不区分市场的情况
                && !ExistParam(SettingConst.GUI_CommodityLoadingIsSoutheastAsiaChk)
                && !ExistParam(SettingConst.GUI_CommodityLoadingIsAustraliaChk)
                && !ExistParam(SettingConst.GUI_CommodityLoadingIsEuropeChk)
                && !ExistParam(SettingConst.GUI_CommodityLoadingIsNicheOtherChk))
            {
                list.Add(new CommodityParam()
                {
                    commodityType = "01,04",
                    commoditySubType = "",
                    exchange = "SH,SZ,BJ,HK,HKSZ,HKSH,US",
                    flag = "00"
                });
            }

            return list;
        }


        /// <summary>
        /// Created lazily on first access and cached. The Windows Forms folder dialog is disposed
        /// after use. The bound directory changes only on OK with a non-blank path. Nothing is
        /// persisted until Save, which writes the CSV folder only while CSV export is enabled.
        /// </summary>
        private ICommand _AutoExportDirectorySelectCommand;

        public ICommand AutoExportDirectorySelectCommand
        {
            get
            {
                if (_AutoExportDirectorySelectCommand == null)
                {
                    _AutoExportDirectorySelectCommand = new RelayCommand(
                        param =>
                        {
                            using (System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog())
                            {
                                if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK
                                    && !string.IsNullOrWhiteSpace(folderBrowser.SelectedPath))
                                {
                                    AutoExportDirectory = folderBrowser.SelectedPath;
                                }
                            }
                        }
                    );
                }
                return _AutoExportDirectorySelectCommand;
            }
        }

        //自动导出指令文件夹选择: AutoExportInstructionDirectorySelectCommand
        private ICommand _AutoExportInstructionDirectorySelectCommand;

        /// <summary>
        /// Same pattern for the instruction export folder. Its path is kept only in local
        /// configuration and is written by SaveSettingParam only while instruction export is
        /// enabled.
        /// </summary>
        public ICommand AutoExportInstructionDirectorySelectCommand
        {
            get
            {
                if (_AutoExportInstructionDirectorySelectCommand == null)
                {
                    _AutoExportInstructionDirectorySelectCommand = new RelayCommand(
                        param =>
                        {
                            using (System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog())
                            {
                                if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK
                                    && !string.IsNullOrWhiteSpace(folderBrowser.SelectedPath))
                                {
                                    AutoInstructionExportDirectory = folderBrowser.SelectedPath;
                                }
                            }
                        }
                    );
                }
                return _AutoExportInstructionDirectorySelectCommand;
            }
        }
        private ICommand _DBFAutoExportDirectorySelectCommand;

        /// <summary>
        /// DBF folder selection works the same way. SaveSettingParam writes the folder to
        /// configuration only while DBF export is enabled.
        /// </summary>
        public ICommand DBFAutoExportDirectorySelectCommand
        {
            get
            {
                if (_DBFAutoExportDirectorySelectCommand == null)
                {
                    _DBFAutoExportDirectorySelectCommand = new RelayCommand(
                        param =>
                        {
                            using (System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog())
                            {
                                if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK
                                    && !string.IsNullOrWhiteSpace(folderBrowser.SelectedPath))
                                {
                                    DBFAutoExportDirectory = folderBrowser.SelectedPath;
                                }
                            }
                        }
                    );
                }
                return _DBFAutoExportDirectorySelectCommand;
            }
        }

        /// <summary>
        /// Re-entrancy guards. While one is true, both the check and the uncheck command it serves
        /// return at once. The first guard serves the credit-field command pair and the second the
        /// EQD-field pair, so reverting a box inside one command cannot start a prompt in its
        /// partner.
        /// </summary>
        bool DBFOutPutAllCreditFundFieldCheck
        { get; set; } = false;
        bool DBFOutPutAllEQDFundFieldCheck
        { get; set; } = false;

        private ICommand _DBFOutPutAllCreditFundFieldCheckCommand;
        /// <summary>
        /// 选中导出信用交易所有资产字段
        /// </summary>
        public ICommand DBFOutPutAllFundFieldCheckCommand
        {
            get
            {
                if (_DBFOutPutAllCreditFundFieldCheckCommand == null)
                {
                    _DBFOutPutAllCreditFundFieldCheckCommand = new RelayCommand(
                        param =>
                        {
                            if (DBFOutPutAllCreditFundFieldCheck) return;

                            try
                            {
                                CheckBox checkBox = param as CheckBox;

                                var result = MessageBoxUtils.WPFMessageBox.Show(
                                    messageBoxText: ResourcesHelper.GetResource("Res_AreYouSureToSwitchToTheNewVersionOfTheAssetOutputFormat"),
                                    caption: ResourcesHelper.GetResource("Res_Remind"),
                                    button: MessageBoxButton.YesNo);

                                if (result != MessageBoxResult.Yes)
                                {
                                    DBFOutPutAllCreditFundFieldCheck = true;
                                    checkBox.IsChecked = false;
                                    DBFOutPutAllCreditFundFieldCheck = false;
                                }
                                else
                                {
                                    DBFSelectedOutputAllCreditFundFieldStatus = true;
                                }
                            }
                            catch (Exception)
                            {

                            };
                        }
                    );
                }
                return _DBFOutPutAllCreditFundFieldCheckCommand;
            }
        }

        private ICommand _DBFOutPutAllFundFieldUnCheckCommand;
        public ICommand DBFOutPutAllFundFieldUnCheckCommand
        {
            get
            {
                if (_DBFOutPutAllFundFieldUnCheckCommand == null)
                {
                    _DBFOutPutAllFundFieldUnCheckCommand = new RelayCommand(
                        param =>
                        {

                            if (DBFOutPutAllCreditFundFieldCheck) return;

                            try
                            {
                                CheckBox checkBox = param as CheckBox;
                                // Prompts only when the box's Content is a string. Otherwise the
                                // command returns without asking and without changing any flag.
                                if (checkBox.Content == null || !(checkBox.Content is string))
                                {
                                    return;
                                }

                                var result = MessageBoxUtils.WPFMessageBox.Show(
                                    messageBoxText: ResourcesHelper.GetResource("Res_AreYouSureNotToSwitchToTheNewVersionOfTheAssetOutputFormat"),
                                    caption: ResourcesHelper.GetResource("Res_Remind"),
                                    button: MessageBoxButton.YesNo);

                                // On any answer other than Yes the box is checked again under the
                                // guard, leaving the status flag set. On Yes the flag is cleared.
                                if (result != MessageBoxResult.Yes)
                                {
                                    DBFOutPutAllCreditFundFieldCheck = true;
                                    checkBox.IsChecked = true;
                                    DBFOutPutAllCreditFundFieldCheck = false;
                                }
                                else
                                {
                                    DBFSelectedOutputAllCreditFundFieldStatus = false;
                                }
                            }
                            catch (Exception)
                            {

                            };
                        }
                    );
                }
                return _DBFOutPutAllFundFieldUnCheckCommand;
            }
        }

        private ICommand _DBFOutPutAllEqdFieldCheckCommand;
        /// <summary>
        /// Same confirm-or-revert pattern for the EQD all-field flag, with its own guard. The
        /// prompt is a literal text, not a resource lookup.
        /// </summary>
        public ICommand DBFOutPutAllEqdFieldCheckCommand
        {
            get
            {
                if (_DBFOutPutAllEqdFieldCheckCommand == null)
                {
                    _DBFOutPutAllEqdFieldCheckCommand = new RelayCommand(
                        param =>
                        {

                            if (DBFOutPutAllEQDFundFieldCheck) return;

                            try
                            {

                                CheckBox checkBox = param as CheckBox;

                                var result = MessageBoxUtils.WPFMessageBox.Show(
                                    messageBoxText: "确定切换到输出EQD资产信息所有字段格式吗？切换前请务必做好兼容性测试和验证。",
                                    caption: ResourcesHelper.GetResource("Res_Remind"),
                                    button: MessageBoxButton.YesNo);

                                if (result != MessageBoxResult.Yes)
                                {
                                    DBFOutPutAllEQDFundFieldCheck = true;
                                    checkBox.IsChecked = false;
                                    DBFOutPutAllEQDFundFieldCheck = false;

                                }
                                else
                                {
                                    DBFSelectedOutputAllEqdFieldStatus = true;
                                }
                            }
                            catch (Exception)
                            {

                            };
                        }
                    );
                }
                return _DBFOutPutAllEqdFieldCheckCommand;
            }
        }

        private ICommand _DBFOutPutAllEqdFieldUnCheckCommand;
        /// <summary>
        /// Reverses the EQD flag under the same rules as the credit uncheck command, including the
        /// check that Content is a string.
        /// </summary>
        public ICommand DBFOutPutAllEqdFieldUnCheckCommand
        {
            get
            {
                if (_DBFOutPutAllEqdFieldUnCheckCommand == null)
                {
                    _DBFOutPutAllEqdFieldUnCheckCommand = new RelayCommand(
                        param =>
                        {

                            if (DBFOutPutAllEQDFundFieldCheck) return;

                            try
                            {
                                CheckBox checkBox = param as CheckBox;
                                if (checkBox.Content == null || !(checkBox.Content is string))
                                {
                                    return;
                                }

                                var result = MessageBoxUtils.WPFMessageBox.Show(
                                    messageBoxText: "确定切换到旧版本EQD资产信息输出格式吗？切换前请务必做好兼容性测试和验证。",
                                    caption: ResourcesHelper.GetResource("Res_Remind"),
                                    button: MessageBoxButton.YesNo);

                                if (result != MessageBoxResult.Yes)
                                {

                                    DBFOutPutAllEQDFundFieldCheck = true;
                                    checkBox.IsChecked = true;
                                    DBFOutPutAllEQDFundFieldCheck = false;

                                }
                                else
                                {
                                    DBFSelectedOutputAllEqdFieldStatus = false;
                                }
                            }
                            catch (Exception)
                            {

                            };
                        }
                    );
                }
                return _DBFOutPutAllEqdFieldUnCheckCommand;
            }
        }

        private ICommand _FieldDescriptionCommand;

        /// <summary>
        /// Builds a relative path under doc: "DBF" followed by the resource text looked up for
        /// LocalizationHelper.Chs rather than the current language, so the file name is the same in
        /// every UI language. The path is resolved against the process's current working directory.
        /// </summary>
        public ICommand FieldDescriptionCommand
        {
            get
            {
                if (_FieldDescriptionCommand == null)
                {
                    _FieldDescriptionCommand = new RelayCommand(
                        param =>
                        {
                            OpenFile(@"doc\DBF" +  ResourcesHelper.GetResource("Res_DescriptionOfFieldsForAutomaticExportOfAssetInformation", LocalizationHelper.Chs) + @".docx");
                        }
                    );
                }
                return _FieldDescriptionCommand;
            }
        }

        /// <summary>
        /// Does nothing for an empty name or a file that does not exist. Otherwise it opens the
        /// file through the shell's associated application and shows any launch exception's message
        /// in an error box.
        /// </summary>
        private void OpenFile(string file)
        {
            if (String.IsNullOrEmpty(file))
            {
                return;
            }
            if (File.Exists(file))
            {
                try
                {
                    Process.Start(new ProcessStartInfo(file)
                    {
                        UseShellExecute = true
                    });
                }
                catch (Exception ex)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Static snapshot of the export settings, one lock per group, written by
        /// SyncAutoExportExParam and read by the static getters. The two DBF all-field output flags
        /// belong to the DBF group and are guarded by its lock.
        /// </summary>
        private readonly static object _SyncCSVAutoExportParam = new object();
        private static bool _IsAutoExportEnabledEx;
        private static string _AutoExportDirectoryEx = String.Empty;
        private static int _AutoExportIntervalMinEx = 1;

        private readonly static object _SyncDBFAutoExportParam = new object();
        private static bool _IsDBFAutoExportEnabledEx;
        private static string _DBFAutoExportDirectoryEx = String.Empty;
        private static int _DBFAutoExportIntervalMillisecondEx = 1000;

        private readonly static object _SyncCSVAutoExportInstructionParam = new object();
        private static bool _IsAutoExportInstructionEnabledEx;
        private static string _AutoExportInstructionDirectoryEx = String.Empty;
        private static int _AutoExportInstructionIntervalMinEx = 1;

        private static bool _DBFSelectedOutputAllCreditFundFieldStatusEx;

        private static bool _DBFSelectedOutputAllEqdFundFieldStatusEx;

        /// <summary>
        /// Finds the CSV directory in priority order: first the local configuration value; then the
        /// registry value under HKEY_CURRENT_USER, with the default folder used when that value is
        /// missing or blank. A registry result is copied into configuration, so later loads take
        /// the first path. Returns false only when configuration is blank and the subkey does not
        /// exist, or when a FormatException is raised while reading.
        /// </summary>
        private bool LoadCSVAutoExportParamFromReg()
        {
            var value = WHelper.GetConfigByKey(_AutoExportCSVDirKey);
            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(value))
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_CSVRegKey))
                {
                    if (key != null)
                    {
                        try
                        {
                            var reglogpath = key.GetValue(_AutoExportCSVDirKey, _DefaultAutoExportCSVDir);
                            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(reglogpath.ToString()))
                            {
                                AutoExportDirectory = _DefaultAutoExportCSVDir;
                            }
                            else
                            {
                                AutoExportDirectory = reglogpath.ToString();
                            }


                            WHelper.ModifyConfiguration(_AutoExportCSVDirKey, AutoExportDirectory);

                            return true;

                        }
                        catch (FormatException)
                        {
                            //Do Nothing
                        }
                    }
                }
            }
            else
            {
                AutoExportDirectory = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same priority order for the DBF directory, with its own registry subkey, value name and
        /// default folder.
        /// </summary>
        private bool LoadDBFAutoExportParamFromReg()
        {
            var value = WHelper.GetConfigByKey(_AutoExportDBFDirKey);
            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(value))
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_DBFRegKey))
                {
                    if (key != null)
                    {
                        try
                        {
                            var reglogpath = key.GetValue(_AutoExportDBFDirKey, _DefaultAutoExportDBFDir);
                            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(reglogpath.ToString()))
                            {
                                DBFAutoExportDirectory = _DefaultAutoExportDBFDir;
                            }
                            else
                            {
                                DBFAutoExportDirectory = reglogpath.ToString();
                            }


                            WHelper.ModifyConfiguration(_AutoExportDBFDirKey, DBFAutoExportDirectory);

                            return true;

                        }
                        catch (FormatException)
                        {
                            //Do Nothing
                        }
                    }
                }
            }
            else
            {
                DBFAutoExportDirectory = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The enable status maps "1" to the enable key and anything else to the disable key. An
        /// interval that is not an integer falls back to 1 minute.
        /// </summary>
        private void LoadAutoExportParam()
        {
            var exportEnableStatus = GetParam(SettingConst.AutoTask_Export_EnableStatus,
                "0");
            var exportIntervalMin = GetParam(SettingConst.AutoTask_Export_IntervalMin,
                "1");
            SelectedAutoExportStatus = exportEnableStatus == "1" ? _AutoExportEnable : _AutoExportDisable;
            if (ExtensionMethods.IsInt(exportIntervalMin))
            {
                AutoExportIntervalMin = int.Parse(exportIntervalMin);
            }
            else
            {
                AutoExportIntervalMin = 1;
            }

            // Runs when neither configuration nor the registry supplied a folder. If the system
            // parameters hold a directory and the UseReg marker has never been stored, that
            // directory is adopted and copied into configuration, and the marker "1" is saved so
            // this branch is not taken again. In every other case the default folder is used.
            if (!LoadCSVAutoExportParamFromReg())
            {
                if (!ExistParam(SettingConst.AutoTask_Export_CSVParamUseReg) && IsSetExportParamCSVInSystem())
                {
                    var filepath = GetParam(SettingConst.AutoTask_Export_Directory,
                        _DefaultAutoExportCSVDir);
                    AutoExportDirectory = filepath;

                    WHelper.ModifyConfiguration(_AutoExportCSVDirKey, ExistParam(SettingConst.AutoTask_Export_Directory)
                        ? filepath
                        : _DefaultAutoExportCSVDir);
                    var systemparams = new List<SystemParamValueField>();
                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_Export_CSVParamUseReg, "1");
                    WHelper.SaveSystemParamValueField(systemparams);
                }
                else
                {
                    AutoExportDirectory = _DefaultAutoExportCSVDir;
                }
            }

        }

        /// <summary>
        /// Reads the DBF enable flag and the two all-field output flags, each true only for "1",
        /// and the interval, which falls back to 1000 when absent or not an integer. It then
        /// resolves the directory the same way as the CSV loader.
        /// </summary>
        private void LoadDBFAutoExportParam()
        {
            var exportEnableStatus = GetParam(SettingConst.AutoTask_DBFExport_EnableStatus,
                "0");
            var exportDBFOutputAllCreditFundFieldStatusEx = GetParam(SettingConst.AutoTask_Export_DBFOutputAllCreditFundFieldStatus,
                "0");

            var exportDBFOutputAllEQDFundFieldStatusEx = GetParam(SettingConst.AutoTask_Export_DBFOutputAllEqdFundFieldStatus,
                "0");

            var intervalMillisecond = GetParam(SettingConst.AutoTask_DBFExport_IntervalMillisecond,
                "1000");
            DBFSelectedAutoExportStatus = exportEnableStatus == "1" ? _AutoExportEnable : _AutoExportDisable;
            DBFSelectedOutputAllCreditFundFieldStatus = exportDBFOutputAllCreditFundFieldStatusEx == "1" ? true : false;
            DBFSelectedOutputAllEqdFieldStatus = exportDBFOutputAllEQDFundFieldStatusEx == "1" ? true : false;

            if (ExtensionMethods.IsInt(intervalMillisecond))
            {

                DBFAutoExportIntervalMillisecond = int.Parse(intervalMillisecond);
            }
            else
            {
                DBFAutoExportIntervalMillisecond = 1000;
            }

            if (!LoadDBFAutoExportParamFromReg())
            {
                if (!ExistParam(SettingConst.AutoTask_Export_DBFParamUseReg) && IsSetExportParamDBFInSystem())
                {
                    var filepath = GetParam(SettingConst.AutoTask_DBFExport_Directory
                        , _DefaultAutoExportDBFDir);
                    DBFAutoExportDirectory = filepath;

                    WHelper.ModifyConfiguration(_AutoExportDBFDirKey, ExistParam(SettingConst.AutoTask_DBFExport_Directory)
                        ? filepath
                        : _DefaultAutoExportDBFDir);

                    var systemparams = new List<SystemParamValueField>();
                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_Export_DBFParamUseReg, "1");
                    WHelper.SaveSystemParamValueField(systemparams);
                }
                else
                {
                    DBFAutoExportDirectory = _DefaultAutoExportDBFDir;
                }
            }

        }

        /// <summary>
        /// The instruction folder comes only from local configuration. A blank or missing value
        /// selects the default folder, with no registry or system-parameter fallback.
        /// </summary>
        private void LoadAutoInstructionExportParam()
        {
            var exportEnableStatus = GetParam(SettingConst.AutoTask_InstructionExport_EnableStatus,
                "0");
            var exportIntervalMin = GetParam(SettingConst.AutoTask_InstructionExport_IntervalMin,
                "1");
            SelectedAutoInstructionExportStatus = exportEnableStatus == "1" ? _AutoExportEnable : _AutoExportDisable;
            if (ExtensionMethods.IsInt(exportIntervalMin))
            {
                AutoInstructionExportIntervalMin = int.Parse(exportIntervalMin);
            }
            else
            {
                AutoInstructionExportIntervalMin = 1;
            }

            var filepath = WHelper.GetConfigByKey(_AutoExporInstructionDirKey);
            if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(filepath))
            {
                AutoInstructionExportDirectory = filepath;
            }
            else
            {
                AutoInstructionExportDirectory = _DefaultAutoExportInstructionDir;
            }
        }

        private void LoadTradeLimitParam()
        {
            IsTradeQuantityLimite = TradeQuantityLimite();
            TradeLimiteQuantity = GetTradeLimiteQuantity();

            IsTradeAmountLimite = TradeAmountLimite();
            TradeLimiteAmount = GetTradeLimiteAmount();
        }

        private void LoadConfirmMaxTradeCheckParam()
        {
            IsConfirmMaxQuantityBeforeTrade = ConfirmMaxQuantityBeforeTradeCheck();
            ConfirmBeforeTradeMaxQuantity = GetConfirmBeforeTradeMaxQuantity();

            IsConfirmMaxAmountBeforeTrade = ConfirmMaxAmountBeforeTradeCheck();
            ConfirmBeforeTradeMaxAmount = GetConfirmBeforeTradeMaxAmount();
        }

        private void LoadRejectMaxTradeCheckParam()
        {
            IsRejectMaxQuantityBeforeTrade = RejectMaxQuantityBeforeTradeCheck();
            RejectBeforeTradeMaxQuantity = GetRejectBeforeTradeMaxQuantity();

            IsRejectMaxAmountBeforeTrade = RejectMaxAmountBeforeTradeCheck();
            RejectBeforeTradeMaxAmount = GetRejectBeforeTradeMaxAmount();
        }

        /// <summary>
        /// Loads each market box from its own key, then applies the combined niche flag. When that
        /// flag is on and none of the five regional keys exists, all five regional boxes are
        /// ticked. The next save writes them as "1", after which the combined flag no longer
        /// applies.
        /// </summary>
        private void LoadCommodityCustomCheck()
        {
            IsBondChk = GetCommodityLoadBondCheck();
            IsOverseaFutureChk = GetCommodityOverseaFutureCheck();
            IsHKStockChk = GetCommodityHKStockCheck();
            IsUSStockChk = GetCommodityUSStockCheck();
            IsOverseaOptionChk = GetCommodityOverseaOptionCheck();
            IsJapanKoreaChk = GetCommodityJapanKoreaCheck();
            IsSoutheastAsiaChk = GetCommoditySoutheastAsiaCheck();
            IsAustraliaChk = GetCommodityAustraliaCheck();
            IsEuropeChk = GetCommodityEuropeCheck();
            IsNicheOtherChk = GetCommodityNicheOtherCheck();
            if (GetCommodityNicheMarketCheck()
                && !ExistParam(SettingConst.GUI_CommodityLoadingIsJapanKoreaChk) //兼容最初解决方案-小众市场不区分市场的情况
                && !ExistParam(SettingConst.GUI_CommodityLoadingIsSoutheastAsiaChk)
                && !ExistParam(SettingConst.GUI_CommodityLoadingIsAustraliaChk)
                && !ExistParam(SettingConst.GUI_CommodityLoadingIsEuropeChk)
                && !ExistParam(SettingConst.GUI_CommodityLoadingIsNicheOtherChk))
            {
                IsJapanKoreaChk = true;
                IsSoutheastAsiaChk = true;
                IsAustraliaChk = true;
                IsEuropeChk = true;
                IsNicheOtherChk = true;
            }
        }

        /// <summary>
        /// Gathers values into one list and flushes it with a single SaveSystemParamValueField
        /// call. Directories go to local configuration immediately as they are compared. An export
        /// worker is restarted only when its enable state, interval, output flags or directory
        /// changed. The EQD available-amount worker is restarted on every call.
        /// </summary>
        private void SaveSettingParam()
        {
            var systemparams = new List<SystemParamValueField>();

            bool isNeedRunAutoExport = false;
            //CSV自动导出开关
            var enableStatus = SelectedAutoExportStatus == _AutoExportEnable ? "1" : "0";

            //CSV自动导出
            if (enableStatus == "1")
            {
                var intervalMin = AutoExportIntervalMin.ToString();

                var oldEnableStatus = GetParam(SettingConst.AutoTask_Export_EnableStatus,
                    "0");
                var oldIntervalMin = GetParam(SettingConst.AutoTask_Export_IntervalMin,
                    "1");

                if (oldEnableStatus != enableStatus
                    || oldIntervalMin != intervalMin)
                {
                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_Export_EnableStatus,
                        enableStatus);
                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_Export_IntervalMin,
                        intervalMin);
                    isNeedRunAutoExport = true;
                }

                // A directory equal to the default is never written. Otherwise, when the system
                // parameters hold a CSV directory, the UseReg marker is saved so the loader will
                // not adopt that directory later. The path is written to configuration, and the
                // worker restarted, only if it differs from the stored path; a blank stored path
                // counts as the default.
                if (AutoExportDirectory != _DefaultAutoExportCSVDir)
                {
                    if (IsSetExportParamCSVInSystem())
                    {
                        WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_Export_CSVParamUseReg, "1");
                    }
                    var path = AutoExportDirectory;
                    var oldpath = WHelper.GetConfigByKey(_AutoExportCSVDirKey);
                    if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(oldpath))
                    {
                        oldpath = _DefaultAutoExportCSVDir;
                    }
                    if (oldpath != path)
                    {
                        WHelper.ModifyConfiguration(_AutoExportCSVDirKey, path);
                        isNeedRunAutoExport = true;
                    }
                };

            }
            else
            {
                var oldEnableStatus = GetParam(SettingConst.AutoTask_Export_EnableStatus,
                        "0");
                if (oldEnableStatus != enableStatus)
                {
                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_Export_EnableStatus, enableStatus);
                }
            }

            bool isDBFNeedRunAutoExport = false;

            //DBF自动导出开关
            var DBFenableStatus = DBFSelectedAutoExportStatus == _AutoExportEnable ? "1" : "0";

            //DBF自动导出
            if (DBFenableStatus == "1")
            {
                var intervalMillisecond = DBFAutoExportIntervalMillisecond.ToString();

                var outputAllCreditFundFieldStatus = DBFSelectedOutputAllCreditFundFieldStatus ? "1" : "0";
                var outputAllEqdFundFieldStatus = DBFSelectedOutputAllEqdFieldStatus ? "1" : "0";

                var oldDBFOutputAllCreditFundFieldStatus = GetParam(SettingConst.AutoTask_Export_DBFOutputAllCreditFundFieldStatus,
                    "0");
                var oldDBFOutputAllEqdFundFieldStatus = GetParam(SettingConst.AutoTask_Export_DBFOutputAllEqdFundFieldStatus,
                    "0");

                var oldDBFEnableStatus = GetParam(SettingConst.AutoTask_DBFExport_EnableStatus,
                    "0");
                var oldIntervalMillisecond = GetParam(SettingConst.AutoTask_DBFExport_IntervalMillisecond,
                    "1000");
                if (oldDBFEnableStatus != DBFenableStatus
                    || oldIntervalMillisecond != intervalMillisecond
                    || oldDBFOutputAllCreditFundFieldStatus != outputAllCreditFundFieldStatus
                    || oldDBFOutputAllEqdFundFieldStatus != outputAllEqdFundFieldStatus)
                {
                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_DBFExport_EnableStatus, DBFenableStatus);
                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_DBFExport_IntervalMillisecond, intervalMillisecond);

                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_Export_DBFOutputAllCreditFundFieldStatus, outputAllCreditFundFieldStatus);

                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_Export_DBFOutputAllEqdFundFieldStatus, outputAllEqdFundFieldStatus);



                    isDBFNeedRunAutoExport = true;
                    WHelper.AppendEventLog(LogLevel.Info, "SaveSettingParam DBFSelectedOutputAllFundFieldStatus:"
                        + oldDBFOutputAllCreditFundFieldStatus);

                }

                if (DBFAutoExportDirectory != _DefaultAutoExportDBFDir)
                {
                    if (IsSetExportParamDBFInSystem())
                    {
                        WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_Export_DBFParamUseReg, "1");
                    }
                    var path = DBFAutoExportDirectory;
                    var oldpath = WHelper.GetConfigByKey(_AutoExportDBFDirKey);
                    if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(oldpath))
                    {
                        oldpath = _DefaultAutoExportDBFDir;
                    }
                    if (oldpath != path)
                    {
                        WHelper.ModifyConfiguration(_AutoExportDBFDirKey, path);
                        isDBFNeedRunAutoExport = true;
                    }
                };

            }
            else
            {
                var oldDBFEnableStatus = GetParam(SettingConst.AutoTask_DBFExport_EnableStatus,
                    "0");
                if (oldDBFEnableStatus != DBFenableStatus)
                {
                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_DBFExport_EnableStatus, DBFenableStatus);

                }
            }

            //指令自动导出
            bool isNeedRunAutoInstructionExport = false;
            //指令自动导出开关
            var InstructionEnableStatus = SelectedAutoInstructionExportStatus == _AutoExportEnable ? "1" : "0";

            // Instruction export follows the CSV rules, but has no UseReg marker and no
            // system-parameter directory.
            if (InstructionEnableStatus == "1")
            {
                var intervalMin = AutoInstructionExportIntervalMin.ToString();

                var oldEnableStatus = GetParam(SettingConst.AutoTask_InstructionExport_EnableStatus,
                    "0");
                var oldIntervalMin = GetParam(SettingConst.AutoTask_InstructionExport_IntervalMin,
                    "1");

                if (oldEnableStatus != InstructionEnableStatus
                    || oldIntervalMin != intervalMin)
                {
                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_InstructionExport_EnableStatus,
                        InstructionEnableStatus);
                    WHelper.AddToSaveSystemParamValueField(systemparams, SettingConst.AutoTask_InstructionExport_IntervalMin,
                        intervalMin);
                    isNeedRunAutoInstructionExport = true;
                }

                if (AutoInstructionExportDirectory != _DefaultAutoExportInstructionDir)
                {
                    var path = AutoInstructionExportDirectory;
                    var oldpath = WHelper.GetConfigByKey(_AutoExporInstructionDirKey);
                    if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(oldpath))
                    {
                        oldpath = _DefaultAutoExportInstructionDir;
                    }
                    if (oldpath != path)
                    {
                        WHelper.ModifyConfiguration(_AutoExporInstructionDirKey, path);
                        isNeedRunAutoInstructionExport = true;
                    }
                };

            }
            else
            {
                var oldEnableStatus = GetParam(SettingConst.AutoTask_InstructionExport_EnableStatus,
                    "0");
                if (oldEnableStatus != InstructionEnableStatus)
                {
                    WHelper.AddToSaveSystemParamValueField(
                        systemparams,
                        SettingConst.AutoTask_InstructionExport_EnableStatus,
                        InstructionEnableStatus);
                }
            }

            // From here on every value is written on each save, whether it changed or not.
            // Thresholds are saved as typed, even when Save warned that they are invalid.
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_AmountLimit_EnableStatus,
                IsTradeAmountLimite ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_AmountLimit_Amount,
                TradeLimiteAmount);

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_QuantityLimit_EnableStatus,
                IsTradeQuantityLimite ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_QuantityLimit_Quantity,
                TradeLimiteQuantity);

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_ConfirmMaxQuantityBeforeTrade_EnableStatus,
                IsConfirmMaxQuantityBeforeTrade ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_ConfirmMaxQuantityBeforeTrade_Quantity,
                ConfirmBeforeTradeMaxQuantity);

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_ConfirmMaxAmountBeforeTrade_EnableStatus,
                IsConfirmMaxAmountBeforeTrade ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_ConfirmMaxAmountBeforeTrade_Amount,
                ConfirmBeforeTradeMaxAmount);

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_RejectMaxQuantityBeforeTrade_EnableStatus,
                IsRejectMaxQuantityBeforeTrade ? "1" : "0");


            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_RejectMaxQuantityBeforeTrade_Quantity,
                RejectBeforeTradeMaxQuantity);

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_RejectMaxAmountBeforeTrade_EnableStatus,
                IsRejectMaxAmountBeforeTrade ? "1" : "0");


            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_RejectMaxAmountBeforeTrade_Amount,
                RejectBeforeTradeMaxAmount);

            // Stored with two decimals; for example, 60 becomes "60.00", which
            // GetWarnOrderCountPercent parses back.
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_WarnCount_Percent,
                WarnOrderCountPercent.ToString("0.00"));


            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_ConfirmBeforeTrade_Check,
                IsConfirmBeforeTrade ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_ConfirmBeforeOrderCancel_Check,
                IsConfirmBeforeOrderCancel ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_TradePanelTabTradeSide_Check,
                IsTradePanelTabTradeSide ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_DefaultFillPrice,
                DefaultFillPrice);

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Trade_IsSupportStockAcct,
                IsSupportStockAcct ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.BusyLog_Output_Disable,
                IsBusyLogDisable ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Display_Acct_Details,
                IsDisplayAcctDetails ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Closed_Log_Scroll,
                IsClosedLogScroll ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Display_Acct_Remark,
                IsDisplayAcctRemark ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.Not_Show_Order_Info,
                IsNotShowOrderInfo ? "1" : "0");

            // A null loading mode is saved as the simple mode, "1".
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_CommodityLoadingMode,
                CommodityLoadingMode ?? CommodityLoadingMode_Simple);

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_OrderUpdatePlaySound,
                IsOrderUpdatePlaySound ? "1" : "0");

            //成交播报状态
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_IsVoiceBroadcastCompleteStatus,
                IsVoiceBroadcastCompleteStatus ? "1" : "0");

            //显示交易下标下拉框
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_OrderUpdate_ShowOptIdFilter,
                IsShowOptIdFilter ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_CommodityLoadingIsBondChk,
                IsBondChk ? "1" : "0");
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_CommodityLoadingIsOverseaFutureChk,
                IsOverseaFutureChk ? "1" : "0");
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_CommodityLoadingIsHKStockChk,
                IsHKStockChk ? "1" : "0");
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_CommodityLoadingIsUSStockChk,
                IsUSStockChk ? "1" : "0");
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_CommodityLoadingIsOverseaOptionChk,
                IsOverseaOptionChk ? "1" : "0");
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_CommodityLoadingIsJapanKoreaChk,
                IsJapanKoreaChk ? "1" : "0");
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_CommodityLoadingIsSoutheastAsiaChk,
                IsSoutheastAsiaChk ? "1" : "0");
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_CommodityLoadingIsAustraliaChk,
                IsAustraliaChk ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_CommodityLoadingIsEuropeChk,
                IsEuropeChk ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_CommodityLoadingIsNicheOtherChk,
                IsNicheOtherChk ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
            systemparams,
            SettingConst.GUI_Trade_ChooseASubAccountWhenPlacingAnOrder_Check,
            IsCanChooseASubAccount ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.EQD_IsSupportExpotAvaAmount,
                IsOutPutEQDAvaAmount ? "1" : "0");

            //组合策略多账户是否二次弹确认框
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_Strategy_MultiVarietyArbitrageSecondaryConfirm_Check,
                IsMultiVarietyArbitrageSecondaryConfirm ? "1" : "0");

            //当算法参数超过多少时, 以多列的形式进行展示
            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_Strategy_DisplayAlgorithmParametersInMultipleColumns_Check,
                IsDisplayAlgorithmParametersInMultipleColumns ? "1" : "0");

            WHelper.AddToSaveSystemParamValueField(
                systemparams,
                SettingConst.GUI_Strategy_DisplayTheMarketUpdateTime_Check,
                IsDisplayTheMarketUpdateTime ? "1" : "0");

            // The single flush of everything collected above. Worker restarts are issued only
            // after it.
            WHelper.SaveSystemParamValueField(systemparams);

            if (isNeedRunAutoExport)
            {
                ((App)App.Current).RunAutoExportThread();
            }

            if (isDBFNeedRunAutoExport)
            {
                WCATSWPF.Utils.AssetExportMng.Singleton.RunAutoExportThread();
                
            }

            if (isNeedRunAutoInstructionExport)
            {
                ((App)App.Current).RunAutoExportInstructionThread();
            }

            // Restarted on every save, whether or not any related setting changed.
            WCATSWPF.Utils.EQDAvaAmountExportMng.Singleton.RunAutoExportThread();

        }

        /// <summary>
        /// Checks before writing anything. Each enabled threshold that fails its integer or number
        /// check asks whether to continue: any answer other than Yes returns false with nothing
        /// saved, while Yes lets the invalid text be saved. A NaN or infinite warning percentage
        /// shows a notice and always aborts. On success the settings are written, the static
        /// snapshot is refreshed and isOk is set.
        /// </summary>
        public bool Save()
        {
            if (IsTradeQuantityLimite && !ExtensionMethods.IsInt(TradeLimiteQuantity))
            {
                if (MessageBoxUtils.WPFMessageBox.Show(
                    messageBoxText: ResourcesHelper.GetResource("Res_TheMaximumNumberOfSingleDelegationIsNotValidIntegerThisSetting"),
                    caption: ResourcesHelper.GetResource("Res_Remind"),
                    button: MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }
            if (IsTradeAmountLimite && !ExtensionMethods.IsDouble(TradeLimiteAmount))
            {
                if (MessageBoxUtils.WPFMessageBox.Show(
                    messageBoxText: ResourcesHelper.GetResource("Res_TheMaximumAmountOfSingleDelegationIsNotValidValueThisSettingWill"),
                    caption: ResourcesHelper.GetResource("Res_Remind"),
                    button: MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }
            if (IsConfirmMaxQuantityBeforeTrade && !ExtensionMethods.IsInt(ConfirmBeforeTradeMaxQuantity))
            {
                if (MessageBoxUtils.WPFMessageBox.Show(
                    messageBoxText: ResourcesHelper.GetResource("Res_TheMaximumQuantityToBeConfirmedWhenPlacingAnOrderManuallyIsNotAValidIntegerThisSettingWillNotTakeEffectDoYouWantToContinue"),
                    caption: ResourcesHelper.GetResource("Res_Remind"),
                    button: MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }
            if (IsConfirmMaxAmountBeforeTrade && !ExtensionMethods.IsDouble(ConfirmBeforeTradeMaxAmount))
            {
                if (MessageBoxUtils.WPFMessageBox.Show(
                    messageBoxText: ResourcesHelper.GetResource("Res_TheMaximumAmountToBeConfirmedWhenPlacingAnOrderManuallyIsNotAValidValueThisSettingWillNotTakeEffectDoYouWantToContinue"),
                    caption: ResourcesHelper.GetResource("Res_Remind"),
                    button: MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }
            if (IsRejectMaxQuantityBeforeTrade && !ExtensionMethods.IsInt(RejectBeforeTradeMaxQuantity))
            {
                if (MessageBoxUtils.WPFMessageBox.Show(
                    messageBoxText: ResourcesHelper.GetResource("Res_RejectQuantityNotValidTip"),
                    caption: ResourcesHelper.GetResource("Res_Remind"),
                    button: MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }
            if (IsRejectMaxAmountBeforeTrade && !ExtensionMethods.IsDouble(RejectBeforeTradeMaxAmount))
            {
                if (MessageBoxUtils.WPFMessageBox.Show(
                    messageBoxText: ResourcesHelper.GetResource("Res_RejectAmountNotValidTip"),
                    caption: ResourcesHelper.GetResource("Res_Remind"),
                    button: MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }
            if (Helpers.IsNaNOrInfinityDouble(WarnOrderCountPercent))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_RccWarnTips1"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            SaveSettingParam();

            // Publishes the saved export settings to the static snapshot, so the static getters
            // now return the saved values.
            SyncAutoExportExParam();

            isOk = true;

            return true;
        }

        private ICommand _LoadAllCommodityCommand;
        /// <summary>
        /// Starts a full reload of the commodity table unless CommodityUpdateMng reports one
        /// already under way, then shows the matching notice. Each notice is posted to the
        /// application dispatcher and awaited through the operation's Task, so the command
        /// completes only after the posted call has run.
        /// </summary>
        public ICommand LoadAllCommodityCommand
        {
            get
            {
                if (_LoadAllCommodityCommand == null)
                {
                    _LoadAllCommodityCommand = new RelayCommand(
                        async param =>
                        {
                            if (!CommodityUpdateMng.IsReloadAllCommodity())
                            {
                                CommodityUpdateMng.ReloadAllCommodity();
                                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FullLoadingOfProductCodeTableHasBeenSubmitted"), ResourcesHelper.GetResource("Res_Remind"), true);
                                })).Task;
                            }
                            else
                            {
                                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheProductCodeTableIsBeingInitializedPleaseTryAgainLater"), ResourcesHelper.GetResource("Res_Remind"), true);
                                })).Task;
                            }
                        }
                    );
                }
                return _LoadAllCommodityCommand;
            }
        }

    }
}
