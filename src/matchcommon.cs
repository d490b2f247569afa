using System;
using xlog;

namespace xdmgr
{
    /// <summary>
    /// Constructing any instance sets the shared database type, but the connection is opened only
    /// once per process; after a failed connect, the next construction tries again.
    /// </summary>
    public class matchcommon
    {
        public matchcommon(string dbType="")
        {
            // An empty type means MySQL. mDbType is static and overwritten by every construction
            // even after Init has run, so a later different type changes which branch dbComm uses
            // without opening that database.
            if (dbType == "")
                mDbType ="mysql";
            else
                mDbType = dbType;
            Init();
        }

        static private void Init()
        {
            // The connection is tried under the lock, so a second thread waits until the first
            // has connected. A failed connect clears the flag, so the next construction tries again.
            lock (mLockobj)
            {
                if (mInited)
                    return;
                mInited = true;

                if (mDbType == "mysql")
                {
                    InitDB_Mysql();
                }
                else if (mDbType == "sqlite")
                    InitDB_Sqlite();
            }
        }

        private static void InitDB_Mysql()
        {
            string connect = xconfig.common.GetDBConnect();
            string dbname = "ipu_public";
            // Failures are only logged and leave the connect to the next construction; nothing is
            // thrown or returned, so callers cannot tell a failed connect.
            UDB.UDBHelper udb = Publicdbtabs.MyFactory.CreateDB();

            if (udb == null)
            {
                log4.LogError("初始化数据库失败. 数据库名：" + dbname, null);
            }
            else
            {
                try
                {
                    udb.Init(connect, dbname);
                    log4.LogInfo("数据库连接成功. 数据库名：" + dbname, null);
                }
                catch (Exception e)
                {
                    mInited = false;
                    log4.LogError("数据库连接失败:" + e.ToString() + "数据库名：" + dbname, e);
                }
            }
        }

        private static void InitDB_Sqlite()
        {
            string connect = xconfig.common.GetDBSqliteConnect();
            string dbname = "ipu_sqlitepublic";
            UDB.UDBSqliteHelper udb = Urinedbtabs.MyFactory.CreateDB();

            if (udb == null)
            {
                // The connect string is written to the log here, unlike the MySQL branch.
                log4.LogError("初始化数据库失败. 连接信息：" + connect + "数据库名：" + dbname, null);
            }
            else
            {
                try
                {
                    udb.Init(connect, dbname);
                    log4.LogInfo("数据库连接成功. 连接信息：" + connect + "数据库名：" + dbname, null);
                }
                catch (Exception e)
                {
                    mInited = false;
                    log4.LogError("数据库连接失败:" + e.ToString() + "连接信息：" + connect + "数据库名：" + dbname, e);
                }
            }
        }

        static private object mLockobj = new object();
        static private bool mInited = false;
        public static string mDbType = "";

    }

}
