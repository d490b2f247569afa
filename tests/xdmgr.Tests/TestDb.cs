using System.IO;
using MySqlConnector;
using Xunit;

// The back end keeps its connections, devices and callbacks in static state, so tests run one at
// a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace xdmgr.Tests
{
    /// <summary>
    /// Opens the databases once per test run, each made anew: the MySQL ipu_public, ipu_sl and
    /// ipu_ud, and the SQLite ipu_sqlitepublic, ipu_sl50 and ipu_urine.
    /// </summary>
    static class TestDb
    {
        static bool mOpened = false;

        public static void Open()
        {
            if (mOpened) return;
            mOpened = true;
            using (var conn = new MySqlConnection(xconfig.common.GetDBConnect()))
            {
                conn.Open();
                foreach (string db in new[] { "ipu_public", "ipu_sl", "ipu_ud" })
                {
                    new MySqlCommand("DROP DATABASE IF EXISTS " + db, conn).ExecuteNonQuery();
                }
            }
            foreach (string dir in new[] { xconfig.common.GetDBSqliteConnect(), xconfig.sl.GetPathRoot() })
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
            new matchcommon("");
            Urinedbtabs.MyFactory.CreateDB().Init(xconfig.common.GetDBSqliteConnect(), "ipu_sqlitepublic");
            dbSL.InitDB();
            dbUD.InitDB();
            dbSL50.InitDB();
            dburinevet.InitDB();
        }
    }
}
