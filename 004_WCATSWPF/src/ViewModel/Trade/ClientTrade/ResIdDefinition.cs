namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    /// <summary>
    /// Keys of the strings that the client trade screens look up through ResourcesHelper.GetResource.
    /// </summary>
    public static class ResIdDefinition
    {
        /// <summary>
        /// Each value repeats its constant's name, and that text is the key that is looked up.
        /// Changing a value here needs the same key in the resources. Renaming only the constant
        /// leaves the lookup unchanged.
        /// </summary>
        public const string Res_AreYouSureYouWantToClearTheOrderFlowFile = "Res_AreYouSureYouWantToClearTheOrderFlowFile";
        public const string Res_AreYouSureYouWantToClearTheTransactionDocuments = "Res_AreYouSureYouWantToClearTheTransactionDocuments";
        public const string Res_AreYouSureYouWantToEmptyTheCommandFile = "Res_AreYouSureYouWantToEmptyTheCommandFile";
        public const string Res_FailedToClearTransactionDocumentsByTransaction = "Res_FailedToClearTransactionDocumentsByTransaction";
        public const string Res_FailedToEmptyCommandFile = "Res_FailedToEmptyCommandFile";
        public const string Res_FailedToEmptyOrderFlowFile = "Res_FailedToEmptyOrderFlowFile";
        public const string Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther = "Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther";
        public const string Res_Millisecond = "Res_Millisecond";
        public const string Res_Remind = "Res_Remind";
        public const string Res_TheOutputIntervalOfAvailableSecuritiesLendingQuantityCannotBe = "Res_TheOutputIntervalOfAvailableSecuritiesLendingQuantityCannotBe";
        public const string Res_TheOutputIntervalOfMarginTradingContractCannotBeLessThan = "Res_TheOutputIntervalOfMarginTradingContractCannotBeLessThan";
        public const string Res_TheOutputIntervalOfSecuImpawnAmtCannotBe = "Res_TheOutputIntervalOfSecuImpawnAmtCannotBe";
    }
}
