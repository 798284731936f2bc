/*
 * Lets the user review and change the characters read from the login scene, add accounts, and save
 * both back through the scene. The constructor builds one account per distinct account name found
 * on the characters, and on load an UpdateServer dialog may move characters to other servers
 * before the list is first filled. Every add or edit rebuilds the list from toons, so list
 * positions always match positions in toons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EQ2Login {
	/// <summary>
	/// The characters and accounts read from the login scene, to be changed and saved back into it.
	/// </summary>
	public class MainForm : Form {
		private LoginScene scene;
		private Toons toons;
		private Accounts accounts = new Accounts();
		private ListBox Characters;
		private Button AddCharButton;
		private Button EditCharButton;
		private Label label1;
		private TextBox AccountName;
		private Label label2;
		private TextBox AccountPassword;
		private Button AddAccountButton;
		private CheckBox ShowPasswords;
		private Button SaveButton;

		internal MainForm(LoginScene scene, Toons toons) {
			this.scene = scene;
			this.toons = toons;
			// one account for each account name the characters use, with that character's password
			foreach (Toon t in toons) {
				// A name is added once, with the password of its first character: two "alice"
				// characters with "pw1" and "stale" give the account alice/pw1.
				if (accounts.Item(t.account) == null)
					accounts.Add(new eq2account(t.account, t.password));
			}
			// Creates the checkbox, so it must run before ShowPasswords is set; setting it fires
			// CheckedChanged, which writes the same value back to the scene.
			InitializeComponent();
			ShowPasswords.Checked = scene.ShowPasswords;
		}

		private void MainForm_Load(object sender, EventArgs e) {
			UpdateServer update = new UpdateServer(Location);
			// toons is passed by ref; the dialog is shown only when SetupServers reports a
			// character on a merged server.
			if (update.SetupServers(ref toons))
				update.ShowDialog(this);
			ListCharacters();
		}

		private void ListCharacters() {
			Characters.Items.Clear();
			foreach (Toon t in toons)
				Characters.Items.Add(String.Format("{0} - {1} ({2})", t.name, t.server, t.account));
		}

		private Toon Selected {
			get {
				// Holds because ListCharacters adds one item per toon, in order.
				return Characters.SelectedIndex < 0 ? null : toons[Characters.SelectedIndex];
			}
		}

		private void AddChar_Click(object sender, EventArgs e) {
			if (accounts.Count == 0) {
				MessageBox.Show("An account must be added first", "Error");
				return;
			}
			Toon selected = Selected;
			// With a selection, the new character's dialog starts from that character's account
			// and server.
			EditChar edit = selected == null ? new EditChar(accounts, null, null) : new EditChar(accounts, selected.account, selected.server);
			if (edit.RetVal != null)
				toons.Add(edit.RetVal);
			ListCharacters();
		}

		private void EditChar_Click(object sender, EventArgs e) {
			Toon selected = Selected;
			if (selected == null)
				return;
			EditChar edit = new EditChar(selected, accounts);
			// A null result removes the character; otherwise the result replaces it at the same
			// position.
			if (edit.RetVal == null)
				toons.Remove(selected);
			else
				toons[toons.IndexOf(selected)] = edit.RetVal;
			ListCharacters();
		}

		private void AddAccount_Click(object sender, EventArgs e) {
			if (AccountName.Text == "") {
				MessageBox.Show("The account needs a name", "Error");
				return;
			}
			accounts.Add(new eq2account(AccountName.Text, AccountPassword.Text));
			AccountName.Text = AccountPassword.Text = "";
		}

		private void ShowPasswords_CheckedChanged(object sender, EventArgs e) {
			scene.ShowPasswords = ShowPasswords.Checked;
		}

		private void Save_Click(object sender, EventArgs e) {
			// Writes at once and closes, with no confirmation.
			scene.OutputFile(toons, accounts);
			Close();
		}

		private void InitializeComponent() {
			this.Characters = new ListBox();
			this.AddCharButton = new Button();
			this.EditCharButton = new Button();
			this.label1 = new Label();
			this.AccountName = new TextBox();
			this.label2 = new Label();
			this.AccountPassword = new TextBox();
			this.AddAccountButton = new Button();
			this.ShowPasswords = new CheckBox();
			this.SaveButton = new Button();
			this.SuspendLayout();
			// 
			// Characters
			// 
			this.Characters.Location = new Point(12, 12);
			this.Characters.Name = "Characters";
			this.Characters.Size = new Size(268, 160);
			this.Characters.TabIndex = 0;
			this.Characters.DoubleClick += new EventHandler(this.EditChar_Click);
			// 
			// AddCharButton
			// 
			this.AddCharButton.Location = new Point(12, 180);
			this.AddCharButton.Name = "AddCharButton";
			this.AddCharButton.Size = new Size(130, 23);
			this.AddCharButton.TabIndex = 1;
			this.AddCharButton.Text = "Add Character";
			this.AddCharButton.Click += new EventHandler(this.AddChar_Click);
			// 
			// EditCharButton
			// 
			this.EditCharButton.Location = new Point(150, 180);
			this.EditCharButton.Name = "EditCharButton";
			this.EditCharButton.Size = new Size(130, 23);
			this.EditCharButton.TabIndex = 2;
			this.EditCharButton.Text = "Edit Character";
			this.EditCharButton.Click += new EventHandler(this.EditChar_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(12, 220);
			this.label1.Name = "label1";
			this.label1.Size = new Size(47, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Account";
			// 
			// AccountName
			// 
			this.AccountName.Location = new Point(80, 217);
			this.AccountName.Name = "AccountName";
			this.AccountName.Size = new Size(200, 20);
			this.AccountName.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(12, 246);
			this.label2.Name = "label2";
			this.label2.Size = new Size(53, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "Password";
			// 
			// AccountPassword
			// 
			this.AccountPassword.Location = new Point(80, 243);
			this.AccountPassword.Name = "AccountPassword";
			this.AccountPassword.Size = new Size(200, 20);
			this.AccountPassword.TabIndex = 6;
			this.AccountPassword.UseSystemPasswordChar = true;
			// 
			// AddAccountButton
			// 
			this.AddAccountButton.Location = new Point(150, 269);
			this.AddAccountButton.Name = "AddAccountButton";
			this.AddAccountButton.Size = new Size(130, 23);
			this.AddAccountButton.TabIndex = 7;
			this.AddAccountButton.Text = "Add Account";
			this.AddAccountButton.Click += new EventHandler(this.AddAccount_Click);
			// 
			// ShowPasswords
			// 
			this.ShowPasswords.AutoSize = true;
			this.ShowPasswords.Location = new Point(12, 310);
			this.ShowPasswords.Name = "ShowPasswords";
			this.ShowPasswords.Size = new Size(105, 17);
			this.ShowPasswords.TabIndex = 8;
			this.ShowPasswords.Text = "Show passwords";
			this.ShowPasswords.CheckedChanged += new EventHandler(this.ShowPasswords_CheckedChanged);
			// 
			// SaveButton
			// 
			this.SaveButton.Location = new Point(205, 306);
			this.SaveButton.Name = "SaveButton";
			this.SaveButton.Size = new Size(75, 23);
			this.SaveButton.TabIndex = 9;
			this.SaveButton.Text = "Save";
			this.SaveButton.Click += new EventHandler(this.Save_Click);
			// 
			// MainForm
			// 
			this.ClientSize = new Size(292, 341);
			this.Controls.Add(this.SaveButton);
			this.Controls.Add(this.ShowPasswords);
			this.Controls.Add(this.AddAccountButton);
			this.Controls.Add(this.AccountPassword);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.AccountName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.EditCharButton);
			this.Controls.Add(this.AddCharButton);
			this.Controls.Add(this.Characters);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.Text = "EQ2Login";
			this.Load += new EventHandler(this.MainForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
