using System;

namespace WCATSCS.Utils.CSVFile
{
    /// <summary>
    /// Marks a class (the file: its Name names the template file) or a property (one column) of a
    /// CSV import/export. Name is the column header (a text or a resource key), Description the hint
    /// shown beside it, SortedKey the column's place: Helpers.GetCsvEntries orders the columns by it,
    /// properties with the same key keep their declaration order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class CsvEntryAttribute : Attribute
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int SortedKey { get; set; }

        /// <summary>The resource key of the header: another name for Name.</summary>
        public string displayNameKey
        {
            get { return Name; }
            set { Name = value; }
        }

        public CsvEntryAttribute(string name = null, string description = null, int sortedKey = 0)
        {
            Name = name;
            Description = description;
            SortedKey = sortedKey;
        }

        public CsvEntryAttribute(string exchangeName)
            : this(exchangeName, null, 0)
        {
        }
    }
}
