// Stand-in for the UDB database library: one open connection per database name, MySQL through
// MySqlConnector and SQLite through Mono.Data.Sqlite, and one generic table class that reads and
// writes row classes by their public fields (key column id).
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;
using MySqlConnector;

namespace UDB
{
    /// <summary>
    /// MySQL: connect is a server connect string; dbName is the database, created when missing.
    /// </summary>
    public class UDBHelper
    {
        public void Init(string connect, string dbName)
        {
            var builder = new MySqlConnectionStringBuilder(connect) { ConvertZeroDateTime = true };
            using (var server = new MySqlConnection(builder.ConnectionString))
            {
                server.Open();
                using (var cmd = new MySqlCommand("CREATE DATABASE IF NOT EXISTS `" + dbName + "` CHARACTER SET utf8mb4", server))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            builder.Database = dbName;
            UDBConnections.Open(dbName, new MySqlConnection(builder.ConnectionString), false);
        }
    }

    /// <summary>
    /// SQLite: connect is a folder; the database is the file &lt;folder&gt;/&lt;dbName&gt;.db.
    /// </summary>
    public class UDBSqliteHelper
    {
        public void Init(string connect, string dbName)
        {
            Directory.CreateDirectory(connect);
            string file = Path.Combine(connect, dbName + ".db");
            UDBConnections.Open(dbName, new SqliteConnection("Data Source=" + file + ";Version=3"), true);
        }
    }

    /// <summary>
    /// The process-wide registry of open connections by database name. The schema of a
    /// database is the file schema/&lt;dbName&gt;.sql beside the program.
    /// </summary>
    public static class UDBConnections
    {
        static readonly Dictionary<string, DbConnection> mConnections = new Dictionary<string, DbConnection>();
        static readonly Dictionary<string, bool> mIsSqlite = new Dictionary<string, bool>();

        internal static void Open(string dbName, DbConnection conn, bool isSqlite)
        {
            conn.Open();
            string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema", dbName + ".sql");
            foreach (string sql in File.ReadAllText(schema).Split(';'))
            {
                if (sql.Trim() == "") continue;
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = isSqlite ? sql.Replace("AUTO_INCREMENT", "AUTOINCREMENT") : sql;
                    cmd.ExecuteNonQuery();
                }
            }
            lock (mConnections)
            {
                DbConnection old;
                if (mConnections.TryGetValue(dbName, out old)) old.Dispose();
                mConnections[dbName] = conn;
                mIsSqlite[dbName] = isSqlite;
            }
        }

        internal static DbConnection Get(string dbName, out bool isSqlite)
        {
            lock (mConnections)
            {
                if (!mConnections.ContainsKey(dbName)) throw new InvalidOperationException("database " + dbName + " is not open");
                isSqlite = mIsSqlite[dbName];
                return mConnections[dbName];
            }
        }
    }

    /// <summary>
    /// Generic table of row class T in database dbName: the table is named as the class in lower
    /// case and has a column for each public field. Failures are kept for GetLastErr: queries then
    /// return null, Insert -1, Update and Delete -1.
    /// </summary>
    public class UDBTable<T> where T : class, new()
    {
        readonly string mDbName;
        protected readonly string Table = typeof(T).Name.ToLower();
        static readonly FieldInfo[] mFields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
        string mLastErr = "";

        protected UDBTable(string dbName)
        {
            mDbName = dbName;
        }

        public string GetLastErr()
        {
            return mLastErr;
        }

        public T ByIdentification(int key)
        {
            return SelectOne("id = @p0", key);
        }

        /// <summary>Returns the new key; the row's own id is not written.</summary>
        public int Insert(T row)
        {
            var names = new List<string>();
            var args = new List<object>();
            foreach (FieldInfo f in mFields)
            {
                if (f.Name == "id") continue;
                names.Add(f.Name);
                args.Add(f.GetValue(row));
            }
            var marks = new List<string>();
            for (int i = 0; i < names.Count; i++) marks.Add("@p" + i);
            string sql = "INSERT INTO " + Table + " (" + string.Join(",", names) + ") VALUES (" + string.Join(",", marks) + ")";
            return Run((conn, isSqlite) =>
            {
                Command(conn, sql, args.ToArray()).ExecuteNonQuery();
                return Convert.ToInt32(Command(conn, isSqlite ? "SELECT last_insert_rowid()" : "SELECT LAST_INSERT_ID()").ExecuteScalar());
            }, -1);
        }

