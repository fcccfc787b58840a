/*
 * Three value representations numbered 0 to 2 in declaration order.
 */
namespace osu.Helpers
{
    enum Representation
    {
        Hashed,
        Raw,
        Encrypted
    }
}
