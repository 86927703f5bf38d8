/*
 * Handles CefSharp browser downloads: it names the file and shows the save dialog, then opens
 * Explorer on the folder once the download completes.
 */
using CefSharp;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;

namespace WCATSWPF.ViewModel.Trade
{
    public class CustomDownloadHandler : IDownloadHandler
    {
        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            if (!callback.IsDisposed)
            {
                using (callback)
                {
                    // Path.GetFileName keeps only the file-name part of the suggested name, which
                    // is prefixed with the current Windows account name; true shows the dialog.
                    callback.Continue(WindowsIdentity.GetCurrent().Name + Path.GetFileName(downloadItem.SuggestedFileName ?? string.Empty), true);
                }
            }
        }

        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            if (downloadItem.IsComplete)
            {
                Process.Start("explorer.exe", Path.GetDirectoryName(downloadItem.FullPath));
            }
        }
    }
}
