/*
 * Fetches account connection settings over HTTP and builds one shared CATSBizManager for each pair
 * of trading and quote server addresses. GetBizManager(subURL) asks each configured host in turn
 * for a colon-separated reply, then passes the four address fields to the address overload. That
 * overload keeps each manager and its connect task in two static dictionaries under the same key,
 * so later callers share one connection. Callers receive a Task that completes once CatsConnect
 * reports success. Cleanup finalizes every cached manager and empties the manager map.
 */
using CATSBizManager_CSharp;
using System.Net.Http;
using System.Net.Http.Headers;
using WCATSWPF.Helper;
using System.Windows.Threading;
using WCATSWPF.Const;

namespace WCATSWPF
{
    public class BizManagerFactory
    {
        /// <summary>
        /// Keyed by "tradeAddr:tradePort hqAddr:hqPort". HasBizManager must build keys in this same
        /// order to find an entry.
        /// </summary>
        private static Dictionary<string, CATSBizManager> bizManagers = new Dictionary<string, CATSBizManager>();
        // The connect task of each manager, so a second request waits for the same connection.
        private static Dictionary<string, Task<CATSBizManager>> bizManagerTasks = new Dictionary<string, Task<CATSBizManager>>();

        /// <summary>
        /// Returns the body only if it contains at least one colon. Otherwise it returns an empty
        /// string, so the caller can treat both kinds of reply the same way.
        /// </summary>
        public static String ReadInforFromHttp(string strUri)
        {
            WCATSWPF.Common.TimedHttpClient client = new Common.TimedHttpClient(3000);
            var data = client.GetStringSync(strUri);
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }
            if (!data.Contains(":"))
            {
                return string.Empty;
            }
            else
            {
                return data;
            }
        }

        //Get Trade IP and HQ IP from http request
        public static int GetConnConfFromHTTP(ref string strServerIp, ref string strServerPort, ref string strTradeIp, ref string strTradePort, string subUrl, out string strMess)
        {
            // This default message is kept only if a reply has a non-zero status. Every other exit
            // sets its own message.
            strMess = ResourcesHelper.GetResource("Res_GetLoginIPError");

            string[] iplist = WCATSWPF.Helper.WHelper.iniReadWriter.ReadString("acct_ip", "host", "").Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] portlist = WCATSWPF.Helper.WHelper.iniReadWriter.ReadString("acct_ip", "port", "").Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // The two comma lists pair up by index, so their lengths must match. If both are
            // empty, the loop is skipped and the final "unable to obtain" message is returned.
            if (iplist.Length != portlist.Length)
            {
                strMess = ResourcesHelper.GetResource("Res_ConfigurationFileErrorPleaseCheckTheSettingsOfGettingLogin");
                return -1;
            }

            for(int i=0;i<iplist.Length;++i)
            {
                string serverconfig = "";
                try
                {
                    WHelper.AppendEventLog(LogLevel.Info, "GetConnConfFromHTTP {0}:{1}", iplist[i], portlist[i]);
                    serverconfig = ReadInforFromHttp(string.Format($"http://{iplist[i]}:{portlist[i]}/{subUrl}"));
                }
                catch(Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Error, "GetConnConfFromHTTP exception:{0}", ex);
                    continue;
                }
                // An empty reply, or one without a colon, stops the search here. It does not fall
                // through to the next host.
                if (string.IsNullOrEmpty(serverconfig))
                {
                    strMess = ResourcesHelper.GetResource("Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether");
                    return -1;
                }

                // A valid reply has exactly five fields: status, quote IP, quote port, trading IP
                // and trading port.
                string[] strRcvArray = serverconfig.Split(':');

                if (strRcvArray.Length != 5)
                {
                    return -1;
                }

