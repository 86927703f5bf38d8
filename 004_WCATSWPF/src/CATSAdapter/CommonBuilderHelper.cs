using System;
using System.Collections.Generic;
using Google.FlatBuffers;
using zentevia;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Builds one service request the way the adapters write them by hand: FirstAdd fills the
    /// header row, AddCol the business row (both row 0, columns in the order added), and Commit
    /// puts them into a zentevia Request under the service name and leaves the finished buffer,
    /// Base64 encoded, in _prtBufferBase64.
    /// </summary>
    public class CommonBuilderHelper
    {
        private readonly List<KeyValuePair<string, string>> _HeaderCols = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> _InputCols = new List<KeyValuePair<string, string>>();

        public CommonBuilderHelper(bool isMultiRow)
        {
            IsMultiRow = isMultiRow;
        }

        public bool IsMultiRow { get; }

        /// <summary>
        /// The request is written in the zentevia tables (RootData, Request, Row, ColVal).
        /// </summary>
        public bool ZenteviaFlag { get; set; }

        public string _prtBufferBase64 = string.Empty;

        public void FirstAdd(string colName, string colValue)
        {
            _HeaderCols.Add(new KeyValuePair<string, string>(colName, colValue ?? ""));
        }

        public void AddCol(string colName, string colValue)
        {
            _InputCols.Add(new KeyValuePair<string, string>(colName, colValue ?? ""));
        }

        public void Commit(string svcName)
        {
            var builder = new FlatBufferBuilder(1024);
            var headerRow = CreateRow(builder, _HeaderCols);
            var inputRow = CreateRow(builder, _InputCols);
            var request = Request.CreateRequest(builder, builder.CreateString(svcName ?? ""), headerRow, inputRow);
            var rootData = RootData.CreateRootData(builder, TransData.Request, request.Value);
            builder.Finish(rootData.Value);
            _prtBufferBase64 = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
        }

        private static Offset<Row> CreateRow(FlatBufferBuilder builder, List<KeyValuePair<string, string>> cols)
        {
            var offsets = new Offset<ColVal>[cols.Count];
            for (int i = 0; i < cols.Count; i++)
            {
                offsets[i] = ColVal.CreateColVal(builder, builder.CreateString(cols[i].Key), builder.CreateString(cols[i].Value));
            }
            return Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, offsets));
        }
    }
}
