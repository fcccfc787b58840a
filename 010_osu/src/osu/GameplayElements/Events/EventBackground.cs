/*
 * The beatmap's background image, shown behind the play for the whole song and dimmed by the player's dim
 * level. It loads its image from the beatmap's folder when first drawn.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.Events
{
    internal class EventBackground : Event
    {
        private readonly string folder;

        internal EventBackground(string folder, string filename)
        {
            this.folder = folder;
            Type = EventTypes.Background;
            Layer = StoryLayer.Background;
            Filename = filename;
            EndTime = int.MaxValue;
            Sprite = new pSprite(null, FieldTypes.StandardSnapCentre, OriginTypes.Centre, ClockTypes.Game, new Vector2(320, 240), 0, true, Color.White);
        }

        internal override void SetStartTime(int time)
        {
            StartTime = time;
        }

        internal override void SetEndTime(int time)
        {
            EndTime = time;
        }

        internal override bool Load()
        {
            if (Loaded)
                return Sprite.Texture != null;
            Loaded = true;
            try
            {
                Sprite.Texture = pTexture.FromFile(Path.Combine(folder, Filename));
                Sprite.CurrentScale = 480f / Math.Max(1, Sprite.Texture.Height);
            }
            catch (Exception e) when (e is IOException || e is ArgumentException || e is UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }

        internal override Event Clone()
        {
            return new EventBackground(folder, Filename);
        }
    }
}
