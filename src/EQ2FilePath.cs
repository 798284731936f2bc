using System;
using System.IO;

namespace EvvaRo.EQ2.FilePath
{
	/// <summary>
	/// A file in an EQ2 UI skin: {root}/{subdir}/{skin}/{filename}.
	/// The subdir may come with or without its trailing slash ("UI/" from eq2.ini, "UI" from CreateUI).
	/// </summary>
	public class EQ2FilePath : ICloneable
	{
		string root;
		string subdir;
		string skin;
		string filename;

		public EQ2FilePath(string root, string subdir, string skin, string filename)
		{
			this.root = root;
			this.subdir = subdir;
			this.skin = skin;
			this.filename = filename;
		}

		public string Root
		{
			get { return root; }
		}
		public string Subdir
		{
			get { return subdir; }
		}
		public string Skin
		{
			get { return skin; }
			set { skin = value; }
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		public override string ToString()
		{
			return Path.Combine(root, subdir, skin, filename);
		}
	}
}
