// Stand-in for the XNA framework (FNA flavour): FNALoggerEXT, the hooks the framework logs through.
using System;

namespace Microsoft.Xna.Framework
{
    public static class FNALoggerEXT
    {
        public static Action<string> LogInfo;
        public static Action<string> LogWarn;
        public static Action<string> LogError;

        /// <summary>Offered each graphics error first; true means it was handled.</summary>
        public static Func<string, bool> ErrorFirstChanceHandle;
    }
}
