/*
 * Holds the text keys for the application's settings as public static readonly strings, one field
 * per setting, with blank lines separating feature groups. Nothing here reads or writes a value; a
 * caller takes a field to get the exact key text, so the string and not the field name is what any
 * keyed lookup sees. Keys follow several conventions: dotted paths starting with "WPF.GUI.",
 * dotted paths starting with "GUI." or another word, and underscore-joined names. A prefix or
 * suffix search therefore only collects a family when it uses that family's exact separator and
 * spelling. The fields do not depend on one another, so their initialization order does not
 * matter.
 */
namespace WCATSWPF.Const;

/// <summary>
/// Every member is a static readonly string, so nothing needs an instance; the class is not
/// declared static, so it can still be constructed, giving an object with no instance state.
/// Because the fields are readonly rather than const, other assemblies read the text at run time
/// instead of copying it in when they are compiled, so a changed key reaches them without
/// rebuilding them. For the same reason these fields cannot be used as switch case labels,
/// attribute arguments or optional parameter defaults. If values have already been saved under a
/// key, changing its text means the old value is no longer found through that key.
/// </summary>
public class SettingConst
{
    /// <summary>
    /// The key "WPF.GUI.CommodityLoadingMode" also begins with "WPF.GUI.CommodityLoad", so a prefix
    /// search without a trailing dot finds this key plus the eleven commodity check keys below,
    /// twelve in all; with the dot, "WPF.GUI.CommodityLoad." finds only the eleven.
    /// </summary>
    public static readonly string GUI_CommodityLoadingMode = "WPF.GUI.CommodityLoadingMode";
    /// <summary>
    /// Font and theme keys sit directly under "WPF.GUI."; the field names end in Index, but nothing
    /// in this class fixes the type or range of the value stored under them.
    /// </summary>
    public static readonly string GUI_Font_Index = "WPF.GUI.Font.Index";
    public static readonly string GUI_Theme_Index = "WPF.GUI.Theme.Index";

    /// <summary>
    /// Each layout family gets three keys, ending LeftSideVisible, RightSideVisible and
    /// BottomSideVisible. With six families (Future, TradeFuture, Option, TradeOption, Stock,
    /// TradeStock), the prefix "WPF.GUI.Layout." matches 6 × 3 = 18 keys, and no other key starts
    /// that way.
    /// </summary>
    public static readonly string GUI_Layout_Future_LeftSideVisible = "WPF.GUI.Layout.Future.LeftSideVisible";
    public static readonly string GUI_Layout_Future_RightSideVisible = "WPF.GUI.Layout.Future.RightSideVisible";
    public static readonly string GUI_Layout_Future_BottomSideVisible = "WPF.GUI.Layout.Future.BottomSideVisible";

    /// <summary>
    /// A prefix for one family must include the whole family segment: "WPF.GUI.Layout.Future." does
    /// not match these TradeFuture keys because their third segment is "TradeFuture". The same
    /// holds for Option against TradeOption and Stock against TradeStock. The two declarations
    /// split over two lines below still each hold a single string literal.
    /// </summary>
    public static readonly string GUI_Layout_TradeFuture_LeftSideVisible = "WPF.GUI.Layout.TradeFuture.LeftSideVisible";
    public static readonly string GUI_Layout_TradeFuture_RightSideVisible =
        "WPF.GUI.Layout.TradeFuture.RightSideVisible";
    public static readonly string GUI_Layout_TradeFuture_BottomSideVisible =
        "WPF.GUI.Layout.TradeFuture.BottomSideVisible";

    /// <summary>
    /// The Option keys mirror the Future trio and differ only in the family segment, so code that
    /// builds a layout key from a family name and a side name gets the same text as these fields
    /// only if it spells both parts exactly as they appear here.
    /// </summary>
    public static readonly string GUI_Layout_Option_LeftSideVisible = "WPF.GUI.Layout.Option.LeftSideVisible";
    public static readonly string GUI_Layout_Option_RightSideVisible = "WPF.GUI.Layout.Option.RightSideVisible";
    public static readonly string GUI_Layout_Option_BottomSideVisible = "WPF.GUI.Layout.Option.BottomSideVisible";

    public static readonly string GUI_Layout_TradeOption_LeftSideVisible = "WPF.GUI.Layout.TradeOption.LeftSideVisible";
    public static readonly string GUI_Layout_TradeOption_RightSideVisible = "WPF.GUI.Layout.TradeOption.RightSideVisible";
    public static readonly string GUI_Layout_TradeOption_BottomSideVisible = "WPF.GUI.Layout.TradeOption.BottomSideVisible";

    public static readonly string GUI_Layout_Stock_LeftSideVisible = "WPF.GUI.Layout.Stock.LeftSideVisible";
    public static readonly string GUI_Layout_Stock_RightSideVisible = "WPF.GUI.Layout.Stock.RightSideVisible";
    public static readonly string GUI_Layout_Stock_BottomSideVisible = "WPF.GUI.Layout.Stock.BottomSideVisible";
    
    public static readonly string GUI_Layout_TradeStock_LeftSideVisible = "WPF.GUI.Layout.TradeStock.LeftSideVisible";
    public static readonly string GUI_Layout_TradeStock_RightSideVisible = "WPF.GUI.Layout.TradeStock.RightSideVisible";
    public static readonly string GUI_Layout_TradeStock_BottomSideVisible = "WPF.GUI.Layout.TradeStock.BottomSideVisible";

    /// <summary>
    /// The eleven check keys use the segment "CommodityLoad" even though their field names say
    /// CommodityLoading, so searches must use the key text. Each key ends in ".Check", and only the
    /// market segment between the two tells one key from another, so a new market needs a segment
    /// that is not already used here.
    /// </summary>
    public static readonly string GUI_CommodityLoadingIsBondChk = "WPF.GUI.CommodityLoad.Bond.Check";
    public static readonly string GUI_CommodityLoadingIsOverseaFutureChk = "WPF.GUI.CommodityLoad.OverseaFuture.Check";
    public static readonly string GUI_CommodityLoadingIsHKStockChk = "WPF.GUI.CommodityLoad.HKStock.Check";
    public static readonly string GUI_CommodityLoadingIsUSStockChk = "WPF.GUI.CommodityLoad.USStock.Check";
    public static readonly string GUI_CommodityLoadingIsOverseaOptionChk = "WPF.GUI.CommodityLoad.OverseaOption.Check";
    public static readonly string GUI_CommodityLoadingIsNicheMarketChk = "WPF.GUI.CommodityLoad.NicheMarket.Check";
    public static readonly string GUI_CommodityLoadingIsJapanKoreaChk = "WPF.GUI.CommodityLoad.JapanKorea.Check";
    public static readonly string GUI_CommodityLoadingIsSoutheastAsiaChk = "WPF.GUI.CommodityLoad.SoutheastAsia.Check";
    public static readonly string GUI_CommodityLoadingIsAustraliaChk = "WPF.GUI.CommodityLoad.Australia.Check";
    public static readonly string GUI_CommodityLoadingIsEuropeChk = "WPF.GUI.CommodityLoad.Europe.Check";
    public static readonly string GUI_CommodityLoadingIsNicheOtherChk = "WPF.GUI.CommodityLoad.NicheOther.Check";

    /// <summary>
    /// From here the AutoTask keys drop dots and the WPF part, and each key's text equals its field
    /// name. The prefix "AutoTask_Export_" matches eight keys: the three here, the two DBFOutputAll
    /// keys and the CSV, DBF and CSVInstruction ParamUseReg keys. It does not match the
    /// InstructionExport or DBFExport keys, because their second part differs.
    /// </summary>
    public static readonly string AutoTask_Export_EnableStatus = "AutoTask_Export_EnableStatus";
    public static readonly string AutoTask_Export_IntervalMin = "AutoTask_Export_IntervalMin";
    public static readonly string AutoTask_Export_Directory = "AutoTask_Export_Directory";

    /// <summary>
    /// InstructionExport repeats the enable, interval and directory trio of the Export keys under
    /// its own second part, so the two tasks use different key texts even though their suffixes are
    /// identical.
    /// </summary>
    public static readonly string AutoTask_InstructionExport_EnableStatus = "AutoTask_InstructionExport_EnableStatus";
    public static readonly string AutoTask_InstructionExport_IntervalMin = "AutoTask_InstructionExport_IntervalMin";
    public static readonly string AutoTask_InstructionExport_Directory = "AutoTask_InstructionExport_Directory";

