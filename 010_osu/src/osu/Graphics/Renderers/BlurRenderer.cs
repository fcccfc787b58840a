/*
 * Keeps the vertical and horizontal blur shaders as static state, loading them in Initialize and
 * disposing them in Unload, and both methods do nothing while the sShaders setting is off. Unload
 * disposes without null checks, so Initialize has to run first. A failed load turns sShaders off
 * and shows a notification instead of throwing.
 */
#region Using Directives
using System.Collections.Generic;
using osu.Configuration;
using osu.Graphics.Notifications;
using osu.Graphics.Shaders;
using OpenTK.Graphics.OpenGL;
using osu.GameplayElements.Beatmaps;
using osu.Helpers;
using osu_common.Helpers;
#endregion

namespace osu.Graphics.Renderers
{
    internal static class BlurRenderer
    {
        private static Shader vShader;
        private static Shader hShader;

        private static Dictionary<pTexture, List<BlurTexturePair>> blurCache = new Dictionary<pTexture, List<BlurTexturePair>>();

        internal static void Unload()
        {
            if (!ConfigManager.sShaders) return;
            vShader.Dispose();
            hShader.Dispose();
        }

        internal static bool Initialize()
        {
            if (!ConfigManager.sShaders) return true;

            try
            {
                // Disposing any existing shader first lets Initialize be called again to reload
                // without keeping the old one alive.
                if (vShader != null)
                    vShader.Dispose();

                vShader = ShaderManager.Load(OsuVertexShader.Texture2D, OsuFragmentShader.BlurVertical, false);

                if (hShader != null)
                    hShader.Dispose();
                hShader = ShaderManager.Load(OsuVertexShader.Texture2D, OsuFragmentShader.BlurHorizontal, false);
            }
            catch
            {
                // With the setting off, later Initialize and Unload calls return at once.
                ConfigManager.sShaders = false;
                NotificationManager.ShowMessage(LocalisationManager.GetString(OsuString.BlurRenderer_InitializationFailed));
            }
            // The result is true on every path, including when shaders are disabled or loading
            // failed.
            return true;
        }
    }
}
