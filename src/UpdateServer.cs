/*
 * A dialog that offers to move characters off servers listed in the merge conversion table.
 * SetupServers must be called before the dialog is shown. It clears the list, adds each affected
 * server once, unchecked, and reports whether any were found. Update rewrites the server of each
 * character whose server is checked, then closes; Cancel changes nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace EQ2Login
{
    public class UpdateServer : Form
    {
	    private Hashtable moves = EQ2Servers.ConversionTable;

	    public UpdateServer(Point StartPos) {
		    this.StartPos = StartPos;
		    InitializeComponent();
	    }
	    private void UpdateServer_Load(object sender, EventArgs e) {
		    // Setting the location in Load places the form at the point given to the constructor.
		    this.Location = StartPos;
	    }
	    private Point StartPos;

	    private Toons toons;
	    public bool SetupServers(ref Toons toons) {
		    bool retval = false;
		    this.toons=toons;
		    Servers.Items.Clear();
		    foreach (Toon t in toons) {
			    // The IndexOf check adds a server only once when several characters share it.
			    if (moves.ContainsKey(t.server) && Servers.Items.IndexOf(t.server)==-1)  {
				    Servers.Items.Add(t.server,false);
				    retval = true;
			    }
		    }
		    return retval;
	    }
	    private void UpdateMerged_Click(object sender, EventArgs e)
	    {
		    foreach (Toon t in toons) {
			    int index = Servers.Items.IndexOf(t.server);
			    if (index > -1 && Servers.GetItemChecked(index)) {
				    // The character's server becomes the table's value for its old name.
				    t.server = moves[t.server].ToString();
			    }
		    }
		    this.Close();
	    }

	    private System.ComponentModel.IContainer components = null;
	    private Label heading;
	    private Label Message;
	    private FlowLayoutPanel flowLayoutPanel1;
	    private CheckedListBox Servers;
	    private Label Message2;
	    private Button UpdateMerged;
	    private Button CancelMerged;

	    protected override void Dispose(bool disposing) {
		    if (disposing && (components != null)) {
			    components.Dispose();
		    }
		    base.Dispose(disposing);
	    }

	    private void InitializeComponent() {
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateServer));
		    this.heading = new Label();
		    this.Message = new Label();
		    this.flowLayoutPanel1 = new FlowLayoutPanel();
		    this.Servers = new CheckedListBox();
		    this.Message2 = new Label();
		    this.UpdateMerged = new Button();
		    this.CancelMerged = new Button();
		    this.flowLayoutPanel1.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // heading
		    // 
		    this.heading.AutoSize = true;
		    this.heading.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Regular, GraphicsUnit.Point, 0);
		    this.heading.Location = new Point(41, 34);
		    this.heading.Name = "heading";
		    this.heading.Size = new Size(210, 24);
		    this.heading.TabIndex = 0;
		    this.heading.Text = "Update Merged Servers";
		    // 
		    // Message
		    // 
		    this.Message.AutoSize = true;
		    this.Message.Location = new Point(3, 0);
		    this.Message.Name = "Message";
		    this.Message.Size = new Size(262, 52);
		    this.Message.TabIndex = 1;
		    this.Message.Text = "Between the 6th and the 14th of February 2006, characters will be moved from one server to another in a server merge.  The affected servers on which you have characters are:";
		    this.Message.TextAlign = ContentAlignment.TopCenter;
		    // 
		    // flowLayoutPanel1
		    // 
		    this.flowLayoutPanel1.Controls.Add(this.Message);
		    this.flowLayoutPanel1.Controls.Add(this.Servers);
		    this.flowLayoutPanel1.Controls.Add(this.Message2);
		    this.flowLayoutPanel1.Location = new Point(12, 70);
		    this.flowLayoutPanel1.Name = "flowLayoutPanel1";
		    this.flowLayoutPanel1.Size = new Size(268, 338);
		    this.flowLayoutPanel1.TabIndex = 2;
		    // 
		    // Servers
		    // 
		    this.Servers.CheckOnClick = true;
		    this.Servers.Items.AddRange(new object[] {
			    "Faydark",
			    "Innothule",
			    "Steamfont",
			    "Oggok",
			    "Neriak",
			    "Lavastorm",
			    "Grobb",
			    "Highkeep",
			    "Toxxylia",
			    "Shadowhaven"});
		    this.Servers.Location = new Point(3, 55);
		    this.Servers.Name = "Servers";
		    this.Servers.Size = new Size(261, 154);
		    this.Servers.TabIndex = 2;
		    this.Servers.ThreeDCheckBoxes = true;
		    // 
		    // Message2
		    // 
		    this.Message2.AutoSize = true;
		    this.Message2.Location = new Point(3, 212);
		    this.Message2.Name = "Message2";
		    this.Message2.RightToLeft = RightToLeft.No;
		    this.Message2.Size = new Size(256, 117);
		    this.Message2.TabIndex = 3;
		    this.Message2.Text = resources.GetString("Message2.Text");
		    // 
		    // UpdateMerged
		    // 
		    this.UpdateMerged.Location = new Point(53, 427);
		    this.UpdateMerged.Name = "UpdateMerged";
		    this.UpdateMerged.Size = new Size(75, 23);
		    this.UpdateMerged.TabIndex = 4;
		    this.UpdateMerged.Text = "Update";
		    this.UpdateMerged.UseVisualStyleBackColor = true;
		    this.UpdateMerged.Click += new EventHandler(this.UpdateMerged_Click);
		    // 
		    // CancelMerged
		    // 
		    this.CancelMerged.DialogResult = DialogResult.Cancel;
		    this.CancelMerged.Location = new Point(165, 427);
		    this.CancelMerged.Name = "CancelMerged";
		    this.CancelMerged.Size = new Size(75, 23);
		    this.CancelMerged.TabIndex = 5;
		    this.CancelMerged.Text = "Cancel";
		    this.CancelMerged.UseVisualStyleBackColor = true;
		    // 
		    // UpdateServer
		    // 
		    this.AcceptButton = this.UpdateMerged;
		    this.AutoScaleDimensions = new SizeF(6F, 13F);
		    this.AutoScaleMode = AutoScaleMode.Font;
		    this.CancelButton = this.CancelMerged;
		    this.ClientSize = new Size(292, 475);
		    this.Controls.Add(this.CancelMerged);
		    this.Controls.Add(this.flowLayoutPanel1);
		    this.Controls.Add(this.heading);
		    this.Controls.Add(this.UpdateMerged);
		    this.FormBorderStyle = FormBorderStyle.FixedDialog;
		    this.Name = "UpdateServer";
		    this.StartPosition = FormStartPosition.CenterParent;
		    this.Text = "UpdateServer";
		    this.Load += new EventHandler(this.UpdateServer_Load);
		    this.flowLayoutPanel1.ResumeLayout(false);
		    this.flowLayoutPanel1.PerformLayout();
		    this.ResumeLayout(false);
		    this.PerformLayout();
	    }
    }
}
