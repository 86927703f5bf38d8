/*
 * Describes one whitelist entry: its identity and display fields, the security's trading
 * granularity, and a long run of fee, ratio and discount parameters for the two sides, all kept as
 * raw strings. Exchange, AssetType and IsPTH have hand-written setters that fill ExchangeText,
 * AssetTypeText and IsPTHText before raising their own notification. Each of these setters has its
 * own rule for values it does not recognise. Every other property simply stores through
 * UpdateProperty, and nothing in this class parses, range-checks or relates the numeric parameters
 * to one another.
 */
using System.Windows;
using WCATSWPF.Utils;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 查询可开通/开通权限 转融券白名单实例
    /// </summary>
    public class OTCGetWhiteListSwapItemViewModel : BaseViewModel
    {
        /// <summary>
        /// 证券代码
        /// </summary>
        private string _Symbol = string.Empty;
        /// <summary>
        /// 证券代码
        /// </summary>
        public string Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                UpdateProperty(ref _Symbol, value);
            }
        }

        /// <summary>
        /// 证券名称
        /// </summary>
        private string _SymbolName = string.Empty;
        /// <summary>
        /// 证券名称
        /// </summary>
        public string SymbolName
        {
            get
            {
                return _SymbolName;
            }
            set
            {
                UpdateProperty(ref _SymbolName, value);
            }
        }

        /// <summary>
        /// 交易市场代码
        /// </summary>
        private string _Exchange = string.Empty;
        /// <summary>
        /// 交易市场代码
        /// </summary>
        public string Exchange
        {
            get
            {
                return _Exchange;
            }
            set
            {
                // Assigning the code already held skips both the lookup and the notification. With
                // _Exchange starting as "", assigning "" to a fresh entry leaves ExchangeText
                // empty.
                if (_Exchange != value)
                {
                    _Exchange = value;
                    //交易市场代码 多语言。
                    if (OTCServiceUtils.MarketTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        ExchangeText = OTCServiceUtils.MarketTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        // An unknown exchange code falls back to the raw code, so after each
                        // change of Exchange, ExchangeText matches the new code.
                        ExchangeText = value;
                    }
                    // Order matters: ExchangeText is set first, so a handler reacting to Exchange
                    // reads the new text. ExchangeText raises no notification of its own.
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }
        /// <summary>
        /// Starts empty and is written only by the Exchange setter in this class.
        /// </summary>
        public string ExchangeText { get; set; } = string.Empty;

        /// <summary>
        /// 证券类型
        /// </summary>
        private string _AssetType = string.Empty;
        /// <summary>
        /// 证券类型
        /// </summary>
        public string AssetType
        {
            get
            {
                return _AssetType;
            }
            set
            {
                if (_AssetType != value)
                {
                    _AssetType = value;
                    //证券类型 多语言。
                    if (OTCServiceUtils.AssetTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        AssetTypeText = OTCServiceUtils.AssetTypeToNameUIKeyMap[value];
                    }
                    // There is no else branch, so an unmapped asset type keeps whatever
                    // AssetTypeText held before. For example, a mapped type followed by an
                    // unmapped one still shows the first type's entry, and an entry that only ever
                    // receives unmapped types shows an empty string.
                    OnPropertyChanged(nameof(AssetType));
                }
            }
        }

        /// <summary>
        /// Starts empty and is written only by the AssetType setter here. It is not announced when
        /// it changes.
        /// </summary>
        public string AssetTypeText { get; set; } = string.Empty;

        /// <summary>
        /// 是否是充抵保证金证券
        /// </summary>
        private string _IsPTH;
        /// <summary>
        /// 是否是充抵保证金证券
        /// </summary>
        public string IsPTH
        {
            get
            {
                return _IsPTH;
            }
            set
            {
                // _IsPTH has no initializer, so it starts null, and the first assignment of any
                // string, even "", passes this check.
                if (_IsPTH != value)
                {
                    _IsPTH = value;
                    //是否是充抵保证金证券。0-否；1-是 多语言。
                    if ("0" == value)
                    {
                        // Only the exact strings "0" and "1" are translated, through
                        // ResourcesHelper with the Res_No and Res_Yes keys. Any other value, such
                        // as "Y", " 1" or "", is stored as the code but leaves IsPTHText as it
                        // was, which is empty on a fresh entry.
                        IsPTHText = ResourcesHelper.GetResource("Res_No");
                    }
                    else if ("1" == value)
                    {
                        IsPTHText = ResourcesHelper.GetResource("Res_Yes");
                    }
                    // The resource text is resolved at the moment of assignment, so IsPTHText
                    // keeps that resolved string and does not change by itself until IsPTH changes
                    // again.
                    OnPropertyChanged(nameof(IsPTH));
                }
            }
        }
        /// <summary>
        /// Display companion of IsPTH. As an auto-property, a direct assignment can make it
        /// disagree with IsPTH until IsPTH next changes.
        /// </summary>
        public string IsPTHText { get; set; } = string.Empty;

        /// <summary>
        /// 出借方-买入卖出计费金额参数
        /// </summary>
        private string _BuyAmtFeeRate;
        /// <summary>
        /// 出借方-买入卖出计费金额参数
        /// </summary>
        public string BuyAmtFeeRate
        {
            get
            {
                return _BuyAmtFeeRate;
            }
            set
            {
                // BuyAmtFeeRate and the following amount, quantity and discount parameters all
                // start null and are stored exactly as given, as strings. None of their setters
                // converts, validates or recomputes anything, so "0.5" and "abc" are kept alike.
                UpdateProperty(ref _BuyAmtFeeRate, value);
            }
        }

        /// <summary>
        /// 出借方-买券还券计费金额参数
        /// </summary>
        private string _BuyCoverAmtFeeRate;
        /// <summary>
        /// 出借方-买券还券计费金额参数
        /// </summary>
        public string BuyCoverAmtFeeRate
        {
            get
            {
                return _BuyCoverAmtFeeRate;
            }
            set
            {
                UpdateProperty(ref _BuyCoverAmtFeeRate, value);
            }
        }

        /// <summary>
        /// 出借方-卖出计费金额参数
        /// </summary>
        private string _SellAmtFeeRate;
        /// <summary>
        /// 出借方-卖出计费金额参数
        /// </summary>
        public string SellAmtFeeRate
        {
            get
            {
                return _SellAmtFeeRate;
            }
            set
            {
                UpdateProperty(ref _SellAmtFeeRate, value);
            }
        }

        /// <summary>
        /// 出借方-卖出预占计费金额参数
        /// </summary>
        private string _ShortSellAmtFeeRate;
        /// <summary>
        /// 出借方-卖出预占计费金额参数
        /// </summary>
        public string ShortSellAmtFeeRate
        {
            get
            {
                return _ShortSellAmtFeeRate;
            }
            set
            {
                // The four lender-side amount parameters are separate fields that nothing groups,
                // so a caller filling them has to set each one.
                UpdateProperty(ref _ShortSellAmtFeeRate, value);
            }
        }
        /// <summary>
        /// 借入方-买入卖出计费金额参数
        /// </summary>
        private string _MarginRatioLI;
        /// <summary>
        /// 借入方-买入卖出计费金额参数
        /// </summary>
        public string MarginRatioLI
        {
            get
            {
                return _MarginRatioLI;
            }
            set
            {
                // MarginRatioLI, MarginRatioSI, MarginRatioLM and MarginRatioSM follow the same
                // pattern: null until set and stored as text through UpdateProperty. There is no
                // cross-check against the lender-side values.
                UpdateProperty(ref _MarginRatioLI, value);
            }
        }

        /// <summary>
        /// 借入方-买券还券计费金额参数
        /// </summary>
        private string _MarginRatioSI;
        /// <summary>
        /// 借入方-买券还券计费金额参数
        /// </summary>
        public string MarginRatioSI
        {
            get
            {
                return _MarginRatioSI;
            }
            set
            {
                UpdateProperty(ref _MarginRatioSI, value);
            }
        }

        /// <summary>
        /// 借入方-卖出计费金额参数
        /// </summary>
        private string _MarginRatioLM;
        /// <summary>
        /// 借入方-卖出计费金额参数
        /// </summary>
        public string MarginRatioLM
        {
            get
            {
                return _MarginRatioLM;
            }
            set
            {
                UpdateProperty(ref _MarginRatioLM, value);
            }
        }

        /// <summary>
        /// 借入方-卖出预占计费金额参数
        /// </summary>
        private string _MarginRatioSM;
        /// <summary>
        /// 借入方-卖出预占计费金额参数
        /// </summary>
        public string MarginRatioSM
        {
            get
            {
                return _MarginRatioSM;
            }
            set
            {
                UpdateProperty(ref _MarginRatioSM, value);
            }
        }
        /// <summary>
        /// 出借方-买入卖出计费数量参数
        /// </summary>
        private string _BuyQtyFeeRate;
        /// <summary>
        /// 出借方-买入卖出计费数量参数
        /// </summary>
        public string BuyQtyFeeRate
        {
            get
            {
                return _BuyQtyFeeRate;
            }
            set
            {
                // The quantity-based parameters mirror the amount-based ones above one for one and
                // are equally unchecked strings. The two groups are independent, so setting one
                // never touches the other.
                UpdateProperty(ref _BuyQtyFeeRate, value);
            }
        }

        /// <summary>
        /// 出借方-买券还券计费数量参数
        /// </summary>
        private string _BuyCoverQtyFeeRate;
        /// <summary>
        /// 出借方-买券还券计费数量参数
        /// </summary>
        public string BuyCoverQtyFeeRate
        {
            get
            {
                return _BuyCoverQtyFeeRate;
            }
            set
            {
                UpdateProperty(ref _BuyCoverQtyFeeRate, value);
            }
        }

        /// <summary>
        /// 出借方-卖出计费数量参数
        /// </summary>
        private string _SellQtyFeeRate;
        /// <summary>
        /// 出借方-卖出计费数量参数
        /// </summary>
        public string SellQtyFeeRate
        {
            get
            {
                return _SellQtyFeeRate;
            }
            set
            {
                UpdateProperty(ref _SellQtyFeeRate, value);
            }
        }

        /// <summary>
        /// 出借方-卖出预占计费数量参数
        /// </summary>
        private string _ShortSellQtyFeeRate;
        /// <summary>
        /// 出借方-卖出预占计费数量参数
        /// </summary>
        public string ShortSellQtyFeeRate
        {
            get
            {
                return _ShortSellQtyFeeRate;
            }
            set
            {
                UpdateProperty(ref _ShortSellQtyFeeRate, value);
            }
        }
        /// <summary>
        /// 借入方-买入卖出折算标的参数
        /// </summary>
        private string _DiscountRatioLP;
        /// <summary>
        /// 借入方-买入卖出折算标的参数
        /// </summary>
        public string DiscountRatioLP
        {
            get
            {
                return _DiscountRatioLP;
            }
            set
            {
                // The four DiscountRatio values work the same way: raw strings, null until
                // assigned, with no link to Denominator or Multiplier in this class.
                UpdateProperty(ref _DiscountRatioLP, value);
            }
        }

        /// <summary>
        /// 借入方-买券还券折算标的参数
        /// </summary>
        private string _DiscountRatioSP;
        /// <summary>
        /// 借入方-买券还券折算标的参数
        /// </summary>
        public string DiscountRatioSP
        {
            get
            {
                return _DiscountRatioSP;
            }
            set
            {
                UpdateProperty(ref _DiscountRatioSP, value);
            }
        }

        /// <summary>
        /// 借入方-卖出折算标的参数
        /// </summary>
        private string _DiscountRatioLL;
        /// <summary>
        /// 借入方-卖出折算标的参数
        /// </summary>
        public string DiscountRatioLL
        {
            get
            {
                return _DiscountRatioLL;
            }
            set
            {
                UpdateProperty(ref _DiscountRatioLL, value);
            }
        }

        /// <summary>
        /// 借入方-卖出预占折算标的参数
        /// </summary>
        private string _DiscountRatioSL;
        /// <summary>
        /// 借入方-卖出预占折算标的参数
        /// </summary>
        public string DiscountRatioSL
        {
            get
            {
                return _DiscountRatioSL;
            }
            set
            {
                UpdateProperty(ref _DiscountRatioSL, value);
            }
        }
        /// <summary>
        /// 分母
        /// </summary>
        private string _Denominator;
        /// <summary>
        /// 分母
        /// </summary>
        public string Denominator
        {
            get
            {
                return _Denominator;
            }
            set
            {
                // Kept as text with no numeric check, so a zero or empty denominator is stored
                // like any other value. No division using it occurs in this class.
                UpdateProperty(ref _Denominator, value);
            }
        }
        /// <summary>
        /// 币种代码
        /// </summary>
        private string _CcyCode = string.Empty;
        /// <summary>
        /// 币种代码
        /// </summary>
        public string CcyCode
        {
            get
            {
                return _CcyCode;
            }
            set
            {
                // CcyCode and Spell are independent string properties that start empty. The option
                // whitelist row uses CurrencyCode and ShortNameSpell instead, while this row
                // carries currency and spell under these names.
                UpdateProperty(ref _CcyCode, value);
            }
        }

        /// <summary>
        /// 短名称简拼
        /// </summary>
        private string _Spell = string.Empty;
        /// <summary>
        /// 短名称简拼
        /// </summary>
        public string Spell
        {
            get
            {
                return _Spell;
            }
            set
            {
                UpdateProperty(ref _Spell, value);
            }
        }

        /// <summary>
        /// 价格变动最小单位
        /// </summary>
        private double _TickSize;
        /// <summary>
        /// 价格变动最小单位
        /// </summary>
        public double TickSize
        {
            get
            {
                return _TickSize;
            }
            set
            {
                // TickSize and RoundLotSize are doubles that default to 0 until assigned. This
                // class does not check that they are positive, or that any price or quantity is a
                // multiple of them.
                UpdateProperty(ref _TickSize, value);
            }
        }

        /// <summary>
        /// 数量变动最小单位
        /// </summary>
        private double _RoundLotSize;
        /// <summary>
        /// 数量变动最小单位
        /// </summary>
        public double RoundLotSize
        {
            get
            {
                return _RoundLotSize;
            }
            set
            {
                UpdateProperty(ref _RoundLotSize, value);
            }
        }

        /// <summary>
        /// 是否允许保证金交易
        /// </summary>
        private string _IsMarginFlag = string.Empty;
        /// <summary>
        /// 是否允许保证金交易
        /// </summary>
        public string IsMarginFlag
        {
            get
            {
                return _IsMarginFlag;
            }
            set
            {
                // Unlike IsPTH, this flag gets no translated companion text; it starts empty and
                // its value is exposed unchanged.
                UpdateProperty(ref _IsMarginFlag, value);
            }
        }

        /// <summary>
        /// 乘数
        /// </summary>
        private string _Multiplier;
        /// <summary>
        /// 乘数
        /// </summary>
        public string Multiplier
        {
            get
            {
                return _Multiplier;
            }
            set
            {
                // Multiplier, QuantityL and QuantityS are strings with no initializer, so they
                // read null, not empty, until they are filled.
                UpdateProperty(ref _Multiplier, value);
            }
        }

        /// <summary>
        /// 多头最大允许持有天数
        /// </summary>
        private string _QuantityL;
        /// <summary>
        /// 多头最大允许持有天数
        /// </summary>
        public string QuantityL
        {
            get
            {
                return _QuantityL;
            }
            set
            {
                UpdateProperty(ref _QuantityL, value);
            }
        }

        /// <summary>
        /// 空头最大允许持有天数
        /// </summary>
        private string _QuantityS;
        /// <summary>
        /// 空头最大允许持有天数
        /// </summary>
        public string QuantityS
        {
            get
            {
                return _QuantityS;
            }
            set
            {
                UpdateProperty(ref _QuantityS, value);
            }
        }

    }
}
