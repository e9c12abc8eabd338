// Stub of Microsoft.JScript (JScript .NET runtime, not in Mono): the global functions escape, unescape and decodeURIComponent the project calls, doing the real encoding.
using System;
using System.Text;

namespace Microsoft.JScript
{
    /// <summary>
    /// JScript global functions.
    /// </summary>
    public class GlobalObject
    {
        // escape leaves these characters as they are (besides letters and digits)
        private const string EscapeKeep = "@*_+-./";

        /// <summary>
        /// escape(): a character below 256 that is not a letter, digit or one of @*_+-./ becomes %XX, any other becomes %uXXXX.
        /// </summary>
        public static string escape(object @string)
        {
            string s = ToStr(@string);
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || EscapeKeep.IndexOf(c) >= 0)
                    sb.Append(c);
                else if (c < 256)
                    sb.Append('%').Append(((int)c).ToString("X2"));
                else
                    sb.Append("%u").Append(((int)c).ToString("X4"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// unescape(): %XX and %uXXXX become their characters; a % not followed by hex digits stays.
        /// </summary>
        public static string unescape(object @string)
        {
            string s = ToStr(@string);
            StringBuilder sb = new StringBuilder(s.Length);
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '%')
                {
                    int v;
                    if (i + 1 < s.Length && s[i + 1] == 'u' && TryHex(s, i + 2, 4, out v))
                    {
                        sb.Append((char)v);
                        i += 6;
                        continue;
                    }
                    if (TryHex(s, i + 1, 2, out v))
                    {
                        sb.Append((char)v);
                        i += 3;
                        continue;
                    }
                }
                sb.Append(c);
                i++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// decodeURIComponent(): each run of %XX octets is decoded as UTF-8; a malformed sequence throws URIError.
        /// </summary>
        public static string decodeURIComponent(object encodedURI)
        {
            string s = ToStr(encodedURI);
            StringBuilder sb = new StringBuilder(s.Length);
            UTF8Encoding utf8 = new UTF8Encoding(false, true);
            int i = 0;
            while (i < s.Length)
            {
                if (s[i] != '%')
                {
                    sb.Append(s[i]);
                    i++;
                    continue;
                }
                System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>();
                while (i < s.Length && s[i] == '%')
                {
                    int v;
                    if (!TryHex(s, i + 1, 2, out v))
                        throw new URIError("The URI to be decoded is not a valid encoding");
                    bytes.Add((byte)v);
                    i += 3;
                }
                try
                {
                    sb.Append(utf8.GetString(bytes.ToArray()));
                }
                catch (DecoderFallbackException)
                {
                    throw new URIError("The URI to be decoded is not a valid encoding");
                }
            }
            return sb.ToString();
        }

        private static string ToStr(object value)
        {
            if (value == null) return "undefined";
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static bool TryHex(string s, int start, int count, out int value)
        {
            value = 0;
            if (start + count > s.Length) return false;
            for (int k = start; k < start + count; k++)
            {
                int d = Uri.IsHexDigit(s[k]) ? Uri.FromHex(s[k]) : -1;
                if (d < 0) return false;
                value = value * 16 + d;
            }
            return true;
        }
    }

    /// <summary>
    /// Thrown by decodeURIComponent for a malformed encoding.
    /// </summary>
    public class URIError : Exception
    {
        public URIError(string message) : base(message) { }
    }
}
