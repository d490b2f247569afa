/*
 * Describes the urine store, opened through UDB.UDBSqliteHelper by MyFactory, with a sample table
 * and a result table, both bound to "ipu_urine". A sample row holds a urinedataid field and
 * records its animal type both as text and as animaltypeid. The only query finds samples in a
 * detecttime window by comparing formatted text.
 */
using System;
using System.Collections.Generic;

namespace Urinedbtabs
{
    public class MyFactory
    {
        public static UDB.UDBSqliteHelper CreateDB()
        {
            return new UDB.UDBSqliteHelper();
        }
    }

    /// <summary>
    /// detecttime is text, age is a double with a separate ageunittype, and animaltype is stored
    /// both as a name and as animaltypeid.
    /// </summary>
    public class Sampleinfo
    {
        public int id;
        public double age;
        public int ageunittype;
        public string animaltype = "";
        public int animaltypeid;
        public string auditdoctor = "";
        public int auditstate;
        public string barcode = "";
        public string category = "";
        public string clinicaldiagnosis = "";
        public string department = "";
        public string detectdoctor = "";
        public string detecttime = "";
        public int gender;
        public string name = "";
        public string sampleid = "";
        public int urinedataid;
    }

    public class SampleinfoOP : UDB.UDBTable<Sampleinfo>
    {
        public SampleinfoOP() : base("ipu_urine") { }

        public List<Sampleinfo> ByMultipleConditions(DateTime s, DateTime e)
        {
            // Both bounds use the same zero-padded layout with the largest unit first, so string
            // comparison follows time order as long as stored detecttime values use that layout;
            // results are ordered by id, not time.
            return Select("detecttime >= @p0 AND detecttime <= @p1 ORDER BY id", s.ToString("yyyy-MM-dd HH:mm:ss"), e.ToString("yyyy-MM-dd HH:mm:ss"));
        }
    }

    /// <summary>
    /// Every measured value is a string, color and turbidity included, with positiveitem alongside.
    /// </summary>
    public class Urinedata
    {
        public int id;
        public string acr = "";
        public string bil = "";
        public string bld = "";
        public string ca = "";
        public string color = "";
        public string cr = "";
        public string glu = "";
        public string ket = "";
        public string ma = "";
        public string nit = "";
        public string pcr = "";
        public string ph = "";
        public string positiveitem = "";
        public string pro = "";
        public string sg = "";
        public string turbidity = "";
        public string uro = "";
        public string vc = "";
        public string wbc = "";
    }

    /// <summary>
    /// No queries beyond the base; it only binds Urinedata to "ipu_urine".
    /// </summary>
    public class UrinedataOP : UDB.UDBTable<Urinedata>
    {
        public UrinedataOP() : base("ipu_urine") { }
    }
}
