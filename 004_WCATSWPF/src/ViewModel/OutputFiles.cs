/*
 * Holds the application-wide set of output files: order extra-info files and cancel/reject files
 * in several variants. It also provides two static commands that act on whichever OutputFile the
 * view passes as the command parameter. The singleton is built lazily with double-checked locking.
 * Its constructor gives each entry a display name, template file, default relative path and
 * configuration key. OpenDBFCommand lets the user pick a file and stores the path relative to the
 * current directory; ClearCommand asks for confirmation and overwrites the file with its template.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using static MessageBoxUtils.WPFMessageBox;
using CONST = WCATSWPF.Const;

namespace WCATSWPF.ViewModel
{
    public class OutputFiles
    {

        #region 单例

        /// <summary>
        /// Lock object used only for creating the singleton.
        /// </summary>
        private static readonly object SyncObject = new object();
        static OutputFiles _singleton;

        public static OutputFiles Singleton
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both saw null from building two instances.
                if (_singleton == null)
                {
                    lock (SyncObject)
                    {
                        if (_singleton == null)
                        {
                            _singleton = new OutputFiles();
                        }
                    }
                }
                return _singleton;
            }
        }
        #endregion

        private OutputFiles()
        {
            OrderUpdatesExtInfo = new OutputFileByConfiguration("订单附加文件", "scan_order\\empty_files\\order_updates_ExtInfo.dbf", "scan_order\\order_updates_ExtInfo.dbf", "DBFOrderExtInfoOutputFile");
            // The Configuration variant reuses the name and template of the entry above. It
            // differs only in its default path under DBFExport and its configuration key.
            OrderUpdatesExtInfoConfiguration = new OutputFileByConfiguration(OrderUpdatesExtInfo.Name, OrderUpdatesExtInfo.EmptyFileName, @"DBFExport\order_updates_ExtInfo.dbf", "OrderExtInfoOutputFile");
            CSVOrderUpdatesExtInfo = new OutputFileByConfiguration("订单附加文件", "CSVClientTrade\\empty_files\\order_updates_ExtInfo.dbf", "CSVClientTrade\\order_updates_ExtInfo.dbf", "CSVOrderExtInfoOutputFile");
            // Shares the scan_order template with the first entry but defaults to a path under
            // newscan_order.
            DBFPlusOrderUpdatesExtInfo = new OutputFileByConfiguration("订单附加文件", "scan_order\\empty_files\\order_updates_ExtInfo.dbf", "newscan_order\\order_updates_ExtInfo.dbf", "DBFPlusOrderExtInfoOutputFile");

            CancelRejectInfo = new OutputFileByConfiguration("撤单拒单文件", "scan_order\\empty_files\\cancelreject.dbf", "scan_order\\cancelreject.dbf", "DBFCancelRecjetOutputFile");
            // Same pattern as the order entries: the name and template are reused, and the path
            // and key differ.
            CancelRejectInfoConfiguration = new OutputFileByConfiguration(CancelRejectInfo.Name, CancelRejectInfo.EmptyFileName, @"DBFExport\cancelreject.dbf", "CancelRecjetOutputFile");
            CSVCancelRejectInfo = new OutputFileByConfiguration("撤单拒单文件", "CSVClientTrade\\empty_files\\cancelreject.dbf", "CSVClientTrade\\cancelreject.dbf", "CSVCancelRecjetOutputFile");
            DBFPlusCancelRejectInfo = new OutputFileByConfiguration("撤单拒单文件", "scan_order\\empty_files\\cancelreject.dbf", "newscan_order\\cancelreject.dbf", "DBFPlusCancelRecjetOutputFile");
        }

        #region 命令处理



        /// <summary>
        /// The commands are static, so every view binding them shares one instance, built on the
        /// first get.
        /// </summary>
        static ICommand _OpenDBFCommand;
        static ICommand _ClearCommand;

        public static ICommand OpenDBFCommand
        {
            get
            {
                if (_OpenDBFCommand == null)
                {
                    _OpenDBFCommand = new RelayCommand(
                        (param) =>
                        {
                            // Any parameter that is not an OutputFile makes the command do
                            // nothing.
                            var o = param as OutputFile;
                            if (o == null)
                            {
                                return;
                            }
                            try
                            {
                                var filename = o.FileName;
                                // TryOpenDBF receives the current path by reference. FileName
                                // changes only when it returns true with the chosen path.
                                if (DlgHelper.TryOpenDBF(ref filename))
                                {
                                    // Stored relative to the current directory, so the saved
                                    // setting points to the same file when the application runs
                                    // from another install location.
                                    filename = PathHelper.DirectoryRelativeFileTo(Directory.GetCurrentDirectory(), filename);
                                    o.FileName = filename;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Errors are shown to the user instead of escaping the command.
                                ShowError(ex);
                            }
                        },
                        (param) =>
                        {
                            // Always executable; an invalid parameter is handled inside the
                            // command itself.
                            return true;
                        }
                        );
                }
                return _OpenDBFCommand;
            }
        }

        public static ICommand ClearCommand
        {
            get
            {
                if (_ClearCommand == null)
                {
                    _ClearCommand = new RelayCommand(
                        (param) =>
                        {
                            var o = param as OutputFile;
                            if (o == null)
                            {
                                return;
                            }
                            try
                            {
                                // Copy failures are already reported inside ResetFile, so this
                                // catch only sees errors from the dialog or the log call.
                                o.ResetFileDlg();
                            }
                            catch (Exception ex)
                            {
                                ShowError(ex);
                            }
                        },
                        (param) =>
                        {
                            return true;
                        }
                        );
                }
                return _ClearCommand;
            }
        }
        #endregion


        #region 属性

        /// <summary>
        /// Private setters: only the constructor assigns these entries.
        /// </summary>
        public OutputFileByConfiguration OrderUpdatesExtInfo { get; private set; }//接口expand file
        public OutputFileByConfiguration OrderUpdatesExtInfoConfiguration { get; private set; }//接口expand file

        public OutputFileByConfiguration CSVOrderUpdatesExtInfo { get; private set; }
        public OutputFileByConfiguration DBFPlusOrderUpdatesExtInfo { get; private set; }
        public OutputFileByConfiguration CancelRejectInfo { get; private set; }//接口cancelreject file
        public OutputFileByConfiguration CancelRejectInfoConfiguration { get; private set; }//接口cancelreject file
        public OutputFileByConfiguration CSVCancelRejectInfo { get; private set; }
        public OutputFileByConfiguration DBFPlusCancelRejectInfo { get; private set; }
        #endregion
    }
}
