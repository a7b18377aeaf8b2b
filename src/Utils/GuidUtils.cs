/*
 * Converts Guids to and from compact text: the 32-hex-digit "N" form, and a 22-character base64
 * form with '/' and '+' swapped for '_' and '-'. Invalid input to the parsers gives a new random
 * Guid or an empty string instead of an exception.
 */
using System;

// ReSharper disable once CheckNamespace
namespace QUADATO.Harness.MathLib.Utils
{
    public static class GuidUtils
    {
        public static String GenerateGUID()
        {
            return GUIDtoString(System.Guid.NewGuid());
        }

        public static string GUIDtoString(this System.Guid g)
        {
            return g.ToString("N");
        }

        public static System.Guid ToGUID(this String s)
        {
            System.Guid guid;
            if (System.Guid.TryParse(s, out guid))
            {
                return guid;
            }

            // An unparsable string yields a fresh random Guid, so two calls with the same bad
            // input return different values.
            return System.Guid.NewGuid();
        }

        public static string EncodeGuidToBase64String(string stringGuid)
        {
            System.Guid guid;
            if (!System.Guid.TryParse(stringGuid, out guid))
            {
                return string.Empty;
            }

            return EncodeGuidToBase64String(guid);
        }

        public static string EncodeGuidToBase64String(this System.Guid guid)
        {
            // 16 bytes encode to 24 base64 characters ending in "==", so keeping the first 22
            // drops only the padding.
            return Convert.ToBase64String(guid.ToByteArray()).Replace("/", "_").Replace("+", "-").Substring(0, 22);
        }

        public static System.Guid DecodeBase64ToGuid(this string value)
        {
            value = value.Replace("_", "/").Replace("-", "+");

            // The "==" restores the padding removed by encoding; input that is not 22 characters
            // of this alphabet makes FromBase64String or the Guid constructor throw.
            return new System.Guid(Convert.FromBase64String(value + "=="));
        }
    }
}
