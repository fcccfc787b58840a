/*
 * A mania note: a tap in a column, judged by how far the key press was from its time against the
 * manager's windows (300g, 300, 200 as 100k, 100, 50); a note not pressed is a miss. It falls down its
 * column (the manager moves its sprite) and leaves the stage once judged. Without skin or beatmap art
 * (the game's own is blank) the note is a bar of the column's width.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameModes.Play.Rulesets.Mania;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects.Mania
{
    internal class HitCircleMania : HitCircle
    {
        protected readonly HitObjectManagerMania hitObjectManager;

        internal readonly ColumnMania Column;
        internal ManiaNoteType ManiaType;
        internal bool Pressed;
        internal int TimePress;
        internal int TimeRelease;
        internal bool IsFinished;
        internal int Siblings = 1;
        internal pSprite s_note;

        internal HitCircleMania(HitObjectManager hom, int column, int startTime, HitObjectSoundType soundType)
            : base(new Vector2(column, 0), startTime, false, soundType)
        {
            hitObjectManager = (HitObjectManagerMania)hom;
            StageMania stage = hom.ManiaStage;
            Column = stage.Columns[hitObjectManager.GetPhysicalColumn(column)];
            ManiaType = (int)Column == stage.SpecialColumn ? ManiaNoteType.Special : ManiaNoteType.Normal;
            if (!stage.Minimal)
                Sprites.Add(s_note = CreateSprite("NoteImage" + (int)Column, "mania-note" + (ManiaType == ManiaNoteType.Special ? "S" : ((int)Column % 2 + 1).ToString()), 12));
        }

        /// <summary>
        /// A sprite of the column's width from the skin's image (or, without one, a bar height units tall),
        /// its origin at the bottom (the top upside down), which the manager moves along the column.
        /// </summary>
        protected pSprite CreateSprite(string imageName, string defaultName, float height)
        {
            StageMania stage = Column.Host;
            pTexture texture = stage.Skin.Load(imageName, defaultName, stage.SkinSource);
            bool art = texture != null && texture.Source != SkinSource.Osu;
            pSprite sprite = new pSprite(art ? texture : GameBase.WhitePixel, FieldTypes.NativeFullscreen, stage.FlipOrigin(OriginTypes.BottomLeft), ClockTypes.Audio, new Vector2(Column.Left - stage.Left, -100), 0.7f, false, art ? Color.White : new Color(200, 220, 255));
            sprite.VectorScale = art ? new Vector2(Column.Width * 1.6f / texture.Width, Column.Width * 1.6f / texture.Width) : new Vector2(Column.Width * 1.6f, height * 1.6f);
            sprite.FlipVertical = stage.UpsideDown;
            return sprite;
        }

        /// <summary>
        /// The judgement of a press error of that many milliseconds.
        /// </summary>
        protected IncreaseScoreType Judge(int error, bool hit)
        {
            error = Math.Abs(error);
            if (!hit)
                return IncreaseScoreType.Miss;
            if (error <= hitObjectManager.HitWindow300g)
                return IncreaseScoreType.Hit300g;
            if (error <= hitObjectManager.HitWindow300)
                return IncreaseScoreType.Hit300;
            if (error <= hitObjectManager.HitWindow200)
                return IncreaseScoreType.Hit100k;
            if (error <= hitObjectManager.HitWindow100)
                return IncreaseScoreType.Hit100;
            if (error <= hitObjectManager.HitWindow50)
                return IncreaseScoreType.Hit50;
            return IncreaseScoreType.Miss;
        }

        internal override IncreaseScoreType Hit()
        {
            if (IsHit)
                return IncreaseScoreType.Ignore;
            IsHit = true;
            return scoreValue = Judge(TimePress - StartTime, Pressed);
        }

        /// <summary>
        /// Once judged, the note leaves the stage.
        /// </summary>
        internal virtual void CheckHit()
        {
            if (!IsHit || IsFinished)
                return;
            IsFinished = true;
            if (scoreValue > 0)
                foreach (pSprite p in Sprites)
                {
                    p.Transformations.Clear();
                    p.Alpha = 0;
                }
        }
    }
}
