/*
 * One account-parameter dictionary entry with its category, key, display name, allowed values and
 * description.
 */
namespace CATSBizManager_CSharp
{
    public class ModelDictAcctParam
    {
        public string Category { get; set; }   //参数分类
        public string ParamKey { get; set; }    //参数ID
        public string ParamName { get; set; }   //参数名称
        public string ParamValue { get; set; }  //取值范围
        public string ParamDesc { get; set; }   //参数描述
    }
}
