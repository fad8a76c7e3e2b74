using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.Controls;

namespace FirmwareDownloader.Tests
{
	/// <summary>
	/// Drives the program's windows as its UI thread would.
	/// </summary>
	internal static class Ui
	{
		/// <summary>
		/// Runs a test's body with WinForms' synchronization context, as the program's UI thread
		/// has it, then closes the windows left open once their work has ended.
		/// </summary>
		public static void Run(Action body)
		{
			SynchronizationContext saved = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			try
			{
				body();
			}
			finally
			{
				foreach (MainWindow form in Application.OpenForms.OfType<MainWindow>().ToArray())
				{
					Until(() => !Get<MainWindowEngine>(form, "engine").IsBusy);
				}
				foreach (Form form in Application.OpenForms.Cast<Form>().OrderBy(form => form is MainWindow).ToArray())
				{
					form.Dispose();
				}
				SynchronizationContext.SetSynchronizationContext(saved);
			}
		}

		/// <summary>
		/// Pumps the UI thread's messages until done holds.
		/// </summary>
		public static void Until(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.Elapsed > TimeSpan.FromSeconds(60))
				{
					throw new TimeoutException();
				}
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Opens the main window and waits until it has loaded the device tree.
		/// </summary>
		public static MainWindow OpenMainWindow()
		{
			MainWindow form = new MainWindow();
			form.Show();
			Until(() => !Get<MainWindowEngine>(form, "engine").IsBusy);
			return form;
		}

		/// <summary>
		/// Selects a model in the tree, as a click on its device and then on it does, and waits
		/// for its CDAs.
		/// </summary>
		public static CdaListView SelectModel(MainWindow form, string model)
		{
			FlatTreeView tree = Get<FlatTreeView>(form, "deviceTree");
			tree.SelectedNode = Node(tree, model).Parent;
			tree.SelectedNode = Node(tree, model);
			Until(() => !Get<MainWindowEngine>(form, "engine").IsBusy);
			return Get<CdaListView>(form, "cdaList");
		}

		/// <summary>
		/// Selects a CDA's row and waits for its releases.
		/// </summary>
		public static ReleaseListBox SelectCda(MainWindow form, string cda)
		{
			Row(Get<CdaListView>(form, "cdaList"), cda).Selected = true;
			Until(() => !Get<MainWindowEngine>(form, "engine").IsBusy);
			return Get<ReleaseListBox>(form, "releaseList");
		}

		/// <summary>
		/// Picks a release of a model's CDA in the main window, which opens its download window.
		/// </summary>
		public static DownloadWindow OpenRelease(MainWindow form, string model, string cda, string release)
		{
			SelectModel(form, model);
			ReleaseListBox releases = SelectCda(form, cda);
			releases.SelectedItem = releases.Items.Cast<Release>().Single(item => item.Version == release);
			return Application.OpenForms.OfType<DownloadWindow>().Single();
		}

		public static TreeNode Node(FlatTreeView tree, string text)
		{
			return tree.Nodes.Cast<TreeNode>().SelectMany(category => new[] { category }.Concat(category.Nodes.Cast<TreeNode>().SelectMany(device => new[] { device }.Concat(device.Nodes.Cast<TreeNode>())))).Single(node => node.Text == text);
		}

		public static ListViewItem Row(ListView list, string id)
		{
			return list.Items.Cast<ListViewItem>().Single(item => item.Text == id);
		}

		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			return folder;
		}

		public static T Get<T>(object owner, string field)
		{
			return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		public static object Call(object owner, string method, params object[] args)
		{
			try
			{
				return owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
		}
	}

	/// <summary>
	/// Answers the message boxes and folder dialogs that open while it lives, as a person would:
	/// a message box with the button answer gives for its text (OK where it has no such button), a folder dialog
	/// with OK on the path set before it opened. Keeps the texts of the message boxes.
	/// </summary>
	internal sealed class Dialogs : IDisposable
	{
		public readonly List<string> Texts = new List<string>();

		private readonly HashSet<Form> answered = new HashSet<Form>();

		private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

		public Dialogs(Func<string, string> answer = null)
		{
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(form => !(form is DownloadWindow || form is MainWindow) && !answered.Contains(form)).ToArray())
				{
					FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
					string button = "OK";
					if (text != null)
					{
						Texts.Add((string)text.GetValue(dialog));
						button = answer == null ? "OK" : answer(Texts.Last());
					}
					answered.Add(dialog);
					Button[] buttons = dialog.Controls.OfType<Button>().ToArray();
					(buttons.FirstOrDefault(item => item.Text == button) ?? buttons.Single(item => item.Text == "OK")).PerformClick();
				}
			};
			timer.Start();
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
