public partial class UiStrings {

    public static string Res_CurrentPriceDifferenceOnePriceForFuturesSellOnePriceForETF
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentPriceDifferenceOnePriceForFuturesSellOnePriceForETF", resourceCulture);
        }
    }

    public static string Res_CurrentPriceDifferenceSellingPriceOfShortContractsNumberOfShort
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentPriceDifferenceSellingPriceOfShortContractsNumberOfShort", resourceCulture);
        }
    }

    public static string Res_CurrentQuantity
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentQuantity", resourceCulture);
        }
    }

    public static string Res_CurrentQuantityAmount
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentQuantityAmount", resourceCulture);
        }
    }

    public static string Res_CurrentRiseAndFall
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentRiseAndFall", resourceCulture);
        }
    }

    public static string Res_CurrentSplitQuantity
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentSplitQuantity", resourceCulture);
        }
    }

    public static string Res_CurrentSpread
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentSpread", resourceCulture);
        }
    }

    public static string Res_CurrentSpreadFirstPriceOfFuturesLatestPriceOfIndex_NumberUpper
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentSpreadFirstPriceOfFuturesLatestPriceOfIndex_NumberUpper", resourceCulture);
        }
    }

    public static string Res_CurrentTarget
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentTarget", resourceCulture);
        }
    }

    public static string Res_CurrentTotalMarketValue
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentTotalMarketValue", resourceCulture);
        }
    }

    public static string Res_Currenttotalnetassets
    {
        get
        {
            return ResourceManager.GetString("Res_Currenttotalnetassets", resourceCulture);
        }
    }

    public static string Res_CurrentValue
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentValue", resourceCulture);
        }
    }

    public static string Res_CurrentVolume
    {
        get
        {
            return ResourceManager.GetString("Res_CurrentVolume", resourceCulture);
        }
    }

    public static string Res_CustomerCode
    {
        get
        {
            return ResourceManager.GetString("Res_CustomerCode", resourceCulture);
        }
    }

    public static string Res_CustomerID
    {
        get
        {
            return ResourceManager.GetString("Res_CustomerID", resourceCulture);
        }
    }

    public static string Res_CustomerIDLoginOut
    {
        get
        {
            return ResourceManager.GetString("Res_CustomerIDLoginOut", resourceCulture);
        }
    }

    public static string Res_CustomerIDNotLoggedIn
    {
        get
        {
            return ResourceManager.GetString("Res_CustomerIDNotLoggedIn", resourceCulture);
        }
    }

    public static string Res_CustomerName
    {
        get
        {
            return ResourceManager.GetString("Res_CustomerName", resourceCulture);
        }
    }

    public static string Res_CustomerNumber
    {
        get
        {
            return ResourceManager.GetString("Res_CustomerNumber", resourceCulture);
        }
    }

    public static string Res_CustomerSettlement
    {
        get
        {
            return ResourceManager.GetString("Res_CustomerSettlement", resourceCulture);
        }
    }

    public static string Res_Customize
    {
        get
        {
            return ResourceManager.GetString("Res_Customize", resourceCulture);
        }
    }

    public static string Res_Customized
    {
        get
        {
            return ResourceManager.GetString("Res_Customized", resourceCulture);
        }
    }

    public static string Res_CustomizedParameters
    {
        get
        {
            return ResourceManager.GetString("Res_CustomizedParameters", resourceCulture);
        }
    }

    public static string Res_CustomName
    {
        get
        {
            return ResourceManager.GetString("Res_CustomName", resourceCulture);
        }
    }

    public static string Res_CustomOpeningPriceMaximumPriceMinimumPriceLimitPriceLimitPrice
    {
        get
        {
            return ResourceManager.GetString("Res_CustomOpeningPriceMaximumPriceMinimumPriceLimitPriceLimitPrice", resourceCulture);
        }
    }

    public static string Res_CustomOpeningPriceMaximumPriceMinimumPriceLimitPriceLimitPriceFormula
    {
        get
        {
            return ResourceManager.GetString("Res_CustomOpeningPriceMaximumPriceMinimumPriceLimitPriceLimitPriceFormula", resourceCulture);
        }
    }

    public static string Res_CustomPrice
    {
        get
        {
            return ResourceManager.GetString("Res_CustomPrice", resourceCulture);
        }
    }

    public static string Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp
    {
        get
        {
            return ResourceManager.GetString("Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp", resourceCulture);
        }
    }

    public static string Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp_ZiDingYiZuoShouJiaKaiPanJiaZuiGaoJiaZuiDiJiaZhangTingJiaDieTingJiaZuiXinJiaMaiYiJiaMaiEJiaMaiSanJiaMaiSiJiaMaiWuJiaMaiYiJiaMaiEJiaMaiSanJiaMaiSiJiaMaiWuJiaSaoPan
    {
        get
        {
            return ResourceManager.GetString("Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp_ZiDingYiZuoShouJiaKaiPanJiaZuiGaoJiaZuiDiJiaZhangTingJiaDieTingJiaZuiXinJiaMaiYiJiaMaiEJiaMaiSanJiaMaiSiJiaMaiWuJiaMaiYiJiaMaiEJiaMaiSanJiaMaiSiJiaMaiWuJiaSaoPan", resourceCulture);
        }
    }

    public static string Res_Dailyalgorithmwhitelistimporttemplate
    {
        get
        {
            return ResourceManager.GetString("Res_Dailyalgorithmwhitelistimporttemplate", resourceCulture);
        }
    }

    public static string Res_DailyAverageTransactionVolume
    {
        get
        {
            return ResourceManager.GetString("Res_DailyAverageTransactionVolume", resourceCulture);
        }
    }

    public static string Res_DailyAverageTransactionVolumeOver20TradingDays
    {
        get
        {
            return ResourceManager.GetString("Res_DailyAverageTransactionVolumeOver20TradingDays", resourceCulture);
        }
    }

    public static string Res_DailyChart
    {
        get
        {
            return ResourceManager.GetString("Res_DailyChart", resourceCulture);
        }
    }

    public static string Res_DailyEstimatedCashBalance
    {
        get
        {
            return ResourceManager.GetString("Res_DailyEstimatedCashBalance", resourceCulture);
        }
    }

    public static string Res_DailyMovingAverage
    {
        get
        {
            return ResourceManager.GetString("Res_DailyMovingAverage", resourceCulture);
        }
    }

    public static string Res_DailyProfitAndLossAmount
    {
        get
        {
            return ResourceManager.GetString("Res_DailyProfitAndLossAmount", resourceCulture);
        }
    }

    public static string Res_DailySettlement
    {
        get
        {
            return ResourceManager.GetString("Res_DailySettlement", resourceCulture);
        }
    }

    public static string Res_DailySettlementPrice
    {
        get
        {
            return ResourceManager.GetString("Res_DailySettlementPrice", resourceCulture);
        }
    }

    public static string Res_DailyYield
    {
        get
        {
            return ResourceManager.GetString("Res_DailyYield", resourceCulture);
        }
    }

    public static string Res_Dalian
    {
        get
        {
            return ResourceManager.GetString("Res_Dalian", resourceCulture);
        }
    }

    public static string Res_DalianCommodityFuturesExchange
    {
        get
        {
            return ResourceManager.GetString("Res_DalianCommodityFuturesExchange", resourceCulture);
        }
    }

    public static string Res_GaltalioArbitrage
    {
        get
        {
            return ResourceManager.GetString("Res_GaltalioArbitrage", resourceCulture);
        }
    }

    public static string Res_DanEvery
    {
        get
        {
            return ResourceManager.GetString("Res_DanEvery", resourceCulture);
        }
    }

    public static string Res_Dark
    {
        get
        {
            return ResourceManager.GetString("Res_Dark", resourceCulture);
        }
    }

    public static string Res_DatabaseInconsistency
    {
        get
        {
            return ResourceManager.GetString("Res_DatabaseInconsistency", resourceCulture);
        }
    }

    public static string Res_DataFileInitializationFailed
    {
        get
        {
            return ResourceManager.GetString("Res_DataFileInitializationFailed", resourceCulture);
        }
    }

    public static string Res_Date
    {
        get
        {
            return ResourceManager.GetString("Res_Date", resourceCulture);
        }
    }

    public static string Res_DateOfDay
    {
        get
        {
            return ResourceManager.GetString("Res_DateOfDay", resourceCulture);
        }
    }

    public static string Res_DateOfEnquiry
    {
        get
        {
            return ResourceManager.GetString("Res_DateOfEnquiry", resourceCulture);
        }
    }

    public static string Res_DateOfExpriy
    {
        get
        {
            return ResourceManager.GetString("Res_DateOfExpriy", resourceCulture);
        }
    }

    public static string Res_DateOfReturn
    {
        get
        {
            return ResourceManager.GetString("Res_DateOfReturn", resourceCulture);
        }
    }

    public static string Res_DateSummary
    {
        get
        {
            return ResourceManager.GetString("Res_DateSummary", resourceCulture);
        }
    }

    public static string Res_DateSummaryBackTestData
    {
        get
        {
            return ResourceManager.GetString("Res_DateSummaryBackTestData", resourceCulture);
        }
    }

    public static string Res_Day
    {
        get
        {
            return ResourceManager.GetString("Res_Day", resourceCulture);
        }
    }

    public static string Res_DayOfDeclineConditionsBuy
    {
        get
        {
            return ResourceManager.GetString("Res_DayOfDeclineConditionsBuy", resourceCulture);
        }
    }

    public static string Res_DayOnly
    {
        get
        {
            return ResourceManager.GetString("Res_DayOnly", resourceCulture);
        }
    }

    public static string Res_DayOrder
    {
        get
        {
            return ResourceManager.GetString("Res_DayOrder", resourceCulture);
        }
    }

    public static string Res_DayPurchase
    {
        get
        {
            return ResourceManager.GetString("Res_DayPurchase", resourceCulture);
        }
    }

    public static string Res_Days_TianQi
    {
        get
        {
            return ResourceManager.GetString("Res_Days_TianQi", resourceCulture);
        }
    }

    public static string Res_DaySummary
    {
        get
        {
            return ResourceManager.GetString("Res_DaySummary", resourceCulture);
        }
    }

    public static string Res_DayUp
    {
        get
        {
            return ResourceManager.GetString("Res_DayUp", resourceCulture);
        }
    }

    public static string Res_DBFBatchOrder
    {
        get
        {
            return ResourceManager.GetString("Res_DBFBatchOrder", resourceCulture);
        }
    }

    public static string Res_Deadline
    {
        get
        {
            return ResourceManager.GetString("Res_Deadline", resourceCulture);
        }
    }

    public static string Res_DeadlineOfReturn
    {
        get
        {
            return ResourceManager.GetString("Res_DeadlineOfReturn", resourceCulture);
        }
    }

    public static string Res_Deal
    {
        get
        {
            return ResourceManager.GetString("Res_Deal", resourceCulture);
        }
    }

    public static string Res_DealStatus
    {
        get
        {
            return ResourceManager.GetString("Res_DealStatus", resourceCulture);
        }
    }

    public static string Res_DebtToEquitySwap
    {
        get
        {
            return ResourceManager.GetString("Res_DebtToEquitySwap", resourceCulture);
        }
    }

    public static string Res_DeclarationAmount
    {
        get
        {
            return ResourceManager.GetString("Res_DeclarationAmount", resourceCulture);
        }
    }

    public static string Res_DeclarationDetails
    {
        get
        {
            return ResourceManager.GetString("Res_DeclarationDetails", resourceCulture);
        }
    }

    public static string Res_DeclarationForm
    {
        get
        {
            return ResourceManager.GetString("Res_DeclarationForm", resourceCulture);
        }
    }

    public static string Res_DeclarationFreeze
    {
        get
        {
            return ResourceManager.GetString("Res_DeclarationFreeze", resourceCulture);
        }
    }

    public static string Res_DeclarationNumber
    {
        get
        {
            return ResourceManager.GetString("Res_DeclarationNumber", resourceCulture);
        }
    }

    public static string Res_DeclarationOfFractionalShares
    {
        get
        {
            return ResourceManager.GetString("Res_DeclarationOfFractionalShares", resourceCulture);
        }
    }

    public static string Res_DeclarationRate
    {
        get
        {
            return ResourceManager.GetString("Res_DeclarationRate", resourceCulture);
        }
    }

    public static string Res_DeclarationSessionStatus
    {
        get
        {
            return ResourceManager.GetString("Res_DeclarationSessionStatus", resourceCulture);
        }
    }

    public static string Res_DeclarationStatus
    {
        get
        {
            return ResourceManager.GetString("Res_DeclarationStatus", resourceCulture);
        }
    }

    public static string Res_DeclarationTime
    {
        get
        {
            return ResourceManager.GetString("Res_DeclarationTime", resourceCulture);
        }
    }

    public static string Res_DeclarationTime1
    {
        get
        {
            return ResourceManager.GetString("Res_DeclarationTime1", resourceCulture);
        }
    }

    public static string Res_Declare
    {
        get
        {
            return ResourceManager.GetString("Res_Declare", resourceCulture);
        }
    }

    public static string Res_DeclaredQuantity
    {
        get
        {
            return ResourceManager.GetString("Res_DeclaredQuantity", resourceCulture);
        }
    }

    public static string Res_Decrease_Percentage
    {
        get
        {
            return ResourceManager.GetString("Res_Decrease_Percentage", resourceCulture);
        }
    }

    public static string Res_DecreaseInNumberOfShares
    {
        get
        {
            return ResourceManager.GetString("Res_DecreaseInNumberOfShares", resourceCulture);
        }
    }

    public static string Res_DecryptDatabase
    {
        get
        {
            return ResourceManager.GetString("Res_DecryptDatabase", resourceCulture);
        }
    }

    public static string Res_DeductedTransactionFee
    {
        get
        {
            return ResourceManager.GetString("Res_DeductedTransactionFee", resourceCulture);
        }
    }

    public static string Res_Default
    {
        get
        {
            return ResourceManager.GetString("Res_Default", resourceCulture);
        }
    }

    public static string Res_DefaultParameters
    {
        get
        {
            return ResourceManager.GetString("Res_DefaultParameters", resourceCulture);
        }
    }

    public static string Res_DefaultParametersForAutomaticSubscriptionAndRedemption
    {
        get
        {
            return ResourceManager.GetString("Res_DefaultParametersForAutomaticSubscriptionAndRedemption", resourceCulture);
        }
    }

    public static string Res_DefaultParametersForDiscountedTradingPositions
    {
        get
        {
            return ResourceManager.GetString("Res_DefaultParametersForDiscountedTradingPositions", resourceCulture);
        }
    }

    public static string Res_DefaultParametersForPremiumTradingPositions
    {
        get
        {
            return ResourceManager.GetString("Res_DefaultParametersForPremiumTradingPositions", resourceCulture);
        }
    }

    public static string Res_DefaultParametersSavedSuccessfully
    {
        get
        {
            return ResourceManager.GetString("Res_DefaultParametersSavedSuccessfully", resourceCulture);
        }
    }

    public static string Res_DefaultParametersSetting
    {
        get
        {
            return ResourceManager.GetString("Res_DefaultParametersSetting", resourceCulture);
        }
    }

    public static string Res_DefaultPenaltyRate
    {
        get
        {
            return ResourceManager.GetString("Res_DefaultPenaltyRate", resourceCulture);
        }
    }

    public static string Res_DefaultPolicyInterfaceOpened
    {
        get
        {
            return ResourceManager.GetString("Res_DefaultPolicyInterfaceOpened", resourceCulture);
        }
    }

    public static string Res_DelayedHedging
    {
        get
        {
            return ResourceManager.GetString("Res_DelayedHedging", resourceCulture);
        }
    }

    public static string Res_DelegateIntervalSec
    {
        get
        {
            return ResourceManager.GetString("Res_DelegateIntervalSec", resourceCulture);
        }
    }

    public static string Res_DelegateParameters
    {
        get
        {
            return ResourceManager.GetString("Res_DelegateParameters", resourceCulture);
        }
    }

    public static string Res_DelegateReady_Ellipsis
    {
        get
        {
            return ResourceManager.GetString("Res_DelegateReady_Ellipsis", resourceCulture);
        }
    }

    public static string Res_DelegationError
    {
        get
        {
            return ResourceManager.GetString("Res_DelegationError", resourceCulture);
        }
    }

    public static string Res_DelegationFailed_WeiTuoShiBai
    {
        get
        {
            return ResourceManager.GetString("Res_DelegationFailed_WeiTuoShiBai", resourceCulture);
        }
    }

    public static string Res_DelegationRequestException
    {
        get
        {
            return ResourceManager.GetString("Res_DelegationRequestException", resourceCulture);
        }
    }

    public static string Res_DelegationRequestFailed
    {
        get
        {
            return ResourceManager.GetString("Res_DelegationRequestFailed", resourceCulture);
        }
    }

    public static string Res_DelegationType
    {
        get
        {
            return ResourceManager.GetString("Res_DelegationType", resourceCulture);
        }
    }

    public static string Res_Delete
    {
        get
        {
            return ResourceManager.GetString("Res_Delete", resourceCulture);
        }
    }

    public static string Res_Delete_ShiFouShanChu
    {
        get
        {
            return ResourceManager.GetString("Res_Delete_ShiFouShanChu", resourceCulture);
        }
    }

    public static string Res_DeleteAccount
    {
        get
        {
            return ResourceManager.GetString("Res_DeleteAccount", resourceCulture);
        }
    }

    public static string Res_Deleted
    {
        get
        {
            return ResourceManager.GetString("Res_Deleted", resourceCulture);
        }
    }

    public static string Res_DeleteDecryptedDatabase
    {
        get
        {
            return ResourceManager.GetString("Res_DeleteDecryptedDatabase", resourceCulture);
        }
    }

    public static string Res_DeleteFundAccount
    {
        get
        {
            return ResourceManager.GetString("Res_DeleteFundAccount", resourceCulture);
        }
    }

    public static string Res_Deleting_Ellipsis
    {
        get
        {
            return ResourceManager.GetString("Res_Deleting_Ellipsis", resourceCulture);
        }
    }

    public static string Res_DeletionFailedPleaseTryAgainLaterNews
    {
        get
        {
            return ResourceManager.GetString("Res_DeletionFailedPleaseTryAgainLaterNews", resourceCulture);
        }
    }

    public static string Res_DeliveryContractToBeReturned
    {
        get
        {
            return ResourceManager.GetString("Res_DeliveryContractToBeReturned", resourceCulture);
        }
    }

    public static string Res_DeliveryDeposit
    {
        get
        {
            return ResourceManager.GetString("Res_DeliveryDeposit", resourceCulture);
        }
    }

    public static string Res_DeliveryFreeze
    {
        get
        {
            return ResourceManager.GetString("Res_DeliveryFreeze", resourceCulture);
        }
    }

    public static string Res_DemandOfZhenjiangBusinessDepartment
    {
        get
        {
            return ResourceManager.GetString("Res_DemandOfZhenjiangBusinessDepartment", resourceCulture);
        }
    }

    public static string Res_Demo
    {
        get
        {
            return ResourceManager.GetString("Res_Demo", resourceCulture);
        }
    }

    public static string Res_Department
    {
        get
        {
            return ResourceManager.GetString("Res_Department", resourceCulture);
        }
    }

    public static string Res_Deposit
    {
        get
        {
            return ResourceManager.GetString("Res_Deposit", resourceCulture);
        }
    }

    public static string Res_DepositCollection
    {
        get
        {
            return ResourceManager.GetString("Res_DepositCollection", resourceCulture);
        }
    }

    public static string Res_DepositOnTheSameDay
    {
        get
        {
            return ResourceManager.GetString("Res_DepositOnTheSameDay", resourceCulture);
        }
    }

    public static string Res_Depth
    {
        get
        {
            return ResourceManager.GetString("Res_Depth", resourceCulture);
        }
    }

    public static string Res_Description
    {
        get
        {
            return ResourceManager.GetString("Res_Description", resourceCulture);
        }
    }

    public static string Res_DescriptionOfDocCSVFileScanningFormatXls
    {
        get
        {
            return ResourceManager.GetString("Res_DescriptionOfDocCSVFileScanningFormatXls", resourceCulture);
        }
    }

    public static string Res_DescriptionOfFieldsForAutomaticExportOfAssetInformation
    {
        get
        {
            return ResourceManager.GetString("Res_DescriptionOfFieldsForAutomaticExportOfAssetInformation", resourceCulture);
        }
    }

    public static string Res_DescriptionOfIntraDayTradingFormatOfFollowUpXls
    {
        get
        {
            return ResourceManager.GetString("Res_DescriptionOfIntraDayTradingFormatOfFollowUpXls", resourceCulture);
        }
    }

    public static string Res_DesignatedContract
    {
        get
        {
            return ResourceManager.GetString("Res_DesignatedContract", resourceCulture);
        }
    }

    public static string Res_DesignatedContractRepayment
    {
        get
        {
            return ResourceManager.GetString("Res_DesignatedContractRepayment", resourceCulture);
        }
    }

    public static string Res_DesignatedPrice1TodayOpeningPrice2YesterdayClosingPrice3
    {
        get
        {
            return ResourceManager.GetString("Res_DesignatedPrice1TodayOpeningPrice2YesterdayClosingPrice3", resourceCulture);
        }
    }

    public static string Res_DesignatedQuantityShouldBeGreaterThan0
    {
        get
        {
            return ResourceManager.GetString("Res_DesignatedQuantityShouldBeGreaterThan0", resourceCulture);
        }
    }

    public static string Res_DesignatedReturn
    {
        get
        {
            return ResourceManager.GetString("Res_DesignatedReturn", resourceCulture);
        }
    }

    public static string Res_Detail
    {
        get
        {
            return ResourceManager.GetString("Res_Detail", resourceCulture);
        }
    }

    public static string Res_DetailedDataOfBackTesting
    {
        get
        {
            return ResourceManager.GetString("Res_DetailedDataOfBackTesting", resourceCulture);
        }
    }

    public static string Res_Details
    {
        get
        {
            return ResourceManager.GetString("Res_Details", resourceCulture);
        }
    }

    public static string Res_DetailsOfDayBackTest
    {
        get
        {
            return ResourceManager.GetString("Res_DetailsOfDayBackTest", resourceCulture);
        }
    }

    public static string Res_DetailsOfFeesToBeDeducted
    {
        get
        {
            return ResourceManager.GetString("Res_DetailsOfFeesToBeDeducted", resourceCulture);
        }
    }

    public static string Res_DeutscheBoerse
    {
        get
        {
            return ResourceManager.GetString("Res_DeutscheBoerse", resourceCulture);
        }
    }

    public static string Res_Deviate
    {
        get
        {
            return ResourceManager.GetString("Res_Deviate", resourceCulture);
        }
    }

    public static string Res_DifferenceBetweenSalesAndPurchaseAmount
    {
        get
        {
            return ResourceManager.GetString("Res_DifferenceBetweenSalesAndPurchaseAmount", resourceCulture);
        }
    }

    public static string Res_DifferentFromLocalMACAddressInformation
    {
        get
        {
            return ResourceManager.GetString("Res_DifferentFromLocalMACAddressInformation", resourceCulture);
        }
    }

    public static string Res_Direction
    {
        get
        {
            return ResourceManager.GetString("Res_Direction", resourceCulture);
        }
    }

    public static string Res_DirectionOfOpeningPositionAndClosingPosition
    {
        get
        {
            return ResourceManager.GetString("Res_DirectionOfOpeningPositionAndClosingPosition", resourceCulture);
        }
    }

    public static string Res_DirectLeveragedIndexTrading
    {
        get
        {
            return ResourceManager.GetString("Res_DirectLeveragedIndexTrading", resourceCulture);
        }
    }

    public static string Res_Directory
    {
        get
        {
            return ResourceManager.GetString("Res_Directory", resourceCulture);
        }
    }

    public static string Res_DirectRepayment
    {
        get
        {
            return ResourceManager.GetString("Res_DirectRepayment", resourceCulture);
        }
    }

    public static string Res_DisableKeyboardSprites
    {
        get
        {
            return ResourceManager.GetString("Res_DisableKeyboardSprites", resourceCulture);
        }
    }

    public static string Res_Disconnected
    {
        get
        {
            return ResourceManager.GetString("Res_Disconnected", resourceCulture);
        }
    }

    public static string Res_Discount
    {
        get
        {
            return ResourceManager.GetString("Res_Discount", resourceCulture);
        }
    }

    public static string Res_Discount_ZheJia
    {
        get
        {
            return ResourceManager.GetString("Res_Discount_ZheJia", resourceCulture);
        }
    }

    public static string Res_DiscountAndPremiumPrice
    {
        get
        {
            return ResourceManager.GetString("Res_DiscountAndPremiumPrice", resourceCulture);
        }
    }

    public static string Res_DiscountArbitrage
    {
        get
        {
            return ResourceManager.GetString("Res_DiscountArbitrage", resourceCulture);
        }
    }

    public static string Res_DiscountArbitrageAutomaticRedemption
    {
        get
        {
            return ResourceManager.GetString("Res_DiscountArbitrageAutomaticRedemption", resourceCulture);
        }
    }

    public static string Res_DiskScanningFrequencySEC
    {
        get
        {
            return ResourceManager.GetString("Res_DiskScanningFrequencySEC", resourceCulture);
        }
    }

    public static string Res_DismantlingQuantity
    {
        get
        {
            return ResourceManager.GetString("Res_DismantlingQuantity", resourceCulture);
        }
    }

    public static string Res_Dismiss
    {
        get
        {
            return ResourceManager.GetString("Res_Dismiss", resourceCulture);
        }
    }

    public static string Res_DismissQuantity
    {
        get
        {
            return ResourceManager.GetString("Res_DismissQuantity", resourceCulture);
        }
    }

    public static string Res_DisplayAcctDetails
    {
        get
        {
            return ResourceManager.GetString("Res_DisplayAcctDetails", resourceCulture);
        }
    }

    public static string Res_DisplayAcctRemark
    {
        get
        {
            return ResourceManager.GetString("Res_DisplayAcctRemark", resourceCulture);
        }
    }

    public static string Res_DisplayCommandBox
    {
        get
        {
            return ResourceManager.GetString("Res_DisplayCommandBox", resourceCulture);
        }
    }

    public static string Res_DisplayCustomerNumber
    {
        get
        {
            return ResourceManager.GetString("Res_DisplayCustomerNumber", resourceCulture);
        }
    }

    public static string Res_DisplayLeverageIndexDetails
    {
        get
        {
            return ResourceManager.GetString("Res_DisplayLeverageIndexDetails", resourceCulture);
        }
    }

    public static string Res_Displaymarkettransactionvolume
    {
        get
        {
            return ResourceManager.GetString("Res_Displaymarkettransactionvolume", resourceCulture);
        }
    }

    public static string Res_DisplayMultipleAccounts
    {
        get
        {
            return ResourceManager.GetString("Res_DisplayMultipleAccounts", resourceCulture);
        }
    }

    public static string Res_DisplayOfRedemptionCapInShanghaiMarketByTradingVolume
    {
        get
        {
            return ResourceManager.GetString("Res_DisplayOfRedemptionCapInShanghaiMarketByTradingVolume", resourceCulture);
        }
    }

    public static string Res_DisplayProductCode
    {
        get
        {
            return ResourceManager.GetString("Res_DisplayProductCode", resourceCulture);
        }
    }

    public static string Res_DisplayShortAccounts
    {
        get
        {
            return ResourceManager.GetString("Res_DisplayShortAccounts", resourceCulture);
        }
    }

    public static string Res_DisplayTargetCouponSourceContract
    {
        get
        {
            return ResourceManager.GetString("Res_DisplayTargetCouponSourceContract", resourceCulture);
        }
    }

    public static string Res_DisplayTheMarketUpdateTime
    {
        get
        {
            return ResourceManager.GetString("Res_DisplayTheMarketUpdateTime", resourceCulture);
        }
    }

    public static string Res_Displaytransactionproportion
    {
        get
        {
            return ResourceManager.GetString("Res_Displaytransactionproportion", resourceCulture);
        }
    }

    public static string Res_Distribution
    {
        get
        {
            return ResourceManager.GetString("Res_Distribution", resourceCulture);
        }
    }

    public static string Res_DistributionAccordingToAvailableProportion
    {
        get
        {
            return ResourceManager.GetString("Res_DistributionAccordingToAvailableProportion", resourceCulture);
        }
    }

    public static string Res_DistributionOfIndividualShares_GeGuFenPei
    {
        get
        {
            return ResourceManager.GetString("Res_DistributionOfIndividualShares_GeGuFenPei", resourceCulture);
        }
    }

    public static string Res_WELLAVEXAccessRightTips
    {
        get
        {
            return ResourceManager.GetString("Res_WELLAVEXAccessRightTips", resourceCulture);
        }
    }

    public static string Res_WELLAVEXAlgoTips
    {
        get
        {
            return ResourceManager.GetString("Res_WELLAVEXAlgoTips", resourceCulture);
        }
    }

    public static string Res_WELLAVEXAvailableMargin
    {
        get
        {
            return ResourceManager.GetString("Res_WELLAVEXAvailableMargin", resourceCulture);
        }
    }

    public static string Res_WELLAVEXFinCreditTips
    {
        get
        {
            return ResourceManager.GetString("Res_WELLAVEXFinCreditTips", resourceCulture);
        }
    }

    public static string Res_WELLAVEXFreeMarginTips
    {
        get
        {
            return ResourceManager.GetString("Res_WELLAVEXFreeMarginTips", resourceCulture);
        }
    }

    public static string Res_WELLAVEXInitAmtTips
    {
        get
        {
            return ResourceManager.GetString("Res_WELLAVEXInitAmtTips", resourceCulture);
        }
    }

    public static string Res_WELLAVEXLineOfCredit
    {
        get
        {
            return ResourceManager.GetString("Res_WELLAVEXLineOfCredit", resourceCulture);
        }
    }

    public static string Res_DMAAlgorithm
    {
        get
        {
            return ResourceManager.GetString("Res_DMAAlgorithm", resourceCulture);
        }
    }

    public static string Res_DocAccountWarehouseCreationFormatDescriptionXls
    {
        get
        {
            return ResourceManager.GetString("Res_DocAccountWarehouseCreationFormatDescriptionXls", resourceCulture);
        }
    }

    public static string Res_DocGridTransactionFileFormatDescriptionXls
    {
        get
        {
            return ResourceManager.GetString("Res_DocGridTransactionFileFormatDescriptionXls", resourceCulture);
        }
    }

    public static string Res_DocPolicyGeneralFormatDescriptionXls
    {
        get
        {
            return ResourceManager.GetString("Res_DocPolicyGeneralFormatDescriptionXls", resourceCulture);
        }
    }

    public static string Res_DocProfitStopLossParameterDescriptionXls
    {
        get
        {
            return ResourceManager.GetString("Res_DocProfitStopLossParameterDescriptionXls", resourceCulture);
        }
    }

    public static string Res_DocRedshiftCombinedOrderImportFileDescriptionXls
    {
        get
        {
            return ResourceManager.GetString("Res_DocRedshiftCombinedOrderImportFileDescriptionXls", resourceCulture);
        }
    }

    public static string Res_DocumentScanning
    {
        get
        {
            return ResourceManager.GetString("Res_DocumentScanning", resourceCulture);
        }
    }

    public static string Res_DocumentScanningAndRepayment
    {
        get
        {
            return ResourceManager.GetString("Res_DocumentScanningAndRepayment", resourceCulture);
        }
    }

    public static string Res_DocumentScanningTransactionInstructions
    {
        get
        {
            return ResourceManager.GetString("Res_DocumentScanningTransactionInstructions", resourceCulture);
        }
    }

    public static string Res_DoesItIncludeTaxMarketOriented
    {
        get
        {
            return ResourceManager.GetString("Res_DoesItIncludeTaxMarketOriented", resourceCulture);
        }
    }

    public static string Res_DoesItIncludeTaxNonmarketOriented
    {
        get
        {
            return ResourceManager.GetString("Res_DoesItIncludeTaxNonmarketOriented", resourceCulture);
        }
    }

    public static string Res_DoesNotExistPleaseConfirmTheInputSuchAsWhetherToInputMoreOrLess
    {
        get
        {
            return ResourceManager.GetString("Res_DoesNotExistPleaseConfirmTheInputSuchAsWhetherToInputMoreOrLess", resourceCulture);
        }
    }

    public static string Res_DomesticBonds
    {
        get
        {
            return ResourceManager.GetString("Res_DomesticBonds", resourceCulture);
        }
    }

    public static string Res_DomesticSwapValuationSheet
    {
        get
        {
            return ResourceManager.GetString("Res_DomesticSwapValuationSheet", resourceCulture);
        }
    }

    public static string Res_DoneForDay
    {
        get
        {
            return ResourceManager.GetString("Res_DoneForDay", resourceCulture);
        }
    }
}
