/*
 * The AiMod checks that plug-ins add to the ImGui AiMod window. The plug-in SDK has no AiMod hook,
 * so no loaded plug-in can add one and the list stays empty.
 */
using System;
using System.Collections.Generic;

namespace osu.GameModes.Edit.AiMod
{
    internal class AiModPluginLoader : IDisposable
    {
        internal readonly List<AiModRuleset> Rulesets = new List<AiModRuleset>();

        public void Dispose()
        {
            Rulesets.Clear();
        }
    }
}
