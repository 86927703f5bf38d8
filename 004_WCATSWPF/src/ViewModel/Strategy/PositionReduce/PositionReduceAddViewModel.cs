/*
 * Backs a dialog that turns the stock positions in stock accounts into reduce instructions and
 * submits them through UniversalAPI. A reduction is given either as a money amount or as a percent
 * (0-100). DoReduce turns it into one fraction of each position's quantity. With the Keep style
 * the instructions are built at once. With Complete or Adjust, one month of 1-minute candles is
 * first queried per symbol, one symbol at a time, into a shared cache. Each target is then capped
 * at 20% of the symbol's average minute volume, and the excess is moved to other symbols. The
 * ReduceCommand callback then runs on the UI thread, asks for confirmation with the Adjust style,
 * drops zero quantities, closes the dialog and executes.
 */
using System.Linq;
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Data;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using WCATSWPF.Common;
using System.Windows.Input;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.PositionReduce
{
    public class PositionReduceAddViewModel : CloseableViewModel
    {
        // 持仓列表
        private SyncNeedListCollecitonView _StockPositionView;
        //减仓方式
        private PositionReduceType _SelectedReduceType = PositionReduceType.MoneyAmountTarget;
        /// <summary>
        /// Holds the enum default until the constructor sets Complete.
        /// </summary>
        private PositionReduceStyle _SelectedReduceStyle;

        private string _SelectedStrategyType;
        private ICommand _ReduceCommand;
        //减仓金额目标
        private double _ReduceAmount = Double.NaN;
        //减仓百分比目标 0-100
        private double _HundredReducePercent = Double.NaN;

        //标的最近1个月的分钟线缓存（标的：分钟线列表）
        private Dictionary<string, List<CATSBizCandle>> _CandlesCache = new Dictionary<string, List<CATSBizCandle>>();
        private object _CacheLock = new object();

        /// <summary>
        /// These resource keys are both the entries of StrategyTypeList and the values
        /// SetInstructionTypeAndParam compares against, so renaming one breaks the strategy match.
        /// </summary>
        private static string _AlogStrategyText { get { return "Res_AlgoOrder"; } }
        private static string _SingleOrderStrategyText { get { return "Res_GeneralEntrustment"; } }

        private static string _SPStrategyText { get { return "Res_Scanning"; } }
        public SyncNeedListCollecitonView StockPositionView
        {
            get => _StockPositionView;
            private set
            {
                if (_StockPositionView != value)
                {
                    _StockPositionView = value;
                    OnPropertyChanged(nameof(StockPositionView));
                }
            }
        }
        public PositionReduceType SelectedReduceType
        {
            get => _SelectedReduceType;
            set
            {
                if (_SelectedReduceType != value)
                {
                    _SelectedReduceType = value;
                    OnPropertyChanged(nameof(SelectedReduceType));
                }
            }
        }
        public PositionReduceStyle SelectedReduceStyle
        {
            get => _SelectedReduceStyle;
            set
            {
                if (_SelectedReduceStyle != value)
                {
                    _SelectedReduceStyle = value;
                    OnPropertyChanged(nameof(SelectedReduceStyle));
                }
            }
        }
        public string SelectedStrategyType
        {
            get => _SelectedStrategyType;
            set
            {
                if (_SelectedStrategyType != value)
                {
                    _SelectedStrategyType = value;
                    OnPropertyChanged(nameof(SelectedStrategyType));
                }
            }
        }
        public IEnumerable<string> StrategyTypeList { get; private set; }
        public IEnumerable<PositionReduceType> ReduceTypeList { get; private set; }
        public IEnumerable<PositionReduceStyle> ReduceStyleList { get; private set; }
        public double ReduceAmount
        {
            get => _ReduceAmount;
            set
            {
                if (_ReduceAmount != value)
                {
                    _ReduceAmount = value;
                    OnPropertyChanged(nameof(ReduceAmount));
                }
            }
        }
        public double HundredReducePercent
        {
            get => _HundredReducePercent;
            set
            {
                if (_HundredReducePercent != value)
                {
                    _HundredReducePercent = value;
                    OnPropertyChanged(nameof(HundredReducePercent));
                }
            }
        }

        public ICommand ReduceCommand
        {
            get
            {
                if (_ReduceCommand == null)
                {
                    // Created once, on first read; later reads return the same command.
                    _ReduceCommand = new Common.RelayCommand(o =>
                    {
                        // DoReduce may call back from inside a candle query callback, so
                        // everything touching the UI is posted to the dispatcher.
                        DoReduce(instructions =>
                        {
                            //界面操作放主线程
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                //如果是微调，需要确认是否执行下单
                                if (SelectedReduceStyle != PositionReduceStyle.Adjust || this.ConfirmInstructions(instructions))
                                {
                                    // Positions whose target rounds down to zero lots still get an
                                    // instruction from BuildInstructions; they are filtered out
                                    // here so only real orders are executed.
                                    var instructionsNeedToAdd = instructions?.Where(item => long.Parse(item.TargetQty) > 0).ToList();

                                    // An empty list also covers the case where reducePercent ended
                                    // outside (0,1], because BuildInstructions returns nothing
                                    // then.
                                    if (instructionsNeedToAdd != null && instructionsNeedToAdd.Count > 0)
                                    {
                                        //关闭窗口
                                        this.CloseCommand.Execute(null);
                                        //触发执行减仓操作
                                        UniversalAPI.SequenceExecuteInstructions(instructionsNeedToAdd.Select(y => y as UniversalInstruction).ToList(), null);
                                    }
                                    else
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(WCATSWPF.Res.Lang.Res_NoValidTradingOrderHasBeenGeneratedPleaseCheckThePositionAnd), ResourcesHelper.GetResource(WCATSWPF.Res.Lang.Res_Remind));
                                    }
                                }
                            });
                        });
                    });
                }
                return _ReduceCommand;
            }
        }

        public AccountStockAssetCollection StockAssets { get; set; }

        public PositionReduceAddViewModel()
        {
            // Every enum value is offered, in declaration order.
            ReduceTypeList = Enum.GetValues(typeof(PositionReduceType)).Cast<PositionReduceType>();
            ReduceStyleList = Enum.GetValues(typeof(PositionReduceStyle)).Cast<PositionReduceStyle>();
            SelectedReduceType = PositionReduceType.MoneyAmountTarget;
            SelectedReduceStyle = PositionReduceStyle.Complete;

            StrategyTypeList = new string[] { _AlogStrategyText, _SingleOrderStrategyText, _SPStrategyText };
            SelectedStrategyType = _AlogStrategyText;

            // 创建证券资产（默认账号）
            StockAssets = CATSAssetAdapter.Singleton.SubMainlandStockAssets();
            // 创建持仓列表视图
            var view = AccountStockPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney("0"), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
            // The view shares its sync object with the position collection, so filter and grouping
            // are set under that lock to avoid racing with collection updates.
            lock (view.SyncObject)
            {
                // With live filtering, positions whose account type changes are re-evaluated
                // without rebuilding the view.
                view.IsLiveFiltering = true;
                view.Filter = _ => (_ as BasePositionViewModel).AccountType.IsStockAcct();
                view.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Account"));
            }
            StockPositionView = view;
            this.RequestClosing += PositionReduceAddViewModel_RequestClosing;
        }

        /// <summary>
        /// Undoes the asset subscription made in the constructor when the dialog asks to close.
        /// </summary>
        private void PositionReduceAddViewModel_RequestClosing(object sender, EventArgs e)
        {
            CATSAssetAdapter.Singleton.UnSubMainlandStockAssets();
        }

        /// <summary>
        /// Raised by DoReduce only after validation passes, and lowered when instructions are ready
        /// or when a candle query fails.
        /// </summary>
        private bool _IsGeneratingInstructions = false;

        public bool IsGeneratingInstructions
        {
            get => _IsGeneratingInstructions;
            set
            {
                if (_IsGeneratingInstructions != value)
                {
                    _IsGeneratingInstructions = value;
                    OnPropertyChanged(nameof(IsGeneratingInstructions));
                }
            }
        }

        //弹出确认窗口，返回是否确认下单
        private bool ConfirmInstructions(List<PositionReduceInstruction> instructions)
        {
            bool bConfirm = false;
            var confirmViewModel = new PositionReduceConfirmViewModel();
            confirmViewModel.Instructions = instructions;
            Window window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_AdjustTheAmountOfReduction"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Padding = new Thickness(0, 0, 0, 0),
                Width = 710,
                Height = 670,
                Content = confirmViewModel
            };
            confirmViewModel.RequestClose += (o, e) =>
            {
                window.Close();
            };
            confirmViewModel.ConfirmEvent += (s, e) =>
            {
                bConfirm = true;
            };
            window.ShowDialog();
            return bConfirm;
        }

        //点击减仓按钮
        private void DoReduce(Action<List<PositionReduceInstruction>> callback)
        {
            IList<AccountStockPositionViewModel> positionList = null;
            lock (StockPositionView.SyncObject)
            {
                // Takes a snapshot under the view's lock so later steps work on a stable list
                // while live updates continue.
                positionList = StockPositionView.Cast<AccountStockPositionViewModel>().ToList();
            }
            if (positionList.Count == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(WCATSWPF.Res.Lang.Res_NoOutstandingPosition_DangQianMeiYouGuPiaoChiCang), ResourcesHelper.GetResource(WCATSWPF.Res.Lang.Res_Remind));
                return;
            }
            //检验数值是否合法
            if (SelectedReduceType == PositionReduceType.MoneyAmountTarget)
            {
                // NaN means nothing has been entered yet, so it is rejected with the same message
                // as a non-positive amount.
                if (double.IsNaN(ReduceAmount) || ReduceAmount <= 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(WCATSWPF.Res.Lang.Res_PleaseInputReducingAmount), ResourcesHelper.GetResource(WCATSWPF.Res.Lang.Res_Remind));
                    return;
                }
            }
            if (SelectedReduceType == PositionReduceType.PercentTarget)
            {
                if (double.IsNaN(HundredReducePercent) || HundredReducePercent <= 0 || HundredReducePercent > 100)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(WCATSWPF.Res.Lang.Res_PleaseInputReducingRatio0100), ResourcesHelper.GetResource(WCATSWPF.Res.Lang.Res_Remind));
                    return;
                }
            }

            IsGeneratingInstructions = true;

            // Stays 0 when the total market value is zero. BuildInstructions then returns an empty
            // list and the user sees the no-order message. Example: an amount of 50,000 against
            // 200,000 of value gives 0.25. An amount above the total gives more than 1, which also
            // yields no instructions.
            double reducePercent = 0;
            if (SelectedReduceType == PositionReduceType.MoneyAmountTarget)
            {
                //求持仓总价值（人民币）
                var totalPositionMoney = positionList.Sum(x => (x.MarketValue != null && !x.MarketValue.IsNaN) ? x.MarketValue.Value : 0);
                if (totalPositionMoney > 0)
                {
                    reducePercent = ReduceAmount / totalPositionMoney;
                }
            }
            else if (SelectedReduceType == PositionReduceType.PercentTarget)
            {
                // For example, 30 becomes 0.3.
                reducePercent = HundredReducePercent / 100;
            }

            //直接处理，不走回调形式
            if (SelectedReduceStyle == PositionReduceStyle.Keep)
            {
                // The Keep style ignores the money lost to lot rounding, so this value is not
                // used.
                double overFlowAmount = 0;       
                var instructions = BuildInstructions(positionList, reducePercent, ref overFlowAmount);
                SetInstructionTypeAndParam(instructions, SelectedReduceType ,SelectedReduceStyle,SelectedStrategyType);
                // Lowered before the callback so the UI state is settled when the instructions
                // arrive.
                IsGeneratingInstructions = false;
                callback?.Invoke(instructions);
            }
            //常规减仓/微调
            else if (SelectedReduceStyle == PositionReduceStyle.Complete || SelectedReduceStyle == PositionReduceStyle.Adjust)
            {
                // The finish callback runs once, inside the last query's callback. Any exception
                // thrown while building below is therefore caught by QueryRecent1MonthCandles,
                // which clears the cache, resets the flag and shows the no-order message.
                this.QueryCandlesOneByOne(positionList.Select(x => x.SymbolFull).ToList(), 0, () =>
                {
                    var volumeDic = new Dictionary<string, long>();
                    foreach (var item in _CandlesCache)
                    {
                        // Average minute volume over bars with positive volume only, so empty
                        // minutes don't pull the average down. Only symbols that returned candles
                        // with positive volume get an entry; those without one skip the volume cap below.
                        var tradedCandles = item.Value.Where(x => x.Volume > 0);
                        if (tradedCandles.Any())
                        {
                            // The cast truncates the average, e.g. 1234.7 becomes 1234.
                            volumeDic[item.Key] = (long)(tradedCandles.Average(x => x.Volume));
                        }
                    }
                    var instructions = BuildInstructions_Complete(positionList, reducePercent, volumeDic);
                    SetInstructionTypeAndParam(instructions, SelectedReduceType, SelectedReduceStyle, SelectedStrategyType);

                    // Cleared so the next reduction does not append to candles from this run.
                    lock(_CacheLock)
                    {
                        _CandlesCache.Clear();
                    }
                    IsGeneratingInstructions = false;
                    callback?.Invoke(instructions);
                });
            }
        }

        //将超份额的分配给其他标的（不超份额的标的分配超出百分比的部分）
        private void AllocateOverflowAmount(List<PositionReduceInstruction> instructions, IList<AccountStockPositionViewModel> positionList,double overflowAmount)
        {
            // Also keeps the modulo below from dividing by zero.
            if (instructions.Count == 0)
            {
                return;
            }

            // Never reset, so it counts failed steps over all passes; the loop stops once that
            // total reaches the instruction count, even if money remains.
            int wheelsWithoutAssign = 0;
            int currentIndex = 0;

            while (overflowAmount > 0)
            {
                var currentInstruction = instructions[currentIndex];
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(currentInstruction.SymbolFull);
                // Falls back to 100 shares per lot and a multiplier of 1 when the commodity is not
                // found.
                var lotSize = (int)(commodity?.GetCommodityLotSize(currentInstruction.AcctType) ?? 100);
                var multiplier = (int)(commodity?.GetCommodityMultiplier(currentInstruction.AcctType) ?? 1);

                var currentPositionItem = positionList.FirstOrDefault(pos => pos.SymbolFull == currentInstruction.SymbolFull && pos.Account == currentInstruction.Account);
                // Shares still sellable after the current target, from the matching position's
                // enabled quantity.
                var remindQty = (int)(currentPositionItem.EnabledQty - long.Parse(currentInstruction.TargetQty));
                // Uses the last price when valid, otherwise the previous close.
                double currentMarketPrice = (currentPositionItem.LastPrice != null && !currentPositionItem.LastPrice.IsNaN) ? currentPositionItem.LastPrice.Value : currentPositionItem.PrevClosePrice.Value;

                var percentAmount = overflowAmount / (currentMarketPrice * multiplier);

                if (percentAmount > lotSize)
                {
                    if (remindQty >= lotSize)
                    {
                        currentInstruction.TargetQty = (long.Parse(currentInstruction.TargetQty) + lotSize).ToString();
                        overflowAmount -= lotSize * multiplier * currentMarketPrice;
                    }
                    else
                    {
                        wheelsWithoutAssign++;
                    }
                }
                else
                {
                    if (remindQty >= percentAmount)
                    {
                        currentInstruction.TargetQty = (long.Parse(currentInstruction.TargetQty) + (long)percentAmount).ToString();
                        overflowAmount = 0;
                        break;
                    }
                    else
                    {
                        wheelsWithoutAssign++;
                    }
                }

                currentIndex = (currentIndex + 1) % instructions.Count;

                if (wheelsWithoutAssign >= instructions.Count)
                {
                    break;
                }
            }
        }

        //常规减仓
        private List<PositionReduceInstruction> BuildInstructions_Complete(IList<AccountStockPositionViewModel> positionList, double reducePercent,Dictionary<string,long> volumeDic)
        {
            Dictionary<string, long> percentVolumeDic = new Dictionary<string, long>();
            double volumeCapPercent = 0.2;
            foreach(var item in volumeDic)
            {
                // For example, an average of 10,000 shares per minute gives a cap of 2,000.
                percentVolumeDic[item.Key] = (long)(item.Value * volumeCapPercent);
            }

            var overflowInstructions = new List<UniversalInstruction>();
            var richInstructions = new List<UniversalInstruction>();
            double overflowAmount = 0;
            var instructions = BuildInstructions(positionList, reducePercent, ref overflowAmount);
            // Symbols without a volume entry land in neither list, so their AvgVolume stays unset.
            instructions.ForEach(x =>
            {
                if (percentVolumeDic.ContainsKey(x.SymbolFull))
                {
                    x.AvgVolume = volumeDic[x.SymbolFull];
                    if (long.Parse(x.TargetQty) > percentVolumeDic[x.SymbolFull])
                    {
                        x.IsOverflow = true;
                        overflowInstructions.Add(x);
                    }
                    else
                    {
                        richInstructions.Add(x);
                    }
                }
            });

            // Without any uncapped symbol, capped targets are left as built and only the final
            // spread runs.
            if (richInstructions.Count > 0)
            {
                double moneyOverflowByPercent = 0;

                //将受限的减仓份额均分给剩余的标的（剩余标的份额增加超出限制的百分数）
                overflowInstructions.ForEach(x =>
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x.SymbolFull);
                    var lotSize = (int)(commodity?.GetCommodityLotSize(x.AcctType) ?? 100);
                    var multiplier = (int)(commodity?.GetCommodityMultiplier(x.AcctType) ?? 1);
                    

                    long realAssignedQty = percentVolumeDic[x.SymbolFull];
                    // Rounds the cap down to whole lots, e.g. a cap of 2,050 with lot 100 gives
                    // 2,000.
                    realAssignedQty = realAssignedQty - (realAssignedQty % lotSize);
                    //逻辑计数
                    var currentPositionItemT = positionList.FirstOrDefault(pos => pos.SymbolFull == x.SymbolFull);
                    double currentMarketPriceT = (currentPositionItemT.LastPrice != null && !currentPositionItemT.LastPrice.IsNaN) ? currentPositionItemT.LastPrice.Value : currentPositionItemT.PrevClosePrice.Value;

                    // The money removed by the cut, e.g. 5,000 reduced to 2,000 at price 10 and
                    // multiplier 1 gives 30,000.
                    moneyOverflowByPercent += (long.Parse(x.TargetQty) - realAssignedQty) * currentMarketPriceT * multiplier;
                    x.TargetQty = realAssignedQty.ToString();
                });

                //超出数量按比例加到剩余标的
                overflowAmount += moneyOverflowByPercent;

                // Adds one lot per step in turn. A symbol leaves the rotation once another lot
                // would exceed its cap or its enabled quantity, and the loop ends when the money
                // is used up or no symbols remain.
                int currentIndex = 0;
                while (overflowAmount > 0)
                {
                    var instruction = richInstructions[currentIndex];
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(instruction.SymbolFull);
                    var lotSize = (int)(commodity?.GetCommodityLotSize(instruction.AcctType) ?? 100);
                    var multiplier = (int)(commodity?.GetCommodityMultiplier(instruction.AcctType) ?? 1);

                    //满足按份额比例分配的需求量（整手）
                    if (long.Parse(instruction.TargetQty)+ lotSize <= percentVolumeDic[instruction.SymbolFull])
                    {
                        //逻辑计数
                        var currentPositionItem = positionList.FirstOrDefault(pos => pos.SymbolFull == instruction.SymbolFull && pos.Account == instruction.Account);
                        double currentMarketPrice = (currentPositionItem.LastPrice != null && !currentPositionItem.LastPrice.IsNaN) ? currentPositionItem.LastPrice.Value : currentPositionItem.PrevClosePrice.Value;

                        var remindQty = (int)(currentPositionItem.EnabledQty - long.Parse(instruction.TargetQty));
                        if (remindQty >= lotSize)
                        {
                            instruction.TargetQty = (long.Parse(instruction.TargetQty) + lotSize).ToString();
                            overflowAmount -= lotSize * multiplier * currentMarketPrice;
                        }
                        else
                        {
                            richInstructions.Remove(instruction);
                            //可用余额不足
                        }
                    }
                    else
                    {
                        richInstructions.Remove(instruction);
                        //超出份额比例，无需再次考虑
                    }

                    if (richInstructions.Count == 0)
                    {
                        break;
                    }

                    currentIndex = (currentIndex + 1) % richInstructions.Count;
                }
            }

            //超份额比例没被消化的金额均分下去
            if (overflowAmount > 0)
            {
                AllocateOverflowAmount(instructions, positionList, overflowAmount);
            }

            // Recomputed because the spreading above can push targets past or keep them under the
            // cap after the first marking.
            instructions.ForEach(x =>
            {
                if (percentVolumeDic.ContainsKey(x.SymbolFull))
                {
                    if (long.Parse(x.TargetQty) > percentVolumeDic[x.SymbolFull])
                    {
                        x.IsOverflow = true;
                    }
                    else
                    {
                        x.IsOverflow = false;
                    }
                }
            });
            return instructions;
        }

        //不超出可用余额情况下生成下单指令
        private List<PositionReduceInstruction> BuildInstructions(IList<AccountStockPositionViewModel> positionList,double reducePercent,ref double zeroAmount)
        {
            double zeroAmountTemp = 0;
            if (reducePercent <= 0 || reducePercent > 1)
            {
                return new List<PositionReduceInstruction>();
            }


            List<PositionReduceInstruction> instructions = positionList.Select(x =>
            {
                //获取commodity,需要用到单股的最小数量
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x.SymbolFull);
                // Example: 1,050 held at 0.3 gives 315. That is then limited to the enabled
                // quantity.
                var qty = (int)Math.Min((int)(reducePercent * x.CurrentQty), x.EnabledQty);
                //最后检查数量是否合法
                if (reducePercent != 1)
                {
                    var lotSize = (int)(commodity?.GetCommodityLotSize(x.AccountType) ?? 100);
                    // Continuing the example, 315 with lot 100 becomes 300.
                    qty = qty - (qty % lotSize);
                }
                qty = Math.Max(0, qty);

                var multiplier = (int)(commodity?.GetCommodityMultiplier(x.AccountType) ?? 1);
                double currentMarketPrice = (x.LastPrice != null && !x.LastPrice.IsNaN) ? x.LastPrice.Value : x.PrevClosePrice.Value;
                // Measured from the unrounded target, so it includes both lot rounding and any
                // shortfall from the enabled quantity. For example, (315 − 300) × 10 × 1 = 150.
                zeroAmountTemp += ((reducePercent * x.CurrentQty) - qty) * currentMarketPrice * multiplier;

                // Every instruction gets the same trade side code and the position-reduce source
                // channel, and keeps a reference to its position.
                return new PositionReduceInstruction()
                {
                    AcctType = x.AccountType,
                    Account = x.Account,
                    SymbolFull = x.SymbolFull,
                    TradeSide = "2",
                    TargetQty = qty.ToString(),
                    SourceChannel = UniversalUtils._PositionReduceSourceChannel,
                    Position = x
                };
            }).ToList();
            zeroAmount = zeroAmountTemp;
            return instructions;
        }

        //设置下单参数和策略
        private void SetInstructionTypeAndParam(IList<PositionReduceInstruction> instructions,PositionReduceType type, PositionReduceStyle style, string strategyType)
        {
            if(instructions == null)
            {
                return;
            }

            string instructionParam = string.Empty;
            string currentStrategyType = string.Empty;

            // A null or empty selection is treated as the algorithmic strategy.
            if (strategyType == _AlogStrategyText || string.IsNullOrEmpty(strategyType))
            {
                currentStrategyType = UniversalUtils.GetInstructionTypeKey(StrategyType.Alog);
                instructionParam = "AlgoType=TWAP3;beginTime=093000;endTime=144500;limitPrice=0;participateRate=0.0;tradingStyle=1";
            }
            else if (strategyType == _SingleOrderStrategyText)
            {
                currentStrategyType = UniversalUtils.GetInstructionTypeKey(StrategyType.SingleOrder);
                instructionParam = "orderPrice=;priceType=14;ticks=0;replacePriceType=14;replaceTicks=0;autoCancelTime=5;maxReplaceCount=5;hedgeFlag=;";
            }
            else if(strategyType == _SPStrategyText)
            {
                currentStrategyType = UniversalUtils.GetInstructionTypeKey(StrategyType.Sell_ScanOrder);
                instructionParam = "autoCancelSec=5;scanDepth=1;sdRatio=0.5;lowestTradeInterval=5;priceLimitValue=";
            }

            foreach(var instruction in instructions)
            {
                instruction.StrategyType = currentStrategyType;
                instruction.Param = instructionParam;
            }
        }

        #region 分钟K线查询相关


        //查询近1个月分钟线记录
        private void QueryRecent1MonthCandles(string symbol,T_CatsBizNotify<List<CATSBizCandle>> pAnsCB)
        {
            // The window runs from one month before now to one day after now.
            DateTime endTime = DateTime.Now;
            var startTime = endTime.AddMonths(-1);
            CATSBizManager.GetInstance().GetCatsMDManager().QueryCandles(symbol, CCatsMDManager.PeriodType.ePeriod_1Minute, startTime, endTime.AddDays(1), (CRetVal<List<CATSBizCandle>> cb) =>
            {
                try
                {
                    // Empty or null results are not cached, so such symbols get no volume cap.
                    if (cb.retVal != null && cb.retVal.Count > 0)
                    {
                        lock (_CacheLock)
                        {
                            // A symbol held in several accounts is queried once per position. Its
                            // candles are appended, which leaves the average unchanged.
                            if (_CandlesCache.ContainsKey(symbol))
                            {
                                _CandlesCache[symbol].AddRange(cb.retVal);
                            }
                            else
                            {
                                _CandlesCache[symbol] = cb.retVal;
                            }
                        }
                    }
                    // Passing the result on is what starts the next symbol's query, so it must run
                    // even when nothing was cached.
                    pAnsCB.Invoke(cb);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                    lock (_CacheLock)
                    {
                        _CandlesCache.Clear();
                    }
                    IsGeneratingInstructions = false;
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(WCATSWPF.Res.Lang.Res_NoValidTradingOrderHasBeenGeneratedPleaseCheckThePositionAnd), ResourcesHelper.GetResource(WCATSWPF.Res.Lang.Res_Remind));
                    });
                }
            });
        }

        //顺序查询近1月份分钟线
        private void QueryCandlesOneByOne(IList<string> symbolList ,int index, Action finishCallback)
        {
            if(symbolList == null || symbolList.Count == 0 || index < 0 || index >= symbolList.Count)
            {
                finishCallback?.Invoke();
                return;
            }
            QueryRecent1MonthCandles(symbolList[index], (CRetVal<List<CATSBizCandle>> cb) =>
            {
                QueryCandlesOneByOne(symbolList,index+1, finishCallback);
            });
        }
        #endregion
    }
}
