/*
 * Which key each binding has. A binding that was never set has its default key; a set one is kept in the
 * config file under "Binding" and the binding's name, so it is there after a restart; the buttons keep
 * theirs in ConfigManager's keyboard binds, which the play reads.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;

namespace osu.Input
{
    internal static class BindingManager
    {
        /// <summary>
        /// The names of the bindings, indexed by their value; a group heading starts with an underscore.
        /// </summary>
        internal static readonly string[] BindingNames = Enum.GetNames(typeof(Bindings));

        private static readonly Dictionary<Bindings, Keys> defaults = new Dictionary<Bindings, Keys>
        {
            { Bindings.VolumeIncrease, Keys.Up },
            { Bindings.VolumeDecrease, Keys.Down },
            { Bindings.Key1, Keys.A },
            { Bindings.Key2, Keys.S },
            { Bindings.Key3, Keys.D },
            { Bindings.Key4, Keys.F },
            { Bindings.Key5, Keys.Space },
            { Bindings.Key6, Keys.J },
            { Bindings.Key7, Keys.K },
            { Bindings.Key8, Keys.L },
            { Bindings.Key9, Keys.OemSemicolon },
            { Bindings.Key10, Keys.OemQuotes },
            { Bindings.KeySpecial, Keys.LeftShift },
            { Bindings.GaldaRexClicker1, Keys.A },
            { Bindings.GaldaRexClicker2, Keys.D },
            { Bindings.GaldaRexClicker3, Keys.Left },
            { Bindings.GaldaRexClicker4, Keys.Right },
        };

        private static string configKey(Bindings b) => "Binding" + b;

        internal static Keys For(Bindings b)
        {
            switch (b)
            {
                case Bindings.Main1: return ConfigManager.sKeyboardBind1;
                case Bindings.Main2: return ConfigManager.sKeyboardBind3;
                case Bindings.Alt1: return ConfigManager.sKeyboardBind2;
                case Bindings.Alt2: return ConfigManager.sKeyboardBind4;
            }

            if (ConfigManager.Configuration.TryGetValue(configKey(b), out string value) && Enum.TryParse(value, out Keys k))
                return k;
            return defaults.TryGetValue(b, out Keys d) ? d : Keys.None;
        }

        internal static void Set(Bindings b, Keys k)
        {
            switch (b)
            {
                case Bindings.Main1: ConfigManager.sKeyboardBind1 = k; break;
                case Bindings.Main2: ConfigManager.sKeyboardBind3 = k; break;
                case Bindings.Alt1: ConfigManager.sKeyboardBind2 = k; break;
                case Bindings.Alt2: ConfigManager.sKeyboardBind4 = k; break;
                default: ConfigManager.Configuration[configKey(b)] = k.ToString(); break;
            }
            InputManager.CheckBindings();
        }

        /// <summary>
        /// The binding that the key is bound to; None when it is bound to none.
        /// </summary>
        internal static Bindings CheckKey(Keys k)
        {
            foreach (Bindings b in Enum.GetValues(typeof(Bindings)))
                if (b != Bindings.None && BindingNames[(int)b][0] != '_' && For(b) == k)
                    return b;
            return Bindings.None;
        }

        internal static string NiceName(Bindings b)
        {
            return For(b).ToString();
        }
    }
}
