/*
 * Holds the editable fields of one trade target and notifies bindings on each change: account,
 * account type, linked stock account, symbol, side and target quantity. AccountChanged fires only
 * through SetAccount, when the account or its type actually differs. SymbolChanged fires from the
 * SymbolFull setter. CheckValide reports the first failing rule as a numeric code. CopyTo pushes
 * the values into another instance, going through SetAccount so the receiver raises its own
 * events.
 */
using CATSBizManager_CSharp;
using System;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Base
{
    public class TargetInfo : BindableBase
    {
        /// <summary>
        /// Assigning Acct or AcctType directly does not raise this event; only SetAccount does.
        /// </summary>
        public event EventHandler AccountChanged;
        private string _Acct = string.Empty;
        /// <summary>
        /// 账户
        /// </summary>
        public string Acct
        {
            get { return this._Acct; }
            set
            {
                if (this._Acct != value)
                {
                    this._Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        private string _StockAcct = string.Empty;
        /// <summary>
        /// 关联股票账户
        /// </summary>
        public string StockAcct
        {
            get { return this._StockAcct; }
            set
            {
                // Unlike the other setters here, this one passes the compare-and-notify step to
                // the base class helper UpdateProperty.
                UpdateProperty(ref this._StockAcct, value);
            }
        }

        private string _AcctType = string.Empty;
        /// <summary>
        /// 账户类型
        /// </summary>
        public string AcctType
        {
            get { return this._AcctType; }
            set
            {
                if (this._AcctType != value)
                {
                    this._AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        /// <summary>
        /// 交易标的改变事件
        /// </summary>
        public event EventHandler SymbolChanged;
        private string _SymbolFull = string.Empty;
        /// <summary>
        /// 标的全称
        /// </summary>
        public string SymbolFull
        {
            get { return this._SymbolFull; }
            set
            {
                if (this._SymbolFull != value)
                {
                    this._SymbolFull = value;
                    this.OnPropertyChanged("SymbolFull");
                    // SymbolChanged is raised after the PropertyChanged notification, and only
                    // when the symbol really changed.
                    this.SymbolChanged?.Invoke(this, new EventArgs());
                }
            }
        }


        private string _TradeSide = string.Empty;
        /// <summary>
        /// 交易方向
        /// </summary>
        public string TradeSide
        {
            get { return this._TradeSide; }
            set
            {
                if (this._TradeSide != value)
                {
                    this._TradeSide = value;
                    this.OnPropertyChanged("TradeSide");
                }
            }
        }

        /// <summary>
        /// Defaults to 0. CheckValide rejects negatives with code 4 but accepts zero.
        /// </summary>
        private long _TargetQty;
        /// <summary>
        /// 目标仓位
        /// </summary>
        public long TargetQty
        {
            get { return this._TargetQty; }
            set
            {
                if (this._TargetQty != value)
                {
                    this._TargetQty = value;
                    this.OnPropertyChanged("TargetQty");
                }
            }
        }

        /// <summary>
        /// 设置账户相关信息
        /// </summary>
        /// <param name="account"></param>
        /// <param name="acctType"></param>
        public void SetAccount(string account, string acctType)
        {
            // Both values are assigned before the event is raised, so handlers read the new pair.
            // The same account with a different type still counts as a change and raises the
            // event.
            if (this.Acct != account || this.AcctType != acctType)
            {
                this.Acct = account;
                this.AcctType = acctType;
                AccountChanged?.Invoke(this, new EventArgs());
            }
        }


        /// <summary>
        /// Checks run in a fixed order and the first failure returns: 1 account, 2 symbol, 3 side,
        /// 4 negative quantity, 5 account/symbol mismatch. For example, an empty symbol and an
        /// empty side give 2. A result of 0 means valid.
        /// </summary>
        public virtual int CheckValide()
        {
            if (string.IsNullOrEmpty(AcctType) || string.IsNullOrEmpty(Acct))
            {
                return 1;
            }
            if (string.IsNullOrEmpty(SymbolFull))
            {
                return 2;
            }
            if (string.IsNullOrEmpty(TradeSide))
            {
                return 3;
            }
            if (TargetQty < 0)
            {
                return 4;
            }
            if (WHelper.CheckAccountAndSymbolConsistency(AcctType, SymbolFull) == false)
            {
                return 5;
            }
            return 0;
        }

        /// <summary>
        /// A null target is ignored. The account goes first, through SetAccount, so the target
        /// raises AccountChanged when the pair differs. SymbolFull can then raise SymbolChanged on
        /// the target.
        /// </summary>
        public virtual void CopyTo(TargetInfo info)
        {
            if (info == null)
            {
                return;
            }

            info.SetAccount(Acct, AcctType);
            info.SymbolFull = SymbolFull;
            info.TradeSide = TradeSide;
            info.TargetQty = TargetQty;
            info.StockAcct = StockAcct;
        }

    }
}
