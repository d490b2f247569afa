/*
 * Describes the SL store's tables as field classes, each paired with an OP class built on
 * UDB.UDBTable with the key "ipu_sl". Samples are searched by time window, lot, device, uuid and
 * status lists. List filters come in as strings or id lists and go to InList, which receives the
 * same args list after the fixed values. The dictionary tables map an item name or type plus a
 * grade to a grade row. The grade version table is read highest-id first per grade type and
 * cleared per type.
 */
using System;
using System.Collections.Generic;

namespace Sldbtabs
{
    /// <summary>
    /// Opens this store through UDB.UDBHelper; each call returns a new helper.
    /// </summary>
    public class MyFactory
    {
        public static UDB.UDBHelper CreateDB()
        {
            return new UDB.UDBHelper();
        }
    }

    /// <summary>
    /// One sample row; sampletime is the column every time search in SampleinfoOP filters and
    /// orders on, and sampleuuid is the one BySampleUuid matches.
    /// </summary>
    public class Sampleinfo
    {
        public int id;
        public string applydoc = "";
        public string auditdoc = "";
        public string barcode = "";
        public string bvdbkeyids = "";
        public string detectdoc = "";
        public string devid = "";
        public string diagnosisdbkeyids = "";
        public short errcode;
        public string errdesc = "";
        public short isaudit;
        public short isprint;
        public short istrans;
        public string lot = "";
        public int patientinfoid;
        public short qcleveltype;
        public string remark = "";
        public int reteststate;
        public string ruledbkeyids = "";
        public string sampleid = "";
        public DateTime sampletime;
        public string sampleuuid = "";
        public string senddepart = "";
        public string senddoc = "";
        public short sendtype;
        public short state;
        public string tangibledbkeyids = "";
        public short testtype;
        public short tubeno;
        public short tuberackno;
    }

    /// <summary>
    /// Every query here orders by sampletime, so results come back oldest first, except
    /// BySampleUuid, which ranks by id.
    /// </summary>
    public class SampleinfoOP : UDB.UDBTable<Sampleinfo>
    {
        public SampleinfoOP() : base("ipu_sl") { }

        public List<Sampleinfo> ByLot(string lot)
        {
            // Only samples of this lot whose testtype is 3 or 4 are returned, oldest sampletime
            // first.
            return Select("lot = @p0 AND testtype IN (3, 4) ORDER BY sampletime", lot);
        }

        /// <summary>
        /// All filters are ANDed: an inclusive sampletime window, substring matches on sampleid and
        /// barcode, and lists of allowed isaudit, istrans and testtype values.
        /// </summary>
        public List<Sampleinfo> ByMultipleConditions(DateTime s, DateTime e, string likeSampleID, string likeBarcode, string strAudit, string strTran, string strTestType)
        {
            // Wrapping each search text in % lets LIKE match it anywhere. An empty text gives %%,
            // which matches any non-null value and so leaves that column unfiltered. A % or _
            // inside the text also acts as a wildcard.
            var args = new List<object> { s, e, "%" + likeSampleID + "%", "%" + likeBarcode + "%" };
            // C# evaluates the concatenation left to right, so InList runs for audit, then
            // transfer, then test type, appending parameters in the order the IN lists appear in
            // the SQL. Reordering the clauses without reordering the calls would bind values to
            // the wrong list.
            return Select("sampletime >= @p0 AND sampletime <= @p1 AND sampleid LIKE @p2 AND barcode LIKE @p3 AND isaudit IN (" + InList(strAudit, args)
                + ") AND istrans IN (" + InList(strTran, args) + ") AND testtype IN (" + InList(strTestType, args) + ") ORDER BY sampletime", args.ToArray());
        }

        public List<Sampleinfo> ByMultipleConditions(DateTime s, DateTime e, string strRetestState)
        {
            // s and e fill @p0 and @p1 before InList appends the allowed reteststate values.
            var args = new List<object> { s, e };
            return Select("sampletime >= @p0 AND sampletime <= @p1 AND reteststate IN (" + InList(strRetestState, args) + ") ORDER BY sampletime", args.ToArray());
        }

        public List<Sampleinfo> ByQcConditions(DateTime s, DateTime e, int testType, string lot)
        {
            // Exact testtype and lot inside the inclusive window; the four values bind
            // positionally as @p0 to @p3.
            return Select("sampletime >= @p0 AND sampletime <= @p1 AND testtype = @p2 AND lot = @p3 ORDER BY sampletime", s, e, testType, lot);
        }

