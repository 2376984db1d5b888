/*
 * Date and text helpers. Dates are converted between the yyyyMMdd and dd/MM/yyyy forms by parsing
 * exactly and reformatting with the invariant culture. The class also computes ages, and tests or
 * cleans text.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PelriNo.CommonClass
{
    public class HelperClass
    {
        // Parses a date string in the given format (e.g. "dd/MM/yyyy", "yyyyMMdd").
        public static DateTime convertoDate(string date, string format)
        {
            // ParseExact throws FormatException when the string does not match the format exactly,
            // e.g. "1/2/2020" against "dd/MM/yyyy"; a null string throws ArgumentNullException.
            return DateTime.ParseExact(date, format, CultureInfo.InvariantCulture);
        }

        // "yyyyMMdd" -> "dd/MM/yyyy"
        public static string GetStringDateddMMYYYY(string date)
        {
            return convertoDate(date, "yyyyMMdd").ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        // "dd/MM/yyyy" -> "yyyyMMdd"
        public static string GetStringDateYYYYMMDD(string date)
        {
            return convertoDate(date, "dd/MM/yyyy").ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        // Age in whole years on the given day.
        public static int CalculateAgeCorrect(DateTime birthDate, DateTime now)
        {
            int age = now.Year - birthDate.Year;
            // Subtracts a year while the birthday has not yet come this year: born 2000-05-20, on
            // 2024-05-19 gives 24 - 1 = 23.
            if (now.Month < birthDate.Month || (now.Month == birthDate.Month && now.Day < birthDate.Day))
                age--;
            return age;
        }

        // Age today as years, months and days, e.g. "4Y 2M 10D".
        public static string calculateAgeYMD(DateTime birthDate)
        {
            DateTime today = DateTime.Today;
            int years = today.Year - birthDate.Year;
            int months = today.Month - birthDate.Month;
            int days = today.Day - birthDate.Day;
            // Borrows the length of the previous month. Born 2020-03-25 and today 2024-05-10 gives
            // 4, 2 and -15, then months 1 and days -15 + 30 (April) = 15, so "4Y 1M 15D".
            if (days < 0)
            {
                months--;
                DateTime previousMonth = today.AddMonths(-1);
                days += DateTime.DaysInMonth(previousMonth.Year, previousMonth.Month);
            }
            if (months < 0)
            {
                years--;
                months += 12;
            }
            return years + "Y " + months + "M " + days + "D";
        }

        public static bool HasArabicCharacters(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"\p{IsArabic}");
        }

        public static string ReplaceBRwithNewLine(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            // Matches <br>, <br/>, <BR /> and similar.
            return Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
        }
    }
}
