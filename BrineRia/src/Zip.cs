/*
 * Runs the external command-line archiver named by Config.ZipExecFile to pack a folder into a .7z
 * or to extract one, waiting for it to exit. Only one executable name is recognised; any other
 * throws.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace BrineRia
{
	public class Zip
	{
		public static string ArchiveLocal(Config cfg, string unarchivedir)
		{
			try
			{
				var p = new Process();

				var archivefile = unarchivedir + "_Archive.7z";

				int i = 0;
				string fmt;

				// Picks an unused name: "<dir>_Archive.7z", then "<dir>_Archive(1).7z", "(2)" and
				// so on.
				while (File.Exists(archivefile))
					archivefile = string.Format(
								fmt = "{0}_Archive({1}).7z",
								unarchivedir, ++i);

				// Matching uses only the upper-cased file name, so the configured path may point
				// to any folder.
				switch (Path.GetFileName(cfg.ZipExecFile).ToUpper())
				{
					case "HAOZIPC.EXE":
						var sbarg = new System.Text.StringBuilder();

						sbarg.Append(
							string.Format(
									"a -t7z \"{0}\"", archivefile));

						// append source file/dir
						sbarg.Append(
							string.Format(
									" \"{0}\"", unarchivedir));

						p.StartInfo.FileName = cfg.ZipExecFile;
						p.StartInfo.Arguments = sbarg.ToString();
						p.StartInfo.UseShellExecute = false;
						p.StartInfo.CreateNoWindow = true;
						p.Start();
						p.WaitForExit();
						p.Close();

						return archivefile;
					default:
						throw new Exception(string.Format("压缩器{0}不识别。", cfg.ZipExecFile));
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs whether or not archiving succeeded, ending any process found under the
				// archiver's name.
				var prs = Process.GetProcessesByName("HaoZipC.exe");
				foreach (var pr in prs) pr.Kill();
			}
		}

		public static string UnarchiveLocal(Config cfg, string archivefile)
		{
			try
			{
				// Appends underscores until the name is free, e.g. "x.7z_Unarchive_" when
				// "x.7z_Unarchive" exists. The folder is created before extraction into it.
				var unarchivedir = archivefile + "_Unarchive";

				while (Directory.Exists(unarchivedir)) unarchivedir += "_";
				Directory.CreateDirectory(unarchivedir);

				switch (Path.GetFileName(cfg.ZipExecFile).ToUpper())
				{
					case "HAOZIPC.EXE":
						var p = new Process();

						p.StartInfo.FileName = cfg.ZipExecFile;
						p.StartInfo.Arguments = string.Format("x \"{0}\" -o\"{1}\"", archivefile, unarchivedir);
						p.StartInfo.UseShellExecute = false;
						p.StartInfo.CreateNoWindow = true;
						p.Start();
						p.WaitForExit();
						p.Close();

						return unarchivedir;
					default:
						throw new Exception(string.Format("压缩器{0}不识别。", cfg.ZipExecFile));
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				var prs = Process.GetProcessesByName("HaoZipC.exe");
				foreach (var pr in prs) pr.Kill();
			}
		}
	}
}
