/*
 * Sends the local pointer and draws other players' cursors and miss markers. UpdateCursorPosition
 * encodes the pointer in one of two ways: as playfield coordinates during play, or elsewhere as a
 * fraction of short.MaxValue of the scaled window. AddOrUpdateCursor decodes the same two
 * encodings. Each remote user gets two sprites, kept in parallel dictionaries and owned by one
 * shared sprite manager, whose alpha Update sets. AddMiss puts its markers in the player's hit
 * object sprite manager instead. Initialize must run first, and the update and draw methods assert
 * their threads.
 */
using System.Collections.Generic;
using Zallevan.Multiplayer.Common.Packets.Cursor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Play;
using osu.GameplayElements;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Helpers;
using osu.Input.Handlers;
using osu.Online;
using osu_common;
using Clocks = osu.Graphics.Sprites.ClockTypes;
using Fields = osu.Graphics.Sprites.FieldTypes;
using LoopTypes = osu.Graphics.Sprites.LoopTypes;
using Origins = osu.Graphics.Sprites.OriginTypes;

namespace osu.Input;

public static class MultiCursorsManager
{
    private static SpriteManager spriteManager = null;
    /// <summary>
    /// Both maps are keyed by user id: cursors holds the main cursor sprite and cursorMiddles the
    /// middle sprite, and a user's cursor is rebuilt unless the id is found in both.
    /// </summary>
    private static Dictionary<int, pSprite> cursors = new();
    private static Dictionary<int, pSprite> cursorMiddles = new();
    /// <summary>
    /// The most recently sent position; a new position equal to it is not sent again.
    /// </summary>
    private static ClientSharedPosition lastPosition = null;

    /// <summary>
    /// Chooses the coordinate encoding on both the sending and the receiving side, so both clients
    /// must agree on the mode for cursors to line up.
    /// </summary>
    private static bool IsGameplay => GameBase.Mode == OsuModes.Play;

    public static void Initialize()
    {
        // Every other member uses spriteManager, which stays null until this runs.
        spriteManager = new SpriteManager { HandleMouseClicks = false };
    }

    public static void AddOrUpdateCursor(ServerSharedPosition position, ServerCursorTexture texture = null)
    {
        // Don't add our own cursor.
        if (position.UserId == ZallevanMultiplayerClient.UserId)
            return;

        if (position.Type != SharedPositionType.Move)
            return;

        // A texture packet always drops the existing sprites, so the lookup below misses and the
        // sprites are rebuilt with the new images.
        if (texture != null)
            RemoveUser(texture.UserId);

        // If either map lacks the user, both sprites are created again and overwrite any old
        // entry.
        if (!cursors.TryGetValue(position.UserId, out var cursor) || !cursorMiddles.TryGetValue(position.UserId, out var cursorMiddle))
        {
            pTexture cursorTexture = null;
            pTexture cursorMiddleTexture = null;

            if (texture != null)
            {
                Zallevan.Engine.Logging.Logger.Log($"Loading {texture.UserId}'s cursor from server texture");
                Zallevan.Engine.Logging.Logger.Log($"c1 is null: {texture.Cursor1 == null} (len: {texture.Cursor1?.Length ?? -1})");
                Zallevan.Engine.Logging.Logger.Log($"c2 is null: {texture.Cursor2 == null} (len: {texture.Cursor2?.Length ?? -1})");

                RemoveUser(texture.UserId);

                if (texture.Cursor1 != null)
                {
                    cursorTexture = pTexture.FromBytes(texture.Cursor1);
                    cursorTexture.DpiScale = texture.Cursor1DpiScale;
                }

                if (texture.Cursor2 != null)
                {
                    cursorMiddleTexture = pTexture.FromBytes(texture.Cursor2);
                    cursorMiddleTexture.DpiScale = texture.Cursor2DpiScale;
                }

                // With only Cursor1 sent, an empty 0×0 texture takes the middle slot, so the
                // default "cursormiddle" below is not loaded over the custom cursor.
                if (texture.Cursor1 != null && texture.Cursor2 == null)
                    cursorMiddleTexture = new pTexture(0, 0);
            }

            if (cursorTexture == null)
                cursorTexture = TextureManager.Load("cursor", SkinSource.Osu);

            if (cursorMiddleTexture == null)
                cursorMiddleTexture = TextureManager.Load("cursormiddle", SkinSource.Osu);

            // Both sprites share a position; cursorMiddle gets depth 1 against cursor's 0.999, so the
            // two always keep the same order.
            cursor = new pSprite(cursorTexture,
                Fields.TopLeft, Origins.Centre,
                Clocks.Game, Vector2.Zero, 0.999f, true, Color.White);
            cursorMiddle = new pSprite(cursorMiddleTexture,
                Fields.TopLeft, Origins.Centre,
                Clocks.Game, Vector2.Zero, 1f, true, Color.White);

            spriteManager.Add(cursor);
            spriteManager.Add(cursorMiddle);

            cursors[position.UserId] = cursor;
            cursorMiddles[position.UserId] = cursorMiddle;
        }

        float x, y;

        if (IsGameplay)
        {
            x = GameBase.GamefieldToDisplayX(position.X);
            y = GameBase.GamefieldToDisplayY(position.Y);
        }
        else
        {
            // Inverse of getMenuPos: for example, X = 16383 of 32767 lands at about half of
            // WidthScaled × Ratio.
            x = position.X / (float)short.MaxValue * GameBase.WindowManager.WidthScaled * GameBase.WindowManager.Ratio;
            y = position.Y / (float)short.MaxValue * GameBase.WindowManager.HeightScaled * GameBase.WindowManager.Ratio;
        }

        cursorMiddle.Position.X = cursor.Position.X = x;
        cursorMiddle.Position.Y = cursor.Position.Y = y;

        // The local cursor size setting is applied to remote cursors again on every update.
        cursor.Scale = (float)ConfigManager.sCursorSize.Value;
        cursorMiddle.Scale = (float)ConfigManager.sCursorSize.Value;
    }