    public static readonly string AutoTask_Export_DBFOutputAllCreditFundFieldStatus = "AutoTask_Export_DBFOutputAllCreditFundFieldStatus";
    public static readonly string AutoTask_Export_DBFOutputAllEqdFundFieldStatus = "AutoTask_Export_DBFOutputAllEqdFundFieldStatus";

    public static readonly string AutoTask_DBFExport_EnableStatus = "AutoTask_DBFExport_EnableStatus";
    /// <summary>
    /// The key text ends in "IntervalMill", not in the field name's IntervalMillisecond. Any value
    /// stored through this field sits under the shorter text, so renaming the field changes only
    /// source references, while editing the string moves the key.
    /// </summary>
    public static readonly string AutoTask_DBFExport_IntervalMillisecond = "AutoTask_DBFExport_IntervalMill";
    public static readonly string AutoTask_DBFExport_Directory =  "AutoTask_DBFExport_Directory";


    /// <summary>
    /// The key is spelled "Expot" as written and has no AutoTask prefix, so no AutoTask prefix
    /// search reaches it, even though it is declared among those keys.
    /// </summary>
    public static readonly string EQD_IsSupportExpotAvaAmount = "EQD_IsSupportExpotAvaAmount";

    /// <summary>
    /// The prefix "AutoTask_Export_CSV" matches both the CSVParamUseReg and the
    /// CSVInstructionParamUseReg keys, so code that tells them apart has to compare the full text.
    /// </summary>
    public static readonly string AutoTask_Export_CSVParamUseReg = "AutoTask_Export_CSVParamUseReg";
    public static readonly string AutoTask_Export_DBFParamUseReg = "AutoTask_Export_DBFParamUseReg";
    public static readonly string AutoTask_Export_CSVInstructionParamUseReg = "AutoTask_Export_CSVInstructionParamUseReg";

    /// <summary>
    /// From here on most GUI keys begin with "GUI." and lack the "WPF." part used above. A search
    /// for "GUI." therefore misses the 32 keys that start with "WPF.GUI.", and a search for "WPF."
    /// finds exactly those 32.
    /// </summary>
    public static readonly string GUI_Algo_AccountGroup_Check = "GUI.Algo.AccountGroup.Check";
    public static readonly string GUI_Algo_SourceFileNameGroup_Check = "GUI.Algo.SourceFileNameGroup.Check";
    /// <summary>
    /// The two column keys end without ".Check", unlike the two grouping keys above, so a suffix
    /// search for ".Check" among the "GUI.Algo." keys returns two of the four.
    /// </summary>
    public static readonly string GUI_Algo_ShowLimitPriceColumn = "GUI.Algo.ShowLimitPriceColumn";
    public static readonly string GUI_Algo_ShowExchangeColumn = "GUI.Algo.ShowExchangeColumn";

    /// <summary>
    /// The prefix "GUI.GridTrade." matches four keys: this one and the three GridTrade export keys
    /// declared further down.
    /// </summary>
    public static readonly string GUI_GridTrade_AccountGroup_Check = "GUI.GridTrade.AccountGroup.Check";

    /// <summary>
    /// "GUI.Portfolio." matches this key and the Portfolio account-group key, which is declared
    /// apart from it further down.
    /// </summary>
    public static readonly string GUI_Portfolio_ProdNameGroup_Check = "GUI.Portfolio.ProdNameGroup.Check";
    
    /// <summary>
    /// TradePanelTabTradeSide starts with "Trade", so the prefix "GUI.Trade" without a dot also
    /// picks up this key, the ChooseASubAccount key and the two TradeUpdateDBFChange keys, four in
    /// all; "GUI.Trade." with the dot matches only the ChooseASubAccount key.
    /// </summary>
    public static readonly string GUI_TradePanelTabTradeSide_Check = "GUI.TradePanelTabTradeSide.Check";
    public static readonly string GUI_ConfirmBeforeTrade_Check = "GUI.ConfirmBeforeTrade.Check";
    public static readonly string GUI_ConfirmBeforeOrderCancel_Check = "GUI.ConfirmBeforeOrderCancel.Check";
    /// <summary>
    /// The three BidAskShowItemCount keys differ only in their second segment (Stock, FJJJ,
    /// Option), so a suffix search for ".BidAskShowItemCount" collects exactly these three.
    /// </summary>
    public static readonly string GUI_Stock_BidAskShowItemCount = "GUI.Stock.BidAskShowItemCount";
    public static readonly string GUI_FJJJ_BidAskShowItemCount = "GUI.FJJJ.BidAskShowItemCount";
    public static readonly string GUI_Option_BidAskShowItemCount = "GUI.Option.BidAskShowItemCount";

    public static readonly string GUI_Trade_ChooseASubAccountWhenPlacingAnOrder_Check = "GUI.Trade.ChooseASubAccountWhenPlacingAnOrder.Check"; //长短账户下单时选择子账户(只用于下单面板)
    /// <summary>
    /// The prefix "GUI.Strategy." matches these three keys only; the strategy tree-view key near
    /// the end is spelled "GUI.Stratety." as written, so it is not included.
    /// </summary>
    public static readonly string GUI_Strategy_MultiVarietyArbitrageSecondaryConfirm_Check = "GUI.Strategy.MultiVarietyArbitrageSecondaryConfirm.Check"; //多品种套利二次确认(只用于多品种套利策略界面)
    public static readonly string GUI_Strategy_DisplayAlgorithmParametersInMultipleColumns_Check = "GUI.Strategy.DisplayAlgorithmParametersInMultipleColumns.Check"; //算法参数多列显示(只用于多品种套利策略界面)
    public static readonly string GUI_Strategy_DisplayTheMarketUpdateTime_Check = "GUI.Strategy.DisplayTheMarketUpdateTime.Check"; //显示行情更新时间(只用于多品种套利策略界面)

    /// <summary>
    /// The BackHandTrade keys are split by side only in part. The prefix "BackHandTrade.Sell."
    /// finds four of the six sell-side fields (Check, TradeSide, PriceType, PriceTick), because
    /// UpPercent and DownPercentForSell live under "BackHandTrade.Price.". Code that gathers one
    /// side's settings must add those price keys by name.
    /// </summary>
    public static readonly string BackHandTrade_Sell_Check = "BackHandTrade.Sell.Check";
    public static readonly string BackHandTrade_Price_UpPercent = "BackHandTrade.Price.UpPercent";
    public static readonly string BackHandTrade_Price_DownPercentForSell = "BackHandTrade.Price.DownPercentForSell";
    public static readonly string BackHandTrade_Sell_TradeSide = "BackHandTrade.Sell.TradeSide";
    public static readonly string BackHandTrade_Sell_PriceType = "BackHandTrade.Sell.PriceType";
    public static readonly string BackHandTrade_Sell_PriceTick = "BackHandTrade.Sell.PriceTick";
    /// <summary>
    /// The buy side mirrors the sell side: "BackHandTrade.Buy." finds four keys, while DownPercent
    /// and UpPercentForBuy sit under "BackHandTrade.Price.". That prefix therefore holds four keys,
    /// drawn from both sides' field groups.
    /// </summary>
    public static readonly string BackHandTrade_Buy_Check = "BackHandTrade.Buy.Check";
    public static readonly string BackHandTrade_Price_DownPercent = "BackHandTrade.Price.DownPercent";
    public static readonly string BackHandTrade_Price_UpPercentForBuy = "BackHandTrade.Price.UpPercentForBuy";
    public static readonly string BackHandTrade_Buy_TradeSide = "BackHandTrade.Buy.TradeSide";
    public static readonly string BackHandTrade_Buy_PriceType = "BackHandTrade.Buy.PriceType";
    public static readonly string BackHandTrade_Buy_PriceTick = "BackHandTrade.Buy.PriceTick";

    /// <summary>
    /// This key sits under "PythonBackTest.", while the back-test interpreter key further down
    /// starts with "BackTest.Python.", so the two share no prefix.
    /// </summary>
    public static readonly string PythonBackTest_HQDownloadPrompt = "PythonBackTest.HQDownloadPrompt";

