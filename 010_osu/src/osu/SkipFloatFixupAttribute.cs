/*
 * Declares a marker attribute with no data or behaviour. It can go on any code element at most
 * once and is not inherited by derived types.
 */
using System;

namespace osu
{
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public sealed class SkipFloatFixupAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SkipFloatFixupAttribute"/> class.
        /// </summary>
        public SkipFloatFixupAttribute()
        {
        }
    }
}
