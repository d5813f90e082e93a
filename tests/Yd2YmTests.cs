/*
 * Runs Yd2Ym over small yield logs written to a fresh temporary folder, then compares the files it
 * leaves and the status text it sets. A log is a title line, a column header and comma-separated
 * records. Valid input returns 0 and gives a map file of labelled rows. A wrong extension, title,
 * header, separator or field returns -1 with an error status. xUnit builds a new instance, and so
 * a new folder and converter, for each test, and calls Dispose after it to delete the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ydConverter.Tests
{
    public class Yd2YmTests : IDisposable
    {
        /// <summary>
        /// The title and header must match exactly; WrongFormatIsRefused changes each of them to
        /// show a mismatch is refused.
        /// </summary>
        const string Title = "------ YIELD DATA ------";
        const string Header = "    TIME,         LAT,         LONG,   SWATH, BALE RT,  AVG MC,   BALE #";
        /// <summary>
        /// Every map file starts with this label line.
        /// </summary>
        const string Labels = "LAT(R8), LON(R8), SWATH(R8), DIST(R8), GPS_TIME(R8), YIELD_WET(R8), YIELD_DRY(R8), MOISTURE(R8), WP(R8)";

        // Three records 0.0001° of latitude (36.48 ft) and 10 s apart, bale 1 then bale 2. The
        // first has no previous point and is a fractional bale, so it is not written. Wet yield
        // is 60 / 3600 × 10 bales over 36.48 × 20 / 43560 acre = 9.95; dry is 80 % of it.
        static readonly string[] Records =
        {
            "13:05:10, 40.1234567, -96.1234567, 20.0, 60.0, 20, 1",
            "13:05:20, 40.1235567, -96.1234567, 20.0, 60.0, 20, 1",
            "13:05:30, 40.1236567, -96.1234567, 20.0, 60.0, 20, 2",
        };
        /// <summary>
        /// Expected map for Records: the label line, then rows for the second and third records
        /// only.
        /// </summary>
        static readonly string[] Map =
        {
            Labels,
            "40.12355670,  -96.12345670,  20.000,    36.48,    10.000000,  9.95,  7.96, 20, 1",
            "40.12365670,  -96.12345670,  20.000,    36.48,    10.000000,  9.95,  7.96, 20, 0",
        };

        /// <summary>
        /// A random name under the temp folder keeps test instances and reruns from sharing files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Convert puts its success or error message in this label's Text, which the tests read
        /// back.
        /// </summary>
        readonly ToolStripStatusLabel status = new ToolStripStatusLabel();
        readonly Yd2Ym conv;

        /// <summary>
        /// Runs before each test, so no test sees a point carried over from another test's file.
        /// </summary>
        public Yd2YmTests()
        {
            Directory.CreateDirectory(dir);
            conv = new Yd2Ym(status);
        }

        /// <summary>
        /// The recursive delete removes inputs and outputs alike.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Convert takes a full path, so this returns the path it wrote.
        /// </summary>
        string Write(string name, params string[] lines)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        string[] Read(string name) => File.ReadAllLines(Path.Combine(dir, name));

        /// <summary>
        /// Puts the required title and header in front of the records, giving a log Convert
        /// accepts.
        /// </summary>
        static string[] Log(params string[] records) => new[] { Title, Header }.Concat(records).ToArray();

        /// <summary>
        /// The extension matches in any letter case. The .ydt input is left as it was. The map goes
        /// beside it as the base name plus "-ym.csv", and the status names the file without its
        /// folder.
        /// </summary>
        [Theory]
        [InlineData("field.ydt")]
        [InlineData("field.Ydt")]
        public void YdtGivesYmCsvBesideIt(string name)
        {
            Assert.Equal(0, conv.Convert(Write(name, Log(Records))));
            Assert.Equal("Successfully converted: " + name, status.Text);
            Assert.Equal(Log(Records), Read(name));
            Assert.Equal(Map, Read("field-ym.csv"));
        }

        /// <summary>
        /// A .csv input keeps its name for the map. The input's content moves to the base name plus
        /// "-original.csv", with the base name's case kept and the new suffix in lower case.
        /// </summary>
        [Theory]
        [InlineData("field.csv", "field-original.csv")]
        [InlineData("FIELD.CSV", "FIELD-original.csv")]
        [InlineData("Field.Csv", "Field-original.csv")]
        public void CsvIsKeptAsOriginalAndRewrittenAsMap(string name, string original)
        {
            Assert.Equal(0, conv.Convert(Write(name, Log(Records))));
            Assert.Equal(Log(Records), Read(original));
            Assert.Equal(Map, Read(name));
        }

        [Fact]
        public void EastWestMoveIsWeightedByCosineOfLatitude()
        {
            // 0.0003° of longitude at latitude 40 is 0.0003 × π / 180 × 3958.76 × 5280 × cos 40° ft.
            conv.Convert(Write("east.ydt", Log("13:05:10, 40.0000000, -96.0000000, 20.0, 60.0, 20, 1",
                                               "13:05:20, 40.0000000, -95.9997000, 20.0, 60.0, 20, 2")));
            // 36.48 ft × 3 × cos 40° = 83.84 ft. Wet yield is 0.1667 bale over 83.84 × 20 / 43560
            // acre = 4.33, and dry is 3.46. Index 2 is the second record's row, after the labels
            // and the first record's row.
            Assert.Equal("40.00000000,  -95.99970000,  20.000,    83.84,    10.000000,  4.33,  3.46, 20, 0", Read("east-ym.csv")[2]);
        }

        [Fact]
        public void OneConverterCarriesLastPointIntoNextFile()
        {
            conv.Convert(Write("a.ydt", Log(Records)));
            conv.Convert(Write("b.ydt", Log("13:05:40, 40.1237567, -96.1234567, 20.0, 60.0, 20, 3",
                                            "13:05:50, 40.1238567, -96.1234567, 20.0, 60.0, 20, 4")));
            // The converter keeps a's last point (latitude 40.1236567), so b's first row measures
            // 36.48 ft and 10 s from it instead of starting from zero.
            Assert.Equal("40.12375670,  -96.12345670,  20.000,    36.48,    10.000000,  9.95,  7.96, 20, 3", Read("b-ym.csv")[1]);
        }

        [Fact]
        public void WrongExtensionIsRefused()
        {
            Assert.Equal(-1, conv.Convert(Write("field.txt", Log(Records))));
            Assert.Equal("Error: Wrong file extension!", status.Text);
        }

        /// <summary>
        /// Each case breaks one thing: the title text, the order of the BALE RT and AVG MC columns,
        /// a tab in place of a comma, or a header without the BALE # column. No map file may be
        /// left behind.
        /// </summary>
        [Theory]
        [InlineData("------ YIELD LOG ------", Header, "13:05:10, 40.1234567, -96.1234567, 20.0, 60.0, 20, 1")]
        [InlineData(Title, "    TIME,         LAT,         LONG,   SWATH,  AVG MC, BALE RT,   BALE #", "13:05:10, 40.1234567, -96.1234567, 20.0, 60.0, 20, 1")]
        [InlineData(Title, Header, "13:05:10,\t40.1234567, -96.1234567, 20.0, 60.0, 20, 1")]
        [InlineData(Title, "TIME, LAT, LONG, SWATH, BALE RT, AVG MC", "13:05:10, 40.1234567, -96.1234567, 20.0, 60.0, 20, 1")]
        public void WrongFormatIsRefused(string title, string header, string record)
        {
            Assert.Equal(-1, conv.Convert(Write("bad.ydt", title, header, record)));
            Assert.Equal("Error: bad.ydt is the wrong format!", status.Text);
            Assert.False(File.Exists(Path.Combine(dir, "bad-ym.csv")));
        }

        /// <summary>
        /// A fractional moisture value and a record missing its last field both count as a wrong
        /// format.
        /// </summary>
        [Theory]
        [InlineData("13:05:10, 40.1234567, -96.1234567, 20.0, 60.0, 20.5, 1")]
        [InlineData("13:05:10, 40.1234567, -96.1234567, 20.0, 60.0, 20")]
        public void UnparsableRecordIsWrongFormat(string record)
        {
            Assert.Equal(-1, conv.Convert(Write("bad.ydt", Log(record))));
            Assert.Equal("Error: bad.ydt is the wrong format!", status.Text);
        }

        [Fact]
        public void RowRules()
        {
            // Every record ends a bale, so rejected records are written too; the last is rejected
            // (no movement) and is not.
            conv.Convert(Write("rules.ydt", Log(
                "23:59:50, 40.0000000, -96.0000000, 20.0, 60.0, 20, 1",  // first point
                "00:00:05, 40.0001000, -96.0000000, 20.0, 60.0, 20, 2",  // midnight wrap: 15 s
                "00:00:15, 40.0001100, -96.0000000, 20.0, 60.0, 20, 3",  // 3.65 ft counts as 0, last good yield reused
                "00:05:15, 40.0002100, -96.0000000, 20.0, 600.0, 20, 4", // yield capped at 31
                "00:05:25, 40.0002100, -96.0000000, 20.0, 60.0, 20, 5",  // no movement reuses 31
                "00:05:35, 40.0003100, -96.0000000, 20.0, 0.9, 20, 6",   // rate below 1 gives yield 0
                "00:05:45, 40.1003100, -96.0000000, 20.0, 60.0, 20, 7",  // distance capped at 5000 ft
                "00:05:45, 40.1004100, -96.0000000, 20.0, 60.0, 20, 8",  // same second: 0 s
                "00:05:55, 40.1004100, -96.0000000, 20.0, 60.0, 20, 9"))); // last, no movement
            // Row 2: 60 / 3600 × 15 = 0.25 bale over 36.48 × 20 / 43560 acre gives 14.93. Row 7:
            // 0.1667 bale over 5000 × 20 / 43560 acre gives 0.07. Dry yield stays 80 % of wet
            // throughout.
            Assert.Equal(new[]
            {
                Labels,
                "40.00000000,  -96.00000000,  20.000,     0.00,     0.000000,  0.00,  0.00, 20, 1",
                "40.00010000,  -96.00000000,  20.000,    36.48,    15.000000, 14.93, 11.94, 20, 2",
                "40.00011000,  -96.00000000,  20.000,     0.00,    10.000000, 14.93, 11.94, 20, 3",
                "40.00021000,  -96.00000000,  20.000,    36.48,   300.000000, 31.00, 24.80, 20, 4",
                "40.00021000,  -96.00000000,  20.000,     0.00,    10.000000, 31.00, 24.80, 20, 5",
                "40.00031000,  -96.00000000,  20.000,    36.48,    10.000000,  0.00,  0.00, 20, 6",
                "40.10031000,  -96.00000000,  20.000,  5000.00,    10.000000,  0.07,  0.06, 20, 7",
                "40.10041000,  -96.00000000,  20.000,    36.48,     0.000000,  0.00,  0.00, 20, 8",
            }, Read("rules-ym.csv"));
        }
    }
}
