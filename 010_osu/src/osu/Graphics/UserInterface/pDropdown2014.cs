/*
 * Draws a dropdown out of sprites: a main box showing the current choice with a chevron, plus
 * option sprites that stay hidden through Bypass until the list opens. Each option adds two
 * sprites, a text sprite followed by an arrow marker. Show, Close and the corner rounding all
 * depend on that text-then-arrow order. Clicks on the main box and on options both go through
 * optionClicked into select, which either toggles the list or applies a choice. While the list is
 * open, the control listens to the global MouseManager click events so that a click elsewhere
 * closes it. Show and Close stagger their move and fade transformations, then schedule follow-up
 * state changes with GameBase.Scheduler.
 */
using osu.Graphics.Sprites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using osu_common.Helpers;
using osu.Helpers;
using osu.Graphics.Renderers;
using osu.Configuration;
using GeckoEngine.Helpers;
using Zallevan.Engine.Graphics.Font;

namespace osu.Graphics.UserInterface
{
    /// <summary>
    /// Keeps the chosen option's tag, text and numeric tag in the Selected fields and reports the
    /// choice through OnSelect.
    /// </summary>
    internal class pDropdown2014 : IDropdown
    {
        /// <summary>
        /// Default for HighlightColour, the background an option without a colour tag takes on
        /// hover.
        /// </summary>
        static internal Color NEW_SKIN_COLOUR_MAIN_DARKER = new Color(187, 17, 119);

        /// <summary>
        /// Near-opaque black, used by the two-argument AddOption and restored on hover loss for
        /// every option without a colour tag.
        /// </summary>
        private static Color default_background_colour = new Color(0, 0, 0, 240);
        /// <summary>
        /// Holds the main box, its chevron and every option and arrow sprite, so a caller without a
        /// SpriteManager can add them all itself.
        /// </summary>
        internal List<pSprite> SpriteCollection = new List<pSprite>();
        /// <summary>
        /// Alternates text sprite then arrow for each option, so index Count - 2 is always the last
        /// option's text sprite.
        /// </summary>
        internal List<pText> OptionsSprites = new List<pText>();
        internal pText2014 spriteMainBox;

        internal SpriteManager spriteManager;

        internal bool _enabled = true;
        private Vector2 _position;
        private Color _highlightColour = NEW_SKIN_COLOUR_MAIN_DARKER;
        /// <summary>
        /// Where new option sprites are created: 17 below Position normally, or 2 below when
        /// reverse, shifted right by width per column.
        /// </summary>
        internal Vector2 boxOffset;
        /// <summary>
        /// Is false from Show until its scheduled delay runs, so clicks on options and on the main
        /// box are ignored during the opening animation.
        /// </summary>
        private bool canClickOptions = true;

        /// <summary>
        /// When true, Show moves options upward from the box instead of downward.
        /// </summary>
        private bool reverse;

        internal bool ClickRequiresConfirmation;
        /// <summary>
        /// GameBase.Time at the last Show; Close does nothing until 100 has passed since then.
        /// </summary>
        private int VisibleTime;
        internal float width;
        internal float Depth;
        public object SelectedObject;
        public string SelectedString;
        public int SelectedNumeric;

        internal bool CentreText;

        public int ColumnLimit;

        pTextAwesome spriteMainBoxArrow;
        object IDropdown.SelectedObject => SelectedObject;
        /// <summary>
        /// Interface overloads turn a null colour into black, whereas the internal overloads
        /// without a colour use default_background_colour.
        /// </summary>
        public void AddOption(string text, object value, Color? bg = null)
            => AddOption(text, value, bg ?? Color.Black);
        public void AddOption(string text, object value, int tagNumeric, Color? bg = null)
            => AddOption(text, value, tagNumeric, bg ?? Color.Black);
        void IDropdown.RemoveAllOptions() => RemoveAllOptions();
        void IDropdown.Dispose() => Dispose();
        IEnumerable<pText> IDropdown.OptionsSprites => OptionsSprites;
        IList<pSprite> IDropdown.SpriteCollection => SpriteCollection;
        pText2014 IDropdown.spriteMainBox => spriteMainBox;

