/*
 * Keeps one live, per-type list of portfolio view models and syncs it with the CATS trading
 * manager, and loads, saves, deletes and queries single portfolios and their components. Every
 * CATS call takes a callback that checks nRetCode. Successful results reach view models or caller
 * callbacks through Dispatcher.BeginInvoke on the application thread. RefreshPortfolios merges
 * server rows into the cached collection for that type and then fires the handlers registered
 * through RegisterWeakRefreshEvent. For available-quantity portfolios, RefreshPortfolioComponents
 * also fills position quantities and replaces the market-data subscriptions held in CommonMDs.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.CATSAdapter
{
    public class CATSPortfolioListAdapter
    {
        /// <summary>
        /// Expects a 17-digit timestamp with milliseconds. Null, empty or unparsable text gives
        /// DateTime.MinValue instead of throwing.
        /// </summary>
        static DateTime StringToDateTime(string time)
        {
            try
            {
                if (!string.IsNullOrEmpty(time))
                {
                    return DateTime.ParseExact(time, "yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
                }
            }
            catch (Exception) { }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Holds one collection per portfolio type. RefreshPortfolios returns the same instance on
        /// every call for that type and updates it in place, so holders of an earlier result see
        /// later refreshes.
        /// </summary>
        static IDictionary<string, ObservableCollection<PortfolioViewModel>> _portfolioMap = new Dictionary<string, ObservableCollection<PortfolioViewModel>>();
        /// <summary>
        /// Handlers registered here are invoked after every successful merge in RefreshPortfolios,
        /// with a null sender and empty EventArgs.
        /// </summary>
        static WeakReferenceEventWrapper _EventWrapper = new WeakReferenceEventWrapper();

        public static void RegisterWeakRefreshEvent(EventHandler handler)
        {
            _EventWrapper.RegisterHandler(handler);
        }

        /// <summary>
        /// Copies the server fields onto an existing or new view model. The create-time text goes
        /// through StringToDateTime, so a bad value becomes DateTime.MinValue. If either argument
        /// is null, nothing is copied.
        /// </summary>
        static void CopyToViewModel(PortfolioViewModel existPort, CommonPortfolio commonPortfolio)
        {
            if (existPort == null || commonPortfolio == null)
            {
                return;
            }
            existPort.CatsAcct = commonPortfolio.sCatsAcct;
            existPort.ComponnentNum = commonPortfolio.nComponnentNum;
            existPort.CreateTime = StringToDateTime(commonPortfolio.sCreateTime); ;
            existPort.ExtraParam = commonPortfolio.sExtraParam;
            existPort.PortfolioId = commonPortfolio.sPortfolioId;
            existPort.PortfolioName = commonPortfolio.sPortfolioName;
            existPort.PortfolioType = commonPortfolio.sPortfolioType;
            existPort.Remark = commonPortfolio.sRemark;
        }

        /// <summary>
        /// 刷新组合列表
        /// </summary>
        public static ObservableCollection<PortfolioViewModel> RefreshPortfolios(string portfolioType, PortfolioOrderCollection orderCol = null)
        {
            if (string.IsNullOrEmpty(portfolioType))
            {
                return null;
            }
            ObservableCollection<PortfolioViewModel> portfolios;
            bool isFirstTime = false;
            // A missing entry is created and stored before the query runs, so a second call made
            // before the first answer arrives reuses the same empty collection and does not count
            // as a first load.
            if (!_portfolioMap.TryGetValue(portfolioType, out portfolios))
            {
                portfolios = new ObservableCollection<PortfolioViewModel>();
                _portfolioMap[portfolioType] = portfolios;
                isFirstTime = true;
            }
            try
            {
                // IsFirstLoading stays true only while this first query is running. It is reset on
                // every exit path below, including the exception path.
                if (isFirstTime && orderCol != null)
                {
                    orderCol.IsFirstLoading = true;
                }
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryCommonPortfolio(portfolioType, string.Empty, x => {

                    if (x.nRetCode == 0)
                    {
                        // The merge runs on the dispatcher because it changes the cached
                        // ObservableCollection. The callback itself may run on another thread.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            IList<string> existIDs = new List<string>();
                            foreach (var commonPortfolio in x.retVal)
                            {
                                existIDs.Add(commonPortfolio.sPortfolioId);
                                bool isNew = false;
                                // Rows are matched by PortfolioId. A matched view model keeps its
                                // class even if its remark now gives another import type, because
                                // only new rows choose between PortfolioViewModel and
                                // AvalOrderPortfolioViewModel.
                                var existPort = portfolios.FirstOrDefault(p => p.PortfolioId == commonPortfolio.sPortfolioId);
                                if (existPort == null)
                                {
                                    isNew = true;
                                    existPort = GetPortfolioImportType(commonPortfolio.sRemark) != PortfolioImportType.ImportByAvailableQuantity ? new PortfolioViewModel() : new AvalOrderPortfolioViewModel();
                                }
                                CopyToViewModel(existPort, commonPortfolio);
                                if (isNew)
                                {
                                    portfolios.Add(existPort);
                                }
                            }
                            // Drops entries the server no longer returns. For example, if the
                            // cache holds A, B and C and the server returns B and D, B is updated
                            // and D is appended, giving A, B, C, D, and then A and C are removed,
                            // leaving B, D.
                            portfolios.RemoveAll(o => !existIDs.Contains(o.PortfolioId));
                            // Handlers fire only after a successful merge. On a non-zero return
                            // code the collection keeps its previous contents and no handler runs.
                            _EventWrapper.DoHandler(null, new EventArgs());
                        });
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventAlert, "CATSPortfolioListAdapter", "Failed to load combination list", "Failed to load combination list:{0}", x.sErrorMsg);
                    }
                    if (isFirstTime && orderCol != null)
                    {
                        orderCol.IsFirstLoading = false;
                    }
                }, 0);
            }
            catch (CATSBizException ex)
            {

                // This catch covers only exceptions thrown by the query call itself. Failures
                // reported through nRetCode are logged inside the callback.
                WHelper.AppendEventLog(LogLevel.Debug, "Portfolio load failed![{0}]", ex.ErrorMsg);
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventAlert, "CATSPortfolioListAdapter", "Failed to load combination list", "Failed to load combination list:{0}", ex.ErrorMsg);
                if (isFirstTime && orderCol != null)
                {
                    orderCol.IsFirstLoading = false;
                }
            }
            return portfolios;

        }

        /// <summary>
        /// ParseExtraParams receives the raw extra-parameter string, so each component class reads
        /// its own fields from it.
        /// </summary>
        static void UpdateComponent(IPortfolioComponet vm, CommonComponet component)
        {
            vm.Symbol = component.sSymbol;
            vm.PortfolioId = component.sPortfolioId;
            vm.Remark = component.sRemark;
            vm.ParseExtraParams(component.sExtraParam);
        }

        /// <summary>
        /// Picks the component view model class by portfolio type. Any other type gives null, and
        /// RefreshPortfolioComponents then skips every component of that portfolio.
        /// </summary>
        static IPortfolioComponet CreateComponent(string portfolioType)
        {
            if (portfolioType == PortfolioCommon.MultiStrategyAlgoID)
            {
                return new PortfolioExtendComponetViewModel();
            }
            if (portfolioType == PortfolioCommon.HYPortfolio_TYPE)
            {
                return new PortfolioComponetViewModel();
            }
            if (portfolioType == "IFArbitrage")
            {
                return new FutureStockArbPortfolioComponentViewModel();
            }
            return null;
        }

        /// <summary>
        /// Tracks, by full symbol, the market-data view models subscribed by SubMDs, so that
        /// UnSubMDs can release them. It is shared by all portfolios, so each subscription replaces
        /// the previous set.
        /// </summary>
        static Dictionary<string, BasicMDViewModel> CommonMDs = new Dictionary<string, BasicMDViewModel>();

        public static void UnSubMDs()
        {
            if (CommonMDs.Keys.ToList().Count > 0)
            {
                // The keys are copied to a list first, because entries are removed from the
                // dictionary inside the loop.
                foreach (var symbol in CommonMDs.Keys.ToList())
                {
                    CATSMDSnapshotAdapter.UnSubCommonMD(CommonMDs[symbol]);
                    CommonMDs.Remove(symbol);
                }
            }
        }

        /// <summary>
        /// 订阅组合行情
        /// </summary>
        public static void SubMDs(List<PortfolioComponetViewModel> portfolioComponetViewModel)
        {
            portfolioComponetViewModel.ForEach(x => 
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x.Symbol);
                if (commodity != null)
                {
                    // Builds a standard .NET numeric format from the symbol's price precision. For
                    // example, a precision of 2 gives "n2", which shows two decimals with group
                    // separators. Symbols with no commodity keep their current format.
                    var priceFormat = "n" + WHelper.GetPricePrecision(commodity).ToString();
                    x.priceFormat = priceFormat;
                }
            });
            var list2 = CATSMDSnapshotAdapter.BatchSubCommonMD(portfolioComponetViewModel.Select(x => x.Symbol).ToList());
            foreach (var md in list2)
            {
                // Each returned view model is stored by SymbolFull and attached to the first
                // component whose Symbol equals it. If a symbol appears twice, only the first
                // component gets the view model.
                CommonMDs[md.SymbolFull] = md;
                portfolioComponetViewModel.Find(x => x.Symbol == md.SymbolFull).MDViewModel = md;
            }
        }

        /// <summary>
        /// 刷新组合详细组件
        /// </summary>
        public static void RefreshPortfolioComponents(PortfolioViewModel portfolio, Action callback)
        {
            if (portfolio == null)
            {
                return;
            }
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryCommonComponent(portfolio.PortfolioId, string.Empty, x => {
                    if (x.nRetCode == 0)
                    {

                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            // The component list is rebuilt from scratch on each successful query,
                            // so it never keeps components that were removed on the server.
                            portfolio.Componets.Clear();
                            foreach (var component in x.retVal)
                            {
                                var pvm = CreateComponent(portfolio.PortfolioType);
                                if (pvm != null)
                                {
                                    UpdateComponent(pvm, component);
                                    portfolio.Componets.Add(pvm);
                                }
                            }
                            if (portfolio.ImporType == PortfolioImportType.ImportByAvailableQuantity)
                            {
                                // Releases the previous portfolio's subscriptions before any new
                                // ones are made, even when this portfolio has no components or no
                                // selected account.
                                UnSubMDs();
                                if (portfolio.Componets.Count > 0 && portfolio.SelectedAccount != null)
                                {
                                    // Cast expects each component to be a
                                    // PortfolioComponetViewModel. CreateComponent makes that class
                                    // for the HYPortfolio_TYPE type.
                                    foreach (var c in portfolio.Componets.Cast<PortfolioComponetViewModel>())
                                    {
                                        CATSBizTradeAcctPosition pos = null;
                                        CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(portfolio.SelectedAccount.AcctType, portfolio.SelectedAccount.Account, c.Symbol, out pos, string.Empty, string.Empty, string.Empty, string.Empty);
                                        // The enabled quantity from a copy of the account position
                                        // is cast to int. A symbol with no position gets 0.
                                        c.AvailableNumbers = pos != null ? ((int)pos.m_nEnabledQty) : 0; ;
                                    }
                                    SubMDs(portfolio.Componets.Cast<PortfolioComponetViewModel>().ToList());
                                }
                            }
                            // ComponnentNum is taken from the rebuilt list, so it matches what is
                            // shown rather than the value last copied from the portfolio row.
                            portfolio.ComponnentNum = portfolio.Componets.Count();
                            if (callback != null)
                            {
                                // The callback runs only after a successful query, on the
                                // dispatcher thread. It does not run on a non-zero return code or
                                // an exception.
                                callback();
                            }
                        });
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventAlert, "CATSHYPortfolioAdapter", "Failed to query combination details", "Check Combination [{0}] Details failed:{1}", portfolio.PortfolioId, x.sErrorMsg);
                    }
                }, 0);
            }
            catch (CATSBizException ex)
            {

                WHelper.AppendEventLog(LogLevel.Debug, "Portfolio components load failed![{0}]", ex.ErrorMsg);
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventAlert, "CATSHYPortfolioAdapter", "Failed to query combination details", "Check Combination [{0}] Details failed:{1}", portfolio.PortfolioId, ex.ErrorMsg);
            }

        }

        /// <summary>
        /// Builds a CommonPortfolio from the view model and its components and sends it in one save
        /// request. The callback gets the success flag and the server error message on the
        /// dispatcher thread. A null portfolio returns without calling it.
        /// </summary>
        public static void SavePortfolio(PortfolioViewModel portfolio, Action<bool, string> callback)
        {
            if (portfolio == null)
            {
                return;
            }
            CommonPortfolio p = new CommonPortfolio();
            p.sPortfolioType = portfolio.PortfolioType;
            p.sPortfolioId = portfolio.PortfolioId;
            p.sPortfolioName = portfolio.PortfolioName;
            p.sExtraParam = portfolio.ExtraParam;
            p.sRemark = portfolio.Remark;
            foreach (var vm in portfolio.Componets)
            {
                CommonComponet c = new CommonComponet();
                c.sSymbol = vm.Symbol;
                c.sPortfolioId = vm.PortfolioId;
                c.sRemark = vm.Remark;
                // Each component writes its own extra parameters, mirroring the ParseExtraParams
                // step used when components are loaded.
                c.sExtraParam = vm.BuildExtraParams();
                p.v_Components.Add(c);
            }
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().SaveCommonPortfolio(p, x => {
                    if (x.nRetCode == 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, LogShowType.ConsoleEventMsgBox, "CATSPortfolioListAdapter", "Save, modify and add successfully", "", "");
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "CATSPortfolioListAdapter", "Failed to save changes", "", "", x.sErrorMsg);
                    }

                    // The result is logged on the thread that runs the callback. Only the caller's
                    // callback is moved onto the dispatcher.
                    if (callback != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            callback(x.nRetCode == 0, x.sErrorMsg);
                        });
                    }
                }, 0);
            }
            catch (CATSBizException ex)
            {

                WHelper.AppendEventLog(LogLevel.Debug, "Portfolio save failed![{0}]", ex.ErrorMsg);
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventAlert, "CATSHYPortfolioAdapter", "Failed to save combination", "Save combination [{0}] Failed:{1}", portfolio.PortfolioId, ex.ErrorMsg);
            }

        }

        /// <summary>
        /// Asks the server to delete the portfolio by type and id. The cached collection in
        /// _portfolioMap is not changed here, so the entry remains until the next RefreshPortfolios
        /// for that type.
        /// </summary>
        public static void RemovePortfolio(PortfolioViewModel portfolio, Action<bool> callback)
        {
            if (portfolio == null)
            {
                return;
            }
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().DeleteCommonPortfolio(portfolio.PortfolioType, portfolio.PortfolioId, x => {
                    if (x.nRetCode == 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, LogShowType.ConsoleEventMsgBox, "CATSHYPortfolioAdapter", "Deletion succeeded", "Combination [{0}] Deletion succeeded", portfolio.PortfolioName);
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "CATSHYPortfolioAdapter", "Deletion failed", "Combination deletion failed:{0}", x.sErrorMsg);
                    }
                    if (callback != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            callback(x.nRetCode == 0);
                        });
                    }

                }, 0);
            }
            catch (CATSBizException ex)
            {

                WHelper.AppendEventLog(LogLevel.Debug, "Portfolio save failed![{0}]", ex.ErrorMsg);
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "CATSHYPortfolioAdapter", "Save failed", "Combination save failed:{0}", ex.ErrorMsg);
            }
        }

        /// <summary>
        /// Builds a fresh, uncached view model for one portfolio id. The callback gets null when
        /// the query fails, when nothing is returned, or when no row has exactly that id. It is not
        /// called when the query call throws.
        /// </summary>
        public static void QueryPortfolio(string portfolioType, string portfolioId, Action<PortfolioViewModel> callback)
        {
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryCommonPortfolio(portfolioType, portfolioId, x => {
                    PortfolioViewModel vm = null;
                    if (x.nRetCode == 0 && x.retVal.Count > 0)
                    {
                        foreach (var p in x.retVal)
                        {
                            if (p.sPortfolioId == portfolioId)
                            {
                                var importType = GetPortfolioImportType(p.sRemark);
                                // The class is chosen in the same way as in RefreshPortfolios,
                                // using the import type read from the row's remark.
                                vm = importType != PortfolioImportType.ImportByAvailableQuantity ? new PortfolioViewModel() : new AvalOrderPortfolioViewModel();
                                CopyToViewModel(vm, p);
                                break;
                            }
                        }
                    }
                    if (callback != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            callback(vm);
                        });
                    }
                }, 0);
            }
            catch (CATSBizException ex)
            {

                WHelper.AppendEventLog(LogLevel.Debug, "Portfolio load failed![{0}]", ex.ErrorMsg);

                WHelper.AppendEventLog(LogLevel.Error, Const.LogShowType.ConsoleEventMsgBox, "", "Loading combination failed", "Loading combination failed:{0},\r\n", ex.ErrorMsg);
            }
        }

        /// <summary>
        /// Reads the import type from a remark of the form "ImportType_&lt;name&gt;". A blank
        /// remark, a remark without the marker, or one that does not split into exactly two parts
        /// gives ImportFromFileNormal. A name that is not a PortfolioImportType member also
        /// gives ImportFromFileNormal.
        /// </summary>
        public static PortfolioImportType GetPortfolioImportType(string remark)
        {
            if (remark.IsNullOrEmptyOrWhiteSpace())
            {
                return PortfolioImportType.ImportFromFileNormal;
            }
            // The marker is found anywhere in the remark, not only at its start. For example,
            // "xImportType_Abc" splits into "xImportType" and "Abc", and "Abc" is then parsed.
            if (remark.Contains("ImportType_"))
            {
                var arr = remark.Split('_');
                if (arr != null && arr.Length == 2)
                {
                    PortfolioImportType importType;
                    // This Enum.TryParse overload is case-sensitive, so the text after the
                    // underscore must match the member name's case.
                    if (Enum.TryParse(arr[1], out importType))
                    {
                        return importType;
                    }
                }
            }
            return PortfolioImportType.ImportFromFileNormal;
        }
    }
}
