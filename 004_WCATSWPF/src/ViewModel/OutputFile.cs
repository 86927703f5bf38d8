/*
 * Models a user-chosen output file path that can be created or wiped from a template empty file.
 * For the FileName column, the IDataErrorInfo indexer runs the extension check and returns the
 * message of any exception as the validation error. ResetFile overwrites an existing file with the
 * template, PrepareFiles creates a missing one from it, and Reset restores the default path. One
 * subclass loads and saves the path through a registry key, the other through application
 * configuration, and both fall back to DefaultFileName.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using static MessageBoxUtils.WPFMessageBox;
using CONST = WCATSWPF.Const;
using ResString = System.UiKey;

namespace WCATSWPF.ViewModel
{
    public class OutputFile : ViewModelBase, IDataErrorInfo
    {
        protected string _FileName;

        public OutputFile(string name, string emptyFileName, string defaultFileName, string registryKey)
        {
            Name = name;
            EmptyFileName = emptyFileName;
            this.DefaultFileName = defaultFileName;
            this.Key = registryKey;
        }

        #region 属性

        public string Name { get; }
        public string Key { get; }
        public string EmptyFileName { get; }
        public string DefaultFileName { get; }
        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged("FileName");
                }
            }
        }
        string IDataErrorInfo.Error { get; } = null;

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Each validation request makes WPF re-query CanExecute on its commands, so
                // buttons follow the current validity of the path.
                CommandManager.InvalidateRequerySuggested();
                try
                {
                    Check(columnName);
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
                return null;
            }
        }

        /// <summary>
        /// Check reports an invalid value by throwing. It tests only the FileName column; overrides
        /// can add others.
        /// </summary>
        protected virtual void Check(string columnName)
        {
            if (columnName == "FileName")
            {
                CheckExtension();
            }
        }

        public void CheckExtension()
        {
            // The extension of DefaultFileName is the reference, for example ".dbf" for
            // "scan_order\\cancelreject.dbf".
            PathHelper.CheckExtension(this.FileName, Path.GetExtension(this.DefaultFileName));
        }

        #endregion

        public void ResetFileDlg()
        {
            // Clearing happens only when the dialog result is Yes.
            if (Show($"确认要清空{this.Name}?",
                ResourcesHelper.GetResource(ResString.Res_Remind),
                MessageBoxButton.YesNo,
                isAutoCloseAfterConfigTime: true) == MessageBoxResult.Yes)
            {
                WHelper.AppendEventLog(CONST.LogLevel.Debug, "clear file {0}", FileName);
                ResetFile();
            }
        }

        public bool ResetFile()
        {
            try
            {
                string filename = FileName;
                // A file that does not exist is left alone and still counts as success (true);
                // only a failed copy returns false, after an error box.
                if (System.IO.File.Exists(filename))
                {
                    System.IO.File.Copy(EmptyFileName, filename, true);
                    WHelper.AppendEventLog(CONST.LogLevel.Debug, "order update file {0} cleared", filename);
                }
                return true;
            }
            catch (Exception ex)
            {
                Show(string.Format(ResourcesHelper.GetResource(ResString.Res_FailedToEmptyOrderFlowFile, WordsType.Word) + "{0}", ex.Message), ResourcesHelper.GetResource(ResString.Res_Remind), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }

        public void Reset()
        {
            FileName = DefaultFileName;
        }

        public void PrepareFiles()
        {
            // Runs only when the file is missing. The directory is created first, then the
            // template is copied. There is no catch here, so copy errors reach the caller.
            if (!File.Exists(FileName))
            {
                WHelper.EnsureDirectory(FileName);
                File.Copy(EmptyFileName, FileName, true);
            }
        }
    }


    public class OutputFileByRegistry : OutputFile
    {
        public OutputFileByRegistry(string name, string emptyFileName, string defaultFileName, string registryKey) : base(name, emptyFileName, defaultFileName, registryKey)
        {
        }

        public void Load(RegistryKey key)
        {
            // A null key or a missing value both yield DefaultFileName.
            FileName = key?.GetValue(Key)?.ToString() ?? DefaultFileName;
        }

        public void Save(RegistryKey key)
        {
            // The key must be non-null, because SetValue is called on it directly.
            key.SetValue(Key, FileName);
        }
    }

    public class OutputFileByConfiguration : OutputFile
    {
        public OutputFileByConfiguration(string name, string emptyFileName, string defaultFileName, string registryKey) : base(name, emptyFileName, defaultFileName, registryKey)
        {
        }

        public void Load()
        {
            string fileName = WHelper.GetConfigByKey(Key);
            // A missing or empty configuration entry falls back to DefaultFileName.
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = DefaultFileName;
            }
            FileName = fileName;
        }

        public void Save()
        {
            WHelper.ModifyConfiguration(Key, FileName);
        }
    }
}
