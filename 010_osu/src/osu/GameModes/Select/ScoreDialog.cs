/*
 * Shows a dialog of actions for one score, built from three options in order: delete, export
 * replay and close. Deleting removes the score from local storage and refreshes the score list if
 * song selection is on screen. Exporting loads the score's local data and then exports its replay.
 */
using Microsoft.Xna.Framework.Graphics;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.UserInterface;
using osu.Helpers;
using pText = osu.Graphics.Sprites.pText;
using Microsoft.Xna.Framework;
using osu_common.Helpers;
using osu.Localisation;

namespace osu.GameModes.Select
{
    internal sealed class ScoreDialog : pDialog
    {
        private Score score;

        internal ScoreDialog(Score s)
            : base(LocalisationManager.GetString(OsuString.ScoreDialog_ScoreManagement), false)
        {
            score = s;
            this.AddOption(LocalisationManager.GetString(OsuString.ScoreDialog_DeleteScore), Color.YellowGreen,
                delegate
                {
                    // The score is found by the current beatmap's checksum together with the
                    // score's own local checksum.
                    ScoreManager.RemoveScore(BeatmapManager.Current.BeatmapChecksum, score.LocalScoreChecksum);
                    // The list is refreshed only when song selection is the running mode. In any
                    // other mode the removal happens without a redraw.
                    if (GameBase.RunningGameMode is SongSelection)
                    {
                        ((SongSelection)GameBase.RunningGameMode).ShowScores(false);
                    }
                }
            );

            this.AddOption(LocalisationManager.GetString(OsuString.ScoreDialog_ExportReplay), Color.LightBlue,
                delegate
                {
                    // Local data is loaded first, so the export works from the score's stored
                    // data.
                    score.LoadLocalData();
                    ScoreManager.ExportReplay(score, true);
                }
            );

            // A null action adds a Close option that runs no code of its own.
            this.AddOption(LocalisationManager.GetString(OsuString.General_Close), Color.Gray, null);
        }
    }
}
