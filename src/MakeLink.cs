/*
 * Creates Windows shell shortcut files and checks for existing ones in a single folder, chosen at
 * construction and by default the user's desktop. Exists and every Create overload work on that
 * one folder.
 */
using System;
using System.IO;
using MSjogren.Samples.ShellLink;
using System.Diagnostics;

namespace EQ2Login {
    class MakeLink {
	    private string link_location;
	    public MakeLink(string location) {
		    link_location = location;
	    }
	    public MakeLink() {
		    link_location = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
	    }
	    public bool Exists(string destination) {
            DirectoryInfo di = new DirectoryInfo(link_location);
            // Only .lnk files directly in the folder are examined; subfolders are skipped.
            FileInfo[] filenames = di.GetFiles("*.lnk",SearchOption.TopDirectoryOnly);
		    foreach (FileInfo filename in filenames) {
			    using (ShellShortcut sl = new ShellShortcut(filename.FullName)) {
				    // Targets are compared case-insensitively, and the first match ends the scan.
				    if (String.Compare(destination,sl.Path,true) ==0) return true;
			    }
		    }
		    return false;
	    }
	    public void Create(string linkname,string destination,string description,string working_dir) {
		    ShellShortcut link;
		    // The using block disposes the shortcut after Save has written the file.
		    using (link = new ShellShortcut(link_location + "\\" + linkname)) {
			    link.Path = destination;
			    link.WorkingDirectory = working_dir;
			    link.Arguments = "";
			    link.Description = description;
			    // The icon is the first icon of the target file itself.
			    link.IconPath = destination;
			    link.IconIndex = 0;
			    link.WindowStyle = ProcessWindowStyle.Normal;
			    link.Save();
		    }
	    }
	    public void Create(string linkname,string destination,string description) {
		    // The working directory defaults to the target's folder, so C:\Games\run.exe gives
		    // C:\Games.
		    FileInfo fi = new FileInfo(destination);
		    Create(linkname,destination,description,fi.DirectoryName);
	    }
	    public void Create(string linkname,string destination) {
		    Create(linkname,destination,"");
	    }
    }
}
