/*
 * Provides a settings window model for a list of frequently used counts and a concrete version for
 * three quick quantity presets. The base constructor loads the items through the abstract
 * LoadItems; SaveCommand checks that every item is a positive integer string, saves through
 * SaveItems, marks HasSaved, calls every registered handler and closes the window. Handlers are
 * kept in a static list of weak references shared by all instances and subclasses, so registering
 * does not keep a handler alive. FrequentCountViewModel sets up its keys and defaults lazily
 * because LoadItems runs from the base constructor, before the derived constructor body.
 */
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Trade
{
    public abstract class FrequentCountSettingViewModel : CloseableViewModel
    {
        private IEnumerable<FrequentlyUsedCountItem> _Items;
        public IEnumerable<FrequentlyUsedCountItem> Items
        {
            get { return _Items; }
            private set
            {
            if (this._Items != value)
            {
                this._Items = value;
                this.OnPropertyChanged("Items");
            }
        }
        }

        private System.Windows.Input.ICommand _SaveCommand;
        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                if (this._SaveCommand == null)
                {
                    this._SaveCommand = new RelayCommand((param) =>
                    {
                        // Starts true, so an empty item list passes the check and is saved; the
                        // loop stops at the first item that fails.
                        bool bIsNumber = true;
                        foreach (FrequentlyUsedCountItem item in Items)
                        {
                            bIsNumber = this.IsInteger(item.Item1);
                            if (!bIsNumber)
                                break;
                        }
                        if (bIsNumber)
                        {
                            this.SaveItems(Items);

                            //设置HasSaved
                            HasSaved = true;

                            //执行 handler
                            this.DoHandler();

                            this.CloseCommand.Execute(null);
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseEnterAPositiveInteger"), ResourcesHelper.GetResource("Res_Remind"));
                        }

                    });
                }
                return this._SaveCommand;
            }
        }

        protected FrequentCountSettingViewModel()
        {
            // LoadItems is a virtual call made before any derived constructor body has run, so an
            // override can rely only on its field initializers or on lazy setup.
            this.Items = this.LoadItems();
            this.HasSaved = false;
        }

        /****************************************/
        /*** 是否有效的判断 */
        protected bool IsInteger(String value)
        {
            // Matches digit strings with at least one non-zero digit: "100" and "007" pass, while
            // "0", "", "-5" and "1.5" fail.
            string massValue = @"^[0-9]*[1-9][0-9]*$";
            //用正则做判断(原方法为catch exception,在调用链中多处会弹出异常框的情况下不适用.*兼容方式：if(value.IndexOf(".") >=0 ) 则为非整数)
            return System.Text.RegularExpressions.Regex.IsMatch(value, massValue);
        }

        /*** 是否有效的判断 */
        /****************************************/

        /****************************************/
        /*** loadsave*/
        protected abstract IEnumerable<FrequentlyUsedCountItem> LoadItems();
        protected abstract void SaveItems(IEnumerable<FrequentlyUsedCountItem> items);
        /*** loadsave*/
        /****************************************/
        #region Handler执行
        /// <summary>
        /// 是否保存
        /// </summary>
        public bool HasSaved { get; private set; }


        /// <summary>
        /// Handler，执行收集
        /// </summary>
        private static List<WeakReference<EventHandler>> _HandlerList = new List<WeakReference<EventHandler>>();
        private void DoHandler()
        {
            // Dead references are gathered during the loop and removed afterwards, because a List
            // cannot be changed while it is being enumerated.
            List<Object> removeDeadReferenceList = new List<Object>();
            EventHandler handler;
            foreach (var reference in _HandlerList)
            {
                if (reference.TryGetTarget(out handler))
                {
                    // Each live handler gets this view model as the sender.
                    handler(this, new EventArgs());
                }
                else
                {
                    //如果handler已经不存在，则认为Dead
                    //记录 dead项
                    removeDeadReferenceList.Add(reference);
                }
            }

            //清空Dead项
            if (removeDeadReferenceList.Count > 0)
            {
                _HandlerList.RemoveAll(x => removeDeadReferenceList.Contains(x));
            }
        }

        // 注册DoHandler()执行时 调用的 handler
        public static void RegisterUpdate(EventHandler handler)
        {
            if (handler != null)
            {
                foreach (var reference in _HandlerList)
                {
                    EventHandler findHandler;
                    // A handler equal to one already registered and still alive is not added
                    // again; delegate equality compares target and method.
                    if (reference.TryGetTarget(out findHandler) && findHandler == handler)
                    {
                        //找到如出一辙的 handler，退出添加
                        return;
                    }
                }

                // 没找到的话，做 weak reference 添加
                _HandlerList.Add(new WeakReference<EventHandler>(handler));
            }
        }
        #endregion
    }

    public class FrequentCountViewModel : FrequentCountSettingViewModel
    {

        public FrequentCountViewModel() : base()
        {

        }
        // 配置 key/default values
        // key list/key default values 的索引号是一对一匹配的
        protected String[] QtyKeyList { get; set; }
        protected int[] QtyDefaultValueList { get; set; }
        /// <summary>
        /// Subclasses can override DoInit to set other keys and defaults; it runs once, on the
        /// first LoadItems or SaveItems call.
        /// </summary>
        protected virtual void DoInit()
        {
            QtyKeyList = new String[] { KEY_ORDERBOX_QUICK_QTY1, KEY_ORDERBOX_QUICK_QTY2, KEY_ORDERBOX_QUICK_QTY3 };
            QtyDefaultValueList = new int[] { 100, 200, 500 };
        }

        /// <summary>
        /// Its initializer runs before the base constructor, so it is already false when the base
        /// constructor calls LoadItems.
        /// </summary>
        private bool _bInited = false;
        private void Init()
        {
            if (_bInited == false)
            {
                DoInit();
                _bInited = true;
            }
        }

        private const string KEY_ORDERBOX_QUICK_QTY1 = "trade.orderboxStockQuick.qty1";
        private const string KEY_ORDERBOX_QUICK_QTY2 = "trade.orderboxStockQuick.qty2";
        private const string KEY_ORDERBOX_QUICK_QTY3 = "trade.orderboxStockQuick.qty3";

        private IList<String> LoadQtySettingValues()
        {
            IList<String> result = new List<String>();
            // If the lists are missing, empty or of unequal length, an empty list is returned and
            // no items are shown.
            if (QtyKeyList != null && QtyKeyList.Length > 0 &&
                QtyDefaultValueList != null && QtyDefaultValueList.Length == QtyKeyList.Length)
            {
                ConcurrentDictionary<String, String> sysParams = GlobalHelper.GetInstance().GlobalSystemParam;
                for (int i = 0; i < QtyKeyList.Length; ++i)
                {
                    String key = QtyKeyList[i];
                    // Example: with no stored values the result is "100", "200", "500".
                    result.Add(sysParams.ContainsKey(key) ? sysParams[key] : QtyDefaultValueList[i].ToString());
                }
            }
            return result;
        }

        protected override IEnumerable<FrequentlyUsedCountItem> LoadItems()
        {
            this.Init();
            List<FrequentlyUsedCountItem> items = new List<FrequentlyUsedCountItem>();

            IList<String> qtySettingValues = this.LoadQtySettingValues();
            // Up to ten items are shown; each label uses the number text for i + 1.
            for(int i=0;i<Math.Min(10, qtySettingValues.Count); ++i)
            {
                items.Add(new FrequentlyUsedCountItem(qtySettingValues[i], ResourcesHelper.GetResource("Res_CommonlyUsed", WordsType.SmartOrderPriceType) + ResourcesHelper.GetResource(WConst.NumberTextsMap[i + 1])));
            }

            return items;
        }

        protected override void SaveItems(IEnumerable<FrequentlyUsedCountItem> items)
        {
            this.Init();
            // Without keys nothing is saved; items are matched to keys by position.
            if (QtyKeyList == null || QtyKeyList.Length <= 0)
                return;

            List<SystemParamValueField> fields = new List<SystemParamValueField>();
            int i = 0;
            foreach (FrequentlyUsedCountItem item in items)
            {
                WHelper.AddToSaveSystemParamValueField(fields, QtyKeyList[i++], item.Item1);
            }
            WHelper.SaveSystemParamValueField(fields, false, false);
        }
    }
}
