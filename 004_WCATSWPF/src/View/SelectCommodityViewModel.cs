/*
 * Backs a commodity picker dialog that searches the commodity index, keeps only stock items of
 * subtype "10", and closes the dialog once the user confirms a selection. The constructor wraps
 * _Searches in a synchronized collection view guarded by ViewLock, attaches an
 * ItemsSelectionManager to that view, and runs the search at once with the default text.
 * AddCommand closes the dialog only if at least one entry is selected. AddBatchCommand instead
 * picks up to Num entries at random and closes the dialog. Each command catches its own exceptions
 * and shows them in an error box.
 */
using MessageBoxUtils;
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;

namespace WCATSWPF.View
{
    public class SelectCommodityViewModel : ViewModelBase
    {
        private RelayCommand _SearchCommand;
        private RelayCommand _AddCommand;

        private SelectCommodityView selectCommodityView;


        /// <summary>
        /// Number of entries AddBatchCommand marks as selected.
        /// </summary>
        public int Num
        {
            get
            {
                return _Num;
            }
            set
            {
                if (_Num != value)
                {
                    _Num = value;
                    OnPropertyChanged("Num");
                }
            }
        }

        public string Search
        {
            get
            {
                return _Search;
            }
            set
            {
                if (_Search != value)
                {
                    _Search = value;
                    OnPropertyChanged("Search");
                }
            }
        }

        public SyncNeedListCollecitonView View { get; set; }

        /// <summary>
        /// Defaults: batch size 40 and search text "6000", which the constructor's first search
        /// uses.
        /// </summary>
        protected int _Num = 40;
        protected string _Search = "6000";
        /// <summary>
        /// Shared lock that both the collection view and the selection manager are created with.
        /// </summary>
        readonly object ViewLock = new object();

        /// <summary>
        /// View and SelectionManager are built over this instance in the constructor; later
        /// searches refill it in place rather than replacing it.
        /// </summary>
        protected ObservableCollection<CommodityEntry> _Searches = new ObservableCollection<CommodityEntry>();
        public SelectCommodityViewModel(SelectCommodityView selectCommodityView)
        {
            this.selectCommodityView = selectCommodityView;
            // The view must exist before the selection manager, which is built on top of it.
            View = SyncNeedListCollecitonView.SafeCreateView(_Searches, ViewLock);
            SelectionManager = new ItemsSelectionManager(View, ViewLock);
            SelectionManager.IsEditingIteration = true;
            // Runs synchronously during construction, so the list is already filled when the
            // dialog shows.
            SearchCommand.Execute(null);
        }

        public ItemsSelectionManager SelectionManager { get; set; }
        public ObservableCollection<CommodityEntry> Searches
        {
            get { return _Searches; }
            set
            {
                if (_Searches != value)
                {
                    _Searches = value;
                    OnPropertyChanged("Searches");
                }
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                if (this._SearchCommand == null)
                {
                    this._SearchCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            // The query is deferred: Search is called here, but the Where filter
                            // and the CommodityEntry wrapping run later, inside AddRange, after
                            // the list has been cleared.
                            var items = CommodityIndexer.GetInstance().Search(Search, null, "")
                            .Where(p => 
                            p.m_strCommodityType == CATSBizBase.COM_TYPE_STOCK && p.m_strCommoditySubType == "10")
                            .Select(p => new CommodityEntry(p));
                            // Clearing and refilling the same collection keeps View and
                            // SelectionManager bound to it.
                            Searches.Clear();
                            Searches.AddRange(items);


                        }
                        catch (Exception ex)
                        {
                            // An indexer failure is shown to the user and the dialog stays open.
                            WPFMessageBox.ShowError(ex);
                        }
                    }, param => true);
                }
                return this._SearchCommand;
            }
        }



        public ICommand AddCommand
        {
            get
            {
                if (this._AddCommand == null)
                {
                    this._AddCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            // GetItems throws when nothing is selected, so DialogResult is skipped
                            // and the dialog stays open with the message shown.
                            GetItems();
                            this.selectCommodityView.DialogResult = true;
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex);
                        }
                    }, param => true);
                }
                return this._AddCommand;
            }
        }

        private RelayCommand _AddBatchCommand;

        public ICommand AddBatchCommand
        {
            get
            {
                if (this._AddBatchCommand == null)
                {
                    this._AddBatchCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            // Earlier manual selections are cleared first, so the batch replaces
                            // them instead of adding to them.
                            foreach (var item in Searches)
                            {
                                item.IsSelected = false;
                            }
                            // Seeded from a fresh GUID's hash, so batches made in quick succession
                            // do not repeat the same sequence.
                            Random rd = new Random(Guid.NewGuid().GetHashCode());

                            // Takes the first Num entries that GetRandomItems yields. With 100
                            // results and Num 40, exactly 40 are selected. With 10 results, all 10
                            // are selected. With Num 0, none are selected and the dialog still
                            // closes.
                            foreach (var item in Searches.GetRandomItems(rd).Take(Num))
                            {
                                item.IsSelected = true;
                            }
                            this.selectCommodityView.DialogResult = true;
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex);
                        }
                    }, param => true);
                }
                return this._AddBatchCommand;
            }
        }

        /// <summary>
        /// Returns the entries the selection manager reports as selected; an empty result raises an
        /// exception carrying a localized message.
        /// </summary>
        public List<CommodityEntry> GetItems()
        {
            var item = SelectionManager.GetSelectedItemsEx<CommodityEntry>(false);
            if (item.Count == 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectAtLeastOneItem"));
            }
            return item;
        }


    }





}
