/*
 * Generates string identifiers that are unique within the process and forwards strategy events to
 * whichever strategy tabs are open in the main window. Id generation keeps every issued id in a
 * static set and retries until it gets a new one. The forwarding methods look up tabs by type
 * through MainWindowViewModel.Singleton: the client strategy tab and the Java client strategy tab,
 * or the Python back-test tab. They call the matching method on each tab found, and when no such
 * tab is open the call does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WCATSWPF.ViewModel.ClientStrategy
{
    public class CSExecuteInfoMng
    {
        #region Var
        /// <summary>
        /// Grows for the life of the process; every id GenerateGuid returns stays here, and the
        /// uniqueness check relies on that.
        /// </summary>
        private static HashSet<string> _GeneratedGuids = new HashSet<string>();
        #endregion

        #region InnerMethod
        private static string GenerateStringID()
        {
            // Multiplies together one plus each byte of a fresh Guid, so every factor lies between
            // 1 and 256; the long product wraps in the default unchecked context. The current tick
            // count is then subtracted and the result is formatted as lowercase hex, which is the
            // two's-complement form when negative.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
            {
                i *= (b + 1);
            }
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        #endregion

        #region Interface
        /// <summary>
        /// 生成全局唯一的GUID
        /// </summary>
        /// <returns></returns>
        public static string GenerateGuid()
        {
            string id = string.Empty;
            // Loops until a candidate is not in the set; ids are unique only among those issued by
            // this method in this process.
            while (true)
            {
                var tmp = GenerateStringID();
                if (_GeneratedGuids != null && !_GeneratedGuids.Contains(tmp))
                {
                    id = tmp;
                    break;
                }
            }
            _GeneratedGuids.Add(id);
            return id;
        }
        #endregion

        #region 设置客户端算法交易策略运行状态
        //策略注册
        public static void SetClientStrategyRegisterInfo(string instID, string startTime, string endTime)
        {
            //CS策略Tab
            CSFrameViewModel csFrameViewModel = MainWindowViewModel.Singleton.GetTab(typeof(CSFrameViewModel)) as CSFrameViewModel;
            // Both strategy tabs receive the same registration call, and each tab that is not open
            // is skipped.
            if (csFrameViewModel != null)
            {
                csFrameViewModel.SetStrategyRegisterInfo(instID, startTime, endTime);
            }

            CSJavaFrameViewModel csjavaFrameViewModel = MainWindowViewModel.Singleton.GetTab(typeof(CSJavaFrameViewModel)) as CSJavaFrameViewModel;
            if (csjavaFrameViewModel != null)
            {
                csjavaFrameViewModel.SetStrategyRegisterInfo(instID, startTime, endTime);
            }
        }
        //更新策略状态信息
        public static void UpdateClientStrategyStatusInfo(string instID, string status, string cause)
        {
            //CS策略Tab
            CSFrameViewModel csFrameViewModel = MainWindowViewModel.Singleton.GetTab(typeof(CSFrameViewModel)) as CSFrameViewModel;
            // Status updates go to both strategy tabs in the same way as registration, each one
            // only if it is open.
            if (csFrameViewModel != null)
            {
                csFrameViewModel.UpdateClientStrategyStatusInfo(instID, status, cause);
            }

            CSJavaFrameViewModel csjavaFrameViewModel = MainWindowViewModel.Singleton.GetTab(typeof(CSJavaFrameViewModel)) as CSJavaFrameViewModel;
            if (csjavaFrameViewModel != null)
            {
                csjavaFrameViewModel.UpdateClientStrategyStatusInfo(instID, status, cause);
            }
        }
        //设置客户端算法交易策略参数
        public static void SetClientStrategyArguments(string instID, string uuid, List<WCATSWPF.ViewModel.ClientStrategy.CSArgument> args)
        {
            //CS策略Tab
            CSFrameViewModel csFrameViewModel = MainWindowViewModel.Singleton.GetTab(typeof(CSFrameViewModel)) as CSFrameViewModel;
            // The same argument list object is passed to every open tab that receives it.
            if (csFrameViewModel != null)
            {
                csFrameViewModel.SetClientStrategyArguments(instID, uuid, args);
            }

            CSJavaFrameViewModel csjavaFrameViewModel = MainWindowViewModel.Singleton.GetTab(typeof(CSJavaFrameViewModel)) as CSJavaFrameViewModel;
            if (csjavaFrameViewModel != null)
            {
                csjavaFrameViewModel.SetClientStrategyArguments(instID, uuid, args);
            }
        }
        #endregion

        #region Python回测实盘
        //状态更新
        public static void UpdateBTLiveStatusInfo(string instID, string status, string cause)
        {
            // Only the Python back-test tab receives back-test status and result updates; nothing
            // happens when it is not open.
            WCATSWPF.ViewModel.Strategy.PythonBackTest.PythonBackTestFrameViewModel pyBackTestFrameVM = MainWindowViewModel.Singleton.GetTab(typeof(WCATSWPF.ViewModel.Strategy.PythonBackTest.PythonBackTestFrameViewModel)) as WCATSWPF.ViewModel.Strategy.PythonBackTest.PythonBackTestFrameViewModel;
            if (pyBackTestFrameVM != null)
            {
                pyBackTestFrameVM.UpdateBTLiveStatusInfo(instID, status, cause);
            }
        }
        //结果更新
        public static void UpdateBTLiveResultInfo(string instID, string resultFilePath, string frequency)
        {
            WCATSWPF.ViewModel.Strategy.PythonBackTest.PythonBackTestFrameViewModel pyBackTestFrameVM = MainWindowViewModel.Singleton.GetTab(typeof(WCATSWPF.ViewModel.Strategy.PythonBackTest.PythonBackTestFrameViewModel)) as WCATSWPF.ViewModel.Strategy.PythonBackTest.PythonBackTestFrameViewModel;
            if (pyBackTestFrameVM != null)
            {
                pyBackTestFrameVM.UpdateBTLiveResultInfo(instID, resultFilePath, frequency);
            }
        }
        #endregion
    }
}
