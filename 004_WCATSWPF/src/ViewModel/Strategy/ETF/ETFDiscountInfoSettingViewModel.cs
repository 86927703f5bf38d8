/*
 * Edits which components of an ETF are flagged as not for sale. The constructor turns each
 * component into a set-info row, starts an asynchronous load of the saved flags, and subscribes
 * bid/ask and common market data for every row symbol. If any row is cross-market, it also starts
 * a one-second timer that recomputes the market value of limit-up cross components. A tri-state
 * "all selected" value is kept in step with the per-row flags through the _FromSourceUpdated
 * guard. Saving sends the flags, tells the arbitrage instance to update its config and closes;
 * closing unsubscribes market data and stops the timer.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFDiscountInfoSettingViewModel : CloseableViewModel
    {
        public ETFInfoViewModel ETFInfo { get; private set; }

        public ETFArbDiscountInstanceViewModel Instance { get; private set; }
        public List<ETFComponentSetInfo> ComponentSetInfos { get; private set; }
        /// <summary>
        /// Set while the all-selected value is being recomputed from the rows, so the setter does
        /// not push that value back onto the rows.
        /// </summary>
        private bool _FromSourceUpdated = false;
        private ICommand _SourceUpdatedCommand;
        public ICommand SourceUpdatedCommand
        {
            get
            {
                if (_SourceUpdatedCommand == null)
                {
                    // Created on first access and reused; running it recomputes the all-selected
                    // state from the current row flags.
                    _SourceUpdatedCommand = new RelayCommand(o =>
                          {
                              UpdateIsUseBalanceAllSelected();
                          });
                }
                return _SourceUpdatedCommand;
            }
        }

        private void UpdateIsUseBalanceAllSelected()
        {
            // Raising and lowering the guard around the assignment separates a derived update from
            // a user choice; without it, a computed true or false would overwrite every row.
            _FromSourceUpdated = true;
            IsNotForSaleAllSelected = CheckNotForSaleState(ComponentSetInfos);
            _FromSourceUpdated = false;
        }
        /// <summary>
        /// Counts flagged rows: none gives false, all gives true, anything between gives null. For
        /// example, 1 flagged of 3 gives null. An empty list gives false, because the zero check
        /// comes before the all check.
        /// </summary>
        private bool? CheckNotForSaleState(IList<ETFComponentSetInfo> items)
        {
            var count = 0;
            foreach (var item in items)
            {
                if (item.IsNotForSale)
                {
                    ++count;
                }
            }

            if (count == 0)
            {
                return false;
            }
            else if (count == items.Count)
            {
                return true;
            }
            else
            {
                return null;
            }
        }

        private bool? _IsNotForSaleAllSelected = false;
        public bool? IsNotForSaleAllSelected
        {
            get => _IsNotForSaleAllSelected; set
            {
                if (_IsNotForSaleAllSelected != value)
                {
                    _IsNotForSaleAllSelected = value;
                    OnPropertyChanged(nameof(IsNotForSaleAllSelected));
                    // Rows are changed only for a user-driven true or false; null (the mixed
                    // state) and guarded recomputations leave them untouched.
                    if (!_FromSourceUpdated && _IsNotForSaleAllSelected != null)
                    {
                        if (_IsNotForSaleAllSelected.Value)
                        {
                            foreach (var item in ComponentSetInfos)
                            {
                                // Setting true writes only the rows not yet flagged, whereas
                                // setting false below writes every row.
                                if (!item.IsNotForSale)
                                {
                                    item.IsNotForSale = true;
                                }
                            }
                        }
                        else if (!_IsNotForSaleAllSelected.Value)
                        {
                            foreach (var item in ComponentSetInfos)
                            {
                                item.IsNotForSale = false;
                            }
                        }
                    }
                }
            }
        }

        public string CrossMarketLimitUpStockMarketValue
        {
            get => _CrossMarketLimitUpStockMarketValue; set
            {
                UpdateProperty(ref _CrossMarketLimitUpStockMarketValue, value);
            }
        }

        /// <summary>
        /// Starts at the placeholder so the field shows it until the timer first computes a value;
        /// with no cross-market rows no timer runs and it stays.
        /// </summary>
        private string _CrossMarketLimitUpStockMarketValue = _DefaultStr;

        protected const string _DefaultStr = "——";


        private DispatcherTimer _Timer;
        public ETFDiscountInfoSettingViewModel(ETFInfoViewModel etfInfo, ETFArbDiscountInstanceViewModel instance)
        {
            ETFInfo = etfInfo;
            Instance = instance;

            ComponentSetInfos = BuildSetInfos(etfInfo);
            // The query is async void and is not awaited, so construction finishes before saved
            // flags arrive; they are applied later on the dispatcher.
            QueryETFDiscountBasketInfo();

            //====[订阅相关行情]============
            SubMDs();

            RequestClosing += ETFComponentInfoSettingViewModel_RequestClosing;


            //然后查询折溢价相关行情
            if (ComponentSetInfos.FirstOrDefault(x => x.IsCrossComponent) != null)
            {
                _Timer = new DispatcherTimer();
                _Timer.Interval = TimeSpan.FromMilliseconds(1000L);
                _Timer.Tick += _Timer_Tick;
                _Timer.Start();
            }
        }

        /// <summary>
        /// Runs on close: releases every market-data subscription, then stops and drops the timer
        /// so it cannot tick after the window is gone.
        /// </summary>
        private void ETFComponentInfoSettingViewModel_RequestClosing(object sender, EventArgs e)
        {
            UnSubMDs();
            if (_Timer != null)
            {
                _Timer.Stop();
                _Timer = null;
            }
        }

        #region ====[私有变量-订阅的行情对象集]=============
        /// <summary>
        /// Both maps are keyed by the full symbol and hold the subscribed view models until
        /// UnSubMDs releases them.
        /// </summary>
        private Dictionary<String, BidAskBookViewModel> BidAskBooks = new Dictionary<String, BidAskBookViewModel>();
        private Dictionary<String, CommonMDViewModel> CommonMDs = new Dictionary<string, CommonMDViewModel>();
        #endregion ====[私有变量-订阅的行情对象集]

        #region ====[行情订阅相关]===========

        private void UnSubMDs()
        {
            //退定盘口
            foreach (var key in CommonMDs.Keys.ToList())
            {
                CATSQueryMDAdapter.UnSubBidAsk(BidAskBooks[key]);
                BidAskBooks.Remove(key);
                CATSQueryMDAdapter.UnSubCommonMD(CommonMDs[key]);
                CommonMDs.Remove(key);
            }
        }


        private void SubMDs()
        {
            // Only symbols not already held are sent to the batch subscribe, and the returned view
            // models are stored under their own SymbolFull.
            CATSQueryMDAdapter.BatchSubBidAsk(ComponentSetInfos.Where(x => !BidAskBooks.ContainsKey(x.SymbolFull))
                .Select(x => x.SymbolFull).ToList()).ForEach(x =>
                {
                    BidAskBooks[x.SymbolFull] = x;
                });

            //订阅明细
            CATSQueryMDAdapter.BatchSubCommonMD(ComponentSetInfos.Where(x => !CommonMDs.ContainsKey(x.SymbolFull))
               .Select(x => x.SymbolFull).ToList()).ForEach(x =>
               {
                   CommonMDs[x.SymbolFull] = x;
               });


            // Links each row to its common market data, which the limit-up calculation reads; a
            // row whose symbol is missing from CommonMDs makes the indexer throw.
            ComponentSetInfos.ForEach(x => {
                x.MDViewModel = CommonMDs[x.SymbolFull];
            });
        }
        #endregion ====[行情订阅相关]===========



        private void _Timer_Tick(object sender, EventArgs e)
        {
            //更新[跨市场涨停股票市值]
            CalcCrossMarketLimitUpStockMarketValue();
        }

        /// <summary>
        /// No cross rows gives the placeholder, and cross rows with none at limit-up give "0.00".
        /// Otherwise the result is the sum of Quantity times last price Zjcj, skipping null or NaN
        /// prices, in two decimals. Example: 100 shares at 10.5 and 200 at 3.2 give 1050 + 640,
        /// shown as "1690.00".
        /// </summary>
        private void CalcCrossMarketLimitUpStockMarketValue()
        {
            try
            {
                var crossComponents = ComponentSetInfos.Where(x => x.IsCrossComponent).ToList();
                if (crossComponents.Count == 0)
                {
                    CrossMarketLimitUpStockMarketValue = _DefaultStr;
                    return;
                }

                var limitUpComponents = crossComponents.Where(x => x.MDViewModel != null && x.MDViewModel.IsUpStop).ToList();
                if (limitUpComponents.Count == 0)
                {
                    CrossMarketLimitUpStockMarketValue = "0.00";
                    return;
                }

                double marketValue = 0d;
                foreach (var item in limitUpComponents)
                {
                    if (item.MDViewModel != null && item.MDViewModel.IsUpStop
                        && item.MDViewModel.Zjcj != null && !item.MDViewModel.Zjcj.IsNaN)
                    {
                        marketValue += item.Quantity * item.MDViewModel.Zjcj.Value;
                    }
                }
                CrossMarketLimitUpStockMarketValue = marketValue.ToString("f2");
            }
            catch (Exception ex)
            {
                // Any exception is logged and the previously shown value is kept until a later
                // tick succeeds.
                WHelper.AppendEventLog(LogLevel.Error, "{0}", ex);
            }
        }


        #region ====[计算成分股信息]=============
        /// <summary>
        /// Builds one row per ETF component, each given the exchange extracted from the ETF symbol,
        /// not from the component. A null info or component list yields an empty list, which later
        /// code can iterate safely.
        /// </summary>
        List<ETFComponentSetInfo> BuildSetInfos(ETFInfoViewModel etfInfo)
        {
            var componentSetInfos = new List<ETFComponentSetInfo>();

            if (etfInfo != null && etfInfo.Components != null)
            {
                var exchange = WHelper.ExtractExchange(etfInfo.ETFSymbol);
                foreach (var item in etfInfo.Components)
                {
                    var info = new ETFComponentSetInfo(exchange);
                    info.SymbolFull = item.SymbolFull;
                    info.SymbolName = item.SymbolName;
                    info.Quantity = item.Quantity;
                    info.CashSubstitute = item.CashSubstitute;
                    componentSetInfos.Add(info);
                }
            }

            return componentSetInfos;
        }

        #endregion ====[计算成分股信息]


        /// <summary>
        /// Fills each row's enabled and current quantities from the account's position copy, or
        /// zero when no position is found. An empty account or account type returns without
        /// touching any row.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            if (String.IsNullOrEmpty(account) || String.IsNullOrEmpty(acctType)) return;

            foreach (var item in ComponentSetInfos)
            {
                if (CATSBizManager.GetInstance().GetCatsAcctManager()
                    .GetAcctPositonCopy(acctType, account, item.SymbolFull, out var pos))
                {
                    item.EnableQty = pos.m_nEnabledQty;
                    item.CurrentQty = pos.m_nCurrentQty;
                }
                else
                {
                    item.EnableQty = 0L;
                    item.CurrentQty = 0L;
                }
            }
        }

        #region ====[保存]===========

        private ICommand saveCommand;
        /// <summary>
        /// The save command stays disabled while IsUpdating is true, which prevents a second
        /// submission during the await.
        /// </summary>
        public ICommand SaveCommand =>
            saveCommand ?? (saveCommand = new RelayCommand(o =>
            {
                UpdateETFDiscountBasketInfo();
            }, o => !IsUpdating));

        /// <summary>
        /// Does nothing without ETFInfo. On return code 0 with data, the flags are applied on the
        /// UI thread by matching SymbolFull, ignoring symbols with no row, and then the
        /// all-selected state is recomputed from the rows.
        /// </summary>
        private async void QueryETFDiscountBasketInfo()
        {
            if (ETFInfo == null) return;
            var ret = await CATSAwaitAdapter.QueryETFDiscountBasketInfo(ETFInfo.ETFSymbol);
            if (ret.nRetCode == 0 && ret.retVal != null)
            {
                await App.Current.Dispatcher.BeginInvoke(() =>
                {
                    ret.retVal.ForEach(etfBasketInfo =>
                    {
                        var info = ComponentSetInfos.FirstOrDefault(com => com.SymbolFull == etfBasketInfo.sSymbol);
                        if (info != null)
                        {
                            info.IsNotForSale = etfBasketInfo.bIsNotForSale;
                        }
                    });
                    UpdateIsUseBalanceAllSelected();
                    WHelper.AppendEventLog(LogLevel.Debug, "Component set discount information query successful!");

                });
            }
        }

        bool _IsUpdating;
        public bool IsUpdating
        {
            get => _IsUpdating;
            set
            {
                if (_IsUpdating != value)
                {
                    _IsUpdating = value;
                    OnPropertyChanged(nameof(IsUpdating));
                    // Makes WPF re-evaluate CanExecute at once, so the save button enables or
                    // disables as soon as IsUpdating flips.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        /// <summary>
        /// Sends one entry per row with its symbol and not-for-sale flag. On return code 0 it
        /// notifies the instance and closes via the dispatcher; any other code shows a failure
        /// message. A CATSBizException clears IsUpdating and is logged.
        /// </summary>
        private async void UpdateETFDiscountBasketInfo()
        {
            var list = new List<ETFDiscountBasketInfo>();

            foreach (var item in ComponentSetInfos)
            {
                list.Add(new ETFDiscountBasketInfo
                {
                    sSymbol = item.SymbolFull,
                    bIsNotForSale = item.IsNotForSale
                });
            }
            try
            {
                IsUpdating = true;
                var ret = await CATSAwaitAdapter.SetETFDicountBasketInfo(ETFInfo.ETFSymbol, list);
                // Cleared straight after the call returns, before checking the result, so the save
                // command re-enables in both the success and failure branches.
                IsUpdating = false;
                if (ret.nRetCode == 0)
                {
                    // 通知 Arb 更新配置
                    Instance.DoArbAction("updateConfig", "Res_ComponentStockSetting");
                    //关闭窗口
                    await App.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CloseCommand.Execute(null);
                    });
                }

                if (ret.nRetCode != 0)
                {
                    await App.Current.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Setting", WordsType.SuffixSpace)
                            + Instance.SymbolFull + "不卖出股票失败"
                    , ResourcesHelper.GetResource("Res_Remind"), true);
                    });
                }
            }
            catch (CATSBizException ex)
            {
                IsUpdating = false;
                WHelper.AppendEventLog(LogLevel.Error, $"SetETFDicountBasketInfo exception : {ex.Message}");
            }
        }

        #endregion ====[保存]


    }
}
