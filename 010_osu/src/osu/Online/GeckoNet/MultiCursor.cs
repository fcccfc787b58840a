/*
 * Draws another user's cursor as an outer sprite and a middle sprite that move together to
 * positions set from outside. The constructor starts both sprites on the default osu skin
 * textures. UpdateTexturesAndSettings swaps in that user's custom textures from
 * MultiCursorsManager.Cache when present, hides the middle sprite unless the ShowMiddle flag is
 * set, and applies the scale, so Metadata should be assigned before calling it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Skinning;
using osu.Extensions;
using osu.Graphics;
using osu.Graphics.Sprites;
using System;
using System.Collections.Generic;
using GeckoEngine;
using GeckoNet.Common.Data.Cursor;
using osu_common;
using ClockTypes = osu.Graphics.Sprites.ClockTypes;
using FieldTypes = osu.Graphics.Sprites.FieldTypes;
using OriginTypes = osu.Graphics.Sprites.OriginTypes;

namespace osu.Online.GeckoNet
{
    /// <summary>
    /// Represents a cursor that is controlled by another user.
    /// Every user has 2 cursor sprites: outer and middle cursor
    /// </summary>
    public class MultiCursor : IDisposable
    {
        private readonly int _userId;
        /// <summary>
        /// Textures currently shown on the two sprites: custom ones or skin defaults.
        /// </summary>
        private pTexture _cursor1Tex, _cursor2Tex;
        /// <summary>
        /// Custom textures owned by this cursor and disposed when replaced; skin defaults are never
        /// kept here.
        /// </summary>
        private pTexture _custom1Tex, _custom2Tex;
        private readonly pSprite _cursor1, _cursor2;
        public readonly List<pSprite> SpriteCollection;

        public MultiCursor(int userId)
        {
            _userId = userId;

            _cursor1Tex = TextureManager.Load(@"cursor", SkinSource.Osu);
            _cursor2Tex = TextureManager.Load(@"cursormiddle", SkinSource.Osu);

            // Depth 0.999 keeps the outer sprite just below the middle sprite at depth 1.
            _cursor1 = new pSprite(_cursor1Tex, FieldTypes.GamefieldFull, OriginTypes.Centre, ClockTypes.Game,
                Vector2.Zero, 0.999f, true, Color.White);

            _cursor2 = new pSprite(_cursor2Tex, FieldTypes.GamefieldFull, OriginTypes.Centre, ClockTypes.Game,
                Vector2.Zero, 1, true, Color.White);

            // cursor2 MUST be the last sprite drawn, otherwiser it will flicker.
            SpriteCollection = [
                _cursor1, _cursor2
            ];

            UpdateTexturesAndSettings();
        }

        /// <summary>
        /// Holds the default metadata until the manager assigns this user's own.
        /// </summary>
        public CursorMetadata Metadata = CursorMetadata.Default;

        public Vector2 Position
        {
            get => _cursor1.CurrentPosition;
            set
            {
                // Both sprites glide to the new point over 29 on the game clock instead of
                // jumping.
                _cursor1.MoveTo(value, 29);
                _cursor2.MoveTo(value, 29);
            }
        }

        public void UpdateTexturesAndSettings()
        {
            pTexture custom1 = MultiCursorsManager.Cache.GetCursorAsTexture(_userId, "cursor");
            pTexture custom2 = MultiCursorsManager.Cache.GetCursorAsTexture(_userId, "cursormiddle");
            _cursor1Tex = custom1 ?? TextureManager.Load(@"cursor", SkinSource.Osu);
            _cursor2Tex = custom2 ?? TextureManager.Load(@"cursormiddle", SkinSource.Osu);
            
            // The middle sprite is bypassed whenever the ShowMiddle bit is clear.
            _cursor2.Bypass = (Metadata.Settings & CursorSettings.ShowMiddle) == 0;
            _cursor1.Texture = _cursor1Tex;
            _cursor2.Texture = _cursor2Tex;

            // The old custom textures are disposed only after the sprites point at their
            // replacements.
            _custom1Tex?.Dispose();
            _custom1Tex = custom1;
            _custom2Tex?.Dispose();
            _custom2Tex = custom2;

            _cursor1.CurrentScale = Metadata.Scale;
            _cursor2.CurrentScale = Metadata.Scale;
        }

        /// <summary>
        /// Disposes and removes both sprites.
        /// </summary>
        public void Dispose()
        {
            foreach (pSprite sprite in SpriteCollection)
                sprite.Dispose(true);
            
            SpriteCollection.Clear();
            GC.SuppressFinalize(this);
        }
    }
}
