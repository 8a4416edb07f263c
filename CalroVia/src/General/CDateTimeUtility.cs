using System;
using System.Globalization;

namespace General
{
    /// <summary>Conversions between Gregorian and Persian (Solar Hijri) dates, as "yyyy/MM/dd" texts.</summary>
    public static class CDateTimeUtility
    {
        private static readonly PersianCalendar cPersianCalendar = new PersianCalendar();

        private static string DateText(int nYear, int nMonth, int nDay)
        {
            return nYear.ToString("0000") + "/" + nMonth.ToString("00") + "/" + nDay.ToString("00");
        }

        /// <summary>The Persian date of a Gregorian date given in parts.</summary>
        public static string ConvertGregorianToPersianDateTime(string sYear, string sMonth, string sDay, int nHour, int nMinute, int nSecond, int nMillisecond)
        {
            DateTime dtGregorian = new DateTime(int.Parse(sYear), int.Parse(sMonth), int.Parse(sDay), nHour, nMinute, nSecond, nMillisecond);
            return DateText(cPersianCalendar.GetYear(dtGregorian), cPersianCalendar.GetMonth(dtGregorian), cPersianCalendar.GetDayOfMonth(dtGregorian));
        }

        /// <summary>The Gregorian date and time of a Persian date given in parts.</summary>
        public static DateTime ConvertPersianToGregorianDateTime(string sYear, string sMonth, string sDay, int nHour, int nMinute, int nSecond, int nMillisecond)
        {
            return cPersianCalendar.ToDateTime(int.Parse(sYear), int.Parse(sMonth), int.Parse(sDay), nHour, nMinute, nSecond, nMillisecond);
        }

        /// <summary>The Persian date of a Gregorian "yyyy/MM/dd".</summary>
        public static string ConvertGregorianToPersianDateTimeString(string sGregorianDate)
        {
            string[] sParts = sGregorianDate.Split('/');
            return ConvertGregorianToPersianDateTime(sParts[0], sParts[1], sParts[2], 0, 0, 0, 0);
        }
    }
}
