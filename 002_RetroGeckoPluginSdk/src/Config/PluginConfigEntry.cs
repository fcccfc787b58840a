/*
 * Binds a config item to its plugin id and entry key; Key joins them, so plugin "a" with entry "b"
 * gives "Plugin_a_b".
 */
namespace RetroGecko.PluginSdk.Config;

public readonly struct PluginConfigEntry
{
    public readonly string PluginId;
    public readonly string EntryKey;
    public readonly ConfigItem ConfigItem;
        
    public PluginConfigEntry(string pluginId, string entryKey, ConfigItem configItem)
    {
        PluginId = pluginId;
        EntryKey = entryKey;
        ConfigItem = configItem;
    }

    public string Key => "Plugin_" + PluginId + "_" + EntryKey;
}
