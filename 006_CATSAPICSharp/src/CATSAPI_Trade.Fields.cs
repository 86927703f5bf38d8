/*
 * Gives the request and result field names as string constants of CATSAPI_Trade, so a caller
 * refers to a named member instead of retyping the literal.
 */
namespace CATSAPI_CSharp
{
    public partial class CATSAPI_Trade : CATSAPIBase
    {
        // Field names of the requests and results: FIELD_<call>_<field> is the name the native
        // library takes in CATSAPI_SetParam and gives back in CATSAPI_Get*Field.
        public const string FIELD_QueryETFInfo_fundId = "fundId";
        /// <summary>
        /// Constants with ComponentsInfo in the name are fields of each component entry of the
        /// result; the rest are fields of the result itself.
        /// </summary>
        public const string FIELD_QueryETFInfoResult_cashComponent = "cashComponent";
        public const string FIELD_QueryETFInfoResult_ComponentsInfo_cashSubstitute = "cashSubstitute";
        public const string FIELD_QueryETFInfoResult_ComponentsInfo_cashSubstituteAmt = "cashSubstituteAmt";
        public const string FIELD_QueryETFInfoResult_ComponentsInfo_cashSubstituteDiscountRatio = "cashSubstituteDiscountRatio";
        public const string FIELD_QueryETFInfoResult_ComponentsInfo_cashSubstituteRatio = "cashSubstituteRatio";
        /// <summary>
        /// This string is the same as FIELD_QueryETFInfoResult_fundId_jy further down, so either
        /// constant yields the same name on the native side; only the constant's name tells which
        /// level is meant.
        /// </summary>
        public const string FIELD_QueryETFInfoResult_ComponentsInfo_fundId_jy = "fundId_jy";
        public const string FIELD_QueryETFInfoResult_ComponentsInfo_quantity = "quantity";
        public const string FIELD_QueryETFInfoResult_ComponentsInfo_stockId = "stockId";
        public const string FIELD_QueryETFInfoResult_ComponentsInfo_stockName = "stockName";
        public const string FIELD_QueryETFInfoResult_creationLimit = "creationLimit";
        public const string FIELD_QueryETFInfoResult_creationRedemption = "creationRedemption";
        public const string FIELD_QueryETFInfoResult_creationRedemptionUnit = "creationRedemptionUnit";
        public const string FIELD_QueryETFInfoResult_estimateCashComponent = "estimateCashComponent";
        public const string FIELD_QueryETFInfoResult_fundId_jy = "fundId_jy";
        public const string FIELD_QueryETFInfoResult_fundId_ss = "fundId_ss";
        public const string FIELD_QueryETFInfoResult_maxCashRatio = "maxCashRatio";
        public const string FIELD_QueryETFInfoResult_maxCreation = "maxCreation";
        public const string FIELD_QueryETFInfoResult_maxRedemption = "maxRedemption";
        /// <summary>
        /// NAV and NAVperCU are spelled with capitals in the string itself; the string is passed as
        /// written.
        /// </summary>
        public const string FIELD_QueryETFInfoResult_NAV = "NAV";
        public const string FIELD_QueryETFInfoResult_NAVperCU = "NAVperCU";
        public const string FIELD_QueryETFInfoResult_publish = "publish";
        public const string FIELD_QueryETFInfoResult_redemptionLimit = "redemptionLimit";
        public const string FIELD_QueryETFInfoResult_tradingDay = "tradingDay";
        /// <summary>
        /// These have no Result part in the constant name, so under the
        /// FIELD_&lt;call&gt;_&lt;field&gt; pattern they belong to the QueryTradeTime request.
        /// </summary>
        public const string FIELD_QueryTradeTime_beginTime = "beginTime";
        public const string FIELD_QueryTradeTime_endTime = "endTime";
        public const string FIELD_QueryTradeTime_exchange = "exchange";
        /// <summary>
        /// Both the constant and its string are spelled minites; the string is what is passed to
        /// native code, so renaming the constant does not change it, while editing the string
        /// changes the name sent.
        /// </summary>
        public const string FIELD_QueryTradeTime_minites = "minites";
    }
}