                // For a reply such as "1:detail:x:y:z", "detail" is appended to the default
                // message. Status "2" replaces the whole message with the account-missing text.
                if (strRcvArray[0] != "0") //Get IP Failed, 
                {
                    strMess += strRcvArray[1];
                    if(strRcvArray[0] == "2")
                    {
                        strMess = ResourcesHelper.GetResource("Res_CatsAccountDoesNotExist_ZhangHaoBuCunZai");
                    }
                    return -1;
                }
                WHelper.AppendEventLog(LogLevel.Debug, "acct connection config::{0}", serverconfig);
                strServerIp = strRcvArray[1];
                strServerPort = strRcvArray[2];
                strTradeIp = strRcvArray[3];
                strTradePort = strRcvArray[4];
                WHelper.AppendEventLog(LogLevel.Debug, "acct connection config:{4}. hq={0}:{1},trd={2}:{3}", strRcvArray[1], strRcvArray[2], strRcvArray[3], strRcvArray[4], serverconfig);
                return 0;
            }
            strMess = ResourcesHelper.GetResource("Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether_WuFaHuoQuZhangHuLianJieXinXiQingQueRenZhangHuShiFouYouWuWangLuoShiFouZhengChang");
            return -1;
        }

        /// <summary>
        /// Lookup failures are returned as a faulted task rather than thrown, so callers handle
        /// every error by awaiting the result.
        /// </summary>
        public static Task<CATSBizManager> GetBizManager(string subURL)
        {
            string strhqServerIp = string.Empty;
            string strhqServerPort = string.Empty;
            string strtradingServerIp = string.Empty;
            string strtradingServerPort = string.Empty;

            /// 从Web读取各服务器IP配置

            try
            {
                string strMess = string.Empty;
                int nRet = GetConnConfFromHTTP(ref strhqServerIp, ref strhqServerPort, ref strtradingServerIp, ref strtradingServerPort, subURL, out strMess);
                // A non-zero result carries the localized message from GetConnConfFromHTTP as the
                // task's exception text.
                if (nRet != 0)
                {
                    var tcs = new TaskCompletionSource<CATSBizManager>();
                    tcs.TrySetException(new Exception(strMess));
                    return tcs.Task;
                }
            }
            catch (Exception ex)
            {
                var tcs = new TaskCompletionSource<CATSBizManager>();
                // The original exception message is appended in brackets on a new line after the
                // localized text.
                tcs.TrySetException(new Exception(string.Format(ResourcesHelper.GetResource("Res_ErrorGettingLoginIPInformation", WordsType.none) + "\r\n[{0}]", ex.Message)));
                return tcs.Task;
            }

            return GetBizManager(strhqServerIp, strhqServerPort, strtradingServerIp, strtradingServerPort);
        }

        /// <summary>
        /// Each new key gets a manager whose connect starts at once. A repeated key returns the
        /// stored task, which may still be pending or may already have completed or failed.
        /// </summary>
        public static Task<CATSBizManager> GetBizManager(string strhqServerAddr, string strhqServerPort, string strtradingServerAddr, string strtradingServerPort)
        {
            CATSBizManager? bizManager;
            var tcs = new TaskCompletionSource<CATSBizManager>();
            string strKey = $"{strtradingServerAddr}:{strtradingServerPort} {strhqServerAddr}:{strhqServerPort}";
            if(!bizManagers.ContainsKey(strKey))
            {
                WHelper.AppendEventLog(LogLevel.Info, "==== init new bizmanager instance for " + strKey);
                int debugMode = 0;
                // If the setting is missing or not a number, TryParse leaves debugMode at 0.
                Int32.TryParse(WCATSWPF.Helper.WHelper.iniReadWriter.ReadString("config", "debugmode", ""), out debugMode);
                bizManager = new CATSBizManager();
                // Both entries are stored before connecting, so a call that arrives while the
                // connect is pending finds the key and waits on the same task.
                bizManagers[strKey] = bizManager;
                bizManagerTasks[strKey] = tcs.Task;
                // Dummy, which does nothing, is passed for each callback Init takes.
                bizManager.Init(debugMode, Dummy, 0, Dummy, 0, Dummy, 0, Dummy, 0);

                CatsConnectReqField req = new CatsConnectReqField
                {
                    hqServerAddr = strhqServerAddr,
                    hqServerPort = strhqServerPort,
                    tradingServerAddr = strtradingServerAddr,
                    tradingServerPort = strtradingServerPort,
                    user = WCATSWPF.Const.WConst.GetCatsUser(),
                    password = WCATSWPF.Const.WConst.GetCatsPassword(),
                    serverName = WCATSWPF.Const.WConst.GetCatsServerName(),
                    srcIpAddr = string.Empty,
                    srcPhyAddr = string.Empty,
                    catsClient = "WCATSWPF"
                };
                
                WHelper.AppendEventLog(LogLevel.Debug, "new bizmanager connect with: trading:{0}:{1}, hq:{2}:{3}, serverName:{4}", req.tradingServerAddr, req.tradingServerPort, req.hqServerAddr, req.hqServerPort, req.serverName); 
                try
                {
                    bizManager.GetCatsAcctManager().CatsConnect(req, rsp =>
                    {
                        // Any non-zero nRetCode counts as failure. The manager is removed from the
                        // map, so the next request for this key builds a new one.
                        if (rsp.nRetCode == 0)
                        {
                            tcs.TrySetResult(bizManager);
                        }
                        else
                        {
                            bizManagers.Remove(strKey);
                            tcs.TrySetException(new Exception(string.Format("new bizmanager connect fail:{0}", rsp.sErrorMsg)));
                        }
                    }, 0);
                }
                catch (Exception ex)
                {
                    // A connect refused at once leaves no connection to wait for: a request waiting
                    // on it fails too, and the next request starts a new one.
                    bizManagers.Remove(strKey);
                    tcs.TrySetException(ex);
                    // Rethrowing means the caller sees the exception directly, not only through
                    // the faulted task.
                    throw;
                }
            }
            else
            {
                return bizManagerTasks[strKey];
            }

            // The task is still pending here and completes later from the CatsConnect callback.
            return tcs.Task;
        }

        private static void Dummy(IntPtr arg1)
        {
        }

        /// <summary>
        /// Ports are formatted from integers, so they match a stored key only when the stored port
        /// string is written the same way.
        /// </summary>
        public static bool HasBizManager(string tradingIP, int tradingPort, string hqIP, int hqPort)
        {
            string strKey =
                $"{tradingIP}:{tradingPort} {hqIP}:{hqPort}";

            return bizManagers.ContainsKey(strKey);
        }

        /// <summary>
        /// Fini is called on each cached manager, including any whose connect may not have
        /// completed, before the map is cleared.
        /// </summary>
        public static void Cleanup()
        {
            foreach(var bizManager in bizManagers.Values)
            {
                bizManager.Fini();
            }
            bizManagers.Clear();
        }
    }
}
