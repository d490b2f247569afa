/*
 * Moves parsed urine analyzer results into the database and reads them back. InitDB opens the
 * database through the factory helper. DataSave splits a SampleResult into a urine data row and a
 * sample row, linking the sample row to the urine row by the key the first insert returns and to
 * an animal type row looked up by name. GetSample, GetSamples and UpdateSample convert between the
 * Sampleinfo row type and the SampleInfo struct through two private mapping methods, and
 * GetUrineData reads a urine row back into UrineData.
 */
using System;
using System.Collections.Generic;
using UDB;
using Urinedbtabs;
using xconfig;
using static xdmgr.DataUrine;
using xlog;
using Sqlitepublicdbtabs;

namespace xdmgr
{
    public class dburinevet
    {
        /// <summary>
        /// Creates the helper from the factory and opens it with the configured connection string
        /// and a fixed database name; both failure paths only log, so callers carry on even when no
        /// connection was made.
        /// </summary>
        public static void InitDB()
        {
            string connectInfo = xconfig.urinevet.GetDBConnect();
            string dbName = "ipu_urine";
            UDBSqliteHelper uDB = MyFactory.CreateDB();
            
            if (uDB == null)
            {
                log4.LogError("初始化数据库失败. 连接信息：" + connectInfo + "数据库名：" + dbName, null);
                return;
            }

            try
            {
                // Exceptions from Init are caught and logged here, not rethrown.
                uDB.Init(connectInfo, dbName);
                log4.LogInfo("数据库连接成功. 连接信息：" + connectInfo + "数据库名：" + dbName, null);
            }
            catch (Exception ex)
            {
                log4.LogError("数据库连接失败:" + ex.ToString() + "连接信息：" + connectInfo + "数据库名：" + dbName, ex);
                
            }
        }

