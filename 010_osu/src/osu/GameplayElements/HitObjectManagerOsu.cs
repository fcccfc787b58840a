/*
 * The hit objects of the standard mode, made by its own factory.
 */
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;

namespace osu.GameplayElements
{
    public class HitObjectManagerOsu : HitObjectManager
    {
        internal HitObjectManagerOsu(bool editor = false)
            : base(editor)
        {
        }

        internal override HitFactory CreateHitFactory()
        {
            return new HitFactoryOsu(this);
        }
    }
}