    /// <summary>
    /// UserConfirmOrder sits directly under "DataService.", and the 21 keys after it add
    /// ".RIndex.". So "DataService." finds 22 keys and "DataService.RIndex." finds 21. The
    /// UserConfirmOrder and RIndex MustUserConfirmOrder keys have different texts.
    /// </summary>
    public static readonly string DataService_UserConfirmOrder = "DataService.UserConfirmOrder";
    public static readonly string DataService_RIndex_FailOrderCount = "DataService.RIndex.FailOrderCount";
    public static readonly string DataService_RIndex_RejectOrderCount = "DataService.RIndex.RejectOrderCount";
    public static readonly string DataService_RIndex_FailCancelCount = "DataService.RIndex.FailCancelCount";
    public static readonly string DataService_RIndex_OrderCountPerTimeUnit = "DataService.RIndex.OrderCountPerTimeUnit";
    public static readonly string DataService_RIndex_MustUserConfirmOrder = "DataService.RIndex.MustUserConfirmOrder";
    public static readonly string DataService_RIndex_SameCancelCount = "DataService.RIndex.SameCancelCount";
    public static readonly string DataService_RIndex_TimeUnitMilliseconds = "DataService.RIndex.TimeUnitMilliseconds";
    public static readonly string DataService_RIndex_StrategyCountPerTimeUnit = "DataService.RIndex.StrategyCountPerTimeUnit";
    public static readonly string DataService_RIndex_FailStrategyCount = "DataService.RIndex.FailStrategyCount";
    /// <summary>
    /// Each percent key has a BaseCount partner whose text is the same plus "BaseCount". A prefix
    /// search on "DataService.RIndex.FailOrderPercent" therefore returns both keys, and the Reject
    /// pair behaves the same way, so use a whole-key comparison to get just one.
    /// </summary>
    public static readonly string DataService_RIndex_FailOrderPercent = "DataService.RIndex.FailOrderPercent";
    public static readonly string DataService_RIndex_FailOrderPercentBaseCount = "DataService.RIndex.FailOrderPercentBaseCount";
    public static readonly string DataService_RIndex_FailOrderContinueCount = "DataService.RIndex.FailOrderContinueCount";
    public static readonly string DataService_RIndex_RejectOrderPercent = "DataService.RIndex.RejectOrderPercent";
    public static readonly string DataService_RIndex_RejectOrderPercentBaseCount = "DataService.RIndex.RejectOrderPercentBaseCount";
    public static readonly string DataService_RIndex_OrderRCEnable = "DataService.RIndex.OrderRCEnable";
    public static readonly string DataService_RIndex_OrderEnable = "DataService.RIndex.OrderEnable";
    public static readonly string DataService_RIndex_StrategyEnable = "DataService.RIndex.StrategyEnable";
    /// <summary>
    /// The key text is spelled "StraetgyRCEnable", unlike the field name. Lookups through the field
    /// get that text, and any search written by hand must use it too.
    /// </summary>
    public static readonly string DataService_RIndex_StrategyRCEnable = "DataService.RIndex.StraetgyRCEnable";
    /// <summary>
    /// The ClientTrade block below has a key with the same last part; the two differ only in their
    /// first segment, so editing one leaves the other untouched.
    /// </summary>
    public static readonly string DataService_RIndex_OptionOrderCodeCountPerTimeUnit = "DataService.RIndex.OptionOrderCodeCountPerTimeUnit";
    /// <summary>
    /// The SH and SZ keys differ only in their final segment. The ClientTrade block has its own
    /// SH/SZ pair, so "ExchangeForbidden" appears in four keys under two prefixes.
    /// </summary>
    public static readonly string DataService_RIndex_ExchangeForbidden_SH = "DataService.RIndex.ExchangeForbidden.SH";
    public static readonly string DataService_RIndex_ExchangeForbidden_SZ = "DataService.RIndex.ExchangeForbidden.SZ";

    /// <summary>
    /// "Strategy." with the dot matches only this key, not the "StrategyOpenClose." keys, because
    /// the dot must follow "Strategy" directly.
    /// </summary>
    public static readonly string Strategy_HelpPrompt = "Strategy.HelpPrompt";

    /// <summary>
    /// These keys follow the "GUI.&lt;screen&gt;.AccountGroup.Check" shape, which Algo, GridTrade,
    /// Universal and PairTrading3 also use, so a suffix search for ".AccountGroup.Check" matches
    /// those six. The VolTo and VolT02 keys end in "LongAccountGroup.Check" or
    /// "ShortAccountGroup.Check", and the missing dot before AccountGroup keeps them out.
    /// </summary>
    public static readonly string GUI_Portfolio_AccountGroup_Check = "GUI.Portfolio.AccountGroup.Check";
    public static readonly string GUI_SPMR_AccountGroup_Check = "GUI.SPMR.AccountGroup.Check";

    /// <summary>
    /// There are twelve keys under "StrategyOpenClose.CloseParam.". The numbered ones come as
    /// time/rate pairs sharing a digit: ProfitTime1 with ProfitRate1, ProfitTime2 with ProfitRate2,
    /// and LossTime1 with LossRate1. A further numbered step would need both a Time and a Rate
    /// field.
    /// </summary>
    public static readonly string StrategyOpenClose_CloseParam_ProfitTime1 = "StrategyOpenClose.CloseParam.ProfitTime1";
    public static readonly string StrategyOpenClose_CloseParam_ProfitRate1 = "StrategyOpenClose.CloseParam.ProfitRate1";
    public static readonly string StrategyOpenClose_CloseParam_ProfitTime2 = "StrategyOpenClose.CloseParam.ProfitTime2";
    public static readonly string StrategyOpenClose_CloseParam_ProfitRate2 = "StrategyOpenClose.CloseParam.ProfitRate2";
    public static readonly string StrategyOpenClose_CloseParam_LossTime1 = "StrategyOpenClose.CloseParam.LossTime1";
    public static readonly string StrategyOpenClose_CloseParam_LossRate1 = "StrategyOpenClose.CloseParam.LossRate1";
    public static readonly string StrategyOpenClose_CloseParam_CloseTime = "StrategyOpenClose.CloseParam.CloseTime";
    public static readonly string StrategyOpenClose_CloseParam_CloseProfitRate = "StrategyOpenClose.CloseParam.CloseProfitRate";
    public static readonly string StrategyOpenClose_CloseParam_CloseLossRate = "StrategyOpenClose.CloseParam.CloseLossRate";
    public static readonly string StrategyOpenClose_CloseParam_StrategyType = "StrategyOpenClose.CloseParam.StrategyType";
    public static readonly string StrategyOpenClose_CloseParam_StrategyParam = "StrategyOpenClose.CloseParam.StrategyParam";
    public static readonly string StrategyOpenClose_CloseParam_LoadDefaultCheck = "StrategyOpenClose.CloseParam.LoadDefaultCheck";

    /// <summary>
    /// "StratetyConditionTrade." is spelled as written in both field names and keys. There are ten
    /// keys, five per side, and the sell keys repeat the buy suffixes, so only the Buy or Sell
    /// segment separates the two sides.
    /// </summary>
    public static readonly string StratetyConditionTrade_Buy_Symbol = "StratetyConditionTrade.Buy.Symbol";
    public static readonly string StratetyConditionTrade_Buy_UpLimitPrice = "StratetyConditionTrade.Buy.UpLimitPrice";
    public static readonly string StratetyConditionTrade_Buy_UpLimitPricePercent = "StratetyConditionTrade.Buy.UpLimitPricePercent";
    public static readonly string StratetyConditionTrade_Buy_DownLimitPrice = "StratetyConditionTrade.Buy.DownLimitPrice";
    public static readonly string StratetyConditionTrade_Buy_DownLimitPricePercent = "StratetyConditionTrade.Buy.DownLimitPricePercent";
    public static readonly string StratetyConditionTrade_Sell_Symbol = "StratetyConditionTrade.Sell.Symbol";
    public static readonly string StratetyConditionTrade_Sell_UpLimitPrice = "StratetyConditionTrade.Sell.UpLimitPrice";
    public static readonly string StratetyConditionTrade_Sell_UpLimitPricePercent = "StratetyConditionTrade.Sell.UpLimitPricePercent";
    public static readonly string StratetyConditionTrade_Sell_DownLimitPrice = "StratetyConditionTrade.Sell.DownLimitPrice";
    public static readonly string StratetyConditionTrade_Sell_DownLimitPricePercent = "StratetyConditionTrade.Sell.DownLimitPricePercent";

