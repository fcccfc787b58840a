/*
 * Holds a text next to its unchanged original and a list of links, and can be shallow-copied.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
#endregion

namespace osu_common.Helpers
{
    [ComVisible(false)]
    public sealed class LinkFormatterResult : ICloneable
    {
        public string OriginalText;
        public string Text;

        public List<Link> Links = new List<Link>();

        public LinkFormatterResult(string text)
        {
            OriginalText = Text = text;
        }

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies references, so a clone shares the same Links list as its source.
        /// </summary>
        public object Clone() => MemberwiseClone();

        #endregion
    }
}
