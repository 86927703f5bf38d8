/*
 * Holds a call's result: an id, a return code, error text, an extra argument and a value of type
 * T. An extension method passes the result and a conversion function on to
 * CATSBizBase.TranslateRetValOBase.
 */
using System;

namespace CATSBizManager_CSharp
{
    public class CRetVal<T>
    {
        public Int64 nId;
        public int nRetCode;
        public String sErrorMsg;
        public Int64 arg;

        public T retVal;

        public String sCatsRetMsg;
        public String orgAcctType;
        public String orgAcct;
    }

    public static class CRetValExtensions
    {
        /// <summary>
        /// Same as CATSBizBase.TranslateRetValOBase, called on the answer itself.
        /// </summary>
        public static CRetVal<TTarget> TranslateRetVal<TOrigin, TTarget>(this CRetVal<TOrigin> retValOrigin, Func<TOrigin, TTarget> func)
        {
            // This only forwards the call, so any handling of a null retValOrigin or func is left
            // to TranslateRetValOBase.
            return CATSBizBase.TranslateRetValOBase(retValOrigin, func);
        }
    }
};
