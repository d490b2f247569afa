using System; using System.Collections.Generic;
namespace Publicdbtabs {
  public class MyFactory {
    public static UDB.UDBHelper CreateDB(){return null;}
  }
  public class ItemInfo {
    public string chinesename;
    public int defaultnum;
    public string englishname;
    public int id;
    public int isshow;
    public string itemname;
    public int itemtype;
    public int level;
    public int parentitemtype;
    public string simplename_cn;
    public string simplename_en;
    public int sortnum;
    public string striptype;
  }
  public class ItemInfoOP {
    public ItemInfo ByIdentification(int id) => default;
    public int Delete(int id) => default;
    public List<ItemInfo> GetAll() => default;
    public int Insert(ItemInfo o) => default;
    public ItemInfo QueryByStripType(string s, int t, string l) => default;
    public List<ItemInfo> QueryByStripType(string s, string l) => default;
    public List<ItemInfo> QueryDefaultByStripType(string s) => default;
    public ItemInfo QueryLevel1ByStripTypeItemType(string s, int t) => default;
    public int Update(int id, ItemInfo o) => default;
  }
  public class PatientInfo {
    public byte age;
    public string barcode;
    public short bednum;
    public string blood;
    public string category;
    public short clinicalnum;
    public int id;
    public DateTime modifydate;
    public string name;
    public string remark;
    public byte sex;
    public string source;
  }
  public class PatientInfoOP {
    public PatientInfo ByBarCode(string b) => default;
    public PatientInfo ByIdentification(int id) => default;
    public int Insert(PatientInfo o) => default;
    public int Update(int id, PatientInfo o) => default;
  }
}
namespace Sqlitepublicdbtabs {
  public class Iteminfo {
    public string chinesename;
    public int defaultnum;
    public string englishname;
    public int id;
    public int isshow;
    public string itemname;
    public int itemtype;
    public int level;
    public int parentitemtype;
    public string simplename_cn;
    public string simplename_en;
    public int sortnum;
    public string striptype;
  }
  public class IteminfoOP {
    public List<Iteminfo> GetAll() => default;
    public List<Iteminfo> QueryByStripType(string s) => default;
  }
  public class Referenceinfo {
    public int animaltypeid;
    public int id;
    public int iteminfoid;
    public string referencerange;
  }
  public class ReferenceinfoOP {
    public List<Referenceinfo> ByAnimalIdAndItemIds(int a, List<int> ids) => default;
    public List<Referenceinfo> ByAnimalTypeId(int a) => default;
    public Referenceinfo ByIdentification(int id) => default;
    public int DeleteByAnimalTypeId(int a) => default;
    public int Insert(Referenceinfo o) => default;
    public int Update(int id, Referenceinfo o) => default;
  }
  public class Animaltypeinfo {
    public string animaltype;
    public string animaltype_cn;
    public string animaltype_en;
    public string animaltype_ru;
    public int id;
  }
  public class AnimaltypeinfoOP {
    public Animaltypeinfo ByAnimalType(string s) => default;
    public Animaltypeinfo ByIdentification(int id) => default;
    public int Delete(int id) => default;
    public List<Animaltypeinfo> GetAll() => default;
    public int Insert(Animaltypeinfo o) => default;
    public int Update(int id, Animaltypeinfo o) => default;
  }
}
namespace Sldbtabs {
  public class MyFactory {
    public static UDB.UDBHelper CreateDB(){return null;}
  }
  public class Sampleinfo {
    public string applydoc;
    public string auditdoc;
    public string barcode;
    public string bvdbkeyids;
    public string detectdoc;
    public string devid;
    public string diagnosisdbkeyids;
    public short errcode;
    public string errdesc;
    public int id;
    public short isaudit;
    public short isprint;
    public short istrans;
    public string lot;
    public int patientinfoid;
    public short qcleveltype;
    public string remark;
    public int reteststate;
    public string ruledbkeyids;
    public string sampleid;
    public DateTime sampletime;
    public string sampleuuid;
    public string senddepart;
    public string senddoc;
    public short sendtype;
    public short state;
    public string tangibledbkeyids;
    public short testtype;
    public short tubeno;
    public short tuberackno;
  }
  public class SampleinfoOP {
    public Sampleinfo ByIdentification(int id) => default;
    public List<Sampleinfo> ByLot(string lot) => default;
    public List<Sampleinfo> ByMultipleConditions(DateTime s, DateTime e, string likeSampleID, string likeBarcode, string strAudit, string strTran, string strTestType) => default;
    public List<Sampleinfo> ByMultipleConditions(DateTime s, DateTime e, string strRetestState) => default;
    public List<Sampleinfo> ByQcConditions(DateTime s, DateTime e, int testType, string lot) => default;
    public List<Sampleinfo> ByQcConditions(string devId, DateTime s, DateTime e, string testType, string lot) => default;
    public Sampleinfo BySampleUuid(string uuid) => default;
    public int Delete(int id) => default;
    public string GetLastErr() => default;
    public int Insert(Sampleinfo o) => default;
    public int Update(int id, Sampleinfo o) => default;
  }
  public class RuleInfo {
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
  public class RuleInfoOP {
    public RuleInfo ByIdentification(int id) => default;
    public List<RuleInfo> ByIdentificationList(List<int> ids) => default;
    public string GetLastErr() => default;
    public int Insert(RuleInfo o) => default;
    public int Update(int id, RuleInfo o) => default;
  }
  public class Bvdetectioninfo {
    public string bvimgpath;
    public short gadp_grade;
    public string gadp_reflect;
    public string gadps;
    public short gus_grade;
    public string gus_reflect;
    public string guss;
    public short h2o2_grade;
    public string h2o2_reflect;
    public string h2o2s;
    public int id;
    public short la_grade;
    public string la_reflect;
    public string las;
    public short le_grade;
    public string le_reflect;
    public string les;
    public short nag_grade;
    public string nag_reflect;
    public string nags;
    public short ox_grade;
    public string ox_reflect;
    public string oxs;
    public short ph_grade;
    public string ph_reflect;
    public string phs;
    public short pip_grade;
    public string pip_reflect;
    public string pips;
    public int sampleinfoid;
    public short sna_grade;
    public string sna_reflect;
    public string snas;
    public int state;
  }
  public class BvdetectioninfoOP {
    public Bvdetectioninfo ByIdentification(int id) => default;
    public string GetLastErr() => default;
    public int Insert(Bvdetectioninfo o) => default;
  }
  public class Tangibleinfo {
    public string brevibacterium;
    public string brevibacterium_average;
    public ushort brevibacterium_grade;
    public int brevibacterium_total;
    public string celladdremark;
    public string celldeleteremark;
    public string cellmodifyremark;
    public string ciliates;
    public string ciliates_average;
    public ushort ciliates_grade;
    public int ciliates_total;
    public string cluecell;
    public string cluecell_average;
    public ushort cluecell_grade;
    public int cluecell_total;
    public string coccus;
    public string coccus_average;
    public ushort coccus_grade;
    public int coccus_total;
    public string diplococcus;
    public string diplococcus_average;
    public ushort diplococcus_grade;
    public int diplococcus_total;
    public string epithelial;
    public string epithelial_average;
    public ushort epithelial_grade;
    public int epithelial_total;
    public string erythrocyte;
    public string erythrocyte_average;
    public ushort erythrocyte_grade;
    public int erythrocyte_total;
    public string gardnerella;
    public string gardnerella_average;
    public ushort gardnerella_grade;
    public int gardnerella_total;
    public string hyphae;
    public string hyphae_average;
    public ushort hyphae_grade;
    public int hyphae_total;
    public int id;
    public string impurity;
    public string impurity_average;
    public ushort impurity_grade;
    public int impurity_total;
    public string lactobacillus;
    public string lactobacillus_average;
    public ushort lactobacillus_grade;
    public int lactobacillus_total;
    public string leukocyte;
    public string leukocyte_average;
    public ushort leukocyte_grade;
    public int leukocyte_total;
    public string mobiluncus;
    public string mobiluncus_average;
    public ushort mobiluncus_grade;
    public int mobiluncus_total;
    public string pyocyte;
    public string pyocyte_average;
    public ushort pyocyte_grade;
    public int pyocyte_total;
    public string shortbacillus;
    public string shortbacillus_average;
    public ushort shortbacillus_grade;
    public int shortbacillus_total;
    public string sperm;
    public string sperm_average;
    public ushort sperm_grade;
    public int sperm_total;
    public string spore;
    public string spore_average;
    public ushort spore_grade;
    public int spore_total;
    public string spores;
    public string spores_average;
    public ushort spores_grade;
    public int spores_total;
    public string staphylococcus;
    public string staphylococcus_average;
    public ushort staphylococcus_grade;
    public int staphylococcus_total;
    public byte state;
    public string streptococcus;
    public string streptococcus_average;
    public ushort streptococcus_grade;
    public int streptococcus_total;
    public string tangibleimgpath;
    public string toxicleukocyte;
    public string toxicleukocyte_average;
    public ushort toxicleukocyte_grade;
    public int toxicleukocyte_total;
    public string trichomonas;
    public string trichomonas_average;
    public ushort trichomonas_grade;
    public int trichomonas_total;
    public string unconfirm;
    public string unconfirm_average;
    public ushort unconfirm_grade;
    public int unconfirm_total;
  }
  public class TangibleinfoOP {
    public Tangibleinfo ByIdentification(int id) => default;
    public string GetLastErr() => default;
    public int Insert(Tangibleinfo o) => default;
    public int Update(int id, Tangibleinfo o) => default;
  }
  public class Qcbvinfo {
    public string gadp;
    public int gadpstate;
    public string gus;
    public int gusstate;
    public string h2o2;
    public int h2o2state;
    public int id;
    public string la;
    public int lastate;
    public string le;
    public int lestate;
    public string nag;
    public int nagstate;
    public string ox;
    public int oxstate;
    public string ph;
    public int phstate;
    public string pip;
    public int pipstate;
    public string sna;
    public int snastate;
  }
  public class QcbvinfoOP {
    public Qcbvinfo ByIdentification(int id) => default;
    public List<Qcbvinfo> ByIdentifications(List<int> ids) => default;
    public int Insert(Qcbvinfo o) => default;
  }
  public class Qctangibleinfo {
    public int id;
    public string leukocyte;
    public int leukocytestate;
  }
  public class QctangibleinfoOP {
    public Qctangibleinfo ByIdentification(int id) => default;
    public List<Qctangibleinfo> ByIdentifications(List<int> ids) => default;
    public int Insert(Qctangibleinfo o) => default;
  }
  public class DiagnosisResultInfo {
    public string advantage;
    public string av;
    public string bv;
    public string characters;
    public string cleaness;
    public string color;
    public string density;
    public string diagnose;
    public DateTime diagnosetime;
    public int id;
    public string infecttype;
  }
  public class DiagnosisResultInfoOP {
    public DiagnosisResultInfo ByIdentification(int id) => default;
    public string GetLastErr() => default;
    public int Insert(DiagnosisResultInfo o) => default;
    public int Update(int id, DiagnosisResultInfo o) => default;
  }
  public class DicBvDiagnoseInfo {
    public string diagnose;
    public string gadps;
    public string guss;
    public string h2o2s;
    public int id;
    public string las;
    public string les;
    public string nags;
    public string oxs;
    public string phs;
    public string pips;
    public string snas;
  }
  public class DicBvDiagnoseInfoOP {
    public DicBvDiagnoseInfo ByIdentification(int id) => default;
    public DicBvDiagnoseInfo ContainDiagnose(string s) => default;
    public int Delete(int id) => default;
    public List<DicBvDiagnoseInfo> GetAll() => default;
    public string GetLastErr() => default;
    public int Insert(DicBvDiagnoseInfo o) => default;
    public int Update(int id, DicBvDiagnoseInfo o) => default;
  }
  public class DicDryGradeInfo {
    public string conventionalunit;
    public string describe_cn;
    public string describe_en;
    public short grade;
    public int id;
    public short iserr;
    public short ispositive;
    public short isrefer;
    public string itemname;
    public int itemtype;
    public string reflect;
    public string symbolunit;
  }
  public class DicDryGradeInfoOP {
    public DicDryGradeInfo ByIdentification(int id) => default;
    public List<DicDryGradeInfo> ByItemName(string s) => default;
    public DicDryGradeInfo ByItemNameGrad(string s, int g) => default;
    public List<DicDryGradeInfo> ByItemType(int t) => default;
    public int Delete(int id) => default;
    public string GetLastErr() => default;
    public int Insert(DicDryGradeInfo o) => default;
    public int Update(int id, DicDryGradeInfo o) => default;
  }
  public class DicTangibleGradeInfo {
    public string describe_cn;
    public string describe_en;
    public short grade;
    public string hp;
    public int id;
    public short iserr;
    public short ispositive;
    public short isrefer;
    public string itemname;
    public int itemtype;
    public string ken;
    public string symbolunit;
  }
  public class DicTangibleGradeInfoOP {
    public DicTangibleGradeInfo ByIdentification(int id) => default;
    public List<DicTangibleGradeInfo> ByItemType(int t) => default;
    public DicTangibleGradeInfo ByItemTypeGrad(int t, int g) => default;
    public int Delete(int id) => default;
    public string GetLastErr() => default;
    public int Insert(DicTangibleGradeInfo o) => default;
    public int Update(int id, DicTangibleGradeInfo o) => default;
  }
  public class GradeVersionInfo {
    public string gradetype;
    public int id;
    public DateTime modifydate;
    public string versions;
  }
  public class GradeVersionInfoOP {
    public int DeleteDryGradeVersion() => default;
    public int DeleteTangibleGradeVersion() => default;
    public GradeVersionInfo GetDryGradeVersion() => default;
    public string GetLastErr() => default;
    public GradeVersionInfo GetTangibleGradeVersion() => default;
    public int Insert(GradeVersionInfo o) => default;
  }
  public class Qcregisterinfo {
    public DateTime effectivedate;
    public int highmorphologyid;
    public int id;
    public string lot;
    public int lowmorphologyid;
    public int negativefunctionalityid;
    public int positivefunctionalityid;
  }
  public class QcregisterinfoOP {
    public Qcregisterinfo ByIdentification(int id) => default;
    public int Delete(int id) => default;
    public List<Qcregisterinfo> GetAll() => default;
    public int Insert(Qcregisterinfo o) => default;
    public int Update(int id, Qcregisterinfo o) => default;
  }
  public class Qctargetvalueinfo {
    public string barcode;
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
  public class QctargetvalueinfoOP {
    public Qctargetvalueinfo ByIdentification(int id) => default;
    public int Delete(int id) => default;
    public string GetLastErr() => default;
    public int Insert(Qctargetvalueinfo o) => default;
    public int Update(int id, Qctargetvalueinfo o) => default;
  }
}
namespace Uddbtabs {
  public class MyFactory {
    public static UDB.UDBHelper CreateDB(){return null;}
  }
  public class Originalsampleinfo {
    public string applydoc;
    public string barcode;
    public string clinicaldiagnosis;
    public string detectdoc;
    public string devid;
    public string drychemistrydbkeyids;
    public short errcode;
    public string errdesc;
    public int id;
    public short isaudit;
    public short isprint;
    public short istrans;
    public int patientinfoid;
    public short rackno;
    public string sampleid;
    public DateTime sampletime;
    public string serialnum;
    public short state;
    public string tangibledbkeyids;
    public short testtype;
    public short tubeno;
  }
  public class OriginalsampleinfoOP {
    public Originalsampleinfo ByIdentification(int id) => default;
    public List<Originalsampleinfo> ByIdentifications(List<int> ids) => default;
    public int Insert(Originalsampleinfo o) => default;
  }
  public class Combinedsampleinfo {
    public string applydoc;
    public string barcode;
    public string clinicaldiagnosis;
    public string detectdoc;
    public string devid;
    public string drychemistrydbkeyids;
    public short errcode;
    public string errdesc;
    public int id;
    public short isaudit;
    public short isprint;
    public short istrans;
    public short matchtype;
    public int patientinfoid;
    public int plusid;
    public short rackno;
    public string sampleid;
    public DateTime sampletime;
    public string sampleuuid;
    public string serialnum;
    public short state;
    public string tangibledbkeyids;
    public short testtype;
    public short tubeno;
    public int udid;
  }
  public class CombinedsampleinfoOP {
    public Combinedsampleinfo ByIdentification(int id) => default;
    public List<Combinedsampleinfo> BySampleStartEndTime(DateTime s, DateTime e) => default;
    public int Delete(int id) => default;
    public string GetLastErr() => default;
    public int Insert(Combinedsampleinfo o) => default;
    public int Update(int id, Combinedsampleinfo o) => default;
  }
  public class Drychemistryinfo {
    public string acr;
    public string bil;
    public string bld;
    public string ca;
    public string cr;
    public string dryimgpath;
    public string glu;
    public int id;
    public string ket;
    public string ma;
    public string nit;
    public string pcr;
    public string ph;
    public string pro;
    public string sg;
    public string uro;
    public string vc;
    public string wbc;
  }
  public class DrychemistryinfoOP {
    public Drychemistryinfo ByIdentification(int id) => default;
    public int Insert(Drychemistryinfo o) => default;
  }
  public class Tangibleinfo {
    public string bact;
    public string cast;
    public string cond;
    public string debris;
    public string ec;
    public string hy_cast;
    public int id;
    public string lysed_rbc;
    public string mucus;
    public string nl_rbc;
    public string non_sec;
    public string op;
    public string osmo;
    public string path_cast;
    public string rbc;
    public string rtec;
    public string sperm;
    public string squa_ec;
    public string tangibleimgpath;
    public string temp;
    public string tran_ec;
    public string wbc;
    public string wbcclumps;
    public string xtal;
    public string ylc;
  }
  public class TangibleinfoOP {
    public Tangibleinfo ByIdentification(int id) => default;
    public int Insert(Tangibleinfo o) => default;
  }
  public class Latestserialnum {
    public int serialnum;
  }
  public class LatestserialnumOP {
    public Latestserialnum GetLastSerialNum() => default;
    public int Insert(Latestserialnum o) => default;
  }
}
namespace Sl50dbtabs {
  public class MyFactory {
    public static UDB.UDBSqliteHelper CreateDB(){return null;}
  }
  public class Bvdetectioninfo {
    public string gadp;
    public string gus;
    public string h2o2;
    public int id;
    public string la;
    public string le;
    public string nag;
    public string ox;
    public string ph;
    public string pip;
    public string positiveitem;
    public string sna;
  }
  public class BvdetectioninfoOP {
    public List<Bvdetectioninfo> ByIdList(List<int> ids) => default;
    public Bvdetectioninfo ByIdentification(int id) => default;
    public int Delete(List<int> ids) => default;
    public int Insert(Bvdetectioninfo o) => default;
  }
  public class Sampleinfo {
    public double age;
    public int ageunittype;
    public string auditdoctor;
    public int auditstate;
    public string barcode;
    public int bvdetectioninfoid;
    public string category;
    public string clinicaldiagnosis;
    public string department;
    public string detectdoctor;
    public string detecttime;
    public int gender;
    public int id;
    public string name;
    public string sampleid;
  }
  public class SampleinfoOP {
    public Sampleinfo ByIdentification(int id) => default;
    public List<Sampleinfo> ByMultipleConditions(DateTime s, DateTime e) => default;
    public int Delete(List<int> ids) => default;
    public int Insert(Sampleinfo o) => default;
  }
}
namespace Urinedbtabs {
  public class MyFactory {
    public static UDB.UDBSqliteHelper CreateDB(){return null;}
  }
  public class Sampleinfo {
    public double age;
    public int ageunittype;
    public string animaltype;
    public int animaltypeid;
    public string auditdoctor;
    public int auditstate;
    public string barcode;
    public string category;
    public string clinicaldiagnosis;
    public string department;
    public string detectdoctor;
    public string detecttime;
    public int gender;
    public int id;
    public string name;
    public string sampleid;
    public int urinedataid;
  }
  public class SampleinfoOP {
    public Sampleinfo ByIdentification(int id) => default;
    public List<Sampleinfo> ByMultipleConditions(DateTime s, DateTime e) => default;
    public int Insert(Sampleinfo o) => default;
    public int Update(int id, Sampleinfo o) => default;
  }
  public class Urinedata {
    public string acr;
    public string bil;
    public string bld;
    public string ca;
    public string color;
    public string cr;
    public string glu;
    public int id;
    public string ket;
    public string ma;
    public string nit;
    public string pcr;
    public string ph;
    public string positiveitem;
    public string pro;
    public string sg;
    public string turbidity;
    public string uro;
    public string vc;
    public string wbc;
  }
  public class UrinedataOP {
    public Urinedata ByIdentification(int id) => default;
    public int Insert(Urinedata o) => default;
  }
}
