/*
 * Remembers where each WPF window sat and how big it was, and restores it the next time the window
 * opens. Turning on the EnableStateManagement attached property creates a per-window
 * WindowStateManagerInternal, keeps it in a private attached property, and subscribes weak
 * handlers to Loaded, StateChanged, Closing and Closed. AttachToWindow then blocks while the saved
 * placement is read from config into a WindowStateStorage cache. Loaded applies the cached
 * placement, or maximizes the window when the feature flag is off or the data is invalid. Closing
 * captures the native placement, caches it and writes it back to config as JSON. Closed tears
 * everything down.
 */
using CATS_CLA;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Windows;
using System.Windows.Interop;
using WCATSWPF.Const;
using WCATSWPF.Helper;
namespace WCATSWPF.Common;
/// <summary>
/// Holds the process-wide feature flag and the attached properties, and routes window events to the
/// per-window WindowStateManagerInternal held on that window.
/// </summary>
public static class WindowStateManager
{

    /// <summary>
    /// Stays false until the config read started by Init finishes, so a window loaded before then
    /// takes the maximized default.
    /// </summary>
    public static bool IsWindowPositionMemoryFeatureEnable = false;
    public static readonly DependencyProperty EnableStateManagementProperty = DependencyProperty.RegisterAttached("EnableStateManagement", typeof(bool), typeof(WindowStateManager), new PropertyMetadata(false, OnEnableStateManagementChanged));
    /// <summary>
    /// The config key and cache key under which this window's placement is stored; when it is null
    /// the manager falls back to the window's Name, then to its type name.
    /// </summary>
    public static readonly DependencyProperty WindowKeyProperty = DependencyProperty.RegisterAttached("WindowKey", typeof(string), typeof(WindowStateManager), new PropertyMetadata(null));
    /// <summary>
    /// Private slot for the window's WindowStateManagerInternal; its presence is what marks a
    /// window as managed.
    /// </summary>
    private static readonly DependencyProperty StateManagerInstanceProperty = DependencyProperty.RegisterAttached("StateManagerInstance", typeof(WindowStateManagerInternal), typeof(WindowStateManager), new PropertyMetadata(null));
    public static bool GetEnableStateManagement(Window window)
    {
        return (bool)window.GetValue(EnableStateManagementProperty);
    }
    public static void SetEnableStateManagement(Window window, bool value)
    {
        window.SetValue(EnableStateManagementProperty, value);
    }
    public static string? GetWindowKey(Window window)
    {
        return (string?)window.GetValue(WindowKeyProperty);
    }
    public static void SetWindowKey(Window window, string? value)
    {
        window.SetValue(WindowKeyProperty, value);
    }
    private static void OnEnableStateManagementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not Window window)
        {
            return;
        }
        bool hasEnable = (bool)e.NewValue;
        bool hasEnabledBefore = (bool)e.OldValue;
        // Acts only on real false/true transitions, so setting the same value again neither
        // duplicates nor removes the handlers.
        if (hasEnable && !hasEnabledBefore)
        {
            EnableStateManagementForWindow(window);
        }
        else if (!hasEnable && hasEnabledBefore)
        {
            DisableStateManagementForWindow(window);
        }
    }
    private static void EnableStateManagementForWindow(Window window)
    {
        // A window that already has a manager keeps it, so its event handlers are never subscribed
        // twice.
        if (window.GetValue(StateManagerInstanceProperty) is not null)
        {
            return;
        }
        var stateManager = new WindowStateManagerInternal(window);
        window.SetValue(StateManagerInstanceProperty, stateManager);
        // WeakEventManager holds the window weakly, so these static subscriptions do not keep a
        // closed window alive.
        WeakEventManager<Window, EventArgs>.AddHandler(window, "StateChanged", OnWindowStateChanged);
        WeakEventManager<Window, CancelEventArgs>.AddHandler(window, "Closing", OnWindowClosing);
        WeakEventManager<Window, EventArgs>.AddHandler(window, "Closed", OnWindowClosed);
        WeakEventManager<Window, EventArgs>.AddHandler(window, "Loaded", OnWindowLoaded);
    }
    /// <summary>
    /// Disposes the manager, which clears its cache, then drops the instance and unsubscribes all
    /// four handlers; does nothing if the window was never enabled.
    /// </summary>
    private static void DisableStateManagementForWindow(Window window)
    {
        if (window.GetValue(StateManagerInstanceProperty) is WindowStateManagerInternal stateManager)
        {
            stateManager.Dispose();
            window.SetValue(StateManagerInstanceProperty, null);
            WeakEventManager<Window, EventArgs>.RemoveHandler(window, "StateChanged", OnWindowStateChanged);
            WeakEventManager<Window, CancelEventArgs>.RemoveHandler(window, "Closing", OnWindowClosing);
            WeakEventManager<Window, EventArgs>.RemoveHandler(window, "Closed", OnWindowClosed);
            WeakEventManager<Window, EventArgs>.RemoveHandler(window, "Loaded", OnWindowLoaded);
        }
    }
    private static void OnWindowLoaded(object? sender, EventArgs e)
    {
        if (sender is Window window && window.GetValue(StateManagerInstanceProperty) is WindowStateManagerInternal stateManager)
        {
            // Runs once the native handle exists, which SetWindowPlacement needs; init is marked
            // done only after the placement has been applied.
            stateManager.ApplyWindowState();
            stateManager.SetInitDone();
        }
    }
    private static void OnWindowStateChanged(object? sender, EventArgs e)
    {
        if (sender is Window window && window.GetValue(StateManagerInstanceProperty) is WindowStateManagerInternal stateManager)
        {
            // Minimized is never recorded, so the field keeps the last Normal or Maximized state
            // and a window closed while minimized can be saved with that instead.
            if (window.WindowState != WindowState.Minimized)
            {
                stateManager.SetLastState(window.WindowState);
            }
        }
    }
    private static void OnWindowClosing(object? sender, CancelEventArgs e)
    {
        if (sender is Window window && window.GetValue(StateManagerInstanceProperty) is WindowStateManagerInternal stateManager)
        {
            // Save must come first: WriteWindowPlacement reads the placement back from the cache
            // and only writes when the save has set hasStateChanged.
            stateManager.SaveWindowPlacement();
            stateManager.WriteWindowPlacement();
        }
    }
    /// <summary>
    /// Closing has already persisted the placement by this point, so disposing the manager and its
    /// cache here loses nothing.
    /// </summary>
    private static void OnWindowClosed(object? sender, EventArgs e)
    {
        if (sender is Window window)
        {
            DisableStateManagementForWindow(window);
        }
    }
    /// <summary>
    /// async void, so callers cannot await it; the flag is only set once the background config read
    /// completes.
    /// </summary>
    public async static void Init()
    {
        await GetWindowPositionMemoryFeatureEnableConfig();
    }
    /// <summary>
    /// Does nothing for a null window or an empty key. The key is set before enabling because the
    /// manager's constructor reads it at creation.
    /// </summary>
    public static void AttachToWindow(Window window, string windowKey)
    {
        if (window is null || string.IsNullOrEmpty(windowKey))
        {
            return;
        }
        if (!string.IsNullOrEmpty(windowKey))
        {
            SetWindowKey(window, windowKey);
        }
        SetEnableStateManagement(window, true);
        // If management was already on, the existing manager is reused and its cache answers the
        // load without touching config again.
        if (window.GetValue(StateManagerInstanceProperty) is WindowStateManagerInternal stateManager)
        {
            stateManager.LoadWindowPlacement();
        }
    }
    public static void DetachFromWindow(Window window)
    {
        if (window is null)
        {
            return;
        }
        SetEnableStateManagement(window, false);
    }
    /// <summary>
    /// Get the GUI Window Position memory Feature Enable Status
    /// </summary>
    private async static Task GetWindowPositionMemoryFeatureEnableConfig()
    {
        // if Config section missed,set default false
        string configValue = await Task.Run(() => WHelper.GetConfigByKey(SettingConst.GUI_Feature_WindowPositionMemory, ""));
        // A missing or blank setting counts as disabled; any other text is parsed with ToBoolean,
        // passing false as the default.
        if (!string.IsNullOrWhiteSpace(configValue))
        {
            IsWindowPositionMemoryFeatureEnable = configValue.ToBoolean(defaultValue: false);
        }
        else
        {
            //set default false,write to config file
            IsWindowPositionMemoryFeatureEnable = false;
            // Writes the default back so the setting exists in the config file from now on.
            await Task.Run(() => WHelper.ModifyConfiguration(SettingConst.GUI_Feature_WindowPositionMemory, IsWindowPositionMemoryFeatureEnable.ToString(), ""));
        }
    }
}
/// <summary>
/// Per-window worker that holds the window, its key and its own WindowStateStorage, and moves
/// placements between the native window, the cache and config.
/// </summary>
internal class WindowStateManagerInternal : IDisposable
{
    /// <summary>
    /// showCmd values for the Win32 window placement, compared against what GetWindowPlacement
    /// returns and what RestoreWindowPlacement accepts.
    /// </summary>
    public const int SW_HIDE = 0;
    public const int SW_SHOWNORMAL = 1;
    public const int SW_SHOWMINIMIZED = 2;
    public const int SW_SHOWMAXIMIZED = 3;
    private readonly Window? window;
    private readonly string? windowKey;
    private readonly WindowStateStorage? storage;
    private bool hasInitDone = false;
    private bool isDisposed = false;
    /// <summary>
    /// Set by SaveWindowPlacement and cleared by WriteWindowPlacement, so config is written only
    /// after a fresh capture.
    /// </summary>
    private bool hasStateChanged = false;
    /// <summary>
    /// Defaults to WindowState.Normal, so a window never maximized before being minimized and
    /// closed is saved as normal.
    /// </summary>
    private WindowState _lastNonMinimizedState;
    [DllImport("user32.dll")]
    private static extern bool GetWindowPlacement(nint hWnd, ref WINDOWPLACEMENT lpwndpl);
    [DllImport("user32.dll")]
    private static extern bool SetWindowPlacement(nint hWnd, [In] ref WINDOWPLACEMENT lpwndpl);
    public WindowStateManagerInternal(Window window)
    {
        this.window = window ?? throw new ArgumentNullException(nameof(window));
        // Key order: attached WindowKey, then a non-empty window Name, then the window's type
        // name.
        windowKey = WindowStateManager.GetWindowKey(window)
            ?? (!string.IsNullOrEmpty(window.Name) ? window.Name : window.GetType().Name);

        storage = new WindowStateStorage();
    }
    public void SetLastState(WindowState state)
    {
        _lastNonMinimizedState = state;
    }
    /// <summary>
    /// Blocks the caller until config has been read into the cache; the returned placement is
    /// discarded because ApplyWindowState later reads it from the cache.
    /// </summary>
    public void LoadWindowPlacement()
    {
        //first load from  config file
        Task.Run(() => storage!.LoadPlacement(windowKey!)).GetAwaiter().GetResult();
    }
    public void ApplyWindowState()
    {
        try
        {
            // Your window must Handle loaded before the call to SetWindowPlacement!
            #region Restore from cache memory
            var placement = storage!.GetPlacementFromMemory(windowKey!);
            #endregion
            // When the feature is off the saved placement is ignored and the window always opens
            // maximized.
            if (WindowStateManager.IsWindowPositionMemoryFeatureEnable)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"ApplyWindowState Enter advance setting");
                RestoreWindowPlacement(placement);
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Info, $"ApplyWindowState Enter normal setting");
                // Setting the position and size to NaN clears any explicit values so the maximized
                // state governs the layout.
                window!.WindowState = WindowState.Maximized;
                window.Left = double.NaN;
                window.Top = double.NaN;
                window.Width = double.NaN;
                window.Height = double.NaN;
            }
        }
        catch (Exception ex)
        {
            // Any failure while applying falls back to the same maximized default instead of
            // propagating out of the Loaded handler.
            WHelper.AppendEventLog(LogLevel.Error, $"Failed to apply window state. Error: {ex.Message}");
            window!.WindowState = WindowState.Maximized;
            window.Left = double.NaN;
            window.Top = double.NaN;
            window.Width = double.NaN;
            window.Height = double.NaN;
        }
    }

    public bool GetInitStatus()
    {
        return hasInitDone;
    }

    public void SetInitDone()
    {
        hasInitDone = true;
    }
    public void Dispose()
    {
        if (!isDisposed)
        {
            storage?.Dispose();
            isDisposed = true;
        }
    }
    /// <summary>
    /// Reads the live native placement, including the normal-state rectangle that applies even
    /// while the window is maximized.
    /// </summary>
    public void SaveWindowPlacement()
    {
        WINDOWPLACEMENT placement = new WINDOWPLACEMENT();
        // length has to hold the struct size before GetWindowPlacement is called.
        placement.length = Marshal.SizeOf(placement);
        var hWnd = new WindowInteropHelper(window!).Handle;
        GetWindowPlacement(hWnd, ref placement);

        // Example: closed while minimized after being maximized gives SW_SHOWMAXIMIZED (3); any
        // other prior state gives SW_SHOWNORMAL (1), so the window never reopens minimized.
        if (placement.showCmd == SW_SHOWMINIMIZED)
        {
            placement.showCmd = _lastNonMinimizedState == WindowState.Maximized
                ? SW_SHOWMAXIMIZED
            : SW_SHOWNORMAL;
        }
        storage!.SaveToMemory(windowKey!, placement);
        hasStateChanged = true;
    }
    public void WriteWindowPlacement()
    {
        // Returns at once if nothing was captured since the last write.
        if (!hasStateChanged)
        {
            return;
        }
        var placement = storage!.GetPlacementFromMemory(windowKey!);
        // Task.Run unwraps the async WriteToFile, so GetResult blocks until the config write has
        // finished; write errors are logged inside WriteToFile and do not reach this call.
        Task.Run(() => storage!.WriteToFile(windowKey!, ConvertToDto(placement))).GetAwaiter().GetResult();
        hasStateChanged = false;
    }
    private void RestoreWindowPlacement(WINDOWPLACEMENT placement)
    {
        // A cache miss yields a default placement whose rectangle and showCmd are all zero, and
        // both checks below reject that.
        bool isPlacementValid = true;

        // Validate the placement rectangle
        if (placement.rcNormalPosition.Width == 0 && placement.rcNormalPosition.Height == 0 &&
            placement.rcNormalPosition.X == 0 && placement.rcNormalPosition.Y == 0)
        {
            isPlacementValid = false;
        }

        // Validate the show command
        if (placement.showCmd != SW_SHOWNORMAL && placement.showCmd != SW_SHOWMINIMIZED && placement.showCmd != SW_SHOWMAXIMIZED)
        {
            isPlacementValid = false;
        }
        // Example: showCmd 3 with a 100,100 800x600 normal rectangle is valid and handed to
        // SetWindowPlacement as is; showCmd 0 is rejected.
        if (isPlacementValid)
        {
            placement.length = Marshal.SizeOf(placement);
            var hWnd = new WindowInteropHelper(window!).Handle;
            SetWindowPlacement(hWnd, ref placement);
        }
        else
        {
            // The same maximized default as the feature-off path, plus a warning in the log.
            window!.WindowState = WindowState.Maximized;
            window.Left = double.NaN;
            window.Top = double.NaN;
            window.Width = double.NaN;
            window.Height = double.NaN;
            WHelper.AppendEventLog(LogLevel.Warn, $"InValid placement value,set default windowstate");
        }
    }
    /// <summary>
    /// Flattens the native struct into plain integer properties so it can be stored as JSON.
    /// </summary>
    private WindowPlacementDto ConvertToDto(WINDOWPLACEMENT placement)
    {
        return new WindowPlacementDto
        {
            ShowCmd = placement.showCmd,
            MinX = placement.ptMinPosition.X,
            MinY = placement.ptMinPosition.Y,
            MaxX = placement.ptMaxPosition.X,
            MaxY = placement.ptMaxPosition.Y,
            NormalX = placement.rcNormalPosition.X,
            NormalY = placement.rcNormalPosition.Y,
            NormalWidth = placement.rcNormalPosition.Width,
            NormalHeight = placement.rcNormalPosition.Height
        };
    }

}
/// <summary>
/// Per-key cache of native placements for one manager, filled from config on load and by
/// SaveWindowPlacement on close.
/// </summary>
internal class WindowStateStorage : IDisposable
{
    private readonly ConcurrentDictionary<string, WINDOWPLACEMENT> placementCache = new ConcurrentDictionary<string, WINDOWPLACEMENT>();
    private bool isDisposed = false;
    public WindowStateStorage()
    {

    }
    /// <summary>
    /// The latest placement overwrites any earlier entry for the same key.
    /// </summary>
    public void SaveToMemory(string windowKey, WINDOWPLACEMENT placement)
    {
        placementCache.AddOrUpdate(windowKey, placement, (k, old) => placement);
    }
    /// <summary>
    /// Returns a zeroed placement when the key is absent, which RestoreWindowPlacement treats as
    /// invalid.
    /// </summary>
    public WINDOWPLACEMENT GetPlacementFromMemory(string windowKey)
    {
        placementCache.TryGetValue(windowKey, out var placement);
        return placement;
    }

