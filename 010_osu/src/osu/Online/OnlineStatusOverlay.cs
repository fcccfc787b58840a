/*
 * Draws two status icons that pulse while their condition holds: a connection icon near the top
 * right for Failing, and a loading icon near the top left, scaled 1.5 and spinning, for
 * WaitingForRequest. A setter acts only when the value changes. Switching on clears the icon's
 * transformations, fades it to 0.6 and adds looping fades; switching off schedules a fade-out half
 * a second later. InitializeGraphics must run before either property is first set to true, since
 * switching on uses the sprites it creates.
 */
using System;
using Zallevan.Engine.Graphics.Sprites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;

namespace osu.Online;

public class OnlineStatusOverlay : pDrawableComponent
{
    private pSprite disconnectionOverlay;
    private pSprite waitingForRequestOverlay;
    private bool failing, waitingForRequest;

    public OnlineStatusOverlay()
        : base(true)
    { }

    private void setStatusOverlayVisible(bool value, ref bool backingValue, pDrawable overlay, bool spin = false)
    {
        if (value == backingValue) return;

        backingValue = value;

        // Holds the sprite manager's lock while the transformation list is changed.
        lock (spriteManager)
        {
            if (backingValue)
            {
                overlay.Transformations.Clear();
                overlay.FadeTo(0.6f, 100);
                // After the 100 ms fade-in, the alpha goes from 0.6 to 0.4 between 500 and 2100 ms
                // from now, then back to 0.6 between 2100 and 2600 ms; both fades loop with their
                // own delays.
                overlay.Transformations.Add(new Transformation(TransformationType.Fade, 0.6f, 0.4f, GameBase.Time + 500,
                                                                    GameBase.Time + 2100) { Loop = true, LoopDelay = 500 });
                overlay.Transformations.Add(new Transformation(TransformationType.Fade, 0.4f, 0.6f, GameBase.Time + 2100,
                                                                    GameBase.Time + 2600) { Loop = true, LoopDelay = 2000 });

                if (spin)
                {
                    // A linear full turn every 1500 ms, looping, used only for the waiting icon.
                    overlay.Transformations.Add(new Transformation(TransformationType.Rotation, 0, (float)Math.PI * 2, GameBase.Time, GameBase.Time + 1500, EasingTypes.None) { Loop = true });
                }
            }
            else
            {
                // Hiding waits 500 ms, then fades the icon out over 500 ms.
                GameBase.Scheduler.AddDelayed(() => { overlay.FadeOut(500); }, 500);
            }
        }
    }
        
    internal bool Failing
    {
        get => failing;
        set => setStatusOverlayVisible(value, ref failing, disconnectionOverlay);
    }

    internal bool WaitingForRequest
    {
        get => waitingForRequest;
        set => setStatusOverlayVisible(value, ref waitingForRequest, waitingForRequestOverlay, true);
    }

    public void InitializeGraphics()
    {
        // Makes repeat calls do nothing once the sprites exist.
        if (disconnectionOverlay != null)
            return;

        // Both icons start fully transparent, so nothing shows until a setter fades them in.
        disconnectionOverlay = new pSprite(TextureManager.Load("menu-connection", SkinSource.Osu), FieldTypes.Native, OriginTypes.CentreRight, ClockTypes.Game,
                                                new Vector2(GameBase.WindowWidth - 30, 30),
                                                0.96F, true, Color.TransparentWhite);

        waitingForRequestOverlay = new pSprite(TextureManager.Load("loading-small", SkinSource.Osu), FieldTypes.Native, OriginTypes.CentreRight, ClockTypes.Game,
                                                     new Vector2(30, 30), 0.97F, true, Color.TransparentWhite);

        waitingForRequestOverlay.Scale = 1.5f;

        spriteManager.Add(disconnectionOverlay);
        spriteManager.Add(waitingForRequestOverlay);
    }
}
