using System.Collections.Generic;

namespace EQ2Login
{
	/// <summary>
	/// One game account: its button fills in the username and password only.
	/// </summary>
	public class eq2account
	{
		public string username;
		public string password;

		public eq2account(string username, string password)
		{
			this.username = username;
			this.password = password;
		}
	}

	public class Accounts : List<eq2account>
	{
		// the account with this username, or null
		public eq2account Item(string username)
		{
			return Find(delegate(eq2account a) { return a.username == username; });
		}
	}
}
