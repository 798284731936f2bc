/*
 * Finds the game's install folder and active UI skin, reads existing character buttons from the
 * login scene XML into the caller's Toons list, and later writes a new login scene built from a
 * template. The constructor drives discovery: UserPath finds and stores the install root,
 * GetPathToFile reads eq2.ini, CreateUI can switch to a custom skin, and GetElement uses
 * GetLatestPath and IsGenerated to pick the newest file this program wrote. OutputFile then stamps
 * a Generated element, adds one button per toon and per account through MakeNode, sets the
 * password controls, backs up the old file and saves.
 */
using System;
using System.IO;
using System.Xml;

using EvvaRo.Utilities.EasyRegistry;
using EvvaRo.EQ2.FilePath;

using Microsoft.Win32;
using System.Windows.Forms;
using System.Deployment.Application;

namespace EQ2Login
{
	internal class LoginScene
	{
		const string filename = "eq2ui_loginscene.xml";
		const string exe = "Everquest2.exe";
		const string loginscene = "eq2ui_loginscene.xml";

		const int start_across = 4;
		const int start_down = 150;
		/// <summary>
		/// These layout cursors are static, so every instance shares them and each MakeNode call
		/// continues from where the previous one stopped.
		/// </summary>
		static int toon_across = start_across;
		static int toon_down = start_down;
		static int toon_count = 0;

		/// <summary>
		/// Account buttons start in their own row block below the toon buttons, using the same
		/// column step.
		/// </summary>
		const int account_start_down = 592;
		static int account_across = start_across;
		static int account_down = account_start_down;
		static int account_count = 0;

		const int width = 88;
		const int height = 35;

		EQ2FilePath login_file = null;

		bool show_passwords = false;
		public bool ShowPasswords {
			get {return show_passwords; }
			set {show_passwords = value;}
		}
		public string Root {
			get { return login_file.Root;}
		}
		/// <summary>
		/// Cancelling the folder dialog or declining a custom UI ends in FileNotFoundException. The
		/// file read here comes from GetElement and may be a newer generated skin than login_file.
		/// </summary>
		public LoginScene(Toons toons, FolderBrowserDialog folders)
		{
			login_file = GetPathToFile(folders);
			if (login_file==null) throw new FileNotFoundException();

			//	the user is using the Default skin
			if(login_file.Skin == "Default")
			{
				//	ask the user if they want to create a UI & skin
				string s = "You are currently using the \"Default\" UI\r\nIt is necessary to set up a Custom UI as otherwise\r\nthe EQ2 patcher will overwrite any changes you make.";
				s += "\r\n\r\nShould I create a new UI Folder for you?";
				DialogResult yorn = MessageBox.Show(s,
					"Warning",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question);
				switch(yorn)
				{
					case DialogResult.Yes:
						login_file = CreateUI(login_file);
						break;
					case DialogResult.No:
						throw new FileNotFoundException();
				}
			}
			// get the xml from the file
			XmlElement loginscene_element = GetElement(login_file);
			if (loginscene_element!=null)
			{
				// get all the buttons with a username (lets see if thats ok)
				string xpath = "//Button[@Username]";
				XmlNodeList toon_buttons = loginscene_element.SelectNodes(xpath);
				// Each button with a Username attribute becomes one Toon. Any of the four
				// attributes that is missing stays null.
				foreach(XmlNode button in toon_buttons)
				{
					// create a toon based on the username password local text and local tooltip
					string account = null;
					string password = null;
					string servername = null;
					string charname = null;

					foreach(XmlAttribute attribute in button.Attributes)
					{
						switch(attribute.Name)
						{
							case "Username":
								account = attribute.Value;
								break;
							case "Password":
								password = attribute.Value;
								break;
							case "LocalTooltip":
								servername = attribute.Value;
								break;
							case "Name":
								charname = attribute.Value;
								break;
						}
					}
					toons.Add(new Toon(charname,servername,account,password));
				}
				// Selects the Activated attribute of the ShowPW_Box checkbox. The setting is only
				// taken when exactly one match exists; otherwise it stays false.
				xpath = "//Checkbox/@Name[.='ShowPW_Box']/../@Activated";
				XmlNodeList privacy = loginscene_element.SelectNodes(xpath);
				if(privacy.Count == 1) show_passwords = (privacy[0].Value == "true");
			}
		}

