using System;

namespace Security
{
    public static class DateTimeExt
    {
        /// <summary>
        /// Whole seconds since 1970-01-01, counted as Utils.GetSecondSineEpoch does: the DateTime's
        /// own clock (local for DateTime.Now), truncated toward zero.
        /// </summary>
        public static long TotalSeconds(this DateTime dateTime)
        {
            DateTime epochStart = new DateTime(1970, 1, 1);
            return (long) (dateTime - epochStart).TotalSeconds;
        }
    }
}
