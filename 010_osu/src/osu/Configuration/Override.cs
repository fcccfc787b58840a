using System;
using osu.Helpers;

namespace osu.Configuration
{
    /// <summary>
    /// Gives a setting another value until disposed, then puts the old value back.
    /// </summary>
    internal class Override<T> : IDisposable where T : IComparable
    {
        private readonly Bindable<T> bindable;
        private readonly T oldValue;

        internal Override(Bindable<T> bindable, T value)
        {
            this.bindable = bindable;
            oldValue = bindable.Value;
            bindable.Value = value;
        }

        public void Dispose()
        {
            bindable.Value = oldValue;
        }
    }

    internal class OverrideBool : Override<bool>
    {
        internal OverrideBool(BindableBool bindable, bool value)
            : base(bindable, value)
        {
        }
    }

    internal class OverrideInt : Override<int>
    {
        internal OverrideInt(BindableInt bindable, int value)
            : base(bindable, value)
        {
        }
    }
}
