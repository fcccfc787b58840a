/*
 * Publishes the player's current status to Discord rich presence through a DiscordRpcClient, and
 * routes Discord's join, spectate and join-request messages back into the game. The constructor
 * hooks up the client events. Enable and Disable start and stop the client, and the running flag
 * makes repeated calls do nothing. UpdateStatus rebuilds the shared presence object from the mode,
 * the status and the beatmap text, then hands off to UpdateMatch, which adds multiplayer party
 * data and sends the presence. Outgoing secrets are "value|digest" strings built by hashString,
 * and incoming ones are acted on only when encryptString recomputes a matching digest.
 */
using System;
using System.Text;
using DiscordRPC;
using DiscordRPC.Message;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Notifications;
using osu_common;
using osu_common.Helpers;
using osu.Online.Social;
using osu.GameModes.Online;

namespace osu.Online
{
    /// <summary>
    /// Manages Discord rich presence implementation.
    /// </summary>
    internal sealed partial class DiscordStatusManager : IDisposable
    {
        /// <summary>
        /// The discord client used internally to post rich presence updates to Discord.
        /// </summary>
        private DiscordRpcClient client;

        /// <summary>
        /// Determines whether the discord client is in a ready state (successfully connnected to discord).
        /// </summary>
        private bool isReady;

        /// <summary>
        /// Whether the discord client is in a running (enabled) state.
        /// </summary>
        private bool running;

        /// <summary>
        /// Initial presence object to setup defaults.
        /// </summary>
        private RichPresence presence = new RichPresence
        {
            Assets = new Assets(),
            Secrets = new Secrets()
        };

        internal DiscordStatusManager()
        {
            client = new DiscordRpcClient("274824198668496896");
            // A failure to register the URI scheme is swallowed, so construction still goes on to
            // attach the event handlers.
            try
            {
                client.RegisterUriScheme(null, OsuMain.FullPath);
            }
            catch
            {
            }
            // The handlers are attached here, before Enable calls Initialize, so the messages
            // raised after connecting reach them.
            client.OnReady += ready;
            client.OnClose += disconnected;
            client.OnError += error;
            client.OnConnectionFailed += fail;
            client.OnSpectate += spectate;
            client.OnJoin += join;
            client.OnJoinRequested += joinRequest;
        }

        public void Enable()
        {
            // The guard makes a second Enable a no-op until Disable or a connection failure clears
            // the flag.
            if (running) return;
            running = true;

            try
            {
                // Initialize failures are swallowed and running stays true, so a further Enable
                // does nothing until Disable resets it.
                client.Initialize();
            }
            catch
            {
            }
        }

        public void Disable()
        {
            if (!running) return;
            running = false;

            try
            {
                client.Deinitialize();
            }
            catch (Exception e)
            {
                Logger.Log($@"DiscordRpc.SetPresence failed: {e}", LoggingTarget.Network);
            }
        }

        private void fail(object sender, ConnectionFailedMessage args)
        {
            // Clearing running through Disable lets a later Enable call Initialize again.
            Disable();
        }

        private void joinRequest(object sender, JoinRequestMessage args)
        {
            // The accept reply is sent only from the notification's callback, so the request is
            // answered only if that callback runs.
            NotificationManager.ShowMessage("A discord user is asking to join your daijoubuna game.", Color.Gold, 10000, () =>
            {
                try
                {
                    client.Respond(args, true);
                }
                catch (Exception e)
                {
                    Logger.Log($@"DiscordRpc.SetPresence failed: {e}", LoggingTarget.Network);
                }
            });
        }

        private void spectate(object sender, SpectateMessage args)
        {
            try
            {
                // The expected shape is "userId|digest" as built by hashString in UpdateStatus,
                // e.g. "123|" followed by the 32-hex digest of "123". A wrong part count, a bad
                // digest or a non-numeric id all return silently.
                var split = args.Secret?.Split('|');
                int userId;

                if (split == null || split.Length != 2 || split[1] != encryptString(split[0]) || !int.TryParse(split[0], out userId))
                    return;

                runAfterConnect(() => StreamingManager.StartSpectating(BanchoClient.GetUserById(userId, true)), 0);
            }
            catch (Exception ex)
            {
                Logger.Log($@"DiscordRpc.SetPresence failed: {ex}", LoggingTarget.Network);
            }
        }

