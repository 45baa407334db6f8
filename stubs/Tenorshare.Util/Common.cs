// Stand-in for Tenorshare.Util's Common: date and size texts for display.
using System;
using System.Globalization;

namespace Tenorshare.Util
{
    public static class Common
    {
        /// <summary>
        /// The date written in the given culture's long date form; text that is no date comes back
        /// as it is.
        /// </summary>
        public static string GetParticularLanguageDateTimeString(CultureInfo culture, string dateTime)
        {
            DateTime value;
            if (DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                return value.ToString("D", culture);
            }
            return dateTime;
        }

        /// <summary>
        /// A byte count in the largest unit that keeps the number at 1 or more, such as "1.5 MB".
        /// </summary>
        public static string GetStringFromSize(long size)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            while (Math.Abs(value) >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return value.ToString("0.##", CultureInfo.InvariantCulture) + " " + units[unit];
        }
    }
}
