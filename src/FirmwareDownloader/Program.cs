/*
 * Runs the main window on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace FirmwareDownloader
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.Run(new MainWindow());
		}
	}
}