    /// <summary>
    /// Twelve keys begin with "GUI.Universal.". The MultiSelect prompted key uses underscores
    /// instead, so a prefix search on "GUI.Universal." misses it, and code must name that key
    /// separately.
    /// </summary>
    public static readonly string GUI_Universal_AccountGroup_Check = "GUI.Universal.AccountGroup.Check";
    public static readonly string GUI_Universal_SourceGroupGroup_Check = "GUI.Universal.SourceGroupGroup.Check";
    public static readonly string GUI_Universal_SourceID_Check = "GUI.Universal.SourceID.Check";
    public static readonly string GUI_Universal_HideNoneFill_Check = "GUI.Universal.HideNoneFill.Check";
    public static readonly string GUI_Universal_MultiSelect_Prompted = "GUI_Universal_MultiSelect_Prompted";
    public static readonly string GUI_Universal_HideStrategyType_Check = "GUI.Universal.HideStrategyType.Check";
    /// <summary>
    /// The AutoCSVExport trio under Universal has Enable, Time and Dir keys. The GridTrade export
    /// group further down has three similar keys under other names, so the two sets share no key
    /// text.
    /// </summary>
    public static readonly string GUI_Universal_AutoCSVExportEnable = "GUI.Universal.AutoCSVExportEnable";
    public static readonly string GUI_Universal_AutoCSVExportTime = "GUI.Universal.AutoCSVExportTime";
    public static readonly string GUI_Universal_AutoCSVExportDir = "GUI.Universal.AutoCSVExportDir";

    public static readonly string GUI_Universal_ShowInstructionInputBox = "GUI.Universal.ShowInstructionInputBox";
    public static readonly string GUI_Universal_InstructionTargetType = "GUI.Universal.InstructionTargetType";
    public static readonly string GUI_Universal_InstructionNeedConfirm = "GUI.Universal.InstructionNeedConfirm";

    public static readonly string GUI_Universal_FoldingBasket_Check = "GUI.Universal.FoldingBasket.Check";

    /// <summary>
    /// From here, each of 19 screen names gets an Enable key and a Dir key, shaped
    /// "GUI.&lt;name&gt;.AutoExportDTradePnlCsvEnable" and
    /// "GUI.&lt;name&gt;.AutoExportDTradePnlCsvDir". The TTrade pair further down has the same
    /// shape, making 20 pairs, so a suffix search on "AutoExportDTradePnlCsvEnable" returns 20
    /// keys.
    /// </summary>
    public static readonly string GUI_GYT0_AutoExportDTradePnlCsvEnable = "GUI.GYT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_GYT0_AutoExportDTradePnlCsvDir = "GUI.GYT0.AutoExportDTradePnlCsvDir";

    /// <summary>
    /// The dot matters here: "GUI.TLT0." matches only this pair, while "GUI.TLT0" without it also
    /// matches the two TLT0ZY keys.
    /// </summary>
    public static readonly string GUI_TLT0_AutoExportDTradePnlCsvEnable = "GUI.TLT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_TLT0_AutoExportDTradePnlCsvDir = "GUI.TLT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_TLT0ZY_AutoExportDTradePnlCsvEnable = "GUI.TLT0ZY.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_TLT0ZY_AutoExportDTradePnlCsvDir = "GUI.TLT0ZY.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_HJT0_AutoExportDTradePnlCsvEnable = "GUI.HJT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_HJT0_AutoExportDTradePnlCsvDir = "GUI.HJT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_HXT0_AutoExportDTradePnlCsvEnable = "GUI.HXT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_HXT0_AutoExportDTradePnlCsvDir = "GUI.HXT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_YLT0_AutoExportDTradePnlCsvEnable = "GUI.YLT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_YLT0_AutoExportDTradePnlCsvDir = "GUI.YLT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_ZCETFT0_AutoExportDTradePnlCsvEnable = "GUI.ZCETFT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_ZCETFT0_AutoExportDTradePnlCsvDir = "GUI.ZCETFT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_ZCT0_AutoExportDTradePnlCsvEnable = "GUI.ZCT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_ZCT0_AutoExportDTradePnlCsvDir = "GUI.ZCT0.AutoExportDTradePnlCsvDir";

    /// <summary>
    /// Shared starts overlap here: "GUI.KF" matches KFT0, KFPlusT0, KFGYT0 and KFGYPlusT0, eight
    /// keys in four pairs, while "GUI.KFT0." matches only this pair.
    /// </summary>
    public static readonly string GUI_KFT0_AutoExportDTradePnlCsvEnable = "GUI.KFT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_KFT0_AutoExportDTradePnlCsvDir = "GUI.KFT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_QNDT0_AutoExportDTradePnlCsvEnable = "GUI.QNDT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_QNDT0_AutoExportDTradePnlCsvDir = "GUI.QNDT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_XTT0_AutoExportDTradePnlCsvEnable = "GUI.XTT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_XTT0_AutoExportDTradePnlCsvDir = "GUI.XTT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_FTT0_AutoExportDTradePnlCsvEnable = "GUI.FTT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_FTT0_AutoExportDTradePnlCsvDir = "GUI.FTT0.AutoExportDTradePnlCsvDir";

    /// <summary>
    /// HXSTableT0 and HXT0 both begin with "GUI.HX", so that start matches four keys; "GUI.HXT0."
    /// with the dot keeps to the HXT0 pair.
    /// </summary>
    public static readonly string GUI_HXSTableT0_AutoExportDTradePnlCsvEnable = "GUI.HXSTableT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_HXSTableT0_AutoExportDTradePnlCsvDir = "GUI.HXSTableT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_KFPlusT0_AutoExportDTradePnlCsvEnable = "GUI.KFPlusT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_KFPlusT0_AutoExportDTradePnlCsvDir = "GUI.KFPlusT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_XHT0_AutoExportDTradePnlCsvEnable = "GUI.XHT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_XHT0_AutoExportDTradePnlCsvDir = "GUI.XHT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_JGT0_AutoExportDTradePnlCsvEnable = "GUI.JGT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_JGT0_AutoExportDTradePnlCsvDir = "GUI.JGT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_KFGYT0_AutoExportDTradePnlCsvEnable = "GUI.KFGYT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_KFGYT0_AutoExportDTradePnlCsvDir = "GUI.KFGYT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_KFGYPlusT0_AutoExportDTradePnlCsvEnable = "GUI.KFGYPlusT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_KFGYPlusT0_AutoExportDTradePnlCsvDir = "GUI.KFGYPlusT0.AutoExportDTradePnlCsvDir";

    public static readonly string GUI_SYWT0_AutoExportDTradePnlCsvEnable = "GUI.SYWT0.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_SYWT0_AutoExportDTradePnlCsvDir = "GUI.SYWT0.AutoExportDTradePnlCsvDir";

    /// <summary>
    /// Four keys end in ".PromptCheck": this one and the ETFCrossMarket, UnusualDeviceLogin and
    /// CYMERELLogin keys. The ClientAlert key further down ends in "_NoPromptCheck", joined with
    /// underscores, so it is not among them.
    /// </summary>
    public static readonly string GUI_AccountUnlogined_PromptCheck = "GUI.AccountUnlogined.PromptCheck";

    public static readonly string GUI_ETFCrossMarket_PromptCheck = "GUI.ETFCrossMarket.PromptCheck";

    public static readonly string GUI_UnusualDeviceLogin_PromptCheck = "GUI.UnusualDeviceLogin.PromptCheck";

    /// <summary>
    /// The ToPriceOrder, ToAmountOrder, ToTargetProfit, ToTargetLoss and ToTimeOrder groups all
    /// start with "GUI.To", which matches 6 + 1 + 2 + 2 + 2 = 13 keys. Isolating one group needs
    /// its full segment and a trailing dot.
    /// </summary>
    public static readonly string GUI_ToPriceOrder_UpOverCheck = "GUI.ToPriceOrder.UpOverCheck";
    public static readonly string GUI_ToPriceOrder_DownOverCheck = "GUI.ToPriceOrder.DownOverCheck";
    public static readonly string GUI_ToPriceOrder_RiseTrendCheck = "GUI.ToPriceOrder.RiseTrendCheck";
    public static readonly string GUI_ToPriceOrder_FallTrendCheck = "GUI.ToPriceOrder.FallTrendCheck";
    public static readonly string GUI_ToPriceOrder_FallDownCheck = "GUI.ToPriceOrder.FallDownCheck";
    public static readonly string GUI_ToPriceOrder_BounceBackCheck = "GUI.ToPriceOrder.BounceBackCheck";

