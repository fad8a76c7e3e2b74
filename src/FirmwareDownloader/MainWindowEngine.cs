using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml;
using App.Controls;
using com.branenia.cs.ma3.common.data.ng;
using com.branenia.cs.ma3.common.data.ng.us;

namespace FirmwareDownloader
{
	/// <summary>
	/// The main window's engine: fetches the device tree and the CDA lists from the lists host and
	/// the releases from the firmware service, one piece of work at a time, and hands them to the
	/// window. Completed is raised when each piece of work ends.
	/// </summary>
	public sealed class MainWindowEngine : Worker
	{
		public MainWindowEngine(MainWindow form) : base(null)
		{
			window = form;
			Models = new Dictionary<string, DeviceModel>();
			Cdas = new Dictionary<string, Cda>();
		}

		/// <summary>
		/// The models of the device tree, by name.
		/// </summary>
		public Dictionary<string, DeviceModel> Models { get; private set; }

		/// <summary>
		/// The CDAs of the model loaded last, by id.
		/// </summary>
		public Dictionary<string, Cda> Cdas { get; private set; }

		/// <summary>
		/// Loads the device tree.
		/// </summary>
		public void LoadDevices()
		{
			Run("正在加载设备列表...", delegate(Worker worker)
			{
				XmlElement root = LoadXml(ListsUrl + "devices.xml");
				Models.Clear();
				foreach (XmlNode model in root.SelectNodes("category/device/model"))
				{
					string name = model.Attributes["name"].Value;
					Models[name] = new DeviceModel(name, model.ParentNode.Attributes["name"].Value);
				}
				window.LoadTree(root);
				window.SetUpdated(root.GetAttribute("updated"));
			});
		}

		/// <summary>
		/// Loads the CDA list of a model.
		/// </summary>
		public void LoadCdas(string model)
		{
			Run("正在加载CDA列表...", delegate(Worker worker)
			{
				XmlElement root = LoadXml(ListsUrl + Uri.EscapeDataString(model) + ".xml");
				Cdas.Clear();
				foreach (XmlNode cda in root.SelectNodes("cdf"))
				{
					string id = cda.Attributes["id"].Value;
					Cdas[id] = new Cda(Models[model], id, cda.Attributes["market"].Value, cda.Attributes["operator"].Value);
				}
				window.LoadCdaList(root);
			});
		}

		/// <summary>
		/// Loads the releases of one CDA, newest first, and shows the latest on its row.
		/// </summary>
		public void LoadReleases(string model, string cda, int index)
		{
			Run("正在检查固件...", delegate(Worker worker)
			{
				List<Release> releases = FindReleases(model, cda);
				window.LoadReleases(releases);
				if (releases.Count > 0)
				{
					window.SetLatestRelease(index, releases[0].Version);
				}
			});
		}

		/// <summary>
		/// Shows the latest release on each given row (CDA id by row index), stopping between rows
		/// once Cancel is called.
		/// </summary>
		public void CheckLatestReleases(string model, Dictionary<int, string> rows)
		{
			Run("正在检查固件...", delegate(Worker worker)
			{
				int done = 0;
				foreach (KeyValuePair<int, string> row in rows)
				{
					if (Canceled)
					{
						break;
					}
					window.SetStatus(true, "正在检查固件 " + ++done + " / " + rows.Count + "...");
					List<Release> releases = FindReleases(model, row.Value);
					if (releases.Count > 0)
					{
						window.SetLatestRelease(row.Key, releases[0].Version);
					}
				}
			});
		}

		/// <summary>
		/// Runs the work with the window showing it busy, and reports its failure.
		/// </summary>
		private void Run(string status, WorkMethod work)
		{
			Work = delegate(Worker worker)
			{
				window.SetStatus(true, status);
				try
				{
					work(worker);
				}
				catch (Exception ex)
				{
					window.ShowMessage(ex.Message, "错误");
				}
				window.SetStatus(false);
			};
			Start();
		}

		private XmlElement LoadXml(string url)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(client.DownloadString(url));
			return document.DocumentElement;
		}

		/// <summary>
		/// Asks the firmware service for the releases of a CDA, newest first. Each script of the
		/// answer is a release, whose files are in the content held under the script's id.
		/// </summary>
		private List<Release> FindReleases(string model, string cda)
		{
			byte[] answer = client.DownloadData(ServiceUrl + "search?model=" + Uri.EscapeDataString(model) + "&cda=" + Uri.EscapeDataString(cda));
			ServiceSearchResult result = (ServiceSearchResult)new JavaObjectInputStream(new MemoryStream(answer)).ReadObject();
			List<Release> releases = new List<Release>();
			foreach (ServiceSearchResultEntry entry in result.aServiceSearchResultEntryList)
			{
				foreach (ScriptSearchInfo script in entry.aScriptSearchInfoList.aScripts)
				{
					foreach (KeyValuePair<java.lang.Long, ServiceContent> content in entry.aServiceContent)
					{
						if (content.Key.Equals(script.aDataScriptListInfo.aScriptId))
						{
							releases.Add(new Release(script, (ServiceCompositionInfo)content.Value));
						}
					}
				}
			}
			releases.Sort(delegate(Release x, Release y)
			{
				return Release.VersionOrder.Compare(y.Version, x.Version);
			});
			return releases;
		}

		private static readonly string ListsUrl = ConfigurationManager.AppSettings["ListsUrl"];

		private static readonly string ServiceUrl = ConfigurationManager.AppSettings["ServiceUrl"];

		private readonly MainWindow window;

		private readonly FirmwareWebClient client = new FirmwareWebClient();
	}
}
