/*
 * Routes native callbacks back to managed delegates by number. CacheThis gives each wrapper a
 * unique, increasing Sequence under a shared lock. PSequence exposes that number as an IntPtr, and
 * _ExecCallback maps an IntPtr argument back to the cached wrapper with the same Sequence.
 * Wrappers without PubFlag leave the cache when matched, while those with it stay. The delegate
 * runs outside the lock, and its exceptions are logged.
 */
using System;
using System.Collections.Generic;

namespace CATSAPI_CSharp
{
	internal class CATSCallbackWrapper
    {
        private static List<CATSCallbackWrapper> _CallbackCache = new List<CATSCallbackWrapper>();
        private static List<TS_Notify_t> _CallPubbackCache = new List<TS_Notify_t>();
        private static object _Mutex = new object();
        private static long _Sequence = 0;
        /// <summary>
        /// Held in a static field so this delegate stays reachable for as long as native code might
        /// call it.
        /// </summary>
        public static TS_Notify_t ExecCallback = _ExecCallback;

        public TS_Notify_t PCallback { get; set; }
        public IntPtr PArg { get; set; }

        private bool _PubFlag = false;
        public bool PubFlag { get => _PubFlag; set => _PubFlag = value; }
        public long Sequence { get; set; }
        public IntPtr PSequence { get {
                return new IntPtr(Sequence);
            }
        }

        public long CacheThis()
        {
            lock(_Mutex)
            {
                Sequence = _Sequence++;
                _CallbackCache.Add(this);
            }
            return Sequence;
        }

        private static void _ExecCallback(IntPtr arg)
        {
            CATSCallbackWrapper wrapper = null;
            long iSeq = arg;

            lock (_Mutex)
            {
                for(int i=0;i<_CallbackCache.Count;i++){

                    CATSCallbackWrapper item = _CallbackCache[i];

                    if (item.Sequence == iSeq)
                    {
                        wrapper = item;
                        if (!wrapper.PubFlag)
                        {
                            _CallbackCache.RemoveAt(i);
                        }
                    }
                }
            }
            if (wrapper != null)
            {
                try
                {
                    wrapper.PCallback(wrapper.PArg);
                }
                catch (Exception ex)
                {
                    // 记录日志等处理
                    CATSAPI.logerror(ex.ToString());
                }
            }
        }
    }
}