    public static readonly string GUI_ToAmountOrder_EstimatedTotalAmountExceededCheck = "GUI.ToAmountOrder.EstimatedTotalAmountExceededCheck";

    public static readonly string GUI_ToTargetProfit_RiseCheck = "GUI.ToTargetProfit.RiseCheck";
    public static readonly string GUI_ToTargetProfit_HighStopCheck = "GUI.ToTargetProfit.HighStopCheck";

    public static readonly string GUI_ToTargetLoss_DropCheck = "GUI.ToTargetLoss.DropCheck";
    public static readonly string GUI_ToTargetLoss_HighPointCheck = "GUI.ToTargetLoss.HighPointCheck";

    public static readonly string GUI_ToTimeOrder_GYQDCheck = "GUI.ToTimeOrder.GYQDCheck";
    public static readonly string GUI_ToTimeOrder_DSWTCheck = "GUI.ToTimeOrder.DSWTCheck";

    /// <summary>
    /// This key uses underscores and no dots, unlike the prompt keys around it, so it can only be
    /// matched by its full text.
    /// </summary>
    public static readonly string GUI_ClientAlert_NoPromptCheck = "GUI_ClientAlert_NoPromptCheck";

    /// <summary>
    /// The CSV scan key also sits under the "TradeUpdateDBFChange" segment, so only the last
    /// segment separates the DBF and CSV prompts.
    /// </summary>
    public static readonly string GUI_TradeUpdateDBFChange_DBFScanPrompt = "GUI.TradeUpdateDBFChange.DBFScanPrompt";
    public static readonly string GUI_TradeUpdateDBFChange_CSVScanPrompt = "GUI.TradeUpdateDBFChange.CSVScanPrompt";

    /// <summary>
    /// There are four Begin/End pairs, numbered 1 to 4. For window n the keys are
    /// "RatioOfFuturesPoints.BeginTime" + n and "RatioOfFuturesPoints.EndTime" + n, so n = 3 gives
    /// BeginTime3 and EndTime3. A fifth window would need two new fields.
    /// </summary>
    public static readonly string RatioOfFuturesPoints_BeginTime1 = "RatioOfFuturesPoints.BeginTime1";
    public static readonly string RatioOfFuturesPoints_EndTime1 = "RatioOfFuturesPoints.EndTime1";
    public static readonly string RatioOfFuturesPoints_BeginTime2 = "RatioOfFuturesPoints.BeginTime2";
    public static readonly string RatioOfFuturesPoints_EndTime2 = "RatioOfFuturesPoints.EndTime2";
    public static readonly string RatioOfFuturesPoints_BeginTime3 = "RatioOfFuturesPoints.BeginTime3";
    public static readonly string RatioOfFuturesPoints_EndTime3 = "RatioOfFuturesPoints.EndTime3";
    public static readonly string RatioOfFuturesPoints_BeginTime4 = "RatioOfFuturesPoints.BeginTime4";
    public static readonly string RatioOfFuturesPoints_EndTime4 = "RatioOfFuturesPoints.EndTime4";

    /// <summary>
    /// The two interpreter keys both end in ".Python.Interpreter" and differ only in their first
    /// segment, so back tests and client strategies use different key texts.
    /// </summary>
    public static readonly string BackTest_Python_Interpreter = "BackTest.Python.Interpreter";
    public static readonly string ClientStrategy_Python_Interpreter = "ClientStrategy.Python.Interpreter";

    public static readonly string GUI_Asset_PieVisible = "GUI.Asset.PieVisible";

    /// <summary>
    /// Keys starting with "Trade." number 13: the four limit keys here, the eight confirm and
    /// reject keys, and the WarnCount key. The three underscore keys below (DefaultFillPrice,
    /// IsSupportStockAcct, IsEnableOTCWhiteList) start with "Trade_", so "Trade." does not match
    /// them.
    /// </summary>
    public static readonly string Trade_AmountLimit_EnableStatus = "Trade.AmountLimit.EnableStatus";
    public static readonly string Trade_AmountLimit_Amount = "Trade.AmountLimit.Amount";
    public static readonly string Trade_QuantityLimit_EnableStatus = "Trade.QuantityLimit.EnableStatus";
    public static readonly string Trade_QuantityLimit_Quantity = "Trade.QuantityLimit.Quantity";
    public static readonly string Trade_DefaultFillPrice = "Trade_DefaultFillPrice";
    public static readonly string Trade_IsSupportStockAcct = "Trade_IsSupportStockAcct";
    public static readonly string Trade_IsEnableOTCWhiteList = "Trade_IsEnableOTCWhiteList";

    /// <summary>
    /// The amount enable key uses the segment "ConfirmMaxAmtBeforeTrade", while its amount key uses
    /// "ConfirmMaxAmountBeforeTrade". So "Trade.ConfirmMaxAmountBeforeTrade." finds only the amount
    /// key, and "Trade.ConfirmMaxAmtBeforeTrade." finds only the enable key.
    /// </summary>
    public static readonly string Trade_ConfirmMaxQuantityBeforeTrade_EnableStatus = "Trade.ConfirmMaxQuantityBeforeTrade.EnableStatus";
    public static readonly string Trade_ConfirmMaxAmountBeforeTrade_EnableStatus = "Trade.ConfirmMaxAmtBeforeTrade.EnableStatus";
    public static readonly string Trade_ConfirmMaxQuantityBeforeTrade_Quantity = "Trade.ConfirmMaxQuantityBeforeTrade.Quantity";
    public static readonly string Trade_ConfirmMaxAmountBeforeTrade_Amount = "Trade.ConfirmMaxAmountBeforeTrade.Amount";
    /// <summary>
    /// The reject keys repeat that split between "RejectMaxAmtBeforeTrade" and
    /// "RejectMaxAmountBeforeTrade", while both quantity keys share the
    /// "RejectMaxQuantityBeforeTrade." segment.
    /// </summary>
    public static readonly string Trade_RejectMaxQuantityBeforeTrade_EnableStatus = "Trade.RejectMaxQuantityBeforeTrade.EnableStatus";
    public static readonly string Trade_RejectMaxAmountBeforeTrade_EnableStatus = "Trade.RejectMaxAmtBeforeTrade.EnableStatus";
    public static readonly string Trade_RejectMaxQuantityBeforeTrade_Quantity = "Trade.RejectMaxQuantityBeforeTrade.Quantity";
    public static readonly string Trade_RejectMaxAmountBeforeTrade_Amount = "Trade.RejectMaxAmountBeforeTrade.Amount";

    public static readonly string Trade_WarnCount_Percent = "Trade.WarnCount.Percent";

    /// <summary>
    /// Three keys sit under "GUI.ArbitrategyPortfolioStrategy.", spelled as written. ShowTime.Check
    /// also appears in the BasketDerivativeStrategy key further down, under its own prefix.
    /// </summary>
    public static readonly string GUI_ArbitrategyPortfolioStrategy_NameGroup_Check = "GUI.ArbitrategyPortfolioStrategy.NameGroup.Check";
    public static readonly string GUI_ArbitrategyPortfolioStrategy_ShowTime_Check = "GUI.ArbitrategyPortfolioStrategy.ShowTime.Check";
    public static readonly string GUI_ArbitrategyPortfolioStrategy_PlayVoice_Check = "GUI.ArbitrategyPortfolioStrategy.PlayVoice.Check";

