namespace osu.Online.Drawable
{
    public partial class User
    {
        /// <summary>
        /// The client the user plays with, as the multiplayer server reports it.
        /// </summary>
        public string ClientName;

        public User()
        {
        }

        public User(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
