/*
 * Defines the per-leg order settings of the two-leg futures strategy: trade side, price type for
 * the leg and for the hedge leg, tick offsets, auto-cancel seconds, replace count and hedge flag.
 * Each setting raises a change notification only when its value changes. CheckValide returns 0
 * when the input is acceptable, or otherwise the code of the first missing field. CopyTo copies
 * the settings onto another instance. The Ex subclass adds account, account type and symbol,
 * raises AccountChanged and SymbolChanged, and overrides both virtual methods, so callers holding
 * the base type still get the added checks and copying.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    /// <summary>
    /// 期货对锁开仓或平仓交易参数类
    /// </summary>
    public class RatioOfFuturesPointsTradeParam : BindableBase
    {
        /// <summary>
        /// 交易方向
        /// </summary>
        private string _TradeSide;

        /// <summary>
        /// 交易方向
        /// </summary>
        public string TradeSide
        {
            // The string settings have no initializer and start as null. CheckValide uses
            // IsNullOrEmpty, so null and empty are treated alike.
            get { return _TradeSide; }
            set { if (_TradeSide != value) { _TradeSide = value; OnPropertyChanged("TradeSide"); } }
        }

        /// <summary>
        /// 委托价格类型
        /// </summary>
        private string _PriceType;

        /// <summary>
        /// 委托价格类型
        /// </summary>
        public string PriceType
        {
            get { return _PriceType; }
            set { if (_PriceType != value) { _PriceType = value; OnPropertyChanged("PriceType"); } }
        }

        /// <summary>
        /// 委托价格类型(对冲腿)
        /// </summary>
        private string _PriceTypeBD;

        /// <summary>
        /// 委托价格类型(对冲腿)
        /// </summary>
        public string PriceTypeBD
        {
            get { return _PriceTypeBD; }
            set { if (_PriceTypeBD != value) { _PriceTypeBD = value; OnPropertyChanged("PriceTypeBD"); } }
        }

        /// <summary>
        /// 委托价格跳数
        /// </summary>
        private int _PriceOffsetTicks;

        /// <summary>
        /// 委托价格跳数
        /// </summary>
        public int PriceOffsetTicks
        {
            // The integer settings start at 0, and no method in this class checks their range or
            // sign.
            get { return _PriceOffsetTicks; }
            set { if (_PriceOffsetTicks != value) { _PriceOffsetTicks = value; OnPropertyChanged("PriceOffsetTicks"); } }
        }

        /// <summary>
        /// 重新委托价格跳数
        /// </summary>
        private int _ReplacePriceOffsetTicks;

        /// <summary>
        /// 重新委托价格跳数
        /// </summary>
        public int ReplacePriceOffsetTicks
        {
            get { return _ReplacePriceOffsetTicks; }
            set { if (_ReplacePriceOffsetTicks != value) { _ReplacePriceOffsetTicks = value; OnPropertyChanged("ReplacePriceOffsetTicks"); } }
        }

        /// <summary>
        /// 自动撤单时间
        /// </summary>
        private int _AutoCancelSec;

        /// <summary>
        /// 自动撤单时间
        /// </summary>
        public int AutoCancelSec
        {
            get { return _AutoCancelSec; }
            set { if (_AutoCancelSec != value) { _AutoCancelSec = value; OnPropertyChanged("AutoCancelSec"); } }
        }

        /// <summary>
        /// 允许重新挂单次数
        /// </summary>
        private int _NumReplace;

        /// <summary>
        /// 允许重新挂单次数
        /// </summary>
        public int NumReplace
        {
            get { return _NumReplace; }
            set { if (_NumReplace != value) { _NumReplace = value; OnPropertyChanged("NumReplace"); } }
        }

        private const int _MaxReplaceNum = 5;

        /// <summary>
        /// 最大重挂次数
        /// </summary>
        public int MaxReplaceNum
        {
            // A fixed value exposed for binding; nothing in this class compares NumReplace against
            // it.
            get { return _MaxReplaceNum; }
        }

        /// <summary>
        /// 套保标示
        /// </summary>
        private string _HedgeFlag;

        /// <summary>
        /// 套保标示
        /// 1 投机
        /// 3 套保
        /// </summary>
        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set { if (_HedgeFlag != value) { _HedgeFlag = value; OnPropertyChanged("HedgeFlag"); } }
        }

        /// <summary>
        /// 检查是否输入合法
        /// 0 无问题
        /// 1 交易方向未选择
        /// 2 委托价格未选择
        /// 3 对冲委托价格未选择
        /// 4 套保投机标示未选择
        /// </summary>
        /// <returns></returns>
        public virtual int CheckValide()
        {
            // Checks run in a fixed order and the first failure wins. For example, with TradeSide
            // and HedgeFlag both empty the result is 1, not 4. The tick, cancel-time and
            // replace-count integers are not checked.
            if (string.IsNullOrEmpty(TradeSide))
            {
                return 1;
            }
            if (string.IsNullOrEmpty(PriceType))
            {
                return 2;
            }
            if (string.IsNullOrEmpty(PriceTypeBD))
            {
                return 3;
            }
            if (string.IsNullOrEmpty(HedgeFlag))
            {
                return 4;
            }
            return 0;
        }

        /// <summary>
        /// 复制参数
        /// </summary>
        /// <param name="param"></param>
        public virtual void CopyTo(RatioOfFuturesPointsTradeParam param)
        {
            if (param == null)
            {
                return;
            }
            // Assigns through the target's setters, so the target raises PropertyChanged for each
            // value that differs. MaxReplaceNum is a constant and needs no copying.
            param.TradeSide = this.TradeSide;
            param.PriceType = this.PriceType;
            param.PriceTypeBD = this.PriceTypeBD;
            param.PriceOffsetTicks = this.PriceOffsetTicks;
            param.ReplacePriceOffsetTicks = this.ReplacePriceOffsetTicks;
            param.AutoCancelSec = this.AutoCancelSec;
            param.NumReplace = this.NumReplace;
            param.HedgeFlag = this.HedgeFlag;
        }
    }

    /// <summary>
    /// 扩展，增加账户、产品属性，为下单界面服务
    /// </summary>
    public class RatioOfFuturesPointsTradeParamEx : RatioOfFuturesPointsTradeParam
    {
        /// <summary>
        /// 账户
        /// </summary>
        private string _Account;

        /// <summary>
        /// 账户
        /// </summary>
        public string Account
        {
            get { return _Account; }
            set { if (_Account != value) { _Account = value; OnPropertyChanged("Account"); } }
        }

        /// <summary>
        /// 账户类型
        /// </summary>
        private string _AcctType;

        /// <summary>
        /// 账户类型
        /// </summary>
        public string AcctType
        {
            get { return _AcctType; }
            set { if (_AcctType != value) { _AcctType = value; OnPropertyChanged("AcctType"); } }
        }

        /// <summary>
        /// 合约
        /// </summary>
        private string _Symbol;

        /// <summary>
        /// 合约
        /// </summary>
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                    // SymbolChanged fires after the Symbol property notification, and only when
                    // the value actually changed. This includes assignments made by CopyTo.
                    if (SymbolChanged != null)
                    {
                        SymbolChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// 账户变更
        /// </summary>
        public event EventHandler AccountChanged;

        /// <summary>
        /// 合约变更
        /// </summary>
        public event EventHandler SymbolChanged;

        /// <summary>
        /// 设置账号
        /// </summary>
        /// <param name="account"></param>
        /// <param name="acctType"></param>
        public void SetAccount(string account, string acctType)
        {
            // AccountChanged fires once, after both values are stored, and only if either value
            // differs. Assigning Account or AcctType directly raises only PropertyChanged, not
            // AccountChanged.
            if (this.Account != account || this.AcctType != acctType)
            {
                this.Account = account;
                this.AcctType = acctType;

                if (AccountChanged != null)
                {
                    AccountChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 检查是否输入合法
        /// 5 账号类型、账号未选择
        /// 6 合约未输入或不存在
        /// </summary>
        /// <returns></returns>
        public override int CheckValide()
        {
            // The base checks run first, so codes 1 to 4 take precedence over 5 and 6.
            int checkResult = base.CheckValide();
            if (checkResult != 0)
            {
                return checkResult;
            }
            if (string.IsNullOrEmpty(this.Account) || string.IsNullOrEmpty(this.AcctType))
            {
                return 5;
            }
            // An empty Symbol short-circuits before the lookup. Otherwise the symbol must be known
            // to the market-data manager's GetCommodity, so a typed but unknown symbol also
            // returns 6.
            if (string.IsNullOrEmpty(this.Symbol) || CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.Symbol) == null)
            {
                return 6;
            }
            return 0;
        }

        /// <summary>
        /// 复制参数
        /// </summary>
        /// <param name="param"></param>
        public override void CopyTo(RatioOfFuturesPointsTradeParam param)
        {
            if (param == null)
            {
                return;
            }
            // The shared settings are copied for any target. The account and symbol are copied
            // only when the target is also the Ex type, and are otherwise dropped.
            base.CopyTo(param);
            RatioOfFuturesPointsTradeParamEx exParam = param as RatioOfFuturesPointsTradeParamEx;
            if (exParam != null)
            {
                // Account and AcctType are set directly, so the target raises no AccountChanged
                // here. The Symbol assignment does raise the target's SymbolChanged when the value
                // differs.
                exParam.Account = this.Account;
                exParam.AcctType = this.AcctType;
                exParam.Symbol = this.Symbol;
            }
        }
    }
}
