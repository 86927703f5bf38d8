/*
 * Checks that objects saved to a file, turned into XML text or bytes, or cloned come back with the
 * same values. SavedLayout is public with a parameterless constructor, as XmlSerializer needs.
 * Sample puts markup characters and Chinese text in Name to test escaping and encoding.
 */
using System.Collections.Generic;
using System.IO;
using WCATSWPF.Common;

namespace WCATS.Tests.Core
{
    public class SavedLayout
    {
        public string Name { get; set; }
        public double Width { get; set; }
        public List<string> Columns { get; set; } = new List<string>();
    }

    public class XmlSerializerHelperTests : System.IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-xml").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private static SavedLayout Sample() => new SavedLayout { Name = "账户 <A&B>", Width = 12.5, Columns = { "Symbol", "Qty" } };

        [Fact]
        public void ConfigurationFilesRoundTrip()
        {
            string file = Path.Combine(_dir, "AppConfig.xml");
            XmlSerializerHelper.SaveAs(Sample(), file);
            // The second save is shorter than the first, so reading it back works only if SaveAs
            // replaces the old content instead of leaving a tail.
            XmlSerializerHelper.SaveAs(new SavedLayout { Name = "short" }, file);
            Assert.Equal("short", XmlSerializerHelper.Deserialize<SavedLayout>(file).Name);

            XmlSerializerHelper.SaveAs(Sample(), file, null);
            var back = XmlSerializerHelper.Deserialize<SavedLayout>(file);
            Assert.Equal(new[] { "账户 <A&B>", "12.5", "Symbol|Qty" }, new[] { back.Name, back.Width.ToString(System.Globalization.CultureInfo.InvariantCulture), string.Join("|", back.Columns) });
        }

        [Fact]
        public void XmlTextAndClonesRoundTrip()
        {
            string xml = Sample().ObjectToXml();
            // ObjectToXml leaves out the xsi namespace declaration, and blank text gives null
            // rather than an exception.
            Assert.DoesNotContain("xmlns:xsi", xml);
            Assert.Equal("账户 <A&B>", xml.XmlToObject<SavedLayout>().Name);
            Assert.Null("  ".XmlToObject<SavedLayout>());

            var original = Sample();
            var clone = original.CloneByXmlSerializer();
            // The clone has its own Columns list, so adding to it leaves the original with two
            // entries.
            clone.Columns.Add("Price");
            Assert.Equal(2, original.Columns.Count);
            Assert.Equal(12.5, XmlSerializerHelper.Deserialize<SavedLayout>(XmlSerializerHelper.ToBytes(original)).Width);
        }
    }
}
