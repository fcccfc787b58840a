using System;
using System.Collections.Generic;

namespace osu.Helpers
{
    public partial class Bindable<T>
    {
        public Bindable(T value)
        {
            this.value = value;
            Default = value;
        }

        /// <summary>
        /// Setting a different value fires ValueChanged; setting the same value does nothing.
        /// </summary>
        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                    return;

                this.value = value;
                TriggerChange();
            }
        }

        public object ObjectValue
        {
            get => Value;
            set => Value = (T)value;
        }

        public void TriggerChange()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public void add_ValueChanged(EventHandler handler) => ValueChanged += handler;

        public void remove_ValueChanged(EventHandler handler) => ValueChanged -= handler;

        public void UnbindAll() => ValueChanged = null;

        public static implicit operator T(Bindable<T> bindable) => bindable.Value;

        public override string ToString() => value?.ToString() ?? string.Empty;
    }
}
