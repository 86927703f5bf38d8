// Stands in for the browser, keyboard and download interfaces of CefSharp (not served here):
// IWebBrowser, IBrowser, IKeyboardHandler, IDownloadHandler, DownloadItem and their callbacks,
// KeyType, CefEventFlags and the event arguments of a browser control.
using System;

namespace CefSharp
{
    public interface IWebBrowser : IDisposable
    {
        IKeyboardHandler KeyboardHandler { get; set; }

        IDownloadHandler DownloadHandler { get; set; }
    }

    public interface IBrowser
    {
        void Reload(bool ignoreCache);
    }

    public static class WebBrowserExtensions
    {
        /// <summary>There are no developer tools without a browser: nothing opens.</summary>
        public static void ShowDevTools(this IBrowser browser)
        {
        }
    }

    public enum KeyType
    {
        RawKeyDown = 0,
        KeyDown,
        KeyUp,
        Char,
    }

    [Flags]
    public enum CefEventFlags : uint
    {
        None = 0,
        CapsLockOn = 1 << 0,
        ShiftDown = 1 << 1,
        ControlDown = 1 << 2,
        AltDown = 1 << 3,
    }

    public interface IKeyboardHandler
    {
        bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey);

        bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);

        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public sealed class DownloadItem
    {
        public string SuggestedFileName { get; set; }

        public string FullPath { get; set; }

        public bool IsComplete { get; set; }
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }

        void Continue(string downloadPath, bool showDialog);
    }

    /// <summary>
    /// CefSharp's download-item callback can cancel, pause and resume a download; this one has no
    /// members, so a handler here can only dispose it.
    /// </summary>
    public interface IDownloadItemCallback : IDisposable
    {
    }

    /// <summary>
    /// CefSharp's arguments also carry the IBrowser whose state changed; these have none, only the
    /// three flags.
    /// </summary>
    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(bool canGoForward, bool canGoBack, bool isLoading)
        {
            CanGoForward = canGoForward;
            CanGoBack = canGoBack;
            IsLoading = isLoading;
        }

        public bool CanGoForward { get; }

        public bool CanGoBack { get; }

        public bool IsLoading { get; }
    }

    public class TitleChangedEventArgs : EventArgs
    {
        public TitleChangedEventArgs(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }
}
