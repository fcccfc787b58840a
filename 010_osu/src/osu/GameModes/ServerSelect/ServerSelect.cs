/*
 * Builds an in-game overlay for managing the server list kept in AerisHelper.Servers: it shows
 * each server's status and lets the user connect to a server, remove one, or add one through a
 * form. One SpriteManager holds the frame (panel, header, exit bar). A scrollable area holds
 * sprites that reload rebuilds from scratch, based on serverMenu. Each row's status comes either
 * from InfoCache or from an asynchronous GET of the bancho address plus "/infos", whose callback
 * InsertOnlineServer caches the result and passes it to InsertServer to draw the rest of the row.
 * Adding or removing a server persists the list through SaveToCache, and InitFromCache restores
 * it, falling back to bundled servers when the read fails.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Newtonsoft.Json;
using osu.Audio;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Online;
using osu_common.Helpers;
using osu.Helpers;

#endregion

namespace osu.GameModes.ServerSelect
{
    class ServerSelect
    {
        /// <summary>
        /// Host substrings that are refused when a server is added and while the simple address box
        /// is edited. Matching uses case-sensitive string.Contains, so each spelling is a separate
        /// entry, and any address containing one anywhere is rejected.
        /// </summary>
        public static string[] DisabledServers = new string[]
        {
            "akatsuki.gg",
            "Akatsuki.gg",
            "AKATSUKI.GG",
            "akatsuki.pw",
            "Akastuki.pw",
            "AKATSUKI.PW",
            "ascension.wtf",
            "Ascension.wtf",
            "ASCENSION.WTF",
        };

        /// <summary>
        /// Dark full-width panel behind the overlay. It is made clickable by Show and unclickable
        /// by Hide.
        /// </summary>
        internal pSprite background;
        /// <summary>
        /// Bar along the bottom edge of the panel that works as the exit control. Hovering grows it
        /// from 2 to 30 units tall and fades in HideMsg, and clicking it hides the overlay.
        /// </summary>
        internal pSprite liner;
        internal pText Header;
        internal pText HideMsg;

        /// <summary>
        /// Scrollable region (700 by 400 at 65,50) holding either the server list or the add-server
        /// form. Every reload clears its sprites and rebuilds them.
        /// </summary>
        internal pScrollableArea content;

        /// <summary>
        /// Owns the frame sprites. Show and Hide shift every sprite in this list by 100 units, so
        /// anything added here moves with the overlay.
        /// </summary>
        internal SpriteManager spriteManager = new SpriteManager(true) { HandleMouseClicks = true };

        /// <summary>
        /// Per-connection result of the /infos request, including the "online" and "compatible"
        /// flags that InsertOnlineServer adds. A hit lets loadServerList fill the row at once
        /// without sending a new request.
        /// </summary>
        internal Dictionary<Connection, Dictionary<string, object>> InfoCache = new Dictionary<Connection, Dictionary<string, object>>();

        /// <summary>
        /// Chooses what reload builds: 1 builds the add-server form; 0 and any other value build
        /// the server list.
        /// </summary>
        public int serverMenu { get; set; }

        /// <summary>
        /// Creates the frame sprites and the content area, then hides the overlay instantly. This
        /// works because active starts true, so Hide(0) runs and shifts every frame sprite up by
        /// 100 units, the offset that Show later reverses.
        /// </summary>
        private void Initialize()
        {
            
            background = new pSprite(GameBase.WhitePixel, FieldTypes.StandardSnapTopCentre, OriginTypes.TopCentre, ClockTypes.Game, Vector2.Zero, 0.4f, true, new Color(0, 0, 0, 240));
            background.VectorScale = new Vector2(1200, 800);
            background.IsClickable = true;
            background.HoverPriority = 0;

            spriteManager.Add(background);

            // With a bottom-centre origin placed at y 480, the bar's height grows upward from the
            // panel's bottom line when LinerHover scales it.
            liner = new pSprite(GameBase.WhitePixel, FieldTypes.StandardSnapTopCentre, OriginTypes.BottomCentre, ClockTypes.Game, Vector2.Zero, 0.41f, true, new Color(255, 204, 34));
            liner.VectorScale = new Vector2(1200, 2);
            liner.CurrentPosition = new Vector2(0, 480);
            spriteManager.Add(liner);

            liner.IsClickable = true;
            Header = new pText("Server Manager", 30, Vector2.Zero, 0.42f, true, Color.White);
            Header.OriginType = OriginTypes.TopCentre;
            Header.Field = FieldTypes.StandardSnapTopCentre;
            spriteManager.Add(Header);

            // The Exit label starts fully transparent; only LinerHover fades it in.
            HideMsg = new pText("Exit", 22, new Vector2(0, -3), 0.42f, true, Color.Black);
            HideMsg.TextBold = true;
            HideMsg.OriginType = OriginTypes.BottomCentre;
            HideMsg.Field = FieldTypes.StandardSnapBottomCentre;
            HideMsg.CurrentAlpha = 0;
            spriteManager.Add(HideMsg);

            liner.OnHover += delegate { LinerHover(); };
            // Clicking the bar flashes it white, plays the menu hit sample and slides the overlay
            // out over 300 ms.
            liner.OnClick += delegate
                                 {
                                     liner.FlashColour(Color.White, 200);
                                     AudioEngine.PlaySample(AudioEngine.s_MenuHit);
                                     Hide(300);
                                 };
            liner.OnHoverLost += delegate { LinerHoverLost(); };

            content = new pScrollableArea(new Rectangle(65, 50, 700, 400), Vector2.Zero, true);

            content.SpriteManager.HandleMouseClicks = true;

            Hide(0);

            // The first Show calls reload with this value, so it builds the server list.
            serverMenu = 0;
        }

        /// <summary>
        /// Returns at once when already hidden. Otherwise it slides every frame sprite up 100
        /// units, fades the panel, header and bar over duration ms, and turns off their clicks so
        /// the faded bar and panel stop reacting.
        /// </summary>
        internal void Hide(int duration = 300)
        {
            if (!active)
                return;

            active = false;

            // The move is relative, so the active guard above is what keeps repeated calls from
            // stacking extra offsets.
            spriteManager.SpriteList.ForEach(p => p.MoveToRelative(new Vector2(0, -100), duration, EasingTypes.Out));

            background.FadeOut(duration);
            Header.FadeOut(duration);
            liner.FadeOut(duration);

            liner.IsClickable = false;
            background.IsClickable = false;

            LinerHoverLost();
        }

        /// <summary>
        /// Mirror of Hide: it slides the frame back down 100 units, fades the panel only to 0.96
        /// alpha, and re-enables clicks. It then calls reload, so the content is rebuilt on every
        /// Show.
        /// </summary>
        internal void Show(int duration = 300)
        {
            if (active)
                return;

            active = true;

            spriteManager.SpriteList.ForEach(p => p.MoveToRelative(new Vector2(0, 100), duration, EasingTypes.Out));

            background.FadeTo(.96f, duration);
            Header.FadeIn(duration);
            liner.FadeIn(duration);

            liner.IsClickable = true;
            background.IsClickable = true;

            // One second later the bar is reset to its 2-unit height and the Exit label is faded
            // out.
            GameBase.Scheduler.AddDelayed(() => LinerHoverLost(), 1000);
            reload();
        }

        internal void LinerHover()
        {
            if (!active)
                return;

            // Any running scale transform is removed first, so a half-finished shrink doesn't
            // compete with this grow. The new one starts from the bar's current scale, e.g.
            // 1200×12 mid-shrink, and reaches 1200×30 after 300 ms.
            liner.Transformations.RemoveAll(t => t.Type == TransformationType.VectorScale);
            liner.Transformations.Add(new Transformation(TransformationType.VectorScale, liner.VectorScale, new Vector2(1200, 30), GameBase.Time, GameBase.Time + 300, EasingTypes.InOutCubic));

            HideMsg.FadeIn(200);
        }

        internal void LinerHoverLost()
        {
            if (!active)
                return;

            // Same replacement as in LinerHover, this time shrinking back to the resting 1200×2.
            liner.Transformations.RemoveAll(t => t.Type == TransformationType.VectorScale);
            liner.Transformations.Add(new Transformation(TransformationType.VectorScale, liner.VectorScale, new Vector2(1200, 2), GameBase.Time, GameBase.Time + 300, EasingTypes.InOutCubic));

            HideMsg.FadeOut(200);
        }

        internal ServerSelect()
        {
            Initialize();
        }

        /// <summary>
        /// Writes the cached server list string, LastServerUpdate and the current server index, in
        /// that order, to "osu!servers.db". InitFromCache reads the same three values in the same
        /// order, so the two methods must change together. A failed write only shows a
        /// notification.
        /// </summary>
        internal void SaveToCache()
        {

            if (!DatabaseHelper.Write("osu!servers.db", delegate (SerializationWriter sw)
            {
                sw.Write(AerisHelper.ActiveToCache());
                sw.Write(AerisHelper.LastServerUpdate);
                sw.Write(AerisHelper.Current);
            }))
            {
                NotificationManager.ShowMessage("Couldn't save the server DB");
            }
        }

        /// <summary>
        /// Restores the list, the update stamp and the current index from the file. If the read
        /// reports failure, it loads the bundled servers, writes them back at once, then stamps
        /// LastServerUpdate with the current UTC file time (100-nanosecond ticks since 1601) and
        /// tells the user.
        /// </summary>
        internal void InitFromCache()
        {
            if (!DatabaseHelper.Read("osu!servers.db", delegate (SerializationReader sr)
            {
                AerisHelper.CacheToActive(sr.ReadString());
                AerisHelper.LastServerUpdate = sr.ReadInt64();
                AerisHelper.Current = sr.ReadInt32();
            }))
            {
                // Receives LastServerUpdate as it stands before the stamp set two lines below; the
                // file written by SaveToCache also still holds that earlier value.
                AerisHelper.InitBundleServers(AerisHelper.LastServerUpdate);
                SaveToCache();
                AerisHelper.LastServerUpdate = DateTime.Now.ToFileTimeUtc();
                NotificationManager.ShowMessage("Couldn't read the server DB, reverting to default servers");
            }
        }

        internal void update()
        {
            // Only the scrollable content gets per-frame updates, and only while the overlay is
            // shown.
            if (active)
                content.Update();
        }

        /// <summary>
        /// Drops the current connection, finds con's position in AerisHelper.Servers, copies its
        /// credentials into the config, makes it current, and rebuilds the list so the "Connected"
        /// bar moves. With either credential empty the overlay just closes. Otherwise Connect is
        /// queued on the scheduler instead of running inside the click handler.
        /// </summary>
        internal void ChangeServer(Connection con)
        {
            BanchoClient.DisconnectImmediately();

            var id = 0;
            var i = 0;

            // Linear search by ==. If con is absent, id stays 0; with duplicates the last match
            // wins. Example: con at position three of five gives id 2.
            foreach (var connection in AerisHelper.Servers)
            {

                if (connection == con)
                    id = i;

                i++;
            }


            ConfigManager.sUsername = con.Username;
            ConfigManager.sPassword = con.Password;


            AerisHelper.SetServer(id);

            reload();

            if (con.Username == string.Empty || con.Password == string.Empty)
            {
                Hide();
                return;
            }

            GameBase.Scheduler.Add(delegate
            {
                BanchoClient.Connect();
            });
        }

        /// <summary>
        /// Rejects the entry when the bancho or frontend address contains the hard-coded host or
        /// any DisabledServers entry; the avatar and beatmap addresses are not checked. Otherwise
        /// it stores a new https connection with empty credentials and saves the list. Because the
        /// credentials are empty, choosing this server later in ChangeServer closes the overlay
        /// without connecting.
        /// </summary>
        private void addConnection(string serverName, string bancho, string frontend, string avatar, string beatmap)
        {
            if (bancho.Contains("ppy.sh") || frontend.Contains("ppy.sh"))
            {
                NotificationManager.ShowMessageMassive("Sorry, you can't connect to bancho with this client", 5000, NotificationManager.NotificationType.Info);
                return;
            }

            foreach (var server in DisabledServers)
            {
                if (bancho.Contains(server) || frontend.Contains(server))
                {
                    NotificationManager.ShowMessageMassive("Sorry, you can't connect to this server with this client as you will be auto restricted.", 5000, NotificationManager.NotificationType.Info);
                    return;
                }
            }


            var newCon = new Connection
            {
                Protocol = "https://",
                Bancho = bancho,
                Frontend = frontend,
                ServerName = serverName,
                Avatar = avatar,
                Beatmap = beatmap,
                Username = string.Empty,
                Password = string.Empty
            };

            AerisHelper.Servers.Add(newCon);
            SaveToCache();

            // Staying on menu 1 and reloading rebuilds the add-server form from scratch, so its
            // boxes return to their initial values.
            serverMenu = 1;
            reload();
        }

        /// <summary>
        /// Keeps at least one server: with one entry (or none) it refuses. Otherwise it removes
        /// con, saves the list and rebuilds it.
        /// </summary>
        internal void RemoveServer(Connection con)
        {
            if (AerisHelper.Servers.Count <= 1)
            {
                NotificationManager.ShowMessageMassive("Can't remove your last server", 3000, NotificationManager.NotificationType.Info);
                return;
            }

            AerisHelper.Servers.Remove(con);
            SaveToCache();

            reload();
        }

        internal void reload()
        {
            // Every sprite in the content area is dropped first, so rows from an earlier build
            // never pile up under the new ones.
            content.ClearSprites();

            switch (serverMenu)
            {
                case 0:
                    {
                        loadServerList();
                        break;
                    }
                case 1:
                    {
                        loadCreationMenu();
                        break;
                    }
                default:
                    {
                        loadServerList();
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds the add-server form. In simple mode, one address box fills the bancho, avatar and
        /// frontend boxes by adding prefixes. Advanced Mode hides that box and shows the separate
        /// boxes instead. The hidden boxes still hold values, and those are what the Add button
        /// reads.
        /// </summary>
        private void loadCreationMenu()
        {

            pText topserver = new pText("Add a server", 30, new Vector2(10, 0), .41f, true, Color.White);
            topserver.TextBold = true;
            topserver.OriginType = OriginTypes.TopCentre;
            topserver.Field = FieldTypes.StandardSnapTopCentre;
            content.SpriteManager.Add(topserver);

            pText ServerNameText = new pText("Server Name", 20, new Vector2(10, 30), .41f, true, Color.White);
            ServerNameText.OriginType = OriginTypes.TopCentre;
            ServerNameText.Field = FieldTypes.StandardSnapTopCentre;
            content.SpriteManager.Add(ServerNameText);
            pTextBox ServerName = new pTextBox(string.Empty, 20, new Vector2(210, 50), 300, 1);
            content.SpriteManager.Add(ServerName.SpriteCollection);

            pCheckbox AdvancedMode = new pCheckbox("Advanced Mode", new Vector2(100, 10), .41f, false);
            content.SpriteManager.Add(AdvancedMode.SpriteCollection);


            pText ServerAdressText = new pText("Server Adress", 20, new Vector2(10, 100), .41f, true, Color.White);
            ServerAdressText.OriginType = OriginTypes.TopCentre;
            ServerAdressText.Field = FieldTypes.StandardSnapTopCentre;
            content.SpriteManager.Add(ServerAdressText);
            // The simple address box and the bancho box share one position; the checkbox keeps
            // only one of them visible at a time.
            pTextBox ServerAdressSimplified = new pTextBox(string.Empty, 20, new Vector2(210, 120), 300, 1);
            content.SpriteManager.Add(ServerAdressSimplified.SpriteCollection);

            pText ServerBanchoText = new pText("Server Bancho", 20, new Vector2(10, 100), .41f, true, Color.White);
            ServerBanchoText.OriginType = OriginTypes.TopCentre;
            ServerBanchoText.Field = FieldTypes.StandardSnapTopCentre;
            content.SpriteManager.Add(ServerBanchoText);
            pTextBox ServerBancho = new pTextBox(string.Empty, 20, new Vector2(210, 120), 300, 1);
            content.SpriteManager.Add(ServerBancho.SpriteCollection);
            ServerBanchoText.Hide();
            ServerBancho.SpriteCollection.ForEach(s => s.Hide());

            pText ServerAvatarText = new pText("Server Avatar", 20, new Vector2(10, 150), .41f, true, Color.White);
            ServerAvatarText.OriginType = OriginTypes.TopCentre;
            ServerAvatarText.Field = FieldTypes.StandardSnapTopCentre;
            content.SpriteManager.Add(ServerAvatarText);
            pTextBox ServerAvatar = new pTextBox(string.Empty, 20, new Vector2(210, 170), 300, 1);
            content.SpriteManager.Add(ServerAvatar.SpriteCollection);
            ServerAvatarText.Hide();
            ServerAvatar.SpriteCollection.ForEach(s => s.Hide());

            pText ServerFrontendText = new pText("Server Frontend", 20, new Vector2(10, 200), .41f, true, Color.White);
            ServerFrontendText.OriginType = OriginTypes.TopCentre;
            ServerFrontendText.Field = FieldTypes.StandardSnapTopCentre;
            content.SpriteManager.Add(ServerFrontendText);
            pTextBox ServerFrontend = new pTextBox(string.Empty, 20, new Vector2(210, 220), 300, 1);
            content.SpriteManager.Add(ServerFrontend.SpriteCollection);
            ServerFrontendText.Hide();
            ServerFrontend.SpriteCollection.ForEach(s => s.Hide());

            pText ServerBeatmapText = new pText("Server Beatmap Mirror", 20, new Vector2(10, 250), .41f, true, Color.White);
            ServerBeatmapText.OriginType = OriginTypes.TopCentre;
            ServerBeatmapText.Field = FieldTypes.StandardSnapTopCentre;
            content.SpriteManager.Add(ServerBeatmapText);
            // The beatmap mirror box starts with a default value, so it passes the empty check in
            // simple mode, where it stays hidden.
            pTextBox ServerBeatmap = new pTextBox("osu.direct", 20, new Vector2(210, 270), 300, 1);
            content.SpriteManager.Add(ServerBeatmap.SpriteCollection);
            ServerBeatmapText.Hide();
            ServerBeatmap.SpriteCollection.ForEach(s => s.Hide());


            // Runs on every change and derives the three addresses from the typed text. For
            // example, "example.com" gives frontend "osu.example.com", avatar "a.example.com" and
            // bancho "c.example.com". Text containing a blocked host clears the box and shows a
            // one-second notice.
            ServerAdressSimplified.OnChange += delegate (pTextBox a, bool b)
                                               {
                                                   var ServerAdress = ServerAdressSimplified.Text;

                                                   if (ServerAdress.Contains("ppy.sh"))
                                                   {
                                                       ServerAdressSimplified.Text = "";

                                                       NotificationManager.ShowMessageMassive("Sorry, you can't connect to bancho with this client", 1000, NotificationManager.NotificationType.Info);
                                                   }

                                                   foreach (var server in DisabledServers)
                                                   {
                                                       if (ServerAdress.Contains(server))
                                                       {
                                                           ServerAdressSimplified.Text = "";
                                                           NotificationManager.ShowMessageMassive("Sorry, you can't connect to this server with this client as you will be auto restricted.", 1000, NotificationManager.NotificationType.Info);
                                                       }
                                                   }
                                                   
                                                   ServerFrontend.Text = "osu." + ServerAdress;
                                                   ServerAvatar.Text = "a." + ServerAdress;
                                                   ServerBancho.Text = "c." + ServerAdress;
                                               };

            // Only toggles visibility. Text in hidden boxes is kept, so switching modes back and
            // forth loses nothing typed or derived.
            AdvancedMode.OnCheckChanged += delegate
                                   {
                                       if (AdvancedMode.Checked)
                                       {
                                           ServerAdressText.Hide();
                                           ServerAdressSimplified.SpriteCollection.ForEach(s => s.Hide());
                                           ServerBanchoText.Show();
                                           ServerBancho.SpriteCollection.ForEach(s => s.Show());
                                           ServerAvatarText.Show();
                                           ServerAvatar.SpriteCollection.ForEach(s => s.Show());
                                           ServerFrontendText.Show();
                                           ServerFrontend.SpriteCollection.ForEach(s => s.Show());
                                           ServerBeatmapText.Show();
                                           ServerBeatmap.SpriteCollection.ForEach(s => s.Show());

                                           return;
                                       }

                                       ServerAdressText.Show();
                                       ServerAdressSimplified.SpriteCollection.ForEach(s => s.Show());
                                       ServerBanchoText.Hide();
                                       ServerBancho.SpriteCollection.ForEach(s => s.Hide());
                                       ServerAvatarText.Hide();
                                       ServerAvatar.SpriteCollection.ForEach(s => s.Hide());
                                       ServerFrontendText.Hide();
                                       ServerFrontend.SpriteCollection.ForEach(s => s.Hide());
                                       ServerBeatmapText.Hide();
                                       ServerBeatmap.SpriteCollection.ForEach(s => s.Hide());
                                   };

            pButton cancel = new pButton("Cancel", new Vector2(70, 320), new Vector2(300, 20), .41f,
                                         Color.Orange, delegate
                                                       {
                                                           // Returning to menu 0 rebuilds the list, and the
                                                           // form and its contents are discarded.
                                                           serverMenu = 0;
                                                           reload();
                                                       });
            content.SpriteManager.Add(cancel.SpriteCollection);
            pButton add = new pButton("Add Server", new Vector2(370, 320), new Vector2(300, 20), .41f, Color.LimeGreen,
                                      delegate
                                      {
                                          // Reads only the derived or advanced boxes, never the
                                          // simple address box itself, and checks only for empty
                                          // strings. If any is empty, a notice is shown and
                                          // nothing is added.
                                          if (ServerName.Text == string.Empty ||
                                                ServerBancho.Text == string.Empty ||
                                                ServerFrontend.Text == string.Empty ||
                                                ServerAvatar.Text == string.Empty ||
                                                ServerBeatmap.Text == string.Empty)
                                          {
                                              NotificationManager.ShowMessageMassive("Some FieldTypes are empty, can't process", 3000, NotificationManager.NotificationType.Info);
                                              return;
                                          }

                                          // addConnection applies the blocked-host checks again to
                                          // the bancho and frontend values.
                                          addConnection(ServerName.Text, ServerBancho.Text, ServerFrontend.Text, ServerAvatar.Text, ServerBeatmap.Text);
                                      });
            content.SpriteManager.Add(add.SpriteCollection);
        }

        /// <summary>
        /// The three sprites of a row that exist before its status is known. They are passed to
        /// InsertServer so it can replace the "Loading..." text. The struct is copied into each
        /// callback, but the copies refer to the same sprites.
        /// </summary>
        public struct InitServerSpriteInstance
        {
            public pSprite ServerBG { get; set; }

            public pText ServerName { get; set; }

            public pText Motd { get; set; }
        }

        /// <summary>
        /// Lays out one row per server, 110 units apart. Each row starts with a background, a name
        /// and a "Loading..." message, then is filled from InfoCache or from an asynchronous /infos
        /// request with a 1000 ms timeout. An "Add new server" button follows the last row.
        /// </summary>
        private void loadServerList()
        {
            // Content height is 130 per server plus 30. Example: 3 servers give 420, with rows at
            // 0, 110 and 220 and the button at 330.
            content.SetContentDimensions(new Vector2(700, 130 * AerisHelper.Servers.Count + 30));

            var offset = 0f;

            foreach (var connection in AerisHelper.Servers)
            {
                var ServerBG = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                    new Vector2(50, offset), .41f, true, new Color(50, 50, 50, 230))
                                   { VectorScale = new Vector2(1000, 100) };
                content.SpriteManager.Add(ServerBG);

                pText ServerName = new pText(connection.ServerName, 20, new Vector2(120, offset), .42f, true, Color.White);
                ServerName.TextBounds = new Vector2(500, ServerName.TextBounds.Y);
                ServerName.TextBold = true;
                content.SpriteManager.Add(ServerName);

                var Motd = new pText("Loading...", 20, new Vector2(120, offset + 17), .42f, true, Color.Gray)
                {
                    TextBounds = new Vector2(450, 50)
                };
                content.SpriteManager.Add(Motd);

                // offset keeps changing while the loop runs, so each request callback captures
                // this per-row copy. Capturing offset itself would place every late reply at its
                // final value.
                var serverOffset = offset;

                var serverData = new InitServerSpriteInstance
                {
                    Motd = Motd,
                    ServerBG = ServerBG,
                    ServerName = ServerName,
                };

                if (InfoCache.TryGetValue(connection, out var infos))
                {
                    // Cached entries always carry the two flags stored by InsertOnlineServer, so
                    // these bool casts match what was written.
                    InsertServer(serverData, serverOffset, infos, (bool)infos["online"], (bool)infos["compatible"], connection);
                }
                else
                {
                    var request = new pWebRequest((connection.GetBancho + "/infos")) { Timeout = 1000 };
                    // The reply, or the exception on failure, goes to InsertOnlineServer together
                    // with this row's offset, sprites and connection.
                    request.Finished += (req, ex) => InsertOnlineServer(req, ex, serverOffset, serverData, connection);
                    request.Perform();
                }

                offset = offset + 110;
            }

            var addServer = new pButton("Add new server", new Vector2(50, offset), new Vector2(625, 30), .41f, Color.LimeGreen, delegate
            {
                serverMenu = 1;
                reload();
            });
            content.SpriteManager.Add(addServer.SpriteCollection);
        }

        /// <summary>
        /// Insert the server's information that were obtained by a web request.
        /// </summary>
        private void InsertServer(InitServerSpriteInstance serverInstance, float offset, Dictionary<string, object> infos, bool online, bool aerisCompatible, Connection connection)
        {
            // Chooses the icon, message, user count and version label from the two flags, then
            // adds the icon, status texts, optional user name and avatar, and the action bars at
            // this row's offset. Offline rows get the offline icon and red status text. Rows from
            // servers that are online but not compatible get generic values and an orange
            // "Standard osu! server" label.
            var icon = "";
            var motd = "";
            var serverVersion = "";
            var onlineUsers = "";
            var serverVersionColour = Color.White;

            if (online)
            {
                try
                {
                    // A compatible reply must supply icon, motd, onlineUsers and version; a
                    // missing key throws and lands in the catch below.
                    icon = aerisCompatible ? infos["icon"].ToString() : "https://icons.example/static/storage/default-icon.png";
                    motd = aerisCompatible ? infos["motd"].ToString() : $"Welcome to {connection.ServerName}";
                    onlineUsers = aerisCompatible ? $"{infos["onlineUsers"]} users online" : "Online";

                    if (aerisCompatible)
                    {
                        // Version mapping: -1 gives a red "Refuses Aeris client", 0 an orange
                        // standard label, and any other number a green label, e.g. 3 gives "Aeris
                        // Version 3". Convert.ToInt32 also accepts the Int64 values Json.NET
                        // produces for JSON integers.
                        var verInt = Convert.ToInt32(infos["version"]);
                        switch(verInt)
                        {
                            case -1:
                                serverVersion = "Refuses Aeris client";
                                serverVersionColour = Color.Red;
                                break;
                            case 0:
                                serverVersion = "Standard osu! server";
                                serverVersionColour = Color.Orange;
                                break;
                            default:
                                serverVersion = $"Aeris Version {verInt}";
                                serverVersionColour = Color.LimeGreen;
                                break;
                        }
                    }
                    else
                    {
                        serverVersion = "Standard osu! server";
                        serverVersionColour = Color.Orange;
                    }

                }
                catch (Exception)
                {
                    // Any failure while reading the reply falls back to generic online values and
                    // notifies the user. The version label keeps whatever was assigned before the
                    // failure.
                    icon = "https://icons.example/static/storage/default-icon.png";
                    motd = $"Welcome to {connection.ServerName}";
                    onlineUsers = "Online";
                    aerisCompatible = false;

                    NotificationManager.ShowMessage(connection.ServerName + " sent wrong informations");
                }
            }
            else
            {
                serverVersion = "";
                motd = $"{connection.ServerName} is currently offline";
                onlineUsers = "offline";
                icon = "https://icons.example/static/storage/offline-icon.png";
            }
            // A row counts as logged in when a password is stored; only then are the user name and
            // avatar drawn.
            var username = !(connection.Password == string.Empty);

            serverInstance.Motd.Text = motd;
            // The message that replaces "Loading..." is red for offline servers and white
            // otherwise.
            serverInstance.Motd.StartColour = online ? Color.White : Color.Red;

            pSpriteDynamic ServerAvatar = new pSpriteDynamic(icon, null, 200, new Vector2(50, offset), .42f);
            ServerAvatar.OnTextureLoaded += delegate
            {
                // Scales the icon's longer side to 100 units once the texture is known. For
                // example, a 256×128 icon gets scale 100/256 ≈ 0.39.
                float resolution = 100;
                ServerAvatar.CurrentScale = resolution / Math.Max(ServerAvatar.DrawWidth, ServerAvatar.DrawHeight);
            };
            content.SpriteManager.Add(ServerAvatar);

            var ServerOnlineText = new pText(onlineUsers, 20, new Vector2(675, offset), .42f, true, online ? Color.LimeGreen : Color.Red);
            ServerOnlineText.OriginType = OriginTypes.TopRight;
            content.SpriteManager.Add(ServerOnlineText);

            pText ServerVersion = new pText(serverVersion, 15, new Vector2(675, offset + 17), .42f, true, serverVersionColour);
            ServerVersion.OriginType = OriginTypes.TopRight;
            content.SpriteManager.Add(ServerVersion);

            if (username)
            {
                pText ServerUserName = new pText(connection.Username, 17, new Vector2(650, offset + 37.5f), .42f, true, Color.White);
                ServerUserName.OriginType = OriginTypes.TopRight;
                content.SpriteManager.Add(ServerUserName);

                // The avatar address is GetAvatar and userID joined with "/". Once loaded, its
                // longer side is scaled to 35 units.
                pSpriteDynamic userAvatar = new pSpriteDynamic(string.Format("{0}/{1}", connection.GetAvatar, connection.userID), null, 200, new Vector2(650, offset + 37), .42f);
                userAvatar.OnTextureLoaded += delegate
                {
                    float resolution = 35;
                    userAvatar.CurrentScale = resolution / Math.Max(userAvatar.DrawWidth, userAvatar.DrawHeight);
                };
                content.SpriteManager.Add(userAvatar);
            }

            // The current server gets a non-clickable "Connected" bar. Other online servers get a
            // clickable "Connect" bar that calls ChangeServer. Offline servers get neither.
            if (connection == AerisHelper.CurrentServer)
            {
                var con = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                    new Vector2(50, offset + 62.5f), .41f, true, new Color(68, 179, 99, 200))
                                           {VectorScale = new Vector2(500, 30)};
                content.SpriteManager.Add(con);

                var ServerConnectText = new pText("Connected", 15, new Vector2(200, offset + 62.5f), .43f, true, new Color(33, 66, 42));
                ServerConnectText.TextBold = true;
                ServerConnectText.TextShadow = false;
                ServerConnectText.OriginType = OriginTypes.TopCentre;
                content.SpriteManager.Add(ServerConnectText);
            }
            else if (online)
            {
                var con = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                    new Vector2(50, offset + 62.5f), .41f, true, new Color(48, 230, 99, 230))
                                           { VectorScale = new Vector2(500, 30) };
                content.SpriteManager.Add(con);

                var ServerConnectText = new pText("Connect", 15, new Vector2(200, offset + 62.5f), .43f, true, Color.White);
                ServerConnectText.TextBold = true;
                ServerConnectText.TextShadow = false;
                ServerConnectText.OriginType = OriginTypes.TopCentre;
                content.SpriteManager.Add(ServerConnectText);

                con.IsClickable = true;
                // On hover the bar blends from its base green to a lighter green over 100 ms.
                con.HoverEffect = new Transformation(new Color(48, 230, 99), new Color(128, 255, 163), GameBase.Time, GameBase.Time + 100);
                con.OnClick += delegate
                {
                    ChangeServer(connection);
                    AudioEngine.PlaySample(AudioEngine.s_MenuHit);
                };
            }

            // The Remove bar is added to every row, whether the server is online or not.
            // RemoveServer still refuses when it is the last server.
            var remove = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                new Vector2(362.5f, offset + 62.5f), .41f, true, new Color(179, 68, 68, 200))
                                   { VectorScale = new Vector2(500, 30) };
            content.SpriteManager.Add(remove);
            remove.IsClickable = true;
            remove.HoverEffect = new Transformation(new Color(179, 68, 68), new Color(255, 128, 128), GameBase.Time, GameBase.Time + 100);
            remove.OnClick += delegate
            {
                RemoveServer(connection);
                AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            };

            var RemoveText = new pText("Remove Server", 15, new Vector2(515, offset + 62.5f), .43f, true, Color.White);
            RemoveText.TextBold = true;
            RemoveText.TextShadow = false;
            RemoveText.OriginType = OriginTypes.TopCentre;
            content.SpriteManager.Add(RemoveText);
        }

        /// <summary>
        /// Fetching async data from servers.
        /// </summary>
        private void InsertOnlineServer(pWebRequest request, Exception exception, float offset, InitServerSpriteInstance serverInstance, Connection connection)
        {
            // Callback for each /infos request. It turns the outcome into online and compatible
            // flags, stores them with the reply in InfoCache, and draws the row. An HTTP error
            // status means online but not compatible; a socket error, timeout or other failure
            // means offline; a JSON object means online and compatible; any other body means
            // online but not compatible.
            var online = false;
            var aerisCompatible = false;
            var infos = new Dictionary<string, object>();

            if (exception != null)
            {
                switch (exception)
                {
                    case WebException _:
                        
                        // ProtocolError means the server answered with an HTTP error status, so it
                        // is reachable even without a usable /infos. Timeouts and name or connect
                        // failures carry other statuses and count as offline.
                        online = ((WebException)exception).Status == WebExceptionStatus.ProtocolError;

                        aerisCompatible = false;
                        

                        break;
                    case SocketException _:
                        
                        online = false;
                        aerisCompatible = false;
                        
                        break;
                    default:
                        
                        online = false;
                        aerisCompatible = false;
                        
                        break;
                }
            }
            else
            {

                Dictionary<string, object> answer = null;
                try
                {
                    // A body that is not a JSON object throws JsonReaderException or
                    // JsonSerializationException, both subclasses of JsonException, so answer
                    // stays null.
                    answer = JsonConvert.DeserializeObject<Dictionary<string, object>>(request.ResponseString);
                }
                catch (JsonException)
                {
                }

                online = true;

                // An answer that is no JSON object leaves the server online but not compatible.
                aerisCompatible = answer != null;
                infos = answer ?? infos;
            }

            // The flags go into the same dictionary as the server's own fields, so a reply with
            // its own "online" or "compatible" key is overwritten here.
            infos["online"] = online;
            infos["compatible"] = aerisCompatible;

            // Replaces any earlier entry for this connection; later rebuilds of the list use it
            // and send no new request.
            InfoCache[connection] = infos;

            InsertServer(serverInstance, offset, infos, online, aerisCompatible, connection);
        }

        internal void draw()
        {
            // The frame is drawn even while hidden, so the slide-out and fades play to the end.
            // The content is drawn only while active, so it vanishes as soon as Hide runs.
            spriteManager.Draw();
            if (active)
                content.SpriteManager.Draw();
        }

        /// <summary>
        /// Starts true so the Hide(0) in Initialize takes effect. Show and Hide each act only when
        /// this value actually changes.
        /// </summary>
        bool active = true;
    }
}
