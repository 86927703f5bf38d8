/*
 * Narrows the stock account position view to fund holdings. It keeps the view's existing filter
 * and wraps it so that an item must pass that filter and also have a commodity type of
 * COM_TYPE_FUND. The wrapping is applied at construction and again whenever
 * CurrentAccountPositionView is raised as changed.
 */
using CATSBizManager_CSharp;
using System;
using System.ComponentModel;

using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.FJJJ
{
    public class StockAccountJJJJComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// Holds the filter found on the view before wrapping, so the new filter can still apply
        /// it.
        /// </summary>
        private Predicate<object> _OldPositionViewFilter = null;
        public StockAccountJJJJComprehensiveInfoViewModel()
        {
            this.PropertyChanged += StockAccountJJJJComprehensiveInfoViewModel_PropertyChanged;
            ChangePositionViewFilter();
        }

        bool IsFund(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return false;
            }

            Commodity fundInfo = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            return fundInfo != null && fundInfo.m_strCommodityType == CATSBizBase.COM_TYPE_FUND;
        }

        /// <summary>
        /// Does nothing while no position view exists. It is called again once the property change
        /// for CurrentAccountPositionView arrives.
        /// </summary>
        void ChangePositionViewFilter()
        {
            if (this.CurrentAccountPositionView != null)
            {
                _OldPositionViewFilter = this.CurrentAccountPositionView.Filter;

                // The filter is replaced under the view's SyncObject lock, so it isn't swapped
                // while the view is being used under that same lock.
                lock (this.CurrentAccountPositionView.SyncObject)
                {
                    this.CurrentAccountPositionView.Filter = (item) =>
                    {
                        var position = item as BasePositionViewModel;
                        if (_OldPositionViewFilter != null)
                        {
                            // The previous filter runs first, and the market data lookup is only
                            // done for items it keeps.
                            return _OldPositionViewFilter(item) && IsFund(position.SymbolFull);
                        }
                        else
                        {
                            return IsFund(position.SymbolFull);
                        }
                    };

                }
            }
        }

        private void StockAccountJJJJComprehensiveInfoViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentAccountPositionView")
            {
                ChangePositionViewFilter();
            }
        }
    }
}
