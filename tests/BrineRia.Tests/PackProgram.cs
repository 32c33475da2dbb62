using System;
using System.IO;
using System.Security.Cryptography;
using BrineRia;

namespace BrineRia.Tests
{
	/// <summary>
	/// Runs BrineRia's jobs the way MainWindow's handlers join them, in a process of its own:
	/// Config reads config.txt beside the executable, so the tests start this exe from the output folder.
	/// </summary>
	public static class PackProgram
	{
		// Magic: MainWindow is a WPF window, which Mono can't load.
		public static readonly byte[] Magic = {
			0x23,0x89,0xed,0x33,0x14,0xbd,0x93,0x4b,0x8d,0xa9,0x5d,0x91,0x08,0xc5,0x32,0x35 };

		public static int Main(string[] args)
		{
			try
			{
				var cfg = new Config();
				// An optional third argument overrides ZipExecFile from config.txt; the tests use
				// this to make packing fail.
				if (args.Length > 2) cfg.ZipExecFile = args[2];
				// An unknown job prints nothing and still returns 0. With no arguments at all, the
				// IndexOutOfRangeException ends up in the catch below.
				switch (args[0])
				{
					case "config":
						Console.WriteLine("ZipExecFile=" + cfg.ZipExecFile);
						Console.WriteLine("CalculateCodeLine=" + cfg.CalculateCodeLine);
						Console.WriteLine("ReportCodeLineDetail=" + cfg.ReportCodeLineDetail);
						break;
					case "pack": Pack(cfg, args[1]); break;
					case "unpack": Unpack(cfg, args[1]); break;
				}
				return 0;
			}
			catch (Exception ex)
			{
				// Every failure becomes one "error=" line and exit code 1, which the tests read in
				// place of a stack trace.
				Console.WriteLine("error=" + ex.Message);
				return 1;
			}
		}

		static void Pack(Config cfg, string packdir)
		{
			var flag = new VsCopyFlag(Enum_VsCopyFlag.DiscardBin | Enum_VsCopyFlag.DiscardObj
				| Enum_VsCopyFlag.DiscardGit | Enum_VsCopyFlag.DiscardVsPx);
			flag.Config = cfg;
			var v = new VsFolder(Enum_VsFolder.Project, packdir);
			v.CopyCount(flag);
			Console.WriteLine("count=" + flag.Done);
			var dir = Directory.GetParent(v.Filename).FullName;
			var temp = Path.Combine(dir, Path.GetFileName(v.Filename) + "_Temp");
			// CopyCount has already added to Done, and CopyTo adds to it again, so Done is zeroed
			// in between. Otherwise "copied" would report 6 instead of 3.
			flag.Done = 0;
			v.CopyTo(temp, flag);
			Console.WriteLine("copied=" + flag.Done);
			var archive = Zip.ArchiveLocal(cfg, temp);
			Console.WriteLine("archive=" + Hash(archive));
			var dll = Path.Combine(dir, Path.GetFileName(v.Filename) + "_Enc.dll");
			// The tests expect the first 16 bytes of this file to equal Magic.
			using (var input = File.OpenRead(archive))
			using (var output = File.Create(dll))
				new StreamEncryptor().SaveEncryptedStream(Magic, input, output);
			Console.WriteLine("codeline=" + flag.CodeLine);
			using (var sw = new StreamWriter(Path.Combine(dir, Path.GetFileName(v.Filename) + "_CodeLine_Report.txt"), false))
				v.SaveReport(sw, 0);
			// The temp folder and the archive are removed only after the dll and the report are
			// written. If an earlier step throws, both are left on disk.
			Directory.Delete(temp, true);
			File.Delete(archive);
		}

		static void Unpack(Config cfg, string dll)
		{
			// The archive is written beside the dll, and its hash is printed so the tests can
			// compare it with the hash from pack.
			var archive = dll + "_Archived.7z";
			using (var input = File.OpenRead(dll))
			using (var output = File.Create(archive))
				new StreamDecryptor().LoadEncryptedStream(Magic, input, output);
			Console.WriteLine("archive=" + Hash(archive));
			Console.WriteLine("dir=" + Zip.UnarchiveLocal(cfg, archive));
		}

		/// <summary>
		/// Base64 of the file's SHA-256, so pack and unpack can be compared as plain text.
		/// </summary>
		static string Hash(string file)
		{
			using (var sha = SHA256.Create())
			using (var s = File.OpenRead(file))
				return Convert.ToBase64String(sha.ComputeHash(s));
		}
	}
}
