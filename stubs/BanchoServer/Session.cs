// Stand-in for the bancho server: one logged-in client.
using System;
using System.Collections.Generic;
using osu_common.Bancho.Objects;

namespace BanchoServer
{
    public class Session
    {
        public int UserId;
        public string Name;
        public bStatusUpdate Status = new bStatusUpdate();
        public readonly HashSet<string> Channels = new HashSet<string>();
        public bool InLobby;
        public bMatch Match;
        public Session Spectating;
        public Action<byte[]> Send;
        public Action Close;
    }
}