        /// <summary>
        /// Uses a width of 118 and a depth of 0.98 when the caller gives neither.
        /// </summary>
        internal pDropdown2014(SpriteManager spriteManager, string initialText, Vector2 position)
            : this(spriteManager, initialText, position, 118, 0.98f)
        { }

        internal pDropdown2014(SpriteManager spriteManager, string initialText, Vector2 position, bool reverse)
            : this(spriteManager, initialText, position, 118, 0.98f, reverse)
        { }

        internal pDropdown2014(SpriteManager spriteManager, string initialText, Vector2 position, float width, float depth)
            : this(spriteManager, initialText, position, width, depth, false)
        { }

        internal pDropdown2014(SpriteManager spriteManager, string initialText, Vector2 position, float width, float depth, bool reverse, bool centre = false)
        {
            this.spriteManager = spriteManager;

            this.width = width;

            this.reverse = reverse;
            this.CentreText = centre;

            // The Position setter also sets boxOffset from width and reverse, which is why those
            // are assigned first; spriteMainBox is still null here, so only the offset is set.
            Position = position;

            Depth = depth;

            ResetBoxOffset(0);

            // The main box is width + 2 wide and 15 high, drawn just above Depth; options later
            // sit 0.002 and 0.003 higher.
            spriteMainBox = new pText2014(initialText, 13, Position, new Vector2(width + 2, 15), Depth + 0.001f, true, Color.White, false);
            spriteMainBox.FontFace = FontFace;
            spriteMainBox.BackgroundColour = new Color((byte)0, (byte)0, (byte)0, (byte)128);
            spriteMainBox.CornerBounds = Vector4.One * 5;
            spriteMainBox.TextAlignment = this.CentreText ? TextAlignment.Centre : TextAlignment.LeftFixed;
            spriteMainBox.TextShadow = true;

            spriteMainBox.OnHover += HoverGainedEffect;
            spriteMainBox.OnHoverLost += HoverLostEffect;

            spriteMainBox.IsClickable = _enabled;
            spriteMainBox.ClickRequiresConfirmation = true;
            // The main box shares optionClicked with the options; select recognises it and toggles
            // the list instead of selecting.
            spriteMainBox.OnClick += optionClicked;

            SpriteCollection.Add(spriteMainBox);

            // Chevron sits 8 left of the box's right edge and 8 down, one depth step above the
            // box.
            spriteMainBoxArrow = new pTextAwesome(FontAwesome.chevron_down, 14, new Vector2(position.X + width - 8, position.Y + 8))
            {
                Depth = Depth + 0.002f,
                TextShadow = true
            };
            SpriteCollection.Add(spriteMainBoxArrow);

            // Without a SpriteManager, the sprites are only collected in SpriteCollection.
            if (spriteManager != null)
                spriteManager.Add(SpriteCollection);
        }

        /// <summary>
        /// Detaches the global mouse handlers and clears OnSelect through Dispose.
        /// </summary>
        ~pDropdown2014()
        {
            Dispose();
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;

                // Closing only happens when going from enabled to disabled, and Close still skips
                // if the list opened less than 100 ago.
                if (_enabled)
                    Close();

                _enabled = value;

                if (!_enabled)
                    spriteMainBox.Hovering = false;

                spriteMainBox.IsClickable = _enabled;
                spriteMainBox.BackgroundColour = _enabled ? Color.Black : Color.DarkGray;
                spriteMainBox.refreshTexture();
            }
        }

        /// <summary>
        /// Applies the face to the main box and to every entry in OptionsSprites, arrows included,
        /// and marks each for re-rendering.
        /// </summary>
        public string FontFace
        {
            get { return _fontFace; }
            set
            {
                if (_fontFace == value) return;

                _fontFace = value;

                if (spriteMainBox != null)
                {
                    spriteMainBox.FontFace = _fontFace;
                    spriteMainBox.TextChanged = true;
                }
                for (int i = 0; i < OptionsSprites.Count; i++)
                {
                    OptionsSprites[i].FontFace = this._fontFace;
                    OptionsSprites[i].TextChanged = true;
                }
            }
        }

