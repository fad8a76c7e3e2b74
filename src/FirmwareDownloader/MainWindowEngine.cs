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
	/// window. Event_2 is raised when each piece of work ends.
	/// </summary>
	public sealed class MainWindowEngine : Worker
	{
		public MainWindowEngine(MainWindow form) : base(null)
		{
			gform1_0 = form;
			Dictionary_0 = new Dictionary<string, DeviceModel>();
			Dictionary_1 = new Dictionary<string, Cda>();
		}

		/// <summary>
		/// The models of the device tree, by name.
		/// </summary>
		public Dictionary<string, DeviceModel> Dictionary_0 { get; private set; }

		/// <summary>
		/// The CDAs of the model loaded last, by id.
		/// </summary>
		public Dictionary<string, Cda> Dictionary_1 { get; private set; }

		/// <summary>
		/// Loads the device tree.
		/// </summary>
		public void method_10()
		{
			Run("正在加载设备列表...", delegate(Worker worker)
			{
				XmlElement root = LoadXml(ListsUrl + "devices.xml");
				Dictionary_0.Clear();
				foreach (XmlNode model in root.SelectNodes("category/device/model"))
				{
					string name = model.Attributes["name"].Value;
					Dictionary_0[name] = new DeviceModel(name, model.ParentNode.Attributes["name"].Value);
				}
				gform1_0.method_3(root);
				gform1_0.method_2(root.GetAttribute("updated"));
			});
		}

		/// <summary>
		/// Loads the CDA list of a model.
		/// </summary>
		public void method_15(string model)
		{
			Run("正在加载CDA列表...", delegate(Worker worker)
			{
				XmlElement root = LoadXml(ListsUrl + Uri.EscapeDataString(model) + ".xml");
				Dictionary_1.Clear();
				foreach (XmlNode cda in root.SelectNodes("cdf"))
				{
					string id = cda.Attributes["id"].Value;
					Dictionary_1[id] = new Cda(Dictionary_0[model], id, cda.Attributes["market"].Value, cda.Attributes["operator"].Value);
				}
				gform1_0.method_4(root);
			});
		}

		/// <summary>
		/// Loads the releases of one CDA, newest first, and shows the latest on its row.
		/// </summary>
		public void method_17(string model, string cda, int index)
		{
			Run("正在检查固件...", delegate(Worker worker)
			{
				List<Release> releases = FindReleases(model, cda);
				gform1_0.method_5(releases);
				if (releases.Count > 0)
				{
					gform1_0.method_6(index, releases[0].string_2);
				}
			});
		}

		/// <summary>
		/// Shows the latest release on each given row (CDA id by row index), stopping between rows
		/// once method_1 is called.
		/// </summary>
		public void method_19(string model, Dictionary<int, string> rows)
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
					gform1_0.method_1(true, "正在检查固件 " + ++done + " / " + rows.Count + "...");
					List<Release> releases = FindReleases(model, row.Value);
					if (releases.Count > 0)
					{
						gform1_0.method_6(row.Key, releases[0].string_2);
					}
				}
			});
		}

		/// <summary>
		/// Runs the work with the window showing it busy, and reports its failure.
		/// </summary>
		private void Run(string status, WorkMethod work)
		{
			GDelegate6_0 = delegate(Worker worker)
			{
				gform1_0.method_1(true, status);
				try
				{
					work(worker);
				}
				catch (Exception ex)
				{
					gform1_0.method_0(ex.Message, "错误");
				}
				gform1_0.method_1(false);
			};
			method_0();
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
				return Release.VersionOrder.smethod_0(y.string_2, x.string_2);
			});
			return releases;
		}

		private static readonly string ListsUrl = ConfigurationManager.AppSettings["ListsUrl"];

		private static readonly string ServiceUrl = ConfigurationManager.AppSettings["ServiceUrl"];

		private readonly MainWindow gform1_0;

		private readonly FirmwareWebClient client = new FirmwareWebClient();
	}
}
