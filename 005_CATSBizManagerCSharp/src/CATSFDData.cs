/*
 * Stores a table as column names plus rows of string cells, and the constructor starts both lists
 * empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    public class CATSFDData
    {
        public List<string> ColumnNames { set; get; }
        public List<List<String>> TableData { set; get; }
        public CATSFDData()
        {
            ColumnNames = new List<string>();
            TableData = new List<List<string>>();
        }
    }
}
