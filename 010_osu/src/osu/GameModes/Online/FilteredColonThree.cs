/*
 * This screen is shown when the chat filter matches. It loads an embedded image as a full-screen
 * background, pauses any playing audio, and draws only that image until the mode changes.
 */
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using System.IO;
using System.Reflection;
using osu.Audio;
using osu.Graphics;

namespace osu.GameModes.Online
{
    public class FilteredColonThree : DrawableGameComponent
    {
        private readonly SpriteManager _spriteManager = new SpriteManager();
        
        public FilteredColonThree(Game game) : base(game) {}
        
        public override void Initialize()
        {
            // Wet background. Obviously.
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("osu.Resources.water.jpg"))
            using (MemoryStream ms = new MemoryStream())
            {
                // The resource stream is copied into memory because pTexture.FromBytes takes a
                // byte array. A missing resource gives a null stream, and CopyTo then throws.
                s.CopyTo(ms);
                pSprite background = new pSprite(pTexture.FromBytes(ms.ToArray()))
                {
                    AlwaysDraw = true
                };
                background.ScaleToScreen();
                _spriteManager.Add(background);
            }

            GameBase.LoadComplete();
            // TogglePause is called only while audio is playing, since on a paused track it would
            // resume playback instead.
            if (AudioEngine.AudioState == AudioEngine.AudioStates.Playing)
                AudioEngine.TogglePause();
            base.Initialize();
        }

        public override void Draw(GameTime gameTime)
        {
            _spriteManager.Draw();
            base.Draw(gameTime);
        }
        
        protected override void Dispose(bool disposing)
        {
            _spriteManager.Dispose();
            base.Dispose(disposing);
        }
    }
}
