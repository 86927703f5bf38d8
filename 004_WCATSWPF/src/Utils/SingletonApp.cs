/*
 * Keeps a single instance of the app by creating a named Mutex from the given token. If this
 * process created it, ownership is released at once, but the Mutex object stays in _appMutex and
 * keeps a handle to the name open. If the name already exists, CheckOneInstance throws
 * ApplicationException with localized text.
 */
using System;
using System.Threading;
using WCATSWPF.Common;
using System.Windows;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 单例应用
    /// </summary>
    public class SingletonApp
    {
        /// <summary>
        /// 应用 Mutex
        /// </summary>
        private Mutex _appMutex = null;
        private readonly string _appToken;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="appToken">应用令牌，用于确保应用单例</param>
        public SingletonApp(string appToken)
        {
            this._appToken = appToken;
        }

        /// <summary>
        /// 应用 Mutex
        /// </summary>
        public Mutex AppMutex
        {
            get { return _appMutex; }
        }

        /// <summary>
        /// 确保应用单例
        /// </summary>
        /// <exception cref="ApplicationException">应用程序异常</exception>
        public void CheckOneInstance()
        {
            bool zAppeared;
            _appMutex = new Mutex(true, _appToken, out zAppeared);
            if (zAppeared)
            {
                _appMutex.ReleaseMutex();
                return;
            }

            throw new System.ApplicationException(ResourcesHelper.GetResource("Res_TheProgramHasBeenRunPleaseDoNotRepeatIt"));
        }
    }
}
