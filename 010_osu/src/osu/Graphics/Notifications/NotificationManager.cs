/*
 * The notices the game shows: toasts stacked at the bottom right of the screen and one massive
 * message across the top. Calls may come from any thread; the sprites are made on the game's.
 * While a beatmap is played, toasts wait (unless popups during gameplay are allowed) and are
 * shown one every half second afterwards.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.GameModes.Options;
using osu.Graphics.Sprites;
using osu_common.Helpers;
using Zallevan.Engine.Graphics.Font;

namespace osu.Graphics.Notifications
{
    internal static class NotificationManager
    {
        internal enum NotificationType
        {
            Info,
            Warning,
            Error
        }

        private static readonly Queue<Notification> queue = new Queue<Notification>();
        private static int lastQueueDisplay;
        private static Notification lastNotification;
        private static List<pSprite> massiveMessage;

        private static bool canDisplay => GameBase.Mode != OsuModes.Play || ConfigManager.sPopupDuringGameplay;

        internal static void ShowMessage(string s)
        {
            ShowMessage(s, Color.DarkRed);
        }

        internal static void ShowMessage(string s, Color background)
        {
            ShowMessage(s, background, s.Length * 100);
        }

        internal static void ShowMessage(string s, Color background, int duration, VoidDelegate action = null)
        {
            GameBase.Scheduler.Add(() => show(new Notification(s, duration, background, action)), true);
        }

        private static void show(Notification notification)
        {
            if (lastNotification != null && notification.Text == lastNotification.Text && lastNotification.DisplayTime + lastNotification.Duration > GameBase.Time)
                return;

            if (!canDisplay)
            {
                queue.Enqueue(notification);
                return;
            }

            lastNotification = notification;

            // Older notices finish any move first, so each push starts from where they settled.
            List<pSprite> old = GameBase.spriteManagerOverlayHighest.GetTagged("notice");
            foreach (pSprite sprite in old)
            {
                Transformation move = sprite.Transformations.Find(t => t.Type == TransformationType.Movement);
                if (move == null)
                    continue;
                sprite.CurrentPosition = move.EndVector;
                sprite.Transformations.Remove(move);
            }

            float push = notification.Display();
            old.ForEach(sprite => sprite.MoveToRelative(new Vector2(0, -push), 400, EasingTypes.Out));

            GameBase.spriteManagerOverlayHighest.Add(notification.SpriteCollection);
        }

        /// <summary>
        /// Runs each frame: shows the next waiting toast once toasts may show.
        /// </summary>
        internal static void Update()
        {
            if (canDisplay && queue.Count > 0 && GameBase.Time > lastQueueDisplay + 500)
            {
                lastQueueDisplay = GameBase.Time;
                show(queue.Dequeue());
            }
        }

        internal static void ShowMessageMassive(string s, int duration, NotificationType type = NotificationType.Info)
        {
            GameBase.Scheduler.Add(delegate
            {
                clearMessageMassive();

                int start = GameBase.Time;
                int end = start + duration;

                pSprite background = new pSprite(GameBase.WhitePixel, Vector2.Zero, 0.999f, false, new Color(0, 0, 0, 200));
                background.VectorScale = new Vector2(GameBase.WindowWidthScaled, 50);
                background.UseVectorScale = true;
                background.OriginType = OriginTypes.TopLeft;
                background.CurrentScale = 1.6f;

                pText message = new pText(s, 18, new Vector2(GameBase.WindowWidthScaled / 2, 10), new Vector2(GameBase.WindowWidth / GameBase.WindowRatio, 0), 1, false,
                    type == NotificationType.Error ? Color.Red : type == NotificationType.Warning ? new Color(255, 145, 0) : Color.White, false);
                message.OriginType = OriginTypes.TopCentre;
                message.TextAlignment = TextAlignment.Centre;

                float height = message.MeasureText(false).Y * 1.5f;
                if (height > 50)
                    background.VectorScale.Y = height + 10;

                massiveMessage = new List<pSprite> { background, message };
                foreach (pSprite sprite in massiveMessage)
                {
                    sprite.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, start, start + 100));
                    sprite.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, end, end + 150));
                }

                GameBase.spriteManagerOverlayHighest.Add(massiveMessage);
            }, true);
        }

        internal static void ClearMessageMassive()
        {
            GameBase.Scheduler.Add(clearMessageMassive, true);
        }

        private static void clearMessageMassive()
        {
            massiveMessage?.ForEach(sprite => sprite.FadeOut(300, EasingTypes.None, 0));
            massiveMessage = null;
        }

        /// <summary>
        /// A GaldaRex scare: the message in red, across the top of the screen or, when not massive,
        /// as a toast.
        /// </summary>
        internal static void ShowGaldaRexJumpscare(string message, int duration, bool massive = true)
        {
            if (massive)
                ShowMessageMassive(message, duration, NotificationType.Error);
            else
                ShowMessage(message, Color.Red, duration);
        }

        /// <summary>
        /// Takes every notice off the screen, and drops the waiting ones, before a replay or
        /// knockout is rendered.
        /// </summary>
        internal static void ClearForReplayOrKnockout()
        {
            GameBase.Scheduler.Add(delegate
            {
                clearMessageMassive();
                queue.Clear();
                foreach (pSprite sprite in GameBase.spriteManagerOverlayHighest.GetTagged("notice"))
                {
                    sprite.FadeOut(50, EasingTypes.None, 0);
                    sprite.AlwaysDraw = false;
                }
            }, true);
        }

        internal static MessageBoxResult MessageBox(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            GameBase.MenuActive = true;
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(text, "osu!",
                (System.Windows.Forms.MessageBoxButtons)Enum.Parse(typeof(System.Windows.Forms.MessageBoxButtons), buttons.ToString()),
                (System.Windows.Forms.MessageBoxIcon)Enum.Parse(typeof(System.Windows.Forms.MessageBoxIcon), icon.ToString()));
            GameBase.MenuActive = false;

            return (MessageBoxResult)result;
        }
    }
}
