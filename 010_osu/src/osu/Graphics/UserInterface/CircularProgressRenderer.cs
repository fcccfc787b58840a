/*
 * Loads the shader effect and vertex layout used for circular progress drawing into shared static
 * fields, choosing the pixel shader 3.0 effect when GameBase reports version 3 or higher.
 * Initialize must run with a device before these fields are read. Any failure leaves both objects
 * null and UsePs30 false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu_common.Helpers;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Primitives;
using osu.Graphics.Skinning;
using System;

namespace osu.Graphics.UserInterface
{
    public static class CircularProgressRenderer
    {
        public static Effect CircularProgressEffect;
        public static VertexDeclaration VertexDeclaration;
        public static bool UsePs30 = false;

        public static void Initialize(GraphicsDevice device)
        {
            try
            {
                // UsePs30 records which effect is actually in use, so it is set before loading and
                // corrected in the catch below.
                UsePs30 = GameBase.PixelShaderVersion >= 3;

                string shaderToLoad = UsePs30 ? @"CircularProgressBarShaderD3D" : @"CircularProgressBarShaderFallbackD3D";
                // If the 3.0 effect fails to load, the fallback is tried and UsePs30 is cleared so
                // the flag matches the loaded effect. If the fallback also throws, the outer catch
                // runs.
                try
                {
                    CircularProgressEffect = dEffect.FromResource(device, shaderToLoad);
                }
                catch
                {
                    CircularProgressEffect = dEffect.FromResource(device, @"CircularProgressBarShaderFallbackD3D");
                    UsePs30 = false;
                }

                // Byte offsets follow the element sizes: position Vector3 takes bytes 0 to 11, the
                // packed colour bytes 12 to 15, then two Vector2 texture coordinate sets at 16 and
                // 24, making each vertex 32 bytes.
                VertexElement[] declaration = new VertexElement[]
                {
                    new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
                    new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
                    new VertexElement(0, 16, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
                    new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1),
                };
                VertexDeclaration = new VertexDeclaration(device, declaration);
            }
            catch (Exception)
            {
                // Clearing all three values means a partial success, such as a loaded effect with
                // a failed vertex declaration, is not left behind.
                CircularProgressEffect = null;
                VertexDeclaration = null;
                UsePs30 = false;
            }
        }
    }
}
