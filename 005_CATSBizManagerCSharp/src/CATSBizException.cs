/*
 * An exception that carries an integer error code, its own message text and a level, all set after
 * construction.
 */
using System;

namespace CATSBizManager_CSharp
{
    public class CATSBizException : System.Exception
    {
        public int ErrorCode { get; set; }

        public string ErrorMsg { get; set; }

        public ExceptionLevel Level { get; set; }

        /// <summary>
        /// The output omits the base Message and the stack trace.
        /// </summary>
        public override string ToString()
        {
            return String.Format(@"[CATSBizException] ErrorCode:{0} ErrorMsg:{1} Level:{2}", 
                ErrorCode, 
                ErrorMsg, 
                Level);
        }
    }
};
