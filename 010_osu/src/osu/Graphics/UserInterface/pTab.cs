/*
 * Builds a selectable tab from a skin background sprite and a centred caption, both held in
 * SpriteCollection for the caller to draw. The passed transformation supplies the background's
 * hover effect and starting colour. Clicks on the background, or on the caption when the
 * background image is blank, are raised through OnClick with the tab as sender.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using Zallevan.Engine.Graphics.Font;

#endregion

namespace osu.Graphics.UserInterface
{
    public class pTab
    {
        internal List<pSprite> SpriteCollection = new List<pSprite>();
        internal pSprite tabBackground;
        internal pText tabText;
        internal object Tag;

        internal pTab(string name, object tag, Vector2 position, float depth, bool flip, bool skinnable, Transformation hoverEffect)
        {
            // The skinnable flag picks Load over LoadPermanent for the selection-tab texture.
            tabBackground = new pSprite(skinnable ? SkinManager.Load(@"selection-tab") : SkinManager.LoadPermanent(@"selection-tab"),
                                        FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, position, depth, true,
                                        hoverEffect.StartColour);

            if (flip)
                tabBackground.SpriteEffect = SpriteEffects.FlipVertically;

            tabBackground.HoverEffect = hoverEffect;
            tabBackground.OriginPosition = new Vector2(70, 12);

            Tag = tag;

            // A null or empty name leaves the tab unclickable and gives it a fixed red starting
            // colour.
            if (!String.IsNullOrEmpty(name))
            {
                // A 15-character name keeps its first 12 characters plus "..", giving 14.
                name = name.Length > 12 ? name.Remove(12) + @".." : name;
                tabBackground.IsClickable = true;
                tabBackground.OnClick += tab_OnClick;
            }
            else
                tabBackground.StartColour = new Color(160, 8, 42);

            // The small depth offset keeps the caption just above its background.
            tabText = new pText(name, 12, position, new Vector2(76, 12), depth + 0.0001F, true, Color.White, false)
                          {TextBold = true, OriginType = OriginTypes.Centre, TextAlignment = TextAlignment.Centre};

            // Where the skin has no tab image (a blank placeholder), the caption takes the click.
            if (tabBackground.IsClickable && tabBackground.DrawWidth <= 1)
            {
                tabText.IsClickable = true;
                tabText.OnClick += tab_OnClick;
            }

            SpriteCollection.Add(tabBackground);
            SpriteCollection.Add(tabText);
        }

        internal event EventHandler OnClick;

        protected void tab_OnClick(object sender, EventArgs e)
        {
            // The sender is the tab rather than the clicked sprite, and the event args are null.
            if (OnClick != null)
                OnClick(this, null);
        }
    }
}
