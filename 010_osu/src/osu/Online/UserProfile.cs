/*
 * Builds and shows an options dialog for one user, adding spectating, profile, ranking, chat,
 * friend and bell entries depending on the user's flags and the current game mode. A static list
 * of open profiles stops a second dialog for the same user: DisplayProfileFor adds the entry
 * before showing, and the dialog's Closed handler removes it. Each action checks the current state
 * when clicked, not when the dialog was built.
 */
using System.Collections.Generic;
using osu.GameModes.Online;
using osu.Graphics.UserInterface;
using osu.Graphics.Notifications;
using osu.Configuration;
using osu.Online.Drawable;
using osu.Online.Social;
using osu.Graphics.Sprites;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.GameplayElements;
using osu.GameplayElements.Scoring;
using osu.Helpers;
using osu.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using osu.Audio;

namespace osu.Online
{
    class UserProfile : pDrawableComponent
    {
        /// <summary>
        /// One entry per dialog that is currently open; entries leave only through the dialog's
        /// Closed handler.
        /// </summary>
        internal static List<UserProfile> ActiveProfiles = new List<UserProfile>();
        User User;

        public UserProfile(User user)
        {
            this.User = user;
        }

        internal static void DisplayProfileFor(User user)
        {
            // If this user's dialog is already open, the request is ignored.
            if (ActiveProfiles.Find(p => p.User == user) != null)
                return;

            UserProfile profile = new UserProfile(user);

            ActiveProfiles.Add(profile);

            profile.Display();
        }

        private void Display()
        {
            pDialog us = new pDialog(User.Name + " - User Options", false, false);
            // Removing the entry on close lets the same user's dialog be opened again later.
            us.Closed += delegate
            {
                UserProfile.ActiveProfiles.Remove(this);
            };

            if (User.IsOsu)
            {
                // The spectate option is left out in the editor and during test play.
                if (GameBase.Mode != OsuModes.Edit &&
                (GameBase.Mode != OsuModes.Play || !GameBase.TestMode))
                    us.AddOption(User == StreamingManager.CurrentlySpectating ? "Stop Spectating" : "Start Spectating", Color.YellowGreen, delegate
                    {
                        // Spectating is refused while a multiplayer lobby is active, or during
                        // live play that is not a replay.
                        if (Lobby.Status != LobbyStatus.Off)
                        {
                            NotificationManager.ShowMessage("Cannot initialise spectator while in multiplayer mode.  Exit to main menu first!");
                        }
                        else if (GameBase.Mode == OsuModes.Play && !InputManager.ReplayMode)
                        {
                            NotificationManager.ShowMessage("Cannot initialise spectator while in play mode.");
                        }
                        else
                        {
                            // Choosing yourself, or the user already being watched, stops
                            // spectating; anyone else starts it.
                            if (User.Name == ConfigManager.sUsername || User == StreamingManager.CurrentlySpectating)
                                StreamingManager.StopSpectating(true);
                            else
                                StreamingManager.StartSpectating(User);
                        }
                    });
                us.AddOption("View Profile", new Color(58, 110, 165), delegate { GameBase.Instance.Host.PresentWebpage(string.Format(Constants.Urls.USER_PROFILE, User.Id)); });
                us.AddOption("View Ranking", new Color(58, 110, 165), delegate { GameBase.Instance.Host.PresentWebpage(string.Format(Constants.Urls.USER_RANKING, User.Name)); });

            }
            us.AddOption("Start Chat", Color.OrangeRed, delegate { ChatEngine.StartChat(User); });
            if (User.IsOsu)
            {
                // The label uses friendship at build time, but the click sends the opposite of the
                // state at click time.
                us.AddOption(User.IsFriend ? "Cancel Friendship" : "Add as Friend", Color.Pink, delegate { ChatEngine.ToggleFriend(User, !User.IsFriend); });
            }
            if (User.UsingGeckoNet)
            {
                // Only users flagged as using GeckoNet get this option; the packet carries only
                // their id.
                us.AddOption("Ring Bell", Color.Yellow, (_, _) => GameBase.Instance.GeckoNet.Send(new global::GeckoNet.Common.Packets.Bell.ClientRingBell { UserId = User.Id }));
            }
            // Cancel is given no action of its own.
            us.AddOption("Cancel", Color.Gray, null);

            GameBase.ShowDialog(us);
        }
    }
}
