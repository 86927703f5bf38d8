/*
 * Offers a fixed list of five investment-type choices for multi-selection and keeps a summary text
 * in step with what is picked. The constructor wraps the list in an ItemsSelectionManager, listens
 * for its SelectedCount changes, and queues an edit command on the UI dispatcher. Each count
 * change rebuilds the comma-joined names and the count text, then raises SelectChanged so owners
 * can read the picks through GetSelectedAccount. InvTypeViewModel is the selectable item, holding
 * a display name, a key value and selection and editable flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class MultiSelectInvTypeViewModel : BaseViewModel
    {
        /// <summary>
        /// Placeholder prompt shown while nothing is selected; the change handler restores this
        /// same text when the selection empties.
        /// </summary>
        private string _SelectedAccountString="请选择投资类型！";

        public event EventHandler SelectChanged;
        /// <summary>
        /// Each entry takes its display Name from EInvType.GetInvTypeText for its own KValue, so
        /// Name and KValue stay paired.
        /// </summary>
        private ObservableCollection<InvTypeViewModel> CloneLoginedAccounts { get; set; } = new ObservableCollection<InvTypeViewModel> {
            new InvTypeViewModel(){Name=EInvType.GetInvTypeText("4"),KValue="4"},
            new InvTypeViewModel(){Name=EInvType.GetInvTypeText("1"),KValue="1"},
            new InvTypeViewModel(){Name=EInvType.GetInvTypeText("5"),KValue="5"},
            new InvTypeViewModel(){Name=EInvType.GetInvTypeText("2"),KValue="2"},
            new InvTypeViewModel(){Name=EInvType.GetInvTypeText("6"),KValue="6"},
        };

        public ItemsSelectionManager SelectionManager { get; set; }
        public MultiSelectInvTypeViewModel()
        {
            SelectionManager = new ItemsSelectionManager(new ListCollectionViewEx(CloneLoginedAccounts),new object());
            if (!SelectionManager.ItemsView.IsEmpty)
            {
                //Ensure current item 
                SelectionManager.ItemsView.MoveCurrentToPosition(0);
                // Starts with nothing selected.
                SelectionManager.IsAllSelected = false;
            }
            SelectionManager.PropertyChanged += SelectionManager_PropertyChanged;
            // BeginInvoke queues the edit command on the application dispatcher, so it runs after
            // the constructor returns rather than inside it.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                SelectionManager.EditCommand.Execute("0");
            });
        }

        private void SelectionManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to SelectedCount; changes to other manager properties are ignored.
            if (e.PropertyName == "SelectedCount")
            {
                var selected = GetSelectedAccount();
                StringBuilder sb = new StringBuilder();
                foreach (var selectedItem in selected)
                {
                    sb.Append(selectedItem.Name);
                    // A comma is added after every name except the last, e.g. two selected items
                    // named A and B give "A,B".
                    if (selected.IndexOf(selectedItem) < selected.ToList().Count - 1)
                    {
                        sb.Append(',');
                    }
                }

                // The setter raises events only when the value differs, so clearing first makes
                // listeners hear a change even when the joined text is the same as before.
                SelectedAccountString = string.Empty;
                SelectedAccountString = sb.ToString();
                // Appends the count in parentheses to the localized resource text, e.g. two picks
                // give "<resource>(2)".
                SelectedAccountTotalText= $"{ResourcesHelper.GetResource("Res_Selected")}({selected.Count})";
                // With zero picks the joined text is empty, so the placeholder returns and the
                // count text is blanked.
                if (selected == null || selected.ToList().Count <= 0)
                {
                    SelectedAccountString = "请选择投资类型！";
                    SelectedAccountTotalText = string.Empty;
                }
              
                //Ensure current item 
                if (!SelectionManager.ItemsView.IsEmpty && SelectionManager.ItemsView.CurrentItem == null)
                {
                    SelectionManager.ItemsView.MoveCurrentToPosition(0);
                }
                SelectChanged?.Invoke(this, new EventArgs());

            }
        }
        /// <summary>
        /// Raised by the SelectedAccountString setter just before its PropertyChanged notification.
        /// </summary>
        public EventHandler SelectedAccountStringChanged;


        public string SelectedAccountString
        {
            get
            {
                return _SelectedAccountString;
            }
            set
            {
                if (_SelectedAccountString != value)
                {
                    _SelectedAccountString = value;
                    SelectedAccountStringChanged?.Invoke(this, new EventArgs());
                    OnPropertyChanged(nameof(SelectedAccountString));
                }
            }
        }

        private string _SelectedAccountTotalText;

        public string SelectedAccountTotalText
        {
            get { return _SelectedAccountTotalText; }
            set
            {
                if (_SelectedAccountTotalText != value)
                {
                    _SelectedAccountTotalText = value;
                    OnPropertyChanged(nameof(SelectedAccountTotalText));
                }
            }
        }
        /// <summary>
        /// The selection manager decides which items count as selected and returns them as
        /// InvTypeViewModel instances.
        /// </summary>
        public IList<InvTypeViewModel> GetSelectedAccount()
        {
            return SelectionManager.GetSelectedItems<InvTypeViewModel>();

        }
    }

    /// <summary>
    /// Item type bound to the multi-select list, with a selection flag for the selection manager
    /// through ISelectableItem.
    /// </summary>
    public class InvTypeViewModel : BindableBase, ISelectableItem
    {

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }

        }

        /// <summary>
        /// Starts editable.
        /// </summary>
        private bool isCurrentEditable = true;

        public bool IsCurrentEditable
        {
            get { return isCurrentEditable; }
            set
            {
                if (isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged("IsCurrentEditable");
                }
            }
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set { this.UpdateProperty(ref _name, value); }
        }
        private string _KValue;

        public string KValue
        {
            get { return _KValue; }
            set { this.UpdateProperty(ref _KValue, value); }
        }

    }

}
