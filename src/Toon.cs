using System.Collections.Generic;

namespace EQ2Login
{
	/// <summary>
	/// One character: the button LoginScene writes for it logs this account in to this server.
	/// </summary>
	public class Toon
	{
		public string name;
		public string server;
		public string account;
		public string password;

		public Toon(string name, string server, string account, string password)
		{
			this.name = name;
			this.server = server;
			this.account = account;
			this.password = password;
		}
	}

	public class Toons : List<Toon>
	{
	}
}
