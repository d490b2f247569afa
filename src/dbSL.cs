/*
 * Persists the results of one analyzer run and reads back the rows and lookup tables around it,
 * all through static methods that create a fresh table-operation object on each call and share no
 * fields. DataSave is the main write path. It upserts the sample row, then reuses or inserts its
 * retest rule row. Depending on the test type, it inserts a dry-chemistry, formed-element or QC
 * row and appends that row's key to a '|'-separated key list on the sample. During that save,
 * grade dictionaries turn each grade into a six-field '|' string, which GetBV and GetTangible
 * later split back into lists. The other methods map rows between the table records and the
 * DataComm and DataSL structures for samples, rules, diagnoses, patients, grade dictionaries,
 * grade versions, diagnosis rules, and QC registration and target values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UDB;
using xconfig;
using xdmgr;
using xlog;

namespace xdmgr
{
    /// <summary>
    /// Holds no fields, so calls never share state through this class. One method sees another's
    /// work only through rows already written to the database, which is why several methods read a
    /// row again just before updating it.
    /// </summary>
    public class dbSL
    {
        /// <summary>
        /// Reads the connection string from configuration and initialises the helper made by the
        /// factory against the database named below. A null helper is logged and the method returns
        /// without throwing. An exception from Init is caught and logged too, so a caller cannot
        /// tell failure from success except through the log.
        /// </summary>
        public static void InitDB()
        {
            string strCon = xconfig.sl.GetDBConnect();
            // The database name is fixed here and is written into every log message below
            // alongside the connection string.
            string strDBName = "ipu_sl";
            UDBHelper objDB = Sldbtabs.MyFactory.CreateDB();
            if (objDB == null)
            {
                // Nothing is thrown on this path; the method simply returns after logging, and
                // Init is never called.
                xlog.log4.LogError("初始化数据库失败. 连接信息：" + strCon + "数据库名：" + strDBName, null);
                return;
            }
            try
            {
                // Init sits inside the try so that a connection failure becomes an error log entry
                // instead of an exception reaching the caller.
                objDB.Init(strCon, strDBName);
                xlog.log4.LogInfo("数据库连接成功. 连接信息：" + strCon + "数据库名：" + strDBName, null);
            }
            catch (Exception e)
            {
                // The full exception text, the connection string and the database name all go into
                // one message, and the exception object is also passed to the logger.
                xlog.log4.LogError("数据库连接失败:" + e.ToString() + "连接信息：" + strCon +"数据库名："+strDBName , e);
            }
        }

        /// <summary>
        /// 数据保存
        /// </summary>
        public static uint DataSave(xjson.sl1000.Result result, string strFilePath)
        {
            // The steps run in a fixed order because every link is written into the sample row's
            // key-list fields, so that row must exist before the rule and result rows are attached
            // to it. The test type read here selects the result tables. NormalSample gets
            // dry-chemistry and formed-element rows. QcSample gets dry-chemistry only and
            // PlasmaSample gets formed-element only. QcBV and QcTangble get their QC tables. Any
            // other type stores only the sample and its rule.
            xjson.sl1000.DetectionType nTestType = result.sampleResult.testType;
            //样本数据
            int iSampleDBKey = DataSave_sample(result);

            //插入规则数据。判断新的规则和原先的规则是否相同。
            Sldbtabs.SampleinfoOP ss = new Sldbtabs.SampleinfoOP();
            // The row is read back by the key DataSave_sample returned. For a sample that already
            // existed, that key is the old row's id, so the key lists stored by earlier runs are
            // what is seen here.
            var ProSample = ss.ByIdentification(iSampleDBKey);
            // Nothing is linked to a sample that was not stored.
            if (ProSample == null) return 0;
            // The appends in this class store ruledbkeyids as a '|'-separated list that begins
            // with a separator, for example "|5|9". Split then gives "", "5" and "9". An empty
            // field gives a single empty entry, so the last entry is always the one parsed.
            var RuleLst = ProSample.ruledbkeyids.Split('|').ToList();
            // Only the most recent rule key is reused. If the last entry is empty or not a number,
            // TryParse sets 0, and DataSave_rule then looks up key 0, which leads to a new rule
            // row when nothing is found under it.
            int ProRuleID = 0;
            if (RuleLst.Count() > 0)
                int.TryParse(RuleLst[RuleLst.Count() - 1], out ProRuleID);
            // Example: with "|5|9", rule row 9 is updated in place and 9 comes back, or, if no row
            // 9 is found, a new rule row is inserted and its new key comes back.
            int iRuleId = DataSave_rule(result, ProRuleID);
            //如果新的规则ID不同于原先的ID，则添加到sample
            if (!RuleLst.Contains(iRuleId.ToString()))
            {
                // Contains compares whole entries, so key 5 is not matched by an entry "15". When
                // the rule row was reused, its key is already in the list and this append is
                // skipped. A newly inserted rule key is appended in the same "|key" form that the
                // parse above reads back on the next save.
                ProSample.ruledbkeyids += "|" + iRuleId.ToString();
                // The same record that was read above is written back, carrying every stored
                // column plus the appended rule key.
                int iret = ss.Update(ProSample.id, ProSample);
                // Update reports success as 0 throughout this class. Any other value is logged
                // with the operation's last error, and DataSave carries on with the result tables.
                if (iret != 0)
                {
                    xlog.log4.LogError("样本号KEYID(" + iSampleDBKey + ")更新規則信息数据库时失败." + ss.GetLastErr(), null);
                }
            }
            //干化学数据
            if (nTestType == xjson.sl1000.DetectionType.NormalSample || nTestType == xjson.sl1000.DetectionType.QcSample)
            {
                // This branch runs for QcSample as well as NormalSample, while the formed-element
                // branch below does not include QcSample, so a QC sample run stores dry-chemistry
                // results only. DataSave_BV returns 0 when there is no dry-chemistry data, so only
                // a positive key is linked.
                var iBVdetectKeyID = DataSave_BV(result, strFilePath, iSampleDBKey);
                if (iBVdetectKeyID > 0)
                {
                    //更新干化学健值信息id
                    Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
                    // The sample row is read again rather than reusing ProSample. The write below
                    // then carries the key lists as they are stored now, including any rule key
                    // appended above, with only this BV key added.
                    var tempinfo = sampleOp.ByIdentification(iSampleDBKey);
                    // Appending keeps earlier keys. A sample saved twice as a normal sample ends
                    // up with two BV keys, because DataSave_BV always inserts: "|3" becomes
                    // "|3|8".
                    tempinfo.bvdbkeyids = tempinfo.bvdbkeyids + "|" + iBVdetectKeyID.ToString();
                    //更新样本
                    int ret = sampleOp.Update(tempinfo.id, tempinfo);
                    // A failed update is logged, and the BV row inserted above then stays in its
                    // table without any link from the sample.
                    if (ret != 0)
                    {
                        xlog.log4.LogError("样本号KEYID(" + iSampleDBKey + ")更新干化学健值信息数据库时失败." + sampleOp.GetLastErr(), null);
                    }
                }
            }
            //有形成分数据
            if (nTestType == xjson.sl1000.DetectionType.NormalSample || nTestType == xjson.sl1000.DetectionType.PlasmaSample)
            {
                // PlasmaSample shares this branch with NormalSample, so a plasma run stores
                // formed-element results without dry-chemistry ones. The key is 0 when the run
                // reported no formed-element values.
                var iTangibleDetectKeyID = DataSave_Tangible(result, strFilePath, iSampleDBKey);
                if (iTangibleDetectKeyID > 0)
                {
                    Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
                    // Read again so that, for a NormalSample, the BV key written just above is
                    // still present when this formed-element key is appended. Both keys therefore
                    // end up on the sample.
                    var tempinfo = sampleOp.ByIdentification(iSampleDBKey);
                    tempinfo.tangibledbkeyids = tempinfo.tangibledbkeyids + "|" + iTangibleDetectKeyID.ToString();
                    //更新样本
                    int ret = sampleOp.Update(tempinfo.id, tempinfo);
                    // As with the BV link, a failed update leaves the new formed-element row
                    // unlinked and is only logged.
                    if (ret != 0)
                    {
                        xlog.log4.LogError("样本号KEYID(" + iSampleDBKey + ")更新有形健值信息数据库时失败." + sampleOp.GetLastErr(), null);
                    }
                }
            }

            #region 质控结果不用处理诊断结果等
            //qc干化学健值数据
            if (nTestType == xjson.sl1000.DetectionType.QcBV)
            {
                // QC dry-chemistry results go to their own table, but their key is appended to the
                // same bvdbkeyids list that normal samples use. The list alone does not say which
                // table a key refers to; the sample's stored testtype records the run type.
                // DataSave_QcBv has no try, so an exception from its insert leaves DataSave after
                // the sample and rule are already saved.
                var iQcBVKeyID = DataSave_QcBv(result);
                if (iQcBVKeyID > 0)
                {
                    //更新干化学健值信息id
                    Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
                    var tempinfo = sampleOp.ByIdentification(iSampleDBKey);
                    // The QC key is appended in the same "|key" form as a normal BV key.
                    tempinfo.bvdbkeyids = tempinfo.bvdbkeyids + "|" + iQcBVKeyID.ToString();
                    //更新样本
                    int ret = sampleOp.Update(tempinfo.id, tempinfo);
                    if (ret != 0)
                    {
                        xlog.log4.LogError("样本号KEYID(" + iSampleDBKey + ")更新质控干化学健值信息数据库时失败." + sampleOp.GetLastErr(), null);
                    }
                }
            }

            //qc有形成分数据
            if (nTestType == xjson.sl1000.DetectionType.QcTangble)
            {
                // Likewise, the QC formed-element key is added to tangibledbkeyids.
                // DataSave_QcTangible has no try either, so an insert exception propagates out of
                // DataSave.
                var iTangibleDetectKeyID = DataSave_QcTangible(result);
                if (iTangibleDetectKeyID > 0)
                {
                    Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
                    var tempinfo = sampleOp.ByIdentification(iSampleDBKey);
                    // The row read just above is the one written back, so only this key is added
                    // to its stored list.
                    tempinfo.tangibledbkeyids = tempinfo.tangibledbkeyids + "|" + iTangibleDetectKeyID.ToString();
                    //更新样本
                    int ret = sampleOp.Update(tempinfo.id, tempinfo);
                    if (ret != 0)
                    {
                        xlog.log4.LogError("样本号KEYID(" + iSampleDBKey + ")更新质控有形健值信息数据库时失败." + sampleOp.GetLastErr(), null);
                    }
                }
            }
            #endregion

            // The key of the stored sample; 0 is returned above when none was stored, e.g. when
            // the sample uuid is empty or blank or the insert failed.
            return (uint)iSampleDBKey;
        }

        /// <summary>
        /// 样本数据
        /// </summary>
        private static int DataSave_sample(xjson.sl1000.Result result)
        {
            // Upserts one sample row and returns its key. That key is the existing row's id when a
            // row is found, the inserted key when a new row is written, or 0 when the sample uuid
            // is null, empty or made only of spaces. Only the space character is trimmed, so a
            // uuid made of tabs still passes the check. A failed insert returns whatever Insert
            // returned.
            int iRet = 0;
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            //样本编号 和UUId不能为空
            if (result.sampleResult.sampleUuid != null && result.sampleResult.sampleUuid.Trim(' ') != "")
            {
                // A positive key in the detection rule lets the run point at an existing sample
                // row directly. A key of 0 or less skips that lookup and falls through to the uuid
                // search below.
                int iSampleKeyID = result.detectionRule.DBKeyID;
                // Stays 0 when no patient record is returned for the barcode, so the sample is
                // stored with no patient link.
                int iPatientID = 0;
                //查找病人Id
                Publicdbtabs.PatientInfoOP patientOp = new Publicdbtabs.PatientInfoOP();
                // The patient lookup and the record built next both sit outside the try below. An
                // exception from either leaves DataSave_sample, and DataSave with it, without
                // being caught here.
                Publicdbtabs.PatientInfo pinfo = patientOp.ByBarCode(result.sampleResult.barCode);
                if (pinfo != null)
                {
                    iPatientID = pinfo.id;
                }

                // An empty sample ID becomes "AutoID_" plus the current local time as fourteen
                // digits, year to second. An empty sample time becomes the current time. A
                // non-empty one is parsed by Convert.ToDateTime under the current culture, which
                // throws FormatException if it cannot parse it. The short casts keep only the low
                // 16 bits of larger numbers. reteststate is 2 when reDetectionFlag is 1, and 0
                // otherwise.
                Sldbtabs.Sampleinfo sampleInfo = new Sldbtabs.Sampleinfo()
                {
                    sampleuuid = result.sampleResult.sampleUuid == "" ? "AutoUUID_" + DateTime.Now.ToString("yyyyMMddHHmmss") : result.sampleResult.sampleUuid,//样本UUID
                    sampleid = result.sampleResult.sampleID == "" ? "AutoID_" + DateTime.Now.ToString("yyyyMMddHHmmss") : result.sampleResult.sampleID,//样本条码，唯一
                    barcode = result.sampleResult.barCode,   //试管ID
                    tubeno = (short)result.sampleResult.tubeNum,      //试管编号
                    tuberackno = (short)result.sampleResult.tubeRackNum, //试管架编号
                    sampletime = Convert.ToDateTime(result.sampleResult.sampleTime == "" ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : result.sampleResult.sampleTime),//取样时间
                    devid = result.sampleResult.devUuid,//检测仪器Id
                    lot = result.sampleResult.lot,
                    state = (short)xconfig.sl.SLSampleState.DETECT_COMPLETE,//检测完成状态
                    patientinfoid = iPatientID,
                    auditdoc = "",
                    detectdoc = "",
                    senddepart = "",
                    senddoc = "",
                    sendtype = 0,
                    applydoc = "",
                    isaudit = 0,//审核标志
                    remark = "",//备注
                    testtype = (short)result.sampleResult.testType,//检测类型,
                    errcode = (short)result.sampleResult.errCode,
                    errdesc = result.sampleResult.errDesc,
                    bvdbkeyids = "",
                    tangibledbkeyids = "",
                    diagnosisdbkeyids = "",
                    ruledbkeyids = "",
                    isprint = 0,//打印标志
                    istrans = 0,//是否已传送标志
                    id = iSampleKeyID,
                    qcleveltype = (short)result.sampleResult.qcLevelType,
                    //体现判断权限，显示"*"标记
                    reteststate = result.detectionRule.reDetectionFlag == 1 ? 2 : 0,
                    
                };
                // The lookup order is key first, then uuid. A run whose rule carries an unknown
                // key still finds its row by uuid, and a new row is inserted only when both
                // searches miss.
                try
                {
                    Sldbtabs.Sampleinfo extsinfo = null;
                    // Keys of 0 or less skip ByIdentification, leaving extsinfo null so that the
                    // uuid search runs.
                    if (iSampleKeyID > 0)
                        extsinfo = sampleOp.ByIdentification(iSampleKeyID);
                    // A returned row whose id is 0 or less is treated the same as no row.
                    if (extsinfo == null || extsinfo.id <= 0)
                        extsinfo = sampleOp.BySampleUuid(sampleInfo.sampleuuid);
                    if (extsinfo == null || extsinfo.id <= 0)
                    {
                        //================插入新记录
                        iRet = sampleOp.Insert(sampleInfo);
                        // The record still carries id = iSampleKeyID from the run, so that value
                        // goes to the insert even though it matched no row.
                        if (iRet <= 0)
                        {
                            xlog.log4.LogError("样本号(" + sampleInfo.sampleid + ")插入数据库失败." + sampleOp.GetLastErr(), null);
                        }
                        else
                        {
                            xlog.log4.LogDebug("样本号(" + sampleInfo.sampleid + ")插入数据库成功.", null);
                        }
                    }
                    else
                    {
                        // On the update path, the key returned is the existing id whether or not
                        // the update succeeds. A failed update is only logged.
                        iRet = extsinfo.id;
                        // The record above starts all result-key lists empty. These three copies
                        // make the update carry the links that earlier runs stored.
                        // diagnosisdbkeyids is not copied, so it keeps the empty value set in the
                        // record.
                        sampleInfo.bvdbkeyids = extsinfo.bvdbkeyids;
                        sampleInfo.tangibledbkeyids = extsinfo.tangibledbkeyids;
                        sampleInfo.ruledbkeyids = extsinfo.ruledbkeyids;
                        //更新记录
                        int iUpdate = sampleOp.Update(extsinfo.id, sampleInfo);
                        // Nonzero means the update failed. iRet still holds the existing id, so
                        // DataSave goes on linking results to this row.
                        if (iUpdate != 0)
                        {
                            xlog.log4.LogError("样本号(" + sampleInfo.sampleid + ")更新数据库失败." + sampleOp.GetLastErr(), null);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The exception can come from either lookup, the insert or the update. iRet
                    // keeps the value it had reached, so a throw during the update still returns
                    // the existing id, while a throw during the insert returns 0.
                    xlog.log4.LogError("样本(" + sampleInfo.sampleid + ")插入/更新数据库捕捉到异常." + e.Message, e);
                }
            }
            // 0 unless one of the branches above set it.
            return iRet;
        }

        /// <summary>
        /// 数据规则数据
        /// </summary>
        private static int DataSave_rule(xjson.sl1000.Result result, int ruleKeyID)
        {
            // Starts as the caller's key, so when that rule row exists the same key is returned
            // after updating it. When no row is found, the run's rule is inserted and the new key,
            // or the failing insert's value, is returned. An exception is logged, and the value
            // iRet holds at that point is returned.
            int iRet = ruleKeyID;
            Sldbtabs.RuleInfoOP ruleOp = new Sldbtabs.RuleInfoOP();
            // The record is built from the run's detection rule. On the update path it replaces
            // the stored values, apart from the retest-flag override below.
            Sldbtabs.RuleInfo ruleInfo = new Sldbtabs.RuleInfo()
            {
                reteststate = result.detectionRule.reDetectionFlag,           //复检标志
                rule_bvcard = result.detectionRule.bvCard,      //复检判断-BV卡条
                rule_cedaroil = result.detectionRule.cedarOil,         //复检判断-香柏油
                rule_cleanoutfluid = result.detectionRule.cleanoutFluid,      //复检判断-清洗液
                rule_diluent = result.detectionRule.diluent,           //复检判断-稀释液
                rule_glassslide = result.detectionRule.glassSlide,       //复检判断-玻片
                rule_stainingfluida = result.detectionRule.stainingFluidA,//复检判断-染色液A
                rule_stainingfluidb = result.detectionRule.stainingFluidB,   //复检判断-染色液B
            };

            try
            {
                // Looked up by the caller's key, which is 0 when the sample had no parsable last
                // rule key.
                Sldbtabs.RuleInfo extinfo = ruleOp.ByIdentification(iRet);
                // A null row means the key matched nothing, so the run's rule becomes a new row.
                if (extinfo == null)
                {
                    //新插入一条记录
                    iRet = ruleOp.Insert(ruleInfo);
                    // Only logged; the non-positive result is still returned and DataSave still
                    // uses it.
                    if (iRet <= 0)
                        xlog.log4.LogError("规则插入数据库失败." + ruleOp.GetLastErr(), null);
                }
                else
                {
                    //如果复检规则是未复检 (1),则改为已复检状态(2)
                    if (extinfo.reteststate == 1) ruleInfo.reteststate = 2;
                    //找到已存在的记录，则更新
                    int iUpdate = ruleOp.Update(ruleKeyID, ruleInfo);
                    // The stored flag, not the run's, triggers the override above. A stored 1
                    // becomes 2 whatever the new run reports, so stored 1 and run 0 gives 2. Any
                    // other stored value lets the run's flag through. Update is addressed by
                    // ruleKeyID, which equals iRet on this path.
                    if (iUpdate != 0)
                        xlog.log4.LogError("规则更新数据库失败." + ruleOp.GetLastErr(), null);
                }
            }
            catch (Exception e)
            {
                // Logged only. iRet still holds the caller's key, or the insert's result if Insert
                // had already returned.
                xlog.log4.LogError("样本检测规则 插入/更新数据库捕捉到异常." + e.Message, e);
            }

            // The caller's key for an existing row, a new key after an insert, or a non-positive
            // value from a failed insert.
            return iRet;
        }

        /// <summary>
        /// Builds the six-field '|' string stored for each dry-chemistry item: positive mark,
        /// symbol unit, strDescribe_en, strDescribe_cn, conventional unit, then a comma list of the
        /// item's reference symbols. Example: a positive grade with symbol A, descriptions B and C,
        /// unit D, and reference grades X and Y gives "*|A|B|C|D|X,Y". An unknown grade gives
        /// "|||||X,Y". GetBV splits it back by '|'.
        /// </summary>
        private static string ToBvStrings(string strItemName, int iGrade)
        {
            string strRet = "";
            // The item name and grade select one dictionary row. A miss comes back with iKeyID -1,
            // which the test below turns into empty fields.
            xdmgr.DataSL.DicDryGInfo gradeInfo = xdmgr.dbSL.GetDicDryGrade(strItemName, iGrade);
            if (gradeInfo.iKeyID > 0)
            {
                // "*" marks a grade that the dictionary flags as positive. A non-positive grade
                // leaves the first field empty.
                strRet = gradeInfo.bIsPositive ? "*" : "";
                strRet += "|";
                strRet += gradeInfo.strSymbolUnit;
                strRet += "|";
                strRet += gradeInfo.strDescribe_en;
                strRet += "|";
                strRet += gradeInfo.strDescribe_cn;
                strRet += "|";
                strRet += gradeInfo.strConventionalUnit;
            }
            else
            {
                // Four separators give five empty fields, the same count as the found branch, so
                // the reference list always lands in the sixth position after the next append.
                strRet = "||||";
            }
            // This separator closes the fifth field in both branches.
            strRet += "|";

            //处理前端参考
            string strReferGrade = "";
            // All grades of the item are scanned, not just the current one, so the sixth field is
            // the same for every grade of one item. Each grade flagged as reference adds its
            // symbol, in the order the dictionary list gives them.
            List<xdmgr.DataSL.DicDryGInfo> lstDryGrade = xdmgr.dbSL.GetDicDryGrades(strItemName);
            // GetDicDryGrades always returns a list, so this test passes. An item with no rows
            // simply yields an empty reference field.
            if (lstDryGrade != null)
            {
                for (int i = 0; i < lstDryGrade.Count; i++)
                {
                    // bIsRefer alone decides whether a grade's symbol joins the reference field.
                    if (lstDryGrade[i].bIsRefer)
                    {
                        strReferGrade += lstDryGrade[i].strSymbolUnit;
                        strReferGrade += ",";
                    }
                }
                // Removes only the trailing comma left by the loop, so "X,Y," becomes "X,Y". With
                // no reference grades the list stays empty, and the string ends with its fifth
                // separator, as in "*|A|B|C|D|".
                if (strReferGrade != "")
                    strReferGrade = strReferGrade.Remove(strReferGrade.LastIndexOf(","), 1);
            }

            strRet += strReferGrade;
            return strRet;
        }

        /// <summary>
        /// 干化学健值数据
        /// </summary>
        private static int DataSave_BV(xjson.sl1000.Result result, string strFilePath, int sampleDBKeyID)
        {
            // Inserts one dry-chemistry row for the sample and returns its key. 0 means the run
            // had no dry-chemistry items and nothing was written. Every call inserts and none
            // updates, so saving the same run twice yields two rows and two links.
            int iRet = 0;
            Sldbtabs.BvdetectioninfoOP bvOP = new Sldbtabs.BvdetectioninfoOP();
            if (result.dryChemicalResult.dryChemicalData != null)
            {
                // Count is tested separately so that an empty item list writes no row and returns
                // 0, which DataSave reads as nothing to link.
                if (result.dryChemicalResult.dryChemicalData.Count > 0)
                {
                    // A null imagePath is treated as empty, so the stored path is then just
                    // strFilePath. If imagePath is rooted, Path.Combine returns it alone and drops
                    // strFilePath. Path.Combine throws ArgumentNullException on a null
                    // strFilePath, and that happens outside the try below.
                    Sldbtabs.Bvdetectioninfo bvInfo = new Sldbtabs.Bvdetectioninfo();
                    // The row is tied to its sample here as well as through the sample's
                    // bvdbkeyids list.
                    bvInfo.sampleinfoid = sampleDBKeyID;
                    // The path is joined with the system's separator and then every backslash is
                    // doubled. For example, "C:\img" plus "a.png" is stored as "C:\\img\\a.png".
                    // Readers of bvimgpath get the doubled form back unchanged.
                    bvInfo.bvimgpath = System.IO.Path.Combine(strFilePath, result.dryChemicalResult.imagePath ?? "");
                    bvInfo.bvimgpath = bvInfo.bvimgpath.Replace("\\", "\\\\");
                    //状态:0，查看区显示；1，添加后待确认
                    bvInfo.state = 0;

                    // Items are matched by name after trimming and lower-casing, so " PH " and
                    // "ph" both fill the pH columns. Unlisted names are skipped. When a name
                    // appears twice, the later item overwrites the earlier one's grade, reflect
                    // value and string.
                    for (int i = 0; i < result.dryChemicalResult.dryChemicalData.Count; i++)
                    {
                        if (result.dryChemicalResult.dryChemicalData[i].itemName.Trim().ToLower() == "ph")
                        {
                            bvInfo.ph_grade = result.dryChemicalResult.dryChemicalData[i].result_grade;
                            bvInfo.ph_reflect = result.dryChemicalResult.dryChemicalData[i].result_reflect;
                            // The dictionary is queried with the fixed spelling "pH", not the
                            // incoming name, so lookups do not depend on how the instrument
                            // spelled or cased the item. Each item below does the same with its
                            // own fixed name.
                            bvInfo.phs = ToBvStrings("pH", bvInfo.ph_grade);
                        }
                        else if (result.dryChemicalResult.dryChemicalData[i].itemName.Trim().ToLower() == "le")
                        {
                            bvInfo.le_grade = result.dryChemicalResult.dryChemicalData[i].result_grade;
                            bvInfo.le_reflect = result.dryChemicalResult.dryChemicalData[i].result_reflect;
                            bvInfo.les = ToBvStrings("LE", bvInfo.le_grade);
                        }
                        else if (result.dryChemicalResult.dryChemicalData[i].itemName.Trim().ToLower() == "h2o2")
                        {
                            bvInfo.h2o2_grade = result.dryChemicalResult.dryChemicalData[i].result_grade;
                            bvInfo.h2o2_reflect = result.dryChemicalResult.dryChemicalData[i].result_reflect;
                            bvInfo.h2o2s = ToBvStrings("H2O2", bvInfo.h2o2_grade);
                        }
                        else if (result.dryChemicalResult.dryChemicalData[i].itemName.Trim().ToLower() == "sna")
                        {
                            bvInfo.sna_grade = result.dryChemicalResult.dryChemicalData[i].result_grade;
                            bvInfo.sna_reflect = result.dryChemicalResult.dryChemicalData[i].result_reflect;
                            bvInfo.snas = ToBvStrings("SNA", bvInfo.sna_grade);
                        }
                        else if (result.dryChemicalResult.dryChemicalData[i].itemName.Trim().ToLower() == "nag")
                        {
                            bvInfo.nag_grade = result.dryChemicalResult.dryChemicalData[i].result_grade;
                            bvInfo.nag_reflect = result.dryChemicalResult.dryChemicalData[i].result_reflect;
                            bvInfo.nags = ToBvStrings("NAG", bvInfo.nag_grade);
                        }
                        else if (result.dryChemicalResult.dryChemicalData[i].itemName.Trim().ToLower() == "pip")
                        {
                            bvInfo.pip_grade = result.dryChemicalResult.dryChemicalData[i].result_grade;
                            bvInfo.pip_reflect = result.dryChemicalResult.dryChemicalData[i].result_reflect;
                            bvInfo.pips = ToBvStrings("PIP", bvInfo.pip_grade);
                        }
                        else if (result.dryChemicalResult.dryChemicalData[i].itemName.Trim().ToLower() == "la")
                        {
                            bvInfo.la_grade = result.dryChemicalResult.dryChemicalData[i].result_grade;
                            bvInfo.la_reflect = result.dryChemicalResult.dryChemicalData[i].result_reflect;
                            bvInfo.las = ToBvStrings("LA", bvInfo.la_grade);
                        }
                        else if (result.dryChemicalResult.dryChemicalData[i].itemName.Trim().ToLower() == "ox")
                        {
                            bvInfo.ox_grade = result.dryChemicalResult.dryChemicalData[i].result_grade;
                            bvInfo.ox_reflect = result.dryChemicalResult.dryChemicalData[i].result_reflect;
                            bvInfo.oxs = ToBvStrings("OX", bvInfo.ox_grade);
                        }
                        else if (result.dryChemicalResult.dryChemicalData[i].itemName.Trim().ToLower() == "gus")
                        {
                            bvInfo.gus_grade = result.dryChemicalResult.dryChemicalData[i].result_grade;
                            bvInfo.gus_reflect = result.dryChemicalResult.dryChemicalData[i].result_reflect;
                            bvInfo.guss = ToBvStrings("GUS", bvInfo.gus_grade);
                        }
                        else if (result.dryChemicalResult.dryChemicalData[i].itemName.Trim().ToLower() == "gadp")
                        {
                            bvInfo.gadp_grade = result.dryChemicalResult.dryChemicalData[i].result_grade;
                            bvInfo.gadp_reflect = result.dryChemicalResult.dryChemicalData[i].result_reflect;
                            bvInfo.gadps = ToBvStrings("GADP", bvInfo.gadp_grade);
                        }
                    }

                    // Only the insert is guarded. A failure or exception is logged, and the key
                    // stays as Insert returned it, or 0 if Insert threw.
                    try
                    {
                        // The new key is what DataSave appends to bvdbkeyids when it is positive.
                        iRet = bvOP.Insert(bvInfo);
                        if (iRet <= 0)
                        {
                            xlog.log4.LogError("插入干化学信息数据库时失败." + bvOP.GetLastErr(), null);
                        }
                    }
                    catch (Exception e)
                    {
                        // The exception's message and the operation's last error are logged; the
                        // exception object itself is not passed to the logger.
                        xlog.log4.LogError("更新/插入干化学信息数据库时捕捉到异常." + bvOP.GetLastErr() + e.Message, null);
                    }
                }
            }
            // 0 when no row was written, otherwise the insert's result.
            return iRet;
        }

        /// <summary>
        /// Uses the same six-field layout as ToBvStrings, looked up by cell-type number and grade
        /// instead of item name. The formed-element dictionary has no conventional unit, so the
        /// fifth field is always empty. A positive grade with symbol A, descriptions B and C, and
        /// reference symbols X and Y gives "*|A|B|C||X,Y".
        /// </summary>
        private static string ToTangibleStrings(xconfig.sl.SL1000_CellType cellType, int iGrade)
        {
            string strRet = "";
            // The enum value is cast to its number, which is the item type stored in the
            // formed-element grade dictionary.
            xdmgr.DataSL.DicTangibleGInfo gradeInfo = xdmgr.dbSL.GetDicTangibleGrade((int)cellType, iGrade);
            if (gradeInfo.iKeyID > 0)
            {
                // As for dry chemistry, "*" marks a grade flagged as positive.
                strRet = gradeInfo.bIsPositive ? "*" : "";
                strRet += "|";
                strRet += gradeInfo.strSymbolUnit;
                strRet += "|";
                strRet += gradeInfo.strDescribe_en;
                strRet += "|";
                strRet += gradeInfo.strDescribe_cn;
                strRet += "|";
                strRet = strRet ?? "";
            }
            else
            {
                // Five empty fields, as for a dry-chemistry miss, so GetTangible always finds the
                // reference list at index 5.
                strRet = "||||";
            }
            // After the found branch, this separator leaves the fifth field empty.
            strRet += "|";

            //处理前端参考
            string strReferGrade = "";
            // Reference symbols come from every grade of this cell type, so the sixth field is
            // identical for all grades of one type.
            List<xdmgr.DataSL.DicTangibleGInfo> lstTangibleGrade = xdmgr.dbSL.GetDicTangibleGrades((int)cellType);
            if (lstTangibleGrade != null)
            {
                for (int i = 0; i < lstTangibleGrade.Count; i++)
                {
                    if (lstTangibleGrade[i].bIsRefer)
                    {
                        strReferGrade += lstTangibleGrade[i].strSymbolUnit;
                        strReferGrade += ",";
                    }
                }
                // Drops the trailing comma, as in ToBvStrings.
                if (strReferGrade != "")
                    strReferGrade = strReferGrade.Remove(strReferGrade.LastIndexOf(","), 1);
            }

            strRet += strReferGrade;

            return strRet;
        }

        /// <summary>
        /// 有形成分数据
        /// </summary>
        private static int DataSave_Tangible(xjson.sl1000.Result result, string strFilePath, int sampleDBKeyID)
        {
            // Inserts one formed-element row holding every reported cell type's grade string,
            // grade, count and average, and returns its key. 0 means the result list was null or
            // empty. Cell types not reported keep whatever values the new Tangibleinfo record
            // starts with.
            int iRet = 0;
            Sldbtabs.TangibleinfoOP tangibleOp = new Sldbtabs.TangibleinfoOP();
            if (result.lisTangibleValueResult != null)
            {
                if (result.lisTangibleValueResult.Count > 0)
                {
                    // Every call builds a fresh record and inserts it. Nothing is updated, so
                    // re-saving a run adds another row.
                    Sldbtabs.Tangibleinfo tangibleInfo = new Sldbtabs.Tangibleinfo();
                    tangibleInfo.state = 0;//状态:0，查看区显示；1，添加后待确认
                    // Unlike the BV path, the folder is stored without joining a file name.
                    // Backslashes are doubled the same way, so a path C:\img is stored as C:\\img.
                    tangibleInfo.tangibleimgpath = strFilePath;
                    tangibleInfo.tangibleimgpath = tangibleInfo.tangibleimgpath.Replace("\\", "\\\\");

                    int iCount = result.lisTangibleValueResult.Count;
                    for (int i = 0; i < iCount; i++)
                    {
                        // The cell type decides which group of four columns the values go to.
                        xconfig.sl.SL1000_CellType cellType = result.lisTangibleValueResult[i].cellType;
                        // The count and grade are narrowed to short. Values outside -32768 to
                        // 32767 wrap instead of failing, since these casts are unchecked by
                        // default.
                        short iStatistical = (short)result.lisTangibleValueResult[i].statistical;
                        // The average is stored as the text the instrument sent, without parsing.
                        // The negative-grade branches store "0.0" instead.
                        string strAverage = result.lisTangibleValueResult[i].average;
                        // A negative grade takes the else branches below: no dictionary lookup,
                        // grade and count 0, and average "0.0".
                        short iGrade = (short)result.lisTangibleValueResult[i].result_grade;
                        // Each case writes only its own cell type's four columns. A type reported
                        // twice keeps the later entry, and types without a case fall to default
                        // and are dropped.
                        switch (cellType)
                        {
                            case xconfig.sl.SL1000_CellType.LEUK:
                                if (iGrade >= 0)
                                {
                                    // The cell type passed here matches the case label, so each
                                    // column gets the string for its own type. This pattern
                                    // repeats in every case below.
                                    tangibleInfo.leukocyte = ToTangibleStrings(xconfig.sl.SL1000_CellType.LEUK, iGrade);
                                    // The ushort cast runs only for grades of 0 or more, so it
                                    // never wraps here.
                                    tangibleInfo.leukocyte_grade = (ushort)iGrade;
                                    tangibleInfo.leukocyte_total = iStatistical;
                                    tangibleInfo.leukocyte_average = strAverage;
                                }
                                else
                                {
                                    // A negative grade leaves the string empty, which GetTangible
                                    // splits into a single empty entry. The unconfirmed and
                                    // impurity types below store "|||||" instead, which splits
                                    // into six empty entries.
                                    tangibleInfo.leukocyte = "";
                                    tangibleInfo.leukocyte_grade = 0;
                                    tangibleInfo.leukocyte_total = 0;
                                    tangibleInfo.leukocyte_average = "0.0";
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.TOXI_LEUK:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.toxicleukocyte = ToTangibleStrings(xconfig.sl.SL1000_CellType.TOXI_LEUK, iGrade);
                                    tangibleInfo.toxicleukocyte_grade = (ushort)iGrade;
                                    tangibleInfo.toxicleukocyte_average = strAverage;
                                    tangibleInfo.toxicleukocyte_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.toxicleukocyte = "";
                                    tangibleInfo.toxicleukocyte_grade = 0;
                                    tangibleInfo.toxicleukocyte_average = "0.0";
                                    tangibleInfo.toxicleukocyte_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.PUS_CELL:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.pyocyte = ToTangibleStrings(xconfig.sl.SL1000_CellType.PUS_CELL, iGrade);
                                    tangibleInfo.pyocyte_grade = (ushort)iGrade;
                                    tangibleInfo.pyocyte_average = strAverage;
                                    tangibleInfo.pyocyte_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.pyocyte = "";
                                    tangibleInfo.pyocyte_grade = 0;
                                    tangibleInfo.pyocyte_average = "0.0";
                                    tangibleInfo.pyocyte_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.ERYTH:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.erythrocyte = ToTangibleStrings(xconfig.sl.SL1000_CellType.ERYTH, iGrade);
                                    tangibleInfo.erythrocyte_grade = (ushort)iGrade;
                                    tangibleInfo.erythrocyte_average = strAverage;
                                    tangibleInfo.erythrocyte_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.erythrocyte = "";
                                    tangibleInfo.erythrocyte_grade = 0;
                                    tangibleInfo.erythrocyte_average = "0.0";
                                    tangibleInfo.erythrocyte_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.EPITH:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.epithelial = ToTangibleStrings(xconfig.sl.SL1000_CellType.EPITH, iGrade);
                                    tangibleInfo.epithelial_grade = (ushort)iGrade;
                                    tangibleInfo.epithelial_average = strAverage;
                                    tangibleInfo.epithelial_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.epithelial = "";
                                    tangibleInfo.epithelial_grade = 0;
                                    tangibleInfo.epithelial_average = "0.0";
                                    tangibleInfo.epithelial_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.CLUE_CELL:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.cluecell = ToTangibleStrings(xconfig.sl.SL1000_CellType.CLUE_CELL, iGrade);
                                    tangibleInfo.cluecell_grade = (ushort)iGrade;
                                    tangibleInfo.cluecell_average = strAverage;
                                    tangibleInfo.cluecell_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.cluecell = "";
                                    tangibleInfo.cluecell_grade = 0;
                                    tangibleInfo.cluecell_average = "0.0";
                                    tangibleInfo.cluecell_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.TRICHONMAS:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.trichomonas = ToTangibleStrings(xconfig.sl.SL1000_CellType.TRICHONMAS, iGrade);
                                    tangibleInfo.trichomonas_grade = (ushort)iGrade;
                                    tangibleInfo.trichomonas_average = strAverage;
                                    tangibleInfo.trichomonas_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.trichomonas = "";
                                    tangibleInfo.trichomonas_grade = 0;
                                    tangibleInfo.trichomonas_average = "0.0";
                                    tangibleInfo.trichomonas_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.SPORE:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.spore = ToTangibleStrings(xconfig.sl.SL1000_CellType.SPORE, iGrade);
                                    tangibleInfo.spore_grade =(ushort)iGrade;
                                    tangibleInfo.spore_average = strAverage;
                                    tangibleInfo.spore_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.spore = "";
                                    tangibleInfo.spore_grade = 0;
                                    tangibleInfo.spore_average = "0.0";
                                    tangibleInfo.spore_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.SPORES:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.spores = ToTangibleStrings(xconfig.sl.SL1000_CellType.SPORES, iGrade);
                                    tangibleInfo.spores_grade = (ushort)iGrade;
                                    tangibleInfo.spores_average = strAverage;
                                    tangibleInfo.spores_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.spores = "";
                                    tangibleInfo.spores_grade = 0;
                                    tangibleInfo.spores_average = "0.0";
                                    tangibleInfo.spores_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.HYPHA:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.hyphae = ToTangibleStrings(xconfig.sl.SL1000_CellType.HYPHA, iGrade);
                                    tangibleInfo.hyphae_grade = (ushort)iGrade;
                                    tangibleInfo.hyphae_average = strAverage;
                                    tangibleInfo.hyphae_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.hyphae = "";
                                    tangibleInfo.hyphae_grade = 0;
                                    tangibleInfo.hyphae_average = "0.0";
                                    tangibleInfo.hyphae_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.LACTOBAC:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.lactobacillus = ToTangibleStrings(xconfig.sl.SL1000_CellType.LACTOBAC, iGrade);
                                    tangibleInfo.lactobacillus_grade = (ushort)iGrade;
                                    tangibleInfo.lactobacillus_average = strAverage;
                                    tangibleInfo.lactobacillus_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.lactobacillus = "";
                                    tangibleInfo.lactobacillus_grade = 0;
                                    tangibleInfo.lactobacillus_average = "0.0";
                                    tangibleInfo.lactobacillus_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.BREVIBAC:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.brevibacterium = ToTangibleStrings(xconfig.sl.SL1000_CellType.BREVIBAC, iGrade);
                                    tangibleInfo.brevibacterium_grade =(ushort)iGrade;
                                    tangibleInfo.brevibacterium_average = strAverage;
                                    tangibleInfo.brevibacterium_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.brevibacterium = "";
                                    tangibleInfo.brevibacterium_grade = 0;
                                    tangibleInfo.brevibacterium_average = "0.0";
                                    tangibleInfo.brevibacterium_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.CILIATES:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.ciliates = ToTangibleStrings(xconfig.sl.SL1000_CellType.CILIATES, iGrade);
                                    tangibleInfo.ciliates_grade = (ushort)iGrade;
                                    tangibleInfo.ciliates_average = strAverage;
                                    tangibleInfo.ciliates_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.ciliates = "";
                                    tangibleInfo.ciliates_grade = 0;
                                    tangibleInfo.ciliates_average = "0.0";
                                    tangibleInfo.ciliates_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.COCCUS:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.coccus = ToTangibleStrings(xconfig.sl.SL1000_CellType.COCCUS, iGrade);
                                    tangibleInfo.coccus_grade = (ushort)iGrade;
                                    tangibleInfo.coccus_average = strAverage;
                                    tangibleInfo.coccus_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.coccus = "";
                                    tangibleInfo.coccus_grade = 0;
                                    tangibleInfo.coccus_average = "0.0";
                                    tangibleInfo.coccus_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.STAPHYLOCOCCUS:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.staphylococcus = ToTangibleStrings(xconfig.sl.SL1000_CellType.STAPHYLOCOCCUS, iGrade);
                                    tangibleInfo.staphylococcus_grade = (ushort)iGrade;
                                    tangibleInfo.staphylococcus_average = strAverage;
                                    tangibleInfo.staphylococcus_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.staphylococcus = "";
                                    tangibleInfo.staphylococcus_grade = 0;
                                    tangibleInfo.staphylococcus_average = "0.0";
                                    tangibleInfo.staphylococcus_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.SHORT_BACILLUS:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.shortbacillus = ToTangibleStrings(xconfig.sl.SL1000_CellType.SHORT_BACILLUS, iGrade);
                                    tangibleInfo.shortbacillus_grade = (ushort)iGrade;
                                    tangibleInfo.shortbacillus_average = strAverage;
                                    tangibleInfo.shortbacillus_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.shortbacillus = "";
                                    tangibleInfo.shortbacillus_grade = 0;
                                    tangibleInfo.shortbacillus_average = "0.0";
                                    tangibleInfo.shortbacillus_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.GARDNERELLA:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.gardnerella = ToTangibleStrings(xconfig.sl.SL1000_CellType.GARDNERELLA, iGrade);
                                    tangibleInfo.gardnerella_grade = (ushort)iGrade;
                                    tangibleInfo.gardnerella_average = strAverage;
                                    tangibleInfo.gardnerella_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.gardnerella = "";
                                    tangibleInfo.gardnerella_grade =0;
                                    tangibleInfo.gardnerella_average = "0.0";
                                    tangibleInfo.gardnerella_total  = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.STREPTOCOCCUS:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.streptococcus = ToTangibleStrings(xconfig.sl.SL1000_CellType.STREPTOCOCCUS, iGrade);
                                    tangibleInfo.streptococcus_grade = (ushort)iGrade;
                                    tangibleInfo.streptococcus_average = strAverage;
                                    tangibleInfo.streptococcus_total = iStatistical;
                                }
                                else
                                {
                                    tangibleInfo.streptococcus = "";
                                    tangibleInfo.streptococcus_grade = 0;
                                    tangibleInfo.streptococcus_average = "0.0";
                                    tangibleInfo.streptococcus_total = 0;
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.DIPLOCOCCUS:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.diplococcus = ToTangibleStrings(xconfig.sl.SL1000_CellType.DIPLOCOCCUS, iGrade);
                                    tangibleInfo.diplococcus_grade = (ushort)iGrade;
                                    tangibleInfo.diplococcus_total = iStatistical;
                                    tangibleInfo.diplococcus_average = strAverage;
                                }
                                else
                                {
                                    tangibleInfo.diplococcus = "";
                                    tangibleInfo.diplococcus_grade = 0;
                                    tangibleInfo.diplococcus_total = 0;
                                    tangibleInfo.diplococcus_average = "0.0";
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.MOBILUNCUS:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.mobiluncus = ToTangibleStrings(xconfig.sl.SL1000_CellType.MOBILUNCUS, iGrade);
                                    tangibleInfo.mobiluncus_grade = (ushort)iGrade;
                                    tangibleInfo.mobiluncus_total = iStatistical;
                                    tangibleInfo.mobiluncus_average = strAverage;
                                }
                                else
                                {
                                    tangibleInfo.mobiluncus = "";
                                    tangibleInfo.mobiluncus_grade = 0;
                                    tangibleInfo.mobiluncus_total = 0;
                                    tangibleInfo.mobiluncus_average = "0.0";
                                }
                                break;
                            //添加精子
                            case xconfig.sl.SL1000_CellType.SPERM:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.sperm = ToTangibleStrings(xconfig.sl.SL1000_CellType.SPERM, iGrade);
                                    tangibleInfo.sperm_grade = (ushort)iGrade;
                                    tangibleInfo.sperm_total = iStatistical;
                                    tangibleInfo.sperm_average = strAverage;
                                }
                                else
                                {
                                    tangibleInfo.sperm = "";
                                    tangibleInfo.sperm_grade = 0;
                                    tangibleInfo.sperm_total = 0;
                                    tangibleInfo.sperm_average = "0.0";
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.UNCONFIRM:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.unconfirm = ToTangibleStrings(xconfig.sl.SL1000_CellType.UNCONFIRM, iGrade);
                                    tangibleInfo.unconfirm_grade = (ushort)iGrade;
                                    tangibleInfo.unconfirm_total = iStatistical;
                                    tangibleInfo.unconfirm_average = strAverage;
                                }
                                else
                                {
                                    // These two types store five separators on a negative grade,
                                    // so their fields can still be read by index after GetTangible
                                    // splits them, unlike the single empty entry of the other
                                    // types.
                                    tangibleInfo.unconfirm = "|||||";
                                    tangibleInfo.unconfirm_grade = 0;
                                    tangibleInfo.unconfirm_total = 0;
                                    tangibleInfo.unconfirm_average = "0.0";
                                }
                                break;
                            case xconfig.sl.SL1000_CellType.IMPURITY:
                                if (iGrade >= 0)
                                {
                                    tangibleInfo.impurity = ToTangibleStrings(xconfig.sl.SL1000_CellType.IMPURITY, iGrade);
                                    tangibleInfo.impurity_grade = (ushort)iGrade;
                                    tangibleInfo.impurity_total = iStatistical;
                                    tangibleInfo.impurity_average = strAverage;
                                }
                                else
                                {
                                    tangibleInfo.impurity = "|||||";
                                    tangibleInfo.impurity_grade = 0;
                                    tangibleInfo.impurity_average = "0.0";
                                    tangibleInfo.impurity_total = 0;
                                }
                                break;
                            default:
                                // Unhandled cell types leave no trace in the row.
                                break;
                        }
                    }

                    // A failed or throwing insert is logged. The caller receives the non-positive
                    // result, or 0 after an exception, and links nothing.
                    try
                    {
                        // The new key is what DataSave appends to tangibledbkeyids when it is
                        // positive.
                        iRet = tangibleOp.Insert(tangibleInfo);
                        if (iRet <= 0)
                        {
                            xlog.log4.LogError("插入有形信息数据库时失败." + tangibleOp.GetLastErr(), null);
                        }
                    }
                    catch (Exception e)
                    {
                        xlog.log4.LogError("更新/插入有形成分信息数据库时捕捉到异常." + tangibleOp.GetLastErr() + e.Message, null);
                    }
                }
            }
            // 0 when no row was written, otherwise the insert's result.
            return iRet;
        }

        /// <summary>
        /// 精质控干化学健值数据
        /// </summary>
        private static int DataSave_QcBv(xjson.sl1000.Result result)
        {
            // Writes the QC value and control state of each recognised item into one QC row, and
            // returns Insert's result or 0 when there are no items. Unlike DataSave_BV, there is
            // no dictionary lookup, no image path, no try and no log entry, so an insert exception
            // reaches DataSave's caller.
            int iRet = 0;
            if (result.dryChemicalResult.dryChemicalData != null && result.dryChemicalResult.dryChemicalData.Count > 0)
            {
                Sldbtabs.QcbvinfoOP bvOP = new Sldbtabs.QcbvinfoOP();
                Sldbtabs.Qcbvinfo bvInfo = new Sldbtabs.Qcbvinfo();
                // Names are matched as in DataSave_BV: trimmed, lower-cased, unknown names
                // skipped, and a repeated name overwriting the earlier one.
                foreach (var item in result.dryChemicalResult.dryChemicalData)
                {
                    if (item.itemName.Trim().ToLower() == "ph")
                    {
                        // result_sys is stored as the item's QC value, and control goes to the
                        // matching state column.
                        bvInfo.ph = item.result_sys;
                        bvInfo.phstate = item.control;
                    }
                    else if (item.itemName.Trim().ToLower() == "le")
                    {
                        bvInfo.le = item.result_sys;
                        bvInfo.lestate = item.control;
                    }
                    else if (item.itemName.Trim().ToLower() == "h2o2")
                    {
                        bvInfo.h2o2 = item.result_sys;
                        bvInfo.h2o2state = item.control;
                    }
                    else if (item.itemName.Trim().ToLower() == "sna")
                    {
                        bvInfo.sna = item.result_sys;
                        bvInfo.snastate = item.control;
                    }
                    else if (item.itemName.Trim().ToLower() == "gus")
                    {
                        bvInfo.gus = item.result_sys;
                        bvInfo.gusstate = item.control;
                    }
                    else if (item.itemName.Trim().ToLower() == "nag")
                    {
                        bvInfo.nag = item.result_sys;
                        bvInfo.nagstate = item.control;
                    }
                    else if (item.itemName.Trim().ToLower() == "pip")
                    {
                        bvInfo.pip = item.result_sys;
                        bvInfo.pipstate = item.control;
                    }
                    else if (item.itemName.Trim().ToLower() == "gadp")
                    {
                        bvInfo.gadp = item.result_sys;
                        bvInfo.gadpstate = item.control;
                    }
                    else if (item.itemName.Trim().ToLower() == "ox")
                    {
                        bvInfo.ox = item.result_sys;
                        bvInfo.oxstate = item.control;
                    }
                    else if (item.itemName.Trim().ToLower() == "la")
                    {
                        bvInfo.la = item.result_sys;
                        bvInfo.lastate = item.control;
                    }
                }
                // Called only when at least one item was present, even if none of the names
                // matched, in which case the row holds only the record's initial values.
                iRet = bvOP.Insert(bvInfo);
            }
            return iRet;
        }

        /// <summary>
        /// 精质控有形成分数据
        /// </summary>
        private static int DataSave_QcTangible(xjson.sl1000.Result result)
        {
            // Only the LEUK cell type is recorded: its count, turned into text, and its control
            // state. Other cell types in the list are ignored.
            int iRet = 0;
            if (result.lisTangibleValueResult != null && result.lisTangibleValueResult.Count > 0)
            {
                Sldbtabs.QctangibleinfoOP qcTangibleOp = new Sldbtabs.QctangibleinfoOP();
                Sldbtabs.Qctangibleinfo qcTangibleInfo = new Sldbtabs.Qctangibleinfo();
                foreach (var item in result.lisTangibleValueResult)
                {
                    // If LEUK appears more than once, the last occurrence wins.
                    if (item.cellType == xconfig.sl.SL1000_CellType.LEUK)
                    {
                        qcTangibleInfo.leukocyte = item.statistical.ToString();
                        qcTangibleInfo.leukocytestate = item.control;
                    }
                }
                // Inserted whenever the list is non-empty, even with no LEUK entry, leaving the
                // leukocyte columns at the record's initial values.
                iRet = qcTangibleOp.Insert(qcTangibleInfo);
            }
            return iRet;
        }

        /// <summary>
        /// 插入样本信息
        /// </summary>
        public static int InsertSample(DataComm.SampleInfo samInfo)
        {
            // Inserts a sample row from a DataComm.SampleInfo. It stamps the current time as
            // sampletime, starts the BV and formed-element key lists empty, and takes the rule and
            // diagnosis lists from the caller. Unlike DataSave_sample, it does not search for an
            // existing row by key or uuid first.
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            // A null lot is stored as an empty string. The other caller strings go in as given.
            Sldbtabs.Sampleinfo sampleInfo = new Sldbtabs.Sampleinfo()
            {
                sampleuuid = samInfo.strSampleUuid,
                sampleid = samInfo.strSampleId,
                barcode = samInfo.strBarcode,
                tubeno = (short)samInfo.iTubeNum,
                tuberackno = (short)samInfo.iTubeRackNum,
                sampletime = DateTime.Now,
                devid = samInfo.strDevUuid,
                state = samInfo.iState,
                patientinfoid = 0,
                auditdoc = "",
                detectdoc = "",
                senddepart = "",
                senddoc = "",
                sendtype = 0,
                applydoc = "",
                isaudit = 0,
                remark = "",
                testtype = (short)samInfo.iTestType,
                errcode = 0,
                errdesc = "",
                bvdbkeyids = "",
                tangibledbkeyids = "",
                diagnosisdbkeyids = samInfo.strDiagnosisdbkeyids,
                isprint = 0,
                istrans = 0,
                ruledbkeyids = samInfo.strRuledbkeyids,
                //体现判断权限，显示"*"标记
                reteststate = samInfo.iReTestState,
                lot = samInfo.strLot == null ? "" : samInfo.strLot,
                qcleveltype = (short)samInfo.iQcLevelType
            };

            // Returns the new key, or the non-positive result of a failed insert.
            int iRet = sampleOp.Insert(sampleInfo);
            // The log names the sample ID but not the operation's last error.
            if (iRet <= 0)
            {
                xlog.log4.LogError("样本(" + samInfo.strSampleId + ")插入数据库失败.", null);
            }

            return iRet;
        }

        /// <summary>
        ///删除样本信息以及相关信息
        /// </summary>
        public static bool DeleteSample(int sampleDBKeyID)
        {
            // Deletes only the sample row. The rule, result, diagnosis and patient rows it links
            // to are not removed here.
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            // Delete reports success as 0; anything else is logged and the method returns false.
            if (sampleOp.Delete(sampleDBKeyID) != 0)
            {
                xlog.log4.LogError("样本删除失败：" + sampleDBKeyID + " . " + sampleOp.GetLastErr(), null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces, rather than appends to, the four key lists and sets the state from the
        /// caller's structure. The key must refer to an existing row, since the fetched record is
        /// used directly, and the Update result is discarded.
        /// </summary>
        public static void UpdateSample(int sampleDBKeyID, DataComm.SampleInfo info)
        {
            //更新新样本
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            Sldbtabs.Sampleinfo tempinfo = sampleOp.ByIdentification(sampleDBKeyID);
            // Each list takes the caller's whole string, so the caller must include the existing
            // keys it wants to keep, in the "|key" form DataSave parses.
            tempinfo.ruledbkeyids = info.strRuledbkeyids;
            tempinfo.bvdbkeyids = info.strBVdbkeyids;
            tempinfo.diagnosisdbkeyids = info.strDiagnosisdbkeyids;
            tempinfo.tangibledbkeyids = info.strTangibledbkeyids;
            tempinfo.state = info.iState;
            sampleOp.Update(sampleDBKeyID, tempinfo);
        }

        /// <summary>
        /// 更新新样本病人Id
        /// </summary>
        public static void UpdateSample_PatientInfoId(int sampleDBKeyID, int pid)
        {
            //更新新样本病人Id
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            // Sets the patient link on an existing row. A missing row makes the call do nothing,
            // and the Update result is discarded.
            Sldbtabs.Sampleinfo tempinfo = sampleOp.ByIdentification(sampleDBKeyID);
            if (tempinfo != null)
            {
                tempinfo.patientinfoid = pid;
                sampleOp.Update(sampleDBKeyID, tempinfo);
            }
        }
        /// <summary>
        /// 更新新样本规则id
        /// </summary>
        public static void UpdateSample_ruledbkeyids(int sampleDBKeyID, int id)
        {
            //更新新样本规则id
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            // Appends rather than replaces, in the same "|key" form as DataSave, so "|5" plus 9
            // gives "|5|9". Unlike the Contains check in DataSave, a key already in the list is
            // appended again.
            Sldbtabs.Sampleinfo tempinfo = sampleOp.ByIdentification(sampleDBKeyID);
            if (tempinfo != null)
            {
                // DataSave reads the last entry as the rule to reuse, so the key appended here
                // becomes that rule on the next save of this sample.
                tempinfo.ruledbkeyids = tempinfo.ruledbkeyids + "|" + id;
                sampleOp.Update(sampleDBKeyID, tempinfo);
            }
        }
        /// <summary>
        /// 更新新样本bv健值id
        /// </summary>
        public static void UpdateSample_bvdbkeyids(int sampleDBKeyID, int id)
        {
            //更新新样本bv健值id
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            // Same append as for rule keys, applied to bvdbkeyids, with no duplicate check and the
            // Update result discarded.
            Sldbtabs.Sampleinfo tempinfo = sampleOp.ByIdentification(sampleDBKeyID);
            if (tempinfo != null)
            {
                tempinfo.bvdbkeyids = tempinfo.bvdbkeyids + "|" + id;
                sampleOp.Update(sampleDBKeyID, tempinfo);
            }
        }
        /// <summary>
        /// 更新新样本联合诊断Id
        /// </summary>
        public static void UpdateSample_diagnosisdbkeyids(int sampleDBKeyID, int id)
        {
            //更新新样本联合诊断Id
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            // Appends a diagnosis key. DataSave_sample starts this list empty and does not copy it
            // from the stored row, so a later save of the same sample writes its record without
            // keys added here.
            Sldbtabs.Sampleinfo tempinfo = sampleOp.ByIdentification(sampleDBKeyID);
            if (tempinfo != null)
            {
                tempinfo.diagnosisdbkeyids = tempinfo.diagnosisdbkeyids + "|" + id;
                sampleOp.Update(sampleDBKeyID, tempinfo);
            }
        }
        /// <summary>
        /// 更新新样本有形成分id
        /// </summary>
        public static void UpdateSample_tangibledbkeyids(int sampleDBKeyID, int id)
        {
            //更新新样本有形成分id
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            // Same append, applied to tangibledbkeyids.
            Sldbtabs.Sampleinfo tempinfo = sampleOp.ByIdentification(sampleDBKeyID);
            if (tempinfo != null)
            {
                tempinfo.tangibledbkeyids = tempinfo.tangibledbkeyids + "|" + id;
                sampleOp.Update(sampleDBKeyID, tempinfo);
            }
        }

        /// <summary>
        /// 更新样本已审核
        /// </summary>
        public static bool UpdateSample_AuditState(int keyID, bool isAudit)
        {
            // Sets the audit flag and derives the state from it. Returns false, with a log entry,
            // when the row is missing or the update does not return 0.
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            Sldbtabs.Sampleinfo tempinfo = sampleOp.ByIdentification(keyID);
            if (tempinfo != null)
            {
                tempinfo.isaudit = (short)(isAudit ? 1 : 0);
                // The state is derived from the flag, not from the current state. A row at state 1
                // goes to 3 on audit and back to 0, not 1, when the audit is cleared.
                tempinfo.state = (short)(tempinfo.isaudit == 1 ? 3 : 0);
                int iRet = sampleOp.Update(keyID, tempinfo);
                if (iRet != 0)
                {
                    xlog.log4.LogError("更新样本的审核状态失败." + sampleOp.GetLastErr(), null);
                    return false;
                }
                return true;
            }
            else
            {
                xlog.log4.LogError("无效样本信息，审核失败." + sampleOp.GetLastErr(), null);
                return false;
            }
        }

        /// <summary>
        /// 更新样本已打印
        /// </summary>
        public static int UpdateSample_PrintState(int keyID, bool isPrint)
        {
            // Changes only isprint and returns Update's result as is, with 0 meaning success as
            // elsewhere in this class. The key must refer to an existing row, since the record is
            // used without a null test.
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            Sldbtabs.Sampleinfo tempinfo = sampleOp.ByIdentification(keyID);
            tempinfo.isprint = (short)(isPrint ? 1 : 0);
            int iRet = sampleOp.Update(keyID, tempinfo);
            return iRet;
        }

        /// <summary>
        /// 更新样本已传送
        /// </summary>
        public static int UpdateSample_TransState(int keyID, bool isTrans)
        {
            // Changes only istrans, under the same rules as the print flag.
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            Sldbtabs.Sampleinfo tempinfo = sampleOp.ByIdentification(keyID);
            tempinfo.istrans = (short)(isTrans ? 1 : 0);
            int iRet = sampleOp.Update(keyID, tempinfo);
            return iRet;
        }

        /// <summary>
        /// 更新样本状态
        /// </summary>
        public static int UpdateSample_State(int keyID, short iState)
        {
            // Writes the caller's state unchanged. The audit flag is not touched, so audit and
            // state can differ after this call.
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            Sldbtabs.Sampleinfo tempinfo = sampleOp.ByIdentification(keyID);
            tempinfo.state = iState;
            int iRet = sampleOp.Update(keyID, tempinfo);
            return iRet;
        }

        /// <summary>
        /// 获取样本已审核状态
        /// </summary>
        public static bool GetSampleAuditState(int keyID)
        {
            // Any nonzero isaudit counts as audited. The key must refer to an existing row, since
            // the record is read without a null test.
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            Sldbtabs.Sampleinfo tempinfo = sampleOp.ByIdentification(keyID);
            return (tempinfo.isaudit == 0 ? false : true);
        }

        /// <summary>
        /// 获取样本信息
        /// </summary>
        /// <param name="sampleDBKeyID">样本数据库ID</param>
        public static DataComm.SampleInfo GetSample(int sampleDBKeyID)
        {
            // A missing row is reported by iSampleDBKey -1 in an otherwise default structure
            // rather than by null, so callers test that field.
            DataComm.SampleInfo info = new DataComm.SampleInfo(0);
            info.iSampleDBKey = -1;
            Sldbtabs.SampleinfoOP sampleOp = new Sldbtabs.SampleinfoOP();
            Sldbtabs.Sampleinfo sampleInfo = sampleOp.ByIdentification(sampleDBKeyID);
            if (sampleInfo != null)
            {
                info = ToDataCommStruct(sampleInfo);
            }
            return info;
        }

        /// <summary>
        /// 获取样本信息
        /// </summary>
        /// <param name="startTime">检测开始时间</param>
        /// <param name="endTime">检测结束时间</param>
        public static List<DataComm.SampleInfo> GetSamples(DateTime startTime, DateTime endTime, string likeSampleID, string likeBarcode, string strAudit, string strTran = "0,1", string strTestType = "0,1,2")
        {
            // Returns null, after logging the operation's last error, when the query returns null.
            // Otherwise it returns a list with one converted entry per row, in query order.
            // strAudit, strTran and strTestType are comma lists passed to the query unchanged,
            // with "0,1" and "0,1,2" used when the last two are omitted.
            List<DataComm.SampleInfo> lstSamples = null;

            Sldbtabs.SampleinfoOP samOp = new Sldbtabs.SampleinfoOP();

            // Filtering by time, ID, barcode and flags is done by ByMultipleConditions; this
            // method only converts the rows.
            List<Sldbtabs.Sampleinfo> sampleList = samOp.ByMultipleConditions(startTime, endTime, likeSampleID, likeBarcode, strAudit, strTran, strTestType);
            if (sampleList != null)
            {
                lstSamples = new List<DataComm.SampleInfo>();
                for (int i = 0; i < sampleList.Count; i++)
                {
                    lstSamples.Add(ToDataCommStruct(sampleList[i]));
                }
            }
            else
            {
                xlog.log4.LogError(samOp.GetLastErr(), null);
            }
            return lstSamples;
        }


        public static List<DataComm.SampleInfo> GetSamples(DateTime startTime, DateTime endTime, string strRetestState)
        {
            // Same conversion, filtered by time range and retest state. A null query result
            // returns null, but without a log entry here.
            List<DataComm.SampleInfo> lstSamples = null;

            Sldbtabs.SampleinfoOP samOp = new Sldbtabs.SampleinfoOP();

            List<Sldbtabs.Sampleinfo> sampleList = samOp.ByMultipleConditions(startTime, endTime, strRetestState);
            if (sampleList != null)
            {
                lstSamples = new List<DataComm.SampleInfo>();
                for (int i = 0; i < sampleList.Count; i++)
                {
                    lstSamples.Add(ToDataCommStruct(sampleList[i]));
                }
            }
            return lstSamples;
        }

        private static DataComm.SampleInfo ToDataCommStruct(Sldbtabs.Sampleinfo sam)
        {
            // Copies one row into the DataComm structure field by field. Flag shorts become bools
            // with nonzero as true, and the key lists keep their raw '|' text for the caller to
            // split. auditdoc, senddepart, senddoc, sendtype and remark are not copied.
            DataComm.SampleInfo info = new DataComm.SampleInfo(0);
            // Set from the row id, so GetSample's -1 default is replaced only when a row was
            // found.
            info.iSampleDBKey = sam.id;

            info.strDevUuid = sam.devid;
            info.strSampleUuid = sam.sampleuuid;
            info.strSampleId = sam.sampleid;
            info.iTubeNum = sam.tubeno;
            info.iTubeRackNum = sam.tuberackno;
            info.strBarcode = sam.barcode;
            info.strApplyDoctor = sam.applydoc;
            info.strDetectionDoctor = sam.detectdoc;
            info.dtDetectionDate = sam.sampletime;
            info.bAudit = (sam.isaudit == 0 ? false : true);
            info.bPrint = (sam.isprint == 0 ? false : true);
            info.bTrans = (sam.istrans == 0 ? false : true);
            info.iTestType = sam.testtype;
            info.iErrCode = sam.errcode;
            info.strErrDesc = sam.errdesc;
            info.iPatientDBKey = sam.patientinfoid;
            // Key lists are copied as stored, leading '|' included, so a caller that splits them
            // gets an empty first entry.
            info.strBVdbkeyids = sam.bvdbkeyids;
            info.strTangibledbkeyids = sam.tangibledbkeyids;
            info.strRuledbkeyids = sam.ruledbkeyids;
            info.strDiagnosisdbkeyids = sam.diagnosisdbkeyids;
            info.strDevUuid = sam.devid;
            info.strLot = sam.lot;
            info.iReTestState = sam.reteststate;
            info.iQcLevelType = sam.qcleveltype;
            info.iState = sam.state;
            return info;
        }

        /// <summary>
        /// 获取质控样本
        /// </summary>
        public static List<DataComm.SampleInfo> GetQcSamples(string devId, DateTime startTime, DateTime endTime, string testType, string lot)
        {
            // Returns null when the query returns null; otherwise one converted entry per row.
            List<DataComm.SampleInfo> lstSamples = null;
            Sldbtabs.SampleinfoOP samOp = new Sldbtabs.SampleinfoOP();
            List<Sldbtabs.Sampleinfo> sampleList = samOp.ByQcConditions(devId, startTime, endTime, testType, lot);
            if (sampleList != null)
            {
                lstSamples = new List<DataComm.SampleInfo>();
                for (int i = 0; i < sampleList.Count; i++)
                {
                    lstSamples.Add(ToDataCommStruct(sampleList[i]));
                }
            }
            return lstSamples;
        }
        /// <summary>
        /// 获取质控样本
        /// </summary>
        public static List<DataComm.SampleInfo> GetQcSamples(DateTime startTime, DateTime endTime, int testType, string lot)
        {
            // Same conversion for the overload without a device filter, with the test type passed
            // as a number.
            List<DataComm.SampleInfo> lstSamples = null;

            Sldbtabs.SampleinfoOP samOp = new Sldbtabs.SampleinfoOP();

            List<Sldbtabs.Sampleinfo> sampleList = samOp.ByQcConditions(startTime, endTime, testType, lot);
            if (sampleList != null)
            {
                lstSamples = new List<DataComm.SampleInfo>();
                for (int i = 0; i < sampleList.Count; i++)
                {
                    lstSamples.Add(ToDataCommStruct(sampleList[i]));
                }
            }
            return lstSamples;
        }
        /// <summary>
        /// 获取所有质控样品
        /// </summary>
        public static List<DataComm.SampleInfo> GetQcSamples(string lot)
        {
            // All rows for one lot, converted the same way; null when the query returns null.
            List<DataComm.SampleInfo> lstSamples = null;

            Sldbtabs.SampleinfoOP samOp = new Sldbtabs.SampleinfoOP();

            List<Sldbtabs.Sampleinfo> sampleList = samOp.ByLot(lot);
            if (sampleList != null)
            {
                lstSamples = new List<DataComm.SampleInfo>();
                for (int i = 0; i < sampleList.Count; i++)
                {
                    lstSamples.Add(ToDataCommStruct(sampleList[i]));
                }
            }
            return lstSamples;
        }

        /// <summary>
        /// 检测规则
        /// </summary>
        public static int InsertRule(DataSL.TestRuleInfo info)
        {
            // Inserts a new rule row from the caller's values. It does not apply the stored-flag
            // override that DataSave_rule uses, and it returns Insert's result, logging 0 or less.
            Sldbtabs.RuleInfoOP ruleOp = new Sldbtabs.RuleInfoOP();
            Sldbtabs.RuleInfo ruleInfo = new Sldbtabs.RuleInfo()
            {
                reteststate = info.iReDetectionFlag,           //复检标志
                rule_bvcard = info.iBvCard,      //复检判断-BV卡条
                rule_cedaroil = info.iCedarOil,         //复检判断-香柏油
                rule_cleanoutfluid = info.iCleanoutFluid,      //复检判断-清洗液
                rule_diluent = info.iDiluent,           //复检判断-稀释液
                rule_glassslide = info.iGlassSlide,       //复检判断-玻片
                rule_stainingfluida = info.iStainingFluidA,//复检判断-染色液A
                rule_stainingfluidb = info.iStainingFluidB,   //复检判断-染色液B
            };
            int iRet = ruleOp.Insert(ruleInfo);
            if (iRet <= 0)
            {
                xlog.log4.LogError("规则插入数据库失败." + ruleOp.GetLastErr(), null);
            }
            return iRet;
        }

        /// <summary>
        /// 复检规则更新数据库
        /// </summary>
        public static void UpdateReteststate(int ruleDBKeyID, int iReteststate)
        {
            // Changes only the retest flag of an existing rule row; the key must refer to one,
            // since the record is used without a null test. A failed update is logged and the
            // caller is not told.
            Sldbtabs.RuleInfoOP ruleOp = new Sldbtabs.RuleInfoOP();
            var oldreinfo = ruleOp.ByIdentification(ruleDBKeyID);
            // Narrowing to short before widening back keeps only the low 16 bits, so 70000 is
            // stored as 4464.
            oldreinfo.reteststate = (int)(short)iReteststate;
            int iRet = ruleOp.Update(ruleDBKeyID, oldreinfo);
            if (iRet != 0)
                xlog.log4.LogError("规则更新数据库失败." + ruleOp.GetLastErr(), null);
        }

        /// <summary>
        /// 更新 检测规则
        /// </summary>
        public static void UpdateRule(int ruleDBKeyID, DataSL.TestRuleInfo info)
        {
            // Overwrites every rule column of an existing row, with the retest flag narrowed to 16
            // bits as in UpdateReteststate. Unlike DataSave_rule, a stored flag of 1 is not turned
            // into 2.
            Sldbtabs.RuleInfoOP ruleOp = new Sldbtabs.RuleInfoOP();
            var oldreinfo = ruleOp.ByIdentification(ruleDBKeyID);
            oldreinfo.reteststate = (int)(short)info.iReDetectionFlag;
            oldreinfo.rule_bvcard = info.iBvCard;
            oldreinfo.rule_cedaroil = info.iCedarOil;
            oldreinfo.rule_cleanoutfluid = info.iCleanoutFluid;
            oldreinfo.rule_diluent = info.iDiluent;
            oldreinfo.rule_glassslide = info.iGlassSlide;
            oldreinfo.rule_stainingfluida = info.iStainingFluidA;
            oldreinfo.rule_stainingfluidb = info.iStainingFluidB;
            int iRet = ruleOp.Update(ruleDBKeyID, oldreinfo);
            if (iRet != 0)
                xlog.log4.LogError("规则更新数据库失败." + ruleOp.GetLastErr(), null);
        }

        /// <summary>
        /// 读取检测规则
        /// </summary>
        public static DataSL.TestRuleInfo GetRule(int ruleDBKeyID)
        {
            // iDBKeyID -1 marks a missing row; the other fields then keep the parameterless
            // structure's defaults.
            DataSL.TestRuleInfo retinfo = new DataSL.TestRuleInfo();
            retinfo.iDBKeyID = -1;
            Sldbtabs.RuleInfoOP ruleOp = new Sldbtabs.RuleInfoOP();
            Sldbtabs.RuleInfo reinfo = ruleOp.ByIdentification(ruleDBKeyID);
            if (reinfo != null)
            {
                retinfo.iDBKeyID = reinfo.id;
                retinfo.iBvCard = reinfo.rule_bvcard;
                retinfo.iGlassSlide = reinfo.rule_glassslide;
                retinfo.iCedarOil = reinfo.rule_cedaroil;
                retinfo.iCleanoutFluid = reinfo.rule_cleanoutfluid;
                retinfo.iDiluent = reinfo.rule_diluent;
                retinfo.iReDetectionFlag = reinfo.reteststate;
                retinfo.iStainingFluidA = reinfo.rule_stainingfluida;
                retinfo.iStainingFluidB = reinfo.rule_stainingfluidb;
            }
            return retinfo;
        }

        /// <summary>
        /// 批量读取规则
        /// </summary>
        public static List<DataSL.TestRuleInfo> GetRuleList(List<int> ids)
        {
            // Returns null when the query returns null. Otherwise it returns one entry per row the
            // query gives back, in that order, so a key with no row is simply absent from the
            // list.
            List<DataSL.TestRuleInfo> ruleList = null;
            Sldbtabs.RuleInfoOP ruleOp = new Sldbtabs.RuleInfoOP();
            var dbList = ruleOp.ByIdentificationList(ids);
            if (dbList != null)
            {
                ruleList = new List<DataSL.TestRuleInfo>();
                for (int i = 0; i < dbList.Count; i++)
                {
                    // Built with the (0) constructor. There is no -1 marker because every entry
                    // comes from a row that was found.
                    DataSL.TestRuleInfo reinfo = new DataSL.TestRuleInfo(0);
                    reinfo.iDBKeyID = dbList[i].id;
                    reinfo.iBvCard = dbList[i].rule_bvcard;
                    reinfo.iGlassSlide = dbList[i].rule_glassslide;
                    reinfo.iCedarOil = dbList[i].rule_cedaroil;
                    reinfo.iCleanoutFluid = dbList[i].rule_cleanoutfluid;
                    reinfo.iDiluent = dbList[i].rule_diluent;
                    reinfo.iReDetectionFlag = dbList[i].reteststate;
                    reinfo.iStainingFluidA = dbList[i].rule_stainingfluida;
                    reinfo.iStainingFluidB = dbList[i].rule_stainingfluidb;
                    ruleList.Add(reinfo);
                }
            }

            return ruleList;
        }

        /// <summary>
        /// 插入诊断
        /// </summary>
        public static int InsertDiagnosis(DataSL.DiagnosisInfo info)
        {
            // Returns the new diagnosis key, a non-positive Insert result, or 0 if building or
            // inserting the row threw; every failure is logged. The key is not linked to any
            // sample here, which UpdateSample_diagnosisdbkeyids can do.
            int iRet = 0;
            try
            {
                Sldbtabs.DiagnosisResultInfoOP diagnosisOp = new Sldbtabs.DiagnosisResultInfoOP();
                Sldbtabs.DiagnosisResultInfo diagnosisInfo = new Sldbtabs.DiagnosisResultInfo()
                {
                    advantage = info.strAdvantage,
                    av = info.strAV,
                    bv = info.strBV,
                    characters = info.strCharacter,
                    cleaness = info.strCleaness,
                    color = info.strColor,
                    density = info.strDensity,
                    diagnose = info.strDiagnose,
                    diagnosetime = info.dtDiagnoseTime,
                    infecttype = info.strInfecttype,
                };
                iRet = diagnosisOp.Insert(diagnosisInfo);
                if (iRet <= 0)
                {
                    xlog.log4.LogError("联合诊断插入数据库失败." + diagnosisOp.GetLastErr(), null);
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, not the exception object, and iRet stays 0 when the
                // throw came before Insert returned.
                xlog.log4.LogError("联合诊断插入数据库失败. " + e.Message, null);
            }
            return iRet;
        }

        /// <summary>
        /// 更新诊断
        /// </summary>
        public static void UpdateDiagnosis(int diaDBKeyID, DataSL.DiagnosisInfo info)
        {
            // Overwrites all diagnosis fields of an existing row. The key must refer to one, since
            // the fetched record is used without a null test, and the Update result is discarded.
            Sldbtabs.DiagnosisResultInfoOP diagnosisOp = new Sldbtabs.DiagnosisResultInfoOP();
            var diaInfo = diagnosisOp.ByIdentification(diaDBKeyID);

            diaInfo.advantage = info.strAdvantage;
            diaInfo.av = info.strAV;
            diaInfo.bv = info.strBV;
            diaInfo.characters = info.strCharacter;
            diaInfo.cleaness = info.strCleaness;
            diaInfo.color = info.strColor;
            diaInfo.density = info.strDensity;
            diaInfo.diagnose = info.strDiagnose;
            diaInfo.diagnosetime = info.dtDiagnoseTime;
            diaInfo.infecttype = info.strInfecttype;
            diagnosisOp.Update(diaDBKeyID, diaInfo);
        }

        /// <summary>
        /// 读取诊断
        /// </summary>
        public static DataSL.DiagnosisInfo GetDiagnosis(int diaDBKeyID)
        {
            // iKeyID -1 marks a missing row.
            DataSL.DiagnosisInfo retinfo = new DataSL.DiagnosisInfo();
            retinfo.iKeyID = -1;
            Sldbtabs.DiagnosisResultInfoOP diagnosisOp = new Sldbtabs.DiagnosisResultInfoOP();
            Sldbtabs.DiagnosisResultInfo diaInfo = diagnosisOp.ByIdentification(diaDBKeyID);
            if (diaInfo != null)
            {
                retinfo.iKeyID = diaInfo.id;
                retinfo.strAdvantage = diaInfo.advantage;
                retinfo.strAV = diaInfo.av;
                retinfo.strBV = diaInfo.bv;
                retinfo.strCharacter = diaInfo.characters;
                retinfo.strCleaness = diaInfo.cleaness;
                retinfo.strColor = diaInfo.color;
                retinfo.strDensity = diaInfo.density;
                retinfo.strDiagnose = diaInfo.diagnose;
                retinfo.dtDiagnoseTime = diaInfo.diagnosetime;
                retinfo.strInfecttype = diaInfo.infecttype;
            }
            return retinfo;
        }

        /// <summary>
        /// 读取有形成分
        /// </summary>
        public static DataSL.TangibleDetectInfo GetTangible(int iTanKey)
        {
            // Splits each stored cell string back into its six fields: index 0 is the mark "*" or
            // empty, 1 the symbol unit, 2 and 3 the two descriptions, 4 empty, and 5 the comma
            // list of reference symbols. A cell stored as empty becomes a one-element list, so
            // callers must check the count before indexing. With no row found, the structure keeps
            // its constructor's values.
            DataSL.TangibleDetectInfo info = new DataSL.TangibleDetectInfo(0);
            Sldbtabs.TangibleinfoOP tangibleOp = new Sldbtabs.TangibleinfoOP();
            Sldbtabs.Tangibleinfo tangInfo = tangibleOp.ByIdentification(iTanKey);
            if (tangInfo != null)
            {
                info.iDBKey = tangInfo.id;
                info.iState = tangInfo.state;
                info.lstBrevibacterium = tangInfo.brevibacterium.Split('|').ToList();
                info.lstCiliates = tangInfo.ciliates.Split('|').ToList();
                info.lstCluecell = tangInfo.cluecell.Split('|').ToList();
                info.lstCoccus = tangInfo.coccus.Split('|').ToList();
                info.lstDiplococcus = tangInfo.diplococcus.Split('|').ToList();
                info.lstEpithelial = tangInfo.epithelial.Split('|').ToList();
                info.lstErythrocyte = tangInfo.erythrocyte.Split('|').ToList();
                info.lstGardnerella = tangInfo.gardnerella.Split('|').ToList();
                info.lstHyphae = tangInfo.hyphae.Split('|').ToList();
                info.lstImpurity = tangInfo.impurity.Split('|').ToList();
                info.lstLactobacillus = tangInfo.lactobacillus.Split('|').ToList();
                info.lstLeukocyte = tangInfo.leukocyte.Split('|').ToList();
                info.lstShortbacillus = tangInfo.shortbacillus.Split('|').ToList();
                info.lstSpore = tangInfo.spore.Split('|').ToList();
                info.lstSpores = tangInfo.spores.Split('|').ToList();
                info.lstStaphylococcus = tangInfo.staphylococcus.Split('|').ToList();
                info.lstStreptococcus = tangInfo.streptococcus.Split('|').ToList();
                info.lstTrichomonas = tangInfo.trichomonas.Split('|').ToList();
                info.lstUnconfirm = tangInfo.unconfirm.Split('|').ToList();
                info.lstSperm = tangInfo.sperm.Split('|').ToList();
                info.lstToxicLeukocyte = tangInfo.toxicleukocyte.Split('|').ToList();
                info.lstMobiluncus = tangInfo.mobiluncus.Split('|').ToList();
                info.lstPyocyte = tangInfo.pyocyte.Split('|').ToList();

                // The image path is returned as stored, with its doubled backslashes.
                info.strTangibleimgpath = tangInfo.tangibleimgpath;

                // Grades, counts and averages are copied raw alongside the split strings, so an
                // editor can change either, and UpdateTangible writes both back.
                info.iErythrocyte_grade = tangInfo.erythrocyte_grade;
                info.strErythrocyte_average = tangInfo.erythrocyte_average;
                info.iErythrocyte_total = tangInfo.erythrocyte_total;

                info.iToxicLeukocyte_grade = tangInfo.toxicleukocyte_grade;
                info.strToxicLeukocyte_average = tangInfo.toxicleukocyte_average;
                info.iToxicLeukocyte_total = tangInfo.toxicleukocyte_total;
                info.iLeukocyte_grade = tangInfo.leukocyte_grade;
                info.strLeukocyte_average = tangInfo.leukocyte_average;
                info.iLeukocyte_total = tangInfo.leukocyte_total;
                info.strEpithelial_average = tangInfo.epithelial_average;
                info.iEpithelial_total = tangInfo.epithelial_total;
                info.iEpithelial_grade = tangInfo.epithelial_grade;
                info.strCluecell_average = tangInfo.cluecell_average;
                info.iCluecell_total = tangInfo.cluecell_total;
                info.iCluecell_grade = tangInfo.cluecell_grade;
                info.iTrichomonas_grade = tangInfo.trichomonas_grade;
                info.strTrichomonas_average = tangInfo.trichomonas_average;
                info.iTrichomonas_total = tangInfo.trichomonas_total;
                info.iSpores_grade = tangInfo.spores_grade;
                info.strSpores_average = tangInfo.spores_average;
                info.iSpores_total = tangInfo.spores_total;
                info.iSpore_grade = tangInfo.spore_grade;
                info.strSpore_average = tangInfo.spore_average;
                info.iSpore_total = tangInfo.spore_total;
                info.iHyphae_grade = tangInfo.hyphae_grade;
                info.strHyphae_average = tangInfo.hyphae_average;
                info.iHyphae_total = tangInfo.hyphae_total;
                info.iLactobacillus_grade = tangInfo.lactobacillus_grade;
                info.strLactobacillus_average = tangInfo.lactobacillus_average;
                info.iLactobacillus_total = tangInfo.lactobacillus_total;
                info.iBrevibacterium_grade = tangInfo.brevibacterium_grade;
                info.strBrevibacterium_average = tangInfo.brevibacterium_average;
                info.iBrevibacterium_total = tangInfo.brevibacterium_total;
                info.iCiliates_grade = tangInfo.ciliates_grade;
                info.strCiliates_average = tangInfo.ciliates_average;
                info.iCiliates_total = tangInfo.ciliates_total;
                info.iCoccus_grade = tangInfo.coccus_grade;
                info.strCoccus_average = tangInfo.coccus_average;
                info.iCoccus_total = tangInfo.coccus_total;
                info.iStaphylococcus_grade = tangInfo.staphylococcus_grade;
                info.strStaphylococcus_average = tangInfo.staphylococcus_average;
                info.iStaphylococcus_total = tangInfo.staphylococcus_total;
                info.strShortbacillus_average = tangInfo.shortbacillus_average;
                info.iShortbacillus_total = tangInfo.shortbacillus_total;
                info.iShortbacillus_grade = tangInfo.shortbacillus_grade;
                info.iGardnerella_grade = tangInfo.gardnerella_grade;
                info.strGardnerella_average = tangInfo.gardnerella_average;
                info.iGardnerella_total = tangInfo.gardnerella_total;
                info.iStreptococcus_grade = tangInfo.streptococcus_grade;
                info.strStreptococcus_average = tangInfo.streptococcus_average;
                info.iStreptococcus_total = tangInfo.streptococcus_total;
                info.iDiplococcus_grade = tangInfo.diplococcus_grade;
                info.strDiplococcus_average = tangInfo.diplococcus_average;
                info.iDiplococcus_total = tangInfo.diplococcus_total;
                info.iUnconfirm_grade = tangInfo.unconfirm_grade;
                info.strUnconfirm_average = tangInfo.unconfirm_average;
                info.iUnconfirm_total = tangInfo.unconfirm_total;
                info.iMobiluncus_grade = tangInfo.mobiluncus_grade;
                info.strMobiluncus_average = tangInfo.mobiluncus_average;
                info.iMobiluncus_total = tangInfo.mobiluncus_total;
                info.iSperm_grade = tangInfo.sperm_grade;
                info.strSperm_average = tangInfo.sperm_average;
                info.iSperm_total = tangInfo.sperm_total;
                info.iPyocyte_grade = tangInfo.pyocyte_grade;
                info.strPyocyte_average = tangInfo.pyocyte_average;
                info.iPyocyte_total = tangInfo.pyocyte_total;
                info.iImpurity_grade = tangInfo.impurity_grade;
                info.strImpurity_average = tangInfo.impurity_average;
                info.iImpurity_total = tangInfo.impurity_total;
                // The three remark columns are read here and written back by UpdateTangible.
                // DataSave_Tangible never sets them, so a freshly saved row holds whatever values
                // its record started with.
                info.strCellAddRemark = tangInfo.celladdremark;
                info.strCellDeleteRemark = tangInfo.celldeleteremark;
                info.strCellModifyRemark = tangInfo.cellmodifyremark;
            }
            return info;
        }

        /// <summary>
        /// 更新有形分析
        /// </summary>
        public static bool UpdateTangible(int iTanKey, DataSL.TangibleDetectInfo newInfo)
        {
            // Writes an edited formed-element structure back. Lists are joined with '|' in their
            // current order, and all grades, counts, averages, remarks and the image path are
            // replaced. Returns false when the row is missing or Update returns a negative value;
            // any other result, 0 or positive, counts as success here.
            bool ret = false;
            Sldbtabs.TangibleinfoOP tangibleOp = new Sldbtabs.TangibleinfoOP();
            Sldbtabs.Tangibleinfo tangInfo = tangibleOp.ByIdentification(iTanKey);
            if (tangInfo != null)
            {
                // The state is taken from the caller, whereas DataSave_Tangible creates every row
                // with state 0.
                tangInfo.state = newInfo.iState;
                // Lists are joined with no check on their length. A six-item list restores the
                // stored layout, while a shorter list is stored shorter and gives fewer fields on
                // the next GetTangible.
                tangInfo.brevibacterium = String.Join("|", newInfo.lstBrevibacterium.ToArray());
                tangInfo.ciliates = String.Join("|", newInfo.lstCiliates.ToArray());
                tangInfo.erythrocyte = String.Join("|", newInfo.lstErythrocyte.ToArray());
                tangInfo.leukocyte = String.Join("|", newInfo.lstLeukocyte.ToArray());
                tangInfo.epithelial = String.Join("|", newInfo.lstEpithelial.ToArray());
                tangInfo.cluecell = String.Join("|", newInfo.lstCluecell.ToArray());
                tangInfo.trichomonas = String.Join("|", newInfo.lstTrichomonas.ToArray());
                tangInfo.spore = String.Join("|", newInfo.lstSpore.ToArray());
                tangInfo.spores = String.Join("|", newInfo.lstSpores.ToArray());
                tangInfo.hyphae = String.Join("|", newInfo.lstHyphae.ToArray());
                tangInfo.lactobacillus = String.Join("|", newInfo.lstLactobacillus.ToArray());
                tangInfo.ciliates = String.Join("|", newInfo.lstCiliates.ToArray());
                tangInfo.coccus = String.Join("|", newInfo.lstCoccus.ToArray());
                tangInfo.staphylococcus = String.Join("|", newInfo.lstStaphylococcus.ToArray());
                tangInfo.shortbacillus = String.Join("|", newInfo.lstShortbacillus.ToArray());
                tangInfo.gardnerella = String.Join("|", newInfo.lstGardnerella.ToArray());
                tangInfo.streptococcus = String.Join("|", newInfo.lstStreptococcus.ToArray());
                tangInfo.diplococcus = String.Join("|", newInfo.lstDiplococcus.ToArray());
                tangInfo.unconfirm = String.Join("|", newInfo.lstUnconfirm.ToArray());
                tangInfo.impurity = String.Join("|", newInfo.lstImpurity.ToArray());
                tangInfo.mobiluncus = String.Join("|", newInfo.lstMobiluncus.ToArray());
                tangInfo.sperm = String.Join("|", newInfo.lstSperm.ToArray());
                tangInfo.toxicleukocyte = String.Join("|", newInfo.lstToxicLeukocyte.ToArray());
                tangInfo.pyocyte = String.Join("|", newInfo.lstPyocyte.ToArray());
                tangInfo.erythrocyte_average = newInfo.strErythrocyte_average;
                tangInfo.leukocyte_average = newInfo.strLeukocyte_average;
                tangInfo.epithelial_average = newInfo.strEpithelial_average;
                tangInfo.cluecell_average = newInfo.strCluecell_average;
                tangInfo.trichomonas_average = newInfo.strTrichomonas_average;
                tangInfo.spore_average = newInfo.strSpore_average;
                tangInfo.spores_average = newInfo.strSpores_average;
                tangInfo.hyphae_average = newInfo.strHyphae_average;
                tangInfo.lactobacillus_average = newInfo.strLactobacillus_average;
                tangInfo.brevibacterium_average = newInfo.strBrevibacterium_average;
                tangInfo.ciliates_average = newInfo.strCiliates_average;
                tangInfo.coccus_average = newInfo.strCoccus_average;
                tangInfo.staphylococcus_average = newInfo.strStaphylococcus_average;
                tangInfo.shortbacillus_average = newInfo.strShortbacillus_average;
                tangInfo.gardnerella_average = newInfo.strGardnerella_average;
                tangInfo.streptococcus_average = newInfo.strStreptococcus_average;
                tangInfo.diplococcus_average = newInfo.strDiplococcus_average;
                tangInfo.unconfirm_average = newInfo.strUnconfirm_average;
                tangInfo.impurity_average = newInfo.strImpurity_average;
                tangInfo.mobiluncus_average = newInfo.strMobiluncus_average;
                tangInfo.sperm_average = newInfo.strSperm_average;
                tangInfo.toxicleukocyte_average = newInfo.strToxicLeukocyte_average;
                tangInfo.pyocyte_average = newInfo.strPyocyte_average;
                tangInfo.erythrocyte_grade = newInfo.iErythrocyte_grade;
                tangInfo.leukocyte_grade = newInfo.iLeukocyte_grade;
                tangInfo.epithelial_grade = newInfo.iEpithelial_grade;
                tangInfo.cluecell_grade = newInfo.iCluecell_grade;
                tangInfo.trichomonas_grade = newInfo.iTrichomonas_grade;
                tangInfo.spore_grade = newInfo.iSpore_grade;
                tangInfo.spores_grade = newInfo.iSpores_grade;
                tangInfo.hyphae_grade = newInfo.iHyphae_grade;
                tangInfo.lactobacillus_grade = newInfo.iLactobacillus_grade;
                tangInfo.brevibacterium_grade = newInfo.iBrevibacterium_grade;
                tangInfo.ciliates_grade = newInfo.iCiliates_grade;
                tangInfo.coccus_grade = newInfo.iCoccus_grade;
                tangInfo.staphylococcus_grade = newInfo.iStaphylococcus_grade;
                tangInfo.shortbacillus_grade = newInfo.iShortbacillus_grade;
                tangInfo.gardnerella_grade = newInfo.iGardnerella_grade;
                tangInfo.streptococcus_grade = newInfo.iStreptococcus_grade;
                tangInfo.diplococcus_grade = newInfo.iDiplococcus_grade;
                tangInfo.unconfirm_grade = newInfo.iUnconfirm_grade;
                tangInfo.impurity_grade = newInfo.iImpurity_grade;
                tangInfo.mobiluncus_grade = newInfo.iMobiluncus_grade;
                tangInfo.sperm_grade = newInfo.iSperm_grade;
                tangInfo.toxicleukocyte_grade = newInfo.iToxicLeukocyte_grade;
                tangInfo.pyocyte_grade = newInfo.iPyocyte_grade;
                tangInfo.erythrocyte_total = newInfo.iErythrocyte_total;
                tangInfo.leukocyte_total = newInfo.iLeukocyte_total;
                tangInfo.epithelial_total = newInfo.iEpithelial_total;
                tangInfo.cluecell_total = newInfo.iCluecell_total;
                tangInfo.trichomonas_total = newInfo.iTrichomonas_total;
                tangInfo.spore_total = newInfo.iSpore_total;
                tangInfo.spores_total = newInfo.iSpores_total;
                tangInfo.hyphae_total = newInfo.iHyphae_total;
                tangInfo.lactobacillus_total = newInfo.iLactobacillus_total;
                tangInfo.brevibacterium_total = newInfo.iBrevibacterium_total;
                tangInfo.ciliates_total = newInfo.iCiliates_total;
                tangInfo.coccus_total = newInfo.iCoccus_total;
                tangInfo.staphylococcus_total = newInfo.iStaphylococcus_total;
                tangInfo.shortbacillus_total = newInfo.iShortbacillus_total;
                tangInfo.gardnerella_total = newInfo.iGardnerella_total;
                tangInfo.streptococcus_total = newInfo.iStreptococcus_total;
                tangInfo.diplococcus_total = newInfo.iDiplococcus_total;
                tangInfo.unconfirm_total = newInfo.iUnconfirm_total;
                tangInfo.impurity_total = newInfo.iImpurity_total;
                tangInfo.mobiluncus_total = newInfo.iMobiluncus_total;
                tangInfo.sperm_total = newInfo.iSperm_total;
                tangInfo.toxicleukocyte_total = newInfo.iToxicLeukocyte_total;
                tangInfo.pyocyte_total = newInfo.iPyocyte_total;
                tangInfo.cellmodifyremark = newInfo.strCellModifyRemark;
                tangInfo.celldeleteremark = newInfo.strCellDeleteRemark;
                tangInfo.celladdremark = newInfo.strCellAddRemark;
                // Stored exactly as given, with no backslash doubling. A path read by GetTangible
                // and passed back unchanged therefore keeps its stored form.
                tangInfo.tangibleimgpath = newInfo.strTangibleimgpath;

                int iRet = tangibleOp.Update(iTanKey, tangInfo);
                // Only a negative result is logged as an error; 0 and positive results both set
                // ret.
                if (iRet < 0)
                {
                    xlog.log4.LogError("更新 KeyID = " + iTanKey + " 的有形细胞个数时出错。" + tangibleOp.GetLastErr(), null);
                }
                else ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Reads a dry-chemistry row and splits each item string into the six fields that
        /// ToBvStrings built, where index 4 holds the conventional unit. When no row is found, the
        /// structure keeps its constructor's values, and iKeyID is not set to a -1 marker.
        /// </summary>
        public static DataSL.BvDetectInfo GetBV(int iBVKey)
        {
            DataSL.BvDetectInfo info = new DataSL.BvDetectInfo(0);
            Sldbtabs.BvdetectioninfoOP bvOp = new Sldbtabs.BvdetectioninfoOP();
            Sldbtabs.Bvdetectioninfo bvInfo = bvOp.ByIdentification(iBVKey);
            if (bvInfo != null)
            {
                info.iKeyID = bvInfo.id;
                info.iState = bvInfo.state;
                // Returned with the doubled backslashes that DataSave_BV stored.
                info.strBvimgpath = bvInfo.bvimgpath;

                // The raw grade and reflect value sit next to each split string, so callers can
                // show either.
                info.lstPHs = bvInfo.phs.Split('|').ToList();
                info.iPH_grade = bvInfo.ph_grade;
                info.strPH_reflect = bvInfo.ph_reflect;

                info.lstLEs = bvInfo.les.Split('|').ToList();
                info.iLE_grade = bvInfo.le_grade;
                info.strLE_reflect = bvInfo.le_reflect;

                info.lstH2O2s = bvInfo.h2o2s.Split('|').ToList();
                info.iH2O2_grade = bvInfo.h2o2_grade;
                info.strH2O2_reflect = bvInfo.h2o2_reflect;

                info.lstSNAs = bvInfo.snas.Split('|').ToList();
                info.iSNA_grade = bvInfo.sna_grade;
                info.strSNA_reflect = bvInfo.sna_reflect;

                info.lstNAGs = bvInfo.nags.Split('|').ToList();
                info.iNAG_grade = bvInfo.nag_grade;
                info.strNAG_reflect = bvInfo.nag_reflect;

                info.lstPIPs = bvInfo.pips.Split('|').ToList();
                info.iPIP_grade = bvInfo.pip_grade;
                info.strPIP_reflect = bvInfo.pip_reflect;

                info.lstLAs = bvInfo.las.Split('|').ToList();
                info.iLA_grade = bvInfo.la_grade;
                info.strLA_reflect = bvInfo.la_reflect;

                info.lstOXs = bvInfo.oxs.Split('|').ToList();
                info.iOX_grade = bvInfo.ox_grade;
                info.strOX_reflect = bvInfo.ox_reflect;

                info.lstGUSs = bvInfo.guss.Split('|').ToList();
                info.iGUS_grade = bvInfo.gus_grade;
                info.strGUS_reflect = bvInfo.gus_reflect;

                info.lstGADPs = bvInfo.gadps.Split('|').ToList();
                info.iGADP_grade = bvInfo.gadp_grade;
                info.strGADP_reflect = bvInfo.gadp_reflect;
            }
            return info;
        }

        public static DataSL.QcTangibleInfo GetQcTangibleInfo(int iTanKey)
        {
            // iDBKey -1 marks a missing row.
            DataSL.QcTangibleInfo result = new DataSL.QcTangibleInfo();
            result.iDBKey = -1;
            Sldbtabs.QctangibleinfoOP tamOp = new Sldbtabs.QctangibleinfoOP();
            Sldbtabs.Qctangibleinfo obj = tamOp.ByIdentification(iTanKey);
            if (obj != null)
            {
                result.iDBKey = obj.id;
                result.strLeukocyte = obj.leukocyte;
                result.iLeukocyteState = obj.leukocytestate;
            }
            return result;
        }

        public static List<DataSL.QcTangibleInfo> GetQcTangibleInfoLst(List<int> ids)
        {
            // Never returns null: a null or empty query result gives an empty list. Entries follow
            // the rows the query returns, one per row found.
            List<DataSL.QcTangibleInfo> result = new List<DataSL.QcTangibleInfo>();
            Sldbtabs.QctangibleinfoOP tamOp = new Sldbtabs.QctangibleinfoOP();
            var objs = tamOp.ByIdentifications(ids);
            if (objs != null && objs.Count > 0)
            {
                foreach (var obj in objs)
                {
                    DataSL.QcTangibleInfo info = new DataSL.QcTangibleInfo();
                    info.strLeukocyte = obj.leukocyte;
                    info.iDBKey = obj.id;
                    info.iLeukocyteState = obj.leukocytestate;
                    result.Add(info);
                }
            }
            return result;
        }

        public static DataSL.QcBVInfo GetQcBVInfo(int iQcBVKey)
        {
            // iQcBVId -1 marks a missing row. Otherwise each of the ten items gets its stored
            // value and control state, as DataSave_QcBv wrote them.
            DataSL.QcBVInfo result = new DataSL.QcBVInfo();
            result.iQcBVId = -1;
            Sldbtabs.QcbvinfoOP bvOp = new Sldbtabs.QcbvinfoOP();
            Sldbtabs.Qcbvinfo obj = bvOp.ByIdentification(iQcBVKey);
            if (obj != null)
            {
                result.iQcBVId = obj.id;
                result.strGadp = obj.gadp;
                result.iGadpState = obj.gadpstate;
                result.strGus = obj.gus;
                result.iGusState = obj.gusstate;
                result.strH2o2 = obj.h2o2;
                result.iH2o2State = obj.h2o2state;
                result.strLe = obj.le;
                result.iLeState = obj.lestate;
                result.strNag = obj.nag;
                result.iNagState = obj.nagstate;
                result.strPh = obj.ph;
                result.iPhState = obj.phstate;
                result.strPip = obj.pip;
                result.iPipState = obj.pipstate;
                result.strSna = obj.sna;
                result.iSnaState = obj.snastate;
                result.strOx = obj.ox;
                result.iOxState = obj.oxstate;
                result.strLa = obj.la;
                result.iLaState = obj.lastate;
            }
            return result;
        }

        public static List<DataSL.QcBVInfo> GetQcBvInfoLst(List<int> ids)
        {
            // As with the formed-element list, this never returns null, and missing keys simply
            // add no entry.
            List<DataSL.QcBVInfo> result = new List<DataSL.QcBVInfo>();
            Sldbtabs.QcbvinfoOP bvOp = new Sldbtabs.QcbvinfoOP();
            var objs = bvOp.ByIdentifications(ids);
            if (objs != null && objs.Count > 0)
            {
                foreach (var obj in objs)
                {
                    DataSL.QcBVInfo info = new DataSL.QcBVInfo();
                    info.iQcBVId = obj.id;
                    info.strGadp = obj.gadp;
                    info.iGadpState = obj.gadpstate;
                    info.strGus = obj.gus;
                    info.iGusState = obj.gusstate;
                    info.strH2o2 = obj.h2o2;
                    info.iH2o2State = obj.h2o2state;
                    info.strLe = obj.le;
                    info.iLeState = obj.lestate;
                    info.strNag = obj.nag;
                    info.iNagState = obj.nagstate;
                    info.strPh = obj.ph;
                    info.iPhState = obj.phstate;
                    info.strPip = obj.pip;
                    info.iPipState = obj.pipstate;
                    info.strSna = obj.sna;
                    info.iSnaState = obj.snastate;
                    info.strOx = obj.ox;
                    info.iOxState = obj.oxstate;
                    info.strLa = obj.la;
                    info.iLaState = obj.lastate;
                    result.Add(info);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取样本病人信息
        /// </summary>
        public static DataComm.PatientInfo GetPatient(int iPatientDBKey)
        {
            // iPatientDBKey -1 marks a missing patient. A sample stored with patientinfoid 0 leads
            // here when the barcode matched no patient.
            DataComm.PatientInfo info = new DataComm.PatientInfo();
            info.iPatientDBKey = -1;
            Publicdbtabs.PatientInfoOP patientOp = new Publicdbtabs.PatientInfoOP();
            Publicdbtabs.PatientInfo objInfo = patientOp.ByIdentification(iPatientDBKey);
            if (objInfo != null)
            {
                info.iPatientDBKey = objInfo.id;
                info.dtModifydate = objInfo.modifydate;
                info.iAge = objInfo.age;
                info.iBedNum = objInfo.bednum;
                info.iClinicalnum = objInfo.clinicalnum;
                info.iSex = objInfo.sex;
                info.strBarcode = objInfo.barcode;
                info.strBlood = objInfo.blood;
                info.strCategory = objInfo.category;
                info.strName = objInfo.name;
                info.strRemark = objInfo.remark;
            }
            return info;
        }

        /// <summary>
        /// 插入病人信息
        /// </summary>
        public static int InsertPatient(DataSL.PatientInfo info)
        {
            // The caller's id goes to the insert along with the other fields. The return value is
            // Insert's, and a value of 0 or less is logged without the operation's last error.
            Publicdbtabs.PatientInfoOP patientOp = new Publicdbtabs.PatientInfoOP();
            Publicdbtabs.PatientInfo objInfo = new Publicdbtabs.PatientInfo
            {
                id = info.id,
                sex = info.iSex,
                remark = info.strRemark,
                age = info.iAge,
                barcode = info.strBarcode,
                bednum = info.iBednum,
                blood = info.strBlood,
                category = info.strCategory,
                clinicalnum = info.iClinicalnum,
                modifydate = info.dtModifydate,
                name = info.strName,
                source = info.source
            };
            int iRet = patientOp.Insert(objInfo);

            if (iRet <= 0)
            {
                xlog.log4.LogError("病人信息插入数据库失败.", null);
            }
            return iRet;
        }

        /// <summary>
        /// 更新病人信息
        /// </summary>
        public static void UpdatePatient(int dBKeyID, DataSL.PatientInfo info)
        {
            // Replaces every patient column except id, source included. The key must refer to an
            // existing row, and a nonzero Update result is only logged.
            Publicdbtabs.PatientInfoOP patientOp = new Publicdbtabs.PatientInfoOP();
            Publicdbtabs.PatientInfo objInfo = patientOp.ByIdentification(dBKeyID);
            objInfo.sex = info.iSex;
            objInfo.remark = info.strRemark;
            objInfo.age = info.iAge;
            objInfo.barcode = info.strBarcode;
            objInfo.bednum = info.iBednum;
            objInfo.blood = info.strBlood;
            objInfo.category = info.strCategory;
            objInfo.clinicalnum = info.iClinicalnum;
            objInfo.modifydate = info.dtModifydate;
            objInfo.name = info.strName;
            objInfo.source = info.source;
            int iRet = patientOp.Update(dBKeyID, objInfo);

            if (iRet != 0)
            {
                xlog.log4.LogError("更新病人信息数据库失败.", null);
            }
        }

        /// <summary>
        /// 插入有形分档表
        /// </summary>
        public static int InsertDicTangibleGrade(DataSL.DicTangibleGInfo info)
        {
            // Stores the three flags as 1 or 0 shorts, which the readers below turn back into
            // bools with any nonzero value as true. The grade is narrowed to short.
            int iRet = 0;
            Sldbtabs.DicTangibleGradeInfoOP op = new Sldbtabs.DicTangibleGradeInfoOP();
            Sldbtabs.DicTangibleGradeInfo row = new Sldbtabs.DicTangibleGradeInfo
            {
                symbolunit = info.strSymbolUnit,
                grade = (short)info.iGrade,
                hp = info.strHP,
                ken = info.strKen,
                iserr = (short)(info.bIsErr ? 1 : 0),
                ispositive = (short)(info.bIsPositive ? 1 : 0),
                isrefer = (short)(info.bIsRefer ? 1 : 0),
                itemname = info.strItemName,
                itemtype = info.iItemType,
                describe_cn = info.strDescribe_cn,
                describe_en = info.strDescribe_en,
            };
            // Returns the new key, or the non-positive result that is logged.
            iRet = op.Insert(row);
            if (iRet <= 0)
            {
                xlog.log4.LogError("有形分档表插入失败。" + op.GetLastErr(), null);
            }
            return iRet;
        }

        /// <summary>
        /// 查询有形分档信息
        /// </summary>
        public static DataSL.DicTangibleGInfo GetDicTangibleGrade(int iKeyID)
        {
            // Looks up by row key. A miss gives iKeyID -1, with the other fields left as the (0)
            // constructor set them.
            Sldbtabs.DicTangibleGradeInfoOP op = new Sldbtabs.DicTangibleGradeInfoOP();
            Sldbtabs.DicTangibleGradeInfo row = op.ByIdentification(iKeyID);
            DataSL.DicTangibleGInfo tmp = new DataSL.DicTangibleGInfo(0);
            tmp.iKeyID = -1;
            if (row != null)
            {
                tmp.iKeyID = row.id;
                // Any nonzero flag reads as true, which matches the 1 written by the insert and
                // update methods.
                tmp.bIsErr = (row.iserr == 0 ? false : true);
                tmp.bIsPositive = (row.ispositive == 0 ? false : true);
                tmp.bIsRefer = (row.isrefer == 0 ? false : true);
                tmp.strHP = row.hp;
                tmp.strKen = row.ken;
                tmp.strSymbolUnit = row.symbolunit;
                tmp.iGrade = row.grade;
                tmp.strItemName = row.itemname;
                tmp.iItemType = row.itemtype;
                tmp.strDescribe_en = row.describe_en;
                tmp.strDescribe_cn = row.describe_cn;
            }
            return tmp;
        }

        /// <summary>
        /// 查询有形分档信息
        /// </summary>
        public static DataSL.DicTangibleGInfo GetDicTangibleGrade(int iItemType, int iGrad)
        {
            // Finds the single grade row of one cell type at one grade.
            Sldbtabs.DicTangibleGradeInfoOP op = new Sldbtabs.DicTangibleGradeInfoOP();
            // Lookup is by cell-type number and grade. These are the values DataSave_Tangible
            // passes through ToTangibleStrings.
            Sldbtabs.DicTangibleGradeInfo row = op.ByItemTypeGrad(iItemType, iGrad);
            // ToTangibleStrings tests the -1 default with iKeyID > 0 to choose between the
            // dictionary fields and five empty ones.
            DataSL.DicTangibleGInfo tmp = new DataSL.DicTangibleGInfo(0);
            tmp.iKeyID = -1;
            if (row != null)
            {
                tmp.iKeyID = row.id;
                tmp.bIsErr = (row.iserr == 0 ? false : true);
                tmp.bIsPositive = (row.ispositive == 0 ? false : true);
                tmp.bIsRefer = (row.isrefer == 0 ? false : true);
                tmp.strHP = row.hp;
                tmp.strKen = row.ken;
                tmp.strSymbolUnit = row.symbolunit;
                tmp.iGrade = row.grade;
                tmp.strItemName = row.itemname;
                tmp.iItemType = row.itemtype;
                tmp.strDescribe_en = row.describe_en;
                tmp.strDescribe_cn = row.describe_cn;
            }
            return tmp;
        }

        /// <summary>
        /// 查询有形分档
        /// </summary>
        public static List<DataSL.DicTangibleGInfo> GetDicTangibleGrades(int iItemType)
        {
            // Never returns null; a null query result gives an empty list. ToTangibleStrings scans
            // this list for reference grades in the order given.
            List<DataSL.DicTangibleGInfo> tmpList = new List<DataSL.DicTangibleGInfo>();
            Sldbtabs.DicTangibleGradeInfoOP op = new Sldbtabs.DicTangibleGradeInfoOP();
            List<Sldbtabs.DicTangibleGradeInfo> rows = op.ByItemType(iItemType);
            if (rows != null)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    DataSL.DicTangibleGInfo tmp = new DataSL.DicTangibleGInfo(0);
                    tmp.iKeyID = rows[i].id;
                    tmp.bIsErr = (rows[i].iserr == 0 ? false : true);
                    tmp.bIsPositive = (rows[i].ispositive == 0 ? false : true);
                    tmp.bIsRefer = (rows[i].isrefer == 0 ? false : true);
                    tmp.strHP = rows[i].hp;
                    tmp.strKen = rows[i].ken;
                    tmp.strSymbolUnit = rows[i].symbolunit;
                    tmp.iGrade = rows[i].grade;
                    tmp.strItemName = rows[i].itemname;
                    tmp.iItemType = rows[i].itemtype;
                    tmp.strDescribe_en = rows[i].describe_en;
                    tmp.strDescribe_cn = rows[i].describe_cn;
                    tmpList.Add(tmp);
                }
            }
            return tmpList;
        }

        /// <summary>
        /// 更新有形分档表
        /// </summary>
        public static bool UpdateDicTangibleGrade(int iKeyID, DataSL.DicTangibleGInfo info)
        {
            // Overwrites every column of an existing row, including itemtype and grade, the values
            // ToTangibleStrings looks up by. Changing them moves the row to another cell type or
            // grade for future saves. Strings already built into saved result rows are plain
            // copies and stay as they were.
            Sldbtabs.DicTangibleGradeInfoOP op = new Sldbtabs.DicTangibleGradeInfoOP();
            // The key must refer to an existing row, since the record is used without a null test.
            Sldbtabs.DicTangibleGradeInfo row = op.ByIdentification(iKeyID);
            row.symbolunit = info.strSymbolUnit;
            row.grade = (short)info.iGrade;
            row.hp = info.strHP;
            row.ken = info.strKen;
            row.iserr = (short)(info.bIsErr ? 1 : 0);
            row.ispositive = (short)(info.bIsPositive ? 1 : 0);
            row.isrefer = (short)(info.bIsRefer ? 1 : 0);
            row.itemname = info.strItemName;
            row.itemtype = info.iItemType;
            row.describe_cn = info.strDescribe_cn;
            row.describe_en = info.strDescribe_en;
            int iRet = op.Update(iKeyID, row);
            if (iRet != 0)
            {
                xlog.log4.LogError("有形分档表更新失败。" + op.GetLastErr(), null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes only a row that exists. Returns false when the row is missing or when Delete
        /// does not return 0, with no log entry in either case.
        /// </summary>
        public static bool DeleteDicTangibleGrade(int iKeyId)
        {
            bool ret = false;
            Sldbtabs.DicTangibleGradeInfoOP op = new Sldbtabs.DicTangibleGradeInfoOP();
            Sldbtabs.DicTangibleGradeInfo row = op.ByIdentification(iKeyId);
            if (row != null)
            {
                if (op.Delete(iKeyId) == 0)
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 插入干化学分档表
        /// </summary>
        public static int InsertDicDryGrade(DataSL.DicDryGInfo info)
        {
            // Uses the same flag encoding as the formed-element dictionary, plus reflect and
            // conventionalunit. The conventional unit becomes the fifth field that ToBvStrings
            // builds.
            int iRet = 0;
            Sldbtabs.DicDryGradeInfoOP op = new Sldbtabs.DicDryGradeInfoOP();
            Sldbtabs.DicDryGradeInfo row = new Sldbtabs.DicDryGradeInfo
            {
                symbolunit = info.strSymbolUnit,
                grade = (short)info.iGrade,
                reflect = info.strReflect,
                conventionalunit = info.strConventionalUnit,
                iserr = (short)(info.bIsErr ? 1 : 0),
                ispositive = (short)(info.bIsPositive ? 1 : 0),
                isrefer = (short)(info.bIsRefer ? 1 : 0),
                itemname = info.strItemName,
                itemtype = info.iItemType,
                describe_cn = info.strDescribe_cn,
                describe_en = info.strDescribe_en,
            };
            iRet = op.Insert(row);
            if (iRet <= 0)
            {
                xlog.log4.LogError("干化学分档表插入失败。" + op.GetLastErr(), null);
            }
            return iRet;
        }

        /// <summary>
        /// 查询干化学分档信息
        /// </summary>
        public static DataSL.DicDryGInfo GetDicDryGrade(int iKeyID)
        {
            // Looks up by row key; a miss gives iKeyID -1.
            Sldbtabs.DicDryGradeInfoOP op = new Sldbtabs.DicDryGradeInfoOP();
            Sldbtabs.DicDryGradeInfo row = op.ByIdentification(iKeyID);
            DataSL.DicDryGInfo tmp = new DataSL.DicDryGInfo(0);
            tmp.iKeyID = -1;
            if (row != null)
            {
                tmp.iKeyID = row.id;
                tmp.bIsErr = (row.iserr == 0 ? false : true);
                tmp.bIsPositive = (row.ispositive == 0 ? false : true);
                tmp.bIsRefer = (row.isrefer == 0 ? false : true);
                tmp.strReflect = row.reflect;
                tmp.strConventionalUnit = row.conventionalunit;
                tmp.strSymbolUnit = row.symbolunit;
                tmp.iGrade = row.grade;
                tmp.strItemName = row.itemname;
                tmp.iItemType = row.itemtype;
                tmp.strDescribe_en = row.describe_en;
                tmp.strDescribe_cn = row.describe_cn;
            }
            return tmp;
        }

        /// <summary>
        /// 查询干化学分档信息
        /// </summary>
        public static DataSL.DicDryGInfo GetDicDryGrade(string strItemName, int iGrad)
        {
            // ToBvStrings calls this with fixed spellings such as "pH" and "H2O2", so dictionary
            // rows must carry item names that ByItemNameGrad matches to those strings.
            Sldbtabs.DicDryGradeInfoOP op = new Sldbtabs.DicDryGradeInfoOP();
            Sldbtabs.DicDryGradeInfo row = op.ByItemNameGrad(strItemName, iGrad);
            DataSL.DicDryGInfo tmp = new DataSL.DicDryGInfo(0);
            // The -1 default is what ToBvStrings tests with iKeyID > 0 before using the other
            // fields.
            tmp.iKeyID = -1;
            if (row != null)
            {
                tmp.iKeyID = row.id;
                tmp.bIsErr = (row.iserr == 0 ? false : true);
                tmp.bIsPositive = (row.ispositive == 0 ? false : true);
                tmp.bIsRefer = (row.isrefer == 0 ? false : true);
                tmp.strReflect = row.reflect;
                tmp.strConventionalUnit = row.conventionalunit;
                tmp.strSymbolUnit = row.symbolunit;
                tmp.iGrade = row.grade;
                tmp.strItemName = row.itemname;
                tmp.iItemType = row.itemtype;
                tmp.strDescribe_en = row.describe_en;
                tmp.strDescribe_cn = row.describe_cn;
            }
            return tmp;
        }

        /// <summary>
        /// 查询干化学分档
        /// </summary>
        public static List<DataSL.DicDryGInfo> GetDicDryGrades(string strItemName)
        {
            // Never returns null; a null query result gives an empty list. This is the list
            // ToBvStrings scans for reference grades.
            List<DataSL.DicDryGInfo> tmpList = new List<DataSL.DicDryGInfo>();
            Sldbtabs.DicDryGradeInfoOP op = new Sldbtabs.DicDryGradeInfoOP();
            List<Sldbtabs.DicDryGradeInfo> rows = op.ByItemName(strItemName);
            if (rows != null)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    DataSL.DicDryGInfo tmp = new DataSL.DicDryGInfo(0);
                    tmp.iKeyID = rows[i].id;
                    tmp.bIsErr = (rows[i].iserr == 0 ? false : true);
                    tmp.bIsPositive = (rows[i].ispositive == 0 ? false : true);
                    tmp.bIsRefer = (rows[i].isrefer == 0 ? false : true);
                    tmp.strReflect = rows[i].reflect;
                    tmp.strConventionalUnit = rows[i].conventionalunit;
                    tmp.strSymbolUnit = rows[i].symbolunit;
                    tmp.iGrade = rows[i].grade;
                    tmp.strItemName = rows[i].itemname;
                    tmp.iItemType = rows[i].itemtype;
                    tmp.strDescribe_en = rows[i].describe_en;
                    tmp.strDescribe_cn = rows[i].describe_cn;
                    tmpList.Add(tmp);
                }
            }
            return tmpList;
        }

        /// <summary>
        /// 查询干化学分档
        /// </summary>
        public static List<DataSL.DicDryGInfo> GetDicDryGrades(int iItemType)
        {
            // Same conversion, selected by item type instead of name.
            List<DataSL.DicDryGInfo> tmpList = new List<DataSL.DicDryGInfo>();
            Sldbtabs.DicDryGradeInfoOP op = new Sldbtabs.DicDryGradeInfoOP();
            List<Sldbtabs.DicDryGradeInfo> rows = op.ByItemType(iItemType);
            if (rows != null)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    DataSL.DicDryGInfo tmp = new DataSL.DicDryGInfo(0);
                    tmp.iKeyID = rows[i].id;
                    tmp.bIsErr = (rows[i].iserr == 0 ? false : true);
                    tmp.bIsPositive = (rows[i].ispositive == 0 ? false : true);
                    tmp.bIsRefer = (rows[i].isrefer == 0 ? false : true);
                    tmp.strReflect = rows[i].reflect;
                    tmp.strConventionalUnit = rows[i].conventionalunit;
                    tmp.strSymbolUnit = rows[i].symbolunit;
                    tmp.iGrade = rows[i].grade;
                    tmp.strItemName = rows[i].itemname;
                    tmp.iItemType = rows[i].itemtype;
                    tmp.strDescribe_en = rows[i].describe_en;
                    tmp.strDescribe_cn = rows[i].describe_cn;
                    tmpList.Add(tmp);
                }
            }
            return tmpList;
        }

        /// <summary>
        /// 更新干化学分档表
        /// </summary>
        public static bool UpdateDicDryGrade(int iKeyID, DataSL.DicDryGInfo info)
        {
            // Overwrites every column of an existing row; the key must refer to one. Only strings
            // that ToBvStrings builds after this change pick up the new values.
            Sldbtabs.DicDryGradeInfoOP op = new Sldbtabs.DicDryGradeInfoOP();
            Sldbtabs.DicDryGradeInfo row = op.ByIdentification(iKeyID);
            row.symbolunit = info.strSymbolUnit;
            // The grade is narrowed to short, as in the insert.
            row.grade = (short)info.iGrade;
            row.reflect = info.strReflect;
            row.conventionalunit = info.strConventionalUnit;
            row.iserr = (short)(info.bIsErr ? 1 : 0);
            row.ispositive = (short)(info.bIsPositive ? 1 : 0);
            row.isrefer = (short)(info.bIsRefer ? 1 : 0);
            row.itemname = info.strItemName;
            row.itemtype = info.iItemType;
            row.describe_cn = info.strDescribe_cn;
            row.describe_en = info.strDescribe_en;
            int iRet = op.Update(iKeyID, row);
            if (iRet != 0)
            {
                xlog.log4.LogError("干化学分档表更新失败。" + op.GetLastErr(), null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same existence check and return rules as the formed-element grade deletion.
        /// </summary>
        public static bool DeleteDicDryGrade(int iKeyId)
        {
            bool ret = false;
            Sldbtabs.DicDryGradeInfoOP op = new Sldbtabs.DicDryGradeInfoOP();
            Sldbtabs.DicDryGradeInfo row = op.ByIdentification(iKeyId);
            if (row != null)
            {
                if (op.Delete(iKeyId) == 0)
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 获取干化学健值分级版本
        /// </summary>
        public static DataSL.GradeVInfo GetDryGradeVersion()
        {
            // With no stored row, a default is built from key 0, the current time, type "dry" and
            // an empty version string, so callers never get null.
            Sldbtabs.GradeVersionInfoOP gradeOp = new Sldbtabs.GradeVersionInfoOP();
            Sldbtabs.GradeVersionInfo row = gradeOp.GetDryGradeVersion();
            DataSL.GradeVInfo versionInfo = new DataSL.GradeVInfo(0);
            if (row != null)
            {
                versionInfo.iKeyId = row.id;
                versionInfo.modifyDate = row.modifydate;
                versionInfo.strGradeType = row.gradetype;
                versionInfo.strVersions = row.versions;
            }
            else
            {
                versionInfo.iKeyId = 0;
                versionInfo.modifyDate = DateTime.Now;
                versionInfo.strGradeType = "dry";
                versionInfo.strVersions = "";
            }
            return versionInfo;
        }

        /// <summary>
        /// 获取有形成分分级版本
        /// </summary>
        public static DataSL.GradeVInfo GetTangibleGradeVersion()
        {
            // Same default scheme, with type "tangible".
            Sldbtabs.GradeVersionInfoOP gradeOp = new Sldbtabs.GradeVersionInfoOP();
            Sldbtabs.GradeVersionInfo row = gradeOp.GetTangibleGradeVersion();
            DataSL.GradeVInfo versionInfo = new DataSL.GradeVInfo(0);
            if (row != null)
            {
                versionInfo.iKeyId = row.id;
                versionInfo.modifyDate = row.modifydate;
                versionInfo.strGradeType = row.gradetype;
                versionInfo.strVersions = row.versions;
            }
            else
            {
                versionInfo.iKeyId = 0;
                versionInfo.modifyDate = DateTime.Now;
                versionInfo.strGradeType = "tangible";
                versionInfo.strVersions = "";
            }
            return versionInfo;
        }

        /// <summary>
        /// 保存有形成分分级版本
        /// </summary>
        public static void SaveTangibleGradeVersion(string version)
        {
            // Keeps one version row per type by deleting the old one before inserting. If the
            // insert then fails, only the log records it, no row of this type remains, and
            // GetTangibleGradeVersion returns its default.
            Sldbtabs.GradeVersionInfoOP gradeOp = new Sldbtabs.GradeVersionInfoOP();
            // The deletion runs first and its outcome is not checked.
            gradeOp.DeleteTangibleGradeVersion();
            Sldbtabs.GradeVersionInfo reinfo = new Sldbtabs.GradeVersionInfo()
            {
                modifydate = DateTime.Now,
                versions = version,
                gradetype = "tangible"
            };
            int iRet = gradeOp.Insert(reinfo);
            if (iRet <= 0)
            {
                xlog.log4.LogError("保存有形分档表版本号失败。" + gradeOp.GetLastErr(), null);
            }
        }

        /// <summary>
        /// 保存干化学健值分级版本
        /// </summary>
        public static void SaveDryGradeVersion(string version)
        {
            // Same delete-then-insert order for the dry-chemistry version, with the same outcome
            // if the insert fails.
            Sldbtabs.GradeVersionInfoOP gradeOp = new Sldbtabs.GradeVersionInfoOP();
            gradeOp.DeleteDryGradeVersion();
            Sldbtabs.GradeVersionInfo reinfo = new Sldbtabs.GradeVersionInfo()
            {
                modifydate = DateTime.Now,
                versions = version,
                gradetype = "dry"
            };
            int iRet = gradeOp.Insert(reinfo);
            if (iRet <= 0)
            {
                xlog.log4.LogError("保存干化学分档表版本号失败。" + gradeOp.GetLastErr(), null);
            }
        }

        /// <summary>
        /// 插入规则表
        /// </summary>
        public static int InsertDicBvDiag(DataSL.DicBvDiagInfo info)
        {
            // Each item's list of accepted values is joined with commas into one column, and an
            // empty list is stored as an empty string. A value that itself contains a comma would
            // come back from GetDicBvDiag as two values.
            int iRet = 0;
            Sldbtabs.DicBvDiagnoseInfoOP op = new Sldbtabs.DicBvDiagnoseInfoOP();
            Sldbtabs.DicBvDiagnoseInfo row = new Sldbtabs.DicBvDiagnoseInfo();

            row.phs = String.Join(",", info.lstPHs.ToArray());
            row.las = String.Join(",", info.lstLAs.ToArray());
            row.snas = String.Join(",", info.lstSNAs.ToArray());
            row.nags = String.Join(",", info.lstNAGs.ToArray());
            row.gadps = String.Join(",", info.lstGADPs.ToArray());
            row.h2o2s = String.Join(",", info.lstH2O2s.ToArray());
            row.les = String.Join(",", info.lstLEs.ToArray());
            row.pips = String.Join(",", info.lstPIPs.ToArray());
            row.guss = String.Join(",", info.lstGUSs.ToArray());
            row.oxs = String.Join(",", info.lstOXs.ToArray());
            // The diagnosis text is the value GetDicBvDiags maps each key to.
            row.diagnose = info.strDiagnose;

            iRet = op.Insert(row);
            if (iRet <= 0)
            {
                xlog.log4.LogError("干化学联合诊断插入失败。" + op.GetLastErr(), null);
            }
            return iRet;
        }

        /// <summary>
        /// 更新规则表
        /// </summary>
        public static bool UpdateDicBvDiag(int iKeyID, DataSL.DicBvDiagInfo info)
        {
            // Overwrites all lists and the diagnosis text of an existing row; the key must refer
            // to one. Returns false only when Update returns nonzero.
            bool ret = true;
            Sldbtabs.DicBvDiagnoseInfoOP op = new Sldbtabs.DicBvDiagnoseInfoOP();
            Sldbtabs.DicBvDiagnoseInfo row = op.ByIdentification(iKeyID);
            row.phs = String.Join(",", info.lstPHs.ToArray());
            row.las = String.Join(",", info.lstLAs.ToArray());
            row.snas = String.Join(",", info.lstSNAs.ToArray());
            row.nags = String.Join(",", info.lstNAGs.ToArray());
            row.gadps = String.Join(",", info.lstGADPs.ToArray());
            row.h2o2s = String.Join(",", info.lstH2O2s.ToArray());
            row.les = String.Join(",", info.lstLEs.ToArray());
            row.pips = String.Join(",", info.lstPIPs.ToArray());
            row.guss = String.Join(",", info.lstGUSs.ToArray());
            row.oxs = String.Join(",", info.lstOXs.ToArray());
            row.diagnose = info.strDiagnose;
            int iUpdate = op.Update(iKeyID, row);
            if (iUpdate != 0)
            {
                xlog.log4.LogError("干化学联合诊断更新失败。" + op.GetLastErr(), null);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 移除联检规则
        /// </summary>
        public static bool DeleteDicBvDiags(int keyID)
        {
            // Deletes without first checking that the row exists, unlike the grade deletions. The
            // result is whatever Delete reports, with 0 meaning success.
            bool ret = false;
            Sldbtabs.DicBvDiagnoseInfoOP op = new Sldbtabs.DicBvDiagnoseInfoOP();
            int iDelete = op.Delete(keyID);
            if (iDelete != 0)
                xlog.log4.LogError("移除功能学联检失败。" + op.GetLastErr(), null);
            else
                ret = true;
            return ret;
        }

        /// <summary>
        /// 获取联检规则诊断
        /// </summary>
        public static Dictionary<int, string> GetDicBvDiags()
        {
            // Maps each key to its diagnosis text. A null query result gives an empty dictionary.
            Dictionary<int, string> diags = new Dictionary<int, string>();
            Sldbtabs.DicBvDiagnoseInfoOP op = new Sldbtabs.DicBvDiagnoseInfoOP();
            List<Sldbtabs.DicBvDiagnoseInfo> rows = op.GetAll();
            if (rows != null)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    // The indexer overwrites on a repeated key instead of throwing, as Add would.
                    diags[rows[i].id] = rows[i].diagnose;
                }
            }
            return diags;
        }

        /// <summary>
        /// Returns the rows exactly as the operation class gives them, with no conversion. The null
        /// test in GetDicBvDiags on the same call means callers should expect null here.
        /// </summary>
        public static List<Sldbtabs.DicBvDiagnoseInfo> GetAllDicBvDiags()
        {
            Sldbtabs.DicBvDiagnoseInfoOP op = new Sldbtabs.DicBvDiagnoseInfoOP();
            return op.GetAll();
        }

        /// <summary>
        /// 查询/获取干化学诊断-联检-规则
        /// </summary>
        public static DataSL.DicBvDiagInfo GetDicBvDiag(int iKeyID)
        {
            // iKeyId -1 marks a missing row. Split(',') on an empty column returns one empty
            // string, so an item stored with no values comes back as a one-element list: "" gives
            // one empty entry, while "A,B" gives A and B.
            DataSL.DicBvDiagInfo info = new DataSL.DicBvDiagInfo();
            info.iKeyId = -1;
            Sldbtabs.DicBvDiagnoseInfoOP op = new Sldbtabs.DicBvDiagnoseInfoOP();
            Sldbtabs.DicBvDiagnoseInfo row = op.ByIdentification(iKeyID);
            if (row != null)
            {
                info.iKeyId = row.id;
                info.strDiagnose = row.diagnose;
                info.lstPHs = new List<string>(row.phs.Split(','));
                info.lstLAs = new List<string>(row.las.Split(','));
                info.lstSNAs = new List<string>(row.snas.Split(','));
                info.lstNAGs = new List<string>(row.nags.Split(','));
                info.lstGADPs = new List<string>(row.gadps.Split(','));
                info.lstH2O2s = new List<string>(row.h2o2s.Split(','));
                info.lstLEs = new List<string>(row.les.Split(','));
                info.lstPIPs = new List<string>(row.pips.Split(','));
                info.lstGUSs = new List<string>(row.guss.Split(','));
                info.lstOXs = new List<string>(row.oxs.Split(','));
            }
            return info;
        }

        /// <summary>
        /// 判断诊断结果是否存在
        /// </summary>
        public static bool ContainDiagnose(string strDiagnose)
        {
            // True whenever ContainDiagnose returns a row for the text.
            Sldbtabs.DicBvDiagnoseInfoOP op = new Sldbtabs.DicBvDiagnoseInfoOP();
            Sldbtabs.DicBvDiagnoseInfo row = op.ContainDiagnose(strDiagnose);
            if (row == null) return false;
            else return true;
        }

        #region "质控登记"

        /// <summary>
        /// 创建质控登记表
        /// </summary>
        public static int InsertQcRegisterInfo(DataSL.QcRegisterInfo info)
        {
            // Stores the lot, effective date and four linked ids, and returns Insert's result
            // without logging.
            Sldbtabs.QcregisterinfoOP op = new Sldbtabs.QcregisterinfoOP();
            Sldbtabs.Qcregisterinfo qcInfo = new Sldbtabs.Qcregisterinfo();
            qcInfo.lot = info.strLot;
            qcInfo.effectivedate = info.dtEffectiveData;
            qcInfo.negativefunctionalityid = info.iNegativeFunctionalityId;
            qcInfo.positivefunctionalityid = info.iPositiveFunctionalityId;
            qcInfo.lowmorphologyid = info.iLowMorphologyId;
            qcInfo.highmorphologyid = info.iHighMorphologyId;
            int iRet = op.Insert(qcInfo);
            return iRet;
        }

        /// <summary>
        /// 更新质控登记表
        /// </summary>
        public static void UpdateQcRegisterInfo(int dbKey, DataSL.QcRegisterInfo info)
        {
            // Applies the same fields to an existing row. A missing key does nothing, and the
            // Update result is discarded.
            Sldbtabs.QcregisterinfoOP op = new Sldbtabs.QcregisterinfoOP();
            Sldbtabs.Qcregisterinfo qcInfo = op.ByIdentification(dbKey);
            if (qcInfo != null)
            {
                qcInfo.lot = info.strLot;
                qcInfo.effectivedate = info.dtEffectiveData;
                qcInfo.negativefunctionalityid = info.iNegativeFunctionalityId;
                qcInfo.positivefunctionalityid = info.iPositiveFunctionalityId;
                qcInfo.lowmorphologyid = info.iLowMorphologyId;
                qcInfo.highmorphologyid = info.iHighMorphologyId;
                op.Update(dbKey, qcInfo);
            }
        }

        /// <summary>
        /// 查询所有的质控登记表
        /// </summary>
        public static List<DataSL.QcRegisterInfo> GetQcRegisterLst()
        {
            // Returns an empty list when the query returns null, and null when anything in the
            // block throws. The exception message is logged at info level only.
            try
            {
                List<DataSL.QcRegisterInfo> list = new List<DataSL.QcRegisterInfo>();
                Sldbtabs.QcregisterinfoOP op = new Sldbtabs.QcregisterinfoOP();
                List<Sldbtabs.Qcregisterinfo> qcLst = op.GetAll();
                if (qcLst != null)
                {
                    foreach (var qcInfo in qcLst)
                    {
                        DataSL.QcRegisterInfo info = new DataSL.QcRegisterInfo();
                        info.iKeyId = qcInfo.id;
                        info.strLot = qcInfo.lot;
                        info.dtEffectiveData = qcInfo.effectivedate;
                        info.iNegativeFunctionalityId = qcInfo.negativefunctionalityid;
                        info.iPositiveFunctionalityId = qcInfo.positivefunctionalityid;
                        info.iLowMorphologyId = qcInfo.lowmorphologyid;
                        info.iHighMorphologyId = qcInfo.highmorphologyid;
                        list.Add(info);
                    }
                }
                return list;
            }
            catch (Exception e)
            {
                xlog.log4.LogInfo(e.Message, null);
                return null;
            }
        }

        /// <summary>
        /// 查询质控登记表
        /// </summary>
        public static DataSL.QcRegisterInfo GetQcRegister(int dbKey)
        {
            // A missing row returns the structure untouched, with iKeyId at its default, since no
            // marker value is set here.
            DataSL.QcRegisterInfo info = new DataSL.QcRegisterInfo();
            Sldbtabs.QcregisterinfoOP op = new Sldbtabs.QcregisterinfoOP();
            Sldbtabs.Qcregisterinfo qcInfo = op.ByIdentification(dbKey);
            if (qcInfo != null)
            {
                info.iKeyId = qcInfo.id;
                info.strLot = qcInfo.lot;
                info.dtEffectiveData = qcInfo.effectivedate;
                info.iNegativeFunctionalityId = qcInfo.negativefunctionalityid;
                info.iPositiveFunctionalityId = qcInfo.positivefunctionalityid;
                info.iLowMorphologyId = qcInfo.lowmorphologyid;
                info.iHighMorphologyId = qcInfo.highmorphologyid;
            }
            return info;
        }

        /// <summary>
        /// Same existence check and return rules as the other deletions.
        /// </summary>
        public static bool DeleteQcRegister(int key)
        {
            bool ret = false;
            Sldbtabs.QcregisterinfoOP op = new Sldbtabs.QcregisterinfoOP();
            Sldbtabs.Qcregisterinfo row = op.ByIdentification(key);
            if (row != null)
            {
                if (op.Delete(key) == 0)
                {
                    ret = true;
                }
            }
            return ret;
        }
        #endregion



        #region "质控目标值"

        /// <summary>
        /// 创建质控目标值
        /// </summary>
        public static int InsertQcTargetValueInfo(DataSL.QcTargetValueInfo info)
        {
            // Copies the QC type, product number, barcode, and a min, target and max for each of
            // the ten dry-chemistry items and for leukocytes. A failed insert logs only the
            // operation's last error.
            Sldbtabs.QctargetvalueinfoOP op = new Sldbtabs.QctargetvalueinfoOP();
            Sldbtabs.Qctargetvalueinfo qcInfo = new Sldbtabs.Qctargetvalueinfo();

            qcInfo.qctype = info.iQcType;
            qcInfo.productnum = info.iProductNum;
            qcInfo.barcode = info.strBarcode;

            qcInfo.h2o2_min = info.iH2o2Min;
            qcInfo.h2o2_target = info.iH2o2Target;
            qcInfo.h2o2_max = info.iH2o2Max;

            qcInfo.le_min = info.iLeMin;
            qcInfo.le_target = info.iLeTarget;
            qcInfo.le_max = info.iLeMax;

            qcInfo.gadp_min = info.iGadpMin;
            qcInfo.gadp_target = info.iGadpTarget;
            qcInfo.gadp_max = info.iGadpMax;

            qcInfo.pip_min = info.iPipMin;
            qcInfo.pip_target = info.iPipTarget;
            qcInfo.pip_max = info.iPipMax;

            qcInfo.sna_min = info.iSnaMin;
            qcInfo.sna_target = info.iSnaTarget;
            qcInfo.sna_max = info.iSnaMax;

            qcInfo.nag_min = info.iNagMin;
            qcInfo.nag_target = info.iNagTarget;
            qcInfo.nag_max = info.iNagMax;

            qcInfo.gus_min = info.iGusMin;
            qcInfo.gus_target = info.iGusTarget;
            qcInfo.gus_max = info.iGusMax;

            qcInfo.ph_min = info.iPhMin;
            qcInfo.ph_target = info.iPhTarget;
            qcInfo.ph_max = info.iPhMax;

            qcInfo.ox_min = info.iOxMin;
            qcInfo.ox_target = info.iOxTarget;
            qcInfo.ox_max = info.iOxMax;

            qcInfo.la_min = info.iLaMin;
            qcInfo.la_target = info.iLaTarget;
            qcInfo.la_max = info.iLaMax;

            // Leukocyte limits use the d-prefixed fields, while the dry-chemistry items use the
            // i-prefixed ones.
            qcInfo.leukocyte_min = info.dLeukocyteMin;
            qcInfo.leukocyte_target = info.dLeukocyteTarget;
            qcInfo.leukocyte_max = info.dLeukocyteMax;

            int iRet = op.Insert(qcInfo);
            if (iRet <= 0)
                xlog.log4.LogError(op.GetLastErr(), null);
            return iRet;
        }

        /// <summary>
        /// 更新质控目标值
        /// </summary>
        public static void UpdateQcTargetValueInfo(int dbKey, DataSL.QcTargetValueInfo info)
        {
            // Applies the same column set as the insert to an existing row. A missing key does
            // nothing, and the Update result is discarded.
            Sldbtabs.QctargetvalueinfoOP op = new Sldbtabs.QctargetvalueinfoOP();
            Sldbtabs.Qctargetvalueinfo qcInfo = op.ByIdentification(dbKey);
            if (qcInfo != null)
            {
                qcInfo.qctype = info.iQcType;
                qcInfo.productnum = info.iProductNum;
                qcInfo.barcode = info.strBarcode;

                qcInfo.h2o2_min = info.iH2o2Min;
                qcInfo.h2o2_target = info.iH2o2Target;
                qcInfo.h2o2_max = info.iH2o2Max;

                qcInfo.le_min = info.iLeMin;
                qcInfo.le_target = info.iLeTarget;
                qcInfo.le_max = info.iLeMax;

                qcInfo.gadp_min = info.iGadpMin;
                qcInfo.gadp_target = info.iGadpTarget;
                qcInfo.gadp_max = info.iGadpMax;

                qcInfo.pip_min = info.iPipMin;
                qcInfo.pip_target = info.iPipTarget;
                qcInfo.pip_max = info.iPipMax;

                qcInfo.sna_min = info.iSnaMin;
                qcInfo.sna_target = info.iSnaTarget;
                qcInfo.sna_max = info.iSnaMax;

                qcInfo.nag_min = info.iNagMin;
                qcInfo.nag_target = info.iNagTarget;
                qcInfo.nag_max = info.iNagMax;

                qcInfo.gus_min = info.iGusMin;
                qcInfo.gus_target = info.iGusTarget;
                qcInfo.gus_max = info.iGusMax;

                qcInfo.ph_min = info.iPhMin;
                qcInfo.ph_target = info.iPhTarget;
                qcInfo.ph_max = info.iPhMax;

                qcInfo.ox_min = info.iOxMin;
                qcInfo.ox_target = info.iOxTarget;
                qcInfo.ox_max = info.iOxMax;

                qcInfo.la_min = info.iLaMin;
                qcInfo.la_target = info.iLaTarget;
                qcInfo.la_max = info.iLaMax;

                qcInfo.leukocyte_min = info.dLeukocyteMin;
                qcInfo.leukocyte_target = info.dLeukocyteTarget;
                qcInfo.leukocyte_max = info.dLeukocyteMax;

                op.Update(dbKey, qcInfo);
            }
        }

        /// <summary>
        /// 查询质控目标值
        /// </summary>
        public static DataSL.QcTargetValueInfo GetQcTargetValue(int dbkey)
        {
            // A missing row gives the default structure with no marker. The overload below reports
            // a miss through isSuccess instead.
            DataSL.QcTargetValueInfo info = new DataSL.QcTargetValueInfo();

            Sldbtabs.QctargetvalueinfoOP op = new Sldbtabs.QctargetvalueinfoOP();
            Sldbtabs.Qctargetvalueinfo qcInfo = op.ByIdentification(dbkey);
            if (qcInfo != null)
            {
                info.strBarcode = qcInfo.barcode;
                info.iQcType = qcInfo.qctype;
                info.iProductNum = qcInfo.productnum;

                info.iH2o2Max = qcInfo.h2o2_max;
                info.iH2o2Min = qcInfo.h2o2_min;
                info.iH2o2Target = qcInfo.h2o2_target;

                info.iLeMax = qcInfo.le_max;
                info.iLeMin = qcInfo.le_min;
                info.iLeTarget = qcInfo.le_target;

                info.iGadpMax = qcInfo.gadp_max;
                info.iGadpMin = qcInfo.gadp_min;
                info.iGadpTarget = qcInfo.gadp_target;

                info.iPipMax = qcInfo.pip_max;
                info.iPipMin = qcInfo.pip_min;
                info.iPipTarget = qcInfo.pip_target;

                info.iSnaMax = qcInfo.sna_max;
                info.iSnaMin = qcInfo.sna_min;
                info.iSnaTarget = qcInfo.sna_target;

                info.iNagMax = qcInfo.nag_max;
                info.iNagMin = qcInfo.nag_min;
                info.iNagTarget = qcInfo.nag_target;

                info.iGusMax = qcInfo.gus_max;
                info.iGusMin = qcInfo.gus_min;
                info.iGusTarget = qcInfo.gus_target;

                info.iPhMax = qcInfo.ph_max;
                info.iPhMin = qcInfo.ph_min;
                info.iPhTarget = qcInfo.ph_target;

                info.iOxMax = qcInfo.ox_max;
                info.iOxMin = qcInfo.ox_min;
                info.iOxTarget = qcInfo.ox_target;

                info.iLaMax = qcInfo.la_max;
                info.iLaMin = qcInfo.la_min;
                info.iLaTarget = qcInfo.la_target;

                info.dLeukocyteMax = qcInfo.leukocyte_max;
                info.dLeukocyteMin = qcInfo.leukocyte_min;
                info.dLeukocyteTarget = qcInfo.leukocyte_target;
            }
            return info;
        }

        public static DataSL.QcTargetValueInfo GetQcTargetValue(ref bool isSuccess, int dbkey)
        {
            // Cleared first so that a miss reports false. It is set to true only after every field
            // has been copied.
            isSuccess = false;
            DataSL.QcTargetValueInfo info = new DataSL.QcTargetValueInfo();

            Sldbtabs.QctargetvalueinfoOP op = new Sldbtabs.QctargetvalueinfoOP();
            Sldbtabs.Qctargetvalueinfo qcInfo = op.ByIdentification(dbkey);
            if (qcInfo != null)
            {
                info.strBarcode = qcInfo.barcode;
                info.iQcType = qcInfo.qctype;
                info.iProductNum = qcInfo.productnum;

                info.iH2o2Max = qcInfo.h2o2_max;
                info.iH2o2Min = qcInfo.h2o2_min;
                info.iH2o2Target = qcInfo.h2o2_target;

                info.iLeMax = qcInfo.le_max;
                info.iLeMin = qcInfo.le_min;
                info.iLeTarget = qcInfo.le_target;

                info.iGadpMax = qcInfo.gadp_max;
                info.iGadpMin = qcInfo.gadp_min;
                info.iGadpTarget = qcInfo.gadp_target;

                info.iPipMax = qcInfo.pip_max;
                info.iPipMin = qcInfo.pip_min;
                info.iPipTarget = qcInfo.pip_target;

                info.iSnaMax = qcInfo.sna_max;
                info.iSnaMin = qcInfo.sna_min;
                info.iSnaTarget = qcInfo.sna_target;

                info.iNagMax = qcInfo.nag_max;
                info.iNagMin = qcInfo.nag_min;
                info.iNagTarget = qcInfo.nag_target;

                info.iGusMax = qcInfo.gus_max;
                info.iGusMin = qcInfo.gus_min;
                info.iGusTarget = qcInfo.gus_target;

                info.iPhMax = qcInfo.ph_max;
                info.iPhMin = qcInfo.ph_min;
                info.iPhTarget = qcInfo.ph_target;

                info.iOxMax = qcInfo.ox_max;
                info.iOxMin = qcInfo.ox_min;
                info.iOxTarget = qcInfo.ox_target;

                info.iLaMax = qcInfo.la_max;
                info.iLaMin = qcInfo.la_min;
                info.iLaTarget = qcInfo.la_target;

                info.dLeukocyteMax = qcInfo.leukocyte_max;
                info.dLeukocyteMin = qcInfo.leukocyte_min;
                info.dLeukocyteTarget = qcInfo.leukocyte_target;

                isSuccess = true;
            }
            return info;
        }

        /// <summary>
        /// Same existence check and return rules as the other deletions.
        /// </summary>
        public static bool DeleteQcTargetValue(int key)
        {
            bool ret = false;
            Sldbtabs.QctargetvalueinfoOP op = new Sldbtabs.QctargetvalueinfoOP();
            Sldbtabs.Qctargetvalueinfo row = op.ByIdentification(key);
            if (row != null)
            {
                if (op.Delete(key) == 0)
                {
                    ret = true;
                }
            }
            return ret;
        }
        #endregion
    }
}
