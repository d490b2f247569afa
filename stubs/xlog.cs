// Stand-in for the xlog logging library: log4 hands each line on to log4net, which writes it to
// the console.
using System;
using log4net;

namespace xlog
{
    public static class log4
    {
        static readonly ILog mLog = Create();

        static ILog Create()
        {
            log4net.Config.BasicConfigurator.Configure(LogManager.CreateRepository("xlog"));
            return LogManager.GetLogger("xlog", "xdmgr");
        }

        public static void LogInfo(string msg, Exception ex = null)
        {
            mLog.Info(msg, ex);
        }

        public static void LogError(string msg, Exception ex = null)
        {
            mLog.Error(msg, ex);
        }

        public static void LogDebug(string msg, Exception ex = null)
        {
            mLog.Debug(msg, ex);
        }
    }
}
