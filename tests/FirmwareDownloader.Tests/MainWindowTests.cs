/*
 * Checks the main window's device tree, CDA list and release list against the data StandIn serves,
 * using the same Ui helpers. Selecting tree nodes drives expansion and model selection. Selecting
 * a model fills the CDA list, which tests poll for, and the check-all button runs the engine until
 * IsBusy clears. Tests that call Start or Stop on the shared fixture restore it with Start(0) in
 * finally, so the rest of the collection still finds it as before.
 */
using System.Linq;
using System.Windows.Forms;
using App.Controls;
using Xunit;

namespace FirmwareDownloader.Tests
{
	/// <summary>
	/// The main window, with its engine, on the stand-in.
	/// </summary>
	[Collection("stand-in")]
	public sealed class MainWindowTests
	{
		private readonly StandIn standIn;

		public MainWindowTests(StandIn standIn)
		{
			this.standIn = standIn;
		}

		[Fact]
		public void LoadsTheTreeWithCategoriesExpandedIconsAndTags()
		{
			Ui.Run(delegate
			{
				FlatTreeView tree = Ui.Get<FlatTreeView>(Ui.OpenMainWindow(), "deviceTree");
				// Only the categories sit at the top level, and all of them are expanded on load.
				Assert.Equal(new[] { "Smartphone", "Tablet" }, tree.Nodes.Cast<TreeNode>().Select(node => node.Text));
				Assert.All(tree.Nodes.Cast<TreeNode>(), node => Assert.True(node.IsExpanded));
				string[] names = { "Smartphone", "Aster 5", "Aster 3", "A5102", "A1102" };
				FlatTreeView.FlatTreeNode[] nodes = names.Select(name => (FlatTreeView.FlatTreeNode)Ui.Node(tree, name)).ToArray();
				// Icon keys and tags are set per node. For example, the category has no tag, and
				// A1102 uses icon global with a null tag. Each key must exist in that node's own
				// ImageList.
				Assert.Equal(new[] { "smartphone", "new", "dot", "jp", "global" }, nodes.Select(node => node.IconKey));
				Assert.All(nodes, node => Assert.True(node.IconList.Images.ContainsKey(node.IconKey)));
				Assert.Equal(new object[] { null, "AS5", "AS3", "Dual", null }, nodes.Select(node => node.Tag));
			});
		}

		[Fact]
		public void SelectingADeviceOpensItAndClosesTheOneOpenBefore()
		{
			Ui.Run(delegate
			{
				FlatTreeView tree = Ui.Get<FlatTreeView>(Ui.OpenMainWindow(), "deviceTree");
				tree.SelectedNode = Ui.Node(tree, "Aster 5");
				// Selecting a device expands it. Selecting another device collapses the one
				// expanded before.
				Assert.True(Ui.Node(tree, "Aster 5").IsExpanded);
				tree.SelectedNode = Ui.Node(tree, "Aster 1");
				Assert.False(Ui.Node(tree, "Aster 5").IsExpanded);
				Assert.True(Ui.Node(tree, "Aster 1").IsExpanded);
			});
		}

		[Fact]
		public void ADeviceWithOneModelSelectsThatModelAndLoadsItsCdas()
		{
			Ui.Run(delegate
			{
				MainWindow form = Ui.OpenMainWindow();
				FlatTreeView tree = Ui.Get<FlatTreeView>(form, "deviceTree");
				tree.SelectedNode = Ui.Node(tree, "Aster 3");
				// Selecting a device with a single model moves the selection on to that model.
				Assert.Same(Ui.Node(tree, "A3101"), tree.SelectedNode);
				CdaListView cdas = Ui.Get<CdaListView>(form, "cdaList");
				// Polls for both the two rows and Enabled before reading the country column.
				Ui.Until(() => cdas.Items.Count == 2 && cdas.Enabled);
				Assert.Equal(new[] { "Canada", "United States" }, cdas.Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text));
			});
		}

		[Fact]
		public void HeaderClicksSortTheCdaListEachWayAndMarkTheColumn()
		{
			Ui.Run(delegate
			{
				CdaListView cdas = Ui.SelectModel(Ui.OpenMainWindow(), "A5101");
				// Worked order: the rows start as 1004, 1001, 1003, 1002. The first click on
				// column 2 sorts ascending to 1001, 1004, 1003, 1002 and adds ▲. The second click
				// reverses this to 1002, 1003, 1004, 1001 with ▼. Other headers keep their text.
				Assert.Equal(new[] { "1300-1004", "1300-1001", "1300-1003", "1300-1002" }, Ids(cdas));
				Ui.Call(cdas, "OnColumnClick", new ColumnClickEventArgs(2));
				Assert.Equal(new[] { "1300-1001", "1300-1004", "1300-1003", "1300-1002" }, Ids(cdas));
				Assert.Equal(new[] { "CDA", "国家", "运营商 ▲", "最新发布" }, cdas.Columns.Cast<ColumnHeader>().Select(column => column.Text));
				Ui.Call(cdas, "OnColumnClick", new ColumnClickEventArgs(2));
				Assert.Equal(new[] { "1300-1002", "1300-1003", "1300-1004", "1300-1001" }, Ids(cdas));
				Assert.Equal("运营商 ▼", cdas.Columns[2].Text);
			});
		}

