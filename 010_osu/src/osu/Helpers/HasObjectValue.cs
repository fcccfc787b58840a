namespace osu.Helpers
{
    /// <summary>
    /// A value that can be read and written without knowing its type, as the config file does.
    /// </summary>
    public interface HasObjectValue
    {
        object ObjectValue { get; set; }
    }
}
