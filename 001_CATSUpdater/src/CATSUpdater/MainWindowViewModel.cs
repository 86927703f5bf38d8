/*
 * Runs the updater window: a one-time check for updates on a worker thread, a summary shown to the
 * user, and then an install, an exit, or a relaunch of the host program. LoadCommand runs the
 * check through an Updater that GetUpdater creates once, caches in _Updater and wires to its
 * completion callback and its progress, error and pre-install events. ConfirmCommand and
 * CancelCommand act on that same cached instance. Work done off the UI thread hands its UI changes
 * to the application dispatcher. Most end paths go through ShutDownAndLaunchHost, and after a
 * successful update an optional report email is sent first.
 */
using CATSUpdateDll;
using CATSUpdateDll.Localization;
using WCATSWPF.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace CATSUpdater
{
    /// <summary>
    /// Each property setter below raises OnPropertyChanged only when the value really changes, so
    /// assigning the same value again does not refresh any binding.
    /// </summary>
    public class MainWindowViewModel : BindableBase
    {
        private string _CheckText = "";
        public string CheckText
        {
            get { return _CheckText; }
            set
            {
                if (_CheckText != value)
                {
                    _CheckText = value;
                    OnPropertyChanged("CheckText");
                }
            }
        }


        private ICommand _LoadCommand;
        public ICommand LoadCommand
        {
            get
            {
                if (_LoadCommand == null)
                {
                    _LoadCommand = new RelayCommand(param =>
                    {
                        // The command is bound to window loading; this guard makes a second Load a
                        // no-op once the first check has been queued.
                        if (_HasLoaded)
                            return;

                        // The update check blocks on the Updater, so it runs on a worker thread to
                        // keep the window responsive.
                        Task.Factory.StartNew(() =>
                        {
                            // Called on the worker thread before any Ui string is read here; the
                            // email task below makes the same call for its own thread.
                            LocalizationHelper.Singleton.SetCultureInfo();

                            CheckText = Ui.QueryUpdating;
                            // Set through the dispatcher so the requery it triggers runs on the UI
                            // thread; while it is true, ConfirmCommand cannot execute.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsCheckingUpdate = true;
                            }));

                            try
                            {
                                // A null or empty result means there is nothing to install.
                                var list = GetUpdater().CheckUpdate();
                                if (list != null && list.Count() > 0)
                                {
                                    HasUpdate = true;

                                    var sb = new StringBuilder();
                                    sb.AppendLine(Ui.CheckTheFollowingFunctionUpdates);
                                    // i numbers only the items that have a description. With
                                    // descriptions "A", "", "B" the text gets two entries, 1
                                    // followed by A and 2 followed by B, each on its own line
                                    // after the heading, separated by the Ui.ChsComma text.
                                    int i = 0;
                                    foreach (var item in list)
                                    {
                                        if (!string.IsNullOrEmpty(item.Description))
                                        {
                                            ++i;
                                            sb.AppendLine();
                                            sb.Append(i.ToString() + Ui.ChsComma);
                                            sb.Append(item.Description);
                                        }
                                    }
                                    // Updates exist but none of them carries a description, so a
                                    // generic line is shown instead of an empty list.
                                    if (i == 0)
                                    {
                                        sb.AppendLine();
                                        sb.Append(Ui.SomeDetailsAreOptimizedAndUpdated);
                                    }
                                    CheckText = sb.ToString();
                                }
                                else
                                {
                                    HasUpdate = false;
                                    // An empty RemoteUri gets its own message, so the user can
                                    // tell a missing download address from a real "no updates"
                                    // result.
                                    CheckText = string.IsNullOrEmpty(RemoteUri) ? Ui.TheDownloadAddressIsEmpty : Ui.ThereAreNoUpdates;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure of the check is shown as plain text in CheckText;
                                // with HasUpdate false, Confirm will then just exit.
                                HasUpdate = false;
                                CheckText = ex.Message;
                            }
                            // Runs only after the check has finished, whatever its outcome, so the
                            // confirm button is enabled again in every case.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsCheckingUpdate = false;

                                // With auto-confirm the user's click is skipped: an update starts
                                // at once, and when there is none the app exits.
                                if (IsAutoConfirm)
                                    ConfirmCommand.Execute(null);
                            }));
                        });

                        // Set as soon as the task is queued, not when it completes.
                        _HasLoaded = true;
                    });
                }
                return _LoadCommand;
            }
        }

        /// <summary>
        /// Guards LoadCommand; it is never reset, so the check runs at most once per view model.
        /// </summary>
        private bool _HasLoaded = false;
        private bool _HasUpdate = false;
        public bool HasUpdate
        {
            get { return _HasUpdate; }
            set
            {
                if (_HasUpdate != value)
                {
                    _HasUpdate = value;
                    OnPropertyChanged("HasUpdate");
                    // The button caption changes to the update wording whenever HasUpdate changes
                    // value. Since it starts false, in practice this happens when an update is
                    // found.
                    ConfirmText = Ui.ToUpdate;
                    // Makes WPF re-evaluate CanExecute on bound commands so buttons reflect the
                    // new state.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // Can execute only while no check is running. It either starts the install or
                    // ends the app.
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        if (HasUpdate)
                        {
                            // Set before Start so the view can switch to progress display; the
                            // result arrives later through the callback wired in GetUpdater.
                            UpdateStarted = true;
                            GetUpdater().Start();
                        }
                        else
                        {
                            // This path exits without the host relaunch that ShutDownAndLaunchHost
                            // performs.
                            Logger.Info("====== exit");
                            Application.Current.Shutdown();
                        }

                    }, param => !IsCheckingUpdate);
                }
                return _ConfirmCommand;
            }
        }

        private string _ConfirmText = Ui.Confirm;
        public string ConfirmText
        {
            get { return _ConfirmText; }
            private set
            {
                if (_ConfirmText != value)
                {
                    _ConfirmText = value;
                    OnPropertyChanged("ConfirmText");
                }
            }
        }

        private ICommand _NextTimeCommand;
        public ICommand NextTimeCommand
        {
            get
            {
                if (_NextTimeCommand == null)
                {
                    _NextTimeCommand = new RelayCommand(param =>
                    {
                        // Skips the update: starts the host if it is not already running, then
                        // exits.
                        ShutDownAndLaunchHost();
                    });
                }
                return _NextTimeCommand;
            }
        }

        private bool _IsCheckingUpdate = false;
        public bool IsCheckingUpdate
        {
            get { return _IsCheckingUpdate; }
            set
            {
                if (_IsCheckingUpdate != value)
                {
                    _IsCheckingUpdate = value;
                    OnPropertyChanged("IsCheckingUpdate");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private bool _UpdateStarted = false;
        public bool UpdateStarted
        {
            get { return _UpdateStarted; }
            set
            {
                if (_UpdateStarted != value)
                {
                    _UpdateStarted = value;
                    OnPropertyChanged("UpdateStarted");
                }
            }
        }

        private bool _UpdateFinished = false;
        public bool UpdateFinished
        {
            get { return _UpdateFinished; }
            private set
            {
                if (_UpdateFinished != value)
                {
                    _UpdateFinished = value;
                    OnPropertyChanged("UpdateFinished");
                }
            }
        }

        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new RelayCommand(param =>
                    {
                        // Before the first check no Updater exists, so Cancel does nothing at that
                        // point.
                        if (_Updater != null)
                        {
                            // IsCancing disables this command through its CanExecute, so a second
                            // click cannot post another cancel.
                            IsCancing = true;
                            ButtonText = Ui.Canceling;
                            // Only requests cancellation; the app reacts later through the
                            // Updater's callback or events.
                            _Updater.PostCancel();
                        }
                    }, param => !IsCancing);
                }
                return _CancelCommand;
            }
        }

        private bool _IsCancing = false;
        public bool IsCancing
        {
            get { return _IsCancing; }
            set
            {
                if (_IsCancing != value)
                {
                    _IsCancing = value;
                    OnPropertyChanged("IsCancing");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private string _ButtonText;
        public string ButtonText
        {
            get { return _ButtonText; }
            set
            {
                if (_ButtonText != value)
                {
                    _ButtonText = value;
                    OnPropertyChanged("ButtonText");
                }
            }
        }

        private string _Message;
        public string Message
        {
            get { return _Message; }
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        private string _RemoteUri = string.Empty;
        public string RemoteUri
        {
            get { return _RemoteUri; }
            set
            {
                if (_RemoteUri != value)
                {
                    _RemoteUri = value;
                    OnPropertyChanged("RemoteUri");
                }
            }
        }

        private string _HostExe = string.Empty;
        public string HostExe
        {
            get { return _HostExe; }
            set
            {
                if (_HostExe != value)
                {
                    _HostExe = value;
                    OnPropertyChanged("HostExe");
                }
            }
        }

        /// <summary>
        /// Created on first use by GetUpdater and reused afterwards, so the check, the install and
        /// cancel all act on one instance.
        /// </summary>
        private Updater _Updater;
        /// <summary>
        /// Seeded from the config file in the constructor; the public setter lets a caller override
        /// it before LoadCommand runs.
        /// </summary>
        public bool IsAutoConfirm { get; set; }

        private Updater GetUpdater()
        {
            if (_Updater != null)
                return _Updater;

            // RemoteUri is read once here, so changing it after the first GetUpdater call does not
            // affect this Updater. The callback receives the overall result and the list of
            // updated files.
            _Updater = new Updater(RemoteUri, (ret, fileList) =>
            {
                // The callback may arrive off the UI thread, so all handling is posted to the
                // dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (ret)
                    {
                        // A report is mailed when at least one To address or at least one CC
                        // address is configured.
                        if ((Configs.EmailToAddressList != null && Configs.EmailToAddressList.Count > 0) ||
                            Configs.EmailCCAddressList != null && Configs.EmailCCAddressList.Count > 0)
                        {
                            // The subject uses the last segment of RemoteUri without its
                            // extension; for example, a RemoteUri ending in update.xml gives
                            // update followed by the completion text.
                            var subject = Path.GetFileNameWithoutExtension(RemoteUri) + Ui._Space + Ui.UpgradeComplete;
                            var filelist = ConfigXMLParser.GetXmlContentString(fileList);
                            var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            // The body is built from the number of files, the local finish time
                            // and an XML text rendering of the file list.
                            var content = string.Format(Ui.TheNumberOfUpgradeFilesUpgradeCompletionTimeTheListOfUpgradeFiles_Format, fileList.Count, time, filelist);

                            Logger.Info("====== send email");

                            Message = Ui.SendUpgradeEmail;
                            // SmtpClient.Send is synchronous, so the email goes out on a worker
                            // thread while the window keeps showing Message.
                            Task.Factory.StartNew(() =>
                            {
                                LocalizationHelper.Singleton.SetCultureInfo();

                                try
                                {
                                    // Success and failure both end with UpdateFinished and
                                    // ShutDownAndLaunchHost on the UI thread; a failure also shows
                                    // the error message first.
                                    SendEmail(subject, content, Configs.EmailToAddressList, Configs.EmailCCAddressList, Configs.EmailFrom, Configs.EmailHost, Configs.EmailPort, Configs.EmailUserName, Configs.EmailPassword, Configs.EmailDisplayName);

                                    Logger.Info("====== send email complete");

                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        UpdateFinished = true;
                                        ShutDownAndLaunchHost();
                                    }));
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error("====== send email exception", ex);

                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show(string.Format("{0}{1}", Ui.FailedToSendMessage, ex.Message),
                                            Ui.Tips, MessageBoxButton.OK, MessageBoxImage.Hand);

                                        UpdateFinished = true;
                                        ShutDownAndLaunchHost();
                                    }));
                                }
                            });
                            // Returns early so the shared ShutDownAndLaunchHost below does not
                            // close the app before the email task finishes.
                            return;
                        }
                        else
                        {
                            // Success with no recipients falls through to the common shutdown
                            // below.
                            UpdateFinished = true;
                        }
                    }
                    else
                    {
                        UpdateFinished = true;
                        // A failed update is reported to the user, and then the app still exits
                        // and relaunches the host.
                        MessageBoxUtils.WPFMessageBox.Show(Ui.UpdateFailed, Ui.Tips, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }

                    ShutDownAndLaunchHost();
                }));
            }, Configs.KeepCache);

            _Updater.DownloadProgressEvent += (o, arg) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Shows the name of the file currently being downloaded.
                    Message = Ui.DownloadFiles + Ui._Space + arg.File.LocalFileName;
                }));
            };

            // The invalid-address, empty-list and exception events all follow one pattern: show a
            // message box, then shut down and relaunch the host.
            _Updater.InvalideUri += (d, e) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(Ui.TheDownloadAddressIsInvalid, Ui.Tips, MessageBoxButton.OK, MessageBoxImage.Hand);
                    ShutDownAndLaunchHost();
                }));
            };

            _Updater.UpdateListEmpty += (d, e) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(Ui.ThereAreNoFilesToUpdate, Ui.Tips, MessageBoxButton.OK);
                    ShutDownAndLaunchHost();
                }));
            };

            _Updater.UpdateException += (msg) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(Ui.DownloadException + Ui._Space + msg, Ui.Tips, MessageBoxButton.OK);
                    ShutDownAndLaunchHost();
                }));
            };

            _Updater.PreviewInstall += (d, e) =>
            {
                // Runs before files are replaced. The Wait on the dispatcher operation blocks the
                // Updater's thread until this UI code returns, so the install cannot go ahead
                // while the question is still open.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (IsHostRunning())
                    {
                        Message = Ui.ReadyToInstall;

                        // If the user declines, the host is left running, and the second check
                        // below then cancels the install.
                        if (MessageBoxUtils.WPFMessageBox.Show(Ui.TheApplicationIsRunningTheUpdateProcessNeedsToCloseTheProgramPlease, Ui.Tips, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                        {
                            KillHostProcess();
                            // Gives the host a second to exit before checking again. This runs on
                            // the UI thread, so the window is frozen for that time.
                            Thread.Sleep(1000);
                        }

                        if (IsHostRunning())
                        {
                            // The host is still running, because the user declined or it did not
                            // close, so a cancel is posted instead of installing over it.
                            GetUpdater().PostCancel();
                        }
                    }

                    // Set on every path through this handler, including after a cancel has been
                    // posted.
                    Message = Ui.Installing;
                })).Wait();
            };

            return _Updater;
        }

        private Configs Configs { get; set; }

        public MainWindowViewModel()
        {
            ButtonText = Ui.Cancel;
            // The config file name is relative, so it is resolved against the process's current
            // directory.
            Configs = new Configs("UpdateConfig.xml");
            IsAutoConfirm = Configs.AutoConfirm;
        }

        private void ShutDownAndLaunchHost()
        {
            // Starts the host only if no instance from the updater's folder is running, to avoid
            // launching a second copy. An empty HostExe makes Process.Start throw, and
            // StartProcess swallows that, so the app simply exits.
            if (!IsHostRunning())
            {
                StartProcess(HostExe, string.Empty);
            }
            Application.Current.Shutdown();
        }

        private bool IsHostRunning()
        {
            // Only names whose extension is exactly ".exe" are checked. The comparison is
            // case-sensitive, so "Host.EXE" counts as not running.
            if (!string.IsNullOrEmpty(HostExe) && Path.GetExtension(HostExe) == ".exe")
            {
                // The host is looked up next to the updater's own assembly, and only a process
                // started from that exact path counts.
                return IsAlreadyExistProcess(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), HostExe), true);
            }
            return false;
        }

        private void KillHostProcess()
        {
            // Uses the same ".exe" rule and path resolution as IsHostRunning, so both operate on
            // the same file.
            if (!string.IsNullOrEmpty(HostExe) && Path.GetExtension(HostExe) == ".exe")
            {
                KillProcess(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), HostExe));
            }
        }

        #region static

        /// <summary>
        /// Returns the started process, or null when starting fails for any reason; the exception
        /// is discarded.
        /// </summary>
        public static Process StartProcess(string fileName, string args)
        {
            try
            {
                var www = new Process();

                www.StartInfo = new ProcessStartInfo(fileName, args);

                www.Start();

                return www;
            }
            catch (Exception)
            { }
            return null;
        }

        public static bool IsAlreadyExistProcess(string fileFullPath, bool extractSamePath)
        {
            if (string.IsNullOrEmpty(fileFullPath))
                return false;

            // Processes are found by name without the extension; for example, a path ending in
            // Host.exe matches processes named "Host".
            var processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fileFullPath));

            if (processes == null || processes.Length == 0)
                return false;

            // When extractSamePath is false, any process with that name counts. Otherwise the main
            // module path must equal fileFullPath exactly, case included.
            return !extractSamePath || processes.Any(x =>
            {
                try
                {
                    // MainModule can throw, for example when access to the process is denied; such
                    // a process is treated as not matching.
                    return x.MainModule.FileName == fileFullPath;
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        public static void KillProcess(string fileFullPath)
        {
            if (string.IsNullOrEmpty(fileFullPath))
                return;

            string fileName = Path.GetFileNameWithoutExtension(fileFullPath);
            var processes = Process.GetProcessesByName(fileName);

            if (processes == null || processes.Length == 0)
                return;

            // Only the first process whose main module path matches is closed; other instances are
            // left alone.
            var www = processes.FirstOrDefault(x =>
            {
                try
                {
                    return x.MainModule.FileName == fileFullPath;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            if (www == null)
                return;

            // CloseMainWindow only sends a close request and does not wait for the process to
            // exit.
            www.CloseMainWindow();

            // This check runs straight after the request and matches any process of that name, not
            // only the one at this path; if one exists, the selected process is killed.
            if (Process.GetProcessesByName(fileName).Length != 0)
                www.Kill();
        }

        public static void SendEmail(string subject, string content, List<string> toAddress, List<string> ccAddress, string fromAddress, string host, int port, string userName, string pwd, string displayName)
        {
            try
            {
                MailMessage mail = new MailMessage();
                // Null address lists are skipped. A malformed address makes Add throw, which is
                // logged below and rethrown to the caller.
                if (toAddress != null)
                    toAddress.ForEach(x =>
                    {
                        mail.To.Add(x);
                    });

                if (ccAddress != null)
                    ccAddress.ForEach(x =>
                    {
                        mail.CC.Add(x);
                    });

                // The sender's display name is encoded as UTF-8, like the subject and body.
                mail.From = new MailAddress(fromAddress, displayName, System.Text.Encoding.UTF8);
                mail.Subject = subject;
                mail.SubjectEncoding = System.Text.Encoding.UTF8; //这里非常重要，如果你的邮件标题包含中文，这里一定要指定，否则对方收到的就是乱码。
                mail.Body = content;
                mail.BodyEncoding = System.Text.Encoding.UTF8;

                SmtpClient client = new SmtpClient();

                client.Host = host;
                client.Port = port;
                // Host, port and credentials all come from the caller; this method sets no other
                // SmtpClient options.
                client.Credentials = new System.Net.NetworkCredential(userName, pwd);

                client.Send(mail);
            }
            catch (Exception ex)
            {
                Logger.Error("======  send email exception", ex);
                // Rethrown after logging, so the caller can show a failure message and still shut
                // down.
                throw ex;
            }
        }

        #endregion
    }
}
