/*
 * Tests of the veterinary urine path. Frames are pushed as strings through hidVet in two chunks,
 * the GUI callback yields each saved sample key, and dburinevet reads back the sample and its
 * urine data. The animal name on the time line is matched against types added by
 * dbComm.InsterAnimalType, which gives its id, or 0 when nothing matches. One matchurinevet is
 * kept in the static field for all tests, while the callback collection is made fresh on each
 * Play.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Xunit;

namespace xdmgr.Tests
{
    public class UrineVetTests
    {
        // A host makes its own device link, as Init.InitUrineVet does.
        static matchurinevet mVet;

        public UrineVetTests()
        {
            Backend.Start();
            // The field is static and xUnit makes a new instance for each test, so only the first
            // test builds the link and later tests reuse it.
            if (mVet == null) mVet = new matchurinevet();
        }

        /// <summary>Plays the frames through the HID stand-in in two chunks split at cut and gives the ids the GUI callback got.</summary>
        static int[] Play(string frame, int cut, int count = 1)
        {
            var ids = new BlockingCollection<int>();
            matchurinevet.SetGuiPort_urine(ids.Add);
            mVet.hidVet.DeviceSend(frame.Substring(0, cut));
            mVet.hidVet.DeviceSend(frame.Substring(cut));
            var got = new int[count];
            // Each id gets up to 10000 ms, and the ids keep the order in which the callback ran.
            for (int i = 0; i < count; i++) Assert.True(ids.TryTake(out got[i], 10000), "the urine callback was not called");
            return got;
        }

        [Fact]
        public void VetFrame_IsSavedWithAnimalTypeShownReadAndUpdated()
        {
            // The animal type must exist before the frame arrives so the saved sample can take its
            // id.
            int catId = dbComm.InsterAnimalType("CAT");
            Assert.True(catId > 0);
            string frame = "\x02\r\nNO.0007 2026-12-14\r\nCAT   09:30:00\r\n*GLU  +1\r\nPH    6.5\r\nLEU   NEG\r\n\x03\r\n";

            // The cut is at the PH line, so the chunk boundary falls between two result lines.
            int id = Play(frame, frame.IndexOf("PH"))[0];

            var sample = urineSample(id);
            Assert.Equal("0007", sample.strSampleId);
            Assert.Equal("2026-12-14 09:30:00", sample.strDetectTime);
            Assert.Equal("CAT", sample.strAnimalType);
            Assert.Equal(catId, sample.iAnimalTypeId);
            Assert.Contains(dburinevet.GetSamples(new DateTime(2026, 12, 14), new DateTime(2026, 12, 15)), s => s.iSampleDbKey == id);
            var urine = dburinevet.GetUrineData(sample.iUrineDataId);
            Assert.Equal("+1", urine.strGlu);
            Assert.Equal("6.5", urine.strPh);
            // The LEU line lands in strWbc. GLU is the only starred line, so it alone is listed as
            // positive.
            Assert.Equal("NEG", urine.strWbc);
            Assert.Equal("GLU", urine.strPositiveItem);

            sample.strName = "Tom";
            // UpdateSample is expected to return 0, and the read after it shows the new name was
            // written.
            Assert.Equal(0, dburinevet.UpdateSample(sample));
            Assert.Equal("Tom", urineSample(id).strName);
        }

        [Fact]
        public void FrameWithoutItemsOfUnknownAnimal_GivesUrineAndAnimalTypeZero()
        {
            string frame = "\x02\r\nNO.0008 2026-12-14\r\nDOG   09:31:00\r\n\x03\r\n";
            // The second chunk ends the first frame and holds a whole second one.
            string next = "\x02\r\nNO.0009 2026-12-14\r\nDOG   09:32:00\r\n\x03\r\n";

            // Cut 3 sends only STX and CRLF first. The second chunk finishes frame 0008 and
            // carries all of frame 0009.
            int[] ids = Play(frame + next, 3, 2);

            var sample = urineSample(ids[0]);
            Assert.Equal("DOG", sample.strAnimalType);
            // No DOG type was inserted, so the id is 0 while the name is still kept. With no
            // result lines the urine data link is 0 too.
            Assert.Equal(0, sample.iAnimalTypeId);
            Assert.Equal(0, sample.iUrineDataId);
            Assert.Equal("0009", urineSample(ids[1]).strSampleId);
        }

        static DataUrine.SampleInfo urineSample(int id)
        {
            var sample = dburinevet.GetSample(id);
            // Checks that the row read back is the one asked for before the caller relies on it.
            Assert.Equal(id, sample.iSampleDbKey);
            return sample;
        }
    }
}
