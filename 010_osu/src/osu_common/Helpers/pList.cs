/*
 * The list type the sprite loops keep their transformations in.
 */
using System.Collections.Generic;

namespace osu_common.Helpers
{
    public class pList<T> : List<T>
    {
    }
}
