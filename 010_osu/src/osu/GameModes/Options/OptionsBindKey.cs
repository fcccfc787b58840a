/*
 * Modal dialog that waits for one key press to use as a binding. It draws the given title and an
 * instruction line. When the base dialog accepts a key, it hands that key to the caller's callback
 * and closes itself.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Graphics.Primitives;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using Zallevan.Engine.Graphics.Font;

namespace osu.GameModes.Options
{
    internal class OptionsBindKey : pDialog
    {
        private EventHandler callback;
        string bindstring;

        /// <summary>
        /// The base dialog gets an empty title. The given title is kept and drawn by Display as
        /// large orange text instead.
        /// </summary>
        internal OptionsBindKey(EventHandler callback,string title) : base("",true)
        {
            bindstring = title;
            this.callback = callback;
        }

        
        internal override void Display()
        {
            // Both text lines are centred horizontally on the scaled window width, the title at y
            // 120 and the instructions at y 240.
            pText passedText = new pText(bindstring, 40, new Vector2(GameBase.WindowWidthScaled / 2, 120), 1, true, Color.Orange);
            passedText.TextShadow = true;
            passedText.TextBold = true;
            passedText.TextBounds = new Vector2(1024,0);
            passedText.TextAlignment = TextAlignment.Centre;
            passedText.OriginType = OriginTypes.Centre;
            SpriteCollection.Add(passedText);

            passedText = new pText("Press a key to change the binding..\nHit 'esc' to cancel.", 40, new Vector2(GameBase.WindowWidthScaled / 2, 240), 1, true, Color.White);
            passedText.TextShadow = true;
            passedText.TextBounds = new Vector2(1024, 0);
            passedText.TextAlignment = TextAlignment.Centre;
            passedText.OriginType = OriginTypes.Centre;
            SpriteCollection.Add(passedText);

            base.Display();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override bool HandleKey(Keys k)
        {
            // The callback runs only when the base dialog reports the key as handled. Otherwise
            // this returns false and the binding is left alone.
            if (!base.HandleKey(k)) return false;
            // The key is boxed into the sender argument with null event args, and
            // OptionsBindingList casts it back to Keys.
            callback(k, null);
            Close();
            return true;
        }
    }
}
