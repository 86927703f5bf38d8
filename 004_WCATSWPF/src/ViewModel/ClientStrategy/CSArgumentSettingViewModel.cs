/*
 * Holds a client strategy's editable argument list and validates it before handing it back.
 * CSArgument pairs a name and a string value with a declared type, and checks numeric types by
 * parsing. CSArgumentSettingViewModel works on copies of the passed arguments. Confirm validates
 * every copy and raises SetArgsEvent with them, Reset copies the original values back by position,
 * and Cancel closes, raising ExitEvent first when this is the initial setting rather than a later
 * edit.
 */
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.ClientStrategy
{
    /// <summary>
    /// 参数项
    /// </summary>
    public class CSArgument : BindableBase
    {
        #region Var
        /// <summary>
        /// Type tags that CheckValueValide compares with ValueType; the comparison is exact and
        /// case-sensitive.
        /// </summary>
        public static readonly string _ValueType_Integer = "int";
        public static readonly string _ValueType_Float = "float";
        public static readonly string _ValueType_String = "string";
        public static readonly string _ValueType_List = "list";

        private string _Name = string.Empty;
        private string _Value = string.Empty;
        /// <summary>
        /// Stays null until the constructor sets it; a null or unrecognised type passes validation.
        /// </summary>
        private string _ValueType;

        /// <summary>
        /// 	FocusManager机构
        /// </summary>
        public FocusManagerLogicBox FocusLogicBox { get; set; }
        #endregion

        #region Interface
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name == value)
                    return;

                _Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                if (_Value == value)
                    return;

                _Value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
        /// <summary>
        /// 值类型(int,float,string,list)
        /// </summary>
        public string ValueType
        {
            get
            {
                return _ValueType;
            }
            set
            {
                if (_ValueType == value)
                    return;
                _ValueType = value;
                OnPropertyChanged(nameof(ValueType));
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Values go through the setters and nothing is checked here; validation happens only when
        /// CheckValueValide is called.
        /// </summary>
        public CSArgument(string name, string valueType, string value)
        {
            Name = name;
            ValueType = valueType;
            Value = value;
        }
        #endregion

        #region Function
        /// <summary>
        /// Returns false only for an int or float argument whose value is empty or fails IsInt or
        /// IsDouble; string, list and any other type, null included, pass. Example: ValueType "int"
        /// with Value "" fails before any parsing is tried.
        /// </summary>
        public bool CheckValueValide()
        {
            if(ValueType == _ValueType_Float)
            {
                if (string.IsNullOrEmpty(Value) || !Value.IsDouble())
                    return false;
                else
                    return true;
            }
            else if(ValueType == _ValueType_Integer)
            {
                if (string.IsNullOrEmpty(Value) || !Value.IsInt())
                    return false;
                else
                    return true;
            }
            else if(ValueType == _ValueType_String)
            {
                return true;
            }
            else if(ValueType == _ValueType_List)
            {
                return true;
            }
            return true;
        }
        #endregion
    }

    public class CSArgumentSettingViewModel : CloseableViewModel
    {
        public string StrategyFileName { get; set; }

        /// <summary>
        /// Holds the caller's list itself rather than a copy; Reset reads its values, so changes
        /// the caller makes to those objects show up on the next reset.
        /// </summary>
        private List<CSArgument> OrginArgs { get; set; }

        /// <summary>
        /// 参数项列表
        /// </summary>
        public List<CSArgument> Args { get; private set; } = new List<CSArgument>();

        public event Action<List<CSArgument>> SetArgsEvent;
        public event EventHandler ExitEvent;

        ICommand _ConfirmCommand;
        ICommand _ResetCommand;
        ICommand _CancelCommand;

        /// <summary>
        /// 是否初次设置参数，区别于修改参数
        /// </summary>
        public bool IsInitSetting { get; private set; } = true;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                    _ConfirmCommand = new RelayCommand((o) =>
                    {
                        // Validation stops at the first invalid argument and shows one message
                        // naming it; in that case nothing is raised and the dialog stays open.
                        if (!CheckArgs())
                            return;

                        // Subscribers receive the edited copies in Args, not the caller's original
                        // objects.
                        SetArgsEvent?.Invoke(Args);
                        CloseCommand.Execute(null);
                    });
                return _ConfirmCommand;
            }
        }

        public ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                    _ResetCommand = new RelayCommand((param) =>
                    {
                        if (OrginArgs == null || Args == null)
                            return;

                        // Pairs entries by index, which works because the constructor built Args
                        // from the same list in the same order.
                        for(int i=0;i<OrginArgs.Count;i++)
                        {
                            Args[i].Value = OrginArgs[i].Value;
                        }
                    });
                return _ResetCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                    _CancelCommand = new RelayCommand((param) =>
                    {
                        // ExitEvent is raised only when this is the initial setting; when existing
                        // arguments are being edited, Cancel just closes.
                        if (IsInitSetting)
                            ExitEvent?.Invoke(this, new EventArgs());
                        CloseCommand.Execute(null);
                    });
                return _CancelCommand;
            }
        }

        public CSArgumentSettingViewModel(string strategyFileName, List<CSArgument> args, bool isInitSetting = true)
        {
            StrategyFileName = strategyFileName;
            OrginArgs = args;
            IsInitSetting = isInitSetting;
            // Each argument is copied, so editing in the dialog leaves the caller's objects
            // unchanged; a null args makes Select throw.
            Args.AddRange(args.Select(x => new CSArgument(x.Name, x.ValueType, x.Value)));
        }

        private bool CheckArgs()
        {
            // Finds the first argument that fails its type check; CheckArgs reports only that one
            // even if others are also invalid.
            var checkValideArg = Args.FirstOrDefault(x => !x.CheckValueValide());
            if (checkValideArg != null)
            {
                WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Parameters", WordsType.LOWERCASE)}{checkValideArg.Name}{ResourcesHelper.GetResource("Res_TheFormatOfIsIncorrectPleaseReEnter", WordsType.FIRSTUPPERCASE)}", ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }
    }
}
