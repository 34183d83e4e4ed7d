// Stand-in for the UnityScript runtime (UnityScript.Lang): the global functions UnityScript code calls (parseInt).
using System;

namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static int parseInt(int value)
        {
            return value;
        }

        // Reads an optional sign and the leading digits after any white space; whatever follows them is ignored.
        public static int parseInt(string value)
        {
            int i = 0;
            while (i < value.Length && char.IsWhiteSpace(value[i]))
            {
                i++;
            }
            int start = i;
            if (i < value.Length && (value[i] == '-' || value[i] == '+'))
            {
                i++;
            }
            int digits = i;
            while (i < value.Length && value[i] >= '0' && value[i] <= '9')
            {
                i++;
            }
            if (i == digits)
            {
                throw new FormatException("parseInt: '" + value + "' does not start with an integer.");
            }
            return int.Parse(value.AsSpan(start, i - start), System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
