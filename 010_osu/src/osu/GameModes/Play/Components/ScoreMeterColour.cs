/*
 * The colour meter: a strip along the bottom of the field that takes the colour of each judgement (a 300
 * blue, a 100 green, a 50 gold, a miss red) and fades out when no judgement has come for two seconds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.GameplayElements;
using osu.Graphics.Sprites;

namespace osu.GameModes.Play.Components
{
    internal class ScoreMeterColour : ScoreMeter
    {
        private pSprite strip;

        internal ScoreMeterColour(Game game, HitObjectManager hitObjectManager)
            : base(game, hitObjectManager)
        {
        }

        internal override void Initialize()
        {
            strip = new pSprite(GameBase.WhitePixel, FieldTypes.Window, OriginTypes.BottomLeft, ClockTypes.Game, new Vector2(0, 480), 0.9f, true, colour300)
            {
                VectorScale = new Vector2(GameBase.WindowWidthScaled, 4 * get_scale()),
                UseVectorScale = true
            };
            spriteManager.Add(strip);
        }

        internal override void AddMeter(IncreaseScoreType score)
        {
            strip.CurrentColour = score >= IncreaseScoreType.Hit300 ? colour300
                : score >= IncreaseScoreType.Hit100 ? colour100
                : score >= IncreaseScoreType.Hit50 ? colour50 : Color.Red;
            Show();
            nextFadeTime = AudioEngine.Time + 2000;
        }
    }
}
