namespace FirmwareDownloader
{
	/// <summary>
	/// A CDA of a model: one variant of its firmware, for a market and an operator.
	/// </summary>
	public sealed class Cda
	{
		public Cda(DeviceModel model, string id, string market, string operatorName)
		{
			gclass15_0 = model;
			string_0 = id;
			string_1 = market;
			string_2 = operatorName;
		}

		/// <summary>
		/// The model name that starts the name of the download folder.
		/// </summary>
		public string method_1()
		{
			return gclass15_0.string_0;
		}

		/// <summary>
		/// The device line of the download window.
		/// </summary>
		public override string ToString()
		{
			return gclass15_0.string_1 + " (" + gclass15_0.string_0 + ")";
		}

		public DeviceModel gclass15_0;

		public string string_0;

		public string string_1;

		public string string_2;
	}
}
