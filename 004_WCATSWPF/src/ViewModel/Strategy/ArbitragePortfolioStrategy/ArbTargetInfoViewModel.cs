/*
 * View model that edits one ArbTargetInfo leg and keeps it consistent with an account picker.
 * Account selection flows both ways. A change in AccountComprehensiveInfo is written into
 * TargetInfo and rebuilds the hedge-flag and trade-side choices and the visibility flags for the
 * account type. An account set directly on TargetInfo is pushed to the picker, and cleared if the
 * picker does not end up on it. The implied-volatility comparison is shown as a symbol string and
 * a percent value, each synced with TargetInfo's enum and fraction. The constructor wires these
 * handlers before seeding defaults, then runs one account refresh.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    public class ArbTargetInfoViewModel : BindableBase
    {
        /// <summary>
        /// Created together with the view model, so the constructor can attach its handlers.
        /// </summary>
        private ArbTargetInfo _TargetInfo = new ArbTargetInfo();
        public ArbTargetInfo TargetInfo
        {
            get => _TargetInfo;
            private set => _TargetInfo = value;
        }

        private bool _ShowUseSpCash;

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }
        
        public bool ShowUseSpCash
        {
            get { return _ShowUseSpCash; }
            set
            {
                if (_ShowUseSpCash != value)
                {
                    _ShowUseSpCash = value;
                    OnPropertyChanged(nameof(ShowUseSpCash));
                }
            }
        }

        /// <summary>
        /// Null for non-future accounts. OnAccountChanged treats null and empty alike and then
        /// clears TargetInfo.HedgeFlag.
        /// </summary>
        private IList<string> _HedgeFlagList;
        public IList<string> HedgeFlagList
        {
            get { return _HedgeFlagList; }
            set
            {
                if (_HedgeFlagList != value)
                {
                    _HedgeFlagList = value;
                    OnPropertyChanged(nameof(HedgeFlagList));
                }
            }
        }

        /// <summary>
        /// Non-null after the first account refresh, because UpdateTradeSideList substitutes an
        /// empty list for unknown account types.
        /// </summary>
        public IList<string> _TradeSideList;
        public IList<string> TradeSideList
        {
            get => _TradeSideList;
            private set
            {
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged(nameof(TradeSideList));
                }
            }
        }

        /// <summary>
        /// Holds the same codes as TradeSideList, in a separate list instance.
        /// </summary>
        public IList<string> _OppositeTradeSideList;
        public IList<string> OppositeTradeSideList
        {
            get => _OppositeTradeSideList;
            private set
            {
                if (_OppositeTradeSideList != value)
                {
                    _OppositeTradeSideList = value;
                    OnPropertyChanged(nameof(OppositeTradeSideList));
                }
            }
        }

        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Maps each comparison enum to the symbol string shown in CompareTypeView; its four
        /// entries are filled before anything reads it.
        /// </summary>
        private Dictionary<ExpressionCompareType, string> _CompareTypeToCnDic = new Dictionary<ExpressionCompareType, string>();
        private bool _ShowVolatilityCompare;
        public bool ShowVolatilityCompare
        {
            get { return _ShowVolatilityCompare; }
            set
            {
                if (_ShowVolatilityCompare != value)
                {
                    _ShowVolatilityCompare = value;
                    OnPropertyChanged(nameof(ShowVolatilityCompare));
                }
            }
        }

        public ICollectionView CompareTypeView { get; private set; }

        private string _SelectedCompareTypeCn = string.Empty;
        /// <summary>
        /// A selected symbol string is translated back through CnToCompareType and stored on
        /// TargetInfo. TargetInfo's change event then echoes it back here, and the equality check
        /// stops that echo.
        /// </summary>
        public string SelectedCompareTypeCn
        {
            get { return _SelectedCompareTypeCn; }
            set
            {
                if (_SelectedCompareTypeCn != value)
                {
                    _SelectedCompareTypeCn = value;
                    OnPropertyChanged(nameof(SelectedCompareTypeCn));
                    TargetInfo.ImpliedVolatilityCompareType = CnToCompareType(_SelectedCompareTypeCn);
                }
            }
        }

        /// <summary>
        /// Percent form of TargetInfo.ImpliedVolatilityCompareValue: 30 here stores 0.3 there. NaN
        /// is written through as 0.
        /// </summary>
        private double _HundredImpliedVolatilityCompareValue = double.NaN;
        public double HundredImpliedVolatilityCompareValue
        {
            get => _HundredImpliedVolatilityCompareValue;
            set
            {
                if (_HundredImpliedVolatilityCompareValue != value)
                {
                    _HundredImpliedVolatilityCompareValue = value;
                    OnPropertyChanged(nameof(HundredImpliedVolatilityCompareValue));
                    if (!double.IsNaN(value))
                        TargetInfo.ImpliedVolatilityCompareValue = value / 100;
                    else
                        TargetInfo.ImpliedVolatilityCompareValue = 0;
                }
            }
        }
        /// <summary>
        /// Account picker limited to accounts whose IsAccountValide is true.
        /// </summary>
        private class ArbAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
        {
            protected override bool AccountFilter(ModelAccount account)
            {
                return account.IsAccountValide;
            }
        }
        /// <summary>
        /// Handlers are attached before the defaults are assigned, so the initial "&lt;=" selection
        /// and the value 30 reach TargetInfo as LE and 0.3. OnAccountChanged runs last to fill the
        /// lists and flags for whatever account the picker starts with.
        /// </summary>
        public ArbTargetInfoViewModel(string title = "")
        {
            this.Title = title;
            
            InitCompareTypeDic(_CompareTypeToCnDic);

            TargetInfo.AccountChanged += TargetInfo_AccountChanged;
            TargetInfo.PropertyChanged += TargetInfo_PropertyChanged;

            AccountComprehensiveInfo = new ArbAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            CompareTypeView = new ListCollectionViewEx(this._CompareTypeToCnDic.Values.ToList<string>());
            SelectedCompareTypeCn = _CompareTypeToCnDic[ExpressionCompareType.LE];
            this.HundredImpliedVolatilityCompareValue = 30;

            OnAccountChanged();
        }


        /// <summary>
        /// Mirrors TargetInfo edits, for example from CopyTo, into the bound properties: a fraction
        /// of 0.25 becomes 25. A NaN fraction leaves the percent value as it was. The compare type
        /// is looked up in the dictionary, which throws KeyNotFoundException for an enum value
        /// outside the four mapped ones.
        /// </summary>
        private void TargetInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ArbTargetInfo.ImpliedVolatilityCompareValue))
            {
                if (!double.IsNaN(TargetInfo.ImpliedVolatilityCompareValue))
                {
                    HundredImpliedVolatilityCompareValue = TargetInfo.ImpliedVolatilityCompareValue * 100;
                }
            }
            else if (e.PropertyName == nameof(ArbTargetInfo.ImpliedVolatilityCompareType))
            {
                this.SelectedCompareTypeCn = _CompareTypeToCnDic[TargetInfo.ImpliedVolatilityCompareType];
            }
        }
        private void InitCompareTypeDic(Dictionary<ExpressionCompareType, string> dic)
        {
            dic[ExpressionCompareType.GT] = ">";
            dic[ExpressionCompareType.GE] = ">=";
            dic[ExpressionCompareType.LS] = "<";
            dic[ExpressionCompareType.LE] = "<=";
        }
        /// <summary>
        /// Linear reverse lookup of the dictionary; a string that matches no entry yields GE.
        /// </summary>
        private ExpressionCompareType CnToCompareType(string cn)
        {
            foreach (var item in this._CompareTypeToCnDic)
            {
                if (item.Value == cn)
                    return item.Key;
            }
            return ExpressionCompareType.GE;
        }

        /// <summary>
        /// Runs when TargetInfo's own account pair changes. If the picker then holds no account or
        /// a different one, the target is cleared. Clearing raises AccountChanged again with the
        /// empty pair, which is passed to the picker in turn.
        /// </summary>
        private void TargetInfo_AccountChanged(object sender, EventArgs e)
        {
            AccountComprehensiveInfo.SetAccount(this.TargetInfo.Acct, this.TargetInfo.AcctType);
            if (AccountComprehensiveInfo.CurrentAccount == null
                || AccountComprehensiveInfo.CurrentAccount.Account != this.TargetInfo.Acct
                || AccountComprehensiveInfo.CurrentAccount.AcctType != this.TargetInfo.AcctType)
            {
                this.TargetInfo.SetAccount(string.Empty, string.Empty);
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            OnAccountChanged();
        }

        /// <summary>
        /// Order matters. The target's account is set first, then the lists are rebuilt for the
        /// picker's account type, and only then are the current choices checked against those
        /// lists.
        /// </summary>
        private void OnAccountChanged()
        {
            SetAccountInfoToTarget();

            UpdateHedgeFlagList(AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null ? AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty);
            UpdateTradeSideList(AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null ? AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty);
            UpdateShowFlags(AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null ? AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty);

            // With no account selected, the existing hedge flag and sides are left as they are.
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                if (HedgeFlagList == null || HedgeFlagList.Count == 0)
                {
                    TargetInfo.HedgeFlag = string.Empty;
                }
                else
                {
                    if (!HedgeFlagList.Contains(TargetInfo.HedgeFlag))
                    {
                        TargetInfo.HedgeFlag = HedgeFlagList.Count > 0 ? HedgeFlagList[0] : string.Empty;
                    }
                }

                // A side the account type does not offer is replaced by the first allowed code, or
                // by an empty string when the list is empty. For example, switching from a stock
                // account (sides 1, 2) to an option account turns side 1 into FA.
                if (!TradeSideList.Contains(TargetInfo.TradeSide))
                {
                    TargetInfo.TradeSide = TradeSideList.Count > 0 ? TradeSideList[0] : string.Empty;
                }
                if (!OppositeTradeSideList.Contains(TargetInfo.OppositeTradeSide))
                {
                    TargetInfo.OppositeTradeSide = OppositeTradeSideList.Count > 0 ? OppositeTradeSideList[0] : string.Empty;
                }
            }
        }

        /// <summary>
        /// Overseas future accounts get two hedge flags, other future accounts three, and every
        /// non-future type gets null.
        /// </summary>
        private void UpdateHedgeFlagList(string acctType)
        {
            if (CATSBizBase.IsFutureAcct(acctType))
            {
                if (WCATSWPF.Helper.WHelper.IsOverseaFutureAcct(acctType))
                {
                    this.HedgeFlagList = new List<string>() { "1", "3" };
                }
                else
                {
                    this.HedgeFlagList = new List<string>() { "1", "3", "2" };
                }
            }
            else
            {
                this.HedgeFlagList = null;
            }
        }

        /// <summary>
        /// The first matching account-type check wins, so the branch order decides which list a
        /// type receives when it passes more than one check.
        /// </summary>
        private void UpdateTradeSideList(string acctType)
        {
            if (CATSBizBase.IsStockAcct(acctType))
            {
                this.TradeSideList = new List<string>() { "1", "2" };
            }
            else if (CATSBizBase.IsCreditAcct(acctType))
            {
                this.TradeSideList = new List<string>() { "1", "A", "2", "B", "C", "D" };
            }
            else if (CATSBizBase.IsFutureAcct(acctType))
            {
                if (WCATSWPF.Helper.WHelper.IsOverseaFutureAcct(acctType))
                {
                    this.TradeSideList = new List<string>() { "1", "2" };
                }
                else
                {
                    this.TradeSideList = new List<string>() { "FA", "FC", "FG", "FB", "FD", "FH" };
                }
            }
            else if (CATSBizBase.IsOptionAcct(acctType))
            {
                this.TradeSideList = new List<string>() { "FA", "FC", "FB", "FD", "OA", "OB" };
            }
            else if (CATSBizBase.IsEQDAcct(acctType))
            {
                this.TradeSideList = new List<string>() { "1", "2", "E30", "E40" };
            }
            else if(CATSBizBase.IsYLGESSAcct(acctType))
            {
                this.TradeSideList = new List<string>() { "1", "FA", "FC", "2", "FD", "FB" };
            }
            else
            {
                this.TradeSideList = null;
            }

            // The opposite-side list is a separate copy of the same codes. An unmatched type
            // leaves both lists empty rather than null, which OnAccountChanged relies on when it
            // calls Contains.
            if (this.TradeSideList == null)
            {
                this.TradeSideList = new List<string>();
                this.OppositeTradeSideList = new List<string>();
            }
            else
            {
                this.OppositeTradeSideList = this.TradeSideList.Select(x => x).ToList();
            }
        }

        /// <summary>
        /// The SpCash options are shown only for credit accounts, and the volatility comparison
        /// only for option accounts.
        /// </summary>
        private void UpdateShowFlags(string acctType)
        {
            this.ShowUseSpCash = CATSBizBase.IsCreditAcct(acctType);
            this.ShowVolatilityCompare = CATSBizBase.IsOptionAcct(acctType);
        }

        /// <summary>
        /// Copies the picker's account into TargetInfo, or clears it when nothing is selected.
        /// SetAccount ignores a pair equal to the current one, so this does not loop back through
        /// TargetInfo_AccountChanged.
        /// </summary>
        private void SetAccountInfoToTarget()
        {
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                this.TargetInfo.SetAccount(AccountComprehensiveInfo.CurrentAccount.Account, AccountComprehensiveInfo.CurrentAccount.AcctType);
            }
            else
            {
                this.TargetInfo.SetAccount(string.Empty, string.Empty);
            }
        }
    }
}
