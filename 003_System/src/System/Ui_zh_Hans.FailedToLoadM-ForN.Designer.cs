namespace System {
    /// <summary>
    ///   a strong type for querying location text.
    /// </summary>
    public partial class Ui_zh_Hans {

        /// <summary>
        ///   Search for the localized string Query menu permission table failed.
        /// </summary>
        public static string Res_FailedToLoadMenuPermissionTable {
            get {
                return ResourceManager.GetString("Res_FailedToLoadMenuPermissionTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Parameter files failed to load.
        /// </summary>
        public static string Res_FailedToLoadParameterFile {
            get {
                return ResourceManager.GetString("Res_FailedToLoadParameterFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to load system settings parameters.
        /// </summary>
        public static string Res_FailedToLoadSystemSettingsParameters {
            get {
                return ResourceManager.GetString("Res_FailedToLoadSystemSettingsParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string  After modification, the strategy failed to take effect.. Look for similar localized strings.
        /// </summary>
        public static string Res_FailedToModifyPolicy {
            get {
                return ResourceManager.GetString("Res_FailedToModifyPolicy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to obtain TCA service IP. Please check the configuration file for the IP address of the POLARIS service provider..
        /// </summary>
        public static string Res_FailedToObtainTCAServiceIPPleaseCheckTheConfigurationFileFor {
            get {
                return ResourceManager.GetString("Res_FailedToObtainTCAServiceIPPleaseCheckTheConfigurationFileFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to open configuration file.
        /// </summary>
        public static string Res_FailedToOpenConfigurationFile {
            get {
                return ResourceManager.GetString("Res_FailedToOpenConfigurationFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string  Failed to open DBF file. Please confirm whether the DBF file exists and the file name or directory does not exist 
        ///.
        /// </summary>
        public static string Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther {
            get {
                return ResourceManager.GetString("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string You cannot trade overseas futures without the bureau.Failed to place an order.
        /// </summary>
        public static string Res_FailedToPlaceAnOrderYouCanTTradeOverseasFutures {
            get {
                return ResourceManager.GetString("Res_FailedToPlaceAnOrderYouCanTTradeOverseasFutures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to query account risk control information.
        /// </summary>
        public static string Res_FailedToQueryAccountRiskControlInformation {
            get {
                return ResourceManager.GetString("Res_FailedToQueryAccountRiskControlInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to query the contract.
        /// </summary>
        public static string Res_FailedToQueryContract {
            get {
                return ResourceManager.GetString("Res_FailedToQueryContract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to query digital dictionary.
        /// </summary>
        public static string Res_FailedToQueryDigitalDictionary {
            get {
                return ResourceManager.GetString("Res_FailedToQueryDigitalDictionary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to query ETF multi market information. Please contact technical.
        /// </summary>
        public static string Res_FailedToQueryETFMultipleInformationPleaseContactTechnical {
            get {
                return ResourceManager.GetString("Res_FailedToQueryETFMultipleInformationPleaseContactTechnical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Query Product Account Information Query Product Account Information failed.
        /// </summary>
        public static string Res_FailedToQueryProductAccountInformation_ChaXunChanPinZhangHuXinXiShiBai {
            get {
                return ResourceManager.GetString("Res_FailedToQueryProductAccountInformation_ChaXunChanPinZhangHuXinXiShiBai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Product authorization information query Product authorization information query failed.
        /// </summary>
        public static string Res_FailedToQueryProductAuthorizationInformation_ChaXunChanPinShouQuanXinXiShiBai {
            get {
                return ResourceManager.GetString("Res_FailedToQueryProductAuthorizationInformation_ChaXunChanPinShouQuanXinXiShiBai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to query product details Failed to query product details.
        /// </summary>
        public static string Res_FailedToQueryProductDetails_ChaXunChanPinXiangXiXinXiShiBai {
            get {
                return ResourceManager.GetString("Res_FailedToQueryProductDetails_ChaXunChanPinXiangXiXinXiShiBai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Product risk control indicator information query Product risk control indicator information query failed.
        /// </summary>
        public static string Res_FailedToQueryProductRiskControlIndexInformation_ChaXunChanPinFengKongZhiBiaoXinXiShiBai {
            get {
                return ResourceManager.GetString("Res_FailedToQueryProductRiskControlIndexInformation_ChaXunChanPinFengKongZhiBiaoXinXiShiBai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Query seat information Query seat information failed.
        /// </summary>
        public static string Res_FailedToQuerySeatInformation {
            get {
                return ResourceManager.GetString("Res_FailedToQuerySeatInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to query TCA details.
        /// </summary>
        public static string Res_FailedToQueryTCADetails {
            get {
                return ResourceManager.GetString("Res_FailedToQueryTCADetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to query TCA summary information.
        /// </summary>
        public static string Res_FailedToQueryTCASummaryInformation {
            get {
                return ResourceManager.GetString("Res_FailedToQueryTCASummaryInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to query the information of the tradable shares.
        /// </summary>
        public static string Res_FailedToQueryTheInformationOfTradableShares {
            get {
                return ResourceManager.GetString("Res_FailedToQueryTheInformationOfTradableShares", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to query the outbound contract to be returned.
        /// </summary>
        public static string Res_FailedToQueryTheOutboundContractToBeReturned {
            get {
                return ResourceManager.GetString("Res_FailedToQueryTheOutboundContractToBeReturned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to read security login settings, error message.
        /// </summary>
        public static string Res_FailedToReadSecurityLoginSettingsErrorMessage {
            get {
                return ResourceManager.GetString("Res_FailedToReadSecurityLoginSettingsErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Reading security login settings failed. Please try again later, error message : {0}.
        /// </summary>
        public static string Res_FailedToReadSecurityLoginSettingsPleaseTryAgainLaterErrorMessage {
            get {
                return ResourceManager.GetString("Res_FailedToReadSecurityLoginSettingsPleaseTryAgainLaterErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to read result file, please try again later.
        /// </summary>
        public static string Res_FailedToReadTheResultFilePleaseTryAgainLater {
            get {
                return ResourceManager.GetString("Res_FailedToReadTheResultFilePleaseTryAgainLater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to save combination. Failed to save combination.
        /// </summary>
        public static string Res_FailedToSaveCombination_BaoCunZuHeShiBai {
            get {
                return ResourceManager.GetString("Res_FailedToSaveCombination_BaoCunZuHeShiBai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to save security login settings, please try again later.
        /// </summary>
        public static string Res_FailedToSaveSecurityLoginSettingsPleaseTryAgainLater {
            get {
                return ResourceManager.GetString("Res_FailedToSaveSecurityLoginSettingsPleaseTryAgainLater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to set account risk control information.
        /// </summary>
        public static string Res_FailedToSetAccountRiskControlInformation {
            get {
                return ResourceManager.GetString("Res_FailedToSetAccountRiskControlInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to set product authorization information.
        /// </summary>
        public static string Res_FailedToSetProductLicenseInformation {
            get {
                return ResourceManager.GetString("Res_FailedToSetProductLicenseInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to set risk control parameters.
        /// </summary>
        public static string Res_FailedToSetRiskControlParameters {
            get {
                return ResourceManager.GetString("Res_FailedToSetRiskControlParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to set transaction fee rate of fund company.
        /// </summary>
        public static string Res_FailedToSetTransactionFeeRateOfFundCompany {
            get {
                return ResourceManager.GetString("Res_FailedToSetTransactionFeeRateOfFundCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fail to start.
        /// </summary>
        public static string Res_FailedToStart {
            get {
                return ResourceManager.GetString("Res_FailedToStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to start the policy instance for.
        /// </summary>
        public static string Res_FailedToStartPolicyInstanceFor {
            get {
                return ResourceManager.GetString("Res_FailedToStartPolicyInstanceFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to subscribe to CEP transaction details.
        /// </summary>
        public static string Res_FailedToSubscribeCEPToTransactionDetails {
            get {
                return ResourceManager.GetString("Res_FailedToSubscribeCEPToTransactionDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to subscribe to arbitrage details.
        /// </summary>
        public static string Res_FailedToSubscribeToArbitrageDetails {
            get {
                return ResourceManager.GetString("Res_FailedToSubscribeToArbitrageDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Subscription to system messages has failed. Please log in again. Details.
        /// </summary>
        public static string Res_FailedToSubscribeToSystemMessagePleaseLogInAgainDetailed {
            get {
                return ResourceManager.GetString("Res_FailedToSubscribeToSystemMessagePleaseLogInAgainDetailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Subscription to transaction details failed.
        /// </summary>
        public static string Res_FailedToSubscribeToTransactionDetails {
            get {
                return ResourceManager.GetString("Res_FailedToSubscribeToTransactionDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to update DBF file of transaction by transaction.
        /// </summary>
        public static string Res_FailedToUpdateDBFFileOfTransactionByTransaction {
            get {
                return ResourceManager.GetString("Res_FailedToUpdateDBFFileOfTransactionByTransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failed to update whitelist list to server.
        /// </summary>
        public static string Res_FailedToUpdateWhitelistListToServer {
            get {
                return ResourceManager.GetString("Res_FailedToUpdateWhitelistListToServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Whitelist List Failure.
        /// </summary>
        public static string Res_FailedWhitelistList {
            get {
                return ResourceManager.GetString("Res_FailedWhitelistList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string fail.
        /// </summary>
        public static string Res_FailLowercase {
            get {
                return ResourceManager.GetString("Res_FailLowercase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failure in loading margin trading subject matter.
        /// </summary>
        public static string Res_FailureInLoadingMarginTradingSubjectMatter {
            get {
                return ResourceManager.GetString("Res_FailureInLoadingMarginTradingSubjectMatter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failure in securities lending agreement.
        /// </summary>
        public static string Res_FailureInSecuritiesLendingAgreement {
            get {
                return ResourceManager.GetString("Res_FailureInSecuritiesLendingAgreement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Failure to load margin trading subject matter.
        /// </summary>
        public static string Res_FailureToLoadMarginTradingSubject {
            get {
                return ResourceManager.GetString("Res_FailureToLoadMarginTradingSubject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fair price.
        /// </summary>
        public static string Res_Fairprice {
            get {
                return ResourceManager.GetString("Res_Fairprice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fairprice enabled mark.
        /// </summary>
        public static string Res_Fairpriceenabledmark {
            get {
                return ResourceManager.GetString("Res_Fairpriceenabledmark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Falling volume type.
        /// </summary>
        public static string Res_FallingVolumeType {
            get {
                return ResourceManager.GetString("Res_FallingVolumeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fare ratio.
        /// </summary>
        public static string Res_FareRatio {
            get {
                return ResourceManager.GetString("Res_FareRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fast sell.
        /// </summary>
        public static string Res_FastSell {
            get {
                return ResourceManager.GetString("Res_FastSell", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string fasttofocus.
        /// </summary>
        public static string Res_Fasttofocus {
            get {
                return ResourceManager.GetString("Res_Fasttofocus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fast trading counter credit export limit info.
        /// </summary>
        public static string Res_FastTradingCounterCreditExportLimitInfo {
            get {
                return ResourceManager.GetString("Res_FastTradingCounterCreditExportLimitInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fast trading mutual transfer of bank funds.
        /// </summary>
        public static string Res_FastTradingMutualTransferOfBankFunds {
            get {
                return ResourceManager.GetString("Res_FastTradingMutualTransferOfBankFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fast transaction to bank.
        /// </summary>
        public static string Res_FastTransactionToBank {
            get {
                return ResourceManager.GetString("Res_FastTransactionToBank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Feasible weight.
        /// </summary>
        public static string Res_FeasibleWeight {
            get {
                return ResourceManager.GetString("Res_FeasibleWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fee charges on outstanding position.
        /// </summary>
        public static string Res_FeeChargesOnOutstandingPosition {
            get {
                return ResourceManager.GetString("Res_FeeChargesOnOutstandingPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string fee of opening position.
        /// </summary>
        public static string Res_FeeOfOpeningPosition {
            get {
                return ResourceManager.GetString("Res_FeeOfOpeningPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fees of securities lending contract.
        /// </summary>
        public static string Res_FeesOfSecuritiesLendingContract {
            get {
                return ResourceManager.GetString("Res_FeesOfSecuritiesLendingContract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string fee to bill ratio.
        /// </summary>
        public static string Res_FeeToBillRatio {
            get {
                return ResourceManager.GetString("Res_FeeToBillRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Field description.
        /// </summary>
        public static string Res_FieldDescription {
            get {
                return ResourceManager.GetString("Res_FieldDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string field status.
        /// </summary>
        public static string Res_FieldStatus {
            get {
                return ResourceManager.GetString("Res_FieldStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string file.
        /// </summary>
        public static string Res_File {
            get {
                return ResourceManager.GetString("Res_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string File content list.
        /// </summary>
        public static string Res_FileContentList {
            get {
                return ResourceManager.GetString("Res_FileContentList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string The file does not exist.
        /// </summary>
        public static string Res_FileDoesNotExist {
            get {
                return ResourceManager.GetString("Res_FileDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string File exported successfully. Do you want to open it.
        /// </summary>
        public static string Res_FileExportedSuccessfullyDoYouWantToOpenIt {
            get {
                return ResourceManager.GetString("Res_FileExportedSuccessfullyDoYouWantToOpenIt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string File import combination.
        /// </summary>
        public static string Res_FileImportCombination {
            get {
                return ResourceManager.GetString("Res_FileImportCombination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string file name.
        /// </summary>
        public static string Res_FileName {
            get {
                return ResourceManager.GetString("Res_FileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string file of margin trade and short sell trade must be dbf file.
        /// </summary>
        public static string Res_FileOfMarginTradeAndShortSellTradeMustBeDBFFile {
            get {
                return ResourceManager.GetString("Res_FileOfMarginTradeAndShortSellTradeMustBeDBFFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string File path.
        /// </summary>
        public static string Res_FilePath {
            get {
                return ResourceManager.GetString("Res_FilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string files available by position.
        /// </summary>
        public static string Res_FilesAvailableByPosition {
            get {
                return ResourceManager.GetString("Res_FilesAvailableByPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string file save failed.
        /// </summary>
        public static string Res_FileSaveFailed {
            get {
                return ResourceManager.GetString("Res_FileSaveFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string File scanning repayment and interest repayment.
        /// </summary>
        public static string Res_FileScanningRepaymentAndInterestRepayment {
            get {
                return ResourceManager.GetString("Res_FileScanningRepaymentAndInterestRepayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string File scan not started(xshy file scan).
        /// </summary>
        public static string Res_FileScanNotStarted {
            get {
                return ResourceManager.GetString("Res_FileScanNotStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string File template.
        /// </summary>
        public static string Res_FileTemplate {
            get {
                return ResourceManager.GetString("Res_FileTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string filled.
        /// </summary>
        public static string Res_Filled {
            get {
                return ResourceManager.GetString("Res_Filled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in buy 10 price.
        /// </summary>
        public static string Res_FillInBuy10Price {
            get {
                return ResourceManager.GetString("Res_FillInBuy10Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in buy 1 price.
        /// </summary>
        public static string Res_FillInBuy1Price {
            get {
                return ResourceManager.GetString("Res_FillInBuy1Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in buy 2 price.
        /// </summary>
        public static string Res_FillInBuy2Price {
            get {
                return ResourceManager.GetString("Res_FillInBuy2Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in buy 3 price.
        /// </summary>
        public static string Res_FillInBuy3Price {
            get {
                return ResourceManager.GetString("Res_FillInBuy3Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in buy 4 price.
        /// </summary>
        public static string Res_FillInBuy4Price {
            get {
                return ResourceManager.GetString("Res_FillInBuy4Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in buy 5 price.
        /// </summary>
        public static string Res_FillInBuy5Price {
            get {
                return ResourceManager.GetString("Res_FillInBuy5Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in buy 6 price.
        /// </summary>
        public static string Res_FillInBuy6Price {
            get {
                return ResourceManager.GetString("Res_FillInBuy6Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in buy 7 price.
        /// </summary>
        public static string Res_FillInBuy7Price {
            get {
                return ResourceManager.GetString("Res_FillInBuy7Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in buy 8 price.
        /// </summary>
        public static string Res_FillInBuy8Price {
            get {
                return ResourceManager.GetString("Res_FillInBuy8Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in buy 9 price.
        /// </summary>
        public static string Res_FillInBuy9Price {
            get {
                return ResourceManager.GetString("Res_FillInBuy9Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in sell 10 price.
        /// </summary>
        public static string Res_FillInSell10Price {
            get {
                return ResourceManager.GetString("Res_FillInSell10Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in sell 1 price.
        /// </summary>
        public static string Res_FillInSell1Price {
            get {
                return ResourceManager.GetString("Res_FillInSell1Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in sell 2 price.
        /// </summary>
        public static string Res_FillInSell2Price {
            get {
                return ResourceManager.GetString("Res_FillInSell2Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in sell 3 price.
        /// </summary>
        public static string Res_FillInSell3Price {
            get {
                return ResourceManager.GetString("Res_FillInSell3Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in sell 4 price.
        /// </summary>
        public static string Res_FillInSell4Price {
            get {
                return ResourceManager.GetString("Res_FillInSell4Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in sell 5 price.
        /// </summary>
        public static string Res_FillInSell5Price {
            get {
                return ResourceManager.GetString("Res_FillInSell5Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in sell 6 price.
        /// </summary>
        public static string Res_FillInSell6Price {
            get {
                return ResourceManager.GetString("Res_FillInSell6Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in sell 7 price.
        /// </summary>
        public static string Res_FillInSell7Price {
            get {
                return ResourceManager.GetString("Res_FillInSell7Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in sell 8 price.
        /// </summary>
        public static string Res_FillInSell8Price {
            get {
                return ResourceManager.GetString("Res_FillInSell8Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in sell 9 price.
        /// </summary>
        public static string Res_FillInSell9Price {
            get {
                return ResourceManager.GetString("Res_FillInSell9Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in the price in half warehouse.
        /// </summary>
        public static string Res_FillInThePriceInHalfWarehouse {
            get {
                return ResourceManager.GetString("Res_FillInThePriceInHalfWarehouse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill in the price of the whole warehouse.
        /// </summary>
        public static string Res_FillInThePriceOfTheWholeWarehouse {
            get {
                return ResourceManager.GetString("Res_FillInThePriceOfTheWholeWarehouse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fill is required.
        /// </summary>
        public static string Res_FillIsRequired {
            get {
                return ResourceManager.GetString("Res_FillIsRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Filter by order time.
        /// </summary>
        public static string Res_FilterByOrderTime {
            get {
                return ResourceManager.GetString("Res_FilterByOrderTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Filter by order time period.
        /// </summary>
        public static string Res_FilterByOrderTimePeriod {
            get {
                return ResourceManager.GetString("Res_FilterByOrderTimePeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Filtering mark of margin trading.
        /// </summary>
        public static string Res_FilteringMarkOfMarginTrading {
            get {
                return ResourceManager.GetString("Res_FilteringMarkOfMarginTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Filter orders by operator number.
        /// </summary>
        public static string Res_FilterOrdersByOperatorNumber {
            get {
                return ResourceManager.GetString("Res_FilterOrdersByOperatorNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string financial futures.
        /// </summary>
        public static string Res_FinancialFutures {
            get {
                return ResourceManager.GetString("Res_FinancialFutures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing.
        /// </summary>
        public static string Res_Financing {
            get {
                return ResourceManager.GetString("Res_Financing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing amount used.
        /// </summary>
        public static string Res_FinancingAmountUsed {
            get {
                return ResourceManager.GetString("Res_FinancingAmountUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financingapplication.
        /// </summary>
        public static string Res_Financingapplication {
            get {
                return ResourceManager.GetString("Res_Financingapplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financingapprovalquota.
        /// </summary>
        public static string Res_Financingapprovalquota {
            get {
                return ResourceManager.GetString("Res_Financingapprovalquota", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing available.
        /// </summary>
        public static string Res_FinancingAvailable {
            get {
                return ResourceManager.GetString("Res_FinancingAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing compact balance.
        /// </summary>
        public static string Res_FinancingCompactBalance {
            get {
                return ResourceManager.GetString("Res_FinancingCompactBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing compact fare.
        /// </summary>
        public static string Res_FinancingCompactFare {
            get {
                return ResourceManager.GetString("Res_FinancingCompactFare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing compact info.
        /// </summary>
        public static string Res_FinancingCompactInfo {
            get {
                return ResourceManager.GetString("Res_FinancingCompactInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing compact interest.
        /// </summary>
        public static string Res_FinancingCompactInterest {
            get {
                return ResourceManager.GetString("Res_FinancingCompactInterest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing contract amount.
        /// </summary>
        public static string Res_FinancingContractAmount {
            get {
                return ResourceManager.GetString("Res_FinancingContractAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing contract fees.
        /// </summary>
        public static string Res_FinancingContractFees {
            get {
                return ResourceManager.GetString("Res_FinancingContractFees", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing contract interest.
        /// </summary>
        public static string Res_FinancingContractInterest {
            get {
                return ResourceManager.GetString("Res_FinancingContractInterest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing enable quota.
        /// </summary>
        public static string Res_FinancingEnableQuota {
            get {
                return ResourceManager.GetString("Res_FinancingEnableQuota", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string FinancingIncome.
        /// </summary>
        public static string Res_FinancingIncome {
            get {
                return ResourceManager.GetString("Res_FinancingIncome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing info.
        /// </summary>
        public static string Res_FinancingInfo {
            get {
                return ResourceManager.GetString("Res_FinancingInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string financing interest rate.
        /// </summary>
        public static string Res_FinancingInterestRate {
            get {
                return ResourceManager.GetString("Res_FinancingInterestRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financingmarginratio.
        /// </summary>
        public static string Res_Financingmarginratio {
            get {
                return ResourceManager.GetString("Res_Financingmarginratio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing market value.
        /// </summary>
        public static string Res_FinancingMarketValue {
            get {
                return ResourceManager.GetString("Res_FinancingMarketValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing maximum quota.
        /// </summary>
        public static string Res_FinancingMaxQuota {
            get {
                return ResourceManager.GetString("Res_FinancingMaxQuota", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing quantity.
        /// </summary>
        public static string Res_FinancingQuantity {
            get {
                return ResourceManager.GetString("Res_FinancingQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing quota.
        /// </summary>
        public static string Res_FinancingQuota {
            get {
                return ResourceManager.GetString("Res_FinancingQuota", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing quota/securities lending quota.
        /// </summary>
        public static string Res_FinancingQuota1SecuritiesLendingQuota2 {
            get {
                return ResourceManager.GetString("Res_FinancingQuota1SecuritiesLendingQuota2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing used.
        /// </summary>
        public static string Res_FinancingUsed {
            get {
                return ResourceManager.GetString("Res_FinancingUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing used bail.
        /// </summary>
        public static string Res_FinancingUsedBail {
            get {
                return ResourceManager.GetString("Res_FinancingUsedBail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing used guarantee Amount.
        /// </summary>
        public static string Res_FinancingUsedGuaranteeAmount {
            get {
                return ResourceManager.GetString("Res_FinancingUsedGuaranteeAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Financing used quota.
        /// </summary>
        public static string Res_FinancingUsedQuota {
            get {
                return ResourceManager.GetString("Res_FinancingUsedQuota", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string financing wrong tips.
        /// </summary>
        public static string Res_FinancingWrongTips {
            get {
                return ResourceManager.GetString("Res_FinancingWrongTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Find.
        /// </summary>
        public static string Res_Find {
            get {
                return ResourceManager.GetString("Res_Find", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fine ratio.
        /// </summary>
        public static string Res_FineRatio {
            get {
                return ResourceManager.GetString("Res_FineRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string finished.
        /// </summary>
        public static string Res_Finished {
            get {
                return ResourceManager.GetString("Res_Finished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Finished contract query.
        /// </summary>
        public static string Res_FinishedContractQuery {
            get {
                return ResourceManager.GetString("Res_FinishedContractQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Finished OTC.
        /// </summary>
        public static string Res_FinishedOTC {
            get {
                return ResourceManager.GetString("Res_FinishedOTC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string First B.
        /// </summary>
        public static string Res_FirstB {
            get {
                return ResourceManager.GetString("Res_FirstB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string First luanch time.
        /// </summary>
        public static string Res_FirstLuanchTime {
            get {
                return ResourceManager.GetString("Res_FirstLuanchTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string First of all the recent.
        /// </summary>
        public static string Res_FirstOfAllTheRecent {
            get {
                return ResourceManager.GetString("Res_FirstOfAllTheRecent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Five.
        /// </summary>
        public static string Res_Five {
            get {
                return ResourceManager.GetString("Res_Five", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Five level cost dilution.
        /// </summary>
        public static string Res_FiveLevelCostDilution {
            get {
                return ResourceManager.GetString("Res_FiveLevelCostDilution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fixed cost.
        /// </summary>
        public static string Res_FixedCost {
            get {
                return ResourceManager.GetString("Res_FixedCost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fixed preferential rate market oriented.
        /// </summary>
        public static string Res_FixedPreferentialRateMarketOriented {
            get {
                return ResourceManager.GetString("Res_FixedPreferentialRateMarketOriented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fixed preferential rate non market oriented.
        /// </summary>
        public static string Res_FixedPreferentialRateNonmarketOriented {
            get {
                return ResourceManager.GetString("Res_FixedPreferentialRateNonmarketOriented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fixed price after hours.
        /// </summary>
        public static string Res_FixedPriceAfterHours {
            get {
                return ResourceManager.GetString("Res_FixedPriceAfterHours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fixed split by[MaxOrderQuantity].
        /// </summary>
        public static string Res_AutoSplitByMaxOrderQuantity {
            get {
                return ResourceManager.GetString("Res_AutoSplitByMaxOrderQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fixed price must be 0.
        /// </summary>
        public static string Res_FixedPriceMustBe0 {
            get {
                return ResourceManager.GetString("Res_FixedPriceMustBe0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fixed quantity.
        /// </summary>
        public static string Res_FixedQuantity {
            get {
                return ResourceManager.GetString("Res_FixedQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Flash trade.
        /// </summary>
        public static string Res_FlashTrade {
            get {
                return ResourceManager.GetString("Res_FlashTrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Flat.
        /// </summary>
        public static string Res_Flat {
            get {
                return ResourceManager.GetString("Res_Flat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating.
        /// </summary>
        public static string Res_Floating {
            get {
                return ResourceManager.GetString("Res_Floating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating market value of current position.
        /// </summary>
        public static string Res_FloatingMarketValueOfCurrentPosition {
            get {
                return ResourceManager.GetString("Res_FloatingMarketValueOfCurrentPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating profit.
        /// </summary>
        public static string Res_FloatingProfit {
            get {
                return ResourceManager.GetString("Res_FloatingProfit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating profit and loss.
        /// </summary>
        public static string Res_FloatingProfitAndLoss {
            get {
                return ResourceManager.GetString("Res_FloatingProfitAndLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating profit margin.
        /// </summary>
        public static string Res_FloatingProfitMargin {
            get {
                return ResourceManager.GetString("Res_FloatingProfitMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating profit of current position.
        /// </summary>
        public static string Res_FloatingProfitOfCurrentPosition {
            get {
                return ResourceManager.GetString("Res_FloatingProfitOfCurrentPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating profit settlement.
        /// </summary>
        public static string Res_FloatingProfitSettlement {
            get {
                return ResourceManager.GetString("Res_FloatingProfitSettlement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating ratio.
        /// </summary>
        public static string Res_FloatingRatio {
            get {
                return ResourceManager.GetString("Res_FloatingRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string floatingStepSizeShouldBeGreaterThanOrEqualTo0And.
        /// </summary>
        public static string Res_FloatingStepSizeShouldBeGreaterThanOrEqualTo0And {
            get {
                return ResourceManager.GetString("Res_FloatingStepSizeShouldBeGreaterThanOrEqualTo0And", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating surplus.
        /// </summary>
        public static string Res_FloatingSurplus {
            get {
                return ResourceManager.GetString("Res_FloatingSurplus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating type.
        /// </summary>
        public static string Res_FloatingType {
            get {
                return ResourceManager.GetString("Res_FloatingType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating,up323 tick,number323 upper, .
        /// </summary>
        public static string Res_FloatingUp1Tick_NumberUpper {
            get {
                return ResourceManager.GetString("Res_FloatingUp1Tick_NumberUpper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floating value (%).
        /// </summary>
        public static string Res_FloatingValue_Percentage {
            get {
                return ResourceManager.GetString("Res_FloatingValue_Percentage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Floor price.
        /// </summary>
        public static string Res_FloorPrice {
            get {
                return ResourceManager.GetString("Res_FloorPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Flow query.
        /// </summary>
        public static string Res_FlowQuery {
            get {
                return ResourceManager.GetString("Res_FlowQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Focustofast.
        /// </summary>
        public static string Res_Focustofast {
            get {
                return ResourceManager.GetString("Res_Focustofast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Folding basket.
        /// </summary>
        public static string Res_FoldingBasket {
            get {
                return ResourceManager.GetString("Res_FoldingBasket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fold up the bottom.
        /// </summary>
        public static string Res_FoldUpTheBottom {
            get {
                return ResourceManager.GetString("Res_FoldUpTheBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Fold up the top.
        /// </summary>
        public static string Res_FoldUpTheTop {
            get {
                return ResourceManager.GetString("Res_FoldUpTheTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string follow.
        /// </summary>
        public static string Res_Follow {
            get {
                return ResourceManager.GetString("Res_Follow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Following.
        /// </summary>
        public static string Res_Following {
            get {
                return ResourceManager.GetString("Res_Following", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Follow up.
        /// </summary>
        public static string Res_FollowUp {
            get {
                return ResourceManager.GetString("Res_FollowUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Follow up intraday trading.
        /// </summary>
        public static string Res_FollowUpIntradayTrading {
            get {
                return ResourceManager.GetString("Res_FollowUpIntradayTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Follow up proportion (%).
        /// </summary>
        public static string Res_FollowUpProportion_Percentage {
            get {
                return ResourceManager.GetString("Res_FollowUpProportion_Percentage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Follow up ratio.
        /// </summary>
        public static string Res_FollowUpRatio {
            get {
                return ResourceManager.GetString("Res_FollowUpRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Followvolumecombinationtrading.
        /// </summary>
        public static string Res_Followvolumecombinationtrading {
            get {
                return ResourceManager.GetString("Res_Followvolumecombinationtrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Font style.
        /// </summary>
        public static string Res_FontStyle {
            get {
                return ResourceManager.GetString("Res_FontStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string food and beverage.
        /// </summary>
        public static string Res_FoodAndBeverage {
            get {
                return ResourceManager.GetString("Res_FoodAndBeverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Forced buy.
        /// </summary>
        public static string Res_ForcedBuy {
            get {
                return ResourceManager.GetString("Res_ForcedBuy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Forced reduction.
        /// </summary>
        public static string Res_ForcedReduction {
            get {
                return ResourceManager.GetString("Res_ForcedReduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Force relogin.
        /// </summary>
        public static string Res_ForceRelogin {
            get {
                return ResourceManager.GetString("Res_ForceRelogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string For cross-market ETF, this operation will not trade the cross-market part of ETF.
        /// </summary>
        public static string Res_ForCrossMarketETFThisOperationWillNotTradeTheCrossMarketPartOf {
            get {
                return ResourceManager.GetString("Res_ForCrossMarketETFThisOperationWillNotTradeTheCrossMarketPartOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Foregift balance.
        /// </summary>
        public static string Res_ForegiftBalance {
            get {
                return ResourceManager.GetString("Res_ForegiftBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Foreign passport.
        /// </summary>
        public static string Res_ForeignPassport {
            get {
                return ResourceManager.GetString("Res_ForeignPassport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string For enquiries, please contact us.
        /// </summary>
        public static string Res_ForEnquiriesPleaseContactUsAt864008180338Or85222379338 {
            get {
                return ResourceManager.GetString("Res_ForEnquiriesPleaseContactUsAt864008180338Or85222379338", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string For five.
        /// </summary>
        public static string Res_ForFive {
            get {
                return ResourceManager.GetString("Res_ForFive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string For manual order filling price is default.
        /// </summary>
        public static string Res_ForManualOrderFillingPriceIsDefault {
            get {
                return ResourceManager.GetString("Res_ForManualOrderFillingPriceIsDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Format description.
        /// </summary>
        public static string Res_FormatDescription {
            get {
                return ResourceManager.GetString("Res_FormatDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Format error,name or value contains or missing "=" or "," in [....
        /// </summary>
        public static string Res_FormatErrorNameOrValueContainsOrMissingValue {
            get {
                return ResourceManager.GetString("Res_FormatErrorNameOrValueContainsOrMissingValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Format explanation for multi strategy combination ordering.
        /// </summary>
        public static string Res_FormatExplanationForMultiStrategyCombinationOrdering {
            get {
                return ResourceManager.GetString("Res_FormatExplanationForMultiStrategyCombinationOrdering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Formating...
        /// </summary>
        public static string Res_Formating_Ellipsis {
            get {
                return ResourceManager.GetString("Res_Formating_Ellipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Formula.
        /// </summary>
        public static string Res_Formula {
            get {
                return ResourceManager.GetString("Res_Formula", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string Formula table.
        /// </summary>
        public static string Res_FormulaTable {
            get {
                return ResourceManager.GetString("Res_FormulaTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Search for the localized string For non futures subject,please select none.
        /// </summary>
        public static string Res_ForNonFuturesSubjectPleaseSelectNone {
            get {
                return ResourceManager.GetString("Res_ForNonFuturesSubjectPleaseSelectNone", resourceCulture);
            }
        }
    }
}
