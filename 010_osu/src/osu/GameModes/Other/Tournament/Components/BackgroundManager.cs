/*
 * The tournament screen's backdrop: background.png (or .jpg) in the tournament folder stretched over
 * the window, when there is one; else the screen stays black behind the clients.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Sprites;

namespace osu.GameModes.Other.Tournament.Components
{
    internal sealed class BackgroundManager
    {
        internal readonly pSprite Background;

        internal BackgroundManager(Tournament tournament, SpriteManager spriteManager, float depth)
        {
            foreach (string name in new[] { @"background.png", @"background.jpg" })
            {
                string path = Path.Combine(Tournament.SkinDirectory, name);
                if (!File.Exists(path))
                    continue;

                pTexture texture = pTexture.FromFile(path);
                Background = new pSprite(texture, FieldTypes.Native, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, depth, true, Color.White);
                Background.UseVectorScale = true;
                Background.VectorScale = new Vector2((float)GameBase.WindowWidth / texture.Width, (float)GameBase.WindowHeight / texture.Height);
                spriteManager.Add(Background);
                return;
            }
        }
    }
}
