namespace osu.GameModes.MegapixelCalculator
{
    /// <summary>
    /// The lens mount of a camera in the megapixel calculator's list; no mount is named by the program.
    /// </summary>
    public enum CameraMount
    {
    }
}