        private void join(object sender, JoinMessage args)
        {
            try
            {
                // The expected shape is "matchId|password|digest", where the digest covers
                // "matchId|password". For match 42 with no password this is "42||" plus the digest
                // of "42|". UpdateMatch strips '|' from passwords, so the split always gives
                // exactly three parts.
                var split = args.Secret?.Split('|');

                if (split == null || split.Length != 3 || split[2] != encryptString(split[0] + '|' + split[1]))
                    return;

                Logger.Log(@"Discord asked us to join match #" + split[0], LoggingTarget.Runtime);
                runAfterConnect(() => ChatEngine.JoinGame(split[0], split[1]), 0);
            }
            catch (Exception ex)
            {
                Logger.Log($@"DiscordRpc.SetPresence failed: {ex}", LoggingTarget.Network);
            }
        }

        private void error(object sender, ErrorMessage args)
        {
            Logger.Log($@"DiscordRpc.error: {args.Type} {args.Message} (err {args.Code})", LoggingTarget.Network);
        }

        private void disconnected(object sender, CloseMessage args)
        {
            Logger.Log(@"DiscordRpc.disconnected", LoggingTarget.Network);
            // Cleared on close; ready sets it again after a reconnect.
            isReady = false;
        }

        private void ready(object sender, ReadyMessage args)
        {
            Logger.Log(@"DiscordRpc.ready, has permission to talk to discord", LoggingTarget.Network);
            isReady = true;
            // Without this subscription the spectate, join and join-request handlers would not be
            // invoked. SynchronizeState then pushes the client's current state to the new
            // connection.
            client.SetSubscription(EventType.Spectate | EventType.Join | EventType.JoinRequest);
            client.SynchronizeState();
        }

