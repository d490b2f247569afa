/*
 * Connects the SL-1000 device link held in a matchbase with the SL database. It registers two
 * callbacks: one unpacks result JSON, the other saves the unpacked results. It also builds the
 * outgoing payloads: detection rules, dry-chemistry and morphology grade tables, QC target values,
 * and LIS sample and QC messages. The constructor stores the matchbase in the static mbObj, and
 * every Trans method calls through it, so an instance must be built before any of them runs. Grade
 * tables and QC targets are written as JSON files to the working directory and sent with
 * TransFile. LIS data is gathered into LibXLis objects by ResultDataSl or QcResultDataSl and
 * handed to DoTransLisData or DoTransLisQcData.
 */
using static xdmgr.DataComm;
using static xdmgr.DataSL;
using LibCSharpSerialPort;
using LibCSharpZip;
using LibXLis;
using Publicdbtabs;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using xconfig;
using xjson;
using xjson.sl1000;
using System.Drawing;
using static xconfig.sl;
using xipucomm;

using xlog;
using static xdmgr.DataSL.commService;
using Result = LibXLis.Result;
using PatientInfo = xdmgr.DataComm.PatientInfo;
namespace xdmgr
{
    /// <summary>
    /// Nearly all the work is done by static members. An instance exists only to set the shared
    /// mbObj and to run Init once, which initialises the database, loads the strip item tables and
    /// hooks the callbacks into the matchbase.
    /// </summary>
    public class matchsl
    {
        /// <summary>
        /// Shared by every instance and every static method. Each new matchsl overwrites it, so
        /// later transfers all go to the matchbase of the most recently constructed instance. The
        /// Trans methods dereference it without a check, so it must hold a matchbase before any of
        /// them is called, or they throw NullReferenceException.
        /// </summary>
        public static matchbase mbObj;
        /// <summary>
        /// mbObj is set before Init runs, so the callbacks Init registers go to the matchbase just
        /// supplied. A null mb is stored as it is; Init then skips the callback registration.
        /// </summary>
        public matchsl(matchbase mb)
        {
            mbObj = mb;

            Init();
        }
        /// <summary>
        /// Runs in a fixed order: first the database is initialised, then the strip item tables are
        /// read into xconfig.sl, and last the two callbacks are registered on mbObj.
        /// </summary>
        private void Init()
        {
            //初始化数据库
            dbSL.InitDB();

            // Loads the item dictionaries into the shared configuration before any result can
            // arrive through the callbacks registered below.
            UpdateStripInfos();

            // Only the callback registration depends on a matchbase. Database setup and the item
            // tables above run even when mb was null.
            if (mbObj!=null)
            {
                // DataSave casts its object argument to the same List<xjson.sl1000.Result> that
                // UnpackJson returns. The two callbacks must keep that type in step, or the cast
                // in DataSave throws.
                mbObj.SetUnpackJsonCB_sl(UnpackJson);
                mbObj.SetDataSaveCB_sl(DataSave);
            }
        }
        /// <summary>
        /// Rebuilds two entries of the shared xconfig.sl.stripItemInfos from the item table.
        /// Tangiable items are read with filter "2" and BV items with filter "1". The second
        /// argument of GetItemInfos is the same kind of show-state filter that ResultDataSl builds
        /// from GetLevel2ItemShowState. Being public and static, it can be called again at any
        /// time; each call replaces the two dictionaries rather than merging new rows into them.
        /// </summary>
        public static void UpdateStripInfos()
        {
            // The strip type is passed as the enum name string, so the item table must store the
            // same spelling for rows to match.
            List<DataComm.ItemInfo> lst = dbComm.GetItemInfos(xconfig.sl.StripType.Tangiable.ToString(), "2");
            Dictionary<int, Publicdbtabs.ItemInfo> dic = ToPublicItemInfos(lst);
            // Assigning through the indexer adds the key or replaces the old dictionary, so
            // repeated calls never fail on an existing key. Readers that kept the previous
            // dictionary still hold the old one.
            xconfig.sl.stripItemInfos[xconfig.sl.StripType.Tangiable] = dic;
            
            // BV items use show-state filter "1", unlike the Tangiable items above, which use "2".
            List<DataComm.ItemInfo> lstBV = dbComm.GetItemInfos(xconfig.sl.StripType.BV.ToString(), "1");
            Dictionary<int, Publicdbtabs.ItemInfo> dicBV = ToPublicItemInfos(lstBV);
            xconfig.sl.stripItemInfos[xconfig.sl.StripType.BV] = dicBV;

        }
        //Datacomm To Publicdbtabs
        private static Dictionary<int, Publicdbtabs.ItemInfo> ToPublicItemInfos(List<DataComm.ItemInfo> lst)
        {
            // Copies each DataComm item into a Publicdbtabs item field by field and keys the
            // result by item type (iItemtype), not by the database key id. An empty list yields an
            // empty dictionary.
            Dictionary<int, Publicdbtabs.ItemInfo> dic = new Dictionary<int, Publicdbtabs.ItemInfo>();
            for (int i = 0; i < lst.Count; i++)
            {
                // id takes the row's key id while the dictionary key is its item type. A caller
                // looking an item up by type gets the row whose id may differ from that type.
                var info = new Publicdbtabs.ItemInfo()
                {
                    id = lst[i].iKeyId,
                    chinesename = lst[i].strChinesename,
                    defaultnum = lst[i].iDefaultnum,
                    englishname = lst[i].strEnglishname,
                    isshow = lst[i].iIsshow,
                    itemname = lst[i].strItemname,
                    itemtype = lst[i].iItemtype,
                    level = lst[i].iLevel,
                    parentitemtype = lst[i].iParentitemtype,
                    simplename_cn = lst[i].strSimplename_cn,
                    simplename_en = lst[i].strSimplename_en,
                    sortnum = lst[i].iSortnum,
                    striptype = lst[i].strStriptype
                };
                // Dictionary.Add throws ArgumentException when two rows share an item type. The
                // query therefore has to return at most one row per type for the conversion to
                // succeed.
                dic.Add(lst[i].iItemtype, info);
            }

            return dic;
        }
        /// <summary>
        /// Deserialises the content as a list of sl1000 results and reports the test type of the
        /// first result through testType. If the JSON yields null or an empty list, testType stays
        /// SLC_Sample and that null or empty list is returned unchanged for DataSave to reject.
        /// </summary>
        private object UnpackJson(string strContent, ref DetectionType testType)
        {
            // Preset so the caller gets a defined detection type even when nothing is parsed.
            testType = DetectionType.SLC_Sample;
            List<xjson.sl1000.Result> lstResults = JsonManager.UnPackage<List<xjson.sl1000.Result>>(strContent);
            if (lstResults != null && lstResults.Count > 0)
            {
                // Only the first result decides the type; later entries in a package with several
                // results are not consulted.
                testType = lstResults[0].sampleResult.testType;
            }
            return lstResults;
        }

        /// <summary>
        /// Stores only the first result of the list, passing the unzip directory along to
        /// dbSL.DataSave, and returns the sample key that call gives back. With a null or empty
        /// list it logs an error and returns 0 without touching the database.
        /// </summary>
        private uint DataSave(object obj, string unzipPath)
        {
            uint iSampleKeyID = 0;
            // A direct cast: an object of any other type throws InvalidCastException. A null
            // object passes the cast as null and reaches the logging branch.
            List<xjson.sl1000.Result> lstResults = (List<xjson.sl1000.Result>)obj;
            if (lstResults != null && lstResults.Count() > 0)
            {
                // Entries after the first are ignored, so a package carrying several results
                // stores only one of them here.
                xjson.sl1000.Result res = lstResults[0];
                iSampleKeyID = dbSL.DataSave(res, unzipPath);
            }
            else
            {
                log4.LogError("没有数据，保存失败", null);
            }

            return iSampleKeyID;
        }

        /// <summary>
        /// Copies the rule fields of a TestRuleInfo one to one into a DetectionRuleInfo, serialises
        /// it to JSON and sends the text as a stream to the device identified by iDevuuid. The
        /// return value is whatever mbObj.TransStream reports.
        /// </summary>
        public static bool TransStream(string iDevuuid, TestRuleInfo stInfo)
        {
            
            // The constructor argument 0 is applied before the initialiser, so every property
            // listed here overrides what the constructor set. Properties not listed keep the
            // values the constructor gave them.
            DetectionRuleInfo dr = new DetectionRuleInfo(0)
            {
                barCode = stInfo.strBarCode,
                rack = stInfo.iRack,
                tube = stInfo.iTube,
                DBKeyID = stInfo.iDBKeyID,
                reDetectionFlag = stInfo.iReDetectionFlag,
                sampleID = stInfo.strSampleID,
                bvCard = stInfo.iBvCard,
                cedarOil = stInfo.iCedarOil,
                cleanoutFluid = stInfo.iCleanoutFluid,
                diluent = stInfo.iDiluent,
                glassSlide = stInfo.iGlassSlide,
                stainingFluidA = stInfo.iStainingFluidA,
                stainingFluidB = stInfo.iStainingFluidB,
                sampleUuid = stInfo.strSampleUuid,
                detectionMode = stInfo.iDdetectionMode,
                isDeleteRule = stInfo.iDeleteRule,
                lot = stInfo.strLot,
                qcLevelType = stInfo.iQcLevelType
            };
            // The JSON text is sent directly; unlike the grade tables, nothing is written to disk.
            string strJson = JsonManager.Package(dr);

            return mbObj.TransStream(iDevuuid, strJson);
        }
        /// <summary>
        /// Passes straight through to mbObj.TransFile. The grade-table and QC-target methods below
        /// make the same call after writing their JSON file.
        /// </summary>
        public static bool TransFile(string iDevuuid,string strFilePath)
        {
            return mbObj.TransFile(iDevuuid, strFilePath);
        }

