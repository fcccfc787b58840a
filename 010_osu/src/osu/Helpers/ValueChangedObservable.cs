/*
 * Exposes subscribing and unsubscribing to a change event as plain methods, plus UnbindAll.
 */
namespace osu.Helpers
{
    public interface ValueChangedObservable
    {
        void add_ValueChanged(System.EventHandler value);
        void remove_ValueChanged(System.EventHandler value);
        void UnbindAll();
    }
}
