/*
 * Holds a timed comment with its target, format and text; CompareTo orders comments by time so
 * lists of them sort chronologically.
 */
using System;

namespace osu.GameModes.Play.Components
{
    public class Comment : IComparable<Comment>
    {
        internal int time;
        internal CommentTargets target;
        internal string format;
        internal string text;

        internal int DisplayTime
        {
            // A comment shows for 2 s plus 50 ms per character, with the extra capped at 5 s. So
            // 40 characters give 4000 ms, and 100 or more give 7000 ms.
            get { return 2000 + Math.Min(5000, text.Length * 50); }
        }

        internal Comment(int time, CommentTargets target, string format, string comment)
        {
            this.time = time;
            this.target = target;
            this.format = format;
            this.text = comment;
        }

        public int CompareTo(Comment other)
        {
            return time.CompareTo(other.time);
        }
    }
}
