/*
 * Works the layout out when it is first used. The screen is laid out for 1920x1080 and scaled to the
 * window (ClientScale: layout pixels per window pixel). Each team's clients fill its box below the
 * header in two rows, left team on the left; ClientPositions are their top-left corners in window
 * pixels. The team size comes from tournament.ini (TeamSize).
 */
using Microsoft.Xna.Framework;

namespace osu.GameModes.Other.Tournament
{
    sealed partial class TournamentLayout
    {
        static TournamentLayout()
        {
            TeamSize = Tournament.Config.GetValue(@"TeamSize", 4);
            ClientSize = new Vector2(640, 480);

            Width = GameBase.WindowWidth;
            Height = GameBase.WindowHeight;
            ClientScale = 1920f / Width;
            WorkingSpace = CompleteWorkingSpace = new Vector2(Width, Height);

            Vector2 size = ClientSize * ClientSizeRatio;
            ClientPositions = new Vector2[ClientCount];
            for (int i = 0; i < ClientCount; i++)
            {
                int slot = i % TeamSize;
                float left = i < TeamSize ? ClientBoxLeft.X : ClientBoxRight.X;
                ClientPositions[i] = new Vector2(left + slot / 2 * size.X, ClientBoxLeft.Y + slot % 2 * size.Y);
            }
        }
    }
}