		/// <summary>
		/// Rewrites eq2.ini with every line whose first token is neither cl_ui_skinname nor
		/// cl_ui_subdir, then appends both settings pointing at UI/EQ2Login. A missing ini file
		/// yields one that holds just those two lines.
		/// </summary>
		EQ2FilePath CreateUI(EQ2FilePath current)
		{
			MessageBox.Show("Creating UI\\EQ2Login",
				"Creating New UI Folder",
				MessageBoxButtons.OK,
				MessageBoxIcon.Information);
			DirectoryInfo dir_eq2 = new DirectoryInfo(current.Root);
			DirectoryInfo dir_ui = dir_eq2.CreateSubdirectory("UI");
			DirectoryInfo dir_login = dir_ui.CreateSubdirectory("EQ2Login");

			// keep the user's other settings; only the skin and UI folder lines are replaced
			string ini = dir_eq2.FullName+"/eq2.ini";
			string [] settings = File.Exists(ini) ? File.ReadAllLines(ini) : new string[0];
			StreamWriter new_file = new StreamWriter(ini);
			foreach(string line in settings)
			{
				string [] split=line.Split(new Char[]{' ','\t'},StringSplitOptions.RemoveEmptyEntries);
				if(split.GetLength(0)==0 || (split[0]!="cl_ui_skinname" && split[0]!="cl_ui_subdir")) new_file.WriteLine(line);
			}
			new_file.WriteLine("cl_ui_skinname EQ2Login");
			new_file.WriteLine("cl_ui_subdir UI/");
			new_file.Close();

			return new EQ2FilePath(dir_eq2.FullName,"UI","EQ2Login",loginscene);
		}

		bool EQ2Exists(string path)
		{
			return Directory.Exists(path) && File.Exists(path + "/" + exe);
		}

		/// <summary>
		/// Lines with exactly two tokens are read, and a later occurrence of a key overrides an
		/// earlier one. When a key is absent the skin falls back to "Default" and the subfolder to
		/// "UI/".
		/// </summary>
		EQ2FilePath GetPathToFile(FolderBrowserDialog folders)
		{
			string skin=null;
			string subdir=null;
			string root = UserPath(folders);

			string filename=root+"\\"+"eq2.ini";
			if(File.Exists(filename))
			{
				StreamReader file = File.OpenText(filename);
				string line;
				while ((line=file.ReadLine())!=null)
				{
					string [] split=line.Split(new Char[]{' ','\t'},StringSplitOptions.RemoveEmptyEntries);
					if(split.GetLength(0)==2)
						switch(split[0])
					{
						case "cl_ui_skinname":
							skin=split[1];
							break;
						case "cl_ui_subdir":
							subdir=split[1];
							break;
					}
				}
				file.Close();
			}
			if(skin == null) skin = "Default";
			if(subdir == null) subdir = "UI/";
			return new EQ2FilePath(root,subdir,skin,loginscene);
		}

		/// <summary>
		/// Starts from the RootPath stored in the registry, or a default folder, and repeats the
		/// warning and folder dialog until the folder contains the game executable. The accepted
		/// path is written back, so the next run starts from it.
		/// </summary>
		string UserPath(FolderBrowserDialog folders)
		{
			string RootPath;
			EasyRegistry reg = new EasyRegistry(
				Registry.LocalMachine,
				@"SOFTWARE\EvvaRo\EQ2Login",
				true);

			RootPath = (string)reg.GetValue("RootPath","C:\\Program Files\\Sony\\EverQuest II");

			while(!EQ2Exists(RootPath))
			{
				string s = "Everquest II Not Installed in Expected Folder\n\n";
				s += String.Format("Can't Find {0}\\{1}", RootPath,exe);
				MessageBox.Show (s, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);

				DialogResult result = folders.ShowDialog();
				if(result == DialogResult.Cancel) throw new FileNotFoundException();

				RootPath = folders.SelectedPath;
			}

			reg.SetValue("RootPath",RootPath);
			reg.Close();

			return RootPath;
		}

