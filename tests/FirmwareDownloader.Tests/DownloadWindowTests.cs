/*
 * Drives the download window end to end through the Ui helpers. Each test opens the main window
 * and then one release, presets a folder dialog's SelectedPath, and clicks a button. It then polls
 * with Ui.Until for status text or for message-box texts that a Dialogs scope records. Where a
 * Dialogs scope is given a function, that function picks each answer from the message text.
 * AssertUnpacked checks the unpacked layout and compares modem.sin byte for byte with the
 * catalogue copy.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace FirmwareDownloader.Tests
{
	/// <summary>
	/// The download window, opened from the main window, on the stand-in.
	/// </summary>
	[Collection("stand-in")]
	public sealed class DownloadWindowTests
	{
		/// <summary>
		/// Final message of a successful download or manual unpack. Download waits until this is
		/// the last recorded text.
		/// </summary>
		private const string Done = "固件已下载并解包成功!";

		/// <summary>
		/// Catalogue copy of release 34.2.A.0.33, kept under model and CDA folders. AssertUnpacked
		/// reads modem.sin from here as the expected bytes.
		/// </summary>
		private static readonly string Release = Path.Combine(StandIn.Catalogue, "A5101", "1300-1001", "34.2.A.0.33");

		private readonly StandIn standIn;

		/// <summary>
		/// Fixture shared by the collection, so tests that restart it never run in parallel with
		/// one another.
		/// </summary>
		public DownloadWindowTests(StandIn standIn)
		{
			this.standIn = standIn;
		}

		[Fact]
		public void DownloadsAReleaseIntoItsFolderAndUnpacksIt()
		{
			Ui.Run(delegate
			{
				string folder = Ui.NewFolder();
				Download(Ui.OpenRelease(Ui.OpenMainWindow(), "A5101", "1300-1001", "34.2.A.0.33"), folder, Done);
				// The download lands in a subfolder named from model, region text, CDA, release
				// and revision, not directly in the chosen folder.
				AssertUnpacked(Path.Combine(folder, "A5101_Customized DE_1300-1001_34.2.A.0.33_R5B"));
			});
		}

		[Fact]
		public void ReportsAndSkipsAFileTheServiceLacks()
		{
			Ui.Run(delegate
			{
				string folder = Ui.NewFolder();
				Dialogs dialogs = Download(Ui.OpenRelease(Ui.OpenMainWindow(), "A5101", "1300-1001", "34.1.A.2.10"), folder, Done);
				// The service lacks extra.sin for this release. The first dialog names it, yet the
				// download still ends with Done, leaving only kernel.sin.
				Assert.Contains("(extra.sin) is missing", dialogs.Texts[0]);
				Assert.Equal(new[] { "kernel.sin" }, Directory.GetFileSystemEntries(Path.Combine(folder, "A5101_Customized DE_1300-1001_34.1.A.2.10_R2A")).Select(Path.GetFileName));
			});
		}

		[Fact]
		public void CloseDuringADownloadCancelsItAndRemovesTheFolder()
		{
			// The finally restores Start(0), so later tests in the collection find the fixture as
			// before even if this test fails.
			standIn.Start(1);
			try
			{
				Ui.Run(delegate
				{
					string folder = Ui.NewFolder();
					DownloadWindow window = Ui.OpenRelease(Ui.OpenMainWindow(), "A5101", "1300-1001", "34.2.A.0.33");
					Label status = Ui.Get<Label>(window, "statusLabel");
					Ui.Get<FolderBrowserDialog>(window, "downloadFolderDialog").SelectedPath = folder;
					// The scope ends right after the click. The download keeps running while the
					// test polls the status label.
					using (new Dialogs())
					{
						Ui.Get<Button>(window, "downloadButton").PerformClick();
					}
					// Waits until a file transfer is under way, so Close meets a running download
					// and not an idle window.
					Ui.Until(() => status.Text.StartsWith("正在下载文件"));
					Ui.Get<Button>(window, "closeButton").PerformClick();
					Ui.Until(() => status.Text == "已取消下载!");
					// Cancelling removes everything written so far, yet the window stays open
					// rather than disposed.
					Assert.Empty(Directory.GetFileSystemEntries(folder));
					Assert.False(window.IsDisposed);
				});
			}
			finally
			{
				standIn.Start(0);
			}
		}

		[Fact]
		public void ManualCopiesTheUrlsThenUnpacksTheFilesOfAFolder()
		{
			Ui.Run(delegate
			{
				DownloadWindow window = Ui.OpenRelease(Ui.OpenMainWindow(), "A5101", "1300-1001", "34.2.A.0.33");
				string folder = Ui.NewFolder();
				// Each URL is fetched into a flat folder, with each file named after the URL's
				// last segment, which the manual unpack then matches.
				foreach (string url in CopyUrls(window))
				{
					new WebClient().DownloadFile(url, Path.Combine(folder, Path.GetFileName(url)));
				}
				// The prompts come first, so Done must be the last recorded text.
				Assert.Equal(Done, UnpackByHand(window, folder).Texts.Last());
				AssertUnpacked(folder);
			});
		}

		[Fact]
		public void ManualListsTheFilesMissingOrWrongBeforeUnpacking()
		{
			Ui.Run(delegate
			{
				DownloadWindow window = Ui.OpenRelease(Ui.OpenMainWindow(), "A5101", "1300-1001", "34.2.A.0.33");
				string folder = Ui.NewFolder();
				string[] urls = CopyUrls(window);
				// Skips the first URL so that exactly one file is missing.
				foreach (string url in urls.Skip(1))
				{
					new WebClient().DownloadFile(url, Path.Combine(folder, Path.GetFileName(url)));
				}
				string missing = Path.GetFileName(urls[0]);
				// The report names the missing file in parentheses.
				Assert.Contains("(" + missing + ")", UnpackByHand(window, folder).Texts.Last());
				// The missing file gets three wrong bytes, and byte 5 of the last file is
				// inverted. Both files now exist, but both fail the check.
				File.WriteAllBytes(Path.Combine(folder, missing), new byte[] { 1, 2, 3 });
				string last = Path.Combine(folder, Path.GetFileName(urls.Last()));
				byte[] part = File.ReadAllBytes(last);
				part[5] ^= 0xFF;
				File.WriteAllBytes(last, part);
				// The report lists one file per line after a heading line, hence Skip(1).
				string[] wrong = UnpackByHand(window, folder).Texts.Last().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
				Assert.Equal(new[] { missing, Path.GetFileName(last) }.OrderBy(name => name), wrong.OrderBy(name => name));
				Assert.Equal("解包中止!", Ui.Get<Label>(window, "statusLabel").Text);
			});
		}

		[Fact]
		public void UnpackingRefusesAZipEntryOutsideTheFolder()
		{
			Ui.Run(delegate
			{
				DownloadWindow window = Ui.OpenRelease(Ui.OpenMainWindow(), "A5101", "1300-1001", "34.2.A.0.33");
				string folder = Ui.NewFolder();
				string zip = Path.Combine(folder, "evil.zip");
				using (System.IO.Compression.ZipArchive archive = System.IO.Compression.ZipFile.Open(zip, ZipArchiveMode.Create))
				{
					archive.CreateEntry("../evil.txt");
				}
				// ExtractZip is called by name with an entry that climbs out of the target folder.
				// It must throw IOException and write nothing beside the folder.
				Assert.Throws<IOException>(() => Ui.Call(window, "ExtractZip", zip, Path.Combine(folder, "out")));
				Assert.False(File.Exists(Path.Combine(folder, "evil.txt")));
			});
		}

		/// <summary>
		/// Clicks Download inside a Dialogs scope and polls until the last recorded text equals
		/// last. The Dialogs object is returned, so callers can read earlier texts after the scope
		/// has ended.
		/// </summary>
		private static Dialogs Download(DownloadWindow window, string folder, string last)
		{
			Ui.Get<FolderBrowserDialog>(window, "downloadFolderDialog").SelectedPath = folder;
			using (Dialogs dialogs = new Dialogs())
			{
				Ui.Get<Button>(window, "downloadButton").PerformClick();
				Ui.Until(() => dialogs.Texts.LastOrDefault() == last);
				return dialogs;
			}
		}

		/// <summary>
		/// Manual, copying the URLs and not unpacking yet; returns the URLs from the clipboard.
		/// </summary>
		private static string[] CopyUrls(DownloadWindow window)
		{
			// The prompt with this opening text gets No, and every other prompt gets Yes.
			using (new Dialogs(text => text.StartsWith("你想要现在解包") ? "No" : "Yes"))
			{
				Ui.Get<Button>(window, "manualButton").PerformClick();
			}
			// The clipboard holds one URL per line. Empty entries are dropped, so a trailing
			// newline adds nothing.
			return Clipboard.GetText().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Manual, not copying the URLs, unpacking the files of the folder; waits until it ends.
		/// </summary>
		private static Dialogs UnpackByHand(DownloadWindow window, string folder)
		{
			Ui.Get<FolderBrowserDialog>(window, "manualFolderDialog").SelectedPath = folder;
			// Here the copy prompt gets No, and every other prompt, including the unpack prompt,
			// gets Yes.
			using (Dialogs dialogs = new Dialogs(text => text.StartsWith("你想要复制") ? "No" : "Yes"))
			{
				Ui.Get<Button>(window, "manualButton").PerformClick();
				// Close is re-enabled once the manual flow ends. Three recorded texts is the count
				// both the finished and the aborted paths reach.
				Ui.Until(() => Ui.Get<Button>(window, "closeButton").Enabled && dialogs.Texts.Count == 3);
				return dialogs;
			}
		}

		private static void AssertUnpacked(string folder)
		{
			// boot.zip is unpacked into boot/img. update.xml lists boot.zip, system.sin and
			// userdata.sin, but not modem.sin.
			Assert.Equal(new[] { "boot", "modem.sin", "system.sin", "update.xml", "userdata.sin" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).OrderBy(name => name));
			Assert.Equal(File.ReadAllBytes(Path.Combine(Release, "modem.sin")), File.ReadAllBytes(Path.Combine(folder, "modem.sin")));
			Assert.Equal(new[] { "boot.cfg", "boot.img" }, Directory.GetFiles(Path.Combine(folder, "boot", "img")).Select(Path.GetFileName).OrderBy(name => name));
			Assert.Equal(new[] { "boot.zip", "system.sin", "userdata.sin" }, XDocument.Load(Path.Combine(folder, "update.xml")).Root.Elements("file").Select(file => (string)file.Attribute("name")).OrderBy(name => name));
		}
	}
}
