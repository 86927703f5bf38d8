using CATSUpdateDll;

namespace WCATS.Tests;

public class UpdaterManifestTests
{
    [Fact]
    public void LocalCacheWrittenByTheToolsParsesBackToTheSameEntries()
    {
        var infos = new[]
        {
            new UpdateFileInfo { LocalFileName = "bin/a.dll", RemoteUri = "http://127.0.0.1:1/a.dll", MD5 = new string('a', 32), Description = "fix a", Size = "10", UpdateLevel = "0" },
            new UpdateFileInfo { LocalFileName = "b.exe", RemoteUri = "http://127.0.0.1:1/b.exe", MD5 = new string('b', 32), Description = "fix b", Size = "20", UpdateLevel = "1" },
        };

        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "update_local.xml");
        ConfigXMLParser.CreateConfigXML(infos, file);
        var parsed = ConfigXMLParser.ParseFromXMLFile(file).ToList();
        Directory.Delete(Path.GetDirectoryName(file), true);

        Assert.Equal(2, parsed.Count);
        Assert.Equal("bin/a.dll", parsed[0].LocalFileName);
        Assert.Equal(new string('b', 32), parsed[1].MD5);
        Assert.Equal("1", parsed[1].UpdateLevel);
        Assert.Null(ConfigXMLParser.ParseFromXmlContent("<CatsUpdate>"));
    }
}
