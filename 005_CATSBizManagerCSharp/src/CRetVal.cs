using System;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Plain result holder with public fields and no defaults enforced; callers interpret nRetCode
    /// and sErrorMsg.
    /// </summary>
    public class CRetVal<T>
    {
        public Int64 nId;
        public int nRetCode;
        public String sErrorMsg;
        public Int64 arg;

        public T retVal;
    }
};
