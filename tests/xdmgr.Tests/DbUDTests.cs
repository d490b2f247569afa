/*
 * Tests how dbUD combines a U1600 plus chemistry result and a UD2000 particle result for one
 * sample. Each test builds results with Ud and saves them through DataSave with matching on or
 * off. It then reads back the combined row and the dry-chemistry, tangible and original rows
 * linked by the keys that row holds. Match state and the match dictionary are shared by every
 * caller of dbUD, so each test sets both before saving, and the first test restores them in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using xjson.sl1000;
using Xunit;

namespace xdmgr.Tests
{
    public class DbUDTests
    {
        /// <summary>A U1600 plus chemistry result (one item) or a UD2000 particle result (one item).</summary>
        static Result Ud(string sampleId, string barcode, DateTime time, bool chemistry)
        {
            return new Result
            {
                sampleResult = new SampleResultInfo { testType = chemistry ? DetectionType.normal : DetectionType.precision, sampleID = sampleId, barCode = barcode, tubeNum = 3, tubeRackNum = 4, sampleTime = time.ToString("yyyy-MM-dd HH:mm:ss"), devUuid = chemistry ? "plus" : "ud", errDesc = "" },
                dryChemicalResult = new DryChemicalResultInfo
                {
                    imagePath = "dry.png",
                    dryChemicalData = chemistry ? new List<DryChemicalDataInfo> { new DryChemicalDataInfo { itemName = "PH", result_grade = 2, result_sys = "6.5", result_si = "si", result_conv = "cv", result_eng = "en", result_reflect = "rf" } } : null,
                },
                lisTangibleValueResult = chemistry ? null : new List<TangibleValueResultInfo> { new TangibleValueResultInfo { itemName = "RBC", result_sys = "12" } },
            };
        }

        [Fact]
        public void ChemistryAndParticleResultsPairedReadAndDeleted()
        {
            TestDb.Open();
            // A random eight-hex-digit suffix keeps the barcode unique across runs, so the Single
            // lookup over the time window finds only this test's row.
            string id = "J8" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var t = new DateTime(2031, 6, 7, 8, 9, 10);
            // Clearing the dictionary and turning matching on lets the later particle save join
            // the earlier chemistry save by its sample id and barcode.
            dbUD.ClearMatchDic();
            dbUD.SetMatchState(true);
            try
            {
                int plus = dbUD.DataSave(Ud(id, id, t, true), "files", 0);
                // The particle result, thirty seconds later, is merged into the chemistry result's
                // combined row, so DataSave returns the key from the plus save.
                Assert.Equal(plus, dbUD.DataSave(Ud(id, id, t.AddSeconds(30), false), "files", 1));
            }
            finally
            {
                // Matching is switched off and the dictionary cleared even when a save throws, so
                // later tests never pair against this sample.
                dbUD.SetMatchState(false);
                dbUD.ClearMatchDic();
            }

            // A window of one minute either side of t covers both saves, at t and at t plus 30
            // seconds.
            DataUD.CombinedSampleInfo c = dbUD.GetSamples(t.AddMinutes(-1), t.AddMinutes(1)).Single(x => x.strBarcode == id);
            // A paired row reports test type 2, while the unpaired chemistry row in the next test
            // reports 0.
            Assert.Equal(2, c.iTestType);
            Assert.Equal(t, c.dtDetectionDate);
            // The PH item is stored as grade, sys, si, conv, eng and reflect joined by '|'. Grade
            // 2 and "6.5" from Ud therefore read back as "2|6.5|si|cv|en|rf".
            Assert.Equal("2|6.5|si|cv|en|rf", dbUD.GetDryChemistry(int.Parse(c.strBVdbkeyids)).strPh);
            Assert.Equal("12", dbUD.GetTangible(int.Parse(c.strTangibledbkeyids)).strRbc);
            // The original rows come back in the order of the key list, so the plus device comes
            // before the ud device.
            List<DataUD.OriginalSampleInfo> originals = dbUD.GetOriginalSampleInfoList(new List<int> { c.iPlusId, c.iUdId });
            Assert.Equal(new[] { "plus", "ud" }, originals.Select(o => o.strDevUuid));
            Assert.Equal(c.strSampleId, dbUD.GetSample(c.iSampleDBKey).strSampleId);

            // Deleting the combined row removes it from both the single lookup and the range query
            // checked below.
            dbUD.DeleteCombinedSample(c.iSampleDBKey);

            // A missing row is returned as an empty info whose key is 0, not as null.
            Assert.Equal(0, dbUD.GetSample(c.iSampleDBKey).iSampleDBKey);
            Assert.DoesNotContain(dbUD.GetSamples(t.AddMinutes(-1), t.AddMinutes(1)), x => x.strBarcode == id);
        }

        /// <summary>
        /// With matching off, a chemistry save and a particle save with the same ids stay apart.
        /// </summary>
        [Fact]
        public void WithoutMatching_EachResultKeepsItsOwnCombinedRow_AndSerialsAdvance()
        {
            TestDb.Open();
            string id = "UM" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var t = new DateTime(2031, 6, 8, 8, 0, 0);
            dbUD.SetMatchState(false);
            dbUD.ClearMatchDic();

            int plus = dbUD.DataSave(Ud(id, id, t, true), "files", 0);
            // The third argument differs between the chemistry save (0) and the particle save (1),
            // as in the paired test.
            int ud = dbUD.DataSave(Ud(id, id, t, false), "files", 1);

            Assert.NotEqual(plus, ud);
            DataUD.CombinedSampleInfo p = dbUD.GetSample(plus), u = dbUD.GetSample(ud);
            // A row holding only chemistry reports test type 0.
            Assert.Equal(0, p.iTestType);
            // The particle-only row has no linked plus result, so its plus id is 0.
            Assert.Equal(0, u.iPlusId);
            // One tangible result gives a single key with no '|' separator.
            Assert.Matches("^[0-9]+$", u.strTangibledbkeyids);
            // Serial numbers are eight-digit and zero-padded, and each save takes the next one.
            // For example, "00000041" is followed by "00000042".
            Assert.Equal((int.Parse(p.strSerialNum) + 1).ToString("D8"), u.strSerialNum);
        }
    }
}
