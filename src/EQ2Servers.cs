/*
 * Holds a fixed list of server names and a table mapping old server names to new ones, and offers
 * them as a space-joined string, the raw array, a freshly built Hashtable or a single lookup.
 */
using System.Collections;

namespace EQ2Login
{
	/// <summary>
	/// EQ2Servers holds the names of all the servers
	/// and the mapping from old server names to new ones
	/// </summary>
	public class EQ2Servers
	{
		static string[]  servers= new string[] {
		"Antonia Bayle",
		"Befallen",
		"Blackburrow",
		"Butcherblock",
		"Crushbone",
		"Darathar",
		"Everfrost",
		"Gorenaire",
		"Guk",
		"Innovation",
		"Kithicor",
		"Lucan DLere",
		"Mistmoore",
		"Nagafen",
		"Najena",
		"Nektulos",
		"Oasis",
		"Permafrost",
		"Runnyeye",
		"Sebilis",
		"Splitpaw",
		"Storms",
		"Talendor",
		"The Bazaar",
		"Unrest",
		"Valor",
		"Venekor",
		"Vox",
		};

		/// <summary>
		/// Adds a space before each name, then Substring(1) drops the first one, so {"A","B"}
		/// becomes " A B" and then "A B".
		/// </summary>
		public static new string ToString()
		{
			string output="";
			foreach (string server in servers)
				output+= " "+server;
			return output.Substring(1);
		}

		public static string[] Servers
		{
			get {return servers;}
		}

		static string[][] OldtoNew =new string[][] {
			new string [] {"Faydark", "Befallen"},
			new string [] {"Innothule", "Crushbone"},
			new string [] {"Steamfont", "Oasis"},
			new string [] {"Oggok", "Blackburrow"},
			new string [] {"Neriak", "Kithicor"},
			new string [] {"Lavastorm", "Nektulos"},
			new string [] {"Grobb", "Everfrost"},
			new string [] {"Highkeep", "Butcherblock"},
			new string [] {"Toxxulia", "Guk"},
			new string [] {"Shadowhaven", "The Bazaar"}
		};

		public static Hashtable ConversionTable
		{
			get
			{
				// A new table is built on every read, so callers may change it freely; Add throws
				// on a repeated key, so the old names in OldtoNew must stay distinct.
				Hashtable output = new Hashtable();
				foreach (string[] servername in OldtoNew) output.Add(servername[0],servername[1]);
				return output;
			}
		}

		/// <summary>
		/// Case-sensitive linear search of the first column: "Faydark" gives "Befallen", and a name
		/// with no entry, such as "Vox", gives null.
		/// </summary>
		public static string GetNewServer(string OldServer)
		{
			foreach (string[] servername in OldtoNew)
				if (servername[0]==OldServer) return servername[1];
			return null;
		}
	}
}
