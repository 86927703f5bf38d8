/*
 * Holds the three auto-scan repayment settings (instruction directory, scan interval and result
 * file) as bindable properties. It loads them from the key/value store exposed by WHelper and
 * writes them back, and it validates two of them for WPF bindings. LoadUIParam reads each key and
 * falls back to a built-in default when the key is absent. SaveParamConfig writes all three values
 * back under the same keys. Validation runs through IDataErrorInfo, and each check also asks WPF
 * to re-evaluate command CanExecute state.
 */
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using WCATSWPF.Helper;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AutoScanRepaymentParam : BaseViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Config keys shared by LoadUIParam and SaveParamConfig; a value saved under one of them
        /// is read back under the same key on the next load.
        /// </summary>
        static readonly string instCSVRepaymentFileKey = "instCSVRepaymentFile";
        static readonly string spinScanIntervalCSVKey = "spinScanPaymentIntervalCSV";
        static readonly string paymentResultCSVFileKey = "paymentResultCSVFile";

        string _InstructionFileDir = string.Empty;
        public string InstructionFileDir
        {
            get
            {
                return _InstructionFileDir;
            }
            set
            {
                if (_InstructionFileDir != value)
                {
                    _InstructionFileDir = value;
                    OnPropertyChanged(nameof(InstructionFileDir));
                }
            }
        }

        /// <summary>
        /// Relative defaults used only when the config lacks the key; file APIs resolve them
        /// against the process working directory.
        /// </summary>
        readonly string _DefaultInstructionInput = @"CSVPaymentAutoScan\InPut";
        readonly string _DefaultResultFile = @"CSVPaymentAutoScan\payment_result_file.dbf";

        /// <summary>
        /// The initial 500 also serves as the fallback in LoadUIParam, which parses its string form
        /// when the key is missing.
        /// </summary>
        private long _InstructionScanInterval = 500;
        public long InstructionScanInterval
        {
            get
            {
                return _InstructionScanInterval;
            }
            set
            {
                if (_InstructionScanInterval != value)
                {
                    _InstructionScanInterval = value;
                    OnPropertyChanged(nameof(InstructionScanInterval));
                }
            }
        }

        private string _ProcessingResultFile = string.Empty;
        public string ProcessingResultFile
        {
            get
            {
                return _ProcessingResultFile;
            }
            set
            {
                if (_ProcessingResultFile != value)
                {
                    _ProcessingResultFile = value;
                    OnPropertyChanged(nameof(ProcessingResultFile));
                }
            }
        }

        public void LoadUIParam()
        {
            var dict = WHelper.GetConfigCollection();

            this.InstructionFileDir = dict.ContainsKey(instCSVRepaymentFileKey) ? dict[instCSVRepaymentFileKey] : this._DefaultInstructionInput;
            // long.Parse throws if the stored text is not a valid long, e.g. "5s". When there is
            // no stored key the current value is round-tripped, so 500 stays 500 on a fresh
            // instance.
            this.InstructionScanInterval = long.Parse(dict.ContainsKey(spinScanIntervalCSVKey) ? dict[spinScanIntervalCSVKey] : this._InstructionScanInterval.ToString());
            this.ProcessingResultFile = dict.ContainsKey(paymentResultCSVFileKey) ? dict[paymentResultCSVFileKey] : this._DefaultResultFile;
        }

        /// <summary>
        /// Delegates to SaveParamConfig, so both entry points persist the same three values.
        /// </summary>
        public void SaveUIParam()
        {
            this.SaveParamConfig();
        }

        public void SaveParamConfig()
        {
            // All three values are written together, and the interval is stored as its decimal
            // string, which is the form LoadUIParam parses.
            var dict = new Dictionary<string, string>()
            {
                {instCSVRepaymentFileKey, this.InstructionFileDir},
                {spinScanIntervalCSVKey, this.InstructionScanInterval.ToString()},
                {paymentResultCSVFileKey, this.ProcessingResultFile},
            };

            WHelper.ModifyConfiguration(dict);
        }

        /// <summary>
        /// A null object-level error means only the per-property messages from the indexer are
        /// reported.
        /// </summary>
        string IDataErrorInfo.Error => null;

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Bindings call this indexer on validation, so requerying here makes WPF
                // re-evaluate every command's CanExecute after each check.
                CommandManager.InvalidateRequerySuggested();
                return this.GetValidationError(columnName);
            }
        }

        /// <summary>
        /// Returns a localized message for an invalid property, or null when it is valid.
        /// InstructionScanInterval and any other column are never flagged. The directory is checked
        /// only for being non-empty, not for existing.
        /// </summary>
        protected virtual string GetValidationError(string columnName)
        {
            if (columnName == nameof(this.InstructionFileDir))
            {
                if (string.IsNullOrEmpty(this.InstructionFileDir))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDirectoryWhereTheCSVFileIsLocated");
                }
                return null;
            }
            else if (columnName == nameof(this.ProcessingResultFile))
            {
                if (!IsDbfFileName(this.ProcessingResultFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                return null;
            }

            return null;
        }

        private bool IsDbfFileName(string fileName)
        {
            string extName = ".dbf";
            // Case-insensitive comparison of the extension including its dot, so "out.DBF" passes
            // while "out.dbf.bak" (extension ".bak") and a name with no extension fail.
            return string.Compare(Path.GetExtension(fileName), extName, true) == 0;
        }
    }
}
