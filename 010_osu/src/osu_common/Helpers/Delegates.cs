/*
 * Shared delegate shapes for callbacks that take or return a bool, take a string or take nothing,
 * plus a generic value mapper and the categories a log entry can target.
 */
using System.Runtime.InteropServices;

namespace osu_common.Helpers
{
    [ComVisible(false)]
    public delegate void BoolDelegate(bool b);

    [ComVisible(false)]
    public delegate bool BoolReturnDelegate(bool b);

    [ComVisible(false)]
    public delegate T Constraint<T>(T value);

    [ComVisible(false)]
    public delegate void StringDelegate(string s);

    [ComVisible(false)]
    public delegate void VoidDelegate();

    [ComVisible(false)]
    public enum LoggingTarget
    {
        Runtime,
        Network,
        Tournament,
        Update,
        Performance,
        Debug
    }
}
