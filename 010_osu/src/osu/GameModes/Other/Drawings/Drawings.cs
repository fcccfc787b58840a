/*
 * The team draw. Team names are read from drawings.txt in the user folder, one a line, and make as
 * many lettered groups of GroupSize as they fill. Each Draw takes one team not yet drawn at random
 * and puts it in the next group in turn, which is highlighted; once every team is drawn, the groups
 * are written to drawings_results.txt. Reset empties the groups and puts all teams back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input.Handlers;

namespace osu.GameModes.Other.Drawings
{
    internal sealed class Drawings : DrawableGameComponent
    {
        /// <summary>
        /// Teams in each group.
        /// </summary>
        internal static int GroupSize = 4;

        internal static string TeamsFilename => Path.Combine(OsuMain.UserPath, "drawings.txt");

        internal static string ResultsFilename => Path.Combine(OsuMain.UserPath, "drawings_results.txt");

        private SpriteManager spriteManager;

        internal readonly List<Group> Groups = new List<Group>();

        private readonly List<string> teams = new List<string>();

        /// <summary>
        /// Teams not yet drawn.
        /// </summary>
        internal readonly List<string> Remaining = new List<string>();

        private int currentGroup = -1;

        internal Drawings(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            KeyboardHandler.OnKeyPressed += onKeyPressed;

            spriteManager = new SpriteManager(true);

            if (File.Exists(TeamsFilename))
                teams.AddRange(File.ReadAllLines(TeamsFilename).Select(l => l.Trim()).Where(l => l.Length > 0));

            for (int i = 0; i * GroupSize < teams.Count; i++)
                Groups.Add(new Group(spriteManager, i));

            spriteManager.Add(new pButton(@"Draw", new Vector2(540, 400), new Vector2(80, 15), 1.01f, Color.YellowGreen, delegate { DrawTeam(); }).SpriteCollection);
            spriteManager.Add(new pButton(@"Reset", new Vector2(540, 420), new Vector2(80, 15), 1.01f, Color.Red, delegate { Reset(); }).SpriteCollection);
            spriteManager.Add(new BackButton(delegate { GameBase.ChangeMode(OsuModes.Menu); }).SpriteCollection);

            Reset();

            base.Initialize();
            GameBase.LoadComplete();
        }

        /// <summary>
        /// Puts a random team not yet drawn into the next group; after the last one the results are saved.
        /// </summary>
        internal void DrawTeam()
        {
            if (Remaining.Count == 0)
                return;

            if (currentGroup >= 0)
                Groups[currentGroup].Deselect();
            currentGroup = (currentGroup + 1) % Groups.Count;

            string team = Remaining[GameBase.random.Next(Remaining.Count)];
            Remaining.Remove(team);

            Groups[currentGroup].AddTeam(team);
            Groups[currentGroup].Select();

            if (Remaining.Count == 0)
                File.WriteAllText(ResultsFilename, string.Join(Environment.NewLine, Groups.Select(g => g.ToString())));
        }

        internal void Reset()
        {
            if (currentGroup >= 0)
                Groups[currentGroup].Deselect();
            currentGroup = -1;

            Groups.ForEach(g => g.Clear());
            Remaining.Clear();
            Remaining.AddRange(teams);
        }

        private bool onKeyPressed(object sender, Keys k)
        {
            if (k != Keys.Escape)
                return false;
            GameBase.ChangeMode(OsuModes.Menu);
            return true;
        }

        public override void Draw()
        {
            spriteManager.Draw();
            base.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            KeyboardHandler.OnKeyPressed -= onKeyPressed;
            spriteManager.Dispose();
            base.Dispose(disposing);
        }
    }
}
