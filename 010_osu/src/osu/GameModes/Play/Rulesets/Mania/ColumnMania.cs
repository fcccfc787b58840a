/*
 * One column of a mania stage: its place and width (the stage grows by it, after the skin's spacing),
 * the key bound to it with that key's state in this update and the last, the light that flashes over it
 * on a hit and stays lit while a hold is held, its line on the left (the last column's on the right too)
 * and the name of its key shown at the start. Cast to int, a column is its index among the stage's.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Graphics.Sprites;
using osu.Input;
using osu.Input.Handlers;

namespace osu.GameModes.Play.Rulesets.Mania
{
    internal sealed class ColumnMania
    {
        internal readonly StageMania Host;
        internal readonly float Left;
        internal readonly float Width;
        internal Keys Key;
        internal bool KeyState;
        internal bool KeyStateLast;

        private readonly int index;
        private readonly pSprite light;
        private readonly pText warning;
        private bool hasLongHitLight;

        internal ColumnMania(StageMania host, int index, float widthScale)
        {
            Host = host;
            this.index = index;
            float spacing = index > host.ColumnOffset ? host.Skin.ColumnSpacing[index - 1] * widthScale : 0;
            Width = host.Skin.ColumnWidth[index] * widthScale;
            Left = host.Left + host.Width + spacing;
            host.Width += spacing + Width;

            if (host.Minimal)
                return;

            host.SpriteManagerBelow.Add(new pSprite(GameBase.WhitePixel, FieldTypes.NativeFullscreen, OriginTypes.TopLeft, ClockTypes.Audio, new Vector2(Left, host.Top), 0.1f, true, host.Skin.GetColour("Column" + (index + 1)))
            {
                VectorScale = new Vector2(Width * 1.6f, host.Height * 1.6f),
                Alpha = 0.8f
            });
            addLine(Left, host.Skin.ColumnLineWidth[index]);
            if (index == host.ColumnOffset + host.PrimaryStageColumns - 1)
                addLine(Left + Width, host.Skin.ColumnLineWidth[index + 1]);

            light = new pSprite(GameBase.WhitePixel, FieldTypes.NativeFullscreen, host.FlipOrigin(OriginTypes.BottomLeft), ClockTypes.Audio, new Vector2(Left, host.HitPosition), 0.6f, true, Color.White)
            {
                VectorScale = new Vector2(Width * 1.6f, 96 * host.HeightRatio),
                Alpha = 0
            };
            host.SpriteManager.Add(light);

            warning = new pText(string.Empty, FieldTypes.Window, OriginTypes.TopCentre, 14, new Vector2(Left + Width / 2, host.HitPosition + 10), Vector2.Zero, 0.99f, true, Color.White)
            {
                Clock = ClockTypes.Audio
            };
            host.SpriteManagerAbove.Add(warning);
        }

        public static explicit operator int(ColumnMania column)
        {
            return column.index;
        }

        internal bool HasLongHitLight
        {
            get => hasLongHitLight;
            set
            {
                hasLongHitLight = value;
                if (light != null && value)
                    light.Alpha = 0.6f;
                else if (light != null && !KeyState)
                    putOutLight();
            }
        }

        private void addLine(float x, float width)
        {
            if (width > 0)
                Host.SpriteManagerBelow.Add(new pSprite(GameBase.WhitePixel, FieldTypes.NativeFullscreen, OriginTypes.TopCentre, ClockTypes.Audio, new Vector2(x, Host.Top), 0.2f, true, Color.White)
                {
                    VectorScale = new Vector2(width, Host.Height * 1.6f),
                    Alpha = 0.6f
                });
        }

        /// <summary>
        /// Flashes the light over the column.
        /// </summary>
        internal void AddHitLight()
        {
            if (light == null)
                return;
            light.Transformations.Clear();
            light.Transformations.Add(new Transformation(TransformationType.Fade, 0.8f, hasLongHitLight ? 0.6f : 0, AudioEngine.Time, AudioEngine.Time + 150));
        }

        /// <summary>
        /// Shows the name of the column's key; it fades unless the stage always shows them.
        /// </summary>
        internal void ResetWarning()
        {
            if (warning == null)
                return;
            warning.Text = Key.ToString();
            warning.Transformations.Clear();
            warning.Alpha = 1;
            if (!Host.AlwaysShowKeyWarnings)
                warning.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, AudioEngine.Time + 2000, AudioEngine.Time + 2500));
        }

        internal void UpdateInput()
        {
            SetKeyState(InputManager.keyHeld(Key));
        }

        internal void SetKeyState(bool down)
        {
            KeyStateLast = KeyState;
            KeyState = down;
            if (light != null && !down && KeyStateLast && !hasLongHitLight)
                putOutLight();
        }

        /// <summary>
        /// Puts out the hold's light, after the flash of a hit if one is running.
        /// </summary>
        private void putOutLight()
        {
            light.Alpha = 0;
            foreach (Transformation t in light.Transformations)
                t.EndAlpha = 0;
        }
    }
}
