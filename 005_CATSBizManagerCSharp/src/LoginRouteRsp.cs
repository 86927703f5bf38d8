/*
 * Carries a login route reply as one unparsed string field.
 */
namespace CATSBizManager_CSharp
{
    public class LoginRouteRsp
    {
        public string routes;
    }
}
