/*
 * Builds one CSV line from a label, a value, a time and an amplitude, in the five-column order of
 * toCsvHead, where the third column is always empty.
 */
using System;

namespace BinToCsv.Bean
{
    class CsvBean
    {
        public String proId;
        public String info;
        public double time;
        public double amp;

        public CsvBean(double amp)
        {
            this.proId = "";
            this.info = "";
            this.time = 0;
            this.amp = amp;
        }

        public CsvBean(String proId, String info, double time, double amp)
        {
            this.proId = proId;
            this.info = info;
            this.time = time;
            this.amp = amp;
        }

        public String toCSV()
        {
            // Fields are joined without quoting, so a comma inside proId or info adds an extra
            // column.
            return proId + "," + info + ",," + time + "," + amp;
        }

        public static String toCsvHead()
        {
            return "ProId,Info,,Time,Value";
        }

        public static String toCSV(String proId, String info, double time, double amp)
        {
            return proId + "," + info + ",," + time + "," + amp;
        }

    }
}
