using System;
using System.Collections;
using System.Windows.Data;

namespace WCATSWPF.Common.Comparers
{
    /// <summary>
    /// Sorts the groups of a collection view by name, with the group named topGroupName first
    /// (the algorithm list puts the group of its featured algorithm on top). A null name puts no
    /// group first.
    /// </summary>
    public class DynamicTopGroupComparer : IComparer
    {
        private readonly string _TopGroupName;

        public DynamicTopGroupComparer(string topGroupName)
        {
            _TopGroupName = topGroupName;
        }

        public int Compare(object x, object y)
        {
            string nameX = GetName(x);
            string nameY = GetName(y);
            if (_TopGroupName != null)
            {
                bool topX = nameX == _TopGroupName;
                bool topY = nameY == _TopGroupName;
                if (topX != topY)
                {
                    return topX ? -1 : 1;
                }
            }
            return string.Compare(nameX, nameY, StringComparison.Ordinal);
        }

        private static string GetName(object item)
        {
            return (item as CollectionViewGroup)?.Name?.ToString() ?? item?.ToString();
        }
    }
}
