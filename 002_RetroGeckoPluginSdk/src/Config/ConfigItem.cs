/*
 * Holds a typed setting and its default; the non-generic base lets callers set any item from text
 * without knowing its type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RetroGecko.PluginSdk.Config;

public abstract class ConfigItem
{
    public abstract void SetValue(string str);
}
        
public class ConfigItem<T>(T defaultValue = default) : ConfigItem
{
    public readonly T DefaultValue = defaultValue;
    
    public T Value { get;  set; } = defaultValue;
    public bool IsDefault => EqualityComparer<T>.Default.Equals(Value, DefaultValue);

    /// <summary>
    /// Converts via Convert.ChangeType with the invariant culture, so "1.5" becomes 1.5 for a
    /// double in any locale; text that cannot convert throws.
    /// </summary>
    public override void SetValue(string str) => Value = (T)Convert.ChangeType(str, typeof(T), CultureInfo.InvariantCulture);

#pragma warning disable CS8714
    /// <summary>
    /// The given value also becomes the default, so the new item starts with IsDefault true.
    /// </summary>
    public static implicit operator ConfigItem<T>(T value) => new(value);
    public static implicit operator T(ConfigItem<T> value) => value.Value;
    /// <summary>
    /// A null value prints as an empty string; like SetValue, it uses the invariant culture.
    /// </summary>
    public override string ToString() => Convert.ToString(Value, CultureInfo.InvariantCulture) ?? string.Empty;
#pragma warning restore CS8714
}
