/*
 * Holds a single business-type code, the string "1", for shared use.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 业务类型
    /// </summary>
    public class EFisBusiType
    {
        public const string fisbustype = "1";
    }
}
