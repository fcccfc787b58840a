using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu_common.Bancho.Enums;

namespace osu.GameModes.Online
{
    /// <summary>
    /// A multiplayer match's setup: the match the player is in, its beatmap and who sits in each slot.
    /// Back leaves the match for the lobby.
    /// </summary>
    internal partial class MatchSetup : DrawableGameComponent
    {
        internal static ClientSideMatch Match;

        private SpriteManager spriteManager;
        private pText title;
        private readonly pText[] slots = new pText[ClientSideMatch.MAX_PLAYERS];
        private ClientSideMatch shownMatch;

        internal MatchSetup(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            spriteManager = new SpriteManager();
            spriteManager.Add(Menu.LoadMenuBackground());
            title = new pText(string.Empty, 20, new Vector2(20, 10), 0.9f, true, Color.White);
            spriteManager.Add(title);
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = new pText(string.Empty, 16, new Vector2(40, 80 + i * 26), 0.9f, true, Color.White);
                spriteManager.Add(slots[i]);
            }
            spriteManager.Add(new BackButton(delegate
            {
                Lobby.LeaveMatch();
                GameBase.ChangeMode(OsuModes.Lobby);
            }).SpriteCollection);

            GameBase.LoadComplete();
        }

        /// <summary>
        /// Shows the match as the server last sent it; when the player is no longer in one, the lobby returns.
        /// </summary>
        public override void Update()
        {
            ClientSideMatch match = Match;
            if (match == null)
            {
                if (GameBase.FadeState == FadeStates.Idle)
                    GameBase.ChangeMode(OsuModes.Lobby);
            }
            else if (match != shownMatch)
            {
                shownMatch = match;
                title.Text = match.gameName + "\n" + match.beatmapName;
                for (int i = 0; i < slots.Length; i++)
                {
                    SlotStatus status = match.slotStatus[i];
                    slots[i].Text = $"{i + 1}. " + ((status & SlotStatus.HasPlayer) > 0
                        ? (match.UserSlots[i]?.Name ?? match.slotId[i].ToString()) + (match.slotId[i] == match.hostId ? " (host)" : string.Empty)
                        : status.ToString());
                }
            }

            base.Update();
        }

        public override void Draw()
        {
            spriteManager.Draw();
            base.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            spriteManager?.Dispose();
            base.Dispose(disposing);
        }
    }
}
