/*
 * Bindable tree node for a WPF tree view: each property setter stores a new value and raises
 * PropertyChanged with the property's name only when the value differs, and ChildNodes holds the
 * nested nodes so a tree is built by nesting instances. NodeValue carries an arbitrary payload and
 * IsLeafNode is read from NodeType.
 */
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel
{
    public class TreeNode:BaseViewModel
    {
        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // String != compares contents, so assigning an equal string from another source
                // raises nothing.
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string text;
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                if (text != value)
                {
                    text = value;
                    OnPropertyChanged("Text");
                }
            }
        }
        private string simpleSpell;

        public string SimpleSpell
        {
            get { return simpleSpell; }
            set { 
                if (simpleSpell != value)
                {
                    simpleSpell = value;
                    OnPropertyChanged("SimpleSpell");
                }
            }
        }


        private TreeNodeType nodeType;
        public TreeNodeType NodeType
        {
            get
            {
                return nodeType;
            }
            set
            {
                if (nodeType != value)
                {
                    nodeType = value;
                    OnPropertyChanged("NodeType");
                }
            }
        }
        /// <summary>
        /// No collection is created here, so ChildNodes is null until assigned; the setter compares
        /// references, so assigning the same collection again is silent.
        /// </summary>
        private ObservableCollection<TreeNode> childNodes;
        public ObservableCollection<TreeNode> ChildNodes
        {
            get { return childNodes; }
            set
            {
                if (!object.ReferenceEquals(childNodes, value))
                {
                    childNodes = value;
                    OnPropertyChanged("ChildNodes");
                }
            }
        }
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
        /// Nodes start expanded.
        /// </summary>
        private bool isExpanded = true;
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }
        private object nodeValue;
        public object NodeValue
        {
            get { return nodeValue; }
            set
            {
                // With object operands this is a reference comparison: assigning a freshly boxed 5
                // over a boxed 5 still counts as a change and raises NodeValue.
                if (nodeValue != value)
                {
                    nodeValue = value;
                    OnPropertyChanged("NodeValue");
                }
            }
        }

        public bool IsLeafNode
        {
            // Computed from NodeType on every read; the NodeType setter raises only "NodeType",
            // not "IsLeafNode".
            get
            {
                return NodeType == TreeNodeType.LeafNode;
            }
        }
    }
}
