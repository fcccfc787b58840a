/*
 * Stand-in for the obfuscator's string runtime (ContentManager.S.G.est), which the obfuscated build
 * carries and these sources do not. It decodes nothing: every id gives string.Empty, so the hidden
 * strings (the skin.ini keys SkinMania reads) stay hidden.
 */
namespace osu.Resources
{
    internal static class ContentManager
    {
        internal static class S
        {
            internal static class G
            {
                internal static string est(int id)
                {
                    return string.Empty;
                }
            }
        }
    }
}
