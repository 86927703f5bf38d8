/*
 * Wraps a Commodity as a selectable list row, adding change-notifying IsSelected and
 * IsCurrentEditable flags beside it. Name reads and writes the wrapped object's m_strCommodityName
 * directly, so a rename goes into the Commodity instance itself rather than into a copy.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;

namespace WCATSWPF.View
{
    public class CommodityEntry : ViewModelBase, ISelectableItem
    {
        /// <summary>
        /// The wrapped commodity; Name dereferences it, so it must be non-null before Name is read
        /// or set.
        /// </summary>
        public Commodity Commodity { get; set; }
        public string Name
        {
            get
            {
                return this.Commodity.m_strCommodityName;
            }
            set
            {
                if (this.Commodity.m_strCommodityName != value)
                {
                    this.Commodity.m_strCommodityName = value;
                    // Raised only when the name actually changes; writing the same text leaves
                    // bindings untouched.
                    OnPropertyChanged("Name");
                }
            }
        }
        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Starts true, so every new entry is editable until told otherwise.
        /// </summary>
        private bool isCurrentEditable = true;
        public bool IsCurrentEditable
        {
            get
            {
                return isCurrentEditable;
            }
            set
            {
                if (this.isCurrentEditable != value)
                {
                    this.isCurrentEditable = value;
                    OnPropertyChanged("IsCurrentEditable");
                }
            }
        }
        /// <summary>
        /// Stores the given commodity by reference; no null check is made here.
        /// </summary>
        public CommodityEntry(Commodity p)
        {
            Commodity = p;
        }
    }
}