		[Fact]
		public void ACdaShowsItsReleasesNewestFirstAndTheLatestInItsRow()
		{
			Ui.Run(delegate
			{
				MainWindow form = Ui.OpenMainWindow();
				CdaListView cdas = Ui.SelectModel(form, "A5101");
				Release[] releases = Ui.SelectCda(form, "1300-1001").Items.Cast<Release>().ToArray();
				// Releases are listed newest first, and the CDA row's fourth column shows the
				// newest one.
				Assert.Equal(new[] { "34.2.A.0.33", "34.1.A.2.10" }, releases.Select(release => release.ToString()));
				Assert.Equal("34.2.A.0.33", Ui.Row(cdas, "1300-1001").SubItems[3].Text);
				Assert.Equal("R5B GSM/UMTS/LTE", releases[0].Revision + " " + releases[0].Network);
				FirmwareFile modem = releases[0].Files.Single(file => file.Name == "modem.sin");
				Assert.Equal(2, modem.Parts.Length);
				// modem.sin comes in two parts whose lengths, summed from 0UL, equal the file
				// length.
				Assert.Equal(modem.Length, modem.Parts.Aggregate(0UL, (sum, part) => sum + part.Length));
			});
		}

		[Fact]
		public void CheckAllFillsEveryEmptyReleaseCell()
		{
			Ui.Run(delegate
			{
				MainWindow form = Ui.OpenMainWindow();
				CdaListView cdas = Ui.SelectModel(form, "A5101");
				Ui.Get<Button>(form, "checkAllButton").PerformClick();
				Ui.Until(() => !Ui.Get<MainWindowEngine>(form, "engine").IsBusy);
				// After check all, every row's release cell is filled except 1300-1004's, which
				// stays empty.
				Assert.Equal(new[] { "1300-1001 34.2.A.0.33", "1300-1002 34.2.A.0.40", "1300-1003 34.1.A.2.10", "1300-1004 " }, cdas.Items.Cast<ListViewItem>().Select(item => item.Text + " " + item.SubItems[3].Text).OrderBy(text => text));
			});
		}

		[Fact]
		public void StopEndsCheckAllBetweenRows()
		{
			// The finally restores Start(0) whatever happens inside.
			standIn.Start(1);
			try
			{
				Ui.Run(delegate
				{
					MainWindow form = Ui.OpenMainWindow();
					CdaListView cdas = Ui.SelectModel(form, "A5101");
					Button button = Ui.Get<Button>(form, "checkAllButton");
					button.PerformClick();
					// The button's caption switches while check all runs, and it is expected back
					// once the engine is idle.
					Assert.Equal("停止", button.Text);
					Ui.Until(() => cdas.Items.Cast<ListViewItem>().Any(item => item.SubItems[3].Text.Length > 0));
					// The second click comes after the first filled cell, so the run stops between
					// rows and 1300-1002 keeps an empty cell.
					button.PerformClick();
					Ui.Until(() => !Ui.Get<MainWindowEngine>(form, "engine").IsBusy);
					Assert.Equal(string.Empty, Ui.Row(cdas, "1300-1002").SubItems[3].Text);
					Assert.Equal("全部检查", button.Text);
				});
			}
			finally
			{
				standIn.Start(0);
			}
		}

		[Fact]
		public void ReportsThatTheListsHostCannotBeReached()
		{
			// With the fixture stopped, opening the window shows one dialog containing
			// ConnectFailure and leaves the tree empty.
			standIn.Stop();
			try
			{
				Ui.Run(delegate
				{
					// The scope must wrap the window's creation, because the error appears while
					// the window opens.
					using (Dialogs dialogs = new Dialogs())
					{
						MainWindow form = Ui.OpenMainWindow();
						Assert.Contains("ConnectFailure", dialogs.Texts.Single());
						Assert.Empty(Ui.Get<FlatTreeView>(form, "deviceTree").Nodes);
					}
				});
			}
			finally
			{
				standIn.Start(0);
			}
		}

		private static string[] Ids(ListView list)
		{
			return list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
		}
	}
}
