/*
 * Read-only column list over the caller's IList, which it keeps by reference. Two lookup caches
 * are built on first use: a name dictionary for the string indexer and FindByName, and a hash set
 * for Contains.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WCATSWPF.NDbfReader {
    public sealed class ColumnCollection : IReadOnlyList<IColumn> {
        private readonly IList<IColumn> _list;
        private Dictionary<string, IColumn> _dictionary;
	    private HashSet<IColumn> _hashSet;

        public ColumnCollection(IList<IColumn> columns) {
            if (columns == null)
                throw new ArgumentNullException("columns");
            _list = columns;
        }
        
        public int Count {
            get { return _list.Count; }
        }

	    private Dictionary<string, IColumn> Dictionary {
			get {
				if (_dictionary == null) {
					// Built once from the list's items at that moment, with case-sensitive ordinal
					// names. Two columns with the same name make Add throw, and columns added to
					// the list afterwards are never seen by name lookup.
					_dictionary = new Dictionary<string, IColumn>(_list.Count, StringComparer.Ordinal);
					foreach (var column in _list) {
						_dictionary.Add(column.Name, column);
					}
				}
				return _dictionary;
			}
		}

        private HashSet<IColumn> HashSet {
            get {
                if (_hashSet == null) {
                    _hashSet = new HashSet<IColumn>(_list);
                }
                return _hashSet;
            }
        }
	    
	    public IColumn this[int index] {
            get { return _list[index]; }
        }

        public IColumn this[string columnName] {
            get {
                if (columnName == null)
                    throw new ArgumentNullException("columnName");

                IColumn value;
                if (Dictionary.TryGetValue(columnName, out value)) return value;
                // An unknown name throws here, whereas FindByName returns null in the same case.
                throw new ArgumentOutOfRangeException("columnName");
            }
        }

        public IEnumerator<IColumn> GetEnumerator() {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return _list.GetEnumerator();
        }

        internal bool Contains(IColumn column) {
            // Membership uses IColumn equality, not the name, so another column object that only
            // shares a name is not found unless its type treats the two as equal.
            return HashSet.Contains(column);
        }

        internal IColumn FindByName(string columnName) {
            IColumn value;
            return Dictionary.TryGetValue(columnName, out value) ? value : null;
        }
    }
}
