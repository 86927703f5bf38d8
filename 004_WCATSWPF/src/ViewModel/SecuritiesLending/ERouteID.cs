namespace WCATSWPF.ViewModel.SecuritiesLending;

//自助办务：7 O： OA系统
public class ERouteID
{
    /// <summary>
    /// Route codes have no text lookup; they are compared only as raw values.
    /// </summary>
    public const string OA = "O";
    public const string CRW = "C";
    public const string WEB = "W";
    /// <summary>
    /// 移动终端
    /// </summary>
    public const string MobileApp = "7";
}
