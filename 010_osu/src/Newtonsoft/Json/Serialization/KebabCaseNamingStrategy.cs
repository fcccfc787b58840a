/*
 * A Json.NET naming strategy that rewrites names into lower-case, hyphen-separated form through
 * StringUtils.ToKebabCase. The constructors only set the base flags that decide whether dictionary
 * keys, explicitly specified names and extension-data names are rewritten too.
 */
using Newtonsoft.Json.Utilities;
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Serialization
{
    [ComVisible(false)]
    public sealed class KebabCaseNamingStrategy : NamingStrategy
    {
        public KebabCaseNamingStrategy(bool processDictionaryKeys, bool overrideSpecifiedNames)
        {
            base.ProcessDictionaryKeys = processDictionaryKeys;
            base.OverrideSpecifiedNames = overrideSpecifiedNames;
        }

        public KebabCaseNamingStrategy(bool processDictionaryKeys, bool overrideSpecifiedNames, bool processExtensionDataNames)
            : this(processDictionaryKeys, overrideSpecifiedNames)
        {
            base.ProcessExtensionDataNames = processExtensionDataNames;
        }

        public KebabCaseNamingStrategy()
        {
        }

        /// <summary>
        /// The base NamingStrategy calls this only for the names its flags allow.
        /// </summary>
        protected override string ResolvePropertyName(string name)
        {
            return StringUtils.ToKebabCase(name);
        }
    }
}