    public static void AddMiss(ServerSharedPosition position)
    {
        // Don't add our own cursor.
        if (position.UserId == ZallevanMultiplayerClient.UserId)
            return;

        if (position.Type != SharedPositionType.Miss)
            return;

        // Markers are added only while playing and once the hit object manager exists, because
        // they go into its sprite manager.
        if (!Player.Playing || Player.Instance.hitObjectManager == null)
            return;

        var textures = Player.Instance.hitObjectManager.TextureForHitType("hit0");
        // Raw coordinates are used because the sender's getPlayfieldPos already gives playfield
        // units, and the sprites use Fields.Gamefield512x384.
        Vector2 pos = new Vector2(position.X, position.Y);

        pAnimation missMarker = new pAnimation(new[] { textures }, Fields.Gamefield512x384, Origins.Centre, Clocks.AudioOnce, pos, 0.95f, false, Color.White)
        {
            LoopType = LoopTypes.LoopOnce
        };

        pText nameText = new pText(Online.UsersManager.GetUserById(position.UserId)?.Name ?? "Unknown", 12, pos, 0.96f, true, Color.White)
        {
            Field = Fields.Gamefield512x384,
            Origin = Origins.Centre,
            Clock = Clocks.AudioOnce
        };

        var list = new List<Transformation>();

        // Only a single-frame miss texture gets the scale, drop and tilt motion; an animation
        // plays its own frames.
        if (missMarker.TextureCount == 1)
        {
            list.Add(new Transformation(TransformationType.Scale, 2, 1, AudioEngine.Time, AudioEngine.Time + HitObjectManager.HitFadeIn));

            // The tilt reaches this random angle during the fade-in and doubles it during the
            // fade-out, for example from 0.1 to 0.2.
            float jumpDirection = RNG.NextSingle(-0.15f, 0.15f);

            if (SkinManager.UseNewLayout && Player.Mode == PlayModes.Osu)
            {
                list.Add(new Transformation(TransformationType.Movement,
                    pos + new Vector2(0, -5),
                    pos + new Vector2(0, 40),
                    AudioEngine.Time, AudioEngine.Time + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut,
                    EasingTypes.Out));
            }

            list.Add(new Transformation(TransformationType.Rotation, 0, jumpDirection,
                AudioEngine.Time, AudioEngine.Time + HitObjectManager.HitFadeIn));
            list.Add(new Transformation(TransformationType.Rotation, jumpDirection, jumpDirection * 2,
                AudioEngine.Time + HitObjectManager.HitFadeIn, AudioEngine.Time + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut,
                EasingTypes.Out));
        }

        // The fade peaks at the cursor manager's current alpha (0.15 or 0.5 from Update), so
        // markers are dimmed like the cursors.
        var normalizedAlpha = spriteManager.Alpha;

        list.Add(new Transformation(TransformationType.Fade, 0, normalizedAlpha, AudioEngine.Time, AudioEngine.Time + HitObjectManager.HitFadeIn));
        list.Add(new Transformation(TransformationType.Fade, normalizedAlpha, 0,
            AudioEngine.Time + HitObjectManager.PostEmpt, AudioEngine.Time + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut));

        missMarker.Transformations.AddRange(list);
        // The same list is shared, so the name text moves, scales and fades together with the
        // marker.
        nameText.Transformations.AddRange(list);

        Player.Instance.hitObjectManager.spriteManager.Add(missMarker);
        Player.Instance.hitObjectManager.spriteManager.Add(nameText);
    }

