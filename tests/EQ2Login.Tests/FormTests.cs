/*
 * Drives EditChar, UpdateServer and MainForm as a user would, through the Ui helpers. Each handler
 * is registered with WhenShown before the form is constructed or shown, because that call blocks
 * in the modal loop until the form closes and the timer must already be running. The tests check
 * name capitalisation, server mapping, password taken from the account, refusal of empty names,
 * deletion, merged-server moves, and a save read back on a later start.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EQ2Login.Tests
{
	public class FormTests
	{
		/// <summary>
		/// Shared by the EditChar tests; selecting "bob" must bring in the password "pw2".
		/// </summary>
		static Accounts accounts = new Accounts { new eq2account("alice", "pw1"), new eq2account("bob", "pw2") };

		static Toon Edited(Toon toon, System.Action<Form> user)
		{
			Ui.WhenShown<EditChar>(user);
			// RetVal is read straight after construction, so the dialog has already run and closed
			// here.
			return new EditChar(toon, accounts).RetVal;
		}

		[Fact]
		public void EditingCapitalisesMapsTheOldServerAndTakesTheAccountPassword()
		{
			// "fRODO" must come back as "Frodo", Faydark as Befallen, and "stale" replaced by
			// bob's "pw2".
			Toon toon = Edited(new Toon("fRODO", "Faydark", "alice", "stale"), f => {
				Ui.Field<ComboBox>(f, "Account").SelectedItem = "bob";
				Ui.Press(f, "OK");
			});
			Assert.Equal(new[] { "Frodo", "Befallen", "bob", "pw2" }, new[] { toon.name, toon.server, toon.account, toon.password });

			// a server sorting before the whole list keeps the first server
			Assert.Equal("Antonia Bayle", Edited(new Toon("Frodo", "Agnarr", "alice", "pw1"), f => Ui.Press(f, "OK")).server);
		}

		[Fact]
		public void EmptyNameIsRefusedAndDeleteGivesNull()
		{
			Ui.WhenShown<EditChar>(f => {
				// Queued first: pressing OK with no name raises a message box, which this
				// dismisses; Cancel then closes with a null result.
				Ui.Answer("OK");
				Ui.Press(f, "OK");
				Ui.Press(f, "Cancel");
			});
			Assert.Null(new EditChar(accounts, "alice", "Guk").RetVal);

			// Delete asks for confirmation, answered OK, and gives null.
			Assert.Null(Edited(new Toon("Frodo", "Guk", "alice", "pw1"), f => { Ui.Answer("OK"); Ui.Press(f, "Delete"); }));
		}

		[Fact]
		public void MergedServersAreListedOnceAndOnlyTickedOnesMove()
		{
			// A and B share Faydark, which must be listed once; Guk is not listed and stays.
			Toons toons = new Toons { new Toon("A", "Faydark", "a", ""), new Toon("B", "Faydark", "a", ""), new Toon("C", "Innothule", "a", ""), new Toon("D", "Guk", "a", "") };
			UpdateServer update = new UpdateServer(Point.Empty);
			Assert.True(update.SetupServers(ref toons));
			Ui.WhenShown<UpdateServer>(f => {
				CheckedListBox servers = Ui.Field<CheckedListBox>(f, "Servers");
				Assert.Equal(new object[] { "Faydark", "Innothule" }, servers.Items.Cast<object>());
				// Only Faydark is ticked, so Innothule must keep its name.
				servers.SetItemChecked(0, true);
				Ui.Press(f, "Update");
			});
			update.ShowDialog();
			Assert.Equal(new[] { "Befallen", "Befallen", "Innothule", "Guk" }, toons.Select(t => t.server));

			Toons unmerged = new Toons { new Toon("D", "Guk", "a", "") };
			// No merged server, so SetupServers reports nothing to show.
			Assert.False(new UpdateServer(Point.Empty).SetupServers(ref unmerged));
		}

		[Fact]
		public void AccountAndCharacterAddedInTheMainWindowAreSaved()
		{
			using (GameFolder game = new GameFolder("Mine"))
			{
				Toons toons = new Toons();
				LoginScene scene = new LoginScene(toons, new FolderBrowserDialog());
				Ui.WhenShown<MainForm>(f => {
					Ui.Answer("OK");
					Ui.Press(f, "Add Account"); // no name yet: refused
					Ui.Field<TextBox>(f, "AccountName").Text = "alice";
					Ui.Field<TextBox>(f, "AccountPassword").Text = "pw1";
					Ui.Press(f, "Add Account");
					// Registered before pressing Add Character, since that press blocks in the
					// EditChar dialog.
					Ui.WhenShown<EditChar>(e => {
						Ui.Field<TextBox>(e, "CharName").Text = "gandalf";
						Ui.Press(e, "OK");
					});
					Ui.Press(f, "Add Character");
					Ui.Press(f, "Save");
				});
				Application.Run(new MainForm(scene, toons));

				Toons read = new Toons();
				// Reads the saved scene back from the same folder, which the registry setting
				// points to.
				scene = new LoginScene(read, new FolderBrowserDialog());
				Toon toon = Assert.Single(read);
				Assert.Equal(new[] { "Gandalf", "Antonia Bayle", "alice", "pw1" }, new[] { toon.name, toon.server, toon.account, toon.password });

				// the next start takes its accounts from the characters read
				Ui.WhenShown<MainForm>(f => Ui.Press(f, "Save"));
				// Accounts now come only from the characters read, yet alice must still be
				// written.
				Application.Run(new MainForm(scene, read));
				Assert.Contains("Accountname=\"alice\"", File.ReadAllText(game.Scene("Mine")));
			}
		}
	}
}
