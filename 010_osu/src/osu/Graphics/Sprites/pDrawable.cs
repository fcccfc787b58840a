/*
 * pDrawable is the name some callers use for the sprite base, pSprite.
 */
global using pDrawable = osu.Graphics.Sprites.pSprite;
