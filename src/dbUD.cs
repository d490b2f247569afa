using System;
using System.Collections.Generic;
using System.Linq;
using UDB;
using Uddbtabs;
using xconfig;
using xjson;
using xjson.sl1000;
using xlog;

namespace xdmgr
{
    public class dbUD
    {
        /// <summary>
        /// Pending chemistry samples waiting for a particle-count partner, keyed by the value
        /// DataSave_U1600Plus returns (the combined-table id). Shared by all callers because it is
        /// static.
        /// </summary>
        private static Dictionary<int, DataUD.MatchFieldInfo> mMatchDic = new Dictionary<int, DataUD.MatchFieldInfo>();
        /// <summary>
        /// When false, chemistry results are stored but never queued in mMatchDic, so later
        /// particle results cannot pair with them.
        /// </summary>
        private static bool mIsMatch = false;

        public static void ClearMatchDic()
        {
            mMatchDic.Clear();
        }

        /// <summary>
        /// Writes one chemistry result to three tables: the strip readings, an original-sample row
        /// and a combined-sample row, all sharing one serial number. Returns the combined-table id,
        /// which DataSave uses as the match key.
        /// </summary>
        private static int DataSave_U1600Plus(Result result, string strFilePath)
        {
            int iSample = 0, iPlus = 0;

            #region U1600Plus原生样本数据

            var sam1600Plus = new Originalsampleinfo();
            var dboperSam = new OriginalsampleinfoOP();

            // Null text fields become empty strings so the rows never hold null for device id,
            // sample id, barcode or error description.
            sam1600Plus.devid = result.sampleResult.devUuid == null ? "" : result.sampleResult.devUuid;
            sam1600Plus.testtype = (short)result.sampleResult.testType;
            sam1600Plus.sampleid = result.sampleResult.sampleID == null ? "" : result.sampleResult.sampleID;
            // Convert.ToDateTime throws FormatException on text it cannot parse, which aborts the
            // save before any row is written.
            sam1600Plus.sampletime = Convert.ToDateTime(result.sampleResult.sampleTime);
            sam1600Plus.tubeno = (short)result.sampleResult.tubeNum;
            sam1600Plus.rackno = (short)result.sampleResult.tubeRackNum;
            sam1600Plus.barcode = result.sampleResult.barCode == null ? "" : result.sampleResult.barCode;
            sam1600Plus.errcode = (short)result.sampleResult.errCode;
            sam1600Plus.errdesc = result.sampleResult.errDesc == null ? "" : result.sampleResult.errDesc;

            #endregion

            #region SL1600Plus合并样本数据

            var samCombined = new Combinedsampleinfo();
            var dboperCombined = new CombinedsampleinfoOP();

            samCombined.devid = result.sampleResult.devUuid == null ? "" : result.sampleResult.devUuid;
            samCombined.testtype = (short)result.sampleResult.testType;
            samCombined.sampleid = result.sampleResult.sampleID == null ? "" : result.sampleResult.sampleID;
            samCombined.sampletime = Convert.ToDateTime(result.sampleResult.sampleTime);
            samCombined.tubeno = (short)result.sampleResult.tubeNum;
            samCombined.rackno = (short)result.sampleResult.tubeRackNum;
            samCombined.barcode = result.sampleResult.barCode == null ? "" : result.sampleResult.barCode;
            samCombined.errcode = (short)result.sampleResult.errCode;
            samCombined.errdesc = result.sampleResult.errDesc == null ? "" : result.sampleResult.errDesc;

            #endregion

            #region U1600Plus干化学数据

            var var1600Plus = new Drychemistryinfo();
            var dboperDry = new DrychemistryinfoOP();

            // Image path is strFilePath joined with the result's relative path, then every
            // backslash is doubled, e.g. C:\a + x.png becomes C:\\a\\x.png in the stored text.
            var1600Plus.dryimgpath = System.IO.Path.Combine(strFilePath, result.dryChemicalResult.imagePath ?? "");
            var1600Plus.dryimgpath = var1600Plus.dryimgpath.Replace("\\", "\\\\");

            if (result.dryChemicalResult.dryChemicalData != null)
            {
                foreach (var temp in result.dryChemicalResult.dryChemicalData)
                {
                    var grade = temp.result_grade.ToString();
                    var s0 = temp.result_sys == null ? "" : temp.result_sys;
                    var s1 = temp.result_si == null ? "" : temp.result_si;
                    var s2 = temp.result_conv == null ? "" : temp.result_conv;
                    var s3 = temp.result_eng == null ? "" : temp.result_eng;
                    var s4 = temp.result_reflect == null ? "" : temp.result_reflect;

                    // Each item is stored as six pipe-separated fields in fixed order:
                    // grade|sys|si|conv|eng|reflect. A value that itself contains '|' would shift
                    // the later fields.
                    var allRes = grade + "|" + s0 + "|" + s1 + "|" + s2 + "|" + s3 + "|" + s4;

                    // Names are matched after trimming and lower-casing; two spellings map to one
                    // column for wbc/leu, acr/ma/cr and pcr/pro/cr. Unknown names are dropped
                    // silently, and a repeated name keeps the last value.
                    if (temp.itemName.Trim().ToLower() == "wbc" || temp.itemName.Trim().ToLower() == "leu")
                    {
                        var1600Plus.wbc = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "ket")
                    {
                        var1600Plus.ket = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "nit")
                    {
                        var1600Plus.nit = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "uro")
                    {
                        var1600Plus.uro = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "bil")
                    {
                        var1600Plus.bil = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "pro")
                    {
                        var1600Plus.pro = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "glu")
                    {
                        var1600Plus.glu = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "sg")
                    {
                        var1600Plus.sg = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "bld")
                    {
                        var1600Plus.bld = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "ph")
                    {
                        var1600Plus.ph = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "vc")
                    {
                        var1600Plus.vc = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "cr")
                    {
                        var1600Plus.cr = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "ca")
                    {
                        var1600Plus.ca = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "ma")
                    {
                        var1600Plus.ma = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "acr" || temp.itemName.Trim().ToLower() == "ma/cr")
                    {
                        var1600Plus.acr = allRes;
                    }
                    else if (temp.itemName.Trim().ToLower() == "pcr" || temp.itemName.Trim().ToLower() == "pro/cr")
                    {
                        var1600Plus.pcr = allRes;
                    }
                }
            }

            // The strip row is inserted first because its id is copied into both sample rows
            // below.
            var ret = dboperDry.Insert(var1600Plus);

            #endregion

            #region 样本流水号处理

            var dboperSerialNum = new LatestserialnumOP();
            // With no stored serial number the count starts at 1; otherwise the stored value is
            // used as is and the next one is saved afterwards.
            var fPlusSerialNum = dboperSerialNum.GetLastSerialNum();
            var iPlusSerialNum = 1;
            if (fPlusSerialNum != null)
            {
                iPlusSerialNum = fPlusSerialNum.serialnum;
            }

            sam1600Plus.drychemistrydbkeyids = ret.ToString();
            // Serial is zero-padded to eight digits, e.g. 42 becomes 00000042.
            sam1600Plus.serialnum = iPlusSerialNum.ToString().PadLeft(8, '0');
            iSample = dboperSam.Insert(sam1600Plus);

            samCombined.drychemistrydbkeyids = ret.ToString();
            // Links the combined row back to the original-sample row just inserted.
            samCombined.plusid = iSample;
            samCombined.serialnum = iPlusSerialNum.ToString().PadLeft(8, '0');
            iPlus = dboperCombined.Insert(samCombined);

            var fitem = new Latestserialnum();
            // A new row holding serial+1 is inserted rather than updated, so GetLastSerialNum must
            // return the newest row for numbering to advance.
            fitem.serialnum = iPlusSerialNum + 1;
            dboperSerialNum.Insert(fitem);


            #endregion

            return iPlus;
        }

