/*
 * Names the two credit-type codes, "0" for financing and "1" for securities lending; GetText turns
 * them into labels and returns any other code unchanged.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending;

public class ECrdtType
{
    /// <summary>
    /// 融资
    /// </summary>
    public const string Financing = "0";
    /// <summary>
    /// 融券
    /// </summary>
    public const string SecuritiesLoan = "1";
    public static string GetText(string type)
    {
        switch (type)
        {
            case "0":
                return "融资";
            case "1":
                return "融券";
            default:
                return type;
        }
    }
}
