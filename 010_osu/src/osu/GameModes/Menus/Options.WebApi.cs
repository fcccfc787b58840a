namespace osu.GameModes.Menus
{
    public partial class Options
    {
        /// <summary>
        /// Shows the account again after the web API's sign-in state changed.
        /// </summary>
        internal void ReloadElements(bool _) => updateAccount();
    }
}