        /// <summary>Writes row into the row with this key; 0 on success.</summary>
        public int Update(int key, T row)
        {
            var sets = new List<string>();
            var args = new List<object> { key };
            foreach (FieldInfo f in mFields)
            {
                if (f.Name == "id") continue;
                args.Add(f.GetValue(row));
                sets.Add(f.Name + " = @p" + (args.Count - 1));
            }
            return Execute("UPDATE " + Table + " SET " + string.Join(",", sets) + " WHERE id = @p0", args.ToArray()) > 0 ? 0 : -1;
        }

        /// <summary>0 on success.</summary>
        public int Delete(int key)
        {
            return Execute("DELETE FROM " + Table + " WHERE id = @p0", key) > 0 ? 0 : -1;
        }

        public List<T> GetAll()
        {
            return Select("1 = 1");
        }

        /// <summary>The rows that meet the condition, whose values are @p0, @p1 ... in order.</summary>
        protected List<T> Select(string where, params object[] args)
        {
            return Run((conn, isSqlite) =>
            {
                var rows = new List<T>();
                using (DbDataReader reader = Command(conn, "SELECT * FROM " + Table + " WHERE " + where, args).ExecuteReader())
                {
                    // The field of each column, found once per query; null for a column no field has.
                    var columns = new FieldInfo[reader.FieldCount];
                    for (int i = 0; i < columns.Length; i++)
                        columns[i] = typeof(T).GetField(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    while (reader.Read())
                    {
                        T row = new T();
                        for (int i = 0; i < columns.Length; i++)
                        {
                            FieldInfo f = columns[i];
                            if (f == null) continue;
                            object v = reader.GetValue(i);
                            if (v is DBNull) v = f.FieldType == typeof(string) ? "" : Activator.CreateInstance(f.FieldType);
                            f.SetValue(row, Convert.ChangeType(v, f.FieldType));
                        }
                        rows.Add(row);
                    }
                }
                return rows;
            }, null);
        }

        /// <summary>The first row that meets the condition, or null.</summary>
        protected T SelectOne(string where, params object[] args)
        {
            List<T> rows = Select(where, args);
            return rows != null && rows.Count > 0 ? rows[0] : null;
        }

        /// <summary>Runs a statement with the values @p0, @p1 ...; the affected row count, or -1.</summary>
        protected int Execute(string sql, params object[] args)
        {
            return Run((conn, isSqlite) => Command(conn, sql, args).ExecuteNonQuery(), -1);
        }

        /// <summary>
        /// The marks "@pN,@pN+1..." for a comma list such as "0,1", whose items are added to args.
        /// </summary>
        protected static string InList(string csv, List<object> args)
        {
            var marks = new List<string>();
            foreach (string item in csv.Split(','))
            {
                args.Add(item.Trim());
                marks.Add("@p" + (args.Count - 1));
            }
            return string.Join(",", marks);
        }

        /// <summary>As InList, for a list of keys.</summary>
        protected static string InList(List<int> keys, List<object> args)
        {
            return keys.Count == 0 ? "NULL" : InList(string.Join(",", keys), args);
        }

        static DbCommand Command(DbConnection conn, string sql, params object[] args)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@p" + i;
                p.Value = args[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        R Run<R>(Func<DbConnection, bool, R> work, R failed)
        {
            try
            {
                bool isSqlite;
                DbConnection conn = UDBConnections.Get(mDbName, out isSqlite);
                lock (conn)
                {
                    return work(conn, isSqlite);
                }
            }
            catch (Exception ex)
            {
                mLastErr = ex.Message;
                return failed;
            }
        }
    }
}
