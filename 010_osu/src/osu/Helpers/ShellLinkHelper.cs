/*
 * Creates a Windows shortcut file at location that points to target with the given description and
 * arguments, using COM IShellLink and saving it through IPersistFile. Every exception is caught
 * and dropped, so the caller gets no result.
 */
using System;

namespace osu.Helpers
{
    internal static class ShellLinkHelper
    {
        internal static void Create(string location, string target, string description, string arguments)
        {
            try
            {
                IShellLink link = (IShellLink)new ShellLink();

                link.SetPath(target);
                link.SetDescription(description);
                link.SetArguments(arguments);

                System.Runtime.InteropServices.ComTypes.IPersistFile file = (System.Runtime.InteropServices.ComTypes.IPersistFile)link;
                // Passing false for fRemember writes the file without making it the object's
                // current file.
                file.Save(location, false);
            }
            catch (Exception) { }
        }
    }
}
