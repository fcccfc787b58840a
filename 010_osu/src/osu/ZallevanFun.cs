/*
 * Plays a timed blackout. After a random delay of 3000 to 8000 ms, it brings the window to the
 * front, covers it with a black full-window sprite, mutes audio and stops input handling, then
 * shows the text and beeps twice. The cover then fades over five seconds, and about two seconds
 * later input and volume are restored.
 */
using System;
using System.Threading;
using osu.Graphics.Notifications;
using osu.Graphics.Sprites;
using osu.Helpers;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using Clocks = osu.Graphics.Sprites.ClockTypes;

namespace osu;

public static class ZallevanFun
{
    public static void Rtx(string text)
    {
        GameBase.Scheduler.AddDelayed(() =>
        {
            GameBase.RunBackgroundThread(() =>
            {
                GameBase.Scheduler.Add(GameBase.BringToFront, false);
                // The volume is saved before muting so it can be restored at the end.
                int vol = Audio.AudioEngine.VolumeUniversal;
                pSprite blackness = new(GameBase.WhitePixel, FieldTypes.TopLeft,
                    OriginTypes.TopLeft, Clocks.Game, Microsoft.Xna.Framework.Vector2.Zero, 0f,
                    true, Color.Black)
                {
                    VectorScale = new Microsoft.Xna.Framework.Vector2(GameBase.WindowManager.Width,
                        GameBase.WindowManager.Height),
                    Alpha = 1
                };
                // Sprite and input changes are queued on the scheduler because this code runs on a
                // background thread.
                GameBase.Scheduler.Add(() =>
                {
                    Input.InputManager.HandleInput = false;
                    Audio.AudioEngine.VolumeUniversal = 0;
                    GameBase.spriteManagerOverlayHighest.Add(blackness);
                }, false);
                NotificationManager.ShowMessageMassive(text, 5000);
                Console.Beep(2000, 100);
                Console.Beep(2600, 100);
                Thread.Sleep(100);
                blackness.FadeOutFromOne(5000);
                blackness.AlwaysDraw = false;
                // Queues a 2-second sleep that stalls the scheduler thread while this thread waits
                // the same time before restoring input and volume.
                GameBase.Scheduler.Add(() => { Thread.Sleep(2000); }, false);
                Thread.Sleep(2000);
                Input.InputManager.HandleInput = true;
                Audio.AudioEngine.VolumeUniversal = vol;
            });
        }, RNG.Next(3000, 8000), false);
    }
}
