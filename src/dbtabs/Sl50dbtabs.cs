/*
 * Holds the record classes and queries for the SL50 store, which MyFactory opens through
 * UDB.UDBSqliteHelper; every OP class uses the key "ipu_sl50". detecttime is kept as text, so
 * time-window searches compare formatted strings rather than dates. Both Delete methods build an
 * id IN list through InList and fold the Execute result into -1 or 0.
 */
using System;
using System.Collections.Generic;

namespace Sl50dbtabs
{
    public class MyFactory
    {
        public static UDB.UDBSqliteHelper CreateDB()
        {
            return new UDB.UDBSqliteHelper();
        }
    }

    public class Bvdetectioninfo
    {
        public int id;
        public string gadp = "";
        public string gus = "";
        public string h2o2 = "";
        public string la = "";
        public string le = "";
        public string nag = "";
        public string ox = "";
        public string ph = "";
        public string pip = "";
        public string positiveitem = "";
        public string sna = "";
    }

    public class BvdetectioninfoOP : UDB.UDBTable<Bvdetectioninfo>
    {
        public BvdetectioninfoOP() : base("ipu_sl50") { }

        /// <summary>
        /// args starts empty, so the parameters InList adds for ids are the only ones the fragment
        /// binds.
        /// </summary>
        public List<Bvdetectioninfo> ByIdList(List<int> ids)
        {
            var args = new List<object>();
            return Select("id IN (" + InList(ids, args) + ")", args.ToArray());
        }

        public int Delete(List<int> ids)
        {
            var args = new List<object>();
            // A negative Execute result becomes -1 and every other result becomes 0, so a delete
            // that matched no row still reports 0.
            return Execute("DELETE FROM " + Table + " WHERE id IN (" + InList(ids, args) + ")", args.ToArray()) < 0 ? -1 : 0;
        }
    }

    public class Sampleinfo
    {
        public int id;
        public double age;
        public int ageunittype;
        public string auditdoctor = "";
        public int auditstate;
        public string barcode = "";
        public int bvdetectioninfoid;
        public string category = "";
        public string clinicaldiagnosis = "";
        public string department = "";
        public string detectdoctor = "";
        /// <summary>
        /// detecttime is stored as text, not as a DateTime.
        /// </summary>
        public string detecttime = "";
        public int gender;
        public string name = "";
        public string sampleid = "";
    }

    public class SampleinfoOP : UDB.UDBTable<Sampleinfo>
    {
        public SampleinfoOP() : base("ipu_sl50") { }

        public List<Sampleinfo> ByMultipleConditions(DateTime s, DateTime e)
        {
            // Both bounds use the same zero-padded layout with the largest unit first, so text
            // order matches time order and the inclusive range holds as long as stored values use
            // that layout too.
            return Select("detecttime >= @p0 AND detecttime <= @p1 ORDER BY id", s.ToString("yyyy-MM-dd HH:mm:ss"), e.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        public int Delete(List<int> ids)
        {
            var args = new List<object>();
            // Same id-list delete as BvdetectioninfoOP.Delete, with the same -1 or 0 result.
            return Execute("DELETE FROM " + Table + " WHERE id IN (" + InList(ids, args) + ")", args.ToArray()) < 0 ? -1 : 0;
        }
    }
}
