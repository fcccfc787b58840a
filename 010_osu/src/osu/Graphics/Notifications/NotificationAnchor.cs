namespace osu.Graphics.Notifications
{
    public enum NotificationAnchor
    {
        Top,
        Bottom
    }
}
