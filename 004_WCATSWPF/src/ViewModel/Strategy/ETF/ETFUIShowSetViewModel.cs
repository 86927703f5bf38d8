/*
 * Provides a settings dialog view model that picks which running ETF arbitrage instances to show,
 * plus ETFUtils, a static helper for cash-substitute codes and ETF fee parameters. The view model
 * loads its Settings and builds Items from the strategy instance view. It keeps a three-state
 * select-all flag in step with each item's NeedToShow. ConfirmCommand validates Settings, saves
 * them, raises ConfirmEvent and closes the dialog. ETFUtils keeps a static cache of fee parameter
 * strings in category ETF_FEE. QueryFeeInfos fills that cache from the server and SaveFeeInfos
 * writes it back, while LoadFeeInfos reads the cache only, so it returns defaults until a query or
 * a successful save has run.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    /// <summary>
    /// View model for the ETF display settings dialog, closed through the CloseCommand it inherits
    /// from CloseableViewModel.
    /// </summary>
    public class ETFUIShowSetViewModel:CloseableViewModel
    {
        /// <summary>
        /// Order matters: Settings already exists from its initializer so Load can run first, and
        /// UpdateIsAllSelected must follow Init because CheckState enumerates Items, which is null
        /// until Init assigns it.
        /// </summary>
        public ETFUIShowSetViewModel()
        {
            Settings.Load();
            Init();
            UpdateIsAllSelected();
        }

        public event EventHandler ConfirmEvent;

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // Checks run in a fixed order and the first failure shows a resource message
                    // and returns, so nothing is saved and the dialog stays open; most checks
                    // apply only when their matching Is... switch is on.
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        if (Helpers.IsNaNOrInfinityDouble(Settings.RedemptionLimitPercent)&&Settings.IsBuyInNeedConfirm)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_RedemptionlimitemptyTips"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        if (Helpers.IsNaNOrInfinityDouble(Settings.MaxSingleVolForOrderETF) && Settings.IsSetMaxSingleVolForOrderETF)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_MaximumQuantityNoEmpty"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        if (Helpers.IsNaNOrInfinityDouble(Settings.PriceLimitPercent) && Settings.IsPriceLimitPercent)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricecagelimitpercentagecannotempty"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        if (Helpers.IsNaNOrInfinityDouble(Settings.PriceLimitTickSize) && Settings.IsPriceLimitPercent)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Pricecagelimitticksizecannotbeempty"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        // The NaN and infinity checks must come before these range checks, because
                        // NaN <= 0 is false and a NaN percent would otherwise pass here unnoticed.
                        if (Settings.PriceLimitPercent <= 0&&Settings.IsPriceLimitPercent)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Thepricecagelimitpercentagemustbegreaterthan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        if (Settings.PriceLimitTickSize <= 0&&Settings.IsPriceLimitPercent)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PricecagerestrictionTicksizemustbegreaterthan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        // Runs whether or not any switch is set, so an interval of 0 blocks
                        // confirmation even when every optional limit is off.
                        if (Settings.IntervalBetweenBuyingOrSellingSectors < 1)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_BuyOrSellETFSectorsMinIntervalTips"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        if (Helpers.IsNaNOrInfinityDouble(Settings.BuyEvaluateRate) && Settings.IsSetBuyEvaluateRate)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThePremiumRatioUnderlyingSecurityCannotBeLeftBlank"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        // Gated by IsSetMaxSingleVolForOrderETF, the same switch as the max single
                        // volume check, not by a switch of its own.
                        if (Helpers.IsNaNOrInfinityDouble(Settings.MaxSplitOrderCnt)&&Settings.IsSetMaxSingleVolForOrderETF)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheMaximumNumberOfSplitOrdersCannotBeEmpty"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        // Save runs before ConfirmEvent is raised, so handlers see the persisted
                        // settings, and the dialog closes only after the handlers return.
                        Settings.Save();
                        ConfirmEvent?.Invoke(this, new EventArgs());

                        CloseCommand.Execute(null);
                    });
                }

                return _ConfirmCommand;
            }
        }

        /// <summary>
        /// Three states: true means every item is shown, false means none (also the result for an
        /// empty list), and null means only some are shown.
        /// </summary>
        private bool? _IsAllSelected = false;
        public bool? IsAllSelected
        {
            get
            {
                return _IsAllSelected;
            }
            set
            {
                // Acts only on a real change; assigning the same value raises no notification and
                // leaves the items as they are.
                if (_IsAllSelected != value)
                {
                    _IsAllSelected = value;
                    OnPropertyChanged(nameof(IsAllSelected));
                    // Pushes the new state down to the items only when the change comes from the
                    // user; while UpdateIsAllSelected is recomputing it from the items, or when
                    // the new state is the mixed null, the items stay as they are.
                    if (!_FromSourceUpdated && _IsAllSelected != null)
                    {
                        if (_IsAllSelected.Value)
                        {
                            // Setting true shows every item and setting false hides every item;
                            // the mixed null state has no matching bulk action.
                            foreach (var item in Items)
                            {
                                item.NeedToShow = true;
                            }
                        }
                        else  if(!_IsAllSelected.Value)
                        {
                            foreach (var item in Items)
                            {
                                item.NeedToShow = false;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Set only for the span of UpdateIsAllSelected, so the IsAllSelected setter can tell a
        /// recompute from a user change.
        /// </summary>
        private bool _FromSourceUpdated = false;
        private ICommand _SourceUpdatedCommand;
        public ICommand SourceUpdatedCommand
        {
            get
            {
                if (_SourceUpdatedCommand == null )
                {
                    // Recomputes the select-all state from the items, so ticking items one at a
                    // time moves the header between false, null and true.
                    _SourceUpdatedCommand = new RelayCommand((o)=> 
                    {
                        UpdateIsAllSelected();
                    });
                }
                return _SourceUpdatedCommand;
            }
        }

        private void UpdateIsAllSelected()
        {
            // The flag brackets the assignment so the setter does not write the computed value
            // back into every item and undo a partial selection.
            _FromSourceUpdated = true;
            IsAllSelected = CheckState(Items);
            _FromSourceUpdated = false;
        }

        /// <summary>
        /// Counts the shown items. For example, 2 shown out of 3 gives null, 3 out of 3 gives true,
        /// and 0 out of 0 gives false because the zero test runs first. Each element is cast, so a
        /// list holding any other type throws.
        /// </summary>
        private bool? CheckState(IList items)
        {
            int count = 0;
            foreach (var item in items)
            {
                ETFInstanceShowSettingItem tmpItem = (ETFInstanceShowSettingItem)item;
                if (tmpItem.NeedToShow)
                {
                    count++;
                }
            }
            if (count == 0)
            {
                return false;
            }
            if (count == items.Count)
            {
                return true;
            }

            return null;
        }

        /// <summary>
        /// Built once by Init; later changes to the strategy instance view are not reflected here.
        /// </summary>
        public List<ETFInstanceShowSettingItem> Items { get; set; }

        public ETFUIShowSettings Settings { get; private set; } = new ETFUIShowSettings();
        private void Init()
        {
            // Gets the instance view for ETFArbitrage strategies from the shared factory; only its
            // ETFInstanceViewModel elements are used.
            SyncNeedListCollecitonView syncNeedList  = StrategyViewModelFactory.GetInstance().CreateStrategyTypeInstancesView(StrategyType.ETFArbitrage);
            // Keeps only instances with a valid account, Executing status and not locally created,
            // and copies each into a new item whose NeedToShow starts from IsForceToShow.
            Items = syncNeedList.Cast<ETFInstanceViewModel>().Where(x => CATSAdapter.CATSAccountInfoAdapter.IsAccountValide(x.Account, x.AccountType) && x.Status == StrategyStatus.Executing && x.IsLocalCreatedInstance == false).Select(x => new ETFInstanceShowSettingItem(x.ETFSubType) { NeedToShow = x.IsForceToShow,InstanceID = x.InstanceID,SymbolFull=x.SymbolFull,StartTime = x.StartTime}).ToList();
        }

    }

    ///0:申购成份证券时不能使用替代金额
    ///1：申购成份证券时可使用替代金额
    ///2：申购成份证券时必须使用替代金额
    ///3：上海市场赎回成份证券时可使用替代金额
    ///4：上海市场申购、赎回成份证券时必须使用替代金额
    ///5：上海、深圳市场赎回成份证券时可使用替代金额
    ///6：上海、深圳市场申购 、赎回成份证券时必须使用替代金额
    ///7：赎回成份证券含港市场需要多退的资金返还投资者
    ///8： 申购成份证券含港市场进行退补的资金时必须使用替代金额
    public class ETFUtils
    {
        /// <summary>
        /// Used both to query and to save, so every fee key below lives in this one parameter
        /// category.
        /// </summary>
        public const string CATEGORY = "ETF_FEE";
        private const string KEY_ENABLE = "ENABLE";
        private const string KEY_ETFSXF_SH = "ETFSXF_SH";
        private const string KEY_ETFGHF_SH = "ETFGHF_SH";
        private const string KEY_STOCKSXF_SH= "STOCKSXF_SH";

        private const string KEY_STOCKGHF_SH = "STOCKGHF_SH";
        private const string KEY_ETFSXF_SZ = "ETFSXF_SZ";
        private const string KEY_ETFGHF_SZ = "ETFGHF_SZ";
        private const string KEY_STOCKSXF_SZ = "STOCKSXF_SZ";
        private const string KEY_STOCKGHF_SZ = "STOCKGHF_SZ";
        private const string KEY_BUYYHS = "BUYYHS";
        private const string KEY_SELLYHS = "SELLYHS";

        /// <summary>
        /// Codes are compared as strings by exact equality, so a code with padding or a different
        /// form matches none of them and falls into each method's final else branch.
        /// </summary>
        public static readonly string CashSubstitute_Cannot = "0";
        public static readonly string CashSubstitute_Can = "1";
        public static readonly string CashSubstitute_Must = "2";
        public static readonly string CashSubstitute_NotShangHaiRetrieve = "3";
        public static readonly string CashSubstitute_NotShangHaiMust = "4";
        public static readonly string CashSubstitute_NotShangHaiShenZhenRetrieve = "5";
        public static readonly string CashSubstitute_NotShangHaiShenZhenMust = "6";
        public static readonly string CashSubstitute_HongKongRetrieve = "7";
        public static readonly string CashSubstitute_HongKongMust = "8";

        /// <summary>
        /// Shared by all callers; QueryFeeInfos merges server values into it, SaveFeeInfos updates
        /// it after a successful save, and LoadFeeInfos only reads it.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<string, string> ETFFeeParam = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

        /// <summary>
        /// Returns a resource key, not display text; any unknown code, including null, maps to
        /// string.Empty.
        /// </summary>
        public static string CashSubstituteToCn(string cashSubstitute)
        {
            if (cashSubstitute == CashSubstitute_Cannot)
            {
                return ("Res_MustNot");
            }
            else if (cashSubstitute == CashSubstitute_Can)
            {
                return ("Res_Sure");
            }
            else if (cashSubstitute == CashSubstitute_Must)
            {
                return ("Res_Must");
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiRetrieve)
            {
                return ("Res_NonShanghaiRefund");
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiMust)
            {
                return ("Res_NotNecessaryForShanghaiStockMarket");
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiShenZhenRetrieve)
            {
                return ("Res_NonShanghaiShenzhenRefund");
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiShenZhenMust)
            {
                return ("Res_NotNecessaryForShanghaiAndShenzhen");
            }
            else if (cashSubstitute == CashSubstitute_HongKongRetrieve)
            {
                return ("Res_HongKongRetrieve");
            }
            else if (cashSubstitute == CashSubstitute_HongKongMust)
            {
                return ("Res_HongKongMust");
            }
            else
            {
                return (string.Empty);
            }
        }

        ///<summary>允许换成/不允许换工</summary>
        public static bool IsOptionalCashSubstitute(string cashSubstitute)
        {
            // True only for CashSubstitute_Can and for any unrecognized code, null included; every
            // other known code returns false.
            if (cashSubstitute == CashSubstitute_Cannot)
            {
                return false;
            }
            else if (cashSubstitute == CashSubstitute_Can)
            {
                return true;
            }
            else if (cashSubstitute == CashSubstitute_Must)
            {
                return false;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiRetrieve)
            {
                return false;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiMust)
            {
                return false;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiShenZhenRetrieve)
            {
                return false;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiShenZhenMust)
            {
                return false;
            }
            else if (cashSubstitute == CashSubstitute_HongKongRetrieve)
            {
                return false;
            }
            else if (cashSubstitute == CashSubstitute_HongKongMust)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        ///<summary>必须换/不是必须换</summary>
        public static bool IsMustCashSubstitute(string cashSubstitute)
        {
            //不能替代
            if (cashSubstitute == CashSubstitute_Cannot)
            {
                // False only for CashSubstitute_Cannot and CashSubstitute_Can; every other known
                // code and any unknown value returns true.
                return false;
            }
            //：可以替代
            else if (cashSubstitute == CashSubstitute_Can)
            {
                return false;
            }
            //：必须替代
            else if (cashSubstitute == CashSubstitute_Must)
            {
                return true;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiRetrieve)
            {
                return true;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiMust)
            {
                return true;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiShenZhenRetrieve)
            {
                return true;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiShenZhenMust)
            {
                return true;
            }
            else if (cashSubstitute == CashSubstitute_HongKongRetrieve)
            {
                return true;
            }
            else if (cashSubstitute == CashSubstitute_HongKongMust)
            {
                return true;
            }
            else
            {
                return true;
            }
        }

        public static bool IsMustCashSubstitute_Real(string cashSubstitute)
        {
            //不能替代
            if (cashSubstitute == CashSubstitute_Cannot)
            {
                // Unlike IsMustCashSubstitute, this returns false for the three ...Retrieve codes
                // (3, 5 and 7) and true for 2, 4, 6 and 8; unknown codes still return true.
                return false;
            }
            //：可以替代
            else if (cashSubstitute == CashSubstitute_Can)
            {
                return false;
            }
            //：必须替代
            else if (cashSubstitute == CashSubstitute_Must)
            {
                return true;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiRetrieve)
            {
                return false;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiMust)
            {
                return true;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiShenZhenRetrieve)
            {
                return false;
            }
            else if (cashSubstitute == CashSubstitute_NotShangHaiShenZhenMust)
            {
                return true;
            }
            else if (cashSubstitute == CashSubstitute_HongKongRetrieve)
            {
                return false;
            }
            else if (cashSubstitute == CashSubstitute_HongKongMust)
            {
                return true;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Exact match on "0"; null and unknown codes give false.
        /// </summary>
        public static bool IsCannotCashSubstitute(string cashSubstitute)
        {
            return cashSubstitute == CashSubstitute_Cannot;
        }

        /// <summary>
        /// A key counts as present only if it is stored with a value that is not null, empty or
        /// whitespace, so a blank server value leaves the matching fee at its default.
        /// </summary>
        private static bool ContainsKey(string key)
        {
            if (ETFFeeParam.ContainsKey(key) && !ETFFeeParam[key].IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Uses the dictionary indexer, which throws for a missing key, so callers check
        /// ContainsKey first.
        /// </summary>
        private static double GetValue(string key)
        {
            // A value that does not parse turns into 0; for example "abc" yields 0. Parsing uses
            // the current culture, and so does the formatting in SaveFeeInfos.
            if (!double.TryParse(ETFFeeParam[key], out double value))
            {
                return 0;
            }
            return value;
        }

        /// <summary>
        /// Builds a fresh ETFFeeInfos from the cache only, with no server call; any key that is
        /// absent or blank leaves that field at the default of ETFFeeInfos.
        /// </summary>
        public static ETFFeeInfos LoadFeeInfos()
        {
            ETFFeeInfos feeInfos = new ETFFeeInfos();
            if (ContainsKey(KEY_ETFSXF_SH))
            {
                feeInfos.ETFSXF_SH = GetValue(KEY_ETFSXF_SH);
            }

            if (ContainsKey(KEY_ETFGHF_SH))
            {
                feeInfos.ETFGHF_SH = GetValue(KEY_ETFGHF_SH);
            }
            
            if (ContainsKey(KEY_STOCKSXF_SH))
            {
                feeInfos.STOCKSXF_SH = GetValue(KEY_STOCKSXF_SH);
            }
            if (ContainsKey(KEY_STOCKGHF_SH))
            {
                feeInfos.STOCKGHF_SH = GetValue(KEY_STOCKGHF_SH);
            }
            
            if (ContainsKey(KEY_ETFSXF_SZ))
            {
                feeInfos.ETFSXF_SZ = GetValue(KEY_ETFSXF_SZ);
            }
            if (ContainsKey(KEY_ETFGHF_SZ))
            {
                feeInfos.ETFGHF_SZ = GetValue(KEY_ETFGHF_SZ);
            }
            if (ContainsKey(KEY_STOCKSXF_SZ))
            {
                feeInfos.STOCKSXF_SZ = GetValue(KEY_STOCKSXF_SZ);
            }
            if (ContainsKey(KEY_STOCKGHF_SZ))
            {
                feeInfos.STOCKGHF_SZ = GetValue(KEY_STOCKGHF_SZ);
            }
            if (ContainsKey(KEY_BUYYHS))
            {
                feeInfos.BUYYHS = GetValue(KEY_BUYYHS);
            }
            if (ContainsKey(KEY_SELLYHS))
            {
                feeInfos.SELLYHS = GetValue(KEY_SELLYHS);
            }
            // The enable flag is stored as a string and converted with ToBooleanFromIntStr rather
            // than parsed as a double.
            if (ContainsKey(KEY_ENABLE))
            {
                feeInfos.IsUsed = ETFFeeParam[KEY_ENABLE].ToBooleanFromIntStr();
            }

            return feeInfos;
        }

        /// <summary>
        /// Wraps the callback-style QuerySytemParam in a Task. The result is null only when the
        /// call throws CATSBizException; a non-zero return code still yields LoadFeeInfos from
        /// whatever the cache already holds.
        /// </summary>
        public static System.Threading.Tasks.Task<ETFFeeInfos> QueryFeeInfos()
        {
            System.Threading.Tasks.TaskCompletionSource<ETFFeeInfos> tcs = new System.Threading.Tasks.TaskCompletionSource<ETFFeeInfos>();

            CATSBizManager_CSharp.SystemParamKeyField keyField = new CATSBizManager_CSharp.SystemParamKeyField();
            keyField.category = CATEGORY;
            try
            {
                // Queries the whole ETF_FEE category; the callback runs when the manager delivers
                // a result.
                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().QuerySytemParam(keyField,
                    new T_CatsBizNotify<List<CATSBizSystemParam>>(x =>
                    {
                        if (x.nRetCode == 0)
                        {
                            // Adds or overwrites returned keys but never removes old ones, so a
                            // key the server no longer sends keeps its earlier cached value.
                            x.retVal.ForEach(y => ETFFeeParam[y.m_strParamKey] = y.m_strParamValue);
                        }
                        else
                        {
                            // Logs the failure and goes on to resolve the task with cached values
                            // instead of failing it.
                            Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "load ETFFEE param fail:{0}", x.sErrorMsg);
                        }
                        // TrySetResult rather than SetResult, so a second callback or a race with
                        // the catch branch cannot throw on an already completed task.
                        tcs.TrySetResult(LoadFeeInfos());
                    }));
            }
            catch (CATSBizException ex)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "QueryETFFEEParam fail:[{0}]", ex.ErrorMsg);
                // Callers must handle a null result here, unlike the non-zero return code path.
                tcs.TrySetResult(null);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Writes all fee keys plus the enable flag in one SaveSystemParam call and resolves true
        /// only when the return code is 0; a null argument resolves false at once.
        /// </summary>
        public static System.Threading.Tasks.Task<bool> SaveFeeInfos(ETFFeeInfos feeInfos)
        {
            System.Threading.Tasks.TaskCompletionSource<bool> tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();
            if (feeInfos==null)
            {
                tcs.TrySetResult(false);
                return tcs.Task;
            }

            List<CATSBizManager_CSharp.SystemParamValueField> listToSaveSysParams = new List<CATSBizManager_CSharp.SystemParamValueField>();
            // Precision depends on the key: the SXF keys use F8, the GHF keys F6 and the YHS keys
            // F4, so digits beyond that are rounded away. For example, 0.000123456 saved with F6
            // becomes "0.000123".
            listToSaveSysParams.Add(new CATSBizManager_CSharp.SystemParamValueField() { category = CATEGORY, paramKey = KEY_ETFSXF_SH, paramValue = feeInfos.ETFSXF_SH.ToString("F8") });
            listToSaveSysParams.Add(new CATSBizManager_CSharp.SystemParamValueField() { category = CATEGORY, paramKey = KEY_ETFGHF_SH, paramValue = feeInfos.ETFGHF_SH.ToString("F6") });
            listToSaveSysParams.Add(new CATSBizManager_CSharp.SystemParamValueField() { category = CATEGORY, paramKey = KEY_STOCKSXF_SH, paramValue = feeInfos.STOCKSXF_SH.ToString("F8") });
            listToSaveSysParams.Add(new CATSBizManager_CSharp.SystemParamValueField() { category = CATEGORY, paramKey = KEY_STOCKGHF_SH, paramValue = feeInfos.STOCKGHF_SH.ToString("F6") });
            listToSaveSysParams.Add(new CATSBizManager_CSharp.SystemParamValueField() { category = CATEGORY, paramKey = KEY_ETFSXF_SZ, paramValue = feeInfos.ETFSXF_SZ.ToString("F8") });
            listToSaveSysParams.Add(new CATSBizManager_CSharp.SystemParamValueField() { category = CATEGORY, paramKey = KEY_ETFGHF_SZ, paramValue = feeInfos.ETFGHF_SZ.ToString("F6") });
            listToSaveSysParams.Add(new CATSBizManager_CSharp.SystemParamValueField() { category = CATEGORY, paramKey = KEY_STOCKSXF_SZ, paramValue = feeInfos.STOCKSXF_SZ.ToString("F8") });
            listToSaveSysParams.Add(new CATSBizManager_CSharp.SystemParamValueField() { category = CATEGORY, paramKey = KEY_STOCKGHF_SZ, paramValue = feeInfos.STOCKGHF_SZ.ToString("F6") });
            // With F4, a value of 0.001 is stored as "0.0010"; values that are too small round to
            // zero at this precision.
            listToSaveSysParams.Add(new CATSBizManager_CSharp.SystemParamValueField() { category = CATEGORY, paramKey = KEY_BUYYHS, paramValue = feeInfos.BUYYHS.ToString("F4") });
            listToSaveSysParams.Add(new CATSBizManager_CSharp.SystemParamValueField() { category = CATEGORY, paramKey = KEY_SELLYHS, paramValue = feeInfos.SELLYHS.ToString("F4") });
            listToSaveSysParams.Add(new CATSBizManager_CSharp.SystemParamValueField() { category = CATEGORY, paramKey = KEY_ENABLE, paramValue = feeInfos.IsUsed.ToIntString() });
            try
            {
                // The false argument is passed straight through to SaveSystemParam; the callback
                // decides the task result from nRetCode.
                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().SaveSystemParam(listToSaveSysParams, false, new T_CatsBizNotify<Int32>(x =>
                 {
                     if (x.nRetCode==0)
                     {
                        // The cache takes the same formatted strings that were sent, so a later
                        // LoadFeeInfos returns the rounded values, and this happens before
                        // ETFViewModel.ReloadETFFee is called.
                        listToSaveSysParams.ForEach(lsitem => ETFFeeParam[lsitem.paramKey] = lsitem.paramValue);
                         Helper.WHelper.AppendEventLog(Const.LogLevel.Info, Const.LogShowType.EventWindow, "Remind", "","Parameter saved successfully"); // 参数保存成功
                        // Called only on success; a failed save leaves the cache and ETFViewModel
                        // untouched.
                        ETFViewModel.ReloadETFFee();
                     }
                     else
                     {
                        Helper.WHelper.AppendEventLog(Const.LogLevel.Info, Const.LogShowType.EventWindow, "Remind", "Parameter save failed:", x.sErrorMsg);
                    }
                    // The list is cleared after use; the cache has already taken its key and value
                    // strings.
                    listToSaveSysParams.Clear();
                     tcs.TrySetResult(x.nRetCode==0);
                 }));
            }
            catch (CATSBizException ex)
            {
                // An exception from the call itself logs the full exception text and resolves
                // false, the same result as a non-zero return code.
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "SaveSystemParam {0}", ex.ToString());
                tcs.TrySetResult(false);
            }
            return tcs.Task;
        }
    }
}