    /// <summary>
    /// Fifteen keys start with "strtegy.ZTBGM.", spelled as written. MON1 to MON3 each have a MIN
    /// and a MAX rate key, six in all, and nine DEF_ keys follow.
    /// </summary>
    public static readonly string ZTBGM_KEY_MON1_MIN_RATE = "strtegy.ZTBGM.MON1_MIN_RATE";
    public static readonly string ZTBGM_KEY_MON1_MAX_RATE = "strtegy.ZTBGM.MON1_MAX_RATE";
    public static readonly string ZTBGM_KEY_MON2_MIN_RATE = "strtegy.ZTBGM.MON2_MIN_RATE";
    public static readonly string ZTBGM_KEY_MON2_MAX_RATE = "strtegy.ZTBGM.MON2_MAX_RATE";
    public static readonly string ZTBGM_KEY_MON3_MIN_RATE = "strtegy.ZTBGM.MON3_MIN_RATE";
    public static readonly string ZTBGM_KEY_MON3_MAX_RATE = "strtegy.ZTBGM.MON3_MAX_RATE";
    public static readonly string ZTBGM_KEY_DEF_MON_RATE = "strtegy.ZTBGM.DEF_MON_RATE";
    public static readonly string ZTBGM_KEY_DEF_ACCTTYPE = "strtegy.ZTBGM.DEF_ACCTTYPE";
    public static readonly string ZTBGM_KEY_DEF_ACCT = "strtegy.ZTBGM.DEF_ACCT";
    public static readonly string ZTBGM_KEY_DEF_AMOUNT = "strtegy.ZTBGM.DEF_AMOUNT";
    public static readonly string ZTBGM_KEY_DEF_ORDER_ACC_QTY = "strtegy.ZTBGM.DEF_ORDER_ACC_QTY";
    public static readonly string ZTBGM_KEY_DEF_VALID_MINS = "strtegy.ZTBGM.DEF_VALID_MINS";
    public static readonly string ZTBGM_KEY_DEF_NOTIFY_RATIO = "strtegy.ZTBGM.DEF_NOTIFY_RATIO";
    public static readonly string ZTBGM_KEY_DEF_CANCEL_RATIO = "strtegy.ZTBGM.DEF_CANCEL_RATIO";
    public static readonly string ZTBGM_KEY_DEF_FEATURE_NUM = "strtegy.ZTBGM.DEF_FEATURE_NUM";

    /// <summary>
    /// The next three ZTBGM keys use two more prefixes: "ZTBGM.KEY.DEF." for MatchFillVol and
    /// MinSingleMath, and "ZTBGM.KEY_DEF." with an underscore for the start-instance confirm key. A
    /// search for "ZTBGM" anywhere in the text finds 18 keys, while "strtegy.ZTBGM." finds 15.
    /// </summary>
    public static readonly string ZTBGM_KEY_DEF_MatchFillVol = "ZTBGM.KEY.DEF.MatchFillVol";
    public static readonly string ZTBGM_KEY_DEF_MinSingleMath = "ZTBGM.KEY.DEF.MinSingleMath";
    public static readonly string ZTBGM_KEY_DEF_STARTINSTANCE_CONFIRM = "ZTBGM.KEY_DEF.STARTINSTANCE.CONFIRM";

    public static readonly string GUI_FrozenOrderUpdate = "GUI.FrozenOrderUpdate";
    public static readonly string BusyLog_Output_Disable = "BusyLog.Output.Disable";
    public static readonly string Display_Acct_Details = "Display.Acct.Details";
    public static readonly string Closed_Log_Scroll = "Closed.Log.Scroll";
    public static readonly string Display_Transactions_Proportion = "Display.Transactions.Proportion";
    public static readonly string Display_Acct_Remark = "Display.Acct.Remark";
    public static readonly string Not_Show_Order_Info = "Not.Show.Order.Info";

    /// <summary>
    /// The ClientTrade.RIndex block holds 30 keys: four Option keys, three each for Future, Credit,
    /// Stock and EQD, ten shared counters and flags, and two SH/SZ pairs. Every product group has
    /// RCEnable, OrderCountPerTimeUnit and TimeUnitMilliseconds keys, and only Option adds
    /// OrderCodeCountPerTimeUnit.
    /// </summary>
    public static readonly string ClientTrade_RIndex_OptionRCEnable = "ClientTrade.RIndex.OptionRCEnable";
    public static readonly string ClientTrade_RIndex_OptionOrderCountPerTimeUnit = "ClientTrade.RIndex.OptionOrderCountPerTimeUnit";
    public static readonly string ClientTrade_RIndex_OptionTimeUnitMilliseconds = "ClientTrade.RIndex.OptionTimeUnitMilliseconds";
    public static readonly string ClientTrade_RIndex_OptionOrderCodeCountPerTimeUnit  = "ClientTrade.RIndex.OptionOrderCodeCountPerTimeUnit";

    public static readonly string ClientTrade_RIndex_FutureRCEnable = "ClientTrade.RIndex.FutureRCEnable";
    public static readonly string ClientTrade_RIndex_FutureOrderCountPerTimeUnit = "ClientTrade.RIndex.FutureOrderCountPerTimeUnit";
    public static readonly string ClientTrade_RIndex_FutureTimeUnitMilliseconds = "ClientTrade.RIndex.FutureTimeUnitMilliseconds";

    public static readonly string ClientTrade_RIndex_CreditRCEnable = "ClientTrade.RIndex.CreditRCEnable";
    public static readonly string ClientTrade_RIndex_CreditOrderCountPerTimeUnit = "ClientTrade.RIndex.CreditOrderCountPerTimeUnit";
    public static readonly string ClientTrade_RIndex_CreditTimeUnitMilliseconds = "ClientTrade.RIndex.CreditTimeUnitMilliseconds";

    public static readonly string ClientTrade_RIndex_StockRCEnable = "ClientTrade.RIndex.StockRCEnable";
    public static readonly string ClientTrade_RIndex_StockOrderCountPerTimeUnit = "ClientTrade.RIndex.StockOrderCountPerTimeUnit";
    public static readonly string ClientTrade_RIndex_StockTimeUnitMilliseconds = "ClientTrade.RIndex.StockTimeUnitMilliseconds";

    public static readonly string ClientTrade_RIndex_EQDRCEnable = "ClientTrade.RIndex.EQDRCEnable";
    public static readonly string ClientTrade_RIndex_EQDOrderCountPerTimeUnit = "ClientTrade.RIndex.EQDOrderCountPerTimeUnit";
    public static readonly string ClientTrade_RIndex_EQDTimeUnitMilliseconds = "ClientTrade.RIndex.EQDTimeUnitMilliseconds";

    /// <summary>
    /// RejectOrderCounts and FailCancelCounts end in "s" here, while the DataService keys end in
    /// "Count". The two blocks share no key text, so each has its own entries.
    /// </summary>
    public static readonly string ClientTrade_RIndex_FailOrderCount = "ClientTrade.RIndex.FailOrderCount";
    public static readonly string ClientTrade_RIndex_RejectOrderCounts = "ClientTrade.RIndex.RejectOrderCounts";
    public static readonly string ClientTrade_RIndex_FailCancelCounts = "ClientTrade.RIndex.FailCancelCounts";
    public static readonly string ClientTrade_RIndex_SameCancelCount = "ClientTrade.RIndex.SameCancelCount";
    public static readonly string ClientTrade_RIndex_FailOrderPercent = "ClientTrade.RIndex.FailOrderPercent";
    public static readonly string ClientTrade_RIndex_FailOrderPercentBaseCount = "ClientTrade.RIndex.FailOrderPercentBaseCount";
    public static readonly string ClientTrade_RIndex_FailOrderContinueCount = "ClientTrade.RIndex.FailOrderContinueCount";
    public static readonly string ClientTrade_RIndex_RejectOrderPercent = "ClientTrade.RIndex.RejectOrderPercent";
    public static readonly string ClientTrade_RIndex_RejectOrderPercentBaseCount = "ClientTrade.RIndex.RejectOrderPercentBaseCount";
    public static readonly string ClientTrade_RIndex_OrderEnable = "ClientTrade.RIndex.OrderEnable";

    /// <summary>
    /// ExchangeForbidden and ExchangeOrderCountPerTimeUnit each come as an SH key and an SZ key
    /// that differ only in the last segment; another exchange would need both fields added.
    /// </summary>
    public static readonly string ClientTrade_RIndex_ExchangeForbidden_SH = "ClientTrade.RIndex.ExchangeForbidden.SH";
    public static readonly string ClientTrade_RIndex_ExchangeForbidden_SZ = "ClientTrade.RIndex.ExchangeForbidden.SZ";

    public static readonly string ClientTrade_RIndex_ExchangeOrderCountPerTimeUnit_SH = "ClientTrade.RIndex.ExchangeOrderCountPerTimeUnit.SH";
    public static readonly string ClientTrade_RIndex_ExchangeOrderCountPerTimeUnit_SZ = "ClientTrade.RIndex.ExchangeOrderCountPerTimeUnit.SZ";

