/*
 * Checks WHelper's appSettings XML store. GetConfigByKey gives its default when the file, the key
 * or valid XML is missing, and ModifyConfiguration creates or rewrites the file with one add
 * element per key.
 */
using System.IO;
using System.Xml.Linq;
using WCATSWPF.Helper;

namespace WCATS.Tests.Core
{
    public class SettingsTests : System.IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-settings").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void ModifyConfigurationWritesTheAppSettingsFileThatGetConfigByKeyReads()
        {
            string file = Path.Combine(_dir, "Config", "app.Settings.xml");
            // The Config folder does not exist yet, so this read gives the default, and the first
            // write must create the folder as well as the file.
            Assert.Equal("5", WHelper.GetConfigByKey("GUI_Stock_BidAskShowItemCount", "5", file));

            WHelper.ModifyConfiguration("GUI_Stock_BidAskShowItemCount", "10", file);
            // The dictionary overload adds S_A1 and sets the count back to 5 in one call. Repeated
            // writes replace a value rather than adding a second element.
            WHelper.ModifyConfiguration(new System.Collections.Generic.Dictionary<string, string> { ["S_A1"] = "teller", ["GUI_Stock_BidAskShowItemCount"] = "5" }, file);
            WHelper.ModifyConfiguration("S_A1", "teller2", file);

            Assert.Equal("5", WHelper.GetConfigByKey("GUI_Stock_BidAskShowItemCount", "", file));
            Assert.Equal("teller2", WHelper.GetConfigByKey("S_A1", "", file));
            Assert.Equal("", WHelper.GetConfigByKey("missing", "", file));
            // one add element a key, in the appSettings format the program creates at start
            var adds = XDocument.Load(file).Root.Elements("add");
            Assert.Equal(2, System.Linq.Enumerable.Count(adds));
        }

        [Fact]
        public void AnEmptyOrBrokenSettingsFileReadsAsEmptyAndIsRewrittenOnWrite()
        {
            string file = Path.Combine(_dir, "app.Settings.xml");
            File.WriteAllText(file, "<appSettings></appSettings>");
            Assert.Equal("d", WHelper.GetConfigByKey("k", "d", file));
            // A cut-off document reads as empty, and the write that follows replaces the broken
            // content.
            File.WriteAllText(file, "<appSettings><add key=");
            Assert.Equal("d", WHelper.GetConfigByKey("k", "d", file));
            WHelper.ModifyConfiguration("k", "v", file);
            Assert.Equal("v", WHelper.GetConfigByKey("k", "d", file));
        }
    }
}
