namespace System
{


    public partial class Ui_zh_Hans
    {

        public static string Res_TotalSalesAmount
        {
            get
            {
                return ResourceManager.GetString("Res_TotalSalesAmount", resourceCulture);
            }
        }

        public static string Res_TotalSalesThreshold
        {
            get
            {
                return ResourceManager.GetString("Res_TotalSalesThreshold", resourceCulture);
            }
        }

        public static string Res_TotalSalesThresholdHand
        {
            get
            {
                return ResourceManager.GetString("Res_TotalSalesThresholdHand", resourceCulture);
            }
        }

        public static string Res_TotalsAsset
        {
            get
            {
                return ResourceManager.GetString("Res_TotalsAsset", resourceCulture);
            }
        }

        public static string Res_TotalSellingVolumeBuyingWhenTheTotalSalesVolumeInTheMarketDataOf
        {
            get
            {
                return ResourceManager.GetString("Res_TotalSellingVolumeBuyingWhenTheTotalSalesVolumeInTheMarketDataOf", resourceCulture);
            }
        }

        public static string Res_TotalShares
        {
            get
            {
                return ResourceManager.GetString("Res_TotalShares", resourceCulture);
            }
        }

        public static string Res_TotalShortBuyFeeShares
        {
            get
            {
                return ResourceManager.GetString("Res_TotalShortBuyFeeShares", resourceCulture);
            }
        }

        public static string Res_TotalShortBuyRateAmount
        {
            get
            {
                return ResourceManager.GetString("Res_TotalShortBuyRateAmount", resourceCulture);
            }
        }

        public static string Res_TotalShortSellFeeShares
        {
            get
            {
                return ResourceManager.GetString("Res_TotalShortSellFeeShares", resourceCulture);
            }
        }

        public static string Res_TotalShortSellRateAmount
        {
            get
            {
                return ResourceManager.GetString("Res_TotalShortSellRateAmount", resourceCulture);
            }
        }

        public static string Res_TotalsLiabilities
        {
            get
            {
                return ResourceManager.GetString("Res_TotalsLiabilities", resourceCulture);
            }
        }

        public static string Res_TotalTargetQuantityOfSingleRound
        {
            get
            {
                return ResourceManager.GetString("Res_TotalTargetQuantityOfSingleRound", resourceCulture);
            }
        }

        public static string Res_TotalTransactions
        {
            get
            {
                return ResourceManager.GetString("Res_TotalTransactions", resourceCulture);
            }
        }

        public static string Res_TotalUnitQuantity
        {
            get
            {
                return ResourceManager.GetString("Res_TotalUnitQuantity", resourceCulture);
            }
        }

        public static string Res_TotalVolumeBuying
        {
            get
            {
                return ResourceManager.GetString("Res_TotalVolumeBuying", resourceCulture);
            }
        }

        public static string Res_TotalYield
        {
            get
            {
                return ResourceManager.GetString("Res_TotalYield", resourceCulture);
            }
        }

        public static string Res_TouchBoardBuyingWhenTheTransactionOfTheDesignatedSubjectMatter
        {
            get
            {
                return ResourceManager.GetString("Res_TouchBoardBuyingWhenTheTransactionOfTheDesignatedSubjectMatter", resourceCulture);
            }
        }

        public static string Res_TouchpadBuying
        {
            get
            {
                return ResourceManager.GetString("Res_TouchpadBuying", resourceCulture);
            }
        }

        public static string Res_TraceNo
        {
            get
            {
                return ResourceManager.GetString("Res_TraceNo", resourceCulture);
            }
        }

        public static string Res_TrackingHighStopLoss
        {
            get
            {
                return ResourceManager.GetString("Res_TrackingHighStopLoss", resourceCulture);
            }
        }

        public static string Res_TrackingHighStopLossSellSpecifiedPositionWhenTheLatestPriceOfThe
        {
            get
            {
                return ResourceManager.GetString("Res_TrackingHighStopLossSellSpecifiedPositionWhenTheLatestPriceOfThe", resourceCulture);
            }
        }

