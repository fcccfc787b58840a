/*
 * Maps font choices to font family names: a fixed face lookup, and a script-based pick that runs
 * DetectLanguage on the text and, for ideographs, narrows the choice by a language code.
 */
namespace GeckoEngine.Graphics.Text;

public static class ZallevanFont
{
    public static string GetFontFace(FontFace fontFace)
    {
        return fontFace switch
        {
            FontFace.ComicSans => "Comic Sans MS",
            _ => "Tahoma" // default
        };
    }

    public static string? GetLanguageSpecificFont(string text, string language)
    {
        var fontLanguage = FontLanguageHelper.DetectLanguage(text);
        switch (fontLanguage)
        { 
            case FontLanguage.CJK:
                // Only the CJK result consults the language code; Japanese and Korean text
                // detected from kana or Hangul ignores it.
                return language switch 
                {
                    "zh-CHS" => "Microsoft Yahei", // simplified chinese
                    "zh-CHT" => "Microsoft JhengHei", // traditional chinese
                    "ja" => "Meiryo", // JAPANESE
                    "ko" => "Malgun Gothic", // KOREAN
                    _ => "Segoe UI" // default fallback
                };
            
            case FontLanguage.Cyrillic:
                return "Tahoma";
            
            case FontLanguage.Japanese:
                return "Meiryo";
            
            case FontLanguage.Korean:
                return "Malgun Gothic";
        }

        // Reached for English or any detected value without a case above.
        return null;
    }
}
