/*
 * Plain record of a contract's ID, product subclass, counterparty ID and short name, and a cross
 * flag.
 */
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class EQDContract
    {
        public string contractID;
        public string productSubClass;
        public string partyID;
        public string partyShortName;
        public string crossFlag;
    }
}
