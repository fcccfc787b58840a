/*
 * Holds a comparable value with a default and a change event; the implicit conversion lets a plain
 * T stand where a Bindable is expected.
 */
using System;

namespace osu.Helpers
{
    public partial class Bindable<T> : HasObjectValue, ValueChangedObservable where T : IComparable
    {
        private T value;

        public T Default;

        string nameAssigned;
        
        public Bindable()
        {
        }

        public static implicit operator Bindable<T>(T value) => new Bindable<T>(value);

        EventHandler ValueChanged;
    }
}
