/*
 * Drives both directions of the tool. Packing copies a project folder tree to a temporary sibling
 * folder, archives it with an external archiver and encrypts the archive into "<name>_Enc.dll".
 * Unpacking decrypts such a file back to a .7z and extracts it. Packing runs on a background task
 * that reports progress through a shared WaitContext, which a modal WaitDialog polls. The task
 * sets Done in its finally block, so the dialog closes on success or failure.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Windows;

namespace BrineRia
{
	/// <summary>
	/// MainWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Written before the encrypted payload and skipped by its length when decrypting, so both
		/// directions must use the same array.
		/// </summary>
		public static byte[] ENCRYPTED_MAGIC = new byte[] {
				0x23,0x89,0xed,0x33,0x14,0xbd,0x93,0x4b,0x8d,0xa9,0x5d,0x91,0x08,0xc5,0x32,0x35
			};

		public MainWindow()
		{
			InitializeComponent();
		}

		private void BN_PackDir_Click(object sender, RoutedEventArgs e)
		{
			using (var fbd = new System.Windows.Forms.FolderBrowserDialog())
			{
				switch (fbd.ShowDialog())
				{
					case System.Windows.Forms.DialogResult.OK:
					case System.Windows.Forms.DialogResult.Yes:
						TX_PackDir.Text = fbd.SelectedPath;
						break;
				}
			}
		}

		private void BN_PackExec_Click(object sender, RoutedEventArgs e)
		{
			// DiscardPdb is not in this mask, so .pdb files are counted and copied.
			var vscpflag = new VsCopyFlag(
					Enum_VsCopyFlag.DiscardBin |
					Enum_VsCopyFlag.DiscardObj |
					Enum_VsCopyFlag.DiscardGit |
					Enum_VsCopyFlag.DiscardVsPx
				);
			var wc = new WaitContext();
			var wd = new WaitDialog(wc);

			var packdir = TX_PackDir.Text;
			wc.CopyFlag = vscpflag;

			var tsk = Task.Factory.StartNew(() =>
			{
				string rawpackdir = null;
				string archivefile = null;
				FileStream s_input = null;
				FileStream s_output = null;
				try
				{
					// Config is built inside the try, so a missing or bad config.txt ends up in
					// the catch's message box.
					var cfg = new Config();
					vscpflag.Config = cfg;

					vscpflag.CodeLine = 0;

					// count
					wc.Status = Enum_WaitStatus.CopyCounter;
					var v = new VsFolder(Enum_VsFolder.Project, packdir);
					vscpflag.Done = 0;
					// CopyCount must run before CopyTo because it fills FileCount, the denominator
					// for the dialog's copy progress. When enabled, it also gathers the line
					// counts the report uses.
					v.CopyCount(vscpflag);
					wc.FileCount = vscpflag.Done;

					// copy
					wc.Status = Enum_WaitStatus.Copying;
					var dir = Directory.GetParent(v.Filename).FullName;
					// For a project at C:\src\MyApp, the copy goes to C:\src\MyApp_Temp and the
					// result to C:\src\MyApp_Enc.dll.
					var rawpackparent = Path.Combine(dir, string.Format("{0}_Temp", 
													Path.GetFileName(v.Filename)));
					rawpackdir = rawpackparent;
					vscpflag.Done = 0;
					v.CopyTo(rawpackparent, vscpflag);

					// archive
					wc.Status = Enum_WaitStatus.Archiving;
					var archfile = Zip.ArchiveLocal(cfg, rawpackparent);
					archivefile = archfile;

					// encrypt
					wc.Status = Enum_WaitStatus.Encrypting;
					var vp_input = File.OpenRead(archfile);
					s_input = vp_input;
					var dllfile = Path.Combine(dir, 
							string.Format("{0}_Enc.dll",
								Path.GetFileName(v.Filename)));
					var vp_output = File.Create(dllfile);
					s_output = vp_output;
					var encryptor = new StreamEncryptor();
					encryptor.SaveEncryptedStream(ENCRYPTED_MAGIC, vp_input, vp_output);

					var ansb = new System.Text.StringBuilder();
					ansb.AppendLine(string.Format("生成到{0}", dllfile));
					if (cfg.CalculateCodeLine)
						ansb.AppendLine(string.Format("共输出代码行数：{0}", vscpflag.CodeLine));
					if (cfg.ReportCodeLineDetail)
					{
						var rptfile = Path.Combine(dir, string.Format("{0}_CodeLine_Report.txt", Path.GetFileName(v.Filename)));
						var sw = new StreamWriter(rptfile, false);
						v.SaveReport(sw, 0);
						sw.Close();

						ansb.AppendLine(string.Format("详细统计报告已生成：{0}。", rptfile));
					}
					
					MessageBox.Show(ansb.ToString());
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
				finally
				{
					// Cleanup deletes the temporary copy and the plain archive whichever step
					// failed. The status change comes last because it makes the dialog close.
					s_input?.Close();
					s_output?.Close();
					if (!string.IsNullOrEmpty(rawpackdir) && Directory.Exists(rawpackdir))
						Directory.Delete(rawpackdir, true);
					if (!string.IsNullOrEmpty(archivefile) && File.Exists(archivefile))
						File.Delete(archivefile);
					wc.Status = Enum_WaitStatus.Done;
				}
			});

			// Blocks this handler until the dialog closes, while the task keeps running.
			wd.ShowDialog();
        }

		private void BN_UnpackFile_Click(object sender, RoutedEventArgs e)
		{
			var dlg = new Microsoft.Win32.OpenFileDialog();
			dlg.Filter = "dll文件(*.dll)|*.dll";
			if (dlg.ShowDialog() == true)
				TX_UnpackFile.Text = dlg.FileName;
		}

		private void BN_UnpackExec_Click(object sender, RoutedEventArgs e)
		{
			string extfile = null;

			FileStream s_input = null;
			FileStream s_output = null;
			try
			{
				var cfg = new Config();

				var dllfile = TX_UnpackFile.Text;
				var vp_input = File.OpenRead(dllfile);
				s_input = vp_input;
				var extsfile = dllfile + "_Archived.7z";
				extfile = extsfile;
				var vp_output = File.Create(extsfile);
				s_output = vp_output;
				var decryptor = new StreamDecryptor();
				decryptor.LoadEncryptedStream(ENCRYPTED_MAGIC, vp_input, vp_output);
				// Closed before extraction so the decrypted archive is fully written before the
				// external archiver reads it. Nulling it keeps finally from closing it twice.
				vp_output.Close();
                s_output = null;
				var unarchivedir = Zip.UnarchiveLocal(cfg, extsfile);

				MessageBox.Show(string.Format("生成到{0}", unarchivedir));
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				s_input?.Close();
				s_output?.Close();
			}
        }
	}
}
