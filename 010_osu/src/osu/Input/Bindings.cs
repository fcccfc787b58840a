/*
 * The actions a key can be bound to. Names starting with an underscore head a group in the binding list
 * and bind no key. The mania keys run in order, so a layout takes the binding after the one before.
 * The buttons are the play's left (Main 1, Alt 1) and right (Main 2, Alt 2) keys, taiko's inner and outer drum.
 */
namespace osu.Input
{
    internal enum Bindings
    {
        None,
        _General,
        VolumeIncrease,
        VolumeDecrease,
        _Mania,
        Key1,
        Key2,
        Key3,
        Key4,
        Key5,
        Key6,
        Key7,
        Key8,
        Key9,
        Key10,
        KeySpecial,
        _GaldaRexClicker,
        GaldaRexClicker1,
        GaldaRexClicker2,
        GaldaRexClicker3,
        GaldaRexClicker4,
        _Buttons,
        Main1,
        Main2,
        Alt1,
        Alt2
    }
}