        public List<Sampleinfo> ByQcConditions(string devId, DateTime s, DateTime e, string testType, string lot)
        {
            // Unlike the int overload, testType here is a list handed to InList. devId, s, e and
            // lot fill @p0 to @p3 first, which is why the lot comparison can come before the IN
            // list in the text.
            var args = new List<object> { devId, s, e, lot };
            return Select("devid = @p0 AND sampletime >= @p1 AND sampletime <= @p2 AND lot = @p3 AND testtype IN (" + InList(testType, args) + ") ORDER BY sampletime", args.ToArray());
        }

        public Sampleinfo BySampleUuid(string uuid)
        {
            // If several rows share a uuid, ORDER BY id DESC ranks the highest id first for
            // SelectOne.
            return SelectOne("sampleuuid = @p0 ORDER BY id DESC", uuid);
        }
    }

    /// <summary>
    /// One row of reteststate and rule_ counters, all ints.
    /// </summary>
    public class RuleInfo
    {
        public int id;
        public int reteststate;
        public int rule_bvcard;
        public int rule_cedaroil;
        public int rule_cleanoutfluid;
        public int rule_diluent;
        public int rule_glassslide;
        public int rule_stainingfluida;
        public int rule_stainingfluidb;
    }

    public class RuleInfoOP : UDB.UDBTable<RuleInfo>
    {
        public RuleInfoOP() : base("ipu_sl") { }

        /// <summary>
        /// Returns the rows whose id is in ids, sorted by id rather than by their position in the
        /// list. A duplicated id still yields its row once, since IN matches a row at most once.
        /// </summary>
        public List<RuleInfo> ByIdentificationList(List<int> ids)
        {
            var args = new List<object>();
            return Select("id IN (" + InList(ids, args) + ") ORDER BY id", args.ToArray());
        }
    }

    /// <summary>
    /// Each test has a _grade, a _reflect text and a plural-named text; sampleinfoid and state are
    /// plain ints.
    /// </summary>
    public class Bvdetectioninfo
    {
        public int id;
        public string bvimgpath = "";
        /// <summary>
        /// Every _grade field starts at -1 on a new object, while id, sampleinfoid and state start
        /// at 0.
        /// </summary>
        public short gadp_grade = -1;
        public string gadp_reflect = "";
        public string gadps = "";
        public short gus_grade = -1;
        public string gus_reflect = "";
        public string guss = "";
        public short h2o2_grade = -1;
        public string h2o2_reflect = "";
        public string h2o2s = "";
        public short la_grade = -1;
        public string la_reflect = "";
        public string las = "";
        public short le_grade = -1;
        public string le_reflect = "";
        public string les = "";
        public short nag_grade = -1;
        public string nag_reflect = "";
        public string nags = "";
        public short ox_grade = -1;
        public string ox_reflect = "";
        public string oxs = "";
        public short ph_grade = -1;
        public string ph_reflect = "";
        public string phs = "";
        public short pip_grade = -1;
        public string pip_reflect = "";
        public string pips = "";
        public int sampleinfoid;
        public short sna_grade = -1;
        public string sna_reflect = "";
        public string snas = "";
        public int state;
    }

    /// <summary>
    /// Adds no queries of its own; it only binds Bvdetectioninfo to the "ipu_sl" key, so reads and
    /// writes go through what UDB.UDBTable provides.
    /// </summary>
    public class BvdetectioninfoOP : UDB.UDBTable<Bvdetectioninfo>
    {
        public BvdetectioninfoOP() : base("ipu_sl") { }
    }

