/*
 * Shows other players' cursors in multiplayer and sends the local cursor to them over the GeckoNet
 * connection. Each remote user gets one MultiCursor, kept in a dictionary by user id and drawn by
 * one shared SpriteManager, which Initialize must create before any cursor is added or drawn.
 * Positions travel as shorts: playfield coordinates during gameplay, and elsewhere window
 * positions scaled to a 0 to 32767 range, with incoming positions converted back the same way. The
 * local cursor's metadata and skin images are uploaded through the transfer manager, and received
 * images go into Cache before the matching cursor reloads its textures.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.IO;
using GeckoEngine;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Helpers;
using GeckoNet.Common;
using GeckoNet.Common.Data.Cursor;
using GeckoNet.Common.Packets.Cursor;
using GeckoNet.Common.Packets.Transfer;
using GeckoNet.Common.Transfer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Input;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Online;
using osu.GameModes.Play;
using osu.GameplayElements;
using osu.GameplayElements.Scoring;
using osu.Input.Handlers;
using osu_common;

namespace osu.Online.GeckoNet;

public static class MultiCursorsManager
{
    private static SpriteManager? _spriteManager = null;

    /// <summary>
    /// One cursor per user id; GetOrCreateCursor, RemoveUser and Reset keep these entries in step
    /// with the sprite manager's contents.
    /// </summary>
    private static readonly Dictionary<int, MultiCursor> _cursors = new();

    public static readonly CursorCache Cache = new();

    /// <summary>
    /// Last position sent, used so an unmoved cursor is not sent again.
    /// </summary>
    private static ClientSharedPosition? _lastPosition = null;

    private static bool IsGameplay => GameBase.Mode == OsuModes.Play;

    public static void Initialize()
    {
        _spriteManager = new SpriteManager(forceImmediateLoad: true)
        {
            HandleMouseClicks = false
        };
    }

    public static MultiCursor GetOrCreateCursor(int userId)
    {
        // A packet for an unknown user creates its cursor, so positions can arrive before AddUser.
        if (!_cursors.TryGetValue(userId, out var cursor))
        {
            cursor = new MultiCursor(userId);
            _cursors[userId] = cursor;
            _spriteManager.Add(cursor.SpriteCollection);
        }

        return cursor;
    }

    public static void AddUser(int userId) => GetOrCreateCursor(userId);

    public static void UpdateCursor(ServerSharedPosition position)
    {
        var cursor = GetOrCreateCursor(position.UserId);

        float x, y;
        // Gameplay positions are playfield coordinates; elsewhere they are fractions of 32767 of
        // the scaled window, so X 16383 with scaled width 640 and ratio 1.5 gives about 320 × 1.5
        // = 480 display pixels.
        if (IsGameplay)
        {
            x = GameBase.GamefieldToDisplayX(position.X);
            y = GameBase.GamefieldToDisplayY(position.Y);
        }
        else
        {
            x = ((position.X / 32767f) * GameBase.WindowWidthScaled) *
                GameBase.WindowRatio;
            y = ((position.Y / 32767f) * GameBase.WindowHeightScaled) *
                GameBase.WindowRatio;
        }
        cursor.Position = new Vector2(x, y);
    }

    public static void AddMiss(ServerSharedPosition position)
    {
        if (Player.Instance?.hitObjectManager == null)
            return;

        var tex = Player.Instance.hitObjectManager.TextureForHitType("hit0");
        // The received position is used directly in 512x384 gamefield space, matching how
        // GetPlayfieldPos sends it.
        var origin = new Vector2((float)position.X, (float)position.Y);
        var hitvisual = new pSprite(tex, FieldTypes.Gamefield512x384, OriginTypes.Centre,
            ClockTypes.Audio, origin, 0.95f, false, Color.White);

        const float gap = 20f;
        var playernamepos = origin + new Vector2(0, gap);
        // The name sits 20 units below the miss marker and reads "Unknown" when the user can't be
        // found.
        var playername = new pText(BanchoClient.GetUserById(position.UserId)?.Name ?? "Unknown", 12, playernamepos, 0.96f, true, Color.White)
        {
            Field = FieldTypes.Gamefield512x384,
            OriginType = OriginTypes.Centre,
            Clock = ClockTypes.Audio
        };
        // Random tilt between -0.15 and 0.15, applied to both sprites.
        var rotationToApply = RNG.NextSingle(-.15f, .15f);
        var initialAlpha = _spriteManager.Alpha;
        // Both sprites share this timeline: they scale from 2 to 1 and fade in to the cursor
        // layer's current alpha over HitFadeIn, keep turning up to twice the tilt, then fade out
        // over HitFadeOut starting PostEmpt after the miss.
        List<Transformation> transform =
        [
            new Transformation(TransformationType.Scale, 2, 1, AudioEngine.Time,
                AudioEngine.Time + HitObjectManager.HitFadeIn),
            new Transformation(TransformationType.Rotation, 0, rotationToApply, AudioEngine.Time,
                AudioEngine.Time + HitObjectManager.HitFadeIn),
            new Transformation(TransformationType.Rotation, rotationToApply, rotationToApply * 2,
                AudioEngine.Time + HitObjectManager.HitFadeIn, AudioEngine.Time + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut, EasingTypes.In),
            new Transformation(TransformationType.Fade, 0, initialAlpha, AudioEngine.Time,
                AudioEngine.Time + HitObjectManager.HitFadeIn),
            new Transformation(TransformationType.Fade, initialAlpha, 0,
                AudioEngine.Time + HitObjectManager.PostEmpt,
                AudioEngine.Time + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut),
        ];

        // Apply rotation and fade transformations
        hitvisual.Transformations.AddRange(transform);
        playername.Transformations.AddRange(transform);

        Player.Instance.hitObjectManager.spriteManager.Add(hitvisual);
        Player.Instance.hitObjectManager.spriteManager.Add(playername);
    }

    public static void UpdateCursorPosition()
    {
        // Sends only on 60 fps frames, and only while the window is active and the mouse is inside
        // it.
        if (!GameBase.SixtyFramesPerSecondFrame || !MouseManager.MouseInWindow ||
            !GameBase.IsActive)
            return;

        var pos = IsGameplay ? GetPlayfieldPos() : GetMenuPos();
        // An unchanged position is not resent.
        if (pos.Equals(_lastPosition))
            return;

        // Update locally and send to server
        GameBase.Instance.GeckoNet?.Send(pos);
        _lastPosition = pos;
    }

    private static ClientSharedPosition GetMenuPos()
    {
        // Dividing by WindowRatio first takes the fraction against the scaled window size, the
        // inverse of UpdateCursor's menu branch: mouse x 480 with ratio 1.5 and scaled width 640
        // gives 320 / 640 × 32767 ≈ 16383.
        var pos = MouseManager.MousePosition / GameBase.WindowRatio;

        return new ClientSharedPosition
        {
            Type = SharedPositionType.MouseButton0,
            X = (short)(32767f * (pos.X / GameBase.WindowWidthScaled)),
            Y = (short)(32767f * (pos.Y / GameBase.WindowHeightScaled))
        };
    }

    private static ClientSharedPosition GetPlayfieldPos()
    {
        var playfieldPos = GameBase.DisplayToGamefield(MouseManager.MousePosition);

        // Playfield coordinates lose any fraction when cast to short.
        return new ClientSharedPosition
        {
            Type = SharedPositionType.MouseButton0,
            X = (short)playfieldPos.X,
            Y = (short)playfieldPos.Y
        };
    }

    public static void RemoveUser(int userId)
    {
        // The sprites are taken out of the manager before the cursor is disposed, so the manager
        // no longer holds them.
        if (_cursors.TryGetValue(userId, out var cursor))
        {
            // Remove from sprite manager first
            _spriteManager.RemoveRange(cursor.SpriteCollection);
            _cursors.Remove(userId);

            // Dispose
            cursor.Dispose();
        }
    }

    public static void Reset()
    {
        GameBase.Instance.Logger.LogDebug(GeckoCategory.GeckoNet,
            "Clearing cursors!".AsSpan());
        // Clears the whole sprite manager, then disposes every cursor and empties the dictionary.
        _spriteManager.Clear();
        foreach (var cursor in _cursors.Values)
            cursor.Dispose();
        _cursors.Clear();
    }

    public static void Update()
    {
        // Tag co-op and tag team matches use their own alpha setting; every other case, including
        // no match, uses the normal one.
        if (MatchSetup.Match?.matchTeamType is
            MatchTeamTypes.TagCoop or
            MatchTeamTypes.TagTeamVs)
        {
            _spriteManager.Alpha = ConfigManager.gGeckoNetTAGCursorAlpha;
        }
        else
        {
            _spriteManager.Alpha = ConfigManager.gGeckoNetNormalCursorAlpha;
        }
    }

    public static void Draw()
    {
        switch (GameBase.Mode)
        {
            // Cursors are drawn only in gameplay and the match lobby, and only when enabled in
            // settings.
            case OsuModes.Play:
            case OsuModes.MatchSetup:
            {
                if (!ConfigManager.gGeckoNetCursorsEnabled)
                    return;
                _spriteManager.Draw();
                break;
            }
        }
    }

    public static void UploadCursor()
    {
        if (!ConfigManager.gGeckoNetUploadOwnCursor)
            return;

        // Metadata is sent first, then up to three skin images; each image is skipped when
        // SkinFilename finds no file.
        GameBase.Instance.GeckoNet?.Send(new ClientCursorMetadata(CursorMetadataHelper.FromGame()));

        UploadSkinAsset("cursor");
        UploadSkinAsset("cursormiddle");
        UploadSkinAsset("cursortrail");
    }

    private static void UploadSkinAsset(string filename)
    {
        var path = TextureManager.SkinFilename(filename);
        if (path == null)
            return;

        // The file is read and handed to the transfer manager later, through the scheduler.
        GameBase.Scheduler.Add(() =>
        {
            var fileData = File.ReadAllBytes(path);
            GameBase.Instance.GeckoNet?.TransferManager.RequestTransfer(fileData,
                type: TransferType.Cursor,
                direction: TransferDirection.Upload,
                filename: filename,
                targetUserId: null);
        });
    }

    public static void HandleCursorAsset(GeckoNetTransfer transfer)
    {
        // A transfer with no source user is stored under id 0.
        var userId = transfer.Metadata.SourceUserId.GetValueOrDefault();

        // A missing filename is cached as "cursor"; the user's cursor, if one exists, then reloads
        // to pick up the image.
        Cache.AddOrUpdate(userId, transfer.Metadata.Filename ?? "cursor", transfer.ToArray());
        _cursors.TryGetValue(userId, out var cursor);
        cursor?.UpdateTexturesAndSettings();
    }

    public static void HandleCursorMetadata(int userId, CursorMetadata metadata)
    {
        _cursors.TryGetValue(userId, out var cursor);

        // Metadata for a user without a cursor is dropped and not kept for later.
        if (cursor == null)
            return;

        cursor.Metadata = metadata;
    }

    public static void RefreshAllCursors()
    {
        foreach (var cursor in _cursors.Values)
        {
            // Each cursor re-reads its textures and settings.
            cursor.UpdateTexturesAndSettings();
        }
    }
}
