namespace osu.Online.Drawable
{
    public partial class User
    {
        /// <summary>
        /// Shows the user again after their online details changed; this user's sprites draw no avatar picture.
        /// </summary>
        internal void RefreshAvatar() => Refresh();
    }
}
