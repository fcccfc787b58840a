/*
 * Shows a volume meter snapped to the right edge of the screen and changes the global volume in
 * steps of 5, from the mouse wheel or the volume key bindings. The constructor subscribes three
 * static input events and adds a background sprite and a bar sprite to the given sprite manager.
 * Dispose must be called to unsubscribe those events. Each change goes through AdjustVolume, which
 * slides both sprites in, sizes the bar to the level and queues a slide back a second later. The
 * handlers return false on every path.
 */
using System;
using System.Linq;
using osu.Audio;
using System.Windows.Forms;
using osu.Configuration;
using osu.Graphics.Renderers;
using osu.Graphics.Notifications;
using osu.Online;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using osu.Input;
using Microsoft.Xna.Framework;
using osu.Input.Handlers;
using osu.Graphics.Sprites;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Skinning;
using Microsoft.Xna.Framework.Input;
using osu.Helpers;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace osu.GameModes.Play.Components
{
    public class VolumeMetre
    {
        pSprite bg;
        pSprite fg;

        internal VolumeMetre(SpriteManager spriteManager)
        {
            KeyboardHandler.OnKeyRepeat += KeyboardHandler_OnKeyRepeat;
            MouseManager.OnMouseWheelUp += MouseHandler_OnMouseWheelUp;
            MouseManager.OnMouseWheelDown += MouseHandler_OnMouseWheelDown;

            // Both sprites start fully transparent at x 0, so nothing shows until AdjustVolume
            // fades them in.
            bg = new pSprite(SkinManager.Load("volume-bg"), new Vector2(0,-80), 0.99f, true, Color.TransparentWhite);
            bg.Field = FieldTypes.StandardSnapCentreRight;

            fg = new pSprite(SkinManager.Load("volume-bar"), new Vector2(0,VPOS), 1.0f, true, Color.TransparentWhite);
            fg.Field = FieldTypes.StandardSnapCentreRight;
            fg.SpriteEffect = SpriteEffects.FlipVertically;

            spriteManager.Add(bg);
            spriteManager.Add(fg);
        }

        bool MouseHandler_OnMouseWheelDown(object sender, EventArgs e)
        {
            // The wheel does nothing while chat is visible, or during play when the config option
            // disables the wheel.
            if (osu.Online.Social.ChatEngine.IsVisible)
                return false;

            if (GameBase.Mode == OsuModes.Play && ConfigManager.sMouseDisableWheel)
                return false;
            
            // The Math.Max clamp keeps the level at 0 or above, so a level of 3 goes to 0, not -2.
            osu.Audio.AudioEngine.SetVolumeUniversal(Math.Max(0, AudioEngine.VolumeUniversal - 5));
            AdjustVolume(AudioEngine.VolumeUniversal);
            return false;
        }

        bool MouseHandler_OnMouseWheelUp(object sender, EventArgs e)
        {
            if (osu.Online.Social.ChatEngine.IsVisible)
                return false;

            if (GameBase.Mode == OsuModes.Play && ConfigManager.sMouseDisableWheel)
                return false;

            osu.Audio.AudioEngine.SetVolumeUniversal(Math.Min(100, AudioEngine.VolumeUniversal + 5));
            AdjustVolume(AudioEngine.VolumeUniversal);
            return false;
        }

        internal void Dispose()
        {
            KeyboardHandler.OnKeyRepeat -= KeyboardHandler_OnKeyRepeat;
            MouseManager.OnMouseWheelUp -= MouseHandler_OnMouseWheelUp;
            MouseManager.OnMouseWheelDown -= MouseHandler_OnMouseWheelDown;
        }

        bool KeyboardHandler_OnKeyRepeat(object sender, Keys k, bool first)
        {
            // Setting this field to false ignores the volume key bindings, but the wheel handlers
            // never check it.
            if(!AllowKeyboardAdjustment)
                return false;
            
            // Keys bound to anything other than the two volume bindings fall through the switch
            // and change nothing.
            Bindings b = BindingManager.CheckKey(k);
            switch (b)
            {
                case Bindings.VolumeIncrease:
                    AudioEngine.SetVolumeUniversal(Math.Min(100, AudioEngine.VolumeUniversal+5));
                    AdjustVolume(AudioEngine.VolumeUniversal);
                    break;
                case Bindings.VolumeDecrease:
                    AudioEngine.SetVolumeUniversal(Math.Max(0, AudioEngine.VolumeUniversal-5));
                    AdjustVolume(AudioEngine.VolumeUniversal);
                    break;
            }
            return false;
        }

        const int VPOS = 55;

        internal bool AllowKeyboardAdjustment = true;

        internal void AdjustVolume(int level)
        {
            // Clearing the queued transformations cancels the slide-out scheduled by an earlier
            // call, so repeated changes keep the meter on screen.
            bg.Transformations.Clear();
            fg.Transformations.Clear();
            bg.FadeIn(200);
            bg.MoveTo(new Vector2(23.75f, -80), 200, EasingTypes.In);
            fg.FadeIn(200);
            fg.MoveTo(new Vector2(23.75f, VPOS), 200, EasingTypes.In);
            // The bar height scales linearly up to 209 pixels, so level 50 gives (int)(209 * 0.5)
            // = 104. The origin's y uses the same value, which puts it at the bar's drawn end.
            fg.DrawHeight = (int)(209f * (level / 100f));
            fg.OriginPosition = new Vector2(-22, (int)(209f * (level / 100f)));

            // One second after this call, both sprites move back to x 0 over 300 ms.
            bg.Transformations.Add(new Transformation(new Vector2(23.75f, -80), new Vector2(0, -80), GameBase.Time + 1000, GameBase.Time + 1300, EasingTypes.Out));
            fg.Transformations.Add(new Transformation(new Vector2(23.75f, VPOS), new Vector2(0, VPOS), GameBase.Time + 1000, GameBase.Time + 1300, EasingTypes.Out));
        }
    }
}
