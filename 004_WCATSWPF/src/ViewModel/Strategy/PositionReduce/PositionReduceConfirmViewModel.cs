/*
 * Backs a confirmation dialog that lists position-reduction instructions and lets the user edit
 * each target quantity before confirming. Assigning Instructions seeds every EditTargetQty from
 * the string TargetQty. A one-second DispatcherTimer, started in the constructor, then recomputes
 * the total reduction amount and each row's remaining market-value share from the edited
 * quantities. Confirm refuses while any edited quantity exceeds the position's enabled quantity;
 * otherwise it writes the edits back, raises ConfirmEvent and closes. The constructor subscribes
 * to mainland stock assets, and the RequestClosing handler stops the timer and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.PositionReduce
{
    public class PositionReduceConfirmViewModel : CloseableViewModel
    {
        // 建议列表
        private List<PositionReduceInstruction> _Instructions;
        public List<PositionReduceInstruction> Instructions
        {
            get { return _Instructions; }
            set
            {
                // This is a reference comparison, so reassigning the same list does nothing and
                // keeps the user's edits; a new list re-seeds them.
                if (_Instructions != value)
                {
                    _Instructions = value;
                    OnPropertyChanged("Instructions");

                    // Re-seeding overwrites any pending edits; long.Parse throws on a TargetQty
                    // that is not an integer string.
                    InitInstructions();
                }
            }
        }

        // 减仓总金额
        private double _ReduceTotalAmount;
        public double ReduceTotalAmount
        {
            get { return _ReduceTotalAmount; }
            set
            {
                if (_ReduceTotalAmount != value)
                {
                    _ReduceTotalAmount = value;
                    OnPropertyChanged("ReduceTotalAmount");
                }
            }
        }

        // 确认按钮
        public event EventHandler ConfirmEvent;
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand((o) =>
                    {
                        // 预期调整数量大于可用数量的高亮报错
                        List<PositionReduceInstruction> OverflowInstructions = Instructions.Where(x => x.EditTargetQty > x.Position.EnabledQty).ToList();
                        if (OverflowInstructions.Count > 0)
                        {
                            StringBuilder strSb = new StringBuilder();
                            foreach (PositionReduceInstruction item in OverflowInstructions)
                            {
                                if (strSb.Length > 0)
                                {
                                    // Symbols are joined with a full-width comma, e.g. two
                                    // overflowing rows give "A，B" inside the message.
                                    strSb.Append('，');
                                }
                                strSb.Append(item.SymbolFull);
                            }
                            MessageBoxUtils.WPFMessageBox.Show(Res.GetResource("Res_TheFollowingStocks") + strSb.ToString() + Res.GetResource("Res_TheReductionQuantityOfIsGreaterThanTheAvailableQuantity"), Res.GetResource("Res_Remind"), true);
                            // Returning here leaves the dialog open and nothing written back, so
                            // the user can correct the quantities.
                            return;
                        }

                        // 将editqty的值覆盖到引用的instruction上
                        Instructions.ForEach(x => x.TargetQty = x.EditTargetQty.ToString());

                        ConfirmEvent?.Invoke(this, new EventArgs());
                        // The dialog is closed only after the event handlers have run.
                        CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand;
            }
        }

        // 合并账户净资产
        public AccountStockAssetCollection StockAssets { get; set; }

        #region 定时器
        private System.Windows.Threading.DispatcherTimer _Timer = new System.Windows.Threading.DispatcherTimer();
        #endregion

        public PositionReduceConfirmViewModel()
        {
            // Closing is what releases the timer and the asset subscription.
            RequestClosing += PositionReduceConfirmViewModel_RequestClosing;

            _Timer.Tick += _Timer_Tick;
            _Timer.Interval = TimeSpan.FromSeconds(1);
            _Timer.IsEnabled = true;
            _Timer.Start();

            // UpdateInstructionMarketValuePercent reads StockAssets[0], so this collection must
            // contain at least one account.
            StockAssets = CATSAssetAdapter.Singleton.SubMainlandStockAssets();
        }

        private void InitInstructions()
        {
            if (Instructions == null)
                return;

            Instructions.ForEach(x =>
            {
                x.EditTargetQty = long.Parse(x.TargetQty);
            });
        }

        private void PositionReduceConfirmViewModel_RequestClosing(object sender, EventArgs e)
        {
            _Timer.Stop();
            CATSAssetAdapter.Singleton.UnSubMainlandStockAssets();
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            // 更新编辑后的缩减金额
            ReduceTotalAmount = PositionReduceUtils.CalculateInstructionAmount(Instructions, true);

            // 更新编辑后的剩余分配比例
            UpdateInstructionMarketValuePercent();
        }

        /// <summary>
        /// 计算调整后的剩余分配比例
        /// </summary>
        private void UpdateInstructionMarketValuePercent()
        {
            if (Instructions == null)
                return;

            // 算法：(当前持有数量 - 调整后的目标数量) * Multipler * 最新价 = 剩余金额 => 剩余比例 = 剩余金额 / 净资产
            // 净资产和剩余金额相同时会导致单标的剩余比例始终为100%，因为盘中净资产会波动，最终剩余比例接近100%的是 不在修改范围内的标的 + 调整后剩余的标的
            double remainAmount = StockAssets[0].Fund.MarketValue - ReduceTotalAmount;
            // An exact zero would make the division below yield infinity or NaN, so every row is
            // set to 0 instead.
            if (remainAmount == 0)
            {
                Instructions.ForEach(x =>
                {
                    x.RemainMarketValuePercent = 0;
                });
                return;
            }

            Instructions.ForEach(x =>
            {
                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x.SymbolFull);
                // When the commodity is not found, a multiplier of 1 is used.
                int multipler = (int)(commodity != null ? CATSBizBase.GetCommodityMultiplier(commodity, x.AcctType) : 1);
                // Falls back to the previous close when the last price is missing or NaN.
                double lastPrice = x.Position.LastPrice != null && !x.Position.LastPrice.IsNaN ? x.Position.LastPrice.Value : x.Position.PrevClosePrice.Value;
                double instrumentRemainValue = (x.Position.CurrentQty - x.EditTargetQty) * multipler * lastPrice;
                // Traced: CurrentQty 1000, EditTargetQty 400, multiplier 1 and price 10 give 6000;
                // 6000 / 800,000 = 0.0075, a fraction rather than a percentage figure.
                x.RemainMarketValuePercent = instrumentRemainValue / remainAmount;
            });
        }
    }
}
