/*
 * Draws slider ribbons from a skin's DX11 texture. The constructor captures that texture and its
 * size once, and each CreateTexture call returns a fresh clone of it, ignoring the colour and
 * border arguments. UsesRibbon lets callers check whether a given pTexture still shares the same
 * texture.
 */
using osu.Graphics.DirectX11;
using System;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// DX11 slider ribbon renderer cloning the supplied skin ribbon texture
    /// </summary>
    internal class SliderRenderer2DDX11 : SkinnableTexturedSliderRendererDX11
    {
        private readonly pTexture ribbon;
        private readonly Dx11Texture baseRibbon;
        private readonly System.Drawing.Size texSize;

        public SliderRenderer2DDX11(pTexture ribbon)
        {
            if (ribbon == null || ribbon.TextureDx11 == null)
            {
                throw new ArgumentNullException(nameof(ribbon), "Slider ribbon pTexture (DX11) is required.");
            }

            this.ribbon = ribbon;
            baseRibbon = ribbon.TextureDx11;
            texSize = new System.Drawing.Size(baseRibbon.Width, baseRibbon.Height);

            // One texture repeat spans the ribbon's Height.
            UnitsPerRepeat = ribbon.Height;
        }

        public bool UsesRibbon(pTexture other)
            => other != null && !other.IsDisposed && ReferenceEquals(other.TextureDx11, baseRibbon);

        protected override Dx11Texture CreateTexture(Microsoft.Xna.Framework.Graphics.Color colour, Microsoft.Xna.Framework.Graphics.Color border)
        {
            // Clone the base texture so we don’t mutate the shared pTexture instance.
            Dx11Texture clone = baseRibbon.Clone();
            if (clone == null)
            {
                // A null clone becomes an exception rather than being passed to the base class.
                throw new InvalidOperationException("Failed to clone DX11 slider ribbon texture.");
            }
            return clone;
        }

        protected override System.Drawing.Size TextureSize => texSize;
    }
}
