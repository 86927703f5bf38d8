/*
 * Wraps Windows Forms open and save file dialogs, imports a set of stock codes from a CSV file the
 * user picks, exposes a shared command for exporting CSV templates, and starts splash-screen
 * windows. Each dialog helper follows one pattern: configure the dialog, show it modally, and
 * return a bool, with the chosen path in an out or ref parameter. On cancel that parameter is left
 * null or unchanged. ImportOptionalStock builds on OpenCsvFileDialog. The splash methods all go
 * through ShowSplashParam, which can first shut down every open splash, then starts a new
 * container and hands it back through the parameter object.
 */
using System;
using Res = UiStrings;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using WCATSWPF.View.SplashScreen;
using WCATSWPF.View;
using System.ComponentModel;
using System.Windows.Forms;
using WCATSWPF.Helper;


namespace WCATSWPF.Common
{
    public static class DlgHelper
    {
        /// <summary>
        /// Filter string in the Windows Forms "description|pattern" form, suitable as the Filter
        /// argument of OpenFileDialog or SaveFileDialog below.
        /// </summary>
        public const string JsonFilter = "json files|*.json";

        /// <summary>
        /// 读取csv文件商品列表
        /// </summary>
        public static HashSet<string> ImportOptionalStock()
        {
            var optStock = new HashSet<string>();
            bool bOpen = DlgHelper.OpenCsvFileDialog(out string fileName);
            // Cancelling the dialog is not an error: the caller gets an empty set. This differs
            // from the case below, where a chosen file yields no codes and an exception is thrown.
            if (!bOpen)
            {
                return optStock;
            }

            // The using block disposes the reader even if reading a row throws.
            using (var reader = new WCATSCS.Utils.CSVFile.CSVReader(fileName))
            {
                foreach (var line in reader.Lines())
                {
                    // Only the first field of each row is used. Rows with no fields, an empty
                    // first field, or a code that WHelper.IsCommodity rejects are skipped. The
                    // HashSet drops repeats, so a file listing one code on three rows gives a set
                    // of one.
                    if (line == null || line.Length == 0) continue;
                    var stockNo = line[0];
                    if (string.IsNullOrEmpty(stockNo))
                    {
                        continue;
                    }
                    bool isCommodity = WHelper.IsCommodity(stockNo);
                    if (!isCommodity)
                    {
                        continue;
                    }
                    optStock.Add(stockNo);
                }
            }


            // A file was chosen but produced no usable codes, and this is thrown as a failure, so
            // callers must handle an exception here as well as an empty result from cancellation.
            if (optStock.Count == 0)
            {
                throw new Exception("Res_CSVHasNoData_Format");
            }
            return optStock;
        }