    /// <summary>
    /// Thirty-six keys start with "GUI.ETF.". The SZ redemption limit and the sector interval keys
    /// start with "ETF." without "GUI.", so a "GUI.ETF." search misses those two.
    /// </summary>
    public static readonly string GUI_ETF_MonitorColumnsHide = "GUI.ETF.MonitorColumnsHide";
    public static readonly string GUI_ETF_MonitorDock = "GUI.ETF.MonitorDock";
    public static readonly string GUI_ETF_NotBuyOnDownStop = "GUI.ETF.NotBuyOnDownStop";
    public static readonly string GUI_ETF_NotSellOnUpStop = "GUI.ETF.NotSellOnUpStop";
    public static readonly string GUI_ETF_CalcPnlUseFee = "GUI.ETF.CalcPnlUseFee";
    public static readonly string GUI_ETF_DegreeOfConfidence = "GUI.ETF.DegreeOfConfidence";
    public static readonly string GUI_ETF_DiscountPriceTypeETF = "GUI.ETF.DiscountPriceTypeETF";
    public static readonly string GUI_ETF_DiscountPriceTypeStock = "GUI.ETF.DiscountPriceTypeStock";
    public static readonly string GUI_ETF_PremiumPriceTypeETF = "GUI.ETF.PremiumPriceTypeETF";
    public static readonly string GUI_ETF_PremiumPriceTypeStock = "GUI.ETF.PremiumPriceTypeStock";
    public static readonly string GUI_ETF_AutoPlaceETFPurchase = "GUI.ETF.AutoPlaceETFPurchase";
    public static readonly string GUI_ETF_AutoPlaceETFRedeem = "GUI.ETF.AutoPlaceETFRedeem";
    public static readonly string GUI_ETF_PlaceUpStopStocks = "GUI.ETF.PlaceUpStopStocks";
    public static readonly string GUI_ETF_STStockCashReplace = "GUI.ETF.STStockCashReplace";
    public static readonly string GUI_ETF_SubRealMD = "GUI.ETF.SubRealMD";
    public static readonly string GUI_ETF_DisableKeyboardSprites = "GUI.ETF.DisableKeyboardSprites";
    /// <summary>
    /// The key "GUI.ETF.FloatPNLChk" lacks the "Show" in the field name, and the next key,
    /// "GUI.ETF.CheckFloatPNL", is a separate entry; look each one up by its own text.
    /// </summary>
    public static readonly string GUI_ETF_ShowFloatPNLChk = "GUI.ETF.FloatPNLChk";
    public static readonly string GUI_ETF_CheckFloatPNL = "GUI.ETF.CheckFloatPNL";
    /// <summary>
    /// The key is spelled "LgnoreNotFilled", the same as the field name.
    /// </summary>
    public static readonly string GUI_ETF_LgnoreNotFilled = "GUI.ETF.LgnoreNotFilled";
    public static readonly string GUI_ETF_SHCreationRedemptionLimitUseCJL = "GUI.ETF.SHCreationRedemptionLimitUseCJL";
    public static readonly string GUI_ETF_SZBuyInConfirm = "GUI.ETF.SZBuyInConfirm";
    public static readonly string ETF_SZ_RedemptionLimit = "ETF.SZ.RedemptionLimit";
    public static readonly string ETF_IntervalBetweenBuyingOrSellingSectors = "ETF.IntervalBetweenBuyingOrSellingSectors";
    public static readonly string GUI_ETF_IsSetMaxSingleVol = "GUI.ETF.IsSetMaxSingleVol";
    public static readonly string GUI_ETF_MaxSingleVol = "GUI.ETF.MaxSingleVol";
    public static readonly string GUI_ETF_MaxSplitOrderCnt = "GUI.ETF.MaxSplitOrderCnt";
    public static readonly string GUI_ETF_SendContinueIfPartFilled = "GUI.ETF.SendContinueIfPartFilled";
    /// <summary>
    /// This key drops "Is" from the field name ("GUI.ETF.SetPriceLimitPercent"), while the
    /// IsSetMaxSingleVol, IsBuyEvaluateRate and IsSetPriceOffsetValue keys keep it. Searches must
    /// follow each key's actual text.
    /// </summary>
    public static readonly string GUI_ETF_IsSetPriceLimitPercent = "GUI.ETF.SetPriceLimitPercent";
    public static readonly string GUI_ETF_PriceLimitPercent = "GUI.ETF.PriceLimitPercent";
    public static readonly string GUI_ETF_PriceLimitTickSize = "GUI.ETF.PriceLimitTickSize";
    public static readonly string GUI_ETF_IsBuyEvaluateRate = "GUI.ETF.IsBuyEvaluateRate";
    public static readonly string GUI_ETF_BuyEvaluateRate = "GUI.ETF.BuyEvaluateRate";
    public static readonly string GUI_ETF_AddDynamicCashDiffToPNL = "GUI.ETF.AddDynamicCashDiffToPNL";
    public static readonly string GUI_ETF_IsSetPriceOffsetValue = "GUI.ETF.IsSetPriceOffsetValue";
    /// <summary>
    /// The four tick keys cross Discount/Premium with ETF/Stock, matching the four PriceType keys
    /// above, so each combination has one tick key and one price-type key.
    /// </summary>
    public static readonly string GUI_ETF_DiscountETFTicks = "GUI.ETF.DiscountETFTicks";
    public static readonly string GUI_ETF_DiscountStockTicks = "GUI.ETF.DiscountStockTicks";
    public static readonly string GUI_ETF_PremiumETFTicks = "GUI.ETF.PremiumETFTicks";
    public static readonly string GUI_ETF_PremiumStockTicks = "GUI.ETF.PremiumStockTicks";

    /// <summary>
    /// The three Log keys end in "Statis" and differ only in the word before it.
    /// </summary>
    public static readonly string Log_OrderStatis = "Log.OrderStatis";
    public static readonly string Log_StrategyStatis = "Log.StrategyStatis";
    public static readonly string Log_DummyStatis = "Log.DummyStatis";

    /// <summary>
    /// Nine keys start with "Other.": the seven here, the IOLimit key and the RegistrationDisable
    /// key, whose field name starts with Trade_ rather than Other_.
    /// </summary>
    public static readonly string Other_ClientStrategy_UseMDBus = "Other.ClientStrategy.UseMDBus";
    public static readonly string Other_ManagerInstruction_AutoConfirm = "Other.ManagerInstruction.AutoConfirm";
    public static readonly string Other_ManagerInstruction_BlackWhiteList = "Other.ManagerInstruction.BlackWhiteList";
    public static readonly string Other_Algo_CustomizedParams = "Other.Algo.CustomizedParams";
    public static readonly string Other_EQD_UserIdNotFetchContract = "Other.EQD.UserIdNotFetchContract";
    /// <summary>
    /// The key ends in "OFDMAMarketOrder", without the trailing "t" the field name has.
    /// </summary>
    public static readonly string Other_EQD_OFDMAMarketOrdert = "Other.EQD.OFDMAMarketOrder";
    public static readonly string Other_Credit_CompactQryInterval  = "Other.Credit.CompactQryInterval";

    /// <summary>
    /// These keys start with "ManagerInstruction." and have no "Other." in front, so they do not
    /// overlap the Other.ManagerInstruction keys above, although both groups have black-list and
    /// white-list keys.
    /// </summary>
    public static readonly string ManagerInstruction_UseBlackList = "ManagerInstruction.UseBlackList";
    public static readonly string ManagerInstruction_UseWhiteList = "ManagerInstruction.UseWhiteList";
    public static readonly string ManagerInstruction_PlaySound = "ManagerInstruction.PlaySound";

    public static readonly string Other_ClientStrategy_IOLimit = "Other.ClientStrategy.IOLimit";

    public static readonly string GUI_BasketDerivativeStrategy_ShowTime_Check = "GUI.BasketDerivativeStrategy.ShowTime.Check";

    public static readonly string T0TS_Pin = "T0TS.Pin";

    public static readonly string GUI_CYMERELLogin_PromptCheck = "GUI.CYMERELLogin.PromptCheck";
    public static readonly string GUI_TransactionsStatisticsDaily_AutoUpdate = "GUI.TransactionsStatisticsDaily.AutoUpdate";

