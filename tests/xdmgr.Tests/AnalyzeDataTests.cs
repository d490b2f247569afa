/*
 * Checks that AnalyzeData.UnPackage turns a urine analyser text frame into a
 * DataUrine.SampleResult. The frame is enclosed by STX (\x02) and ETX (\x03) and holds one field
 * per line. Each test builds its frame by hand. The frames differ in line ends (\r\n or \n), in
 * whether the line after the number holds a plain time or an animal type and a time, and in
 * whether both enclosing characters are present.
 */
using Xunit;

namespace xdmgr.Tests
{
    public class AnalyzeDataTests
    {
        [Fact]
        public void UnPackage_ReadsNumberDateTimeAndItems()
        {
            string frame = "\x02\r\nID:A12\r\nNO.0012 2026-12-13\r\n10:21:05\r\n*LE   +2\r\nPH    6.5\r\nOK\r\n\x03\r\n";

            var res = new AnalyzeData().UnPackage<DataUrine.SampleResult>(frame);

            Assert.Equal("A12", res.ID);
            Assert.Equal("0012", res.No);
            Assert.Equal("2026-12-13", res.Date);
            Assert.Equal("10:21:05", res.Time);
            Assert.Equal(3, res.itemResults.Count);
            Assert.Equal("LE", res.itemResults[0].name);
            Assert.Equal("+2", res.itemResults[0].results);
            // The leading * on the LE line marks the item positive and is not kept in its name.
            Assert.Equal(1, res.itemResults[0].isPositive);
            Assert.Equal("PH", res.itemResults[1].name);
            Assert.Equal("6.5", res.itemResults[1].results);
            Assert.Equal(0, res.itemResults[1].isPositive);
            // A line shorter than the name field is kept as a result without a name.
            Assert.Equal("OK", res.itemResults[2].results);
        }

        [Fact]
        public void UnPackage_ReadsAnimalTypeLine()
        {
            string frame = "\x02\nNO.0003 2026-12-13\nCAT   09:00\nGLU   NEG\n\x03\n";

            var res = new AnalyzeData().UnPackage<DataUrine.SampleResult>(frame);

            Assert.Equal("CAT", res.AnimalType);
            Assert.Equal("09:00", res.Time);
            Assert.Equal("GLU", res.itemResults[0].name);
        }

        [Fact]
        public void UnPackage_WithoutStxOrEtx_GivesDefault()
        {
            var parser = new AnalyzeData();

            // A frame missing either enclosing character is expected to give a result left at its
            // defaults, so No stays null.
            Assert.Null(parser.UnPackage<DataUrine.SampleResult>("NO.0012 2026-12-13\nPH    6.5\n\x03\n").No);
            Assert.Null(parser.UnPackage<DataUrine.SampleResult>("\x02\nNO.0012 2026-12-13\nPH    6.5\n").No);
        }
    }
}
