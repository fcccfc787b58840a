/*
 * Slides itself and its children sideways by 5 units per update, reversing once X passes the
 * parent's width or drops below zero.
 */
namespace GeckoEngine.Drawables.Shapes;

public class MovingCompositeDrawable : CompositeDrawable
{
    public bool towardsScreenEdge = true;

    public override void Update()
    {
        if (towardsScreenEdge == true)
        {
            X += 5f;
            if (X > Parent.Width) towardsScreenEdge = false;
        }
        else
        {
            X -= 5f;
            if (X < 0f) towardsScreenEdge = true;
        }

        base.Update();
    }
}
