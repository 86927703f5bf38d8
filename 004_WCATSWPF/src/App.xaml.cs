/*
 * Runs the WPF trading client's lifecycle: the constructor enforces one instance per install
 * folder, loads configuration and language, and swaps in pending updater files. OnStartup exits
 * when a debugger is detected, then raises Startup, which initializes the CATS engine and shows a
 * modal login. A successful login opens the main window, enables collection synchronization,
 * subscribes data and starts the export loops. Closing runs through DoCloseApp, which can cancel
 * it. Exit uninitializes the engine behind a four-second forced exit. The main window sends
 * unmodified letter and digit keys to a symbol search popup and turns Ctrl+F11 then Ctrl+F12 into
 * the HA dialog.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Diagnostics;

using WCATSWPF.Helper;
using WCATSWPF.Common;

using WCATSWPF.Common.Mvvm;
using WCATSWPF.DataService;
using MessageBoxUtils;
using WCATSWPF.ViewModel.Trade.ClientTrade.DBFClientTrade;
using WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade;
using WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade;
using WCATSWPF.CATSAdapter;

using CATSBizManager_CSharp;
using System.Globalization;
using WCATSWPF.Controls;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Strategy;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.ETF;
using WCATSWPF.ViewModel.Trade.T0TS;
using System.Windows.Input;
using System.Collections.Concurrent;

using WCATSWPF.ViewModel.ClientStrategy;
using WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.Utils;
using System.Windows.Threading;
using WCATSCS.Utils;
using CefSharp;
using WCATSWPF.HA;
using System.Security.Principal;

namespace WCATSWPF
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Show-window command codes for ShowWindowAsync; ActiveAlreadyExistProcess passes
        /// SW_RESTORE (9) to bring a minimized window back to its previous size and position.
        /// </summary>
        private const int SW_HIDE = 0;
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_SHOWMAXIMIZED = 3;
        private const int SW_SHOWNOACTIVATE = 4;
        private const int SW_RESTORE = 9;
        private const int SW_SHOWDEFAULT = 10;
        /// <summary>
        /// Information class passed to NtQueryInformationProcess; the call then writes the process
        /// debug port, which is non-zero while a debugger is attached.
        /// </summary>
        private const int ProcessDebugPort = 7;
        /// <summary>
        /// Joined to the install-folder name to build the single-instance name in InitSingletonApp,
        /// or used alone when the path is too long; it is 32 characters, which enters the length
        /// checks there.
        /// </summary>
        private const string token = "804af4bb8c864627bac792cd807dd865";

        /// <summary>
        /// Ctrl+F11 followed by Ctrl+F12 within five seconds runs HACommand; HA_HotKeyPressed
        /// compares both key and modifier against these three fields.
        /// </summary>
        private static readonly Key HAKey1 = Key.F11;
        private static readonly Key HAKey2 = Key.F12;
        private static readonly ModifierKeys HAModifierKey = ModifierKeys.Control;

        /// <summary>
        /// Invoked once the main window has loaded; Startup passes a callback that closes the login
        /// window.
        /// </summary>
        private delegate void WindowShownCallback();

        /// <summary>
        /// Single-instance guard built in InitSingletonApp and held by the App for the life of the
        /// process.
        /// </summary>
        private SingletonApp _singletonApp;
        /// <summary>
        /// Created on the first read of HACommand and reused afterwards.
        /// </summary>
        private static ICommand _HACommand;
        /// <summary>
        /// Set by the first quote-server disconnect event and cleared on reconnect, so a run of
        /// disconnect events raises only one alert per outage.
        /// </summary>
        private bool _IsHQDisconnected;
        /// <summary>
        /// Same role as _IsHQDisconnected, for the trade server connection.
        /// </summary>
        private bool _IsTradeDisconnected;
        /// <summary>
        /// True while the position/fund/order export loop runs; read and written only under
        /// _AutoExportRunMutext, so RunAutoExportThread never starts a second loop.
        /// </summary>
        private bool _IsAutoExportRunning;
        /// <summary>
        /// Instruction-export counterpart of _IsAutoExportRunning, guarded by
        /// _AutoExportInstructionRunMutext.
        /// </summary>
        private bool _IsAutoExportInstructionRunning;
        private object _AutoExportRunMutext = new object();
        private object _AutoExportInstructionRunMutext = new object();
        /// <summary>
        /// Recent HA hotkey presses with their times. HA_HotKeyPressed adds one entry and trims the
        /// list back to zero or one entry before it returns, so it never holds more than two.
        /// </summary>
        private static List<Tuple<DateTime, HotKey>> HAPressedHotKeys = new List<Tuple<DateTime, HotKey>>();

        /// <summary>
        /// Created on the first EnableHAHotkey(true) and bound to the main window's handle;
        /// EnableHAHotkey(false) disposes it and sets it back to null.
        /// </summary>
        private static HotKeyHost HKHost { get; set; } = null;

        /// <summary>
        /// Defaults to false. window_PreviewKeyDown overwrites it only when the config value is
        /// non-blank, so a blank value keeps whatever was last read.
        /// </summary>
        private static bool DisableKeyboardSprites { get; set; }

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", EntryPoint = "IsIconic")]
        private static extern bool IsIconic(IntPtr hWnd);

        [DllImport("kernel32.dll", EntryPoint = "IsDebuggerPresent")]
        private static extern bool IsDebuggerPresent();

        [DllImport("kernel32.dll", EntryPoint = "CheckRemoteDebuggerPresent")]
        private static extern void CheckRemoteDebuggerPresent(IntPtr hProcess, ref bool isDebuggerPresent);

        /// <summary>
        /// Returns an NTSTATUS code, where 0 means success; CheckDebugMode reads the output value
        /// only in that case.
        /// </summary>
        [DllImport("ntdll.dll", EntryPoint = "NtQueryInformationProcess")]
        private static extern int NtQueryInformationProcess(IntPtr processHandle, int processInformationClass, ref IntPtr processInformation, int processInformationLength, ref int returnLength);

        /// <summary>
        /// Initialize runs first so that a second instance exits before any encoding, event or
        /// window setup. Registering CodePagesEncodingProvider makes the legacy Windows code pages
        /// available to Encoding.GetEncoding.
        /// </summary>
        public App()
        {
            Initialize();
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // Raised from base.OnStartup. External settings are merged before WcatsInit reads its
            // ini values, and the usage logs start before the login window so that the login
            // session is covered.
            Startup += (sender, args) =>
            {
                WHelper.LoadMergedExternalSettings();
                WcatsInit();
                ClientUsageLog.GetInstance().Init();
                ClientUsageLogDetail.GetInstance().Init();
                BasicSettingViewModel.UpdateWindowFontFamily();
                WHelper.AppendEventLog(LogLevel.Info, "=========================================");
                WHelper.AppendEventLog(LogLevel.Info, "==== client version:{0}", Assembly.GetExecutingAssembly().GetName().Version.ToString());
                WHelper.AppendEventLog(LogLevel.Info, "=========================================");
                WindowStateManager.Init();

                Window login = new Window();
                login.Style = (Style)Application.Current.Resources["_DefaultWindow"];
                // The login view model is the window's content. Its LoginResultChanged event
                // drives everything that follows the login.
                LoginViewModel model = new LoginViewModel();
                model.LoginResultChanged += (o, e) =>
                {
                    // Any result other than WConst.OperSucc leaves the login window open for
                    // another attempt.
                    if (model.LoginResult == WConst.OperSucc)
                    {
                        BasicSettingViewModel.UpdateTheme();
                        BasicSettingViewModel.SyncFontSettingToConfig();
                        BasicSettingViewModel.UpdateWindowFontFamily();
                        // The login window is hidden rather than closed here, because it is still
                        // the owner of the main window until that window loads; the callback
                        // closes it afterwards, which ends ShowDialog.
                        login.Visibility = Visibility.Hidden;
                        ShowMainWindow(model.HostInfos, login, () => login.Close());
                        // Collections are synchronized before InitAfterLogin and the export loops
                        // start subscriptions that fill them from other threads.
                        CollectionSynchronizationInit();
                        InitAfterLogin();
                        RunAutoExportThread();
                        RunAutoExportInstructionThread();
                        AssetExportMng.Singleton.RunAutoExportThread();
                        EQDAvaAmountExportMng.Singleton.RunAutoExportThread();
                    }
                };
                login.Title = "WCATS";
                login.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                login.ResizeMode = ResizeMode.CanMinimize;
                login.Style = (Style)Application.Current.Resources["_LoginWindow"];
                login.Width = 650;
                login.Height = 400;
                login.Content = model;
                // Focus goes to the user name box when no account is remembered; otherwise it goes
                // to the password box. Either box is skipped if it is not found by name.
                login.Loaded += (loadedSender, loadedArgs) =>
                {
                    if (string.IsNullOrEmpty(model.Account))
                    {
                        FrameworkElement user = WPFHelper.FindElement<FrameworkElement>(login, "_user");
                        if (user != null)
                        {
                            user.Focus();
                        }
                    }
                    else
                    {
                        FrameworkElement password = WPFHelper.FindElement<FrameworkElement>(login, "_password");
                        if (password != null)
                        {
                            password.Focus();
                        }
                    }
                };
                // Blocks the Startup handler, and so base.OnStartup, until the login window
                // closes, which happens only after a successful login has shown the main window.
                login.ShowDialog();
            };

            // The delay is started before WcatsUninit, so Environment.Exit(0) ends the process
            // about four seconds later even if uninitialization or other threads are still
            // running.
            Exit += (sender, args) =>
            {
                Task.Delay(4000).ContinueWith(x => Environment.Exit(0));
                WcatsUninit();
            };

            // Any exception that reaches the AppDomain is written to the daily exception file and
            // the event log, shown to the user, and then ends the process with code 0.
            AppDomain.CurrentDomain.UnhandledException += (sender, arg) =>
            {
                Exception ex = arg.ExceptionObject as Exception;
                if (ex != null)
                {
                    WriteException(ex);
                    WHelper.AppendEventLog(LogLevel.Error, "AppDomain.CurrentDomain.UnhandledException:{0}\r\n{1}", ex.Message, ex.StackTrace);
                    WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_SystemExceptionPleaseLoginAgain", WordsType.SuffixSpace | WordsType.Colon) + "\r\n{0}", ex.Message), ResourcesHelper.GetResource("Res_Remind"), true);
                }
                else
                {
                    // Non-Exception throw objects carry no message, so only the fixed text is
                    // shown.
                    WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_SystemExceptionPleaseLoginAgain", WordsType.Period)), ResourcesHelper.GetResource("Res_Remind"), true);
                }
                Environment.Exit(0);
            };
        }

        /// <summary>
        /// The debugger check comes before base.OnStartup, so a detected debugger ends the process
        /// with -1 before Startup shows the login. The stress tester starts only after
        /// base.OnStartup returns, which is after the login dialog has closed.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            if (IsCurrentProcessDebugged())
            {
                TerminateOnVerify();
            }
            base.OnStartup(e);
            CATSExecStaticStressTester.Start();
        }

        /// <summary>
        /// Checks run from cheapest to most direct. WHelper.IsDebugMode() returning true bypasses
        /// every check, and any exception thrown along the way makes the method report false.
        /// </summary>
        private static bool IsCurrentProcessDebugged()
        {
            try
            {
                if (WHelper.IsDebugMode())
                {
                    return false;
                }
                if (Debugger.IsAttached)
                {
                    return true;
                }
                if (IsDebuggerPresent())
                {
                    return true;
                }
                bool remoteDebuggerPresent = false;
                CheckRemoteDebuggerPresent(Process.GetCurrentProcess().Handle, ref remoteDebuggerPresent);
                if (remoteDebuggerPresent)
                {
                    return true;
                }
                if (CheckDebugMode())
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// True only when the native query succeeds (returns 0) and the debug port it writes is
        /// non-zero; a failed query counts as no debugger.
        /// </summary>
        private static bool CheckDebugMode()
        {
            IntPtr debugPort = IntPtr.Zero;
            int returnLength = 0;
            return NtQueryInformationProcess(Process.GetCurrentProcess().Handle, ProcessDebugPort, ref debugPort, IntPtr.Size, ref returnLength) == 0
                && debugPort != IntPtr.Zero;
        }

        /// <summary>
        /// Exit code -1 tells this termination apart from the 0 used on normal and error exits
        /// elsewhere in the class.
        /// </summary>
        private void TerminateOnVerify()
        {
            Environment.Exit(-1);
        }

        /// <summary>
        /// Looks up processes with the same name and compares the executable paths of only the
        /// first two. The first of those two that is not the current process is activated. For
        /// example, with [current, other], index becomes 1. A minimized window is restored before
        /// it is brought to the front. Returns true when a window was activated.
        /// </summary>
        private bool ActiveAlreadyExistProcess()
        {
            Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
            if (processes.Length > 1 && processes[0].MainModule.FileName == processes[1].MainModule.FileName)
            {
                Process current = Process.GetCurrentProcess();
                int index = 0;
                if (processes[0].Id == current.Id)
                {
                    index = 1;
                }
                IntPtr handle = processes[index].MainWindowHandle;
                if (IsIconic(handle))
                {
                    ShowWindowAsync(handle, SW_RESTORE);
                }
                SetForegroundWindow(handle);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies an application-folder file to Backup\&lt;time as yyyy-MM-dd HHmmss&gt;\fileName
        /// beside the assembly. A missing source file or a failed copy is ignored, and nothing is
        /// copied when WHelper.EnsureDirectory reports false.
        /// </summary>
        private void FileBackup(string fileName, DateTime time)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            string backupFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Backup", time.ToString("yyyy-MM-dd HHmmss"), fileName);
            if (!WHelper.EnsureDirectory(backupFile))
            {
                return;
            }
            string sourceFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileName);
            try
            {
                if (File.Exists(sourceFile))
                {
                    File.Copy(sourceFile, backupFile, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reverses FileBackup. The caller must pass the same DateTime, because both methods
        /// rebuild the backup path from it at one-second resolution. A missing backup file or a
        /// failed copy is ignored.
        /// </summary>
        private void Recovery(string fileName, DateTime time)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            string backupFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Backup", time.ToString("yyyy-MM-dd HHmmss"), fileName);
            string targetFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileName);
            try
            {
                if (File.Exists(backupFile))
                {
                    File.Copy(backupFile, targetFile, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces destFileName with sourceFileName, both relative to the application folder. An
        /// existing target is backed up and deleted before the move. If any step throws, the backup
        /// taken with the same timestamp is copied back. Nothing happens when the source file does
        /// not exist.
        /// </summary>
        private void MoveFile(string sourceFileName, string destFileName)
        {
            if (string.IsNullOrEmpty(sourceFileName) || string.IsNullOrEmpty(destFileName))
            {
                return;
            }
            string sourceFile = Path.Combine(Helpers.PathService.AppFileInfo.DirectoryName, sourceFileName);
            string destFile = Path.Combine(Helpers.PathService.AppFileInfo.DirectoryName, destFileName);
            if (File.Exists(sourceFile))
            {
                DateTime now = DateTime.Now;
                try
                {
                    if (File.Exists(destFile))
                    {
                        FileBackup(destFileName, now);
                        File.Delete(destFile);
                    }
                    File.Move(sourceFile, destFile);
                }
                catch (Exception)
                {
                    Recovery(destFileName, now);
                }
            }
        }

        /// <summary>
        /// Order matters: the single-instance check can end the process before anything else runs,
        /// and Helpers must be initialized before AppConfig is read for the language.
        /// </summary>
        private void Initialize()
        {
            string location = Assembly.GetExecutingAssembly().Location;
            InitSingletonApp(location);
            Helpers.Initialize(new FileInfo(location));

            string language;
            // With UseDefaultLanguage the OS culture name is used; otherwise the saved language is
            // used, which Singleton_PropertyChanged writes whenever the user switches languages.
            if (Helpers.AppConfig.UseDefaultLanguage)
            {
                language = CultureInfo.CurrentCulture.Name;
            }
            else
            {
                language = Helpers.AppConfig.Language;
            }
            LocalizationHelper.Singleton.Initialize(language);
            LocalizationHelper.Singleton.PropertyChanged += Singleton_PropertyChanged;

            try
            {
                // A class handler on Window.LoadedEvent makes WindowLoaded run for every window
                // the process opens, including the login window and dialogs, without each window
                // subscribing.
                EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent, new RoutedEventHandler(WindowLoaded));
            }
            catch (Exception)
            {
            }

            // Pending updater files saved with a _Temp suffix replace the live copies at startup,
            // before any of them is loaded.
            MoveFile("CATSUpdater_Temp.exe", "CATSUpdater.exe");
            MoveFile("CATSUpdater_Temp.dll", "CATSUpdater.dll");
            MoveFile("CATSUpdateDll_Temp.dll", "CATSUpdateDll.dll");
            MoveFile("System.Windows.Interactivity_Temp.dll", "System.Windows.Interactivity.dll");
            // Satellite resource assemblies live in one folder per culture name, so each
            // non-default language repeats the swap under "<culture name>\\".
            foreach (CultureInfo culture in LocalizationHelper.Singleton.ExceptDefaultLangs)
            {
                MoveFile(culture.Name + "\\CATSUpdateDll.resources_Temp.dll", culture.Name + "\\CATSUpdateDll.resources.dll");
                MoveFile(culture.Name + "\\System.Windows.Interactivity.resources_Temp.dll", culture.Name + "\\System.Windows.Interactivity.resources.dll");
            }

            // The relative path depends on the working directory, as WHelper.SettingsFileName does.
            // An empty <appSettings> root is written so that later reads find a valid document.
            // The Config folder is created if it does not exist yet.
            string settingsFile = ".\\Config\\app.Settings.xml";
            if (!File.Exists(settingsFile))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(settingsFile));
                FileStream stream = new FileStream(settingsFile, FileMode.Create, FileAccess.Write);
                StreamWriter writer = new StreamWriter(stream);
                writer.WriteLine("<appSettings></appSettings>");
                writer.Flush();
                writer.Close();
                stream.Close();
            }
        }

        /// <summary>
        /// Turns on screen word picking for each loaded window and attaches one LangChangedModel to
        /// it. The null check stops a second model from being attached when Loaded is raised again
        /// for the same window. Exceptions are swallowed so that a failure here cannot stop a
        /// window from showing.
        /// </summary>
        public void WindowLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = sender as Window;
                if (window == null)
                {
                    return;
                }
                CommonAttachProperty.SetScreenWordPicking(window, true);
                LangChangedModel langChanged = CommonAttachProperty.GetLangChanged(window);
                if (langChanged == null)
                {
                    langChanged = new LangChangedModel(window);
                    CommonAttachProperty.SetLangChanged(window, langChanged);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only a "Lang" change is acted on. The chosen culture name is saved and
        /// UseDefaultLanguage is set to false, so the next Initialize starts in this language. The
        /// change is then broadcast through Messenger under LocalizationHelper.Token.
        /// </summary>
        private static void Singleton_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LocalizationHelper obj = sender as LocalizationHelper;
            if (obj == null)
            {
                return;
            }
            try
            {
                if (e.PropertyName == "Lang")
                {
                    ConfigHelper.SaveConfig<AppConfig>(Helpers.AppConfig, p =>
                    {
                        p.Value.Language = obj.Lang.Name;
                        p.Value.UseDefaultLanguage = false;
                    });
                    MessengerExtensions.Send(Messenger.Default, obj, LocalizationHelper.Token);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The instance name is built from the install folder: its directory, in short-path form,
        /// with slashes and backslashes turned into ';' and upper-cased. If that conversion throws,
        /// the full path passed in is used instead. Two copies in different folders therefore
        /// produce different names.
        /// </summary>
        private void InitSingletonApp(string fileName)
        {
            try
            {
                fileName = Path.GetDirectoryName(fileName);
                fileName = Helpers.ToShortPathName(fileName);
            }
            catch (Exception)
            {
            }
            fileName = fileName.Replace("/", ";").Replace("\\", ";").ToUpper();

            string name;
            // Length rule with the 32-character token: a 200-character folder gives 232 < 260, so
            // the name is folder;token (233 characters). A 240-character folder gives 272, which
            // is too long, but 240 <= 260, so the folder alone is used. Anything longer than 260
            // uses the token alone.
            if (fileName.Length + token.Length < 260)
            {
                name = fileName + ";" + token;
            }
            else if (fileName.Length <= 260)
            {
                name = fileName;
            }
            else
            {
                name = token;
            }

            _singletonApp = new SingletonApp(name);
            // Any exception from CheckOneInstance is handled as an already running instance: that
            // instance's window is brought forward and this process exits with -1.
            try
            {
                _singletonApp.CheckOneInstance();
            }
            catch (Exception)
            {
                try
                {
                    ActiveAlreadyExistProcess();
                }
                catch (Exception)
                {
                }
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Returns false when the identity or role check throws, after writing the exception to the
        /// daily file. Both catch blocks give the same result.
        /// </summary>
        public static bool IsAdministrator()
        {
            try
            {
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException ex)
            {
                WriteException(ex);
                return false;
            }
            catch (Exception ex)
            {
                WriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Appends a timestamped message and stack trace to log\exception_yyyyMMdd.log under the
        /// working directory, one file per day. The log folder must already exist, because
        /// File.AppendAllText does not create directories.
        /// </summary>
        private static void WriteException(Exception ex)
        {
            File.AppendAllText(string.Format("log\\exception_{0}.log", DateTime.Now.ToString("yyyyMMdd")),
                string.Format("{0} Message:{1}\r\n{2}\r\n\r\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), ex.Message, ex.StackTrace),
                Encoding.Default);
        }

        /// <summary>
        /// Returns true when the application may close. Without bForce, an open quick-trade window
        /// blocks the close. Each kind of running work then gets its own prompt and is stopped as
        /// soon as the user agrees, so answering No to a later prompt returns false after the
        /// earlier kinds have already been stopped. With bForce there are no prompts and everything
        /// is stopped.
        /// </summary>
        public static bool DoCloseApp(bool bForce = false)
        {
            if (T0TSUtils.IsRunning() && !bForce)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseCloseQuickTradeWindowFirst"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            // Set when the user has agreed to any of the prompts below, so the generic exit
            // confirmation is not asked a second time.
            bool confirmed = false;

            List<StrategyInstanceViewModel> etfInstances = ETFViewModel.GetLocalCreatedRunningETFArbInstance();
            if (etfInstances != null && etfInstances.Count > 0)
            {
                if (!bForce)
                {
                    if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereAreStillETFArbitrageNotClosedAreYouSureYouWantToCloseAnd"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true, false) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                    confirmed = true;
                }
                ETFViewModel.CloseETFArbInstance(etfInstances);
            }

            List<CSViewModel> executingCS = CSFrameViewModel.GetExecutingCS();
            if (executingCS != null && executingCS.Count > 0)
            {
                if (!bForce)
                {
                    if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereIsStillPolicyFrameworkProgramInExecutionAreYouSureYouWantTo"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true, false) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                    confirmed = true;
                }
                CSFrameViewModel.StopExecutingCS(executingCS);
            }

            List<PythonBackTestViewModel> backTests = PythonBackTestFrameViewModel.GetExecutingBackTest();
            if (backTests != null && backTests.Count > 0)
            {
                if (!bForce)
                {
                    if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereArePythonPoliciesInExecutionAreYouSureYouWantToStopAndExit"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true, false) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                    confirmed = true;
                }
                PythonBackTestFrameViewModel.StopExecutingBackTest(backTests);
            }

            List<LocalTickTestViewModel> tickTests = LocalTickTestFrameViewModel.GetExecutingBackTest();
            if (tickTests != null && tickTests.Count > 0)
            {
                if (!bForce)
                {
                    if (WPFMessageBox.Show("尚有Tick策略在执行，确定要停止并退出吗？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true, false) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                    confirmed = true;
                }
                LocalTickTestFrameViewModel.StopExecutingBackTest(tickTests);
            }

            List<StrategyInstanceViewModel> goldEtfInstances = GoldETFViewModel.GetLocalCreatedRunningGoldETFInstance();
            if (goldEtfInstances != null && goldEtfInstances.Count > 0)
            {
                if (!bForce)
                {
                    if (WPFMessageBox.Show("尚有黄金ETF溢折率策略未关闭，确定要关闭并退出吗？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true, false) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                    confirmed = true;
                }
                GoldETFViewModel.CloseGoldETFInstance(goldEtfInstances);
            }

            // The plain exit prompt appears only when nothing was running or nothing was
            // confirmed, and only when the close is not forced.
            if (!bForce && !confirmed
                && WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToExit"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true, false) != MessageBoxResult.Yes)
            {
                return false;
            }

            // Teardown runs only after the close has been approved: the quick-trade window is
            // closed and any open auto-scan page is force-stopped.
            T0TSUtils.Close();

            DBFAutoScanViewModel dbfAutoScan = MainWindowViewModel.Singleton.FindPage<DBFAutoScanViewModel>();
            CSVAutoScanViewModel csvAutoScan = MainWindowViewModel.Singleton.FindPage<CSVAutoScanViewModel>();
            DBFUniqueIdAutoScanViewModel dbfUniqueIdAutoScan = MainWindowViewModel.Singleton.FindPage<DBFUniqueIdAutoScanViewModel>();
            dbfAutoScan?.ForceStop();
            csvAutoScan?.ForceStop();
            dbfUniqueIdAutoScan?.ForceStop();

            // The logout result callback is ignored, and only CATSBizException is caught and
            // logged. A logout error still returns true, so the window closes.
            try
            {
                WHelper.AppendEventLog(LogLevel.Info, "logout : {0}", DateTime.Now.ToString("HH:mm:ss.fff"));
                CATSBizManager.GetInstance().GetCatsAcctManager().CatsLogout(ret => { });
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "cats logout error:{0}", ex.ErrorMsg);
            }
            return true;
        }

        /// <summary>
        /// The login window is the temporary owner, so CenterOwner places the main window over it.
        /// The owner is cleared on Loaded before the callback closes the login window, because WPF
        /// closes owned windows together with their owner.
        /// </summary>
        private static void ShowMainWindow(List<CATSServerHostInfo> hostInfos, Window assistWindow, WindowShownCallback callback = null)
        {
            MainWindowViewModel.Singleton.HostInfos = hostInfos;

            Window window = new Window();
            window.Content = MainWindowViewModel.Singleton;
            window.Style = (Style)Application.Current.Resources["MainWindowStyle"];
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.Owner = assistWindow;
            try
            {
                // Restores the saved size and position under this key. If that fails, the window
                // opens maximized.
                WindowStateManager.AttachToWindow(window, "WPF.GUI.MainWindow");
            }
            catch
            {
                window.WindowState = WindowState.Maximized;
            }
            window.Title = "WCATS";
            window.PreviewKeyDown += window_PreviewKeyDown;
            window.Loaded += (sender, arg) =>
            {
                window.Owner = null;
                callback?.Invoke();
            };
            // Every close, including one started by RequestClose, passes through DoCloseApp(false)
            // and is cancelled when that returns false.
            window.Closing += (sender, arg) =>
            {
                arg.Cancel = !DoCloseApp(false);
            };
            window.Closed += (sender, arg) =>
            {
                // Shutdown is posted back to the dispatcher 200 ms after the window has closed,
                // which then raises the Exit handler.
                Task.Delay(200).ContinueWith(x =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => Application.Current.Shutdown()));
                });
            };
            MainWindowViewModel.Singleton.RequestClose += (sender, arg) =>
            {
                window.Close();
            };
            // EnableHAHotkey reads Application.Current.MainWindow and its window handle, so it
            // must follow both Show and the MainWindow assignment.
            window.Show();
            Application.Current.MainWindow = window;
            EnableHAHotkey(true);
        }

        /// <summary>
        /// The first enable creates the host on the main window and registers Ctrl+F11 and
        /// Ctrl+F12, both wired to HA_HotKeyPressed. Later enables only set Enabled on the hotkeys
        /// that already exist. Disabling disposes the whole host, so the next enable registers from
        /// scratch. Failures are logged, not thrown.
        /// </summary>
        public static void EnableHAHotkey(bool bEnable)
        {
            try
            {
                if (bEnable)
                {
                    if (HKHost == null)
                    {
                        HKHost = new HotKeyHost((HwndSource)PresentationSource.FromVisual(Application.Current.MainWindow));
                        HotKey hotKey1 = new HotKey(HAKey1, HAModifierKey, true);
                        HotKey hotKey2 = new HotKey(HAKey2, HAModifierKey, true);
                        hotKey1.HotKeyPressed += HA_HotKeyPressed;
                        hotKey2.HotKeyPressed += HA_HotKeyPressed;
                        HKHost.AddHotKey(hotKey1);
                        HKHost.AddHotKey(hotKey2);
                    }
                    else
                    {
                        HotKey hotKey1 = HKHost.HotKeys.FirstOrDefault(x => x.Key == HAKey1 && x.Modifiers == HAModifierKey);
                        HotKey hotKey2 = HKHost.HotKeys.FirstOrDefault(x => x.Key == HAKey2 && x.Modifiers == HAModifierKey);
                        if (hotKey1 != null)
                        {
                            hotKey1.Enabled = true;
                        }
                        if (hotKey2 != null)
                        {
                            hotKey2.Enabled = true;
                        }
                    }
                }
                else if (HKHost != null)
                {
                    HKHost.Dispose();
                    HKHost = null;
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "register hotkey failed in HA: " + ex.Message);
            }
        }

        /// <summary>
        /// Evaluates each consecutive pair of presses. Ctrl+F11 followed by Ctrl+F12 within 5 s
        /// runs HACommand and clears the list. Any other pair drops the older press and keeps the
        /// newer one as a possible first key. For example, F12 then F11 leaves [F11], and F11 then
        /// F12 after 7 s leaves [F12].
        /// </summary>
        private static void HA_HotKeyPressed(object sender, HotKeyEventArgs e)
        {
            HAPressedHotKeys.Add(new Tuple<DateTime, HotKey>(DateTime.Now, e.HotKey));
            if (HAPressedHotKeys.Count == 2)
            {
                HotKey first = HAPressedHotKeys[0].Item2;
                HotKey second = HAPressedHotKeys[1].Item2;
                if (first.Key == HAKey1 && first.Modifiers == HAModifierKey
                    && second.Key == HAKey2 && second.Modifiers == HAModifierKey)
                {
                    if ((HAPressedHotKeys[1].Item1 - HAPressedHotKeys[0].Item1).TotalSeconds <= 5)
                    {
                        HACommand.Execute(null);
                        HAPressedHotKeys.Clear();
                        return;
                    }
                }
                HAPressedHotKeys.RemoveAt(0);
            }
        }

        /// <summary>
        /// The command resubscribes order updates, then shows a confirmation. Only after OK does it
        /// open the HA query window, which is non-modal and owned by the main window, and which the
        /// view model closes through RequestClose.
        /// </summary>
        public static ICommand HACommand
        {
            get
            {
                if (_HACommand == null)
                {
                    _HACommand = new RelayCommand(param =>
                    {
                        CATSOrderUpdateExAdapter.DoSubOrderUpdate();
                        if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThisFunctionIsUsedInTheFollowingSpecialScenariosTheSystemService"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, true, false) == MessageBoxResult.OK)
                        {
                            HAStrategyViewModel viewModel = new HAStrategyViewModel();
                            DefaultWindow window = new DefaultWindow
                            {
                                Title = ResourcesHelper.GetResource("Res_QueryNodeTransactionDataBeforeSwitching"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = 460,
                                Height = 320,
                                Content = viewModel
                            };
                            viewModel.RequestClose += (o, e) =>
                            {
                                window.Close();
                            };
                            window.Show();
                        }
                    });
                }
                return _HACommand;
            }
        }

        /// <summary>
        /// Shift counts as a modifier too, so shifted letters do not open the search popup.
        /// </summary>
        private static bool IsModifierKeyPressed()
        {
            return Keyboard.Modifiers != ModifierKeys.None;
        }

        /// <summary>
        /// Keys typed into text boxes, password boxes, the code editor's text area or a WebBrowser
        /// are left alone, so typing there does not open the search popup.
        /// </summary>
        private static bool IsExcludeControlsForPreviewKeyDonw(object originalSource)
        {
            return originalSource != null
                && (originalSource is TextBox
                    || originalSource is PasswordBox
                    || originalSource is ICSharpCode.AvalonEdit.Editing.TextArea
                    || originalSource is WebBrowser);
        }

        /// <summary>
        /// Opens a modal symbol search seeded with the typed character and placed near the main
        /// window's bottom-right corner. Choosing a symbol closes it and switches the main view to
        /// that code; Escape or an emptied text box only closes it.
        /// </summary>
        private static void ShowCommoditySearchPanel(string text)
        {
            DefaultWindow window = new DefaultWindow();
            CommoditySearchPanel panel = new CommoditySearchPanel { AcceptTypes = "01,02,03,04,05,06,07,08,0O,99" };
            panel.Text = text ?? string.Empty;
            window.Padding = new Thickness(0, 0, 0, 0);
            window.Width = 280;
            window.Height = 314;
            window.ResizeMode = ResizeMode.NoResize;
            window.WindowStyle = WindowStyle.None;
            window.Content = panel;
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.ShowInTaskbar = false;
            window.Owner = Application.Current.MainWindow;
            window.Topmost = true;

            Window mainWindow = Application.Current.MainWindow;
            // When maximized, the main window fills its screen's work area, so that area's origin
            // is used. With a work area at (0,0) that is 1920 x 1040: Left = 1920 - 280 - 16 =
            // 1624 and Top = 1040 - 314 - 16 - 24 = 686.
            if (mainWindow.WindowState == WindowState.Maximized)
            {
                double screenLeft = 0;
                double screenTop = 0;
                System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(mainWindow).Handle);
                if (screen != null)
                {
                    screenLeft = screen.WorkingArea.Left;
                    screenTop = screen.WorkingArea.Top;
                }
                window.Left = screenLeft + mainWindow.ActualWidth - window.Width - 16;
                window.Top = screenTop + mainWindow.ActualHeight - window.Height - 16 - 24;
            }
            else
            {
                // When not maximized, the popup is aligned to the window's own right edge, with a
                // 4 + 24 margin above the bottom edge.
                window.Left = mainWindow.Left + mainWindow.ActualWidth - window.Width;
                window.Top = mainWindow.Top + mainWindow.ActualHeight - window.Height - 4 - 24;
            }

            window.PreviewKeyDown += (s, arg) =>
            {
                if (arg.Key == Key.Escape)
                {
                    (s as Window).Close();
                }
            };
            window.Title = "Res_CatsKeyboardWizard";
            panel.CommodityChanged += (s, arg) =>
            {
                if (panel.Commodity != null)
                {
                    window.Close();
                    MainWindowViewModel.Singleton.SwitchToSymbol(panel.Commodity.m_strCommodityCode);
                }
            };
            panel.TextEmpty += (s, arg) =>
            {
                window.Close();
            };
            // Further typing goes to the panel's box, which exists once the window is loaded.
            window.Loaded += (s, arg) => WPFHelper.FindElement<TextBox>(window, "PART_TextBox")?.Focus();
            window.ShowDialog();
        }

        /// <summary>
        /// Walks from the main view model to its selected tab, then to that tab's frame, the
        /// frame's selected tab and its content. Returns null as soon as any step is missing or has
        /// a different type, so a non-null result means an ETF page is currently shown.
        /// </summary>
        private static ETFViewModel GetETFViewModel(object currentContent)
        {
            MainWindowViewModel mainViewModel = currentContent as MainWindowViewModel;
            if (mainViewModel == null)
            {
                return null;
            }
            HeaderedContentViewModel mainTab = mainViewModel.SelectedTab as HeaderedContentViewModel;
            if (mainTab == null)
            {
                return null;
            }
            FrameViewModelEx frame = mainTab.Content as FrameViewModelEx;
            if (frame == null)
            {
                return null;
            }
            HeaderedContentViewModel frameTab = frame.SelectedTab as HeaderedContentViewModel;
            if (frameTab == null)
            {
                return null;
            }
            return frameTab.Content as ETFViewModel;
        }

        /// <summary>
        /// Tunnelling key handler for the main window. It sees keys before the focused control
        /// does, which is why text input sources are excluded first.
        /// </summary>
        private static void window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (IsExcludeControlsForPreviewKeyDonw(e.OriginalSource))
            {
                return;
            }
            // A blank setting keeps the previous value. "0" turns the feature off and any other
            // non-blank value turns it on; the setting is re-read on every key press, so a change
            // takes effect without a restart.
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_DisableKeyboardSprites, "")))
            {
                DisableKeyboardSprites = WHelper.GetConfigByKey(SettingConst.GUI_ETF_DisableKeyboardSprites, "") != "0";
            }
            // While enabled and an ETF page is shown, digit keys move focus into that page, and
            // every key returns here without opening the search popup.
            if (DisableKeyboardSprites)
            {
                object content = ((ContentControl)sender).Content;
                if (content != null)
                {
                    try
                    {
                        ETFViewModel etfViewModel = GetETFViewModel(content);
                        if (etfViewModel != null)
                        {
                            if (WHelper.IsDigitalKey(e.Key))
                            {
                                etfViewModel.SetFocused();
                            }
                            return;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Only unmodified letters and digits open the search popup, and the pressed key
            // becomes its first character.
            if (!IsModifierKeyPressed())
            {
                if (WHelper.IsLetterKey(e.Key) || WHelper.IsDigitalKey(e.Key))
                {
                    ShowCommoditySearchPanel(new string(WHelper.KeyToChar(e.Key), 1));
                }
            }
        }

        /// <summary>
        /// debugmode comes from the ini file; a missing or unparsable value leaves 0. The four
        /// callbacks raise GlobalHelper connection events, which InitAfterLogin subscribes to.
        /// Every non-zero Init result ends the process. The only exception is -102, which may
        /// retry.
        /// </summary>
        private void WcatsInit()
        {
            GlobalHelper.InDesignMode = false;
            int debugMode = 0;
            int.TryParse(WHelper.iniReadWriter.ReadString("config", "debugmode", ""), out debugMode);
            int ret = CATSBizManager.GetInstance().Init(debugMode,
                x => GlobalHelper.GetInstance().RaiseTradeReconnectedEvent(), 0L,
                x => GlobalHelper.GetInstance().RaiseTradeDisconnectedEvent(), 0L,
                x => GlobalHelper.GetInstance().RaiseHQReconnectedEvent(), 0L,
                x => GlobalHelper.GetInstance().RaiseHQDisconnectedEvent(), 0L);
            if (ret != 0)
            {
                string message = string.Empty;
                string dbFile = "localmm.db";
                // -101 and -103 add a specific detail to the failure message. Any other non-zero
                // code shows the generic message with no detail.
                if (ret == -101)
                {
                    message = ResourcesHelper.GetResource("Res_FailedToOpenConfigurationFile");
                }
                else if (ret == -102)
                {
                    message = ResourcesHelper.GetResource("Res_CatsReadConfigurationFileError");
                    WPFMessageBox.Show(message + "，" + ResourcesHelper.GetResource("Res_TheProfileWillBeDeletedAndRecreated"), "CATS", true);
                    // For -102 the local database file in the working directory is deleted and
                    // Init is run again by recursion. If the file still exists or the delete
                    // throws, a message is shown and the process exits.
                    try
                    {
                        File.Delete(dbFile);
                        if (!File.Exists(dbFile))
                        {
                            WcatsInit();
                            return;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToDeleteFileProgramWillExit"), "CATS", true);
                    Environment.Exit(0);
                    return;
                }
                else if (ret == -103)
                {
                    message = ResourcesHelper.GetResource("Res_LoadAndInitialize", WordsType.SuffixSpace) + dbFile + ResourcesHelper.GetResource("Res_Failed", WordsType.PrefixSpace);
                }
                WPFMessageBox.Show("CATS" + ResourcesHelper.GetResource("Res_InitializationFailed", WordsType.PrefixSpace) + "\r\n" + message, "CATS", true);
                Environment.Exit(0);
            }
            // These two settings are read only after a successful Init, on the path that did not
            // exit.
            WHelper.IsNotSubOrderTradeUpdate = WHelper.specialIniReadWriter.ReadString("config", "notSubOrder", "") == "1";
            WHelper.StrategyListString = WHelper.GetConfigByKey("StrategyList", "");
        }

        /// <summary>
        /// Called from the Exit handler: the engine is finalized first, then the biz manager
        /// factory is cleaned up.
        /// </summary>
        private void WcatsUninit()
        {
            CATSBizManager.GetInstance().Fini();
            BizManagerFactory.Cleanup();
        }

        /// <summary>
        /// Runs right after the main window is shown and before InitAfterLogin and the export loops
        /// start subscriptions that fill these collections.
        /// </summary>
        private void CollectionSynchronizationInit()
        {
            CATSAccountInfoAdapter.DoEnableCollectionSynchronization();
            StrategyViewModelFactory.GetInstance().DoEnableCollectionSynchronization();
            CATSAssetAdapter.Singleton.DoEnableCollectionSynchronization();
            CATSFSArbBasisAdapter.GetInstance().DoEnableCollectionSynchronization();
            CATSArbIterationAdapter.GetInstance().DoEnableCollectionSynchronization();
            CATSReviewInstructionAdapter.Singleton.DoEnableCollectionSynchronization();
            DataServiceSingleton.GetInstance().Server.DoEnableCollectionSynchronization();
            CATSIncreaseRateAdapter.GetInstance().DoEnableCollectionSynchronization();
        }

        /// <summary>
        /// Subscribes asset and tag updates, wires the four connection events to resubscribe topics
        /// and raise alerts, and starts the usage-log upload loop.
        /// </summary>
        private void InitAfterLogin()
        {
            CATSAssetAdapter.DoSubAssetUpdate();
            CATSTagAdapter.DoSubTag();

            // A reconnect resubscribes all topics and always raises a recovery alert. A disconnect
            // alerts only when the flag shows the connection as up, so repeated disconnect events
            // raise one alert.
            GlobalHelper.GetInstance().HQReconnected += (sender, e) =>
            {
                CATSBizManager.GetInstance().ReSubAllHqTopic();
                _IsHQDisconnected = false;
                ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_MarketServerConnectionRecovery"), "");
            };
            GlobalHelper.GetInstance().HQDisconnected += (sender, e) =>
            {
                if (!_IsHQDisconnected)
                {
                    _IsHQDisconnected = true;
                    ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_QuotationServerConnectionInterrupted"), "");
                }
            };
            GlobalHelper.GetInstance().TradeReconnected += (sender, e) =>
            {
                CATSBizManager.GetInstance().ReSubAllTrdTopic();
                _IsTradeDisconnected = false;
                ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_TransactionServerConnectionRecovery"), "");
            };
            GlobalHelper.GetInstance().TradeDisconnected += (sender, e) =>
            {
                if (!_IsTradeDisconnected)
                {
                    _IsTradeDisconnected = true;
                    ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_TransactionServerConnectionInterrupted"), "");
                }
            };

            // Endless loop for the process lifetime. Random.Next(60, 600) yields 60 to 599, so
            // each upload waits between 60 and 599 seconds, for example 300 * 1000 = 300000 ms.
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    System.Threading.Thread.Sleep(new Random().Next(60, 600) * 1000);
                    ClientUsageLog.GetInstance().UpdateLog();
                    ClientUsageLogDetail.GetInstance().UploadLog();
                }
            });

            ALTALIAHelper.GetInstance().Init();
        }

        /// <summary>
        /// Starts the position/fund/order export loop at most once. The check and the start happen
        /// under one lock, so concurrent calls cannot both start a loop. When auto export is off,
        /// the running flag stays false and nothing starts.
        /// </summary>
        public void RunAutoExportThread()
        {
            lock (_AutoExportRunMutext)
            {
                if (_IsAutoExportRunning)
                {
                    return;
                }
                BasicSettingViewModel settings = new BasicSettingViewModel();
                if (settings.IsAutoExportEnabled)
                {
                    _IsAutoExportRunning = true;
                    Task.Factory.StartNew(() =>
                    {
                        while (true)
                        {
                            int interval = 60000;
                            bool enabled = true;
                            string directory = string.Empty;
                            // Settings are re-read under the lock on every pass. When export has
                            // been turned off, the flag is cleared and the loop ends, so a later
                            // RunAutoExportThread call can start a new loop.
                            lock (_AutoExportRunMutext)
                            {
                                enabled = BasicSettingViewModel.GetIsAutoExportEnabled();
                                interval = BasicSettingViewModel.GetAutoExportIntervalMin() * 60000;
                                directory = BasicSettingViewModel.GetAutoExportDirectory();
                                _IsAutoExportRunning = enabled;
                            }
                            if (!enabled)
                            {
                                break;
                            }
                            // Order updates are resubscribed before each export, so the CSV is
                            // written from subscribed data.
                            CATSOrderUpdateExAdapter.DoSubOrderUpdate();
                            // Minutes are converted to milliseconds with a 500 ms floor: 0 min
                            // gives 500 and 5 min gives 300000. Above 35791 min the int
                            // multiplication wraps to a negative number, which the floor also
                            // turns into 500.
                            interval = Math.Max(500, interval);
                            ExportFileToCsv.ExportPosFundOrdersToCsv(directory);
                            System.Threading.Thread.Sleep(interval);
                        }
                    });
                    return;
                }
                _IsAutoExportRunning = false;
            }
        }

        /// <summary>
        /// Same single-loop pattern as RunAutoExportThread, for instructions: its own flag and
        /// lock, settings re-read every pass, a 500 ms floor on the interval, and instructions
        /// subscribed before each CSV export.
        /// </summary>
        public void RunAutoExportInstructionThread()
        {
            lock (_AutoExportInstructionRunMutext)
            {
                if (_IsAutoExportInstructionRunning)
                {
                    return;
                }
                BasicSettingViewModel settings = new BasicSettingViewModel();
                if (settings.IsAutoInstructionExportEnabled)
                {
                    _IsAutoExportInstructionRunning = true;
                    Task.Factory.StartNew(() =>
                    {
                        while (true)
                        {
                            int interval = 60000;
                            bool enabled = true;
                            string directory = string.Empty;
                            lock (_AutoExportInstructionRunMutext)
                            {
                                enabled = BasicSettingViewModel.GetIsAutoExportInstructionEnabled();
                                interval = BasicSettingViewModel.GetAutoExportInstructionIntervalMin() * 60000;
                                directory = BasicSettingViewModel.GetAutoExportInstructionDirectory();
                                _IsAutoExportInstructionRunning = enabled;
                            }
                            if (!enabled)
                            {
                                break;
                            }
                            CATSReviewInstructionAdapter.Singleton.SubInstructions();
                            interval = Math.Max(500, interval);
                            ExportFileToCsv.ExportInstructionsToCsv(directory);
                            System.Threading.Thread.Sleep(interval);
                        }
                    });
                    return;
                }
                _IsAutoExportInstructionRunning = false;
            }
        }
    }
}
