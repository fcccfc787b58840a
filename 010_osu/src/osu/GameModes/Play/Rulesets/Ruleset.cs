/*
 * The rules of the play mode that runs. Instance is the running ruleset, and MousePosition its cursor on
 * the 512x384 gamefield. The player creates it for its mode, starts it with Initialize and asks it for the
 * autoplay replay; it plays with the player's hit object manager. Its HP bar and combo counter are the
 * player's own, which the player gives it; the hooks around them do nothing here until a mode's ruleset
 * gives them work.
 */
using Microsoft.Xna.Framework;
using osu.GameModes.Play.Components;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Input;

namespace osu.GameModes.Play.Rulesets
{
    public abstract partial class Ruleset
    {
        internal static Ruleset Instance;

        internal Vector2 MousePosition => GameBase.DisplayToGamefield(InputManager.CursorPosition);

        internal readonly Player player;
        internal HitObjectManager hitObjectManager => player.hitObjectManager;

        internal HpBar HpBar;
        internal ComboCounter ComboCounter;
        internal int TotalHitsPossible;
        internal double HpMultiplierNormal = 1;
        internal double HpMultiplierComboEnd = 1;

        protected double MouseIdleTime;
        protected Vector2 MouseLastPosition;
        protected pTexture[] comboBurstSprites;
        protected pSprite s_Flashlight;

        internal Ruleset(Player player)
        {
            this.player = player;
            Instance = this;
            InputManager.MouseButtonInstantRelease = false;
        }

        internal virtual bool AllowMouseHide => false;

        internal virtual void Initialize()
        {
        }

        internal virtual HitObjectManager CreateHitObjectManager()
        {
            return new HitObjectManager(CreateHitFactory());
        }

        internal virtual void InitializeCalculations()
        {
        }

        internal virtual void CacheFutureSprites()
        {
        }

        internal virtual void InitializeSprites()
        {
        }

        internal virtual void UpdateHp()
        {
        }

        internal virtual void DrawFlashlight()
        {
        }

        internal virtual void IncreaseScoreHit(IncreaseScoreType value, HitObject ho)
        {
        }

        /// <summary>
        /// Writes the replay that plays the loaded beatmap perfectly into InputManager.ReplayScore; a mode with
        /// none leaves it empty.
        /// </summary>
        internal virtual void CreateAutoplayReplay()
        {
        }
    }
}
