/*
 * Saves urine analyzer results and reads them back as display structures. Results with device type
 * 0 take the dry chemistry path, which writes a dry chemistry row, an original sample row and a
 * combined sample row. Other types take the tangible path, which writes a tangible row and an
 * original row, then either updates a pending combined row or inserts a new one. The static
 * pending-match dictionary links the two paths: the dry path adds combined ids to it when matching
 * is on, and the tangible path looks entries up and removes them on a hit. Both paths share one
 * latest serial number table, which each save reads and then advances by one.
 */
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
        /// Holds pending combined sample ids from the dry path, keyed by combined row id, each with
        /// the barcode, rack and tube it can be matched on. It is static, so every caller shares
        /// it, and it keeps its entries until ClearMatchDic or a match removes them.
        /// </summary>
        private static Dictionary<int, DataUD.MatchFieldInfo> mMatchDic = new Dictionary<int, DataUD.MatchFieldInfo>();
        /// <summary>
        /// When true, DataSave queues each device type 0 save in mMatchDic. It is set only through
        /// SetMatchState.
        /// </summary>
        private static bool mIsMatch = false;

        /// <summary>
        /// Drops every pending entry, so tangible results saved afterwards can only pair with dry
        /// results saved after this call.
        /// </summary>
        public static void ClearMatchDic()
        {
            mMatchDic.Clear();
        }

        /// <summary>
        /// Writes one device type 0 result and returns the new combined row id. The order matters:
        /// the dry chemistry row is inserted first because both sample rows store its id, and the
        /// original row is inserted before the combined row because the combined row keeps the
        /// original id in plusid.
        /// </summary>
        private static int DataSave_U1600Plus(Result result, string strFilePath)
        {
            int iOriginalId = 0, iCombinedId = 0;

            #region U1600Plus原生样本数据

            // The original and combined records get identical header fields. Null text becomes an
            // empty string, and numeric fields are narrowed to short.
            var sam1600Plus = new Originalsampleinfo();
            var dboperSam = new OriginalsampleinfoOP();

            sam1600Plus.devid = result.sampleResult.devUuid == null ? "" : result.sampleResult.devUuid;
            sam1600Plus.testtype = (short)result.sampleResult.testType;
            sam1600Plus.sampleid = result.sampleResult.sampleID == null ? "" : result.sampleResult.sampleID;
            // A sampleTime that Convert.ToDateTime cannot convert throws here, before any row has
            // been written.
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

            var dry1600Plus = new Drychemistryinfo();
            var dboperDry = new DrychemistryinfoOP();

            // Image path is strFilePath joined with the result's relative path, then every
            // backslash is doubled, e.g. C:\a + x.png becomes C:\\a\\x.png in the stored text.
            dry1600Plus.dryimgpath = System.IO.Path.Combine(strFilePath, result.dryChemicalResult.imagePath ?? "");
            dry1600Plus.dryimgpath = dry1600Plus.dryimgpath.Replace("\\", "\\\\");

            // With no dry items, the row is still inserted, holding only the image path and the
            // default item fields.
            if (result.dryChemicalResult.dryChemicalData != null)
            {
                foreach (var dryItem in result.dryChemicalResult.dryChemicalData)
                {
                    // Each item is flattened to grade|sys|si|conv|eng|reflect, with null parts
                    // left empty. For example, a grade of 2 with sys "+" and no other parts gives
                    // "2|+||||".
                    var grade = dryItem.result_grade.ToString();
                    var sys = dryItem.result_sys == null ? "" : dryItem.result_sys;
                    var si = dryItem.result_si == null ? "" : dryItem.result_si;
                    var conv = dryItem.result_conv == null ? "" : dryItem.result_conv;
                    var eng = dryItem.result_eng == null ? "" : dryItem.result_eng;
                    var reflect = dryItem.result_reflect == null ? "" : dryItem.result_reflect;

                    var allRes = grade + "|" + sys + "|" + si + "|" + conv + "|" + eng + "|" + reflect;

                    // Names are matched after trimming and lower-casing, so " LEU " lands in wbc.
                    // The pairs wbc/leu, acr/ma/cr and pcr/pro/cr are aliases for one column each.
                    // Unknown names are ignored, and a name seen twice keeps the later item.
                    if (dryItem.itemName.Trim().ToLower() == "wbc" || dryItem.itemName.Trim().ToLower() == "leu")
                    {
                        dry1600Plus.wbc = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "ket")
                    {
                        dry1600Plus.ket = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "nit")
                    {
                        dry1600Plus.nit = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "uro")
                    {
                        dry1600Plus.uro = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "bil")
                    {
                        dry1600Plus.bil = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "pro")
                    {
                        dry1600Plus.pro = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "glu")
                    {
                        dry1600Plus.glu = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "sg")
                    {
                        dry1600Plus.sg = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "bld")
                    {
                        dry1600Plus.bld = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "ph")
                    {
                        dry1600Plus.ph = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "vc")
                    {
                        dry1600Plus.vc = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "cr")
                    {
                        dry1600Plus.cr = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "ca")
                    {
                        dry1600Plus.ca = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "ma")
                    {
                        dry1600Plus.ma = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "acr" || dryItem.itemName.Trim().ToLower() == "ma/cr")
                    {
                        dry1600Plus.acr = allRes;
                    }
                    else if (dryItem.itemName.Trim().ToLower() == "pcr" || dryItem.itemName.Trim().ToLower() == "pro/cr")
                    {
                        dry1600Plus.pcr = allRes;
                    }
                }
            }

            // The value returned by Insert is used as the dry row's id and written into both
            // sample rows below.
            var dryId = dboperDry.Insert(dry1600Plus);

            #endregion

            #region 样本流水号处理

            // The serial number comes from the table's latest row and defaults to 1 when there is
            // none. This sample uses that value, and a new row holding value + 1 is inserted after
            // the sample rows, so the next save gets the following number.
            var dboperSerialNum = new LatestserialnumOP();
            var fPlusSerialNum = dboperSerialNum.GetLastSerialNum();
            var iPlusSerialNum = 1;
            if (fPlusSerialNum != null)
            {
                iPlusSerialNum = fPlusSerialNum.serialnum;
            }

            sam1600Plus.drychemistrydbkeyids = dryId.ToString();
            // Pads to eight digits with zeros, so 42 becomes "00000042". Numbers longer than eight
            // digits are left as they are.
            sam1600Plus.serialnum = iPlusSerialNum.ToString().PadLeft(8, '0');
            iOriginalId = dboperSam.Insert(sam1600Plus);

            samCombined.drychemistrydbkeyids = dryId.ToString();
            // Links the combined row back to the original row inserted just above.
            samCombined.plusid = iOriginalId;
            samCombined.serialnum = iPlusSerialNum.ToString().PadLeft(8, '0');
            iCombinedId = dboperCombined.Insert(samCombined);

            // Reading and advancing the serial number are separate calls, and the advance only
            // runs once all three data rows have been inserted.
            var fitem = new Latestserialnum();
            fitem.serialnum = iPlusSerialNum + 1;
            dboperSerialNum.Insert(fitem);


            #endregion

            // The combined id is what DataSave returns and, when matching is on, what it queues in
            // mMatchDic.
            return iCombinedId;
        }

        /// <summary>
        /// Finds the pending combined id that a tangible result should join, or returns 0 for none.
        /// Entries are scanned in dictionary order and the first hit wins. When both barcodes are
        /// non-empty they must be equal after trimming; otherwise rack and tube must both be equal.
        /// For example, a pending entry with an empty barcode at rack 3 tube 5 matches any result
        /// at rack 3 tube 5, while a pending "A1" never matches "A2", even at the same rack and
        /// tube.
        /// </summary>
        private static int FindMatchKey(Result result)
        {
            var strBarcode = result.sampleResult.barCode == null ? "" : result.sampleResult.barCode.Trim();
            int iTubeNum = result.sampleResult.tubeNum,
                iRackNum = result.sampleResult.tubeRackNum;

            // An empty dictionary returns 0 before the config is read, so the fallback below never
            // applies when nothing is pending.
            if (mMatchDic == null || mMatchDic.Count == 0)
            {
                return 0;
            }

            foreach (var pending in mMatchDic)
            {
                // The pending barcode is trimmed as well, so whitespace stored with it does not
                // block a match.
                if (pending.Value.strBarcode.Trim() != "" && strBarcode != "")
                {
                    if (pending.Value.strBarcode.Trim() == strBarcode)
                    {
                        return pending.Key;
                    }
                }
                else
                {
                    if (pending.Value.iRackNum == iRackNum && pending.Value.iTubeNum == iTubeNum)
                    {
                        return pending.Key;
                    }
                }
            }

            // No entry matched. With sample id matching switched off in config, the first key in
            // Keys order is taken anyway, so a tangible result pairs with some pending dry result
            // whenever one exists. Otherwise 0 sends the caller on to insert a standalone combined
            // row.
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
        /// Writes one result of a non-zero device type and returns the id of the combined row it
        /// ends up in, either a pending dry sample's row or a new one. The tangible row is inserted
        /// first so its id can go into the original and combined rows. The serial number is
        /// advanced at the end in both branches.
        /// </summary>
        private static int DataSave_UD2000(Result result, string strFilePath)
        {
            int iTangibleId = 0;
            var tanInfo = new Tangibleinfo();
            var dboperTangible = new TangibleinfoOP();

            if (result.lisTangibleValueResult != null && result.lisTangibleValueResult.Count > 0)
            {
                foreach (var tanItem in result.lisTangibleValueResult)
                {
                    // Item names are trimmed and lower-cased before comparison. Unknown names are
                    // skipped, a repeated name keeps the later value, and result_sys is stored as
                    // given rather than having null replaced with empty text as the dry path does.
                    if (tanItem.itemName.Trim().ToLower() == "bact")
                    {
                        tanInfo.bact = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "cast")
                    {
                        tanInfo.cast = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "cond.")
                    {
                        tanInfo.cond = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "debris")
                    {
                        tanInfo.debris = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "ec")
                    {
                        tanInfo.ec = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "hy.cast")
                    {
                        tanInfo.hy_cast = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "lysed rbc")
                    {
                        tanInfo.lysed_rbc = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "mucus")
                    {
                        tanInfo.mucus = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "nl rbc")
                    {
                        tanInfo.nl_rbc = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "non sec")
                    {
                        tanInfo.non_sec = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "op")
                    {
                        tanInfo.op = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "osmo.")
                    {
                        tanInfo.osmo = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "path.cast")
                    {
                        tanInfo.path_cast = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "rbc")
                    {
                        tanInfo.rbc = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "rtec")
                    {
                        tanInfo.rtec = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "sperm")
                    {
                        tanInfo.sperm = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "squa.ec")
                    {
                        tanInfo.squa_ec = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "temp.")
                    {
                        tanInfo.temp = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "tran ec")
                    {
                        tanInfo.tran_ec = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "wbc")
                    {
                        tanInfo.wbc = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "wbc clumps")
                    {
                        tanInfo.wbcclumps = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "x`tal")
                    {
                        tanInfo.xtal = tanItem.result_sys;
                    }
                    else if (tanItem.itemName.Trim().ToLower() == "ylc")
                    {
                        tanInfo.ylc = tanItem.result_sys;
                    }
                }
            }

            // The stored path is the given folder itself, not joined with an image name, with each
            // backslash doubled as in the dry path.
            tanInfo.tangibleimgpath = strFilePath;
            tanInfo.tangibleimgpath = tanInfo.tangibleimgpath.Replace("\\", "\\\\");
            iTangibleId = dboperTangible.Insert(tanInfo);

            #region 流水号处理

            var dboperSerialNum = new LatestserialnumOP();
            var fSerialNum = dboperSerialNum.GetLastSerialNum();

            var iSerialNum = 1;
            if (fSerialNum != null)
            {
                iSerialNum = fSerialNum.serialnum;
            }

            #endregion

            // The original row gets this save's serial number and the new tangible id, whether or
            // not a match is found afterwards.
            var iOriginalId = 0;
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

                // Empty ids take the tangible id alone; any other value gets "|" and the id
                // appended. For example, "12" becomes "12|31" for tangible id 31.
                if (sam.tangibledbkeyids == "")
                {
                    sam.tangibledbkeyids = iTangibleId.ToString();
                }
                else
                {
                    sam.tangibledbkeyids = sam.tangibledbkeyids + "|" + iTangibleId.ToString();
                }

                sam.serialnum = iSerialNum.ToString().PadLeft(8, '0');
                iOriginalId = dboperSam.Insert(sam);
            }

            //更新组合样本数据
            var samc = new Combinedsampleinfo();
            var dboperSamc = new CombinedsampleinfoOP();

            //查找匹配的样本
            var matchKey = FindMatchKey(result);
            // A non-zero key means a pending dry sample was found. Its combined row is loaded,
            // pointed at this original row through udid, given test type 2 and extended with the
            // tangible id, so one combined row carries both results.
            if (matchKey != 0)
            {
                //找到匹配的样本，则组合
                mMatchDic.Remove(matchKey);
                // The entry has already been removed from mMatchDic at this point, so each queued
                // dry sample is joined by at most one tangible result.
                samc = dboperSamc.ByIdentification(matchKey);

                samc.udid = iOriginalId;
                samc.testtype = 2;
                if (samc.tangibledbkeyids == "")
                {
                    samc.tangibledbkeyids = iTangibleId.ToString();
                }
                else
                {
                    samc.tangibledbkeyids = samc.tangibledbkeyids + "|" + iTangibleId.ToString();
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

                samc.udid = iOriginalId;
                if (samc.tangibledbkeyids == "")
                {
                    samc.tangibledbkeyids = iTangibleId.ToString();
                }
                else
                {
                    samc.tangibledbkeyids = samc.tangibledbkeyids + "|" + iTangibleId.ToString();
                }

                // The new row's id replaces 0 in matchKey, so both branches return the combined
                // row that the tangible data ended up in.
                samc.serialnum = iSerialNum.ToString().PadLeft(8, '0');
                matchKey = dboperSamc.Insert(samc);
            }

            {
                // The serial number is advanced even when the result joined an existing combined
                // row, which keeps its own serial number from the dry save.
                var fitem = new Latestserialnum();
                fitem.serialnum = iSerialNum + 1;
                dboperSerialNum.Insert(fitem);
            }

            return matchKey;
        }

        #region 统一入库

        /// <summary>
        /// Single entry point for saving a result. devType 0 takes the dry chemistry path and, when
        /// matching is on, queues the new combined id for later tangible results. Any other value
        /// takes the tangible path, which may consume a queued id. Both cases return the combined
        /// row id.
        /// </summary>
        public static int DataSave(Result result, string strFilePath, int devType)
        {
            int iCombinedId = 0;

            if (devType == 0)
            {
                //U1600Plus在流式输入时，进行匹配验证；其他仪器合并不用
                DataUD.MatchFieldInfo fMatchField;
                // Match fields are captured before saving. FindMatchKey reads only the barcode,
                // rack and tube; the sample id is stored alongside them.
                fMatchField = new DataUD.MatchFieldInfo();

                fMatchField.strSampleId = result.sampleResult.sampleID == null ? "" : result.sampleResult.sampleID;
                fMatchField.strBarcode = result.sampleResult.barCode == null ? "" : result.sampleResult.barCode;
                fMatchField.iTubeNum = result.sampleResult.tubeNum;
                fMatchField.iRackNum = result.sampleResult.tubeRackNum;

                //1600标准入库
                iCombinedId = DataSave_U1600Plus(result, strFilePath);

                if (mIsMatch) //需要匹配的场合，保存的是原生数据表的id，不是组合
                {
                    // The key queued is the combined row id returned above. Dictionary.Add throws
                    // if that id is already queued, and by then the rows have been written.
                    mMatchDic.Add(iCombinedId, fMatchField);
                }
            }
            else
            {
                //UD2000合并入库
                iCombinedId = DataSave_UD2000(result, strFilePath);
            }

            return iCombinedId;
        }

        /// <summary>
        ///     匹配模式
        /// </summary>
        public static void SetMatchState(bool needMatch)
        {
            // Takes effect on the next device type 0 save. Entries already queued stay in
            // mMatchDic either way.
            mIsMatch = needMatch;
        }

        #endregion

        #region 查询数据

        /// <summary>
        ///     获取一条干化学数据
        /// </summary>
        public static DataUD.DryChemistryInfo GetDryChemistry(int iDryKey)
        {
            // An id of -1 marks a key with no row, and the item fields are then left at their
            // defaults. For a found row, each item column comes back as the pipe-joined text
            // written at save time.
            var info = new DataUD.DryChemistryInfo();
            info.iDryChemistryId = -1; ;

            var dboper = new DrychemistryinfoOP();
            var fRow = dboper.ByIdentification(iDryKey);
            if (fRow != null)
            {
                info.iDryChemistryId = fRow.id;
                info.strWbc = fRow.wbc;
                info.strKet = fRow.ket;
                info.strNit = fRow.nit;
                info.strUro = fRow.uro;
                info.strBil = fRow.bil;
                info.strPro = fRow.pro;
                info.strGlu = fRow.glu;
                info.strSg = fRow.sg;
                info.strBld = fRow.bld;
                info.strPh = fRow.ph;
                info.strVc = fRow.vc;
                info.strCr = fRow.cr;
                info.strCa = fRow.ca;
                info.strMa = fRow.ma;
                info.strAcr = fRow.acr;
                info.strPcr = fRow.pcr;
                info.strDryImgPath = fRow.dryimgpath;
            }

            return info;
        }

        /// <summary>
        ///     获取合并样本数据
        /// </summary>
        public static DataUD.CombinedSampleInfo GetSample(int sampleDBKeyID)
        {
            // A key with no row yields CombinedSampleInfo(0) rather than null.
            var info = new DataUD.CombinedSampleInfo(0);

            var dboper = new CombinedsampleinfoOP();
            var fSample = dboper.ByIdentification(sampleDBKeyID);
            if (fSample != null)
            {
                info = ToDataCommStruct(fSample);
            }

            return info;
        }

        /// <summary>
        ///     获取一个时间段内的产品信息
        /// </summary>
        public static List<DataUD.CombinedSampleInfo> GetSamples(DateTime startTime, DateTime endTime)
        {
            // Returns null, not an empty list, when the query itself returns null. An empty query
            // result gives an empty list.
            List<DataUD.CombinedSampleInfo> lisInfo = null;

            var dboper = new CombinedsampleinfoOP();
            var lisSamples = dboper.BySampleStartEndTime(startTime, endTime);
            if (lisSamples != null)
            {
                lisInfo = new List<DataUD.CombinedSampleInfo>();
                for (var k = 0; k < lisSamples.Count; k++)
                {
                    lisInfo.Add(ToDataCommStruct(lisSamples[k]));
                }
            }

            return lisInfo;
        }

        /// <summary>
        /// Integer flags become bools, with any non-zero value read as true.
        /// </summary>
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

        /// <summary>
        /// Flags are converted the same way, with any non-zero value read as true.
        /// </summary>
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
            // Reverses the combined ToDataCommStruct. Bools are written back as 1 or 0, so a
            // stored flag of 2 that is read and written back becomes 1, and ints are narrowed to
            // short.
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
            // An id of -1 marks a key with no tangible row, and the item fields are then left at
            // their defaults.
            var info = new DataUD.TangibleInfo();
            info.iTanibleId = -1;

            var dboper = new TangibleinfoOP();
            var fRow = dboper.ByIdentification(iTanKey);
            if (fRow != null)
            {
                info.iTanibleId = fRow.id;
                info.strBact = fRow.bact;
                info.strCast = fRow.cast;
                info.strCond = fRow.cond;
                info.strDebris = fRow.debris;
                info.strEc = fRow.ec;
                info.strHyCast = fRow.hy_cast;
                info.strLysedRbc = fRow.lysed_rbc;
                info.strMucus = fRow.mucus;
                info.strNlRbc = fRow.nl_rbc;
                info.strNonSec = fRow.non_sec;
                info.strOp = fRow.op;
                info.strOsmo = fRow.osmo;
                info.strPathCast = fRow.path_cast;
                info.strRbc = fRow.rbc;
                info.strRtec = fRow.rtec;
                info.strSperm = fRow.sperm;
                info.strSquaEc = fRow.squa_ec;
                info.strTemp = fRow.temp;
                info.strTranEc = fRow.tran_ec;
                info.strWbc = fRow.wbc;
                info.strWbcClumps = fRow.wbcclumps;
                info.strXtal = fRow.xtal;
                info.strYlc = fRow.ylc;
                info.strTangibleImgPath = fRow.tangibleimgpath;
            }

            return info;
        }

        public static List<DataUD.OriginalSampleInfo> GetOriginalSampleInfoList(List<int> ids)
        {
            // Unlike GetSamples, this always returns a list, which is empty when no ids match or
            // the lookup returns null.
            var lis = new List<DataUD.OriginalSampleInfo>();

            var dboper = new OriginalsampleinfoOP();
            var fSamples = dboper.ByIdentifications(ids);
            if (fSamples != null && fSamples.Count > 0)
            {
                foreach (var fSample in fSamples)
                {
                    lis.Add(ToDataCommStruct(fSample));
                }
            }

            return lis;
        }

        public static DataUD.OriginalSampleInfo GetOriginalSampleInfo(int id)
        {
            // Falls back to OriginalSampleInfo(0) when the id has no row.
            var ret = new DataUD.OriginalSampleInfo(0);

            var dboper = new OriginalsampleinfoOP();
            var fSample = dboper.ByIdentification(id);
            if (fSample != null)
            {
                ret = ToDataCommStruct(fSample);
            }

            return ret;
        }

        public static void UpdateCombinedSample(int combinedKey, int udId, string tangibledbkeyids, int testType)
        {
            // The row is loaded, three fields are overwritten and the whole row is written back. A
            // non-zero Update result is logged together with the last database error, and nothing
            // is returned to the caller.
            var dboper = new CombinedsampleinfoOP();
            var item = dboper.ByIdentification(combinedKey);
            item.udid = udId;
            item.tangibledbkeyids = tangibledbkeyids;
            item.testtype = (short)testType;
            int iret = dboper.Update(combinedKey, item);
            if (iret != 0)
                xlog.log4.LogError("组合样本表更新数据库失败." + dboper.GetLastErr());
        }

        /// <summary>
        /// A non-zero Delete result is logged together with the last database error, and nothing is
        /// returned to the caller.
        /// </summary>
        public static void DeleteCombinedSample(int combinedKey)
        {
            var dboper = new CombinedsampleinfoOP();
            int iret = dboper.Delete(combinedKey);
            if (iret != 0)
                xlog.log4.LogError("组合样本表删除数据库失败." + dboper.GetLastErr());
        }

        /// <summary>
        /// 初始化数据库
        /// </summary>
        public static void InitDB()
        {
            // Reads the connection string from config and opens the fixed database ipu_ud. A null
            // factory result or an exception from Init is only logged, so the caller carries on
            // either way.
            var connectStr = xconfig.ud.GetDBConnect();
            var dbName = "ipu_ud";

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
