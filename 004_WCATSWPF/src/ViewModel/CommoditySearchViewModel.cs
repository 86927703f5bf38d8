/*
 * Provides a commodity search box with a result list for binding. Each change to SearchText runs a
 * search on the shared commodity index and replaces the list with up to 15 matches. When
 * AcceptTypes is set, the matches are filtered to the commodity types it lists.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    public class CommoditySearchViewModel : BaseViewModel
    {
        private string _SearchText;

        /// <summary>
        /// A single instance that is never replaced, so bindings keep the same collection while
        /// ReplaceRange swaps its contents.
        /// </summary>
        private ObservableRangeCollection<ModelCATSEditCommodity> _ComodityList = new ObservableRangeCollection<ModelCATSEditCommodity>();

        private string _AcceptTypes;
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                if (_SearchText != value)
                {
                    _SearchText = value;
                    OnPropertyChanged("SearchText");
                    OnSearchTextChanged();
                }
            }
        }

        public ObservableRangeCollection<ModelCATSEditCommodity> CommodityList
        {
            get
            {
                return _ComodityList;
            }
        }

        public string AcceptTypes
        {
            get { return _AcceptTypes; }
            set
            {
                if (_AcceptTypes != value)
                {
                    _AcceptTypes = value;
                    OnPropertyChanged(nameof(AcceptTypes));
                }
            }
        }

        protected IEnumerable<string> AcceptTypesList
        {
            // Null or empty AcceptTypes yields no entries, so no type restriction applies.
            get { return string.IsNullOrEmpty(AcceptTypes) ? Enumerable.Empty<string>() : AcceptTypes.Split(','); }
        }

        private void OnSearchTextChanged()
        {
            // The top 15 matches are wrapped for editing and replace the whole list in one range
            // operation.
            CommodityList.ReplaceRange(SearchTopCommodities(SearchText, 15).Select(x => new ModelCATSEditCommodity(x)));
        }

        public IEnumerable<Commodity> SearchTopCommodities(string text, int topCount)
        {
            var search = CommodityIndexer.GetInstance();
            // Types are matched exactly against the comma-split entries, without trimming; for
            // example "A, B" accepts "A" and " B" but not "B". AcceptTypesList is split again for
            // each candidate, and Take stops after topCount matches.
            return search.Search(text, null, "").Where(x => !AcceptTypesList.Any() || AcceptTypesList.Contains(x.m_strCommodityType)).Take(topCount);
        }
    }

}
