/*
 * Named blend and texture sampler states for the DirectX 11 renderer.
 */
namespace osu.Graphics.DirectX11
{
    enum Dx11BlendMode
    {
        AlphaBlend, AlphaBlendNormalAlpha, Additive, AdditiveOne, AlphaBlendColorOnly,
        AlphaBlendAlphaOnly, Opaque, MaxOne, LegacySliderBorder
    }

    enum Dx11SamplerMode { Linear, Point }
}