    /// <summary>
    /// Write our Info to config file
    /// </summary>
    public async Task WriteToFile<T>(string windowKey, T info) where T : class
    {
        // Stores indented JSON in the config entry named by windowKey; failures are logged and
        // swallowed, so callers never see an exception.
        try
        {
            var json = JsonSerializer.Serialize(info, new JsonSerializerOptions { WriteIndented = true });
            await Task.Run(() => WHelper.ModifyConfiguration(windowKey, json, ""));
        }
        catch (Exception ex)
        {
            WHelper.AppendEventLog(LogLevel.Error, $"Write {typeof(T).Name} to config file failed. Error: {ex.Message}");
        }
    }

    /// <summary>
    /// Read our Info from ConfigFile
    /// </summary>
    public async Task<WINDOWPLACEMENT> LoadPlacement(string windowKey)
    {
        // A cached value wins, so config is read at most once per key while the cache lives.
        if (placementCache.TryGetValue(windowKey, out var info))
        {
            return info;
        }
        try
        {
            // for first time load setting from config 
            //otherwise read from memory memory(for the first load from memory,result equal from config file)
            string resultStr = await Task.Run(() => WHelper.GetConfigByKey(windowKey, ""));
            // No stored entry gives a zeroed placement and nothing is cached, so a later load
            // reads config again.
            if (string.IsNullOrEmpty(resultStr))
            {
                return default;
            }
            // Bad JSON or a failed conversion throws into the catch below, which logs and returns
            // a zeroed placement.
            var loadInfo = JsonSerializer.Deserialize<WindowPlacementDto>(resultStr);
            WINDOWPLACEMENT isValid = ConvertFromDto(loadInfo!);
            placementCache.TryAdd(windowKey, isValid);
            return isValid;
        }
        catch (Exception ex)
        {
            WHelper.AppendEventLog(LogLevel.Error, $"Load Placement from config file failed. Error: {ex.Message}");
            return default;
        }
    }
    /// <summary>
    /// Clears the cache once; calling it again has no effect.
    /// </summary>
    public void Dispose()
    {
        if (!isDisposed)
        {
            placementCache.Clear();
            isDisposed = true;
        }
    }
    /// <summary>
    /// Rebuilds the native struct from the DTO, with length set to the struct size and flags set to
    /// zero.
    /// </summary>
    private WINDOWPLACEMENT ConvertFromDto(WindowPlacementDto dto)
    {
        WINDOWPLACEMENT placement = new WINDOWPLACEMENT();
        placement.length = Marshal.SizeOf<WINDOWPLACEMENT>();
        placement.flags = 0;
        placement.showCmd = dto.ShowCmd;
        placement.ptMinPosition.X = dto.MinX;
        placement.ptMinPosition.Y = dto.MinY;
        placement.ptMaxPosition.X = dto.MaxX;
        placement.ptMaxPosition.Y = dto.MaxY;
        placement.rcNormalPosition.X = dto.NormalX;
        placement.rcNormalPosition.Y = dto.NormalY;
        placement.rcNormalPosition.Width = dto.NormalWidth;
        placement.rcNormalPosition.Height = dto.NormalHeight;
        return placement;
    }
}
/// <summary>
/// JSON shape of a saved placement; each field mirrors one native coordinate or the show command.
/// </summary>
[Serializable]
public class WindowPlacementDto
{
    public int ShowCmd { get; set; }
    public int MinX { get; set; }
    public int MinY { get; set; }
    public int MaxX { get; set; }
    public int MaxY { get; set; }
    public int NormalX { get; set; }
    public int NormalY { get; set; }
    public int NormalWidth { get; set; }
    public int NormalHeight { get; set; }
}
/// <summary>
/// Describes one monitor; two instances are equal when names and orientation match and every
/// numeric field differs by less than 1e-6.
/// </summary>
public class SingleScreenInfo : IEquatable<SingleScreenInfo>
{
    public string? DeviceName { get; set; }
    public string? DeviceKey { get; set; }
    public double BoundsWidth { get; set; }
    public double BoundsHeight { get; set; }
    public double BoundsTop { get; set; }
    public double BoundsLeft { get; set; }
    public double DpiX { get; set; }
    public double DpiY { get; set; }
    public double DpiScaleX { get; set; }
    public double DpiScaleY { get; set; }
    public ScreenOrientation Orientation { get; set; }
    public override bool Equals(object? obj)
    {
        return Equals(obj as SingleScreenInfo);
    }

