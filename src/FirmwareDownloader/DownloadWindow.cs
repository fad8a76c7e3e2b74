/*
 * Shows one firmware release and lets the user download, decrypt and unpack its files into a new
 * folder. Downloading is a chain of asynchronous HTTP requests: RequestNextPart asks for one part,
 * OnResponse opens the partial file, and OnRead appends bytes and, when a part ends, moves
 * partNumber and fileIndex forward and returns to the UI thread through ContinueDownload. Finished
 * files stay open in fileStreams, and the unpack worker later reads them, decrypts them, gunzips
 * them and extracts any zip. A manual path builds the same URLs for an outside download tool,
 * checks lengths and CRC-32 values, joins the parts and then runs the same unpack step. The
 * download callbacks, the progress display and the unpacker all share fileIndex, partNumber,
 * downloadedBytes and percent, and FinishDownload resets them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Media;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using FirmwareDownloader.Download;

namespace FirmwareDownloader
{
	/// <summary>
	/// Window for a single release; it handles one download or unpack at a time, and the button
	/// states enforce that.
	/// </summary>
	public sealed class DownloadWindow : Form
	{
		public DownloadWindow(Cda cda, Release release)
		{
			this.cda = cda;
			this.release = release;
			// totalSize is the sum of every file length, so the percent and remaining-time figures
			// cover the whole release rather than the current file.
			fileCount = release.Files.Length;
			foreach (FirmwareFile file in release.Files)
			{
				totalSize += (long)file.Length;
			}
			requestState = new RequestState();
			speedStopwatch = new Stopwatch();
			// Holds one slot per release file; a slot is filled once that file is complete on disk
			// and stays null for files that were skipped.
			fileStreams = new FileStream[fileCount];
			doneSound = new SoundPlayer(Resources.done);
			unpackWorker = new Worker(null);
			// The completion handler resets the UI after either a normal or a manual unpack,
			// because both run on this same worker.
			unpackWorker.Completed += OnUnpackCompleted;
			InitializeComponent();
			infoTextBox.Text = "设备: " + cda.ToString() + Environment.NewLine +
				"CDA: " + cda.Id + Environment.NewLine +
				"国家: " + cda.Market + Environment.NewLine +
				"运营商: " + cda.Operator + Environment.NewLine +
				"网络: " + release.Network + Environment.NewLine +
				"发布: " + release.Version + " / " + release.Revision + Environment.NewLine +
				"大小: " + FormatSize(totalSize);
		}

		private void DownloadWindow_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing is refused while unpacking, since the worker still has the files open and is
			// rewriting them.
			if (unpackWorker.IsBusy)
			{
				e.Cancel = true;
				return;
			}
			// Stops any pending request before the streams close, so no late callback writes into
			// a closed stream.
			requestState.Abort();
			CloseFileStreams();
		}

		private void CloseFileStreams()
		{
			for (int i = 0; i < fileStreams.Length; i++)
			{
				FileStream stream = fileStreams[i];
				if (stream != null)
				{
					stream.Close();
					// Clearing the slot lets this run more than once without closing a stream
					// twice.
					fileStreams[i] = null;
				}
			}
		}

		private void StartDownload(string folder)
		{
			manualButton.Enabled = false;
			downloadButton.Enabled = false;
			closeButton.Text = "取消";
			statusLabel.Text = "正在准备下载...";
			// Picks a folder that does not exist yet: if "X" exists it tries "X(1)", then "X(2)",
			// and so on, so an earlier download is never merged into.
			int suffix = 0;
			targetFolder = folder;
			while (Directory.Exists(targetFolder))
			{
				suffix++;
				targetFolder = folder + "(" + suffix.ToString() + ")";
			}
			try
			{
				Directory.CreateDirectory(targetFolder);
			}
			catch (UnauthorizedAccessException)
			{
				MessageBox.Show("你需要管理员权限来下载文件到该目录.", "警告!");
				FinishDownload(false);
				return;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "attention!");
				FinishDownload(false);
				return;
			}
			// Starts the first request with fileIndex 0 and partNumber 1, the values that
			// FinishDownload leaves behind.
			RequestNextPart();
		}

		/// <summary>
		/// Final step for every download, whether it succeeded or failed; it resets all progress
		/// counters so the next download starts clean.
		/// </summary>
		private void FinishDownload(bool success)
		{
			speedStopwatch.Reset();
			bytesSinceMeasure = 0L;
			bytesPerSecond = 0L;
			downloadedBytes = 0L;
			fileIndex = 0;
			partNumber = 1;
			percent = 0;
			requestState.Clear();
			progressBar.Value = 0;
			statusLabel.Text = success ? "已成功下载!" : "已取消下载!";
			if (success)
			{
				// When the auto-unpack box is unchecked, the user is asked instead, and the
				// dialog's answer is used in place of the checkbox.
				bool unpack = autoUnpackCheckBox.Checked;
				if (!unpack)
				{
					WindowState = FormWindowState.Normal;
					Activate();
					doneSound.Play();
					string message = "固件已经下载成功鸟!" + Environment.NewLine + "现在你可以进行解包固件了，或者稍后使用 \"手动\" 按钮来执行，但仅当这个固件是正在下载的!" + Environment.NewLine + Environment.NewLine + "你想现在解包固件吗?";
					unpack = MessageBox.Show(message, "已成功下载!", MessageBoxButtons.YesNo) == DialogResult.Yes;
				}
				if (unpack)
				{
					// Both are disabled while unpacking; OnUnpackCompleted turns them back on.
					autoUnpackCheckBox.Enabled = false;
					closeButton.Enabled = false;
					unpackWorker.Work = new WorkMethod(UnpackDownloaded);
					unpackWorker.Start();
					// Returns without calling ResetButtons, so the finished files stay open in
					// fileStreams for the unpacker to read.
					return;
				}
			}
			ResetButtons();
		}

		private void ResetButtons()
		{
			// Closing the streams releases the locks taken on the finished files.
			CloseFileStreams();
			manualButton.Enabled = true;
			downloadButton.Enabled = true;
			closeButton.Enabled = true;
			closeButton.Text = "关闭";
			closeButton.Focus();
		}

		private void RequestNextPart()
		{
			UpdateProgress();
			FirmwareFile file = release.Files[fileIndex];
			string id = file.Id.ToString();
			// The folder segment is the last three characters of the file id; for example, id
			// 12345 gives "common/1/file/345/12345". The id needs at least three characters.
			string path = "common/1/file/" + id.Substring(id.Length - 3) + "/" + file.Id;
			if (file.Parts.Length == 1)
			{
				// A file with one part is fetched whole; the token is computed over the relative
				// path alone, before serviceUrl and ".bin" are added.
				path = serviceUrl + path + "_" + ServiceToken.Compute(path) + ".bin";
			}
			else
			{
				// A file with several parts adds its chunk size and the 1-based part number, for
				// example "…/12345_1048576_2", and the token is computed over that longer path.
				path = path + "_" + file.ChunkSize + "_" + partNumber.ToString();
				path = serviceUrl + path + "_" + ServiceToken.Compute(path) + ".bin";
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(path));
			request.ContentType = "application/octet-stream";
			request.KeepAlive = false;
			request.Proxy = null;
			request.Timeout = 5000;
			// The shared RequestState holds the active request, so the close button and the form
			// closing handler can abort it.
			requestState.Request = request;
			request.BeginGetResponse(new AsyncCallback(OnResponse), requestState);
		}

		/// <summary>
		/// Runs on a thread-pool thread when the server answers. It opens the partial file on the
		/// first part only, then starts the read loop.
		/// </summary>
		private void OnResponse(IAsyncResult result)
		{
			RequestState state = (RequestState)result.AsyncState;
			try
			{
				HttpWebResponse response = (HttpWebResponse)state.Request.EndGetResponse(result);
				state.Response = response;
				if (downloadStream == null)
				{
					// The partial name is FILE_<id>.xfdownload; OnRead renames it once the file's
					// last part has arrived.
					string fileName = FilePrefix + release.Files[fileIndex].Id + "." + PartialExtension;
					// Append mode plus keeping the stream open across parts means every part of
					// one file is written onto the end of the same partial file.
					downloadStream = new FileStream(Path.Combine(targetFolder, fileName), FileMode.Append, FileAccess.Write);
				}
				response.GetResponseStream().BeginRead(state.Buffer, 0, state.Buffer.Length, new AsyncCallback(OnRead), state);
			}
			catch (WebException ex)
			{
				HandleWebError(ex);
			}
			catch (IOException ex)
			{
				HandleIoError(ex);
			}
		}

		/// <summary>
		/// Read loop: each completed read writes its bytes and starts the next read on the same
		/// buffer, until a read returns 0 at the end of the part.
		/// </summary>
		private void OnRead(IAsyncResult result)
		{
			RequestState state = (RequestState)result.AsyncState;
			try
			{
				bool refresh = false;
				if (!speedStopwatch.IsRunning)
				{
					speedStopwatch.Start();
				}
				Stream stream = state.Response.GetResponseStream();
				int read = stream.EndRead(result);
				if (read > 0)
				{
					downloadStream.Write(state.Buffer, 0, read);
					bytesSinceMeasure += read;
					// The speed is measured about once per second; for example, 300000 bytes in
					// 1200 ms gives 300000 * 1000 / 1200 = 250000 bytes per second.
					if (speedStopwatch.ElapsedMilliseconds >= 1000L)
					{
						speedStopwatch.Stop();
						bytesPerSecond = (long)(bytesSinceMeasure * 1000.0 / speedStopwatch.ElapsedMilliseconds);
						// A zero rate would divide by zero, so the old estimate is kept.
						if (bytesPerSecond > 0L)
						{
							remainingTime = TimeSpan.FromMilliseconds((totalSize - downloadedBytes) / bytesPerSecond * 1000L);
						}
						speedStopwatch.Reset();
						bytesSinceMeasure = 0L;
						refresh = true;
					}
					downloadedBytes += read;
					int previousPercent = percent;
					// Percent of the whole release; 512 MB done of 2048 MB gives 25. The display
					// refreshes only when this integer changes or a new speed is ready, which
					// avoids a UI call on every buffer.
					percent = (int)((double)downloadedBytes / totalSize * 100.0);
					if (previousPercent != percent)
					{
						refresh = true;
					}
					if (refresh)
					{
						UpdateProgress();
					}
					stream.BeginRead(state.Buffer, 0, state.Buffer.Length, new AsyncCallback(OnRead), state);
				}
				else
				{
					// End of this part's response. Next comes either the next part of the same
					// file, the first part of the next file, or the end of the download.
					speedStopwatch.Stop();
					state.Response.Close();
					if (partNumber == release.Files[fileIndex].Parts.Length)
					{
						if (downloadStream != null)
						{
							string partialPath = downloadStream.Name;
							// Removes ".xfdownload", the extension plus its dot, so
							// "FILE_123.xfdownload" becomes "FILE_123".
							string finalPath = partialPath.Substring(0, partialPath.Length - PartialExtension.Length - 1);
							downloadStream.Close();
							downloadStream = null;
							File.Move(partialPath, finalPath);
							// The finished file is reopened read-only and unshared, and stays open
							// in fileStreams until it is unpacked or ResetButtons closes it.
							fileStreams[fileIndex] = new FileStream(finalPath, FileMode.Open, FileAccess.Read, FileShare.None);
						}
						if (fileIndex == fileCount - 1)
						{
							// ContinueDownload moves back to the UI thread before FinishDownload
							// or the next request touches any controls.
							ContinueDownload(true);
							return;
						}
						fileIndex++;
						partNumber = 1;
					}
					else
					{
						partNumber++;
					}
					ContinueDownload(false);
				}
			}
			catch (WebException ex)
			{
				HandleWebError(ex);
			}
			catch (IOException ex)
			{
				HandleIoError(ex);
			}
		}

		/// <summary>
		/// Handles request and response failures. An HTTP error status skips the current file; any
		/// other failure deletes the whole target folder and ends the download.
		/// </summary>
		private void HandleWebError(WebException exception)
		{
			speedStopwatch.Stop();
			exception.Response?.Close();
			requestState.Response?.Close();
			if (downloadStream != null)
			{
				downloadStream.Close();
				if (exception.Status == WebExceptionStatus.ProtocolError)
				{
					// With an HTTP error status, only the partial file of the skipped file is
					// removed; files already finished are kept.
					File.Delete(downloadStream.Name);
				}
				downloadStream = null;
			}
			if (exception.Status != WebExceptionStatus.ProtocolError)
			{
				CloseFileStreams();
				Directory.Delete(targetFolder, true);
			}
			switch (exception.Status)
			{
			case WebExceptionStatus.ProtocolError:
			{
				FirmwareFile file = release.Files[fileIndex];
				string message = "WARNING: The file '" + FilePrefix + file.Id + "' (" + file.Name + ") is missing from Sony Mobile's server and will be skipped." + Environment.NewLine +
					"Proceed with caution!";
				ShowMessage(message, "Missing File!", MessageBoxButtons.OK);
				bytesPerSecond = 0L;
				// Counts the unfetched rest of the skipped file as done so the percent still
				// reaches 100. For example, a 250-byte file with 100-byte chunks that fails at
				// part 2 adds 250 - 100 = 150.
				downloadedBytes += (long)(file.Length - file.ChunkSize * (ulong)(partNumber - 1));
				percent = (int)((double)downloadedBytes / totalSize * 100.0);
				UpdateProgress();
				if (fileIndex == fileCount - 1)
				{
					ContinueDownload(true);
					return;
				}
				fileIndex++;
				partNumber = 1;
				ContinueDownload(false);
				return;
			}
			case WebExceptionStatus.Timeout:
				ShowMessage("错误: 请求超时!", null, MessageBoxButtons.OK);
				AbortDownload();
				return;
			case WebExceptionStatus.RequestCanceled:
				AbortDownload();
				return;
			default:
				ShowMessage("错误: 网络连接错误!", null, MessageBoxButtons.OK);
				AbortDownload();
				return;
			}
		}

		/// <summary>
		/// Disk or stream failures cannot be recovered from: the partial and finished files are
		/// closed and the target folder is removed before the abort.
		/// </summary>
		private void HandleIoError(IOException exception)
		{
			speedStopwatch.Stop();
			requestState.Response?.Close();
			if (downloadStream != null)
			{
				downloadStream.Close();
				downloadStream = null;
			}
			CloseFileStreams();
			Directory.Delete(targetFolder, true);
			ShowMessage("错误: 网络连接错误!", null, MessageBoxButtons.OK);
			AbortDownload();
		}

		/// <summary>
		/// Runs when the unpack worker finishes, either way; fileIndex is reset because UnpackFiles
		/// used it for progress.
		/// </summary>
		private void OnUnpackCompleted(object sender, WorkCompletedEventArgs e)
		{
			unpackWorker.Work = null;
			fileIndex = 0;
			progressBar.Value = 0;
			autoUnpackCheckBox.Enabled = true;
			ResetButtons();
			if (Form.ActiveForm != this)
			{
				WindowState = FormWindowState.Normal;
				Activate();
			}
			if (e.Canceled)
			{
				statusLabel.Text = "解包中止!";
				return;
			}
			doneSound.Play();
			statusLabel.Text = "已解包成功!";
			MessageBox.Show("固件已下载并解包成功!", "已解包成功!");
		}

		/// <summary>
		/// Writes the decompressed data beside the input, replacing its ".gz" with ".tmp", so
		/// "a.gz" becomes "a.tmp", and returns that path.
		/// </summary>
		private string DecompressGzip(string gzipPath)
		{
			string outputPath = gzipPath.Substring(0, gzipPath.Length - 3) + ".tmp";
			using (FileStream input = new FileStream(gzipPath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				using (GZipStream gzipStream = new GZipStream(input, CompressionMode.Decompress))
				{
					using (FileStream output = new FileStream(outputPath, FileMode.Create, FileAccess.Write, FileShare.None))
					{
						byte[] buffer = new byte[BufferSize];
						int read;
						while ((read = gzipStream.Read(buffer, 0, BufferSize)) > 0)
						{
							output.Write(buffer, 0, read);
						}
						output.Flush();
					}
				}
			}
			return outputPath;
		}

		private void ExtractZip(string zipPath, string destination)
		{
			using (ZipArchive zipArchive = ZipArchive.OpenOnFile(zipPath, FileMode.Open, FileAccess.Read, FileShare.Read, false))
			{
				byte[] buffer = new byte[BufferSize];
				// The trailing separator matters: it stops a sibling folder such as "out2" from
				// passing the prefix check meant for "out".
				string root = Path.GetFullPath(destination);
				if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					root += Path.DirectorySeparatorChar;
				}
				foreach (ZipArchive.ZipFileInfo zipFileInfo in zipArchive.Files)
				{
					string outputPath = Path.GetFullPath(Path.Combine(destination, zipFileInfo.Name));
					// Any entry whose full path resolves outside the destination, for example one
					// named "../x", makes the whole extraction throw.
					if (!outputPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
					{
						throw new IOException("Zip entry '" + zipFileInfo.Name + "' lies outside the destination folder.");
					}
					// An existing file with the same name is replaced.
					if (File.Exists(outputPath))
					{
						File.Delete(outputPath);
					}
					Directory.CreateDirectory(Path.GetDirectoryName(outputPath));
					using (Stream stream = zipFileInfo.GetStream(FileMode.Open, FileAccess.Read))
					{
						using (FileStream output = new FileStream(outputPath, FileMode.Create, FileAccess.Write, FileShare.None))
						{
							int read;
							while ((read = stream.Read(buffer, 0, BufferSize)) > 0)
							{
								output.Write(buffer, 0, read);
							}
							output.Flush();
						}
					}
				}
			}
		}

		/// <summary>
		/// Invoke waits for the result, so a worker thread blocks until the user closes the dialog.
		/// </summary>
		public DialogResult ShowMessage(string text, string caption = null, MessageBoxButtons buttons = MessageBoxButtons.OK)
		{
			if (this.InvokeRequired)
			{
				return (DialogResult)this.Invoke(new ShowMessageCallback(ShowMessage), new object[]
				{
					text,
					caption,
					buttons
				});
			}
			return MessageBox.Show(text, caption, buttons);
		}

		/// <summary>
		/// BeginInvoke does not wait, so worker threads can post status text without blocking.
		/// </summary>
		public void SetStatus(string text)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new SetStatusCallback(SetStatus), new object[]
				{
					text
				});
				return;
			}
			statusLabel.Text = text;
		}

		/// <summary>
		/// Every download step goes through here, so both the next request and FinishDownload
		/// always start on the UI thread.
		/// </summary>
		private void ContinueDownload(bool allDone)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ContinueDownloadCallback(ContinueDownload), new object[]
				{
					allDone
				});
				return;
			}
			if (allDone)
			{
				FinishDownload(true);
				return;
			}
			RequestNextPart();
		}

		private void AbortDownload()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new AbortDownloadCallback(AbortDownload));
				return;
			}
			// While the unpack worker is busy, a late network failure must not reset the shared
			// counters or buttons.
			if (!unpackWorker.IsBusy)
			{
				FinishDownload(false);
			}
		}

		private void UpdateProgress()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new UpdateProgressCallback(UpdateProgress));
				return;
			}
			// During unpacking the bar shows files started; with 4 files and fileIndex 1 it shows
			// 25.
			if (unpackWorker.IsBusy)
			{
				statusLabel.Text = "正在解包文件 " + (fileIndex + 1) + " / " + fileCount + "...";
				int value = (int)((float)fileIndex / fileCount * 100f);
				if (value != progressBar.Value)
				{
					progressBar.Value = value;
					return;
				}
			}
			else
			{
				statusLabel.Text = "正在下载文件 " + (fileIndex + 1) + " / " + fileCount + "...   " + percent + "%   (" + FormatSize(bytesPerSecond) + "/秒 - " + string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds) + " 剩余)";
				if (percent != progressBar.Value)
				{
					progressBar.Value = percent;
				}
			}
		}

		/// <summary>
		/// Builds every part URL the same way RequestNextPart does, so the user can download them
		/// with another tool and unpack them here.
		/// </summary>
		private void manualButton_Click(object sender, EventArgs e)
		{
			string[][] urls = new string[fileCount][];
			for (int i = 0; i < fileCount; i++)
			{
				FirmwareFile file = release.Files[i];
				string id = file.Id.ToString();
				string path = "common/1/file/" + id.Substring(id.Length - 3) + "/" + file.Id;
				int parts = file.Parts.Length;
				string[] fileUrls = new string[parts];
				if (parts == 1)
				{
					fileUrls[0] = serviceUrl + path + "_" + ServiceToken.Compute(path) + ".bin";
				}
				else
				{
					string prefix = path + "_" + file.ChunkSize + "_";
					for (int j = 0; j < parts; j++)
					{
						string partPath = prefix + (j + 1);
						fileUrls[j] = serviceUrl + partPath + "_" + ServiceToken.Compute(partPath) + ".bin";
					}
				}
				urls[i] = fileUrls;
			}
			if (MessageBox.Show("你想要复制加密固件的文件网址到剪切板中吗?", "复制网址?", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				StringBuilder stringBuilder = new StringBuilder();
				for (int i = 0; i < fileCount; i++)
				{
					string[] fileUrls = urls[i];
					for (int j = 0; j < fileUrls.Length; j++)
					{
						stringBuilder.AppendLine(fileUrls[j]);
					}
				}
				Clipboard.SetText(stringBuilder.ToString(), TextDataFormat.Text);
				string message = "固件地址已经复制到你的剪切板中." + Environment.NewLine + "使用任何下载工具将这些文件下载到相同目录." + Environment.NewLine + Environment.NewLine + "下载完成后，点击 \"OK\" 继续.";
				MessageBox.Show(message, "网址已复制!");
			}
			if (MessageBox.Show("你想要现在解包这些加密文件吗?", "解包?", MessageBoxButtons.YesNo) == DialogResult.Yes && manualFolderDialog.ShowDialog() == DialogResult.OK)
			{
				string selectedPath = manualFolderDialog.SelectedPath;
				if (!Directory.Exists(selectedPath))
				{
					MessageBox.Show("所选文件夹不存在!", "输入错误", MessageBoxButtons.OK);
					return;
				}
				for (int i = 0; i < fileCount; i++)
				{
					string[] fileUrls = urls[i];
					for (int j = 0; j < fileUrls.Length; j++)
					{
						// Keeps only the last URL segment, which is the file name expected in the
						// chosen folder.
						fileUrls[j] = Path.GetFileName(fileUrls[j]);
					}
				}
				targetFolder = selectedPath;
				StartManualUnpack(urls);
			}
		}

		private void StartManualUnpack(string[][] partNames)
		{
			autoUnpackCheckBox.Enabled = false;
			manualButton.Enabled = false;
			downloadButton.Enabled = false;
			closeButton.Enabled = false;
			closeButton.Text = "取消";
			unpackWorker.Work = delegate(Worker worker)
			{
				PrepareManualUnpack(worker, partNames);
			};
			unpackWorker.Start();
		}

		/// <summary>
		/// Runs on the worker thread. It finds each file either already joined or as its parts,
		/// checks length and CRC-32, renames and joins the parts, opens the results in fileStreams
		/// and then runs UnpackFiles.
		/// </summary>
		private void PrepareManualUnpack(Worker worker, string[][] partNames)
		{
			try
			{
				string[] joinedFiles = new string[fileCount];
				string[][] localParts = new string[fileCount][];
				SetStatus("正在初始化...");
				List<string> problems = new List<string>();
				for (int i = 0; i < fileCount; i++)
				{
					string[] names = partNames[i];
					int parts = names.Length;
					string baseName = FilePrefix + release.Files[i].Id;
					string joinedPath = Path.Combine(targetFolder, baseName);
					// If a joined FILE_<id> already exists, its part names are dropped and it is
					// checked against the whole file's length and CRC instead.
					if (File.Exists(joinedPath))
					{
						joinedFiles[i] = joinedPath;
						partNames[i] = null;
					}
					else
					{
						string[] targets = new string[parts];
						if (parts > 1)
						{
							for (int j = 0; j < parts; j++)
							{
								// Parts get 3-digit 1-based suffixes: "FILE_123.001",
								// "FILE_123.002" and so on; a single part is named FILE_<id>
								// directly.
								targets[j] = baseName + "." + (j + 1).ToString("D3");
							}
						}
						else
						{
							targets[0] = baseName;
						}
						localParts[i] = targets;
						for (int j = 0; j < parts; j++)
						{
							string sourcePath = Path.Combine(targetFolder, names[j]);
							string targetPath = Path.Combine(targetFolder, targets[j]);
							// An already renamed target wins and its source name is set to null;
							// otherwise the downloaded ".bin" name must exist, and if neither
							// exists the part is listed as missing.
							if (File.Exists(targetPath))
							{
								names[j] = null;
								targets[j] = targetPath;
							}
							else if (File.Exists(sourcePath))
							{
								names[j] = sourcePath;
								targets[j] = targetPath;
							}
							else
							{
								problems.Add(targets[j] + " (" + names[j] + ")");
							}
						}
					}
				}
				if (problems.Count > 0)
				{
					worker.Cancel(false);
					StringBuilder stringBuilder = new StringBuilder();
					stringBuilder.AppendLine("如下文件丢失:");
					stringBuilder.AppendLine();
					for (int i = 0; i < problems.Count; i++)
					{
						stringBuilder.AppendLine(problems[i]);
					}
					ShowMessage(stringBuilder.ToString(), "准备解包错误", MessageBoxButtons.OK);
				}
				else
				{
					SetStatus("正在验证校验...");
					FileChecksum checksum = new FileChecksum();
					for (int i = 0; i < fileCount; i++)
					{
						if (joinedFiles[i] == null)
						{
							string[] names = partNames[i];
							string[] targets = localParts[i];
							for (int j = 0; j < names.Length; j++)
							{
								// Uses the downloaded source when there is one, and otherwise the
								// target that already carries the local name.
								string path = names[j] ?? targets[j];
								using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
								{
									FirmwareFile.Part part = release.Files[i].Parts[j];
									if ((long)part.Length != stream.Length || part.Crc32 != checksum.Compute(stream))
									{
										problems.Add(Path.GetFileName(path));
									}
								}
							}
						}
						else
						{
							string path = joinedFiles[i];
							using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
							{
								FirmwareFile file = release.Files[i];
								if ((long)file.Length != stream.Length || file.Crc32 != checksum.Compute(stream))
								{
									problems.Add(Path.GetFileName(path));
								}
							}
						}
					}
					if (problems.Count > 0)
					{
						worker.Cancel(false);
						StringBuilder stringBuilder = new StringBuilder();
						stringBuilder.AppendLine("如下文件无效或者已损坏:");
						stringBuilder.AppendLine();
						for (int i = 0; i < problems.Count; i++)
						{
							stringBuilder.AppendLine(problems[i]);
						}
						ShowMessage(stringBuilder.ToString(), "Preparing to Unpack Error", MessageBoxButtons.OK);
					}
					else
					{
						SetStatus("正在准备解包文件...");
						for (int i = 0; i < fileCount; i++)
						{
							if (joinedFiles[i] == null)
							{
								string[] names = partNames[i];
								string[] targets = localParts[i];
								int parts = names.Length;
								if (parts > 1)
								{
									for (int j = 0; j < parts; j++)
									{
										string sourcePath = names[j];
										string targetPath = targets[j];
										if (sourcePath != null)
										{
											// Renaming happens only after every check has passed,
											// so a failed check leaves the folder as it was.
											File.Move(sourcePath, targetPath);
										}
									}
								}
								else
								{
									string sourcePath = names[0];
									string targetPath = targets[0];
									if (sourcePath != null)
									{
										File.Move(sourcePath, targetPath);
									}
									// A single part is already the whole file, so it can be opened
									// for unpacking right away.
									fileStreams[i] = new FileStream(targetPath, FileMode.Open, FileAccess.Read, FileShare.Read);
								}
							}
							else
							{
								fileStreams[i] = new FileStream(joinedFiles[i], FileMode.Open, FileAccess.Read, FileShare.None);
							}
						}
						byte[] buffer = new byte[BufferSize];
						int read;
						for (int i = 0; i < fileCount; i++)
						{
							if (joinedFiles[i] == null)
							{
								string[] targets = localParts[i];
								int parts = targets.Length;
								if (parts > 1)
								{
									// Turns the first part into the joined file by dropping its
									// 4-character suffix (for example "FILE_123.001" becomes
									// "FILE_123"), then appends parts 2 onward in order.
									string joinedPath = targets[0].Substring(0, targets[0].Length - 4);
									File.Move(targets[0], joinedPath);
									using (FileStream output = new FileStream(joinedPath, FileMode.Append, FileAccess.Write, FileShare.None))
									{
										output.Position = output.Length;
										for (int j = 1; j < parts; j++)
										{
											// DeleteOnClose removes each part as soon as it has
											// been appended.
											using (FileStream input = new FileStream(targets[j], FileMode.Open, FileAccess.Read, FileShare.None, BufferSize, FileOptions.DeleteOnClose))
											{
												while ((read = input.Read(buffer, 0, BufferSize)) > 0)
												{
													output.Write(buffer, 0, read);
												}
												output.Flush();
											}
										}
									}
									fileStreams[i] = new FileStream(joinedPath, FileMode.Open, FileAccess.Read, FileShare.None);
								}
							}
						}
						this.UnpackFiles(worker);
					}
				}
			}
			catch (Exception ex)
			{
				worker.Cancel(false);
				ShowMessage("解包发生未知错误!" + Environment.NewLine + (ex.InnerException ?? ex).Message, "准备解包错误", MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// For each open file it decrypts to ".tmp", deletes the encrypted file, renames the result
		/// to ".gz", decompresses it, and then either extracts the zip or renames the result to the
		/// release file name.
		/// </summary>
		private void UnpackFiles(Worker worker)
		{
			try
			{
				for (int i = 0; i < fileCount; i++)
				{
					fileIndex = i;
					this.UpdateProgress();
					FileStream encrypted = fileStreams[i];
					// Files skipped during download have no stream and produce no output.
					if (encrypted == null)
					{
						continue;
					}
					encrypted.Position = 0L;
					string encryptedPath = encrypted.Name;
					string directory = Path.GetDirectoryName(encryptedPath);
					string tempPath = encryptedPath + ".tmp";
					using (DecryptStream decryptor = new DecryptStream(encrypted))
					{
						using (FileStream output = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
						{
							byte[] buffer = new byte[BufferSize];
							int read;
							while ((read = decryptor.Read(buffer, 0, BufferSize)) > 0)
							{
								output.Write(buffer, 0, read);
							}
							output.Flush();
						}
					}
					File.Delete(encryptedPath);
					string gzipPath = encryptedPath + ".gz";
					File.Move(tempPath, gzipPath);
					tempPath = DecompressGzip(gzipPath);
					File.Delete(gzipPath);
					string outputPath = Path.Combine(directory, release.Files[fileIndex].Name);
					if (outputPath.EndsWith(".zip"))
					{
						if (File.Exists(outputPath))
						{
							File.Delete(outputPath);
						}
						File.Move(tempPath, outputPath);
						string updateXmlPath = null;
						XDocument previousUpdateXml = null;
						bool mergeUpdateXml = false;
						string bootZipPath = null;
						bool extractBoot = false;
						using (ZipArchive zipArchive = ZipArchive.OpenOnFile(outputPath, FileMode.Open, FileAccess.Read, FileShare.Read, false))
						{
							foreach (ZipArchive.ZipFileInfo zipFileInfo in zipArchive.Files)
							{
								// This pass happens before extraction: an update.xml already in
								// the folder from an earlier file is loaded and deleted so the new
								// one can be written, and boot.zip is noted for a second
								// extraction.
								switch (zipFileInfo.Name)
								{
								case "update.xml":
									updateXmlPath = Path.Combine(directory, zipFileInfo.Name);
									if (File.Exists(updateXmlPath))
									{
										previousUpdateXml = XDocument.Load(updateXmlPath);
										File.Delete(updateXmlPath);
										mergeUpdateXml = true;
									}
									break;
								case "boot.zip":
									bootZipPath = Path.Combine(directory, zipFileInfo.Name);
									extractBoot = true;
									break;
								}
							}
						}
						ExtractZip(outputPath, directory);
						File.Delete(outputPath);
						if (mergeUpdateXml)
						{
							XDocument updateXml = XDocument.Load(updateXmlPath);
							// Merging appends the earlier update.xml's root elements under the new
							// root, so several zip files add up to a single update.xml.
							updateXml.Root.Add(previousUpdateXml.Root.Elements());
							updateXml.Save(updateXmlPath);
						}
						if (extractBoot)
						{
							// boot.zip is unpacked into a "boot" subfolder and then deleted.
							ExtractZip(bootZipPath, Path.Combine(directory, "boot"));
							File.Delete(bootZipPath);
						}
						continue;
					}
					// For files that are not zips, an existing output is kept and the new copy is
					// thrown away.
					if (File.Exists(outputPath))
					{
						File.Delete(tempPath);
						continue;
					}
					File.Move(tempPath, outputPath);
				}
			}
			catch (Exception)
			{
				worker.Cancel(false);
				ShowMessage("解包发生未知错误!", "解包错误", MessageBoxButtons.OK);
			}
		}

		private void downloadButton_Click(object sender, EventArgs e)
		{
			if (downloadFolderDialog.ShowDialog() == DialogResult.OK)
			{
				string selectedPath = downloadFolderDialog.SelectedPath;
				if (!Directory.Exists(selectedPath))
				{
					MessageBox.Show("所选文件夹不存在!", "输入错误", MessageBoxButtons.OK);
					return;
				}
				// Replaces every character that is not allowed in file names or paths; operator
				// "A/B" becomes "A-B".
				Regex regex = new Regex(string.Format("[{0}]", Regex.Escape(new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()))));
				string folderName = cda.GetModelName() + "_" + regex.Replace(cda.Operator, "-") + "_" + cda.Id + "_" + release.Version + "_" + release.Revision;
				StartDownload(Path.Combine(selectedPath, folderName));
			}
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			// Closes only when nothing is unpacking and Abort returns false; a true result leaves
			// the window open.
			if (!unpackWorker.IsBusy && !requestState.Abort())
			{
				this.Close();
			}
		}

		private void button_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				this.Close();
			}
		}

		/// <summary>
		/// Uses the largest unit the size exceeds: 1536 is not above 1 GB or 1 MB but is above
		/// 1024, giving 1536 / 1024 = "1.5 KB".
		/// </summary>
		private static string FormatSize(long size)
		{
			string[] units = new string[]
			{
				"GB",
				"MB",
				"KB",
				"bytes"
			};
			// Starts from 1024^3, the divisor for the GB entry, and divides by 1024 at each step
			// down the list.
			long divisor = (long)Math.Pow(1024.0, units.Length - 1);
			int index = 0;
			while (index < units.Length)
			{
				if (size <= divisor)
				{
					divisor /= 1024L;
					index++;
				}
				else
				{
					return string.Format("{0:##.##} {1}", decimal.Divide(size, divisor), units[index]);
				}
			}
			// Reached when the size is not above 1 in bytes, for example 0.
			return "0 bytes";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.infoTextBox = new System.Windows.Forms.TextBox();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.statusLabel = new System.Windows.Forms.Label();
			this.autoUnpackCheckBox = new System.Windows.Forms.CheckBox();
			this.downloadButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.manualButton = new System.Windows.Forms.Button();
			this.downloadFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.manualFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.infoGroupBox.SuspendLayout();
			this.SuspendLayout();
			this.infoGroupBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.infoGroupBox.Controls.Add(this.infoTextBox);
			this.infoGroupBox.Location = new System.Drawing.Point(12, 7);
			this.infoGroupBox.Size = new System.Drawing.Size(510, 137);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.infoTextBox.BackColor = System.Drawing.Color.White;
			this.infoTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.infoTextBox.Font = new System.Drawing.Font("Courier New", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 177);
			this.infoTextBox.Location = new System.Drawing.Point(7, 14);
			this.infoTextBox.Multiline = true;
			this.infoTextBox.ReadOnly = true;
			this.infoTextBox.Size = new System.Drawing.Size(496, 114);
			this.infoTextBox.TabIndex = 0;
			this.infoTextBox.TabStop = false;
			this.infoTextBox.WordWrap = false;
			this.progressBar.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.progressBar.Location = new System.Drawing.Point(12, 173);
			this.progressBar.Size = new System.Drawing.Size(510, 23);
			this.progressBar.TabIndex = 0;
			this.statusLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.statusLabel.AutoSize = true;
			this.statusLabel.Location = new System.Drawing.Point(10, 154);
			this.statusLabel.Size = new System.Drawing.Size(195, 13);
			this.statusLabel.TabIndex = 0;
			this.statusLabel.Text = "你想要下载这个固件吗?";
			this.autoUnpackCheckBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.autoUnpackCheckBox.AutoSize = true;
			this.autoUnpackCheckBox.Checked = true;
			this.autoUnpackCheckBox.Location = new System.Drawing.Point(12, 205);
			this.autoUnpackCheckBox.Size = new System.Drawing.Size(75, 23);
			this.autoUnpackCheckBox.TabIndex = 3;
			this.autoUnpackCheckBox.Text = "自动解包";
			this.downloadButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.downloadButton.Location = new System.Drawing.Point(184, 207);
			this.downloadButton.Size = new System.Drawing.Size(75, 23);
			this.downloadButton.TabIndex = 0;
			this.downloadButton.Text = "下载";
			this.downloadButton.UseVisualStyleBackColor = true;
			this.downloadButton.Click += this.downloadButton_Click;
			this.downloadButton.KeyDown += this.button_KeyDown;
			this.closeButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.closeButton.Location = new System.Drawing.Point(275, 207);
			this.closeButton.Size = new System.Drawing.Size(75, 23);
			this.closeButton.TabIndex = 1;
			this.closeButton.Text = "关闭";
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += this.closeButton_Click;
			this.closeButton.KeyDown += this.button_KeyDown;
			this.manualButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.manualButton.Location = new System.Drawing.Point(447, 207);
			this.manualButton.Size = new System.Drawing.Size(75, 23);
			this.manualButton.TabIndex = 2;
			this.manualButton.Text = "手动";
			this.manualButton.UseVisualStyleBackColor = true;
			this.manualButton.Click += this.manualButton_Click;
			this.manualButton.KeyDown += this.button_KeyDown;
			this.manualFolderDialog.ShowNewFolderButton = false;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(534, 240);
			this.Controls.Add(this.manualButton);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.downloadButton);
			this.Controls.Add(this.autoUnpackCheckBox);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.infoGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = Resources.icon;
			this.MaximizeBox = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "XperiFirm下载器";
			this.FormClosing += this.DownloadWindow_FormClosing;
			this.infoGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Work delegate for unpacking after a download; the finished files are already open in
		/// fileStreams.
		/// </summary>
		private void UnpackDownloaded(Worker worker)
		{
			this.UnpackFiles(worker);
		}

		public const string FilePrefix = "FILE_";

		public const string PartialExtension = "xfdownload";

		public const int BufferSize = 4096;

		/// <summary>
		/// Base URL taken from application settings; RequestNextPart and manualButton_Click put it
		/// in front of each relative path.
		/// </summary>
		private static readonly string serviceUrl = ConfigurationManager.AppSettings["ServiceUrl"];

		private Cda cda;

		private Release release;

		private int fileCount;

		private long totalSize;

		private RequestState requestState;

		private Stopwatch speedStopwatch;

		private TimeSpan remainingTime;

		/// <summary>
		/// The partial file currently receiving parts; null between files.
		/// </summary>
		private FileStream downloadStream;

		private int fileIndex;

		/// <summary>
		/// Bytes received since the last speed sample; reset about once per second.
		/// </summary>
		private long bytesSinceMeasure;

		private long bytesPerSecond;

		private long downloadedBytes;

		private int percent;

		private string targetFolder = string.Empty;

		/// <summary>
		/// 1-based number of the part being fetched within the current file.
		/// </summary>
		private int partNumber = 1;

		private FileStream[] fileStreams;

		private SoundPlayer doneSound;

		private Worker unpackWorker;

		private IContainer components;

		private GroupBox infoGroupBox;

		private TextBox infoTextBox;

		private ProgressBar progressBar;

		private Label statusLabel;

		private CheckBox autoUnpackCheckBox;

		private Button downloadButton;

		private Button closeButton;

		private Button manualButton;

		private FolderBrowserDialog downloadFolderDialog;

		private FolderBrowserDialog manualFolderDialog;

		private delegate DialogResult ShowMessageCallback(string text, string caption, MessageBoxButtons buttons);

		private delegate void SetStatusCallback(string text);

		public delegate void ContinueDownloadCallback(bool allDone);

		public delegate void AbortDownloadCallback();

		public delegate void UpdateProgressCallback();
	}
}
