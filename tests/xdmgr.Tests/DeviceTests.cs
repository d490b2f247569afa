/*
 * Runs the back end end to end against simulated devices. Each test instance starts the back end
 * and empties Backend.Events, which the back end's callbacks fill with text such as "connect
 * <id>", "<group> [...]" or "sl <key>". Tests then use Backend.WaitFor on those events to know
 * when a connection, an identification or a stored result has been handled. Connect and Disconnect
 * wrap a Device with those waits, File and Jpeg build zip entries, SlResult builds a one-sample
 * SL1000 result, and Id pulls the key out of an event. Other tests reach matchbase through
 * Init.mBase and reflection, or call matchsl to send rules, grades and QC targets down to a
 * connected device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace xdmgr.Tests
{
    /// <summary>The back end as the example starts it, with devices played over TCP and UDP.</summary>
    public class DeviceTests
    {
        public DeviceTests()
        {
            Backend.Start();
            string stale;
            // Events left from earlier tests are dropped so that WaitFor only sees events from
            // this test.
            while (Backend.Events.TryTake(out stale)) { }
        }

        static Device Connect(string ip, string name, string group)
        {
            // The uuid is the name plus "-uuid", which is why the identification string below
            // repeats the name.
            var dev = new Device(ip, name, name + "-uuid");
            // Events of an earlier test's device may still come in; only this device's count.
            Assert.NotNull(Backend.WaitFor("connect " + dev.Id));
            Assert.NotNull(Backend.WaitFor(group + " [", ip + "(" + name + " " + name + "-uuid)"));
            return dev;
        }

        static void Disconnect(Device dev)
        {
            dev.Dispose();
            Assert.NotNull(Backend.WaitFor("disconnect " + dev.Id));
        }

        static Tuple<string, byte[]> File(string name, string text)
        {
            return Tuple.Create(name, Encoding.UTF8.GetBytes(text));
        }

        static Tuple<string, byte[]> Jpeg(string name, Color color)
        {
            var ms = new MemoryStream();
            using (var bmp = new Bitmap(40, 20))
            {
                // Each image is filled with one colour, so the JPEG bytes differ by colour and the
                // repeat test can tell which package wrote the file.
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(color);
                bmp.Save(ms, ImageFormat.Jpeg);
            }
            return Tuple.Create(name, ms.ToArray());
        }

        static string SlResult(int testType, string sampleId)
        {
            // In the tests below, testType 3 is reported under a "qc" event, while 0 and 2 are
            // reported under "sl".
            return "[{\"sampleResult\":{\"testType\":" + testType + ",\"sampleUuid\":\"" + sampleId + "-uuid\",\"sampleID\":\"" + sampleId
                + "\",\"barCode\":\"\",\"tubeNum\":1,\"tubeRackNum\":2,\"sampleTime\":\"2026-12-13 10:00:00\",\"devUuid\":\"SL1000-uuid\",\"lot\":\"L1\"},"
                + "\"detectionRule\":{},\"dryChemicalResult\":{\"imagePath\":\"bv.jpg\",\"dryChemicalData\":[{\"itemName\":\"pH\",\"result_grade\":1,\"result_reflect\":\"0.5\",\"result_sys\":\"4.6\"}]},"
                + "\"lisTangibleValueResult\":[{\"cellType\":2,\"statistical\":3,\"average\":\"1.5\",\"result_grade\":1}]}]";
        }

        static int Id(string evt)
        {
            Assert.NotNull(evt);
            // Everything after the first space is parsed as the key, so "sl 42" gives 42. NotNull
            // makes a WaitFor that returned null fail clearly instead of throwing inside
            // Substring.
            return int.Parse(evt.Substring(evt.IndexOf(' ') + 1));
        }

        [Fact]
        public void StartLeavesListenerWorkerAndIdentificationRunning()
        {
            using (var tcp = new TcpClient())
            {
                // A plain connect and close proves the listener accepts connections. Reflection
                // then reads the private mWthread field to check that the worker thread is alive.
                tcp.Connect(IPAddress.Loopback, xconfig.sl.SLport);
            }
            var worker = (Thread)typeof(matchbase).GetField("mWthread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Init.mBase);
            Assert.True(worker.IsAlive);
            // The probe sends from an address that no Device in these tests uses, and expects the
            // back end's own IAM answer within five seconds.
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.9"), 0)))
            {
                udp.Client.ReceiveTimeout = 5000;
                udp.Send(Encoding.UTF8.GetBytes("WHO"), 3, new IPEndPoint(IPAddress.Loopback, 5008));
                var from = new IPEndPoint(IPAddress.Any, 0);
                Assert.StartsWith("IAM ipu\tipu\tv1.00.1\t", Encoding.UTF8.GetString(udp.Receive(ref from)));
            }
        }

        [Fact]
        public void ConnectIdentifyAndDisconnect()
        {
            // Only 127.0.0.2 may link and send packages.
            var allowed = new List<int> { (int)BitConverter.ToUInt32(IPAddress.Parse("127.0.0.2").GetAddressBytes(), 0) };
            // The allow list holds addresses in the same uint form as Device.Id, cast to int.
            Init.mBase.SetClientAcess(ref allowed);
            try
            {
                // The outsider connects from an address that is not on the list. Its package must
                // not produce a stored result, and it must never be identified.
                using (var outsider = new Device("127.0.0.6", "SL1000", "SL1000-uuid"))
                {
                    Device dev = Connect("127.0.0.2", "SL1000", "sl");
                    outsider.SendZip("o.zip", File("result.json", SlResult(0, "J2-outsider")));
                    // The pause gives the outsider's package time to be handled before the allowed
                    // device sends. If it were accepted, its "sl" event would come first and the
                    // sample id check would fail.
                    Thread.Sleep(1000);
                    dev.SendZip("r.zip", File("result.json", SlResult(0, "J2")));
                    Assert.Equal("J2", dbSL.GetSample(Id(Backend.WaitFor("sl "))).strSampleId);

                    // Only the allowed device appears in the link list.
                    Assert.Equal(new[] { (int)dev.Id }, Init.mBase.GetAllLinking());
                    Assert.Equal("127.0.0.2(SL1000 SL1000-uuid)", Identify.WhoWithIP(dev.Id));
                    Assert.Null(Identify.WhoWithIP(outsider.Id));

                    Disconnect(dev);
                    // After the disconnect, the group's device list is reported empty.
                    Assert.Equal("sl []", Backend.WaitFor("sl ["));
                    Assert.Empty(Init.mBase.GetAllLinking());
                    Assert.Null(Identify.WhoWithIP(dev.Id));
                }
            }
            finally
            {
                // Resetting the list to null means later tests' devices on other addresses are not
                // shut out.
                List<int> every = null;
                Init.mBase.SetClientAcess(ref every);
            }
        }

        [Fact]
        public void IdentificationFollowsTheLinkWithoutGuiConnectCallbacks()
        {
            // With the GUI connect and disconnect callbacks removed, identification must still
            // follow the link coming up and going down.
            Init.mBase.SetConnectPort2(null);
            Init.mBase.SetDisconnectPort2(null);
            try
            {
                var dev = new Device("127.0.0.7", "UD2000", "UD2000-uuid");
                Assert.NotNull(Backend.WaitFor("ud [", "127.0.0.7(UD2000 UD2000-uuid)"));
                dev.Dispose();
                Assert.Equal("ud []", Backend.WaitFor("ud ["));
            }
            finally
            {
                // Reinstalls callbacks that post the connect and disconnect events, which Connect
                // and Disconnect wait on.
                Init.mBase.SetConnectPort2(ip => Backend.Events.Add("connect " + ip));
                Init.mBase.SetDisconnectPort2(ip => Backend.Events.Add("disconnect " + ip));
            }
        }

        [Fact]
        public void Sl1000ResultsAreStoredAndShown()
        {
            using (Device dev = Connect("127.0.0.2", "SL1000", "sl"))
            {
                dev.SendZip("r1.zip", File("result.json", SlResult(0, "J3")), Jpeg("bv.jpg", Color.Red));
                DataComm.SampleInfo sample = dbSL.GetSample(Id(Backend.WaitFor("sl ")));
                Assert.Equal("J3", sample.strSampleId);
                Assert.NotEqual("", sample.strBVdbkeyids);
                Assert.NotEqual("", sample.strTangibledbkeyids);

                dev.SendZip("qc.zip", File("result.json", SlResult(3, "J3-QC")));
                Assert.Equal("J3-QC", dbSL.GetSample(Id(Backend.WaitFor("qc "))).strSampleId);

                // A repeat deletes the image stored by the earlier package and builds it anew.
                string day = Path.Combine(xconfig.sl.GetPathRoot(), "127.0.0.2", DateTime.Now.ToString("yyyyMMdd"));
                // Images are stored under the path root, the device address and today's date.
                foreach (Color color in new[] { Color.Blue, Color.Green })
                {
                    // A repeat package (testType 2) that contains a.jpg is sent twice with
                    // different colours. The second must replace the file from the first.
                    dev.SendZip("rep.zip", File("result.json", SlResult(2, "J3-R")), File("a.json", "{}"), Jpeg("a.jpg", color));
                    Id(Backend.WaitFor("sl "));
                    // Encoding the same colour again gives the bytes compared against the stored
                    // file "a", which has no extension.
                    Assert.Equal(Jpeg("", color).Item2, System.IO.File.ReadAllBytes(Path.Combine(day, "a")));
                }
                Assert.True(System.IO.File.Exists(Path.Combine(day, "a_thumb_small.jpg")));
                Assert.True(System.IO.File.Exists(Path.Combine(day, "a_bigThumb.jpg")));
            }
            // Waiting here keeps this device's disconnect event from turning up during the next
            // test.
            Backend.WaitFor("disconnect");
        }

        [Fact]
        public void PlusAndUdResultsArePaired()
        {
            using (Device plus = Connect("127.0.0.3", "U1600plus", "plus"))
            using (Device ud = Connect("127.0.0.4", "UD2000", "ud"))
            {
                // The STREAM header's length 4 matches the four-byte body "[{}]". The pause lets
                // the back end handle that frame before the chemistry result arrives.
                plus.Send("STREAM 1 4", Encoding.UTF8.GetBytes("[{}]"));
                Thread.Sleep(500);
                string chem = "[{\"sampleResult\":{\"testType\":0,\"sampleID\":\"J4\",\"barCode\":\"B-J4\",\"sampleTime\":\"2026-12-13 11:00:00\"},"
                    + "\"dryChemicalResult\":{\"imagePath\":\"d.jpg\",\"dryChemicalData\":[{\"itemName\":\"GLU\",\"result_grade\":2,\"result_sys\":\"+\"}]}}]";
                plus.SendZip("p.zip", File("result.json", chem));
                int plusId = Id(Backend.WaitFor("plus "));

                string particles = "[{\"sampleResult\":{\"testType\":0,\"sampleID\":\"J4\",\"barCode\":\"B-J4\",\"sampleTime\":\"2026-12-13 11:01:00\"},"
                    + "\"dryChemicalResult\":{},\"lisTangibleValueResult\":[{\"itemName\":\"RBC\",\"result_sys\":\"12\"}]}]";
                ud.SendZip("u.zip", File("result.json", particles));
                // The particle result has the same sample id and barcode, so it is stored into the
                // plus row and its event carries the plus key.
                Assert.Equal(plusId, Id(Backend.WaitFor("ud ")));

                var combined = dbUD.GetSample(plusId);
                Assert.Equal("J4", combined.strSampleId);
                Assert.NotEqual("", combined.strBVdbkeyids);
                Assert.NotEqual("", combined.strTangibledbkeyids);
            }
        }

        [Fact]
        public void RulesGradesAndQcTargetsReachTheDevice()
        {
            // Grade dictionaries are seeded under versions D1 and T1, and a QC register for lot
            // LOT5 is linked to a negative target entry.
            dbSL.SaveDryGradeVersion("D1");
            dbSL.InsertDicDryGrade(new DataSL.DicDryGInfo(0) { strItemName = "PH", iGrade = 3, strSymbolUnit = "+", strReflect = "0.7" });
            dbSL.SaveTangibleGradeVersion("T1");
            dbSL.InsertDicTangibleGrade(new DataSL.DicTangibleGInfo(0) { iItemType = (int)xconfig.sl.SL1000_CellType.Leukocytes, iGrade = 2, strHP = "5-10" });
            int negative = dbSL.InsertQcTargetValueInfo(new DataSL.QcTargetValueInfo { iProductNum = 0, strBarcode = "N", iH2o2Min = 1, iH2o2Target = 2, iH2o2Max = 3 });
            int register = dbSL.InsertQcRegisterInfo(new DataSL.QcRegisterInfo { strLot = "LOT5", dtEffectiveData = DateTime.Now, iNegativeFunctionalityId = negative });

            using (Device dev = Connect("127.0.0.2", "SL1000", "sl"))
            {
                // The rule is sent to the device with the uuid SL1000-uuid, and the frame body it
                // receives holds the barcode as JSON.
                Assert.True(matchsl.TransStream("SL1000-uuid", new DataSL.TestRuleInfo(0) { strBarCode = "B5", iBvCard = 1, strSampleID = "J5" }));
                Assert.Contains("\"barCode\":\"B5\"", Encoding.UTF8.GetString(dev.Receive().Item2));

                Assert.True(matchsl.TransDryGrade("SL1000-uuid"));
                var dry = dev.Receive();
                Assert.EndsWith("dryGrade_D1.json", dry.Item1);
                // The grade entry inserted as "PH" comes out in the grade file under the key "pH",
                // carrying its grade and symbol.
                Assert.Contains(JObject.Parse(Encoding.UTF8.GetString(dry.Item2))["pH"], g => (int)g["grade"] == 3 && (string)g["sysbolUnit"] == "+");

                Assert.True(matchsl.TransTangibleGrade("SL1000-uuid"));
                Assert.Contains(JObject.Parse(Encoding.UTF8.GetString(dev.Receive().Item2))["Leukocyte"], g => (int)g["grade"] == 2 && (string)g["hp"] == "5-10");

                Assert.True(matchsl.TransQcTargetValue("SL1000-uuid", register));
                var qc = dev.Receive();
                Assert.EndsWith("qcTargetValue_LOT5.json", qc.Item1);
                // The H2O2 minimum, target and maximum of 1, 2 and 3 are sent joined by '|' as
                // "1|2|3".
                Assert.Contains("\"slc_N\":{\"productNum\":\"SQL-4\",\"H2O2s\":\"1|2|3\"", Encoding.UTF8.GetString(qc.Item2));
                Disconnect(dev);
            }
            // Once the device has disconnected, sending to its uuid returns false.
            Assert.False(matchsl.TransStream("SL1000-uuid", new DataSL.TestRuleInfo(0)));
        }

        [Fact]
        public void ReleaseStopsTheWorker()
        {
            matchbase running = Init.mBase;
            // A second matchbase on SLport plus 10 avoids the running instance's port. Swapping it
            // into Init.mBase makes Release stop this instance and not the back end the other
            // tests use.
            Init.mBase = new matchbase((ushort)(xconfig.sl.SLport + 10), xconfig.sl.GetPathRoot(), Path.Combine(xconfig.sl.GetPathRoot(), "Source"));
            var worker = (Thread)typeof(matchbase).GetField("mWthread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Init.mBase);
            try
            {
                Init.Release();
                // The worker has to finish within five seconds of Release.
                Assert.True(worker.Join(5000));
            }
            finally
            {
                Init.mBase = running;
            }
        }
    }
}