    // Implementation of IEquatable<SingleScreenInfo>.Equals
    public bool Equals(SingleScreenInfo? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;

        // Doubles are compared within 1e-6, so tiny rounding differences in bounds or DPI still
        // count as the same screen.
        return DeviceName == other.DeviceName &&
               DeviceKey == other.DeviceKey &&
               Math.Abs(BoundsWidth - other.BoundsWidth) < 1e-6 &&
               Math.Abs(BoundsHeight - other.BoundsHeight) < 1e-6 &&
               Math.Abs(BoundsTop - other.BoundsTop) < 1e-6 &&
               Math.Abs(BoundsLeft - other.BoundsLeft) < 1e-6 &&
               Math.Abs(DpiX - other.DpiX) < 1e-6 &&
               Math.Abs(DpiY - other.DpiY) < 1e-6 &&
               Math.Abs(DpiScaleX - other.DpiScaleX) < 1e-6 &&
               Math.Abs(DpiScaleY - other.DpiScaleY) < 1e-6 &&
               Orientation == other.Orientation;
    }

    // Override GetHashCode to ensure consistent hash codes
    public override int GetHashCode()
    {
        // Combines every property that Equals compares, in declaration order.
        var hash = new HashCode();
        hash.Add(DeviceName);
        hash.Add(DeviceKey);
        hash.Add(BoundsWidth);
        hash.Add(BoundsHeight);
        hash.Add(BoundsTop);
        hash.Add(BoundsLeft);
        hash.Add(DpiX);
        hash.Add(DpiY);
        hash.Add(DpiScaleX);
        hash.Add(DpiScaleY);
        hash.Add(Orientation);
        return hash.ToHashCode();
    }

}
/// <summary>
/// Describes the whole monitor set; equality ignores the order of the screens.
/// </summary>
public class SystemScreenInfo : IEquatable<SystemScreenInfo>
{
    public int ScreenCount { get; set; }
    public List<SingleScreenInfo> Screens { get; set; } = new List<SingleScreenInfo>();
    public override bool Equals(object? obj)
    {
        return Equals(obj as SystemScreenInfo);
    }
    public bool Equals(SystemScreenInfo? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        if (ScreenCount != other.ScreenCount) return false;
        return AreScreensEqual(Screens, other.Screens);
    }
    /// <summary>
    /// Compares the two lists as multisets: the first pass counts each screen in list1, the second
    /// takes one off for each screen in list2.
    /// </summary>
    private bool AreScreensEqual(List<SingleScreenInfo>? list1, List<SingleScreenInfo>? list2)
    {
        if (list1 == null && list2 == null) return true;
        if (list1 == null || list2 == null) return false;
        if (list1.Count != list2.Count) return false;
        // Keys use SingleScreenInfo equality, so screens equal within the tolerance share a count.
        var countDictionary = new Dictionary<SingleScreenInfo, int>();
        foreach (var item in list1)
        {
            if (item == null)
            {
                continue;
            }
            if (countDictionary.ContainsKey(item))
            {
                countDictionary[item]++;
            }
            else
            {
                countDictionary[item] = 1;
            }
        }
        // Nulls in list1 are skipped while a null in list2 fails at once. Example: [A, B, A]
        // against [A, A, B] counts A:2, B:1, and both counts reach zero.
        foreach (var item in list2)
        {
            if (item == null)
            {
                return false;
            }
            if (!countDictionary.ContainsKey(item))
            {
                return false;
            }
            countDictionary[item]--;
            if (countDictionary[item] == 0)
            {
                countDictionary.Remove(item);
            }
        }
        // Any leftover count means list1 had screens that list2 lacked.
        return countDictionary.Count == 0;
    }

    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(ScreenCount);
        if (Screens != null)
        {
            // Hashing in order of each screen's hash makes the result independent of list order,
            // matching the order-insensitive Equals; null entries are skipped.
            foreach (var item in Screens.Where(s => s != null).OrderBy(s => s.GetHashCode()).ToList())
            {
                hash.Add(item);
            }
        }
        return hash.ToHashCode();
    }
}
