/*
 * Adds Begin and End to FontStashSharp's renderer interface around draws.
 */
using FontStashSharp.Interfaces;

namespace Zallevan.Engine.Graphics.Font.Renderers.FontStash;

public interface IZallevanFontStashRenderer : IFontStashRenderer2
{
    void Begin();
    void End();
}
