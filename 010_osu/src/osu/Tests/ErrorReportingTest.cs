/*
 * Adds one button to a scrollable area. Its click shows a warning through the standard
 * NotificationManager saying that error reporting is disabled, and nothing is actually sent.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.UserInterface;
using osu.Graphics.Sprites;

namespace osu.Tests
{
    /// <summary>
    /// Test class for testing error reporting.
    /// </summary>
    internal class ErrorReportingTest
    {
        private pScrollableArea scrollableArea;

        public ErrorReportingTest(pScrollableArea scrollableArea)
        {
            this.scrollableArea = scrollableArea;
        }

        public void RunTest()
        {
            float currentYPosition = 80f;

            // Create Error Reporting Button
            pButton errorReportingButton = new pButton("Send Test Error", new Vector2(50, currentYPosition), new Vector2(180, 40), 1.0f, Color.Green, (sender, e) => TestErrorReporting());
            scrollableArea.SpriteManager.Add(errorReportingButton.SpriteCollection);

            // The content height is the button's y of 80 plus its 40-pixel height, which gives
            // 120.
            scrollableArea.SetContentDimensions(new Vector2(550, currentYPosition + 40));
        }

        private void TestErrorReporting()
        {
            NotificationManager.ShowMessageMassive("Error reporting is disabled in release mode", 5000, NotificationManager.NotificationType.Warning);
        }
    }
}
