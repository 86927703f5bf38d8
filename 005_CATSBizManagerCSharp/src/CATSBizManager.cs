/*
 * Creates and holds the process-wide API object. The object owns one native session handle, a
 * request-ID counter and the account, market-data, trade, option, algo, inner, TCA and FlatBuffers
 * managers. Init must be called once first: it stores the caller's connect and disconnect
 * callbacks, opens the native session, and registers private wrappers that forward each event to
 * those callbacks. After Init, the managers and subscription holders make native calls through
 * GetHandle and take IDs from GetNextSequence. The same counter issues tokens for the object
 * cache. Fini closes the session at the end.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;
using System.Threading;
using System.Collections.Concurrent;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// API管理类
    /// </summary>
    public class CATSBizManager
    {
        /// <summary>
        /// Created eagerly when the type is first used, and returned by GetInstance. The
        /// constructor is public, so other instances can exist. Each one has its own managers, and
        /// its handle is set only by its own Init.
        /// </summary>
        private static CATSBizManager m_Instance = new CATSBizManager();

        /// <summary>
        /// 交易连接断开重连回调函数
        /// </summary>
        public TS_Notify_t m_pTrdReConAfterUserLogin;
        /// <summary>
        /// Argument paired with the callback above. It is kept as a long and cast to IntPtr when
        /// the private wrapper calls the user callback.
        /// </summary>
        private long m_pArg_TrdRecon;

        /// <summary>
        /// 交易连接断开回调函数
        /// </summary>
        public TS_Notify_t m_pTrdDisConAfterUserLogin;
        private long m_pArg_TrdDiscon;

        /// <summary>
        /// 行情连接断开重连回调函数
        /// </summary>
        public TS_Notify_t m_pHqReConAfterUserLogin;
        private long m_pArg_HqRecon;

        /// <summary>
        /// 行情连接断开回调函数
        /// </summary>
        public TS_Notify_t m_pHqDisConAfterUserLogin;
        private long m_pArg_HqDiscon;

        /// <summary>
        /// Set only when CATSAPI_InitSession returns 0. Init uses it to reject a second call, and
        /// Fini uses it to decide whether to close the session.
        /// </summary>
        private bool m_bInitFlag = false;	//是否进行了全局初始化

        /// <summary>
        /// Filled by CATSAPI_InitSession through ref. Until Init succeeds it is IntPtr.Zero. Every
        /// holder passes it to the native calls through GetHandle.
        /// </summary>
        private IntPtr gHandle;			//一个进程开启一个API时，创建单一实例句柄
        private object _reqIdLock = new object();
        /// <summary>
        /// One counter serves both request IDs and cache tokens, so the two never hand out the same
        /// value.
        /// </summary>
        private long _reqId;

        private CCatsAcctManager _acctManager;	//账户管理
        private CCatsMDManager _mdManager;	//行情管理
        private CCatsTrdManager _trdManager;	//交易管理
        private CCatsOptionManager _optionManager;	//期权管理
        private CCatsAlgoManager _algoManager;	//算法管理
        private CatsInnerManager _innerManager;	//内部管理
        private CatsTcaManager _tcaManager;    //TCA管理
        private CatsFlatBuffersManager _flatBuffersManager;   //FlatBuffers管理

        /// <summary>
        /// Starts with a count of 1. The first WaitForOneTopicCancelSubComplete passes at once, and
        /// each later wait needs a matching OneTopicCancelSubComplete.
        /// </summary>
        private SemaphoreSlim _ReSubSemaphore = new SemaphoreSlim(1);       //一个主题是否取消订阅成功信号量
        public string g_CatsAcct = "";			//CATS账号
        public string g_CatsToken = "";			//账户认证token
        public string g_NodeId = "";			//节点号
        private bool _catsLogined = false;		//cats是否已经登录
        public bool IsUTF8Encoding = true;       //发送字符串的数据时,字符串是否UTF8编码否则为GBK编码，默认UTF8编码

        static public void CATSBiz_logdebug(string fmt, params object[] param)
        {
            CATSAPI.logdebug(fmt, param);
        }
        static public void CATSBiz_logwarn(string fmt, params object[] param)
        {
            CATSAPI.logwarn(fmt, param);
        }
        static public void CATSBiz_logerror(string fmt, params object[] param)
        {
            CATSAPI.logerror(fmt, param);
        }
        static public void CATSBiz_loginfo(string fmt, params object[] param)
        {
            CATSAPI.loginfo(fmt, param);
        }
        static public int CATSBiz_GetIntDef(string sect, string name, int def_val)
        {
            return CATSAPI.get_int_def(sect, name, def_val);
        }
        static public Boolean CATSBiz_GetBoolDef(string sect, string name, Boolean def_val)
        {
            return CATSAPI.get_bool_def(sect, name, def_val);
        }
        static public float CATSBiz_GetFloatDef(string sect, string name, float def_val)
        {
            return CATSAPI.get_float_def(sect, name, def_val);
        }
        static public int CATSBiz_GetStrDef(string sect, string name, string def_val, out string ret_val)
        {
            return CATSAPI.get_string_def(sect, name, def_val, out ret_val);
        }

        /// <summary>
        /// Maps tokens from GetNextSequence to parked objects. It is read and written only under
        /// _ObjCacheMutex.
        /// </summary>
        private Dictionary<long, Object> _ObjCache = new Dictionary<long, object>();
        private Object _ObjCacheMutex = new object();

        /// <summary>
        /// 初始化实例
        /// </summary>
        public CATSBizManager()
        {
            // The managers are built only here and the private fields are never reassigned, so the
            // getters below never return null. Each manager receives this instance.
            _acctManager = new CCatsAcctManager(this);
            _mdManager = new CCatsMDManager(this);
            _trdManager = new CCatsTrdManager(this);
            _optionManager = new CCatsOptionManager(this);
            _algoManager = new CCatsAlgoManager(this);
            _innerManager = new CatsInnerManager(this);
            _tcaManager = new CatsTcaManager(this);
            _flatBuffersManager = new CatsFlatBuffersManager(this);
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns>实例对象</returns>
        public static CATSBizManager GetInstance() { return m_Instance; }

        public static Boolean IsOptionAcct(String sAcctType)
        {
            return CATSBizBase.IsOptionAcct(sAcctType);
        }

        public static Boolean IsA5CreditCloseAcct(String sAcctType)
        {
            return CATSBizBase.IsA5CreditCloseAcct(sAcctType);
        }

        /// <summary>
        /// Named parameters of a business query, set one by one and handed to the query as a
        /// whole. A later SetParam with the same name replaces the value.
        /// </summary>
        public class BizParam : IDisposable
        {
            private readonly Dictionary<string, string> _Params = new Dictionary<string, string>();

            public static BizParam CreateInstance()
            {
                return new BizParam();
            }

            public void SetParam(string name, string value)
            {
                _Params[name] = value;
            }

            /// <summary>
            /// Hands out the live dictionary rather than a copy. Later SetParam calls, and the
            /// Clear in Dispose, show through any reference already taken.
            /// </summary>
            public IReadOnlyDictionary<string, string> Params { get { return _Params; } }

            public void Dispose()
            {
                _Params.Clear();
            }
        }

        /// <summary>
        /// 获取句柄
        /// </summary>
        /// <returns></returns>
        public IntPtr GetHandle() { return gHandle; }

        /// <summary>
        /// 获取请求ID
        /// </summary>
        /// <returns>请求ID</returns>
        public long GetNextSequence()
        {
            // The lock keeps the increment and the read together, so two threads never get the
            // same value. The first call returns 1, then 2, and so on.
            lock (_reqIdLock)
            {
                _reqId++;
                return _reqId;
            }
        }

        /// <summary>
        /// 获取账户管理器
        /// </summary>
        /// <returns>账户管理器实例</returns>
        public CCatsAcctManager GetCatsAcctManager() { return _acctManager; }

        /// <summary>
        /// 获取行情管理器
        /// </summary>
        /// <returns>行情管理器实例</returns>
        public CCatsMDManager GetCatsMDManager() { return _mdManager; }

        /// <summary>
        /// 获取交易管理器
        /// </summary>
        /// <returns>交易管理器实例</returns>
        public CCatsTrdManager GetCatsTrdManager() { return _trdManager; }

        /// <summary>
        /// 获取期权管理器
        /// </summary>
        /// <returns>期权管理器实例</returns>
        public CCatsOptionManager GetCatsOptionManager() { return _optionManager; }

        /// <summary>
        /// 获取算法管理器
        /// </summary>
        /// <returns>算法管理器实例</returns>
        public CCatsAlgoManager GetCatsAlgoManager() { return _algoManager; }

        /// <summary>
        ///  获取内部管理器
        /// </summary>
        /// <returns></returns>
        public CatsInnerManager GetCatsInnerManager() { return _innerManager; }

        /// <summary>
        /// 获取TCA管理器
        /// </summary>
        /// <returns></returns>
        public CatsTcaManager GetCatsTcaManager() { return _tcaManager; }

        /// <summary>
        /// cats解码管理器
        /// </summary>
        /// <returns></returns>
        public CatsFlatBuffersManager GetFlatBuffersManager() { return _flatBuffersManager; }

        /// <summary>
        /// 发送取消订阅命令后，订阅主题线程会阻塞，直到取消订阅成功或超时
        /// </summary>
        /// <returns></returns>
        internal int WaitForOneTopicCancelSubComplete()
        {
            // After the initial free pass, this blocks until a release or until 3000 ms pass. The
            // result of Wait is not checked, so 0 comes back whether the slot was taken or the
            // wait timed out.
            _ReSubSemaphore.Wait(3000);
            return 0;
        }

        /// <summary>
        /// 主题取消订阅成功后，调用该方法，取消阻塞
        /// </summary>
        /// <returns></returns>
        internal int OneTopicCancelSubComplete()
        {
            // Each release lets exactly one pending or future wait through. A release with no
            // waiter makes the next wait return at once.
            _ReSubSemaphore.Release();
            return 0;
        }

        /// <summary>
        /// 缓存对象，返回取回该对象用的token
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public long PushObjForCache(object obj)
        {
            // The token comes from the shared sequence, so no other cached object has it. For
            // example, after two request IDs were issued the first push returns 3.
            long i = GetNextSequence();
            lock (_ObjCacheMutex)
            {
                _ObjCache[i] = obj;
            }

            return i;
        }

        /// <summary>
        /// 同步返回时，客户端调用，取得该对象
        /// </summary>
        /// <param name="token"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool PopObjFromCache(long token, out object obj)
        {
            lock (_ObjCacheMutex)
            {
                // The entry is removed on a hit, so each token can be redeemed only once. A second
                // pop with the same token returns false, and obj is left null.
                if (_ObjCache.TryGetValue(token, out obj))
                {
                    _ObjCache.Remove(token);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 设置CATS交易票据账户
        /// </summary>
        public void SetCatsAcct()
        {
            // Writes the account and token onto the shared handle. The subscription holders call
            // this between PreSub and Subscribe, so each native request carries the current
            // g_CatsAcct and g_CatsToken.
            CATSAPI.CATSAPI_SetParam(GetHandle(), "catsAcct", g_CatsAcct);
            CATSAPI.CATSAPI_SetParam(GetHandle(), "catsToken", g_CatsToken);
        }

        /// <summary>
        /// Writes the same two handle parameters, catsAcct and catsToken, from g_CatsAcct and
        /// g_CatsToken.
        /// </summary>
        public void SetCepCatsAcct()
        {
            CATSAPI.CATSAPI_SetParam(GetHandle(), "catsAcct", g_CatsAcct);
            CATSAPI.CATSAPI_SetParam(GetHandle(), "catsToken", g_CatsToken);
        }

        public string GetCatsAcct()
        {
            return g_CatsAcct;
        }

        /// <summary>
        /// SDK登录成功
        /// </summary>
        /// <param name="loggedin">登录成功标志</param>
        public void CATSLogined(bool loggedin = true)
        {
            // Only records the flag. Pass false to mark the session as not logged in.
            _catsLogined = loggedin;
        }

        /// <summary>
        /// 获取CATS是否登录成功标志
        /// </summary>
        /// <returns>是否登录成功</returns>
        public bool CATSLoginStatus()
        {
            return _catsLogined;
        }

        #region 初始化、设置和获取参数接口


        /// <summary>
        /// 初始化操作，全局一次
        /// </summary>
        /// <param name="debug_console">日志开关</param>
        /// <param name="OnTrdReConnectedAfterUSerLogin">交易连接断开重连回调函数</param>
        /// <param name="arg_TrdRecon">交易连接断开重连参数</param>
        /// <param name="OnTrdDisConnectedAfterUSerLogin">交易连接断开回调函数</param>
        /// <param name="arg_TrdDiscon">交易连接断开参数</param>
        /// <param name="OnHqReConnectedAfterUSerLogin">行情连接断开重连回调函数</param>
        /// <param name="arg_HqRecon">行情连接断开重连参数</param>
        /// <param name="OnHqDisConnectedAfterUSerLogin">行情连接断开回调函数</param>
        /// <param name="arg_HqDiscon">行情连接断开参数</param>
        /// <returns>全局API环境初始化结果：0成功、-1失败</returns>
        public int Init(int debug_console, TS_Notify_t OnTrdReConnectedAfterUSerLogin, long arg_TrdRecon,
                        TS_Notify_t OnTrdDisConnectedAfterUSerLogin, long arg_TrdDiscon,
                        TS_Notify_t OnHqReConnectedAfterUSerLogin, long arg_HqRecon,
                        TS_Notify_t OnHqDisConnectedAfterUSerLogin, long arg_HqDiscon)
        {
            // A second call throws before anything is overwritten, so the callbacks from the first
            // Init stay in place.
            if (m_bInitFlag)
            {
                throw new CATSBizException {ErrorCode = -1, ErrorMsg = "系统已初始化！", Level = ExceptionLevel.System};
            }

            // The user callbacks and arguments are stored before the session opens, so the
            // wrappers find them set even if the native layer fires an event at once.
            m_pTrdReConAfterUserLogin = OnTrdReConnectedAfterUSerLogin;
            m_pArg_TrdRecon = arg_TrdRecon;
            m_pTrdDisConAfterUserLogin = OnTrdDisConnectedAfterUSerLogin;
            m_pArg_TrdDiscon = arg_TrdDiscon;

            m_pHqReConAfterUserLogin = OnHqReConnectedAfterUSerLogin;
            m_pArg_HqRecon = arg_HqRecon;
            m_pHqDisConAfterUserLogin = OnHqDisConnectedAfterUSerLogin;
            m_pArg_HqDiscon = arg_HqDiscon;

            // Global init comes first, then the session, whose handle is written into gHandle. The
            // session receives the private wrapper methods, not the user delegates, and each long
            // argument is cast to IntPtr.
            CATSAPI.CATSAPI_Init(debug_console);
            int ret = CATSAPI.CATSAPI_InitSession(ref gHandle, 0, 1, OnTrdReConnected, (IntPtr)m_pArg_TrdRecon,     
                                                OnTrdDisConnected, (IntPtr)m_pArg_TrdDiscon, 
                                                OnHqReConnected, (IntPtr)m_pArg_HqRecon, 
                                                OnHqDisConnected, (IntPtr)m_pArg_HqRecon);
            // The flag stays false on failure, so Init can be called again and Fini will not close
            // a session that never opened.
            if (ret == 0)
                m_bInitFlag = true;

            return ret;
        }

        /// <summary>
        /// 全局释放操作，最后调用一次
        /// </summary>
        /// <returns>全局API之释放结果：0成功、-1失败</returns>
        public int Fini()
        {
            // Without a successful Init this does nothing. It returns 0 on every path.
            if (m_bInitFlag)
            {
                CATSAPI.CATSAPI_ExitSession(gHandle);
                CATSAPI.CATSAPI_Fini();
            }
            return 0;
        }

        //交易服务器连接重连回调函数
        private void OnTrdReConnected(IntPtr arg)
        {
            // The native argument is ignored and the stored m_pArg_TrdRecon is passed instead. The
            // null check allows Init to be given null for any callback.
            CATSAPI.loginfo("Trd connection recon success!Call the recon call back!");
            if (m_pTrdReConAfterUserLogin != null) m_pTrdReConAfterUserLogin((IntPtr)m_pArg_TrdRecon);
        }

        //交易服务器连接断开回调函数
        private void OnTrdDisConnected(IntPtr arg)
        {
            CATSAPI.loginfo("Trd connection discon!Call the discon call back!");
            // Same pattern as above: the stored disconnect argument is forwarded, and a null user
            // callback only leads to the log line.
            if (m_pTrdDisConAfterUserLogin != null) m_pTrdDisConAfterUserLogin((IntPtr)m_pArg_TrdDiscon);
        }

        //行情服务器连接重连回调函数
        private void OnHqReConnected(IntPtr arg)
        {
            CATSAPI.loginfo("Hq connection recon success!Call the recon call back!");
            if (m_pHqReConAfterUserLogin != null) m_pHqReConAfterUserLogin((IntPtr)m_pArg_HqRecon);
        }

        //行情服务器连接断开回调函数
        private void OnHqDisConnected(IntPtr arg)
        {
            CATSAPI.loginfo("Hq connection discon!Call the discon call back!");
            if (m_pHqDisConAfterUserLogin != null) m_pHqDisConAfterUserLogin((IntPtr)m_pArg_HqDiscon);
        }
        #endregion

        /// <summary>
        /// 系统中所有交易类的服务都要重新发订阅
        /// </summary>
        public int ReSubAllTrdTopic()
        {

            CATSBiz_loginfo("ReSub all trade topic!");
            // Resubscribes in a fixed order: account, trade, algo, then option. Market data is
            // handled separately by ReSubAllHqTopic. It returns 0 whatever the managers do.
            _acctManager.ReSubAllTopic();
            _trdManager.ReSubAllTopic();
            _algoManager.ReSubAllTopic();
            _optionManager.ReSubAllTopic();

            return 0;
        }

        /// <summary>
        /// 系统中所有行情类的服务都要重新发订阅
        /// </summary>
        public int ReSubAllHqTopic()
        {
            CATSBiz_loginfo("ReSub all hq topic!");
            _mdManager.ReSubAllTopic();

            return 0;
        }

        /// <summary>
        /// 获取协议类型（二进制、FlatBuffers）
        /// </summary>
        /// <param name="msgFlag"></param>
        /// <returns></returns>
        public int GetEncodingType(ref int msgFlag)
        {
            // The native status is returned unchanged, and msgFlag is filled in by the native
            // call.
            int ret = CATSAPI.CATSAPI_GetEncodingType(gHandle, ref msgFlag);

            return ret;
        }
    }
}