        /// <summary>
        /// Stores one result as two rows: first the urine row built from the item results, then the
        /// sample row that points to it. Returns the value the sample insert gives back, which the
        /// receive path passes to the GUI callback as the id.
        /// </summary>
        public static int DataSave(SampleResult results)
        {
            int ret = 0;

            Urinedata dbUrine = new Urinedata();
            UrinedataOP urineop = new UrinedataOP();
            // Stays 0 when there are no item results; then no urine row is inserted and the sample
            // row links to key 0.
            int urineDataKeyId = 0;

            if (results.itemResults != null && results.itemResults.Count > 0)
            {
                foreach (ItemResult itm in results.itemResults)
                {
                    // The names of the positive items are stored comma-separated, e.g. "GLU,PRO".
                    if (itm.isPositive == 1)
                    {
                        dbUrine.positiveitem += (dbUrine.positiveitem == "" ? "" : ",") + itm.name;
                    }
                    // Names are compared after ToLower, and some aliases share a column: leu and
                    // wbc go to wbc, acr and ma/cr to acr, pcr, upc and pro/cr to pcr. Names
                    // matching no branch only affect the positive list, and a repeated name
                    // overwrites the earlier value, so the last one wins.
                    if (itm.name.ToLower() == "vc")
                    {
                        dbUrine.vc = itm.results;
                    }
                    else if(itm.name.ToLower() == "leu" || itm.name.ToLower() == "wbc")
                    {
                        dbUrine.wbc = itm.results;
                    }
                    else if (itm.name.ToLower() == "nit")
                    {
                        dbUrine.nit = itm.results;
                    }
                    else if (itm.name.ToLower() == "ma")
                    {
                        dbUrine.ma = itm.results;
                    }
                    else if (itm.name.ToLower() == "cr")
                    {
                        dbUrine.cr = itm.results;
                    }
                    else if (itm.name.ToLower() == "ket")
                    {
                        dbUrine.ket = itm.results;
                    }
                    else if (itm.name.ToLower() == "uro")
                    {
                        dbUrine.uro = itm.results;
                    }
                    else if (itm.name.ToLower() == "bil")
                    {
                        dbUrine.bil = itm.results;
                    }
                    else if (itm.name.ToLower() == "glu")
                    {
                        dbUrine.glu = itm.results;
                    }
                    else if (itm.name.ToLower() == "pro")
                    {
                        dbUrine.pro = itm.results;
                    }
                    else if (itm.name.ToLower() == "sg")
                    {
                        dbUrine.sg = itm.results;
                    }
                    else if (itm.name.ToLower() == "ph")
                    {
                        dbUrine.ph = itm.results;
                    }
                    else if (itm.name.ToLower() == "bld")
                    {
                        dbUrine.bld = itm.results;
                    }
                    else if (itm.name.ToLower() == "ca")
                    {
                        dbUrine.ca = itm.results;
                    }
                    else if (itm.name.ToLower() == "acr" || itm.name.ToLower() == "ma/cr")
                    {
                        dbUrine.acr = itm.results;
                    }
                    else if (itm.name.ToLower() == "pcr" || itm.name.ToLower() == "upc" || itm.name.ToLower() == "pro/cr")
                    {
                        dbUrine.pcr = itm.results;
                    }
                    else if (itm.name.ToLower() == "color")
                    {
                        dbUrine.color = itm.results;
                    }
                    else if (itm.name.ToLower() == "turbidity")
                    {
                        dbUrine.turbidity = itm.results;
                    }
                }
   
                // The value Insert returns is kept as the key the sample row refers to.
                urineDataKeyId = urineop.Insert(dbUrine);
   
            }

            // A null animal type becomes an empty string and other values are trimmed before the
            // lookup, e.g. " Dog " is looked up as "Dog".
            string animalType = results.AnimalType == null ? "" : results.AnimalType.Trim();
            AnimaltypeinfoOP animaltypeop = new AnimaltypeinfoOP();
            Animaltypeinfo animalTypeRow = animaltypeop.ByAnimalType(animalType);
            // Stays 0 when no animal type row matches the name.
            int animaltypeid = 0;
            if(animalTypeRow != null)
            {
                animaltypeid = animalTypeRow.id;
            }

            // Date and Time are joined with a space, parsed under the current culture and
            // rewritten in a fixed 24-hour form; text that cannot be parsed throws
            // FormatException, which reaches the caller after the urine row has already been
            // inserted.
            string strDetectTime = Convert.ToDateTime(results.Date + " " + results.Time).ToString("yyyy-MM-dd HH:mm:ss");

            Sampleinfo dbsample = new Sampleinfo();
            SampleinfoOP sampleinfoop = new SampleinfoOP();
            dbsample.detecttime = strDetectTime;
            dbsample.sampleid = results.No;
            dbsample.animaltype = animalType;
            // The sample row keeps the animal type both as the trimmed text and as the looked-up
            // id.
            dbsample.animaltypeid = animaltypeid;
            dbsample.urinedataid = urineDataKeyId;
            ret = sampleinfoop.Insert(dbsample);

            return ret;
        }

        /// <summary>
        /// Returns the mapped row, or a SampleInfo whose iSampleDbKey is 0 when no row has that
        /// key, so callers can test the key to detect a miss.
        /// </summary>
        public static SampleInfo GetSample(int sampleDBKeyID)
        {
            SampleInfo sample = new SampleInfo(0);
            sample.iSampleDbKey = 0;

            Sampleinfo dbsample = new Sampleinfo();
            SampleinfoOP op = new SampleinfoOP();
            dbsample = op.ByIdentification(sampleDBKeyID);
            if (dbsample != null)
            {
                sample = ToDataStruct(dbsample);
            }

            return sample;
        }

        /// <summary>
        /// Returns null when the query returns null; otherwise a list, possibly empty, in the order
        /// the query returns rows.
        /// </summary>
        public static List<SampleInfo> GetSamples(DateTime start, DateTime end)
        {
            List<SampleInfo> samples = null;
            SampleinfoOP op = new SampleinfoOP();
            List<Sampleinfo> objs = op.ByMultipleConditions(start, end);
            if (objs != null)
            {
                samples = new List<SampleInfo>();
                foreach (Sampleinfo sam in objs)
                {
                    samples.Add(ToDataStruct(sam));
                }
            }
            return samples;
        }

