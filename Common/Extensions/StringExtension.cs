namespace QUADATO.Harness.Common.Extensions
{
    public static class StringExtension
    {
        public static string FormatMe(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
