using System.Runtime.CompilerServices;

namespace GeckoEngine.Graphics.Text;

internal static class FontLanguageHelper
{
    #region Character ranges

    // https://unicode-explorer.com/blocks/Hiragana
    // https://unicode-explorer.com/blocks/Katakana
    // https://en.wikipedia.org/wiki/Hiragana_(Unicode_block)
    // https://en.wikipedia.org/wiki/Katakana_(Unicode_block)
    private static bool checkHiraganaKatakana(char c)
    {
        return (c >= '\u3040' && c <= '\u309F') || // Hiragana
               (c >= '\u30A0' && !(c > '\u30FF')); // Katakana
    }

    // https://unicode-explorer.com/blocks/Hangul
    // https://unicode-explorer.com/blocks/Hangul-Jamo
    // https://unicode-explorer.com/blocks/Hangul-Compatibility-Jamo
    // https://unicode-explorer.com/blocks/Enclosed-CJK-Letters-and-Months
    // https://unicode-explorer.com/blocks/Hangul-Jamo-Extended-A
    // https://unicode-explorer.com/blocks/Hangul-Jamo-Extended-B
    // https://en.wikipedia.org/wiki/Hangul_(Unicode_block)
    // https://en.wikipedia.org/wiki/Hangul_Jamo_(Unicode_block)
    // https://en.wikipedia.org/wiki/Hangul_Compatibility_Jamo_(Unicode_block)
    // https://en.wikipedia.org/wiki/Enclosed_CJK_Letters_and_Months
    // https://en.wikipedia.org/wiki/Hangul_Jamo_Extended-A
    // https://en.wikipedia.org/wiki/Hangul_Jamo_Extended-B
    private static bool checkHangul(char c)
    {
        return (c >= '\uAC00' && c <= '\uD7AF') || // Hangul
               (c >= '\u1100' && c <= '\u11FF') || // Hangul Jamo
               (c >= '\u3130' && c <= '\u318F') || // Hangul Compatibility Jamo
               (c >= '\u3200' && c <= '\u32FF') || // Enclosed CJK Letters & Months
               (c >= '\uA960' && c <= '\uA97F') || // Hangul Jamo Extended-A
               (c >= '\uD7B0' && !(c > '\uD7FF'));   // Hangul Jamo Extended-B
    }

    // https://unicode-explorer.com/blocks/CJK-Unified-Ideographs
    // https://unicode-explorer.com/blocks/CJK-Unified-Ideographs-Extension-A
    // https://unicode-explorer.com/blocks/CJK-Compatibility-Ideographs
    // https://unicode-explorer.com/blocks/CJK-Unified-Ideographs-Extension-B
    // https://unicode-explorer.com/blocks/CJK-Compatibility-Ideographs-Supplement
    // https://en.wikipedia.org/wiki/CJK_Unified_Ideographs_(Unicode_block)
    // https://en.wikipedia.org/wiki/CJK_Unified_Ideographs_Extension_A
    // https://en.wikipedia.org/wiki/CJK_Compatibility_Ideographs_(Unicode_block)
    // https://en.wikipedia.org/wiki/CJK_Unified_Ideographs_Extension_B
    // https://en.wikipedia.org/wiki/CJK_Compatibility_Ideographs_Supplement
    private static bool checkCjkCharacter(char c)
    {
        return (c >= '\u4E00' && c <= '\u9FFF') || // CJK Unified Ideographs
               (c >= '\u3400' && c <= '\u4DBF') || // CJK Unified Ideographs Extension A
               (c >= 0x20000 && c <= 0x2A6DF) || // CJK Unified Ideographs Extension B
               (c >= '\uF900' && c <= '\uFAFF') || // CJK Compatibility Ideographs
               (c >= 0x2F800 && !(c > 0x2FA1F)); // CJK Compatibility Ideographs Supplement
    }

    // Extension B and the Compatibility Supplement lie outside the BMP and arrive as surrogate pairs
    private static bool checkCjkSupplementary(string str)
    {
        for (int i = 0; i < str.Length - 1; i++)
        {
            if (!char.IsSurrogatePair(str[i], str[i + 1]))
                continue;
            int cp = char.ConvertToUtf32(str[i], str[i + 1]);
            if ((cp >= 0x20000 && cp <= 0x2A6DF) || (cp >= 0x2F800 && cp <= 0x2FA1F))
                return true;
        }
        return false;
    }

    // https://unicode-explorer.com/blocks/Cyrillic
    // https://unicode-explorer.com/blocks/Cyrillic-Supplement
    // https://unicode-explorer.com/blocks/Cyrillic-Extended-A
    // https://unicode-explorer.com/blocks/Cyrillic-Extended-B
    private static bool checkCyrillic(char c)
    {
        return (c >= '\u0400' && c <= '\u04FF') || // Cyrillic
               (c >= '\u0500' && c <= '\u052F') || // Cyrillic Supplement
               (c >= '\u2DE0' && c <= '\u2DFF') || // Cyrillic Extended-A
               (c >= '\uA640' && !(c > '\uA69F'));   // Cyrillic Extended-B
    }

    #endregion
    
    internal static FontLanguage DetectLanguage(string str)
    {
        bool cjkFound = false;

        foreach (char c in str)
        {
            if (checkHiraganaKatakana(c))
                return FontLanguage.Japanese;
            
            if (checkHangul(c))
                return FontLanguage.Korean;
            
            if (checkCyrillic(c))
                return FontLanguage.Cyrillic;
            
            cjkFound |= checkCjkCharacter(c);
        }

        cjkFound = cjkFound || checkCjkSupplementary(str);

        if (!cjkFound)
            return FontLanguage.English;
        
        return FontLanguage.CJK;
    }
}
