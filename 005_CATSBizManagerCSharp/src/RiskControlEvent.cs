/*
 * One risk-control event for an account, pairing a parameter's configured value with its current
 * value and a message.
 */
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class RiskControlEvent
    {
        public string eventCode;
        public string acctType;
        public string acct;
        public string paramKey;
        public string paramValue;
        public string currentValue;
        public string eventMsg;
    }
}