        /// <summary>
        /// Copies the row field by field into the struct; ToDbSampleStruct does the reverse, so a
        /// field added to one must be added to the other to survive a read-then-update round trip.
        /// </summary>
        private static SampleInfo ToDataStruct(Sampleinfo sam)
        {
            return new SampleInfo(0)
            {
                iSampleDbKey = sam.id,
                strSampleId = sam.sampleid,
                strBarcode = sam.barcode,
                strDetectTime = sam.detecttime,
                strName = sam.name,
                iGender = sam.gender,
                dAge = sam.age,
                iAgeUnitType = sam.ageunittype,
                strAnimalType = sam.animaltype,
                iAnimalTypeId = sam.animaltypeid,
                strDetectDoctor = sam.detectdoctor,
                strAuditDoctor = sam.auditdoctor,
                strDepartment = sam.department,
                strCategory = sam.category,
                iAuditState = sam.auditstate,
                strClinicalDiagnosis = sam.clinicaldiagnosis,
                iUrineDataId = sam.urinedataid
            };
        }

        /// <summary>
        /// Returns -1 when no row has the struct's key; otherwise returns what Update returns. The
        /// row passed to Update is built from every field of the struct, not merged with the stored
        /// row.
        /// </summary>
        public static int UpdateSample(SampleInfo sample)
        {
            int ret = -1;

            SampleinfoOP op = new SampleinfoOP();
            Sampleinfo dbsample = op.ByIdentification(sample.iSampleDbKey);
            if (dbsample != null)
            {
                ret = op.Update(sample.iSampleDbKey, ToDbSampleStruct(sample));
            }
            return ret;
        }

        private static Sampleinfo ToDbSampleStruct(SampleInfo sam)
        {
            Sampleinfo dbsam = new Sampleinfo();
            dbsam.id = sam.iSampleDbKey;
            dbsam.sampleid = sam.strSampleId;
            dbsam.barcode = sam.strBarcode;
            dbsam.detecttime = sam.strDetectTime;
            dbsam.name = sam.strName;
            dbsam.gender = sam.iGender;
            dbsam.age = sam.dAge;
            dbsam.ageunittype = sam.iAgeUnitType;
            dbsam.animaltype = sam.strAnimalType;
            dbsam.animaltypeid = sam.iAnimalTypeId;
            dbsam.detectdoctor = sam.strDetectDoctor;
            dbsam.auditdoctor = sam.strAuditDoctor;
            dbsam.department = sam.strDepartment;
            dbsam.category = sam.strCategory;
            dbsam.auditstate = sam.iAuditState;
            dbsam.clinicaldiagnosis = sam.strClinicalDiagnosis;
            dbsam.urinedataid = sam.iUrineDataId;
            return dbsam;
        }

        /// <summary>
        /// When the key is missing, the returned data is left as built by UrineData(0), with iId
        /// unset here.
        /// </summary>
        public static UrineData GetUrineData(int dbkey)
        {
            UrineData data = new UrineData(0);
            Urinedata urine = new Urinedata();
            UrinedataOP dbop = new UrinedataOP();
            urine = dbop.ByIdentification(dbkey);
            if (urine != null)
            {
                // Every urine column is copied, including the comma-separated positive item list.
                data.iId = urine.id;
                data.strWbc = urine.wbc;
                data.strKet = urine.ket;
                data.strNit = urine.nit;
                data.strUro = urine.uro;
                data.strBil = urine.bil;
                data.strPro = urine.pro;
                data.strGlu = urine.glu;
                data.strSg = urine.sg;
                data.strBld = urine.bld;
                data.strPh = urine.ph;
                data.strVc = urine.vc;
                data.strCr = urine.cr;
                data.strCa = urine.ca;
                data.strMa = urine.ma;
                data.strPcr = urine.pcr;
                data.strAcr = urine.acr;
                data.strColor = urine.color;
                data.strTurbidity = urine.turbidity;
                data.strPositiveItem = urine.positiveitem;
            }
           return data;
        }
    }
}
