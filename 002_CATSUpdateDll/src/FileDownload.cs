/*
 * Fetches a remote resource over HTTP synchronously, either streaming it into a local file or
 * returning its bytes. Both overloads block the calling thread on the async calls and allow up to
 * thirty minutes per request.
 */
using System;
using System.IO;
using System.Net.Http;

namespace CATSUpdateDll
{
    internal class FileDownload
    {
        /// <summary>
        /// 下载文件到本地
        /// </summary>
        public static bool Download(string remoteUri, string localSaveFileName)
        {
            if (!Utils.EnsureDirectory(localSaveFileName))
            {
                return false;
            }

            using var client = new HttpClient() { Timeout = TimeSpan.FromMinutes(30) };
            using var resp = client.GetAsync(remoteUri).Result;
            // A non-success status throws here, so a false return only means the target folder
            // could not be created. Network and HTTP errors reach the caller as exceptions.
            resp.EnsureSuccessStatusCode();
            using var stream = resp.Content.ReadAsStreamAsync().Result;
            using Stream fs = new FileStream(localSaveFileName, FileMode.Create, FileAccess.Write);
            // FileMode.Create truncates any existing file, so an earlier copy at that path is
            // fully replaced.
            stream.CopyTo(fs);
            return true;
        }

        /// <summary>
        /// 下载到内存
        /// </summary>
        public static byte[] Download(string remoteUri)
        {
            byte[]? dataBuffer = null;
            using var client = new HttpClient() { Timeout = TimeSpan.FromMinutes(30) };
            using var resp = client.GetAsync(remoteUri).Result;
            resp.EnsureSuccessStatusCode();
            dataBuffer = resp.Content.ReadAsByteArrayAsync().Result;
            return dataBuffer;
        }
    }
}
