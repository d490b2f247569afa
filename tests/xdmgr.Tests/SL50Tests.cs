/*
 * Tests of the SL50 path. A text frame wrapped in STX and ETX is fed to the serial port in two
 * reads. The test then waits for the GUI callback to hand back the saved sample key, and reads the
 * sample and its detection row back through dbSL50. Each Play call registers a fresh collection as
 * the callback, so ids from earlier tests are never taken.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

namespace xdmgr.Tests
{
    public class SL50Tests
    {
        public SL50Tests()
        {
            // xUnit makes a new instance for each test, so this runs before every test.
            Backend.Start();
        }

        /// <summary>Plays the frames through the serial stand-in in two reads split at cut and gives the ids the GUI callback got.</summary>
        static int[] Play(string frame, int cut, int count = 1)
        {
            var ids = new BlockingCollection<int>();
            matchsl50.SetGuiPort_SL50(ids.Add);
            byte[] bytes = Encoding.ASCII.GetBytes(frame);
            matchsl50.SerialPort.DeviceSend(bytes.Take(cut).ToArray(), cut);
            matchsl50.SerialPort.DeviceSend(bytes.Skip(cut).ToArray(), bytes.Length - cut);
            var got = new int[count];
            // Each id gets up to 10000 ms. The ids keep the order in which the callback ran, and
            // the tests take that as frame order.
            for (int i = 0; i < count; i++) Assert.True(ids.TryTake(out got[i], 10000), "the SL50 callback was not called");
            return got;
        }

        [Fact]
        public void FrameInTwoReads_IsSavedShownListedAndDeleted()
        {
            string frame = "\x02\r\nID:S50\r\nNO.0012 2026-12-13\r\n10:21:05\r\n*LE   +2\r\nPH    4.8\r\n*SNA  +1\r\n\x03\r\n";

            // The cut falls inside the time line, so the first read ends at "10:" and the two
            // reads must be joined before the time can be parsed.
            int id = Play(frame, frame.IndexOf("21:05"))[0];

            Assert.True(id > 0);
            var sample = dbSL50.GetSamples(new DateTime(2026, 12, 13), new DateTime(2026, 12, 14)).Single(s => s.iSampleDbKey == id);
            Assert.Equal("0012", sample.strSampleId);
            Assert.Equal("2026-12-13 10:21:05", sample.strDetectTime);
            var bv = dbSL50.GetBvDataList(new List<int> { sample.iBvDetectionInfoId }).Single();
            Assert.Equal("+2", bv.strLe);
            Assert.Equal("4.8", bv.strPh);
            Assert.Equal("+1", bv.strSna);
            // Only the lines starred with * are listed: here LE and SNA, comma-separated, while
            // the unstarred PH is left out.
            Assert.Equal("LE,SNA", bv.strPositiveItem);

            // Both deletes are expected to return 0, and the reads after them confirm that both
            // rows are gone.
            Assert.Equal(0, dbSL50.DeleteSample(new List<int> { id }));
            Assert.Equal(0, dbSL50.DeleteBv(new List<int> { bv.iId }));
            Assert.DoesNotContain(dbSL50.GetSamples(new DateTime(2026, 12, 13), new DateTime(2026, 12, 14)), s => s.iSampleDbKey == id);
            Assert.Empty(dbSL50.GetBvDataList(new List<int> { bv.iId }));
        }

        [Fact]
        public void FrameWithoutItems_GivesSampleLinkedToDetectionZero()
        {
            string frame = "\x02\r\nNO.0013 2026-12-13\r\n11:00:00\r\n\x03\r\n";
            // The second read ends the first frame and holds a whole second one with a doubled STX.
            string next = "\x02\x02\r\nNO.0014 2026-12-13\r\n11:01:00\r\n\x03\r\n";

            // Cut 5 leaves STX, CRLF and "NO" in the first read. The second read holds the rest of
            // frame 0013 and all of frame 0014, so two callbacks are awaited.
            int[] ids = Play(frame + next, 5, 2);

            var sample = dbSL50.GetSample(ids[0]);
            Assert.Equal("0013", sample.strSampleId);
            // With no result lines no detection row is linked, and the sample holds 0 in its
            // place.
            Assert.Equal(0, sample.iBvDetectionInfoId);
            Assert.Equal("0014", dbSL50.GetSample(ids[1]).strSampleId);
        }
    }
}
