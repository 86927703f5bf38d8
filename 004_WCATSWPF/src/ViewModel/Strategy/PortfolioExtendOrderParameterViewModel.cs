/*
 * Holds the order parameters edited in the portfolio resume and view dialogs: a copy count kept as
 * text, two mode flags, and a nested PortfolioExtendParamViewModel built from the constructor's
 * flag. It implements IDataErrorInfo so WPF bindings can validate NumCopies. IsValid combines that
 * check with the nested model's own validity. The instance view model reads IsValid before it
 * allows or submits a resume.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.View.Strategy;

namespace WCATSWPF.ViewModel.Strategy
{
    public class PortfolioExtendOrderParameterViewModel : BaseViewModel, IDataErrorInfo
    {
        private bool _IsResumingSetParams;
        private bool _IsJustViewParams;
        /// <summary>
        /// Kept as text, with a default of "1", so the validator sees exactly what was typed;
        /// consumers call int.Parse on it later.
        /// </summary>
        private string _NumCopies = "1";
        private PortfolioExtendParamViewModel _Param;

        public bool IsResumingSetParams
        {
            get 
            { 
                return _IsResumingSetParams; 
            }
            set
            {
                if(_IsResumingSetParams != value)
                {
                    _IsResumingSetParams = value;
                    OnPropertyChanged("IsResumingSetParams");
                }
            }
        }


        public bool IsJustViewParams
        {
            get
            {
                return _IsJustViewParams;
            }
            set
            {
                if(_IsJustViewParams != value)
                {
                    _IsJustViewParams = value;
                    OnPropertyChanged("IsJustViewParams");
                }
            }
        }

        public string NumCopies
        {
            get 
            {
                return _NumCopies;
            }
            set
            {
                if (_NumCopies != value)
                {
                    _NumCopies = value;
                    OnPropertyChanged("NumCopies");
                }
            }
        }

        public PortfolioExtendParamViewModel Param
        {
            get
            {
                return _Param;
            }
            set
            {
                if(_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }

        public PortfolioExtendOrderParameterViewModel(String flag="")
        {
            this.Param = new PortfolioExtendParamViewModel(flag);
        }

        #region IDataErrorInfo

        /// <summary>
        /// Returns null, so no object-level error is ever reported and only per-property errors
        /// appear.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        /// <summary>
        /// Every validation query also calls InvalidateRequerySuggested, so commands whose
        /// CanExecute depends on IsValid, such as the instance's pause/resume command, update as
        /// the user types.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                CommandManager.InvalidateRequerySuggested();
                return this.GetValidationError(columnName);
            }
        }

        /// <summary>
        /// Returns false as soon as NumCopies fails integer validation; otherwise the answer comes
        /// from the nested Param.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // For UI control for verifying data from the user:
                if (this.GetValidationError("NumCopies") != null )
                    return false;
                return this.Param.IsValid;
            }
        }

        /// <summary>
        /// NumCopies is the only property with a rule here; any other column name returns null,
        /// which counts as valid.
        /// </summary>
        protected String GetValidationError(String columnName)
        {
            String error = null;
            if(columnName == "NumCopies")
            {
                error = ValidationUtils.ValidateInteger(this.NumCopies);
            }

            return error;
        }

        #endregion
    }
}
