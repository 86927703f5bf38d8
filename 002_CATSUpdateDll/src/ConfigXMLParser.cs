/*
 * Converts between update file lists and an XML document whose root holds one file element per
 * entry. The element text is the local relative file name, and its attributes carry the remote
 * uri, MD5, description, size and update level. Three parse entry points (file path, string and
 * byte array) each turn their input into an XDocument and share one mapping step. Any load or
 * parse exception is swallowed and reported as null, which Updater treats as an unusable list. Two
 * writers build the same element layout, one saving to disk and one returning text, so either
 * output can be read back by the parsers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace CATSUpdateDll
{
    public class ConfigXMLParser
    {
        /// <summary>
        /// 预定义的xml各个节点、属性名
        /// </summary>
        static readonly string _RootNodeName = "CatsUpdate"; // 文件列表的xml根节点名称
        static readonly string _FileNodeName = "file";       // xml file节点名称（子节点），bin/debug目录下的dll、exe、html、css、js等文件
        static readonly string _FileAttrRemoteUri = "uri";  // xml file节点的uri属性名
        static readonly string _FileAttrMD5 = "md5";        // xml file节点的md5属性名
        static readonly string _FileAttrDescription = "desc";   // xml file节点的desc属性名
        static readonly string _FileAttrSize = "size";    // xml file节点的size属性名
        static readonly string _FileAttrLevel = "level";    // xml file节点的lavel属性名

        /// <summary>
        /// 从根节点解析文件信息列表
        /// </summary>
        /// <param name="doc">xml文档对象</param>
        static IEnumerable<UpdateFileInfo>? GetFileList(XDocument? doc)
        {
            if (doc == null)
            {
                return null;
            }

            // Descendants matches file elements at any depth, not only direct children of the
            // root. The Select is deferred, so each enumeration of the result builds fresh
            // UpdateFileInfo objects; callers that edit entries or keep instances should call
            // ToList first. An absent attribute becomes an empty string, never null, and
            // LocalFileName is the element's text value.
            return doc.Descendants(_FileNodeName)
                 .Select(c => new UpdateFileInfo()
                 {
                     LocalFileName = c.Value,
                     MD5 = c.Attribute(_FileAttrMD5) != null ? c.Attribute(_FileAttrMD5).Value : string.Empty,
                     Description = c.Attribute(_FileAttrDescription) != null ? c.Attribute(_FileAttrDescription).Value : string.Empty,
                     RemoteUri = c.Attribute(_FileAttrRemoteUri) != null ? c.Attribute(_FileAttrRemoteUri).Value : string.Empty,
                     Size = c.Attribute(_FileAttrSize) != null ? c.Attribute(_FileAttrSize).Value : string.Empty,
                     UpdateLevel = c.Attribute(_FileAttrLevel) != null ? c.Attribute(_FileAttrLevel).Value : string.Empty
                 });
        }

        /// <summary>
        /// 从文件解析文件信息列表
        /// </summary>
        /// <param name="xmlFileName">文件路径</param>
        /// <returns>有效文件名列表</returns>
        public static IEnumerable<UpdateFileInfo>? ParseFromXMLFile(string xmlFileName)
        {
            // A missing file returns null before any parsing, the same result a malformed document
            // gives.
            if (string.IsNullOrEmpty(xmlFileName) || !File.Exists(xmlFileName))
            {
                return null;
            }

            try
            {
                // The whole document is loaded here, so the lazy query returned below reads only
                // the in-memory tree.
                var doc = XDocument.Load(xmlFileName);
                return GetFileList(doc);
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// 从字符串解析文件信息列表
        /// </summary>
        /// <param name="xmlContent">xml内容</param>
        public static IEnumerable<UpdateFileInfo>? ParseFromXmlContent(string xmlContent)
        {
            // Returns null for null or empty text; text that is not well-formed XML is caught
            // below and also gives null.
            if (string.IsNullOrEmpty(xmlContent))
            {
                return null;
            }

            try
            {
                var doc = XDocument.Parse(xmlContent);
                return GetFileList(doc);
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// 解析
        /// </summary>
        public static IEnumerable<UpdateFileInfo>? ParseFromXmlContent(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            try
            {
                // An empty array is not null, so it reaches Load, which throws for a document with
                // no root; the catch turns that into null. Load on a stream takes the encoding
                // from a byte order mark or XML declaration, so downloaded bytes need no decoding
                // first.
                using var ms = new MemoryStream(data);
                var doc = XDocument.Load(ms);
                return GetFileList(doc);
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// 生成xml文件
        /// </summary>
        public static void CreateConfigXML(IEnumerable<UpdateFileInfo> infos, string xmlSaveFileName)
        {
            // EnsureDirectory creates the parent folder of the target path; if that fails, nothing
            // is written.
            if (!Utils.EnsureDirectory(xmlSaveFileName))
            {
                return;
            }

            var root = XElement.Parse(string.Format("<{0}></{1}>", _RootNodeName, _RootNodeName));
            // A null or empty list returns here before Save, so an existing file at that path
            // keeps its previous content rather than becoming an empty root.
            if (infos == null || infos.Count() == 0)
            {
                return;
            }
            foreach (var file in infos)
            {
                // The element and attribute names match those GetFileList reads, so a saved list
                // parses back into the same entries.
                var node = new XElement(_FileNodeName, file.LocalFileName);
                node.Add(new XAttribute(_FileAttrRemoteUri, file.RemoteUri));
                node.Add(new XAttribute(_FileAttrMD5, file.MD5));
                node.Add(new XAttribute(_FileAttrDescription, file.Description));
                node.Add(new XAttribute(_FileAttrSize, file.Size));
                node.Add(new XAttribute(_FileAttrLevel, file.UpdateLevel));
                root.Add(node);
            }

            // Save replaces the whole file with the new root.
            root.Save(xmlSaveFileName);
        }

        /// <summary>
        /// 获取xml内容
        /// </summary>
        public static string GetXmlContentString(IEnumerable<UpdateFileInfo> infos)
        {
            var root = XElement.Parse(string.Format("<{0}></{1}>", _RootNodeName, _RootNodeName));
            // Unlike CreateConfigXML, a null or empty list still produces output here: an empty
            // root element.
            if (infos != null && infos.Count() > 0)
            {
                foreach (var file in infos)
                {
                    var node = new XElement(_FileNodeName, file.LocalFileName);
                    node.Add(new XAttribute(_FileAttrRemoteUri, file.RemoteUri));
                    node.Add(new XAttribute(_FileAttrMD5, file.MD5));
                    node.Add(new XAttribute(_FileAttrDescription, file.Description));
                    node.Add(new XAttribute(_FileAttrSize, file.Size));
                    node.Add(new XAttribute(_FileAttrLevel, file.UpdateLevel));
                    root.Add(node);
                }
            }

            using var ms = new MemoryStream();
            root.Save(ms);
            return Encoding.UTF8.GetString(ms.ToArray()).TrimStart('\uFEFF'); // XElement.Save writes a byte order mark
        }
    }
}
