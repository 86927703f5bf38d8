/*
 * Loads and saves the default price-condition settings for one side, buy or sell, and backs the
 * dialog that edits them. PriceConditionDefaultParam reads five values from the global
 * system-parameter dictionary and writes them back through WHelper. Any price or percent that is
 * missing or not numeric stays NaN. PriceConditionSettingViewModel loads these defaults in its
 * constructor and shows each percent multiplied by 100. On confirm it copies its fields back, with
 * each percent divided by 100, saves them, raises ConfirmEvent and closes.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.StrategyConditionTrade
{
    /// <summary>
    /// NaN marks an unset price or percent; the percent properties hold the dialog value divided by
    /// 100, so 5 entered in the dialog is stored as 0.05.
    /// </summary>
    public class PriceConditionDefaultParam
    {
        public double UpLimitPrice { get; set; } = double.NaN;
        public double UpLimitPricePercent { get; set; } = double.NaN;
        public double DownLimitPrice { get; set; } = double.NaN;
        public double DownLimitPricePercent { get; set; } = double.NaN;
        public string SymbolFull { get; set; } = string.Empty;
        /// <summary>
        /// Chooses the buy or the sell setting keys in Load and Save; it is fixed by the
        /// constructor.
        /// </summary>
        private bool IsForBuyCondition { get; set; } = true;

        public PriceConditionDefaultParam(bool isForBuy)
        {
            IsForBuyCondition = isForBuy;
        }

        public void Load()
        {
            // A missing key yields "" from GetParam, which the checks below treat as not numeric.
            SymbolFull = GetParam(IsForBuyCondition ? SettingConst.StratetyConditionTrade_Buy_Symbol : SettingConst.StratetyConditionTrade_Sell_Symbol, "");
            string upLimitPrice = GetParam(IsForBuyCondition ? SettingConst.StratetyConditionTrade_Buy_UpLimitPrice : SettingConst.StratetyConditionTrade_Sell_UpLimitPrice, "");
            string upLimitPricePercent = GetParam(IsForBuyCondition ? SettingConst.StratetyConditionTrade_Buy_UpLimitPricePercent : SettingConst.StratetyConditionTrade_Sell_UpLimitPricePercent, "");
            string downLimitPrice = GetParam(IsForBuyCondition ? SettingConst.StratetyConditionTrade_Buy_DownLimitPrice : SettingConst.StratetyConditionTrade_Sell_DownLimitPrice, "");
            string downLimitPricePercent = GetParam(IsForBuyCondition ? SettingConst.StratetyConditionTrade_Buy_DownLimitPricePercent : SettingConst.StratetyConditionTrade_Sell_DownLimitPricePercent, "");
            // A value is replaced only when its stored string parses as a double, so empty or
            // malformed entries keep the previous value, NaN on first load.
            if (upLimitPrice.IsDouble())
            {
                UpLimitPrice = upLimitPrice.ToDouble();
            }

            if (upLimitPricePercent.IsDouble())
            {
                UpLimitPricePercent = upLimitPricePercent.ToDouble();
            }

            if (downLimitPrice.IsDouble())
            {
                DownLimitPrice = downLimitPrice.ToDouble();
            }

            if (downLimitPricePercent.IsDouble())
            {
                DownLimitPricePercent = downLimitPricePercent.ToDouble();
            }
        }

        public void Save()
        {
            // Collects all five fields into one request, which SaveSystemParamValueField then
            // writes in a single call.
            var request = new List<SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(request, IsForBuyCondition ? SettingConst.StratetyConditionTrade_Buy_Symbol : SettingConst.StratetyConditionTrade_Sell_Symbol, !string.IsNullOrEmpty(SymbolFull) ? SymbolFull : string.Empty, "", "WCATS");
            // NaN is saved as an empty string, which Load turns back into NaN, so an unset price
            // stays unset after saving and loading.
            WHelper.AddToSaveSystemParamValueField(request, IsForBuyCondition ? SettingConst.StratetyConditionTrade_Buy_UpLimitPrice : SettingConst.StratetyConditionTrade_Sell_UpLimitPrice, !double.IsNaN(UpLimitPrice) ? UpLimitPrice.ToString() : string.Empty, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(request, IsForBuyCondition ? SettingConst.StratetyConditionTrade_Buy_UpLimitPricePercent : SettingConst.StratetyConditionTrade_Sell_UpLimitPricePercent, !double.IsNaN(UpLimitPricePercent) ? UpLimitPricePercent.ToString() : string.Empty, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(request, IsForBuyCondition ? SettingConst.StratetyConditionTrade_Buy_DownLimitPrice : SettingConst.StratetyConditionTrade_Sell_DownLimitPrice, !double.IsNaN(DownLimitPrice) ? DownLimitPrice.ToString() : string.Empty, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(request, IsForBuyCondition ? SettingConst.StratetyConditionTrade_Buy_DownLimitPricePercent : SettingConst.StratetyConditionTrade_Sell_DownLimitPricePercent, !double.IsNaN(DownLimitPricePercent) ? DownLimitPricePercent.ToString() : string.Empty, "", "WCATS");

            WHelper.SaveSystemParamValueField(request);
        }

        /// <summary>
        /// Looks the key up in the in-memory global parameter dictionary and returns defaultValue
        /// when the key is absent.
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            var dic = GlobalHelper.GetInstance().GlobalSystemParam;
            return dic.ContainsKey(key) ? dic[key] : defaultValue;
        }
    }

    /// <summary>
    /// 价格条件交易设置
    /// </summary>
    public class PriceConditionSettingViewModel : CloseableViewModel
    {
        ICommand _ConfirmCommand;

        /// <summary>
        /// Raised after the settings are saved and before the dialog closes.
        /// </summary>
        public event EventHandler ConfirmEvent;

        /// <summary>
        /// The persisted copy of the settings; created and loaded in the constructor, and written
        /// back by ConfirmCommand.
        /// </summary>
        private PriceConditionDefaultParam DefaultParam { get; set; }

        public bool IsForBuyCondition { get; set; } = true;

        private double _UpLimitPrice = double.NaN;
        public double UpLimitPrice
        {
            get => _UpLimitPrice;
            set
            {
                // NaN != NaN is true, so assigning NaN when the field already holds NaN still
                // raises PropertyChanged.
                if (_UpLimitPrice != value)
                {
                    _UpLimitPrice = value;
                    OnPropertyChanged(nameof(UpLimitPrice));
                }
            }
        }

        /// <summary>
        /// Displayed percent, 100 times the stored value: stored 0.05 shows as 5, and NaN means the
        /// field is empty.
        /// </summary>
        private double _HundredUpLimitPricePercent = double.NaN;       
        public double HundredUpLimitPricePercent
        {
            get => _HundredUpLimitPricePercent;
            set
            {
                if (_HundredUpLimitPricePercent != value)
                {
                    _HundredUpLimitPricePercent = value;
                    OnPropertyChanged(nameof(HundredUpLimitPricePercent));
                }
            }
        }

        private double _DownLimitPrice = double.NaN;
        public double DownLimitPrice
        {
            get => _DownLimitPrice;
            set
            {
                if (_DownLimitPrice != value)
                {
                    _DownLimitPrice = value;
                    OnPropertyChanged(nameof(DownLimitPrice));
                }
            }
        }

        private double _HundredDownLimitPricePercent = double.NaN;       
        public double HundredDownLimitPricePercent
        {
            get => _HundredDownLimitPricePercent;
            set
            {
                if (_HundredDownLimitPricePercent != value)
                {
                    _HundredDownLimitPricePercent = value;
                    OnPropertyChanged(nameof(HundredDownLimitPricePercent));
                }
            }
        }

        private string _SymbolFull = string.Empty; 
        public string SymbolFull
        {
            get => _SymbolFull;
            set
            {
                // The tick size is recalculated only when the symbol actually changes.
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    // An empty symbol skips the market-data lookup and falls through to the 0.01
                    // default.
                    var commodity = !string.IsNullOrEmpty(_SymbolFull) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_SymbolFull) : null;
                    if (commodity != null)
                    {
                        // Index commodities use a tick of 1, other known commodities use their own
                        // tick size, and an unknown symbol gets 0.01.
                        if (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_INDEX)
                        {
                            CurrentSymbolTickSize = 1;
                        }
                        else
                        {
                            CurrentSymbolTickSize = commodity.m_dblTickSize;
                        }
                    }
                    else
                        CurrentSymbolTickSize = 0.01;

                    OnPropertyChanged(nameof(SymbolFull));
                }
            }
        }

        /// <summary>
        /// This 0.01 also stays in place when the constructor assigns an empty symbol, because the
        /// setter skips a value equal to the initial empty string.
        /// </summary>
        private double _CurrentSymbolTickSize = 0.01d;
        public double CurrentSymbolTickSize
        {
            get => _CurrentSymbolTickSize;
            set
            {
                if (_CurrentSymbolTickSize != value)
                {
                    _CurrentSymbolTickSize = value;
                    OnPropertyChanged(nameof(CurrentSymbolTickSize));
                }
            }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        // Prices are copied unchanged; percents are divided by 100, e.g. 12.5
                        // becomes 0.125, and NaN stays NaN.
                        DefaultParam.SymbolFull = SymbolFull;
                        DefaultParam.UpLimitPrice = UpLimitPrice;
                        DefaultParam.UpLimitPricePercent = !double.IsNaN(HundredUpLimitPricePercent) ? HundredUpLimitPricePercent / 100 : double.NaN;
                        DefaultParam.DownLimitPrice = DownLimitPrice;
                        DefaultParam.DownLimitPricePercent = !double.IsNaN(HundredDownLimitPricePercent) ? HundredDownLimitPricePercent / 100 : double.NaN;
                        // Saving runs before ConfirmEvent and before CloseCommand, so the dialog
                        // closes only after the new values have been written.
                        DefaultParam.Save();

                        ConfirmEvent?.Invoke(this, new EventArgs());
                        CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand;
            }
        }

        public PriceConditionSettingViewModel(bool isForBuy)
        {
            IsForBuyCondition = isForBuy;
            DefaultParam = new PriceConditionDefaultParam(isForBuy);
            // Load must finish before its values are copied into the bound properties below.
            DefaultParam.Load();

            // Assigning SymbolFull here also sets CurrentSymbolTickSize from the loaded symbol's
            // commodity.
            this.SymbolFull = DefaultParam.SymbolFull;
            this.UpLimitPrice = DefaultParam.UpLimitPrice;
            // Stored fractions are shown multiplied by 100, e.g. 0.05 becomes 5, and NaN stays
            // NaN.
            this.HundredUpLimitPricePercent = !double.IsNaN(DefaultParam.UpLimitPricePercent) ? DefaultParam.UpLimitPricePercent * 100 : double.NaN;
            this.DownLimitPrice = DefaultParam.DownLimitPrice;
            this.HundredDownLimitPricePercent = !double.IsNaN(DefaultParam.DownLimitPricePercent) ? DefaultParam.DownLimitPricePercent * 100 : double.NaN;
        }
    }
}
