/*
 * Builds and holds a second, separate market-data CATSBizManager in static properties, beside the
 * default one from CATSBizManager.GetInstance. Init uses a lock so only one attempt runs at a
 * time, then on a background task picks a source in order: the md_ip host and port from the ini
 * file; else, if a debug server entry exists, the default instance itself; else the first MD host
 * from GetCatsServerHostInfos when acct_ip_tcp is set; else the factory's address lookup. Every
 * path ends by calling the optional callback with a success flag and a message.
 */
using CATSAPI_CSharp;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    /// <summary>
    /// 独立的实时行情调度管理器类, 生成管理独立的行情调度实例并用于创建独立的数据及服务获取
    /// </summary>
    public class MDClientBizManager
    {
        /// <summary>
        /// Null until an attempt succeeds; Init treats a non-null value as done and creates no
        /// other.
        /// </summary>
        public static CATSBizManager_CSharp.CATSBizManager BizInstance { get; set; } = null;
        /// <summary>
        /// False while an attempt runs and true once it ends, even after a failure, so it marks
        /// completion, not success.
        /// </summary>
        public static bool HasInit { get; set; } = false;
        /// <summary>
        /// Written only on the failure path and never cleared afterwards, so it keeps the last
        /// error text.
        /// </summary>
        public static string ErrorMsg { get; set; } = string.Empty;

        /// <summary>
        /// The separate market-data instance (BizInstance); null until Init succeeds.
        /// </summary>
        public static CATSBizManager_CSharp.CATSBizManager GetInstance()
        {
            return BizInstance;
        }

        /// <summary>
        /// Set under the lock, but cleared by the background task or the dispatcher callback on
        /// every exit path.
        /// </summary>
        private static bool _IsIniting = false;

        private static object _InitLock = new object();

        /// <summary>
        /// 开发调试配置项是否存在.
        /// </summary>
        /// <returns></returns>
        private static bool DebugServerConfigExists()
        {
            // Either section counts: acct_ip_tcp_debug needs host and port, while acct_ip_debug
            // needs all four market and trading server keys.
            if (WCATSWPF.Helper.WHelper.iniReadWriter.ValueExists("acct_ip_tcp_debug", "host")
            && WCATSWPF.Helper.WHelper.iniReadWriter.ValueExists("acct_ip_tcp_debug", "port"))
            {
                return true;
            }
            if (WCATSWPF.Helper.WHelper.iniReadWriter.ValueExists("acct_ip_debug", "hqServerAddr")
            && WCATSWPF.Helper.WHelper.iniReadWriter.ValueExists("acct_ip_debug", "hqServerPort")
            && WCATSWPF.Helper.WHelper.iniReadWriter.ValueExists("acct_ip_debug", "tradingServerAddr")
            && WCATSWPF.Helper.WHelper.iniReadWriter.ValueExists("acct_ip_debug", "tradingServerPort"))
            {
                return true;
            }
            return false;
        }

        public static void Init(Action<bool, string> callback = null)
        {
            lock (_InitLock)
            {
                // A call during an attempt or after success starts nothing: its callback fires at
                // once, so mid-attempt it gets false plus the current ErrorMsg. After a failure
                // BizInstance stays null and _IsIniting is false, so the next call retries.
                if (_IsIniting || BizInstance != null)
                {
                    callback?.Invoke(BizInstance != null, ErrorMsg);
                    return;
                }
                _IsIniting = true;

                HasInit = false;
            }
            Task.Factory.StartNew(() =>
            {
                string host = string.Empty;
                string port = string.Empty;

                if (WCATSWPF.Helper.WHelper.iniReadWriter.ValueExists("md_ip", "host") && WCATSWPF.Helper.WHelper.iniReadWriter.ValueExists("md_ip", "port"))
                {
                    host = WCATSWPF.Helper.WHelper.iniReadWriter.ReadString("md_ip", "host", "");
                    port = WCATSWPF.Helper.WHelper.iniReadWriter.ReadString("md_ip", "port", "");
                }

                if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(port))
                {
                    // Reached only when md_ip is incomplete; this branch reuses the shared default
                    // instance instead of creating one, so the account copy below is skipped.
                    if (DebugServerConfigExists())
                    {
                        //使用开发调试模式的情况下，开启一个默认的实例
                        BizInstance = CATSBizManager.GetInstance();

                        _IsIniting = false;
                        HasInit = true;

                        callback?.Invoke(BizInstance != null, string.Empty);
                        return;
                    }
                }

                try
                {
                    Task<CATSBizManager> t;
                    if (!string.IsNullOrEmpty(host) && !string.IsNullOrEmpty(port))
                    {
                        t = BizManagerFactory.GetBizManager(host, port, host, port);
                    }
                    else if (WCATSWPF.Helper.WHelper.iniReadWriter.ValueExists("acct_ip_tcp", "host") && WCATSWPF.Helper.WHelper.iniReadWriter.ValueExists("acct_ip_tcp", "port"))
                    {
                        List<CATSServerHostInfo> lstHqHosts = new List<CATSServerHostInfo>();
                        // Only the first host entry is used; a false return and an empty list both
                        // end in the same resource-based error.
                        if (!WCATSWPF.Helper.WHelper.GetCatsServerHostInfos("MD", out lstHqHosts, out int _, out string _))
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether"));
                        }

                        if (lstHqHosts == null || lstHqHosts.Count == 0)
                        {
                            throw new Exception(ResourcesHelper.GetResource("Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether"));
                        }
                        t = BizManagerFactory.GetBizManager(lstHqHosts[0].HQServer, lstHqHosts[0].HQPort, lstHqHosts[0].TradeServer, lstHqHosts[0].TradePort);

                    }
                    else
                    {
                        t = BizManagerFactory.GetBizManager("catshismd/addr.php");
                    }
                    // Blocks the background thread until the factory finishes; a faulted task
                    // makes Wait throw, which lands in the catch block.
                    t.Wait();
                    BizInstance = t.Result;
                    _IsIniting = false;
                    HasInit = true;
                    if (BizInstance != null)
                    {
                        // The separate connection runs under the default instance's account and
                        // token, set on the object and passed to the native account init for its
                        // handle.
                        BizInstance.g_CatsAcct = CATSBizManager.GetInstance().g_CatsAcct;
                        BizInstance.g_CatsToken = CATSBizManager.GetInstance().g_CatsToken;
                        CATSAPI.CATSAPI_InitCatsAccount(BizInstance.GetHandle(), CATSBizManager.GetInstance().g_CatsAcct, CATSBizManager.GetInstance().g_CatsToken);
                    }

                    // This callback runs on the background thread, whereas the failure callback
                    // runs on the UI dispatcher.
                    callback?.Invoke(BizInstance != null, string.Empty);
                }
                catch (Exception e)
                {
                    // Failure state is updated on the dispatcher; until that runs, _IsIniting
                    // stays true and new Init calls return early.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var bizEx = e as CATSBizException;
                        var msg = bizEx != null ? bizEx.ErrorMsg : e.Message;
                        ErrorMsg = $"{ResourcesHelper.GetResource("Res_FailedToInitializeQuotationConnection", System.WordsType.CMB)}{msg}";
                        _IsIniting = false;
                        HasInit = true;
                        WPFMessageBox.Show(ErrorMsg, ResourcesHelper.GetResource("Res_Remind"));
                        callback?.Invoke(BizInstance != null, ErrorMsg);
                    }));
                }
            });
        }
    }
}
