/*
 * Holds the shapes the OTC screens work with: plain record classes, and three view models that
 * derive from BaseViewModel. The record classes keep every value as a string, including counts,
 * prices, rates and dates, and start each one as an empty string, so code that reads them must
 * parse and handle the empty case itself. The view models route most properties through
 * UpdateProperty. Exchange, AssetType, TradeType, DealStatus and SplitStatus use hand-written
 * setters instead, which also fill a matching display text from an OTCServiceUtils map or a
 * resource lookup before raising change notification.
 */
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using System.Text.Json.Serialization;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// One contract-level record. Money figures such as Y_MARKET_VALUE, Y_PNL and DOWN_PAYMENT are
    /// text, so arithmetic on them needs a parse first. An unassigned value reads as an empty
    /// string, not as zero.
    /// </summary>
    public class OTCGetPartyInfoDataItem
    {
        public string CONTRACT_ID { get; set; } = string.Empty;
        public string PD_CLASS { get; set; } = string.Empty;
        public string PD_SUB_CLASS { get; set; } = string.Empty;
        public string CCY_CODE { get; set; } = string.Empty;
        /// <summary>
        /// Because the default is an empty string, a plain numeric parse of an unassigned
        /// Y_MARKET_VALUE fails rather than giving 0, so callers should use a try-parse or check
        /// for empty.
        /// </summary>
        public string Y_MARKET_VALUE { get; set; } = string.Empty;
        public string Y_PNL { get; set; } = string.Empty;
        public string DOWN_PAYMENT { get; set; } = string.Empty;
        public string RISK_CREDIT { get; set; } = string.Empty;
        /// <summary>
        /// IS_TRADE and IS_DEPOSIT are strings, not bools, so a check against them compares text
        /// values.
        /// </summary>
        public string IS_TRADE { get; set; } = string.Empty;
        public string IS_DEPOSIT { get; set; } = string.Empty;
        public string CONTRACT_TYPE { get; set; } = string.Empty;
    }

    /// <summary>
    /// One account-scoped row, identified by ACCT and ACCTTYPE, that carries RT_AVA_COUNT, RT_COUNT
    /// and LOCATE_COUNT as three separate text fields. Nothing in this class relates them to one
    /// another.
    /// </summary>
    public class OTCGetQuotaLocateListItem
    {
        public string ACCT { get; set; } = string.Empty;
        public string ACCTTYPE { get; set; } = string.Empty;
        public string RT_AVA_COUNT { get; set; } = string.Empty;
        public string LOAN_RATE { get; set; } = string.Empty;
        public string A_TYPE { get; set; } = string.Empty;
        public string LS { get; set; } = string.Empty;
        public string TRADE_DATE { get; set; } = string.Empty;
        public string LOCATE_COUNT { get; set; } = string.Empty;
        public string CONTRACT_ID { get; set; } = string.Empty;
        public string M_TYPE { get; set; } = string.Empty;
        public string REMARK { get; set; } = string.Empty;
        public string I_CODE { get; set; } = string.Empty;
        public string RT_COUNT { get; set; } = string.Empty;
    }

    /// <summary>
    /// Has the same ACCT, ACCTTYPE, RT_AVA_COUNT, LOAN_RATE and TRADE_DATE columns as
    /// OTCGetQuotaLocateListItem, plus VALID_FLAG. It shares no base type with that class, so
    /// converting between them means copying the fields by hand.
    /// </summary>
    public class OTCGetMaxQuotaUsItem
    {
        public string ACCT { get; set; } = string.Empty;
        public string ACCTTYPE { get; set; } = string.Empty;
        public string RT_AVA_COUNT { get; set; } = string.Empty;
        public string LOAN_RATE { get; set; } = string.Empty;
        public string TRADE_DATE { get; set; } = string.Empty;
        public string VALID_FLAG { get; set; } = string.Empty;
    }

    /// <summary>
    /// Account cash figures, long, short and fetchable amounts, held as text next to the two
    /// trade-node fields.
    /// </summary>
    public class OTCGetCashBalFastItem
    {
        public string ACCT { get; set; } = string.Empty;
        public string ACCTTYPE { get; set; } = string.Empty;
        public string TRANSABLE_LONG_AMOUNT { get; set; } = string.Empty;
        public string TRADE_NODE { get; set; } = string.Empty;
        public string BRANCH_TRADE_NODE { get; set; } = string.Empty;
        public string TRANSABLE_SHORT_AMOUNT { get; set; } = string.Empty;
        public string FETCHABLE_AMOUNT { get; set; } = string.Empty;
    }

    /// <summary>
    /// Per-instrument attributes for an account. TICK_SIZE, ROUND_LOT_SIZE, DENOMINATOR and
    /// MULTIPLIER are strings, so any rounding or lot check must parse them first.
    /// </summary>
    public class OTCGetWhiteListSwapOrdItem
    {
        public string ACCT { get; set; } = string.Empty;
        public string ACCTTYPE { get; set; } = string.Empty;
        public string INST_CODE { get; set; } = string.Empty;
        public string SHORTNAME { get; set; } = string.Empty;
        public string MARKET_TYPE { get; set; } = string.Empty;
        public string ASSET_TYPE { get; set; } = string.Empty;
        public string DENOMINATOR { get; set; } = string.Empty;
        public string CCY_CODE { get; set; } = string.Empty;
        public string SPELL { get; set; } = string.Empty;
        public string TICK_SIZE { get; set; } = string.Empty;
        public string ROUND_LOT_SIZE { get; set; } = string.Empty;
        public string BJ_TIMEZONE { get; set; } = string.Empty;
        public string MULTIPLIER { get; set; } = string.Empty;
    }

    /// <summary>
    /// Record of one instruction, with a REQ_ID, an INSTRUCT_ID, the date and time split into two
    /// fields, and a status text.
    /// </summary>
    public class OTCPutTradeQuotaInstructItem
    {
        public string REQ_ID { get; set; } = string.Empty;
        public string INSTRUCT_TIME { get; set; } = string.Empty;
        public string INSTRUCT_ID { get; set; } = string.Empty;
        public string INSTRUCT_DATE { get; set; } = string.Empty;
        public string INSTRUCT_STATUS { get; set; } = string.Empty;
    }

    /// <summary>
    /// Per-account, per-instrument row. ADDQUANTITYLIMIT and ISVALID are kept as raw text.
    /// </summary>
    public class OTCGetRiskQuotaStatusItem
    {
        public string ACCT { get; set; } = string.Empty;
        public string ACCTTYPE { get; set; } = string.Empty;
        public string APP_NO { get; set; } = string.Empty;
        public string I_CODE { get; set; } = string.Empty;
        public string I_NAME { get; set; } = string.Empty;
        public string M_TYPE { get; set; } = string.Empty;
        public string ADDQUANTITYLIMIT { get; set; } = string.Empty;
        public string ISVALID { get; set; } = string.Empty;
    }

    /// <summary>
    /// Summary row with order, deal and cancel quantities, amounts and counts, all as text.
    /// </summary>
    public class OTCGetSwapOrderSumItem
    {
        public string ACCT { get; set; } = string.Empty;
        public string ACCTTYPE { get; set; } = string.Empty;
        public string INST_CODE { get; set; } = string.Empty;
        public string MARKET_TYPE { get; set; } = string.Empty;
        public string SHORTNAME { get; set; } = string.Empty;
        public string TRADE_TYPE { get; set; } = string.Empty;
        public string ORDER_QUANTITY { get; set; } = string.Empty;
        public string ORDER_AMOUNT { get; set; } = string.Empty;
        public string ORDERCOUNT { get; set; } = string.Empty;
        public string DEAL_QUANTITY { get; set; } = string.Empty;
        public string DEAL_AMOUNT { get; set; } = string.Empty;
        public string FULL_PRICE { get; set; } = string.Empty;
        public string CLEAN_PRICE { get; set; } = string.Empty;
        public string CANCEL_QUANTITY { get; set; } = string.Empty;
        public string CANCELCOUNT { get; set; } = string.Empty;
        public string UNSPLIT_COUNT { get; set; } = string.Empty;
        public string ORDER_DATE { get; set; } = string.Empty;
        public string IS_GROUP { get; set; } = string.Empty;
        /// <summary>
        /// DATAROWS is a per-row string field here; it is kept separate from TOTAL_COUNT below.
        /// </summary>
        public string DATAROWS { get; set; } = string.Empty;
        public string ASSET_TYPE { get; set; } = string.Empty;
        public string DEAL_AVG_PRIC { get; set; } = string.Empty;
        /// <summary>
        /// TOTAL_COUNT is the only field in this file that starts as "0" rather than empty. An item
        /// whose TOTAL_COUNT is never set still holds numeric text, so a plain integer parse of it
        /// gives 0 instead of throwing.
        /// </summary>
        public string TOTAL_COUNT { get; set; } = "0";
    }

    /// <summary>
    /// Order row tied to a contract. ORDCOUNT and DEACOUNT are the exact property names, so any
    /// name-based mapping or binding must use these spellings.
    /// </summary>
    public class OTCGetContractOrderListItem
    {
        public string ACCT { get; set; } = string.Empty;
        public string ACCTTYPE { get; set; } = string.Empty;
        public string ORDER_ID { get; set; } = string.Empty;
        public string I_CODE { get; set; } = string.Empty;
        public string I_NAME { get; set; } = string.Empty;
        public string M_TYPE { get; set; } = string.Empty;
        public string A_TYPE { get; set; } = string.Empty;
        public string TRADE_TYPE { get; set; } = string.Empty;
        public string PRICE_TYPE { get; set; } = string.Empty;
        public string ORDER_STATUS { get; set; } = string.Empty;
        public string ORDCOUNT { get; set; } = string.Empty;
        public string ORDER_AMOUNT { get; set; } = string.Empty;
        public string DEACOUNT { get; set; } = string.Empty;
        public string CONTRACT_ID { get; set; } = string.Empty;
    }

    /// <summary>
    /// Split-contract row. SPLIT_PRICE, SPLIT_COUNT and SPLIT_AMOUNT are independent strings, and
    /// this class does not check that amount equals price times count.
    /// </summary>
    public class OTCGetSplitContractListItem
    {
        public string ACCT { get; set; } = string.Empty;
        public string ACCTTYPE { get; set; } = string.Empty;
        public string CONTRACT_ID { get; set; } = string.Empty;
        public string SEQ_NO { get; set; } = string.Empty;
        public string PARTY_SHORTNAME { get; set; } = string.Empty;
        public string MARKET_TYPE { get; set; } = string.Empty;
        public string ASSET_TYPE { get; set; } = string.Empty;
        public string INST_CODE { get; set; } = string.Empty;
        public string TRADE_TYPE { get; set; } = string.Empty;
        public string RT_COUNT { get; set; } = string.Empty;
        public string MAX_TRADE_COUNT { get; set; } = string.Empty;
        public string PB_FLAG { get; set; } = string.Empty;
        public string OPTION_FLAG { get; set; } = string.Empty;
        public string SPLIT_PRICE { get; set; } = string.Empty;
        public string SPLIT_COUNT { get; set; } = string.Empty;
        public string SPLIT_AMOUNT { get; set; } = string.Empty;
        public string DEPT { get; set; } = string.Empty;
        public string CHECK_FLAG { get; set; } = string.Empty;
    }

    /// <summary>
    /// Deal row under a split instruction. It carries both ORDER_ID and DEAL_ID with separate order
    /// and booking dates and times, and money values such as DEAL_FEE and RECKONING_AMT as text.
    /// </summary>
    public class OTCGetSplitDealListItem
    {
        public string ACCT { get; set; } = string.Empty;
        public string ACCTTYPE { get; set; } = string.Empty;
        public string INSTR_ID { get; set; } = string.Empty;
        public string ORDER_ID { get; set; } = string.Empty;
        public string ORDER_DATE { get; set; } = string.Empty;
        public string DEAL_ID { get; set; } = string.Empty;
        public string BOOK_DATE { get; set; } = string.Empty;
        public string BOOK_TIME { get; set; } = string.Empty;
        public string CONTRACT_ID { get; set; } = string.Empty;
        public string PARTY_SHORTNAME { get; set; } = string.Empty;
        public string MARKET_TYPE { get; set; } = string.Empty;
        public string ASSET_TYPE { get; set; } = string.Empty;
        public string INST_CODE { get; set; } = string.Empty;
        public string TRADE_TYPE { get; set; } = string.Empty;
        public string I_NAME { get; set; } = string.Empty;
        public string OCFLAG { get; set; } = string.Empty;
        public string LS { get; set; } = string.Empty;
        public string DEAL_COUNT { get; set; } = string.Empty;
        public string DEAL_PRICE { get; set; } = string.Empty;
        public string DEAL_FEE { get; set; } = string.Empty;
        public string DEAL_AMOUNT { get; set; } = string.Empty;
        public string RECKONING_AMT { get; set; } = string.Empty;
        public string CURRENCY { get; set; } = string.Empty;
        public string PB_FLAG { get; set; } = string.Empty;
        public string OPTION_FLAG { get; set; } = string.Empty;
    }

    /// <summary>
    /// Sub-contract row. DEFAULT_FLAG, COMPO_FLAG and BASKET_FLAG are text flags, not bools.
    /// </summary>
    public class OTCGetSwapallSubContractListItem
    {
        public string ACCT { get; set; } = string.Empty;
        public string ACCTTYPE { get; set; } = string.Empty;
        public string CONTRACT_ID { get; set; } = string.Empty;
        public string DEFAULT_FLAG { get; set; } = string.Empty;
        public string COMPO_FLAG { get; set; } = string.Empty;
        public string CONTRACT_CATEGORY { get; set; } = string.Empty;
        public string BASKET_FLAG { get; set; } = string.Empty;
    }

    /// <summary>
    /// Instrument-level row for an account, with CONTROL_LEVEL and TRADE_TYPE kept as raw codes.
    /// </summary>
    public class EqdBlackListFastItem
    {
        public string ACCTTYPE { get; set; } = string.Empty;
        public string ACCT { get; set; } = string.Empty;
        public string INST_CODE { get; set; } = string.Empty;
        public string INST_CODE_NAME { get; set; } = string.Empty;
        public string ASSET_TYPE { get; set; } = string.Empty;
        public string MARKET_TYPE { get; set; } = string.Empty;
        public string CONTROL_LEVEL { get; set; } = string.Empty;
        public string TRADE_TYPE { get; set; } = string.Empty;
    }

    /// <summary>
    /// Adjustment row keyed by occurrence date and time, contract and order.
    /// </summary>
    public class EqdQuotaAdjustItem
    {
        public string ACCTTYPE { get; set; } = string.Empty;
        public string ACCT { get; set; } = string.Empty;
        public string OCCUR_DATE { get; set; } = string.Empty;
        public string OCCUR_TIME { get; set; } = string.Empty;
        public string CONTRACT_ID { get; set; } = string.Empty;
        public string ORDER_ID { get; set; } = string.Empty;
        public string DEAL_COUNT { get; set; } = string.Empty;
        public string INST_CODE { get; set; } = string.Empty;
        /// <summary>
        /// This class spells the property MARKT_TYPE, while its siblings use MARKET_TYPE.
        /// Name-based mapping must match this exact spelling, or the value stays empty.
        /// </summary>
        public string MARKT_TYPE { get; set; } = string.Empty;
        public string ASSET_TYPE { get; set; } = string.Empty;
    }

    /// <summary>
    /// Order row. It uses SECURITY_CODE where the sibling classes use INST_CODE, and keeps counts,
    /// prices and the two flags as text.
    /// </summary>
    public class EqdNodelayRecallOrderItem
    {
        public string ACCTTYPE { get; set; } = string.Empty;
        public string CONTRACT_ID { get; set; } = string.Empty;
        public string MARKET_TYPE { get; set; } = string.Empty;
        public string ASSET_TYPE { get; set; } = string.Empty;
        public string SECURITY_CODE { get; set; } = string.Empty;
        public string TRADE_TYPE { get; set; } = string.Empty;
        public string ORDER_DATE { get; set; } = string.Empty;
        public string ORDER_ID { get; set; } = string.Empty;
        public string ORDER_TIME { get; set; } = string.Empty;
        public string PRICE_TYPE { get; set; } = string.Empty;
        public string ORDER_COUNT { get; set; } = string.Empty;
        public string ORDER_PRICE { get; set; } = string.Empty;
        public string DEAL_COUNT { get; set; } = string.Empty;
        public string DEAL_AMOUNT { get; set; } = string.Empty;
        public string AVG_PRICE { get; set; } = string.Empty;
        public string RECKONING_AMT { get; set; } = string.Empty;
        public string CANCEL_COUNT { get; set; } = string.Empty;
        public string FAIL_COUNT { get; set; } = string.Empty;
        public string ORDER_STATUS { get; set; } = string.Empty;
        public string TRADER { get; set; } = string.Empty;
        public string FINISH_FLAG { get; set; } = string.Empty;
        public string CONNECT_FLAG { get; set; } = string.Empty;
    }

    /// <summary>
    /// Holds a FROM_CCY and TO_CCY pair with an FX value and a TRADE_DATE, all as text.
    /// </summary>
    public class OtcWebFixratesItem
    {
        public string FROM_CCY { get; set; } = string.Empty;
        public string TO_CCY { get; set; } = string.Empty;
        public string FX { get; set; } = string.Empty;
        public string TRADE_DATE { get; set; } = string.Empty;
    }

    /// <summary>
    /// Mixes PascalCase names with one upper-case name, RT_AVA_AMOUNT. Anything that maps by name
    /// must use each spelling exactly as declared.
    /// </summary>
    public class EQDVavNationalNetItem
    {
        public string Account { get; set; } = string.Empty;
        public string AccountType { get; set; } = string.Empty;
        public string RT_AVA_AMOUNT { get; set; } = string.Empty;
        public string Currency { get; set; } = string.Empty;
    }

    /// <summary>
    /// Bindable split-instruction row. Most setters go through UpdateProperty. Exchange, AssetType,
    /// TradeType, DealStatus and SplitStatus use hand-written setters that also set a matching
    /// ...Text property, so a view can show a friendly label while the raw code stays in the base
    /// property.
    /// </summary>
    public class OTCGetSplitInstrListItemViewModel : BaseViewModel
    {
        /// <summary>
        /// These backing fields have no initializer: the value types start at 0 or false, and
        /// _OrderDate starts as null rather than the empty string the other string fields use.
        /// </summary>
        private int _DataRows;
        private int _SplitId;
        private double _SplitCount;
        private double _Multiplier;
        private string _OrderDate;
        private bool _IsShowAllocate;
        private bool _IsShowDeal;
        private bool _IsShowDelete;
        private bool _IsShowCheck;
        
        /// <summary>
        /// DataRows and SplitId are ints here, unlike the string columns of the record classes, so
        /// filling them from a record needs a parse.
        /// </summary>
        public int DataRows { get => _DataRows; set => UpdateProperty(ref _DataRows, value); }
        public int SplitId { get => _SplitId; set => UpdateProperty(ref _SplitId, value); }
        public string ContractId { get => _ContractId; set => UpdateProperty(ref _ContractId, value); }
        public string Symbol { get => _Symbol; set => UpdateProperty(ref _Symbol, value); }
        public string SymbolName { get => _SymbolName; set => UpdateProperty(ref _SymbolName, value); }
        /// <summary>
        /// Setting Exchange does the work only when the value differs. For a new value it stores
        /// the code, then sets ExchangeText to the mapped entry if the code is a key in
        /// MarketTypeToNameUIKeyMap, or else to the code itself.
        /// </summary>
        public string Exchange { get => _Exchange; set
            {
                if (_Exchange != value)
                {
                    _Exchange = value;
                    // Example: a code found in the map gives ExchangeText the mapped entry, while
                    // an unknown code such as "ZZ" falls through and ExchangeText becomes "ZZ".
                    // This means ExchangeText is never left stale after a change.
                    if (OTCServiceUtils.MarketTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        ExchangeText = OTCServiceUtils.MarketTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        ExchangeText = value;
                    }
                    // ExchangeText is a plain auto-property that raises nothing itself. Only the
                    // Exchange notification is raised, after the text has already been updated, so
                    // handlers of that event see both values in step.
                    OnPropertyChanged(nameof(Exchange));
                }
                
            } }
        /// <summary>
        /// Same pattern as Exchange, using AssetTypeToNameUIKeyMap to fill AssetTypeText. Assigning
        /// the same code again does nothing, so AssetTypeText is not recomputed.
        /// </summary>
        public string AssetType { get => _AssetType; set
            {
                if (_AssetType != value)
                {
                    _AssetType = value;
                    if (OTCServiceUtils.AssetTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        AssetTypeText = OTCServiceUtils.AssetTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        AssetTypeText = value;
                    }
                    OnPropertyChanged(nameof(AssetType));
                }
            } }
        /// <summary>
        /// Same pattern again with TradeTypeToNameUIKeyMap and TradeTypeText. An unmapped code is
        /// shown as-is.
        /// </summary>
        public string TradeType { get => _TradeType; set
            {
                if (_TradeType != value)
                {
                    _TradeType = value;
                    if (OTCServiceUtils.TradeTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        TradeTypeText = OTCServiceUtils.TradeTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        TradeTypeText = value;
                    }
                    OnPropertyChanged(nameof(TradeType));
                }
            } }
        /// <summary>
        /// The UIPrice properties start from OTCServiceUtils.DefRnfValue, set on the backing fields
        /// below, rather than from null.
        /// </summary>
        public UIPrice SplitPrice { get => _SplitPrice; set => UpdateProperty(ref _SplitPrice, value); }
        public double SplitCount { get => _SplitCount; set => UpdateProperty(ref _SplitCount, value); }
        public string UserId { get => _UserId; set => UpdateProperty(ref _UserId, value); }
        /// <summary>
        /// DealStatus maps "0" and "1" to resource strings and shows any other value raw. It sets
        /// DealStatusText before raising DealStatus, the only notification it sends.
        /// </summary>
        public string DealStatus
        {
            get => _DealStatus;
            set
            {
                if (_DealStatus != value)
                {
                    _DealStatus = value;
                    // Example: "0" gives the Res_UnfinishedOTC resource and "1" gives
                    // Res_FinishedOTC. A value such as "5" leaves DealStatusText as "5".
                    if (value == "0")
                    {
                        DealStatusText = System.ResourcesHelper.GetResource("Res_UnfinishedOTC");
                    }
                    else if (value == "1")
                    {
                        DealStatusText = System.ResourcesHelper.GetResource("Res_FinishedOTC");
                    }
                    else
                    {
                        DealStatusText = value;
                    }
                    OnPropertyChanged(nameof(DealStatus));
                }
            }
        }
        /// <summary>
        /// SplitStatus follows the same pattern with three known codes, sets SplitStatusText first,
        /// then raises only the SplitStatus notification.
        /// </summary>
        public string SplitStatus
        {
            get => _SplitStatus;
            set
            {
                if (_SplitStatus != value)
                {
                    _SplitStatus = value;
                    // Example: "0" maps to Res_NewlyBuild, "1" to Res_Allocated and "2" to
                    // Res_Filled. Anything else, such as "3" or an empty string, is copied into
                    // SplitStatusText unchanged.
                    if (value == "0")
                    {
                        SplitStatusText = System.ResourcesHelper.GetResource("Res_NewlyBuild");
                    }
                    else if (value == "1")
                    {
                        SplitStatusText = System.ResourcesHelper.GetResource("Res_Allocated");
                    }
                    else if (value == "2")
                    {
                        SplitStatusText = System.ResourcesHelper.GetResource("Res_Filled");
                    }
                    else
                    {
                        SplitStatusText = value;
                    }
                    OnPropertyChanged(nameof(SplitStatus));
                }
            }
        }
        /// <summary>
        /// SplitType and PBFlag are stored through UpdateProperty with no translation to display
        /// text.
        /// </summary>
        public string SplitType { get => _SplitType; set => UpdateProperty(ref _SplitType, value); }
        public double Multiplier { get => _Multiplier; set => UpdateProperty(ref _Multiplier, value); }
        public string PBFlag { get => _PBFlag; set => UpdateProperty(ref _PBFlag, value); }
        public UIPrice DealAmount { get => _DealAmount; set => UpdateProperty(ref _DealAmount, value); }
        public string OrderDate { get => _OrderDate; set => UpdateProperty(ref _OrderDate, value); }
        /// <summary>
        /// The four IsShow flags are independent bools and start false. Nothing in this class sets
        /// them from the status values, so whatever fills the row must set them.
        /// </summary>
        public bool IsShowAllocate { get => _IsShowAllocate; set => UpdateProperty(ref _IsShowAllocate, value); }
        public bool IsShowDeal { get => _IsShowDeal; set => UpdateProperty(ref _IsShowDeal, value); }
        public bool IsShowDelete { get => _IsShowDelete; set => UpdateProperty(ref _IsShowDelete, value); }
        public bool IsShowCheck { get => _IsShowCheck; set => UpdateProperty(ref _IsShowCheck, value); }
        /// <summary>
        /// AcctType and Acct are plain auto-properties with no change notification, unlike the
        /// properties above. Changing them after binding is not announced by these setters.
        /// </summary>
        public string AcctType { get; set; } = string.Empty;
        public string Acct { get; set; } = string.Empty;
        
        private string _ContractId = string.Empty;
        private string _Symbol = string.Empty;
        private string _SymbolName = string.Empty;
        private string _Exchange = string.Empty;
        /// <summary>
        /// The ...Text properties are declared among the backing fields but are public
        /// auto-properties. They are written only through the code setters above, though their
        /// public setters let other code overwrite them.
        /// </summary>
        public string ExchangeText { get; set; } = string.Empty;
        private string _AssetType = string.Empty;
        public string AssetTypeText { get; set; } = string.Empty;
        private string _TradeType = string.Empty;
        public string TradeTypeText { get; set; } = string.Empty;
        /// <summary>
        /// Both UIPrice backing fields in this class start from the shared
        /// OTCServiceUtils.DefRnfValue.
        /// </summary>
        private UIPrice _SplitPrice = OTCServiceUtils.DefRnfValue;
        private string _UserId = string.Empty;
        private string _DealStatus = string.Empty;
        public string DealStatusText { get; set; } = string.Empty;
        private string _SplitStatus = string.Empty;
        public string SplitStatusText { get; set; } = string.Empty;
        private string _SplitType = string.Empty;
        private string _PBFlag = string.Empty;
        private UIPrice _DealAmount = OTCServiceUtils.DefRnfValue;
    }

    /// <summary>
    /// Bindable order row in which every property goes through UpdateProperty. Unlike the split
    /// view model, Exchange, AssetType, TradeType and OrderStatus hold raw codes with no paired
    /// display text.
    /// </summary>
    public class OTCGetSwapOrderItemViewModel : BaseViewModel
    {
        private int _OrderId;
        private int _OrderCount;
        private int _TotalDealCount;
        
        public string ContractId { get => _ContractId; set => UpdateProperty(ref _ContractId, value); }
        public string Exchange { get => _Exchange; set => UpdateProperty(ref _Exchange, value); }
        public string AssetType { get => _AssetType; set => UpdateProperty(ref _AssetType, value); }
        public string Symbol { get => _Symbol; set => UpdateProperty(ref _Symbol, value); }
        public string TradeType { get => _TradeType; set => UpdateProperty(ref _TradeType, value); }
        public string OrderDate { get => _OrderDate; set => UpdateProperty(ref _OrderDate, value); }
        /// <summary>
        /// OrderId, OrderCount and TotalDealCount are ints, while DealPercent is a string, so the
        /// percentage is stored already formatted rather than computed from the two counts here.
        /// </summary>
        public int OrderId { get => _OrderId; set => UpdateProperty(ref _OrderId, value); }
        public string OrderTime { get => _OrderTime; set => UpdateProperty(ref _OrderTime, value); }
        public string PriceType { get => _PriceType; set => UpdateProperty(ref _PriceType, value); }
        public int OrderCount { get => _OrderCount; set => UpdateProperty(ref _OrderCount, value); }
        /// <summary>
        /// OrderPrice, CleanPrice, FullPrice and DealAmount share the OTCServiceUtils.DefRnfValue
        /// starting value set on their backing fields.
        /// </summary>
        public UIPrice OrderPrice { get => _OrderPrice; set => UpdateProperty(ref _OrderPrice, value); }
        public int TotalDealCount { get => _TotalDealCount; set => UpdateProperty(ref _TotalDealCount, value); }
        public string DealPercent { get => _DealPercent; set => UpdateProperty(ref _DealPercent, value); }
        public UIPrice CleanPrice { get => _CleanPrice; set => UpdateProperty(ref _CleanPrice, value); }
        public UIPrice FullPrice { get => _FullPrice; set => UpdateProperty(ref _FullPrice, value); }
        public string SymbolShortName { get => _SymbolShortName; set => UpdateProperty(ref _SymbolShortName, value); }
        public string Operator { get => _Operator; set => UpdateProperty(ref _Operator, value); }
        public string OrderStatus { get => _OrderStatus; set => UpdateProperty(ref _OrderStatus, value); }
        public string CurrencyCode { get => _CurrencyCode; set => UpdateProperty(ref _CurrencyCode, value); }
        public string Remark { get => _Remark; set => UpdateProperty(ref _Remark, value); }
        /// <summary>
        /// ErrorInfo and Remark start empty and are bindable like the rest.
        /// </summary>
        public string ErrorInfo { get => _ErrorInfo; set => UpdateProperty(ref _ErrorInfo, value); }
        public UIPrice DealAmount { get => _DealAmount; set => UpdateProperty(ref _DealAmount, value); }
        
        private string _ContractId = string.Empty;
        private string _Exchange = string.Empty;
        private string _AssetType = string.Empty;
        private string _Symbol = string.Empty;
        private string _TradeType = string.Empty;
        private string _OrderDate = string.Empty;
        private string _OrderTime = string.Empty;
        private string _PriceType = string.Empty;
        private UIPrice _OrderPrice = OTCServiceUtils.DefRnfValue;
        private string _DealPercent = string.Empty;
        private UIPrice _CleanPrice = OTCServiceUtils.DefRnfValue;
        private UIPrice _FullPrice = OTCServiceUtils.DefRnfValue;
        private string _SymbolShortName = string.Empty;
        private string _Operator = string.Empty;
        private string _OrderStatus = string.Empty;
        private string _CurrencyCode = string.Empty;
        private string _Remark = string.Empty;
        private string _ErrorInfo = string.Empty;
        private UIPrice _DealAmount = OTCServiceUtils.DefRnfValue;
    }


    /// <summary>
    /// Bindable quota summary row. Exchange uses the same mapped-text setter as the split view
    /// model, while AssetType and the other fields are stored raw through UpdateProperty.
    /// </summary>
    public class OTCGetQuotaSummaryListItemViewModel : BaseViewModel
    {
        private int _AvailableCount;
        
        /// <summary>
        /// AcctType and Acct are plain auto-properties here too, so changing them raises no
        /// notification.
        /// </summary>
        public string AcctType { get; set; } = string.Empty;
        public string Acct { get; set; } = string.Empty;
        public string AssetType { get => _AssetType; set => UpdateProperty(ref _AssetType, value); }
        public string Symbol { get => _Symbol; set => UpdateProperty(ref _Symbol, value); }
        public UIPrice LoanRate { get => _LoanRate; set => UpdateProperty(ref _LoanRate, value); }
        /// <summary>
        /// Fills ExchangeText from MarketTypeToNameUIKeyMap, or with the code itself when the code
        /// is not a key, then raises only the Exchange notification.
        /// </summary>
        public string Exchange { get => _Exchange; set
            {
                if (_Exchange != value)
                {
                    _Exchange = value;
                    if (OTCServiceUtils.MarketTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        ExchangeText = OTCServiceUtils.MarketTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        ExchangeText = value;
                    }
                    OnPropertyChanged(nameof(Exchange));
                }
            } }
        /// <summary>
        /// AvailableCount is an int, while the record classes carry counts such as RT_AVA_COUNT as
        /// strings, so filling it from one needs a parse.
        /// </summary>
        public int AvailableCount { get => _AvailableCount; set => UpdateProperty(ref _AvailableCount, value); }
        /// <summary>
        /// Written only as a side effect of the Exchange setter; it raises no change event of its
        /// own.
        /// </summary>
        public string ExchangeText { get; set; } = string.Empty;
        public string SymbolShortName { get => _SymbolShortName; set => UpdateProperty(ref _SymbolShortName, value); }
        public string ShortNameSpell { get => _ShortNameSpell; set => UpdateProperty(ref _ShortNameSpell, value); }
        public string TradeDate { get => _TradeDate; set => UpdateProperty(ref _TradeDate, value); }
        
        private string _AssetType = string.Empty;
        private string _Symbol = string.Empty;
        /// <summary>
        /// LoanRate starts from OTCServiceUtils.DefRnfValue rather than null, like the other
        /// UIPrice fields in this file.
        /// </summary>
        private UIPrice _LoanRate = OTCServiceUtils.DefRnfValue;
        private string _Exchange = string.Empty;
        private string _SymbolShortName = string.Empty;
        private string _ShortNameSpell = string.Empty;
        private string _TradeDate = string.Empty;
    }
}
