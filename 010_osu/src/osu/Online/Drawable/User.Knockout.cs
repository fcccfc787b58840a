namespace osu.Online.Drawable
{
    public partial class User
    {
        /// <summary>
        /// The folder avatar pictures are kept in once downloaded (the knockout's score list shows them), one file a user id.
        /// </summary>
        internal static string AvatarFilePath => System.IO.Path.Combine(OsuMain.UserPath, @"cache", @"avatars");
    }
}