        public static string Res_TrackingIndex
        {
            get
            {
                return ResourceManager.GetString("Res_TrackingIndex", resourceCulture);
            }
        }

        public static string Res_TrackingIndexCode
        {
            get
            {
                return ResourceManager.GetString("Res_TrackingIndexCode", resourceCulture);
            }
        }

        public static string Res_TrackingIndexName
        {
            get
            {
                return ResourceManager.GetString("Res_TrackingIndexName", resourceCulture);
            }
        }

        public static string Res_TrackingIndexNameInvestmentTheme
        {
            get
            {
                return ResourceManager.GetString("Res_TrackingIndexNameInvestmentTheme", resourceCulture);
            }
        }

        public static string Res_TrackingIndexOrETF
        {
            get
            {
                return ResourceManager.GetString("Res_TrackingIndexOrETF", resourceCulture);
            }
        }

        public static string Res_TrackingStop
        {
            get
            {
                return ResourceManager.GetString("Res_TrackingStop", resourceCulture);
            }
        }

        public static string Res_TrackingTail
        {
            get
            {
                return ResourceManager.GetString("Res_TrackingTail", resourceCulture);
            }
        }

        public static string Res_Trade
        {
            get
            {
                return ResourceManager.GetString("Res_Trade", resourceCulture);
            }
        }

        public static string Res_TradeDate
        {
            get
            {
                return ResourceManager.GetString("Res_TradeDate", resourceCulture);
            }
        }

        public static string Res_TradeDateCannotBeEmpty
        {
            get
            {
                return ResourceManager.GetString("Res_TradeDateCannotBeEmpty", resourceCulture);
            }
        }

        public static string Res_TradeDateOTCCsv
        {
            get
            {
                return ResourceManager.GetString("Res_TradeDateOTCCsv", resourceCulture);
            }
        }

        public static string Res_TradeDirection
        {
            get
            {
                return ResourceManager.GetString("Res_TradeDirection", resourceCulture);
            }
        }

        public static string Res_TradeDirectionCannotBeEmpty
        {
            get
            {
                return ResourceManager.GetString("Res_TradeDirectionCannotBeEmpty", resourceCulture);
            }
        }

        public static string Res_TradeDirectionIsWrong
        {
            get
            {
                return ResourceManager.GetString("Res_TradeDirectionIsWrong", resourceCulture);
            }
        }

        public static string Res_TradeDirectionOTCCsv
        {
            get
            {
                return ResourceManager.GetString("Res_TradeDirectionOTCCsv", resourceCulture);
            }
        }

        public static string Res_TradeService
        {
            get
            {
                return ResourceManager.GetString("Res_TradeService", resourceCulture);
            }
        }

        public static string Res_TradeSetting
        {
            get
            {
                return ResourceManager.GetString("Res_TradeSetting", resourceCulture);
            }
        }

        public static string Res_TradeSpeed
        {
            get
            {
                return ResourceManager.GetString("Res_TradeSpeed", resourceCulture);
            }
        }

        public static string Res_TradeSpeedMustGreaterThanZero
        {
            get
            {
                return ResourceManager.GetString("Res_TradeSpeedMustGreaterThanZero", resourceCulture);
            }
        }

        public static string Res_TradeSummary
        {
            get
            {
                return ResourceManager.GetString("Res_TradeSummary", resourceCulture);
            }
        }

        public static string Res_TradeSvcInstructions
        {
            get
            {
                return ResourceManager.GetString("Res_TradeSvcInstructions", resourceCulture);
            }
        }

        public static string Res_TradeSvcTemplate
        {
            get
            {
                return ResourceManager.GetString("Res_TradeSvcTemplate", resourceCulture);
            }
        }

        public static string Res_TradeType
        {
            get
            {
                return ResourceManager.GetString("Res_TradeType", resourceCulture);
            }
        }

        public static string Res_Trading
        {
            get
            {
                return ResourceManager.GetString("Res_Trading", resourceCulture);
            }
        }

