/*
 * Holds the component lines read from a CSV, with a count of invalid ones, and lets the view
 * narrow the display to the lines that fail FutureStockArbPortfolioElementValidator. Turning
 * IsJustShowInvalide on installs a live filter on the default collection view of Lines. Turning it
 * off removes the filter, so every line shows again.
 */
using System.Collections.Generic;
using System.Windows.Data;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbCSVInvalideViewModel : CloseableViewModel
    {
        public IEnumerable<FutureStockArbPortfolioComponentViewModel> Lines
        {
            get;
            private set;
        }

        private int _InvalideCount;
        public int InvalideCount
        {
            get { return _InvalideCount; }
            set
            {
                if (_InvalideCount != value)
                {
                    _InvalideCount = value;
                    OnPropertyChanged("InvalideCount");
                }
            }
        }

        private bool _IsJustShowInvalide;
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
                        // The as-cast needs the default view of Lines to be a ListCollectionView,
                        // as it is for a list. Live filtering re-evaluates lines as they change,
                        // and an existing filter is kept rather than replaced.
                        var collectionView = CollectionViewSource.GetDefaultView(Lines) as ListCollectionView;
                        collectionView.IsLiveFiltering = true;
                        if (collectionView.Filter == null)
                        {
                            collectionView.Filter = x =>
                            {
                                return !FutureStockArbPortfolioElementValidator.IsValide(x as FutureStockArbPortfolioComponentViewModel);
                            };
                        }
                    }
                    else
                    {
                        var collectionView = CollectionViewSource.GetDefaultView(Lines) as ListCollectionView;
                        collectionView.Filter = null;
                    }
                }
            }

        }

        /// <summary>
        /// Lines is fixed at construction; InvalideCount has a public setter and is filled in
        /// separately.
        /// </summary>
        public FutureStockArbCSVInvalideViewModel(IEnumerable<FutureStockArbPortfolioComponentViewModel> lines) : base()
        {
            this.Lines = lines;
        }

    }
}
