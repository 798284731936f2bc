/*
 * Runs LoginScene against a scratch game folder: saving and reading back, keeping the earlier file
 * as a .bak, falling back to the newest generated skin, and ending the start with
 * FileNotFoundException when a custom UI is declined or the folder choice is cancelled. Dialog
 * answers are queued with Ui.Answer before the constructor that raises them.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace EQ2Login.Tests
{
	public class LoginSceneTests
	{
		static string[] Described(Toons toons)
		{
			// Joins every field so whole lists compare in one assertion.
			return toons.Select(t => t.name + "/" + t.server + "/" + t.account + "/" + t.password).ToArray();
		}

		[Fact]
		public void SavedSceneIsReadBackAndTheEarlierFileKept()
		{
			using (GameFolder game = new GameFolder("Mine"))
			{
				Toons toons = new Toons { new Toon("Gandalf", "Befallen", "alice", "pw1"), new Toon("Frodo", "Guk", "bob", "pw2") };
				// Only alice has an account; Frodo must still read back with its own "pw2".
				Accounts accounts = new Accounts { new eq2account("alice", "pw1") };
				LoginScene scene = new LoginScene(new Toons(), new FolderBrowserDialog());
				scene.ShowPasswords = true;
				scene.OutputFile(toons, accounts); // no earlier file to keep
				// The second save finds the first file and must leave it as ".bak".
				scene.OutputFile(toons, accounts);

				Toons read = new Toons();
				Assert.True(new LoginScene(read, new FolderBrowserDialog()).ShowPasswords);
				Assert.Equal(Described(toons), Described(read));
				XmlDocument saved = new XmlDocument();
				saved.Load(game.Scene("Mine"));
				Assert.Equal("pw1", saved.SelectSingleNode("//Button[@Accountname='alice']/@Password").Value);
				// With ShowPasswords on, the password box is written with Password set to "false".
				Assert.Equal("false", saved.SelectSingleNode("//Textbox[@Name='Password']/@Password").Value);
				Assert.True(File.Exists(game.Scene("Mine") + ".bak"));
			}
		}

		static void Generated(GameFolder game, string skin, string on, string toon)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(game.Scene(skin)));
			// A minimal scene: a Generated date and one character button.
			File.WriteAllText(game.Scene(skin), "<Page><Generated on='" + on + "'/><Button Name='" + toon + "' Username='a'/></Page>");
		}

		[Fact]
		public void NewestGeneratedSkinIsReadWhenTheCurrentOneIsNot()
		{
			using (GameFolder game = new GameFolder("Plain"))
			{
				Generated(game, "Newer", "Tue, 02 Jan 2024 00:00:00 GMT", "Newest");
				Generated(game, "Older", "Mon, 01 Jan 2024 00:00:00 GMT", "Oldest");
				// Default carries the newest date yet must be passed over, so "Newest" is
				// expected.
				Generated(game, "Default", "Wed, 03 Jan 2024 00:00:00 GMT", "Patched");
				Toons read = new Toons();
				new LoginScene(read, new FolderBrowserDialog());
				Assert.Equal("Newest", Assert.Single(read).name);
			}
		}

		[Fact]
		public void DefaultSkinGetsACustomUIOrEndsTheStart()
		{
			using (GameFolder game = new GameFolder("Default"))
			{
				// Declining the custom UI must end the start.
				Ui.Answer("No");
				Assert.Throws<FileNotFoundException>(() => new LoginScene(new Toons(), new FolderBrowserDialog()));

				// An existing setting must survive; the skin lines are expected after it.
				File.AppendAllText(Path.Combine(game.Root, "eq2.ini"), "r_gamma 1.2\n");
				Ui.Answer("Yes", "OK");
				new LoginScene(new Toons(), new FolderBrowserDialog()).OutputFile(new Toons(), new Accounts());
				string[] ini = File.ReadAllLines(Path.Combine(game.Root, "eq2.ini"));
				Assert.Equal(new[] { "r_gamma 1.2", "cl_ui_skinname EQ2Login", "cl_ui_subdir UI/" }, ini);
				Assert.True(File.Exists(game.Scene("EQ2Login")));
			}
		}

		[Fact]
		public void CancelledFolderChoiceEndsTheStart()
		{
			using (GameFolder game = new GameFolder("Mine"))
			{
				// Without the executable the folder is asked for; OK, then Cancel, ends the start.
				File.Delete(Path.Combine(game.Root, "Everquest2.exe"));
				Ui.Answer("OK", "Cancel");
				Assert.Throws<FileNotFoundException>(() => new LoginScene(new Toons(), new FolderBrowserDialog()));
			}
		}
	}
}
