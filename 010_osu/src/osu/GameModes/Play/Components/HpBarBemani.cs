/*
 * Turns the standard health bar into an upright bar standing just right of the Bemani columns,
 * with the ki icon removed. Its sprites are taken out of the shared sprite manager and kept in a
 * private one. Draw and Fade act only on that private manager, and every ki and slide hook is left
 * empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Helpers;

namespace osu.GameModes.Play.Components
{
    internal class HpBarBemani : HpBar
    {
        private SpriteManager localSpriteManager;

        internal HpBarBemani(SpriteManager spriteManager)
            : base(spriteManager)
        {
            // The ki icon is removed and its textures disposed, which is why the ki overrides
            // below do nothing.
            SpriteCollection.Remove(s_kiIcon);
            s_kiIcon.Dispose();
            t_kiDanger?.Dispose();
            t_kiNormal?.Dispose();
            t_kiDanger2?.Dispose();

            // Rotating both sprites by -π/2 stands the horizontal bar upright.
            s_barBg.CurrentRotation = -(float)(Math.PI / 2.0f);
            s_barFill.CurrentRotation = -(float)(Math.PI / 2.0f);

            s_barBg.CurrentScale = 0.7f;
            s_barFill.CurrentScale = 0.7f;

            // The background sits one unit right of the last column, anchored at y 480.
            s_barBg.CurrentPosition = new Vector2(Rulesets.Bemani.ConfigMania.ColumnStart + Rulesets.Bemani.ConfigMania.ColumnDisplayTotal + 1, 480);

            // The fill's offset inside the background depends on newDefault.
            if (newDefault)
            {
                s_barFill.CurrentPosition = new Vector2(Rulesets.Bemani.ConfigMania.ColumnStart + Rulesets.Bemani.ConfigMania.ColumnDisplayTotal + 6.6f, 474.8f);
            }
            else
            {
                s_barFill.CurrentPosition = new Vector2(Rulesets.Bemani.ConfigMania.ColumnStart + Rulesets.Bemani.ConfigMania.ColumnDisplayTotal + 8, 478);
            }

            InitialIncrease = false;
            // The sprites leave the shared manager and join a private one. Only this class's Draw
            // renders them, and Fade can set their alpha without touching other sprites.
            this.spriteManager.RemoveRange(SpriteCollection);

            localSpriteManager = new SpriteManager(true);
            localSpriteManager.Add(SpriteCollection);
        }

        protected override osu.Graphics.pTexture[] loadSpritesFromSource(string p)
        {
            // Textures come from skin sources other than the beatmap.
            return SkinManager.LoadAll(p, osu_common.SkinSource.ExceptBeatmap, true);
        }

        protected override osu.Graphics.pTexture loadSpriteFromSource(string p)
        {
            return SkinManager.Load(p, osu_common.SkinSource.ExceptBeatmap);
        }

        internal override void Draw()
        {
            localSpriteManager.Draw();
        }

        internal override void Fade(float alpha)
        {
            localSpriteManager.Alpha = alpha;
        }

        protected override void UpdateKiPosition() { }

        internal override void KiExplode() { }

        internal override void KiBulge() { }

        internal override void SetKiColour(Color colour) { }

        internal override void SlideIn() { }

        internal override void SlideOut() { }

        internal override void Reset()
        {
            base.Reset();
            // Runs after the base reset, so this HP value of 200 replaces whatever base.Reset set.
            SetCurrentHp(200);
        }
    }
}
