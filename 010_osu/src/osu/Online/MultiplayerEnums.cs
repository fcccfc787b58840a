/*
 * Callback type taking one PresenceCacheItem, internal to this assembly.
 */
namespace osu.Online
{
    internal delegate void PresenceFilledCallback(PresenceCacheItem b);
}