        /// <summary>
        /// Uses the user's override font when that setting is on, otherwise the standard normal
        /// face.
        /// </summary>
        private string _fontFace = ConfigManager.sOverrideSelectedFont ? pText.DefaultFontFace : osu.Constants.General.FONT_FACE_NEW_DEFAULT_NORMAL;
        /// <summary>
        /// Bold counterpart of the default face, given to the option that select marks as chosen.
        /// </summary>
        private string FontFaceBold => ConfigManager.sOverrideSelectedFont ? pText.DefaultFontFace : osu.Constants.General.FONT_FACE_NEW_DEFAULT_BOLD;

        /// <summary>
        /// Subscribed only while open; closes the list on a physical click that lands on neither
        /// the main box nor any option or arrow sprite.
        /// </summary>
        void MouseHandler_OnClick(object sender, EventArgs e)
        {
            if (!MouseManager.PhysicalClickRegistered || !Visible)
                return;

            if (spriteMainBox.Hovering)
                return;

            foreach (pText p in OptionsSprites)
            {
                if (p.Hovering) return;
            }

            Close();
        }

        /// <summary>
        /// Removes itself on its first call, so it runs once per opening; on release it clicks
        /// whatever sprite is hovered, except the main box.
        /// </summary>
        void MouseHandler_OnClickUp(object sender, EventArgs e)
        {
            MouseManager.OnClickUp -= MouseHandler_OnClickUp;

            if (!Visible)
                return;

            if (spriteManager != null && spriteManager.CurrentHoverSprite != null)
            {
                if (spriteManager.CurrentHoverSprite != (pSprite)spriteMainBox)
                    spriteManager.CurrentHoverSprite.Click(false);
            }
        }

        internal bool Visible { get; private set; }

        /// <summary>
        /// Hides or shows only the main box and chevron; option visibility is driven by Show and
        /// Close.
        /// </summary>
        internal bool Bypass
        {
            get { return spriteMainBoxArrow.Bypass; }
            set
            {
                spriteMainBoxArrow.Bypass = spriteMainBox.Bypass = value;
            }
        }

        /// <summary>
        /// Moves only the main box and the creation offset for future options; the chevron and
        /// existing option sprites keep their positions.
        /// </summary>
        public Vector2 Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;

                ResetBoxOffset(0);

