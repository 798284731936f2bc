/*
 * Wraps one registry key under a hive, creating the key and any missing ancestors when it is
 * absent. The constructors open it through open_recursive, and GetValue and SetValue then read and
 * write named values on it. After Close or finalization the key is null, so reads and writes throw
 * ArgumentNullException.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EvvaRo.Utilities.EasyRegistry
{
	class EasyRegistry
	{
		RegistryKey key = null;
		public EasyRegistry(RegistryKey hive, string name)
		{
			// Supposedly, automatically creates if not present
			key = open_recursive(hive, name, false);
		}
		public EasyRegistry(RegistryKey hive, string name, bool writable)
		{
			key = open_recursive(hive, name, writable);
		}
		public object GetValue(string name, object defaultValue)
		{
			if (key == null || name == null)
				throw new ArgumentNullException();

			object val = this.GetValue(name);

			if (val == null) val = defaultValue;

			return val;
		}

		public object GetValue(string name)
		{
			if (key == null || name == null)
				throw new ArgumentNullException();

			return key.GetValue(name);
		}

		public void SetValue(string name, object value)
		{
			if (key == null || name == null)
			 	throw new ArgumentNullException();
				
			key.SetValue(name, value);	
		}

		/// <summary>
		/// A path that won't open is split at its last backslash, so "A\B\C" becomes "A\B" and "C".
		/// The parent opens writable by recursion, creating its own ancestors, then the child is
		/// created and the full path reopens with the requested access. A missing name with no
		/// backslash throws.
		/// </summary>
		private RegistryKey open_recursive(RegistryKey hive, string name, bool writable)
		{
			RegistryKey ret = hive.OpenSubKey(name, writable);

			if (ret == null)
			{
				int sep = name.LastIndexOf('\\');
				if (sep < 0)
					throw new ArgumentException("Error in open_recursive");

				string parent = name.Substring(0, sep);
				string child  = name.Substring(sep + 1);
				
				RegistryKey par = open_recursive(hive, parent, true);
				par.CreateSubKey(child).Close();
				par.Close();
				
				ret = hive.OpenSubKey(name, writable);
			}
				
			return ret;
		}
		
		protected virtual void Dispose()
		{
			if (key != null)
			{
				key.Close();
				// Nulling the field makes a second Close or the finalizer skip closing again.
				key = null;
			}
		}
		public void Close()
		{
			Dispose();
		}
		~EasyRegistry()
		{
			Dispose();
		}
		
		public static void TestClass()
		{
			EasyRegistry test = new EasyRegistry(Registry.LocalMachine,
			     "SOFTWARE\\Test\\Thing\\Other Thing\\Fred",
				 true);

			test.SetValue("Wilma", "Barney");
			string result = (string)test.GetValue("Wilma", "Default Value");
			if (result == null) result = "null";
			MessageBox.Show(result);
			
			test.Close();
		}
	}
}