		// output the resulting file based on our list of accounts and toons
		public void OutputFile(Toons toons, Accounts accounts)
		{
			XmlDocument loginscene = this.CreateFromFile();

			XmlElement loginscene_element = loginscene.DocumentElement;
			XmlNode previous = null;

			// Get the WindowPage to append our toons
			string xpath = "//Page[@Name='WindowPage']";
			XmlNodeList toon_area = loginscene_element.SelectNodes(xpath);

			XmlNode entries = toon_area.Item(0);

			// The "on" stamp in RFC1123 UTC is what IsGenerated later parses to choose the newest
			// generated skin.
			XmlElement generated = loginscene.CreateElement("Generated");
			generated.SetAttribute("name","Generated");
			generated.SetAttribute("by","EQ2Login");

			Version v = getVersion();
			generated.SetAttribute("version",v.ToString());

			DateTime dt = DateTime.UtcNow;
			generated.SetAttribute("on",dt.ToString("r")); // RFC1123

			// Buttons are chained with InsertAfter, so the page ends up ordered as Generated, all
			// toons in list order, then all accounts, ahead of the template's own children.
			entries.PrependChild(generated);
			previous = generated;

			// add a Character selector for each toon
			foreach(Toon toon in toons)
			{
				XmlNode b = MakeNode(toon,loginscene);
				entries.InsertAfter(b,previous);
				previous = b;
			}

			// add an Account selector for each account
			foreach(eq2account acc in accounts)
			{
				XmlNode b = MakeNode(acc,loginscene);
				entries.InsertAfter(b,previous);
				previous = b;
			}
			xpath = "//Checkbox[@Name='ShowPW_Box']";
			XmlNode pw_check = loginscene_element.SelectSingleNode(xpath);
			// A shallow clone keeps the element's attributes, and its children are copied back
			// through InnerXml. Only Checked and Activated change, e.g. "true" for both when
			// passwords are shown.
			XmlElement new_pw_check = (XmlElement)pw_check.CloneNode(false);
			new_pw_check.SetAttribute ("Checked",this.show_passwords.ToString().ToLower());
			new_pw_check.SetAttribute ("Activated",this.show_passwords.ToString().ToLower());
			new_pw_check.InnerXml = pw_check.InnerXml;
			pw_check.ParentNode.ReplaceChild (new_pw_check, pw_check);

			xpath = "//Textbox[@Name='Password']";
			XmlNode enter_pw_box = loginscene_element.SelectSingleNode(xpath);
			XmlElement new_enter_pw_box = (XmlElement)enter_pw_box.CloneNode(false);
			// The entry box masks input only when passwords are hidden, so it is the inverse of
			// show_passwords.
			new_enter_pw_box.SetAttribute ("Password",(!this.show_passwords).ToString().ToLower());
			new_enter_pw_box.InnerXml = enter_pw_box.InnerXml;
			enter_pw_box.ParentNode.ReplaceChild (new_enter_pw_box, enter_pw_box);
			
			// store away the previous file
			string filename = login_file.ToString();
			// The backup happens before writing. On a write failure the message is shown and
			// FileNotFoundException is raised, with the old file left under .bak.
			BackupFile(filename);

			// save the output
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			try
			{
				XmlWriter xout = XmlWriter.Create(filename,settings);
				loginscene.WriteTo(xout);
				xout.Close();
			}
			catch (Exception ex) // assume its an access denied problem
			{
				MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw new FileNotFoundException();
			}
		}

