/*
 * A modal dialog for adding, editing or deleting a character entry, whose result is read from
 * RetVal. Both constructors copy their inputs into fields and then call Display, which builds the
 * controls, fills the server and account lists, preselects values and blocks in ShowDialog. OK
 * builds a new Toon, Delete sets RetVal to null and Cancel leaves it untouched. The caller reads
 * RetVal only after the constructor returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EQ2Login {
    public class EditChar : Form {
	    private string character;
	    private string server;
	    private string account;
	    private string password;
	    private Accounts accounts;
	    /// <summary>
	    /// The add constructor leaves this null, so Cancel there returns null. In edit mode it
	    /// starts as the passed toon, so Cancel returns that toon unchanged.
	    /// </summary>
	    private Toon retval;
	    private Label label1;
	    private TextBox CharName;
	    private Label label2;
	    private ComboBox ServerList;
	    private Button Cancel;
	    private Button OK;
	    private Label label3;
	    private ComboBox Account;
	    private Button DeleteButton;
	    public Toon RetVal {
		    get {
			    return retval;
		    }
	    }
	
	    /// <summary>
	    /// InitializeComponent must run first because every control is null until then. ShowDialog
	    /// blocks, so the constructor does not return until the dialog closes.
	    /// </summary>
	    private void Display(bool allow_delete) {
		    InitializeComponent();
		    foreach (string s in EQ2Servers.Servers) {
			    ServerList.Items.Add(s);
		    }
		    // Defaults to the first server; a match found below replaces this choice.
		    ServerList.SelectedIndex = 0;
		    foreach (eq2account a in accounts) {
			    Account.Items.Add(a.username);
			    if (a.username == account)
				    Account.SelectedValue = Account.Text = a.username;
		    }
		    if (character != null)
			    CharName.Text = character;
		    if (server != null) { // If the server is not in the list, try to find another candidate - it might be a merge name
			    // BinarySearch needs EQ2Servers.Servers to be sorted. A miss gives a negative
			    // index, which sends the lookup to the merge table.
			    int found = Array.BinarySearch(EQ2Servers.Servers,server);
			    if (found >= 0) {
				    ServerList.SelectedIndex = found;
			    } else {
				    // A name missing from the sorted list is mapped through the merge lookup; if
				    // that gives null, the first server stays selected.
				    string new_server = EQ2Servers.GetNewServer(server);
				    if (new_server != null)
					    ServerList.SelectedIndex = Array.BinarySearch(EQ2Servers.Servers,new_server);
			    }
		    }
		    // With no default account the first account in the list is chosen.
		    if (account == null)
			    Account.SelectedIndex = 0;
		    if (!allow_delete)
			    DeleteButton.Enabled = false;
		    ShowDialog();
	    }

		private System.ComponentModel.IContainer components = null;

        // Create a new toon
	    public EditChar(Accounts accounts,string default_account,string default_server) { // Constructor for adding a character to an existing account
		    this.accounts = accounts;
		    this.account = default_account;
		    this.server = default_server;
		    Display(false);
	    }
	
	    // Edit an existing toon
	    public EditChar(Toon toon,Accounts accounts) { // Constructor for editing an existing character
		    this.retval=toon;
		    this.character=toon.name;
		    this.server=toon.server;
		    this.account=toon.account;
		    this.password=toon.password;
		    this.accounts=accounts;
		    Display(true);
	    }

        private void OK_Click(object sender, EventArgs e) {
		    string name = CharName.Text.ToLower();
		    if (name != "") {
			    // The name is lowercased and then its first letter is raised, so "bRoKeN" becomes
			    // "Broken".
			    name = name.Substring(0,1).ToUpper() + name.Substring(1).ToLower();
			    // The password comes from the selected account, not from the edited toon, so
			    // changing the account also changes the stored password.
			    password = accounts.Item(Account.SelectedItem.ToString()).password;
			    retval = new Toon(name,ServerList.SelectedItem.ToString(),Account.SelectedItem.ToString(),password);
			    Close();
		    } else 
			    MessageBox.Show("All Fields must be completed","Error");
	    }

	    private void Cancel_Click(object sender, EventArgs e) {
		    Close();
	    }

	    private void Delete_Click(object sender, EventArgs e) {
		    // The prompt shows the name and server the dialog was opened with, not any values
		    // edited since.
		    DialogResult result = MessageBox.Show("Are you sure you want to delete\n" + character + " on server " + server + "?","Delete " + character,MessageBoxButtons.OKCancel,MessageBoxIcon.Question);
		    if (result==DialogResult.OK) {
			    retval=null;
			    Close();
		    }
	    }

	    protected override void Dispose(bool disposing) {
		    if (disposing && (components != null)) {
			    components.Dispose();
		    }
		    base.Dispose(disposing);
	    }

	    private void InitializeComponent() {
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditChar));
		    this.label1 = new Label();
		    this.CharName = new TextBox();
		    this.label2 = new Label();
		    this.ServerList = new ComboBox();
		    this.Cancel = new Button();
		    this.OK = new Button();
		    this.label3 = new Label();
		    this.Account = new ComboBox();
		    this.DeleteButton = new Button();
		    this.SuspendLayout();
		    // 
		    // label1
		    // 
		    this.label1.AutoSize = true;
		    this.label1.Location = new Point(10, 18);
		    this.label1.Name = "label1";
		    this.label1.Size = new Size(84, 13);
		    this.label1.TabIndex = 0;
		    this.label1.Text = "Character Name";
		    // 
		    // CharName
		    // 
		    this.CharName.Location = new Point(103, 15);
		    this.CharName.Name = "CharName";
		    this.CharName.Size = new Size(158, 20);
		    this.CharName.TabIndex = 1;
		    // 
		    // label2
		    // 
		    this.label2.AutoSize = true;
		    this.label2.Location = new Point(59, 71);
		    this.label2.Name = "label2";
		    this.label2.Size = new Size(38, 13);
		    this.label2.TabIndex = 3;
		    this.label2.Text = "Server";
		    // 
		    // ServerList
		    // 
		    this.ServerList.DropDownStyle = ComboBoxStyle.DropDownList;
		    this.ServerList.FormattingEnabled = true;
		    this.ServerList.Location = new Point(102, 68);
		    this.ServerList.Name = "ServerList";
		    this.ServerList.Size = new Size(158, 21);
		    this.ServerList.TabIndex = 3;
		    // 
		    // Cancel
		    // 
		    this.Cancel.Location = new Point(180, 95);
		    this.Cancel.Name = "Cancel";
		    this.Cancel.Size = new Size(75, 23);
		    this.Cancel.TabIndex = 5;
		    this.Cancel.Text = "Cancel";
		    this.Cancel.Click += new EventHandler(this.Cancel_Click);
		    // 
		    // OK
		    // 
		    this.OK.Location = new Point(18, 95);
		    this.OK.Name = "OK";
		    this.OK.Size = new Size(75, 23);
		    this.OK.TabIndex = 4;
		    this.OK.Text = "OK";
		    this.OK.Click += new EventHandler(this.OK_Click);
		    // 
		    // label3
		    // 
		    this.label3.AutoSize = true;
		    this.label3.Location = new Point(52, 44);
		    this.label3.Name = "label3";
		    this.label3.Size = new Size(47, 13);
		    this.label3.TabIndex = 8;
		    this.label3.Text = "Account";
		    // 
		    // Account
		    // 
		    this.Account.DropDownStyle = ComboBoxStyle.DropDownList;
		    this.Account.FormattingEnabled = true;
		    this.Account.Location = new Point(102, 41);
		    this.Account.Name = "Account";
		    this.Account.Size = new Size(158, 21);
		    this.Account.TabIndex = 2;
		    // 
		    // DeleteButton
		    // 
		    this.DeleteButton.Location = new Point(99, 95);
		    this.DeleteButton.Name = "DeleteButton";
		    this.DeleteButton.Size = new Size(75, 23);
		    this.DeleteButton.TabIndex = 9;
		    this.DeleteButton.Text = "Delete";
		    this.DeleteButton.Click += new EventHandler(this.Delete_Click);
		    // 
		    // EditChar
		    // 
		    this.AcceptButton = this.OK;
		    this.ClientSize = new Size(272, 133);
		    this.Controls.Add(this.DeleteButton);
		    this.Controls.Add(this.Account);
		    this.Controls.Add(this.label3);
		    this.Controls.Add(this.Cancel);
		    this.Controls.Add(this.OK);
		    this.Controls.Add(this.ServerList);
		    this.Controls.Add(this.label2);
		    this.Controls.Add(this.CharName);
		    this.Controls.Add(this.label1);
		    this.FormBorderStyle = FormBorderStyle.FixedSingle;
		    this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
		    this.MaximizeBox = false;
		    this.MinimizeBox = false;
		    this.Name = "EditChar";
		    this.StartPosition = FormStartPosition.CenterParent;
		    this.ResumeLayout(false);
		    this.PerformLayout();
	    }
    }
}
