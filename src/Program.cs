using System;
using System.IO;
using System.Windows.Forms;

namespace EQ2Login
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Toons toons = new Toons();
			LoginScene scene;
			try
			{
				scene = new LoginScene(toons, new FolderBrowserDialog());
			}
			catch (FileNotFoundException) // the user cancelled, or would not have a custom UI made
			{
				return;
			}
			Application.Run(new MainForm(scene, toons));
		}
	}
}
