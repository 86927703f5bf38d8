/*
 * Lists client strategy orders, showing only Python strategy orders or only Java strategy orders
 * depending on IsJavaMode. It can optionally narrow the list to orders from the current script
 * file. The collection is built on first load and rebuilt through the dispatcher whenever the
 * narrowing flag changes.
 */
using System;
using System.Windows;
using DordeRo;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.ClientStrategy
{
    /// <summary>
    /// 报单视图模型
    /// </summary>
    public class CSOrdersViewModel : CloseableViewModel
    {
        #region 业务属性

        /// <summary>
        /// Replaced with a new instance rather than refiltered, because the filter is fixed when
        /// the collection is constructed.
        /// </summary>
        private EnhanceOrderUpdateCollectionViewModel _OrderCollection;
        /// <summary>
        /// 报单集合
        /// </summary>
        public EnhanceOrderUpdateCollectionViewModel OrderCollection
        {
            get { return _OrderCollection; }
            private set
            {
                if (_OrderCollection != value)
                {
                    _OrderCollection = value;
                    OnPropertyChanged("OrderCollection");
                }
            }
        }

        private bool _JustShowCurrentFileOrders;
        /// <summary>
        /// 仅显示本文件的报单
        /// </summary>
        public bool JustShowCurrentFileOrders
        {
            get { return _JustShowCurrentFileOrders; }
            set
            {
                if (_JustShowCurrentFileOrders != value)
                {
                    _JustShowCurrentFileOrders = value;
                    OnPropertyChanged("JustShowCurrentFileOrders");
                    //刷新视图
                    if (OrderCollection != null)
                    {
                        // Rebuilds only if the collection has already been loaded; before that,
                        // OnFirstLoad builds it with the current flag.
                        Application.Current.Dispatcher.BeginInvoke(() => {
                            this.LoadOrders();
                        }, null);
                    }
                }
            }
        }
        protected override void OnFirstLoad(object param)
        {
            // The collection is built before the base class handles first load.
            this.LoadOrders();
            base.OnFirstLoad(param);
        }
        #endregion

        public string CSFileName { get; private set; }
        public bool IsJavaMode { get; set; }

        public CSOrdersViewModel(string fileName,bool isJavaMode)
        {
            CSFileName = fileName;
            IsJavaMode = isJavaMode;
            // The handler does nothing on closing.
            this.RequestClosing += new EventHandler(CSOrdersViewModel_RequestClosing);
        }

        void CSOrdersViewModel_RequestClosing(object sender, EventArgs e)
        {
        }

        private void LoadOrders()
        {
            // The collection starts with its "all orders" option checked.
            OrderCollection = new EnhanceOrderUpdateCollectionViewModel(OrderFilter)
            {
                CheckedOrderText = EnhanceOrderUpdateCollectionViewModel._OrderAllText
            };
        }

        /// <summary>
        /// CorrType selects Python or Java orders. When narrowing, CorrId must start with the file
        /// name plus "@", so for "demo.py" an ID "demo.py@1" matches, but "demo.py2@1" and
        /// "old_demo.py@1" do not.
        /// </summary>
        private bool OrderFilter(OrderUpdateViewModel order)
        {
            return ((order.CorrType == "CLIENT_PYTHONSTRATEGY_ORDER" && !IsJavaMode) || (order.CorrType == "CLIENT_JAVASTRATEGY_ORDER" && IsJavaMode))
                && (!JustShowCurrentFileOrders || order.CorrId.IndexOf(CSFileName + "@") == 0);
        }
    }
}
