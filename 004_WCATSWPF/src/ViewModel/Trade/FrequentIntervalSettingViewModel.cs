/*
 * Reads up to three quick-order interval settings from the global system parameters, falling back
 * to built-in defaults, and exposes each "start-end" value as an editable numeric interval. Init
 * runs the overridable DoInit once to fill the parallel key and default arrays before any load or
 * save. LoadItems builds the base-class item list and, alongside it, IntervalItems plus
 * _IntervalSlots, which records which item positions held an interval. SaveItems uses those slots
 * to rewrite each such item's text from the edited numbers, then stores every item under the key
 * at its position. IntervalSaveCommand checks each start against its end before running the
 * inherited SaveCommand.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 快捷下单区间设定
    /// </summary>
    public class FrequentIntervalSettingViewModel : FrequentCountSettingViewModel
    {
        #region 参数名
        /// <summary>
        /// 快捷下单区间设定键值
        /// </summary>
        private const string KEY_ORDERBOX_QUICK_INTERVAL1 = "trade.orderboxStockQuick.Interval1";
        /// <summary>
        /// 快捷下单区间设定键值
        /// </summary>
        private const string KEY_ORDERBOX_QUICK_INTERVAL2 = "trade.orderboxStockQuick.Interval2";
        /// <summary>
        /// 快捷下单区间设定键值
        /// </summary>
        private const string KEY_ORDERBOX_QUICK_INTERVAL3 = "trade.orderboxStockQuick.Interval3";
        /// <summary>
        /// Keys indexed by slot: position i of the loaded values, of the defaults and of the saved
        /// fields all refer to IntervalKeyList[i].
        /// </summary>
        protected string[] IntervalKeyList { get; set; }
        #endregion
        #region 参数默认值
        /// <summary>
        /// Must have the same length as IntervalKeyList; otherwise LoadQtySettingValues returns an
        /// empty list and no items are loaded.
        /// </summary>
        protected string[] IntervalDefaultValueList { get; set; }
        #endregion

        /// <summary>
        /// Holds one entry per slot whose text split into exactly two parts on '-', and is rebuilt
        /// on every LoadItems.
        /// </summary>
        private IList<FrequentIntervalCountItem> _IntervalItems;
        public IList<FrequentIntervalCountItem> IntervalItems
        {
            get
            {
                return _IntervalItems;
            }
            set
            {
                UpdateProperty(ref _IntervalItems, value);
            }
        }

        /// <summary>
        /// Guards DoInit so the arrays are built only on the first Init call.
        /// </summary>
        private bool _bInited = false;

        /// <summary>
        /// Slot index of each entry in IntervalItems, in the same order.
        /// </summary>
        private IList<int> _IntervalSlots = new List<int>();

        
        public FrequentIntervalSettingViewModel() { }

        /// <summary>
        /// Derived classes can override this to supply other keys and defaults, and the two arrays
        /// are read in parallel by index.
        /// </summary>
        protected virtual void DoInit()
        {
            IntervalKeyList = new string[]
            {
                    KEY_ORDERBOX_QUICK_INTERVAL1,
                    KEY_ORDERBOX_QUICK_INTERVAL2,
                    KEY_ORDERBOX_QUICK_INTERVAL3
            };
            IntervalDefaultValueList = new string[]
            {
                $"{10000}-{50000}", $"{50000}-{100000}", $"{10000}-{100000}"
            };
        }

        private void Init()
        {
            if (!_bInited)
            {
                DoInit();
                _bInited = true;
            }
        }

        /// <summary>
        /// 从存储中获取系统参数设置值
        /// </summary>
        /// <returns></returns>
        private IList<string> LoadQtySettingValues()
        {
            IList < string > res = new List<string>();
            if (IntervalKeyList == null || IntervalKeyList.Length == 0 || IntervalDefaultValueList == null || IntervalDefaultValueList.Length != IntervalKeyList.Length)
                return res;
            var keyValues = GlobalHelper.GetInstance().GlobalSystemParam;
            for (int i = 0; i < IntervalKeyList.Length; i++)
            {
                var key = IntervalKeyList[i];
                // A stored value wins over the default even if it is empty; with no stored value
                // for the first key, the result is "10000-50000".
                res.Add(keyValues.ContainsKey(key) ? keyValues[key] : IntervalDefaultValueList[i].ToString());
            }
            return res;
        }

        protected override IEnumerable<FrequentlyUsedCountItem> LoadItems()
        {
            Init();
            // The old list is cleared and _IntervalSlots is reset, so slots from a previous load
            // cannot carry into this one.
            if (IntervalItems != null)
                IntervalItems.Clear();
            _IntervalSlots.Clear();
            IList<FrequentlyUsedCountItem> items = new List<FrequentlyUsedCountItem>();
            IList<FrequentIntervalCountItem> intervalCountItems = new List<FrequentIntervalCountItem>();
            IList<string> arrays = LoadQtySettingValues();
            // NumberTextsMap is read at i + 1, so the labels are numbered from 1.
            for (int i = 0; i < Math.Min(10, arrays.Count); i++)//只有10个快捷下单数量
            {
                // Every value becomes a plain item, interval or not, with the value as Item1 and
                // the numbered label as Item2.
                items.Add(new FrequentlyUsedCountItem(arrays[i], ResourcesHelper.GetResource("Res_CommonlyUsed", WordsType.Prefix) + ResourcesHelper.GetResource(WConst.NumberTextsMap[i + 1])));
                // "10000-50000" splits into two parts and qualifies; "1-2-3", or a negative start
                // such as "-5-10", gives three parts and stays plain text.
                if (!string.IsNullOrWhiteSpace(arrays[i]) && arrays[i].Contains("-") && arrays[i].Split('-').Length == 2)
                {
                    // The slot is recorded before parsing, so an unparsable interval still keeps
                    // IntervalItems aligned with _IntervalSlots.
                    _IntervalSlots.Add(i);
                    // IsDoubleNotNaN accepts decimals such as "1.5", which double.Parse then
                    // reads as they are.
                    if (arrays[i].Split('-')[0].Trim().IsDoubleNotNaN() && arrays[i].Split('-')[1].Trim().IsDoubleNotNaN())//能转换成数字
                    {
                        var start = double.Parse(arrays[i].Split('-')[0].Trim());
                        var end = double.Parse(arrays[i].Split('-')[1].Trim());
                        intervalCountItems.Add(new FrequentIntervalCountItem(ResourcesHelper.GetResource("Res_CommonlyUsed", WordsType.Prefix) + ResourcesHelper.GetResource(WConst.NumberTextsMap[i + 1]), start, end));
                    }
                    else
                    {
                        // Parts that are not numbers yield a 0-0 interval, which the user can then
                        // edit.
                        intervalCountItems.Add(new FrequentIntervalCountItem(ResourcesHelper.GetResource("Res_CommonlyUsed", WordsType.Prefix) + ResourcesHelper.GetResource(WConst.NumberTextsMap[i + 1]), 0, 0));
                    }
                }
            }
            // Assigning through the setter raises change notification for the newly built list.
            IntervalItems = intervalCountItems;
            
            return items;
        }

        protected override void SaveItems(IEnumerable<FrequentlyUsedCountItem> items)
        {
            // Nothing is saved until LoadItems has built IntervalItems.
            if (IntervalItems == null)
                return;
            Init();
            if (IntervalKeyList == null || IntervalKeyList.Length == 0)
                return;

            List<SystemParamValueField> systemParamValueFields = new List<SystemParamValueField>();
            // i is the position in items and indexes IntervalKeyList, and j maps it to
            // IntervalItems; with values "100", "10000-50000" and "5-9" the slots are [1, 2], so
            // the item at i = 2 takes its text from IntervalItems[1].
            int i = 0;
            foreach (var item in items)
            {
                // Items without an interval keep their own text; IntervalKeyList[i++]
                // assumes items has no more entries than keys.
                int j = _IntervalSlots.IndexOf(i);
                if (j >= 0 && j < IntervalItems.Count)
                {
                    // Values format as doubles, e.g. 10000 and 50000 give "10000-50000", which
                    // parses back with double.Parse.
                    item.Item1 = $"{IntervalItems[j].Item2}-{IntervalItems[j].Item3}";
                }
                WHelper.AddToSaveSystemParamValueField(systemParamValueFields, IntervalKeyList[i++], item.Item1);
            }
            // All fields are collected first and then saved in a single call.
            WHelper.SaveSystemParamValueField(systemParamValueFields);
        }

        private System.Windows.Input.ICommand _IntervalSaveCommand;
        public System.Windows.Input.ICommand IntervalSaveCommand
        {
            get
            {
                // Created on first access and cached.
                if (_IntervalSaveCommand == null)
                {
                    _IntervalSaveCommand = new Common.RelayCommand(
                        param =>
                        {
                            foreach (var item in IntervalItems)
                            {
                                // Only a start greater than its end is rejected; an equal start
                                // and end pass and are saved.
                                if (item.Item2 > item.Item3)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(item.Item1 + "区间的结束值不能小于等于开始值", ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                            }
                            // Reached only when no item failed the check, so one bad interval
                            // stops the whole save.
                            SaveCommand.Execute(null);
                        },
                        param => 
                        {
                            // Disabled until intervals are loaded, and while any start or end is
                            // NaN.
                            if (IntervalItems == null)
                            {
                                return false;
                            }
                            foreach (var item in IntervalItems)
                            {
                                if (double.IsNaN(item.Item2))
                                {
                                    return false;
                                }
                                if (double.IsNaN(item.Item3))
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                        );
                }
                return _IntervalSaveCommand;
            }
        }
    }


    /// <summary>
    /// Interval row: Item1 is the numbered label, Item2 the start and Item3 the end, and each
    /// setter goes through UpdateProperty.
    /// </summary>
    public class FrequentIntervalCountItem : BindableBase
    {
        private string _Item1;
        public string Item1
        {
            get
            {
                return _Item1;
            }
            set
            {
                UpdateProperty(ref _Item1, value);
            }
        }

        private double _Item2;
        public double Item2
        {
            get
            {
                return _Item2;
            }
            set
            {
                UpdateProperty(ref _Item2, value);
            }
        }

        private double _Item3;
        public double Item3
        {
            get
            {
                return _Item3;
            }
            set
            {
                UpdateProperty(ref _Item3, value);
            }
        }

        public FrequentIntervalCountItem(string item1, double item2, double item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }
    }
}
