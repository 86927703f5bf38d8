/*
 * Splits a collection of authorization rows into AuthorizeItemViewModelGroup objects by one
 * property, using a CollectionViewSource with a PropertyGroupDescription. The groups are exposed
 * read-only through Groups. They are rebuilt as new objects whenever the view's list of groups
 * changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace WCATSWPF.ViewModel
{
    public class AuthorizeItemViewModelGroupWrapper
    {
        private ObservableCollection<AuthorizeItemViewModelGroup> _groups;
        public IEnumerable<AuthorizeItemViewModelGroup> Groups { get; private set; }

        private CollectionViewSource ViewSource = new CollectionViewSource();

        public AuthorizeItemViewModelGroupWrapper(ObservableCollection<AuthorizeItemViewModel> items, string groupPropertyName)
        {
            this.ViewSource.Source = items;
            DoGroup(this.ViewSource.View, groupPropertyName);
        }
        /// <summary>
        /// Overload used by AuthorizeItemViewModelGroup to regroup the rows of an existing view
        /// group.
        /// </summary>
        public AuthorizeItemViewModelGroupWrapper(ReadOnlyObservableCollection<object> items, string groupPropertyName)
        {
            this.ViewSource.Source = items;
            DoGroup(this.ViewSource.View, groupPropertyName);
        }

        private void DoGroup(ICollectionView view, string groupPropertyName)
        {
            _groups = new ObservableCollection<AuthorizeItemViewModelGroup>();
            Groups = new ReadOnlyObservableCollection<AuthorizeItemViewModelGroup>(_groups);

            view.GroupDescriptions.Add(new PropertyGroupDescription(groupPropertyName));

            ((INotifyCollectionChanged)view.Groups).CollectionChanged += delegate (object sender, NotifyCollectionChangedEventArgs arg)
            {
                // Any change to the set of groups discards every group object and builds fresh
                // ones, so state held by earlier groups is not carried over. Names are cast to
                // string, so the grouping property must yield strings or null.
                _groups.Clear();
                foreach (CollectionViewGroup subCvg in view.Groups)
                {
                    // The grouping property is passed on as the group's parent property name,
                    // which decides its header and whether it nests further.
                    var group = new AuthorizeItemViewModelGroup(subCvg.Items, groupPropertyName);
                    group.GroupName = (string)subCvg.Name;
                    _groups.Add(group);
                }
            };

            // Builds the initial groups; the handler above only covers later changes.
            _groups.Clear();
            foreach (CollectionViewGroup cvg in view.Groups)
            {
                var group = new AuthorizeItemViewModelGroup(cvg.Items, groupPropertyName);
                group.GroupName = (string)cvg.Name;
                _groups.Add(group);
            }
        }
    }
}
