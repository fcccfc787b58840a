/*
 * Builds a column of three buttons in a scrollable area, and each one raises a sample Aeris
 * notification of a different type: warning, info or error. The constructor only stores the area.
 * RunTest adds the sprites and sizes the content, and every call to it adds another set. Clicking
 * a button calls its private handler, which passes a fixed message, duration and NotificationType
 * to NotificationManagerAeris.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.UserInterface;
using osu.Graphics.Sprites;

namespace osu.Tests
{
    /// <summary>
    /// Test class for Aeris Notifications.
    /// </summary>
    internal class AerisNotificationTest
    {
        private pScrollableArea scrollableArea;

        public AerisNotificationTest(pScrollableArea scrollableArea)
        {
            this.scrollableArea = scrollableArea;
        }

        public void RunTest()
        {
            // Layout starts 80 pixels down, and each later button moves 50 pixels lower, which
            // leaves a 10-pixel gap below each 40-pixel button.
            float currentYPosition = 80f;
            int buttonOffset = 50;

            // Create Notification Button
            pButton notificationButton = new pButton("Warning", new Vector2(50, currentYPosition), new Vector2(180, 40), 1.0f, Color.Green, (sender, e) => ShowWarningNotification());
            scrollableArea.SpriteManager.Add(notificationButton.SpriteCollection);

            currentYPosition += buttonOffset;

            // Create Notification Button
            pButton notificationButton2 = new pButton("Info", new Vector2(50, currentYPosition), new Vector2(180, 40), 1.0f, Color.Green, (sender, e) => ShowInfoNotification());
            scrollableArea.SpriteManager.Add(notificationButton2.SpriteCollection);

            currentYPosition += buttonOffset;

            // Create Notification Button
            pButton notificationButton3 = new pButton("Error", new Vector2(50, currentYPosition), new Vector2(180, 40), 1.0f, Color.Green, (sender, e) => ShowErrorNotification());
            scrollableArea.SpriteManager.Add(notificationButton3.SpriteCollection);

            // The last button sits at y = 80 + 50 + 50 = 180, so the content height is 180 + 40 =
            // 220, which just covers its bottom edge.
            scrollableArea.SetContentDimensions(new Vector2(550, currentYPosition + 40));
        }

        private void ShowErrorNotification()
        {
            // All three handlers pass the same duration of 5000 and differ only in their text and
            // NotificationType.
            NotificationManagerAeris.ShowMessageMassiveAeris("This is an Error Notification", 5000, NotificationManager.NotificationType.Error);
        }

        private void ShowInfoNotification()
        {
            NotificationManagerAeris.ShowMessageMassiveAeris("This is an Info Notification", 5000, NotificationManager.NotificationType.Info);
        }

        private void ShowWarningNotification()
        {
            NotificationManagerAeris.ShowMessageMassiveAeris("This is a Warning Notification", 5000, NotificationManager.NotificationType.Warning);
        }
    }
}
