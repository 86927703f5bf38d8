/*
 * Creates one shared CATSBizManager connection on a background task, using the server address and
 * port from the ini section "acct_ip_debug". Init does the work only on its first call. Every
 * later call reports at once whether BizInstance exists, along with the last stored error text. A
 * missing setting or any exception is shown in a message box on the WPF dispatcher, and the
 * callback is then invoked there. After a successful start, the callback runs on the background
 * task's thread instead.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using CATSAPI_CSharp;
using System.Threading.Tasks;

namespace WCATSWPF.ViewModel.TCA
{
    public class TCAClientBizManager
    {
        public static CATSBizManager BizInstance { get; private set; } = null;
        /// <summary>
        /// Set before the background work finishes. A second Init call made while the connection is
        /// still being built therefore reports false, with an empty or earlier error message.
        /// </summary>
        private static bool _HasInit = false;
        private static string _ErrorMsg = string.Empty;

        public static void Init(Action<bool, string> callback = null)
        {
            if (_HasInit)
            {
                callback?.Invoke(BizInstance != null, _ErrorMsg);
                return;
            }
            // Marking initialization before starting the task means a failed attempt is never
            // retried. Later calls only repeat the stored result.
            _HasInit = true;

            Task.Factory.StartNew(() =>
            {
                try
                {
                    string tcaServerAddr = string.Empty;
                    string tcaServerPort = string.Empty;
                    // Both keys must exist. If only one is present, the code takes the error path
                    // rather than using a partial address.
                    if (WHelper.iniReadWriter.ValueExists("acct_ip_debug", "tcaServerAddr") &&
                        WHelper.iniReadWriter.ValueExists("acct_ip_debug", "tcaServerPort"))
                    {
                        tcaServerAddr = WHelper.iniReadWriter.ReadString("acct_ip_debug", "tcaServerAddr", "");
                        tcaServerPort = WHelper.iniReadWriter.ReadString("acct_ip_debug", "tcaServerPort", "");
                        WHelper.AppendEventLog(LogLevel.Debug, "before  new bizmanager: request account ip  from default ini configuration.tcaServerAddr:{0},tcaServerPort:{1}", tcaServerAddr, tcaServerPort);
                    }
                    else
                    {
                        // UI work is sent through the dispatcher because this code runs on a pool
                        // thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            _ErrorMsg = ResourcesHelper.GetResource(nameof(Properties.Resources.Res_FailedToObtainTCAServiceIPPleaseCheckTheConfigurationFileFor));
                            MessageBoxUtils.WPFMessageBox.Show(_ErrorMsg, ResourcesHelper.GetResource(nameof(Properties.Resources.Res_Remind)), true);
                            callback?.Invoke(BizInstance != null, _ErrorMsg);
                        }));
                        return;
                    }

                    var task = BizManagerFactory.GetBizManager(tcaServerAddr, tcaServerPort, tcaServerAddr, tcaServerPort);
                    // Blocking here holds a pool thread, not the UI thread, until the factory task
                    // completes.
                    task.Wait();
                    BizInstance = task.Result;
                    if (BizInstance != null)
                    {
                        // Passes the new manager's handle together with the account and token held
                        // by the CATSBizManager singleton.
                        CATSAPI.CATSAPI_InitCatsAccount(BizInstance.GetHandle(), CATSBizManager.GetInstance().g_CatsAcct, CATSBizManager.GetInstance().g_CatsToken);
                    }
                    // On success no error text is passed, and _ErrorMsg keeps its previous value.
                    callback?.Invoke(BizInstance != null, string.Empty);
                }
                catch (Exception ex)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            // Prefers the business exception's own ErrorMsg and falls back to the general
            // exception message.
            string errMsg = ex is CATSBizException bizEx ? bizEx.ErrorMsg : ex.Message;
            _ErrorMsg = ResourcesHelper.GetResource(nameof(Properties.Resources.Res_FailedToInitializeTCAConnection)) + errMsg;
            MessageBoxUtils.WPFMessageBox.Show(_ErrorMsg, ResourcesHelper.GetResource(nameof(Properties.Resources.Res_Remind)), true);
            callback?.Invoke(BizInstance != null, _ErrorMsg);
        }));
                }
            });
        }
    }
}