                if (spriteMainBox != null)
                    spriteMainBox.CurrentPosition = value;
            }
        }

        /// <summary>
        /// Per-sprite stagger, in milliseconds, applied to the open and close animations.
        /// </summary>
        private int animationSpeed;
        public Color HighlightColour
        {
            get
            {
                return _highlightColour;
            }

            set
            {
                _highlightColour = value;
            }
        }

        /// <summary>
        /// OnSelect is raised with the selected tag as its sender rather than the dropdown.
        /// </summary>
        public event EventHandler OnSelect;
        public event EventHandler OnDisplayChanged;
        public event EventHandler OnDropdownOpened, OnDropdownClosed;

        private void Show()
        {
            if (Visible || !_enabled)
                return;

            Visible = true;
            // Blocks option clicks until the scheduled delay at the end runs, and records the time
            // Close checks.
            canClickOptions = false;
            VisibleTime = GameBase.Time;

            MouseManager.OnClick += MouseHandler_OnClick;
            MouseManager.OnClickUp += MouseHandler_OnClickUp;

            if (!ConfigManager.sDisableModernSoundEffects)
                AudioEngine.Click(null, "select-expand");

            // Rounds the outer corners of the first option and of the last option's text sprite;
            // the rounded component pairs swap with reverse because the list runs the other way.
            if (OptionsSprites.Count > 0)
            {
                pText first = OptionsSprites[0];
                pText last = OptionsSprites[OptionsSprites.Count - 2];
                if (reverse)
                {
                    first.CornerBounds = new Vector4(5, 5, first.CornerBounds.Z, first.CornerBounds.W);
                    last.CornerBounds = new Vector4(last.CornerBounds.X, last.CornerBounds.Y, 5, 5);
                }
                else
                {
                    first.CornerBounds = new Vector4(first.CornerBounds.X, first.CornerBounds.Y, 5, 5);
                    last.CornerBounds = new Vector4(5, 5, last.CornerBounds.Z, last.CornerBounds.W);
                }
            }

            // Counts sprites, not options: for example, 10 options give 20 sprites and a 5 ms
            // stagger, while 32 or more options give no stagger.
            if (OptionsSprites.Count < 16)
                animationSpeed = 10;
            else if (OptionsSprites.Count > 15 && OptionsSprites.Count < 32)
                animationSpeed = 5;
            else if (OptionsSprites.Count > 31 && OptionsSprites.Count < 64)
                animationSpeed = 2;
            else animationSpeed = 0;

            // Each text sprite pushes Offset by its measured height minus a 0.5 overlap, and the
            // arrow after it adds nothing. With heights of 17, texts land 16.5, 33 and 49.5 below
            // the box, and each arrow shares its text's offset plus (6, 9).
            int k = 0;
            Vector2 Offset = new Vector2(0, 0);
            foreach (pText p in OptionsSprites)
            {
                bool arrow = p is pTextAwesome;
                if (!arrow)
                    Offset.Y += ((reverse ? -1 : 1) * p.MeasureText().Y + (reverse ? 0.5f : -0.5f));
                int transformTime = GameBase.Time + k * animationSpeed;

                p.Bypass = false;

                // Clearing old transformations lets a reopen during a close animation start
                // cleanly from the box.
                p.Transformations.Clear();
                p.CurrentPosition = spriteMainBox.CurrentPosition + (arrow ? new Vector2(6, 9) : Vector2.Zero);
                // The first sprite moves instantly because its duration is 0; later ones take 200
                // plus their stagger, eased OutCirc.
                p.MoveTo(p.CurrentPosition + Offset, (k > 0 ? 200 : 0) + k * animationSpeed, EasingTypes.OutCirc);
                p.Transformations.Add(new Transformation(TransformationType.Fade, 0f, 1f,
                    transformTime, transformTime + 200,
                    EasingTypes.Out));

                k++;
            }

            if (OnDisplayChanged != null)
                OnDisplayChanged(this, null);

            OnDropdownOpened?.Invoke(this, EventArgs.Empty);

            // k is now the sprite count; for example, 5 options make k = 10, and with speed 10
            // options accept clicks after 210 ms.
            int delay = 100 + k * animationSpeed;

            GameBase.Scheduler.AddDelayed(() => { canClickOptions = true; }, delay);
        }

        /// <summary>
        /// Returns early when closed, or when less than 100 has passed since Show.
        /// </summary>
        private void Close()
        {
            if (!Visible || (GameBase.Time - VisibleTime < 100)) return;

            Visible = false;

            MouseManager.OnClick -= MouseHandler_OnClick;
            MouseManager.OnClickUp -= MouseHandler_OnClickUp;

            // Same table as Show, except that 64 or more sprites get a stagger of 1 rather than 0.
            if (OptionsSprites.Count < 16)
                animationSpeed = 10;
            else if (OptionsSprites.Count > 15 && OptionsSprites.Count < 32)
                animationSpeed = 5;
            else if (OptionsSprites.Count > 31 && OptionsSprites.Count < 64)
                animationSpeed = 2;
            else animationSpeed = 1;

            // Arrows vanish at once, while text sprites slide back into the box and fade. Here k
            // counts only text sprites, so the stagger is per option.
            int k = 0;
            foreach (pSprite p in OptionsSprites)
            {
                bool arrow = p is pTextAwesome;
                if (arrow)
                    p.FadeOut(0, EasingTypes.None, 0);
                else
                {
                    p.MoveTo(spriteMainBox.CurrentPosition + (arrow ? new Vector2(6, 9) : Vector2.Zero), 200 + k * animationSpeed, EasingTypes.In);
                    p.FadeOut(100 + k++ * animationSpeed, EasingTypes.None, 0);
                }
            }

            if (OnDisplayChanged != null)
                OnDisplayChanged(this, null);

            // Once the animation ends, hides every option sprite through Bypass, unless the list
            // was reopened in the meantime.
            GameBase.Scheduler.AddDelayed(delegate()
            {
                if (!Visible)
                    OptionsSprites.ForEach(delegate(pText s) { s.Bypass = true; });
            }, 100 + k * animationSpeed);

            OnDropdownClosed?.Invoke(this, EventArgs.Empty);
        }

        internal pSprite AddOption(string text, object value)
            => AddOption(text, value, 0, default_background_colour);

        internal pSprite AddOption(string text, object value, Color bgColour)
            => AddOption(text, value, 0, bgColour);

        /// <summary>
        /// Creates the option's text sprite and arrow at boxOffset, both transparent and bypassed
        /// until Show positions and fades them in. The returned value is the text sprite.
        /// </summary>
        internal virtual pSprite AddOption(string text, object value, int tagNumeric, Color bgColour, bool enabled = true)
        {
            // Text is one size smaller than the main box, in a box width + 2 wide and 17 high.
            pText sprite = new pText2014(text, spriteMainBox.TextSize - 1, boxOffset, new Vector2(width + 2, 17), Depth + 0.003f, true, Color.TransparentWhite, true)
            {
                TextAlignment = CentreText ? TextAlignment.Centre : TextAlignment.LeftFixed,
                BackgroundColour = bgColour,
                Bypass = true,
            };

            pText arrow = new pTextAwesome(FontAwesome.chevron_right, 10, boxOffset + new Vector2(6, 9))
            {
                Depth = Depth + 0.004f,
                StartColour = Color.TransparentBlack,
                CurrentAlpha = 0.0f,
                TextShadow = false,
            };
            sprite.BackgroundColour = bgColour;
            sprite.Padding = new Vector2(12f, 3f);
            sprite.Bypass = true;
            arrow.Bypass = true;

            // A disabled option is still listed and animated but gets no click or hover handlers,
            // so it can't be chosen.
            if (enabled)
            {
                // Clickability follows whether the dropdown was enabled at the time the option was
                // added.
                sprite.IsClickable = _enabled;

                sprite.ClickRequiresConfirmation = true;
                sprite.OnClick += optionClicked;

                // Options with a null value get no hover shading or sound; selecting one restyles
                // it but leaves the selection unchanged.
                if (value != null)
                {
                    sprite.OnHover += HoverGainedEffect;
                    sprite.OnHoverLost += HoverLostEffect;
                }
                sprite.Tag = value;
                sprite.TagNumeric = tagNumeric;
                // Negative hover priority keeps options below other sprites when hover targets are
                // resolved.
                sprite.HoverPriority = -1000;
            }

            OptionsSprites.Add(sprite);
            OptionsSprites.Add(arrow);

            SpriteCollection.Add(sprite);
            SpriteCollection.Add(arrow);
            if (spriteManager != null)
            {
                spriteManager.Add(sprite);
                spriteManager.Add(arrow);
            }

            return sprite;
        }

        /// <summary>
        /// Removes and disposes every text and arrow sprite, then puts the creation offset back to
        /// the first column.
        /// </summary>
        internal void RemoveAllOptions()
        {
            while (OptionsSprites.Count > 0)
            {
                pText p = OptionsSprites[0];

                OptionsSprites.Remove(p);
                SpriteCollection.Remove(p);
                if (spriteManager != null)
                    spriteManager.Remove(p);
                p.Dispose();
            }

            ResetBoxOffset();
        }

        /// <summary>
        /// 17 clears the 15-high main box plus a small gap; reverse starts 2 below Position, and
        /// each column moves right by one width.
        /// </summary>
        void ResetBoxOffset(int column = 0)
        {
            if (reverse)
            {
                boxOffset = Position + new Vector2(width * column, 2);
            }
            else
            {
                boxOffset = Position + new Vector2(width * column, 17);
            }
        }

        protected void optionClicked(object sender, EventArgs e)
        {
            if (!canClickOptions)
                return;

            select(sender);
        }

        pText lastSelected;
        /// <summary>
        /// A null sender is treated as the main box, which toggles the list.
        /// </summary>
        private void select(object sender, bool silent = false)
        {
            if (sender == null)
                sender = spriteMainBox;

            pText p = (pText)sender;

            if (p == spriteMainBox)
            {
                if (Visible)
                    Close();
                else
                    Show();
            }
            else
            {
                // Close runs first, and it does nothing if the list opened less than 100 ago.
                Close();

                // The previous choice goes back to light grey in the normal face before the new
                // one is styled white and bold.
                if (lastSelected != null && p != spriteMainBox)
                {
                    lastSelected.TextColour = Color.LightGray;
                    lastSelected.TextBold = false;
                    lastSelected.FontFace = this.FontFace;
                }

                if (p != null)
                {
                    p.TextColour = Color.White;
                    p.TextBold = true;
                    p.FontFace = this.FontFaceBold;
                    spriteMainBox.Tag = p.Tag;
                }

                // A null tag stops here, leaving the Selected fields and the main box unchanged.
                if (p.Tag == null)
                    return;

                SelectedObject = p.Tag;
                SelectedString = p.Text;
                SelectedNumeric = p.TagNumeric;
                if (p != spriteMainBox)
                    lastSelected = p;

                // An empty option text is shown in the main box as a single space.
                spriteMainBox.Text = string.IsNullOrEmpty(p.Text) ? " " : p.Text;

                if (!silent && !ConfigManager.sDisableModernSoundEffects)
                    AudioEngine.Click(null, "click-short-confirm");

                // Colour tags tint the main box; a fully transparent colour (A of 0) falls back to
                // black.
                if (p.Tag is Color)
                {
                    Color color = (Color)p.Tag;
                    if (color.A < 1)
                        spriteMainBox.BackgroundColour = Color.Black;
                    else spriteMainBox.BackgroundColour = (Color)p.Tag;
                }

                spriteMainBox.TextChanged = true;
                spriteMainBox.refreshTexture();

                // silent suppresses both the sound and the OnSelect event, as SetSelected uses for
                // programmatic selection.
                if (p.Tag != null && p != (pSprite)spriteMainBox && !silent && OnSelect != null)
                    OnSelect(p.Tag, null);
            }
        }

        /// <summary>
        /// Colour-tagged options are darkened again, undoing the hover lighten. The main box
        /// returns to half-transparent black, and any other option to default_background_colour,
        /// whatever colour AddOption gave it.
        /// </summary>
        protected void HoverLostEffect(object sender, EventArgs e)
        {
            pText sprite = sender as pText;
            if (sprite != null)
            {
                if (sprite.Tag is Color)
                    sprite.BackgroundColour = ColourHelper.Darken(sprite.BackgroundColour, 0.2f);
                else if (sprite == (pText)spriteMainBox)
                    sprite.BackgroundColour = new Color((byte)0, (byte)0, (byte)0, (byte)128);
                else
                    sprite.BackgroundColour = default_background_colour;

                sprite.TextChanged = true;
            }
        }

        /// <summary>
        /// Colour-tagged options are lightened from their current shade, and any other sprite takes
        /// HighlightColour.
        /// </summary>
        protected void HoverGainedEffect(object sender, EventArgs e)
        {
            pText sprite = sender as pText;
            if (sprite != null)
            {
                if (sprite.Tag is Color)
                    sprite.BackgroundColour = ColourHelper.Lighten(sprite.BackgroundColour, 0.25f);
                else
                    sprite.BackgroundColour = HighlightColour;

                if (!ConfigManager.sDisableModernSoundEffects)
                    AudioEngine.Click(null, "click-short");

                sprite.TextChanged = true;
            }
        }

        /// <summary>
        /// Finds the first option whose tag equals the given one and selects it, or returns false
        /// when there is none.
        /// </summary>
        public bool SetSelected(object tag, bool silent)
        {
            pSprite sprite = spriteByTag(tag);

            if (sprite != null)
                select(sprite, silent);
            else
                return false;

            return true;
        }

        /// <summary>
        /// Arrow sprites have no tag, so only text sprites can match; comparison uses Equals.
        /// </summary>
        public pSprite spriteByTag(object tag)
        {
            foreach (pSprite b in OptionsSprites)
            {
                if (b.Tag != null && b.Tag.Equals(tag))
                    return b;
            }
            return null;
        }

        /// <summary>
        /// Blanks the main box to a space and sets SelectedNumeric to -1 and SelectedObject to
        /// null; SelectedString is left as it was.
        /// </summary>
        public void SelectNone()
        {
            if (lastSelected != null && lastSelected != null)
                lastSelected.TextChanged = true;

            spriteMainBox.Text = " ";
            SelectedNumeric = -1;
            SelectedObject = null;
        }

        /// <summary>
        /// Detaches the global mouse handlers and drops OnSelect subscribers, but leaves all
        /// sprites in place.
        /// </summary>
        internal void Dispose()
        {
            MouseManager.OnClick -= MouseHandler_OnClick;
            MouseManager.OnClickUp -= MouseHandler_OnClickUp;

            OnSelect = null;
        }
    }
}
