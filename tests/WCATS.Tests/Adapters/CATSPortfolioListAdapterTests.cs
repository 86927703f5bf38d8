using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy;

namespace WCATS.Tests.Adapters
{
    /// <summary>
    /// The import type a basket's remark ("ImportType_&lt;name or number&gt;") stands for, as the
    /// basket list refresh reads it.
    /// </summary>
    public class CATSPortfolioListAdapterTests
    {
        [Fact]
        public void ImportTypeIsReadFromTheRemarkAndAnUnknownNameGivesNormal()
        {
            Assert.Equal(PortfolioImportType.ImportFromSpecificAmtFile, CATSPortfolioListAdapter.GetPortfolioImportType("ImportType_3"));
            Assert.Equal(PortfolioImportType.ImportByAvailableQuantity, CATSPortfolioListAdapter.GetPortfolioImportType("ImportType_ImportByAvailableQuantity"));
            Assert.Equal(PortfolioImportType.ImportFromFileNormal, CATSPortfolioListAdapter.GetPortfolioImportType("ImportType_Manual"));
        }
    }
}
