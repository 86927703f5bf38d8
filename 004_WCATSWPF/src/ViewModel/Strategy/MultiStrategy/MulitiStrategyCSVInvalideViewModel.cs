/*
 * Backs a closeable dialog that lists the CSV-imported portfolio records and lets the user narrow
 * the list to invalid ones. The records come in through the constructor. The invalid count is set
 * from outside and only raised as a change notification here. Turning IsJustShowInvalide on
 * installs a filter on the collection's default view that keeps records
 * MultiStrategyPortfolioElementValidator rejects. Turning it off removes the filter. Because the
 * default view is shared by every binding over the same collection, the filter applies to all of
 * them.
 */
using System.Collections.Generic;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.Strategy.MultiStrategy
{
    /// <summary>
    /// 多标的组合策略：CSV导入，无效记录提示ViewModel
    /// </summary>
    public class MulitiStrategyCSVInvalideViewModel : CloseableViewModel
    {
        /// <summary>
        /// The sequence is kept as given; any view filtering acts on the default view of this same
        /// instance.
        /// </summary>
        public MulitiStrategyCSVInvalideViewModel(IEnumerable<PortfolioExtendComponetViewModel> lines)
        {
            Lines = lines;
        }

        #region Properties

        /// <summary>
        /// 加载的总记录集
        /// </summary>
        public IEnumerable<PortfolioExtendComponetViewModel> Lines { get; private set; }

        /// <summary>
        /// Nothing in this class computes this value; whoever creates the view model has to assign
        /// it.
        /// </summary>
        private int _InvalideCount;
        /// <summary>
        /// 无效记录条数
        /// </summary>
        public int InvalideCount
        {
            get { return _InvalideCount; }
            set
            {
                // Notifying only on a real change avoids redundant binding updates when the same
                // count is assigned again.
                if (_InvalideCount != value)
                {
                    _InvalideCount = value;
                    OnPropertyChanged("InvalideCount");
                }
            }
        }

        private bool _IsJustShowInvalide;
        /// <summary>
        /// 是否仅显示无效数据
        /// </summary>
        public bool IsJustShowInvalide
        {
            get { return _IsJustShowInvalide; }
            set
            {
                if (_IsJustShowInvalide != value)
                {
                    _IsJustShowInvalide = value;
                    OnPropertyChanged("IsJustShowInvalide");
                    if (_IsJustShowInvalide)
                    {
                        ListCollectionView collectionView = CollectionViewSource.GetDefaultView(Lines) as ListCollectionView;
                        // Asks the view to re-evaluate the filter when items change, not only when
                        // the filter is assigned.
                        collectionView.IsLiveFiltering = true;
                        // An existing filter is left in place, so a filter installed elsewhere on
                        // this shared view is not replaced.
                        if (collectionView.Filter == null)
                        {
                            collectionView.Filter = item => !MultiStrategyPortfolioElementValidator.IsValide(item as PortfolioExtendComponetViewModel);
                        }
                    }
                    else
                    {
                        ListCollectionView collectionView = CollectionViewSource.GetDefaultView(Lines) as ListCollectionView;
                        // Clears whatever filter the default view has, including one not set by
                        // this class, so every record shows again.
                        collectionView.Filter = null;
                    }
                }
            }
        }
        #endregion
    }

}
