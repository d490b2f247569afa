/*
 * Declares the JSON shapes exchanged with the devices and read or written through JsonManager. A
 * result joins sample details, the rule it was tested under, dry-chemistry rows and per-cell
 * microscopy rows. Grade-table and QC-target files pair an Overview with per-item lists or values.
 * Newtonsoft fills each property from the member of that name, ignoring case, and skips unknown
 * members; absent members keep their default. Enums are written as numbers, so the numeric values
 * of DetectionType and SL1000_CellType are part of the format.
 */
namespace xjson.sl1000
{
    using System.Collections.Generic;

    /// <summary>
    /// The detection type of a result. Each routine type has two names, one per caller: normal
    /// results get dry-chemistry and microscopy rows, precision (QC sample) results dry-chemistry
    /// rows, repeat (plasma) results microscopy rows and rebuilt images; these three are shown on
    /// the sediment view. QcBV and QcTangble go to the QC tables and the QC view.
    /// </summary>
    public enum DetectionType
    {
        /// <summary>
        /// Both names of a pair compare equal, so a switch on either name reaches the same case,
        /// and ToString may return either spelling.
        /// </summary>
        normal = 0, NormalSample = normal,
        precision = 1, QcSample = precision,
        repeatNormal = 2, PlasmaSample = repeatNormal,
        QcBV = 3,
        QcTangble = 4,
        SLC_Sample = 5,
        EM_NONE = -1,
    }

    /// <summary>result.json is a JSON array of Result (SL1000, UD2000 and U1600 plus).</summary>
    public class Result
    {
        public SampleResultInfo sampleResult { get; set; }
        /// <summary>
        /// Because this is a struct, an absent detectionRule reads as a default value with zero
        /// numbers and null strings, not as null.
        /// </summary>
        public DetectionRuleInfo detectionRule { get; set; }
        public DryChemicalResultInfo dryChemicalResult { get; set; }
        public List<TangibleValueResultInfo> lisTangibleValueResult { get; set; }
    }
    public class SampleResultInfo
    {
        public DetectionType testType { get; set; }
        public string sampleUuid { get; set; }
        public string sampleID { get; set; }
        public string barCode { get; set; }
        public int tubeNum { get; set; }
        public int tubeRackNum { get; set; }
        public string sampleTime { get; set; }
        public string devUuid { get; set; }
        public string lot { get; set; }
        public int errCode { get; set; }
        public string errDesc { get; set; }
        public int qcLevelType { get; set; }
    }
    public class DryChemicalResultInfo
    {
        public string imagePath { get; set; }
        public List<DryChemicalDataInfo> dryChemicalData { get; set; }
    }
    public class DryChemicalDataInfo
    {
        public string itemName { get; set; }
        /// <summary>
        /// A JSON value outside -32768..32767 makes Newtonsoft throw a JsonSerializationException.
        /// JsonManager.UnPackage then returns null for the whole file, not just this row; the grade
        /// in TangibleValueResultInfo is an int.
        /// </summary>
        public short result_grade { get; set; }
        /// <summary>
        /// The results are kept as strings, so the device's own formatting passes through unparsed.
        /// </summary>
        public string result_reflect { get; set; }
        public string result_sys { get; set; }
        public string result_si { get; set; }
        public string result_conv { get; set; }
        public string result_eng { get; set; }
        public int control { get; set; }
    }
    public class TangibleValueResultInfo
    {
        /// <summary>
        /// Read from the JSON number, so 1 gives Erythrocytes; the SL1000_CellType numbering must
        /// match the device's.
        /// </summary>
        public xconfig.sl.SL1000_CellType cellType { get; set; }
        public int statistical { get; set; }
        public string average { get; set; }
        public int result_grade { get; set; }
        public int control { get; set; }
        public string itemName { get; set; }
        public string result_sys { get; set; }
    }

    /// <summary>The test rule sent by TransStream, read back as Result.detectionRule.</summary>
    public struct DetectionRuleInfo
    {
        /// <summary>
        /// The int argument is not read. The constructor differs from default(DetectionRuleInfo)
        /// only in setting four strings to "", so they serialise as empty text rather than null.
        /// this() assigns the auto-properties before their setters run. Newtonsoft does not call
        /// this constructor, so strings absent from the JSON stay null.
        /// </summary>
        public DetectionRuleInfo(int i) : this() { barCode = ""; sampleID = ""; sampleUuid = ""; lot = ""; }
        public string barCode { get; set; }
        public int rack { get; set; }
        public int tube { get; set; }
        public int DBKeyID { get; set; }
        public int reDetectionFlag { get; set; }
        public string sampleID { get; set; }
        public int bvCard { get; set; }
        public int cedarOil { get; set; }
        public int cleanoutFluid { get; set; }
        public int diluent { get; set; }
        public int glassSlide { get; set; }
        public int stainingFluidA { get; set; }
        public int stainingFluidB { get; set; }
        public string sampleUuid { get; set; }
        public int detectionMode { get; set; }
        public int isDeleteRule { get; set; }
        public string lot { get; set; }
        public int qcLevelType { get; set; }
    }