        public static string Res_TradingAccount
        {
            get
            {
                return ResourceManager.GetString("Res_TradingAccount", resourceCulture);
            }
        }

        public static string Res_TradingAccountName
        {
            get
            {
                return ResourceManager.GetString("Res_TradingAccountName", resourceCulture);
            }
        }

        public static string Res_TradingAccountType
        {
            get
            {
                return ResourceManager.GetString("Res_TradingAccountType", resourceCulture);
            }
        }

        public static string Res_TradingAndStoppingStocksNotSoldFallingStocksNotBuying
        {
            get
            {
                return ResourceManager.GetString("Res_TradingAndStoppingStocksNotSoldFallingStocksNotBuying", resourceCulture);
            }
        }

        public static string Res_TradingAuthority
        {
            get
            {
                return ResourceManager.GetString("Res_TradingAuthority", resourceCulture);
            }
        }

        public static string Res_TradingCommission
        {
            get
            {
                return ResourceManager.GetString("Res_TradingCommission", resourceCulture);
            }
        }

        public static string Res_TradingDirectionCannotBeEmpty
        {
            get
            {
                return ResourceManager.GetString("Res_TradingDirectionCannotBeEmpty", resourceCulture);
            }
        }

        public static string Res_TradingDirectionRestrictions
        {
            get
            {
                return ResourceManager.GetString("Res_TradingDirectionRestrictions", resourceCulture);
            }
        }

        public static string Res_TradingFrozenFunds
        {
            get
            {
                return ResourceManager.GetString("Res_TradingFrozenFunds", resourceCulture);
            }
        }

        public static string Res_TradingIsNotAllowed
        {
            get
            {
                return ResourceManager.GetString("Res_TradingIsNotAllowed", resourceCulture);
            }
        }

        public static string Res_TradingMarket
        {
            get
            {
                return ResourceManager.GetString("Res_TradingMarket", resourceCulture);
            }
        }

        public static string Res_TradingPosition
        {
            get
            {
                return ResourceManager.GetString("Res_TradingPosition", resourceCulture);
            }
        }

        public static string Res_TradingStocksDoNotBuyDownLimitStocksDoNotSell
        {
            get
            {
                return ResourceManager.GetString("Res_TradingStocksDoNotBuyDownLimitStocksDoNotSell", resourceCulture);
            }
        }

        public static string Res_TradingStocksDonTBuy
        {
            get
            {
                return ResourceManager.GetString("Res_TradingStocksDonTBuy", resourceCulture);
            }
        }

        public static string Res_TradingStyle
        {
            get
            {
                return ResourceManager.GetString("Res_TradingStyle", resourceCulture);
            }
        }

        public static string Res_TradingStyle0Tight1Normal2Wide
        {
            get
            {
                return ResourceManager.GetString("Res_TradingStyle0Tight1Normal2Wide", resourceCulture);
            }
        }

        public static string Res_TradingTargetVolume
        {
            get
            {
                return ResourceManager.GetString("Res_TradingTargetVolume", resourceCulture);
            }
        }

        public static string Res_TradingUnit
        {
            get
            {
                return ResourceManager.GetString("Res_TradingUnit", resourceCulture);
            }
        }

        public static string Res_TradingVolume
        {
            get
            {
                return ResourceManager.GetString("Res_TradingVolume", resourceCulture);
            }
        }

        public static string Res_TradingVolume_ChengJiaoLiangBi
        {
            get
            {
                return ResourceManager.GetString("Res_TradingVolume_ChengJiaoLiangBi", resourceCulture);
            }
        }

        public static string Res_TradingVolumeOfThisRound
        {
            get
            {
                return ResourceManager.GetString("Res_TradingVolumeOfThisRound", resourceCulture);
            }
        }

        public static string Res_TradingVolumeShouldBeGreaterThan0
        {
            get
            {
                return ResourceManager.GetString("Res_TradingVolumeShouldBeGreaterThan0", resourceCulture);
            }
        }

