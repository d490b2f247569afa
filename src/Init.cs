/*
 * Keeps one process-wide instance of each matcher in static fields and creates them through the
 * Init* methods. InitBase builds mBase from the configured port and root path plus its "Source"
 * subfolder. InitSL and InitUD pass that mBase to their matchers, so InitBase must run first or
 * they receive null. InitCommon constructs matchcommon, which sets the database type that dbComm
 * branches on.
 */
using xlog;
using xconfig;

namespace xdmgr
{
    public class Init
    {
        static public matchbase mBase = null;
        static matchsl mSL = null;
        static matchcommon mCom = null;
        static match1600plus mU1600Plus = null;
        static matchud mUD = null;
        static matchurinevet mUrineVet = null;

        static matchsl50 mSL50 = null;

        public Init()
        {
        }
        
        /// <summary>
        /// 释放全部资源
        /// </summary>
        /// <returns></returns>
        public static void Release()
        {
            // Only mBase is released and only mSL is cleared; the other static matchers keep their
            // instances.
            if (mBase != null)
                mBase.Release();

            mSL = null;
        }

        /// <summary>
        /// 取得根目录
        /// </summary>
        /// <returns></returns>
        static public void InitBase()
        {
            string sRoot = xconfig.sl.GetPathRoot();
            mBase = new matchbase(xconfig.sl.SLport, sRoot, System.IO.Path.Combine(sRoot, "Source"));
        }

        /// <summary>
        /// 初始化冲击模块
        /// </summary>
        static public void InitSL()
        {
            mSL = new matchsl(mBase);

        }

        /// <summary>
        /// 初始化公共模块 - 数据库
        /// </summary>
        static public void InitCommon(string dbType="")
        {
            mCom = new matchcommon(dbType);

        }

        /// <summary>
        /// 初始化ud模块
        /// </summary>
        static public void InitUD()
        {
            mU1600Plus = new match1600plus(mBase);
            mUD = new matchud(mBase);

        }


        static public void InitUC()
        {
        }

        static public void InitIdentify()
        {
            Identify.InitUDP(5008);
        }

        static public void InitUrineVet()
        {
            mUrineVet = new matchurinevet();
        }

        static public void InitSL50()
        {
            mSL50 = new matchsl50();
        }
    }
}
