namespace System {
    public partial class Ui_zh_Hans {
        
        public static string Res_AreYouSureYouWantToClearOrdersOrdersAndTransactionDocuments {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearOrdersOrdersAndTransactionDocuments", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearTheAutomaticScanFailureCommandFile {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearTheAutomaticScanFailureCommandFile", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearTheExecutionStatisticsFile {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearTheExecutionStatisticsFile", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearTheOrderAndOrderFile {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearTheOrderAndOrderFile", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearTheOrderFlowFile {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearTheOrderFlowFile", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearTheOutputContentsSuchAsInstructionsAnd {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearTheOutputContentsSuchAsInstructionsAnd", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearTheOutputContentsSuchAsInstructionsAnd_QueDingYaoQingKongDangQianZhiLingWenJianZhongDeZhiLingHeZiChanDingDanDengShuChuNeiRongBingQieQieHuanDaoFeiJiaChangZiJinZhangHaoWenJianGeShiMaJiaChangZiJinZhangHaoGeShiDeZiJinZhangHaoZiDuanChangDuWeiWeiFeiJiaChangDeZiJinZhangHaoZiDuanChangDuWeiWeiQieHuanQianQingWuBiZuoHaoJianRongXingCeShiHeYanZheng {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearTheOutputContentsSuchAsInstructionsAnd_QueDingYaoQingKongDangQianZhiLingWenJianZhongDeZhiLingHeZiChanDingDanDengShuChuNeiRongBingQieQieHuanDaoFeiJiaChangZiJinZhangHaoWenJianGeShiMaJiaChangZiJinZhangHaoGeShiDeZiJinZhangHaoZiDuanChangDuWeiWeiFeiJiaChangDeZiJinZhangHaoZiDuanChangDuWeiWeiQieHuanQianQingWuBiZuoHaoJianRongXingCeShiHeYanZheng", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearTheOutputContentSuchAsAssetOrderAnd {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearTheOutputContentSuchAsAssetOrderAnd", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearTheOutputContentSuchAsAssetOrderAnd_QueDingYaoQingKongZiChanDingDanDengShuChuNeiRongBingQieQieHuanDaoFeiJiaChangZiJinZhangHaoWenJianGeShiMaJiaChangZiJinZhangHaoGeShiDeZiJinZhangHaoZiDuanChangDuWeiWeiFeiJiaChangDeZiJinZhangHaoZiDuanChangDuWeiWeiQieHuanQianQingWuBiZuoHaoJianRongXingCeShiHeYanZheng {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearTheOutputContentSuchAsAssetOrderAnd_QueDingYaoQingKongZiChanDingDanDengShuChuNeiRongBingQieQieHuanDaoFeiJiaChangZiJinZhangHaoWenJianGeShiMaJiaChangZiJinZhangHaoGeShiDeZiJinZhangHaoZiDuanChangDuWeiWeiFeiJiaChangDeZiJinZhangHaoZiDuanChangDuWeiWeiQieHuanQianQingWuBiZuoHaoJianRongXingCeShiHeYanZheng", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearTheScanOrderFormatFailureCommandFile {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearTheScanOrderFormatFailureCommandFile", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClearTheTransactionDocuments {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClearTheTransactionDocuments", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToClose {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToClose", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToCloseIt {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToCloseIt", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToCloseTheTransactionQuickly {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToCloseTheTransactionQuickly", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToContinueExercising {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToContinueExercising", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToDelete {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToDelete", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToDeleteTheCombination {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToDeleteTheCombination", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToDeleteTheSelected {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToDeleteTheSelected", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToDeleteTheSelected_QueDingYaoShanChuXuanZhongDe {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToDeleteTheSelected_QueDingYaoShanChuXuanZhongDe", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToDeleteThisGroup {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToDeleteThisGroup", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToDeleteThisSplitOrder {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToDeleteThisSplitOrder", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToEmptyTheCommandFile {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToEmptyTheCommandFile", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToExecuteThisSplitOrder {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToExecuteThisSplitOrder", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToExit {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToExit", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToExtendTheSelectedOne {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToExtendTheSelectedOne", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToNoLongerDisplayUnauthorizedPolicies {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToNoLongerDisplayUnauthorizedPolicies", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToPauseTheSelected {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToPauseTheSelected", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToPerformSweepSellForAllPositions {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToPerformSweepSellForAllPositions", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToPerformSweepSellOnTheSelectedPosition {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToPerformSweepSellOnTheSelectedPosition", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToResumeTheSelected {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToResumeTheSelected", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToStart {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToStart", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToStartTheGroup {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToStartTheGroup", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToStopTheGroup {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToStopTheGroup", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToStopTheSelected {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToStopTheSelected", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToSubmit {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToSubmit", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToSubmitTheSelected {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToSubmitTheSelected", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToUseNewOrderStatusDict {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToUseNewOrderStatusDict", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantToUseOldOrderStatusDict {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantToUseOldOrderStatusDict", resourceCulture);
            }
        }
        
        public static string Res_AreYouSureYouWantWriteInstanceIdToRunStatisticsFile {
            get {
                return ResourceManager.GetString("Res_AreYouSureYouWantWriteInstanceIdToRunStatisticsFile", resourceCulture);
            }
        }
        
        public static string Res_ArmedPoliceSoldierCertificate {
            get {
                return ResourceManager.GetString("Res_ArmedPoliceSoldierCertificate", resourceCulture);
            }
        }
        
        public static string Res_AShares {
            get {
                return ResourceManager.GetString("Res_AShares", resourceCulture);
            }
        }
        
        public static string Res_AskIfSaveNeedVerifyAccountInfo {
            get {
                return ResourceManager.GetString("Res_AskIfSaveNeedVerifyAccountInfo", resourceCulture);
            }
        }
        
        public static string Res_AskIfYouWantToSet {
            get {
                return ResourceManager.GetString("Res_AskIfYouWantToSet", resourceCulture);
            }
        }
        
        public static string Res_AskPrice {
            get {
                return ResourceManager.GetString("Res_AskPrice", resourceCulture);
            }
        }
        
        public static string Res_AskSize {
            get {
                return ResourceManager.GetString("Res_AskSize", resourceCulture);
            }
        }
        
        public static string Res_Asset {
            get {
                return ResourceManager.GetString("Res_Asset", resourceCulture);
            }
        }
        
        public static string Res_Assetaccount {
            get {
                return ResourceManager.GetString("Res_Assetaccount", resourceCulture);
            }
        }
        
        public static string Res_AssetExportFileMustBeDBFFile {
            get {
                return ResourceManager.GetString("Res_AssetExportFileMustBeDBFFile", resourceCulture);
            }
        }
        
        public static string Res_AssetInformation {
            get {
                return ResourceManager.GetString("Res_AssetInformation", resourceCulture);
            }
        }
        
        public static string Res_AssetInformationAutoExportCSV {
            get {
                return ResourceManager.GetString("Res_AssetInformationAutoExportCSV", resourceCulture);
            }
        }
        
        public static string Res_AssetInformationAutoExportDBF {
            get {
                return ResourceManager.GetString("Res_AssetInformationAutoExportDBF", resourceCulture);
            }
        }
        
        public static string Res_AssetOutputFile {
            get {
                return ResourceManager.GetString("Res_AssetOutputFile", resourceCulture);
            }
        }
        
        public static string Res_AssetRatio_Percentage {
            get {
                return ResourceManager.GetString("Res_AssetRatio_Percentage", resourceCulture);
            }
        }
        
        public static string Res_AssetType {
            get {
                return ResourceManager.GetString("Res_AssetType", resourceCulture);
            }
        }
        
        public static string Res_AssetTypeCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_AssetTypeCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string Res_AssetTypeOTCCsv {
            get {
                return ResourceManager.GetString("Res_AssetTypeOTCCsv", resourceCulture);
            }
        }
        
        public static string Res_AssociatedDelegateParameters {
            get {
                return ResourceManager.GetString("Res_AssociatedDelegateParameters", resourceCulture);
            }
        }
        
        public static string Res_AssociationIndexCode {
            get {
                return ResourceManager.GetString("Res_AssociationIndexCode", resourceCulture);
            }
        }
        
        public static string Res_Assurestockquery {
            get {
                return ResourceManager.GetString("Res_Assurestockquery", resourceCulture);
            }
        }
        
        public static string Res_AsTheHongKongStockConnectAccountIsRMBAccountThePositionIsInHong {
            get {
                return ResourceManager.GetString("Res_AsTheHongKongStockConnectAccountIsRMBAccountThePositionIsInHong", resourceCulture);
            }
        }
        
        public static string Res_AsThereAreStillStandingOrdersNotRemovedThereIsNoWayToAccurately {
            get {
                return ResourceManager.GetString("Res_AsThereAreStillStandingOrdersNotRemovedThereIsNoWayToAccurately", resourceCulture);
            }
        }
        
        public static string Res_ASubtaskHasBeenTriggeredTheParameterCannotBeModified {
            get {
                return ResourceManager.GetString("Res_ASubtaskHasBeenTriggeredTheParameterCannotBeModified", resourceCulture);
            }
        }
        
        public static string Res_ATargetInDifferentInstancesOfTheSameTradingAccountHasBothLongAnd {
            get {
                return ResourceManager.GetString("Res_ATargetInDifferentInstancesOfTheSameTradingAccountHasBothLongAnd", resourceCulture);
            }
        }
        
        public static string Res_ATheAutoportfolioDirectoryIsLocatedInTheFolderWhereTheProgramIs {
            get {
                return ResourceManager.GetString("Res_ATheAutoportfolioDirectoryIsLocatedInTheFolderWhereTheProgramIs", resourceCulture);
            }
        }
        
        public static string Res_AtLeastOneOptionMustBeSelectedForMaximumTransactionQuantityAndMaximumTransactionAmount {
            get {
                return ResourceManager.GetString("Res_AtLeastOneOptionMustBeSelectedForMaximumTransactionQuantityAndMaximumTransactionAmount", resourceCulture);
            }
        }
        
        public static string Res_AtLeastOneOptionMustBeSelectedForMaximumTransactionQuantityMaximumTransactionAndPriceOffset {
            get {
                return ResourceManager.GetString("Res_AtLeastOneOptionMustBeSelectedForMaximumTransactionQuantityMaximumTransactionAndPriceOffset", resourceCulture);
            }
        }
        
        public static string Res_AtLeastOneValueOfAmountOrQuantityNeedsToBeSet {
            get {
                return ResourceManager.GetString("Res_AtLeastOneValueOfAmountOrQuantityNeedsToBeSet", resourceCulture);
            }
        }
        
        public static string Res_AtPresentTheExchangeRedemptionOfTheETFIsNotSupported {
            get {
                return ResourceManager.GetString("Res_AtPresentTheExchangeRedemptionOfTheETFIsNotSupported", resourceCulture);
            }
        }
        
        public static string Res_Attachmentamongthemthereare {
            get {
                return ResourceManager.GetString("Res_Attachmentamongthemthereare", resourceCulture);
            }
        }
        
        public static string Res_AttackBuy {
            get {
                return ResourceManager.GetString("Res_AttackBuy", resourceCulture);
            }
        }
        
        public static string Res_AttackSell {
            get {
                return ResourceManager.GetString("Res_AttackSell", resourceCulture);
            }
        }
        
        public static string Res_AtTheEndOfEveryMinuteTheMarketIsBuyingAndSelling_NumberUpper {
            get {
                return ResourceManager.GetString("Res_AtTheEndOfEveryMinuteTheMarketIsBuyingAndSelling_NumberUpper", resourceCulture);
            }
        }
        
        public static string Res_AtTheSameTime {
            get {
                return ResourceManager.GetString("Res_AtTheSameTime", resourceCulture);
            }
        }
        
        public static string Res_Auction {
            get {
                return ResourceManager.GetString("Res_Auction", resourceCulture);
            }
        }
        
        public static string Res_AUCTIONAlgorithm {
            get {
                return ResourceManager.GetString("Res_AUCTIONAlgorithm", resourceCulture);
            }
        }
        
        public static string Res_AuctionDeclarationNumber {
            get {
                return ResourceManager.GetString("Res_AuctionDeclarationNumber", resourceCulture);
            }
        }
        
        public static string Res_AuctionMarketInformation {
            get {
                return ResourceManager.GetString("Res_AuctionMarketInformation", resourceCulture);
            }
        }
        
        public static string Res_AuctionNoticeLetter {
            get {
                return ResourceManager.GetString("Res_AuctionNoticeLetter", resourceCulture);
            }
        }
        
        public static string Res_AuctionRate {
            get {
                return ResourceManager.GetString("Res_AuctionRate", resourceCulture);
            }
        }
        
        public static string Res_AuctionRatePercentage {
            get {
                return ResourceManager.GetString("Res_AuctionRatePercentage", resourceCulture);
            }
        }
        
        public static string Res_AuctionSessionCode {
            get {
                return ResourceManager.GetString("Res_AuctionSessionCode", resourceCulture);
            }
        }
        
        public static string Res_AuctionSessions {
            get {
                return ResourceManager.GetString("Res_AuctionSessions", resourceCulture);
            }
        }
        
        public static string Res_AuctionSessionStatus {
            get {
                return ResourceManager.GetString("Res_AuctionSessionStatus", resourceCulture);
            }
        }
        
        public static string Res_AuctionStartTime {
            get {
                return ResourceManager.GetString("Res_AuctionStartTime", resourceCulture);
            }
        }
        
        public static string Res_AuctionSubject {
            get {
                return ResourceManager.GetString("Res_AuctionSubject", resourceCulture);
            }
        }
        
        public static string Res_Australia {
            get {
                return ResourceManager.GetString("Res_Australia", resourceCulture);
            }
        }
        
        public static string Res_AustralianDollar {
            get {
                return ResourceManager.GetString("Res_AustralianDollar", resourceCulture);
            }
        }
        
        public static string Res_AustralianExchange {
            get {
                return ResourceManager.GetString("Res_AustralianExchange", resourceCulture);
            }
        }
        
        public static string Res_AustralianShares {
            get {
                return ResourceManager.GetString("Res_AustralianShares", resourceCulture);
            }
        }
        
        public static string Res_AuthorizationFailed {
            get {
                return ResourceManager.GetString("Res_AuthorizationFailed", resourceCulture);
            }
        }
        
        public static string Res_AuthorizationOfSomeProducts {
            get {
                return ResourceManager.GetString("Res_AuthorizationOfSomeProducts", resourceCulture);
            }
        }
        
        public static string Res_AuthorizationStatus {
            get {
                return ResourceManager.GetString("Res_AuthorizationStatus", resourceCulture);
            }
        }
        
        public static string Res_Authorized {
            get {
                return ResourceManager.GetString("Res_Authorized", resourceCulture);
            }
        }
        
        public static string Res_AuthorizedFunds {
            get {
                return ResourceManager.GetString("Res_AuthorizedFunds", resourceCulture);
            }
        }
        
        public static string Res_AuthorizedInvestmentAdvisor {
            get {
                return ResourceManager.GetString("Res_AuthorizedInvestmentAdvisor", resourceCulture);
            }
        }
        
        public static string Res_AutoAllocateTips {
            get {
                return ResourceManager.GetString("Res_AutoAllocateTips", resourceCulture);
            }
        }
        
        public static string Res_AutoApproveAccountList {
            get {
                return ResourceManager.GetString("Res_AutoApproveAccountList", resourceCulture);
            }
        }
        
        public static string Res_AutoBackhandError {
            get {
                return ResourceManager.GetString("Res_AutoBackhandError", resourceCulture);
            }
        }
        
        public static string Res_AutoBuy {
            get {
                return ResourceManager.GetString("Res_AutoBuy", resourceCulture);
            }
        }
        
        public static string Res_Autocalled {
            get {
                return ResourceManager.GetString("Res_Autocalled", resourceCulture);
            }
        }
        
        public static string Res_AutoExport {
            get {
                return ResourceManager.GetString("Res_AutoExport", resourceCulture);
            }
        }
        
        public static string Res_AutoHedge {
            get {
                return ResourceManager.GetString("Res_AutoHedge", resourceCulture);
            }
        }
        
        public static string Res_AutoLoadDefaultParameters {
            get {
                return ResourceManager.GetString("Res_AutoLoadDefaultParameters", resourceCulture);
            }
        }
        
        public static string Res_Automate {
            get {
                return ResourceManager.GetString("Res_Automate", resourceCulture);
            }
        }
        
        public static string Res_AutomaticallyApplyForExtension {
            get {
                return ResourceManager.GetString("Res_AutomaticallyApplyForExtension", resourceCulture);
            }
        }
        
        public static string Res_AutomaticBackhand {
            get {
                return ResourceManager.GetString("Res_AutomaticBackhand", resourceCulture);
            }
        }
        
        public static string Res_AutomaticBackhandOrderList {
            get {
                return ResourceManager.GetString("Res_AutomaticBackhandOrderList", resourceCulture);
            }
        }
        
        public static string Res_AutomaticBackhandTransactionFailedErrorMessage {
            get {
                return ResourceManager.GetString("Res_AutomaticBackhandTransactionFailedErrorMessage", resourceCulture);
            }
        }
        
        public static string Res_AutomaticBuying {
            get {
                return ResourceManager.GetString("Res_AutomaticBuying", resourceCulture);
            }
        }
        
        public static string Res_AutomaticCancellationInSeconds {
            get {
                return ResourceManager.GetString("Res_AutomaticCancellationInSeconds", resourceCulture);
            }
        }
        
        public static string Res_AutomaticCancellationTimeSeconds {
            get {
                return ResourceManager.GetString("Res_AutomaticCancellationTimeSeconds", resourceCulture);
            }
        }
        
        public static string Res_AutomaticCancellationTimeShouldBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_AutomaticCancellationTimeShouldBeGreaterThan0", resourceCulture);
            }
        }
        
        public static string Res_AutomaticCashSubstitution {
            get {
                return ResourceManager.GetString("Res_AutomaticCashSubstitution", resourceCulture);
            }
        }
        
        public static string Res_AutomaticExportOfGeneralStatistics {
            get {
                return ResourceManager.GetString("Res_AutomaticExportOfGeneralStatistics", resourceCulture);
            }
        }
        
        public static string Res_AutomaticExportOfInstructionInformationCSV {
            get {
                return ResourceManager.GetString("Res_AutomaticExportOfInstructionInformationCSV", resourceCulture);
            }
        }
        
        public static string Res_AutomaticExtensionDays {
            get {
                return ResourceManager.GetString("Res_AutomaticExtensionDays", resourceCulture);
            }
        }
        
        public static string Res_AutomaticExtensionLabel {
            get {
                return ResourceManager.GetString("Res_AutomaticExtensionLabel", resourceCulture);
            }
        }
        
        public static string Res_AutomaticExtensionMode {
            get {
                return ResourceManager.GetString("Res_AutomaticExtensionMode", resourceCulture);
            }
        }
        
        public static string Res_Automaticextensionsign {
            get {
                return ResourceManager.GetString("Res_Automaticextensionsign", resourceCulture);
            }
        }
        
        public static string Res_AutomaticFollowUp {
            get {
                return ResourceManager.GetString("Res_AutomaticFollowUp", resourceCulture);
            }
        }
        
        public static string Res_AutomaticLimitUpStockBuying {
            get {
                return ResourceManager.GetString("Res_AutomaticLimitUpStockBuying", resourceCulture);
            }
        }
        
        public static string Res_AutomaticPlateMouth {
            get {
                return ResourceManager.GetString("Res_AutomaticPlateMouth", resourceCulture);
            }
        }
        
        public static string Res_AutomaticRenewal {
            get {
                return ResourceManager.GetString("Res_AutomaticRenewal", resourceCulture);
            }
        }
        
        public static string Res_AutomaticRoutingAccessServerIPAndPort_Ellipsis {
            get {
                return ResourceManager.GetString("Res_AutomaticRoutingAccessServerIPAndPort_Ellipsis", resourceCulture);
            }
        }
        
        public static string Res_AutomaticSale {
            get {
                return ResourceManager.GetString("Res_AutomaticSale", resourceCulture);
            }
        }
        
        public static string Res_AutomaticScanFailureCommand {
            get {
                return ResourceManager.GetString("Res_AutomaticScanFailureCommand", resourceCulture);
            }
        }
        
        public static string Res_AutomaticScanIsNotAuthorized {
            get {
                return ResourceManager.GetString("Res_AutomaticScanIsNotAuthorized", resourceCulture);
            }
        }
        
        public static string Res_AutomaticStopLoss {
            get {
                return ResourceManager.GetString("Res_AutomaticStopLoss", resourceCulture);
            }
        }
        
        public static string Res_AutomaticSubscription {
            get {
                return ResourceManager.GetString("Res_AutomaticSubscription", resourceCulture);
            }
        }
        
        public static string Res_AutomaticTrackingToBuy {
            get {
                return ResourceManager.GetString("Res_AutomaticTrackingToBuy", resourceCulture);
            }
        }
        
        public static string Res_AutoRefresh {
            get {
                return ResourceManager.GetString("Res_AutoRefresh", resourceCulture);
            }
        }
        
        public static string Res_AutoRun {
            get {
                return ResourceManager.GetString("Res_AutoRun", resourceCulture);
            }
        }
        
        public static string Res_AutoScanList_Ellipsis {
            get {
                return ResourceManager.GetString("Res_AutoScanList_Ellipsis", resourceCulture);
            }
        }
        
        public static string Res_AutoScanNotStarted {
            get {
                return ResourceManager.GetString("Res_AutoScanNotStarted", resourceCulture);
            }
        }
        
        public static string Res_AutoScanParameters {
            get {
                return ResourceManager.GetString("Res_AutoScanParameters", resourceCulture);
            }
        }
        
        public static string Res_AutoScanStopped {
            get {
                return ResourceManager.GetString("Res_AutoScanStopped", resourceCulture);
            }
        }
        
        public static string Res_AutoSell {
            get {
                return ResourceManager.GetString("Res_AutoSell", resourceCulture);
            }
        }
        
        public static string Res_AutoSellT1 {
            get {
                return ResourceManager.GetString("Res_AutoSellT1", resourceCulture);
            }
        }
        
        public static string Res_Available {
            get {
                return ResourceManager.GetString("Res_Available", resourceCulture);
            }
        }
        
        public static string Res_AvailableAmount {
            get {
                return ResourceManager.GetString("Res_AvailableAmount", resourceCulture);
            }
        }
        
        public static string Res_AvailableAssetsCanBeUsed {
            get {
                return ResourceManager.GetString("Res_AvailableAssetsCanBeUsed", resourceCulture);
            }
        }
        
        public static string Res_AvailableBalance {
            get {
                return ResourceManager.GetString("Res_AvailableBalance", resourceCulture);
            }
        }
        
        public static string Res_AvailableEmptyWarehouse {
            get {
                return ResourceManager.GetString("Res_AvailableEmptyWarehouse", resourceCulture);
            }
        }
        
        public static string Res_AvailableFinancingLimit {
            get {
                return ResourceManager.GetString("Res_AvailableFinancingLimit", resourceCulture);
            }
        }
        
        public static string Res_AvailableForSale {
            get {
                return ResourceManager.GetString("Res_AvailableForSale", resourceCulture);
            }
        }
        
        public static string Res_AvailableFund {
            get {
                return ResourceManager.GetString("Res_AvailableFund", resourceCulture);
            }
        }
        
        public static string Res_AvailableFundsForBuyingFinancing {
            get {
                return ResourceManager.GetString("Res_AvailableFundsForBuyingFinancing", resourceCulture);
            }
        }
        
        public static string Res_AvailableFundsForCash {
            get {
                return ResourceManager.GetString("Res_AvailableFundsForCash", resourceCulture);
            }
        }
        
        public static string Res_AvailableFundsOfStockIndex {
            get {
                return ResourceManager.GetString("Res_AvailableFundsOfStockIndex", resourceCulture);
            }
        }
        
        public static string Res_AvailableInventory {
            get {
                return ResourceManager.GetString("Res_AvailableInventory", resourceCulture);
            }
        }
        
        public static string Res_AvailableMargin {
            get {
                return ResourceManager.GetString("Res_AvailableMargin", resourceCulture);
            }
        }
        
        public static string Res_AvailableMarginForSecuritiesLending {
            get {
                return ResourceManager.GetString("Res_AvailableMarginForSecuritiesLending", resourceCulture);
            }
        }
        
        public static string Res_AvailableMarginTradingLimit {
            get {
                return ResourceManager.GetString("Res_AvailableMarginTradingLimit", resourceCulture);
            }
        }
        
        public static string Res_AvailablePosition {
            get {
                return ResourceManager.GetString("Res_AvailablePosition", resourceCulture);
            }
        }
        
        public static string Res_AvailableQuantity_KeMaiShuLiang {
            get {
                return ResourceManager.GetString("Res_AvailableQuantity_KeMaiShuLiang", resourceCulture);
            }
        }
        
        public static string Res_AvailableQuantityCanbeBought {
            get {
                return ResourceManager.GetString("Res_AvailableQuantityCanbeBought", resourceCulture);
            }
        }
        
        public static string Res_AvailableQuantityCanBeWithdrawn {
            get {
                return ResourceManager.GetString("Res_AvailableQuantityCanBeWithdrawn", resourceCulture);
            }
        }
        
        public static string Res_AvailableQuantityOfPositionHoldingCanBeUsed {
            get {
                return ResourceManager.GetString("Res_AvailableQuantityOfPositionHoldingCanBeUsed", resourceCulture);
            }
        }
        
        public static string Res_AvailableQuantityRealtime {
            get {
                return ResourceManager.GetString("Res_AvailableQuantityRealtime", resourceCulture);
            }
        }
        
        public static string Res_AvailableShares {
            get {
                return ResourceManager.GetString("Res_AvailableShares", resourceCulture);
            }
        }
        
        public static string Res_AvailableStock {
            get {
                return ResourceManager.GetString("Res_AvailableStock", resourceCulture);
            }
        }
        
        public static string Res_AverageDailyTradingVolumeInTheLatestMonth {
            get {
                return ResourceManager.GetString("Res_AverageDailyTradingVolumeInTheLatestMonth", resourceCulture);
            }
        }
        
        public static string Res_AverageDistribution {
            get {
                return ResourceManager.GetString("Res_AverageDistribution", resourceCulture);
            }
        }
        
        public static string Res_AverageNAV {
            get {
                return ResourceManager.GetString("Res_AverageNAV", resourceCulture);
            }
        }
        
        public static string Res_AverageOfTheFirst4Days {
            get {
                return ResourceManager.GetString("Res_AverageOfTheFirst4Days", resourceCulture);
            }
        }
        
        public static string Res_AverageOpeningBasis {
            get {
                return ResourceManager.GetString("Res_AverageOpeningBasis", resourceCulture);
            }
        }
        
        public static string Res_AverageOpeningPrice {
            get {
                return ResourceManager.GetString("Res_AverageOpeningPrice", resourceCulture);
            }
        }
    }
}