        public static string Res_TransactionalMode
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionalMode", resourceCulture);
            }
        }

        public static string Res_TransactionAmountExcludingFees
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionAmountExcludingFees", resourceCulture);
            }
        }

        public static string Res_TransactionAmountIncludingFees
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionAmountIncludingFees", resourceCulture);
            }
        }

        public static string Res_TransactionAndQueryStatistics
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionAndQueryStatistics", resourceCulture);
            }
        }

        public static string Res_TransactionBuy
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionBuy", resourceCulture);
            }
        }

        public static string Res_TransactionCost
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionCost", resourceCulture);
            }
        }

        public static string Res_TransactionDate
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionDate", resourceCulture);
            }
        }

        public static string Res_TransactionDeclarationRatio
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionDeclarationRatio", resourceCulture);
            }
        }

        public static string Res_TransactionDetailsSubscriptionFailed
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionDetailsSubscriptionFailed", resourceCulture);
            }
        }

        public static string Res_TransactionFees
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionFees", resourceCulture);
            }
        }

        public static string Res_TransactionNumber
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionNumber", resourceCulture);
            }
        }

        public static string Res_TransactionParameters
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionParameters", resourceCulture);
            }
        }

        public static string Res_TransactionPlan
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionPlan", resourceCulture);
            }
        }

        public static string Res_TransactionPlanStatus
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionPlanStatus", resourceCulture);
            }
        }

        public static string Res_TransactionPlanType
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionPlanType", resourceCulture);
            }
        }

        public static string Res_TransactionProportion_Percentage
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionProportion_Percentage", resourceCulture);
            }
        }

        public static string Res_TransactionRatio
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionRatio", resourceCulture);
            }
        }

        public static string Res_TransactionServerConnectionFailed
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionServerConnectionFailed", resourceCulture);
            }
        }

        public static string Res_TransactionServerConnectionInterrupted
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionServerConnectionInterrupted", resourceCulture);
            }
        }

        public static string Res_TransactionServerConnectionRecovery
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionServerConnectionRecovery", resourceCulture);
            }
        }

        public static string Res_TransactionService
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionService", resourceCulture);
            }
        }

        public static string Res_TransactionsProportion
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionsProportion", resourceCulture);
            }
        }

        public static string Res_TransactionStatistics
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionStatistics", resourceCulture);
            }
        }

        public static string Res_TransactionTime
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionTime", resourceCulture);
            }
        }

        public static string Res_TransactionType
        {
            get
            {
                return ResourceManager.GetString("Res_TransactionType", resourceCulture);
            }
        }

        public static string Res_TransfeQuota
        {
            get
            {
                return ResourceManager.GetString("Res_TransfeQuota", resourceCulture);
            }
        }

        public static string Res_Transfer
        {
            get
            {
                return ResourceManager.GetString("Res_Transfer", resourceCulture);
            }
        }

        public static string Res_TransferableAmount
        {
            get
            {
                return ResourceManager.GetString("Res_TransferableAmount", resourceCulture);
            }
        }

        public static string Res_TransferableAmountEx
        {
            get
            {
                return ResourceManager.GetString("Res_TransferableAmountEx", resourceCulture);
            }
        }

        public static string Res_TransferableMargin
        {
            get
            {
                return ResourceManager.GetString("Res_TransferableMargin", resourceCulture);
            }
        }

        public static string Res_TransferableQuantity
        {
            get
            {
                return ResourceManager.GetString("Res_TransferableQuantity", resourceCulture);
            }
        }

        public static string Res_TransferableQuota
        {
            get
            {
                return ResourceManager.GetString("Res_TransferableQuota", resourceCulture);
            }
        }

        public static string Res_TransferAmount
        {
            get
            {
                return ResourceManager.GetString("Res_TransferAmount", resourceCulture);
            }
        }

        public static string Res_TransferAmountCannotBeEmpty
        {
            get
            {
                return ResourceManager.GetString("Res_TransferAmountCannotBeEmpty", resourceCulture);
            }
        }

        public static string Res_TransferBackQuantity
        {
            get
            {
                return ResourceManager.GetString("Res_TransferBackQuantity", resourceCulture);
            }
        }

        public static string Res_TransferDirection
        {
            get
            {
                return ResourceManager.GetString("Res_TransferDirection", resourceCulture);
            }
        }

        public static string Res_TransferDirectionCannotBeEmpty
        {
            get
            {
                return ResourceManager.GetString("Res_TransferDirectionCannotBeEmpty", resourceCulture);
            }
        }

        public static string Res_TransferDirectionSubmissionOfGuaranteedSecurities1ReturnOf
        {
            get
            {
                return ResourceManager.GetString("Res_TransferDirectionSubmissionOfGuaranteedSecurities1ReturnOf", resourceCulture);
            }
        }

        public static string Res_TransferFeeOfShanghaiStockExchange
        {
            get
            {
                return ResourceManager.GetString("Res_TransferFeeOfShanghaiStockExchange", resourceCulture);
            }
        }

        public static string Res_TransferFromShanghaiToShenzhen
        {
            get
            {
                return ResourceManager.GetString("Res_TransferFromShanghaiToShenzhen", resourceCulture);
            }
        }

        public static string Res_TransferFromShanghaiToShenzhen1TransferFromShenzhenToShanghai2
        {
            get
            {
                return ResourceManager.GetString("Res_TransferFromShanghaiToShenzhen1TransferFromShenzhenToShanghai2", resourceCulture);
            }
        }

        public static string Res_TransferFromShenzhenToShanghai
        {
            get
            {
                return ResourceManager.GetString("Res_TransferFromShenzhenToShanghai", resourceCulture);
            }
        }

        public static string Res_TransferFunds
        {
            get
            {
                return ResourceManager.GetString("Res_TransferFunds", resourceCulture);
            }
        }

        public static string Res_TransferIn
        {
            get
            {
                return ResourceManager.GetString("Res_TransferIn", resourceCulture);
            }
        }

        public static string Res_TransferInAccount
        {
            get
            {
                return ResourceManager.GetString("Res_TransferInAccount", resourceCulture);
            }
        }

        public static string Res_TransferInAmount
        {
            get
            {
                return ResourceManager.GetString("Res_TransferInAmount", resourceCulture);
            }
        }

        public static string Res_TransferInNode
        {
            get
            {
                return ResourceManager.GetString("Res_TransferInNode", resourceCulture);
            }
        }

        public static string Res_TransferMode
        {
            get
            {
                return ResourceManager.GetString("Res_TransferMode", resourceCulture);
            }
        }

        public static string Res_Transfernumber
        {
            get
            {
                return ResourceManager.GetString("Res_Transfernumber", resourceCulture);
            }
        }

        public static string Res_TransferNumberCannotBeEmpty
        {
            get
            {
                return ResourceManager.GetString("Res_TransferNumberCannotBeEmpty", resourceCulture);
            }
        }

        public static string Res_TransferOfCollateralInBatches
        {
            get
            {
                return ResourceManager.GetString("Res_TransferOfCollateralInBatches", resourceCulture);
            }
        }

        public static string Res_TransferOfFunds
        {
            get
            {
                return ResourceManager.GetString("Res_TransferOfFunds", resourceCulture);
            }
        }

        public static string Res_TransferOfFundsForAdditionalPositions
        {
            get
            {
                return ResourceManager.GetString("Res_TransferOfFundsForAdditionalPositions", resourceCulture);
            }
        }

        public static string Res_TransferOut
        {
            get
            {
                return ResourceManager.GetString("Res_TransferOut", resourceCulture);
            }
        }

        public static string Res_TransferOutAccountNumber
        {
            get
            {
                return ResourceManager.GetString("Res_TransferOutAccountNumber", resourceCulture);
            }
        }

        public static string Res_TransferOutAmount
        {
            get
            {
                return ResourceManager.GetString("Res_TransferOutAmount", resourceCulture);
            }
        }

        public static string Res_TransferOutFastTrade
        {
            get
            {
                return ResourceManager.GetString("Res_TransferOutFastTrade", resourceCulture);
            }
        }

        public static string Res_TransferOutFunds
        {
            get
            {
                return ResourceManager.GetString("Res_TransferOutFunds", resourceCulture);
            }
        }

        public static string Res_TransferOutNode
        {
            get
            {
                return ResourceManager.GetString("Res_TransferOutNode", resourceCulture);
            }
        }

        public static string Res_TransferOutOTC
        {
            get
            {
                return ResourceManager.GetString("Res_TransferOutOTC", resourceCulture);
            }
        }

        public static string Res_TransferQuantity
        {
            get
            {
                return ResourceManager.GetString("Res_TransferQuantity", resourceCulture);
            }
        }

        public static string Res_TransferQuantityMustBe
        {
            get
            {
                return ResourceManager.GetString("Res_TransferQuantityMustBe", resourceCulture);
            }
        }

        public static string Res_TransferQuantityShouldBeGreaterThanZero
        {
            get
            {
                return ResourceManager.GetString("Res_TransferQuantityShouldBeGreaterThanZero", resourceCulture);
            }
        }

        public static string Res_TransferToFastTrade
        {
            get
            {
                return ResourceManager.GetString("Res_TransferToFastTrade", resourceCulture);
            }
        }

        public static string Res_TransferToReserve
        {
            get
            {
                return ResourceManager.GetString("Res_TransferToReserve", resourceCulture);
            }
        }

        public static string Res_TransferType
        {
            get
            {
                return ResourceManager.GetString("Res_TransferType", resourceCulture);
            }
        }

        public static string Res_TransferTypeCannotBeEmpty
        {
            get
            {
                return ResourceManager.GetString("Res_TransferTypeCannotBeEmpty", resourceCulture);
            }
        }

        public static string Res_TreasuryBondFutures
        {
            get
            {
                return ResourceManager.GetString("Res_TreasuryBondFutures", resourceCulture);
            }
        }

        public static string Res_Trigger
        {
            get
            {
                return ResourceManager.GetString("Res_Trigger", resourceCulture);
            }
        }

        public static string Res_TriggerBasis
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerBasis", resourceCulture);
            }
        }

        public static string Res_TriggerDelegation
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerDelegation", resourceCulture);
            }
        }

        public static string Res_Triggered
        {
            get
            {
                return ResourceManager.GetString("Res_Triggered", resourceCulture);
            }
        }

        public static string Res_TriggeredClientTransactionRiskControl
        {
            get
            {
                return ResourceManager.GetString("Res_TriggeredClientTransactionRiskControl", resourceCulture);
            }
        }

        public static string Res_TriggerPoint
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerPoint", resourceCulture);
            }
        }

        public static string Res_TriggerPrice
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerPrice", resourceCulture);
            }
        }

        public static string Res_TriggerPriceDifferenceMustBe0
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerPriceDifferenceMustBe0", resourceCulture);
            }
        }

        public static string Res_TriggerRiskControl
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerRiskControl", resourceCulture);
            }
        }

        public static string Res_TriggerSpread
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerSpread", resourceCulture);
            }
        }

        public static string Res_TriggerSpread_Percentage
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerSpread_Percentage", resourceCulture);
            }
        }

        public static string Res_TriggerTheRiskControlOfRejection
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerTheRiskControlOfRejection", resourceCulture);
            }
        }

        public static string Res_TriggerTime
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerTime", resourceCulture);
            }
        }

        public static string Res_TriggerType
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerType", resourceCulture);
            }
        }

        public static string Res_TriggerTypeValue
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerTypeValue", resourceCulture);
            }
        }

        public static string Res_TriggerValue
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerValue", resourceCulture);
            }
        }

        public static string Res_TriggerValue0YuanPointTriggerValue1YuanPoint
        {
            get
            {
                return ResourceManager.GetString("Res_TriggerValue0YuanPointTriggerValue1YuanPoint", resourceCulture);
            }
        }

        public static string Res_TroubleshootingOfLoginFailure
        {
            get
            {
                return ResourceManager.GetString("Res_TroubleshootingOfLoginFailure", resourceCulture);
            }
        }

        public static string Res_Trustee
        {
            get
            {
                return ResourceManager.GetString("Res_Trustee", resourceCulture);
            }
        }

        public static string Res_TryAgainInSeconds
        {
            get
            {
                return ResourceManager.GetString("Res_TryAgainInSeconds", resourceCulture);
            }
        }

        public static string Res_TryingToConnectToTheTransactionServer_Ellipsis
        {
            get
            {
                return ResourceManager.GetString("Res_TryingToConnectToTheTransactionServer_Ellipsis", resourceCulture);
            }
        }

        public static string Res_TryToConnectToTheMarketServer_Ellipsis
        {
            get
            {
                return ResourceManager.GetString("Res_TryToConnectToTheMarketServer_Ellipsis", resourceCulture);
            }
        }

        public static string Res_TTradeAutomaticExportExecutionStatisticsInformationCompletedFile
        {
            get
            {
                return ResourceManager.GetString("Res_TTradeAutomaticExportExecutionStatisticsInformationCompletedFile", resourceCulture);
            }
        }

        public static string Res_TurningDirection
        {
            get
            {
                return ResourceManager.GetString("Res_TurningDirection", resourceCulture);
            }
        }

        public static string Res_TurningPointBuySpread
        {
            get
            {
                return ResourceManager.GetString("Res_TurningPointBuySpread", resourceCulture);
            }
        }

        public static string Res_TurnOffAutoScan
        {
            get
            {
                return ResourceManager.GetString("Res_TurnOffAutoScan", resourceCulture);
            }
        }

        public static string Res_TurnOffLogScrolling
        {
            get
            {
                return ResourceManager.GetString("Res_TurnOffLogScrolling", resourceCulture);
            }
        }

        public static string Res_TurnOffTheOutputOfSomeSpecificHeavyLogsOnTheClient
        {
            get
            {
                return ResourceManager.GetString("Res_TurnOffTheOutputOfSomeSpecificHeavyLogsOnTheClient", resourceCulture);
            }
        }

        public static string Res_TurnoverRate
        {
            get
            {
                return ResourceManager.GetString("Res_TurnoverRate", resourceCulture);
            }
        }

        public static string Res_TurnToNormal
        {
            get
            {
                return ResourceManager.GetString("Res_TurnToNormal", resourceCulture);
            }
        }

        public static string Res_TWAPAlgo
        {
            get
            {
                return ResourceManager.GetString("Res_TWAPAlgo", resourceCulture);
            }
        }

        public static string Res_Two
        {
            get
            {
                return ResourceManager.GetString("Res_Two", resourceCulture);
            }
        }

        public static string Res_TwoLegs
        {
            get
            {
                return ResourceManager.GetString("Res_TwoLegs", resourceCulture);
            }
        }

        public static string Res_TwoTicksFloatingOnTheFirstPrice_NumberUpper
        {
            get
            {
                return ResourceManager.GetString("Res_TwoTicksFloatingOnTheFirstPrice_NumberUpper", resourceCulture);
            }
        }

        public static string Res_Type
        {
            get
            {
                return ResourceManager.GetString("Res_Type", resourceCulture);
            }
        }

        public static string Res_Type_LeiXing
        {
            get
            {
                return ResourceManager.GetString("Res_Type_LeiXing", resourceCulture);
            }
        }

        public static string Res_TypeOfCirculationNatureOfShares
        {
            get
            {
                return ResourceManager.GetString("Res_TypeOfCirculationNatureOfShares", resourceCulture);
            }
        }

        public static string Res_UKShares
        {
            get
            {
                return ResourceManager.GetString("Res_UKShares", resourceCulture);
            }
        }

        public static string Res_UnableToClearSectionInINIFile
        {
            get
            {
                return ResourceManager.GetString("Res_UnableToClearSectionInINIFile", resourceCulture);
            }
        }

        public static string Res_UnableToGetHistoricalMovingAverage
        {
            get
            {
                return ResourceManager.GetString("Res_UnableToGetHistoricalMovingAverage", resourceCulture);
            }
        }

        public static string Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether
        {
            get
            {
                return ResourceManager.GetString("Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether", resourceCulture);
            }
        }

        public static string Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether_WuFaHuoQuZhangHuLianJieXinXiQingQueRenZhangHuShiFouYouWuWangLuoShiFouZhengChang
        {
            get
            {
                return ResourceManager.GetString("Res_UnableToObtainAccountConnectionIPInformationPleaseConfirmWhether_WuFaHuoQuZhangHuLianJieXinXiQingQueRenZhangHuShiFouYouWuWangLuoShiFouZhengChang", resourceCulture);
            }
        }

        public static string Res_UnableToObtainYesterdayLowestPrice
        {
            get
            {
                return ResourceManager.GetString("Res_UnableToObtainYesterdayLowestPrice", resourceCulture);
            }
        }

        public static string Res_UnableToStart
        {
            get
            {
                return ResourceManager.GetString("Res_UnableToStart", resourceCulture);
            }
        }

        public static string Res_UnallocatedQuantity
        {
            get
            {
                return ResourceManager.GetString("Res_UnallocatedQuantity", resourceCulture);
            }
        }

        public static string Res_Unauthorized
        {
            get
            {
                return ResourceManager.GetString("Res_Unauthorized", resourceCulture);
            }
        }

        public static string Res_Unauthorized_WeiShouQuan
        {
            get
            {
                return ResourceManager.GetString("Res_Unauthorized_WeiShouQuan", resourceCulture);
            }
        }

        public static string Res_UnauthorizedInvestmentAdviser
        {
            get
            {
                return ResourceManager.GetString("Res_UnauthorizedInvestmentAdviser", resourceCulture);
            }
        }

        public static string Res_UnauthorizedPleaseContactAdministrator
        {
            get
            {
                return ResourceManager.GetString("Res_UnauthorizedPleaseContactAdministrator", resourceCulture);
            }
        }

        public static string Res_Unclassified
        {
            get
            {
                return ResourceManager.GetString("Res_Unclassified", resourceCulture);
            }
        }

        public static string Res_UnclearPleaseSpecifyTheMarket
        {
            get
            {
                return ResourceManager.GetString("Res_UnclearPleaseSpecifyTheMarket", resourceCulture);
            }
        }

        public static string Res_Under
        {
            get
            {
                return ResourceManager.GetString("Res_Under", resourceCulture);
            }
        }

        public static string Res_UnderCostPrice
        {
            get
            {
                return ResourceManager.GetString("Res_UnderCostPrice", resourceCulture);
            }
        }

        public static string Res_Underlying
        {
            get
            {
                return ResourceManager.GetString("Res_Underlying", resourceCulture);
            }
        }

        public static string Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade
        {
            get
            {
                return ResourceManager.GetString("Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade", resourceCulture);
            }
        }

        public static string Res_UnderlyingIndex
        {
            get
            {
                return ResourceManager.GetString("Res_UnderlyingIndex", resourceCulture);
            }
        }

        public static string Res_UnderlyingSummary
        {
            get
            {
                return ResourceManager.GetString("Res_UnderlyingSummary", resourceCulture);
            }
        }

        public static string Res_Underlyingtargetstockquery
        {
            get
            {
                return ResourceManager.GetString("Res_Underlyingtargetstockquery", resourceCulture);
            }
        }

        public static string Res_Unequal
        {
            get
            {
                return ResourceManager.GetString("Res_Unequal", resourceCulture);
            }
        }

        public static string Res_Unexecuted
        {
            get
            {
                return ResourceManager.GetString("Res_Unexecuted", resourceCulture);
            }
        }

        public static string Res_Unfinished
        {
            get
            {
                return ResourceManager.GetString("Res_Unfinished", resourceCulture);
            }
        }

        public static string Res_UnfinishedContractQuery
        {
            get
            {
                return ResourceManager.GetString("Res_UnfinishedContractQuery", resourceCulture);
            }
        }
    }
}
