/*
 * Extends GameComponent with a Draw method that does nothing unless a subclass overrides it.
 */
namespace osu.Framework
{
    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public virtual void Draw()
        {
        }
    }
}
