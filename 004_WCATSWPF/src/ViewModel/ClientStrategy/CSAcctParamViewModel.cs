/*
 * Builds the parameter table shown for the selected account. At construction it reads the
 * parameter rows of the PythonStrategy.rc category once, sets up a lock-synchronized view over the
 * displayed collection, and rebuilds the table whenever its own account selector changes account.
 * A rebuild starts from SYS rows that have neither account nor account type. It then lets more
 * specific rows overwrite their values, takes display names, descriptions and sort order from a
 * fixed key table, and sorts by that order. The selector class at the end offers an account only
 * when it is valid.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.ClientStrategy
{
    /// <summary>
    /// CS账户参数项
    /// </summary>
    public class CSAcctParamItemViewModel : BaseViewModel
    {
        #region Var
        /// <summary>
        /// Backing fields for the bindable properties below; each setter returns early on an equal
        /// value, so assigning the same value raises no change notification.
        /// </summary>
        private string _Category = string.Empty;
        private string _ParamKey = string.Empty;
        private string _ParamName = string.Empty;
        private string _ParamValue = string.Empty;
        private string _ParamDesc = string.Empty;
        /// <summary>
        /// Sort key for the displayed table; rows whose key is not in the fixed description table
        /// keep 0 and sort ahead of the described ones.
        /// </summary>
        private int _Index = 0;
        #endregion

        #region Interface
        /// <summary>
        /// 配置文件的种类
        /// </summary>
        public string Category
        {
            get
            {
                return _Category;
            }
            set
            {
                if (_Category == value)
                    return;

                _Category = value;
                OnPropertyChanged(nameof(Category));
            }
        }

        /// <summary>
        /// key
        /// </summary>
        public string ParamKey
        {
            get
            {
                return _ParamKey;
            }
            set
            {
                if (_ParamKey == value)
                    return;

                _ParamKey = value;
                OnPropertyChanged(nameof(ParamKey));
            }
        }

        /// <summary>
        /// 参数名称
        /// </summary>
        public string ParamName
        {
            get
            {
                return _ParamName;
            }
            set
            {
                if (_ParamName == value)
                    return;

                _ParamName = value;
                OnPropertyChanged(nameof(ParamName));
            }
        }

        /// <summary>
        /// 参数值
        /// </summary>
        public string ParamValue
        {
            get
            {
                return _ParamValue;
            }
            set
            {
                if (_ParamValue == value)
                    return;

                _ParamValue = value;
                OnPropertyChanged(nameof(ParamValue));
            }
        }

        /// <summary>
        /// 参数描述
        /// </summary>
        public string ParamDesc
        {
            get
            {
                return _ParamDesc;
            }
            set
            {
                if (_ParamDesc == value)
                    return;

                _ParamDesc = value;
                OnPropertyChanged(nameof(ParamDesc));
            }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                if (_Index == value)
                    return;

                _Index = value;
                OnPropertyChanged(nameof(Index));
            }
        }
        #endregion

        public CSAcctParamItemViewModel()
        {

        }
    }

    /// <summary>
    /// CS账户参数
    /// </summary>
    public class CSAcctParamViewModel : CloseableViewModel
    {
        #region Const
        /// <summary>
        /// Value of the catsAcct column that marks system-wide rows; these rows decide which keys
        /// are displayed and give the lowest-priority values.
        /// </summary>
        const string SYS = "SYS";
        /// <summary>
        /// Category name handed to AcctParamHelper; only rows of this category are loaded.
        /// </summary>
        const string PythonCategory = "PythonStrategy.rc";
        #endregion

        #region Var

        /// <summary>
        /// 需要展示给前端的不同账户的参数集合
        /// </summary>
        ObservableCollection<CSAcctParamItemViewModel> _ParamItems { get; set; } = new ObservableCollection<CSAcctParamItemViewModel>();

        /// <summary>
        /// python配置参数列表
        /// </summary>
        List<AcctParamItem> _PythonAcctParams = new List<AcctParamItem>();

        /// <summary>
        /// 参数字典，key为参数key,value为界面展示的信息
        /// </summary>
        private static Dictionary<String, CSAcctParamItemViewModel> _AcctPramDic = new Dictionary<String, CSAcctParamItemViewModel>()
        {
            { "DataService.RIndex.ExchangeForbidden.SH", new CSAcctParamItemViewModel(){ParamName = "禁止交易上海交易所的标的",ParamDesc = "1:禁止  0:允许",Index = 1 }},
            { "DataService.RIndex.ExchangeForbidden.SZ", new CSAcctParamItemViewModel(){ParamName = "禁止交易深圳交易所的标的",ParamDesc = "1:禁止  0:允许",Index = 2 }},
            { "DataService.RIndex.FailOrderPercent", new CSAcctParamItemViewModel(){ParamName = "允许委托失败比例",ParamDesc = "",Index = 3 }},
            { "DataService.RIndex.FailOrderPercentBaseCount", new CSAcctParamItemViewModel(){ParamName = "允许委托失败比例判断基数",ParamDesc = "",Index = 4 }},
            { "DataService.RIndex.FailOrderContinueCount", new CSAcctParamItemViewModel(){ParamName = "允许连续委托失败次数",ParamDesc = "",Index = 5 }},
            { "DataService.RIndex.OrderRCEnable", new CSAcctParamItemViewModel(){ParamName = "委托风控开关",ParamDesc = "1:开, 0:关",Index = 6 }},
            { "DataService.RIndex.OrderEnable", new CSAcctParamItemViewModel(){ParamName = "委托权限开关",ParamDesc = "1:开, 0:关",Index = 7 }},
            { "DataService.RIndex.StraetgyRCEnable", new CSAcctParamItemViewModel(){ParamName = "策略风控开关",ParamDesc = "1:开, 0:关",Index = 8 }},
            { "DataService.RIndex.StrategyEnable", new CSAcctParamItemViewModel(){ParamName = "是否允许在策略框架中启动算法交易、扫盘等功能",ParamDesc = "1:开, 0:关",Index = 9 }},
            { "DataService.RIndex.FailOrderCount", new CSAcctParamItemViewModel(){ParamName = "允许委托失败次数",ParamDesc = "",Index = 10 }},
            { "DataService.RIndex.RejectOrderCount", new CSAcctParamItemViewModel(){ParamName = "允许拒单次数",ParamDesc = "",Index = 11 }},
            { "DataService.RIndex.FailCancelCount", new CSAcctParamItemViewModel(){ParamName = "允许撤单失败次数",ParamDesc = "",Index = 12}},
            { "DataService.RIndex.OrderCountPerTimeUnit", new CSAcctParamItemViewModel(){ParamName = "允许单位时间下单数",ParamDesc = "",Index = 13 }},
            { "DataService.RIndex.MustUserConfirmOrder", new CSAcctParamItemViewModel(){ParamName = "是否必须确认订单",ParamDesc = "1:是, 0:否",Index = 14 }},
            { "DataService.RIndex.SameCancelCount", new CSAcctParamItemViewModel(){ParamName = "允许一笔订单最大撤单次数",ParamDesc = "",Index = 15 }},
            { "DataService.RIndex.TimeUnitMilliseconds", new CSAcctParamItemViewModel(){ParamName = "单位时间毫秒数",ParamDesc = "",Index = 16 }},
            { "DataService.RIndex.StrategyCountPerTimeUnit", new CSAcctParamItemViewModel(){ParamName = "允许单位时间内启动算法交易、扫盘等功能的实例数量",ParamDesc = "",Index = 17 }},
            { "DataService.RIndex.FailStrategyCount", new CSAcctParamItemViewModel(){ParamName = "允许启动策略失败次数",ParamDesc = "",Index = 18 }},
            { "DataService.RIndex.RejectOrderPercent", new CSAcctParamItemViewModel(){ParamName = "允许拒单比例",ParamDesc = "",Index = 19 }},
            { "DataService.RIndex.RejectOrderPercentBaseCount", new CSAcctParamItemViewModel(){ParamName = "允许拒单比例判断基数",ParamDesc = "",Index = 20 }},
            { "DataService.RIndex.OptionOrderCodeCountPerTimeUnit", new CSAcctParamItemViewModel(){ParamName = "期权账户允许单位时间下单合约数量",ParamDesc = "",Index = 21 }},
            { "DataService.RIndex.UserConfirmOrder", new CSAcctParamItemViewModel(){ParamName = "订单确认",ParamDesc = "1:是, 0:否",Index = 22 }},
        };
        #endregion

        /// <summary>
        /// Collection view over _ParamItems, created with the same lock object that is registered
        /// for WPF collection synchronization, so the view and the rebuild code coordinate through
        /// SyncObject.
        /// </summary>
        public SyncNeedListCollecitonView View { get; set; }

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        /// <summary>
        /// Lock object for the synchronization registration and the view; the initializer creates
        /// it before the constructor registers it.
        /// </summary>
        private object SyncObject { get; set; } = new object();

        public CSAcctParamViewModel()
        {
            // The collection and its view are set up before the first rebuild fills the
            // collection, so the view exists when rows are added.
            BindingOperations.EnableCollectionSynchronization(_ParamItems, SyncObject);
            View = SyncNeedListCollecitonView.SafeCreateView(_ParamItems, SyncObject);
            AccountComprehensiveInfo= new CSAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            // Parameter rows are read only here, so later account changes rebuild from this same
            // loaded list rather than reloading it.
            _PythonAcctParams = AcctParamHelper.GetInstance().GetParamListByCategory(PythonCategory);
            // Fills the table for whichever account the selector holds at construction.
            OnCurrentAccountChanged();
        }

        /// <summary>
        /// Every account switch in the selector rebuilds the table from scratch.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            OnCurrentAccountChanged();
        }

        /// <summary>
        /// 账户发生变更的时候需要重新生成需要展示的参数
        /// </summary>
        private void OnCurrentAccountChanged()
        {
            // Because the collection is cleared first, no account, or an account without a type or
            // number, leaves the table empty.
            _ParamItems.Clear();
            var curAccountModel = AccountComprehensiveInfo.CurrentAccount;
            if(curAccountModel!=null
                && !curAccountModel.AcctType.IsNullOrEmptyOrWhiteSpace() 
                && !curAccountModel.Account.IsNullOrEmptyOrWhiteSpace())
            {
                List<CSAcctParamItemViewModel> tmpParams = new List<CSAcctParamItemViewModel>();
                // Only system rows define which keys appear; a key that is set for a specific
                // account or account type but has no SYS default is never shown.
                var sysParams = _PythonAcctParams.Where(x => x.catsAcct == SYS).ToList();
                if (sysParams != null && sysParams.Count > 0)
                {
                    sysParams.ForEach(x =>
                    {
                        // The fixed table supplies name, description and sort index; for an
                        // unknown key tmpCSAcctPramItem stays null, so the raw key is shown as the
                        // name, with an empty description and index 0.
                        _AcctPramDic.TryGetValue(x.paramKey, out var tmpCSAcctPramItem);
                        // Among SYS rows, only those with neither account nor account type become
                        // base rows; SYS rows with an account type are applied in the next pass.
                        if (x.acct.IsNullOrEmptyOrWhiteSpace() && x.acctType.IsNullOrEmptyOrWhiteSpace())
                        {
                            tmpParams.Add(new CSAcctParamItemViewModel
                            {
                                ParamName = tmpCSAcctPramItem != null ? tmpCSAcctPramItem.ParamName : x.paramKey,
                                ParamKey = x.paramKey,
                                ParamValue = x.paramValue,
                                ParamDesc = tmpCSAcctPramItem != null ? tmpCSAcctPramItem.ParamDesc : "",
                                Index = tmpCSAcctPramItem != null ? tmpCSAcctPramItem.Index : 0,
                            });
                        }
                    });
                    // The four passes overwrite values from least to most specific, so the last
                    // matching pass wins: SYS for this account type, then the logged-in g_CatsAcct
                    // for all types, then g_CatsAcct for this type, then g_CatsAcct for this exact
                    // account. Example: SYS default 0 plus a g_CatsAcct row for the type set to 1,
                    // with no exact-account row, shows 1. Within a pass, FirstOrDefault takes the
                    // first matching row when duplicates exist.
                    tmpParams.ForEach(x =>
                    {
                        var pramTemp = _PythonAcctParams.FirstOrDefault(y => y.catsAcct == SYS && y.acctType == curAccountModel.AcctType  && x.ParamKey == y.paramKey);
                        if (pramTemp != null)
                            x.ParamValue = pramTemp.paramValue;
                    });
                    tmpParams.ForEach(x =>
                    {
                        // g_CatsAcct is read from the CATSBizManager singleton once for every
                        // candidate row in each pass.
                        var pramTemp = _PythonAcctParams.FirstOrDefault(y => y.catsAcct == CATSBizManager.GetInstance().g_CatsAcct && y.acctType.IsNullOrEmptyOrWhiteSpace() && y.acct.IsNullOrEmptyOrWhiteSpace() &&  x.ParamKey == y.paramKey);
                        if (pramTemp != null)
                            x.ParamValue = pramTemp.paramValue;
                    });
                    tmpParams.ForEach(x =>
                    {
                        var pramTemp = _PythonAcctParams.FirstOrDefault(y => y.catsAcct == CATSBizManager.GetInstance().g_CatsAcct && y.acctType == curAccountModel.AcctType && y.acct.IsNullOrEmptyOrWhiteSpace() && x.ParamKey == y.paramKey);
                        if (pramTemp != null)
                            x.ParamValue = pramTemp.paramValue;
                    });
                    tmpParams.ForEach(x =>
                    {
                        // The most specific match needs the CATS account, the account type and the
                        // account number to be equal; any value it finds replaces the earlier
                        // ones.
                        var pramTemp = _PythonAcctParams.FirstOrDefault(y => y.catsAcct == CATSBizManager.GetInstance().g_CatsAcct && y.acctType ==curAccountModel.AcctType && y.acct == curAccountModel.Account && x.ParamKey == y.paramKey);
                        if (pramTemp != null)
                            x.ParamValue = pramTemp.paramValue;
                    });
                    // List.Sort is not stable, so rows that share an Index, such as several
                    // unknown keys at 0, may come out in any order among themselves.
                    tmpParams.Sort((x, y) => { return x.Index.CompareTo(y.Index); });
                    // The displayed collection gets rows only after every override and the sort
                    // are done.
                    _ParamItems.AddRange(tmpParams);
                }
            }
        }
    }

    /// <summary>
    /// 可选择的账户比较接口
    /// </summary>
    public class CSAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// An account passes this filter only when its IsAccountValide flag is true.
        /// </summary>
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide;
        }
    }
}
