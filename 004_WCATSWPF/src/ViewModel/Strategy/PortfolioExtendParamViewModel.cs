/*
 * Holds the choices of the order-parameter panel: a strategy type of either composite or algo
 * trading, the sub view model for that type, a hedge flag and a UseSpCash flag. Selecting a type
 * through SelectedStrategyType, or by position through SelectedStrategyIndex, lazily creates the
 * matching sub-model the first time. IsValid and IDataErrorInfo then report whether a type is
 * chosen and its sub-model is complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.Algo;
using System.Linq;
using WCATSWPF.DataModel;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// 算法订单参数设置窗口的View Model
    /// </summary>
    public class PortfolioExtendParamViewModel : BaseViewModel, IDataErrorInfo
    {
        #region Fields
        private string _SelectedStrategyType = string.Empty;
        private AlgoParamViewModel _AlgoParam;
        private PortfolioExtendCompositeParamViewModel _CompositeParam;
        private IList<string> _StrategyTypeList;
        private string _CheckedHedgeFlag = string.Empty;
        /// <summary>
        /// Public field behind HedgeFlags. The constructor sets it to "", "1", "2" and "3", with ""
        /// meaning no hedge flag chosen.
        /// </summary>
        public IEnumerable<string> _HedgeFlags;
        bool _UseSpCash;
        #endregion Fields

        #region Properties

        public AlgoParamViewModel AlgoParam
        {
            get
            {
                return _AlgoParam;
            }
            set
            {
                if (_AlgoParam != value)
                {
                    _AlgoParam = value;
                    OnPropertyChanged("AlgoParam");
                }
            }
        }

        public PortfolioExtendCompositeParamViewModel CompositeParam
        {
            get
            {
                return _CompositeParam;
            }
            set
            {
                if (_CompositeParam != value)
                {
                    _CompositeParam = value;
                    OnPropertyChanged("CompositeParam");
                }
            }
        }

        /// <summary>
        /// Fixed key that both names the composite entry in StrategyTypeList and is compared
        /// against SelectedStrategyType by the other view models.
        /// </summary>
        public static string _CompositeTrade
        {
            get
            {
                return "Res_CombinationOrder";
            }
        }

        public static string _AlgoTrade
        {
            get
            {
                return "Res_AlgoOrder";
            }
        }

        /// <summary>
        /// Created once and then reused, so GetDefaultView always returns the same view and its
        /// current position. The order fixes the indexes: 0 is composite and 1 is algo.
        /// </summary>
        public IList<string> StrategyTypeList
        {
            get
            {
                if (_StrategyTypeList == null)
                {
                    _StrategyTypeList = new List<string> { _CompositeTrade, _AlgoTrade };
                }
                return this._StrategyTypeList;
            }
        }

        public string SelectedStrategyType
        {
            get
            {
                return _SelectedStrategyType;
            }
            set
            {
                if (_SelectedStrategyType != value)
                {
                    _SelectedStrategyType = value;
                    // A sub-model is created only when missing. Switching back to a type reuses
                    // its earlier instance and values.
                    if (value == _CompositeTrade && CompositeParam == null)
                    {
                        this.CompositeParam = new PortfolioExtendCompositeParamViewModel();
                    }
                    else if (value == _AlgoTrade && AlgoParam == null)
                    {
                        // With the "ZJ" flag, the algo sub-model gets a predicate that accepts
                        // only ModelAlgoInfo entries whose sOwner contains a fixed text. Any other
                        // flag passes null.
                        if (this.Flag == "ZJ")
                        {
                            this.AlgoParam = new AlgoParamViewModel((o) => { var model = o as ModelAlgoInfo; return model != null && model.AlgoInfo.sOwner.Contains("证券金融"); });
                        }
                        else
                        {
                            this.AlgoParam = new AlgoParamViewModel(null);
                        }   
                    }

                    OnPropertyChanged("SelectedStrategyType");
                    // Makes WPF re-query CanExecute, so commands bound to IsValid update as soon
                    // as the type changes.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        /// <summary>
        /// The getter reports the default view's current position as a string. The setter moves
        /// that position and copies the item there into SelectedStrategyType; for example, "1"
        /// selects the algo type. Empty or non-integer input is ignored.
        /// </summary>
        public string SelectedStrategyIndex
        {
            get
            {
                return CollectionViewSource.GetDefaultView(this.StrategyTypeList).CurrentPosition.ToString();
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && ValidationUtils.ValidateInteger(value) == null)
                {
                    CollectionViewSource.GetDefaultView(this.StrategyTypeList).MoveCurrentToPosition(int.Parse(value));
                    this.SelectedStrategyType = (string)CollectionViewSource.GetDefaultView(this.StrategyTypeList).CurrentItem;
                }

            }
        }

        public IEnumerable<string> HedgeFlags
        {
            get
            {
                return _HedgeFlags;
            }
            set
            {
                if (_HedgeFlags != value)
                {
                    _HedgeFlags = value;
                    OnPropertyChanged("HedgeFlags");
                }
            }
        }

        public string CheckedHedgeFlag
        {
            get
            {
                return _CheckedHedgeFlag;
            }
            set
            {
                if (_CheckedHedgeFlag != value)
                {
                    _CheckedHedgeFlag = value;
                    OnPropertyChanged("CheckedHedgeFlag");
                }
            }
        }



        public bool UseSpCash
        {
            get
            {
                return _UseSpCash;
            }
            set
            {
                if (_UseSpCash != value)
                {
                    _UseSpCash = value;
                    OnPropertyChanged("UseSpCash");
                }
            }
        }

        /// <summary>
        /// 版本标识，"ZJ"表示证金版
        /// </summary>
        private string Flag
        {
            get;
            set;
        } = String.Empty;

        #endregion Properties

        /// <summary>
        /// A null flag is stored as "", so the "ZJ" comparison never meets null.
        /// </summary>
        public PortfolioExtendParamViewModel(string flag = "")
            : base()
        {
            this.HedgeFlags = new List<string> { "", "1", "2", "3" };
            this.Flag = flag ?? "";
        }

        #region Implements IDataErrorInfo
        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        /// <summary>
        /// WPF calls this indexer when validating each bound property. Each call also re-queries
        /// command state before returning the error text.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                CommandManager.InvalidateRequerySuggested();
                return GetValidationError(columnName);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The result is false when no type is selected or the selected type's sub-model has not
        /// been created.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                if (this.SelectedStrategyType == _CompositeTrade)
                {
                    return this.CompositeParam!=null && this.CompositeParam.IsValid;
                }
                else if (this.SelectedStrategyType == _AlgoTrade)
                {
                    return this.AlgoParam!=null && this.AlgoParam.IsValid;
                }
                return false;
            }
        }

        /// <summary>
        /// 提取出此方法是为了减少重复代码量
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        protected virtual string GetValidationError(string columnName)
        {
            // Only SelectedStrategyType is checked here. An empty value gets a localized message
            // from ResourcesHelper, and every other column reports no error.
            if (columnName == "SelectedStrategyType")
            {
                if (string.IsNullOrEmpty(this.SelectedStrategyType))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSelectPolicyType");
                }
            }
            return null;
        }
        #endregion
    }
}
