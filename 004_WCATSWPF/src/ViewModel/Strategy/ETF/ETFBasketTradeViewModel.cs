/*
 * Drives one ETF basket-trading panel. It turns the selected ETF's components into per-row buy and
 * sell target quantities, keeps order-book and quote subscriptions for those rows, and sends
 * either a batch of component orders or a single creation/redemption order. SetETFSymbol starts
 * the chain: UpdateETFInfo rebuilds ComponentTradeInfos, subscribes market data, binds price
 * levels from Param, then calls RefreshComponentTargetInfo and RefreshTotalAmount, which Param
 * changes and most setters call again. A one-second DispatcherTimer refreshes targets after an
 * asset-update flag is raised, and recomputes totals and filled amounts from order numbers
 * collected in order callbacks. Symbols kept out of sell orders live in KeepSymbols and are
 * mirrored to a per-day text file in the working directory.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.View.Strategy;
using WCATSWPF.ViewModel.Trade;
using System.IO;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    /// <summary>
    /// ETF一篮子成分股交易中心ViewModel
    /// </summary>
    public class ETFBasketTradeViewModel : BindableBase
    {
        #region 静态字段
        /// <summary>
        /// Prefix shared by the per-day keep file name and by ClearNotTodayFile's filter. Files
        /// written under a different prefix are neither loaded nor deleted.
        /// </summary>
        private static readonly string _KeepFileNamePrefix = "ETFSelfTradeKeepSymbols";
        #endregion
        #region 构造器方法
        /// <summary>
        /// Wires the view model to its inputs before any data arrives: Param changes, asset updates
        /// from the shared asset adapter, the one-second refresh timer and the sector interval
        /// setting. ClearNotTodayFile runs before loading, so only today's keep file remains.
        /// KeepSymbols is filled before any ETF is set, so UpdateETFInfo can copy the flags onto
        /// the rows it builds.
        /// </summary>
        public ETFBasketTradeViewModel(ETFBasketTradeParam param,string instanceID)
        {
            // A null instance ID becomes an empty string, which is then passed unchanged with
            // every order submission.
            InstanceID = instanceID ?? string.Empty;
            Param = param;
            Param.PropertyChanged += Param_PropertyChanged;
            // The delegate is kept in a field, so the same instance that was handed to
            // RegisterAssetUpdate stays referenced here.
            _AssetUpdateHandler = new EventHandler(AssetUpdateHandler);
            CATSAssetAdapter.Singleton.RegisterAssetUpdate(_AssetUpdateHandler);
            _RefreshTimer.Interval = TimeSpan.FromSeconds(1);
            _RefreshTimer.Tick += _RefreshTimer_Tick;
            _RefreshTimer.Start();

            // Replaces the 500 ms field default with the configured interval. Unlike the change
            // handler below, this initial value is not checked against the minimum.
            _buySellSectorIntervalMS = ETFUIShowSettings.GetIntervalBetweenBuyingOrSellingSectors();
            ETFHelper.GetInstance().BuySellETFSectorIntervalChanged += ETFBasketTradeViewModel_BuySellETFSectorIntervalChanged;
            //删除不是今天的Keep文件
            ClearNotTodayFile();
            //加载今天的Keep文件到内存
            foreach(string symbol in LoadKeepWhenSellSymbolsFromFile())
            {
                KeepSymbols.Add(symbol);
            }
        }

        /// <summary>
        /// Accepts a new delay only when it is at least _minBuySellSectorIntervalMS (1 ms). A value
        /// of zero or less is ignored and the previous interval stays; for example, 0 leaves 500 in
        /// place.
        /// </summary>
        private void ETFBasketTradeViewModel_BuySellETFSectorIntervalChanged(int interval)
        {
            if(interval >= _minBuySellSectorIntervalMS)
            {
                _buySellSectorIntervalMS = interval;
            }
        }
        #endregion

        #region 交易中部分
        #region 属性
        /// <summary>
        /// Replaced as a whole by UpdateETFInfo and never edited in place. BuildTradeInfos returns
        /// a new list each time, so the setter's reference check raises the change notification on
        /// every rebuild.
        /// </summary>
        private List<ETFComponentTradeInfoEx> _ComponentTradeInfos;
        /// <summary>
        /// 当前ETF代码
        /// </summary>
        public string ETFSymbolFull { get; private set; }
        /// <summary>
        /// 当前ETF信息
        /// </summary>
        public ETFInfoViewModel ETFInfo { get; private set; }
        /// <summary>
        /// 成分股交易信息
        /// </summary>
        public List<ETFComponentTradeInfoEx> ComponentTradeInfos
        {
            get
            {
                return _ComponentTradeInfos;
            }
            set
            {
                if (_ComponentTradeInfos != value)
                {
                    _ComponentTradeInfos = value;
                    OnPropertyChanged("ComponentTradeInfos");
                }
            }
        }
        /// <summary>
        /// NaN rather than zero marks an amount that cannot be computed yet, so the UI can tell an
        /// unknown amount from a real zero.
        /// </summary>
        private double _TotalBuyAmount = Double.NaN;
        private double _TotalSellAmount = Double.NaN;
        public double TotalBuyAmount
        {
            get
            {
                return _TotalBuyAmount;
            }
            set
            {
                // NaN never equals NaN, so assigning NaN while the field already holds NaN still
                // passes this check and raises a notification.
                if (_TotalBuyAmount != value)
                {
                    _TotalBuyAmount = value;
                    OnPropertyChanged("TotalBuyAmount");
                }
            }
        }
        public double TotalSellAmount
        {
            get
            {
                return _TotalSellAmount;
            }
            set
            {
                if (_TotalSellAmount != value)
                {
                    _TotalSellAmount = value;
                    OnPropertyChanged("TotalSellAmount");
                }
            }
        }
        private ICommand _UseCashCheckBoxSourceUpdatedCommand;
        /// <summary>
        /// Recomputes targets and totals at once. Targets depend on each row's IsUseCashSubstitute
        /// flag, and the timer only re-runs RefreshComponentTargetInfo after an asset update, so
        /// without this call the change would not show until then.
        /// </summary>
        public ICommand UseCashCheckBoxSourceUpdatedCommand
        {
            get
            {
                if (_UseCashCheckBoxSourceUpdatedCommand == null)
                {
                    _UseCashCheckBoxSourceUpdatedCommand = new RelayCommand((param)=> {

                        RefreshComponentTargetInfo();
                        RefreshTotalAmount();
                    });
                }
                return _UseCashCheckBoxSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// 标记为“卖出时保留”的成分股集合，key是标的Symbol
        /// </summary>
        public ISet<string> KeepSymbols { get; set; } = new HashSet<string>();
        /// <summary>
        /// 当前交易日保存的文件名称
        /// </summary>
        private string TodayKeepFileName => _KeepFileNamePrefix + System.DateTime.Now.ToString("yyyyMMdd") + ".txt";


        /// <summary>
        /// Keep："卖出时保留"功能下，成分股的symbol集合写入当天的文件系统持久化保存起来
        /// </summary>
        /// <param name="symbols"></param>
        private void SaveKeepWhenSellSymbolsToFile(IEnumerable<string> symbols)
        {
            // Writes the set as one comma-joined string, the format
            // LoadKeepWhenSellSymbolsFromFile splits on; an empty set writes an empty string. A
            // failed write is reported in a message box, and the in-memory set is left as it is.
            try
            {
                WCATSWPF.Helper.WHelper.SaveToFile(TodayKeepFileName ?? "", string.Join(",", symbols));
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileSaveFailed", WordsType.Colon) + e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }

        }
        /// <summary>
        /// Keep：从当天的文件里加载执行过的symbols集合
        /// </summary>
        /// <returns></returns>
        private List<string> LoadKeepWhenSellSymbolsFromFile()
        {
            // Looks up today's file among the top-level .txt files of the working directory by
            // exact file name, so a file from another day never matches. The method returns an
            // empty list when the file is missing, empty or unreadable; a read failure is also
            // shown in a message box. Text is split on commas without trimming, so values
            // round-trip only in the form SaveKeepWhenSellSymbolsToFile wrote them.
            try
            {
                string todayTxtFilePath = Directory.GetFiles(".\\", "*.txt", SearchOption.TopDirectoryOnly).FirstOrDefault(x => Path.GetFileName(x) == TodayKeepFileName);
                if (todayTxtFilePath != null)
                {
                    string symbolsText = string.Empty;
                    using (FileStream fs = new FileStream(todayTxtFilePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                        {
                            symbolsText = sr.ReadToEnd();
                        }
                    }

                    // An empty file is what an empty keep set saves. Splitting an empty string
                    // would give one empty element, so this check returns no symbols instead.
                    return !string.IsNullOrEmpty(symbolsText) ? symbolsText.Split(',').ToList() : new List<string>();
                }
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoadFileFailed", WordsType.Colon) + e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
            return new List<string>();
        }
        private void ClearNotTodayFile()
        {
            // Deletes each top-level .txt file in the working directory whose name starts with the
            // keep prefix and differs from today's name. An exception stops the loop and is only
            // written to the event log at debug level.
            try
            {
                foreach (string f in Directory.GetFiles(".\\", "*.txt", SearchOption.TopDirectoryOnly).Where(x => {
                    string fileName = Path.GetFileName(x);
                    return fileName.StartsWith(_KeepFileNamePrefix) && fileName != TodayKeepFileName;
                }).ToList())
                {
                    File.Delete(f);
                }
            }
            catch (Exception e)
            {
                WCATSWPF.Helper.WHelper.AppendEventLog(LogLevel.Debug, "delete Keep file exception: " + e.Message);
            }
        }

        private ICommand _KeepWhenSellCheckBoxSourceUpdatedCommand;
        /// <summary>
        /// Recomputes targets first, then rebuilds KeepSymbols from the table. Unchecked rows'
        /// symbols are removed, checked rows' symbols are added, and symbols with no row in the
        /// table are left untouched. Example: with the set {A, X} and table rows A unchecked and B
        /// checked, the set becomes {X, B}, which is then saved to today's file.
        /// </summary>
        public ICommand KeepWhenSellCheckBoxSourceUpdatedCommand
        {
            get
            {
                if (_KeepWhenSellCheckBoxSourceUpdatedCommand == null)
                {
                    _KeepWhenSellCheckBoxSourceUpdatedCommand = new RelayCommand((param) => {

                        RefreshComponentTargetInfo();
                        RefreshTotalAmount();
                        //将状态持久化起来
                        if (ComponentTradeInfos != null)
                        {
                            //在表格中被要求选中的
                            List<string> symbols = ComponentTradeInfos.Where(x => x.IsKeepWhenSell).Select(x => x.SymbolFull).ToList();
                            //去掉不在表格中选中的
                            foreach (string key in ComponentTradeInfos.Where(x => !x.IsKeepWhenSell).Select(x => x.SymbolFull).ToList())
                            {
                                if (KeepSymbols.Contains(key))
                                {
                                    KeepSymbols.Remove(key);
                                }
                            }
                            //加入新勾选的
                            foreach (string symbol in symbols)
                            {
                                //Keep：此symbol将执行保留卖出功能
                                KeepSymbols.Add(symbol);
                            }

                            //写入磁盘文件（主要是为了CATS重启时候保留状态）
                            SaveKeepWhenSellSymbolsToFile(KeepSymbols);
                        }
                    });
                }
                return _KeepWhenSellCheckBoxSourceUpdatedCommand;
            }
        }

        private ICommand _ShowKeepWhenSellSettingCommand;
        /// <summary>
        /// Opens a modal editor seeded with a copy of KeepSymbols. Only the ConfirmEvent handler
        /// changes state; RequestClose just closes the window. On confirm, the returned list
        /// replaces the whole set, including symbols outside the current ETF. Row flags are then
        /// resynced, the file is rewritten, and targets and totals are recomputed.
        /// </summary>
        public ICommand ShowKeepWhenSellSettingCommand
        {
            get
            {
                if (_ShowKeepWhenSellSettingCommand == null)
                {
                    _ShowKeepWhenSellSettingCommand = new RelayCommand((param) => {
                        var viewModel = new WCATSWPF.ViewModel.Trade.SymbolListEditViewModel(KeepSymbols.ToList());
                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_SellReserve"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 500,
                            Height = 600,
                            Content = viewModel
                        };
                        viewModel.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        viewModel.ConfirmEvent += (symbols) =>
                        {
                            KeepSymbols.Clear();
                            foreach (var symbol in symbols)
                            {
                                //Keep：此symbol将执行保留卖出功能
                                KeepSymbols.Add(symbol);
                            }
                            // Rows must be updated after the set is replaced, because
                            // RefreshComponentTargetInfo reads each row's IsKeepWhenSell and not
                            // KeepSymbols.
                            ComponentTradeInfos?.ForEach(x => {
                                x.IsKeepWhenSell = KeepSymbols.Contains(x.SymbolFull);
                            });
                            //写入磁盘文件（主要是为了CATS重启时候保留状态）
                            SaveKeepWhenSellSymbolsToFile(KeepSymbols);
                            RefreshComponentTargetInfo();
                            RefreshTotalAmount();
                        };
                        // ShowDialog blocks until the window closes, so the confirm handler above
                        // runs while this command is still executing.
                        window.ShowDialog();
                    });
                }
                return _ShowKeepWhenSellSettingCommand;
            }
        }
        /// <summary>
        /// Supplied by the constructor and never replaced here. Its PropertyChanged events drive
        /// Param_PropertyChanged, and its fields set basket count, price levels, offsets and the
        /// limit-stop options.
        /// </summary>
        private ETFBasketTradeParam Param { get; set; }
        public string InstanceID { get; set; }
        /// <summary>
        /// Both account fields stay empty until SetAccount. CheckBasketTradeValide and
        /// CheckETFPurchaseRedeemValide reject empty values before any order is built.
        /// </summary>
        public string Account { get; set; } = String.Empty;
        public string AcctType { get; set; } = String.Empty;

        /// <summary>
        /// Keyed by component SymbolFull. UpdateETFInfo subscribes only symbols missing from these
        /// maps, and UnUnnessarySubMDs drops symbols that no longer have a row, so each symbol is
        /// subscribed at most once per instance. The two maps are expected to hold the same keys,
        /// because the unsubscribe step indexes CommonMDs with BidAskBooks keys.
        /// </summary>
        public Dictionary<string, BidAskBookViewModel> BidAskBooks { get; } = new Dictionary<string, BidAskBookViewModel>();
        public Dictionary<string, CommonMDViewModel> CommonMDs { get; } = new Dictionary<string, CommonMDViewModel>();
        #endregion

        #region 更新方法
        /// <summary>
        /// 刷新ComponentTradeInfo中UI显示的字段
        /// </summary>
        public void RefreshComponentTargetInfo()
        {
            // For each row: computes QuantityEx as Quantity times BasketCount, reads the account
            // position, and derives buy and sell targets. PositionCount becomes the number of rows
            // with a position record, even one of zero quantity. Example: Quantity 200 and
            // BasketCount 3 give QuantityEx 600. With a position of 250 and IsUseBalance, the buy
            // target is 350; with a position of 800 it would be -200, clamped to 0. The sell
            // target is 600 unless the row is kept, stopped or blocked at the up limit.
            int positionCount = 0;
            ComponentTradeInfos?.ForEach((x) =>
            {
                x.QuantityEx = x.Quantity * Param.BasketCount;
                CATSBizManager_CSharp.CATSBizTradeAcctPosition accountPosition;
                if (CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(AcctType, Account, x.SymbolFull, out accountPosition, "", "", "", ""))
                {
                    // The position basis is chosen by comparing UsePositionType with the resource
                    // key string. That key selects m_nEnabledQty; any other value selects
                    // m_nCurrentQty.
                    x.PositionQty = Param.UsePositionType == "Res_AvailableAmount" ? accountPosition.m_nEnabledQty : accountPosition.m_nCurrentQty;
                    positionCount++;
                }
                else
                {
                    // No record for the account and symbol counts as a zero position, so with
                    // IsUseBalance the full QuantityEx is bought.
                    x.PositionQty = 0;
                }
                //如下情况下，不当作现金替代，全部成分股都要交易
                if (x.IsCrossComponent
                    || ETFUtils.IsMustCashSubstitute(x.CashSubstitute)//必须现金替代，ClientReqCashSubstitute = 禁止用户勾选
                    || (!ETFUtils.IsCannotCashSubstitute(x.CashSubstitute) && x.IsUseCashSubstitute)//可以现金替代
                    ) 
                {
                    // Cross-market rows and cash-settled rows get zero in both directions.
                    // TradeBasket later drops these zero targets and logs the reason.
                    x.BuyTargetTradeQty = 0;
                    x.SellTargetTradeQty = 0;
                }
                else
                {
                    //合约停牌的不做交易
                    if (x.MDViewModel != null && x.MDViewModel.IsStop || (Param.IsNotBuyOnDownStop && x.MDViewModel != null && x.MDViewModel.IsDownStop))
                    {
                        x.BuyTargetTradeQty = 0;
                    }
                    else
                    {
                        // With IsUseBalance, only the shortfall against the current position is
                        // bought. Without it, the full basket quantity is bought regardless of
                        // holdings.
                        x.BuyTargetTradeQty = x.IsUseBalance ? (x.QuantityEx - x.PositionQty) : x.QuantityEx;
                    }

                    //被标记为“卖出保留”的成分股，无论SellTradeSidePKIndex设置为什么价格类型（有可能设置的是对手价），都将不会交易
                    if (x.IsKeepWhenSell)
                    {
                        x.SellTargetTradeQty = 0;
                    }
                    else
                    {
                        if (x.MDViewModel != null && x.MDViewModel.IsStop || (Param.IsNotSellOnUpStop && x.MDViewModel != null && x.MDViewModel.IsUpStop))
                        {
                            x.SellTargetTradeQty = 0;
                        }
                        else
                        {
                            // The sell target is the full basket quantity and is not capped by the
                            // position held.
                            x.SellTargetTradeQty = x.QuantityEx;
                        }
                    }
                }
                //设置成最小0，避免出现负数
                x.BuyTargetTradeQty = Math.Max(0, x.BuyTargetTradeQty);
                x.SellTargetTradeQty = Math.Max(0, x.SellTargetTradeQty);
            });
            // Assigned once after the loop, so the UI sees a single change. When
            // ComponentTradeInfos is null the count becomes 0.
            PositionCount = positionCount;
        }
        /// <summary>
        /// 已废弃
        /// </summary>
        /// <param name="isBuy"></param>
        /// <param name="targetQty"></param>
        /// <param name="maxPKIndex"></param>
        /// <param name="ba"></param>
        /// <param name="outPKIndex"></param>
        /// <returns></returns>
        private double GetVWAP(bool isBuy, long targetQty, int maxPKIndex, BidAskBookViewModel ba, out int outPKIndex)
        {
            // Average price over the levels GetTargetAmount walks: the total amount divided by the
            // requested quantity. targetQty is passed by value, so the divisor is the original
            // quantity. Example: 15007 over 1500 gives about 10.0047. Returns NaN when the amount
            // is NaN.
            double amount = GetTargetAmount(isBuy, targetQty, maxPKIndex, ba, out outPKIndex);
            if (double.IsNaN(amount))
            {
                return double.NaN;
            }
            else
            {
                return amount / targetQty;
            }
        }
        private double GetTargetAmount(bool isBuy, long targetQty, int maxPKIndex, BidAskBookViewModel ba, out int outPKIndex)
        {
            // Estimates the cost of filling targetQty by walking the opposite side of the book
            // from level 0, up to maxPKIndex levels. The walk stops at the first level with a NaN
            // price or count, or a zero count. Any quantity left after the walk is priced at the
            // last usable level. outPKIndex is the number of levels consumed, or 0 if none.
            // Returns NaN for a null book, a level limit or quantity of zero or less, or a total
            // that is not positive.
            outPKIndex = 0;
            if (ba == null || maxPKIndex <= 0 || targetQty <= 0) return double.NaN;
            //买用卖盘，卖用买盘
            var baookItems = isBuy ? ba.AskBookItems.ToList() : ba.BidBookItems.ToList();
            int innerPKIndex = 0;
            double targetAmountTemp = 0;
            double PR_MR = double.NaN;
            // Example: buying 1500 against asks 10.00×1000, 10.01×300 and 10.02×500 adds 10000,
            // 3003 and 200×10.02 = 2004, for a total of 15007 and outPKIndex 3. With only the
            // first two levels, the remaining 200 are priced at 10.01, giving 15005 and outPKIndex
            // 2.
            while (targetQty > 0 && innerPKIndex < maxPKIndex && innerPKIndex < baookItems.Count)
            {
                double count = baookItems[innerPKIndex].Count != null && !baookItems[innerPKIndex].Count.IsNaN? baookItems[innerPKIndex].Count.Value : Double.NaN;
                double price = baookItems[innerPKIndex].Price != null && !baookItems[innerPKIndex].Price.IsNaN ? baookItems[innerPKIndex].Price.Value : Double.NaN;
                //如果档位价格、买卖数量，不合法，或者买卖数量为0，则结束计算金额
                if (double.IsNaN(price) || double.IsNaN(count) || count == 0)
                {
                    break;
                }
                targetAmountTemp = targetAmountTemp + Math.Min(count, targetQty) * price;
                // Subtracts the whole level count, then clamps at zero, so overshooting on a deep
                // level ends the loop without a negative remainder. Math.Min above already limits
                // the amount to the quantity still needed.
                targetQty -= (long)count;
                targetQty = Math.Max(0, targetQty);//assure not negative number
                PR_MR = price;
                outPKIndex = innerPKIndex + 1;
                innerPKIndex++;
            }
            // Skipped when no level was usable. An empty book therefore leaves the total at 0, and
            // the method returns NaN.
            if (targetQty > 0 && !double.IsNaN(PR_MR))
            {
                targetAmountTemp = targetAmountTemp + targetQty * PR_MR;
            }
            return targetAmountTemp > 0 ? targetAmountTemp : double.NaN;
        }
        /// <summary>
        /// 根据给定的价格类型获取某品种对应的价格, priceType:PK19最新 PK6涨停 PK7跌停
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="priceType"></param>
        /// <returns></returns>
        private double GetPrice(string priceType, string symbol)
        {
            // Resolves a price from the CommonMD snapshot for the symbol, with fallbacks. For PK19
            // it tries Zjcj, then Zrsp, then WHelper's last price; for PK6 and PK7 it tries ZTJ or
            // DTJ, then the matching WHelper limit price. A WHelper result of zero counts as
            // missing. An unknown or empty price type, or a symbol absent from CommonMDs, gives
            // NaN.
            double price = Double.NaN;
            if (!String.IsNullOrEmpty(priceType) && CommonMDs.ContainsKey(symbol))
            {
                CommonMDViewModel commonMD = CommonMDs[symbol];
                if (priceType == "PK19")
                {
                    // A non-null field whose value is NaN also falls through to the WHelper lookup
                    // below.
                    price = commonMD.Zjcj != null ? commonMD.Zjcj.Value : (commonMD.Zrsp != null ? commonMD.Zrsp.Value : Double.NaN);
                    if (double.IsNaN(price))
                    {
                        price = WHelper.GetCommodityLastPrice(symbol);
                        if (price == 0)
                        {
                            price = Double.NaN;
                        }
                    }
                }
                else if (priceType == "PK6")
                {
                    price = commonMD.ZTJ != null ? commonMD.ZTJ.Value : Double.NaN;
                    if (double.IsNaN(price))
                    {
                        price = WHelper.GetCommodityHightLimitPrice(symbol);
                        if (price == 0)
                        {
                            price = Double.NaN;
                        }
                    }
                }
                else if (priceType == "PK7")
                {
                    price = commonMD.DTJ != null ? commonMD.DTJ.Value : Double.NaN;
                    if (double.IsNaN(price))
                    {
                        price = WHelper.GetCommodityLowLimitPrice(symbol);
                        if (price == 0)
                        {
                            price = Double.NaN;
                        }
                    }
                }
            }
            return price;
        }

        /// <summary>
        /// 获取对手价
        /// </summary>
        /// <param name="isBuy"></param>
        /// <param name="targetQty"></param>
        /// <param name="ba"></param>
        /// <returns></returns>
        private double GetAutoPKPrice(bool isBuy, long targetQty, BidAskBookViewModel ba)
        {
            // Returns the price of the deepest level needed to fill targetQty, walking the whole
            // book by passing Int32.MaxValue as the level limit. In the GetTargetAmount example,
            // buying 1500 returns 10.02. When the walk yields nothing, or the last level has no
            // valid price, the PK19 price is returned, which can itself be NaN.
            int outIndex = -1;
            double returnTargetAmount = GetTargetAmount(isBuy, targetQty, Int32.MaxValue, ba, out outIndex);
            //如果发生异常，获取对手价异常，返回最新价
            if (double.IsNaN(returnTargetAmount) || outIndex <= 0)
            {
                return GetPrice("PK19", ba.SymbolFull);
            }
            var baookItems = isBuy ? ba.AskBookItems.ToList() : ba.BidBookItems.ToList();
            // outPKIndex counts levels, so the last consumed level sits at outIndex - 1.
            BidAskBookItem lastBookItem = baookItems[outIndex - 1];
            if (lastBookItem.Price != null && !lastBookItem.Price.IsNaN)
            {
                return lastBookItem.Price.Value;
            }
            return GetPrice("PK19", ba.SymbolFull);
        }

        public void RefreshTotalAmount()
        {
            // Totals come from the shared expected-earning entry, not from component prices. The
            // buy total is CreationRedemptionUnit times SellDIOPV, and the sell total is
            // CreationRedemptionUnit times BuyDIOPV. Without ETF info, with a zero unit, or
            // without an earning entry, both totals become NaN. The timer calls this every second,
            // so totals follow changes in the earning entry.
            if (ETFInfo != null && ETFInfo.CreationRedemptionUnit != 0 && CurrentETFEarning != null)
            {
                //预估买入总金额=买入对手价加权iopv*一篮子份数=卖出申购的iopv*申赎单位份数，与CATS T5界面控制板块交易界面中的总金额保持一致
                TotalBuyAmount = CurrentETFEarning.SellDIOPV * ETFInfo.CreationRedemptionUnit;//买入对手价加权iopv*每一份篮子份数
                //预估卖出总金额=卖出对手价加权iopv*一篮子份数=买入赎回的iopv*申赎单位份数，与CATS T5界面控制板块交易界面中的总金额保持一致
                TotalSellAmount = CurrentETFEarning.BuyDIOPV * ETFInfo.CreationRedemptionUnit;//卖出对手价加权iopv*每一份篮子份数
            }
            else
            {
                TotalBuyAmount = Double.NaN;
                TotalSellAmount = Double.NaN;
            }
        }

        /// <summary>
        /// 根据ETF信息构造成分股交易信息
        /// </summary>
        /// <param name="etfInfo"></param>
        /// <returns></returns>
        private List<ETFComponentTradeInfoEx> BuildTradeInfos(ETFInfoViewModel etfInfo)
        {
            // Creates a new list on every call, with one row per component copying quantity and
            // cash-substitute fields; each row receives the exchange extracted from the ETF
            // symbol. It returns an empty list, never null, for a null ETF or one without
            // components. Keep, balance and market-data state are set on the rows later by
            // UpdateETFInfo.
            List<ETFComponentTradeInfoEx> tradeInfos = new List<ETFComponentTradeInfoEx>();
            if (etfInfo != null && etfInfo.Components != null)
            {
                string etfExchange = WHelper.ExtractExchange(etfInfo.ETFSymbol);
                foreach (ETFComponentViewModel component in etfInfo.Components)
                {
                    ETFComponentTradeInfoEx info = new ETFComponentTradeInfoEx(etfExchange);
                    info.SymbolFull = component.SymbolFull;
                    info.SymbolName = component.SymbolName;
                    info.Quantity = component.Quantity;
                    info.CashSubstitute = component.CashSubstitute;
                    info.CashSubstituteRatio = component.CashSubstituteRatio;
                    info.CashSubstituteAmt = component.CashSubstituteAmt;
                    tradeInfos.Add(info);
                }
            }
            return tradeInfos;
        }
        #endregion
        #endregion

        #region ETF基本信息部分
        #region 属性
        /// <summary>
        /// ETF成分股数量
        /// </summary>
        public int ETFComponentCount
        {
            get
            {
                return _ETFComponentCount;
            }
            set
            {
                if (_ETFComponentCount != value)
                {
                    _ETFComponentCount = value;
                    OnPropertyChanged("ETFComponentCount");
                }
            }
        }
        public int PositionCount
        {
            get
            {
                return _PositionCount;
            }
            set
            {
                if (_PositionCount != value)
                {
                    _PositionCount = value;
                    OnPropertyChanged("PositionCount");
                }
            }
        }
        public bool IsCrossMarketETF
        {
            get
            {
                return _IsCrossMarketETF;
            }
            set
            {
                if (_IsCrossMarketETF != value)
                {
                    _IsCrossMarketETF = value;
                    OnPropertyChanged("IsCrossMarketETF");
                }
            }
        }
        #endregion

        #region 更新方法
        private void UpdateETFInfo(ETFInfoViewModel etf)
        {
            // Accepts only a result that matches the current ETFSymbolFull, or null while no
            // symbol is selected, so a reply to an earlier selection is dropped. Example: if the
            // user switches from A to B before A's query returns, A's reply is ignored. The steps
            // below run in order: build rows, copy keep flags, subscribe missing books and quotes,
            // link each row to its quote, drop stale subscriptions, bind price levels and balance,
            // then compute targets and totals.
            if ((String.IsNullOrEmpty(ETFSymbolFull) && etf == null) || (etf != null && etf.ETFSymbol == ETFSymbolFull))
            {
                ETFInfo = etf;
                IsCrossMarketETF = ETFInstanceViewModel.CheckIsCrossMarketETF(ETFInfo);
                ETFComponentCount = etf != null && etf.Components != null ? etf.Components.Count : 0;

                ComponentTradeInfos = BuildTradeInfos(ETFInfo);
                // Keep flags must be copied before RefreshComponentTargetInfo runs, because it
                // reads them per row.
                ComponentTradeInfos.ForEach(x => { x.IsKeepWhenSell = KeepSymbols.Contains(x.SymbolFull); });
                //就算Adapter实例不是一个，但是依然会复用行情实例，因此这里不需要重复订阅行情，如果重复订阅行情系统会报错
                List<string> subBAs = ComponentTradeInfos.Where(x => !BidAskBooks.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList();
                // Returned book view models are stored under their own SymbolFull.
                CATSQueryMDAdapter.BatchSubBidAsk(subBAs).ForEach(x =>
                {
                    BidAskBooks[x.SymbolFull] = x;
                });
                List<string> subCMDs = ComponentTradeInfos.Where(x => !CommonMDs.ContainsKey(x.SymbolFull)).Select(x => x.SymbolFull).ToList();
                CATSQueryMDAdapter.BatchSubCommonMD(subCMDs).ForEach(x =>
                {
                    CommonMDs[x.SymbolFull] = x;
                });
                ComponentTradeInfos.ForEach(x =>
                {
                    // The indexer needs a CommonMDs entry for every row, so this step relies on
                    // BatchSubCommonMD returning an entry for each requested symbol; a missing
                    // entry throws KeyNotFoundException.
                    x.MDViewModel = CommonMDs[x.SymbolFull];
                });

                // Runs after the new rows are in place, because it keeps only symbols that have a
                // row in ComponentTradeInfos.
                UnUnnessarySubMDs();
                // Book items can be bound only once BidAskBooks holds the new symbols, so these
                // calls follow the subscriptions.
                SetBuyTradeSideBookItem(Param.BuyTradeSidePKIndex);
                SetSellSideBookItem(Param.SellTradeSidePKIndex);
                SetUseBalance(Param.IsUseBalance);
                RefreshComponentTargetInfo();
                RefreshTotalAmount();
            }
        }
        /// <summary>
        /// 退订不再需要订阅的行情
        /// </summary>
        private void UnUnnessarySubMDs()
        {
            // Collects each BidAskBooks key without a matching row, removes it from both maps, and
            // unsubscribes the removed view models in one batch per kind. The CommonMDs indexer
            // requires the same key to exist there.
            var unSubSymbols = BidAskBooks.Keys.Where(x => {
                return ComponentTradeInfos.FirstOrDefault(y =>  y.SymbolFull == x) == null;
            }).ToList();
            List<BidAskBookViewModel> unSubBAs = new List<BidAskBookViewModel>();
            List<CommonMDViewModel> unSubCMDs = new List<CommonMDViewModel>();
            foreach (var unSubSymbol in unSubSymbols)
            {
                unSubBAs.Add(BidAskBooks[unSubSymbol]);
                BidAskBooks.Remove(unSubSymbol);

                unSubCMDs.Add(CommonMDs[unSubSymbol]);
                CommonMDs.Remove(unSubSymbol);
            }
            CATSQueryMDAdapter.BatchUnSubBidAsk(unSubBAs);
            CATSQueryMDAdapter.BatchUnSubCommonMD(unSubCMDs);
        }

        private ETFExpectEarningItemViewModel _CurrentETFEarning;
        /// <summary>
        /// 当前选中的预计申赎套利信息
        /// </summary>
        public ETFExpectEarningItemViewModel CurrentETFEarning
        {
            get
            {
                return _CurrentETFEarning;
            }
            set
            {
                if (_CurrentETFEarning != value)
                {
                    _CurrentETFEarning = value;
                    OnPropertyChanged("CurrentETFEarning");
                }
            }
        }
        #endregion
        public void SetETFSymbol(string etfSymbol)
        {
            // Resets counts and totals and fetches the shared earning entry. It then either clears
            // the panel through UpdateETFInfo(null) or starts a query whose callback is
            // UpdateETFInfo. The totals are set to NaN at the end in every case; the next timer
            // tick recomputes them through RefreshTotalAmount.
            ETFSymbolFull = etfSymbol;
            //为了防止查询失败此值一直是上一个有效值，因此先计数为0
            ETFComponentCount = 0;
            PositionCount = 0;
            //**********这里说明预计申赎套利信息是单件可以共享的，与套利的执行实例无关*****************
            CurrentETFEarning = CATSETFExpectEarningAdapter.GetETFExpectEarnings().FirstOrDefault(x=>x.SymbolFull == etfSymbol);
            if (String.IsNullOrEmpty(etfSymbol))
            {
                UpdateETFInfo(null);
            }
            else
            {
                var etfViewModel = new ETFInfoViewModel(etfSymbol);
                etfViewModel.QueryInfo(UpdateETFInfo);
            }
            TotalBuyAmount = double.NaN;
            TotalSellAmount = double.NaN;
        }
        public void SetAccount(string acctType,string account)
        {
            // Position lookups use AcctType and Account, so targets are recomputed right after
            // both are set.
            AcctType = acctType;
            Account = account;
            RefreshComponentTargetInfo();
            RefreshTotalAmount();
        }

        #region 交易面板
        public void SetBuyTradeSideBookItem(string indexText)
        {
            // For each row with a book, picks the level named by indexText: the bid map is tried
            // first, then the ask map if no item was found. Map values are compared with Index +
            // 1, so they are one-based level numbers against a zero-based Index. Text found in
            // neither map, or a row without a book, leaves the item null.
            if (ComponentTradeInfos == null)
            {
                return;
            }
            foreach (var info in ComponentTradeInfos)
            {
                if (BidAskBooks.ContainsKey(info.SymbolFull))
                {
                    int bidIndex = ETFBasketTradeParam._BidIndexTextToIndexMap.ContainsKey(indexText) ? ETFBasketTradeParam._BidIndexTextToIndexMap[indexText] : -1;
                    if (bidIndex > -1)
                    {
                        info.BuyTradeSideBookItem = BidAskBooks[info.SymbolFull].BidBookItems.FirstOrDefault(x => x.Index + 1 == bidIndex);
                    }
                    else
                    {
                        info.BuyTradeSideBookItem = null;
                    }
                    if (info.BuyTradeSideBookItem == null)
                    {
                        //买入用卖盘
                        int askIndex = ETFBasketTradeParam._AskIndexTextToIndexMap.ContainsKey(indexText) ? ETFBasketTradeParam._AskIndexTextToIndexMap[indexText] : -1;
                        if (askIndex > -1)
                        {
                            info.BuyTradeSideBookItem = BidAskBooks[info.SymbolFull].AskBookItems.FirstOrDefault(x => x.Index + 1 == askIndex);
                        }
                        else
                        {
                            info.BuyTradeSideBookItem = null;
                        }
                    }
                }
                else
                {
                    info.BuyTradeSideBookItem = null;
                }
            }
        }
        public void SetSellSideBookItem(string indexText)
        {
            // Uses the same lookup as SetBuyTradeSideBookItem, bid map first and then ask map, but
            // writes SellTradeSideBookItem.
            if (ComponentTradeInfos == null)
            {
                return;
            }
            foreach (var info in ComponentTradeInfos)
            {
                if (BidAskBooks.ContainsKey(info.SymbolFull))
                {
                    //卖出使用买盘
                    int bidIndex = ETFBasketTradeParam._BidIndexTextToIndexMap.ContainsKey(indexText) ? ETFBasketTradeParam._BidIndexTextToIndexMap[indexText] : -1;
                    if (bidIndex > -1)
                    {
                        info.SellTradeSideBookItem = BidAskBooks[info.SymbolFull].BidBookItems.FirstOrDefault(x => x.Index + 1 == bidIndex);
                    }
                    else
                    {
                        info.SellTradeSideBookItem = null;
                    }
                    if (info.SellTradeSideBookItem == null)
                    {
                        int askIndex = ETFBasketTradeParam._AskIndexTextToIndexMap.ContainsKey(indexText) ? ETFBasketTradeParam._AskIndexTextToIndexMap[indexText] : -1;
                        if (askIndex > -1)
                        {
                            info.SellTradeSideBookItem = BidAskBooks[info.SymbolFull].AskBookItems.FirstOrDefault(x => x.Index + 1 == askIndex);
                        }
                        else
                        {
                            info.SellTradeSideBookItem = null;
                        }
                    }
                }
                else
                {
                    info.SellTradeSideBookItem = null;
                }
            }
        }
        public void SetUseBalance(bool use)
        {
            // Turning balance on affects only rows whose IsUseBalanceEnable is true; other rows
            // keep their current flag. Turning it off clears every row. Targets and totals are
            // then recomputed, so callers need not refresh again.
            if (ComponentTradeInfos == null)
            {
                return;
            }
            ComponentTradeInfos.ForEach(x => {
                if (use)
                {
                    if (x.IsUseBalanceEnable)
                    {
                        x.IsUseBalance = true;
                    }
                }
                else
                {
                    x.IsUseBalance = use;
                }
            });
            RefreshComponentTargetInfo();
            RefreshTotalAmount();
        }

        #region 交易面板数据更新方法
        private int _ETFComponentCount;
        private int _PositionCount;
        private bool _IsCrossMarketETF;
        #endregion
        #endregion
        #endregion

        #region 定时刷新公共属性
        /// <summary>
        /// 数据更新定时器
        /// </summary>
        DispatcherTimer _RefreshTimer = new DispatcherTimer();
        /// <summary>
        /// Set by AssetUpdateHandler and cleared by the tick, so several asset updates within one
        /// second cause a single target refresh.
        /// </summary>
        private bool _AssetUpdated = false;
        private EventHandler _AssetUpdateHandler;
        /// <summary>
        /// Lower bound for intervals accepted from the sector-interval change event.
        /// </summary>
        private int _minBuySellSectorIntervalMS = 1;
        /// <summary>
        /// Delay in milliseconds before order responses are handled. The 500 default is replaced in
        /// the constructor by the configured value.
        /// </summary>
        private int _buySellSectorIntervalMS = 500;
        /// <summary>
        /// 定时更新数据到UI显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _RefreshTimer_Tick(object sender, EventArgs e)
        {
            //持仓更新时刷新目标交易信息、总金额
            if (_AssetUpdated)
            {
                // The flag is cleared before the refresh, so an update raised after this point is
                // picked up on the next tick.
                _AssetUpdated = false;
                RefreshComponentTargetInfo();
            }
            // Runs every tick, not only after asset updates, because the earning entry it reads
            // changes independently.
            RefreshTotalAmount();//总金额也要定时刷新，因为比如同一个品种既是目标指数的成分股又是跨市场的成分股
            // Filled amounts are recomputed every tick from the order lookups.
            RefreshFilledAmount();
        }
        /// <summary>
        /// Only raises the flag. The refresh itself runs in the timer tick, on the dispatcher
        /// thread of the timer.
        /// </summary>
        void AssetUpdateHandler(object sender, EventArgs arg)
        {
            //定时器刷新时使用
            _AssetUpdated = true;
        }
        /// <summary>
        /// 处理客户端设置更改时UI显示的联动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Param_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Price-level changes rebind only that side's book items. Totals are refreshed but
            // targets are not, because RefreshComponentTargetInfo does not read book items.
            if (e.PropertyName == "SellTradeSidePKIndex")
            {
                SetSellSideBookItem(Param.SellTradeSidePKIndex);
                RefreshTotalAmount();
            }
            else if (e.PropertyName == "BuyTradeSidePKIndex")
            {
                SetBuyTradeSideBookItem(Param.BuyTradeSidePKIndex);
                RefreshTotalAmount();
            }
            else if (e.PropertyName == "BasketCount")
            {
                RefreshComponentTargetInfo();
                RefreshTotalAmount();
            }
            else if (e.PropertyName == "IsUseBalance")
            {
                // SetUseBalance already recomputes targets and totals.
                SetUseBalance(Param.IsUseBalance);
            }
            else if (e.PropertyName == "UsePositionType")
            {
                RefreshComponentTargetInfo();
                RefreshTotalAmount();
            }
            else if (e.PropertyName == "IsNotBuyOnDownStop")
            {
                RefreshComponentTargetInfo();
                RefreshTotalAmount();
            }
            else if (e.PropertyName == "IsNotSellOnUpStop")
            {
                RefreshComponentTargetInfo();
                RefreshTotalAmount();
            }
        }
        #region 成交金额统计
        /// <summary>
        /// NaN until some order numbers are recorded for the buy side.
        /// </summary>
        private double _BuyFilledAmount = Double.NaN;
        /// <summary>
        /// Order numbers from successful batch responses for buy baskets. The list is cleared when
        /// a new buy basket is submitted.
        /// </summary>
        private List<string> BuyOrderNos { get;  set; } = new List<string>();
        public double BuyFilledAmount
        {
            get
            {
                return _BuyFilledAmount;
            }
            set
            {
                if (_BuyFilledAmount != value)
                {
                    _BuyFilledAmount = value;
                    OnPropertyChanged("BuyFilledAmount");
                }
            }
        }
        private double _SellFilledAmount = Double.NaN;
        /// <summary>
        /// Order numbers for sell baskets. The list is cleared only when a new sell basket is
        /// submitted, so the buy side's numbers are unaffected.
        /// </summary>
        private List<string> SellOrderNos { get; set; } = new List<string>();
        public double SellFilledAmount
        {
            get
            {
                return _SellFilledAmount;
            }
            set
            {
                if (_SellFilledAmount != value)
                {
                    _SellFilledAmount = value;
                    OnPropertyChanged("SellFilledAmount");
                }
            }
        }

        private void RefreshFilledAmount()
        {
            // Sums FilledAmount over the orders the order adapter finds by number, skipping
            // numbers it cannot find. An empty list gives NaN instead of 0.
            if (BuyOrderNos.Count > 0)
            {
                BuyFilledAmount = BuyOrderNos.Select(x => { return CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(x); }).Where(x => x != null).ToList().Sum(x => x.FilledAmount);
            }
            else
            {
                BuyFilledAmount = Double.NaN;
            }
            if (SellOrderNos.Count > 0)
            {
                SellFilledAmount = SellOrderNos.Select(x => { return CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(x); }).Where(x => x != null).ToList().Sum(x => x.FilledAmount);
            }
            else
            {
                SellFilledAmount = Double.NaN;
            }
        }

        public void ReorderNosMap(Dictionary<string, string> orderNosMap)
        {
            // For each old-to-new pair, appends the new number to the list that holds the old one,
            // checking the buy list first. The old number stays in the list, and pairs matching
            // neither list are ignored.
            foreach (var kp in orderNosMap)
            {
                if (BuyOrderNos.Contains(kp.Key))
                {
                    BuyOrderNos.Add(kp.Value);
                }
                else if (SellOrderNos.Contains(kp.Key))
                {
                    SellOrderNos.Add(kp.Value);
                }
            }
        }
        #endregion
        #endregion

        #region 一键交易
        private bool CheckBasketTradeValide(string tradeSide)
        {
            // Checks the account, then the price level for the given side, then a positive basket
            // count. It shows the first failing message and returns false. WHelper.IsBuyTradeSide
            // decides which side's level is checked.
            if (String.IsNullOrEmpty(Account) || String.IsNullOrEmpty(AcctType))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectAnAccount_QingXuanZeZhangHu"),
                    ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (Param == null || (WHelper.IsBuyTradeSide(tradeSide) ? String.IsNullOrEmpty(Param.BuyTradeSidePKIndex) : String.IsNullOrEmpty(Param.SellTradeSidePKIndex)))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectOrderType"),
                    ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (Param == null || Param.BasketCount <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputQuantityOfBasket"),
                    ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }

        private bool _IsTradingBasket;
        public bool IsTradingBasket
        {
            get
            {
                return _IsTradingBasket;
            }
            set
            {
                if (_IsTradingBasket != value)
                {
                    _IsTradingBasket = value;
                    OnPropertyChanged("IsTradingBasket");
                    // Makes WPF re-query CanExecute, so TradeBasketCommand is disabled while a
                    // basket is in flight and enabled again once the response is handled.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private bool ShowETFCrossMarketPromptWindow()
        {
            // Returns true when the user declined, which means the basket must not be sent. When
            // IsPromptChecked is already set, no window is shown and false is returned.
            ETFCrossMarketPromptViewModel viewModel = new ETFCrossMarketPromptViewModel();
            if (!viewModel.IsPromptChecked)
            {
                var promptWindow = new DefaultWindow { Title = ResourcesHelper.GetResource("Res_Remind"), ShowInTaskbar = false, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow, Width = 420, Height = 180, Content = viewModel };
                viewModel.RequestClose += (o, e) =>
                {
                    promptWindow.Close();
                };
                promptWindow.ShowDialog();
                return !viewModel.IsConfirm;
            }
            return false;
        }

        private void TradeBasket(string tradeSide)
        {
            // Sends one order per component for the given side. It validates input, warns about
            // cross-market rows, drops limit-blocked rows, asks for confirmation and drops kept
            // rows on sell, builds orders and drops zero quantities, checks the estimated total,
            // confirms, then submits a batch. Nothing is sent when ETF info does not match the
            // current symbol or there are no rows.
            if (ETFInfo != null && ETFInfo.ETFSymbol == ETFSymbolFull && ComponentTradeInfos != null)
            {
                if (!CheckBasketTradeValide(tradeSide))
                {
                    return;
                }
                bool isBuy = WHelper.IsBuyTradeSide(tradeSide);
                // Works on a copy, so rows removed for this order stay in the displayed list.
                List<ETFComponentTradeInfoEx> infos2Do = ComponentTradeInfos.ToList();
                //涉及跨市场委托，在买入卖出任何一侧均展示风险提示框。
                if (infos2Do.Any(p=>p.IsCrossComponent))
                {
                    if (ShowETFCrossMarketPromptWindow())
                    {
                        return;
                    }
                }
                //只买不卖成分股是否勾选
                if (Param.IsNotBuyOnDownStop & isBuy)
                {
                    // These rows already have a zero buy target from RefreshComponentTargetInfo;
                    // removing them here adds a log line naming each one.
                    infos2Do.RemoveAll(x => {
                        if (x.MDViewModel != null && x.MDViewModel.IsDownStop)
                        {
                            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, "ETF Self Trade:" + x.SymbolFull + " is down stop,not buy");
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    });
                }
                if (Param.IsNotSellOnUpStop && !isBuy)
                {
                    infos2Do.RemoveAll(x => {
                        if (x.MDViewModel != null &&  x.MDViewModel.IsUpStop)
                        {
                            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, "ETF Self Trade:" + x.SymbolFull + " is up stop,not sell");
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    });
                }
                // Records that the user already answered the keep prompt, so the general
                // confirmation further down is not shown a second time.
                bool confirmed = false;
                if (!isBuy)
                {
                    //展示给用户的保留个股清单（target数量为零并不一定是被用户勾选了“卖出保留”，也可能是现金替代类型）
                    List<string> requireKeepSymbols = infos2Do.Where(x => x.IsKeepWhenSell).Select(x => x.SymbolFull).ToList();
                    if(requireKeepSymbols.Count > 0)
                    {
                        if(MessageBoxUtils.WPFMessageBox.Show(
                                
                            $"{ResourcesHelper.GetResource("Res_Following")} {requireKeepSymbols.Count} {ResourcesHelper.GetResource("Res_OnlyComponentStocksWithSellReserveAreNotSold", WordsType.Colon)}\r\n" +
                            $"{string.Join("，", requireKeepSymbols)}\r\n"+

                            "\r\n" +
                            $"{ResourcesHelper.GetResource("Res_DoYouWantToContinue", WordsType.QuestionMark)}",
                            
                        ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                        else
                        {
                            confirmed = true;
                        }
                    }
                    //实际剔除掉的个股清单
                    infos2Do.RemoveAll(x => {
                        if (x.IsKeepWhenSell)
                        {
                            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, "ETF Self Trade:" + x.SymbolFull + " is set to keep,not sell");
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    });
                }

                List<OrderViewModel> orderList = infos2Do.Select(x => {
                    var returnValue = new OrderViewModel();
                    returnValue.Account = Account;
                    returnValue.AcctType = AcctType;
                    returnValue.Symbol = x.SymbolFull;
                    returnValue.TradeSide = tradeSide;
                    // GetPriceType maps the chosen level text to a price type. The automatic book
                    // price becomes custom price "0", with a value from GetAutoPKPrice for the
                    // row's target quantity. Any other type is passed through, and no price value
                    // is set.
                    string priceType = ETFBasketTradeParam.GetPriceType((isBuy ? Param.BuyTradeSidePKIndex : Param.SellTradeSidePKIndex));
                    if (priceType == ETFBasketTradeParam._AutoBookPrice)
                    {
                        returnValue.PriceType = "0";//自定义价格
                        // Indexes BidAskBooks by symbol, so each row must have a subscribed book
                        // at this point.
                        returnValue.PriceValue = GetAutoPKPrice(isBuy, isBuy ? x.BuyTargetTradeQty : x.SellTargetTradeQty
                            , BidAskBooks[x.SymbolFull]);
                    }
                    else
                    {
                        returnValue.PriceType = priceType;
                    }
                    returnValue.IsMoneyAmount = false;
                    returnValue.AmountValue = isBuy ? x.BuyTargetTradeQty : x.SellTargetTradeQty;
                    if (isBuy)
                    {
                        // Price ticks are set only when the percent-offset option is on for that
                        // side; otherwise they are 0.
                        returnValue.PriceTicks = Param.IsBuyPercentOffset ? Param.BuyPriceOffset : 0;
                    }
                    else
                    {
                        returnValue.PriceTicks = Param.IsSellPercentOffset ? Param.SellPriceOffset : 0;
                    }
                    if (returnValue.AmountValue <= 0)
                    {
                        // A zero target is logged with the first matching reason, checked in the
                        // same order RefreshComponentTargetInfo uses. Stopped or limit-blocked
                        // rows get an empty reason.
                        string reason = string.Empty;
                        if (x.IsCrossComponent)
                        {
                            reason = "cross exchange";
                        }
                        else if (ETFUtils.IsMustCashSubstitute(x.CashSubstitute))
                        {
                            reason = "cashsubstitute is " + x.CashSubstitute;
                        }
                        else if (ETFUtils.IsCannotCashSubstitute(x.CashSubstitute) ? false : x.IsUseCashSubstitute)
                        {
                            reason = "use cash";
                        }
                        else if (x.IsUseBalance)
                        {
                            reason = $"use balance {x.PositionQty}";
                        }
                        WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, $"ETF Self Trade:{x.SymbolFull}(component qty {x.Quantity},basket count {Param.BasketCount}) target qty is {returnValue.AmountValue},beacause of {reason}");
                    }
                    return returnValue;
                }).Where(x => x.AmountValue > 0).ToList();//这里是为了防止回报中一篮子成分股中包含此指数，导致下单异常的情况
                if (orderList.Count > 0)
                {
                    // Estimated total: custom-priced orders with a finite price use that price,
                    // and all others use WHelper's last price. Example: 300 at 10.02 plus 500 with
                    // a last price of 5.00 gives 3006 + 2500 = 5506.
                    double fixTotalQty = 0;
                    double fixTotalAmount = 0;
                    foreach (OrderViewModel o in orderList)
                    {
                        fixTotalQty += o.AmountValue;
                        if (o.PriceType == "0" && !Common.Helpers.IsNaNOrInfinityDouble(o.PriceValue))
                        {
                            fixTotalAmount += (o.PriceValue * o.AmountValue);
                        }
                        else
                        {
                            fixTotalAmount += (WHelper.GetCommodityLastPrice(o.Symbol) * o.AmountValue);
                        }
                    }
                    bool needContinueCheck = false;
                    // The max-amount check can stop the trade. When it sets needContinueCheck, the
                    // standard confirmation below is skipped.
                    if (!WHelper.ConfirmMaxBatchTradeOrderAmount(fixTotalAmount, ref needContinueCheck))
                        return;
                    WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, "Buy or sell plate:{0}", ETFInfo.ETFSymbol);
                    //确认交易对话框
                    if (!needContinueCheck && BasicSettingViewModel.ConfirmBeforeTrade())
                    {
                        if (!confirmed && MessageBoxUtils.WPFMessageBox.Show(String.Format(ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true, false) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                    //设置为交易中状态
                    IsTradingBasket = true;
                    // Only this side's order list is cleared, so the other side's filled amount
                    // keeps its orders.
                    if (isBuy)
                    {
                        BuyOrderNos.Clear();
                    }
                    else
                    {
                        SellOrderNos.Clear();
                    }
                    // The callback waits _buySellSectorIntervalMS, then uses BeginInvoke to run on
                    // the UI thread, because it updates bound properties and shows dialogs. Each
                    // result pairs an order number (Item1) with a message (Item2); an empty number
                    // marks a failed entry. IsTradingBasket is reset on every path of this
                    // handler.
                    CATSOrderBatchBySingleOrderAdapter.SubBatchOrder(orderList, (ret, no, results) => {
                        //按设定的间隔时间之后再处理委托回报
                        Task.Delay(_buySellSectorIntervalMS).ContinueWith((Task rr) => {
                            Application.Current.Dispatcher.BeginInvoke(new Action(
                                () =>
                                {
                                    //交易请求回报
                                    if (ret)
                                    {
                                        //请求成功情况下
                                        if (results != null)
                                        {
                                            var findrr = results.Where(x => x.Item1.IsEmpty()).ToList();
                                            if (findrr.Count > 0)
                                            {
                                                MessageBoxUtils.WPFMessageBox.Show($"{findrr.Count}{ResourcesHelper.GetResource("Res_ItemDelegationFailed", WordsType.Colon | WordsType.SpaceBefore)}\r\n" + string.Join("\r\n", findrr.Select(x => { return x.Item2; }).ToArray()), ResourcesHelper.GetResource("Res_Remind"), true);
                                            }
                                            if (isBuy)
                                            {
                                                BuyOrderNos.AddRange(results.Where(x => !x.Item1.IsEmpty()).Select(x => { return x.Item1; }));
                                            }
                                            else
                                            {
                                                SellOrderNos.AddRange(results.Where(x => !x.Item1.IsEmpty()).Select(x => { return x.Item1; }));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // When the request fails, a message is shown only if there
                                        // is exactly one result.
                                        if (results != null && results.Count == 1)
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DelegationError", WordsType.Colon | WordsType.SpaceAfter) + results[0].Item2, true);
                                        }
                                    }
                                    //设置为非交易中状态
                                    IsTradingBasket = false;
                                }));
                        });

                    }, "CLIENT_ETFSELF_ORDER", InstanceID);
                }
                else
                {
                    //如果卖出时，所有成分股数量都大于一篮子成分股数量
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OrderQuantityOfAllConstituentStocksAre0"), ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
        }
        #endregion

        #region 申赎
        #region 交易
        private bool _IsTraddingETF;
        public bool IsTraddingETF
        {
            get
            {
                return _IsTraddingETF;
            }
            set
            {
                if (_IsTraddingETF != value)
                {
                    _IsTraddingETF = value;
                    OnPropertyChanged("IsTraddingETF");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private bool CheckETFPurchaseRedeemValide(string tradeSide)
        {
            // Same checks as for the basket, minus the price level, and the side must be exactly
            // "F" or "G".
            if (String.IsNullOrEmpty(Account) || String.IsNullOrEmpty(AcctType))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectAnAccount_QingXuanZeZhangHu"),
                    ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (Param == null || Param.BasketCount <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputQuantityOfBasket"),
                    ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (!"F".Equals(tradeSide) && !"G".Equals(tradeSide))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TradeDirectionIsWrong"),
                    ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }
        /// <summary>
        /// tradeSide => "F"申购，"G"赎回
        /// PriceType 发给服务器的是0自定义价格
        /// 当PriceType=0时，PriceValue会使用发给服务器，当PriceType不等于0时，PriceValue=0
        /// 交易账户类型，申购赎回要进行区分
        /// IS_CRB0_ACCT的账户类型都是信用资金账户，其PriceType用1
        /// 对于申购赎回没有价格，因此PriceValue用0
        /// </summary>
        /// <param name="tradeSide"></param>
        private void PurchaseRedeemETF(string tradeSide)
        {
            // Sends one order for the fund code FundId_ss with quantity BasketCount times
            // CreationRedemptionUnit; for example, 2 baskets of 1,000,000 units give 2,000,000.
            // The amount passed to the max-amount check is that quantity times NAV, or 0 when NAV
            // is NaN or infinite.
            if (ETFInfo != null && ETFInfo.ETFSymbol == ETFSymbolFull)
            {
                if (!CheckETFPurchaseRedeemValide(tradeSide))
                {
                    return;
                }
                var order = new WCATSWPF.ViewModel.Trade.OrderViewModel();
                order.Account = Account;
                order.AcctType = AcctType;
                order.Symbol = ETFInfo.FundId_ss;
                order.TradeSide = tradeSide;
                order.PriceType = CATSBizBase.IsCRB0Acct(AcctType) ? "1" : "0";
                order.PriceValue = 0;
                order.AmountValue = Param.BasketCount * ETFInfo.CreationRedemptionUnit;
                bool isLackBalance = false;
                //检查是否缺券包
                if (tradeSide == "F")
                {
                    var lackPositionEtfCompList = ComponentTradeInfos?.Where(x => {
                        if (!ETFUtils.IsMustCashSubstitute(x.CashSubstitute))
                        {
                            long dCurrentQty = 0;
                            CATSBizTradeAcctPosition accountPosition;
                            if (CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(AcctType, Account, x.SymbolFull, out accountPosition, "", "", "", ""))
                            {
                                dCurrentQty = accountPosition.m_nCurrentQty;
                            }
                            return dCurrentQty < x.QuantityEx;
                        }
                        else
                        {
                            return false;
                        }
                    }).ToList();
                    if (lackPositionEtfCompList != null && lackPositionEtfCompList.Count > 0)
                    {
                        isLackBalance = true;
                    }
                }

                bool needContinueCheck = false;
                double PRInfoAmount = 0;
                if (ETFInfo != null && !Common.Helpers.IsNaNOrInfinityDouble(ETFInfo.NAV))
                {
                    PRInfoAmount = order.AmountValue * ETFInfo.NAV;
                }
                if (!WHelper.ConfirmMaxBatchTradeOrderAmount(PRInfoAmount, ref needContinueCheck))
                    return;
                // A short basket goes through the same confirm dialog before submission.
                if (!needContinueCheck && BasicSettingViewModel.ConfirmBeforeTrade())
                {
                    if (MessageBoxUtils.WPFMessageBox.Show(String.Format(ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true, false) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
                // Blocks PurchaseRedeemETFCommand through its CanExecute until the delayed
                // callback resets the flag on the UI thread.
                IsTraddingETF = true;
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, "Purchase or redemption of ETF:{0}", ETFInfo.ETFSymbol);
                CATSOrderSingleAdapter.SubSingleOrder(order, (ret, msg) => {
                    //按设定的间隔时间之后再处理委托回报
                    Task.Delay(_buySellSectorIntervalMS).ContinueWith((Task x) => {
                        Application.Current.Dispatcher.BeginInvoke(new Action(
                           () =>
                           {
                               // Only failures show a message; a successful request shows nothing.
                               // The flag is reset either way.
                               if (!ret)
                               {
                                   MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DelegationError", WordsType.Colon | WordsType.SpaceAfter) + msg, ResourcesHelper.GetResource("Res_Remind"), true);
                               }
                               IsTraddingETF = false;
                           }));
                    });
                }, "CLIENT_ETFSELF_ORDER", InstanceID);
            }
        }
        #endregion
        private ICommand _TradeBasketCommand;
        public ICommand TradeBasketCommand
        {
            get
            {
                if (_TradeBasketCommand == null)
                {
                    // The command parameter is the trade side string. CanExecute returns false
                    // while a basket is in flight, and IsTradingBasket's setter triggers the
                    // re-query.
                    _TradeBasketCommand = new RelayCommand((param) =>
                    {
                        string tradeSide = param as string;
                        TradeBasket(tradeSide);
                    }, (param) =>
                    {
                        return !IsTradingBasket;
                    });
                }
                return _TradeBasketCommand;
            }
        }

        private ICommand _PurchaseRedeemETFCommand;
        public ICommand PurchaseRedeemETFCommand
        {
            get
            {
                if (_PurchaseRedeemETFCommand == null)
                {
                    // The command parameter is the side checked by CheckETFPurchaseRedeemValide.
                    // CanExecute returns false while IsTraddingETF is set.
                    _PurchaseRedeemETFCommand = new RelayCommand((param) =>
                    {
                        string tradeSide = param as string;
                        PurchaseRedeemETF(tradeSide);
                    }, (param) =>
                    {
                        return !IsTraddingETF;
                    });
                }
                return _PurchaseRedeemETFCommand;
            }
        }
        #endregion
    }
}
