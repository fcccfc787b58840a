/*
 * Acts as a handle for one status message. Constructing it registers it with a StatusOverlay, Text
 * and Visible control what the overlay displays, and disposing it unregisters it.
 */
using System;
using osu.Overlays.Drawable;

namespace osu.Overlays
{
    internal class Status : IDisposable
    {
        private readonly StatusOverlay _owner;

        public string Text { get; set; }
        public bool Visible { get; set; } = true;

        public Status(StatusOverlay owner, string initialText = "")
        {
            _owner = owner;
            _owner.RegisterStatus(this);
            Text = initialText;
        }

        public void Dispose()
        {
            _owner.UnregisterStatus(this);
            Visible = false;
        }
    }
}
