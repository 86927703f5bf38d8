/*
 * Round-trips update manifests through ConfigXMLParser and Utils. Entries are written with
 * CreateConfigXML and parsed back in order. A folder is listed into entries carrying MD5 and size.
 * UpdateMD5WithinConfigXML refreshes the hashes in a written manifest after a file changes. Each
 * test uses its own folder under the temp path and deletes it.
 */
using System.Security.Cryptography;
using CATSUpdateDll;

namespace WCATS.Tests.Updater;

public class ManifestToolsTests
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
        // The target's folder is never created here, so CreateConfigXML has to make it before
        // writing.
        ConfigXMLParser.CreateConfigXML(infos, file);
        var parsed = ConfigXMLParser.ParseFromXMLFile(file).ToList();
        Directory.Delete(Path.GetDirectoryName(file), true);

        Assert.Equal(2, parsed.Count);
        Assert.Equal("bin/a.dll", parsed[0].LocalFileName);
        Assert.Equal(new string('b', 32), parsed[1].MD5);
        Assert.Equal("1", parsed[1].UpdateLevel);
        // Unclosed XML yields null rather than an exception.
        Assert.Null(ConfigXMLParser.ParseFromXmlContent("<CatsUpdate>"));
    }

    [Fact]
    public void ToolsListAFolderAndRefreshTheMd5OfAManifest()
    {
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "sub"));
        try
        {
            File.WriteAllBytes(Path.Combine(dir, "a.dll"), [1, 2, 3]);
            File.WriteAllBytes(Path.Combine(dir, "sub", "b.dll"), [4]);

            // The listing is sorted before comparing because its order is not relied on; names are
            // relative to the folder, with the subfolder joined by the platform separator.
            var infos = Utils.EnumerateFileInfo(dir).OrderBy(x => x.LocalFileName).ToList();
            Assert.Equal(["a.dll", Path.Combine("sub", "b.dll")], infos.Select(x => x.LocalFileName));
            // MD5 is the lowercase hex of the file's bytes, and Size is the byte count as text.
            Assert.Equal(Convert.ToHexString(MD5.HashData(new byte[] { 1, 2, 3 })).ToLowerInvariant(), infos[0].MD5);
            Assert.Equal("3", infos[0].Size);

            var manifest = Path.Combine(dir, "updatefilelist.xml");
            ConfigXMLParser.CreateConfigXML(infos, manifest);
            // Only a.dll changes after the manifest is written, so only its entry should get a new
            // hash while b.dll keeps its original one.
            File.WriteAllBytes(Path.Combine(dir, "a.dll"), [9]);
            Utils.UpdateMD5WithinConfigXML(manifest);
            var refreshed = ConfigXMLParser.ParseFromXMLFile(manifest).ToList();
            Assert.Equal(Utils.GetFileMD5Hash(Path.Combine(dir, "a.dll")), refreshed[0].MD5);
            Assert.Equal(infos[1].MD5, refreshed[1].MD5);

            var again = ConfigXMLParser.ParseFromXmlContent(ConfigXMLParser.GetXmlContentString(refreshed)).ToList();
            Assert.Equal(refreshed.Select(x => x.LocalFileName + x.MD5), again.Select(x => x.LocalFileName + x.MD5));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
