// Stand-in for the UnityScript runtime library: UnityBuiltins.parseInt.
using System;
using System.Globalization;

namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static int parseInt(string value) { return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture); }
        public static int parseInt(float value) { return (int)value; }
    }
}
