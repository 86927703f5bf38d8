using System.Collections;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;

namespace WCATS.Tests.Updater;

/// <summary>The updater tests change the working folder: they run alone, after the others.</summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class UpdaterCollection
{
    public const string Name = "Updater";
}

/// <summary>
/// A throwaway folder holding a copy of CATSUpdateDll.dll, loaded on its own, so that the Updater
/// writes beside that copy (files, cache, Backup, temp folder); the folder is also the working
/// folder, where the failure counter (updatelog.txt) goes.
/// </summary>
sealed class UpdaterSandbox : IDisposable
{
    public string Dir { get; } = Path.Combine(Path.GetTempPath(), "wcats-updater-" + Guid.NewGuid().ToString("N"));
    readonly string _oldCwd = Directory.GetCurrentDirectory();
    readonly Assembly _dll;

    public UpdaterSandbox()
    {
        Directory.CreateDirectory(Dir);
        var copy = Path.Combine(Dir, "CATSUpdateDll.dll");
        File.Copy(typeof(CATSUpdateDll.Updater).Assembly.Location, copy);
        _dll = new AssemblyLoadContext(Dir).LoadFromAssemblyPath(copy);
        Directory.SetCurrentDirectory(Dir);
    }

    public string PathOf(string relative) => Path.Combine(Dir, relative);

    /// <summary>new Updater(remoteUri, callback, keepCache) of the copy; the callback gets the updated entries.</summary>
    public dynamic NewUpdater(string remoteUri, Action<bool, IEnumerable> finish)
    {
        var type = _dll.GetType("CATSUpdateDll.Updater")!;
        var cbType = type.GetConstructors()[0].GetParameters()[1].ParameterType;
        var ok = Expression.Parameter(typeof(bool));
        var list = Expression.Parameter(cbType.GenericTypeArguments[1]);
        var cb = Expression.Lambda(cbType, Expression.Invoke(Expression.Constant(finish), ok, Expression.Convert(list, typeof(IEnumerable))), ok, list).Compile();
        return Activator.CreateInstance(type, remoteUri, cb, true)!;
    }

    /// <summary>Adds a handler of any delegate type to an event of the Updater; it gets the event's arguments.</summary>
    public static void On(object updater, string eventName, Action<object[]> handler)
    {
        var evt = updater.GetType().GetEvent(eventName)!;
        var ps = evt.EventHandlerType!.GetMethod("Invoke")!.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
        var call = Expression.Invoke(Expression.Constant(handler), Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
        evt.AddEventHandler(updater, Expression.Lambda(evt.EventHandlerType, call, ps).Compile());
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(_oldCwd);
        Directory.Delete(Dir, true);
    }
}

/// <summary>An HTTP server on 127.0.0.1 serving fixed bodies by path; any other path is a 404.</summary>
sealed class LocalHttpServer : IDisposable
{
    readonly HttpListener _listener = new();
    public ConcurrentDictionary<string, byte[]> Files { get; } = new();
    public string Prefix { get; }

    public LocalHttpServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Prefix = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(Prefix);
        _listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            if (Files.TryGetValue(ctx.Request.Url!.AbsolutePath.TrimStart('/'), out var body))
            {
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body);
            }
            else
            {
                ctx.Response.StatusCode = 404;
            }
            ctx.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();
}
