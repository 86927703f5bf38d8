/*
 * Defines the futures target that the BDS panel edits and the view model that shows the long and
 * short position held on it. DerivativeTargetInfo checks its fields and reports the result as a
 * numeric code. DerivativeTargetInfoViewModel creates that target and a filtered account model on
 * first use and listens to both. It recomputes the position totals whenever the symbol, account
 * type, hedge flag or selected account changes. The totals come from a copy of the account's
 * positions fetched from the CATS manager singleton, then are formatted into one display string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    /// <summary>
    /// BDS 面板可编辑的期货目标（仅 Fut）。
    /// </summary>
    public class DerivativeTargetInfo : FutureTargetInfo
    {
        /// <summary>
        /// Returns the code of the first failed check, or 0 when all pass, so the order of the
        /// checks decides which code is reported; for example, an empty account together with an
        /// empty symbol yields 1, not 2. A target quantity of 0 passes, and the hedge flag is
        /// required only for futures account types.
        /// </summary>
        public override int CheckValide()
        {
            if (string.IsNullOrEmpty(AcctType) || string.IsNullOrEmpty(Acct))
            {
                return 1;//账户信息无效
            }
            if (string.IsNullOrEmpty(SymbolFull))
            {
                return 2;//标的未选择
            }
            if (string.IsNullOrEmpty(TradeSide))
            {
                return 3;//买卖方向未选择
            }
            if (TargetQty < 0)
            {
                return 4;//挂单数量小于0
            }
            // Runs only after account type and symbol are known to be non-empty, so the
            // consistency helper always receives both values.
            if (!WCATSWPF.Helper.WHelper.CheckAccountAndSymbolConsistency(AcctType, SymbolFull))
            {
                return 5;//账户品种不一致
            }
            if(CATSBizBase.IsFutureAcct(AcctType) && string.IsNullOrEmpty(HedgeFlag)) 
            {
                return 6; //账户类型是期货，但未选择保值/投机
            }
            return 0;
        }
    }

    /// <summary>
    /// BDS 策略合约目标 ViewModel：展示当前合约的多空持仓。
    /// <para>非期货账户或账户、合约、投机/套保未选全时，持仓为 0 且不显示。</para>
    /// </summary>
    internal class DerivativeTargetInfoViewModel : FutureTargetInfoViewModel
    {
        private long _LongPositionQty;
        private long _ShortPositionQty;
        private bool _IsShowPosition; // 是否显示当前持仓区

        /// <summary>
        /// Created on first read; the constructor reads it, so the target exists and is a
        /// DerivativeTargetInfo before any handler is attached.
        /// </summary>
        public override TargetInfo TargetInfo
        {
            get
            {
                if (_TargetInfo == null)
                {
                    _TargetInfo = new DerivativeTargetInfo();
                }
                return _TargetInfo;
            }
        }

        /// <summary>
        /// 策略专用账户综合模型：仅列出有效的期货及 EQD 账户。
        /// </summary>
        public override AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            // Replaces the shared account model with the filtered private subclass below, also
            // created on first read.
            get
            {
                if (_AccountComprehensiveInfo == null)
                {
                    _AccountComprehensiveInfo = new DerivativeAccountComprehensiveInfoViewModel();
                }
                return _AccountComprehensiveInfo;
            }
        }

        /// <summary>
        /// 当前合约上多头方向汇总持仓。
        /// </summary>
        public long LongPositionQty
        {
            get { return _LongPositionQty; }
            set
            {
                if (_LongPositionQty != value)
                {
                    _LongPositionQty = value;
                    OnPropertyChanged("LongPositionQty");
                }
            }
        }

        /// <summary>
        /// 当前合约上空头方向汇总持仓。
        /// </summary>
        public long ShortPositionQty
        {
            get { return _ShortPositionQty; }
            set
            {
                if (_ShortPositionQty != value)
                {
                    _ShortPositionQty = value;
                    OnPropertyChanged("ShortPositionQty");
                }
            }
        }

        /// <summary>
        /// 面板展示用的持仓文案（示例：多头：3  空头：2）。
        /// </summary>
        public string PositionQtyText
        {
            get { return _PositionQtyText; }
            set
            {
                if (_PositionQtyText != value)
                {
                    _PositionQtyText = value;
                    OnPropertyChanged("PositionQtyText");
                }
            }
        }
        private string _PositionQtyText = string.Empty;

        /// <summary>
        /// 是否显示当前持仓区。
        /// </summary>
        public bool IsShowPosition
        {
            get { return _IsShowPosition; }
            set
            {
                if (_IsShowPosition != value)
                {
                    _IsShowPosition = value;
                    OnPropertyChanged("IsShowPosition");
                }
            }
        }

        /// <summary>
        /// 构造：绑定展示持仓查询所需的事件通知。
        /// </summary>
        public DerivativeTargetInfoViewModel()
        {
            // Both subscriptions are made before the first computation, and the initial
            // UpdatePositionQty call fills the totals and text for whatever target and account
            // already exist.
            TargetInfo.PropertyChanged += TargetInfo_PropertyChanged;
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            UpdatePositionQty();
        }

        private void TargetInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three property names trigger a recompute; a change of account selection
            // arrives through the AccountChanged handler instead.
            if (e.PropertyName == "SymbolFull" || e.PropertyName == "AcctType" || e.PropertyName == "HedgeFlag")
            {
                UpdatePositionQty();
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            UpdatePositionQty();
        }

        private void UpdatePositionQty()
        {
            // The account currently selected in the account model takes precedence over the
            // account stored on the target; the target's values are used only when no account is
            // selected.
            string acctType = AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null
                ? AccountComprehensiveInfo.CurrentAccount.AcctType : TargetInfo.AcctType;
            string acct = AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null
                ? AccountComprehensiveInfo.CurrentAccount.Account : TargetInfo.Acct;
            string symbolFull = TargetInfo.SymbolFull;
            string hedgeFlag = // 有投机/套保时纳入筛选
                (TargetInfo is FutureTargetInfo) ? ((FutureTargetInfo)TargetInfo).HedgeFlag : string.Empty;

            // Any missing input hides the position area and resets both totals to 0, so the text
            // reads 多头：0  空头：0 rather than keeping figures from a previous contract.
            if (string.IsNullOrEmpty(acctType) || !CATSBizBase.IsFutureAcct(acctType) // 期货账户才查询持仓
                || string.IsNullOrEmpty(acct) || string.IsNullOrEmpty(symbolFull) || string.IsNullOrEmpty(hedgeFlag))
            {
                IsShowPosition = false;
                LongPositionQty = 0;
                ShortPositionQty = 0;
                UpdatePositionQtyText();
                return;
            }
            IsShowPosition = true;

            // Only entries matching both the symbol and the hedge flag count; direction "2" adds
            // to long, "3" adds to short, and any other direction is ignored. For example, entries
            // long 3, long 1 and short 2 on the same contract give totals 4 and 2.
            long longQty = 0;
            long shortQty = 0;
            List<CATSBizTradeAcctPosition> positionList
                = CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(acctType, acct); // 拷贝，防并发迭代
            if (positionList != null)
            {
                foreach (CATSBizTradeAcctPosition pos in positionList) // 只累计当前合约
                {
                    if (pos.m_strSymbol != symbolFull || pos.m_strHedgeFlag != hedgeFlag)
                    {
                        continue;
                    }
                    if (pos.m_strDirection == "2") // 多头
                    {
                        longQty += pos.m_nCurrentQty;
                        continue;
                    }
                    if (pos.m_strDirection == "3") // 空头
                    {
                        shortQty += pos.m_nCurrentQty;
                    }
                }
            }

            // The text is refreshed after both totals are set because UpdatePositionQtyText reads
            // the backing fields directly.
            LongPositionQty = longQty;
            ShortPositionQty = shortQty;
            UpdatePositionQtyText();
        }

        private void UpdatePositionQtyText()
        {
            PositionQtyText = $"多头：{_LongPositionQty}  空头：{_ShortPositionQty}";
        }

        /// <summary>
        /// 仅供本策略界面使用的账户综合模型，与全局 <see cref="WCATSWPF.ViewModel.Trade.AccountComprehensiveInfoViewModel"/> 共用同一套逻辑并重写过滤。
        /// </summary>
        private class DerivativeAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
        {
            /// <summary>
            /// Keeps only accounts marked valid whose type is a futures account or one of the two
            /// EQD account kinds.
            /// </summary>
            protected override bool AccountFilter(ModelAccount account)
            {
                return account.IsAccountValide
                    && (CATSBizBase.IsFutureAcct(account.AcctType)
                        || CATSBizBase.IsFixEQDAcct(account.AcctType)
                        || CATSBizBase.IsGFixEQDAcct(account.AcctType));
            }
        }
    }
}
