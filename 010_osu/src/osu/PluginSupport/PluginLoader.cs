/*
 * Finds, loads and drives plugins from a Plugins folder under the current directory.
 * InitializePlugins first loads every DLL in Plugins/Libraries. It then creates one instance of
 * each exported Plugin subclass found in each DLL in Plugins, passing the game interface to its
 * constructor. Finally it queues loading of saved configuration and calls OnLoad on each plugin.
 * The last loader constructed is kept in the static Instance so FireEvent can reach its plugins.
 * Configuration is read and written through public ConfigItem fields, with each entry built from
 * the plugin id and field name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RetroGecko.PluginSdk;
using RetroGecko.PluginSdk.Config;
using RetroGecko.PluginSdk.Gameplay;
using System.Reflection;
using osu.Configuration;

namespace osu.PluginSupport;

public class PluginLoader : IDisposable
{
    public static PluginLoader? Instance { get; private set; }

    public readonly IGameInterface Interface;
    private readonly List<Plugin> _loadedPlugins = new();

    private readonly string _pluginsDirectory;
    private readonly string _libraryDirectory;

    public PluginLoader(IGameInterface @interface)
    {
        Interface = @interface;

        // Each new loader replaces Instance, so FireEvent only reaches the latest one's plugins.
        Instance = this;

        _libraryDirectory = Path.Combine(Environment.CurrentDirectory, "Plugins", "Libraries");
        _pluginsDirectory = Path.Combine(Environment.CurrentDirectory, "Plugins");
    }

    public void InitializePlugins()
    {
        // When the Plugins folder is missing, it is created and nothing loads. The Libraries
        // folder is not created until a later run.
        if (!Directory.Exists(_pluginsDirectory))
        {
            Directory.CreateDirectory(_pluginsDirectory);
            return;
        }

        if (!Directory.Exists(_libraryDirectory))
            Directory.CreateDirectory(_libraryDirectory);

        // Library DLLs are all loaded before any plugin DLL.
        foreach (string library in Directory.GetFiles(_libraryDirectory, "*.dll", SearchOption.TopDirectoryOnly))
            Assembly.LoadFrom(library);

        foreach (string path in Directory.GetFiles(_pluginsDirectory, "*.dll", SearchOption.TopDirectoryOnly))
            LoadPluginFromPath(path);

        // Configuration is queued on the scheduler rather than applied here, and goes through
        // GameBase.Instance.PluginLoader instead of this instance.
        GameBase.Scheduler.Add(() => GameBase.Instance.PluginLoader.LoadConfiguration(ConfigManager.Configuration));

        foreach (Plugin plugin in _loadedPlugins)
            plugin.OnLoad();
    }

    public List<GameplayPlugin> InitializeGameplayPlugins()
    {
        List<GameplayPlugin> gameplayPlugins = new();

        // A plugin may return null and is then skipped; each call builds a new list with newly
        // created gameplay plugins.
        foreach (Plugin plugin in _loadedPlugins)
            if (plugin.CreateGameplayPlugin() is { } gameplayPlugin)
                gameplayPlugins.Add(gameplayPlugin);

        return gameplayPlugins;
    }

    public void LoadPluginFromPath(string path)
    {
        Assembly assembly = Assembly.LoadFrom(path);

        Console.WriteLine(assembly.FullName);

        // Only public types assignable to Plugin are considered, so one DLL can yield several
        // plugins.
        IEnumerable<Type> pluginTypes = assembly.GetExportedTypes()
            .Where(t => t.IsAssignableTo(typeof(Plugin)));

        foreach (Type pluginType in pluginTypes)
        {
            // A constructor that fails or a null result throws out of InitializePlugins, and later
            // DLLs are then not loaded.
            Plugin plugin = Activator.CreateInstance(pluginType, Interface) as Plugin
                            ?? throw new Exception("Could not instantiate plugin");

            _loadedPlugins.Add(plugin);

            Console.WriteLine($"Loaded plugin {plugin.PluginName}");
        }
    }

    internal static void FireEvent(GameEvent type)
    {
        // Does nothing until a loader has been constructed.
        if (Instance == null) return;

        foreach (Plugin plugin in Instance._loadedPlugins)
            plugin.HandleEvent(type);
    }

    public void Update()
    {
        foreach (Plugin plugin in _loadedPlugins)
            plugin.Update();
    }

    public void Dispose()
    {
        // The list is cleared after disposing, so later Update and FireEvent calls reach no
        // plugins.
        foreach (Plugin plugin in _loadedPlugins)
            plugin.Dispose();

        _loadedPlugins.Clear();
        GC.SuppressFinalize(this);
    }

    #region Config

    private IEnumerable<PluginConfigEntry> GetConfigEntries()
    {
        foreach (Plugin plugin in _loadedPlugins)
        {
            // Only public instance fields whose type is ConfigItem or derived from it count;
            // properties are ignored, and the reflection runs again on every enumeration.
            IEnumerable<FieldInfo> configFields =
                plugin.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .Where(f => f.FieldType.IsAssignableTo(typeof(ConfigItem)));

            foreach (FieldInfo configField in configFields)
            {
                yield return new PluginConfigEntry(plugin.PluginId, configField.Name,
                    (ConfigItem) configField.GetValue(plugin)!);
            }
        }
    }

    public void LoadConfiguration(Dictionary<string, string> configuration)
    {
        foreach (PluginConfigEntry entry in GetConfigEntries())
            if (configuration.TryGetValue(entry.Key, out string? value))
                entry.ConfigItem.SetValue(value);
    }

    public void WriteConfiguration(Dictionary<string, string> configuration)
    {
        foreach (PluginConfigEntry entry in GetConfigEntries())
            configuration[entry.Key] = entry.ConfigItem.ToString() ?? string.Empty;
    }

    #endregion
}
