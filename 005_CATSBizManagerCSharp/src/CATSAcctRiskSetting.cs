/*
 * Holds one account risk setting as a key, a value and a remark.
 */
namespace CATSBizManager_CSharp
{
    public class CATSAcctRiskSetting
    {
        public string Key { set; get; }
        public string Value { set; get; }
        public string Remark { set; get; }

    }
}
