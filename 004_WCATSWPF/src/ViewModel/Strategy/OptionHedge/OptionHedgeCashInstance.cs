/*
 * Represents one row of a cash Greeks tree for option hedging, where group or summary rows hold
 * child rows for symbols. AddChildren sets the child's Parent before adding it, and setting
 * IsShowChild on a Summary or IndividualGroup row pushes the value down the tree. DirectionDesc is
 * recomputed from Symbol, Direction and IsOnlyShowGroup whenever Direction or IsOnlyShowGroup
 * changes, while a change of Symbol alone does not recompute it. Key joins group, symbol and
 * direction, and Copy takes over a row's display values with Symbol set before Direction so the
 * description uses the new symbol.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionHedgeCashInstance : BaseViewModel
    {
        /// <summary>
        /// Decides whether an IsShowChild change is passed on to Children.
        /// </summary>
        private OptionHedgeCashDeltaType _CashDeltaType;


        public OptionHedgeCashDeltaType CashDeltaType
        {
            get { return this._CashDeltaType; }
            set
            {
                if (this._CashDeltaType != value)
                {
                    this._CashDeltaType = value;
                    this.OnPropertyChanged("CashDeltaType");
                }
            }
        }
        private string _HedgeType = string.Empty;

        public string HedgeType
        {
            get { return this._HedgeType; }
            set
            {
                if (this._HedgeType != value)
                {
                    this._HedgeType = value;
                    this.OnPropertyChanged("HedgeType");
                }
            }
        }
        private string _GroupName = string.Empty;

        public string GroupName
        {
            get { return this._GroupName; }
            set
            {
                if (this._GroupName != value)
                {
                    this._GroupName = value;
                    this.OnPropertyChanged("GroupName");
                }
            }
        }

        private string _Symbol = string.Empty;

        public string Symbol
        {
            get { return this._Symbol; }
            set
            {
                if (this._Symbol != value)
                {
                    this._Symbol = value;
                    this.OnPropertyChanged("Symbol");
                }
            }
        }
        private string _Direction = string.Empty;

        public string Direction
        {
            get { return this._Direction; }
            set
            {
                if (this._Direction != value)
                {
                    this._Direction = value;
                    this.OnPropertyChanged("Direction");
                    // Runs after the change notification, so DirectionDesc is refreshed in a
                    // second notification.
                    this.OnDirectionChanged();
                }
            }
        }

        /// <summary>
        /// Blank when the row shows only its group or Symbol is null, empty or whitespace;
        /// otherwise WHelper.IsOptionSymbol picks the option or the future direction resource key
        /// for the current Direction.
        /// </summary>
        private void OnDirectionChanged()
        {
            if (this.IsOnlyShowGroup || this.Symbol.IsNullOrEmptyOrWhiteSpace())
            {
                this.DirectionDesc = "";
            }
            else if (WHelper.IsOptionSymbol(this.Symbol))
            {
                this.DirectionDesc = ResourcesHelper.GetResource(WHelper.OptionDirectionToUIKey(this.Direction));
            }
            else
            {
                this.DirectionDesc = ResourcesHelper.GetResource(WHelper.FutureDirectionToUIKey(this.Direction));
            }
        }
        private string _HedgeQty = string.Empty;

        public string HedgeQty
        {
            get { return this._HedgeQty; }
            set
            {
                if (this._HedgeQty != value)
                {
                    this._HedgeQty = value;
                    this.OnPropertyChanged("HedgeQty");
                }
            }
        }

        /// <summary>
        /// Each Greek starts as its own UIPrice holding NaN until a value is assigned.
        /// </summary>
        private UIPrice _CashDelta = new UIPrice(double.NaN);

        public UIPrice CashDelta
        {
            get { return this._CashDelta; }
            set
            {
                if (this._CashDelta != value)
                {
                    this._CashDelta = value;
                    this.OnPropertyChanged("CashDelta");
                }
            }
        }
        private UIPrice _CashGamma = new UIPrice(double.NaN);

        public UIPrice CashGamma
        {
            get { return this._CashGamma; }
            set
            {
                if (this._CashGamma != value)
                {
                    this._CashGamma = value;
                    this.OnPropertyChanged("CashGamma");
                }
            }
        }
        private UIPrice _CashVega = new UIPrice(double.NaN);

        public UIPrice CashVega
        {
            get { return this._CashVega; }
            set
            {
                if (this._CashVega != value)
                {
                    this._CashVega = value;
                    this.OnPropertyChanged("CashVega");
                }
            }
        }
        private UIPrice _CashTheta = new UIPrice(double.NaN);

        public UIPrice CashTheta
        {
            get { return this._CashTheta; }
            set
            {
                if (this._CashTheta != value)
                {
                    this._CashTheta = value;
                    this.OnPropertyChanged("CashTheta");
                }
            }
        }
        private UIPrice _CashRho = new UIPrice(double.NaN);

        public UIPrice CashRho
        {
            get { return this._CashRho; }
            set
            {
                if (this._CashRho != value)
                {
                    this._CashRho = value;
                    this.OnPropertyChanged("CashRho");
                }
            }
        }


        protected int _Index;

        public int Index
        {
            get { return this._Index; }
            set
            {
                if (this._Index != value)
                {
                    this._Index = value;
                    this.OnPropertyChanged("Index");
                }
            }
        }
        /// <summary>
        /// A change is pushed to each child, and each child only passes it further if its own value
        /// changed and it is itself a Summary or IndividualGroup row; rows of other types stop the
        /// propagation.
        /// </summary>
        private bool _IsShowChild;

        public bool IsShowChild
        {
            get { return this._IsShowChild; }
            set
            {
                if (this._IsShowChild != value)
                {
                    this._IsShowChild = value;
                    this.OnPropertyChanged("IsShowChild");
                    if (this.CashDeltaType == OptionHedgeCashDeltaType.Summary)
                    {
                        foreach (var item in this.Children)
                        {
                            item.IsShowChild = this.IsShowChild;
                        }
                    }
                    else if (this.CashDeltaType == OptionHedgeCashDeltaType.IndividualGroup)
                    {
                        foreach (var item in this.Children)
                        {
                            item.IsShowChild = this.IsShowChild;
                        }
                    }
                }
            }
        }

        private bool _IsOnlyShowGroup;

        /// <summary>
        /// Rows switched to group-only get a blank DirectionDesc, and switching back restores the
        /// direction text.
        /// </summary>
        public bool IsOnlyShowGroup
        {
            get { return this._IsOnlyShowGroup; }
            set
            {
                if (_IsOnlyShowGroup != value)
                {
                    _IsOnlyShowGroup = value;
                    OnPropertyChanged("IsOnlyShowGroup");
                    this.OnDirectionChanged();
                }
            }
        }


        /// <summary>
        /// Computed on every read with no change notification; GroupName "G1", Symbol "S" and
        /// Direction "D" give "G1_S_D", and empty parts leave bare underscores, e.g. "G1__".
        /// </summary>
        public string Key
        {
            get
            {
                return this.GroupName + "_" + this.Symbol + "_" + this.Direction;
            }
        }


        private HedgeInstanceSubType _SubType;

        public HedgeInstanceSubType SubType
        {
            get { return _SubType; }
            set
            {
                if (_SubType != value)
                {
                    _SubType = value;
                    OnPropertyChanged("SubType");
                }
            }
        }
        private InstanceLevel _Type;

        public InstanceLevel Type
        {
            get { return _Type; }
            set
            {
                if (_Type != value)
                {
                    _Type = value;
                    OnPropertyChanged("Type");
                }
            }
        }
        private string _DirectionDesc;

        public string DirectionDesc
        {
            get { return _DirectionDesc; }
            set
            {
                if (_DirectionDesc != value)
                {
                    _DirectionDesc = value;
                    OnPropertyChanged("DirectionDesc");
                }
            }
        }
        /// <summary>
        /// Set by AddChildren on the parent.
        /// </summary>
        protected OptionHedgeCashInstance _Parent;

        public OptionHedgeCashInstance Parent
        {
            get { return _Parent; }
            set
            {
                if (_Parent != value)
                {
                    _Parent = value;
                    OnPropertyChanged("Parent");
                }
            }
        }

        private bool _IsSelected;

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        private bool _IsExpanded;

        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded != value)
                {
                    _IsExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection; a collection assigned through the setter does not set
        /// Parent on its items, unlike AddChildren.
        /// </summary>
        protected ObservableCollection<OptionHedgeCashInstance> _Children = new ObservableCollection<OptionHedgeCashInstance>();

        public ObservableCollection<OptionHedgeCashInstance> Children
        {
            get { return _Children; }
            set
            {
                if (_Children != value)
                {
                    _Children = value;
                    OnPropertyChanged("Children");
                }
            }
        }

        /// <summary>
        /// Null is ignored; there is no duplicate check, so the same row can be added twice.
        /// </summary>
        public void AddChildren(OptionHedgeCashInstance ins)
        {
            if (ins == null)
            {
                return;
            }
            ins.Parent = this;
            this.Children.Add(ins);
        }

        /// <summary>
        /// Null is ignored; GroupName changes only when copyGroupName is true, and HedgeType,
        /// Index, SubType, Type, Parent, Children and the display flags are not copied.
        /// </summary>
        public void Copy(OptionHedgeCashInstance cashInstance, bool copyGroupName = false)
        {
            if(cashInstance == null)
            {
                return;
            }
            if(copyGroupName)
            {
                this.GroupName = cashInstance.GroupName;
            }
            this.CashDeltaType = cashInstance.CashDeltaType;
            // Symbol is set before Direction because only the Direction setter refreshes
            // DirectionDesc, which reads Symbol.
            this.Symbol = cashInstance.Symbol;
            this.Direction = cashInstance.Direction;
            this.HedgeQty = cashInstance.HedgeQty;
            this.CashDelta = cashInstance.CashDelta;
            this.CashGamma = cashInstance.CashGamma;
            this.CashVega = cashInstance.CashVega;
            this.CashTheta = cashInstance.CashTheta;
            this.CashRho = cashInstance.CashRho;
        }
    }
}
