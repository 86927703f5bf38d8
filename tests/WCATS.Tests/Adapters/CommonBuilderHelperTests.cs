/*
 * Builds a lending-service login request through CommonBuilderHelper, then decodes the base64
 * FlatBuffers result with the generated RootData, Request and Row readers. It checks the service
 * name, the header columns added by FirstAdd and the input columns added by AddCol, each in the
 * order they were added.
 */
using Google.FlatBuffers;
using WCATSWPF.CATSAdapter;
using zentevia;

namespace WCATS.Tests.Adapters
{
    /// <summary>
    /// The hand-built service requests (the client-id login of the lending service): what
    /// CommonBuilderHelper commits is read back as the service reads it.
    /// </summary>
    public class CommonBuilderHelperTests
    {
        /// <summary>
        /// Flattens a row's column vector into "name=value" strings so that one array comparison
        /// catches a wrong order, name or value; for example Stock with 600000 becomes
        /// "Stock=600000".
        /// </summary>
        private static string[] Columns(Row row) =>
            Enumerable.Range(0, row.AstColValLength).Select(i => row.AstColVal(i).Value.SzColName + "=" + row.AstColVal(i).Value.SzColValue).ToArray();

        [Fact]
        public void CommitPutsHeaderAndBusinessColumnsInOrderUnderTheServiceName()
        {
            var api = new CommonBuilderHelper(false) { ZenteviaFlag = true };
            api.FirstAdd("TerminalNum", "7");
            api.FirstAdd("TerminalUpdateDate", "10001");
            api.AddCol("FundAccount", null);
            api.AddCol("Stock", "600000");
            api.Commit("BLQueryCustIdLogin");

            // The request is read only from _prtBufferBase64, so Commit has to run before this
            // decode.
            var root = RootData.GetRootAsRootData(new ByteBuffer(Convert.FromBase64String(api._prtBufferBase64)));
            Assert.Equal(TransData.Request, root.StDataType);
            var request = root.StData<Request>().Value;
            Assert.Equal("BLQueryCustIdLogin", request.SzSvcName);
            Assert.Equal(new[] { "TerminalNum=7", "TerminalUpdateDate=10001" }, Columns(request.StHeader.Value));
            // The null FundAccount value comes back as an empty value, "FundAccount=", not as a
            // missing column.
            Assert.Equal(new[] { "FundAccount=", "Stock=600000" }, Columns(request.StInput.Value));
        }
    }
}
