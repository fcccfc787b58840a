/*
 * Keeps one MultiCursor per remote user in a dictionary and draws all their sprites through one
 * shared SpriteManager, which Initialize must create before any user is added, removed or reset.
 * Incoming cursor positions are mapped to screen space: gameplay positions are treated as
 * gamefield coordinates, and menu positions as window fractions scaled to 0..32767. The local
 * cursor is encoded the same way and sent only when it changes. Skin assets and metadata received
 * over the network update a shared cache and, for known users, refresh their cursor textures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Configuration;
using osu.Graphics.Sprites;
using osu.GameplayElements;
using osu.Input;
using osu.Online;
using osu.Graphics.Skinning;
using osu.Helpers;
using osu_common.Helpers;
using GeckoNet;
using GeckoNet.Common;
using GeckoNet.Common.Packets.Cursor;
using GeckoNet.Common.Packets.Transfer;
using GeckoNet.Common.Data.Cursor;
using GeckoNet.Common.Transfer;
using osu.GameModes.Play;

namespace osu.GameModes.Online.GeckoNet
{
    /// <summary>
    /// A static class that manages the cursors of other players in multiplayer games.
    /// </summary>
    public static class MultiCursorsManager
    {
        /// <summary>
        /// Keyed by user id; entries are created lazily by GetOrCreateCursor and removed by
        /// RemoveUser or Reset.
        /// </summary>
        private static readonly Dictionary<int, MultiCursor> _cursors = new Dictionary<int, MultiCursor>();

        public static readonly CursorCache Cache = new CursorCache();

        private static SpriteManager spriteManager;

        /// <summary>
        /// The last position sent, so UpdateCursorPosition can skip duplicates; null until the
        /// first send.
        /// </summary>
        private static ClientSharedPosition _lastPosition;

        private static bool IsGameplay => GameBase.Mode == OsuModes.Play;

        public static void Initialize()
        {
            spriteManager = new SpriteManager(true);
            // Remote cursors are display-only, so this manager's sprites do not take mouse clicks.
            spriteManager.HandleMouseClicks = false;
        }

        private static MultiCursor GetOrCreateCursor(int userId)
        {
            // A missing key or a stored null both lead to a fresh cursor, whose sprites are
            // registered with the shared manager.
            if (!_cursors.TryGetValue(userId, out MultiCursor cursor) || cursor == null)
            {
                cursor = new MultiCursor(userId);
                _cursors[userId] = cursor;

                spriteManager.Add(cursor.SpriteCollection);
            }

            return cursor;
        }

        public static void AddUser(int userId)
        {
            GetOrCreateCursor(userId);
        }

        public static void UpdateCursor(ServerSharedPosition position)
        {
            // Shared-position packets carry several kinds; only cursor packets move a cursor, and
            // misses go to AddMiss.
            if (position.Type != SharedPositionType.Cursor)
                return;

            var cursor = GetOrCreateCursor(position.UserId);

            float x;
            float y;

            // The mode at decode time picks the mapping, so it has to match the encoding chosen in
            // UpdateCursorPosition on the sender's side.
            if (IsGameplay)
            {
                x = GameBase.GamefieldToDisplayX(position.X);
                y = GameBase.GamefieldToDisplayY(position.Y);
            }
            else
            {
                // Inverts GetMenuPos: for example, X = 16383 on a window scaled to 1024 wide with
                // ratio 1 gives about 512.
                x = position.X / 32767.0f * GameBase.WindowWidthScaled * GameBase.WindowRatio;
                y = position.Y / 32767.0f * GameBase.WindowHeightScaled * GameBase.WindowRatio;
            }

            cursor.Position = new Vector2(x, y);
        }

        public static void AddMiss(ServerSharedPosition position)
        {
            if (position.Type != SharedPositionType.Miss)
                return;

            // A miss marker needs the local player's hit object manager for the hit0 textures and
            // the sprite layer, so nothing is shown outside active play.
            if (!Player.Playing || Player.Instance.hitObjectManager == null)
                return;

            var textures = Player.Instance.hitObjectManager.textureForHitType("hit0");
            // X and Y are used directly as gamefield coordinates, because the sprite is placed in
            // the Gamefield field.
            Vector2 pos = new Vector2((float)position.X, (float)position.Y);

            pAnimation missSprite = new pAnimation(textures, FieldTypes.Gamefield, OriginTypes.Centre, ClockTypes.Audio, pos, 0.95f, false, Color.White);

            Vector2 offset = new Vector2(0f, 20.0f);
            // Falls back to "Unknown" when the user lookup returns null.
            string username = BanchoClient.GetUserById(position.UserId, true) != null ? BanchoClient.GetUserById(position.UserId, true).Name : "Unknown";
            pText usernameText = new pText(username, 12.0f, pos + offset, 0.96f, true, Color.White);

            usernameText.Field = FieldTypes.Gamefield;
            usernameText.OriginType = OriginTypes.Centre;
            usernameText.Clock = ClockTypes.Audio;

            // The same animation is applied to the miss sprite and the name label: a scale from 2
            // to 1 over HitFadeIn, a small random tilt that doubles by the end of the fade-out,
            // and a fade in and out.
            List<Transformation> trans = new List<Transformation>();
            trans.Add(new Transformation(
                TransformationType.Scale, 
                2.0f, 
                1.0f, 
                (int)AudioEngine.Time, 
                (int)AudioEngine.Time + HitObjectManager.HitFadeIn));

            float missRotation = RNG.NextSingle(-0.15f, 0.15f);

            trans.Add(new Transformation(
                TransformationType.Rotation, 
                0.0f, 
                missRotation, 
                (int)AudioEngine.Time, 
                (int)AudioEngine.Time + HitObjectManager.HitFadeIn));
            trans.Add(new Transformation(
                TransformationType.Rotation, 
                missRotation, 
                missRotation * 2.0f,
                (int)AudioEngine.Time + HitObjectManager.HitFadeIn,  
                (int)AudioEngine.Time + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut, 
                EasingTypes.In));

            // The fade peaks at the remote-cursor alpha set in Update, so miss markers match the
            // opacity of the cursors.
            float alpha = spriteManager.Alpha;

            trans.Add(new Transformation(
                TransformationType.Fade, 
                0.0f, 
                alpha, 
                (int)AudioEngine.Time, 
                (int)AudioEngine.Time + HitObjectManager.HitFadeIn));
            trans.Add(new Transformation(
                TransformationType.Fade, 
                alpha, 
                0.0f, 
                (int)AudioEngine.Time + HitObjectManager.PostEmpt, 
                (int)AudioEngine.Time + HitObjectManager.PostEmpt + HitObjectManager.HitFadeOut));

            missSprite.Transformations.AddRange(trans);
            usernameText.Transformations.AddRange(trans);

            // These go into the gameplay sprite manager rather than this class's, so Reset and
            // RemoveUser do not remove them and the transformations alone end their visibility.
            Player.Instance.hitObjectManager.spriteManager.Add(missSprite);
            Player.Instance.hitObjectManager.spriteManager.Add(usernameText);
        }

        public static void UpdateCursorPosition()
        {
            // Sends only on sixty-per-second frames, while the mouse is inside an active window.
            if (!GameBase.SixtyFramesPerSecondFrame || !MouseManager.MouseInWindow || !Microsoft.Xna.Framework.Game.IsActive)
                return;

            ClientSharedPosition position = IsGameplay ? GetPlayfieldPos() : GetMenuPos();

            // Unchanged positions are not resent; the first call always sends because
            // _lastPosition is null.
            if (_lastPosition != null && position.Equals(_lastPosition))
                return;

            GameBase.Instance.GeckoNet?.Send(position);

            // Recorded even when GeckoNet is null, so the same position is not retried until it
            // changes.
            _lastPosition = position;
        }

        private static ClientSharedPosition GetMenuPos()
        {
            Vector2 cursorPos = MouseManager.MousePosition / GameBase.WindowRatio;
            ClientSharedPosition position = new ClientSharedPosition();

            position.Type = SharedPositionType.Cursor;
            // Normalises to a fraction of the scaled window and scales it into 0..32767 so it fits
            // the short field; half the width gives 16383 after truncation.
            position.X = (short)(32767.0f * (cursorPos.X / (float)GameBase.WindowWidthScaled));
            position.Y = (short)(32767.0f * (cursorPos.Y / (float)GameBase.WindowHeightScaled));

            return position;
        }

        private static ClientSharedPosition GetPlayfieldPos()
        {
            Vector2 cursorPos = GameBase.DisplayToGamefield(MouseManager.MousePosition);
            ClientSharedPosition position = new ClientSharedPosition();

            position.Type = SharedPositionType.Cursor;
            // Gamefield coordinates are truncated to whole units; values beyond the short range
            // would wrap.
            position.X = (short)(cursorPos.X);
            position.Y = (short)(cursorPos.Y);

            return position;
        }

        public static void RemoveUser(int userId)
        {
            if (_cursors.TryGetValue(userId, out var cursor) && cursor != null)
            {
                // Sprites leave the shared manager before the cursor is disposed, so nothing
                // disposed is still drawn.
                spriteManager.RemoveRange(cursor.SpriteCollection);
                _cursors.Remove(userId);

                cursor.Dispose();
            }
        }

        public static void Reset()
        {
            // Clears every sprite in the shared manager at once, then disposes each cursor and
            // empties the dictionary.
            spriteManager.Clear(true);

            foreach (var cursor in _cursors.Values)
                cursor.Dispose();

            _cursors.Clear();
        }

        public static void Update()
        {
            // Tag team modes use their own configured cursor alpha; when there is no match, the
            // null-conditional comparisons are false and the normal alpha applies.
            if ((MatchSetup.Match?.matchTeamType == osu_common.MatchTeamTypes.TagCoop || MatchSetup.Match?.matchTeamType == osu_common.MatchTeamTypes.TagTeamVs))
                spriteManager.Alpha = ConfigManager.sGeckoNetTAGCursorAlpha;
            else
                spriteManager.Alpha = ConfigManager.sGeckoNetNormalCursorAlpha;
        }

        public static void Draw()
        {
            // Remote cursors are drawn only in Play and MatchSetup, and only when the setting is
            // enabled; other modes draw nothing.
            switch (GameBase.Mode)
            {
                case OsuModes.Play:
                case OsuModes.MatchSetup:
                    if (!ConfigManager.sGeckoNetCursorsEnabled)
                        return;

                    spriteManager.Draw();

                    break;
            }
        }

        public static void HandleCursorAsset(GeckoNetTransfer transfer)
        {
            if (transfer == null || transfer.Metadata == null) 
                return;

            var userId = transfer.Metadata.SourceUserId;

            // The source user id is nullable, and an asset without a sender cannot be cached under
            // any user.
            if (userId == null) 
                return;

            var data = transfer.ToArray();

            if (data == null || data.Length == 0) 
                return;

            var filename = transfer.Metadata.Filename;

            // An empty filename is stored as "cursor".
            if (string.IsNullOrEmpty(filename))
                filename = "cursor";

            // The asset is cached even when no cursor exists yet for this user.
            Cache.AddOrUpdate(userId.Value, filename, data);

            // An existing cursor reloads its textures from the updated cache.
            if (_cursors.TryGetValue(userId.Value, out var multiCursor) && multiCursor != null)
                multiCursor.UpdateTexturesAndSettings();
        }

        public static void HandleCursorMetadata(int userId, CursorMetadata metadata)
        {
            // Metadata for unknown users is dropped, not stored, because only existing cursors
            // hold it.
            if (!_cursors.TryGetValue(userId, out var multiCursor) || multiCursor == null)
                return;

            multiCursor.Metadata = metadata;
            multiCursor.UpdateTexturesAndSettings();
        }

        public static void UploadCursor()
        {
            if (!ConfigManager.sGeckoNetUploadOwnCursor)
                return;

            // Metadata goes out before the three image assets.
            GameBase.Instance.GeckoNet?.Send(new ClientCursorMetadata(CursorMetadataHelper.FromGame()));

            UploadSkinAsset("cursor");
            UploadSkinAsset("cursormiddle");
            UploadSkinAsset("cursortrail");
        }

        private static void UploadSkinAsset(string assetName)
        {
            var skin = SkinManager.CurrentCursor;

            if(skin == null)
                return;

            // The default skin is skipped, and so is any asset missing from the skin folder.
            if (skin.RawName == "Default")
                return;

            string filepath = GeneralHelper.Combine(GameBase.SkinDirectory, skin.RawName, assetName + ".png");

            if (!File.Exists(filepath))
                return;

            byte[] data = File.ReadAllBytes(filepath);

            // Each asset is uploaded with its asset name passed as the transfer's name.
            if (GameBase.Instance.GeckoNet != null)
                GameBase.Instance.GeckoNet.TransferManager.RequestTransfer(data, TransferType.GeckoCore, TransferDirection.Upload, assetName, null);
        }
    }
}
