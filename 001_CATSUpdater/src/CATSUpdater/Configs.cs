/*
 * Reads updater settings from an XML file: SMTP mail details with TO and CC address lists, plus
 * the AutoConfirm and KeepCache flags taken from name/value param entries. The constructor loads
 * the file only when the path is non-empty and exists, then FillConfigInfo overwrites the defaults
 * from the parsed document. A missing file leaves every property at its initialiser value. A load
 * or parse exception is logged, and any properties not yet assigned keep their initialisers. Only
 * the first email element and the first config element are read, and both are found with
 * Descendants, so they may sit at any depth.
 */
using CATSUpdateDll;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace CATSUpdater
{
    public class Configs
    {
        /// <summary>
        /// 获取发送邮件的邮件服务器
        /// </summary>
        public string EmailHost { get; set; } = string.Empty;
        /// <summary>
        /// 获取发送邮件的邮件服务器端口
        /// </summary>
        public int EmailPort { get; set; } = 25;
        /// <summary>
        /// 获取发送邮件的邮件地址（FROM）
        /// </summary>
        public string EmailFrom { get; set; } = string.Empty;
        /// <summary>
        /// 获取发送邮件的邮件地址对应的用户名
        /// </summary>
        public string EmailUserName { get; set; } = string.Empty;
        /// <summary>
        /// 获取发送邮件的邮件地址对应的密码
        /// </summary>
        public string EmailPassword { get; set; } = string.Empty;
        /// <summary>
        /// 获取发送邮件的邮件地址对应的显示名
        /// </summary>
        public string EmailDisplayName { get; set; } = string.Empty;

        /// <summary>
        /// 获取一组收件人邮箱地址（TO）
        /// </summary>
        public List<string> EmailToAddressList { get; private set; } = new List<string>();
        /// <summary>
        /// 获取一组抄送人邮箱地址（CC）
        /// </summary>
        public List<string> EmailCCAddressList { get; private set; } = new List<string>();

        /// <summary>
        /// 获取一个值表明是否自动确认安装（True表示不需要确认直接安装或自动运行升级合同文件）
        /// </summary>
        public bool AutoConfirm { get; set; }
        /// <summary>
        /// 获取一个值表明是否保留下载的缓存文件（定义为False的话，将下载一个即删除一个；定义为True或未定义时将保留下载的缓存 文件）
        /// </summary>
        public bool KeepCache { get; set; } = true;

        #region "内部常量定义"
        static readonly string _RootNodeName = "configuration";

        /// <summary>
        /// XName matching is case-sensitive, so an element named Email or an attribute named Host
        /// would not be found.
        /// </summary>
        static readonly string _EmailNodeName = "email";
        static readonly string _EmailAttrHost = "host";
        static readonly string _EmailAttrPort = "port";
        static readonly string _EmailAttrFrom = "from";
        static readonly string _EmailAttrUserName = "username";
        static readonly string _EmailAttrPassword = "password";
        static readonly string _EmailAttrDisplayName = "displayname";
        static readonly string _EmailToNodeName = "to";
        static readonly string _EmailCCNodeName = "cc";
        static readonly string _EmailAttrAddr = "addr";

        static readonly string _ConfigNodeName = "config";
        static readonly string _ParamNodeName = "param";
        static readonly string _ParamAttrName = "name";
        static readonly string _ParamAttrValue = "value";
        /// <summary>
        /// These keys are looked up in an ordinary Dictionary, so a param named AutoConfirm does
        /// not match; only the values are lower-cased before comparison.
        /// </summary>
        static readonly string _AutoConfirmKey = "autoconfirm";
        static readonly string _KeepCacheKey = "keepcache";
        #endregion

        public Configs(string xmlFileName)
        {
            if (!string.IsNullOrEmpty(xmlFileName) && File.Exists(xmlFileName))
            {
                try
                {
                    XDocument doc = XDocument.Load(xmlFileName);
                    FillConfigInfo(doc);
                }
                catch (Exception ex)
                {
                    Logger.Error("load config xml file exception", ex);
                }
            }
        }

        /// <summary>
        /// Returns defaultValue when str is null or is not a valid Int32, such as "abc" or the
        /// overflowing "99999999999". int.TryParse allows surrounding whitespace and a leading
        /// sign, so " 587 " yields 587.
        /// </summary>
        public static int ToInt(string str, int defaultValue = -1)
        {
            int result = default(int);

            if (str == null || !int.TryParse(str, out result))
            {
                result = defaultValue;
            }
            return result;
        }
        void FillConfigInfo(XDocument doc)
        {
            if (doc == null) return;

            {
                // Descendants yields an empty sequence rather than null when nothing matches, so
                // the count check is what skips this block; the first match in document order is
                // used.
                List<XElement> nodesEmail = doc.Descendants(_EmailNodeName)?.ToList();

                if (nodesEmail != null && nodesEmail.Count > 0)
                {
                    XElement node = nodesEmail[0];

                    this.EmailHost = node.Attribute(_EmailAttrHost)?.Value ?? string.Empty;

                    string emailPortInfo = node.Attribute(_EmailAttrPort)?.Value ?? string.Empty;
                    // A missing or non-numeric port, such as port="smtp", falls back to 25 rather
                    // than ToInt's usual -1.
                    this.EmailPort = ToInt(emailPortInfo, 25);
                    this.EmailFrom = node.Attribute(_EmailAttrFrom)?.Value ?? string.Empty;
                    this.EmailUserName = node.Attribute(_EmailAttrUserName)?.Value ?? string.Empty;
                    this.EmailPassword = node.Attribute(_EmailAttrPassword)?.Value ?? string.Empty;
                    this.EmailDisplayName = node.Attribute(_EmailAttrDisplayName)?.Value ?? string.Empty;

                    // Searched as descendants of the email node, so deeper to elements count too.
                    // Each one adds an entry, an empty string if it lacks addr, so the list may
                    // hold blanks and duplicates.
                    List<XElement> nodesTo = node.Descendants(_EmailToNodeName)?.ToList();

                    if (nodesTo != null && nodesTo.Count > 0)
                    {
                        // The list is replaced only when at least one to element exists; otherwise
                        // it stays empty.
                        this.EmailToAddressList.Clear();
                        this.EmailToAddressList.AddRange(nodesTo.Select(x => x.Attribute(_EmailAttrAddr)?.Value ?? string.Empty));
                    }

                    List<XElement> nodesCC = node.Descendants(_EmailCCNodeName)?.ToList();

                    if (nodesCC != null && nodesCC.Count > 0)
                    {
                        this.EmailCCAddressList.Clear();
                        this.EmailCCAddressList.AddRange(nodesCC.Select(x => x.Attribute(_EmailAttrAddr)?.Value ?? string.Empty));
                    }
                }
            }

            {
                List<XElement> nodesConfig = doc.Descendants(_ConfigNodeName)?.ToList();
                if (nodesConfig != null && nodesConfig.Count > 0)
                {
                    List<XElement> nodesParam = nodesConfig[0].Descendants(_ParamNodeName)?.ToList();
                    if (nodesParam != null && nodesParam.Count > 0)
                    {
                        // A later param with the same name overwrites an earlier one, and params
                        // with a missing or empty name are dropped.
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        nodesParam.ForEach(x =>
                        {
                            string tempKey = x.Attribute(_ParamAttrName)?.Value ?? string.Empty;
                            string tempVal = x.Attribute(_ParamAttrValue)?.Value ?? string.Empty;
                            if (!string.IsNullOrEmpty(tempKey)) dic[tempKey] = tempVal;
                        });

                        // True only for the text true in any casing, such as "True" or "TRUE";
                        // "yes", "1" or an empty value give false.
                        if (dic.ContainsKey(_AutoConfirmKey))
                            this.AutoConfirm = dic[_AutoConfirmKey].ToLower() == "true";
                        else
                            this.AutoConfirm = false;

                        // Defaults the other way: any value except false in some casing, including
                        // an empty one, keeps the cache. If the config element has no param
                        // children, both flags keep their initialisers, false and true.
                        if (dic.ContainsKey(_KeepCacheKey))
                            this.KeepCache = dic[_KeepCacheKey].ToLower() != "false";
                        else
                            this.KeepCache = true;
                    }

                }
            }
        }

    }
}
