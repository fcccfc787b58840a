/*
 * Holds one cell of the Bejeweled grid: its gem type plus flags marking it as a flame or lightning
 * gem.
 */
using System;
using osu.Helpers;
using Microsoft.Xna.Framework;
using osu.Graphics;
using osu.GameModes.Play.Rulesets.Bejeweled;
using Microsoft.Xna.Framework.Input;
using osu.GameModes.Play.Components;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Input;
using osu.Graphics.Skinning;
using osu.GameplayElements.Scoring;
using Newtonsoft.Json;
using osu.Configuration;

namespace osu.GameModes.Play.Rulesets.Bejeweled
{
    public class Gem
    {
        /// <summary>
        /// GemType.Empty marks a cleared cell, which IsEmpty tests.
        /// </summary>
        public GemType Type;
        public bool IsFlame;
        public bool IsLightning;

        /// <summary>
        /// A new gem starts without the flame or lightning flags.
        /// </summary>
        public Gem(GemType type)
        {
            Type = type;
            IsFlame = false;
            IsLightning = false;
        }

        public bool IsEmpty() { return Type == GemType.Empty; }
    }
}
