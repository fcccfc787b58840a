/*
 * Holds the active server's host names and builds their URLs by putting the protocol prefix in
 * front. It also keeps a JSON server list in a bindable string. The parameterless connect installs
 * the default list and a fixed connection and must run before servers or getServerId read
 * sServerList. The web-response handlers hand results to the game scheduler, which either replaces
 * the server list and fires its change event or passes user data to ClientData.
 */
using Microsoft.Xna.Framework;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Online;
using osu_common;
using osu_common.Bancho.Objects;
using System;
using System.CodeDom;
using System.Collections.Generic;
using osu.Helpers;
using osu_common.Helpers;
using osu.valvafen.Client;
using osu.GameModes.Edit;
using Binding = osu.Helpers.Bindable<string>;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace osu.valvafen
{
	internal class Connection
	{
		public string Host;
		public string Frontend;
		public string Bancho;
		public string Avatar;
		public bool DirectAuth;

		public string protocol = "http://";

		public string Beatmap = "b.ppy.sh";
		public string Direct = "osu.direct/d/{0}";
	}

	class ServerSwitcher
	{
		internal static Connection con = new Connection();

		public static string getMainServer;
		public static string getOsuvalvafen = "null";
		public static string getOsuvalvafenClient = "null";
		public static string defaultServerList = "[{\"Host\":\"server.example\",\"Frontend\":\"server.example\",\"Bancho\":\"c.server.example\",\"Avatar\":\"a.server.example\"}]";

		internal static Binding sServerList;

		/// <summary>
		/// getAFrontEnd is the only property without the protocol prefix.
		/// </summary>
		internal static string getBancho { get { return con.protocol + con.Bancho; } }
		internal static string getFrontEnd { get { return con.protocol + con.Frontend; } }
		internal static string getAFrontEnd { get { return con.Frontend; } }
		internal static string getBeatmap { get { return con.protocol + con.Beatmap; } }
		internal static string getAvatar { get { return con.protocol + con.Avatar; } }

		/// <summary>
		/// Replaces the connection from JSON without calling getClientData, unlike the Connection
		/// overload.
		/// </summary>
		internal static void setServer(string json)
		{
			con = JsonConvert.DeserializeObject<Connection>(json);
		}

		internal static void setServer(Connection connection)
		{
			con = connection;

			getClientData();
		}

		internal static void connect()
		{
			// The string is assigned through an implicit conversion to the bindable type, which
			// replaces the whole list with the default.
			sServerList = defaultServerList;

			var connection = new Connection
			{
				Host = "server",
				Frontend = "server.example",
				Bancho = "c.server.example",
				Avatar = "a.server.example"
			};

			setServer(connection);
		}

		private static int getServerId()
		{
			var connections = JsonConvert.DeserializeObject<Connection[]>(sServerList);
			var hosts = new string[connections.Length];

			for (int i = 0; i < connections.Length; i++)
			{
				hosts[i] = connections[i].Host;
			}

			// Returns the index of the last host equal to the configured server, or 0 when none
			// matches or the list is empty.
			var connectedServer = 0;

			for (var i = 0; i < hosts.Length; i++)
			{
				if (hosts[i] == ConfigManager.sConnectedServer.Value)
					connectedServer = i;
			}

			return connectedServer;
		}

		internal static void getServerList()
		{
		}

		internal static void getClientData()
		{
		}

		private static void listHandler(pWebRequest r, Exception e)
		{
			// An empty response leaves the list untouched. The update and TriggerChange run on the
			// game scheduler so listeners are notified there.
			if (r.ResponseString.Length >= 1)
			{
				GameBase.Scheduler.Add(() =>
				{
					sServerList.Value = r.ResponseString;
					sServerList.TriggerChange();
				}, false);
			}
		}

		private static void dataHandler(pWebRequest r, Exception e)
		{
			if (r.ResponseString.Length >= 1)
			{
				GameBase.Scheduler.Add(() =>
				{
					ClientData.HandleData(r.ResponseString);
				}, false);
			}
		}

		internal static IEnumerable<pDropdownItem> servers
		{
			get
			{
				// The list is parsed again on each enumeration, and each host is used as both the
				// item text and its value.
				Connection[] connections = JsonConvert.DeserializeObject<Connection[]>(sServerList);

				foreach (Connection c in connections)
					yield return new pDropdownItem(c.Host, c.Host);
			}
		}

		/// <summary>
		/// Event-handler form: it resets to the fixed default server and then reconnects.
		/// </summary>
		internal static void connect(object sender, EventArgs e)
		{
			connect();
			BanchoClient.Reconnect();
		}
	}
}
