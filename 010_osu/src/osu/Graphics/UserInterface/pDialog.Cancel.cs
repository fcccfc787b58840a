/*
 * The option that only closes a dialog, with the action it runs first if any.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.UserInterface
{
    internal partial class pDialog
    {
        internal void AddCancel(string text, Color? colour = null, EventHandler action = null)
        {
            AddOption(text, colour ?? Color.Gray, action);
        }
    }
}