    /// <summary>The grade tables and QC target values, sent as JSON files.</summary>
    public class Overview
    {
        public string expiryDate { get; set; }
        public string modifyData { get; set; }
        public int gradeType { get; set; }
        public string lot { get; set; }
        public string version { get; set; }
    }
    public class ItemGradeInfo
    {
        public int grade { get; set; }
        /// <summary>
        /// The spelling sysbolUnit is the JSON member name, and changing it stops this value from
        /// being read.
        /// </summary>
        public string sysbolUnit { get; set; }
        public string conventionalUnit { get; set; }
        public string reflect { get; set; }
        public string describe_cn { get; set; }
        public string describe_en { get; set; }
        public int isPositive { get; set; }
        public int isRefer { get; set; }
        public string hp { get; set; }
        public string ken { get; set; }
    }
    public class DryGradesInfo
    {
        public Overview overview { get; set; }
        /// <summary>
        /// Because names match regardless of case, a member "PH" fills pH; a list absent from the
        /// file is null.
        /// </summary>
        public List<ItemGradeInfo> pH { get; set; }
        public List<ItemGradeInfo> LE { get; set; }
        public List<ItemGradeInfo> H2O2 { get; set; }
        public List<ItemGradeInfo> NAG { get; set; }
        public List<ItemGradeInfo> SNA { get; set; }
        public List<ItemGradeInfo> GUS { get; set; }
        public List<ItemGradeInfo> GADP { get; set; }
        public List<ItemGradeInfo> PIP { get; set; }
        public List<ItemGradeInfo> LA { get; set; }
        public List<ItemGradeInfo> OX { get; set; }
    }
    public class TangibleGradesInfo
    {
        public Overview overview { get; set; }
        /// <summary>
        /// These names do not all match SL1000_CellType. Erythrocyte and Leukocyte are singular
        /// where the enum is plural, and ClueCell, ShortBacillus, UnConfirm and ToxicLeukocyte
        /// differ in case. Mapping a cell type to its list by exact name therefore fails for these.
        /// </summary>
        public List<ItemGradeInfo> Erythrocyte { get; set; }
        public List<ItemGradeInfo> Leukocyte { get; set; }
        public List<ItemGradeInfo> Epithelial { get; set; }
        public List<ItemGradeInfo> ClueCell { get; set; }
        public List<ItemGradeInfo> Trichomonas { get; set; }
        public List<ItemGradeInfo> Spore { get; set; }
        public List<ItemGradeInfo> Spores { get; set; }
        public List<ItemGradeInfo> Hyphae { get; set; }
        public List<ItemGradeInfo> Lactobacillus { get; set; }
        public List<ItemGradeInfo> Brevibacterium { get; set; }
        public List<ItemGradeInfo> Ciliates { get; set; }
        public List<ItemGradeInfo> Coccus { get; set; }
        public List<ItemGradeInfo> Staphylococcus { get; set; }
        public List<ItemGradeInfo> ShortBacillus { get; set; }
        public List<ItemGradeInfo> Gardnerella { get; set; }
        public List<ItemGradeInfo> Streptococcus { get; set; }
        public List<ItemGradeInfo> Diplococcus { get; set; }
        public List<ItemGradeInfo> UnConfirm { get; set; }
        public List<ItemGradeInfo> Impurity { get; set; }
        public List<ItemGradeInfo> Mobiluncus { get; set; }
        public List<ItemGradeInfo> Sperm { get; set; }
        public List<ItemGradeInfo> ToxicLeukocyte { get; set; }
        public List<ItemGradeInfo> Pyocyte { get; set; }
    }
    public class QcTargetValueInfo
    {
        public Overview overview { get; set; }
        /// <summary>
        /// slc_N and slc_P hold dry-chemistry targets, and slc_L and slc_H hold microscopy targets.
        /// </summary>
        public DryItemQcInfo slc_N { get; set; }
        public DryItemQcInfo slc_P { get; set; }
        public TangibleItemQcInfo slc_L { get; set; }
        public TangibleItemQcInfo slc_H { get; set; }
    }
    public class DryItemQcInfo
    {
        public string productNum { get; set; }
        public string H2O2s { get; set; }
        public string LEs { get; set; }
        public string GADPs { get; set; }
        public string PIPs { get; set; }
        public string SNAs { get; set; }
        public string NAGs { get; set; }
        public string GUSs { get; set; }
        public string pHs { get; set; }
        public string OXs { get; set; }
        public string LAs { get; set; }
    }
    public class TangibleItemQcInfo
    {
        /// <summary>
        /// Only Leukocytes is read, and other members of slc_L or slc_H are skipped.
        /// </summary>
        public string Leukocytes { get; set; }
    }
}
namespace xjson.ud
{
    /// <summary>The match stream of the U1600 plus; none of its members is read.</summary>
    public class MatchStreamInfo { }
}

