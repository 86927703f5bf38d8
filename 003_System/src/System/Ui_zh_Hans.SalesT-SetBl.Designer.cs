namespace System
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Ui_zh_Hans {

public static string Res_SalesThreshold { get { return ResourceManager.GetString("Res_SalesThreshold", resourceCulture); } }

public static string Res_SalesThresholdHand { get { return ResourceManager.GetString("Res_SalesThresholdHand", resourceCulture); } }

public static string Res_SalesVolume_MaiChengJiaoE { get { return ResourceManager.GetString("Res_SalesVolume_MaiChengJiaoE", resourceCulture); } }

public static string Res_SalesVolume_MaiChengJiaoLiang { get { return ResourceManager.GetString("Res_SalesVolume_MaiChengJiaoLiang", resourceCulture); } }

public static string Res_SalesVolumeAveragePrice { get { return ResourceManager.GetString("Res_SalesVolumeAveragePrice", resourceCulture); } }

public static string Res_SalesVolumeDifference { get { return ResourceManager.GetString("Res_SalesVolumeDifference", resourceCulture); } }

public static string Res_SalesWithReducedQuantityOfSealedOrdersForPriceLimitTargetsThe { get { return ResourceManager.GetString("Res_SalesWithReducedQuantityOfSealedOrdersForPriceLimitTargetsThe", resourceCulture); } }

public static string Res_SameDayBuyingTransaction { get { return ResourceManager.GetString("Res_SameDayBuyingTransaction", resourceCulture); } }

public static string Res_SameDayDeliveryOfEmptyPositions { get { return ResourceManager.GetString("Res_SameDayDeliveryOfEmptyPositions", resourceCulture); } }

public static string Res_SameDayDeliveryWithMultipleFrozenPositions { get { return ResourceManager.GetString("Res_SameDayDeliveryWithMultipleFrozenPositions", resourceCulture); } }

public static string Res_SameDayDeliveryWithMultiplePositions { get { return ResourceManager.GetString("Res_SameDayDeliveryWithMultiplePositions", resourceCulture); } }

public static string Res_SameDayFlatMultipleWarehouse { get { return ResourceManager.GetString("Res_SameDayFlatMultipleWarehouse", resourceCulture); } }

public static string Res_SameDayFlatWarehouse { get { return ResourceManager.GetString("Res_SameDayFlatWarehouse", resourceCulture); } }

public static string Res_SameDayOutbound { get { return ResourceManager.GetString("Res_SameDayOutbound", resourceCulture); } }

public static string Res_SameDayStorage { get { return ResourceManager.GetString("Res_SameDayStorage", resourceCulture); } }

public static string Res_SampleCouponReservation { get { return ResourceManager.GetString("Res_SampleCouponReservation", resourceCulture); } }

public static string Res_SampleCreditLimitApplication { get { return ResourceManager.GetString("Res_SampleCreditLimitApplication", resourceCulture); } }

public static string Res_Save { get { return ResourceManager.GetString("Res_Save", resourceCulture); } }

public static string Res_SaveAndOrder { get { return ResourceManager.GetString("Res_SaveAndOrder", resourceCulture); } }

public static string Res_SaveAsDefaultParameters { get { return ResourceManager.GetString("Res_SaveAsDefaultParameters", resourceCulture); } }

public static string Res_SaveAsDefaultTime { get { return ResourceManager.GetString("Res_SaveAsDefaultTime", resourceCulture); } }

public static string Res_SaveAsDocument { get { return ResourceManager.GetString("Res_SaveAsDocument", resourceCulture); } }

public static string Res_SaveBankPassword { get { return ResourceManager.GetString("Res_SaveBankPassword", resourceCulture); } }

public static string Res_SaveConfigurationFileSeparately { get { return ResourceManager.GetString("Res_SaveConfigurationFileSeparately", resourceCulture); } }

public static string Res_SaveCtrlS { get { return ResourceManager.GetString("Res_SaveCtrlS", resourceCulture); } }

public static string Res_SaveDefaultParametersFailed { get { return ResourceManager.GetString("Res_SaveDefaultParametersFailed", resourceCulture); } }

public static string Res_SavedSuccessfully { get { return ResourceManager.GetString("Res_SavedSuccessfully", resourceCulture); } }

public static string Res_SavedToFolder { get { return ResourceManager.GetString("Res_SavedToFolder", resourceCulture); } }

public static string Res_SaveFundPassword { get { return ResourceManager.GetString("Res_SaveFundPassword", resourceCulture); } }

public static string Res_SaveLayoutFailed { get { return ResourceManager.GetString("Res_SaveLayoutFailed", resourceCulture); } }

public static string Res_SaveLayoutSucessfully { get { return ResourceManager.GetString("Res_SaveLayoutSucessfully", resourceCulture); } }

public static string Res_SaveOnly { get { return ResourceManager.GetString("Res_SaveOnly", resourceCulture); } }

public static string Res_SaveTemplate { get { return ResourceManager.GetString("Res_SaveTemplate", resourceCulture); } }

public static string Res_ScaleIn { get { return ResourceManager.GetString("Res_ScaleIn", resourceCulture); } }

public static string Res_ScalinTips { get { return ResourceManager.GetString("Res_ScalinTips", resourceCulture); } }

public static string Res_ScanAndSellAccordingToTheAmount { get { return ResourceManager.GetString("Res_ScanAndSellAccordingToTheAmount", resourceCulture); } }

public static string Res_ScanAndSellThePositionAccordingToTheAmount { get { return ResourceManager.GetString("Res_ScanAndSellThePositionAccordingToTheAmount", resourceCulture); } }

public static string Res_ScanCSVFile { get { return ResourceManager.GetString("Res_ScanCSVFile", resourceCulture); } }

public static string Res_ScanCSVFileOfSubContent { get { return ResourceManager.GetString("Res_ScanCSVFileOfSubContent", resourceCulture); } }

public static string Res_ScanDBFFile { get { return ResourceManager.GetString("Res_ScanDBFFile", resourceCulture); } }

public static string Res_ScanDBFFilePlus { get { return ResourceManager.GetString("Res_ScanDBFFilePlus", resourceCulture); } }

public static string Res_ScanDirectoryInitializationFailed { get { return ResourceManager.GetString("Res_ScanDirectoryInitializationFailed", resourceCulture); } }

public static string Res_ScanFile_Ellipsis { get { return ResourceManager.GetString("Res_ScanFile_Ellipsis", resourceCulture); } }

public static string Res_ScanInterval { get { return ResourceManager.GetString("Res_ScanInterval", resourceCulture); } }

public static string Res_Scanning { get { return ResourceManager.GetString("Res_Scanning", resourceCulture); } }

public static string Res_ScanningConfidence { get { return ResourceManager.GetString("Res_ScanningConfidence", resourceCulture); } }

public static string Res_ScanningHasStopped { get { return ResourceManager.GetString("Res_ScanningHasStopped", resourceCulture); } }

public static string Res_ScanningRatio { get { return ResourceManager.GetString("Res_ScanningRatio", resourceCulture); } }

public static string Res_ScanTheList_Ellipsis { get { return ResourceManager.GetString("Res_ScanTheList_Ellipsis", resourceCulture); } }

public static string Res_ScienceAndTechnologyInnovationBoardStockIsNotSupportedDueToThe { get { return ResourceManager.GetString("Res_ScienceAndTechnologyInnovationBoardStockIsNotSupportedDueToThe", resourceCulture); } }

public static string Res_ScienceAndTechnologyInnovationEdition { get { return ResourceManager.GetString("Res_ScienceAndTechnologyInnovationEdition", resourceCulture); } }

public static string Res_ScienceAndTechnologyInnovationEditionT0 { get { return ResourceManager.GetString("Res_ScienceAndTechnologyInnovationEditionT0", resourceCulture); } }

public static string Res_Search { get { return ResourceManager.GetString("Res_Search", resourceCulture); } }

public static string Res_SearchAll { get { return ResourceManager.GetString("Res_SearchAll", resourceCulture); } }

public static string Res_SearchApplicationOfSecurities { get { return ResourceManager.GetString("Res_SearchApplicationOfSecurities", resourceCulture); } }

public static string Res_SearchETF { get { return ResourceManager.GetString("Res_SearchETF", resourceCulture); } }

public static string Res_SearchForAllCommissions { get { return ResourceManager.GetString("Res_SearchForAllCommissions", resourceCulture); } }

public static string Res_SearchIndex { get { return ResourceManager.GetString("Res_SearchIndex", resourceCulture); } }

public static string Res_SearchSecuritiesPool { get { return ResourceManager.GetString("Res_SearchSecuritiesPool", resourceCulture); } }

public static string Res_SearchTheApplicationOfSecurities { get { return ResourceManager.GetString("Res_SearchTheApplicationOfSecurities", resourceCulture); } }

public static string Res_Second { get { return ResourceManager.GetString("Res_Second", resourceCulture); } }

public static string Res_Second_Ci { get { return ResourceManager.GetString("Res_Second_Ci", resourceCulture); } }

public static string Res_SecondItIsRecommendedToCheckTheLocalComputerTime { get { return ResourceManager.GetString("Res_SecondItIsRecommendedToCheckTheLocalComputerTime", resourceCulture); } }

public static string Res_SecuAcctException { get { return ResourceManager.GetString("Res_SecuAcctException", resourceCulture); } }

public static string Res_SecuImpawnAmt { get { return ResourceManager.GetString("Res_SecuImpawnAmt", resourceCulture); } }

public static string Res_SecuLendingCompactBalance { get { return ResourceManager.GetString("Res_SecuLendingCompactBalance", resourceCulture); } }

public static string Res_SecuLendingCompactFare { get { return ResourceManager.GetString("Res_SecuLendingCompactFare", resourceCulture); } }

public static string Res_SecuLendingCompactInfo { get { return ResourceManager.GetString("Res_SecuLendingCompactInfo", resourceCulture); } }

public static string Res_SecuLendingCompactInterest { get { return ResourceManager.GetString("Res_SecuLendingCompactInterest", resourceCulture); } }

public static string Res_SecuLendingEnableQuota { get { return ResourceManager.GetString("Res_SecuLendingEnableQuota", resourceCulture); } }

public static string Res_SecuLendingIncome { get { return ResourceManager.GetString("Res_SecuLendingIncome", resourceCulture); } }

public static string Res_SecuLendingInfo { get { return ResourceManager.GetString("Res_SecuLendingInfo", resourceCulture); } }

public static string Res_SecuLendingMarketValue { get { return ResourceManager.GetString("Res_SecuLendingMarketValue", resourceCulture); } }

public static string Res_SecuLendingMaxQuota { get { return ResourceManager.GetString("Res_SecuLendingMaxQuota", resourceCulture); } }

public static string Res_SecuLendingSloEnrepaidBalance { get { return ResourceManager.GetString("Res_SecuLendingSloEnrepaidBalance", resourceCulture); } }

public static string Res_SecuLendingUsedBail { get { return ResourceManager.GetString("Res_SecuLendingUsedBail", resourceCulture); } }

public static string Res_SecuLendingUsedQuota { get { return ResourceManager.GetString("Res_SecuLendingUsedQuota", resourceCulture); } }

public static string Res_SecuredSecuritiesReturn { get { return ResourceManager.GetString("Res_SecuredSecuritiesReturn", resourceCulture); } }

public static string Res_SecuredSecuritiesSubmission { get { return ResourceManager.GetString("Res_SecuredSecuritiesSubmission", resourceCulture); } }

public static string Res_SecuritiesAccount { get { return ResourceManager.GetString("Res_SecuritiesAccount", resourceCulture); } }

public static string Res_SecuritiesBasketCode { get { return ResourceManager.GetString("Res_SecuritiesBasketCode", resourceCulture); } }

public static string Res_SecuritiesBasketName { get { return ResourceManager.GetString("Res_SecuritiesBasketName", resourceCulture); } }

public static string Res_SecuritiesFinance { get { return ResourceManager.GetString("Res_SecuritiesFinance", resourceCulture); } }

public static string Res_SecuritiesLendingApplicationTemplate { get { return ResourceManager.GetString("Res_SecuritiesLendingApplicationTemplate", resourceCulture); } }

public static string Res_SecuritiesLendingPeriod { get { return ResourceManager.GetString("Res_SecuritiesLendingPeriod", resourceCulture); } }

public static string Res_SecuritiesLendingPromptCheck { get { return ResourceManager.GetString("Res_SecuritiesLendingPromptCheck", resourceCulture); } }

public static string Res_SecuritiesLendingPromptDisplay { get { return ResourceManager.GetString("Res_SecuritiesLendingPromptDisplay", resourceCulture); } }

public static string Res_SecuritiesLendingQuota { get { return ResourceManager.GetString("Res_SecuritiesLendingQuota", resourceCulture); } }

public static string Res_SecuritiesLendingSubject { get { return ResourceManager.GetString("Res_SecuritiesLendingSubject", resourceCulture); } }

public static string Res_SecuritiesMiniProgram { get { return ResourceManager.GetString("Res_SecuritiesMiniProgram", resourceCulture); } }

public static string Res_SecuritiesPoolInquiry { get { return ResourceManager.GetString("Res_SecuritiesPoolInquiry", resourceCulture); } }

public static string Res_SecuritiesToBank { get { return ResourceManager.GetString("Res_SecuritiesToBank", resourceCulture); } }

public static string Res_SecurityAccount { get { return ResourceManager.GetString("Res_SecurityAccount", resourceCulture); } }

public static string Res_SecurityAuthenticationIsNotSet { get { return ResourceManager.GetString("Res_SecurityAuthenticationIsNotSet", resourceCulture); } }

public static string Res_SecurityAuthenticationSet { get { return ResourceManager.GetString("Res_SecurityAuthenticationSet", resourceCulture); } }

public static string Res_SecurityCodeCannotBeEmpty { get { return ResourceManager.GetString("Res_SecurityCodeCannotBeEmpty", resourceCulture); } }

public static string Res_SecuritySourceSubscribe { get { return ResourceManager.GetString("Res_SecuritySourceSubscribe", resourceCulture); } }

public static string Res_SecurityVerification { get { return ResourceManager.GetString("Res_SecurityVerification", resourceCulture); } }

public static string Res_SeekHighProfitSetHighPriceForTheMonitoringTargetAfterTheStrategy { get { return ResourceManager.GetString("Res_SeekHighProfitSetHighPriceForTheMonitoringTargetAfterTheStrategy", resourceCulture); } }

public static string Res_SeekingHighProfit { get { return ResourceManager.GetString("Res_SeekingHighProfit", resourceCulture); } }

public static string Res_Select { get { return ResourceManager.GetString("Res_Select", resourceCulture); } }

public static string Res_SelectAccount { get { return ResourceManager.GetString("Res_SelectAccount", resourceCulture); } }

public static string Res_SelectAll { get { return ResourceManager.GetString("Res_SelectAll", resourceCulture); } }

public static string Res_SelectAtLeastOneAccount { get { return ResourceManager.GetString("Res_SelectAtLeastOneAccount", resourceCulture); } }

public static string Res_SelectAtLeastOneItem { get { return ResourceManager.GetString("Res_SelectAtLeastOneItem", resourceCulture); } }

public static string Res_SelectAtLeastOneReminderLevel { get { return ResourceManager.GetString("Res_SelectAtLeastOneReminderLevel", resourceCulture); } }

public static string Res_SelectAtLeastOneTask { get { return ResourceManager.GetString("Res_SelectAtLeastOneTask", resourceCulture); } }

public static string Res_SelectAtLeastOneTriggerCondition { get { return ResourceManager.GetString("Res_SelectAtLeastOneTriggerCondition", resourceCulture); } }

public static string Res_SelectColumns { get { return ResourceManager.GetString("Res_SelectColumns", resourceCulture); } }

public static string Res_SelectContent { get { return ResourceManager.GetString("Res_SelectContent", resourceCulture); } }

public static string Res_Selected { get { return ResourceManager.GetString("Res_Selected", resourceCulture); } }

public static string Res_SelectedContract { get { return ResourceManager.GetString("Res_SelectedContract", resourceCulture); } }

public static string Res_SelectFile { get { return ResourceManager.GetString("Res_SelectFile", resourceCulture); } }

public static string Res_SelectionListDataDoesNotMeetTheRequirementsMoreThan2000 { get { return ResourceManager.GetString("Res_SelectionListDataDoesNotMeetTheRequirementsMoreThan2000", resourceCulture); } }

public static string Res_Selectpath { get { return ResourceManager.GetString("Res_Selectpath", resourceCulture); } }

public static string Res_SelectStrategy { get { return ResourceManager.GetString("Res_SelectStrategy", resourceCulture); } }

public static string Res_SelectSweepPosition { get { return ResourceManager.GetString("Res_SelectSweepPosition", resourceCulture); } }

public static string Res_SelectTheSubjectFromTheFollowingPositionListForSweepingAnd { get { return ResourceManager.GetString("Res_SelectTheSubjectFromTheFollowingPositionListForSweepingAnd", resourceCulture); } }

public static string Res_SelfHelpEntrustment { get { return ResourceManager.GetString("Res_SelfHelpEntrustment", resourceCulture); } }

public static string Res_SelfOperatedAgreedSecuritiesLending { get { return ResourceManager.GetString("Res_SelfOperatedAgreedSecuritiesLending", resourceCulture); } }

public static string Res_SelfOperatedAgreedSecuritiesLendingHasBeenUsed { get { return ResourceManager.GetString("Res_SelfOperatedAgreedSecuritiesLendingHasBeenUsed", resourceCulture); } }

public static string Res_SelfServiceCommissionOfETF { get { return ResourceManager.GetString("Res_SelfServiceCommissionOfETF", resourceCulture); } }

public static string Res_Sell { get { return ResourceManager.GetString("Res_Sell", resourceCulture); } }

public static string Res_Sell_Mai { get { return ResourceManager.GetString("Res_Sell_Mai", resourceCulture); } }

public static string Res_Sell1 { get { return ResourceManager.GetString("Res_Sell1", resourceCulture); } }

public static string Res_Sell1_NumberUpper { get { return ResourceManager.GetString("Res_Sell1_NumberUpper", resourceCulture); } }

public static string Res_Sell10 { get { return ResourceManager.GetString("Res_Sell10", resourceCulture); } }

public static string Res_Sell1Price { get { return ResourceManager.GetString("Res_Sell1Price", resourceCulture); } }

public static string Res_Sell1Price01 { get { return ResourceManager.GetString("Res_Sell1Price01", resourceCulture); } }

public static string Res_Sell2 { get { return ResourceManager.GetString("Res_Sell2", resourceCulture); } }

public static string Res_Sell2_NumberUpper { get { return ResourceManager.GetString("Res_Sell2_NumberUpper", resourceCulture); } }

public static string Res_Sell3 { get { return ResourceManager.GetString("Res_Sell3", resourceCulture); } }

public static string Res_Sell3_NumberUpper { get { return ResourceManager.GetString("Res_Sell3_NumberUpper", resourceCulture); } }

public static string Res_Sell4 { get { return ResourceManager.GetString("Res_Sell4", resourceCulture); } }

public static string Res_Sell4_NumberUpper { get { return ResourceManager.GetString("Res_Sell4_NumberUpper", resourceCulture); } }

public static string Res_Sell5 { get { return ResourceManager.GetString("Res_Sell5", resourceCulture); } }

public static string Res_Sell5_NumberUpper { get { return ResourceManager.GetString("Res_Sell5_NumberUpper", resourceCulture); } }

public static string Res_Sell501 { get { return ResourceManager.GetString("Res_Sell501", resourceCulture); } }

public static string Res_Sell6 { get { return ResourceManager.GetString("Res_Sell6", resourceCulture); } }

public static string Res_Sell7 { get { return ResourceManager.GetString("Res_Sell7", resourceCulture); } }

public static string Res_Sell8 { get { return ResourceManager.GetString("Res_Sell8", resourceCulture); } }

public static string Res_Sell9 { get { return ResourceManager.GetString("Res_Sell9", resourceCulture); } }

public static string Res_SellByScanning { get { return ResourceManager.GetString("Res_SellByScanning", resourceCulture); } }

public static string Res_SellConditionTriggerLatestPrice { get { return ResourceManager.GetString("Res_SellConditionTriggerLatestPrice", resourceCulture); } }

public static string Res_SellCouponsToRaiseFunds { get { return ResourceManager.GetString("Res_SellCouponsToRaiseFunds", resourceCulture); } }

public static string Res_SellCoverCallToOpenPosition { get { return ResourceManager.GetString("Res_SellCoverCallToOpenPosition", resourceCulture); } }

public static string Res_SellEntrust { get { return ResourceManager.GetString("Res_SellEntrust", resourceCulture); } }

public static string Res_SellETF { get { return ResourceManager.GetString("Res_SellETF", resourceCulture); } }

public static string Res_SellFillAmount { get { return ResourceManager.GetString("Res_SellFillAmount", resourceCulture); } }

public static string Res_SellFillQuantity { get { return ResourceManager.GetString("Res_SellFillQuantity", resourceCulture); } }

public static string Res_SellFor3 { get { return ResourceManager.GetString("Res_SellFor3", resourceCulture); } }

public static string Res_SellFor4 { get { return ResourceManager.GetString("Res_SellFor4", resourceCulture); } }

public static string Res_SellInBulk { get { return ResourceManager.GetString("Res_SellInBulk", resourceCulture); } }

public static string Res_SellingAutomatically { get { return ResourceManager.GetString("Res_SellingAutomatically", resourceCulture); } }

public static string Res_SellingCategory { get { return ResourceManager.GetString("Res_SellingCategory", resourceCulture); } }

public static string Res_SellingCommissionDesc { get { return ResourceManager.GetString("Res_SellingCommissionDesc", resourceCulture); } }

public static string Res_SellingConditions { get { return ResourceManager.GetString("Res_SellingConditions", resourceCulture); } }

public static string Res_SellingCoverCallToOpenPositionMustBeCallOption { get { return ResourceManager.GetString("Res_SellingCoverCallToOpenPositionMustBeCallOption", resourceCulture); } }

public static string Res_SellingLeverageIndex { get { return ResourceManager.GetString("Res_SellingLeverageIndex", resourceCulture); } }

public static string Res_SellingPlate { get { return ResourceManager.GetString("Res_SellingPlate", resourceCulture); } }

public static string Res_SellingPrice { get { return ResourceManager.GetString("Res_SellingPrice", resourceCulture); } }

public static string Res_SellingPrice_MaiChuBuDanJiaWei { get { return ResourceManager.GetString("Res_SellingPrice_MaiChuBuDanJiaWei", resourceCulture); } }

public static string Res_SellingProgress { get { return ResourceManager.GetString("Res_SellingProgress", resourceCulture); } }

public static string Res_SellingRate { get { return ResourceManager.GetString("Res_SellingRate", resourceCulture); } }

public static string Res_SellingRatio { get { return ResourceManager.GetString("Res_SellingRatio", resourceCulture); } }

public static string Res_SellingSecuritiesToRepayInterest { get { return ResourceManager.GetString("Res_SellingSecuritiesToRepayInterest", resourceCulture); } }

public static string Res_SellingSecuritiesToRepayInterestTips { get { return ResourceManager.GetString("Res_SellingSecuritiesToRepayInterestTips", resourceCulture); } }

public static string Res_SellingSpreadRatio_Percentage { get { return ResourceManager.GetString("Res_SellingSpreadRatio_Percentage", resourceCulture); } }

public static string Res_SellingTaxDesc { get { return ResourceManager.GetString("Res_SellingTaxDesc", resourceCulture); } }

public static string Res_SellLeverageIndex { get { return ResourceManager.GetString("Res_SellLeverageIndex", resourceCulture); } }

public static string Res_SellLimit { get { return ResourceManager.GetString("Res_SellLimit", resourceCulture); } }

public static string Res_SellOne { get { return ResourceManager.GetString("Res_SellOne", resourceCulture); } }

public static string Res_SellOpenPosition { get { return ResourceManager.GetString("Res_SellOpenPosition", resourceCulture); } }

public static string Res_SellOrder { get { return ResourceManager.GetString("Res_SellOrder", resourceCulture); } }

public static string Res_SellOut { get { return ResourceManager.GetString("Res_SellOut", resourceCulture); } }

public static string Res_SellPrice { get { return ResourceManager.GetString("Res_SellPrice", resourceCulture); } }

public static string Res_SellQuantitiyShouldBeGreaterThan0 { get { return ResourceManager.GetString("Res_SellQuantitiyShouldBeGreaterThan0", resourceCulture); } }

public static string Res_SellQuantityGrandTotal { get { return ResourceManager.GetString("Res_SellQuantityGrandTotal", resourceCulture); } }

public static string Res_SellQuantityOfSecuritiesLendingAtTheBeginningOfTheDay { get { return ResourceManager.GetString("Res_SellQuantityOfSecuritiesLendingAtTheBeginningOfTheDay", resourceCulture); } }

public static string Res_SellQuantityOfSecuritiesLendingNewlyAddedOnTheSameDay { get { return ResourceManager.GetString("Res_SellQuantityOfSecuritiesLendingNewlyAddedOnTheSameDay", resourceCulture); } }

public static string Res_SellReserve { get { return ResourceManager.GetString("Res_SellReserve", resourceCulture); } }

public static string Res_SellSide { get { return ResourceManager.GetString("Res_SellSide", resourceCulture); } }

public static string Res_SellSpread { get { return ResourceManager.GetString("Res_SellSpread", resourceCulture); } }

public static string Res_SellStock { get { return ResourceManager.GetString("Res_SellStock", resourceCulture); } }

public static string Res_SellTheDeal { get { return ResourceManager.GetString("Res_SellTheDeal", resourceCulture); } }

public static string Res_SellThePositionAccordingToTheQuantity { get { return ResourceManager.GetString("Res_SellThePositionAccordingToTheQuantity", resourceCulture); } }

public static string Res_SellToClosePosition { get { return ResourceManager.GetString("Res_SellToClosePosition", resourceCulture); } }

public static string Res_SellToOpenPosition { get { return ResourceManager.GetString("Res_SellToOpenPosition", resourceCulture); } }

public static string Res_SellVolume { get { return ResourceManager.GetString("Res_SellVolume", resourceCulture); } }

public static string Res_SellWhenTheStockPriceCrossesTheIntradayMovingAverageTwice { get { return ResourceManager.GetString("Res_SellWhenTheStockPriceCrossesTheIntradayMovingAverageTwice", resourceCulture); } }

public static string Res_Sendinginstructions { get { return ResourceManager.GetString("Res_Sendinginstructions", resourceCulture); } }

public static string Res_SendInstructions { get { return ResourceManager.GetString("Res_SendInstructions", resourceCulture); } }

public static string Res_SequentialRepayment { get { return ResourceManager.GetString("Res_SequentialRepayment", resourceCulture); } }

public static string Res_SerialNumber { get { return ResourceManager.GetString("Res_SerialNumber", resourceCulture); } }

public static string Res_SeriousWarningChangeNodeIdWarn { get { return ResourceManager.GetString("Res_SeriousWarningChangeNodeIdWarn", resourceCulture); } }

public static string Res_serverloading { get { return ResourceManager.GetString("Res_serverloading", resourceCulture); } }

public static string Res_ServicesCenter { get { return ResourceManager.GetString("Res_ServicesCenter", resourceCulture); } }

public static string Res_SetAlgorithmCommissionLimitPrice { get { return ResourceManager.GetString("Res_SetAlgorithmCommissionLimitPrice", resourceCulture); } }

public static string Res_SetAutoOutputTime { get { return ResourceManager.GetString("Res_SetAutoOutputTime", resourceCulture); } }

public static string Res_SetAutoScanParameters { get { return ResourceManager.GetString("Res_SetAutoScanParameters", resourceCulture); } }

public static string Res_SetBlacklist { get { return ResourceManager.GetString("Res_SetBlacklist", resourceCulture); } }
    }
}
