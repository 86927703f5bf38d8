/*
 * Filesystem helpers for the updater. They ensure a file's parent folder exists, hash a file's
 * content to lowercase hex MD5, refresh the MD5 attributes in a list file, and walk a folder tree
 * to build entries with relative names, MD5 and size. The tree walk and UpdateMD5WithinConfigXML
 * work with ConfigXMLParser to produce the lists that Updater later compares against installed
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CATSUpdateDll
{
    public class Utils
    {
        /// <summary>
        /// 确保文件目录存在
        /// </summary>
        public static bool EnsureDirectory(string fileName)
        {
            // Takes a file path and ensures its parent folder, not the path itself, exists. It
            // returns true if that folder exists afterwards; a creation error is swallowed and
            // reported as false.
            string dir = fileName;
            dir = Path.GetDirectoryName(fileName);
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return Directory.Exists(dir);
        }

        /// <summary>
        /// 获取文件【MD5】值
        /// </summary>
        public static string GetFileMD5Hash(string fileFullName)
        {
            if (!File.Exists(fileFullName))
            {
                return string.Empty;
            }

            using Stream ms = File.OpenRead(fileFullName);
            // An empty file hashes to an empty string, the same value a missing file gives, so it
            // never matches a non-empty MD5 in a list.
            if (ms.Length == 0)
            {
                return string.Empty;
            }

            using MD5 md5 = MD5.Create();
            // The whole file is read into memory at once before hashing.
            byte[] data = new byte[ms.Length];
            ms.ReadExactly(data);
            byte[] md5Data = md5.ComputeHash(data);
            StringBuilder sb = new StringBuilder();
            foreach (var item in md5Data)
            {
                // x2 gives two lowercase hex digits per byte, so the result has 32 characters;
                // Updater compares it with list values ignoring case.
                sb.Append(item.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 重新计算 xmlFileName 中列出的每个文件的md5值并保存
        /// 文件相对于 xmlFileName 所在目录
        /// </summary>
        public static void UpdateMD5WithinConfigXML(string xmlFileName)
        {
            // Recomputes each entry's MD5 from the file at its relative name under the list file's
            // folder, then saves the list back in place; a listed file that is missing gets an
            // empty MD5. If the list is unreadable or empty, CreateConfigXML writes nothing and
            // the file is left unchanged.
            if (!File.Exists(xmlFileName))
            {
                return;
            }

            var searchFileFou = Path.GetDirectoryName(xmlFileName);
            var xmlUpdateFileList = ConfigXMLParser.ParseFromXMLFile(xmlFileName);
            var updateFileList = xmlUpdateFileList != null ? xmlUpdateFileList.ToList() : new List<UpdateFileInfo>();

            foreach (var info in updateFileList)
            {
                info.MD5 = GetFileMD5Hash(Path.Combine(searchFileFou, info.LocalFileName));
            }

            ConfigXMLParser.CreateConfigXML(updateFileList, xmlFileName);
        }

        #region 静态函数

        /// <summary>
        /// 遍历文件夹下的文件，获得路径和md5值
        /// </summary>
        /// <param name="directory">当前文件夹目录</param>
        /// <param name="parentRelativePath">父文件夹相对于运行目录的相对路径</param>
        static IEnumerable<UpdateFileInfo>? EnumerateFileInfo(string directory, string parentRelativePath)
        {
            // Walks a folder depth first, returning entries with the name relative to the starting
            // folder, the MD5 and the byte size; the other fields stay empty. Returns null only
            // for a missing folder.
            if (!Directory.Exists(directory))
            {
                return null;
            }

            //获取当前文件夹下的文件
            var enumeratefiles = System.IO.Directory.EnumerateFiles(directory);
            IList<UpdateFileInfo> fileInfos = new List<UpdateFileInfo>();
            if (enumeratefiles != null && enumeratefiles.Count() > 0)
            {
                foreach (var file in enumeratefiles)
                {
                    UpdateFileInfo fileInfo = new UpdateFileInfo();
                    // For example, with directory C:\app, the file C:\app\x.dll gives \x.dll, and
                    // the leading separator is stripped below to give x.dll.
                    string relative = parentRelativePath + file.Substring(directory.Length);
                    if (relative[0] == System.IO.Path.DirectorySeparatorChar)
                    {
                        relative = relative.Substring(1);
                    }
                    fileInfo.LocalFileName = relative;
                    //得到md5值
                    fileInfo.MD5 = GetFileMD5Hash(file);
                    System.IO.FileInfo finfo = new System.IO.FileInfo(file);

                    fileInfo.Size = finfo.Length.ToString();
                    fileInfos.Add(fileInfo);
                }
            }

            //子文件夹下再递归
            var enumeratedirectorys = System.IO.Directory.EnumerateDirectories(directory);
            if (enumeratedirectorys != null && enumeratedirectorys.Count() > 0)
            {
                foreach (var v in enumeratedirectorys)
                {
                    // For subfolder C:\app\sub this passes \sub as the prefix, so C:\app\sub\a.dll
                    // becomes \sub\a.dll and then sub\a.dll.
                    string sDirectory = v.Substring(directory.Length);
                    var list = EnumerateFileInfo(v, parentRelativePath + sDirectory);
                    if (list != null && list.Count() > 0)
                    {
                        foreach (var m in list)
                        {
                            fileInfos.Add(m);
                        }
                    }
                }
            }

            return fileInfos;
        }

        /// <summary>
        /// 获取目录下的所有文件，返回文件相对路径，包含子文件夹内文件
        /// </summary>
        public static IEnumerable<UpdateFileInfo>? EnumerateFileInfo(string directory)
        {
            // Starts with an empty prefix, so names are relative to directory itself.
            return EnumerateFileInfo(directory, string.Empty);
        }

        #endregion

    }
}
