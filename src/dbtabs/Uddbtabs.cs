/*
 * Describes the UD store, opened through UDB.UDBHelper by MyFactory, with every OP class bound to
 * the key "ipu_ud". Its tables hold original samples, combined samples, dry chemistry results,
 * tangible results and a serial-number row. Combinedsampleinfo carries every field of
 * Originalsampleinfo plus matchtype, plusid, udid and sampleuuid. Lookups are by an id list, by an
 * inclusive sampletime window, or for the row with the highest id in the serial-number table.
 */
using System;
using System.Collections.Generic;

namespace Uddbtabs
{
    public class MyFactory
    {
        public static UDB.UDBHelper CreateDB()
        {
            return new UDB.UDBHelper();
        }
    }

    public class Originalsampleinfo
    {
        public int id;
        public string applydoc = "";
        public string barcode = "";
        public string clinicaldiagnosis = "";
        public string detectdoc = "";
        public string devid = "";
        public string drychemistrydbkeyids = "";
        public short errcode;
        public string errdesc = "";
        public short isaudit;
        public short isprint;
        public short istrans;
        public int patientinfoid;
        public short rackno;
        public string sampleid = "";
        public DateTime sampletime;
        /// <summary>
        /// serialnum is text here while Latestserialnum keeps it as an int.
        /// </summary>
        public string serialnum = "";
        public short state;
        public string tangibledbkeyids = "";
        public short testtype;
        public short tubeno;
    }

    public class OriginalsampleinfoOP : UDB.UDBTable<Originalsampleinfo>
    {
        public OriginalsampleinfoOP() : base("ipu_ud") { }

        /// <summary>
        /// Returns rows for the listed ids, sorted by id, not by list order. Duplicates in ids
        /// still yield each row once, as IN matches a row at most once.
        /// </summary>
        public List<Originalsampleinfo> ByIdentifications(List<int> ids)
        {
            var args = new List<object>();
            return Select("id IN (" + InList(ids, args) + ") ORDER BY id", args.ToArray());
        }
    }

    /// <summary>
    /// Same fields as Originalsampleinfo, plus matchtype, plusid, udid and sampleuuid.
    /// </summary>
    public class Combinedsampleinfo
    {
        public int id;
        public string applydoc = "";
        public string barcode = "";
        public string clinicaldiagnosis = "";
        public string detectdoc = "";
        public string devid = "";
        public string drychemistrydbkeyids = "";
        public short errcode;
        public string errdesc = "";
        public short isaudit;
        public short isprint;
        public short istrans;
        public short matchtype;
        public int patientinfoid;
        public int plusid;
        public short rackno;
        public string sampleid = "";
        public DateTime sampletime;
        public string sampleuuid = "";
        public string serialnum = "";
        public short state;
        public string tangibledbkeyids = "";
        public short testtype;
        public short tubeno;
        public int udid;
    }

    public class CombinedsampleinfoOP : UDB.UDBTable<Combinedsampleinfo>
    {
        public CombinedsampleinfoOP() : base("ipu_ud") { }

        /// <summary>
        /// Both bounds are inclusive, and the DateTime values are bound directly because sampletime
        /// is a DateTime field; results come oldest first.
        /// </summary>
        public List<Combinedsampleinfo> BySampleStartEndTime(DateTime s, DateTime e)
        {
            return Select("sampletime >= @p0 AND sampletime <= @p1 ORDER BY sampletime", s, e);
        }
    }

    /// <summary>
    /// Every result is kept as a string, next to the dryimgpath text.
    /// </summary>
    public class Drychemistryinfo
    {
        public int id;
        public string acr = "";
        public string bil = "";
        public string bld = "";
        public string ca = "";
        public string cr = "";
        public string dryimgpath = "";
        public string glu = "";
        public string ket = "";
        public string ma = "";
        public string nit = "";
        public string pcr = "";
        public string ph = "";
        public string pro = "";
        public string sg = "";
        public string uro = "";
        public string vc = "";
        public string wbc = "";
    }

    public class DrychemistryinfoOP : UDB.UDBTable<Drychemistryinfo>
    {
        public DrychemistryinfoOP() : base("ipu_ud") { }
    }

    /// <summary>
    /// All values are strings, including tangibleimgpath.
    /// </summary>
    public class Tangibleinfo
    {
        public int id;
        public string bact = "";
        public string cast = "";
        public string cond = "";
        public string debris = "";
        public string ec = "";
        public string hy_cast = "";
        public string lysed_rbc = "";
        public string mucus = "";
        public string nl_rbc = "";
        public string non_sec = "";
        public string op = "";
        public string osmo = "";
        public string path_cast = "";
        public string rbc = "";
        public string rtec = "";
        public string sperm = "";
        public string squa_ec = "";
        public string tangibleimgpath = "";
        public string temp = "";
        public string tran_ec = "";
        public string wbc = "";
        public string wbcclumps = "";
        public string xtal = "";
        public string ylc = "";
    }

    /// <summary>
    /// DrychemistryinfoOP and TangibleinfoOP add no queries; they only bind their classes to
    /// "ipu_ud".
    /// </summary>
    public class TangibleinfoOP : UDB.UDBTable<Tangibleinfo>
    {
        public TangibleinfoOP() : base("ipu_ud") { }
    }

    /// <summary>
    /// Holds serialnum as an int, unlike the string serialnum of the sample classes.
    /// </summary>
    public class Latestserialnum
    {
        public int id;
        public int serialnum;
    }

    public class LatestserialnumOP : UDB.UDBTable<Latestserialnum>
    {
        public LatestserialnumOP() : base("ipu_ud") { }

        public Latestserialnum GetLastSerialNum()
        {
            // 1 = 1 matches every row, so the fragment still starts with a condition and the ORDER
            // BY id DESC alone decides which row SelectOne ranks first.
            return SelectOne("1 = 1 ORDER BY id DESC");
        }
    }
}
