/*
 * Checks how stored results become LIS messages. Sample builds a minimal Result, and each test
 * saves results through dbSL or dbUD. It then calls a matchsl send method inside Lis, which
 * listens on the configured LIS port and returns the first line the back end wrote. The test
 * deserializes that line as a LibXLis sample or QC sample, and Lines flattens its items to "InId
 * ItemId Value Value2" for comparison. The constructor seeds a leukocyte item into dbComm only
 * once per process, through the static mSeeded flag, because TG_ item ids are taken from that
 * item's short name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;
using xjson.sl1000;
using Xunit;
using static xconfig.sl;

namespace xdmgr.Tests
{
    /// <summary>
    /// Stored results forwarded to the LIS, which a TcpListener on the configured port plays.
    /// </summary>
    public class LisTests
    {
        /// <summary>
        /// The flag is static because each test gets a new instance, while the seeded item has to
        /// be stored only once.
        /// </summary>
        static bool mSeeded = false;

        public LisTests()
        {
            Backend.Start();
            // Every instance still starts the back end, even when the seeding is skipped.
            if (mSeeded) return;
            mSeeded = true;
            // The level-1 leukocyte item of the microscopy strip, which names its TG_ lines.
            dbComm.SaveItemInfo("Tangiable", new List<DataComm.ItemInfo> { new DataComm.ItemInfo(0) { strStriptype = "Tangiable", iItemtype = (int)SL1000_CellType.LEUK, iLevel = 1, strItemname = "Leukocyte", strSimplename_en = "WBC" } });
        }

        static Result Sample(DetectionType type, string id, string barcode)
        {
            return new Result
            {
                sampleResult = new SampleResultInfo { testType = type, sampleUuid = id, sampleID = id, barCode = barcode, tubeNum = 3, tubeRackNum = 1, sampleTime = "2026-12-13 10:00:00", devUuid = "dev-lis", lot = "L1", errDesc = "" },
                detectionRule = new DetectionRuleInfo(0)
            };
        }

        /// <summary>Calls send while the LIS listens; gives the line the LIS received, or null if none came.</summary>
        static string Lis(Func<bool> send, out bool sent)
        {
            // The listener is started before send is called, so the back end's connection attempt
            // finds it.
            var lis = new TcpListener(IPAddress.Loopback, xconfig.common.GetTransNet_lisPort());
            lis.Start();
            try
            {
                sent = send();
                // Pending after send shows whether the back end connected at all. When it did not,
                // as with a missing key, the result is null.
                if (!lis.Pending()) return null;
                using (var client = lis.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream()))
                {
                    // The whole message is read as one line.
                    return reader.ReadLine();
                }
            }
            finally
            {
                lis.Stop();
            }
        }

        static IEnumerable<string> Lines(List<LibXLis.Result> results)
        {
            return results.Select(r => r.InId + " " + r.ItemId + " " + r.Value + " " + r.Value2);
        }

        [Fact]
        public void TransLisData_SendsSampleWithPatientResultsAndImages()
        {
            // Grade entries give each grade a symbol, a conventional unit and descriptions. These
            // become the items' Value and Value2.
            dbSL.InsertDicDryGrade(new DataSL.DicDryGInfo(0) { strItemName = "LE", iGrade = 2, strSymbolUnit = "2+", strConventionalUnit = "50", strDescribe_cn = "阳性", strDescribe_en = "positive", bIsPositive = true });
            dbSL.InsertDicDryGrade(new DataSL.DicDryGInfo(0) { strItemName = "H2O2", iGrade = 1, strSymbolUnit = "1+", strConventionalUnit = "2", strDescribe_cn = "弱阳性", strDescribe_en = "weak" });
            dbSL.InsertDicTangibleGrade(new DataSL.DicTangibleGInfo(0) { iItemType = (int)SL1000_CellType.LEUK, iGrade = 1, strSymbolUnit = "5-15", strDescribe_cn = "少量", strDescribe_en = "few" });
            // The patient is linked to the sample through the shared barcode LIS-SL.
            dbSL.InsertPatient(new DataSL.PatientInfo(0) { strName = "Wang Fang", iAge = 34, iSex = 2, iBednum = 12, iClinicalnum = 3456, strCategory = "outpatient", strBarcode = "LIS-SL" });
            string dir = Path.Combine(xconfig.sl.GetPathRoot(), "lis-sl");
            Directory.CreateDirectory(dir);
            using (var bmp = new Bitmap(40, 30))
            {
                bmp.Save(Path.Combine(dir, "bv.jpg"), ImageFormat.Jpeg);
                bmp.Save(Path.Combine(dir, "tg1.jpg"), ImageFormat.Jpeg);
            }
            Result res = Sample(DetectionType.NormalSample, "lis-sl", "LIS-SL");
            // The card measured only two BV items; the others are stored as not measured.
            res.dryChemicalResult = new DryChemicalResultInfo
            {
                imagePath = "bv.jpg",
                dryChemicalData = new List<DryChemicalDataInfo> { new DryChemicalDataInfo { itemName = "LE", result_grade = 2 }, new DryChemicalDataInfo { itemName = "H2O2", result_grade = 1 } }
            };
            res.lisTangibleValueResult = new List<TangibleValueResultInfo> { new TangibleValueResultInfo { cellType = SL1000_CellType.LEUK, statistical = 9, average = "1.5", result_grade = 1 } };
            // The folder passed to DataSave is where the image names in the result are looked up.
            int key = (int)dbSL.DataSave(res, dir);

            bool sent;
            var sample = JsonConvert.DeserializeObject<LibXLis.Sample>(Lis(() => matchsl.TransLisData(key), out sent));

            Assert.True(sent);
            Assert.Equal("lis-sl", sample.SampleId);
            Assert.Equal("Wang Fang", sample.PatientName);
            // Sex 2 is sent as "F".
            Assert.Equal("F", sample.Sex);
            Assert.Equal(34, sample.Age);
            Assert.Equal("12", sample.BedNo);
            Assert.Equal("3456", sample.PatientId);
            Assert.Equal("outpatient", sample.PatientSource);
            // The dry items send the grade's conventional unit and _cn description, so LE at grade
            // 2 gives "50 阳性". The leukocyte item sends the tangible grade's symbol "5-15".
            Assert.Equal(new[] { "1 BV_H2O2 2 弱阳性", "2 BV_LE 50 阳性", "3 TG_WBC 5-15 少量" }, Lines(sample.ResultList));
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "bv.jpg")), sample.GraphList.Single(g => g.GraphType == "BV").GraphData);
            var tg = sample.GraphList.Single(g => g.GraphType == "TG");
            Assert.Equal("tg1.jpg", tg.FileName);
            // The BV image is sent unchanged, while the TG image is reduced from 40 by 30 to 4 by
            // 3, a tenth of each side.
            using (var thumb = new Bitmap(new MemoryStream(tg.GraphData)))
            {
                Assert.Equal(new Size(4, 3), thumb.Size);
            }
        }

        [Fact]
        public void TransLisQcData_SendsQcSampleWithItsResults()
        {
            Result bv = Sample(DetectionType.QcBV, "lis-qc", "");
            // All eight dry QC items carry "q" plus their name as result_sys.
            bv.dryChemicalResult = new DryChemicalResultInfo
            {
                dryChemicalData = new[] { "H2O2", "LE", "SNA", "pH", "GADP", "NAG", "GUS", "LA" }
                    .Select(n => new DryChemicalDataInfo { itemName = n, result_sys = "q" + n }).ToList()
            };
            // The BV and tangible QC results are saved separately under the same sample id.
            dbSL.DataSave(bv, "");
            Result tan = Sample(DetectionType.QcTangble, "lis-qc", "");
            tan.lisTangibleValueResult = new List<TangibleValueResultInfo> { new TangibleValueResultInfo { cellType = SL1000_CellType.LEUK, statistical = 12 } };
            // Only the tangible result's key is passed, and the QC message still carries both
            // sets.
            int key = (int)dbSL.DataSave(tan, "");

            bool sent;
            var qc = JsonConvert.DeserializeObject<LibXLis.QcSample>(Lis(() => matchsl.TransLisQcData(key), out sent));

            Assert.True(sent);
            Assert.Equal("lis-qc", qc.QcSampleNo);
            // BV lines put result_sys in Value and leave Value2 empty, with "pH" sent as BV_PH.
            // The TG line leaves Value empty and sends statistical 12 as Value2.
            Assert.Equal(new[] { "1 BV_H2O2 qH2O2 ", "2 BV_LE qLE ", "3 BV_SNA qSNA ", "4 BV_PH qpH ", "5 BV_GADP qGADP ", "6 BV_NAG qNAG ", "7 BV_GUS qGUS ", "8 BV_LA qLA ", "9 TG_WBC  12" }, Lines(qc.ResultList));
        }

        [Fact]
        public void ResultDataUd_GivesStoredDryChemistryAndSedimentItemsAndImages()
        {
            Result plus = Sample(DetectionType.normal, "lis-ud", "LIS-UD");
            plus.dryChemicalResult = new DryChemicalResultInfo
            {
                imagePath = "ud.jpg",
                dryChemicalData = new List<DryChemicalDataInfo>
                {
                    new DryChemicalDataInfo { itemName = "LEU", result_grade = 2, result_sys = "2+", result_si = "125 Cell/uL", result_conv = "125 Leu/uL", result_eng = "Positive", result_reflect = "0.41" },
                    new DryChemicalDataInfo { itemName = "pH", result_grade = 0, result_sys = "6.5", result_si = "6.5", result_conv = "6.5" }
                }
            };
            Result ud = Sample(DetectionType.normal, "lis-ud", "LIS-UD");
            ud.lisTangibleValueResult = new List<TangibleValueResultInfo>
            {
                new TangibleValueResultInfo { itemName = "RBC", result_sys = "12.4" },
                new TangibleValueResultInfo { itemName = "X`tal", result_sys = "0.8" }
            };
            // Each package keeps its images in its own folder; the sediment one also holds the reduced variants.
            string dry = Directory.CreateDirectory(Path.Combine(xconfig.sl.GetPathRoot(), "lis-ud", "dc")).FullName;
            // The sediment folder holds rbc.jpg along with its _thumb and _zoom variants.
            string tan = Directory.CreateDirectory(Path.Combine(xconfig.sl.GetPathRoot(), "lis-ud", "tg")).FullName;
            using (var bmp = new Bitmap(60, 40))
            {
                bmp.Save(Path.Combine(dry, "ud.jpg"), ImageFormat.Jpeg);
                foreach (string name in new[] { "rbc.jpg", "rbc_thumb.jpg", "rbc_zoom.jpg" })
                    bmp.Save(Path.Combine(tan, name), ImageFormat.Jpeg);
            }
            // The chemistry row's BV key is a single number.
            int dryKey = int.Parse(dbUD.GetSample(dbUD.DataSave(plus, dry, 0)).strBVdbkeyids);
            // Tangible keys are joined by '|', so the last one belongs to this save.
            int tanKey = int.Parse(dbUD.GetSample(dbUD.DataSave(ud, tan, 1)).strTangibledbkeyids.Split('|').Last());
            var results = new List<LibXLis.Result>();
            var graphs = new List<LibXLis.Graph>();

            Assert.True(matchsl.ResultDataUd(dryKey, tanKey, 0, ref results, ref graphs));
            // LEU is sent as DC_WBC with result_sys and result_conv, pH as DC_PH, and "X`tal" as
            // TG_XTAL with an empty Value2.
            Assert.Equal(new[] { "1 DC_WBC 2+ 125 Leu/uL", "2 DC_PH 6.5 6.5", "3 TG_RBC 12.4 ", "4 TG_XTAL 0.8 " }, Lines(results));
            // Only rbc.jpg is reported from the sediment folder, reduced from 60 by 40 to 6 by 4.
            // The dry image keeps its full size.
            Assert.Equal(new[] { "DC ud.jpg 60x40", "TG rbc.jpg 6x4" }, graphs.Select(g => { using (var b = new Bitmap(new MemoryStream(g.GraphData))) return g.GraphType + " " + Path.GetFileName(g.FileName) + " " + b.Width + "x" + b.Height; }));
        }

        [Fact]
        public void TransLisData_WithMissingKey_SendsNothing()
        {
            bool sent;
            // With no sample under this key, the back end never connects and reports that nothing
            // was sent.
            Assert.Null(Lis(() => matchsl.TransLisData(999999), out sent));
            Assert.False(sent);
        }

        [Fact]
        public void ReInitLis_SendsToTheAddressNowInTheSettings()
        {
            Result result = Sample(DetectionType.NormalSample, "LIS-RE", "");
            result.dryChemicalResult = new DryChemicalResultInfo();
            int key = (int)dbSL.DataSave(result, "");
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xdmgr.config.json");
            string shipped = File.ReadAllText(config);
            try
            {
                // The listener in Lis takes its port from the settings. The line reaches it only
                // if the back end's LIS client picks up the rewritten port after ReInitLis.
                File.WriteAllText(config, shipped.Replace("\"TransNet_lisPort\": \"18091\"", "\"TransNet_lisPort\": \"18092\""));
                Init.mBase.ReInitLis();
                bool sent;
                Assert.Contains("LIS-RE", Lis(() => matchsl.TransLisData(key), out sent));
                Assert.True(sent);
            }
            finally
            {
                // The shipped settings are put back and reloaded so later tests send to the
                // original port.
                File.WriteAllText(config, shipped);
                Init.mBase.ReInitLis();
            }
        }
    }
}
