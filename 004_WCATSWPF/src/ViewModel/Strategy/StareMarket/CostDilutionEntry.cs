/*
 * Models a staged buy plan as an entry that holds an ordered list of rules. Each rule gives a
 * position proportion, a trigger spread and a pre-purchase amount. The typed constructor builds
 * the rule list from a fixed proportion table for each plan type and wires each rule back to the
 * entry. When a rule's PositionProportion changes later, the rule passes itself through the entry
 * to its Parent buy plan via OnCostDilutionRule, so an edit reaches a plan only once Parent is
 * set. Both classes raise property-change notifications only when a value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// 收益降低条目(总, 多条)
    /// </summary>
    public class CostDilutionEntry : ViewModelBase
    {
        #region KVP

        /// <summary> 计划类型 </summary>
        protected CostDilutionType _Type;
        /// <summary> 规则( 收益降低参数 ) </summary>
        protected List<CostDilutionRule> _Rules;

        /// <summary>
        /// 无参设置初始值, 默认
        /// </summary>
        public CostDilutionEntry()
        {

        }
        /// <summary>
        /// 带参设置初始值
        /// </summary>
        /// <param name="type"></param>
        public CostDilutionEntry(CostDilutionType type)
        {
            _Type = type;
            int[] ProcessRule;
            // An unknown plan type throws ArgumentException carrying the type's text, so the
            // constructor never returns an entry without rules.
            switch (type)
            {
                case CostDilutionType.NoDilution:
                    ProcessRule = new int[] { 1 };
                    break;
                case CostDilutionType.Level3CostDilution:
                    // The table is reversed here and read back from its last element below, so the
                    // list ends up in the written order 1, 1, 3 while Index counts down 2, 1, 0.
                    // The last rule, with Index 0, carries proportion 3.
                    ProcessRule = new int[] { 1, 1, 3 }.Reverse().ToArray();
                    break;
                case CostDilutionType.Level5CostDilution:
                    // Same pattern for five levels: the list reads 1, 1, 2, 2, 6 and Index runs
                    // from 4 down to 0.
                    ProcessRule = new int[] { 1, 1, 2, 2, 6 }.Reverse().ToArray();
                    break;
                default:
                    throw new ArgumentException($"{type}", nameof(type));
            }
            _Rules = new List<CostDilutionRule>();
            for (int i = ProcessRule.Length - 1; i >= 0; i--)
            {
                int proportion = ProcessRule[i];
                // PositionProportion is set in the initializer before AddEvent subscribes, so
                // building the list does not notify the parent plan.
                var rule = new CostDilutionRule { PositionProportion = proportion };
                rule.Index = i;
                // Links the rule to this entry so later proportion edits can reach Parent, which
                // is still null at this point.
                rule.AddEvent(this);
                _Rules.Add(rule);
            }
        }

        /// <summary>
        /// 计划类型
        /// </summary>
        public CostDilutionType Type
        {
            get { return _Type; }
            set
            {
                // Changing Type only raises a notification; the existing Rules list is not rebuilt
                // for the new type.
                if (_Type != value)
                {
                    _Type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }
        /// <summary>
        /// 规则( 收益降低参数 )
        /// </summary>
        public List<CostDilutionRule> Rules
        {
            get { return _Rules; }
            set
            {
                // The lists are compared by reference, so a different list instance notifies even
                // if its contents match. Rules in the new list are not wired through AddEvent
                // here.
                if (_Rules != value)
                {
                    _Rules = value;
                    OnPropertyChanged(nameof(Rules));
                }
            }
        }

        /// <summary> 父类-采购计划 </summary>
        [System.Xml.Serialization.XmlIgnore]
        [ScriptIgnore]
        public StareMarketBuyParam Parent { get; internal set; }

        #endregion
    }

    /// <summary>
    /// 收益降低规则(单条)
    /// </summary>
    public class CostDilutionRule : ViewModelBase
    {
        #region KVP
        
        /// <summary> 持仓百分比(买入深度参数) </summary>
        protected int _PositionProportion = 1;
        /// <summary> 触发的差值(比如: 第2条触发,比第1条触发少2光速) </summary>
        protected double _TriggerSpread;
        /// <summary> 预购数量(卖出成功后的价格 * 预购数量 + 此数‘ * 卖出价格) </summary>
        protected double _PrePurchaseAmount;
        /// <summary> 排序的序列 </summary>
        protected int _Index;
        /// <summary> 实例Id </summary>
        protected string _InstanceID;

        /// <summary>
        /// 无参设置初始值, 默认
        /// </summary>
        public CostDilutionRule()
        {
            // Each rule gets a new instance id when it is built; the field is written directly, so
            // no change notification is raised.
            UpdateInstanceID();
        }

        /// <summary>
        /// 父类,计划类型
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [ScriptIgnore]
        private CostDilutionEntry costDilutionEntry;

        /// <summary>
        /// 持仓百分比(买入深度参数)
        /// </summary>
        public int PositionProportion
        {
            get { return _PositionProportion; }
            set
            {
                if (_PositionProportion != value)
                {
                    _PositionProportion = value;
                    OnPropertyChanged(nameof(PositionProportion));
                }
            }
        }

        /// <summary>
        /// 触发的差值(比如: 第2条触发,比第1条触发少2光速)
        /// </summary>
        public double TriggerSpread
        {
            get { return _TriggerSpread; }
            set
            {
                if (_TriggerSpread != value)
                {
                    _TriggerSpread = value;
                    OnPropertyChanged(nameof(TriggerSpread));
                }
            }
        }
        /// <summary>
        /// 预购数量(卖出成功后的价格 * 预购数量 + 此数‘ * 卖出价格)
        /// </summary>
        public double PrePurchaseAmount
        {
            get { return _PrePurchaseAmount; }
            set
            {
                if (_PrePurchaseAmount != value)
                {
                    _PrePurchaseAmount = value;
                    OnPropertyChanged(nameof(PrePurchaseAmount));
                }
            }
        }

        /// <summary>
        /// 排序的序列
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set
            {
                if (_Index != value)
                {
                    _Index = value;
                    OnPropertyChanged(nameof(Index));
                }
            }
        }

        /// <summary>
        /// 实例Id
        /// </summary>
        public string InstanceID
        {
            get { return _InstanceID; }
            set
            {
                if (_InstanceID != value)
                {
                    _InstanceID = value;
                    OnPropertyChanged(nameof(InstanceID));
                }
            }
        }

        public void AddEvent(CostDilutionEntry costDilutionEntry)
        {
            // Stores the owning entry first so the handler can reach its Parent. Removing the
            // handler before adding it keeps repeated calls from subscribing it twice.
            this.costDilutionEntry = costDilutionEntry;
            RemoveEvent();
            this.PropertyChanged += CostDilutionRule_PropertyChanged;
        }
        public void RemoveEvent()
        {
            // Detaching does nothing harmful when the handler was never attached.
            this.PropertyChanged -= CostDilutionRule_PropertyChanged;
        }

        /// <summary>
        /// 持仓百分比,属性变更,调整买入深度
        /// </summary>
        private void CostDilutionRule_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The handler listens to the rule's own event, so sender is normally this rule; events
            // from any other sender type are ignored.
            if (!(sender is CostDilutionRule rule)) return;
            try
            {
                switch (e.PropertyName)
                {
                    case nameof(PositionProportion):
                        // Only proportion changes are forwarded, and nothing happens if the entry
                        // or its Parent is missing. Any exception thrown by the parent is caught
                        // and discarded below, and the new value stays in place.
                        this.costDilutionEntry?.Parent?.OnCostDilutionRule(this);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #region check
        internal void UpdateInstanceID()
        {
            // Replaces the id field without notification, so calling this again gives the rule a
            // new identity.
            _InstanceID = Common.Helpers.GetGuidn();
        }
        #endregion
    }
}
