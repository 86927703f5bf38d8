using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF;

namespace WCATS.Tests.Core
{
    // The export command writes the blocks the row builders give (ExportData.GetCSVData picks the
    // builder by ExportDataType); the builders write one header line and one line a row.
    public class ExportDataTests
    {
        [Fact]
        public void PledgedBondStockRowsFollowTheirHeader()
        {
            var items = new[]
            {
                new SecuImpawnAmtQryItem { symbol = "019547.SH", stockName = "24国债", stockAccount = "A123456789", storeAmount = 1000, preOutAmount = 10, preInAmount = 20 },
            };
            var lines = string.Concat(ExportData.GetBondImpawnStockCSVData(items)).Split('\n');
            Assert.Equal(3, lines.Length);
            Assert.Equal(6, lines[0].Split(',').Length);
            Assert.Equal(new[] { "019547.SH", "24国债", "1000\t", "10\t", "20\t", "A123456789\t" }, lines[1].Split(','));
            Assert.Equal("", lines[2]);
            // an empty list still gives the header
            Assert.Single(string.Concat(ExportData.GetBondImpawnStockCSVData(null)).Split('\n', System.StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
