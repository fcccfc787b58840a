/*
 * Abstract base for one tab of the options screen: a subclass supplies Name and InitializeTab and
 * may override OnLeaving, which does nothing by default. Each tab owns a SpriteManager that is
 * drawn before the base component draws and is disposed together with the tab.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using System;
using osu.Graphics.UserInterface;
using osu.Configuration;
using osu.Localisation;
using osu.Graphics;
using osu.GameplayElements.Scoring;
using osu.GameplayElements.Events;
using Microsoft.Xna.Framework.Input;
using osu.Graphics.Notifications;
using osu.Helpers;

namespace osu.GameModes.Options
{
    public abstract class OptionsTab : DrawableGameComponent
    {
        public abstract string Name { get; }
        public abstract void InitializeTab();
        internal readonly SpriteManager SpriteManager = new SpriteManager();

        public OptionsTab(Game game)
            : base(game)
        {
        }

        public virtual void OnLeaving()
        {
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteManager.Draw();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Disposes the SpriteManager whatever the disposing flag is, then suppresses finalization
        /// after base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SpriteManager.Dispose();

            base.Dispose(disposing);
            GC.SuppressFinalize(this);
        }
    }
}
