/*
 * Records for account-level parameters: a category dictionary entry, a parameter-key dictionary
 * entry within a category, an account's stored value for one key, and an error code and message
 * result.
 */
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class DictAcctParamCategoryItem
    {
        public string category;
        public string categoryName;
    }

    public class DictAcctParamItem
    {
        public string category;
        public string paramKey;
        public string paramName;
        public string direction;
    }

    public class AcctParamItem
    {
        public string catsAcct;
        public string acctType;
        public string acct;
        /// <summary>
        /// category and paramKey hold the same kinds of values as the fields of the two dictionary
        /// records above.
        /// </summary>
        public string category;
        public string paramKey;
        public string paramValue;
        public string createTime;
        public string lastUpdateTime;
    }

    public class AcctParamResult
    {
        public string errorCode;
        public string errorMsg;
    }
}
