using System;

namespace CATSUpdateDll
{
    public class Logger
    {
        public static void Info(string msg)
        {
        }

        public static void Error(string info, Exception? ex = null)
        {
        }
    }
}
