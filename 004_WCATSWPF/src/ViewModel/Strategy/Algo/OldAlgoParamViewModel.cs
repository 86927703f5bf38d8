/*
 * Lets the user choose an algorithm and edit its input parameters. Init loads the algorithms from
 * an AlgoHelper into AlgoInfoSource, optionally groups and filters their default view, and starts
 * with nothing selected. Setting SelectedAlgoItem builds InputParam through ParseInputParams,
 * which puts required parameters first and keeps customised ones only when the account setting
 * lists them. It hides optional parameters behind a view filter that ShowOptionalParam refreshes,
 * or it rejects a disabled algorithm and clears the selection asynchronously. FilterInpuParams can
 * then narrow and reorder the list, and IsValid and GetInvalideParams report parameter validation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.DataModel;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using MessageBoxUtils;
using System.Windows.Input;
namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class OldAlgoParamViewModel : CloseableViewModel, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Filled once by Init. Grouping and the optional filter live on its default collection
        /// view, not on the list itself.
        /// </summary>
        private List<ModelAlgoInfo> mAlgoInfoSource;

        private ModelAlgoInfo _SelectedAlgoItem;

        private bool _IsSupportAmtTarget;

        private bool _HasOptionalParam = false;
        private bool _IsJustViewParams = false;
        private bool _ShowOptionalParam = false;

        private ObservableCollection<BaseAlgoParam> mInputParam;

        #endregion

        #region Properties
        public List<ModelAlgoInfo> AlgoInfoSource
        {
            get
            {
                return mAlgoInfoSource;
            }

            private set
            {
                mAlgoInfoSource = value;
                OnPropertyChanged("AlgoInfoSource");
            }
        }

        public string AlgoId
        {
            get
            {
                if (SelectedAlgoItem == null)
                {
                    return string.Empty;
                }

                return SelectedAlgoItem.Key;
            }
        }

        /// <summary>
        /// Reads entries separated by ';', each shaped "algoId=name1,name2", and collects the names
        /// for the matching algorithm. For example, "A=x, y;B=z" with algoID "A" splits into "A=x,
        /// y" and "B=z". The first becomes ["A","x, y"], matches, and yields {x, y}. Entries that
        /// do not split into exactly two non-empty parts, such as "A=", are ignored. Repeated
        /// entries for the same algorithm are merged.
        /// </summary>
        private static ISet<string> ParseCustomizedParams(string algoID, string customizedParams)
        {
            HashSet<string> customizedParamSet = new HashSet<string>();
            if (string.IsNullOrEmpty(algoID) || string.IsNullOrEmpty(customizedParams))
            {
                return customizedParamSet;
            }

            var paramList = customizedParams.Split(';').Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToList();
            if (paramList != null && paramList.Count > 0)
            {
                paramList.ForEach(x =>
                {
                    var optimalAlgoParamList = x.Split('=').Select(y => y.Trim()).Where(y => !string.IsNullOrEmpty(y)).ToList();
                    if (optimalAlgoParamList != null && optimalAlgoParamList.Count == 2)
                    {
                        if (optimalAlgoParamList[0] == algoID)
                        {
                            var optimalParamList = optimalAlgoParamList[1].Split(',').Select(y => y.Trim()).Where(y => !string.IsNullOrEmpty(y)).ToList();
                            if (optimalParamList != null && optimalParamList.Count > 0)
                            {
                                optimalParamList.ForEach(y =>
                                {
                                    customizedParamSet.Add(y);
                                });
                            }
                        }
                    }
                });
            }

            return customizedParamSet;
        }

        /// <summary>
        /// Null input gives an empty list. Otherwise non-optional parameters come first and
        /// optional ones after, each group in its original order. Customisable parameters are then
        /// dropped unless their names appear in the customised-parameter setting for this
        /// algorithm.
        /// </summary>
        public static IList<BaseAlgoParam> ParseInputParams(string algoID, IList<BaseAlgoParam> inputParams)
        {
            List<BaseAlgoParam> ret = new List<BaseAlgoParam>();
            if (inputParams == null)
            {
                return ret;
            }

            ret.AddRange(inputParams.Where(x => !(x.IsOptionParam)));
            ret.AddRange(inputParams.Where(x => (x.IsOptionParam)));

            var param = AcctParamHelper
                           .GetInstance()
                           .GetParam(SettingConst.Other_Algo_CustomizedParams, "", "");

            var visibleCustomizedParams = ParseCustomizedParams(algoID, param);
            // Parameters not flagged as customisable are always kept.
            ret.RemoveAll(x => x.IsCustomizeParam && !visibleCustomizedParams.Contains(x.ParamName));

            return ret;
        }

        public event EventHandler SelectionChanged;
        public ModelAlgoInfo SelectedAlgoItem
        {
            get
            {
                return _SelectedAlgoItem;
            }
            set
            {
                if (_SelectedAlgoItem != value)
                {
                    _SelectedAlgoItem = value;
                    this.OnPropertyChanged("SelectedAlgoItem");

                    if (_SelectedAlgoItem != null)
                    {
                        if (_SelectedAlgoItem.Enabled)
                        {
                            // With no helper, or when LoadBaseParam returns null, the null list
                            // reaches ParseInputParams and yields an empty collection.
                            this.InputParam = new ObservableCollection<BaseAlgoParam>(
                       ParseInputParams(this.AlgoId, this.AlgoHelper?.LoadBaseParam(_SelectedAlgoItem.Key)?.ToList()));

                            this.HasOptionalParam = this.InputParam.Any(x => x.IsOptionParam);

                            if (this.HasOptionalParam)
                            {
                                // The filter goes on the default view of the newly created
                                // collection and shows optional parameters only while
                                // ShowOptionalParam is true. The ShowOptionalParam setter
                                // refreshes this view.
                                var cvs = CollectionViewSource.GetDefaultView(this.InputParam) as ListCollectionView;
                                if (cvs != null)
                                {
                                    cvs.Filter = (o) => {
                                        var current = o as BaseAlgoParam;
                                        return !current.IsOptionParam || this.ShowOptionalParam;
                                    };
                                }
                            }
                            // Each newly selected algorithm starts with optional parameters
                            // collapsed. If the flag was true, the setter refreshes the view so
                            // they are hidden again.
                            this.ShowOptionalParam = false;
                        }
                        else
                        {

                            // For a disabled algorithm InputParam is left as it was. The reset to
                            // null is posted to the dispatcher, so this change finishes and raises
                            // SelectionChanged before a later pass clears the selection and the
                            // parameters.
                            WPFMessageBox.Show(string.Format( System.ResourcesHelper.GetResource("Res_TheAlgorithm") + "({0})" + System.ResourcesHelper.GetResource("Res_UnauthorizedPleaseContactAdministrator", WordsType.Administrator), this._SelectedAlgoItem.NameEn), System.ResourcesHelper.GetResource("Res_Remind"), true);

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.SelectedAlgoItem = null;
                            }));
                        }
                    }
                    else
                    {
                        this.InputParam = null;
                    }

                    // Runs for every change, including a change to null, where AlgoId is empty.
                    this.IsSupportAmtTarget = this.AlgoHelper?.IsSupportAmtTarget(this.AlgoId) ?? false;
                    // Raised last, so handlers see the updated parameters and amount-target flag.
                    this.SelectionChanged?.Invoke(this, new EventArgs());
                }

            }
        }

        public bool IsSupportAmtTarget
        {
            get
            {
                return _IsSupportAmtTarget;
            }

            private set
            {
                if (_IsSupportAmtTarget != value)
                {
                    _IsSupportAmtTarget = value;
                    OnPropertyChanged("IsSupportAmtTarget");
                }
            }
        }

        private bool _IsEnableSelectAlgoType = true;
        public bool IsEnableSelectAlgoType
        {
            get { return _IsEnableSelectAlgoType; }
            set
            {
                if (_IsEnableSelectAlgoType != value)
                {
                    _IsEnableSelectAlgoType = value;
                    OnPropertyChanged("IsEnableSelectAlgoType");
                }
            }
        }

        public bool HasOptionalParam
        {
            get
            {
                return _HasOptionalParam;
            }

            set
            {
                if(_HasOptionalParam != value)
                {
                    _HasOptionalParam = value;
                    OnPropertyChanged("HasOptionalParam");
                }
            }
        }

        public bool IsJustViewParams
        {
            get
            {
                return _IsJustViewParams;
            }

            set
            {
                if (_IsJustViewParams != value)
                {
                    _IsJustViewParams = value;
                    OnPropertyChanged("IsJustViewParams");
                }
            }
        }

        public bool ShowOptionalParam
        {
            get
            {
                return _ShowOptionalParam;
            }

            set
            {
                if (_ShowOptionalParam != value)
                {
                    _ShowOptionalParam = value;
                    OnPropertyChanged("ShowOptionalParam");
                    // Refreshing re-applies the filter installed when the algorithm was selected.
                    if (this.HasOptionalParam && this.InputParam != null)
                    {
                        var cvs = CollectionViewSource.GetDefaultView(this.InputParam) as ListCollectionView;
                        if (cvs != null)
                        {
                            cvs.Refresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the default view, so an algorithm hidden by the view filter is not found. In
        /// that case, as with an unknown id, the selection becomes null and the parameters are
        /// cleared.
        /// </summary>
        public void SelectAlgoByID(string algoID, bool isJustViewParams = false)
        {
            var cvs = CollectionViewSource.GetDefaultView(AlgoInfoSource);
            SelectedAlgoItem = cvs.Cast<ModelAlgoInfo>().FirstOrDefault(x => x.Key == algoID);

            this.IsJustViewParams = isJustViewParams;
        }

        #endregion

        #region Input Parameter
        public ObservableCollection<BaseAlgoParam> InputParam
        {
            get
            {
                return mInputParam;
            }

            private set
            {
                mInputParam = value;
                OnPropertyChanged("InputParam");
            }
        }

        /// <summary>
        /// Rebuilds InputParam with only the named parameters, in the order of Params. Names not
        /// present are skipped, and a name listed twice adds the same parameter twice. A null or
        /// empty Params, or an empty InputParam, leaves the list unchanged.
        /// </summary>
        public void FilterInpuParams (string algoid, List<string> Params)
        {
            if (Params != null && Params.Count > 0)
            {
                if (this.InputParam != null && InputParam.Count > 0)
                {
                    List<BaseAlgoParam> paraList = new List<BaseAlgoParam>();
                    foreach (var name in Params)
                    {
                        if (InputParam.FirstOrDefault(a => a.ParamName == name) != null)
                        {
                            var para = InputParam.First(a => a.ParamName == name);
                            if (para != null)
                            {
                                if (name == "startTime" || name == "beginTime")
                                {
                                    // Any exception here, such as a value of an unexpected type,
                                    // is logged and the parameter is still kept.
                                    try
                                    {
                                        if (para is DateTimeHMAlgoParam || para is DateTimeHMSAlgoParam)
                                        {
                                            if ((DateTime)para.Value <= DateTime.Now)
                                            {
                                                para.Value = DateTime.Now;
                                            }
                                        }
                                        else if (para is IntegerAlgoParam)
                                        {
                                            // Integer times are HHmmss numbers, so 09:05:03 gives
                                            // 90503. A start time earlier than that is raised to
                                            // it.
                                            var time1 = long.Parse(DateTime.Now.ToString("HHmmss"));
                                            if ((long)para.Value < time1)
                                            {
                                                para.Value = time1;
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", e.Message, e.StackTrace);
                                    }
                                }
                            }
                            paraList.Add(para);
                        }
                    }

                    // The existing collection is refilled rather than replaced, so the default
                    // view and its optional-parameter filter stay attached.
                    this.InputParam.Clear();
                    this.InputParam.AddRange(paraList);
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Stays null only when a null helper was passed in. Init then returns early and
        /// AlgoInfoSource also stays null.
        /// </summary>
        private AlgoHelper AlgoHelper { get; set; }

        public OldAlgoParamViewModel(Predicate<object> filter = null)
        {
            Init(AlgoHelper.GetInstance(), filter);
        }

        public OldAlgoParamViewModel(AlgoHelper algoHelper, Predicate<object> filter = null, bool isGroup = true)
        {
            Init(algoHelper, filter, isGroup);
        }

        private void Init(AlgoHelper algoHelper, Predicate<object> filter = null, bool isGroup = true)
        {
            if (algoHelper == null)
            {
                return;
            }

            this.AlgoHelper = algoHelper;

            AlgoInfoSource = algoHelper.LoadAlgos();
            var cvs = CollectionViewSource.GetDefaultView(AlgoInfoSource);
            if (isGroup)
            {
                cvs.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
            }

            if (filter != null)
            {
                cvs.Filter = filter;
            }

            // Clears the view's current item so a bound selector starts empty. The field is
            // already null at this point, so the following assignment raises nothing.
            CollectionViewSource.GetDefaultView(AlgoInfoSource).MoveCurrentToPosition(-1);
            SelectedAlgoItem = null;
        }
        #endregion

        #region IDataErrorInfo
        /// <summary>
        /// False with no selection or no parameter list. Otherwise true only when every parameter
        /// passes IsParamValide, so an empty list counts as valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(AlgoId) || this.InputParam == null)
                {
                    return false;
                }


                return this.InputParam.FirstOrDefault(x => !x.IsParamValide()) == null;
            }
        }

        /// <summary>
        /// A null parameter list yields an empty list rather than null.
        /// </summary>
        public List<BaseAlgoParam> GetInvalideParams()
        {
            return this.InputParam?.Where(x => !x.IsParamValide())?.ToList() ?? new List<BaseAlgoParam>();
        }

        #region IDataErrorInfo Members
        string IDataErrorInfo.Error
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Ignores columnName and reports only a missing algorithm selection. Each query also asks
        /// WPF to re-evaluate command CanExecute states.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                CommandManager.InvalidateRequerySuggested();

                if (string.IsNullOrEmpty(AlgoId))
                {
                    return System.ResourcesHelper.GetResource("Res_PleaseSelectAlgoType");
                }

                return null;
            }
        }
        #endregion
        #endregion
    }
}
