using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace ydConverter
{
    /// <summary>
    /// Converts one yield data file at a time into a yield map CSV. Position, time and last good
    /// yield are kept between calls, so records must be fed in file order.
    /// </summary>
    class Yd2Ym
    {
        const string companyName = "CalbeNix";
        const string productName = "Yield Data to Yield Map File Converter";
        const string productVersion = "V00.00.03.00";
        const string productDate = "09.11.24";
        const uint productVersionNumber = 3;

        private double prevLatitude;
        private double prevLongitude;
        private double lastGoodYield;
        private uint prevTime;
        private ToolStripStatusLabel convStatusBar;

        /// <summary>
        /// Without a status label, StatusMessage drops every message.
        /// </summary>
        public Yd2Ym()
        {
            // 999.9 and 99999 mean there is no previous point. No latitude or longitude reaches
            // 999.9, and a time of day in seconds is at most 86399.
            prevLatitude = 999.9;
            prevLongitude = 999.9;
            lastGoodYield = 0;
            prevTime = 99999;
        }

        public Yd2Ym(ToolStripStatusLabel status)
        {
            prevLatitude = 999.9;
            prevLongitude = 999.9;
            lastGoodYield = 0;
            prevTime = 99999;
            convStatusBar = status;
        }

        /// <summary>
        /// Returns 0 on success and -1 when the extension, format or file access fails. Extension
        /// and format errors go to the status bar; IO and security errors go to a message box.
        /// </summary>
        public int Convert(String qualifiedFileName)
        {
            // open the .ydt file and if it is a proper yield data file, continue
            System.IO.FileInfo ydFile = new System.IO.FileInfo(qualifiedFileName);
            StreamWriter yieldMapFile = null;
            StreamReader original = null;

            try
            {
                var showData = false;
                var tempFileName = "";

                // quick check to see if the file has an extension that is acceptable
                if (string.Compare(ydFile.Extension, ".CSV", StringComparison.CurrentCultureIgnoreCase) != 0 && string.Compare(ydFile.Extension, ".YDT", StringComparison.CurrentCultureIgnoreCase) != 0)
                {
                    this.StatusMessage("Error: Wrong file extension!");
                    return (-1);
                }

                if (!this.CheckYieldDataFormat(ydFile))
                {
                    this.StatusMessage("Error: " + ydFile.Name + " is the wrong format!");
                    return (-1);
                }

                // construct a .csv file name and open it readonly
                if (ydFile.Name.Contains("-original.csv"))
                {
                    // An input already named "-original.csv" is read as it stands, and the map goes
                    // to the .csv name it was kept from.
                    tempFileName = qualifiedFileName;
                    qualifiedFileName = qualifiedFileName.Replace("-original.csv", ".csv");
                }
                else if (ydFile.Name.IndexOf(".csv", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    // The input is copied to "-original.csv" and read from that copy, because the
                    // StreamWriter below truncates the input path before anything is read.
                    tempFileName = qualifiedFileName.Replace(ydFile.Extension, "-original.csv");
                    ydFile.CopyTo(tempFileName, true);
                }
                else
                {
                    // A .ydt input stays in place, and its output gets a "-ym.csv" name beside it.
                    tempFileName = qualifiedFileName;
                    qualifiedFileName = qualifiedFileName.Replace(ydFile.Extension, "-ym.csv");
                }

                // open the original data to read and the new yield map file to write
                yieldMapFile = new StreamWriter(qualifiedFileName);
                original = new StreamReader(tempFileName);

                var thisData = new ValvanixYieldDataRecord();
                var nextData = new ValvanixYieldDataRecord();
                var ymData = new YieldMapRecord();

                // write the data headers to the new file
                yieldMapFile.WriteLine(ymData.Labels());

                // read in the first line 
                var line = original.ReadLine();
                // The first two lines are the title and column header already checked by
                // CheckYieldDataFormat; the third is the first data record.
                line = original.ReadLine();
                line = original.ReadLine();

                // we have a data line, so move it into the HTiPR structure and translate it to the YDFM structure
                while ( line != null )
                {
                    // loadYieldMapRecord advances the stored previous position and time, so it
                    // runs exactly once per line, in file order. Each line is parsed twice: once
                    // here and once as nextData for the look-ahead.
                    thisData.Parse(line);
                    showData = loadYieldMapRecord(ref thisData, ref ymData);

                    // read the next line to determine if this was a nonzero fractional bale
                    line = original.ReadLine();
                    if (line != null)
                    {
                        nextData.Parse(line);
                        // A record whose bale number differs from the next line's is written even
                        // when loadYieldMapRecord rejected it, so every bale boundary appears in
                        // the map.
                        if (nextData.baleNumber == thisData.baleNumber)
                        {
                            // nonzero fractional bale
                            ymData.waypoint = "0";
                        }
                        else
                        {
                            // current data point is a whole bale
                            showData = true;
                        }

                        // reached the end of the original file so just give this a waypoint
                    }
                    else
                    {
                        // The last record is marked "0" but is only written if loadYieldMapRecord
                        // accepted it.
                        ymData.waypoint = "0";
                    }

                    if (showData)
                    {
                        yieldMapFile.WriteLine(ymData.Generate());
                    }
                }

                original.Close();
                yieldMapFile.Close();

                StatusMessage("Successfully converted: " + ydFile.Name);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException)
            {
                // A record that does not parse, such as a decimal moisture or too few fields.
                this.StatusMessage("Error: " + ydFile.Name + " is the wrong format!");
                return (-1);
            }
            catch (IOException e)
            {
                MessageBox.Show("Error: " + e.Message + "\n\nDetails (email to CalbeNix Support):\n\n" + e.StackTrace);
                return (-1);
            }
            catch (System.Security.SecurityException e)
            {
                MessageBox.Show("Security error. Please contact your administrator for details.\n\nError message: " + e.Message + "\n\nDetails (email to CalbeNix Support):\n\n" + e.StackTrace);
                return (-1);
            }
            finally
            {
                // Closes both files on every path, also when a record fails to parse; closing twice
                // is harmless.
                original?.Close();
                yieldMapFile?.Close();
            }
            return (0);
        }

        private void StatusMessage(String processStatusMsg)
        {
            if (convStatusBar != null)
            {
                convStatusBar.Text = processStatusMsg;
            }
        }

        private bool CheckYieldDataFormat(System.IO.FileInfo ydFile)
        {
            // open the .ydt file and if it is a proper yield data file, continue (source: http://msdn.microsoft.com/en-us/library/db5x4xfd.aspx)
            try
            {
                using (StreamReader myYieldData = ydFile.OpenText())
                {
                    // read the first line in the .ydt file
                    string line = myYieldData.ReadLine();
                    // An empty file fails the check.
                    if (line == null) return false;

                    // first character has to be = '-'
                    if (!line.StartsWith("-", StringComparison.CurrentCultureIgnoreCase)) return false;

                    // needs to contain the words = 'YIELD DATA'
                    if (!line.Contains("YIELD DATA")) return false;

                    // last character has to be = '-'
                    if (!line.EndsWith("-", StringComparison.CurrentCultureIgnoreCase)) return false;

                    // read the next line in the .ydt file
                    line = myYieldData.ReadLine();
                    if (line == null) return false;

                    // data headers have to exist as follows: ([    TIME],[         LAT,],[         LONG,],[   SWATH],[ BALE RT,],[  AVG MC,],[   BALE #
                    var labelData = line.Split(",".ToCharArray());
                    // Columns are matched by position after trimming, ignoring case; a header with
                    // fewer than seven comma-separated fields fails the check.
                    if (labelData.Length < 7) return false;
                    if (String.Compare(labelData.ElementAt(0).Trim(), "TIME", StringComparison.CurrentCultureIgnoreCase) != 0) return false;
                    if (String.Compare(labelData.ElementAt(1).Trim(), "LAT", StringComparison.CurrentCultureIgnoreCase) != 0) return false;
                    if (String.Compare(labelData.ElementAt(2).Trim(), "LONG", StringComparison.CurrentCultureIgnoreCase) != 0) return false;
                    if (String.Compare(labelData.ElementAt(3).Trim(), "SWATH", StringComparison.CurrentCultureIgnoreCase) != 0) return false;
                    if (String.Compare(labelData.ElementAt(4).Trim(), "BALE RT", StringComparison.CurrentCultureIgnoreCase) != 0) return false;
                    if (String.Compare(labelData.ElementAt(5).Trim(), "AVG MC", StringComparison.CurrentCultureIgnoreCase) != 0) return false;
                    if (String.Compare(labelData.ElementAt(6).Trim(), "BALE #", StringComparison.CurrentCultureIgnoreCase) != 0) return false;

                    // the rest of the data should be standard extended ascii
                    while ((line = myYieldData.ReadLine()) != null)
                    {
                        // ReadLine strips line endings, so only characters inside a line are
                        // tested; a tab or other control character rejects the whole file. The
                        // whole file is read here, before any conversion starts.
                        foreach (byte c in line)
                        {
                            if ((c < 32) || (c > 127)) return false;
                        }
                    }
                }
            }
            catch (IOException)
            {
                StatusMessage("Error: The file " + ydFile.Name + " cannot be read.");
                return false;
            }
            catch (System.Security.SecurityException e)
            {
                MessageBox.Show("Security error. Please contact your administrator for details.\n\nError message: " + e.Message + "\n\nDetails (send to Support):\n\n" + e.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills the map record from one data record and returns whether it carries yield: movement
        /// of at least 5 feet and a bale rate of at least 1. As a side effect it updates the
        /// previous position, time and last good yield.
        /// </summary>
        private bool loadYieldMapRecord(ref ValvanixYieldDataRecord yieldDataRecord, ref YieldMapRecord yieldMapRecord) 
        { 
            // copy over the relevant data from the buffer and calculate the delta value of both Position and Time
            yieldMapRecord.latitude = yieldDataRecord.latitude;
            yieldMapRecord.longitude = yieldDataRecord.longitude;
            yieldMapRecord.swathWidth = yieldDataRecord.swathWidth;

            // bale rates below one count as zero
            if (yieldDataRecord.baleRate < 1)
            {
                // A zeroed rate also gives this record a wet yield of zero and makes it rejected
                // at the end.
                yieldDataRecord.baleRate = 0;
            }

            // compute the delta distance
            if (prevLatitude != 999.9 && prevLongitude != 999.9)
            {
                // Haversine: c is sin²(Δlat/2) and d is sin²(Δlon/2) weighted by the cosines of
                // both latitudes. Degrees are turned to radians by π/180.
                var c = Math.Abs(yieldDataRecord.latitude - prevLatitude);
                c *= 3.1415926;
                c /= 180;
                c /= 2;
                c = Math.Sin(c);
                c = Math.Pow(c, 2);

                var d = Math.Abs(yieldDataRecord.longitude - prevLongitude);
                d *= 3.1415926;
                d /= 180;
                d /= 2;
                d = Math.Sin(d);
                d = Math.Pow(d, 2);

                d *= (float)Math.Cos(yieldDataRecord.latitude * 3.1415926 / 180);
                d *= (float)Math.Cos(prevLatitude * 3.1415926 / 180);

                c = Math.Sqrt(c + d);
                c = Math.Asin(c);
                // An Earth radius of 3958.76 miles times 5280 feet per mile gives the distance in
                // feet. For Δlat = 0.0001° and no Δlon: 2 × 8.727e-7 × 3958.76 × 5280 ≈ 36.5 ft.
                c = c * 2 * 3958.76 * 5280;

                yieldMapRecord.deltaDistance = c;

                if (yieldMapRecord.deltaDistance < 5)
                {
                    // no accumulated delta => no forward movement => NO data
                    yieldMapRecord.deltaDistance = 0;
                }
                else if (yieldMapRecord.deltaDistance > 5000)
                {
                    // any accumulated delta over 5000 feet is capped
                    yieldMapRecord.deltaDistance = 5000;
                }
            }
            else
            {
                // the very first data point
                yieldMapRecord.deltaDistance = 0;
            }

            // Stored after the distance, so the next record measures from this one. A rejected
            // record still moves the reference point.
            prevLatitude = yieldDataRecord.latitude; 
            prevLongitude = yieldDataRecord.longitude; 

            // compute the delta time
            uint time = yieldDataRecord.timeStampHours * 3600;
            // Seconds since midnight; for example, 13:05:10 gives 47110.
            time += yieldDataRecord.timeStampMinutes * 60;
            time += yieldDataRecord.timeStampSeconds;

            // detects a base case for the first string of the new data format with the label line
            if (prevTime != 99999)
            {
                // A time earlier than the previous one is taken as a pass through midnight. For
                // example, a previous 86390 (23:59:50) and a current 5 (00:00:05) give 10 + 5 = 15
                // seconds. The same second twice gives 0.
                if (time >= prevTime)
                {
                    yieldMapRecord.deltaGpsTime = time - prevTime;
                }
                else
                {
                    // assume a wrap around at the stroke of midnight
                    yieldMapRecord.deltaGpsTime = (86400 - prevTime) + time;
                }
            }
            else
            {
                // the very first data point
                yieldMapRecord.deltaGpsTime = 0;
            }

            // ymData.yeildWet & ymData.yieldDry
            if (yieldMapRecord.deltaDistance != 0 && yieldMapRecord.swathWidth != 0)
            {
                // Wet yield is in bales per acre. Bale rate per hour times elapsed seconds / 3600
                // gives bales, which are divided by the area in acres (distance × swath / 43560
                // square feet). The zero checks above keep the area from being zero. For example,
                // rate 60, 10 s, 100 ft and a 20 ft swath give 0.1667 bales over 0.0459 acre =
                // 3.63.
                var e = yieldDataRecord.baleRate;
                e /= 3600;
                double f = yieldMapRecord.deltaGpsTime;
                e *= f;
                f = yieldMapRecord.deltaDistance;
                f *= yieldMapRecord.swathWidth;
                f /= 43560;
                e /= f;
                yieldMapRecord.yieldWet = e;

                // Yields above 31 are clamped, and 31 becomes the value reused for later records
                // that have no distance or swath.
                if (yieldMapRecord.yieldWet > 31)
                {
                    lastGoodYield = 31;
                    yieldMapRecord.yieldWet = lastGoodYield;
                }
                else
                {
                    lastGoodYield = yieldMapRecord.yieldWet;
                }
            }
            else
            {
                // just use the previous value if this was bogus
                yieldMapRecord.yieldWet = lastGoodYield;
            }

            // compute the dry yield by removing the moisture share from the wet yield
            if (yieldMapRecord.yieldWet != 0)
            {
                // Moisture is a whole percent. For example, 3.63 wet at 20 % gives 3.63 × 0.80 =
                // 2.90 dry.
                double e = 100u - yieldDataRecord.avgMoisture;
                e /= 100;
                double f = yieldMapRecord.yieldWet;
                e *= f;
                yieldMapRecord.yieldDry = e;
            }
            else
            {
                yieldMapRecord.yieldDry = 0;
            }

            // Saved only after the time delta is computed, since that delta reads the old value.
            prevTime = time;

            yieldMapRecord.avgMoisture = yieldDataRecord.avgMoisture;

            // The waypoint defaults to the bale number; Convert overwrites it with "0" for a
            // fractional bale or for the last record.
            yieldMapRecord.waypoint = yieldDataRecord.baleNumber.Trim();

            // if the distance or the bale rate is zero, ditch this record
            if (yieldMapRecord.deltaDistance == 0 || yieldDataRecord.baleRate == 0)
            {
                // Convert still writes a rejected record when it ends a bale.
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// One line of the input log. Parse splits on both ':' and ',', so "HH:MM:SS, LAT, LONG,
        /// SWATH, RATE, MC, BALE" yields nine tokens; fewer make ElementAt throw.
        /// </summary>
        private struct ValvanixYieldDataRecord
        {
            /// <summary>
            /// This is only the initial StringBuilder capacity; longer lines still grow past it.
            /// </summary>
            private const int lineBufferMax = 0x80;

            // this is the order of the yield data file records
            public UInt32 timeStampSeconds;
            public UInt32 timeStampMinutes;
            public UInt32 timeStampHours;
            public Double latitude;
            public Double longitude;
            public Double swathWidth;
            public Double baleRate;
            /// <summary>
            /// Must be a whole number in the input, else UInt32.Parse throws FormatException.
            /// </summary>
            public UInt32 avgMoisture;
            public String baleNumber;

            public static String Labels()
            {
                StringBuilder ydLabel = new StringBuilder("", lineBufferMax);

                ydLabel.Append("   TIME");
                ydLabel.Append("         LAT,");
                ydLabel.Append("         LONG,");
                ydLabel.Append("   SWATH");
                ydLabel.Append(" BALE RT,");
                ydLabel.Append("  AVG MC,");
                ydLabel.Append("   BALE #\n");

                return (ydLabel.ToString().Trim());
            }

            // the Parse method starts to convert the .ydt line into floats for storage as data values
            public void Parse(string yieldDataLine)
            {
                // ydData.time: split the '00:00:00' format into hours, minutes and seconds
                var tokens = yieldDataLine.Split(":,".ToCharArray());
                // Parsing uses CurrentCulture, so the number format follows the machine's regional
                // settings.
                timeStampHours = UInt32.Parse(tokens.ElementAt(0), CultureInfo.CurrentCulture);
                timeStampMinutes = UInt32.Parse(tokens.ElementAt(1), CultureInfo.CurrentCulture);
                timeStampSeconds = UInt32.Parse(tokens.ElementAt(2), CultureInfo.CurrentCulture);

                // grab the latitude and longitude from the current line
                latitude = Double.Parse(tokens.ElementAt(3), CultureInfo.CurrentCulture);
                longitude = Double.Parse(tokens.ElementAt(4), CultureInfo.CurrentCulture);

                // grab the swath width skipping the distance as it's computed in the data already
                swathWidth = Double.Parse(tokens.ElementAt(5), CultureInfo.CurrentCulture);

                // bale rate
                baleRate = Double.Parse(tokens.ElementAt(6), CultureInfo.CurrentCulture);

                // and finally the average moisture reading
                avgMoisture = UInt32.Parse(tokens.ElementAt(7), CultureInfo.CurrentCulture);

                // the bale number is the last record
                baleNumber = tokens.ElementAt(8).Trim();
            }

            // the generate method build a string to write to the new file from this data
            public String Generate()
            {
                // build the string using the builder for formation before outputting
                StringBuilder ydRecord = new StringBuilder("", lineBufferMax);

                // this is the order of the yield data file records

                // ydData.time: hours, minutes and seconds as '00:00:00'
                ydRecord.Append((timeStampHours.ToString("F0", CultureInfo.CurrentCulture) + ":").PadLeft(3));
                ydRecord.Append((timeStampMinutes.ToString("F0", CultureInfo.CurrentCulture) + ":").PadLeft(3));
                ydRecord.Append((timeStampSeconds.ToString("F0", CultureInfo.CurrentCulture) + ",").PadLeft(3));

                // grab the latitude and longitude from the current line
                ydRecord.Append((latitude.ToString("F7", CultureInfo.CurrentCulture) + ",").PadLeft(13));
                ydRecord.Append((longitude.ToString("F7", CultureInfo.CurrentCulture) + ",").PadLeft(14));

                // grab the swath width skipping the distance as it's computed in the data already
                ydRecord.Append((swathWidth.ToString("F1", CultureInfo.CurrentCulture) + ",").PadLeft(9));

                // bale rate
                ydRecord.Append((baleRate.ToString("F1", CultureInfo.CurrentCulture) + ",").PadLeft(9));

                // and finally the average moisture reading
                ydRecord.Append((avgMoisture.ToString("F0", CultureInfo.CurrentCulture) + ", ").PadLeft(8));

                // the bale number is the last record
                ydRecord.Append((baleNumber + "\n").PadLeft(10));

                // Trim drops the appended "\n" and the leading padding; WriteLine adds the line
                // end.
                return (ydRecord.ToString().Trim());
            }
        }

        /// <summary>
        /// One output row, with fields in the same order as Labels and Generate.
        /// </summary>
        private struct YieldMapRecord
        {
            private const int lineBufferMax = 0x80;
            // this is the order of the yield data file records
            public double latitude;
            public double longitude;
            public double swathWidth;
            public double deltaDistance;
            public uint deltaGpsTime;
            public double yieldWet;
            public double yieldDry;
            public uint avgMoisture;
            public String waypoint;

            public String Labels()
            {
                StringBuilder ymLabel = new StringBuilder("", lineBufferMax);

                ymLabel.Append("LAT(R8), ");
                ymLabel.Append("LON(R8), ");
                ymLabel.Append("SWATH(R8), ");
                ymLabel.Append("DIST(R8), ");
                ymLabel.Append("GPS_TIME(R8), ");
                ymLabel.Append("YIELD_WET(R8), ");
                ymLabel.Append("YIELD_DRY(R8), ");
                ymLabel.Append("MOISTURE(R8), ");
                ymLabel.Append("WP(R8)\n");

                return (ymLabel.ToString().Trim());
            }

            public void Parse(string mapRecLine)
            {
                // just for comparing the files that we converted
                var tokens = mapRecLine.Split(",".ToCharArray());
                latitude = Double.Parse(tokens.ElementAt(0), CultureInfo.CurrentCulture);
                longitude = Double.Parse(tokens.ElementAt(1), CultureInfo.CurrentCulture);
                swathWidth = Double.Parse(tokens.ElementAt(2), CultureInfo.CurrentCulture);
                deltaDistance = Double.Parse(tokens.ElementAt(3), CultureInfo.CurrentCulture);
                deltaGpsTime = UInt32.Parse(tokens.ElementAt(4).Replace(".000000", ""), CultureInfo.CurrentCulture);
                yieldWet = Double.Parse(tokens.ElementAt(5), CultureInfo.CurrentCulture);
                yieldDry = Double.Parse(tokens.ElementAt(6), CultureInfo.CurrentCulture);
                avgMoisture = UInt32.Parse(tokens.ElementAt(7), CultureInfo.CurrentCulture);
                waypoint = tokens.ElementAt(8).Trim();
            }

            public String Generate()
            {
                // build the string using the builder for formation before outputting
                StringBuilder ymRecord = new StringBuilder("", lineBufferMax);

                ymRecord.Append((latitude.ToString("F8", CultureInfo.CurrentCulture) + ",").PadLeft(13));
                ymRecord.Append((longitude.ToString("F8", CultureInfo.CurrentCulture) + ",").PadLeft(15));
                ymRecord.Append((swathWidth.ToString("F3", CultureInfo.CurrentCulture) + ",").PadLeft(9));
                ymRecord.Append((deltaDistance.ToString("F2", CultureInfo.CurrentCulture) + ",").PadLeft(10));
                // Elapsed time is whole seconds, written with a fixed ".000000" so the column
                // reads as a real number.
                ymRecord.Append((deltaGpsTime.ToString("F0", CultureInfo.CurrentCulture) + ".000000,").PadLeft(14));
                ymRecord.Append((yieldWet.ToString("F2", CultureInfo.CurrentCulture) + ",").PadLeft(7));
                ymRecord.Append((yieldDry.ToString("F2", CultureInfo.CurrentCulture) + ",").PadLeft(7));
                ymRecord.Append((avgMoisture.ToString("F0", CultureInfo.CurrentCulture) + ", ").PadLeft(5));
                ymRecord.Append(waypoint + "\n");

                // As in the input record, Trim removes the "\n" and the leading padding.
                return (ymRecord.ToString().Trim());
            }
        }
    }
}