    /// <summary>
    /// Each element type has four fields: a text value, an _average text, a ushort _grade and an
    /// int _total. The three remark strings, state and tangibleimgpath stand apart.
    /// </summary>
    public class Tangibleinfo
    {
        public int id;
        public string brevibacterium = "";
        public string brevibacterium_average = "";
        /// <summary>
        /// The _grade fields here are ushort and start at 0, so unlike the short grades in
        /// Bvdetectioninfo they cannot hold -1.
        /// </summary>
        public ushort brevibacterium_grade;
        public int brevibacterium_total;
        public string celladdremark = "";
        public string celldeleteremark = "";
        public string cellmodifyremark = "";
        public string ciliates = "";
        public string ciliates_average = "";
        public ushort ciliates_grade;
        public int ciliates_total;
        public string cluecell = "";
        public string cluecell_average = "";
        public ushort cluecell_grade;
        public int cluecell_total;
        public string coccus = "";
        public string coccus_average = "";
        public ushort coccus_grade;
        public int coccus_total;
        public string diplococcus = "";
        public string diplococcus_average = "";
        public ushort diplococcus_grade;
        public int diplococcus_total;
        public string epithelial = "";
        public string epithelial_average = "";
        public ushort epithelial_grade;
        public int epithelial_total;
        public string erythrocyte = "";
        public string erythrocyte_average = "";
        public ushort erythrocyte_grade;
        public int erythrocyte_total;
        public string gardnerella = "";
        public string gardnerella_average = "";
        public ushort gardnerella_grade;
        public int gardnerella_total;
        public string hyphae = "";
        public string hyphae_average = "";
        public ushort hyphae_grade;
        public int hyphae_total;
        public string impurity = "";
        public string impurity_average = "";
        public ushort impurity_grade;
        public int impurity_total;
        public string lactobacillus = "";
        public string lactobacillus_average = "";
        public ushort lactobacillus_grade;
        public int lactobacillus_total;
        public string leukocyte = "";
        public string leukocyte_average = "";
        public ushort leukocyte_grade;
        public int leukocyte_total;
        public string mobiluncus = "";
        public string mobiluncus_average = "";
        public ushort mobiluncus_grade;
        public int mobiluncus_total;
        public string pyocyte = "";
        public string pyocyte_average = "";
        public ushort pyocyte_grade;
        public int pyocyte_total;
        public string shortbacillus = "";
        public string shortbacillus_average = "";
        public ushort shortbacillus_grade;
        public int shortbacillus_total;
        public string sperm = "";
        public string sperm_average = "";
        public ushort sperm_grade;
        public int sperm_total;
        public string spore = "";
        public string spore_average = "";
        public ushort spore_grade;
        public int spore_total;
        public string spores = "";
        public string spores_average = "";
        public ushort spores_grade;
        public int spores_total;
        public string staphylococcus = "";
        public string staphylococcus_average = "";
        public ushort staphylococcus_grade;
        public int staphylococcus_total;
        public byte state;
        public string streptococcus = "";
        public string streptococcus_average = "";
        public ushort streptococcus_grade;
        public int streptococcus_total;
        public string tangibleimgpath = "";
        public string toxicleukocyte = "";
        public string toxicleukocyte_average = "";
        public ushort toxicleukocyte_grade;
        public int toxicleukocyte_total;
        public string trichomonas = "";
        public string trichomonas_average = "";
        public ushort trichomonas_grade;
        public int trichomonas_total;
        public string unconfirm = "";
        public string unconfirm_average = "";
        public ushort unconfirm_grade;
        public int unconfirm_total;
    }

    /// <summary>
    /// No queries beyond the base; it only binds Tangibleinfo to "ipu_sl".
    /// </summary>
    public class TangibleinfoOP : UDB.UDBTable<Tangibleinfo>
    {
        public TangibleinfoOP() : base("ipu_sl") { }
    }

    /// <summary>
    /// Pairs each test's text value with an int state field of the same prefix.
    /// </summary>
    public class Qcbvinfo
    {
        public int id;
        public string gadp = "";
        public int gadpstate;
        public string gus = "";
        public int gusstate;
        public string h2o2 = "";
        public int h2o2state;
        public string la = "";
        public int lastate;
        public string le = "";
        public int lestate;
        public string nag = "";
        public int nagstate;
        public string ox = "";
        public int oxstate;
        public string ph = "";
        public int phstate;
        public string pip = "";
        public int pipstate;
        public string sna = "";
        public int snastate;
    }

    public class QcbvinfoOP : UDB.UDBTable<Qcbvinfo>
    {
        public QcbvinfoOP() : base("ipu_sl") { }

        /// <summary>
        /// Rows for the listed ids, ordered by id regardless of list order; with an empty args
        /// start, InList's values are the only parameters.
        /// </summary>
        public List<Qcbvinfo> ByIdentifications(List<int> ids)
        {
            var args = new List<object>();
            return Select("id IN (" + InList(ids, args) + ") ORDER BY id", args.ToArray());
        }
    }

