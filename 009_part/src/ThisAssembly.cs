/*
 * Holds constants describing the repository state: whether the tree had changes, branch, commit
 * identifiers, tags, and version numbers split into parts.
 */
using System.Runtime.Versioning;

internal class ThisAssembly
{
    public ThisAssembly()
    {
    }

    public static class Git
    {
        /// <summary>
        /// IsDirty and IsDirtyString hold the same flag, as a bool and as text, so keep them in
        /// step when editing.
        /// </summary>
        public const bool IsDirty = true;
        public const string IsDirtyString = "true";
        public const string RepositoryUrl = "git@github.com:example-user/zallevan.git";
        public const string Branch = "master";
        public const string Commit = "7dc39e4fd";
        /// <summary>
        /// Commit is the leading nine characters of Sha.
        /// </summary>
        public const string Sha = "7dc39e4fd732071333c94b4ec5e57cb4b99948db";
        public const string CommitDate = "2025-03-30T19:17:02-04:00";
        public const string Commits = "21303";
        /// <summary>
        /// Tag is BaseTag followed by a suffix ending in the short Commit value.
        /// </summary>
        public const string Tag = "b20160929.1cuttingedge-627-g7dc39e4fd";
        public const string BaseTag = "b20160929.1cuttingedge";
        public static class BaseVersion
        {
            public const string Major = "0";
            public const string Minor = "0";
            public const string Patch = "0";
        }
        public static class SemVer
        {
            public const string Major = "0";
            public const string Minor = "0";
            /// <summary>
            /// Patch carries the same number as Commits.
            /// </summary>
            public const string Patch = "21303";
            public const string Label = "";
            /// <summary>
            /// DashLabel is empty because Label is empty.
            /// </summary>
            public const string DashLabel = "";
            public const string Source = "Default";
        }
    }
}
