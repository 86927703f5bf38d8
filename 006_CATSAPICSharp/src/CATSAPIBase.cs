/*
 * Keeps callback delegates reachable in a static list that only grows, so they are not
 * garbage-collected while native code may call them; wrappers are cached by sequence instead.
 */
using System.Collections;

namespace CATSAPI_CSharp
{
    public class CATSAPIBase
    {
        private static ArrayList callbackList = new ArrayList();
        public static void AddCallbackRef(params TS_Notify_t[] callbacks)
        {
            foreach(var callback in callbacks)
            {
                callbackList.Add(callback);
            }
        }
        internal static void AddCallbackRef(params CATSCallbackWrapper[] callbacks)
        {
            foreach(var callback in callbacks)
            {
                callback.CacheThis();
            }
        }
    }
}
