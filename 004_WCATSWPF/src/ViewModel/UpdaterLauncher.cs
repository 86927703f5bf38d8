/*
 * Finds and launches application updates. GetUpdaterSection, GetUpdateHost and
 * GetUpdateXmlFileName read the updater settings from the INI configuration, falling back to
 * built-in defaults or to a section inferred from the configured trading server, and their results
 * are formatted into the update list URL. CheckUpdate queries that list on a background task and,
 * on the UI thread, sets HasUpdate and forces mandatory updates; CheckUpdateCommand starts the
 * external updater executable with the URL, this process's file name and the UI language.
 */
using CATSUpdateDll;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    public class UpdaterLauncher : WCATSWPF.Common.BindableBase
    {
        //默认的更新地址
        static readonly string _DefaultUpdateHost = "update.example";
        static readonly string _DefaultUpdatePort = "22000";
        static readonly string _DefaultXmlFileName = "updatefilelist.xml";

        /// <summary>
        /// Placeholders are host, port, update section and list file name, in that order.
        /// </summary>
        static readonly string updateXmlUrlFmt = @"http://{0}:{1}/online_update/wcats50/{2}/{3}";

        //测试服务器的Section
        static readonly string _TestUpdateSection = "wcatswpf_test_out";
        static readonly string _TestUpdateSectionX64 = "wcatswpf_test_out_x64";
        //生产服务器的Section
        static readonly string _ProduceUpdateSection = "wcatswpf";
        static readonly string _ProduceUpdateSectionX64 = "wcatswpf_x64";

        /// <summary>
        /// Both the plain and the x64 production section names count as production.
        /// </summary>
        public static bool IsProduceUpdateSection(string updateSection)
        {
            return updateSection == _ProduceUpdateSection || updateSection == _ProduceUpdateSectionX64;
        }

        public static string GetUpdaterSection()
        {
            // An explicit updater section in the INI file always wins; inference below happens
            // only when it is empty.
            string updateSection = WHelper.iniReadWriter.ReadString("updater", "section", "");
            //本地未配置的情况
            if (string.IsNullOrEmpty(updateSection))
            {
                //防止将测试服务器代码部署到生产环境
                string cfgServer = WHelper.iniReadWriter.ReadString("acct_ip_debug", "tradingServerAddr", "");
                // Any of four fixed debug trading-server addresses selects the x64 test section.
                if (cfgServer == "203.0.113.10" || cfgServer == "203.0.113.11" || cfgServer == "10.27.116.132" || cfgServer == "10.27.116.131")
                {
                    updateSection = _TestUpdateSectionX64;
                }
                else updateSection = "";

                //防止将生产服务器代码部署到测试环境
                if (string.IsNullOrEmpty(updateSection)) 
                {
                    // Checked only when no test address matched: one fixed production host selects
                    // the non-x64 production section; any other host leaves the section empty,
                    // which stops both update paths.
                    string cfgAddr = WHelper.iniReadWriter.ReadString("acct_ip", "host", "");
                    if (cfgAddr == "203.0.113.12")
                        updateSection = _ProduceUpdateSection;
                }
            }
            return updateSection;
        }

        private static Tuple<string,string> GetUpdateHost()
        {
            string hostAddr = WHelper.iniReadWriter.ReadString("updater", "host", "");
            string hostPort = WHelper.iniReadWriter.ReadString("updater", "port", "");
            // Host and port are taken only as a pair; if either is blank, both defaults are used.
            if (!string.IsNullOrEmpty(hostAddr) && !string.IsNullOrEmpty(hostPort)) 
            {
                return new Tuple<string, string>(hostAddr, hostPort);
            }
            return new Tuple<string, string>(_DefaultUpdateHost, _DefaultUpdatePort);
        }

        private static string GetUpdateXmlFileName()
        {
            string xmlFileName = WHelper.iniReadWriter.ReadString("updater", "ufile", "");
            if (!string.IsNullOrEmpty(xmlFileName))
                return xmlFileName;
            return _DefaultXmlFileName;
        }


        private ICommand _CheckUpdateCommand;

        public ICommand CheckUpdateCommand
        {
            get
            {
                if (_CheckUpdateCommand == null)
                {
                    _CheckUpdateCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            //use exename,防止通过修改路径执行非正常的CATSUpdater.exe
                            string updaterExeName = "CATSUpdater.exe";
                            // The updater is expected beside the executing assembly; that path is
                            // used to check whether it is already running.
                            string updaterAbsPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), updaterExeName);

                            bool isRunning = WHelper.IsAlreadyExistProcess(updaterAbsPath, true);

                            // While an updater process is running the command does nothing.
                            if (!isRunning)
                            {
                                string updateSection = GetUpdaterSection();
                                // An empty section means no update source can be built, so the
                                // user is told and nothing starts.
                                if (string.IsNullOrEmpty(updateSection)) 
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheAutomaticUpdateSettingsAreMissingPleaseDownloadAndInstallThe"), ResourcesHelper.GetResource("Res_Remind"));
                                    return;
                                }
                                var updateHost = GetUpdateHost();
                                string updateXmlUrl = string.Format(updateXmlUrlFmt, updateHost.Item1, updateHost.Item2, updateSection, GetUpdateXmlFileName());
                                                                  
                                // Three quoted arguments: the update list URL, this process's file
                                // name and the current UI language name.
                                string args = $"\"{updateXmlUrl}\" \"{Path.GetFileName(Environment.ProcessPath)}\" \"{ LocalizationHelper.Singleton.Lang.Name }\"";

                                WHelper.StartProcess(updaterExeName, args);

                                // Asks WPF to re-evaluate command CanExecute states after the
                                // updater starts.
                                CommandManager.InvalidateRequerySuggested();
                            }
                        }
                        catch (Exception e)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_EnableUpdateProgramFailed") + e.Message, ResourcesHelper.GetResource("Res_Remind"));
                        }
                    });
                }
                return _CheckUpdateCommand;
            }
        }

        private bool _HasUpdate = false;

        public bool HasUpdate
        {
            get => _HasUpdate;
            set
            {
                if (_HasUpdate != value)
                {
                    _HasUpdate = value;
                    OnPropertyChanged(nameof(HasUpdate));
                }
            }
        }

        /// <summary>
        /// Runs the check on a pool task so the caller is not blocked; exceptions from the check
        /// itself are only logged, and an empty section returns without logging.
        /// </summary>
        public void CheckUpdate() 
        {
            //创建新线程
            Task.Factory.StartNew(() =>
            {
                try
                {
                    string updateSection = GetUpdaterSection();
                    if (string.IsNullOrEmpty(updateSection)) return;
                    var updateHost = GetUpdateHost();
                    string updateXmlUrl = string.Format(updateXmlUrlFmt, updateHost.Item1, updateHost.Item2, updateSection, GetUpdateXmlFileName());
                    WHelper.AppendEventLog(LogLevel.Info, $"CheckUpdate {updateXmlUrl}");
                    var updater = new CATSUpdateDll.Updater(updateXmlUrl, null, true);
                    var fileList = updater.CheckUpdate();
                    // Nothing is dispatched unless at least one file needs updating.
                    if (fileList != null && fileList.Count() > 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, $"CheckUpdate result: {fileList.Count()} files need to update");
                        //通知主线程
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // HasUpdate is set on the UI thread whenever any file is listed; only
                            // items whose UpdateLevel is non-empty and not "0" are treated as
                            // mandatory.
                            this.HasUpdate = true;
                            foreach (var item in fileList)
                            {
                                //更新
                                if (!string.IsNullOrEmpty(item.UpdateLevel) && item.UpdateLevel != "0")
                                {
                                    //更新失败两次后暂停升级（防止某些情况下升级故障影响业务）
                                    if (updater.LoadTodayUpdateFailTimes() < 2)
                                    {
                                        //必须更新
                                        if (MessageBoxResult.OK == MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_IfImportantUpdatesAreFoundClickOKToUpdateAndCancelToExitThe"), ResourcesHelper.GetResource("Res_Update"), MessageBoxButton.OKCancel, MessageBoxImage.Information))
                                        {
                                            // For a mandatory item with fewer than two failures
                                            // today (0 or 1), the user chooses: OK launches the
                                            // updater first, Cancel does not.
                                            CheckUpdateCommand.Execute(null);
                                        }
                                        // Shutdown follows OK and Cancel alike, and break stops at
                                        // the first mandatory item that reached the prompt.
                                        Application.Current.Shutdown();
                                        break;
                                    }
                                    else
                                    {
                                        // At two or more failures today the item is only logged
                                        // and the loop moves on, so each further mandatory item
                                        // logs the same line.
                                        WHelper.AppendEventLog(LogLevel.Debug, $"update failed {updater.LoadTodayUpdateFailTimes()} times,delay to update next day");
                                    }
                                }
                            }
                        }));
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "CheckUpdate result : no files need to update");
                    }
                }
                catch (Exception e)
                {
                    WHelper.AppendEventLog(LogLevel.Error, "CheckUpdate Exception: " + e.Message);
                }
            });

        }
    }
}
