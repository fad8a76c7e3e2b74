using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FirmwareDownloader.Tests
{
	/// <summary>
	/// Runs the stand-in of stubs/ on the sample catalogue, at the port App.config names, while
	/// the tests run; prepares the program's Java class map as its start does.
	/// </summary>
	public sealed class StandIn : IDisposable
	{
		public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

		private Process process;

		public StandIn()
		{
			JavaObjectInputStream.RegisterTypes();
			Start(0);
		}

		public static string Catalogue
		{
			get
			{
				return Path.Combine(Root, "stubs", "catalogue");
			}
		}

		/// <summary>
		/// (Re)starts the stand-in; a rate in KB/s slows the service's answers.
		/// </summary>
		public void Start(int rate)
		{
			Stop();
			process = Java("-cp", Path.Combine(Root, "stubs", "out"), "FirmwareStandIn", Catalogue, "18461", rate.ToString());
			process.StandardOutput.ReadLine();
		}

		public void Stop()
		{
			if (process != null)
			{
				process.Kill();
				process.WaitForExit();
				process = null;
			}
		}

		public void Dispose()
		{
			Stop();
		}

		/// <summary>
		/// Writes, with java.io.ObjectOutputStream, the streams of JavaStreams.java into a new
		/// folder, and returns the folder.
		/// </summary>
		public static string WriteJavaStreams()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			using (Process java = Java("-cp", Path.Combine(Root, "stubs", "out"), Path.Combine(Root, "tests", "FirmwareDownloader.Tests", "JavaStreams.java"), folder))
			{
				java.WaitForExit();
				Assert.Equal(0, java.ExitCode);
			}
			return folder;
		}

		private static Process Java(params string[] args)
		{
			ProcessStartInfo info = new ProcessStartInfo("java", "\"" + string.Join("\" \"", args) + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			return Process.Start(info);
		}

		private static string FindRoot(string folder)
		{
			while (!Directory.Exists(Path.Combine(folder, "stubs")))
			{
				folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
			}
			return folder;
		}
	}

	[CollectionDefinition("stand-in")]
	public sealed class StandInCollection : ICollectionFixture<StandIn>
	{
	}
}