        /// <summary>
        /// Builds the dry-chemistry grade table from the database and sends it to the device as a
        /// file. It needs a stored version record (iKeyId above 0); without one it logs an error
        /// and returns false without writing anything. Each of the ten items (PH, LE, H2O2, NAG,
        /// SNA, GUS, GADP, PIP, LA, OX) gets its own list of grade rows, read by item name. An item
        /// with no rows is sent as an empty list, not left out. Returns true only when TransFile
        /// succeeds.
        /// </summary>
        public static bool TransDryGrade(string iDevuuid)
        {
            // Stays false on both failure paths: no version record, and a failed file transfer.
            bool bRet = false;
            GradeVInfo ginfo = dbSL.GetDryGradeVersion();
            // A key id of 0 or below is treated as no version stored, and the whole table is
            // skipped.
            if (ginfo.iKeyId > 0)
            {
                DryGradesInfo dginfo = new DryGradesInfo();
                // gradeType 1 marks this table; the morphology table uses 2 and the QC targets 3.
                // expiryDate and lot are sent empty. modifyData carries only the date part of the
                // stored modify time, formatted yyyy-MM-dd, with the time of day dropped.
                dginfo.overview = new Overview()
                {
                    expiryDate = "",
                    modifyData = ginfo.modifyDate.ToString("yyyy-MM-dd"),
                    gradeType = 1,
                    lot = "",
                    version = ginfo.strVersions
                };

                // Each list is created before its loop, so the JSON always contains the key even
                // when the database returns no rows for that item.
                dginfo.pH = new List<ItemGradeInfo>();
                // The string passed to GetDicDryGrades selects the item's rows, so it has to match
                // the item name stored with the grade rows. An unmatched name yields an empty
                // list.
                List<DicDryGInfo> lstPH = dbSL.GetDicDryGrades("PH");
                for (int i = 0; i < lstPH.Count; i++)
                {
                    // Rows are copied in the order the query returns them, and that order is the
                    // order the device receives them in.
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstPH[i].iGrade;
                    info.sysbolUnit = lstPH[i].strSymbolUnit;
                    info.conventionalUnit = lstPH[i].strConventionalUnit;
                    info.reflect = lstPH[i].strReflect;
                    info.describe_cn = lstPH[i].strDescribe_cn;
                    info.describe_en = lstPH[i].strDescribe_en;
                    // The two boolean flags are sent as integers: true becomes 1 and false becomes
                    // 0.
                    info.isPositive = lstPH[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstPH[i].bIsRefer ? 1 : 0;
                    // hp and ken are filled only in the morphology table; every dry-chemistry row
                    // sends them blank.
                    info.hp = "";
                    info.ken = "";

                    dginfo.pH.Add(info);
                }

                // LE rows are copied with the same field mapping as PH, keyed by the item name
                // "LE".
                dginfo.LE = new List<ItemGradeInfo>();
                List<DicDryGInfo> lstLE = dbSL.GetDicDryGrades("LE");
                for (int i = 0; i < lstLE.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstLE[i].iGrade;
                    info.sysbolUnit = lstLE[i].strSymbolUnit;
                    info.conventionalUnit = lstLE[i].strConventionalUnit;
                    info.reflect = lstLE[i].strReflect;
                    info.describe_cn = lstLE[i].strDescribe_cn;
                    info.describe_en = lstLE[i].strDescribe_en;
                    info.isPositive = lstLE[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstLE[i].bIsRefer ? 1 : 0;
                    info.hp = "";
                    info.ken = "";
                    dginfo.LE.Add(info);
                }
                // H2O2 rows follow the same mapping. The list property and the query string share
                // the item name.
                dginfo.H2O2 = new List<ItemGradeInfo>();
                List<DicDryGInfo> lstH2O2 = dbSL.GetDicDryGrades("H2O2");
                for (int i = 0; i < lstH2O2.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstH2O2[i].iGrade;
                    info.sysbolUnit = lstH2O2[i].strSymbolUnit;
                    info.conventionalUnit = lstH2O2[i].strConventionalUnit;
                    info.reflect = lstH2O2[i].strReflect;
                    info.describe_cn = lstH2O2[i].strDescribe_cn;
                    info.describe_en = lstH2O2[i].strDescribe_en;
                    info.isPositive = lstH2O2[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstH2O2[i].bIsRefer ? 1 : 0;
                    info.hp = "";
                    info.ken = "";
                    dginfo.H2O2.Add(info);
                }

                // NAG rows, same mapping as above.
                dginfo.NAG = new List<ItemGradeInfo>();
                List<DicDryGInfo> lstNAG = dbSL.GetDicDryGrades("NAG");
                for (int i = 0; i < lstNAG.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstNAG[i].iGrade;
                    info.sysbolUnit = lstNAG[i].strSymbolUnit;
                    info.conventionalUnit = lstNAG[i].strConventionalUnit;
                    info.reflect = lstNAG[i].strReflect;
                    info.describe_cn = lstNAG[i].strDescribe_cn;
                    info.describe_en = lstNAG[i].strDescribe_en;
                    info.isPositive = lstNAG[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstNAG[i].bIsRefer ? 1 : 0;
                    info.hp = "";
                    info.ken = "";
                    dginfo.NAG.Add(info);
                }
                // SNA rows, same mapping as above.
                dginfo.SNA = new List<ItemGradeInfo>();
                List<DicDryGInfo> lstSNA = dbSL.GetDicDryGrades("SNA");
                for (int i = 0; i < lstSNA.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstSNA[i].iGrade;
                    info.sysbolUnit = lstSNA[i].strSymbolUnit;
                    info.conventionalUnit = lstSNA[i].strConventionalUnit;
                    info.reflect = lstSNA[i].strReflect;
                    info.describe_cn = lstSNA[i].strDescribe_cn;
                    info.describe_en = lstSNA[i].strDescribe_en;
                    info.isPositive = lstSNA[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstSNA[i].bIsRefer ? 1 : 0;
                    info.hp = "";
                    info.ken = "";
                    dginfo.SNA.Add(info);
                }

                // GUS rows, same mapping as above.
                dginfo.GUS = new List<ItemGradeInfo>();
                List<DicDryGInfo> lstGUS = dbSL.GetDicDryGrades("GUS");
                for (int i = 0; i < lstGUS.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstGUS[i].iGrade;
                    info.sysbolUnit = lstGUS[i].strSymbolUnit;
                    info.conventionalUnit = lstGUS[i].strConventionalUnit;
                    info.reflect = lstGUS[i].strReflect;
                    info.describe_cn = lstGUS[i].strDescribe_cn;
                    info.describe_en = lstGUS[i].strDescribe_en;
                    info.isPositive = lstGUS[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstGUS[i].bIsRefer ? 1 : 0;
                    info.hp = "";
                    info.ken = "";
                    dginfo.GUS.Add(info);
                }

                // GADP rows, same mapping as above.
                dginfo.GADP = new List<ItemGradeInfo>();
                List<DicDryGInfo> lstGADP = dbSL.GetDicDryGrades("GADP");
                for (int i = 0; i < lstGADP.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstGADP[i].iGrade;
                    info.sysbolUnit = lstGADP[i].strSymbolUnit;
                    info.conventionalUnit = lstGADP[i].strConventionalUnit;
                    info.reflect = lstGADP[i].strReflect;
                    info.describe_cn = lstGADP[i].strDescribe_cn;
                    info.describe_en = lstGADP[i].strDescribe_en;
                    info.isPositive = lstGADP[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstGADP[i].bIsRefer ? 1 : 0;
                    info.hp = "";
                    info.ken = "";
                    dginfo.GADP.Add(info);
                }

                // PIP rows, same mapping as above.
                dginfo.PIP = new List<ItemGradeInfo>();
                List<DicDryGInfo> lstPIP = dbSL.GetDicDryGrades("PIP");
                for (int i = 0; i < lstPIP.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstPIP[i].iGrade;
                    info.sysbolUnit = lstPIP[i].strSymbolUnit;
                    info.conventionalUnit = lstPIP[i].strConventionalUnit;
                    info.reflect = lstPIP[i].strReflect;
                    info.describe_cn = lstPIP[i].strDescribe_cn;
                    info.describe_en = lstPIP[i].strDescribe_en;
                    info.isPositive = lstPIP[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstPIP[i].bIsRefer ? 1 : 0;
                    info.hp = "";
                    info.ken = "";
                    dginfo.PIP.Add(info);
                }

                // LA rows, same mapping as above.
                dginfo.LA = new List<ItemGradeInfo>();
                List<DicDryGInfo> lstLA = dbSL.GetDicDryGrades("LA");
                for (int i = 0; i < lstLA.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstLA[i].iGrade;
                    info.sysbolUnit = lstLA[i].strSymbolUnit;
                    info.conventionalUnit = lstLA[i].strConventionalUnit;
                    info.reflect = lstLA[i].strReflect;
                    info.describe_cn = lstLA[i].strDescribe_cn;
                    info.describe_en = lstLA[i].strDescribe_en;
                    info.isPositive = lstLA[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstLA[i].bIsRefer ? 1 : 0;
                    info.hp = "";
                    info.ken = "";
                    dginfo.LA.Add(info);
                }

                // OX rows are the last of the ten dry items before the table is serialised.
                dginfo.OX = new List<ItemGradeInfo>();
                List<DicDryGInfo> lstOX = dbSL.GetDicDryGrades("OX");
                for (int i = 0; i < lstOX.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstOX[i].iGrade;
                    info.sysbolUnit = lstOX[i].strSymbolUnit;
                    info.conventionalUnit = lstOX[i].strConventionalUnit;
                    info.reflect = lstOX[i].strReflect;
                    info.describe_cn = lstOX[i].strDescribe_cn;
                    info.describe_en = lstOX[i].strDescribe_en;
                    info.isPositive = lstOX[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstOX[i].bIsRefer ? 1 : 0;
                    info.hp = "";
                    info.ken = "";
                    dginfo.OX.Add(info);
                }

                // Serialised once all ten lists are filled. The file name embeds the version:
                // version V2 gives dryGrade_V2.json in the current working directory. WriteAllText
                // replaces any earlier file of that name, and the file stays on disk after the
                // transfer.
                string strJson = JsonManager.Package(dginfo);
                // Directory.GetCurrentDirectory is the process working directory, not necessarily
                // the executable's folder, so the file lands wherever the process was started
                // from.
                string strPath = Path.Combine(Directory.GetCurrentDirectory(), "dryGrade_" + dginfo.overview.version + ".json");
                File.WriteAllText(strPath, strJson);
                // bRet depends only on the TransFile result. A failed transfer is logged and false
                // is returned, with the written file left in place.
                if (!mbObj.TransFile(iDevuuid, strPath))
                {
                    log4.LogError("下发功能学分档表到仪器失败");
                }
                else
                {
                    log4.LogInfo("成功下发功能学分档表到仪器");
                    bRet = true;
                }
            }
            else
            {
                // Reached when no version record exists; nothing is serialised or sent in this
                // case.
                log4.LogError("数据库中没有分档表的版本号，传输失败。（请先存储分档信息和版本信息）");
            }

            return bRet;
        }

        /// <summary>
        /// Follows the same flow as TransDryGrade, but for the morphology grade table. It needs a
        /// tangible version record, fills one list for each of twenty-three cell types, writes
        /// tangibleGrade_&lt;version&gt;.json to the working directory and sends it with TransFile.
        /// Lists are read by cell-type number rather than by name. Each row carries hp and ken from
        /// the database, while conventionalUnit and reflect are sent blank. Returns true only when
        /// the file transfer succeeds.
        /// </summary>
        public static bool TransTangibleGrade(string iDevuuid)
        {
            bool bRet = false;
            GradeVInfo ginfo = dbSL.GetTangibleGradeVersion();
            // As with the dry table, a key id of 0 or below means no version is stored, and
            // nothing is built or sent.
            if (ginfo.iKeyId > 0)
            {
                TangibleGradesInfo tginfo = new TangibleGradesInfo();
                // gradeType 2 identifies the morphology table within the Overview structure that
                // all three kinds of file share.
                tginfo.overview = new Overview()
                {
                    expiryDate = "",
                    modifyData = ginfo.modifyDate.ToString("yyyy-MM-dd"),
                    gradeType = 2,
                    lot = "",
                    version = ginfo.strVersions
                };

                // Each cell-type enum value is cast to int for the query. The JSON property names
                // (Erythrocyte, ClueCell, ShortBacillus and so on) differ in spelling from the
                // enum names, so each block pairs a property with its enum member by hand.
                tginfo.Erythrocyte = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstErythrocyte = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Erythrocytes);
                for (int i = 0; i < lstErythrocyte.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstErythrocyte[i].iGrade;
                    info.sysbolUnit = lstErythrocyte[i].strSymbolUnit;
                    // conventionalUnit and reflect are blank for morphology rows, while hp and ken
                    // below are taken from each row.
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstErythrocyte[i].strDescribe_cn;
                    info.describe_en = lstErythrocyte[i].strDescribe_en;
                    info.isPositive = lstErythrocyte[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstErythrocyte[i].bIsRefer ? 1 : 0;
                    info.hp = lstErythrocyte[i].strHP;
                    info.ken = lstErythrocyte[i].strKen;
                    tginfo.Erythrocyte.Add(info);
                }

                // Leukocyte rows are copied with the same field mapping as erythrocytes.
                tginfo.Leukocyte = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstLeukocyte = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Leukocytes);
                for (int i = 0; i < lstLeukocyte.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstLeukocyte[i].iGrade;
                    info.sysbolUnit = lstLeukocyte[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstLeukocyte[i].strDescribe_cn;
                    info.describe_en = lstLeukocyte[i].strDescribe_en;
                    info.isPositive = lstLeukocyte[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstLeukocyte[i].bIsRefer ? 1 : 0;
                    info.hp = lstLeukocyte[i].strHP;
                    info.ken = lstLeukocyte[i].strKen;
                    tginfo.Leukocyte.Add(info);
                }
                // Epithelial rows, same mapping.
                tginfo.Epithelial = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstEpithelial = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Epithelial);
                for (int i = 0; i < lstEpithelial.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstEpithelial[i].iGrade;
                    info.sysbolUnit = lstEpithelial[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstEpithelial[i].strDescribe_cn;
                    info.describe_en = lstEpithelial[i].strDescribe_en;
                    info.isPositive = lstEpithelial[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstEpithelial[i].bIsRefer ? 1 : 0;
                    info.hp = lstEpithelial[i].strHP;
                    info.ken = lstEpithelial[i].strKen;
                    tginfo.Epithelial.Add(info);
                }

                // Clue-cell rows. The property is ClueCell while the enum member is Cluecell; the
                // two are matched here.
                tginfo.ClueCell = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstCluecell = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Cluecell);
                for (int i = 0; i < lstCluecell.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstCluecell[i].iGrade;
                    info.sysbolUnit = lstCluecell[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstCluecell[i].strDescribe_cn;
                    info.describe_en = lstCluecell[i].strDescribe_en;
                    info.isPositive = lstCluecell[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstCluecell[i].bIsRefer ? 1 : 0;
                    info.hp = lstCluecell[i].strHP;
                    info.ken = lstCluecell[i].strKen;
                    tginfo.ClueCell.Add(info);
                }
                // Trichomonas rows, same mapping.
                tginfo.Trichomonas = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstTrichomonas = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Trichomonas);
                for (int i = 0; i < lstTrichomonas.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstTrichomonas[i].iGrade;
                    info.sysbolUnit = lstTrichomonas[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstTrichomonas[i].strDescribe_cn;
                    info.describe_en = lstTrichomonas[i].strDescribe_en;
                    info.isPositive = lstTrichomonas[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstTrichomonas[i].bIsRefer ? 1 : 0;
                    info.hp = lstTrichomonas[i].strHP;
                    info.ken = lstTrichomonas[i].strKen;
                    tginfo.Trichomonas.Add(info);
                }

                // Spore and Spores below are two separate cell types, each with its own query and
                // its own list in the file.
                tginfo.Spore = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstSpore = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Spore);
                for (int i = 0; i < lstSpore.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstSpore[i].iGrade;
                    info.sysbolUnit = lstSpore[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstSpore[i].strDescribe_cn;
                    info.describe_en = lstSpore[i].strDescribe_en;
                    info.isPositive = lstSpore[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstSpore[i].bIsRefer ? 1 : 0;
                    info.hp = lstSpore[i].strHP;
                    info.ken = lstSpore[i].strKen;
                    tginfo.Spore.Add(info);
                }

                // The Spores list, filled from its own cell type and distinct from Spore above.
                tginfo.Spores = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstSpores = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Spores);
                for (int i = 0; i < lstSpores.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstSpores[i].iGrade;
                    info.sysbolUnit = lstSpores[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstSpores[i].strDescribe_cn;
                    info.describe_en = lstSpores[i].strDescribe_en;
                    info.isPositive = lstSpores[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstSpores[i].bIsRefer ? 1 : 0;
                    info.hp = lstSpores[i].strHP;
                    info.ken = lstSpores[i].strKen;
                    tginfo.Spores.Add(info);
                }

                // Hyphae rows, same mapping.
                tginfo.Hyphae = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstHyphae = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Hyphae);
                for (int i = 0; i < lstHyphae.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstHyphae[i].iGrade;
                    info.sysbolUnit = lstHyphae[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstHyphae[i].strDescribe_cn;
                    info.describe_en = lstHyphae[i].strDescribe_en;
                    info.isPositive = lstHyphae[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstHyphae[i].bIsRefer ? 1 : 0;
                    info.hp = lstHyphae[i].strHP;
                    info.ken = lstHyphae[i].strKen;
                    tginfo.Hyphae.Add(info);
                }

                // Lactobacillus rows, same mapping.
                tginfo.Lactobacillus = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstLactobacillus = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Lactobacillus);
                for (int i = 0; i < lstLactobacillus.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstLactobacillus[i].iGrade;
                    info.sysbolUnit = lstLactobacillus[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstLactobacillus[i].strDescribe_cn;
                    info.describe_en = lstLactobacillus[i].strDescribe_en;
                    info.isPositive = lstLactobacillus[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstLactobacillus[i].bIsRefer ? 1 : 0;
                    info.hp = lstLactobacillus[i].strHP;
                    info.ken = lstLactobacillus[i].strKen;
                    tginfo.Lactobacillus.Add(info);
                }

                // Brevibacterium rows, same mapping.
                tginfo.Brevibacterium = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstBrevibacterium = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Brevibacterium);
                for (int i = 0; i < lstBrevibacterium.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstBrevibacterium[i].iGrade;
                    info.sysbolUnit = lstBrevibacterium[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstBrevibacterium[i].strDescribe_cn;
                    info.describe_en = lstBrevibacterium[i].strDescribe_en;
                    info.isPositive = lstBrevibacterium[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstBrevibacterium[i].bIsRefer ? 1 : 0;
                    info.hp = lstBrevibacterium[i].strHP;
                    info.ken = lstBrevibacterium[i].strKen;
                    tginfo.Brevibacterium.Add(info);
                }

                // Ciliates rows, same mapping.
                tginfo.Ciliates = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstCiliates = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Ciliates);
                for (int i = 0; i < lstCiliates.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstCiliates[i].iGrade;
                    info.sysbolUnit = lstCiliates[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstCiliates[i].strDescribe_cn;
                    info.describe_en = lstCiliates[i].strDescribe_en;
                    info.isPositive = lstCiliates[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstCiliates[i].bIsRefer ? 1 : 0;
                    info.hp = lstCiliates[i].strHP;
                    info.ken = lstCiliates[i].strKen;
                    tginfo.Ciliates.Add(info);
                }
                // Coccus rows, same mapping.
                tginfo.Coccus = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstCoccus = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Coccus);
                for (int i = 0; i < lstCoccus.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstCoccus[i].iGrade;
                    info.sysbolUnit = lstCoccus[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstCoccus[i].strDescribe_cn;
                    info.describe_en = lstCoccus[i].strDescribe_en;
                    info.isPositive = lstCoccus[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstCoccus[i].bIsRefer ? 1 : 0;
                    info.hp = lstCoccus[i].strHP;
                    info.ken = lstCoccus[i].strKen;
                    tginfo.Coccus.Add(info);
                }

                // Staphylococcus rows, same mapping.
                tginfo.Staphylococcus = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstStaphylococcus = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Staphylococcus);
                for (int i = 0; i < lstStaphylococcus.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstStaphylococcus[i].iGrade;
                    info.sysbolUnit = lstStaphylococcus[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstStaphylococcus[i].strDescribe_cn;
                    info.describe_en = lstStaphylococcus[i].strDescribe_en;
                    info.isPositive = lstStaphylococcus[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstStaphylococcus[i].bIsRefer ? 1 : 0;
                    info.hp = lstStaphylococcus[i].strHP;
                    info.ken = lstStaphylococcus[i].strKen;
                    tginfo.Staphylococcus.Add(info);
                }

                // The property is ShortBacillus and the enum member is Shortbacillus; the two are
                // paired here.
                tginfo.ShortBacillus = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstShortbacillus = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Shortbacillus);
                for (int i = 0; i < lstShortbacillus.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstShortbacillus[i].iGrade;
                    info.sysbolUnit = lstShortbacillus[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstShortbacillus[i].strDescribe_cn;
                    info.describe_en = lstShortbacillus[i].strDescribe_en;
                    info.isPositive = lstShortbacillus[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstShortbacillus[i].bIsRefer ? 1 : 0;
                    info.hp = lstShortbacillus[i].strHP;
                    info.ken = lstShortbacillus[i].strKen;
                    tginfo.ShortBacillus.Add(info);
                }

                // Gardnerella rows, same mapping.
                tginfo.Gardnerella = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstGardnerella = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Gardnerella);
                for (int i = 0; i < lstGardnerella.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstGardnerella[i].iGrade;
                    info.sysbolUnit = lstGardnerella[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstGardnerella[i].strDescribe_cn;
                    info.describe_en = lstGardnerella[i].strDescribe_en;
                    info.isPositive = lstGardnerella[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstGardnerella[i].bIsRefer ? 1 : 0;
                    info.hp = lstGardnerella[i].strHP;
                    info.ken = lstGardnerella[i].strKen;
                    tginfo.Gardnerella.Add(info);
                }

                // Streptococcus rows, same mapping.
                tginfo.Streptococcus = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstStreptococcus = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Streptococcus);
                for (int i = 0; i < lstStreptococcus.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstStreptococcus[i].iGrade;
                    info.sysbolUnit = lstStreptococcus[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstStreptococcus[i].strDescribe_cn;
                    info.describe_en = lstStreptococcus[i].strDescribe_en;
                    info.isPositive = lstStreptococcus[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstStreptococcus[i].bIsRefer ? 1 : 0;
                    info.hp = lstStreptococcus[i].strHP;
                    info.ken = lstStreptococcus[i].strKen;
                    tginfo.Streptococcus.Add(info);
                }

                // Diplococcus rows, same mapping.
                tginfo.Diplococcus = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstDiplococcus = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Diplococcus);
                for (int i = 0; i < lstDiplococcus.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstDiplococcus[i].iGrade;
                    info.sysbolUnit = lstDiplococcus[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstDiplococcus[i].strDescribe_cn;
                    info.describe_en = lstDiplococcus[i].strDescribe_en;
                    info.isPositive = lstDiplococcus[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstDiplococcus[i].bIsRefer ? 1 : 0;
                    info.hp = lstDiplococcus[i].strHP;
                    info.ken = lstDiplococcus[i].strKen;

                    tginfo.Diplococcus.Add(info);
                }

                // The property is UnConfirm and the enum member is Unconfirm. Its rows are copied
                // like every other type's.
                tginfo.UnConfirm = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstUnconfirm = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Unconfirm);
                for (int i = 0; i < lstUnconfirm.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstUnconfirm[i].iGrade;
                    info.sysbolUnit = lstUnconfirm[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstUnconfirm[i].strDescribe_cn;
                    info.describe_en = lstUnconfirm[i].strDescribe_en;
                    info.isPositive = lstUnconfirm[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstUnconfirm[i].bIsRefer ? 1 : 0;
                    info.hp = lstUnconfirm[i].strHP;
                    info.ken = lstUnconfirm[i].strKen;
                    tginfo.UnConfirm.Add(info);
                }
                // Impurity rows, same mapping.
                tginfo.Impurity = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstImpurity = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Impurity);
                for (int i = 0; i < lstImpurity.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstImpurity[i].iGrade;
                    info.sysbolUnit = lstImpurity[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstImpurity[i].strDescribe_cn;
                    info.describe_en = lstImpurity[i].strDescribe_en;
                    info.isPositive = lstImpurity[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstImpurity[i].bIsRefer ? 1 : 0;
                    info.hp = lstImpurity[i].strHP;
                    info.ken = lstImpurity[i].strKen;
                    tginfo.Impurity.Add(info);
                }

                // Mobiluncus rows, same mapping.
                tginfo.Mobiluncus = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstMobiluncus = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Mobiluncus);
                for (int i = 0; i < lstMobiluncus.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstMobiluncus[i].iGrade;
                    info.sysbolUnit = lstMobiluncus[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstMobiluncus[i].strDescribe_cn;
                    info.describe_en = lstMobiluncus[i].strDescribe_en;
                    info.isPositive = lstMobiluncus[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstMobiluncus[i].bIsRefer ? 1 : 0;
                    info.hp = lstMobiluncus[i].strHP;
                    info.ken = lstMobiluncus[i].strKen;
                    tginfo.Mobiluncus.Add(info);
                }

                // Sperm rows, same mapping.
                tginfo.Sperm = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstSperm = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Sperm);
                for (int i = 0; i < lstSperm.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstSperm[i].iGrade;
                    info.sysbolUnit = lstSperm[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstSperm[i].strDescribe_cn;
                    info.describe_en = lstSperm[i].strDescribe_en;
                    info.isPositive = lstSperm[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstSperm[i].bIsRefer ? 1 : 0;
                    info.hp = lstSperm[i].strHP;
                    info.ken = lstSperm[i].strKen;
                    tginfo.Sperm.Add(info);
                }

                // The property is ToxicLeukocyte and the enum member is Toxicleukocyte; they are
                // paired here.
                tginfo.ToxicLeukocyte = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstToxicleukocyte = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Toxicleukocyte);
                for (int i = 0; i < lstToxicleukocyte.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstToxicleukocyte[i].iGrade;
                    info.sysbolUnit = lstToxicleukocyte[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstToxicleukocyte[i].strDescribe_cn;
                    info.describe_en = lstToxicleukocyte[i].strDescribe_en;
                    info.isPositive = lstToxicleukocyte[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstToxicleukocyte[i].bIsRefer ? 1 : 0;
                    info.hp = lstToxicleukocyte[i].strHP;
                    info.ken = lstToxicleukocyte[i].strKen;

                    tginfo.ToxicLeukocyte.Add(info);
                }

                // Pyocyte is the last of the twenty-three lists before serialisation.
                tginfo.Pyocyte = new List<ItemGradeInfo>();
                List<DicTangibleGInfo> lstPyocyte = dbSL.GetDicTangibleGrades((int)xconfig.sl.SL1000_CellType.Pyocyte);
                for (int i = 0; i < lstPyocyte.Count; i++)
                {
                    ItemGradeInfo info = new ItemGradeInfo();
                    info.grade = lstPyocyte[i].iGrade;
                    info.sysbolUnit = lstPyocyte[i].strSymbolUnit;
                    info.conventionalUnit = "";
                    info.reflect = "";
                    info.describe_cn = lstPyocyte[i].strDescribe_cn;
                    info.describe_en = lstPyocyte[i].strDescribe_en;
                    info.isPositive = lstPyocyte[i].bIsPositive ? 1 : 0;
                    info.isRefer = lstPyocyte[i].bIsRefer ? 1 : 0;
                    info.hp = lstPyocyte[i].strHP;
                    info.ken = lstPyocyte[i].strKen;
                    tginfo.Pyocyte.Add(info);
                }

                // The file name embeds the version: version T3 gives tangibleGrade_T3.json in the
                // working directory. Writing replaces an earlier file of the same name, and the
                // file is kept after sending.
                string strJson = JsonManager.Package(tginfo);
                string strPath = Path.Combine(Directory.GetCurrentDirectory(), "tangibleGrade_" + tginfo.overview.version + ".json");
                File.WriteAllText(strPath, strJson);
                // Only the TransFile result decides the return value; failure and success are both
                // logged.
                if (!mbObj.TransFile(iDevuuid, strPath))
                {
                    log4.LogError("下发形态学分档表到仪器失败");
                }
                else
                {
                    log4.LogInfo("成功下发形态学分档表到仪器");
                    bRet = true;
                }
            }
            else
            {
                // Reached when no tangible version record exists; no file is written or sent.
                log4.LogError("数据库中没有分档表的版本号，传输失败。（请先存储分档信息和版本信息）");
            }

            return bRet;
        }
        /// <summary>
        /// 传输检测结果数据
        /// </summary>
        /// <param name="iSampleDBKeyID"></param>
        /// <returns></returns>
        public static bool TransLisData(int iSampleDBKeyID)
        {
            // Builds a LibXLis.Sample for one sample record and sends it with
            // mbObj.DoTransLisData. Sample fields come from dbSL.GetSample and patient fields from
            // dbSL.GetPatient. Results and images come from ResultDataSl, using the last BV record
            // and the last tangible record listed on the sample. A key of 0 or less, or a sample
            // that is not found, returns false without any transfer. The sample is sent even when
            // no result was found; its lists are then left as the Sample constructor set them.
            bool bRetVal = false;
            if (iSampleDBKeyID > 0)
            {
                //初始化lis数据
                SampleInfo shinfo = dbSL.GetSample(iSampleDBKeyID);

                // GetSample signals a missing row with key -1. Every later step, including the
                // transfer, sits inside this check.
                if (shinfo.iSampleDBKey != -1)
                {
                    //初始化传输内容
                    LibXLis.Sample sinfo = new LibXLis.Sample();

                    
                    // One try block covers the sample fields and the rule and diagnosis lookups.
                    // An exception in any of them, such as a failed Int32.Parse, skips the rest of
                    // the block and logs the message. The method then carries on with the patient
                    // lookup using whatever fields were already set.
                    try
                    {
                        // The instrument id is the same fixed text for every sample message.
                        sinfo.InstrId = "SL-1000";//设备ID
                        sinfo.SampleId = shinfo.strSampleId;
                        sinfo.TubeId = shinfo.iTubeNum.ToString();//试管ID
                        sinfo.RackId = shinfo.iTubeRackNum.ToString();//试管架ID
                        // A barcode containing "NO READ" is replaced by the sample id. A barcode
                        // "NO READ" with sample id S12 therefore sends S12; any other barcode is
                        // sent as stored.
                        sinfo.Barcode = shinfo.strBarcode.Contains("NO READ") ? shinfo.strSampleId : shinfo.strBarcode;
                        sinfo.OrderingProvider = shinfo.strApplyDoctor;//送检医生
                        // SampleType is the numeric test type written as text, not a name.
                        sinfo.SampleType = shinfo.iTestType.ToString();//标本类型
                        sinfo.SampleDate = shinfo.dtDetectionDate;
                        //获取测试规则
                        TestRuleInfo rule = new TestRuleInfo();
                        DiagnosisInfo dia = new DiagnosisInfo();
                        //多次检测的情况下按照最后一次的规则和诊断
                        int iruleid = 0;
                        // strRuledbkeyids holds pipe-separated keys, one per detection, and the
                        // last one is used: "3|7|12" gives 12. A trailing '|' leaves an empty last
                        // element, which Int32.Parse rejects; the catch below then logs it.
                        if (shinfo.strRuledbkeyids != null && shinfo.strRuledbkeyids != "")
                        {
                            string[] ids = shinfo.strRuledbkeyids.Split('|');
                            if (ids.Count() > 0)
                            {
                                iruleid = Int32.Parse(ids[ids.Count() - 1]);
                            }
                        }
                        // With no ids stored, GetRule is asked for key 0.
                        rule = dbSL.GetRule(iruleid);

                        int idiaid = 0;
                        // Diagnosis keys follow the same rule: the last entry of the
                        // pipe-separated list wins, and key 0 is used when the list is empty.
                        if (shinfo.strDiagnosisdbkeyids != null && shinfo.strDiagnosisdbkeyids != "")
                        {
                            string[] ids = shinfo.strDiagnosisdbkeyids.Split('|');
                            if (ids.Count() > 0)
                            {
                                idiaid = Int32.Parse(ids[ids.Count() - 1]);
                            }
                        }
                        dia = dbSL.GetDiagnosis(idiaid);
                    }
                    catch (Exception err)
                    {
                        log4.LogError("未找到数据. " + err.Message);
                    }
                    //获取病人信息
                    PatientInfo pinfo = dbSL.GetPatient(shinfo.iPatientDBKey);
                    // Patient fields are filled only when the patient row exists (key not -1);
                    // otherwise they stay as the Sample constructor left them.
                    if (pinfo.iPatientDBKey != -1)
                    {
                        // Maps the sex code: 0 gives "Other", 1 gives "M", 2 gives "F". Any other
                        // value, such as 3 or -1, keeps "Unknown".
                        string sexStr = "Unknown";
                        if (pinfo.iSex == 0)
                        {
                            sexStr = "Other"; //Other
                        }
                        else if (pinfo.iSex == 1)
                        {
                            sexStr = "M";//M
                        }
                        else if (pinfo.iSex == 2)
                        {
                            sexStr = "F";//F
                        }

                        // A failure while copying patient fields only logs an error. Fields
                        // assigned before the failing line keep their values.
                        try
                        {
                            sinfo.Age = (ushort)pinfo.iAge;
                            sinfo.PatientName = pinfo.strName;
                            sinfo.Sex = sexStr;//性别
                            sinfo.BedNo = pinfo.iBedNum.ToString();//床位号
                            // PatientId carries the clinical number, not the patient's database
                            // key.
                            sinfo.PatientId = pinfo.iClinicalnum.ToString();//病人ID
                            sinfo.PatientSource = pinfo.strCategory;
                        }
                        catch
                        {
                            log4.LogError("未找到病人信息");
                        }
                    }
                    //获取结果
                    int iBVKey = -1;//bv检测结果ID
                    int iTanKey = -1;//tg检测结果ID

                    // Only the last pipe-separated entry counts, and an empty last entry is
                    // skipped rather than parsed. "5|9|" leaves iBVKey at -1 instead of falling
                    // back to 9.
                    string strBVIds = shinfo.strBVdbkeyids;
                    if (strBVIds != "" && strBVIds != null)
                    {
                        List<string> idList = strBVIds.Split('|').ToList();
                        if (idList.Count > 0 && idList[idList.Count - 1] != "")
                        {
                            iBVKey = Int32.Parse(idList[idList.Count - 1]);
                        }
                    }
                    // Tangible ids use the same last-entry rule as the BV ids above, and an empty
                    // last entry leaves iTanKey at -1.
                    string strTangibleIds = shinfo.strTangibledbkeyids;
                    if (strTangibleIds != "" && strTangibleIds != null)
                    {
                        List<string> idList = strTangibleIds.Split('|').ToList();
                        if (idList.Count > 0 && idList[idList.Count - 1] != "")
                        {
                            iTanKey = Int32.Parse(idList[idList.Count - 1]);
                        }
                    }
                    // The message and order lists are always attached empty; only the results and
                    // graphs are filled.
                    List<Result> lstResult = new List<Result>();
                    List<Graph> lstGraph = new List<Graph>();
                    List<Message> lstMessage = new List<Message>();
                    List<LibXLis.Order> lstOrder = new List<LibXLis.Order>();

                    // ResultDataSl appends to these lists. Its return value only decides whether
                    // they are attached to the sample, and is then overwritten by the transfer
                    // result.
                    bRetVal = ResultDataSl(iBVKey, iTanKey, shinfo.iSampleDBKey, ref lstResult, ref lstGraph);
                    if (bRetVal)
                    {
                        sinfo.ResultList = lstResult;
                        sinfo.GraphList = lstGraph;
                        sinfo.MessageList = lstMessage;
                        sinfo.OrderList = lstOrder;
                    }

                    // The method returns the LIS transfer result, not whether any result data was
                    // found.
                    bRetVal = mbObj.DoTransLisData(sinfo);
                }
            }

            return bRetVal;
        }
        /// <summary>
        /// 获取SL检测数据
        /// </summary>
        /// <param name="iBVKey"></param>
        /// <param name="iTanKey"></param>
        /// <param name="iSampleDBKey"></param>
        /// <returns></returns>
        public static bool ResultDataSl(int iBVKey, int iTanKey, int iSampleDBKey, ref List<Result> lstResult, ref List<Graph> lstGraph)
        {
            // Appends LIS Result lines for one BV record and one tangible record, plus their
            // images, to the caller's lists. Returns true if either record was found. InId numbers
            // start at 1 and continue across both parts: with three BV lines, the first tangible
            // line gets InId 4. The lists are appended to, not cleared, so entries already in them
            // are kept.
            bool bRetVal = false;
            // Both records are read up front. Each part below checks its own not-found key (-1)
            // before adding lines.
            BvDetectInfo sinfo = dbSL.GetBV(iBVKey);
            TangibleDetectInfo tinfo = dbSL.GetTangible(iTanKey);
            int index = 0;
            // GetBV signals a missing record with iKeyID -1; no BV lines are added in that case.
            if (sinfo.iKeyID != -1)
            {
                bRetVal = true;
                // An item is reported only when its grade is 0 or more; a negative grade leaves it
                // out without using up an InId. Each item's list is indexed by BvDetectInfoIndex:
                // the mmol_L slot becomes Value, the suggest slot Value2 and the refer slot
                // ReferenceRange.
                if (sinfo.iSNA_grade >= 0)
                {
                    index++;
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_SNA",
                        InId = index.ToString(),
                        ItemName = "SNA",
                        Value = sinfo.lstSNAs[(int)BvDetectInfoIndex.mmol_L],
                        Value2 = sinfo.lstSNAs[(int)BvDetectInfoIndex.suggest],
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = sinfo.lstSNAs[(int)BvDetectInfoIndex.refer],
                        Flag = ""
                    });
                }
                // The order of these checks (SNA, GUS, GADP, PIP, NAG, H2O2, LE, PH, LA, OX) fixes
                // the InId order. If SNA is skipped and GUS reported, GUS gets InId "1".
                if (sinfo.iGUS_grade >= 0)
                {
                    index++;
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_GUS",
                        InId = index.ToString(),
                        ItemName = "GUS",
                        Value = sinfo.lstGUSs[(int)BvDetectInfoIndex.mmol_L],
                        Value2 = sinfo.lstGUSs[(int)BvDetectInfoIndex.suggest],
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = sinfo.lstGUSs[(int)BvDetectInfoIndex.refer],
                        Flag = ""
                    });
                }

                // GADP follows the same grade check and slot mapping.
                if (sinfo.iGADP_grade >= 0)
                {
                    index++;
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_GADP",
                        InId = index.ToString(),
                        ItemName = "GADP",
                        Value = sinfo.lstGADPs[(int)BvDetectInfoIndex.mmol_L],
                        Value2 = sinfo.lstGADPs[(int)BvDetectInfoIndex.suggest],
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = sinfo.lstGADPs[(int)BvDetectInfoIndex.refer],
                        Flag = ""
                    });
                }
                // PIP follows the same grade check and slot mapping.
                if (sinfo.iPIP_grade >= 0)
                {
                    index++;
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_PIP",
                        InId = index.ToString(),
                        ItemName = "PIP",
                        Value = sinfo.lstPIPs[(int)BvDetectInfoIndex.mmol_L],
                        Value2 = sinfo.lstPIPs[(int)BvDetectInfoIndex.suggest],
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = sinfo.lstPIPs[(int)BvDetectInfoIndex.refer],
                        Flag = ""
                    });
                }

                // NAG follows the same grade check and slot mapping.
                if (sinfo.iNAG_grade >= 0)
                {
                    index++;
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_NAG",
                        InId = index.ToString(),
                        ItemName = "NAG",
                        Value = sinfo.lstNAGs[(int)BvDetectInfoIndex.mmol_L],
                        Value2 = sinfo.lstNAGs[(int)BvDetectInfoIndex.suggest],
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = sinfo.lstNAGs[(int)BvDetectInfoIndex.refer],
                        Flag = ""
                    });
                }
                // H2O2 follows the same grade check and slot mapping.
                if (sinfo.iH2O2_grade >= 0)
                {
                    index++;
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_H2O2",
                        InId = index.ToString(),
                        ItemName = "H2O2",
                        Value = sinfo.lstH2O2s[(int)BvDetectInfoIndex.mmol_L],
                        Value2 = sinfo.lstH2O2s[(int)BvDetectInfoIndex.suggest],
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = sinfo.lstH2O2s[(int)BvDetectInfoIndex.refer],
                        Flag = ""
                    });
                }
                // LE follows the same grade check and slot mapping.
                if (sinfo.iLE_grade >= 0)
                {
                    index++;
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_LE",
                        InId = index.ToString(),
                        ItemName = "LE",
                        Value = sinfo.lstLEs[(int)BvDetectInfoIndex.mmol_L],
                        Value2 = sinfo.lstLEs[(int)BvDetectInfoIndex.suggest],
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = sinfo.lstLEs[(int)BvDetectInfoIndex.refer],
                        Flag = ""
                    });
                }
                // PH follows the same grade check and slot mapping; its ItemId and ItemName use
                // the spelling PH.
                if (sinfo.iPH_grade >= 0)
                {
                    index++;
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_PH",
                        InId = index.ToString(),
                        ItemName = "PH",
                        Value = sinfo.lstPHs[(int)BvDetectInfoIndex.mmol_L],
                        Value2 = sinfo.lstPHs[(int)BvDetectInfoIndex.suggest],
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = sinfo.lstPHs[(int)BvDetectInfoIndex.refer],
                        Flag = ""
                    });
                }
                // LA follows the same grade check and slot mapping.
                if (sinfo.iLA_grade >= 0)
                {
                    index++;
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_LA",
                        InId = index.ToString(),
                        ItemName = "LA",
                        Value = sinfo.lstLAs[(int)BvDetectInfoIndex.mmol_L],
                        Value2 = sinfo.lstLAs[(int)BvDetectInfoIndex.suggest],
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = sinfo.lstLAs[(int)BvDetectInfoIndex.refer],
                        Flag = ""
                    });
                }
                // OX is the last BV item, so after it index equals the number of BV lines added.
                if (sinfo.iOX_grade >= 0)
                {
                    index++;
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_OX",
                        InId = index.ToString(),
                        ItemName = "OX",
                        Value = sinfo.lstOXs[(int)BvDetectInfoIndex.mmol_L],
                        Value2 = sinfo.lstOXs[(int)BvDetectInfoIndex.suggest],

                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = sinfo.lstOXs[(int)BvDetectInfoIndex.refer],
                        Flag = ""
                    });
                }

            }

            // Runs whether or not a BV record was found. AddGraph logs an error for an empty or
            // null path and silently skips a path whose file is missing.
            AddGraph(sinfo.strBvimgpath, "BV", lstGraph);

            // The tangible record uses iDBKey -1 for not found; a missing record adds neither
            // lines nor images.
            if (tinfo.iDBKey != -1)
            {
                bRetVal = true;
                //有形信息
                string stritemShowState = xconfig.sl.GetLevel2ItemShowState()==0 ? "1" : "1,2";
                List<DataComm.ItemInfo> lst = dbComm.GetItemInfos(xconfig.sl.StripType.Tangiable.ToString(), stritemShowState);
                // dicItems maps each listed cell type to its item settings, and dicSubInfos maps
                // it to the matching values from the detection record. Both are filled in the same
                // iteration, so every key in dicItems is also in dicSubInfos.
                Dictionary<SL1000_CellType, DataComm.ItemInfo> dicItems = new Dictionary<SL1000_CellType, DataComm.ItemInfo>();
                Dictionary<SL1000_CellType, TangibleDetectInfo_Sub> dicSubInfos = new Dictionary<SL1000_CellType, TangibleDetectInfo_Sub>();
                for (int i = 0; i < lst.Count; i++)
                {
                    // A fresh holder per row, so values from the previous cell type never carry
                    // over into this one.
                    TangibleDetectInfo_Sub stInfo=new TangibleDetectInfo_Sub();
                    // A later row with the same item type replaces the earlier one in both
                    // dictionaries, so each cell type yields at most one line.
                    dicItems[(SL1000_CellType)lst[i].iItemtype] = lst[i];
                    // Picks this cell type's grade, average and data list from the detection
                    // record. A type not named in any case leaves stInfo as freshly constructed.
                    switch ((SL1000_CellType)lst[i].iItemtype)
                    {
                        case SL1000_CellType.Erythrocytes:stInfo.iGrade = tinfo.iErythrocyte_grade;
                                                            stInfo.straverage = tinfo.strErythrocyte_average;
                                                            stInfo.lstData = tinfo.lstErythrocyte;
                                                            break;
                        case SL1000_CellType.Leukocytes: stInfo.iGrade = tinfo.iLeukocyte_grade;
                                                            stInfo.straverage = tinfo.strLeukocyte_average;
                                                            stInfo.lstData = tinfo.lstLeukocyte;
                            break;
                        case SL1000_CellType.Epithelial:
                            stInfo.iGrade = tinfo.iEpithelial_grade;
                                                            stInfo.straverage = tinfo.strEpithelial_average;
                                                            stInfo.lstData = tinfo.lstEpithelial;
                            break;
                        case SL1000_CellType.Cluecell:
                            stInfo.iGrade = tinfo.iCluecell_grade;
                            stInfo.straverage = tinfo.strCluecell_average;
                            stInfo.lstData = tinfo.lstCluecell;
                            break;
                        case SL1000_CellType.Trichomonas:
                            stInfo.iGrade = tinfo.iTrichomonas_grade;
                            stInfo.straverage = tinfo.strTrichomonas_average;
                            stInfo.lstData = tinfo.lstTrichomonas;
                            break;
                        case SL1000_CellType.Spore:
                            stInfo.iGrade = tinfo.iSpore_grade;
                            stInfo.straverage = tinfo.strSpore_average;
                            stInfo.lstData = tinfo.lstSpore;
                            break;
                        case SL1000_CellType.Spores:
                            stInfo.iGrade = tinfo.iSpores_grade;
                            stInfo.straverage = tinfo.strSpores_average;
                            stInfo.lstData = tinfo.lstSpores;
                            break;
                        case SL1000_CellType.Hyphae:
                            stInfo.iGrade = tinfo.iHyphae_grade;
                            stInfo.straverage = tinfo.strHyphae_average;
                            stInfo.lstData = tinfo.lstHyphae;
                            break;
                        case SL1000_CellType.Lactobacillus:
                            stInfo.iGrade = tinfo.iLactobacillus_grade;
                            stInfo.straverage = tinfo.strLactobacillus_average;
                            stInfo.lstData = tinfo.lstLactobacillus;
                            break;
                        case SL1000_CellType.Brevibacterium:
                            stInfo.iGrade = tinfo.iBrevibacterium_grade;
                            stInfo.straverage = tinfo.strBrevibacterium_average;
                            stInfo.lstData = tinfo.lstBrevibacterium;
                            break;
                        case SL1000_CellType.Ciliates:
                            stInfo.iGrade = tinfo.iCiliates_grade;
                            stInfo.straverage = tinfo.strCiliates_average;
                            stInfo.lstData = tinfo.lstCiliates;
                            break;
                        case SL1000_CellType.Coccus:
                            stInfo.iGrade = tinfo.iCoccus_grade;
                            stInfo.straverage = tinfo.strCoccus_average;
                            stInfo.lstData = tinfo.lstCoccus;
                            break;
                        case SL1000_CellType.Staphylococcus:
                            stInfo.iGrade = tinfo.iStaphylococcus_grade;
                            stInfo.straverage = tinfo.strStaphylococcus_average;
                            stInfo.lstData = tinfo.lstStaphylococcus;
                            break;
                        case SL1000_CellType.Shortbacillus:
                            stInfo.iGrade = tinfo.iShortbacillus_grade;
                            stInfo.straverage = tinfo.strShortbacillus_average;
                            stInfo.lstData = tinfo.lstShortbacillus;
                            break;
                        case SL1000_CellType.Gardnerella:
                            stInfo.iGrade = tinfo.iGardnerella_grade;
                            stInfo.straverage = tinfo.strGardnerella_average;
                            stInfo.lstData = tinfo.lstGardnerella;
                            break;
                        case SL1000_CellType.Streptococcus:
                            stInfo.iGrade = tinfo.iStreptococcus_grade;
                            stInfo.straverage = tinfo.strStreptococcus_average;
                            stInfo.lstData = tinfo.lstStreptococcus;
                            break;
                        case SL1000_CellType.Diplococcus:
                            stInfo.iGrade = tinfo.iDiplococcus_grade;
                            stInfo.straverage = tinfo.strDiplococcus_average;
                            stInfo.lstData = tinfo.lstDiplococcus;
                            break;
                        case SL1000_CellType.Unconfirm:
                            stInfo.iGrade = tinfo.iUnconfirm_grade;
                            stInfo.straverage = tinfo.strUnconfirm_average;
                            stInfo.lstData = tinfo.lstUnconfirm;
                            break;
                        case SL1000_CellType.Impurity:
                            stInfo.iGrade = tinfo.iImpurity_grade;
                            stInfo.straverage = tinfo.strImpurity_average;
                            stInfo.lstData = tinfo.lstImpurity;
                            break;
                        case SL1000_CellType.Sperm:
                            stInfo.iGrade = tinfo.iSperm_grade;
                            stInfo.straverage = tinfo.strSperm_average;
                            stInfo.lstData = tinfo.lstSperm;
                            break;
                        case SL1000_CellType.Mobiluncus:
                            stInfo.iGrade = tinfo.iMobiluncus_grade;
                            stInfo.straverage = tinfo.strMobiluncus_average;
                            stInfo.lstData = tinfo.lstMobiluncus;
                            break;
                        case SL1000_CellType.Toxicleukocyte:
                            stInfo.iGrade = tinfo.iToxicLeukocyte_grade;
                            stInfo.straverage = tinfo.strToxicLeukocyte_average;
                            stInfo.lstData = tinfo.lstToxicLeukocyte;
                            break;
                        case SL1000_CellType.Pyocyte:
                            stInfo.iGrade = tinfo.iPyocyte_grade;
                            stInfo.straverage = tinfo.strPyocyte_average;
                            stInfo.lstData = tinfo.lstPyocyte;
                            break;
                    }
                    dicSubInfos[(SL1000_CellType)lst[i].iItemtype] = stInfo;
                }
                // An exception while building tangible lines is logged; lines added before it stay
                // in the list, and the image step below still runs.
                try
                {
                    // Lines follow the order in which dicItems enumerates its entries, and index
                    // continues from the last BV line.
                    foreach (var item in dicItems)
                    {
                        // FirstOrDefault finds the entry with the same key. Because both
                        // dictionaries share their keys, it never falls back to the default pair.
                        TangibleDetectInfo_Sub sub = dicSubInfos.FirstOrDefault(q => q.Key == item.Key).Value;
                        // A line is added only when the data list has more than five entries. A
                        // null list, or one with five or fewer entries, skips the cell type
                        // without using up an InId.
                        if (sub.lstData != null && sub.lstData.Count>5)
                        {
                            index++;
                            // ItemId joins "TG_" with the item's short English name, so a short
                            // name RBC gives TG_RBC; ItemName is the configured item name. The
                            // count slot becomes Value, the suggest slot Value2 and the refer slot
                            // ReferenceRange.
                            lstResult.Add(new Result()
                            {
                                ResultType = "",
                                ItemId = "TG_" + item.Value.strSimplename_en,
                                InId = index.ToString(),
                                ItemName = item.Value.strItemname,
                                Value = sub.lstData[(int)TangibleDetectInfoIndex.count],
                                Value2 = sub.lstData[(int)TangibleDetectInfoIndex.suggest],

                                Od = "",
                                Cutoff = "",
                                SCo = "",
                                Units = "",
                                ReferenceRange = sub.lstData[(int)TangibleDetectInfoIndex.refer],
                                Flag = ""
                            });
                        }

                    }
                }
                catch (Exception ex)
                {
                    log4.LogError("刷新形态学结果异常：" + ex.Message);
                }
                //image
                AddReducedGraphs(tinfo.strTangibleimgpath, "TG", lstGraph);
            }

            // True if either record was found, even when no line passed the grade or size checks.
            return bRetVal;

        }
        /// <summary>
        /// Adds the image file, read whole, to the LIS images as one JPEG Graph of the given type.
        /// </summary>
        static void AddGraph(string strImgPath, string strGraphType, List<Graph> lstGraph)
        {
            // Only a null or empty path is logged; a path whose file does not exist is skipped
            // without a log entry.
            if (strImgPath != "" && strImgPath != null)
            {
                if (File.Exists(strImgPath))
                {
                    // The whole file is read into one array sized from the stream length. The
                    // bytes are sent as they are and labelled jpg, whatever the file's real
                    // format.
                    FileStream fs = new FileStream(strImgPath, FileMode.Open, FileAccess.Read);
                    byte[] byteArray = new byte[fs.Length];
                    fs.Read(byteArray, 0, System.Convert.ToInt32(fs.Length));
                    // Closed before the Graph is built. fs.Name still returns the path after
                    // Close, and the path becomes FileName, whereas AddReducedGraphs uses the bare
                    // file name.
                    fs.Close();
                    lstGraph.Add(new Graph()
                    {
                        GraphId = "",
                        GraphData = byteArray,
                        FileName = fs.Name,
                        InId = "",
                        GraphType = strGraphType,
                        GraphFormat = "jpg"
                    });
                }
            }
            else
            {
                log4.LogError("样本的干化学信息（数据库记录的路径：" + strImgPath + ")不存在。");

            }
        }
        /// <summary>
        /// Adds the .jpg images of the folder to the LIS images, reduced, as Graphs of the given type.
        /// </summary>
        static void AddReducedGraphs(string strImgDir, string strGraphType, List<Graph> lstGraph)
        {
            // A missing directory is logged; an existing but empty one simply adds nothing.
            if (Directory.Exists(strImgDir))
            {
                DirectoryInfo FolderInfo = new DirectoryInfo(strImgDir);
                // GetFiles lists only the files directly in the folder, not those in subfolders.
                FileInfo[] Files = FolderInfo.GetFiles();
                foreach (FileInfo curFile in Files)
                {
                    // Only the first three characters of the name are tested for "bv". A file
                    // named bv_01.jpg or abv.jpg is left out, while x_bv.jpg is kept.
                    string strPreName = curFile.Name.Substring(0, 3);
                    // The extension test is case-sensitive, so .JPG files are skipped. The
                    // "_thumb" and "_zoom" tests look at the full path, so a folder whose path
                    // contains either marker yields no images at all.
                    if (curFile.Extension == ".jpg" && !strPreName.Contains("bv")
                        && !curFile.FullName.Contains("_thumb") && !curFile.FullName.Contains("_zoom"))
                    {
                        // Each image is scaled to a tenth of its width and height using integer
                        // division, so 2448×2048 becomes 244×204, then re-encoded as JPEG in
                        // memory. The using blocks dispose both bitmaps and the stream after each
                        // file.
                        using (Bitmap source = new Bitmap(curFile.FullName))
                        using (Bitmap thumb=new Bitmap( source, source.Width / 10, source.Height / 10))
                        using (MemoryStream ms = new MemoryStream())
                        {
                            thumb.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                            //读图片文件转成字节数组
                            byte[] imagedata = ms.ToArray();
                            // FileName is the bare file name. GraphData holds the reduced JPEG
                            // bytes, not the original file.
                            lstGraph.Add(new Graph()
                            {
                                GraphId = "",
                                GraphData = imagedata,
                                FileName = curFile.Name,
                                InId = "",
                                GraphType = strGraphType,
                                GraphFormat = "jpg"
                            });
                        }
                    }
                }
            }
            else
            {
                log4.LogError("样本的有形信息（数据库记录的路径：" + strImgDir + ")不存在。");
            }
        }
        //qc
        public static bool TransLisQcData(int iSampleDBKeyID)
        {
            // QC counterpart of TransLisData. It builds a LibXLis.QcSample with the instrument id,
            // sample number, time and rack/tube, then takes the last BV and tangible ids from the
            // sample record by the same last-entry rule. The result lines come from QcResultDataSl
            // and are sent with DoTransLisQcData. No patient, rule or image data is gathered. A
            // key of 0 or less, or a missing sample, returns false without a transfer.
            bool bRetVal = false;
            if (iSampleDBKeyID > 0)
            {
                //初始化lis数据
                SampleInfo shinfo = dbSL.GetSample(iSampleDBKeyID);

                // GetSample's -1 key marks a missing sample; in that case nothing is built or
                // sent.
                if (shinfo.iSampleDBKey != -1)
                {
                    //初始化传输内容
                    LibXLis.QcSample sinfo = new LibXLis.QcSample();
                    
                    // The try covers only these field copies. A failure is logged and leaves the
                    // fields after the failing one unset.
                    try
                    {
                        sinfo.InstrId = "SL-1000";//设备ID
                        sinfo.QcSampleNo = shinfo.strSampleId;

                        sinfo.QcTime = shinfo.dtDetectionDate;
                        sinfo.RackId = shinfo.iTubeRackNum.ToString();//试管架ID
                        sinfo.TubeId = shinfo.iTubeNum.ToString();//试管ID
                        
                    }
                    catch (Exception err)
                    {
                        log4.LogError("未找到数据. " + err.Message);
                    }
                    // Both keys stay -1 unless the sample lists a non-empty last id, as in
                    // TransLisData.
                    int iBVKey = -1;//bv检测结果ID
                    int iTanKey = -1;//tg检测结果ID

                    string strBVIds = shinfo.strBVdbkeyids;
                    if (strBVIds != "" && strBVIds != null)
                    {
                        List<string> idList = strBVIds.Split('|').ToList();
                        if (idList.Count > 0 && idList[idList.Count - 1] != "")
                        {
                            iBVKey = Int32.Parse(idList[idList.Count - 1]);
                        }
                    }
                    string strTangibleIds = shinfo.strTangibledbkeyids;
                    if (strTangibleIds != "" && strTangibleIds != null)
                    {
                        List<string> idList = strTangibleIds.Split('|').ToList();
                        if (idList.Count > 0 && idList[idList.Count - 1] != "")
                        {
                            iTanKey = Int32.Parse(idList[idList.Count - 1]);
                        }
                    }
                    // QcResultDataSl receives the literal product number 1, so which optional BV
                    // items appear depends on how 1 compares with QcProductType.SQL_4 and SQL_10.
                    List<Result> lstResult = new List<Result>();
                    //一个样本 只有qc一条结果记录
                    bRetVal = QcResultDataSl(iBVKey, iTanKey, 1, ref lstResult);
                    // Results are attached only when a QC record was found; otherwise ResultList
                    // stays as the QcSample constructor set it.
                    if (bRetVal)
                    {
                        sinfo.ResultList = lstResult;

                    }
                    // As in TransLisData, the method returns the transfer result, and the QC
                    // sample is sent even without results.
                    bRetVal = mbObj.DoTransLisQcData(sinfo);
                }
            }
            return bRetVal;
        }
        /// <summary>
        /// 获取SL质控检测数据
        /// </summary>
        /// <param name="iQcBvKey"></param>
        /// <param name="iQcTanKey"></param>
        /// <param name="iProductNum"></param>
        /// <returns></returns>
        public static bool QcResultDataSl(int iQcBvKey, int iQcTanKey, int iProductNum, ref List<Result> lstResult)
        {
            // Builds QC Result lines from one QC BV record and one QC tangible record, and returns
            // true if either exists. Here a record counts as found when its key is above 0, unlike
            // the -1 checks in ResultDataSl. BV values are stored as single strings and go into
            // Value, with Value2 and ReferenceRange left blank. Lines are appended to the caller's
            // list.
            bool bRetVal = false;
            QcBVInfo sinfo = dbSL.GetQcBVInfo(iQcBvKey);
            QcTangibleInfo tinfo = dbSL.GetQcTangibleInfo(iQcTanKey);
            // Pre-incremented at each line, so the first InId is "1" and numbering continues into
            // the tangible line.
            int index = 0;
            if (sinfo.iQcBVId > 0)
            {
                bRetVal = true;

                // H2O2, LE, SNA and PH are always reported when the BV record exists, in that
                // order.
                lstResult.Add(new Result()
                {
                    ResultType = "",
                    ItemId = "BV_H2O2",
                    InId = (++index).ToString(),
                    ItemName = "H2O2",
                    Value = sinfo.strH2o2,
                    Value2 = "",
                    Od = "",
                    Cutoff = "",
                    SCo = "",
                    Units = "",
                    ReferenceRange = "",
                    Flag = ""
                });
                lstResult.Add(new Result()
                {
                    ResultType = "",
                    ItemId = "BV_LE",
                    InId = (++index).ToString(),
                    ItemName = "LE",
                    Value = sinfo.strLe,
                    Value2 = "",
                    Od = "",
                    Cutoff = "",
                    SCo = "",
                    Units = "",
                    ReferenceRange = "",
                    Flag = ""
                });
                lstResult.Add(new Result()
                {
                    ResultType = "",
                    ItemId = "BV_SNA",
                    InId = (++index).ToString(),
                    ItemName = "SNA",
                    Value = sinfo.strSna,
                    Value2 = "",
                    Od = "",
                    Cutoff = "",
                    SCo = "",
                    Units = "",
                    ReferenceRange = "",
                    Flag = ""
                });
                lstResult.Add(new Result()
                {
                    ResultType = "",
                    ItemId = "BV_PH",
                    InId = (++index).ToString(),
                    ItemName = "PH",
                    Value = sinfo.strPh,
                    Value2 = "",
                    Od = "",
                    Cutoff = "",
                    SCo = "",
                    Units = "",
                    ReferenceRange = "",
                    Flag = ""
                });

                // Product numbers above SQL_4 add GADP, NAG, GUS and LA; exactly SQL_10 adds PIP
                // and OX as well. Provided SQL_10 is above SQL_4, SQL_10 gives ten BV lines, a
                // number above SQL_4 other than SQL_10 gives eight, and any other gives four.
                if(iProductNum > (int)QcProductType.SQL_4)
                {
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_GADP",
                        InId = (++index).ToString(),
                        ItemName = "GADP",
                        Value = sinfo.strGadp,
                        Value2 = "",
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = "",
                        Flag = ""
                    });
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_NAG",
                        InId = (++index).ToString(),
                        ItemName = "NAG",
                        Value = sinfo.strNag,
                        Value2 = "",
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = "",
                        Flag = ""
                    });
                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_GUS",
                        InId = (++index).ToString(),
                        ItemName = "GUS",
                        Value = sinfo.strGus,
                        Value2 = "",
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = "",
                        Flag = ""
                    });

                    lstResult.Add(new Result()
                    {
                        ResultType = "",
                        ItemId = "BV_LA",
                        InId = (++index).ToString(),
                        ItemName = "LA",
                        Value = sinfo.strLa,
                        Value2 = "",
                        Od = "",
                        Cutoff = "",
                        SCo = "",
                        Units = "",
                        ReferenceRange = "",
                        Flag = ""
                    });
                    // Nested inside the SQL_4 check, so PIP and OX are added only when SQL_10 also
                    // passes that check.
                    if (iProductNum == (int)QcProductType.SQL_10)
                    {
                        lstResult.Add(new Result()
                        {
                            ResultType = "",
                            ItemId = "BV_PIP",
                            InId = (++index).ToString(),
                            ItemName = "PIP",
                            Value = sinfo.strPip,
                            Value2 = "",
                            Od = "",
                            Cutoff = "",
                            SCo = "",
                            Units = "",
                            ReferenceRange = "",
                            Flag = ""
                        });

                        lstResult.Add(new Result()
                        {
                            ResultType = "",
                            ItemId = "BV_OX",
                            InId = (++index).ToString(),
                            ItemName = "OX",
                            Value = sinfo.strOx,
                            Value2 = "",
                            Od = "",
                            Cutoff = "",
                            SCo = "",
                            Units = "",
                            ReferenceRange = "",
                            Flag = ""
                        });
                    }
                   
                }

            }

            // Only the leukocyte value is reported for tangible QC. The result goes into Value2
            // with Value left empty, the reverse of the BV lines.
            if (tinfo.iDBKey>0)
            {
                bRetVal = true;
                // The item name and short English name come from the item table. Convert.ToInt32
                // on the enum gives its numeric value as the item type.
                DataComm.ItemInfo item = dbComm.GetItemInfo(StripType.Tangiable.ToString(), Convert.ToInt32(SL1000_CellType.Leukocytes));
                lstResult.Add(new Result()
                {
                    ResultType = "",
                    ItemId = "TG_" + item.strSimplename_en,
                    InId = (++index).ToString(),
                    ItemName = item.strItemname,
                    Value = "",
                    Value2 = tinfo.strLeukocyte,
                    Od = "",
                    Cutoff = "",
                    SCo = "",
                    Units = "",
                    ReferenceRange = "",
                    Flag = ""
                });
            }

            return bRetVal;

        }

        /// <summary>
        /// 获取UD检测数据
        /// </summary>
        public static bool ResultDataUd(int iBVKey, int iTanKey, int iSampleDBKey, ref List<Result> lstResult, ref List<Graph> lstGraph)
        {
            // Reads one dry-chemistry record and one sediment record from dbUD and flattens both
            // into a single tuple list. Only then does it turn the list into Result lines, so
            // numbering happens in one place. Returns true when either record exists; -1 means
            // missing. Lines and graphs are appended to the caller's lists.
            bool bRetVal = false;
            DataUD.DryChemistryInfo sinfo = dbUD.GetDryChemistry(iBVKey);
            DataUD.TangibleInfo tinfo = dbUD.GetTangible(iTanKey);
            // Item id, name, value and second value of each stored item, dry chemistry first.
            var items = new List<(string id, string name, string value, string value2)>();
            if (sinfo.iDryChemistryId != -1)
            {
                bRetVal = true;
                // Sixteen dry items in a fixed order, and this order becomes the InId order of the
                // reported dry lines.
                var dryItems = new[]
                {
                    ("WBC", sinfo.strWbc), ("KET", sinfo.strKet), ("NIT", sinfo.strNit), ("URO", sinfo.strUro),
                    ("BIL", sinfo.strBil), ("PRO", sinfo.strPro), ("GLU", sinfo.strGlu), ("SG", sinfo.strSg),
                    ("BLD", sinfo.strBld), ("PH", sinfo.strPh), ("VC", sinfo.strVc), ("CR", sinfo.strCr),
                    ("CA", sinfo.strCa), ("MA", sinfo.strMa), ("ACR", sinfo.strAcr), ("PCR", sinfo.strPcr)
                };
                foreach (var (name, stored) in dryItems)
                {
                    // A stored item is "grade|sys|si|conv|eng|reflect" (dbUD.DataSave); an item the
                    // strip did not report is empty and left out. The sys result is the value, the
                    // conventional-unit result the second value.
                    string[] fields = (stored ?? "").Split('|');
                    // All six fields are required. "2|+|x|1+|y|z" gives Value "+" and Value2 "1+",
                    // while a blank or shorter string is skipped.
                    if (fields.Length > 5)
                        items.Add(("DC_" + name, name, fields[1], fields[3]));
                }
                // Unlike ResultDataSl, the dry image is added only when the dry record exists.
                AddGraph(sinfo.strDryImgPath, "DC", lstGraph);
            }
            if (tinfo.iTanibleId != -1)
            {
                bRetVal = true;
                // Twenty-three sediment items in fixed order. WBC appears in both sets and is told
                // apart by the DC_ and TG_ prefixes of its ItemId.
                var tanItems = new[]
                {
                    ("BACT", tinfo.strBact), ("CAST", tinfo.strCast), ("COND", tinfo.strCond), ("DEBRIS", tinfo.strDebris),
                    ("EC", tinfo.strEc), ("HY_CAST", tinfo.strHyCast), ("LYSED_RBC", tinfo.strLysedRbc), ("MUCUS", tinfo.strMucus),
                    ("NL_RBC", tinfo.strNlRbc), ("NON_SEC", tinfo.strNonSec), ("OP", tinfo.strOp), ("OSMO", tinfo.strOsmo),
                    ("PATH_CAST", tinfo.strPathCast), ("RBC", tinfo.strRbc), ("RTEC", tinfo.strRtec), ("SPERM", tinfo.strSperm),
                    ("SQUA_EC", tinfo.strSquaEc), ("TEMP", tinfo.strTemp), ("TRAN_EC", tinfo.strTranEc), ("WBC", tinfo.strWbc),
                    ("WBC_CLUMPS", tinfo.strWbcClumps), ("XTAL", tinfo.strXtal), ("YLC", tinfo.strYlc)
                };
                foreach (var (name, stored) in tanItems)
                {
                    // Sediment items keep only the device's sys result; empty means not reported.
                    if (!string.IsNullOrEmpty(stored))
                        items.Add(("TG_" + name, name, stored, ""));
                }
                // Sediment images are reduced and filtered by the same rules as the SL tangible
                // images.
                AddReducedGraphs(tinfo.strTangibleImgPath, "TG", lstGraph);
            }
            // InId numbers run on from the dry-chemistry lines into the sediment lines, as in
            // ResultDataSl.
            int index = 0;
            foreach (var item in items)
            {
                // Five reported dry items and two sediment items give InIds 1 to 7. Each line
                // carries the tuple's id, name and both values, with every other field blank.
                lstResult.Add(new Result()
                {
                    ResultType = "",
                    ItemId = item.id,
                    InId = (++index).ToString(),
                    ItemName = item.name,
                    Value = item.value,
                    Value2 = item.value2,
                    Od = "",
                    Cutoff = "",
                    SCo = "",
                    Units = "",
                    ReferenceRange = "",
                    Flag = ""
                });
            }
            // True when either record existed, even if none of its items had a reportable value.
            return bRetVal;
        }
        public static bool TransQcTargetValue(string iDevuuid,int qcRegisterId)
        {
            // Collects the target ranges of one QC registration into a QcTargetValueInfo with up
            // to four parts: negative and positive dry chemistry, low and high morphology. It
            // writes the result to qcTargetValue_<lot>.json in the working directory and sends it
            // with TransFile. Each part is filled only when GetQcTargetValue reports success for
            // the id stored in the registration; a missing part is left unset. Returns true only
            // when TransFile succeeds.
            bool bRet = false;
            QcRegisterInfo qri = dbSL.GetQcRegister(qcRegisterId);
            xjson.sl1000.QcTargetValueInfo info = new xjson.sl1000.QcTargetValueInfo();
            // version repeats the lot, so the file name and the log lines carry the lot.
            // expiryDate includes the time (yyyy-MM-dd HH:mm:ss) while modifyData is blank, and
            // gradeType 3 marks QC targets.
            info.overview = new Overview()
            {
                lot = qri.strLot,
                version=qri.strLot,
                gradeType = 3,
                expiryDate= qri.dtEffectiveData.ToString("yyyy-MM-dd HH:mm:ss"),
                modifyData =""
            };
            // Maps a stored product number to the name sent in the JSON. A product number outside
            // these three makes the indexer below throw KeyNotFoundException.
            Dictionary<int, string> dicType = new Dictionary<int, string>()
            {
                {(int)QcProductType.SQL_4, "SQL-4"},
                {(int)QcProductType.SQL_8, "SQL-8" },
                {(int)QcProductType.SQL_10, "SQL-10"}
            };
            //negative
            bool bIsSuc = false;
            // bIsSuc is set to false before each lookup, so an earlier success cannot mark a later
            // missing record as found.
            DataSL.QcTargetValueInfo negativeInfo = dbSL.GetQcTargetValue(ref bIsSuc, qri.iNegativeFunctionalityId);
            if (bIsSuc)
            {
                // Each dry item is sent as min|target|max, so min 0, target 2 and max 4 give
                // "0|2|4". All ten items are sent whatever the product number.
                info. slc_N = new DryItemQcInfo()
                {
                    productNum = dicType[(int)negativeInfo.iProductNum],
                    H2O2s = negativeInfo.iH2o2Min.ToString() + "|" +
                                            negativeInfo.iH2o2Target.ToString() + "|" + negativeInfo.iH2o2Max.ToString(),
                    LEs = negativeInfo.iLeMin.ToString() + "|" +
                                            negativeInfo.iLeTarget.ToString() + "|" + negativeInfo.iLeMax.ToString(),
                    GADPs = negativeInfo.iGadpMin.ToString() + "|" +
                                            negativeInfo.iGadpTarget.ToString() + "|" + negativeInfo.iGadpMax.ToString(),
                    PIPs = negativeInfo.iPipMin.ToString() + "|" +
                                            negativeInfo.iPipTarget.ToString() + "|" + negativeInfo.iPipMax.ToString(),
                    SNAs = negativeInfo.iSnaMin.ToString() + "|" +
                                            negativeInfo.iSnaTarget.ToString() + "|" + negativeInfo.iSnaMax.ToString(),
                    NAGs = negativeInfo.iNagMin.ToString() + "|" +
                                            negativeInfo.iNagTarget.ToString() + "|" + negativeInfo.iNagMax.ToString(),
                    GUSs = negativeInfo.iGusMin.ToString() + "|" +
                                            negativeInfo.iGusTarget.ToString() + "|" + negativeInfo.iGusMax.ToString(),
                    pHs = negativeInfo.iPhMin.ToString() + "|" +
                                            negativeInfo.iPhTarget.ToString() + "|" + negativeInfo.iPhMax.ToString(),
                    OXs = negativeInfo.iOxMin.ToString() + "|" +
                                            negativeInfo.iOxTarget.ToString() + "|" + negativeInfo.iOxMax.ToString(),
                    LAs = negativeInfo.iLaMin.ToString() + "|" +
                                            negativeInfo.iLaTarget.ToString() + "|" + negativeInfo.iLaMax.ToString()
                };
            }
            //postive
            bIsSuc = false;
            // The positive part uses the same ten-item min|target|max layout, from the
            // registration's positive functionality id.
            DataSL.QcTargetValueInfo positiveInfo = dbSL.GetQcTargetValue(ref bIsSuc, qri.iPositiveFunctionalityId);
            if (bIsSuc)
            {
                info.slc_P = new DryItemQcInfo()
                {
                    productNum = dicType[(int)positiveInfo.iProductNum],
                    H2O2s = positiveInfo.iH2o2Min.ToString() + "|" +
                                            positiveInfo.iH2o2Target.ToString() + "|" + positiveInfo.iH2o2Max.ToString(),
                    LEs = positiveInfo.iLeMin.ToString() + "|" +
                                            positiveInfo.iLeTarget.ToString() + "|" + positiveInfo.iLeMax.ToString(),
                    GADPs = positiveInfo.iGadpMin.ToString() + "|" +
                                            positiveInfo.iGadpTarget.ToString() + "|" + positiveInfo.iGadpMax.ToString(),
                    PIPs = positiveInfo.iPipMin.ToString() + "|" +
                                            positiveInfo.iPipTarget.ToString() + "|" + positiveInfo.iPipMax.ToString(),
                    SNAs = positiveInfo.iSnaMin.ToString() + "|" +
                                            positiveInfo.iSnaTarget.ToString() + "|" + positiveInfo.iSnaMax.ToString(),
                    NAGs = positiveInfo.iNagMin.ToString() + "|" +
                                            positiveInfo.iNagTarget.ToString() + "|" + positiveInfo.iNagMax.ToString(),
                    GUSs = positiveInfo.iGusMin.ToString() + "|" +
                                            positiveInfo.iGusTarget.ToString() + "|" + positiveInfo.iGusMax.ToString(),
                    pHs = positiveInfo.iPhMin.ToString() + "|" +
                                            positiveInfo.iPhTarget.ToString() + "|" + positiveInfo.iPhMax.ToString(),
                    OXs = positiveInfo.iOxMin.ToString() + "|" +
                                            positiveInfo.iOxTarget.ToString() + "|" + positiveInfo.iOxMax.ToString(),
                    LAs = positiveInfo.iLaMin.ToString() + "|" +
                                            positiveInfo.iLaTarget.ToString() + "|" + positiveInfo.iLaMax.ToString()
                };
            }
            //low
            bIsSuc = false;
            // The low morphology part is read from its own id and filled only on success.
            DataSL.QcTargetValueInfo lowInfo = dbSL.GetQcTargetValue(ref bIsSuc,qri.iLowMorphologyId);
            if (bIsSuc)
            {
                // Morphology parts carry only leukocytes. The doubles are formatted with ToString
                // under the current culture, so 12.5 prints as 12.5 where the decimal separator is
                // a dot.
                info.slc_L = new TangibleItemQcInfo() {
                    Leukocytes= lowInfo.dLeukocyteMin.ToString() + "|" +
                                            lowInfo.dLeukocyteTarget.ToString() + "|" + lowInfo.dLeukocyteMax.ToString()
                };
            }
            //high
            bIsSuc = false;
            // The high morphology part is read the same way as the low one.
            DataSL.QcTargetValueInfo highInfo = dbSL.GetQcTargetValue(ref bIsSuc, qri.iHighMorphologyId);
            if (bIsSuc)
            {
                info.slc_H = new TangibleItemQcInfo()
                {
                    Leukocytes = highInfo.dLeukocyteMin.ToString() + "|" +
                                            highInfo.dLeukocyteTarget.ToString() + "|" + highInfo.dLeukocyteMax.ToString()
                };
            }
            string strJson = JsonManager.Package(info);
            // The lot names the file, so lot L01 gives qcTargetValue_L01.json; an earlier file
            // with that name is replaced and the new one is kept after sending.
            string strPath = Path.Combine(Directory.GetCurrentDirectory(), "qcTargetValue_" + info.overview.version + ".json");
            File.WriteAllText(strPath, strJson);
            // The file is written and sent even if none of the four lookups succeeded, carrying
            // only the overview.
            if (!mbObj.TransFile(iDevuuid, strPath))
            {
                // Both log lines name the lot, so a failed or successful transfer can be traced to
                // its registration.
                log4.LogError("批号：" + info.overview.version + " 下发质控靶值到仪器失败");
            }
            else
            {
                log4.LogInfo("批号："+ info.overview.version + " 成功下发质控靶值到仪器");
                bRet = true;
            }


            return bRet;
        }
    }
}
