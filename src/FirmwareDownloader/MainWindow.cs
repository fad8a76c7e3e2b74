/*
 * A main form that shows a three-level device tree (category, device, model), the CDAs of the
 * chosen model and the releases of the chosen CDA, and opens a DownloadWindow when a release is
 * picked. A MainWindowEngine does all loading and calls back into the public methods LoadTree,
 * LoadCdaList, LoadReleases, SetLatestRelease, SetStatus, SetUpdated and ShowMessage, each of
 * which re-posts itself to the UI thread when InvokeRequired is true. Each user action that starts
 * engine work first disables controls through SetControlsEnabled, and the engine's Completed event
 * turns them back on. CDA rows are ordered by a nested IComparer that sorts on the clicked column.
 */
namespace FirmwareDownloader {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;
	using App.Controls;
	public sealed class MainWindow: Form {
		/// <summary>
		/// Orders CDA rows: column 0 by CDA text, columns 1 and 2 with the Internal-market rule
		/// below, column 3 by release version order. Ties fall back to CDA text, and the final
		/// result is negated for descending order.
		/// </summary>
		sealed class CdaListSorter: IComparer {
			const string InternalMarket = "Internal";
			const string CustomizedPrefix = "Customized";
			public int Column;
			public SortOrder Order;
			public CdaListSorter() {
				this.Column = 0;
				this.Order = SortOrder.Ascending;
			}
			public CdaListSorter(int column, SortOrder order) {
				this.Column = column;
				this.Order = order;
			}
			public int Compare(object x, object y) {
				ListViewItem left = (ListViewItem)x;
				ListViewItem right = (ListViewItem)y;
				int result = 0;
				switch (this.Column) {
				case 0:
					{
						result = String.Compare(left.Text,right.Text);
						break;
					}
				case 1:
				case 2:
					{
						// A row whose market text is exactly "Internal" sorts after every other
						// row, and two Internal rows compare by operator only.
						bool leftInternal = left.SubItems[1].Text.Equals(InternalMarket);
						bool rightInternal = right.SubItems[1].Text.Equals(InternalMarket);
						if (leftInternal && rightInternal) {
							result = String.Compare(left.SubItems[2].Text,right.SubItems[2].Text);
						}
						else {
							if (leftInternal && (!rightInternal)) {
								result = 1;
							}
							else {
							    if ((!leftInternal) && rightInternal) {
									result = -1;
								}
								else {
									// An operator counts as customized only when the prefix starts
									// the text (IndexOf returns 0), not when it appears later.
									bool leftCustomized = left.SubItems[2].Text.IndexOf(CustomizedPrefix) == 0;
									bool rightCustomized = right.SubItems[2].Text.IndexOf(CustomizedPrefix) == 0;
									// Only the market column compares market text first; the
									// operator column goes straight to the
									// customized-then-operator order. Example: two rows with
									// market "France" sort with a "Customized ..." operator before
									// a plain operator.
									if (this.Column == 1) {
										result = String.Compare(left.SubItems[1].Text,right.SubItems[1].Text);
									}
									if (result == 0) {
										if (leftCustomized && (!rightCustomized)) {
											result = -1;
										}
										else {
											if ((!leftCustomized) && rightCustomized) {
												result = 1;
											}
											else {
												result = String.Compare(left.SubItems[2].Text,right.SubItems[2].Text);
											}
										}
									}
								}
							}
						}
						// Falling back to CDA text gives equal market or operator keys a fixed
						// order.
						if (result == 0) {
							result = String.Compare(left.Text,right.Text);
						}
						break;
					}
				case 3:
					{
						// Release strings are compared by Release.VersionOrder.Compare rather than
						// as plain text.
						result = Release.VersionOrder.Compare(left.SubItems[3].Text,right.SubItems[3].Text);
						if (result == 0) {
							result = String.Compare(left.Text,right.Text);
						}
						break;
					}
				}
				// Negation covers the whole result, so in descending order the Internal rows come
				// first.
				if (this.Order == SortOrder.Descending) {
					result*=-1;
				}
				return result;
			}
		}
		const string CheckAllText = "Check All";
		const string IdleText = "Idle";
		const string CategoryNode = "category";
		const string DeviceNode = "device";
		const string ModelNode = "model";
		const string CdfNode = "cdf";
		/// <summary>
		/// Image keys here must match the IconKey values that LoadTree sets: category names in
		/// lower case, "dot"/"new" for devices, and region codes for models.
		/// </summary>
		ImageList categoryImages = new ImageList() {
			ColorDepth = ColorDepth.Depth8Bit, 
			ImageSize = new Size(24,24), 
			TransparentColor = Color.Transparent
		};
		ImageList deviceImages = new ImageList() {
			ColorDepth = ColorDepth.Depth8Bit, 
			ImageSize = new Size(14,24), 
			TransparentColor = Color.Transparent
		};
		ImageList regionImages = new ImageList() {
			ColorDepth = ColorDepth.Depth8Bit, 
			ImageSize = new Size(24,24), 
			TransparentColor = Color.Transparent
		};
		MainWindowEngine engine;
		/// <summary>
		/// Holds the focused control while controls are disabled, so that SetControlsEnabled(true)
		/// can give focus back to it.
		/// </summary>
		Control lastActiveControl;
		ToolStripStatusLabel versionLabel;
		ToolStripStatusLabel updatedLabel;
		ToolStripSeparator updatedSeparator;
		/// <summary>
		/// The single device node kept expanded; deviceTree_BeforeSelect collapses it before
		/// another device is expanded.
		/// </summary>
		TreeNode expandedDevice;
		/// <summary>
		/// Model node whose CDAs are on display; it is null once a non-model node is selected.
		/// </summary>
		TreeNode selectedModel;
		IContainer components;
		ToolStrip toolStrip;
		ToolStripLabel statusLabel;
		StatusStrip statusStrip;
		FlatTreeView deviceTree;
		CdaListView cdaList;
		ColumnHeader cdaColumn;
		ColumnHeader marketColumn;
		ColumnHeader operatorColumn;
		ColumnHeader releaseColumn;
		ReleaseListBox releaseList;
		PictureBox donatePicture;
		Button checkAllButton;
		public MainWindow() {
			this.categoryImages.Images.Add("smartphone",Resources.ic_smartphone);
			this.categoryImages.Images.Add("tablet",Resources.ic_tablet);
			this.deviceImages.Images.Add("dot",Resources.ic_dot);
			this.deviceImages.Images.Add("new",Resources.ic_new);
			this.regionImages.Images.Add("global",Resources.ic_global);
			this.regionImages.Images.Add("america",Resources.ic_america);
			this.regionImages.Images.Add("au",Resources.ic_au);
			this.regionImages.Images.Add("br",Resources.ic_br);
			this.regionImages.Images.Add("ca",Resources.ic_ca);
			this.regionImages.Images.Add("cn",Resources.ic_cn);
			this.regionImages.Images.Add("cn_tw",Resources.ic_cn_tw);
			this.regionImages.Images.Add("jp",Resources.ic_jp);
			this.regionImages.Images.Add("tw",Resources.ic_tw);
			this.regionImages.Images.Add("us",Resources.ic_us);
			// The engine is created before InitializeComponent, and its Completed event is what
			// re-enables controls after every load.
			this.engine = new MainWindowEngine(this);
			this.engine.Completed+=new WorkCompletedEventHandler(this.OnEngineCompleted);
			this.InitializeComponent();
			// Default sort is by market ascending; ShowSortOrder shows the matching header state.
			this.cdaList.ListViewItemSorter = new CdaListSorter(1,SortOrder.Ascending);
			this.cdaList.ShowSortOrder(1,SortOrder.Ascending);
			// Controls exist at this point, so statusLabel is set; SetStatus does nothing while
			// statusLabel is null.
			this.SetStatus(false,IdleText);
			this.ActiveControl = this.deviceTree;
			// The version label goes in first so that SetUpdated can later insert its label and
			// separator at positions 1 and 2, right after it.
			this.versionLabel = new ToolStripStatusLabel("版本 3.5");
			this.versionLabel.BackColor = Color.Transparent;
			this.statusStrip.Items.Add(this.versionLabel);
			ToolStripStatusLabel authorLabel = new ToolStripStatusLabel("by John Sample");
			authorLabel.BackColor = Color.Transparent;
			authorLabel.Margin = new Padding(0,0,8,0);
			// Spring makes this label take the remaining strip width, and with right alignment its
			// text sits at the far right.
			authorLabel.Spring = true;
			authorLabel.TextAlign = ContentAlignment.MiddleRight;
			this.statusStrip.Items.Add(authorLabel);
		}
		/// <summary>
		/// Controls stay disabled until the engine's first load completes; the device list reaches
		/// the tree through LoadTree.
		/// </summary>
		void MainWindow_Load(object sender,EventArgs e) {
			this.OnResize(e);
			this.SetControlsEnabled(false,false);
			try {
				// JavaObjectInputStream.RegisterTypes failing is reported as a Java error and closes the form
				// before the engine starts.
				JavaObjectInputStream.RegisterTypes();
			}
			catch (Exception ex) {
				MessageBox.Show(ex.Message,"Java Error");
				this.Close();
				return;
			}
			this.engine.LoadDevices();
		}
		/// <summary>
		/// Application.OpenForms includes this form, so a count above 1 means another window, such
		/// as a DownloadWindow, is still open and closing is refused.
		/// </summary>
		void MainWindow_FormClosing(object sender,FormClosingEventArgs e) {
			if (Application.OpenForms.Count > 1) {
				e.Cancel = true;
				MessageBox.Show("你必须先关闭所有的XperiaFirm下载任务!");
			}
			else {
				// Unsubscribing first means a Completed event raised by the cancel no longer
				// reaches this closing form.
				this.engine.Completed -= new WorkCompletedEventHandler(this.OnEngineCompleted);
				if (this.engine.IsBusy) {
					this.engine.Cancel(false);
				}
			}
        }
		/// <summary>
		/// Category nodes are expanded in LoadTree and are never allowed to collapse.
		/// </summary>
		void deviceTree_BeforeCollapse(object sender,TreeViewCancelEventArgs e) {
			if (e.Node.Name.Equals(CategoryNode)) {
				e.Cancel = true;
			}
		}
		/// <summary>
		/// Choosing any node other than the current model clears both lists and disables the CDA
		/// list. For a non-model node it collapses the expanded device and picks a new top node to
		/// keep the scroll position, then expands a newly chosen device.
		/// </summary>
		void deviceTree_BeforeSelect(object sender,TreeViewCancelEventArgs e) {
			if (e.Node!=this.selectedModel) {
				this.cdaList.Enabled = (this.checkAllButton.Enabled = false);
				this.releaseList.Items.Clear();
				this.cdaList.Items.Clear();
				if (!e.Node.Name.Equals(ModelNode)) {
					TreeNode topNode = this.deviceTree.TopNode;
					if (this.expandedDevice != null) {
						// Choosing the already expanded device again keeps it open and only clears
						// the lists.
						if (e.Node==this.expandedDevice) {
							return;
						}
						if (topNode != null) {
							if (topNode.Name.Equals(ModelNode)) {
								if (topNode.Parent == this.expandedDevice) {
									// When a model under the expanded device is at the top, the
									// top moves to a sibling device. Example: expanded device at
									// index 2 and top model at index 1 gives index 4, clamped to
									// count - 1 if there are fewer devices.
									int count = this.expandedDevice.Parent.Nodes.Count;
									int index = this.expandedDevice.Index + topNode.Index + 1;
									topNode = this.expandedDevice.Parent.Nodes[index >= count ? count - 1 : index];
								}
							}
						}
						this.expandedDevice.Collapse();
						this.expandedDevice = null;
						this.deviceTree.TopNode = topNode;
					}
					if (e.Node.Name.Equals(DeviceNode)) {
						e.Node.Expand();
						this.expandedDevice = e.Node;
						// After expanding, the device is scrolled to the top if the old top was a
						// later device or a model.
						if (topNode.Name.Equals(DeviceNode)) {
							if (topNode.Index > this.expandedDevice.Index) {
								this.deviceTree.TopNode = this.expandedDevice;
							}
						}
						else {
							if (topNode.Name.Equals(ModelNode)) {
								this.deviceTree.TopNode = this.expandedDevice;
							}
						}
						// A device with one model cancels its own selection and selects that model
						// instead, which loads its CDAs at once.
						if (e.Node.Nodes.Count == 1) {
							e.Cancel = true;
							this.deviceTree.SelectedNode = e.Node.Nodes[0];
						}
					}
				}
			}
		}
		/// <summary>
		/// Only a newly chosen model starts a CDA load; controls remain disabled until the engine
		/// reports Completed.
		/// </summary>
		void deviceTree_AfterSelect(object sender,TreeViewEventArgs e) {
			if (e.Node.Name.Equals(ModelNode)) {
				if (e.Node!=this.selectedModel) {
					this.selectedModel = e.Node;
					// The tree node text is the key into Models.
					DeviceModel model = this.engine.Models[e.Node.Text];
					if (model != null) {
						this.SetControlsEnabled(false,false);
						this.engine.LoadCdas(model.Name);
					}
				}
			}
            else
            {
                this.selectedModel = null;
            }
		}
		void cdaList_ColumnClick(object sender,ColumnClickEventArgs e) {
			// The sorter is always the CdaListSorter set in the constructor, so the cast result is
			// not checked for null.
			CdaListSorter sorter = this.cdaList.ListViewItemSorter as CdaListSorter;
			// Clicking a new column sorts it ascending; clicking the same column toggles the
			// direction. ShowSortOrder is called with the same state so the header matches the sorter.
			if (e.Column != sorter.Column) {
				sorter.Column = e.Column;
				sorter.Order = SortOrder.Ascending;
				this.cdaList.ShowSortOrder(e.Column,SortOrder.Ascending);
			}
			else {
				if (sorter.Order == SortOrder.Ascending) {
					sorter.Order = SortOrder.Descending;
					this.cdaList.ShowSortOrder(e.Column,SortOrder.Descending);
				}
				else {
					sorter.Order = SortOrder.Ascending;
					this.cdaList.ShowSortOrder(e.Column,SortOrder.Ascending);
				}
			}
			this.cdaList.Sort();
		}
		/// <summary>
		/// Releases are loaded only when exactly one CDA is selected; its row index is passed to
		/// the engine with the model name and CDA id.
		/// </summary>
		void cdaList_SelectedIndexChanged(object sender,EventArgs e) {
			this.releaseList.Items.Clear();
			if (this.selectedModel != null) {
				if (this.cdaList.SelectedItems.Count == 1) {
					DeviceModel model = this.engine.Models[this.selectedModel.Text];
					if (model != null) {
						this.SetControlsEnabled(false,false);
						this.engine.LoadReleases(model.Name,this.cdaList.SelectedItems[0].Text,this.cdaList.SelectedIndices[0]);
					}
				}
			}
		}
		/// <summary>
		/// Clicking the release list while nothing in it is selected sends focus back to the CDA
		/// list.
		/// </summary>
		void releaseList_MouseDown(object sender,EventArgs e) {
			if (this.releaseList.SelectedIndex == -1) {
				this.cdaList.Focus();
			}
		}
		/// <summary>
		/// Selecting a release opens a DownloadWindow for the selected CDA and that release.
		/// </summary>
		void releaseList_SelectedIndexChanged(object sender,EventArgs e) {
			if (this.releaseList.SelectedIndex!=-1) {
				if (this.selectedModel != null) {
					DeviceModel model = this.engine.Models[this.selectedModel.Text];
					if (model != null) {
						if (this.cdaList.SelectedItems.Count > 0) {
							Cda cda = this.engine.Cdas[this.cdaList.SelectedItems[0].Text];
							if (cda != null) {
								Release release = this.releaseList.SelectedItem as Release;
								if (release != null) {
									// Resetting the selection lets the same release be chosen
									// again; the nested SelectedIndexChanged this raises stops at
									// the -1 check.
									this.releaseList.SelectedIndex = -1;
									this.cdaList.Focus();
									new DownloadWindow(cda,release).Show();
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// The same button starts and stops checking: while the engine is busy a click disables the
		/// button and cancels, otherwise it starts a latest-release check.
		/// </summary>
		void checkAllButton_Click(object sender,EventArgs e) {
			if (this.engine.IsBusy) {
				this.checkAllButton.Enabled = false;
				this.engine.Cancel(false);
			}
			else {
				if (this.selectedModel != null) {
					DeviceModel model = this.engine.Models[this.selectedModel.Text];
					int count = this.cdaList.Items.Count;
					if (model != null && count > 0) {
						if (this.cdaList.SelectedItems.Count == 1) {
							// Deselecting raises cdaList_SelectedIndexChanged, which clears the
							// release list but starts no load because no item is selected then.
							this.cdaList.SelectedItems[0].Selected = false;
						}
						// checking = true keeps the button enabled and relabels it so it can serve
						// as the stop control during the check.
						this.SetControlsEnabled(false,true);
						Dictionary<int,string> rows = new Dictionary<int,string>();
						for (int i = 0; i < count; i++) {
							ListViewItem item = this.cdaList.Items[i];
							// Rows whose release column is already filled are skipped. Example:
							// with three rows and only row 1 filled, rows holds {0: id of row 0,
							// 2: id of row 2}.
							if (String.IsNullOrEmpty(item.SubItems[3].Text)) {
								rows.Add(i,item.Text);
							}
						}
						// Results come back one row at a time through SetLatestRelease, keyed by
						// the row indices gathered here.
						this.engine.CheckLatestReleases(model.Name,rows);
					}
				}
			}
		}
		void donatePicture_Click(object sender,EventArgs e) {
			Process.Start("http://www.translator.example/forum.php");
		}
		/// <summary>
		/// Uses the blocking Invoke rather than BeginInvoke because the caller needs the button the
		/// user pressed.
		/// </summary>
		public DialogResult ShowMessage(string text,string caption = null,MessageBoxButtons buttons = MessageBoxButtons.OK) {
			if (this.InvokeRequired) {
			    return (DialogResult)this.Invoke(new ShowMessageCallback(this.ShowMessage),new object[] { text,caption,buttons});
			}
			return MessageBox.Show(text,caption,buttons);
		}
		/// <summary>
		/// The label text is stored with a leading space, so Substring(1) strips it before
		/// comparing. Text and image are only reassigned when they change; Tag holds the last busy
		/// flag and is null before the first call.
		/// </summary>
		public void SetStatus(bool busy,string text = IdleText) {
			if (this.InvokeRequired) {
			    this.BeginInvoke(new SetStatusCallback(this.SetStatus),new object[] { busy,text});
			}
			else {
				if (this.statusLabel != null) {
					string current;
					if (String.IsNullOrEmpty(this.statusLabel.Text)) {
						current = String.Empty;
					}
					else {
						current = this.statusLabel.Text.Substring(1);
					}
					if (!current.Equals(text)) {
						this.statusLabel.Text = " "+text;
					}
					if (this.statusLabel.Tag == null || (bool)this.statusLabel.Tag != busy) {
						this.statusLabel.Tag = busy;
						this.statusLabel.Image = (busy ? Resources.busy : Resources.idle);
					}
				}
			}
		}
		/// <summary>
		/// The updated label and its separator are created on the first call only; later calls just
		/// replace the text. The label width is the device tree width minus the version label
		/// width, plus 1.
		/// </summary>
		public void SetUpdated(string updated) {
			if (this.InvokeRequired) {
			    this.BeginInvoke(new SetUpdatedCallback(this.SetUpdated),new object[] { updated});
			    return;
			}
			if (this.updatedLabel == null) {
				this.updatedLabel = new ToolStripStatusLabel();
				this.updatedLabel.AutoSize = false;
				this.updatedLabel.BackColor = Color.Transparent;
				this.updatedLabel.TextAlign = ContentAlignment.MiddleRight;
				this.updatedLabel.Width = this.deviceTree.Width-this.versionLabel.Width+1;
				this.statusStrip.Items.Insert(1,this.updatedLabel);
			}
			if (this.updatedSeparator == null) {
				this.updatedSeparator = new ToolStripSeparator();
				this.updatedSeparator.AutoSize = false;
				this.updatedSeparator.BackColor = Color.Transparent;
				this.statusStrip.Items.Insert(2,this.updatedSeparator);
			}
			this.updatedLabel.Text = "更新于: "+updated;
		}
		/// <summary>
		/// Rebuilds the tree from category, device and model elements, skipping other element
		/// names. Each node's Name holds its element name, and that is how the selection handlers
		/// tell the levels apart.
		/// </summary>
		public void LoadTree(XmlNode root) {
			if (this.InvokeRequired) {
			    this.BeginInvoke(new LoadTreeCallback(this.LoadTree),new object[] { root});
			    return;
			}
			if (this.deviceTree != null) {
				this.deviceTree.BeginUpdate();
				this.deviceTree.Nodes.Clear();
				foreach (XmlNode categoryXml in root.ChildNodes) {
					if (categoryXml.Name.Equals(CategoryNode)) {
						FlatTreeView.FlatTreeNode categoryNode = new FlatTreeView.FlatTreeNode(categoryXml.Attributes["name"].Value);
						categoryNode.Name = categoryXml.Name;
						categoryNode.Focusable = false;
						categoryNode.IconList = this.categoryImages;
						// The category name in lower case is the icon key, e.g. "Smartphone"
						// becomes "smartphone".
						categoryNode.SelectedIconKey = (categoryNode.IconKey=categoryXml.Attributes["name"].Value.ToLowerInvariant());
						foreach (XmlNode deviceXml in categoryXml.ChildNodes) {
							if (deviceXml.Name.Equals(DeviceNode)) {
								FlatTreeView.FlatTreeNode deviceNode = new FlatTreeView.FlatTreeNode(deviceXml.Attributes["name"].Value);
								deviceNode.Name = deviceXml.Name;
								deviceNode.Focusable = false;
								deviceNode.IconList = this.deviceImages;
								deviceNode.Tag = ((deviceXml.Attributes["code"] != null) ? deviceXml.Attributes["code"].Value : null);
								// A device shows the "new" icon only when a "new" attribute is
								// present and bool.Parse reads it as true.
								string deviceImage = (deviceXml.Attributes["new"] != null && bool.Parse(deviceXml.Attributes["new"].Value)) ? "new" : "dot";
								deviceNode.SelectedIconKey = (deviceNode.IconKey = deviceImage);
								foreach (XmlNode modelXml in deviceXml.ChildNodes) {
									if (modelXml.Name.Equals(ModelNode)) {
										FlatTreeView.FlatTreeNode modelNode = new FlatTreeView.FlatTreeNode(modelXml.Attributes["name"].Value);
										modelNode.Name = modelXml.Name;
										modelNode.HighlightColor = Color.LightGray;
										modelNode.HighlightTextColor = Color.Black;
										modelNode.TagColor = Color.Blue;
										modelNode.IconList = this.regionImages;
										modelNode.Tag = ((modelXml.Attributes["tag"] != null) ? modelXml.Attributes["tag"].Value : null);
										// A missing or empty "reg" attribute falls back to the
										// "global" icon.
										string region = (modelXml.Attributes["reg"] != null && !String.IsNullOrEmpty(modelXml.Attributes["reg"].Value)) ? modelXml.Attributes["reg"].Value : "global";
										modelNode.SelectedIconKey = (modelNode.IconKey = region);
										deviceNode.Nodes.Add(modelNode);
									}
								}
								categoryNode.Nodes.Add(deviceNode);
							}
						}
						this.deviceTree.Nodes.Add(categoryNode);
						categoryNode.Expand();
					}
				}
				this.deviceTree.EndUpdate();
			}
		}
		/// <summary>
		/// Replaces every CDA row with one row per cdf element: id as the item text, then market
		/// and operator sub-items.
		/// </summary>
		public void LoadCdaList(XmlNode root) {
			if (this.InvokeRequired) {
			    this.BeginInvoke(new LoadCdaListCallback(this.LoadCdaList),new object[] { root});
			    return;
			}
			if (this.cdaList != null) {
				this.cdaList.BeginUpdate();
				this.cdaList.Items.Clear();
				foreach (XmlNode cdfXml in root.ChildNodes) {
					if (cdfXml.Name.Equals(CdfNode)) {
						ListViewItem item = new ListViewItem(cdfXml.Attributes["id"].Value);
						item.SubItems.Add(cdfXml.Attributes["market"].Value);
						item.SubItems.Add(cdfXml.Attributes["operator"].Value);
						// The fourth sub-item is created empty so SetLatestRelease can fill in the latest
						// release and the Check All step can tell which rows are still unchecked.
						item.SubItems.Add(String.Empty);
						this.cdaList.Items.Add(item);
					}
				}
				this.cdaList.EndUpdate();
			}
		}
		/// <summary>
		/// Items are Release objects, so releaseList_SelectedIndexChanged can cast SelectedItem
		/// back to Release.
		/// </summary>
		public void LoadReleases(List<Release> releases) {
			if (this.InvokeRequired) {
			    this.BeginInvoke(new LoadReleasesCallback(this.LoadReleases),new object[] { releases});
			    return;
			}
			if (this.releaseList != null) {
				this.releaseList.BeginUpdate();
				this.releaseList.Items.Clear();
				this.releaseList.Items.AddRange(releases.ToArray());
				this.releaseList.EndUpdate();
			}
		}
		/// <summary>
		/// index is the row position gathered by checkAllButton_Click; the guard skips rows beyond
		/// the list or rows that lack the release sub-item.
		/// </summary>
		public void SetLatestRelease(int index,string release) {
			if (this.InvokeRequired) {
			    this.BeginInvoke(new SetReleaseCallback(this.SetLatestRelease),new object[] { index,release});
			    return;
			}
			if (this.cdaList != null && this.cdaList.Items.Count>index && this.cdaList.Items[index].SubItems.Count>3) {
				this.cdaList.Items[index].SubItems[3].Text = release;
			}
		}
		/// <summary>
		/// Release values may have changed, so the list is sorted again when it is sorted by the
		/// release column.
		/// </summary>
		void OnEngineCompleted(object sender,WorkCompletedEventArgs e) {
			this.SetControlsEnabled(true,false);
			if (((CdaListSorter)this.cdaList.ListViewItemSorter).Column == 3) {
				this.cdaList.Sort();
			}
		}
		/// <summary>
		/// Disabling saves the focused control and enabling restores its focus. The CDA list and,
		/// outside checking mode, the Check All button are only enabled when the list has rows.
		/// </summary>
		void SetControlsEnabled(bool enabled,bool checking = false) {
			if (!enabled) {
				this.lastActiveControl = this.ActiveControl;
			}
			if (checking) {
				this.checkAllButton.Enabled = true;
				this.checkAllButton.Text = "停止";
			}
			else {
				this.checkAllButton.Enabled = (enabled && this.cdaList.Items.Count>0);
				if (!this.checkAllButton.Text.Equals(CheckAllText)) {
					this.checkAllButton.Text = "全部检查";
				}
			}
			this.deviceTree.Enabled = (this.releaseList.Enabled = enabled);
			this.cdaList.Enabled = (enabled && this.cdaList.Items.Count>0);
			if (enabled && this.lastActiveControl != null) {
				this.lastActiveControl.Focus();
				this.lastActiveControl = null;
			}
		}
		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Creates the controls, lays them out and wires every event handler used above; the
		/// constructor calls it after the image lists and engine are set up.
		/// </summary>
		void InitializeComponent() {
			this.toolStrip = new ToolStrip();
			this.statusLabel = new ToolStripLabel();
			this.statusStrip = new StatusStrip();
			this.deviceTree = new FlatTreeView();
			this.cdaList = new CdaListView();
			this.cdaColumn = new ColumnHeader();
			this.marketColumn = new ColumnHeader();
			this.operatorColumn = new ColumnHeader();
			this.releaseColumn = new ColumnHeader();
			this.releaseList = new ReleaseListBox();
			this.donatePicture = new PictureBox();
			this.checkAllButton = new Button();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			this.toolStrip.AllowMerge = false;
			this.toolStrip.BackColor = Color.White;
			this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new ToolStripItem[] {
				this.statusLabel
			});
			this.toolStrip.Location = new Point(0,0);
			this.toolStrip.Size = new Size(874,25);
			this.toolStrip.TabIndex = 3;
			this.toolStrip.TabStop = true;
			this.statusLabel.BackColor = Color.White;
			this.statusLabel.Image = Resources.idle;
			this.statusLabel.Margin = new Padding(5,6,0,5);
			this.statusLabel.Size = new Size(42,22);
			this.statusStrip.Location = new Point(0,424);
			this.statusStrip.Size = new Size(874,22);
			this.statusStrip.TabIndex = 0;
			this.deviceTree.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
			this.deviceTree.HideSelection = false;
			this.deviceTree.ItemHeight = 24;
			this.deviceTree.Location = new Point(2,28);
			this.deviceTree.ShowLines = false;
			this.deviceTree.ShowRootLines = true;
			this.deviceTree.Size = new Size(242,468);
			this.deviceTree.TabIndex = 0;
			this.deviceTree.BeforeCollapse += new TreeViewCancelEventHandler(this.deviceTree_BeforeCollapse);
			this.deviceTree.BeforeSelect += new TreeViewCancelEventHandler(this.deviceTree_BeforeSelect);
			this.deviceTree.AfterSelect += new TreeViewEventHandler(this.deviceTree_AfterSelect);
			this.cdaList.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.cdaList.Columns.AddRange(new ColumnHeader[] {
				this.cdaColumn,
				this.marketColumn,
				this.operatorColumn,
				this.releaseColumn
			});
			this.cdaList.Location = new Point(246,28);
			this.cdaList.Size = new Size(535,468);
			this.cdaList.TabIndex = 1;
			this.cdaList.ColumnClick += new ColumnClickEventHandler(this.cdaList_ColumnClick);
			this.cdaList.SelectedIndexChanged += new EventHandler(this.cdaList_SelectedIndexChanged);
			this.cdaColumn.Text = "CDA";
			this.cdaColumn.TextAlign = HorizontalAlignment.Center;
			this.cdaColumn.Width = 65;
			this.marketColumn.Text = "国家";
			this.marketColumn.TextAlign = HorizontalAlignment.Center;
			this.marketColumn.Width = 133;
			this.operatorColumn.Text = "运营商";
			this.operatorColumn.Width = 190;
			this.releaseColumn.Text = "最新发布";
			this.releaseColumn.TextAlign = HorizontalAlignment.Center;
			this.releaseColumn.Width = 122;
			this.releaseList.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right);
			this.releaseList.ItemHeight = 20;
			this.releaseList.Location = new Point(783,52);
			this.releaseList.Size = new Size(115,444);
			this.releaseList.TabIndex = 3;
			this.releaseList.SelectedIndexChanged += new EventHandler(this.releaseList_SelectedIndexChanged);
			this.releaseList.MouseDown += new MouseEventHandler(this.releaseList_MouseDown);
			this.donatePicture.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.donatePicture.Cursor = Cursors.Hand;
			this.donatePicture.Image = Resources.donate;
			this.donatePicture.Location = new Point(782,0);
			this.donatePicture.Size = new Size(119,50);
			this.donatePicture.TabIndex = 4;
			this.donatePicture.Click += new EventHandler(this.donatePicture_Click);
			this.checkAllButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.checkAllButton.Enabled = false;
			this.checkAllButton.FlatStyle = FlatStyle.Flat;
			this.checkAllButton.FlatAppearance.BorderColor = Color.FromArgb(130,135,144);
			this.checkAllButton.FlatAppearance.BorderSize = 1;
			this.checkAllButton.Location = new Point(636,5);
			this.checkAllButton.Size = new Size(122,24);
			this.checkAllButton.TabIndex = 2;
			this.checkAllButton.Text = "全部检查";
			this.checkAllButton.UseVisualStyleBackColor = false;
			this.checkAllButton.Click += new EventHandler(this.checkAllButton_Click);
			this.AutoScaleDimensions = new SizeF(6f,13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.ClientSize = new Size(900,520);
			this.MinimumSize = this.Size;
			this.Controls.Add(this.checkAllButton);
			this.Controls.Add(this.donatePicture);
			this.Controls.Add(this.releaseList);
			this.Controls.Add(this.cdaList);
			this.Controls.Add(this.deviceTree);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.toolStrip);
			this.Icon = Resources.icon;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "XperiFirm  小明汉化 translator.example";
			this.FormClosing += new FormClosingEventHandler(this.MainWindow_FormClosing);
			this.Load += new EventHandler(this.MainWindow_Load);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		/// <summary>
		/// Delegate types whose signatures match the public methods, used to marshal those calls
		/// onto the UI thread.
		/// </summary>
		delegate DialogResult ShowMessageCallback(string text,string caption,MessageBoxButtons buttons);
		delegate void SetStatusCallback(bool busy,string text);
		delegate void SetUpdatedCallback(string text);
		delegate void LoadTreeCallback(XmlNode root);
		delegate void LoadCdaListCallback(XmlNode root);
		delegate void LoadReleasesCallback(List<Release> releases);
		delegate void SetReleaseCallback(int index,string release);
	}
}
