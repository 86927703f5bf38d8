/*
 * Observable base for one strategy instance row, holding the strategy type, selection and edit
 * flags, account fields, an instance id, tooltip text and an attached market-data view model. Each
 * setter compares the new value with the stored one and raises OnPropertyChanged only when they
 * differ, so assigning the same value again does not refresh bindings. It satisfies
 * ISelectableItem through IsSelected. It satisfies the IBasicMDViewModel contract through
 * MDViewModel, IsCallDirect and Handler. InstanceTask implements the same contract with the same
 * three members, so market-data subscription code can handle both kinds of object alike.
 */
using System;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class InstanceBase : InstanceCore, ISelectableItem, Contracts.IBasicMDViewModel
    {
        protected StrategyType _StrategyType;
        public StrategyType StrategyType
        {
            get
            {
                return _StrategyType;
            }
            set
            {
                if (_StrategyType != value)
                {
                    _StrategyType = value;
                    OnPropertyChanged(nameof(StrategyType));
                }
            }
        }

        protected bool _IsSelected;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        protected bool _IsCurrentEditable;
        public bool IsCurrentEditable
        {
            get
            {
                return _IsCurrentEditable;
            }
            set
            {
                if (_IsCurrentEditable != value)
                {
                    _IsCurrentEditable = value;
                    OnPropertyChanged(nameof(IsCurrentEditable));
                }
            }
        }

        protected string _AccountType;
        public string AccountType
        {
            get
            {
                return _AccountType;
            }
            set
            {
                if (_AccountType != value)
                {
                    _AccountType = value;
                    OnPropertyChanged(nameof(AccountType));
                }
            }
        }

        protected string _Account;
        public string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged(nameof(Account));
                }
            }
        }

        protected string _InstanceId;
        public string InstanceId
        {
            get
            {
                return _InstanceId;
            }
            set
            {
                if (_InstanceId != value)
                {
                    _InstanceId = value;
                    OnPropertyChanged(nameof(InstanceId));
                }
            }
        }

        protected string _ToolTip;
        public string ToolTip
        {
            get
            {
                return _ToolTip;
            }
            set
            {
                if (_ToolTip != value)
                {
                    _ToolTip = value;
                    OnPropertyChanged(nameof(ToolTip));
                }
            }
        }

        /// <summary>
        /// Compared by reference, so replacing it with a different object that has equal content
        /// still notifies.
        /// </summary>
        protected ViewModel.Analysis.BasicMDViewModel _MDViewModel;
        public ViewModel.Analysis.BasicMDViewModel MDViewModel
        {
            get
            {
                return _MDViewModel;
            }
            set
            {
                if (_MDViewModel != value)
                {
                    _MDViewModel = value;
                    OnPropertyChanged(nameof(MDViewModel));
                }
            }
        }
        /// <summary>
        /// IsCallDirect and Handler are plain auto-properties with no change notification, so
        /// bindings on them are not refreshed when they are set.
        /// </summary>
        public bool IsCallDirect { get; set; }
        public EventHandler Handler { get; set; }

    }
}
