/*
 * Holds an animation and sprite pair and forwards drawing to GhostRendererDX11, setting that
 * renderer up on construction and skipping draws while no DX11 renderer exists.
 */
using System;
using osu.Graphics.Sprites;

namespace osu.Graphics.Renderers {
    internal sealed class GhostShaderControllerDX11 : IDisposable {
        private readonly pAnimation anchor;
        private readonly pSprite alphaProxy;

        public GhostShaderControllerDX11(pAnimation anchor, pSprite alphaProxy) {
            this.anchor = anchor;
            this.alphaProxy = alphaProxy;

            GhostRendererDX11.Initialize();
        }

        public void Draw() {
            if (GameBase.Dx11Renderer == null) {
                return;
            }

            GhostRendererDX11.Draw(anchor, alphaProxy);
        }

        /// <summary>
        /// Owns no resources of its own, so disposal does nothing.
        /// </summary>
        public void Dispose() {
        }
    }
}
