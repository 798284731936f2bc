// Stand-in for the ClickOnce deployment host (System.Deployment), which needs Windows:
// Mono's System.Deployment.dll is empty. It reports the program as deployed from the folder
// it runs from, with the program's own assembly version.
using System;
using System.Reflection;

namespace System.Deployment.Application
{
	public class ApplicationDeployment
	{
		static readonly ApplicationDeployment current = new ApplicationDeployment();

		public static bool IsNetworkDeployed
		{
			get { return true; }
		}

		public static ApplicationDeployment CurrentDeployment
		{
			get { return current; }
		}

		public string DataDirectory
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}

		public Version CurrentVersion
		{
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}
	}
}