    public static void UpdateCursorPosition()
    {
        GameBase.Instance.AssertUpdateThread();

        // Sends at most once per frame flagged SixtyFramesPerSecondFrame, and only while the
        // pointer is in the window and the game is active.
        if (!GameBase.SixtyFramesPerSecondFrame || !MouseManager.MouseInWindow || !GameBase.IsActive)
            return;

        var position = IsGameplay ? getPlayfieldPos() : getMenuPos();

        // Type is set before the comparison, so it is part of the equality check against
        // lastPosition.
        position.Type = SharedPositionType.Move;

        if (position.Equals(lastPosition))
            return;

        ZallevanMultiplayerClient.SendSharedPosition(position);
        lastPosition = position;
    }

    private static ClientSharedPosition getMenuPos()
    {
        // Dividing by Ratio before dividing by the scaled size gives a fraction from 0 to 1; for
        // example, x at half the width becomes about 16383.
        var pos = MouseManager.MousePosition / GameBase.WindowManager.Ratio;

        return new ClientSharedPosition
        {
            X = (short)(short.MaxValue * (pos.X / GameBase.WindowManager.WidthScaled)),
            Y = (short)(short.MaxValue * (pos.Y / GameBase.WindowManager.HeightScaled))
        };
    }

    private static ClientSharedPosition getPlayfieldPos()
    {
        // The casts to short drop the fractional part of the playfield coordinates.
        var field = GameBase.DisplayToGamefield(MouseManager.MousePosition);

        return new ClientSharedPosition
        {
            X = (short)field.X,
            Y = (short)field.Y
        };
    }

    /// <summary>
    /// Each map is checked on its own, so a user found in only one of them is still removed from
    /// it.
    /// </summary>
    public static void RemoveUser(int userId)
    {
        if (cursors.TryGetValue(userId, out var cursor))
        {
            spriteManager.Remove(cursor);
            cursors.Remove(userId);
            cursor.Dispose();
        }

        if (cursorMiddles.TryGetValue(userId, out var cursorMiddle))
        {
            spriteManager.Remove(cursorMiddle);
            cursorMiddles.Remove(userId);
            cursorMiddle.Dispose();
        }
    }

    public static void Reset()
    {
        // Clears the manager and both maps, so the next move packet from any user builds fresh
        // sprites.
        spriteManager.Clear();
        cursors.Clear();
        cursorMiddles.Clear();
    }

    public static void Update()
    {
        GameBase.Instance.AssertUpdateThread();

        // Cursors are dimmed to 0.15 during a match, except in TagCoop, where they stay at 0.5.
        if (GameModes.Online.Lobby.Status == GameModes.Online.LobbyStatus.Play && PlayerVs.Match.matchTeamType != MatchTeamTypes.TagCoop)
            spriteManager.Alpha = 0.15f;
        else
            spriteManager.Alpha = 0.5f;
    }

    public static void Draw()
    {
        GameBase.Instance.AssertDrawThread();

        // In other modes the cursors keep being updated but are not drawn.
        switch (GameBase.Mode)
        {
            case OsuModes.Play:
            case OsuModes.MatchSetup:
                spriteManager.Draw();
                break;
        }
    }
}