    /// <summary>
    /// These keys use underscores, and some are prefixes of others. "GUI_ClientTrade_UseLongAcct"
    /// begins five keys (itself and the CSV, Ex, AndLongAcctType and AndLongAcctTypeCSV keys), so
    /// StartsWith on it returns five; only an exact comparison selects one.
    /// </summary>
    public static readonly string GUI_ClientTrade_UseLongAcct = "GUI_ClientTrade_UseLongAcct"; // 高级下单使用长账户体系查询
    /// <summary>
    /// This key joins "_CSV" with an underscore, while the AndLongAcctType CSV key appends "CSV"
    /// directly, so the two CSV keys do not share one joining rule.
    /// </summary>
    public static readonly string GUI_ClientTrade_UseLongAcctCSV = "GUI_ClientTrade_UseLongAcct_CSV"; // 高级下单使用长账户体系查询 /高级下单交易状态csv文件的数据来源路径，长拷贝地址
    public static readonly string GUI_ClientTrade_UseLongAcctEx = "GUI_ClientTrade_UseLongAcctEx"; // 高级下单使用长账户体系查询 /高级下单委托状态配置信息
    public static readonly string GUI_ClientTrade_UseLongAcctAndLongAcctType = "GUI_ClientTrade_UseLongAcctAndLongAcctType"; // 高级下单使用长账户体系查询并且 主账户类型为长账户
    public static readonly string GUI_ClientTrade_UseLongAcctAndLongAcctTypeCSV = "GUI_ClientTrade_UseLongAcctAndLongAcctTypeCSV"; // 高级下单使用长账户体系查询并且 主账户类型为长账户/高级下单交易状态csv文件的数据来源路径，启用后主账户列自动选择长账户，长拷贝地址
    /// <summary>
    /// "GUI_ClientTrade_UseNewOrderUpdateFile" likewise begins three keys. The CSV field name is
    /// shortened to "Fil", but its key spells "File_CSV".
    /// </summary>
    public static readonly string GUI_ClientTrade_UseNewOrderUpdateFile = "GUI_ClientTrade_UseNewOrderUpdateFile"; // 高级下单使用委托回报文件
    public static readonly string GUI_ClientTrade_UseNewOrderUpdateFilCSV = "GUI_ClientTrade_UseNewOrderUpdateFile_CSV"; // 高级下单使用委托回报文件/高级下单委托状态csv文件的数据来源路径，启用后可以查询独立的委托状态以及部分成交的数量，优先级大于长拷贝地址
    public static readonly string GUI_ClientTrade_UseNewOrderUpdateFileEx = "GUI_ClientTrade_UseNewOrderUpdateFileEx"; // 高级下单使用委托回报文件 /高级下单委托状态配置信息

    /// <summary>
    /// "GUI.VolT" matches four keys: these two VolTo keys and the two VolT02 keys further down.
    /// "GUI.VolTo." with the dot matches only these two.
    /// </summary>
    public static readonly string GUI_VolTo_LongAccountGroup_Check = "GUI.VolTo.LongAccountGroup.Check"; // 买方账户Checked
    public static readonly string GUI_VolTo_ShortAccountGroup_Check = "GUI.VolTo.ShortAccountGroup.Check"; // 卖方账户Checked


    /// <summary>
    /// TTrade completes the 20 AutoExportDTradePnlCsv pairs; it is declared apart from the others
    /// but has the same Enable/Dir shape.
    /// </summary>
    public static readonly string GUI_TTrade_AutoExportDTradePnlCsvEnable = "GUI.TTrade.AutoExportDTradePnlCsvEnable";
    public static readonly string GUI_TTrade_AutoExportDTradePnlCsvDir = "GUI.TTrade.AutoExportDTradePnlCsvDir";

    /// <summary>
    /// The GXPairs pair uses "AutoExportGXPair3PnlCsv" in place of "AutoExportDTradePnlCsv", so a
    /// search for the DTrade suffix does not reach it.
    /// </summary>
    public static readonly string GUI_GXPairs_AutoExportGXPair3PnlCsvEnable = "GUI.GXPairs.AutoExportGXPair3PnlCsvEnable";
    public static readonly string GUI_GXPairs_AutoExportGXPair3PnlCsvDir = "GUI.GXPairs.AutoExportGXPair3PnlCsvDir";

    /// <summary>
    /// GridTrade has a third export key, AutoExportTime, which lacks the "PnlCsv" part; all three
    /// share "GUI.GridTrade." with the account-group key declared earlier.
    /// </summary>
    public static readonly string GUI_GridTrade_AutoExportGridTradePnlCsvEnable = "GUI.GridTrade.AutoExportGridTradePnlCsvEnable";
    public static readonly string GUI_GridTrade_AutoExportGridTradePnlCsvDir = "GUI.GridTrade.AutoExportGridTradePnlCsvDir";
    public static readonly string GUI_GridTrade_AutoExportTime = "GUI.GridTrade.AutoExportTime";

    /// <summary>
    /// "TradeLogin." is its own first segment, so "Trade." with the dot does not match it.
    /// </summary>
    public static readonly string TradeLogin_NotNeedVerifyESAccts = "TradeLogin.NotNeedVerifyESAccts";

    public static readonly string GUI_OrderUpdatePlaySound = "GUI.OrderUpdatePlaySound";
    /// <summary>
    /// The key "GUI.VoiceBroadcastStatus" leaves out the "Is" and "Complete" in the field name;
    /// lookups see only the key text.
    /// </summary>
    public static readonly string GUI_IsVoiceBroadcastCompleteStatus = "GUI.VoiceBroadcastStatus";
    public static readonly string GUI_OrderUpdate_ShowOptIdFilter = "GUI.OrderUpdate.ShowOptIdFilter";

    /// <summary>
    /// The key puts "Other." before "Trade.", so by text it belongs to the Other family and only
    /// its field name groups it with Trade.
    /// </summary>
    public static readonly string Trade_RegistrationDisable = "Other.Trade.RegistrationDisable";

    /// <summary>
    /// The "UniversalStrategy." key here and the "UniversalAutoScan." key further down start
    /// differently from the "GUI.Universal." keys, so neither appears in that family's 12-key
    /// prefix match.
    /// </summary>
    public static readonly string UniversalStrategy_AutoScanOrderEnable = "UniversalStrategy.AutoScanOrderEnable";

    public static readonly string GUI_PairTrading3_AccountGroup_Check = "GUI.PairTrading3.AccountGroup.Check";

    /// <summary>
    /// The strategy tree-view key (spelled "Stratety", as written) and the OTC one both end in
    /// ".TreeViewList.Visibility" and differ only in their second segment.
    /// </summary>
    public static readonly string GUI_Stratety_TreeViewList_Visibility = "GUI.Stratety.TreeViewList.Visibility";

    public static readonly string GUI_OTC_TreeViewList_Visibility = "GUI.OTC.TreeViewList.Visibility";

    public static readonly string GUI_VolT02_LongAccountGroup_Check = "GUI.VolT02.LongAccountGroup.Check";     // 买方账户Checked
    public static readonly string GUI_VolT02_ShortAccountGroup_Check = "GUI.VolT02.ShortAccountGroup.Check";    // 卖方账户Checked

    /// <summary>
    /// There are four PaymentAutoScan.RIndex keys. FailOrderCount and FailOrderContinueCount share
    /// their last parts with keys in the DataService and ClientTrade blocks, but the first segment
    /// differs, so each block has its own entries.
    /// </summary>
    public static readonly string PaymentAutoScan_RIndex_FailOrderCount = "PaymentAutoScan.RIndex.FailOrderCount";
    public static readonly string PaymentAutoScan_RIndex_FailOrderContinueCount = "PaymentAutoScan.RIndex.FailOrderContinueCount";
    public static readonly string PaymentAutoScan_RIndex_OrderSpeedQueue = "PaymentAutoScan.RIndex.OrderSpeedQueue";
    public static readonly string PaymentAutoScan_RIndex_TimeUnitMilliseconds = "PaymentAutoScan.RIndex.TimeUnitMilliseconds";

    public static readonly string UniversalAutoScan_UniversalPathLoadFromLocalEx = "UniversalAutoScan.UniversalPathLoadFromLocalEx";

    /// <summary>
    /// No other key here uses the "GUI.Feature." prefix.
    /// </summary>
    public static readonly string GUI_Feature_WindowPositionMemory = "GUI.Feature.WindowPositionMemory"; // 功能设置/选项保存(窗口位置记忆)


}
