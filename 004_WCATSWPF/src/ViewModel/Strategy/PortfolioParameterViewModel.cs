/*
 * Holds one side's order-pricing and replace settings for a portfolio strategy as bindable
 * properties, and checks them through IDataErrorInfo. Each setter stores the value and raises a
 * change notice only when the value actually differs. Validation has two rule sets. The basic set
 * is behind Error, IsValid and the per-column indexer. A larger combined-orders set adds the two
 * formula checks and is exposed as CombiningOrdersError. Both sets walk a fixed list of property
 * names and return the first message they find, or null. CopyTo pushes this instance's settings
 * onto another instance through its setters.
 */
using System.ComponentModel;
using System.Windows.Input;
using WCATSWPF.Common;
using Timer = System.Timers.Timer;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// The defaults leave a fresh instance invalid: the auto-cancel time is 0 and both price-type
    /// indexes are -1. Callers must set those values before Error returns null.
    /// </summary>
    public class PortfolioParameterViewModel : BindableBase, IDataErrorInfo
    {
        /// <summary>
        /// -1 means no price type is selected, and both validators reject any value of -1 or below.
        /// </summary>
        private int _PriceTypeIndex = -1;
        private double _PriceOffset = 0;
        private int _ReplacePriceTypeIndex = -1;
        private double _ReplacePriceOffset = 0;
        /// <summary>
        /// This field backs AutoCancelSec. Its starting value of 0 fails the greater-than-0 rule,
        /// so the first error a fresh instance reports is the auto-cancel one.
        /// </summary>
        private int _AutoCancelSel = 0;
        /// <summary>
        /// This is the replace-count ceiling used by both validators and their messages. NumReplace
        /// may equal it but not exceed it.
        /// </summary>
        private const int _MaxReplaceNum = 5;
        private int _NumReplace = 0;
        private bool _PriceTypeFormulaIsVisible;
        private bool _ReplacePriceTypeFormulaIsVisible;
        private bool _CanAmountExcess = false;
        private bool _EnableManualReplace = true;
        private bool _NotBuyOnLLAndSellOnHL = true;
        private bool _NotSellOnLLAndBuyOnHL = true;
        private bool _TruncateOrderPrice = true;
        private bool _IsDonotCancelAndReplaceWhenNoBetterPrice = false;
        private bool _IsPercentageOffset = true;
        private bool _IsSupplementaryOrderPricePercentageOffset = true;
        private int _PriceParamIndex = 0;
        private int _ReplacePriceParamIndex = 0;
        private string _PriceFormula = string.Empty;
        private string _ReplacePriceFormula = string.Empty;
        private int _PriceTicks = 0;
        private int _ReplacePriceTicks = 0;

        /// <summary>
        /// Like every setter here, this one compares before assigning, so writing the same value
        /// again raises no PropertyChanged and triggers no re-validation by the binding.
        /// </summary>
        public int PriceTypeIndex
        {
            get { return _PriceTypeIndex; }
            set
            {
                if (_PriceTypeIndex != value)
                {
                    _PriceTypeIndex = value;
                    OnPropertyChanged("PriceTypeIndex");
                }
            }
        }
        public double PriceOffset
        {
            get { return _PriceOffset; }
            set
            {
                if (_PriceOffset != value)
                {
                    _PriceOffset = value;
                    OnPropertyChanged("PriceOffset");
                }
            }
        }
        public int ReplacePriceTypeIndex
        {
            get { return _ReplacePriceTypeIndex; }
            set
            {
                if (_ReplacePriceTypeIndex != value)
                {
                    _ReplacePriceTypeIndex = value;
                    OnPropertyChanged("ReplacePriceTypeIndex");
                }
            }
        }
        public double ReplacePriceOffset
        {
            get { return _ReplacePriceOffset; }
            set
            {
                if (_ReplacePriceOffset != value)
                {
                    _ReplacePriceOffset = value;
                    OnPropertyChanged("ReplacePriceOffset");
                }
            }
        }
        /// <summary>
        /// The notification name "AutoCancelSec" matches the key the validators switch on, so a
        /// bound field's error state is tied to this property name.
        /// </summary>
        public int AutoCancelSec
        {
            get { return _AutoCancelSel; }
            set
            {
                if (_AutoCancelSel != value)
                {
                    _AutoCancelSel = value;
                    OnPropertyChanged("AutoCancelSec");
                }
            }
        }
        /// <summary>
        /// Read-only wrapper over the constant, so bindings and the error messages can show the
        /// limit.
        /// </summary>
        public int MaxReplaceNum
        {
            get { return _MaxReplaceNum; }
        }
        /// <summary>
        /// There is no lower bound here. Only values above MaxReplaceNum are rejected, so zero or a
        /// negative count passes validation.
        /// </summary>
        public int NumReplace
        {
            get { return _NumReplace; }
            set
            {
                if (_NumReplace != value)
                {
                    _NumReplace = value;
                    OnPropertyChanged("NumReplace");
                }
            }
        }
        public bool PriceTypeFormulaIsVisible
        {
            get { return _PriceTypeFormulaIsVisible; }
            set
            {
                if (_PriceTypeFormulaIsVisible != value)
                {
                    _PriceTypeFormulaIsVisible = value;
                    OnPropertyChanged("PriceTypeFormulaIsVisible");
                }
            }
        }
        public bool ReplacePriceTypeFormulaIsVisible
        {
            get { return _ReplacePriceTypeFormulaIsVisible; }
            set
            {
                if (_ReplacePriceTypeFormulaIsVisible != value)
                {
                    _ReplacePriceTypeFormulaIsVisible = value;
                    OnPropertyChanged("ReplacePriceTypeFormulaIsVisible");
                }
            }
        }
        public bool CanAmountExcess
        {
            get { return _CanAmountExcess; }
            set
            {
                if (_CanAmountExcess != value)
                {
                    _CanAmountExcess = value;
                    OnPropertyChanged("CanAmountExcess");
                }
            }
        }
        public bool EnableManualReplace
        {
            get { return _EnableManualReplace; }
            set
            {
                if (_EnableManualReplace != value)
                {
                    _EnableManualReplace = value;
                    OnPropertyChanged("EnableManualReplace");
                }
            }
        }
        public bool IsDonotCancelAndReplaceWhenNoBetterPrice
        {
            get { return _IsDonotCancelAndReplaceWhenNoBetterPrice; }
            set
            {
                if (_IsDonotCancelAndReplaceWhenNoBetterPrice != value)
                {
                    _IsDonotCancelAndReplaceWhenNoBetterPrice = value;
                    OnPropertyChanged("IsDonotCancelAndReplaceWhenNoBetterPrice");
                }
            }
        }
        public bool NotBuyOnLLAndSellOnHL
        {
            get { return _NotBuyOnLLAndSellOnHL; }
            set
            {
                if (_NotBuyOnLLAndSellOnHL != value)
                {
                    _NotBuyOnLLAndSellOnHL = value;
                    OnPropertyChanged("NotBuyOnLLAndSellOnHL");
                }
            }
        }
        public bool NotSellOnLLAndBuyOnHL
        {
            get { return _NotSellOnLLAndBuyOnHL; }
            set
            {
                if (_NotSellOnLLAndBuyOnHL != value)
                {
                    _NotSellOnLLAndBuyOnHL = value;
                    OnPropertyChanged("NotSellOnLLAndBuyOnHL");
                }
            }
        }
        public bool TruncateOrderPrice
        {
            get { return _TruncateOrderPrice; }
            set
            {
                if (_TruncateOrderPrice != value)
                {
                    _TruncateOrderPrice = value;
                    OnPropertyChanged("TruncateOrderPrice");
                }
            }
        }
        public bool IsPercentageOffset
        {
            get { return _IsPercentageOffset; }
            set
            {
                if (_IsPercentageOffset != value)
                {
                    _IsPercentageOffset = value;
                    OnPropertyChanged("IsPercentageOffset");
                }
            }
        }
        public bool IsSupplementaryOrderPricePercentageOffset
        {
            get { return _IsSupplementaryOrderPricePercentageOffset; }
            set
            {
                if (_IsSupplementaryOrderPricePercentageOffset != value)
                {
                    _IsSupplementaryOrderPricePercentageOffset = value;
                    OnPropertyChanged("IsSupplementaryOrderPricePercentageOffset");
                }
            }
        }
        public int PriceParamIndex
        {
            get { return _PriceParamIndex; }
            set
            {
                if (_PriceParamIndex != value)
                {
                    _PriceParamIndex = value;
                    OnPropertyChanged("PriceParamIndex");
                }
            }
        }
        public int ReplacePriceParamIndex
        {
            get { return _ReplacePriceParamIndex; }
            set
            {
                if (_ReplacePriceParamIndex != value)
                {
                    _ReplacePriceParamIndex = value;
                    OnPropertyChanged("ReplacePriceParamIndex");
                }
            }
        }
        public string PriceFormula
        {
            get { return _PriceFormula; }
            set
            {
                if (_PriceFormula != value)
                {
                    _PriceFormula = value;
                    OnPropertyChanged("PriceFormula");
                }
            }
        }
        public string ReplacePriceFormula
        {
            get { return _ReplacePriceFormula; }
            set
            {
                if (_ReplacePriceFormula != value)
                {
                    _ReplacePriceFormula = value;
                    OnPropertyChanged("ReplacePriceFormula");
                }
            }
        }
        public int PriceTicks
        {
            get { return _PriceTicks; }
            set
            {
                if (_PriceTicks != value)
                {
                    _PriceTicks = value;
                    OnPropertyChanged("PriceTicks");
                }
            }
        }
        public int ReplacePriceTicks
        {
            get { return _ReplacePriceTicks; }
            set
            {
                if (_ReplacePriceTicks != value)
                {
                    _ReplacePriceTicks = value;
                    OnPropertyChanged("ReplacePriceTicks");
                }
            }
        }

        /// <summary>
        /// The order here decides which message Error reports when several rules fail. For example,
        /// with AutoCancelSec 0 and PriceTypeIndex -1, only the auto-cancel message is returned.
        /// </summary>
        private static readonly string[] ValidatedProperties = { "AutoCancelSec", "NumReplace", "PriceTypeIndex", "ReplacePriceTypeIndex" };
        /// <summary>
        /// This list contains the same four names in the same order, plus the two formula checks,
        /// which are evaluated last.
        /// </summary>
        private static readonly string[] CombiningOrdersValidatedProperties = { "AutoCancelSec", "NumReplace", "PriceTypeIndex", "ReplacePriceTypeIndex", "PriceFormula", "ReplacePriceFormula" };

        /// <summary>
        /// Returns the first basic-rule message, or null when all four pass. Formula rules are not
        /// consulted, so an empty formula never shows up here.
        /// </summary>
        public string Error
        {
            get
            {
                foreach (string property in ValidatedProperties)
                {
                    string error = GetValidationError(property);
                    if (error != null)
                    {
                        return error;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Runs the six combined-orders rules in list order and stops at the first failure. A
        /// formula is only demanded when its matching type index is 15, so an empty PriceFormula
        /// with PriceTypeIndex 3 yields null.
        /// </summary>
        public string CombiningOrdersError
        {
            get
            {
                foreach (string property in CombiningOrdersValidatedProperties)
                {
                    string error = GetCombiningOrdersValidationError(property);
                    if (error != null)
                    {
                        return error;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The IDataErrorInfo per-column hook uses only the basic rules. A bound formula field
        /// therefore never shows an error through this path.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Forces WPF to re-query command CanExecute each time a column is validated, so
                // buttons gated on validity refresh as fields change.
                CommandManager.InvalidateRequerySuggested();
                return GetValidationError(columnName);
            }
        }

        /// <summary>
        /// True exactly when Error is null, so it reflects the basic rules only and ignores the
        /// formula checks.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (this.Error != null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Maps a property name to its rule and returns the localized message, or null when the
        /// rule passes or the name is not one of the four handled.
        /// </summary>
        private string GetValidationError(string columnName)
        {
            if (columnName == "AutoCancelSec")
            {
                if (AutoCancelSec <= 0)
                {
                    return ResourcesHelper.GetResource("Res_AutomaticCancellationTimeShouldBeGreaterThan0");
                }
            }
            else if (columnName == "NumReplace")
            {
                // With the ceiling of 5, NumReplace 5 passes and 6 fails.
                if (NumReplace > MaxReplaceNum)
                {
                    // The message is the localized text fetched with WordsType.SuffixSpace,
                    // followed by the limit. For the ceiling of 5, it ends in "5".
                    return string.Format(ResourcesHelper.GetResource("Res_TheNumberOfReplenishmentAndWithdrawalCannotBeGreaterThanThe", WordsType.SuffixSpace) + "{0}", MaxReplaceNum);
                }
            }
            else if (columnName == "PriceTypeIndex")
            {
                // Any negative index counts as unselected, not just -1.
                if (PriceTypeIndex <= -1)
                {
                    return ResourcesHelper.GetResource("Res_PleaseSelectTheCommissionPrice");
                }
            }
            else if (columnName == "ReplacePriceTypeIndex")
            {
                if (ReplacePriceTypeIndex <= -1)
                {
                    return ResourcesHelper.GetResource("Res_PleaseSelectTheCommissionPriceForTheReplenishment");
                }
            }
            return null;
        }

        /// <summary>
        /// Repeats the four basic rules unchanged, then adds the two formula rules. A change to a
        /// basic rule must be made in both methods to keep them in step.
        /// </summary>
        private string GetCombiningOrdersValidationError(string columnName)
        {
            if (columnName == "AutoCancelSec")
            {
                if (AutoCancelSec <= 0)
                {
                    return ResourcesHelper.GetResource("Res_AutomaticCancellationTimeShouldBeGreaterThan0");
                }
            }
            else if (columnName == "NumReplace")
            {
                if (NumReplace > MaxReplaceNum)
                {
                    return string.Format(ResourcesHelper.GetResource("Res_TheNumberOfReplenishmentAndWithdrawalCannotBeGreaterThanThe", WordsType.SuffixSpace) + "{0}", MaxReplaceNum);
                }
            }
            else if (columnName == "PriceTypeIndex")
            {
                if (PriceTypeIndex <= -1)
                {
                    return ResourcesHelper.GetResource("Res_PleaseSelectTheCommissionPrice");
                }
            }
            else if (columnName == "ReplacePriceTypeIndex")
            {
                if (ReplacePriceTypeIndex <= -1)
                {
                    return ResourcesHelper.GetResource("Res_PleaseSelectTheCommissionPriceForTheReplenishment");
                }
            }
            else if (columnName == "PriceFormula")
            {
                // Only type index 15 requires formula text. Whitespace-only text counts as empty
                // because of IsNullOrWhiteSpace.
                if (PriceTypeIndex == 15)
                {
                    //选择的是公式类型
                    if (string.IsNullOrWhiteSpace(PriceFormula))
                    {
                        return ResourcesHelper.GetResource("Res_PleaseEnterTheCommissionPriceFormula");
                    }
                }
            }
            else if (columnName == "ReplacePriceFormula")
            {
                // The same rule applies on the replace side and is keyed on ReplacePriceTypeIndex,
                // with its own message.
                if (ReplacePriceTypeIndex == 15)
                {
                    //选择的是公式类型
                    if (string.IsNullOrWhiteSpace(ReplacePriceFormula))
                    {
                        return ResourcesHelper.GetResource("Res_PleaseEnterThePriceFormulaForSupplementaryOrders");
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Copies the settings one by one through the target's setters, so the target raises
        /// notices only for values that differ. The two formula-visibility flags are not part of
        /// the copy.
        /// </summary>
        public void CopyTo(PortfolioParameterViewModel vm)
        {
            // A null target is silently ignored rather than raising an error.
            if (vm == null) return;
            vm.PriceTypeIndex = this.PriceTypeIndex;
            vm.PriceOffset = this.PriceOffset;
            vm.ReplacePriceTypeIndex = this.ReplacePriceTypeIndex;
            vm.ReplacePriceOffset = this.ReplacePriceOffset;
            vm.AutoCancelSec = this.AutoCancelSec;
            vm.NumReplace = this.NumReplace;
            vm.CanAmountExcess = this.CanAmountExcess;
            vm.EnableManualReplace = this.EnableManualReplace;
            vm.NotBuyOnLLAndSellOnHL = this.NotBuyOnLLAndSellOnHL;
            vm.NotSellOnLLAndBuyOnHL = this.NotSellOnLLAndBuyOnHL;
            vm.TruncateOrderPrice = this.TruncateOrderPrice;
            vm.PriceFormula = this.PriceFormula;
            vm.ReplacePriceFormula = this.ReplacePriceFormula;
            vm.IsDonotCancelAndReplaceWhenNoBetterPrice = this.IsDonotCancelAndReplaceWhenNoBetterPrice;
            vm.PriceParamIndex = this.PriceParamIndex;
            vm.ReplacePriceParamIndex = this.ReplacePriceParamIndex;
            vm.PriceTicks = this.PriceTicks;
            vm.ReplacePriceTicks=this.ReplacePriceTicks;
            vm.IsPercentageOffset = this.IsPercentageOffset;
            vm.IsSupplementaryOrderPricePercentageOffset = this.IsSupplementaryOrderPricePercentageOffset;
        }
    }
}