        internal void UpdateStatus(PlayModes mode, bStatus status, string beatmapDetails)
        {
            try
            {
                // Reset on each call so beatmap text from an earlier status does not carry over
                // into statuses such as menus or AFK that set no Details.
                presence.Details = string.Empty;

                presence.Assets.LargeImageKey = "logo";
                // A positive rank is appended with the "#,0" pattern, e.g. rank 1234 gives "name
                // (#1,234)" under a comma group separator. A rank of 0 or less shows the name
                // alone.
                presence.Assets.LargeImageText = $@"{GameBase.User.Name}{(GameBase.User.Rank > 0 ? " (#" + GameBase.User.Rank.ToString("#,0", GameBase.nfi) + ")" : string.Empty)}";

                // The key is built from the numeric mode value, e.g. a mode value of 2 gives
                // "oua-2".
                presence.Assets.SmallImageKey = $@"oua-{(int)mode}";
                presence.Assets.SmallImageText = OsuCommon.PlayModeString(mode);

                switch (status)
                {
                    case bStatus.Afk:
                        presence.State = "Away from keyboard";
                        break;
                    case bStatus.OsuDirect:
                        presence.State = "Looking for more songs";
                        break;
                    case bStatus.Idle:
                        presence.State = "In menus";
                        break;
                    case bStatus.Lobby:
                        presence.State = "Waiting";
                        break;
                    case bStatus.Watching:
                        presence.State = truncate($@"Spectating {StreamingManager.CurrentlySpectating?.Name ?? string.Empty}".Trim());
                        presence.Details = truncate(beatmapDetails);
                        break;
                    case bStatus.Multiplayer:
                    case bStatus.Multiplaying:
                        presence.State = "In a multiplayer game";
                        break;
                    case bStatus.Playing:
                        presence.Details = truncate(beatmapDetails);
                        switch (mode)
                        {
                            case PlayModes.Osu:
                                presence.State = "Playing osu!";
                                break;
                            case PlayModes.CatchTheBeat:
                                presence.State = "Playing osu!catch";
                                break;
                            case PlayModes.OsuMania:
                                presence.State = "Playing osu!mania";
                                break;
                            case PlayModes.Taiko:
                                presence.State = "Playing osu!taiko";
                                break;
                        }
                        break;
                    case bStatus.Editing:
                    case bStatus.Modding:
                    case bStatus.Submitting:
                        presence.Details = truncate(beatmapDetails);
                        // For these three statuses the enum name itself becomes the state text.
                        presence.State = $@"{status}";
                        break;

                    case bStatus.Paused:
                        presence.Details = truncate(beatmapDetails);
                        presence.State = status.ToString();
                        break;
                    default:
                        presence.State = status.ToString();
                        break;
                }

                // A spectate secret is advertised only in these four statuses, and is cleared to
                // null otherwise.
                switch (status)
                {
                    case bStatus.Playing:
                    case bStatus.Multiplayer:
                    case bStatus.Paused:
                    case bStatus.Multiplaying:
                        presence.Secrets.SpectateSecret = hashString(GameBase.User.Id.ToString());
                        break;
                    default:
                        presence.Secrets.SpectateSecret = null;
                        break;
                }

                // This call sends the presence: UpdateStatus only fills in fields, and UpdateMatch
                // calls SetPresence. When no match is open, the party and join secret are cleared
                // first.
                UpdateMatch(MatchSetup.Match);
            }
            catch (Exception e)
            {
                Logger.Log($@"DiscordRpc.SetPresence failed: {e}", LoggingTarget.Network);
            }
        }

        internal void UpdateMatch(ClientSideMatch match)
        {
            try
            {
                if (match == null)
                {
                    presence.Party = null;
                    presence.Secrets.JoinSecret = null;
                }
                else
                {
                    // While in a match, State and Details are overwritten with the match and
                    // beatmap names, replacing what UpdateStatus chose.
                    presence.State = match.gameName;

                    // The Party object is reused across updates and is dropped only when the match
                    // becomes null.
                    if (presence.Party == null) presence.Party = new Party();
                    presence.Party.Max = match.slotOpenCount;
                    presence.Party.Size = match.slotUsedCount;
                    presence.Party.ID = hashString(match.matchId.ToString());

                    // The password has '|' removed so that it cannot add fields to the secret that
                    // join splits apart. A null password adds nothing, giving "42|" plus the
                    // digest for match 42.
                    presence.Secrets.JoinSecret = hashString($"{match.matchId}|{match.gamePassword?.Replace("|", string.Empty)}");

                    presence.Details = truncate(match.beatmapName);
                }

                try
                {
                    // Errors from SetPresence are swallowed without logging, unlike the outer
                    // catch.
                    client.SetPresence(presence);
                }
                catch
                {
                }
            }
            catch (Exception e)
            {
                Logger.Log($@"DiscordRpc.SetPresence failed: {e}", LoggingTarget.Network);
            }
        }

        public void Dispose()
        {
            Disable();
        }

        private string hashString(string str)
        {
            // Produces "value|digest", e.g. "42" becomes "42|" followed by 32 lowercase hex
            // characters.
            return str + '|' + encryptString(str);
        }

        private string encryptString(string str)
        {
            // A fixed prefix is added before hashing, so the digest is not a plain MD5 of the
            // value.
            string input = "(%)sugoma_" + str;

            byte[] hash = CryptoHelper.utf8Encoding.GetBytes(input);
            // The shared hasher is locked because one HashAlgorithm instance cannot safely compute
            // two hashes at the same time.
            lock (CryptoHelper.md5Hasher)
            {
                try
                {
                    hash = CryptoHelper.md5Hasher.ComputeHash(hash);
                }
                catch (Exception)
                {
                    // On failure a constant string is returned in place of the hex digest.
                    return "lol penetration";
                }
            }
            // Each byte becomes two lowercase hex characters, so the 16-byte MD5 result gives 32
            // characters, e.g. byte 0x0a becomes "0a".
            char[] hex = new char[hash.Length * 2];
            for (int i = 0; i < hash.Length; i++)
                hash[i].ToString("x2", CryptoHelper.nfi).CopyTo(0, hex, i * 2, 2);
            return new string(hex);
        }

        private string truncate(string str)
        {
            // The limit is counted in UTF-8 bytes, not characters, so multi-byte characters use up
            // more of the 128.
            if (Encoding.UTF8.GetByteCount(str) <= 128) return str;

            // appended text placeholder (…)
            int placeholderLen = Encoding.UTF8.GetByteCount(new char[] { '…' });

            // work backwards from end of string to keep
            // this function operations as much performant as possible
            do
            {
                // "…" takes 3 UTF-8 bytes, so characters are dropped until the text fits in 125
                // bytes. For example, 130 ASCII characters become 125 characters plus "…", which
                // is exactly 128 bytes.
                str = str.Substring(0, str.Length - 1);
            }
            while (Encoding.UTF8.GetByteCount(str) + placeholderLen > 128);

            return str + '…';
        }
    }
}
