/*
 * Parses server-sent client data into typed records and rebuilds the custom user list from the
 * records whose type is 0. Each such record carries a nested JSON string that is parsed a second
 * time.
 */
using Microsoft.Xna.Framework.Graphics;
using Newtonsoft.Json;
using osu.valvafen;
using osu.valvafen.Client;
using System.Collections.Generic;

namespace osu.valvafen.Client
{
	public class ClientData
	{
		public static Data[] data;
		public static List<CustomUser> CustomUsers = new List<CustomUser>();

		public static void HandleData(string s)
		{
			data = JsonConvert.DeserializeObject<Data[]>(s);
			// The list is replaced, not appended to, so users from earlier payloads are dropped.
			CustomUsers = new List<CustomUser>();

			for (int i = 0; i < data.Length; i++)
			{
				if (data[i].type == 0)
				{
					// data is a JSON string inside the JSON, for example
					// {"type":0,"data":"{\"userId\":2}"}. Entries of any other type are skipped.
					CustomUsers.Add(JsonConvert.DeserializeObject<CustomUser>(data[i].data));
				}
			}
		}
	}

	/// <summary>
	/// Used for importing user data
	/// </summary>
	public class CustomUser
	{
		public int userId;
		public string username;
		public Color color;
		public Effect effect;
	}

	public class Data
	{
		public int type;
		public string data;
	}
}
