/*
 * Holds a shader's uniforms keyed by name. The indexer converts each new value to the uniform's
 * type and stores it. If the owner has begun, the value is pushed to the shader at once. Otherwise
 * the collection is flagged, and a later Set pushes every property together. Add and AddRange
 * replace entries by name and leave the flag untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace osu.Graphics.Shaders
{
    sealed class PropertyCollection : IEnumerable<ShaderProperty>
    {
        // Fields
        private Dictionary<string, ShaderProperty> properties = new Dictionary<string, ShaderProperty>();
        private Shader owner;
        /// <summary>
        /// True after a value was stored while the owner had not begun, or after Clear; only Set
        /// resets it.
        /// </summary>
        private bool hasChanged;

        // Methods
        internal PropertyCollection(Shader owner)
        {
            this.owner = owner;
        }

        internal bool get_HasChanged()
        {
            return this.hasChanged;
        }

        private void set_HasChanged(bool value)
        {
            this.hasChanged = value;
        }

        internal int get_Count()
        {
            return this.properties.Count;
        }

        /// <summary>
        /// The getter returns null for an unknown name. The setter silently does nothing if the
        /// owner is not loaded, the name is unknown, conversion throws, or the converted value
        /// equals the stored one.
        /// </summary>
        internal object this[string propertyName]
        {
            get
            {
                ShaderProperty property = null;
                if (!this.properties.TryGetValue(propertyName, out property))
                {
                    return null;
                }
                return property;
            }
            set
            {
                if (!this.owner.Loaded)
                {
                    return;
                }
                ShaderProperty property = null;
                if (!this.properties.TryGetValue(propertyName, out property))
                {
                    return;
                }
                object convertedValue;
                // For example, assigning the double 0.5 to a float uniform goes through
                // Convert.ChangeType using GameBase.nfi as the format provider. Any exception from
                // the conversion discards the assignment.
                if (value.GetType() != property.Type)
                {
                    try
                    {
                        convertedValue = Convert.ChangeType(value, property.Type, GameBase.nfi);
                    }
                    catch
                    {
                        return;
                    }
                }
                else
                {
                    convertedValue = value;
                }
                // Skipping equal values avoids re-sending unchanged uniforms. A property whose
                // value is still null always takes the new value.
                if ((property.Value != null) && property.Value.Equals(convertedValue))
                {
                    return;
                }
                property.Value = convertedValue;
                if (this.owner.HasBegun)
                {
                    property.Set();
                }
                else
                {
                    this.set_HasChanged(true);
                }
            }
        }

        /// <summary>
        /// When flagged, this pushes all properties, not only the ones that changed, and then
        /// clears the flag.
        /// </summary>
        internal void Set()
        {
            if (!this.get_HasChanged())
            {
                return;
            }
            foreach (KeyValuePair<string, ShaderProperty> pair in this.properties)
            {
                pair.Value.Set();
            }
            this.set_HasChanged(false);
        }

        internal void Clear()
        {
            // The flag stays set after emptying, so the next Set loops over nothing and just
            // resets it.
            this.set_HasChanged(true);
            this.properties.Clear();
        }

        internal void Add(ShaderProperty prop)
        {
            // A duplicate name overwrites the earlier property instead of throwing.
            this.properties[prop.Name] = prop;
        }

        internal void AddRange(ICollection<ShaderProperty> props)
        {
            foreach (ShaderProperty property in props)
            {
                this.properties[property.Name] = property;
            }
        }

        internal bool Remove(string item)
        {
            return this.properties.Remove(item);
        }

        /// <summary>
        /// Despite its name, this checks uniform names, which are the keys.
        /// </summary>
        internal bool ContainsValue(string uniformName)
        {
            return this.properties.ContainsKey(uniformName);
        }

        public IEnumerator<ShaderProperty> GetEnumerator()
        {
            foreach (KeyValuePair<string, ShaderProperty> property in this.properties)
            {
                yield return property.Value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
