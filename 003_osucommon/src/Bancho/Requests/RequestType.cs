namespace osu_common.Bancho.Requests
{
    /// <summary>
    /// The type of a bancho packet: Osu_ ones go from the client to the server, Bancho_ ones back.
    /// </summary>
    public enum RequestType : ushort
    {
        Osu_SendUserStatus = 0,
        Osu_SendIrcMessage = 1,
        Osu_Exit = 2,
        Osu_RequestStatusUpdate = 3,
        Bancho_LoginReply = 5,
        Bancho_SendMessage = 7,
        Bancho_HandleOsuUpdate = 11,
        Bancho_HandleUserQuit = 12,
        Bancho_SpectatorJoined = 13,
        Bancho_SpectatorLeft = 14,
        Bancho_SpectateFrames = 15,
        Osu_StartSpectating = 16,
        Osu_StopSpectating = 17,
        Osu_SpectateFrames = 18,
        Osu_LobbyPart = 19,
        Osu_LobbyJoin = 20,
        Osu_MatchCreate = 21,
        Osu_MatchJoin = 22,
        Osu_MatchPart = 23,
        Bancho_MatchUpdate = 24,
        Osu_SendIrcMessagePrivate = 25,
        Bancho_MatchNew = 26,
        Bancho_MatchDisband = 27,
        Bancho_MatchJoinSuccess = 28,
        Bancho_MatchJoinFail = 29,
        Osu_ChannelJoin = 30,
        Bancho_ChannelJoinSuccess = 31,
        Bancho_ChannelAvailable = 32,
        Bancho_LoginPermissions = 33,
        Bancho_UserPresence = 34,
        Osu_UserPresenceRequest = 35
    }
}
