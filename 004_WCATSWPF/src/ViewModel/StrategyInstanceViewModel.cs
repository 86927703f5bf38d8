/*
 * Holds the bindable state of one strategy instance for a WPF view and routes user commands to
 * overridable hooks that derived strategy types fill in. Each command is created on first read and
 * wraps its work in a try/catch that shows errors in a message box. Each command except the
 * view-parameters and export ones is gated by IsOperating plus a Can* hook, and the Status,
 * IsPendingStop and IsOperating setters ask WPF to re-query those gates. DoOperation maps an
 * operation type and the current Status to DoStart, DoStop, DoPause, DoResume or DoRestart,
 * passing a callback that reports success and a message. Static tables translate strategy types
 * and statuses to resource keys, short codes and privilege function IDs, and identity for equality
 * and hashing is a process-wide LocalID taken from a locked counter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// Equality, hashing and the == and != operators all go by LocalID, not by reference or
    /// InstanceID. The setters below that compare instances with != therefore treat two different
    /// objects with the same LocalID as the same value.
    /// </summary>
    public class StrategyInstanceViewModel : BindableBase, IStrategyInstanceViewModel, ISelectableItem, IEquatable<StrategyInstanceViewModel>
    {
        /// <summary>
        /// Public delegate field invoked by the SymbolFull setter after PropertyChanged, only when
        /// the symbol actually changes; assigning the same string again invokes nothing.
        /// </summary>
        public EventHandler SymbolFullChanged;

        /// <summary>
        /// Backing field for LocalID; it stays 0 until the constructor assigns the next counter
        /// value.
        /// </summary>
        private int _LocalID;
        private bool _IsRemoved;
        private bool _IsPendingStop;
        private bool _IsOperating;
        private double _TargetAmt;
        private ICommand _operationcommand;
        private ICommand _RemoveCommand;
        private ICommand _ViewInstanceParamsCommand;
        private ICommand _ChangeParamCommand;
        private ICommand _UpdateInstanceCommand;
        private bool _IsHAInstance;
        private bool _IsSelected;
        private SyncNeedListCollecitonView _ExecStatisDataView;
        private StrategyExecStatisDataViewModel _ExecStatisData;
        private StrategyExecStatisDataViewModel _MergeExecStatisData;
        /// <summary>
        /// This field and _LatestInstance are compared with the overloaded != in their setters, so
        /// the comparison uses LocalID rather than reference identity.
        /// </summary>
        private StrategyInstanceViewModel _RunningChildInstance;
        private StrategyInstanceViewModel _LatestInstance;
        private ICommand _ExportRunLogsCommand;
        private SyncNeedListCollecitonView _RunLogsView;
        private StrategyRunLogViewModel _LatestRunLog;

        private string _InstanceID = string.Empty;
        private string mAccountType = string.Empty;
        private string mAccount = string.Empty;
        private string mAccountName = string.Empty;
        private string _StockAcct = string.Empty;
        private string mSymbolFull = string.Empty;
        private string mTradeSide = "1";
        private DateTime _Date = DateTime.MinValue;
        private DateTime _Time = DateTime.MinValue;
        private DateTime _StartTime = DateTime.MinValue;
        private DateTime _StopTime = DateTime.MinValue;
        /// <summary>
        /// Because the field already holds Ready, the constructor's Status = Ready assignment is a
        /// no-op: no PropertyChanged and no dispatcher call is made for it.
        /// </summary>
        private StrategyStatus mStatus = StrategyStatus.Ready;
        private string _message = string.Empty;
        private string _SourceGroup = string.Empty;
        private string _SourceID = string.Empty;
        private string _SourceChannel = string.Empty;
        private string _ParentInstanceID = string.Empty;
        private string _ExtAcct = string.Empty;
        private string _StrategyLongName = string.Empty;
        private bool _IsCurrentEditable = true;
        private string _Tag = string.Empty;

        /// <summary>
        /// Process-wide counter shared by all instances; only GetNextLocalId touches it, and only
        /// under _LocalIdLock, so concurrent constructions still receive distinct values.
        /// </summary>
        private static object _LocalIdLock = new object();
        private static int _LocalId = 0;

        /// <summary>
        /// Sets up a new instance of the given type. StrategyLongName is looked up through
        /// ResourcesHelper with the value from _StrategyTypeMap, e.g. Alog gives the key
        /// Res_AlgoOrder. LatestInstance is assigned before LocalID, so LocalID is still 0 at that
        /// moment. The setter sees a null field, stores this, and skips OnLatestInstanceChanged
        /// because the new value is this object itself.
        /// </summary>
        public StrategyInstanceViewModel(StrategyType type)
        {
            Status = StrategyStatus.Ready;
            StrategyType = type;
            StrategyLongName = ResourcesHelper.GetResource(GetStrategyName(StrategyType));
            LatestInstance = this;  // 初始时当前对象就等于最新实例
            LocalID = GetNextLocalId();  // 设置本地唯一标识
        }

        /// <summary>
        /// Like most properties here, the setter stores the value and raises PropertyChanged only
        /// when it differs, so assigning the same value twice notifies once.
        /// </summary>
        public string InstanceID
        {
            get { return _InstanceID; }
            set
            {
                if (_InstanceID != value)
                {
                    _InstanceID = value;
                    OnPropertyChanged("InstanceID");
                }
            }
        }

        public string AccountType
        {
            get { return mAccountType; }
            set
            {
                if (mAccountType != value)
                {
                    mAccountType = value;
                    OnPropertyChanged("AccountType");
                }
            }
        }

        public string Account
        {
            get { return mAccount; }
            set
            {
                if (mAccount != value)
                {
                    mAccount = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        public string AccountName
        {
            get { return mAccountName; }
            set
            {
                if (mAccountName != value)
                {
                    mAccountName = value;
                    OnPropertyChanged("AccountName");
                }
            }
        }

        public string StockAcct
        {
            get { return _StockAcct; }
            set { this.UpdateProperty(ref _StockAcct, value, "StockAcct"); }
        }

        public string SymbolFull
        {
            get { return mSymbolFull; }
            set
            {
                if (mSymbolFull != value)
                {
                    mSymbolFull = value;
                    OnPropertyChanged("SymbolFull");
                    // Runs after PropertyChanged on whichever thread set the property; the ?.
                    // skips it when no handler is attached.
                    SymbolFullChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public string TradeSide
        {
            get { return mTradeSide; }
            set
            {
                if (mTradeSide != value)
                {
                    mTradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }

        /// <summary>
        /// LocalID is the equality and hash key, so changing it while the instance sits in a hash
        /// set or as a dictionary key leaves it filed under its old hash.
        /// </summary>
        public int LocalID
        {
            get { return _LocalID; }
            set
            {
                if (_LocalID != value)
                {
                    _LocalID = value;
                    OnPropertyChanged("LocalID");
                }
            }
        }

        public bool IsRemoved
        {
            get { return _IsRemoved; }
            set
            {
                if (_IsRemoved != value)
                {
                    _IsRemoved = value;
                    OnPropertyChanged("IsRemoved");
                }
            }
        }

        public DateTime Date
        {
            get { return _Date; }
            set
            {
                if (_Date != value)
                {
                    _Date = value;
                    OnPropertyChanged("Date");
                }
            }
        }

        public DateTime Time
        {
            get { return _Time; }
            set
            {
                if (_Time != value)
                {
                    _Time = value;
                    OnPropertyChanged("Time");
                }
            }
        }

        public DateTime StartTime
        {
            get { return _StartTime; }
            set
            {
                if (_StartTime != value)
                {
                    _StartTime = value;
                    OnPropertyChanged("StartTime");
                }
            }
        }

        public DateTime StopTime
        {
            get { return _StopTime; }
            set
            {
                if (_StopTime != value)
                {
                    _StopTime = value;
                    OnPropertyChanged("StopTime");
                }
            }
        }

        /// <summary>
        /// Status drives the base CanOperation, CanRemove and CanChangeParam, so every change must
        /// trigger a command re-query.
        /// </summary>
        public StrategyStatus Status
        {
            get { return mStatus; }
            set
            {
                if (mStatus != value)
                {
                    mStatus = value;
                    OnPropertyChanged("Status");
                    // BeginInvoke posts the re-query to the application dispatcher, so this setter
                    // may run on any thread. CommandManager.RequerySuggested is raised later on
                    // the UI thread, not before the setter returns.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => CommandManager.InvalidateRequerySuggested()));
                }
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// Read by the base CanOperation: while this is true, an Executing instance cannot be
        /// operated again through OperationCommand.
        /// </summary>
        public bool IsPendingStop
        {
            get { return _IsPendingStop; }
            set
            {
                if (_IsPendingStop != value)
                {
                    _IsPendingStop = value;
                    OnPropertyChanged("IsPendingStop");
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => CommandManager.InvalidateRequerySuggested()));
                }
            }
        }

        /// <summary>
        /// OperationCommand, RemoveCommand, ChangeParamCommand and UpdateInstanceCommand all check
        /// !IsOperating in CanExecute, so setting this true disables those four at once; the
        /// view-parameters and export commands ignore it.
        /// </summary>
        public bool IsOperating
        {
            get { return _IsOperating; }
            set
            {
                if (_IsOperating != value)
                {
                    _IsOperating = value;
                    OnPropertyChanged("IsOperating");
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => CommandManager.InvalidateRequerySuggested()));
                }
            }
        }

        public string SourceGroup
        {
            get { return _SourceGroup; }
            set
            {
                if (_SourceGroup != value)
                {
                    _SourceGroup = value;
                    OnPropertyChanged("SourceGroup");
                }
            }
        }

        public string SourceID
        {
            get { return _SourceID; }
            set
            {
                if (_SourceID != value)
                {
                    _SourceID = value;
                    OnPropertyChanged("SourceID");
                }
            }
        }

        public string SourceChannel
        {
            get { return _SourceChannel; }
            set
            {
                if (_SourceChannel != value)
                {
                    _SourceChannel = value;
                    OnPropertyChanged("SourceChannel");
                }
            }
        }

        public string ParentInstanceID
        {
            get { return _ParentInstanceID; }
            set
            {
                if (_ParentInstanceID != value)
                {
                    _ParentInstanceID = value;
                    OnPropertyChanged("ParentInstanceID");
                }
            }
        }

        public string ExtAcct
        {
            get { return _ExtAcct; }
            set
            {
                if (_ExtAcct != value)
                {
                    _ExtAcct = value;
                    OnPropertyChanged("ExtAcct");
                }
            }
        }

        /// <summary>Whether the instance takes its own data subscription; strategies that do override it.</summary>
        public virtual bool IsSupportInstanceSubscribe { get { return false; } }

        /// <summary>
        /// Virtual so a derived strategy can supply its own amount; the base setter compares
        /// doubles exactly, so any difference, however small, raises PropertyChanged.
        /// </summary>
        public virtual double TargetAmt
        {
            get { return _TargetAmt; }
            set
            {
                if (_TargetAmt != value)
                {
                    _TargetAmt = value;
                    OnPropertyChanged("TargetAmt");
                }
            }
        }

        /// <summary>
        /// Created on first read and cached, so every binding shares one RelayCommand. A null
        /// parameter means Auto; anything else is cast to StrategyOperationType. A parameter of
        /// another type, such as a string, throws inside the try and ends in the error box.
        /// </summary>
        public ICommand OperationCommand
        {
            get
            {
                if (_operationcommand == null)
                {
                    // The second lambda passed to RelayCommand is the CanExecute check: the
                    // command is disabled while IsOperating is true, and otherwise CanOperation
                    // decides.
                    _operationcommand = new RelayCommand(param =>
                    {
                        try
                        {
                            StrategyOperationType operationType = StrategyOperationType.Auto;
                            if (param != null)
                            {
                                operationType = (StrategyOperationType)param;
                            }

                            // Types that need confirmation before an executing instance is
                            // stopped. The list is fixed here, so other types, including GYT0,
                            // VolT0 and XTT0, are stopped without asking.
                            bool isT0Strategy = StrategyType == StrategyType.TLT0
                                || StrategyType == StrategyType.TLT0_ZY
                                || StrategyType == StrategyType.GYT0Plus
                                || StrategyType == StrategyType.LLT0Plus
                                || StrategyType == StrategyType.LHHJT0
                                || StrategyType == StrategyType.HXT0
                                || StrategyType == StrategyType.YLT0
                                || StrategyType == StrategyType.ZCETFT0
                                || StrategyType == StrategyType.ZCT0
                                || StrategyType == StrategyType.KFT0
                                || StrategyType == StrategyType.QNDT0
                                || StrategyType == StrategyType.FTT0
                                || StrategyType == StrategyType.HXSTableT0
                                || StrategyType == StrategyType.KFPlusT0
                                || StrategyType == StrategyType.XHT0
                                || StrategyType == StrategyType.JGT0
                                || StrategyType == StrategyType.KFGYT0
                                || StrategyType == StrategyType.KFGYPlusT0
                                || StrategyType == StrategyType.SYWT0;

                            if (isT0Strategy)
                            {
                                // Both Auto and Stop reach DoStop when the status is Executing, so
                                // both get the prompt; Auto on a Ready instance starts it without
                                // asking.
                                if ((operationType == StrategyOperationType.Auto && Status == StrategyStatus.Executing)
                                    || (operationType == StrategyOperationType.Stop && Status == StrategyStatus.Executing))
                                {
                                    // TLT0 and TLT0_ZY show their own tip text, while the other
                                    // listed types share one.
                                    string tips = StrategyType == StrategyType.TLT0 || StrategyType == StrategyType.TLT0_ZY
                                        ? ResourcesHelper.GetResource("Res_TlStrategyStopTips")
                                        : ResourcesHelper.GetResource("Res_T0StopTips");
                                    // Cancel returns before DoOperation, so no hook runs and no
                                    // callback is made.
                                    if (WPFMessageBox.Show(tips, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, MessageBoxImage.Question, true, false) == MessageBoxResult.Cancel)
                                    {
                                        return;
                                    }
                                }
                            }

                            // Only failures are reported here; a successful callback does nothing
                            // at this level. Example: Auto on an Executing HXT0 instance prompts,
                            // then calls DoStop, and a false result shows the failure box with the
                            // returned message appended on a new line.
                            DoOperation(operationType, (ret, msg) =>
                            {
                                if (!ret)
                                {
                                    // BeginInvoke posts the message box to the UI thread, so the
                                    // callback may safely be invoked from any thread.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PolicyOperationFailed", WordsType.Sentence) + "\r\n" + msg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                                    }));
                                }
                            });
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex, null, true, true);
                        }
                    }, param => !IsOperating && CanOperation(param));
                }
                return _operationcommand;
            }
        }

        public virtual void OnRemove()
        {
        }

        /// <summary>
        /// The parameter acts as a prompt switch: only the string "1" asks for confirmation, while
        /// null, other strings or non-string values remove without asking. By default CanExecute
        /// also requires Ready.
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    _RemoveCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            DoRemove(param is string text && text == "1");
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex, null, true, true);
                        }
                    }, param => !IsOperating && CanRemove(param));
                }
                return _RemoveCommand;
            }
        }

        /// <summary>
        /// Has no CanExecute check, so it stays enabled in every status and while IsOperating is
        /// true; the base DoViewInstanceParam does nothing.
        /// </summary>
        public ICommand ViewInstanceParamsCommand
        {
            get
            {
                if (_ViewInstanceParamsCommand == null)
                {
                    _ViewInstanceParamsCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            DoViewInstanceParam(param);
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex, null, true, true);
                        }
                    });
                }
                return _ViewInstanceParamsCommand;
            }
        }

        /// <summary>
        /// Enabled only when IsOperating is false and CanChangeParam agrees, which by default means
        /// the instance is Ready.
        /// </summary>
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    _ChangeParamCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            DoChangeInstanceParam(param);
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex, null, true, true);
                        }
                    }, param => !IsOperating && CanChangeParam(param));
                }
                return _ChangeParamCommand;
            }
        }

        /// <summary>
        /// The base CanUpdateInstance returns false, so this command stays disabled unless a
        /// derived class overrides it.
        /// </summary>
        public ICommand UpdateInstanceCommand
        {
            get
            {
                if (_UpdateInstanceCommand == null)
                {
                    _UpdateInstanceCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            DoUpdateInstance(param);
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex, null, true, true);
                        }
                    }, param => !IsOperating && CanUpdateInstance(param));
                }
                return _UpdateInstanceCommand;
            }
        }

        /// <summary>
        /// The increment and the read happen inside one lock, so two threads cannot receive the
        /// same ID. The first instance gets 1, the second gets 2, and so on for the life of the
        /// process; removing an instance never returns its ID to the counter.
        /// </summary>
        private static int GetNextLocalId()
        {
            lock (_LocalIdLock)
            {
                _LocalId++;
                return _LocalId;
            }
        }

        public object GroupKey { get; }

        public bool IsHAInstance
        {
            get { return _IsHAInstance; }
            set
            {
                if (_IsHAInstance != value)
                {
                    _IsHAInstance = value;
                    OnPropertyChanged("IsHAInstance");
                }
            }
        }

        public string ExtraInfo { get; set; }

        /// <summary>
        /// Plain auto-property with no change notification. StrategyName, StrategyDescription and
        /// the T0 check read it live, but StrategyLongName is computed once in the constructor and
        /// is not refreshed if StrategyType changes later.
        /// </summary>
        public StrategyType StrategyType { get; set; }

        /// <summary>
        /// Recomputed on every read and returns a resource key, not translated text; no
        /// PropertyChanged is raised for it.
        /// </summary>
        public string StrategyDescription
        {
            get { return GetStrategyDiscription(StrategyType); }
        }

        /// <summary>
        /// Returns the raw _StrategyTypeMap value, which is a resource key or a literal label, or
        /// null for a type missing from the map.
        /// </summary>
        public string StrategyName
        {
            get { return GetStrategyName(StrategyType); }
        }

        public string StrategyLongName
        {
            get { return _StrategyLongName; }
            set
            {
                if (_StrategyLongName != value)
                {
                    _StrategyLongName = value;
                    OnPropertyChanged("StrategyLongName");
                }
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsCurrentEditable
        {
            get { return _IsCurrentEditable; }
            set
            {
                if (_IsCurrentEditable != value)
                {
                    _IsCurrentEditable = value;
                    OnPropertyChanged("IsCurrentEditable");
                }
            }
        }

        public string Tag
        {
            get { return _Tag; }
            set
            {
                if (_Tag != value)
                {
                    _Tag = value;
                    OnPropertyChanged("Tag");
                }
            }
        }

        public event EventHandler ExecStatisDataUpdateEvent;

        /// <summary>
        /// Raises ExecStatisDataUpdateEvent with this instance as sender; the ?. makes it a no-op
        /// when nobody has subscribed.
        /// </summary>
        public void NotifyExecStatisDataUpdate()
        {
            ExecStatisDataUpdateEvent?.Invoke(this, new EventArgs());
        }

        public SyncNeedListCollecitonView ExecStatisDataView
        {
            get { return _ExecStatisDataView; }
            set
            {
                if (_ExecStatisDataView != value)
                {
                    _ExecStatisDataView = value;
                    OnPropertyChanged("ExecStatisDataView");
                }
            }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old statistics object to the new one, so
        /// only the current object forwards changes. Without the -=, a replaced object would keep
        /// raising ExecStatisPropertyChanged and keep this instance reachable through its handler
        /// list. Null is accepted on either side.
        /// </summary>
        public StrategyExecStatisDataViewModel ExecStatisData
        {
            get { return _ExecStatisData; }
            set
            {
                if (_ExecStatisData != value)
                {
                    if (_ExecStatisData != null)
                    {
                        _ExecStatisData.PropertyChanged -= _ExecStatisData_PropertyChanged;
                    }
                    _ExecStatisData = value;
                    // PropertyChanged is raised after the field is replaced and before the new
                    // subscription is added, so a handler reading ExecStatisData already sees the
                    // new object.
                    OnPropertyChanged("ExecStatisData");
                    if (_ExecStatisData != null)
                    {
                        _ExecStatisData.PropertyChanged += _ExecStatisData_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Called before ExecStatisPropertyChanged is raised, so an override sees each statistics
        /// change before outside listeners do.
        /// </summary>
        protected virtual void OnExecStatisDataPropertyChanged(PropertyChangedEventArgs e)
        {
        }

        protected virtual void OnMergeExecStatisDataPropertyChanged(PropertyChangedEventArgs e)
        {
        }

        public event PropertyChangedEventHandler ExecStatisPropertyChanged;

        /// <summary>
        /// Runs the subclass hook first, then the public event. The sender passed on is the
        /// statistics object, not this instance, so listeners that need the instance must hold it
        /// themselves.
        /// </summary>
        private void _ExecStatisData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnExecStatisDataPropertyChanged(e);
            ExecStatisPropertyChanged?.Invoke(sender, e);
        }

        public event PropertyChangedEventHandler MergeExecStatisPropertyChanged;

        /// <summary>
        /// Same forwarding order as _ExecStatisData_PropertyChanged, applied to the merged
        /// statistics object.
        /// </summary>
        private void _MergeExecStatisData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnMergeExecStatisDataPropertyChanged(e);
            MergeExecStatisPropertyChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Uses the same unsubscribe, store, notify, subscribe sequence as ExecStatisData, so only
        /// the current merged object forwards its changes.
        /// </summary>
        public StrategyExecStatisDataViewModel MergeExecStatisData
        {
            get { return _MergeExecStatisData; }
            set
            {
                if (_MergeExecStatisData != value)
                {
                    if (_MergeExecStatisData != null)
                    {
                        _MergeExecStatisData.PropertyChanged -= _MergeExecStatisData_PropertyChanged;
                    }
                    _MergeExecStatisData = value;
                    OnPropertyChanged("MergeExecStatisData");
                    if (_MergeExecStatisData != null)
                    {
                        _MergeExecStatisData.PropertyChanged += _MergeExecStatisData_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// The != here is the LocalID-based operator, so assigning a different object that has the
        /// same LocalID is ignored and raises nothing.
        /// </summary>
        public StrategyInstanceViewModel RunningChildInstance
        {
            get { return _RunningChildInstance; }
            set
            {
                if (_RunningChildInstance != value)
                {
                    _RunningChildInstance = value;
                    OnPropertyChanged("RunningChildInstance");
                }
            }
        }

        /// <summary>
        /// Uses the same LocalID-based comparison. The hook fires only when the new value is a
        /// different object from this one. Setting it back to this raises PropertyChanged but skips
        /// the hook, and setting it to null does call the hook.
        /// </summary>
        public StrategyInstanceViewModel LatestInstance
        {
            get { return _LatestInstance; }
            set
            {
                if (_LatestInstance != value)
                {
                    _LatestInstance = value;
                    OnPropertyChanged("LatestInstance");
                    if (!ReferenceEquals(this, _LatestInstance))
                    {
                        OnLatestInstanceChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Called from the LatestInstance setter after PropertyChanged, and only when the new value
        /// is not this object.
        /// </summary>
        protected virtual void OnLatestInstanceChanged()
        {
        }

        /// <summary>
        /// Has no CanExecute, so it is always enabled; a null RunLogsView shows a no-log message
        /// instead of a dialog. The file is created or overwritten (append is false) as UTF-8 and
        /// filled chunk by chunk from GetRunLogCSVString.
        /// </summary>
        public ICommand ExportRunLogsCommand
        {
            get
            {
                if (_ExportRunLogsCommand == null)
                {
                    _ExportRunLogsCommand = new RelayCommand(param =>
                    {
                        if (RunLogsView == null)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NoLogMessage"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        try
                        {
                            var dialog = new System.Windows.Forms.SaveFileDialog();
                            dialog.DefaultExt = "*.csv";
                            dialog.AddExtension = true;
                            dialog.Filter = "csv files|*.csv";
                            dialog.OverwritePrompt = true;
                            dialog.CheckPathExists = true;
                            dialog.Title = ResourcesHelper.GetResource("Res_ExportInformation");
                            dialog.FileName = ResourcesHelper.GetResource("Res_StrategyLog");
                            // If the user cancels or closes the dialog, the result is not OK and
                            // no file is written.
                            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && dialog.FileName != null)
                            {
                                using (var writer = new StreamWriter(dialog.FileName, false, Encoding.UTF8))
                                {
                                    // Enumerating the iterator drives the whole export, and each
                                    // chunk is written as soon as it is produced.
                                    foreach (string chunk in GetRunLogCSVString())
                                    {
                                        writer.Write(chunk);
                                    }
                                    // Adds one writer.NewLine after the last chunk, on top of the
                                    // \r\n that already ends each CSV row.
                                    writer.WriteLine();
                                }
                                if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), ResourcesHelper.GetResource("Res_Inquiry_XunWen"), MessageBoxButton.YesNo, true, false) == MessageBoxResult.Yes)
                                {
                                    // UseShellExecute = true hands the path to the shell, which
                                    // opens it with the program associated with the file type.
                                    new System.Diagnostics.Process { StartInfo = { FileName = dialog.FileName, UseShellExecute = true } }.Start();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors here show only ex.Message in a plain box, unlike the other
                            // commands, which pass the exception object to ShowError.
                            WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                }
                return _ExportRunLogsCommand;
            }
        }

        /// <summary>
        /// Lazy iterator: no work, including taking the lock, happens until the caller enumerates.
        /// Output starts with a header of the localized Time and News captions. Then each log gives
        /// one line of time, a comma and the message, ending in \r\n. After each row TryFlushBuff
        /// is called with false and may hand back a chunk; the last call passes true for whatever
        /// remains. With a null RunLogsView no log rows are produced.
        /// </summary>
        public IEnumerable<string> GetRunLogCSVString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_Time")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_News")).Append("\r\n");
            if (RunLogsView != null)
            {
                List<StrategyRunLogViewModel> logs;
                // The source collection is copied under its SyncObject and the copy is walked
                // outside the lock. The lock is therefore not held across yield returns while the
                // caller writes to disk, and logs added meanwhile cannot disturb the loop. Cast
                // throws if any item is not a StrategyRunLogViewModel.
                lock (RunLogsView.SyncObject)
                {
                    logs = RunLogsView.SourceCollection.Cast<StrategyRunLogViewModel>().ToList();
                }
                foreach (StrategyRunLogViewModel log in logs)
                {
                    // Times use the 24-hour clock with seconds. The colons come out as the current
                    // culture's time separator, because ':' in a custom format string stands for
                    // that separator.
                    sb.Append(log.Time.ToString("yyyy-MM-dd HH:mm:ss")).Append(",");
                    sb.Append(log.Message).Append("\r\n");
                    if (ExportData.TryFlushBuff(sb, out string chunk, false))
                    {
                        yield return chunk;
                    }
                }
            }
            if (ExportData.TryFlushBuff(sb, out string rest, true))
            {
                yield return rest;
            }
        }

        /// <summary>
        /// When this is null, the export command shows a no-log message and GetRunLogCSVString
        /// produces no log rows.
        /// </summary>
        public SyncNeedListCollecitonView RunLogsView
        {
            get { return _RunLogsView; }
            set
            {
                if (_RunLogsView != value)
                {
                    _RunLogsView = value;
                    OnPropertyChanged("RunLogsView");
                }
            }
        }

        public StrategyRunLogViewModel LatestRunLog
        {
            get { return _LatestRunLog; }
            set
            {
                if (_LatestRunLog != value)
                {
                    _LatestRunLog = value;
                    OnPropertyChanged("LatestRunLog");
                }
            }
        }

        /// <summary>
        /// Unlike the other hooks, DoRestart takes no callback, so DoOperation cannot report a
        /// restart's outcome to its caller.
        /// </summary>
        protected virtual void DoRestart()
        {
        }

        /// <summary>
        /// The base hooks do nothing and never invoke the callback, so on a class that does not
        /// override them an operation ends with no success or failure report.
        /// </summary>
        public virtual void DoStart(Action<bool, string> callback)
        {
        }

        protected virtual void DoStop(Action<bool, string> callback)
        {
        }

        protected virtual void DoPause(Action<bool, string> callback)
        {
        }

        protected virtual void DoResume(Action<bool, string> callback)
        {
        }

        /// <summary>
        /// Chooses a hook from the operation and the current Status. Auto toggles: Ready starts,
        /// Executing stops and Stopped restarts. Start accepts Ready or Stopped. Stop, Pause and
        /// Resume all require Executing; otherwise they call back with false and a fixed English
        /// message.
        /// </summary>
        public void DoOperation(StrategyOperationType operationType, Action<bool, string> callback)
        {
            switch (operationType)
            {
                case StrategyOperationType.Auto:
                    if (Status == StrategyStatus.Ready)
                    {
                        DoStart(callback);
                    }
                    else if (Status == StrategyStatus.Executing)
                    {
                        DoStop(callback);
                    }
                    else if (Status == StrategyStatus.Stopped)
                    {
                        DoRestart();
                    }
                    // For a status that matches no branch, and likewise for Start on an Executing
                    // instance, no hook runs and the callback is never invoked.
                    break;
                case StrategyOperationType.Start:
                    if (Status == StrategyStatus.Ready)
                    {
                        DoStart(callback);
                    }
                    else if (Status == StrategyStatus.Stopped)
                    {
                        DoRestart();
                    }
                    break;
                case StrategyOperationType.Stop:
                    if (Status == StrategyStatus.Executing)
                    {
                        DoStop(callback);
                    }
                    else
                    {
                        callback?.Invoke(false, "instance is not executing");
                    }
                    break;
                case StrategyOperationType.Pause:
                    if (Status == StrategyStatus.Executing)
                    {
                        DoPause(callback);
                    }
                    else
                    {
                        callback?.Invoke(false, "instance is not executing");
                    }
                    break;
                // Resume uses the same Executing check as Pause, so the shown status values do not
                // separate a paused instance from a running one.
                case StrategyOperationType.Resume:
                    if (Status == StrategyStatus.Executing)
                    {
                        DoResume(callback);
                    }
                    else
                    {
                        callback?.Invoke(false, "instance is not executing");
                    }
                    break;
            }
        }

        /// <summary>
        /// True for Ready, and for Executing while no stop is pending; false for Stopped. Example:
        /// Executing with IsPendingStop true gives false. With this base rule OperationCommand is
        /// disabled for a stopped instance, even though DoOperation has restart branches for that
        /// status.
        /// </summary>
        protected virtual bool CanOperation(object param)
        {
            return (Status == StrategyStatus.Executing && !IsPendingStop) || Status == StrategyStatus.Ready;
        }

        /// <summary>
        /// Returns silently unless the status is Ready, matching CanRemove, so direct calls that
        /// bypass the command get the same rule. Alog instances are removed from
        /// StrategyViewModelFactoryEx first; every type is then removed from
        /// StrategyViewModelFactory. Example: bPrompt true and the user answers No, so nothing is
        /// removed.
        /// </summary>
        protected virtual void DoRemove(bool bPrompt)
        {
            if (Status != StrategyStatus.Ready)
            {
                return;
            }
            if (bPrompt)
            {
                if (WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureToDelete")), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                {
                    if (StrategyType == StrategyType.Alog)
                    {
                        StrategyViewModelFactoryEx.GetInstance().RemoveStrategy(this);
                    }
                    StrategyViewModelFactory.GetInstance().RemoveStrategy(this);
                }
            }
            else
            {
                if (StrategyType == StrategyType.Alog)
                {
                    StrategyViewModelFactoryEx.GetInstance().RemoveStrategy(this);
                }
                StrategyViewModelFactory.GetInstance().RemoveStrategy(this);
            }
        }

        protected virtual bool CanRemove(object param)
        {
            return Status == StrategyStatus.Ready;
        }

        protected virtual void DoViewInstanceParam(object param)
        {
        }

        protected virtual bool CanChangeParam(object param)
        {
            return Status == StrategyStatus.Ready;
        }

        protected virtual void DoChangeInstanceParam(object param)
        {
        }

        protected virtual void DoUpdateInstance(object param)
        {
        }

        protected virtual bool CanUpdateInstance(object param)
        {
            return false;
        }

        /// <summary>
        /// TryGetValue leaves name null when the type is not in the map, so callers get null rather
        /// than an exception.
        /// </summary>
        public static string GetStrategyName(StrategyType type)
        {
            _StrategyTypeMap.TryGetValue(type, out string name);
            return name;
        }

        /// <summary>
        /// Same lookup on the short-code map; returns null when the type is absent.
        /// </summary>
        public static string GetStrategySimpleSpell(StrategyType type)
        {
            _StrategyTypeSimpleSpellMap.TryGetValue(type, out string spell);
            return spell;
        }

        /// <summary>
        /// FirstOrDefault returns a default KeyValuePair when the status is missing, and its Value
        /// is null. For mapped statuses it returns the resource key, e.g. Res_InOperation for
        /// Executing.
        /// </summary>
        public static string GetStrategyStatusText(StrategyStatus status)
        {
            return _StrategyStatusMap.FirstOrDefault(x => x.Key == status).Value;
        }

        /// <summary>
        /// Only Alog has a description key; the two Buy cases and every other type return the empty
        /// string.
        /// </summary>
        public static string GetStrategyDiscription(StrategyType type)
        {
            switch (type)
            {
                case StrategyType.Alog:
                    return "Res_CatsAllAlgorithmsOrder";
                case StrategyType.Buy_AutoFollowOrder:
                    return "";
                case StrategyType.Buy_RiseLimit:
                    return "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Turns the ArgumentException from GetStrategyType into false. Null and empty names also
        /// give false, because GetStrategyType throws for them too.
        /// </summary>
        public static bool IsStrategyName(string name)
        {
            try
            {
                GetStrategyType(name);
                return true;
            }
            catch (ArgumentException)
            {
            }
            return false;
        }

        /// <summary>
        /// Reverse linear scan over _StrategyTypeMap values using ordinal, case-sensitive string
        /// ==. It matches stored keys such as Res_AlgoOrder (giving Alog) or literal labels such as
        /// TTrade, not translated display text. Throws ArgumentException with a localized message
        /// when nothing matches.
        /// </summary>
        public static StrategyType GetStrategyType(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                foreach (var pair in _StrategyTypeMap)
                {
                    if (pair.Value == name)
                    {
                        return pair.Key;
                    }
                }
            }
            throw new ArgumentException(ResourcesHelper.GetResource("Res_UnrecognizedPolicyName"));
        }

        /// <summary>
        /// Compares against the stored resource keys, e.g. Res_Finished gives true. A null or empty
        /// text returns false without scanning.
        /// </summary>
        public static bool IsStrategyStatusText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                foreach (var pair in _StrategyStatusMap)
                {
                    if (pair.Value == text)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as IsStrategyStatusText, but returns the matching status, e.g.
        /// Res_PendingToExecute gives Ready, and throws ArgumentException when no entry matches.
        /// </summary>
        public static StrategyStatus GetStrategyStatus(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                foreach (var pair in _StrategyStatusMap)
                {
                    if (pair.Value == text)
                    {
                        return pair.Key;
                    }
                }
            }
            throw new ArgumentException(ResourcesHelper.GetResource("Res_UnrecognizedPolicyState"));
        }

        /// <summary>
        /// Returns the privilege constant for the type, or string.Empty for an unmapped type;
        /// checking ContainsKey first means it never throws for a missing key.
        /// </summary>
        public static string GetStrategyTypePrivilegesFunctionID(StrategyType type)
        {
            if (_StrategyTypePrivilegesFunctionIDMap.ContainsKey(type))
            {
                return _StrategyTypePrivilegesFunctionIDMap[type];
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks reference first, then null, then LocalID. InstanceID and every other field are
        /// ignored, so two separately constructed objects are equal only if LocalID is set by hand
        /// to match.
        /// </summary>
        public bool Equals(StrategyInstanceViewModel other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other is null)
            {
                return false;
            }
            return LocalID == other.LocalID;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a StrategyInstanceViewModel, including null, gives false.
            return obj is StrategyInstanceViewModel other && Equals(other);
        }

        /// <summary>
        /// Agrees with Equals by using LocalID directly, e.g. LocalID 7 hashes to 7.
        /// </summary>
        public override int GetHashCode()
        {
            return LocalID;
        }

        /// <summary>
        /// The 'is null' tests use a reference check rather than this operator, so no recursion
        /// occurs; two nulls compare equal.
        /// </summary>
        public static bool operator ==(StrategyInstanceViewModel left, StrategyInstanceViewModel right)
        {
            if (left is null)
            {
                return right is null;
            }
            return left.Equals(right);
        }

        public static bool operator !=(StrategyInstanceViewModel left, StrategyInstanceViewModel right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Main type table: most values are resource keys beginning with Res_, while a few hold
        /// literal labels. The constructor, StrategyName and GetStrategyType all read it.
        /// GetStrategyType returns the first key whose value matches, so the values must stay
        /// distinct.
        /// </summary>
        private static readonly IDictionary<StrategyType, string> _StrategyTypeMap = new Dictionary<StrategyType, string>
        {
            { StrategyType.Alog, "Res_AlgoOrder" },
            { StrategyType.Buy_AutoFollowOrder, "Res_AutomaticTrackingToBuy" },
            { StrategyType.Buy_RiseLimit, "Res_LimitUpToBuy" },
            { StrategyType.Buy_ScanOrder, "Res_BuyWithSweep" },
            { StrategyType.Sell_AutoFollowOrder, "Res_AutomaticFollowUp" },
            { StrategyType.Sell_ScanOrder, "Res_SellByScanning" },
            { StrategyType.Track_Limit, "Res_TrackingStop" },
            { StrategyType.Trade_Compose, "Res_CombinationOrder" },
            { StrategyType.MultiStrategyTrade_Compose, "Res_MultiStrategyCombinationOrder" },
            { StrategyType.FutureStockArbitrage, "Res_FuturesSpotArbitrage" },
            { StrategyType.ETFArbitrage, "Res_ETFArbitrage" },
            { StrategyType.GPDX, "Res_HighThrowingAndLowAbsorbing" },
            { StrategyType.GaltalioArbitrage, "Res_GaltalioArbitrage" },
            { StrategyType.GridTrade, "Res_InternetTrade" },
            { StrategyType.SingleOrder, "Res_GeneralEntrustment" },
            { StrategyType.FutureMarketMake, "Res_FuturesMarketMaking" },
            { StrategyType.GYQD, "Res_OvernightOrder" },
            { StrategyType.ToTimeOrder, "Res_TimeToPlaceOrder" },
            { StrategyType.ToPriceOrder, "Res_ToPriceStrategy" },
            { StrategyType.AccountPortfolioBuy, "Res_BidPortfolioBuying" },
            { StrategyType.RatioOfFuturesPoints, "Res_PriceRatioArbitrage" },
            { StrategyType.RatioOfFuturesPointsGrid, "Res_PriceRatioGrid" },
            { StrategyType.ETFAndFuturesHedge, "Res_ETFFuturesHedging" },
            { StrategyType.LocalStrategy, "Res_LocalStrategy" },
            { StrategyType.ArbitragePortfolio, "Res_MultiArbitrageStrategy" },
            { StrategyType.BasketDerivativeStrategy, "Res_BasketDerivativesArbitrage" },
            { StrategyType.GYT0, "Res_IntradayAlgoDtrade" },
            { StrategyType.StareMarket, "Res_MovingAverage" },
            { StrategyType.ComprehensiveStrategy, "Res_DemandOfZhenjiangBusinessDepartment" },
            { StrategyType.VolT0, "Res_Followvolumecombinationtrading" },
            { StrategyType.GXPair3, "两融配对策略" },
            { StrategyType.TTrade, "TTrade" },
            { StrategyType.CreditAlgoClosePosition, "Res_CreditAlgoClosePosition" },
            { StrategyType.PledgeAlgoClosePosition, "Res_PledgeAlgoClosePosition" },
            { StrategyType.GYT0Plus, "Res_DTradePlus" },
            { StrategyType.TradeSvc, "Res_TradeService" },
            { StrategyType.GYBB, "BuyBack" },
            { StrategyType.OptionHedge, "Res_OptionHedge" },
            { StrategyType.LHHJT0, "Res_HJDTrade" },
            { StrategyType.TLT0, "Res_TLDTrade" },
            { StrategyType.TLT0_ZY, "Res_TLZYDTrade" },
            { StrategyType.PortfolioService, "Res_DirectLeveragedIndexTrading" },
            { StrategyType.LLT0Plus, "AITrade" },
            { StrategyType.HXT0, "Res_HXDTrade" },
            { StrategyType.YLT0, "Res_YLDTrade" },
            { StrategyType.ZCETFT0, "Res_ZCETFDTrade" },
            { StrategyType.ZCT0, "Res_ZCDTrade" },
            { StrategyType.KFT0, "Res_KFDTrade" },
            { StrategyType.PairTrading3, "Res_PairTrading3" },
            { StrategyType.Pairs3, "Res_Pairs3PairingTransaction" },
            { StrategyType.QNDT0, "Res_QNDDTrade" },
            { StrategyType.VolT02, "Res_LongShortStrategy" },
            { StrategyType.XTT0, "Res_XTDTrade" },
            { StrategyType.FTT0, "Res_FTDTrade" },
            { StrategyType.HXSTableT0, "Res_HXStableDTrade" },
            { StrategyType.KFPlusT0, "Res_KFPlusDTrade" },
            { StrategyType.A5CreditAlgoClosePosition, "Res_A5CreditAlgoClosePosition" },
            { StrategyType.A5PledgeAlgoClosePosition, "Res_A5PledgeAlgoClosePosition" },
            { StrategyType.A5TradeSvc, "Res_A5TradeService" },
            { StrategyType.GoldETF, "Res_GoldETFYieldStrategy" },
            { StrategyType.XHT0, "Res_XHDTrade" },
            { StrategyType.JGT0, "Res_JGDTrade" },
            { StrategyType.KFGYT0, "Res_KFGYDTrade" },
            { StrategyType.KFGYPlusT0, "Res_KFGYPlusDTrade" },
            { StrategyType.SYWT0, "Res_SYWDTrade" },
        };

        /// <summary>
        /// Only Executing, Ready and Stopped have an entry; both the text-to-status lookups and
        /// GetStrategyStatusText use these keys.
        /// </summary>
        private static readonly IDictionary<StrategyStatus, string> _StrategyStatusMap = new Dictionary<StrategyStatus, string>
        {
            { StrategyStatus.Executing, "Res_InOperation" },
            { StrategyStatus.Ready, "Res_PendingToExecute" },
            { StrategyStatus.Stopped, "Res_Finished" },
        };

        /// <summary>
        /// The A5 close-position and trade-service types reuse the constants of their non-A5
        /// counterparts, so one privilege covers both members of each pair.
        /// </summary>
        private static readonly IDictionary<StrategyType, string> _StrategyTypePrivilegesFunctionIDMap = new Dictionary<StrategyType, string>
        {
            { StrategyType.Alog, FuncPrivilegeConst.STRATEGY_ALGO_ORDER },
            { StrategyType.Buy_AutoFollowOrder, FuncPrivilegeConst.STRATEGY_ZDGPMR },
            { StrategyType.Buy_RiseLimit, FuncPrivilegeConst.STRATEGY_ZTBGM },
            { StrategyType.Buy_ScanOrder, FuncPrivilegeConst.STRATEGY_SPMR },
            { StrategyType.Sell_AutoFollowOrder, FuncPrivilegeConst.STRATEGY_ZDGPMC },
            { StrategyType.Sell_ScanOrder, FuncPrivilegeConst.STRATEGY_SPMC },
            { StrategyType.Track_Limit, FuncPrivilegeConst.STRATEGY_ZZTBCL },
            { StrategyType.Trade_Compose, FuncPrivilegeConst.STRATEGY_HYPORTFOLIO },
            { StrategyType.MultiStrategyTrade_Compose, FuncPrivilegeConst.STRATEGY_PORTFOLIOTRADE },
            { StrategyType.FutureStockArbitrage, FuncPrivilegeConst.STRATEGY_IF_ARBITRAGE },
            { StrategyType.ETFArbitrage, FuncPrivilegeConst.STRATEGY_ETFArbitrage },
            { StrategyType.GPDX, FuncPrivilegeConst.STRATEGY_GPDX },
            { StrategyType.GaltalioArbitrage, FuncPrivilegeConst.STRATEGY_GaltalioArbitrage },
            { StrategyType.GridTrade, FuncPrivilegeConst.STRATEGY_GRIDTRADE },
            { StrategyType.SingleOrder, FuncPrivilegeConst.STRATEGY_SINGLEORDER },
            { StrategyType.FutureMarketMake, FuncPrivilegeConst.STRATEGY_FUTUREMARKETMAKE },
            { StrategyType.GYQD, FuncPrivilegeConst.STRATEGY_GYQD },
            { StrategyType.ToTimeOrder, FuncPrivilegeConst.STRATEGY_DSWT },
            { StrategyType.ToPriceOrder, FuncPrivilegeConst.STRATEGY_TOPRICE },
            { StrategyType.AccountPortfolioBuy, FuncPrivilegeConst.STRATEGY_ACCOUNTPORTFOLIOBUY },
            { StrategyType.RatioOfFuturesPoints, FuncPrivilegeConst.STRATEGY_RATIOOFFUTURESPOINTS },
            { StrategyType.RatioOfFuturesPointsGrid, FuncPrivilegeConst.STRATEGY_RATIOOFFUTURESPOINTSGRID },
            { StrategyType.ETFAndFuturesHedge, FuncPrivilegeConst.STRATEGY_ETFANDFUTURESHEDGE },
            { StrategyType.LocalStrategy, FuncPrivilegeConst.STRATEGY_LOCALSTRATEGY },
            { StrategyType.ArbitragePortfolio, FuncPrivilegeConst.STRATEGY_ARBITRAGEPORTFOLIO },
            { StrategyType.BasketDerivativeStrategy, FuncPrivilegeConst.STRATEGY_BASKETDERIVATIVESTRATEGY },
            { StrategyType.GYT0, FuncPrivilegeConst.STRATEGY_GYT0STRATEGY },
            { StrategyType.StareMarket, FuncPrivilegeConst.STRATEGY_STAREMARKET },
            { StrategyType.ComprehensiveStrategy, FuncPrivilegeConst.STRATEGY_COMPREHENSIVESTRATEGY },
            { StrategyType.VolT0, FuncPrivilegeConst.STRATEGY_VOLT0STRATEGY },
            { StrategyType.GXPair3, FuncPrivilegeConst.STRATEGY_GXPAIR3 },
            { StrategyType.TTrade, FuncPrivilegeConst.STRATEGY_TTRADE },
            { StrategyType.CreditAlgoClosePosition, FuncPrivilegeConst.STRATEGY_CREDITALGOCLOSEPOSITION },
            { StrategyType.PledgeAlgoClosePosition, FuncPrivilegeConst.STRATEGY_PLEDGEALGOCLOSEPOSITION },
            { StrategyType.GYT0Plus, FuncPrivilegeConst.STRATEGY_GYT0PlusSTRATEGY },
            { StrategyType.TradeSvc, FuncPrivilegeConst.STRATEGY_TRADESVC },
            { StrategyType.GYBB, FuncPrivilegeConst.STRATEGY_GYBUYBACK },
            { StrategyType.OptionHedge, FuncPrivilegeConst.STRATEGY_OPTIONHEDGE },
            { StrategyType.LHHJT0, FuncPrivilegeConst.STRATEGY_LHHJT0 },
            { StrategyType.TLT0, FuncPrivilegeConst.STRATEGY_TLT0 },
            { StrategyType.TLT0_ZY, FuncPrivilegeConst.STRATEGY_TLT0_ZY },
            { StrategyType.PortfolioService, FuncPrivilegeConst.STRATEGY_PortfolioService },
            { StrategyType.LLT0Plus, FuncPrivilegeConst.STRATEGY_LLT0PlusSTRATEGY },
            { StrategyType.HXT0, FuncPrivilegeConst.STRATEGY_HXT0 },
            { StrategyType.YLT0, FuncPrivilegeConst.STRATEGY_YLT0 },
            { StrategyType.ZCETFT0, FuncPrivilegeConst.STRATEGY_ZCETFT0 },
            { StrategyType.ZCT0, FuncPrivilegeConst.STRATEGY_ZCT0 },
            { StrategyType.KFT0, FuncPrivilegeConst.STRATEGY_KFT0 },
            { StrategyType.PairTrading3, FuncPrivilegeConst.STRATEGY_PAIRTRADING3 },
            { StrategyType.Pairs3, FuncPrivilegeConst.STRATEGY_PAIRS3 },
            { StrategyType.QNDT0, FuncPrivilegeConst.STRATEGY_QNDT0 },
            { StrategyType.XTT0, FuncPrivilegeConst.STRATEGY_XTT0 },
            { StrategyType.VolT02, FuncPrivilegeConst.STRATEGY_VolT02 },
            { StrategyType.FTT0, FuncPrivilegeConst.STRATEGY_FTT0 },
            { StrategyType.HXSTableT0, FuncPrivilegeConst.STRATEGY_HXSTableT0 },
            { StrategyType.KFPlusT0, FuncPrivilegeConst.STRATEGY_KFPlusT0 },
            { StrategyType.A5CreditAlgoClosePosition, FuncPrivilegeConst.STRATEGY_CREDITALGOCLOSEPOSITION },
            { StrategyType.A5PledgeAlgoClosePosition, FuncPrivilegeConst.STRATEGY_PLEDGEALGOCLOSEPOSITION },
            { StrategyType.A5TradeSvc, FuncPrivilegeConst.STRATEGY_TRADESVC },
            { StrategyType.GoldETF, FuncPrivilegeConst.STRATEGY_GOLDETF },
            { StrategyType.XHT0, FuncPrivilegeConst.STRATEGY_XHT0 },
            { StrategyType.JGT0, FuncPrivilegeConst.STRATEGY_JGT0 },
            { StrategyType.KFGYT0, FuncPrivilegeConst.STRATEGY_KFT0_GY },
            { StrategyType.KFGYPlusT0, FuncPrivilegeConst.STRATEGY_KFT0PLUS_GY },
            { StrategyType.SYWT0, FuncPrivilegeConst.STRATEGY_SYWT0 },
        };

        /// <summary>
        /// Short codes read by GetStrategySimpleSpell. The values are not unique, since both
        /// AutoFollowOrder types share one code, so the map is only read from type to code.
        /// </summary>
        private static readonly IDictionary<StrategyType, string> _StrategyTypeSimpleSpellMap = new Dictionary<StrategyType, string>
        {
            { StrategyType.Alog, "SFXD" },
            { StrategyType.Buy_AutoFollowOrder, "ZDGPM" },
            { StrategyType.Buy_RiseLimit, "ZTBGM" },
            { StrategyType.Buy_ScanOrder, "SPMR" },
            { StrategyType.Sell_AutoFollowOrder, "ZDGPM" },
            { StrategyType.Sell_ScanOrder, "SPMC" },
            { StrategyType.Track_Limit, "ZZTB" },
            { StrategyType.Trade_Compose, "ZHXD" },
            { StrategyType.MultiStrategyTrade_Compose, "DCLZHXD" },
            { StrategyType.FutureStockArbitrage, "QXTL" },
            { StrategyType.ETFArbitrage, "ETFTL" },
            { StrategyType.GPDX, "GPDX" },
            { StrategyType.GaltalioArbitrage, "DALPHATL" },
            { StrategyType.GridTrade, "WGJY" },
            { StrategyType.SingleOrder, "PTWT" },
            { StrategyType.FutureMarketMake, "QHZS" },
            { StrategyType.GYQD, "GYWT" },
            { StrategyType.ToTimeOrder, "DSWT" },
            { StrategyType.ToPriceOrder, "DJXD" },
            { StrategyType.AccountPortfolioBuy, "JJZHMR" },
            { StrategyType.RatioOfFuturesPoints, "JGBZTL" },
            { StrategyType.RatioOfFuturesPointsGrid, "JGBZWG" },
            { StrategyType.ETFAndFuturesHedge, "ETFQHDC" },
            { StrategyType.LocalStrategy, "BDCL" },
            { StrategyType.ArbitragePortfolio, "DPZTL" },
            { StrategyType.BasketDerivativeStrategy, "LZYSPTL" },
            { StrategyType.GYT0, "DTRADE" },
            { StrategyType.StareMarket, "JXDP" },
            { StrategyType.ComprehensiveStrategy, "ZJYYB" },
            { StrategyType.VolT0, "GLRNJY" },
            { StrategyType.GXPair3, "LRPDCL" },
            { StrategyType.TTrade, "TTRADE" },
            { StrategyType.CreditAlgoClosePosition, "LRSFPC" },
            { StrategyType.PledgeAlgoClosePosition, "ZYSFPC" },
            { StrategyType.GYT0Plus, "DTRADEPLUS" },
            { StrategyType.TradeSvc, "JYFW" },
            { StrategyType.GYBB, "BUYBACK" },
            { StrategyType.OptionHedge, "QQDC" },
            { StrategyType.LHHJT0, "HJZNRNSF" },
            { StrategyType.TLT0, "TLRNSF" },
            { StrategyType.TLT0_ZY, "TLRNSFZY" },
            { StrategyType.PortfolioService, "WELLAVEX" },
            { StrategyType.LLT0Plus, "LLT0PLUS" },
            { StrategyType.PairTrading3, "PDJY" },
            { StrategyType.Pairs3, "PDJY3" },
            { StrategyType.HXT0, "HXRNSF" },
            { StrategyType.YLT0, "YLRNSF" },
            { StrategyType.ZCETFT0, "ZCETFRNSF" },
            { StrategyType.ZCT0, "ZCRNSF" },
            { StrategyType.KFT0, "KFRNSF" },
            { StrategyType.QNDT0, "QNDRNSF" },
            { StrategyType.XTT0, "XTRNSF" },
            { StrategyType.VolT02, "DKCL" },
            { StrategyType.FTT0, "FTRNSF" },
            { StrategyType.HXSTableT0, "HXSTRNSF" },
            { StrategyType.KFPlusT0, "KFPRNSF" },
            { StrategyType.A5CreditAlgoClosePosition, "A5LRSFPC" },
            { StrategyType.A5PledgeAlgoClosePosition, "A5ZYSFPC" },
            { StrategyType.A5TradeSvc, "A5JYFW" },
            { StrategyType.GoldETF, "HJETFZYLCL" },
            { StrategyType.XHT0, "XHRNSF" },
            { StrategyType.JGT0, "JGRNSF" },
            { StrategyType.KFGYT0, "KFGYRNSF" },
            { StrategyType.KFGYPlusT0, "KFGYPRNSF" },
            { StrategyType.SYWT0, "SYWRNSF" },
        };
    }
}
