/*
 * The changelog screen's data: a version's entry with its changes (or, for the local changelog, its
 * sections of changes), and the commits a GitHub commits list answers.
 */
using System;
using System.Collections.Generic;

namespace osu.GameModes.Options
{
    internal class ChangelogEntry
    {
        public string Version;
        public string Date;
        public List<ChangelogItem> Changes = new List<ChangelogItem>();
        public List<ChangelogSection> Sections = new List<ChangelogSection>();
    }

    internal class ChangelogSection
    {
        public string Title;
        public List<ChangelogItem> Changes = new List<ChangelogItem>();
    }

    internal class ChangelogItem
    {
        public string Text;
        public ChangeType Type;
    }

    internal class GitHubCommitModel
    {
        public string Sha;
        public GitHubCommit Commit;

        internal class GitHubCommit
        {
            public string Message;
            public GitHubCommitAuthor Author;
        }

        internal class GitHubCommitAuthor
        {
            public string Name;
            public DateTime Date;
        }
    }
}
