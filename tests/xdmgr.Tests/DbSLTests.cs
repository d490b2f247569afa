/*
 * Checks dbSL's storage of SL1000 results. DataSave turns an xjson.sl1000 Result into a sample row
 * plus rule, BV (dry chemistry) and tangible rows. The sample keeps the keys of those rows as text
 * lists such as |3|7. Each test opens the test databases and tags its rows with a random id, so
 * leftovers from earlier runs do not match. Rows are read back through the Get methods. Grade
 * dictionary rows inserted first decide the symbol and description fields returned with each
 * grade. A key that matches no row is expected to give an object whose key is -1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using xjson.sl1000;
using Xunit;
using CellType = xconfig.sl.SL1000_CellType;

namespace xdmgr.Tests
{
    public class DbSLTests
    {
        static string Uid(string tag)
        {
            // The tag plus ten hex digits of a new GUID: with tag J7, a 12-character id. The first
            // test searches with Substring(2, 6), six characters from inside the random part.
            return tag + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        static DryChemicalDataInfo Dry(string name, short grade)
        {
            // The reflect and sys values are built from the grade, e.g. grade 37 gives "r37" and
            // "37", so they can be matched on read-back.
            return new DryChemicalDataInfo { itemName = name, result_grade = grade, result_reflect = "r" + grade, result_sys = "" + grade };
        }

        static TangibleValueResultInfo Cell(CellType type, int grade, int count)
        {
            return new TangibleValueResultInfo { cellType = type, result_grade = grade, statistical = count, average = "3.5" };
        }

        /// <summary>A NormalSample result as an SL1000 sends it; sampleTime "" lets DataSave take the time.</summary>
        static Result Sl(string uuid, string sampleId, string barcode, string time, int retest, DryChemicalDataInfo[] dry, params TangibleValueResultInfo[] cells)
        {
            // retest becomes the rule's reDetectionFlag, which the retest test reads back. bvCard
            // is fixed at 1.
            return new Result
            {
                sampleResult = new SampleResultInfo { testType = DetectionType.NormalSample, sampleUuid = uuid, sampleID = sampleId, barCode = barcode, sampleTime = time, devUuid = "dev1", lot = "", errDesc = "" },
                detectionRule = new DetectionRuleInfo(0) { reDetectionFlag = retest, bvCard = 1 },
                dryChemicalResult = new DryChemicalResultInfo { imagePath = "bv.png", dryChemicalData = dry.ToList() },
                lisTangibleValueResult = cells.ToList(),
            };
        }

        static void DryGrade(string item, int grade, string symbol, bool positive)
        {
            // The descriptions and conventional unit carry the grade, e.g. "en37", "cn37" and
            // "u37". They come back as the third to fifth fields of a grade list.
            dbSL.InsertDicDryGrade(new DataSL.DicDryGInfo(0) { strItemName = item, iGrade = grade, strSymbolUnit = symbol, bIsPositive = positive, bIsRefer = true, strDescribe_en = "en" + grade, strDescribe_cn = "cn" + grade, strConventionalUnit = "u" + grade });
        }

        static int Key(string list)
        {
            // The last key of a |key|key list is the one appended most recently: "|3|7" gives 7.
            return int.Parse(list.Split('|').Last());
        }

        [Fact]
        public void SlResultSavedAndReadBackForTheGui()
        {
            TestDb.Open();
            string u = Uid("J7");
            // Two pH grades are registered so that the sixth field of the pH list can be checked
            // to name the symbols of both.
            DryGrade("pH", 36, "-36", false);
            DryGrade("pH", 37, "+37", true);
            DryGrade("NAG", 38, "+38", true);
            dbSL.InsertDicTangibleGrade(new DataSL.DicTangibleGInfo(0) { iItemType = (int)CellType.LEUK, iGrade = 37, strSymbolUnit = "L37", bIsPositive = true, bIsRefer = true, strDescribe_en = "few", strDescribe_cn = "少" });

            // DataSave returns the sample key as a uint.
            uint key = dbSL.DataSave(Sl(u, u, "B" + u, "2031-05-06 14:15:16", 0, new[] { Dry("pH", 37), Dry("NAG", 38) }, Cell(CellType.LEUK, 37, 12)), "files");

            DataComm.SampleInfo s = dbSL.GetSample((int)key);
            Assert.Equal(u, s.strSampleId);
            // The device's time string is expected to become the detection date.
            Assert.Equal(new DateTime(2031, 5, 6, 14, 15, 16), s.dtDetectionDate);
            Assert.Matches(@"^\|\d+$", s.strRuledbkeyids);
            Assert.Equal(1, dbSL.GetRule(Key(s.strRuledbkeyids)).iBvCard);
            DataSL.BvDetectInfo bv = dbSL.GetBV(Key(s.strBVdbkeyids));
            Assert.Equal(37, bv.iPH_grade);
            Assert.Equal("r37", bv.strPH_reflect);
            // For grade 37, which is marked positive, the list is "*", the symbol, the two
            // descriptions and the unit. The sixth field lists pH symbols separated by commas.
            // Intersect is used because earlier runs may have added more pH grades.
            Assert.Equal(new[] { "*", "+37", "en37", "cn37", "u37" }, bv.lstPHs.Take(5));
            Assert.Equal(new[] { "-36", "+37" }, bv.lstPHs[5].Split(',').Intersect(new[] { "-36", "+37" }));
            Assert.Equal(38, bv.iNAG_grade);
            // No SNA item was sent, so its grade is expected to be -1.
            Assert.Equal(-1, bv.iSNA_grade);
            DataSL.TangibleDetectInfo tan = dbSL.GetTangible(Key(s.strTangibledbkeyids));
            Assert.Equal(37, tan.iLeukocyte_grade);
            Assert.Equal(12, tan.iLeukocyte_total);
            // The fifth field is empty because the tangible grade row has no conventional unit.
            Assert.Equal(new[] { "*", "L37", "few", "少", "" }, tan.lstLeukocyte.Take(5));

            DateTime t = s.dtDetectionDate;
            // found counts this sample among the rows detected within one minute either side of t.
            // It filters by a sample id, an empty second filter, and comma lists of audit states,
            // transfer states and types.
            Func<string, string, string, string, int> found = (id, audit, trans, types) =>
                dbSL.GetSamples(t.AddMinutes(-1), t.AddMinutes(1), id, "", audit, trans, types).Count(x => x.strSampleId == u);
            // A six-character piece from inside the id is expected to match, so the id filter
            // matches on part of the id.
            Assert.Equal(1, found(u.Substring(2, 6), "0", "0,1", "0,1,2"));
            // Each of the next three checks replaces one list with one lacking 0 and finds
            // nothing. This shows a new sample starts with audit state, transfer state and type
            // all 0.
            Assert.Equal(0, found(u, "1", "0,1", "0,1,2"));
            Assert.Equal(0, found(u, "0,1", "1", "0,1,2"));
            Assert.Equal(0, found(u, "0,1", "0,1", "1,2"));
            Assert.True(dbSL.UpdateSample_AuditState((int)key, true));
            // After the audit update, the sample is expected under audit "1" and no longer needs
            // the 0 in the audit list.
            Assert.Equal(1, found(u, "1", "0", "0"));
            Assert.Single(dbSL.GetSamples(t.AddMinutes(-1), t.AddMinutes(1), "0"), x => x.strSampleId == u);

            // The target row's key is stored on the QC lot as iNegativeFunctionalityId. Reading
            // the lot back gives GetQcTargetValue that key, and ok becomes true when the row
            // exists.
            int target = dbSL.InsertQcTargetValueInfo(new DataSL.QcTargetValueInfo { strBarcode = u, iPhMin = 5, iPhTarget = 6, iPhMax = 7, dLeukocyteTarget = 2.5 });
            int reg = dbSL.InsertQcRegisterInfo(new DataSL.QcRegisterInfo { strLot = u, iNegativeFunctionalityId = target, dtEffectiveData = new DateTime(2031, 1, 2) });
            Assert.Contains(dbSL.GetQcRegisterLst(), r => r.iKeyId == reg && r.strLot == u && r.dtEffectiveData == new DateTime(2031, 1, 2));
            bool ok = false;
            DataSL.QcTargetValueInfo tv = dbSL.GetQcTargetValue(ref ok, dbSL.GetQcRegister(reg).iNegativeFunctionalityId);
            Assert.True(ok);
            Assert.Equal(new[] { 5, 6, 7 }, new[] { tv.iPhMin, tv.iPhTarget, tv.iPhMax });
            Assert.Equal(2.5, tv.dLeukocyteTarget);

            dbSL.SaveDryGradeVersion(u + "a");
            dbSL.SaveDryGradeVersion(u + "b");
            dbSL.SaveTangibleGradeVersion(u + "t");
            // Of two saved dry grade versions, the later one, ending in b, is expected back.
            Assert.Equal(u + "b", dbSL.GetDryGradeVersion().strVersions);
            Assert.Equal(u + "t", dbSL.GetTangibleGradeVersion().strVersions);

            var diag = new DataSL.DicBvDiagInfo(0) { strDiagnose = u };
            diag.lstPHs.AddRange(new[] { "+", "++" });
            // GetDicBvDiags is expected to map each key to its diagnosis text, and ContainDiagnose
            // to look up by that text.
            int dk = dbSL.InsertDicBvDiag(diag);
            Assert.Equal(new[] { "+", "++" }, dbSL.GetDicBvDiag(dk).lstPHs);
            Assert.Equal(u, dbSL.GetDicBvDiags()[dk]);
            Assert.True(dbSL.ContainDiagnose(u));
            Assert.True(dbSL.DeleteDicBvDiags(dk));
            Assert.False(dbSL.ContainDiagnose(u));
        }

        [Fact]
        public void DataSave_SameUuidAgain_KeepsOneSample_AppendsKeys_MarksRuleRetested()
        {
            TestDb.Open();
            string u = Uid("RS");

            // Retest flag 1 with an empty sample id, barcode and time.
            uint key = dbSL.DataSave(Sl(u, "", "", "", 1, new[] { Dry("LE", 1) }), "files");
            DataComm.SampleInfo s = dbSL.GetSample((int)key);
            // No sample id or time from the device: both come from the clock, in 24-hour form.
            Assert.StartsWith("AutoID_", s.strSampleId);
            DateTime auto = DateTime.ParseExact(s.strSampleId.Substring(7), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            Assert.InRange(auto, DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(1));
            Assert.InRange(s.dtDetectionDate, DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(1));
            // A sample saved with retest flag 1 is expected to get retest state 2.
            Assert.Equal(2, s.iReTestState);
            int rule = Key(s.strRuledbkeyids);
            Assert.Equal(1, dbSL.GetRule(rule).iReDetectionFlag);

            // The retest comes without a retest flag or an image; the rule is marked retested.
            Result retest = Sl(u, "", "", "", 0, new[] { Dry("LE", 1) });
            retest.dryChemicalResult.imagePath = null;
            Assert.Equal(key, dbSL.DataSave(retest, "files"));
            DataComm.SampleInfo again = dbSL.GetSample((int)key);
            // The rule list keeps its single first key, while the BV list gains a second key after
            // the first.
            Assert.Equal("|" + rule, again.strRuledbkeyids);
            Assert.Matches(@"^\|\d+\|\d+$", again.strBVdbkeyids);
            Assert.StartsWith(s.strBVdbkeyids + "|", again.strBVdbkeyids);
            Assert.Equal(2, dbSL.GetRule(rule).iReDetectionFlag);

            // No uuid: no sample is stored, and nothing is linked to it.
            Assert.Equal(0u, dbSL.DataSave(Sl("", "", "", "", 0, new[] { Dry("LE", 1) }), "files"));
        }

        [Fact]
        public void KeyLists_AreAppendedAsPipeThenKey()
        {
            TestDb.Open();
            int key = dbSL.InsertSample(new DataComm.SampleInfo(0) { strSampleId = Uid("KL"), strRuledbkeyids = "|3" });

            // Appending 7 to "|3" gives "|3|7". Appending 5 to an empty list gives "|5".
            dbSL.UpdateSample_ruledbkeyids(key, 7);
            dbSL.UpdateSample_diagnosisdbkeyids(key, 5);

            Assert.Equal("|3|7", dbSL.GetSample(key).strRuledbkeyids);
            Assert.Equal("|5", dbSL.GetSample(key).strDiagnosisdbkeyids);
            Assert.True(dbSL.DeleteSample(key));
            // Appending to a deleted sample is expected not to bring it back: the read still finds
            // no row.
            dbSL.UpdateSample_ruledbkeyids(key, 8);
            Assert.Equal(-1, dbSL.GetSample(key).iSampleDBKey);
        }

        [Fact]
        public void GradeStrings_KeepSixFields_WhenTheGradeIsUnknownOrMissing()
        {
            TestDb.Open();
            string u = Uid("GS");

            // GUS grade 99 has no dictionary row, and both cells are sent with grade -1 and a
            // count of 4.
            uint key = dbSL.DataSave(Sl(u, u, "", "2031-05-07 10:00:00", 0, new[] { Dry("GUS", 99) }, Cell(CellType.LEUK, -1, 4), Cell(CellType.UNCONFIRM, -1, 4)), "files");
            DataComm.SampleInfo s = dbSL.GetSample((int)key);

            List<string> gus = dbSL.GetBV(Key(s.strBVdbkeyids)).lstGUSs;
            // The unknown grade still gives six fields, the first five empty.
            Assert.Equal(6, gus.Count);
            Assert.Equal(new[] { "", "", "", "", "" }, gus.Take(5));
            DataSL.TangibleDetectInfo tan = dbSL.GetTangible(Key(s.strTangibledbkeyids));
            // For grade -1, leukocytes are expected to give one empty field but unconfirmed cells
            // six. The average is expected as 0.0 instead of the sent 3.5, and the total as 0
            // instead of the sent 4.
            Assert.Equal(new[] { "" }, tan.lstLeukocyte);
            Assert.Equal("0.0", tan.strLeukocyte_average);
            Assert.Equal(0, tan.iLeukocyte_total);
            Assert.Equal(Enumerable.Repeat("", 6), tan.lstUnconfirm);
        }

        [Fact]
        public void DataSave_LinksThePatientByBarcode_ButNotByAnEmptyOne()
        {
            TestDb.Open();
            string u = Uid("PB");
            int pid = dbSL.InsertPatient(new DataSL.PatientInfo(0) { strName = "n" + u, strBarcode = u });
            // A patient without a barcode lets the test check that an empty barcode links to
            // nobody. 0 is the expected key for no patient.
            dbSL.InsertPatient(new DataSL.PatientInfo(0) { strName = "nobarcode" });

            uint withCode = dbSL.DataSave(Sl(u + "a", u + "a", u, "2031-05-07 11:00:00", 0, new DryChemicalDataInfo[0]), "files");
            uint without = dbSL.DataSave(Sl(u + "b", u + "b", "", "2031-05-07 11:00:00", 0, new DryChemicalDataInfo[0]), "files");

            Assert.Equal(pid, dbSL.GetSample((int)withCode).iPatientDBKey);
            Assert.Equal("n" + u, dbSL.GetPatient(pid).strName);
            Assert.Equal(0, dbSL.GetSample((int)without).iPatientDBKey);
        }

        [Fact]
        public void MissingKeys_GiveMinusOne()
        {
            TestDb.Open();
            const int none = int.MaxValue - 7;
            bool ok = true;

            Assert.Equal(-1, dbSL.GetSample(none).iSampleDBKey);
            Assert.Equal(-1, dbSL.GetRule(none).iDBKeyID);
            Assert.Equal(-1, dbSL.GetDiagnosis(none).iKeyID);
            Assert.Equal(-1, dbSL.GetPatient(none).iPatientDBKey);
            Assert.Equal(-1, dbSL.GetBV(none).iKeyID);
            Assert.Equal(-1, dbSL.GetTangible(none).iDBKey);
            Assert.Equal(-1, dbSL.GetQcBVInfo(none).iQcBVId);
            Assert.Equal(-1, dbSL.GetQcTangibleInfo(none).iDBKey);
            Assert.Equal(-1, dbSL.GetDicDryGrade(none).iKeyID);
            Assert.Equal(-1, dbSL.GetDicDryGrade("pH", 9999).iKeyID);
            Assert.Equal(-1, dbSL.GetDicTangibleGrade(none).iKeyID);
            Assert.Equal(-1, dbSL.GetDicBvDiag(none).iKeyId);
            // GetQcTargetValue reports a missing row through ok, not through a -1 key.
            dbSL.GetQcTargetValue(ref ok, none);
            Assert.False(ok);
            Assert.False(dbSL.DeleteQcRegister(none));
            Assert.Equal(-1, dbUD.GetDryChemistry(none).iDryChemistryId);
            Assert.Equal(-1, dbUD.GetTangible(none).iTanibleId);
        }

        [Fact]
        public void UpdateStripInfos_RunsAgain_AndTakesNewItems()
        {
            TestDb.Open();
            new matchcommon("");
            // UpdateStripInfos runs before the new BV item is saved and again after it. The second
            // call is expected to reload xconfig.sl.stripItemInfos, where item type 9107 then
            // shows the new name.
            matchsl.UpdateStripInfos();
            var item = new DataComm.ItemInfo(0) { strStriptype = "BV", iItemtype = 9107, iLevel = 1, strItemname = Uid("SI") };
            dbComm.SaveItemInfo("BV", new List<DataComm.ItemInfo> { item });

            matchsl.UpdateStripInfos();

            Assert.Equal(item.strItemname, xconfig.sl.stripItemInfos[xconfig.sl.StripType.BV][9107].itemname);
        }
    }
}