		/// <summary>
		/// Clears any old .bak, ignoring every error, then renames the current file to .bak. A
		/// missing source is ignored. Other errors ask the user, and Cancel rethrows.
		/// </summary>
		void BackupFile(string file)
		{
			string backup_name = file + ".bak";
			try
			{
				File.Delete(backup_name);
			}
			catch
			{
			}
			try
			{
				File.Move(file,backup_name);
			}
			catch (FileNotFoundException)
			{
			}
			catch (Exception ex)
			{
				DialogResult resp = MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				if (resp == DialogResult.Cancel) throw ex;
			}
		}

		/// <summary>
		/// The template comes from the deployment data folder when the program is network deployed,
		/// and from a fixed folder otherwise. With XmlResolver set to null, no external resources
		/// are fetched.
		/// </summary>
		XmlDocument CreateFromFile()
		{
			// somewhere to store the file we are going to use
			// getting the data folder is easier if we're a deployed application
			string filename;
			if(ApplicationDeployment.IsNetworkDeployed)
			{
				ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
				filename = ad.DataDirectory;
			}
			else
			{
				filename = "C:\\Documents and Settings\\Alex Sample\\My Documents\\Visual Studio 2005\\Projects\\EQ2Login\\EQ2Login";
			}

			filename = filename + "\\" + loginscene;

			XmlDocument loginscene_file = new XmlDocument();
			loginscene_file.XmlResolver = null;
			loginscene_file.Load(filename);

			return loginscene_file;
		}

		/// <summary>
		/// Uses the deployed version when network deployed, otherwise 1.0. The result is written
		/// into the Generated stamp.
		/// </summary>
		public Version getVersion()
		{
			Version p;
			if(ApplicationDeployment.IsNetworkDeployed)
			{
				ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
				p = ad.CurrentVersion;
			}
			else p = new Version("1.0");
			return p;
		}

		string size {
			get {
				return String.Format("{0},{1}", width,height);
			}
		}

		/// <summary>
		/// Each button stores the toon's name, server, account and password, and its OnPress copies
		/// them into the login fields. The cursor then moves one column right; after every fourth
		/// button it wraps. From 4,150, buttons land at 4,150, 92,150, 180,150 and 268,150, and the
		/// fifth at 4,185.
		/// </summary>
		XmlNode MakeNode(Toon toon, XmlDocument doc)
		{
			XmlElement new_child = doc.CreateElement("Button");
			new_child.SetAttribute("LocalText",toon.name);
			new_child.SetAttribute("LocalTooltip",toon.server);
			new_child.SetAttribute("Location",
				String.Format("{0},{1}",toon_across,toon_down));
			new_child.SetAttribute("Name",toon.name);
			new_child.SetAttribute("OnPress","Parent.AutoplayChar.Text=(LocalText) Parent.AutoplayWorld.Text=(LocalToolTip) Parent.Password.Text=(Password) Parent.Username.Text=(Username)");
			new_child.SetAttribute("Password",toon.password);
			new_child.SetAttribute("ScrollExtent",size);
			new_child.SetAttribute("Size",size);
			new_child.SetAttribute("Style","/ButtonStyles.text_button_default");
			new_child.SetAttribute("Username",toon.account);

			if((++toon_count)%4==0)
			{
				toon_across = start_across;
				toon_down += height;
			}
			else toon_across += width;
			return new_child;
		}
		/// <summary>
		/// Same layout as the toon buttons, starting at 4,592. Pressing one clears the character
		/// and world fields and fills only the account and password. The "AC_" prefix keeps its
		/// Name apart from toon buttons.
		/// </summary>
		XmlNode MakeNode(eq2account account, XmlDocument doc)
		{
			XmlElement new_child = doc.CreateElement("Button");
			new_child.SetAttribute("LocalText",account.username);
			new_child.SetAttribute("Location",
				String.Format("{0},{1}",account_across,account_down));
			new_child.SetAttribute("Name","AC_"+account.username);
			new_child.SetAttribute("OnPress","Parent.AutoplayChar.Text='' Parent.AutoplayWorld.Text='' Parent.Password.Text=(Password) Parent.Username.Text=(Accountname)");
			new_child.SetAttribute("Password",account.password);
			new_child.SetAttribute("ScrollExtent",size);
			new_child.SetAttribute("Size",size);
			new_child.SetAttribute("Style","/ButtonStyles.text_button_default");
			new_child.SetAttribute("Accountname",account.username);

			if((++account_count)%4==0)
			{
				account_across = start_across;
				account_down += height;
			}
			else account_across += width;
			return new_child;
		}

