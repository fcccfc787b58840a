/*
 * A depth-ordered list of sprites that is updated and drawn as one layer. Each update brings the
 * sprites to their clocks' time (dropping the ones that are finished), finds the topmost clickable
 * sprite under the mouse (the lowest HoverPriority first), moves the hover to it and hands it a new click. A click goes to the
 * first manager whose sprite takes it; a sprite that catches clicks universally takes it anyway.
 * Drawing runs back to front (Depth 0 first), through GL, with the manager's Alpha.
 */
using System;
using System.Collections.Generic;
using osu.Input;
using Microsoft.Xna.Framework;

namespace osu.Graphics.Sprites
{
    public partial class SpriteManager : IDisposable
    {
        /// <summary>
        /// The manager whose sprites are being drawn.
        /// </summary>
        internal static SpriteManager Current;

        /// <summary>
        /// The sprite that took the latest click, if any did.
        /// </summary>
        internal static pSprite ClickHandledSprite;

        private static int clickCount;

        static SpriteManager()
        {
            MouseManager.OnClick += delegate
            {
                clickCount++;
                ClickHandledSprite = null;
            };
        }

        internal readonly bool WidescreenAware;
        private readonly bool forceImmediateLoad;

        internal List<pSprite> SpriteList = new List<pSprite>();
        private readonly List<pSprite> visibleSprites = new List<pSprite>();

        internal float Alpha = 1;
        internal bool HandleMouseClicks = true;

        /// <summary>
        /// Whether this manager's sprites take a click that another manager already handled this frame.
        /// </summary>
        internal bool CatchUniversal;
        internal bool IgnoreHover;
        internal pSprite CurrentHoverSprite;

        private int handledClicks = clickCount;
        private bool updatedSinceDraw;

        /// <param name="widescreenAware">Whether the sprites place themselves on a wide window; if not,
        /// the Standard field is centred on it.</param>
        /// <param name="forceImmediateLoad">Uploads each sprite's texture as it is added instead of when
        /// it is first drawn.</param>
        internal SpriteManager(bool widescreenAware = false, bool forceImmediateLoad = false)
        {
            WidescreenAware = widescreenAware;
            this.forceImmediateLoad = forceImmediateLoad;
        }

        /// <summary>
        /// Inserts the sprite behind every sprite of greater depth and in front of the others.
        /// </summary>
        internal void Add(pSprite sprite)
        {
            int index = SpriteList.Count;
            while (index > 0 && SpriteList[index - 1].Depth > sprite.Depth)
                index--;
            SpriteList.Insert(index, sprite);

            if (forceImmediateLoad)
                sprite.Texture?.TextureGl.Upload();
        }

        internal void AddRange(IEnumerable<pSprite> sprites)
        {
            foreach (pSprite sprite in sprites)
                Add(sprite);
        }

        internal void Remove(pSprite sprite)
        {
            SpriteList.Remove(sprite);
            visibleSprites.Remove(sprite);
        }

        internal void RemoveRange(IEnumerable<pSprite> sprites)
        {
            foreach (pSprite sprite in sprites)
                Remove(sprite);
        }

        internal List<pSprite> GetTagged(object tag)
        {
            return SpriteList.FindAll(s => Equals(s.Tag, tag));
        }

        internal void RemoveTagged(object tag)
        {
            RemoveRange(GetTagged(tag));
        }

        internal void Clear()
        {
            SpriteList.Clear();
            visibleSprites.Clear();
        }

        internal void Update()
        {
            updatedSinceDraw = true;
            visibleSprites.Clear();

            for (int i = 0; i < SpriteList.Count; i++)
            {
                pSprite sprite = SpriteList[i];
                switch (sprite.Update())
                {
                    case UpdateResult.Visible:
                        visibleSprites.Add(sprite);
                        break;
                    case UpdateResult.Discard:
                        SpriteList.RemoveAt(i--);
                        sprite.Dispose();
                        break;
                }
            }

            updateMouse();
        }

        private void updateMouse()
        {
            pSprite hovered = null;

            if (!IgnoreHover && MouseManager.MouseInWindow)
            {
                for (int i = visibleSprites.Count - 1; i >= 0; i--)
                {
                    pSprite sprite = visibleSprites[i];
                    if ((hovered == null || sprite.HoverPriority < hovered.HoverPriority) && sprite.IsClickable && sprite.HitTest(MouseManager.MousePosition, this) && inVisibleArea(MouseManager.MousePosition))
                        hovered = sprite;
                }
            }

            CurrentHoverSprite = hovered;
            bool confirmed = hovered != null && (!hovered.ClickRequiresConfirmation || hovered.Hovering);

            foreach (pSprite sprite in SpriteList.ToArray())
                if (sprite.Hovering && sprite != hovered)
                    sprite.HoverLost();

            if (hovered != null && !hovered.Hovering)
                hovered.Hover();

            if (handledClicks == clickCount)
                return;
            handledClicks = clickCount;

            if (HandleMouseClicks && confirmed && (ClickHandledSprite == null || hovered.CatchUniversal || CatchUniversal))
            {
                ClickHandledSprite = hovered;
                hovered.Click();
            }
        }

        /// <summary>
        /// Whether the sprite was among those drawn last, with the manager not faded out (as a hidden tab is).
        /// </summary>
        internal bool Shows(pSprite sprite) => Alpha > 0 && visibleSprites.Contains(sprite);

        internal void Draw()
        {
            if (!updatedSinceDraw)
                Update();
            updatedSinceDraw = false;

            if (Alpha <= 0)
                return;

            SpriteManager previous = Current;
            Current = this;
            try
            {
                beginClip();
                foreach (pSprite sprite in visibleSprites)
                    sprite.Draw();
                endClip();
            }
            finally
            {
                Current = previous;
            }
        }

        public void Dispose()
        {
            // The screen leaves with its hovered sprite, and the sprite's tooltip with it.
            if (CurrentHoverSprite != null && CurrentHoverSprite.Hovering)
                CurrentHoverSprite.HoverLost();
            foreach (pSprite sprite in SpriteList)
                sprite.Dispose();
            Clear();
        }

        /// <summary>
        /// The value an ease-in tween from start to end has reached after time of its duration.
        /// </summary>
        internal static float easeInVal(float time, float start, float end, float duration)
        {
            float progress = duration <= 0 ? 1 : MathHelper.Clamp(time / duration, 0, 1);
            return start + (end - start) * (float)Transformation.ApplyEasing(EasingTypes.In, progress);
        }

        /// <summary>
        /// A depth that falls as time rises, so that what comes later is drawn behind.
        /// </summary>
        internal static float drawOrderBwd(float time)
        {
            return 0.8f - drawOrderFwd(time);
        }

        /// <summary>
        /// A depth between 0 and 0.8 that rises with time, so that what comes later is drawn in front.
        /// </summary>
        internal static float drawOrderFwd(float time)
        {
            time = Math.Max(0, time);
            return 0.8f * time / (time + 1000000f);
        }
    }
}