    /// <summary>
    /// Holds the leukocyte value alone, with its int state.
    /// </summary>
    public class Qctangibleinfo
    {
        public int id;
        public string leukocyte = "";
        public int leukocytestate;
    }

    public class QctangibleinfoOP : UDB.UDBTable<Qctangibleinfo>
    {
        public QctangibleinfoOP() : base("ipu_sl") { }

        /// <summary>
        /// Same id-list lookup as QcbvinfoOP.ByIdentifications, applied to the leukocyte QC rows.
        /// </summary>
        public List<Qctangibleinfo> ByIdentifications(List<int> ids)
        {
            var args = new List<object>();
            return Select("id IN (" + InList(ids, args) + ") ORDER BY id", args.ToArray());
        }
    }

    /// <summary>
    /// diagnosetime is the only non-text field besides id.
    /// </summary>
    public class DiagnosisResultInfo
    {
        public int id;
        public string advantage = "";
        public string av = "";
        public string bv = "";
        public string characters = "";
        public string cleaness = "";
        public string color = "";
        public string density = "";
        public string diagnose = "";
        public DateTime diagnosetime;
        public string infecttype = "";
    }

    public class DiagnosisResultInfoOP : UDB.UDBTable<DiagnosisResultInfo>
    {
        /// <summary>
        /// No queries beyond the base; it only binds DiagnosisResultInfo to "ipu_sl".
        /// </summary>
        public DiagnosisResultInfoOP() : base("ipu_sl") { }
    }

    /// <summary>
    /// Holds one diagnose text together with one text column per test, named like the plural-named
    /// texts of Bvdetectioninfo.
    /// </summary>
    public class DicBvDiagnoseInfo
    {
        public int id;
        public string diagnose = "";
        public string gadps = "";
        public string guss = "";
        public string h2o2s = "";
        public string las = "";
        public string les = "";
        public string nags = "";
        public string oxs = "";
        public string phs = "";
        public string pips = "";
        public string snas = "";
    }

    public class DicBvDiagnoseInfoOP : UDB.UDBTable<DicBvDiagnoseInfo>
    {
        public DicBvDiagnoseInfoOP() : base("ipu_sl") { }

        /// <summary>
        /// Matches diagnose by exact equality, not LIKE. With no ORDER BY, which row SelectOne gets
        /// when several share the text is left to the database.
        /// </summary>
        public DicBvDiagnoseInfo ContainDiagnose(string s)
        {
            return SelectOne("diagnose = @p0", s);
        }
    }

    /// <summary>
    /// One row of the dry grade dictionary, found by itemname or itemtype together with grade;
    /// iserr, ispositive and isrefer are short flags.
    /// </summary>
    public class DicDryGradeInfo
    {
        public int id;
        public string conventionalunit = "";
        public string describe_cn = "";
        public string describe_en = "";
        public short grade;
        public short iserr;
        public short ispositive;
        public short isrefer;
        public string itemname = "";
        public int itemtype;
        public string reflect = "";
        public string symbolunit = "";
    }

    public class DicDryGradeInfoOP : UDB.UDBTable<DicDryGradeInfo>
    {
        public DicDryGradeInfoOP() : base("ipu_sl") { }

        public List<DicDryGradeInfo> ByItemName(string s)
        {
            // All grades of one item name, lowest grade first.
            return Select("itemname = @p0 ORDER BY grade", s);
        }

        public DicDryGradeInfo ByItemNameGrad(string s, int g)
        {
            // s binds to @p0 and g to @p1, selecting the exact name and grade pair.
            return SelectOne("itemname = @p0 AND grade = @p1", s, g);
        }

        public List<DicDryGradeInfo> ByItemType(int t)
        {
            // Same as ByItemName but keyed on the numeric itemtype.
            return Select("itemtype = @p0 ORDER BY grade", t);
        }
    }

    /// <summary>
    /// Tangible counterpart of DicDryGradeInfo, keyed only by itemtype in its queries, with hp and
    /// ken texts in place of reflect and conventionalunit.
    /// </summary>
    public class DicTangibleGradeInfo
    {
        public int id;
        public string describe_cn = "";
        public string describe_en = "";
        public short grade;
        public string hp = "";
        public short iserr;
        public short ispositive;
        public short isrefer;
        public string itemname = "";
        public int itemtype;
        public string ken = "";
        public string symbolunit = "";
    }

