/*
 * These types manage the editor's extensions. Each extension creates its own window on first open
 * and reuses it while it stays open; once that window is closed, the next open creates a new one.
 * A static registry adds the built-in extensions once and passes every editor event to each
 * registered extension. PluginEditorExtension forwards its name, updates and events to an
 * EditorPlugin and wraps the plugin's window so it is tracked like the built-in ones.
 */
using Microsoft.Xna.Framework;
using osu.GameModes.Edit.Extensions.Builtin.MapInformation;
using osu.GameModes.Edit.Extensions.Builtin.StrainDisplay;
using osu.GameplayElements;
using RetroGecko.PluginSdk.Editor;
using GeckoEngine.Gui.Components;
using GeckoEngine.Gui.Windows;
using System.Collections.Generic;
using osu.Gui.Components;

namespace osu.GameModes.Edit.Extensions
{
    public abstract class EditorExtension
    {
        public abstract string ExtensionName { get; }
        protected readonly GameBase GameBase;
        private WindowComponent _window;
        
        protected EditorExtension(GameBase gameBase)
        {
            GameBase = gameBase;
        }

        /// <summary>
        /// False when no window was ever created or the last one has been closed.
        /// </summary>
        protected bool HasWindow => _window?.IsOpen ?? false;

        public WindowComponent OpenExtensionWindow()
        {
            if (HasWindow)
                return _window;
                
            _window = CreateExtensionWindow();
            // CreateExtensionWindow may return null, as the plugin adapter does when its plugin
            // offers no window. In that case ShowDialog is skipped, null is returned and HasWindow
            // stays false.
            _window?.ShowDialog();
            return _window;
        }

        protected abstract WindowComponent CreateExtensionWindow();

        protected TWindow GetActiveWindow<TWindow>() where TWindow : WindowComponent
        {
            if (!HasWindow)
                throw new System.InvalidOperationException("Cannot get active window if we don't have a window (check HasWindow)");

            // The type must match exactly. Because GetType returns the most-derived type, asking
            // for a base class of the real window type also throws.
            if (typeof(TWindow) != _window.GetType())
                throw new System.InvalidOperationException("Window doesn't match expected type");
            
            return _window as TWindow;
        }

        public virtual void Update()
        {
        }

        public virtual void HandleEvent(EditorEvent type)
        {
        }
    }

    static class EditorExtensions
    {
        internal static readonly List<EditorExtension> Extensions = new List<EditorExtension>();

        private static bool _initialized;
        internal static void Initialize()
        {
            // This guard makes repeated calls harmless. Without it, the built-in extensions would
            // be added again and each event would reach them twice.
            if (_initialized)
                return;
            _initialized = true;

            Extensions.Add(new MapInformationExtension(GameBase.Instance));
            Extensions.Add(new StrainDisplayExtension(GameBase.Instance));
        }

        internal static void FireEvent(EditorEvent type)
        {
            // Events reach extensions in the order they were added to the list.
            foreach (var extension in Extensions)
                extension.HandleEvent(type);
        }
    }

    public class PluginEditorExtension : EditorExtension
    {
        private readonly EditorPlugin _plugin;

        /// <summary>
        /// The plugin's game object is cast to GameBase, so a game of any other type makes
        /// construction throw.
        /// </summary>
        public PluginEditorExtension(EditorPlugin plugin) : base((GameBase)plugin.Game.Game)
        {
            _plugin = plugin;
        }
        
        public override string ExtensionName => _plugin.ExtensionName;
        
        protected override WindowComponent CreateExtensionWindow()
        {
            var window = _plugin.OpenExtensionWindow();

            if (window == null)
                return null;

            // The plugin's window is wrapped so the base class can show it and check IsOpen like
            // any other window.
            return new PluginWindowComponent(window);
        }

        public override void Update()
        {
            _plugin.Update();
        }

        public override void HandleEvent(EditorEvent type)
        {
            _plugin.HandleEvent(type);
        }
    }

    public class TestExtension : EditorExtension
    {
        internal TestExtension(GameBase gameBase) : base(gameBase)
        {
        }

        public override string ExtensionName => "Test Extension";

        protected override WindowComponent CreateExtensionWindow()
        {
            return new TestWindow((GeckoEngine.GeckoGame)GameBase);
        }
    }
}
