/*
 * Base for input drivers that always report themselves active, run Update on every poll and call
 * Deinitialize when disposed.
 */
using GeckoEngine.Input;
using System;

namespace osu.Input.Handlers
{
    public abstract class LegacyInputHandler : InputDriver
    {
        public override bool IsActive => true;

        public override void Poll() => Update();

        public abstract bool Deinitialize();

        public abstract void Update();

        public override void Dispose()
        {
            // The Boolean that Deinitialize returns is ignored here.
            Deinitialize();

            GC.SuppressFinalize(this);
        }
    }
}
