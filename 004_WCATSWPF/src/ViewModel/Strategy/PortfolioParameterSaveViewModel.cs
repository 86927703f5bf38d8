/*
 * Backs a dialog that edits the default portfolio order settings for the buy and sell sides and
 * writes them back as system parameters. The constructor loads stored defaults through
 * PortfolioCommon into two PortfolioParameterViewModel instances. It then builds the price-type
 * choice lists from resource strings and derives the visibility flags, and only after that
 * subscribes to both instances' PropertyChanged, so later edits keep those flags current.
 * SaveCommand checks both sides for combining-order errors, calls Save to push one batch of
 * fields, and closes the view; CancelCommand closes without writing. Save reads auto-cancel,
 * replace count and the checkbox options from the buy side only.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Holds the view state for the parameter dialog; both commands close the view through the
    /// CloseCommand inherited from CloseableViewModel.
    /// </summary>
    public class PortfolioParameterSaveViewModel : CloseableViewModel
    {
        /// <summary>
        /// 总共个数, 默认值1
        /// </summary>
        private int _NumCopies = 1;
        /// <summary>
        /// 数量
        /// </summary>
        public int NumCopies { get { return _NumCopies; } set { if (_NumCopies != value) { _NumCopies = value; OnPropertyChanged("NumCopies"); } } }
        /// <summary>
        /// 指定数量
        /// </summary>
        private double _SpecificOrderAmt;
        /// <summary>
        /// 指定数量
        /// </summary>
        public double SpecificOrderAmt { get { return _SpecificOrderAmt; } set { if (_SpecificOrderAmt != value) { _SpecificOrderAmt = value; OnPropertyChanged("SpecificOrderAmt"); } } }
        /// <summary>
        /// 套保交易编码
        /// </summary>
        public IEnumerable<string> _HedgeFlags;
        /// <summary>
        /// 套保交易编码
        /// </summary>
        public IEnumerable<string> HedgeFlags { get { return _HedgeFlags; } set { if (_HedgeFlags != value) { _HedgeFlags = value; OnPropertyChanged("HedgeFlags"); } } }
        /// <summary>
        /// 套保交易编码
        /// </summary>
        private string _CheckedHedgeFlag = string.Empty;
        /// <summary>
        /// 套保交易编码
        /// </summary>
        public string CheckedHedgeFlag { get { return _CheckedHedgeFlag; } set { if (_CheckedHedgeFlag != value) { _CheckedHedgeFlag = value; OnPropertyChanged("CheckedHedgeFlag"); } } }

        /// <summary>
        /// Buy-side order settings; its PropertyChanged drives the buy visibility flags and copies
        /// AutoCancelSec and NumReplace to SellParameter.
        /// </summary>
        private PortfolioParameterViewModel _BuyParameter;
        public PortfolioParameterViewModel BuyParameter { get { return _BuyParameter; } set { if (_BuyParameter != value) { _BuyParameter = value; OnPropertyChanged("BuyParameter"); } } }

        /// <summary>
        /// Sell-side order settings; changes here update only the sell visibility flags and never
        /// flow back to BuyParameter.
        /// </summary>
        private PortfolioParameterViewModel _SellParameter;
        public PortfolioParameterViewModel SellParameter { get { return _SellParameter; } set { if (_SellParameter != value) { _SellParameter = value; OnPropertyChanged("SellParameter"); } } }

        /// <summary>
        /// The order of steps matters: values are loaded before any handler is attached, so loading
        /// triggers no mirroring, and the eight flags are computed directly from the loaded indexes
        /// instead.
        /// </summary>
        public PortfolioParameterSaveViewModel()
        {
            // A fixed set of three hedge flag codes is offered for selection; CheckedHedgeFlag is
            // loaded from storage afterward and is not checked against this list.
            HedgeFlags = new List<string>() { "1", "2", "3" };
            NumCopies = PortfolioCommon.GetCopies();
            SpecificOrderAmt = PortfolioCommon.GetSpecificAmount();
            CheckedHedgeFlag = PortfolioCommon.GetHedgeFlag();

            BuyParameter = new PortfolioParameterViewModel();
            SellParameter = new PortfolioParameterViewModel();

            // Both sides load the same values for auto-cancel, replace count and the checkbox
            // options; only price type, offset, formula, ticks and parameter index depend on
            // isBuy.
            LoadDefaultParameter(BuyParameter, true);
            LoadDefaultParameter(SellParameter, false);

            // The resource text is split on '|', so a value like "A|B|C" yields three entries;
            // four separate view objects wrap the one array, so each combo box gets its own view
            // instance rather than sharing one.
            string[] priceTypes = ResourcesHelper.GetResource(PortfolioCommon.NEW_OPTION_PRICE_TYPE_CN, null).Split("|".ToCharArray());
            this.BuyPriceTypeView = new ListCollectionViewEx(priceTypes);
            this.BuyReplacePriceTypeView = new ListCollectionViewEx(priceTypes);
            this.SellPriceTypeView = new ListCollectionViewEx(priceTypes);
            this.SellReplacePriceTypeView = new ListCollectionViewEx(priceTypes);


            // The price parameter choices are split the same way; PriceParamIndex 0 is the choice
            // that turns on the percentage-offset flags below.
            string[] priceTypeParams = ResourcesHelper.GetResource(PortfolioCommon.PRICE_TYPE_PARAM_CN, null).Split("|".ToCharArray());
            this.BuyPriceTypeParamView = new ListCollectionViewEx(priceTypeParams);
            this.BuyReplacePriceTypeParamView = new ListCollectionViewEx(priceTypeParams);
            this.SellPriceTypeParamView = new ListCollectionViewEx(priceTypeParams);
            this.SellReplacePriceTypeParamView = new ListCollectionViewEx(priceTypeParams);

            // Price type index 15 is the one that shows a formula editor, and parameter index 0 is
            // the one that marks a percentage offset. These initial tests must match the ones in
            // the two handlers, which keep the flags in step afterward.
            this.BuyFormulaIsVisible = BuyParameter.PriceTypeIndex == 15;
            this.BuyReplacePriceFormulaIsVisible = BuyParameter.ReplacePriceTypeIndex == 15;
            this.SellFormulaIsVisible = SellParameter.PriceTypeIndex == 15;
            this.SellReplacePriceFormulaIsVisible = SellParameter.ReplacePriceTypeIndex == 15;
            this.IsBuyPriceTypePercentageOffset = BuyParameter.PriceParamIndex == 0;
            this.IsBuyReplacePriceTypePercentageOffset = BuyParameter.ReplacePriceParamIndex == 0;
            this.IsSellPriceTypePercentageOffset = SellParameter.PriceParamIndex == 0;
            this.IsSellReplacePriceTypePercentageOffset = SellParameter.ReplacePriceParamIndex == 0;

            // Subscribed last, so the loads above do not copy buy values onto the sell side.
            BuyParameter.PropertyChanged += BuyParameter_PropertyChanged;
            SellParameter.PropertyChanged += SellParameter_PropertyChanged;
        }

        /// <summary>
        /// Routes each buy-side change by property name: two settings are copied to the sell side,
        /// four indexes recompute a visibility flag, and any other name is ignored. The flag
        /// setters raise PropertyChanged only when the value flips: switching index 15 to 3 sets
        /// BuyFormulaIsVisible to false once, while moving from 3 to 4 raises nothing.
        /// </summary>
        private void BuyParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AutoCancelSec")
            {
                // Sell auto-cancel follows buy; Save persists only the buy value, under the single
                // time_cancel key.
                this.SellParameter.AutoCancelSec = this.BuyParameter.AutoCancelSec;
            }
            else if (e.PropertyName == "NumReplace")
            {
                // The replace count is mirrored the same way and stored under the single
                // max_num_cancel key.
                this.SellParameter.NumReplace = this.BuyParameter.NumReplace;
            }
            else if (e.PropertyName == "PriceTypeIndex")
            {
                this.BuyFormulaIsVisible = this.BuyParameter.PriceTypeIndex == 15;
            }
            else if (e.PropertyName == "ReplacePriceTypeIndex")
            {
                this.BuyReplacePriceFormulaIsVisible = this.BuyParameter.ReplacePriceTypeIndex == 15;
            }
            else if (e.PropertyName == "PriceParamIndex")
            {
                this.IsBuyPriceTypePercentageOffset = this.BuyParameter.PriceParamIndex == 0;
            }
            else if (e.PropertyName == "ReplacePriceParamIndex")
            {
                this.IsBuyReplacePriceTypePercentageOffset = this.BuyParameter.ReplacePriceParamIndex == 0;
            }
        }

        /// <summary>
        /// Mirrors the buy handler but updates the sell flags only. It copies nothing back, so a
        /// change to SellParameter.AutoCancelSec stays local until the next buy-side AutoCancelSec
        /// change overwrites it.
        /// </summary>
        private void SellParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PriceTypeIndex")
            {
                this.SellFormulaIsVisible = this.SellParameter.PriceTypeIndex == 15;
            }
            else if (e.PropertyName == "ReplacePriceTypeIndex")
            {
                this.SellReplacePriceFormulaIsVisible = this.SellParameter.ReplacePriceTypeIndex == 15;
            }
            else if (e.PropertyName == "PriceParamIndex")
            {
                this.IsSellPriceTypePercentageOffset = this.SellParameter.PriceParamIndex == 0;
            }
            else if (e.PropertyName == "ReplacePriceParamIndex")
            {
                this.IsSellReplacePriceTypePercentageOffset = this.SellParameter.ReplacePriceParamIndex == 0;
            }
        }

        /// <summary>
        /// Fills one side with stored defaults; it is static and uses only its arguments and global
        /// settings, so it needs no instance. A null parameter is skipped with no effect.
        /// </summary>
        public static void LoadDefaultParameter(PortfolioParameterViewModel parameter, bool isBuy)
        {
            // If this runs on a BuyParameter whose handler is already attached, its AutoCancelSec
            // and NumReplace assignments are also copied to SellParameter.
            if (parameter != null)
            {
                // Caps the stored value at 600: a stored 900 gives 600, a stored 120 stays 120,
                // and a negative value passes through unchanged.
                parameter.AutoCancelSec = Math.Min(600, PortfolioCommon.GetTimeAutoCancel());
                // Caps replacements at 5: a stored 8 gives 5 and a stored 3 stays 3.
                parameter.NumReplace = Math.Min(5, PortfolioCommon.GetMaxCancelNum());
                parameter.PriceTypeIndex = isBuy ? PortfolioCommon.GetPriceTypeOrderBuy() : PortfolioCommon.GetPriceTypeOrderSell();
                // The stored offset is text; if it does not parse, the FormatException is
                // swallowed and PriceOffset keeps whatever value it already had.
                try
                {
                    parameter.PriceOffset = isBuy ? double.Parse(PortfolioCommon.GetPriceRatioOrderBuy()) : double.Parse(PortfolioCommon.GetPriceRatioOrderSell());
                }
                catch (FormatException e) { }
                parameter.ReplacePriceTypeIndex = isBuy ? PortfolioCommon.GetPriceTypeReorderBuy() : PortfolioCommon.GetPriceTypeReorderSell();
                // The replace-order offset follows the same parse-or-keep rule in its own try
                // block, so a bad first value does not skip this one.
                try
                {
                    parameter.ReplacePriceOffset = isBuy ? double.Parse(PortfolioCommon.GetPriceRatioReorderBuy()) : double.Parse(PortfolioCommon.GetPriceRatioReorderSell());
                }
                catch (FormatException e) { }

                parameter.NotBuyOnLLAndSellOnHL = PortfolioCommon.GetNotBuyOnLLAndSellOnHL();
                parameter.NotSellOnLLAndBuyOnHL = PortfolioCommon.GetNotSellOnLLAndBuyOnHL();
                parameter.TruncateOrderPrice = PortfolioCommon.GetTruncateOrderPrice();
                // These three flags read the global system parameter dictionary instead of
                // PortfolioCommon; only the exact string "1" sets true, so values such as "true"
                // or "0" give false.
                parameter.CanAmountExcess = WHelper.SafeGetValueFromConcurrentDic(GlobalHelper.GetInstance().GlobalSystemParam, "portfolio.mgmt.AllowExceedTargetQty") == "1";
                parameter.EnableManualReplace = WHelper.SafeGetValueFromConcurrentDic(GlobalHelper.GetInstance().GlobalSystemParam, "portfolio.mgmt.IsManualCancelReplace") == "1";
                parameter.IsDonotCancelAndReplaceWhenNoBetterPrice = WHelper.SafeGetValueFromConcurrentDic(GlobalHelper.GetInstance().GlobalSystemParam, "portfolio.mgmt.IsDonotCancelAndReplaceWhenNoBetterPrice") == "1";
                parameter.PriceFormula = isBuy ? PortfolioCommon.GetBuyFormula() : PortfolioCommon.GetSellFormula();
                parameter.ReplacePriceFormula = isBuy ? PortfolioCommon.GetBuyReplaceFormula() : PortfolioCommon.GetSellReplaceFormula();
                parameter.PriceTicks = isBuy ? PortfolioCommon.GetPriceTicksOrderBuy() : PortfolioCommon.GetPriceTicksOrderSell();
                parameter.ReplacePriceTicks = isBuy ? PortfolioCommon.GetPriceTicksReorderBuy() : PortfolioCommon.GetPriceTicksReorderSell();
                parameter.PriceParamIndex = isBuy ? PortfolioCommon.GetPriceTypeParamOrderBuy() : PortfolioCommon.GetPriceTypeParamOrderSell();
                parameter.ReplacePriceParamIndex = isBuy ? PortfolioCommon.GetPriceTypeParamReorderBuy() : PortfolioCommon.GetPriceTypeParamReorderSell();
            }
        }

        /// <summary>
        /// Writes every setting in one batch, but only when both sides report IsValid; otherwise
        /// nothing is written and no message is shown here. Booleans become "1" or "0", the form
        /// LoadDefaultParameter compares against. Numbers use ToString() in the current culture,
        /// matching double.Parse in LoadDefaultParameter, which also uses the current culture.
        /// </summary>
        public void Save()
        {
            if (this.BuyParameter.IsValid && this.SellParameter.IsValid)
            {
                List<SystemParamValueField> saveFields = new List<SystemParamValueField>();
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.copies", NumCopies.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.hedgeflag", CheckedHedgeFlag, "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.amount", SpecificOrderAmt.ToString(), "", "WCATS");
                // Only the buy side's auto-cancel and replace count are saved; the buy handler
                // makes the sell side equal to them after buy-side edits.
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.time_cancel", BuyParameter.AutoCancelSec.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.max_num_cancel", BuyParameter.NumReplace.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_order_buy", BuyParameter.PriceTypeIndex.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_ratio_order_buy", BuyParameter.PriceOffset.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_order_sell", SellParameter.PriceTypeIndex.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_ratio_order_sell", SellParameter.PriceOffset.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_reorder_buy", BuyParameter.ReplacePriceTypeIndex.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_ratio_reorder_buy", BuyParameter.ReplacePriceOffset.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_reorder_sell", SellParameter.ReplacePriceTypeIndex.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_ratio_reorder_sell", SellParameter.ReplacePriceOffset.ToString(), "", "WCATS");
                // The checkbox options are likewise taken from BuyParameter alone, one key each.
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.notBuyOnLLAndSellOnHL", BuyParameter.NotBuyOnLLAndSellOnHL ? "1" : "0", "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.notSellOnLLAndBuyOnHL", BuyParameter.NotSellOnLLAndBuyOnHL ? "1" : "0", "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.TruncateOrderPrice", BuyParameter.TruncateOrderPrice ? "1" : "0", "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.AllowExceedTargetQty", BuyParameter.CanAmountExcess ? "1" : "0", "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.IsManualCancelReplace", BuyParameter.EnableManualReplace ? "1" : "0", "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.IsDonotCancelAndReplaceWhenNoBetterPrice", BuyParameter.IsDonotCancelAndReplaceWhenNoBetterPrice ? "1" : "0", "", "WCATS");
                // Formula strings are saved as they are, including when the formula editor is
                // hidden because another price type is selected.
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_order_buy_formula", BuyParameter.PriceFormula, "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_reorder_buy_formula", BuyParameter.ReplacePriceFormula, "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_order_sell_formula", SellParameter.PriceFormula, "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_reorder_sell_formula", SellParameter.ReplacePriceFormula, "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_ticks_order_buy", BuyParameter.PriceTicks.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_ticks_reorder_buy", BuyParameter.ReplacePriceTicks.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_ticks_order_sell", SellParameter.PriceTicks.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_ticks_reorder_sell", SellParameter.ReplacePriceTicks.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_param_order_buy", BuyParameter.PriceParamIndex.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_param_reorder_buy", BuyParameter.ReplacePriceParamIndex.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_param_order_sell", SellParameter.PriceParamIndex.ToString(), "", "WCATS");
                WHelper.AddToSaveSystemParamValueField(saveFields, "portfolio.mgmt.price_type_param_reorder_sell", SellParameter.ReplacePriceParamIndex.ToString(), "", "WCATS");
                // All fields go out in a single call once the list is complete, so failing the
                // validity check above leaves every stored value untouched.
                WHelper.SaveSystemParamValueField(saveFields, false, false, 5000, true, null);
            }
        }

        #region Command
        /// <summary>
        /// Created on the first get and reused afterward.
        /// </summary>
        private ICommand _SaveCommand;
        /// <summary>
        /// Save parameters and close current View
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_SaveCommand == null)
                {
                    // The buy error is checked first, so when both sides report an error only the
                    // buy message appears. When both are null the view saves and closes, though
                    // Save's own IsValid check can still skip the write.
                    _SaveCommand = new RelayCommand(param =>
                    {
                        string error = this.BuyParameter.CombiningOrdersError;
                        string error2 = this.SellParameter.CombiningOrdersError;
                        if (error == null && error2 == null)
                        {
                            Save();
                            // Closes after Save returns; Save does not report whether it wrote, so
                            // the view closes in either case.
                            this.CloseCommand.Execute(null);
                        }
                        else if (error != null)
                        {
                            WPFMessageBox.Show(error, ResourcesHelper.GetResource("Res_Remind", null), true);
                        }
                        else if (error2 != null)
                        {
                            WPFMessageBox.Show(error2, ResourcesHelper.GetResource("Res_Remind", null), true);
                        }
                    });
                }
                return _SaveCommand;
            }
        }
        #endregion


        #region Command
        private ICommand _CancelCommand;
        /// <summary>
        /// Close or Hide current View
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    // Closes without calling Save, so edits stay only in this instance and nothing
                    // is persisted; the can-execute check always returns true.
                    _CancelCommand = new RelayCommand(param => this.CloseCommand.Execute(null),
                                            param => true);
                }
                return _CancelCommand;
            }
        }
        #endregion
        #region AnotherSide
        /// <summary>
        /// 当前为买方并且价格类型为"固定比例偏移" 因为选择变化而显示新的界面
        /// </summary>
        private bool _IsBuyPriceTypePercentageOffset;
        /// <summary>
        /// 当前为空方并且价格类型为"固定比例偏移" 因为选择变化而显示新的界面
        /// </summary>
        private bool _IsSellPriceTypePercentageOffset;
        /// <summary>
        /// 当前为买方并且补单类型为"固定比例偏移" 因为选择变化而显示新的界面
        /// </summary>
        private bool _IsBuyReplacePriceTypePercentageOffset;
        /// <summary>
        /// 当前为空方并且补单类型为"固定比例偏移" 因为选择变化而显示新的界面
        /// </summary>
        private bool _IsSellReplacePriceTypePercentageOffset;
        /// <summary>
        /// 使用公式类型价格的变化而显示新的界面
        /// </summary>
        private bool _BuyFormulaIsVisible;
        /// <summary>
        /// 使用公式类型价格的变化而显示新的界面
        /// </summary>
        private bool _SellFormulaIsVisible;
        /// <summary>
        /// 使用公式类型补单价格的变化而显示新的界面
        /// </summary>
        private bool _BuyReplacePriceFormulaIsVisible;
        /// <summary>
        /// 使用公式类型补单价格的变化而显示新的界面
        /// </summary>
        private bool _SellReplacePriceFormulaIsVisible;
        /// <summary>
        /// 当前为买方并且价格类型为"固定比例偏移" 因为选择变化而显示新的界面
        /// </summary>
        public bool IsBuyPriceTypePercentageOffset { get { return _IsBuyPriceTypePercentageOffset; } set { if (_IsBuyPriceTypePercentageOffset != value) { _IsBuyPriceTypePercentageOffset = value; OnPropertyChanged("IsBuyPriceTypePercentageOffset"); } } }
        /// <summary>
        /// 当前为空方并且价格类型为"固定比例偏移" 因为选择变化而显示新的界面
        /// </summary>
        public bool IsSellPriceTypePercentageOffset { get { return _IsSellPriceTypePercentageOffset; } set { if (_IsSellPriceTypePercentageOffset != value) { _IsSellPriceTypePercentageOffset = value; OnPropertyChanged("IsSellPriceTypePercentageOffset"); } } }
        /// <summary>
        /// 当前为买方并且补单类型为"固定比例偏移" 因为选择变化而显示新的界面
        /// </summary>
        public bool IsBuyReplacePriceTypePercentageOffset { get { return _IsBuyReplacePriceTypePercentageOffset; } set { if (_IsBuyReplacePriceTypePercentageOffset != value) { _IsBuyReplacePriceTypePercentageOffset = value; OnPropertyChanged("IsBuyReplacePriceTypePercentageOffset"); } } }
        /// <summary>
        /// 当前为空方并且补单类型为"固定比例偏移" 因为选择变化而显示新的界面
        /// </summary>
        public bool IsSellReplacePriceTypePercentageOffset { get { return _IsSellReplacePriceTypePercentageOffset; } set { if (_IsSellReplacePriceTypePercentageOffset != value) { _IsSellReplacePriceTypePercentageOffset = value; OnPropertyChanged("IsSellReplacePriceTypePercentageOffset"); } } }
        /// <summary>
        /// 使用公式类型价格的变化而显示新的界面
        /// </summary>
        public bool BuyFormulaIsVisible { get { return _BuyFormulaIsVisible; } set { if (_BuyFormulaIsVisible != value) { _BuyFormulaIsVisible = value; OnPropertyChanged("BuyFormulaIsVisible"); } } }
        /// <summary>
        /// 使用公式类型价格的变化而显示新的界面
        /// </summary>
        public bool SellFormulaIsVisible { get { return _SellFormulaIsVisible; } set { if (_SellFormulaIsVisible != value) { _SellFormulaIsVisible = value; OnPropertyChanged("SellFormulaIsVisible"); } } }
        /// <summary>
        /// 使用公式类型补单价格的变化而显示新的界面
        /// </summary>
        public bool BuyReplacePriceFormulaIsVisible { get { return _BuyReplacePriceFormulaIsVisible; } set { if (_BuyReplacePriceFormulaIsVisible != value) { _BuyReplacePriceFormulaIsVisible = value; OnPropertyChanged("BuyReplacePriceFormulaIsVisible"); } } }
        /// <summary>
        /// 使用公式类型补单价格的变化而显示新的界面
        /// </summary>
        public bool SellReplacePriceFormulaIsVisible { get { return _SellReplacePriceFormulaIsVisible; } set { if (_SellReplacePriceFormulaIsVisible != value) { _SellReplacePriceFormulaIsVisible = value; OnPropertyChanged("SellReplacePriceFormulaIsVisible"); } } }

        /// <summary>
        /// 买方下委价格类型中的 "盘口参照价" "固定比例偏移"
        /// </summary>
        public ICollectionView BuyPriceTypeParamView { get; private set; }
        /// <summary>
        /// 买方补单价格类型中 "盘口参照价" "固定比例偏移"
        /// </summary>
        public ICollectionView BuyReplacePriceTypeParamView { get; private set; }
        /// <summary>
        /// 空方下委价格类型中的 "盘口参照价" "固定比例偏移"
        /// </summary>
        public ICollectionView SellPriceTypeParamView { get; private set; }
        /// <summary>
        /// 空方补单价格类型中 "盘口参照价" "固定比例偏移"
        /// </summary>
        public ICollectionView SellReplacePriceTypeParamView { get; private set; }

        /// <summary>
        /// 买方下委价格类型 
        /// </summary>
        public ICollectionView BuyPriceTypeView { get; private set; }
        /// <summary>
        /// 买方补单价格类型 
        /// </summary>
        public ICollectionView BuyReplacePriceTypeView { get; private set; }
        /// <summary>
        /// 卖方下委价格类型 
        /// </summary>
        public ICollectionView SellPriceTypeView { get; private set; }
        /// <summary>
        /// 卖方补单价格类型
        /// </summary>
        public ICollectionView SellReplacePriceTypeView { get; private set; }
        #endregion
    }
}
