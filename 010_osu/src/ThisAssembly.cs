/// <summary>
/// Holds build metadata as compile-time constants. These cover the repository state (dirty flag as
/// both string and bool, branch, short and full commit hash, commit date, commit count and tags), a
/// base version, and a semantic version whose patch part equals the commit count.
/// </summary>
internal class ThisAssembly {
public ThisAssembly() {
}
public static class Git {
public const string IsDirtyString = "false";
public const bool IsDirty = false;
public const string RepositoryUrl = "git@github.com:ralrarex/RetroGecko.git";
public const string Branch = "april-fools-26";
public const string Commit = "40d6a3f";
public const string Sha = "40d6a3fe223dd5c00e105c181ffdfa0937b09834";
public const string CommitDate = "2026-04-01T03:13:26-04:00";
public const string Commits = "1142";
public const string Tag = "";
public const string BaseTag = "";
public static class BaseVersion {
public const string Major = "0";
public const string Minor = "0";
public const string Patch = "0";
}
public static class SemVer {
public const string Major = "0";
public const string Minor = "0";
public const string Patch = "1142";
public const string Label = "";
public const string DashLabel = "";
public const string Source = "Default";
}
}
}
