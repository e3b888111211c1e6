using System.Globalization;

namespace DALTETEC.Core
{
    /// <summary>
    /// Writes whole numbers with a comma between each group of three digits: 1234567 -> "1,234,567".
    /// </summary>
    public static class StringUtils
    {
        public static string FormatGroupSeparator(this int value)
        {
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }

        public static string FormatGroupSeparator(long value)
        {
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }

        public static string FormatGroupSeparator(ulong value)
        {
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }
    }
}
