/*
 * The HP bar of a mania stage: a bar standing at the stage's right edge, as tall as the stage at full HP.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameModes.Play.Components;
using osu.Graphics.Sprites;

namespace osu.GameModes.Play.Rulesets.Mania
{
    internal sealed class HpBarMania : HpBar
    {
        private readonly StageMania stage;
        private readonly pSprite bar;

        internal HpBarMania(StageMania stage)
            : base(stage.SpriteManagerAbove)
        {
            this.stage = stage;
            bar = new pSprite(GameBase.WhitePixel, FieldTypes.NativeFullscreen, stage.FlipOrigin(OriginTypes.BottomLeft), ClockTypes.Audio, new Vector2(stage.Right + 2, stage.ActualBottom), 0.9f, true, stage.Skin.GetColour("HPBar"))
            {
                VectorScale = new Vector2(6 * 1.6f, 0)
            };
            spriteManager.Add(bar);
        }

        internal void Update()
        {
            if (Player.Instance != null)
                bar.VectorScale.Y = (float)(CurrentHp / HP_BAR_MAXIMUM) * stage.Height * 1.6f;
        }
    }
}
