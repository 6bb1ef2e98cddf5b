using System;
using System.Globalization;

namespace evdaro.Competition
{
    /// <summary>
    /// A time of day or a run time, to 1/10000 s, as the timing devices send it:
    /// HH:MM:SS.zhtq, MM:SS.zh or SSSSSS.zh seconds, with a point or a comma.
    /// </summary>
    [Serializable]
    public class Time
    {
        const long perSecond = 10000;

        /// <summary>
        /// The time in 1/10000 s.
        /// </summary>
        public long Value { get; set; }

        /// <summary>
        /// How many decimals the device wrote.
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// True when the device wrote seconds only (SSSSSS.zh).
        /// </summary>
        public bool InSeconds { get; set; }

        public static bool TryParse(string text, out Time time)
        {
            time = null;
            var parts = text.Replace(',', '.').Split(':');
            decimal seconds;
            if (parts.Length > 3 || !decimal.TryParse(parts[parts.Length - 1], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out seconds))
                return false;

            for (int i = 0; i < parts.Length - 1; i++)
            {
                int number;
                if (!int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out number))
                    return false;
                seconds += number * (i == parts.Length - 2 ? 60m : 3600m);
            }

            var point = parts[parts.Length - 1].IndexOf('.');
            time = new Time()
            {
                Value = (long)Math.Round(seconds * perSecond),
                Decimals = point < 0 ? 0 : Math.Min(4, parts[parts.Length - 1].Length - point - 1),
                InSeconds = parts.Length == 1
            };
            return true;
        }

        /// <summary>
        /// Excel's day fraction back to a time of day.
        /// </summary>
        public static Time FromExcel(double days)
        {
            return new Time() { Value = (long)Math.Round(days * 24 * 3600 * perSecond), Decimals = 4 };
        }

        /// <summary>
        /// The time as the device wrote it; with allDecimals to 1/10000 s.
        /// </summary>
        public string GetTime(bool allDecimals)
        {
            return Format(allDecimals ? 4 : Decimals, InSeconds);
        }

        string Format(int decimals, bool inSeconds)
        {
            var fraction = decimals == 0 ? "" : "." + (Value % perSecond).ToString("0000").Substring(0, decimals);
            var seconds = Value / perSecond;
            if (inSeconds)
                return seconds + fraction;
            return string.Format("{0:00}:{1:00}:{2:00}{3}", seconds / 3600, seconds / 60 % 60, seconds % 60, fraction);
        }

        public string ToString(bool allDecimals)
        {
            return GetTime(allDecimals);
        }

        public override string ToString()
        {
            return GetTime(false);
        }

        /// <summary>
        /// A time of day that Excel reads as a time: HH:MM:SS.zhtq.
        /// </summary>
        public string GetExcelDaytime()
        {
            return Format(4, false);
        }

        /// <summary>
        /// The run time in seconds with four decimals, in invariant number format.
        /// </summary>
        public string GetExcelRuntime()
        {
            return (Value / (decimal)perSecond).ToString("0.0000", CultureInfo.InvariantCulture);
        }
    }
}
