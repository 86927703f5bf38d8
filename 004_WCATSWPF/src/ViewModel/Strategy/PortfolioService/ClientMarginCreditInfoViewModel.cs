/*
 * Holds the margin and credit figures for one virtual account as bindable UIPrice values: free
 * margin, financing and lending credit with their margin ratios, opening amount bounds, leverage
 * limits and weight, available fund bounds, starting trade amount, initial leverage and a
 * pre-frozen amount. Every numeric property begins at PortfolioServiceUtils.DefRnfValue and VacId
 * begins empty. Each setter only hands its field to UpdateProperty, so the object has no derived
 * state and needs no call order. It derives from BaseViewModel rather than the CloseableViewModel
 * used by the task and order rows.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class ClientMarginCreditInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Until assigned, each UIPrice property here returns PortfolioServiceUtils.DefRnfValue,
        /// not a value computed from the others.
        /// </summary>
        private UIPrice _FreeMargin = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 可用保证金
        /// </summary>
        public UIPrice FreeMargin
        {
            get { return _FreeMargin; }
            set
            {
                UpdateProperty(ref _FreeMargin, value);
            }
        }

        private UIPrice _FinCredit = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融资额度
        /// </summary>
        public UIPrice FinCredit
        {
            get { return _FinCredit; }
            set
            {
                UpdateProperty(ref _FinCredit, value);
            }
        }

        private UIPrice _LendCredit = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 卖券额度
        /// </summary>
        public UIPrice LendCredit
        {
            get { return _LendCredit; }
            set
            {
                UpdateProperty(ref _LendCredit, value);
            }
        }

        private UIPrice _FinMarginRatio = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融资保证金比例
        /// </summary>
        public UIPrice FinMarginRatio
        {
            get { return _FinMarginRatio; }
            set
            {
                UpdateProperty(ref _FinMarginRatio, value);
            }
        }

        private UIPrice _LendMarginRatio = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融券保证金比例
        /// </summary>
        public UIPrice LendMarginRatio
        {
            get { return _LendMarginRatio; }
            set
            {
                UpdateProperty(ref _LendMarginRatio, value);
            }
        }

        /// <summary>
        /// MinInitAmt and MaxInitAmt are stored independently; no setter checks that the minimum
        /// stays at or below the maximum.
        /// </summary>
        private UIPrice _MinInitAmt = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 最小开仓金额
        /// </summary>
        public UIPrice MinInitAmt
        {
            get { return _MinInitAmt; }
            set
            {
                UpdateProperty(ref _MinInitAmt, value);
            }
        }

        private UIPrice _MaxInitAmt = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 最大开仓金额
        /// </summary>
        public UIPrice MaxInitAmt
        {
            get { return _MaxInitAmt; }
            set
            {
                UpdateProperty(ref _MaxInitAmt, value);
            }
        }

        /// <summary>
        /// MaxLever, LeverCap and LeverFloor are three separate leverage values; nothing here
        /// relates them to one another or to LeverInit.
        /// </summary>
        private UIPrice _MaxLever = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 杠杠比例上限
        /// </summary>
        public UIPrice MaxLever
        {
            get { return _MaxLever; }
            set
            {
                UpdateProperty(ref _MaxLever, value);
            }
        }

        private UIPrice _FinWeight = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 融资规模权重
        /// </summary>
        public UIPrice FinWeight
        {
            get { return _FinWeight; }
            set
            {
                UpdateProperty(ref _FinWeight, value);
            }
        }

        private UIPrice _LeverCap = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 杠杠上限
        /// </summary>
        public UIPrice LeverCap
        {
            get { return _LeverCap; }
            set
            {
                UpdateProperty(ref _LeverCap, value);
            }
        }


        private UIPrice _LeverFloor = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 杠杠下限
        /// </summary>
        public UIPrice LeverFloor
        {
            get { return _LeverFloor; }
            set
            {
                UpdateProperty(ref _LeverFloor, value);
            }
        }

        /// <summary>
        /// AssetFloor and AssetCap likewise carry no ordering check between them, so a floor above
        /// the cap is stored as given.
        /// </summary>
        private UIPrice _AssetFloor = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 可用资金下限
        /// </summary>
        public UIPrice AssetFloor
        {
            get { return _AssetFloor; }
            set
            {
                UpdateProperty(ref _AssetFloor, value);
            }
        }

        private UIPrice _AssetCap = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 可用资金上线
        /// </summary>
        public UIPrice AssetCap
        {
            get { return _AssetCap; }
            set
            {
                UpdateProperty(ref _AssetCap, value);
            }
        }

        private UIPrice _AssureEnbuyBalance = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 起始交易金额
        /// </summary>
        public UIPrice AssureEnbuyBalance
        {
            get { return _AssureEnbuyBalance; }
            set
            {
                UpdateProperty(ref _AssureEnbuyBalance, value);
            }
        }

        /// <summary>
        /// LeverInit is not compared with LeverFloor or LeverCap when set; it follows the same
        /// UpdateProperty pattern as the rest.
        /// </summary>
        private UIPrice leverInit = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 初始融资杠杠
        /// </summary>
        public UIPrice LeverInit
        {
            get { return leverInit; }
            set
            {
                UpdateProperty(ref leverInit, value);
            }
        }

        /// <summary>
        /// This is the only string property, and it starts empty rather than null, so bindings see
        /// an empty account until one is assigned.
        /// </summary>
        private string _vacId = string.Empty;
        /// <summary>
        /// 虚拟账号
        /// </summary>
        public string VacId
        {
            get { return _vacId; }
            set
            {
                UpdateProperty(ref _vacId, value);
            }
        }

        /// <summary>
        /// FrozenAmt uses an expression-bodied getter but otherwise behaves like every other
        /// UIPrice property in this class.
        /// </summary>
        private UIPrice _FrozenAmt = PortfolioServiceUtils.DefRnfValue;
        /// <summary>
        /// 预冻结金额
        /// </summary>
        public UIPrice FrozenAmt
        {
            get => _FrozenAmt;
            set
            {
                UpdateProperty(ref _FrozenAmt, value);
            }
        }
    }
}
