/*
 * Paired forward and reverse transforms over T, both taking an int argument.
 */
namespace osu.Helpers
{
    public interface Obfuscator<T>
    {
        T Obfuscate(T CurrentValue, int randomvalue);

        T DeObfuscate(T Obfuscated, int randomvalue);
    }
}
