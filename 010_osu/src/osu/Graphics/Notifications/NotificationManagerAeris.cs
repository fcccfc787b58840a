/*
 * Shows two kinds of on-screen notice: stacked popups tagged "notice", and a single full-width
 * banner built by NotificationMassiveAeris. Many entry points defer their work to
 * GameBase.Scheduler and add sprites to GameBase.spriteManagerOverlayHighest. Popups that arrive
 * while canDisplay is false are queued, and Update releases them one at a time. During gameplay
 * with popups disabled, Update fades out the popups already on screen. Static fields hold the
 * queue, the current banner and the last popup shown, which ShowMessage uses to drop repeats.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.Renderers;
using osu_common.Helpers;
using osu.Helpers;
using osu.GameModes.Play;
using osu.Configuration;
using osu.Input;
using osu.Audio;
using VoidDelegate = osu_common.Helpers.VoidDelegate;
using TextAlignment = Zallevan.Engine.Graphics.Font.TextAlignment;

namespace osu.Graphics.Notifications
{
    internal static class NotificationManagerAeris
    {
        /// <summary>
        /// Popups held back while canDisplay is false; Update releases them first in, first out.
        /// </summary>
        static readonly Queue<Notification> NotificationQueue = new Queue<Notification>();
        /// <summary>
        /// Time of the last queued popup released. Update waits until GameBase.Time exceeds it by
        /// more than 500 before releasing another, and resets it to 0 when gameplay hides popups.
        /// </summary>
        static int lastQueueDisplay;
        static NotificationMassiveAeris massiveMessage;
        /// <summary>
        /// Set only when a popup is actually displayed, not when it is queued, so repeat
        /// suppression compares against what reached the screen.
        /// </summary>
        static Notification lastNotification;

        static NotificationAnchor Anchoring = NotificationAnchor.Bottom;

        /// <summary>
        /// False during play unless sPopupDuringGameplay is set, and false at any time
        /// InputManager.HandleInput is false.
        /// </summary>
        private static bool canDisplay
        {
            get
            {
                return (!Player.Playing || ConfigManager.sPopupDuringGameplay) && InputManager.HandleInput;
            }
        }

        #region Events

        /// <summary>
        /// Does nothing for a null string or in tournament mode. Inside the scheduled delegate, a
        /// still-visible banner is passed to ClearMessageMassiveAeris before the new one replaces
        /// massiveMessage. The new banner's sprites are added only if the overlay sprite manager
        /// exists.
        /// </summary>
        internal static void ShowMessageMassiveAeris(string s, int time = 5000, NotificationManager.NotificationType type = NotificationManager.NotificationType.Info)
        {
            if (s == null)
                return;

            if (GameBase.Tournament)
                return;

            GameBase.Scheduler.Add(delegate
            {
                if (massiveMessage != null && massiveMessage.Visible)
                    ClearMessageMassiveAeris();

                massiveMessage = new NotificationMassiveAeris(s, time, type);
                if (GameBase.spriteManagerOverlayHighest != null)
                    GameBase.spriteManagerOverlayHighest.Add(massiveMessage.SpriteCollection);
            }, true);
        }

       

        public static void ClearMessagesAeris()
        {
            GameBase.Scheduler.Add(delegate {
                // Fades every sprite tagged "notice" over 50 and clears AlwaysDraw. The queue is
                // left alone, so queued popups still appear later.
                foreach (pSprite sp in GameBase.spriteManagerOverlayHighest.GetTagged("notice"))
                {
                    sp.FadeOut(50, EasingTypes.None, 0);
                    sp.AlwaysDraw = false;
                }
            }, true);
        }

        

        internal static void ClearMessageMassiveAeris()
        {
            GameBase.Scheduler.Add(delegate {
                // After the first run massiveMessage is null, so repeated clears return at once
                // and do nothing.
                if (massiveMessage == null)
                    return;

                massiveMessage.Clear();
                massiveMessage = null;
            }, false);
        }

        internal static void ShowMessage(string s)
        {
            // Duration scales with text length: a 30-character message lasts 30 * 100 = 3000, on a
            // dark red background with no click action.
            GameBase.Scheduler.Add(delegate { ShowMessage(new Notification(s, s.Length * 100, Color.DarkRed, null)); }, true);
        }

        internal static void ShowMessage(string s, Color background, int duration, VoidDelegate action = null)
        {
            GameBase.Scheduler.Add(delegate { ShowMessage(new Notification(s, duration, background, action)); }, true);
        }

        internal static void ShowMessage(Notification notification)
        {
            if (GameBase.Tournament)
                return;

            // Drops a popup whose text matches the last displayed one while that one is still
            // within its display window. For example, if a popup was shown at 10000 with duration
            // 3000, the same text is ignored while GameBase.Time is below 13000.
            if (lastNotification != null && notification.Text == lastNotification.Text && lastNotification.DisplayTime + lastNotification.Duration > GameBase.Time) return;

            if (!canDisplay)
            {
                NotificationQueue.Enqueue(notification);
                return;
            }

            lastNotification = notification;

            GameBase.Scheduler.Add(delegate
            {
                List<pSprite> old = GameBase.spriteManagerOverlayHighest.GetTagged("notice");

                foreach (pSprite pS in old)
                {
                    // Any sprite still sliding from an earlier push is snapped to the end of its
                    // movement and that transformation is removed. The new push is then measured
                    // from settled positions rather than stacking on a move in progress.
                    Transformation tf = pS.Transformations.Find(tr => tr.Type == TransformationType.Movement);

                    if (tf != null)
                    {
                        pS.CurrentPosition = tf.EndVector;
                        pS.Transformations.Remove(tf);
                    }
                }

                // Display returns the height that older notices must be pushed by; they then move
                // up by that amount over 800 to make room.
                float push = notification.Display();

                old.ForEach(sp => sp.MoveToRelative(new Vector2(0, -push), 800, EasingTypes.OutElasticQuarter));

                GameBase.spriteManagerOverlayHighest.Add(notification.SpriteCollection);
            }, true);
        }

        internal static void NotificationClicked(object sender, EventArgs e)
        {
            (sender as pSprite).FadeOut(50, EasingTypes.None, 0);
            (sender as pSprite).AlwaysDraw = false;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Releases at most one queued popup per call, and only after more than 500 have passed
        /// since the previous release, so a backlog drains one popup at a time.
        /// </summary>
        internal static void Update()
        {
            if (canDisplay)
            {
                if (GameBase.Time > lastQueueDisplay + 500 && NotificationQueue.Count > 0)
                {
                    lastQueueDisplay = GameBase.Time;
                    ShowMessage(NotificationQueue.Dequeue());
                }
            }
            else if (!ConfigManager.sPopupDuringGameplay && Player.Playing && lastQueueDisplay > 0)
            {
                // This branch needs a positive value, and resetting it to 0 makes the branch run
                // once per entry into play. Once display is allowed again, it also lets the next
                // queued popup appear without the 500 wait, provided GameBase.Time exceeds 500.
                lastQueueDisplay = 0;
                //Fade all existing notifications out as soon as we start playing.
                foreach (pSprite sp in GameBase.spriteManagerOverlayHighest.GetTagged("notice"))
                {
                    sp.AlwaysDraw = false;
                    sp.FadeOut(100, EasingTypes.None, 0);
                }
            }
        }

        #endregion

        public static DialogResult MessageBox(string text, MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon)
        {
            // MenuActive stays set while the blocking modal dialog is open and is cleared once it
            // returns.
            GameBase.MenuActive = true;
            DialogResult result = System.Windows.Forms.MessageBox.Show(text, "osu!", buttons, icon);
            GameBase.MenuActive = false;

            return result;
        }

        /// <summary>
        /// Mirrors each notice's Y within a 480-high space (y becomes 480 - y) when the notice is
        /// on the wrong side of 320. Switching to Top moves a sprite at 400 to 80, and switching to
        /// Bottom moves one at 80 to 400. Sprites already on the target side stay put, and each
        /// move takes 300.
        /// </summary>
        public static void SetAnchoring(NotificationAnchor anchor)
        {
            Anchoring = anchor;
            switch (anchor)
            {
                case NotificationAnchor.Top:
                    foreach (pSprite p in GameBase.spriteManagerOverlayHighest.GetTagged("notice"))
                    {
                        if (p.CurrentPosition.Y > 320)
                            p.MoveTo(new Vector2(p.CurrentPosition.X, 480 - p.CurrentPosition.Y), 300, EasingTypes.Out);
                    }
                    break;
                case NotificationAnchor.Bottom:
                    foreach (pSprite p in GameBase.spriteManagerOverlayHighest.GetTagged("notice"))
                    {
                        if (p.CurrentPosition.Y < 320)
                            p.MoveTo(new Vector2(p.CurrentPosition.X, 480 - p.CurrentPosition.Y), 300, EasingTypes.Out);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Full-width banner whose background, timebar and text fade in over FADE_IN_TIME from creation
    /// and fade out over FADE_OUT_TIME once the duration has elapsed. The sprites are only built
    /// here; NotificationManagerAeris adds SpriteCollection to its sprite manager.
    /// </summary>
    internal class NotificationMassiveAeris
    {
        internal NotificationManager.NotificationType Type;

        private pSprite background;
        private pSprite timebar;
        private pText message;

        private const int FADE_IN_TIME = 100;
        private const int FADE_OUT_TIME = 150;

        internal List<pSprite> SpriteCollection = new List<pSprite>();

        internal bool Visible
        {
            // True while any sprite is more than 1% opaque. After Clear the list is empty, so it
            // reports false at once.
            get { return (SpriteCollection.Find(s => s.CurrentAlpha > 0.01f) != null); }
        }

        internal NotificationMassiveAeris(string text, int duration, NotificationManager.NotificationType type)
        {
            this.Type = type;
            int displayTime = GameBase.Time;
            int displayEndTime = displayTime + duration;

            background = new pSprite(GameBase.WhitePixel, Vector2.Zero, 0.999F, false, new Color(0, 0, 0, 200));
            background.VectorScale = new Vector2(GameBase.WindowWidthScaled, 50);
            background.UseVectorScale = true;
            background.OriginType = OriginTypes.TopLeft;
            background.CurrentScale = 1.6f;
            background.Transformations.Add(
                new Transformation(TransformationType.Fade,
                           0, 1,
                           displayTime, displayTime + FADE_IN_TIME));
            background.Transformations.Add(
            new Transformation(TransformationType.Fade,
                      1, 0,
                      displayEndTime, displayEndTime + FADE_OUT_TIME));
            SpriteCollection.Add(background);

            message = new pText(text, 18, new Vector2(GameBase.WindowWidthScaled / 2, 10f), new Vector2(GameBase.WindowWidth / GameBase.WindowRatio, 0), 1, false, Color.White, false);
            message.OriginType = OriginTypes.TopCentre;
            message.TextAlignment = TextAlignment.Centre;
            message.Transformations.Add(
                new Transformation(TransformationType.Fade,
                           0, 1,
                           displayTime, displayTime + FADE_IN_TIME));
            message.Transformations.Add(
            new Transformation(TransformationType.Fade,
                      1, 0,
                      displayEndTime, displayEndTime + FADE_OUT_TIME));

            Vector2 messageSize = message.MeasureText(false);
            float height = messageSize.Y;

            // The measured text height is increased by half. The banner is at least 50 tall; above
            // that it is height + 10. For example, text 20 high gives 30, so overallHeight is 50
            // and the timebar sits at 45. Text 40 high gives 60, so overallHeight is 70, the
            // timebar sits at 65 and the background grows to 70.
            height *= 1.5f;

            float overallHeight;

            if (height < 50)
                overallHeight = 50;
            else
                overallHeight = height + 10;

            timebar = new pSprite(GameBase.WhitePixel, new Vector2(0, overallHeight - 5), 1, false, new Color(255, 145, 0));
            timebar.CurrentScale = 1.6f;
            timebar.CurrentAlpha = 0;
            timebar.OriginType = OriginTypes.TopCentre;
            timebar.VectorScale = new Vector2(GameBase.WindowWidthScaled, 5);
            timebar.UseVectorScale = true;
            // Over the whole duration the timebar shrinks from the full scaled width to zero while
            // its X moves from 0 to half that width, counting down until the fade-out starts.
            timebar.Transformations.Add(
                            new Transformation(TransformationType.VectorScale, new Vector2(GameBase.WindowWidthScaled, 5), new Vector2(0, 5), displayTime, displayEndTime));
            timebar.Transformations.Add(
                            new Transformation(TransformationType.MovementX, 0, GameBase.WindowWidthScaled / 2, displayTime, displayEndTime));
            timebar.Transformations.Add(
                new Transformation(TransformationType.Fade,
                           0, 1,
                           displayTime, displayTime + FADE_IN_TIME));
            timebar.Transformations.Add(
                new Transformation(TransformationType.Fade,
                          1, 0,
                          displayEndTime, displayEndTime + FADE_OUT_TIME));
            SpriteCollection.Add(timebar);

            this.SpriteCollection.Add(message);

            if (height > 50)
                background.VectorScale.Y = height + 10;

            // Colours by type: Warning gives the text the timebar's construction colour, Error
            // makes both red, and any other type keeps white text and recolours only the timebar.
            switch (type)
            {
                case NotificationManager.NotificationType.Warning:
                    message.StartColour = timebar.StartColour;
                    break;
                case NotificationManager.NotificationType.Error:
                    message.StartColour = Color.Red;
                    timebar.StartColour = Color.Red;
                    break;
                default:
                    timebar.StartColour = new Color(37, 120, 204);
                    break;
            }
        }

        internal void Clear()
        {
            // Each sprite fades over 300 while drifting 15 down over 600, and stops taking clicks.
            // The list is then emptied, so this object no longer tracks those sprites even though
            // their fade is still running.
            SpriteCollection.ForEach(delegate(pSprite s)
            {
                s.FadeOut(300, EasingTypes.None, 0);
                s.MoveToRelative(new Vector2(0, 15), 600, EasingTypes.In);
                s.IsClickable = false;
            });

            this.SpriteCollection.Clear();
        }
    }
}