		/// <summary>
		/// Returns null when no candidate file is found or the XML fails to parse, so the
		/// constructor then loads no toons.
		/// </summary>
		XmlElement GetElement(EQ2FilePath file)
		{
			// EQ2 now uses ".../UI/{name}/eq2ui_loginscene.xml" instead of ".../UI/eq2ui_loginscene.xml" for generated UIs - and Default has no name
			file = GetLatestPath(file);
			XmlElement loginscene_element = null;

			if(file !=null)
			{
				XmlTextReader doc_reader = new XmlTextReader(file.ToString());
				doc_reader.XmlResolver = null;
				try
				{
					XmlDocument doc = new XmlDocument();
					try 
					{
						doc.Load(doc_reader);
						loginscene_element = doc.DocumentElement;
					} 
					catch 
					{
					}
				}
				finally
				{
					if (doc_reader!=null) doc_reader.Close();
				}
			}
			return loginscene_element;
		}

		/// <summary>
		/// If the given file already carries a Generated stamp, it is used as is. Otherwise every
		/// skin folder except "Default" is tried, and the one with the latest stamp wins. If skin A
		/// is stamped earlier than skin B, B is returned; on a tie the first folder found is kept.
		/// With no stamped folder the result is null.
		/// </summary>
		EQ2FilePath GetLatestPath(EQ2FilePath file)
		{
			DateTime? isGenerated;
			if(IsGenerated(file).HasValue) return file; // EQ2 updated - no need to examine other folders
			
			// otherwise...find out what skin the EQ2 Login Window is based on currently
			// have out, the current UI folder
			string current_folder = file.Root + @"\" + file.Subdir;
			// enumerate through all possible skins, checking if they were created by EQ2Login
			// remember the newest one
			DirectoryInfo current_dir = new DirectoryInfo(current_folder);
			DirectoryInfo[] folders = current_dir.GetDirectories();
			EQ2FilePath latest = null;
			DateTime? latestdate = null;

			foreach(DirectoryInfo d in folders)
			{
				string name = d.Name;
				if (name != "Default")
				{
					EQ2FilePath new_file = (EQ2FilePath)file.Clone();
					new_file.Skin = name;
					if((isGenerated = IsGenerated(new_file)).HasValue)
					{
						if(latest != null && isGenerated <= latestdate) continue;
						latest = new_file;
						latestdate = isGenerated;
					}
				}
			}
			return latest;
		}

		/// <summary>
		/// Returns null for a missing file, a document without a Generated element, or any load or
		/// parse error, including a missing "on" attribute. Otherwise it returns the parsed stamp.
		/// </summary>
		DateTime? IsGenerated(EQ2FilePath file)
		{
			// Test for the existence of the file...
			if(File.Exists(file.ToString()))
			{
				XmlTextReader doc_reader = new XmlTextReader(file.ToString());
				doc_reader.XmlResolver = null;
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(doc_reader);
					XmlElement loginscene_element = doc.DocumentElement;
					XmlNode generated = loginscene_element.SelectSingleNode("//Generated");
					if(generated == null) return null;
					return DateTime.Parse(generated.Attributes["on"].Value);
				}
				catch 
				{
					return null;
				}
				finally
				{
					if (doc_reader!=null) doc_reader.Close();
				}
			}
			return null;
		}
	}
}