        /// <summary>
        /// 打开CSV 文件对话框
        /// </summary>
        /// <param name="fileName">选择的文件名</param>
        /// <returns>是否选择了文件</returns>
        public static bool OpenCsvFileDialog(out string fileName)
        {
            // Out parameters must be assigned on every path, so on cancel the caller receives
            // null.
            fileName = null;
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;

            // Blocks until the user closes the dialog; any result other than OK, such as Cancel,
            // counts as no selection.
            var bResult = openFileDialog.ShowDialog();

            if (bResult != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            fileName = openFileDialog.FileName;
            return true;
        }

        /// <summary>
        /// 打开dbf文件对话框
        /// </summary>
        /// <param name="fileName">打开的文件名</param>
        public static bool TryOpenDBF(ref string fileName)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "dbf Files|*.dbf|All Files (*.*)|*.*";
            // With CheckFileExists off, the user may type the name of a file that does not exist
            // yet and it is still returned.
            openFileDialog.CheckFileExists = false;
            // The incoming fileName only seeds the starting folder. A null, empty or malformed
            // path can make GetFullPath or GetDirectoryName throw, and the empty catch then lets
            // the dialog open in its default folder.
            try
            {
                var folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(fileName));
                if (System.IO.Directory.Exists(folder))
                {
                    openFileDialog.InitialDirectory = folder;
                }
            }
            catch (Exception)
            {
            }
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fileName = openFileDialog.FileName;
                return true;
            }
            // On cancel fileName keeps the value the caller passed in, since it is a ref
            // parameter.
            return false;
        }

        /// <summary>
        /// Save dialog for one CSV file, prefilled with defaultName. OverwritePrompt asks before an
        /// existing file is replaced, CheckPathExists makes the dialog require an existing folder,
        /// and the title is the localized export-information string.
        /// </summary>
        public static bool SaveCsvFileDialog(string defaultName, out string fileName)
        {
            fileName = null;
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "*.csv";
            saveFileDialog.AddExtension = true;
            saveFileDialog.Filter = "csv files|*.csv";
            saveFileDialog.FileName = defaultName;
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.Title = ResourcesHelper.GetResource(nameof(Res.Res_ExportInformation));
            var bResult = saveFileDialog.ShowDialog();

            if (bResult != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            fileName = saveFileDialog.FileName;
            return true;
        }


        /// <summary>
        /// 打开选择文件对话框窗口
        /// </summary>
        /// <param name="Filter"> Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*"</param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool OpenFileDialog(string Filter, out string fileName)
        {
            fileName = null;
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Filter;
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;

            var bResult = openFileDialog.ShowDialog();

            if (bResult != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            fileName = openFileDialog.FileName;
            return true;
        }


        /// <summary>
        /// 打开选择文件对话框窗口
        /// </summary>
        /// <param name="Filter"> Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*"</param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool SaveFileDialog(string Filter, out string fileName, string DefaultExt = null, string defaultName = null)
        {
            fileName = null;
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = DefaultExt;
            saveFileDialog.AddExtension = true;
            saveFileDialog.Filter = Filter;
            saveFileDialog.FileName = defaultName;
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.Title = ResourcesHelper.GetResource(nameof(Res.Res_Export));
            var bResult = saveFileDialog.ShowDialog();

            if (bResult != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            fileName = saveFileDialog.FileName;
            return true;
        }


        static ICommand _ExportCsvTemplateCommand;
        /// <summary>
        /// Created lazily by ??= on first access, then shared by every binding. The parameter must
        /// be a Type[]; a wrong type makes the cast throw, and that, like any failure in
        /// Helpers.ExportCsvTemplate, is shown in a message box instead of propagating. CanExecute
        /// always returns true.
        /// </summary>
        public static ICommand ExportCsvTemplateCommand => _ExportCsvTemplateCommand ??= new RelayCommand(
           param =>
           {
               try
               {
                   Helpers.ExportCsvTemplate((Type[])param);
               }
               catch (Exception ex)
               {
                   MessageBoxUtils.WPFMessageBox.Show(ex.Message);
               }
           },
           param => true);


        /// <summary>
        /// 显示SplashParam
        /// </summary>
        public static SplashScreenParam ShowSplashParam(this SplashScreenParam param, bool isCloseAll = false)
        {
            // Closing every existing splash first leaves only the new one open; passing false lets
            // splashes stack.
            if (isCloseAll)
            {
                SplashScreenContainer.ShutdownAll();
            }
            var container = new SplashScreenContainer(param);
            // The container is stored on the parameter so a caller holding the returned param can
            // reach the running splash later; the same param object is returned.
            param.Container = container;
            container.Start();
            return param;
        }

        /// <summary>
        /// 显示 SplashScreenWindow 窗体
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="autoCloseMilliseconds"></param>
        /// <param name="isCloseAll"></param>
        public static SplashScreenParam ShowSplash(object msg = null, int? autoCloseMilliseconds = null, bool isCloseAll = true, bool isDoubleClose = true, MessageBoxImage? messageBoxImage = null)
        {
            // Defaults isCloseAll to true, so a plain ShowSplash replaces any splash already on
            // screen.
            return ShowSplashParam(new SplashScreenParam()
            {
                AutoCloseMilliseconds = autoCloseMilliseconds,
                Message = msg,
                IsDoubleClose = isDoubleClose,
                MessageBoxImage = messageBoxImage
            }, isCloseAll);
        }

        /// <summary>
        /// 显示 忙碌的前端
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="autoCloseMilliseconds"></param>
        /// <param name="isCloseAll"></param>
        public static SplashScreenParam ShowSplashBusy(object msg = null, int? autoCloseMilliseconds = null, bool isCloseAll = true, bool isDoubleClose = true, MessageBoxImage? messageBoxImage = null)
        {
            // Differs from ShowSplash only in building a SplashScreenBusyParam, which carries the
            // same settings.
            return ShowSplashParam(new SplashScreenBusyParam()
            {
                AutoCloseMilliseconds = autoCloseMilliseconds,
                Message = msg,
                IsDoubleClose = isDoubleClose,
                MessageBoxImage = messageBoxImage
            }, isCloseAll);
        }


        /// <summary>
        /// 显示  SplashScreenWindow 超时关闭
        /// </summary>
        public static SplashScreenParam ShowSplashTimeOut(this string msg, int? autoCloseMilliseconds = 1500, bool isCloseAll = true, bool isDoubleClose = true, MessageBoxImage? messageBoxImage = null)
        {
            // Extension on string. For example, "Saved".ShowSplashTimeOut() shows that text and
            // asks for auto-close after 1500 ms, with the same close-all and double-close defaults
            // as ShowSplash.
            return ShowSplash(msg, autoCloseMilliseconds, isCloseAll, isDoubleClose, messageBoxImage);
        }

        /// <summary>
        /// 显示 SplashScreenWindow 超时关闭 显示错误
        /// </summary>
        public static SplashScreenParam ShowSplashErrorTimeOut(this string msg, int? autoCloseMilliseconds = 1500, bool isCloseAll = true, bool isDoubleClose = true)
        {
            // Same as ShowSplashTimeOut with the image fixed to MessageBoxImage.Error, so callers
            // cannot pass another image.
            return ShowSplashTimeOut(msg, autoCloseMilliseconds, isCloseAll, isDoubleClose, MessageBoxImage.Error);
        }
    }
}
