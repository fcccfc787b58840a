/*
 * Stand-in for the obfuscator's string table that Id3TagReader and WmMetadataAttribute read their
 * hidden strings from. The table and its decoder are not part of this source; the strings stay
 * hidden, so every lookup hands back its own token as text. Comparisons against a hidden string
 * therefore never match, and messages built from one show the token.
 */
using System.Globalization;

internal static class Module
{
    internal static T bf<T>(int token) { return Token<T>(token); }

    internal static T bg<T>(int token) { return Token<T>(token); }

    internal static T bh<T>(int token) { return Token<T>(token); }

    internal static T bi<T>(int token) { return Token<T>(token); }

    internal static T bj<T>(int token) { return Token<T>(token); }

    private static T Token<T>(int token)
    {
        return (T)(object)token.ToString(CultureInfo.InvariantCulture);
    }
}
