/*
 * The ImGui AiMod window clears the objects' stack counts before it copies them, so that its checks
 * see each object unstacked, where the map places it.
 */
namespace osu.GameplayElements
{
    public partial class HitObjectManager
    {
        internal void ClearPositionOffsets()
        {
            foreach (HitObjects.HitObject h in hitObjects)
                h.StackCount = 0;
        }
    }
}
