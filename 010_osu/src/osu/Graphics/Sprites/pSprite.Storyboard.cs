/*
 * What storyboard events need of a sprite: to be kept while it waits for a trigger, and to take a loop's
 * transformations as its own.
 */
using System.Collections.Generic;

namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        /// <summary>
        /// Keeps the sprite in its manager even when no transformation is left to run, as a sprite waiting for a trigger needs.
        /// </summary>
        internal bool DontOptimisedRemove;

        internal void MakeLoopStatic(TransformationLoop loop)
        {
            List<Transformation> transformations = loop.MakeStaticContent();
            if (transformations != null)
                Transformations.AddRange(transformations);
        }
    }
}
