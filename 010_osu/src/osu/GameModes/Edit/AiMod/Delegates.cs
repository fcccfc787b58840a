/*
 * A parameterless callback type whose only output is a bool.
 */
namespace osu.GameModes.Edit.AiMod
{
    public delegate bool BeenCorrectedDelegate();
}
