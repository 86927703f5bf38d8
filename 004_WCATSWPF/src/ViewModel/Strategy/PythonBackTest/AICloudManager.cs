/*
 * Reads cloud back-test settings from the global system parameter table, falling back to built-in
 * defaults, and uses them to log in to the PaaS platform through PaaSClient and to call an HTTP
 * task API. That API is used to submit a job file, list tasks, check progress, stream logs and
 * download result files. Each HTTP call builds a JSON parameter object, AES-encrypts and
 * Base64-encodes it, sends it URL-encoded in the query string, and signs it in headers with a SHA1
 * hash over the timestamp, nonce, app id, app token and ciphertext. HTTP and datasource endpoints
 * switch between inner and outer sets by the trade server address prefix, while PaaS login
 * switches by an explicit flag. All state is static: the last successful login is kept so the
 * parameterless login can repeat it, and the HTTP user is mirrored into an optional history view
 * model.
 */
using MessageBoxUtils;
using Newtonsoft.Json;
using PaaSLib;
using PaaSLib.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    /// <summary>
    /// Every member is static, so all settings, credentials and the history view reference are
    /// shared process-wide.
    /// </summary>
    public class AICloudManager
    {

        /// <summary>
        /// login branches on 200 (return the client) and 201 (browser sign-in first); any other
        /// ResponeBean code is shown to the user with its message.
        /// </summary>
        private static int RSP_CODE_SUCCESS = 200;
        private static int RSP_CODE_WARN = 201;
        private static int RSP_CODE_FAILURE = 100;
        private static int RSP_CODE_ERROR = 300;
        private static int RSP_CODE_UNAUTH = 401;


        /// <summary>
        /// All tool and certificate paths sit under the application base directory, so the cctools
        /// folder must ship beside the executable.
        /// </summary>
        private static string ocDir = AppDomain.CurrentDomain.BaseDirectory + @"CBTTick\cctools\";
        /// <summary>
        /// Unlike ocDir and certPath, ocPath, ocPathOuter and aiPaasDir carry literal double quotes
        /// at both ends; the verbatim string's doubled quote supplies the closing one.
        /// </summary>
        private static string ocPath = "\"" + AppDomain.CurrentDomain.BaseDirectory + @"CBTTick\cctools\oc""";
        private static string ocPathOuter = "\"" + AppDomain.CurrentDomain.BaseDirectory + @"CBTTick\cctools\oc-ext""";
        private static string aiPaasDir = "\"" + AppDomain.CurrentDomain.BaseDirectory + @"CBTTick\cctools\""";
        private static string certPath = AppDomain.CurrentDomain.BaseDirectory + @"CBTTick\cctools\cert.cer";

        //默认值及Key
        private static string defaultPaaSInnerUrl = "https://aicloud-inner.example:6443";

        /// <summary>
        /// A bare host with no scheme or port, unlike the inner default; login passes whichever one
        /// is selected to PaaSClient unchanged.
        /// </summary>
        private static string defaultPaaSOuterUrl = "aipaas-outer.example";
        /// <summary>
        /// Keys looked up in GlobalSystemParam by loadSystemParam; a present key overrides the
        /// default beside it.
        /// </summary>
        private static string PaaSInnerUrlKey = "TickBactTest.PaaS.InnerUrl";
        private static string PaaSOuterUrlKey = "TickBactTest.PaaS.OuterUrl";


        private static string defaultPaasUser = String.Empty;
        private static string defaultPaasPassword = String.Empty;

        /// <summary>
        /// Fallback for loadPaaSToken when the system table has no PaaSTokenKey entry.
        /// </summary>
        private static string defaultToken = "<paas-token>";
        /// <summary>
        /// Image name put into the taskSave parameter as baseImage unless PaaSBaseImage is set in
        /// the system table.
        /// </summary>
        private static string defaultBaseImage = "aipaas-catshare/catsbtbase1.2";
        private static string PaaSTokenKey = "TickBactTest.PaaS.Token";
        private static string PaaSBaseImage = "TickBactTest.PaaS.BaseImage";


        /// <summary>
        /// Datasource defaults are returned as-is by the load methods below; the inner and outer
        /// URLs differ in scheme as well as host.
        /// </summary>
        private static string defaultDatasourceToken = "<datasource-token>";
        private static string defaultDatasourceInnerUrl = "http://aicloud-inner.example";
        private static string defaultDatasourceOuterUrl = "https://aicloud-outer.example";

        /// <summary>
        /// Keys that override the datasource token and the two datasource URLs in the system table.
        /// </summary>
        private static string DatasourceTokenKey = "TickBactTest.Datasource.Token";
        private static string DatasourceInnerUrlKey = "TickBactTest.Datasource.InnerUrl";
        private static string DatasourceOuterUrlKey = "TickBactTest.Datasource.OuterUrl";

        /// <summary>
        /// Fallback datasource credentials returned by loadDatasourceUserName and
        /// loadDatasourcePassword.
        /// </summary>
        private static string defaultDatasourceUserName = "demo-user";
        private static string defaultDatasourcePassword = "<datasource-password>";
  
        private static string DatasourceUserNameKey = "TickBactTest.Datasource.UserName";
        private static string DatasourcePasswordKey = "TickBactTest.Datasource.Password";
        /// <summary>
        /// The limit is kept and returned as the string "31", so callers must parse it themselves.
        /// </summary>
        private static string DatasourceLocalRunDataLimitKey = "TickBactTest.Datasource.LocalRunDataLimit";
        private static string defaultLocalRunDataLimit = "31";


        /// <summary>
        /// The CPU and memory defaults are strings and are private, so loadPaaSDefaultCPUs and
        /// loadPaaSDefaultMems are the only way to reach them.
        /// </summary>
        private static string PaaSDefaultCPUsKey = "TickBactTest.PaaS.DefaultCPUs";
        private static string PaaSDefaultCPUs = "2";
        private static string PaaSDefaultMemsKey = "TickBactTest.PaaS.DefaultMems";
        private static string PaaSDefaultMems = "32";


        //技术凭证
        public static string httpAPIAppId = "<app-id>";
        /// <summary>
        /// The app token is never sent as a header; it only enters the SHA1 signature, so the
        /// server must hold the same value to verify requests.
        /// </summary>
        public static string httpAPIAppToken = "<app-token>";
        /// <summary>
        /// Default nonce and app id used by the short overloads of signatureEncode, taskSave,
        /// fetchResultFile and getAIRunTasks.
        /// </summary>
        public static string httpAPINonce = "<nonce>";

        /// <summary>
        /// Written only by setHttpAPIUser; callers read them and pass them as userId and pwd to the
        /// task calls.
        /// </summary>
        public static string CloudUserId = "";
        public static string CloudUserPwd = "";
        public static string CloudUserNs = "";

        //URL及Key
        public static string defaultHttpAPIUrlInnerTaskSave = "http://airun-inner.example/cloud-aipaas-airun/a/api/aiRun/taskSave";
        /// <summary>
        /// Each endpoint has an inner and an outer default plus a system-table key; loadHttpAPIUrl
        /// picks the pair and applies the override.
        /// </summary>
        public static string HttpAPIUrlInnerKeyTaskSave = "TickBactTest.Http.InnerUrl.TaskSave";

        public static string defaultHttpAPIUrlOuterTaskSave = "https://aicloud-outer.example/gateway-id/s/a/api/aiRun/taskSave";
        public static string HttpAPIUrlOuterKeyTaskSave = "TickBactTest.Http.OuterUrl.TaskSave";

        /// <summary>
        /// The task-log endpoints are WebSocket URLs, which is why fetchTaskLog sends its auth
        /// values in the query string.
        /// </summary>
        public static string defaultHttpAPIUrlInnerTaskLog = "ws://airun-inner.example/cloud-aipaas-airun/aiRun/websocket/";
        public static string HttpAPIUrlInnerKeyTaskLog = "TickBactTest.Http.InnerUrl.TaskLog";

        public static string defaultHttpAPIUrlOuterTaskLog = "ws://aicloud-outer.example/gateway-id/s/aiRun/websocket/";
        public static string HttpAPIUrlOuterKeyTaskLog = "TickBactTest.Http.OuterUrl.TaskLog";

        public static string defaultHttpAPIUrlInnerResultFile = "http://airun-inner.example/cloud-aipaas-airun/a/api/aiRun/log/downloadTaskResultFile";
        public static string HttpAPIUrlInnerKeyResultFile = "TickBactTest.Http.InnerUrl.ResultFile";

        public static string defaultHttpAPIUrlOuterResultFile = "http://aicloud-outer.example/gateway-id/s/a/api/aiRun/log/downloadTaskResultFile";
        public static string HttpAPIUrlOuterKeyResultFile = "TickBactTest.Http.OuterUrl.ResultFile";

        public static string defaultHttpAPIUrlInnerTaskList = "http://airun-inner.example/cloud-aipaas-airun/a/api/aiRun/getAIrunTasks";
        public static string HttpAPIUrlInnerKeyTaskList = "TickBactTest.Http.InnerUrl.TaskList";

        public static string defaultHttpAPIUrlOuterTaskList = "http://aicloud-outer.example/gateway-id/s/a/api/aiRun/getAIrunTasks";
        public static string HttpAPIUrlOuterKeyTaskList = "TickBactTest.Http.OuterUrl.TaskList";



        //当前登录平台的用户名，密码
        private static string currPaasUser = string.Empty;
        /// <summary>
        /// Set only after a login that returns code 200, so failed attempts leave the last good
        /// credentials in place.
        /// </summary>
        private static string currPaasPassword = string.Empty;

        /// <summary>
        /// Network side of the last successful login; the parameterless login reuses it together
        /// with the stored user and password.
        /// </summary>
        private static bool isInnerNet = false;

        //历史传历史记录viewmodel引用
        public static LocalTickTestHistoryViewModel historyView;

        /// <summary>
        /// Stores the HTTP API user and copies id and password, but not the namespace, into
        /// historyView when it is assigned; a view assigned later gets them only on the next call.
        /// </summary>
        public static void setHttpAPIUser(string _CloudUserId,string _CloudUserPwd,string _CloudUserNs) 
        { 
            CloudUserId = _CloudUserId; 
            CloudUserPwd = _CloudUserPwd; 
            CloudUserNs = _CloudUserNs ;
            if (historyView!=null)
            {
                historyView.CloudUserId = CloudUserId;
                historyView.CloudUserPwd = CloudUserPwd;
            }

        }


        /// <summary>
        /// A key that is present wins even if its value is empty; only a missing key yields
        /// defaultValue. Example: with no TickBactTest.PaaS.Token entry, loadPaaSToken returns
        /// defaultToken.
        /// </summary>
        public static string loadSystemParam(string key,string defaultValue)
        {

            var globalSys = GlobalHelper.GetInstance().GlobalSystemParam;
            if (globalSys.ContainsKey(key))
                return globalSys[key];

            return defaultValue;
        }

        /// <summary>
        /// type is matched ignoring case, so "tasksave" and "TaskSave" both resolve. A trade server
        /// address starting with "10.27" selects the inner URLs, and any other address selects the
        /// outer ones.
        /// </summary>
        public static string loadHttpAPIUrl(string type)
        {

            if (GlobalHelper.GetInstance().TradeServerAddr.StartsWith("10.27"))
            {
                if (string.Equals(type, "TaskSave", StringComparison.CurrentCultureIgnoreCase))
                    return loadSystemParam(AICloudManager.HttpAPIUrlInnerKeyTaskSave, AICloudManager.defaultHttpAPIUrlInnerTaskSave);

                if (string.Equals(type, "TaskLog", StringComparison.CurrentCultureIgnoreCase))
                    return loadSystemParam(AICloudManager.HttpAPIUrlInnerKeyTaskLog, AICloudManager.defaultHttpAPIUrlInnerTaskLog);

                if (string.Equals(type, "ResultFile", StringComparison.CurrentCultureIgnoreCase))
                    return loadSystemParam(AICloudManager.HttpAPIUrlInnerKeyResultFile, AICloudManager.defaultHttpAPIUrlInnerResultFile);

                if (string.Equals(type, "TaskList", StringComparison.CurrentCultureIgnoreCase))
                    return loadSystemParam(AICloudManager.HttpAPIUrlInnerKeyTaskList, AICloudManager.defaultHttpAPIUrlInnerTaskList);
            }
            else
            {
                if (string.Equals(type, "TaskSave", StringComparison.CurrentCultureIgnoreCase))
                    return loadSystemParam(AICloudManager.HttpAPIUrlOuterKeyTaskSave, AICloudManager.defaultHttpAPIUrlOuterTaskSave);

                if (string.Equals(type, "TaskLog", StringComparison.CurrentCultureIgnoreCase))
                    return loadSystemParam(AICloudManager.HttpAPIUrlOuterKeyTaskLog, AICloudManager.defaultHttpAPIUrlOuterTaskLog);

                if (string.Equals(type, "ResultFile", StringComparison.CurrentCultureIgnoreCase))
                    return loadSystemParam(AICloudManager.HttpAPIUrlOuterKeyResultFile, AICloudManager.defaultHttpAPIUrlOuterResultFile);


                if (string.Equals(type, "TaskList", StringComparison.CurrentCultureIgnoreCase))
                    return loadSystemParam(AICloudManager.HttpAPIUrlOuterKeyTaskList, AICloudManager.defaultHttpAPIUrlOuterTaskList);
            }

            // Reached for any type other than TaskSave, TaskLog, ResultFile or TaskList, on either
            // network side.
            return "";
        }

        public static string loadPaaSInnerUrl()
        {
            // Used by login when innerNet is true; it can be overridden through PaaSInnerUrlKey.
            string innerUrl = loadSystemParam(AICloudManager.PaaSInnerUrlKey, defaultPaaSInnerUrl);
            return innerUrl;
        }

        public static string loadPaaSOuterUrl()
        {
            string outerUrl = loadSystemParam(AICloudManager.PaaSOuterUrlKey, defaultPaaSOuterUrl);
            return outerUrl;
        }


        public static string loadLocalRunDataLimit()
        {
            // The value is the raw string from the table or "31"; it is not validated here.
            string limit = loadSystemParam(AICloudManager.DatasourceLocalRunDataLimitKey, defaultLocalRunDataLimit);
            return limit;
        }

        public static string loadDatasourceToken()
        {
            string token = loadSystemParam(AICloudManager.DatasourceTokenKey, defaultDatasourceToken);
            return token;
        }

        /// <summary>
        /// Uses the same trade server prefix test as loadHttpAPIUrl, so datasource and HTTP
        /// endpoints always land on the same network side.
        /// </summary>
        public static string loadDatasourceUrl()
        {

            if (GlobalHelper.GetInstance().TradeServerAddr.StartsWith("10.27"))
            {
                return loadDatasourceInnerUrl();
            }
            else
            {
                return loadDatasourceOuterUrl();
            }

        }

        public static string loadDatasourceInnerUrl()
        {
            string url = loadSystemParam(AICloudManager.DatasourceInnerUrlKey, defaultDatasourceInnerUrl);
            return url;
        }

        public static string loadDatasourceOuterUrl()
        {
            string url = loadSystemParam(AICloudManager.DatasourceOuterUrlKey, defaultDatasourceOuterUrl);
            return url;
        }

        public static string loadDatasourceUserName()
        {
            string userName = loadSystemParam(AICloudManager.DatasourceUserNameKey, defaultDatasourceUserName);
            return userName;
        }

        public static string loadDatasourcePassword()
        {
            string password = loadSystemParam(AICloudManager.DatasourcePasswordKey, defaultDatasourcePassword);
            return password;
        }

        public static string loadPaaSToken()
        {
            string token = loadSystemParam(AICloudManager.PaaSTokenKey, defaultToken);
            return token;
        }

        public static string loadBaseImage()
        {
            string imageName = loadSystemParam(AICloudManager.PaaSBaseImage, defaultBaseImage);
            return imageName;
        }

        public static string loadPaaSDefaultCPUs()
        {
            string cpus = loadSystemParam(AICloudManager.PaaSDefaultCPUsKey, PaaSDefaultCPUs);
            return cpus;
        }

        public static string loadPaaSDefaultMems()
        {
            string mems = loadSystemParam(AICloudManager.PaaSDefaultMemsKey, PaaSDefaultMems);
            return mems;
        }


        /// <summary>
        /// Repeats the last successful login. It returns null without any network call until a
        /// login has succeeded, because both stored values start empty.
        /// </summary>
        public static PaaSClient login()
        {
            if (currPaasUser.IsEmpty() || currPaasPassword.IsEmpty())
                return null;

            return login(currPaasUser, currPaasPassword, isInnerNet);
        }

        /// <summary>
        /// The innerNet flag picks three things together: the platform URL, the command tool path
        /// (ocPath or ocPathOuter) and the hub directory name ("dev" or "ext"). The client is
        /// returned only on code 200; every other outcome returns null.
        /// </summary>
        public static PaaSClient login(string user, string password, bool innerNet)
        {
            string token = loadPaaSToken();
            string innerUrl = loadPaaSInnerUrl();
            string outerUrl = loadPaaSOuterUrl();

            string url = innerNet ? innerUrl : outerUrl;
            string lpath = innerNet ? ocPath : ocPathOuter;
            string lhubdir = innerNet ? "dev" : "ext";

            PaaSClient client = new PaaSClient(url, certPath, user, password, lpath, aiPaasDir, lhubdir);
            try
            {
                // Exceptions from client.login, or from the handling below, are caught and written
                // only to the event log with their stack trace, so the caller just sees null.
                ResponeBean res = client.login();
                if (res.Code == RSP_CODE_SUCCESS)
                {
                    // Saving these three values only on success lets the parameterless login
                    // replay exactly this call later.
                    currPaasUser = user;
                    currPaasPassword = password;
                    isInnerNet = innerNet;
                    return client;
                }
                else if (res.Code == RSP_CODE_WARN)
                {
                    // res.Data must be a string here; any other type throws InvalidCastException,
                    // which the catch below logs. The code is appended to the sign-in URL as its i
                    // query value.
                    string code = (string)res.Data;
                    //网页登录
                    string url1 = "https://portal.example/newsite/login/index.html?returnUrl=https://aipaas-outer.example/sso/api/auth?i=" + code;
                    // Clipboard.SetText needs an STA thread such as the WPF UI thread, so this
                    // path must run there. UseShellExecute then opens the URL in the default
                    // browser.
                    Clipboard.SetText(url1);
                    System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
                    myProcess.StartInfo.FileName = url1;
                    myProcess.StartInfo.UseShellExecute = true;
                    myProcess.Start();
                    WPFMessageBox.Show("需要先在云平台网站登录，已自动调转，且网址已经复制到剪贴板。网站登录成功后，回来重新登录", ResourcesHelper.GetResource<string>("Res_Remind"), true);

                }
                else
                    WPFMessageBox.Show($"登录错误,code={res.Code}, msg={res.Message}", ResourcesHelper.GetResource<string>("Res_Remind"), true);

            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "Exception catched:" + ex.StackTrace);
    
            }


            return null;
        }


       


        /// <summary>
        /// A key longer than 16 characters is split: its first 16 characters become the key and its
        /// last 16 the IV, overlapping when it is shorter than 32. Example: a 20-character key
        /// gives a key of characters 1–16 and an IV of characters 5–20. A key of 16 characters or
        /// fewer is used whole as both key and IV.
        /// </summary>
        public static string Encry(string text, string key)
        {
            //前16个
            var iv = key;
            if (key.Length > 16)
            {
                iv = key.Substring(key.Length - 16);
                key = key.Substring(0, 16);
            }

            return EncodeAES(text, key, iv);
        }


        /// <summary>
        /// AES-128 in CBC mode with PKCS7 padding; the ciphertext is returned Base64-encoded.
        /// Example: "abc" pads to one 16-byte block and gives 24 Base64 characters, while a 16-byte
        /// plaintext grows to two blocks and gives 44.
        /// </summary>
        public static string EncodeAES(string text, string key, string iv)
        {
            //生成最基础的RijndaelManaged对象
            System.Security.Cryptography.RijndaelManaged rijndaelCipher
                      = new System.Security.Cryptography.RijndaelManaged();
            //设置加密密钥   
            rijndaelCipher.Mode = System.Security.Cryptography.CipherMode.CBC;
            rijndaelCipher.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            rijndaelCipher.KeySize = 128; // 秘钥的大小，以位为单位
            rijndaelCipher.BlockSize = 128;// 支持的块大小

            /*替换秘钥*/
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);

            // The key is fitted to 16 bytes: longer UTF-8 input is cut at byte 16, and shorter
            // input leaves the remaining bytes zero. Example: a 10-byte key fills bytes 0–9, and
            // bytes 10–15 stay 0.
            var keys = new byte[16]; // 秘钥的大小，以字节为单位；这里是16个字节，即128位  
            var count = keyBytes.Length;
            if (count > keys.Length) count = keys.Length;//截取原始秘钥  
                                                         //copy字节数组   
            Array.Copy(keyBytes, keys, count);

            //确保密钥的长度和IV的大小一致

            rijndaelCipher.Key = keys;

            // The IV is not fitted like the key; its UTF-8 form must be exactly 16 bytes, or
            // setting IV throws CryptographicException.
            rijndaelCipher.IV = System.Text.Encoding.UTF8.GetBytes(iv);

            System.Security.Cryptography.ICryptoTransform transform = rijndaelCipher.CreateEncryptor();

            byte[] plainText = System.Text.Encoding.UTF8.GetBytes(text);

            // TransformFinalBlock encrypts the whole buffer and adds padding in one call, so no
            // CryptoStream is needed.
            return Convert.ToBase64String(transform.TransformFinalBlock(plainText, 0, plainText.Length));

        }

        /// <summary>
        /// Inverse of EncodeAES with the same key fitting and the same 16-byte IV rule. Invalid
        /// Base64 throws FormatException, and a mismatched key or IV normally fails the PKCS7
        /// padding check with CryptographicException.
        /// </summary>
        public static string DecodeAES(string text, string key, string iv)
        {
            //生成最基础的RijndaelManaged对象
            System.Security.Cryptography.RijndaelManaged rijndaelCipher
                      = new System.Security.Cryptography.RijndaelManaged();
            //设置加密密钥   
            rijndaelCipher.Mode = System.Security.Cryptography.CipherMode.CBC;
            rijndaelCipher.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            rijndaelCipher.KeySize = 128; // 秘钥的大小，以位为单位
            rijndaelCipher.BlockSize = 128;// 支持的块大小


            // Base64 decoding happens before the cipher is keyed, so malformed text fails here
            // first.
            byte[] plainText = Convert.FromBase64String(text);

            /*替换秘钥*/
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);

            var keys = new byte[16]; // 秘钥的大小，以字节为单位；这里是16个字节，即128位  
            var count = keyBytes.Length;
            if (count > keys.Length) count = keys.Length;//截取原始秘钥  
                                                         //copy字节数组   
            Array.Copy(keyBytes, keys, count);

            //确保密钥的长度和IV的大小一致

            rijndaelCipher.Key = keys;

            rijndaelCipher.IV = System.Text.Encoding.UTF8.GetBytes(iv);



            System.Security.Cryptography.ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
            byte[] result = transform.TransformFinalBlock(plainText, 0, plainText.Length);


            return System.Text.Encoding.UTF8.GetString(result);

        }

        /// <summary>
        /// Returns the SHA1 of the UTF-8 bytes as 40 uppercase hex characters; each byte is
        /// formatted as two lowercase digits, then the whole string is uppercased.
        /// </summary>
        public static string sha1Encode(string pwd)
        {
            System.Security.Cryptography.SHA1 tsha = System.Security.Cryptography.SHA1.Create();
            byte[] bPw = System.Text.Encoding.UTF8.GetBytes(pwd);
            byte[] hashdResult = tsha.ComputeHash(bPw);
            return (string.Join("", hashdResult.Select(b => string.Format("{0:x2}", b)))).ToUpper();
        }

        /// <summary>
        /// Signs with the static nonce, app id and app token, whatever values a caller later puts
        /// into the request headers.
        /// </summary>
        public static string signatureEncode(string timestamp, string parameter)
        {
            return signatureEncode(timestamp, httpAPINonce, httpAPIAppId, httpAPIAppToken, parameter);
        }

        /// <summary>
        /// The uppercase hex from sha1Encode is lowered, so signatures are 40 lowercase hex
        /// characters. The parameter is hashed in its raw Base64 form, not the URL-encoded form
        /// that goes into the query string.
        /// </summary>
        public static string signatureEncode(string timestamp, string nonce, string appId, string appToken, string parameter)
        {
            //signature: SHA1(timestamp|nonce|appId|appToken|parameter)
            //timestamp：当前时间戳，如1665489804437
            //nonce：风控api平台分配的随机token
            //appId：风控api平台分配的唯一标识appId
            //appToken：风控api平台分配的token
            //parameter：AES加密后的密文，并且需进行Base64转换

            return sha1Encode(timestamp + "|" + nonce + "|" + appId + "|" + appToken + "|" + parameter).ToLower();

        }

        /// <summary>
        /// Milliseconds since the Unix epoch in UTC; Convert.ToInt64 rounds the double to the
        /// nearest whole millisecond rather than truncating.
        /// </summary>
        public static string getTimeStamp()
        {
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();

        }

        /// <summary>
        /// Writes only the exception message to the console; the stack trace and inner exceptions
        /// are dropped.
        /// </summary>
        public static void handleHttpException(Exception ex)
        {
            Console.WriteLine(ex.Message);

        }

        /// <summary>
        /// Fills in the static nonce, app id and app token, then delegates to the full overload.
        /// </summary>
        public static string taskSave(string userId, string pwd, string ns, string cmd, string file)
        {
            var timestamp = getTimeStamp();
            return taskSave(userId, pwd, ns, httpAPINonce, httpAPIAppId, httpAPIAppToken, cmd, file);
        }

        /// <summary>
        /// Encrypts the job description and uploads the file as one multipart POST, returning the
        /// raw response body. The description holds the base image, command, fixed output
        /// directory, 2 CPUs, 0 GPUs, 8 memory and the namespace when given.
        /// </summary>
        public static string taskSave(string userId, string pwd, string ns, string nonce, string appId, string appToken, string cmd, string file)
        {
            string baseImage = AICloudManager.loadBaseImage();
            //先AES加密
            //创建一个parameter的字符串，然后AES加密，然后Base64编码

            string parameter = AICloudManager.parameterEncode(userId, pwd, baseImage, cmd, "/home/aipaas/instance001", 2, 0, 8, ns);

            //构建URL
            string url = AICloudManager.loadHttpAPIUrl("TaskSave");
            // URL-encoding is required because Base64 can contain '+', '/' and '=', which would
            // otherwise be misread in the query string.
            url = url + "?parameter=" + System.Net.WebUtility.UrlEncode(parameter);

            var timestamp = getTimeStamp();
            // The signature is built through the two-argument overload from the static nonce, app
            // id and token, while the headers below carry the appId and nonce passed into this
            // method.
            var signature = signatureEncode(timestamp, parameter);
            string outputString = string.Empty;


            try
            {
                //构建上传文件请求
                HttpWebRequest request = WebRequest.CreateHttp(url);

                request.Headers.Add("appId", appId);
                request.Headers.Add("nonce", nonce);
                request.Headers.Add("signature", signature);
                request.Headers.Add("timestamp", timestamp);

                Random random = new Random();
                // A random suffix keeps the boundary unlikely to appear inside the uploaded bytes.
                // Its leading "--" pairs with the dashes added in boundaryStart and boundaryEnd.
                string boundary = "----WebKitFormBoundary" + random.Next();
                // The single form field is named "file" and carries the file name without its
                // directory. The leading CRLF puts an empty preamble before the first boundary.
                string boundaryStart = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + System.IO.Path.GetFileName(file) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n";
                string boundaryEnd = "\r\n--" + boundary + "--\r\n";

                byte[] boundaryStartBytes = System.Text.Encoding.ASCII.GetBytes(boundaryStart);
                byte[] boundaryEndBytes = System.Text.Encoding.ASCII.GetBytes(boundaryEnd);

                request.Method = "POST";
                request.KeepAlive = true;
                request.Accept = "*/*";
                request.ContentType = "multipart/form-data; boundary=" + boundary;

                using (Stream postStream = request.GetRequestStream())
                {
                    postStream.Write(boundaryStartBytes, 0, boundaryStartBytes.Length);

                    // The whole file is read into memory before writing, so upload size is limited
                    // by available memory.
                    byte[] data = File.ReadAllBytes(file);
                    postStream.Write(data, 0, data.Length);
                    postStream.Write(boundaryEndBytes, 0, boundaryEndBytes.Length);
                    postStream.Close();
                }



                // GetResponse throws WebException for error status codes, so a rejected upload
                // reaches the caller as an exception rather than as a returned body.
                System.Net.WebResponse response = request.GetResponse();
                System.IO.Stream responseStream = response.GetResponseStream();
                System.IO.StreamReader reader = new System.IO.StreamReader(responseStream);
                outputString = reader.ReadToEnd();
                reader.Close();
                responseStream.Close();
                response.Close();
            }
            catch (Exception e)
            {
                throw e;
            }

            return outputString;
        }



        /// <summary>
        /// Streams a task's log over WebSocket and prints every text or binary frame to the
        /// console. The taskId itself, not an encrypted parameter, is what gets signed. The method
        /// blocks the calling thread until the server closes the socket.
        /// </summary>
        public static void fetchTaskLog(string taskId)
        {

            var timestamp = getTimeStamp();
            var signature = signatureEncode(timestamp, taskId);
            var urlParam = $"?taskId={taskId}&signature={signature}&appId={httpAPIAppId}&timestamp={timestamp}&nonce={httpAPINonce}";
            var url = loadHttpAPIUrl("TaskLog");

            // The socket's event thread sets this flag in OnClose; the polling loop below reads it
            // every 10 ms to know when to return.
            bool closed = false;
            using (var ws = new WebSocketSharp.WebSocket(url + urlParam))
            {
                // With EmitOnPing set, pings also raise OnMessage, but such frames are neither
                // text nor binary, so neither branch prints them.
                ws.EmitOnPing = true;

                ws.OnOpen += (sender, e) =>
                {
                    Console.WriteLine("open...");
                };

                ws.OnClose += (sender, e) =>
                {
                    closed = true;
                    Console.WriteLine("close...");
                };

                ws.OnError += (sender, e) =>
                {
                    Console.WriteLine(e.Message);
                };
                ws.OnMessage += (sender, e) =>
                {
                    if (e.IsText)
                        Console.WriteLine("Laputa says: " + e.Data);
                    if (e.IsBinary)
                        Console.WriteLine("Laputa says: " + e.Data);

                };

                // Connect is synchronous; after it returns, the loop keeps the using block, and so
                // the socket, alive until the close event arrives.
                ws.Connect();
                while (!closed)
                    System.Threading.Thread.Sleep(10);
            }

        }



        /// <summary>
        /// Uses the static app id and nonce; isPolicy defaults to false, so no isPolicy field is
        /// sent.
        /// </summary>
        public static SimpleResponse fetchResultFile(string file, string userId, string pwd, string taskId, bool isPolicy =false)
        {
         
            return fetchResultFile(file,userId,pwd,taskId, httpAPIAppId, httpAPINonce,isPolicy);
        }

        /// <summary>
        /// Downloads a task's result file to the given path. The returned SimpleResponse has
        /// errorCode "0" after a download; otherwise it stays "-1" with errorMsg holding the server
        /// body. Transport and HTTP error exceptions propagate to the caller.
        /// </summary>
        public static SimpleResponse fetchResultFile(string file, string userId, string pwd, string taskId, string appId,string nonce,bool isPolicy = false)
        {
            var ret = new SimpleResponse("-1", "");

            if (appId == string.Empty || nonce == string.Empty || taskId == string.Empty)
                ret.errorMsg = $"param error:appId={appId},nonce={nonce},taskId={taskId},isPolicy={isPolicy}";


            var param = new Dictionary<string, string>();

            param.Add("creatNo", userId);
            param.Add("password", pwd);
            param.Add("taskId", taskId);
            // isPolicy is sent only as the string "true"; when false, the key is left out
            // entirely.
            if (isPolicy)
                param.Add("isPolicy", "true");

            // An empty integer map is passed, so the JSON holds only the string fields added
            // above.
            string parameter = AICloudManager.parameterEncode(param, new Dictionary<string, int>());


            //构建URL
            string url = AICloudManager.loadHttpAPIUrl("ResultFile");
            url = url + "?parameter=" + System.Net.WebUtility.UrlEncode(parameter);

            var timestamp = getTimeStamp();
            var signature = signatureEncode(timestamp, parameter);

            try
            {
                System.Net.HttpWebRequest request = System.Net.WebRequest.CreateHttp(url);

                request.Headers.Add("appId", appId);
                request.Headers.Add("nonce", nonce);
                request.Headers.Add("signature", signature);
                request.Headers.Add("timestamp", timestamp);
                request.Method = "GET";



                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                System.IO.Stream responseStream = response.GetResponseStream();

                // Only 200, 201 and 202 count as success; any other 2xx status is read as text
                // into errorMsg. Non-2xx statuses have already thrown from GetResponse.
                if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created || response.StatusCode == System.Net.HttpStatusCode.Accepted)
                {
                    // Deleting first makes Append mode start from an empty file, so an older
                    // result is replaced rather than extended.
                    if (File.Exists(file))
                        File.Delete(file);

                    var fileStream = new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    // Copying in 10 KB chunks keeps large result files out of memory; totalBytes
                    // counts the bytes written.
                    var bytes = new byte[10240];
                    long totalBytes = 0;
                    int readBytes = responseStream.Read(bytes, 0, bytes.Length);

                    while (readBytes > 0)
                    {
                        totalBytes += readBytes;
                        fileStream.Write(bytes, 0, readBytes);
                        readBytes = responseStream.Read(bytes, 0, bytes.Length);

                     
                    }

             
                    fileStream.Close();
                    responseStream.Close();
                    ret.errorCode = "0";

                }
                else
                {


                    System.IO.StreamReader reader = new System.IO.StreamReader(responseStream);
                    ret.errorMsg = reader.ReadToEnd();

                    reader.Close();
                }

                // The response stream was already closed in the success branch; closing a stream a
                // second time has no effect.
                responseStream.Close();
                response.Close();

            }
            catch (Exception e)
            {
                throw e;
            }


            return ret;
        }


        /// <summary>
        /// Uses the static app id and nonce; status defaults to empty, which lists tasks without a
        /// status filter.
        /// </summary>
        public static SimpleResponse getAIRunTasks(out List<HttpResponseDataTask> tasks, string userId,string pwd,string status="")
        {
            return getAIRunTasks(out tasks,httpAPIAppId,httpAPINonce,userId,pwd,status);
        }

        /// <summary>
        /// Lists the user's tasks through the task API. Unlike taskSave and fetchResultFile,
        /// exceptions are caught here and returned as errorMsg with errorCode "-1".
        /// </summary>
        public static SimpleResponse getAIRunTasks(out List<HttpResponseDataTask> tasks, string appId, string nonce, string userId, string pwd, string status = "")
        {
            // Set first so that callers get an empty list on every failure path, including
            // exceptions.
            tasks = new List<HttpResponseDataTask>();
            var ret = new SimpleResponse("-1", "");

            //构建URL
            var parameters = new Dictionary<string, string>();
            parameters.Add("creatNo", userId);
            parameters.Add("password", pwd);
            // The status filter is sent only when it is neither null nor empty.
            if (status != null && status != string.Empty)
                parameters.Add("status", status);

            var parameter = AICloudManager.parameterEncode(parameters, new Dictionary<string, int>());
            var timestamp = getTimeStamp();
            var signature = signatureEncode(timestamp, parameter);


            string url = AICloudManager.loadHttpAPIUrl("TaskList");
            url = url + "?parameter=" + System.Net.WebUtility.UrlEncode(parameter);
            string output = string.Empty;

            try
            {
                System.Net.HttpWebRequest request = System.Net.WebRequest.CreateHttp(url);
                request.Headers.Add("appId", appId);
                request.Headers.Add("nonce", nonce);
                request.Headers.Add("signature", signature);
                request.Headers.Add("timestamp", timestamp);


                // Everything travels in the query string and headers; no request body is written
                // even though the method is POST.
                request.Method = "POST";
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                System.IO.Stream responseStream = response.GetResponseStream();
                System.IO.StreamReader reader = new System.IO.StreamReader(responseStream);

              
                // A body that deserializes to null leaves errorCode "-1" and an empty errorMsg.
                var result = JsonConvert.DeserializeObject<HttpResponseJson<List<HttpResponseDataTask>>>(reader.ReadToEnd());

                if (result != null)
                {
                    // The API's own code is compared as the string "200", separate from the HTTP
                    // status.
                    if (result.code == "200")
                    {
                        // If the JSON data field is null, tasks becomes null here even though
                        // errorCode becomes "0".
                        tasks = result.data;
                        ret.errorCode = "0";
                    }
                    else
                    {
                        ret.errorMsg = result.code + "," + result.msg;
                    }
                }



                reader.Close();
                responseStream.Close();
                response.Close();
            }
            catch (Exception e)
            {
                ret.errorMsg = e.Message;
            }

            return ret;
        }

        /// <summary>
        /// Probes the result-file endpoint to decide how to present a task. It returns 0 (download
        /// the file) or 1 (show the live log), and -1 when the request throws, which includes
        /// network failures and HTTP error statuses.
        /// </summary>
        public static int getTaskProcess(string userId, string pwd, string appId,string nonce , string taskId)
        {

            string parameter = AICloudManager.parameterEncode(new Dictionary<string, string> {
                { "creatNo",userId },
                { "password",pwd },
                {"taskId",taskId },
            },
            new Dictionary<string, int> { });

            //构建URL
            string url = AICloudManager.loadHttpAPIUrl("ResultFile");
            url = url + "?parameter=" + System.Net.WebUtility.UrlEncode(parameter);

            string output = string.Empty;


            var timestamp = getTimeStamp();
            var signature = signatureEncode(timestamp, parameter);

            try
            {
                System.Net.HttpWebRequest request = System.Net.WebRequest.CreateHttp(url);

                request.Headers.Add("appId", appId);
                request.Headers.Add("nonce", nonce);
                request.Headers.Add("signature", signature);
                request.Headers.Add("timestamp", timestamp);
                request.Method = "GET";


                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream());

               


                // The content-type test short-circuits, so a file response returns 0 without
                // reading the body. Otherwise the body is read, and it returns 1 only if it
                // contains the in-progress marker text.
                if (response.GetResponseHeader("Content-Type").IndexOf("octet-stream") >= 0 || !reader.ReadToEnd().Contains("任务执行中"))
                {
                    //下载日志文件
                    return 0;

                }
                else
                {
                    //显示在线日志
                    return 1;
                }

            }
            catch(Exception ex)
            {
                return -1;
            }
        }

        /// <summary>
        /// Builds the JSON object by hand: string keys and values go through JsonConvert.ToString,
        /// which quotes and escapes them, with null values sent as "", and integers are written
        /// bare. Example: creatNo "u1" plus cpuNum 2 gives {"creatNo":"u1","cpuNum":2}. A key
        /// present in both maps would appear twice.
        /// </summary>
        public static string parameterEncode(Dictionary<string, string> strParams, Dictionary<string,int> intParams)
        {
            //构建parameter参数，采用json、AES加密、base64的编码格式

            string param = string.Empty;

            foreach (KeyValuePair<string, string> p in strParams)
            {
                if (param != string.Empty)
                    param += ",";
                
                param += $"{JsonConvert.ToString(p.Key)}:{JsonConvert.ToString(p.Value ?? string.Empty)}";

            }

            foreach (KeyValuePair<string, int> p in intParams)
            {
                if (param != string.Empty)
                    param += ",";

                param += $"{JsonConvert.ToString(p.Key)}:{p.Value}";

            }


            param = "{" + param + "}";
            // A fixed literal serves as both key and IV, so it must stay 16 single-byte characters
            // for the IV to be accepted. The server must decrypt with the same value.
            return EncodeAES(param, "YOUR_AES_KEY_16B", "YOUR_AES_KEY_16B");
        }

        /// <summary>
        /// Maps the job fields onto the parameter names the task API reads. The namespace is added
        /// only when it is neither null nor empty.
        /// </summary>
        public static string parameterEncode(string userId, string pwd, string image, string cmd, string outputDir, int cpuNum, int  gpuNum, int maxMemory,string ns="")
        {

            var strParams = new Dictionary<string, string> {
                { "creatNo",userId },
                { "password",pwd },
                { "baseImage",image },
                { "executeCmd",cmd },
                { "outputDir",outputDir },
            };


            if (ns != null && ns != "")
                strParams.Add("namespace", ns);

            var intParams = new Dictionary<string, int>
            {
                { "cpuNum",cpuNum },
                { "gpuNum", gpuNum},
                { "maxMemory",maxMemory}
            };

            return parameterEncode(strParams, intParams);
        }

        /// <summary>
        /// Creates the zip file's parent directory if needed, then packs only the folder's contents
        /// because includeBaseDirectory is false. CreateFromDirectory throws IOException if zipPath
        /// already exists.
        /// </summary>
        public static void CompressDirectoryZip(string folderPath, string zipPath)
        {
            var inf = new DirectoryInfo(zipPath);
            if (inf.Parent != null)
                inf = inf.Parent;
            if (!inf.Exists) inf.Create();

            System.IO.Compression.ZipFile.CreateFromDirectory(folderPath, zipPath, System.IO.Compression.CompressionLevel.Optimal, false);

        }

        /// <summary>
        /// Creates the target folder if it is missing; this ExtractToDirectory overload throws
        /// IOException when an extracted file would overwrite an existing one.
        /// </summary>
        public static void DecompressZip(string zipPath, string folderPath)
        {
            var inf = new DirectoryInfo(folderPath);
            if (!inf.Exists) inf.Create();

            System.IO.Compression.ZipFile.ExtractToDirectory(zipPath, folderPath);

        }



    }





}
