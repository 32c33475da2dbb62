/*
 * Loads settings from config.txt beside the executable when constructed, assigning each
 * "name=value" line to the public property of exactly that name by reflection. The file must
 * exist, or the constructor throws.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

namespace BrineRia
{
	public class Config
	{
		private string zipexecfile;
		private bool calculatecodeline = false;
		private bool reportcodelinedetail = false;

		public Config()
		{
			var cfgtype = typeof(Config);

			var exedir = Directory.GetParent(Application.ExecutablePath).FullName;
			var cfgfile = Path.Combine(exedir, "config.txt");
			using (var sr = new StreamReader(cfgfile))
			{

				while (!sr.EndOfStream)
				{
					var line = sr.ReadLine();

					// name=value
					var eqidx = line.IndexOf('=');
					if (eqidx < 0) continue;

					// Splits at the first '=', so "ZipExecFile=a=b" yields the value "a=b"; lines
					// without '=' and names matching no property are skipped.
					var name = line.Substring(0, eqidx).Trim();
					var value = line.Substring(eqidx + 1).Trim();
					var prop = cfgtype.GetProperty(name);
					if (prop == null) continue;

					// Properties of types other than string, int and bool are left unchanged; a
					// malformed int or bool value throws.
					if (prop.PropertyType == typeof(string))
						prop.SetValue(this, value);
					else if (prop.PropertyType == typeof(int))
						prop.SetValue(this, int.Parse(value));
					else if (prop.PropertyType == typeof(bool))
						prop.SetValue(this, bool.Parse(value));
				}

			}
		}

		public string ZipExecFile { get { return zipexecfile; } set { zipexecfile = value; } }

		public bool CalculateCodeLine { get { return calculatecodeline; } set { calculatecodeline = value; } }
		public bool ReportCodeLineDetail { get { return reportcodelinedetail; } set { reportcodelinedetail = value; } }
	}
}
