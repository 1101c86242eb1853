// Stand-in for the UnityScript and Boo runtime libraries: UnityBuiltins.parseInt and the Boo namespaces the scripts import.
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

namespace Boo.Lang
{
    // Only so that `using Boo.Lang;` resolves; the scripts use nothing from it.
    internal class BooLangNamespace { }
}

namespace Boo.Lang.Runtime
{
    // Only so that `using Boo.Lang.Runtime;` resolves; the scripts use nothing from it.
    internal class BooLangRuntimeNamespace { }
}
