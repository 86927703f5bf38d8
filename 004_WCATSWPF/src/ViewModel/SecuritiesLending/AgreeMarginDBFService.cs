/*
 * Runs one shared, timed DBF export and tracks, per CreditDBFType, whether that type is exporting,
 * using a concurrent dictionary of flags. SetParamCommand either stops the Base export or opens a
 * parameter dialog whose confirm calls Start. Start reloads the UI parameters and, when nothing is
 * running, copies the template DBF over the target file. It then sets the type's flag and creates
 * and starts the writer only for the first running type. Stop clears a flag on a worker thread and
 * stops the writer once no flag is true, and both methods call Raise to refresh the button text,
 * tooltip and CanModify bindings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using static WCATSWPF.Common.Helpers;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ClientTrade;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMarginDBFService : BindableBase
    {
        /// <summary>
        /// The constructor is private, so Singleton is the only way to get an instance.
        /// </summary>
        private AgreeMarginDBFService()
        {
        }

        private static AgreeMarginDBFService _singleton;

        /// <summary>
        /// singleton
        /// </summary>
        public static AgreeMarginDBFService Singleton
        {
            get
            {
                // The outer check skips the lock once the instance exists, and the inner check
                // stops two threads that both saw null from each creating an instance.
                if (_singleton == null)
                {
                    lock (SyncObject)
                    {
                        if (_singleton == null)
                            _singleton = new AgreeMarginDBFService();
                    }
                }
                return _singleton;
            }
        }

        public static string Idel => "Res_ExportDBF";

        public static string StopDBF => "Res_StopOutputDBF";

        /// <summary>
        /// The Base flag alone decides the key shown, so the same command toggles between starting
        /// and stopping; flags of other types do not change it.
        /// </summary>
        public string BaseButtonContent =>
            DBFItems.Any(p => p.Key == CreditDBFType.Base && p.Value) ? StopDBF : Idel;

        /// <summary>
        /// Enumerating a ConcurrentDictionary does not throw if another thread writes to it during
        /// the enumeration, so these LINQ reads need no lock.
        /// </summary>
        private IEnumerable<KeyValuePair<CreditDBFType, bool>> DBFItems => _dic;

        private void RaiseBaseButtonContentChanged()
        {
            OnPropertyChanged(nameof(BaseButtonContent));
        }

        private bool _IsSetParamCommand = true;

        private bool IsSetParamCommand
        {
            get => _IsSetParamCommand;
            // The requery is queued on the UI dispatcher, so the setter can be called from any
            // thread and still makes WPF re-evaluate CanExecute.
            set
            {
                _IsSetParamCommand = value;
                Application.Current.Dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
            }
        }

        private ICommand _SetParamCommand;

        public ICommand SetParamCommand
        {
            get
            {
                if (_SetParamCommand == null)
                {
                    // The command is built once on first access and reused afterwards.
                    _SetParamCommand = new RelayCommand(param =>
                    {
                        // Stop's task is not awaited here; the command is disabled and re-enabled
                        // through IsSetParamCommand while Stop runs.
                        if (BaseButtonContent == StopDBF)
                        {
                            Stop(CreditDBFType.Base);
                        }
                        else
                        {
                            var vm = new AgreeMaginDBFScanParamSettingViewModel();
                            vm.ConfirmText = "Res_Running";
                            for (int index = 0; index < 7; index++)
                                vm.ShowRows[index] = false;
                            vm.ShowRows[10] = false;
                            // When IsZh is true the window is 800 wide, otherwise 900.
                            var window = new DefaultWindow
                            {
                                Title = "Res_ParametersSetting",
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = LocalizationHelper.Singleton.IsZh ? 800 : 900,
                                Height = 190,
                                Content = vm
                            };
                            vm.RequestClose += (a, b) =>
                            {
                                window.Close();
                            };
                            window.Closing += (sender, args) =>
                            {
                            };

                            // Exceptions thrown by Start, such as from the extension check or a
                            // missing template, are shown in a message box.
                            vm.ConfirmEvent += (o, e) =>
                            {
                                try
                                {
                                    Start(CreditDBFType.Base);
                                }
                                catch (Exception exception)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(
                                        $"{exception.Message}",
                                        $"{"Res_Remind".GetResource()}",
                                        true);
                                }
                            };
                            // ShowDialog blocks until the dialog is closed, for example through
                            // RequestClose.
                            window.ShowDialog();
                        }
                    }, obj => { return IsCreditInfoEnable && IsSetParamCommand; });
                }
                return _SetParamCommand;
            }
        }

        /// <summary>
        /// One writer serves every running type; it is null whenever no export is running.
        /// </summary>
        private AgreeMarginCompactTimeDBFWriter AgreeMarginCompactWriter { get; set; }
        /// <summary>
        /// A true value means that type is currently exporting.
        /// </summary>
        private readonly ConcurrentDictionary<CreditDBFType, bool> _dic = new ConcurrentDictionary<CreditDBFType, bool>();


        public void Start(CreditDBFType creditDbfType)
        {
            // Parameters are reloaded on each start, so the file path and interval reflect the
            // current settings.
            Param.LoadUIParam(false);
            // The template is copied over the target file before any flag is set, so a wrong
            // extension or a missing template throws here and leaves the running state unchanged.
            // While an export is running the shared writer has the file open, so it is not copied.
            lock (_dic)
            {
                if (IsDbfEmpty)
                    CopyDbf();
            }
            try
            {
                lock (_dic)
                {
                    // When another type is already running, the writer already exists, so the new
                    // type only sets its flag and returns without creating a second writer.
                    if (DBFItems.Count(p => p.Value) > 0)
                    {
                        _dic[creditDbfType] = true;
                        return;
                    }
                    _dic[creditDbfType] = true;
                    // The file and interval are fixed when the first type starts; later starts
                    // that join the running export do not pass new values to the writer.
                    AgreeMarginCompactWriter = new AgreeMarginCompactTimeDBFWriter();
                    AgreeMarginCompactWriter.StartTimeWrite(Param.AgreeMarginCompactFile, Param.AgreeMarginInterval);
                }
            }
            finally
            {
                // Raise runs even if StartTimeWrite throws, so the bindings show the flag that was
                // already set.
                Raise();
            }
        }

        private string dbfExtension = ".dbf";

        private void CopyDbf()
        {
            // The comparison ignores case: "out.DBF" passes, while "out.csv" throws before
            // anything is copied.
            if (string.Compare(Path.GetExtension(Param.AgreeMarginCompactFile), dbfExtension, StringComparison.OrdinalIgnoreCase) != 0)
                throw new Exception($"{"Res_FileOfMarginTradeAndShortSellTradeMustBeDBFFile".GetResource()}");
            if (!File.Exists(Helpers.PathService.AgreeMarginCompactDBFFileName))
                throw new Exception(
                    $"{"Res_PathDoesNotExist".GetResource(WordsType.VoiceKey)}{Helpers.PathService.AgreeMarginCompactDBFFileName}");
            // The target directory is created before the copy.
            WHelper.EnsureDirectoryThrowException(Param.AgreeMarginCompactFile);
            // The copy overwrites an existing target file, so a start with no export running begins
            // from the template.
            File.Copy(Helpers.PathService.AgreeMarginCompactDBFFileName, Param.AgreeMarginCompactFile, true);
        }

        private AgreeMarginScanParam _Param = new AgreeMarginScanParam();

        public AgreeMarginScanParam Param
        {
            get => _Param;
            set
            {
                // A notification is raised only when a different instance is assigned, not when
                // fields of the current one change.
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        /// <summary>
        /// Together with IsSetParamCommand, this privilege check decides whether SetParamCommand
        /// can execute.
        /// </summary>
        public bool IsCreditInfoEnable =>
            FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_CREDITINFOOUTPUT);


        public async Task Stop(CreditDBFType obj)
        {
            try
            {
                // This disables the command until the finally block, so a second stop or start
                // cannot be issued while the flag is being cleared.
                IsSetParamCommand = false;
                await Task.Run(() =>
                {
                    lock (_dic)
                    {
                        _dic[obj] = false;
                        // The writer is stopped only when no flag is left true. For example, with
                        // Base and one other type running, stopping Base leaves the writer running
                        // for the other type.
                        if (_dic.Values.Count(p => p) == 0 && IsDbfEmpty && AgreeMarginCompactWriter != null)
                        {
                            AgreeMarginCompactWriter.Stop();
                            AgreeMarginCompactWriter = null;
                        }

                        // Raise runs inside the lock on the worker thread, after the flag and the
                        // writer are updated.
                        Raise();
                    }
                });
            }
            catch
            {
                //no op
            }
            finally
            {
                // This runs after the background work finishes and re-enables the command.
                IsSetParamCommand = true;
            }
        }

        /// <summary>
        /// This is also true before any start, when the dictionary has no entries.
        /// </summary>
        private bool IsDbfEmpty => DBFItems.Count(p => p.Value) == 0;

        private void Raise()
        {
            RaiseToolTipChanged();
            RaiseCanModifyChanged();
            RaiseBaseButtonContentChanged();
        }

        /// <summary>
        /// When nothing is running the tooltip is null; otherwise it joins the localized
        /// description of each running type with commas and appends the localized notice text.
        /// </summary>
        public string ToolTip => IsDbfEmpty
            ? null
            : $"{string.Join(@",",DBFItems.Where(p=>p.Value).Select(p=> $"{Helpers.GetCustomAttributeDescription(p.Key).GetResource()}"))} {"Res_WritingUnableToModify".GetResource()}";

        private void RaiseToolTipChanged()
        {
            OnPropertyChanged(nameof(ToolTip));
        }
        private static readonly object SyncObject = new object();

        /// <summary>
        /// This is the same condition as IsDbfEmpty, so settings can be changed only while no type
        /// is exporting.
        /// </summary>
        public bool CanModify => _dic.Values.Count(p => p) == 0;

        private void RaiseCanModifyChanged()
        {
            OnPropertyChanged(nameof(CanModify));
        }
    }
}
