/*
 * A hold note that plays its start hitsound once when the press begins and then clears SoundAtEnd,
 * so the inherited PlaySound skips the release sound; StopSound does nothing, so no slider loop is
 * paused.
 */
using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps;
namespace osu.GameplayElements.HitObjects.Bemani
{
    internal class HitCircleBemaniHold : HitCircleBemaniLong
    {

        public HitCircleBemaniHold(HitObjectManager hom, int column, int startTime, int endTime, HitObjectSoundType soundType)
            : base(hom, column, startTime, endTime, soundType)
        {

        }
        internal override void SoundStart()
        {
            if (!Player.IgnoreSample)
            {
                PlaySound(true);
                SoundAtEnd = false;
            }
        }
        internal override void StopSound()
        {
        }
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
        }
    }
}
