/*
 * Backs a parameter panel for cancel/replace timing, price controls and repeated execution, and
 * reports field errors to WPF bindings through IDataErrorInfo. Four collection views share one
 * resource-derived list of price type names, each keeping its own selection, exposed both as an
 * index and as the selected text. Numeric fields are held as strings so bad input can be shown as
 * an error instead of being rejected. A change to NumReplace or AutoCancelSec, once both are valid
 * integers, raises ExecuteGapSeconds to at least (NumReplace + 1) × AutoCancelSec. IsValid
 * combines every field check with the need for a selection in all four price type views.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.Strategy
{
    public class PortfolioExtendCompositeParamViewModel : BaseViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Each source wraps the same string array but gives its own view, so moving the buy
        /// selection does not move the sell or replace selections.
        /// </summary>
        private System.Windows.Data.CollectionViewSource BuyPriceTypeSource { get; set; }
        public ICollectionView BuyPriceTypeView { get; private set; }

        private System.Windows.Data.CollectionViewSource SellPriceTypeSource { get; set; }
        public ICollectionView SellPriceTypeView { get; private set; }

        private System.Windows.Data.CollectionViewSource BuyReplacePriceTypeSource { get; set; }
        public ICollectionView BuyReplacePriceTypeView { get; private set; }

        private System.Windows.Data.CollectionViewSource SellReplacePriceTypeSource { get; set; }
        public ICollectionView SellReplacePriceTypeView { get; private set; }

        /// <summary>
        /// Setters move the view's current item and then call InvalidateRequerySuggested so
        /// commands recheck CanExecute, e.g. a button bound to IsValid; they raise no
        /// PropertyChanged of their own.
        /// </summary>
        public int BuyPriceTypeIndex { get { return BuyPriceTypeView.CurrentPosition; } set { BuyPriceTypeView.MoveCurrentToPosition(value); System.Windows.Input.CommandManager.InvalidateRequerySuggested(); } }
        /// <summary>
        /// Selecting by text uses MoveCurrentTo; text that is not in the list leaves no current
        /// item, and the matching Index then reads -1, which makes IsValid false.
        /// </summary>
        public string BuyPriceTypeCn { get { return (string)BuyPriceTypeView.CurrentItem; } set { BuyPriceTypeView.MoveCurrentTo(value); System.Windows.Input.CommandManager.InvalidateRequerySuggested(); } }
        public int SellPriceTypeIndex { get { return SellPriceTypeView.CurrentPosition; } set { SellPriceTypeView.MoveCurrentToPosition(value); System.Windows.Input.CommandManager.InvalidateRequerySuggested(); } }
        public string SellPriceTypeCn { get { return (string)SellPriceTypeView.CurrentItem; } set { SellPriceTypeView.MoveCurrentTo(value); System.Windows.Input.CommandManager.InvalidateRequerySuggested(); } }
        public int BuyReplacePriceTypeIndex { get { return BuyReplacePriceTypeView.CurrentPosition; } set { BuyReplacePriceTypeView.MoveCurrentToPosition(value); System.Windows.Input.CommandManager.InvalidateRequerySuggested(); } }
        public string BuyReplacePriceTypeCn { get { return (string)BuyReplacePriceTypeView.CurrentItem; } set { BuyReplacePriceTypeView.MoveCurrentTo(value); System.Windows.Input.CommandManager.InvalidateRequerySuggested(); } }
        public int SellReplacePriceTypeIndex { get { return SellReplacePriceTypeView.CurrentPosition; } set { SellReplacePriceTypeView.MoveCurrentToPosition(value); System.Windows.Input.CommandManager.InvalidateRequerySuggested(); } }
        public string SellReplacePriceTypeCn { get { return (string)SellReplacePriceTypeView.CurrentItem; } set { SellReplacePriceTypeView.MoveCurrentTo(value); System.Windows.Input.CommandManager.InvalidateRequerySuggested(); } }

        // Cancel & Replace & Execute Duration
        private bool _IsManualCancelReplace;
        public bool IsManualCancelReplace { get { return _IsManualCancelReplace; } set { if (_IsManualCancelReplace != value) { _IsManualCancelReplace = value; OnPropertyChanged("IsManualCancelReplace"); } } }
        /// <summary>
        /// Backing field of AutoCancelSec; its default "60" together with NumReplace "5" gives the
        /// starting gap of 360 seconds.
        /// </summary>
        private string _AutoCancelSel = "60";
        public string AutoCancelSec { get { return _AutoCancelSel; } set { if (_AutoCancelSel != value) { _AutoCancelSel = value; OnPropertyChanged("AutoCancelSec"); } } }
        private string _NumReplace = "5";
        /// <summary>
        /// After notifying, the setter recomputes NumReplaceInvalid; the same PropertyChanged also
        /// reaches the constructor's handler, which may raise ExecuteGapSeconds.
        /// </summary>
        public string NumReplace { get { return _NumReplace; } set { if (_NumReplace != value) { _NumReplace = value; OnPropertyChanged("NumReplace"); NumReplaceChanged(); } } }

        /// <summary>
        /// Upper limit for NumReplace used by both NumReplaceChanged and GetValidationError.
        /// </summary>
        private const int _MaxReplaceNum = 5;
        public int MaxReplaceNum { get { return _MaxReplaceNum; } }

        private bool _NumReplaceInvalid;
        public bool NumReplaceInvalid { get { return _NumReplaceInvalid; } set { if (_NumReplaceInvalid != value) { _NumReplaceInvalid = value; OnPropertyChanged("NumReplaceInvalid"); } } }
        /// <summary>
        /// Sets NumReplaceInvalid to true for non-integer text and for values above MaxReplaceNum,
        /// e.g. "6" is invalid and "5" is not.
        /// </summary>
        private void NumReplaceChanged()
        {
            if (!NumReplace.IsInt())
            {
                NumReplaceInvalid = true;
                return;
            }
            NumReplaceInvalid = NumReplace.ToInt(-1) > MaxReplaceNum;
        }

        // Price Control
        private bool _NotBuyOnLLAndSellOnHL = true;
        public bool NotBuyOnLLAndSellOnHL { get { return _NotBuyOnLLAndSellOnHL; } set { if (_NotBuyOnLLAndSellOnHL != value) { _NotBuyOnLLAndSellOnHL = value; OnPropertyChanged("NotBuyOnLLAndSellOnHL"); } } }

        private bool _IsNotSellOnLLAndBuyOnHLFlagCanChange;
        public bool IsNotSellOnLLAndBuyOnHLFlagCanChange { get { return _IsNotSellOnLLAndBuyOnHLFlagCanChange; } set { if (_IsNotSellOnLLAndBuyOnHLFlagCanChange != value) { _IsNotSellOnLLAndBuyOnHLFlagCanChange = value; OnPropertyChanged("IsNotSellOnLLAndBuyOnHLFlagCanChange"); } } }

        private bool _NotSellOnLLAndBuyOnHL = true;
        public bool NotSellOnLLAndBuyOnHL { get { return _NotSellOnLLAndBuyOnHL; } set { if (_NotSellOnLLAndBuyOnHL != value) { _NotSellOnLLAndBuyOnHL = value; OnPropertyChanged("NotSellOnLLAndBuyOnHL"); } } }

        private bool _TruncateOrderPrice = true;
        public bool TruncateOrderPrice { get { return _TruncateOrderPrice; } set { if (_TruncateOrderPrice != value) { _TruncateOrderPrice = value; OnPropertyChanged("TruncateOrderPrice"); } } }

        private bool _AllowExceedTargetQty = true;
        public bool AllowExceedTargetQty { get { return _AllowExceedTargetQty; } set { if (_AllowExceedTargetQty != value) { _AllowExceedTargetQty = value; OnPropertyChanged("AllowExceedTargetQty"); } } }

        private string _BuyPriceOffset = "0";
        public string BuyPriceOffset { get { return _BuyPriceOffset; } set { if (_BuyPriceOffset != value) { _BuyPriceOffset = value; OnPropertyChanged("BuyPriceOffset"); } } }

        private string _SellPriceOffset = "0";
        public string SellPriceOffset { get { return _SellPriceOffset; } set { if (_SellPriceOffset != value) { _SellPriceOffset = value; OnPropertyChanged("SellPriceOffset"); } } }

        private string _BuyReplacePriceOffset = "0";
        public string BuyReplacePriceOffset { get { return _BuyReplacePriceOffset; } set { if (_BuyReplacePriceOffset != value) { _BuyReplacePriceOffset = value; OnPropertyChanged("BuyReplacePriceOffset"); } } }

        private string _SellReplacePriceOffset = "0";
        public string SellReplacePriceOffset { get { return _SellReplacePriceOffset; } set { if (_SellReplacePriceOffset != value) { _SellReplacePriceOffset = value; OnPropertyChanged("SellReplacePriceOffset"); } } }

        // Multi Execution
        private string _ExecuteTimes = "1";
        public string ExecuteTimes { get { return _ExecuteTimes; } set { if (_ExecuteTimes != value) { _ExecuteTimes = value; OnPropertyChanged("ExecuteTimes"); } } }
        private string _ExecuteGapSeconds = "120";
        public string ExecuteGapSeconds { get { return _ExecuteGapSeconds; } set { if (_ExecuteGapSeconds != value) { _ExecuteGapSeconds = value; OnPropertyChanged("ExecuteGapSeconds"); } } }


        public PortfolioExtendCompositeParamViewModel() 
        {
            // Subscribed before AutoUpdateExecuteGapSeconds runs, so every later change of
            // NumReplace or AutoCancelSec goes through the handler.
            this.PropertyChanged += PortfolioExtendOrderParameterViewModel_PropertyChanged;

            // The resource string is split on '|' into the price type names; all four views get
            // this one array.
            string[] strs = PortfolioCommon.OPTION_PRICE_TYPE_CN.GetResource().Split('|');

            BuyPriceTypeSource = new CollectionViewSource();
            BuyPriceTypeSource.Source = strs;
            BuyPriceTypeView = BuyPriceTypeSource.View;

            BuyReplacePriceTypeSource = new CollectionViewSource();
            BuyReplacePriceTypeSource.Source = strs;
            BuyReplacePriceTypeView = BuyReplacePriceTypeSource.View;

            SellPriceTypeSource = new CollectionViewSource();
            SellPriceTypeSource.Source = strs;
            SellPriceTypeView = SellPriceTypeSource.View;

            SellReplacePriceTypeSource = new CollectionViewSource();
            SellReplacePriceTypeSource.Source = strs;
            SellReplacePriceTypeView = SellReplacePriceTypeSource.View;

            // With the defaults this sets ExecuteGapSeconds from "120" to "360", as max(120, (5 +
            // 1) × 60) = 360.
            AutoUpdateExecuteGapSeconds();
        }

        /// <summary>
        /// Callers must make sure NumReplace and AutoCancelSec are integer text, since int.Parse
        /// would throw otherwise; the constructor relies on the defaults and the handler validates
        /// both first.
        /// </summary>
        private void AutoUpdateExecuteGapSeconds()
        {
            // One slot for the first order plus one per replace, each lasting AutoCancelSec, e.g.
            // NumReplace "2" and AutoCancelSec "30" give 90.
            int defGapSecs = (int.Parse(NumReplace) + 1) * int.Parse(AutoCancelSec);

            string err = ValidationUtils.ValidateInteger(ExecuteGapSeconds);
            if (string.IsNullOrEmpty(err))
            {
                // Taking the maximum means the gap only grows here: after 360, changing NumReplace
                // to "1" gives 120 but the gap stays 360 until edited by hand.
                this.ExecuteGapSeconds = Math.Max(int.Parse(ExecuteGapSeconds), defGapSecs).ToString();
            }
            else
            {
                // Text that fails integer validation is replaced by the computed default instead
                // of being kept.
                this.ExecuteGapSeconds = defGapSecs.ToString();
            }
        }

        /// <summary>
        /// Setting ExecuteGapSeconds inside AutoUpdateExecuteGapSeconds fires this handler again,
        /// but that property name does not match the test below, so there is no loop.
        /// </summary>
        private void PortfolioExtendOrderParameterViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NumReplace" || e.PropertyName == "AutoCancelSec") 
            {
                // Both fields must pass, so typing a non-number into either leaves
                // ExecuteGapSeconds untouched until the input is fixed.
                bool validate = string.IsNullOrEmpty(ValidationUtils.ValidateInteger(NumReplace)) && string.IsNullOrEmpty(ValidationUtils.ValidateInteger(AutoCancelSec));
                if (validate)
                {
                    AutoUpdateExecuteGapSeconds();
                }
            }
        }

        #region IDataErrorInfo Implement

        string IDataErrorInfo.Error
        {
            // No object-level error is reported; all errors are given per property through the
            // indexer.
            get { return (null); }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Called on each binding validation so commands bound to IsValid recheck as the
                // user types.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                return GetValidationError(columnName);
            }
        }

        public bool IsValid
        {
            get
            {
                // Any non-null error fails the whole panel; only names in ValidatedProperties are
                // checked here.
                foreach (string propertyName in ValidatedProperties)
                {
                    if (GetValidationError(propertyName) != null)
                    {
                        return false;
                    }
                }

                // Every price type view must also have a current item, as CurrentPosition is -1
                // when nothing is selected.
                if (BuyPriceTypeIndex > -1 && SellPriceTypeIndex > -1 && BuyReplacePriceTypeIndex > -1 && SellReplacePriceTypeIndex > -1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Must list the same names GetValidationError handles, or a field can show an error in the
        /// UI yet not block IsValid.
        /// </summary>
        static readonly string[] ValidatedProperties = new string[] 
            {
                "ExecuteTimes",
                "ExecuteGapSeconds",
                "AutoCancelSec",
                "NumReplace",
                "BuyPriceOffset",
                "BuyReplacePriceOffset",
                "SellPriceOffset",
                "SellReplacePriceOffset",
            };

        /// <summary>
        /// Returns null for a valid value or an unknown name; integer fields use ValidateInteger
        /// and price offsets use ValidateDouble.
        /// </summary>
        string GetValidationError(string columnName)
        {
            if (columnName == "ExecuteTimes")
            {
                return ValidationUtils.ValidateInteger(ExecuteTimes);
            }

            if (columnName == "ExecuteGapSeconds")
            {
                return ValidationUtils.ValidateInteger(ExecuteGapSeconds);
            }

            if (columnName == "AutoCancelSec")
            {
                return ValidationUtils.ValidateInteger(AutoCancelSec);
            }

            if (columnName == "NumReplace")
            {
                string str = ValidationUtils.ValidateInteger(NumReplace);
                // Only a null result from ValidateInteger is treated as valid before int.Parse
                // runs, so the range check never parses rejected text.
                if (str == null && int.Parse(NumReplace) > MaxReplaceNum)
                {
                    // The localized message is followed by MaxReplaceNum, so it ends in "5".
                    return string.Format("Res_TheNumberOfReplenishmentAndWithdrawalCannotBeGreaterThanThe".GetResource(WordsType.Message) + "{0}", MaxReplaceNum);
                }
                return str;
            }

            if (columnName == "BuyPriceOffset")
            {
                return ValidationUtils.ValidateDouble(BuyPriceOffset);
            }

            if (columnName == "BuyReplacePriceOffset")
            {
                return ValidationUtils.ValidateDouble(BuyReplacePriceOffset);
            }

            if (columnName == "SellPriceOffset")
            {
                return ValidationUtils.ValidateDouble(SellPriceOffset);
            }

            if (columnName == "SellReplacePriceOffset")
            {
                return ValidationUtils.ValidateDouble(SellReplacePriceOffset);
            }

            // Names without a branch, such as the boolean flags, are never reported as errors.
            return null;
        }
        #endregion
    }
}
