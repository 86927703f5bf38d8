/*
 * Lets the user choose an algorithm and edit its parameters. Init fills AlgoInfoSource and
 * OTCAlgoInfoSource from the helper, then sets grouping and an optional filter on AlgoInfoSource's
 * default view. Each selection runs SelectedAlgoItemChanged, whether it comes from a binding,
 * SelectAlgoByID or OTCSelectAlgoByID. That method rebuilds InputParam from the helper's base
 * parameters, trims customised parameters by the account setting, installs the view filter and
 * raises SelectionChanged. The OTC list methods refill OTCAlgoInfoSource with copies of allowed
 * algorithms, while IsValid, GetInvalideParams and the IDataErrorInfo indexer report on the
 * selection and its parameters.
 */
using CATSBizManager_CSharp;
using Microsoft.Xaml.Behaviors;
using MessageBoxUtils;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common.Behaviors;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.OTC;
using WCATSWPF.ViewModel.Trade.EQD;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    /// <summary>
    /// Binding validation through IDataErrorInfo only checks that an algorithm is selected;
    /// per-parameter checks are exposed through IsValid and GetInvalideParams.
    /// </summary>
    public class AlgoParamViewModel : CloseableViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Set in Init from the helper; its default view holds the grouping, the caller's filter
        /// and the current-item state that SelectAlgoByID searches.
        /// </summary>
        private List<ModelAlgoInfo> mAlgoInfoSource;
        public List<ModelAlgoInfo> AlgoInfoSource
        {
            get { return mAlgoInfoSource; }
            private set
            {
                mAlgoInfoSource = value;
                OnPropertyChanged("AlgoInfoSource");
            }
        }
       
        /// <summary>
        /// Gets every algorithm the helper loads in Init; the two OTC list methods clear it and
        /// refill it with chosen copies, and OTCSelectAlgoByID searches it.
        /// </summary>
        private ObservableCollection<ModelAlgoInfo> _OTCAlgoInfoSource = new ObservableCollection<ModelAlgoInfo>();
        public ObservableCollection<ModelAlgoInfo> OTCAlgoInfoSource
        {
            get
            {
                return _OTCAlgoInfoSource;
            }
            set
            {
                UpdateProperty(ref _OTCAlgoInfoSource, value, "OTCAlgoInfoSource");
            }
        }
        /// <summary>
        /// Key of the selected algorithm, or an empty string when nothing is selected; IsValid and
        /// the IDataErrorInfo indexer treat empty as no algorithm chosen.
        /// </summary>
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
        /// 解析自定义参数
        /// </summary>
        /// <param name="algoID"></param>
        /// <param name="customizedParams"></param>
        /// <returns></returns>
        public static ISet<string> ParseCustomizedParams(string algoID, string customizedParams)
        {
            // The setting is a semicolon-separated list of entries shaped id=name,name. For algoID
            // "X" and "X=a, b; Y=c; X=d" the result is {a, b, d}: entries for other ids are
            // ignored, repeated entries for the same id merge, and the set drops duplicate names.
            HashSet<string> visibleCustomizedParams = new HashSet<string>();
            // Null or empty input on either side yields an empty set, which later hides every
            // customised parameter.
            if (string.IsNullOrEmpty(algoID) || string.IsNullOrEmpty(customizedParams)) return visibleCustomizedParams;
            List<string> lstAlgoParams = customizedParams.Split(';').Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToList();
            if (lstAlgoParams != null && lstAlgoParams.Count > 0)
            {
                lstAlgoParams.ForEach(x =>
                {
                    List<string> lstParams = x.Split('=').Select(y => y.Trim()).Where(y => !string.IsNullOrEmpty(y)).ToList();
                    // An entry is used only if splitting on '=' leaves exactly two non-empty
                    // parts, so "X=" or "X=a=b" is skipped.
                    if (lstParams != null && lstParams.Count == 2)
                    {
                        // The id comparison is an exact, case-sensitive string match.
                        if (lstParams[0] == algoID)
                        {
                            List<string> lstParamsName = lstParams[1].Split(',').Select(y => y.Trim()).Where(y => !string.IsNullOrEmpty(y)).ToList();
                            if (lstParamsName != null && lstParamsName.Count > 0)
                            {
                                lstParamsName.ForEach(y =>
                                {
                                    visibleCustomizedParams.Add(y);
                                });
                            }
                        }
                    }
                });

            }
            return visibleCustomizedParams;
        }

        /// <summary>
        /// 解析输入的参数
        /// </summary>
        /// <param name="algoID"></param>
        /// <param name="inputParams"></param>
        /// <returns></returns>
        public static IList<BaseAlgoParam> ParseInputParams(string algoID, IList<BaseAlgoParam> inputParams)
        {
            // Returns a new list and leaves the input list as it was; null input gives an empty
            // list.
            List<BaseAlgoParam> algoParamItemList = new List<BaseAlgoParam>();
            if (inputParams == null)
            {
                return algoParamItemList;
            }

            //优先按照非可选参数排序
            algoParamItemList.AddRange(inputParams.Where(x => !x.IsOptionParam).ToList());
            // Both Where passes keep input order, so this is a stable split: required parameters
            // in their original order, then optional ones in theirs.
            algoParamItemList.AddRange(inputParams.Where(x => x.IsOptionParam).ToList());

            //读取自定义算法参数
            string customizedParams = AcctParamHelper.GetInstance().GetParam(SettingConst.Other_Algo_CustomizedParams, "", "");
            // Customised parameters survive only when the account setting names them for this
            // algorithm; parameters not flagged as customised are never removed here.
            ISet<string> visibleCustomizedParams = ParseCustomizedParams(algoID, customizedParams);
            algoParamItemList.RemoveAll(x => x.IsCustomizeParam && !visibleCustomizedParams.Contains(x.ParamName));

            return algoParamItemList;
        }
        #region 属性或事件
        //算法选择更改后，通知外部
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Assigning a different item runs SelectedAlgoItemChanged synchronously after the change
        /// notification; assigning the same reference does nothing.
        /// </summary>
        private ModelAlgoInfo _SelectedAlgoItem;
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
                    OnPropertyChanged("SelectedAlgoItem");
                    SelectedAlgoItemChanged();
                }
            }
        }

        /// <summary>
        /// 输入参数第一个值TextBox是否获取焦点
        /// </summary>
        private bool _ShouldFocusInput;
        /// <summary>
        /// SelectedAlgoItemChanged pulses this true and then false, so a bound focus behavior sees
        /// a fresh change on every selection.
        /// </summary>
        public bool ShouldFocusInput
        {
            get
            {
                return _ShouldFocusInput;
            }
            set
            {
                _ShouldFocusInput = value;
                OnPropertyChanged("ShouldFocusInput");
            }
        }

        /// <summary>
        /// 第一次加载不焦点
        /// </summary>
        private bool _isFirstLoad = true;
        /// <summary>
        /// Until the view calls this, selection changes skip the focus pulse, so selections made
        /// before the view has loaded do not move focus.
        /// </summary>
        public void OnViewLoaded()
        {
            _isFirstLoad = false;
        }
        
        #endregion

        #region 辅助方法
        /// <summary>
        /// Called from the SelectedAlgoItem setter, and being public it can also be called directly
        /// for the current item. An enabled item rebuilds the parameter list and filter, a disabled
        /// item shows a message and queues a reset to null, and null clears InputParam. All three
        /// cases then refresh IsSupportAmtTarget and raise SelectionChanged.
        /// </summary>
        public void SelectedAlgoItemChanged()
        {
            if (_SelectedAlgoItem != null)
            {
                if (_SelectedAlgoItem.Enabled)
                {
                    // 更新算法名称搜寻关键字
                    AlgoName = _SelectedAlgoItem.NameEn + "（" + _SelectedAlgoItem.Name + "）";

                    // With a null AlgoHelper the null-conditional gives null and ParseInputParams
                    // returns an empty list, so InputParam becomes empty rather than null. A new
                    // collection replaces the old one, so the filter set below applies to the new
                    // collection's default view.
                    InputParam = new ObservableCollection<BaseAlgoParam>(ParseInputParams(AlgoId, AlgoHelper?.LoadBaseParam(_SelectedAlgoItem.Key, false).ToList()));

                    // The setting is read again, so the filter below works from the same names
                    // that ParseInputParams applied.
                    ISet<string> visibleCustomizedParams = ParseCustomizedParams(AlgoId, AcctParamHelper.GetInstance().GetParam(SettingConst.Other_Algo_CustomizedParams, "", ""));

                    // Gathers the parameters that the setting names explicitly for this algorithm.
                    List<BaseAlgoParam> lstShowParams = new List<BaseAlgoParam>();
                    foreach (string item in visibleCustomizedParams) {
                        BaseAlgoParam baseAlgoParamItem = InputParam.FirstOrDefault(x => x.ParamName == item);
                        if (baseAlgoParamItem != null)
                        {
                            lstShowParams.Add(baseAlgoParamItem);
                        }
                    }

                    // True when at least one optional parameter is not named in the setting, that
                    // is, when the filter hides some optional input that a show-all toggle could
                    // reveal.
                    HasOptionalParam = InputParam.Except(lstShowParams).ToList().Any(x => x.IsOptionParam && !visibleCustomizedParams.Contains(x.ParamName));
                    // This resets the toggle for each new algorithm. It runs before the filter
                    // below is set, so any show-all filter its setter installs is replaced.
                    ShowOptionalParam = false;
                    // The cast yields null if the default view is not a ListCollectionView; then
                    // no filter is installed and every parameter shows.
                    ListCollectionView icv = CollectionViewSource.GetDefaultView(InputParam) as ListCollectionView;
                    if (icv != null)
                    {
                        // Required parameters always pass, and optional ones pass only when the
                        // setting names them. Other optional parameters are revealed by the
                        // ShowOptionalParam setter, which replaces this filter.
                        icv.Filter = (o =>
                        {
                            BaseAlgoParam obj = o as BaseAlgoParam;
                            return obj.IsOptionParam
                                 ? visibleCustomizedParams.Contains(obj.ParamName)
                                 : !obj.IsOptionParam || ShowOptionalParam;
                        });
                    }
                    // After the view has loaded, focus is pulsed: true now, then false after a 5
                    // ms delay on the captured synchronization context.
                    if (!_isFirstLoad)
                    {
                        ShouldFocusInput = true;
                        // FromCurrentSynchronizationContext needs a current SynchronizationContext
                        // on the calling thread and throws without one, so this path expects to
                        // run on the UI thread.
                        Task.Delay(5).ContinueWith((_) =>
                        {
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() => ShouldFocusInput = false);
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                }
                else
                {
                    // The message inserts the English name between two resource strings.
                    // InputParam still holds the previous algorithm's parameters until the queued
                    // reset below runs.
                    WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_TheAlgorithm") + "({0})" + ResourcesHelper.GetResource("Res_UnauthorizedPleaseContactAdministrator"), _SelectedAlgoItem.NameEn), ResourcesHelper.GetResource("Res_Remind"), true);
                    // The reset is queued rather than done inline, so the setter still on the
                    // stack finishes first; when it runs, the null assignment re-enters this
                    // method through the null branch.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        SelectedAlgoItem = null;
                    });
                }
            }
            else
            {
                // Null rather than empty, so IsValid returns false and GetInvalideParams returns
                // an empty list.
                InputParam = null;
            }
            // Falls back to false when there is no helper; for a disabled item it is computed for
            // that item's id until the queued reset runs.
            IsSupportAmtTarget = AlgoHelper?.IsSupportAmtTarget(AlgoId) ?? false;
            // Raised on every call, including the disabled and null cases, so listeners also see a
            // disabled item briefly selected before it is reset.
            SelectionChanged?.Invoke(this, new EventArgs());
        }

        private bool _IsSupportAmtTarget;
        public bool IsSupportAmtTarget
        {
            get { return _IsSupportAmtTarget; }
            private set { if (_IsSupportAmtTarget != value) { _IsSupportAmtTarget = value; OnPropertyChanged("IsSupportAmtTarget"); } }
        }
        private bool _IsEnableSelectAlgoType = true;
        /// <summary>
        /// 是否可以选择算法类型
        /// </summary>
        public bool IsEnableSelectAlgoType
        {
            get { return _IsEnableSelectAlgoType; }
            set { if (_IsEnableSelectAlgoType != value) { _IsEnableSelectAlgoType = value; OnPropertyChanged("IsEnableSelectAlgoType"); } }
        }

        private bool _HasOptionalParam;
        /// <summary>
        /// Set by SelectedAlgoItemChanged; the ShowOptionalParam setter only swaps filters when
        /// this is true.
        /// </summary>
        public bool HasOptionalParam
        {
            get { return _HasOptionalParam; }
            set { if (_HasOptionalParam != value) { _HasOptionalParam = value; OnPropertyChanged("HasOptionalParam"); } }
        }

        private bool _IsJustViewParams;
        public bool IsJustViewParams
        {
            get { return _IsJustViewParams; }
            set { if (_IsJustViewParams != value) { _IsJustViewParams = value; OnPropertyChanged("IsJustViewParams"); } }
        }

        private bool _ShowOptionalParam;
        public bool ShowOptionalParam
        {
            get { return _ShowOptionalParam; }
            set { if (_ShowOptionalParam != value) { _ShowOptionalParam = value; OnPropertyChanged("ShowOptionalParam");
                    // Only a real change, with hidden optional parameters and a current list,
                    // installs a filter that lets every parameter through. Setting the value back
                    // to false keeps that filter; only the next SelectedAlgoItemChanged installs
                    // the restricted one again.
                    if (HasOptionalParam)
                    {
                        if (InputParam != null)
                        {
                            ListCollectionView icv = CollectionViewSource.GetDefaultView(InputParam) as ListCollectionView;
                            if (icv != null)
                            {
                                icv.Filter = (o =>
                                {
                                    return true;
                                });
                            }
                        }
                    }
                } }
        }

        private string _AlgoName;
        public string AlgoName
        {
            get { return _AlgoName; }
            set { if (_AlgoName != value) { _AlgoName = value; OnPropertyChanged("AlgoName"); } }
        }

        /// <summary>
        /// Searches AlgoInfoSource's default view, whose enumeration applies the filter given to
        /// the constructor. An id that is unknown, or known but filtered out, selects null.
        /// </summary>
        public void SelectAlgoByID(string algoID, bool isJustViewParams = false) 
        {
            ICollectionView view;
            view = CollectionViewSource.GetDefaultView(AlgoInfoSource);
            this.SelectedAlgoItem = view.Cast<ModelAlgoInfo>().FirstOrDefault(x => x.Key == algoID);
            // Assigned after the selection, so SelectionChanged handlers run while the previous
            // IsJustViewParams value is still in place.
            this.IsJustViewParams = isJustViewParams;
        }

        public void OTCSelectAlgoByID(string algoID)
        {
            ICollectionView view;
            view = CollectionViewSource.GetDefaultView(OTCAlgoInfoSource);
            // The same lookup over OTCAlgoInfoSource, whose view gets no filter in this class;
            // IsJustViewParams is left as it was.
            this.SelectedAlgoItem = view.Cast<ModelAlgoInfo>().FirstOrDefault(x => x.Key == algoID);
        }

        private ObservableCollection<BaseAlgoParam> mInputParam;
        public ObservableCollection<BaseAlgoParam> InputParam
        {
            get { return mInputParam; }
            private set
            {
                mInputParam = value;
                OnPropertyChanged("InputParam");
            }
        }

        /// <summary>
        /// Reduces InputParam to the named parameters, in the order given by Params, and drops the
        /// rest. Names not found in InputParam are skipped, and a repeated name adds the same
        /// parameter twice.
        /// </summary>
        public void FilterInpuParams(string algoid, List<string> Params)
        {
            // A null or empty name list leaves InputParam untouched rather than emptying it.
            if (Params != null && Params.Count > 0)
            {
                if (InputParam != null && InputParam.Count > 0)
                {
                    List<BaseAlgoParam> lstTemp = new List<BaseAlgoParam>();
                    Params.ForEach(name =>
                    {                  
                        if (InputParam.FirstOrDefault(a => a.ParamName == name) != null) 
                        {
                            BaseAlgoParam baseAlgoParam = (InputParam.FirstOrDefault(a => a.ParamName == name));
                            if (baseAlgoParam != null)
                            {
                                // Start-time parameters are moved forward so they do not lie in
                                // the past.
                                if (name == "startTime" || name == "beginTime")
                                {
                                    try
                                    {
                                        if (baseAlgoParam is DateTimeHMAlgoParam ||
                                            baseAlgoParam is DateTimeHMSAlgoParam)
                                        {
                                            // For DateTime values, any time at or before now is
                                            // replaced by the current DateTime.Now.
                                            if ((DateTime)baseAlgoParam.Value <= DateTime.Now)
                                            {
                                                baseAlgoParam.Value = DateTime.Now;
                                            }
                                        }
                                        else if (baseAlgoParam is IntegerAlgoParam)
                                        {
                                            // Integer times are compared as HHmmss numbers: at
                                            // 09:30:05 the bound is 93005, so a value of 93000
                                            // becomes 93005 and a value of 100000 is kept.
                                            long dateTimeint = long.Parse(DateTime.Now.ToString("HHmmss"));
                                            if ((long)baseAlgoParam.Value < dateTimeint)
                                            {
                                                baseAlgoParam.Value = dateTimeint;
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {

                                        // A cast or parse failure is logged, and the parameter is
                                        // still kept with its previous value.
                                        WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", e.Message, e.StackTrace);
                                    }
                                }

                            }

                            lstTemp.Add(baseAlgoParam);
                        }
                    });

                    // Items are replaced inside the same collection, so the default view and the
                    // filter set in SelectedAlgoItemChanged keep applying.
                    InputParam.Clear();
                    InputParam.AddRange(lstTemp);
                }
            }
        }
        #endregion
        
        #region 构造方法
        /// <summary>
        /// Set only by the constructor that takes a helper; the OTC list methods load from this
        /// field, while the rest of the class uses the AlgoHelper property set in Init.
        /// </summary>
        private AlgoHelper _algoHelper;
        public AlgoParamViewModel(System.Predicate<object> filter = null)
        {
            // Uses the shared helper instance and always groups the list.
            Init(AlgoHelper.GetInstance(), filter);
        }

        /// <summary>
        /// Passing isGroup as false skips the group description on the algorithm list.
        /// </summary>
        public AlgoParamViewModel(AlgoHelper algoHelper, System.Predicate<object> filter = null, bool isGroup = true)
        {
            _algoHelper = algoHelper;
            Init(algoHelper, filter, isGroup);
        }

        private AlgoHelper AlgoHelper { get; set;}

        /// <summary>
        /// A null helper returns at once, leaving AlgoHelper and AlgoInfoSource null and
        /// OTCAlgoInfoSource empty.
        /// </summary>
        private void Init(AlgoHelper algoHelper, System.Predicate<object> filter = null, bool isGroup = true)
        {
            if (algoHelper == null)
            {
                return;
            }
           
            this.AlgoHelper = algoHelper;

            AlgoInfoSource = algoHelper.LoadAlgos();
            // The OTC source gets the result of a second LoadAlgos call, added to the existing
            // collection instance instead of replacing it.
            OTCAlgoInfoSource.AddRange(algoHelper.LoadAlgos());


            ICollectionView view;
            view = CollectionViewSource.GetDefaultView(AlgoInfoSource);
            if (isGroup)
            {
                //按照组名称排序
                view.GroupDescriptions.Clear();

                // The group containing RALVEVEL_HT is passed to DynamicTopGroupComparer. If that
                // algorithm is absent, null is passed.
                string firstGroupName = AlgoInfoSource.FirstOrDefault(x => x.AlgoInfo.sAlgoId == "RALVEVEL_HT")?.GroupName;
                // Groups by GroupName; DynamicTopGroupComparer orders the groups starting from the
                // name found above.
                view.GroupDescriptions.Add(new PropertyGroupDescription("GroupName")
                {
                    CustomSort = new Common.Comparers.DynamicTopGroupComparer(firstGroupName)
                });
            }

            // The caller's predicate becomes the view filter, which also limits what
            // SelectAlgoByID can find.
            if (filter != null)
            {
                view.Filter = filter;
            }

            // Clears the view's current item, so a bound selector starts with nothing selected.
            CollectionViewSource.GetDefaultView(AlgoInfoSource).MoveCurrentToPosition(-1);
            // The field already starts null, so this assignment changes nothing and
            // SelectedAlgoItemChanged does not run; InputParam stays null until a real selection.
            this.SelectedAlgoItem = null;

        }

        /// <summary>
        /// Makes a deep copy through a JSON round trip. Null input gives an empty list, and any
        /// serialization failure is logged and also gives an empty list, so callers cannot tell a
        /// failure from an empty source.
        /// </summary>
        public List<T> Clone<T>(List<T> list)
        {
            if (list == null)
            {
                return new List<T>();
            }

            try
            {
                // With IgnoreSerializableAttribute false, Json.NET serializes types marked
                // [Serializable] by their fields; TypeNameHandling.None writes no type names, so
                // every element comes back as T itself.
                var setting = new JsonSerializerSettings
                {
                    ContractResolver = new DefaultContractResolver() { IgnoreSerializableAttribute = false },
                    TypeNameHandling = TypeNameHandling.None
                };

                return JsonConvert.DeserializeObject<List<T>>(JsonConvert.SerializeObject(list, setting), setting);
            }
            catch (Exception ex)
            {

                WHelper.AppendEventLog(LogLevel.Error, "Clone Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                return new List<T>();
            }
        }

        /// <summary>
        ///  OTC FilterInpuParams
        /// </summary>
        /// <param name="AlgoIds"></param>
        public void OTCFilterAlgoInfoSource(List<string> AlgoIds)
        {
            // Clearing the selection first runs SelectedAlgoItemChanged with null, so InputParam
            // is null before the list changes.
            SelectedAlgoItem = null;
            this.OTCAlgoInfoSource.Clear();
            if (AlgoIds != null && AlgoIds.Count > 0)
            {
                // The items added here are JSON copies, so edits to them leave the objects
                // LoadAlgos returned untouched; a null field gives an empty copy and adds nothing.
                var TempAlgoInfoSource = Clone(_algoHelper?.LoadAlgos());
                // Output order follows AlgoIds, not the helper's order. An id that is unknown, has
                // no AlgoInfo, or matches none of the ids below is skipped, and a repeated id adds
                // the same copy again.
                AlgoIds.ForEach(id =>
                {
                    var modelAlgoInfo = TempAlgoInfoSource?.Find(a => a.AlgoInfo.sAlgoId == id);
                    if(modelAlgoInfo == null || modelAlgoInfo?.AlgoInfo == null)
                    {
                        return;
                    }
                    // Each check below admits one OTCAlgoTradeHelper id; a match adds the copy and
                    // stops.
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_DMA)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_TWAP)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_VWAP)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_POV)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_SmartPOV)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_SmartTWAP)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_SmartVWAP)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_Sniper)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_Dynamic)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_Iceberg)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_MOO)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_MOC)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_QMOC)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_KFVWAPPlus)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_KFVWAPCore)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_KFTWAPPlus)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_KFTWAPCore)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_KFPOVCore)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }                    
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_FTAIWAP)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_FTAIWAPPlus)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_HXVWAP)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == OTCAlgoTradeHelper.AlgoID_HXTWAP)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                });
                
            }
        }

        /// <summary>
        ///  OTC FilterInpuParams
        /// </summary>
        /// <param name="AlgoIds"></param>
        public void OTCSWAPAlgoInfoSource(List<string> AlgoIds)
        {
            // Same flow as OTCFilterAlgoInfoSource, but with a shorter list of EQDAlgoTradeHelper
            // ids and rewritten display names.
            SelectedAlgoItem = null;
            this.OTCAlgoInfoSource.Clear();
            if (AlgoIds != null && AlgoIds.Count > 0)
            {
                var TempAlgoInfoSource = Clone(_algoHelper?.LoadAlgos());

                AlgoIds.ForEach(id =>
                {
                    var modelAlgoInfo = TempAlgoInfoSource?.Find(a => a.AlgoInfo.sAlgoId == id);
                    if (modelAlgoInfo == null || modelAlgoInfo?.AlgoInfo == null)
                    {
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == EQDAlgoTradeHelper.AlgoID_DMA)
                    {
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }

                    // The renames change only the cloned AlgoInfo, so the objects LoadAlgos
                    // returned keep their original names.
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == EQDAlgoTradeHelper.AlgoID_TWAP)
                    {
                        modelAlgoInfo.AlgoInfo.sAlgoName = "TWAP3";
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == EQDAlgoTradeHelper.AlgoID_VWAP)
                    {
                        modelAlgoInfo.AlgoInfo.sAlgoName = "VWAP3";
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                        return;
                    }
                    // This is the last check, so it needs no return.
                    if (modelAlgoInfo.AlgoInfo.sAlgoId == EQDAlgoTradeHelper.AlgoID_POV)
                    {
                        modelAlgoInfo.AlgoInfo.sAlgoName = "VolumeInline3";
                        this.OTCAlgoInfoSource.Add(modelAlgoInfo);
                    }
                   
                });

            }
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// False when no algorithm is selected or InputParam is null; otherwise true only when
        /// every parameter passes IsParamValide, so an empty list counts as valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(AlgoId))
                {
                    return false;
                }

                return InputParam != null && InputParam.FirstOrDefault(x => !x.IsParamValide()) == null;
            }
        }

        /// <summary>
        /// Never null: it is empty when nothing is selected or when every parameter is valid.
        /// </summary>
        public List<BaseAlgoParam> GetInvalideParams()
        {
            return InputParam?.Where(x => !x.IsParamValide()).ToList() ?? new List<BaseAlgoParam>();
        }

        #endregion

        #region  IDataErrorInfo

        /// <summary>
        /// No object-level error is reported; all messages come from the indexer.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Runs on every validation query from a binding, so commands re-evaluate their
                // CanExecute whenever validation runs.
                CommandManager.InvalidateRequerySuggested();
                // Every column gets the same prompt while no algorithm is selected, and null
                // otherwise; parameter values are not checked here.
                if (string.IsNullOrEmpty(AlgoId))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSelectAlgoType");
                }

                // 其余控件输入相关校验
                return null;
            }
        }

        #endregion
    }
}
