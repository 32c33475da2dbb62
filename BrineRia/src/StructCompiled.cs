/*
 * Models a project directory as a tree that is built eagerly when a VsFolder is constructed,
 * tagging each subfolder and file with a kind. Packing walks the tree twice with one shared
 * VsCopyFlag. CopyCount first tallies files and, optionally, source lines; CopyTo then copies the
 * files. Both apply the same skip rules, so their Done totals match. SaveReport afterwards prints
 * the line counts that CopyCount gathered.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace BrineRia
{
	/// <summary>
	/// Shared state for one tree walk: the skip mask, a running file counter the caller resets, the
	/// file currently being copied for progress display, and the total line count.
	/// </summary>
	public class VsCopyFlag
	{
		Enum_VsCopyFlag e;
		int done;

		string copyingfile;
		Config config;

		int codeline;

		public VsCopyFlag(Enum_VsCopyFlag _e)
		{
			e = _e;
		}

		public Enum_VsCopyFlag E { get { return e; } }
		public int Done { get { return done; } set { done = value; } }
		public string CopyingFile { get { return copyingfile; } set { copyingfile = value; } }

		public Config Config { get { return config; } set { config = value; } }

		public int CodeLine { get { return codeline; } set { codeline = value; } }
	}

	public class VsFile
	{
		Enum_VsFile e;
		string filename;

		int codeline;

		public VsFile(Enum_VsFile _e, string _filename)
		{
			e = _e;
			filename = _filename;
		}

		public Enum_VsFile E { get { return e; } }
		public string Filename { get { return filename; } }

		public int CodeLine { get { return codeline; } }

		/// <summary>
		/// A skipped file adds nothing to Done, matching CopyTo. Lines are counted only when the
		/// config enables it; otherwise codeline keeps its earlier value, which is zero for a new
		/// file.
		/// </summary>
		public void CopyCount(VsCopyFlag flag)
		{
			if (e == Enum_VsFile.Pdb && (flag.E & Enum_VsCopyFlag.DiscardPdb) != 0) return;
			if (e == Enum_VsFile.VsPx && (flag.E & Enum_VsCopyFlag.DiscardVsPx) != 0) return;

			if (flag.Config?.CalculateCodeLine == true)
			{
				codeline = 0;
				// Only these extensions are read, and each line read adds one to both this file's
				// count and the shared total. A read error is swallowed, keeping the lines counted
				// up to that point.
				switch (Path.GetExtension(filename).ToUpper())
				{
					case ".H":
					case ".C":
					case ".CPP":
					case ".CS":
					case ".XML":
					case ".XAML":

						StreamReader sr = null;
						try
						{
							sr = new StreamReader(filename);
							while (!sr.EndOfStream)
							{
								sr.ReadLine();
								++flag.CodeLine;
								++codeline;
							}
						}
						catch (Exception)
						{
						}
						finally
						{
							sr?.Close();
						}
						break;
				}
			}
			++flag.Done;
		}

		public void CopyTo(string targetfilename, VsCopyFlag flag)
		{
			if (e == Enum_VsFile.Pdb && (flag.E & Enum_VsCopyFlag.DiscardPdb) != 0) return;
			if (e == Enum_VsFile.VsPx && (flag.E & Enum_VsCopyFlag.DiscardVsPx) != 0) return;

			flag.CopyingFile = filename;
			File.Copy(filename, targetfilename, true);
			++flag.Done;
		}

		/// <summary>
		/// Files with zero lines, including skipped and unread ones, are omitted. Indentation is
		/// one tab per level.
		/// </summary>
		public void SaveReport(StreamWriter sw, int level)
		{
			if (codeline == 0) return;

			for (int i = 0; i < level; ++i) sw.Write("\t");
			sw.WriteLine("{0} : {1}", Path.GetFileName(filename), codeline);
		}
	}

	public class VsFolder
	{
		Enum_VsFolder e;
		string filename;
		List<VsFolder> folders;
		List<VsFile> files;

		int codeline;

		/// <summary>
		/// Throws for an empty or missing path. A subfolder's kind depends on its parent's kind.
		/// Under Project, ".git" becomes Git, ".vs" becomes Vs and the rest become Item. Under
		/// Item, bin, obj and Properties get their own kinds and the rest become ItemSrc. ItemSrc
		/// folders nest as ItemSrc, and anything under the other kinds is Others. Names are
		/// compared case-insensitively through ToUpper.
		/// </summary>
		public VsFolder(Enum_VsFolder _e, string _filename)
		{
			e = _e;
			filename = _filename;
			folders = new List<VsFolder>();
			files = new List<VsFile>();

			if (string.IsNullOrEmpty(filename)) throw new ArgumentNullException("路径为空。");
			if (!Directory.Exists(filename)) throw new DirectoryNotFoundException("路径不存在。");

			foreach (var dir in Directory.GetDirectories(filename))
			{
				switch (e)
				{
					case Enum_VsFolder.Project:
						switch (Path.GetFileName(dir).ToUpper())
						{
							case ".GIT":
								folders.Add(new VsFolder(Enum_VsFolder.Git, dir));
								break;
							case ".VS":
								folders.Add(new VsFolder(Enum_VsFolder.Vs, dir));
								break;
							default:
								folders.Add(new VsFolder(Enum_VsFolder.Item, dir));
								break;
						}
						break;
					// Example: MyApp\Web\bin is Project → Item → ItemBin, so DiscardBin skips it.
					// MyApp\bin itself, however, is an Item and is not skipped.
					case Enum_VsFolder.Item:
						switch (Path.GetFileName(dir).ToUpper())
						{
							case "BIN":
								folders.Add(new VsFolder(Enum_VsFolder.ItemBin, dir));
								break;
							case "OBJ":
								folders.Add(new VsFolder(Enum_VsFolder.ItemObj, dir));
								break;
							case "PROPERTIES":
								folders.Add(new VsFolder(Enum_VsFolder.ItemProperties, dir));
								break;
							default:
								folders.Add(new VsFolder(Enum_VsFolder.ItemSrc, dir));
								break;
						}
						break;
					case Enum_VsFolder.ItemSrc:
						folders.Add(new VsFolder(Enum_VsFolder.ItemSrc, dir));
						break;

					default:
						folders.Add(new VsFolder(Enum_VsFolder.Others, dir));
						break;
				}
			}
			// A file's kind comes from its extension alone; unlisted extensions become Others.
			foreach (var file in Directory.GetFiles(filename))
			{
				switch (Path.GetExtension(file).ToUpper())
				{
					case ".BMP":
					case ".PNG":
					case ".JPG":
					case ".JPEG":
					case ".GIF":
						files.Add(new VsFile(Enum_VsFile.Image, file));
						break;
					case ".TXT":
						files.Add(new VsFile(Enum_VsFile.Text, file));
						break;
					case ".XML":
						files.Add(new VsFile(Enum_VsFile.Xml, file));
						break;
					case ".XAML":
						files.Add(new VsFile(Enum_VsFile.Xaml, file));
						break;
					case ".DLL":
						files.Add(new VsFile(Enum_VsFile.Dll, file));
						break;
					case ".PDB":
						files.Add(new VsFile(Enum_VsFile.Pdb, file));
						break;
					case ".CONFIG":
						files.Add(new VsFile(Enum_VsFile.XmlConfiguration, file));
						break;
					case ".CSPROJ":
						files.Add(new VsFile(Enum_VsFile.CsharpProject, file));
						break;
					case ".CS":
						files.Add(new VsFile(Enum_VsFile.CsharpCode, file));
						break;
					case ".VSPX":
						files.Add(new VsFile(Enum_VsFile.VsPx, file));
						break;
					default:
						files.Add(new VsFile(Enum_VsFile.Others, file));
						break;
				}
			}
		}

		public Enum_VsFolder E { get { return e; } }
		public string Filename { get { return filename; } }
		public IList<VsFolder> Folders { get { return folders; } }
		public IList<VsFile> Files { get { return files; } }

		public int CodeLine { get { return codeline; } }

		/// <summary>
		/// A skipped folder returns before resetting codeline, so its count stays zero and it drops
		/// out of the report. Otherwise its total is the sum of its children's counts, each taken
		/// after that child has been counted.
		/// </summary>
		public void CopyCount(VsCopyFlag flag)
		{
			if (e == Enum_VsFolder.ItemBin && (flag.E & Enum_VsCopyFlag.DiscardBin) != 0) return;
			if (e == Enum_VsFolder.ItemObj && (flag.E & Enum_VsCopyFlag.DiscardObj) != 0) return;
			if (e == Enum_VsFolder.Git && (flag.E & Enum_VsCopyFlag.DiscardGit) != 0) return;

			codeline = 0;
			foreach (var folder in folders)
			{
				folder.CopyCount(flag);
				codeline += folder.CodeLine;
			}
			foreach (var file in files)
			{
				file.CopyCount(flag);
				codeline += file.CodeLine;
			}
		}

		public void CopyTo(string newdir, VsCopyFlag flag)
		{
			if (e == Enum_VsFolder.ItemBin && (flag.E & Enum_VsCopyFlag.DiscardBin) != 0) return;
			if (e == Enum_VsFolder.ItemObj && (flag.E & Enum_VsCopyFlag.DiscardObj) != 0) return;
			if (e == Enum_VsFolder.Git && (flag.E & Enum_VsCopyFlag.DiscardGit) != 0) return;

			// Target directories are created on the way down, so a skipped folder leaves no empty
			// directory behind. Existing files at the target are overwritten.
			if (!Directory.Exists(newdir)) Directory.CreateDirectory(newdir);

			foreach (var folder in folders)
			{
				var tgtdir = Path.Combine(newdir, Path.GetFileName(folder.Filename));
				folder.CopyTo(tgtdir, flag);
			}
			foreach (var file in files)
			{
				var tgtfile = Path.Combine(newdir, Path.GetFileName(file.Filename));
				file.CopyTo(tgtfile, flag);
			}
		}

		/// <summary>
		/// Prints the folder line, then its children one level deeper at two spaces per level,
		/// omitting any subtree whose total is zero.
		/// </summary>
		public void SaveReport(StreamWriter sw, int level)
		{
			if (codeline == 0) return;

			for (int i = 0; i < level; ++i) sw.Write("  ");
			sw.WriteLine("{0} : {1}", Path.GetFileName(filename), codeline);
			foreach (var folder in folders)
				folder.SaveReport(sw, level + 1);
			foreach (var file in files)
				file.SaveReport(sw, level + 1);
		}

	}
}
