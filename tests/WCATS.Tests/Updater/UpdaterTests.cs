/*
 * Drives the Updater end to end against a LocalHttpServer inside an UpdaterSandbox. Serve
 * publishes the files and a manifest listing them, and WriteLocal seeds the installed copies. Each
 * test awaits a TaskCompletionSource completed by the finish callback or an event handler, bounded
 * by Wait. The Updater comes from the sandbox's own copy of its assembly, so it is reached through
 * dynamic, and its events are hooked with UpdaterSandbox.On.
 */
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using CATSUpdateDll.Localization;

namespace WCATS.Tests.Updater;

[Collection(UpdaterCollection.Name)]
public class UpdaterTests
{
    /// <summary>
    /// Upper bound on each await, so a hung update fails the test instead of blocking the run.
    /// </summary>
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);
    const string ManifestPath = "online_update/wcats/updatefilelist.xml";

    static string Md5(byte[] data) => Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();

    /// <summary>Serves a manifest listing the files (local name, bytes) under files/.</summary>
    static string Serve(LocalHttpServer server, params (string name, byte[] data)[] files)
    {
        var sb = new StringBuilder("<CatsUpdate>");
        foreach (var (name, data) in files)
        {
            server.Files["files/" + name] = data;
            // Each entry carries the file's URL, its lowercase MD5, a description, its size in
            // bytes and level 1, with the local name as the element text.
            sb.Append($"<file uri=\"{server.Prefix}files/{name}\" md5=\"{Md5(data)}\" desc=\"new {name}\" size=\"{data.Length}\" level=\"1\">{name}</file>");
        }
        server.Files[ManifestPath] = Encoding.UTF8.GetBytes(sb.Append("</CatsUpdate>").ToString());
        return server.Prefix + ManifestPath;
    }

    static void WriteLocal(UpdaterSandbox box, string name, byte[] data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(box.PathOf(name))!);
        File.WriteAllBytes(box.PathOf(name), data);
    }

    /// <summary>
    /// Runs CheckUpdate without starting an update and reduces the entries it reports to their
    /// local names.
    /// </summary>
    static List<string> Check(object updater) => Names(((dynamic)updater).CheckUpdate());

    static List<string> Names(object infos) => ((IEnumerable)infos).Cast<dynamic>().Select(f => (string)f.LocalFileName).ToList();

    [Fact]
    public async Task CheckListsTheChangedFileAndStartInstallsItWithABackup()
    {
        using var box = new UpdaterSandbox();
        using var server = new LocalHttpServer();
        byte[] oldA = Encoding.UTF8.GetBytes("a version 1"), newA = Encoding.UTF8.GetBytes("a version 2"), b = Encoding.UTF8.GetBytes("b");
        var url = Serve(server, ("lib/a.dll", newA), ("b.dll", b));
        WriteLocal(box, "lib/a.dll", oldA);
        WriteLocal(box, "b.dll", b);

        var done = new TaskCompletionSource<(bool, List<string>)>();
        object updater = box.NewUpdater(url, (ok, list) => done.TrySetResult((ok, Names(list))));
        var previewed = false;
        UpdaterSandbox.On(updater, "PreviewInstall", a => previewed = true);
        UpdaterSandbox.On(updater, "UpdateException", a => done.TrySetException(new Exception((string)a[0])));

        // Only lib/a.dll is listed because b.dll's local bytes already match the served MD5.
        Assert.Equal(["lib/a.dll"], Check(updater));

        ((dynamic)updater).Start();
        await done.Task.WaitAsync(Wait);
        var (success, updated) = await done.Task;
        Assert.True(success);
        Assert.Equal(["lib/a.dll"], updated);
        Assert.True(previewed);
        Assert.Equal(newA, File.ReadAllBytes(box.PathOf("lib/a.dll")));
        // The replaced file's old bytes are kept at the same relative path in a single new folder
        // under Backup, and the temporary download folder is removed afterwards.
        var backup = Assert.Single(Directory.GetDirectories(box.PathOf("Backup")));
        Assert.Equal(oldA, File.ReadAllBytes(Path.Combine(backup, "lib/a.dll")));
        Assert.False(Directory.Exists(box.PathOf("___#5230temp___")));
        Assert.Contains(Md5(newA), File.ReadAllText(box.PathOf("updatefilelist_local.xml")));

        // A fresh Updater finds nothing to update, which shows that the local manifest now records
        // the new hash.
        Assert.Empty(Check(box.NewUpdater(url, (ok, list) => { })));
    }

    [Fact]
    public async Task A404OrAManifestThatDoesNotParseFailsAndCountsTowardsTodaysFailures()
    {
        using var box = new UpdaterSandbox();
        using var server = new LocalHttpServer();
        server.Files["broken.xml"] = Encoding.UTF8.GetBytes("<CatsUpdate><file>");
        object updater = box.NewUpdater(server.Prefix + "missing.xml", (ok, list) => { });

        // yesterday's failures do not count today
        File.WriteAllText(box.PathOf("updatelog.txt"), Convert.ToBase64String(Encoding.UTF8.GetBytes("5@" + DateTime.Now.AddDays(-1).ToString("yyyyMMdd"))));
        Assert.Equal(0, ((dynamic)updater).LoadTodayUpdateFailTimes());

        // This synchronous failure is not counted, since the count reaches only 1 after Start
        // reports the same failure through UpdateException.
        Assert.ThrowsAny<Exception>(() => ((dynamic)updater).CheckUpdate());

        var failed = new TaskCompletionSource<string>();
        UpdaterSandbox.On(updater, "UpdateException", a => failed.TrySetResult((string)a[0]));
        ((dynamic)updater).Start();
        await failed.Task.WaitAsync(Wait);
        Assert.Equal(1, ((dynamic)updater).LoadTodayUpdateFailTimes());

        object broken = box.NewUpdater(server.Prefix + "broken.xml", (ok, list) => { });
        var invalid = new TaskCompletionSource<bool>();
        UpdaterSandbox.On(broken, "InvalideUri", a => invalid.TrySetResult(true));
        ((dynamic)broken).Start();
        await invalid.Task.WaitAsync(Wait);
        // A manifest that does not parse raises InvalideUri and counts too, bringing today's total
        // to 2 because both Updaters share the counter file in the working folder.
        Assert.Equal(2, ((dynamic)broken).LoadTodayUpdateFailTimes());
    }

    [Fact]
    public async Task CancelDuringTheDownloadStopsBeforeAnyFileIsReplacedAndIsNoFailure()
    {
        using var box = new UpdaterSandbox();
        using var server = new LocalHttpServer();
        var url = Serve(server, ("a.dll", [1, 2]), ("b.dll", [3, 4]));
        WriteLocal(box, "a.dll", [1]);
        WriteLocal(box, "b.dll", [3]);

        object updater = box.NewUpdater(url, (ok, list) => { });
        var stopped = new TaskCompletionSource<string>();
        UpdaterSandbox.On(updater, "UpdateException", a => stopped.TrySetResult((string)a[0]));
        UpdaterSandbox.On(updater, "DownloadProgressEvent", a =>
        {
            // Cancel is posted when a progress event of type UpdateComplete arrives; the test
            // relies on this happening before any installed file is replaced.
            if (((dynamic)a[1]).Type.ToString() == "UpdateComplete")
                ((dynamic)updater).PostCancel();
        });
        ((dynamic)updater).Start();

        await stopped.Task.WaitAsync(Wait);
        // A cancel surfaces as UpdateException with the DownloadCancelled text, leaves both files
        // unchanged, creates no Backup folder and is not counted as a failure.
        Assert.Equal(Ui.DownloadCancelled, await stopped.Task);
        Assert.Equal([1], File.ReadAllBytes(box.PathOf("a.dll")));
        Assert.Equal([3], File.ReadAllBytes(box.PathOf("b.dll")));
        Assert.False(Directory.Exists(box.PathOf("Backup")));
        Assert.Equal(0, ((dynamic)updater).LoadTodayUpdateFailTimes());
    }
}
