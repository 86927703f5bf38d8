/*
 * Holds the open strategy's user settings as bindable properties: an instruction input directory,
 * an execute time and a fund ratio. They are persisted in the current user's registry under one
 * subkey. IDataErrorInfo reports a message only for an empty InstructionInputDir.
 * StrategyOpenParamEx adds HundredPercent, a percentage view of Percent kept in step through the
 * object's own PropertyChanged events.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    public class StrategyOpenParam : BindableBase, System.ComponentModel.IDataErrorInfo
    {
        #region member

        private string _InstructionInputDir = string.Empty;
        public string InstructionInputDir
        {
            get { return _InstructionInputDir; }
            set
            {
                if (_InstructionInputDir != value)
                {
                    _InstructionInputDir = value;
                    OnPropertyChanged("InstructionInputDir");
                }
            }
        }

        private DateTime _ExecuteTime = DateTime.MinValue;
        public DateTime ExecuteTime
        {
            get { return _ExecuteTime; }
            set
            {
                if (_ExecuteTime != value)
                {
                    _ExecuteTime = value;
                    OnPropertyChanged("ExecuteTime");
                }
            }
        }

        /// <summary>
        /// A fraction, with 1 meaning the whole; StrategyOpenParamEx exposes it multiplied by 100.
        /// </summary>
        private double _Percent = 1;
        public double Percent
        {
            get { return _Percent; }
            set
            {
                if (_Percent != value)
                {
                    _Percent = value;
                    OnPropertyChanged("Percent");
                }
            }
        }

        #endregion

        #region UI and Param
        private const string regKey = @"Software\WCATSWPF\StrategyOpenClose";
        private static readonly string tbInstFileKey = "tbInstFile";
        private static readonly string spinScanIntervalKey = "spinScanInterval";
        private static readonly string percentKey = "percent";
        /// <summary>
        /// Opens the subkey for writing and creates it when it is absent. The execute time is
        /// stored as HHmmss text under the spinScanInterval value name.
        /// </summary>
        public void SaveUIParam()
        {
            RegistryKey rk = null;
            using (rk = Registry.CurrentUser.OpenSubKey(regKey, true))
            {
                if (rk == null)
                {
                    rk = Registry.CurrentUser.CreateSubKey(regKey);
                }
                rk.SetValue(tbInstFileKey, InstructionInputDir);
                rk.SetValue(spinScanIntervalKey, this.ExecuteTime.ToString("HHmmss"));
                rk.SetValue(percentKey, this.Percent.ToString());
            }
        }
        /// <summary>
        /// Without the subkey, fixed defaults are used: a relative input directory,
        /// DateTime.MinValue and a ratio of 1.0. With the subkey, an execute time that does not
        /// parse as HHmmss is ignored and the previous value stays, and a missing percent value
        /// falls back to 1.0.
        /// </summary>
        public void LoadUIParam()
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(regKey))
            {
                if (rk != null)
                {
                    InstructionInputDir = rk.GetValue(tbInstFileKey).ToString();
                    try
                    {
                        ExecuteTime = DateTime.ParseExact(rk.GetValue(spinScanIntervalKey).ToString(), "HHmmss", CultureInfo.InvariantCulture);
                    }
                    catch (FormatException) { }

                    if (rk.GetValue(percentKey) != null)
                    {
                        Percent = rk.GetValue(percentKey).ToString().ToDouble(-1);
                    }
                    else
                    {
                        Percent = 1.0;
                    }
                }
                else
                {
                    InstructionInputDir = @"StrategyOpenClose\InPut";
                    ExecuteTime = DateTime.MinValue;
                    Percent = 1.0;
                }
            }
        }

        #endregion


        #region IDataErrorInfo
        string System.ComponentModel.IDataErrorInfo.Error
        {
            get { return null; }
        }

        string System.ComponentModel.IDataErrorInfo.this[string columnName]
        {
            get
            {
                CommandManager.InvalidateRequerySuggested(); // 将导致所有 RelayCommand.CanExecute 被调用..
                // 要验证的属性名称。
                return GetValidationError(columnName);
            }
        }

        #endregion

        #region valid

        /// <summary>
        /// Compares the file's extension with ".dbf", ignoring case.
        /// </summary>
        private bool IsDbfFileName(string fileName)
        {
            var dbfString = ".dbf";
            return string.Compare(Path.GetExtension(fileName), dbfString, true) == 0;
        }

        /// <summary>
        /// Only InstructionInputDir is validated; every other column reports no error.
        /// </summary>
        protected virtual string GetValidationError(string columnName)
        {
            if (columnName == "InstructionInputDir")
            {
                if (String.IsNullOrEmpty(InstructionInputDir))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDirectoryWhereTheCSVFileIsLocated");
                }
                return null;
            }
            return null;
        }

        #endregion

    }

    public class StrategyOpenParamEx : StrategyOpenParam
    {
        private double _HundredPercent = 100d;
        public double HundredPercent
        {
            get { return _HundredPercent; }
            set
            {
                if (_HundredPercent != value)
                {
                    _HundredPercent = value;
                    OnPropertyChanged("HundredPercent");
                }
            }
        }

        /// <summary>
        /// Subscribing to its own PropertyChanged event is what keeps HundredPercent and Percent in
        /// step.
        /// </summary>
        public StrategyOpenParamEx()
        {
            this.PropertyChanged += StrategyOpenParamEx_PropertyChanged;
        }

        /// <summary>
        /// Setting either property sets the other. HundredPercent 50 sets Percent to 0.5, whose
        /// change sets HundredPercent to 50 again, and the setter's equality check then raises no
        /// further event. Syncing is skipped only when both values are NaN.
        /// </summary>
        private void StrategyOpenParamEx_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HundredPercent")
            {
                if (!double.IsNaN(this.Percent) || !double.IsNaN(this.HundredPercent))
                {
                    this.Percent = this.HundredPercent / 100;
                }
            }
            else if (e.PropertyName == "Percent")
            {
                if (!double.IsNaN(this.HundredPercent) || !double.IsNaN(this.Percent))
                {
                    this.HundredPercent = this.Percent * 100;
                }
            }
        }
    }
}
