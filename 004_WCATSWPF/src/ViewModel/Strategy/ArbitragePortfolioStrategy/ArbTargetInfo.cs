/*
 * Bindable description of one arbitrage leg: account, symbol, trade side and opposite side,
 * quantity, reference price types, hedge flag, cash options and volatility options. Changing
 * SymbolFull starts an asynchronous ETF lookup through ArbUtils. That lookup sets IsETFSymbol,
 * clears IsUseIOPVCalc for non-ETF symbols and refreshes the quantity unit label. The account is
 * set as a pair through SetAccount, which raises AccountChanged for listeners such as
 * ArbTargetInfoViewModel. CopyTo clones the settings into another instance, and CheckValide
 * reports the first missing or inconsistent field as a numeric code.
 */
using CATSBizManager_CSharp;
using System;
using System.ComponentModel;
using System.Runtime;
using System.Windows.Ink;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    public class ArbTargetInfo : BindableBase
    {
        private string _Acct = string.Empty;
        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged(nameof(Acct));
                }
            }
        }

        private string _AcctType = string.Empty;
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged(nameof(AcctType));
                }
            }
        }

        private string _SymbolFull = string.Empty;
        public string SymbolFull
        {
            get { return _SymbolFull; }
            set
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    OnPropertyChanged(nameof(SymbolFull));
                }
            }
        }

        /// <summary>
        /// Holds a trade-side code. ArbTargetInfoViewModel replaces it with the first allowed entry
        /// when the account type's list does not contain it.
        /// </summary>
        private string _TradeSide = string.Empty;
        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged(nameof(TradeSide));
                }
            }
        }

        /// <summary>
        /// Only negative values fail CheckValide, so zero is accepted.
        /// </summary>
        private long _TargetQty;
        public long TargetQty
        {
            get { return _TargetQty; }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged(nameof(TargetQty));
                }
            }
        }
        private string _OppositeTradeSide = string.Empty;
        public string OppositeTradeSide
        {
            get { return _OppositeTradeSide; }
            set
            {
                if (_OppositeTradeSide != value)
                {
                    _OppositeTradeSide = value;
                    OnPropertyChanged(nameof(OppositeTradeSide));
                }
            }
        }

        private string _ReferencePriceType = string.Empty;
        public string ReferencePriceType
        {
            get { return _ReferencePriceType; }
            set
            {
                if (_ReferencePriceType != value)
                {
                    _ReferencePriceType = value;
                    OnPropertyChanged(nameof(ReferencePriceType));
                }
            }
        }

        private string _OppositeReferencePriceType = string.Empty;
        public string OppositeReferencePriceType
        {
            get { return _OppositeReferencePriceType; }
            set
            {
                if (_OppositeReferencePriceType != value)
                {
                    _OppositeReferencePriceType = value;
                    OnPropertyChanged(nameof(OppositeReferencePriceType));
                }
            }
        }

        /// <summary>
        /// Required (code 7) only for future accounts. The view model fills it from its hedge-flag
        /// list, or clears it when that list is empty.
        /// </summary>
        private string _HedgeFlag = string.Empty;
        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set
            {
                if (_HedgeFlag != value)
                {
                    _HedgeFlag = value;
                    OnPropertyChanged(nameof(HedgeFlag));
                }
            }
        }

        private bool _IsDelayHedge;
        public bool IsDelayHedge
        {
            get { return _IsDelayHedge; }
            set
            {
                if (_IsDelayHedge != value)
                {
                    _IsDelayHedge = value;
                    OnPropertyChanged(nameof(IsDelayHedge));
                }
            }
        }

        /// <summary>
        /// Defaults to true. ArbTargetInfoViewModel exposes this option only for credit accounts,
        /// through ShowUseSpCash.
        /// </summary>
        private bool _UseSpCash = true;
        public bool UseSpCash
        {
            get { return _UseSpCash; }
            set
            {
                if (_UseSpCash != value)
                {
                    _UseSpCash = value;
                    OnPropertyChanged(nameof(UseSpCash));
                }
            }
        }

        private bool _OppositeUseSpCash = true;
        public bool OppositeUseSpCash
        {
            get { return _OppositeUseSpCash; }
            set
            {
                if (_OppositeUseSpCash != value)
                {
                    _OppositeUseSpCash = value;
                    OnPropertyChanged(nameof(OppositeUseSpCash));
                }
            }
        }

        /// <summary>
        /// Starts as the Res_Shares resource text in parentheses. UnitTextChanged replaces it once
        /// both SymbolFull and AcctType are non-blank, and otherwise leaves the last value in
        /// place.
        /// </summary>
        private string _UnitText = $"({ResourcesHelper.GetResource("Res_Shares", null)})";
        public string UnitText
        {
            get { return _UnitText; }
            set
            {
                if (_UnitText != value)
                {
                    _UnitText = value;
                    OnPropertyChanged(nameof(UnitText));
                }
            }
        }

        /// <summary>
        /// Raised only when the account or account type differs from the current pair, after both
        /// new values are stored.
        /// </summary>
        public event EventHandler AccountChanged;
        /// <summary>
        /// Both parts are assigned before AccountChanged is raised, so handlers never see a
        /// half-updated pair. UnitTextChanged runs even when nothing changed, which picks up a
        /// symbol that was set while the account type was still blank.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            if (((Acct != account) || (AcctType != acctType)))
            {
                Acct = account;
                AcctType = acctType;
                AccountChanged?.Invoke(this, new EventArgs());
            }
            UnitTextChanged();
        }

        /// <summary>
        /// CheckValide consults this only for option accounts, where it turns a NaN
        /// ImpliedVolatilityCompareValue into error 8.
        /// </summary>
        private bool _UseVolatilityCompare;
        public bool UseVolatilityCompare
        {
            get { return _UseVolatilityCompare; }
            set
            {
                if (_UseVolatilityCompare != value)
                {
                    _UseVolatilityCompare = value;
                    OnPropertyChanged(nameof(UseVolatilityCompare));
                }
            }
        }

        /// <summary>
        /// Together with the 0.3 default below, the default condition is LE 0.3.
        /// ArbTargetInfoViewModel shows the value scaled by 100, so it appears as 30.
        /// </summary>
        private ExpressionCompareType _ImpliedVolatilityCompareType = ExpressionCompareType.LE;
        public ExpressionCompareType ImpliedVolatilityCompareType
        {
            get { return _ImpliedVolatilityCompareType; }
            set
            {
                if (_ImpliedVolatilityCompareType != value)
                {
                    _ImpliedVolatilityCompareType = value;
                    OnPropertyChanged(nameof(ImpliedVolatilityCompareType));
                }
            }
        }

        private double _ImpliedVolatilityCompareValue = 0.3;
        public double ImpliedVolatilityCompareValue
        {
            get { return _ImpliedVolatilityCompareValue; }
            set
            {
                if (_ImpliedVolatilityCompareValue != value)
                {
                    _ImpliedVolatilityCompareValue = value;
                    OnPropertyChanged(nameof(ImpliedVolatilityCompareValue));
                }
            }
        }

        /// <summary>
        /// Forced to false whenever a newly set symbol turns out not to be an ETF.
        /// </summary>
        private bool _IsUseIOPVCalc;
        public bool IsUseIOPVCalc
        {
            get { return _IsUseIOPVCalc; }
            set
            {
                if (_IsUseIOPVCalc != value)
                {
                    _IsUseIOPVCalc = value;
                    OnPropertyChanged(nameof(IsUseIOPVCalc));
                }
            }
        }

        /// <summary>
        /// Written by the ETF lookup that follows each SymbolFull change.
        /// </summary>
        private bool _IsETFSymbol;
        public bool IsETFSymbol
        {
            get { return _IsETFSymbol; }
            set
            {
                if (_IsETFSymbol != value)
                {
                    _IsETFSymbol = value;
                    OnPropertyChanged(nameof(IsETFSymbol));
                }
            }
        }
        

        /// <summary>
        /// The instance listens to its own change events, so a new symbol triggers the ETF check.
        /// </summary>
        public ArbTargetInfo()
        {
            this.PropertyChanged += ArbTargetInfo_PropertyChanged;
        }

        /// <summary>
        /// Because the handler awaits the ETF lookup, IsETFSymbol, IsUseIOPVCalc and UnitText
        /// change after the SymbolFull setter has already returned.
        /// </summary>
        private async void ArbTargetInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SymbolFull))
            {
                IsETFSymbol = await ArbUtils.IsETFSymbol(SymbolFull);
                // IOPV calculation is allowed only for ETF symbols; a true setting is cleared for
                // any other symbol.
                if (!IsETFSymbol)
                    IsUseIOPVCalc = false;
                UnitTextChanged();
            }
            
        }

        /// <summary>
        /// Takes the unit text from WHelper for the symbol and account type. For example, if the
        /// symbol is set but AcctType is still empty, the old label stays until SetAccount supplies
        /// the type.
        /// </summary>
        private void UnitTextChanged()
        {
            if (!SymbolFull.IsNullOrEmptyOrWhiteSpace()
                && !AcctType.IsNullOrEmptyOrWhiteSpace())
            {
                this.UnitText = $"({WCATSWPF.Helper.WHelper.GetQtyUnitText(this.SymbolFull, this.AcctType)})";
            }
        }

        /// <summary>
        /// A null target is ignored. IsUseIOPVCalc is copied first, so the ETF check started by the
        /// SymbolFull assignment can still clear it on the copy when the symbol is not an ETF.
        /// SetAccount runs before SymbolFull, so the copy already has its account type when the
        /// symbol's handler computes the unit text. UnitText and IsETFSymbol are not copied; the
        /// copy derives them itself.
        /// </summary>
        public void CopyTo(ArbTargetInfo info)
        {
            if(info == null)
                return;
            info.IsUseIOPVCalc = IsUseIOPVCalc;
            info.SetAccount(Acct, AcctType);
            info.SymbolFull = SymbolFull;
            info.TradeSide = TradeSide;
            info.TargetQty = TargetQty;
            info.OppositeTradeSide = OppositeTradeSide;
            info.ReferencePriceType = ReferencePriceType;
            info.OppositeReferencePriceType = OppositeReferencePriceType;
            info.HedgeFlag = HedgeFlag;
            info.IsDelayHedge = IsDelayHedge;
            info.UseSpCash = UseSpCash;
            info.OppositeUseSpCash = OppositeUseSpCash;

            info.UseVolatilityCompare = UseVolatilityCompare;
            info.ImpliedVolatilityCompareType = ImpliedVolatilityCompareType;
            info.ImpliedVolatilityCompareValue = ImpliedVolatilityCompareValue;
        }

        //0->成功，非0代表具体错误代码
        public int CheckValide()
        {
            // Checks run in a fixed order and the first failure decides the code. For example, a
            // future account with every other field valid but an empty HedgeFlag returns 7, while
            // the same leg with an empty SymbolFull returns 2.
            if (string.IsNullOrEmpty(AcctType) || string.IsNullOrEmpty(Acct))
                return 1;
            if (string.IsNullOrEmpty(SymbolFull))
                return 2;
            if (string.IsNullOrEmpty(TradeSide))
                return 3;
            if (TargetQty < 0)
                return 4;
            if (string.IsNullOrEmpty(OppositeTradeSide))
                return 5;
            // Code 6 is returned when WHelper judges the account type and the symbol incompatible.
            if (!WCATSWPF.Helper.WHelper.CheckAccountAndSymbolConsistency(AcctType, SymbolFull))
                return 6;

            if (CATSBizBase.IsFutureAcct(AcctType) && string.IsNullOrEmpty(HedgeFlag))
                return 7;
            // The volatility value is checked only for option accounts with the comparison
            // switched on; other accounts pass whatever its value.
            if (CATSBizBase.IsOptionAcct(AcctType) && UseVolatilityCompare)
            {
                if(double.IsNaN(ImpliedVolatilityCompareValue))
                    return 8;
            }

            return 0;
        }
    }
}
