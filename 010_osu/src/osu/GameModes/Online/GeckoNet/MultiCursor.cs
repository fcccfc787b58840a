/*
 * Draws one remote user's cursor as two sprites, an outer cursor and a middle part, which move
 * together. Textures come from that user's entry in MultiCursorsManager.Cache when present and
 * from the default osu skin otherwise. The public Metadata controls scale and whether the middle
 * part is shown, and takes effect only when UpdateTexturesAndSettings is called.
 */
using GeckoNet.Common.Data.Cursor;
using osu.Graphics;
using osu.Graphics.Sprites;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Skinning;
using osu_common;
using System;
using System.Collections.Generic;

namespace osu.GameModes.Online.GeckoNet
{
    public class MultiCursor : IDisposable
    {
        public CursorMetadata Metadata = CursorMetadata.Default;

        private readonly int _userId;

        /// <summary>
        /// The textures currently shown; these may be shared default skin textures, so they are
        /// never disposed here.
        /// </summary>
        private pTexture _cursor1Tex;
        private pTexture _cursor2Tex;

        /// <summary>
        /// Custom textures decoded from the cache; this class owns them and disposes them when they
        /// are replaced.
        /// </summary>
        private pTexture _custom1Tex;
        private pTexture _custom2Tex;

        private readonly pSprite _cursor1;
        private readonly pSprite _cursor2;

        internal readonly List<pSprite> SpriteCollection;

        public MultiCursor(int userId)
        {
            _userId = userId;

            _cursor1Tex = SkinManager.Load("cursor", SkinSource.Osu);
            _cursor2Tex = SkinManager.Load("cursormiddle", SkinSource.Osu);

            _cursor1 = new pSprite(_cursor1Tex, FieldTypes.NativeStandardScale, OriginTypes.Centre, ClockTypes.Game, Microsoft.Xna.Framework.Vector2.Zero, 0.999f, true, Color.White);
            _cursor2 = new pSprite(_cursor2Tex, FieldTypes.NativeStandardScale, OriginTypes.Centre, ClockTypes.Game, Microsoft.Xna.Framework.Vector2.Zero, 1f, true, Color.White);
            
            SpriteCollection = new List<pSprite>
            {
                _cursor1, _cursor2
            };

            UpdateTexturesAndSettings();
        }

        public Microsoft.Xna.Framework.Vector2 Position
        {
            // Reads the outer sprite's animated position, which can lag the value last set while a
            // move is in progress.
            get => _cursor1.CurrentPosition;

            set
            {
                const int OSU_CURSOR_ANIMATION_LENGTH = 29;
                // Both sprites glide to the target over a fixed duration of 29 instead of jumping,
                // smoothing out network updates.
                _cursor1.MoveTo(value, OSU_CURSOR_ANIMATION_LENGTH);
                _cursor2.MoveTo(value, OSU_CURSOR_ANIMATION_LENGTH);
            }
        }

        public void UpdateTexturesAndSettings()
        {
            pTexture custom1 = GetCursorAsTexture(MultiCursorsManager.Cache, _userId, "cursor");
            pTexture custom2 = GetCursorAsTexture(MultiCursorsManager.Cache, _userId, "cursormiddle");

            // Each part falls back to the default skin texture on its own when the cache has no
            // data for it.
            _cursor1Tex = custom1 ?? SkinManager.Load("cursor", SkinSource.Osu);
            _cursor2Tex = custom2 ?? SkinManager.Load("cursormiddle", SkinSource.Osu);

            // Without the HasMiddle flag the middle sprite is skipped.
            _cursor2.Bypass = (Metadata.Settings & CursorSettings.HasMiddle) == 0;

            _cursor1.Texture = _cursor1Tex;
            _cursor2.Texture = _cursor2Tex;

            // The new textures are put on the sprites before the previous custom ones are
            // disposed, so a sprite never holds a disposed texture.
            _custom1Tex?.Dispose();
            _custom1Tex = custom1;
            _custom2Tex?.Dispose();
            _custom2Tex = custom2;

            _cursor1.CurrentScale = Metadata.Scale;
            _cursor2.CurrentScale = Metadata.Scale;
        }

        public void Dispose()
        {
            for (int i = 0; i < SpriteCollection.Count; i++)
                SpriteCollection[i].Dispose(true);
            SpriteCollection.Clear();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns null when there is no cache, no entry for this user and texture name, or no data
        /// after decompressing; callers treat null as "use the skin default".
        /// </summary>
        public static pTexture GetCursorAsTexture(CursorCache cache, int ownerId, string textureName)
        {
            if (cache == null)
                return null;

            CachedCursor cursor = cache.GetCursor(ownerId, textureName);
            if (cursor == null)
                return null;

            byte[] textureData = cursor.TextureData.Decompress();
            if (textureData == null || textureData.Length == 0)
                return null;

            return pTexture.FromBytes(textureData);
        }
    }
}
