using System.Globalization;

namespace CommonNamespace
{
    /// <summary>
    /// Number to text and back. Text is written in the current culture; reading accepts both ','
    /// and '.' as the decimal separator and throws FormatException on text that is no number.
    /// </summary>
    static class FloatFormatter
    {
        public static string Set(float value)
        {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        public static string Set(float value, string format)
        {
            return value.ToString(format, CultureInfo.CurrentCulture);
        }

        public static string SetD(double value)
        {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        public static string SetD(double value, string format)
        {
            return value.ToString(format, CultureInfo.CurrentCulture);
        }

        public static float Get(string text)
        {
            return (float)GetD(text);
        }

        public static double GetD(string text)
        {
            return double.Parse(text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
