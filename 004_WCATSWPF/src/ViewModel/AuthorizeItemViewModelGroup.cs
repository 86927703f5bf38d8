/*
 * Builds a two-level tree of authorization groups with a tri-state check over
 * AuthorizeItemViewModel rows. Each group watches its Items, recounts Status from the rows, and
 * derives from Status a resource key for its button text and a sort rank. A group formed by
 * Catsacct creates, through AuthorizeItemViewModelGroupWrapper, one child group per ProductId
 * among its rows. Setting Status on a parent makes every child recount its own rows. HeaderString
 * is composed from the group's first row and rebuilt when GroupName is set or the items change.
 */
using CATSBizManager_CSharp;
using System.Collections.Specialized;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel
{
    public class AuthorizeItemViewModelGroup : BaseViewModel
    {
        private string _AuthorizeText = string.Empty;
        /// <summary>
        /// Null means some, but not all, of the countable rows are authorized.
        /// </summary>
        private bool? _Status = false;
        private int _SortStatus;
        private string _GroupName;
        private IEnumerable<AuthorizeItemViewModelGroup> _ChildGroups;
        private string _ChildGroupPropertyName;
        private string _ParentGroupPropertyName;
        private string _HeaderString;

        public string AuthorizeText
        {
            get
            {
                return _AuthorizeText;
            }
            set
            {
                if (_AuthorizeText != value)
                {
                    _AuthorizeText = value;
                    OnPropertyChanged(nameof(AuthorizeText));
                }
            }
        }

        public bool? Status
        {
            get
            {
                return _Status;
            }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    OnPropertyChanged(nameof(Status));
                    // Text and sort rank follow Status. Children recompute from their own rows
                    // rather than copying this value, and their Status setters cascade further
                    // down.
                    UpdateAuthorizeText();
                    UpdateSortStatus();
                    if (ChildGroups != null)
                    {
                        foreach (AuthorizeItemViewModelGroup childGroup in ChildGroups)
                        {
                            childGroup.RefreshStatus();
                        }
                    }
                }
            }
        }

        public void RefreshStatus()
        {
            // allNumber counts authorized ordinary rows; selectedNumber counts rows whose account
            // type IsEQDAcctSpecial accepts, and those rows are left out of the comparison. Every
            // item is cast to AuthorizeItemViewModel, so any other item type throws.
            int allNumber = 0;
            int selectedNumber = 0;
            foreach (AuthorizeItemViewModel item in Items)
            {
                if (CATSBizBase.IsEQDAcctSpecial(item.Accttype))
                {
                    selectedNumber++;
                }
                else if (item.Status)
                {
                    allNumber++;
                }
            }
            // With 5 rows, 1 special and 4 authorized, 4 == 5 - 1 gives true; 0 authorized gives
            // false; 2 gives null. An empty group, or one of only special rows, yields 0 == 0 and
            // so true, because this test comes before the zero test.
            if (allNumber == Items.Count - selectedNumber)
            {
                Status = true;
            }
            else if (allNumber == 0)
            {
                Status = false;
            }
            else
            {
                Status = null;
            }
        }

        /// <summary>
        /// 排序关键属性
        /// </summary>
        public int SortStatus
        {
            get
            {
                return _SortStatus;
            }
            set
            {
                if (_SortStatus != value)
                {
                    _SortStatus = value;
                    OnPropertyChanged(nameof(SortStatus));
                }
            }
        }

        public string GroupName
        {
            get
            {
                return _GroupName;
            }
            set
            {
                if (_GroupName != value)
                {
                    _GroupName = value;
                    OnPropertyChanged(nameof(GroupName));

                    // The header depends on the property this group was formed from. For Catsacct,
                    // a group whose first row matches the account returned by
                    // CATSAccountInfoAdapter gets a fixed resource key. Any other account shows
                    // the client name, the group name in parentheses and a localized suffix.
                    if (ParentGroupPropertyName == "Catsacct" && Items.Count > 0)
                    {
                        AuthorizeItemViewModel view = (AuthorizeItemViewModel)Items[0];
                        if (view.Catsacct == CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount)
                        {
                            HeaderString = _SeleManagerHeaderString;
                        }
                        else
                        {
                            HeaderString = view.ClientName + "(" + GroupName + ")   " + ResourcesHelper.GetResource("Res_ManagedProducts", null);
                        }

                    }
                    else if (ParentGroupPropertyName == "ProductId" && Items.Count > 0)
                    {
                        AuthorizeItemViewModel view = (AuthorizeItemViewModel)Items[0];
                        // For ProductId the header is the product name followed by its id in
                        // parentheses.
                        HeaderString = view.ProductName + "(" + view.ProductId + ")";
                    }
                    else
                    {
                        // Any other grouping, or an empty group, shows the group name itself.
                        HeaderString = value;
                    }
                }
            }
        }

        public ReadOnlyObservableCollection<object> Items { get; private set; }

        public IEnumerable<AuthorizeItemViewModelGroup> ChildGroups
        {
            get
            {
                return _ChildGroups;
            }
            private set
            {
                if (_ChildGroups != value)
                {
                    _ChildGroups = value;
                    OnPropertyChanged(nameof(ChildGroups));
                }
            }
        }

        public string ChildGroupPropertyName
        {
            get
            {
                return _ChildGroupPropertyName;
            }
            private set
            {
                if (_ChildGroupPropertyName != value)
                {
                    _ChildGroupPropertyName = value;
                    OnPropertyChanged(nameof(ChildGroupPropertyName));
                }
            }
        }

        public string ParentGroupPropertyName
        {
            get
            {
                return _ParentGroupPropertyName;
            }
            private set
            {
                if (_ParentGroupPropertyName != value)
                {
                    _ParentGroupPropertyName = value;
                    OnPropertyChanged(nameof(ParentGroupPropertyName));
                }
            }
        }

        public string HeaderString
        {
            get
            {
                return _HeaderString;
            }
            set
            {
                if (_HeaderString != value)
                {
                    _HeaderString = value;
                    OnPropertyChanged(nameof(HeaderString));
                }
            }
        }

        /// <summary>
        /// Returns a resource key string, not looked-up text.
        /// </summary>
        public static string _SeleManagerHeaderString
        {
            get
            {
                return "Res_ProductsWithoutDesignatedInvestmentAdviser";
            }
        }

        /// <summary>
        /// Items must be assigned before RefreshStatus reads it. _Status already starts false, so a
        /// computed false leaves the Status setter silent; that is why AuthorizeText and SortStatus
        /// are also set explicitly below.
        /// </summary>
        public AuthorizeItemViewModelGroup(ReadOnlyObservableCollection<object> collection, string parentPropertyName) : base()
        {
            this.Items = collection;
            RefreshStatus();
            UpdateAuthorizeText();
            ((INotifyCollectionChanged)this.Items).CollectionChanged += delegate (object o, NotifyCollectionChangedEventArgs e)
            {
                // Repeats the header rules of GroupName on each item change, without the fallback
                // to the group name, then recounts Status. ParentGroupPropertyName is assigned
                // further down, but this handler only runs on later changes, when it is already
                // set.
                if (ParentGroupPropertyName == "Catsacct" && Items.Count > 0)
                {
                    AuthorizeItemViewModel view = (AuthorizeItemViewModel)Items[0];
                    if (view.Catsacct == CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount)
                    {
                        HeaderString = _SeleManagerHeaderString;
                    }
                    else
                    {
                        HeaderString = view.ClientName + "(" + GroupName + ")   " + ResourcesHelper.GetResource("Res_ManagedProducts", null);
                    }
                }
                else if (ParentGroupPropertyName == "ProductId" && Items.Count > 0)
                {
                    AuthorizeItemViewModel view = (AuthorizeItemViewModel)Items[0];
                    HeaderString = view.ProductName + "(" + view.ProductId + ")";
                }

                RefreshStatus();
            };

            UpdateSortStatus();

            // Set after the first RefreshStatus, whose Status change therefore finds ChildGroups
            // still null and reaches no children.
            this.ParentGroupPropertyName = parentPropertyName;
            this.ChildGroupPropertyName = GetChildGroupPropertyName(parentPropertyName);
            if (!string.IsNullOrEmpty(this.ChildGroupPropertyName))
            {
                // Regroups this group's rows by the child property; each child group sees the
                // subset of rows sharing one value of that property.
                AuthorizeItemViewModelGroupWrapper wrapper = new AuthorizeItemViewModelGroupWrapper(this.Items, this.ChildGroupPropertyName);
                this.ChildGroups = wrapper.Groups;
            }
        }

        private string GetChildGroupPropertyName(string parentPropertyName)
        {
            // Only account-level groups nest: Catsacct yields ProductId children, and every other
            // name, ProductId included, yields none, which ends the tree at two levels.
            if (parentPropertyName == "Catsacct")
            {
                return "ProductId";
            }
            else
            {
                return string.Empty;
            }
        }

        private void UpdateAuthorizeText()
        {
            // A partly authorized group (null) offers granting like an unauthorized one; only a
            // fully authorized group offers cancelling.
            if (_Status == false)
            {
                AuthorizeText = "Res_ToGrantAuthorization";
            }
            else if (_Status == true)
            {
                AuthorizeText = "Res_Cancel";
            }
            else if (_Status == null)
            {
                AuthorizeText = "Res_ToGrantAuthorization";
            }
        }

        private void UpdateSortStatus()
        {
            // Ascending order puts fully authorized groups first (0), then partial ones (1), then
            // unauthorized ones (2).
            if (_Status == false)
            {
                SortStatus = 2;
            }
            else if (_Status == true)
            {
                SortStatus = 0;
            }
            else if (_Status == null)
            {
                SortStatus = 1;
            }
        }
    }
}