        /// <summary>
        /// Finds the pending chemistry sample for this particle result. Returns its key, or 0 for
        /// no match.
        /// </summary>
        private static int MatchFuntion(Result result)
        {
            var strBarcode = result.sampleResult.barCode == null ? "" : result.sampleResult.barCode.Trim();
            int iTubeNum = result.sampleResult.tubeNum,
                iRackNum = result.sampleResult.tubeRackNum;

            if (mMatchDic == null || mMatchDic.Count == 0)
            {
                return 0;
            }

            foreach (var v in mMatchDic)
            {
                // Barcodes are compared only when both sides have one; otherwise rack and tube
                // numbers must both be equal. The first hit in dictionary order wins.
                if (v.Value.strBarcode.Trim() != "" && strBarcode != "")
                {
                    if (v.Value.strBarcode.Trim() == strBarcode)
                    {
                        return v.Key;
                    }
                }
                else
                {
                    if (v.Value.iRackNum == iRackNum && v.Value.iTubeNum == iTubeNum)
                    {
                        return v.Key;
                    }
                }
            }

            // With sample-id matching off and nothing matched, the oldest-inserted pending key is
            // taken anyway, so any result pairs with some waiting chemistry sample while one
            // remains.
            if (xconfig.ud.GetIsPlusUdSampleIdMatch() == xconfig.ud.IsSampleIdMatch.EN_MATCH_OFF)
            {
                return mMatchDic.Keys.ToList()[0];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Stores one particle-count result: its values row, an original-sample row, and either
        /// fills the matched combined row or inserts a new one. Returns the combined-row id.
        /// </summary>
        private static int DataSave_UD2000(Result result, string strFilePath)
        {
            int i = 0;
            var tanInfo = new Tangibleinfo();
            var mOperB = new TangibleinfoOP();

            if (result.lisTangibleValueResult != null && result.lisTangibleValueResult.Count > 0)
            {
                foreach (var temp in result.lisTangibleValueResult)
                {
                    // Only result_sys is kept per item. Names must match exactly after trim and
                    // lower-case, including punctuation such as "cond." and "x`tal"; unknown names
                    // are dropped.
                    if (temp.itemName.Trim().ToLower() == "bact")
                    {
                        tanInfo.bact = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "cast")
                    {
                        tanInfo.cast = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "cond.")
                    {
                        tanInfo.cond = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "debris")
                    {
                        tanInfo.debris = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "ec")
                    {
                        tanInfo.ec = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "hy.cast")
                    {
                        tanInfo.hy_cast = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "lysed rbc")
                    {
                        tanInfo.lysed_rbc = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "mucus")
                    {
                        tanInfo.mucus = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "nl rbc")
                    {
                        tanInfo.nl_rbc = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "non sec")
                    {
                        tanInfo.non_sec = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "op")
                    {
                        tanInfo.op = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "osmo.")
                    {
                        tanInfo.osmo = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "path.cast")
                    {
                        tanInfo.path_cast = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "rbc")
                    {
                        tanInfo.rbc = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "rtec")
                    {
                        tanInfo.rtec = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "sperm")
                    {
                        tanInfo.sperm = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "squa.ec")
                    {
                        tanInfo.squa_ec = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "temp.")
                    {
                        tanInfo.temp = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "tran ec")
                    {
                        tanInfo.tran_ec = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "wbc")
                    {
                        tanInfo.wbc = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "wbc clumps")
                    {
                        tanInfo.wbcclumps = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "x`tal")
                    {
                        tanInfo.xtal = temp.result_sys;
                    }
                    else if (temp.itemName.Trim().ToLower() == "ylc")
                    {
                        tanInfo.ylc = temp.result_sys;
                    }
                }
            }

            tanInfo.tangibleimgpath = strFilePath;
            // Backslashes are doubled the same way as the chemistry image path.
            tanInfo.tangibleimgpath = tanInfo.tangibleimgpath.Replace("\\", "\\\\");
            i = mOperB.Insert(tanInfo);

            #region 流水号处理

            var dboperSerialNum = new LatestserialnumOP();
            var fSerialNum = dboperSerialNum.GetLastSerialNum();

            var iSerialNum = 1;
            if (fSerialNum != null)
            {
                iSerialNum = fSerialNum.serialnum;
            }

            #endregion

            var ret = 0;
            //更新原生样本数据
            {
                var sam = new Originalsampleinfo();
                var dboperSam = new OriginalsampleinfoOP();

                sam.devid = result.sampleResult.devUuid == null ? "" : result.sampleResult.devUuid;
                sam.testtype = (short)result.sampleResult.testType;
                sam.sampleid = result.sampleResult.sampleID == null ? "" : result.sampleResult.sampleID;
                sam.sampletime = Convert.ToDateTime(result.sampleResult.sampleTime);
                sam.tubeno = (short)result.sampleResult.tubeNum;
                sam.rackno = (short)result.sampleResult.tubeRackNum;
                sam.barcode = result.sampleResult.barCode == null ? "" : result.sampleResult.barCode;
                sam.errcode = (short)result.sampleResult.errCode;
                sam.errdesc = result.sampleResult.errDesc == null ? "" : result.sampleResult.errDesc;

                // sam is newly created here, so this branch depends on the default value of
                // tangibledbkeyids; the key list is pipe-separated, e.g. "5|9".
                if (sam.tangibledbkeyids == "")
                {
                    sam.tangibledbkeyids = i.ToString();
                }
                else
                {
                    sam.tangibledbkeyids = sam.tangibledbkeyids + "|" + i.ToString();
                }

                sam.serialnum = iSerialNum.ToString().PadLeft(8, '0');
                ret = dboperSam.Insert(sam);
            }

            //更新组合样本数据
            var samc = new Combinedsampleinfo();
            var dboperSamc = new CombinedsampleinfoOP();

            //查找匹配的样本
            var matchKey = MatchFuntion(result);
            // 0 means no partner, so a real combined-row id of 0 could never be matched.
            if (matchKey != 0)
            {
                //找到匹配的样本，则组合
                mMatchDic.Remove(matchKey);
                samc = dboperSamc.ByIdentification(matchKey);

                samc.udid = ret;
                // Test type 2 marks the combined row as holding both analyzers' results.
                samc.testtype = 2;
                if (samc.tangibledbkeyids == "")
                {
                    samc.tangibledbkeyids = i.ToString();
                }
                else
                {
                    samc.tangibledbkeyids = samc.tangibledbkeyids + "|" + i.ToString();
                }

                dboperSamc.Update(samc.id, samc);
            }
            else
            {
                //无匹配的样本，则单独插入
                samc.devid = result.sampleResult.devUuid == null ? "" : result.sampleResult.devUuid;
                samc.testtype = (short)result.sampleResult.testType;
                samc.sampleid = result.sampleResult.sampleID == null ? "" : result.sampleResult.sampleID;
                samc.sampletime = Convert.ToDateTime(result.sampleResult.sampleTime);
                samc.tubeno = (short)result.sampleResult.tubeNum;
                samc.rackno = (short)result.sampleResult.tubeRackNum;
                samc.barcode = result.sampleResult.barCode == null ? "" : result.sampleResult.barCode;
                samc.errcode = (short)result.sampleResult.errCode;
                samc.errdesc = result.sampleResult.errDesc == null ? "" : result.sampleResult.errDesc;

                samc.udid = ret;
                if (samc.tangibledbkeyids == "")
                {
                    samc.tangibledbkeyids = i.ToString();
                }
                else
                {
                    samc.tangibledbkeyids = samc.tangibledbkeyids + "|" + i.ToString();
                }

                samc.serialnum = iSerialNum.ToString().PadLeft(8, '0');
                // matchKey now holds the new row id so the caller gets a combined id on both
                // branches.
                matchKey = dboperSamc.Insert(samc);
            }

            {
                var fitem = new Latestserialnum();
                // Serial numbers advance by one per saved particle result, matched or not, so a
                // paired chemistry and particle result use two numbers.
                fitem.serialnum = iSerialNum + 1;
                dboperSerialNum.Insert(fitem);
            }

            return matchKey;
        }

        #region 统一入库

        /// <summary>
        /// devType 0 stores chemistry results; any other value stores particle results and tries to
        /// pair them with pending chemistry samples.
        /// </summary>
        public static int DataSave(Result result, string strFilePath, int devType)
        {
            int i = 0;

            if (devType == 0)
            {
                //U1600Plus在流式输入时，进行匹配验证；其他仪器合并不用
                DataUD.MatchFieldInfo fMatchField;
                fMatchField = new DataUD.MatchFieldInfo();

                fMatchField.strSampleId = result.sampleResult.sampleID == null ? "" : result.sampleResult.sampleID;
                fMatchField.strBarcode = result.sampleResult.barCode == null ? "" : result.sampleResult.barCode;
                fMatchField.iTubeNum = result.sampleResult.tubeNum;
                fMatchField.iRackNum = result.sampleResult.tubeRackNum;

                //1600标准入库
                i = DataSave_U1600Plus(result, strFilePath);

                if (mIsMatch) //需要匹配的场合，保存的是原生数据表的id，不是组合
                {
                    // Dictionary.Add throws if the same key is already pending.
                    mMatchDic.Add(i, fMatchField);
                }
            }
            else
            {
                //UD2000合并入库
                i = DataSave_UD2000(result, strFilePath);
            }

            return i;
        }

        /// <summary>
        ///     匹配模式
        /// </summary>
        public static void SetMatchState(bool needMatch)
        {
            mIsMatch = needMatch;
        }

        #endregion

        #region 查询数据

        /// <summary>
        ///     获取一条干化学数据
        /// </summary>
        public static DataUD.DryChemistryInfo GetDryChemistry(int iDryKey)
        {
            var iB = new DataUD.DryChemistryInfo();
            // An id of -1 tells callers the key was not found; the other fields stay at their
            // defaults.
            iB.iDryChemistryId = -1; ;

            var dboper = new DrychemistryinfoOP();
            var fB = dboper.ByIdentification(iDryKey);
            if (fB != null)
            {
                iB.iDryChemistryId = fB.id;
                iB.strWbc = fB.wbc;
                iB.strKet = fB.ket;
                iB.strNit = fB.nit;
                iB.strUro = fB.uro;
                iB.strBil = fB.bil;
                iB.strPro = fB.pro;
                iB.strGlu = fB.glu;
                iB.strSg = fB.sg;
                iB.strBld = fB.bld;
                iB.strPh = fB.ph;
                iB.strVc = fB.vc;
                iB.strCr = fB.cr;
                iB.strCa = fB.ca;
                iB.strMa = fB.ma;
                iB.strAcr = fB.acr;
                iB.strPcr = fB.pcr;
                iB.strDryImgPath = fB.dryimgpath;
            }

            return iB;
        }

        /// <summary>
        ///     获取合并样本数据
        /// </summary>
        public static DataUD.CombinedSampleInfo GetSample(int sampleDBKeyID)
        {
            // Returned unchanged when the row is missing.
            var infoProduct = new DataUD.CombinedSampleInfo(0);

            var dboperProduct = new CombinedsampleinfoOP();
            var fProduct = dboperProduct.ByIdentification(sampleDBKeyID);
            if (fProduct != null)
            {
                infoProduct = ToDataCommStruct(fProduct);
            }

            return infoProduct;
        }

        /// <summary>
        ///     获取一个时间段内的产品信息
        /// </summary>
        public static List<DataUD.CombinedSampleInfo> GetSamples(DateTime startTime, DateTime endTime)
        {
            // Returns null, not an empty list, when the query returns null.
            List<DataUD.CombinedSampleInfo> lisprosInfo = null;

            var dboperpros = new CombinedsampleinfoOP();
            var lispros = dboperpros.BySampleStartEndTime(startTime, endTime);
            if (lispros != null)
            {
                lisprosInfo = new List<DataUD.CombinedSampleInfo>();
                for (var k = 0; k < lispros.Count; k++)
                {
                    lisprosInfo.Add(ToDataCommStruct(lispros[k]));
                }
            }

            return lisprosInfo;
        }

        private static DataUD.CombinedSampleInfo ToDataCommStruct(Combinedsampleinfo sam)
        {
            return new DataUD.CombinedSampleInfo(0)
            {
                iSampleDBKey = sam.id,
                strDevUuid = sam.devid,
                strSampleUuid = sam.sampleuuid,
                strSampleId = sam.sampleid,
                iTubeNum = sam.tubeno,
                iTubeRackNum = sam.rackno,
                strBarcode = sam.barcode,
                strApplyDoctor = sam.applydoc,
                strDetectionDoctor = sam.detectdoc,
                strClinicaldiagnosis = sam.clinicaldiagnosis,
                dtDetectionDate = sam.sampletime,
                bAudit = sam.isaudit == 0 ? false : true,
                bPrint = sam.isprint == 0 ? false : true,
                bTrans = sam.istrans == 0 ? false : true,
                bState = sam.state == 0 ? false : true,
                iTestType = sam.testtype,
                iErrCode = sam.errcode,
                iPatientDBKey = sam.patientinfoid,
                strBVdbkeyids = sam.drychemistrydbkeyids,
                strTangibledbkeyids = sam.tangibledbkeyids,
                strSerialNum = sam.serialnum,
                iMatchType = sam.matchtype,
                iPlusId = sam.plusid,
                iUdId = sam.udid
            };
        }

        private static DataUD.OriginalSampleInfo ToDataCommStruct(Originalsampleinfo sam)
        {
            return new DataUD.OriginalSampleInfo(0)
            {
                iSampleDBKey = sam.id,
                strDevUuid = sam.devid,
                strSampleUuid = sam.devid,
                strSampleId = sam.sampleid,
                iTubeNum = sam.tubeno,
                iRackNum = sam.rackno,
                strBarcode = sam.barcode,
                strApplyDoctor = sam.applydoc,
                strDetectionDoctor = sam.detectdoc,
                strClinicaldiagnosis = sam.clinicaldiagnosis,
                dtDetectionDate = sam.sampletime,
                bAudit = sam.isaudit == 0 ? false : true,
                bPrint = sam.isprint == 0 ? false : true,
                bTrans = sam.istrans == 0 ? false : true,
                bState = sam.state == 0 ? false : true,
                iTestType = sam.testtype,
                iErrCode = sam.errcode,
                iPatientDBKey = sam.patientinfoid,
                strBVdbkeyids = sam.drychemistrydbkeyids,
                strTangibledbkeyids = sam.tangibledbkeyids,
                strSerialNum = sam.serialnum
            };
        }


        /// <summary>
        ///     将通用显示数据结构转换为数据库结构
        /// </summary>
        private static Combinedsampleinfo ToDbStruct(DataUD.CombinedSampleInfo sam)
        {
            var info = new Combinedsampleinfo();

            info.id = sam.iSampleDBKey;
            info.devid = sam.strDevUuid;
            info.sampleuuid = sam.strSampleUuid;
            info.sampleid = sam.strSampleId;
            info.tubeno = (short)sam.iTubeNum;
            info.rackno = (short)sam.iTubeRackNum;
            info.barcode = sam.strBarcode;
            info.applydoc = sam.strApplyDoctor;
            info.detectdoc = sam.strDetectionDoctor;
            info.clinicaldiagnosis = sam.strClinicaldiagnosis;
            info.sampletime = sam.dtDetectionDate;
            info.isaudit = (short)(sam.bAudit ? 1 : 0);
            info.isprint = (short)(sam.bPrint ? 1 : 0);
            info.istrans = (short)(sam.bTrans ? 1 : 0);
            info.state = (short)(sam.bState ? 1 : 0);
            info.testtype = (short)sam.iTestType;
            info.errcode = (short)sam.iErrCode;
            info.patientinfoid = sam.iPatientDBKey;
            info.drychemistrydbkeyids = sam.strBVdbkeyids;
            info.tangibledbkeyids = sam.strTangibledbkeyids;
            info.serialnum = sam.strSerialNum;
            info.matchtype = (short)sam.iMatchType;
            info.plusid = sam.iPlusId;
            info.udid = sam.iUdId;

            return info;
        }

        // 获取一条管型数据
        public static DataUD.TangibleInfo GetTangible(int iTanKey)
        {
            var iB = new DataUD.TangibleInfo();
            iB.iTanibleId = -1;

            var dboper = new TangibleinfoOP();
            var fB = dboper.ByIdentification(iTanKey);
            if (fB != null)
            {
                iB.iTanibleId = fB.id;
                iB.strBact = fB.bact;
                iB.strCast = fB.cast;
                iB.strCond = fB.cond;
                iB.strDebris = fB.debris;
                iB.strEc = fB.ec;
                iB.strHyCast = fB.hy_cast;
                iB.strLysedRbc = fB.lysed_rbc;
                iB.strMucus = fB.mucus;
                iB.strNlRbc = fB.nl_rbc;
                iB.strNonSec = fB.non_sec;
                iB.strOp = fB.op;
                iB.strOsmo = fB.osmo;
                iB.strPathCast = fB.path_cast;
                iB.strRbc = fB.rbc;
                iB.strRtec = fB.rtec;
                iB.strSperm = fB.sperm;
                iB.strSquaEc = fB.squa_ec;
                iB.strTemp = fB.temp;
                iB.strTranEc = fB.tran_ec;
                iB.strWbc = fB.wbc;
                iB.strWbcClumps = fB.wbcclumps;
                iB.strXtal = fB.xtal;
                iB.strYlc = fB.ylc;
                iB.strTangibleImgPath = fB.tangibleimgpath;
            }

            return iB;
        }

        public static List<DataUD.OriginalSampleInfo> GetOriginalSampleInfoList(List<int> ids)
        {
            var lis = new List<DataUD.OriginalSampleInfo>();

            var dboper = new OriginalsampleinfoOP();
            var fPrint = dboper.ByIdentifications(ids);
            if (fPrint != null && fPrint.Count > 0)
            {
                foreach (var fP in fPrint)
                {
                    lis.Add(ToDataCommStruct(fP));
                }
            }

            return lis;
        }

        public static DataUD.OriginalSampleInfo GetOriginalSampleInfo(int id)
        {
            var ret = new DataUD.OriginalSampleInfo(0);

            var dboper = new OriginalsampleinfoOP();
            var fPrint = dboper.ByIdentification(id);
            if (fPrint != null)
            {
                ret = ToDataCommStruct(fPrint);
            }

            return ret;
        }

        public static void UpdateCombinedSample(int combinedKey, int udId, string tangibledbkeyids, int testType)
        {
            var dboper = new CombinedsampleinfoOP();
            var item = dboper.ByIdentification(combinedKey);
            // Throws NullReferenceException if combinedKey has no row. A nonzero return from
            // Update is treated as failure.
            item.udid = udId;
            item.tangibledbkeyids = tangibledbkeyids;
            item.testtype = (short)testType;
            int iret = dboper.Update(combinedKey, item);
            if (iret != 0)
                xlog.log4.LogError("组合样本表更新数据库失败." + dboper.GetLastErr());
        }

        public static void DeleteCombinedSample(int combinedKey)
        {
            var dboper = new CombinedsampleinfoOP();
            var item = dboper.ByIdentification(combinedKey);
            // Delete returning nonzero is logged as failure; nothing is thrown.
            int iret = dboper.Delete(combinedKey);
            if (iret != 0)
                xlog.log4.LogError("组合样本表删除数据库失败." + dboper.GetLastErr());
        }

        /// <summary>
        /// 初始化数据库
        /// </summary>
        public static void InitDB()
        {
            var connectStr = xconfig.ud.GetDBConnect();
            var dbName = "ipu_ud";

            // A null helper or a failed Init is only logged, so callers carry on without a working
            // database.
            var helper = MyFactory.CreateDB();
            if (helper == null)
            {
                log4.LogError("初始化数据库失败. 数据库名：" + dbName);
            }
            else
            {
                try
                {
                    helper.Init(connectStr, dbName);
                    log4.LogInfo("数据库连接成功. 数据库名：" + dbName);
                }
                catch (Exception ex)
                {
                    log4.LogError("数据库连接失败:" + ex.ToString() + "数据库名：" + dbName, ex);
                }
            }
        }

        #endregion
    }
}
