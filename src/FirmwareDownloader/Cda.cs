namespace FirmwareDownloader
{
	/// <summary>
	/// A CDA of a model: one variant of its firmware, for a market and an operator.
	/// </summary>
	public sealed class Cda
	{
		public Cda(DeviceModel model, string id, string market, string operatorName)
		{
			Model = model;
			Id = id;
			Market = market;
			Operator = operatorName;
		}

		/// <summary>
		/// The model name that starts the name of the download folder.
		/// </summary>
		public string GetModelName()
		{
			return Model.Name;
		}

		/// <summary>
		/// The device line of the download window.
		/// </summary>
		public override string ToString()
		{
			return Model.Device + " (" + Model.Name + ")";
		}

		public DeviceModel Model;

		public string Id;

		public string Market;

		public string Operator;
	}
}