    public class DicTangibleGradeInfoOP : UDB.UDBTable<DicTangibleGradeInfo>
    {
        public DicTangibleGradeInfoOP() : base("ipu_sl") { }

        public List<DicTangibleGradeInfo> ByItemType(int t)
        {
            // All grades of one item type, lowest grade first.
            return Select("itemtype = @p0 ORDER BY grade", t);
        }

        public DicTangibleGradeInfo ByItemTypeGrad(int t, int g)
        {
            // Exact itemtype and grade pair.
            return SelectOne("itemtype = @p0 AND grade = @p1", t, g);
        }
    }

    /// <summary>
    /// A version text per grade type with its modification time; the queries below store and read
    /// gradetype as the literal "dry" or "tangible".
    /// </summary>
    public class GradeVersionInfo
    {
        public int id;
        public string gradetype = "";
        public DateTime modifydate;
        public string versions = "";
    }

    public class GradeVersionInfoOP : UDB.UDBTable<GradeVersionInfo>
    {
        public GradeVersionInfoOP() : base("ipu_sl") { }

        public int DeleteDryGradeVersion()
        {
            // Removes every row whose gradetype is "dry", passed as a parameter. A negative
            // Execute result becomes -1 and anything else 0.
            return Execute("DELETE FROM gradeversioninfo WHERE gradetype = @p0", "dry") < 0 ? -1 : 0;
        }

        public int DeleteTangibleGradeVersion()
        {
            // Same as the dry delete for gradetype "tangible".
            return Execute("DELETE FROM gradeversioninfo WHERE gradetype = @p0", "tangible") < 0 ? -1 : 0;
        }

        public GradeVersionInfo GetDryGradeVersion()
        {
            // ORDER BY id DESC ranks the highest-id "dry" row first for SelectOne.
            return SelectOne("gradetype = @p0 ORDER BY id DESC", "dry");
        }

        public GradeVersionInfo GetTangibleGradeVersion()
        {
            // Highest-id "tangible" row, ranked the same way.
            return SelectOne("gradetype = @p0 ORDER BY id DESC", "tangible");
        }
    }

    /// <summary>
    /// A QC lot with its effective date and four int ids, two morphology and two functionality.
    /// </summary>
    public class Qcregisterinfo
    {
        public int id;
        public DateTime effectivedate;
        public int highmorphologyid;
        public string lot = "";
        public int lowmorphologyid;
        public int negativefunctionalityid;
        public int positivefunctionalityid;
    }

    public class QcregisterinfoOP : UDB.UDBTable<Qcregisterinfo>
    {
        /// <summary>
        /// No queries beyond the base; it only binds Qcregisterinfo to "ipu_sl".
        /// </summary>
        public QcregisterinfoOP() : base("ipu_sl") { }
    }

    /// <summary>
    /// Each bv test has an int _target with _min and _max bounds. Leukocyte alone uses double for
    /// all three, and barcode, productnum and qctype sit alongside.
    /// </summary>
    public class Qctargetvalueinfo
    {
        public int id;
        public string barcode = "";
        public int gadp_max;
        public int gadp_min;
        public int gadp_target;
        public int gus_max;
        public int gus_min;
        public int gus_target;
        public int h2o2_max;
        public int h2o2_min;
        public int h2o2_target;
        public int la_max;
        public int la_min;
        public int la_target;
        public int le_max;
        public int le_min;
        public int le_target;
        public double leukocyte_max;
        public double leukocyte_min;
        public double leukocyte_target;
        public int nag_max;
        public int nag_min;
        public int nag_target;
        public int ox_max;
        public int ox_min;
        public int ox_target;
        public int ph_max;
        public int ph_min;
        public int ph_target;
        public int pip_max;
        public int pip_min;
        public int pip_target;
        public short productnum;
        public short qctype;
        public int sna_max;
        public int sna_min;
        public int sna_target;
    }

    public class QctargetvalueinfoOP : UDB.UDBTable<Qctargetvalueinfo>
    {
        /// <summary>
        /// No queries beyond the base; it only binds Qctargetvalueinfo to "ipu_sl".
        /// </summary>
        public QctargetvalueinfoOP() : base("ipu_sl") { }
    }
}
